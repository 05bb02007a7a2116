/*
 * Entity base adding audit fields for who created and last updated a record, and when. The
 * three-argument constructor stamps the update fields, and also the add fields when insert is
 * true; CopyTo copies the same fields onto another entity under the same rule.
 */
using System;
using MongoDB.Bson.Serialization.Attributes;
using MongoDB.Bson;


namespace DrabeNex.DccService.Framework.Connector.DBLite
{
    [Serializable]
    public class EntityBase : AggregateRoot, IAggregateRoot
    {
        public EntityBase()
        {
        }
        public EntityBase(string userId, string nickname,bool insert=false)
        {
            // With insert false, AddTime keeps its default DateTime.MinValue and AddId and AddName
            // stay empty.
            if (insert)
            {
                AddId = userId;
                AddName = nickname;
                AddTime = DateTime.Now;
            }
            UpdateId = userId;
            UpdateName = nickname;
            UpdateTime = DateTime.Now;
        }

        /// <summary>
        /// 添加时间
        /// </summary>
        public DateTime AddTime { get; set; }

        /// <summary>
        /// 添加人ID
        /// </summary>
        public string AddId { get; set; } = "";

        /// <summary>
        /// 添加人名称
        /// </summary>
        public string AddName { get; set; } = "";

        /// <summary>
        /// 更新时间
        /// </summary>
        public DateTime? UpdateTime { get; set; } = DateTime.Now;

        /// <summary>
        /// 更新人ID
        /// </summary>
        public string UpdateId { get; set; } = "";

        /// <summary>
        /// 更新人名称
        /// </summary>
        public string UpdateName { get; set; } = "";

        public string MD5 { get; set; } = "";

        public void CopyTo(EntityBase entity, bool insert = false)
        {
            if (insert)
            {
                entity.AddId = this.AddId;
                entity.AddName = this.AddName;
                entity.AddTime = this.AddTime;
            }
            entity.UpdateId = this.UpdateId;
            entity.UpdateName = this.UpdateName;
            // A null UpdateTime on the source becomes the current local time on the target rather
            // than null.
            entity.UpdateTime = this.UpdateTime??DateTime.Now;
        }
    }
}
