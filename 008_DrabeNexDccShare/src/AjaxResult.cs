/*
 * Builds response envelopes in two forms: one with an untyped dynamic Data and a generic one with
 * typed Data. The static factories set IsError and Code as a pair: errors default to 500 and
 * successes to 200, unless the caller passes a code. Every property carries DataMember, so all of
 * them are serialized. Both constructors set Code to 200, so a bare new instance reads as a
 * success.
 */
using System.Runtime.Serialization;

namespace DrabeNex.DccShare;

/// <summary>
/// 返回用语结果
/// </summary>
[DataContract]
public class AjaxResult
{
    /// <summary>
    /// IsError reads and writes this field; the factories below set the field directly, which has
    /// the same effect.
    /// </summary>
    private bool iserror = false;

    /// <summary>
    /// 是否错误
    /// </summary>
    [DataMember]
    public bool IsError { get => iserror; set => iserror = value; }
    /// <summary>
    /// 返回消息文本
    /// </summary>
    [DataMember]
    public string Message { get; set; } = string.Empty;
    /// <summary>
    /// 状态码
    /// </summary>
    [DataMember]
    public int Code { get; set; }

    /// <summary>
    /// 返回内容
    /// </summary>
    [DataMember]
    public dynamic Data { get; set; }
    /// <summary>
    /// 返回方式
    /// </summary>
    [DataMember]
    public string ReponseType { get; set; } = string.Empty;

    public AjaxResult()
    {
        // The default is 200, so new AjaxResult() with nothing else set reports success;
        // ReponseType stays empty here, while the generic constructor sets it to "json".
        Code = 200;
    }

    public static AjaxResult Error()
    {
        return new AjaxResult() { iserror = true, Code = 500 };
    }

    /// <summary>
    /// The code argument replaces 500, for example Error("not found", 404) gives IsError true and
    /// Code 404.
    /// </summary>
    public static AjaxResult Error(string message, int code = 500)
    {
        return new AjaxResult() { iserror = true, Message = message, Code = code };
    }

    public static AjaxResult Success()
    {
        return new AjaxResult() { iserror = false, Code = 200 };
    }
    public static AjaxResult Success(string message)
    {
        return new AjaxResult() { iserror = false, Message = message, Code = 200 };
    }
    /// <summary>
    /// A string argument binds to Success(string) instead of this overload, so Success("x") puts
    /// "x" in Message, not in Data.
    /// </summary>
    public static AjaxResult Success(object data)
    {
        return new AjaxResult() { iserror = false, Code = 200, Data = data };
    }
    public static AjaxResult Success(object data, string message)
    {
        return new AjaxResult() { iserror = false, Data = data, Code = 200, Message = message };
    }

}

/// <summary>
/// 返回用语结果
/// </summary>
[DataContract]
public class AjaxResult<T>
{
    /// <summary>
    /// 是否错误
    /// </summary>
    [DataMember]
    public bool IsError { get; set; }
    /// <summary>
    /// 返回消息文本
    /// </summary>
    [DataMember]
    public string Message { get; set; } = "";
    /// <summary>
    /// 状态码
    /// </summary>
    [DataMember]
    public int Code { get; set; }

    /// <summary>
    /// 返回内容
    /// </summary>
    [DataMember]
    public T Data { get; set; }
    /// <summary>
    /// 返回方式
    /// </summary>
    [DataMember]
    public string ReponseType { get; set; } = "";

    public AjaxResult()
    {
        Code = 200;
        // Data is set to default(T), so for reference types it starts as null until a factory
        // fills it.
        ReponseType = "json";
        Data = default!;
    }
    /// <summary>
    /// Item1 becomes Message and Item2 becomes Code. A null tuple gives Code 0, not the 500 that
    /// Error(string) uses.
    /// </summary>
    public static AjaxResult<T> Error(Tuple<string, int>? msg = null)
    {
        return new AjaxResult<T>() { IsError = true, Message = msg?.Item1 ?? "", Code = msg?.Item2 ?? 0 };
    }
    public static AjaxResult<T> Error(string message, int code = 500)
    {
        return new AjaxResult<T>() { IsError = true, Message = message, Code = code };
    }
    /// <summary>
    /// For example, Success(Tuple.Create("ok", 201)) gives Message "ok" and Code 201, while a null
    /// tuple gives an empty message and Code 200.
    /// </summary>
    public static AjaxResult<T> Success(Tuple<string, int>? msg = null)
    {
        return new AjaxResult<T>() { IsError = false, Message = msg?.Item1 ?? "", Code = msg?.Item2 ?? 200 };
    }
    public static AjaxResult<T> Success(string message)
    {
        return new AjaxResult<T>() { Code = 200, IsError = false, Message = message };
    }
    public static AjaxResult<T> Success(T data, Tuple<string, int>? msg = null)
    {
        return new AjaxResult<T>() { IsError = false, Message = msg?.Item1 ?? "", Data = data, Code = msg?.Item2 ?? 200 };
    }
    public static AjaxResult<T> Success(T data, string message)
    {
        return new AjaxResult<T>() { IsError = false, Data = data, Code = 200, Message = message };
    }

}
