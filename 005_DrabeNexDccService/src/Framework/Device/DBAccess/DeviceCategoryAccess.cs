/*
 * Queries device categories, which link to their parents through ParentId, by code, name, parent,
 * id list or status, and pages them with text filters. Each method builds a specification and adds
 * its conditions with And. It then passes the specification, with an optional sort on Sort_Order,
 * to the base class.
 */
using System.Collections.Generic;
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Connector.DBLite.Adapters;
using DrabeNex.DccService.Framework.Device.DBAccess.Entities;
using DrabeNex.DccService.Framework.Connector.DBLite.Specifications;
using System.Linq;

namespace DrabeNex.DccService.Framework.Device.DBAccess
{
    public class DeviceCategoryAccess : BaseAccess<DeviceCategory>
    {
        public DeviceCategoryAccess(IDBContextAdapter dbContext) : base(dbContext)
        {

        }

        public DeviceCategory SingleCatalogByCode(string code)
        {
            // Code must match exactly. The paged search in PageCategroygList matches Code by
            // substring instead.
            ISpecification<DeviceCategory> spec = Specification<DeviceCategory>.Create(p => p.Code == code);
            return Single(spec);
        }

        public DeviceCategory SingleCatalogByName(string name)
        {
            ISpecification<DeviceCategory> spec = Specification<DeviceCategory>.Create(p => p.Name == name);
            return Single(spec);
        }

        /// <summary>
        /// 根据parentId查询分类列表
        /// </summary>
        /// <param name="parentId"></param>
        /// <param name="status"></param>
        /// <returns></returns>
        public List<DeviceCategory> GetCategorygListByParentId(string parentId, int? status = 1)
        {
            ISpecification<DeviceCategory> spec = Specification<DeviceCategory>.Create(p => p.ParentId == parentId);
            // status defaults to 1, so callers get only status-1 children unless they pass null,
            // which removes the status condition entirely.
            if (status != null) spec = spec.And(Specification<DeviceCategory>.Create(p => p.Status == status.Value));
            // Children come highest Sort_Order first, the opposite of the root and paged lists,
            // which sort ascending.
            return GetAll(spec, o => o.Sort_Order, SortOrder.Descending);
        }

        /// <summary>
        /// 获取所有跟分类列表
        /// </summary>
        /// <returns></returns>
        public List<DeviceCategory> GetRootCategoryList()
        {
            // A root is a category with status 1 whose ParentId is null or empty. The status
            // condition is fixed here and cannot be widened by the caller.
            ISpecification<DeviceCategory> spec = Specification<DeviceCategory>.Create(p => p.Status == 1 && (string.IsNullOrEmpty(p.ParentId) || p.ParentId == null));
            return GetAll(spec, x => x.Sort_Order,SortOrder.Ascending);
        }

        public List<DeviceCategory> GetListByIds(string[] ids)
        {
            // Returns only categories whose ID is in ids, in no set order.
            ISpecification<DeviceCategory> spec = Specification<DeviceCategory>.Create(p => ids.Contains(p.ID));
            return GetAll(spec);
        }

        /// <summary>
        /// 获取所有设备分类
        /// </summary>
        /// <param name="status"></param>
        /// <returns></returns>
        public List<DeviceCategory> GetAllDeviceCategory(int? status = null)
        {
            ISpecification<DeviceCategory> spec = Specification<DeviceCategory>.Create(p => true);

            // A null status returns every category, whatever its status.
            if (status != null) spec = spec.And(Specification<DeviceCategory>.Create(p => p.Status == status.Value));

            return GetAll(spec);
        }

        public List<DeviceCategory> PageCategroygList(PageInfo pi, string name, string code, string parentId)
        {
            ISpecification<DeviceCategory> spec = Specification<DeviceCategory>.Create(p => true);

            if (!string.IsNullOrEmpty(name))
            {
                // Name and code use substring matching, so name "pump" also finds "water pump".
                // parentId must match exactly.
                spec = spec.And(Specification<DeviceCategory>.Create(p => p.Name.Contains(name)));
            }
            if (!string.IsNullOrEmpty(code))
            {
                spec = spec.And(Specification<DeviceCategory>.Create(p => p.Code.Contains(code)));
            }

            if (!string.IsNullOrEmpty(parentId))
            {
                spec = spec.And(Specification<DeviceCategory>.Create(p => p.ParentId == parentId));
            }

            // Sorted by Sort_Order ascending, so lower values appear first in the page.
            return GetPage(pi, spec, o => o.Sort_Order, SortOrder.Ascending);
        }
    }
}
