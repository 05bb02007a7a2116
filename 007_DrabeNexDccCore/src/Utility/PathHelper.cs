/*
 * Central path toolbox. Folder properties are derived lazily below a root that can be set. Joins
 * normalize separators and usually create the folders they name. It also copies directories under
 * two error policies, cleans folders by file age or total size, builds file watchers, checks
 * names, and maps virtual prefixes such as "~/..." to real folders. DataPath, TempPath and
 * UserPath derive from RootPath, and ErrorPath from TempPath; each is computed on first read and
 * then cached. State shared across calls is those cached strings and the lock-guarded prefix
 * table.
 */
using DrabeNex.DccCore.Logs;
using System.Runtime.InteropServices;
using SearchOption = System.IO.SearchOption;

namespace DrabeNex.DccCore.Utility
{
    /// <summary>
    /// 路径操作工具类（虚拟路径映射 + 清理优化版）
    /// </summary>
    public sealed class PathHelper
    {
        /// <summary>
        /// Starts with "~" and "~/" both pointing at the executable folder, with keys compared
        /// without case. It is built when the type initializes, reading ExePath at that moment.
        /// </summary>
        private static readonly Dictionary<string, string> _virtualPaths =
            new(StringComparer.OrdinalIgnoreCase)
            { ["~"] = ExePath, ["~/"] = ExePath + "/" };

        /// <summary>
        /// Null means "not computed yet". Assigning a property before its first read overrides the
        /// default, but a later change to RootPath does not alter a derived path already cached.
        /// </summary>
        private static string? _dataPath;

        private static string? _errorPath;
        private static string? _rootPath;
        private static string? _tempPath;
        private static string? _userPath;

        /// <summary>
        /// Not cached: every read recombines the path and creates the Config folder if it is
        /// missing.
        /// </summary>
        public static string ConfigPath => CombineDirectory(true, RootPath, "Config");

        public static string DataPath
        {
            // The first read also creates the folder. With RootPath "C:\App\" on Windows the
            // result is "C:/App/data", because the joined "C:\App\data" has its backslashes
            // swapped.
            get => _dataPath ??= CombinePathName(RootPath, "data");
            set => _dataPath = value;
        }

        public static string ErrorPath
        {
            // Reading this first resolves TempPath, so one read can create both "_temp_" and
            // "_temp_/errors".
            get => _errorPath ??= CombinePathName(TempPath, "errors");
            set => _errorPath = value;
        }

        /// <summary>
        /// Trailing separators are trimmed so that the "~/" entry can append exactly one "/".
        /// </summary>
        public static string ExePath =>
            AppDomain.CurrentDomain.BaseDirectory
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);

        public static string RootPath
        {
            // Keeps AppContext.BaseDirectory as given, trailing separator included, unlike
            // ExePath; Path.Combine in the derived paths copes with either form.
            get => _rootPath ??= AppContext.BaseDirectory;
            set => _rootPath = value;
        }

        public static string TempPath
        {
            get => _tempPath ??= CombinePathName(RootPath, "_temp_");
            set => _tempPath = value;
        }

        public static string UserPath
        {
            get => _userPath ??= CombinePathName(RootPath, "user");
            set => _userPath = value;
        }

        // =========================================================
        // 1. 清理静态方法 (CleanupByDay, CleanupBySize)
        // =========================================================

        #region CleanupByDay

        /// <summary>
        /// 按天数清理目录
        /// </summary>
        public static int CleanupByDay(string directory, int maxAgeInDays,
            SearchOption searchOption = SearchOption.AllDirectories,
            string searchPattern = "*.*")
        {
            if (!Directory.Exists(directory))
                return 0;

            // Both the cutoff and the file times are in UTC. With maxAgeInDays 7, every matching
            // file created more than 7×24 hours ago is deleted. Only files are removed; emptied
            // folders stay.
            var cutoff = DateTime.UtcNow.AddDays(-(double)maxAgeInDays);
            // 找出所有创建时间早于截止时间点的文件进行清理
            string[] files = Directory.GetFiles(directory, searchPattern, searchOption).Where(f => File.GetCreationTimeUtc(f) < cutoff).ToArray();

            int cleaned = 0;
            foreach (var f in files)
            {
                try
                {
                    // A file that cannot be deleted is skipped silently, and the return value
                    // counts only files actually removed.
                    File.Delete(f);
                    cleaned++;
                }
                catch { /* 忽略失败 */ }
            }
            return cleaned;
        }

        #endregion

        #region CleanupBySize

        /// <summary>
        /// 按大小清理目录
        /// </summary>
        public static long CleanupBySize(string directory, long maxSizeBytes,
            SearchOption searchOption = SearchOption.AllDirectories,
            string searchPattern = "*.*")
        {
            if (!Directory.Exists(directory))
                return 0;

            // Sorted by last write time, oldest first, so the oldest files are deleted first.
            var allFiles = Directory
                .GetFiles(directory, searchPattern, searchOption)
                .Select(f => new FileInfo(f))
                .OrderBy(f => f.LastWriteTimeUtc)
                .ToList();

            long totalSize = allFiles.Sum(f => f.Length);
            // Example, oldest first, with a limit of 60: files of 40, 30 and 50 bytes total 120.
            // Deleting 40 leaves 80, still over, and deleting 30 leaves 50, so the loop stops and
            // returns 70.
            if (totalSize <= maxSizeBytes)
                return 0;

            long cleanedBytes = 0;
            foreach (var fileInfo in allFiles)
            {
                // A failed delete adds nothing to cleanedBytes, so the loop moves on to newer
                // files until the remainder fits or the list runs out. The return can therefore be
                // less than the excess.
                if (totalSize - cleanedBytes <= maxSizeBytes)
                    break;

                try
                {
                    // The size is taken before the delete so that the count reflects what the file
                    // held.
                    var length = fileInfo.Length;
                    fileInfo.Delete();
                    cleanedBytes += length;
                }
                catch { /* 忽略失败 */ }
            }

            return cleanedBytes;
        }

        #endregion

        // =========================================================
        // 2. 路径合并静态方法 (CombineDirectory, CombineFileName, CombinePathName)
        // =========================================================

        /// <summary>
        /// 合并多个目录路径（默认自动创建目录）
        /// <para>用法示例：CombineDirectory("A", "B", "C") → "A/B/C" (合并并创建)</para>
        /// <para>CombineDirectory(true, "A", "B", "C") → "A/B/C" (合并并创建)</para>
        /// </summary>
        /// <param name="paths">一个或多个目录名或路径片段</param>
        /// <returns>合并后的完整路径</returns>
        public static string CombineDirectory(params string[] paths)
        {
            // The params-only overload forwards with autoCreate set to true.
            return CombineDirectory(true, paths);
        }

        /// <summary>
        /// 合并多个目录路径（可选是否自动创建目录）
        /// </summary>
        /// <param name="autoCreate">是否自动创建目录（默认 true）</param>
        /// <param name="paths">目录路径或路径片段</param>
        /// <returns>合并后的完整路径</returns>
        public static string CombineDirectory(bool autoCreate = true, params string[] paths)
        {
            if (paths == null || paths.Length == 0)
                return string.Empty;

            var segments = new List<string>();

            // 收集所有非空路径段
            foreach (var p in paths)
            {
                if (string.IsNullOrWhiteSpace(p))
                    continue;

                // A root on the first piece is kept as its own segment. Each piece is then split on
                // both slash kinds with empty entries dropped, so "A//B\\C" contributes A, B and C.
                var root = segments.Count == 0 ? Path.GetPathRoot(p) : null;
                if (!string.IsNullOrEmpty(root))
                    segments.Add(root);
                var parts = p.Substring(root?.Length ?? 0).Split(new[] { '/', '\\' }, StringSplitOptions.RemoveEmptyEntries);
                // The pieces are then joined with Path.Combine. If every piece was blank the join
                // is empty and GetDirectoryName gives null, so nothing is created and an empty
                // string returns. Output goes through NormalizePath, so ("A", "B\\C") gives
                // "A/B/C", with any trailing '/' trimmed.
                segments.AddRange(parts);
            }

            // Path.Combine 自动跨平台拼接
            var fullPath = Path.Combine(segments.ToArray());

            // 自动创建目录
            if (Path.GetDirectoryName(fullPath) is not null && autoCreate)
                if (!Directory.Exists(fullPath))
                    Directory.CreateDirectory(fullPath);

            // 规范化输出（跨平台统一）
            return NormalizePath(fullPath);
        }

        /// <summary>
        /// 合并目录与相对文件路径（自动创建父目录）
        /// <para>示例：CombineFileName("data", "sub/a.json") → "data/sub/a.json"</para>
        /// </summary>
        /// <param name="baseDirectory">基础目录路径（支持相对路径）</param>
        /// <param name="relativePath">相对文件路径</param>
        /// <param name="autoCreate">是否自动创建父目录（默认 true）</param>
        /// <returns>合并后的文件路径</returns>
        public static string CombineFileName(string baseDirectory, string relativePath, bool autoCreate = true)
        {
            // 统一为正斜杠，方便拆分
            var relSegments = relativePath?.Replace('\\', '/')
                .Split('/', StringSplitOptions.RemoveEmptyEntries);

            // Only the base is kept whole, just trimmed; the relative part is split and rejoined.
            // ("data", "sub\\a.json") gives "data/sub/a.json" and creates the folder "data/sub".
            var baseSegments = baseDirectory?.Trim() ?? "";
            if (relSegments != null && relSegments.Length > 0)
                foreach (var seg in relSegments)
                    if (!string.IsNullOrWhiteSpace(seg))
                    {
                        if (string.IsNullOrWhiteSpace(baseSegments))
                        {
                            // With a blank base the first segment starts the path, so ("",
                            // "a.json") gives "a.json" and creates nothing, because its parent is
                            // empty.
                            baseSegments = seg;
                        }
                        else
                        {
                            baseSegments = Path.Combine(baseSegments, seg);
                        }
                    }

            // 没有文件名部分，返回空
            if (string.IsNullOrWhiteSpace(baseSegments))
                return "";

            // 自动创建父目录
            var dir = Path.GetDirectoryName(baseSegments) ?? "";
            // Only the parent is created, never a folder named after the file. The result always
            // uses '/' whatever the platform.
            if (autoCreate && !string.IsNullOrWhiteSpace(dir) && !Directory.Exists(dir))
                Directory.CreateDirectory(dir);

            // 最终统一输出 '/'
            return baseSegments.Replace('\\', '/');
        }

        /// <summary>
        /// 合并多级目录与相对文件路径（可选自动创建父目录）
        /// </summary>
        public static string CombineFileName(IList<string> dirs, string relativePath, bool autoCreate = true)
        {
            // The folders are joined with autoCreate off, because here they only form the base;
            // CombineFileName then creates just the file's parent.
            return CombineFileName(CombinePathName(dirs, false), relativePath, autoCreate);
        }

        /// <summary>
        /// 安全合并两个路径
        /// </summary>
        public static string CombinePathName(string path, string dirName, bool autoCreate = true)
        {
            // SetCount sizes the list to two null slots, which are filled in place through its
            // span. The list overload drops blank or null entries, so CombinePathName(null, "x")
            // yields "x" and, with autoCreate, creates "x" relative to the current directory.
            const int capacity = 2;
            var dirNames = new List<string>(capacity);
            CollectionsMarshal.SetCount(dirNames, capacity);
            var span = CollectionsMarshal.AsSpan(dirNames);
            span[0] = path;
            span[1] = dirName;

            return CombinePathName(dirNames, autoCreate);
        }

        /// <summary>
        /// 合并多级目录路径（自动跨平台）
        /// </summary>
        /// <param name="dirs">目录名（顺序自上而下）</param>
        /// <param name="autoCreate">是否自动创建目录</param>
        /// <param name="useForwardSlash">是否使用正斜杠（跨平台）</param>
        /// <returns>拼接后的路径</returns>
        public static string CombinePathName(IList<string> dirs, bool autoCreate = true, bool useForwardSlash = true)
        {
            if (dirs == null || dirs.Count == 0)
                return "";
            var parts = new List<string>(dirs.Count);
            foreach (var dir in dirs)
                if (!string.IsNullOrWhiteSpace(dir))
                    parts.Add(dir);
            if (parts.Count == 0)
                return "";
            // A single part is returned as given; only two or more parts go through Path.Combine.
            var fullPath = parts.Count == 1 ? parts[0] : Path.Combine(parts.ToArray());

            // Backslashes are swapped only where the platform separator is '\\'. Elsewhere the
            // joined text keeps whatever separators it was given.
            if (useForwardSlash && Path.DirectorySeparatorChar == '\\')
            {
                fullPath = fullPath.Replace('\\', '/');
            }

            // The whole joined path, last part included, is created as a directory.
            // CombineFileName is the variant that creates only a parent.
            if (autoCreate && !Directory.Exists(fullPath))
            {
                Directory.CreateDirectory(fullPath);
            }

            return fullPath;
        }

        // =========================================================
        // 3. 核心文件操作方法 (CopyDirectory, CreateDirectory)
        // =========================================================

        public static void CopyDirectory(string sourceDir, string destinationDir, bool overwrite = true)
        {
            if (string.IsNullOrWhiteSpace(sourceDir) || string.IsNullOrWhiteSpace(destinationDir))
                return;

            // The source and target are compared after NormalizePath and without case, so "A\\B\\"
            // and "a/b" count as the same folder and nothing is copied.
            if (string.Equals(
                    NormalizePath(sourceDir),
                    NormalizePath(destinationDir),
                    StringComparison.OrdinalIgnoreCase))
            {
                return;
            }

            sourceDir = Path.GetFullPath(sourceDir);
            destinationDir = Path.GetFullPath(destinationDir);

            if (!Directory.Exists(sourceDir))
                return;

            // The recursive copy catches nothing, so the first failure throws out of here and
            // leaves a partial copy. With overwrite false, an existing target file raises
            // IOException.
            CopyDirectoryRecursiveSync(sourceDir, destinationDir, overwrite);
        }

        /// <summary>
        /// 拷贝目录（跨平台）
        /// </summary>
        public static void CopyDirectory(string source, string copyto, string errPath = "")
        {
            if (string.IsNullOrWhiteSpace(source) || string.IsNullOrWhiteSpace(copyto))
                return;
            // This check compares the raw strings only; after that, both paths are made absolute.
            if (source.Equals(copyto, StringComparison.OrdinalIgnoreCase))
                return;

            source = Path.GetFullPath(source);
            copyto = Path.GetFullPath(copyto);

            if (!Directory.Exists(source))
                return;
            // Only the target root is created here; subfolders are created during the recursion.
            if (!Directory.Exists(copyto))
                Directory.CreateDirectory(copyto);

            bool saveErrors = !string.IsNullOrWhiteSpace(errPath);
            string? normalizedErrDir = null;

            if (saveErrors)
            {
                normalizedErrDir = Path.GetFullPath(errPath);
                // The error folder must differ from both the source and the target, compared as
                // full paths without case. On a clash, saving failed files is turned off with a
                // warning, and the copy still runs.
                if (normalizedErrDir.Equals(copyto, StringComparison.OrdinalIgnoreCase) ||
                    normalizedErrDir.Equals(source, StringComparison.OrdinalIgnoreCase))
                {
                    saveErrors = false; // 避免错误目录与主目录冲突
                    LogHelper.Warn("errPath 与源或目标路径相同，已忽略错误文件保存功能。");
                }
            }

            CopyDirectoryRecursive(source, copyto, saveErrors ? normalizedErrDir : null);
        }

        public static void CreateDirectory(string file)
        {
            file = file.Replace("\\", "/");
            if (string.IsNullOrWhiteSpace(file))
                return;

            // The argument is treated as a file path, so only its parent is made: "logs/a.txt"
            // creates "logs", and a bare "a.txt" creates nothing.
            var dir = Path.GetDirectoryName(file);
            if (string.IsNullOrWhiteSpace(dir))
                return;

            if (Directory.Exists(dir))
                return;
            
            Directory.CreateDirectory(dir);
        }

        /// <summary>
        /// 创建文件监听器。
        /// </summary>
        public static FileSystemWatcher? CreateWatcher(
            string path,
            string filter = "*.*",
            bool includeSubdirectories = false,
            Action<FileSystemEventArgs>? onChanged = null,
            Action<RenamedEventArgs>? onRenamed = null,
            Action<ErrorEventArgs>? onError = null)
        {
            // Returns null when the folder is missing. Otherwise the caller owns the returned
            // watcher, and events keep arriving until it is disposed.
            if (!Directory.Exists(path))
                return null;

            // NotifyFilter covers names and last write, so changes to size or attributes alone do
            // not raise Changed.
            var watcher = new FileSystemWatcher
            {
                Path = path,
                Filter = filter,
                IncludeSubdirectories = includeSubdirectories,
                NotifyFilter = NotifyFilters.FileName | NotifyFilters.DirectoryName | NotifyFilters.LastWrite
            };

            if (onChanged is not null)
            {
                // Created, Deleted and Changed all go to one callback, and the caller tells them
                // apart by e.ChangeType. Renamed has its own callback because RenamedEventArgs
                // carries the old name.
                watcher.Created += (_, e) => onChanged(e);
                watcher.Deleted += (_, e) => onChanged(e);
                watcher.Changed += (_, e) => onChanged(e);
            }

            if (onRenamed is not null)
                watcher.Renamed += (_, e) => onRenamed(e);

            if (onError is not null)
                watcher.Error += (_, e) => onError(e);

            // Raising is switched on only after every handler is attached, so no event is missed
            // before the callbacks are in place.
            watcher.EnableRaisingEvents = true;
            return watcher;
        }

        public static void EnsureDirectoryExists(string filePath)
        {
            if (string.IsNullOrWhiteSpace(filePath))
                return;

            // Like CreateDirectory, it creates only the parent of a file path, but a null or blank
            // input simply returns.
            var dir = Path.GetDirectoryName(filePath);
            if (!string.IsNullOrWhiteSpace(dir) && !Directory.Exists(dir))
                Directory.CreateDirectory(dir);
        }

        public static bool ExistsFile(string path, string searchPattern)
        {
            if (!Directory.Exists(path)) return false;
            // GetFiles searches subfolders by default, so a match at any depth counts.
            var files = GetFiles(path, searchPattern);
            return files.Length != 0;
        }
        
        /// <summary>
        /// 获取指定路径下所有匹配文件
        /// </summary>
        /// <param name="path">目录路径</param>
        /// <param name="searchPattern">文件匹配规则（允许多个，以 '|' 分隔）</param>
        /// <param name="searchOption">文件搜索选项（可选）</param>
        /// <returns>匹配到的文件路径数组</returns>
        public static string[] GetFiles(string path, string searchPattern = "*.*", SearchOption searchOption = SearchOption.AllDirectories)
        {
            if (string.IsNullOrWhiteSpace(searchPattern))
                searchPattern = "*.*";

            // '|' separates patterns, so "*.json|*.ini" runs two searches. A file matching more
            // than one pattern is listed once per pattern.
            var patterns = searchPattern.Split('|');
            var list = new List<string>();

            foreach (var p in patterns)
            {
                if (string.IsNullOrWhiteSpace(p))
                    continue;

                // Directory.GetFiles throws for a missing folder. ExistsFile checks that the
                // folder exists before calling in.
                var files = Directory.GetFiles(path, p, searchOption);
                if (files.Length > 0)
                    list.AddRange(files);
            }

            // Uses the default string comparer on full paths, so the order follows the current
            // culture.
            list.Sort(); // 按名称排序
            return list.ToArray();
        }

        /// <summary>
        /// 获取父级目录路径
        /// </summary>
        /// <param name="dir">当前目录路径</param>
        /// <returns>父级目录完整路径；如果无父级则返回空字符串</returns>
        public static string GetParentPath(string dir)
        {
            if (string.IsNullOrWhiteSpace(dir))
                return string.Empty;

            // DirectoryInfo resolves a relative input against the current directory, so the parent
            // comes back as a full path. A root has no parent and yields an empty string.
            var dirInfo = new DirectoryInfo(dir);

            if (dirInfo.Parent != null)
                return dirInfo.Parent.FullName;

            return string.Empty;
        }

        public static string NormalizePath(string path)
        {
            if (string.IsNullOrEmpty(path))
                return path;
            // Converts backslashes and trims trailing slashes, so "C:\\data\\" becomes "C:/data".
            return path.Replace('\\', '/').TrimEnd('/');
        }

        public static void RegisterVirtualPath(string virtualPrefix, string physicalPath)
        {
            if (string.IsNullOrWhiteSpace(virtualPrefix) || string.IsNullOrWhiteSpace(physicalPath))
                return;

            // The physical folder is created first. Registering the same prefix again replaces the
            // old mapping, which is stored with '/' and no trailing slash.
            if (!Directory.Exists(physicalPath)) Directory.CreateDirectory(physicalPath);

            // The lock is on the table itself, because this static map is changed at runtime while
            // ResolveVirtualPath may be reading it.
            lock (_virtualPaths)
            {
                _virtualPaths[virtualPrefix] = NormalizePath(physicalPath);
            }
        }

        public static string ResolveVirtualPath(string virtualPath)
        {
            if (string.IsNullOrWhiteSpace(virtualPath))
                return virtualPath;

            var normalized = virtualPath.Replace('\\', '/');

            lock (_virtualPaths)
            {
                // Longer prefixes are tried first, so "~/" wins over "~" and a more specific
                // registered prefix wins over a shorter one. For "~/logs/a.txt" the key "~/"
                // matches, the rest is "logs/a.txt", and on Windows it is joined as "logs\\a.txt"
                // under the mapped folder.
                foreach (var kv in _virtualPaths.OrderByDescending(x => x.Key.Length))
                {
                    if (normalized.StartsWith(kv.Key, StringComparison.OrdinalIgnoreCase))
                    {
                        // A path equal to the prefix itself returns the mapped folder unchanged.
                        var rest = normalized.Substring(kv.Key.Length).TrimStart('/');
                        return string.IsNullOrEmpty(rest)
                            ? kv.Value
                            : Path.Combine(kv.Value, rest.Replace('/', Path.DirectorySeparatorChar));
                    }
                }
            }

            // With no prefix match, the path is made absolute against the current directory.
            // Mapped results are returned without this step.
            return Path.GetFullPath(normalized);
        }

        public static bool ValidDirectoryName(string dirName)
        {
            // Slashes are allowed but other invalid file-name characters fail, so "a/b" passes.
            // The set is platform-dependent: on Windows "a*b" fails.
            var invalidChars = Path.GetInvalidFileNameChars();
            foreach (var ch in invalidChars)
                if (dirName.Contains(ch.ToString()))
                    if (!ch.Equals('/') && !ch.Equals('\\'))
                        return false;
            return true;
        }

        public static bool ValidFileName(string fileName)
        {
            var invalidChars = Path.GetInvalidFileNameChars();
            // Any separator fails here, so only a bare name passes: "a.json" is valid and
            // "cfg/a.json" is not.
            return !invalidChars.Any(ch => fileName.Contains(ch.ToString()));
        }

        public static bool ValidPath(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
                return false;

            // 明显非文件路径（可能是 JSON 内容）
            var firstChar = path[0];

            // Rejects text that starts like JSON, a quoted string or markup before any path API
            // sees it.
            if (new[] { '{', '[', '"', '<' }.Contains(firstChar))
                return false;

            try
            {
                var invalids = Path.GetInvalidPathChars();
                if (invalids.Any(ch => path.Contains(ch)))
                    return false;

                // GetFullPath throws on malformed input, which the catch turns into false. The
                // result is discarded, because only whether the call succeeded matters.
                var fullPath = Path.GetFullPath(path);
                _ = fullPath;
                return true;
            }
            catch
            {
                return false;
            }
        }


        public static bool ValidPathName(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
                return false;

            try
            {
                // Same test as ValidPath's last step, without the first-character and
                // invalid-character screens.
                var fullPath = Path.GetFullPath(path);
                _ = fullPath;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static void CopyDirectoryRecursive(string sourceDir, string targetDir, string? errorDir)
        {
            var dirInfo = new DirectoryInfo(sourceDir);
            FileSystemInfo[] entries;
            try
            {
                // An unreadable folder is logged and skipped, and its parent's loop goes on with
                // the next entry.
                entries = dirInfo.GetFileSystemInfos();
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex, "无法访问目录内容：" + sourceDir);
                return;
            }

            foreach (var item in entries)
            {
                var targetPath = Path.Combine(targetDir, item.Name);
                // Computed for each entry and used only in the log text when saving a failed file
                // also fails.
                var errEntryPath = errorDir == null ? null : Path.Combine(errorDir, MakeRelativePath(sourceDir, item.FullName));
                try
                {
                    // Folder entries recurse with the same errorDir. If creating a subfolder
                    // throws, it is logged here but nothing is saved, because only failed files go
                    // to errorDir.
                    if (item is DirectoryInfo)
                    {
                        if (!Directory.Exists(targetPath))
                            Directory.CreateDirectory(targetPath);
                        CopyDirectoryRecursive(item.FullName, targetPath, errorDir);
                    }
                    else
                    {
                        // Existing target files are always overwritten in this path.
                        File.Copy(item.FullName, targetPath, true);
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.Error(ex, "复制失败：" + item.FullName + " -> " + targetPath);
                    if (errorDir != null)
                    {
                        if (item is FileInfo failedFile)
                        {
                            try
                            {
                                // A failed file is copied into errorDir under its path relative to
                                // sourceDir, overwriting any earlier save of that name. If that
                                // copy also fails, it is only logged.
                                var fileErrPath = Path.Combine(errorDir, MakeRelativePath(sourceDir, failedFile.FullName));
                                var fileErrDir = Path.GetDirectoryName(fileErrPath)!;
                                if (!Directory.Exists(fileErrDir))
                                    Directory.CreateDirectory(fileErrDir);
                                File.Copy(failedFile.FullName, fileErrPath, true);
                                LogHelper.Warn("已将失败文件保存至错误目录：" + failedFile.FullName + " -> " + fileErrPath);
                            }
                            catch (Exception errEx)
                            {
                                LogHelper.Error(errEx, "无法将失败文件保存到错误目录：" + item.FullName + " -> " + errEntryPath);
                            }
                        }
                    }
                }
            }
        }

        private static void CopyDirectoryRecursiveSync(string source, string dest, bool overwrite)
        {
            // CreateDirectory does nothing for an existing folder, so this can merge into a target
            // that is already there.
            Directory.CreateDirectory(dest);

            // Files at this level are copied first, then each subfolder depth-first. Any exception
            // ends the whole copy.
            foreach (var file in Directory.GetFiles(source))
            {
                var targetFile = Path.Combine(dest, Path.GetFileName(file));
                File.Copy(file, targetFile, overwrite);
            }

            foreach (var dir in Directory.GetDirectories(source))
            {
                var targetDir = Path.Combine(dest, Path.GetFileName(dir));
                CopyDirectoryRecursiveSync(dir, targetDir, overwrite);
            }
        }

        private static string MakeRelativePath(string basePath, string fullPath)
        {
            // The separator is appended so that the base URI is read as a folder rather than a
            // file. Base "C:\\src" and file "C:\\src\\a b.txt" give "a%20b.txt", which is
            // unescaped to "a b.txt".
            var baseUri = new Uri(Path.GetFullPath(basePath) + Path.DirectorySeparatorChar);
            // new Uri needs an absolute path, so callers pass a FullName.
            var fullUri = new Uri(fullPath);
            return Uri.UnescapeDataString(
                baseUri.MakeRelativeUri(fullUri)
                    .ToString()
                    .Replace('/', Path.DirectorySeparatorChar)
            );
        }
    }
}
