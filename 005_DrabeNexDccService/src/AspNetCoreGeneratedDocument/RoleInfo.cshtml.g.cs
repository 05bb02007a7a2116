#pragma warning disable 1591

namespace AspNetCoreGeneratedDocument
{
    #line default
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using global::System.Threading.Tasks;
    using global::Microsoft.AspNetCore.Builder;
    using global::Microsoft.AspNetCore.Hosting;
    using global::Microsoft.AspNetCore.Http;
    using global::Microsoft.AspNetCore.Routing;
    using global::Microsoft.AspNetCore.Mvc;
    using global::Microsoft.AspNetCore.Mvc.Rendering;
    using global::Microsoft.AspNetCore.Mvc.ViewFeatures;
    #nullable restore
    #line 1 "G:\Code\DCC_押金服务\DrabeNex.Web\Views\_ViewImports.cshtml"
    using System;

#line default
#line hidden
    #nullable disable
    #nullable restore
    #line 2 "G:\Code\DCC_押金服务\DrabeNex.Web\Views\_ViewImports.cshtml"

#line default
#line hidden
    #nullable disable
    #nullable restore
    #line 3 "G:\Code\DCC_押金服务\DrabeNex.Web\Views\_ViewImports.cshtml"

#line default
#line hidden
    #nullable disable
    #nullable restore
    #line 4 "G:\Code\DCC_押金服务\DrabeNex.Web\Views\_ViewImports.cshtml"
    using System.Threading.Tasks;

#line default
#line hidden
    #nullable disable
    #nullable restore
    #line 5 "G:\Code\DCC_押金服务\DrabeNex.Web\Views\_ViewImports.cshtml"
    using Microsoft.AspNetCore.Mvc.Rendering;

#line default
#line hidden
    #nullable disable
    #nullable restore
    #line 6 "G:\Code\DCC_押金服务\DrabeNex.Web\Views\_ViewImports.cshtml"
    using Microsoft.AspNetCore.Mvc.ViewFeatures;

#line default
#line hidden
    #nullable disable
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("Identifier", "/Views/Infrastructure/RoleInfo.cshtml")]
    [global::System.Runtime.CompilerServices.CreateNewOnMetadataUpdateAttribute]
    internal sealed class Views_Infrastructure_RoleInfo : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<DrabeNex.DccService.Models.Infrastructure.RoleInfoModel>
    {
        #pragma warning disable 1998
        public async override global::System.Threading.Tasks.Task ExecuteAsync()
        {
            WriteLiteral("\r\n");
#nullable restore
#line 3 "G:\Code\DCC_押金服务\DrabeNex.Web\Views\Infrastructure\RoleInfo.cshtml"
  

    ViewBag.Title = "角色信息";
    Layout = "~/Views/Shared/_SimpleLayout.cshtml";

    DefineSection("HeadContent", async () =>
    {

#line default
#line hidden
#nullable disable
            WriteLiteral(@"
    <link href=""/Assets/lib/plugins/zTree/css/zTreeStyle/zTreeStyle.css"" rel=""stylesheet"" />
    <link href=""/Assets/lib/plugins/ValidForm/ValidForm.css"" rel=""stylesheet"" />
    <style type=""text/css"">
        ul .line {
            height: auto;
            border: 0;
        }
        .dtr{
           vertical-align:middle!important;
        }
    </style>
");
#nullable restore
#line 29 "G:\Code\DCC_押金服务\DrabeNex.Web\Views\Infrastructure\RoleInfo.cshtml"
    }
    );

    DefineSection("javascript", async () =>
    {

#line default
#line hidden
#nullable disable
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
                selectedMulti: true
            },
            check: {
                enable: true
            },
            data: {
                simpleData: {
                    enable: true
                }
            },
            callback: {
                onClick: onClick
            }
        };
        function onClick(event, treeId, treeNode, clickFlag) {
            if(treeNode.DataId)
            {

            }
        }


        var zNodes = ");
#nullable restore
#line 68 "G:\Code\DCC_押金服务\DrabeNex.Web\Views\Infrastructure\RoleInfo.cshtml"
               Write(Html.Raw((global::System.Convert.ToString(Model.ZTreeNodeJson()) ?? string.Empty).Replace("<", "\\u003c")));

#line default
#line hidden
#nullable disable
            WriteLiteral(@";

        $(function () {
            var t = $(""#tree"");
            t = $.fn.zTree.init(t, setting, zNodes);
            var zTree = $.fn.zTree.getZTreeObj(""tree"");
            if(zTree)
            {
                var allnodes = zTree.transformToArray(zTree.getNodes());
                if(allnodes!=null&&allnodes.length>0)
                {
                    for(var i=0;i<allnodes.length;i++)
                    {
                        if(allnodes[i].IsCheck===true)
                        {
                            allnodes[i].checked=true;
                        }
                        if(allnodes[i].isExclude===true)
                        {
                            allnodes[i].nocheck=true;
                        }
                        else
                        {
                            allnodes[i].nocheck=false;
                        }
                        zTree.updateNode(allnodes[i]);
                    }
                }
            }

");
            WriteLiteral("            //创建表单提交器\r\n            $(\"#frmInfo\").Validform({\r\n                btnSubmit: \"[func=btnSave]\",\r\n                tiptype:4,\r\n                label: \".label\",\r\n                showAllError: false,\r\n                postonce: true,\r\n                ajaxPost: true,\r\n\r\n                beforeSubmit: function (call_data) {\r\n                    var form_datas = $(\"#frmInfo\").serialize();\r\n\r\n                    $.post(\'");
#nullable restore
#line 109 "G:\Code\DCC_押金服务\DrabeNex.Web\Views\Infrastructure\RoleInfo.cshtml"
                       Write(Url.Action("_RoleInfo","Infrastructure"));

#line default
#line hidden
#nullable disable
            WriteLiteral("\', form_datas, function (data) {\r\n                        if (data.Message) {\r\n                            iDialog.alert({ message: data.Message }).on(function (ok) {\r\n                                if (ok) {\r\n                                    if (!data.IsError) {\r\n");
#nullable restore
#line 113 "G:\Code\DCC_押金服务\DrabeNex.Web\Views\Infrastructure\RoleInfo.cshtml"
                                         if (string.IsNullOrEmpty(Model.Result.ID))
                                        {

#line default
#line hidden
#nullable disable
            WriteLiteral("                                            ");
            WriteLiteral("window.location.href = \"");
#nullable restore
#line 115 "G:\Code\DCC_押金服务\DrabeNex.Web\Views\Infrastructure\RoleInfo.cshtml"
                                                                            Write(Url.Action("RoleInfo", "Infrastructure"));

#line default
#line hidden
#nullable disable
            WriteLiteral("?id=\"+data.Data.ID;\r\n");
#nullable restore
#line 116 "G:\Code\DCC_押金服务\DrabeNex.Web\Views\Infrastructure\RoleInfo.cshtml"
                                        }
                                        else
                                        {

#line default
#line hidden
#nullable disable
            WriteLiteral("                                            ");
            WriteLiteral("window.location.href = \"");
#nullable restore
#line 119 "G:\Code\DCC_押金服务\DrabeNex.Web\Views\Infrastructure\RoleInfo.cshtml"
                                                                            Write(Url.Action("RoleIndex", "Infrastructure"));

#line default
#line hidden
#nullable disable
            WriteLiteral("\";\r\n");
#nullable restore
#line 120 "G:\Code\DCC_押金服务\DrabeNex.Web\Views\Infrastructure\RoleInfo.cshtml"
                                        }
                                    

#line default
#line hidden
#nullable disable
            WriteLiteral(@"
                                    }
                                }
                            });
                        }

                    });
                    return false;
                }
            });

            $('[func=btnCancel]').click(function () {
                window.location.href = """);
#nullable restore
#line 134 "G:\Code\DCC_押金服务\DrabeNex.Web\Views\Infrastructure\RoleInfo.cshtml"
                                   Write(Html.Raw(BackUrlScript()));

#line default
#line hidden
#nullable disable
            WriteLiteral("\";\r\n            });\r\n            $(\'[func=btnSaveResChecked]\').click(function () {\r\n\r\n                var ids=[];\r\n                var items=zTree.getCheckedNodes(true);\r\n                if(items)\r\n                {\r\n                    for(var i in items)\r\n                    {\r\n                        var node=items[i];\r\n                        if(node)\r\n                        {\r\n                            ids.push(node.DataId);\r\n\r\n                        }\r\n                    }\r\n                }\r\n\r\n                $.ajax({\r\n                    url: \'");
#nullable restore
#line 163 "G:\Code\DCC_押金服务\DrabeNex.Web\Views\Infrastructure\RoleInfo.cshtml"
                     Write(Url.Action("_SetRoleRes","Infrastructure"));

#line default
#line hidden
#nullable disable
            WriteLiteral("\',\r\n                    type:\'post\',\r\n                    data:{id:\'");
#nullable restore
#line 165 "G:\Code\DCC_押金服务\DrabeNex.Web\Views\Infrastructure\RoleInfo.cshtml"
                       Write(Model.Result.ID);

#line default
#line hidden
#nullable disable
            WriteLiteral("\',menuids:ids.join(\',\')},\r\n                    success:function(r)\r\n                    {\r\n                        if(r.IsError)\r\n                        {\r\n                            iDialog.alert({message:r.Message});\r\n                        }else{\r\n                            iDialog.alert(\'保存成功\');\r\n                        }\r\n                    }\r\n                });\r\n            });\r\n\r\n            $(\'[name=ldcode]\').click(function () {\r\n                var tr = $(this).closest(\'tr\');\r\n                tr.find(\'input[name=ldact]\').prop(\'checked\',$(this).prop(\'checked\'));\r\n            });\r\n            $(\'input[role=permission]\').click(function () {\r\n                var p = $(this).val();\r\n                var app = \'\';\r\n                if ($(this).data(\'area\') != \'\')\r\n                    app = \'app\';\r\n                var resource = app+\'|\'+p+\'|\'+ $(this).data(\'area\') +\'/\'+ $(this).data(\'controller\') +\'/\'+ $(this).data(\'action\');\r\n                $.ajax({\r\n                    url: \'");
#nullable restore
#line 199 "G:\Code\DCC_押金服务\DrabeNex.Web\Views\Infrastructure\RoleInfo.cshtml"
                     Write(Url.Action("_SetRolePermissionResource", "Infrastructure"));

#line default
#line hidden
#nullable disable
            WriteLiteral("\',\r\n                    type:\'post\',\r\n                    data: { id: \'");
#nullable restore
#line 201 "G:\Code\DCC_押金服务\DrabeNex.Web\Views\Infrastructure\RoleInfo.cshtml"
                          Write(Model.Result.ID);

#line default
#line hidden
#nullable disable
            WriteLiteral("\', resource: resource},\r\n                    success:function(r)\r\n                    {\r\n                        if(r.IsError)\r\n                        {\r\n                            iDialog.alert({message:r.Message});\r\n                        }else{\r\n                            iDialog.alert(\'保存成功\');\r\n                        }\r\n                    }\r\n                });\r\n            });\r\n\r\n            $(\'[func=btnDelPermission]\').click(function (e) {\r\n                e.stopPropagation();\r\n                var p = $(this).closest(\'tr\').find(\'input[name=permission]\').val();\r\n                var app = \'\';\r\n                if ($(this).data(\'area\') != \'\')\r\n                    app = \'app\';\r\n                var that = $(this);\r\n                var resource = app + \'|\' + p + \'|\' + $(this).data(\'area\') + \'/\' + $(this).data(\'controller\') + \'/\' + $(this).data(\'action\');\r\n                $.ajax({\r\n                    url: \'");
#nullable restore
#line 237 "G:\Code\DCC_押金服务\DrabeNex.Web\Views\Infrastructure\RoleInfo.cshtml"
                     Write(Url.Action("_DelRolePermissionResource", "Infrastructure"));

#line default
#line hidden
#nullable disable
            WriteLiteral("\',\r\n                    type:\'post\',\r\n                    data: { id: \'");
#nullable restore
#line 239 "G:\Code\DCC_押金服务\DrabeNex.Web\Views\Infrastructure\RoleInfo.cshtml"
                          Write(Model.Result.ID);

#line default
#line hidden
#nullable disable
            WriteLiteral("\', resource: resource},\r\n                    success:function(r)\r\n                    {\r\n                        if(r.IsError)\r\n                        {\r\n                            iDialog.alert({ message: r.Message });\r\n                        }else{\r\n                            iDialog.alert(\'清除成功\').on(function () {\r\n                                window.location.reload();\r\n                            });\r\n                            \r\n                        }\r\n                    }\r\n                });\r\n                \r\n            });\r\n\r\n            $(\'[func=btnSaveLDA]\').click(function () {\r\n                var ldCodes = [];\r\n                $(\'#ldaPanel\').find(\'input[name=ldcode]\').each(function () {\r\n                    if ($(this).is(\':checked\')) {\r\n                        var v = $(this).val();\r\n                        var tr = $(this).closest(\'tr\');\r\n                        var rights = [];\r\n                        tr.find(\'input[name=ldact]\').each(function () {\r\n                            if ");
            WriteLiteral("($(this).is(\':checked\')) {\r\n                                rights.push(\'#\'+$(this).val())\r\n                            }\r\n                        })\r\n                        ldCodes.push(v + rights.join(\'\'));\r\n                    }\r\n                });\r\n     \r\n                $.ajax({\r\n                    url: \'");
#nullable restore
#line 291 "G:\Code\DCC_押金服务\DrabeNex.Web\Views\Infrastructure\RoleInfo.cshtml"
                     Write(Url.Action("_SetRoleDataAreaCodes", "Infrastructure"));

#line default
#line hidden
#nullable disable
            WriteLiteral("\',\r\n                    type: \'post\',\r\n                    data: { id: \'");
#nullable restore
#line 293 "G:\Code\DCC_押金服务\DrabeNex.Web\Views\Infrastructure\RoleInfo.cshtml"
                          Write(Model.Result.ID);

#line default
#line hidden
#nullable disable
            WriteLiteral("\', dataAreaCodes: ldCodes.join() },\r\n                    success:function(r)\r\n                    {\r\n                        if(r.IsError)\r\n                        {\r\n                            iDialog.alert({ message: r.Message });\r\n                        }else{\r\n                            iDialog.alert(\'保存业务范围成功\').on(function () {\r\n                                window.location.reload();\r\n                            });\r\n                        }\r\n                    }\r\n                });\r\n            });\r\n            \r\n        });\r\n\r\n\r\n    </script>\r\n");
#nullable restore
#line 324 "G:\Code\DCC_押金服务\DrabeNex.Web\Views\Infrastructure\RoleInfo.cshtml"
    });
    

#line default
#line hidden
#nullable disable
            WriteLiteral(" \r\n<section class=\"panel\">\r\n    <header class=\"panel-heading\">\r\n        <a");
            BeginWriteAttribute("href", " href=\"", 9182, "\"", 9231, 1);
#nullable restore
#line 327 "G:\Code\DCC_押金服务\DrabeNex.Web\Views\Infrastructure\RoleInfo.cshtml"
WriteAttributeValue("", 9189, Url.Action("RoleIndex", "Infrastructure"), 9189, 42, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral("><i class=\"fa fa-chevron-left\"></i> 返回</a> |  <i class=\"fa fa-chevron-circle-right\"></i>    ");
#nullable restore
#line 327 "G:\Code\DCC_押金服务\DrabeNex.Web\Views\Infrastructure\RoleInfo.cshtml"
                                                                                                                                           Write(string.IsNullOrEmpty(Model.Result.ID)?"新角色":Model.Result.Name);

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n    </header>\r\n    <section class=\"panel\">\r\n\r\n        <header class=\"panel-heading text-right\">\r\n\r\n            <ul class=\"nav nav-tabs pull-left\">\r\n                ");
#nullable restore
#line 333 "G:\Code\DCC_押金服务\DrabeNex.Web\Views\Infrastructure\RoleInfo.cshtml"
           Write(Html.TabFor("", "#box-log", "fa fa-comments text-default", "active", false, false));

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n                ");
#nullable restore
#line 334 "G:\Code\DCC_押金服务\DrabeNex.Web\Views\Infrastructure\RoleInfo.cshtml"
           Write(Html.TabFor("角色", "#box-1", "fa fa-graduation-cap text-default", "active", true, false));

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n");
#nullable restore
#line 335 "G:\Code\DCC_押金服务\DrabeNex.Web\Views\Infrastructure\RoleInfo.cshtml"
                if (!string.IsNullOrEmpty(Model.Result.ID))
                { 

#line default
#line hidden
#nullable disable
#nullable restore
#line 336 "G:\Code\DCC_押金服务\DrabeNex.Web\Views\Infrastructure\RoleInfo.cshtml"
               Write(Html.TabFor("菜单资源", "#box-2", "fa fa-list text-default", "active", false, false));

#line default
#line hidden
#nullable disable
#nullable restore
#line 336 "G:\Code\DCC_押金服务\DrabeNex.Web\Views\Infrastructure\RoleInfo.cshtml"
                                                                                                    
                    

#line default
#line hidden
#nullable disable
#nullable restore
#line 337 "G:\Code\DCC_押金服务\DrabeNex.Web\Views\Infrastructure\RoleInfo.cshtml"
               Write(Html.TabFor("请求资源", "#box-4", "fa fa-random text-default", "active", false, false));

#line default
#line hidden
#nullable disable
#nullable restore
#line 337 "G:\Code\DCC_押金服务\DrabeNex.Web\Views\Infrastructure\RoleInfo.cshtml"
                                                                                                         
                    

#line default
#line hidden
#nullable disable
#nullable restore
#line 338 "G:\Code\DCC_押金服务\DrabeNex.Web\Views\Infrastructure\RoleInfo.cshtml"
               Write(Html.TabFor("业务范围", "#box-5", "fa fa-sitemap text-default", "active", false, false));

#line default
#line hidden
#nullable disable
#nullable restore
#line 338 "G:\Code\DCC_押金服务\DrabeNex.Web\Views\Infrastructure\RoleInfo.cshtml"
                                                                                                      
                    

#line default
#line hidden
#nullable disable
#nullable restore
#line 339 "G:\Code\DCC_押金服务\DrabeNex.Web\Views\Infrastructure\RoleInfo.cshtml"
               Write(Html.TabFor("已有用户", "#box-3", "fa fa-users text-default", "active", false, false));

#line default
#line hidden
#nullable disable
#nullable restore
#line 339 "G:\Code\DCC_押金服务\DrabeNex.Web\Views\Infrastructure\RoleInfo.cshtml"
                                                                                                    

#line default
#line hidden
#nullable disable
#nullable restore
#line 340 "G:\Code\DCC_押金服务\DrabeNex.Web\Views\Infrastructure\RoleInfo.cshtml"
    }

#line default
#line hidden
#nullable disable
            WriteLiteral("            </ul>\r\n\r\n\r\n        </header>\r\n\r\n        <div class=\"tab-content\">\r\n            ");
#nullable restore
#line 346 "G:\Code\DCC_押金服务\DrabeNex.Web\Views\Infrastructure\RoleInfo.cshtml"
       Write(await Html.PartialAsync("_Log", Model.BuildActLogQuery("角色信息", "Sys_Role")));

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n            ");
#nullable restore
#line 347 "G:\Code\DCC_押金服务\DrabeNex.Web\Views\Infrastructure\RoleInfo.cshtml"
       Write(await Html.PartialAsync("Tabs/RoleEdit",Model));

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n");
#nullable restore
#line 348 "G:\Code\DCC_押金服务\DrabeNex.Web\Views\Infrastructure\RoleInfo.cshtml"
            if (!string.IsNullOrEmpty(Model.Result.ID))
            {

#line default
#line hidden
#nullable disable
#nullable restore
#line 349 "G:\Code\DCC_押金服务\DrabeNex.Web\Views\Infrastructure\RoleInfo.cshtml"
           Write(await Html.PartialAsync("Tabs/ResList",Model));

#line default
#line hidden
#nullable disable
#nullable restore
#line 349 "G:\Code\DCC_押金服务\DrabeNex.Web\Views\Infrastructure\RoleInfo.cshtml"
                                                               

#line default
#line hidden
#nullable disable
#nullable restore
#line 350 "G:\Code\DCC_押金服务\DrabeNex.Web\Views\Infrastructure\RoleInfo.cshtml"
           Write(await Html.PartialAsync("Tabs/RequestResList",Model));

#line default
#line hidden
#nullable disable
#nullable restore
#line 350 "G:\Code\DCC_押金服务\DrabeNex.Web\Views\Infrastructure\RoleInfo.cshtml"
                                                                      

#line default
#line hidden
#nullable disable
#nullable restore
#line 351 "G:\Code\DCC_押金服务\DrabeNex.Web\Views\Infrastructure\RoleInfo.cshtml"
           Write(await Html.PartialAsync("Tabs/MemberList",Model));

#line default
#line hidden
#nullable disable
#nullable restore
#line 351 "G:\Code\DCC_押金服务\DrabeNex.Web\Views\Infrastructure\RoleInfo.cshtml"
                                                               

#line default
#line hidden
#nullable disable
#nullable restore
#line 352 "G:\Code\DCC_押金服务\DrabeNex.Web\Views\Infrastructure\RoleInfo.cshtml"
           Write(await Html.PartialAsync("Tabs/RoleDataAreaEditList", Model));

#line default
#line hidden
#nullable disable
#nullable restore
#line 352 "G:\Code\DCC_押金服务\DrabeNex.Web\Views\Infrastructure\RoleInfo.cshtml"
                                                                         
            }

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n        </div>\r\n\r\n    </section>\r\n</section>");
        }
        #pragma warning restore 1998
        private string BackUrlScript()
        {
            string url = Model.BackUrl;
            if (!string.IsNullOrEmpty(url) && !Url.IsLocalUrl(url)
                && !(global::System.Uri.TryCreate(url, global::System.UriKind.Absolute, out var uri)
                     && (uri.Scheme == global::System.Uri.UriSchemeHttp || uri.Scheme == global::System.Uri.UriSchemeHttps)))
            {
                url = Url.Action("RoleIndex", "Infrastructure");
            }
            return global::System.Text.Encodings.Web.JavaScriptEncoder.Default.Encode(url ?? string.Empty);
        }
        #nullable restore
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.ViewFeatures.IModelExpressionProvider ModelExpressionProvider { get; private set; } = default!;
        #nullable disable
        #nullable restore
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IUrlHelper Url { get; private set; } = default!;
        #nullable disable
        #nullable restore
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IViewComponentHelper Component { get; private set; } = default!;
        #nullable disable
        #nullable restore
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IJsonHelper Json { get; private set; } = default!;
        #nullable disable
        #nullable restore
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<DrabeNex.DccService.Models.Infrastructure.RoleInfoModel> Html { get; private set; } = default!;
        #nullable disable
    }
}
#pragma warning restore 1591
