/*
 * Renders the menu editor for one application. A zTree of its menu entries sits on the left; tabs
 * for the change log, the menu form and the access-settings form sit on the right. The tree's
 * nodes are written into the script from Model.ZTreeNodeJson at render time, so each change saved
 * on the server is followed by a full page reload to show it. Clicking or editing a node loads
 * that entry through _AppGetResInfo into both forms, and the hover add button clears them for a
 * new child. Dragging posts to _AppResMove; removing posts to _AppResDel after a confirm.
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
#line 1 "E:\Svn_Work\V4.0\DrabeNex.DccService\Views\Infrastructure\AppResInfo.cshtml"

#line default
#line hidden
#nullable disable

    /// <summary>
    /// Typed to AppResInfoModel, whose ZTreeNodeJson, AppInfo and BuildActLogQuery feed the script,
    /// the heading and the log pane.
    /// </summary>
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("Identifier", "/Views/Infrastructure/AppResInfo.cshtml")]
    [global::System.Runtime.CompilerServices.CreateNewOnMetadataUpdateAttribute]
    internal sealed class Views_Infrastructure_AppResInfo : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<DrabeNex.DccService.Models.Infrastructure.AppResInfoModel>
    {
        #pragma warning disable 1998
        /// <summary>
        /// Same order as the application page: set title and layout, register HeadContent and
        /// javascript for _SimpleLayout to render, then write the body. The layout must render both
        /// sections or the request fails.
        /// </summary>
        public async override global::System.Threading.Tasks.Task ExecuteAsync()
        {
            WriteLiteral("\r\n");
#nullable restore
#line 3 "E:\Svn_Work\V4.0\DrabeNex.DccService\Views\Infrastructure\AppResInfo.cshtml"
  
    ViewBag.Title = "应用菜单";
    Layout = "~/Views/Shared/_SimpleLayout.cshtml";

#line default
#line hidden
#nullable disable

            // Besides the tree and validator styles, the inline rule resets the height and border
            // of .line elements inside lists on this page.
            DefineSection("HeadContent", async() => {
                WriteLiteral(@"
    <link href=""/Assets/lib/plugins/zTree/css/zTreeStyle/zTreeStyle.css"" rel=""stylesheet"" />
    <link href=""/Assets/lib/plugins/ValidForm/ValidForm.css"" rel=""stylesheet"" />
    <style type=""text/css"">
        ul .line {
            height: auto;
            border: 0;
        }
    </style>
");
            }
            );
            // zTree runs in edit mode with hover buttons and single selection. simpleData makes
            // zTree build the hierarchy itself from a flat node array linked by id and pId. The
            // callbacks named in setting resolve because function declarations are hoisted above
            // this object literal.
            DefineSection("javascript", async() => {
                WriteLiteral(@"
    <script src=""/Assets/lib/plugins/zTree/js/jquery.ztree.all.min.js""></script>
    <script src=""/Assets/lib/plugins/ValidForm/Validform_v5.3.2.js""></script>
    <script type=""text/javascript"">
        var zTree;
        var demoIframe;
        function showRemoveBtn(treeId, treeNode) {
            return !treeNode.isFirstNode;
        }
        var setting = {
            view: {
                addHoverDom: addHoverDom,
                removeHoverDom: removeHoverDom,
                selectedMulti: false
            },
            edit: {
                enable: true,
                removeTitle: ""删除"",
                editNameSelectAll: true,
                showRemoveBtn: showRemoveBtn
            },
            data: {
                simpleData: {
                    enable: true
                }
            },
            callback: {
                beforeDrag: beforeDrag,
                beforeDrop: beforeDrop,
                beforeEditName: beforeEditName,
            ");
                WriteLiteral(@"    beforeRemove: beforeRemove,
                onClick:onClick
            }
        };

        var zNodes = ");
#nullable restore
#line 60 "E:\Svn_Work\V4.0\DrabeNex.DccService\Views\Infrastructure\AppResInfo.cshtml"
                // Html.Raw writes the node JSON unencoded so it parses as a JavaScript array;
                // encoding would turn its quotes into entities and break the script. Each node
                // needs DataId, the entry key every callback sends to the server, and name, used
                // by the delete prompt and the add button.
                Write(Html.Raw(Model.ZTreeNodeJson()));

#line default
#line hidden
#nullable disable
                // On load the tree is built from zNodes and fully expanded. Later code reaches it
                // through getZTreeObj('tree'), which depends on the ul with id tree written in the
                // body.
                WriteLiteral(@";

        $(function () {
            var t = $(""#tree"");
            t = $.fn.zTree.init(t, setting, zNodes);
            var zTree = $.fn.zTree.getZTreeObj(""tree"");
            zTree.expandAll(true);

            //表单提交
            $(""#frmInfo1"").Validform({
                btnSubmit: ""[func=btnSave1]"",
                tiptype:4,
                label: "".label"",
                showAllError: false,
                postonce: true,
                ajaxPost: true,

                beforeSubmit: function (call_data) {
                    var t = $(""#tree"");
                    t = $.fn.zTree.init(t, setting, zNodes);
                    var zTree = $.fn.zTree.getZTreeObj(""tree"");
                    zTree.expandAll(true);

                    var url = """);
#nullable restore
#line 90 "E:\Svn_Work\V4.0\DrabeNex.DccService\Views\Infrastructure\AppResInfo.cshtml"
                          // frmInfo1 saves the menu entry. beforeSubmit first rebuilds and
                          // re-expands the tree from the same zNodes. It then posts the serialized
                          // form to this URL and returns false so the validator sends nothing
                          // itself.
                          Write(Url.Action("_AppResInfo", "Infrastructure"));

#line default
#line hidden
#nullable disable
                // After a confirmed message with IsError false the page reloads. zNodes is fixed
                // at render time, so a reload is the only way the tree shows the saved entry. A
                // failed save keeps the form as typed.
                WriteLiteral(@""";

                    var form_datas = $(""#frmInfo1"").serialize();

                    $.post(url, form_datas, function (data) {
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
                    return false;
                }
            });

            //表单2提交
            $(""#frmInfo2"").Validform({
                btnSubmit: ""[func=btnSave2]"",
                tiptype:4,
                label: "".label"",
                showAllError: false,
                postonce: true,
                ajaxPost: true,

                beforeSubmit: function (call_data) {
                    v");
                WriteLiteral("ar form_datas = $(\"#frmInfo2\").serialize();\r\n\r\n                    $.post(\'");
#nullable restore
#line 124 "E:\Svn_Work\V4.0\DrabeNex.DccService\Views\Infrastructure\AppResInfo.cshtml"
                       // frmInfo2, the access-settings form, follows the same pattern but posts to
                       // _AppResActionInfo.
                       Write(Url.Action("_AppResActionInfo", "Infrastructure"));

#line default
#line hidden
#nullable disable
                // The new-root-node link only reloads the page and clears no field itself. A root
                // entry therefore starts from the forms as the page first renders them.
                WriteLiteral(@"', form_datas, function (data) {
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
                    return false;
                }
            });

      
            $('#btnReflesh').click(function(){
                window.location.reload();
            });
        });
        /*获取资源信息*/
        function GetResInfo(id)
        {
            $.ajax({
                url:'");
#nullable restore
#line 159 "E:\Svn_Work\V4.0\DrabeNex.DccService\Views\Infrastructure\AppResInfo.cshtml"
                // GetResInfo posts an entry's DataId. On success it spreads r.Data over the page.
                // The same ID goes into both forms and both button panels' MenuId, so every later
                // save targets the loaded entry. On failure only r.Message is shown and the fields
                // keep their previous values.
                Write(Url.Action("_AppGetResInfo", "Infrastructure"));

#line default
#line hidden
#nullable disable
                WriteLiteral(@"',
                data:{id:id},
                type:'post',
                success:function(r){
                    if(!r.IsError)
                    {
                        $('input[name=ID]',$('#frmInfo1')).val(r.Data.ID);
                        $('input[name=ID]',$('#frmInfo2')).val(r.Data.ID);

                        $('input[name=MenuId]',$('#btnInfoPanel')).val(r.Data.ID);
                        $('input[name=MenuId]',$('#btnPageInfoPanel')).val(r.Data.ID);
                        $('#MenuParentId').val(r.Data.MenuParentId);
                        $('#MenuParentName').html(r.Data.MenuParentName);
                        $('#MenuType').val(r.Data.MenuType);
                        $('#MenuName').val(r.Data.MenuName);
                        $('#MenuTitle').val(r.Data.MenuTitle);
                        $('#IconType').val(r.Data.IconType);
                        $('#MenuIcon').val(r.Data.MenuIcon);
                        $('#MenuOrder').val(r.Data.MenuOrder);

             ");
                // The caption joins title and name: title 'Orders' with name 'order' gives
                // 'Orders[order]', inserted as markup by .html(). IsDivider 1 clicks the value-1
                // radio; anything else clicks value 2. trigger('click') runs any handlers bound to
                // those radios, as a user click would. IsVisible 1 checks the box and any other
                // value clears it.
                WriteLiteral(@"           $('#MenuNamePanel').html(r.Data.MenuTitle+'['+r.Data.MenuName+']');

                        if(r.Data.IsDivider==1)
                        {
                            $('input:radio[name=IsDivider][value=1]').trigger('click');
                        }else{
                            $('input:radio[name=IsDivider][value=2]').trigger('click');
                        }

                        if(r.Data.IsVisible==1)
                        {
                            $('#IsVisible').prop('checked',true);
                        }else{
                            $('#IsVisible').prop('checked',false);
                        }


                        $('#MenuUrl').val(r.Data.MenuUrl);
                        $('#FilterUrl').val(r.Data.FilterUrl);

                    }else{
                        iDialog.alert({ message: r.Message });
                    }
                }
            });
        }
        var log, className = ""dark"";
        function beforeDrag");
                // beforeDrag refuses the drag only if some dragged node has drag set to exactly
                // false; a node without the property can move. beforeDrop treats a missing target,
                // or one whose drop isn't false, as allowed. It posts only the first dragged
                // node's DataId with the target's DataId.
                WriteLiteral(@"(treeId, treeNodes) {
            for (var i=0,l=treeNodes.length; i<l; i++) {
                if (treeNodes[i].drag === false) {
                    return false;
                }
            }
            return true;
        }
        function beforeDrop(treeId, treeNodes, targetNode, moveType) {
            var flag= targetNode ? targetNode.drop !== false : true;
            if(flag)
            {
                var resId=treeNodes[0].DataId;
                var targetResId=targetNode.DataId;
                $.ajax({
                    type:'post',
                    url:'");
#nullable restore
#line 238 "E:\Svn_Work\V4.0\DrabeNex.DccService\Views\Infrastructure\AppResInfo.cshtml"
                    Write(Url.Action("_AppResMove", "Infrastructure"));

#line default
#line hidden
#nullable disable
                // beforeEditName selects the node, loads its data into the forms through
                // GetResInfo and returns false, which cancels zTree's inline rename. beforeRemove
                // also returns false at once, so zTree never drops the node itself; the confirm
                // dialog follows asynchronously.
                WriteLiteral(@"',
                    data:{ resId: resId,targetResId:targetResId },
                    success:function(r){
                        if(r.IsError)
                        {
                            iDialog.alert(r.Message);
                            return false;
                        }else{
                            return true;
                        }
                    }
                });
            }
        }
        function beforeEditName(treeId, treeNode) {
            className = (className === ""dark"" ? """" : ""dark"");

            var zTree = $.fn.zTree.getZTreeObj(""tree"");
            zTree.selectNode(treeNode);
            //根据id异步获取数据
            var id=treeNode.id;
            GetResInfo(treeNode.DataId);
            return false;
        }
        function beforeRemove(treeId, treeNode) {
            className = (className === ""dark"" ? """" : ""dark"");

            var zTree = $.fn.zTree.getZTreeObj(""tree"");
            zTree.selectNode(treeNode);

    ");
                WriteLiteral(@"        var id = treeNode.DataId;
            var ele = $('#loading');
            iDialog.confirm({ message: '确认要删除'+treeNode.name+' ？' }).on(function (ok) {
                if(ok)
                {
                    richAjax({ id: id }, '");
#nullable restore
#line 287 "E:\Svn_Work\V4.0\DrabeNex.DccService\Views\Infrastructure\AppResInfo.cshtml"
                    // Only after the user confirms is the entry's DataId sent here through
                    // richAjax, with #loading handed to Do. The success callback reloads the page
                    // so the tree is rebuilt without that entry.
                    Write(Url.Action("_AppResDel", "Infrastructure"));

#line default
#line hidden
#nullable disable
                // A plain click loads the entry just as the edit button does. addHoverDom adds at
                // most one add button per node and skips nodes being renamed or whose addBtn_ span
                // already exists. It stores the node's DataId and name on the button.
                WriteLiteral(@"', true, true, true)
.Do(ele, function(){ window.location.reload();});
                }
            });
            return false;
        }
        function onClick(event, treeId, treeNode, clickFlag)
        {
            GetResInfo(treeNode.DataId);
        }


        //显示删除按钮
        function showRemoveBtn(treeId, treeNode) {
            return  true;
        }


        function addHoverDom(treeId, treeNode) {
            var sObj = $(""#"" + treeNode.tId + ""_span"");
            if (treeNode.editNameFlag || $(""#addBtn_"" + treeNode.tId).length > 0) return;
            var addStr = ""<span class='button add' id='addBtn_"" + treeNode.tId
                + ""' title='新增子菜单' data-id='""+treeNode.DataId+""' data-name='""+treeNode.name+""' onfocus='this.blur();'></span>"";
            sObj.after(addStr);
            var btn = $(""#addBtn_"" + treeNode.tId);
            if (btn) btn.bind(""click"", function () {

                var zTree = $.fn.zTree.getZTreeObj(""tree"");

                var pid");
                // The click prepares a new child. It selects the parent, empties every ID and
                // MenuId input so no existing entry is targeted, and points MenuParentId at the
                // hovered node. It then fills the defaults IsDivider 2, order 99 and visible. For
                // a node with DataId 12 named Users, this gives MenuParentId 12, caption Users and
                // an empty ID. Returning false stops the click from propagating.
                WriteLiteral(@"=$(this).data('id');
                var pname=$(this).data('name');

                var node = zTree.getNodeByParam('DataId',pid,null);
                if(node)
                {
                    zTree.selectNode(node);
                }

                $('input[name=ID]').val('');
                $('input[name=MenuId]').val('');
                $('#MenuParentId').val(pid);
                $('#MenuParentName').html(pname);
                $('input:radio[name=IsDivider][value=2]').trigger('click');
                $('#MenuOrder').val('99');
                $('#MenuName').val('');
                $('#MenuTitle').val('');
                $('#MenuIcon').val('');
                $('#IsVisible').prop('checked',true);
                $('#MenuUrl').val('');
                $('#FilterUrl').val('');
                //选中当前节点

                return false;
            });
        };
        function removeHoverDom(treeId, treeNode) {
            $(""#addBtn_"" + treeNode.tId).unbind().remov");
                // Leaving a node unbinds and removes its add button. The next hover then creates a
                // fresh one through addHoverDom's existence check, and handlers never pile up.
                WriteLiteral("e();\r\n        };\r\n\r\n\r\n\r\n    </script>\r\n");
            }
            );
            WriteLiteral("\r\n \r\n<div class=\"panel\">\r\n    <header class=\"panel-heading\">\r\n        <a");
            BeginWriteAttribute("href", " href=\"", 10680, "\"", 10728, 1);
#nullable restore
#line 374 "E:\Svn_Work\V4.0\DrabeNex.DccService\Views\Infrastructure\AppResInfo.cshtml"
WriteAttributeValue("", 10687, Url.Action("AppIndex", "Infrastructure"), 10687, 41, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral("><i class=\"fa fa-chevron-left\"></i> 返回</a> |  <i class=\"fa fa-chevron-circle-right\"></i> 管理[");
#nullable restore
#line 374 "E:\Svn_Work\V4.0\DrabeNex.DccService\Views\Infrastructure\AppResInfo.cshtml"
                                                                                                                                // The heading wraps Model.AppInfo.AppName,
                                                                                                                                // HTML-encoded by Write, in the manage-menus
                                                                                                                                // caption.
                                                                                                                                Write(Model.AppInfo.AppName);

#line default
#line hidden
#nullable disable
            // #tree is the list zTree draws into; #btnReflesh and #loading are the elements the
            // script binds and hands to richAjax.
            WriteLiteral("]的菜单\r\n    </header>\r\n    <div class=\"row\">\r\n        <div class=\"col-lg-4\">\r\n            <section class=\"panel\">\r\n                <a href=\"javascript:;\" id=\"btnReflesh\"> <i class=\"fa fa-plus\"></i> 新根节点</a>\r\n                <section class=\"panel\">\r\n                    <ul id=\"tree\" class=\"ztree\"></ul>\r\n                </section>\r\n            </section>\r\n            <section class=\"panel\">\r\n                <ol></ol>\r\n            </section>\r\n            <div id=\"loading\"></div>\r\n        </div>\r\n        <div class=\"col-lg-8\">\r\n            <section class=\"panel\">\r\n\r\n                <header class=\"panel-heading text-right\">\r\n\r\n                    <ul class=\"nav nav-tabs pull-left\">\r\n                        ");
#nullable restore
#line 393 "E:\Svn_Work\V4.0\DrabeNex.DccService\Views\Infrastructure\AppResInfo.cshtml"
                   Write(Html.TabFor("", "#box-log", "fa fa-comments text-default", "active"));

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n                        ");
#nullable restore
#line 394 "E:\Svn_Work\V4.0\DrabeNex.DccService\Views\Infrastructure\AppResInfo.cshtml"
                   // Three tabs: log (#box-log, icon only), menu (#box-1) and access settings
                   // (#box-2), for the panes written below.
                   Write(Html.TabFor("菜单", "#box-1", "fa fa-list text-default", "active", true));

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n                        ");
#nullable restore
#line 395 "E:\Svn_Work\V4.0\DrabeNex.DccService\Views\Infrastructure\AppResInfo.cshtml"
                   Write(Html.TabFor("访问设定", "#box-2", "fa fa-sliders text-default", "active"));

#line default
#line hidden
#nullable disable
            WriteLiteral(@"
                    </ul>



                </header>

                <div class=""tab-content"">
                    ");
#nullable restore
#line 403 "E:\Svn_Work\V4.0\DrabeNex.DccService\Views\Infrastructure\AppResInfo.cshtml"
               // The log pane receives BuildActLogQuery's result for '菜单管理' and 'App_Menu', not
               // the labels the application page passes.
               Write(await Html.PartialAsync("_Log", Model.BuildActLogQuery("菜单管理", "App_Menu")));

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n                    ");
#nullable restore
#line 404 "E:\Svn_Work\V4.0\DrabeNex.DccService\Views\Infrastructure\AppResInfo.cshtml"
               // The script expects several elements here, since this page writes none of them.
               // They are #frmInfo1 and #frmInfo2 with their btnSave1 and btnSave2 buttons, the ID
               // inputs and the Menu fields, plus IsDivider, #IsVisible, #MenuUrl, #FilterUrl,
               // #MenuNamePanel and the MenuId inputs in #btnInfoPanel and #btnPageInfoPanel.
               Write(await Html.PartialAsync("Tabs/AppMenuEdit",Model));

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n                    ");
#nullable restore
#line 405 "E:\Svn_Work\V4.0\DrabeNex.DccService\Views\Infrastructure\AppResInfo.cshtml"
               Write(await Html.PartialAsync("Tabs/AppMenuActionEdit",Model));

#line default
#line hidden
#nullable disable
            WriteLiteral(@"
                </div>

            </section>
        </div>

    </div>
    
</div>
");
        }
        #pragma warning restore 1998
        /// <summary>
        /// Filled from dependency injection before ExecuteAsync. Url resolves every action URL
        /// written into the script, and Html renders the raw JSON, tabs and partials.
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
        public global::Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<DrabeNex.DccService.Models.Infrastructure.AppResInfoModel> Html { get; private set; } = default!;
    }
}
#pragma warning restore 1591
