/*
 * A business kernel as the runtime builds, injects and runs it: its shared services (cache,
 * finders, authorization, messaging, state machine, serial numbers), its VM channels, and the
 * request entry Process that the /OS gateway calls.
 */
using DrabeNex.DccService.Framework.Contracts.Authorization;
using DrabeNex.DccService.Framework.Contracts.Device;
using DrabeNex.DccService.Framework.Contracts.Generic;
using DrabeNex.DccService.Framework.Contracts.Message;
using DrabeNex.DccService.Framework.Contracts.Workflow;
using DrabeNex.DccService.Framework.Kernel;

namespace DrabeNex.DccService.Framework.Contracts
{
    public interface Ikernel : IDisposable
    {
        int Id { get; set; }
        KernelState State { get; set; }
        List<IDevice> Devices { get; set; }
        IHawkerAuthorization Authorization { get; set; }
        ICached Cached { get; set; }
        IMessageGarden MessageGarden { get; set; }
        IWorkflow Workflow { get; set; }
        string Name { get; set; }
        KernelConfig Config { get; set; }
        IUserStateMachine StateMachine { get; set; }
        IGeneratoer SNGeneratoer { get; set; }
        IComponentFinder ComponentFinder { get; set; }
        IServiceFinder ServiceFinder { get; set; }
        List<IVMClient> VMClients { get; set; }

        AjaxResult Process(KernelContext context);

        void Startup(KernelConfig config, CancellationToken token);

        void Stop();
    }
}
