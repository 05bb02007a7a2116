namespace DrabeNex.DccApp.Views.Settings
{
    partial class CTLOpenType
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CTLOpenType));
            tools = new System.Windows.Forms.ToolStrip();
            btnAddNew = new System.Windows.Forms.ToolStripButton();
            toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            btnEdit = new System.Windows.Forms.ToolStripButton();
            toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            btnDelete = new System.Windows.Forms.ToolStripButton();
            dgv = new System.Windows.Forms.DataGridView();
            bds = new System.Windows.Forms.BindingSource(components);
            txtExt = new System.Windows.Forms.DataGridViewTextBoxColumn();
            txtName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            txtExecutePath = new System.Windows.Forms.DataGridViewTextBoxColumn();
            txtArg = new System.Windows.Forms.DataGridViewTextBoxColumn();
            tools.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)dgv).BeginInit();
            ((System.ComponentModel.ISupportInitialize)bds).BeginInit();
            SuspendLayout();
            // 
            // tools
            // 
            tools.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { btnAddNew, toolStripSeparator1, btnEdit, toolStripSeparator2, btnDelete });
            tools.Location = new System.Drawing.Point(0, 0);
            tools.Name = "tools";
            tools.Size = new System.Drawing.Size(544, 25);
            tools.TabIndex = 0;
            tools.Text = "toolStrip1";
            // 
            // btnAddNew
            // 
            btnAddNew.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            btnAddNew.Image = (System.Drawing.Image)resources.GetObject("btnAddNew.Image");
            btnAddNew.ImageTransparentColor = System.Drawing.Color.Magenta;
            btnAddNew.Name = "btnAddNew";
            btnAddNew.Size = new System.Drawing.Size(36, 22);
            btnAddNew.Text = "新增";
            btnAddNew.Click += btnAddNew_Click;
            // 
            // toolStripSeparator1
            // 
            toolStripSeparator1.Name = "toolStripSeparator1";
            toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // btnEdit
            // 
            btnEdit.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            btnEdit.Image = (System.Drawing.Image)resources.GetObject("btnEdit.Image");
            btnEdit.ImageTransparentColor = System.Drawing.Color.Magenta;
            btnEdit.Name = "btnEdit";
            btnEdit.Size = new System.Drawing.Size(36, 22);
            btnEdit.Text = "编辑";
            btnEdit.Click += btnEdit_Click;
            // 
            // toolStripSeparator2
            // 
            toolStripSeparator2.Name = "toolStripSeparator2";
            toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
            // 
            // btnDelete
            // 
            btnDelete.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            btnDelete.Image = (System.Drawing.Image)resources.GetObject("btnDelete.Image");
            btnDelete.ImageTransparentColor = System.Drawing.Color.Magenta;
            btnDelete.Name = "btnDelete";
            btnDelete.Size = new System.Drawing.Size(36, 22);
            btnDelete.Text = "删除";
            btnDelete.Click += btnDelete_Click;
            // 
            // dgv
            // 
            dgv.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dgv.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { txtExt, txtName, txtExecutePath, txtArg });
            dgv.Dock = System.Windows.Forms.DockStyle.Fill;
            dgv.Location = new System.Drawing.Point(0, 25);
            dgv.Name = "dgv";
            dgv.Size = new System.Drawing.Size(544, 372);
            dgv.TabIndex = 1;
            // 
            // txtExt
            // 
            txtExt.DataPropertyName = "Ext";
            txtExt.HeaderText = "文件扩展名";
            txtExt.Name = "txtExt";
            // 
            // txtName
            // 
            txtName.DataPropertyName = "Name";
            txtName.HeaderText = "名称";
            txtName.Name = "txtName";
            // 
            // txtExecutePath
            // 
            txtExecutePath.DataPropertyName = "ExecutePath";
            txtExecutePath.HeaderText = "打开工具路径";
            txtExecutePath.Name = "txtExecutePath";
            // 
            // txtArg
            // 
            txtArg.DataPropertyName = "Arguments";
            txtArg.HeaderText = "启动参数";
            txtArg.Name = "txtArg";
            // 
            // CTLOpenType
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(dgv);
            Controls.Add(tools);
            Name = "CTLOpenType";
            Size = new System.Drawing.Size(544, 397);
            tools.ResumeLayout(false);
            tools.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)dgv).EndInit();
            ((System.ComponentModel.ISupportInitialize)bds).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        private System.Windows.Forms.ToolStrip tools;
        private System.Windows.Forms.DataGridView dgv;
        private System.Windows.Forms.BindingSource bds;
        private System.Windows.Forms.ToolStripButton btnAddNew;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton btnEdit;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripButton btnDelete;
        private System.Windows.Forms.DataGridViewTextBoxColumn txtExt;
        private System.Windows.Forms.DataGridViewTextBoxColumn txtName;
        private System.Windows.Forms.DataGridViewTextBoxColumn txtExecutePath;
        private System.Windows.Forms.DataGridViewTextBoxColumn txtArg;
    }
}
