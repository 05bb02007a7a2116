/*
 * Keeps key=value metadata for each file in a sidecar text file and uses it to tell whether a
 * local copy changed since it was last recorded. A file F maps to .metadata/F.md in the same
 * folder. Reads parse that file into a dictionary, and every write rewrites the whole sidecar, so
 * the single-key setters read, modify and write back. The server-info setter also stamps the local
 * hash, write time and length, and GetFileLocalState later compares these against the file on
 * disk. MD5 results are cached process-wide by path and reused while length and write time match.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text.Json;
using static DrabeNex.DccShare.WorkFileMetadataManager;

namespace DrabeNex.DccShare;

public static class WorkFileMetadataManager
{
    /// <summary>
    /// Builds parent\.metadata\name.md and creates the .metadata folder on demand, for example
    /// C:\p\a.dwg maps to C:\p\.metadata\a.dwg.md. Returns empty when the path has no parent
    /// directory.
    /// </summary>
    private static string GetMetadataFilePath(FileInfo file)
    {
        var parentDir = Path.GetDirectoryName(file.FullName);
        if (!string.IsNullOrEmpty(parentDir))
        {
            var fileName = Path.GetFileName(file.FullName);
            var metadataDir = Path.Combine(parentDir, ".metadata", fileName + ".md");
            var directoryName = Path.GetDirectoryName(metadataDir);
            if (!string.IsNullOrEmpty(directoryName) && !Directory.Exists(directoryName))
            {
                Directory.CreateDirectory(directoryName);
            }

            return metadataDir;
        }
        return String.Empty;
    }

    /// <summary>
    /// Replaces the sidecar with one key=value line per entry, so any key missing from properties
    /// is dropped. Does nothing when no sidecar path can be built. Keys must not contain '=' and
    /// values must not contain line breaks, or a later read splits them differently.
    /// </summary>
    public static void SetCustomProperties(FileInfo file, Dictionary<string, string> properties)
    {
        var metadataFilePath = GetMetadataFilePath(file);
        if (string.IsNullOrEmpty(metadataFilePath))
            return;

        // StreamWriter truncates an existing sidecar and writes UTF-8.
        using var writer = new StreamWriter(metadataFilePath);
        foreach (var property in properties)
        {
            writer.WriteLine($"{property.Key}={property.Value}");
        }
    }

    /// <summary>
    /// Returns an empty dictionary when no sidecar exists, including when no path could be built,
    /// because File.Exists on an empty string is false.
    /// </summary>
    public static Dictionary<string, string> GetCustomProperties(this FileInfo file)
    {
        var metadataFilePath = GetMetadataFilePath(file);
        var properties = new Dictionary<string, string>();
        if (!File.Exists(metadataFilePath))
            return properties;

        var lines = File.ReadAllLines(metadataFilePath);
        foreach (var line in lines)
        {
            int index = line.IndexOf('=');
            // index > 0 skips lines with no '=' and lines that start with it, so keys are never
            // empty. For example "a=b=c" gives key a and value "b=c". A later duplicate key
            // overwrites an earlier one.
            if (index > 0)
            {
                var key = line.Substring(0, index);
                var value = line.Substring(index + 1);
                properties[key] = value;
            }
        }

        return properties;
    }

    /// <summary>
    /// Reads all properties, replaces one and rewrites the file, so the other keys are kept.
    /// </summary>
    public static void SetCustomProperty(this FileInfo file, string key, string value)
    {
        var properties = file.GetCustomProperties();
        properties[key] = value;
        SetCustomProperties(file, properties);
    }

    /// <summary>
    /// Merges server fields into the existing properties, so keys not set here, such as IsNew,
    /// survive. It then records a snapshot of the local file as the change-detection baseline.
    /// </summary>
    public static void SetCustomProperty(this FileInfo file, WorkProjectFileServerInfo info)
    {
        var properties = file.GetCustomProperties();
        properties["ID"] = info.ID;
        properties["ProjectID"] = info.ProjectID;
        properties["CatID"] = info.CatID;
        // Times are stored to the second, so sub-second parts are lost when read back.
        properties["AddTime"] = info.AddTime.ToString("yyyy-MM-dd HH:mm:ss");
        properties["Author"] = info.Author ?? "";
        properties["AuditStatus"] = info.AuditStatus.ToString();
        properties["AuditTime"] = info.AuditTime?.ToString("yyyy-MM-dd HH:mm:ss") ?? "";
        properties["AuthType"] = info.AuthType.ToString();
        properties["BigVersion"] = info.BigVersion.ToString();
        properties["Ext"] = info.Ext;
        properties["PulishTime"] = info.PulishTime?.ToString("yyyy-MM-dd HH:mm:ss") ?? "";
        properties["Length"] = info.Length.ToString();
        properties["MimeType"] = info.MimeType ?? "";
        properties["Version"] = info.Version.ToString();
        // LastSignTime alone uses the round-trip "O" format and keeps full precision.
        properties["LastSignTime"] = info.LastSignTime.ToString("O");
        properties["CheckMD5"] = info.CheckMD5 ?? "";
        properties["Title"] = info.Title;
        properties["Status"] = info.Status.ToString();
        properties["SavePath"] = info.SavePath;
        properties["SerialCode"] = info.SerialCode;
        properties["PlaceonStatus"] = info.PlaceonStatus.ToString();

        // CalculateFileHash opens the file, so this throws if the file is missing.
        properties["localfilehash"] = CalculateFileHash(file.FullName);
        // Stores the last-write time to the second; GetFileLocalState compares it with a
        // one-second tolerance.
        properties["localcreatime"] = file.LastWriteTime.ToString("yyyy-MM-dd HH:mm:ss");
        properties["locallength"] = file.Length.ToString();
        SetCustomProperties(file, properties);
    }

    /// <summary>
    /// MD5 cache keyed by path with case ignored. An entry is reused only while the file's length
    /// and last-write time still match.
    /// </summary>
    private static readonly ConcurrentDictionary<string, (long length, DateTime lastWriteTime, string md5)> HashCache = new(StringComparer.OrdinalIgnoreCase);
    /// <summary>
    /// When the count reaches this limit the whole cache is cleared instead of evicting single
    /// entries.
    /// </summary>
    private const int MaxHashCacheEntries = 4096;

    public static LocalState GetFileLocalState(this FileInfo file)
    {
        // Defaults to full hash verification.
        return file.GetFileLocalState(true);
    }

    public static LocalState GetFileLocalState(this FileInfo file, bool verifyHash)
    {
        return file.GetFileLocalState(file.GetCustomProperties(), verifyHash);
    }

    /// <summary>
    /// Checks in order and returns at the first hit: a missing file gives None, IsNew "1" gives
    /// New, a write time off by more than a second or a changed length gives Edit. After that it
    /// either trusts the recorded baseline or compares MD5.
    /// </summary>
    public static LocalState GetFileLocalState(this FileInfo file, IReadOnlyDictionary<string, string> properties, bool verifyHash)
    {
        if (!file.Exists) return LocalState.None;

        // 先判断新建
        properties.TryGetValue("IsNew", out var isNew);
        if (isNew == "1") return LocalState.New;

        // 再判断更新时间和大小
        var currentModifiedTime = file.LastWriteTime;
        properties.TryGetValue("localcreatime", out var storedModifiedTime);

        // A missing or unparseable stored time skips this check instead of counting as a change.
        if (DateTime.TryParse(storedModifiedTime, out var lastRecordedModifiedTime))
        {
            var tolerance = TimeSpan.FromSeconds(1);
            // Example: stored 10:00:00 and current 10:00:01.5 differ by 1.5 s, which gives Edit; a
            // current time of 10:00:00.9 stays within tolerance.
            if (Math.Abs((currentModifiedTime - lastRecordedModifiedTime).TotalSeconds) > tolerance.TotalSeconds)
            {
                return LocalState.Edit;
            }
        }

        if (!System.IO.File.Exists(file.FullName)) return LocalState.None;

        properties.TryGetValue("locallength", out var locallength);
        // Length is compared only when a numeric length was recorded.
        if (long.TryParse(locallength, out var storedSize) && file.Length != storedSize)
        {
            return LocalState.Edit;
        }

        if (!verifyHash)
        {
            // Without hashing, the file counts as unchanged only if a non-blank time and a numeric
            // length were both recorded; a sidecar lacking either gives Edit.
            return !string.IsNullOrWhiteSpace(storedModifiedTime) && long.TryParse(locallength, out _)
                ? LocalState.None
                : LocalState.Edit;
        }

        properties.TryGetValue("localfilehash", out var localfilehash);
        // A missing stored hash never equals the computed one, so it gives Edit; the comparison
        // ignores case.
        var currentHash = CalculateFileHash(file.FullName);
        if (!string.Equals(localfilehash, currentHash, StringComparison.OrdinalIgnoreCase))
            return LocalState.Edit;

        return LocalState.None;
    }

    public static WorkProjectFileServerInfo GetCustomProperty(this FileInfo file)
    {
        return file.GetCustomProperty(file.GetCustomProperties());
    }

    /// <summary>
    /// Missing text fields become empty strings. Numbers and dates that are absent or fail to parse
    /// keep the new object's defaults, as do fields that are never stored, such as ProjectName and
    /// the permissions.
    /// </summary>
    public static WorkProjectFileServerInfo GetCustomProperty(this FileInfo file, IReadOnlyDictionary<string, string> properties)
    {
        var info = new WorkProjectFileServerInfo();
        properties.TryGetValue("ID", out var ID);
        info.ID = ID ?? "";
        properties.TryGetValue("ProjectID", out var ProjectID);
        info.ProjectID = ProjectID ?? "";
        properties.TryGetValue("CatID", out var CatID);
        info.CatID = CatID ?? "";
        if (properties.TryGetValue("AddTime", out var AddTime) && DateTime.TryParse(AddTime, out var addTime))
        {
            info.AddTime = addTime;
        }
        properties.TryGetValue("Author", out var Author);
        info.Author = Author ?? "";
        if (properties.TryGetValue("AuditStatus", out var AuditStatus) && int.TryParse(AuditStatus, out var auditStatus))
        {
            info.AuditStatus = auditStatus;
        }
        if (properties.TryGetValue("AuditTime", out var AuditTime) && DateTime.TryParse(AuditTime, out var auditTime))
        {
            info.AuditTime = auditTime;
        }
        if (properties.TryGetValue("AuthType", out var AuthType) && int.TryParse(AuthType, out var authType))
        {
            info.AuthType = authType;
        }
        if (properties.TryGetValue("BigVersion", out var BigVersion) && int.TryParse(BigVersion, out var bigVersion))
        {
            info.BigVersion = bigVersion;
        }
        properties.TryGetValue("Ext", out var Ext);
        info.Ext = Ext ?? "";
        if (properties.TryGetValue("PulishTime", out var PulishTime) && DateTime.TryParse(PulishTime, out var pulishTime))
        {
            info.PulishTime = pulishTime;
        }
        if (properties.TryGetValue("Length", out var Length) && long.TryParse(Length, out var length))
        {
            info.Length = length;
        }
        properties.TryGetValue("MimeType", out var MimeType);
        info.MimeType = MimeType ?? "";
        if (properties.TryGetValue("Version", out var Version) && int.TryParse(Version, out var version))
        {
            info.Version = version;
        }
        properties.TryGetValue("Title", out var Title);
        info.Title = Title ?? "";
        if (properties.TryGetValue("Status", out var Status) && int.TryParse(Status, out var status))
        {
            info.Status = status;
        }
        properties.TryGetValue("SavePath", out var SavePath);
        info.SavePath = SavePath ?? "";
        properties.TryGetValue("SerialCode", out var SerialCode);
        info.SerialCode = SerialCode ?? "";
        if (properties.TryGetValue("PlaceonStatus", out var PlaceonStatus) && int.TryParse(PlaceonStatus, out var placeonStatus))
        {
            info.PlaceonStatus = placeonStatus;
        }
        if (properties.TryGetValue("LastSignTime", out var LastSignTime) && DateTime.TryParse(LastSignTime, out var lastSignTime))
        {
            info.LastSignTime = lastSignTime;
        }
        properties.TryGetValue("CheckMD5", out var CheckMD5);
        info.CheckMD5 = CheckMD5 ?? "";
        return info;
    }

    /// <summary>
    /// Returns an empty string for a missing key; each call re-reads the sidecar.
    /// </summary>
    public static string GetCustomProperty(this FileInfo file, string key)
    {
        var value = file.GetCustomProperties().TryGetValue(key, out var propValue) ? propValue : String.Empty;
        return value ?? string.Empty;
    }

    /// <summary>
    /// A missing or empty value returns default(T) without attempting conversion.
    /// </summary>
    public static T? GetCustomProperty<T>(this FileInfo file, string key)
    {
        if (file.GetCustomProperties().TryGetValue(key, out var storedValue))
        {
            if (!string.IsNullOrEmpty(storedValue))
            {
                return ConvertTo<T>(storedValue, default);
            }
        }
        return default;
    }

    /// <summary>
    /// 使用 Nullable 处理和 Enum.Parse 支持字符串反序列化。
    /// </summary>
    public static T? ConvertTo<T>(string value, T? defaultValue = default)
    {
        // Whitespace-only input also returns the fallback.
        if (string.IsNullOrWhiteSpace(value))
        {
            return defaultValue;
        }

        Type targetType = typeof(T);
        // 获取 Nullable<T> 的基础类型，如果不是可空类型，就是 T 本身
        Type underlyingType = Nullable.GetUnderlyingType(targetType) ?? targetType;

        try
        {
            // 1. 枚举支持 (必须在 Convert.ChangeType 之前)
            if (underlyingType.IsEnum)
            {
                // Enum.Parse 会自动处理名称和数值，适合从 md 文件读取
                return (T)Enum.Parse(underlyingType, value, true);
            }

            // 2. 如果不是基本类型且不是字符串，尝试 JSON 反序列化 (支持 Dictionary/List 等)
            if (underlyingType.IsClass && underlyingType != typeof(string))
            {
                // Reference types other than string are read as JSON, for example a Dictionary
                // stored as {"a":"b"}; value types and string fall through to Convert.ChangeType.
                return JsonSerializer.Deserialize<T>(value);
            }

            // 3. 默认转换：使用 Convert.ChangeType，兼容大部分基本类型
            // (我们传入 underlyingType，让 Convert.ChangeType 知道目标类型)
            return (T?)Convert.ChangeType(value, underlyingType);
        }
        catch
        {
            // Parse, JSON and conversion errors all return the fallback instead of throwing, so
            // bad sidecar text never escapes as an exception.
            return defaultValue;
        }
    }

    /// <summary>
    /// Returns lowercase hex MD5. A missing file throws from OpenRead, and only an existing file is
    /// cached.
    /// </summary>
    public static string CalculateFileHash(string fileName)
    {
        var fileInfo = new FileInfo(fileName);
        // The key is the path string as given, compared with case ignored, so different spellings
        // of one path get separate entries.
        if (fileInfo.Exists && HashCache.TryGetValue(fileName, out var cacheEntry)
            && cacheEntry.length == fileInfo.Length
            && cacheEntry.lastWriteTime == fileInfo.LastWriteTime)
        {
            return cacheEntry.md5;
        }

        using var md5 = MD5.Create();
        using var stream = System.IO.File.OpenRead(fileName);
        // BitConverter gives "AB-CD-…", and removing the dashes and lowering the case leaves 32
        // hex characters.
        var hash = BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", "").ToLowerInvariant();

        if (fileInfo.Exists)
        {
            // Clearing everything at the cap keeps the cache at no more than 4096 entries.
            if (HashCache.Count >= MaxHashCacheEntries)
                HashCache.Clear();
            HashCache[fileName] = (fileInfo.Length, fileInfo.LastWriteTime, hash);
        }

        return hash;
    }

    /// <summary>
    /// Makes the next CalculateFileHash for this exact path string re-read the file.
    /// </summary>
    public static void InvalidateFileHash(string fileName)
    {
        HashCache.TryRemove(fileName, out _);
    }
}
