/*
 * Gathers what a project-file detail view needs: the file, its log entries, the catalogue list and
 * current catalogue, the file setting, and the project with its team users. Every member starts as
 * a new empty object or list, so none is null before loading.
 */
using DrabeNex.DccService.Framework.Kernel.CSharpCore.Models;
using DrabeNex.DccService.KernelModules.Project.Core.DBAccess.Entities;
using System.Collections.Generic;

namespace DrabeNex.DccService.KernelModules.Project.Models
{
    public class WorkProjectFileInfoModel : BaseModel
    {
        public WorkProject_File Result { get; set; } = new WorkProject_File();
        public List<WorkProject_FileLog> ResultLogs { get; set; } = new List<WorkProject_FileLog>();
        public List<WorkProject_FileCatalog> ResultCatalogs { get; set; } = new List<WorkProject_FileCatalog>();
        public WorkProject_FileCatalog ResultCatalog { get; set; } = new WorkProject_FileCatalog();
        public WorkProject_FileSetting ResultSetting { get; set; } = new WorkProject_FileSetting();

        public WorkProject ResultProject { get; set; } = new WorkProject();
        public List<WorkProject_TeamUser> ResultProjectTeamUsers { get; set; } = new List<WorkProject_TeamUser>();
    }
}
