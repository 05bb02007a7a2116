using System.Drawing;
using System.Windows.Forms;

namespace DrabeNex.DccApp.Views.Help;

partial class HelpFrm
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
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HelpFrm));
        webBrowser = new Microsoft.Web.WebView2.WinForms.WebView2();
        pageHeader1 = new AntdUI.PageHeader();
        ((System.ComponentModel.ISupportInitialize)webBrowser).BeginInit();
        SuspendLayout();
        // 
        // webBrowser
        // 
        webBrowser.AllowExternalDrop = true;
        webBrowser.CreationProperties = null;
        webBrowser.DefaultBackgroundColor = Color.White;
        webBrowser.Dock = DockStyle.Fill;
        webBrowser.Location = new Point(0, 34);
        webBrowser.Margin = new Padding(2);
        webBrowser.Name = "webBrowser";
        webBrowser.Size = new Size(937, 554);
        webBrowser.TabIndex = 0;
        webBrowser.ZoomFactor = 1D;
        // 
        // pageHeader1
        // 
        pageHeader1.Dock = DockStyle.Top;
        pageHeader1.Location = new Point(0, 0);
        pageHeader1.Name = "pageHeader1";
        pageHeader1.ShowButton = true;
        pageHeader1.ShowIcon = true;
        pageHeader1.Size = new Size(937, 34);
        pageHeader1.TabIndex = 2;
        pageHeader1.Text = "帮助与支持";
        // 
        // HelpFrm
        // 
        AutoScaleDimensions = new SizeF(7F, 17F);
        AutoScaleMode = AutoScaleMode.Font;
        ClientSize = new Size(937, 588);
        Controls.Add(webBrowser);
        Controls.Add(pageHeader1);
        Icon = ((Icon)(resources.GetObject("$this.Icon")));
        Margin = new Padding(2);
        Name = "HelpFrm";
        ShowIcon = false;
        StartPosition = FormStartPosition.CenterParent;
        Text = "帮助与支持";
        WindowState = FormWindowState.Maximized;
        Load += HelpFrm_Load;
        ((System.ComponentModel.ISupportInitialize)webBrowser).EndInit();
        ResumeLayout(false);

    }



    #endregion

    private Microsoft.Web.WebView2.WinForms.WebView2 webBrowser;
    private AntdUI.PageHeader pageHeader1;
}
