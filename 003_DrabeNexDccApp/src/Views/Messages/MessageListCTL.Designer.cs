namespace DrabeNex.DccApp.Views.Messages
{
    partial class MessageListCTL
    {
        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private AntdUI.Table table1;
        private AntdUI.Pagination pagination1;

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

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            table1 = new AntdUI.Table();
            pagination1 = new AntdUI.Pagination();
            SuspendLayout();

            // table1
            //
            table1.Dock = System.Windows.Forms.DockStyle.Fill;
            table1.Gap = 12;
            table1.Location = new System.Drawing.Point(0, 0);
            table1.Name = "table1";
            table1.Size = new System.Drawing.Size(391, 298);
            table1.TabIndex = 1;
            table1.Text = "table1";

            // pagination1
            //
            pagination1.Dock = System.Windows.Forms.DockStyle.Bottom;
            pagination1.Location = new System.Drawing.Point(0, 298);
            pagination1.Name = "pagination1";
            pagination1.Size = new System.Drawing.Size(391, 37);
            pagination1.TabIndex = 2;
            pagination1.Text = "pagination1";
            pagination1.Visible = false;

            // MessageListCTL
            //
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(table1);
            Controls.Add(pagination1);
            Name = "MessageListCTL";
            Size = new System.Drawing.Size(391, 335);
            ResumeLayout(false);
        }

        #endregion
    }
}
