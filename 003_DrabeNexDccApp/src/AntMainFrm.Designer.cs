using System;
using System.Collections.Generic;

namespace DrabeNex.DccApp
{
    /// <summary>
    /// 主窗体的设计器代码
    /// 包含所有UI控件的初始化、布局和属性设置
    /// </summary>
    partial class AntMainFrm
    {
        /// <summary>
        /// 必需的设计器变量
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 初始化UI组件并设置其属性
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();

            // 创建资源管理器和菜单项
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AntMainFrm));
            AntdUI.MenuItem menuitem1 = new AntdUI.MenuItem();
            AntdUI.MenuItem menuitem2 = new AntdUI.MenuItem();
            AntdUI.MenuItem menuitem3 = new AntdUI.MenuItem();
            AntdUI.MenuItem menuitem4 = new AntdUI.MenuItem();
            AntdUI.MenuItem menuitem5 = new AntdUI.MenuItem();
            AntdUI.MenuItem menuitem6 = new AntdUI.MenuItem();

            // 初始化组件
            this.pageHeader1 = new AntdUI.PageHeader();
            this.progressBar = new AntdUI.Progress();
            this.btnMode = new AntdUI.Button();
            this.btnAddFileOrDirectory = new AntdUI.Dropdown();
            this.btnPrev = new AntdUI.Button();
            this.btnNext = new AntdUI.Button();
            this.divider1 = new AntdUI.Divider();
            this.btnPush = new AntdUI.Button();
            this.btnPull = new AntdUI.Button();
            this.btnExportFile = new AntdUI.Button();
            this.btnRecentlyFile = new AntdUI.Button();
            this.btnReplace = new AntdUI.Button();
            this.btnDeliveryList = new AntdUI.Button();
            this.btnCollaboration = new AntdUI.Button();
            this.btnPrint = new AntdUI.Button();
            this.btnCertify = new AntdUI.Button();
            this.btnAnnotation = new AntdUI.Button();
            this.btnOpenShell = new AntdUI.Button();
            this.btnResetCache = new AntdUI.Button();
            this.btnDownload = new AntdUI.Button();
            this.serverState = new AntdUI.Button();
            this.btnMenus = new AntdUI.Dropdown();
            this.btnUser = new AntdUI.Button();
            this.mnuButtons = new AntdUI.Menu();
            this.webContainer = new AntdUI.Panel();
            this.cmenus = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.menusFloatIcon = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.btnResetClient = new System.Windows.Forms.ToolStripMenuItem();
            this.btnConsole = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.menusRFServer = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.settingMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.logMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.btnAbout = new System.Windows.Forms.ToolStripMenuItem();
            this.btnAutoUpdate = new System.Windows.Forms.ToolStripMenuItem();
            this.btnRFWeb = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.logoutMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.nfy = new System.Windows.Forms.NotifyIcon(this.components);
            this.ofd = new System.Windows.Forms.OpenFileDialog();
            this.sfd = new System.Windows.Forms.SaveFileDialog();
            this.fbd = new System.Windows.Forms.FolderBrowserDialog();
            this.tipMsg = new AntdUI.TooltipComponent();
            this.pageHeader1.SuspendLayout();
            this.cmenus.SuspendLayout();
            this.SuspendLayout();

            // 设置页面头部属性
            this.pageHeader1.BackColor = System.Drawing.Color.White;
            this.pageHeader1.Controls.Add(this.progressBar);
            this.pageHeader1.Controls.Add(this.btnMode);
            this.pageHeader1.Controls.Add(this.btnPrev);
            this.pageHeader1.Controls.Add(this.btnNext);
            this.pageHeader1.Controls.Add(this.btnAddFileOrDirectory);
            this.pageHeader1.Controls.Add(this.divider1);
            this.pageHeader1.Controls.Add(this.btnPush);
            this.pageHeader1.Controls.Add(this.btnPull);
            this.pageHeader1.Controls.Add(this.btnExportFile);
            this.pageHeader1.Controls.Add(this.btnRecentlyFile);
            this.pageHeader1.Controls.Add(this.btnReplace);
            this.pageHeader1.Controls.Add(this.btnDeliveryList);
            this.pageHeader1.Controls.Add(this.btnCollaboration);
            this.pageHeader1.Controls.Add(this.btnPrint);
            this.pageHeader1.Controls.Add(this.btnCertify);
            this.pageHeader1.Controls.Add(this.btnAnnotation);
            this.pageHeader1.Controls.Add(this.btnOpenShell);
            this.pageHeader1.Controls.Add(this.btnResetCache);
            this.pageHeader1.Controls.Add(this.btnDownload);
            this.pageHeader1.Controls.Add(this.serverState);
            this.pageHeader1.Controls.Add(this.btnMenus);
            this.pageHeader1.Controls.Add(this.btnUser);
            this.pageHeader1.DividerShow = true;
            this.pageHeader1.Dock = System.Windows.Forms.DockStyle.Top;
            this.pageHeader1.ForeColor = System.Drawing.Color.Black;
            this.pageHeader1.Icon = ((System.Drawing.Image)(resources.GetObject("pageHeader1.Icon")));
            this.pageHeader1.Location = new System.Drawing.Point(0, 0);
            this.pageHeader1.Name = "pageHeader1";
            this.pageHeader1.ShowButton = true;
            this.pageHeader1.ShowIcon = true;
            this.pageHeader1.Size = new System.Drawing.Size(1209, 34);
            this.pageHeader1.TabIndex = 0;
            this.pageHeader1.Text = "prinomex-从工程文控到AI赋能";

            // 进度条
            this.progressBar.Dock = System.Windows.Forms.DockStyle.Right;
            this.progressBar.Location = new System.Drawing.Point(168, 0);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(145, 34);
            this.progressBar.TabIndex = 17;
            this.progressBar.Text = "执行进度";
            this.progressBar.Visible = false;

            // 主题切换按钮
            this.btnMode.AutoSizeMode = AntdUI.TAutoSize.Width;
            this.btnMode.DisplayStyle = AntdUI.TButtonDisplayStyle.Icon;
            this.btnMode.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnMode.IconRatio = 1F;
            this.btnMode.IconSvg = "SunOutlined";
            this.btnMode.Location = new System.Drawing.Point(313, 0);
            this.btnMode.Name = "btnMode";
            this.btnMode.Size = new System.Drawing.Size(36, 34);
            this.btnMode.TabIndex = 13;
            this.btnMode.Text = "主题";
            this.btnMode.ToggleIconSvg = "MoonOutlined";
            this.btnMode.Visible = false;
            this.btnMode.Click += new System.EventHandler(this.Mode_Click);

            // 添加文件或目录按钮
            this.btnAddFileOrDirectory.AutoSizeMode = AntdUI.TAutoSize.Width;
            this.btnAddFileOrDirectory.BadgeAlign = AntdUI.TAlign.TR;
            this.btnAddFileOrDirectory.DisplayStyle = AntdUI.TButtonDisplayStyle.Icon;
            this.btnAddFileOrDirectory.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnAddFileOrDirectory.IconRatio = 1F;
            this.btnAddFileOrDirectory.IconSvg = "PlusOutlined";
            this.btnAddFileOrDirectory.Location = new System.Drawing.Point(421, 0);
            this.btnAddFileOrDirectory.MaxCount = 10;
            this.btnAddFileOrDirectory.Name = "btnAddFileOrDirectory";
            this.btnAddFileOrDirectory.Size = new System.Drawing.Size(36, 34);
            this.btnAddFileOrDirectory.TabIndex = 14;
            this.btnAddFileOrDirectory.Text = "从本地添加文件或者文件夹";
            this.tipMsg.SetTip(this.btnAddFileOrDirectory, "从本地添加文件或者文件夹");
            this.btnAddFileOrDirectory.Visible = false;
            this.btnAddFileOrDirectory.ItemClick += new AntdUI.ObjectNEventHandler(this.BtnAddFileOrDirectory_ItemClick);

            // 上一页按钮
            this.btnPrev.AutoSizeMode = AntdUI.TAutoSize.Width;
            this.btnPrev.DisplayStyle = AntdUI.TButtonDisplayStyle.Icon;
            this.btnPrev.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnPrev.IconRatio = 1F;
            this.btnPrev.IconSvg = "ArrowLeftOutlined";
            this.btnPrev.Location = new System.Drawing.Point(349, 0);
            this.btnPrev.Name = "btnPrev";
            this.btnPrev.Size = new System.Drawing.Size(36, 34);
            this.btnPrev.TabIndex = 11;
            this.btnPrev.Text = "前一个";
            this.tipMsg.SetTip(this.btnPrev, "前一个");
            this.btnPrev.Visible = false;
            this.btnPrev.Click += new System.EventHandler(this.Prev_Click);

            // 下一页按钮
            this.btnNext.AutoSizeMode = AntdUI.TAutoSize.Width;
            this.btnNext.DisplayStyle = AntdUI.TButtonDisplayStyle.Icon;
            this.btnNext.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnNext.IconRatio = 1F;
            this.btnNext.IconSvg = "ArrowRightOutlined";
            this.btnNext.Location = new System.Drawing.Point(385, 0);
            this.btnNext.Name = "btnNext";
            this.btnNext.Size = new System.Drawing.Size(36, 34);
            this.btnNext.TabIndex = 12;
            this.btnNext.Text = "后一个";
            this.tipMsg.SetTip(this.btnNext, "后一个");
            this.btnNext.Visible = false;
            this.btnNext.Click += new System.EventHandler(this.Next_Click);

            // 分割线
            this.divider1.Location = new System.Drawing.Point(0, 0);
            this.divider1.Name = "divider1";
            this.divider1.Size = new System.Drawing.Size(0, 34);
            this.divider1.TabIndex = 14;

            // 同步到文控按钮
            this.btnPush.AutoSizeMode = AntdUI.TAutoSize.Width;
            this.btnPush.DisplayStyle = AntdUI.TButtonDisplayStyle.Icon;
            this.btnPush.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnPush.IconRatio = 1F;
            this.btnPush.IconSvg = "ArrowUpOutlined";
            this.btnPush.Location = new System.Drawing.Point(457, 0);
            this.btnPush.Name = "btnPush";
            this.btnPush.Size = new System.Drawing.Size(36, 34);
            this.btnPush.TabIndex = 16;
            this.btnPush.Text = "从本地文件仓库同步到文控服务器";
            this.tipMsg.SetTip(this.btnPush, "从本地文件仓库同步到文控服务器");
            this.btnPush.Visible = false;
            this.btnPush.Click += new System.EventHandler(this.Push_Click);

            // 从文控拉取按钮
            this.btnPull.AutoSizeMode = AntdUI.TAutoSize.Width;
            this.btnPull.DisplayStyle = AntdUI.TButtonDisplayStyle.Icon;
            this.btnPull.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnPull.IconRatio = 1F;
            this.btnPull.IconSvg = "ArrowDownOutlined";
            this.btnPull.Location = new System.Drawing.Point(493, 0);
            this.btnPull.Name = "btnPull";
            this.btnPull.Size = new System.Drawing.Size(36, 34);
            this.btnPull.TabIndex = 15;
            this.btnPull.Text = "从文控服务器同步到本地文件仓库";
            this.tipMsg.SetTip(this.btnPull, "从文控服务器同步到本地文件仓库");
            this.btnPull.Visible = false;
            this.btnPull.Click += new System.EventHandler(this.Pull_Click);

            // 导出文件按钮
            this.btnExportFile.AutoSizeMode = AntdUI.TAutoSize.Width;
            this.btnExportFile.DisplayStyle = AntdUI.TButtonDisplayStyle.Icon;
            this.btnExportFile.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnExportFile.IconRatio = 1F;
            this.btnExportFile.IconSvg = "ExportOutlined";
            this.btnExportFile.Location = new System.Drawing.Point(529, 0);
            this.btnExportFile.Name = "btnExportFile";
            this.btnExportFile.Size = new System.Drawing.Size(36, 34);
            this.btnExportFile.TabIndex = 18;
            this.btnExportFile.Text = "导出文件到本地目录";
            this.tipMsg.SetTip(this.btnExportFile, "导出文件到本地目录");
            this.btnExportFile.Visible = false;
            this.btnExportFile.Click += new System.EventHandler(this.btnExportFile_Click);

            // 最近使用文件按钮
            this.btnRecentlyFile.AutoSizeMode = AntdUI.TAutoSize.Width;
            this.btnRecentlyFile.DisplayStyle = AntdUI.TButtonDisplayStyle.Icon;
            this.btnRecentlyFile.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnRecentlyFile.IconRatio = 1F;
            this.btnRecentlyFile.IconSvg = "FieldTimeOutlined";
            this.btnRecentlyFile.Location = new System.Drawing.Point(565, 0);
            this.btnRecentlyFile.Name = "btnRecentlyFile";
            this.btnRecentlyFile.Size = new System.Drawing.Size(36, 34);
            this.btnRecentlyFile.TabIndex = 8;
            this.btnRecentlyFile.Text = "最近文件";
            this.tipMsg.SetTip(this.btnRecentlyFile, "最近文件");
            this.btnRecentlyFile.Visible = false;
            this.btnRecentlyFile.Click += new System.EventHandler(this.RecentlyFile_Click);

            // 高级替换按钮
            this.btnReplace.AutoSizeMode = AntdUI.TAutoSize.Width;
            this.btnReplace.DisplayStyle = AntdUI.TButtonDisplayStyle.Icon;
            this.btnReplace.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnReplace.IconRatio = 1F;
            this.btnReplace.IconSvg = "DiffOutlined";
            this.btnReplace.Location = new System.Drawing.Point(601, 0);
            this.btnReplace.Name = "btnReplace";
            this.btnReplace.Size = new System.Drawing.Size(36, 34);
            this.btnReplace.TabIndex = 21;
            this.btnReplace.Text = "高级替换";
            this.tipMsg.SetTip(this.btnReplace, "高级替换");
            this.btnReplace.Visible = false;
            this.btnReplace.Click += new System.EventHandler(this.btnReplace_Click);

            // 交付清单按钮
            this.btnDeliveryList.AutoSizeMode = AntdUI.TAutoSize.Width;
            this.btnDeliveryList.DisplayStyle = AntdUI.TButtonDisplayStyle.Icon;
            this.btnDeliveryList.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnDeliveryList.IconRatio = 1F;
            this.btnDeliveryList.IconSvg = "DeliveredProcedureOutlined";
            this.btnDeliveryList.Location = new System.Drawing.Point(637, 0);
            this.btnDeliveryList.Name = "btnDeliveryList";
            this.btnDeliveryList.Size = new System.Drawing.Size(36, 34);
            this.btnDeliveryList.TabIndex = 20;
            this.btnDeliveryList.Text = "交付清单";
            this.tipMsg.SetTip(this.btnDeliveryList, "交付清单");
            this.btnDeliveryList.Visible = false;
            this.btnDeliveryList.Click += new System.EventHandler(this.DeliveryList_Click);

            // 协作按钮
            this.btnCollaboration.AutoSizeMode = AntdUI.TAutoSize.Width;
            this.btnCollaboration.DisplayStyle = AntdUI.TButtonDisplayStyle.Icon;
            this.btnCollaboration.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnCollaboration.IconRatio = 1F;
            this.btnCollaboration.IconSvg = "DeploymentUnitOutlined";
            this.btnCollaboration.Location = new System.Drawing.Point(673, 0);
            this.btnCollaboration.Name = "btnCollaboration";
            this.btnCollaboration.Size = new System.Drawing.Size(36, 34);
            this.btnCollaboration.TabIndex = 22;
            this.btnCollaboration.Text = "协作";
            this.tipMsg.SetTip(this.btnCollaboration, "协作");
            this.btnCollaboration.Visible = false;
            this.btnCollaboration.Click += new System.EventHandler(this.btnCollaboration_Click);

            // 打印按钮
            this.btnPrint.AutoSizeMode = AntdUI.TAutoSize.Width;
            this.btnPrint.DisplayStyle = AntdUI.TButtonDisplayStyle.Icon;
            this.btnPrint.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnPrint.IconRatio = 1F;
            this.btnPrint.IconSvg = "PrinterOutlined";
            this.btnPrint.Location = new System.Drawing.Point(709, 0);
            this.btnPrint.Name = "btnPrint";
            this.btnPrint.Size = new System.Drawing.Size(36, 34);
            this.btnPrint.TabIndex = 19;
            this.btnPrint.Text = "打印";
            this.tipMsg.SetTip(this.btnPrint, "打印");
            this.btnPrint.Visible = false;
            this.btnPrint.Click += new System.EventHandler(this.btnPrint_Click);

            // 电子签名按钮
            this.btnCertify.AutoSizeMode = AntdUI.TAutoSize.Width;
            this.btnCertify.DisplayStyle = AntdUI.TButtonDisplayStyle.Icon;
            this.btnCertify.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnCertify.IconRatio = 1F;
            this.btnCertify.IconSvg = "AuditOutlined";
            this.btnCertify.Location = new System.Drawing.Point(745, 0);
            this.btnCertify.Name = "btnCertify";
            this.btnCertify.Size = new System.Drawing.Size(36, 34);
            this.btnCertify.TabIndex = 6;
            this.btnCertify.Text = "电子签名";
            this.tipMsg.SetTip(this.btnCertify, "电子签名");
            this.btnCertify.Visible = false;
            this.btnCertify.Click += new System.EventHandler(this.Certify_Click);

            // 批注按钮
            this.btnAnnotation.AutoSizeMode = AntdUI.TAutoSize.Width;
            this.btnAnnotation.DisplayStyle = AntdUI.TButtonDisplayStyle.Icon;
            this.btnAnnotation.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnAnnotation.IconRatio = 1F;
            this.btnAnnotation.IconSvg = "CameraOutlined";
            this.btnAnnotation.Location = new System.Drawing.Point(781, 0);
            this.btnAnnotation.Name = "btnAnnotation";
            this.btnAnnotation.Size = new System.Drawing.Size(36, 34);
            this.btnAnnotation.TabIndex = 2;
            this.btnAnnotation.Text = "批注";
            this.tipMsg.SetTip(this.btnAnnotation, "批注");
            this.btnAnnotation.Visible = false;
            this.btnAnnotation.Click += new System.EventHandler(this.Annotation_Click);

            // 控制台按钮
            this.btnOpenShell.AutoSizeMode = AntdUI.TAutoSize.Width;
            this.btnOpenShell.DisplayStyle = AntdUI.TButtonDisplayStyle.Icon;
            this.btnOpenShell.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnOpenShell.IconRatio = 1F;
            this.btnOpenShell.IconSvg = "CodeOutlined";
            this.btnOpenShell.Location = new System.Drawing.Point(817, 0);
            this.btnOpenShell.Name = "btnOpenShell";
            this.btnOpenShell.Size = new System.Drawing.Size(36, 34);
            this.btnOpenShell.TabIndex = 3;
            this.btnOpenShell.Text = "控制台";
            this.tipMsg.SetTip(this.btnOpenShell, "控制台");
            this.btnOpenShell.Click += new System.EventHandler(this.OpenShell_Click);

            // 重置缓存按钮
            this.btnResetCache.AutoSizeMode = AntdUI.TAutoSize.Width;
            this.btnResetCache.DisplayStyle = AntdUI.TButtonDisplayStyle.Icon;
            this.btnResetCache.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnResetCache.IconRatio = 1F;
            this.btnResetCache.IconSvg = "ClearOutlined";
            this.btnResetCache.Location = new System.Drawing.Point(853, 0);
            this.btnResetCache.Name = "btnResetCache";
            this.btnResetCache.Size = new System.Drawing.Size(36, 34);
            this.btnResetCache.TabIndex = 4;
            this.btnResetCache.Text = "清空";
            this.tipMsg.SetTip(this.btnResetCache, "清除缓存");
            this.btnResetCache.Click += new System.EventHandler(this.ResetCache_Click);

            // 下载按钮
            this.btnDownload.AutoSizeMode = AntdUI.TAutoSize.Width;
            this.btnDownload.DisplayStyle = AntdUI.TButtonDisplayStyle.Icon;
            this.btnDownload.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnDownload.IconRatio = 1F;
            this.btnDownload.IconSvg = "DownloadOutlined";
            this.btnDownload.Location = new System.Drawing.Point(889, 0);
            this.btnDownload.Name = "btnDownload";
            this.btnDownload.Size = new System.Drawing.Size(36, 34);
            this.btnDownload.TabIndex = 10;
            this.btnDownload.Text = "下载";
            this.tipMsg.SetTip(this.btnDownload, "下载");
            this.btnDownload.Click += new System.EventHandler(this.Download_Click);

            // 服务器状态按钮
            this.serverState.AutoSizeMode = AntdUI.TAutoSize.Width;
            this.serverState.DisplayStyle = AntdUI.TButtonDisplayStyle.Icon;
            this.serverState.Dock = System.Windows.Forms.DockStyle.Right;
            this.serverState.IconRatio = 1F;
            this.serverState.IconSvg = "WifiOutlined";
            this.serverState.Location = new System.Drawing.Point(925, 0);
            this.serverState.Name = "serverState";
            this.serverState.Size = new System.Drawing.Size(36, 34);
            this.serverState.TabIndex = 23;
            this.serverState.Text = "服务器状态";
            this.serverState.ToggleIconSvg = "MoonOutlined";
            this.serverState.Click += new System.EventHandler(this.ServerState_Click);

            // 设置菜单按钮
            this.btnMenus.AutoSizeMode = AntdUI.TAutoSize.Width;
            this.btnMenus.DisplayStyle = AntdUI.TButtonDisplayStyle.Icon;
            this.btnMenus.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnMenus.IconRatio = 1F;
            this.btnMenus.IconSvg = "MenuOutlined";
            this.btnMenus.Location = new System.Drawing.Point(961, 0);
            this.btnMenus.MaxCount = 10;
            this.btnMenus.Name = "btnMenus";
            this.btnMenus.Size = new System.Drawing.Size(36, 34);
            this.btnMenus.TabIndex = 9;
            this.btnMenus.Text = "设置";
            this.tipMsg.SetTip(this.btnMenus, "设置");
            this.btnMenus.ItemClick += new AntdUI.ObjectNEventHandler(this.Menus_ItemClick);

            // 用户按钮
            this.btnUser.AutoSizeMode = AntdUI.TAutoSize.Width;
            this.btnUser.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnUser.IconRatio = 1F;
            this.btnUser.IconSvg = "UserOutlined";
            this.btnUser.Location = new System.Drawing.Point(997, 0);
            this.btnUser.Name = "btnUser";
            this.btnUser.Size = new System.Drawing.Size(68, 34);
            this.btnUser.TabIndex = 1;
            this.btnUser.Text = "访客";
            this.btnUser.Click += new System.EventHandler(this.User_Click);

            // 主菜单
            this.mnuButtons.AutoCollapse = true;
            this.mnuButtons.BackColor = System.Drawing.Color.White;
            this.mnuButtons.Collapsed = true;
            this.mnuButtons.Dock = System.Windows.Forms.DockStyle.Left;
            menuitem1.IconSvg = "HomeOutlined";
            menuitem1.ID = "DCC";
            menuitem1.Name = "";
            menuitem1.Text = "简技文控";
            menuitem2.IconSvg = "SolutionOutlined";
            menuitem2.ID = "My";
            menuitem2.Text = "我的信息";
            menuitem3.IconSvg = "MessageOutlined";
            menuitem3.ID = "Message";
            menuitem3.Text = "企业消息";
            menuitem4.IconSvg = "AppstoreOutlined";
            menuitem4.ID = "Main";
            menuitem4.Text = "简技桌面";
            menuitem5.IconSvg = "ToolOutlined";
            menuitem5.ID = "Tools";
            menuitem5.Text = "简技工具与智能体";
            menuitem6.IconSvg = "ChromeOutlined";
            menuitem6.ID = "WebHome";
            menuitem6.Text = "简技官网";
            this.mnuButtons.Items.Add(menuitem1);
            this.mnuButtons.Items.Add(menuitem2);
            this.mnuButtons.Items.Add(menuitem3);
            this.mnuButtons.Items.Add(menuitem4);
            this.mnuButtons.Items.Add(menuitem5);
            this.mnuButtons.Items.Add(menuitem6);
            this.mnuButtons.Location = new System.Drawing.Point(0, 34);
            this.mnuButtons.Name = "mnuButtons";
            this.mnuButtons.Size = new System.Drawing.Size(41, 617);
            this.mnuButtons.TabIndex = 1;
            this.mnuButtons.Text = "菜单";
            this.mnuButtons.ItemClick += new AntdUI.MenuItemEventHandler(this.Buttons_ItemClick);

            // Web容器面板
            this.webContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webContainer.Location = new System.Drawing.Point(41, 34);
            this.webContainer.Name = "webContainer";
            this.webContainer.Size = new System.Drawing.Size(1168, 617);
            this.webContainer.TabIndex = 2;
            this.webContainer.Text = "panel1";

            // 上下文菜单
            this.cmenus.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.cmenus.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menusFloatIcon,
            this.toolStripSeparator1,
            this.btnResetClient,
            this.btnConsole,
            this.toolStripSeparator6,
            this.menusRFServer,
            this.toolStripSeparator4,
            this.settingMenu,
            this.logMenu,
            this.toolStripSeparator7,
            this.btnAbout,
            this.btnAutoUpdate,
            this.btnRFWeb,
            this.toolStripSeparator5,
            this.logoutMenu});
            this.cmenus.Name = "cmenus";
            this.cmenus.Size = new System.Drawing.Size(181, 334);
            this.menusFloatIcon.Image = global::DrabeNex.DccApp.Properties.Resources.home;
            this.menusFloatIcon.Name = "menusFloatIcon";
            this.menusFloatIcon.Size = new System.Drawing.Size(180, 30);
            this.menusFloatIcon.Text = "主界面";
            this.menusFloatIcon.Click += new System.EventHandler(this.FloatIcon_Click);
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(177, 6);
            this.btnResetClient.Image = global::DrabeNex.DccApp.Properties.Resources.ignore;
            this.btnResetClient.Name = "btnResetClient";
            this.btnResetClient.Size = new System.Drawing.Size(180, 30);
            this.btnResetClient.Text = "重置本地文件仓库";
            this.btnResetClient.Click += new System.EventHandler(this.ResetClient_Click);
            this.btnConsole.Image = global::DrabeNex.DccApp.Properties.Resources.comset;
            this.btnConsole.Name = "btnConsole";
            this.btnConsole.Size = new System.Drawing.Size(180, 30);
            this.btnConsole.Text = "企业设置";
            this.btnConsole.Click += new System.EventHandler(this.Console_Click);
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new System.Drawing.Size(177, 6);
            this.menusRFServer.Image = global::DrabeNex.DccApp.Properties.Resources.connect;
            this.menusRFServer.Name = "menusRFServer";
            this.menusRFServer.Size = new System.Drawing.Size(180, 30);
            this.menusRFServer.Text = "切换服务器";
            this.menusRFServer.Click += new System.EventHandler(this.RFServer_Click);
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(177, 6);
            this.settingMenu.Image = global::DrabeNex.DccApp.Properties.Resources.cog;
            this.settingMenu.Name = "settingMenu";
            this.settingMenu.Size = new System.Drawing.Size(180, 30);
            this.settingMenu.Text = "设置";
            this.settingMenu.Click += new System.EventHandler(this.SettingMenu_Click);
            this.logMenu.Image = global::DrabeNex.DccApp.Properties.Resources.log;
            this.logMenu.Name = "logMenu";
            this.logMenu.Size = new System.Drawing.Size(180, 30);
            this.logMenu.Text = "日志";
            this.logMenu.Click += new System.EventHandler(this.LogMenu_Click);
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            this.toolStripSeparator7.Size = new System.Drawing.Size(177, 6);
            this.btnAbout.Image = global::DrabeNex.DccApp.Properties.Resources.about;
            this.btnAbout.Name = "btnAbout";
            this.btnAbout.Size = new System.Drawing.Size(180, 30);
            this.btnAbout.Text = "关于简技";
            this.btnAbout.Click += new System.EventHandler(this.About_Click);
            this.btnAutoUpdate.Image = global::DrabeNex.DccApp.Properties.Resources.refresh;
            this.btnAutoUpdate.Name = "btnAutoUpdate";
            this.btnAutoUpdate.Size = new System.Drawing.Size(180, 30);
            this.btnAutoUpdate.Text = "检查更新";
            this.btnAutoUpdate.Click += new System.EventHandler(this.AutoUpdate_Click);
            this.btnRFWeb.Image = global::DrabeNex.DccApp.Properties.Resources.rfgw;
            this.btnRFWeb.Name = "btnRFWeb";
            this.btnRFWeb.Size = new System.Drawing.Size(180, 30);
            this.btnRFWeb.Text = "简技官网";
            this.btnRFWeb.Click += new System.EventHandler(this.RFWeb_Click);
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(177, 6);
            this.logoutMenu.Image = global::DrabeNex.DccApp.Properties.Resources.close;
            this.logoutMenu.Name = "logoutMenu";
            this.logoutMenu.Size = new System.Drawing.Size(180, 30);
            this.logoutMenu.Text = "退出";
            this.logoutMenu.Click += new System.EventHandler(this.LogoutMenu_Click);

            // 通知图标
            this.nfy.ContextMenuStrip = this.cmenus;
            this.nfy.Icon = ((System.Drawing.Icon)(resources.GetObject("nfy.Icon")));
            this.nfy.Text = "简技客户端运行中";
            this.nfy.Visible = true;
            this.nfy.BalloonTipClicked += new System.EventHandler(this.Nfy_BalloonTipClicked);
            this.nfy.DoubleClick += new System.EventHandler(this.Nfy_DoubleClick);

            // 对话框
            this.ofd.FileName = "openFileDialog1";

            // 主窗体属性
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1209, 651);
            this.Controls.Add(this.webContainer);
            this.Controls.Add(this.mnuButtons);
            this.Controls.Add(this.pageHeader1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "AntMainFrm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "简技文控";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainFrm_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.MainFrm_FormClosed);
            this.Load += new System.EventHandler(this.MainFrm_Load);
            this.DragDrop += new System.Windows.Forms.DragEventHandler(this.MainFrm_DragDrop);
            this.DragEnter += new System.Windows.Forms.DragEventHandler(this.MainFrm_DragEnter);
            this.Resize += new System.EventHandler(this.MainFrm_Resize);
            this.pageHeader1.ResumeLayout(false);
            this.pageHeader1.PerformLayout();
            this.cmenus.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        // 在构造函数中初始的字段
        private System.Threading.CancellationTokenSource _cts = new System.Threading.CancellationTokenSource();
        private Dictionary<string, Action> _fkCaller = new Dictionary<string, Action>(StringComparer.OrdinalIgnoreCase);
        private List<string> _targetFiles = new List<string>();
        private string _titleTPL = string.Empty;
        private System.Timers.Timer _timer;
        private Views.Tools.OpenFileTaskFrm openFileTaskFrm;
        private Views.Tools.WorkRecentlyFileFrm workRecentlyFileFrm;

        // 在InitializeComponent中初始的字段
        private AntdUI.PageHeader pageHeader1;
        private AntdUI.Menu mnuButtons;
        private AntdUI.Button btnResetCache;
        private AntdUI.Button btnOpenShell;
        private AntdUI.Button btnAnnotation;
        private AntdUI.Button btnUser;
        private AntdUI.Button btnScan;
        private AntdUI.Button btnCertify;
        private AntdUI.Button btnRecentlyFile;
        private AntdUI.Panel webContainer;
        private AntdUI.Dropdown btnMenus;
        private System.Windows.Forms.ContextMenuStrip cmenus;
        private System.Windows.Forms.ToolStripMenuItem menusFloatIcon;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem btnResetClient;
        private System.Windows.Forms.ToolStripMenuItem btnConsole;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        private System.Windows.Forms.ToolStripMenuItem menusRFServer;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripMenuItem settingMenu;
        private System.Windows.Forms.ToolStripMenuItem logMenu;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
        private System.Windows.Forms.ToolStripMenuItem btnAbout;
        private System.Windows.Forms.ToolStripMenuItem btnAutoUpdate;
        private System.Windows.Forms.ToolStripMenuItem btnRFWeb;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripMenuItem logoutMenu;
        private System.Windows.Forms.NotifyIcon nfy;
        private AntdUI.Button btnDownload;
        private AntdUI.Button btnNext;
        private AntdUI.Button btnPrev;
        private AntdUI.Button btnMode;
        private AntdUI.Dropdown btnAddFileOrDirectory;
        private System.Windows.Forms.OpenFileDialog ofd;
        private System.Windows.Forms.SaveFileDialog sfd;
        private System.Windows.Forms.FolderBrowserDialog fbd;
        private AntdUI.Button btnPush;
        private AntdUI.Button btnPull;
        private AntdUI.Divider divider1;
        private AntdUI.Progress progressBar;
        private AntdUI.Button btnExportFile;
        private AntdUI.Button btnPrint;
        private AntdUI.Button btnDeliveryList;
        private AntdUI.Button btnReplace;
        private AntdUI.Button btnCollaboration;
        private AntdUI.TooltipComponent tipMsg;
        private AntdUI.Button serverState;
    }
}
