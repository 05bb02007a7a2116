/*
 * Routes each request to a module handler. Process looks up the context's MA in ModuleMap, checks
 * the session's user types against the handler's allowed types, and then runs the handler and
 * returns its AjaxResult. ModuleMap must be set before Process can route a request. KernelFactory sets it when it
 * builds a kernel from a provider type. Dispose, Startup and Stop are empty virtual hooks that
 * subclasses may override.
 */
namespace DrabeNex.DccService.Framework.Kernel;

using System.Threading;
using DrabeNex.DccService.Framework.Contracts;
using DrabeNex.DccService.Framework.Contracts.Authorization;
using DrabeNex.DccService.Framework.Contracts.Device;
using DrabeNex.DccService.Framework.Contracts.Generic;
using DrabeNex.DccService.Framework.Contracts.Message;
using DrabeNex.DccService.Framework.Contracts.Workflow;
using DrabeNex.DccService.Framework.Kernel.CSharpCore;
using System;
using System.Collections.Generic;
using System.Linq;

public class CSharpKernel : Ikernel, IDisposable
{
    public int Id { get; set; }
    public KernelState State { get; set; }
    public List<IDevice> Devices { get; set;} = default!;
    public IHawkerAuthorization Authorization { get; set; } = default!;
    public ICached Cached { get; set; } = default!;
    public IMessageGarden MessageGarden { get; set; } = default!;
    public IWorkflow Workflow { get; set; } = default!;
    public string Name { get; set; } = default!;
    public KernelConfig Config { get; set; } = default!;

    public IUserStateMachine StateMachine { get; set; } = default!;

    public IGeneratoer SNGeneratoer {get;set;} = default!;

    public IComponentFinder ComponentFinder { get; set; } = default!;
    public IServiceFinder ServiceFinder { get; set; } = default!;
    /// <summary>
    /// Starts as an empty list so that KernelFactory can append VM clients right after it
    /// constructs the kernel.
    /// </summary>
    public List<IVMClient> VMClients { get; set; } = new List<IVMClient>();
    public KernelModuleMapping ModuleMap { get; set; } = default!;
    public virtual void Dispose()
    {

    }

    /// <summary>
    /// A null mapping and a mapping without an Excute delegate both fall through to the same "MA
    /// not found" error.
    /// </summary>
    public virtual AjaxResult Process(KernelContext context)
    {
        //处理module模块
        MappingItem? map = ModuleMap?.GetMapping(context.MA!);
        if (map != null)
        {
            if (map.Excute != null)
            {
                //检查权限
                if (map.UserTypes != null && map.UserTypes.Count>0)
                {
                    var userTypes = context.Session?.UserType;
                    if (userTypes == null || userTypes.Count == 0 || userTypes.Intersect(map.UserTypes).Count() == 0)
                    {
                        return AjaxResult.Error("授权不正确");
                    }

                }

                // The handler's result is returned unchanged, so any validation inside it is its
                // own.
                var result = map.Excute(context);
                return result;
            }
        }

        return AjaxResult.Error("MA不存在");
    }

    public virtual void Startup(KernelConfig config, CancellationToken token)
    {
       
    }

    public virtual void Stop()
    {
         
    }
}
