namespace DrabeNex.DccShare;


/// <summary>
/// 返回消息
/// </summary>
[Serializable]
public class AnyDTO : MarshalByRefObject
{
    /// <summary>
    /// 返回代码
    /// </summary>
    public string Code { get; set; } = string.Empty;

    /// <summary>
    /// 返回消息
    /// </summary>
    public string Message { get; set; } = string.Empty;

    /// <summary>
    /// 返回消息的数据
    /// </summary>
    public object ResultData { get; set; }

    public AnyDTO()
    {

    }


    /// <summary>
    /// Code is a string here, so success may be "Success" or a number text such as "200".
    /// </summary>
    public AnyDTO(string code, object data = null, string message = "")
    {
        Code = code;
        Message = message;
        ResultData = data;
    }

    /// <summary>
    /// 创建一个空返回体
    /// </summary>
    /// <returns></returns>
    public static AnyDTO Create()
    {
        return new AnyDTO();
    }

    /// <summary>
    /// 创建一个空消息返回体
    /// </summary>
    /// <param name="message"></param>
    /// <returns></returns>
    public static AnyDTO Create(string message)
    {
        // The non-generic factories use the word "Success" as the code, which CheckSuccess
        // accepts.
        return new AnyDTO("Success", null, message);
    }


    /// <summary>
    /// 创建一个指定类型的数据返回体
    /// </summary>
    /// <param name="data"></param>
    /// <param name="message"></param>
    /// <returns></returns>
    public static AnyDTO Create(object data, string message)
    {
        return new AnyDTO("Success", data, message);
    }

    /// <summary>
    /// 成功情况下的返回体
    /// </summary>
    /// <param name="message"></param>
    /// <returns></returns>
    public static AnyDTO Success(string message, object data = null)
    {
        return new AnyDTO("Success", data, message);
    }
    /// <summary>
    /// 成功情况下的返回体
    /// </summary>
    /// <param name="message"></param>
    /// <returns></returns>
    public static AnyDTO Success(Tuple<string, int> message, object data = null)
    {
        // The tuple's number becomes the code text, e.g. ("ok", 200) gives Code "200".
        return new AnyDTO(message.Item2.ToString(), data, message.Item1);
    }

    /// <summary>
    /// 失败情况下的返回体
    /// </summary>
    /// <param name="message"></param>
    /// <returns></returns>
    public static AnyDTO Error(string message)
    {
        // Error replies use the code "error", which CheckSuccess never treats as success.
        return new AnyDTO("error", null, message);
    }

    /// <summary>
    /// 创建一个明确返回体
    /// </summary>
    /// <param name="code"></param>
    /// <param name="data"></param>
    /// <param name="message"></param>
    /// <returns></returns>
    public static AnyDTO Create(string code, object data, string message)
    {
        return new AnyDTO(code, data, message);
    }

    /// <summary>
    /// 失败情况下的返回体
    /// </summary>
    /// <param name="message"></param>
    /// <returns></returns>
    public static AnyDTO Error(Tuple<string, int> message)
    {
        // The number from the tuple becomes the code, so a tuple like ("bad", 200) would pass
        // CheckSuccess.
        return new AnyDTO(message.Item2.ToString(), null, message.Item1);
    }

    /// <summary>
    /// 判断返回是否成功
    /// </summary>
    /// <param name="sucCode"></param>
    /// <returns></returns>
    public bool CheckSuccess(string sucCode = "200") => Code.ToLowerInvariant() == sucCode.ToLowerInvariant() || Code.ToLowerInvariant() == "Success".ToLowerInvariant();
}

/// <summary>
/// 返回消息
/// </summary>
/// <typeparam name="T"></typeparam>
[Serializable]
public class AnyDTO<T> : MarshalByRefObject where T : class, new()
{
    /// <summary>
    /// 返回代码
    /// </summary>
    public string Code { get; set; } = string.Empty;

    /// <summary>
    /// 返回消息
    /// </summary>
    public string Message { get; set; } = string.Empty ;

    /// <summary>
    /// 返回消息的数据
    /// </summary>
    public T ResultData { get; set; }

    public AnyDTO()
    {

    }

    /// <summary>
    /// T must be a class, so the default data here is null.
    /// </summary>
    public AnyDTO(string code, T data = default, string message = "")
    {
        Code = code;
        Message = message;
        ResultData = data;
    }

    /// <summary>
    /// 创建一个空返回体
    /// </summary>
    /// <returns></returns>
    public static AnyDTO<T> Create()
    {
        return new AnyDTO<T>();
    }

    /// <summary>
    /// 创建一个空返回体
    /// </summary>
    /// <param name="message"></param>
    /// <returns></returns>
    public static AnyDTO<T> Create(string message)
    {
        return new AnyDTO<T>("Success", null, message);
    }

    /// <summary>
    /// 创建一个指定类型的数据返回体
    /// </summary>
    /// <param name="data"></param>
    /// <param name="message"></param>
    /// <returns></returns>
    public static AnyDTO<T> Create(T data, string message)
    {
        return new AnyDTO<T>("Success", data, message);
    }

    /// <summary>
    /// 成功情况下的返回体
    /// </summary>
    /// <param name="message"></param>
    /// <returns></returns>
    public static AnyDTO<T> Success(string message, T data = null)
    {
        return new AnyDTO<T>("Success", data, message);
    }

    /// <summary>
    /// 创建一个明确返回体
    /// </summary>
    /// <param name="data"></param>
    /// <param name="message"></param>
    /// <returns></returns>
    public static AnyDTO<T> Create(decimal code, T data, string message)
    {
        // decimal ToString uses the current culture; a whole number such as 200 gives "200".
        return new AnyDTO<T>(code.ToString(), data, message);
    }

    /// <summary>
    /// 判断返回是否成功
    /// </summary>
    /// <param name="sucCode"></param>
    /// <returns></returns>
    public bool CheckSuccess(string sucCode = "Success") => Code.ToLowerInvariant() == sucCode.ToLowerInvariant();

    /// <summary>
    /// 创建一个空返回体
    /// </summary>
    /// <param name="message"></param>
    /// <returns></returns>
    public static AnyDTO<T> Error(string message, string code = "")
    {
        // An empty or null code falls back to "error", so the reply never has an empty code.
        if (string.IsNullOrEmpty(code))
        {
            code = "error";
        }
        return new AnyDTO<T>(code, null, message);
    }
}

/// <summary>
/// 返回消息
/// </summary>
/// <typeparam name="T"></typeparam>
[Serializable]
public class AnyDTO<T, C> where T : class, new() where C : class, new()
{
    /// <summary>
    /// 返回代码
    /// </summary>
    public string Code { get; set; } = "";

    /// <summary>
    /// 返回消息
    /// </summary>
    public string Message { get; set; } = "";

    /// <summary>
    /// 返回消息的数据
    /// </summary>
    public T ResultData1 { get; set; }

    /// <summary>
    /// 返回消息的数据
    /// </summary>
    public C ResultData2 { get; set; }

    public AnyDTO()
    {

    }

    /// <summary>
    /// Both payloads default to null; either may be left unset.
    /// </summary>
    public AnyDTO(string code, T data1 = null, C data2 = null, string message = "")
    {

        Code = code;
        Message = message;
        ResultData1 = data1;
        ResultData2 = data2;
    }

    /// <summary>
    /// 创建一个空返回体
    /// </summary>
    /// <returns></returns>
    public static AnyDTO<T, C> Create()
    {
        return new AnyDTO<T, C>();
    }

    /// <summary>
    /// 创建一个空返回体
    /// </summary>
    /// <param name="message"></param>
    /// <returns></returns>
    public static AnyDTO<T, C> Create(string message)
    {
        return new AnyDTO<T, C>("Success", null, null, message);
    }

    /// <summary>
    /// 创建一个指定类型的数据返回体
    /// </summary>
    /// <param name="data1"></param>
    /// <param name="data2"></param>
    /// <param name="message"></param>
    /// <returns></returns>
    public static AnyDTO<T, C> Create(T data1, C data2, string message)
    {
        return new AnyDTO<T, C>("Success", data1, data2, message);
    }

    /// <summary>
    /// 成功情况下的返回体
    /// </summary>
    /// <param name="message"></param>
    /// <returns></returns>
    public static AnyDTO<T, C> Success(string message, T data1 = null, C data2 = null)
    {
        return new AnyDTO<T, C>("Success", data1, data2, message);
    }

    /// <summary>
    /// 成功情况下的返回体
    /// </summary>
    /// <param name="message"></param>
    /// <returns></returns>
    public static AnyDTO<T> Success(Tuple<string, int> message, T data = null)
    {
        // Returns the single-payload AnyDTO<T>, not AnyDTO<T, C>, so there is no second payload.
        return new AnyDTO<T>(message.Item2.ToString(), data, message.Item1);
    }


    /// <summary>
    /// 创建一个明确返回体
    /// </summary>
    /// <param name="data1"></param>
    /// <param name="data2"></param>
    /// <param name="message"></param>
    /// <returns></returns>
    public static AnyDTO<T, C> Create(decimal code, T data1, C data2, string message)
    {
        return new AnyDTO<T, C>(code.ToString(), data1, data2, message);
    }

    /// <summary>
    /// 判断返回是否成功
    /// </summary>
    /// <param name="sucCode"></param>
    /// <returns></returns>
    public bool CheckSuccess(string sucCode = "Success") => Code.ToLowerInvariant() == sucCode.ToLowerInvariant();

    /// <summary>
    /// 创建一个空返回体
    /// </summary>
    /// <param name="message"></param>
    /// <returns></returns>
    public static AnyDTO<T, C> Error(string message, string code = "")
    {
        if (string.IsNullOrEmpty(code))
        {
            code = "error";
        }
        return new AnyDTO<T, C>(code, null, null, message);
    }
    /// <summary>
    /// 创建一个空返回体
    /// </summary>
    /// <param name="message"></param>
    /// <returns></returns>
    public static AnyDTO<T> Error(Tuple<string, int> message, string code = "")
    {
        // An empty or null code falls back to the tuple's number.
        if (string.IsNullOrEmpty(code))
        {
            code = message.Item2.ToString();
        }
        return new AnyDTO<T>(code, null, message.Item1);
    }
}
