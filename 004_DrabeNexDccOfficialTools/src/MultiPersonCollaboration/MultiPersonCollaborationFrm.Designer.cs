using System.ComponentModel;

using AntdUI;

using DrabeNex.DccCore;

using Button = AntdUI.Button;
using ColumnHeader = System.Windows.Forms.ColumnHeader;
using Label = AntdUI.Label;
using Panel = AntdUI.Panel;
using Splitter = AntdUI.Splitter;
using TabPage = AntdUI.TabPage;

namespace DrabeNex.DccOfficialTools.MultiPersonCollaboration
{
    partial class MultiPersonCollaborationFrm
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private IContainer components = null;
        private DataGridView dgv;
        private Tabs shareTabs;
        private TabPage tp1;
        private Dropdown dpdServerList;
        private Label label7;
        private RichTextBox rtbLinks;
        private Label label6;
        private InputNumber txtValidTime;
        private Label label5;
        private BindingSource bds;
        private Button btnStart;
        private LinkLabel btnCopey;
        private DataGridViewTextBoxColumn txtId;
        private DataGridViewTextBoxColumn FileType;
        private DataGridViewTextBoxColumn txtFilename;
        private Splitter splitter1;
        private Progress progressBar;
        private PageHeader pageHeader1;
        private Label label2;
        private Label label1;
        private Panel panel1;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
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
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            Tabs.StyleLine styleLine1 = new Tabs.StyleLine();
            this.shareTabs = new Tabs();
            this.tp1 = new TabPage();
            this.panel1 = new Panel();
            this.btnCopey = new LinkLabel();
            this.btnStart = new Button();
            this.dpdServerList = new Dropdown();
            this.label7 = new Label();
            this.rtbLinks = new RichTextBox();
            this.label6 = new Label();
            this.txtValidTime = new InputNumber();
            this.label1 = new Label();
            this.dgv = new DataGridView();
            this.txtId = new DataGridViewTextBoxColumn();
            this.FileType = new DataGridViewTextBoxColumn();
            this.txtFilename = new DataGridViewTextBoxColumn();
            this.bds = new BindingSource(components);
            // Typed from the start: Mono binds the grid's columns to the item type known when the grid is bound.
            this.bds.DataSource = typeof(DrabeNex.DccShare.WorkProjectFileServerInfo);
            this.splitter1 = new Splitter();
            this.progressBar = new Progress();
            this.pageHeader1 = new PageHeader();
            shareTabs.SuspendLayout();
            tp1.SuspendLayout();
            panel1.SuspendLayout();
            ((ISupportInitialize)(dgv)).BeginInit();
            ((ISupportInitialize)(bds)).BeginInit();
            ((ISupportInitialize)(splitter1)).BeginInit();
            splitter1.Panel1.SuspendLayout();
            splitter1.Panel2.SuspendLayout();
            splitter1.SuspendLayout();
            pageHeader1.SuspendLayout();
            SuspendLayout();
            // 
            // shareTabs
            // 
            shareTabs.BackColor = Color.Transparent;
            shareTabs.Controls.Add(this.tp1);
            shareTabs.Dock = DockStyle.Fill;
            shareTabs.Location = new Point(0, 0);
            shareTabs.Name = "shareTabs";
            shareTabs.Pages.Add(this.tp1);
            shareTabs.Size = new Size(561, 394);
            shareTabs.Style = styleLine1;
            shareTabs.TabIndex = 31;
            shareTabs.Text = "tabs1";
            // 
            // tp1
            // 
            tp1.Controls.Add(this.panel1);
            tp1.Controls.Add(this.dpdServerList);
            tp1.Controls.Add(this.label7);
            tp1.Controls.Add(this.rtbLinks);
            tp1.Controls.Add(this.label6);
            tp1.Controls.Add(this.txtValidTime);
            tp1.Controls.Add(this.label1);
            tp1.Dock = DockStyle.Fill;
            tp1.Location = new Point(0, 30);
            tp1.Name = "tp1";
            tp1.Padding = new Padding(5);
            tp1.Showed = true;
            tp1.Size = new Size(561, 364);
            tp1.TabIndex = 0;
            tp1.Text = "发起协作";
            // 
            // panel1
            // 
            panel1.Controls.Add(this.btnCopey);
            panel1.Controls.Add(this.btnStart);
            panel1.Dock = DockStyle.Bottom;
            panel1.Location = new Point(5, 306);
            panel1.Name = "panel1";
            panel1.Size = new Size(551, 53);
            panel1.TabIndex = 53;
            panel1.Text = "panel1";
            // 
            // btnCopey
            // 
            btnCopey.AutoSize = true;
            btnCopey.Location = new Point(15, 18);
            btnCopey.Name = "btnCopey";
            btnCopey.Size = new Size(56, 17);
            btnCopey.TabIndex = 12;
            btnCopey.TabStop = true;
            btnCopey.Text = "复制地址";
            btnCopey.LinkClicked += btnCopy_LinkClicked;
            // 
            // btnStart
            // 
            btnStart.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnStart.Location = new Point(434, 18);
            btnStart.Name = "btnStart";
            btnStart.Size = new Size(75, 27);
            btnStart.TabIndex = 11;
            btnStart.Text = "开始协助";
            btnStart.Click += btnStart_Click;
            // 
            // dpdServerList
            // 
            dpdServerList.Location = new Point(8, 8);
            dpdServerList.Name = "dpdServerList";
            dpdServerList.Size = new Size(144, 29);
            dpdServerList.TabIndex = 10;
            dpdServerList.Text = "请选择协同服务器";
            dpdServerList.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // label7
            // 
            label7.Location = new Point(82, 68);
            label7.Name = "label7";
            label7.Size = new Size(33, 23);
            label7.TabIndex = 9;
            label7.Text = "分钟";
            // 
            // rtbLinks
            // 
            rtbLinks.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            rtbLinks.BorderStyle = BorderStyle.FixedSingle;
            rtbLinks.Location = new Point(20, 142);
            rtbLinks.Name = "rtbLinks";
            rtbLinks.Size = new Size(511, 86);
            rtbLinks.TabIndex = 8;
            rtbLinks.Text = "";
            // 
            // label6
            // 
            label6.Location = new Point(16, 105);
            label6.Name = "label6";
            label6.Size = new Size(52, 23);
            label6.TabIndex = 7;
            label6.Text = "协作链接";
            // 
            // txtValidTime
            // 
            txtValidTime.Location = new Point(8, 63);
            txtValidTime.Name = "txtValidTime";
            txtValidTime.Size = new Size(68, 36);
            txtValidTime.TabIndex = 6;
            txtValidTime.Text = "0";
            // 
            // label1
            // 
            label1.Location = new Point(16, 43);
            label1.Name = "label1";
            label1.Size = new Size(52, 23);
            label1.TabIndex = 4;
            label1.Text = "限时协作";
            // 
            // dgv
            // 
            dgv.BackgroundColor = SystemColors.Control;
            dgv.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dgv.Columns.AddRange(new DataGridViewColumn[] { this.txtId, this.FileType, this.txtFilename });
            dgv.Dock = DockStyle.Fill;
            dgv.Location = new Point(0, 0);
            dgv.MultiSelect = false;
            dgv.Name = "dgv";
            dgv.ReadOnly = true;
            dgv.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgv.Size = new Size(561, 180);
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
            // splitter1
            // 
            splitter1.Dock = DockStyle.Fill;
            splitter1.Location = new Point(5, 28);
            splitter1.Name = "splitter1";
            splitter1.Orientation = Orientation.Horizontal;
            // 
            // splitter1.Panel1
            // 
            splitter1.Panel1.Controls.Add(this.dgv);
            // 
            // splitter1.Panel2
            // 
            splitter1.Panel2.Controls.Add(this.shareTabs);
            splitter1.Size = new Size(561, 578);
            splitter1.SplitterDistance = 180;
            splitter1.TabIndex = 41;
            // 
            // progressBar
            // 
            progressBar.Dock = DockStyle.Right;
            progressBar.Location = new Point(320, 0);
            progressBar.Name = "progressBar";
            progressBar.Size = new Size(145, 23);
            progressBar.TabIndex = 18;
            progressBar.Text = "执行进度";
            progressBar.Visible = false;
            // 
            // pageHeader1
            // 
            pageHeader1.BackColor = Color.White;
            pageHeader1.Controls.Add(this.progressBar);
            pageHeader1.Dock = DockStyle.Top;
            pageHeader1.Location = new Point(5, 5);
            pageHeader1.MaximizeBox = false;
            pageHeader1.Name = "pageHeader1";
            pageHeader1.ShowButton = true;
            pageHeader1.Size = new Size(561, 23);
            pageHeader1.TabIndex = 40;
            pageHeader1.Text = "多人协作";
            // 
            // MultiPersonCollaborationFrm
            // 
            AutoScaleDimensions = new SizeF(7F, 17F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.White;
            ClientSize = new Size(571, 611);
            Controls.Add(this.splitter1);
            Controls.Add(this.pageHeader1);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "MultiPersonCollaborationFrm";
            Padding = new Padding(5);
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "多人协作";
            Load += MultiPersonCollaborationFrm_Load;
            shareTabs.ResumeLayout(false);
            tp1.ResumeLayout(false);
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            ((ISupportInitialize)(dgv)).EndInit();
            ((ISupportInitialize)(bds)).EndInit();
            splitter1.Panel1.ResumeLayout(false);
            splitter1.Panel2.ResumeLayout(false);
            ((ISupportInitialize)(splitter1)).EndInit();
            splitter1.ResumeLayout(false);
            pageHeader1.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion

    }
}
