/*
 * Defines twin records and their parts. A Twin holds a character type and id, an identity number
 * and a list of name/value dimension pairs. Twin_Dimension describes a dimension by name, code and
 * association point, and Twin_Document points to a twin through TwinId. TwinDimensionItem has no
 * EntityBase base, so its values live inside the owning Twin's list.
 */
using DrabeNex.DccService.Framework.Connector.DBLite;
using System.Collections.Generic;

namespace DrabeNex.DccService.Framework.Core.DBAccess.Entities
{
    /// <summary>
    /// A instance of Twin
    /// </summary>
    public class Twin : EntityBase
    {
        public string TwinCharactorType { get; set; }
        public string TwinCharactorId { get; set; }

        public int IdentityId { get; set; }
        /// <summary>
        /// Dimensions
        /// </summary>
        public List<TwinDimensionItem> Dimensions { get; set; }

        public Twin()
        {
            // The list starts empty, so a new twin has zero dimensions rather than null.
            Dimensions = new List<TwinDimensionItem>();
        }

    }

    public class TwinDimensionItem
    {
        public string Name { get; set; }

        public double Value { get; set; }
    }
    /// <summary>
    /// Twin的维度
    /// </summary>
    public class Twin_Dimension : EntityBase
    {
        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 编码
        /// </summary>
        public string Code { get; set; }
        /// <summary>
        /// 关联点，前驱或后跟
        /// </summary>
        public string AssociationPoint { get; set; }
    }
    /// <summary>
    /// Twin的应附属的协议文件
    /// 用于给孪生添加说明性文档，yaml之类
    /// </summary>
    public class Twin_Document : EntityBase
    {
        public string TwinId { get; set; }

    }
}
