using System.Drawing;
using System.Windows.Forms;

namespace DrabeNex.DccOfficialTools.DeliveryList
{
    partial class DeliveryListSelectFrm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.pageHeader1 = new AntdUI.PageHeader();
            this.chkCurrentProject = new AntdUI.Checkbox();
            this.splitter1 = new AntdUI.Splitter();
            this.btnCreateNew = new AntdUI.Button();
            this.flowPanel = new AntdUI.In.FlowLayoutPanel();
            this.pageHeader1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitter1)).BeginInit();
            this.splitter1.Panel1.SuspendLayout();
            this.splitter1.Panel2.SuspendLayout();
            this.splitter1.SuspendLayout();
            this.SuspendLayout();
            // 
            // pageHeader1
            // 
            this.pageHeader1.BackColor = System.Drawing.Color.Transparent;
            this.pageHeader1.Controls.Add(this.chkCurrentProject);
            this.pageHeader1.Dock = DockStyle.Top;
            this.pageHeader1.Font = new System.Drawing.Font("Microsoft YaHei UI", 9F, System.Drawing.FontStyle.Bold);
            this.pageHeader1.Location = new System.Drawing.Point(5, 5);
            this.pageHeader1.Name = "pageHeader1";
            this.pageHeader1.ShowButton = true;
            this.pageHeader1.Size = new System.Drawing.Size(354, 30);
            this.pageHeader1.TabIndex = 15;
            this.pageHeader1.Text = "传送单选择";
            // 
            // chkCurrentProject
            // 
            this.chkCurrentProject.Checked = true;
            this.chkCurrentProject.Dock = DockStyle.Right;
            this.chkCurrentProject.Location = new Point(135, 0);
            this.chkCurrentProject.Name = "chkCurrentProject";
            this.chkCurrentProject.Size = new Size(75, 30);
            this.chkCurrentProject.TabIndex = 0;
            this.chkCurrentProject.Text = "当前项目";
            // 
            // splitter1
            // 
            this.splitter1.Dock = DockStyle.Fill;
            this.splitter1.Location = new System.Drawing.Point(5, 35);
            this.splitter1.Name = "splitter1";
            this.splitter1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitter1.Panel1
            // 
            this.splitter1.Panel1.Controls.Add(this.btnCreateNew);
            // 
            // splitter1.Panel2
            // 
            this.splitter1.Panel2.Controls.Add(this.flowPanel);
            this.splitter1.Size = new System.Drawing.Size(354, 506);
            this.splitter1.SplitterDistance = 47;
            this.splitter1.TabIndex = 16;

            // 
            // btnCreateNew
            // 
            this.btnCreateNew.Dock = DockStyle.Fill;
            this.btnCreateNew.Font = new System.Drawing.Font("Microsoft YaHei UI", 12F, FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnCreateNew.IconRatio = 1.2F;
            this.btnCreateNew.IconSvg = "AppstoreAddOutlined";
            this.btnCreateNew.Location = new System.Drawing.Point(0, 0);
            this.btnCreateNew.Name = "btnCreateNew";
            this.btnCreateNew.Radius = 0;
            this.btnCreateNew.Size = new System.Drawing.Size(354, 47);
            this.btnCreateNew.TabIndex = 0;
            this.btnCreateNew.Text = "创建一个新的传送单配置";
            this.btnCreateNew.Click += new System.EventHandler(this.btnCreateNew_Click);
            // 
            // flowPanel
            // 
            this.flowPanel.AutoScroll = true;
            this.flowPanel.Dock = DockStyle.Fill;
            this.flowPanel.Location = new System.Drawing.Point(0, 0);
            this.flowPanel.Name = "flowPanel";
            this.flowPanel.Size = new System.Drawing.Size(354, 455);
            this.flowPanel.TabIndex = 0;
            // 
            // DeliveryListSelectFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(364, 546);
            this.Controls.Add(this.splitter1);
            this.Controls.Add(this.pageHeader1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DeliveryListSelectFrm";
            this.Padding = new System.Windows.Forms.Padding(5);
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "选择传送单";
            this.pageHeader1.ResumeLayout(false);
            this.splitter1.Panel1.ResumeLayout(false);
            this.splitter1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitter1)).EndInit();
            this.splitter1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private AntdUI.Splitter splitter1;
        private AntdUI.PageHeader pageHeader1;
        private AntdUI.In.FlowLayoutPanel flowPanel;
        private AntdUI.Button btnCreateNew;
        private AntdUI.Checkbox checkbox1;
        private AntdUI.Checkbox chkCurrentProject;
    }
}
