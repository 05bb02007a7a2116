/*
 * Reads project type records. The list and page queries share one filter shape: an optional
 * keyword checked against Name or Tag, and an optional status. Both sort by Sort ascending, with
 * newer AddTime first among equal Sort values. SingleByName fetches one type by exact name.
 */
using LiteDB;
using MongoDB.Driver;
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Connector.DBLite.Adapters;
using DrabeNex.DccService.Framework.Connector.DBLite.Specifications;
using DrabeNex.DccService.KernelModules.Project.Core.DBAccess.Entities;

namespace DrabeNex.DccService.KernelModules.Project.Core.DBAccess
{
    public class WorkProjectTypeAccess : BaseAccess<WorkProject_Type>
    {
        public WorkProjectTypeAccess(IDBContextAdapter dbContext) : base(dbContext)
        {

        }

        /// <summary>
        /// 读取工作任务类型列表
        /// </summary>
        public List<WorkProject_Type> GetList(string kw = null, int? status = null)
        {
            var q = Specification<WorkProject_Type>.Create(p => true);
            if (!string.IsNullOrEmpty(kw))
            {
                // The keyword matches if it occurs in either Name or Tag, so a match on the tag
                // alone is enough.
                q = q.And(Specification<WorkProject_Type>.Create(p => p.Name.Contains(kw) || p.Tag.Contains(kw)));
            }
            if (status != null)
            {
                q = q.And(Specification<WorkProject_Type>.Create(p => p.Status == status.Value));
            }
            // AddTime only decides the order among types that share a Sort value. For example, of
            // two types with Sort 1, the newer one is listed first.
            return GetAll(q, o => o.Sort, SortOrder.Ascending, o => o.AddTime, SortOrder.Descending);
        }
        #region 分页查询

        /// <summary>
        /// 分页显示项目类型列表
        /// </summary>

        public List<WorkProject_Type> GetPage(PageInfo pi, string kw, int? status = null)
        {


            var q = Specification<WorkProject_Type>.Create(p => true);
            if (!string.IsNullOrEmpty(kw))
            {
                q = q.And(Specification<WorkProject_Type>.Create(p => p.Name.Contains(kw) || p.Tag.Contains(kw)));
            }

            if (status != null)
            {
                q = q.And(Specification<WorkProject_Type>.Create(p => p.Status == status.Value));
            }

            return GetPage(pi, q, o => o.Sort, SortOrder.Ascending, o => o.AddTime, SortOrder.Descending);



        }




        /// <summary>
        /// 根据名称查询
        /// </summary>
        public WorkProject_Type SingleByName(string name)
        {
            // This is an equality test, not a substring test, so the whole name must match.
            var q = Specification<WorkProject_Type>.Create(p => p.Name == name);

            return Single(q);
        }
        #endregion
    }
}
