/*
 * Model for an app's resource page: one menu entry, its app and tree nodes, which ZTreeNodeJson
 * turns into JSON for the client tree.
 */
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Core.DBAccess.Entities;
using DrabeNex.DccCore.Utility;
using System.Collections.Generic;
using System.Net.NetworkInformation;

namespace DrabeNex.DccService.Models.Infrastructure
{
    public class AppResInfoModel : ListBaseModel
    {
        public App_Menu Result { get; set; }
        public App AppInfo { get; set; }
        public List<JSTreeNode> Nodes { get; set; }
        public string ZTreeNodeJson()
        {
            // If Nodes was set to null after construction, an empty list is serialised instead, so
            // the page still receives a JSON array.
            return JsonHelper.ToJson(Nodes ?? new List<JSTreeNode>());
        }
        public AppResInfoModel()
        {
            Result = new App_Menu();
            Nodes = new List<JSTreeNode>();
        }
    }
}
