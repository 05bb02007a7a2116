/*
 * Holds the state every console page view shares: the apps and menus the signed-in user may open,
 * that user's roles, session, navigation and data areas, and the page title, keyword and
 * description text. Controllers fill these properties before rendering. Derived page models
 * override the three virtual text getters. Regex and string helpers check input formats, hide
 * third-party login names and test the current roles for data-area rights.
 */
using DrabeNex.DccService.Framework;
using DrabeNex.DccService.Framework.Contracts;
using DrabeNex.DccService.Framework.Core.DBAccess.Entities;
using DrabeNex.DccService.Models.Home;
using DrabeNex.DccService.Models.Terminal;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace DrabeNex.DccService.Models
{
    [Serializable]
    public class BaseModel
    {
        public List<AppGroupNavModel> AppGroupNav { get; set; } = new List<AppGroupNavModel>();

        /// <summary>
        /// Only these five lists are created here so views can loop over them without null checks;
        /// CurrentApp, AppGroupList, FrequentMenus and the other references stay null until a
        /// controller assigns them.
        /// </summary>
        public BaseModel()
        {
            Menus = new List<Sys_Menu>();
            CurrentUserRoles = new List<Sys_Role>();
            CurrentAppMenus = new List<App_Menu>();
            AppList = new List<App>();
            DataAreaList = new List<LogicalDataArea>();
        }


        #region properties
        /// <summary>
        /// APP列表
        /// </summary>
        public List<App> AppList { get; set; }

        /// <summary>
        /// 当前打开的应用
        /// </summary>
        public App? CurrentApp { get; set; }

        /// <summary>
        /// 用户可打开APP的授权菜单
        /// </summary>
        public List<App_Menu>? CurrentAppMenus { get; set; }

        /// <summary>
        /// APP所在的组名
        /// </summary>
        public List<AppGroup>? AppGroupList { get; set; }
        /// <summary>
        /// 当前登录用户拥有角色
        /// </summary>
        public List<Sys_Role> CurrentUserRoles { get; set; }

        /// <summary>
        /// 返回URL地址
        /// </summary>
        public string? BackUrl { get; set; }

        /// <summary>
        /// 当前URL地址
        /// </summary>
        public string? CurrentUrl { get; set; }

        /// <summary>
        /// 当前导航菜单(上级-》当前)
        /// </summary>
        public Tuple<string, string>? CurrentNavigation { get; set; }

        /// <summary>
        /// 在线用户Redis
        /// </summary>
        public Session? CurOnline { get; set; }

        /// <summary>
        /// 当前用户信息
        /// </summary>
        public Sys_User CurUser { get; set; }
        /// <summary>
        /// Nothing is stored: each read calls the virtual getter, so a derived model's override
        /// takes effect, while the base versions return an empty string.
        /// </summary>
        public string WebKeyword => GetWebKeyword();


        /// <summary>
        /// 浏览器标题文本
        /// </summary>
        public string WebTitle => GetWebTitle();

        /// <summary>
        /// 网站描述文本
        /// </summary>
        public string WebDescription => GetWebDescription();

        /// <summary>
        /// Web导入菜单用
        /// </summary>
        public List<Sys_Menu> Menus { get; set; }

        /// <summary>
        /// 逻辑数据区域
        /// </summary>
        public List<LogicalDataArea> DataAreaList { get; set; } 

        /// <summary>
        /// 当前活跃的数据区域
        /// </summary>
        public LogicalDataArea CurrentDataArea { get; set; }

        /// <summary>
        /// 用户常用菜单
        /// </summary>
        public List<Sys_UserFrequentMenu> FrequentMenus { get; set; }
        #endregion

        #region abstract methods
        /// <summary>
        /// 获取Web Title， 注：尽量不要返回空值 Empty, NULL
        /// </summary>
        /// <returns>返回浏览器标题文本</returns>
        public virtual string GetWebTitle()
        {
            // Derived page models override this to supply their own browser title.
            return string.Empty;
        }

        /// <summary>
        /// 获取Web关键字， 注：尽量不要返回空值 Empty, NULL
        /// </summary>
        /// <returns>返回Web关键字</returns>
        public virtual string GetWebKeyword()
        {
            // Derived page models override this to supply their own keyword text.
            return string.Empty;
        }


        /// <summary>
        /// 获取Web描述， 注：尽量不要返回空值 Empty, NULL
        /// </summary>
        /// <returns>返回Web描述</returns>
        public virtual string GetWebDescription()
        {
            // Derived page models override this to supply their own description text.
            return string.Empty;
        }
        #endregion

        #region methods

        /// <summary>
        /// 是否邮箱
        /// </summary>
        /// <param name="source">源字符串</param>
        /// <returns></returns>
		public bool IsEmail(string source)
        {
           Regex rex =
           new Regex(@"^\s*([A-Za-z0-9_-]+(\.\w+)*@(\w+\.)+\w{2,5})\s*$");
            return rex.IsMatch(source);
        }


        /// <summary>
        /// 是否身份证号码
        /// </summary>
        /// <param name="source">源字符串</param>
        /// <returns></returns>
        public bool IsChinaIDCard(string source)
        {
            // Only a string of exactly 15 or exactly 18 digits matches; a 16-digit string, or one
            // with spaces, gives false.
            Regex rex =
            new Regex(@"^(\d{15}|\d{18})$");
            return rex.IsMatch(source);

        }

        /// <summary>
        /// 是否含特殊字符
        /// </summary>
        /// <param name="source">源字符串</param>
        /// <returns></returns>
        public bool IsHasSpecialChar(string source)
        {
            // IsMatch is true as soon as source holds one character of the listed punctuation set;
            // an empty string, or one without those characters, gives false.
            Regex rex =
            new Regex(@"[%&',;=?$\x22]");
            return rex.IsMatch(source);
        }

        /// <summary>
        /// 是否中文
        /// </summary>
        /// <param name="source">源字符串</param>
        /// <returns></returns>
        public bool IsChinese(string source)
        {
            // The quantifier allows zero repetitions, so an empty string returns true; any
            // character outside the U+4E00 to U+9FA5 range makes the result false.
            Regex rex =
             new Regex(@"^[\u4e00-\u9fa5]{0,}$");
            return rex.IsMatch(source);

        }
        /// <summary>
        /// 是否HTTP URL
        /// </summary>
        /// <param name="source">源字符串</param>
        /// <returns></returns>
        public bool IsUrl(string source)
        {
            Regex rex =
             new Regex(@"^http://([\w-]+\.)+[\w-]+(/[\w-./?%&=]*)?$");
            return rex.IsMatch(source);

        }


        /// <summary>
        /// 返回用户名
        /// </summary>
        /// <param name="username">源用户名</param>
        /// <returns></returns>
        public string GetUsername(string username)
        {
            // Names that pass IsEmail come back unchanged; other names ending in one of the four
            // suffixes below display as "-". For example, "o123@wechat" gives "-" and "admin"
            // gives "admin". The username must not be null, because Regex.IsMatch rejects null
            // input.
            if (!IsEmail(username))
            {
                if (username.EndsWith("@wechat"))
                {
                    return "-";
                }
                else if (username.EndsWith("@weapp"))
                {
                    return "-";
                }
                else if (username.EndsWith("@alipay"))
                {
                    return "-";
                }
                else if (username.EndsWith("@wxapplet"))
                {
                    return "-";
                }
                else
                {
                    return username;
                }
            }
            return username;
        }
        /// <summary>
        /// 验证当前用户是否具有操作目标区域的授权
        /// 如果用户角色拥有指定数据区域的前缀授权，
        /// 并且工具数位参数中包含目标操作，则判定为真
        /// 
        /// <br/>例如：
        /// <br/>          	f010101 摄影工作室
        /// <br/>		 	f010101001 调色师
        /// <br/>			f010101002 修图师
		/// <br/>			f010101#fN 摄影工作室领导
        /// <br/>			f010101001#fU 调色师
        /// <br/>			f010101002#fD 修图师
        /// <br/>			f010101002#fMa 修图师管理员
        /// <br/>  
        /// <br/> 验证调色师与修图师是否可浏览相互的关联文档数据
        /// <br/> HasDataAreaRightOfCurrUser("f010101", new[]{"fN", "fW"})
        ///       true : 调色师与修图师都是属于“f010101 摄影工作室”的数据区域
        ///              并且具有"fN", "fW"操作
        ///  
        /// 
        /// 
        /// 所以：
        /// 验证当前用户是否具有建档权限，
        ///  
        /// </summary>
        /// <param name="dataAreaCode"></param>
        /// <returns></returns>
        public bool HasDataAreaRightOfCurrUser(string dataAreaCode, string[] targetRights)
        {
            // Each role gets two checks. First, some entry in its DataAreaCodes must start with
            // dataAreaCode. Second, some entry of that same role that starts with dataAreaCode
            // must contain "#" plus one of targetRights. The first role that
            // passes both returns true. Roles with null DataAreaCodes are skipped, and no match or
            // an empty targetRights gives false. Example: codes ["f010101001#fU"] with
            // dataAreaCode "f010101" give false for rights ["fN","fW"] and true for ["fU"].
            var flag = false;
            foreach (var role in CurrentUserRoles)
            {
                if (role.DataAreaCodes != null)
                {
                    // 角色权限定义
                    var w = role.DataAreaCodes.Count(w => w.StartsWith(dataAreaCode));
                    if (w > 0)
                    {
                        foreach (var tr in targetRights)
                        {
                            w = role.DataAreaCodes.Count(w => w.StartsWith(dataAreaCode) && w.Contains("#" + tr));
                            if (w > 0) return true;
                        }
                    }    
                }
            }
            return flag;
        }
        
        /// <summary>
        /// 是否图片文件
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public bool IsImage(string fileName)
        {
            // A null or empty name gives false; otherwise the extension from Path.GetExtension,
            // dot included, must equal one of the six listed values, ignoring case.
            if (!string.IsNullOrEmpty(fileName))
            {
                string ext = System.IO.Path.GetExtension(fileName).ToLowerInvariant();
                if (ext == ".jpg" || ext == ".jpeg" || ext == ".png" || ext == ".bmp" || ext == ".gif" || ext == ".tiff")
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// 硬件系统信息
        /// </summary>
        public Sys_Info SysInfo
        {
            // The model keeps no copy; every read returns OSRuntime.SysInfo.
            get { return OSRuntime.SysInfo; }
        }

        public UserActLogModel BuildActLogQuery(string module, string table)
        {
            // Returns a fresh UserActLogModel holding the given module and table names; this
            // model's state is left untouched.
            return new UserActLogModel() { Module=module, Table=table };
        }
        #endregion
    }
}
