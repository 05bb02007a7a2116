/*
 * Opens web addresses for the desktop tools. A named browser is started directly on Windows; the
 * default (and any browser that can't be started) goes through the shell there. Every other system
 * runs its opener for the address itself (xdg-open on Linux, open on macOS): Mono's shell execute
 * looks for the address as a program and does not hand it on. Failures are logged, not thrown.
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
                if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                {
                    var opener = RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? "open" : "xdg-open";
                    try
                    {
                        using (Process.Start(new ProcessStartInfo(opener, "\"" + url.Replace("\"", "%22") + "\"") { UseShellExecute = false })) { }
                        return;
                    }
                    catch (System.ComponentModel.Win32Exception)
                    {
                        // 没有系统打开程序：改用 shell 打开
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
