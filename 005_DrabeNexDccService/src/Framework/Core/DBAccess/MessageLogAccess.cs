/*
 * Reads Message_Log records, each carrying a MessageId and a UserId, through
 * BaseAccess<Message_Log>. It offers one lookup of a single record by message and user, and one
 * count of all records for a user.
 */
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Connector.DBLite.Adapters;
using DrabeNex.DccService.Framework.Connector.DBLite.Specifications;
using DrabeNex.DccService.Framework.Core.DBAccess.Entities;
using System;

namespace DrabeNex.DccService.Framework.Core.DBAccess
{
    public class MessageLogAccess : BaseAccess<Message_Log>
    {
        public MessageLogAccess(IDBContextAdapter context) : base(context) { }

        /// <summary>
        /// 按用户ID和消息Id查询
        /// </summary>
        /// <param name="messageId"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public Message_Log SingleByUserIdAndMessageId(string messageId, string userId)
        {
            // Parameters come as messageId then userId, the reverse of the method name, so callers
            // must pass the message ID first.
            var spec = Specification<Message_Log>.Create(p =>
                   p.MessageId == messageId && p.UserId == userId
                   );
            return Single(spec);
        }

        public int CountMessageLogByUserId(string userId)
        {
            var spec = Specification<Message_Log>.Create(p =>
                p.UserId == userId
                );
            // Counts every log record of the user, across all messages.
            return Count(spec);
        }
    }
}
