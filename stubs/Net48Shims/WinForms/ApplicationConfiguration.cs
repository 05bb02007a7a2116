// Stand-in for the ApplicationConfiguration class that the WinForms source generator writes on
// .NET 6+: on net48 it applies the same defaults by hand. Compiled into every net48 WinForms project.
using System.Windows.Forms;

internal static class ApplicationConfiguration
{
    public static void Initialize()
    {
        Application.EnableVisualStyles();
        Application.SetCompatibleTextRenderingDefault(false);
    }
}
