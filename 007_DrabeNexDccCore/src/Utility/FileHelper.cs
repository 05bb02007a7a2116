/*
 * Static helpers over System.IO for listing, reading, writing, copying, deleting, hashing and
 * setting access on files. Most readers answer a missing or blank path with an empty string, zero
 * or false instead of throwing. Most writers call PathHelper.EnsureDirectoryExists with the file
 * path before writing and otherwise let I/O exceptions reach the caller. Many operations come in
 * pairs: a synchronous method with an async twin that passes on a cancellation token, or a UTF-8
 * overload that forwards to one taking an encoding. ConfigHelper relies on ReadAllText and
 * ReWriteFile here.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace DrabeNex.DccCore.Utility
{
    /// <summary>
    /// Describe:文件管理助手
    /// </summary>
    public class FileHelper
    {
        /// <summary>
        /// 获取文件目录下所有文件名
        /// </summary>
        /// <param name="sourceFolderPath"></param>
        /// <returns></returns>
        public static List<FileInfo> GetAllFiles(string sourceFolderPath)
        {
            var files = new List<FileInfo>();
            var dirInfo = new DirectoryInfo(sourceFolderPath);
            // Lists only the folder's top level and skips subfolders; a missing folder makes
            // GetFileSystemInfos throw.
            foreach (var fi in dirInfo.GetFileSystemInfos())
            {
                if (fi is FileInfo info)
                    files.Add(info);
            }
            return files;
        }

        /// <summary>
        /// 追加写入文件内容
        /// </summary>
        /// <param name="filePath">文件路径</param>
        /// <param name="content">要写入的文本内容</param>
        /// <param name="encoding">编码格式（默认使用UTF8）</param>
        public static void AppendAllText(string filePath, string content, Encoding encoding = null)
        {
            encoding ??= Encoding.UTF8;
            PathHelper.EnsureDirectoryExists(filePath);
            // Null content becomes an empty append, so the file is still created if it is absent.
            File.AppendAllText(filePath, content ?? string.Empty, encoding);
        }

        /// <summary>
        /// 异步追加文件（优化版）
        /// </summary>
        public static async Task AppendAllTextAsync(
            string filePath,
            string contents,
            Encoding encoding = null,
            CancellationToken cancellationToken = default)
        {
            encoding ??= Encoding.UTF8;
            PathHelper.EnsureDirectoryExists(filePath); // 确保目录存在
            // Unlike the synchronous version, contents is passed on without being replaced when
            // null.
            await File.AppendAllTextAsync(filePath, contents, encoding, cancellationToken)
                     .ConfigureAwait(false);
        }

        /// <summary>
        /// 清空指定文件内容（不删除文件）
        /// </summary>
        /// <param name="filePath">文件路径</param>
        public static void ClearFile(string filePath)
        {
            // Goes through WriteAllText, so the directory step runs and the file is created if it
            // does not exist.
            WriteAllText(filePath, string.Empty);
        }


        /// <summary>
        /// 计算文件哈希值（通用方法）
        /// </summary>
        /// <param name="filePath">文件路径</param>
        /// <param name="algorithm">哈希算法实例（如MD5.Create()）</param>
        /// <returns>小写十六进制哈希字符串，文件不存在时返回空字符串</returns>
        public static string ComputeFileHash(string filePath, HashAlgorithm algorithm)
        {
            // File.Exists also returns false for null, empty or invalid paths, so those yield an
            // empty string rather than an exception.
            if (!File.Exists(filePath)) return string.Empty;
            using var stream = File.OpenRead(filePath);
            byte[] hashBytes = algorithm.ComputeHash(stream);
            // ToHexString produces uppercase digits, so the result is lowered; each hash byte
            // becomes two characters.
            return Convert.ToHexString(hashBytes).ToLowerInvariant();
        }

        /// <summary>
        /// 计算文件哈希值（异步通用方法）
        /// </summary>
        /// <param name="ct">取消令牌</param>
        public static async Task<string> ComputeFileHashAsync(
            string filePath,
            HashAlgorithm algorithm,
            CancellationToken ct = default)
        {
            if (!File.Exists(filePath)) return string.Empty;
            using var fs = File.OpenRead(filePath);
            // Reads the stream asynchronously and honours ct, throwing OperationCanceledException
            // when it is cancelled.
            byte[] hashBytes = await algorithm.ComputeHashAsync(fs, ct).ConfigureAwait(false);
            return Convert.ToHexString(hashBytes).ToLowerInvariant();
        }

        /// <summary>
        /// 计算文件MD5值
        /// </summary>
        /// <param name="filePath">文件路径</param>
        /// <returns>32位小写十六进制MD5字符串（文件无效时返回空）</returns>
        public static string ComputeFileMd5(string filePath)
        {
            using var md5 = MD5.Create();
            return ComputeFileHash(filePath, md5);
        }

        /// <summary>
        /// 异步计算文件MD5值（支持取消）
        /// </summary>
        public static async Task<string> ComputeFileMd5Async(
            string filePath,
            CancellationToken ct = default)
        {
            using var md5 = MD5.Create();
            return await ComputeFileHashAsync(filePath, md5, ct).ConfigureAwait(false);
        }

        /// <summary>
        /// 计算文件SHA256值
        /// </summary>
        /// <param name="filePath">文件路径</param>
        /// <returns>64位小写十六进制SHA256字符串</returns>
        public static string ComputeFileSha256(string filePath)
        {
            using var sha256 = SHA256.Create();
            return ComputeFileHash(filePath, sha256);
        }

        /// <summary>
        /// 异步计算文件SHA256值（支持取消）
        /// </summary>
        public static async Task<string> ComputeFileSha256Async(
            string filePath,
            CancellationToken ct = default)
        {
            using var sha256 = SHA256.Create();
            return await ComputeFileHashAsync(filePath, sha256, ct).ConfigureAwait(false);
        }

        /// <summary>
        /// 复制文件（带覆盖选项）
        /// </summary>
        /// <param name="sourcePath">源文件路径</param>
        /// <param name="destPath">目标文件路径</param>
        /// <param name="overwrite">存在时是否覆盖</param>
        /// <returns>操作是否成功</returns>
        public static bool CopyFile(string sourcePath, string destPath, bool overwrite = false)
        {
            if (string.IsNullOrWhiteSpace(sourcePath)) return false;
            if (string.IsNullOrWhiteSpace(destPath)) return false;
            // Compared before the existence check, so identical paths (ignoring case) return true
            // with nothing copied, even when the file is absent.
            if (sourcePath.Equals(destPath, StringComparison.OrdinalIgnoreCase)) return true;
            if (!File.Exists(sourcePath)) return false;

            PathHelper.EnsureDirectoryExists(destPath);
            // With overwrite false, an existing destination makes File.Copy throw instead of this
            // method returning false.
            File.Copy(sourcePath, destPath, overwrite);
            return true;
        }

        /// <summary>
        /// 删除文件
        /// </summary>
        /// <param name="filePath">文件路径</param>
        public static void DeleteFile(string filePath)
        {
            if (string.IsNullOrWhiteSpace(filePath)) return;
            // A missing file is a no-op, but a read-only or locked file makes File.Delete throw.
            if (File.Exists(filePath)) File.Delete(filePath);
        }

        /// <summary>
        /// 判断文件是否存在
        /// </summary>
        /// <param name="filePath">文件路径</param>
        /// <returns>文件是否存在</returns>
        public static bool FileExists(string filePath)
        {
            // Blank paths short-circuit to false before the file system is touched.
            return !string.IsNullOrWhiteSpace(filePath) && File.Exists(filePath);
        }

        /// <summary>
        /// 获取文件大小（字节）
        /// </summary>
        /// <param name="filePath">文件路径</param>
        /// <returns>文件大小（字节），文件不存在时返回0</returns>
        public static long GetFileSize(string filePath)
        {
            if (string.IsNullOrWhiteSpace(filePath)) return 0;
            if (!File.Exists(filePath)) return 0;
            // File.Exists is false for a directory, so a folder path returns 0 rather than
            // throwing.
            return new FileInfo(filePath).Length;
        }

        /// <summary>
        /// 获取文件大小（KB）
        /// </summary>
        /// <param name="filePath">文件路径</param>
        /// <returns>文件大小（KB），文件不存在时返回0</returns>
        public static int GetFileSizeKb(string filePath)
        {
            long bytes = GetFileSize(filePath);
            if (bytes == 0) return 0;
            // Integer division truncates, so 1500 bytes give 1 KB and 1023 bytes give 0.
            return (int)(bytes / 1024);
        }

        /// <summary>
        /// 判断路径是否为文件路径
        /// </summary>
        /// <param name="path">文件路径</param>
        /// <returns>路径是否为文件路径</returns>
        public static bool IsFilePath(string path)
        {
            if (string.IsNullOrWhiteSpace(path)) return false;
            try
            {
                // 检查路径是否存在且是文件
                FileAttributes attributes = File.GetAttributes(path);
                // GetAttributes throws for a missing path, so only an existing path that is not a
                // directory returns true.
                return !attributes.HasFlag(FileAttributes.Directory);
            }
            catch (Exception)
            {
                // 路径无效或无法访问
                return false;
            }
        }

        /// <summary>
        /// 读取文本文件
        /// </summary>
        public static string ReadAllText(string filePath, Encoding encoding = null)
        {
            if (string.IsNullOrWhiteSpace(filePath)) return string.Empty;
            // A missing file gives an empty string, but an unreadable or locked file still throws.
            if (!File.Exists(filePath)) return string.Empty;
            encoding ??= Encoding.UTF8;

            // 读取内容并返回（无异常处理）
            return File.ReadAllText(filePath, encoding);
        }

        /// <summary>
        /// 异步读取文本文件
        /// </summary>
        public static async Task<string> ReadAllTextAsync(
            string filePath,
            Encoding encoding = null,
            CancellationToken ct = default)
        {
            // Has no blank-path check, but File.Exists returns false for null or empty paths, so
            // the result is the same empty string.
            if (!File.Exists(filePath)) return string.Empty;
            encoding ??= Encoding.UTF8;
            return await File.ReadAllTextAsync(filePath, encoding, ct).ConfigureAwait(false);
        }


        /// <summary>
        /// 基础读取方法（自动使用UTF8）
        /// </summary>
        public static string ReadFile(string fullname) =>
            ReadFile(fullname, Encoding.UTF8);

        /// <summary>
        /// 带编码的文件读取
        /// </summary>
        /// <param name="fullname">文件路径</param>
        /// <param name="encoding">编码格式</param>
        /// <returns>文件内容（文件不存在时返回空字符串）</returns>
        public static string ReadFile(string fullname, Encoding encoding)
        {
            if (string.IsNullOrEmpty(fullname) || !File.Exists(fullname)) return "";
            // StreamReader still honours a byte-order mark, so a file starting with a UTF-16 BOM
            // is read as UTF-16 even though UTF-8 is passed.
            using (var sr = new StreamReader(fullname, encoding))
            {
                var data = sr.ReadToEnd();
                sr.Close();
                return data;
            }
        }

        /// <summary>
        /// 基础覆盖写入（自动使用UTF8）
        /// </summary>
        public static void ReWriteFile(string fullname, string value) =>
            ReWriteFile(fullname, value, Encoding.UTF8);

        /// <summary>
        /// 带编码的覆盖写入
        /// </summary>
        /// <param name="fullname">文件路径</param>
        /// <param name="value">要写入的内容</param>
        /// <param name="encoding">编码格式</param>
        public static void ReWriteFile(string fullname, string value, Encoding encoding)
        {
            // Replaces the whole contents; unlike WriteAllText it does not call
            // PathHelper.EnsureDirectoryExists, so the folder must already exist.
            File.WriteAllText(fullname, value, encoding);
        }

        /// <summary>
        /// 设置文件为只读或取消只读属性
        /// </summary>
        /// <param name="filePath">文件路径</param>
        /// <param name="writeable">true为允许写入（取消只读），false为只读</param>
        public static void SetFileAttributes(string filePath, bool writeable)
        {
            if (!File.Exists(filePath))
            {
                return;
            }

            FileInfo fileInfo = new FileInfo(filePath);

            // Setting a single attribute value replaces all existing attributes, so flags such as
            // Hidden are dropped along with or instead of ReadOnly.
            if (writeable)
            {
                // 设置文件为可读写
                File.SetAttributes(filePath, FileAttributes.Normal);
                if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) return; // 文件访问控制(ACL)仅 Windows 支持

                // 增加写入权限
                FileSecurity accessControl = fileInfo.GetAccessControl();
                // Uses Windows access control lists: an Allow rule granting Write to the current
                // user name is added next to the existing rules.
                accessControl.AddAccessRule(new FileSystemAccessRule(Environment.UserName, FileSystemRights.Write, AccessControlType.Allow));
                fileInfo.SetAccessControl(accessControl);
            }
            else
            {
                // 设置文件为只读
                File.SetAttributes(filePath, FileAttributes.ReadOnly);
                if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) return; // 文件访问控制(ACL)仅 Windows 支持

                // 增加读取权限
                FileSecurity accessControl = fileInfo.GetAccessControl();
                // The Read rule is added without removing any earlier Write grant, so the
                // read-only attribute is the only thing that blocks writing.
                accessControl.AddAccessRule(new FileSystemAccessRule(Environment.UserName, FileSystemRights.Read, AccessControlType.Allow));
                fileInfo.SetAccessControl(accessControl);
            }
        }

        /// <summary>
        /// 写入二进制文件
        /// </summary>
        public static void WriteAllBytes(string filePath, byte[] data)
        {
            // Calls PathHelper.EnsureDirectoryExists with the file path first, as the text writers
            // do, then replaces any existing contents.
            PathHelper.EnsureDirectoryExists(filePath);

            // 直接写入二进制数据（无异常捕获）
            File.WriteAllBytes(filePath, data);
        }

        /// <summary>
        /// 异步写入二进制文件
        /// </summary>
        public static async Task WriteAllBytesAsync(
            string filePath,
            byte[] bytes,
            CancellationToken ct = default)
        {
            PathHelper.EnsureDirectoryExists(filePath);
            await File.WriteAllBytesAsync(filePath, bytes, ct).ConfigureAwait(false);
        }

        /// <summary>
        /// 写入文本文件
        /// </summary>
        public static void WriteAllText(string filePath, string content, Encoding encoding = null)
        {
            // 目录创建
            PathHelper.EnsureDirectoryExists(filePath);

            // 默认编码
            encoding ??= Encoding.UTF8;

            // 写入文件（无异常处理）
            File.WriteAllText(filePath, content ?? string.Empty, encoding);
        }

        /// <summary>
        /// 异步写入文本文件
        /// </summary>
        public static async Task WriteAllTextAsync(
            string filePath,
            string content,
            Encoding encoding = null,
            CancellationToken ct = default)
        {
            // 目录创建
            PathHelper.EnsureDirectoryExists(filePath);

            // 默认编码
            encoding ??= Encoding.UTF8;

            // 写入文件（无异常处理）
            await File.WriteAllTextAsync(filePath, content, encoding, ct).ConfigureAwait(false);
        }


        /// <summary>
        /// 基础写入方法（自动使用UTF8）
        /// </summary>
        public static void WriteFile(string fullname, string value) =>
            WriteFile(fullname, value, Encoding.UTF8);

        /// <summary>
        /// 带编码的文件写入（追加模式）
        /// </summary>
        public static void WriteFile(string fullname, string value, Encoding encoding)
        {
            // Appends when the file exists and creates it otherwise. StreamWriter writes the
            // encoding's preamble only at stream position 0, so appending to a non-empty file
            // inserts no byte-order mark mid-file.
            var mode = File.Exists(fullname) ? FileMode.Append : FileMode.Create;
            using (var fs = new FileStream(fullname, mode))
            using (var sw = new StreamWriter(fs, encoding))
            {
                sw.Write(value);
                sw.Flush();
                sw.Close();
            }
        }

        /// <summary>
        /// 写入二进制文件
        /// </summary>
        public static void WriteFile(string fullname, byte[] data)
        {
            using (var fs = new FileStream(fullname, FileMode.Create))
            using (var bw = new BinaryWriter(fs))
            {
                bw.Write(data, 0, data.Length);
                bw.Flush();
                bw.Close();
            }
        }
    }
}
