/*
 * Result codes used in responses. The first six reuse HTTP status numbers: 200, 400, 401, 403, 404
 * and 500. The 1000 series covers QR-code binding and unbinding, the 2000 series covers QR-code
 * login, and 3000 marks a failed file notice. Member names are Chinese identifiers, which C#
 * allows, so code refers to them as, for example, AnySimpleCode.请求成功.
 */
namespace DrabeNex.DccService.Framework.Contracts
{
    /// <summary>
    /// Values are explicit and sparse. Within a series they run in sequence, for example 2000 fetch
    /// failed, 2001 expired, 2002 waiting. Casting an int such as 1009 to this enum succeeds but
    /// matches no member, so Enum.IsDefined is the way to tell a known code from an unknown one.
    /// </summary>
    public enum AnySimpleCode
    {       
        /// <summary>
        /// 请求成功
        /// </summary>
        请求成功 = 200,
        /// <summary>
        /// 请求不合法
        /// </summary>
        请求失败 = 400,
        /// <summary>
        /// 认证无效
        /// </summary>
        认证失败 = 401,
        /// <summary>
        /// 授权无效
        /// </summary>
        授权失败 = 403,
        /// <summary>
        /// 未找到指定资源
        /// </summary>
        未找到指定资源 = 404,
        /// <summary>
        /// 服务器未知异常
        /// </summary>
        服务器未知异常 = 500,
        /// <summary>
        /// 获取绑定二维码失败
        /// </summary>
        绑定二维码获取失败 = 1000,
        /// <summary>
        /// 绑定二维码已失效
        /// </summary>
        绑定二维码已失效 = 1001,
        /// <summary>
        /// 检测用户授权绑定等待
        /// </summary>
        检测用户授权绑定等待 = 1002,
        /// <summary>
        /// 检测用户授权绑定异常
        /// </summary>
        检测用户授权绑定异常 = 1003,
        /// <summary>
        /// 用户授权绑定参数错误
        /// </summary>
        用户授权绑定参数错误 = 1004,
        /// <summary>
        /// 用户授权绑定重复操作
        /// </summary>
        用户授权绑定重复操作 = 1005,
        /// <summary>
        /// 用户授权绑定异常
        /// </summary>
        用户授权绑定异常 = 1006,
        /// <summary>
        /// 用户授权解绑参数错误
        /// </summary>
        用户授权解绑参数错误 = 1007,
        /// <summary>
        /// 用户授权解绑异常
        /// </summary>
        用户授权解绑异常 = 1008,
        /// <summary>
        /// 获取登录二维码失败
        /// </summary>
        登录二维码获取失败 = 2000,
        /// <summary>
        /// 登录二维码已失效
        /// </summary>
        登录二维码已失效 = 2001,
        /// <summary>
        /// 检测用户授权登录等待
        /// </summary>
        检测用户授权登录等待 = 2002,
        /// <summary>
        /// 检测用户授权登录异常
        /// </summary>
        检测用户授权登录异常 = 2003,
        /// <summary>
        /// 用户授权登录参数错误
        /// </summary>
        用户授权登录参数错误 = 2004,
        /// <summary>
        /// 用户授权登录异常
        /// </summary>
        用户授权登录异常 = 2005,
        /// <summary>
        /// 文件通知发送失败
        /// </summary>
        文件通知发送失败=3000,
    }
}
