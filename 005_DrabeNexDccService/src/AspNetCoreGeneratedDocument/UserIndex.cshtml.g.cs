#pragma warning disable 1591

namespace AspNetCoreGeneratedDocument
{
    #nullable restore
    #line 1 "D:\_Code\DCC_AWS\DrabeNex.DccService\Views\Infrastructure\UserIndex.cshtml"
    using DrabeNex.DccService;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.Rendering;

    #line default
    #line hidden
    #nullable disable
    #nullable restore
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("Identifier", "/Views/Infrastructure/UserIndex.cshtml")]
    [global::System.Runtime.CompilerServices.CreateNewOnMetadataUpdateAttribute]
    internal sealed class Views_Infrastructure_UserIndex : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<DrabeNex.DccService.Models.Infrastructure.UserIndexModel>
    {
        private static readonly global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_0 = new global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("id", new global::Microsoft.AspNetCore.Html.HtmlString("frmSearch"), global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_1 = new global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("class", new global::Microsoft.AspNetCore.Html.HtmlString("form-inline"), global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_2 = new global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("method", "get", global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_3 = new global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("enctype", new global::Microsoft.AspNetCore.Html.HtmlString("application/x-www-form-urlencoded"), global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        #line hidden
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
        #pragma warning disable 1998
        public override async global::System.Threading.Tasks.Task ExecuteAsync()
        {
            #nullable restore
#line 3 "D:\_Code\DCC_AWS\DrabeNex.DccService\Views\Infrastructure\UserIndex.cshtml"
  
    ViewBag.Title = "用户管理";
    Layout = "~/Views/Shared/_SimpleLayout.cshtml";

#line default
#line hidden
#nullable disable

            DefineSection("javascript", async() => {
                WriteLiteral(@"
    <script src=""/Assets/lib/plugins/components/commonSelector.js""></script>
    <script type=""text/javascript"">
        $(function () {
            $('[func=btnDel]').click(function () {
                var id = $(this).data('id');
                var ele = $(this);
                 //idialog弹出提示
                iDialog.confirm({ message: '确认要删除当前记录吗？' }).on(function (ok) {
                    if (ok) {
                    richAjax({ id: id }, '");
#nullable restore
#line 25 "D:\_Code\DCC_AWS\DrabeNex.DccService\Views\Infrastructure\UserIndex.cshtml"
                                   Write(Url.Action("_DelUserByID", "Infrastructure"));

#line default
#line hidden
#nullable disable
                WriteLiteral(@"', true, true, true)
    .Do(ele, """);
#nullable restore
#line 26 "D:\_Code\DCC_AWS\DrabeNex.DccService\Views\Infrastructure\UserIndex.cshtml"
             Write(Url.Action("UserIndex", "Infrastructure"));

#line default
#line hidden
#nullable disable
                WriteLiteral(@""");
                }
                    });

            });
            $('[func=btnBatchDelete]').click(function () {
                var cks = $('input[type=checkbox][name=id]:checked');
                var ids = """";
                if (cks.length > 0)
                {
                    cks.each(function (index, cur) {
                        if (ids != """")
                        {
                            ids+="",""
                        }
                        ids += $(cur).val();
                    });
                }
                else {
                    iDialog.alert(""请选择要删除的数据"");
                    return false;
                }

                var ele = $(this);

                iDialog.confirm({ message: '确认要删除选中的这些记录吗？' }).on(function (ok) {
                    if (ok) {
                        richAjax({ id: ids }, '");
#nullable restore
#line 49 "D:\_Code\DCC_AWS\DrabeNex.DccService\Views\Infrastructure\UserIndex.cshtml"
                                           Write(Url.Action("_DelUserByID", "Infrastructure"));

#line default
#line hidden
#nullable disable
                WriteLiteral(@"', true, true, true)
                        .Do(ele, """);
#nullable restore
#line 50 "D:\_Code\DCC_AWS\DrabeNex.DccService\Views\Infrastructure\UserIndex.cshtml"
                                 Write(Url.Action("UserIndex", "Infrastructure"));

#line default
#line hidden
#nullable disable
                WriteLiteral(@""");
                    }
                });
            });

            $('[func=btnStatus]').click(function () {
                richAjax({ id: $(this).data('id'), status: $(this).data('status') }, '");
#nullable restore
#line 55 "D:\_Code\DCC_AWS\DrabeNex.DccService\Views\Infrastructure\UserIndex.cshtml"
                                                                              Write(Url.Action("_UserStatus", "Infrastructure"));

#line default
#line hidden
#nullable disable
                WriteLiteral(@"', false, true, true)
                    .Do($(this), function () {
                        window.location.reload();
                    });
            });

            $('[func=btnSyncAd]').click(function () {
                var ele = $(this);
                richAjax({}, '");
#nullable restore
#line 62 "D:\_Code\DCC_AWS\DrabeNex.DccService\Views\Infrastructure\UserIndex.cshtml"
                         Write(Url.Action("_SyncAdUsers", "Infrastructure"));

#line default
#line hidden
#nullable disable
                WriteLiteral(@"', false, true, true)
                    .Do(ele, function (r) {
                        iDialog.alert(r.Message);
                    });
            });


            $('[func=btnResetPwd]').click(function () {
                var ele=$(this);
                var id=$(this).data('id');
                iDialog.confirm({ message: '确认要重置该用户的登录密码？' }).on(function (ok) {
                    if (ok) {
                        richAjax({ id: id }, '");
#nullable restore
#line 72 "D:\_Code\DCC_AWS\DrabeNex.DccService\Views\Infrastructure\UserIndex.cshtml"
                                       Write(Url.Action("_UserResetPwd", "Infrastructure"));

#line default
#line hidden
#nullable disable
                WriteLiteral(@"', false, true, true)
                    .Do(ele, function (r) {
                        iDialog.alert(r.Message);
                    });
                    }
                });

            });

            //全选反选
            var seltor = selector($('input[type=checkbox][name=id]'));
            seltor.eventWith($('#selectAll'));

            $('[func=btnBatchRole]').click(function () {
                $(""#roleSelector"").commonSelector({
                    modelId: ""roleModal"",
                    title: ""请选择角色"",
                    dataUrl: '/Infrastructure/_GetRoleList',
                    formData: {},
                    tableClass: ""table table-striped b-t text-small"",
                    //表格头部字段描述
                    tableTh: [""名称"", ""描述""],
                    //表格数据区域对应字段
                    tableTd: [""Name"", ""Desc""],
                    okCallback: function (r) {
                        if (r && r.Ids) {
                            //执行提交操作
                           ");
                WriteLiteral(" $.post('");
#nullable restore
#line 100 "D:\_Code\DCC_AWS\DrabeNex.DccService\Views\Infrastructure\UserIndex.cshtml"
                                         Write(Url.Action("_batchSetUserRole", "Infrastructure"));

#line default
#line hidden
#nullable disable
                WriteLiteral(@"', { ids: r.Ids }, function (data) {
                                if (data) {
                                    if (data.IsError) {
                                        iDialog.alert(data.Message);
                                    }
                                    else {
                                        iDialog.alert(""添加成功"").on(function () {
                                            window.location.reload();
                                        });

                                    }
                                }

                            });
                        }

                    },
                    cancleCallback: function () {
                        alert(""关闭"");
                    }
                });

                $('#roleModal').modal('show');
            });
        });
    </script>
");
            }
            );
            WriteLiteral("\r\n<section class=\"panel\">\r\n\r\n\r\n    <div class=\"row text-small\">\r\n        <div class=\"col-lg-6\">\r\n            ");
            __tagHelperExecutionContext = __tagHelperScopeManager.Begin("form", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.StartTagAndEndTag, "6a6b31887aee6427a036fedc56814a020438c95697dda4dbcd085ee151692a1412782", async() => {
                WriteLiteral("\r\n                <input type=\"hidden\" id=\"pageIndex\" name=\"pageIndex\" value=\"1\" />\r\n                <input type=\"hidden\" id=\"pageSize\" name=\"pageSize\"");
                BeginWriteAttribute("value", " value=\"", 5206, "\"", 5235, 1);
#nullable restore
#line 122 "D:\_Code\DCC_AWS\DrabeNex.DccService\Views\Infrastructure\UserIndex.cshtml"
WriteAttributeValue("", 5214, Model.Pager.PageSize, 5214, 21, false);

#line default
#line hidden
#nullable disable
                EndWriteAttribute();
                WriteLiteral(" />\r\n                <input type=\"text\" id=\"kw\" name=\"kw\" class=\"input-small form-control\" placeholder=\"请输入用户账户、姓名、手机、邮件\"");
                BeginWriteAttribute("value", " value=\"", 5357, "\"", 5379, 1);
#nullable restore
#line 123 "D:\_Code\DCC_AWS\DrabeNex.DccService\Views\Infrastructure\UserIndex.cshtml"
WriteAttributeValue("", 5365, Model.Keyword, 5365, 14, false);

#line default
#line hidden
#nullable disable
                EndWriteAttribute();
                WriteLiteral(" style=\"width:345px;\">\r\n                <button class=\"btn btn-small btn-white\" type=\"submit\">搜索</button>\r\n                <button class=\"btn btn-small btn-white\" type=\"button\" onclick=\" resetForm($(\'#frmSearch\'));\"><i class=\"fa fa-refresh\"></i>&nbsp;&nbsp;清空</button>\r\n            ");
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
            WriteLiteral("\r\n\r\n        </div>\r\n        <div class=\"col-lg-6 text-right\">\r\n            <a");
            BeginWriteAttribute("href", " href=\"", 5746, "\"", 5793, 1);
#nullable restore
#line 129 "D:\_Code\DCC_AWS\DrabeNex.DccService\Views\Infrastructure\UserIndex.cshtml"
WriteAttributeValue("", 5753, Url.Action("UserInfo", "Infrastructure"), 5753, 40, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" class=\"btn btn-small btn-white\"><i class=\"fa fa-plus\"></i>&nbsp;&nbsp;新增</a>\r\n            <button func=\"btnBatchRole\" class=\"btn btn-small btn-white\" type=\"button\"><i class=\"fa fa-users\"></i>&nbsp;&nbsp;一键设置角色</button>\r\n            <button func=\"btnBatchDelete\" class=\"btn btn-small btn-white\" type=\"button\"><i class=\"fa fa-trash\"></i>&nbsp;&nbsp;删除</button>\r\n        </div>\r\n\r\n    </div>\r\n\r\n    <div class=\"pull-out m-t-small tableContainer\">\r\n\r\n        <table class=\"table table-striped b-t text-small\">\r\n\r\n            <thead>\r\n                <tr>\r\n                    <th width=\"50\"><input id=\"selectAll\" type=\"checkbox\"></th>\r\n                    <th width=\"80\">工号</th>\r\n                    <th >账户</th>\r\n                    <th width=\"120\">账户类型</th>\r\n                    <th width=\"180\">姓名</th>\r\n                    <th width=\"120\">手机</th>\r\n                    <th width=\"80\">状态</th>\r\n                    <th width=\"100\"></th>\r\n                    <th width=\"50\"></th>\r\n                </tr>\r\n            </thead>\r\n\r\n");
            WriteLiteral("            <tbody id=\"listPanel\">\r\n");
            #nullable restore
#line 157 "D:\_Code\DCC_AWS\DrabeNex.DccService\Views\Infrastructure\UserIndex.cshtml"
                 foreach (var e in Model.Results) {

#line default
#line hidden
#nullable disable
            WriteLiteral("                    <tr>\r\n                        <td><input type=\"checkbox\" name=\"id\"");
            BeginWriteAttribute("value", " value=\"", 7015, "\"", 7033, 1);
#nullable restore
#line 159 "D:\_Code\DCC_AWS\DrabeNex.DccService\Views\Infrastructure\UserIndex.cshtml"
WriteAttributeValue("", 7023, e.ID, 7023, 10, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral("></td>\r\n                        <td>");
#nullable restore
#line 160 "D:\_Code\DCC_AWS\DrabeNex.DccService\Views\Infrastructure\UserIndex.cshtml"
                       Write(e.JobNumber);

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\r\n                        <td>");
#nullable restore
#line 161 "D:\_Code\DCC_AWS\DrabeNex.DccService\Views\Infrastructure\UserIndex.cshtml"
                       Write(e.LoginName);

#line default
#line hidden
#nullable disable
            WriteLiteral(" </td>\r\n                        <td>\r\n");
#nullable restore
#line 163 "D:\_Code\DCC_AWS\DrabeNex.DccService\Views\Infrastructure\UserIndex.cshtml"
                              switch (@e.LoginType) {
                                case 0:

#line default
#line hidden
#nullable disable
            WriteLiteral("                                    <label class=\"label label-info\">员工用户</label>\r\n");
#nullable restore
#line 166 "D:\_Code\DCC_AWS\DrabeNex.DccService\Views\Infrastructure\UserIndex.cshtml"
                                    break;

                                case 1:

#line default
#line hidden
#nullable disable
            WriteLiteral("                                    <label class=\"label label-info\">管理员</label>\r\n");
#nullable restore
#line 169 "D:\_Code\DCC_AWS\DrabeNex.DccService\Views\Infrastructure\UserIndex.cshtml"
                                    break;

                                case 99:

#line default
#line hidden
#nullable disable
            WriteLiteral("                                    <label class=\"label label-info\">超级管理员</label>\r\n");
#nullable restore
#line 172 "D:\_Code\DCC_AWS\DrabeNex.DccService\Views\Infrastructure\UserIndex.cshtml"
                                    break;

                                default:

#line default
#line hidden
#nullable disable
            WriteLiteral("                                    <label class=\"label label-warning\">-</label>\r\n");
#nullable restore
#line 175 "D:\_Code\DCC_AWS\DrabeNex.DccService\Views\Infrastructure\UserIndex.cshtml"
                                    break;
                            }

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n                        </td>\r\n                        <td>");
#nullable restore
#line 178 "D:\_Code\DCC_AWS\DrabeNex.DccService\Views\Infrastructure\UserIndex.cshtml"
                       Write(e.DisplayName);

#line default
#line hidden
#nullable disable
            WriteLiteral(" <");
#nullable restore
#line 178 "D:\_Code\DCC_AWS\DrabeNex.DccService\Views\Infrastructure\UserIndex.cshtml"
                                        Write(e.Sex == "男" ? "先生" : "女士");

#line default
#line hidden
#nullable disable
            WriteLiteral("></td>\r\n           \r\n                        <td>");
#nullable restore
#line 180 "D:\_Code\DCC_AWS\DrabeNex.DccService\Views\Infrastructure\UserIndex.cshtml"
                       Write(e.HandleTel);

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\r\n                      \r\n               \r\n                        <td>\r\n");
#nullable restore
#line 184 "D:\_Code\DCC_AWS\DrabeNex.DccService\Views\Infrastructure\UserIndex.cshtml"
                             if (e.Status == 1) {

#line default
#line hidden
#nullable disable
            WriteLiteral("                                    <label class=\"label label-info\">使用中</label>\r\n");
#nullable restore
#line 186 "D:\_Code\DCC_AWS\DrabeNex.DccService\Views\Infrastructure\UserIndex.cshtml"
                            } else {

#line default
#line hidden
#nullable disable
            WriteLiteral("                                    <label class=\"label label-warning\">已禁用</label>\r\n");
#nullable restore
#line 188 "D:\_Code\DCC_AWS\DrabeNex.DccService\Views\Infrastructure\UserIndex.cshtml"
                            }

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n                        </td>\r\n                     \r\n                        <td>\r\n                            <a");
            BeginWriteAttribute("href", " href=\"", 8788, "\"", 8856, 1);
#nullable restore
#line 192 "D:\_Code\DCC_AWS\DrabeNex.DccService\Views\Infrastructure\UserIndex.cshtml"
WriteAttributeValue("", 8795, Url.Action("UserInfo", "Infrastructure", new { id = e.ID }), 8795, 61, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" class=\"active\"><i class=\"fa fa-edit\"></i></a>\r\n");
#nullable restore
#line 193 "D:\_Code\DCC_AWS\DrabeNex.DccService\Views\Infrastructure\UserIndex.cshtml"
                             if (e.LoginType != 1) {

#line default
#line hidden
#nullable disable
            WriteLiteral("                                ");
            WriteLiteral("|\r\n                                <a href=\"javascript:;\" func=\"btnResetPwd\" data-id=\"");
#nullable restore
#line 195 "D:\_Code\DCC_AWS\DrabeNex.DccService\Views\Infrastructure\UserIndex.cshtml"
                                                                             Write(e.ID);

#line default
#line hidden
#nullable disable
            WriteLiteral("\" class=\"active\"><i class=\"fa fa-tint\"></i></a>\r\n");
#nullable restore
#line 196 "D:\_Code\DCC_AWS\DrabeNex.DccService\Views\Infrastructure\UserIndex.cshtml"
                            }

#line default
#line hidden
#nullable disable
            WriteLiteral("                            |\r\n");
#nullable restore
#line 198 "D:\_Code\DCC_AWS\DrabeNex.DccService\Views\Infrastructure\UserIndex.cshtml"
                             if (e.Status == 1) {

#line default
#line hidden
#nullable disable
            WriteLiteral("                                    <a href=\"javascript:;\" func=\"btnStatus\" data-id=\"");
#nullable restore
#line 199 "D:\_Code\DCC_AWS\DrabeNex.DccService\Views\Infrastructure\UserIndex.cshtml"
                                                                                      Write(e.ID);

#line default
#line hidden
#nullable disable
            WriteLiteral("\" data-status=\"2\" class=\"active\"><i class=\"fa fa-unlock\"></i> </a>\r\n");
#nullable restore
#line 200 "D:\_Code\DCC_AWS\DrabeNex.DccService\Views\Infrastructure\UserIndex.cshtml"
                            } else {

#line default
#line hidden
#nullable disable
            WriteLiteral("                                    <a href=\"javascript:;\" func=\"btnStatus\" data-id=\"");
#nullable restore
#line 201 "D:\_Code\DCC_AWS\DrabeNex.DccService\Views\Infrastructure\UserIndex.cshtml"
                                                                                      Write(e.ID);

#line default
#line hidden
#nullable disable
            WriteLiteral("\" data-status=\"1\" class=\"active\"><i class=\"fa fa-lock\"></i> </a>\r\n");
#nullable restore
#line 202 "D:\_Code\DCC_AWS\DrabeNex.DccService\Views\Infrastructure\UserIndex.cshtml"
                            }

#line default
#line hidden
#nullable disable
            WriteLiteral("                        </td>\r\n                        <td>\r\n\r\n");
#nullable restore
#line 206 "D:\_Code\DCC_AWS\DrabeNex.DccService\Views\Infrastructure\UserIndex.cshtml"
                             if (e.LoginType != 1) {

#line default
#line hidden
#nullable disable
            WriteLiteral("                                <a href=\"javascript:;\" func=\"btnDel\" data-id=\"");
#nullable restore
#line 207 "D:\_Code\DCC_AWS\DrabeNex.DccService\Views\Infrastructure\UserIndex.cshtml"
                                                                        Write(e.ID);

#line default
#line hidden
#nullable disable
            WriteLiteral("\" class=\"active\"><i class=\"fa fa-trash\"></i></a>\r\n");
#nullable restore
#line 208 "D:\_Code\DCC_AWS\DrabeNex.DccService\Views\Infrastructure\UserIndex.cshtml"
                            }

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n\r\n                        </td>\r\n                    </tr>\r\n");
#nullable restore
#line 212 "D:\_Code\DCC_AWS\DrabeNex.DccService\Views\Infrastructure\UserIndex.cshtml"
                }

#line default
#line hidden
#nullable disable
            WriteLiteral("            </tbody>\r\n        </table>\r\n    </div>\r\n\r\n    <footer class=\"panel-footer\">\r\n        <div class=\"row\">\r\n            <div class=\"col-lg-4\">\r\n                <small class=\"text-muted inline m-t-small m-b-small\">共");
#nullable restore
#line 220 "D:\_Code\DCC_AWS\DrabeNex.DccService\Views\Infrastructure\UserIndex.cshtml"
                                                               Write(Model.Pager.Total);

#line default
#line hidden
#nullable disable
            WriteLiteral("条记录，当前");
#nullable restore
#line 220 "D:\_Code\DCC_AWS\DrabeNex.DccService\Views\Infrastructure\UserIndex.cshtml"
                                                                                       Write(global::System.Math.Min(Model.Pager.PageSize * (Model.Pager.PageIndex - 1) + 1, Model.Pager.Total));

#line default
#line hidden
#nullable disable
            WriteLiteral(" - ");
#nullable restore
#line 220 "D:\_Code\DCC_AWS\DrabeNex.DccService\Views\Infrastructure\UserIndex.cshtml"
                                                                                                                                                     Write(global::System.Math.Min(Model.Pager.PageSize * Model.Pager.PageIndex, Model.Pager.Total));

#line default
#line hidden
#nullable disable
            WriteLiteral("</small>\r\n            </div>\r\n            <div class=\"col-lg-8 text-right\">\r\n                ");
#nullable restore
#line 223 "D:\_Code\DCC_AWS\DrabeNex.DccService\Views\Infrastructure\UserIndex.cshtml"
           Write(await Html.PartialAsync("_Pager", Model.Pager));

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n            </div>\r\n        </div>\r\n    </footer>\r\n</section>\r\n\r\n\r\n<!--添加角色选择器-->\r\n<div id=\"roleSelector\">\r\n\r\n</div>\r\n");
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
        public global::Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<DrabeNex.DccService.Models.Infrastructure.UserIndexModel> Html { get; private set; }
    }
}
#pragma warning restore 1591
