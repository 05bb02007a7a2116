/*
 * Serves the device admin pages and their AJAX endpoints. Page actions build a view model, fill it
 * from services fetched through Kernel.ServiceFinder and return a view. Underscore-prefixed and
 * Bind* actions check their input and return JSON, either wrapped in AjaxResult or passed through
 * DTOResult. Device types, metas, installation positions and devices come from DeviceService,
 * point tables from DevicePointTableService, uploaded records from DataRecordService, and location
 * history from LocationService, with region names from DataAreaService. Save actions choose
 * between insert and update only by whether the posted ID is empty, and they call
 * RenderInputBaseModel on the entity before handing it to the service.
 */
using DrabeNex.DccService.Extends;
using Microsoft.AspNetCore.Mvc;
using DrabeNex.DccService.Framework.Core.DBAccess.Entities;
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Core.Service;
using DrabeNex.DccService.Framework.Device.DBAccess.Entities;
using DrabeNex.DccService.Framework.Device.Services;
using DrabeNex.DccService.Models.Device;
using System.Text.Json.Nodes;
using System.Text.Json;
using DrabeNex.DccService.Models;
using DrabeNex.DccService.Framework.Contracts;
using DrabeNex.DccCore.Utility;

namespace ZalvaRia.OV.Plugin.Device.Controllers
{
    /// <summary>
    /// The controller declares no fields, so nothing is shared between actions except what lies
    /// behind Kernel.ServiceFinder and the base class. Each action looks up its service again at
    /// the point of use, sometimes several times in one request.
    /// </summary>
    public class DeviceController : BaseController
    {
        #region 元类

        /// <summary>
        /// 分类管理
        /// </summary>
        /// <returns></returns>
        public ActionResult DeviceCategoryIndex()
        {
            DeviceCategoryIndexModel model = new DeviceCategoryIndexModel();
            this.RenderOutputBaseModel(model);
            model.Categories = Kernel.ServiceFinder
                    .GetService<DeviceService>().GetCategoryList();
            // Flattens the category list into tree nodes that link to their parent through pId.
            // The tree is rebuilt from parent links, not from nested data, so the order of the
            // list does not matter.
            List<JSTreeNode> nodes = new List<JSTreeNode>();
            foreach (var item in model.Categories)
            {
                string pid = item.ParentId;
                // A parent that is null, empty or already "-1" becomes the single root marker
                // "-1". For example, ParentId null and ParentId "-1" both become "-1", so these
                // categories all sit at the top level of the tree.
                if (string.IsNullOrEmpty(pid) || pid == "-1") pid = "-1";
                // Setting open to true makes every node start expanded.
                nodes.Add(new JSTreeNode
                {
                    id = item.ID,
                    name = item.Name,
                    pId = pid,
                    open = true
                });
            }
            model.Nodes = nodes;
            return View(model);
        }

        /// <summary>
        /// 删除设备类型
        /// </summary>
        /// <param name="id">分类标识</param>
        /// <returns></returns>
        [HttpPost]
        public JsonResult _DeviceCategoryDel(string id)
        {
            // An empty id is rejected before any service call is made.
            if (string.IsNullOrEmpty(id))
            {
                return Json(AjaxResult.Error("缺少标识", 500));
            }
            // The id string may hold several identifiers. Each piece produced by UniformSplit is
            // deleted through its own call, with false as the second argument.
            foreach (string item in id.UniformSplit())
            {
                Kernel.ServiceFinder
                    .GetService<DeviceService>().DeleteDeviceCategory(item, false);
            }
            // This reply is sent after the loop whatever each DeleteDeviceCategory call did,
            // because their results are not read.
            return Json(AjaxResult.Success("删除操作执行成功"));
        }

        /// <summary>
        /// 清空设备类型
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public JsonResult _DeviceCategoryClear()
        {
            // The service clears categories in one call, and its returned DTO decides whether the
            // client sees success or an error.
            AnyDTO dto = Kernel.ServiceFinder
                    .GetService<DeviceService>().ClearDeviceCategory();

            return DTOResult(dto);
        }

        /// <summary>
        /// 新增设备类型
        /// </summary>
        /// <param name="model">分类实体</param>
        /// <returns></returns>
        [HttpPost]
        public JsonResult _DeviceCategoryInfo(DeviceCategory model, string ParameterStr, string ModuleStr)
        {
            // ParameterStr is a JSON object of string pairs, such as {"baud":"9600"}. When it is
            // empty, Parameters is reset to an empty dictionary instead of keeping any value that
            // model binding set.
            if (!string.IsNullOrEmpty(ParameterStr))
            {
                try
                {
                    model.Parameters = JsonHelper.ToObject<Dictionary<string, string>>(ParameterStr);
                }
                catch
                {
                    // A parse failure stops the save before Name and Code are checked or anything
                    // is stored.
                    return Json(AjaxResult.Error("设备参数初始化失败", 500));
                }
            }
            else
            {
                model.Parameters = new Dictionary<string, string>();
            }

            // ModuleStr is a JSON array of DeviceModule. Empty input gives an empty list, so after
            // this block Modules is never null.
            if (!string.IsNullOrEmpty(ModuleStr))
            {
                try
                {
                    model.Modules = JsonHelper.ToObject<List<DeviceModule>>(ModuleStr);
                }
                catch
                {
                    // This shares its message with the parameter parse failure above.
                    return Json(AjaxResult.Error("设备参数初始化失败", 500));
                }
            }
            else
            {
                model.Modules = new List<DeviceModule>();
            }

            // Name and Code are both required. The check runs after both JSON fields are parsed,
            // so a malformed ParameterStr is reported even when Name is also missing.
            if (string.IsNullOrEmpty(model.Name) || string.IsNullOrEmpty(model.Code))
            {
                return Json(AjaxResult.Error("缺少参数", 500));
            }
            // isStatu becomes the IsEdit flag in the reply: true after an update and false after
            // an insert.
            bool isStatu = false;
            // A non-empty ID means update. An empty ID means insert, and the new ID is read from
            // model after AddDeviceCategory returns.
            if (!string.IsNullOrEmpty(model.ID))
            {
                this.RenderInputBaseModel(model);
                AnyDTO<DeviceCategory> dto = Kernel.ServiceFinder
                    .GetService<DeviceService>().UpdateDeviceCategory(model);
                isStatu = true;

                // Only the status "Success" counts as success here, whereas the point-table
                // actions test for "200".
                if (dto.CheckSuccess("Success"))
                {
                    var r = new { IsEdit = isStatu, Name = model.Name };
                    // The UI menu is rebuilt only after a save succeeds. A failed update or insert
                    // returns the DTO without calling CreateUIExtendMenu.
                    Kernel.ServiceFinder
                        .GetService<DeviceService>().CreateUIExtendMenu();
                    return Json(AjaxResult.Success(r, "保存成功"));
                }
                else
                {
                    return DTOResult(dto);
                }
            }
            else
            {
                this.RenderInputBaseModel(model);
                AnyDTO<DeviceCategory> dto = Kernel.ServiceFinder
                    .GetService<DeviceService>().AddDeviceCategory(model);
                isStatu = false;
                if (dto.CheckSuccess("Success"))
                {
                    // The insert reply adds ID and ParentId to Name, so the client gets the new
                    // category's identity and placement in one response.
                    var r = new { IsEdit = isStatu, ID = model.ID, Name = model.Name, ParentId = model.ParentId };
                    Kernel.ServiceFinder
                            .GetService<DeviceService>().CreateUIExtendMenu();
                    return Json(AjaxResult.Success(r, "保存成功"));
                }
                else
                {
                    return DTOResult(dto);
                }
            }
        }

        /// <summary>
        /// 根据分类标识获取分类信息
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [HttpPost]
        public JsonResult _GetDeviceCategoryById(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                return Json(AjaxResult.Error("缺少Id", 500));
            }
            // A missing category is not reported as an error here: whatever SingleDeviceCategory
            // returns, null included, is wrapped in a success result.
            DeviceCategory model = Kernel.ServiceFinder
                    .GetService<DeviceService>().SingleDeviceCategory(id);
            return Json(AjaxResult.Success(model));
        }

        /// <summary>
        /// 修改分类状态
        /// </summary>
        /// <param name="id">分类标识</param>
        /// <param name="status">分类状态</param>
        /// <returns></returns>
        [HttpPost]
        public JsonResult _DeviceCategoryStatus(string id, int status)
        {
            if (string.IsNullOrEmpty(id))
            {
                return Json(AjaxResult.Error("缺少id", 500));
            }
            // Existence is checked first, so an unknown or deleted id gets a not-found message
            // instead of whatever ChangeDeviceCategoryStatus would return.
            if (Kernel.ServiceFinder
                    .GetService<DeviceService>().SingleDeviceCategory(id) != null)
            {
                // RenderInputBaseModel without an argument produces the EntityBase that is passed
                // along with the new status.
                AnyDTO dto = Kernel.ServiceFinder
                    .GetService<DeviceService>().ChangeDeviceCategoryStatus(id, status,
                    this.RenderInputBaseModel());

                return DTOResult(dto);
            }
            else
            {
                return Json(AjaxResult.Error("设备类型不存在，或已被删除", 500));
            }
        }


        #endregion


        #region 元

        /// <summary>
        /// 元管理
        /// </summary>
        /// <returns></returns>
        public ActionResult MetaIndex(int? status, string kw,
            string parentId = "root", int pageIndex = 1, int pageSize = 10)
        {
            // ParentId defaults to "root", which stands for the top level and is never looked up
            // as a meta.
            MetaIndexModel model = new MetaIndexModel(pageIndex, pageSize)
            {
                Status = status,
                Keywords = kw?.Trim(),
                ParentId = parentId
            };
            this.RenderOutputBaseModel(model);

            // kw and parentId are trimmed for the query. Keywords on the model is trimmed too, but
            // ParentId keeps the raw value, and the breadcrumb lookup below uses the untrimmed
            // parentId.
            List<Meta> items = Kernel.ServiceFinder.GetService<DeviceService>()
                        .GetMetaList(model.Pager, kw?.Trim(), status, parentId?.Trim());
            foreach (Meta item in items)
            {
                VM<Meta> vm = new VM<Meta>(item);
                // Each row that has a parent gets that parent meta in its ViewBag, which costs one
                // SingleMeta call per such row.
                if (!string.IsNullOrEmpty(item.ParentId))
                {
                    vm.ViewBag.ParentMeta = Kernel.ServiceFinder.GetService<DeviceService>()
                        .SingleMeta(item.ParentId);
                }
                model.Results.Add(vm);
            }
            // Builds the breadcrumb for the selected parent. The selected meta is added first and
            // each ancestor is then inserted at index 0, so Parents ends up ordered from the root
            // down. For example, choosing C in the chain A to B to C gives [A, B, C].
            if (!string.IsNullOrEmpty(parentId) && parentId != "root")
            {
                Meta? parent = Kernel.ServiceFinder
                    .GetService<DeviceService>().SingleMeta(parentId);
                model.Parents.Add(parent);
                // The walk up the tree stops at the first meta whose ParentId is empty, or at once
                // for an unknown parentId.
                while (!string.IsNullOrEmpty(parent?.ParentId))
                {
                    parent = Kernel.ServiceFinder
                        .GetService<DeviceService>().SingleMeta(parent.ParentId);
                    model.Parents.Insert(0, parent!);
                }
            }
            return View(model);
        }

        /// <summary>
        /// 设备元信息
        /// </summary>
        /// <param name="id">设备标识</param>
        /// <returns></returns>
        public ActionResult MetaInfo(string? id, string? pId)
        {
            // Covers three cases: editing an existing meta by id, creating a child under pId, or
            // creating a top-level meta when neither is given.
            MetaInfoModel model = new MetaInfoModel();
            this.RenderOutputBaseModel(model);

            if (!string.IsNullOrEmpty(id))
            {
                Meta? result = Kernel.ServiceFinder
                    .GetService<DeviceService>().SingleMeta(id);
                // An unknown id leaves the model's default Result in place, so the form opens as
                // if for a new meta.
                if (result != null)
                {
                    model.Result = result;
                    if (!string.IsNullOrEmpty(result.ParentId))
                    {
                        model.Parent = Kernel.ServiceFinder
                            .GetService<DeviceService>().SingleMeta(result.ParentId);
                    }
                }
            }
            else if (!string.IsNullOrEmpty(pId) && pId != "root")
            {
                // For a new child, the parent ID is preset and the parent is loaded for display. A
                // pId of "root" is handled like no parent.
                model.Result.ParentId = pId;
                model.Parent = Kernel.ServiceFinder
                            .GetService<DeviceService>().SingleMeta(pId);
            }
            return View(model);
        }

        /// <summary>
        /// 设备元信息
        /// </summary>
        /// <param name="model">元实体</param>
        /// <returns></returns>
        [HttpPost]
        public JsonResult _MetaInfo(Meta model)
        {
            // Name and Code are required for both insert and update, and they are checked before
            // RenderInputBaseModel runs.
            if (string.IsNullOrEmpty(model.Name) || string.IsNullOrEmpty(model.Code))
            {
                return Json(AjaxResult.Error("缺少参数", 500));
            }
            // This uses the same insert/update split as categories, but no menu rebuild follows a
            // meta save.
            if (!string.IsNullOrEmpty(model.ID))
            {
                this.RenderInputBaseModel(model);
                AnyDTO<Meta> dto = Kernel.ServiceFinder
                    .GetService<DeviceService>().UpdateMeta(model);
                if (dto.CheckSuccess("Success"))
                {
                    var r = new { IsEdit = true, Name = model.Name };
                    return Json(AjaxResult.Success(r, "保存成功"));
                }
                else
                {
                    return DTOResult(dto);
                }
            }
            else
            {
                this.RenderInputBaseModel(model);
                AnyDTO<Meta> dto = Kernel.ServiceFinder
                      .GetService<DeviceService>().AddMeta(model);
                if (dto.CheckSuccess("Success"))
                {
                    // ID is read from model after AddMeta. The null-forgiving operator only
                    // silences the nullable warning, so ParentId can still be null in the reply.
                    var r = new { IsEdit = false, ID = model.ID, Name = model.Name, ParentId = model.ParentId! };
                    return Json(AjaxResult.Success(r, "保存成功"));
                }
                else
                {
                    return DTOResult(dto);
                }
            }
        }

        /// <summary>
        /// 删除元
        /// </summary>
        /// <param name="id">元标识</param>
        /// <returns></returns>
        [HttpPost]
        public JsonResult _MetaDel(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                return Json(AjaxResult.Error("缺少标识", 500));
            }
            // Deletes each piece produced by UniformSplit separately, and the outcome of each
            // DeleteMeta call is not read.
            foreach (string item in id.UniformSplit())
            {
                Kernel.ServiceFinder
                    .GetService<DeviceService>().DeleteMeta(item, false);
            }
            return Json(AjaxResult.Success("删除操作执行成功"));
        }

        /// <summary>
        /// 清空元
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public JsonResult _MetaClear()
        {
            // Clears metas in one service call and passes the service's DTO straight back to the
            // client.
            AnyDTO dto = Kernel.ServiceFinder
                    .GetService<DeviceService>().ClearMeta();

            return DTOResult(dto);
        }

        /// <summary>
        /// 修改元状态
        /// </summary>
        /// <param name="id">元标识</param>
        /// <param name="status">元状态</param>
        /// <returns></returns>
        [HttpPost]
        public JsonResult _MetaStatus(string id, int status)
        {
            if (string.IsNullOrEmpty(id))
            {
                return Json(AjaxResult.Error("缺少id", 500));
            }
            // The existence check gives a specific not-found message for a missing meta before the
            // status change is attempted.
            if (Kernel.ServiceFinder
                    .GetService<DeviceService>().SingleMeta(id) != null)
            {
                AnyDTO dto = Kernel.ServiceFinder
                    .GetService<DeviceService>().ChangeMetaStatus(id, status,
                    this.RenderInputBaseModel());

                return DTOResult(dto);
            }
            else
            {
                return Json(AjaxResult.Error("元不存在，或已被删除", 500));
            }
        }

        /// <summary>
        /// 根据元标识获取元信息
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [HttpPost]
        public JsonResult _GetMetaById(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                return Json(AjaxResult.Error("缺少Id", 500));
            }
            // As with categories, a missing meta comes back as a null payload inside a success
            // result.
            Meta model = Kernel.ServiceFinder
                    .GetService<DeviceService>().SingleMeta(id);
            return Json(AjaxResult.Success(model));
        }

        /// <summary>
        /// 根据关键字和未包含设备类型标识获取分页元的信息
        /// </summary>
        /// <param name="kw">关键字</param>
        /// <returns></returns>
        [HttpPost]
        public JsonResult _PagedMetaList(string? kw, string? notContainId, int? pageIndex, int? pageSize)
        {
            // A missing or negative page index falls back to 1, so -3 becomes 1.
            if (pageIndex == null || pageIndex < 1)
            {
                pageIndex = 1;
            }
            // A missing page size, or one outside 2 to 50, becomes 20. For example, 1 and 80 both
            // become 20, while 50 is kept.
            if (pageSize == null || pageSize < 2 || pageSize > 50)
            {
                pageSize = 20;
            }
            // Total and PageCount are read from this same PageInfo object after PageMeta returns,
            // so the reply reflects whatever the call left in it.
            PageInfo pageInfo = new PageInfo
            {
                PageIndex = pageIndex.Value,
                PageSize = pageSize.Value
            };
            var metaList = Kernel.ServiceFinder.GetService<DeviceService>()
                    .PageMeta(pageInfo, kw, notContainId);
            // Replaces each row's ParentId with the parent's text, Name(Code), so in this reply
            // that field holds a label rather than an identifier. A row whose parent cannot be
            // found keeps the raw ID.
            foreach (var item in metaList)
            {
                if (!string.IsNullOrEmpty(item.ParentId))
                {
                    Meta? m = Kernel.ServiceFinder.GetService<DeviceService>()
                    .SingleMeta(item.ParentId);
                    if (m != null)
                    {
                        // For example, a parent named Pump with code P01 gives "Pump(P01)".
                        item.ParentId = m.Name + "(" + m.Code + ")";
                    }
                }
            } 
            
            // The reply has two parts: resultList holds the rows, and pager holds only Total and
            // PageCount.
            var r = new
            {
                resultList = metaList,
                pager = new {
                    Total = pageInfo.Total,
                    PageCount = pageInfo.PageCount
                }
            };
            return Json(AjaxResult.Success(r));
        }



        #endregion


        #region 安装位置

        /// <summary>
        /// 设备安装位置
        /// </summary>
        /// <param name="kw"></param>
        /// <param name="status"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public ActionResult InstallationPositionIndex(string? kw, int? status,
            int pageIndex = 1, int pageSize = 10)
        {
            InstallationPositionIndexModel model = new InstallationPositionIndexModel(pageIndex, pageSize);

            // The raw filters are put in ViewBag for the view, while the query receives the
            // trimmed keyword.
            this.ViewBag.kw = kw;
            this.ViewBag.status = status;
            List<InstallationPosition> entities = Kernel.ServiceFinder.GetService<DeviceService>()
                .PageInstallationPositionList(model.Pager, kw?.Trim(), status);
            foreach (InstallationPosition item in entities)
            {
                VM<InstallationPosition> t = new VM<InstallationPosition>(item);
                model.Results.Add(t);
            }

            // Unlike the category and meta pages, this page renders the base model after the
            // results are filled in.
            this.RenderOutputBaseModel(model);
            return View(model);
        }

        /// <summary>
        /// 安装位置信息
        /// </summary>
        /// <param name="id">安装位置标识</param>
        /// <returns></returns>
        public ActionResult InstallationPositionInfo(string? id)
        {
            InstallationPositionInfoModel model = new InstallationPositionInfoModel();
            RenderOutputBaseModel(model);
            if (!string.IsNullOrEmpty(id))
            {
                // An unknown id gives a fresh InstallationPosition, so the form opens empty
                // instead of failing.
                model.Result = Kernel.ServiceFinder.GetService<DeviceService>()
                    .SingleInstallationPosition(id) ?? new InstallationPosition();
            }
            return View(model);
        }

        /// <summary>
        /// 安装位置提交
        /// </summary>
        /// <param name="model">安装位置实体</param>
        /// <returns></returns>
        [HttpPost]
        public JsonResult _InstallationPositionInfo(InstallationPosition model)
        {
            // No fields are validated here. RenderInputBaseModel is applied before the ID test, so
            // both insert and update receive it.
            RenderInputBaseModel(model);
            if (!string.IsNullOrEmpty(model.ID))
            {
                // A position no longer there is reported, not saved.
                if (!Kernel.ServiceFinder.GetService<DeviceService>()
                    .UpdateInstallationPosition(model))
                    return Json(AjaxResult.Error("记录不存在，或者已被删除", 500));

                var r = new { isAdd = false };
                return Json(AjaxResult.Success(r, "修改成功"));
            }
            else
            {
                Kernel.ServiceFinder.GetService<DeviceService>()
                    .AddInstallationPosition(model);
                // ID is read from model after AddInstallationPosition and returned to the client.
                var r = new { isAdd = true, ID = model.ID };
                return Json(AjaxResult.Success(r, "保存成功"));
            }
        }

        /// <summary>
        /// 删除安装位置
        /// </summary>
        /// <param name="id">安装位置标识</param>
        /// <returns></returns>
        [HttpPost]
        public JsonResult _InstallationPositionDel(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                return Json(AjaxResult.Error("缺少内容标识", 500));
            }
            // The whole id goes to the service, without the UniformSplit used by the category and
            // meta deletes.
            AnyDTO dto = Kernel.ServiceFinder
                .GetService<DeviceService>().DelInstallationPositionById(id);

            return DTOResult(dto);
        }

        /// <summary>
        /// 修改安装位置状态
        /// </summary>
        /// <param name="id"></param>
        /// <param name="status"></param>
        /// <returns></returns>
        [HttpPost]
        public JsonResult _InstallationPositionStatus(string id, short status)
        {
            if (string.IsNullOrEmpty(id))
            {
                return Json(AjaxResult.Error("缺少标识", 500));
            }

            EntityBase eb = this.RenderInputBaseModel();

            Kernel.ServiceFinder
                .GetService<DeviceService>().UpdateInstallationPositionStatus(id, status, eb);

            // The reply is a fixed success built here, so the outcome of
            // UpdateInstallationPositionStatus never reaches the client.
            return DTOResult(AnyDTO.Success("修改成功"));
        }

        #endregion


        #region 设备

        /// <summary>
        /// 设备管理
        /// </summary>
        /// <returns></returns>
        public ActionResult DeviceIndex(string? kw, int? status, string? categoryId,
            string? location, int? pageIndex, int? pageSize)
        {
            // pageIndex and pageSize stay nullable and go straight to the model constructor, while
            // the filters are kept on the model for the view.
            DeviceIndexModel model = new DeviceIndexModel(pageIndex, pageSize)
            {
                KW = kw, Status = status, CategoryId = categoryId, Location = location
            };

            // string.Empty is passed for the two arguments between kw and location.
            var entities = Kernel.ServiceFinder.GetService<DeviceService>().PageDeviceList(model.Pager,
                categoryId, status, kw, string.Empty, string.Empty, location);
            // Categories, metas and installation positions are each loaded whole once per request.
            // They are joined to the rows in memory below instead of being fetched row by row.
            var categories = Kernel.ServiceFinder.GetService<DeviceService>()
                .GetCategoryList();
            var metas = Kernel.ServiceFinder.GetService<DeviceService>()
                    .GetAllMeta();
            var positions = Kernel.ServiceFinder.GetService<DeviceService>()
                   .PageInstallationPositionList(new PageInfo { PageIndex = 1, PageSize = Int32.MaxValue });
            model.Categories = categories;
            model.Metas = metas;
            model.Positions = positions;
            if (entities.Count > 0)
            {
                foreach (DeviceInfo item in entities)
                {
                    VM<DeviceInfo> t = new VM<DeviceInfo>(item);

                    // The joins use different keys. Category and meta match by ID, but the
                    // position matches its Code against item.Location. For example, Location "B2"
                    // shows the name of the position whose Code is "B2", or null if there is no
                    // such position.
                    t.ViewBag.DeviceCategory = categories.FirstOrDefault(c => c.ID == item.DeviceCategoryId);
                    t.ViewBag.Meta = metas.FirstOrDefault(m => m.ID == item.MetaId);
                    t.ViewBag.Location = positions.FirstOrDefault(p => p.Code == item.Location)?.Name;
                    model.Results.Add(t);
                }
            }

            this.RenderOutputBaseModel(model);
            return View(model);
        }

        /// <summary>
        /// 设备信息
        /// </summary>
        /// <param name="id">设备标识</param>
        /// <returns></returns>
        public ActionResult DeviceInfo(string? id)
        {
            // When id is missing or unknown, Result keeps the model's default, so the same view
            // serves both create and edit.
            DeviceInfoModel model = new DeviceInfoModel();
            RenderOutputBaseModel(model);
            if (!string.IsNullOrEmpty(id))
            {
                DeviceInfo? result = Kernel.ServiceFinder.GetService<DeviceService>().SingleDevice(id);
                if (result != null)
                {
                    model.Result = result;
                }
            }
            // All positions are loaded for the selector as a single page of Int32.MaxValue.
            model.Positions = Kernel.ServiceFinder.GetService<DeviceService>()
                .PageInstallationPositionList(new PageInfo { PageIndex=1,  PageSize = Int32.MaxValue});
            // The linked meta is shown as text in the form Name(Code); a meta no longer there
            // shows nothing.
            if (!string.IsNullOrEmpty(model.Result.MetaId))
            {
                Meta? meta = Kernel.ServiceFinder.GetService<DeviceService>()
                    .SingleMeta(model.Result.MetaId);
                if (meta != null) model.Meta = meta.Name + "(" + meta.Code + ")";
            }

            // Only categories with Status 1 are offered. The same filtered list is also serialized
            // to JSON in Categories_String.
            model.Categories = Kernel.ServiceFinder.GetService<DeviceService>()
                .GetCategoryList().Where(c => c.Status == 1).ToList();
            model.Categories_String = DrabeNex.DccCore.Utility.JsonHelper.ToJson(model.Categories);
            return View(model);
        }

        /// <summary>
        /// 设备信息提交
        /// </summary>
        /// <param name="model">设备实体</param>
        /// <returns></returns>
        [HttpPost]
        public JsonResult _DeviceInfo(DeviceInfo model, string ParameterStr, string StartParameterStr, string ModuleStr)
        {
            // Unlike the category save, an empty ParameterStr or ModuleStr leaves whatever model
            // binding set, instead of resetting it to an empty collection.
            if (!string.IsNullOrEmpty(ParameterStr))
            {
                try
                {
                    model.Parameters = JsonHelper.ToObject<Dictionary<string, string>>(ParameterStr);
                }
                catch
                {
                    return Json(AjaxResult.Error("设备参数初始化失败", 500));
                }
            } 
            if (!string.IsNullOrEmpty(ModuleStr))
            {
                try
                {
                    model.Modules = JsonHelper.ToObject<List<DeviceModule>>(ModuleStr);
                }
                catch
                {
                    return Json(AjaxResult.Error("设备参数初始化失败", 500));
                }
            } 
            // No Name or Code check is made. RenderInputBaseModel runs after parsing and before
            // the insert/update split.
            this.RenderInputBaseModel(model);
            if (!string.IsNullOrEmpty(model.ID))
            {
                // A device no longer there is reported, not saved; AddDevice reports a failure by
                // throwing.
                if (!Kernel.ServiceFinder.GetService<DeviceService>()
                    .UpdateDevice(model))
                    return Json(AjaxResult.Error("记录不存在，或者已被删除", 500));

                var r = new { isAdd = false };
                return Json(AjaxResult.Success(r, "修改成功"));
            }
            else
            {
                Kernel.ServiceFinder.GetService<DeviceService>()
                    .AddDevice(model);

                // ID is read from model after AddDevice and returned to the client.
                var r = new { isAdd = true, ID = model.ID };
                return Json(AjaxResult.Success(r, "保存成功"));
            }
        }

        /// <summary>
        /// 删除设备信息
        /// </summary>
        /// <param name="id">设备标识</param>
        /// <returns></returns>
        [HttpPost]
        public JsonResult _DelDevice(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                return Json(AjaxResult.Error("缺少标识", 500));
            }
            // The whole id goes to DelDeviceById without splitting, and its DTO decides the reply.
            AnyDTO dto = Kernel.ServiceFinder
                    .GetService<DeviceService>().DelDeviceById(id);

            return DTOResult(dto);
        }


        /// <summary>
        /// 更改设备access-token
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [HttpPost]
        public JsonResult _ChangeDeviceToken(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                return Json(AjaxResult.Error("缺少标识", 500));
            }
            DeviceInfo? entiy = Kernel.ServiceFinder.GetService<DeviceService>().SingleDevice(id);
            // The device is loaded first because the new token is set on that loaded entity and
            // the whole entity is then passed to UpdateDeviceToken.
            if (entiy != null)
            {
                // The new token is a fresh GUID in "N" format, which is 32 hex digits with no
                // hyphens, and it replaces the previous token outright.
                entiy.Token = Guid.NewGuid().ToString("N");
                this.RenderInputBaseModel(entiy);
                Kernel.ServiceFinder.GetService<DeviceService>().UpdateDeviceToken(entiy);
                return Json(AjaxResult.Success("更新成功"));
            }
            else
            {
                return Json(AjaxResult.Error("设备信息不存在或已被删除", 500));
            }
        }

        /// <summary>
        /// 修改设备状态
        /// </summary>
        /// <param name="id"></param>
        /// <param name="status"></param>
        /// <returns></returns>
        [HttpPost]
        public JsonResult _DeviceStatus(string id, short status)
        {
            if (string.IsNullOrEmpty(id))
            {
                return Json(AjaxResult.Error("缺少标识", 500));
            }

            EntityBase eb = this.RenderInputBaseModel();

            Kernel.ServiceFinder
                .GetService<DeviceService>().UpdateDeviceStatus(id, status, eb);

            // As with positions, the reply is a fixed success that does not depend on
            // UpdateDeviceStatus.
            return DTOResult(AnyDTO.Success("修改成功"));
        }

        #endregion


        #region 设备动态数据

        /// <summary>
        /// 设备动态数据
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public ActionResult DynamicDataList(string tableName, int pageIndex = 1, int pageSize = 10)
        {
            // tableName is matched as a category Code, and that category's Map decides which
            // columns are shown.
            DynamicDataIndexModel model = new DynamicDataIndexModel(pageIndex, pageSize);
            DeviceCategory? deviceCategory = Kernel.ServiceFinder.GetService<DeviceService>()
                .SingleDeviceCategoryByCode(tableName);
            // Without a matching category, or with an empty Map, the page renders with no columns
            // and no rows.
            if (deviceCategory!=null && !string.IsNullOrEmpty(deviceCategory.Map))
            {
                // MenuId is Name followed directly by Code, so Name Meter with Code M1 gives
                // "MeterM1".
                model.MenuId = deviceCategory.Name + deviceCategory.Code;
                var entities = Kernel.ServiceFinder.GetService<DynamicDataService>().
                    GetPagedList(tableName, model.Pager);
                // A null page from GetPagedList also renders empty, and no columns are added in
                // that case.
                if(entities == null)
                {
                    return View(model);
                }
                JsonObject? map = null;
                if (!string.IsNullOrEmpty(deviceCategory.Map))
                {
                    // Map is parsed as a JSON object whose keys are field names and whose values
                    // are column titles.
                    map = JsonNode.Parse(deviceCategory.Map)?.AsObject();
                }
                // Column order is fixed: _id first, then the Map entries in their stored order,
                // then AddTime; a key already there is not added again. Each row below uses the
                // same keys in the same order.
                model.Columns.Add("_id", "主键");
                if (map != null)
                {
                    foreach (var item in map)
                    {
                        // A null title becomes an empty string.
                        model.Columns.TryAdd(item.Key, item.Value?.ToString()??String.Empty);
                    }
                }
                model.Columns.TryAdd("AddTime", "添加时间");

                JsonArray? jsonArray = null;
                try
                {
                    // The page is serialized and parsed again so that each row can be read by
                    // property name as a JsonObject, whatever its concrete type. If this fails,
                    // jsonArray stays null and no rows are shown.
                    jsonArray = JsonNode.Parse(JsonSerializer.Serialize(entities))?.AsArray();
                }
                catch (Exception)
                {
                }
                if (jsonArray != null)
                {
                    foreach (var item in jsonArray)
                    {
                        // Elements that are null or are not objects are skipped.
                        if (item == null || item.GetValueKind() != JsonValueKind.Object)
                            continue;
                        // Every row gets a value for every column, so rows and column headers line
                        // up one to one.
                        var rowData = new Dictionary<string, string>();
                        // 遍历需要展示的列
                        foreach (var columnKey in model.Columns.Keys)
                        {
                            // 尝试从JSON对象中获取对应属性的值
                            if (item.AsObject().TryGetPropertyValue(columnKey, out var propertyValue) && propertyValue != null)
                            {
                                // TryGetPropertyValue with default JsonNode options matches names
                                // case-sensitively, so a Map key has to match the serialized
                                // property name exactly.
                                string cellValue;

                                // 根据JSON节点类型进行适当转换
                                if (propertyValue.GetValueKind() == JsonValueKind.String)
                                {
                                    string strValue = propertyValue.ToString();
                                    // Any string that DateTime.TryParse accepts is shown in local
                                    // time as yyyy-MM-dd HH:mm:ss, which also reformats text
                                    // fields that merely look like dates. A value parsed with no
                                    // offset has Unspecified kind, and ToLocalTime treats that as
                                    // UTC.
                                    if (DateTime.TryParse(strValue, out DateTime time))
                                    {
                                        cellValue = time.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss");
                                    }
                                    else
                                    {
                                        cellValue = strValue;
                                    }
                                }
                                else if (propertyValue.GetValueKind() == JsonValueKind.Number)
                                {
                                    // Numbers keep their JSON text, such as 3.5.
                                    cellValue = propertyValue.ToString();
                                }
                                else if (propertyValue.GetValueKind() == JsonValueKind.True ||
                                         propertyValue.GetValueKind() == JsonValueKind.False)
                                {
                                    // Booleans print as true or false.
                                    cellValue = propertyValue.ToString();
                                }
                                else // Object or Array
                                {
                                    // 直接序列化为JSON字符串显示
                                    cellValue = propertyValue.ToString();
                                }

                                // The cell is stored under the column key, so lookups by header
                                // key in the view find it.
                                rowData.Add(columnKey, cellValue);
                            }
                            else
                            {
                                // A missing property and a JSON null both become empty cells.
                                rowData.Add(columnKey, string.Empty);
                            }
                        }
                        // 将处理后的行数据添加到结果集合
                        model.Results.Add(rowData);
                    }
                }
                return View(model);
            }
            else
            {
                return View(model);
            }
        }

        #endregion


        #region 设备测点表

        /// <summary>
        /// 设备测点表列表
        /// </summary>
        /// <returns></returns>
        public ActionResult DevicePointTableIndex(string? keywords, bool? locked, int pageIndex = 1, int pageSize = 10)
        {
            DevicePointTableIndexModel model = new DevicePointTableIndexModel(pageIndex, pageSize)
            {
                Keywords = keywords,
                Locked = locked
            };
            // keywords is trimmed only for the query, and the model keeps the raw text for the
            // search box.
            List<DevicePointTable> entities = Kernel.ServiceFinder.GetService<DevicePointTableService>()
                .GetList(model.Pager, keywords?.Trim(), locked);
            foreach (DevicePointTable item in entities)
            {
                VM<DevicePointTable> t = new VM<DevicePointTable>(item);
                model.Results.Add(t);
            }
            this.RenderOutputBaseModel(model);
            return View(model);
        }

        /// <summary>
        /// 设备测点表编辑
        /// </summary>
        /// <returns></returns>
        public ActionResult DevicePointTableEdit(string? id)
        {
            DevicePointTableInfoModel model = new DevicePointTableInfoModel();
            RenderOutputBaseModel(model);
            if (!string.IsNullOrEmpty(id))
            {
                // An unknown id leaves the default Result, so the editor opens blank.
                DevicePointTable? result = Kernel.ServiceFinder.GetService<DevicePointTableService>()
                    .Single(id);
                if (result != null)
                {
                    model.Result = result;
                }
            }
            return View(model);
        }

        /// <summary>
        /// 设备测点表编辑提交
        /// </summary>
        /// <returns></returns>
        public ActionResult DevicePointTableSubmit(DevicePointTable model)
        {
            // This action has no HttpPost attribute, unlike the underscore-prefixed actions.
            // RenderInputBaseModel runs before the ID decides between insert and update.
            RenderInputBaseModel(model);
            if (!string.IsNullOrEmpty(model.ID))
            {
                AnyDTO dto =  Kernel.ServiceFinder.GetService<DevicePointTableService>()
                    .Update(model);
                var r = new { isAdd = false };
                // Success here means status "200", and the service's message is sent to the client
                // in both outcomes.
                return Json(dto.CheckSuccess("200") ? AjaxResult.Success(r, dto.Message) : AjaxResult.Error(dto.Message, 500));
            }
            else
            {
                AnyDTO dto = Kernel.ServiceFinder.GetService<DevicePointTableService>()
                    .Add(model);
                // The insert reply carries no ID, unlike the other save actions.
                var r = new { isAdd = true };
                return Json(dto.CheckSuccess("200") ? AjaxResult.Success(r, dto.Message) : AjaxResult.Error(dto.Message, 500));
            }
        }

        /// <summary>
        /// 设备测点表删除
        /// </summary>
        /// <returns></returns>
        public ActionResult DevicePointTableDelete(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                return Json(AjaxResult.Error("参数错误：缺少标识", 500));
            }

            // The whole id goes to Delete, and its DTO decides the reply.
            AnyDTO dto = Kernel.ServiceFinder
                .GetService<DevicePointTableService>().Delete(id);

            return DTOResult(dto);
        }

        /// <summary>
        /// 绑定设备页面
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public ActionResult DevicePointTableBind(string? id, string keywords, int pageIndex = 1, int pageSize = 10)
        {
            // Lists only the devices already bound to the point table, filtered in memory from the
            // full device list.
            DevicePointTableBindModel model = new DevicePointTableBindModel(pageIndex, pageSize)
            {
                Keywords = keywords
            };
            this.RenderOutputBaseModel(model);
            var devices = Kernel.ServiceFinder
                .GetService<DeviceService>().GetDeviceList();
            var categories = Kernel.ServiceFinder
                .GetService<DeviceService>().GetCategoryList();
            if (!string.IsNullOrEmpty(id))
            {
                DevicePointTable entity = Kernel.ServiceFinder.GetService<DevicePointTableService>()
                    .Single(id);
                if (entity!=null)
                {
                    model.Model = entity;

                    // A table with no bound codes leaves Results empty and does not set Total.
                    if (entity.DeviceCodes.Count > 0)
                    {
                        if (string.IsNullOrWhiteSpace(keywords))
                        {
                            // Binding is by device Code: a device is listed when its Code appears
                            // in DeviceCodes.
                            devices = devices.Where(t => entity.DeviceCodes.Contains(t.Code)).ToList();
                        }
                        else
                        {
                            keywords = keywords.Trim();
                            // The keyword narrows the bound devices by a case-sensitive substring
                            // match on Code. For example, "01" keeps the code "PT-01" but not
                            // "pt-1".
                            devices = devices.Where(t => (entity.DeviceCodes.Contains(t.Code) && t.Code.Contains(keywords))).ToList();
                        }
                        // Total counts the matching devices, and every match is added to Results.
                        // pageIndex and pageSize are not applied to this list.
                        model.Pager.Total = devices.Count; 
                        foreach (DeviceInfo device in devices)
                        {
                            VM<DeviceInfo> t = new VM<DeviceInfo>(device);
                            // The category is joined in memory by DeviceCategoryId and is null
                            // when there is no match.
                            t.ViewBag.DeviceCategory = categories.FirstOrDefault(c => c.ID == device.DeviceCategoryId);
                            model.Results.Add(t);
                        }
                    }
                }
            }
            return View(model);
        }

        /// <summary>
        /// 获取设备
        /// </summary>
        /// <returns></returns>
        public ActionResult BindGetSelect(string id, string kw, int pageIndex = 1, int pageSize = 10)
        {
            // Builds the binding candidates: every device not yet in the table's DeviceCodes,
            // filtered and paged in memory.
            List<DeviceInfo> devices = Kernel.ServiceFinder
                .GetService<DeviceService>().GetDeviceList();
            List<DeviceCategory> allCategories = Kernel.ServiceFinder
                .GetService<DeviceService>().GetCategoryList();

            DevicePointTable entity = Kernel.ServiceFinder.GetService<DevicePointTableService>()
                .Single(id);
            // A missing table, or one with no codes, offers every device.
            if (entity != null && entity.DeviceCodes.Count > 0)
            {
                devices = devices.Where(t => !entity.DeviceCodes.Contains(t.Code)).ToList();
            }

            if (!string.IsNullOrWhiteSpace(kw))
            {
                kw = kw.Trim();
                // The keyword is trimmed and matched as a case-sensitive substring of Code.
                devices = devices.Where(t => t.Code.Contains(kw)).ToList();
            }

            int total = devices.Count;  
            // pageCount rounds up, so 23 devices with pageSize 10 give ceil(2.3) = 3 pages.
            int pageCount = (int)Math.Ceiling((decimal)total / (decimal)pageSize);

            // Pages are 1-based. Page 3 with size 10 skips 20 devices and takes the remaining 3.
            devices = devices.Skip((pageIndex - 1) * pageSize).Take(pageSize).ToList();

            // Each row's ID is the device Code, the same key that DeviceCodes stores, and the
            // category name falls back to an empty string.
            var result = new
            {
                pager= new
                {
                    Total = total,
                    PageCount = pageCount
                },
                resultList = devices.Select(t => new
                {
                    ID = t.Code,
                    CategoryName = allCategories.FirstOrDefault(c => c.ID == t.DeviceCategoryId)?.Name ?? "",
                    SN = t.SN,
                    Protocal = t.Protocal
                }).ToList()
            };
            return Json(AjaxResult.Success(result));
        }

        /// <summary>
        /// 确定以选择
        /// </summary>
        /// <returns></returns>
        public ActionResult BindSubmitSelect(string id, string codes)
        {
            if (string.IsNullOrWhiteSpace(id))
            {
                return Json(AjaxResult.Error("参数错误：缺少标识", 500));
            }
            if (string.IsNullOrWhiteSpace(codes))
            {
                return Json(AjaxResult.Error("参数错误：缺少设备", 500));
            }
            // codes goes to the service as one string, and UpdateDeviceCodes decides how it is
            // split and merged into DeviceCodes.
            AnyDTO dto = Kernel.ServiceFinder.GetService<DevicePointTableService>()
                .UpdateDeviceCodes(id, codes);
            return Json(dto.CheckSuccess("200") ? AjaxResult.Success(dto.Message) : AjaxResult.Error(dto.Message, 500));
        }

        /// <summary>
        /// 删除一条绑定
        /// </summary>
        /// <returns></returns>
        public ActionResult BindDeleteSelect(string id, string code)
        {
            if (string.IsNullOrWhiteSpace(id))
            {
                return Json(AjaxResult.Error("参数错误：缺少标识", 500));
            }
            if (string.IsNullOrWhiteSpace(code))
            {
                return Json(AjaxResult.Error("参数错误：缺少需要删除的设备标识", 500));
            }
            // Sends one device code to DeleteDeviceCodes. Success is judged by "200", as in the
            // other binding actions.
            AnyDTO dto = Kernel.ServiceFinder.GetService<DevicePointTableService>()
                .DeleteDeviceCodes(id, code);
            return Json(dto.CheckSuccess("200") ? AjaxResult.Success(dto.Message) : AjaxResult.Error(dto.Message, 500));
        }

        /// <summary>
        /// 清空绑定
        /// </summary>
        /// <returns></returns>
        public ActionResult BindClearSelect(string id)
        {
            if (string.IsNullOrWhiteSpace(id))
            {
                return Json(AjaxResult.Error("参数错误：缺少标识", 500));
            }
            // Clearing calls DeleteDeviceCodes with string.Empty as the code. This is the same
            // method BindDeleteSelect calls with a single code.
            AnyDTO dto = Kernel.ServiceFinder.GetService<DevicePointTableService>()
                .DeleteDeviceCodes(id, string.Empty);
            return Json(dto.CheckSuccess("200") ? AjaxResult.Success(dto.Message) : AjaxResult.Error(dto.Message, 500));
        }
        #endregion


        #region 设备上传数据

        /// <summary>
        /// 设备上传数据
        /// </summary>
        /// <param name="kw"></param>
        /// <param name="status"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public ActionResult DataRecordIndex(string? kw, int? status,
            int pageIndex = 1, int pageSize = 10)
        {
            DataRecordIndexModel model = new DataRecordIndexModel(pageIndex, pageSize);

            this.ViewBag.kw = kw;
            this.ViewBag.status = status;
            // Unlike the position list, kw goes to the query untrimmed.
            List<DataRecord> entities = Kernel.ServiceFinder.GetService<DataRecordService>()
                .PageDataRecordList(model.Pager, kw, status);
            foreach (DataRecord item in entities)
            {
                VM<DataRecord> t = new VM<DataRecord>(item);
                model.Results.Add(t);
            }

            // As on the position page, the base model is rendered after the rows are added.
            this.RenderOutputBaseModel(model);
            return View(model);
        }

        /// <summary>
        /// 设备上传数据信息
        /// </summary>
        /// <param name="id">设备上传数据标识</param>
        /// <returns></returns>
        public ActionResult DataRecordInfo(string? id)
        {
            DataRecordInfoModel model = new DataRecordInfoModel();
            RenderOutputBaseModel(model);
            if (!string.IsNullOrEmpty(id))
            {
                // An unknown id gives a fresh DataRecord, so the form opens empty.
                model.Result = Kernel.ServiceFinder.GetService<DataRecordService>()
                    .SingleDataRecord(id) ?? new DataRecord();
            }
            return View(model);
        }

        /// <summary>
        /// 设备上传数据提交
        /// </summary>
        /// <param name="model">设备上传数据实体</param>
        /// <returns></returns>
        [HttpPost]
        public JsonResult _DataRecordInfo(DataRecord model)
        {
            // There is no validation. RenderInputBaseModel runs for both branches before the ID
            // chooses between update and insert.
            RenderInputBaseModel(model);
            if (!string.IsNullOrEmpty(model.ID))
            {
                // The update result is not read, and the reply always reports success.
                Kernel.ServiceFinder.GetService<DataRecordService>()
                    .UpdateDataRecord(model);

                var r = new { isAdd = false };
                return Json(AjaxResult.Success(r, "修改成功"));
            }
            else
            {
                Kernel.ServiceFinder.GetService<DataRecordService>()
                    .AddDataRecord(model);

                // ID is read from model after AddDataRecord and returned to the client.
                var r = new { isAdd = true, ID = model.ID };
                return Json(AjaxResult.Success(r, "保存成功"));
            }
        }

        /// <summary>
        /// 删除设备上传数据
        /// </summary>
        /// <param name="id">设备上传数据标识</param>
        /// <returns></returns>
        [HttpPost]
        public JsonResult _DelDataRecord(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                return Json(AjaxResult.Error("缺少内容标识", 500));
            }
            // The whole id goes to DelDataRecordById, and its DTO decides the reply.
            AnyDTO dto = Kernel.ServiceFinder
                .GetService<DataRecordService>().DelDataRecordById(id);

            return DTOResult(dto);
        }

        /// <summary>
        /// 修改设备上传数据状态
        /// </summary>
        /// <param name="id"></param>
        /// <param name="status"></param>
        /// <returns></returns>
        [HttpPost]
        public JsonResult _DataRecordStatus(string id, short status)
        {
            if (string.IsNullOrEmpty(id))
            {
                return Json(AjaxResult.Error("缺少标识", 500));
            }

            EntityBase eb = this.RenderInputBaseModel();

            Kernel.ServiceFinder
                .GetService<DataRecordService>().UpdateDataRecordStatus(id, status, eb);

            // The reply is a fixed success regardless of what UpdateDataRecordStatus did.
            return DTOResult(AnyDTO.Success("修改成功"));
        }
        #endregion

        #region 设备定位数据

        /// <summary>
        /// 设备定位数据列表
        /// </summary>
        /// <param name="deviceCode"></param>
        /// <param name="deviceSn"></param>
        /// <param name="sTime"></param>
        /// <param name="eTime"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public ActionResult LocationRecordIndex(string deviceCode, string deviceSn, DateTime? sTime,
            DateTime? eTime, int pageIndex = 1, int pageSize = 10)
        {
            LocationRecordIndexModel model = new LocationRecordIndexModel(pageIndex, pageSize);

            // deviceCode, deviceSn and the optional sTime and eTime bounds pass straight through
            // to the paged query.
            var entities = Kernel.ServiceFinder
                .GetService<LocationService>().Paged(model.Pager, deviceCode, deviceSn, sTime, eTime);
            if (entities.Count > 0)
            {
                // All areas are loaded only when there are rows, once per request, and region
                // codes are resolved in memory.
                var allArea = Kernel.ServiceFinder.GetService<DataAreaService>().GetAllAreas();
                foreach (var item in entities)
                {
                    var vm = new VM<LocationRecord>(item);
                    // Prov, City and Country are each resolved by AreaCode on their own. An empty
                    // code leaves its ViewBag slot unset, while an unknown code sets it to an
                    // empty string.
                    if (!string.IsNullOrEmpty(item.Prov))
                    {
                        vm.ViewBag.Prov = allArea.FirstOrDefault(a => a.AreaCode == item.Prov)?.AreaName ?? "";
                    }
                    if (!string.IsNullOrEmpty(item.City))
                    {
                        vm.ViewBag.City = allArea.FirstOrDefault(a => a.AreaCode == item.City)?.AreaName ?? "";
                    }
                    if (!string.IsNullOrEmpty(item.Country))
                    {
                        vm.ViewBag.Country = allArea.FirstOrDefault(a => a.AreaCode == item.Country)?.AreaName ?? "";
                    }
                    model.Results.Add(vm);
                }
            }

            // The filters are put back into ViewBag for the view.
            this.ViewBag.deviceCode = deviceCode;
            this.ViewBag.deviceSn = deviceSn;
            this.ViewBag.sTime = sTime;
            this.ViewBag.eTime = eTime;
            return View(model);
        }

        #endregion
    }
}
