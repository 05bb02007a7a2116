/*
 * Shared contracts: modules that run by code against an HTTP request and token, work tasks that
 * complete asynchronously and raise a completion event, and login result codes.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using DrabeNex.DccApp;

namespace DrabeNex.DccShare
{
    public delegate void AppClickEventHandler(ExtendResourceConfig config, object sender, EventArgs e);

    public interface IModule
    {
        string Code { get; }

        AjaxResult Execute(AccessToken acs, HttpListenerContext context, AppClickEventHandler handler, params string[] args);
    }

    public interface IWorkTask
    {
        event Action<AjaxResult> OnTaskCompleted;

        WorkTaskConfig Config { get; }

        Task<AjaxResult> Do();
    }

    public enum LoginStatus
    {
        NoMatch = 0,
        DigitalSignatureFailed = 1,
        MissInfo = 2,
        SessionCreateFailed = 3,
        /// <summary>
        /// The error codes sit at 96 to 98 and success at 99, apart from the low failure codes 0 to
        /// 3.
        /// </summary>
        ControlError = 96,
        NoSPAuthorized = 97,
        InterfaceError = 98,
        Success = 99
    }
}
