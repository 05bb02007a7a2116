/*
 * Serves admin-only actions that report network state, change an adapter's address settings and
 * render the network and storage pages. Each action hands the real work to static OSActivitor
 * calls. The result goes back either as an AjaxResult in JSON or as a filled view model for a
 * page. No state is kept between requests.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using DrabeNex.DccService.Framework.Contracts;
using DrabeNex.DccService.Framework.Modules;
using DrabeNex.DccService.Models.Terminal;

namespace DrabeNex.DccService.Controllers
{
    /// <summary>
    /// 桌面代理控制器
    /// </summary>
    public class TerminalController : Extends.BaseController
    {


        #region 操作功能

        /// <summary>
        /// 检查网络
        /// </summary>
        [Authorize(Policy = "RequireAdminRole")]
        [HttpPost]
        public async Task<JsonResult> _CheckNetwork()
        {
            // The local check runs first and the server check is awaited after it whatever the
            // first returned, so the reply always carries both results as netstate and svrconn.
            bool netstate = OSActivitor.CheckNetState();
            bool c = await OSActivitor.CheckCAASServer();
            return Json(AjaxResult.Success(new { netstate, svrconn = c }));
        }
        /// <summary>
        /// 网络配置
        /// </summary>
        [Authorize(Policy = "RequireAdminRole")]
        [HttpPost]
        public JsonResult _SetNetwork(string interfaceName, string ipAddress, string subnetMask, string gateway)
        {
            // Parameters are only checked for null or empty, not for address format; the first
            // missing one ends the request with error code 500, so only that one is reported.
            if (string.IsNullOrEmpty(interfaceName)) return Json(AjaxResult.Error("缺少配置名称", 500));
            if (string.IsNullOrEmpty(ipAddress)) return Json(AjaxResult.Error("缺少IP地址", 500));
            if (string.IsNullOrEmpty(subnetMask)) return Json(AjaxResult.Error("缺少子网掩码", 500));
            if (string.IsNullOrEmpty(gateway)) return Json(AjaxResult.Error("缺少网关地址", 500));
            // The bare catch turns any exception from SetIPAddress into the same generic failure
            // reply, so its cause never reaches the caller.
            try
            {
                OSActivitor.SetIPAddress(interfaceName, ipAddress, subnetMask, gateway);
                return Json(AjaxResult.Success("保存成功"));
            }
            catch { return Json(AjaxResult.Error("保存失败", 500)); }
        }

        #endregion


        #region 管理功能

        /// <summary>
        /// 配置网络
        /// </summary>
        [Authorize(Policy = "RequireAdminRole")]
        public ActionResult ModifyNetwork()
        {

            var model = new ActiveModel();
            RenderOutputBaseModel(model, true, "", "");
            model.ActivityInfo = OSActivitor.Activity;
            // Activity info and the adapter list are read on every page load, so the page shows
            // the state at request time.
            model.NetworkInterfaces = OSActivitor.GetNetworkInterfaces();
            return View(model);
        }
        /// <summary>
        /// 配置网络
        /// </summary>
        [Authorize(Policy = "RequireAdminRole")]
        [HttpPost]
        public JsonResult _ModifyNetwork(string interfaceName, string ipAddress, string subnetMask, string gateway)
        {
            // Same four checks, the same SetIPAddress call and the same replies as _SetNetwork.
            if (string.IsNullOrEmpty(interfaceName)) return Json(AjaxResult.Error("缺少配置名称", 500));
            if (string.IsNullOrEmpty(ipAddress)) return Json(AjaxResult.Error("缺少IP地址", 500));
            if (string.IsNullOrEmpty(subnetMask)) return Json(AjaxResult.Error("缺少子网掩码", 500));
            if (string.IsNullOrEmpty(gateway)) return Json(AjaxResult.Error("缺少网关地址", 500));
            try
            {
                OSActivitor.SetIPAddress(interfaceName, ipAddress, subnetMask, gateway);
                return Json(AjaxResult.Success("保存成功"));
            }
            catch { return Json(AjaxResult.Error("保存失败", 500)); }

        }

        /// <summary>
        /// 存储管理
        /// </summary>
        [Authorize(Policy = "RequireAdminRole")]
        public ActionResult Storage()
        {
            var model = new StorageModel();
            // Storage gets only this base setup; the action passes the view no other data.
            RenderOutputBaseModel(model, true, "", "");
            return View(model);
        }


        #endregion
    }
}
