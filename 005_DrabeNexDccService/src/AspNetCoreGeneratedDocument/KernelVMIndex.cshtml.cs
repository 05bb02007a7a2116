/*
 * Renders the list of virtual machines for one kernel held in Model.Result, with a back link to
 * the kernel list, and adds client script that calls two controller actions. ExecuteAsync writes
 * the page in a fixed order: the title and layout, a HeadContent section with styles, a javascript
 * section, then the panel with one table row per entry in Model.Result.VMS. Each row puts the
 * kernel name and the VM name into data attributes on its links. On a click, the script reads
 * those attributes and sends them through richAjax to _KernelVMStatus or PackageVM, then reloads
 * the page when the call succeeds. The injected Url helper builds both action addresses and the
 * back link.
 */
#pragma warning disable 1591

namespace AspNetCoreGeneratedDocument
{
    using global::System;
    using global::Microsoft.AspNetCore.Mvc;
    #line default
    #line hidden
    #nullable restore
    /// <summary>
    /// The Identifier metadata ties this class to the view path, so the view engine can find it
    /// when a controller returns this view.
    /// </summary>
    [global::System.Runtime.CompilerServices.CreateNewOnMetadataUpdateAttribute]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("Identifier", "/Views/Infrastructure/KernelVMIndex.cshtml")]
    internal sealed class Views_Infrastructure_KernelVMIndex : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<DrabeNex.DccService.Models.Infrastructure.KernelVMIndexModel>
    {
        #pragma warning disable 1998
        /// <summary>
        /// Model.Result and Model.Result.VMS must be non-null, or the header or the loop throws
        /// while rendering. An empty VMS gives a table with only its header row. The method awaits
        /// nothing, so warning 1998 is turned off around it.
        /// </summary>
        public override async global::System.Threading.Tasks.Task ExecuteAsync()
        {
#nullable restore
#line 2 "E:\Work\dcc\dcc-core\Service\Views\Infrastructure\KernelVMIndex.cshtml"
  
    // The layout reads the title from ViewBag. Both sections defined below must be rendered by
    // _SimpleLayout, because Razor fails the request when a defined section is left unrendered.
    ViewBag.Title = "内核虚拟机管理";
    Layout = "~/Views/Shared/_SimpleLayout.cshtml";

#line default
#line hidden
#nullable disable

            // A section body is a delegate that the layout runs where it calls RenderSection, so
            // these styles land in the layout's head rather than at this point in the output.
            DefineSection("HeadContent", async () => {
                WriteLiteral(@"
    <style type=""text/css"">
        .form-control {
            display: inline-block;
        }

        #ul_sku .btn-small {
            padding: 0 3px;
        }

        .input_sku {
            width: 30%;
            margin-right: 5px;
        }

        .input_sku_val {
            width: 60%;
            margin-left: 5px;
        }

        #ul_sku span {
            padding: 0 5px;
        }

        .img-del {
            padding-top: 60px;
        }
    </style>

");
            }
            );
            // The status handler takes data-id, data-kernel, data-vm and data-status from the
            // clicked link and posts them to the address written below. On success it reloads the
            // page, so the row is redrawn with its new state and link.
            DefineSection("javascript", async () => {
                WriteLiteral(@"

    <script>
        $(function () {


            $('[func=btnStatus]').click(function () {
                richAjax({ id: $(this).data('id'), kernel: $(this).data('kernel'), vm: $(this).data('vm'), status: $(this).data('status') }, '");
#nullable restore
#line 46 "E:\Work\dcc\dcc-core\Service\Views\Infrastructure\KernelVMIndex.cshtml"
                                                                                                                                                // Url.Action is resolved on the server and written
                                                                                                                                                // inside the JavaScript string quotes. If no route
                                                                                                                                                // matches, it returns null and nothing is written,
                                                                                                                                                // which leaves an empty address.
                                                                                                                                                Write(Url.Action("_KernelVMStatus", "Infrastructure"));

#line default
#line hidden
#nullable disable
                WriteLiteral(@"', false, true, true)
                    .Do($(this), function () {
                        window.location.reload();
                    });
            });

            $('[func=btnDownload]').click(function () {
                var ele = $(this);
                var kernel = ele.data('kernel');
                var vm = ele.data('vm');

                richAjax({ kernel: kernel, vm: vm },
                    '");
#nullable restore
#line 59 "E:\Work\dcc\dcc-core\Service\Views\Infrastructure\KernelVMIndex.cshtml"
                Write(Url.Action("PackageVM", "Infrastructure"));

#line default
#line hidden
#nullable disable
                // On success, res.Data.FilePath and res.Data.FileName fill a temporary anchor with
                // the download attribute. The script appends the anchor, clicks it and removes it,
                // which starts the file save without leaving the page, and then reloads. The last
                // lines bind checkboxes named id to the #selectAll control through selector.
                WriteLiteral(@"', false, true, true)
                    .Do(ele, function (res) {
                        var $a = $('<a></a>').attr({ target: '_blank', href: res.Data.FilePath, download: res.Data.FileName });

                        $('body').append($a);
                        $a[0].click();
                        $a.remove();

                        window.location.reload();
                    });
            });

            //全选反选
            var seltor = selector($('input[type=checkbox][name=id]'));
            seltor.eventWith($('#selectAll'));
        });
    </script>
");
            }
            );
            WriteLiteral("<section class=\"panel\">\r\n    <header class=\"panel-heading\">\r\n        <a");
            // Writes an href attribute with one value. BeginWriteAttribute, WriteAttributeValue
            // and EndWriteAttribute must stay paired, or the attribute's closing quote is never
            // written.
            BeginWriteAttribute("href", " href=\"", 2142, "\"", 2193, 1);
#nullable restore
#line 103 "E:\Work\dcc\dcc-core\Service\Views\Infrastructure\KernelVMIndex.cshtml"
// This is the back link to the kernel list. Passing false marks the value as not literal, so it is
// HTML-encoded inside the attribute.
WriteAttributeValue("", 2149, Url.Action("KernelIndex", "Infrastructure"), 2149, 44, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral("><i class=\"fa fa-chevron-left\"></i> 返回</a> |  <i class=\"fa fa-chevron-circle-right\"></i>    ");
            // The kernel name is placed inside bracket characters, and Write HTML-encodes the
            // joined string, so any markup in a name appears as text.
            Write("【" + Model.Result.Name + "】的虚拟机");
            WriteLiteral("\r\n    </header>\r\n\r\n\r\n\r\n    <div class=\"pull-out m-t-small tableContainer\">\r\n\r\n        <table class=\"table table-striped b-t text-small\">\r\n\r\n            <thead>\r\n                <tr>\r\n                    <th width=\"50\">序号</th>\r\n                    <th>\r\n                        名称\r\n                    </th>\r\n                    <th width=\"180\">IP</th>\r\n                    <th width=\"120\">SSL</th>\r\n                    <th width=\"180\">Token</th>\r\n                    <th width=\"80\">状态</th>\r\n                    <th width=\"100\"></th>\r\n                    <th width=\"50\"></th>\r\n                </tr>\r\n            </thead>\r\n\r\n            <tbody id=\"listPanel\">\r\n");
#nullable restore
#line 140 "E:\Work\dcc\dcc-core\Service\Views\Infrastructure\KernelVMIndex.cshtml"
                 // cnt starts at 1 and goes up once per row, so the first column numbers the
                 // machines 1, 2, 3 in the order of VMS.
                 int cnt = 1; 

#line default
#line hidden
#nullable disable
#nullable restore
#line 141 "E:\Work\dcc\dcc-core\Service\Views\Infrastructure\KernelVMIndex.cshtml"
                 foreach (var item in Model.Result.VMS)
                {

#line default
#line hidden
#nullable disable
            WriteLiteral("                    <tr>\r\n\r\n                        <td>");
#nullable restore
#line 144 "E:\Work\dcc\dcc-core\Service\Views\Infrastructure\KernelVMIndex.cshtml"
                       Write(cnt);

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\r\n\r\n                        <td>");
#nullable restore
#line 146 "E:\Work\dcc\dcc-core\Service\Views\Infrastructure\KernelVMIndex.cshtml"
                       Write(item.Name);

#line default
#line hidden
#nullable disable
            WriteLiteral(" </td>\r\n\r\n                        <td>");
#nullable restore
#line 148 "E:\Work\dcc\dcc-core\Service\Views\Infrastructure\KernelVMIndex.cshtml"
                       // A null or empty IP shows a fixed label instead of a blank cell. Any other
                       // value is written as it is, encoded.
                       Write(String.IsNullOrEmpty(item.IP) ? "本机" : item.IP);

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\r\n                        <td>");
#nullable restore
#line 149 "E:\Work\dcc\dcc-core\Service\Views\Infrastructure\KernelVMIndex.cshtml"
                       // SSL and Token are written as their string forms, HTML-encoded, with no
                       // masking.
                       Write(item.SSL);

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\r\n                        <td>");
#nullable restore
#line 150 "E:\Work\dcc\dcc-core\Service\Views\Infrastructure\KernelVMIndex.cshtml"
                       Write(item.Token);

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\r\n\r\n                        <td>\r\n                            ");
#nullable restore
#line 153 "E:\Work\dcc\dcc-core\Service\Views\Infrastructure\KernelVMIndex.cshtml"
                       // Enabled picks one of two status labels. The same flag then chooses which
                       // toggle link the row gets.
                       Write(item.Enabled ? "使用中" : "已禁用");

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n\r\n                        </td>\r\n\r\n                        <td>\r\n");
#nullable restore
#line 159 "E:\Work\dcc\dcc-core\Service\Views\Infrastructure\KernelVMIndex.cshtml"
                             // An enabled row gets the lock icon with data-status 2, and a
                             // disabled row gets the unlock icon with data-status 1. The script
                             // posts that number unchanged as status.
                             if (item.Enabled)
                            {

#line default
#line hidden
#nullable disable
            WriteLiteral("                                <a href=\"javascript:;\" func=\"btnStatus\" data-kernel=\"");
#nullable restore
#line 161 "E:\Work\dcc\dcc-core\Service\Views\Infrastructure\KernelVMIndex.cshtml"
                                                                                // The names go into data attributes that jQuery's
                                                                                // .data() reads back. .data() turns values that look
                                                                                // numeric into numbers, so a VM named 123 is posted
                                                                                // as the number 123, and data-status is posted as 1
                                                                                // or 2.
                                                                                Write(Model.Result.Name);

#line default
#line hidden
#nullable disable
            WriteLiteral("\" data-vm=\"");
#nullable restore
#line 161 "E:\Work\dcc\dcc-core\Service\Views\Infrastructure\KernelVMIndex.cshtml"
                                                                                                          Write(item.Name);

#line default
#line hidden
#nullable disable
            WriteLiteral("\" data-status=\"2\" class=\"active\"><i class=\"fa fa-lock\"></i> </a>\r\n                                ");
            WriteLiteral("|\r\n");
#nullable restore
#line 163 "E:\Work\dcc\dcc-core\Service\Views\Infrastructure\KernelVMIndex.cshtml"
                            }
                            else
                            {

#line default
#line hidden
#nullable disable
            WriteLiteral("                                <a href=\"javascript:;\" func=\"btnStatus\" data-kernel=\"");
#nullable restore
#line 166 "E:\Work\dcc\dcc-core\Service\Views\Infrastructure\KernelVMIndex.cshtml"
                                                                                Write(Model.Result.Name);

#line default
#line hidden
#nullable disable
            WriteLiteral("\" data-vm=\"");
#nullable restore
#line 166 "E:\Work\dcc\dcc-core\Service\Views\Infrastructure\KernelVMIndex.cshtml"
                                                                                                          Write(item.Name);

#line default
#line hidden
#nullable disable
            WriteLiteral("\" data-status=\"1\" class=\"active\"><i class=\"fa fa-unlock\"></i> </a>\r\n                                ");
            WriteLiteral("|\r\n");
#nullable restore
#line 168 "E:\Work\dcc\dcc-core\Service\Views\Infrastructure\KernelVMIndex.cshtml"
                            }

#line default
#line hidden
#nullable disable
            // The download link carries its own data-status, but the download handler reads only
            // data-kernel and data-vm.
            WriteLiteral("\r\n                            <a href=\"javascript:;\" func=\"btnDownload\" data-kernel=\"");
#nullable restore
#line 170 "E:\Work\dcc\dcc-core\Service\Views\Infrastructure\KernelVMIndex.cshtml"
                                                                               Write(Model.Result.Name);

#line default
#line hidden
#nullable disable
            WriteLiteral("\" data-vm=\"");
#nullable restore
#line 170 "E:\Work\dcc\dcc-core\Service\Views\Infrastructure\KernelVMIndex.cshtml"
                                                                                                         Write(item.Name);

#line default
#line hidden
#nullable disable
            WriteLiteral("\" data-status=\"1\" class=\"active\" title=\"打包成远程虚拟机\"><i class=\"fa fa-server\"></i></a>\r\n\r\n");
            // The row ends with an empty last column, to match the header's final unlabelled
            // 50-wide cell.
            WriteLiteral("                        </td>\r\n                        <td></td>\r\n\r\n                    </tr>\r\n");
#nullable restore
#line 177 "E:\Work\dcc\dcc-core\Service\Views\Infrastructure\KernelVMIndex.cshtml"
                    // The counter goes up after the row is written, so the next row shows the next
                    // number.
                    cnt++;
                }

#line default
#line hidden
#nullable disable
            WriteLiteral("            </tbody>\r\n\r\n        </table>\r\n\r\n    </div>\r\n\r\n</section>\r\n");
        }
        #pragma warning restore 1998
        /// <summary>
        /// The page activator sets these injected properties before ExecuteAsync runs. Url is the
        /// one this page calls, and it does so three times.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.ViewFeatures.IModelExpressionProvider ModelExpressionProvider { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IUrlHelper Url { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IViewComponentHelper Component { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IJsonHelper Json { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<DrabeNex.DccService.Models.Infrastructure.KernelVMIndexModel> Html { get; private set; }
    }
}
#pragma warning restore 1591
