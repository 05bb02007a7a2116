using System;
using System.Collections.Generic;
using System.IO;
using DrabeNex.DccShare;
using System.Text.Json;
using System.Security.Cryptography;

namespace DrabeNex.DccApp.Components.WorkDirectoryMonitor
{
    public static class WorkFileMetadataManager
    {
        // 根据文件路径生成元数据文件路径（.metadata 目录 + 文件名 + .md）
        private static string GetMetadataFilePath(FileInfo file)
        {
            // Returns an empty string when the path has no directory part. File.Exists is false
            // for that, so a read then gives an empty dictionary.
            string oldDir = Path.GetDirectoryName(file.FullName);
            if(!string.IsNullOrEmpty(oldDir))
            {
                string fileName = Path.GetFileName(file.FullName);
                // Example: C:\work\a.dwg maps to C:\work\.metadata\a.dwg.md. The .metadata
                // directory is created even when the caller only reads, because computing the path
                // creates it.
                string newDir = Path.Combine(oldDir, ".metadata", fileName + ".md");
                string newDPath = Path.GetDirectoryName(newDir);
                if (!string.IsNullOrEmpty(newDPath) && !Directory.Exists(newDPath))
                {
                    Directory.CreateDirectory(newDPath);
                }
                return newDir;
            }
            
            return "";
        }
        // 写入配置（覆盖原有数据）
        public static void SetCustomProperties(FileInfo file, Dictionary<string, string> properties)
        {
            // StreamWriter creates or truncates the sidecar, so any key left out of the dictionary
            // is lost and callers must pass the complete set.
            using (var writer = new StreamWriter(GetMetadataFilePath(file)))
            {
                foreach (var prop in properties)
                {
                    writer.WriteLine($"{prop.Key}={prop.Value}");
                }
            }
        }

        public static Dictionary<string, string> GetCustomProperties(FileInfo file)
        {
            var filePath = GetMetadataFilePath(file);
            var properties = new Dictionary<string, string>();
            if (File.Exists(filePath))
            {
                foreach (var line in File.ReadAllLines(filePath))
                {
                    // Splits at the first '=' only, so values may contain '=': "Title=a=b" gives
                    // key Title and value "a=b". Lines with no '=', or with '=' at index 0 (an
                    // empty key), are skipped, and a repeated key keeps its last value.
                    int index = line.IndexOf('=');
                    if(index > 0)
                    {
                        string key = line.Substring(0, index);
                        string value = line.Substring(index+1);
                        properties[key] = value;
                    }
                }
            }
            return properties;
        }

        // 写入单个属性
        public static void SetCustomProperty(FileInfo file, string key, string value)
        {
            // Loads the existing keys first so this write keeps them.
            var properties = GetCustomProperties(file);
            properties[key] = value;
            SetCustomProperties(file, properties);
        }

        public static void SetCustomProperty(FileInfo file, WorkProjectFileServerInfo info)
        {
            // Merges into the existing keys, so keys this method does not set, such as IsNew,
            // survive. Dates are written in seconds precision in a form that DateTime.TryParse
            // reads back in GetCustomProperty.
            var properties = GetCustomProperties(file);
            properties["ID"] = info.ID;
            properties["ProjectID"] = info.ProjectID;
            properties["CatID"] = info.CatID;
            properties["AddTime"] = info.AddTime.ToString("yyyy-MM-dd HH:mm:ss");
            properties["Author"] = info.Author ?? "";
            properties["AuditStatus"] = info.AuditStatus.ToString();
            properties["AuditTime"] = (info.AuditTime?.ToString("yyyy-MM-dd HH:mm:ss")) ?? "";
            properties["AuthType"] = info.AuthType.ToString();
            properties["BigVersion"] = info.BigVersion.ToString();
            properties["Ext"] = info.Ext;
            properties["PulishTime"] = (info.PulishTime?.ToString("yyyy-MM-dd HH:mm:ss")) ?? "";
            properties["Length"] = info.Length.ToString();
            properties["MimeType"] = info.MimeType ?? "";
            properties["Version"] = info.Version.ToString();
            properties["Title"] = info.Title;
            properties["Status"] = info.Status.ToString();
            properties["SavePath"] = info.SavePath;
            properties["SerialCode"] = info.SerialCode;
            properties["PlaceonStatus"] = info.PlaceonStatus.ToString();

            //修改本地控制字段
            properties["localfilehash"] = CalculateFileHash(file.FullName);
            properties["localcreatime"] = file.LastWriteTime.ToString("yyyy-MM-dd HH:mm:ss");
            properties["locallength"] = file.Length.ToString();

            SetCustomProperties(file, properties);
        }

        /// <summary>
        /// Checks run from cheapest to most costly: the IsNew flag, the write time, the length, and
        /// then a full MD5 of the content. The first mismatch returns Changed. A missing file
        /// counts as UnChange, and each GetCustomProperty call reads the sidecar again.
        /// </summary>
        public static LocalState GetFileLocalState(FileInfo file)
        {
            //检查文件是否存在
            if (!file.Exists)
            {
                return LocalState.UnChange;
            }
            //首先检查是否是新文件
            if (GetCustomProperty(file, "IsNew") == "1")
            {
                return LocalState.New;
            }
            //检查修改状态时间与记录时间不相同
            DateTime lastWriteTime = file.LastWriteTime;
            // A missing or unparseable time does not count as a change, and the check moves on to
            // length and hash. Example: recorded 10:00:00 against an actual 10:00:00.8 is a 0.8 s
            // difference and passes, while 10:00:02 returns Changed.
            if (DateTime.TryParse(GetCustomProperty(file, "localcreatime"), out DateTime recordTime))
            {
                var tolerance = TimeSpan.FromSeconds(1); // 允许1秒差
                if (Math.Abs((lastWriteTime - recordTime).TotalSeconds) > tolerance.TotalSeconds)
                {
                    return LocalState.Changed;
                }
            }

            //检查文件含的长度与记录长度不相同
            if(!File.Exists(file.FullName))
            {
                return LocalState.UnChange;
            }
            long length = file.Length;
            // Skipped when locallength is absent or not an int.
            if (int.TryParse(GetCustomProperty(file, "locallength"), out int recordLength) && length != recordLength)
            {
                return LocalState.Changed;
            }
            //检查文件Hash与记录Hash不相同
            string recordHash = GetCustomProperty(file, "localfilehash");
            string hash = CalculateFileHash(file.FullName);
            // With no recorded hash, recordHash is an empty string and never equals the
            // 32-character hex hash. So a file whose sidecar is missing or has no localfilehash
            // reports Changed.
            if (!recordHash.Equals(hash))
            {
                return LocalState.Changed;
            }
            
            return LocalState.UnChange;
        }

        // 读取实体
        public static WorkProjectFileServerInfo GetCustomProperty(FileInfo file)
        {
            // String fields fall back to "" when their key is absent. Numeric and date fields that
            // are absent or unparseable keep whatever the new WorkProjectFileServerInfo holds.
            WorkProjectFileServerInfo res = new WorkProjectFileServerInfo();
            var properties = GetCustomProperties(file);
            properties.TryGetValue("ID", out var ID);
            res.ID = ID ?? "";
            properties.TryGetValue("ProjectID", out var ProjectID);
            res.ProjectID = ProjectID ?? "";
            properties.TryGetValue("CatID", out var CatID);
            res.CatID = CatID ?? "";
            if (properties.TryGetValue("AddTime", out var atStrValue) && DateTime.TryParse(atStrValue, out var at))
            {
                res.AddTime = at;
            }
            properties.TryGetValue("Author", out var Author);
            res.Author = Author ?? "";
            if (properties.TryGetValue("AuditStatus", out var asStrValue) && int.TryParse(asStrValue, out var AuditStatus))
            {
                res.AuditStatus = AuditStatus;
            }
            if (properties.TryGetValue("AuditTime", out var auditStrValue) && DateTime.TryParse(auditStrValue, out var auditfTime))
            {
                res.AuditTime = auditfTime;
            }
            if (properties.TryGetValue("AuthType", out var AuthTypeStrValue) && int.TryParse(AuthTypeStrValue, out var AuthType))
            {
                res.AuthType = AuthType;
            }
            if(properties.TryGetValue("BigVersion", out var BigVersionStrValue) && int.TryParse(BigVersionStrValue, out var BigVersion))
            {
                res.BigVersion = BigVersion;
            }
            properties.TryGetValue("Ext", out var Ext);
            res.Ext = Ext ?? "";
            if (properties.TryGetValue("PulishTime", out var PulishTimeStrValue) && DateTime.TryParse(PulishTimeStrValue, out var PulishTime))
            {
                res.PulishTime = PulishTime;
            }
            if (properties.TryGetValue("Length", out var LengthStrValue) && int.TryParse(LengthStrValue, out var Length))
            {
                res.Length = Length;
            }
            properties.TryGetValue("MimeType", out var MimeType);
            res.MimeType = MimeType ?? "";
            if (properties.TryGetValue("Version", out var VersionStrValue) && int.TryParse(VersionStrValue, out var Version))
            {
                res.Version = Version;
            }
            properties.TryGetValue("Title", out var Title);
            res.Title = Title ?? "";
            if (properties.TryGetValue("Status", out var StatusStrValue) && int.TryParse(StatusStrValue, out var Status))
            {
                res.Status = Status;
            }
            properties.TryGetValue("SavePath", out var SavePath);
            res.SavePath = SavePath ?? "";
            properties.TryGetValue("SerialCode", out var SerialCode);
            res.SerialCode = SerialCode ?? "";
            if (properties.TryGetValue("PlaceonStatus", out var PlaceonStatusStrValue) && int.TryParse(PlaceonStatusStrValue, out var PlaceonStatus))
            {
                res.PlaceonStatus = PlaceonStatus;
            }

            return res;
        }
        // 读取单个属性
        public static string GetCustomProperty(FileInfo file, string key)
        {
            // Gives "" for a missing key, so callers can compare the result without null checks.
            var properties = GetCustomProperties(file);
            properties.TryGetValue(key, out var value);
            return value??string.Empty;
        }

        public static T GetCustomProperty<T>(FileInfo file, string key)
        {
            var properties = GetCustomProperties(file);
            properties.TryGetValue(key, out var strValue);
            // An empty or missing value returns default(T) without calling ConvertTo.
            if (!string.IsNullOrEmpty(strValue))
            {
                return ConvertTo<T>(strValue);
            }

            return default;
        }

        /// <summary>
        /// Nullable&lt;T&gt; is converted through its underlying type. Enums parse by name or
        /// number ignoring case, classes other than string are read as JSON, and everything else
        /// goes through Convert.ChangeType. Any exception returns defaultValue. Example: "42" as
        /// int? gives 42, and "x" as int gives 0.
        /// </summary>
        public static T ConvertTo<T>(string value, T defaultValue = default)
        {
            if (string.IsNullOrWhiteSpace(value))
                return defaultValue;

            Type targetType = typeof(T);
            Type underlyingType = Nullable.GetUnderlyingType(targetType) ?? targetType;

            try
            {
                // 处理枚举类型
                if (underlyingType.IsEnum)
                {
                    return (T)Enum.Parse(underlyingType, value, ignoreCase: true);
                }

                // 处理复杂对象（JSON反序列化）
                if (underlyingType.IsClass && underlyingType != typeof(string))
                {
                    return JsonSerializer.Deserialize<T>(value);
                }

                // 处理基本类型
                return (T)Convert.ChangeType(value, underlyingType);
            }
            catch
            {
                return defaultValue;
            }
        }


        public static string CalculateFileHash(string fileName)
        {
            using MD5 md5Hash = MD5.Create();
            // Opens the file read-only and throws if the file is missing or cannot be opened.
            using var stream = File.OpenRead(fileName);
            byte[] hashBytes = md5Hash.ComputeHash(stream);
            // Produces lowercase hex with no dashes, for example "AB-CD" becomes "abcd", so MD5's
            // 16 bytes give 32 characters.
            return BitConverter.ToString(hashBytes).Replace("-", "").ToLower();
        }
    }
}
