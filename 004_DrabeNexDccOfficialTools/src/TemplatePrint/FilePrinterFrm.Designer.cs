namespace DrabeNex.DccOfficialTools.TemplatePrint;

partial class FilePrinterFrm
{
    private System.ComponentModel.IContainer components = null;

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        components = new System.ComponentModel.Container();
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FilePrinterFrm));
        AntdUI.Tabs.StyleLine styleLine1 = new AntdUI.Tabs.StyleLine();
        pd = new System.Drawing.Printing.PrintDocument();
        psd = new PageSetupDialog();
        ppd = new PrintPreviewDialog();
        dgv = new DataGridView();
        txtId = new DataGridViewTextBoxColumn();
        FileType = new DataGridViewTextBoxColumn();
        txtFilename = new DataGridViewTextBoxColumn();
        shareTabs = new AntdUI.Tabs();
        tp1 = new AntdUI.TabPage();
        label2 = new Label();
        lstPrinters = new ListBox();
        ckbContinue = new AntdUI.Checkbox();
        tp2 = new AntdUI.TabPage();
        btnEditTemplate = new LinkLabel();
        btnCreateTemplate = new LinkLabel();
        txtContentFile = new AntdUI.Input();
        label1 = new AntdUI.Label();
        bds = new BindingSource(components);
        // Typed from the start: Mono binds the grid's columns to the item type known when the grid is bound.
        bds.DataSource = typeof(DrabeNex.DccShare.WorkProjectFileServerInfo);
        ofd = new OpenFileDialog();
        sfd = new SaveFileDialog();
        pageHeader2 = new AntdUI.PageHeader();
        btnPrintPreview = new AntdUI.Button();
        btnTemplatePrint = new AntdUI.Button();
        btnPrint = new AntdUI.Button();
        splitter1 = new AntdUI.Splitter();
        ((System.ComponentModel.ISupportInitialize)dgv).BeginInit();
        shareTabs.SuspendLayout();
        tp1.SuspendLayout();
        tp2.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)bds).BeginInit();
        pageHeader2.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)splitter1).BeginInit();
        splitter1.Panel1.SuspendLayout();
        splitter1.Panel2.SuspendLayout();
        splitter1.SuspendLayout();
        SuspendLayout();
        // 
        // ppd
        // 
        ppd.AutoScrollMargin = new Size(0, 0);
        ppd.AutoScrollMinSize = new Size(0, 0);
        ppd.ClientSize = new Size(400, 300);
        ppd.Enabled = true;
        ppd.Icon = (Icon)resources.GetObject("ppd.Icon");
        ppd.Name = "ppd";
        ppd.Visible = false;
        // 
        // dgv
        // 
        dgv.BackgroundColor = SystemColors.Control;
        dgv.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
        dgv.Columns.AddRange(new DataGridViewColumn[] { txtId, FileType, txtFilename });
        dgv.Dock = DockStyle.Fill;
        dgv.Location = new Point(0, 0);
        dgv.MultiSelect = false;
        dgv.Name = "dgv";
        dgv.ReadOnly = true;
        dgv.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        dgv.Size = new Size(621, 162);
        dgv.TabIndex = 30;
        // 
        // txtId
        // 
        txtId.DataPropertyName = "ID";
        txtId.HeaderText = "-";
        txtId.Name = "txtId";
        txtId.ReadOnly = true;
        txtId.Resizable = DataGridViewTriState.True;
        txtId.Visible = false;
        txtId.Width = 30;
        // 
        // FileType
        // 
        FileType.DataPropertyName = "Ext";
        FileType.HeaderText = "类型";
        FileType.Name = "FileType";
        FileType.ReadOnly = true;
        FileType.Resizable = DataGridViewTriState.True;
        FileType.SortMode = DataGridViewColumnSortMode.NotSortable;
        FileType.Width = 48;
        // 
        // txtFilename
        // 
        txtFilename.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
        txtFilename.DataPropertyName = "Title";
        txtFilename.HeaderText = "文件标题";
        txtFilename.Name = "txtFilename";
        txtFilename.ReadOnly = true;
        // 
        // shareTabs
        // 
        shareTabs.BackColor = Color.Transparent;
        shareTabs.Controls.Add(tp1);
        shareTabs.Controls.Add(tp2);
        shareTabs.Dock = DockStyle.Fill;
        shareTabs.Location = new Point(0, 0);
        shareTabs.Name = "shareTabs";
        shareTabs.Pages.Add(tp1);
        shareTabs.Pages.Add(tp2);
        shareTabs.Size = new Size(621, 466);
        shareTabs.Style = styleLine1;
        shareTabs.TabIndex = 32;
        shareTabs.Text = "tabs1";
        // 
        // tp1
        // 
        tp1.Controls.Add(label2);
        tp1.Controls.Add(lstPrinters);
        tp1.Controls.Add(ckbContinue);
        tp1.Dock = DockStyle.Fill;
        tp1.Location = new Point(0, 30);
        tp1.Name = "tp1";
        tp1.Showed = true;
        tp1.Size = new Size(621, 436);
        tp1.TabIndex = 0;
        tp1.Text = "打印设置";
        // 
        // label2
        // 
        label2.AutoSize = true;
        label2.Location = new Point(12, 20);
        label2.Name = "label2";
        label2.Size = new Size(68, 17);
        label2.TabIndex = 44;
        label2.Text = "选择打印机";
        // 
        // lstPrinters
        // 
        lstPrinters.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        lstPrinters.FormattingEnabled = true;
        lstPrinters.ItemHeight = 17;
        lstPrinters.Location = new Point(12, 50);
        lstPrinters.Name = "lstPrinters";
        lstPrinters.Size = new Size(589, 106);
        lstPrinters.TabIndex = 43;
        // 
        // ckbContinue
        // 
        ckbContinue.BackColor = Color.Transparent;
        ckbContinue.Checked = true;
        ckbContinue.Location = new Point(12, 156);
        ckbContinue.Name = "ckbContinue";
        ckbContinue.Size = new Size(75, 23);
        ckbContinue.TabIndex = 42;
        ckbContinue.Text = "连续打印";
        // 
        // tp2
        // 
        tp2.Controls.Add(btnEditTemplate);
        tp2.Controls.Add(btnCreateTemplate);
        tp2.Controls.Add(txtContentFile);
        tp2.Controls.Add(label1);
        tp2.Dock = DockStyle.Fill;
        tp2.Location = new Point(0, 30);
        tp2.Name = "tp2";
        tp2.Size = new Size(621, 436);
        tp2.TabIndex = 1;
        tp2.Text = "套打设置";
        // 
        // btnEditTemplate
        // 
        btnEditTemplate.AutoSize = true;
        btnEditTemplate.Location = new Point(3, 78);
        btnEditTemplate.Name = "btnEditTemplate";
        btnEditTemplate.Size = new Size(56, 17);
        btnEditTemplate.TabIndex = 46;
        btnEditTemplate.TabStop = true;
        btnEditTemplate.Text = "编辑模板";
        btnEditTemplate.LinkClicked += btnEditTemplate_LinkClicked;
        // 
        // btnCreateTemplate
        // 
        btnCreateTemplate.AutoSize = true;
        btnCreateTemplate.Location = new Point(76, 79);
        btnCreateTemplate.Name = "btnCreateTemplate";
        btnCreateTemplate.Size = new Size(68, 17);
        btnCreateTemplate.TabIndex = 45;
        btnCreateTemplate.TabStop = true;
        btnCreateTemplate.Text = "创建新模板";
        btnCreateTemplate.LinkClicked += btnCreateTemplate_LinkClicked;
        // 
        // txtContentFile
        // 
        txtContentFile.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        txtContentFile.Location = new Point(4, 40);
        txtContentFile.Multiline = true;
        txtContentFile.Name = "txtContentFile";
        txtContentFile.PlaceholderText = "双击选择打印模板文件";
        txtContentFile.Size = new Size(588, 35);
        txtContentFile.TabIndex = 41;
        // 
        // label1
        // 
        label1.BackColor = Color.Transparent;
        label1.Location = new Point(7, 14);
        label1.Name = "label1";
        label1.Size = new Size(67, 23);
        label1.TabIndex = 39;
        label1.Text = "模板文件";
        // 
        // pageHeader2
        // 
        pageHeader2.Controls.Add(btnPrintPreview);
        pageHeader2.Controls.Add(btnTemplatePrint);
        pageHeader2.Controls.Add(btnPrint);
        pageHeader2.Dock = DockStyle.Top;
        pageHeader2.Location = new Point(5, 5);
        pageHeader2.MaximizeBox = false;
        pageHeader2.Name = "pageHeader2";
        pageHeader2.ShowButton = true;
        pageHeader2.Size = new Size(621, 23);
        pageHeader2.TabIndex = 40;
        pageHeader2.Text = "打印管理";
        // 
        // btnPrintPreview
        // 
        btnPrintPreview.AutoSizeMode = AntdUI.TAutoSize.Width;
        btnPrintPreview.Dock = DockStyle.Right;
        btnPrintPreview.IconRatio = 1F;
        btnPrintPreview.IconSvg = "SearchOutlined";
        btnPrintPreview.JoinMode = AntdUI.TJoinMode.Top;
        btnPrintPreview.Location = new Point(237, 0);
        btnPrintPreview.Name = "btnPrintPreview";
        btnPrintPreview.Size = new Size(88, 23);
        btnPrintPreview.TabIndex = 23;
        btnPrintPreview.Text = "套打预览";
        // 
        // btnTemplatePrint
        // 
        btnTemplatePrint.AutoSizeMode = AntdUI.TAutoSize.Width;
        btnTemplatePrint.Dock = DockStyle.Right;
        btnTemplatePrint.IconRatio = 1F;
        btnTemplatePrint.IconSvg = "PicCenterOutlined";
        btnTemplatePrint.JoinMode = AntdUI.TJoinMode.Top;
        btnTemplatePrint.Location = new Point(325, 0);
        btnTemplatePrint.Name = "btnTemplatePrint";
        btnTemplatePrint.Size = new Size(112, 23);
        btnTemplatePrint.TabIndex = 22;
        btnTemplatePrint.Text = "套打表格数据";
        // 
        // btnPrint
        // 
        btnPrint.AutoSizeMode = AntdUI.TAutoSize.Width;
        btnPrint.Dock = DockStyle.Right;
        btnPrint.IconRatio = 1F;
        btnPrint.IconSvg = "PrinterOutlined";
        btnPrint.JoinMode = AntdUI.TJoinMode.Top;
        btnPrint.Location = new Point(437, 0);
        btnPrint.Name = "btnPrint";
        btnPrint.Size = new Size(88, 23);
        btnPrint.TabIndex = 21;
        btnPrint.Text = "直接打印";
        // 
        // splitter1
        // 
        splitter1.Dock = DockStyle.Fill;
        splitter1.Location = new Point(5, 28);
        splitter1.Name = "splitter1";
        splitter1.Orientation = Orientation.Horizontal;
        // 
        // splitter1.Panel1
        // 
        splitter1.Panel1.Controls.Add(dgv);
        // 
        // splitter1.Panel2
        // 
        splitter1.Panel2.Controls.Add(shareTabs);
        splitter1.Size = new Size(621, 632);
        splitter1.SplitterDistance = 162;
        splitter1.TabIndex = 41;
        // 
        // FilePrinterFrm
        // 
        AutoScaleDimensions = new SizeF(7F, 17F);
        AutoScaleMode = AutoScaleMode.Font;
        BackColor = Color.White;
        ClientSize = new Size(631, 665);
        Controls.Add(splitter1);
        Controls.Add(pageHeader2);
        MaximizeBox = false;
        MinimizeBox = false;
        Name = "FilePrinterFrm";
        Padding = new Padding(5);
        ShowIcon = false;
        ShowInTaskbar = false;
        StartPosition = FormStartPosition.CenterScreen;
        Text = "打印管理";
        Load += FilePrinterFrm_Load;
        ((System.ComponentModel.ISupportInitialize)dgv).EndInit();
        shareTabs.ResumeLayout(false);
        tp1.ResumeLayout(false);
        tp1.PerformLayout();
        tp2.ResumeLayout(false);
        tp2.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)bds).EndInit();
        pageHeader2.ResumeLayout(false);
        pageHeader2.PerformLayout();
        splitter1.Panel1.ResumeLayout(false);
        splitter1.Panel2.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)splitter1).EndInit();
        splitter1.ResumeLayout(false);
        ResumeLayout(false);
    }

    private System.Drawing.Printing.PrintDocument pd;
    private PageSetupDialog psd;
    private PrintPreviewDialog ppd;
    private AntdUI.PageHeader pageHeader1;
    private AntdUI.Button btnPrint;
    private DataGridView dgv;
    private AntdUI.Tabs shareTabs;
    private AntdUI.TabPage tp1;
    private AntdUI.Button btnTemplatePrint;
    private BindingSource bds;
    private OpenFileDialog ofd;
    private AntdUI.Input txtContentFile;
    private AntdUI.Label label1;
    private AntdUI.Checkbox ckbContinue;
    private DataGridViewTextBoxColumn txtId;
    private DataGridViewTextBoxColumn FileType;
    private DataGridViewTextBoxColumn txtFilename;
    private ListBox lstPrinters;
    private Label label2;
    private AntdUI.Button btnPrintPreview;
    private LinkLabel btnCreateTemplate;
    private LinkLabel btnEditTemplate;
    private SaveFileDialog sfd;
    private AntdUI.PageHeader pageHeader2;
    private AntdUI.Splitter splitter1;
    private AntdUI.TabPage tp2;
}
