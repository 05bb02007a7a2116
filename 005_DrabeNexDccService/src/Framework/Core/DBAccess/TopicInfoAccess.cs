/*
 * Finds discussion topics one at a time by scene, by member, or by owner and title, and pages them
 * newest first under optional filters or an id list. Each query is a specification passed to the
 * base class's Single or GetPage. The paging methods start from an always-true specification and
 * add one And clause for each filter that is supplied.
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
    /// 话题
    /// </summary>
    public class TopicInfoAccess : BaseAccess<TopicInfo>
    {
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="dbContext"></param>
        public TopicInfoAccess(IDBContextAdapter dbContext)
            : base(dbContext)
        {
        }

        /// <summary>
        /// 根据场景获取话题
        /// </summary>
        /// <param name="scene"></param>
        /// <returns></returns>
        public TopicInfo SingleTopicInfoByScene(string scene)
        {
            // TopicType is fixed to 1 here, so a scene lookup only considers topics of that type.
            var spec = Specification<TopicInfo>.Create(p => p.TopicType == 1 && p.SenceCode == scene);
            return Single(spec);
        }

        /// <summary>
        /// 根据userId获取话题
        /// </summary>
        /// <param name="topicType"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public TopicInfo SingleTopicInfoByUserId(int topicType, string userId)
        {
            // A topic matches if the user owns it or appears in its UserIds list. When several
            // match, which one comes back is up to the base Single.
            var spec = Specification<TopicInfo>.Create(p => p.TopicType == topicType && (p.OwnerId == userId|| p.UserIds.Contains(userId)));
            return Single(spec);
        }

        /// <summary>
        /// 根据topic获取话题
        /// </summary>
        /// <param name="topicType"></param>
        /// <param name="title"></param>
        /// <param name="ownerId"></param>
        /// <returns></returns>
        public TopicInfo SingleTopicInfoByOwnerId(int topicType, string title, string ownerId)
        {
            // Type, title and owner must all match exactly.
            var spec = Specification<TopicInfo>.Create(p => p.TopicType == topicType && p.Title == title && p.OwnerId == ownerId);
            return Single(spec);
        }


        /// <summary>
        /// 分页
        /// </summary>
        /// <param name="pi">分页对象</param>
        /// <param name="userId"></param>
        /// <param name="keywords">关键字</param>
        /// <param name="scenceCode">加载所有公开分享的话题</param>
        /// <param name="atUserId">@ME</param>
        /// <param name="tag">已添加标签所有的话题，不包括未添加标签的</param>
        /// <param name="ismarked">重点关注</param>
        /// <param name="unread">未读话题</param>
        public List<TopicInfo> PageEntities(PageInfo pi, string userId, string keywords = "",       int? scenceCode = null, int? atUserId = null, int? tag = null, int? ismarked = null, int? unread = null)
        {
            var spec = Specification<TopicInfo>.Create(p => true);
            // Only whether scenceCode is non-null is used. Any value keeps topics whose SenceCode
            // is non-empty.
            if (scenceCode != null)
            {
                spec = spec.And(Specification<TopicInfo>.Create(p => !string.IsNullOrEmpty(p.SenceCode)));   
            }
            if (!string.IsNullOrEmpty(keywords))
            {
                // The keyword match is a substring test on Description or Title.
                spec = spec.And(Specification<TopicInfo>.Create(p => p.Description.Contains(keywords) || p.Title.Contains(keywords)));
            }
            if (!string.IsNullOrEmpty(userId))
            {
                // A user sees topics that list them or list "*" in UserIds. An empty userId skips
                // this filter, so topics are not limited by membership.
                spec = spec.And(Specification<TopicInfo>.Create(p => p.UserIds.Contains(userId)|| p.UserIds.Contains("*")));
            }
            if (atUserId != null)
            {
                spec = spec.And(Specification<TopicInfo>.Create(p => p.AtUsers.Contains(userId)));
            }
            if (tag != null)
            {
                // tag works as a switch: any non-null value keeps only topics with at least one
                // tag, and null applies no tag filter.
                spec = spec.And(Specification<TopicInfo>.Create(p => p.Tags != null && p.Tags.Count > 0));
            }
            if (ismarked != null)
            {
                // The marked and unread filters compare the stored fields with the given values
                // exactly.
                spec = spec.And(Specification<TopicInfo>.Create(p => p.IsMarked == ismarked.Value));
            }
            if (unread != null)
            {
                spec = spec.And(Specification<TopicInfo>.Create(p => p.HasUnRead == unread.Value));
            }
            return GetPage(pi, spec, o => o.AddTime, SortOrder.Descending);
        }

        /// <summary>
        /// 按指定ID分页获取话题（ids参数可以为空）
        /// </summary>
        public List<TopicInfo> PageEntities(PageInfo pi,List<string> ids)
        {
            var spec = Specification<TopicInfo>.Create(p => true);
            // Null or empty ids applies no id filter, so every topic is paged.
            if (ids != null && ids.Any())
            {
                spec = spec.And(Specification<TopicInfo>.Create(p => ids.Contains(p.ID)));
            }
            return GetPage(pi, spec, o => o.AddTime, SortOrder.Descending);
        }

    }
}
