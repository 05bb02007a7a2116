/*
 * Dialog that edits one file association: a name, an extension, the program that opens it and that
 * program's arguments. Load copies the setting into the text boxes. Save checks the required
 * fields, writes all four back into the same object and closes with OK. Callers then read the
 * result from Setting.
 */
using AntdUI;
using DrabeNex.DccShare;
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Button = System.Windows.Forms.Button;
using Label = System.Windows.Forms.Label;

namespace DrabeNex.DccApp.Views.Settings.CTLOpenTypeLib
{
    public class CTLOpenTypeFrm : Window
    {
        private FileAssociationSetting _fileAssociationSetting;
        private IContainer components;
        private Label label1;
        private TextBox txtExt;
        private Button btnSelect;
        private TextBox txtExecutePath;
        private Label label2;
        private OpenFileDialog ofd;
        private Button btnSave;
        private TextBox txtName;
        private Label label3;
        private Label label4;
        private TextBox txtArguments;
        private PageHeader pageHeader1;

        public FileAssociationSetting Setting => _fileAssociationSetting;

        public CTLOpenTypeFrm(FileAssociationSetting settings)
        {
            // If null is passed, a blank setting is created, so Setting is never null and the
            // dialog can also create a new entry.
            _fileAssociationSetting = settings ?? new FileAssociationSetting();
            InitializeComponent();
            // Starts as Cancel, so any close other than a successful save reports Cancel.
            DialogResult = DialogResult.Cancel;
        }

        private void CTLOpenTypeFrm_Load(object sender, EventArgs e)
        {
            this.txtExt.Text = _fileAssociationSetting.Ext;
            this.txtExecutePath.Text = _fileAssociationSetting.ExecutePath;
            this.txtArguments.Text = _fileAssociationSetting.Arguments;

            this.txtName.Text = _fileAssociationSetting.Name;
        }

        private void btnSelect_Click(object sender, EventArgs e)
        {
            // Cancelling the file picker leaves the current path unchanged.
            if (ofd.ShowDialog() == DialogResult.OK)
            {
                txtExecutePath.Text = ofd.FileName;
            }
        }

        /// <summary>
        /// Checks the path, then the name, then the extension. The first empty one shows a message
        /// and returns without changing anything. Text that is only spaces passes these checks.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(txtExecutePath.Text))
            {
                MessageBox.Show("缺少打开工具路径", "温馨提醒");
                return;
            }

            if (string.IsNullOrEmpty(txtName.Text))
            {
                MessageBox.Show("缺少名称", "温馨提醒");
                return;
            }

            if (string.IsNullOrEmpty(txtExt.Text))
            {
                MessageBox.Show("缺少扩展路径", "温馨提醒");
                return;
            }

            // The setting is written only after every check passes. Arguments may be empty.
            _fileAssociationSetting.ExecutePath = txtExecutePath.Text;
            _fileAssociationSetting.Ext = txtExt.Text;
            _fileAssociationSetting.Name = txtName.Text;
            _fileAssociationSetting.Arguments = txtArguments.Text;

            DialogResult = DialogResult.OK;
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            label1 = new Label();
            txtExt = new TextBox();
            btnSelect = new Button();
            txtExecutePath = new TextBox();
            label2 = new Label();
            ofd = new OpenFileDialog();
            btnSave = new Button();
            txtName = new TextBox();
            label3 = new Label();
            label4 = new Label();
            txtArguments = new TextBox();
            pageHeader1 = new PageHeader();
            SuspendLayout();
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(22, 88);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(73, 17);
            label1.TabIndex = 0;
            label1.Text = "扩展名（*）";
            // 
            // txtExt
            // 
            txtExt.Location = new System.Drawing.Point(111, 88);
            txtExt.Name = "txtExt";
            txtExt.Size = new System.Drawing.Size(143, 23);
            txtExt.TabIndex = 1;
            // 
            // btnSelect
            // 
            btnSelect.Location = new System.Drawing.Point(440, 139);
            btnSelect.Name = "btnSelect";
            btnSelect.Size = new System.Drawing.Size(75, 23);
            btnSelect.TabIndex = 5;
            btnSelect.Text = "选择";
            btnSelect.UseVisualStyleBackColor = true;
            btnSelect.Click += btnSelect_Click;
            // 
            // txtExecutePath
            // 
            txtExecutePath.Location = new System.Drawing.Point(111, 139);
            txtExecutePath.Name = "txtExecutePath";
            txtExecutePath.Size = new System.Drawing.Size(316, 23);
            txtExecutePath.TabIndex = 4;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new System.Drawing.Point(10, 145);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(85, 17);
            label2.TabIndex = 6;
            label2.Text = "打开工具（*）";
            // 
            // ofd
            // 
            ofd.FileName = "openFileDialog1";
            // 
            // btnSave
            // 
            btnSave.Location = new System.Drawing.Point(111, 229);
            btnSave.Name = "btnSave";
            btnSave.Size = new System.Drawing.Size(75, 23);
            btnSave.TabIndex = 12;
            btnSave.Text = "保存";
            btnSave.UseVisualStyleBackColor = true;
            btnSave.Click += btnSave_Click;
            // 
            // txtName
            // 
            txtName.Location = new System.Drawing.Point(111, 46);
            txtName.Name = "txtName";
            txtName.Size = new System.Drawing.Size(143, 23);
            txtName.TabIndex = 14;
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Location = new System.Drawing.Point(34, 49);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(61, 17);
            label3.TabIndex = 13;
            label3.Text = "名称（*）";
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.Location = new System.Drawing.Point(30, 184);
            label4.Name = "label4";
            label4.Size = new System.Drawing.Size(56, 17);
            label4.TabIndex = 16;
            label4.Text = "启动参数";
            // 
            // txtArguments
            // 
            txtArguments.Location = new System.Drawing.Point(111, 181);
            txtArguments.Name = "txtArguments";
            txtArguments.Size = new System.Drawing.Size(316, 23);
            txtArguments.TabIndex = 15;
            // 
            // pageHeader1
            // 
            pageHeader1.Dock = DockStyle.Top;
            pageHeader1.Location = new System.Drawing.Point(0, 0);
            pageHeader1.MaximizeBox = false;
            pageHeader1.MinimizeBox = false;
            pageHeader1.Name = "pageHeader1";
            pageHeader1.ShowButton = true;
            pageHeader1.Size = new System.Drawing.Size(546, 34);
            pageHeader1.TabIndex = 28;
            pageHeader1.Text = "打开方式";
            // 
            // CTLOpenTypeFrm
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(546, 281);
            Controls.Add(pageHeader1);
            Controls.Add(label4);
            Controls.Add(txtArguments);
            Controls.Add(txtName);
            Controls.Add(label3);
            Controls.Add(btnSave);
            Controls.Add(label2);
            Controls.Add(btnSelect);
            Controls.Add(txtExecutePath);
            Controls.Add(txtExt);
            Controls.Add(label1);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "CTLOpenTypeFrm";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "打开方式";
            Load += CTLOpenTypeFrm_Load;
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
