/*
 * View models for operation logs and operation plans: two paged list models, each with a keyword
 * and a project list, and two detail models whose new record starts at the current time. Every
 * list is created in the constructors, so none is null.
 */
using DrabeNex.DccService.Framework.Kernel.CSharpCore.Models;
using DrabeNex.DccService.KernelModules.Project.Admin.Models;
using DrabeNex.DccService.KernelModules.Project.Core.DBAccess.Entities;
using System.Collections.Generic;

namespace DrabeNex.DccService.KernelModules.Project.Models
{
    public class OperateIndexModel : ListBaseModel
    {
        public string Keyword { get; set; }
        public List<OperationLogDto> Results { get; set; }
        public List<WorkProject> Projects { get; set; }
        /// <summary>
        /// A null, zero or negative page index becomes 1. A null page size, or one outside 2–50,
        /// becomes 20; for example, pageIndex 0 and pageSize 60 give page 1 with 20 per page.
        /// </summary>
        public OperateIndexModel(string kw, int? pageIndex, int? pageSize)
        {
            Keyword = kw;
            if (pageIndex == null || pageIndex <= 0)
            {
                pageIndex = 1;
            }
            if (pageSize == null || pageSize < 2 || pageSize > 50)
            {
                pageSize = 20;
            }
            Pager.PageIndex = pageIndex.Value;
            Pager.PageSize = pageSize.Value;
            Projects = new List<WorkProject>();
            Results = new List<OperationLogDto>();
        }
    }

    public class OperateInfoModel : BaseModel
    {
        public OperationLogDto Result { get; set; }

        public List<WorkProject> Projects { get; set; }
        public OperateInfoModel()
        {
            // Begin is prefilled with local time for a new log entry.
            Result = new OperationLogDto
            {
                Begin = DateTime.Now,
            };
            Projects = new List<WorkProject>();
        }
    }

    public class OperatePlanIndexModel : ListBaseModel
    {
        public string Keyword { get; set; }
        public List<OperationPlanDto> Results { get; set; }
        public List<WorkProject> Projects { get; set; }
        /// <summary>
        /// Same paging rules as OperateIndexModel: a page index below 1 becomes 1, and a page size
        /// outside 2–50 becomes 20.
        /// </summary>
        public OperatePlanIndexModel(string kw, int? pageIndex, int? pageSize)
        {
            Keyword = kw;
            if (pageIndex == null || pageIndex <= 0)
            {
                pageIndex = 1;
            }
            if (pageSize == null || pageSize < 2 || pageSize > 50)
            {
                pageSize = 20;
            }
            Pager.PageIndex = pageIndex.Value;
            Pager.PageSize = pageSize.Value;
            Projects = new List<WorkProject>();
            Results = new List<OperationPlanDto>();
        }
    }

    public class OperatePlanInfoModel : BaseModel
    {
        /// <summary>
        /// Unlike OperateInfoModel, Result holds the OperationPlan entity, not a DTO.
        /// </summary>
        public OperationPlan Result { get; set; }

        /// <summary>
        /// Projects holds OperationPlanDto items, not WorkProject.
        /// </summary>
        public List<OperationPlanDto> Projects { get; set; }
        public OperatePlanInfoModel()
        {
            Result = new OperationPlan
            {
                Begin = DateTime.Now,
            };
            Projects = new List<OperationPlanDto>();
        }
    }
}
