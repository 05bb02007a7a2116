#pragma warning disable 1591

namespace AspNetCoreGeneratedDocument
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.Rendering;
    using Microsoft.AspNetCore.Mvc.ViewFeatures;
    using Microsoft.AspNetCore.Razor.TagHelpers;
    using DrabeNex.DccService;
    using DrabeNex.DccService.Framework.Core.DBAccess;
    using DrabeNex.DccService.Framework.Core.DBAccess.Entities;
    using DrabeNex.DccService.Models;
    using DrabeNex.DccService.Models.Infrastructure;

    [global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("Identifier", "/Views/Infrastructure/AppIndex.cshtml")]
    [global::System.Runtime.CompilerServices.CreateNewOnMetadataUpdateAttribute]
    internal sealed class Views_Infrastructure_AppIndex : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<DrabeNex.DccService.Models.Infrastructure.AppIndexModel>
    {
        #pragma warning disable 0169
        private string __tagHelperStringValueBuffer;
        #pragma warning restore 0169
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperExecutionContext __tagHelperExecutionContext;
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperRunner __tagHelperRunner = new global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperRunner();
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperScopeManager __backed__tagHelperScopeManager = null;
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperScopeManager __tagHelperScopeManager
        {
            get
            {
                if (__backed__tagHelperScopeManager == null)
                {
                    __backed__tagHelperScopeManager = new global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperScopeManager(StartTagHelperWritingScope, EndTagHelperWritingScope);
                }
                return __backed__tagHelperScopeManager;
            }
        }
        private global::Microsoft.AspNetCore.Mvc.TagHelpers.FormTagHelper __Microsoft_AspNetCore_Mvc_TagHelpers_FormTagHelper;
        private global::Microsoft.AspNetCore.Mvc.TagHelpers.RenderAtEndOfFormTagHelper __Microsoft_AspNetCore_Mvc_TagHelpers_RenderAtEndOfFormTagHelper;
        private static readonly global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_0 = new global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("id", new global::Microsoft.AspNetCore.Html.HtmlString("frmSearch"), global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_1 = new global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("class", new global::Microsoft.AspNetCore.Html.HtmlString("input-group"), global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_2 = new global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("method", "get", global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_3 = new global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("enctype", new global::Microsoft.AspNetCore.Html.HtmlString("application/x-www-form-urlencoded"), global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);

        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.ViewFeatures.IModelExpressionProvider ModelExpressionProvider { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IUrlHelper Url { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IViewComponentHelper Component { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IJsonHelper Json { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<DrabeNex.DccService.Models.Infrastructure.AppIndexModel> Html { get; private set; }

        public override async global::System.Threading.Tasks.Task ExecuteAsync()
        {
            ViewBag.Title = "应用管理";
            Layout = "~/Views/Shared/_SimpleLayout.cshtml";

            DefineSection("javascript", async() => {
            WriteLiteral(@"
    <script src=""/Assets/lib/plugins/clipboard.min.js""></script>
    <script type=""text/javascript"">
        $(function () {
            //初始化拷贝
            var clipboard = new Clipboard('[func=btnCopy]');

            clipboard.on('success', function (e) {
                iDialog.alert(""复制成功"");
            });

            clipboard.on('error', function (e) {
                iDialog.alert(""复制失败"");
            });
            $('[func=btnDel]').click(function () {
                var id = $(this).data('id');
                var ele = $(this);
                 //idialog弹出提示
                iDialog.confirm({ message: '确认要删除当前记录吗？' }).on(function (ok) {
                    if (ok) {
                    richAjax({ id: id }, '");
                Write(Url.Action("_DelAppByIDs", "Infrastructure"));
            WriteLiteral("\', true, true, true)\r\n    .Do(ele, \"");
                Write(Url.Action("AppIndex", "Infrastructure"));
            WriteLiteral(@""");
                }
                    });

            });
            //点击查看秘钥
            $(""[func=btnShowKey]"").on('click', function () {
                var key ="""";
                var show = $(this).data(""show"");
                if (show === ""1"") {
                    key = ""********"";
                    $(this).data(""show"", ""0"");
                }
                else {
                    key = $(this).data(""key"");
                    $(this).data(""show"", ""1"");
                }

                $(this).text(key);

            });
            //应用上线/下线
            $('[func=btnStatus]').click(function () {
                richAjax({ id: $(this).data('id'), status: $(this).data('status') }, '");
                Write(Url.Action("_AppStatus", "Infrastructure"));
            WriteLiteral("\', false, true, true)\r\n                    .Do($(this), \"");
                Write(Url.Action("AppIndex", "Infrastructure"));
            WriteLiteral(@""");
            });

            //全选反选
            var seltor = selector($('input[type=checkbox][name=id]'));
            seltor.eventWith($('#selectAll'));

        });
    </script>
");
            }
            );
            WriteLiteral(@"<section class=""panel"">


    <div class=""row text-small"">
        <div class=""col-lg-8"">

            ");
            __tagHelperExecutionContext = __tagHelperScopeManager.Begin("form", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.StartTagAndEndTag, "fb107f8b1ce050ae60664a64a2c022e0207202db806c14641717610bcdbe599e9025", async() => {
                WriteLiteral(@"
                <input type=""hidden"" id=""pageIndex"" name=""pageIndex"" value=""1"" />
                <input type=""hidden"" id=""pageSize"" name=""pageSize""");
                BeginWriteAttribute("value", " value=\"", 2478, "\"", 2507, 1);
                WriteAttributeValue("", 2486, Model.Pager.PageSize, 2486, 21, false);
                EndWriteAttribute();
                WriteLiteral(@" />
                <div class=""search_container"">
                    <i class=""fa fa-search""></i>
                    <input type=""text"" id=""kw"" name=""kw"" class=""input-small form-control"" placeholder=""应用名称　APPID　SecurityKey""");
                BeginWriteAttribute("value", " value=\"", 2737, "\"", 2759, 1);
                WriteAttributeValue("", 2745, Model.Keyword, 2745, 14, false);
                EndWriteAttribute();
                WriteLiteral(@">
                </div>
                <span class=""input-group-btn"">

                    <button class=""btn btn-small btn-white"" type=""submit"">搜索</button>
                    <button class=""btn btn-small btn-white"" type=""button"" onclick="" resetForm($('#frmSearch'));""><i class=""fa fa-refresh""></i>&nbsp;&nbsp;清空</button>
                </span>

            ");
            }
            );
            __Microsoft_AspNetCore_Mvc_TagHelpers_FormTagHelper = CreateTagHelper<global::Microsoft.AspNetCore.Mvc.TagHelpers.FormTagHelper>();
            __tagHelperExecutionContext.Add(__Microsoft_AspNetCore_Mvc_TagHelpers_FormTagHelper);
            __Microsoft_AspNetCore_Mvc_TagHelpers_RenderAtEndOfFormTagHelper = CreateTagHelper<global::Microsoft.AspNetCore.Mvc.TagHelpers.RenderAtEndOfFormTagHelper>();
            __tagHelperExecutionContext.Add(__Microsoft_AspNetCore_Mvc_TagHelpers_RenderAtEndOfFormTagHelper);
            __tagHelperExecutionContext.AddHtmlAttribute(__tagHelperAttribute_0);
            __tagHelperExecutionContext.AddHtmlAttribute(__tagHelperAttribute_1);
            __Microsoft_AspNetCore_Mvc_TagHelpers_FormTagHelper.Method = (string)__tagHelperAttribute_2.Value;
            __tagHelperExecutionContext.AddTagHelperAttribute(__tagHelperAttribute_2);
            __tagHelperExecutionContext.AddHtmlAttribute(__tagHelperAttribute_3);
            await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
            if (!__tagHelperExecutionContext.Output.IsContentModified)
            {
                await __tagHelperExecutionContext.SetOutputContentAsync();
            }
            Write(__tagHelperExecutionContext.Output);
            __tagHelperExecutionContext = __tagHelperScopeManager.End();
            WriteLiteral(@"

        </div>
        <div class=""col-lg-4 text-right"">
            <a");
            BeginWriteAttribute("href", " href=\"", 3214, "\"", 3260, 1);
            WriteAttributeValue("", 3221, Url.Action("AppInfo", "Infrastructure"), 3221, 39, false);
            EndWriteAttribute();
            WriteLiteral(" class=\"btn btn-small btn-white\"><i class=\"fa fa-download\"></i>&nbsp;&nbsp;从网络中安装</a>\r\n            <a");
            BeginWriteAttribute("href", " href=\"", 3362, "\"", 3408, 1);
            WriteAttributeValue("", 3369, Url.Action("AppInfo", "Infrastructure"), 3369, 39, false);
            EndWriteAttribute();
            WriteLiteral(" class=\"btn btn-small btn-white\"><i class=\"fa fa-plus\"></i>&nbsp;&nbsp;安装新应用</a>\r\n            <a");
            BeginWriteAttribute("href", " href=\"", 3505, "\"", 3557, 1);
            WriteAttributeValue("", 3512, Url.Action("AppGroupIndex", "Infrastructure"), 3512, 45, false);
            EndWriteAttribute();
            WriteLiteral(" class=\"btn btn-small btn-primary\"><i class=\"fa fa-cogs\"></i>&nbsp;&nbsp;分组管理</a>\r\n        </div>\r\n    </div>\r\n\r\n    <div class=\"pull-out m-t-small tableContainer\">\r\n\r\n        <table class=\"table table-striped b-t text-small\">\r\n\r\n            <thead>\r\n                <tr>\r\n                    <th width=\"50\"><input id=\"selectAll\" type=\"checkbox\"></th>\r\n                    <th>\r\n                        应用名称\r\n                    </th>\r\n                    <th width=\"120\">\r\n                        主应用\r\n                    </th>\r\n                    <th width=\"160\">\r\n                        AppId\r\n                    </th>\r\n                    <th width=\"230\">\r\n                        SecurityKey\r\n                    </th>\r\n                     \r\n                    <th width=\"80\">\r\n                        状态\r\n                    </th>\r\n                    <th width=\"150\">创建时间</th>\r\n                    <th width=\"100\">操作</th>\r\n                    <th width=\"50\"></th>\r\n                </tr>\r\n            </thead>\r\n\r\n");
            WriteLiteral(@"            <tbody id=""listPanel"">
");

            foreach (var e in Model.Results)
            {
                WriteLiteral("                    <tr>\r\n\r\n                        <td><input type=\"checkbox\" name=\"id\"");
                BeginWriteAttribute("value", " value=\"", 4781, "\"", 4799, 1);
                WriteAttributeValue("", 4789, e.ID, 4789, 10, false);
                EndWriteAttribute();
                WriteLiteral("></td>\r\n\r\n                        <td>\r\n                            <a");
                BeginWriteAttribute("href", " href=\"", 4870, "\"", 4937, 1);
                WriteAttributeValue("", 4877, Url.Action("AppView", "Infrastructure", new { id = e.ID }), 4877, 60, false);
                EndWriteAttribute();
                WriteLiteral(" class=\"active\">");
                Write(e.AppName);
                WriteLiteral("</a>\r\n\r\n                        </td>\r\n\r\n                        <td>\r\n");
                if (e.IsCore == 1)
                {
                    WriteLiteral("                                    ");
                    WriteLiteral("是\r\n");
                }
                else
                {
                    WriteLiteral("                                    ");
                    WriteLiteral("否\r\n");
                }
                WriteLiteral("                        </td>\r\n                        <td>");
                Write(e.AppID);
                WriteLiteral("</td>\r\n                        <td><a href=\"javascript:void(0);\" title=\"点击查看\" func=\"btnShowKey\" data-key=\"");
                Write(e.AppSecurityKey);
                WriteLiteral("\" data-show=\"0\">********</a>&nbsp;&nbsp;&nbsp;&nbsp;<a href=\"javascript:void(0)\" title=\"复制\" func=\"btnCopy\" data-clipboard-text=\"");
                Write(e.AppSecurityKey);
                WriteLiteral("\"><i class=\"fa fa-copy\"></i></a></td>\r\n                        \r\n                        <td>\r\n\r\n                            <div style=\"position:relative\" class=\"dropdown shift\" data-toggle=\"shift:appendTo\">\r\n                                <a href=\"#\" class=\"dropdown-toggle\" data-toggle=\"dropdown\" data-name=\"\" aria-expanded=\"true\">\r\n                                    <i class=\"fa fa-cogs visible-sm visible-sm-inline\"></i>\r\n");
                if (e.Status == 1)
                {
                    WriteLiteral("                                            ");
                    WriteLiteral("在线\r\n");
                }
                else
                {
                    WriteLiteral("                                            ");
                    WriteLiteral("离线\r\n");
                }
                WriteLiteral(@"                                    <b class=""caret hidden-sm-only""></b>
                                </a>
                                <ul class=""dropdown-menu"">
                                    <li>
");
                if (e.Status == 1)
                {
                    WriteLiteral("                                                <a href=\"javascript:;\" func=\"btnStatus\" data-id=\"");
                    Write(e.ID);
                    WriteLiteral("\" data-status=\"2\" class=\"active\"><i class=\"fa fa-arrow-circle-down\"> 转离线</i></a>\r\n");
                }
                else
                {
                    WriteLiteral("                                                <a href=\"javascript:;\" func=\"btnStatus\" data-id=\"");
                    Write(e.ID);
                    WriteLiteral("\" data-status=\"1\" class=\"active\"><i class=\"fa fa-arrow-circle-up\"> 转在线</i></a>\r\n");
                }
                WriteLiteral(@"
                                    </li>
                                </ul>
                            </div>
                        </td>
                        <td>");
                Write(Convert.ToDateTime(e.AddTime).ToString("yyyy-MM-dd HH:mm:ss"));
                WriteLiteral("</td>\r\n                     \r\n                        <td>\r\n");
                if (e.Status != 1)
                {
                    WriteLiteral("                                    <a");
                    BeginWriteAttribute("href", " href=\"", 8147, "\"", 8217, 1);
                    WriteAttributeValue("", 8154, Url.Action("AppInfo", "Infrastructure", new { id = e.ID }), 8154, 63, false);
                    EndWriteAttribute();
                    WriteLiteral(" class=\"active\" title=\"编辑应用信息\"><i class=\"fa fa-edit\"></i> </a>\r\n                                    ");
                    WriteLiteral("| \r\n                                    <a");
                    BeginWriteAttribute("href", " href=\"", 8362, "\"", 8431, 1);
                    WriteAttributeValue("", 8369, Url.Action("AppConfig", "Infrastructure", new { id = e.ID }), 8369, 62, false);
                    EndWriteAttribute();
                    WriteLiteral(" class=\"active\" title=\"设置应用参数\"><i class=\"fa fa-gear\"></i> </a>\r\n                                    ");
                    WriteLiteral("| \r\n");
                }
                WriteLiteral("                            <a");
                BeginWriteAttribute("href", " href=\"", 8643, "\"", 8726, 1);
                WriteAttributeValue("", 8650, Url.Action("AppUpdateLogIndex", "Infrastructure", new { appid = e.AppID }), 8650, 76, false);
                EndWriteAttribute();
                WriteLiteral(" title=\"应用下版本更新日志\" class=\"active\"><i class=\"fa fa-list-ol\"></i> </a>\r\n                            | \r\n                            <a");
                BeginWriteAttribute("href", " href=\"", 8859, "\"", 8934, 1);
                WriteAttributeValue("", 8866, Url.Action("AppResInfo", "Infrastructure", new { appid = e.AppID }), 8866, 68, false);
                EndWriteAttribute();
                WriteLiteral(" title=\"应用下资源菜单管理\" class=\"active\"><i class=\"fa fa-sitemap\"></i> </a>\r\n                            |\r\n                            <a");
                BeginWriteAttribute("href", " href=\"", 9066, "\"", 9143, 1);
                WriteAttributeValue("", 9073, Url.Action("AppUserIndex", "Infrastructure", new { appid = e.AppID }), 9073, 70, false);
                EndWriteAttribute();
                WriteLiteral(" title=\"应用下授权用户管理\" class=\"active\"><i class=\"fa fa-user\"></i> </a>\r\n                            |\r\n                            <a");
                BeginWriteAttribute("href", " href=\"", 9272, "\"", 9344, 1);
                WriteAttributeValue("", 9279, Url.Action("AppManage", "Desktop", new { appid = e.AppID }), 9279, 65, false);
                EndWriteAttribute();
                WriteLiteral(" title=\"应用运行维护\"><i class=\"fa fa-wrench\"></i></a>\r\n                        \r\n                        </td>\r\n                        <td>\r\n");
                if (((int?)e.Status).GetValueOrDefault() != 1)
                {
                    WriteLiteral("                                <a href=\"javascript:;\" func=\"btnDel\" data-id=\"");
                    Write(e.ID);
                    WriteLiteral("\" class=\"active\" title=\"删除应用信息\"><i class=\"fa fa-trash\"></i></a>\r\n");
                }
                WriteLiteral("                        </td>\r\n                    </tr>\r\n");
            }
            WriteLiteral("            </tbody>\r\n\r\n        </table>\r\n\r\n    </div>\r\n\r\n    <footer class=\"panel-footer\">\r\n\r\n        <div class=\"row\">\r\n\r\n            <div class=\"col-lg-4\">\r\n\r\n                <small class=\"text-muted inline m-t-small m-b-small\">共");
            Write(Model.Pager.Total);
            WriteLiteral("条记录，当前");
            Write((Model.Pager.PageSize * (Model.Pager.PageIndex - 1)) + 1);
            WriteLiteral(" - ");
            Write(Math.Min(Model.Pager.PageSize * Model.Pager.PageIndex, Model.Pager.Total));
            WriteLiteral(@"</small>

            </div>

            <div class=""col-lg-8 text-right"">

                ");
            Write(await Html.PartialAsync("_Pager", Model.Pager));
            WriteLiteral(@"

            </div>

        </div>
    </footer>
</section>");
        }
        #pragma warning restore 1998
    }
}
#pragma warning restore 1591
