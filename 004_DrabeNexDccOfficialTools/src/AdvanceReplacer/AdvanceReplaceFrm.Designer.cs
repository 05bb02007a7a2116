namespace DrabeNex.DccOfficialTools.AdvanceReplacer
{
    partial class AdvanceReplaceFrm
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
            components = new System.ComponentModel.Container();
            this.ofd = new OpenFileDialog();
            this.dgv = new DataGridView();
            this.txtId = new DataGridViewTextBoxColumn();
            this.FileType = new DataGridViewTextBoxColumn();
            this.txtFilename = new DataGridViewTextBoxColumn();
            this.bds = new BindingSource(components);
            // Typed from the start: Mono binds the grid's columns to the item type known when the grid is bound.
            this.bds.DataSource = typeof(DrabeNex.DccShare.WorkProjectFileServerInfo);
            this.pageHeader1 = new AntdUI.PageHeader();
            this.splitter1 = new AntdUI.Splitter();
            this.panel1 = new AntdUI.Panel();
            this.btnSave = new Button();
            this.txtReplaceContentFile = new AntdUI.Input();
            this.btnLinkTemplateDown = new LinkLabel();
            this.ckbRegex = new AntdUI.Checkbox();
            this.ckbIgnoreCase = new AntdUI.Checkbox();
            this.label1 = new AntdUI.Label();
            this.sfd = new SaveFileDialog();
            ((System.ComponentModel.ISupportInitialize)(this.dgv)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bds)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitter1)).BeginInit();
            this.splitter1.Panel1.SuspendLayout();
            this.splitter1.Panel2.SuspendLayout();
            this.splitter1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // dgv
            // 
            this.dgv.BackgroundColor = SystemColors.Control;
            this.dgv.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgv.Columns.AddRange(new DataGridViewColumn[] { this.txtId, this.FileType, this.txtFilename });
            this.dgv.Dock = DockStyle.Fill;
            this.dgv.Location = new Point(0, 0);
            this.dgv.MaximumSize = new Size(575, 166);
            this.dgv.MultiSelect = false;
            this.dgv.Name = "dgv";
            this.dgv.ReadOnly = true;
            this.dgv.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dgv.Size = new Size(565, 157);
            this.dgv.TabIndex = 29;
            // 
            // txtId
            // 
            this.txtId.DataPropertyName = "ID";
            this.txtId.HeaderText = "-";
            this.txtId.Name = "txtId";
            this.txtId.ReadOnly = true;
            this.txtId.Resizable = DataGridViewTriState.True;
            this.txtId.Visible = false;
            this.txtId.Width = 30;
            // 
            // FileType
            // 
            this.FileType.DataPropertyName = "Ext";
            this.FileType.HeaderText = "类型";
            this.FileType.Name = "FileType";
            this.FileType.ReadOnly = true;
            this.FileType.Resizable = DataGridViewTriState.True;
            this.FileType.SortMode = DataGridViewColumnSortMode.NotSortable;
            this.FileType.Width = 48;
            // 
            // txtFilename
            // 
            this.txtFilename.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.txtFilename.DataPropertyName = "Title";
            this.txtFilename.HeaderText = "文件标题";
            this.txtFilename.Name = "txtFilename";
            this.txtFilename.ReadOnly = true;
            // 
            // pageHeader1
            // 
            this.pageHeader1.Dock = DockStyle.Top;
            this.pageHeader1.Location = new Point(5, 5);
            this.pageHeader1.MaximizeBox = false;
            this.pageHeader1.Name = "pageHeader1";
            this.pageHeader1.ShowButton = true;
            this.pageHeader1.Size = new Size(565, 23);
            this.pageHeader1.TabIndex = 39;
            this.pageHeader1.Text = "高级替换";
            // 
            // splitter1
            // 
            this.splitter1.Dock = DockStyle.Fill;
            this.splitter1.Location = new Point(5, 28);
            this.splitter1.Name = "splitter1";
            this.splitter1.Orientation = Orientation.Horizontal;
            // 
            // splitter1.Panel1
            // 
            this.splitter1.Panel1.AutoScroll = true;
            this.splitter1.Panel1.Controls.Add(this.dgv);
            // 
            // splitter1.Panel2
            // 
            this.splitter1.Panel2.Controls.Add(this.panel1);
            this.splitter1.Panel2.Controls.Add(this.txtReplaceContentFile);
            this.splitter1.Panel2.Controls.Add(this.btnLinkTemplateDown);
            this.splitter1.Panel2.Controls.Add(this.ckbRegex);
            this.splitter1.Panel2.Controls.Add(this.ckbIgnoreCase);
            this.splitter1.Panel2.Controls.Add(this.label1);
            this.splitter1.Size = new Size(565, 429);
            this.splitter1.SplitterDistance = 157;
            this.splitter1.TabIndex = 40;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.btnSave);
            this.panel1.Dock = DockStyle.Bottom;
            this.panel1.Location = new Point(0, 220);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(565, 48);
            this.panel1.TabIndex = 52;
            this.panel1.Text = "panel1";
            // 
            // btnSave
            // 
            this.btnSave.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnSave.Location = new Point(478, 6);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new Size(75, 30);
            this.btnSave.TabIndex = 45;
            this.btnSave.Text = "开始";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += this.btnSave_Click;
            // 
            // txtReplaceContentFile
            // 
            this.txtReplaceContentFile.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.txtReplaceContentFile.Location = new Point(12, 35);
            this.txtReplaceContentFile.Name = "txtReplaceContentFile";
            this.txtReplaceContentFile.PlaceholderText = "双击选择替换设置文件";
            this.txtReplaceContentFile.Size = new Size(528, 41);
            this.txtReplaceContentFile.TabIndex = 51;
            this.txtReplaceContentFile.ReadOnly = true;
            // 
            // btnLinkTemplateDown
            // 
            this.btnLinkTemplateDown.AutoSize = true;
            this.btnLinkTemplateDown.Location = new Point(89, 10);
            this.btnLinkTemplateDown.Name = "btnLinkTemplateDown";
            this.btnLinkTemplateDown.Size = new Size(152, 17);
            this.btnLinkTemplateDown.TabIndex = 50;
            this.btnLinkTemplateDown.TabStop = true;
            this.btnLinkTemplateDown.Text = "使用模板创建替换设置文件";
            // 
            // ckbRegex
            // 
            this.ckbRegex.BackColor = Color.Transparent;
            this.ckbRegex.Location = new Point(12, 117);
            this.ckbRegex.Name = "ckbRegex";
            this.ckbRegex.Size = new Size(84, 23);
            this.ckbRegex.TabIndex = 48;
            this.ckbRegex.Text = "使用正则";
            // 
            // ckbIgnoreCase
            // 
            this.ckbIgnoreCase.BackColor = Color.Transparent;
            this.ckbIgnoreCase.Location = new Point(12, 88);
            this.ckbIgnoreCase.Name = "ckbIgnoreCase";
            this.ckbIgnoreCase.Size = new Size(75, 23);
            this.ckbIgnoreCase.TabIndex = 47;
            this.ckbIgnoreCase.Text = "区分大小";
            // 
            // label1
            // 
            this.label1.BackColor = Color.Transparent;
            this.label1.Location = new Point(12, 6);
            this.label1.Name = "label1";
            this.label1.Size = new Size(84, 23);
            this.label1.TabIndex = 46;
            this.label1.Text = "替换设置文件";
            // 
            // AdvanceReplaceFrm
            // 
            this.AutoScaleDimensions = new SizeF(7F, 17F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoScroll = true;
            this.BackColor = Color.White;
            this.ClientSize = new Size(575, 462);
            this.Controls.Add(this.splitter1);
            this.Controls.Add(this.pageHeader1);
            this.Margin = new Padding(4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AdvanceReplaceFrm";
            this.Padding = new Padding(5);
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "高级替换";
            this.Load += this.AdvanceReplaceFrm_Load;
            ((System.ComponentModel.ISupportInitialize)(this.dgv)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bds)).EndInit();
            this.splitter1.Panel1.ResumeLayout(false);
            this.splitter1.Panel2.ResumeLayout(false);
            this.splitter1.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitter1)).EndInit();
            this.splitter1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }


        #endregion
        private OpenFileDialog ofd;
        private DataGridView dgv;
        private BindingSource bds;
        private GroupBox groupBox1;
        private DataGridViewTextBoxColumn txtId;
        private DataGridViewTextBoxColumn FileType;
        private DataGridViewTextBoxColumn txtFilename;
        private AntdUI.PageHeader pageHeader1;
        private AntdUI.Splitter splitter1;
        private AntdUI.Input txtReplaceContentFile;
        private LinkLabel btnLinkTemplateDown;
        private AntdUI.Checkbox ckbRegex;
        private AntdUI.Checkbox ckbIgnoreCase;
        private AntdUI.Label label1;
        private Button btnSave;
        private SaveFileDialog sfd;
        private AntdUI.Panel panel1;
    }
}
