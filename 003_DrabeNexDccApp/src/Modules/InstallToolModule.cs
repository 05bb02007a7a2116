/*
 * Handles "installtool" (params appid, config, url): installs an extension tool. config is the
 * tool's ExtendResourceConfig as JSON (or the tool is one already listed in MainConfig.ExtendResources);
 * url (else config.InstallUrl) is a zip of the tool. The zip is downloaded to Temp and unpacked into
 * Tools/<AppId> (a "data" folder already there is kept), the tool gets a section in mimedex.ini
 * (Version, Title, StartView, InstallTime), its entry replaces any earlier one in
 * MainConfig.ExtendResources, and the main configuration is saved. A tool whose window is open is
 * not replaced.
 */
using System.Collections.Specialized;
using System.IO.Compression;
using System.Net;
using DrabeNex.DccApp.Views.Tools;
using DrabeNex.DccCore.Logs;
using DrabeNex.DccCore.Utility;
using DrabeNex.DccShare;

namespace DrabeNex.DccApp.Modules
{
    public class InstallToolModule : BaseModule, IModule
    {
        public InstallToolModule(UIRequestHandler requestHandler) : base(requestHandler)
        {
        }

        public string Code => "installtool";

        public AjaxResult Execute(AccessToken acs, HttpListenerContext context, AppClickEventHandler handler, params string[] args)
        {
            NameValueCollection kvs = GetKeyValues(new[] { "appid", "config", "url" }, context, args);
            var appid = kvs.Get("appid") ?? "";
            var config = string.IsNullOrWhiteSpace(kvs.Get("config")) ? null : JsonHelper.ToObject<ExtendResourceConfig>(kvs.Get("config"));
            var existing = SELBETROEnviroment.MainConfig.ExtendResources.FirstOrDefault(w => w.AppId == (config?.AppId ?? appid));
            config ??= existing;
            if (config == null || string.IsNullOrWhiteSpace(config.AppId))
            {
                return AjaxResult.Error("缺少要安装的工具信息", 500);
            }
            var url = kvs.Get("url");
            if (string.IsNullOrWhiteSpace(url)) url = config.InstallUrl;
            if (string.IsNullOrWhiteSpace(url))
            {
                return AjaxResult.Error("缺少工具安装包地址", 500);
            }

            var running = false;
            UIRequest.ProcessRequest(() =>
            {
                running = Application.OpenForms.OfType<ToolHostFrm>().Any(f => f.ExtendResourceConfig?.AppId == config.AppId);
            });
            if (running)
            {
                return AjaxResult.Error("工具正在使用中，无法安装", 500);
            }

            var package = Path.Combine(AppContext.BaseDirectory, "Temp", $"{config.AppId}_{DateTime.Now.Ticks}.zip");
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(package)!);
                using (var http = new HttpClient())
                using (var response = http.GetAsync(url).GetAwaiter().GetResult())
                {
                    if (!response.IsSuccessStatusCode)
                    {
                        return AjaxResult.Error($"下载工具安装包失败-{response.StatusCode}", 500);
                    }
                    using var source = response.Content.ReadAsStreamAsync().GetAwaiter().GetResult();
                    using var target = File.Create(package);
                    source.CopyTo(target);
                }

                var toolDir = Path.Combine(AppContext.BaseDirectory, "Tools", config.AppId);
                if (Directory.Exists(toolDir))
                {
                    foreach (var dir in Directory.GetDirectories(toolDir).Where(d => !string.Equals(Path.GetFileName(d), "data", StringComparison.OrdinalIgnoreCase)))
                        Directory.Delete(dir, true);
                    foreach (var file in Directory.GetFiles(toolDir))
                        File.Delete(file);
                }
                Directory.CreateDirectory(toolDir);
                var root = Path.GetFullPath(toolDir) + Path.DirectorySeparatorChar;
                using (var zip = ZipFile.OpenRead(package))
                {
                    foreach (var entry in zip.Entries)
                    {
                        var destination = Path.GetFullPath(Path.Combine(toolDir, entry.FullName));
                        if (!destination.StartsWith(root, StringComparison.OrdinalIgnoreCase)) continue; // entries outside the tool folder
                        if (string.IsNullOrEmpty(entry.Name))
                        {
                            Directory.CreateDirectory(destination);
                            continue;
                        }
                        Directory.CreateDirectory(Path.GetDirectoryName(destination)!);
                        entry.ExtractToFile(destination, true);
                    }
                }

                var ini = new IniFile(Path.Combine(AppContext.BaseDirectory, "mimedex.ini"));
                ini.Write(config.AppId, "Version", config.Version ?? "");
                ini.Write(config.AppId, "Title", config.Title ?? "");
                ini.Write(config.AppId, "StartView", config.StartView ?? "");
                ini.Write(config.AppId, "InstallTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                ini.Save();

                if (existing != null) SELBETROEnviroment.MainConfig.ExtendResources.Remove(existing);
                SELBETROEnviroment.MainConfig.ExtendResources.Add(config);
                SELBETROEnviroment.SaveMainConfig();
                return AjaxResult.Success(config);
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex, "安装工具失败");
                return AjaxResult.Error("安装工具失败:" + ex.Message, 500);
            }
            finally
            {
                try { if (File.Exists(package)) File.Delete(package); } catch (IOException) { }
            }
        }
    }
}
