/*
 * Builds query specifications over TopicMessage_Log records and hands them to the inherited
 * Single, GetAll, GetPage, Count and Delete helpers. Each method starts from a fixed condition on
 * message, topic or user id. It then And-s on optional filters only when the matching argument has
 * a value, so passing null means "don't filter on this". All methods share the same read filter:
 * isRead 0 keeps every record whose Is_Read is not 2, and any other value must match Is_Read
 * exactly. The class holds no state of its own beyond the context passed to the base class.
 */
using DrabeNex.DccService.Framework.Connector.DBLite.Adapters;
using DrabeNex.DccService.Framework.Connector.DBLite.Specifications;
using DrabeNex.DccService.Framework.Connector.DBLite;
using System;
using System.Collections.Generic;
using System.IO;
using DrabeNex.DccService.Framework.Core.DBAccess.Entities;

namespace DrabeNex.DccService.Framework.Core.DBAccess
{
    public sealed class TopicMessageLogAccess : BaseAccess<TopicMessage_Log>
    {
        public TopicMessageLogAccess(IDBContextAdapter dbContext)
            : base(dbContext)
        {
            
        }
        /// <summary>
        /// 获取用户接受的消息
        /// </summary>
        /// <param name="messageId"></param>
        /// <param name="userId"></param>
        /// <param name="isRead"></param>
        /// <param name="isMarked"></param>
        /// <param name="tag"></param>
        /// <returns></returns>
        public TopicMessage_Log SingleByMessageId(string messageId,string userId,int? isRead =null,int? isMarked=null, int? tag = null) {
            // The fixed condition pins both message and user, so any result is this one user's
            // receipt of this one message.
            ISpecification<TopicMessage_Log> condition = Specification<TopicMessage_Log>.Create(p => p.MessageId == messageId && p.UserId==userId);
            if (isRead.HasValue)
            {
                // Example: if stored Is_Read values are 0, 1 and 2, isRead 0 keeps the records
                // with 0 and 1, while isRead 1 keeps only the records with 1.
                if (isRead == 0)
                {
                    condition = condition.And(Specification<TopicMessage_Log>.Create(p => p.Is_Read != 2));
                }
                else {
                    condition = condition.And(Specification<TopicMessage_Log>.Create(p => p.Is_Read == isRead.Value));
                }
            }
            if (isMarked.HasValue)
            {
                condition = condition.And(Specification<TopicMessage_Log>.Create(p => p.Is_Marked == isMarked.Value));
            }
            // Only whether tag has a value matters, never the number itself. Any value, 0
            // included, adds the same test that Tags is neither null nor empty.
            if (tag.HasValue)
            {
                condition = condition.And(Specification<TopicMessage_Log>.Create(p => p.Tags!=null && p.Tags!=""));
            }

            // When several records pass the filters, sorting by AddTime descending makes Single
            // return the most recently added one.
            return Single(condition, w => w.AddTime, SortOrder.Descending);

        }
        /// <summary>
        /// 获取节点消息
        /// </summary>
        /// <param name="topicId"></param>
        /// <param name="userId"></param>
        /// <param name="isRead"></param>
        /// <param name="isMarked"></param>
        /// <param name="tag"></param>
        /// <returns></returns>
        public TopicMessage_Log SingleByTopicId(string topicId, string userId, int? isRead = null, int? isMarked = null, int? tag = null)
        {
            // Uses the same read, marked and tag filters as SingleByMessageId but is keyed on
            // topic, so it yields the user's newest log entry in that topic.
            ISpecification<TopicMessage_Log> condition = Specification<TopicMessage_Log>.Create(p => p.TopicId == topicId && p.UserId == userId);
            if (isRead.HasValue)
            {
                if (isRead == 0)
                {
                    condition = condition.And(Specification<TopicMessage_Log>.Create(p => p.Is_Read != 2));
                }
                else
                {
                    condition = condition.And(Specification<TopicMessage_Log>.Create(p => p.Is_Read == isRead.Value));
                }
            }
            if (isMarked.HasValue)
            {
                condition = condition.And(Specification<TopicMessage_Log>.Create(p => p.Is_Marked == isMarked.Value));
            }
            if (tag.HasValue)
            {
                condition = condition.And(Specification<TopicMessage_Log>.Create(p => p.Tags != null && p.Tags != ""));
            }

            return Single(condition, w => w.AddTime, SortOrder.Descending);

        }
        /// <summary>
        /// 删除接收信息
        /// </summary>
        /// <param name="messageId"></param>
        /// <param name="userId"></param>
        public void DeleteByUserId(string messageId, string userId)
        {
            // Deletes every log record for this message and user pair, whatever its read or marked
            // state, since no other filter narrows the condition.
            ISpecification<TopicMessage_Log> condition = Specification<TopicMessage_Log>.Create(p => p.MessageId == messageId && p.UserId == userId);
            Delete(condition);
        }
        /// <summary>
        /// Returns all matching records unsorted and unpaged. Unlike the single-record lookups it
        /// has no tag filter.
        /// </summary>
        public List<TopicMessage_Log> List(string messageId, string userId, int? isRead = null, int? isMarked = null)
        {
            ISpecification<TopicMessage_Log> condition = Specification<TopicMessage_Log>.Create(p => p.MessageId == messageId && p.UserId == userId);
            if (isRead.HasValue)
            {
                if (isRead == 0)
                {
                    condition = condition.And(Specification<TopicMessage_Log>.Create(p => p.Is_Read != 2));
                }
                else
                {
                    condition = condition.And(Specification<TopicMessage_Log>.Create(p => p.Is_Read == isRead.Value));
                }
            }
            if (isMarked.HasValue)
            {
                condition = condition.And(Specification<TopicMessage_Log>.Create(p => p.Is_Marked == isMarked));
            }
            return GetAll(condition);
        }

        /// <summary>
        /// 获取消息列表
        /// </summary>
        /// <param name="isRead"></param>
        /// <param name="isMarked"></param>
        /// <param name="pager"></param>
        /// <returns></returns>
        public List<TopicMessage_Log> PageEntities(PageInfo pager, string userId, string topiciId, int? isRead = null, int? isMarked = null)
        {
            // Only the user is required here. Topic is an optional extra filter, skipped when null
            // or empty.
            ISpecification<TopicMessage_Log> condition = Specification<TopicMessage_Log>.Create(p => p.UserId == userId);
            if (!string.IsNullOrEmpty(topiciId))
            {
                condition = condition.And(Specification<TopicMessage_Log>.Create(p => p.TopicId == topiciId));
            }
            if (isRead.HasValue)
            {
                if (isRead == 0)
                {
                    condition = condition.And(Specification<TopicMessage_Log>.Create(p => p.Is_Read != 2));
                }
                else
                {
                    condition = condition.And(Specification<TopicMessage_Log>.Create(p => p.Is_Read == isRead.Value));
                }
            }
            if (isMarked.HasValue)
            {
                condition = condition.And(Specification<TopicMessage_Log>.Create(p => p.Is_Marked == isMarked));
            }
            // Records are ordered by AddTime descending before paging, so the first page holds the
            // user's newest messages.
            return GetPage(pager, condition, o => o.AddTime, SortOrder.Descending);
        }

        /// <summary>
        /// 获取消息接受量
        /// </summary>
        /// <param name="messageId"></param>
        /// <param name="isRead"></param>
        /// <returns></returns>
        public int Count(string messageId,string userId,int? isRead) {
            // This overload and the next differ only by the trailing isMarked parameter. By C#
            // overload rules, a three-argument call such as Count(id, user, 0) binds here and
            // filters on MessageId. The topic overload is chosen only when isMarked is also
            // passed.
            ISpecification<TopicMessage_Log> condition = Specification<TopicMessage_Log>.Create(p => p.MessageId == messageId && p.UserId == userId);
            if (isRead.HasValue)
            {
                if (isRead == 0)
                {
                    condition = condition.And(Specification<TopicMessage_Log>.Create(p => p.Is_Read != 2));
                }
                else {
                    condition = condition.And(Specification<TopicMessage_Log>.Create(p => p.Is_Read == isRead.Value));
                }
            }

            // This calls the inherited Count that takes a specification, not either of the string
            // overloads in this class.
            return Count(condition);
        }

        /// <summary>
        /// 获取消息接受量
        /// </summary>
        /// <param name="topicId"></param>
        /// <param name="isRead"></param>
        /// <param name="isMarked"></param>
        /// <returns></returns>
        public int Count(string topicId, string userId, int? isRead = null,int? isMarked = null)
        {
            // Same read and marked filters as the other counts, but keyed on TopicId together with
            // UserId.
            ISpecification<TopicMessage_Log> condition = Specification<TopicMessage_Log>.Create(p => p.TopicId == topicId && p.UserId == userId);
            if (isRead.HasValue)
            {
                if (isRead == 0)
                {
                    condition = condition.And(Specification<TopicMessage_Log>.Create(p => p.Is_Read != 2));
                }
                else
                {
                    condition = condition.And(Specification<TopicMessage_Log>.Create(p => p.Is_Read == isRead.Value));
                }
            }
            if (isMarked.HasValue)
            {
                condition = condition.And(Specification<TopicMessage_Log>.Create(p => p.Is_Marked == isMarked.Value));
            }

            return Count(condition);
        }

        /// <summary>
        /// 获取消息接受量
        /// </summary>
        /// <param name="topicId"></param>
        /// <param name="isRead"></param>
        /// <param name="isMarked"></param>
        /// <returns></returns>
        public int CountTopic(string topicId, int? isRead = null, int? isMarked = null)
        {
            // No user condition is added, so this counts matching records across every user who
            // received messages in the topic.
            ISpecification<TopicMessage_Log> condition = Specification<TopicMessage_Log>.Create(p => p.TopicId == topicId);
            if (isRead.HasValue)
            {
                if (isRead == 0)
                {
                    condition = condition.And(Specification<TopicMessage_Log>.Create(p => p.Is_Read != 2));
                }
                else
                {
                    condition = condition.And(Specification<TopicMessage_Log>.Create(p => p.Is_Read == isRead.Value));
                }
            }
            if (isMarked.HasValue)
            {
                condition = condition.And(Specification<TopicMessage_Log>.Create(p => p.Is_Marked == isMarked.Value));
            }


            return Count(condition);
        }


        /// <summary>
        /// 获取用户消息接受量
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="topicId"></param>
        /// <param name="isRead"></param>
        /// <param name="isMarked"></param>
        /// <returns></returns>
        public int CountUser(string userId, string topicId = "", int? isRead = null, int? isMarked = null)
        {
            // topicId defaults to an empty string, and a whitespace-only topicId is also treated
            // as absent. PageEntities, by contrast, skips only null or empty.
            ISpecification<TopicMessage_Log> condition = Specification<TopicMessage_Log>.Create(p =>p.UserId == userId);
            if (!string.IsNullOrWhiteSpace(topicId))
            {
                condition = condition.And(Specification<TopicMessage_Log>.Create(p => p.TopicId == topicId));
            }
            if (isRead.HasValue)
            {
                if (isRead == 0)
                {
                    condition = condition.And(Specification<TopicMessage_Log>.Create(p => p.Is_Read != 2));
                }
                else
                {
                    condition = condition.And(Specification<TopicMessage_Log>.Create(p => p.Is_Read == isRead.Value));
                }
            }
            if (isMarked.HasValue)
            {
                condition = condition.And(Specification<TopicMessage_Log>.Create(p => p.Is_Marked == isMarked.Value));
            }


            return Count(condition);
        }

        /// <summary>
        /// 是否包含该消息
        /// </summary>
        /// <param name="messageId"></param>
        /// <param name="userId"></param>
        /// <param name="isRead"></param>
        /// <returns></returns>
        public bool Any(string messageId, string userId=null, int? isRead = null)
        {
            // When userId is null or blank, the check covers every user who received the message.
            ISpecification<TopicMessage_Log> condition = Specification<TopicMessage_Log>.Create(p => p.MessageId == messageId);
            if (!string.IsNullOrWhiteSpace(userId))
            {
                condition = condition.And(Specification<TopicMessage_Log>.Create(p => p.UserId == userId));
            }
            if (isRead.HasValue)
            {
                if (isRead == 0)
                {
                    condition = condition.And(Specification<TopicMessage_Log>.Create(p => p.Is_Read != 2));
                }
                else
                {
                    condition = condition.And(Specification<TopicMessage_Log>.Create(p => p.Is_Read == isRead.Value));
                }
            }
            // Existence is decided by fetching one matching record and testing it against null,
            // rather than by counting.
            return Single(condition) != null;
        }
    }
}
