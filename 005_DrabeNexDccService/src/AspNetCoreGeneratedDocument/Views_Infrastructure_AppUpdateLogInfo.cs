/*
 * Renders the page for viewing or editing one app update log entry, typed to
 * AppUpdateLogInfoModel. ExecuteAsync sets the title and layout, then registers two sections: one
 * with uploader and validation styles, and one with a script that wires a file uploader, a cancel
 * button and an AJAX save. It then writes the panel with a back link, two tabs, a log partial and
 * an edit partial. The model's BackUrl goes into the script twice, as the cancel target and as the
 * redirect after a good save, so both leave to the same page. The save posts the serialized form
 * to the _AppUpdateLogInfo action of Infrastructure and redirects only when the JSON reply is not
 * flagged IsError.
 */
#pragma warning disable 1591

namespace AspNetCoreGeneratedDocument
{
    using System;
    using System.Net.Http;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore;
    using Microsoft.AspNetCore.Builder;
    using Microsoft.AspNetCore.Hosting;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.Abstractions;
    using Microsoft.AspNetCore.Mvc.Authorization;
    using Microsoft.AspNetCore.Mvc.Diagnostics;
    using Microsoft.AspNetCore.Mvc.ModelBinding;
    using Microsoft.AspNetCore.Mvc.Razor;
    using Microsoft.AspNetCore.Mvc.Rendering;
    using Microsoft.AspNetCore.Mvc.ViewFeatures;
    using Microsoft.Extensions.Configuration;
    using Microsoft.Extensions.DependencyInjection;
    using Microsoft.Extensions.Hosting;
    using Microsoft.Extensions.Logging;
    using DrabeNex.DccService;
    using DrabeNex.DccService.Models;
#nullable restore
#line 9 "Views/_ViewImports.cshtml"

#line default
#line hidden
#nullable disable
#nullable restore
#line 11 "Views/_ViewImports.cshtml"

#line default
#line hidden
#nullable disable
#nullable restore
#line 12 "Views/_ViewImports.cshtml"

#line default
#line hidden
#nullable disable
#nullable restore
#line 7 "Views/_ViewImports.cshtml"
    using DrabeNex.DccService.Models.Infrastructure;

#line default
#line hidden
#nullable disable
#nullable restore
#line 5 "Views/_ViewImports.cshtml"

#line default
#line hidden
#nullable disable
#nullable restore
#line 6 "Views/_ViewImports.cshtml"

#line default
#line hidden
#nullable disable
#nullable restore
#line 10 "Views/_ViewImports.cshtml"

#line default
#line hidden
#nullable disable
#nullable restore
#line 8 "Views/_ViewImports.cshtml"

#line default
#line hidden
#nullable disable
#nullable restore
#line 8 "Views/Infrastructure/AppUpdateLogInfo.cshtml"
using DrabeNex.DccService.Models.Infrastructure;

#line default
#line hidden
#nullable disable
    /// <summary>
    /// The identifier ties this class to the path /Views/Infrastructure/AppUpdateLogInfo.cshtml, so
    /// a view result for that path resolves to this page.
    /// </summary>
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("Identifier", "/Views/Infrastructure/AppUpdateLogInfo.cshtml")]
    [global::System.Runtime.CompilerServices.CreateNewOnMetadataUpdateAttribute]
    internal sealed class Views_Infrastructure_AppUpdateLogInfo : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<DrabeNex.DccService.Models.Infrastructure.AppUpdateLogInfoModel>
    {
        #line hidden
        /// <summary>
        /// These properties are filled by injection before ExecuteAsync runs; Url builds the action
        /// links below, and Html, typed to the page model, renders the tabs and partials.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public Microsoft.AspNetCore.Mvc.ViewFeatures.IModelExpressionProvider ModelExpressionProvider { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public Microsoft.AspNetCore.Mvc.IUrlHelper Url { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public Microsoft.AspNetCore.Mvc.IViewComponentHelper Component { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public Microsoft.AspNetCore.Mvc.Rendering.IJsonHelper Json { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<DrabeNex.DccService.Models.Infrastructure.AppUpdateLogInfoModel> Html { get; private set; }
        #line hidden
        #pragma warning disable 1998
        /// <summary>
        /// Writes the body top to bottom in one pass; DefineSection only registers the section
        /// delegates, and the layout renders them where it asks for them, so their place relative
        /// to the body markup does not change the output order.
        /// </summary>
        public override async global::System.Threading.Tasks.Task ExecuteAsync()
        {
            WriteLiteral("\r\n");
#nullable restore
#line 10 "Views/Infrastructure/AppUpdateLogInfo.cshtml"
  
    // Both values are set before any body output, because the layout renders after this body and
    // reads the title from ViewBag.
    ViewBag.Title = "应用更新日志详情";
    Layout = "~/Views/Shared/_SimpleLayout.cshtml";

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n");
            // Styles for the uploader and the validation plugin; #region select makes selects
            // inside #region inline with auto width.
            DefineSection("HeadContent", async() => {
                WriteLiteral(@"
    <link href=""/Assets/lib/plugins/WebUploader/webuploader.css"" rel=""stylesheet"" />
    <link href=""/Assets/lib/plugins/ValidForm/ValidForm.css"" rel=""stylesheet"" />
    <style type=""text/css"">
        #region select {
            width: auto;
            display: inline-block;
            margin-right: 5px;
        }

        .tb-border {
            border: 1px solid #e0e4e8;
        }
    </style>
");
            }
            );
            // The uploader uploads as soon as a file is picked, offers only files with the apk
            // extension, accepts the same file twice, and sends subPath AppUpdateLog with each
            // upload to /Upload/_UploadImage.
            DefineSection("javascript", async() => {
                WriteLiteral(@"
    <script src=""/Assets/lib/plugins/components/commonSelector.js""></script>
    <script src=""/Assets/lib/plugins/WebUploader/webuploader.min.js""></script>
    <script src=""/Assets/lib/plugins/ValidForm/Validform_v5.3.2.js""></script>

    <script type=""text/javascript"">
        $(function () {

            var logoUploader = WebUploader.create({
                // 选完文件后，是否自动上传。
                auto: true,
                // swf文件路径
                swf: '~Content/WebUploader/Uploader.swf',
                // 文件接收服务端。
                server: '/Upload/_UploadImage',
                pick: ""#uploadDoc"",
                // 只允许选择图片文件。
                accept: {
                    title: '协议模板',
                    extensions: 'apk',
                    //建议不要写成 image/*  不然在chrome下面弹出选择框很慢
                    mimeTypes: 'application/*'
                },
                duplicate: true,
                //设置子文件夹名称
                formData: { 'subPath': 'AppUpdateLog' }
            });

            // 文件上传成功，给item添加成功class, 用样式标记上传成功。
            logoUploader.on('uploadSuccess', function (file, ret)");
                // A reply with an error object only raises an alert; otherwise its filePath is set
                // as both the value and the inner HTML of #url, so the form field and any visible
                // text show the same path.
                WriteLiteral(@" {
                if (ret.error) {
                    iDialog.alert({ message: ret.error.message });
                } else {
                    //设置文件路径
                    $('#url').val(ret.filePath);
                    $('#url').html(ret.filePath);
                }
            });



            $('[func=btnCancel]').click(function () {
                window.location.href = """);
#nullable restore
#line 47 "Views/Infrastructure/AppUpdateLogInfo.cshtml"
                                   // The cancel button navigates to BackUrl without saving
                                   // anything.
                                   Write(Html.Raw(global::System.Text.Encodings.Web.JavaScriptEncoder.Default.Encode(Model.BackUrl ?? "")));

#line default
#line hidden
#nullable disable
                // With ajaxPost and postonce set, Validform runs the checks and calls
                // beforeSubmit; that handler posts the form itself and returns false, which stops
                // the plugin from sending a second request of its own.
                WriteLiteral(@""";
            });

            //初始化验证表单
            $(""#frmInfo"").Validform({
                btnSubmit: ""[func=btnSave]"",
                tiptype: 4,
                label: "".label"",
                showAllError: false,
                postonce: true,
                ajaxPost: true,
                beforeSubmit: function (data) {

                    var frmData = $(""#frmInfo"").serialize();

                    $.post('");
#nullable restore
#line 75 "Views/Infrastructure/AppUpdateLogInfo.cshtml"
                       // Url.Action resolves the save address from routing, so the script follows
                       // route changes instead of using a fixed path.
                       Write(Url.Action("_AppUpdateLogInfo", "Infrastructure"));

#line default
#line hidden
#nullable disable
                // If the reply is flagged IsError, its Message is alerted and the page stays; any
                // other non-empty reply redirects; an empty reply does nothing.
                WriteLiteral("\', frmData, function (data) {\r\n                        if (data) {\r\n                            if (data.IsError) {\r\n                                iDialog.alert(data.Message);\r\n                                return false;\r\n                            } else {\r\n                                window.location.href = \"");
#nullable restore
#line 81 "Views/Infrastructure/AppUpdateLogInfo.cshtml"
                                                   Write(Html.Raw(global::System.Text.Encodings.Web.JavaScriptEncoder.Default.Encode(Model.BackUrl ?? "")));

#line default
#line hidden
#nullable disable
                WriteLiteral(@""";
                            }
                        }

                    });
                    return false;
                }
            });


        });
    </script>
");
            }
            );
            WriteLiteral(@" 
<section class=""panel"">
    <header class=""panel-heading"">
        <a");
            // The back link's href is the AppUpdateLogIndex action of the same controller.
            BeginWriteAttribute("href", " href=\"", 3276, "\"", 3333, 1);
#nullable restore
#line 100 "Views/Infrastructure/AppUpdateLogInfo.cshtml"
WriteAttributeValue("", 3283, Url.Action("AppUpdateLogIndex", "Infrastructure"), 3283, 50, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral("><i class=\"fa fa-chevron-left\"></i> 返回</a> |  <i class=\"fa fa-chevron-circle-right\"></i>  ");
#nullable restore
#line 100 "Views/Infrastructure/AppUpdateLogInfo.cshtml"
                                                                                                                                                               // An empty or null ID marks an entry not yet saved:
                                                                                                                                                               // for example, ID "" shows the new-version label,
                                                                                                                                                               // while a saved entry shows its Result.title.
                                                                                                                                                               Write(string.IsNullOrEmpty(Model.Result.ID)?"新版本":Model.Result.title);

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n    </header>\r\n    <section class=\"panel\">\r\n        <header class=\"panel-heading text-right\">\r\n            <ul class=\"nav nav-tabs pull-left\">\r\n                ");
#nullable restore
#line 104 "Views/Infrastructure/AppUpdateLogInfo.cshtml"
           // The first tab has an empty label and targets #box-log; the second, "基本信息", is marked
           // active and targets #box-1, so the edit pane shows first.
           Write(Html.TabFor("", "#box-log", "fa fa-comments text-default","" ));

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n                ");
#nullable restore
#line 105 "Views/Infrastructure/AppUpdateLogInfo.cshtml"
           Write(Html.TabFor("基本信息", "#box-1", "fa fa-suitcase text-default","active",true ));

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n\r\n            </ul>\r\n           \r\n        </header>\r\n        <div class=\"tab-content\">\r\n            ");
#nullable restore
#line 110 "Views/Infrastructure/AppUpdateLogInfo.cshtml"
       // The log partial receives a query from BuildActLogQuery, built from a display label and
       // the name App_UpdateLog.
       Write(await Html.PartialAsync("_Log", Model.BuildActLogQuery("应用更新日志", "App_UpdateLog")));

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n            ");
#nullable restore
#line 111 "Views/Infrastructure/AppUpdateLogInfo.cshtml"
       // The script binds to #frmInfo, #uploadDoc, #url and the func=btnSave and func=btnCancel
       // buttons, none of which appear in this body's own markup. They must therefore come from
       // the partials, and renaming any of them there breaks the upload and save wiring.
       Write(await Html.PartialAsync("Tabs/AppUpdateLogEdit", Model));

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n        </div>\r\n    </section>\r\n</section>\r\n<div id=\"divInsuarnceCompanySelector\">\r\n</div>");
        }
        #pragma warning restore 1998
    }
}
#pragma warning restore 1591
