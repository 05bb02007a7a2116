/*
 * Side panel that lists file download-and-open tasks as OpenFileCTL rows and shows itself with a
 * timed fade. Callers add work through AddDownloadTask; depending on MainConfig.FileOpenTaskType,
 * a task either runs at once without staying in the panel, or becomes a row whose id and type are
 * queued in _taskIds and started by NextDo. Each row's OnFileDownloaded handler calls NextDo
 * again. ShowAnimate, the mouse handlers and window deactivation drive three timers that fade in,
 * wait and fade out, and closing only hides the form.
 */
using System.Collections.Concurrent;
using System.Collections.Specialized;
using System.Diagnostics;
using DrabeNex.DccApp.Views.Shared;

namespace DrabeNex.DccApp.Views.Tools
{
    public partial class OpenFileTaskFrm : AntdUI.Window
    {
        private System.Windows.Forms.Timer fadeInTimer;
        private System.Windows.Forms.Timer fadeOutTimer;
        private System.Windows.Forms.Timer autoCloseTimer;
        /// <summary>
        /// Pairs of file id and type waiting to be started; NextDo removes an entry when it takes
        /// it, and an entry whose row is gone or no longer waiting is dropped.
        /// </summary>
        private ConcurrentQueue<Tuple<string, string>> _taskIds = new ConcurrentQueue<Tuple<string, string>>();
        /// <summary>
        /// With a step of 0.05 every 15 ms, a fade from 0 to 1 takes 20 ticks, about 300 ms.
        /// </summary>
        private double opacityStep = 0.05;
        private int fadeInterval = 15;
        /// <summary>
        /// Set by a click on the form and cleared nowhere in this class; while it is set the
        /// auto-close timer is not started and StartFadeOut does nothing.
        /// </summary>
        private bool isSticky = false;

        public event Action<OpenFileTaskFrm> PositionRequested; // 通知主窗口设置当前 Form 的位置

        public OpenFileTaskFrm()
        {
            InitializeComponent();
            this.StartPosition = FormStartPosition.Manual;
            var rect = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea;
            // Places the form 10 px inside the right edge of the primary working area, centred
            // vertically; a 1920 by 1040 area and a 400 by 460 form give (1510, 290).
            this.Location = new Point(rect.Right - this.Width - 10, rect.Height / 2 - this.Height / 2);
            this.DoubleBuffered = true;
            InitializeTimers();
        }

        private void InitializeTimers()
        {
            fadeInTimer = new System.Windows.Forms.Timer { Interval = fadeInterval };
            fadeInTimer.Tick += (s, e) => FadeIn();

            fadeOutTimer = new System.Windows.Forms.Timer { Interval = fadeInterval };
            fadeOutTimer.Tick += (s, e) => FadeOut();

            autoCloseTimer = new System.Windows.Forms.Timer { Interval = 3000 };
            autoCloseTimer.Tick += (s, e) => StartFadeOut();
        }

        private void PositionNearButton()
        {
            PositionRequested?.Invoke(this);
        }

        private void StartFadeIn()
        {
            fadeOutTimer?.Stop();
            fadeInTimer?.Start();
        }

        private void FadeIn()
        {
            // When fully opaque the fade-in ends and, unless sticky, the three-second countdown to
            // fading out starts; a form already at opacity 1 reaches this on the first tick.
            if (this.Opacity >= 1)
            {
                fadeInTimer.Stop();
                if (!isSticky)
                {
                    autoCloseTimer.Start();
                }
            }
            else
            {
                this.Opacity = Math.Min(1, this.Opacity + opacityStep);
            }
        }

        private void StartFadeOut()
        {
            if (isSticky)
                return;
            autoCloseTimer?.Stop();
            fadeInTimer?.Stop();
            fadeOutTimer?.Start();
        }

        private void FadeOut()
        {
            // At zero opacity the form is hidden, so the next ShowAnimate fades in from 0.
            if (this.Opacity <= 0)
            {
                fadeOutTimer.Stop();
                this.Hide();
            }
            else
            {
                this.Opacity = Math.Max(0, this.Opacity - opacityStep);
            }
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            autoCloseTimer.Stop();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            // The check is deferred and compares the screen pointer position with Bounds, so
            // moving from the form onto one of its child controls does not start the countdown.
            BeginInvoke((MethodInvoker)(() =>
            {
                if (!IsDisposed && !isSticky)
                {
                    Point cursorPos = Cursor.Position;
                    if (!Bounds.Contains(cursorPos))
                    {
                        autoCloseTimer.Start();
                    }
                }
            }));
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            isSticky = true;
            autoCloseTimer.Stop();
        }

        protected override void WndProc(ref Message m)
        {
            if (IsDisposed)
                return;
            const int WM_ACTIVATE = 0x0006;
            if (m.Msg == WM_ACTIVATE)
            {
                // A low word of 0 in WParam means the window is being deactivated; the panel then
                // fades out only if the pointer is not over it.
                if (((int)m.WParam & 0xFFFF) == 0)
                {
                    BeginInvoke((MethodInvoker)(() =>
                    {
                        if (!Bounds.Contains(Cursor.Position))
                        {
                            StartFadeOut();
                        }
                    }));
                }
            }
            base.WndProc(ref m);
        }

        /// <summary>
        /// Shows the form before raising PositionRequested, so subscribers place a visible form;
        /// with no subscriber it keeps its last location.
        /// </summary>
        public void ShowAnimate()
        {
            this.Show();
            PositionNearButton();
            StartFadeIn();
        }

        /// <summary>
        /// 添加下载任务
        /// </summary>
        /// <param name="id">文件Id</param>
        /// <param name="type">识别类型</param>
        /// <param name="readOnly">是否只是查看</param>
        /// <param name="autoOpen">是否自动打开</param>
        /// <param name="started">自动打开的回调</param>
        public void AddDownloadTask(string id, string type, NameValueCollection parameters, bool readOnly = true, bool autoOpen = true, Action<Process, string> started = null)
        {
            //不加载界面作为任务：这里没有处理他自动打开，由样式决定是否需要打开
            if (SELBETROEnviroment.MainConfig.FileOpenTaskType == 0)
            {
                // In this mode the row exists only to run its download and open: the panel is
                // hidden, DownloadAndOpen is called and the row is removed again, so it is never
                // queued.
                var openFileCtl = this.AddOpenFile(id, type, parameters, readOnly, autoOpen, started);
                this.Hide();
                openFileCtl.DownloadAndOpen([]);
                this.panel1.Controls.Remove(openFileCtl);
                return;
            }
            // An existing row with the same id and type, in any status, is opened again instead of
            // adding a duplicate.
            var (isExist, ctl) = this.IsExist(id, type);
            //如果存在已有明细则直接使用界面打开，不然前从队列中处理
            if (isExist)
            {
                ctl?.OpenFile();
                this.Show();
                return;
            }
            //添加到面板里面
            if (this.InvokeRequired)
            {
                // AddOpenFile creates and adds controls, so a call from another thread is
                // marshalled through Invoke.
                this.Invoke(() =>
                {
                    AddOpenFile(id, type, parameters, readOnly, autoOpen, started);
                });
            }
            else
            {
                AddOpenFile(id, type, parameters, readOnly, autoOpen, started);
            }
            this.Show();
            _taskIds.Enqueue(new Tuple<string, string>(id, type));
            // NextDo runs here only when the queue holds exactly one entry after this enqueue;
            // other entries wait for a row's OnFileDownloaded. Because NextDo removes what it
            // starts, adding A starts A and empties the queue, so adding B while A runs starts B
            // too.
            if (_taskIds.Count == 1)
            {
                NextDo();
            }
        }

        /// <summary>
        /// 当前任务数量
        /// </summary>
        /// <returns></returns>
        public int CountTask()
        {
            return this.panel1.Controls.OfType<OpenFileCTL>().Count();
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Every close is cancelled and turned into hiding, so the same instance and its rows
            // are reused.
            e.Cancel = true;
            this.Visible = false;
        }

        /// <summary>
        /// Add
        /// </summary>
        /// <param name="id"></param>
        /// <param name="type"></param>
        /// <param name="parameters"></param>
        /// <param name="readOnly"></param>
        /// <param name="autoOpen"></param>
        /// <param name="started"></param>
        private OpenFileCTL AddOpenFile(string id, string type, NameValueCollection parameters, bool readOnly, bool autoOpen, Action<Process, string> started)
        {
            // Each row is 60 px high, docked to the top of panel1, with OnFileDownloaded wired to
            // continue the queue before InitFileInfo is called.
            var openfile = new OpenFileCTL(this, id, type, parameters, readOnly, autoOpen, started)
            {
                Dock = DockStyle.Top,
                Size = new Size(panel1.Width, 60)
            };
            //文件下载完成
            openfile.OnFileDownloaded += Ctl_OnFileDownloaded;
            this.panel1.Controls.Add(openfile);
            openfile.InitFileInfo();
            return openfile;
        }

        /// <summary>
        /// Clear
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Clear_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("确定要清空当前所有的项吗?", "温馨提醒", MessageBoxButtons.OKCancel) == DialogResult.OK)
            {
                //清空，并取消各项仍在进行的下载
                foreach (var file in this.panel1.Controls.OfType<OpenFileCTL>())
                {
                    file.CancelDownload();
                }
                this.panel1.Controls.Clear();
                // Queued ids stay in _taskIds after clearing; when NextDo dequeues them it finds
                // no waiting row and discards them.
                this.panel1.Invalidate();
            }
        }

        /// <summary>
        /// Remove
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Remove_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("确定要删除当前选择的项吗?", "温馨提醒", MessageBoxButtons.OKCancel) == DialogResult.OK)
            {
                // The selection is copied with ToList because removing from panel1.Controls while
                // enumerating it would change the collection mid-loop.
                foreach (var file in this.panel1.Controls.OfType<OpenFileCTL>().Where(c => c.Selected).ToList())
                {
                    file.CancelDownload();
                    this.panel1.Controls.Remove(file);
                }
            }
        }

        /// <summary>
        /// Ctl_OnFileDownloaded
        /// </summary>
        /// <param name="fileId"></param>
        /// <param name="filePath"></param>
        /// <returns></returns>
        private bool Ctl_OnFileDownloaded(string fileId, string filePath)
        {
            NextDo();
            return true;
        }

        private OpenFileCTL GetByFileIdAndType(string fileId, string type)
        {
            foreach (var ctl in this.panel1.Controls)
            {
                if (ctl is OpenFileCTL openFileCTL)
                {
                    // Only rows still in Wait status match, so a started or finished row with the
                    // same id and type is skipped.
                    if (openFileCTL.OpenFileStatus == OpenFileStatus.Un && openFileCTL.FileId == fileId && openFileCTL.FileBizType == type)
                    {
                        return openFileCTL;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 是否存在
        /// </summary>
        /// <returns></returns>
        private (bool, OpenFileCTL?) IsExist(string id, string type)
        {
            foreach (var ctl in this.panel1.Controls)
            {
                if (ctl is OpenFileCTL openFileCTL)
                {
                    if (openFileCTL.FileId == id && openFileCTL.FileBizType == type)
                    {
                        return (true, openFileCTL);
                    }
                }
            }
            return (false, null);
        }

        /// <summary>
        /// NextDo
        /// </summary>
        private void NextDo()
        {
            if (_taskIds.TryDequeue(out var item))
            {
                string id = item.Item1;
                string type = item.Item2;
                if (!string.IsNullOrEmpty(id) || !string.IsNullOrEmpty(type))
                {
                    // A personal file has a type and no id. An entry with neither, or a missing
                    // waiting row, is consumed without starting anything, and the next entry then
                    // waits for another completion.
                    this.GetByFileIdAndType(id, type)?.DownloadAndOpen([]);
                }
            }
        }
    }
}
