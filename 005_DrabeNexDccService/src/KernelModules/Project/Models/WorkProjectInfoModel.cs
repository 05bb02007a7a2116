/*
 * Carries the data for the project edit page: the project itself, its team members, its type and
 * its file catalog. Each is created empty, so a new-project form starts from blank objects rather
 * than nulls.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using DrabeNex.DccService.KernelModules.Project.Core.DBAccess.Entities;
using DrabeNex.DccService.Framework.Kernel.CSharpCore.Models;

namespace DrabeNex.DccService.KernelModules.Project.Models
{
    /// <summary>
    /// 概要描述:  (新建项目编辑页)
    /// 创建时间: 2024/11/26 17:36:59
    /// </summary>
    public class WorkProjectInfoModel : BaseModel
    {
        public WorkProject Result { get; set; } = new WorkProject();

        public List<WorkProject_TeamUser> ResultUsers { get; set; } = new List<WorkProject_TeamUser>();

        public WorkProject_Type ResultType { get; set; } = new WorkProject_Type();

        public WorkProject_FileCatalog ResultCatalog { get; set; } = new WorkProject_FileCatalog();
    }
}
