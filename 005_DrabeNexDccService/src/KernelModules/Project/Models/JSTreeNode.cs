/*
 * Serializable node for a client-side tree. Nodes are linked by id and pId rather than nested
 * children, with flags for expansion, checkboxes and icons, plus per-node add, edit and delete
 * permissions.
 */
using System;

namespace DrabeNex.DccService.KernelModules.Project.Models
{
    [Serializable]
    public class JSTreeNode
    {
        /// <summary>
        /// Nodes start unchecked.
        /// </summary>
        public JSTreeNode()
        {
            this.IsCheck = false;
        }

        public bool open { get; set; }

        public bool data_tag { get; set; }

        public bool IsCheck { get; set; }

        public bool nocheck { get; set; }

        public bool chkDisabled { get; set; }

        public bool isExclude { get; set; }

        /// <summary>
        /// Identifiers default to empty strings rather than null. pId links a node to its parent's
        /// id.
        /// </summary>
        public string id { get; set; } = string.Empty;

        public string pId { get; set; } = string.Empty;

        public string groupname { get; set; } = string.Empty;

        public string name { get; set; } = string.Empty;

        public string DataId { get; set; } = string.Empty;

        public string icon { get; set; } = string.Empty;

        public string iconSkin { get; set; } = string.Empty;
        /// <summary>
        /// The add, edit and delete flags below default to false, so a node permits none of these
        /// until a caller sets them.
        /// </summary>
        public int status { get; set; }
        /// <summary>
        /// 是否可以新增
        /// </summary>
        public bool canAdd { get; set; } = false;
        /// <summary>
        /// 是否可以编辑
        /// </summary>
        public bool canEdit { get; set; } = false;
        /// <summary>
        /// 是否可以删除
        /// </summary>
        public bool canDelete { get; set; } = false;
        /// <summary>
        /// 所属项目ID
        /// </summary>
        public string projectId { get; set; } = string.Empty;
    }
}
