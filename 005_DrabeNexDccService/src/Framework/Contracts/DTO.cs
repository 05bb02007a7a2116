/*
 * Carries the outcome of an internal operation as a string code, a message and result data. It
 * comes in untyped, single-typed and two-typed forms, plus simpler envelopes with an integer code
 * and an error flag. Factories use "Success" for success and "error" for failure, unless a tuple
 * supplies a number, which becomes the code as text. CheckSuccess ignores letter case, but each
 * form accepts different codes, and this decides how AjaxResult.ByDto maps it.
 */
using System;

namespace DrabeNex.DccService.Framework.Contracts
{
    #region Common
    /// <summary>
    /// 过程方法返回
    /// </summary>
    [Serializable]
    public class AnyDTO : MarshalByRefObject
    {
        /// <summary>
        /// 成功时为Success
        /// </summary>
        public string Code { get; set; } = "";

        /// <summary>
        /// 错误信息
        /// </summary>
        public string Message { get; set; } = string.Empty;

        /// <summary>
        /// ResultData is dynamic, so member access on it is bound at run time, and a wrong member
        /// name fails only then.
        /// </summary>
        public dynamic ResultData { get; set; }

        public AnyDTO()
        {
        }
        /// <summary>
        /// Assigns all three members. message defaults to an empty string, so Message is null only
        /// when null is passed explicitly.
        /// </summary>
        public AnyDTO(string code, dynamic data = null, string message = "")
        {
            Code = code;
            Message = message;
            ResultData = data;
        }

        public static AnyDTO Create()
        {
            return new AnyDTO();
        }

        public static AnyDTO Create(string message)
        {
            return new AnyDTO("Success", null, message);
        }

        public static AnyDTO Create(dynamic data, string message)
        {
            return new AnyDTO("Success", data, message);
        }

        public static AnyDTO Success(string message, dynamic data = null)
        {
            return new AnyDTO("Success", data, message);
        }

        /// <summary>
        /// Item1 is the message and Item2 the code, turned to text: ("done", 200) gives Code "200".
        /// A null tuple throws NullReferenceException.
        /// </summary>
        public static AnyDTO Success(Tuple<string, int> message, dynamic data = null)
        {
            return new AnyDTO(message.Item2.ToString(), data, message.Item1);
        }

        public static AnyDTO Error(string message)
        {
            return new AnyDTO("error", null, message);
        }

        public static AnyDTO Create(string code, dynamic data, string message)
        {
            return new AnyDTO(code, data, message);
        }

        public static AnyDTO Error(Tuple<string, int> message)
        {
            return new AnyDTO(message.Item2.ToString(), null, message.Item1);
        }



        /// <summary>
        /// Passes when Code equals sucCode or "success", ignoring letter case. With the default,
        /// "200", "Success" and "SUCCESS" pass. A "201" from a tuple passes only when "201" is
        /// passed in. A null Code or sucCode throws NullReferenceException from ToLowerInvariant.
        /// </summary>
        public bool CheckSuccess(string sucCode = "200")
        {
            return Code.ToLowerInvariant() == sucCode.ToLowerInvariant() ||
                   Code.ToLowerInvariant() == "Success".ToLowerInvariant();
        }


    }

    /// <summary>
    /// 过程方法返回
    /// </summary>
    /// <typeparam name="T"></typeparam>
    [Serializable]
    public class AnyDTO<T> : MarshalByRefObject where T : class, new()
    {
        /// <summary>
        /// 成功时为Success
        /// </summary>
        public string Code { get; set; } = "";

        /// <summary>
        /// 错误信息
        /// </summary>
        public string Message { get; set; } = string.Empty;

        public T ResultData { get; set; }

        public AnyDTO()
        {
        }
        /// <summary>
        /// T must be a reference type with a parameterless constructor, which lets data default to
        /// null.
        /// </summary>
        public AnyDTO(string code, T data = null, string message = "")
        {
            Code = code;
            Message = message;
            ResultData = data;
        }

        public static AnyDTO<T> Create()
        {
            return new AnyDTO<T>();
        }
        public static AnyDTO<T> Create(string message)
        {
            return new AnyDTO<T>("Success", null, message);
        }

        public static AnyDTO<T> Create(T data, string message)
        {
            return new AnyDTO<T>("Success", data, message);
        }

        public static AnyDTO<T> Success(string message, T data = null)
        {
            return new AnyDTO<T>("Success", data, message);
        }

        /// <summary>
        /// The decimal becomes text with its scale kept, so 200m gives "200" but 200.0m gives
        /// "200.0", which CheckSuccess("200") does not match.
        /// </summary>
        public static AnyDTO<T> Create(decimal code, T data, string message)
        {
            return new AnyDTO<T>(code.ToString(), data, message);
        }

        /// <summary>
        /// Only the given code passes, "Success" by default. Unlike the untyped form, "200" does
        /// not pass unless it is asked for.
        /// </summary>
        public bool CheckSuccess(string sucCode = "Success")
        {
            return Code.ToLowerInvariant() == sucCode.ToLowerInvariant();
        }

        /// <summary>
        /// A null or empty code falls back to "error".
        /// </summary>
        public static AnyDTO<T> Error(string message, string code = "")
        {
            if (string.IsNullOrEmpty(code)) code = "error";
            return new AnyDTO<T>(code, null, message);
        }
    }

    /// <summary>
    /// 过程方法返回
    /// 两个业务数据
    /// </summary>
    /// <typeparam name="T"></typeparam>
    [Serializable]
    public class AnyDTO<T, C> where T : class, new() where C : class, new()
    {
        /// <summary>
        /// 成功时为Success
        /// </summary>
        public string Code { get; set; } = "";

        /// <summary>
        /// 错误信息
        /// </summary>
        public string Message { get; set; } = string.Empty;

        /// <summary>
        /// 业务数据
        /// </summary>
        public T ResultData1 { get; set; }

        /// <summary>
        /// 业务数据2
        /// </summary>
        public C ResultData2 { get; set; }

        public AnyDTO()
        {
        }
        /// <summary>
        /// Both data slots are optional and default to null, so Create(message) gives a success
        /// with no data.
        /// </summary>
        public AnyDTO(string code, T data1 = null, C data2 = null, string message = "")
        {
            Code = code;
            Message = message;
            ResultData1 = data1;
            ResultData2 = data2;
        }

        public static AnyDTO<T, C> Create()
        {
            return new AnyDTO<T, C>();
        }
        public static AnyDTO<T, C> Create(string message)
        {
            return new AnyDTO<T, C>("Success", null, null, message);
        }

        public static AnyDTO<T, C> Create(T data1, C data2, string message)
        {
            return new AnyDTO<T, C>("Success", data1, data2, message);
        }

        public static AnyDTO<T, C> Success(string message, T data1 = null, C data2 = null)
        {
            return new AnyDTO<T, C>("Success", data1, data2, message);
        }

        /// <summary>
        /// Returns the single-data AnyDTO&lt;T&gt;, not a pair, with Item2 as text for Code and
        /// Item1 as Message.
        /// </summary>
        public static AnyDTO<T> Success(Tuple<string, int> message, T data = null)
        {
            return new AnyDTO<T>(message.Item2.ToString(), data, message.Item1);
        }

        public static AnyDTO<T, C> Create(decimal code, T data1, C data2, string message)
        {
            return new AnyDTO<T, C>(code.ToString(), data1, data2, message);
        }

        public bool CheckSuccess(string sucCode = "Success")
        {
            return Code.ToLowerInvariant() == sucCode.ToLowerInvariant();
        }

        public static AnyDTO<T, C> Error(string message, string code = "")
        {
            if (string.IsNullOrEmpty(code)) code = "error";
            return new AnyDTO<T, C>(code, null, null, message);
        }

        /// <summary>
        /// Also returns AnyDTO&lt;T&gt;, with no data and Code taken from code, or else from the
        /// tuple's Item2: ("bad input", 400) gives "400", and a null tuple throws.
        /// </summary>
        public static AnyDTO<T> Error(Tuple<string, int> message, string code = "")
        {
            if (string.IsNullOrEmpty(code)) code = message.Item2.ToString();
            return new AnyDTO<T>(code, null, message.Item1);
        }
    }
    /// <summary>
    /// An envelope with an integer code and an error flag, whose messages are the names of
    /// AnySimpleCode members.
    /// </summary>
    public class AnySimpleDTO
    {
        /// <summary>
        /// 错误信息
        /// </summary>
        public string Message { get; set; } = string.Empty;
        /// <summary>
        /// 是否错误
        /// </summary>
        public bool IsError { get; set; }

        public int Code { get; set; }

        public object Data { get; set; }

        /// <summary>
        /// Code is the literal 200, not taken from the enum. Message is the name of member 请求成功,
        /// obtained through ToString.
        /// </summary>
        public static AnySimpleDTO Success(object data = null)
        {
            return new AnySimpleDTO()
            {
                IsError = false,
                Code = 200,
                Message = AnySimpleCode.请求成功.ToString(),
                Data = data
            };
        }

        /// <summary>
        /// Code is the enum member's integer value and Message its name, with 请求失败 as the default.
        /// A value with no named member gives its number as the Message.
        /// </summary>
        public static AnySimpleDTO Error(AnySimpleCode code = AnySimpleCode.请求失败, object data = null)
        {
            return new AnySimpleDTO()
            {
                IsError = true,
                Code = (int)code,
                Message = code.ToString(),
                Data = data
            };
        }
    }

    /// <summary>
    /// 过程方法返回
    /// </summary>
    public class AnySimpleDTO<T>
    {
        /// <summary>
        /// 错误信息
        /// </summary>
        public string Message { get; set; }  = string.Empty;
        /// <summary>
        /// 是否错误
        /// </summary>
        public bool IsError { get; set; }

        public int Code { get; set; }

        public T Data { get; set; }

        /// <summary>
        /// The same rules as the untyped form apply. Data defaults to default(T), which is null for
        /// reference types and zero for numbers.
        /// </summary>
        public static AnySimpleDTO<T> Success(T data = default)
        {
            return new AnySimpleDTO<T>()
            {
                IsError = false,
                Code = 200,
                Message = AnySimpleCode.请求成功.ToString(),
                Data = data
            };
        }

        public static AnySimpleDTO<T> Error(AnySimpleCode code = AnySimpleCode.请求失败, T data = default)
        {
            return new AnySimpleDTO<T>()
            {
                IsError = true,
                Code = (int)code,
                Message = code.ToString(),
                Data = data
            };
        }
    }
    #endregion

    public class DictParameter
    {
        public string id { get; set; }

        public string name { get; set; }
    }
    /// <summary>
    /// 下载信息实体
    /// </summary>
    public class DownloadInfoModel
    {
        /// <summary>
        /// 上传后完整路径
        /// </summary>
        public string FilePath { get; set; } = string.Empty;
        /// <summary>
        /// 上传后文件名
        /// </summary>
        public string FileName { get; set; } = string.Empty;

    }

    public class DtoValidator
    {
    }
}
