/*
 * Notice detail model: Result starts as a new Sys_Notice, but the constructor leaves ResultInfo
 * null until it is assigned.
 */
using DrabeNex.DccService.Framework.Core.DBAccess.Entities;

namespace DrabeNex.DccService.Models.Home
{
    public class NoticeInfoModel : ListBaseModel
    {
        public Sys_Notice Result { get; set; }
        public Sys_UserInfo ResultInfo { get; set; }
        public NoticeInfoModel()
        {
            this.Result = new Sys_Notice();
        }
    }
}
