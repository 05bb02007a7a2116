/*
 * Carries the master-slave link over two POST routes, Passage/Accept and Passage/AcceptHealth.
 * Accept runs on a slave and hands a sync signal from the master to SlaverManager. AcceptHealth
 * runs on a master and records a slave's heartbeat through MasterManager. Both follow the same
 * gate: the configured DeploymentType first, then the shared token, and only then the manager
 * singleton. Every rejection comes back as an AjaxResult error with code 500.
 */
using Microsoft.AspNetCore.Mvc;
using DrabeNex.DccService.Extends;
using System;
using System.Threading.Tasks;
using DrabeNex.DccService.Framework;
using DrabeNex.DccService.Framework.Contracts;
using DrabeNex.DccService.Framework.Modules.DeploymentManager.Contracts;
using static DrabeNex.DccService.Framework.OSRuntime;
using DrabeNex.DccService.Framework.Modules.DeploymentManager;

namespace DrabeNex.DccService.Api
{
    /// <summary>
    /// 通道控制器
    /// </summary>
    [Route("[controller]/[action]")]
    [ApiController]
    public class PassageController : BaseController 
    {
        /// <summary>
        /// 接收主端发过来的同步操作
        /// </summary>
        /// <param name="protocal"></param>
        /// <returns></returns>
        [HttpPost]
        public async Task<AjaxResult> Accept(SyncStateProtocal protocal)
        {
            // The role check runs before the token check, so a Master or Local node refuses sync
            // signals even when the token matches.
            if (Config.Deployment.DeploymentType != DeploymentType.Slave)
            {
                // Task.FromResult wraps results that are already computed; neither action does any
                // real asynchronous work.
                return await Task.FromResult( AjaxResult.Error("当前程序不是主从模式的从，不支持接收同步信号", 500));
            }

            // Ordinal string equality: a token that differs in any character, including case, is
            // rejected.
            if (Config.Deployment.Token != protocal.Token)
            {
                return await Task.FromResult(AjaxResult.Error("同步信号传入的Token不正确", 500));
            }

            // AcceptInvoke runs inline, and success is reported only once it returns.
            SlaverManager.Instance.AcceptInvoke(protocal);
            return await Task.FromResult(AjaxResult.Success()); ;
        }

        /// <summary>
        /// 接收从端发过来的心跳信号
        /// </summary>
        /// <param name="protocal"></param>
        /// <returns></returns>
        [HttpPost]
        public async Task<AjaxResult> AcceptHealth(SyncStateProtocal protocal)
        {
            if (Config.Deployment.DeploymentType != DeploymentType.Master)
            {
                return await Task.FromResult(AjaxResult.Error("当前程序不是主从模式的主端，不支持接收心跳信号", 500));
            }

            if (Config.Deployment.Token != protocal.Token)
            {
                return await Task.FromResult(AjaxResult.Error("心跳信号传入的Token不正确", 500));
            }

            // The receiver is keyed by the heartbeat's ClientId and built with its Uri.
            var client = MasterManager.Instance.TryGetAndAddClient(protocal.ClientId, protocal.Uri);
            // A null receiver is the only failure checked here; the heartbeat is not passed on in
            // that case.
            if(client == null)
            {
                return await Task.FromResult(AjaxResult.Error("主端构建从端接收器失败！", 500));
            }

            client.Accept();
            return await Task.FromResult(AjaxResult.Success());
        }
    }
}
