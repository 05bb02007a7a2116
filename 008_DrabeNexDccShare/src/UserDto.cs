using System;

namespace DrabeNex.DccShare;
/// <summary>
/// User record as exchanged with the server; every string defaults to "" rather than null.
/// </summary>
public class UserDto
{
   /// <summary>
   /// 唯一键
   /// </summary>
   public string ID { get; set; } = "";

   /// <summary>
   /// 登录账号
   /// </summary>
   public string LoginName { get; set; } = "";

   /// <summary>
   /// 登录密码
   /// </summary>
   public string Password { get; set; } = "";

   /// <summary>
   /// 显示姓名
   /// </summary>
   public string DisplayName { get; set; } = "";

   /// <summary>
   /// 排序号
   /// </summary>
   public int? UserOrder { get; set; }

   /// <summary>
   /// 手机号码
   /// </summary>
   public string HandleTel { get; set; } = "";

   /// <summary>
   /// 职工编号
   /// </summary>
   public string JobNumber { get; set; } = "";

   /// <summary>
   /// 头像
   /// </summary>
   public string Avatar { get; set; } = "";

   /// <summary>
   /// 性别
   /// </summary>
   public string Sex { get; set; } = "";

   /// <summary>
   /// 电子邮箱
   /// </summary>
   public string Email { get; set; } = "";

   /// <summary>
   /// 最后登陆时间
   /// </summary>
   public DateTime? LastLoginTime { get; set; }

   /// <summary>
   /// 状态:0禁用，1启用
   /// </summary>
   public int Status { get; set; }

   /// <summary>
   /// 登录类型
   /// </summary>
   public int LoginType { get; set; } = 0;

   /// <summary>
   /// 最后修改密码时间
   /// </summary>
   public DateTime? LastUpdatePWDTime { get; set; }
}
