/*
 * Writes each agent job returned by the kernel's WorkAgentJobService as a JSON file under the
 * application's Data/Scripts/Jobs folder. Configurate must run before Build, because Build looks
 * up the kernel by the name Configurate stores.
 */
using DrabeNex.DccService.Framework;
using DrabeNex.DccService.Framework.Contracts;
using DrabeNex.DccService.Framework.Core.DBAccess.Entities;
using DrabeNex.DccService.Framework.Kernel.VMManager;
using DrabeNex.DccService.Framework.Core.Service;
using DrabeNex.DccCore.Utility;
using System.Text;

namespace DrabeNex.DccService.KernelModules.Scripts
{
    public class AgentJobScriptBuilder : IVMScriptBuilder
    {
        /// <summary>
        /// Empty until Configurate sets it.
        /// </summary>
        private string _kernelName = string.Empty;

        /// <summary>
        /// Each job is written to "&lt;ID&gt;.json" and overwrites any file of that name. Files for
        /// jobs not returned this time are left in place.
        /// </summary>
        public void Build()
        {
            var service = OSRuntime.Run(_kernelName).ServiceFinder.GetService<WorkAgentJobService>();
            var jobs = service.GetWorkAgentJobInfos(string.Empty, new[] { 1 });
            var scriptsPathOfAgentJob = Path.Combine(AppContext.BaseDirectory, "Data", "Scripts", "Jobs");
            if (!Directory.Exists(scriptsPathOfAgentJob))
            {
                Directory.CreateDirectory(scriptsPathOfAgentJob);
            }
            foreach (var item in jobs)
            {
                File.WriteAllText(Path.Combine(scriptsPathOfAgentJob, item.ID + ".json"), JsonHelper.ToJson<WorkAgentJobInfo>(item), Encoding.UTF8);
            }
        }

        public void Configurate(string kernelName, VMConfig config)
        {
            _kernelName = kernelName;
        }
    }
}
