/*
 * Runs the viewer through its probe on a data file written by SourceDat and checks the lines the
 * probe prints. Each test writes source.dat with a title, a viewing window and images (or a broken
 * or missing file), runs the probe as a separate mono process in the test's folder, and matches
 * its standard output.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using DrabeNex.Dcc.Tests.Core;
using ViewerProbe;
using Xunit;

namespace DrabeNex.Dcc.Tests.Net48.Viewer
{
    /// <summary>
    /// Each run copies the viewer and the probe into a throwaway folder and opens the viewer's
    /// window there in its own process, since the viewer deletes the folder it runs from.
    /// </summary>
    public class DeadlineViewerTests
    {
        /// <summary>
        /// A solid-colour PNG of the given size; the probe's "shown WxH" lines are checked against
        /// these sizes.
        /// </summary>
        private static byte[] Png(int width, int height, Color color)
        {
            using var bitmap = new Bitmap(width, height);
            using (var g = Graphics.FromImage(bitmap)) g.Clear(color);
            using var stream = new MemoryStream();
            bitmap.Save(stream, ImageFormat.Png);
            return stream.ToArray();
        }

        private static string RunViewer(TestDirectory dir)
        {
            // The folder the SourceDat assembly was loaded from; only its .dll and .exe files are
            // copied, so the probe finds everything it loads beside it.
            var from = Path.GetDirectoryName(typeof(SourceDat).Assembly.Location);
            foreach (var file in Directory.GetFiles(from, "*.*"))
                if (file.EndsWith(".dll") || file.EndsWith(".exe"))
                    File.Copy(file, dir.File(Path.GetFileName(file)));
            var start = new ProcessStartInfo("mono", "ViewerProbe.exe run")
            {
                WorkingDirectory = dir.Path,
                UseShellExecute = false,
                RedirectStandardOutput = true,
                StandardOutputEncoding = Encoding.UTF8,
            };
            using var process = Process.Start(start);
            // Output is read asynchronously before waiting, so a full stdout pipe cannot block the
            // child while the test waits for it to exit.
            var output = process.StandardOutput.ReadToEndAsync();
            // After 60 seconds the probe is killed; Result then holds whatever it printed up to
            // then.
            if (!process.WaitForExit(60000)) process.Kill();
            return output.Result;
        }

        [Fact]
        public void InsideTheWindowEachImageGetsAThumbnailThatShowsIt()
        {
            using var dir = new TestDirectory();
            // The window started a minute ago and ends in an hour, so now lies inside it; images
            // of 40x30 and 60x20 give the two thumbnails.
            SourceDat.Write(dir.File("source.dat"), "第一册", DateTime.Now.AddMinutes(-1), DateTime.Now.AddHours(1),
                new[] { Png(40, 30, Color.Red), Png(60, 20, Color.Blue) });

            var output = RunViewer(dir);

            Assert.Contains("title: 第一册", output);
            Assert.Contains("thumbnails: 2", output);
            Assert.Contains("click 第1页: shown 40x30", output);
            Assert.Contains("click 第2页: shown 60x20", output);
            Assert.Contains("wheel: 96x32 scaled", output);
        }

        [Fact]
        public void BeforeTheStartNothingIsShownAndTheFolderStays()
        {
            using var dir = new TestDirectory();
            // The window opens an hour from now, so the viewer is run before its start.
            SourceDat.Write(dir.File("source.dat"), "t", DateTime.Now.AddHours(1), DateTime.Now.AddHours(2), new[] { Png(4, 4, Color.Red) });

            var output = RunViewer(dir);

            Assert.Contains("message: 尚未解密查看期限", output);
            Assert.Contains("thumbnails: 0", output);
            Assert.DoesNotContain("delSelf", output);
            Assert.True(File.Exists(dir.File("source.dat")));
        }

        [Fact]
        public void AfterTheEndNothingIsShownAndDelSelfRuns()
        {
            using var dir = new TestDirectory();
            // The window closed one second ago.
            SourceDat.Write(dir.File("source.dat"), "t", DateTime.Now.AddHours(-2), DateTime.Now.AddSeconds(-1), new[] { Png(4, 4, Color.Red) });

            var output = RunViewer(dir);

            Assert.Contains("message: 您已超查看期限", output);
            Assert.Contains("error: Win32Exception in delSelf", output);
            Assert.DoesNotContain("thumbnails", output);
        }

        [Fact]
        public void AMissingFileOneWithoutTheMarkerOrWithAHeaderThatIsNotJsonReachesDelSelf()
        {
            using (var dir = new TestDirectory())
            {
                // No source.dat is written in this folder.
                var output = RunViewer(dir);
                Assert.Contains("message: 缺少资料文件", output);
                Assert.Contains("error: Win32Exception in delSelf", output);
            }
            using (var dir = new TestDirectory())
            {
                // The header is JSON, but the marker lacks its first character, so the full marker
                // is not in the file.
                File.WriteAllText(dir.File("source.dat"), "{\"Name\":\"t\"}" + SourceDat.Marker.Substring(1));
                var output = RunViewer(dir);
                Assert.Contains("message: 资料文件格式不正确", output);
                Assert.Contains("error: Win32Exception in delSelf", output);
            }
            using (var dir = new TestDirectory())
            {
                // The full marker follows, but the header before it is not JSON.
                File.WriteAllText(dir.File("source.dat"), "Name=t;S=0" + SourceDat.Marker);
                var output = RunViewer(dir);
                Assert.Contains("message: 资料文件格式不正确", output);
                Assert.Contains("error: Win32Exception in delSelf", output);
            }
        }
    }
}
