/*
 * Reads, counts and deletes messages inside discussion topics, keyed by topic id, user id, message
 * type and template code. Single-record lookups sort by AddTime descending before taking one, so
 * they return the newest match, and paging is newest first too. Count and Any pass the same style
 * of specification to the base class's Count and Single.
 */
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Connector.DBLite.Adapters;
using DrabeNex.DccService.Framework.Connector.DBLite.Specifications;
using DrabeNex.DccService.Framework.Core.DBAccess.Entities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DrabeNex.DccService.Framework.Core.DBAccess
{
    /// <summary>
    /// 话题消息
    /// </summary>
    public sealed class TopicMessageAccess : BaseAccess<TopicMessage>
    {
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="dbContext"></param>
        public TopicMessageAccess(IDBContextAdapter dbContext)
            : base(dbContext)
        {
        }

        /// <summary>
        /// 查找第一个话题消息
        /// </summary>
        /// <param name="topicId">话题ID</param>
        /// <param name="userId">用户ID</param>
        /// <param name="msgType"></param>
        public TopicMessage Single(string topicId, string userId, int? msgType = null)
        {
            // Topic and user are always matched. Adding msgType narrows the search to that type,
            // so the result is the user's latest message of that kind in the topic, or of any kind
            // when msgType is null.
            var spec = Specification<TopicMessage>.Create(p => p.TopicId == topicId && p.UserId == userId);
            if (msgType != null)
            {
                spec = spec.And(Specification<TopicMessage>.Create(p=>p.MessageType==msgType.Value));
            }
            return Single(spec, w => w.AddTime, SortOrder.Descending);
        }

        /// <summary>
        /// 获取topic的最后一条消息
        /// </summary>
        /// <param name="topicId"></param>
        /// <param name="msgType"></param>
        /// <returns></returns>
        public TopicMessage SingleLast(string topicId, int? msgType = null)
        {
            // Same as Single, but across all users of the topic, which gives the topic's newest
            // message.
            var spec = Specification<TopicMessage>.Create(p => p.TopicId == topicId);
            if (msgType != null)
            {
                spec = spec.And(Specification<TopicMessage>.Create(p => p.MessageType == msgType.Value));
            }
            return Single(spec, w => w.AddTime, SortOrder.Descending);
        }

        /// <summary>
        /// 分页
        /// </summary>
        /// <param name="pi"></param>
        /// <param name="userid"></param>
        /// <param name="topicId">话题ID</param>
        /// <param name="typeCode">类型</param>
        /// <param name="msgType"></param>
        /// <returns></returns>
        public List<TopicMessage> PageEntities(PageInfo pi, string userid, string topicId, string[] typeCode=null, int? msgType = null)
        {
            // User id is always matched, even when it is null or empty. topicId, template codes
            // and msgType only narrow the page when they are given.
            var spec = Specification<TopicMessage>.Create(p => p.UserId == userid);
            if (!string.IsNullOrEmpty(topicId))
            {
                spec = spec.And(Specification<TopicMessage>.Create(p => p.TopicId == topicId));
            }
            // Both null and an empty typeCode array skip the template filter, so an empty array
            // does not empty the result.
            if (typeCode != null && typeCode.Length>0)
            {
                spec = spec.And(Specification<TopicMessage>.Create(p => typeCode.Contains(p.TemplateCode)));
            }
            if (msgType != null)
            {
                spec = spec.And(Specification<TopicMessage>.Create(p => p.MessageType==msgType));
            }
            return GetPage(pi, spec, o => o.AddTime, SortOrder.Descending);
        }

        /// <summary>
        /// 删除用户所有话题信息
        /// </summary>
        /// <param name="userId">用户ID</param>
        public void DeleteByUserId(string userId)
        {
            // Removes every message of this user in all topics at once.
            var specification = Specification<TopicMessage>.Create(p => p.UserId == userId);
            Delete(specification);
        }

        /// <summary>
        /// 用户根据url查找话题信息
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="typecode"></param>
        /// <param name="url"></param>
        /// <returns></returns>
        public TopicMessage SingleByUrl(string userId, string typecode, string url)
        {
            var spec = Specification<TopicMessage>.Create(p => p.UserId == userId && p.TemplateCode == typecode && p.Url == url);
            return Single(spec, o => o.AddTime, SortOrder.Descending);
        }

        /// <summary>
        /// 获取所有话题
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public List<TopicMessage> List(string userId)
        {
            // Returns all of the user's messages unpaged, in whatever order the base GetAll uses.
            var spec = Specification<TopicMessage>.Create(p => p.UserId == userId);
            return GetAll(spec);
        }

        /// <summary>
        /// 获取话题数量
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public int Count(string userId)
        {
            var specification = Specification<TopicMessage>.Create(p => p.UserId == userId);
            // Resolves to the base Count that takes a specification. The Count overloads here
            // differ by parameter type, so this does not recurse.
            return Count(specification);
        }

        /// <summary>
        /// 统计话题信息数量
        /// </summary>
        /// <param name="topicId"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public int Count(string topicId, string userId)
        {
            // Both the topic and the user must match.
            var specification = Specification<TopicMessage>.Create(p => p.TopicId == topicId && p.UserId == userId);
            return Count(specification);
        }

        /// <summary>
        /// 统计话题信息
        /// </summary>
        /// <param name="topicId"></param>
        /// <returns></returns>
        public int CountTopic(string topicId)
        {
            // Counts the topic's messages from all users.
            var specification = Specification<TopicMessage>.Create(p => p.TopicId == topicId);
            return Count(specification);
        }

        /// <summary>
        /// 判断话题消息是否存在
        /// </summary>
        /// <param name="topicId">话题ID</param>
        /// <param name="userId">用户ID</param>
        /// <param name="isRead">是否已读（未使用）</param>
        /// <returns></returns>
        public bool Any(string topicId, string userId = null, int? isRead = null)
        {
            var specification = Specification<TopicMessage>.Create(p => p.TopicId == topicId);
            // A null, empty or whitespace-only userId checks the topic for any message at all.
            if (!string.IsNullOrWhiteSpace(userId))
            {
                specification = specification.And(Specification<TopicMessage>.Create(p => p.UserId == userId));
            }
            // Existence is decided by whether the base Single returns a record, not by a count.
            return Single(specification) != null;
        }

    }
}
