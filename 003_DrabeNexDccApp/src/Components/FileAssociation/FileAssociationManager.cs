/*
 * Opens files with the program chosen for their extension: first the user's settings
 * (MainConfig.FileAssociationSettings: program and arguments), then on Windows the registry finders
 * for PDF, Word and PowerPoint, and otherwise the system's own opener (shell execute on Windows,
 * xdg-open on Linux).
 */
using System.Diagnostics;
using System.Runtime.InteropServices;
using DrabeNex.DccApp.Components.FileAssociation.Impls;
using DrabeNex.DccCore.Logs;
using DrabeNex.DccShare;

namespace DrabeNex.DccApp.Components.FileAssociation
{
    public sealed class FileAssociationManager
    {
        private readonly List<IFileAssociationFinder> _finders = new List<IFileAssociationFinder>();

        public static FileAssociationManager Instance { get; } = new FileAssociationManager();

        /// <summary>Registers the registry finders (Windows only).</summary>
        public void Init()
        {
            _finders.Clear();
            if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) return;
            _finders.Add(new PDFAssociation());
            _finders.Add(new WordFileAssociation());
            _finders.Add(new PPTFileAssociation());
        }

        /// <summary>The program and arguments set for the file's extension, or null.</summary>
        public ProcessStartInfo GetStartInfo(string path)
        {
            var ext = Path.GetExtension(path);
            var setting = SELBETROEnviroment.MainConfig?.FileAssociationSettings?.FirstOrDefault(s =>
                !string.IsNullOrWhiteSpace(s.ExecutePath) && File.Exists(s.ExecutePath) && Matches(s.Ext, ext));
            if (setting != null)
            {
                return new ProcessStartInfo(setting.ExecutePath, BuildArguments(setting.Arguments, path)) { UseShellExecute = false };
            }
            foreach (var finder in _finders.Where(f => Matches(f.Ext, ext)))
            {
                var program = finder.GetExecutePath();
                if (!string.IsNullOrWhiteSpace(program) && File.Exists(program))
                {
                    return new ProcessStartInfo(program, $"\"{path}\"") { UseShellExecute = false };
                }
            }
            return null;
        }

        /// <summary>
        /// Opens the file; started gets the process (null when the system opener hands it to a program
        /// already running) and the path, callback the path once it is handed over. Throws when the
        /// file is missing or nothing can open it.
        /// </summary>
        public void Open(string path, Action<string> callback, Action<Process, string> started = null)
        {
            if (!File.Exists(path)) throw new FileNotFoundException("文件不存在", path);
            var info = GetStartInfo(path) ?? SystemOpener(path);
            LogHelper.Info($"打开文件:{path} ({info.FileName})");
            var process = Process.Start(info);
            started?.Invoke(process, path);
            callback?.Invoke(path);
        }

        /// <summary>
        /// The system's own way to open the file: the shell on Windows; elsewhere its opener
        /// (xdg-open, open on macOS), since Mono's shell execute would try to run the file itself.
        /// </summary>
        private static ProcessStartInfo SystemOpener(string path)
        {
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) return new ProcessStartInfo(path) { UseShellExecute = true };
            var opener = RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? "open" : "xdg-open";
            return new ProcessStartInfo(opener, $"\"{path}\"") { UseShellExecute = false };
        }

        private static bool Matches(string exts, string ext)
        {
            if (string.IsNullOrWhiteSpace(exts) || string.IsNullOrWhiteSpace(ext)) return false;
            return exts.Split(new[] { '|', ';', ',', ' ' }, StringSplitOptions.RemoveEmptyEntries)
                .Any(e => string.Equals(e.StartsWith(".") ? e : "." + e, ext, StringComparison.OrdinalIgnoreCase));
        }

        private static string BuildArguments(string arguments, string path)
        {
            var quoted = $"\"{path}\"";
            if (string.IsNullOrWhiteSpace(arguments)) return quoted;
            if (arguments.Contains("{0}")) return arguments.Replace("{0}", path);
            if (arguments.Contains("%1")) return arguments.Replace("%1", path);
            return arguments + " " + quoted;
        }
    }
}
