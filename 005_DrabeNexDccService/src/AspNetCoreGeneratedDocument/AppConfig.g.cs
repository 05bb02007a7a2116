#pragma warning disable 1591

namespace AspNetCoreGeneratedDocument
{
    #line default
    using System;
    using System.Linq;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.Rendering;
    using Microsoft.AspNetCore.Mvc.ViewFeatures;
    using MongoDB;
    using DrabeNex.DccCore;
    using DrabeNex.DccService;
    using DrabeNex.DccService.Models.Infrastructure;
    
    #line default
    #line hidden
    #nullable restore
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("Identifier", "/Views/Infrastructure/AppConfig.cshtml")]
    [global::System.Runtime.CompilerServices.CreateNewOnMetadataUpdateAttribute]
    internal sealed class Views_Infrastructure_AppConfig : Microsoft.AspNetCore.Mvc.Razor.RazorPage<DrabeNex.DccService.Models.Infrastructure.AppInfoModel>
    {
        private static readonly global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_0 = new global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("id", new global::Microsoft.AspNetCore.Html.HtmlString("frmInfo1"), global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_1 = new global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("class", new global::Microsoft.AspNetCore.Html.HtmlString("form-horizontal"), global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_2 = new global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("method", "get", global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_3 = new global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("data-validate", new global::Microsoft.AspNetCore.Html.HtmlString("parsley"), global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        #line hidden
        #pragma warning disable 0219
        private Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperExecutionContext __tagHelperExecutionContext;
        #pragma warning restore 0219
        private Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperRunner __tagHelperRunner = new Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperRunner();
        #pragma warning disable 0169
        private string __tagHelperStringValueBuffer;
        #pragma warning restore 0169
        private Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperScopeManager __backed__tagHelperScopeManager = null;
        private Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperScopeManager __tagHelperScopeManager
        {
            get
            {
                if (__backed__tagHelperScopeManager == null)
                {
                    __backed__tagHelperScopeManager = new Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperScopeManager(StartTagHelperWritingScope, EndTagHelperWritingScope);
                }
                return __backed__tagHelperScopeManager;
            }
        }
        private Microsoft.AspNetCore.Mvc.TagHelpers.FormTagHelper __Microsoft_AspNetCore_Mvc_TagHelpers_FormTagHelper;
        private Microsoft.AspNetCore.Mvc.TagHelpers.RenderAtEndOfFormTagHelper __Microsoft_AspNetCore_Mvc_TagHelpers_RenderAtEndOfFormTagHelper;
        #pragma warning disable 1998
        public override async System.Threading.Tasks.Task ExecuteAsync()
        {
ViewBag.Title = "应用配置";

            Layout = "~/Views/Shared/_SimpleLayout.cshtml";
            DefineSection("HeadContent", async() => {
                WriteLiteral("\r\n    <style type=\"text/css\">\r\n        .form-control {\r\n            display: inline-block;\r\n        }\r\n\r\n        #ul_sku .btn-small {\r\n            padding: 0 3px;\r\n        }\r\n\r\n        .input_sku {\r\n            width: 30%;\r\n            margin-right: 5px;\r\n        }\r\n\r\n        .input_sku_val {\r\n            width: 60%;\r\n            margin-left: 5px;\r\n        }\r\n\r\n        #ul_sku span {\r\n            padding: 0 5px;\r\n        }\r\n\r\n        .img-del {\r\n           display:flex;\r\n           flex-direction:row;\r\n           justify-content:center;\r\n           align-items:center;\r\n        }\r\n    </style>\r\n\r\n");
            }
            );
            DefineSection("javascript", async() => {
                WriteLiteral("\r\n\r\n    <script>\r\n        $(function () {\r\n            $.fn.autoHeight = function () {\r\n                function autoHeight(elem) {\r\n                    elem.style.height = 'auto';\r\n                    elem.scrollTop = 0; //防抖动\r\n                    elem.style.height = elem.scrollHeight + 'px';\r\n                }\r\n                this.each(function () {\r\n                    autoHeight(this);\r\n                    $(this).on('keyup', function () {\r\n                        autoHeight(this);\r\n                    });\r\n                });\r\n            }\r\n            $('textarea[autoHeight]').autoHeight();\r\n            //点击保存\r\n            $('[func=btnSave1]').click(function () {\r\n                var ele = $(this);\r\n                var configs = getConfigs();\r\n\r\n                if ($.trim(configs) !== \"\") {\r\n                    var form_datas = $(\"#frmInfo1\").serialize();\r\n                    form_datas += \"&configs=\" + configs;\r\n                    richAjax(form_datas, \'");
                #nullable restore
#line 94 "C:\Project\CSharp\dotnet\DccService\DccService\Views\Infrastructure\AppConfig.cshtml"
                                      Write(Url.Action("_AppConfig", "Infrastructure"));

#line default
#line hidden
#nullable disable
                WriteLiteral(@"', true, true, true)
                    .Do(ele, function (data) {
                        if (data.Message) {
                            iDialog.alert({ message: data.Message }).on(function (ok) {
                                if (ok) {
                                    if (!data.IsError) {
                                        window.location.reload();
                                    }
                                }
                            });
                        }

                    });
                }
                else {
                    iDialog.alert(""请输入配置信息"");
                }
            });

            //取消
            $('[func=btnCancel1]').click(function () {
                window.location.href = """);
                #nullable restore
#line 120 "C:\Project\CSharp\dotnet\DccService\DccService\Views\Infrastructure\AppConfig.cshtml"
                                   Write(Url.Action("AppsIndex", "Infrastructure"));

#line default
#line hidden
#nullable disable
                WriteLiteral(@""";
            });

            //继续添加
            $(""[func=btnAdd]"").on('click', function () {
                var btnContaner = $(this).parent().parent();
                var form = $(""#frmInfo1"");
                var insertHtml="""";
                insertHtml += '<div class=""panel panel-primary datalist"" style=""overflow:hidden"">';
                insertHtml+=    '<div class=""col-lg-2"">';
                insertHtml += '<input type=""text"" name=""configKey"" placeholder=""输入配置Key"" class=""bg-focus form-control input-small"">';
                insertHtml+=     '</div>';
                insertHtml+=     '<div class=""col-lg-9"">';
                insertHtml += '<textarea name=""configVal"" placeholder=""输入配置内容"" autoHeight=""true"" class=""bg-focus form-control parsley-validated"" data-required=""true""></textarea>';
                insertHtml +=    '</div>';
                insertHtml +=    '<div class=""col-lg-1 img-del"" >';
                insertHtml += '<img src=""/Assets/themes/default/images/delete.png"" func=""btnDel""  data-key=""""/>';
                insertHtml +=    '</div>';
                insertHtml += '</div>';

                var cur = $(insertHtml);
                cur.insertBefore(btnContaner);
                cur.find(""textarea"").autoHeight();
            });
        });

        //删除配置
        $(""#frmInfo1"").on('click', ""[func=btnDel]"", function () {
            var key = $(this).data('key');
            var ele = $(this);
            if (key)
            {
              richAjax({ id: '");
                #nullable restore
#line 165 "C:\Project\CSharp\dotnet\DccService\DccService\Views\Infrastructure\AppConfig.cshtml"
                       Write(Model.Result.ID);

#line default
#line hidden
#nullable disable
                WriteLiteral("\', \"key\": key }, \'");
                #nullable restore
#line 165 "C:\Project\CSharp\dotnet\DccService\DccService\Views\Infrastructure\AppConfig.cshtml"
                                                          Write(Url.Action("_DelAppConfigKey", "Infrastructure"));

#line default
#line hidden
#nullable disable
                WriteLiteral(@"', true, true, true)
               .Do(ele, function (r) {
                   if (!r.IsError) {
                       ele.parent().parent().remove();
                   }
               });
            } else {

                $(this).parent().parent().remove();
            }

        });

        //获取配置信息
        function getConfigs()
        {
            var configs = """";
            var list = $("".datalist"");
            if (list && list.length > 0)
            {
                list.each(function (index, item) {
                    var key = $(item).find(""[name=configKey]"").val();
                    var val = $(item).find(""[name=configVal]"").val();
                    if($.trim(key)!==""""&&$.trim(val)!=="""")");
                    WriteLiteral(@"
                    {
                        if (configs !== """")
                        {
                            configs+="";""
                        }

                        configs += encodeURIComponent(key) + ""$"" + encodeURIComponent(val);
                    }
                });

            }

            return configs;

        }

        //表单校验
        function checkForm() {
            var configs = getConfigs();
            if ($.trim(configs) === """")
            {
                return false;
            }

            return true;
        }
    </script>
");
            }
            );
            WriteLiteral("<section class=\"panel\">\r\n    <header class=\"panel-heading\">\r\n        <a");
            BeginWriteAttribute("href", " href=\"", 5641, "\"", 5689, 1);
#nullable restore
#line 222 "C:\Project\CSharp\dotnet\DccService\DccService\Views\Infrastructure\AppConfig.cshtml"
WriteAttributeValue("", 5648, Url.Action("AppIndex", "Infrastructure"), 5648, 41, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral("><i class=\"fa fa-chevron-left\"></i> 返回</a> |  <i class=\"fa fa-chevron-circle-right\"></i>    ");
            Write("【" + Model.Result.AppName + "】的配置");
            WriteLiteral("\r\n    </header>\r\n\r\n    <div class=\"tab-content\">\r\n        <div class=\"tab-pane fade active in\" id=\"box-1\">\r\n            ");
            __tagHelperExecutionContext = __tagHelperScopeManager.Begin("form", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.StartTagAndEndTag, "bf22da9979be9bddf5b4efde07721068ed7e242604d9e5b34756c915a6b2d3d013547", async() => {
                WriteLiteral("\r\n                <input type=\"hidden\" id=\"ID\" name=\"ID\"");
                BeginWriteAttribute("value", " value=\"", 6077, "\"", 6101, 1);
#nullable restore
#line 254 "C:\Project\CSharp\dotnet\DccService\DccService\Views\Infrastructure\AppConfig.cshtml"
WriteAttributeValue("", 6085, Model.Result.ID, 6085, 16, false);

#line default
#line hidden
#nullable disable
                EndWriteAttribute();
                WriteLiteral(" />\r\n");
#nullable restore
#line 255 "C:\Project\CSharp\dotnet\DccService\DccService\Views\Infrastructure\AppConfig.cshtml"
                  
                    if (Model.Result.ConfigInfo != null && Model.Result.ConfigInfo.Count() > 0)
                    {
                        foreach (var ck in Model.Result.ConfigInfo.Keys) {

#line default
#line hidden
#nullable disable
                WriteLiteral("                        <div class=\"panel panel-primary datalist\" style=\"overflow:hidden;\">\r\n                            <div class=\"col-lg-2\">\r\n                                <input type=\"text\" name=\"configKey\"");
                BeginWriteAttribute("value", " value=\"", 6526, "\"", 6538, 1);
#nullable restore
#line 264 "C:\Project\CSharp\dotnet\DccService\DccService\Views\Infrastructure\AppConfig.cshtml"
WriteAttributeValue("", 6534, ck, 6534, 4, false);

#line default
#line hidden
#nullable disable
                EndWriteAttribute();
                BeginWriteAttribute("placeholder", " placeholder=\"", 6539, "\"", 6553, 0);
                EndWriteAttribute();
                WriteLiteral(" class=\"bg-focus form-control input-small\" />\r\n                            </div>\r\n                            <div class=\"col-lg-9\">\r\n                                <textarea name=\"configVal\"");
                BeginWriteAttribute("placeholder", " placeholder=\"", 6747, "\"", 6761, 0);
                EndWriteAttribute();
                WriteLiteral(" autoHeight=\"true\" class=\"bg-focus form-control parsley-validated\" data-required=\"true\">");
                #nullable restore
#line 267 "C:\Project\CSharp\dotnet\DccService\DccService\Views\Infrastructure\AppConfig.cshtml"
                                                                                                                                                                 Write(Model.Result.ConfigInfo[ck]);

#line default
#line hidden
#nullable disable
                WriteLiteral("</textarea>\r\n                            </div>\r\n                            <div class=\"col-lg-1 img-del\">\r\n                                <img src=\"/Assets/themes/default/images/delete.png\" func=\"btnDel\" data-key=\"");
                #nullable restore
#line 269 "C:\Project\CSharp\dotnet\DccService\DccService\Views\Infrastructure\AppConfig.cshtml"
                                                                                                              Write(ck);

#line default
#line hidden
#nullable disable
                WriteLiteral("\" style=\"cursor:pointer\" />\r\n                            </div>\r\n                        </div>\r\n");
#nullable restore
#line 272 "C:\Project\CSharp\dotnet\DccService\DccService\Views\Infrastructure\AppConfig.cshtml"
                        }
                    }

#line default
#line hidden
#nullable disable
                WriteLiteral("                <div class=\"panel panel-primary datalist\" style=\"overflow:hidden;\">\r\n                    <div class=\"col-lg-2\">\r\n                        <input type=\"text\" name=\"configKey\" placeholder=\"输入配置Key\" class=\"bg-focus form-control input-small\" />\r\n                    </div>\r\n                    <div class=\"col-lg-9\">\r\n                        <textarea name=\"configVal\" placeholder=\"输入配置内容\" autoHeight=\"true\"  class=\"bg-focus form-control parsley-validated\" data-required=\"true\"></textarea>\r\n                    </div>\r\n                    <div class=\"col-lg-1 img-del\">\r\n                        <img src=\"/Assets/themes/default/images/delete.png\" func=\"btnDel\" data-key=\"\" style=\"cursor:pointer\" />\r\n                    </div>\r\n                </div>\r\n\r\n                <div class=\"form-group\">\r\n                    <div class=\"col-lg-12\">\r\n                        <input type=\"button\" func=\"btnAdd\" class=\"btn btn-white btn-block btn-small\" value=\"继续添加\" style=\"width:auto\" />\r\n                    </div>\r\n             ");
                WriteLiteral(@"   </div>
                <div class=""form-group"">
                    <div class=""col-lg-12 text-center"">
                        <button type=""button"" func=""btnSave1"" class=""btn btn-primary"">保 存</button>

                    </div>
                </div>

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
            WriteLiteral("\r\n        </div>\r\n    </div>\r\n\r\n</section>\r\n");
        }
        #pragma warning restore 1998
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IModelExpressionProvider ModelExpressionProvider { get; private set; } = default!;
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IUrlHelper Url { get; private set; } = default!;
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IViewComponentHelper Component { get; private set; } = default!;
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IJsonHelper Json { get; private set; } = default!;
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IHtmlHelper<DrabeNex.DccService.Models.Infrastructure.AppInfoModel> Html { get; private set; } = default!;
    }
}
#pragma warning restore 1591
