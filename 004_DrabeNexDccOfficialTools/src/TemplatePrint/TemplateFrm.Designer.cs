namespace DrabeNex.DccOfficialTools.TemplatePrint;

partial class TemplateFrm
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
        pageHeader1 = new AntdUI.PageHeader();
        btnSave = new AntdUI.Button();
        splitter1 = new AntdUI.Splitter();
        pgTemplate = new PropertyGrid();
        tabs = new AntdUI.Tabs();
        tpItems = new AntdUI.TabPage();
        dgvItems = new DataGridView();
        tpExtend = new AntdUI.TabPage();
        dgvExtend = new DataGridView();
        pageHeader1.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)splitter1).BeginInit();
        splitter1.Panel1.SuspendLayout();
        splitter1.Panel2.SuspendLayout();
        splitter1.SuspendLayout();
        tabs.SuspendLayout();
        tpItems.SuspendLayout();
        tpExtend.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)dgvItems).BeginInit();
        ((System.ComponentModel.ISupportInitialize)dgvExtend).BeginInit();
        SuspendLayout();
        // 
        // pageHeader1
        // 
        pageHeader1.Controls.Add(btnSave);
        pageHeader1.Dock = DockStyle.Top;
        pageHeader1.Location = new Point(5, 5);
        pageHeader1.Name = "pageHeader1";
        pageHeader1.Size = new Size(590, 30);
        pageHeader1.TabIndex = 0;
        pageHeader1.Text = "模板编辑";
        // 
        // btnSave
        // 
        btnSave.AutoSizeMode = AntdUI.TAutoSize.Width;
        btnSave.Dock = DockStyle.Right;
        btnSave.IconSvg = "SaveOutlined";
        btnSave.Name = "btnSave";
        btnSave.Size = new Size(60, 30);
        btnSave.TabIndex = 0;
        btnSave.Text = "保存";
        btnSave.Click += btnSave_Click;
        // 
        // splitter1
        // 
        splitter1.Dock = DockStyle.Fill;
        splitter1.Location = new Point(5, 35);
        splitter1.Name = "splitter1";
        splitter1.Orientation = Orientation.Horizontal;
        splitter1.Panel1.Controls.Add(pgTemplate);
        splitter1.Panel2.Controls.Add(tabs);
        splitter1.Size = new Size(590, 560);
        splitter1.SplitterDistance = 250;
        splitter1.TabIndex = 1;
        // 
        // pgTemplate
        // 
        pgTemplate.Dock = DockStyle.Fill;
        pgTemplate.Name = "pgTemplate";
        pgTemplate.ToolbarVisible = false;
        pgTemplate.TabIndex = 0;
        // 
        // tabs
        // 
        tabs.Controls.Add(tpItems);
        tabs.Controls.Add(tpExtend);
        tabs.Dock = DockStyle.Fill;
        tabs.Name = "tabs";
        tabs.Pages.Add(tpItems);
        tabs.Pages.Add(tpExtend);
        tabs.TabIndex = 0;
        // 
        // tpItems
        // 
        tpItems.Controls.Add(dgvItems);
        tpItems.Name = "tpItems";
        tpItems.Text = "打印项";
        // 
        // dgvItems
        // 
        dgvItems.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
        dgvItems.Dock = DockStyle.Fill;
        dgvItems.Name = "dgvItems";
        dgvItems.TabIndex = 0;
        // 
        // tpExtend
        // 
        tpExtend.Controls.Add(dgvExtend);
        tpExtend.Name = "tpExtend";
        tpExtend.Text = "扩展数据";
        // 
        // dgvExtend
        // 
        dgvExtend.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
        dgvExtend.Dock = DockStyle.Fill;
        dgvExtend.Name = "dgvExtend";
        dgvExtend.TabIndex = 0;
        // 
        // TemplateFrm
        // 
        AutoScaleDimensions = new SizeF(7F, 17F);
        AutoScaleMode = AutoScaleMode.Font;
        BackColor = Color.White;
        ClientSize = new Size(600, 600);
        Controls.Add(splitter1);
        Controls.Add(pageHeader1);
        MaximizeBox = false;
        MinimizeBox = false;
        Name = "TemplateFrm";
        Padding = new Padding(5);
        ShowIcon = false;
        ShowInTaskbar = false;
        StartPosition = FormStartPosition.CenterParent;
        Text = "模板编辑";
        Load += TemplateFrm_Load;
        pageHeader1.ResumeLayout(false);
        splitter1.Panel1.ResumeLayout(false);
        splitter1.Panel2.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)splitter1).EndInit();
        splitter1.ResumeLayout(false);
        tabs.ResumeLayout(false);
        tpItems.ResumeLayout(false);
        tpExtend.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)dgvItems).EndInit();
        ((System.ComponentModel.ISupportInitialize)dgvExtend).EndInit();
        ResumeLayout(false);
    }

    private AntdUI.PageHeader pageHeader1;
    private AntdUI.Button btnSave;
    private AntdUI.Splitter splitter1;
    private PropertyGrid pgTemplate;
    private AntdUI.Tabs tabs;
    private AntdUI.TabPage tpItems;
    private DataGridView dgvItems;
    private AntdUI.TabPage tpExtend;
    private DataGridView dgvExtend;
}
