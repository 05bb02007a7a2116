/*
 * Base of the web views hosted in the main window (WebViewApp, LoginViewApp): a user control with a
 * title and the check whether the WebView2 runtime is present (asked once per process; absent on
 * systems other than Windows, where the views show a notice instead of a browser).
 */
namespace DrabeNex.DccApp.Views.Shared
{
    public class ShareLayer : UserControl
    {
        private static bool? _webView2Installed;

        /// <summary>The view's title (the menu entry's text).</summary>
        public string Title { get; set; } = "";

        public bool IsWebView2Installed()
        {
            return _webView2Installed ??= AppInitializer.IsWebView2Installed();
        }
    }
}
