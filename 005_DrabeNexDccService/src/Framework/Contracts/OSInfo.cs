/*
 * Describes a host system for display: its name, device ID, version, branding and legal text, plus
 * the apps it hosts as AppDto records. Every string defaults to empty, Version to 0.0 and AppList
 * to an empty list, so a new instance has no null members.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace DrabeNex.DccService.Framework.Contracts
{
    public class OSInfo
    {
        public string Name { get; set; } = "";
        public string DeviceId { get; set; } = "";
        public int ClientConsole { get; set; } = 0;
        public Version Version { get; set; } = new Version(0,0);
        public string Host { get; set; } = "";
        public string Company { get; set; } = "";
        public string HomePage { get; set; } = "";
        public string Sologan { get; set; } = "";
        public string Logo { get; set; } = "";
        public string Copyright { get; set; } = "";
        public string Icp { get; set; } = "";
        public List<AppDto> AppList { get; set; } = new List<AppDto>();
    }

    /// <summary>
    /// Most members are virtual so a subclass can override them; BaseUrl and AddTime are not
    /// virtual.
    /// </summary>
    public class AppDto
    {
        public virtual string AppID { get; set; } = "";
        public virtual string AppHostType { get; set; } = "";
        public virtual string Icon { get; set; } = "";
        public virtual string Cover { get; set; } = "";
        public virtual string AppName { get; set; } = "";
        /// <summary>
        /// 应用程序分组（同分组下的应用程序在主页只显示一个API状态）
        /// </summary>
        public virtual string Group { get; set; } = "";

        /// <summary>
        /// Uses the default case-sensitive key comparer.
        /// </summary>
        public virtual Dictionary<string, string> ConfigInfo { get; set; } = new Dictionary<string, string>();
        public virtual string AppDesc { get; set; } = "";
        public virtual string Domain { get; set; } = "";
        public virtual string HomePage { get; set; } = "";

        public string BaseUrl { get; set; } = "";
        public virtual string MasterUserId { get; set; } = "";
        public DateTime AddTime { get; set; }

        /// <summary>
        /// AddTime takes the local clock time at construction, and any later assignment replaces
        /// it.
        /// </summary>
        public AppDto()
        {
            AddTime = DateTime.Now;
        }
    }
}
