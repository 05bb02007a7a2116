/*
 * Manages engineering files kept under one configured storage root: settings, permission-filtered
 * listings through UACProvider, upload, check-in, rename, move, publish, rollback and delete. Each
 * change updates the file row, adds a version log when a version is made, writes a file log
 * describing the action, and adds a back-log row whose Type names the action (1 upload, 2
 * check-in, 3 version removal, 4 move, 5 rename, 6 publish, 7 add-and-publish). The approval
 * methods share one open flow per file. The flow moves through steps 1, 2, 3 and 10, held in the
 * file's Status and the flow's CurrentStep. Submission needs Status 1 or 10, and each review must
 * name the current step.
 */
using DrabeNex.DccService.Framework.Connector.RedisLite;
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Core.DBAccess;
using DrabeNex.DccService.Framework.Core.DBAccess.Entities;
using DrabeNex.DccService.KernelModules.Project.Core.DBAccess;
using DrabeNex.DccService.KernelModules.Project.Core.Service;
using DrabeNex.DccService.KernelModules.Project.Core.Service.UACLite;
using DrabeNex.DccService.KernelModules.Project.Models;
using DrabeNex.DccService.KernelModules.Project.Utility;
using DrabeNex.DccService.Framework.Contracts;
using DrabeNex.DccCore.Utility;
using System.Text.RegularExpressions;
using DBEntity = DrabeNex.DccService.KernelModules.Project.Core.DBAccess.Entities;
using System.IO;

namespace DrabeNex.DccService.KernelModules.Project.Core.Services
{
    /// <summary>
    /// 工程文件服务类
    /// </summary>
    public class WorkProjectFileService : BaseProjectSerivce
    {
        #region 构造函数

        public WorkProjectFileService(RedisProviderFactory cached, UnionDBFactory dbFactory)
            : base(cached, dbFactory)
        {
        }

        #endregion

        #region 方法
        /// <summary>
        /// Returns the single settings row, or a new blank one when none is stored. Callers
        /// therefore never receive null and cannot use null to tell a missing row from an empty
        /// one.
        /// </summary>
        public DBEntity.WorkProject_FileSetting SingleSetting()
        {
            WorkProjectFileSettingAccess access = new WorkProjectFileSettingAccess(DBFactory.KernelFactory.Value.Context);
            return access.Single() ?? new DBEntity.WorkProject_FileSetting();
        }

        /// <summary>
        /// Inserts the settings on the first save and afterwards edits the stored row in place, so
        /// this method never writes a second settings row. The returned DTO carries whichever
        /// object was saved.
        /// </summary>
        public AnyDTO<DBEntity.WorkProject_FileSetting> SaveSetting(DBEntity.WorkProject_FileSetting model)
        {
            // TempDir and StorageDir are trimmed without a null check, so both must be set.
            // PlaceonPath may be null and then stays null.
            model.TempDir = model.TempDir.Trim();
            model.StorageDir = model.StorageDir.Trim();
            model.PlaceonPath = model.PlaceonPath?.Trim();

            WorkProjectFileSettingAccess access = new WorkProjectFileSettingAccess(DBFactory.KernelFactory.Value.Context);
            DBEntity.WorkProject_FileSetting entity = access.Single();
            if (entity == null)
            {
                access.Insert(model);
                return AnyDTO<DBEntity.WorkProject_FileSetting>.Success("新增成功", model);
            }
            else
            {
                // Only these fields and the update info are copied onto the stored row. TempDir
                // and StorageDir keep their stored values, so the trimmed directories above take
                // effect only on the first insert, and every stored SavePath keeps resolving
                // against the same root.
                entity.PlaceonPath = model.PlaceonPath;
                entity.Encryption = model.Encryption;
                entity.Version = model.Version;
                entity.InitDomain = model.InitDomain;
                entity.InitDomainUserName = model.InitDomainUserName;
                entity.InitDomainPassword = model.InitDomainPassword;
                entity.IgnorePattern = model.IgnorePattern;
                RenderEBUI(entity, model);
                access.Update(entity);
                return AnyDTO<DBEntity.WorkProject_FileSetting>.Success("更新成功", entity);
            }
        }
        /// <summary>
        /// Builds dashboard figures for one user. It takes the number of distinct files in the
        /// user's flow entries of type 1 and of type 2, counts the files the user may publish and
        /// may edit, and lists the publishable files with project name and formatted version.
        /// </summary>
        public AnyDTO<object> FileStatisticsIndex(string userId)
        {
            // Returned as is when no user is given, so the caller gets zero counts and empty lists
            // rather than an error.
            var result = new
            {
                CheckCount = 0,
                AuditCount = 0,
                PublishCount = 0,
                EditCount = 0,
                PublishResult = new List<object>(),
                AddResult = new List<object>()
            };
            if (string.IsNullOrWhiteSpace(userId))
            {
                return AnyDTO<object>.Success(string.Empty, result);
            }
            WorkProjectFileSettingAccess access1 = new WorkProjectFileSettingAccess(DBFactory.KernelFactory.Value.Context);
            WorkProjectAccess access2 = new WorkProjectAccess(DBFactory.KernelFactory.Value.Context);
            WorkProjectTeamUserAccess access3 = new WorkProjectTeamUserAccess(DBFactory.KernelFactory.Value.Context);
            WorkProjectFileAccess access4 = new WorkProjectFileAccess(DBFactory.KernelFactory.Value.Context);
            WorkProjectFileCatalogAccess access5 = new WorkProjectFileCatalogAccess(DBFactory.KernelFactory.Value.Context);

            WorkProjectFileFlowAccess access9 = new WorkProjectFileFlowAccess(DBFactory.KernelFactory.Value.Context);
            // Distinct counts a file once even when the user has several flow entries for it. Only
            // IDs for which GetAllEntities returns a row are counted, so three entries over two
            // files give at most 2.
            string[] myHandleFileIds = access9.GetUserHandle(userId, 1).Select(w => w.FileID).Distinct().ToArray();
            int myHandleTotal = access4.GetAllEntities(myHandleFileIds).Count;
            string[] mySubmitFileIds = access9.GetUserHandle(userId, 2).Select(w => w.FileID).Distinct().ToArray();
            int mySubmitTotal = access4.GetAllEntities(mySubmitFileIds).Count;


            // One provider is built per call from the settings, project, team, file and catalog
            // access objects and the user. The catalog tree it returns is passed into every later
            // traversal here, so all figures are computed against the same permission tree.
            UACProvider uacProvider = new UACProvider(UACCacher.Instance, access1, access2, access3, access4, access5, userId);
            List<TreeNode> currentTreeNodes = uacProvider.TraverseCatalog(5);

            //我能发布的文件
            var myPublishableFiles = uacProvider.TraverseTop(15, Array.Empty<string>(), String.Empty, null, null, null, null, currentTreeNodes, null, true);
            // Project names are fetched in one query for all distinct project IDs and matched in
            // memory. A project that isn't found gives an empty name instead of failing.
            string[] projectIds = myPublishableFiles.Select(t => t.ProjectID).Distinct().ToArray();
            List<DBEntity.WorkProject> allProjects = access2.GetAllEntities(projectIds);
            var _myPublishableList = new List<object>();
            if (myPublishableFiles != null && myPublishableFiles.Count > 0)
            {
                foreach (var myPublishableFile in myPublishableFiles)
                {
                    // Each entry shows the version as v, then BigVersion and a two-digit Version,
                    // so BigVersion 3 and Version 7 read v3.07. The last publish time is shown in
                    // 24-hour form.
                    var data = new
                    {
                        myPublishableFile.ID,
                        myPublishableFile.CatID,
                        myPublishableFile.ProjectID,
                        myPublishableFile.Title,
                        ProjectName = allProjects.FirstOrDefault(t => t.ID == myPublishableFile.ProjectID)?.Name ?? "",
                        PublishVersion = $"v{myPublishableFile.BigVersion}.{myPublishableFile.Version:D2}",
                        PublishTime = myPublishableFile.LastPublishTime.ToString("yyyy-MM-dd HH:mm:ss")
                    };
                    _myPublishableList.Add(data);
                }
            }
            // PublishCount and EditCount come from TraverseCount and TraverseEditCount over the
            // same tree, not from the length of the list built above.
            int _myUpdateCount = uacProvider.TraverseCount(Array.Empty<string>(), string.Empty, null, null, null, null, currentTreeNodes, true, false, 10);
            int _myEditableCount = uacProvider.TraverseEditCount(Array.Empty<string>(), string.Empty, null, null, null, null, currentTreeNodes, true);
            // The success shape has no AddResult field, unlike the blank-user shape above.
            var resu = new
            {
                CheckCount = myHandleTotal,
                AuditCount = mySubmitTotal,
                PublishCount = _myUpdateCount,
                EditCount = _myEditableCount,
                PublishResult = _myPublishableList
            };
            return AnyDTO<object>.Success("操作成功", resu);
        }


        /// <summary>
        /// 我能发布的文件索引
        /// </summary>
        /// <param name="pi"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public List<object> FilePublishIndex(PageInfo pi, string userId, string? kw)
        {
            // A blank user yields an empty page and leaves pi.Total unchanged.
            List<object> resu = new List<object>();
            if (string.IsNullOrWhiteSpace(userId))
            {
                return resu;
            }
            WorkProjectFileSettingAccess access1 = new WorkProjectFileSettingAccess(DBFactory.KernelFactory.Value.Context);
            WorkProjectAccess access2 = new WorkProjectAccess(DBFactory.KernelFactory.Value.Context);
            WorkProjectTeamUserAccess access3 = new WorkProjectTeamUserAccess(DBFactory.KernelFactory.Value.Context);
            WorkProjectFileAccess access4 = new WorkProjectFileAccess(DBFactory.KernelFactory.Value.Context);
            WorkProjectFileCatalogAccess access5 = new WorkProjectFileCatalogAccess(DBFactory.KernelFactory.Value.Context);

            UACProvider uacProvider = new UACProvider(UACCacher.Instance, access1, access2, access3, access4, access5, userId);
            List<TreeNode> currentTreeNodes = uacProvider.TraverseCatalog(5);
            // The whole list is loaded and pi.Total is set to its full size. The arguments match
            // the dashboard's TraverseCount call, with the keyword in place of its first null.
            List<DBEntity.WorkProject_File> files = uacProvider.Traverse(Array.Empty<string>(), string.Empty, kw, null, null, null, currentTreeNodes, true, false, 10);
            pi.Total = files.Count;
            // Pages are 1-based: PageIndex 3 with PageSize 20 skips 40 files and takes the next
            // 20. A PageIndex of 0 gives a negative skip, which LINQ treats as 0, so it returns
            // the first page.
            foreach (var item in files.Skip((pi.PageIndex - 1) * pi.PageSize).Take(pi.PageSize).ToList())
            {
                resu.Add(FileToDynamic(item));
            }
            return resu;
        }

        /// <summary>
        /// 我能编辑的文件索引
        /// </summary>
        /// <param name="pi"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public List<object> FileEditIndex(PageInfo pi, string userId, string? kw)
        {
            List<object> resu = new List<object>();
            if (string.IsNullOrWhiteSpace(userId))
            {
                return resu;
            }

            WorkProjectFileSettingAccess access1 = new WorkProjectFileSettingAccess(DBFactory.KernelFactory.Value.Context);
            WorkProjectAccess access2 = new WorkProjectAccess(DBFactory.KernelFactory.Value.Context);
            WorkProjectTeamUserAccess access3 = new WorkProjectTeamUserAccess(DBFactory.KernelFactory.Value.Context);
            WorkProjectFileAccess access4 = new WorkProjectFileAccess(DBFactory.KernelFactory.Value.Context);
            WorkProjectFileCatalogAccess access5 = new WorkProjectFileCatalogAccess(DBFactory.KernelFactory.Value.Context);

            UACProvider uacProvider = new UACProvider(UACCacher.Instance, access1, access2, access3, access4, access5, userId);
            List<TreeNode> currentTreeNodes = uacProvider.TraverseCatalog(5);
            // Traversed without the trailing arguments used for the publish list, then narrowed in
            // memory below.
            List<DBEntity.WorkProject_File> files = uacProvider.Traverse(Array.Empty<string>(), string.Empty, kw, null, null, null, currentTreeNodes, true);
            // Keeps unpublished files that are in the idle status for their AuthType: Status 1 for
            // AuthType 1 and Status 10 for AuthType 2. These are the values check-in and edit
            // assign, so a file whose Status is 2 or 3 from the approval flow is left out.
            files = files.Where(t => t.IsPublish == false && ((t.AuthType == 1 && t.Status == 1) || (t.AuthType == 2 && t.Status == 10))).ToList();
            pi.Total = files.Count;
            foreach (var item in files.Skip((pi.PageIndex - 1) * pi.PageSize).Take(pi.PageSize).ToList())
            {
                resu.Add(FileToDynamic(item));
            }
            return resu;
        }

        /// <summary>
        /// 工程文件索引
        /// </summary>
        /// <param name="pi">分页信息</param>
        /// <param name="userId">用户ID</param>
        /// <param name="projectId">项目ID</param>
        /// <param name="catalogId">目录标识</param>
        /// <returns></returns>
        public List<object> FileIndex(PageInfo pi, string userId, string projectId, string catalogId)
        {
            // All three identifiers are required. Any blank one returns an empty list with
            // pi.Total unchanged.
            List<object> resu = new List<object>();
            if (string.IsNullOrWhiteSpace(userId))
            {
                return resu;
            }
            if (string.IsNullOrWhiteSpace(projectId))
            {
                return resu;
            }
            if (string.IsNullOrWhiteSpace(catalogId))
            {
                return resu;
            }
            WorkProjectFileSettingAccess access1 = new WorkProjectFileSettingAccess(DBFactory.KernelFactory.Value.Context);
            WorkProjectAccess access2 = new WorkProjectAccess(DBFactory.KernelFactory.Value.Context);
            WorkProjectTeamUserAccess access3 = new WorkProjectTeamUserAccess(DBFactory.KernelFactory.Value.Context);
            WorkProjectFileAccess access4 = new WorkProjectFileAccess(DBFactory.KernelFactory.Value.Context);
            WorkProjectFileCatalogAccess access5 = new WorkProjectFileCatalogAccess(DBFactory.KernelFactory.Value.Context);


            // The project ID is passed to the provider as its only project.
            UACProvider uacProvider = new UACProvider(UACCacher.Instance, access1, access2, access3, access4, access5, userId, new string[] { projectId });
            List<TreeNode> currentTreeNodes = uacProvider.TraverseCatalog(5);
            if (currentTreeNodes == null)
            {
                return resu;
            }
            // Finds the project's root node and then the requested catalog inside it through
            // Single. If either lookup fails, currentCatalog is null.
            TreeNode? currentCatalog = currentTreeNodes.FirstOrDefault(t => t.ProjectID == projectId)?.Single(catalogId);
            // The catalog needs CanRead or CanAttachRead. If both are false, or no such catalog
            // exists, the caller gets an empty list.
            if (currentCatalog == null || currentCatalog.Permissions.CanRead == false && currentCatalog.Permissions.CanAttachRead == false)
            {
                return resu;
            }
            else
            {
                // Sub-catalog entries come first in the result. They are not paged, they appear
                // again on every page, and pi.Total does not include them, since it counts files
                // only.
                resu.AddRange(currentCatalog.Children.Select(item => new
                {
                    item.Type,
                    item.ID,
                    item.Name,
                    item.Permissions.CanAccess,
                    ExtensionType = GetExtensionType(0, "")
                }).ToList());
            }
            // Children is cleared after the sub-entries have been listed, so the single node
            // handed to Traverse carries no sub-catalogs. This also changes the node held in
            // currentTreeNodes, which is not read again here.
            currentCatalog.Children.Clear();
            var files = uacProvider.Traverse(new string[] { projectId }, catalogId, null, null, null, null, new List<TreeNode>(1) { currentCatalog });
            pi.Total = files.Count;
            files = files.Skip((pi.PageIndex - 1) * pi.PageSize).Take(pi.PageSize).ToList();
            // FileToDynamic receives the catalog node and the user here, unlike the publish and
            // edit lists, which pass the file alone.
            resu.AddRange(files.Select(item => FileToDynamic(item, currentCatalog, userId)));
            return resu;
        }

        /// <summary>
        /// 搜索工程文件索引
        /// </summary>
        /// <param name="pi">分页信息</param>
        /// <param name="userId">用户ID</param>
        /// <param name="catType">文件目录类型</param>
        /// <param name="projectId">项目ID</param>
        /// <param name="catalogId">目录标识</param>
        /// <param name="catFilter">目录过滤器(1:本目录,0:所有目录)</param>
        /// <param name="kw">关键字</param>
        /// <param name="timeFilter">时间过滤器(1:一个月,2:一个季度,3:一年,4:本周建档,5:本月建档,6:本月修改,7:自定义建档,8:自定义修改)</param>
        /// <param name="startDate">开始时间</param>
        /// <param name="endDate">结束时间</param>
        /// <returns></returns>
        public List<object> FileSearchIndex(PageInfo pi, string userId, int? catType, string? projectId, string? catalogId, int? catFilter, string? kw, int? timeFilter, DateTime? startDate, DateTime? endDate)
        {
            // Works out, from catType and catFilter, which projects to check and whether to limit
            // the search to one catalog. It then runs one permission traversal and pages the
            // result. A blank user returns an empty list.
            List<object> resu = new List<object>();
            if (string.IsNullOrWhiteSpace(userId))
            {
                return resu;
            }
            WorkProjectFileSettingAccess access1 = new WorkProjectFileSettingAccess(DBFactory.KernelFactory.Value.Context);
            WorkProjectAccess access2 = new WorkProjectAccess(DBFactory.KernelFactory.Value.Context);
            WorkProjectTeamUserAccess access3 = new WorkProjectTeamUserAccess(DBFactory.KernelFactory.Value.Context);
            WorkProjectFileAccess access4 = new WorkProjectFileAccess(DBFactory.KernelFactory.Value.Context);
            WorkProjectFileCatalogAccess access5 = new WorkProjectFileCatalogAccess(DBFactory.KernelFactory.Value.Context);
            // catFilter defaults to 1, meaning this catalog only. The null, 2 and 3 catalog types
            // therefore return nothing unless 0 is passed explicitly.
            catFilter = catFilter ?? 1;
            string[] checkPermissionProjectIds;
            string catalogIdFilter = string.Empty;
            if (catType == null)
            {
                if (catFilter == 1)
                {
                    return resu;
                }
                // With no catalog type and catFilter 0, an empty project list is passed, the same
                // argument the other listings pass when they are not scoped to a project.
                checkPermissionProjectIds = Array.Empty<string>();
            }
            else if (catType == 2)
            {
                if (catFilter == 1)
                {
                    return resu;

                }
                // For type 2 the projects come from ListWorkProjects filtered by that type and by
                // catalogId. Their IDs become the set checked for permissions.
                checkPermissionProjectIds = access2.ListWorkProjects(null, new int[] { catType.Value }, catalogId).Select(t => t.ID).ToArray();

            }
            else if (catType == 3)
            {
                if (catFilter == 1)
                {
                    return resu;
                }
                // Type 3 catalog IDs carry a project filter and a numeric source after the last
                // hyphen: "P7-2" gives project filter "P7" and CatSource 2. An ID without a
                // hyphen, or with a non-numeric tail, returns an empty list.
                int lastIndex = catalogId.LastIndexOf('-');
                if (lastIndex == -1)
                {
                    return resu;
                }
                string projectIdFilter = catalogId.Substring(0, lastIndex);
                if (!int.TryParse(catalogId[(lastIndex + 1)..], out int CatSource))
                {
                    return resu;
                }
                // The project type passed here is 2, not the requested 3, together with the parsed
                // filter and source.
                checkPermissionProjectIds = access2.ListWorkProjects(null, new int[] { 2 }, projectIdFilter, CatSource).Select(t => t.ID).ToArray();
            }
            else
            {
                // Any other type searches one project, which must be given. catFilter 1 then
                // narrows the search to catalogId, while 0 leaves the catalog filter empty.
                if (string.IsNullOrWhiteSpace(projectId))
                {
                    return resu;
                }
                checkPermissionProjectIds = new string[] { projectId };
                if (catFilter == 1)
                {
                    catalogIdFilter = catalogId;
                }
            }

            UACProvider uacProvider = new UACProvider(UACCacher.Instance, access1, access2, access3, access4, access5, userId, checkPermissionProjectIds);
            List<TreeNode> currentTreeNodes = uacProvider.TraverseCatalog(5);
            // A null tree returns an empty list before any file query.
            if (currentTreeNodes == null)
            {
                return resu;
            }

            // The end date is moved forward one day, so an end date at midnight covers files from
            // the whole of that day. The start date is passed unchanged.
            var files = uacProvider.Traverse(checkPermissionProjectIds, catalogIdFilter, kw, timeFilter, startDate, endDate == null ? null : endDate.Value.AddDays(1), currentTreeNodes);
            pi.Total = files.Count;
            foreach (var item in files.Skip((pi.PageIndex - 1) * pi.PageSize).Take(pi.PageSize).ToList())
            {
                // A file is shown only if its catalog is found in the tree. A page can then hold
                // fewer entries than PageSize while pi.Total still counts every file.
                TreeNode? currentCatalog = currentTreeNodes.FirstOrDefault(t => t.ProjectID == item.ProjectID)?.Single(item.CatID);
                if (currentCatalog != null)
                {
                    resu.Add(FileToDynamic(item, currentCatalog, userId));
                }
            }
            return resu;
        }

        /// <summary>
        /// 添加工程文件
        /// </summary>
        /// <param name="models"></param>
        /// <returns></returns>
        public AnyDTO AddWorkProjectFile(List<DBEntity.WorkProject_File> models)
        {
            // Inserts each file as given and writes three companion rows per file: its first
            // version log, an Upload file log, and a Type 1 back-log entry pointing at its
            // SavePath. The companions read model.ID after the insert.
            WorkProjectFileAccess access1 = new WorkProjectFileAccess(DBFactory.KernelFactory.Value.Context);
            WorkProjectFileLogAccess access2 = new WorkProjectFileLogAccess(DBFactory.KernelFactory.Value.Context);
            WorkProjectFileBackLogAccess access3 = new WorkProjectFileBackLogAccess(DBFactory.KernelFactory.Value.Context);
            WorkProjectFileVersionLogAccess access4 = new WorkProjectFileVersionLogAccess(DBFactory.KernelFactory.Value.Context);
            foreach (var model in models)
            {
                access1.Insert(model);
                // The version log copies the uploaded size, MIME type and MD5. Rollback and delete
                // later copy these same fields back onto the file row.
                DBEntity.WorkProject_FileVersionLog entity4 = new DBEntity.WorkProject_FileVersionLog()
                {
                    ID = Guid.NewGuid().ToString(),
                    FileID = model.ID,
                    Version = model.Version,
                    BigVersion = model.BigVersion,
                    Length = model.Length,
                    MimeType = model.MimeType,
                    CheckMD5 = model.CheckMD5
                };
                RenderEBII(entity4, model);
                RenderEBUI(entity4, model);
                access4.Insert(entity4);

                // The description records the version as BigVersion, a dot, and a two-digit
                // Version, e.g. 0.01 for BigVersion 0 and Version 1.
                DBEntity.WorkProject_FileLog entity2 = new DBEntity.WorkProject_FileLog()
                {
                    ID = Guid.NewGuid().ToString(),
                    FileID = model.ID,
                    ModuleName = "Upload",
                    Description = $"上传文件,版本号{model.BigVersion}.{model.Version:D2}"
                };
                RenderEBII(entity2, model);
                RenderEBUI(entity2, model);
                access2.Insert(entity2);

                // Type 1 tags this back-log entry as an upload. Every back-log row written in this
                // service starts with Status 1.
                DBEntity.WorkProject_FileBackLog entity3 = new DBEntity.WorkProject_FileBackLog()
                {
                    ID = Guid.NewGuid().ToString(),
                    FileID = model.ID,
                    OriginFilePath = model.SavePath,
                    OriginFileName = model.Title,
                    OriginFileExt = model.Ext,
                    Type = 1,
                    Status = 1
                };
                RenderEBII(entity3, model);
                RenderEBUI(entity3, model);
                access3.Insert(entity3);
            }
            // The result lists the IDs in input order. An empty list inserts nothing and still
            // succeeds.
            return AnyDTO.Success("新增成功", models.Select(w => w.ID).ToList());
        }

        /// <summary>
        /// 签入文件
        /// </summary>
        /// <param name="model"></param>
        /// <param name="entity"></param>
        /// <param name="entityCatalogNode"></param>
        /// <param name="stayVersion">2:主版本,1:小版本,0:自动判断</param>
        /// <returns></returns>
        public AnyDTO<DBEntity.WorkProject_File> SignWorkProjectFileFile(DBEntity.WorkProject_File model, DBEntity.WorkProject_File entity, CatalogNode entityCatalogNode, int stayVersion)
        {
            // Stores a newly uploaded copy for an existing file. It either overwrites the current
            // version file or writes a new minor version, then resets the file to its idle status,
            // clears IsPublish and logs the check-in.
            WorkProjectFileSettingAccess access1 = new WorkProjectFileSettingAccess(DBFactory.KernelFactory.Value.Context);
            WorkProjectFileAccess access2 = new WorkProjectFileAccess(DBFactory.KernelFactory.Value.Context);
            WorkProjectFileFlowAccess access3 = new WorkProjectFileFlowAccess(DBFactory.KernelFactory.Value.Context);
            WorkProjectFileVersionLogAccess access4 = new WorkProjectFileVersionLogAccess(DBFactory.KernelFactory.Value.Context);

            // Without settings there is no storage root, so the method stops before touching disk.
            DBEntity.WorkProject_FileSetting? setting = access1.Single();
            if (setting == null)
            {
                return AnyDTO<DBEntity.WorkProject_File>.Error("请先进行文件系统配置", "");
            }
            // A relative StorageDir is resolved against the application base directory. Every
            // method here that touches disk uses this same rule and combines SavePath with the
            // result.
            string storageDir = Path.IsPathRooted(setting.StorageDir) ? setting.StorageDir : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, setting.StorageDir);
            // The directory part of the stored SavePath is the file's own folder. A SavePath with
            // no directory part is rejected.
            var dir = Path.GetDirectoryName(entity.SavePath);
            if (string.IsNullOrWhiteSpace(dir))
            {
                return AnyDTO<DBEntity.WorkProject_File>.Error("未找到当前文件存储目录", "");
            }

            // A flow counts only if it is found with status argument 1, the value the flow methods
            // give a flow that has not reached step 10.
            DBEntity.WorkProject_FileFlow? fileFlow = access3.GetAllByFileID(entity.ID, 1).FirstOrDefault();
            var isDirectVersionUpgrade = entityCatalogNode.IsVersion == 1;

            // The current version file is overwritten in place when a major version is requested
            // (stayVersion 2), when the catalog node does not keep versions (IsVersion not 1), or
            // when the open flow was sent back (IsBack 1). No version log is written on that path.
            // Otherwise stayVersion 1 and 0 both create a new minor version.
            if (stayVersion == 2 || isDirectVersionUpgrade == false || (fileFlow != null && fileFlow.IsBack == 1))
            {
                string catFullPath = Path.Combine(storageDir, dir);
                if (!Directory.Exists(catFullPath))
                {
                    Directory.CreateDirectory(catFullPath);
                }
                string localStorePath = Path.Combine(storageDir, entity.SavePath);
                // The uploaded file at model.SavePath replaces the stored one, and the row's
                // SavePath is kept as it was.
                File.Copy(model.SavePath, localStorePath, true);
                // 同版本覆盖后，旧的加密副本（<版本>.bin，见加密导出）已过期，删除后下次导出重新生成
                File.Delete(Path.Combine(catFullPath, $"{entity.BigVersion}.{entity.Version:D2}.bin"));

            }
            else
            {
                // The pre-increment bumps the minor version before formatting. From BigVersion 2
                // and Version 3, the new file is named 2.04 plus the extension, in the same
                // folder.
                string fileName = $"{entity.BigVersion}.{++entity.Version:D2}{entity.Ext}";
                string fileSavePath = Path.Combine(dir, fileName);
                string catFullPath = Path.Combine(storageDir, dir);
                if (!Directory.Exists(catFullPath))
                {
                    Directory.CreateDirectory(catFullPath);
                }
                string localStorePath = Path.Combine(catFullPath, fileName);
                File.Copy(model.SavePath, localStorePath, true);
                // SavePath now points at the new version file. Nothing here deletes the earlier
                // version files, which rollback and delete rebuild paths to.
                entity.SavePath = fileSavePath;
                // The version log records the new number with the uploaded size, MIME type and
                // MD5.
                var entity3 = new DBEntity.WorkProject_FileVersionLog()
                {
                    ID = Guid.NewGuid().ToString(),
                    FileID = entity.ID,
                    Version = entity.Version,
                    BigVersion = entity.BigVersion,
                    MimeType = model.MimeType,
                    Length = model.Length,
                    CheckMD5 = model.CheckMD5
                };
                RenderEBII(entity3, model);
                RenderEBUI(entity3, model);
                access4.Insert(entity3);
            }
            entity.MimeType = model.MimeType;
            entity.Length = model.Length;
            entity.CheckMD5 = model.CheckMD5;
            // Check-in returns the file to its idle status, 1 for AuthType 1 and 10 otherwise, and
            // clears IsPublish. These are the values the edit list and flow submission look for.
            entity.Status = entity.AuthType == 1 ? 1 : 10;
            // The check-in time is the model's update time when set, and the server clock
            // otherwise.
            entity.LastSignTime = model.UpdateTime ?? DateTime.Now;
            entity.IsPublish = false;
            RenderEBUI(entity, model);
            access2.Update(entity);

            WorkProjectFileLogAccess access = new WorkProjectFileLogAccess(DBFactory.KernelFactory.Value.Context);
            DBEntity.WorkProject_FileLog entity2 = new DBEntity.WorkProject_FileLog()
            {
                ID = Guid.NewGuid().ToString(),
                FileID = entity.ID,
                ModuleName = "Sign",
                Description = $"签入文件，版本号{entity.BigVersion}.{entity.Version:D2}"
            };
            RenderEBII(entity2, model);
            RenderEBUI(entity2, model);
            access.Insert(entity2);
            // After a sent-back flow, a step 0 record reading "check in file again" is added to
            // the flow history. IsBack itself is left as it is; only a passing review decision
            // clears it.
            if (fileFlow != null && fileFlow.IsBack == 1)
            {
                WorkProjectFileFlowRecordAccess access6 = new WorkProjectFileFlowRecordAccess(DBFactory.KernelFactory.Value.Context);
                DBEntity.WorkProject_FileFlowRecord entity6 = new DBEntity.WorkProject_FileFlowRecord()
                {
                    ID = Guid.NewGuid().ToString(),
                    FileID = entity.ID,
                    FlowID = fileFlow.ID,
                    Step = 0,
                    Description = "重新签入文件"
                };
                RenderEBII(entity6, model);
                RenderEBUI(entity6, model);
                access6.Insert(entity6);
            }

            // The Type 2 back-log entry reads SavePath after any change above, so it points at the
            // new minor version file when one was made.
            WorkProjectFileBackLogAccess access5 = new WorkProjectFileBackLogAccess(DBFactory.KernelFactory.Value.Context);
            DBEntity.WorkProject_FileBackLog entity5 = new DBEntity.WorkProject_FileBackLog()
            {
                ID = Guid.NewGuid().ToString(),
                FileID = entity.ID,
                OriginFilePath = entity.SavePath,
                OriginFileName = entity.Title,
                OriginFileExt = entity.Ext,
                Type = 2,
                Status = 1
            };
            RenderEBII(entity5, model);
            RenderEBUI(entity5, model);
            access5.Insert(entity5);
            return AnyDTO<DBEntity.WorkProject_File>.Success("操作成功", entity);
        }

        /// <summary>
        /// 修改工程文件
        /// </summary>
        /// <param name="model">修改实体</param>
        /// <param name="entity">原实体</param>
        /// <returns></returns>
        public AnyDTO<DBEntity.WorkProject_File> UpdateWorkProjectFile(DBEntity.WorkProject_File model, DBEntity.WorkProject_File entity)
        {
            WorkProjectFileAccess access = new WorkProjectFileAccess(DBFactory.KernelFactory.Value.Context);
            // Titles are trimmed before comparison, so adding spaces around an unchanged title is
            // not treated as a rename.
            model.Title = model.Title.Trim();
            bool titleChanged = model.Title != entity.Title;
            if (titleChanged)
            {
                // A new title must be unique among files with the same extension in the file's
                // catalog.
                if (access.SingleByTitle(entity.CatID, model.Title, entity.Ext) != null)
                {
                    return AnyDTO<DBEntity.WorkProject_File>.Error("同目录下文件名不允许重复", "");
                }
            }
            // The old title is kept for building the rename list, since entity.Title is
            // overwritten below.
            string title = entity.Title;
            // The old values are serialised before any change, so the Update log holds before and
            // after snapshots of the same six fields.
            string oldValue2 = JsonHelper.ToJson(new
            {
                entity.Title,
                entity.AuthType,
                entity.Keywords,
                entity.Description,
                entity.ViewPermissions,
                entity.EditPermissions
            });


            // Null permission lists become empty strings so the Contains checks and the
            // concatenation below do not fail.
            model.ViewPermissions ??= "";
            model.EditPermissions ??= "";
            // When either list is non-empty, the editing user (UpdateId) is appended to both lists
            // where missing, keeping the editor in both. With ViewPermissions "a,b",
            // EditPermissions "a" and user "c", the result is "a,b,c" and "a,c". When both lists
            // are empty, nothing is added.
            if (!string.IsNullOrWhiteSpace(model.ViewPermissions) || !string.IsNullOrWhiteSpace(model.EditPermissions))
            {
                string userId = model.UpdateId!;
                if (!string.IsNullOrWhiteSpace(userId))
                {
                    if (!model.ViewPermissions.Split(',').Contains(userId))
                    {
                        model.ViewPermissions += "," + userId;
                    }
                    if (!model.EditPermissions.Split(',').Contains(userId))
                    {
                        model.EditPermissions += "," + userId;
                    }
                }
            }

            entity.Title = model.Title;
            entity.AuthType = model.AuthType;
            // Status is recomputed from the new AuthType: 1 for AuthType 1, 10 otherwise.
            entity.Status = entity.AuthType == 1 ? 1 : 10;
            entity.Keywords = model.Keywords;
            entity.Description = model.Description;
            entity.ViewPermissions = model.ViewPermissions;
            entity.EditPermissions = model.EditPermissions;
            RenderEBUI(entity, model);
            access.Update(entity);

            WorkProjectFileLogAccess access2 = new WorkProjectFileLogAccess(DBFactory.KernelFactory.Value.Context);
            DBEntity.WorkProject_FileLog entity2 = new DBEntity.WorkProject_FileLog()
            {
                ID = Guid.NewGuid().ToString(),
                FileID = entity.ID,
                ModuleName = "Update",
                OldValue = oldValue2,
                NewValue = JsonHelper.ToJson(new
                {
                    entity.Title,
                    entity.AuthType,
                    entity.Keywords,
                    entity.Description,
                    entity.ViewPermissions,
                    entity.EditPermissions
                }),
                Description = "编辑文件信息"
            };
            RenderEBII(entity2, model);
            RenderEBUI(entity2, model);
            access2.Insert(entity2);

            // A rename writes a Type 5 back-log entry listing old and new names for every recorded
            // version, each name being the title followed by the version. A file renamed from Pump
            // to Valve with versions 1.00 and 1.01 gets Pump1.00|Pump1.01 and Valve1.00|Valve1.01.
            if (titleChanged)
            {
                WorkProjectFileBackLogAccess access3 = new WorkProjectFileBackLogAccess(DBFactory.KernelFactory.Value.Context);
                WorkProjectFileVersionLogAccess access4 = new WorkProjectFileVersionLogAccess(DBFactory.KernelFactory.Value.Context);

                List<DBEntity.WorkProject_FileVersionLog> versionLogs = access4.GetAll(entity.ID);
                List<string> originFileNames = new List<string>();
                List<string> targetFileNames = new List<string>();

                foreach (DBEntity.WorkProject_FileVersionLog versionLog in versionLogs)
                {
                    originFileNames.Add($"{title}{versionLog.BigVersion}.{versionLog.Version:D2}");
                    targetFileNames.Add($"{entity.Title}{versionLog.BigVersion}.{versionLog.Version:D2}");
                }


                DBEntity.WorkProject_FileBackLog entity3 = new DBEntity.WorkProject_FileBackLog()
                {
                    ID = Guid.NewGuid().ToString(),
                    FileID = entity.ID,
                    OriginFilePath = entity.SavePath,
                    OriginFileName = string.Join('|', originFileNames),
                    OriginFileExt = entity.Ext,
                    TargetFileName = string.Join('|', targetFileNames),
                    Type = 5,
                    Status = 1
                };
                RenderEBII(entity3, model);
                RenderEBUI(entity3, model);
                access3.Insert(entity3);
            }
            return AnyDTO<DBEntity.WorkProject_File>.Success("操作成功", entity);
        }

        public AnyDTO MoveWorkProjectFile(DBEntity.WorkProject_File model, List<DBEntity.WorkProject_File> entities, DBEntity.WorkProject_FileCatalog targetCatalog, CatalogNode projectCatalogNode)
        {


            // Moves files to another catalog and moves each file's whole storage folder with it.
            // It then logs the move, queues a back-log entry and calls BuildUAC for the project's
            // members.
            WorkProjectFileAccess access = new WorkProjectFileAccess(DBFactory.KernelFactory.Value.Context);
            WorkProjectFileSettingAccess access2 = new WorkProjectFileSettingAccess(DBFactory.KernelFactory.Value.Context);
            WorkProjectFileCatalogAccess access3 = new WorkProjectFileCatalogAccess(DBFactory.KernelFactory.Value.Context);
            WorkProjectFileLogAccess access4 = new WorkProjectFileLogAccess(DBFactory.KernelFactory.Value.Context);
            WorkProjectFileBackLogAccess access5 = new WorkProjectFileBackLogAccess(DBFactory.KernelFactory.Value.Context);
            DBEntity.WorkProject_FileSetting setting = access2.Single();
            if (setting == null)
            {
                return AnyDTO.Error("请先进行文件系统配置");
            }


            // Every file is checked for a title-and-extension clash with the target catalog before
            // any file is moved. One clash cancels the whole batch with nothing moved.
            List<DBEntity.WorkProject_File> targetCatalogFiles = access.GetAllByCat(targetCatalog.ID);
            foreach (var item in entities)
            {
                if (targetCatalogFiles.Any(t => t.Title == item.Title && t.Ext == item.Ext))
                {
                    return AnyDTO.Error("移动目标目录中包含同名文件,请重新选择");
                }
            }
            // The target's ancestor chain is used for the log text. If it is empty, every file is
            // skipped, and a file whose own catalog has no chain in projectCatalogNode is skipped
            // too.
            List<CatalogNode> targetParents = projectCatalogNode.WhereParents(targetCatalog.ID);
            foreach (var item in entities)
            {
                if (targetParents.Count == 0) continue;
                List<CatalogNode> nodes = projectCatalogNode.WhereParents(item.CatID);
                if (nodes.Count == 0) continue;

                string storageDir = Path.IsPathRooted(setting.StorageDir) ? setting.StorageDir : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, setting.StorageDir);
                string fileRelativeDir = Path.GetDirectoryName(item.SavePath) ?? "";
                string fileAbsoluteDir = Path.Combine(storageDir, fileRelativeDir);
                // The new folder is the target catalog's Template_File folder plus the file's
                // SerialCode. All version files move together and keep their names.
                string absoluteDir = Path.Combine(storageDir, targetCatalog.Template_File, item.SerialCode);

                // The copy comes first, so the old folder is deleted only after CopyDirectory has
                // returned.
                CopyDirectory(fileAbsoluteDir, absoluteDir);
                Directory.Delete(fileAbsoluteDir, true);

                string oldSavePath = item.SavePath;
                // Only the folder part of SavePath changes; the current version's file name is
                // kept.
                item.SavePath = Path.Combine(targetCatalog.Template_File, item.SerialCode, Path.GetFileName(item.SavePath));
                item.CatID = targetCatalog.ID;
                RenderEBUI(item, model);
                access.Update(item);

                // The description names the source and target catalog paths joined with slashes,
                // e.g. from (Design/Pumps) to (Archive).
                DBEntity.WorkProject_FileLog entity4 = new DBEntity.WorkProject_FileLog()
                {
                    ID = Guid.NewGuid().ToString(),
                    FileID = item.ID,
                    ModuleName = "Move",
                    Description = $"移动文件,从({string.Join("/", nodes.Select(t => t.Name))})到({string.Join("/", targetParents.Select(t => t.Name))})"
                };
                RenderEBII(entity4, model);
                RenderEBUI(entity4, model);
                access4.Insert(entity4);

                WorkProjectFileVersionLogAccess access6 = new WorkProjectFileVersionLogAccess(DBFactory.KernelFactory.Value.Context);
                // The back-log names list the title plus each recorded version, joined with '|'.
                // The old and new SavePath go in OriginFilePath and TargetFilePath under Type 4.
                List<DBEntity.WorkProject_FileVersionLog> versionLogs = access6.GetAll(item.ID);
                List<string> originFileNames = new List<string>();
                foreach (DBEntity.WorkProject_FileVersionLog versionLog in versionLogs)
                {
                    originFileNames.Add($"{item.Title}{versionLog.BigVersion}.{versionLog.Version:D2}");
                }
                var entity5 = new DBEntity.WorkProject_FileBackLog
                {
                    ID = Guid.NewGuid().ToString(),
                    FileID = item.ID,
                    OriginFilePath = oldSavePath,
                    OriginFileName = string.Join('|', originFileNames),
                    OriginFileExt = item.Ext,
                    TargetFilePath = item.SavePath,
                    Type = 4,
                    Status = 1
                };
                RenderEBII(entity5, model);
                RenderEBUI(entity5, model);
                access5.Insert(entity5);


                // After each moved file, BuildUAC is called with that file's project and all its
                // team member IDs, provided the project has members.
                if (!string.IsNullOrEmpty(item.ProjectID))
                {
                    WorkProjectTeamUserAccess access7 = new WorkProjectTeamUserAccess(DBFactory.KernelFactory.Value.Context);
                    var members = access7.GetAllByProjectID(new string[] { item.ProjectID });
                    if (members.Count > 0)
                    {
                        BuildUAC(item.ProjectID, members.Select(t => t.UserId).ToArray());
                    }
                }
            }

            return AnyDTO.Success("操作成功", null);
        }

        /// <summary>
        /// 文件发布
        /// </summary>
        /// <param name="model"></param>
        /// <param name="entity"></param>
        /// <param name="msgTitle"></param>
        /// <param name="msgViewUser"></param>
        /// <returns></returns>
        public AnyDTO<Message> WorkProjectFilePublish(DBEntity.WorkProject_File model, DBEntity.WorkProject_File entity, string msgTitle, string msgViewUser)
        {

            // Publishes the current version as a new major version. BigVersion goes up by one and
            // Version resets to 0, and the current file is copied to the new name in the same
            // folder. The file is marked published, then a version log, a file log, a Type 6
            // back-log and an in-app message are written.
            WorkProjectFileAccess access = new WorkProjectFileAccess(DBFactory.KernelFactory.Value.Context);
            WorkProjectFileSettingAccess access3 = new WorkProjectFileSettingAccess(DBFactory.KernelFactory.Value.Context);
            WorkProjectFileVersionLogAccess access4 = new WorkProjectFileVersionLogAccess(DBFactory.KernelFactory.Value.Context);
            WorkProjectFileLogAccess access6 = new WorkProjectFileLogAccess(DBFactory.KernelFactory.Value.Context);
            WorkProjectFileBackLogAccess access7 = new WorkProjectFileBackLogAccess(DBFactory.KernelFactory.Value.Context);

            DBEntity.WorkProject_FileSetting setting = access3.Single();
            if (setting == null)
            {
                return AnyDTO<Message>.Error("请先进行系统配置", "");
            }
            // From 2.03 this gives 3.00, stored as 3.00 plus the extension next to the old file.
            entity.BigVersion++;
            entity.Version = 0;
            string? dir = Path.GetDirectoryName(entity.SavePath);
            if (string.IsNullOrWhiteSpace(dir))
            {
                return AnyDTO<Message>.Error("未找到文件存储目录", "");
            }
            string fileName = $"{entity.BigVersion}.{entity.Version:D2}{entity.Ext}";
            string fileSavePath = Path.Combine(dir, fileName);
            string storageDir = Path.IsPathRooted(setting.StorageDir) ? setting.StorageDir : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, setting.StorageDir);
            // The source path is built from SavePath before it is reassigned below, so it still
            // points at the version being published. If that file is missing, the call stops.
            string localStorePath = Path.Combine(storageDir, entity.SavePath);
            if (!File.Exists(localStorePath))
            {
                return AnyDTO<Message>.Error("当前版本文件不存在", "");
            }
            string localDestPath = Path.Combine(storageDir, fileSavePath);
            // The copy overwrites any file already at the new name, and the old version file stays
            // where it was.
            File.Copy(localStorePath, localDestPath, true);
            entity.SavePath = fileSavePath;
            entity.IsPublish = true;
            entity.LastPublishTime = model.UpdateTime ?? DateTime.Now;
            RenderEBUI(entity, model);
            access.Update(entity);

            var entity3 = new DBEntity.WorkProject_FileVersionLog
            {
                ID = Guid.NewGuid().ToString(),
                FileID = entity.ID,
                Version = entity.Version,
                BigVersion = entity.BigVersion,
                Length = entity.Length,
                MimeType=entity.MimeType,
                CheckMD5=entity.CheckMD5
            };
            RenderEBII(entity3, model);
            RenderEBUI(entity3, model);
            access4.Insert(entity3);

            DBEntity.WorkProject_FileLog entity5 = new DBEntity.WorkProject_FileLog()
            {
                ID = Guid.NewGuid().ToString(),
                FileID = entity.ID,
                ModuleName = "Publish",
                Description = $"发布文件,版本号{entity.BigVersion}.{entity.Version:D2}"
            };
            RenderEBII(entity5, model);
            RenderEBUI(entity5, model);
            access6.Insert(entity5);

            var entity7 = new DBEntity.WorkProject_FileBackLog
            {
                ID = Guid.NewGuid().ToString(),
                FileID = entity.ID,
                OriginFilePath = entity.SavePath,
                OriginFileName = entity.Title,
                OriginFileExt = entity.Ext,
                Type = 6,
                Status = 1
            };
            RenderEBII(entity7, model);
            RenderEBUI(entity7, model);
            access7.Insert(entity7);


            MessageAccess access8 = new MessageAccess(DBFactory.KernelFactory.Value.Context);
            // The message goes to msgViewUser as a MyHandle notice naming the new version, with
            // model.AddName as operator. The Message is also returned to the caller.
            Message message = new Message()
            {
                SourceKernel = (int)DccKernel.Project,
                Type = (int)MessageType.MyHandle,
                Level = (int)MessageLevel.Urgent,
                Title = msgTitle,
                Content = $"{entity.Title}{entity.Ext}(版本号{entity.BigVersion}.{entity.Version:D2})已发布，操作人：{model.AddName}。",
                ViewType = (int)SearchType.Person,
                ViewUsers = msgViewUser,
                RelationID = entity.ID
            };
            RenderEBII(message, model);
            RenderEBUI(message, model);
            access8.Insert(message);

            return AnyDTO<Message>.Success("操作成功", message);
        }

        /// <summary>
        /// 添加并发布
        /// </summary>
        /// <param name="model"></param>
        /// <param name="entity"></param>
        /// <param name="msgTitle"></param>
        /// <param name="msgViewUser"></param>
        /// <returns></returns>
        public AnyDTO<Message> WorkProjectFileAddAndPublish(DBEntity.WorkProject_File model, DBEntity.WorkProject_File entity, string msgTitle, string msgViewUser)
        {

            // Marks a just-added file as published at its current version, with no version bump
            // and no file copy, after checking that its stored file exists. It then writes the
            // version log, an AddAndPublish file log, a Type 7 back-log and the same MyHandle
            // message as publishing.
            WorkProjectFileAccess access = new WorkProjectFileAccess(DBFactory.KernelFactory.Value.Context);
            WorkProjectFileSettingAccess access2 = new WorkProjectFileSettingAccess(DBFactory.KernelFactory.Value.Context);
            WorkProjectFileVersionLogAccess access4 = new WorkProjectFileVersionLogAccess(DBFactory.KernelFactory.Value.Context);
            WorkProjectFileLogAccess access5 = new WorkProjectFileLogAccess(DBFactory.KernelFactory.Value.Context);
            WorkProjectFileBackLogAccess access7 = new WorkProjectFileBackLogAccess(DBFactory.KernelFactory.Value.Context);

            DBEntity.WorkProject_FileSetting setting = access2.Single();
            if (setting == null)
            {
                return AnyDTO<Message>.Error("请先进行系统配置", "");
            }
            string storageDir = Path.IsPathRooted(setting.StorageDir) ? setting.StorageDir : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, setting.StorageDir);
            string localStorePath = Path.Combine(storageDir, entity.SavePath);
            if (!File.Exists(localStorePath))
            {
                return AnyDTO<Message>.Error("当前版本文件不存在", "");
            }

            entity.IsPublish = true;
            entity.LastPublishTime = model.UpdateTime ?? DateTime.Now;
            RenderEBUI(entity, model);
            access.Update(entity);

            var entity3 = new DBEntity.WorkProject_FileVersionLog
            {
                ID = Guid.NewGuid().ToString(),
                FileID = entity.ID,
                Version = entity.Version,
                BigVersion = entity.BigVersion,
                Length = entity.Length,
                MimeType = entity.MimeType,
                CheckMD5 = entity.CheckMD5
            };
            RenderEBII(entity3, model);
            RenderEBUI(entity3, model);
            access4.Insert(entity3);

            DBEntity.WorkProject_FileLog entity4 = new DBEntity.WorkProject_FileLog()
            {
                ID = Guid.NewGuid().ToString(),
                FileID = entity.ID,
                ModuleName = "AddAndPublish",
                Description = $"新增并发布文件,版本号{entity.BigVersion}.{entity.Version:D2}",
            };
            RenderEBII(entity4, model);
            RenderEBUI(entity4, model);
            access5.Insert(entity4);

            var entity6 = new DBEntity.WorkProject_FileBackLog
            {
                ID = Guid.NewGuid().ToString(),
                FileID = entity.ID,
                OriginFilePath = entity.SavePath,
                OriginFileName = entity.Title,
                OriginFileExt = entity.Ext,
                Type = 7,
                Status = 1
            };
            RenderEBII(entity6, model);
            RenderEBUI(entity6, model);
            access7.Insert(entity6);


            MessageAccess access8 = new MessageAccess(DBFactory.KernelFactory.Value.Context);
            Message message = new Message()
            {
                SourceKernel = (int)DccKernel.Project,
                Type = (int)MessageType.MyHandle,
                Level = (int)MessageLevel.Urgent,
                Title = msgTitle,
                Content = $"{entity.Title}{entity.Ext}(版本号{entity.BigVersion}.{entity.Version:D2})已发布，操作人：{model.AddName}。",
                ViewType = (int)SearchType.Person,
                ViewUsers = msgViewUser,
                RelationID = entity.ID
            };
            RenderEBII(message, model);
            RenderEBUI(message, model);
            access8.Insert(message);

            return AnyDTO<Message>.Success("操作成功", message);
        }

        /// <summary>
        /// Returns the file row by ID. The null-forgiving operator only silences the compiler, so
        /// callers must handle an unknown ID themselves.
        /// </summary>
        public DBEntity.WorkProject_File SingleWorkProjectFile(string id)
        {
            WorkProjectFileAccess access = new WorkProjectFileAccess(DBFactory.KernelFactory.Value.Context);
            return access.Single(id)!;
        }
        /// <summary>
        /// Gathers the file, settings, catalog, project and project team into one model. Each part
        /// is filled only when found, so an unknown file ID still succeeds, with only the settings
        /// part filled.
        /// </summary>
        public AnyDTO<WorkProjectFileInfoModel> DetailWorkProjectFile(string id)
        {
            WorkProjectFileInfoModel resu = new WorkProjectFileInfoModel();
            WorkProjectFileAccess access = new WorkProjectFileAccess(DBFactory.KernelFactory.Value.Context);
            WorkProjectFileCatalogAccess access2 = new WorkProjectFileCatalogAccess(DBFactory.KernelFactory.Value.Context);
            WorkProjectFileSettingAccess access3 = new WorkProjectFileSettingAccess(DBFactory.KernelFactory.Value.Context);
            WorkProjectAccess access4 = new WorkProjectAccess(DBFactory.KernelFactory.Value.Context);
            WorkProjectTeamUserAccess access5 = new WorkProjectTeamUserAccess(DBFactory.KernelFactory.Value.Context);

            DBEntity.WorkProject_File? entity1 = access.Single(id);
            if (entity1 != null)
            {
                resu.Result = entity1;
            }
            DBEntity.WorkProject_FileSetting? entity2 = access3.Single();
            if (entity2 != null)
            {
                resu.ResultSetting = entity2;
            }
            if (!string.IsNullOrWhiteSpace(entity1?.CatID))
            {
                DBEntity.WorkProject_FileCatalog? entity3 = access2.Single(entity1!.CatID);
                if (entity3 != null)
                {
                    resu.ResultCatalog = entity3;
                }
            }
            // Team members are loaded only when the project itself is found.
            if (!string.IsNullOrWhiteSpace(entity1?.ProjectID))
            {
                DBEntity.WorkProject? entity4 = access4.Single(entity1.ProjectID);
                if (entity4 != null)
                {
                    resu.ResultProject = entity4;
                    List<DBEntity.WorkProject_TeamUser> entities3 = access5.GetAllByProjectID(new string[] { entity1.ProjectID });
                    resu.ResultProjectTeamUsers = entities3;
                }
            }
            return AnyDTO<WorkProjectFileInfoModel>.Success("操作成功", resu);
        }

        /// <summary>
        /// 获取目录下指定名称的文件(仅本目录)
        /// </summary>
        /// <param name="catId"></param>
        /// <param name="titles"></param>
        /// <returns></returns>
        public List<DBEntity.WorkProject_File> GetAllWorkProjectFiles(string catId, List<string> titles)
        {
            WorkProjectFileAccess access = new WorkProjectFileAccess(DBFactory.KernelFactory.Value.Context);
            return access.GetAllEntities(catId, titles);
        }

        /// <summary>
        /// 获取指定标识的文件
        /// </summary>
        /// <param name="ids"></param>
        /// <param name="kw"></param>
        /// <returns></returns>
        public List<DBEntity.WorkProject_File> GetAllWorkProjectFiles(string[] ids, string? kw = null)
        {
            WorkProjectFileAccess access = new WorkProjectFileAccess(DBFactory.KernelFactory.Value.Context);
            return access.GetAllEntities(ids, kw);
        }

        /// <summary>
        /// Passes the type straight to GetUserHandle. The dashboard calls the same query with types
        /// 1 and 2.
        /// </summary>
        public List<DBEntity.WorkProject_FileFlow> GetWorkProjectFileFlowIndex(string userID, int type)
        {
            WorkProjectFileFlowAccess access = new WorkProjectFileFlowAccess(DBFactory.KernelFactory.Value.Context);
            return access.GetUserHandle(userID, type);
        }
        public List<DBEntity.WorkProject_FileFlow> GetWorkProjectFileSubmitIndex(string userID)
        {
            WorkProjectFileFlowAccess access = new WorkProjectFileFlowAccess(DBFactory.KernelFactory.Value.Context);
            return access.GetUserSubmit(userID);
        }

        /// <summary>
        /// 获取文件流程
        /// </summary>
        /// <param name="id"></param>
        /// <param name="status"></param>
        /// <returns></returns>
        public DBEntity.WorkProject_FileFlow? WorkProjectFileFlowGet(string id, int? status = 1)
        {
            // A blank ID yields null without a query. Otherwise the first flow matching the status
            // is returned; the default 1 selects a flow that the flow methods have not yet closed.
            if (string.IsNullOrWhiteSpace(id))
            {
                return null;
            }
            WorkProjectFileFlowAccess access = new WorkProjectFileFlowAccess(DBFactory.KernelFactory.Value.Context);
            return access.GetAllByFileID(id, status).FirstOrDefault();
        }
        public List<DBEntity.WorkProject_FileFlowRecord> WorkProjectFileFlowRecordGet(string flowID)
        {
            if (string.IsNullOrWhiteSpace(flowID))
            {
                return new List<DBEntity.WorkProject_FileFlowRecord>();
            }
            // flowID may hold several IDs separated by commas, so one call can return the records
            // of several flows.
            string[] flowIDs = flowID.Split(',').ToArray();
            WorkProjectFileFlowRecordAccess access = new WorkProjectFileFlowRecordAccess(DBFactory.KernelFactory.Value.Context);
            return access.GetFlowRecords(flowIDs);
        }
        /// <summary>
        /// Never returns null: a blank ID and an unknown record both give a new empty record.
        /// </summary>
        public DBEntity.WorkProject_FileFlowRecord WorkProjectFileFlowRecord(string id)
        {
            if (string.IsNullOrWhiteSpace(id))
            {
                return new DBEntity.WorkProject_FileFlowRecord();

            }
            WorkProjectFileFlowRecordAccess access = new WorkProjectFileFlowRecordAccess(DBFactory.KernelFactory.Value.Context);
            return access.Single(id) ?? new DBEntity.WorkProject_FileFlowRecord();
        }
        /// <summary>
        /// Returns the step numbers for the approval dialog. These are the open flow's stored Steps
        /// when there is one, otherwise a preview built from the project settings.
        /// </summary>
        public AnyDTO WorkProjectFileFlowStepGet(string id)
        {
            if (string.IsNullOrWhiteSpace(id))
            {
                return AnyDTO.Error("缺少文件标识");
            }
            WorkProjectFileAccess access1 = new WorkProjectFileAccess(DBFactory.KernelFactory.Value.Context);
            DBEntity.WorkProject_File? file = access1.Single(id);
            if (file == null)
            {
                return AnyDTO.Error("缺少文件记录");
            }
            WorkProjectFileFlowAccess access2 = new WorkProjectFileFlowAccess(DBFactory.KernelFactory.Value.Context);
            DBEntity.WorkProject_FileFlow? flow = access2.GetAllByFileID(file.ID, 1).FirstOrDefault();
            if (flow == null)
            {
                WorkProjectAccess access3 = new WorkProjectAccess(DBFactory.KernelFactory.Value.Context);
                DBEntity.WorkProject? project = access3.Single(file.ProjectID);
                if (project == null)
                {
                    return AnyDTO.Error("缺少项目记录");
                }
                // The preview holds only the review steps, 2 when IsCheck and 3 when IsAudit,
                // without the 1 and 10 that submission adds. A project with neither gives an empty
                // list.
                List<int> steps = new List<int>();
                if (project.IsCheck)
                {
                    steps.Add(2);
                }
                if (project.IsAudit)
                {
                    steps.Add(3);
                }
                return AnyDTO.Success("操作成功", steps);
            }
            else
            {
                return AnyDTO.Success("操作成功", flow.Steps);
            }
        }


        /// <summary>
        /// 文件提交审批
        /// </summary>
        /// <param name="id">文件标识</param>
        /// <param name="flowModel">审批流程模型</param>
        /// <returns></returns>
        public AnyDTO<Message> WorkProjectFileFlowSubmit(string id, DBEntity.WorkProject_FileFlow flowModel)
        {
            // Starts or resumes the approval flow for a file. It validates the reviewers, moves
            // the file to its next step, records the submission and notifies whoever acts next.
            if (string.IsNullOrWhiteSpace(id))
            {
                return AnyDTO<Message>.Error("缺少文件标识", "");
            }
            WorkProjectFileAccess access1 = new WorkProjectFileAccess(DBFactory.KernelFactory.Value.Context);
            DBEntity.WorkProject_File? file = access1.Single(id);
            if (file == null)
            {
                return AnyDTO<Message>.Error("缺少文件记录", "");
            }
            // Only files at Status 1 or 10, the values check-in and edit set, can be submitted.
            // Any other status means a flow is already under way.
            if (file.Status != 1 && file.Status != 10)
            {
                return AnyDTO<Message>.Error("当前文件已提交审批，请勿重复操作", "");
            }
            WorkProjectAccess access2 = new WorkProjectAccess(DBFactory.KernelFactory.Value.Context);
            DBEntity.WorkProject? project = access2.Single(file.ProjectID);
            if (project == null)
            {
                return AnyDTO<Message>.Error("缺少项目记录", "");
            }
            WorkProjectTeamUserAccess access3 = new WorkProjectTeamUserAccess(DBFactory.KernelFactory.Value.Context);
            // All team members of the project are loaded once. They serve the reviewer checks and,
            // when there is no review step, the publish notice.
            List<DBEntity.WorkProject_TeamUser> entities1 = access3.ListWorkProjectTeamUsers(file.ProjectID, null);
            WorkProjectFileFlowAccess access4 = new WorkProjectFileFlowAccess(DBFactory.KernelFactory.Value.Context);
            DBEntity.WorkProject_FileFlow? fileFlow = access4.GetAllByFileID(id, 1).FirstOrDefault();
            string description = "提交文件";
            List<int> steps = new List<int>();

            // A resubmission after a send-back reuses the stored steps. A first submission builds
            // 1, then 2 if the project requires checking, then 3 if it requires approval, then 10.
            if (fileFlow != null)
            {
                steps = fileFlow.Steps;
            }
            else
            {
                steps.Add(1);
                if (project.IsCheck)
                {
                    steps.Add(2);
                }
                if (project.IsAudit)
                {
                    steps.Add(3);
                }
                steps.Add(10);
            }
            // Checkers are required only when step 2 is in the path. Each ID must belong to a team
            // member flagged IsChecker, and one unknown ID rejects the whole submission.
            if (steps.Contains(2))
            {
                if (string.IsNullOrEmpty(flowModel.Checkers))
                {
                    return AnyDTO<Message>.Error("请确定审核人员", "");
                }
                string[] checkUsers = flowModel.Checkers.Split(',');
                string checkUsersName = string.Empty;
                foreach (string userId in checkUsers)
                {
                    DBEntity.WorkProject_TeamUser? teamUser = entities1.FirstOrDefault(t => t.UserId == userId && t.IsChecker);
                    if (teamUser == null)
                    {
                        return AnyDTO<Message>.Error("审核人员配置错误，请重试", "");
                    }
                    checkUsersName += teamUser.Name + ",";
                }
                // Names are joined into the flow record description; with checkers A and B it
                // reads "submit file, checkers configured (A,B)" in the stored text.
                description += "，配置审核人员(" + checkUsersName.TrimEnd(',') + ")";
            }
            // Auditors follow the same rule, using the IsAuditor flag.
            if (steps.Contains(3))
            {
                if (string.IsNullOrEmpty(flowModel.Auditors))
                {
                    return AnyDTO<Message>.Error("请确定批准人员", "");
                }
                string[] auditors = flowModel.Auditors.Split(',');
                string auditorsName = string.Empty;
                foreach (string userId in auditors)
                {
                    DBEntity.WorkProject_TeamUser? teamUser = entities1.FirstOrDefault(t => t.UserId == userId && t.IsAuditor);
                    if (teamUser == null)
                    {
                        return AnyDTO<Message>.Error("批准人员配置错误，请重试", "");
                    }
                    auditorsName += teamUser.Name + ",";
                }
                description += "，配置批准人员(" + auditorsName.TrimEnd(',') + ")";
            }


            // The value GetNextElement returns for step 1 becomes the file's Status. The branches
            // below handle 2 or 3, which notify the reviewers, and 10, which ends the flow at
            // once.
            int nextElement = GetNextElement(steps, 1);
            file.Status = nextElement;
            access1.Update(file);

            // A new flow takes a fresh ID and the computed steps. Status 2 marks a flow already at
            // step 10 and 1 one still running; the status-1 lookups elsewhere find only running
            // flows.
            if (fileFlow == null)
            {
                flowModel.ID = Guid.NewGuid().ToString();
                flowModel.FileID = file.ID;
                flowModel.Steps = steps;
                flowModel.CurrentStep = file.Status;
                // With steps 1, 10 the flow is stored already closed, so a later check-in finds no
                // open flow for this file.
                flowModel.Status = flowModel.CurrentStep == 10 ? 2 : 1;
                access4.Insert(flowModel);
                fileFlow = flowModel;
            }
            else
            {
                // On resubmission the reviewer lists may change, but Steps stays as stored.
                fileFlow.Checkers = flowModel.Checkers;
                fileFlow.Auditors = flowModel.Auditors;
                fileFlow.CurrentStep = file.Status;
                fileFlow.Status = fileFlow.CurrentStep == 10 ? 2 : 1;
                RenderEBUI(fileFlow, flowModel);
                access4.Update(fileFlow);
            }

            WorkProjectFileFlowRecordAccess access5 = new WorkProjectFileFlowRecordAccess(DBFactory.KernelFactory.Value.Context);
            // Every submission records a step 1 entry with the built description. When the path
            // goes straight to 10, a closing step 10 record follows.
            DBEntity.WorkProject_FileFlowRecord entity3 = new DBEntity.WorkProject_FileFlowRecord()
            {
                ID = Guid.NewGuid().ToString(),
                FileID = file.ID,
                FlowID = fileFlow.ID,
                Step = 1,
                Description = description
            };
            RenderEBII(entity3, flowModel);
            RenderEBUI(entity3, flowModel);
            access5.Insert(entity3);
            if (file.Status == 10)
            {
                DBEntity.WorkProject_FileFlowRecord entity4 = new DBEntity.WorkProject_FileFlowRecord()
                {
                    ID = Guid.NewGuid().ToString(),
                    FileID = file.ID,
                    FlowID = fileFlow.ID,
                    Step = 10,
                    Description = "结束文件审批流程"
                };
                RenderEBII(entity4, flowModel);
                RenderEBUI(entity4, flowModel);
                access5.Insert(entity4);
            }
            // For a review step, an in-app notice goes to the flow's checkers or auditors: MyCheck
            // for step 2, MyAudit for step 3. Those users who have a "wx" third-party link also
            // get an HttpClientService notice addressed by OpenID.
            if (file.Status == 2 || file.Status == 3)
            {
                string action = GetActionByStep(file.Status);
                int messageType = file.Status == 2 ? (int)MessageType.MyCheck : (int)MessageType.MyAudit;
                string viewUsers = file.Status == 2 ? fileFlow.Checkers : fileFlow.Auditors;
                string messageTitle = project.Name;
                string messageFile = $"{file.Title}{file.Ext}(版本号{file.BigVersion}.{file.Version:D2})";
                string messageContent = $"已提交{action}。";

                MessageAccess access6 = new MessageAccess(DBFactory.KernelFactory.Value.Context);
                Message entity5 = new Message()
                {
                    SourceKernel = (int)DccKernel.Project,
                    Type = messageType,
                    Level = (int)MessageLevel.Urgent,
                    Title = messageTitle,
                    Content = $"{messageFile}已提交{action}，请进入我的待办尽快完成{action}。",
                    ViewType = (int)SearchType.Person,
                    ViewUsers = viewUsers,
                    RelationID = file.ID
                };
                RenderEBII(entity5, flowModel);
                RenderEBUI(entity5, flowModel);
                access6.Insert(entity5);


                SysUserThirdPartyAccess access7 = new SysUserThirdPartyAccess(DBFactory.KernelFactory.Value.Context);
                string[] actionUserIdArray = viewUsers.Split(',');
                var actionUsers = access7.GetAllByUserId(actionUserIdArray, "wx");

                if (actionUsers != null && actionUsers.Count > 0)
                {
                    HttpClientService.SendMpFileNoticeMessage(string.Join(",", actionUsers.Select(t => t.OpenID)), messageTitle, messageFile, messageContent);
                }

                return AnyDTO<Message>.Success("操作成功", entity5);
            }
            else if (file.Status == 10)
            {
                // With no review step the file is ready to publish, so every team member gets a
                // MyPublish notice. Here messageTitle holds the member IDs and messageContent the
                // project name.
                string messageTitle = string.Join(',', entities1.Select(t => t.UserId));
                string messageContent = project.Name;

                var messageFile = $"{file.Title}{file.Ext}(版本号{file.BigVersion}.{file.Version:D2})";

                MessageAccess access6 = new MessageAccess(DBFactory.KernelFactory.Value.Context);
                Message entity5 = new Message()
                {
                    SourceKernel = (int)DccKernel.Project,
                    Type = (int)MessageType.MyPublish,
                    Level = (int)MessageLevel.Urgent,
                    Title = messageContent,
                    Content = $"{messageFile}已提交，请进入待发布尽快完成发布。",
                    ViewType = (int)SearchType.Person,
                    ViewUsers = messageTitle,
                    RelationID = file.ID
                };
                RenderEBII(entity5, flowModel);
                RenderEBUI(entity5, flowModel);
                access6.Insert(entity5);

                // This path and the final fall-through both return success with no message.
                return AnyDTO<Message>.Success("操作成功", null);
            }

            return AnyDTO<Message>.Success("操作成功", null);
        }

        /// <summary>
        /// 审核、批准文件
        /// </summary>
        /// <param name="id">文件标识</param>
        /// <param name="flowRecordModel">审批模型</param>
        /// <returns></returns>
        public AnyDTO<Message> WorkProjectFileFlowAudit(string id, DBEntity.WorkProject_FileFlowRecord flowRecordModel, string msgTitle, string msgViewUser)
        {

            // Applies one reviewer decision at the flow's current step. HandleStatus 1 passes to
            // the next step, 2 sends the file back one step, and any other value returns it to
            // editing. Each path updates the file and the flow, stores the decision record and
            // notifies the next party.
            WorkProjectFileAccess access1 = new WorkProjectFileAccess(DBFactory.KernelFactory.Value.Context);
            WorkProjectFileFlowAccess access2 = new WorkProjectFileFlowAccess(DBFactory.KernelFactory.Value.Context);
            WorkProjectFileFlowRecordAccess access3 = new WorkProjectFileFlowRecordAccess(DBFactory.KernelFactory.Value.Context);
            MessageAccess access4 = new MessageAccess(DBFactory.KernelFactory.Value.Context);
            WorkProjectAccess access5 = new WorkProjectAccess(DBFactory.KernelFactory.Value.Context);

            DBEntity.WorkProject_File? fileEntity = access1.Single(id);
            if (fileEntity == null)
            {
                return AnyDTO<Message>.Error("缺少文件记录", "");
            }
            DBEntity.WorkProject_FileFlow? fileFlow = access2.GetAllByFileID(id, 1).FirstOrDefault();
            if (fileFlow == null)
            {
                return AnyDTO<Message>.Error("未找到文件审批流程", "");
            }
            // The decision must be for the step the flow is on now. A decision from a stale page,
            // sent after someone else acted, is refused.
            if (fileFlow.CurrentStep != flowRecordModel.Step)
            {
                return AnyDTO<Message>.Error("审批流程出错，请重新刷新页面", "");
            }
            string action = GetActionByStep(flowRecordModel.Step);
            // actionResult reads pass, send back, or send back for editing. action is the step's
            // verb from GetActionByStep.
            string actionResult = flowRecordModel.HandleStatus == 1 ? "通过" : flowRecordModel.HandleStatus == 2 ? "退回" : "退回编辑";

            if (flowRecordModel.HandleStatus == 1)
            {
                // The file's Status and the flow's CurrentStep both move to the step after the
                // decided one. IsBack is cleared, so a later check-in in a versioned catalog can
                // again create a new minor version.
                int nextStep = GetNextElement(fileFlow.Steps, flowRecordModel.Step);
                fileEntity.Status = nextStep;
                RenderEBUI(fileEntity, flowRecordModel);
                access1.Update(fileEntity);

                fileFlow.IsBack = 0;
                fileFlow.CurrentStep = nextStep;
                fileFlow.Status = fileFlow.CurrentStep == 10 ? 2 : 1;
                RenderEBUI(fileFlow, flowRecordModel);
                access2.Update(fileFlow);

                // The caller's record is stored as the decision, after it gets a new ID, its links
                // and a description.
                flowRecordModel.ID = Guid.NewGuid().ToString();
                flowRecordModel.FileID = fileEntity.ID;
                flowRecordModel.FlowID = fileFlow.ID;
                flowRecordModel.Description = $"{action}文件：" + actionResult;
                access3.Insert(flowRecordModel);

                // When the next step is 10, the flow closes with a step 10 record. msgViewUser
                // receive a MyPublish notice in-app, and those linked under "wx" also get one
                // through HttpClientService.
                if (fileEntity.Status == 10)
                {
                    DBEntity.WorkProject_FileFlowRecord entity1 = new DBEntity.WorkProject_FileFlowRecord()
                    {
                        ID = Guid.NewGuid().ToString(),
                        FileID = fileEntity.ID,
                        FlowID = fileFlow.ID,
                        Step = 10,
                        Description = "结束文件审批流程"
                    };
                    RenderEBII(entity1, flowRecordModel);
                    RenderEBUI(entity1, flowRecordModel);
                    access3.Insert(entity1);

                    string messageTitle = msgTitle;
                    string messageFile = $"{fileEntity.Title}{fileEntity.Ext}(版本号{fileEntity.BigVersion}.{fileEntity.Version:D2})";
                    string messageContent = "已" + action + "通过。";

                    Message entity2 = new Message()
                    {
                        SourceKernel = (int)DccKernel.Project,
                        Type = (int)MessageType.MyPublish,
                        Level = (int)MessageLevel.Urgent,
                        Title = messageTitle,
                        Content = $"{messageFile}{action}通过，请尽快完成发布，{action}人：{flowRecordModel.AddName}。",
                        ViewType = (int)SearchType.Person,
                        ViewUsers = msgViewUser,
                        RelationID = fileEntity.ID
                    };
                    RenderEBII(entity2, flowRecordModel);
                    RenderEBUI(entity2, flowRecordModel);
                    access4.Insert(entity2);


                    SysUserThirdPartyAccess access6 = new SysUserThirdPartyAccess(DBFactory.KernelFactory.Value.Context);
                    string[] viewUserIdArray = msgViewUser.Split(',');
                    var viewUsers = access6.GetAllByUserId(viewUserIdArray, "wx");
                    if (viewUsers != null && viewUsers.Count > 0)
                    {
                        HttpClientService.SendMpFileNoticeMessage(string.Join(",", viewUsers.Select(t => t.OpenID)), messageTitle, messageFile, messageContent);
                    }
                    return AnyDTO<Message>.Success("操作成功", entity2);
                }
                else
                {
                    // Otherwise the next step is announced to the flow's Auditors with a MyAudit
                    // notice. After a pass at step 2 with steps 1, 2, 3, 10, that next step is
                    // approval.
                    string nextStepAction = GetActionByStep(nextStep);


                    string messageTitle2 = msgTitle;
                    string messageFile2 = $"{fileEntity.Title}{fileEntity.Ext}(版本号{fileEntity.BigVersion}.{fileEntity.Version:D2})";
                    string messageContent2 = "已提交" + nextStepAction + "。";

                    Message entity2 = new Message()
                    {
                        SourceKernel = (int)DccKernel.Project,
                        Type = (int)MessageType.MyAudit,
                        Level = (int)MessageLevel.Urgent,
                        Title = messageTitle2,
                        Content = $"{messageFile2}已提交{nextStepAction}，请进入我的待办尽快完成{nextStepAction}。",
                        ViewType = (int)SearchType.Person,
                        ViewUsers = fileFlow.Auditors,
                        RelationID = fileEntity.ID
                    };
                    RenderEBII(entity2, flowRecordModel);
                    RenderEBUI(entity2, flowRecordModel);
                    access4.Insert(entity2);


                    SysUserThirdPartyAccess access6 = new SysUserThirdPartyAccess(DBFactory.KernelFactory.Value.Context);
                    string[] viewUserIdArray = fileFlow.Auditors.Split(',');
                    var viewUsers = access6.GetAllByUserId(viewUserIdArray, "wx");

                    if (viewUsers != null && viewUsers.Count > 0)
                    {
                        HttpClientService.SendMpFileNoticeMessage(string.Join(",", viewUsers.Select(t => t.OpenID)), messageTitle2, messageFile2, messageContent2);
                    }

                    return AnyDTO<Message>.Success("操作成功", entity2);
                }
            }
            else
            {
                // On rejection the file goes to the previous step for HandleStatus 2 and to Status
                // 1 otherwise. The flow is flagged IsBack, so the next check-in overwrites the
                // current version instead of adding a new one.
                int prevStep = GetPrevElement(fileFlow.Steps, flowRecordModel.Step);
                fileEntity.Status = flowRecordModel.HandleStatus == 2 ? prevStep : 1;
                RenderEBUI(fileEntity, flowRecordModel);
                access1.Update(fileEntity);

                fileFlow.IsBack = 1;
                // A send-back by one step sets CurrentStep to that previous step. A return to
                // editing sets CurrentStep to 1, matching the file's Status of 1.
                fileFlow.CurrentStep = flowRecordModel.HandleStatus == 2 ? prevStep : 1;
                RenderEBUI(fileFlow, flowRecordModel);
                access2.Update(fileFlow);
                flowRecordModel.ID = Guid.NewGuid().ToString();
                flowRecordModel.FileID = fileEntity.ID;
                flowRecordModel.FlowID = fileFlow.ID;
                flowRecordModel.Description = $"{action}文件：" + actionResult;
                if (flowRecordModel.HandleRemark != null)
                {
                    flowRecordModel.HandleRemark = Regex.Replace(flowRecordModel.HandleRemark, @"(src=""https?://[^/]+)(/.*?"")", "$1$2");
                }
                access3.Insert(flowRecordModel);

                // This is the verb for the step before the decided one: deciding at step 3 gives
                // the checking verb, and deciding at step 2 gives the generic verb for step 1.
                string beforeStepAction = GetActionByStep(flowRecordModel.Step - 1);
                // A file back at Status 1 is announced to the flow's creator (AddId) as MySubmit.
                // The short text depends on whether approval or checking refused it. A
                // HandleStatus 2 decision at step 2 reaches this branch when GetPrevElement
                // returns 1.
                if (fileEntity.Status == 1)
                {
                    string messageTitle2 = msgTitle.ToString();
                    string messageFile2 = $"{fileEntity.Title}{fileEntity.Ext}(版本号{fileEntity.BigVersion}.{fileEntity.Version:D2})";
                    string messageContent2 = flowRecordModel.Step == 3 ? $"批准未通过，已退回编辑" : "审核未通过。";

                    Message entity2 = new Message()
                    {
                        SourceKernel = (int)DccKernel.Project,
                        Type = (int)MessageType.MySubmit,
                        Level = (int)MessageLevel.Urgent,
                        Title = messageTitle2,
                        Content = $"{messageFile2}未通过，已退回编辑，请进入我的提交确认。",
                        ViewType = (int)SearchType.Person,
                        ViewUsers = fileFlow.AddId,
                        RelationID = fileEntity.ID
                    };
                    RenderEBII(entity2, flowRecordModel);
                    RenderEBUI(entity2, flowRecordModel);
                    access4.Insert(entity2);

                    SysUserThirdPartyAccess access6 = new SysUserThirdPartyAccess(DBFactory.KernelFactory.Value.Context);
                    string[] viewUserIdArray = [fileFlow.AddId];
                    var viewUsers = access6.GetAllByUserId(viewUserIdArray, "wx");

                    if (viewUsers != null && viewUsers.Count > 0)
                    {
                        HttpClientService.SendMpFileNoticeMessage(string.Join(",", viewUsers.Select(t => t.OpenID)), messageTitle2, messageFile2, messageContent2);
                    }

                    return AnyDTO<Message>.Success("操作成功", entity2);
                }
                else
                {
                    // A file sent back to a review step gets a MyCheck notice. It is addressed to
                    // the checkers when step 3 refused the file and to nobody otherwise, while the
                    // "wx" notice goes to the flow's creator.
                    string messageTitle2 = msgTitle;
                    string messageFile2 = $"{fileEntity.Title}{fileEntity.Ext}(版本号{fileEntity.BigVersion}.{fileEntity.Version:D2})";
                    string messageContent2 = action + "未通过，已退回" + beforeStepAction + "。";

                    Message entity2 = new Message()
                    {
                        SourceKernel = (int)DccKernel.Project,
                        Type = (int)MessageType.MyCheck,
                        Level = (int)MessageLevel.Urgent,
                        Title = messageTitle2,
                        Content = $"{messageFile2}{action}未通过，已退回{beforeStepAction}，请进入我的待办尽快完成{beforeStepAction}。",
                        ViewType = (int)SearchType.Person,
                        ViewUsers = flowRecordModel.Step == 3 ? fileFlow.Checkers : string.Empty,
                        RelationID = fileEntity.ID
                    };
                    RenderEBII(entity2, flowRecordModel);
                    RenderEBUI(entity2, flowRecordModel);
                    access4.Insert(entity2);

                    SysUserThirdPartyAccess access6 = new SysUserThirdPartyAccess(DBFactory.KernelFactory.Value.Context);
                    string[] viewUserIdArray = [fileFlow.AddId];
                    var viewUsers = access6.GetAllByUserId(viewUserIdArray, "wx");

                    if (viewUsers != null && viewUsers.Count > 0)
                    {
                        HttpClientService.SendMpFileNoticeMessage(string.Join(",", viewUsers.Select(t => t.OpenID)), messageTitle2, messageFile2, messageContent2);
                    }

                    return AnyDTO<Message>.Success("操作成功", entity2);
                }
            }
        }
        /// <summary>
        /// Withdraws a submission before any reviewer has acted. The file returns to Status 1, the
        /// flow is closed at step 10 with Status 2, a withdrawal record is added, and the reviewers
        /// of the withdrawn step are notified.
        /// </summary>
        public AnyDTO<Message> WorkProjectFileFlowBack(string id, EntityBase model)
        {
            WorkProjectAccess access1 = new WorkProjectAccess(DBFactory.KernelFactory.Value.Context);
            WorkProjectFileAccess access2 = new WorkProjectFileAccess(DBFactory.KernelFactory.Value.Context);
            WorkProjectFileFlowAccess access3 = new WorkProjectFileFlowAccess(DBFactory.KernelFactory.Value.Context);
            WorkProjectFileFlowRecordAccess access4 = new WorkProjectFileFlowRecordAccess(DBFactory.KernelFactory.Value.Context);
            WorkProjectFileLogAccess access5 = new WorkProjectFileLogAccess(DBFactory.KernelFactory.Value.Context);

            DBEntity.WorkProject_File? fileEntity = access2.Single(id);
            if (fileEntity == null)
            {
                return AnyDTO<Message>.Error("缺少文件记录", "");
            }
            DBEntity.WorkProject? projectEntity = access1.Single(fileEntity.ProjectID);
            if (projectEntity == null)
            {
                return AnyDTO<Message>.Error("缺少项目记录", "");
            }
            DBEntity.WorkProject_FileFlow? fileFlow = access3.GetAllByFileID(id, 1).FirstOrDefault();
            if (fileFlow == null)
            {
                return AnyDTO<Message>.Error("未找到文件审批流程", "");
            }
            List<DBEntity.WorkProject_FileFlowRecord>? flows = access4.GetFlowRecords(fileFlow.ID);
            // Records at step 2 or 3 are written here only by review decisions, so any such record
            // means a reviewer has already decided, and withdrawal is refused.
            if (flows != null && flows.Any(t => t.Step == 2 || t.Step == 3))
            {
                return AnyDTO<Message>.Error("文件已开始审批，无法撤销", "");
            }
            fileEntity.Status = 1;
            RenderEBUI(fileEntity, model);
            access2.Update(fileEntity);

            // The withdrawn step is saved before CurrentStep is overwritten. It chooses the action
            // verb and whether Checkers or Auditors are notified.
            int revokedStep = fileFlow.CurrentStep;
            // Closing the flow with Status 2 takes it out of the status-1 lookups, so the next
            // submission starts a new flow with freshly built steps.
            fileFlow.CurrentStep = 10;
            fileFlow.Status = 2;
            RenderEBUI(fileFlow, model);
            access3.Update(fileFlow);

            DBEntity.WorkProject_FileFlowRecord entity3 = new DBEntity.WorkProject_FileFlowRecord()
            {
                FileID = fileEntity.ID,
                FlowID = fileFlow.ID,
                Step = fileFlow.CurrentStep,
                Description = "撤销文件审批"
            };
            RenderEBII(entity3, model);
            RenderEBUI(entity3, model);
            access4.Insert(entity3);

            string action = GetActionByStep(revokedStep);
            MessageAccess access6 = new MessageAccess(DBFactory.KernelFactory.Value.Context);
            Message entity5 = new Message()
            {
                SourceKernel = (int)DccKernel.Project,
                Type = (int)MessageType.Revoke,
                Level = (int)MessageLevel.Urgent,
                Title = projectEntity.Name,
                Content = $"{fileEntity.Title}{fileEntity.Ext}(版本号{fileEntity.BigVersion}.{fileEntity.Version:D2})已撤销{action}，操作人：{model.AddName}。",
                ViewType = (int)SearchType.Person,
                ViewUsers = revokedStep == 2 ? fileFlow.Checkers : fileFlow.Auditors,
                RelationID = fileEntity.ID
            };
            RenderEBII(entity5, model);
            RenderEBUI(entity5, model);
            access6.Insert(entity5);
            return AnyDTO<Message>.Success("操作成功", entity5);
        }
        /// <summary>
        /// Maps a step to its verb: 2 gives the checking verb, 3 the approval verb, and anything
        /// else, including 1 and 10, a generic one. The verb is used in flow records and notice
        /// texts.
        /// </summary>
        private static string GetActionByStep(int step)
        {
            if (step == 2)
            {
                return "审核";
            }
            else if (step == 3)
            {
                return "批准";
            }
            else
            {
                return "操作";
            }
        }
        public List<DBEntity.WorkProject_FileLog> WorkProjectFileLogs(string[] fileIds)
        {
            List<DBEntity.WorkProject_FileLog> resu = new List<DBEntity.WorkProject_FileLog>();
            // A null or empty ID list returns an empty list without a query.
            if (fileIds == null || fileIds.Length == 0)
            {
                return resu;
            }
            WorkProjectFileLogAccess access = new WorkProjectFileLogAccess(DBFactory.KernelFactory.Value.Context);
            resu = access.GetAllByFileIds(fileIds);
            return resu;
        }
        /// <summary>
        /// Inserts the given log rows as they are, one at a time, and succeeds even for an empty
        /// list.
        /// </summary>
        public AnyDTO AddWorkProjectFileLogs(List<DBEntity.WorkProject_FileLog> models)
        {
            WorkProjectFileLogAccess access = new WorkProjectFileLogAccess(DBFactory.KernelFactory.Value.Context);
            foreach (var item in models)
            {
                access.Insert(item);
            }
            return AnyDTO.Success("操作成功", null);
        }

        public List<DBEntity.WorkProject_FileBackLog> BackAll()
        {
            WorkProjectFileBackLogAccess access = new WorkProjectFileBackLogAccess(DBFactory.KernelFactory.Value.Context);
            return access.GetAll(1, 2);
        }

        /// <summary>
        /// Writes the given back-log row as passed, with no checks.
        /// </summary>
        public AnyDTO BackUpdateStatus(DBEntity.WorkProject_FileBackLog model)
        {
            WorkProjectFileBackLogAccess access = new WorkProjectFileBackLogAccess(DBFactory.KernelFactory.Value.Context);
            access.Update(model);
            return AnyDTO.Success("操作成功", null);
        }



        /// <summary>
        /// 工程文件版本索引
        /// </summary>
        /// <param name="id">文件标识</param>
        /// <returns></returns>
        public AnyDTO<List<object>> WorkProjectFileVersionIndex(string id)
        {
            // Lists a file's version history joined with the file's current title and extension,
            // so older versions show the present name.
            if (string.IsNullOrWhiteSpace(id))
            {
                return AnyDTO<List<object>>.Error("缺少文件标识", "");
            }
            WorkProjectFileAccess access1 = new WorkProjectFileAccess(DBFactory.KernelFactory.Value.Context);
            WorkProjectFileVersionLogAccess access = new WorkProjectFileVersionLogAccess(DBFactory.KernelFactory.Value.Context);
            DBEntity.WorkProject_File? fileEntity = access1.Single(id);
            if (fileEntity == null)
            {
                return AnyDTO<List<object>>.Error("未找到文件记录", "");
            }
            List<DBEntity.WorkProject_FileVersionLog> logs = access.GetAll(id);
            List<object> resu = new List<object>();
            foreach (DBEntity.WorkProject_FileVersionLog log in logs)
            {
                // VersionMessage uses the two-digit minor form, e.g. 2.05 for BigVersion 2 and
                // Version 5.
                var data = new
                {
                    log.ID,
                    log.FileID,
                    Name = fileEntity.Title,
                    Extension = fileEntity.Ext,
                    log.BigVersion,
                    log.Version,
                    VersionMessage = $"{log.BigVersion}.{log.Version:D2}",
                    log.AddName,
                    AddTime = log.AddTime.ToString("yyyy-MM-dd HH:mm:ss")
                };
                resu.Add(data);
            }
            return AnyDTO<List<object>>.Success("操作成功", resu);
        }
        /// <summary>
        /// 获取工程文件版本记录
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public DBEntity.WorkProject_FileVersionLog? SingleWorkProjectFileVersionLog(string id)
        {
            WorkProjectFileVersionLogAccess access = new WorkProjectFileVersionLogAccess(DBFactory.KernelFactory.Value.Context);
            return access.Single(id);
        }
        /// <summary>
        /// Rolls a file back to an earlier version log. Later logs are deleted, and the file row
        /// takes the chosen version's number, path, size, type and MD5. The rollback is then
        /// logged, queued as Type 3 back-log entries and announced.
        /// </summary>
        public AnyDTO<Message> WorkProjectFileBackVersion(EntityBase model, DBEntity.WorkProject_File entity, string messageTitle, string messageViewUsers, string versionId)
        {
            // The folder of the current SavePath is reused for the restored version file.
            var dir = Path.GetDirectoryName(entity.SavePath);
            if (string.IsNullOrWhiteSpace(dir))
            {
                return AnyDTO<Message>.Error("未找到文件存储路径", "");
            }
            WorkProjectFileAccess access2 = new WorkProjectFileAccess(DBFactory.KernelFactory.Value.Context);
            WorkProjectFileVersionLogAccess access = new WorkProjectFileVersionLogAccess(DBFactory.KernelFactory.Value.Context);
            DBEntity.WorkProject_FileVersionLog currentVersionLog = access.Single(versionId);
            // The chosen log must exist and belong to this file.
            if (currentVersionLog == null || currentVersionLog.FileID != entity.ID)
            {
                return AnyDTO<Message>.Error("未找到文件当前版本记录", "");
            }
            List<DBEntity.WorkProject_FileVersionLog> entities1 = access.GetAll(entity.ID);
            if (entities1.Count == 0)
            {
                return AnyDTO<Message>.Error("未找到文件版本记录", "");
            }
            // The code treats the list order as version order, with the newest entry last.
            // Choosing that last entry is refused, because nothing would be removed.
            if (currentVersionLog.ID == entities1.Last().ID)
            {
                return AnyDTO<Message>.Error("文件无法回退到最新版本", "");
            }
            List<string> originFileNames = new List<string>();
            // index is the number of entries before the chosen log. With logs 1.00, 1.01, 2.00,
            // 2.01 and 1.01 chosen, index is 1, and GetRange(2, 2) removes 2.00 and 2.01.
            var index = entities1.TakeWhile(item => item.ID != currentVersionLog.ID).Count();
            List<DBEntity.WorkProject_FileVersionLog> removedVersionLogs = entities1.GetRange(index + 1, entities1.Count - (index + 1));
            foreach (var item in removedVersionLogs)
            {
                originFileNames.Add($"{entity.Title}{item.BigVersion}.{item.Version:D2}");
                // Delete is called with false as its second argument for each later log.
                access.Delete(item, false);
            }
            // Both version strings are taken before the row changes, for use in the log and the
            // message.
            string originVersion = $"{entity.BigVersion}.{entity.Version:D2}";
            string newVersion = $"{currentVersionLog.BigVersion}.{currentVersionLog.Version:D2}";
            entity.BigVersion = currentVersionLog.BigVersion;
            entity.Version = currentVersionLog.Version;
            // A log with Version 0 and BigVersion above 0 counts as a published version. Rolling
            // back to 2.00 sets IsPublish, and rolling back to 1.01 clears it.
            entity.IsPublish = currentVersionLog.BigVersion > 0 && currentVersionLog.Version == 0;
            // AuthType 1 files get Status 10 when published and 1 otherwise. Other AuthTypes
            // always get 10.
            entity.Status = entity.AuthType == 1 ? (entity.IsPublish ? 10 : 1) : 10;
            // The path follows the naming used by check-in and publish, so rolling back to 1.01
            // with extension .dwg gives the folder plus 1.01.dwg.
            entity.SavePath = Path.Combine(dir, $"{currentVersionLog.BigVersion}.{currentVersionLog.Version:D2}{entity.Ext}");
            entity.Length = currentVersionLog.Length;
            entity.MimeType = currentVersionLog.MimeType;
            entity.CheckMD5 = currentVersionLog.CheckMD5;
            // The sign time is the chosen log's update time, or the current time when it has none.
            entity.LastSignTime = currentVersionLog.UpdateTime ?? DateTime.Now;
            RenderEBUI(entity, model);
            access2.Update(entity);
            WorkProjectFileLogAccess access3 = new WorkProjectFileLogAccess(DBFactory.KernelFactory.Value.Context);
            DBEntity.WorkProject_FileLog entity3 = new DBEntity.WorkProject_FileLog()
            {
                ID = Guid.NewGuid().ToString(),
                FileID = entity.ID,
                ModuleName = "BackVersion",
                Description = "回退文件，从" + originVersion + "回退至" + newVersion
            };
            RenderEBII(entity3, model);
            RenderEBUI(entity3, model);
            access3.Insert(entity3);
            WorkProjectFileBackLogAccess access4 = new WorkProjectFileBackLogAccess(DBFactory.KernelFactory.Value.Context);
            // One Type 3 back-log row is written per removed version. Each row carries the full
            // '|'-joined list of removed names and the restored SavePath.
            foreach (var item in removedVersionLogs)
            {
                var entity4 = new DBEntity.WorkProject_FileBackLog()
                {
                    ID = Guid.NewGuid().ToString(),
                    FileID = entity.ID,
                    OriginFilePath = entity.SavePath,
                    OriginFileName = string.Join("|", originFileNames),
                    OriginFileExt = entity.Ext,
                    Type = 3,
                    Status = 1
                };
                RenderEBII(entity4, model);
                RenderEBUI(entity4, model);
                access4.Insert(entity4);
            }

            MessageAccess access5 = new MessageAccess(DBFactory.KernelFactory.Value.Context);
            // The notice links to the project ID rather than the file ID, unlike the publish and
            // flow notices.
            Message message = new Message()
            {
                SourceKernel = (int)DccKernel.Project,
                Type = (int)MessageType.Tip,
                Level = (int)MessageLevel.Urgent,
                Title = messageTitle,
                Content = $"{entity.Title}{entity.Ext}从(版本号{originVersion})回退至(版本号{newVersion})，操作人：{model.AddName}。",
                ViewType = (int)SearchType.Person,
                ViewUsers = messageViewUsers,
                RelationID = entity.ProjectID
            };
            RenderEBII(message, model);
            RenderEBUI(message, model);
            access5.Insert(message);
            return AnyDTO<Message>.Success("操作成功", message);
        }

        /// <summary>
        /// 删除工程文件(包括最后一个版本)
        /// </summary>
        /// <param name="model">实体模型</param>
        /// <param name="entity">实体</param>
        /// <returns></returns>
        public AnyDTO<Message> DeleteWorkProjectFile(EntityBase model, DBEntity.WorkProject_File entity, string messageTitle, string messageViewUsers)
        {
            WorkProjectFileAccess access = new WorkProjectFileAccess(DBFactory.KernelFactory.Value.Context);
            WorkProjectFileSettingAccess settingAccess = new WorkProjectFileSettingAccess(DBFactory.KernelFactory.Value.Context);
            WorkProjectFileVersionLogAccess versionLogAccess = new WorkProjectFileVersionLogAccess(DBFactory.KernelFactory.Value.Context);
            WorkProjectFileLogAccess access3 = new WorkProjectFileLogAccess(DBFactory.KernelFactory.Value.Context);
            WorkProjectFileBackLogAccess access4 = new WorkProjectFileBackLogAccess(DBFactory.KernelFactory.Value.Context);

            // Deletes the current version of a file, removing its version log and any later ones.
            // If an earlier version remains, the file row falls back to it; otherwise the row is
            // marked with IsDelete 2. Back-log rows and a notice follow either way.
            var dir = Path.GetDirectoryName(entity.SavePath);
            if (string.IsNullOrWhiteSpace(dir))
            {
                return AnyDTO<Message>.Error("未找到文件存储路径", "");
            }
            List<DBEntity.WorkProject_FileVersionLog> entities1 = versionLogAccess.GetAll(entity.ID);
            // The current version is found by matching BigVersion and Version. A file whose
            // numbers match no log is refused.
            DBEntity.WorkProject_FileVersionLog? currentVersionLog = entities1.FirstOrDefault(item => item.BigVersion == entity.BigVersion && item.Version == entity.Version);
            if (currentVersionLog == null)
            {
                return AnyDTO<Message>.Error("未找到文件当前版本记录", "");
            }
            List<string> originFileNames = new List<string>();
            // index is the current log's position. With 1.00, 1.01, 1.02 and current 1.02, index
            // is 2, only 1.02 is removed, and 1.01 becomes current.
            var index = entities1.TakeWhile(item => item.ID != currentVersionLog.ID).Count();
            List<DBEntity.WorkProject_FileVersionLog> removedVersionLogs = entities1.GetRange(index, entities1.Count - index);
            removedVersionLogs.ForEach(item =>
            {
                originFileNames.Add($"{entity.Title}{item.BigVersion}.{item.Version:D2}");
                versionLogAccess.Delete(item, false);
            });
            // When the current version is the first log, no earlier version remains, so the file
            // itself is marked deleted.
            DBEntity.WorkProject_FileVersionLog? backVerionLog = index == 0 ? null : entities1[index - 1];
            if (backVerionLog == null)
            {
                // The row is updated with IsDelete 2, not removed.
                entity.IsDelete = 2;
                RenderEBUI(entity, model);
                access.Update(entity);
                DBEntity.WorkProject_FileLog entity3 = new DBEntity.WorkProject_FileLog()
                {
                    ID = Guid.NewGuid().ToString(),
                    FileID = entity.ID,
                    ModuleName = "Delete",
                    Description = "删除文件"
                };
                RenderEBII(entity3, model);
                RenderEBUI(entity3, model);
                access3.Insert(entity3);
            }
            else
            {
                // The row takes the previous log's number, size, type and MD5. SavePath is rebuilt
                // from that version, e.g. the folder plus 1.01 and the extension.
                entity.BigVersion = backVerionLog.BigVersion;
                entity.Version = backVerionLog.Version;
                entity.SavePath = Path.Combine(dir, $"{backVerionLog.BigVersion}.{backVerionLog.Version:D2}{entity.Ext}");
                entity.Length = backVerionLog.Length;
                entity.MimeType = backVerionLog.MimeType;
                entity.CheckMD5 = backVerionLog.CheckMD5;
                entity.LastSignTime = backVerionLog.UpdateTime ?? DateTime.Now;
                RenderEBUI(entity, model);
                access.Update(entity);
                DBEntity.WorkProject_FileLog entity7 = new DBEntity.WorkProject_FileLog()
                {
                    ID = Guid.NewGuid().ToString(),
                    FileID = entity.ID,
                    ModuleName = "DeleteVersion",
                    Description = $"删除版本文件,删除版本号{currentVersionLog.BigVersion}.{currentVersionLog.Version:D2}"
                };
                RenderEBII(entity7, model);
                RenderEBUI(entity7, model);
                access3.Insert(entity7);
            }

            // As in rollback, one Type 3 back-log row is written per removed version, each with
            // the whole joined list and the SavePath after the change.
            foreach (var item in removedVersionLogs)
            {
                var entity2 = new DBEntity.WorkProject_FileBackLog()
                {
                    ID = Guid.NewGuid().ToString(),
                    FileID = entity.ID,
                    OriginFilePath = entity.SavePath,
                    OriginFileName = string.Join("|", originFileNames),
                    OriginFileExt = entity.Ext,
                    Type = 3,
                    Status = 1
                };
                RenderEBII(entity2, model);
                RenderEBUI(entity2, model);
                access4.Insert(entity2);
            }

            MessageAccess access5 = new MessageAccess(DBFactory.KernelFactory.Value.Context);
            // The notice shows the deleted version and links to the project ID.
            Message message = new Message()
            {
                SourceKernel = (int)DccKernel.Project,
                Type = (int)MessageType.Tip,
                Level = (int)MessageLevel.Urgent,
                Title = messageTitle,
                Content = $"{entity.Title}{entity.Ext}(版本号{currentVersionLog.BigVersion}.{currentVersionLog.Version:D2})已删除，操作人：{model.AddName}。",
                ViewType = (int)SearchType.Person,
                ViewUsers = messageViewUsers,
                RelationID = entity.ProjectID
            };
            RenderEBII(message, model);
            RenderEBUI(message, model);
            access5.Insert(message);
            return AnyDTO<Message>.Success("操作成功", message);
        }
        #endregion
    }
}
