/*
 * Holds the platform-wide settings record: branding, login behaviour, account rules, feature
 * switches, and the nested IOConfig, WechatConfig, EmailInfo, SMSInfo and SysAuthInfo groups. The
 * constructor creates each nested group, so code reading a new instance can use them without null
 * checks. IOConfig adds a computed list view of its comma-separated storage names, and that view
 * is kept out of both JSON and BSON.
 */
using MongoDB.Bson.Serialization.Attributes;
using DrabeNex.DccService.Framework.Connector.DBLite;
using System;
using System.Linq;
using System.Text.Json.Serialization;

namespace DrabeNex.DccService.Framework.Core.DBAccess.Entities;

/// <summary>
/// 系统信息
/// </summary>
[Serializable]
public class Sys_Info : EntityBase
{
    #region Model
    /// <summary>
    /// 系统名称
    /// </summary>
    public string Name { get; set; } = string.Empty;
    /// <summary>
    /// 平台名称
    /// </summary>
    public string Company { get; set; } = string.Empty;

    /// <summary>
    /// 标语
    /// </summary>
    public string Sologan { get; set; } = string.Empty;
    /// <summary>
    /// 送审logo
    /// </summary>
    public string Logo { get; set; } = string.Empty;
    public string Copyright { get; set; } = string.Empty;
    public string Icp { get; set; } = string.Empty;
    public string OfficeTel { get; set; } = string.Empty;
    public string CloseUrl { get; set; } = string.Empty;
    public string LayerType { get; set; } = string.Empty;
    /// <summary>
    /// This Domain is independent of App.Domain, and nothing links the two.
    /// </summary>
    public string Domain { get; set; } = string.Empty;
    /// <summary>
    /// 用户登录后自动打开页面
    /// </summary>
    public string AutoOpenPages { get; set; } = string.Empty;
    public string LoginPage { get; set; } = string.Empty;
    /// <summary>
    /// 多张图片以;隔开
    /// </summary>
    public string LoginBgImgs { get; set; } = string.Empty;
    /// <summary>
    /// 跳转到平台的主页面
    /// </summary>
    public string HomePage { get; set; } = string.Empty;
    /// <summary>
    /// 工单访问路径，如http://备案域名/wap/AgentJob
    /// </summary>
    public string AgentJobUrlPrefix { get; set; } = string.Empty;
    /// <summary>
    /// 图片加速器，完整的请求地址为：
    /// imgCDN+FileProxy+file_path + rs_path
    /// </summary>
    public string ImageCDN { get; set; } = string.Empty;
    /// <summary>
    /// Map access keys for two providers. Both start empty, and nothing here checks them.
    /// </summary>
    public string BaiduMapAK { get; set; } = string.Empty;
    public string TencentMapAK { get; set; } = string.Empty;
    /// <summary>
    /// 业务方案
    /// </summary>
    public string IndustrySolution { get; set; } = string.Empty;
    /// <summary>
    /// 虚拟币名称
    /// </summary>
    public string VirtualCurrencyName { get; set; } = string.Empty;
    /// <summary>
    /// 数据区域的业务称谓
    /// </summary>
    public string DataAreaBusinessName { get; set; } = string.Empty;
    /// <summary>
    /// 系统状态位
    /// </summary>
    public int Status { get;set; }
    /// <summary>
    /// 开放用户注册
    /// </summary>
    public int RegeditAdminUserEnabled { get; set; }
    /// <summary>
    /// Empty by default, and stored as text with no format check here.
    /// </summary>
    public string RegeditAdminUserRoleId { get; set; } = string.Empty;
    /// <summary>
    /// 管理系统账号用户名规则：email,phone,regex,format=@@@_@@@
    /// </summary>
    public string AdminUsernameRule { get; set; } = string.Empty;
    /// <summary>
    /// Companion text for AdminUsernameRule. The two are stored independently, and nothing keeps
    /// them consistent.
    /// </summary>
    public string AdminUsernameRuleTips { get; set; } = string.Empty;
    /// <summary>
    /// 管理系统声称验证码模式顺序：验证码+密码/滑动验证码
    /// </summary>
    public string AdminValidCodeModeSeqencing { get; set; } = string.Empty;
    /// <summary>
    /// 管理系统账号密码过期时间（0为不过期）
    /// </summary>
    public int AdminUserPwdTimeout { get; set; }
    /// <summary>
    /// 是否开启数据权限
    /// </summary>
    public int DataAreaEnabled { get; set; }
    /// <summary>
    /// 工单开启状态
    /// 1开启
    /// 2关闭
    /// </summary>
    public int WorkManagementEnabled { get; set; } = 1;
    /// <summary>
    /// Unlike the other strings, WorkManagementToken has no initializer and starts null.
    /// </summary>
    public string WorkManagementToken { get; set; }
    public IOConfig IO { get;set; }
    public WechatConfig Wechat { get; set; }
    public EmailInfo Email { get; set; }
    public SMSInfo SMS { get; set; }
    public SysAuthInfo SysAuth { get; set; }
    /// <summary>
    /// Property initializers run before this body, so the two name strings replace their empty
    /// defaults. Each nested group is created fresh for each instance, so no two settings objects
    /// share one.
    /// </summary>
    public Sys_Info() {
        VirtualCurrencyName = "积分";
        DataAreaBusinessName = "业务范围";
        Wechat = new WechatConfig();
        SysAuth = new SysAuthInfo();
        SMS = new SMSInfo();
        Email = new EmailInfo();
        IO = new IOConfig();
    }
    #endregion
}

/// <summary>
/// Authorisation settings in which every string starts empty except Domain, which carries a fixed
/// default address.
/// </summary>
public class SysAuthInfo { 
    public string Code { get; set; }=string.Empty;
    public string InviteCode { get; set; }=string.Empty;
    public string Token { get; set; }=string.Empty;
    public string Ver { get; set; }=string.Empty;
    public string Domain { get; set; }= "https://api.sysauth.example";
    public string PrivateKey { get; set; }=string.Empty;
    public string PublicKey { get; set; }=string.Empty;
}


/// <summary>
/// HMBEnabled is an int flag that starts at 0, and the key pair starts empty.
/// </summary>
public class SMSInfo { 
    public int HMBEnabled { get; set; }
    public string KeyId { get; set; }= string.Empty;
    public string KeySecret { get; set; }= string.Empty;
}

/// <summary>
/// Upload storage settings, where BranchStorageName holds names joined by commas.
/// </summary>
public class IOConfig {
    /// <summary>
    /// 输出文件的路径
    /// </summary>
    public string UploadBaseDir { get; set; } = string.Empty;
    public string BranchStorageName { get; set; } = string.Empty;
    /// <summary>
    /// Computed on every read and excluded from System.Text.Json and MongoDB serialization, so it
    /// never reaches the store. Changing the returned list does not change BranchStorageName.
    /// </summary>
    [JsonIgnore]
    [BsonIgnore]
    public System.Collections.Generic.List<string> BranchStorageNameList
    {
        get {
            // A null or empty value yields a new empty list. Otherwise Split keeps blanks and
            // spaces, so "a, b,,c" gives "a", " b", "" and "c".
            if (!string.IsNullOrEmpty(this.BranchStorageName))
            {
                return BranchStorageName.Split(',').ToList();
            }
            return new System.Collections.Generic.List<string>();
        }
    }
}

/// <summary>
/// Account, applet and payment credentials, all empty strings by default. It has no id of its own
/// and is reached only through Sys_Info.Wechat.
/// </summary>
public class WechatConfig
{
    /// <summary>
    /// 微信公众平台，应用ID
    /// </summary>
    public string WxAppId { get; set; } = string.Empty;
    /// <summary>
    /// 微信公众平台，应用秘钥
    /// </summary>
    public string WxAppSecret { get; set; } = string.Empty;
    /// <summary>
    /// 微信小程序，应用ID
    /// </summary>
    public string WXAppletAppID { get; set; } = string.Empty;
    /// <summary>
    /// 微信小程序，应用秘钥
    /// </summary>
    public string WXAppletAppSecret { get; set; } = string.Empty;
    /// <summary>
    /// 微信支付，商户ID
    /// </summary>
    public string WxPayMchid { get; set; } = string.Empty;
    /// <summary>
    /// 微信支付，支付KEY
    /// 路径：微信开发平台->账户中心->API安全->设置
    /// </summary>
    public string WxPayKey { get; set; } = string.Empty;
    /// <summary>
    /// 微信支付，证书路径
    /// </summary>
    public string WxPayCert { get; set; } = string.Empty;
    /// <summary>
    /// 微信支付，证书密码
    /// </summary>
    public string WxPayCertKey { get; set; } = string.Empty;
    /// <summary>
    /// 微信支付，通知路径
    /// </summary>
    public string WxPayNotifyUrl { get; set; } = string.Empty;
}

/// <summary>
/// 邮件配置
/// </summary>
public class EmailInfo
{
    /// <summary>
    /// 邮件服务器地址
    /// </summary>
    public string Server { get; set; } = string.Empty;
    /// <summary>
    /// 邮箱账号
    /// </summary>
    public string Account { get; set; } = string.Empty;
    /// <summary>
    /// 邮箱密码
    /// </summary>
    public string Password { get; set; } = string.Empty;
    /// <summary>
    /// 邮箱端口，SSL/TLS协议下的端口号
    /// </summary>
    public int Port { get; set; }
}
