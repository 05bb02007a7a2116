/*
 * Shows a paged, filtered list of user login log entries; the class-level attribute puts every
 * action here under the RequireAdminRole policy.
 */
using Microsoft.AspNetCore.Mvc;
using System;
using DrabeNex.DccService.Framework.Core.Service;
using DrabeNex.DccService.Framework.Core.DBAccess.Entities;
using Microsoft.AspNetCore.Authorization;
using DrabeNex.DccService.Extends;
using DrabeNex.DccService.Models.Behavior;

namespace DrabeNex.DccService.Controllers
{
    [Authorize(Policy = "RequireAdminRole")]
    public class BehaviorController : BaseController
    {
        /// <summary>
        /// 用户登录日志
        /// </summary>
        public ActionResult UserLoginIndex(string kw, int? pageIndex, int? pageSize,
            DateTime? startTime, DateTime? endTime, string userName)
        {
            UserLoginIndexModel model = new UserLoginIndexModel(kw, pageIndex, pageSize, startTime, endTime,
                userName);
            // The model builds its Pager from pageIndex and pageSize; the dates and userName are
            // passed again to the query, while kw reaches only the model and never
            // PageUserLoginLogs.
            model.Results = Kernel.ServiceFinder.GetService<BehaviorService>().PageUserLoginLogs(model.Pager, startTime, endTime, userName, null);

            this.RenderOutputBaseModel(model);
            return View(model);
        }
    }
}
