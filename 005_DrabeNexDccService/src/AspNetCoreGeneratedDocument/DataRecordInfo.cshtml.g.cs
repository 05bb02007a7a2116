#pragma warning disable 1591

namespace AspNetCoreGeneratedDocument
{
    #line default
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using global::System.Threading.Tasks;
    using global::Microsoft.AspNetCore.Mvc;
    using global::Microsoft.AspNetCore.Mvc.Rendering;
    using global::Microsoft.AspNetCore.Mvc.ViewFeatures;
    using global::Microsoft.AspNetCore.Razor.Hosting;
    using global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers;
#nullable restore
#line 1 "D:\GithubCode\DccServer\DccService\Views\_ViewImports.cshtml"
using DrabeNex.DccService.Controllers;

#line default
#line hidden
#nullable disable
#nullable restore
#line 2 "D:\GithubCode\DccServer\DccService\Views\_ViewImports.cshtml"

#line default
#line hidden
#nullable disable
#nullable restore
#line 3 "D:\GithubCode\DccServer\DccService\Views\_ViewImports.cshtml"
using DrabeNex.DccService.Models;

#line default
#line hidden
#nullable disable
#nullable restore
#line 4 "D:\GithubCode\DccServer\DccService\Views\_ViewImports.cshtml"

#line default
#line hidden
#nullable disable
#nullable restore
#line 5 "D:\GithubCode\DccServer\DccService\Views\_ViewImports.cshtml"

#line default
#line hidden
#nullable disable
#nullable restore
#line 6 "D:\GithubCode\DccServer\DccService\Views\_ViewImports.cshtml"

#line default
#line hidden
#nullable disable
#nullable restore
#line 7 "D:\GithubCode\DccServer\DccService\Views\_ViewImports.cshtml"
using DrabeNex.DccService.Models.Device;

#line default
#line hidden
#nullable disable
#nullable restore
#line 8 "D:\GithubCode\DccServer\DccService\Views\_ViewImports.cshtml"

#line default
#line hidden
#nullable disable
#nullable restore
#line 9 "D:\GithubCode\DccServer\DccService\Views\_ViewImports.cshtml"

#line default
#line hidden
#nullable disable
#nullable restore
#line 10 "D:\GithubCode\DccServer\DccService\Views\_ViewImports.cshtml"

#line default
#line hidden
#nullable disable
#nullable restore
#line 11 "D:\GithubCode\DccServer\DccService\Views\_ViewImports.cshtml"

#line default
#line hidden
#nullable disable
    using global::Microsoft.AspNetCore.Mvc.Razor;
#nullable restore
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("Identifier", "/Views/Device/DataRecordInfo.cshtml")]
    [global::System.Runtime.CompilerServices.CreateNewOnMetadataUpdateAttribute]
    internal sealed class Views_Device_DataRecordInfo : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<DrabeNex.DccService.Models.Device.DataRecordInfoModel>
    {
        #pragma warning disable 1998
        public override async global::System.Threading.Tasks.Task ExecuteAsync()
        {
#nullable restore
#line 3 "D:\GithubCode\DccServer\DccService\Views\Device\DataRecordInfo.cshtml"
 
    ViewBag.Title = "硬件管理";
    Layout = "~/Views/Shared/_SimpleLayout.cshtml";
#line default
#line hidden
#nullable disable

            WriteLiteral("\r\n");
            DefineSection("HeadContent", async() => {
                WriteLiteral(@"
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

        textarea {
            margin-bottom: 5px;
        }
        .moduleitem {
            display:flex;
            align-items:center;
            margin-bottom:5px;
            padding-left:12px;
        }
            .moduleitem input {
                margin-top: 0px !important;
                margin-right: 5px;
            }
    </style>
");
            }
            );
            DefineSection("javascript", async() => {
                WriteLiteral(@"
    <script src=""/Assets/lib/plugins/bootstrap-datepicker/js/bootstrap-datepicker.js""></script>
    <script src=""/Assets/lib/plugins/bootstrap-datepicker/locales/bootstrap-datepicker.zh-CN.min.js""></script>

    <script src=""/Assets/lib/plugins/ValidForm/Validform_v5.3.2.js""></script>
    <script src=""/Assets/lib/plugins/bootstrap-tagsinput/bootstrap-tagsinput.min.js""></script>
    <script src=""/Assets/lib/plugins/WebUploader/webuploader.min.js""></script>

    <script src=""/Assets/lib/plugins/components/commonSelector.js""></script>



    <script type=""text/javascript"">
        $(function () {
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
#line 58 "D:\GithubCode\DccServer\DccService\Views\Device\DataRecordInfo.cshtml"
                       Write(Url.Action("_DataRecordInfo"));

#line default
#line hidden
#nullable disable
                WriteLiteral(@"', frmData, function (data) {
                        if (data) {
                            if (data.IsError) {
                                iDialog.alert(data.Message);
                                return false;
                            } else {
                                window.location.href = """);
#nullable restore
#line 65 "D:\GithubCode\DccServer\DccService\Views\Device\DataRecordInfo.cshtml"
                                                   Write(Url.Action("DataRecordIndex"));

#line default
#line hidden
#nullable disable
                WriteLiteral("\";\r\n                            }\r\n                        }\r\n\r\n                    });\r\n                    return false;\r\n                }\r\n            });\r\n      \r\n\r\n        });\r\n    </script>\r\n");
            }
            );
            WriteLiteral("<section class=\"panel\">\r\n    <header class=\"panel-heading\">\r\n        <a href=\"javascript:history.go(-1);\">返回</a> |     ");
#nullable restore
#line 88 "D:\GithubCode\DccServer\DccService\Views\Device\DataRecordInfo.cshtml"
                                                   Write(string.IsNullOrEmpty(Model.Result.ID) ? "新记录" : Model.Result.DeviceCode);

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n    </header>\r\n    <section class=\"panel\">\r\n        <header class=\"panel-heading text-right\">\r\n            <ul class=\"nav nav-tabs pull-left\">\r\n\r\n                ");
#nullable restore
#line 93 "D:\GithubCode\DccServer\DccService\Views\Device\DataRecordInfo.cshtml"
           Write(Html.TabFor("基本信息", "#box-1", "fa fa-suitcase text-default", "active", true, false, ""));

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n\r\n\r\n            </ul>\r\n\r\n        </header>\r\n        <div class=\"tab-content\">\r\n\r\n            ");
#nullable restore
#line 102 "D:\GithubCode\DccServer\DccService\Views\Device\DataRecordInfo.cshtml"
       Write(await Html.PartialAsync("Tabs/DataRecordEdit", Model));

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n\r\n        </div>\r\n    </section>\r\n</section>\r\n");
        }
        #pragma warning restore 1998
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.ViewFeatures.IModelExpressionProvider ModelExpressionProvider { get; private set; } = default!;
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IUrlHelper Url { get; private set; } = default!;
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IViewComponentHelper Component { get; private set; } = default!;
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IJsonHelper Json { get; private set; } = default!;
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<DrabeNex.DccService.Models.Device.DataRecordInfoModel> Html { get; private set; } = default!;
    }
}
#pragma warning restore 1591
