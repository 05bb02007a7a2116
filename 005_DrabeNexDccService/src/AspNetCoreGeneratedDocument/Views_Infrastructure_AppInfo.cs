/*
 * Renders the admin page for creating or editing one application inside the _SimpleLayout shell.
 * ExecuteAsync sets the title and layout, registers a head section and a script section, then
 * writes the body: a header with a back link and the application's name, a tab strip, a change-log
 * pane and the edit pane. The script wires three things. An auto-uploading logo picker puts the
 * returned path into the Cover field. A validated form posts over Ajax to _AppInfo and returns to
 * AppIndex after a successful save. A core/extension switch acts only while the record has no ID.
 */
#pragma warning disable 1591

namespace AspNetCoreGeneratedDocument
{
    using System;
    using System.Dynamic;
    using System.Net.Http;
    using System.Security.Claims;
    using System.Text.Encodings.Web;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore;
    using Microsoft.AspNetCore.Builder;
    using Microsoft.AspNetCore.Html;
    using Microsoft.AspNetCore.Http;
    using Microsoft.AspNetCore.Http.Features;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.Rendering;
    using Microsoft.AspNetCore.Mvc.ViewFeatures;
    using Microsoft.AspNetCore.Razor;
    using Microsoft.AspNetCore.Razor.Runtime.TagHelpers;
    using Microsoft.Extensions.Configuration;
    using Microsoft.Extensions.DependencyInjection;
    using Microsoft.Extensions.Hosting;
    using Microsoft.Extensions.Localization;
    using Microsoft.Extensions.Logging;
    using Microsoft.Extensions.Options;
    using Microsoft.Extensions.Primitives;
#nullable restore
#line 1 "E:\Svn_Work\V4.0\DrabeNex.DccService\Views\Infrastructure\AppInfo.cshtml"

#line default
#line hidden
#nullable disable

    /// <summary>
    /// Typed to AppInfoModel, which supplies Model.Result, Model.BackUrl and BuildActLogQuery
    /// below. The Identifier metadata ties this class to the view path
    /// /Views/Infrastructure/AppInfo.cshtml.
    /// </summary>
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("Identifier", "/Views/Infrastructure/AppInfo.cshtml")]
    [global::System.Runtime.CompilerServices.CreateNewOnMetadataUpdateAttribute]
    internal sealed class Views_Infrastructure_AppInfo : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<DrabeNex.DccService.Models.Infrastructure.AppInfoModel>
    {
        #pragma warning disable 1998
        /// <summary>
        /// Runs once per request. Everything written here except the two DefineSection bodies
        /// becomes the layout's body. The section bodies are kept and written wherever the layout
        /// renders them.
        /// </summary>
        public async override global::System.Threading.Tasks.Task ExecuteAsync()
        {
            WriteLiteral("\r\n");
#nullable restore
#line 3 "E:\Svn_Work\V4.0\DrabeNex.DccService\Views\Infrastructure\AppInfo.cshtml"
  
    ViewBag.Title = "应用安装";
    // Because a layout is set, every section defined below must be rendered by _SimpleLayout.
    // ASP.NET Core throws when a defined section is left unrendered, so renaming HeadContent or
    // javascript needs a matching change in the layout.
    Layout = "~/Views/Shared/_SimpleLayout.cshtml";

#line default
#line hidden
#nullable disable

            DefineSection("HeadContent", async() => {
                WriteLiteral(@"
    <link href=""/Assets/lib/plugins/WebUploader/webuploader.css"" rel=""stylesheet"" />
    <link href=""/Assets/lib/plugins/ValidForm/ValidForm.css"" rel=""stylesheet"" />
");
            }
            );
            // The uploader sends as soon as a file is picked (auto). It posts to
            // /Upload/_UploadImage with subPath 'App' in the form data and offers only the listed
            // image extensions and MIME types.
            DefineSection("javascript", async() => {
                WriteLiteral(@"
    <script src=""/Assets/lib/plugins/WebUploader/webuploader.min.js""></script>
    <script src=""/Assets/lib/plugins/ValidForm/Validform_v5.3.2.js""></script>
    <script>

        $(function () {

            var uploader = WebUploader.create({
                // 选完文件后，是否自动上传。
                auto: true,

                // swf文件路径
                swf: '~Content/WebUploader/Uploader.swf',

                // 文件接收服务端。
                server: '/Upload/_UploadImage',

                pick: ""#uploadImage"",

                // 只允许选择图片文件。
                accept: {
                    title: 'Images',
                    extensions: 'gif,jpg,jpeg,bmp,png',
                    //建议不要写成 image/*  不然在chrome下面弹出选择框很慢
                    mimeTypes: 'image/jpg,image/jpeg,image/png,image/bmp,image/gif'
                },
                //设置子文件夹名称
                formData: { 'subPath': 'App' },
            });

            // 文件上传成功，给item添加成功class, 用样式标记上传成功。
            uploader.on('uploadSuc");
                // The handler first checks ret.error in the response body. Only when it is absent
                // does ret.fileRelativePath go into #img_logo and the Cover input; that input is
                // the value the later form post serializes.
                WriteLiteral(@"cess', function (file, ret) {
                if (ret.error) {
                    iDialog.alert({ message: ret.error.message });
                } else {
                    //显示图片
                    $(""#img_logo"").attr(""src"", ret.fileRelativePath).show();
                    //设置文件路径
                    $(""[name=Cover]"").val(ret.fileRelativePath);
                }
            });

            // 文件上传失败，显示上传出错。
            uploader.on('uploadError', function (file) {
                iDialog.alert({ message: '上传失败' });
            });


            $(""#frmInfo1"").Validform({
                btnSubmit: ""[func=btnSave1]"",
                tiptype: 4,
                label: "".label"",
                showAllError: false,
                postonce: true,
                ajaxPost: true,

                beforeSubmit: function (call_data) {
                    var form_datas = $(""#frmInfo1"").serialize();

                    $.post('");
#nullable restore
#line 65 "E:\Svn_Work\V4.0\DrabeNex.DccService\Views\Infrastructure\AppInfo.cshtml"
                       // Saving runs inside beforeSubmit. It serializes every field of #frmInfo1,
                       // posts them to this _AppInfo URL and returns false, which stops the
                       // validator from sending the form itself.
                       Write(Url.Action("_AppInfo", "Infrastructure"));

#line default
#line hidden
#nullable disable
                WriteLiteral(@"', form_datas, function (data) {
                        if (data.Message) {
                            iDialog.alert({ message: data.Message }).on(function (ok) {
                                if (ok) {
                                    if (!data.IsError) {
                                        window.location.href = """);
#nullable restore
#line 70 "E:\Svn_Work\V4.0\DrabeNex.DccService\Views\Infrastructure\AppInfo.cshtml"
                                                           // A reply carrying Message is always shown in a
                                                           // dialog. The browser goes to AppIndex only after
                                                           // the dialog is confirmed and IsError is false. A
                                                           // reply without Message leaves the page as it is.
                                                           Write(Url.Action("AppIndex", "Infrastructure"));

#line default
#line hidden
#nullable disable
                WriteLiteral(@""";
                                    }
                                }
                            });
                        }

                    });
                    return false;
                }
            });

            //选择是否核心应用
            $(""input[type=radio][name=IsCore]"").on('click', function () {
                var id = """);
#nullable restore
#line 84 "E:\Svn_Work\V4.0\DrabeNex.DccService\Views\Infrastructure\AppInfo.cshtml"
                     // Write HTML-encodes Model.Result.ID before it lands inside this JavaScript
                     // string. With an empty ID, picking IsCore '1' shows #divCore, and any other
                     // value empties AppID and hides it. For a saved record the radios still
                     // change, but the panel stays as rendered.
                     Write(Model.Result.ID);

#line default
#line hidden
#nullable disable
                WriteLiteral(@""";
                if (id === """") {
                    var checkVal = $(""input[type=radio][name=IsCore]:checked"").val();
                    //核心应用
                    if (checkVal === ""1"") {
                        $(""#divCore"").show();
                    }
                        //扩展应用
                    else {
                        $(""[name=AppID]"").val("""");
                        $(""#divCore"").hide();
                    }
                }
            });

            //取消
            $('[func=btnCancel1]').click(function () {
                window.location.href = """);
#nullable restore
#line 104 "E:\Svn_Work\V4.0\DrabeNex.DccService\Views\Infrastructure\AppInfo.cshtml"
                                    // Cancel goes to the model's BackUrl, while the header's back
                                    // link always goes to AppIndex, so the two can lead to
                                    // different pages.
                                    Write(Html.Raw(global::System.Text.Encodings.Web.JavaScriptEncoder.Default.Encode(Model.BackUrl ?? "")));

#line default
#line hidden
#nullable disable
                WriteLiteral("\";\r\n            });\r\n        });\r\n    </script>\r\n");
            }
            );
            WriteLiteral(" \r\n<section class=\"panel\">\r\n    <header class=\"panel-heading\">\r\n        <a");
            BeginWriteAttribute("href", " href=\"", 3896, "\"", 3944, 1);
#nullable restore
#line 110 "E:\Svn_Work\V4.0\DrabeNex.DccService\Views\Infrastructure\AppInfo.cshtml"
WriteAttributeValue("", 3903, Url.Action("AppIndex", "Infrastructure"), 3903, 41, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral("><i class=\"fa fa-chevron-left\"></i> 返回</a> |  <i class=\"fa fa-chevron-circle-right\"></i>   ");
#nullable restore
#line 111 "E:\Svn_Work\V4.0\DrabeNex.DccService\Views\Infrastructure\AppInfo.cshtml"
                                                                                                                                            // A null or empty ID shows the new-application label
                                                                                                                                            // instead of a name, the same empty-ID test the
                                                                                                                                            // script uses.
                                                                                                                                            Write(string.IsNullOrEmpty(Model.Result.ID) ? "新应用" : Model.Result.AppName);

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n    </header>\r\n    <section class=\"panel\">\r\n\r\n        <header class=\"panel-heading text-right\">\r\n\r\n            <ul class=\"nav nav-tabs pull-left\">\r\n                ");
#nullable restore
#line 118 "E:\Svn_Work\V4.0\DrabeNex.DccService\Views\Infrastructure\AppInfo.cshtml"
           Write(Html.TabFor("", "#box-log", "fa fa-comments text-default", "active"));

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n                ");
#nullable restore
#line 119 "E:\Svn_Work\V4.0\DrabeNex.DccService\Views\Infrastructure\AppInfo.cshtml"
           Write(Html.TabFor("应用信息", "#box-1", "fa fa-graduation-cap text-default", "active", true));

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n\r\n            </ul>\r\n\r\n\r\n\r\n        </header>\r\n\r\n        <div class=\"tab-content\">\r\n            ");
#nullable restore
#line 129 "E:\Svn_Work\V4.0\DrabeNex.DccService\Views\Infrastructure\AppInfo.cshtml"
       // The log pane receives whatever query BuildActLogQuery builds from '应用' and 'App'. The
       // menu page passes different labels for its own log.
       Write(await Html.PartialAsync("_Log", Model.BuildActLogQuery("应用", "App")));

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n            ");
#nullable restore
#line 130 "E:\Svn_Work\V4.0\DrabeNex.DccService\Views\Infrastructure\AppInfo.cshtml"
       // The script binds by selector to #frmInfo1, the btnSave1 and btnCancel1 buttons,
       // #uploadImage, #img_logo, Cover, IsCore, AppID and #divCore. This page writes none of
       // them. jQuery binds nothing and reports nothing when a selector matches no element.
       Write(await Html.PartialAsync("Tabs/AppEdit", Model));

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n\r\n        </div>\r\n\r\n    </section>\r\n</section>\r\n");
        }
        #pragma warning restore 1998
        /// <summary>
        /// These properties are filled from dependency injection before ExecuteAsync runs. Url
        /// resolves the action links and Html renders the tabs and partials.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.ViewFeatures.IModelExpressionProvider ModelExpressionProvider { get; private set; } = default!;
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IUrlHelper Url { get; private set; } = default!;
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IViewComponentHelper Component { get; private set; } = default!;
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IJsonHelper Json { get; private set; } = default!;
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<DrabeNex.DccService.Models.Infrastructure.AppInfoModel> Html { get; private set; } = default!;
    }
}
#pragma warning restore 1591
