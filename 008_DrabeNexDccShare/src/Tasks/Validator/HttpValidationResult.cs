using System.Net;


namespace DrabeNex.DccCore.Utility;

/// <summary>
/// HTTP验证结果
/// </summary>
public class HttpValidationResult
{
    /// <summary>
    /// 资源是否有效
    /// </summary>
    public bool IsValid { get; set; }

    /// <summary>
    /// 是否可下载
    /// </summary>
    public bool IsDownloadable { get; set; }

    /// <summary>
    /// 是否为附件下载
    /// </summary>
    public bool IsAttachment { get; set; }

    /// <summary>
    /// 是否支持断点续传
    /// </summary>
    public bool SupportsResume { get; set; }

    /// <summary>
    /// 内容类型
    /// </summary>
    public string? ContentType { get; set; }

    /// <summary>
    /// 文件名（如果有）
    /// </summary>
    public string? FileName { get; set; }

    /// <summary>
    /// 内容长度
    /// </summary>
    public long? ContentLength { get; set; }

    /// <summary>
    /// HTTP状态码
    /// </summary>
    public HttpStatusCode? HttpStatusCode { get; set; }

    /// <summary>
    /// 验证错误信息
    /// </summary>
    public List<string> Errors { get; set; } = [];

    /// <summary>
    /// 验证警告信息
    /// </summary>
    public List<string> Warnings { get; set; } = [];

    /// <summary>
    /// 额外信息
    /// </summary>
    public List<string> Info { get; set; } = [];
}
