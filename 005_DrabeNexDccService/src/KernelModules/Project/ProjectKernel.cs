/*
 * Starts the project kernel and registers a "dcc" environment parameter, which resolves and
 * creates the temporary folder from the file settings. It also registers a file serial-number
 * generator, FileSNSeed, which draws numbers from a per-key increment counter in the database.
 */
using ZalvaRia.OV.Framework.Generatoers;
using DrabeNex.DccService.Framework;
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Contracts;
using DrabeNex.DccService.Framework.Kernel;
using DrabeNex.DccService.KernelModules.Project.Core.Services;

namespace DrabeNex.DccService.KernelModules.Project
{
    public class ProjectKernel : CSharpKernel
    {
        public override AjaxResult Process(KernelContext context)
        {
            return base.Process(context);
        }
        /// <summary>
        /// base.Startup runs first, because the delegate registered below looks up services through
        /// ServiceFinder.
        /// </summary>
        public override void Startup(KernelConfig config, CancellationToken token)
        {
            base.Startup(config, token);
            // 初始化环境变量
            OSRuntime.AddEnviParam("dcc", () =>
            {
                var settingService = ServiceFinder.GetService<WorkProjectFileService>();
                var fileSetting = settingService.SingleSetting();
                // Both TempDir and StorageDir must be set, although only TempDir is used here;
                // otherwise it throws with a message asking for the system to be configured first.
                if (fileSetting == null || string.IsNullOrWhiteSpace(fileSetting.TempDir) || string.IsNullOrWhiteSpace(fileSetting.StorageDir))
                {
                    throw new ArgumentNullException("请先进行文控系统配置");
                }
                // A relative TempDir is resolved against the application base directory. For
                // example, "Data/Temp" becomes "<base>\Data\Temp" on Windows after the slash
                // replacement below (the platform's separator; unchanged on Linux).
                var path = Path.IsPathRooted(fileSetting.TempDir) ? fileSetting.TempDir : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileSetting.TempDir);
                path = path.Replace('/', Path.DirectorySeparatorChar);
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                return path;
            });
            // 初始化注册的序列化
            SNGeneratoer.AddGenerator(SNType.FileSN.ToString(), new FileSNSeed());
        }
    }

    internal class FileSNSeed : ISNSeed
    {
        public string Next(params EntityBase[] entities)
        {
            using var db = new UnionDBFactory();
            // The first entity's ID serves as both the counter key and the number's prefix. An
            // empty array makes First throw.
            var table = entities.First().ID;
            var num = db.KernelFactory.Value.Context.GetNextIncrement(table, 1, 1);
            // Pads the number to at least four digits without truncating it: key "P" with counter
            // 7 gives "P0007", and with 12345 gives "P12345".
            return table + num.ToString().PadLeft(4, '0');
        }
    }
}
