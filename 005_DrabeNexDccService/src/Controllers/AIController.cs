/*
 * The AI data-source pages: a paged list of the stored data-source configurations, their edit page,
 * and the JSON actions the two compiled views post to (save, status, logical delete, and running a
 * configuration, which posts its Parameters to its Api address and returns the reply).
 */
using System.Net.Http;
using System.Text;
using DrabeNex.DccService.Extends;
using DrabeNex.DccService.Framework.AI.AIProvider.DBAccess;
using DrabeNex.DccService.Framework.AI.AIProvider.DBAccess.Entities;
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Contracts;
using DrabeNex.DccService.Models.AI;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace DrabeNex.DccService.Controllers
{
    /// <summary>
    /// Applies to every action of the controller, including the JSON posts, not only the two pages.
    /// </summary>
    [Authorize(Policy = "RequireAdminRole")]
    public class AIController : BaseController
    {
        /// <summary>
        /// Builds a new access object over the kernel context on each call, so actions that read
        /// and then write keep one instance in a local and run both steps through it.
        /// </summary>
        private static DBConfigAccess Access()
        {
            return new DBConfigAccess(new UnionDBFactory().KernelFactory.Value.Context);
        }

        public ActionResult Index(string kw, int? status, int? pageIndex, int? pageSize)
        {
            var model = new DBConfigIndexModel();
            // A missing, zero or negative page index becomes 1; pageIndex=-3 gives page 1.
            model.Pager.PageIndex = pageIndex is > 0 ? pageIndex.Value : 1;
            // A page size that is missing or outside 2..50 becomes 20: pageSize=100 gives 20,
            // while pageSize=2 stays 2.
            model.Pager.PageSize = pageSize is >= 2 and <= 50 ? pageSize.Value : 20;
            // The status filter is passed as a one-element array only when a status was given;
            // otherwise null is passed.
            foreach (var item in Access().PageDBConfigList(model.Pager, kw, status.HasValue ? new[] { status.Value } : null))
            {
                model.Results.Add(new Models.VM<DBConfig>(item));
            }
            RenderOutputBaseModel(model);
            return View(model);
        }

        public ActionResult DBConfigInfo(string id)
        {
            var model = new DBConfigInfoModel();
            RenderOutputBaseModel(model);
            if (!string.IsNullOrEmpty(id))
            {
                // An id that matches no record still gives a blank DBConfig rather than a null
                // Result.
                model.Result = Access().Single(id) ?? new DBConfig();
            }
            return View(model);
        }

        [HttpPost]
        public JsonResult _DBConfigInfo(DBConfig model)
        {
            // The name is checked before any lookup, so a nameless post neither inserts nor
            // updates.
            if (string.IsNullOrWhiteSpace(model.Name)) return Json(AjaxResult.Error("缺少名称", 500));
            var access = Access();
            // An empty ID, or one that matches no stored record, takes the insert path, so a stale
            // ID creates a new record instead of failing.
            var current = string.IsNullOrEmpty(model.ID) ? null : access.Single(model.ID);
            if (current == null)
            {
                RenderInputBaseModel(model);
                access.Insert(model);
                return Json(AjaxResult.Success(model, "新增成功"));
            }
            // Only these six fields are copied onto the stored record, so IsDel and any other
            // stored fields keep their values on update.
            current.Name = model.Name;
            current.Code = model.Code;
            current.Api = model.Api;
            current.Impl = model.Impl;
            current.Parameters = model.Parameters;
            current.Status = model.Status;
            RenderInputBaseModel(current, false);
            access.Update(current);
            return Json(AjaxResult.Success(current, "更新成功"));
        }

        [HttpPost]
        public JsonResult _DBConfigStatus(string id, int status)
        {
            return Change(id, item => item.Status = status);
        }

        [HttpPost]
        public JsonResult _DBConfiglogicDel(string id, int del)
        {
            return Change(id, item => item.IsDel = del);
        }

        [HttpPost]
        public async Task<JsonResult> _Query(string id)
        {
            // An empty id and an unknown id both give the same "配置不存在" error.
            var config = string.IsNullOrEmpty(id) ? null : Access().Single(id);
            if (config == null) return Json(AjaxResult.Error("配置不存在", 500));
            // Api must be an absolute URI; a relative or empty address is rejected before any
            // request is sent.
            if (!Uri.TryCreate(config.Api, UriKind.Absolute, out var api)) return Json(AjaxResult.Error("配置的接口地址不正确", 500));
            try
            {
                using var client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
                // Parameters is sent as the JSON body as it stands; null sends an empty body.
                var response = await client.PostAsync(api, new StringContent(config.Parameters ?? "", Encoding.UTF8, "application/json"));
                var text = await response.Content.ReadAsStringAsync();
                // A non-success reply is still answered as JSON, with the remote body as the
                // message and the HTTP status as the code; a 404 reply gives Error(text, 404).
                return Json(response.IsSuccessStatusCode ? AjaxResult.Success(text, "执行成功") : AjaxResult.Error(text, (int)response.StatusCode));
            }
            catch (Exception ex) when (ex is HttpRequestException or TaskCanceledException)
            {
                // The 30-second timeout ends here as TaskCanceledException; any other exception
                // type propagates.
                return Json(AjaxResult.Error("执行失败：" + ex.Message, 500));
            }
        }

        private JsonResult Change(string ids, Action<DBConfig> change)
        {
            if (string.IsNullOrEmpty(ids)) return Json(AjaxResult.Error("缺少标识", 500));
            var access = Access();
            // Ids that Single cannot find are skipped, and the result still reports success even
            // when none matched.
            foreach (var item in ids.UniformSplit().Select(access.Single).Where(item => item != null))
            {
                change(item);
                // Each found record is prepared and updated one at a time, so ids processed before
                // a failing update stay changed.
                RenderInputBaseModel(item, false);
                access.Update(item);
            }
            return Json(AjaxResult.Success("操作成功"));
        }
    }
}
