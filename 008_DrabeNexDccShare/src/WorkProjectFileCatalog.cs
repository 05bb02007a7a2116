namespace DrabeNex.DccShare;

/// <summary>
/// Catalog node located by ParentID and ParentRoute. IsVersion and IsEncryption are integer flags.
/// </summary>
public class WorkProjectFileCatalog
{
   public string ID { get; set; } = "";

   public string ParentID { get; set; } = String.Empty;

   public string ParentRoute { get; set; } = String.Empty;

   ///<summary>
   /// 项目代码
   ///</summary>
   public string? ProjectID { get; set; }

   /// <summary>
   /// 目录名称
   /// </summary>
   public string? Name { get; set; }


   /// <summary>
   /// 排序
   /// </summary>
   public int Sort_Order { get; set; }

   /// <summary>
   /// 模板链接
   /// </summary>
   public string? Template_File { get; set; }

   /// <summary>
   /// 模板Id
   /// </summary>
   public string? TemplateId { get; set; }

   public int IsVersion { get; set; }

   /// <summary>
   /// 是否进行加密处理
   /// </summary>
   public int IsEncryption { get; set; }
}
