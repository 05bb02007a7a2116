/*
 * Starts the client. It sets up logging and takes a named mutex, so a second launch hands off to
 * the running instance. It applies theme and DPI settings and stops early when an update is
 * pending. It then loads configuration and components and picks the web address from DccMode.
 * Finally it either runs the main window on Windows or opens that address in a browser.
 * SplashHelper and StartFrm provide a borderless start screen with a progress bar counted from 0
 * to 4.
 */
using System;
using System.ComponentModel;
using System.Drawing.Text;
using System.Runtime;
using System.Threading;
using AntdUI;
using GeneralUpdate.Common.Shared;
using Microsoft.Web.WebView2.WinForms;
using DrabeNex.DccApp.Utility;
using DrabeNex.DccCore.Logs;
using DrabeNex.DccCore.Utility;
using DrabeNex.DccService;

namespace DrabeNex.DccApp
{
    internal static class Program
    {
        /// <summary>
        ///  The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            LogHelper.Create(NLogHelper.Create());

            // The mutex name is the product name, so createNew is false when another process
            // already owns it.
            using (Mutex applicationMutex = new Mutex(true, Application.ProductName, out bool createNew))
            {
                try
                {
                    if (!createNew)
                    {
                        // 存在相同实例：激活旧实例并终止当前进程
                        LogHelper.Debug("已有实例：激活它并退出当前进程");
                        // This process quits only when activating the running instance succeeds.
                        // If activation fails, start-up continues as normal.
                        if (WindowsHelper.ActivateExistingInstance())
                        {
                            Application.Exit();
                            return;
                        }
                    }

                    LogHelper.Info("系统启动中...");
                    Config.Theme().Dark("#000", "#fff").Light("#fff", "#000");//关键代码：Config.Theme()
                    Config.TextRenderingHighQuality = true;
                    Config.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
                    Application.SetHighDpiMode(HighDpiMode.SystemAware);//开启高DPI支持

                    Config.TextRenderingHighQuality = true;

                    //服务端是否需要更新呢
                    if (AppInitializer.UpdateNeeded()) { return; }//1.在更新的时候不要使用Main窗口，否则可能会出现资源占用导致文件覆盖失败

                    // Runs after the update check, so no window setup happens when an update is
                    // about to replace files.
                    ApplicationConfiguration.Initialize();


                    #region 加载配置
                    LogHelper.Info("正在初始化配置...");
                    // Must come before the DCCAppUrl step below, which reads MainConfig.DccMode.
                    SELBETROEnviroment.InitConfig();

                    #region  预载入需要的组件
                    AppInitializer.LoadDll();
                    #endregion
                    #endregion

                    LogHelper.Info("客户端初始化完成！");
                    SELBETROEnviroment.MainConfig ??= new MainConfig();
                    // Example: DccMode "2" gives the test address and "3" the local one. "1" or
                    // any other value falls to the production address.
                    SELBETROEnviroment.MainConfig.DCCAppUrl = SELBETROEnviroment.MainConfig.DccMode switch
                    {

                        "2" => "http://dcctest.example",
                        "3" => "http://127.0.0.1:5169",
                        _ => "http://dcc.example",
                    };

                    //跨平台判断
                    if (Environment.OSVersion.Platform.ToString().StartsWith("win", StringComparison.CurrentCultureIgnoreCase))
                    {
                        // Platform names such as "Win32NT" start with "win" and reach this window,
                        // while "Unix" takes the browser path below.
                        Application.Run(new AntMainFrm());
                    }
                    else
                    {
                        WinBrowserHelper.OpenBrowserUrl(SELBETROEnviroment.MainConfig.DCCAppUrl);
                    }
                }
                finally
                {
                    applicationMutex?.Dispose();
                }
            }
        }


    }

    class SplashHelper
    {
        /// <summary>
        /// The single shared splash form, which is null when none is shown.
        /// </summary>
        static StartFrm _splash;

        public static void ShowSplash()
        {
            _splash = new StartFrm();
            _splash.Show();
            _splash.BringToFront();
        }

        public static void CloseSplash()
        {
            // The null-conditional calls let CloseSplash run when no splash was shown. Resetting
            // the field to null lets ShowSplash start a new one.
            _splash?.Close();
            _splash?.Dispose();
            _splash = null;
        }
    }

    public class StartFrm : AntdUI.Window
    {
        private IContainer components;
        private System.Windows.Forms.ProgressBar startPro;
        private System.Windows.Forms.Label lblStatus;

        public StartFrm()
        {
            InitializeComponent();

            // Progress is counted in four steps, not percent, so ProgressPercentage has to lie
            // between 0 and 4.
            startPro.Maximum = 4;
            startPro.Minimum = 0;
        }

        private void LoadWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // ProgressBar.Value throws ArgumentOutOfRangeException for values outside
            // Minimum..Maximum.
            startPro.Value = e.ProgressPercentage;
            if (e.UserState is not null)
            {
                lblStatus.Text = e.UserState.ToString();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out a borderless form, centered and hidden from the taskbar, with a stretched
        /// background image, a status label and the progress bar docked at the bottom.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(StartFrm));
            startPro = new System.Windows.Forms.ProgressBar();
            lblStatus = new System.Windows.Forms.Label();
            SuspendLayout();
            // 
            // startPro
            // 
            startPro.Dock = DockStyle.Bottom;
            startPro.Location = new Point(0, 312);
            startPro.Maximum = 4;
            startPro.Name = "startPro";
            startPro.Size = new Size(578, 10);
            startPro.TabIndex = 1;
            // 
            // lblStatus
            // 
            lblStatus.AutoSize = true;
            lblStatus.BackColor = Color.Transparent;
            lblStatus.ForeColor = SystemColors.ActiveCaptionText;
            lblStatus.Location = new Point(460, 292);
            lblStatus.Name = "lblStatus";
            lblStatus.Size = new Size(77, 17);
            lblStatus.TabIndex = 2;
            lblStatus.Text = "客户端启动中...";
            // 
            // StartFrm
            // 
            AutoScaleDimensions = new SizeF(7F, 17F);
            AutoScaleMode = AutoScaleMode.Font;
            BackgroundImage = (System.Drawing.Image)resources.GetObject("$this.BackgroundImage");
            BackgroundImageLayout = ImageLayout.Stretch;
            ClientSize = new Size(578, 322);
            Controls.Add(lblStatus);
            Controls.Add(startPro);
            FormBorderStyle = FormBorderStyle.None;
            Name = "StartFrm";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "StartFrm";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
