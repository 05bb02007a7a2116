/*
 * Holds a catalogue tree, a catalogue list and one selected catalogue, all created up front so
 * none is null. It also has a helper that turns the integer encryption setting into a display
 * label.
 */
using DrabeNex.DccService.Framework.Kernel.CSharpCore.Models;
using DrabeNex.DccService.KernelModules.Project.Core.DBAccess.Entities;
using DrabeNex.DccService.KernelModules.Project.Core.Service.UACLite;
using System.Collections.Generic;

namespace DrabeNex.DccService.KernelModules.Project.Models
{
    public class WorkProjectFileCatalogIndexModel : ListBaseModel
    {
        public List<TreeNode> Catalogs { get; set; } = new List<TreeNode>();
        public List<WorkProject_FileCatalog> Results { get; set; } = new List<WorkProject_FileCatalog>();
        public WorkProject_FileCatalog Result {  get; set; } = new WorkProject_FileCatalog();
        /// <summary>
        /// Returns the Chinese label for inherit when given 0, yes for 1 and no for 2. Any other
        /// value yields the label for unknown.
        /// </summary>
        public static string GetIsEncryptionMessage(int isEncryption)
        {
            switch (isEncryption)
            {
                case 0:
                    return "继承";
                case 1:
                    return "是";
                case 2:
                    return "否";
                default:
                    return "未知";
            }
        }
    }
}
