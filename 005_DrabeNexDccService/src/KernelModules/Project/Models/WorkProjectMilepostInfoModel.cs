/*
 * Carries one milestone being created or edited, with the projects it can be attached to. The
 * constructor fills both with empty objects, so the edit page never receives null.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using DrabeNex.DccService.KernelModules.Project.Core.DBAccess.Entities;
using DrabeNex.DccService.Framework.Kernel.CSharpCore.Models;

namespace DrabeNex.DccService.KernelModules.Project.Models
{
    /// <summary>
    /// 概要描述:  (新建里程碑编辑页)
    /// 创建时间: 2024/11/26 17:36:59
    /// </summary>
    public class WorkProjectMilepostInfoModel : BaseModel
    {
        public WorkProjectMilepostInfoModel()
        {
            Result = new WorkProject_Milepost();
            WorkProjects = new List<WorkProject>();
        }
        public List<WorkProject> WorkProjects { get; set; }

        public WorkProject_Milepost Result { get; set; }
    }
}
