/*
 * Records one user's state for one message of a topic: whether it is read, whether it is marked,
 * and its tags as one comma-separated string.
 */
using DrabeNex.DccService.Framework.Connector.DBLite;
using System;

namespace DrabeNex.DccService.Framework.Core.DBAccess.Entities
{
    public class TopicMessage_Log : EntityBase
    {
        public string TopicId { get; set; }

        public string MessageId { get; set; }


        public string UserId { get; set; }
        /// <summary>
        /// 1已读，0未读
        /// </summary>
        public int Is_Read { get; set; }
        /// <summary>
        /// 是否标记
        /// </summary>
        public int Is_Marked { get; set; }
        /// <summary>
        /// tags,xx,xx,xx
        /// </summary>
        public string Tags { get; set; } = "";


        public TopicMessage_Log()
        {
            // A new log entry counts as read (1) unless changed, and gets the local creation time;
            // Tags starts as an empty string rather than null.
            Is_Read = 1;
            AddTime = DateTime.Now;
        }
    }
}
