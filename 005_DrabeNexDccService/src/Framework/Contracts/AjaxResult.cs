/*
 * Builds the response envelope the API returns: an error flag, a numeric code, a message, a
 * payload and a response type. Static factories set matching pairs, success with 200 and error
 * with 500 by default. ByDto turns an AnyDTO outcome into an envelope. AjaxResult<T> re-declares
 * every member so the payload is typed, and its own factories fill those overrides.
 */
using System;
using System.Runtime.Serialization;

namespace DrabeNex.DccService.Framework.Contracts
{
    /// <summary>
    /// Because of DataContract, a DataContractSerializer writes only the members marked DataMember,
    /// so IsError is written and the private iserror field is not.
    /// </summary>
    [DataContract]
    public class AjaxResult
    {
        /// <summary>
        /// 是否错误
        /// </summary>
        bool iserror;
        /// <summary>
        /// 是否出现异常/错误
        /// </summary>
        /// <value><c>true</c> if this instance is error; otherwise, <c>false</c>.</value>
        [DataMember]
        public virtual bool IsError
        {
            // The base factories assign iserror directly. In AjaxResult<T> this property is
            // overridden by an auto-property, so iserror goes unused there.
            get { return this.iserror; }
            set { this.iserror = value; }
        }


        /// <summary>
        /// 状态码: error,201,200
        /// </summary>
        /// <value>The state.</value>
        [DataMember]
        public virtual int Code { get; set; }
        /// <summary>
        /// 服务器的错误消息
        /// </summary>
        /// <value>The message.</value>
        [DataMember]
        public virtual string Message { get; set; }
        /// <summary>
        /// 回传数据，如果回传数据是一个对象或集合，直接在该属性上返回，客户端会解析以下JSON
        /// </summary>
        /// <value>The result.</value>
        [DataMember]
        public virtual object Data { get; set; }
        /// <summary>
        /// ContentType.
        /// Code.
        /// </summary>
        /// <value>The type of the reponse.</value>
        [DataMember]
        public virtual string ReponseType { get; set; }

        /// <summary>
        /// Code defaults to 200 and IsError to false, so a bare instance reads as a success;
        /// ReponseType stays null in the base class.
        /// </summary>
        public AjaxResult()
        {
            Code = 200;
        }
        public static AjaxResult Error()
        {
            return new AjaxResult()
            {
                iserror = true,
                Code = 500
            };
        }
        /// <summary>
        /// Error("not found", 404) gives IsError true and Code 404; leaving out the code gives 500.
        /// </summary>
        public static AjaxResult Error(string message, int code = 500)
        {
            return new AjaxResult()
            {
                iserror = true,
                Message = message,
                Code = code
            };
        }
        public static AjaxResult Success()
        {
            return new AjaxResult()
            {
                iserror = false,
                Code = 200
            };
        }
        public static AjaxResult Success(string message)
        {
            return new AjaxResult()
            {
                iserror = false,
                Message = message,
                Code = 200
            };
        }
        /// <summary>
        /// This overload is chosen only when the argument's static type is not string, so passing a
        /// string literal sets Message, not Data.
        /// </summary>
        public static AjaxResult Success(object data)
        {
            return new AjaxResult()
            {
                iserror = false,
                Code = 200,
                Data = data
            };
        }
        public static AjaxResult Success(object data, string message)
        {
            return new AjaxResult()
            {
                iserror = false,
                Data = data,
                Code = 200,
                Message = message
            };
        }

        /// <summary>
        /// Maps an AnyDTO through CheckSuccess with its default "200". A Code of "200" or
        /// "Success", in any letter case, gives a 200 success carrying ResultData and Message. Any
        /// other code, such as "error" or "404", gives an error with Message and code 500, so the
        /// DTO's own code is not carried over.
        /// </summary>
        public static AjaxResult ByDto(AnyDTO dto)
        {
            return dto.CheckSuccess()
                ? AjaxResult.Success(dto.ResultData, dto.Message)
                : AjaxResult.Error(dto.Message);
        }
        /// <summary>
        /// The generic DTO's CheckSuccess accepts only "Success", so a Code of "200" here becomes
        /// an error with code 500.
        /// </summary>
        public static AjaxResult ByDto<T>(AnyDTO<T> dto) where T : class, new()
        {
            return dto.CheckSuccess()
                ? AjaxResult.Success(dto.ResultData, dto.Message)
                : AjaxResult.Error(dto.Message);
        }
    }

    /// <summary>
    /// Data hides the base Data with type T. Code holding the object as AjaxResult reads the base
    /// Data, which these factories leave null.
    /// </summary>
    [DataContract]
    public class AjaxResult<T> : AjaxResult
    {
        /// <summary>
        /// 是否出现异常/错误
        /// </summary>
        /// <value><c>true</c> if this instance is error; otherwise, <c>false</c>.</value>
        [DataMember]
        public override bool IsError { get; set; }

        /// <summary>
        /// 状态码: error,201,200
        /// </summary>
        /// <value>The state.</value>
        [DataMember]
        public override int Code { get; set; }

        /// <summary>
        /// 服务器的错误消息
        /// </summary>
        /// <value>The message.</value>
        [DataMember]
        public override string Message { get; set; }

        /// <summary>
        /// 回传数据，如果回传数据是一个对象或集合，直接在该属性上返回，客户端会解析以下JSON
        /// </summary>
        /// <value>The result.</value>
        [DataMember]
        public new T Data { get; set; }
        /// <summary>
        /// ContentType.
        /// Code.
        /// </summary>
        /// <value>The type of the reponse.</value>
        [DataMember]
        public override string ReponseType { get; set; }

        /// <summary>
        /// The base constructor runs first and already sets Code to 200 through the overridden
        /// property; this constructor sets it again and adds ReponseType "json".
        /// </summary>
        public AjaxResult()
        {
            Code = 200;
            ReponseType = "json";
        }

        /// <summary>
        /// With no tuple, the error gets Code 0 and a null message. With a tuple, Item1 becomes
        /// Message and Item2 the code, so ("denied", 403) gives Code 403.
        /// </summary>
        public static AjaxResult<T> Error(Tuple<string, int> msg = null)
        {
            return new AjaxResult<T>()
            {
                IsError = true,
                Message = msg?.Item1,
                Code = msg == null ? 0 : msg.Item2
            };
        }
        public static AjaxResult<T> Error(string message, int code = 500)
        {
            return new AjaxResult<T>()
            {
                IsError = true,
                Message = message,
                Code = code
            };
        }

        /// <summary>
        /// With no tuple, Code is 200. A tuple's Item2 replaces it, so ("created", 201) gives a
        /// success with Code 201.
        /// </summary>
        public static AjaxResult<T> Success(Tuple<string, int> msg = null)
        {
            return new AjaxResult<T>()
            {
                IsError = false,
                Message = msg?.Item1,
                Code = msg == null ? 200 : msg.Item2
            };
        }
        public static AjaxResult<T> Success(string message)
        {
            return new AjaxResult<T>()
            {
                Code = 200,
                IsError = false,
                Message = message
            };
        }
        public static AjaxResult<T> Success(T data, Tuple<string, int> msg = null)
        {
            return new AjaxResult<T>()
            {
                IsError = false,
                Message = msg?.Item1,
                Data = data,
                Code = msg == null ? 200 : msg.Item2
            };
        }
        public static AjaxResult<T> Success(T data, string message)
        {
            return new AjaxResult<T>()
            {
                IsError = false,
                Data = data,
                Code = 200,
                Message = message
            };
        }
    }
}
