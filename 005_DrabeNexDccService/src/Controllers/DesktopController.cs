/*
 * Application run maintenance, opened from the application list with an app's AppID: the app's
 * record and links to its configuration, menus and update log.
 */
using DrabeNex.DccService.Extends;
using DrabeNex.DccService.Framework.Core.DBAccess.Entities;
using DrabeNex.DccService.Framework.Core.Service;
using DrabeNex.DccService.Models.Desktop;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace DrabeNex.DccService.Controllers
{
    public class DesktopController : BaseController
    {
        [Authorize(Policy = "RequireAdminRole")]
        public ActionResult AppManage(string appid)
        {
            var model = new AppManageModel();
            RenderOutputBaseModel(model);
            model.Result = Kernel.ServiceFinder.GetService<AppService>().SingleAppByAppId(appid) ?? new App();
            return View(model);
        }
    }
}
