/*
 * Admin-only MVC actions for message templates: a paged search page and an edit page render views,
 * while AJAX posts save a template, toggle one trigger on it, or delete it. Each action fetches
 * MessageService through Kernel.ServiceFinder, and save and delete also drop the template's cache
 * entry, whose key is built from the template's Code.
 */
using DrabeNex.DccService.Api.DTOScope;
using DrabeNex.DccService.Controllers;
using DrabeNex.DccService.Extends;
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Contracts;
using DrabeNex.DccService.Framework.Core;
using DrabeNex.DccService.Framework.Core.DBAccess.Entities;
using DrabeNex.DccService.Framework.Core.Service;
using DrabeNex.DccService.Models.HMessage;
using DrabeNex.DccCore.Utility;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;


namespace DrabeNex.DccService.Controllers
{
    public class HMessageController : BaseController
    {

        [Authorize(Policy = "RequireAdminRole")]
        public ActionResult MessageTemplateIndex(string kw, int? pageIndex, int? pageSize)
        {

            var model = new MessageTemplateIndexModel(kw, pageIndex, pageSize);
            this.RenderOutputBaseModel(model);

            ViewBag.kw = kw;
            // The pager built from pageIndex and pageSize limits the query, and kw is echoed to
            // the view through ViewBag so the search box keeps its value.
            model.Results = Kernel.ServiceFinder.GetService<MessageService>().PageMessageTemplateModel(model.Pager, kw);
            return View(model);
        }
          
        [Authorize(Policy = "RequireAdminRole")]
        public ActionResult MessageTemplateInfo(string id)
        {
            var model = new MessageTemplateInfoModel();
            this.RenderOutputBaseModel(model);

            // A null trigger list becomes an empty one, so the view can always iterate the
            // triggers.
            model.Triggers =( Kernel.ServiceFinder.GetService<MessageService>().GetAllBusinessTriggers() ?? new List<BusinessTrigger>());

            // An empty id, or an id that finds nothing, yields a blank template, so this same page
            // serves as the create form.
            if (!string.IsNullOrEmpty(id))
                model.Result = Kernel.ServiceFinder.GetService<MessageService>().SingleMessageTemplate(id) ?? new MessageTemplate();
            else
                model.Result = new MessageTemplate();

            return View(model);
        }


        [Authorize(Policy = "RequireAdminRole")]
        [HttpPost]
        public JsonResult _MessageTemplateInfo(MessageTemplate model)
        {
            if (string.IsNullOrEmpty(model.Content)) return Json(AjaxResult.Error("缺少模板内容"));
            if (string.IsNullOrEmpty(model.Name)) return Json(AjaxResult.Error("缺少模板名称"));

            // Whether the posted ID is filled decides update versus insert; the Code used for the
            // cache key comes from the posted form.
            if (!string.IsNullOrEmpty(model.ID))
            {
                base.RenderInputBaseModel(model);
                var dtoResult = Kernel.ServiceFinder.GetService<MessageService>().UpdateMessageTemplate(model);
                Kernel.Cached.KeyDelete("messagetemplate_" + model.Code);
                return Json(AjaxResult.Success(dtoResult.ResultData.ID, "更新成功!"));
            }
            else
            {
                base.RenderInputBaseModel(model);
                // The code is generated before the insert, so the new template is stored and
                // uncached under the same code.
                model.Code = Kernel.SNGeneratoer.Next("MessageTemplateCode");
                var dtoResult = Kernel.ServiceFinder.GetService<MessageService>().AddMessageTemplate(model);
                Kernel.Cached.KeyDelete("messagetemplate_" + model.Code);

                return Json(AjaxResult.Success(dtoResult.ResultData.ID, "保存成功!"));
            }
        }

        [Authorize(Policy = "RequireAdminRole")]
        [HttpPost]
        public JsonResult _SetMessageTemplateTrigger(string id, string json)
        {
            if (string.IsNullOrEmpty(id)) return Json(AjaxResult.Error("缺少模板Id"));
            if (string.IsNullOrEmpty(json)) return Json(AjaxResult.Error("缺少触发器代码"));

            // JSON that cannot be read as a TriggerSetting gives null and is rejected below.
            var trigger = JsonHelper.ToObject<TriggerSetting>(json);
            if (trigger == null) return Json(AjaxResult.Error("数据格式不正确"));
            var model = Kernel.ServiceFinder.GetService<MessageService>().SingleMessageTemplate(id);
            if(model!=null)
            {
                if (model.Triggers == null) model.Triggers = new List<TriggerSetting>();
                // SingleOrDefault throws if two entries share the TriggerCode, so codes must stay
                // unique in the list.
                var old = model.Triggers.SingleOrDefault(w=>w.TriggerCode==trigger.TriggerCode);
                // Each post toggles one trigger: with list [A, B], posting B leaves [A], and
                // posting C gives [A, B, C].
                if (old != null)
                {
                    model.Triggers.Remove(old);
                }
                else
                {
                    model.Triggers.Add(trigger);
                }
                // Only the trigger list is written back, and the template's cache key is dropped.
                Kernel.ServiceFinder.GetService<MessageService>().UpdateMessageTemplateTrigger(model);
                Kernel.Cached.KeyDelete("messagetemplate_" + model.Code);
                return Json(AjaxResult.Success("保存成功"));
            }
            else
            {
                return Json(AjaxResult.Error("模板不存在或已被删除"));
            }

        }


        [Authorize(Policy = "RequireAdminRole")]
        [HttpPost]
        public JsonResult _MessageTemplateDel(string id)
        {
            if (string.IsNullOrEmpty(id)) return Json(AjaxResult.Error("缺少标识"));

            // The template is read before deleting because its Code is needed for the cache key.
            var model = Kernel.ServiceFinder.GetService<MessageService>().SingleMessageTemplate(id);
            if (model != null)
            {
                Kernel.Cached.KeyDelete("messagetemplate_" + model.Code);
            }

            // The delete runs even when no template was found, and its result goes back through
            // DTOResult.
            var dtoResult = Kernel.ServiceFinder.GetService<MessageService>().DeleteMessageTemplateModel(id);
            return this.DTOResult(dtoResult);
        }

        #region 站内信（收件箱页面）

        // The page's renderTime reads times as /Date(milliseconds since 1970)/.
        private static readonly JsonSerializerOptions PageDates = new() { Converters = { new PageDateConverter() } };

        private sealed class PageDateConverter : JsonConverter<DateTime>
        {
            public override DateTime Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options) => reader.GetDateTime();

            public override void Write(Utf8JsonWriter writer, DateTime value, JsonSerializerOptions options) =>
                writer.WriteStringValue($"/Date({(long)(value.ToUniversalTime() - DateTime.UnixEpoch).TotalMilliseconds})/");
        }

        [Authorize(Policy = "RequireUserRole")]
        public ActionResult Index()
        {
            var model = new SusisiterModel();
            RenderOutputBaseModel(model);
            return View(model);
        }

        [Authorize(Policy = "RequireUserRole"), HttpPost]
        public JsonResult _TopicMessageCount()
        {
            var service = ServiceFinder.GetService<MessageService>();
            var all = service.TopicMessageCount(CurOnline.UserId);
            return Json(AjaxResult.Success(new TopicMessageCountDto { Count = all, UnreadCount = all - service.TopicReadMessageCount(CurOnline.UserId) }));
        }

        [Authorize(Policy = "RequireUserRole"), HttpPost]
        public JsonResult _PageTopicData(int? scenceCode, int? atUserId, int? tag, int? ismarked, int? unread, int pageIndex = 1, int pageSize = 10)
        {
            var pager = new PageInfo { PageIndex = pageIndex < 1 ? 1 : pageIndex, PageSize = pageSize < 2 || pageSize > 50 ? 20 : pageSize };
            var list = ServiceFinder.GetService<MessageService>().PageTopicInfos(pager, CurOnline.UserId, null, scenceCode, atUserId, tag, ismarked, unread);
            return Json(AjaxResult.Success(new { List = list, Pager = pager }), PageDates);
        }

        [Authorize(Policy = "RequireUserRole"), HttpPost]
        public JsonResult _PageTopicMessage(string topicId = "", int pageIndex = 1, int pageSize = 10)
        {
            var pager = new PageInfo { PageIndex = pageIndex < 1 ? 1 : pageIndex, PageSize = pageSize < 2 || pageSize > 50 ? 20 : pageSize };
            var list = ServiceFinder.GetService<MessageService>().PageTopicMessageList(pager, CurOnline.UserId, topicId, null, null);
            return Json(AjaxResult.Success(new { List = list, Pager = pager }), PageDates);
        }

        [Authorize(Policy = "RequireUserRole"), HttpPost]
        public JsonResult _TopicMessageRead(string topicMessageId)
        {
            if (string.IsNullOrEmpty(topicMessageId)) return Json(AjaxResult.Error("缺少标识", 500));
            var result = ServiceFinder.GetService<MessageService>().ChangeTopicMessageReadStatus(topicMessageId, CurOnline.UserId, 2, RenderInputBaseModel(null, false));
            return Json(AjaxResult.ByDto(result));
        }

        [Authorize(Policy = "RequireUserRole"), HttpPost]
        public JsonResult _TopicMessageMark(string topicMessageId, int isMarked)
        {
            if (string.IsNullOrEmpty(topicMessageId)) return Json(AjaxResult.Error("缺少标识", 500));
            var result = ServiceFinder.GetService<MessageService>().ChangeTopicMessageMarkStatus(topicMessageId, CurOnline.UserId, isMarked, RenderInputBaseModel(null, false));
            return Json(AjaxResult.ByDto(result));
        }

        #endregion
    }
}
