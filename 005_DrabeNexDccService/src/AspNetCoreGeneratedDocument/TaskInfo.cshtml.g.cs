#pragma warning disable 1591

namespace AspNetCoreGeneratedDocument
{
    #nullable restore
    #line 1 "D:\_Code\DCC_AWS\DrabeNex.DccService\Views\Infrastructure\TaskInfo.cshtml"
    using DrabeNex.DccService;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.Rendering;

    #line default
    #line hidden
    #nullable disable
    #nullable restore
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("Identifier", "/Views/Infrastructure/TaskInfo.cshtml")]
    [global::System.Runtime.CompilerServices.CreateNewOnMetadataUpdateAttribute]
    internal sealed class Views_Infrastructure_TaskInfo : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<DrabeNex.DccService.Models.Infrastructure.TaskInfoModel>
    {
        #pragma warning disable 1998
        public override async global::System.Threading.Tasks.Task ExecuteAsync()
        {
            WriteLiteral("\r\n");
            #nullable restore
#line 3 "D:\_Code\DCC_AWS\DrabeNex.DccService\Views\Infrastructure\TaskInfo.cshtml"
  
    ViewBag.Title = "定时作业维护";
    Layout = "~/Views/Shared/_SimpleLayout.cshtml";

#line default
#line hidden
#nullable disable

            DefineSection("HeadContent", async() => {
                WriteLiteral("\r\n    <link href=\"/Assets/lib/plugins/ValidForm/ValidForm.css\" rel=\"stylesheet\" />\r\n");
            }
            );
            DefineSection("javascript", async() => {
                WriteLiteral(@"
<script src=""/Assets/lib/plugins/ValidForm/Validform_v5.3.2.js""></script>
<script type=""text/javascript"">
        $(function () {
            //创建表单提交器
            $(""#frmInfo1"").Validform({
                btnSubmit: ""[func=btnSave]"",
                tiptype:4,
                label: "".label"",
                showAllError: false,
                postonce: true,
                ajaxPost: true,

                beforeSubmit: function (call_data) {
                    var form_datas = $(""#frmInfo1"").serialize();
                    $.post('");
#nullable restore
#line 29 "D:\_Code\DCC_AWS\DrabeNex.DccService\Views\Infrastructure\TaskInfo.cshtml"
                       Write(Url.Action("_TaskInfo", "Infrastructure"));

#line default
#line hidden
#nullable disable
                WriteLiteral("\', form_datas, function (r) {\r\n\r\n                        if (!r.IsError) {\r\n                            iDialog.alert({ message: \'保存成功\' }).on(function (ok) {\r\n                                if (ok) {\r\n                                      window.location.href = \"");
#nullable restore
#line 35 "D:\_Code\DCC_AWS\DrabeNex.DccService\Views\Infrastructure\TaskInfo.cshtml"
                                                         Write(Url.Action("TaskIndex", "Infrastructure"));

#line default
#line hidden
#nullable disable
                WriteLiteral(@""";
                                }
                            });
                        } else {
                            iDialog.alert({ message: r.Message });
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
            WriteLiteral("<section class=\"panel\">\r\n    <header class=\"panel-heading\">\r\n        <a");
            BeginWriteAttribute("href", " href=\"", 1597, "\"", 1646, 1);
#nullable restore
#line 57 "D:\_Code\DCC_AWS\DrabeNex.DccService\Views\Infrastructure\TaskInfo.cshtml"
WriteAttributeValue("", 1604, Url.Action("TaskIndex", "Infrastructure"), 1604, 42, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral("><i class=\"fa fa-chevron-left\"></i> 返回</a> |  <i class=\"fa fa-chevron-circle-right\"></i> ");
#nullable restore
#line 57 "D:\_Code\DCC_AWS\DrabeNex.DccService\Views\Infrastructure\TaskInfo.cshtml"
                                                                                                                                            Write(string.IsNullOrEmpty(Model.Result.ID) ? "新定时作业" : Model.Result.Name);

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n    </header>\r\n    <section class=\"panel\">\r\n\r\n        <header class=\"panel-heading text-right\">\r\n            <ul class=\"nav nav-tabs pull-left\">\r\n                ");
#nullable restore
#line 62 "D:\_Code\DCC_AWS\DrabeNex.DccService\Views\Infrastructure\TaskInfo.cshtml"
           Write(Html.TabFor("", "#box-log", "fa fa-comments text-default", "active"));

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n                ");
#nullable restore
#line 63 "D:\_Code\DCC_AWS\DrabeNex.DccService\Views\Infrastructure\TaskInfo.cshtml"
           Write(Html.TabFor("信息", "#box-1", "fa fa-graduation-cap text-default", "active", true));

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n\r\n            </ul>\r\n\r\n        </header>\r\n\r\n        <div class=\"tab-content\">\r\n            ");
#nullable restore
#line 70 "D:\_Code\DCC_AWS\DrabeNex.DccService\Views\Infrastructure\TaskInfo.cshtml"
       Write(await Html.PartialAsync("_Log", Model.BuildActLogQuery("定时作业", "Task")));

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n            ");
#nullable restore
#line 71 "D:\_Code\DCC_AWS\DrabeNex.DccService\Views\Infrastructure\TaskInfo.cshtml"
       Write(await Html.PartialAsync("Tabs/TaskEdit", Model));

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n\r\n        </div>\r\n\r\n    </section>\r\n</section>");
        }
        #pragma warning restore 1998
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.ViewFeatures.IModelExpressionProvider ModelExpressionProvider { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IUrlHelper Url { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IViewComponentHelper Component { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IJsonHelper Json { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<DrabeNex.DccService.Models.Infrastructure.TaskInfoModel> Html { get; private set; }
    }
}
#pragma warning restore 1591
