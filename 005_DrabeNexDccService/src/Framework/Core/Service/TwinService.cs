/*
 * Manages digital-twin dimension records through TwinDimensionAccess, opening a fresh access
 * object on the kernel database context for each call. Updates load the stored dimension, copy
 * Code, Name and AssociationPoint onto it, pass both objects to RenderEBUI and save. Lookups,
 * paging and bulk reads pass straight through to the access class.
 */
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Connector.RedisLite;
using DrabeNex.DccService.Framework.Contracts;
using DrabeNex.DccService.Framework.Core.DBAccess;
using DrabeNex.DccService.Framework.Core.DBAccess.Entities;

namespace DrabeNex.DccService.Framework.Core.Service
{
    public class TwinService : BaseService
    {
        public TwinService(RedisProviderFactory cached, UnionDBFactory dbFactory) : base(cached, dbFactory)
        {
        }

        public Twin_Dimension SingleDimension(string id)
        {
            var acc = new TwinDimensionAccess(this.DBFactory.KernelFactory.Value.Context);
            return acc.Single(id);
        }

        /// <summary>
        /// Success here means a dimension matching name was found, and Error means none was. id
        /// defaults to empty and is passed unchanged to the access check.
        /// </summary>
        public AnyDTO DimensionIsExist(string name, string id = "")
        {
            var acc = new TwinDimensionAccess(this.DBFactory.KernelFactory.Value.Context);
            if (!acc.DimensionIsExist(name, id))
            {
                return AnyDTO.Error("充值账户不存在");
            }
            return AnyDTO.Success("已存在的");
        }

        public AnyDTO<Twin_Dimension> UpdateDimension(Twin_Dimension model)
        {
            var acc = new TwinDimensionAccess(this.DBFactory.KernelFactory.Value.Context);
            // Only AssociationPoint, Code and Name are taken from the argument, so other stored
            // fields keep their values. A missing ID returns an error DTO with an empty second
            // argument.
            var entity = acc.Single(model.ID);
            if (entity != null)
            {
                entity.AssociationPoint = model.AssociationPoint;
                entity.Code = model.Code;
                entity.Name = model.Name;
                RenderEBUI(entity, model);
                acc.Update(entity);
                return AnyDTO<Twin_Dimension>.Success("更新成功", entity);
            }
            return AnyDTO<Twin_Dimension>.Error("记录不存在，或者已被删除", "");
        }

        /// <summary>
        /// Inserts without calling DimensionIsExist, so callers that need unique names must check
        /// first.
        /// </summary>
        public AnyDTO<Twin_Dimension> AddDimension(Twin_Dimension model)
        {
            var acc = new TwinDimensionAccess(this.DBFactory.KernelFactory.Value.Context);
            acc.Insert(model);
            return AnyDTO<Twin_Dimension>.Success("新增成功", model);
        }

        public AnyDTO DeleteDimension(string id)
        {
            var acc = new TwinDimensionAccess(this.DBFactory.KernelFactory.Value.Context);
            acc.Delete(id);
            return AnyDTO.Success("删除成功");
        }

        public List<Twin_Dimension> PageDimension(PageInfo pi, string kw)
        {
            var acc = new TwinDimensionAccess(this.DBFactory.KernelFactory.Value.Context);
            return acc.PageEntities(pi, kw);
        }

        /// <summary>
        /// ids go straight to the access class; an empty array is not handled separately here.
        /// </summary>
        public List<Twin_Dimension> GetAllDimensionByIds(string[] ids)
        {
            var acc = new TwinDimensionAccess(this.DBFactory.KernelFactory.Value.Context);
            return acc.GetAllDimensionByIds(ids);
        }

        public List<Twin_Dimension> GetAllDimensions()
        {
            var acc = new TwinDimensionAccess(this.DBFactory.KernelFactory.Value.Context);
            return acc.GetAll();
        }
    }
}
