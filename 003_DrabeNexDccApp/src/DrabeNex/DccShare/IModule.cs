/*
 * Shared contracts: modules that run by code against an HTTP request and token, and work tasks that
 * complete asynchronously and raise a completion event (the login result codes are in the shared
 * library).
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
}
