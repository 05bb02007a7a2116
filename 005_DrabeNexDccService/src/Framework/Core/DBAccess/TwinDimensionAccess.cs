/*
 * Queries Twin_Dimension records by exact code or name, by name keyword with paging, or by a list
 * of ids, all through the inherited helpers. Existence is checked two ways: HasDimensionOfCode
 * counts matches, while DimensionIsExist calls Exists on the context directly.
 */
using DrabeNex.DccService.Framework.Core.DBAccess.Entities;
using DrabeNex.DccService.Framework.Connector.DBLite.Adapters;
using System;
using System.Collections.Generic;
using System.Linq;
using DrabeNex.DccService.Framework.Connector.DBLite.Specifications;
using DrabeNex.DccService.Framework.Connector.DBLite;

namespace DrabeNex.DccService.Framework.Core.DBAccess
{
    public class TwinDimensionAccess : BaseAccess<Twin_Dimension>
    {
        public TwinDimensionAccess(IDBContextAdapter dbContext)
            : base(dbContext)
        {

        }

        public bool HasDimensionOfCode(string code)
        {
            ISpecification<Twin_Dimension> condition = Specification<Twin_Dimension>.Create(p => p.Code == code);

            // Any count above zero means the code is already in use. The match on Code is exact.
            return Count(condition) > 0;
        }
        /// <summary>
        /// 获取分页
        /// </summary>
        /// <param name="pi"></param>
        /// <param name="kw"></param>
        /// <returns></returns>
        public List<Twin_Dimension> PageEntities(PageInfo pi, string kw) {
            // The always-true seed lets the keyword filter be And-ed on only when one is given, so
            // a null or empty kw pages through every dimension.
            ISpecification<Twin_Dimension> condition = Specification<Twin_Dimension>.Create(p => true);
            if (!string.IsNullOrEmpty(kw)) {
                // Contains matches the keyword anywhere in the name, so kw "temp" matches a name
                // such as "Room temperature".
                condition = condition.And(Specification<Twin_Dimension>.Create(p => p.Name.Contains(kw)));
            }
            return GetPage(pi, condition, o => o.AddTime, SortOrder.Descending);

        }

        /// <summary>
        /// 通过ids获取维度
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public List<Twin_Dimension> GetAllDimensionByIds(string[] ids)
        {
            var condition = Specification<Twin_Dimension>.Create(p => true);
            // A record matches when its ID appears in the array, so an empty array matches no
            // dimensions. Results come back newest first.
            condition = condition.And(Specification<Twin_Dimension>.Create(p => ids.Contains(p.ID)));
            return GetAll(condition, o => o.AddTime, SortOrder.Descending);
        }

        /// <summary>
        /// 通过名称查找
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public Twin_Dimension SingleDimensionByName(string name) {
            ISpecification<Twin_Dimension> condition = Specification<Twin_Dimension>.Create(p => p.Name == name);

            // The name must match exactly. No sort order is given, so when several dimensions
            // share a name the code does not fix which one is returned.
            return Single(condition);
        }

        public bool DimensionIsExist(string name, string id = "") {
            ISpecification<Twin_Dimension> condition = Specification<Twin_Dimension>.Create(p =>p.Name==name);
            if (!string.IsNullOrEmpty(id))
            {
                // A non-empty id leaves that record out of the check, so testing the current name
                // of the dimension being edited does not count the dimension itself. An empty id
                // checks the name against all records.
                condition = condition.And(Specification<Twin_Dimension>.Create(p => p.ID != id));
            }
            return this._context.Exists<Twin_Dimension>(condition);
        }

    }
}
