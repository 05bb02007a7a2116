/*
 * Carries one task being created or edited, plus the projects, milestones and users the form
 * offers as choices. Every list and the task start empty, so the page can show a blank new-task
 * form without null checks.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using DrabeNex.DccService.KernelModules.Project.Core.DBAccess.Entities;
using DrabeNex.DccService.Framework.Kernel.CSharpCore.Models;

namespace DrabeNex.DccService.KernelModules.Project.Models
{
    /// <summary>
    /// 概要描述:  (新建任务编辑页)
    /// 创建时间: 2024/11/26 17:36:59
    /// </summary>
    public class WorkProjectTaskInfoModel : BaseModel
    {
        public List<WorkProject> WorkProjects { get; set; } = new List<WorkProject>();
        public List<WorkProject_Milepost> WorkProjectMileposts { get; set; } = new List<WorkProject_Milepost>();
        public List<Framework.Core.DBAccess.Entities.Sys_User> Users { get; set; } = new List<Framework.Core.DBAccess.Entities.Sys_User>();
        public WorkProject_Task Result { get; set; } = new WorkProject_Task();
    }
}
