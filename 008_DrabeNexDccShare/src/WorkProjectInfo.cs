namespace DrabeNex.DccShare;

/// <summary>
/// Project record. Status defaults to 1 (in progress), and ProjectRoot defaults to "".
/// </summary>
public class WorkProjectInfo
{
   public string ID { get; set; } = "";

   /// <summary>
   /// 文档目录Id
   /// </summary>
   public string FileCategoryId { get; set; } = string.Empty;

   /// <summary>
   /// 项目模板Id
   /// </summary>
   public string? TemplateId { get; set; } = default;

   public string WorkProjectType { get; set; } = string.Empty;

   public string WorkProjectGroup { get; set; } = string.Empty;

   public int? Year { get; set; }

   /// <summary>
   /// 项目代码
   /// </summary>
   public string? Code { get; set; } = default;

   /// <summary>
   /// 项目名称
   /// </summary>
   public string? Name { get; set; } = default;

   public int Sort { get; set; } = default;

   public bool IsCheck { get; set; } = default;

   public bool IsAudit { get; set; } = default;

   /// <summary>
   /// 项目状态
   /// 1. 正在执行
   /// 2. 完成
   /// 3. 归档
   /// </summary>
   public int Status { get; set; } = 1;

   /// <summary>
   /// 备注
   /// </summary>
   public string? Remark { get; set; } = default;

   /// <summary>
   /// 项目根目录
   /// </summary>
   public string ProjectRoot { get; set; } = string.Empty;

}
