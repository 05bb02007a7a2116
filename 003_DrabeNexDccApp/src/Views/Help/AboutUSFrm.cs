using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace DrabeNex.DccApp.Views.Help
{
    public class AboutUSFrm : AntdUI.Window
    {
        private IContainer? components = null;
        private ListBox listBox1;
        private AntdUI.PageHeader pageHeader1;
        private AntdUI.Label label4;
        private AntdUI.Label label5;
        private AntdUI.Label label1;
        private AntdUI.Label label7;
        private AntdUI.Label label8;
        private AntdUI.Label label10;

        public AboutUSFrm()
        {
            InitializeComponent();
        }

        private void label3_Click(object sender, System.EventArgs e)
        {

        }

        private void label8_Click(object sender, System.EventArgs e)
        {

        }

        private void button1_Click(object sender, EventArgs e)
        {
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Controls are added in the reverse of their on-screen order because WinForms docks the
        /// last-added control first: pageHeader1 takes the top edge and listBox1 fills what is
        /// left.
        /// </summary>
        private void InitializeComponent()
        {
            listBox1 = new ListBox();
            pageHeader1 = new AntdUI.PageHeader();
            label4 = new AntdUI.Label();
            label5 = new AntdUI.Label();
            label1 = new AntdUI.Label();
            label7 = new AntdUI.Label();
            label8 = new AntdUI.Label();
            label10 = new AntdUI.Label();
            SuspendLayout();
            // 
            // listBox1
            // 
            listBox1.BackColor = System.Drawing.SystemColors.Window;
            listBox1.Dock = DockStyle.Fill;
            listBox1.FormattingEnabled = true;
            listBox1.Items.AddRange(new object[] { "\tNewtonsoft.Json", "\tOpenCVSharp4", "\tStackExchange.Redis", "\tVLC.DotNet", "\tMicrosoft.Web.WebView2", "\tMarkdig", "\tNLog", "\tAntdUI" });
            listBox1.Location = new System.Drawing.Point(5, 485);
            listBox1.Margin = new Padding(30, 3, 3, 3);
            listBox1.Name = "listBox1";
            listBox1.Size = new System.Drawing.Size(602, 297);
            listBox1.TabIndex = 10;
            // 
            // pageHeader1
            // 
            pageHeader1.Dock = DockStyle.Top;
            pageHeader1.Location = new System.Drawing.Point(5, 5);
            pageHeader1.MaximizeBox = false;
            pageHeader1.MinimizeBox = false;
            pageHeader1.Name = "pageHeader1";
            pageHeader1.ShowButton = true;
            pageHeader1.Size = new System.Drawing.Size(602, 34);
            pageHeader1.TabIndex = 27;
            pageHeader1.Text = "关于示例科技";
            // 
            // label4
            // 
            label4.Dock = DockStyle.Bottom;
            label4.ForeColor = System.Drawing.Color.SteelBlue;
            label4.Location = new System.Drawing.Point(5, 402);
            label4.Name = "label4";
            label4.Padding = new Padding(20, 10, 20, 10);
            label4.Size = new System.Drawing.Size(602, 81);
            label4.TabIndex = 30;
            label4.Text = "警告:本计算机程序受著作权法和国际条约保护。如未经授权而擅自复制或传播本程序(或其中任何部分)，将受到严厉的民事和刑事制裁，并将在法律许可的最大限度内受到起诉。";
            // 
            // label5
            // 
            label5.AutoSizeMode = AntdUI.TAutoSize.Height;
            label5.Dock = DockStyle.Top;
            label5.Font = new System.Drawing.Font("Microsoft YaHei UI", 18F);
            label5.ForeColor = System.Drawing.SystemColors.Highlight;
            label5.Location = new System.Drawing.Point(5, 39);
            label5.Name = "label5";
            label5.Padding = new Padding(30, 20, 20, 5);
            label5.Size = new System.Drawing.Size(602, 56);
            label5.TabIndex = 31;
            label5.Text = "示例科技 DrabeNex";
            // 
            // label1
            // 
            label1.AutoSizeMode = AntdUI.TAutoSize.Height;
            label1.Dock = DockStyle.Top;
            label1.ForeColor = System.Drawing.SystemColors.HotTrack;
            label1.Location = new System.Drawing.Point(5, 95);
            label1.Name = "label1";
            label1.Padding = new Padding(40, 5, 40, 5);
            label1.Size = new System.Drawing.Size(602, 26);
            label1.TabIndex = 32;
            label1.Text = "Mimedex  Studio Professional  2025   (x64)";
            // 
            // label7
            // 
            label7.AutoSizeMode = AntdUI.TAutoSize.Height;
            label7.Dock = DockStyle.Top;
            label7.ForeColor = System.Drawing.SystemColors.HotTrack;
            label7.Location = new System.Drawing.Point(5, 121);
            label7.Name = "label7";
            label7.Padding = new Padding(40, 5, 40, 5);
            label7.Size = new System.Drawing.Size(602, 26);
            label7.TabIndex = 32;
            label7.Text = "版本   2.0.3";
            // 
            // label8
            // 
            label8.AutoSizeMode = AntdUI.TAutoSize.Height;
            label8.Dock = DockStyle.Top;
            label8.ForeColor = System.Drawing.SystemColors.HotTrack;
            label8.Location = new System.Drawing.Point(5, 147);
            label8.Name = "label8";
            label8.Padding = new Padding(40, 5, 40, 5);
            label8.Size = new System.Drawing.Size(602, 26);
            label8.TabIndex = 32;
            label8.Text = "©   示例电子商务有限公司";
            // 
            // label10
            // 
            label10.AutoSizeMode = AntdUI.TAutoSize.Height;
            label10.Dock = DockStyle.Top;
            label10.ForeColor = System.Drawing.SystemColors.HotTrack;
            label10.Location = new System.Drawing.Point(5, 173);
            label10.Name = "label10";
            label10.Padding = new Padding(40, 5, 40, 5);
            label10.Size = new System.Drawing.Size(602, 26);
            label10.TabIndex = 32;
            label10.Text = "开源组件声明";
            // 
            // AboutUSFrm
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(612, 788);
            Controls.Add(listBox1);
            Controls.Add(label10);
            Controls.Add(label8);
            Controls.Add(label7);
            Controls.Add(label1);
            Controls.Add(label5);
            Controls.Add(label4);
            Controls.Add(pageHeader1);
            Margin = new Padding(2);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "AboutUSFrm";
            Padding = new Padding(5);
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "关于示例科技";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
