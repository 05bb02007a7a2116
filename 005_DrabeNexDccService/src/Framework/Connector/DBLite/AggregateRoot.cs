/*
 * Base for stored entities: a string ID that MongoDB keeps as the document _id in string form, and
 * a validation hook that by default accepts everything.
 */
using MongoDB.Bson.Serialization.Attributes;
using MongoDB.Bson;

namespace DrabeNex.DccService.Framework.Connector.DBLite
{
    /// <summary>
    /// 聚合根
    /// </summary>
    public class AggregateRoot
    {
        [BsonId]
        [BsonRepresentation(BsonType.String)]
        public string ID { get; set; } = "";

        /// <summary>
        /// 执行实体校验
        /// </summary>
        /// <param name="message">校验消息或者错误提示</param>
        /// <returns>实体是否有效</returns>
        public virtual bool Valid(out string message)
        {
            message = "";
            return true;
        }
    }
}
