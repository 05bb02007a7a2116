/*
 * Models for the organization pages: a plain list of organizations, and a detail model with one
 * organization, its tree nodes for the client and its users.
 */
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Core.DBAccess.Entities;
using DrabeNex.DccCore.Utility;
using System.Collections.Generic;
using System.Net.NetworkInformation;

namespace DrabeNex.DccService.Models.Infrastructure
{
    public class OrganIndexModel : ListBaseModel
    {
        public List<SSO_Organization> Results { get; set; }

        /// <summary>
        /// Takes no paging arguments, so Pager keeps the ListBaseModel defaults of page 1 and size
        /// 10.
        /// </summary>
        public OrganIndexModel()
        {
            Results = new List<SSO_Organization>();
        }
    }

    public class OrganInfoModel : ListBaseModel
    {
        public SSO_Organization Result { get; set; }
        public List<JSTreeNode> Nodes { get; set; }
        public List<Sys_User> OrganUsers { get; set; }
        public string ZTreeNodeJson()
        {
            // Serialises an empty list if Nodes is null, so the client tree always receives a JSON
            // array.
            return JsonHelper.ToJson(Nodes ?? new List<JSTreeNode>());
        }
        public OrganInfoModel()
        {
            Result = new SSO_Organization();
            Nodes = new List<JSTreeNode>();
            OrganUsers = new List<Sys_User>();
        }
    }
}
