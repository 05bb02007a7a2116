/*
 * Renders the admin list page for configured large-model endpoints: a GET search form, a table of
 * the current page of results, a footer with record counts and pager, and a script section that
 * drives the row and bulk actions. ExecuteAsync writes everything in one pass, in page order, from
 * Model (Menus, Results, Pager) and ViewBag (kw, status). The search form goes through the form
 * tag helper, so its body is buffered inside a tag-helper scope and written out once the helpers
 * have run. Status values 1 to 4 (editing, review, online, offline) decide both the label and the
 * action links of each row. Every action link only carries an id and a target status; the browser
 * script posts these to controller actions and then reloads or redirects to Index.
 */
#pragma warning disable 1591

namespace AspNetCoreGeneratedDocument
{
    #line 2 "/root/project/DCCService/xWeb/Views/AI/Index.cshtml"
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.Razor;
    using Microsoft.AspNetCore.Mvc.Rendering;

    #line default
    #line hidden
    using System.Linq;
    using DrabeNex.DccService.Framework.AI.AIProvider.DBAccess.Entities;
    using DrabeNex.DccService.Framework.Core.DBAccess.Entities;

    #line default
    #line hidden
    #nullable restore
    /// <summary>
    /// Registers the view under its application-relative path, which is the key MVC uses to find
    /// this class when a controller returns the Index view of the AI area folder.
    /// </summary>
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("Identifier", "/Views/AI/Index.cshtml")]
    [global::System.Runtime.CompilerServices.CreateNewOnMetadataUpdateAttribute]
    internal sealed class Views_AI_Index : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<DrabeNex.DccService.Models.AI.DBConfigIndexModel>
    #nullable disable
    {
        /// <summary>
        /// Static attribute objects are built once and shared by every render; the form gets id
        /// frmSearch, which the clear button's resetForm call looks up by selector.
        /// </summary>
        private static readonly global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_0 = new global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("id", new global::Microsoft.AspNetCore.Html.HtmlString("frmSearch"), global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_1 = new global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("class", new global::Microsoft.AspNetCore.Html.HtmlString("form-inline"), global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        /// <summary>
        /// The method value is both added as an attribute and copied into FormTagHelper.Method, so
        /// the helper knows the form submits with GET and the filters land in the query string.
        /// </summary>
        private static readonly global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_2 = new global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("method", "get", global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        /// <summary>
        /// URL-encoded is the body encoding a plain GET form uses, so the search fields arrive as
        /// ordinary name=value pairs.
        /// </summary>
        private static readonly global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_3 = new global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("enctype", new global::Microsoft.AspNetCore.Html.HtmlString("application/x-www-form-urlencoded"), global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        /// <summary>
        /// Holds the execution context of the tag-helper element currently open; it is reassigned
        /// by Begin and restored by End, so it is only valid between those two calls.
        /// </summary>
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperExecutionContext __tagHelperExecutionContext;
        /// <summary>
        /// One runner per page instance runs every helper attached to the current context in order.
        /// </summary>
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperRunner __tagHelperRunner = new global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperRunner();
        private string __tagHelperStringValueBuffer;
        /// <summary>
        /// Created lazily on first use because it needs the page's own writing-scope callbacks,
        /// which exist only once the instance is built.
        /// </summary>
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperScopeManager __backed__tagHelperScopeManager = null;
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperScopeManager __tagHelperScopeManager
        {
            get
            {
                // Every later access reuses the same manager, so nested Begin/End calls share one
                // scope stack.
                if (__backed__tagHelperScopeManager == null)
                {
                    __backed__tagHelperScopeManager = new global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperScopeManager(StartTagHelperWritingScope, EndTagHelperWritingScope);
                }
                return __backed__tagHelperScopeManager;
            }
        }
        /// <summary>
        /// Holds the form helper instance for the single form; a new one is created each render.
        /// </summary>
        private global::Microsoft.AspNetCore.Mvc.TagHelpers.FormTagHelper __Microsoft_AspNetCore_Mvc_TagHelpers_FormTagHelper;
        private global::Microsoft.AspNetCore.Mvc.TagHelpers.RenderAtEndOfFormTagHelper __Microsoft_AspNetCore_Mvc_TagHelpers_RenderAtEndOfFormTagHelper;
        #pragma warning disable 1998
        /// <summary>
        /// Writes the page in document order; sections are only registered here and their bodies
        /// run later when the layout renders them, while the form body runs only when the
        /// tag-helper output asks for its content.
        /// </summary>
        public override async global::System.Threading.Tasks.Task ExecuteAsync()
        {
            #nullable restore
#line 5 "/root/project/DCCService/xWeb/Views/AI/Index.cshtml"
            // Takes the first menu named datamenus, or null when no menu has that name;
            // FirstOrDefault throws if Model.Menus itself is null.
            Sys_Menu menu = Model.Menus.FirstOrDefault(w => w.MenuName == "datamenus");

#line default
#line hidden
#nullable disable
            #nullable restore
#line 7 "/root/project/DCCService/xWeb/Views/AI/Index.cshtml"
   // The title is read by the layout, which must be set before rendering ends for the layout to
   // wrap this page.
   ViewBag.Title = "大模型接口";
    // Selecting the simple layout here means the HeadContent and javascript sections below must be
    // rendered by that layout, or MVC reports them as unrendered sections.
    Layout = "~/Views/Shared/_SimpleLayout.cshtml";

#line default
#line hidden
#nullable disable
            // Empty style block, kept so the layout's head section has content from this page.
            DefineSection("HeadContent", async() => {
                WriteLiteral("\r\n    <style type=\"text/css\">\r\n     \r\n    </style>\r\n");
            }
            );
            WriteLiteral("\r\n");
            // The whole client script is emitted as one section, pieced together from literal
            // chunks and URLs produced by Url.Action, so the action routes resolve on the server
            // and stay in step with routing.
            DefineSection("javascript", async() => {
                // The copy handler binds to any element marked func=btnCopy and reports success or
                // failure through a dialog; the checkbox helper links every row checkbox named id
                // with the select-all box in the header.
                WriteLiteral(@"
<script src=""/Assets/lib/plugins/clipboard.min.js""></script>
<script type=""text/javascript"">
    $(function () {

        var clipboard = new Clipboard('[func=btnCopy]');

        clipboard.on('success', function (e) {
            iDialog.alert(""复制成功"");
        });

        clipboard.on('error', function (e) {
            iDialog.alert(""复制失败"");
        });
 
        //全选反选
        var seltor = selector($('input[type=checkbox][name=id]'));
        seltor.eventWith($('#selectAll'));

                    //批量删除
            $('[func=btnBatchDelete]').click(function () {
                var cks = $('input[type=checkbox][name=id]:checked');
                var ids = """";
                if (cks.length > 0) {

                    cks.each(function (index, cur) {
                        if (ids != """") {
                            ids += "",""
                        }
                        ids += $(cur).val();
                    });
                } else {
                    iDialo");
                // The bulk delete builds a comma-separated id list from checked rows, e.g. rows 5
                // and 9 checked give "5,9"; with none checked it alerts and returns false, which
                // also stops the link's default action, and after confirmation it posts id plus
                // del 2.
                WriteLiteral("g.alert(\"请选择要删除的数据\");\r\n                    return false;\r\n                }\r\n\r\n                var ele = $(this);\r\n                iDialog.confirm({ message: \'确认要删除选中的数据吗？\' }).on(function (ok) {\r\n                    if (ok) {\r\n                        richAjax({ id: ids, del:2 }, \'");
#nullable restore
#line 52 "/root/project/DCCService/xWeb/Views/AI/Index.cshtml"
                                                 // The delete target URL is computed on the server so
                                                 // the script always posts to the current route of
                                                 // _DBConfiglogicDel.
                                                 Write(Url.Action("_DBConfiglogicDel"));

#line default
#line hidden
#nullable disable
                WriteLiteral("\', true, true, true)\r\n                            .Do(ele, \"");
#nullable restore
#line 53 "/root/project/DCCService/xWeb/Views/AI/Index.cshtml"
                                   // Index is passed to Do after the post, so the list is shown
                                   // again from the index route once the call returns.
                                   Write(Url.Action("Index"));

#line default
#line hidden
#nullable disable
                // The single-row status handler reads data-id and data-status from the clicked
                // link; a missing or empty id skips the post, and status is sent as an integer
                // through parseInt, e.g. "3" becomes 3.
                WriteLiteral("\");\r\n                    }\r\n                });\r\n            });\r\n\r\n             //机票设置状态变更\r\n            $(\"[func=btnStatus]\").on(\'click\', function () {\r\n\r\n                var id = $(this).data(\"id\");\r\n                var status = $(this).data(\"status\");\r\n                if (id && id !== \"\") {\r\n                    $.post(\'");
#nullable restore
#line 65 "/root/project/DCCService/xWeb/Views/AI/Index.cshtml"
                        // Single-row status changes post to _DBConfigStatus; on a reply with
                        // IsError the Message is shown, otherwise the page reloads so the row
                        // shows its new label and links.
                        Write(Url.Action("_DBConfigStatus"));

#line default
#line hidden
#nullable disable
                // The bulk disable builds the same comma-separated id list as bulk delete and
                // alerts when nothing is checked.
                WriteLiteral("\', { id: id, status: parseInt(status) }, function (data) {\r\n                        if (data) {\r\n                            if (data.IsError) {\r\n                                iDialog.alert(data.Message);\r\n                            }\r\n                            else {\r\n                                window.location.reload();\r\n\r\n                            }\r\n                        }\r\n                    });\r\n                }\r\n            });\r\n\r\n             //批量禁用\r\n            $(\'[func=btnBatchStatus]\').click(function () {\r\n                var cks = $(\'input[type=checkbox][name=id]:checked\');\r\n                var ids = \"\";\r\n                if (cks.length > 0) {\r\n\r\n                    cks.each(function (index, cur) {\r\n                        if (ids != \"\") {\r\n                            ids += \",\"\r\n                        }\r\n                        ids += $(cur).val();\r\n                    });\r\n                } else {\r\n                    iDialog.alert(\"请选择要禁用的数据\");\r\n                    return false;\r");
                // After confirmation the whole list is sent with status 4, the offline value used
                // in the table, so bulk disable moves every checked row offline in one request.
                WriteLiteral("\n                }\r\n\r\n                var ele = $(this);\r\n                iDialog.confirm({ message: \'确认要禁用选中的数据吗？\' }).on(function (ok) {\r\n                    if (ok) {\r\n                        richAjax({ id: ids, status: 4 }, \'");
#nullable restore
#line 103 "/root/project/DCCService/xWeb/Views/AI/Index.cshtml"
                                                   Write(Url.Action("_DBConfigStatus"));

#line default
#line hidden
#nullable disable
                WriteLiteral("\', true, true, true)\r\n                            .Do(ele, \"");
#nullable restore
#line 104 "/root/project/DCCService/xWeb/Views/AI/Index.cshtml"
                                   Write(Url.Action("Index"));

#line default
#line hidden
#nullable disable
                // The run button posts only the row id to _Query after a confirm, then hands Index
                // to Do the same way the bulk actions do.
                WriteLiteral("\");\r\n                    }\r\n                });\r\n        });\r\n\r\n\r\n            //zhixing\r\n            $(\'[func=btnQuery]\').click(function () {\r\n                var id = $(this).data(\"id\");\r\n                var ele = $(this);\r\n                iDialog.confirm({ message: \'确认？\' }).on(function (ok) {\r\n                    if (ok) {\r\n                        richAjax({ id: id}, \'");
#nullable restore
#line 133 "/root/project/DCCService/xWeb/Views/AI/Index.cshtml"
                                          Write(Url.Action("_Query"));

#line default
#line hidden
#nullable disable
                WriteLiteral("\', true, true, true)\r\n                            .Do(ele, \"");
#nullable restore
#line 134 "/root/project/DCCService/xWeb/Views/AI/Index.cshtml"
                                   Write(Url.Action("Index"));

#line default
#line hidden
#nullable disable
                WriteLiteral("\");\r\n                    }\r\n                });\r\n            });\r\n    });\r\n</script>\r\n\r\n");
            }
            );
            // Opens the panel and the left column that holds the search form.
            WriteLiteral("<section class=\"panel\">\r\n\r\n            <div class=\"row text-small\">\r\n                <div class=\"col-lg-6\">\r\n                    ");
            // Begin pushes a new scope for the form element; the lambda is its body, which is run
            // only when the output content is requested below, not at this point.
            __tagHelperExecutionContext = __tagHelperScopeManager.Begin("form", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.StartTagAndEndTag, "d34b61c09a51ad96ec82e682470ff793e9825ecbd6fd940eb05366b67d90312c11702", async() => {
                // pageIndex is always 1, so every new search or filter change restarts at the
                // first page instead of keeping the current one.
                WriteLiteral("\r\n                        <input type=\"hidden\" id=\"pageIndex\" name=\"pageIndex\" value=\"1\" />\r\n                        <input type=\"hidden\" id=\"pageSize\" name=\"pageSize\"");
                BeginWriteAttribute("value", " value=\"", 4422, "\"", 4451, 1);
#nullable restore
#line 156 "/root/project/DCCService/xWeb/Views/AI/Index.cshtml"
// pageSize carries the current Pager.PageSize, so a search keeps the page size the user already
// had.
WriteAttributeValue("", 4430, Model.Pager.PageSize, 4430, 21, false);

#line default
#line hidden
#nullable disable
                EndWriteAttribute();
                WriteLiteral(" />\r\n\r\n                        <div class=\"search_container\" style=\"display:inline-block;\">\r\n                            <i class=\"fa fa-search\"></i>\r\n                            <input type=\"text\" id=\"kw\" name=\"kw\"");
                BeginWriteAttribute("value", " value=\"", 4667, "\"", 4686, 1);
#nullable restore
#line 159 "/root/project/DCCService/xWeb/Views/AI/Index.cshtml"
// The keyword box is refilled from ViewBag.kw so the last search term stays visible after the GET
// round trip.
WriteAttributeValue("", 4675, ViewBag.kw, 4675, 11, false);

#line default
#line hidden
#nullable disable
                EndWriteAttribute();
                WriteLiteral(" class=\"form-control input-small\" placeholder=\"设置名称\" />\r\n                        </div>\r\n                        <select id=\"status\" name=\"status\" class=\"form-control input-small\" style=\"width:auto\">\r\n                            <");
                WriteLiteral("option");
                // The all-statuses option has an empty value, so choosing it submits status with
                // no value.
                BeginWriteAttribute("value", " value=\"", 4924, "\"", 4932, 0);
                EndWriteAttribute();
                WriteLiteral(">所有状态</");
                WriteLiteral("option>\r\n                            <");
                WriteLiteral("option value=\"1\" ");
#nullable restore
#line 161 "/root/project/DCCService/xWeb/Views/AI/Index.cshtml"
                                                 // Each option is marked selected only when
                                                 // ViewBag.status equals its number; when status is
                                                 // null or absent none match and the browser falls
                                                 // back to the first, empty option.
                                                 Write((ViewBag.status == 1) ? "selected=\"selected\"" : "");

#line default
#line hidden
#nullable disable
                WriteLiteral(">编辑</");
                WriteLiteral("option>\r\n                            <");
                WriteLiteral("option value=\"2\" ");
#nullable restore
#line 162 "/root/project/DCCService/xWeb/Views/AI/Index.cshtml"
                                                 Write((ViewBag.status == 2) ? "selected=\"selected\"" : "");

#line default
#line hidden
#nullable disable
                WriteLiteral(">审核中</");
                WriteLiteral("option>\r\n                            <");
                WriteLiteral("option value=\"3\" ");
#nullable restore
#line 163 "/root/project/DCCService/xWeb/Views/AI/Index.cshtml"
                                                 Write((ViewBag.status == 3) ? "selected=\"selected\"" : "");

#line default
#line hidden
#nullable disable
                WriteLiteral(">在线</");
                WriteLiteral("option>\r\n                            <");
                WriteLiteral("option value=\"4\" ");
#nullable restore
#line 164 "/root/project/DCCService/xWeb/Views/AI/Index.cshtml"
                                                 Write((ViewBag.status == 4) ? "selected=\"selected\"" : "");

#line default
#line hidden
#nullable disable
                WriteLiteral(">下线</");
                // The clear button resets the form through resetForm without submitting, so the
                // filters apply only on the next search.
                WriteLiteral("option>\r\n                        </select>\r\n                        <button class=\"btn btn-small btn-white  btn-mini\" type=\"submit\"><i class=\"fa fa-search\"></i>&nbsp;&nbsp;搜索</button>\r\n                        <button class=\"btn btn-small btn-white\" type=\"button\" onclick=\" resetForm($(\'#frmSearch\'));\"><i class=\"fa fa-refresh\"></i>&nbsp;&nbsp;清空</button>\r\n                    ");
            }
            );
            // Helpers must be created and attached to the context before RunAsync, otherwise they
            // would not take part in producing the form tag.
            __Microsoft_AspNetCore_Mvc_TagHelpers_FormTagHelper = CreateTagHelper<global::Microsoft.AspNetCore.Mvc.TagHelpers.FormTagHelper>();
            __tagHelperExecutionContext.Add(__Microsoft_AspNetCore_Mvc_TagHelpers_FormTagHelper);
            // This helper lets content queued for the end of a form be written just before the
            // closing tag.
            __Microsoft_AspNetCore_Mvc_TagHelpers_RenderAtEndOfFormTagHelper = CreateTagHelper<global::Microsoft.AspNetCore.Mvc.TagHelpers.RenderAtEndOfFormTagHelper>();
            __tagHelperExecutionContext.Add(__Microsoft_AspNetCore_Mvc_TagHelpers_RenderAtEndOfFormTagHelper);
            __tagHelperExecutionContext.AddHtmlAttribute(__tagHelperAttribute_0);
            __tagHelperExecutionContext.AddHtmlAttribute(__tagHelperAttribute_1);
            __Microsoft_AspNetCore_Mvc_TagHelpers_FormTagHelper.Method = (string)__tagHelperAttribute_2.Value;
            __tagHelperExecutionContext.AddTagHelperAttribute(__tagHelperAttribute_2);
            __tagHelperExecutionContext.AddHtmlAttribute(__tagHelperAttribute_3);
            // Runs every attached helper in order against the context, producing the final form
            // start tag, attributes and extra content.
            await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
            // Only when no helper replaced the content is the buffered body executed and used, so
            // the body is never rendered twice.
            if (!__tagHelperExecutionContext.Output.IsContentModified)
            {
                await __tagHelperExecutionContext.SetOutputContentAsync();
            }
            // The form, with its body, is written only after all helpers have run.
            Write(__tagHelperExecutionContext.Output);
            // End pops the form scope and returns the outer context, so nesting stays balanced for
            // any later tag helpers.
            __tagHelperExecutionContext = __tagHelperScopeManager.End();
            WriteLiteral(@"
                </div>
                <div class=""col-lg-6 text-right"">
                <a class=""btn btn-white btn-small""");
            // The new-model link points to DBConfigInfo with no id, the same action rows use for
            // editing with an id.
            BeginWriteAttribute("href", " href=\"", 5912, "\"", 5946, 1);
#nullable restore
#line 175 "/root/project/DCCService/xWeb/Views/AI/Index.cshtml"
WriteAttributeValue("", 5919, Url.Action("DBConfigInfo"), 5919, 27, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            // Bulk buttons are plain links tagged with func attributes that the script section
            // binds to, and the select-all box has the id the checkbox helper links to.
            WriteLiteral("><i class=\"fa fa-plus\"></i>&nbsp;&nbsp;新模型</a>\r\n                    <a href=\"javascript:;\" func=\"btnBatchDelete\" class=\"btn btn-small btn-white\"><i class=\"fa fa-trash\"></i>&nbsp;&nbsp;批量删除</a>\r\n                    <a href=\"javascript:;\" func=\"btnBatchStatus\" class=\"btn btn-small btn-white\"><i class=\"fa fa-ban\"></i>&nbsp;&nbsp;批量禁用</a>\r\n                </div>    \r\n            </div>\r\n            <div class=\"pull-out m-t-small tableContainer\">\r\n\r\n                <table class=\"table table-striped b-t text-small table-hover\" style=\"margin-bottom:0\">\r\n\r\n                    <thead>\r\n                        <tr>\r\n                            <th width=\"60\"><input id=\"selectAll\" type=\"checkbox\"></th>\r\n                            <th width=\"160\">\r\n                                名称\r\n                            </th>\r\n\r\n                            <th>\r\n                                模型地址\r\n                            </th>\r\n                            <th width=\"80\">状态</th>\r\n\r\n                            <th width=\"160");
            WriteLiteral("\">操作</th>\r\n                            <th width=\"50\"></th>\r\n                        </tr>\r\n                    </thead>\r\n\r\n                    <tbody id=\"listPanel\">\r\n");
#nullable restore
#line 191 "/root/project/DCCService/xWeb/Views/AI/Index.cshtml"
                         // Renders one table row per result on the current page; an empty Results
                         // gives an empty table body with the header and footer intact.
                         foreach (var item in Model.Results)
                        {

#line default
#line hidden
#nullable disable
            WriteLiteral("                        <tr>\r\n\r\n                            <td><input type=\"checkbox\" name=\"id\"");
            BeginWriteAttribute("value", " value=\"", 7322, "\"", 7343, 1);
#nullable restore
#line 194 "/root/project/DCCService/xWeb/Views/AI/Index.cshtml"
// Each checkbox carries the entity ID as its value, which is what the bulk delete and bulk disable
// scripts collect.
WriteAttributeValue("", 7330, item.Entity.ID, 7330, 13, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral("></td>\r\n                            <td>");
#nullable restore
#line 195 "/root/project/DCCService/xWeb/Views/AI/Index.cshtml"
                           // Name and Api go through Write, so they are HTML-encoded before they
                           // reach the page.
                           Write(item.Entity.Name);

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\r\n                            <td>");
#nullable restore
#line 196 "/root/project/DCCService/xWeb/Views/AI/Index.cshtml"
                           Write(item.Entity.Api);

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\r\n                            <td>\r\n");
#nullable restore
#line 198 "/root/project/DCCService/xWeb/Views/AI/Index.cshtml"
                                 // Maps the status code to a label: 1 editing, 2 review, 3 online,
                                 // 4 offline, and any other value shows a dash.
                                 switch (item.Entity.Status)
                                {
                                    case 1:

#line default
#line hidden
#nullable disable
            WriteLiteral("                                        ");
            WriteLiteral("编辑\r\n");
#nullable restore
#line 201 "/root/project/DCCService/xWeb/Views/AI/Index.cshtml"
                                        break;

#line default
#line hidden
#nullable disable
#nullable restore
#line 202 "/root/project/DCCService/xWeb/Views/AI/Index.cshtml"
                                    case 2:

#line default
#line hidden
#nullable disable
            WriteLiteral("                                        ");
            WriteLiteral("审核中\r\n");
#nullable restore
#line 204 "/root/project/DCCService/xWeb/Views/AI/Index.cshtml"
                                        break;

#line default
#line hidden
#nullable disable
#nullable restore
#line 205 "/root/project/DCCService/xWeb/Views/AI/Index.cshtml"
                                    case 3:

#line default
#line hidden
#nullable disable
            WriteLiteral("                                        ");
            WriteLiteral("在线\r\n");
#nullable restore
#line 207 "/root/project/DCCService/xWeb/Views/AI/Index.cshtml"
                                        break;

#line default
#line hidden
#nullable disable
#nullable restore
#line 208 "/root/project/DCCService/xWeb/Views/AI/Index.cshtml"
                                    case 4:

#line default
#line hidden
#nullable disable
            WriteLiteral("                                        ");
            WriteLiteral("下线\r\n");
#nullable restore
#line 210 "/root/project/DCCService/xWeb/Views/AI/Index.cshtml"
                                        break;

#line default
#line hidden
#nullable disable
#nullable restore
#line 211 "/root/project/DCCService/xWeb/Views/AI/Index.cshtml"
                                    default:

#line default
#line hidden
#nullable disable
            WriteLiteral("                                        ");
            WriteLiteral("-\r\n");
#nullable restore
#line 213 "/root/project/DCCService/xWeb/Views/AI/Index.cshtml"
                                        break;
                                }

#line default
#line hidden
#nullable disable
            WriteLiteral("                            </td>\r\n                            <td>\r\n");
#nullable restore
#line 216 "/root/project/DCCService/xWeb/Views/AI/Index.cshtml"
                                 // Chooses the row actions from the same status code, so each
                                 // link's data-status is the state the row moves to when clicked.
                                 switch (item.Entity.Status)
                                {
                                    // Editing rows get an edit link and a send link that moves
                                    // them to status 2.
                                    case 1:

#line default
#line hidden
#nullable disable
            WriteLiteral("                                        <a");
            BeginWriteAttribute("href", " href=\"", 8570, "\"", 8627, 1);
#nullable restore
#line 218 "/root/project/DCCService/xWeb/Views/AI/Index.cshtml"
WriteAttributeValue("", 8577, Url.Action("DBConfigInfo", new { id = item.Entity.ID }), 8577, 50, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral("><i class=\"fa fa-edit\"></i></a>\r\n                                    ");
            // data-id receives the encoded entity ID, which the status handler reads back through
            // jQuery data.
            WriteLiteral(" |\r\n                                        <a href=\"javascript:;\" func=\"btnStatus\" data-status=\"2\" data-id=\"");
#nullable restore
#line 222 "/root/project/DCCService/xWeb/Views/AI/Index.cshtml"
                                                                                            Write(item.Entity.ID);

#line default
#line hidden
#nullable disable
            WriteLiteral("\"><i class=\"fa fa fa-send\"></i> </a>\r\n");
#nullable restore
#line 223 "/root/project/DCCService/xWeb/Views/AI/Index.cshtml"
                                        break;
                                    // Rows in review can go up to status 3 (online) or back to
                                    // status 1 (editing).
                                    case 2:

#line default
#line hidden
#nullable disable
            WriteLiteral("                                        <a href=\"javascript:;\" func=\"btnStatus\" data-status=\"3\" data-id=\"");
#nullable restore
#line 225 "/root/project/DCCService/xWeb/Views/AI/Index.cshtml"
                                                                                            Write(item.Entity.ID);

#line default
#line hidden
#nullable disable
            WriteLiteral("\"><i class=\"fa fa-arrow-circle-up\"></i></a>\r\n                                    ");
            WriteLiteral(" |\r\n                                        <a href=\"javascript:;\" func=\"btnStatus\" data-status=\"1\" data-id=\"");
#nullable restore
#line 227 "/root/project/DCCService/xWeb/Views/AI/Index.cshtml"
                                                                                            Write(item.Entity.ID);

#line default
#line hidden
#nullable disable
            WriteLiteral("\"><i class=\"fa fa-reply\"></i></a>\r\n");
#nullable restore
#line 228 "/root/project/DCCService/xWeb/Views/AI/Index.cshtml"
                                        break;
                                    // Online rows get the run button instead of a status link,
                                    // plus a down link that moves them to status 4.
                                    case 3:

#line default
#line hidden
#nullable disable
            WriteLiteral("                                        <a href=\"javascript:;\" func=\"btnQuery\" data-id=\"");
#nullable restore
#line 230 "/root/project/DCCService/xWeb/Views/AI/Index.cshtml"
                                                            Write(item.Entity.ID);

#line default
#line hidden
#nullable disable
            WriteLiteral("\"><i class=\"fa fa-window-maximize\"></i></a>\r\n                                    ");
            WriteLiteral(" |\r\n                                        <a href=\"javascript:;\" func=\"btnStatus\" data-status=\"4\" data-id=\"");
#nullable restore
#line 232 "/root/project/DCCService/xWeb/Views/AI/Index.cshtml"
                                                                                            Write(item.Entity.ID);

#line default
#line hidden
#nullable disable
            WriteLiteral("\"><i class=\"fa fa-arrow-circle-down\"></i></a>\r\n");
#nullable restore
#line 233 "/root/project/DCCService/xWeb/Views/AI/Index.cshtml"
                                        break;
                                    // Offline rows offer the same pair as review rows: back online
                                    // with 3 or back to editing with 1.
                                    case 4:

#line default
#line hidden
#nullable disable
            WriteLiteral("                                        <a href=\"javascript:;\" func=\"btnStatus\" data-status=\"3\" data-id=\"");
#nullable restore
#line 235 "/root/project/DCCService/xWeb/Views/AI/Index.cshtml"
                                                                                            Write(item.Entity.ID);

#line default
#line hidden
#nullable disable
            WriteLiteral("\"><i class=\"fa fa-arrow-circle-up\"></i></a>\r\n                                    ");
            WriteLiteral(" |\r\n                                        <a href=\"javascript:;\" func=\"btnStatus\" data-status=\"1\" data-id=\"");
#nullable restore
#line 237 "/root/project/DCCService/xWeb/Views/AI/Index.cshtml"
                                                                                            Write(item.Entity.ID);

#line default
#line hidden
#nullable disable
            WriteLiteral("\"><i class=\"fa fa-reply\"></i></a>\r\n");
#nullable restore
#line 238 "/root/project/DCCService/xWeb/Views/AI/Index.cshtml"
                                        break;
                                    // Any unknown status gets the editing actions, so such a row
                                    // can still be opened and sent to review.
                                    default:

#line default
#line hidden
#nullable disable
            WriteLiteral("                                        <a");
            BeginWriteAttribute("href", " href=\"", 10343, "\"", 10400, 1);
#nullable restore
#line 240 "/root/project/DCCService/xWeb/Views/AI/Index.cshtml"
WriteAttributeValue("", 10350, Url.Action("DBConfigInfo", new { id = item.Entity.ID }), 10350, 50, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral("><i class=\"fa fa-edit\"></i></a>\r\n                                    ");
            WriteLiteral(" |\r\n                                        <a href=\"javascript:;\" func=\"btnStatus\" data-status=\"2\" data-id=\"");
#nullable restore
#line 242 "/root/project/DCCService/xWeb/Views/AI/Index.cshtml"
                                                                                            Write(item.Entity.ID);

#line default
#line hidden
#nullable disable
            WriteLiteral("\"><i class=\"fa fa fa-send\"></i> </a>\r\n");
#nullable restore
#line 243 "/root/project/DCCService/xWeb/Views/AI/Index.cshtml"
                                        break;
                                }

#line default
#line hidden
#nullable disable
            // Closes the row with an empty trailing cell that fills the unlabelled last header
            // column.
            WriteLiteral("                            </td>\r\n                            <td>\r\n                               \r\n                            </td>\r\n                        </tr>\r\n");
#nullable restore
#line 250 "/root/project/DCCService/xWeb/Views/AI/Index.cshtml"
                        }

#line default
#line hidden
#nullable disable
            // The footer text shows the total count and then the range of the current page.
            WriteLiteral("                    </tbody>\r\n\r\n\r\n\r\n                </table>\r\n\r\n            </div>\r\n            <footer class=\"panel-footer\">\r\n\r\n                <div class=\"row\">\r\n\r\n              \r\n                    <div class=\"col-lg-4\">\r\n\r\n                        <small class=\"text-muted inline m-t-small m-b-small\">共");
#nullable restore
#line 265 "/root/project/DCCService/xWeb/Views/AI/Index.cshtml"
                                                                      Write(Model.Pager.Total);

#line default
#line hidden
#nullable disable
            WriteLiteral("条记录，当前");
#nullable restore
#line 265 "/root/project/DCCService/xWeb/Views/AI/Index.cshtml"
                                                                                             // First record number is PageSize times (PageIndex
                                                                                             // minus 1) plus 1; with PageSize 20 on page 3 that
                                                                                             // is 20 × 2 + 1 = 41.
                                                                                             Write(Model.Pager.PageSize * (Model.Pager.PageIndex - 1) + 1);

#line default
#line hidden
#nullable disable
            WriteLiteral(" - ");
#nullable restore
#line 265 "/root/project/DCCService/xWeb/Views/AI/Index.cshtml"
                                                                                                                                                 // Last record number is PageSize times PageIndex, capped at Total;
                                                                                                                                                 // with PageSize 20 on page 3 that is 60, giving the
                                                                                                                                                 // range 41 - 60 when Total is at least 60.
                                                                                                                                                 Write(global::System.Math.Min(Model.Pager.PageSize * Model.Pager.PageIndex, Model.Pager.Total));

#line default
#line hidden
#nullable disable
            WriteLiteral("</small>\r\n\r\n                    </div>\r\n\r\n                    <div class=\"col-lg-8 text-right\">\r\n\r\n                        ");
#nullable restore
#line 270 "/root/project/DCCService/xWeb/Views/AI/Index.cshtml"
                   // The pager partial receives the same Pager object, so its links use the same
                   // PageIndex, PageSize and Total as the counts shown beside it.
                   Write(await Html.PartialAsync("_Pager", Model.Pager));

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n\r\n                    </div>\r\n\r\n                </div>\r\n            </footer>\r\n        </section>\r\n\r\n");
        }
        #pragma warning restore 1998
        /// <summary>
        /// Injected properties are set by the view activator before ExecuteAsync runs, so they are
        /// never read before they hold a value.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.ViewFeatures.IModelExpressionProvider ModelExpressionProvider { get; private set; }
        /// <summary>
        /// Url builds every action link on the page, both in the HTML and inside the script
        /// section.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IUrlHelper Url { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IViewComponentHelper Component { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IJsonHelper Json { get; private set; }
        /// <summary>
        /// Html is typed to this page's model and is used here to render the _Pager partial.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<DrabeNex.DccService.Models.AI.DBConfigIndexModel> Html { get; private set; }
    }
}
#pragma warning restore 1591
