/*
 * Drives the replacer, transmittal, collaboration and print tools through their own controls.
 * Select fills the client's selection with files, and a ToolRun opens the tool's form and is
 * handed steps in order. Some steps act on controls; others only test for a state the form must
 * reach before the next step. Field reaches private controls by name, FileAnswers queues the paths
 * handed to file dialogs in the order the dialogs open, and Messages collects the message texts,
 * which the tests compare as exact lists. After each run the tests read back the files, data
 * stores and virtual printer jobs the tools produced.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using DrabeNex.Dcc.Tests.Core;
using DrabeNex.DccCore;
using DrabeNex.DccCore.Utility;
using DrabeNex.DccOfficialTools.AdvanceReplacer;
using DrabeNex.DccOfficialTools.DeliveryList;
using DrabeNex.DccOfficialTools.MultiPersonCollaboration;
using DrabeNex.DccOfficialTools.TemplatePrint;
using DrabeNex.DccOfficialTools.TemplatePrint.FilePrinter;
using DrabeNex.DccShare;
using MiniExcelLibs;
using Xunit;
using static DrabeNex.Dcc.Tests.Net48.OfficeTools.ToolRun;

namespace DrabeNex.Dcc.Tests.Net48.OfficeTools
{
    /// <summary>
    /// The four office tools opened as the client's main window opens them, with the selection
    /// filled as the client fills it, and driven through their controls.
    /// </summary>
    public class OfficeToolsTests
    {
        /// <summary>
        /// Writes an .xlsx with one row per rule: its number, the text to find and the replacement.
        /// </summary>
        private static void RuleSheet(string path, params object[][] rules) =>
            MiniExcel.SaveAs(path, rules.Select(r => new Dictionary<string, object> { ["序号"] = r[0], ["查找内容"] = r[1], ["替换内容"] = r[2] }));

        [Fact]
        public void AdvancedReplaceAppliesTheRuleSheetToEveryFileCaseSensitiveOrNotAndAsRegex()
        {
            using var dir = new TestDirectory();
            File.WriteAllText(dir.File("说明.txt"), "Hello hello HELLO 2024-05-01");
            File.WriteAllText(dir.File("data.xml"), "<a>HELLO</a><d>1999-12-31</d>");
            // Three runs over the same two files, each starting from the last run's output. The
            // case-sensitive plain run changes only "hello". The case-ignoring run then turns
            // "Hello" and both "HELLO" into "hi". The regex run finds no "hello" left and rewrites
            // each date, so 2024-05-01 becomes 01.05.2024 through the $3.$2.$1 groups. The date
            // rule matches only as a regex, so the plain runs leave dates alone.
            RuleSheet(dir.File("rules.xlsx"), new object[] { 1, "hello", "hi" }, new object[] { 2, @"(\d{4})-(\d{2})-(\d{2})", "$3.$2.$1" });
            Select(dir.File("说明.txt"), dir.File("data.xml"));
            var after = new List<string>();
            AdvanceReplaceFrm frm = null;
            // Builds a step that sets both boxes and clicks btnSave; the expected strings show
            // that a checked ckbIgnoreCase gives the case-sensitive result.
            Func<bool> Start(bool caseSensitive, bool regex) => () =>
            {
                Field<AntdUI.Checkbox>(frm, "ckbIgnoreCase").Checked = caseSensitive;
                Field<AntdUI.Checkbox>(frm, "ckbRegex").Checked = regex;
                return Click(Field<Button>(frm, "btnSave"));
            };
            // A run counts as finished once btnSave shows "开始" again; only then are both files
            // read and recorded, one entry per run.
            Func<bool> Done = () =>
            {
                if (Field<Button>(frm, "btnSave").Text != "开始") return false;
                after.Add(File.ReadAllText(dir.File("说明.txt")) + " | " + File.ReadAllText(dir.File("data.xml")));
                return true;
            };
            var run = new ToolRun();
            // The answer to the dialog that opens when the rule-file box is double-clicked.
            run.FileAnswers.Enqueue(dir.File("rules.xlsx"));

            run.Show(() => frm = new AdvanceReplaceFrm(),
                () => DoubleClick(Field<Control>(frm, "txtReplaceContentFile")),
                () => Field<Control>(frm, "txtReplaceContentFile").Text == dir.File("rules.xlsx"),
                Start(caseSensitive: true, regex: false), Done,
                Start(caseSensitive: false, regex: false), Done,
                Start(caseSensitive: true, regex: true), Done);

            Assert.Equal(new[]
            {
                "Hello hi HELLO 2024-05-01 | <a>HELLO</a><d>1999-12-31</d>",
                "hi hi hi 2024-05-01 | <a>hi</a><d>1999-12-31</d>",
                "hi hi hi 01.05.2024 | <a>hi</a><d>31.12.1999</d>",
            }, after);
            // No message appeared in any of the three runs.
            Assert.Empty(run.Messages);
        }

        [Fact]
        public void AdvancedReplaceWithoutARuleFileSaysSoAndChangesNothing()
        {
            using var dir = new TestDirectory();
            File.WriteAllText(dir.File("a.txt"), "hello");
            Select(dir.File("a.txt"));
            var run = new ToolRun();
            AdvanceReplaceFrm frm = null;

            // The last step only waits for the first message.
            run.Show(() => frm = new AdvanceReplaceFrm(), () => Click(Field<Button>(frm, "btnSave")), () => run.Messages.Count > 0);

            Assert.Equal(new[] { "缺少替换内容文件" }, run.Messages);
            Assert.Equal("hello", File.ReadAllText(dir.File("a.txt")));
        }

        [Fact]
        public void ATransmittalIsSavedSentAndZippedWithItsFilledSheetAndFiles()
        {
            using var dir = new TestDirectory();
            // list.Path and history.Path are where the tool stores transmittals and sent records;
            // the saved list is read back below.
            using var list = new DataFile("Data", "AppData", "DeliveryList", "deliverylist.dat");
            using var history = new DataFile("Data", "AppData", "DeliveryList", "deliveryhistory.dat");
            File.WriteAllText(dir.File("总说明.txt"), "说明");
            // The second selected file does not exist on disk; it comes into being only through
            // the FileDownLoad handler.
            Select(dir.File("总说明.txt"), dir.File("桥墩图.pdf"));
            var pulled = new List<string>();
            DeliveryListSelectFrm select = null;
            DeliveryListFrm editor = null;
            var run = new ToolRun();
            // The answer to the dialog that asks where the zip goes.
            run.FileAnswers.Enqueue(dir.File("T01.zip"));

            // Create a new transmittal, wait for its editor, fill it in and save, wait for the
            // save message, send, and finish once the selection window hides.
            var result = run.Show(() =>
                {
                    select = new DeliveryListSelectFrm();
                    // The client pulls a file that is not on disk; here it is written at once.
                    select.FileDownLoad += file => { pulled.Add(file.Title); File.WriteAllText(file.LocalFileName, "pdf"); };
                    return select;
                },
                () => Click(Field<Button>(select, "btnCreateNew")),
                () => (editor = Window<DeliveryListFrm>()) != null,
                () =>
                {
                    Field<Control>(editor, "txtFileName").Text = "T01";
                    Field<Control>(editor, "txtContent").Text = "施工图第一批";
                    Field<Control>(editor, "txtCSDH").Text = "CS-001";
                    Field<Control>(editor, "txtBZ").Text = "张工";
                    Field<Control>(editor, "txtPZ").Text = "李总";
                    // The two checked boxes come back as Purpose 1 and 4.
                    Field<CheckBox>(editor, "chkGCK").Checked = true;
                    Field<CheckBox>(editor, "chkGCD").Checked = true;
                    return Click(Field<Button>(editor, "btnSave"));
                },
                () => run.Messages.Contains("保存成功!"),
                () => Click(Field<Button>(editor, "btnSend")),
                () => !select.Visible);

            Assert.Equal(DialogResult.OK, result);
            Assert.Equal(new[] { "保存成功!", "传送单生成完成" }, run.Messages);
            // Only the file missing from disk is pulled; the file already on disk is not.
            Assert.Equal(new[] { "桥墩图" }, pulled);
            var saved = File.ReadAllText(list.Path).ToObject<List<DeliveryListInfo>>().Single();
            // The project id is not typed into the editor, yet the saved record carries one.
            Assert.Equal(("T01", "prj-1", "CS-001"), (saved.Name, saved.ProjectId, saved.DeliveryListCode));
            Assert.Equal(new[] { 1, 4 }, saved.Purpose);
            ZipHelper.ExtractZip(dir.File("T01.zip"), dir.File("zip"));
            // The sort puts the sheet first and then the files by name, so the order of zip
            // extraction does not matter.
            Assert.Equal(new[] { "T01.xlsx", "总说明.txt", "桥墩图.pdf" }, Directory.GetFiles(dir.File("zip")).Select(Path.GetFileName).OrderBy(n => n == "T01.xlsx" ? 0 : 1).ThenBy(n => n));
            // Flattens every cell of every row to a string, so the checks below ignore where on
            // the sheet a value sits.
            var cells = MiniExcel.Query(dir.File("zip/T01.xlsx")).Cast<IDictionary<string, object>>().SelectMany(row => row.Values).Select(v => v?.ToString()).ToList();
            Assert.Contains("滨江大桥", cells);
            Assert.Contains("施工图第一批", cells);
            Assert.Contains("总说明", cells);
            Assert.Contains("S-桥墩图", cells);
            // The send leaves a Temp folder under the test binaries; deleting it keeps it from
            // later tests, and Delete throws if the folder is absent.
            Directory.Delete(Path.Combine(AppContext.BaseDirectory, "Temp"), true);

            // The history window lists the sent record by time, name and number.
            var rows = new List<string>();
            new ToolRun().Show(() => new DeliveryHistory(), () =>
            {
                var grid = Field<DataGridView>(Window<DeliveryHistory>(), "dgv");
                // Skip(1) drops each row's first cell, so the expected row holds only the name and
                // the number.
                rows.AddRange(grid.Rows.Cast<DataGridViewRow>().Select(r => string.Join(",", r.Cells.Cast<DataGridViewCell>().Skip(1).Select(c => c.FormattedValue))));
                return true;
            });
            Assert.Equal(new[] { "T01,CS-001" }, rows);
        }

        [Fact]
        public void ACollaborationLinkIsBuiltForTheChosenServerAndTheFileUploadedToIt()
        {
            using var dir = new TestDirectory();
            using var servers = new DataFile("Data", "AppData", "MultiPersonCollaboration", "servers.dat");
            // The collaboration server stand-in (stubs/CollaborationServer) on a free port.
            var url = $"http://127.0.0.1:{LoopbackPort.Free()}/";
            // For example, bin/Debug/net48 gives Parent.Name "Debug", so the server is taken from
            // the same configuration's output.
            var testBin = AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar);
            var standIn = Path.GetFullPath(Path.Combine(testBin, "../../../../../stubs/CollaborationServer/bin", new DirectoryInfo(testBin).Parent.Name, "net10.0"));
            using var server = Process.Start(new ProcessStartInfo("dotnet", $"CollaborationServer.dll --urls {url}") { WorkingDirectory = standIn, UseShellExecute = false, RedirectStandardOutput = true });
            using var http = new HttpClient { BaseAddress = new Uri(url) };
            try
            {
                // Polls the root until a request completes; only a connection failure counts as
                // not up, any status code counts as up, and it gives up after 20 seconds.
                SpinWait.SpinUntil(() => { try { http.GetAsync("").Wait(); return true; } catch (AggregateException) { return false; } }, 20000);
                // The link templates take the user id, file id and minutes as {0}, {1} and {2};
                // the first server is the one the form starts with, and the second points at the
                // started server.
                File.WriteAllText(servers.Path, "[" +
                    "{\"ID\":\"MimedexServer\",\"Name\":\"默认服务器\",\"CollaborationUrl\":\"http://127.0.0.1:9/c/{0}/{1}/{2}\",\"UploadUrl\":\"http://127.0.0.1:9/up\"}," +
                    $"{{\"ID\":\"local\",\"Name\":\"本地服务器\",\"CollaborationUrl\":\"{url}collaboration?uid={{0}}&file={{1}}&minutes={{2}}\",\"UploadUrl\":\"{url}upload\"}}]");
                File.WriteAllText(dir.File("模型.ifc"), "ISO-10303-21;");
                Select(dir.File("模型.ifc"));
                var file = TemporaryData.Instance.SelectedMap.Files[0];
                MultiPersonCollaborationFrm frm = null;
                var links = new List<string>();
                var run = new ToolRun();

                var result = run.Show(() => frm = new MultiPersonCollaborationFrm(),
                    () =>
                    {
                        // The 30 becomes the minutes part of both links.
                        Field<Control>(frm, "txtValidTime").Text = "30";
                        return DoubleClickRow(Field<DataGridView>(frm, "dgv"), 0);
                    },
                    () => Field<RichTextBox>(frm, "rtbLinks").Text != "",
                    () =>
                    {
                        links.Add(Field<RichTextBox>(frm, "rtbLinks").Text);
                        return Click(Field<Button>(frm, "dpdServerList"));
                    },
                    () =>
                    {
                        // The dropdown's menu is a private field of the control; while it has no
                        // items this step returns false.
                        var menu = Field<ContextMenuStrip>(Field(frm, "dpdServerList"), "_menu");
                        if (menu.Items.Count == 0) return false;
                        menu.Items.Cast<ToolStripItem>().Single(i => i.Text == "本地服务器").PerformClick();
                        links.Add(Field<RichTextBox>(frm, "rtbLinks").Text);
                        return Click(Field<Button>(frm, "btnStart"));
                    },
                    () => !frm.Visible);

                Assert.Equal(DialogResult.OK, result);
                Assert.Equal(new[] { $"http://127.0.0.1:9/c/user-7/{file.ID}/30", $"{url}collaboration?uid=user-7&file={file.ID}&minutes=30" }, links);
                Assert.Equal(new[] { "协作地址已复制" }, run.Messages);
                // The link serves the uploaded file.
                Assert.Equal("ISO-10303-21;", http.GetStringAsync(links[1]).Result);
            }
            finally
            {
                // Killed in finally so the server process does not outlive a failed assertion.
                if (!server.HasExited) server.Kill();
            }
        }

        private static void Png(string path, Color color)
        {
            // A 300×200 image at 72 dpi filled with one colour, so a page's share of that colour
            // shows that the image printed.
            using var bitmap = new Bitmap(300, 200);
            using (var g = Graphics.FromImage(bitmap)) g.Clear(color);
            bitmap.SetResolution(72, 72);
            bitmap.Save(path, ImageFormat.Png);
        }

        /// <summary>A one-page PDF holding a blue rectangle.</summary>
        private static void Pdf(string path)
        {
            // "0 0 1 rg" sets a blue fill and "re f" fills a 400×300 rectangle at 100,400; on the
            // 595×842 page that is 120000 of 500990 square points, about 24%.
            var content = "0 0 1 rg 100 400 400 300 re f";
            var objects = new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Contents 4 0 R >>",
                $"<< /Length {content.Length} >>\nstream\n{content}\nendstream",
            };
            // Offsets are counted in characters, which equal bytes because every character here is
            // ASCII and the file is written as ASCII.
            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (var i = 0; i < objects.Length; i++)
            {
                offsets.Add(pdf.Length);
                pdf.Append($"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
            }
            var xref = pdf.Length;
            // Object 0 is the free head entry, followed by one 20-byte entry per object with its
            // 10-digit offset; /Size counts object 0 too, so 4 objects give 5.
            pdf.Append($"xref\n0 {objects.Length + 1}\n0000000000 65535 f \n");
            foreach (var offset in offsets) pdf.Append($"{offset:D10} 00000 n \n");
            // startxref holds the character offset where the xref keyword begins.
            pdf.Append($"trailer\n<< /Size {objects.Length + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
            File.WriteAllText(path, pdf.ToString(), Encoding.ASCII);
        }

        /// <summary>
        /// Returns true so it can be handed to Show as a step.
        /// </summary>
        private static bool ChoosePrinter(FilePrinterFrm frm, string name = VirtualPrinter.Name)
        {
            Field<ListBox>(frm, "lstPrinters").SelectedItem = name;
            return true;
        }

        [Fact]
        public void FilesPrintDirectlyAndSheetRowsPrintOnTheTemplateToTheVirtualPrinter()
        {
            using var dir = new TestDirectory();
            File.WriteAllText(dir.File("施工说明.txt"), "施工说明：桥面铺装分两层施工。");
            Png(dir.File("照片.png"), Color.Red);
            Pdf(dir.File("图纸.pdf"));
            Select(dir.File("施工说明.txt"), dir.File("照片.png"), dir.File("图纸.pdf"));
            var printer = new VirtualPrinter();
            FilePrinterFrm frm = null;

            var result = new ToolRun().Show(() => frm = new FilePrinterFrm(),
                () => ChoosePrinter(frm), () => Click(Field<Button>(frm, "btnPrint")));

            Assert.Equal(DialogResult.OK, result);
            // One job per selected file in selection order: text, image, then PDF.
            var pages = printer.Printed(3);
            Assert.Contains("桥面铺装分两层施工", VirtualPrinter.Text(pages[0]));
            // The thresholds differ: the red image is smaller than the page, while the blue
            // rectangle covers about a quarter of it.
            Assert.True(VirtualPrinter.Share(pages[1], 255, 0, 0) > 0.02, "the image's red");
            Assert.True(VirtualPrinter.Share(pages[2], 0, 0, 255) > 0.1, "the PDF's blue rectangle");

            // Template print: a template made from the shipped default.tpl in the editor, over an
            // .xlsx and a .csv data file, one job a file and one page a row, in continuous mode
            // only (the double-clicked file alone prints nothing), on the printer chosen in the list
            // rather than the default.
            MiniExcel.SaveAs(dir.File("货物.xlsx"), new[] { ("螺栓", 1200, 35.5), ("螺母", 800, 8), ("垫圈", 50, 0.25) }
                .Select(r => new Dictionary<string, object> { ["名称"] = r.Item1, ["数量"] = r.Item2, ["金额"] = r.Item3 }));
            // UTF-8 with a header row and two data rows, the same columns as the .xlsx.
            File.WriteAllText(dir.File("货物.csv"), "名称,数量,金额\n垫片,300,12\n销钉,40,3\n", Encoding.UTF8);
            Select(dir.File("货物.xlsx"), dir.File("货物.csv"));
            printer = new VirtualPrinter();
            var run = new ToolRun();
            // Two dialog answers, in step order: the editor's save path first, then the template
            // picked by double-clicking txtContentFile.
            run.FileAnswers.Enqueue(dir.File("送货单.tpl"));
            run.FileAnswers.Enqueue(dir.File("送货单.tpl"));
            TemplateFrm editor = null;

            result = run.Show(() => frm = new FilePrinterFrm(),
                () => ChoosePrinter(frm, VirtualPrinter.Other),
                () => ClickLink(Field<LinkLabel>(frm, "btnCreateTemplate")),
                () => (editor = Window<TemplateFrm>()) != null,
                () =>
                {
                    ((Template)Field<PropertyGrid>(editor, "pgTemplate").SelectedObject).Name = "送货单";
                    return Click(Field<Button>(editor, "btnSave"));
                },
                () => Window<TemplateFrm>() == null,
                () => DoubleClick(Field<Control>(frm, "txtContentFile")),
                () => Field<Control>(frm, "txtContentFile").Text == dir.File("送货单.tpl"),
                () =>
                {
                    Field<CheckBox>(frm, "ckbContinue").Checked = false;
                    return DoubleClickRow(Field<DataGridView>(frm, "dgv"), 1);
                },
                () => Click(Field<Button>(frm, "btnTemplatePrint")),
                () => { Field<CheckBox>(frm, "ckbContinue").Checked = true; return Click(Field<Button>(frm, "btnTemplatePrint")); });

            Assert.Equal(DialogResult.OK, result);
            Assert.Empty(run.Messages);
            var bills = printer.Printed(2);
            // Three .xlsx rows give three pages and two .csv rows give two pages, with one job per
            // data file.
            Assert.Equal(new[] { 3, 2 }, bills.Select(VirtualPrinter.Pages));
            Assert.Equal(new[] { VirtualPrinter.Other, VirtualPrinter.Other }, bills.Select(VirtualPrinter.Queue));
            var text = bills.Select(VirtualPrinter.Text).ToList();
            // The template formats numbers: 1200 prints as "1,200", 35.5 as "35.50", 8 as "8.00"
            // and 0.25 as "0.25".
            foreach (var value in new[] { "螺栓", "1,200", "35.50", "螺母", "8.00", "垫圈", "0.25" }) Assert.Contains(value, text[0]);
            foreach (var value in new[] { "垫片", "12.00", "销钉", "3.00" }) Assert.Contains(value, text[1]);
            // Every page carries the print date from the template's Today extend item.
            Assert.Equal(new[] { 3, 2 }, text.Select(t => Regex.Matches(t, DateTime.Today.ToString("yyyy-MM-dd")).Count));
            // The saved template is loaded again from disk; its name is the one set in the
            // property grid.
            var saved = new TemplateLoader(dir.File("送货单.tpl")).Load();
            Assert.Equal(("送货单", 4), (saved.Name, saved.PrintItems.Count));
        }

        [Fact]
        public void PrintingWithoutAPrinterChosenSaysSo()
        {
            using var dir = new TestDirectory();
            File.WriteAllText(dir.File("a.txt"), "a");
            Select(dir.File("a.txt"));
            FilePrinterFrm frm = null;
            var run = new ToolRun();

            // ClearSelected leaves no printer chosen even if the form selected one when it opened.
            var result = run.Show(() => frm = new FilePrinterFrm(),
                () => { Field<ListBox>(frm, "lstPrinters").ClearSelected(); return Click(Field<Button>(frm, "btnPrint")); },
                () => run.Messages.Count > 0);

            Assert.Equal(new[] { "请选择打印机" }, run.Messages);
            // After the refusal, the dialog does not close with OK.
            Assert.NotEqual(DialogResult.OK, result);
        }

        [Fact]
        public void TemplatePrintWithAMissingTemplateSaysSo()
        {
            using var dir = new TestDirectory();
            File.WriteAllText(dir.File("a.csv"), "名称\n螺栓\n");
            Select(dir.File("a.csv"));
            FilePrinterFrm frm = null;
            var run = new ToolRun();

            // The template path is typed straight into the box and names a file that does not
            // exist.
            run.Show(() => frm = new FilePrinterFrm(),
                () => { Field<Control>(frm, "txtContentFile").Text = dir.File("不存在.tpl"); return Click(Field<Button>(frm, "btnTemplatePrint")); },
                () => run.Messages.Count > 0);

            Assert.Equal(new[] { "模板文件不正确" }, run.Messages);
        }
    }
}
