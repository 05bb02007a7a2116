/*
 * Describes one server-side project file: identity, size, checksum, storage path, permissions,
 * versions, and publish, audit, archive and status flags. WorkFileMetadataManager copies most of
 * these fields to and from a file's sidecar metadata. Version text is read and written as
 * BigVersion.Version. The project code comes from the outermost directory component of SavePath.
 */
namespace DrabeNex.DccShare;

public class WorkProjectFileServerInfo
{
   public string ID { get; set; } = "";

   public DateTime AddTime { get; set; }

   public string ProjectName { get; set; } = string.Empty;

   public string? ProjectID { get; set; }

   public virtual string? CatID { get; set; }

   public virtual string? SerialCode { get; set; }

   public virtual string? Title { get; set; }

   public virtual long Length { get; set; }

   public virtual string? MimeType { get; set; }

   public virtual string? CheckMD5 { get; set; }

   public virtual string? Ext { get; set; }

   public virtual string? SavePath { get; set; }

   /// <summary>
   /// 权限保护,键权限访问方式，1:全部，2:组织，3:上级，4:自己
   /// </summary>
   public string ViewPermissions { get; set; } = ""; // P_ 

   /// <summary>
   /// 权限保护,键权限编辑方式，1:全部，2:组织，3:上级，4:自己
   /// </summary>
   public string EditPermissions { get; set; } = ""; // P_

   /// <summary>
   /// Example: SavePath "P01/docs/a.pdf" yields "P01". A path with no directory, or a null path,
   /// yields empty, and a rooted path yields its root.
   /// </summary>
   public string GetProjectCode()
   {
      var parts = getDirectoryParts(SavePath);
      var projectCode = "";
      if (parts.Length > 0)
         projectCode = parts[0];
      return projectCode;
   }

   public virtual int AuthType { get; set; }

   public virtual string? Author { get; set; }

   public virtual string? EncryptKey { get; set; }

   /// <summary>
   /// 修改时自动增加版本（文件每次Reload+1）
   /// </summary>
   public int Version { get; set; }

   /// <summary>
   /// 当前文档版本（常规控制变化，如归档为1）
   /// 显示使用
   /// </summary>
   public int BigVersion { get; set; }

   /// <summary>
   /// Example: BigVersion 2 and Version 5 give "2.5".
   /// </summary>
   public string GetVersionName() { return $"{BigVersion}.{Version}"; }

   /// <summary>
   /// Reverses GetVersionName: "3.7" sets BigVersion 3 and Version 7. Text without a dot is
   /// ignored, extra parts as in "3.7.1" are dropped, and a part that fails to parse leaves its
   /// field unchanged.
   /// </summary>
   public void SetVersion(string version)
   {
      if (string.IsNullOrWhiteSpace(version))
      {
         return;
      }
      var nums = version.Split('.');
      if (nums.Length > 1)
      {
         if (int.TryParse(nums[0], out var bigVersion))
         {
            BigVersion = bigVersion;
         }
         if (int.TryParse(nums[1], out var innverVersion))
         {
            Version = innverVersion;
         }
      }
   }

   public string? LocalFileName { get; set; }

   /// <summary>
   /// 关键词
   /// </summary>
   public virtual string? Keywords { get; set; } // Is_Keyword

   /// <summary>
   /// 摘要
   /// </summary>
   public virtual string? Description { get; set; } // Is_Abstract

   // 发布控制
   public int PulishStatus { get; set; }

   public DateTime? PulishTime { get; set; }

   // 审核控制

   public int AuditStatus { get; set; }

   public string? AuditDescription { get; set; }

   public DateTime? AuditTime { get; set; }

   // 归档控制

   public int PlaceonStatus { get; set; }

   // 作废控制

   public int IsDelete {  get; set; }

   // 继续使用

   public int Status {  get; set; }

   public DateTime LastSignTime { get; set; }

   /// <summary>
   /// Walks up with Path.GetDirectoryName until it returns null or empty, collecting each ancestor,
   /// then reverses the list so the outermost comes first.
   /// </summary>
   private string[] getDirectoryParts(string path)
   {
      var parts = new List<string>();
      var current = Path.GetDirectoryName(path) ?? "";
      while (!string.IsNullOrEmpty(current))
      {
         parts.Add(current);
         path = current;
         current = Path.GetDirectoryName(path) ?? "";
      }
      parts.Reverse();
      return parts.ToArray();
   }
}
