/*
 * Builds the Word executable path from the Path value of the Winword App Paths key in the 64-bit
 * local-machine registry, and returns empty if the key or value is missing.
 */
using Microsoft.Win32;
using System.IO;

namespace DrabeNex.DccApp.Components.FileAssociation.Impls
{
    public class WordFileAssociation : IFileAssociationFinder
    {
        public string GetExecutePath()
        {
            using (var localMachine64 = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
            using (var key = localMachine64.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\App Paths\Winword.exe"))
            {
                if (key != null)
                {
                    var value = key.GetValue("Path");
                    // No separator is added, so a Path of C:\Office\ gives C:\Office\WINWORD.EXE.
                    if (value != null)
                        return value.ToString() + "WINWORD.EXE";
                }
            }

            return string.Empty;
        }

        public string Name { get; set; } = "word";

        public string Ext { get; set; } = ".doc|.docx|.dot";
    }
}
