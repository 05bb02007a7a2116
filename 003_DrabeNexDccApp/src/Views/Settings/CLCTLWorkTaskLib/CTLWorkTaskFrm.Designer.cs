namespace DrabeNex.DccApp.Views.Settings.CLCTLWorkTaskLib
{
    partial class CTLWorkTaskFrm
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private AntdUI.PageHeader pageHeader1;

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
            this.pageHeader1 = new AntdUI.PageHeader();
            this.SuspendLayout();
            // 
            // pageHeader1
            // 
            pageHeader1.Dock = System.Windows.Forms.DockStyle.Top;
            pageHeader1.Location = new System.Drawing.Point(0, 0);
            pageHeader1.Name = "pageHeader1";
            pageHeader1.ShowButton = true;
            pageHeader1.ShowIcon = true;
            pageHeader1.Size = new System.Drawing.Size(800, 34);
            pageHeader1.TabIndex = 3;
            pageHeader1.Text = "任务列表";
            // 
            // CTLWorkTaskFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 450);
            this.Controls.Add(pageHeader1);
            this.Name = "CTLWorkTaskFrm";
            this.Text = "CTLWorkTaskFrm";
            this.ResumeLayout(false);

        }

        #endregion
    }
}
