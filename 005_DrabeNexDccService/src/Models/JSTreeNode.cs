/*
 * Describes one node of the client tree control. Instances are serialised to JSON by the
 * ZTreeNodeJson methods of the resource and organization models, which is why the property names
 * are lower-case. pId links a node to its parent's id, and the flags control expansion, checkbox
 * behaviour and per-node actions.
 */
using System;

namespace DrabeNex.DccService.Models
{
    /// <summary>
    /// C/S Ztree控件接受的数据类型
    /// </summary>
    [Serializable]
	public class JSTreeNode
	{
		/// <summary>
		/// 数据编号，比如权限id
		/// </summary>
		public string id { get; set; } = string.Empty;
		
        /// <summary>
        /// 父节点数据编号,比如权限父节点ID
        /// </summary>
		public string pId { get; set; } = string.Empty;
        /// <summary>
        /// 组名
        /// </summary>
        public string groupname { get; set; } = string.Empty;
		
		/// <summary>
		/// 显示名称
		/// </summary>
		public string name { get; set; } = string.Empty;
        /// <summary>
        /// 实体数据ID： appid->uuid
        /// </summary>
        public string DataId { get; set; } = string.Empty;

        /// <summary>
        /// 是否展开
        /// </summary>
        public bool open { get; set; }

        /// <summary>
        /// 是否是数据标记... 用于tree.grid
        /// </summary>
        public bool data_tag { get; set; }

        /// <summary>
        /// Set to false in the constructor, the same as the default for bool.
        /// </summary>
        public bool IsCheck { get; set; }

        /// <summary>
        /// 节点背景图片的URL地址
        /// </summary>
        public string icon { get; set; } = string.Empty;

        /// <summary>
        /// 自定义节点背景图片的class样式
        /// </summary>
        public string iconSkin { get; set; } = string.Empty;

        /// <summary>
        /// 节点是否可选择check
        /// </summary>
        public bool nocheck { get; set; }

        /// <summary>
        /// 节点是否chked禁用
        /// </summary>
        public bool chkDisabled { get; set; }

        /// <summary>
        /// 是否为排除节点
        /// </summary>
        public bool isExclude { get; set; }

        /// <summary>
        /// 节点状态
        /// </summary>
        public int status { get; set; }

        /// <summary>
        /// The add, edit and delete flags are passed to the client with the node; nothing shown
        /// here sets them.
        /// </summary>
        public bool canAdd { get; set; }
        public bool canEdit { get; set; }
        public bool canDelete { get; set; }
        public JSTreeNode() {
            IsCheck = false;
        }
    }
}
