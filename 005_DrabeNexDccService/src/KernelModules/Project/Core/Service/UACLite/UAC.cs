/*
 * Models a project's directory tree, resolves per user who may view, edit and manage each
 * directory, and caches the per-user results in memory. CatalogNode carries both the raw
 * permission settings and the computed flags. CalculatePermissions must run on a parent before its
 * children, because inheriting nodes copy the parent's already-resolved lists. ProcessNode trims a
 * built tree to one expanded path, GetShort projects it to CatalogShortNode for output, and Single
 * and WhereParents walk it by ID. TreeNode is the form stored as JSON inside a UAC record, and
 * UACCacher holds UAC records grouped by user behind a reader-writer lock.
 */
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;
using MongoDB.Bson.Serialization.Attributes;
using DrabeNex.DccCore.Logs;
using DrabeNex.DccCore.Utility;
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.KernelModules.Project.Core.DBAccess.Entities;

namespace DrabeNex.DccService.KernelModules.Project.Core.Service.UACLite
{
    /// <summary>
    /// 节点数据
    /// </summary>
    public class CatalogNode
    {
        public CatalogNode() { }

        /// <summary>
        /// 目录ID
        /// </summary>
        public string ID { get; set; } = string.Empty;

        /// <summary>
        /// 目录名称
        /// </summary>
        public string Name { get; set; } = string.Empty;

        /// <summary>
        /// 父目录ID
        /// </summary>
        public string ParentID { get; set; } = string.Empty;

        /// <summary>
        /// 节点下的子目录列表
        /// </summary>
        public List<CatalogNode> Children { get; set; } = new List<CatalogNode>();

        /// <summary>
        /// 是否最终目录
        /// </summary>
        public bool Leaf { get; set; }

        /// <summary>
        /// 项目ID
        /// </summary>
        public string ProjectID { get; set; } = string.Empty;

        /// <summary>
        /// 浏览者
        /// </summary>
        [JsonIgnore]
        public string ViewPermissions { get; set; } = "";

        /// <summary>
        /// 当前目录下的操作者
        /// </summary>
        [JsonIgnore]
        public string EditPermissions { get; set; } = "";

        /// <summary>
        /// 当前目录的管理者
        /// </summary>
        [JsonIgnore]
        public string CatalogManagers { get; set; } = "";

        /// <summary>
        /// 可读:表示节点和子节点的读操作合集
        /// </summary>
        public bool CanRead { get; set; } = true;

        /// <summary>
        /// 失效状态
        /// </summary>
        public bool Disable { get; set; }

        /// <summary>
        /// 目录类型 0 ：表示标准目录 1：外部目录 （已弃用）
        /// </summary>
        public int Type { get; set; }

        /// <summary>
        /// 是否是顶层目录 0 否  1 是
        /// </summary>
        public int Root { get; set; }

        /// <summary>
        /// 是否加密
        /// </summary>
        [JsonIgnore]
        public int IsEncryption { get; set; }

        /// <summary>
        /// 目录费用监控启用 1 是 0 否
        /// </summary>
        public int IsCostingMonitor { get; set; }

        /// <summary>
        /// 是否启用版本管理
        /// </summary>
        [JsonIgnore]
        public int IsVersion { get; set; }

        /// <summary>
        /// 目录可见权限 0表示继承父目录 1自定义
        /// </summary>
        [JsonIgnore]
        public int ViewType { get; set; }

        /// <summary>
        /// 目录操作权限0 表示继承父目录 1自定义
        /// </summary>
        [JsonIgnore]
        public int EditType { get; set; }

        /// <summary>
        /// 目录管理者权限0 表示继承父目录 1自定义
        /// </summary>
        [JsonIgnore]
        public int CatalogManagersType { get; set; }

        /// <summary>
        /// 可操作性，仅当前目录节点属性
        /// </summary>
        public bool CanAccess { get; set; }

        /// <summary>
        /// 当前登录用户是否有目录管理权限，仅当前目录节点属性
        /// </summary>
        public bool CanCatalogAccess { get; set; }

        /// <summary>
        /// 目录管理者，仅当前目录节点属性
        /// </summary>
        public string Manager { get; set; }


        #region 根据Catalog构建一个目录

        /// <summary>
        /// Makes a synthetic top-level node for a project group. ParentID '0' is the value
        /// WhereParents treats as the end of the parent chain, every permission setting is
        /// 'inherit' with an empty list, and the node is readable but neither editable nor
        /// manageable.
        /// </summary>
        public static CatalogNode BuildByGroup(WorkProject_Group group)
        {
            return new CatalogNode()
            {
                ID = group.ID,
                ParentID = "0",
                Name = group.Name,
                Type = 2,
                ProjectID = "",
                IsVersion = 0,
                IsEncryption = 0,
                ViewType = 0,
                ViewPermissions = "",
                EditType = 0,
                EditPermissions = "",
                CatalogManagersType = 0,
                CatalogManagers = "",

                CanRead = true,
                CanAccess = false,
                CanCatalogAccess = false,
            };
        }

        /// <summary>
        /// Makes a synthetic node for one year under a group. The ID joins groupId and the year
        /// with a hyphen, so group g1 and year N give 'g1-N'. ParentID points back to the group
        /// node, so WhereParents can climb from the year to the group.
        /// </summary>
        public static CatalogNode BuildByGroupYear(string groupId, int year)
        {
            return new()
            {
                ID = $"{groupId}-{year}",
                ParentID = groupId,
                Name = year.ToString(),
                Type = 3,
                ProjectID = "",
                IsVersion = 0,
                IsEncryption = 0,
                ViewType = 0,
                ViewPermissions = "",
                EditType = 0,
                EditPermissions = "",
                CatalogManagersType = 0,
                CatalogManagers = "",

                CanRead = true,
                CanAccess = false,
                CanCatalogAccess = false,
            };
        }
        #endregion
        /// <summary>
        /// Resolves one node's editor, viewer and manager lists and its encryption and version
        /// settings, then writes the results back into the node so its children can inherit them. A
        /// type of 0 means inherit: editors and viewers come from parentNode's resolved list, or
        /// from all of userIds when parentNode is null. Any other type keeps only the node's own
        /// entries that appear in userIds, once each, in their original order.
        /// </summary>
        public static void CalculatePermissions(CatalogNode node, string manager, List<string> userIds, string currentUserId, int isEncryption, int isVersion, CatalogNode parentNode)
        {


            //编辑权限
            var editPermissions = "";
            if (node.EditType == 0)
            {
                //继承使用
                editPermissions = parentNode == null ? string.Join(",", userIds) : parentNode.EditPermissions;
            }
            else
            {
                //当前用户浏览权限
                var permissionUser = new List<string>();
                // Example: with userIds u1,u2,u3, EditPermissions 'u2,u9,u2' gives 'u2', because
                // u9 is not among userIds and the second u2 is a duplicate.
                node.EditPermissions.Split(',').ToList().ForEach(t =>
                {
                    if (userIds.Contains(t) && !permissionUser.Contains(t)) permissionUser.Add(t);
                });
                editPermissions = string.Join(",", permissionUser);
            }
            // The stored list is replaced by the resolved one, so an inheriting child reads the
            // filtered list. Running this again on the same node filters the already-filtered
            // list.
            node.EditPermissions = editPermissions;

            // CanAccess is derived from the resolved editor string just computed, before the
            // viewer list is built.
            node.CanAccess = editPermissions.Split(',').Contains(currentUserId);

            //浏览权限
            var viewPermissions = "";
            if (node.ViewType == 0)
            {
                //继承使用
                viewPermissions = parentNode == null ? string.Join(",", userIds) : parentNode.ViewPermissions;
            }
            else
            {
                //先构建编辑权限集
                var permissionUser = editPermissions.Split(",").ToList();
                //当前用户浏览权限
                node.ViewPermissions.Split(',').ToList().ForEach(t =>
                {
                    // Custom viewers start from the resolved editors and then add the node's own
                    // viewers, so editors are always viewers in this branch. Continuing the
                    // example, ViewPermissions 'u3' yields 'u2,u3'.
                    if (userIds.Contains(t) && !permissionUser.Contains(t)) permissionUser.Add(t);
                });

                viewPermissions = string.Join(",", permissionUser);
            }
            node.ViewPermissions = viewPermissions;

            // Read is granted through edit access or through the viewer list, so an editor can
            // read even when an inherited viewer list leaves them out.
            node.CanRead = node.CanAccess || viewPermissions.Split(',').Contains(currentUserId);



            //目录权限继承
            var catalogPermissions = "";
            // Managers inherit like the other lists, except that a node with no parent takes the
            // single manager argument instead of all of userIds.
            if (node.CatalogManagersType == 0)
            {
                //继承使用
                catalogPermissions = parentNode == null ? manager : parentNode.CatalogManagers;
            }
            else
            {
                //当前用户浏览权限
                var catalogUser = new List<string>();
                node.CatalogManagers.Split(',').ToList().ForEach(t =>
                {
                    if (userIds.Contains(t) && !catalogUser.Contains(t)) catalogUser.Add(t);
                });
                catalogPermissions = string.Join(",", catalogUser);
            }
            node.CatalogManagers = catalogPermissions;

            node.CanCatalogAccess = catalogPermissions.Split(',').Contains(currentUserId);

            //加密继承
            node.IsEncryption = node.IsEncryption == 0 ? parentNode?.IsEncryption ?? isEncryption : node.IsEncryption;

            // A value of 0 means unset and is replaced by the parent's value, or by the isVersion
            // argument when there is no parent; the line above does the same for IsEncryption.
            // Because the parent was resolved first, a setting made on any ancestor reaches every
            // inheriting descendant.
            node.IsVersion = node.IsVersion == 0 ? parentNode?.IsVersion ?? isVersion : node.IsVersion;
        }


        /// <summary>
        /// 清理节点数据（数据是从Catalog来的，不需要）
        /// </summary>
        /// <param name="nodes">父节点树</param>
        /// <param name="parentIds">需要保留的父目录列表</param>
        public static void ProcessNode(List<CatalogNode> nodes, List<string> parentIds)
        {
            // The trim starts at the top level, where parentIds[0] is the ID to follow.
            int currentLevel = 0;
            ClearChildren(nodes, parentIds, currentLevel);
        }
        /// <summary>
        /// Keeps the branch along parentIds expanded and cuts everything else down to one level.
        /// Past the end of parentIds every node loses its children. Otherwise the node whose ID
        /// equals parentIds[level] is recursed into, and every other node keeps its direct children
        /// but loses theirs. Example with parentIds A,B: A and then B are followed, B's children
        /// remain with theirs cleared, and a top-level sibling X keeps its children but loses its
        /// grandchildren.
        /// </summary>
        private static void ClearChildren(List<CatalogNode> nodes, List<string> parentIds, int level)
        {
            // 如果当前层级超过了父节点ID列表的深度，则清除所有子节点
            if (level >= parentIds.Count)
            {
                // An empty parentIds reaches this branch at once, so every top-level node loses
                // all its children.
                nodes.ForEach(t => t.Children.Clear());
                return;
            }

            string currentParentId = parentIds[level];
            foreach (var node in nodes)
            {
                // Only a node on the path recurses. When no node at this level matches, nothing
                // deeper is visited and each node simply keeps one level of children.
                if (node.ID == currentParentId)
                {
                    // 如果节点ID匹配当前父节点ID，则继续递归处理其子节点
                    ClearChildren(node.Children, parentIds, level + 1);
                }
                else
                {
                    // 如果节点ID不匹配当前父节点ID，则清除其子节点
                    node.Children.ForEach(t => t.Children.Clear());
                }
            }
        }

        /// <summary>
        /// 在目录树中查找指定ID的节点
        /// </summary>
        /// <param name="id">目录id</param>
        /// <returns>单个节点</returns>
        public CatalogNode Single(string id)
        {
            // Breadth-first search that starts with this node itself, so a shallower match is
            // found before a deeper one with the same ID. Returns null when nothing matches.
            var queue = new Queue<CatalogNode>();
            queue.Enqueue(this);
            while (queue.Count > 0)
            {
                var node = queue.Dequeue();
                if (node.ID == id) return node;
                foreach (var child in node.Children)
                {
                    queue.Enqueue(child);
                }
            }
            return null;
        }

        /// <summary>
        /// 查找一个目录的所有父级目录
        /// </summary>
        /// <param name="id">目录</param>
        /// <returns></returns>
        public List<CatalogNode> WhereParents(string id)
        {
            List<CatalogNode> results = new();

            string _id = id;
            // Climbs through ParentID links until it reaches the '0' or blank marker of a
            // top-level node, or an ID missing from the tree. Each step runs a full search from
            // this root.
            while (!string.IsNullOrWhiteSpace(_id) && _id != "0")
            {
                CatalogNode node = Single(_id);
                if (null == node) break;
                results.Add(node);
                _id = node.ParentID;
            }

            // Results were collected from the node upward, so reversing them puts the topmost
            // ancestor first and the node itself last. For C under B under A, the result is A, B,
            // C.
            results.Reverse();

            return results;
        }
    }

    /// <summary>
    /// 节点数据短版
    /// </summary>
    public class CatalogShortNode
    {
        public CatalogShortNode() { }

        /// <summary>
        /// 目录ID
        /// </summary>
        public string ID { get; set; } = string.Empty;

        /// <summary>
        /// 目录名称
        /// </summary>
        public string Name { get; set; } = string.Empty;

        /// <summary>
        /// 父目录ID
        /// </summary>
        public string ParentID { get; set; } = string.Empty;

        /// <summary>
        /// 节点下的子目录列表
        /// </summary>
        public List<CatalogShortNode> Children { get; set; } = new List<CatalogShortNode>();

        /// <summary>
        /// 是否最终目录
        /// </summary>
        public bool Leaf { get; set; }

        /// <summary>
        /// 项目ID
        /// </summary>
        public string ProjectID { get; set; } = string.Empty;

        /// <summary>
        /// 可读
        /// </summary>
        public bool CanRead { get; set; } = true;

        /// <summary>
        /// 失效状态
        /// </summary>
        public bool Disable { get; set; }

        /// <summary>
        /// 目录类型 0 ：表示标准目录 1：外部目录
        /// </summary>
        public int Type { get; set; }

        /// <summary>
        /// 是否是顶层目录 0 否  1 是
        /// </summary>
        public int Root { get; set; }

        /// <summary>
        /// 可操作性
        /// </summary>
        public bool CanAccess { get; set; }

        /// <summary>
        /// 当前登录用户是否有目录管理权限
        /// </summary>
        public bool CanCatalogAccess { get; set; }
    }

    public static class CatalogShortNodeExtensions
    {
        public static List<CatalogShortNode> GetShort(this List<CatalogNode> nodes)
        {
            #region 裁剪返回的值
            // A JSON round trip copies the matching properties, children included, into new short
            // nodes. Fields that CatalogShortNode does not declare, such as Manager, are not
            // carried over, and a null result becomes an empty list.
            var result = JsonHelper.ToObject<List<CatalogShortNode>>(JsonHelper.ToJson(nodes)) ?? new List<CatalogShortNode>();
            #endregion
            return result;
        }
    }

    public class Permissions
    {
        public bool CanRead { get; set; }
        public bool CanAccess { get; set; }
        public bool CanAttachRead { get; set; }
        public bool CanCatalogAccess { get; set; }

    }

    /// <summary>
    /// 目录树节点
    /// </summary>
    public class TreeNode
    {
        public TreeNode() { }

        /// <summary>
        /// 目录ID
        /// </summary>
        public string ID { get; set; } = string.Empty;

        /// <summary>
        /// 目录名称
        /// </summary>
        public string Name { get; set; } = string.Empty;

        /// <summary>
        /// 父目录ID
        /// </summary>
        public string ParentID { get; set; } = string.Empty;

        /// <summary>
        /// 节点下的子目录列表
        /// </summary>
        public List<TreeNode> Children { get; set; } = new List<TreeNode>();

        /// <summary>
        /// 权限
        /// </summary>
        public Permissions Permissions { get; set; } = new Permissions();

        /// <summary>
        /// 类型
        /// </summary>
        public int Type { get; set; }

        /// <summary>
        /// 项目ID
        /// </summary>
        public string ProjectID { get; set; } = string.Empty;

        /// <summary>
        /// 目录可见权限类型
        /// </summary>
        public int ViewType { get; set; }

        /// <summary>
        /// 浏览者
        /// </summary>
        public string ViewPermissions { get; set; } = "";

        /// <summary>
        /// 目录操作权限类型
        /// </summary>
        public int EditType { get; set; }

        /// <summary>
        /// 当前目录下的操作者
        /// </summary>
        public string EditPermissions { get; set; } = "";

        /// <summary>
        /// 目录管理者权限类型
        /// </summary>
        public int CatalogManagersType { get; set; }

        /// <summary>
        ///  当前目录的管理者
        /// </summary>
        public string CatalogManagers { get; set; } = "";

        /// <summary>
        /// 目录管理者，仅当前目录节点属性
        /// </summary>
        public string Manager { get; set; }

        #region 根据Catalog构建一个目录

        /// <summary>
        /// Copies a stored catalog entry into a tree node with Type 0. Children and Permissions
        /// start empty or default and are left for the caller to fill.
        /// </summary>
        public static TreeNode BuildByFileCatalog(WorkProject_FileCatalog catalog, TreeNode parentTreeNode)
        {
            return new TreeNode()
            {
                ID = catalog.ID,
                ParentID = catalog.ParentID,
                Name = catalog.Name,
                Type = 0,
                ProjectID = catalog.ProjectID,
                ViewType = catalog.ViewType,
                ViewPermissions = catalog.ViewPermissions,
                EditType = catalog.EditType,
                EditPermissions = catalog.EditPermissions,
                CatalogManagersType = catalog.CatalogManagersType,
                CatalogManagers = catalog.CatalogManagers,
            };
        }
        #endregion

        /// <summary>
        /// 在目录树中查找指定ID的节点
        /// </summary>
        /// <param name="id">目录id</param>
        /// <returns>单个节点</returns>
        public TreeNode Single(string id)
        {
            // Uses the same breadth-first search as CatalogNode.Single, run over TreeNode
            // children.
            var queue = new Queue<TreeNode>();
            queue.Enqueue(this);
            while (queue.Count > 0)
            {
                var node = queue.Dequeue();
                if (node.ID == id) return node;
                foreach (var child in node.Children)
                {
                    queue.Enqueue(child);
                }
            }
            return null;
        }
        public static List<TreeNode> WhereTree(List<TreeNode> tree, Func<TreeNode, bool> condition)
        {
            // Collects matching nodes depth-first from every tree in the list, each node before
            // its own descendants. The returned items are the tree's own node objects, so changes
            // to them show in the tree.
            List<TreeNode> nodes = new List<TreeNode>();
            foreach (var node in tree)
            {
                //处理当前节点
                if (condition(node)) nodes.Add(node);
                if (node.Children != null && node.Children.Count > 0)
                {
                    nodes.AddRange(WhereTree(node.Children, condition));
                }
            }

            return nodes;
        }
        public static List<string> GetParentCatalogID(string catalogId, TreeNode node)
        {
            List<string> ids = new List<string>();
            string _id = catalogId;
            // Does the same climb as CatalogNode.WhereParents but returns IDs only, root first. A
            // catalogId absent from the tree yields an empty list.
            while (!string.IsNullOrWhiteSpace(_id) && _id != "0")
            {
                TreeNode sigle = node.Single(_id);
                if (null == sigle) break;
                ids.Add(sigle.ID);
                _id = sigle.ParentID;
            }

            ids.Reverse();

            return ids;
        }
    }

    /// <summary>
    /// UAC数据库映射对象
    /// </summary>
    public class UAC : EntityBase
    {
        /// <summary>
        /// A computed view of CategroyTree that the Bson mapping ignores, so only the JSON string
        /// is stored. Each get deserializes a new list, so editing the returned nodes changes
        /// nothing until the list is assigned back, which reserializes it. An empty string gives an
        /// empty list.
        /// </summary>
        [BsonIgnore] public List<TreeNode> UserCategroys { get => string.IsNullOrEmpty(CategroyTree) ? new() : JsonHelper.ToObject<List<TreeNode>>(CategroyTree) ?? new(); set => CategroyTree = JsonHelper.ToJson(value); }
        /// <summary>
        /// 用户ID
        /// </summary>
        public string UserId { get; set; } = "";
        /// <summary>
        /// 项目ID
        /// </summary>
        public string ProjectId { get; set; } = "";

        /// <summary>
        /// 目录结构Json存储
        /// </summary>
        public string CategroyTree { get; set; } = "";

        /// <summary>
        /// 项目目录下的相关文件临时存储
        /// </summary>
        public List<string> UserWorkFiles { get; set; } = new();
    }

    /// <summary>
    /// UAC缓存
    /// </summary>
    public class UACCacher
    {
        /// <summary>
        /// A single process-wide instance; all state lives in the one list below, so every caller
        /// shares it.
        /// </summary>
        public static readonly UACCacher Instance = new UACCacher();
        /// <summary>
        /// Holds one entry per user ID, each with that user's UAC records for any number of
        /// projects. Lookups scan this list linearly.
        /// </summary>
        private List<UACCache> uacCaches = new List<UACCache>();
        /// <summary>
        /// Guards uacCaches: writers take the write lock, readers take the read lock, and each exit
        /// sits in a finally block.
        /// </summary>
        private ReaderWriterLockSlim _rwLock = new ReaderWriterLockSlim();
        public void Insert(UAC uac)
        {
            try
            {
                _rwLock.EnterWriteLock();
                // The record is appended even when the user already has one for the same project,
                // so SingleByUserId keeps returning the earliest one added until it is removed. A
                // new user entry gets its Time here, and adding to an existing entry leaves Time
                // unchanged.
                var cache = uacCaches.FirstOrDefault(x => x.UserId == uac.UserId);
                if (null == cache)
                {
                    cache = new UACCache() { UserId = uac.UserId, Time = DateTime.Now };
                    cache.UACList.Add(uac);
                    uacCaches.Add(cache);
                }
                else
                {
                    cache.UACList.Add(uac);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex, $"写入UAC[{uac.UserId}]缓存出错");
            }
            finally { _rwLock.ExitWriteLock(); }
        }

        public void RemoveUAC(UAC uac)
        {
            try
            {
                _rwLock.EnterWriteLock();
                var cache = uacCaches.FirstOrDefault(x => x.UserId == uac.UserId);
                if (null != cache)
                {
                    // List.Remove drops only the first entry equal to uac. The user entry itself
                    // stays even if its list becomes empty.
                    cache.UACList.Remove(uac);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex, $"移除UAC[{uac.UserId}]缓存出错");
            }
            finally { _rwLock.ExitWriteLock(); }
        }


        public void RemoveUACByProjectID(string projectId)
        {
            try
            {
                _rwLock.EnterWriteLock();
                // projectId may hold several IDs separated by commas. Each ID is removed from
                // every user's list, and user entries are kept even when emptied.
                foreach (var v in projectId.Split(','))
                {
                    foreach (var uac in uacCaches)
                    {
                        uac.UACList.RemoveAll(x => x.ProjectId == v);
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex, $"移除项目[{projectId}]相关的UAC缓存出错");
            }
            finally { _rwLock.ExitWriteLock(); }
        }

        /// <summary>
        /// Looks up the user's entry and adds an empty one when none exists, so callers always get
        /// a non-null entry.
        /// </summary>
        private UACCache getCacheByUserId(string userId)
        {
            var cache = uacCaches.FirstOrDefault(x => x.UserId == userId);
            if (null == cache)
            {
                cache = new UACCache() { UserId = userId, Time = DateTime.Now };
                uacCaches.Add(cache);
            }
            return cache;
        }

        private List<UACCache> getCacheByProjectId(string projectId)
        {
            return uacCaches.Where(x => x.UACList.Any(w => w.ProjectId == projectId)).ToList();
        }

        public UAC SingleByUserId(string userId, string projectId = "")
        {
            UAC uac = null;
            try
            {
                _rwLock.EnterWriteLock();
                var cache = getCacheByUserId(userId);
                // projectId defaults to empty, which matches only records whose ProjectId is
                // empty. The result stays null when nothing matches or when an error is logged.
                uac = cache.UACList.FirstOrDefault(x => x.ProjectId == projectId);

            }
            catch (Exception ex)
            {
                LogHelper.Error(ex, $"移除项目[{projectId}]相关的UAC缓存出错");
            }
            finally { _rwLock.ExitWriteLock(); }
            return uac;
        }

        public List<UAC> GetAllByUserId(string userId, string[] projectIds = null)
        {
            List<UAC> uacs = new List<UAC>();
            try
            {
                _rwLock.EnterWriteLock();
                var cache = getCacheByUserId(userId);
                if (projectIds != null && projectIds.Length > 0)
                {
                    // When project IDs are given, only the matching records are returned, as a new
                    // list.
                    uacs = cache.UACList?.Where(w => projectIds.Contains(w.ProjectId)).ToList() ?? new();
                }
                else
                {
                    // Without project IDs, a copy of the user's whole cached list is returned.
                    uacs = cache?.UACList?.ToList() ?? new();
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex, $"移除项目[{string.Join(",", projectIds ?? [])}]相关的UAC缓存出错");
            }
            finally { _rwLock.ExitWriteLock(); }
            return uacs;
        }
    }
    /// <summary>
    /// A per-user cache entry; Time records when the entry was created and nothing in UACCacher
    /// changes it afterwards.
    /// </summary>
    public class UACCache
    {
        public DateTime Time { get; set; }
        public string UserId { get; set; } = "";
        public List<UAC> UACList { get; set; } = new List<UAC>();
    }
}
