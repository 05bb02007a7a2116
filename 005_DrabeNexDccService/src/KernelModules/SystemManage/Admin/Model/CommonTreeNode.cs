/*
 * Turns menu and organisation records into generic tree nodes, then links a flat node list into a
 * nested tree by parent ID. The converters copy only the ID, name and parent ID. BuildTree then
 * fills Children, IsParent and IsLeaf in place on those same node objects.
 */
using DrabeNex.DccService.Framework.Core.DBAccess.Entities;

namespace DrabeNex.DccService.KernelModules.SystemManage.Admin.Model
{
    public class CommonTreeNode
    {
        public string ID { get; set; }
        public string Name { get; set; }
        public string ParentID { get; set; }
        public bool IsParent {  get; set; }
        /// <summary>
        /// Starts true and is set false only by BuildTree, once the node gains a child.
        /// </summary>
        public bool IsLeaf { get; set; } = true;

        public List<CommonTreeNode> Children { get; set; } = new List<CommonTreeNode>();

        public static CommonTreeNode ToCommonTreeNode(App_Menu model)
        {
            return new CommonTreeNode
            {
                ID = model.ID,
                Name = model.MenuTitle,
                ParentID = model.MenuParentId
            };
        }

        public static CommonTreeNode ToCommonTreeNode(SSO_Organization model)
        {
            return new CommonTreeNode
            {
                ID = model.ID,
                Name = model.Name,
                ParentID = model.ParentId
            };
        }
        /// <summary>
        /// One pass works whatever the list order, because every node is indexed first: for C
        /// (parent B), B (parent A), A (no parent), the result is [A] with A→B→C. A node whose
        /// ParentID matches no ID is attached nowhere and is absent from the result.
        /// </summary>
        public static List<CommonTreeNode> BuildTree(List<CommonTreeNode> nodes)
        {
            // ToDictionary throws if two nodes share an ID or if an ID is null.
            var dic = nodes.ToDictionary(n => n.ID);
            var root = new List<CommonTreeNode>();
            foreach (var item in nodes)
            {
                //不存在父级，则放在根节点
                if (string.IsNullOrWhiteSpace(item.ParentID))
                {
                    // A blank parent ID is replaced with "0" on the node itself.
                    item.ParentID = "0";
                    root.Add(item);
                    continue;
                }
                //否则，添加到父级节点的下级中
                CommonTreeNode parent;
                if (dic.TryGetValue(item.ParentID, out parent))
                {
                    parent.IsParent = true;
                    parent.IsLeaf = false;
                    parent.Children.Add(item);
                }
            }
            return root;
        }
    }
}
