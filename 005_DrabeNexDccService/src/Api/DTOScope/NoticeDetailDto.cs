/*
 * Full view of one notice, with the list fields plus a Description body.
 */
using System;

namespace DrabeNex.DccService.Api.DTOScope
{
    public class NoticeDetailDto  
    {
        /// <summary>
        /// The strings start empty rather than null, and DocType, Urgent and SecurityLevel start at
        /// 0, outside each documented range.
        /// </summary>
        public string ID { get; set; } = "";
        
        /// <summary>
        /// 标题
        /// </summary>
        public virtual string Title { get; set; } = "";

        /// <summary>
        /// 封面
        /// </summary>
        public virtual string Cover { get; set; } = "";

        /// <summary>
        /// 文档类型 1:通知公告，2:会议通知
        /// </summary>
        public virtual int DocType { get; set; }

        
        /// <summary>
        /// 文号
        /// </summary>
        public virtual string DocNumber { get; set; } = "";

        /// <summary>
        /// 紧急类型 1:紧急，2:很急，3:非常急
        /// </summary>
        public virtual int Urgent { get; set; }

        /// <summary>
        /// 密级类型 1:公开，2:内部，3:秘密
        /// </summary>
        public virtual int SecurityLevel { get; set; }


        public virtual string Description { get; set; } = "";



        public virtual string Tags { get; set; } = "";



        


        /// <summary>
        /// AddTime holds DateTime.MinValue until it is assigned.
        /// </summary>
        public DateTime AddTime { get; set; }
        

    }
}
