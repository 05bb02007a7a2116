/*
 * Builds, for one user, a permission-tagged folder tree for each project they belong to, stores
 * each tree in UACCacher, and then uses those trees to filter file lists. Build loads projects,
 * members, folders and files in batches and builds one tree per project on a worker task.
 * TraverseCatalogByProject walks each tree breadth-first so that a parent's flags are always in
 * _permissionCache before any child asks for them. TraverseCatalog serves trees from the cache and
 * builds them only when nothing is cached. Traverse, TraverseTop and the two count methods fetch
 * files grouped by folder ID and pass them through CalculatePermissions, which walks a given tree
 * depth-first.
 */
using DrabeNex.DccService.KernelModules.Project.Core.DBAccess;
using DrabeNex.DccService.KernelModules.Project.Core.DBAccess.Entities;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DrabeNex.DccService.KernelModules.Project.Core.Service.UACLite
{
    public class UACProvider
    {
        private readonly WorkProjectFileSettingAccess settingAccess = null;
        private readonly WorkProjectAccess projectAccess = null;
        private readonly WorkProjectTeamUserAccess teamUserAccess = null;
        private readonly WorkProjectFileAccess fileAccess = null;
        private readonly WorkProjectFileCatalogAccess catalogAccess = null;
        private readonly string userId = string.Empty;
        /// <summary>
        /// Stays empty when the shorter constructor is used; TraverseCatalog then asks the cacher
        /// with null instead of an ID list.
        /// </summary>
        private readonly string[] projectIds = Array.Empty<string>();
        private readonly UACCacher _cacher;
        /// <summary>
        /// Maps a folder node ID to its computed flags. It is filled while trees are built, read by
        /// child nodes to inherit from their parent, and shared by every parallel task in Build and
        /// by later calls on the same instance, so the first result stored for an ID is the one
        /// returned afterwards.
        /// </summary>
        private readonly ConcurrentDictionary<string, Permissions> _permissionCache = new();
        public UACProvider(UACCacher cacher, WorkProjectFileSettingAccess settingAccess, WorkProjectAccess projectAccess, WorkProjectTeamUserAccess teamUserAccess, WorkProjectFileAccess fileAccess, WorkProjectFileCatalogAccess catalogAccess, string userId, string[] projectIds)
        {
            _cacher = cacher;
            this.settingAccess = settingAccess;
            this.projectAccess = projectAccess;
            this.teamUserAccess = teamUserAccess;
            this.fileAccess = fileAccess;
            this.catalogAccess = catalogAccess;
            this.userId = userId;
            this.projectIds = projectIds;
        }
        public UACProvider(UACCacher cacher, WorkProjectFileSettingAccess settingAccess, WorkProjectAccess projectAccess, WorkProjectTeamUserAccess teamUserAccess, WorkProjectFileAccess fileAccess, WorkProjectFileCatalogAccess catalogAccess, string userId)
        {
            _cacher = cacher;
            this.settingAccess = settingAccess;
            this.projectAccess = projectAccess;
            this.teamUserAccess = teamUserAccess;
            this.fileAccess = fileAccess;
            this.catalogAccess = catalogAccess;
            this.userId = userId;
        }
        /// <summary>
        /// Returns a UAC whose UserCategroys holds one tree per project the user is a team member
        /// of, in the order of the filtered project list. A slot stays null when a project's root
        /// folder is not found.
        /// </summary>
        public UAC Build(int cacheSize = 5)
        {
            UAC uac = new UAC();
            List<WorkProject> projects = projectAccess.GetAllEntities(projectIds, 2);

            if (projects.Count > 0)
            {
                Dictionary<string, List<WorkProject_TeamUser>> teamUsers = this.teamUserAccess
                    .GetAllByProjectID(projects.Select(t => t.ID).ToArray())
                    .GroupBy(t => t.ProjectID)
                    .ToDictionary(g => g.Key, g => g.ToList());

                // Keeps only projects that have a team member whose UserId matches this user. For
                // example, if P1 has users A and B and P2 has only C, user A keeps just P1.
                var activeProjectIds = new HashSet<string>(teamUsers.Where(group => group.Value.Any(member => member.UserId == this.userId)).Select(group => group.Key));
                projects = projects.Where(p => activeProjectIds.Contains(p.ID)).ToList();
                if (projects.Count > 0)
                {
                    WorkProject_FileSetting setting = settingAccess.Single();
                    TreeNode[] result = new TreeNode[projects.Count];
                    // Projects are handled in batches of cacheSize. With 12 projects and cacheSize
                    // 5, i takes the values 0, 5 and 10, giving batches of 5, 5 and 2.
                    for (int i = 0; i < projects.Count; i += cacheSize)
                    {
                        var projs = projects.Skip(i).Take(cacheSize).ToArray();
                        if (projs.Length == 0)
                        {
                            break;
                        }
                        string[] ids = projs.Select(t => t.ID).ToArray();
                        // Folders and files are each fetched once per batch for all of the batch's
                        // project IDs, then split by ProjectID so that each task only gets its own
                        // lists.
                        Dictionary<string, List<WorkProject_FileCatalog>> fileCatalogGroup = this.catalogAccess.GetAllByProject(ids)
                            .GroupBy(t => t.ProjectID)
                            .ToDictionary(g => g.Key, g => g.ToList());

                        Dictionary<string, List<WorkProject_File>> files = this.fileAccess.GetAllPermissionByProject(ids)
                          .GroupBy(t => t.ProjectID)
                          .ToDictionary(g => g.Key, g => g.ToList());
                        var tasks = new List<Task>();
                        for (int j = 0; j < projs.Length; j++)
                        {
                            var project = projs[j];
                            var projectId = project.ID;
                            // The manager is the first member flagged IsManager; it is null when
                            // the project has no members or no manager.
                            var managerId = teamUsers.TryGetValue(projectId, out var members) ? members.FirstOrDefault(m => m.IsManager)?.UserId : null;
                            // Projects with no folders or files get empty lists, so the tree
                            // builder never sees a missing key.
                            var catalogs = fileCatalogGroup.TryGetValue(projectId, out var ctlgs) ? ctlgs : new List<WorkProject_FileCatalog>();
                            var files1 = files.TryGetValue(projectId, out var fls) ? fls : new List<WorkProject_File>();
                            // A per-iteration copy of the absolute position, so each closure
                            // writes to its own slot in result and the order of projects is kept
                            // even though tasks finish in any order.
                            int taskIndex = i + j;
                            tasks.Add(Task.Run(() =>
                            {
                                var cache = TraverseCatalogByProject(setting, managerId, project, catalogs, files1);
                                if (cache != null)
                                {
                                    // Updates the cached entry for this user and project, or
                                    // creates it. Either way, the stored categories are replaced
                                    // by the single new tree.
                                    var userProject = _cacher.SingleByUserId(userId, projectId);
                                    if (userProject == null)
                                    {
                                        _cacher.Insert(new UAC() { UserId = userId, ProjectId = projectId, UserCategroys = [cache] });
                                    }
                                    else
                                    {
                                        userProject.UserCategroys = [cache];
                                        _cacher.Insert(userProject);
                                    }
                                    result[taskIndex] = cache;
                                }
                            }));
                        }
                        // Blocks until every tree in the batch is finished before the next batch's
                        // database reads start.
                        Task.WhenAll(tasks).Wait();
                    }
                    uac.UserCategroys = result.ToList();
                }
            }
            return uac;
        }

        /// <summary>
        /// 从缓存中读取文件目录
        /// </summary>
        /// <param name="batchSize">批量大小</param>
        /// <returns></returns>
        public List<TreeNode> TraverseCatalog(int batchSize = 5)
        {
            UAC uac = new UAC();
            List<UAC> uacs = this.projectIds.Length > 0 ? _cacher.GetAllByUserId(userId, this.projectIds) : _cacher.GetAllByUserId(userId, null);
            if (uacs.Count <= 0)
            {
                uac = this.Build(batchSize);
            }
            else
            {
                List<TreeNode> categories = new List<TreeNode>();
                foreach (var item in uacs)
                {
                    categories.AddRange(item.UserCategroys);
                }
                uac.UserCategroys = categories;
            }
            return uac.UserCategroys;
        }

        /// <summary>
        /// Roots the tree at the folder whose ID equals the project's FileCategoryId, named after
        /// the project and with ParentID "0", and returns null if no such folder exists. Nodes are
        /// processed in queue order, so each node's flags are computed after its parent's have been
        /// cached.
        /// </summary>
        public TreeNode TraverseCatalogByProject(WorkProject_FileSetting setting, string? managerId, WorkProject project, List<WorkProject_FileCatalog> catalogs, List<WorkProject_File> files)
        {
            Queue<(TreeNode Node, int Depth)> queue = [];
            WorkProject_FileCatalog? catalog = catalogs == null ? catalogs?.FirstOrDefault(t => t.ID == project.FileCategoryId) : catalogs.FirstOrDefault(t => t.ID == project.FileCategoryId);

            if (catalog == null)
            {
                return null;
            }

            TreeNode root = new()
            {
                ID = catalog.ID,
                ParentID = "0",
                Name = project.Name,
                Type = (int)TreeNodeType.Project,
                ProjectID = project.ID,
                ViewType = catalog.ViewType,
                EditType = catalog.EditType,
                CatalogManagersType = catalog.CatalogManagersType,
                ViewPermissions = catalog.ViewPermissions,
                EditPermissions = catalog.EditPermissions,
                CatalogManagers = catalog.CatalogManagers,
                Manager = managerId
            };
            queue.Enqueue((root, 0));

            while (queue.Count > 0)
            {
                var (currentNode, depth) = queue.Dequeue();
                // 计算权限
                currentNode.Permissions = CalculateCatalogPermissions(currentNode, managerId, files);

                // 添加子节点到队列
                List<WorkProject_FileCatalog>? children = catalogs == null ? null : catalogs.Where(t => t.ParentID == currentNode.ID).ToList();
                if (children == null)
                {
                    children = [];
                }
                foreach (var child in children)
                {
                    TreeNode childNode = TreeNode.BuildByFileCatalog(child, currentNode);
                    // Each child is attached before it is queued, so the finished root holds the
                    // complete tree when the loop ends.
                    currentNode.Children.Add(childNode);
                    queue.Enqueue((childNode, depth + 1));
                }
            }
            return root;
        }

        /// <summary>
        /// Flags are computed once per node ID. The project manager gets access, read and
        /// folder-management rights. Anyone else gets, for each flag, either the parent's value
        /// when its mode is Inherit or their own membership in the node's permission list.
        /// </summary>
        private Permissions CalculateCatalogPermissions(TreeNode node, string? managerId, List<WorkProject_File> files)
        {
            // 检查缓存
            if (_permissionCache.TryGetValue(node.ID, out var permissions))
            {
                return permissions;
            }

            var result = new Permissions();

            // 管理员特殊处理
            if (userId == managerId && !string.IsNullOrWhiteSpace(managerId))
            {
                result.CanAccess = true;
                result.CanRead = true;
                result.CanCatalogAccess = true;
            }
            else
            {
                // 父节点权限（O(1)访问）
                Permissions parentPerms = (node.ParentID == "0") ? null : _permissionCache[node.ParentID];

                // 父节点权限开启之后，子节点权限只能更严格，不能变成开放（一）
                result.CanAccess = node.EditType == (int)PermissionMode.Inherit
                    ? parentPerms?.CanAccess ?? true
                    : node.EditPermissions.Split(',').Contains(userId);
                // When inherited, read is granted if access was just granted or the parent could
                // read; an inheriting root can always read.
                result.CanRead = node.ViewType == (int)PermissionMode.Inherit
                    ? result.CanAccess || (parentPerms?.CanRead ?? true)
                    : result.CanAccess || node.ViewPermissions.Split(',').Contains(userId);
                // Unlike the other two flags, an inheriting root yields false, because a null
                // parent does not compare equal to true.
                result.CanCatalogAccess = node.CatalogManagersType == (int)PermissionMode.Inherit
                    ? parentPerms?.CanCatalogAccess == true // 取消管理员之后默认没有目录管理权限
                    : node.CatalogManagers.Split(',').Contains(userId);
            }

            // 子节点附件权限特殊处理：编辑文件即可查看附件（具有查看、编辑权限可查看附件）（二）
            result.CanAttachRead = result.CanRead;
            // A node the user cannot read still allows attachment reading when any file in that
            // folder lists the user in its edit or view permissions.
            if (result.CanAttachRead == false)
            {
                // 查看、编辑权限同时继承父节点目录（禁止开启循环目录权限），附件的权限会失效。此时附件权限处于开放状态。（三）
                result.CanAttachRead = files.Any(t => t.CatID == node.ID && (t.EditPermissions.Split(',').Contains(userId) || t.ViewPermissions.Split(',').Contains(userId)));
            }
            _permissionCache[node.ID] = result;
            return result;
        }

        public List<WorkProject_File> Traverse(string[] projectIds, string catalogId, string? kw, int? timeFilter, DateTime? startDate, DateTime? endDate, List<TreeNode> tree, bool? onlyEdit = null, bool? isPublish = null, int? status = null)
        {
            // One day is added to endDate so that files from the whole end day fall inside the
            // range.
            Dictionary<string, List<WorkProject_File>> files = this.fileAccess.GetList(projectIds, catalogId, kw, timeFilter, startDate, endDate?.AddDays(1), isPublish: isPublish, status: status)
                .GroupBy(t => t.CatID)
                .ToDictionary(g => g.Key, g => g.ToList());

            // Results are sorted by Title. The other listing and count methods sort by UpdateTime
            // instead.
            return CalculatePermissions(files, tree, onlyEdit).OrderBy(t => t.Title).ToList();
        }

        /// <summary>
        /// Runs at most ten rounds. Round i asks for the newest top*2*(i+1) rows, filters them by
        /// the tree and sorts them newest first; that list replaces the previous round's, so no
        /// file is counted twice. It stops once more than top files pass, or once the query
        /// returns fewer rows than asked (nothing more to find), and returns the first top.
        /// </summary>
        public List<WorkProject_File> TraverseTop(int top, string[] projectIds, string catalogId, string? kw, int? timeFilter, DateTime? startDate, DateTime? endDate, List<TreeNode> tree, bool? onlyEdit = null, bool? isPublish = null, int? status = null)
        {
            List<WorkProject_File> files = new List<WorkProject_File>();
            for (int i = 0; i < 10; i++)
            {
                var rows = this.fileAccess
                    .GetTops(top * 2 * (i + 1), projectIds, catalogId, kw, timeFilter, startDate, endDate?.AddDays(1), isPublish, status);
                Dictionary<string, List<WorkProject_File>> forFiles = rows
                    .GroupBy(t => t.CatID)
                    .ToDictionary(g => g.Key, g => g.ToList());
                files = CalculatePermissions(forFiles, tree, onlyEdit).OrderByDescending(t => t.UpdateTime).ToList();
                if (files.Count() > top || rows.Count < top * 2 * (i + 1))
                {
                    break;
                }
            }
            return files.Take(top).ToList();
        }

        /// <summary>
        /// 获取符合条件的文件数量
        /// </summary>
        /// <param name="projectIds">必须条件：项目集合</param>
        /// <param name="catalogId">必须条件：目录路径</param>
        /// <param name="kw">可选条件：过滤关键字</param>
        /// <param name="timeFilter">可选条件：修改时间范围过滤</param>
        /// <param name="startDate">可选条件：自定义时间起始范围</param>
        /// <param name="endDate">可选条件：自定义时间结果范围</param>
        /// <param name="onlyEdit">可选条件：是否只查询编辑或管理的目录</param>
        /// <returns></returns>
        public int TraverseCount(string[] projectIds, string catalogId, string? kw, int? timeFilter, DateTime? startDate, DateTime? endDate, List<TreeNode> tree, bool? onlyEdit = null, bool? isPublish = null, int? status = null)
        {

            Dictionary<string, List<WorkProject_File>> files = this.fileAccess.GetList(projectIds, catalogId, kw, timeFilter, startDate, endDate?.AddDays(1), isPublish: isPublish, status: status)
                .GroupBy(t => t.CatID)
                .ToDictionary(g => g.Key, g => g.ToList());
            var teamUsers = this.teamUserAccess.GetAllByProjectID(projectIds, true);

            // The sort does not change the count; the result is the number of files that pass the
            // tree filter.
            return CalculatePermissions(files, tree, onlyEdit).OrderByDescending(t => t.UpdateTime).Count();
        }

        public int TraverseEditCount(string[] projectIds, string catalogId, string? kw, int? timeFilter, DateTime? startDate, DateTime? endDate, List<TreeNode> tree, bool? onlyEdit = null)
        {

            // Uses the edit list query, which has no publish or status filters, then applies the
            // same tree filter.
            Dictionary<string, List<WorkProject_File>> files = this.fileAccess.GetEditList(projectIds, catalogId, kw, timeFilter, startDate, endDate?.AddDays(1))
                .GroupBy(t => t.CatID)
                .ToDictionary(g => g.Key, g => g.ToList());
            return CalculatePermissions(files, tree, onlyEdit).OrderByDescending(t => t.UpdateTime).Count();
        }

        /// <summary>
        /// Walks the given nodes in order and recurses into each node's children, so a folder's
        /// files are added before those of its subfolders. The project manager gets every file in
        /// the folder. Anyone else is filtered by the mode chosen below.
        /// </summary>
        private List<WorkProject_File> CalculatePermissions(Dictionary<string, List<WorkProject_File>> files, List<TreeNode> catalogTree, bool? onlyEdit = null)
        {
            var results = new List<WorkProject_File>();

            foreach (var node in catalogTree)
            {
                List<WorkProject_File>? forFiles;
                if (files.TryGetValue(node.ID, out forFiles) && forFiles != null && forFiles.Count() > 0)
                {
                    if (userId == node.Manager)
                    {
                        results.AddRange(forFiles);
                    }
                    else
                    {
                        // Edit mode needs folder access and keeps files that have no view or edit
                        // list, or whose edit list holds the user.
                        if (onlyEdit == true)
                        {
                            if (node.Permissions.CanAccess)
                            {
                                forFiles = forFiles.Where(t => (string.IsNullOrWhiteSpace(t.ViewPermissions) && string.IsNullOrWhiteSpace(t.EditPermissions)) || (!string.IsNullOrWhiteSpace(t.EditPermissions) && t.EditPermissions.Split(',').Contains(userId))).ToList();
                                if (forFiles.Count > 0)
                                {
                                    results.AddRange(forFiles);
                                }
                            }
                        }
                        else
                        {
                            if (node.Permissions.CanRead)
                            {
                                // Because && binds tighter than ||, a file is kept if it has no
                                // lists at all, or its view list holds the user, or its edit list
                                // holds the user.
                                forFiles = forFiles.Where(t => (string.IsNullOrWhiteSpace(t.ViewPermissions) && string.IsNullOrWhiteSpace(t.EditPermissions)) || (!string.IsNullOrWhiteSpace(t.ViewPermissions) && t.ViewPermissions.Split(',').Contains(userId) || !string.IsNullOrWhiteSpace(t.EditPermissions) && t.EditPermissions.Split(',').Contains(userId))).ToList();
                                if (forFiles.Count > 0)
                                {
                                    results.AddRange(forFiles);
                                }
                            }
                            else
                            {
                                // For a folder the user cannot read, only files that name the user
                                // in either list are kept, so files with no lists are dropped
                                // here.
                                if (node.Permissions.CanAttachRead)
                                {
                                    forFiles = forFiles.Where(t => (!string.IsNullOrWhiteSpace(t.ViewPermissions) && t.ViewPermissions.Split(',').Contains(userId)) || (!string.IsNullOrWhiteSpace(t.EditPermissions) && t.EditPermissions.Split(',').Contains(userId))).ToList();
                                    if (forFiles.Count > 0)
                                    {
                                        results.AddRange(forFiles);
                                    }                                    
                                }
                            }
                        }
                    }
                }
                // 递归处理所有子节点
                if (node.Children != null && node.Children.Count > 0)
                {
                    var children = CalculatePermissions(files, node.Children, onlyEdit);
                    results.AddRange(children);
                }
            }
            return results;
        }
    }
}
