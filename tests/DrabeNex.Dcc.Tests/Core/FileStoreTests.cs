/*
 * Checks three stores of the shared library against files in a temporary folder: the metadata
 * sidecar that records a local file's server details and state, the per-host recent-files list
 * saved to JSON and loaded back, and Excel export filled from a template.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DrabeNex.DccShare;
using DrabeNex.DccShare.Files;
using DrabeNex.DccShare.Offices;
using MiniExcelLibs;
using Xunit;

namespace DrabeNex.Dcc.Tests.Core
{
    public class FileStoreTests
    {
        [Fact]
        public void MetadataSidecarTracksTheLocalStateOfAFile()
        {
            using var dir = new TestDirectory();
            var path = dir.File("plan.dwg");
            File.WriteAllText(path, "v1");
            var file = new FileInfo(path);

            // The properties are kept in a sidecar under .metadata named after the file plus
            // ".md".
            WorkFileMetadataManager.SetCustomProperty(file, new WorkProjectFileServerInfo { ID = "f1", Title = "plan" });
            Assert.True(File.Exists(dir.File(".metadata/plan.dwg.md")));
            Assert.Equal("f1", WorkFileMetadataManager.GetCustomProperty(file, "ID"));
            // Right after the sidecar is written, the unchanged file counts as None.
            Assert.Equal(LocalState.None, WorkFileMetadataManager.GetFileLocalState(new FileInfo(path)));

            // Rewriting the content with a different length turns the state to Edit.
            File.WriteAllText(path, "v2-longer");
            Assert.Equal(LocalState.Edit, WorkFileMetadataManager.GetFileLocalState(new FileInfo(path)));

            // With IsNew set, the file reads as New even though it is also edited.
            WorkFileMetadataManager.SetCustomProperty(file, "IsNew", "1");
            Assert.Equal(LocalState.New, WorkFileMetadataManager.GetFileLocalState(new FileInfo(path)));
        }

        [Fact]
        public void RecentFilesPersistPerHost()
        {
            using var dir = new TestDirectory();
            var store = new RecentlyFileStore(dir.File("recent/recently.json"));
            store.TryAddOrUpdate("host-a", new WorkProjectFileServerInfo { ID = "1", Title = "one" });
            store.TryAddOrUpdate("host-a", new WorkProjectFileServerInfo { ID = "2", Title = "two" });
            // Adding ID "1" again replaces its title and keeps its place, so the loaded order is
            // still 1, 2.
            store.TryAddOrUpdate("host-a", new WorkProjectFileServerInfo { ID = "1", Title = "renamed" });
            store.TryAddOrUpdate("host-b", new WorkProjectFileServerInfo { ID = "3" });
            store.TryRemove("host-b", "3");
            store.Save();

            // A second store reading the same file shows what Save wrote.
            var loaded = new RecentlyFileStore(dir.File("recent/recently.json"));
            loaded.Load();
            Assert.Equal(new[] { "1", "2" }, loaded.GetRecent("host-a").Select(f => f.ID));
            Assert.Equal("renamed", loaded.Single("host-a", "1").Title);
            Assert.Empty(loaded.GetRecent("host-b"));
        }

        /// <summary>
        /// The model the template's placeholders name: Project fills one cell, Items.Title repeats
        /// for each line.
        /// </summary>
        public class Delivery
        {
            public string Project { get; set; }
            public List<Line> Items { get; set; }
        }

        public class Line
        {
            public string Title { get; set; }
        }

        [Fact]
        public void ExcelTemplateExportFillsTheTemplate()
        {
            using var dir = new TestDirectory();
            var template = dir.File("Default.xlsx");
            // Without a header row, the first row holds the placeholders in columns A and B.
            MiniExcel.SaveAs(template, new[] { new Dictionary<string, object> { ["A"] = "{{Project}}", ["B"] = "{{Items.Title}}" } }, printHeader: false);
            var output = dir.File("out.xlsx");

            new MiniExcelHelper { FullName = output }
                .ExportByTemplate(new Delivery { Project = "P-01", Items = new List<Line> { new Line { Title = "a" }, new Line { Title = "b" } } }, template)
                .Save();

            var rows = MiniExcel.Query(output).Cast<IDictionary<string, object>>().ToList();
            Assert.Equal("P-01", rows[0]["A"]);
            // The two items fill column B on consecutive rows, starting on the row that held the
            // placeholder.
            Assert.Equal(new object[] { "a", "b" }, rows.Select(r => r["B"]).ToArray());
        }
    }
}
