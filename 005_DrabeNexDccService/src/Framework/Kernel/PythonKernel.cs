/*
 * Kernel for Python configurations that carries the same shared services as the other kernels. Its
 * Process reports success for every request without doing any work, and Dispose, Startup and Stop
 * do nothing.
 */
namespace DrabeNex.DccService.Framework.Kernel;

using System.Threading;
using DrabeNex.DccService.Framework.Contracts;
using DrabeNex.DccService.Framework.Contracts.Authorization;
using DrabeNex.DccService.Framework.Contracts.Device;
using DrabeNex.DccService.Framework.Contracts.Generic;
using DrabeNex.DccService.Framework.Contracts.Message;
using DrabeNex.DccService.Framework.Contracts.Workflow;
using System;

public class PythonKernel : Ikernel, IDisposable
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
    /// Starts empty because KernelFactory appends every VM client in the container to this list
    /// right after it builds the kernel.
    /// </summary>
    public List<IVMClient> VMClients { get; set; } = new List<IVMClient>();

    public void Dispose()
    {
        
    }

    /// <summary>
    /// Returns success whatever the context's MA or session holds; no module lookup or user-type
    /// check takes place.
    /// </summary>
    public AjaxResult Process(KernelContext context)
    {
        return AjaxResult.Success();
    }

    public void Startup(KernelConfig config, CancellationToken token)
    {
       
    }

    public void Stop()
    {
        
    }
}
