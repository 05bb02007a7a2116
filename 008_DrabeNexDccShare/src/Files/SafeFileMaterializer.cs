/*
 * Moves a verified download into place without losing local edits. A caller gets a temp path from
 * CreateTempPath, downloads to it, then calls InstallLatest, which checks length and MD5 through
 * Verify. If the destination exists and its content still matches the ID and hash stored in its
 * metadata, it is replaced in place, with a backup. Otherwise the download is saved beside it
 * under a "（最新版）" name. In either case the result's metadata is then rewritten from the server
 * record.
 */
using System.Security.Cryptography;

namespace DrabeNex.DccShare.Files;

public static class SafeFileMaterializer
{
    public static string CreateTempPath(string destinationPath)
    {
        var directory = Path.GetDirectoryName(destinationPath) ?? Path.GetTempPath();
        Directory.CreateDirectory(directory);
        // For C:\w\a.dwg this gives C:\w\.a.dwg.<32 hex digits>.dccdownload, a dot-prefixed name
        // in the destination's own folder.
        return Path.Combine(directory, $".{Path.GetFileName(destinationPath)}." + Guid.NewGuid().ToString("N") + ".dccdownload");
    }

    public static bool Verify(string path, WorkProjectFileServerInfo server)
    {
        var info = new FileInfo(path);
        // Length is checked first, so a file of the wrong size fails without being hashed.
        if (!info.Exists || info.Length != server.Length)
            return false;

        if (!string.IsNullOrWhiteSpace(server.CheckMD5))
        {
            using var stream = File.OpenRead(path);
            return string.Equals(Convert.ToHexString(MD5.HashData(stream)), server.CheckMD5, StringComparison.OrdinalIgnoreCase);
        }

        // When the server has no MD5, a matching length alone is enough to pass.
        return true;
    }

    public static string InstallLatest(string destinationPath, string downloadedPath, WorkProjectFileServerInfo server)
    {
        destinationPath = Path.GetFullPath(destinationPath);
        downloadedPath = Path.GetFullPath(downloadedPath);
        // Because the same path is rejected, the destination is never the file being downloaded
        // into.
        if (string.Equals(destinationPath, downloadedPath, StringComparison.OrdinalIgnoreCase))
            throw new InvalidOperationException("下载必须使用独立临时文件");
        // Verification happens before the destination is touched, so a failed check leaves every
        // local file as it was.
        if (!Verify(downloadedPath, server))
            throw new InvalidDataException("最新版下载校验失败，未写入本地文件");

        var finalPath = destinationPath;
        if (File.Exists(destinationPath))
        {
            // The save-as name is the fallback; finalPath switches back to destinationPath only if
            // the in-place replace succeeds.
            finalPath = BuildSaveAsPath(destinationPath);
            var original = new FileInfo(destinationPath);
            var localHash = WorkFileMetadataManager.GetCustomProperty(original, "localfilehash");
            var localFileId = WorkFileMetadataManager.GetCustomProperty(original, "ID");
            try
            {
                using var stream = new FileStream(destinationPath, FileMode.Open, FileAccess.Read, FileShare.Read | FileShare.Delete);
                // The file counts as unchanged only when it still carries this server ID, is not
                // flagged IsNew, and its current MD5 equals the hash recorded in its metadata; a
                // blank recorded hash never qualifies.
                var unchanged = localFileId == server.ID &&
                    WorkFileMetadataManager.GetCustomProperty(original, "IsNew") != "1" &&
                    !string.IsNullOrWhiteSpace(localHash) &&
                    string.Equals(Convert.ToHexString(MD5.HashData(stream)), localHash, StringComparison.OrdinalIgnoreCase);
                if (unchanged)
                {
                    // Each replace gets its own GUID folder, so earlier backups are never
                    // overwritten.
                    var backups = Path.Combine(original.DirectoryName!, ".metadata", "backups", Guid.NewGuid().ToString("N"));
                    Directory.CreateDirectory(backups);
                    var originalMarker = Path.Combine(original.DirectoryName!, ".metadata", original.Name + ".md");
                    if (File.Exists(originalMarker))
                        File.Copy(originalMarker, Path.Combine(backups, original.Name + ".md"));
                    var attributes = File.GetAttributes(destinationPath);
                    try
                    {
                        // ReadOnly is cleared for File.Replace and restored in the finally block,
                        // even when the replace throws.
                        File.SetAttributes(destinationPath, attributes & ~FileAttributes.ReadOnly);
                        // File.Replace consumes downloadedPath and moves the old content into the
                        // backup folder.
                        File.Replace(downloadedPath, destinationPath, Path.Combine(backups, original.Name));
                        finalPath = destinationPath;
                    }
                    finally
                    {
                        if (File.Exists(destinationPath))
                            File.SetAttributes(destinationPath, attributes);
                    }
                }
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
        }

        // IO and access errors above are swallowed and leave finalPath at the save-as name; the
        // download still exists in that case, and this branch moves it there.
        if (File.Exists(downloadedPath))
        {
            try { File.Move(downloadedPath, finalPath, false); }
            catch (IOException) when (File.Exists(finalPath))
            {
                // If the save-as name is already taken, a GUID-suffixed name is used, for example
                // a（最新版-<32 hex>）.dwg.
                finalPath = Path.Combine(Path.GetDirectoryName(destinationPath)!, Path.GetFileNameWithoutExtension(destinationPath) + "（最新版-" + Guid.NewGuid().ToString("N") + "）" + Path.GetExtension(destinationPath));
                File.Move(downloadedPath, finalPath, false);
            }
        }

        // These calls run whether the file replaced the original, was moved to the save-as name or
        // was moved to a fresh name.
        WorkFileMetadataManager.InvalidateFileHash(finalPath);
        WorkFileMetadataManager.SetCustomProperty(new FileInfo(finalPath), server);
        return finalPath;
    }

    public static string BuildSaveAsPath(string destinationPath)
    {
        var directory = Path.GetDirectoryName(destinationPath) ?? string.Empty;
        var stem = Path.GetFileNameWithoutExtension(destinationPath);
        var extension = Path.GetExtension(destinationPath);
        // For example, a.dwg becomes a（最新版）.dwg in the same folder.
        return Path.Combine(directory, stem + "（最新版）" + extension);
    }
}
