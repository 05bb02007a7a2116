/*
 * Builds the catalog trees that users browse and maintains the project file catalogs behind them.
 * The trees come at three levels: project groups, the years inside a group, and project root
 * catalogs, plus a full walk of one project's catalog hierarchy. The same class also stores
 * catalog templates and adds, edits, deletes and clears catalogs. Each method creates its own
 * data-access objects on the kernel database context taken from DBFactory. The tree builders read
 * the single file-setting record and each project's team, then pass every node to
 * CatalogNode.CalculatePermissions. TraverseProject goes through a private wrapper that keeps
 * computed nodes in _nodeCache, keyed by catalog ID, for as long as this instance lives. Add and
 * Update call BuildUAC with the project ID and its team's user IDs after writing; Delete and Clear
 * do so only for projects that still have team members.
 */
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Connector.RedisLite;
using DrabeNex.DccService.Framework.Contracts;
using DrabeNex.DccService.KernelModules.Project.Core.DBAccess;
using DrabeNex.DccService.KernelModules.Project.Core.DBAccess.Entities;
using DrabeNex.DccService.KernelModules.Project.Core.Service.UACLite;

namespace DrabeNex.DccService.KernelModules.Project.Core.Service
{
    public class CatalogService : BaseProjectSerivce
    {
        // 使用 ConcurrentDictionary 替代 Dictionary，更安全的并发性
        private readonly System.Collections.Concurrent.ConcurrentDictionary<string, CatalogNode> _nodeCache = new();

        public CatalogService(RedisProviderFactory cached, UnionDBFactory dbFactory) : base(cached, dbFactory) { }
        #region 目录树
        /// <summary>
        /// Returns one node per project group, each converted by CatalogNode.BuildByGroup; no
        /// filtering by user or permission happens here.
        /// </summary>
        public List<CatalogNode> GetGroupTreeNode()
        {
            WorkProjectGroupAccess wpg = new(DBFactory.KernelFactory.Value.Context);
            return wpg.GetList(null, 0).Select(CatalogNode.BuildByGroup).ToList();
        }
        /// <summary>
        /// Returns the children of a group node: first one node per distinct year among the group's
        /// open projects, then a catalog node for each open project that has no year. Only the
        /// catalog nodes get per-user permissions, computed from currentUserId and the project's
        /// team.
        /// </summary>
        public List<CatalogNode> GetYearTreeNode(string currentUserId, string groupId)
        {
            WorkProjectAccess wp = new(DBFactory.KernelFactory.Value.Context);
            WorkProjectFileSettingAccess wp_set = new(DBFactory.KernelFactory.Value.Context);
            WorkProjectTeamUserAccess wpu = new(DBFactory.KernelFactory.Value.Context);
            WorkProjectFileCatalogAccess wpf = new(DBFactory.KernelFactory.Value.Context);
            List<CatalogNode> result = [];
            // Only projects in the Open status and in groupId are considered, so closed projects
            // give neither a year node nor a catalog node.
            List<WorkProject> projects = wp.ListWorkProjects(null, new int[] { (int)WorkProjectStatus.Open }, groupId);
            if (projects == null) return result;
            // Null years are dropped before Distinct, and the rest are sorted newest first; for
            // example, project years 3, 1, 3 and null yield [3, 1], so year 3's node comes before
            // year 1's.
            List<int?> years = [.. projects.Where(t => t.Year.HasValue).Select(t => t.Year).Distinct().OrderByDescending(t => t)];
            if (years?.Count > 0)
            {
                result.AddRange(years.Select(t => CatalogNode.BuildByGroupYear(groupId, t.GetValueOrDefault())));
            }

            // 构建project节点

            List<WorkProject> wpNoYear = [.. projects.Where(t => t.Year == null)];
            // Projects without a year have no year node to sit under, so they are attached
            // directly to the group as catalog nodes.
            if (wpNoYear?.Count > 0)
            {
                // Project IDs and root catalog IDs are gathered so that team users and catalogs
                // are each loaded in one query rather than once per project.
                string[] projectIDs = [.. wpNoYear.Select(t => t.ID)];
                string[] categoryIDs = [.. wpNoYear.Select(t => t.FileCategoryId)];
                WorkProject_FileSetting setting = wp_set.Single();
                // Without a file-setting record, the year nodes already added are returned and
                // every year-less project is left out.
                if (setting == null) return result;
                // Team rows are grouped per project. A project with no rows has no key, so
                // TryGetValue below leaves tus null; that gives an empty user list and an empty
                // manager string.
                var allTeamUsers = wpu.GetAllByProjectID(projectIDs).GroupBy(t => t.ProjectID).ToDictionary(g => g.Key, g => g.ToList());
                var cats = wpf.GetCatalogList(categoryIDs);
                foreach (var wrp in wpNoYear)
                {
                    // The project's root catalog is found by FileCategoryId. A project whose
                    // catalog was not loaded is skipped silently and produces no node.
                    var catInfo = cats.FirstOrDefault(t => t.ID == wrp.FileCategoryId);
                    if (catInfo != null)
                    {
                        allTeamUsers.TryGetValue(wrp.ID, out var tus);
                        var userIDs = tus?.Select(t => t.UserId).ToList() ?? [];
                        var manager = tus?.FirstOrDefault(t => t.IsManager)?.UserId ?? "";
                        // The node takes its ID and permission settings from the root catalog but
                        // its display name from the project. ParentID is the bare group ID, which
                        // places it beside the year nodes.
                        CatalogNode node = new()
                        {
                            ID = catInfo.ID,
                            Name = wrp.Name,
                            ParentID = groupId,
                            Type = (int)TreeNodeType.Catalog,
                            Root = 1,
                            ProjectID = catInfo.ProjectID,
                            IsVersion = catInfo.IsVersion,
                            IsEncryption = catInfo.IsEncryption,
                            IsCostingMonitor = catInfo.IsCostingMonitor,
                            ViewType = catInfo.ViewType,
                            ViewPermissions = catInfo.ViewPermissions,
                            EditType = catInfo.EditType,
                            EditPermissions = catInfo.EditPermissions,
                            CatalogManagersType = catInfo.CatalogManagersType,
                            CatalogManagers = catInfo.CatalogManagers,
                        };
                        // Null is passed as the parent node because a project root inherits
                        // nothing from a parent catalog.
                        CatalogNode.CalculatePermissions(node, manager, userIDs, currentUserId, setting.Encryption, setting.Version, null);
                        result.Add(node);
                    }
                }
            }

            return result;
        }
        /// <summary>
        /// Returns the project root catalogs under one group and year node, built the same way as
        /// the year-less projects in GetYearTreeNode but for the open projects of that year.
        /// </summary>
        public List<CatalogNode> GetProjectTreeNode(string currentUserId, string groupId, int year)
        {
            WorkProjectAccess wp = new(DBFactory.KernelFactory.Value.Context);
            WorkProjectFileSettingAccess wp_set = new(DBFactory.KernelFactory.Value.Context);
            WorkProjectTeamUserAccess wpu = new(DBFactory.KernelFactory.Value.Context);
            WorkProjectFileCatalogAccess wpf = new(DBFactory.KernelFactory.Value.Context);

            // 构建project节点

            List<CatalogNode> result = [];
            // The extra year argument restricts the query to projects of that year in the group.
            List<WorkProject> projects = wp.ListWorkProjects(null, new int[] { (int)WorkProjectStatus.Open }, groupId, year);
            if (projects?.Count > 0)
            {
                string[] projectIDs = [.. projects.Select(t => t.ID)];
                string[] categoryIDs = [.. projects.Select(t => t.FileCategoryId)];
                WorkProject_FileSetting setting = wp_set.Single();
                var allTeamUsers = wpu.GetAllByProjectID(projectIDs).GroupBy(t => t.ProjectID).ToDictionary(g => g.Key, g => g.ToList());
                var cats = wpf.GetCatalogList(categoryIDs);

                // The setting is checked only after the team and catalog queries have run; when it
                // is missing, an empty list is returned.
                if (setting == null) return result;
                foreach (var wrp in projects)
                {
                    var catInfo = cats.FirstOrDefault(t => t.ID == wrp.FileCategoryId);
                    if (catInfo != null)
                    {
                        allTeamUsers.TryGetValue(wrp.ID, out var tus);
                        var userIDs = tus?.Select(t => t.UserId).ToList()??[];
                        var manager = tus?.FirstOrDefault(t => t.IsManager)?.UserId ?? "";
                        // ParentID joins group and year with a hyphen to match the year node's
                        // identity; for example, group "G" and year 7 give "G-7".
                        CatalogNode node = new()
                        {
                            ID = catInfo.ID,
                            Name = wrp.Name,
                            ParentID = $"{groupId}-{year}",
                            Type = (int)TreeNodeType.Catalog,
                            Root = 1,
                            ProjectID = catInfo.ProjectID,
                            IsVersion = catInfo.IsVersion,
                            IsEncryption = catInfo.IsEncryption,
                            IsCostingMonitor = catInfo.IsCostingMonitor,
                            ViewType = catInfo.ViewType,
                            ViewPermissions = catInfo.ViewPermissions,
                            EditType = catInfo.EditType,
                            EditPermissions = catInfo.EditPermissions,
                            CatalogManagersType = catInfo.CatalogManagersType,
                            CatalogManagers = catInfo.CatalogManagers,
                        };
                        CatalogNode.CalculatePermissions(node, manager, userIDs, currentUserId, setting.Encryption, setting.Version, null);
                        result.Add(node);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Builds the full catalog tree of one project, rooted at its root catalog, and returns the
        /// root node, or null if any argument is blank or the setting, project or root catalog is
        /// missing. Permissions are computed for every node for currentUserId, through the caching
        /// wrapper.
        /// </summary>
        public CatalogNode TraverseProject(string currentUserId, string projectId, string parentId)
        {
            if (string.IsNullOrWhiteSpace(projectId) ||
               string.IsNullOrWhiteSpace(parentId) ||
               string.IsNullOrWhiteSpace(currentUserId)) return null;

            WorkProjectFileSettingAccess wpsa = new(DBFactory.KernelFactory.Value.Context);
            WorkProjectAccess wpa = new(DBFactory.KernelFactory.Value.Context);
            WorkProjectTeamUserAccess wptu = new(DBFactory.KernelFactory.Value.Context);
            WorkProjectFileCatalogAccess wpfca = new(DBFactory.KernelFactory.Value.Context);

            var setting = wpsa.Single();
            if (setting == null) return null;

            // The root catalog is taken from the project's FileCategoryId, so only catalogs
            // reachable from that ID appear in the tree.
            var project = wpa.Single(projectId);
            if (project == null) return null;

            // All of the project's catalogs are loaded at once, and child lookups below filter
            // this in-memory list instead of querying per level.
            var cats = wpfca.GetAllByProject(projectId);
            var root = cats.FirstOrDefault(t => t.ID == project.FileCategoryId);
            if (root == null) return null;

            // The manager is the first team member marked IsManager, or an empty string; every
            // node in the tree is given this same manager.
            var projectUsers = wptu.ListWorkProjectTeamUsers(projectId, null);
            string manager = projectUsers.FirstOrDefault(t => t.IsManager)?.UserId ?? "";
            var userIds = projectUsers.Select(t => t.UserId).ToList();

            // A queue makes the walk breadth-first: all nodes at one depth are processed before
            // any deeper node.
            var stack = new Queue<(CatalogNode Node, int Depth)>();

            // The root node is named after the project, not the catalog, and gets the caller's
            // parentId so it can be placed in an existing tree.
            var rootNode = new CatalogNode()
            {
                ID = root.ID,
                Name = project.Name,
                ParentID = parentId,
                Type = (int)TreeNodeType.Catalog,
                Root = 1,
                ProjectID = project.ID,
                IsVersion = root.IsVersion,
                IsEncryption = root.IsEncryption,
                IsCostingMonitor = root.IsCostingMonitor,
                ViewType = root.ViewType,
                ViewPermissions = root.ViewPermissions,
                EditType = root.EditType,
                EditPermissions = root.EditPermissions,
                CatalogManagersType = root.CatalogManagersType,
                CatalogManagers = root.CatalogManagers,
                Manager = manager
            };

            stack.Enqueue((rootNode, 0));

            while (stack.Count > 0)
            {
                var item = stack.Dequeue();
                var currentNode = item.Node;
                var depth = item.Depth;

                // Permissions are computed when a node is dequeued, before its children are
                // created. By the time a child is dequeued, its parent has already been added to
                // _nodeCache under the ID the child uses as ParentID.
                CalculatePermissions(currentNode, manager, userIds, currentUserId, setting.Encryption, setting.Version);

                // Children are matched on ParentID equal to the current node's ID. A catalog whose
                // parent is not in this project's list is never reached.
                List<WorkProject_FileCatalog> children = cats is null ? null : [.. cats.Where(t => t.ParentID == currentNode.ID)];
                children ??= [];

                foreach (var child in children)
                {
                    // Child nodes keep their own catalog name and permission settings, have Root
                    // set to 0, and share the project manager.
                    var childNode = new CatalogNode()
                    {
                        ID = child.ID,
                        Name = child.Name,
                        ParentID = child.ParentID,
                        Type = (int)TreeNodeType.Catalog,
                        Root = 0,
                        ProjectID = child.ProjectID,
                        IsVersion = child.IsVersion,
                        IsCostingMonitor = child.IsCostingMonitor,
                        IsEncryption = child.IsEncryption,
                        ViewType = child.ViewType,
                        ViewPermissions = child.ViewPermissions,
                        EditType = child.EditType,
                        EditPermissions = child.EditPermissions,
                        CatalogManagersType = child.CatalogManagersType,
                        CatalogManagers = child.CatalogManagers,
                        Manager = manager
                    };

                    // The child is linked into the tree before it is queued, so the returned root
                    // already holds every node when the loop ends.
                    currentNode.Children.Add(childNode);
                    stack.Enqueue((childNode, depth + 1));
                }
            }

            return rootNode;
        }

        // 添加权限计算的包装方法，处理缓存
        private void CalculatePermissions(CatalogNode node, string manager, List<string> userIds, string currentUserId, int isEncryption, int isVersion)
        {
            // 检查缓存
            if (_nodeCache.TryGetValue(node.ID, out var cachedNode) && cachedNode != null)
            {
                // 使用缓存的权限信息
                node.IsEncryption = cachedNode.IsEncryption;
                // On a cache hit, these permission fields, together with the one above, are copied
                // from the cached node, and CatalogNode.CalculatePermissions is not run. Name,
                // ParentID, Children and the other fields keep the values the caller set.
                node.IsVersion = cachedNode.IsVersion;
                node.EditPermissions = cachedNode.EditPermissions;
                node.ViewPermissions = cachedNode.ViewPermissions;
                node.CatalogManagers = cachedNode.CatalogManagers;
                node.CanAccess = cachedNode.CanAccess;
                node.CanCatalogAccess = cachedNode.CanCatalogAccess;
                node.CanRead = cachedNode.CanRead;
                // A hit returns here, so a cached node is never recomputed, even when later calls
                // pass a different user or setting.
                return;
            }

            // 计算权限
            _nodeCache.TryGetValue(node.ParentID, out var parentNode);
            // The parent is looked up by ParentID and is null when not cached; a project root with
            // an outside parentId usually misses. The computed node is then added with TryAdd,
            // which keeps the existing entry if its ID is already present.
            CatalogNode.CalculatePermissions(node, manager, userIds, currentUserId, isEncryption, isVersion, parentNode);

            // 添加到缓存
            _nodeCache.TryAdd(node.ID, node);
        }
        #endregion

        #region 模板（批量）
        /// <summary>
        /// Returns the template list from GetAllSelect with the argument 0 passed through
        /// unchanged.
        /// </summary>
        public List<WorkProject_FileCatalogTemplate> GetCatalogTemplate()
        {
            WorkProjectFileCatalogTemplateAccess wpf = new(DBFactory.KernelFactory.Value.Context);
            return wpf.GetAllSelect(0);
        }
        /// <summary>
        /// Passes paging, keyword and optional status straight to the access layer and returns one
        /// page of templates.
        /// </summary>
        public List<WorkProject_FileCatalogTemplate> GetPageCatalogTemplate(PageInfo pi, string kw, int? status)
        {
            WorkProjectFileCatalogTemplateAccess wpf = new(DBFactory.KernelFactory.Value.Context);
            return wpf.PageEntitiesBg(pi, kw, status);
        }
        public WorkProject_FileCatalogTemplate SingleCatalogTemplate(string id)
        {
            // A blank ID returns null without touching the database.
            if (string.IsNullOrWhiteSpace(id)) return null;
            WorkProjectFileCatalogTemplateAccess templateAccess = new(DBFactory.KernelFactory.Value.Context);
            return templateAccess.Single(id);
        }
        public WorkProject_FileCatalogTemplate SingleCatalogTemplateByName(string name)
        {
            WorkProjectFileCatalogTemplateAccess templateAccess = new(DBFactory.KernelFactory.Value.Context);
            return templateAccess.SingleByName(name);
        }
        /// <summary>
        /// Inserts the model as given and returns that same instance inside a success result; no
        /// name or item validation happens here.
        /// </summary>
        public AnyDTO<WorkProject_FileCatalogTemplate> AddCatalogTemplate(WorkProject_FileCatalogTemplate model)
        {
            WorkProjectFileCatalogTemplateAccess templateAccess = new(DBFactory.KernelFactory.Value.Context);
            templateAccess.Insert(model, false);
            return AnyDTO<WorkProject_FileCatalogTemplate>.Success("新增成功", model);
        }
        /// <summary>
        /// Only Name, Status and Items are copied onto the stored template, followed by whatever
        /// RenderEBUI sets; other fields of the incoming model are ignored. A missing record gives
        /// an error result and nothing is written.
        /// </summary>
        public AnyDTO<WorkProject_FileCatalogTemplate> UpdateCatalogTemplate(WorkProject_FileCatalogTemplate model)
        {
            WorkProjectFileCatalogTemplateAccess wpf = new(DBFactory.KernelFactory.Value.Context);
            WorkProject_FileCatalogTemplate catalog = wpf.Single(model.ID);
            if (catalog != null)
            {
                catalog.Name = model.Name;
                catalog.Status = model.Status;
                catalog.Items = model.Items;
                RenderEBUI(catalog, model);
                wpf.Update(catalog, false);
                return AnyDTO<WorkProject_FileCatalogTemplate>.Success("更新成功", catalog);
            }
            else return AnyDTO<WorkProject_FileCatalogTemplate>.Error("记录不存在，或者已被删除", "");
        }

        /// <summary>
        /// Deletes every template whose ID is in ids in one call.
        /// </summary>
        public void DeleteCatalogTemplateDelete(string[] ids)
        {
            WorkProjectFileCatalogTemplateAccess wpf = new(DBFactory.KernelFactory.Value.Context);
            wpf.MultipleDelete(ids, false);
        }
        #endregion

        #region 目录
        /// <summary>
        /// Returns the catalog tree visible to userId, built by UACProvider. A blank userId yields
        /// an empty list before any database object is created.
        /// </summary>
        public List<TreeNode> CategoryIndex(string userId, string projectId)
        {
            List<TreeNode> result = [];
            if (string.IsNullOrWhiteSpace(userId)) return result;

            var wpfs = new WorkProjectFileSettingAccess(DBFactory.KernelFactory.Value.Context);
            var wpa = new WorkProjectAccess(DBFactory.KernelFactory.Value.Context);
            var wptua = new WorkProjectTeamUserAccess(DBFactory.KernelFactory.Value.Context);
            var wpfa = new WorkProjectFileAccess(DBFactory.KernelFactory.Value.Context);
            var wpfca = new WorkProjectFileCatalogAccess(DBFactory.KernelFactory.Value.Context);
            // A blank projectId becomes an empty array instead of an array holding a blank ID.
            var projectIDs = string.IsNullOrWhiteSpace(projectId) ? Array.Empty<string>() : new[] { projectId };

            UACProvider up = new(UACCacher.Instance, wpfs, wpa, wptua, wpfa, wpfca, userId, projectIDs);

            return up.TraverseCatalog(5);
        }

        

        /// <summary>
        /// PC端目录编辑
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public WorkProject_FileCatalog SingleWorkProjectFileCatalog(string id)
        {
            // A blank ID returns null without a query.
            if (string.IsNullOrWhiteSpace(id)) return null;
            var wpf = new WorkProjectFileCatalogAccess(DBFactory.KernelFactory.Value.Context);
            return wpf.Single(id);
        }

        /// <summary>
        /// Saves edits to an existing catalog. It first normalizes the three permission lists so
        /// the editing user stays in any list that is in use, then copies the editable fields onto
        /// the stored record and rebuilds access for the project's team.
        /// </summary>
        public AnyDTO<WorkProject_FileCatalog> UpdateWorkProjectFileCatalog(WorkProject_FileCatalog model)
        {
            // For each list, type 0 clears it; otherwise UpdateId is appended if it is missing.
            // For example, EditPermissions "u1" edited by "u2" becomes "u1,u2", and an empty list
            // becomes ",u2".
            model.EditPermissions ??= "";
            if (model.EditType == 0)
                model.EditPermissions = "";
            else if (!model.EditPermissions.Split(',').Contains(model.UpdateId))
                model.EditPermissions = model.EditPermissions + "," + model.UpdateId;

            model.ViewPermissions ??= "";
            if (model.ViewType == 0)
                model.ViewPermissions = "";
            else if (!model.ViewPermissions.Split(',').Contains(model.UpdateId))
                model.ViewPermissions = model.ViewPermissions + "," + model.UpdateId;

            model.CatalogManagers ??= "";
            // Unlike the two lists above, CatalogManagers is checked with a plain string Contains
            // rather than split on commas.
            if (model.CatalogManagersType == 0)
                model.CatalogManagers = "";
            else if (!model.CatalogManagers.Contains(model.UpdateId))
                model.CatalogManagers = model.CatalogManagers + "," + model.UpdateId;

            var wpfa = new WorkProjectFileCatalogAccess(DBFactory.KernelFactory.Value.Context);
            var wpa = new WorkProjectAccess(DBFactory.KernelFactory.Value.Context);
            var wptua = new WorkProjectTeamUserAccess(DBFactory.KernelFactory.Value.Context);
            // Catalog, project and team are all checked before anything is written; an error at
            // any of these steps leaves the stored catalog unchanged.
            var catalog = wpfa.Single(model.ID);
            if (catalog == null)
                return AnyDTO<WorkProject_FileCatalog>.Error("记录不存在，或者已被删除", "");
            var project = wpa.Single(model.ProjectID);
            if (project == null)
                return AnyDTO<WorkProject_FileCatalog>.Error("项目记录不存在", "");
            var team = wptua.GetAllByProjectID([project.ID]);
            if (team.Count == 0)
                return AnyDTO<WorkProject_FileCatalog>.Error("项目成员不存在", "");

            // Name, ParentID and Template_File are not copied, so an edit cannot rename or move a
            // catalog.
            catalog.Sort_Order = model.Sort_Order;
            catalog.Desc = model.Desc;
            catalog.IsEncryption = model.IsEncryption;
            catalog.IsVersion = model.IsVersion;
            catalog.ViewType = model.ViewType;
            catalog.ViewPermissions = model.ViewPermissions;
            catalog.EditType = model.EditType;
            catalog.EditPermissions = model.EditPermissions;
            catalog.CatalogManagersType = model.CatalogManagersType;
            catalog.CatalogManagers = model.CatalogManagers;

            RenderEBUI(catalog, model);
            wpfa.Update(catalog, false);

            // Access is rebuilt only after the update is saved, using every team member's user ID.
            BuildUAC(model.ProjectID, [.. team.Select(t => t.UserId)]);

            // 更改菜单编辑/查看权限
            return AnyDTO<WorkProject_FileCatalog>.Success("更新成功", catalog);
        }

        /// <summary>
        /// PC端目录新增，移动端目录新增
        /// </summary>
        /// <param name="model">级联属性自动填充的目录节点</param>
        public AnyDTO<WorkProject_FileCatalog> AddWorkProjectFileCatalog(WorkProject_FileCatalog model)
        {
            // Creates a catalog under an existing parent, and optionally creates the subtree of a
            // template beneath it. The permission lists are normalized exactly as in
            // UpdateWorkProjectFileCatalog.
            model.EditPermissions ??= "";
            if (model.EditType == 0)
                model.EditPermissions = "";
            else if (!model.EditPermissions.Split(',').Contains(model.UpdateId))
                model.EditPermissions = model.EditPermissions + "," + model.UpdateId;

            model.ViewPermissions ??= "";
            if (model.ViewType == 0)
                model.ViewPermissions = "";
            else if (!model.ViewPermissions.Split(',').Contains(model.UpdateId))
                model.ViewPermissions = model.ViewPermissions + "," + model.UpdateId;

            model.CatalogManagers ??= "";
            if (model.CatalogManagersType == 0)
                model.CatalogManagers = "";
            else if (!model.CatalogManagers.Contains(model.UpdateId))
                model.CatalogManagers = model.CatalogManagers + "," + model.UpdateId;


            var wpfa = new WorkProjectFileCatalogAccess(DBFactory.KernelFactory.Value.Context);
            var wpfta = new WorkProjectFileCatalogTemplateAccess(DBFactory.KernelFactory.Value.Context);
            var wpa = new WorkProjectAccess(DBFactory.KernelFactory.Value.Context);
            var wptua = new WorkProjectTeamUserAccess(DBFactory.KernelFactory.Value.Context);
            // The name is checked first, then the sibling-name check runs with the given ParentID,
            // and only after that is a blank ParentID rejected.
            if (!IsValidCatalogName(model.Name))
                return AnyDTO<WorkProject_FileCatalog>.Error("目录名称不合法", "");
            if (wpfa.SingleCatalogByName(model.ParentID, model.Name) != null)
                return AnyDTO<WorkProject_FileCatalog>.Error("同一目录下不允许同名目录存在", "");
            if (string.IsNullOrWhiteSpace(model.ParentID)) return AnyDTO<WorkProject_FileCatalog>.Error("目录参数错误", "");
            var parentCat = wpfa.Single(model.ParentID);
            if (parentCat == null)
                return AnyDTO<WorkProject_FileCatalog>.Error("目录记录不存在", "");

            // The project is taken from the parent catalog rather than from the model, and a
            // project without team members is refused.
            if (string.IsNullOrEmpty(parentCat.ProjectID))
                return AnyDTO<WorkProject_FileCatalog>.Error("项目参数错误", "");
            var proj = wpa.Single(parentCat.ProjectID);
            if (proj == null)
                return AnyDTO<WorkProject_FileCatalog>.Error("项目记录不存在", "");
            var team = wptua.GetAllByProjectID([proj.ID]);
            if (team.Count == 0)
                return AnyDTO<WorkProject_FileCatalog>.Error("项目成员不存在", "");

            // Template item names are all validated before the first insert, so a bad template
            // name means nothing is written.
            if (!string.IsNullOrWhiteSpace(model.TemplateId))
            {
                var tpl = wpfta.Single(model.TemplateId);
                if (tpl?.Items != null && tpl.Items.Any(t => !IsValidCatalogName(t.Name)))
                    return AnyDTO<WorkProject_FileCatalog>.Error("模板目录名称不合法", "");
            }

            // 添加自己目录

            model.Template_File = Path.Combine(parentCat.Template_File, model.Name);
            // Template_File extends the parent's path by the new name; for example, parent "A/B"
            // and name "C" give "A/B/C" with the platform separator.
            wpfa.Insert(model, false);

            if (!string.IsNullOrWhiteSpace(model.TemplateId))
            {
                List<WorkProject_FileCatalog> result = [];
                var template = wpfta.Single(model.TemplateId);
                if (template != null)
                {
                    var items = template.Items;
                    // Template items with a blank ParentID are the top level and are sorted by
                    // Sort and then Name. A template with no top-level items adds nothing below
                    // the new catalog.
                    var children = items.Where(t => string.IsNullOrWhiteSpace(t.ParentID)).OrderBy(t => t.Sort).ThenBy(t => t.Name).ToList();
                    if (children != null && children.Count > 0)
                    {
                        // The recursion fills result in pre-order, so each parent precedes its
                        // children and is inserted before them in the loop below.
                        AddTemplateCatalog(result, items, model, children);
                    }
                }

                // Each generated catalog passes through both Render helpers with the new catalog
                // as source, then is inserted one by one.
                foreach (var r in result)
                {
                    RenderEBII(r, model); // 相关属性
                    RenderEBUI(r, model); // 用户信息
                    wpfa.Insert(r, false);
                }
            }

            // Access is rebuilt once, after the new catalog and any template catalogs are saved.
            BuildUAC(proj.ID, [.. team.Select(t => t.UserId)]);
            return AnyDTO<WorkProject_FileCatalog>.Success("新增成功", model);
        }

        /// <summary>
        /// Accepts a name only if it can serve as a single path segment: not null, not "." or "..",
        /// with no characters that are invalid in file names, no separator and not rooted.
        /// </summary>
        private static bool IsValidCatalogName(string name)
        {
            if (name == null) return false;
            if (name == "." || name == "..") return false;
            if (name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0) return false;
            // Both separators are rejected explicitly, because the platform's invalid-character
            // set differs between operating systems, for example whether it includes the
            // backslash.
            if (name.IndexOf('/') >= 0 || name.IndexOf('\\') >= 0) return false;
            return !Path.IsPathRooted(name);
        }

        /// <summary>
        /// Deletes one empty, non-root catalog and refreshes access for its project. It refuses
        /// when the catalog is a project's root catalog, does not exist, has subcatalogs or
        /// contains files.
        /// </summary>
        public AnyDTO DeleteWorkProjectFileCatalog(string id)
        {
            if (string.IsNullOrEmpty(id)) return AnyDTO.Error("缺少目录标识");

            var wpa = new WorkProjectAccess(DBFactory.KernelFactory.Value.Context);
            // Any project that uses this ID as its FileCategoryId blocks the delete, because
            // removing it would leave that project without a root.
            if (wpa.GetAllByFileCategoryId([id]).Count > 0) return AnyDTO.Error("项目根目录不允许删除");

            var wpfca = new WorkProjectFileCatalogAccess(DBFactory.KernelFactory.Value.Context);
            var wpfa = new WorkProjectFileAccess(DBFactory.KernelFactory.Value.Context);
            var parentCat = wpfca.Single(id);
            if (parentCat == null)
                return AnyDTO.Error("未找到当前目录");
            // GetTopCatalogs with 1 is used here only to test for subcatalogs; one result is
            // enough to refuse.
            var tops = wpfca.GetTopCatalogs(id, 1);
            if (tops.Count > 0) return AnyDTO.Error("不允许删除包含子目录的文件目录");

            var hasFiles = wpfa.HasWorkProjectFileOfCatId(id);
            if (hasFiles) return AnyDTO.Error("不允许删除包含文件的文件目录");

            // The delete happens before the team lookup, so a project with no team still loses the
            // catalog but gets no access rebuild.
            wpfca.Delete(id, false);

            var wptua = new WorkProjectTeamUserAccess(DBFactory.KernelFactory.Value.Context);
            var team = wptua.GetAllByProjectID([parentCat.ProjectID]);
            if (team.Count > 0)
            {
                BuildUAC(parentCat.ProjectID, [.. team.Select(t => t.UserId)]);
            }

            return AnyDTO.Success("删除成功", null);
        }

        /// <summary>
        /// Deletes the files and catalogs returned by UACHelper.FindNodeChildren for id. It then
        /// rebuilds access once for each distinct project those catalogs belong to that still has
        /// team members.
        /// </summary>
        public AnyDTO ClearWorkProjectFileCatalog(string id)
        {
            if (string.IsNullOrWhiteSpace(id)) return AnyDTO.Error("参数错误");

            var wpfca = new WorkProjectFileCatalogAccess(DBFactory.KernelFactory.Value.Context);
            var wpfa = new WorkProjectFileAccess(DBFactory.KernelFactory.Value.Context);

            var allCats = wpfca.GetAll();
            // Every catalog in the database is loaded so the helper can walk the hierarchy in
            // memory; an empty result gives an error and nothing is deleted.
            var children = UACHelper.FindNodeChildren(allCats, id, true);
            if (children == null || children.Count <= 0)
                return AnyDTO.Error("无可清空的目录");
            bool allEmpty = true;
            var projectIDs = new List<string>();
            foreach (var c in children)
            {
                if (!string.IsNullOrEmpty(c.ProjectID))
                    projectIDs.Add(c.ProjectID);

                // Files are looked up and deleted one catalog at a time, before any catalog itself
                // is removed.
                var files = wpfa.GetAllByCat([c.ID]);
                foreach (var f in files)
                {
                    wpfa.Delete(f, false);
                }
            }
            if (!allEmpty) return AnyDTO.Error("文件目录包含文件，不允许清空");

            foreach (var c in children) wpfca.Delete(c, false);

            // Duplicate project IDs are removed so that each project's access is rebuilt only
            // once, however many of its catalogs were cleared.
            projectIDs = [.. projectIDs.Distinct()];
            var wptua = new WorkProjectTeamUserAccess(DBFactory.KernelFactory.Value.Context);
            foreach (var p in projectIDs)
            {
                var team = wptua.GetAllByProjectID([p]);
                if (team.Count > 0)
                {
                    BuildUAC(p, [.. team.Select(t => t.UserId)]);
                }
            }

            return AnyDTO.Success("操作成功", null);
        }

        public List<WorkProject_FileCatalog> GetAllWorkProjectFileCatalogByIds(string[] ids)
        {
            // A null or empty array returns a new empty list without querying.
            if (ids == null || ids.Length == 0) return new List<WorkProject_FileCatalog>();
            WorkProjectFileCatalogAccess wpfc = new(DBFactory.KernelFactory.Value.Context);
            return wpfc.GetCatalogList(ids);
        }


        /// <summary>
        /// 文件库模板保存模式偏特殊，保存后基本不会修改
        /// </summary>
        /// <param name="result">递归返回的目录</param>
        /// <param name="items">模板所有节点</param>
        /// <param name="children">当前top的所有节点</param>
        private void AddTemplateCatalog(List<WorkProject_FileCatalog> result, List<WorkProject_FileCatalogTemplateItem> items, WorkProject_FileCatalog entity, List<WorkProject_FileCatalogTemplateItem> children)
        {
            // Turns template items into catalog rows under entity, recursing depth-first. Each new
            // row gets a fresh GUID, the parent's ID and project, a path extended by the item
            // name, and fixed default view, edit and manager settings with empty permission lists.
            foreach (var child in children)
            {
                WorkProject_FileCatalog w = new()
                {
                    ProjectID = entity.ProjectID,
                    ID = Guid.NewGuid().ToString(),
                    ParentID = entity.ID,
                    Name = child.Name,
                    Template_File = Path.Combine(entity.Template_File, child.Name),

                    Sort_Order = child.Sort,
                    IsVersion = child.IsVersion,
                    IsEncryption = child.IsEncryption,
                    ViewType = (int)EBView.Every,
                    ViewPermissions = "",
                    EditType = (int)EBEdit.Owner,
                    EditPermissions = "",
                    CatalogManagersType = (int)EBManageEdit.Administrator,
                    CatalogManagers = ""
                };
                result.Add(w);
                // Deeper items are matched on the template item's ID, but the new row's parent is
                // the generated GUID, so the template's own IDs never reach the catalog table.
                // Unlike the top level, these children keep template order and are not sorted.
                var childrenID = items.Where(t => t.ParentID == child.ID).ToList();
                if (childrenID != null && childrenID.Count > 0)
                {
                    // Passing w as the new entity carries its ID, project and path down, so each
                    // nested item's path builds on its parent's.
                    AddTemplateCatalog(result, items, w, childrenID);
                }
            }
        }
        // 获取文档路径
        public List<string> GetParentCategoryID(string userId, string projectId, string catalogId)
        {

            // Returns the chain of parent catalog IDs for catalogId within the first tree the
            // access provider builds for userId and projectId.
            var wpfs = new WorkProjectFileSettingAccess(DBFactory.KernelFactory.Value.Context);
            var wpa = new WorkProjectAccess(DBFactory.KernelFactory.Value.Context);
            var wptua = new WorkProjectTeamUserAccess(DBFactory.KernelFactory.Value.Context);
            var wpfa = new WorkProjectFileAccess(DBFactory.KernelFactory.Value.Context);
            var wpfca = new WorkProjectFileCatalogAccess(DBFactory.KernelFactory.Value.Context);
            UACProvider up = new(UACCacher.Instance, wpfs, wpa, wptua, wpfa, wpfca, userId, [projectId]);
            // Only the first tree is used, so projectId should select the project that holds
            // catalogId; without a tree the result is an empty list.
            var tree = up.TraverseCatalog(5)?.FirstOrDefault();
            if (tree == null) return [];
            return TreeNode.GetParentCatalogID(catalogId, tree);
        }
        #endregion

    }
}
