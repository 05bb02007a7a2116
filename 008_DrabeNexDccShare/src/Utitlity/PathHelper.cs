/*
 * Maps the application's standard folders (root, data, config, user, temp and errors) to physical
 * paths, resolves "~"-style virtual prefixes, and wraps common file-system chores: joining path
 * segments, creating folders, copying trees, removing old or oversized files, watching folders and
 * checking names. The folder properties are built lazily from RootPath. DataPath, TempPath,
 * ErrorPath and UserPath cache their first value, so a dependent that has already been read keeps
 * its path. ConfigPath recomputes on every read. ConfigPath and UserPath move a legacy folder from
 * under RootPath into the data folder when the target is missing or empty. The virtual prefix
 * table is shared static state, and registration and resolution both lock it.
 */
using DrabeNex.DccShare.Extensions;
using DrabeNex.DccShare.Logs;
using System.Runtime.InteropServices;

namespace DrabeNex.DccCore.Utility
{
    /// <summary>
    /// 路径辅助类，提供常用路径操作和虚拟路径映射功能。
    /// 运行时映射路径到实际物理目录，并支持目录创建、复制、清理等操作。
    /// </summary>
    public sealed class PathHelper
    {
        /// <summary>
        /// 虚拟路径映射表，支持类似 IIS 的虚拟路径概念。
        /// 支持运行时动态添加更多虚拟路径。
        /// </summary>
        private static readonly Dictionary<string, string> _virtualPaths =
            new(StringComparer.OrdinalIgnoreCase)
            {
                { "~", ExePath },
                { "~/", ExePath + "/" }
            };

        /// <summary>
        /// 配置文件目录路径
        /// </summary>
        public static string ConfigPath
        {
            get
            {
                // Reading DataPath creates the data folder on first use. This join passes
                // autoCreate false so that the Config folder does not exist yet when the legacy
                // move runs, because Directory.Move requires a destination that does not already
                // exist.
                var path = CombineDirectory(false, DataPath, "Config");
                MigrateLegacyDirectory("Config", path);
                // The folder is created after migration, so it exists whether or not a legacy
                // folder was moved. The migration check and creation run again on every read.
                Directory.CreateDirectory(path);
                return path;
            }
        }
        static string? _dataPath = null;
        /// <summary>
        /// 数据文件目录路径
        /// </summary>
        public static string DataPath
        {
            get
            {
                // The first read builds RootPath/Data and creates it, because CombinePathName's
                // autoCreate defaults to true. On Windows a base such as "C:\app\" gives
                // "C:/app/Data".
                return _dataPath ??= CombinePathName(RootPath, "Data");
            }
            set
            {
                // An assigned value replaces the cache without creating the folder. ConfigPath
                // follows the new value on its next read, but a UserPath that has already been
                // read keeps its old value.
                _dataPath = value;
            }
        }
        static string? _errorPath = null;
        /// <summary>
        /// 错误输出目录
        /// </summary>
        public static string ErrorPath
        {
            get
            {
                // The first read builds and creates TempPath/errors, which also creates TempPath
                // if it has not been read before.
                return _errorPath ??= CombinePathName(TempPath, "errors");
            }
            set
            {
                _errorPath = value;
            }
        }
        /// <summary>
        /// 应用程序当前运行目录（exe所在目录），去除末尾斜杠。
        /// 通过 AppDomain.CurrentDomain.BaseDirectory 获取，确保路径格式一致。
        /// </summary>
        public static string ExePath
        {

            get
            {
                // The trailing separator is trimmed, so the "~" and "~/" entries of the virtual
                // table differ only by their slash.
                string dir = AppDomain.CurrentDomain.BaseDirectory;
                return dir.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            }

        }
        private static string? _rootPath = null;
        /// <summary>
        /// 应用程序根目录，默认为程序执行路径（可写入）
        /// </summary>
        public static string RootPath
        {
            get
            {
                // Unlike ExePath, AppContext.BaseDirectory is kept as returned, with no trimming.
                return _rootPath ??= AppContext.BaseDirectory;
            }
            set
            {
                _rootPath = value;
            }
        }

        private static string? _tempPath = null;
        /// <summary>
        /// 临时文件目录路径
        /// </summary>
        public static string TempPath
        {
            get
            {
                // The first read builds and creates RootPath/_temp_.
                return _tempPath ??= CombinePathName(RootPath, "_temp_");
            }
            set
            {
                _tempPath = value;
            }
        }
        static string? _userPath = null;
        /// <summary>
        /// 用户文件目录路径
        /// </summary>
        public static string UserPath
        {
            get
            {
                // Once the path is cached it is returned directly, so migration and creation run
                // only on the first read. A value assigned through the setter skips both.
                if (_userPath != null)
                    return _userPath;
                // autoCreate is false, as in ConfigPath, so the folder is still missing when the
                // legacy move runs.
                _userPath = CombinePathName(DataPath, "user",false);
                MigrateLegacyDirectory("user", _userPath);
                Directory.CreateDirectory(_userPath);
                return _userPath;
            }
            set
            {
                _userPath = value;
            }
        }

        /// <summary>
        /// Moves RootPath/name to targetPath. For example, with the default paths the first
        /// UserPath read moves RootPath/user to RootPath/Data/user.
        /// </summary>
        private static void MigrateLegacyDirectory(string name, string targetPath)
        {
            var legacyPath = Path.Combine(RootPath, name);
            // Nothing is moved when the legacy folder is absent or the target already holds
            // entries, so a populated target is left as it is.
            if (!Directory.Exists(legacyPath) || (Directory.Exists(targetPath) && Directory.EnumerateFileSystemEntries(targetPath).Any()))
            {
                return;
            }

            try
            {
                // IO and permission failures are swallowed and leave the legacy folder in place.
                // Other exception types are not caught and reach whoever read the property.
                Directory.Move(legacyPath, targetPath);
            }
            catch (IOException)
            {
                // 保留旧目录以便人工确认
            }
            catch (UnauthorizedAccessException)
            {
                // 权限不足时保留旧目录
            }
        }

        /// <summary>
        /// 根据文件时间删除指定目录下的旧文件。
        /// 遍历目录下所有文件，若文件创建时间早于当前时间减去最大保留天数，则删除该文件。
        /// </summary>
        /// <param name="directory">要清理的目录路径，必须存在</param>
        /// <param name="maxAgeInDays">最大保留天数，创建时间早于此天数前的文件将被删除</param>
        /// <returns>成功删除的文件数量</returns>
        public static int CleanupByDay(string directory, int maxAgeInDays, SearchOption searchOption = SearchOption.AllDirectories, string searchPattern = "*.*")
        {
            // A missing directory counts as nothing deleted rather than as an error.
            if (!Directory.Exists(directory)) return 0;
            // Both sides are compared in UTC. For example, maxAgeInDays 7 deletes files created
            // more than seven days ago, and 0 selects every file created before this moment.
            var cutoff = DateTime.UtcNow.AddDays(-maxAgeInDays);
            // The full list of old files is built before any deletion starts. Only files are
            // removed, and subfolders stay.
            var files = Directory.GetFiles(directory, searchPattern, searchOption)
                .Where(f => File.GetCreationTimeUtc(f) < cutoff).ToArray();
            var deleted = 0;
            foreach (var file in files)
            {
                // A file that cannot be deleted is skipped silently and not counted, so the result
                // can be lower than the number of old files.
                try { File.Delete(file); deleted++; } catch { }
            }
            return deleted;
        }

        /// <summary>
        /// 根据文件大小删除指定目录下的旧文件。
        /// 若目录文件总大小超过限制，则按时间顺序删除最旧文件直至满足限制（仅删除文件，不删目录）。
        /// </summary>
        /// <param name="directory">要清理的目录路径，必须存在</param>
        /// <param name="maxSizeBytes">最大允许的文件总大小，单位为字节</param>
        /// <returns>成功删除的文件总大小（字节）</returns>
        public static long CleanupBySize(string directory, long maxSizeBytes, SearchOption searchOption = SearchOption.AllDirectories, string searchPattern = "*.*")
        {
            if (!Directory.Exists(directory)) return 0;
            // Files are ordered oldest first by last write time, not by creation time as in
            // CleanupByDay.
            var files = Directory.GetFiles(directory, searchPattern, searchOption)
                .Select(f => new FileInfo(f)).OrderBy(f => f.LastWriteTimeUtc).ToList();
            var total = files.Sum(f => f.Length);
            // Nothing is deleted while the total is within the limit.
            if (total <= maxSizeBytes) return 0;
            long freed = 0;
            // Example: sizes 40, 30 and 50 bytes (oldest first) with limit 70 give a total of 120.
            // Deleting 40 leaves 80, deleting 30 leaves 50, which fits, so the loop stops and
            // returns 70.
            foreach (var f in files)
            {
                if (total - freed <= maxSizeBytes) break;
                // The length is read before Delete, so freed grows only after a successful delete.
                // A failed delete is skipped and the next oldest file is tried.
                try { var length = f.Length; f.Delete(); freed += length; } catch { }
            }
            return freed;
        }
        /// <summary>
        /// 将多个路径拼接为一个完整目录路径，并可选创建目录，自动处理路径分隔符。
        /// </summary>
        /// <param name="paths">要拼接的路径段集合</param>
        /// <returns>规范化的完整路径，统一使用 "/" 作为分隔符</returns>
        public static string CombineDirectory(params string[] paths)
        {
            // This overload always creates the folder. Use the bool overload with false to join
            // without touching the disk.
            return CombineDirectory(true, paths);
        }

        /// <summary>
        /// 将多个路径拼接为一个完整目录路径，并可选创建目录，自动处理路径分隔符。
        /// </summary>
        /// <param name="paths">要拼接的路径段集合</param>
        /// <returns>规范化的完整路径，统一使用 "/" 作为分隔符</returns>
        public static string CombineDirectory(bool autoCreate = true, params string[] paths)
        {
            if (paths == null || paths.Length == 0) return string.Empty;
            // 标准化路径
            // The root of the first segment ("/", "C:\") is kept, so an absolute path stays absolute.
            var root = Path.GetPathRoot(paths.FirstOrDefault(p => !string.IsNullOrWhiteSpace(p))) ?? "";
            // The root is the first list entry, and Path.Combine skips empty strings, so a
            // relative first segment adds nothing here. Example: ("/var", "log\app") gives root
            // "/" and parts var, log and app, joined as "/var/log/app".
            var segments = new List<string> { root };
            var rootTaken = false;
            foreach (var p in paths)
            {
                // Blank segments are skipped, and each segment is split on both separator kinds.
                if (string.IsNullOrWhiteSpace(p)) continue;
                // Only the first non-blank segment has its root cut off. Later segments are split
                // whole, so their leading separators vanish.
                var parts = (rootTaken ? p : p.Substring(root.Length)).Split(['/', '\\'], StringSplitOptions.RemoveEmptyEntries);
                rootTaken = true;
                segments.AddRange(parts);
            }
            // 使用系统分隔符拼接后再转成 "/"
            string combined = Path.Combine([.. segments]);

            // 存在上级目录且需要自动创建时，创建该目录
            var ext = Path.GetDirectoryName(combined);
            // Path.GetDirectoryName gives null for a bare root, so a root alone is not created.
            if (ext != null & autoCreate)
            {
                if (!Directory.Exists(combined))
                    Directory.CreateDirectory(combined);
            }
            // The result uses '/' and has no trailing slash, whatever separators the segments
            // used.
            return NormalizePath(combined);
        }
        /// <summary>
        /// 组合基目录和相对路径，返回规范化的完整路径，不使用长度限制
        /// </summary>
        /// <param name="baseDirectory">基目录</param>
        /// <param name="relativePath">相对路径</param>
        /// <param name="autoCreate">是否自动创建目录</param>
        /// <returns>规范化的完整文件路径</returns>
        public static string CombineFileName(string baseDirectory, string relativePath, bool autoCreate = true)
        {
            // relativePath is split on both separator kinds, so leading, trailing and doubled
            // separators disappear. Each piece is then appended with the platform separator.
            var parts = relativePath?
                        .Replace('\\', '/')
                        .Split('/', StringSplitOptions.RemoveEmptyEntries);

            var dir = baseDirectory?.Trim() ?? "";

            // 使用系统默认分隔符逐段拼接
            if (parts != null && parts.Length > 0)
            {
                foreach (var p in parts)
                {
                    if (string.IsNullOrWhiteSpace(p))
                        continue;

                    // With a blank base the first piece starts the path, so the result is
                    // relative. Example: ("", "a/b.txt") returns "a/b.txt" and creates folder "a"
                    // under the current directory.
                    if (string.IsNullOrWhiteSpace(dir))
                        dir = p;
                    else
                        dir = Path.Combine(dir, p);
                }

            }

            if (string.IsNullOrWhiteSpace(dir))
                return "";

            // 获取目录部分
            var finalDir = Path.GetDirectoryName(dir) ?? "";

            // autoCreate=true 时，自动创建所在目录
            if (autoCreate && !string.IsNullOrWhiteSpace(finalDir) && !Directory.Exists(finalDir))
                Directory.CreateDirectory(finalDir);

            // 统一返回 / 分隔，保证跨平台一致性

            return dir.Replace('\\', '/');

        }
        /// <summary>
        /// 拆分多层文件路径，返回多层文件路径。
        /// </summary>
        /// <param name="dirs">路径集合</param>
        /// <param name="relativePath">相对路径</param>
        /// <param name="autoCreate">是否自动创建目录</param>
        /// <returns>规范化的完整文件路径</returns>
        public static string CombineFileName(IList<string> dirs, string relativePath, bool autoCreate = true)
        {
            // The directory list is joined without creating anything. Only the file's parent
            // folder is created, and only when autoCreate is true.
            return CombineFileName(CombinePathName(dirs, false), relativePath, autoCreate);
        }

        /// <summary>
        /// 联合路径名
        /// </summary>
        /// <param name="path">当前目录</param>
        /// <param name="dirName">下级目录</param>
        /// <returns></returns>
        public static string CombinePathName(string path, string dirName,bool autoCreate=true)
        {
            // SetCount gives the list a count of two, and the span then writes both entries in
            // place, without Add calls.
            var list = new List<string>(2);
            // ✅ 直接设置 Count（高效清空 + 预分配）
            CollectionsMarshal.SetCount(list, 2);
            var span = CollectionsMarshal.AsSpan(list);
            span[0] =  path;
            span[1] =  dirName; 
            // useForwardSlash stays at its default of true, so results on Windows use '/'.
            return CombinePathName(list, autoCreate);
        }

        /// <summary>
        /// 拆分多层路径，返回多层目录路径。
        /// </summary>
        /// <param name="dirs">路径集合</param>
        /// <param name="autoCreate">是否自动创建目录</param>
        /// <param name="useForwardSlash">是否统一使用 "/" 作为分隔符</param>
        /// <returns>规范化的完整目录路径</returns>
        public static string CombinePathName(IList<string>? dirs, bool autoCreate = true, bool useForwardSlash = true)
        {
            // 处理空输入
            if (dirs == null || dirs.Count == 0)
                return "";

            // 过滤空白项
            var parts = new List<string>(dirs.Count);

            // Null and blank entries are dropped, so ["a", "", "b"] joins as a and b.
            foreach (var d in dirs)
            {
                if (string.IsNullOrWhiteSpace(d))
                    continue;

                // The kept entries go to Path.Combine, where a rooted entry discards every entry
                // before it. A single entry is returned as is.
                parts.Add(d);

            }

            // 若过滤后为空
            if (parts.Count == 0)
                return "";

            // 使用系统分隔符拼接路径
            string combined = parts.Count == 1 ? parts[0] : Path.Combine([.. parts]);


            // 如果使用 '/'，统一替换（不影响 UNC 路径，UNC 使用 '\'）
            if (useForwardSlash && Path.DirectorySeparatorChar == '\\')
            {
                // Backslashes become '/' only where the platform separator is '\'. Example on
                // Windows: ["C:\app\", "Data"] gives "C:/app/Data".
                combined = combined.Replace('\\', '/');
            }

            // 自动创建目录
            if (autoCreate && !Directory.Exists(combined))
            {
                Directory.CreateDirectory(combined);
            }

            // Unlike NormalizePath, a trailing separator from the last entry is kept.
            return combined;
        }


        /// <summary>
        /// 递归复制目录内容到目标目录，不复制目录本身。
        /// 若子目录或文件已存在则根据 overwrite 参数决定是否覆盖。
        /// </summary>
        /// <param name="sourceDir">源目录路径，必须存在。</param>
        /// <param name="destinationDir">目标目录路径，若不存在将被创建。</param>
        /// <param name="overwrite">是否覆盖目标目录中已存在的同名文件或目录。</param>
        public static void CopyDirectory(string sourceDir, string destinationDir, bool overwrite = true)
        {
            if (string.IsNullOrWhiteSpace(sourceDir) || string.IsNullOrWhiteSpace(destinationDir))
                return;

            // Sameness is checked on the NormalizePath forms, case-insensitively and before full
            // paths are computed. So "a\b\" and "a/b" count as the same folder and nothing is
            // copied.
            if (string.Equals(NormalizePath(sourceDir), NormalizePath(destinationDir), StringComparison.OrdinalIgnoreCase))
                return;

            sourceDir = Path.GetFullPath(sourceDir);
            destinationDir = Path.GetFullPath(destinationDir);

            if (!Directory.Exists(sourceDir))
                return;

            // Exceptions from the recursive copy are not caught here, so a failure stops the copy
            // partway and reaches the caller.
            CopyDirectoryRecursiveSync(sourceDir, destinationDir, overwrite);
        }

        /// <summary>
        /// 将源目录及其所有子目录与文件复制到目标路径。
        /// </summary>
        /// <param name="source">源目录路径。</param>
        /// <param name="copyto">目标目录路径。</param>
        /// <remarks>
        /// 此方法为就地复制，不创建额外的操作目录。
        /// 确保源目录存在且具有读权限，且目标目录具有写权限。
        /// </remarks>

        public static void CopyDirectory(string source, string copyto, string errPath = "")
        {
            // 参数合法性检查
            if (string.IsNullOrWhiteSpace(source) || string.IsNullOrWhiteSpace(copyto))
                return;

            // This overload compares the raw strings case-insensitively. It copies with every file
            // overwritten, and it logs failures per entry instead of throwing them.
            if (source.Equals(copyto, StringComparison.OrdinalIgnoreCase))
                return;


            // 将路径转成绝对路径，避免 ./ 与 ../ 这类相对路径在 Path.Combine 后出现异常目录层级
            source = Path.GetFullPath(source);
            copyto = Path.GetFullPath(copyto);

            // 检查源目录是否存在
            if (!Directory.Exists(source))
                return;

            // 确保目标根目录存在
            if (!Directory.Exists(copyto))
                Directory.CreateDirectory(copyto);

            /* 
             * 可选的错误文件保存目录
             * 如果 errPath 为空或非法，则不保存错误文件
             */
            bool enableErrorSave = !string.IsNullOrWhiteSpace(errPath);
            string? errorDir = null;

            if (enableErrorSave)
            {
                // errPath is made absolute so that it can be compared with the absolute source and
                // target.
                errorDir = Path.GetFullPath(errPath);

                // ✅ 错误文件保存目录禁止等于目标目录，避免循环
                if (errorDir.Equals(copyto, StringComparison.OrdinalIgnoreCase)
                    || errorDir.Equals(source, StringComparison.OrdinalIgnoreCase))
                {
                    enableErrorSave = false;
                    LogHelper.Warn("errPath 与源或目标路径相同，已忽略错误文件保存功能。");
                }
            }

            // ------------------------
            // ★ 递归复制所有文件/目录
            // ------------------------
            CopyDirectoryRecursive(
                source,
                copyto,
                enableErrorSave ? errorDir! : null);
        }
        /// <summary>
        /// 创建目录
        /// </summary>
        /// <param name="file">文件</param>
        public static void CreateDirectory(string file)
        {
            //文件名标准化
            file = file.Replace("\\", "/");
            if (string.IsNullOrWhiteSpace(file))
                return;

            // The argument is a file path, so its parent folder is created, not the path itself.
            // Example: "logs\x\a.txt" creates "logs/x", and a bare "a.txt" has no folder part and
            // does nothing.
            var dir = Path.GetDirectoryName(file);
            if (string.IsNullOrWhiteSpace(dir))
                return;

            if (Directory.Exists(dir))
                return;


            Directory.CreateDirectory(dir);

        }

        /// <summary>
        /// 创建重要目录监控，监控覆盖：创建、删除、修改、重命名，无需手动开启
        /// </summary>
        public static FileSystemWatcher? CreateWatcher(
            string path,
            string filter = "*.*",
            bool includeSubdirectories = false,
            Action<FileSystemEventArgs>? onChanged = null,
            Action<RenamedEventArgs>? onRenamed = null,
            Action<ErrorEventArgs>? onError = null)
        {
            // A missing folder gives null instead of a watcher, so callers must check the result.
            if (!Directory.Exists(path)) return null;

            // The watcher is handed to the caller, who owns it and should dispose it to stop
            // watching.
            var w = new FileSystemWatcher
            {
                Path = path,
                Filter = filter,
                IncludeSubdirectories = includeSubdirectories,
                NotifyFilter = NotifyFilters.FileName | NotifyFilters.DirectoryName | NotifyFilters.LastWrite
            };

            // 所有事件统一回调
            if (onChanged != null)
            {
                // Created, Deleted and Changed all go to one callback, and e.ChangeType tells them
                // apart.
                w.Created += (_, e) => onChanged(e);
                w.Deleted += (_, e) => onChanged(e);
                w.Changed += (_, e) => onChanged(e);
            }

            if (onRenamed != null)
                w.Renamed += (_, e) => onRenamed(e);

            if (onError != null)
                w.Error += (_, e) => onError(e);

            // Raising is switched on only after every handler is attached.
            w.EnableRaisingEvents = true;
            return w;
        }

        /// <summary>
        /// Same as CreateDirectory, but backslashes are not turned into '/' first. A blank path, or
        /// one without a folder part, does nothing.
        /// </summary>
        public static void EnsureDirectoryExists(string filePath)
        {
            if (string.IsNullOrWhiteSpace(filePath)) return;

            string? dir = Path.GetDirectoryName(filePath);
            if (!string.IsNullOrWhiteSpace(dir) && !Directory.Exists(dir))
                Directory.CreateDirectory(dir);
        }

        /// <summary>
        /// 判断指定目录是否存在文件
        /// </summary>
        /// <param name="path">目录路径</param>
        /// <param name="searchPattern">匹配表达式，支持*.cs,*.json</param>
        /// <returns></returns>
        public static bool ExistsFile(string path, string searchPattern)
        {
            if (!Directory.Exists(path))
                return false;
            // Patterns may be joined with '|' as in GetFiles, and subfolders are always searched.
            return GetFiles(path, searchPattern, SearchOption.AllDirectories).Length != 0;
        }

        public static string[] GetFiles(string path, string searchPattern = "*.*", SearchOption searchOption = SearchOption.AllDirectories)
        {
            if (string.IsNullOrWhiteSpace(searchPattern))
                searchPattern = "*.*";
            // Each '|'-separated pattern is searched on its own and the results are concatenated,
            // so under "*.cs|*.*" a file a.cs is listed twice. A missing path makes
            // Directory.GetFiles throw.
            var strs = searchPattern.Split('|');
            var list = new List<string>();
            foreach (var str in strs)
            {
                if (string.IsNullOrWhiteSpace(str))
                    continue;
                var sfs = Directory.GetFiles(path, str, searchOption);
                if (sfs.Length == 0)
                    continue;
                else
                    list.AddRange(sfs);
            }
            // Sorting with the default string comparer gives an order that does not depend on
            // which pattern found each file.
            list.Sort();
            return list.ToArray();
        }
        /// <summary>
        /// 根据文件目录获取文件父目录
        /// </summary>
        /// <param name="dir">路径</param>
        /// <returns>父目录</returns>
        public static string GetParentPath(string dir)
        {
            if (string.IsNullOrWhiteSpace(dir))
                return string.Empty;
            // A relative dir is resolved against the current directory, and the parent comes back
            // as a full path. A root has no parent and gives "". Example: "/var/log" gives "/var".
            var dirArr = new DirectoryInfo(dir);
            if (dirArr.Parent != null)
                return dirArr.Parent.FullName;
            else
                return string.Empty;
        }

        /// <summary>
        /// 将路径统一为 Unix 风格斜杠 "/"，同时去除末尾斜杠。
        /// 用于生成 URL 或虚拟路径键。
        /// </summary>
        /// <param name="path">待标准化的路径字符串。</param>
        /// <returns>标准化后的路径字符串。</returns>
        public static string NormalizePath(string? path)
        {
            // Null and "" come back unchanged, so a null input returns null.
            if (string.IsNullOrEmpty(path))
                return path!;

            // Example: "C:\a\b\" becomes "C:/a/b". Every trailing '/' is trimmed.
            return path.Replace('\\', '/')
                       .TrimEnd('/');
        }

        /// <summary>
        /// 注册一个虚拟路径前缀到物理目录的映射。
        /// 支持目录不存在时自动创建，并允许同一物理目录映射多个虚拟前缀。
        /// </summary>
        /// <param name="virtualPrefix">虚拟前缀，例如 "~" 或 "cache"。</param>
        /// <param name="physicalPath">对应的物理路径，例如 "/app/wwwroot/cache"。</param>
        public static void RegisterVirtualPath(string virtualPrefix, string physicalPath)
        {
            if (string.IsNullOrWhiteSpace(virtualPrefix) || string.IsNullOrWhiteSpace(physicalPath))
                return;

            // The physical folder is created before the prefix is registered, so it exists at
            // registration.
            if (!Directory.Exists(physicalPath))
                Directory.CreateDirectory(physicalPath);

            // A prefix already present in any letter case is replaced. The stored path uses '/'
            // and has no trailing slash.
            lock (_virtualPaths)
                _virtualPaths[virtualPrefix] = NormalizePath(physicalPath);
        }

        /// <summary>
        /// 将虚拟路径解析为物理路径。
        /// 如果匹配到已注册的虚拟前缀，则返回对应的物理路径。
        /// 否则返回原始物理路径的绝对路径。
        /// </summary>
        /// <param name="virtualPath">待解析的虚拟路径或物理路径。</param>
        /// <returns>实际物理路径。</returns>
        public static string ResolveVirtualPath(string virtualPath)
        {
            // Blank input is returned as given. A path that matches no prefix falls through to
            // Path.GetFullPath, which resolves it against the current directory.
            if (string.IsNullOrWhiteSpace(virtualPath))
                return virtualPath;

            string norm = virtualPath.Replace('\\', '/');

            // Reading under the same lock as RegisterVirtualPath keeps this enumeration from
            // running while the dictionary is being changed.
            lock (_virtualPaths)
            {
                // Longer prefixes are tried first, so "~/" wins over "~". Example: "~/logs/a.txt"
                // matches "~/", leaving "logs/a.txt", which is joined onto ExePath + "/" with
                // platform separators.
                foreach (var kv in _virtualPaths.OrderByDescending(x => x.Key.Length))
                {
                    if (norm.StartsWith(kv.Key, StringComparison.OrdinalIgnoreCase))
                    {
                        // A path equal to a prefix, or the prefix followed only by slashes,
                        // returns the mapped folder itself. Mapped results are not passed through
                        // GetFullPath.
                        string rest = norm[kv.Key.Length..].TrimStart('/');
                        return string.IsNullOrEmpty(rest)
                            ? kv.Value
                            : Path.Combine(kv.Value, rest.Replace('/', Path.DirectorySeparatorChar));
                    }
                }
            }

            // 如果不是虚拟路径，直接返回绝对路径
                       return Path.GetFullPath(norm);

        }

        //调用本方法需谨慎,windows目录允许空格
        public static bool ValidDirectoryName(string dirName)
        {
            // Path separators are allowed, so "a/b" passes as a nested name. Every other invalid
            // file-name character rejects the name.
            foreach (var c in Path.GetInvalidFileNameChars())
            {
                if (dirName.Contains(c.ToString()) && !c.Equals('/') && !c.Equals('\\'))
                    return false;
            }
            return true;
        }
        /// <summary>
        /// 判断文件名是否不包含非法的文件名字符
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static bool ValidFileName(string fileName)
        {
            // Unlike ValidDirectoryName, separators count as invalid here, so "a/b.txt" fails.
            var chars = Path.GetInvalidFileNameChars();

            foreach (var c in chars)
            {
                if (fileName.Contains(c.ToString()))
                    return false;
            }
            return true;
        }
        //调用本方法需谨慎,windows目录路径分隔符允许空格
        public static bool ValidPath(string path)
        {
            if (string.IsNullOrWhiteSpace(path)) return false;

            // A path starting with '{', '[', '"' or '<' is rejected before any other check.
            if (new[] { '{', '[', '"', '<' }.Contains(path[0])) return false;

            try
            {
                // Any invalid path character fails the check. After that, Path.GetFullPath must
                // succeed, and any exception it throws counts as invalid.
                foreach (char c in Path.GetInvalidPathChars())
                {
                    if (path.Contains(c))
                        return false;
                }
                // 不做长度判断
                _ = Path.GetFullPath(path);
                return true;
            }
            catch
            {
                // 如果发生异常，说明路径非法
                return false;
            }
        }
        public static bool ValidPathName(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
                return false;

            // Only whether Path.GetFullPath accepts the string is checked. Leading characters and
            // invalid path characters are not tested here.
            try
            {
                // 仅验证结构合法性
                _ = Path.GetFullPath(path);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 递归复制目录与文件，不创建额外临时目录
        /// 错误文件（若启用）将镜像复制到指定错误目录
        /// </summary>
        private static void CopyDirectoryRecursive(string sourceDir, string targetDir, string? errorDir)
        {
            // Each level lists its entries once. If the listing fails, that subtree is logged and
            // skipped, and the parent level's loop continues.
            var dirInfo = new DirectoryInfo(sourceDir);

            // 枚举源目录下所有文件与目录
            FileSystemInfo[] fileSystemInfos;
            try
            {
                fileSystemInfos = dirInfo.GetFileSystemInfos();
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex, "无法访问目录内容：" + sourceDir);
                return;
            }

            foreach (var entry in fileSystemInfos)
            {
                // Entries keep their names under targetDir, and files are always overwritten.
                var destinationPath = Path.Combine(targetDir, entry.Name);

                // 错误文件在错误目录中的对应位置
                string? errorDestination = errorDir != null
                    ? Path.Combine(errorDir, MakeRelativePath(sourceDir, entry.FullName))
                    : null;

                try
                {
                    // An existing destination folder is reused, and its contents are merged with
                    // the copy.
                    if (entry is DirectoryInfo subDir)
                    {
                        // ------------------
                        // 子目录处理
                        // ------------------
                        if (!Directory.Exists(destinationPath))
                            Directory.CreateDirectory(destinationPath);

                        // errorDir is passed down unchanged to each level.
                        CopyDirectoryRecursive(subDir.FullName, destinationPath, errorDir);
                    }
                    else
                    {
                        // ------------------
                        // 文件复制
                        // ------------------
                        File.Copy(entry.FullName, destinationPath, true);
                    }
                }
                catch (Exception ex)
                {
                    // 记录错误日志
                    LogHelper.Error(ex, $"复制失败：{entry.FullName} -> {destinationPath}");

                    // 若启用错误目录，则将失败项复制到对应位置
                    if (errorDir != null)
                    {
                        // Only files are saved to the error folder. A failed directory entry is
                        // only logged.
                        if (entry is FileInfo file)
                        {
                            try
                            {
                                // 构造错误文件路径
                                string relativePath = MakeRelativePath(sourceDir, file.FullName);
                                // relativePath is taken against sourceDir, the folder being listed
                                // at this level. The saved copy's parent folder is created before
                                // the copy.
                                string fullErrorDestination = Path.Combine(errorDir, relativePath);

                                string? errorDirectory = Path.GetDirectoryName(fullErrorDestination);
                                if (!string.IsNullOrEmpty(errorDirectory) && !Directory.Exists(errorDirectory))
                                    Directory.CreateDirectory(errorDirectory);

                                File.Copy(file.FullName, fullErrorDestination, true);
                                LogHelper.Warn($"已将失败文件保存至错误目录：{file.FullName} -> {fullErrorDestination}");
                            }
                            catch (Exception inner)
                            {
                                // A failure to save the copy is logged, and the loop goes on to
                                // the next entry.
                                LogHelper.Error(inner, $"无法将失败文件保存到错误目录：{entry.FullName} -> {errorDestination}");
                            }
                        }
                    }
                }
            }
        }
        private static void CopyDirectoryRecursiveSync(string source, string dest, bool overwrite)
        {
            // CreateDirectory does nothing if dest already exists, so copying into an existing
            // tree merges with it.
            Directory.CreateDirectory(dest);

            // 文件
            foreach (var file in Directory.GetFiles(source))
            {
                var newPath = Path.Combine(dest, Path.GetFileName(file));
                // With overwrite false, an existing destination file makes File.Copy throw. Files
                // at this level are copied before the subfolders are descended into.
                File.Copy(file, newPath, overwrite);
            }
            // 递归子目录
            foreach (var dir in Directory.GetDirectories(source))
            {
                var newDest = Path.Combine(dest, Path.GetFileName(dir));
                // Each subfolder keeps its name under dest.
                CopyDirectoryRecursiveSync(dir, newDest, overwrite);
            }
        }
        /// <summary>
        /// 转换为相对路径
        /// </summary>
        private static string MakeRelativePath(string basePath, string fullPath)
        {
            // The trailing separator makes the Uri treat the base as a folder; without it, the
            // base folder's own name would stay in the result. Example: base "/data/src" and full
            // "/data/src/a b.txt" give "a%20b.txt", which is unescaped to "a b.txt".
            var baseUri = new Uri(Path.GetFullPath(basePath) + Path.DirectorySeparatorChar);
            // fullPath must be absolute for the Uri constructor, and callers pass
            // FileSystemInfo.FullName.
            var fullUri = new Uri(fullPath);
            return Uri.UnescapeDataString(
                baseUri.MakeRelativeUri(fullUri).ToString().Replace('/', Path.DirectorySeparatorChar));
        }
    }
}
