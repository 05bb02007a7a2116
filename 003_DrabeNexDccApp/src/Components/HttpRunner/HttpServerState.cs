/*
 * Delegate for host run notifications, and the lifecycle states of the HTTP server. Only Closed is
 * numbered, so Closing, Opening and Opened are 1, 2 and 3.
 */
using System;

namespace DrabeNex.DccApp.Components.HttpRunner
{
    public delegate void HostRunAction(object sender, EventArgs e);

    public enum HttpServerState
    {
        /// <summary>
        /// 未打开状态
        /// </summary>
        Closed = 0,

        /// <summary>
        /// 正在关闭
        /// </summary>
        Closing,

        /// <summary>
        /// 正在启动
        /// </summary>
        Opening,

        /// <summary>
        /// 已启动
        /// </summary>
        Opened
    }
}
