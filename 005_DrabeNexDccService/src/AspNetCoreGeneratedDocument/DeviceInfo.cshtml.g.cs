#pragma warning disable 1591

namespace AspNetCoreGeneratedDocument
{
    #nullable restore
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using global::System.Threading.Tasks;
    using global::Microsoft.AspNetCore.Builder;
    using global::Microsoft.AspNetCore.Html;
    using global::Microsoft.AspNetCore.Http;
    using global::Microsoft.AspNetCore.Mvc;
    using global::Microsoft.AspNetCore.Mvc.Rendering;
    using global::Microsoft.AspNetCore.Mvc.ViewFeatures;
    #nullable restore
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("Identifier", "/Views/Device/DeviceInfo.cshtml")]
    [global::System.Runtime.CompilerServices.CreateNewOnMetadataUpdateAttribute]
    #nullable restore
    internal sealed class Views_Device_DeviceInfo : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<DrabeNex.DccService.Models.Device.DeviceInfoModel>
    #nullable disable
    {
        #line hidden
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IModelExpressionProvider ModelExpressionProvider { get; private set; } = default!;
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IUrlHelper Url { get; private set; } = default!;
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IViewComponentHelper Component { get; private set; } = default!;
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IJsonHelper Json { get; private set; } = default!;
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<DrabeNex.DccService.Models.Device.DeviceInfoModel> Html { get; private set; } = default!;
        #nullable restore
        public override async global::System.Threading.Tasks.Task ExecuteAsync()
        {
#nullable restore
#line 1 "E:\Coding\MyCode\Site5\Services\DrabeNex.DccService\Views\Device\DeviceInfo.cshtml"
  
    ViewBag.Title = "硬件管理";
    Layout = "~/Views/Shared/_SimpleLayout.cshtml";

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n");
            DefineSection("HeadContent", async() => {
                WriteLiteral(@"
    <link href=""/Assets/lib/plugins/ValidForm/ValidForm.css"" rel=""stylesheet"" />
    <link href=""/Assets/lib/plugins/selecttree/select-tree.css"" rel=""stylesheet"" />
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
            display: flex;
            align-items: center;
            margin-bottom: 5px;
            padding-left: 12px;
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

    <script src=""/Assets/lib/plugins/selecttree/select-tree.js""></script>

    <script type=""text/javascript"">
        $(function () {
            //选择分类
            var cats = ");
#nullable restore
#line 34 "E:\Coding\MyCode\Site5\Services\DrabeNex.DccService\Views\Device\DeviceInfo.cshtml"
                  Write(Html.Raw(Model.Categories_String));

#line default
#line hidden
#nullable disable
                WriteLiteral(@";
            $("".selecttree"").selectTree({
                changeCallBack: function (arrs) {
                    if (arrs.length > 0) {
                        var id = arrs[0].value;
                        var cat = cats.find(c => c.ID == id);
                        if (cat) {
                            $(""#ParameterStr"").html(JSON.stringify(cat.Parameters));
                            $(""#ModuleStr"").html(JSON.stringify(cat.Modules));
                        }
                    }
                }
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
#line 62 "E:\Coding\MyCode\Site5\Services\DrabeNex.DccService\Views\Device\DeviceInfo.cshtml"
                       Write(Url.Action("_DeviceInfo"));

#line default
#line hidden
#nullable disable
                WriteLiteral("\', frmData, function (data) {\r\n                        if (data) {\r\n                            if (data.IsError) {\r\n                                iDialog.alert(data.Message);\r\n                                return false;\r\n                            } else {\r\n                                window.location.href = \"");
#nullable restore
#line 69 "E:\Coding\MyCode\Site5\Services\DrabeNex.DccService\Views\Device\DeviceInfo.cshtml"
                                                   Write(Url.Action("DeviceIndex"));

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
            //选择监控对象
            $('[func=selectMeta]').click(function () {
                var ele = $(this);
                $(""#metaSelectPanel"").commonSelector({
                    modelId: ""metaModal"",
                    title: ""选择父级"",
                    dataUrl: ""/Device/_PagedMetaList"",
                    formData: {},
                    modelLarge: false,
                    multiSelect: false,
                    tableClass: ""table table-striped b-t text-small"",
                    //表格头部字段描述
                    tableTh: [{ title: ""SN"", width: 100 }, { title: ""名称"", width: 100 }, { title: ""编码"", width: 100 }, { title: ""父级"", width: 100 }],
                    //表格数据区域对应字段
                    tableTd: [""SN"", ""Name"", ""Code"", ""ParentId""],
                    okCallback: function (r, nodes) {
                        if (r && r.Id");
                WriteLiteral(@"s) {
                            $(""#MetaId"").val(r.Ids);
                            $(""#metaCode"").html(nodes[0].Name + ""("" + nodes[0].Code + "")"")
                        }
                    },
                    cancleCallback: function () {

                    }
                });
                $('#metaModal').modal('show');
            });
        });
    </script>
");
            }
            );
            WriteLiteral("<section class=\"panel\">\r\n    <header class=\"panel-heading\">\r\n        <a href=\"javascript:history.go(-1);\">返回</a> | ");
#nullable restore
#line 105 "E:\Coding\MyCode\Site5\Services\DrabeNex.DccService\Views\Device\DeviceInfo.cshtml"
                                                 Write(string.IsNullOrEmpty(Model.Result.ID)?"新硬件": Model.Result.SN);

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n    </header>\r\n    <section class=\"panel\">\r\n        <header class=\"panel-heading text-right\">\r\n            <ul class=\"nav nav-tabs pull-left\">\r\n                ");
#nullable restore
#line 109 "E:\Coding\MyCode\Site5\Services\DrabeNex.DccService\Views\Device\DeviceInfo.cshtml"
           Write(Html.TabFor("基本信息", "#box-1", "fa fa-suitcase text-default", "active", true, false, ""));

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n            </ul>\r\n        </header>\r\n        <div class=\"tab-content\">\r\n            ");
#nullable restore
#line 112 "E:\Coding\MyCode\Site5\Services\DrabeNex.DccService\Views\Device\DeviceInfo.cshtml"
       Write(await Html.PartialAsync("Tabs/DeviceEdit",Model));

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n        </div>\r\n    </section>\r\n</section>\r\n<div id=\"metaSelectPanel\"></div>\r\n\r\n\r\n");
        }
    }
}
#pragma warning restore 1591
