/*
 * Tests the deadline viewer with a console program that has two modes. make writes a data file: a
 * JSON header with Name, S and E as second counts and Files mapping each image's offset to its
 * length, then Marker, then the raw images. run opens MainFrm, closes any other form while
 * printing its msgbox_text, and prints the title and thumbnail count. It then clicks each
 * thumbnail, turns the wheel five notches and compares corner pixels. Exit codes are 0 for done, 2
 * for usage and 3 for an error.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;
using DrabeNex.DccDeadlineViewer;

namespace ViewerProbe
{
    /// <summary>Writes the viewer's data file: a JSON header, the marker, then the images back to back.</summary>
    public static class SourceDat
    {
        /// <summary>
        /// The marker is written straight after the header text, ahead of the first image byte.
        /// </summary>
        public const string Marker = "_mt_&2023&_mt_";

        /// <summary>Seconds since 1970-01-01 in local time, as the viewer reads S and E.</summary>
        public static string Seconds(DateTime localTime) => ((long)(localTime - new DateTime(1970, 1, 1)).TotalSeconds).ToString();

        public static void Write(string path, string name, DateTime start, DateTime end, IList<byte[]> images)
        {
            // Files maps each start offset to a length, counted from the first image byte; images
            // of 10 and 20 bytes give {"0":10,"10":20}.
            var files = new Dictionary<string, int>();
            var offset = 0;
            foreach (var image in images)
            {
                files[offset.ToString()] = image.Length;
                offset += image.Length;
            }
            // S and E are written as strings, as Seconds returns them.
            var header = JsonSerializer.Serialize(new { Name = name, S = Seconds(start), E = Seconds(end), Files = files });
            using var stream = File.Create(path);
            // The header and marker are written as UTF-8, then each image with no separator.
            foreach (var part in new[] { Encoding.UTF8.GetBytes(header + Marker) }.Concat(images))
                stream.Write(part, 0, part.Length);
        }
    }

    internal static class Program
    {
        // make <source.dat> <title> <start: seconds from now> <end: seconds from now> <image>...
        // run: opens the viewer's window from this program's folder and prints what it shows.
        [STAThread]
        private static int Main(string[] args)
        {
            if (args.Length >= 4 && args[0] == "make")
            {
                // Start and end are seconds from now and may be negative; -60 means one minute
                // ago. Image paths start at args[5].
                SourceDat.Write(args[1], args[2], DateTime.Now.AddSeconds(double.Parse(args[3])),
                    DateTime.Now.AddSeconds(double.Parse(args[4])), args.Skip(5).Select(File.ReadAllBytes).ToList());
                return 0;
            }
            if (args.Length == 1 && args[0] == "run") return Run();
            // Any other arguments print the usage and give exit code 2.
            Console.Error.WriteLine("usage: ViewerProbe make <source.dat> <title> <start> <end> <image>... | run");
            return 2;
        }

        private static int Run()
        {
            // UTF-8 output keeps non-ASCII titles and messages readable.
            Console.OutputEncoding = Encoding.UTF8;
            // CatchException sends UI-thread exceptions to ThreadException, where Report ends the
            // process with code 3.
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
            Application.ThreadException += (s, e) => Report(e.Exception);
            var frm = new MainFrm();
            var timer = new System.Windows.Forms.Timer { Interval = 300 };
            timer.Tick += (s, e) =>
            {
                // Every open form except the main one is treated as a message box, printed and
                // closed.
                var messages = Application.OpenForms.Cast<Form>().Where(f => f != frm).ToList();
                foreach (var box in messages)
                {
                    // msgbox_text is read by reflection; if the field is absent the line prints
                    // with an empty value.
                    var text = box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(box);
                    Console.WriteLine("message: " + text);
                    box.Close();
                }
                // The check waits for a later tick while boxes were just closed or the main form
                // is hidden.
                if (messages.Count > 0 || !frm.Visible) return;
                // The timer stops before the checks, so they run once.
                timer.Stop();
                var panels = (SplitContainer)Field(frm, "viewrSplitContainer");
                var thumbnails = panels.Panel1.Controls.OfType<PictureBox>().ToList();
                Console.WriteLine("title: " + frm.Text);
                Console.WriteLine("thumbnails: " + thumbnails.Count);
                foreach (var thumbnail in thumbnails)
                {
                    // OnClick is invoked by reflection, which raises Click as a real click would.
                    typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(thumbnail, new object[] { EventArgs.Empty });
                    // This compares references: the viewer must hold the thumbnail's own Image
                    // object.
                    var shown = ((PictureBox)Field(frm, "viewerBox")).Image == thumbnail.Image;
                    // The label is the text of the thumbnail's first child control.
                    Console.WriteLine($"click {thumbnail.Controls[0].Text}: {(shown ? "shown" : "not shown")} {thumbnail.Image.Width}x{thumbnail.Image.Height}");
                }
                // Five wheel notches up on the shown image; its far corner must then reach the
                // far corner of the grown viewer (a scaled image), not leave it empty (a cut one).
                var viewer = (PictureBox)Field(frm, "viewerBox");
                if (viewer.Image is Bitmap image)
                {
                    // Each call is one notch (delta 120) at point 5,5.
                    for (var notch = 0; notch < 5; notch++)
                        typeof(Control).GetMethod("OnMouseWheel", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(viewer, new object[] { new MouseEventArgs(MouseButtons.None, 0, 5, 5, 120) });
                    using var drawn = new Bitmap(viewer.Width, viewer.Height);
                    viewer.DrawToBitmap(drawn, new Rectangle(0, 0, viewer.Width, viewer.Height));
                    // The pixel two in from the viewer's bottom-right corner is compared with the
                    // image's last pixel.
                    var scaled = drawn.GetPixel(viewer.Width - 2, viewer.Height - 2).ToArgb() == image.GetPixel(image.Width - 1, image.Height - 1).ToArgb();
                    Console.WriteLine($"wheel: {viewer.Width}x{viewer.Height} {(scaled ? "scaled" : "cut")}");
                }
                // Closing the form ends Application.Run, so Run returns 0.
                frm.Close();
            };
            timer.Start();
            try
            {
                Application.Run(frm);
            }
            catch (Exception ex)
            {
                // Exceptions that escape Application.Run are reported the same way, with exit code
                // 3.
                Report(ex);
            }
            return 0;
        }

        private static object Field(Form frm, string name) =>
            typeof(MainFrm).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(frm);

        /// <summary>
        /// The output names the exception type and adds " in delSelf" when its text mentions
        /// delSelf. The flush puts the line out before Environment.Exit ends the process with code
        /// 3.
        /// </summary>
        private static void Report(Exception ex)
        {
            var inDelSelf = ex.ToString().Contains("delSelf");
            Console.WriteLine($"error: {ex.GetType().Name}{(inDelSelf ? " in delSelf" : "")}");
            Console.Out.Flush();
            Environment.Exit(3);
        }
    }
}
