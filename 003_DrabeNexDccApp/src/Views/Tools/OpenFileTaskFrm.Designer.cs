namespace DrabeNex.DccApp.Views.Tools
{
    partial class OpenFileTaskFrm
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
            btnRemove = new AntdUI.Button();
            btnClear = new AntdUI.Button();
            tooltipComponent1 = new AntdUI.TooltipComponent();
            panel1 = new AntdUI.Panel();
            pageHeader1.SuspendLayout();
            SuspendLayout();
            // 
            // pageHeader1
            // 
            pageHeader1.Controls.Add(btnRemove);
            pageHeader1.Controls.Add(btnClear);
            pageHeader1.Dock = DockStyle.Top;
            pageHeader1.IconSvg = "FileTextOutlined";
            pageHeader1.Location = new Point(0, 0);
            pageHeader1.MaximizeBox = false;
            pageHeader1.MinimizeBox = false;
            pageHeader1.Name = "pageHeader1";
            pageHeader1.ShowButton = true;
            pageHeader1.ShowIcon = true;
            pageHeader1.Size = new Size(399, 34);
            pageHeader1.TabIndex = 6;
            pageHeader1.Text = "文件任务";
            // 
            // btnRemove
            // 
            btnRemove.AutoSizeMode = AntdUI.TAutoSize.Width;
            btnRemove.Dock = DockStyle.Right;
            btnRemove.Ghost = true;
            btnRemove.IconRatio = 1F;
            btnRemove.IconSvg = "MinusCircleOutlined";
            btnRemove.Location = new Point(223, 0);
            btnRemove.Name = "btnRemove";
            btnRemove.Size = new Size(68, 34);
            btnRemove.TabIndex = 0;
            btnRemove.Text = "移除";
            tooltipComponent1.SetTip(btnRemove, "移除所选择的项");
            btnRemove.Click += Remove_Click;
            // 
            // btnClear
            // 
            btnClear.AutoSizeMode = AntdUI.TAutoSize.Width;
            btnClear.Dock = DockStyle.Right;
            btnClear.Ghost = true;
            btnClear.IconRatio = 1F;
            btnClear.IconSvg = "ClearOutlined";
            btnClear.Location = new Point(291, 0);
            btnClear.Name = "btnClear";
            btnClear.Size = new Size(68, 34);
            btnClear.TabIndex = 1;
            btnClear.Text = "清除";
            tooltipComponent1.SetTip(btnClear, "清除当前所有的项");
            btnClear.Click += Clear_Click;
            // 
            // panel1
            // 
            panel1.BackColor = Color.Transparent;
            panel1.Dock = DockStyle.Fill;
            panel1.Location = new Point(0, 34);
            panel1.Name = "panel1";
            panel1.Size = new Size(399, 425);
            panel1.TabIndex = 7;
            panel1.Text = "panel1";
            // 
            // OpenFileTaskFrm
            // 
            AutoScaleDimensions = new SizeF(7F, 17F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(399, 459);
            Controls.Add(panel1);
            Controls.Add(pageHeader1);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "OpenFileTaskFrm";
            ShowIcon = false;
            ShowInTaskbar = false;
            Text = "文件任务";
            pageHeader1.ResumeLayout(false);
            pageHeader1.PerformLayout();
            ResumeLayout(false);
        }

        private AntdUI.PageHeader pageHeader1;
        private AntdUI.Button btnClear;
        private AntdUI.Button btnRemove;
        private AntdUI.TooltipComponent tooltipComponent1;
        private AntdUI.Panel panel1;
    }
}
