/*
 * Describes one message in a topic, linked to it by TopicId. It carries a type and template code,
 * sender and receiver IDs, a title, icon and text, a URL and the Corn string.
 */
using DrabeNex.DccService.Framework.Connector.DBLite;
using System;

namespace DrabeNex.DccService.Framework.Core.DBAccess.Entities
{
    public class TopicMessage : EntityBase
    {
        public int MessageType { get; set; }

        public string TemplateCode { get; set; }


        public string TopicId { get; set; }

        public string UserId { get; set; }

        public string FromUserId { get; set; }
        /// <summary>
        /// TopicIcon
        /// </summary>
        public virtual string Icon { get; set; }
        /// <summary>
        /// TopicTitle
        /// </summary>
        public string Title { get; set; }
        /// <summary>
        /// 消息内容
        /// </summary>
        public string Text { get; set; }

        public string Url { get; set; }

        public string Corn { get; set; }


        public TopicMessage()
        {
            // AddTime comes from DateTime.Now, which is local server time rather than UTC, and is
            // taken at construction, not when the message is saved.
            AddTime = DateTime.Now;
        }


    }
}
