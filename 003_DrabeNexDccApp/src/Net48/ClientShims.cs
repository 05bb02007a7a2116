// The .NET Core APIs the client's sources call that .NET Framework 4.8 lacks and the shared shims
// (stubs/Net48Shims) do not add: each does the same work with what net48 has. Used by the client
// only; if the shared shims gain one of these, drop it here.
using System.Net.Http;
using System.Runtime.InteropServices;

namespace System
{
    internal static class ClientNet48Shims
    {
        extension(Math)
        {
            public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
            public static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;
            public static double Clamp(double value, double min, double max) => value < min ? min : value > max ? max : value;
        }

        extension(IO.Path)
        {
            /// <summary>True for a path fixed to a drive or share ("C:\a", "\\server\s") or, on Unix, starting at "/".</summary>
            public static bool IsPathFullyQualified(string path)
            {
                if (string.IsNullOrEmpty(path)) return false;
                if (IO.Path.DirectorySeparatorChar == '/') return path[0] == '/';
                if (path.Length >= 3 && char.IsLetter(path[0]) && path[1] == ':' && (path[2] == '\\' || path[2] == '/')) return true;
                return path.Length >= 2 && (path[0] == '\\' || path[0] == '/') && (path[1] == '\\' || path[1] == '/');
            }

            /// <summary>The path of path relative to relativeTo (a folder), or path itself when they share no root.</summary>
            public static string GetRelativePath(string relativeTo, string path)
            {
                var from = IO.Path.GetFullPath(relativeTo).TrimEnd(IO.Path.DirectorySeparatorChar, IO.Path.AltDirectorySeparatorChar);
                var to = IO.Path.GetFullPath(path);
                var comparison = IO.Path.DirectorySeparatorChar == '/' ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
                if (string.Equals(from, to.TrimEnd(IO.Path.DirectorySeparatorChar, IO.Path.AltDirectorySeparatorChar), comparison)) return ".";
                var fromParts = from.Split(IO.Path.DirectorySeparatorChar, IO.Path.AltDirectorySeparatorChar);
                var toParts = to.Split(IO.Path.DirectorySeparatorChar, IO.Path.AltDirectorySeparatorChar);
                var common = 0;
                while (common < fromParts.Length && common < toParts.Length && string.Equals(fromParts[common], toParts[common], comparison)) common++;
                if (common == 0) return to;
                var parts = Enumerable.Repeat("..", fromParts.Length - common).Concat(toParts.Skip(common));
                return string.Join(IO.Path.DirectorySeparatorChar.ToString(), parts);
            }
        }

        extension(HttpContent content)
        {
            public IO.Stream ReadAsStream() => content.ReadAsStreamAsync().GetAwaiter().GetResult();
        }

        extension<TKey, TValue>(Collections.Generic.Dictionary<TKey, TValue> dictionary)
        {
            public bool TryAdd(TKey key, TValue value)
            {
                if (dictionary.ContainsKey(key)) return false;
                dictionary.Add(key, value);
                return true;
            }
        }

        extension(Windows.Forms.Application)
        {
            /// <summary>Turns on DPI awareness on Windows (net48 reads it from the manifest otherwise); false elsewhere.</summary>
            public static bool SetHighDpiMode(Windows.Forms.HighDpiMode mode)
            {
                if (mode == Windows.Forms.HighDpiMode.DpiUnaware || !RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) return false;
                try { return SetProcessDPIAware(); }
                catch (Exception) { return false; }
            }
        }

        [DllImport("user32.dll")]
        private static extern bool SetProcessDPIAware();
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
