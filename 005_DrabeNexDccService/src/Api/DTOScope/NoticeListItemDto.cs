/*
 * One row of a notice list: title, cover, document number, tags and add time, plus integer codes
 * for type, urgency and security level.
 */
using System;

namespace DrabeNex.DccService.Api.DTOScope
{
    public class NoticeListItemDto  
    {
        /// <summary>
        /// The strings start empty rather than null, while the int codes start at 0, which none of
        /// their documented values uses.
        /// </summary>
        public string ID { get; set; } = "";
            
   

        public virtual string Title { get; set; } = "";

        public virtual string Cover { get; set; } = "";

            

        /// <summary>
        /// 文档类型 1:通知公告，2:会议通知，3:公司新闻，4:行业资讯 5:活动公示
        /// </summary>
        public virtual int DocType { get; set; }

        public virtual string DocNumber { get; set; } = "";
        /// <summary>
        /// 紧急类型 1:紧急，2:很急，3:非常急
        /// </summary>
        public virtual int Urgent { get; set; } 

        /// <summary>
        /// 密级类型 1:公开，2:内部，3:秘密
        /// </summary>
        public virtual int SecurityLevel { get; set; }

        public virtual string Tags { get; set; } = "";
        

        public DateTime AddTime { get; set; }
        
    }
}
