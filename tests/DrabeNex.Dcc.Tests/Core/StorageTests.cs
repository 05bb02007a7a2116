/*
 * Checks the storage helpers against a fresh temporary folder: the text log's file and line
 * format, JSON round trips through the extension methods, config save and load by name, directory
 * combining and the INI file. The log and config tests point the static LogHelper or PathHelper
 * paths at the temp folder and set them back afterwards, since the other tests in the run share
 * those statics.
 */
using System;
using System.IO;
using System.Linq;
using DrabeNex.DccCore.Config;
using DrabeNex.DccCore.Logs;
using DrabeNex.DccCore.Utility;
using Xunit;

namespace DrabeNex.Dcc.Tests.Core
{
    public class StorageTests
    {
        public class Sample
        {
            public string Name { get; set; }
            public int Count { get; set; }
            public DateTime When { get; set; }
        }

        [Fact]
        public void TextLogWritesOneTimedLinePerEntry()
        {
            using var dir = new TestDirectory();
            LogHelper.LogPath = dir.Path;
            LogHelper.Create(null);
            LogHelper.Info("first");
            LogHelper.Info("second");
            LogHelper.LogPath = null;

            // Pointing LogPath at the fresh folder means exactly one Info*.log file can be there,
            // so Single fails if the log went elsewhere or was split.
            var lines = File.ReadAllLines(Directory.GetFiles(dir.Path, "Info*.log").Single());
            Assert.Equal(2, lines.Length);
            Assert.EndsWith(" first", lines[0]);
            // Each line is a timestamp to the millisecond, one space and the message, with nothing
            // after it.
            Assert.Matches(@"^\d{4}-\d{2}-\d{2} \d{2}:\d{2}:\d{2}\.\d{3} second$", lines[1]);
        }

        [Fact]
        public void JsonRoundTripsThroughTheExtensionForms()
        {
            var when = new DateTime(2026, 12, 18, 10, 30, 0);
            var json = new Sample { Name = "图纸", Count = 5, When = when }.ToJson();

            // Per this assertion the written JSON quotes the int Count as the string "5", yet
            // reading it back still yields the int 5.
            Assert.Contains("\"Count\": \"5\"", json);
            var back = json.ToObject<Sample>();
            Assert.Equal("图纸", back.Name);
            Assert.Equal(5, back.Count);
            Assert.Equal(when, back.When);
            // The lower-case "count" key still fills Count, so property names are matched without
            // regard to case when reading.
            Assert.Equal(7, JsonHelper.ToObject<Sample>("{\"count\": 7}").Count);
        }

        [Fact]
        public void JsonReadGivesDefaultForBlankOrBrokenText()
        {
            // Empty text and malformed JSON both come back as null rather than throwing.
            Assert.Null("".ToObject<Sample>());
            Assert.Null("{ not json".ToObject<Sample>());
        }

        [Fact]
        public void ConfigSavesAndLoadsByNameAndUserConfigReadsItsFileBack()
        {
            using var dir = new TestDirectory();
            // Put back after: the client's tests in the same run save beside the program.
            var (dataPath, userPath) = (PathHelper.DataPath, PathHelper.UserPath);
            PathHelper.DataPath = dir.Path;
            PathHelper.UserPath = Path.Combine(dir.Path, "user");
            Directory.CreateDirectory(PathHelper.UserPath);

            ConfigHelper.SaveConfig(new Sample { Name = "main" }, "main");
            // The file is named from the name given plus ".manifest.json" and lands directly in
            // DataPath, while a name with no saved file loads as null.
            Assert.True(File.Exists(dir.File("main.manifest.json")));
            Assert.Equal("main", ConfigHelper.LoadConfig<Sample>("main").Name);
            Assert.Null(ConfigHelper.LoadConfig<Sample>("absent"));

            UserConfig.Instance = new UserConfig { RFServerUri = "http://127.0.0.1:5000" };
            ConfigHelper.SaveUserConfig();
            // With Instance cleared, the test expects the next read of it to load the saved user
            // config back from its file.
            UserConfig.Instance = null;
            Assert.Equal("http://127.0.0.1:5000", UserConfig.Instance.RFServerUri);
            (PathHelper.DataPath, PathHelper.UserPath, UserConfig.Instance) = (dataPath, userPath, null);
        }

        [Fact]
        public void CombineDirectoryKeepsAnAbsoluteRootAndCreatesTheFolder()
        {
            using var dir = new TestDirectory();
            // The "b\\c" part is split at the backslash into nested folders, and every level is
            // created on disk.
            var combined = PathHelper.CombineDirectory(dir.Path, "a", "b\\c");

            Assert.True(Path.IsPathRooted(combined));
            Assert.True(Directory.Exists(Path.Combine(dir.Path, "a", "b", "c")));
            // Passing false gives a relative path joined with forward slashes: "rel" and "x"
            // become "rel/x".
            Assert.Equal("rel/x", PathHelper.CombineDirectory(false, "rel", "x"));
        }

        [Fact]
        public void IniKeepsSectionsAcrossReloadAndDeletes()
        {
            using var dir = new TestDirectory();
            var ini = new IniFile(dir.File("mimedex.ini"));
            ini.Write("app1", "exe", "a.exe");
            ini.Write("app2", "exe", "b.exe");
            ini.DeleteSection("app1");

            var reloaded = new IniFile(dir.File("mimedex.ini"));
            // A deleted section reads back as an empty string after reload, and lookups ignore
            // case, as APP2 and EXE show.
            Assert.Equal("", reloaded.Read("app1", "exe"));
            Assert.Equal("b.exe", reloaded.Read("APP2", "EXE"));
        }
    }
}
