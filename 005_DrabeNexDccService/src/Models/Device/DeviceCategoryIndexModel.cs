/*
 * Device category page model holding a flat category list, a second category list, a tree of
 * JSTreeNode entries and one selected category. ZTreeNodeJson turns the tree into JSON, passing an
 * empty list when Nodes is null.
 */
using DrabeNex.DccCore.Utility;
using DrabeNex.DccService.Framework.Device.DBAccess.Entities;
using System.Text.Json;

namespace DrabeNex.DccService.Models.Device
{
    public class DeviceCategoryIndexModel : ListBaseModel
    {
        public List<DeviceCategory> Results { get; set; }

        public List<JSTreeNode> Nodes { get; set; } = new List<JSTreeNode>();
        public List<DeviceCategory> Categories { get; set; } = new List<DeviceCategory>();
        /// <summary>
        /// The constructor does not set this, so it is null until assigned.
        /// </summary>
        public DeviceCategory Result { get; set; }
        public string ZTreeNodeJson()
        {
            return JsonHelper.ToJson(this.Nodes ?? new List<JSTreeNode>());
        }
        public DeviceCategoryIndexModel()
        {
            this.Results = new List<DeviceCategory>();
        }
    }
}
