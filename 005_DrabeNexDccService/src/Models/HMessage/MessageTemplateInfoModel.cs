/*
 * Message template detail model holding the template and the list of business triggers. The
 * constructor sets both to new, empty objects, so neither is null after construction.
 */
using DrabeNex.DccService.Framework.Core.DBAccess.Entities;
using System.Collections.Generic;

namespace DrabeNex.DccService.Models.HMessage
{
    public class MessageTemplateInfoModel : ListBaseModel
    {

        public MessageTemplate Result { get; set; }

        public List<BusinessTrigger> Triggers { get; set; } // 业务触发器列表
        public MessageTemplateInfoModel()
        {
            this.Result = new MessageTemplate();
            this.Triggers = new List<BusinessTrigger>();
        }
    }
}
