/*
 * Serves the ajax endpoints for project document control: the file-storage setting, catalog
 * templates, catalog trees, project files with their versions and approval flow, and the replay of
 * pending backup tasks. Most file endpoints follow one order: read the session user, load the file
 * record, build the project's catalog tree for that user with TraverseProject(..., "0"), find the
 * file's catalog node, check it with UACHelper, fill the model's base fields with
 * RenderInputBaseModel, call the service, then push topic messages when the result succeeds.
 * Physical paths are the setting's StorageDir or TempDir, joined to the application base directory
 * when relative, plus the relative SavePath kept on each file record. The backup entry point reads
 * queued tasks and hands each one by its Type to a private helper, and every helper writes the
 * task's status back. ToTarget maps a stored relative path to the matching path under the backup
 * root.
 */
using DrabeNex.DccService.Framework.AI.TemplateBuilder;
using DrabeNex.DccService.Framework.Contracts;
using DrabeNex.DccService.Framework.Contracts.Authorization;
using DrabeNex.DccService.Framework.Core.DBAccess.Entities;
using DrabeNex.DccService.Framework.Kernel.CSharpCore;
using DrabeNex.DccService.KernelModules.Project.Admin.Models;
using DrabeNex.DccService.KernelModules.Project.Core;
using DrabeNex.DccService.KernelModules.Project.Core.DBAccess.Entities;
using DrabeNex.DccService.KernelModules.Project.Core.Service;
using DrabeNex.DccService.KernelModules.Project.Core.Service.UACLite;
using DrabeNex.DccService.KernelModules.Project.Core.Services;
using DrabeNex.DccService.KernelModules.Project.Models;
using System.IO.Compression;
using Microsoft.Extensions.DependencyInjection;
using MiniExcelLibs;
using DrabeNex.DccCore.Logs;
using DrabeNex.DccCore.Utility;
using DrabeNex.DccService.Framework.Connector.DBLite;
using ZalvaRia.OV.Framework.Generatoers;
using DrabeNex.DccService.Framework.Kernel;

namespace DrabeNex.DccService.KernelModules.Project.Admin
{
    /// <summary>
    /// Each public method returns an AjaxResult. Every public method except WorkProjectFileBack and
    /// HistoryFileBackSync carries the same SELBETROAuthorize attribute listing the User, Admin and
    /// SupperAdmin types. Service instances are resolved per call through ServiceFinder, and the
    /// module keeps no state of its own between calls.
    /// </summary>
    [MADescription]
    public class WorkProjectFileModule : BaseKernelModule
    {
        /// <summary>
        /// Registers the module with the base class under a fixed display name and key. No other
        /// setup happens here.
        /// </summary>
        public WorkProjectFileModule() : base("简技文控", "rfdcc")
        {
        }

        [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
        public AjaxResult WorkProjectFileSettingIndex()
        {
            // Returns the single setting record as the service gives it. If no record exists yet
            // the result is wrapped as it is, so the client has to handle an empty payload.
            var data = Kernel.ServiceFinder.GetService<WorkProjectFileService>().SingleSetting();
            return AjaxResult.Success(data);
        }

        [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
        public AjaxResult WorkProjectFileSettingSave(WorkProject_FileSetting model)
        {
            // Both directories are required because upload, download, export and backup all build
            // physical paths from them. A relative value is not resolved here; each caller
            // resolves it against the application base directory when it is used.
            if (string.IsNullOrEmpty(model.TempDir))
            {
                return AjaxResult.Error("缺少临时目录", 500);
            }

            if (string.IsNullOrEmpty(model.StorageDir))
            {
                return AjaxResult.Error("缺少存储目录", 500);
            }

            // Called on every model just before it reaches a service in this module. New save
            // paths should keep the same order so the base-model fields are filled before
            // persisting.
            RenderInputBaseModel(model, true);
            var data = Kernel.ServiceFinder.GetService<WorkProjectFileService>().SaveSetting(model);
            return AjaxResult.ByDto(data);
        }

        [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
        public AjaxResult WorkProjectFileCategoryTemplateIndex(string kw, int? status, int? pageIndex, int? pageSize)
        {
            // The nullable page arguments go into a pager that the service fills with totals.
            // Results collects the rows projected below.
            var model = new CommonIndexModel(pageIndex, pageSize);
            var list = ServiceFinder.GetService<CatalogService>()
                .GetPageCatalogTemplate(model.Pager, kw?.Trim(), status);
            // A null or empty page leaves Results empty, and the pager still reports what the
            // service set.
            if (list != null && list.Count > 0)
            {
                foreach (var item in list)
                {
                    // Only five fields are sent, and AddTime becomes 24-hour "yyyy-MM-dd HH:mm:ss"
                    // text so the client needs no date handling.
                    model.Results.Add(new
                    {
                        ID = item.ID,
                        Name = item.Name,
                        Status = item.Status,
                        AddName = item.AddName,
                        AddTime = item.AddTime.ToString("yyyy-MM-dd HH:mm:ss")
                    });
                }
            }

            return AjaxResult.Success(model);
        }

        [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
        public AjaxResult WorkProjectFileCategoryTemplateDetail(string id)
        {
            var data = ServiceFinder.GetService<CatalogService>().SingleCatalogTemplate(id);
            // An unknown or empty id returns a blank template instead of an error, so the same
            // form serves both create and edit.
            return AjaxResult.Success(data ?? new WorkProject_FileCatalogTemplate());
        }

        [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
        public AjaxResult WorkProjectFileCategoryTemplateSave(WorkProject_FileCatalogTemplate model)
        {
            if (string.IsNullOrEmpty(model.Name))
            {
                return AjaxResult.Error("模版名称必填", 500);
            }

            // Uniqueness is checked against the trimmed name. A match with the same ID is the
            // record being edited, so keeping one's own name passes, while taking another
            // template's name fails.
            var nameData = ServiceFinder.GetService<CatalogService>().SingleCatalogTemplateByName(model.Name.Trim());
            if (nameData != null && nameData.ID != model.ID)
            {
                return AjaxResult.Error("模版名称重复", 500);
            }

            // Trimming after the lookup stores the same form that was checked. Items defaults to
            // an empty list so the item endpoints can add to it without a null check.
            model.Name = model.Name.Trim();
            model.Items ??= [];

            // A non-empty ID selects update and an empty one selects insert. No ID is assigned
            // here before AddCatalogTemplate, unlike WorkProjectFileCategorySave, which creates a
            // Guid itself.
            if (!string.IsNullOrEmpty(model.ID))
            {
                RenderInputBaseModel(model, true);
                ServiceFinder.GetService<CatalogService>().UpdateCatalogTemplate(model);
            }
            else
            {
                RenderInputBaseModel(model, true);
                ServiceFinder.GetService<CatalogService>().AddCatalogTemplate(model);
            }

            return AjaxResult.Success("保存成功!");
        }

        [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
        public AjaxResult WorkProjectFileCategoryTemplateDelete(string ids)
        {
            if (string.IsNullOrWhiteSpace(ids))
            {
                return AjaxResult.Error("参数错误", 500);
            }

            // The comma list is passed on exactly as split, with no trimming and no removal of
            // empty entries, so "a,,b" sends an empty ID in the middle.
            var idsa = ids.Split(',').ToArray();
            ServiceFinder.GetService<CatalogService>().DeleteCatalogTemplateDelete(idsa);
            return AjaxResult.Success();
        }

        [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
        public AjaxResult WorkProjectFileCategoryTemplateItemIndex(string id)
        {
            // Template items are stored as a flat list linked by ParentID. They are ordered by
            // Sort before conversion, so siblings keep that order when BuildTree nests them. An
            // unknown id falls back to a new template object.
            var list = (ServiceFinder.GetService<CatalogService>().SingleCatalogTemplate(id) ??
                        new WorkProject_FileCatalogTemplate()).Items
                .OrderBy(t => t.Sort).ToList().Select(WorkProjectFileCategoryTemplateItemModel.ToTreeNode)
                .ToList();
            return AjaxResult.Success(WorkProjectFileCategoryTemplateItemModel.BuildTree(list));
        }


        [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
        public AjaxResult WorkProjectFileCategoryTemplateItemDetail(string id, string itemid)
        {
            // Looks the item up inside its template's Items. A blank item comes back when either
            // the template or the item is missing.
            var data = (ServiceFinder.GetService<CatalogService>().SingleCatalogTemplate(id) ??
                         new WorkProject_FileCatalogTemplate()).Items
                .FirstOrDefault(t => t.ID == itemid);
            return AjaxResult.Success(data ?? new WorkProject_FileCatalogTemplateItem());
        }

        [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
        public AjaxResult WorkProjectFileCategoryTemplateItemSave(string id, string itemid, string itempid, string Name,
            int Sort, int IsProtect, int IsVersion,
            int IsEncryption)
        {
            // Items live inside the template record, so every item change reloads the whole
            // template, edits its list in memory and saves it back with UpdateCatalogTemplate.
            if (string.IsNullOrWhiteSpace(id))
            {
                return AjaxResult.Error("请先添加模版", 500);
            }

            var model = ServiceFinder.GetService<CatalogService>().SingleCatalogTemplate(id);
            if (model == null)
            {
                return AjaxResult.Error("未找到模版记录", 500);
            }

            // Trimmed once so both sibling-name checks and the stored value use the same text.
            Name = Name.Trim();

            // An empty itemid means insert. A null parent becomes "" so root items all store "" as
            // ParentID and the duplicate check compares like with like. For example, two roots
            // named "Drawings" collide, but "Drawings" under two different parents do not.
            if (string.IsNullOrWhiteSpace(itemid))
            {
                var itempId = itempid ?? "";
                if (model.Items.Any(t => t.ParentID == itempId && t.Name == Name))
                {
                    return AjaxResult.Error("模版目录已存在", 500);
                }

                // A new item gets a fresh Guid ID. Only the name, sort and the IsVersion and
                // IsEncryption flags are taken from the request.
                model.Items.Add(new WorkProject_FileCatalogTemplateItem
                {
                    ID = Guid.NewGuid().ToString(),
                    ParentID = itempId,
                    Name = Name,
                    Sort = Sort,
                    IsVersion = IsVersion,
                    IsEncryption = IsEncryption
                });
                RenderInputBaseModel(model, true);
                ServiceFinder.GetService<CatalogService>().UpdateCatalogTemplate(model);
                return AjaxResult.Success("操作成功!");
            }

            // In the edit path the item must already exist in this template. Its ParentID is never
            // changed here, so an item cannot be moved to another parent through this endpoint.
            var item = model.Items.FirstOrDefault(t => t.ID == itemid);
            if (item == null)
            {
                return AjaxResult.Error("未找到当前修改的目录", 500);
            }

            // The sibling-name rule skips the item itself, so saving an item with its current name
            // and new flags passes.
            if (model.Items.Any(t => t.ParentID == item.ParentID && t.Name == Name && t.ID != itemid))
            {
                return AjaxResult.Error("模版目录已存在", 500);
            }

            item.Name = Name;
            item.Sort = Sort;
            item.IsVersion = IsVersion;
            item.IsEncryption = IsEncryption;

            RenderInputBaseModel(model, true);
            ServiceFinder.GetService<CatalogService>().UpdateCatalogTemplate(model);
            return AjaxResult.Success("操作成功!");
        }

        [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
        public AjaxResult WorkProjectFileCategoryTemplateItemDelete(string id, string itemid)
        {
            if (string.IsNullOrWhiteSpace(id))
            {
                return AjaxResult.Error("缺少模版标识", 500);
            }

            if (string.IsNullOrWhiteSpace(itemid))
            {
                return AjaxResult.Error("请选择需要删除的记录", 500);
            }

            var model = ServiceFinder.GetService<CatalogService>().SingleCatalogTemplate(id);
            if (model == null)
            {
                return AjaxResult.Error("未找到模版记录", 500);
            }

            // At most one item is collected. When itemid is not found nothing is removed, yet the
            // template is still saved and success is returned.
            var list = new List<WorkProject_FileCatalogTemplateItem>();
            var itemMapping = model.Items.FirstOrDefault(t => t.ID == itemid);
            if (itemMapping != null)
            {
                // Only direct children are counted. This is enough to block deleting any non-leaf,
                // because a node that has descendants always has at least one direct child.
                var count = model.Items.Count(t => t.ParentID == itemid);
                if (count > 0)
                {
                    return AjaxResult.Error("不能直接删除包含子目录的目录", 500);
                }

                list.Add(itemMapping);
            }

            foreach (var item in list)
            {
                model.Items.Remove(item);
            }

            RenderInputBaseModel(model, true);
            ServiceFinder.GetService<CatalogService>().UpdateCatalogTemplate(model);
            return AjaxResult.Success("操作成功!");
        }

        [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
        public AjaxResult WorkProjectFileCategoryTemplateItemClear(string id, string itemid)
        {
            if (string.IsNullOrWhiteSpace(id))
            {
                return AjaxResult.Error("缺少模版标识", 500);
            }

            if (string.IsNullOrWhiteSpace(itemid))
            {
                return AjaxResult.Error("请选择需要清空的记录", 500);
            }

            var model = ServiceFinder.GetService<CatalogService>().SingleCatalogTemplate(id);
            if (model == null)
            {
                return AjaxResult.Error("未找到模版记录", 500);
            }

            // The nodes returned by FindNodeChildren for itemid are the ones removed. A null or
            // empty result is reported as having nothing to clear, and the template is left
            // unsaved.
            var list = model.Items.FindNodeChildren(itemid);

            if (list == null || list.Count == 0)
            {
                return AjaxResult.Error("无可清空目录", 500);
            }

            var ids = list.Select(t => t.ID).ToList();

            // The list is rebuilt with a filter rather than removing items one by one, so every
            // matched ID drops out in a single pass over the items.
            model.Items = model.Items.Where(t => !ids.Contains(t.ID)).ToList();

            RenderInputBaseModel(model, true);
            ServiceFinder.GetService<CatalogService>().UpdateCatalogTemplate(model);
            return AjaxResult.Success("操作成功!");
        }

        [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
        public AjaxResult WorkProjectFileCategoryTemplateSelect()
        {
            // A lightweight list for selectors: only the ID and Name of each template returned by
            // GetCatalogTemplate.
            var data = ServiceFinder.GetService<CatalogService>()
                .GetCatalogTemplate().Select(t => new
                {
                    ID = t.ID,
                    Name = t.Name
                })
                .ToList();
            return AjaxResult.Success(data);
        }

        /// <summary>
        /// Serves a lazily loaded cascade of group, year, project and catalog nodes. With
        /// initProjectId and initCatalogId set and no nodeId, it returns the group list with the
        /// branch leading to that project expanded. Otherwise it returns one level, chosen by
        /// nodeId and the clicked node's posted Type.
        /// </summary>
        [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
        public AjaxResult CatalogLevelIndex(string initProjectId, string initCatalogId, string parentId, string nodeId)
        {
            List<CatalogNode> tree = [];
            // Without a session user every branch below would query on behalf of nobody, so an
            // empty tree is returned instead.
            var userId = Context.Session?.UserId;
            if (string.IsNullOrWhiteSpace(userId))
            {
                return AjaxResult.Success(tree);
            }

            // Initial-open mode needs both init IDs and no nodeId. A lazy expand request always
            // carries nodeId and skips this block even when the init IDs are still posted.
            if (!string.IsNullOrWhiteSpace(initProjectId) && !string.IsNullOrWhiteSpace(initCatalogId) &&
                string.IsNullOrWhiteSpace(nodeId))
            {
                var project = Kernel.ServiceFinder.GetService<ProjectService>().SingleWorkProject(initProjectId);
                if (project != null)
                {
                    //添加项目级联树
                    var groupTreeNode = ServiceFinder.GetService<CatalogService>().GetGroupTreeNode();
                    // The project's group is found among the top-level nodes by WorkProjectGroup,
                    // and only that group gets its year level filled in.
                    var groupTreeNodeSingle =
                        groupTreeNode.FirstOrDefault(t => t.ID == project.WorkProjectGroup);
                    if (groupTreeNodeSingle != null)
                    {
                        var yearTreeNode = ServiceFinder.GetService<CatalogService>()
                            .GetYearTreeNode(currentUserId: userId, groupId: project.WorkProjectGroup);
                        groupTreeNodeSingle.Children = yearTreeNode;

                        // When the project has no Year, its node sits directly in the list from
                        // GetYearTreeNode and is matched by FileCategoryId. Otherwise a year node,
                        // and then a project level under it, sits between the group and the
                        // project.
                        if (project.Year == null)
                        {
                            var yearTreeNodeSingle =
                                yearTreeNode.FirstOrDefault(t => t.ID == project.FileCategoryId);
                            if (yearTreeNodeSingle != null)
                            {
                                //查询项目目录树形
                                var traverseProject = ServiceFinder.GetService<CatalogService>()
                                    .TraverseProject(currentUserId: userId, projectId: initProjectId,
                                        parentId: groupTreeNodeSingle.ID);
                                // TraverseProject gets the group ID as parentId. A null tree
                                // leaves the project node unexpanded while the rest of the cascade
                                // is still returned.
                                if (traverseProject != null)
                                {
                                    // WhereParents gives the chain of catalog nodes leading to
                                    // initCatalogId. Their IDs go to ProcessNode so the returned
                                    // tree reflects the path to the catalog the client asked to
                                    // open.
                                    var initCatalogParentIds = traverseProject.WhereParents(initCatalogId)
                                        .Select(t => t.ID)
                                        .ToList();
                                    CatalogNode.ProcessNode([traverseProject], initCatalogParentIds);
                                    // Only the children of the project root are attached, because
                                    // the matched node already stands for the project itself.
                                    yearTreeNodeSingle.Children = traverseProject.Children;
                                }
                            }
                        }
                        else
                        {
                            // Year nodes have IDs of the form "{group}-{year}", the same format
                            // that case 3 below and WorkProjectFileIndex split again at the last
                            // hyphen.
                            var yearTreeNodeSingle =
                                yearTreeNode.FirstOrDefault(t => t.ID == $"{project.WorkProjectGroup}-{project.Year}");
                            if (yearTreeNodeSingle != null)
                            {
                                //查询项目级联树
                                var projectTreeNode = ServiceFinder.GetService<CatalogService>()
                                    .GetProjectTreeNode(currentUserId: userId, groupId: project.WorkProjectGroup,
                                        year: project.Year.Value);
                                // The project level is fetched for that group and year and hung
                                // under the year node before the project's catalog tree is
                                // attached one level deeper.
                                yearTreeNodeSingle.Children = projectTreeNode;

                                var projectTreeNodeSingle =
                                    projectTreeNode.FirstOrDefault(t => t.ID == project.FileCategoryId);
                                if (projectTreeNodeSingle != null)
                                {
                                    //查询项目目录树形
                                    var traverseProject = ServiceFinder.GetService<CatalogService>()
                                        .TraverseProject(currentUserId: userId, projectId: initProjectId,
                                            parentId: groupTreeNodeSingle.ID);
                                    if (traverseProject != null)
                                    {
                                        var initCatalogParentIds = traverseProject.WhereParents(initCatalogId)
                                            .Select(t => t.ID).ToList();
                                        CatalogNode.ProcessNode([traverseProject], initCatalogParentIds);
                                        projectTreeNodeSingle.Children = traverseProject.Children;
                                    }
                                }
                            }
                        }
                    }

                    // The whole group list is returned even when a match along the way failed. In
                    // that case the branch simply stops expanding at the missing level.
                    tree = groupTreeNode;
                    return AjaxResult.Success(tree.GetShort());
                }
            }

            // No nodeId and no initial-open request means the first level: the top-level group
            // nodes only.
            if (string.IsNullOrWhiteSpace(nodeId))
            {
                tree = ServiceFinder.GetService<CatalogService>().GetGroupTreeNode();
                return AjaxResult.Success(tree.GetShort());
            }

            // The clicked node's record is posted as form keys named recordData[...]. Type selects
            // the level to load, and ProjectID is needed only for catalog nodes.
            var type = Context.TryGetValue<int>("recordData[Type]");
            var projectId = Context.TryGetValue<string>("recordData[ProjectID]");
            switch (type)
            {
                // Type 0 is a catalog inside a project. The project tree is rebuilt, the clicked
                // node found by nodeId, and only its direct children are returned. Any Type other
                // than 0, 2 or 3 leaves the tree empty.
                case 0:
                {
                    if (string.IsNullOrWhiteSpace(parentId) || string.IsNullOrWhiteSpace(projectId))
                    {
                        break;
                    }

                    var node = ServiceFinder.GetService<CatalogService>()
                        .TraverseProject(userId, projectId, parentId)
                        ?.Single(nodeId);
                    if (node == null)
                    {
                        break;
                    }

                    // The grandchildren are cleared so the response holds exactly one level.
                    // Deeper levels are fetched when the client expands those nodes.
                    node.Children.ForEach(t => t.Children.Clear());
                    tree = node.Children;

                    break;
                }
                // Type 2 is a group node, so nodeId is the group ID and its years are returned.
                case 2:
                {
                    tree = ServiceFinder.GetService<CatalogService>()
                        .GetYearTreeNode(userId, nodeId);
                    break;
                }
                case 3:
                {
                    // Type 3 is a year node with an ID like "G-N". Only the text after the last
                    // hyphen is parsed as the year, so group IDs that contain hyphens, such as
                    // Guids, stay intact. parentId supplies the group.
                    if (!string.IsNullOrWhiteSpace(parentId) &&
                        int.TryParse(nodeId.Split("-").Last(), out var year))
                    {
                        tree = ServiceFinder.GetService<CatalogService>()
                            .GetProjectTreeNode(userId, parentId, year);
                    }

                    break;
                }
            }

            // The chosen level is passed through GetShort before returning, and the initial-open
            // branch does the same.
            return AjaxResult.Success(tree.GetShort());
        }

        [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
        public AjaxResult CatalogIndex(string projectID)
        {
            var userId = Context.Session?.UserId;
            var data = Kernel.ServiceFinder.GetService<CatalogService>().CategoryIndex(userId, projectID);
            return AjaxResult.Success(data);
        }

        [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
        public AjaxResult CatalogStepIndex(string projectID, int step, int total)
        {
            // The session user may be null here and is passed on unchanged, so CategoryIndex
            // decides what an anonymous call sees.
            var userId = Context.Session?.UserId;
            // The whole catalog index is serialised to JSON so it can be cut into text fragments
            // that fit separate requests.
            var data = Kernel.ServiceFinder.GetService<CatalogService>().CategoryIndex(userId, projectID).ToJson();
            var list = new List<string>();
            var length = data.Length;
            // Splits the text into total nearly equal pieces. For 10 characters and total 3, the
            // fragment size is ceil(3.33) = 4, giving pieces of 4, 4 and 2 characters.
            var fragmentSize = (int)Math.Ceiling(length / (total * 1.0));
            // Fragments are recomputed from fresh data on every call, so the pieces only join back
            // into valid JSON if nothing changes while the client fetches steps 0 to total-1.
            for (int i = 0; i < total; i++)
            {
                var start = i * fragmentSize;
                var size = Math.Min(fragmentSize, length - start);
                // Once a start passes the end the slot is "". For example, 5 characters with total
                // 4 gives size 2, with pieces 2, 2 and 1 and then an empty fourth piece.
                if (start < length)
                {
                    list.Add(data.Substring(start, size));
                }
                else
                {
                    list.Add("");
                }
            }

            // step must lie in 0..total-1. Only the requested piece is returned, even though all
            // pieces were computed.
            return AjaxResult.Success(list[step]);
        }

        [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
        public AjaxResult WorkProjectFileCategoryDetail(string id)
        {
            // A missing catalog yields a blank record instead of an error so the edit form can
            // open empty.
            var model = ServiceFinder.GetService<CatalogService>().SingleWorkProjectFileCatalog(id) ??
                        new WorkProject_FileCatalog();
            // A catalog with a ProjectID and no ParentID is the project's root, so its display
            // name is replaced by the project's current name. The change is only in the response
            // and is not saved.
            if (!string.IsNullOrWhiteSpace(model.ProjectID) && string.IsNullOrWhiteSpace(model.ParentID))
            {
                var project = ServiceFinder.GetService<ProjectService>().SingleWorkProject(model.ProjectID);
                if (project != null)
                {
                    model.Name = project.Name;
                }
            }

            return AjaxResult.Success(model);
        }

        [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
        public AjaxResult WorkProjectFileCategorySave(WorkProject_FileCatalog model)
        {
            if (string.IsNullOrEmpty(model.Name))
            {
                return AjaxResult.Error("目录名称不能为空", 500);
            }

            // Trimmed after the empty check. A name made only of spaces passes that check and is
            // stored as "".
            model.Name = model.Name.Trim();

            // A non-empty ID means edit. New catalogs get their Guid here, before the base fields
            // are filled in, so the service receives a complete key.
            if (!string.IsNullOrEmpty(model.ID))
            {
                RenderInputBaseModel(model, true);
                return AjaxResult.ByDto(ServiceFinder.GetService<CatalogService>().UpdateWorkProjectFileCatalog(model));
            }

            model.ID = Guid.NewGuid().ToString();
            RenderInputBaseModel(model, true);
            return AjaxResult.ByDto(ServiceFinder.GetService<CatalogService>().AddWorkProjectFileCatalog(model));
        }

        [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
        public AjaxResult WorkProjectFileCategoryDelete(string id)
        {
            return AjaxResult.ByDto(
                ServiceFinder.GetService<CatalogService>().DeleteWorkProjectFileCatalog(id));
        }

        [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
        public AjaxResult WorkProjectFileCategoryClear(string id)
        {
            return AjaxResult.ByDto(
                ServiceFinder.GetService<CatalogService>().ClearWorkProjectFileCatalog(id));
        }

        [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
        public AjaxResult GetCatalogRoute(string projectId, string catalogId)
        {
            var userId = Context.Session?.UserId;
            // All three values are required, because the route is looked up inside the given
            // project's tree as seen by this user.
            if (string.IsNullOrWhiteSpace(userId) || string.IsNullOrWhiteSpace(projectId) ||
                string.IsNullOrWhiteSpace(catalogId))
            {
                return AjaxResult.Error("参数错误", 500);
            }

            var data = ServiceFinder.GetService<CatalogService>()
                .GetParentCategoryID(userId: userId, projectId: projectId,
                    catalogId: catalogId);
            return AjaxResult.Success(data);
        }

        [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
        public AjaxResult WorkProjectFileStatistics()
        {
            var data =
                ServiceFinder.GetService<WorkProjectFileService>().FileStatisticsIndex(Context.Session?.UserId);
            return AjaxResult.ByDto(data);
        }

        [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
        public AjaxResult WorkProjectFilePublishIndex(int? pageIndex, int? pageSize, string kw)
        {
            var model = new CommonIndexModel(pageIndex, pageSize);
            // The service receives the pager and fills both the page rows and the paging totals
            // for the current user's publish list.
            model.Results = ServiceFinder.GetService<WorkProjectFileService>()
                .FilePublishIndex(model.Pager, Context.Session?.UserId, kw?.Trim());
            return AjaxResult.Success(model);
        }

        [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
        public AjaxResult WorkProjectFileEditIndex(int? pageIndex, int? pageSize, string kw)
        {
            var model = new CommonIndexModel(pageIndex, pageSize);
            model.Results = ServiceFinder.GetService<WorkProjectFileService>()
                .FileEditIndex(model.Pager, Context.Session?.UserId, kw?.Trim());
            return AjaxResult.Success(model);
        }

        [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
        public AjaxResult WorkProjectFileIndex(int? catType, string projectId, string cat, string kw,
            int? catFilter,
            int? timeFilter, DateTime? startDate, DateTime? endDate, int? pageIndex, int? pageSize)
        {
            // Called without a session user, this returns an empty page instead of an error.
            var model = new CommonIndexModel(pageIndex, pageSize);
            var userId = Context.Session?.UserId;
            if (string.IsNullOrWhiteSpace(userId))
            {
                return AjaxResult.Success(model);
            }

            // Any search input (category filter, keyword or time filter) switches to a flat
            // search, whatever level catType names. Without one, the request browses one level of
            // the cascade.
            if (catFilter != null || !string.IsNullOrWhiteSpace(kw) || timeFilter != null)
            {
                model.Results = Kernel.ServiceFinder.GetService<WorkProjectFileService>().FileSearchIndex(
                    model.Pager,
                    userId, catType, projectId,
                    cat, catFilter, kw?.Trim(),
                    timeFilter,
                    startDate, endDate);
                return AjaxResult.Success(model);
            }

            // No catType is the top level: the group nodes. GetExtensionType(0, "") always returns
            // its folder key, so every level entry gets the same icon key.
            if (catType == null)
            {
                var groupTreeNode = ServiceFinder.GetService<CatalogService>().GetGroupTreeNode();
                model.Results = groupTreeNode.Select(item => (object)new
                {
                    Type = item.Type,
                    ID = item.ID,
                    Name = item.Name,
                    CanAccess = item.CanAccess,
                    ExtensionType = GetExtensionType(0, ""),
                }).ToList();
                return AjaxResult.Success(model);
            }

            switch (catType)
            {
                // catType 2 means cat holds a group ID, and the year nodes under it are listed.
                case 2:
                {
                    var yearTreeNode = ServiceFinder.GetService<CatalogService>()
                        .GetYearTreeNode(userId, cat);
                    model.Results = yearTreeNode.Select(item => (object)new
                    {
                        Type = item.Type,
                        ID = item.ID,
                        Name = item.Name,
                        CanAccess = item.CanAccess,
                        ExtensionType = GetExtensionType(0, ""),
                    }).ToList();
                    break;
                }
                case 3:
                {
                    // catType 3 means cat is a year node ID like "G-N". The part before the last
                    // hyphen is the group and the part after is the year. Without a hyphen or a
                    // numeric suffix, Results stays empty.
                    var index = cat.LastIndexOf('-');
                    if (index != -1 &&
                        int.TryParse(cat.Substring(index + 1, cat.Length - index - 1), out var year))
                    {
                        var projectTreeNode = ServiceFinder.GetService<CatalogService>()
                            .GetProjectTreeNode(userId, cat.Substring(0, index), year);
                        model.Results = projectTreeNode.Select(item => (object)new
                        {
                            Type = item.Type,
                            ID = item.ID,
                            Name = item.Name,
                            CanAccess = item.CanAccess,
                            ExtensionType = GetExtensionType(0, ""),
                        }).ToList();
                    }

                    break;
                }
                // Any other catType, including 0 and 1, lists the contents of catalog cat in the
                // project through FileIndex, which is paged by the service.
                default:
                {
                    var files = ServiceFinder.GetService<WorkProjectFileService>()
                        .FileIndex(model.Pager, userId, projectId, cat);
                    // Rows are sorted by their Type and Name members, read dynamically, so a row
                    // without those members fails at run time. The sort only reorders the page the
                    // service already chose.
                    model.Results = files
                        .OrderBy(t => ((dynamic)t).Type).ThenBy(t => ((dynamic)t).Name).ToList();
                    break;
                }
            }

            return AjaxResult.Success(model);
        }


        [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
        public AjaxResult WorkProjectFileProperty(string id)
        {
            // An empty string stands in for a missing session, so the tree below is built for no
            // user, and a null tree becomes a permission error.
            var userId = Context.Session?.UserId ?? "";
            var fileData = ServiceFinder.GetService<WorkProjectFileService>().SingleWorkProjectFile(id);
            if (fileData == null)
            {
                return AjaxResult.Error("未找到文件记录", 500);
            }

            var teamData =
                ServiceFinder.GetService<ProjectService>()
                    .GetWorkProjectTeamUsers(fileData.ProjectID);

            // Passing "0" as parentId builds the full catalog tree of the file's project for this
            // user. The same call is used by every file endpoint that follows.
            var pathTree = ServiceFinder.GetService<CatalogService>()
                .TraverseProject(userId, fileData.ProjectID, "0");
            if (pathTree == null)
            {
                return AjaxResult.Error("文件权限获取失败", 500);
            }

            // WhereParents returns the chain from the project root to the file's catalog, with
            // that catalog last. An empty chain means the catalog is not visible in this user's
            // tree.
            var pathCache = pathTree.WhereParents(fileData.CatID);
            if (pathCache.Count == 0)
            {
                return AjaxResult.Error("文件权限目录获取失败", 500);
            }

            // Logs are shown newest first.
            var logDatas = ServiceFinder.GetService<WorkProjectFileService>()
                .WorkProjectFileLogs([id]).OrderByDescending(t => t.AddTime).ToList();

            // When the file has neither permission list, it inherits both from its own catalog
            // (the last node in the chain). The change only affects this response; fileData is not
            // saved.
            if (string.IsNullOrWhiteSpace(fileData.EditPermissions) &&
                string.IsNullOrWhiteSpace(fileData.ViewPermissions))
            {
                var catData = pathCache.Last();
                fileData.EditPermissions = catData.EditPermissions;
                fileData.ViewPermissions = catData.ViewPermissions;
            }

            // VersionMessage pads the minor number to two digits, so BigVersion 1 with Version 3
            // shows as "1.03". The permission fields turn stored user IDs into team member names,
            // and IDs that are not in the team are dropped.
            var returnData = new
            {
                Title = fileData.Title,
                Ext = fileData.Ext,
                Length = fileData.Length,
                MimeType = fileData.MimeType,
                CheckMD5 = fileData.CheckMD5,
                Version = fileData.Version,
                BigVersion = fileData.BigVersion,
                VersionMessage = $"{fileData.BigVersion}.{fileData.Version:D2}",
                Keywords = fileData.Keywords,
                Description = fileData.Description,
                AddName = fileData.AddName,
                AddTime = fileData.AddTime.ToString("yyyy-MM-dd HH:mm:ss"),
                UpdateName = fileData.UpdateName,
                UpdateTime = fileData.UpdateTime?.ToString("yyyy-MM-dd HH:mm:ss") ?? "",
                CatName = string.Join("/", pathCache.Select(t => t.Name)),
                ViewPermissions = string.Join(',', teamData.Where(t => fileData.ViewPermissions.Split(',').Contains(t.UserId))
                    .Select(t => t.Name)),
                EditPermissions = string.Join(',', teamData.Where(t => fileData.EditPermissions.Split(',').Contains(t.UserId))
                    .Select(t => t.Name)),
                ProjectName = pathTree.Name,
                projectMembers = string.Join(',', teamData.Select(t => t.Name)),
                projectManage = teamData.FirstOrDefault(t => t.IsManager)?.Name ?? "",
                ProjectChecks = string.Join(',', teamData.Where(t => t.IsChecker).Select(t => t.Name)),
                ProjectAuditors = string.Join(',', teamData.Where(t => t.IsAuditor).Select(t => t.Name)),
                Logs = logDatas.Select(t => $"{t.AddName}于{t.AddTime:yyyy-MM-dd HH:mm:ss}{t.Description}").ToList()
            };

            return AjaxResult.Success(returnData);
        }


        [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
        public AjaxResult WorkProjectFileDetail(string id)
        {
            return AjaxResult.ByDto(
                ServiceFinder.GetService<WorkProjectFileService>().DetailWorkProjectFile(id));
        }

        [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
        public AjaxResult WorkProjectFileUpload(string Category, int AuthType, string Files)
        {
            // Uploading needs a user, because the user is both checked against the catalog and
            // added to the file's permission lists.
            var userId = Context.Session?.UserId;
            if (string.IsNullOrWhiteSpace(userId))
            {
                return AjaxResult.Error("参数错误：用户未登录", 500);
            }

            if (string.IsNullOrWhiteSpace(Category))
            {
                return AjaxResult.Error("参数错误：缺少文件隶属项目", 500);
            }

            // Category is the target catalog's ID. The project is taken from the catalog, never
            // from the request.
            var categoryData = ServiceFinder.GetService<CatalogService>().SingleWorkProjectFileCatalog(Category);
            if (categoryData == null)
            {
                return AjaxResult.Error("未找到文件隶属目录记录", 500);
            }

            var project = ServiceFinder.GetService<ProjectService>().Single(categoryData.ProjectID);
            if (project == null)
            {
                return AjaxResult.Error("未找到文件隶属项目记录", 500);
            }

            // The target catalog has to be reachable in the user's own tree and pass FileCanAccess
            // before any file data is read.
            var catalogNode = ServiceFinder.GetService<CatalogService>()
                .TraverseProject(userId, categoryData.ProjectID, "0")
                ?.Single(Category);
            if (catalogNode == null)
            {
                return AjaxResult.Error("文件隶属目录权限获取失败", 500);
            }

            if (!UACHelper.FileCanAccess(userId, catalogNode))
            {
                return AjaxResult.Error("您无权向当前目录添加文件，请联系项目负责人解决", 500);
            }

            if (string.IsNullOrWhiteSpace(Files))
            {
                return AjaxResult.Error("文件不能为空", 500);
            }

            // Files is a JSON array of file records describing uploads already placed in the temp
            // directory, with SavePath pointing at each one.
            List<WorkProject_File> fileInfo = JsonHelper.ToObject<List<WorkProject_File>>(Files);
            if (fileInfo == null || fileInfo.Count == 0)
            {
                return AjaxResult.Error("文件不能为空", 500);
            }

            // Duplicates inside the batch are detected on Title concatenated with Ext. Two entries
            // "report" + ".pdf" are rejected before any database lookup.
            if (fileInfo.GroupBy(o => o.Title + o.Ext).Any(g => g.Count() > 1))
            {
                return AjaxResult.Error("同目录下文件名不允许重复", 500);
            }

            var fileTitles = fileInfo.Select(t => t.Title).ToList();
            // Existing files in the catalog are fetched by title only, then matched on both title
            // and extension, so "report.pdf" may sit next to "report.dwg".
            var fileListCard = ServiceFinder.GetService<WorkProjectFileService>()
                .GetAllWorkProjectFiles(Category, fileTitles);
            if (fileListCard != null && fileListCard.Count > 0)
            {
                foreach (var file in fileInfo)
                {
                    if (fileListCard.Any(t => t.Title == file.Title && t.Ext == file.Ext))
                    {
                        return AjaxResult.Error("同目录下文件名不允许重复", 500);
                    }
                }
            }

            foreach (var file in fileInfo)
            {
                // Null lists become "" so the Split calls below cannot meet null.
                file.ViewPermissions ??= "";
                file.EditPermissions ??= "";
                // If either list restricts access, the uploader is added to both so they keep
                // access to their own upload. Trace: View "u2" and Edit "" become "u2,uX" and
                // ",uX"; the empty leading entry matches no real ID.
                if (!string.IsNullOrWhiteSpace(file.ViewPermissions) ||
                    !string.IsNullOrWhiteSpace(file.EditPermissions))
                {
                    if (!file.ViewPermissions.Split(',').Contains(userId))
                    {
                        file.ViewPermissions = file.ViewPermissions + "," + userId;
                    }

                    if (!file.EditPermissions.Split(',').Contains(userId))
                    {
                        file.EditPermissions = file.EditPermissions + "," + userId;
                    }
                }

                file.ProjectID = categoryData.ProjectID;
                file.ID = Guid.NewGuid().ToString();
                // The serial code comes from the FileSN sequence with the project code passed as
                // the ID of a throwaway EntityBase. It later names the file's storage folder.
                file.SerialCode = SNGeneratoer.Instance.Next(SNType.FileSN.ToString(), new EntityBase
                {
                    ID = project.Code
                });
                file.CatID = Category;
                file.AuthType = AuthType;
                // Each file gets its own random 32-hex-character key (Guid "N" format), which the
                // encrypted export later uses.
                file.EncryptKey = Guid.NewGuid().ToString("N");
                // A file with no version is numbered 0.01: BigVersion 0 and Version 1 display as
                // "0.01". Any non-zero version from the client is kept.
                if (file.Version == 0 && file.BigVersion == 0)
                {
                    file.Version = 1;
                    file.BigVersion = 0;
                }

                // AuthType 1 starts at Status 1 and every other type at 10. Publishing an AuthType
                // 1 file requires Status 10, and the export labels 10 as published or awaiting
                // publication.
                file.Status = AuthType == 1 ? 1 : 10;
                file.IsDelete = 1;
                RenderInputBaseModel(file, true);
                // LastSignTime is set after the base fields are filled so it can reuse UpdateTime
                // when present. Check-in later rejects a client copy whose LastSignTime differs.
                file.LastSignTime = file.UpdateTime ?? DateTime.Now;

                file.IsPublish = false;
            }

            // Files are copied one by one before any record is written. An early return or
            // exception stops the batch after the earlier copies are already on disk but before
            // AddWorkProjectFile runs, so no records are added.
            try
            {
                foreach (var file in fileInfo)
                {
                    var fileSetting = ServiceFinder.GetService<WorkProjectFileService>().SingleSetting();
                    if (fileSetting == null)
                    {
                        return AjaxResult.Error("请先进行系统配置", 500);
                    }

                    // A relative StorageDir is joined to the application base directory. For
                    // example, "files" becomes the base directory plus "files".
                    var tempRootDirPath = Path.IsPathRooted(fileSetting.StorageDir) switch
                    {
                        true => fileSetting.StorageDir,
                        false => Path.Combine(
                            AppDomain.CurrentDomain.BaseDirectory,
                            fileSetting.StorageDir),
                    };
                    var uploadTempDirPath = Path.IsPathRooted(fileSetting.TempDir) switch
                    {
                        true => fileSetting.TempDir,
                        false => Path.Combine(
                            AppDomain.CurrentDomain.BaseDirectory,
                            fileSetting.TempDir ?? string.Empty),
                    };
                    // The client supplies SavePath, so it must resolve inside the configured temp
                    // directory. IsUnderDirectory normalises ".." segments before comparing.
                    if (string.IsNullOrWhiteSpace(file.SavePath) ||
                        !IsUnderDirectory(file.SavePath, uploadTempDirPath))
                    {
                        return AjaxResult.Error("文件临时路径无效", 500);
                    }

                    // Stored files are named by version plus extension: BigVersion 0, Version 1
                    // and ".dwg" give "0.01.dwg". If GetFileName changes the name, the extension
                    // contained a directory part and is rejected.
                    var srcFileName = $"{file.BigVersion}.{file.Version:D2}{file.Ext}";
                    if (Path.GetFileName(srcFileName) != srcFileName)
                    {
                        return AjaxResult.Error("文件后缀无效", 500);
                    }

                    // The layout is StorageDir/Template_File/SerialCode/. The folder is created on
                    // first use, and every version of the file lands in the same folder.
                    var dirPath = Path.Combine(tempRootDirPath,
                        categoryData.Template_File,
                        file.SerialCode);
                    if (!Directory.Exists(dirPath))
                    {
                        Directory.CreateDirectory(dirPath);
                    }

                    var destFilePath = Path.Combine(dirPath, srcFileName);
                    // Overwrites an existing file of the same version name in that folder.
                    File.Copy(file.SavePath, destFilePath, true);
                    // SavePath becomes relative to StorageDir, so records do not embed the storage
                    // root. Every reader joins it back onto StorageDir.
                    file.SavePath =
                        Path.Combine(categoryData.Template_File, file.SerialCode, srcFileName);
                }
            }
            catch (Exception ex)
            {
                // The exception is logged, and its message is appended to the error text returned
                // to the client.
                LogHelper.Error(ex, "WorkProjectFileUpload上传项目文件失败");
                return AjaxResult.Error("文件转移版控处理异常：" + ex.Message, 500);
            }


            // Records are written only after every file has been copied, so a successful response
            // means both the files and the records exist.
            return AjaxResult.ByDto(ServiceFinder.GetService<WorkProjectFileService>()
                .AddWorkProjectFile(fileInfo));
        }

        [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
        public AjaxResult WorkProjectFileSign(WorkProject_File model, int StayVersion)
        {
            var userId = Context.Session?.UserId;
            if (string.IsNullOrWhiteSpace(userId))
            {
                return AjaxResult.Error("参数错误：用户未登录", 500);
            }

            if (string.IsNullOrWhiteSpace(model.ID))
            {
                return AjaxResult.Error("参数错误：缺少文件标识", 500);
            }

            // Check-in replaces the content of an existing file. The checks below run from
            // cheapest to most costly, and the permission tree is built only once the record
            // passes them.
            var sourceData = ServiceFinder.GetService<WorkProjectFileService>().SingleWorkProjectFile(model.ID);
            if (sourceData == null)
            {
                return AjaxResult.Error("未找到文件记录", 500);
            }

            // Only Status 1 or 10 may be checked in. Other statuses block check-in, as the error
            // text for this case states.
            if (sourceData.Status != 1 && sourceData.Status != 10)
            {
                return AjaxResult.Error("当前文件正在进行审批，请及时刷新页面", 500);
            }

            // The new content must keep the same extension, because every version of a file shares
            // the folder and the extension in its stored name.
            if (sourceData.Ext != model.Ext)
            {
                return AjaxResult.Error("不允许签入不同后缀的文件", 500);
            }

            // Identical MD5 means the content is unchanged, so no new version is created.
            if (sourceData.CheckMD5 == model.CheckMD5)
            {
                return AjaxResult.Error("服务器文件与当前文件一致，无需重新签入", 500);
            }

            // Optimistic concurrency: the client must send the LastSignTime it downloaded with.
            // Any check-in since then changes the server value and forces the client to refetch
            // first.
            if (sourceData.LastSignTime != model.LastSignTime)
            {
                return AjaxResult.Error("服务器文件已变更，请获取最新版本重新修改再签入", 500);
            }

            var catalogNode = ServiceFinder.GetService<CatalogService>()
                .TraverseProject(userId, sourceData.ProjectID, "0")
                ?.Single(sourceData.CatID);
            if (catalogNode == null)
            {
                return AjaxResult.Error("文件隶属目录权限获取失败", 500);
            }

            // This overload also takes the file itself, so the file's own permissions are
            // considered together with those of its catalog.
            if (!UACHelper.FileCanAccess(userId, sourceData, catalogNode))
            {
                return AjaxResult.Error("您无权维护当前文件，请联系项目负责人解决", 500);
            }

            // StayVersion goes to the service unchanged, and the service alone decides how the
            // version number moves.
            RenderInputBaseModel(model, true);
            return AjaxResult.ByDto(ServiceFinder.GetService<WorkProjectFileService>()
                .SignWorkProjectFileFile(model: model, entity: sourceData, entityCatalogNode: catalogNode,
                    stayVersion: StayVersion));
        }

        [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
        public AjaxResult WorkProjectFileSave(WorkProject_File model)
        {
            var userId = Context.Session?.UserId;
            if (string.IsNullOrWhiteSpace(userId))
            {
                return AjaxResult.Error("参数错误：用户未登录", 500);
            }

            if (string.IsNullOrWhiteSpace(model.ID))
            {
                return AjaxResult.Error("参数错误：缺少文件标识", 500);
            }

            if (string.IsNullOrWhiteSpace(model.Title))
            {
                return AjaxResult.Error("参数错误：缺少文件名称", 500);
            }

            // Saving edits metadata only. It uses the same status and permission checks as
            // check-in, but not the MD5 or LastSignTime checks.
            var sourceData = ServiceFinder.GetService<WorkProjectFileService>().SingleWorkProjectFile(model.ID);
            if (sourceData == null)
            {
                return AjaxResult.Error("未找到文件记录", 500);
            }

            if (sourceData.Status != 1 && sourceData.Status != 10)
            {
                return AjaxResult.Error("当前文件正在进行审批，请及时刷新页面", 500);
            }

            var catalogNode = ServiceFinder.GetService<CatalogService>()
                .TraverseProject(userId, sourceData.ProjectID, "0")
                ?.Single(sourceData.CatID);
            if (catalogNode == null)
            {
                return AjaxResult.Error("文件隶属目录权限获取失败", 500);
            }

            if (!UACHelper.FileCanAccess(userId, sourceData, catalogNode))
            {
                return AjaxResult.Error("您无权维护当前文件，请联系项目负责人解决", 500);
            }

            RenderInputBaseModel(model, true);
            return AjaxResult.ByDto(ServiceFinder.GetService<WorkProjectFileService>()
                .UpdateWorkProjectFile(model: model, entity: sourceData));
        }

        [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
        public AjaxResult WorkProjectFileMove(string ids, string catId)
        {
            var userId = Context.Session?.UserId;
            if (string.IsNullOrWhiteSpace(userId))
            {
                return AjaxResult.Error("参数错误：用户未登录", 500);
            }

            if (string.IsNullOrWhiteSpace(ids))
            {
                return AjaxResult.Error("参数错误：缺少文件标识", 500);
            }

            if (string.IsNullOrWhiteSpace(catId))
            {
                return AjaxResult.Error("参数错误：缺少移动目标目录标识", 500);
            }

            // The target catalog must exist, and its project's tree is built once for the user.
            // The same tree is reused below to check every source file's catalog.
            var catalog = ServiceFinder.GetService<CatalogService>().SingleWorkProjectFileCatalog(catId);
            if (catalog == null)
            {
                return AjaxResult.Error("未找到移动目标目录记录", 500);
            }

            var pathTree = ServiceFinder.GetService<CatalogService>()
                .TraverseProject(userId, catalog.ProjectID, "0");
            var currentCatalogNode = pathTree?.Single(catId);
            if (currentCatalogNode == null)
            {
                return AjaxResult.Error("移动目标目录权限获取失败", 500);
            }

            // The user must be allowed to add files to the target, and separately to maintain each
            // file being moved.
            if (!UACHelper.FileCanAccess(userId, currentCatalogNode))
            {
                return AjaxResult.Error("您无权向当前目录移动文件，请联系项目负责人解决", 500);
            }

            var fileIds = ids.Split(',').ToArray();
            var sourceData = ServiceFinder.GetService<WorkProjectFileService>().GetAllWorkProjectFiles(fileIds);

            if (sourceData == null || sourceData.Count == 0)
            {
                return AjaxResult.Error("未找到文件记录", 500);
            }

            // Moves are limited to one project, because the catalog checks all use this single
            // project tree.
            if (sourceData.Any(t => t.ProjectID != currentCatalogNode.ProjectID))
            {
                return AjaxResult.Error("文件只允许同项目内移动", 500);
            }

            // If any selected file already sits in the target catalog, the whole request is
            // refused rather than that file being skipped.
            if (sourceData.Any(t => t.CatID == catId))
            {
                return AjaxResult.Error("包含隶属于移动目标目录的文件，请重新选择", 500);
            }

            // Any single failing file stops the whole move before the service is called, so
            // nothing is moved partway.
            foreach (var workProjectFile in sourceData)
            {
                var fileCatalogNode = pathTree?.Single(workProjectFile.CatID);
                if (fileCatalogNode == null)
                {
                    return AjaxResult.Error("文件目录权限获取失败", 500);
                }

                if (!UACHelper.FileCanAccess(userId, workProjectFile, fileCatalogNode))
                {
                    return AjaxResult.Error("选择的文件中包含您无权维护的文件，请联系项目负责人解决", 500);
                }
            }

            // An empty file record is used only to carry the filled base fields into the service.
            var model = new WorkProject_File();
            RenderInputBaseModel(model, true);
            return AjaxResult.ByDto(ServiceFinder.GetService<WorkProjectFileService>()
                .MoveWorkProjectFile(model: model, entities: sourceData,
                    targetCatalog: catalog,
                    projectCatalogNode: pathTree));
        }

        [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
        public AjaxResult WorkProjectFilePublish(string id)
        {
            var userId = Context.Session?.UserId;
            if (string.IsNullOrWhiteSpace(userId))
            {
                return AjaxResult.Error("参数错误：用户未登录", 500);
            }

            if (string.IsNullOrWhiteSpace(id))
            {
                return AjaxResult.Error("参数错误：缺少文件标识", 500);
            }

            var sourceData = ServiceFinder.GetService<WorkProjectFileService>().SingleWorkProjectFile(id);
            if (sourceData == null)
            {
                return AjaxResult.Error("未找到文件记录", 500);
            }

            // A file that is already published is refused, so repeated clicks do not publish
            // twice.
            if (sourceData.IsPublish)
            {
                return AjaxResult.Error("当前文件已发布，请勿重复操作", 500);
            }

            // For AuthType 1 the file must have reached Status 10 first. Other types can publish
            // from any status that passes the later checks.
            if (sourceData.AuthType == 1 && sourceData.Status != 10)
            {
                return AjaxResult.Error("我的/我供应商的来源的文件审批通过才能发布", 500);
            }

            var pathTree = ServiceFinder.GetService<CatalogService>()
                .TraverseProject(userId, sourceData.ProjectID, "0");
            var currentCatalogNode = pathTree?.Single(sourceData.CatID);
            if (currentCatalogNode == null)
            {
                return AjaxResult.Error("文件隶属目录权限获取失败", 500);
            }

            if (!UACHelper.FileCanAccess(userId, sourceData, currentCatalogNode))
            {
                return AjaxResult.Error("您无权维护当前文件，请联系项目负责人解决", 500);
            }

            // A catalog whose IsVersion is 2 does not take part in versioning, so its files cannot
            // be published.
            if (currentCatalogNode.IsVersion == 2)
            {
                return AjaxResult.Error("当前文件不进行版控，不能进行发布操作", 500);
            }

            // Users who can read the file become the audience of the notice the service builds.
            var fileCanReadUser = UACHelper.FileCanReadUsers(sourceData, currentCatalogNode);

            var model = new WorkProject_File();
            RenderInputBaseModel(model, true);

            var data = ServiceFinder.GetService<WorkProjectFileService>()
                .WorkProjectFilePublish(model: model, entity: sourceData,
                    msgTitle: pathTree?.Name ?? string.Empty, msgViewUser: fileCanReadUser);

            // Notices and the operation log are written only after the service reports success. An
            // empty title means no notice was produced.
            if (data.CheckSuccess())
            {
                var message = data.ResultData;
                if (!string.IsNullOrWhiteSpace(message.Title))
                {
                    var users = message.GetTopicMessageUsers();

                    foreach (var item in users)
                    {
                        AddTopicMessage(message.Title, message.Content, "fa fa-comment", item);
                    }
                }

                // Hours from the file's creation to now, rounded to two decimals. A file created
                // 90 minutes ago records 1.5.
                var costHour = Math.Round((DateTime.Now - sourceData.AddTime).TotalHours, 2);
                // One log per published file, with OperateType 90. The Year and Month come from
                // the file's creation time, not from the time of publishing.
                var operationLog = new OperationLog()
                {
                    CostHour = costHour,
                    Title = sourceData.Title,
                    ProjectId = sourceData.ProjectID,
                    Item = "DCC",
                    Begin = sourceData.AddTime,
                    End = DateTime.Now,
                    Month = sourceData.AddTime.Month,
                    Year = sourceData.AddTime.Year,
                    UserId = this.CurOnline?.UserId ?? "",
                    OperateContent = "共计1个文件",
                    OperateType = 90,
                    Status = 1,
                    WorkFileIds = [sourceData.ID]
                };
                RenderInputBaseModel(operationLog, true);
                Kernel.ServiceFinder.GetService<OperationService>().AddOperationLog(operationLog);
            }

            return AjaxResult.ByDto(data);
        }

        [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
        public AjaxResult WorkProjectFileAddAndPublish(string id)
        {
            var userId = Context.Session?.UserId;
            if (string.IsNullOrWhiteSpace(userId))
            {
                return AjaxResult.Error("参数错误：用户未登录", 500);
            }

            if (string.IsNullOrWhiteSpace(id))
            {
                return AjaxResult.Error("参数错误：缺少文件标识", 500);
            }

            var sourceData = ServiceFinder.GetService<WorkProjectFileService>().SingleWorkProjectFile(id);
            if (sourceData == null)
            {
                return AjaxResult.Error("未找到文件记录", 500);
            }

            // Same flow as WorkProjectFilePublish, minus the AuthType and Status check, so files
            // under approval can still be sent through this path.
            if (sourceData.IsPublish)
            {
                return AjaxResult.Error("当前文件已发布，请勿重复操作", 500);
            }

            var pathTree = ServiceFinder.GetService<CatalogService>()
                .TraverseProject(userId, sourceData.ProjectID, "0");
            var currentCatalogNode = pathTree?.Single(sourceData.CatID);
            if (currentCatalogNode == null)
            {
                return AjaxResult.Error("文件隶属目录权限获取失败", 500);
            }

            if (!UACHelper.FileCanAccess(userId, sourceData, currentCatalogNode))
            {
                return AjaxResult.Error("您无权维护当前文件，请联系项目负责人解决", 500);
            }

            if (currentCatalogNode.IsVersion == 2)
            {
                return AjaxResult.Error("当前文件不进行版控，不能进行发布操作", 500);
            }

            var fileCanReadUser = UACHelper.FileCanReadUsers(sourceData, currentCatalogNode);

            var model = new WorkProject_File();
            RenderInputBaseModel(model, true);

            var data = ServiceFinder.GetService<WorkProjectFileService>()
                .WorkProjectFileAddAndPublish(model: model, entity: sourceData,
                    msgTitle: pathTree?.Name ?? string.Empty, msgViewUser: fileCanReadUser);

            if (data.CheckSuccess())
            {
                var message = data.ResultData;
                if (!string.IsNullOrWhiteSpace(message.Title))
                {
                    var users = message.GetTopicMessageUsers();

                    foreach (var item in users)
                    {
                        AddTopicMessage(message.Title, message.Content, "fa fa-comment", item);
                    }
                }

                var costHour = Math.Round((DateTime.Now - sourceData.AddTime).TotalHours, 2);
                var operationLog = new OperationLog()
                {
                    CostHour = costHour,
                    Title = sourceData.Title,
                    ProjectId = sourceData.ProjectID,
                    Item = "DCC",
                    Begin = sourceData.AddTime,
                    End = DateTime.Now,
                    Month = sourceData.AddTime.Month,
                    Year = sourceData.AddTime.Year,
                    UserId = this.CurOnline?.UserId ?? "",
                    OperateContent = "共计1个文件",
                    OperateType = 90,
                    Status = 1,
                    WorkFileIds = [sourceData.ID]
                };
                RenderInputBaseModel(operationLog, true);
                Kernel.ServiceFinder.GetService<OperationService>().AddOperationLog(operationLog);
            }

            return AjaxResult.ByDto(data);
        }

        [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
        public AjaxResult WorkProjectFileVersion(string id)
        {
            // Every version is returned at once. The pager only reports the count so the client
            // table can show it.
            var data = ServiceFinder.GetService<WorkProjectFileService>().WorkProjectFileVersionIndex(id);
            return AjaxResult.Success(new
            {
                Results = data.ResultData,
                Pager = new PageInfo
                {
                    Total = data.ResultData.Count
                }
            });
        }

        [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
        public AjaxResult WorkProjectFileBackVersion(string id, string versionId)
        {
            var userId = Context.Session?.UserId;
            if (string.IsNullOrWhiteSpace(userId))
            {
                return AjaxResult.Error("参数错误：用户未登录", 500);
            }

            if (string.IsNullOrWhiteSpace(id))
            {
                return AjaxResult.Error("参数错误：缺少文件标识", 500);
            }

            var sourceData = ServiceFinder.GetService<WorkProjectFileService>().SingleWorkProjectFile(id);
            // A record with IsDelete 2 counts as missing here. Upload creates records with
            // IsDelete 1.
            if (sourceData == null || sourceData.IsDelete == 2)
            {
                return AjaxResult.Error("未找到文件记录", 500);
            }

            // Rollback is refused while the file is in any status other than 1 or 10.
            if (sourceData.Status != 1 && sourceData.Status != 10)
            {
                return AjaxResult.Error("当前文件正在进行审批，不允许版本回退", 500);
            }

            var pathTree = ServiceFinder.GetService<CatalogService>()
                .TraverseProject(userId, sourceData.ProjectID, "0");
            var currentCatalogNode = pathTree?.Single(sourceData.CatID);
            if (currentCatalogNode == null)
            {
                return AjaxResult.Error("文件隶属目录权限获取失败", 500);
            }

            if (!UACHelper.FileCanAccess(userId, sourceData, currentCatalogNode))
            {
                return AjaxResult.Error("您无权维护当前文件，请联系项目负责人解决", 500);
            }

            // Besides normal maintenance rights, only the project manager returned by
            // SingleWorkProjectManager may roll a file back.
            if (ServiceFinder.GetService<ProjectService>().SingleWorkProjectManager(sourceData.ProjectID) !=
                userId)
            {
                return AjaxResult.Error("只允许项目负责人对文件进行版本回退操作", 500);
            }

            var fileCanReadUser = UACHelper.FileCanReadUsers(sourceData, currentCatalogNode);


            var model = new EntityBase();
            RenderInputBaseModel(model, true);

            // versionId is passed through unchecked. The service is left to match it to this file.
            var data = ServiceFinder.GetService<WorkProjectFileService>()
                .WorkProjectFileBackVersion(model: model, entity: sourceData,
                    messageTitle: pathTree?.Name ?? string.Empty, messageViewUsers: fileCanReadUser, versionId: versionId);


            if (data.CheckSuccess())
            {
                var message = data.ResultData;
                if (!string.IsNullOrWhiteSpace(message.Title))
                {
                    var users = message.GetTopicMessageUsers();

                    foreach (var item in users)
                    {
                        AddTopicMessage(message.Title, message.Content, "fa fa-comment", item);
                    }
                }
            }

            return AjaxResult.ByDto(data);
        }

        [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
        public AjaxResult WorkProjectFileDelete(string id)
        {
            var userId = Context.Session?.UserId;
            if (string.IsNullOrWhiteSpace(userId))
            {
                return AjaxResult.Error("参数错误：用户未登录", 500);
            }

            if (string.IsNullOrWhiteSpace(id))
            {
                return AjaxResult.Error("参数错误：缺少文件标识", 500);
            }

            var sourceData = ServiceFinder.GetService<WorkProjectFileService>().SingleWorkProjectFile(id);
            // Deletion uses the same missing, status and permission checks as rollback.
            if (sourceData == null || sourceData.IsDelete == 2)
            {
                return AjaxResult.Error("未找到文件记录", 500);
            }

            if (sourceData.Status != 1 && sourceData.Status != 10)
            {
                return AjaxResult.Error("当前文件正在进行审批，不允许删除", 500);
            }

            var pathTree = ServiceFinder.GetService<CatalogService>()
                .TraverseProject(userId, sourceData.ProjectID, "0");
            var currentCatalogNode = pathTree?.Single(sourceData.CatID);
            if (currentCatalogNode == null)
            {
                return AjaxResult.Error("文件隶属目录权限获取失败", 500);
            }

            if (!UACHelper.FileCanAccess(userId, sourceData, currentCatalogNode))
            {
                return AjaxResult.Error("您无权维护当前文件，请联系项目负责人解决", 500);
            }

            // Either the project manager or the user who created the file may delete it. Anyone
            // else is refused even with edit rights.
            if (ServiceFinder.GetService<ProjectService>().SingleWorkProjectManager(sourceData.ProjectID) !=
                userId &&
                sourceData.AddId != userId)
            {
                return AjaxResult.Error("只允许项目负责人和文件创建用户对文件进行删除操作", 500);
            }

            var fileCanReadUser = UACHelper.FileCanReadUsers(sourceData, currentCatalogNode);


            var model = new EntityBase();
            RenderInputBaseModel(model, true);

            var data = ServiceFinder.GetService<WorkProjectFileService>()
                .DeleteWorkProjectFile(model: model, entity: sourceData,
                    messageTitle: pathTree?.Name ?? string.Empty, messageViewUsers: fileCanReadUser);


            if (data.CheckSuccess())
            {
                var message = data.ResultData;
                if (!string.IsNullOrWhiteSpace(message.Title))
                {
                    var users = message.GetTopicMessageUsers();

                    foreach (var item in users)
                    {
                        AddTopicMessage(message.Title, message.Content, "fa fa-comment", item);
                    }
                }
            }

            return AjaxResult.ByDto(data);
        }

        [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
        public AjaxResult WorkProjectFileCheckFile(string id, bool down)
        {
            var userId = Context.Session?.UserId;
            if (string.IsNullOrWhiteSpace(userId))
            {
                return AjaxResult.Error("参数错误：用户未登录", 500);
            }

            if (string.IsNullOrWhiteSpace(id))
            {
                return AjaxResult.Error("参数错误：缺少文件标识", 500);
            }

            var sourceData = ServiceFinder.GetService<WorkProjectFileService>().SingleWorkProjectFile(id);
            if (sourceData == null)
            {
                return AjaxResult.Error("未找到文件记录", 500);
            }

            var pathTree = ServiceFinder.GetService<CatalogService>()
                .TraverseProject(userId, sourceData.ProjectID, "0");
            var currentCatalogNode = pathTree?.Single(sourceData.CatID);
            if (currentCatalogNode == null)
            {
                return AjaxResult.Error("文件隶属目录权限获取失败", 500);
            }

            // Reading only needs FileCanRead, a weaker check than the maintenance endpoints.
            if (!UACHelper.FileCanRead(userId, sourceData, currentCatalogNode))
            {
                return AjaxResult.Error("您无权阅览当前文件，请联系项目负责人解决", 500);
            }

            var fileSetting = ServiceFinder.GetService<WorkProjectFileService>().SingleSetting();
            if (fileSetting == null)
            {
                return AjaxResult.Error("请先进行文件系统配置", 500);
            }

            // A relative StorageDir is joined to the application base directory, the same way the
            // upload stored it.
            var tempRootDirPath2 = Path.IsPathRooted(fileSetting.StorageDir)
                ? fileSetting.StorageDir
                : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileSetting.StorageDir);

            var filePath = Path.Combine(tempRootDirPath2, sourceData.SavePath);

            // A record without a SavePath, or one whose file is missing on disk, is reported the
            // same way.
            if (string.IsNullOrWhiteSpace(sourceData.SavePath) || !File.Exists(filePath))
            {
                return AjaxResult.Error("未找到文件", 500);
            }

            // With down false the call is only a permission and existence check. With down true an
            // export log is written and download info is returned.
            if (down)
            {
                var fileLog = new WorkProject_FileLog
                {
                    ID = Guid.NewGuid().ToString(),
                    FileID = sourceData.ID,
                    ModuleName = "Export",
                    OldValue = "",
                    NewValue = "",
                    Description = $"导出文件,版本号{sourceData.BigVersion}.{sourceData.Version:D2}"
                };
                this.RenderInputBaseModel(fileLog, true);

                Kernel.ServiceFinder.GetService<WorkProjectFileService>()
                    .AddWorkProjectFileLogs([fileLog]);

                // The download is named Title plus Ext, not the stored version name, so the user
                // gets "report.pdf" rather than "0.01.pdf".
                var downfile = new DownloadInfoModel { FilePath = filePath, FileName = sourceData.Title + sourceData.Ext };
                return AjaxResult.Success(downfile);
            }

            return AjaxResult.Success();
        }

        [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
        public AjaxResult WorkProjectFileCheckEncryptFile(string id, bool down)
        {
            var userId = Context.Session?.UserId;
            if (string.IsNullOrWhiteSpace(userId))
            {
                return AjaxResult.Error("参数错误：用户未登录", 500);
            }

            if (string.IsNullOrWhiteSpace(id))
            {
                return AjaxResult.Error("参数错误：缺少文件标识", 500);
            }

            var sourceData = ServiceFinder.GetService<WorkProjectFileService>().SingleWorkProjectFile(id);
            if (sourceData == null)
            {
                return AjaxResult.Error("未找到文件记录", 500);
            }

            var pathTree = ServiceFinder.GetService<CatalogService>()
                .TraverseProject(userId, sourceData.ProjectID, "0");
            var currentCatalogNode = pathTree?.Single(sourceData.CatID);
            if (currentCatalogNode == null)
            {
                return AjaxResult.Error("文件隶属目录权限获取失败", 500);
            }

            if (!UACHelper.FileCanRead(userId, sourceData, currentCatalogNode))
            {
                return AjaxResult.Error("您无权阅览当前文件，请联系项目负责人解决", 500);
            }

            // A catalog whose IsEncryption is 2 does not offer encrypted export, so the check
            // stops before any file work.
            if (currentCatalogNode.IsEncryption == 2)
            {
                return AjaxResult.Error("当前文件不提供导出加密文件功能", 500);
            }

            var fileSetting = ServiceFinder.GetService<WorkProjectFileService>().SingleSetting();
            if (fileSetting == null)
            {
                return AjaxResult.Error("请先进行文件系统配置", 500);
            }

            var tempRootDirPath2 = Path.IsPathRooted(fileSetting.StorageDir)
                ? fileSetting.StorageDir
                : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileSetting.StorageDir);

            var filePath = Path.Combine(tempRootDirPath2, sourceData.SavePath);

            if (string.IsNullOrWhiteSpace(sourceData.SavePath) || !File.Exists(filePath))
            {
                return AjaxResult.Error("未找到文件", 500);
            }

            // Files without a key cannot be encrypted. Upload always assigns one, so this mostly
            // catches older records.
            if (string.IsNullOrWhiteSpace(sourceData.EncryptKey))
            {
                return AjaxResult.Error("文件缺少秘钥", 500);
            }

            try
            {
                // GenerateEncryptFile returns an error flag, the download name and the physical
                // path. An existing encrypted copy for the same version is reused.
                var (error, name, path) = GenerateEncryptFile(tempRootDirPath2, sourceData);
                if (error)
                {
                    return AjaxResult.Error("导出加密文件失败", 500);
                }

                if (down)
                {
                    var fileLog = new WorkProject_FileLog
                    {
                        ID = Guid.NewGuid().ToString(),
                        FileID = sourceData.ID,
                        ModuleName = "Export",
                        OldValue = "",
                        NewValue = "",
                        Description = $"导出加密文件,版本号{sourceData.BigVersion}.{sourceData.Version:D2}"
                    };
                    this.RenderInputBaseModel(fileLog, true);

                    Kernel.ServiceFinder.GetService<WorkProjectFileService>()
                        .AddWorkProjectFileLogs([fileLog]);

                    // The download uses the encrypted file's path and the name Title.bin.
                    var downfile = new DownloadInfoModel { FilePath = path, FileName = name };
                    return AjaxResult.Success(downfile);
                }

                return AjaxResult.Success();
            }
            catch (Exception)
            {
                // Any failure, including logging or building the result, returns a generic error
                // and the exception is not logged.
                return AjaxResult.Error("导出加密文件异常", 500);
            }
        }

        [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
        public AjaxResult WorkProjectFileCheckVersionFile(string id, string versionId, bool down)
        {
            var userId = Context.Session?.UserId;
            if (string.IsNullOrWhiteSpace(userId))
            {
                return AjaxResult.Error("参数错误：用户未登录", 500);
            }

            if (string.IsNullOrWhiteSpace(id))
            {
                return AjaxResult.Error("参数错误：缺少文件标识", 500);
            }

            if (string.IsNullOrWhiteSpace(versionId))
            {
                return AjaxResult.Error("参数错误：缺少文件版本标识", 500);
            }

            var versionData = ServiceFinder.GetService<WorkProjectFileService>()
                .SingleWorkProjectFileVersionLog(versionId);

            if (versionData == null)
            {
                return AjaxResult.Error("未找到当前版本记录", 500);
            }

            var sourceData = ServiceFinder.GetService<WorkProjectFileService>().SingleWorkProjectFile(id);
            // The version log must belong to this same file, so a version ID from another file
            // cannot be used to reach it through this file's permissions.
            if (sourceData == null || sourceData.ID != versionData.FileID)
            {
                return AjaxResult.Error("未找到文件记录", 500);
            }

            var pathTree = ServiceFinder.GetService<CatalogService>()
                .TraverseProject(userId, sourceData.ProjectID, "0");
            var currentCatalogNode = pathTree?.Single(sourceData.CatID);
            if (currentCatalogNode == null)
            {
                return AjaxResult.Error("文件隶属目录权限获取失败", 500);
            }

            if (!UACHelper.FileCanRead(userId, sourceData, currentCatalogNode))
            {
                return AjaxResult.Error("您无权阅览当前文件，请联系项目负责人解决", 500);
            }

            var fileSetting = ServiceFinder.GetService<WorkProjectFileService>().SingleSetting();
            if (fileSetting == null)
            {
                return AjaxResult.Error("请先进行文件系统配置", 500);
            }

            // Versions sit next to the current file, so the folder is taken from the current
            // SavePath.
            var filesFolder = Path.GetDirectoryName(sourceData.SavePath) ?? "";
            if (string.IsNullOrWhiteSpace(filesFolder))
            {
                return AjaxResult.Error("未找到文件存储目录", 500);
            }

            // The version file name is rebuilt the way upload names files. With SavePath
            // "T/S/0.03.dwg" and version 0.01, the path becomes "T/S/0.01.dwg" under StorageDir.
            var versionFile = $"{versionData.BigVersion}.{versionData.Version:D2}{sourceData.Ext}";
            var tempRootDirPath = Path.IsPathRooted(fileSetting.StorageDir)
                ? fileSetting.StorageDir
                : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileSetting.StorageDir);
            var filePath = Path.Combine(tempRootDirPath, filesFolder, versionFile);
            if (!File.Exists(filePath))
            {
                return AjaxResult.Error("未找到版本文件", 500);
            }

            if (down)
            {
                var fileLog = new WorkProject_FileLog
                {
                    ID = Guid.NewGuid().ToString(),
                    FileID = sourceData.ID,
                    ModuleName = "Export",
                    OldValue = "",
                    NewValue = "",
                    Description = $"导出版本文件,版本号{versionData.BigVersion}.{versionData.Version:D2}"
                };
                this.RenderInputBaseModel(fileLog, true);

                Kernel.ServiceFinder.GetService<WorkProjectFileService>()
                    .AddWorkProjectFileLogs([fileLog]);

                // The downloaded version keeps the current title and extension, so all versions
                // download under the same name.
                var downfile = new DownloadInfoModel
                    { FilePath = filePath, FileName = sourceData.Title + sourceData.Ext };
                return AjaxResult.Success(downfile);
            }

            return AjaxResult.Success();
        }

        [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
        public AjaxResult WorkProjectFileCheckExport(string ids)
        {
            var userId = Context.Session?.UserId;
            if (string.IsNullOrWhiteSpace(userId))
            {
                return AjaxResult.Error("参数错误：用户未登录", 500);
            }

            if (string.IsNullOrWhiteSpace(ids))
            {
                return AjaxResult.Error("参数错误：缺少文件标识", 500);
            }

            // Export takes a comma list of file IDs. Missing IDs are simply not found, and only
            // the records that come back are exported.
            var idArray = ids.Split(',');
            var sourceData = ServiceFinder.GetService<WorkProjectFileService>().GetAllWorkProjectFiles(idArray);
            if (sourceData == null || sourceData.Count == 0)
            {
                return AjaxResult.Error("未找到文件记录", 500);
            }

            // Every file must come from one project, because a single project tree is built to
            // check all of them.
            var dataOptions = sourceData.Select(t => t.ProjectID).Distinct().ToList();
            if (dataOptions.Count != 1)
            {
                return AjaxResult.Error("只允许同项目文件进行批量导出", 500);
            }

            var pathTree = ServiceFinder.GetService<CatalogService>()
                .TraverseProject(userId, dataOptions.First(), "0");
            if (pathTree == null)
            {
                return AjaxResult.Error("文件隶属项目权限获取失败", 500);
            }

            // One unreadable file stops the whole export before anything is written.
            foreach (var workProjectFile in sourceData)
            {
                var currentCatalogNode = pathTree.Single(workProjectFile.CatID);
                if (currentCatalogNode == null)
                {
                    return AjaxResult.Error("文件隶属目录权限获取失败", 500);
                }

                if (!UACHelper.FileCanRead(userId, workProjectFile, currentCatalogNode))
                {
                    return AjaxResult.Error("您无权阅览当前文件，请联系项目负责人解决", 500);
                }
            }

            var fileSetting = ServiceFinder.GetService<WorkProjectFileService>().SingleSetting();
            if (fileSetting == null)
            {
                return AjaxResult.Error("请先进行文件系统配置", 500);
            }

            // Files whose catalog has no chain in the tree are left out of the spreadsheet but are
            // still added to the archive. Status codes 1, 2, 3 and 10 become labels, with 10 split
            // by IsPublish, and any other code shows "-".
            var list = sourceData.Where(t => pathTree.WhereParents(t.CatID).Count != 0).Select(t => new WorkProjectFileExportModel()
            {
                CatName = string.Join("/", pathTree.WhereParents(t.CatID).Select(m => m.Name)),
                Title = t.Title,
                Version = $"{t.BigVersion}.{t.Version:D2}",
                Status = t.Status == 1 ? "编辑中" :
                    t.Status == 2 ? "审核中" :
                    t.Status == 3 ? "批准中" :
                    t.Status == 10 ? t.IsPublish ? "已发布" : "待发布" : "-",
                AddName = t.AddName,
                UpdateTime = t.UpdateTime?.ToString("yyyy-MM-dd HH:mm:ss") ?? "",

            }).ToList();
            // The spreadsheet and the archive are named by Unix seconds at the moment of creation.
            var excelFileName = $"文件信息{DateTimeOffset.Now.ToUnixTimeSeconds()}.xlsx";
            // Both files are written to the temp directory, which is created if it is missing.
            var tempRootDirPath = Path.IsPathRooted(fileSetting.TempDir)
                ? fileSetting.TempDir
                : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileSetting.TempDir);
            if (!Directory.Exists(tempRootDirPath))
            {
                Directory.CreateDirectory(tempRootDirPath);
            }

            var excelFilePath = Path.Combine(tempRootDirPath, excelFileName);
            MiniExcel.SaveAs(excelFilePath, list);

            // The archive is built in memory. leaveOpen is true so the stream stays usable after
            // the archive is disposed.
            using var zipStream = new MemoryStream();
            // Disposing the archive at the end of this block writes the zip central directory. The
            // stream is copied out only after that, so the file written to disk is complete.
            using (var zipArchive = new ZipArchive(zipStream, ZipArchiveMode.Create, true))
            {
                using (var entryStream = zipArchive.CreateEntry(Path.GetFileName(excelFilePath)).Open())
                using (var fileStream = new FileStream(excelFilePath, FileMode.Open, FileAccess.Read))
                {
                    fileStream.CopyTo(entryStream);
                }

                // Each file is stored under Title plus Ext, read from StorageDir plus SavePath. A
                // missing file throws here and ends the request.
                foreach (var workProjectFile in sourceData)
                {
                    var targetPath =
                        Path.Combine(Path.IsPathRooted(fileSetting.StorageDir)
                            ? fileSetting.StorageDir
                            : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileSetting.StorageDir), workProjectFile.SavePath);
                    using (var entryStream2 =
                           zipArchive.CreateEntry(workProjectFile.Title + workProjectFile.Ext).Open())
                    using (var fileStream2 = new FileStream(targetPath, FileMode.Open, FileAccess.Read))
                    {
                        fileStream2.CopyTo(entryStream2);
                    }
                }
            }

            // Rewound so the copy below starts at the first byte of the archive.
            zipStream.Position = 0;
            // The spreadsheet only exists to be zipped and is removed once the archive holds it.
            File.Delete(excelFilePath);
            var exportFileName = $"文件导出{DateTimeOffset.Now.ToUnixTimeSeconds()}.zip";
            var exportFilePath = Path.Combine(tempRootDirPath, exportFileName);
            using (var fileStream = new FileStream(exportFilePath, FileMode.Create, FileAccess.Write))
            {
                zipStream.CopyTo(fileStream);
            }

            //   记录操作日志
            var fileLogs = new List<WorkProject_FileLog>();
            // One export log per file is saved in a single batch after the archive has been
            // written.
            foreach (var workFile in sourceData)
            {
                var fileLog = new WorkProject_FileLog
                {
                    ID = Guid.NewGuid().ToString(),
                    FileID = workFile.ID,
                    ModuleName = "Export",
                    OldValue = "",
                    NewValue = "",
                    Description = $"批量导出文件,版本号{workFile.BigVersion}.{workFile.Version:D2}"
                };
                this.RenderInputBaseModel(fileLog, true);
                fileLogs.Add(fileLog);
            }

            ServiceFinder.GetService<WorkProjectFileService>()
                .AddWorkProjectFileLogs(fileLogs);

            var downfile = new DownloadInfoModel
                { FileName = exportFileName, FilePath = exportFilePath };
            return AjaxResult.Success(downfile);
        }

        [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
        public AjaxResult FileCheckDownload(string id, bool down)
        {
            var userId = Context.Session?.UserId;
            if (string.IsNullOrWhiteSpace(userId))
            {
                return AjaxResult.Error("参数错误：用户未登录", 500);
            }

            if (string.IsNullOrWhiteSpace(id))
            {
                return AjaxResult.Error("参数错误：缺少文件标识", 500);
            }

            var sourceData = ServiceFinder.GetService<WorkProjectFileService>().SingleWorkProjectFile(id);
            if (sourceData == null)
            {
                return AjaxResult.Error("未找到文件记录", 500);
            }

            var pathTree = ServiceFinder.GetService<CatalogService>()
                .TraverseProject(userId, sourceData.ProjectID, "0");
            var currentCatalogNode = pathTree?.Single(sourceData.CatID);
            if (currentCatalogNode == null)
            {
                return AjaxResult.Error("文件隶属目录权限获取失败", 500);
            }

            if (!UACHelper.FileCanRead(userId, sourceData, currentCatalogNode))
            {
                return AjaxResult.Error("您无权阅览当前文件，请联系项目负责人解决", 500);
            }

            var fileSetting = ServiceFinder.GetService<WorkProjectFileService>().SingleSetting();
            if (fileSetting == null)
            {
                return AjaxResult.Error("请先进行文件系统配置", 500);
            }

            var tempRootDirPath2 = Path.IsPathRooted(fileSetting.StorageDir)
                ? fileSetting.StorageDir
                : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileSetting.StorageDir);

            var filePath = Path.Combine(tempRootDirPath2, sourceData.SavePath);

            if (string.IsNullOrWhiteSpace(sourceData.SavePath) || !File.Exists(filePath))
            {
                return AjaxResult.Error("未找到文件", 500);
            }

            // Same as WorkProjectFileCheckFile except that no export log is written when
            // downloading.
            if (down)
            {
                var downfile = new DownloadInfoModel { FilePath = filePath, FileName = sourceData.Title + sourceData.Ext };
                return AjaxResult.Success(downfile);
            }

            return AjaxResult.Success();
        }

        [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
        public AjaxResult WorkProjectFileFlowRecordDetail(string id)
        {
            var data = ServiceFinder.GetService<WorkProjectFileService>().WorkProjectFileFlowRecord(id);
            return AjaxResult.Success(data);
        }

        [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
        public AjaxResult WorkProjectFileFlowSubmitBefore(string id)
        {
            return AjaxResult.ByDto(
                ServiceFinder.GetService<WorkProjectFileService>().WorkProjectFileFlowStepGet(id));
        }

        [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
        public AjaxResult WorkProjectFileFlowDetail(string fileId, string projectId)
        {
            try
            {
                // Only active team members are offered, split into checker and auditor candidates
                // as ID and name pairs.
                var projectUserData = ServiceFinder.GetService<ProjectService>()
                    .GetWorkProjectActiveTeamUsers(projectId);
                var checkerUsers = projectUserData.Where(t => t.IsChecker).Select(t =>
                    new { ID = t.UserId, Name = t.Name }).ToList();
                var auditUsers = projectUserData.Where(t => t.IsAuditor).Select(t =>
                    new { ID = t.UserId, Name = t.Name }).ToList();

                // Defaults come from the file's flow with status 1. When there is no such flow, or
                // a list is blank, the default is an empty array.
                var flowData = ServiceFinder.GetService<WorkProjectFileService>()
                    .WorkProjectFileFlowGet(id: fileId, status: 1);

                var checkerSelected = string.IsNullOrWhiteSpace(flowData?.Checkers)
                    ? []
                    : flowData.Checkers.Split(',');
                var auditSelected = string.IsNullOrWhiteSpace(flowData?.Auditors)
                    ? []
                    : flowData.Auditors.Split(',');

                return AjaxResult.Success(new
                {
                    CheckerSelects = checkerUsers,
                    CheckerDefalt = checkerSelected,
                    AuditorSelects = auditUsers,
                    AuditorDefalt = auditSelected
                });
            }
            catch (Exception e)
            {
                LogHelper.Error(e, "获取审批流程详情WorkProjectFileFlowDetail异常");
                return AjaxResult.Error("获取审批流程详情WorkProjectFileFlowDetail异常：" + e.Message, 500);
            }
        }

        [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
        public AjaxResult WorkProjectFileFlowSubmit(string id, WorkProject_FileFlow flowModel)
        {
            // The flow model's base fields are filled before submission. The service validates the
            // file ID itself.
            RenderInputBaseModel(flowModel, true);
            var data = ServiceFinder.GetService<WorkProjectFileService>()
                .WorkProjectFileFlowSubmit(id, flowModel);
            if (data.CheckSuccess())
            {
                var message = data.ResultData;
                // The notice may be null on this path, so it is checked before its title is read.
                if (message != null && !string.IsNullOrWhiteSpace(message.Title))
                {
                    var users = message.GetTopicMessageUsers();

                    foreach (var item in users)
                    {
                        AddTopicMessage(message.Title, message.Content, "fa fa-comment", item);
                    }
                }
            }

            return AjaxResult.ByDto(data);
        }

        [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
        public AjaxResult WorkProjectFileFlowAudit(string id, WorkProject_FileFlowRecord flowRecordModel)
        {
            //   获得当前的操作人
            var userId = Context.Session?.UserId;
            if (string.IsNullOrWhiteSpace(userId))
            {
                return AjaxResult.Error("参数错误：用户未登录", 500);
            }

            if (string.IsNullOrWhiteSpace(id))
            {
                return AjaxResult.Error("参数错误：缺少文件标识", 500);
            }

            var sourceData = ServiceFinder.GetService<WorkProjectFileService>().SingleWorkProjectFile(id);
            if (sourceData == null)
            {
                return AjaxResult.Error("未找到文件记录", 500);
            }

            var pathTree = ServiceFinder.GetService<CatalogService>()
                .TraverseProject(userId, sourceData.ProjectID, "0");
            var currentCatalogNode = pathTree?.Single(sourceData.CatID);
            if (currentCatalogNode == null)
            {
                return AjaxResult.Error("文件隶属目录权限获取失败", 500);
            }

            // There is no permission check in this method. The tree is built only to name the
            // notice and to find the users who can read the file.
            var fileCanReadUser = UACHelper.FileCanReadUsers(sourceData, currentCatalogNode);

            RenderInputBaseModel(flowRecordModel, true);
            var data = ServiceFinder.GetService<WorkProjectFileService>().WorkProjectFileFlowAudit(
                id, flowRecordModel, msgTitle: pathTree?.Name ?? string.Empty, msgViewUser: fileCanReadUser);

            if (data.CheckSuccess())
            {
                var message = data.ResultData;
                // Every user the message returns is notified, without the empty-title check used
                // by the other endpoints.
                foreach (var item in message.GetTopicMessageUsers())
                {
                    AddTopicMessage(message.Title, message.Content, "fa fa-comment", item);
                }
            }

            return AjaxResult.ByDto(data);
        }

        [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
        public AjaxResult WorkProjectFileFlowBack(string id)
        {
            // An empty base model carries the current user's fields into the service.
            var model = new EntityBase();
            RenderInputBaseModel(model, true);

            var data = ServiceFinder.GetService<WorkProjectFileService>()
                .WorkProjectFileFlowBack(id, model);
            if (data.CheckSuccess())
            {
                var message = data.ResultData;
                if (!string.IsNullOrWhiteSpace(message.Title))
                {
                    var users = message.GetTopicMessageUsers();

                    foreach (var item in users)
                    {
                        AddTopicMessage(message.Title, message.Content, "fa fa-comment", item);
                    }
                }
            }

            return AjaxResult.ByDto(data);
        }

        [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
        public AjaxResult WorkProjectFileFlowIndex(int? pageIndex, int? pageSize, string kw, int type)
        {
            var data = new CommonIndexModel(pageIndex, pageSize);
            var userId = Context.Session?.UserId;
            if (string.IsNullOrWhiteSpace(userId))
            {
                return AjaxResult.Success(data);
            }

            // type picks which of the user's flows the service returns.
            var flowDatas = ServiceFinder.GetService<WorkProjectFileService>()
                .GetWorkProjectFileFlowIndex(userId, type);
            if (flowDatas?.Count == 0)
            {
                return AjaxResult.Success(data);
            }

            // One file may have several flows, so file IDs are deduplicated before the files are
            // fetched with the optional keyword.
            var fileRecords = flowDatas.Select(t => t.FileID).Distinct().ToArray();
            var files = ServiceFinder.GetService<WorkProjectFileService>()
                .GetAllWorkProjectFiles(fileRecords, kw?.Trim());
            data.Pager.Total = files.Count;
            // Paging happens in memory on the keyword-filtered files. Page 3 of size 10 skips 20
            // and takes 10. The UpdateTime order is applied only within that page.
            var results = files.Skip(data.Pager.PageSize * (data.Pager.PageIndex - 1))
                .Take(data.Pager.PageSize).OrderByDescending(w => w.UpdateTime).ToList();

            var records = new List<WorkProjectFileFlowSimpleDto>();

            foreach (var item in results)
            {
                // For each paged file the first matching flow is used. Its UpdateTime is read with
                // .Value, so a flow without one throws.
                var file = files.FirstOrDefault(w => w.ID == item.ID);
                if (file != null)
                {
                    var flow = flowDatas.FirstOrDefault(t => t.FileID == item.ID);
                    if (flow != null)
                    {
                        records.Add(new WorkProjectFileFlowSimpleDto
                        {
                            ID = item.ID,
                            ProjectID = item.ProjectID,
                            SerialCode = item.SerialCode,
                            Name = file.Title,
                            Extension = file.Ext,
                            Title = item.Title,
                            VersionMessage = $"{item.BigVersion}.{item.Version:D2}",
                            Status = item.Status,
                            AddName = item.AddName,
                            SubmitName = flow.UpdateName,
                            SubmitTime = flow.UpdateTime.Value
                        });
                    }
                }
            }

            // The rows are sorted again by submission time, newest first, so the final order
            // follows the flow and not the file update.
            records = records.OrderByDescending(w => w.SubmitTime).ToList();

            foreach (var item in records)
            {
                data.Results.Add(new
                {
                    ID = item.ID,
                    ProjectID = item.ProjectID,
                    SerialCode = item.SerialCode,
                    Title = item.Title,
                    VersionMessage = item.VersionMessage,
                    Status = item.Status,
                    AddName = item.AddName,
                    SubmitName = item.SubmitName,
                    Name = item.Name,
                    Extension = item.Extension,
                    SubmitTime = item.SubmitTime.ToString("yyyy-MM-dd HH:mm:ss")
                });
            }

            return AjaxResult.Success(data);
        }

        [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
        public AjaxResult WorkProjectFileSubmitIndex(int? pageIndex, int? pageSize, string kw)
        {
            var data = new CommonIndexModel(pageIndex, pageSize);

            var userId = Context.Session?.UserId;
            if (string.IsNullOrWhiteSpace(userId))
            {
                return AjaxResult.Success(data);
            }

            // The flows this user submitted. An empty list returns an empty page.
            var flowDatas = ServiceFinder.GetService<WorkProjectFileService>()
                .GetWorkProjectFileSubmitIndex(userId);
            if (flowDatas.Count == 0)
            {
                return AjaxResult.Success(data);
            }

            // Flow records for all the flows are fetched at once by a comma-joined ID list, then
            // grouped per flow in memory.
            var flowIds = string.Join(",", flowDatas.Select(t => t.ID));
            var recordDatas = ServiceFinder.GetService<WorkProjectFileService>()
                .WorkProjectFileFlowRecordGet(flowIds);

            var fileRecords = flowDatas.Select(t => t.FileID).Distinct().ToArray();
            var files = ServiceFinder.GetService<WorkProjectFileService>()
                .GetAllWorkProjectFiles(fileRecords, kw?.Trim());
            data.Pager.Total = files.Count;
            // Same in-memory paging as the flow index: skip (page - 1) times size, then take size.
            var results = files.Skip(data.Pager.PageSize * (data.Pager.PageIndex - 1))
                .Take(data.Pager.PageSize).ToList();

            foreach (var item in results)
            {
                //   数据处理 流程数据 
                var flow = flowDatas.FirstOrDefault(t => t.FileID == item.ID);
                if (flow != null)
                {
                    var records = recordDatas?.Where(t => t.FlowID == flow.ID);
                    // IsBack is 1 when the flow has no record beyond Step 1, for example a flow
                    // that no later step has handled yet.
                    var isBack = records == null || records.FirstOrDefault(t => t.Step != 1) == null;

                    // IsSign is 1 for the statuses 1 and 10, the same statuses that check-in
                    // accepts.
                    data.Results.Add(new
                    {
                        ID = item.ID,
                        ProjectID = item.ProjectID,
                        SerialCode = item.SerialCode,
                        Title = item.Title,
                        VersionMessage = $"{item.BigVersion}.{item.Version:D2}",
                        Status = item.Status,
                        AddName = item.AddName,
                        SubmitName = flow.AddName,
                        AddTime = flow.AddTime,
                        SubmitTime = flow.AddTime.ToString("yyyy-MM-dd HH:mm:ss"),
                        IsSign = item.Status == 1 || item.Status == 10 ? 1 : 0,
                        IsBack = isBack ? 1 : 0
                    });
                }
            }

            // Sorting by the dynamic AddTime member puts the newest submissions first, but only
            // within the current page.
            data.Results = data.Results.OrderByDescending(w => ((dynamic)w).AddTime).ToList();
            return AjaxResult.Success(data);
        }

        [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
        public AjaxResult WorkProjectFileFlowLogIndex(string fileID, int? status = 1)
        {
            var datas = new List<dynamic>();
            if (string.IsNullOrWhiteSpace(fileID))
            {
                return AjaxResult.Success(datas);
            }

            var fileSource = ServiceFinder.GetService<WorkProjectFileService>().SingleWorkProjectFile(fileID);
            if (fileSource == null)
            {
                return AjaxResult.Success(datas);
            }

            // status defaults to 1. With no matching flow, an empty list is returned instead of an
            // error.
            var flow = ServiceFinder.GetService<WorkProjectFileService>().WorkProjectFileFlowGet(fileID, status);
            if (flow == null)
            {
                return AjaxResult.Success(datas);
            }

            var records = ServiceFinder.GetService<WorkProjectFileService>().WorkProjectFileFlowRecordGet(flow.ID);


            // Each record becomes one line of text: handler name, time, then description. IsRemark
            // tells the client whether a remark exists to show.
            datas = records.Select(item => (dynamic)new
                {
                    ID = item.ID,
                    Message = $"{item.AddName}于{item.AddTime:yyyy-MM-dd HH:mm:ss}{item.Description}",
                    HandleStatus = item.HandleStatus,
                    IsRemark = !string.IsNullOrWhiteSpace(item.HandleRemark) ? 1 : 0,
                })
                .ToList();
            return AjaxResult.Success(datas);
        }

        public AjaxResult WorkProjectFileBack()
        {
            var setting = ServiceFinder.GetService<WorkProjectFileService>().SingleSetting();
            // A backup root is required. StorageDir is not checked here, even though most task
            // types read from it.
            if (setting == null || string.IsNullOrWhiteSpace(setting.PlaceonPath))
            {
                return AjaxResult.Error("缺少目录备份的配置", 500);
            }

            var storePath = Path.IsPathRooted(setting.StorageDir)
                ? setting.StorageDir
                : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, setting.StorageDir);
            var backPath = Path.IsPathRooted(setting.PlaceonPath)
                ? setting.PlaceonPath
                : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, setting.PlaceonPath);

            // Each task is one queued change to mirror into the backup tree. Every helper records
            // its own outcome on the task with BackUpdateStatus.
            var tasks = ServiceFinder.GetService<WorkProjectFileService>().BackAll();
            foreach (var item in tasks)
            {
                // Types 1, 2 and 6 copy the current stored file, 3 deletes, 4 moves between
                // folders and 5 renames. Any other type is skipped without a status update.
                switch (item.Type)
                {
                    case 1:
                    {
                        this.UploadFile(storePath, backPath, item);
                        break;
                    }
                    case 2:
                    {
                        this.SignFile(storePath, backPath, item);
                        break;
                    }
                    case 3:
                    {
                        this.DeleteFile(storePath, backPath, item);
                        break;
                    }
                    case 4:
                    {
                        this.MoveFile(backPath, item);
                        break;
                    }
                    case 5:
                    {
                        this.ModFile(backPath, item);
                        break;
                    }
                    case 6:
                    {
                        this.PublishFile(storePath, backPath, item);
                        break;
                    }
                }
            }

            // The count covers every task fetched, including skipped and failed ones.
            return AjaxResult.Success($"共备份{tasks.Count}份文件");
        }

        /// <summary>
        /// Copies one stored file into the backup tree. Status 2 with a remark marks a failure and
        /// status 3 a success, and both are written back through BackUpdateStatus.
        /// </summary>
        private void UploadFile(string? storageDir, string backPath, WorkProject_FileBackLog back)
        {
            // OriginFilePath is relative to the storage root, like a file record's SavePath.
            var fileTarget = Path.Combine(storageDir, back.OriginFilePath);
            if (!File.Exists(fileTarget))
            {
                back.Status = 2;
                back.Remark = "未找到文件";
                Kernel.ServiceFinder.GetService<WorkProjectFileService>().BackUpdateStatus(back);
                return;
            }

            // ToTarget returns the backup folder and the backup file path, both relative to the
            // backup root. Empty strings mean the file or its project is gone.
            var targetPath = ToTarget(fileId: back.FileID, originFilePath: back.OriginFilePath);
            var pathDestRelative = targetPath.Item1;
            var fileDestRelative = targetPath.Item2;

            var pathDest = Path.Combine(backPath, pathDestRelative);
            var targetFile = Path.Combine(backPath, fileDestRelative);
            // The emptiness check comes after Path.Combine, which is harmless: the combined values
            // are not used when this check fails.
            if (string.IsNullOrWhiteSpace(pathDestRelative))
            {
                back.Status = 2;
                back.Remark = "未找到文件备份路径";
                Kernel.ServiceFinder.GetService<WorkProjectFileService>().BackUpdateStatus(back);
                return;
            }

            if (!Directory.Exists(pathDest))
            {
                Directory.CreateDirectory(pathDest);
            }

            // An existing backup copy is overwritten so the backup holds the latest content for
            // that name.
            File.Copy(sourceFileName: fileTarget, destFileName: targetFile, overwrite: true);

            back.Status = 3; //   文件备份成功
            Kernel.ServiceFinder.GetService<WorkProjectFileService>().BackUpdateStatus(back);
        }

        /// <summary>
        /// Identical in steps and outcomes to UploadFile. The task type only changes which helper
        /// is called.
        /// </summary>
        private void SignFile(string? storageDir, string backPath, WorkProject_FileBackLog back)
        {
            var fileTarget = Path.Combine(storageDir, back.OriginFilePath);
            if (!File.Exists(fileTarget))
            {
                back.Status = 2;
                back.Remark = "未找到文件";
                Kernel.ServiceFinder.GetService<WorkProjectFileService>().BackUpdateStatus(back);
                return;
            }

            var targetPath = ToTarget(fileId: back.FileID, originFilePath: back.OriginFilePath);
            var pathDestRelative = targetPath.Item1;
            var fileDestRelative = targetPath.Item2;

            var pathDest = Path.Combine(backPath, pathDestRelative);
            var targetFile = Path.Combine(backPath, fileDestRelative);
            if (string.IsNullOrWhiteSpace(pathDestRelative))
            {
                back.Status = 2;
                back.Remark = "未找到文件备份路径";
                Kernel.ServiceFinder.GetService<WorkProjectFileService>().BackUpdateStatus(back);
                return;
            }

            if (!Directory.Exists(pathDest))
            {
                Directory.CreateDirectory(pathDest);
            }

            File.Copy(sourceFileName: fileTarget, destFileName: targetFile, overwrite: true);

            back.Status = 3; //   文件备份成功
            Kernel.ServiceFinder.GetService<WorkProjectFileService>().BackUpdateStatus(back);
        }

        /// <summary>
        /// Removes the backup copies named in the task and the matching version files in storage,
        /// then deletes the storage folder if it is left empty.
        /// </summary>
        private void DeleteFile(string? storageDir, string backPath, WorkProject_FileBackLog back)
        {
            // Only the folder part of ToTarget is used. Empty strings make pathDest the backup
            // root itself.
            var targetPath = ToTarget(fileId: back.FileID, originFilePath: back.OriginFilePath);
            var pathDestRelative = targetPath.Item1;

            var pathDest = Path.Combine(backPath, pathDestRelative);

            //   获取隶属目录
            var filesFolder = Path.GetDirectoryName(back.OriginFilePath) ?? "";
            // The storage folder of the file, joined from StorageDir and the folder part of
            // OriginFilePath.
            var filesFolderFull = Path.Combine(storageDir, filesFolder);

            // OriginFileName holds several base names separated by '|'. Each one plus
            // OriginFileExt names one backup copy.
            var files = back.OriginFileName.Split('|');
            foreach (var file in files)
            {
                var fileFull = file + back.OriginFileExt;
                var fileDest = Path.Combine(pathDest, fileFull);
                if (File.Exists(fileDest))
                {
                    File.Delete(fileDest);
                }

                //   删除版本文件
                var index = file.LastIndexOf('.');
                // The storage version name is the text from one character before the last dot
                // onward. The base name "abc1.02" with ".dwg" gives "1.02.dwg" in the storage
                // folder.
                if (index != -1)
                {
                    var fileVersion = file[(index - 1)..] + back.OriginFileExt;
                    var fileVersionDest = Path.Combine(filesFolderFull, fileVersion);
                    if (File.Exists(fileVersionDest))
                    {
                        File.Delete(fileVersionDest);
                    }
                }
            }

            // The folder is removed only when it holds no files and no subfolders, so any
            // remaining version keeps it in place.
            if (Directory.Exists(filesFolderFull) && Directory.GetFiles(filesFolderFull).Length == 0 &&
                Directory.GetDirectories(filesFolderFull).Length == 0)
            {
                Directory.Delete(filesFolderFull);
            }


            back.Status = 3; //   文件备份成功
            Kernel.ServiceFinder.GetService<WorkProjectFileService>().BackUpdateStatus(back);
        }

        /// <summary>
        /// Moves backup copies from the backup folder of the old path to that of the new path. Each
        /// file is copied with overwrite and then deleted from the old place.
        /// </summary>
        private void MoveFile(string backPath, WorkProject_FileBackLog back)
        {
            var originTarget = ToTarget(fileId: back.FileID, originFilePath: back.OriginFilePath);
            var originDest = Path.Combine(backPath, originTarget.Item1);

            // The same file ID is mapped twice, once with its old relative path and once with its
            // new one, so both folders follow the ToTarget layout.
            var targetTarget = ToTarget(fileId: back.FileID, originFilePath: back.TargetFilePath);
            var targetDest = Path.Combine(backPath, targetTarget.Item1);
            // If either side cannot be mapped the task fails with status 2 and nothing is touched.
            if (string.IsNullOrWhiteSpace(originTarget.Item1) || string.IsNullOrWhiteSpace(targetTarget.Item1))
            {
                back.Status = 2;
                back.Remark = "未找到文件原始或者目标备份路径";
                Kernel.ServiceFinder.GetService<WorkProjectFileService>().BackUpdateStatus(back);
                return;
            }

            if (!Directory.Exists(targetDest))
            {
                Directory.CreateDirectory(targetDest);
            }

            var files = back.OriginFileName.Split('|');
            foreach (var file in files)
            {
                var fileFull = file + back.OriginFileExt;
                var fileOrigin = Path.Combine(originDest, fileFull);
                // Names missing from the old folder are skipped, so a partial earlier move can be
                // repeated.
                if (File.Exists(fileOrigin))
                {
                    var fileTarget = Path.Combine(targetDest, fileFull);
                    File.Copy(sourceFileName: fileOrigin, destFileName: fileTarget, overwrite: true);
                    File.Delete(fileOrigin);
                }
            }


            back.Status = 3; //   文件备份成功
            Kernel.ServiceFinder.GetService<WorkProjectFileService>().BackUpdateStatus(back);
        }

        /// <summary>
        /// Renames backup copies inside one folder. The task's origin and target name lists pair up
        /// by position.
        /// </summary>
        private void ModFile(string backPath, WorkProject_FileBackLog back)
        {
            var originTarget = ToTarget(fileId: back.FileID, originFilePath: back.OriginFilePath);
            var originDest = Path.Combine(backPath, originTarget.Item1);
            // Both lists are '|'-separated. The i-th origin name becomes the i-th target name, and
            // both keep OriginFileExt.
            var originFiles = back.OriginFileName.Split('|');
            var targetFiles = back.TargetFileName.Split('|');
            var index = 0;
            foreach (var item in originFiles)
            {
                var fileFull = item + back.OriginFileExt;
                var fileOrigin = Path.Combine(originDest, fileFull);
                if (File.Exists(fileOrigin))
                {
                    // The target list must have at least as many entries as the origin list, or
                    // indexing throws.
                    var targetName = targetFiles[index];
                    var fileTarget = Path.Combine(originDest, targetName + back.OriginFileExt);
                    // File.Move with overwrite replaces any file already holding the new name.
                    File.Move(sourceFileName: fileOrigin, destFileName: fileTarget, overwrite: true);
                }

                // The index advances even when an origin file is missing, so the later pairs stay
                // aligned.
                index++;
            }

            back.Status = 3; //   文件备份成功
            Kernel.ServiceFinder.GetService<WorkProjectFileService>().BackUpdateStatus(back);
        }

        /// <summary>
        /// Identical in steps and outcomes to UploadFile.
        /// </summary>
        private void PublishFile(string? storageDir, string backPath, WorkProject_FileBackLog back)
        {
            var fileTarget = Path.Combine(storageDir, back.OriginFilePath);
            if (!File.Exists(fileTarget))
            {
                back.Status = 2;
                back.Remark = "未找到文件";
                Kernel.ServiceFinder.GetService<WorkProjectFileService>().BackUpdateStatus(back);
                return;
            }

            var targetPath = ToTarget(fileId: back.FileID, originFilePath: back.OriginFilePath);
            var pathDestRelative = targetPath.Item1;
            var fileDestRelative = targetPath.Item2;

            var pathDest = Path.Combine(backPath, pathDestRelative);
            var targetFile = Path.Combine(backPath, fileDestRelative);
            if (string.IsNullOrWhiteSpace(pathDestRelative))
            {
                back.Status = 2;
                back.Remark = "未找到文件备份路径";
                Kernel.ServiceFinder.GetService<WorkProjectFileService>().BackUpdateStatus(back);
                return;
            }

            if (!Directory.Exists(pathDest))
            {
                Directory.CreateDirectory(pathDest);
            }

            File.Copy(sourceFileName: fileTarget, destFileName: targetFile, overwrite: true);

            back.Status = 3; //   文件备份成功
            Kernel.ServiceFinder.GetService<WorkProjectFileService>().BackUpdateStatus(back);
        }

        /// <summary>
        /// Maps a storage-relative file path to a backup folder and file named by the project's
        /// year and name. The file name is the title followed by the stored version name.
        /// </summary>
        private Tuple<string, string> ToTarget(string fileId, string originFilePath)
        {
            // Both the file record and its project must still exist. Otherwise both parts are
            // empty.
            var file = Kernel.ServiceFinder.GetService<WorkProjectFileService>().SingleWorkProjectFile(fileId);
            if (file != null)
            {
                var project = Kernel.ServiceFinder.GetService<ProjectService>().Single(file.ProjectID);
                if (project != null)
                {
                    // 存储路径按平台分隔符保存（Windows 为 \，Linux 为 /），两种都要拆分
                    var splitTemp = originFilePath.Split(['\\', '/'], StringSplitOptions.None);
                    // Holds the last segment, the stored name such as "0.01.dwg", so the backup
                    // file becomes title plus that, for example "Spec0.01.dwg".
                    var fileExt = splitTemp[^1];
                    // With no year 3 segments are dropped, otherwise 4. Trace without a year:
                    // "a/b/c/S/0.01.dwg" has 5 segments, so the count is 2 copied from index 1,
                    // giving "b/c".
                    var subtract = project.Year == null ? 3 : 4;
                    var contentLength = splitTemp.Length - subtract;
                    var pathArr = new string[contentLength];
                    // Trace with a year: "a/b/c/d/S/0.01.dwg" has 6 segments, so the count is 2
                    // copied from index 2, giving "c/d". In both cases the serial folder and the
                    // file name are dropped.
                    Array.Copy(sourceArray: splitTemp, sourceIndex: subtract - 2, destinationArray: pathArr,
                        destinationIndex: 0, length: contentLength);
                    // With no middle segments left, the file goes straight into the project
                    // folder.
                    if (contentLength > 0)
                    {
                        var pathTemp = Path.Combine(pathArr);
                        // Path.Combine skips the empty string when there is no year, so the folder
                        // becomes ProjectName/b/c instead of Year/ProjectName/b/c.
                        var pathDest = Path.Combine(project.Year?.ToString() ?? "", project.Name, pathTemp);
                        var fileDest = Path.Combine(pathDest, file.Title + fileExt);
                        return new Tuple<string, string>(item1: pathDest, item2: fileDest);
                    }
                    else
                    {
                        var pathDest = Path.Combine(project.Year?.ToString() ?? "", project.Name);
                        var fileDest = Path.Combine(pathDest, file.Title + fileExt);
                        return new Tuple<string, string>(item1: pathDest, item2: fileDest);
                    }
                }
            }

            // Callers check the first part for emptiness to detect this case.
            return new Tuple<string, string>(item1: "", item2: "");
        }

        /// <summary>
        /// Copies every stored file of every record into the backup tree in one pass, without the
        /// task queue. It has no authorize attribute.
        /// </summary>
        public AjaxResult HistoryFileBackSync()
        {
            var setting = ServiceFinder.GetService<WorkProjectFileService>().SingleSetting();
            if (setting == null || string.IsNullOrWhiteSpace(setting.StorageDir) ||
                string.IsNullOrWhiteSpace(setting.PlaceonPath))
            {
                return AjaxResult.Error("缺少目录备份的配置", 500);
            }

            var storePath = Path.IsPathRooted(setting.StorageDir)
                ? setting.StorageDir
                : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, setting.StorageDir);
            var backPath = Path.IsPathRooted(setting.PlaceonPath)
                ? setting.PlaceonPath
                : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, setting.PlaceonPath);

            // An empty category and an empty title list are passed. What that returns is decided
            // by the service, and every record it returns is processed.
            var workProjectFiles = ServiceFinder.GetService<WorkProjectFileService>()
                .GetAllWorkProjectFiles(string.Empty, new List<string>());
            foreach (var workProjectFile in workProjectFiles)
            {
                // Records whose current file is missing on disk are skipped entirely, including
                // their older versions.
                var sourceFilePath = Path.Combine(storePath, workProjectFile.SavePath);
                if (File.Exists(sourceFilePath))
                {
                    // The whole folder is copied, not just the current file, so every version and
                    // any cached encrypted file go along.
                    var sourceFolder = Path.GetDirectoryName(sourceFilePath);
                    var relativePath = ToTarget(workProjectFile.ID, workProjectFile.SavePath);
                    var targetFolder = Path.Combine(backPath, relativePath.Item1);
                    if (!string.IsNullOrWhiteSpace(targetFolder))
                    {
                        if (!Directory.Exists(targetFolder))
                        {
                            Directory.CreateDirectory(targetFolder);
                        }

                        if (Directory.Exists(sourceFolder))
                        {
                            DirectoryInfo directory = new DirectoryInfo(sourceFolder);
                            var allFile = directory.GetFiles();
                            if (allFile != null && allFile.Length > 0)
                            {
                                foreach (var item in allFile)
                                {
                                    var filename = item.Name;
                                    // Each copy is named title plus stored name, for example
                                    // "Spec" with "0.01.dwg" becomes "Spec0.01.dwg", matching the
                                    // name ToTarget builds for the current version.
                                    var targetFilePath = Path.Combine(targetFolder, workProjectFile.Title + filename);
                                    File.Copy(sourceFileName: item.FullName, destFileName: targetFilePath,
                                        overwrite: true);
                                }
                            }
                        }
                    }
                }
            }

            return AjaxResult.Success("操作成功");
        }

        #region private

        /// <summary>
        /// Tells whether a path resolves inside baseDir. Upload uses it to keep client-supplied
        /// temp paths within the configured temp directory.
        /// </summary>
        private static bool IsUnderDirectory(string path, string baseDir)
        {
            // GetFullPath resolves "." and ".." segments, so "/tmp/up/../etc/x" is compared as
            // "/tmp/etc/x" and rejected for base "/tmp/up".
            var fullBase = Path.GetFullPath(baseDir);
            // The trailing separator stops a sibling with a longer name from matching: base
            // "/tmp/up" must not accept "/tmp/upload/x".
            if (!fullBase.EndsWith(Path.DirectorySeparatorChar))
            {
                fullBase += Path.DirectorySeparatorChar;
            }

            // The comparison ignores case, so paths that differ only by letter case still count as
            // inside the base.
            return Path.GetFullPath(path).StartsWith(fullBase, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Returns the storage folder for a file, built from StorageDir, Template_File and
        /// SerialCode, plus the encryption and versioning flags. A missing setting gives an empty
        /// path and both flags false.
        /// </summary>
        private Tuple<string, bool, bool> GetFileSetting(WorkProject_FileCatalog cat, WorkProject_File file)
        {
            var fileSetting = ServiceFinder.GetService<WorkProjectFileService>().SingleSetting();
            if (fileSetting == null)
            {
                return new Tuple<string, bool, bool>("", false, false);
            }

            // Forward slashes are replaced with the platform separator so the folder path is
            // uniform.
            var targetStorageDir = Path.Combine(fileSetting.StorageDir, cat.Template_File, file.SerialCode)
                .Replace('/', Path.DirectorySeparatorChar);

            // A catalog flag of 1 forces the feature on and 0 defers to the global setting's value
            // of 1. Any other value, such as 2, turns it off.
            var isEncryption = cat.IsEncryption switch
            {
                1 => true,
                0 when fileSetting?.Encryption == 1 => true,
                _ => false,
            };
            var isVersion = cat.IsVersion switch
            {
                1 => true,
                0 when fileSetting?.Version == 1 => true,
                _ => false,
            };


            return new Tuple<string, bool, bool>(targetStorageDir, isEncryption, isVersion);
        }

        /// <summary>
        /// Returns an error flag, a download name and a physical path. The encrypted copy is cached
        /// next to the file's versions and named by version.
        /// </summary>
        private static (bool, string, string) GenerateEncryptFile(string storageDir, WorkProject_File file)
        {
            try
            {
                //   获取加密目录

                var filesFolder = Path.GetDirectoryName(file.SavePath) ?? "";
                // The cache name follows the version, so 0.01 produces "0.01.bin". A new version
                // gets a new encrypted file, and an older cached copy is never reused for it.
                var encryptFileName = $"{file.BigVersion}.{file.Version:D2}.bin";
                var encryptFullPath = Path.Combine(storageDir, filesFolder, encryptFileName);
                // When the cached copy already exists it is returned without reading the source or
                // the key again.
                if (!File.Exists(encryptFullPath))
                {
                    var filePath = Path.Combine(storageDir, file.SavePath);

                    if (string.IsNullOrWhiteSpace(file.SavePath) || !File.Exists(filePath))
                    {
                        return (true, "", "");
                    }

                    if (string.IsNullOrWhiteSpace(file.EncryptKey))
                    {
                        return (true, "", "");
                    }

                    // The key is the per-file value generated at upload. The encrypted output is
                    // written straight into the storage folder.
                    var encryptor = new FileEncryptor(key: file.EncryptKey);
                    encryptor.EncryptFile(filePath, encryptFullPath);
                    return (false, $"{file.Title}.bin", encryptFullPath);
                }
                else
                {
                    return (false, $"{file.Title}.bin", encryptFullPath);
                }
            }
            catch (Exception)
            {
                // Any exception, from path building or from encryption, becomes the error result,
                // and the caller reports a generic failure.
                return (true, "", "");
            }
        }

        #endregion


        /// <summary>
        /// Maps an entry to an icon key. Type 0 is always a folder. Otherwise the extension, with
        /// dots trimmed and lowercased, is matched against fixed lists, and anything unmatched or
        /// blank gets the fallback key. Within this module it is only called with type 0.
        /// </summary>
        private static string GetExtensionType(int type, string ext)
        {
            //   wenjianjia a-3D cad excel PDF PPT tupian TXT weizhi word yasuobao
            if (type == 0)
            {
                return "wenjianjia";
            }

            if (string.IsNullOrWhiteSpace(ext))
            {
                return "weizhi";
            }

            // Both leading and trailing dots are trimmed, so ".PDF" and "pdf." both become "pdf".
            // Multi-part entries such as "tar.gz" match only when the whole extension is exactly
            // that.
            ext = ext.Trim('.').ToLower();
            if (new List<string>() { "dwg", "dws", "dwt", "dxf" }.Contains(ext))
            {
                return "cad";
            }

            if (new List<string>() { "nwd", "nwf", "nwc", "vue", "stp", "step" }.Contains(ext))
            {
                return "a-3D";
            }

            if (new List<string>()
                {
                    "jpg", "jpeg", "png", "gif", "bmp", "\u200Ctif", "tiff", "webp", "svg", "heif", "heic", "raw",
                }
                .Contains(ext))
            {
                return "tupian";
            }

            if (new List<string>()
                {
                    "zip", "rar", "arj", "gz", "z", "tar.gz", "tgz", "7z", "bz2", "tar.bz2", "xz", "lzma",
                }
                .Contains(ext))
            {
                return "yasuobao";
            }

            if (ext is "doc" or "docx")
            {
                return "word";
            }

            if (ext is "xls" or "xlsx")
            {
                return "excel";
            }

            if (ext == "pdf")
            {
                return "PDF";
            }

            if (ext == "ppt")
            {
                return "PPT";
            }

            if (ext == "txt")
            {
                return "TXT";
            }

            return "weizhi";
        }
    }
}
