/*
 * Help window that, once loaded, starts its embedded browser in a shared environment and opens the
 * online documentation.
 */
using AntdUI;
using System;

namespace DrabeNex.DccApp.Views.Help;

public partial class HelpFrm :  Window
{

    public HelpFrm()
    {
        InitializeComponent();
    }

    public string HelpName { get; set; }

    private async void HelpFrm_Load(object sender, EventArgs e)
    {
        // CoreWebView2 exists only after this await completes, so Navigate must come after it.
        await webBrowser.EnsureCoreWebView2Async(SELBETROEnviroment.WebView2Environment);

        webBrowser.CoreWebView2.Navigate("https://docs.product.example/help/");
    }
}
