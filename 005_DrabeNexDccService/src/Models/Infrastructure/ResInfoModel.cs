/*
 * Carries the JSTreeNode list for the resource tree and turns it into JSON for the browser,
 * passing an empty list to JsonHelper when Nodes has been set to null.
 */
using DrabeNex.DccCore.Utility;
using System.Text.Json;

namespace DrabeNex.DccService.Models.Infrastructure
{
    public class ResInfoModel : ListBaseModel
    {
        public List<JSTreeNode> Nodes { get; set; }

        public string ZTreeNodeJson()
        {
            return JsonHelper.ToJson(this.Nodes ?? new List<JSTreeNode>());
        }
        public ResInfoModel()
        {
            this.Nodes = new List<JSTreeNode>();
        }
    }
}
