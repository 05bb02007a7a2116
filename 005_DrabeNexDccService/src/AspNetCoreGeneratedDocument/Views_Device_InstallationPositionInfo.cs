/*
 * Renders the edit page for one installation position by setting the title and layout, registering
 * a head section with styles and a script section, and then writing the panel with a back link, a
 * heading, one tab and the edit partial. The script hooks Validform onto the form and sends the
 * serialized fields to _InstallationPositionInfo itself. It then either alerts the returned
 * Message or navigates to InstallationPositionIndex. Both URLs come from the injected Url helper,
 * and the heading and the partial read the same model.
 */
#pragma warning disable 1591

namespace AspNetCoreGeneratedDocument
{
    #line default
    using System;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.Rendering;
    using Microsoft.AspNetCore.Mvc.ViewFeatures;

    #line (1,9)-(1,13) "Views\Device\InstallationPositionInfo.cshtml"
using DrabeNex.DccService.Models.Device;

    #line default
    #line hidden
    /// <summary>
    /// The identifier is the view path that MVC uses to find this page when a controller returns
    /// this view.
    /// </summary>
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("Identifier", "/Views/Device/InstallationPositionInfo.cshtml")]
    [global::System.Runtime.CompilerServices.CreateNewOnMetadataUpdateAttribute]
    internal sealed class Views_Device_InstallationPositionInfo : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<InstallationPositionInfoModel>
    {
        #pragma warning disable 1998
        public async override global::System.Threading.Tasks.Task ExecuteAsync()
        {
#nullable restore
#line (2, 2) - (2, 17) "Views\Device\InstallationPositionInfo.cshtml"
  
    // ViewBag.Title is set before the body runs, so the layout can read it when it renders the
    // page title.
    this.ViewBag.Title = "硬件管理";

    

#line default
#line hidden
#nullable disable
#nullable restore
#line (17, 4) - (17, 101) "Views\Device\InstallationPositionInfo.cshtml"
// ASP.NET Core throws if a section defined below is never rendered, so the layout must render both
// HeadContent and javascript.
Layout = "~/Views/Shared/_SimpleLayout.cshtml";

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n");
            DefineSection("HeadContent", async() => {
                // The #region select and .moduleitem rules style markup that this page does not
                // write itself.
                WriteLiteral("\r\n    <link href=\"/Assets/lib/plugins/ValidForm/ValidForm.css\" rel=\"stylesheet\" />\r\n    <style type=\"text/css\">\r\n        #region select {\r\n            width: auto;\r\n            display: inline-block;\r\n            margin-right: 5px;\r\n        }\r\n\r\n        .tb-border {\r\n            border: 1px solid #e0e4e8;\r\n        }\r\n\r\n        textarea {\r\n            margin-bottom: 5px;\r\n        }\r\n        .moduleitem {\r\n            display:flex;\r\n            align-items:center;\r\n            margin-bottom:5px;\r\n            padding-left:12px;\r\n        }\r\n            .moduleitem input {\r\n                margin-top: 0px !important;\r\n                margin-right: 5px;\r\n            }\r\n    </style>\r\n");
            }
            );
            DefineSection("javascript", async() => {
                // The form is posted manually through $.post, and beforeSubmit always returns
                // false so Validform does not send it a second time. Validform runs the validation
                // and binds the element marked func=btnSave as the submit trigger.
                WriteLiteral("\r\n    <script src=\"/Assets/lib/plugins/bootstrap-datepicker/js/bootstrap-datepicker.js\"></script>\r\n    <script src=\"/Assets/lib/plugins/bootstrap-datepicker/locales/bootstrap-datepicker.zh-CN.min.js\"></script>\r\n\r\n    <script src=\"/Assets/lib/plugins/ValidForm/Validform_v5.3.2.js\"></script>\r\n    <script src=\"/Assets/lib/plugins/bootstrap-tagsinput/bootstrap-tagsinput.min.js\"></script>\r\n    <script src=\"/Assets/lib/plugins/WebUploader/webuploader.min.js\"></script>\r\n\r\n    <script src=\"/Assets/lib/plugins/components/commonSelector.js\"></script>\r\n\r\n\r\n\r\n    <script type=\"text/javascript\">\r\n        $(function () {\r\n            //初始化验证表单\r\n            $(\"#frmInfo\").Validform({\r\n                btnSubmit: \"[func=btnSave]\",\r\n                tiptype: 4,\r\n                label: \".label\",\r\n                showAllError: false,\r\n                postonce: true,\r\n                ajaxPost: true,\r\n                beforeSubmit: function (data) {\r\n\r\n                    var frmData = $(\"#frmInfo\").serialize();\r\n\r\n                    $.post('");
#nullable restore
#line (85, 21) - (85, 60) "Views\Device\InstallationPositionInfo.cshtml"
                // Url.Action resolves against the current controller, and Write HTML-encodes the
                // result before it lands inside the single-quoted JavaScript string.
                Write(Url.Action("_InstallationPositionInfo"));

#line default
#line hidden
#nullable disable
                // A falsy response does nothing at all: no alert and no redirect. A response with
                // IsError set shows its Message and keeps the user on the page.
                WriteLiteral("', frmData, function (data) {\r\n                        if (data) {\r\n                            if (data.IsError) {\r\n                                iDialog.alert(data.Message);\r\n                                return false;\r\n                            } else {\r\n                                window.location.href = \"");
#nullable restore
#line (100, 61) - (100, 103) "Views\Device\InstallationPositionInfo.cshtml"
                                                                                         // The success redirect replaces the current page, so
                                                                                         // the browser back button leads to this form again.
                                                                                         Write(Url.Action("InstallationPositionIndex"));

#line default
#line hidden
#nullable disable
                WriteLiteral("\";\r\n                            }\r\n                        }\r\n\r\n                    });\r\n                    return false;\r\n                }\r\n            });\r\n \r\n\r\n\r\n        });\r\n    </script>\r\n");
            }
            );
            // The back link uses browser history rather than a fixed URL, so it returns to
            // whatever page came before this one.
            WriteLiteral("<section class=\"panel\">\r\n    <header class=\"panel-heading\">\r\n        <a href=\"javascript:history.go(-1);\">返回</a> |     ");
#nullable restore
#line (129, 53) - (129, 113) "Views\Device\InstallationPositionInfo.cshtml"
                                     // Model.Result must be non-null here. A null or empty ID, as
                                     // for a new record, shows the new-position label, while an ID
                                     // of "42" with a Name of "Rack A" shows "Rack A".
                                     Write(string.IsNullOrEmpty(Model.Result.ID) ? "新位置" : Model.Result.Name);

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n    </header>\r\n    <section class=\"panel\">\r\n        <header class=\"panel-heading text-right\">\r\n            <ul class=\"nav nav-tabs pull-left\">\r\n\r\n                ");
#nullable restore
#line (134, 17) - (134, 101) "Views\Device\InstallationPositionInfo.cshtml"
           Write(Html.TabFor("基本信息", "#box-1", "fa fa-suitcase text-default", "active", true));

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n\r\n\r\n            </ul>\r\n\r\n        </header>\r\n        <div class=\"tab-content\">\r\n\r\n            ");
#nullable restore
#line (143, 13) - (143, 75) "Views\Device\InstallationPositionInfo.cshtml"
       // The partial gets the same model. No markup in this page has the #frmInfo or
       // [func=btnSave] elements that the script targets.
       Write(await Html.PartialAsync("Tabs/InstallationPositionEdit", Model));

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n\r\n        </div>\r\n    </section>\r\n</section>\r\n\r\n");
        }
        #pragma warning restore 1998
        #nullable restore
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IModelExpressionProvider ModelExpressionProvider { get; private set; }
        #nullable disable
        #nullable restore
        /// <summary>
        /// The view activator sets this helper, and the page uses it for both action URLs in the
        /// script.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IUrlHelper Url { get; private set; }
        #nullable disable
        #nullable restore
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IViewComponentHelper Component { get; private set; }
        #nullable disable
        #nullable restore
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IJsonHelper Json { get; private set; }
        #nullable disable
        #nullable restore
        /// <summary>
        /// Html renders the tab header and the edit partial, typed to the same model as the page.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IHtmlHelper<InstallationPositionInfoModel> Html { get; private set; }
        #nullable disable
    }
}
#pragma warning restore 1591
