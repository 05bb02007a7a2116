/*
 * Manages application groups. Every method builds an AppGroupAccess over the kernel database
 * context and hands the work to it, so calls share no state beyond the injected factories. Add and
 * Mod look up the group name before writing, so that two groups never end up with the same name.
 * Delete asks AppAccess whether any given group is still used by an application before removing
 * anything. Each result comes back in an AnyDTO with a message.
 */
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Connector.RedisLite;
using DrabeNex.DccService.Framework.Contracts;
using DrabeNex.DccService.Framework.Core.DBAccess;
using DrabeNex.DccService.Framework.Core.DBAccess.Entities;

namespace DrabeNex.DccService.Framework.Core.Service
{
    public class AppGroupService : BaseService
    {
        public AppGroupService(RedisProviderFactory cached, UnionDBFactory dbFactory) : base(cached, dbFactory)
        {
        }

        /// <summary>
        /// 通过编号（或者用户名）取得信息
        /// </summary>
        public AppGroup Single(string id)
        {
            AppGroupAccess appGroupAccess = new(DBFactory.KernelFactory.Value.Context);
            return appGroupAccess.Single(id);
        }

        /// <summary>
        /// 分页
        /// </summary>
        public List<AppGroup> PageAppGroups(PageInfo pi, string keywords, short? status)
        {
            AppGroupAccess appGroupAccess = new(DBFactory.KernelFactory.Value.Context);
            return appGroupAccess.PageAppGroups(pi, keywords, status);
        }

        /// <summary>
        /// 所有分组
        /// </summary>
        public List<AppGroup> AllAppGroups(short? status)
        {
            AppGroupAccess appGroupAccess = new(DBFactory.KernelFactory.Value.Context);
            return appGroupAccess.AllAppGroups(status);
        }

        public AnyDTO Delete(string[] ids)
        {
            // A null array or any blank entry rejects the whole request. An empty array passes
            // this check and goes on to the link check and delete.
            if (ids == null || ids.Any(string.IsNullOrWhiteSpace))
            {
                return AnyDTO.Error("参数错误");
            }

            AppGroupAccess appGroupAccess = new(DBFactory.KernelFactory.Value.Context);
            AppAccess appAccess = new(DBFactory.KernelFactory.Value.Context);
            // The check covers all ids at once, so if even one group is still linked, none of the
            // groups are deleted.
            if (appAccess.IsExistsGroup(ids))
            {
                return AnyDTO.Error("当前分组已关联应用，不允许删除");
            }

            appGroupAccess.MultipleDelete(ids);
            return AnyDTO.Success("删除成功");
        }

        /// <summary>
        /// 添加一个分组
        /// </summary>
        public AnyDTO<AppGroup> Add(AppGroup model)
        {
            // The model itself must not be null, since Name is read before anything else.
            if (string.IsNullOrWhiteSpace(model.Name))
            {
                return AnyDTO<AppGroup>.Error("参数错误");
            }
            else
            {
                AppGroupAccess appGroupAccess = new(DBFactory.KernelFactory.Value.Context);

                // Any stored group that SingleByName matches blocks the insert. On success, the
                // same model object that was passed to Insert is returned.
                AppGroup g = appGroupAccess.SingleByName(model.Name);
                if (g != null)
                {
                    return AnyDTO<AppGroup>.Error("分组名称不允许重复");
                }
                else
                {
                    appGroupAccess.Insert(model);
                    return AnyDTO<AppGroup>.Success("新增成功", model);
                }
            }
        }

        public AnyDTO<AppGroup> Mod(AppGroup model)
        {
            AppGroupAccess appGroupAccess = new(DBFactory.KernelFactory.Value.Context);

            // The stored record is loaded and only Name, Sort, Status and Description are copied
            // onto it, so every other stored field keeps its value.
            AppGroup appGroup = appGroupAccess.Single(model.ID);
            if (appGroup == null)
            {
                return AnyDTO<AppGroup>.Error("记录不存在，或者已被删除");
            }
            else
            {
                AppGroup g = appGroupAccess.SingleByName(model.Name);
                // A match on its own ID is allowed, so saving a group without renaming it passes.
                // For example, renaming group A to "Sales" while group B already has that name
                // returns the error.
                if (g != null && g.ID != model.ID)
                {
                    return AnyDTO<AppGroup>.Error("分组名称不允许重复");
                }
                else
                {
                    appGroup.Name = model.Name;
                    appGroup.Sort = model.Sort;
                    appGroup.Status = model.Status;
                    appGroup.Description = model.Description;
                    // This runs after the field copies and before Update, with the stored record
                    // as target and the incoming model as source.
                    RenderEBUI(appGroup, model);

                    appGroupAccess.Update(appGroup);
                    return AnyDTO<AppGroup>.Success("更新成功", appGroup);
                }
            }
        }
    }
}
