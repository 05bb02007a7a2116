// Stand-in for the ApplicationConfiguration class that the WinForms source generator writes on
// .NET 6+: on net48 it applies the same defaults by hand; and for Application.SetHighDpiMode
// (.NET Core 3+). Compiled into every net48 WinForms project.
using System.Runtime.InteropServices;
using System.Windows.Forms;

internal static class ApplicationConfiguration
{
    public static void Initialize()
    {
        Application.EnableVisualStyles();
        Application.SetCompatibleTextRenderingDefault(false);
    }
}

namespace System.Windows.Forms
{
    internal enum HighDpiMode
    {
        DpiUnaware,
        SystemAware,
        PerMonitor,
        PerMonitorV2,
        DpiUnawareGdiScaled,
    }
}

internal static class WinFormsNet48Shims
{
    extension(Application)
    {
        /// <summary>Turns on DPI awareness on Windows (net48 reads it from the manifest otherwise); false elsewhere.</summary>
        public static bool SetHighDpiMode(HighDpiMode mode)
        {
            if (mode == HighDpiMode.DpiUnaware || !RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) return false;
            try { return SetProcessDPIAware(); }
            catch (Exception) { return false; }
        }
    }

    [DllImport("user32.dll")]
    private static extern bool SetProcessDPIAware();
}
