/*
 * Exercises the device plugin over HTTP against one running service signed in as the admin. It
 * covers categories, meta tags, installation positions, devices, point tables with their device
 * bindings, data records and the dynamic data page. Results are checked both through JSON replies
 * and by matching fragments of the rendered HTML pages. The DDOut and DDHOut outputs are read
 * through fresh, unsigned clients. Two tests need no service: one runs the LiteDB adapter on a
 * scratch database file, the other checks the meta list models' paging limits. Records are built
 * from Unique codes so that tests sharing the host do not collide.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using DrabeNex.Dcc.Tests.Core;
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Connector.DBLite.LiteDB;
using DrabeNex.DccService.Models.Device;
using LiteDB;
using Xunit;
using static DrabeNex.Dcc.Tests.Service.ServiceReplies;

namespace DrabeNex.Dcc.Tests.Service
{
    /// <summary>One service for the device plugin tests, signed in as the seeded admin.</summary>
    public sealed class DevicePluginService : AdminService { }

    /// <summary>The device plugin's jobs (Device/* pages and actions, OS/DD*Out), through the running service.</summary>
    public class DeviceTests : IClassFixture<DevicePluginService>
    {
        private readonly DevicePluginService _service;
        private readonly HttpClient _admin;

        public DeviceTests(DevicePluginService service)
        {
            _service = service;
            _admin = service.Admin;
        }

        /// <summary>
        /// Form fields are url-encoded and sent with the admin client. A null form posts an empty
        /// body, which is how the Clear actions are called.
        /// </summary>
        private async Task<JsonElement> Post(string path, Dictionary<string, string> form = null) =>
            await Read(await _admin.PostAsync(path, new FormUrlEncodedContent(form ?? new Dictionary<string, string>())));

        private async Task<string> NewCategory(string name, string code, Dictionary<string, string> more = null)
        {
            // Name, Code and Status 1 go out on every call.
            var form = new Dictionary<string, string> { ["Name"] = name, ["Code"] = code, ["Status"] = "1" };
            // Entries in more override these fields or add to them, for example ParentId for a
            // child category.
            foreach (var pair in more ?? new Dictionary<string, string>()) form[pair.Key] = pair.Value;
            return Ok(await Post("/Device/_DeviceCategoryInfo", form)).GetProperty("ID").GetString();
        }

        /// <summary>
        /// The default empty ParentId makes a top-level tag.
        /// </summary>
        private async Task<string> NewMeta(string name, string code, string parentId = "") =>
            Ok(await Post("/Device/_MetaInfo", new() { ["Name"] = name, ["Code"] = code, ["ParentId"] = parentId })).GetProperty("ID").GetString();

        private async Task<string> NewDevice(Dictionary<string, string> form) =>
            Ok(await Post("/Device/_DeviceInfo", form)).GetProperty("ID").GetString();

        /// <summary>A new point table's ID, read from the list (the save reply carries none).</summary>
        private async Task<string> NewPointTable(string name, string code)
        {
            // Locked false is sent so the table gives out data; the binding test later locks it to
            // see the output go empty.
            Ok(await Post("/Device/DevicePointTableSubmit", new() { ["Name"] = name, ["Code"] = code, ["Locked"] = "false" }));
            // The list is filtered by the unique code, so the page should hold only this table's
            // links.
            var list = await Page(_admin, "/Device/DevicePointTableIndex?keywords=" + code);
            // The first DevicePointTableBind link holding a 36-character lower-case GUID gives the
            // ID. If no link matches, the result is an empty string.
            return Regex.Match(list, @"DevicePointTableBind/([0-9a-f-]{36})").Groups[1].Value;
        }

        /// <summary>The code the service gave the device with this SN, as offered for binding.</summary>
        private async Task<string> DeviceCode(string pointTableId, string sn)
        {
            // BindGetSelect offers the devices still open for binding to this table.
            var offered = Ok(await Post("/Device/BindGetSelect", new() { ["id"] = pointTableId, ["pageSize"] = "50" })).GetProperty("resultList");
            // Single requires the SN to appear exactly once on the first 50 offers, and that
            // entry's ID is the device code.
            return offered.EnumerateArray().Single(d => d.GetProperty("SN").GetString() == sn).GetProperty("ID").GetString();
        }

        private async Task<JsonElement> Anonymous(string path)
        {
            // The new client carries no sign-in cookies, and it is disposed once the reply is
            // read.
            using var client = _service.Host.CreateClient();
            return await Read(await client.GetAsync(path));
        }

        [Fact]
        public async Task ACategoryIsSavedReadDisabledAndShownInTheTree()
        {
            var code = Unique("C");
            // ParameterStr and ModuleStr are JSON text fields; the read below gets them back as
            // the Parameters and Modules objects.
            var id = await NewCategory("电表" + code, code, new() { ["ParameterStr"] = "{\"BaudRate\":\"9600\"}", ["ModuleStr"] = "[{\"SN\":\"M1\",\"HardwareType\":1,\"Status\":1}]" });
            // The child's code extends the parent's with -1, which keeps it unique too.
            var child = await NewCategory("子类" + code, code + "-1", new() { ["ParentId"] = id });

            var read = Ok(await Post("/Device/_GetDeviceCategoryById", new() { ["id"] = id }));
            Assert.Equal("9600", read.GetProperty("Parameters").GetProperty("BaudRate").GetString());
            Assert.Equal("M1", read.GetProperty("Modules")[0].GetProperty("SN").GetString());
            // A second category with the same code is refused.
            Refused(await Post("/Device/_DeviceCategoryInfo", new() { ["Name"] = "重复", ["Code"] = code }), "已存在的编码");
            // A category without a code is refused.
            Refused(await Post("/Device/_DeviceCategoryInfo", new() { ["Name"] = "无编码" }), "缺少参数");

            // Status 2 disables only the child.
            Ok(await Post("/Device/_DeviceCategoryStatus", new() { ["id"] = child, ["status"] = "2" }));
            Assert.Equal(2, Ok(await Post("/Device/_GetDeviceCategoryById", new() { ["id"] = child })).GetProperty("Status").GetInt32());
            var tree = await Page(_admin, "/Device/DeviceCategoryIndex");
            // The tree page must hold the child row with exactly this markup, including its 35px
            // left padding.
            Assert.Contains($"data-id=\"{child}\" data-name=\"子类{code}\" style=\"padding-left:35px\"", tree);
        }

        [Fact]
        public async Task AMetaTagIsSavedUnderAParentAndListedThere()
        {
            var code = Unique("M");
            // A top-level tag.
            var parent = await NewMeta("泵" + code, code);
            // The child's code also extends the parent's with -1.
            var child = await NewMeta("叶轮" + code, code + "-1", parent);
            // Like categories, meta tags refuse a repeated code.
            Refused(await Post("/Device/_MetaInfo", new() { ["Name"] = "重复", ["Code"] = code }), "已存在的编码");

            // Listing by parentId shows the tags under that parent.
            var under = await Page(_admin, "/Device/MetaIndex?parentId=" + parent);
            Assert.Contains("叶轮" + code, under);
            // The parent is shown in Name(Code) form, for example a name ending in M1 with code M1
            // gives "泵M1(M1)".
            Assert.Contains($"泵{code}({code})", under);
            // Without a parentId the list leaves out the child.
            Assert.DoesNotContain("叶轮" + code, await Page(_admin, "/Device/MetaIndex"));
            // An unknown parent id gives the empty-list text.
            Assert.Contains("暂无元", await Page(_admin, "/Device/MetaIndex?parentId=" + Unique("gone")));
            // The child's edit page shows its parent in the same Name(Code) form.
            Assert.Contains($"泵{code}({code})", await Page(_admin, "/Device/MetaInfo?id=" + child));

            // kw matches both tags, since the child's code contains the parent's, and notContainId
            // names the parent. The empty result shows that the child is left out along with the
            // excluded id.
            var paged = Ok(await Post("/Device/_PagedMetaList", new() { ["kw"] = code, ["notContainId"] = parent })).GetProperty("resultList");
            Assert.Equal(0, paged.GetArrayLength());
            // Searching for the child's own code finds it as the first row.
            var row = Ok(await Post("/Device/_PagedMetaList", new() { ["kw"] = code + "-1" })).GetProperty("resultList")[0];
            // In the paged list, ParentId carries the parent's display form rather than its id.
            Assert.Equal($"泵{code}({code})", row.GetProperty("ParentId").GetString());
        }

        [Fact]
        public async Task APositionIsSavedAndListedByItsCode()
        {
            var code = Unique("P");
            // The reply carries the new position's ID.
            var id = Ok(await Post("/Device/_InstallationPositionInfo", new() { ["Code"] = code, ["Name"] = "机房" + code, ["Status"] = "1" })).GetProperty("ID").GetString();

            Assert.Contains("机房" + code, await Page(_admin, "/Device/InstallationPositionIndex?kw=" + code));
            Assert.Contains("机房" + code, await Page(_admin, "/Device/InstallationPositionInfo?id=" + id));
            Ok(await Post("/Device/_InstallationPositionStatus", new() { ["id"] = id, ["status"] = "2" }));
            // Once disabled (status 2), the position drops out of the status 1 list.
            Assert.DoesNotContain("机房" + code, await Page(_admin, $"/Device/InstallationPositionIndex?kw={code}&status=1"));
            // It still shows when the list is filtered by status 2.
            Assert.Contains("机房" + code, await Page(_admin, $"/Device/InstallationPositionIndex?kw={code}&status=2"));
        }

        [Fact]
        public async Task ADeviceIsNumberedAndShownWithItsCategoryMetaAndPosition()
        {
            var code = Unique("D");
            var category = await NewCategory("水表" + code, code);
            var meta = await NewMeta("泵" + code, code);
            // The position is created with the same code that the device's Location holds below.
            Ok(await Post("/Device/_InstallationPositionInfo", new() { ["Code"] = code, ["Name"] = "B区" + code, ["Status"] = "1" }));
            var sn = Unique("SN");
            // The reply carries the new device's ID.
            var id = await NewDevice(new() { ["DeviceCategoryId"] = category, ["SN"] = sn, ["MetaId"] = meta, ["Location"] = code, ["Protocal"] = "modbus", ["ParameterStr"] = "{\"Port\":\"COM3\"}", ["Status"] = "1" });

            var list = await Page(_admin, "/Device/DeviceIndex?categoryId=" + category);
            // The list row links to the device, showing a generated six-digit number that starts
            // with 1. After it come the SN, the category name, the meta in Name(Code) form, and
            // the name of the position whose code is in Location.
            Assert.Matches(new Regex($@"<a href=""/Device/DeviceInfo/{id}"">1\d{{5}}</a></td>\s*<td>{sn}</td>\s*<td>水表{code}</td>\s*<td>泵{code}\({code}\)</td>\s*<td>B区{code}</td>"), list);
            var info = await Page(_admin, "/Device/DeviceInfo?id=" + id);
            // On the edit page the category option is preselected, and its data-pid is empty
            // because the category is top level.
            Assert.Contains($"<option value=\"{category}\" data-pid=\"\" selected=\"selected\">水表{code}</option>", info);
            Assert.Contains($"泵{code}({code})", info);
            // ParameterStr comes back as JSON with free whitespace, so the pattern allows line
            // breaks and indenting inside the braces.
            Assert.Matches(new Regex(@"name=""ParameterStr""[^>]*>\{\s*""Port"":\s*""COM3""\s*\}</textarea>"), info);

            // The old token is matched with any number of hex digits, so even an empty token is
            // captured.
            var token = Regex.Match(info, "<code>([0-9a-f]*)</code>").Groups[1].Value;
            Ok(await Post("/Device/_ChangeDeviceToken", new() { ["id"] = id }));
            // The new token must be exactly 32 hex digits and differ from the old one.
            var changed = Regex.Match(await Page(_admin, "/Device/DeviceInfo?id=" + id), "<code>([0-9a-f]{32})</code>").Groups[1].Value;
            Assert.NotEqual(token, changed);

            Ok(await Post("/Device/_DeviceStatus", new() { ["id"] = id, ["status"] = "2" }));
            // A disabled device drops out of the status 1 list.
            Assert.DoesNotContain(sn, await Page(_admin, $"/Device/DeviceIndex?categoryId={category}&status=1"));
            // In use, the category and the meta cannot be cleared, nor the category deleted.
            Refused(await Post("/Device/_DeviceCategoryClear"), "活动状态的不允许删除");
            Refused(await Post("/Device/_MetaClear"), "活动状态的不允许删除");
            // The delete reply is not an error, yet the read afterwards still returns the category
            // with its code.
            Ok(await Post("/Device/_DeviceCategoryDel", new() { ["id"] = category }));
            Assert.Equal(code, Ok(await Post("/Device/_GetDeviceCategoryById", new() { ["id"] = category })).GetProperty("Code").GetString());

            // A device saved from a form that still offered a meta deleted meanwhile opens without it.
            var gone = await NewMeta("阀" + code, code + "-gone");
            Ok(await Post("/Device/_MetaDel", new() { ["id"] = gone }));
            // The form still names the deleted tag as MetaId, and the save succeeds anyway.
            var orphan = await NewDevice(new() { ["DeviceCategoryId"] = category, ["SN"] = Unique("SN"), ["MetaId"] = gone, ["Status"] = "1" });
            // ParameterStr on the page shows the edit form rendered despite the missing meta.
            Assert.Contains("ParameterStr", await Page(_admin, "/Device/DeviceInfo?id=" + orphan));

            // Saving over a device or a position deleted meanwhile is refused, not reported as saved.
            Ok(await Post("/Device/_DelDevice", new() { ["id"] = orphan }));
            Refused(await Post("/Device/_DeviceInfo", new() { ["ID"] = orphan, ["SN"] = "x", ["Status"] = "1" }), "记录不存在");
            // The -p suffix keeps this position's code apart from the one the device uses.
            var position = Ok(await Post("/Device/_InstallationPositionInfo", new() { ["Code"] = code + "-p", ["Name"] = "C区", ["Status"] = "1" })).GetProperty("ID").GetString();
            Ok(await Post("/Device/_InstallationPositionDel", new() { ["id"] = position }));
            Refused(await Post("/Device/_InstallationPositionInfo", new() { ["ID"] = position, ["Code"] = code + "-p", ["Name"] = "C区", ["Status"] = "1" }), "记录不存在");
        }

        [Fact]
        public async Task APointTableIsBoundToADeviceAndReadThroughDDOut()
        {
            var code = Unique("T");
            var sn = Unique("SN");
            // A device with only an SN and a status, no category.
            await NewDevice(new() { ["SN"] = sn, ["Status"] = "1" });
            var table = await NewPointTable("测点" + code, code);
            // A point table refuses a repeated code.
            Refused(await Post("/Device/DevicePointTableSubmit", new() { ["Name"] = "重复", ["Code"] = code }), "测点编号已存在");
            // The device's service-given code is found through the binding offer.
            var deviceCode = await DeviceCode(table, sn);

            // One device code is bound through the codes field.
            Ok(await Post("/Device/BindSubmitSelect", new() { ["id"] = table, ["codes"] = deviceCode }));
            // The binding page then lists the bound device.
            Assert.Contains($"data-code=\"{deviceCode}\"", await Page(_admin, "/Device/DevicePointTableBind?id=" + table));
            var offered = Ok(await Post("/Device/BindGetSelect", new() { ["id"] = table, ["pageSize"] = "50" })).GetProperty("resultList");
            // Once bound, the device is no longer offered.
            Assert.DoesNotContain(deviceCode, offered.EnumerateArray().Select(d => d.GetProperty("ID").GetString()));

            // Before any record exists, the bound device yields an empty array.
            Assert.Equal(0, Ok(await Anonymous("/OS/DDOut?code=" + code)).GetArrayLength());
            Ok(await Post("/Device/_DataRecordInfo", new() { ["DeviceCode"] = deviceCode, ["Data1"] = "EPC-1" }));
            // The 20 ms pause gives the two records distinct AddTime values, so which one is
            // newest is well defined.
            await Task.Delay(20);
            Ok(await Post("/Device/_DataRecordInfo", new() { ["DeviceCode"] = deviceCode, ["Data1"] = "EPC-2" }));

            // The newest record of each bound device, as [device code, data, time].
            var latest = Ok(await Anonymous("/OS/DDOut?code=" + code)).EnumerateArray().Single();
            Assert.Equal(deviceCode, latest.GetProperty("DeviceCode").GetString());
            // Only EPC-2, the later of the two records, comes out, with Data1 returned as TagEPC.
            Assert.Equal("EPC-2", latest.GetProperty("TagEPC").GetString());
            // DDHOut reads the second before the timestamp.
            var second = latest.GetProperty("AddTime").GetDateTimeOffset().ToUnixTimeSeconds();
            // A timestamp one second past the record's second includes it: a record at second 1000
            // is found with 1001.
            Assert.Contains("EPC-2", Ok(await Anonymous($"/OS/DDHOut?code={code}&timestamp={second + 1}")).EnumerateArray().Select(r => r.GetProperty("TagEPC").GetString()));
            // A timestamp five seconds earlier, 995 in that example, finds nothing for this table.
            Assert.Equal(0, Ok(await Anonymous($"/OS/DDHOut?code={code}&timestamp={second - 5}")).GetArrayLength());
            // A request without a table code is refused.
            Refused(await Anonymous("/OS/DDOut"), "点表编号不能为空");

            // A locked table gives nothing out; unbinding leaves it empty.
            Ok(await Post("/Device/DevicePointTableSubmit", new() { ["ID"] = table, ["Name"] = "测点" + code, ["Code"] = code, ["Locked"] = "true" }));
            // Once locked, the table's output is empty even though the device is still bound.
            Assert.Equal(0, Ok(await Anonymous("/OS/DDOut?code=" + code)).GetArrayLength());
            // Unbinding takes a single device code in the field code, not codes.
            Ok(await Post("/Device/BindDeleteSelect", new() { ["id"] = table, ["code"] = deviceCode }));
            Assert.DoesNotContain($"data-code=\"{deviceCode}\"", await Page(_admin, "/Device/DevicePointTableBind?id=" + table));
            Ok(await Post("/Device/DevicePointTableDelete", new() { ["id"] = table }));
            // After deletion, the table's unique code appears nowhere on the index page.
            Assert.DoesNotContain(code, await Page(_admin, "/Device/DevicePointTableIndex"));
        }

        [Fact]
        public async Task ADataRecordIsSavedEditedAndListed()
        {
            var device = Unique("R");
            // Created with HasError 2, which the edit below changes to 1.
            var id = Ok(await Post("/Device/_DataRecordInfo", new() { ["DeviceCode"] = device, ["Data1"] = "10.5", ["Status"] = "1", ["HasError"] = "2" })).GetProperty("ID").GetString();

            // The edit sends every field again, along with the ID, and adds Data2.
            Ok(await Post("/Device/_DataRecordInfo", new() { ["ID"] = id, ["DeviceCode"] = device, ["Data1"] = "10.5", ["Data2"] = "改过", ["Status"] = "1", ["HasError"] = "1" }));
            var info = await Page(_admin, "/Device/DataRecordInfo?id=" + id);
            Assert.Contains("name=\"Data2\" value=\"改过\"", info);
            // The edit page shows HasError 1 as the selected option with value 1.
            Assert.Contains("<option value=\"1\" selected=\"selected\">是</option>", info);
            // The list row shows the device code as a link, followed by Data1 and Data2.
            Assert.Matches(new Regex($@">{device}</a></td>\s*<td>10.5</td>\s*<td>改过</td>"), await Page(_admin, "/Device/DataRecordIndex?kw=" + device));

            Ok(await Post("/Device/_DataRecordStatus", new() { ["id"] = id, ["status"] = "2" }));
            // A record with status 2 drops out of the status 1 list.
            Assert.DoesNotContain($">{device}</a>", await Page(_admin, $"/Device/DataRecordIndex?kw={device}&status=1"));
            Ok(await Post("/Device/_DelDataRecord", new() { ["id"] = id }));
            // After deletion the record is gone from the unfiltered list too.
            Assert.DoesNotContain($">{device}</a>", await Page(_admin, "/Device/DataRecordIndex?kw=" + device));
        }

        [Fact]
        public async Task TheDynamicDataPageListsACategorysTableNewestFirst()
        {
            // The category's code names the table: here the data records' own collection.
            await NewCategory("上传数据", "DataRecord", new() { ["Map"] = "{\"DeviceCode\":\"设备编码\",\"Data1\":\"读数\",\"AddTime\":\"上传时间\"}" });
            var device = Unique("Y");
            // The two records have one device code and are saved 20 ms apart, so their AddTime
            // values differ.
            Ok(await Post("/Device/_DataRecordInfo", new() { ["DeviceCode"] = device, ["Data1"] = "older" }));
            await Task.Delay(20);
            Ok(await Post("/Device/_DataRecordInfo", new() { ["DeviceCode"] = device, ["Data1"] = "newer" }));

            var page = await Page(_admin, "/Device/DynamicDataList?tableName=DataRecord");
            // The header has the _id column first, then the mapped columns in Map order.
            Assert.Matches(new Regex(@"<th title=""_id"">主键</th>\s*<th title=""DeviceCode"">设备编码</th>\s*<th title=""Data1"">读数</th>\s*<th title=""AddTime"">上传时间</th>\s*</tr>"), page);
            // AddTime is shown as yyyy-MM-dd HH:mm:ss.
            Assert.Matches(new Regex($@"<td>{device}</td>\s*<td>newer</td>\s*<td>\d{{4}}-\d\d-\d\d \d\d:\d\d:\d\d</td>"), page);
            // newer appears earlier in the page text than older, so the rows come newest first.
            Assert.True(page.IndexOf("newer", StringComparison.Ordinal) < page.IndexOf("older", StringComparison.Ordinal));
            // An unknown table name gives a message naming it, not an error reply.
            Assert.Contains("没有编码为“nothing”", await Page(_admin, "/Device/DynamicDataList?tableName=nothing"));
        }

        [Fact]
        public async Task TheLocationRecordPageOpensWithItsFilters()
        {
            // No record matches these filters.
            var page = await Page(_admin, "/Device/LocationRecordIndex?deviceCode=X1&sTime=2024-01-01&eTime=2024-01-31");
            Assert.Contains("暂无定位数据", page);
            // The page still writes the filter values back into its form fields.
            Assert.Contains("name=\"deviceCode\" class=\"form-control input-sm\" placeholder=\"设备编码\" value=\"X1\"", page);
            Assert.Contains("value=\"2024-01-31\"", page);
        }

        [Fact]
        public void TheLiteDbAdapterRunsMongoJsonQueriesOnRawTables()
        {
            // A scratch folder holds the database file for this test.
            using var dir = new TestDirectory();
            using var db = new LiteDatabase(dir.File("kernel.db"));
            var start = new DateTime(2024, 5, 1, 8, 0, 0);
            // With BsonAutoId.ObjectId each row gets an ObjectId _id, which appears as 24
            // characters in the JSON checked below.
            var table = db.GetCollection("Meter", BsonAutoId.ObjectId);
            // Rows go in out of time order: 3.5 at 08:00, 4.5 at 08:02, then 1.5 at 08:01, so any
            // ordering must come from the sort.
            table.Insert(new BsonDocument { ["Temp"] = 3.5, ["AddTime"] = start });
            table.Insert(new BsonDocument { ["Temp"] = 4.5, ["AddTime"] = start.AddMinutes(2) });
            table.Insert(new BsonDocument { ["Temp"] = 1.5, ["AddTime"] = start.AddMinutes(1) });
            var adapter = new LiteContextAdapter(db);

            var pager = new PageInfo { PageIndex = 1, PageSize = 2 };
            // The filter and sort are Mongo-style JSON: {} matches every row, and {AddTime:-1}
            // sorts newest first. Page 1 of size 2 therefore holds 4.5 and then 1.5, while
            // pager.Total counts all 3. The rows go through System.Text.Json so they can be read
            // like a service reply.
            var rows = JsonDocument.Parse(System.Text.Json.JsonSerializer.Serialize(adapter.Query(pager, "Meter", "{}", "{AddTime:-1}"))).RootElement;
            Assert.Equal(3, pager.Total);
            Assert.Equal(new[] { 4.5, 1.5 }, rows.EnumerateArray().Select(r => r.GetProperty("Temp").GetDouble()));
            Assert.Equal(24, rows[0].GetProperty("_id").GetString().Length);
            // AddTime is compared after ToLocalTime, against the local DateTime that was inserted.
            Assert.Equal(start.AddMinutes(2), rows[0].GetProperty("AddTime").GetDateTime().ToLocalTime());

            // In ascending order, page 2 of size 2 holds only the third row, 4.5 at 08:02.
            var ascending = adapter.Query(new PageInfo { PageIndex = 2, PageSize = 2 }, "Meter", "{}", "{AddTime:1}");
            // Each row is a dictionary of field names to values.
            Assert.Equal(4.5, (double)((IDictionary<string, object>)ascending.Single())["Temp"]);
            // LiteDB's own expressions still pass through.
            var warm = new PageInfo { PageIndex = 1, PageSize = 10 };
            // $.Temp > 3 keeps 3.5 and 4.5, so Total is 2; the rows are not inspected.
            adapter.Query(warm, "Meter", "$.Temp > 3", "$.Temp");
            Assert.Equal(2, warm.Total);
        }

        [Fact]
        public void TheMetaListClampsItsPaging()
        {
            // Out-of-range input is clamped: page -1 becomes 1, and size 100 becomes 20.
            var model = new MetaIndexModel(-1, 100);
            Assert.Equal((1, 20), (model.Pager.PageIndex, model.Pager.PageSize));
            // Without a service, the model has no parents.
            Assert.Empty(model.Parents);
            // A size within range, 5, is kept.
            Assert.Equal(5, new MetaIndexModel(2, 5).Pager.PageSize);
            // A new MetaInfoModel already has a Result object.
            Assert.NotNull(new MetaInfoModel().Result);
        }
    }
}
