/*
 * Device detail model holding the device, a meta string, a category string, and the installation
 * positions and categories for the form. The constructor creates Result and both lists; Meta and
 * Categories_String stay null until assigned.
 */
using DrabeNex.DccService.Framework.Device.DBAccess.Entities;

namespace DrabeNex.DccService.Models.Device
{
    public class DeviceInfoModel : BaseModel
    {
        public DeviceInfo Result { get; set; }
        /// <summary>
        /// 元素
        /// </summary>
        public string Meta { get; set; }
        /// <summary>
        /// 分类
        /// </summary>
        public string Categories_String { get; set; }
        public List<InstallationPosition> Positions { get; set; }
        public List<DeviceCategory> Categories { get; set; }
        public DeviceInfoModel()
        {
            this.Result = new DeviceInfo();
            this.Positions = new List<InstallationPosition>();
            this.Categories = new List<DeviceCategory>();
        }
    }
}
