// Stand-in for the .NET Core APIs that .NET Framework 4.8 (run under Mono) lacks and that no
// served package adds: each member does the same work with what net48 has. Compiled into every
// net48 project by Directory.Build.props; the net10.0 builds use the framework's own members.
using System.Net;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;

namespace System
{
    internal static class Net48Shims
    {
        extension(Convert)
        {
            public static string ToHexString(byte[] bytes)
            {
                // A null array throws NullReferenceException here, where .NET's
                // Convert.ToHexString throws ArgumentNullException.
                var sb = new StringBuilder(bytes.Length * 2);
                foreach (var b in bytes) sb.Append(b.ToString("X2"));
                return sb.ToString();
            }
        }

        extension(Environment)
        {
            public static int ProcessId => Diagnostics.Process.GetCurrentProcess().Id;
        }

        extension(Math)
        {
            // Nothing checks that min is at most max, so Clamp(5, 10, 2) gives 10 here, where
            // .NET's Math.Clamp throws ArgumentException.
            public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
        }

        extension(MD5)
        {
            public static byte[] HashData(IO.Stream stream)
            {
                using var md5 = MD5.Create();
                return md5.ComputeHash(stream);
            }
        }

        extension(HashAlgorithm algorithm)
        {
            public Threading.Tasks.Task<byte[]> ComputeHashAsync(IO.Stream stream, Threading.CancellationToken cancellationToken = default)
            {
                return Threading.Tasks.Task.Run(() => algorithm.ComputeHash(stream), cancellationToken);
            }
        }

        extension(IO.File)
        {
            public static void Move(string sourceFileName, string destFileName, bool overwrite)
            {
                if (overwrite && IO.File.Exists(destFileName)) IO.File.Delete(destFileName);
                IO.File.Move(sourceFileName, destFileName);
            }

            // In these file shims the token only keeps the work from starting. Once running, the
            // synchronous call is not cancelled, unlike .NET's own asynchronous file methods.
            public static Threading.Tasks.Task AppendAllTextAsync(string path, string contents, Encoding encoding, Threading.CancellationToken cancellationToken = default)
            {
                return Threading.Tasks.Task.Run(() => IO.File.AppendAllText(path, contents, encoding), cancellationToken);
            }

            public static Threading.Tasks.Task<string> ReadAllTextAsync(string path, Encoding encoding, Threading.CancellationToken cancellationToken = default)
            {
                return Threading.Tasks.Task.Run(() => IO.File.ReadAllText(path, encoding), cancellationToken);
            }

            public static Threading.Tasks.Task WriteAllBytesAsync(string path, byte[] bytes, Threading.CancellationToken cancellationToken = default)
            {
                return Threading.Tasks.Task.Run(() => IO.File.WriteAllBytes(path, bytes), cancellationToken);
            }

            public static Threading.Tasks.Task WriteAllTextAsync(string path, string contents, Encoding encoding, Threading.CancellationToken cancellationToken = default)
            {
                return Threading.Tasks.Task.Run(() => IO.File.WriteAllText(path, contents, encoding), cancellationToken);
            }
        }

        extension(IO.Path)
        {
            /// <summary>True for a path fixed to a drive or share ("C:\a", "\\server\s") or, on Unix, starting at "/".</summary>
            public static bool IsPathFullyQualified(string path)
            {
                // A null path gives false here, where .NET's Path.IsPathFullyQualified throws
                // ArgumentNullException.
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

        extension(IO.Stream stream)
        {
            public async Threading.Tasks.ValueTask<int> ReadAsync(Memory<byte> buffer, Threading.CancellationToken cancellationToken = default)
            {
                var bytes = new byte[buffer.Length];
                var read = await stream.ReadAsync(bytes, 0, bytes.Length, cancellationToken);
                bytes.AsSpan(0, read).CopyTo(buffer.Span);
                return read;
            }

            public Threading.Tasks.ValueTask WriteAsync(ReadOnlyMemory<byte> buffer, Threading.CancellationToken cancellationToken = default)
            {
                var bytes = buffer.ToArray();
                return new Threading.Tasks.ValueTask(stream.WriteAsync(bytes, 0, bytes.Length, cancellationToken));
            }
        }

        extension(HttpContent content)
        {
            // The token is ignored, so the read cannot be cancelled through it, unlike .NET's
            // overload.
            public Threading.Tasks.Task<IO.Stream> ReadAsStreamAsync(Threading.CancellationToken cancellationToken)
            {
                return content.ReadAsStreamAsync();
            }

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

        extension(string text)
        {
            public string[] Split(char separator, StringSplitOptions options)
            {
                return text.Split(new[] { separator }, options);
            }
        }

        extension(IPAddress address)
        {
            // fc00::/7
            public bool IsIPv6UniqueLocal => address.AddressFamily == Net.Sockets.AddressFamily.InterNetworkV6
                && (address.GetAddressBytes()[0] & 0xFE) == 0xFC;
        }
    }
}

namespace System.Runtime.InteropServices
{
    internal static class CollectionsMarshal
    {
        private static class Fields<T>
        {
            internal static readonly Reflection.FieldInfo Items = typeof(Collections.Generic.List<T>).GetField("_items", Reflection.BindingFlags.NonPublic | Reflection.BindingFlags.Instance);
            internal static readonly Reflection.FieldInfo Size = typeof(Collections.Generic.List<T>).GetField("_size", Reflection.BindingFlags.NonPublic | Reflection.BindingFlags.Instance);
        }

        public static void SetCount<T>(Collections.Generic.List<T> list, int count)
        {
            // Growing fills the new slots with default values, where .NET's SetCount may leave
            // older data from the backing array in them.
            if (count < list.Count) list.RemoveRange(count, list.Count - count);
            while (list.Count < count) list.Add(default);
        }

        public static Span<T> AsSpan<T>(Collections.Generic.List<T> list)
        {
            // A null list throws TargetException from the field read, where .NET's AsSpan returns
            // an empty span.
            return new Span<T>((T[])Fields<T>.Items.GetValue(list), 0, (int)Fields<T>.Size.GetValue(list));
        }
    }
}
