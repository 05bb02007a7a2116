/*
 * Defines a named rule tied to a work item, with view and deel requirements, term values, a point
 * value and a status.
 */
namespace DrabeNex.DccService.KernelModules.Project.Core.DBAccess.Entities
{  
    /// <summary>
    /// 工作任务执行规则标识
    /// </summary>
    public class WorkTaskRule : Framework.Connector.DBLite.EntityBase
    {
        public string WorkItemId { get; set; }
        public string Name { get; set; }
        public string Title { get; set; }
        public string ComId { get; set; }
        /// <summary>
        /// NeedView, NeedDeel and Status all start at 1; the term fields start at 0.
        /// </summary>
        public int NeedView { get; set; } = 1;
        public int ViewValidTerm { get; set; }
        public int NeedDeel { get; set; } = 1;
        public int DeelValidTerm { get; set; }
        public double Point { get; set; }
        public string DeelUrl { get; set; }
        public string Remark { get; set; }
        public int Status { get; set; } = 1;
    }
}
