#pragma warning disable 1591

namespace AspNetCoreGeneratedDocument
{
    #line default
    using System;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.ModelBinding;
    using Microsoft.AspNetCore.Mvc.Rendering;
    using global::Microsoft.AspNetCore.Mvc.Razor;
    using DrabeNex;
    using DrabeNex.DccService;
    using DrabeNex.DccService.Models;
    using DrabeNex.DccService.Models.Infrastructure;


    #line default
    #line hidden
    #nullable restore
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("Identifier", "/Views/Infrastructure/ResInfo.cshtml")]
    [global::System.Runtime.CompilerServices.CreateNewOnMetadataUpdateAttribute]
    internal sealed class Views_Infrastructure_ResInfo : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<DrabeNex.DccService.Models.Infrastructure.ResInfoModel>
    {
        #pragma warning disable 1998
        public override async global::System.Threading.Tasks.Task ExecuteAsync()
        {
            WriteLiteral("\r\n");
#nullable restore
#line 2 "/DccService/Views/Infrastructure/ResInfo.cshtml"
  
    ViewBag.Title = "资源信息";
    Layout = "~/Views/Shared/_SimpleLayout.cshtml";

#line default
#line hidden
#nullable disable
#nullable restore
#line 6 "/DccService/Views/Infrastructure/ResInfo.cshtml"
     DefineSection("HeadContent", async () => {
        WriteLiteral(" \r\n    <link href=\"/Assets/lib/plugins/zTree/css/zTreeStyle/zTreeStyle.css\" rel=\"stylesheet\" />\r\n    <link href=\"/Assets/lib/plugins/ValidForm/ValidForm.css\" rel=\"stylesheet\" />\r\n    <style type=\"text/css\">\r\n        ul .line {\r\n            height: auto;\r\n            border: 0;\r\n        }\r\n    </style>\r\n");
    }
    );

#line default
#line hidden
#nullable disable
#nullable restore
#line 16 "/DccService/Views/Infrastructure/ResInfo.cshtml"
     DefineSection("javascript", async () => {
        WriteLiteral("\r\n    <script src=\"/Assets/lib/plugins/zTree/js/jquery.ztree.all.min.js\"></script>\r\n   <script src=\"/Assets/lib/plugins/ValidForm/Validform_v5.3.2.js\"></script>\r\n   <script type=\"text/javascript\">\r\n        var zTree;\r\n        var demoIframe;\r\n\r\n        var setting = {\r\n\r\n            check: {\r\n                enable: true\r\n            },\r\n            view: {\r\n                addHoverDom: addHoverDom,\r\n                removeHoverDom: removeHoverDom,\r\n                selectedMulti: false\r\n            },\r\n            edit: {\r\n                enable: true,\r\n                removeTitle: \"删除\",\r\n                editNameSelectAll: true,\r\n                showRemoveBtn: showRemoveBtn\r\n            },\r\n            data: {\r\n                simpleData: {\r\n                    enable: true\r\n                }\r\n            },\r\n            callback: {\r\n                beforeDrag: beforeDrag,\r\n                beforeDrop: beforeDrop,\r\n                beforeEditName: beforeEditName,\r\n                beforeRemove: beforeRemove,\r\n   ");
        WriteLiteral("             onClick:onClick\r\n            }\r\n        };\r\n\r\n        var zNodes = ");
#nullable restore
#line 64 "/DccService/Views/Infrastructure/ResInfo.cshtml"
               Write(Html.Raw(Model.ZTreeNodeJson()));

#line default
#line hidden
#nullable disable
        WriteLiteral(";\r\n\r\n        $(function () {\r\n            var t = $(\"#tree\");\r\n            t = $.fn.zTree.init(t, setting, zNodes);\r\n            var zTree = $.fn.zTree.getZTreeObj(\"tree\");\r\n\r\n            //表单提交\r\n            $(\"#frmInfo1\").Validform({\r\n                btnSubmit: \"[func=btnSave1]\",\r\n                tiptype:4,\r\n                label: \".label\",\r\n                showAllError: false,\r\n                postonce: true,\r\n                ajaxPost: true,\r\n\r\n                beforeSubmit: function (call_data) {\r\n\r\n                    var zTree = $.fn.zTree.getZTreeObj(\"tree\");\r\n\r\n                    var url = \"");
#nullable restore
#line 94 "/DccService/Views/Infrastructure/ResInfo.cshtml"
                         Write(Url.Action("_ResInfo","Infrastructure"));

#line default
#line hidden
#nullable disable
        WriteLiteral("\";\r\n\r\n                    var form_datas = $(\"#frmInfo1\").serialize();\r\n\r\n                    $.post(url, form_datas, function (r) {\r\n                        iDialog.alert({ message: r.Message }).on(function () {\r\n                            if (!r.IsError) {\r\n                                var nodes = zTree.getSelectedNodes();\r\n                                var reload = false;\r\n                                if (nodes.length > 0) {\r\n                                    var sel_node = nodes[0];\r\n                                    if ($('input[name=ID]', $('#frmInfo1')).val()) {\r\n                                        if (!r.Data.MenuParentId) {\r\n                                            reload = true;\r\n                                        } else {\r\n                                            //修改节点\r\n                                            sel_node.name = r.Data.MenuTitle;\r\n                                            zTree.updateNode(sel_node);\r\n                                        }\r\n\r\n         ");
        WriteLiteral("                           }\r\n                                    else {\r\n                                        //添加节点\r\n                                        var newNode = { \"id\": r.Data.ID, \"DataId\": r.Data.ID, \"name\": r.Data.MenuTitle, \"pId\": r.Data.MenuParentId };\r\n                                        zTree.addNodes(sel_node, newNode);\r\n                                        reload = true;\r\n                                    }\r\n                                } else {\r\n                                    //添加根节点\r\n                                    var newNode = { \"id\": r.Data.ID, \"DataId\": r.Data.ID, \"name\": r.Data.MenuTitle, \"pId\": r.Data.MenuParentId };\r\n                                    zTree.addNodes(null, newNode);\r\n                                    reload = true;\r\n                                }\r\n                                $('input[name=ID]', $('#frmInfo1')).val(r.Data.ID);\r\n                                $('input[name=ID]', $('#frmInfo2')).val(r.Data.ID);\r\n\r\n                    ");
        WriteLiteral("            if (reload)\r\n                                    window.location.reload();\r\n                            }\r\n\r\n                        });\r\n\r\n                    });\r\n                    return false;\r\n                }\r\n            });\r\n\r\n            //表单2提交\r\n            $(\"#frmInfo2\").Validform({\r\n                btnSubmit: \"[func=btnSave2]\",\r\n                tiptype:4,\r\n                label: \".label\",\r\n                showAllError: false,\r\n                postonce: true,\r\n                ajaxPost: true,\r\n\r\n                beforeSubmit: function (call_data) {\r\n                    var form_datas = $(\"#frmInfo2\").serialize();\r\n\r\n                    $.post('");
#nullable restore
#line 151 "/DccService/Views/Infrastructure/ResInfo.cshtml"
                      Write(Url.Action("_ResActionInfo","Infrastructure"));

#line default
#line hidden
#nullable disable
        WriteLiteral("\', form_datas, function (r) {\r\n                        if (!r.IsError) {\r\n                            iDialog.alert({ message: r.Message }).on(function (ok) {\r\n                                if (ok) {\r\n                                    if (!r.IsError) {\r\n                                        window.location.reload();\r\n                                    }\r\n                                }\r\n                            });\r\n                        } else {\r\n                            iDialog.alert({ message: r.Message })\r\n                        }\r\n\r\n                    });\r\n                    return false;\r\n                }\r\n            });\r\n\r\n\r\n            //授权配置\r\n            $(\"#frmInfo3\").Validform({\r\n                btnSubmit: \"[func=btnSave3]\",\r\n                tiptype:4,\r\n                label: \".label\",\r\n                showAllError: false,\r\n                postonce: true,\r\n                ajaxPost: true,\r\n\r\n                beforeSubmit: function (call_data) {\r\n                    var form_data");
        WriteLiteral("s = $(\"#frmInfo3\").serialize();\r\n                    $.post(\'");
#nullable restore
#line 182 "/DccService/Views/Infrastructure/ResInfo.cshtml"
                      Write(Url.Action("_AuthkeySet","Infrastructure"));

#line default
#line hidden
#nullable disable
        WriteLiteral("\', form_datas, function (r) {\r\n                        if (!r.IsError) {\r\n                            iDialog.alert({ message: r.Message }).on(function (ok) {\r\n                                if (ok) {\r\n                                    if (!r.IsError) {\r\n                                        window.location.reload();\r\n                                    }\r\n                                }\r\n                            });\r\n                        } else {\r\n                            iDialog.alert({ message: r.Message })\r\n                        }\r\n                    });\r\n                    return false;\r\n                }\r\n            });\r\n            $(\'#visibleTxt\').on(\'change\', function () {\r\n                var _ = $(this);\r\n                var id = $(\'input[name=ID]\', $(\'#frmInfo1\')).val();\r\n                if (!id) {\r\n                    iDialog.alert({ message: \'请先创建菜单\' });\r\n                    return;\r\n                }\r\n                var visible = 1;\r\n                var flag = $(\'#visibleT");
        WriteLiteral("xt\').prop(\'checked\');\r\n             \r\n                if (flag) {\r\n                    visible = 1;\r\n                } else {\r\n                    visible = 0;\r\n                }\r\n                $.ajax({\r\n                    url: \'");
#nullable restore
#line 213 "/DccService/Views/Infrastructure/ResInfo.cshtml"
                     Write(Url.Action("_ResVisible","Infrastructure"));

#line default
#line hidden
#nullable disable
        WriteLiteral("\',\r\n                    data: { id: id, visible: visible},\r\n                    type:\'post\',\r\n                    success:function(r){\r\n                        if(!r.IsError)\r\n                        {\r\n                            iDialog.alert({ message: \'更新成功\' });\r\n                        }else{\r\n                            iDialog.alert({ message: r.Message });\r\n                        }\r\n                     }\r\n                });\r\n            });\r\n\r\n\r\n            $(\'[func=btnRearrange]\').click(function () {\r\n                richAjax({ }, \'");
#nullable restore
#line 231 "/DccService/Views/Infrastructure/ResInfo.cshtml"
                          Write(Url.Action("_ResRearrange","Infrastructure"));

#line default
#line hidden
#nullable disable
        WriteLiteral("\', false, true, true)\r\n                    .Do($(this), \"");
#nullable restore
#line 232 "/DccService/Views/Infrastructure/ResInfo.cshtml"
                            Write(Url.Action("ResInfo","Infrastructure"));

#line default
#line hidden
#nullable disable
        WriteLiteral("\");\r\n            });\r\n\r\n            $(\'[func=btnDelMany]\').click(function () {\r\n                var nodes = zTree.getCheckedNodes();\r\n                if (nodes.length == 0) {\r\n                    iDialog.alert(\"请选中需要删除的菜单\");\r\n                    return;\r\n                }\r\n                var idArr = [];\r\n                for (var i in nodes) {\r\n                    idArr.push(nodes[i].DataId);\r\n                }\r\n                var ele = $(this);\r\n               iDialog.confirm({ message: \'确认要删除这些菜单吗 ？\' }).on(function (ok) {\r\n                    if(ok)\r\n                    {\r\n                        richAjax({ id: idArr.join() }, \'");
#nullable restore
#line 248 "/DccService/Views/Infrastructure/ResInfo.cshtml"
                                                       Write(Url.Action("_ResDel","Infrastructure"));

#line default
#line hidden
#nullable disable
        WriteLiteral("\', true, true, true)\r\n    .Do(ele, \"");
#nullable restore
#line 249 "/DccService/Views/Infrastructure/ResInfo.cshtml"
       Write(Url.Action("ResInfo","Infrastructure"));

#line default
#line hidden
#nullable disable
        WriteLiteral("\");\r\n                    }\r\n                });\r\n            });\r\n        });\r\n        /*获取资源信息*/\r\n        function GetResInfo(id)\r\n        {\r\n            $.ajax({\r\n                url: \'");
#nullable restore
#line 260 "/DccService/Views/Infrastructure/ResInfo.cshtml"
                 Write(Url.Action("_GetResInfo","Infrastructure"));

#line default
#line hidden
#nullable disable
        WriteLiteral("\',\r\n                data:{id:id},\r\n                type:\'post\',\r\n                success:function(r){\r\n                    if(!r.IsError)\r\n                    {\r\n                        $(\'input[name=ID]\',$(\'#frmInfo1\')).val(r.Data.ID);\r\n                        $(\'input[name=ID]\',$(\'#frmInfo2\')).val(r.Data.ID);\r\n                        $(\'input[name=ID]\', $(\'#frmInfo3\')).val(r.Data.ID);\r\n\r\n                        $(\'#MenuParentId\').val(r.Data.MenuParentId);\r\n                        $(\'#MenuParentName\').text(r.Data.MenuParentName);\r\n                        $(\'#MenuType\').val(r.Data.MenuType);\r\n                        $(\'#MenuName\').val(r.Data.MenuName);\r\n                        $(\'#Group\').val(r.Data.Group);\r\n                        $(\'#GroupIcon\').val(r.Data.GroupIcon);\r\n                        $(\'#MenuTitle\').val(r.Data.MenuTitle);\r\n                        $(\'#IconType\').val(r.Data.IconType);\r\n                        $(\'#MenuIcon\').val(r.Data.MenuIcon);\r\n                        $(\'#MenuOrder\').val(r.Data.Men");
        WriteLiteral("uOrder);\r\n                        $(\'#IsSystem\').val(r.Data.IsSystem);\r\n                        $(\"#IsVisible\").val(r.Data.IsVisible);\r\n                        $(\'#Target\').val(r.Data.Target);\r\n                        $(\'#Sources\').val(r.Data.Sources);\r\n\r\n                        $(\'#MenuNamePanel\').text(r.Data.MenuTitle+\'[\'+r.Data.MenuName+\']\');\r\n                        $(\'#IsDivider\').val(r.Data.IsDivider);\r\n\r\n\r\n                        $(\'#MenuUrl\').val(r.Data.MenuUrl);\r\n                        $(\'#FilterUrl\').val(r.Data.FilterUrl);\r\n                        $(\'#Privatekey\').val(r.Data.PrivateKey);\r\n                        $(\'#PublicKey\').val(r.Data.PublicKey);\r\n\r\n                    }else{\r\n                        iDialog.alert({ message: r.Message });\r\n                    }\r\n                }\r\n            });\r\n        }\r\n        var log, className = \"dark\";\r\n        function beforeDrag(treeId, treeNodes) {\r\n            for (var i=0,l=treeNodes.length; i<l; i++) {\r\n                if (treeNodes[i].drag === f");
        WriteLiteral("alse) {\r\n                    return false;\r\n                }\r\n            }\r\n            return true;\r\n        }\r\n        function beforeDrop(treeId, treeNodes, targetNode, moveType) {\r\n            var flag= targetNode ? targetNode.drop !== false : true;\r\n            if(flag)\r\n            {\r\n                var resId=treeNodes[0].DataId;\r\n                var targetResId=targetNode ? targetNode.DataId : \'\';\r\n                $.ajax({\r\n                    type:\'post\',\r\n                    url: \'");
#nullable restore
#line 339 "/DccService/Views/Infrastructure/ResInfo.cshtml"
                     Write(Url.Action("_ResMove","Infrastructure"));

#line default
#line hidden
#nullable disable
        WriteLiteral("\',\r\n                    data:{ resId: resId,targetResId:targetResId },\r\n                    success:function(r){\r\n                        if(r.IsError)\r\n                        {\r\n                            iDialog.alert(r.Message);\r\n                            return false;\r\n                        }else{\r\n                            return true;\r\n                        }\r\n                    }\r\n                });\r\n            }\r\n        }\r\n        function beforeEditName(treeId, treeNode) {\r\n            className = (className === \"dark\" ? \"\" : \"dark\");\r\n\r\n            var zTree = $.fn.zTree.getZTreeObj(\"tree\");\r\n            zTree.selectNode(treeNode);\r\n            //根据id异步获取数据\r\n            var id = treeNode.id;\r\n            GetResInfo(treeNode.DataId);\r\n            return false;\r\n        }\r\n        function beforeRemove(treeId, treeNode) {\r\n            className = (className === \"dark\" ? \"\" : \"dark\");\r\n\r\n            var zTree = $.fn.zTree.getZTreeObj(\"tree\");\r\n            zTree.selectNode(treeNode);\r\n\r\n   ");
        WriteLiteral("         var id = treeNode.DataId;\r\n            var ele = $(\'#loading\');\r\n            iDialog.confirm({ message: \'确认要删除\'+treeNode.name+\' ？\' }).on(function (ok) {\r\n                if(ok)\r\n                {\r\n                    richAjax({ id: id }, \'");
#nullable restore
#line 371 "/DccService/Views/Infrastructure/ResInfo.cshtml"
                                   Write(Url.Action("_ResDel","Infrastructure"));

#line default
#line hidden
#nullable disable
        WriteLiteral("\', true, true, true)\r\n.Do(ele, \"");
#nullable restore
#line 372 "/DccService/Views/Infrastructure/ResInfo.cshtml"
       Write(Url.Action("ResInfo","Infrastructure"));

#line default
#line hidden
#nullable disable
        WriteLiteral("\");\r\n                }\r\n            });\r\n            return false;\r\n        }\r\n        function onClick(event, treeId, treeNode, clickFlag)\r\n        {\r\n            GetResInfo(treeNode.DataId);\r\n        }\r\n\r\n\r\n        //显示删除按钮\r\n        function showRemoveBtn(treeId, treeNode) {\r\n\r\n            return   true;\r\n        }\r\n\r\n\r\n        function addHoverDom(treeId, treeNode) {\r\n            var sObj = $(\"#\" + treeNode.tId + \"_span\");\r\n            if (treeNode.editNameFlag || $(\"#addBtn_\" + treeNode.tId).length > 0) return;\r\n            var addStr = \"<span class=\'button add\' id=\'addBtn_\" + treeNode.tId\r\n                + \"\' title=\'新增子菜单\' data-id=\'\"+treeNode.DataId+\"\' onfocus=\'this.blur();\'></span>\";\r\n            sObj.after(addStr);\r\n            var btn = $(\"#addBtn_\" + treeNode.tId);\r\n            btn.data(\'name\', treeNode.name);\r\n            if (btn) btn.bind(\"click\", function () {\r\n\r\n                var zTree = $.fn.zTree.getZTreeObj(\"tree\");\r\n\r\n                var pid=$(this).data(\'id\');\r\n                var pname=$(this).data(\'nam");
        WriteLiteral("e\');\r\n\r\n                var node = zTree.getNodeByParam(\'DataId\',pid,null);\r\n                if(node)\r\n                {\r\n                    zTree.selectNode(node);\r\n                }\r\n\r\n                $(\'input[name=ID]\').val(\'\');\r\n                $(\'input[name=MenuId]\').val(\'\');\r\n                $(\'#MenuParentId\').val(pid);\r\n                $(\'#MenuParentName\').text(pname);\r\n                $(\'input:radio[name=IsDivider][value=2]\').trigger(\'click\');\r\n                $(\'#MenuOrder\').val(\'99\');\r\n                $(\'#Group\').val(\'\');\r\n                $(\'#GroupIcon\').val(\'\');\r\n                $(\'#MenuName\').val(\'\');\r\n                $(\'#MenuTitle\').val(\'\');\r\n                $(\'#MenuIcon\').val(\'\');\r\n                $(\'#IsVisible\').prop(\'checked\',true);\r\n                $(\'#MenuUrl\').val(\'\');\r\n                $(\'#FilterUrl\').val(\'\');\r\n                $(\'#PrivateKey\').val(\'\');\r\n                $(\'#Sources\').val(\'\');\r\n\r\n                //选中当前节点\r\n\r\n                return false;\r\n            });\r\n        };\r\n        ");
        WriteLiteral("function removeHoverDom(treeId, treeNode) {\r\n            $(\"#addBtn_\" + treeNode.tId).unbind().remove();\r\n        };\r\n\r\n   </script>\r\n");
    }
    );

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n<section class=\"panel\">\r\n\r\n    <div class=\"row\">\r\n        <div class=\"col-lg-3\">\r\n\r\n            <div class=\"text-left btn-group\">\r\n                <a");
            BeginWriteAttribute("href", " href=\"", 15458, "\"", 15487, 1);
#nullable restore
#line 453 "/DccService/Views/Infrastructure/ResInfo.cshtml"
WriteAttributeValue("", 15465, Url.Action("ResInfo"), 15465, 22, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" class=\"btn btn-small btn-white\" func=\"btnAddRoot\"> <i class=\"fa fa-plus\"></i> 根资源 </a>\r\n                <a href=\"javascript:;\" class=\"btn btn-small btn-white\" func=\"btnDelMany\"> <i class=\"fa fa-trash\"></i> 删除 </a>\r\n            </div>\r\n\r\n            <section class=\"panel\">\r\n                <ul id=\"tree\" class=\"ztree\"></ul>\r\n            </section>\r\n  \r\n            <div id=\"loading\"></div>\r\n        </div>\r\n        <div class=\"col-lg-9\">\r\n            <section class=\"panel\">\r\n                <header id=\"MenuNamePanel\" class=\"panel-heading\">\r\n                    新资源\r\n                </header>\r\n                <section class=\"panel\">\r\n\r\n                    <header class=\"panel-heading text-right\">\r\n\r\n                        <ul class=\"nav nav-tabs pull-left\">\r\n                            ");
#nullable restore
#line 473 "/DccService/Views/Infrastructure/ResInfo.cshtml"
                       Write(Html.TabFor("","#box-log","fa fa-comments text-default",extra:""));

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n                            ");
#nullable restore
#line 474 "/DccService/Views/Infrastructure/ResInfo.cshtml"
                       Write(Html.TabFor("菜单","#box-1","fa fa-list text-default","active",true,extra:""));

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n                            ");
#nullable restore
#line 475 "/DccService/Views/Infrastructure/ResInfo.cshtml"
                       Write(Html.TabFor("访问资源","#box-2","fa fa-sliders text-default",extra:""));

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n                            ");
#nullable restore
#line 476 "/DccService/Views/Infrastructure/ResInfo.cshtml"
                       Write(Html.TabFor("访问授权","#box-3","fa fa-link text-default",extra:""));

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n                            ");
#nullable restore
#line 477 "/DccService/Views/Infrastructure/ResInfo.cshtml"
                       Write(Html.TabFor("帮助","#box-help","fa fa-question text-default",extra:""));

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n                        </ul>\r\n                        <a href=\"javascript:;\" func=\"btnStatus\" data-id=\"\" data-visible=\"1\"></a>\r\n                    </header>\r\n\r\n                    <div class=\"tab-content\">\r\n                        ");
#nullable restore
#line 482 "/DccService/Views/Infrastructure/ResInfo.cshtml"
                   Write(await Html.PartialAsync("_Log",Model.BuildActLogQuery("资源管理","Sys_Menu")));

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n                        ");
#nullable restore
#line 483 "/DccService/Views/Infrastructure/ResInfo.cshtml"
                   Write(await Html.PartialAsync("Tabs/MenuEdit",Model));

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n                        ");
#nullable restore
#line 484 "/DccService/Views/Infrastructure/ResInfo.cshtml"
                   Write(await Html.PartialAsync("Tabs/MenuActionEdit",Model));

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n                        ");
#nullable restore
#line 485 "/DccService/Views/Infrastructure/ResInfo.cshtml"
                   Write(await Html.PartialAsync("Tabs/ThirdPartyEdit",Model));

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n                        ");
#nullable restore
#line 486 "/DccService/Views/Infrastructure/ResInfo.cshtml"
                   Write(await Html.PartialAsync("Helpers/MenuHelper",Model));

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n                    </div>\r\n\r\n                </section>\r\n            </section>\r\n        </div>\r\n    </div>\r\n</section>");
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
        public global::Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<DrabeNex.DccService.Models.Infrastructure.ResInfoModel> Html { get; private set; }
    }
}
#pragma warning restore 1591
