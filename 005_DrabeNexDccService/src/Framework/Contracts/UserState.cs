/*
 * Records a user's state within a module, with optional extra string settings. The constructor
 * replaces a null options argument with an empty dictionary. StateTime stays at DateTime.MinValue
 * until a caller sets it.
 */
using System;
using System.Collections.Generic;

namespace DrabeNex.DccService.Framework.Contracts
{
    /// <summary>
    /// 用户状态
    /// </summary>
    public class UserState
    {
        public UserState(string userId, string module, Dictionary<string, string> options = null)
        {
            UserId = userId;
            Module = module;
            Options = options ?? new Dictionary<string, string>();
        }

        /// <summary>
        /// 用户编号
        /// </summary>
        public string UserId { get; set; }
        /// <summary>
        /// 模块
        /// </summary>
        public string Module { get; set; }
        /// <summary>
        /// 设置用户状态时间
        /// </summary>
        public DateTime StateTime { get; set; }
        /// <summary>
        /// 扩展参数
        /// </summary>
        public Dictionary<string, string> Options { get; set; }
    }
}
