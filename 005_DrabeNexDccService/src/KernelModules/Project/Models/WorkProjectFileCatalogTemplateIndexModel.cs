/*
 * Models for catalogue templates: a paged list of templates wrapped in VData, and a detail model
 * with one template and one template item. Both are created up front, so neither is null.
 */
using DrabeNex.DccService.Framework.Kernel.CSharpCore.Models;
using DrabeNex.DccService.KernelModules.Project.Core.DBAccess.Entities;
using System.Collections.Generic;

namespace DrabeNex.DccService.KernelModules.Project.Models
{
    public class WorkProjectFileCatalogTemplateIndexModel : ListBaseModel
    {
        public List<VData<WorkProject_FileCatalogTemplate>> Results { get; set; }

        /// <summary>
        /// A null, zero or negative page index becomes 1. A null page size, or one
        /// outside 2–50, becomes 20, so a size of 1 gives 20.
        /// </summary>
        public WorkProjectFileCatalogTemplateIndexModel(int? pageIndex, int? pageSize)
        {
            if (pageIndex == null || pageIndex < 1)
            {
                pageIndex = 1;
            }
            if (pageSize == null || pageSize < 2 || pageSize > 50)
            {
                pageSize = 20;
            }
            this.Pager.PageIndex = pageIndex.Value;
            this.Pager.PageSize = pageSize.Value;
            Results = new List<VData<WorkProject_FileCatalogTemplate>>();
        }
    }

    public class WorkProjectFileCatalogTemplateInfoModel : BaseModel
    {
        public WorkProject_FileCatalogTemplate Result { get; set; } = new WorkProject_FileCatalogTemplate();
        public WorkProject_FileCatalogTemplateItem ResultItem { get; set; } = new WorkProject_FileCatalogTemplateItem();
    }
}
