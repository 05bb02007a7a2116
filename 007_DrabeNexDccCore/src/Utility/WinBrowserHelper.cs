/*
 * Opens web addresses for the desktop tools. A named browser is started directly on Windows; the
 * default (and any browser that can't be started, and every other system) goes through the
 * system's opener for the address (on Linux, xdg-open). Failures are logged, not thrown.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using DrabeNex.DccCore.Logs;

namespace DrabeNex.DccCore.Utility
{
    public static class WinBrowserHelper
    {
        private static readonly Dictionary<BrowserType, string> Programs = new Dictionary<BrowserType, string>
        {
            [BrowserType.IE] = "iexplore.exe",
            [BrowserType.Google] = "chrome.exe",
            [BrowserType.Firefox] = "firefox.exe",
            [BrowserType.Edge] = "msedge.exe",
            [BrowserType.Chrome360] = "360chrome.exe",
        };

        public static void OpenBrowserUrl(string url)
        {
            OpenBrowserUrl(url, BrowserType.Default);
        }

        public static void OpenBrowserUrl(string url, BrowserType browser)
        {
            try
            {
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows) && Programs.TryGetValue(browser, out var program))
                {
                    try
                    {
                        using (Process.Start(new ProcessStartInfo(program, url) { UseShellExecute = true })) { }
                        return;
                    }
                    catch (System.ComponentModel.Win32Exception)
                    {
                        // 指定的浏览器未安装：改用系统默认方式打开
                    }
                }
                using (Process.Start(new ProcessStartInfo(url) { UseShellExecute = true })) { }
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrorLine($"打开浏览器失败:{ex.Message}", "");
            }
        }
    }
}
