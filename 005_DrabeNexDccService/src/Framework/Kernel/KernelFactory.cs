/*
 * Builds kernels from KernelConfig and keeps all VM clients in one VMContainer. BuildKernel
 * chooses a kernel class by code type and caches singleton kernels by case-insensitive name. It
 * then starts each enabled VM through the container and binds every container client to the new
 * kernel. AddVMClient and RemoveVMClient keep the container list and a cached kernel's list in
 * step. Configurate must run first: it prepares the VM directories and hooks the closing of child
 * processes to both host stopping and process exit.
 */
using DrabeNex.DccCore.Logs;
using DrabeNex.DccService.Framework.Contracts;
using DrabeNex.DccService.Framework.Contracts.Generic;
using DrabeNex.DccService.Framework.Contracts.UserProcess;
using DrabeNex.DccService.Framework.Kernel.VMManager;

namespace DrabeNex.DccService.Framework.Kernel;

using System.Collections.Concurrent;
using System.Runtime.Loader;


public class KernelFactory
{
    /// <summary>
    /// Last id handed out. NextId increments it under _lock, so the first kernel gets 1.
    /// </summary>
    private int _id;
    /// <summary>
    /// Holds only SingleTon kernels, keyed by config name without regard to case.
    /// </summary>
    private ConcurrentDictionary<string, Ikernel> _kernels = new ConcurrentDictionary<string, Ikernel>(StringComparer.OrdinalIgnoreCase);
    private VMContainer _vmContainer = new VMContainer();
    private Microsoft.Extensions.Hosting.IHostApplicationLifetime _appLifetime = default!;
    private readonly object _lock = new object();
    private readonly object _buildLock = new object();
    public List<IVMClient> VMClients { get { return _vmContainer.Clients; } }
    public IVMClient? GetVMClient(string mainModule)
    {
        // Only TCP clients carry a MainModule, so named-pipe clients never match here. Returns
        // null when nothing matches.
        return _vmContainer.Clients.FirstOrDefault(item => item is VMTcpClient && ((VMTcpClient)item).MainModule == mainModule);
    }
    public void AddVMClient(string kernelName, IVMClient client)
    {
         
        _vmContainer.Clients.Add(client);
        //如果将VM客户端绑定到内核，则自动绑定对应的VM通道到内核
        if (_kernels.TryGetValue(kernelName, out var kernel))
        {
            if (kernel != null)
            {
                kernel.VMClients.Add(client);
            }
        }
    }

    public void RemoveVMClient(string kernelName, IVMClient client)
    {
        _vmContainer.Clients.Remove(client);
        //如果VM客户端已绑定到内核，则自动从内核解除对应的VM通道
        if (_kernels.TryGetValue(kernelName, out var kernel))
        {
            if (kernel != null)
            {
                kernel.VMClients.Remove(client);
            }
        }
    }

    public void Configurate(Microsoft.Extensions.Hosting.IHostApplicationLifetime appLifetime)
    {
        _appLifetime = appLifetime;
        var cancellationToken = _appLifetime.ApplicationStopping;

        // Closes child processes as soon as the host signals that it is stopping.
        cancellationToken.Register(async () =>
        {
            ProcessManager.CloseAll();
        });
        _vmContainer.Configurate();

        //进程已对出时关闭子进程
        AppDomain.CurrentDomain.ProcessExit += (s, e) =>
        {
            // 正在退出并尝试关闭子进程
            KillChildProcess();
        };
    }

    private void KillChildProcess()
    {
         
        try
        {
            // 执行你的关闭子进程操作
            // 确保在这里执行的操作很快，因为此方法会在进程退出时立即执行
            ProcessManager.CloseAll();
        }
        catch ( Exception ex)
        {
            LogHelper.WriteInfoLine("关闭子进程时出错: " + ex.Message);
        }
    }

    public Ikernel BuildKernel(KernelConfig config, CancellationToken token)
    {

        ArgumentNullException.ThrowIfNull(config, nameof(config));

        lock (_buildLock)
        {

        Ikernel? kernel = null;
        if (config.RunMode == KernelRunMode.SingleTon)
        {
            // A singleton already cached under this name is returned at once. VM startup and
            // client binding below are skipped for it.
            if (this._kernels.TryGetValue(config.Name, out var existsKernel))
            {
                kernel = existsKernel;
                if (kernel != null) return kernel;
            }
        }

        if (kernel == null)
        {
            switch (config.KernelCodeType)
            {
                case KernelCodeType.Javascript:
                    kernel = new JSKernel() { Id = NextId(), Name = config.Name };
                    break;
                case KernelCodeType.Assembly:
                    //装载程序集对象
                    if (!string.IsNullOrEmpty(config.Provider))
                    {
                        if (config.ProviderDependencyAssemblys != null)
                        {
                            foreach (var assembly in config.ProviderDependencyAssemblys)
                            {
                                AssemblyLoadContext.Default.LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, assembly));
                            }
                        }

                        var providers = config.Provider.Split(',');
                        if (providers.Length > 1)
                        {
                            AssemblyLoadContext.Default.LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, providers[1].Trim() + ".dll"));
                        }

                        var instaceType1 = ReflectionUtility.FindType(config.Provider, true);
                        // Only subclasses of CSharpKernel are accepted. Any other type leaves
                        // kernel null, so nothing is cached or bound.
                        if (instaceType1 != null && ReflectionUtility.HasBase<CSharpKernel>(instaceType1))
                        {
                            kernel = Activator.CreateInstance(instaceType1) as CSharpKernel;
                            if (kernel != null)
                            {
                                kernel.Id = NextId();
                                kernel.Name = config.Name;
                                CSharpKernel csKernel = (CSharpKernel)kernel;
                                csKernel.ModuleMap = new CSharpCore.KernelModuleMapping();
                                // Fills the module map from the provider type's assembly; this is
                                // what Process later looks MA up in.
                                csKernel.ModuleMap.Init(instaceType1.Assembly, kernel);
                            }
                        }
                    }
                    else
                    {
                        // Without a provider, a plain CSharpKernel is built and no ModuleMap is
                        // assigned.
                        kernel = new CSharpKernel() { Id = NextId(), Name = config.Name };
                    }

                    break;
                case KernelCodeType.Python:
                    kernel = new PythonKernel() { Id = NextId(), Name = config.Name };
                    break;
            }
        }

        if (kernel != null)
        {
            // Every newly built kernel starts in KernelState.Default, ready for its services.
            kernel.State = KernelState.Default;
        }

        // The ContainsKey check followed by TryAdd means the first kernel stored under a name is
        // kept.
        if (kernel != null && config.RunMode == KernelRunMode.SingleTon && !this._kernels.ContainsKey(config.Name))
        {
            _kernels.TryAdd(config.Name, kernel);
        }

        // VMs are started on every non-cached build, even when no kernel could be created.
        if (config.VMS != null && config.VMS.Count > 0)
        {
            foreach (var vm in config.VMS)
            {
                if (vm != null && vm.Enabled)
                {
                    _vmContainer.Startup(config.Name, vm);
                }
            }
        }

        if (kernel != null)
        {
            //绑定vm通道到内核
            foreach (var item in _vmContainer.Clients)
            {
                kernel.VMClients.Add(item);
            }
        }

        // The result is null when the code type matched no case or the provider type was rejected.
        return kernel!;
        }
    }

    public int NextId()
    {
        // The lock keeps ids unique when kernels are built from several threads.
        lock (_lock)
        {
            _id++;
            return _id;
        }
    }
}
