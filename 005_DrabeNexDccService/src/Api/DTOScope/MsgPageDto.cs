/*
 * Shapes one page of messages. MsgPageDto pairs a PageInfo pager with a list of MsgItemDto rows,
 * and each row carries the sender, recipient, title, text, link, read flag and timestamps.
 */
using DrabeNex.DccService.Framework.Connector.DBLite; using DrabeNex.DccService.Framework.Core.DBAccess.Entities;
using DrabeNex.DccService.Framework.Contracts;
using System;
using System.Collections.Generic;

namespace DrabeNex.DccService.Api.DTOScope
{
    public class MsgPageDto
    {
        public PageInfo Pager { get; set; }

        public List<MsgItemDto> List { get; set; }

        public MsgPageDto()
        {
            // The list starts empty, so rows can be added without a null check; Pager stays null
            // until it is assigned.
            List = new List<MsgItemDto>();
        }
    }

    public  class MsgItemDto  
    {

        public string ID { get; set; }

       
        public string  TypeCode { get; set; }
        public string UserId { get; set; }
        /// <summary>
        /// 发送者ID
        /// </summary>
        public string FromUserId { get; set; }

        public virtual string UserName { get; set; }
        public virtual string  Icon { get; set; }

        public string Title { get; set; }
      
        public string Text { get; set; }

        public string Url { get; set; }

        /// <summary>
        /// 是否已读 0:未读，1已读
        /// </summary>
        public int Is_Read { get; set; }


        public string Corn { get; set; }
        public DateTime AddTime { get; set; }

        public DateTime? UpdateTime { get; set; }


        public MsgItemDto()
        {
            // New items start as read (1), so a row counts as unread only when Is_Read is set to 0
            // explicitly.
            Is_Read = 1;
        }
    }
}
