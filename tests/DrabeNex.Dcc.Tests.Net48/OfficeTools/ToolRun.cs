using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DrabeNex.DccCore;
using DrabeNex.DccShare;

namespace DrabeNex.Dcc.Tests.Net48.OfficeTools
{
    /// <summary>
    /// Opens an office tool as the client does (a new form, ShowDialog) on the tests' UI thread and
    /// plays steps on its message loop, one per timer tick once the step before says it is done.
    /// Message boxes are recorded and answered with their first button (OK, Yes); file dialogs get
    /// the next path of FileAnswers typed in and confirmed. Clicks are posted, so a click that opens
    /// a modal window does not hold up the steps that work in it.
    /// </summary>
    public sealed class ToolRun
    {
        public List<string> Messages { get; } = new List<string>();
        public Queue<string> FileAnswers { get; } = new Queue<string>();
        public List<Exception> Errors { get; } = new List<Exception>();

        /// <summary>Errors a run expects from the platform (Windows-only calls under Mono); they fail nothing.</summary>
        public Func<Exception, bool> Expected { get; set; }

        public DialogResult Show(Func<Form> open, params Func<bool>[] steps)
        {
            var result = DialogResult.None;
            Exception error = null;
            using var finished = new ManualResetEventSlim();
            ThreadExceptionEventHandler failed = (s, e) => { if (Expected?.Invoke(e.Exception) != true) Errors.Add(e.Exception); };
            UiThread().BeginInvoke(new Action(() =>
            {
                // An exception in a handler fails the run instead of opening Mono's error window.
                Application.ThreadException += failed;
                try
                {
                    var form = open();
                    var timer = new System.Windows.Forms.Timer { Interval = 100 };
                    var step = 0;
                    var deadline = DateTime.Now.AddSeconds(90);
                    timer.Tick += (s, e) =>
                    {
                        if (Errors.Count > 0) deadline = DateTime.MinValue;
                        if (AnswerPopups()) return;
                        if (DateTime.Now > deadline)
                        {
                            timer.Stop();
                            error = new TimeoutException($"step {step} of {form.Name} did not finish; messages: {string.Join(" | ", Messages)}",
                                Errors.FirstOrDefault());
                            foreach (var window in Application.OpenForms.Cast<Form>().Reverse().ToList()) window.Close();
                            return;
                        }
                        if (step < steps.Length) { if (steps[step]()) step++; }
                        else if (form.Visible) { timer.Stop(); form.Close(); }
                    };
                    form.Shown += (s, e) => timer.Start();
                    result = form.ShowDialog();
                    timer.Dispose();
                    form.Dispose();
                }
                catch (Exception ex)
                {
                    error = ex;
                }
                finally
                {
                    Application.ThreadException -= failed;
                    finished.Set();
                }
            }));
            if (!finished.Wait(TimeSpan.FromSeconds(120))) throw new TimeoutException("the dialog did not close");
            if (error != null) throw new Exception("tool run failed", error);
            if (Errors.Count > 0) throw new Exception("a handler failed", Errors[0]);
            return result;
        }

        private static Control _ui;

        /// <summary>
        /// The one UI thread all runs share, as the client has one: Mono's WinForms resumes async
        /// handlers only on the first thread that made a control.
        /// </summary>
        private static Control UiThread()
        {
            lock (typeof(ToolRun))
            {
                if (_ui != null) return _ui;
                using var ready = new ManualResetEventSlim();
                var thread = new Thread(() =>
                {
                    _ui = new Control();
                    _ui.CreateControl();
                    ready.Set();
                    Application.Run();
                }) { IsBackground = true };
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
                ready.Wait();
                // The loop ends before the runner unloads the tests' domain (or the process ends):
                // GDI+ objects finalized then while the loop still draws can crash libgdiplus.
                EventHandler stop = (s, e) =>
                {
                    try { _ui.BeginInvoke(new Action(Application.ExitThread)); } catch (InvalidOperationException) { }
                    thread.Join(5000);
                };
                AppDomain.CurrentDomain.DomainUnload += stop;
                AppDomain.CurrentDomain.ProcessExit += stop;
                return _ui;
            }
        }

        private bool AnswerPopups()
        {
            var answered = false;
            foreach (var popup in Application.OpenForms.Cast<Form>().ToList())
            {
                if (!popup.Visible) continue;
                if (popup.GetType().Name == "MessageBoxForm")
                {
                    Messages.Add((string)popup.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(popup));
                    popup.Controls.OfType<Button>().First().PerformClick();
                    answered = true;
                }
                else if (popup.GetType().Name == "DialogForm")
                {
                    var dialog = (FileDialog)Field(popup, "owner");
                    ((ComboBox)Field(dialog, "fileNameComboBox")).Text = FileAnswers.Dequeue();
                    ((Button)Field(dialog, "openSaveButton")).PerformClick();
                    answered = true;
                }
            }
            return answered;
        }

        /// <summary>The open window of type T, or null.</summary>
        public static T Window<T>() where T : Form =>
            Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);

        /// <summary>A private member (a designer's control, a form's state) by name.</summary>
        public static object Field(object owner, string name)
        {
            for (var type = owner.GetType(); type != null; type = type.BaseType)
            {
                var field = type.GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
                if (field != null) return field.GetValue(owner);
            }
            throw new MissingFieldException(owner.GetType().Name, name);
        }

        public static T Field<T>(object owner, string name) => (T)Field(owner, name);

        /// <summary>Posts a click on a button, as a person's click arrives.</summary>
        public static bool Click(Button button)
        {
            Post(button, () => button.PerformClick());
            return true;
        }

        /// <summary>Posts a call of a control's protected On... handler (double-clicks, link clicks).</summary>
        public static bool Raise(Control control, string handler, EventArgs args)
        {
            Post(control, () => control.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { args }));
            return true;
        }

        /// <summary>Runs action from the message loop; what it throws goes to Application.ThreadException.</summary>
        private static void Post(Control control, Action action) =>
            control.BeginInvoke(new Action(() =>
            {
                try { action(); }
                catch (Exception ex) { Application.OnThreadException(ex is TargetInvocationException ? ex.InnerException : ex); }
            }));

        public static bool DoubleClickRow(DataGridView grid, int row) =>
            Raise(grid, "OnCellDoubleClick", new DataGridViewCellEventArgs(1, row));

        public static bool DoubleClick(Control control) =>
            Raise(control, "OnMouseDoubleClick", new MouseEventArgs(MouseButtons.Left, 2, 5, 5, 0));

        public static bool ClickLink(LinkLabel link) =>
            Raise(link, "OnLinkClicked", new LinkLabelLinkClickedEventArgs(link.Links[0]));

        /// <summary>Fills the selection as the client does when files of a project are chosen.</summary>
        public static void Select(params string[] localFiles)
        {
            var map = TemporaryData.Instance.SelectedMap;
            map.Reset();
            map.ProjectFileCatalog = new WorkProjectFileCatalog { ID = "cat-1", ProjectID = "prj-1" };
            map.ProjectInfo = new WorkProjectInfo { ID = "prj-1", Name = "滨江大桥", Code = "BJ-2024" };
            map.Files = new List<WorkProjectFileServerInfo>();
            foreach (var file in localFiles)
            {
                map.Files.Add(new WorkProjectFileServerInfo
                {
                    ID = Guid.NewGuid().ToString(),
                    ProjectID = "prj-1",
                    CatID = "cat-1",
                    Title = Path.GetFileNameWithoutExtension(file),
                    Ext = Path.GetExtension(file),
                    SerialCode = "S-" + Path.GetFileNameWithoutExtension(file),
                    LocalFileName = file,
                });
            }
            TemporaryData.Instance.UserID = "user-7";
        }

        /// <summary>A file beside the program (the tools' data), put back as it was on Dispose.</summary>
        public sealed class DataFile : IDisposable
        {
            private readonly byte[] _saved;

            public DataFile(params string[] parts)
            {
                Path = System.IO.Path.Combine(new[] { AppContext.BaseDirectory }.Concat(parts).ToArray());
                _saved = File.Exists(Path) ? File.ReadAllBytes(Path) : null;
            }

            public string Path { get; }

            public void Dispose()
            {
                if (_saved != null) File.WriteAllBytes(Path, _saved);
                else if (File.Exists(Path)) File.Delete(Path);
            }
        }
    }
}
