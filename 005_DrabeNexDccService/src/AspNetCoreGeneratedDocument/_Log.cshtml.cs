/*
 * Renders a log tab whose table body starts with a spinner row. A jQuery ready handler then posts
 * the model's Module and Table values to an action URL resolved at render time, and replaces the
 * spinner with one row per returned entry. The static markup and the script are written in pieces,
 * with the URL and the two serialized model values placed inside the script text, so those writes
 * must stay in this order to produce valid JavaScript.
 */
#pragma warning disable 1591

namespace AspNetCoreGeneratedDocument
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using global::System.Threading.Tasks;
    using global::Microsoft.AspNetCore.Mvc;
    using global::Microsoft.AspNetCore.Mvc.Rendering;
    using global::Microsoft.AspNetCore.Mvc.ViewFeatures;
#nullable restore
#line (1,2)-(9,21) "D:\Project\NETDotNet\DccService8\Views\Shared\_Log.cshtml"
using System;

#line default
#line hidden
#nullable disable
#nullable restore
#line (10,2)-(10,20) "D:\Project\NETDotNet\DccService8\Views\Shared\_Log.cshtml"
using DrabeNex.DccService.Models;

#line default
#line hidden
#nullable disable
    using global::Microsoft.AspNetCore.Http;

    /// <summary>
    /// Razor page typed to UserActLogModel, of which only the Module and Table properties are read.
    /// </summary>
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("Identifier", "/Views/Shared/_Log.cshtml")]
    [global::System.Runtime.CompilerServices.CreateNewOnMetadataUpdateAttribute]
    internal sealed class Views_Shared__Log : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<global::DrabeNex.DccService.Models.UserActLogModel>
    {
        #line hidden
        #pragma warning disable 0109
        /// <summary>
        /// The Razor runtime sets these properties by injection before ExecuteAsync runs; Url and
        /// Json are the ones this view uses.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInject]
        public new global::Microsoft.AspNetCore.Mvc.ViewFeatures.IModelExpressionProvider ModelExpressionProvider { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInject]
        public new global::Microsoft.AspNetCore.Mvc.IUrlHelper Url { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInject]
        public new global::Microsoft.AspNetCore.Mvc.IViewComponentHelper Component { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInject]
        public new global::Microsoft.AspNetCore.Mvc.Rendering.IJsonHelper Json { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInject]
        public new global::Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<DrabeNex.DccService.Models.UserActLogModel> Html { get; private set; }
        #pragma warning restore 0109
        #pragma warning disable 1998
        public override async global::System.Threading.Tasks.Task ExecuteAsync()
        {
// The spinner row spans all five columns so it lines up under the header until the response
// arrives.
WriteLiteral(@"<div class=""tab-pane fade"" id=""box-log"">
    <table class=""table table-striped  text-small"" style=""border:1px solid #e0e4e8"">
        <thead>
            <tr>
                <th width=""60"">序号</th>
                <th width=""120"">用户</th>
                <th width=""160"">操作时间</th>
                <th width=""120"">操作类型</th>
                <th>备注</th>
            </tr>
        </thead>

        <tbody id=""logPanel"">
 
        </tbody>

    </table>
</div>
<script type=""text/javascript"">
    $(function(){
        $('#logPanel').html('<tr><td colspan=""5""><i class=""fa fa-spinner fa-spin fa-fw""></i></td></tr>');
        $.ajax({
            url: """);
#nullable restore
#line (44,18)-(44,63) "D:\Project\NETDotNet\DccService8\Views\Shared\_Log.cshtml"
           // Setting area to empty targets the Infrastructure controller outside any area, so the
           // URL is the same whichever area page includes this view.
           Write(Url.Action("_GetUserActLogs", "Infrastructure", new { area = "" }));

#line default
#line hidden
#nullable disable
            WriteLiteral(@""",
            type: ""POST"",
            data: {
                module: ");
#nullable restore
#line (48,26)-(48,43) "D:\Project\NETDotNet\DccService8\Views\Shared\_Log.cshtml"
                   // Serializing as JSON writes a quoted, escaped JavaScript literal, so a string
                   // value cannot break out of the data object, and a null value becomes null.
                   Write(Json.Serialize(Model.Module));

#line default
#line hidden
#nullable disable
            WriteLiteral(", table: ");
#nullable restore
#line (48,54)-(48,70) "D:\Project\NETDotNet\DccService8\Views\Shared\_Log.cshtml"
                                                 Write(Json.Serialize(Model.Table));

#line default
#line hidden
#nullable disable
            // The success handler clears the panel first, so an error response or empty Data
            // leaves an empty table. Each value is HTML-escaped by setting it as text on a
            // detached div and reading back its markup. The for-in keys are strings, so parseInt
            // turns key "0" into row number 1.
            WriteLiteral(@"
            },
            success: function (r) {
                $('#logPanel').html('');
                if (!r.IsError && r.Data) {
                    var encodeText = function (s) {
                        return $('<div/>').text(String(s)).html();
                    };
                    var html = [];
                    for (var i in r.Data) {
                        html.push('<tr>');
                        html.push('  <td>' + (parseInt(i) + 1) + '</td>');
                        html.push('  <td>' + encodeText(r.Data[i].DisplayName) + '</td>');
                        html.push('  <td>' + encodeText(r.Data[i].ActTime) + '</td>');
                        html.push('  <td>' + encodeText(r.Data[i].ActType) + '</td>');
                        html.push('  <td>' + encodeText(r.Data[i].Remark) + '</td>');
                        html.push('</tr>');
                    }
                    $('#logPanel').html(html.join(''));

                }
            }
        });
       
    });
</script>");
        }
        #pragma warning restore 1998
    }
}
#pragma warning restore 1591
