/*
 * Records one module's state for a user: the module name, string options keyed by name, and the
 * time of the state.
 */
using System;
using System.Collections.Generic;

namespace DrabeNex.DccService.Api.DTOScope
{
    public class UserStateDto
    {
        /// <summary>
        /// 模块 post:岗位，profile：个人信息
        /// </summary>
        public string Module { get; set; } = "";

        /// <summary>
        /// Options is never null on a new instance.
        /// </summary>
        public Dictionary<string, string> Options { get; set; } = new Dictionary<string, string>();

        public DateTime StateTime { get; set; }
    }
}
