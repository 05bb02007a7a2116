/*
 * Holds one conversation topic as a record derived from EntityBase: its owner, title and icon, the
 * users taking part, the last sender and sentence, and integer flags for type, unread and marked
 * state. The constructor fills the three lists with empty instances, so code can add users, tags
 * or mentioned users at once without a null check.
 */
using DrabeNex.DccService.Framework.Connector.DBLite;
using System.Collections.Generic;

namespace DrabeNex.DccService.Framework.Core.DBAccess.Entities
{
    public class TopicInfo : EntityBase
    {
        public string OwnerId { get; set; }

        public string SenceCode { get; set; }
        /// <summary>
        /// TopicTitle
        /// </summary>
        public string Title { get; set; }
        /// <summary>
        /// TopicIcon
        /// </summary>
        public string Icon { get; set; }
        /// <summary>
        /// 会话描述
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        /// 会话用户
        /// </summary>
        public List<string> UserIds { get; set; }
        /// <summary>
        /// 最后会话用户
        /// </summary>
        public string LastUserId { get; set; }
        /// <summary>
        /// 最后会话内容
        /// </summary>
        public string LastSentence { get; set; }
        /// <summary>
        /// 会话类型
        /// </summary>
        public int TopicType { get; set; } = 1;

        /// <summary>
        /// HasUnRead, like IsMarked and TopicType, starts at 1 on a newly built topic, not 0.
        /// </summary>
        public int HasUnRead { get; set; } = 1;

        public int IsMarked { get; set; } = 1;

        public List<string> Tags { get; set; }

        public List<string> AtUsers { get; set; }

        public TopicInfo()
        {
            UserIds = new List<string>();
            Tags = new List<string>();
            AtUsers = new List<string>();
        }
    }
}
