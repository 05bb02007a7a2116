/*
 * Handles "uninstalltool" by removing an installed tool. It refuses while an open ToolHostFrm
 * holds the same config object; otherwise it clears the tool's folder under Tools, deletes the
 * tool's ini section and drops the config from the in-memory list. The user chooses whether the
 * tool's data folder survives. A cleanup error is shown, but the ini section and config entry are
 * still removed.
 */
using DrabeNex.DccApp.Views.Tools;
using DrabeNex.DccCore.Utility;
using DrabeNex.DccShare;
using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Forms;

namespace DrabeNex.DccApp.Modules
{
    public class UnistallToolModule : BaseModule, IModule
    {
        public UnistallToolModule(UIRequestHandler requestHandler) : base(requestHandler)
        {
        }

        public string Code => "uninstalltool";
        public AjaxResult Execute(AccessToken acs, HttpListenerContext context, AppClickEventHandler handler, params string[] args)
        {
            //反序列化参数
            NameValueCollection kvs = GetKeyValues(new string[] { "appid" }, context, args);
            string appid = kvs.Get("appid") ?? "";
            if (string.IsNullOrEmpty(appid))
            {
                // An absent appid becomes empty and is rejected here before any lookup.
                return AjaxResult.Error("缺少要卸载的工具列表", 500);
            }

            var config = SELBETROEnviroment.MainConfig.ExtendResources.FirstOrDefault(w => w.AppId == appid);
            if (config != null)
            {
                bool isRunning = false;
                foreach (Form form in Application.OpenForms)
                {
                    // The match is by reference to the same config instance, not by AppId.
                    if (form is ToolHostFrm toolFrom && toolFrom.ExtendResourceConfig == config)
                    {
                        isRunning = true;
                        break;
                    }
                }

                if (isRunning)
                {
                    MessageBox.Show("工具正在使用中，无法卸载", "温馨提醒");
                    return AjaxResult.Error("工具正在使用中，无法卸载", 500);
                }

                // The folder is named after the AppId under the application base directory; if it
                // is missing, cleanup is skipped and unregistering still happens.
                var toolDir = Path.Combine(AppContext.BaseDirectory, "Tools", config.AppId);
                if (Directory.Exists(toolDir))
                {
                    try
                    {
                        // OK keeps data: each subfolder not named "data" (any case) is deleted
                        // with all top-level files, so Tools/x/data stays while Tools/x/bin goes;
                        // Cancel deletes the whole folder.
                        if (MessageBox.Show("要保留工具的运行数据？", "温馨提醒", MessageBoxButtons.OKCancel) == DialogResult.OK)
                        {
                            var dirs = Directory.GetDirectories(toolDir);
                            foreach (var dir in dirs)
                            {
                                var dirInfo = new DirectoryInfo(dir);
                                if (dirInfo != null && dirInfo.Name.ToLower() != "data")
                                {
                                    Directory.Delete(dir, true);
                                }
                            }
                            var files = Directory.GetFiles(toolDir);
                            foreach (var file in files)
                            {
                                File.Delete(file);
                            }
                        }
                        else
                        {
                            Directory.Delete(toolDir, true);
                        }
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("清理工具运行文件发生错误:" + ex.Message, "温馨提醒");
                    }
                }

                IniFile iniFile = new IniFile(Path.Combine(AppContext.BaseDirectory, "mimedex.ini"));
                // The section named by appid is deleted, so the ini file no longer holds the
                // tool's entry.
                iniFile.DeleteSection(appid);
                // Once removed from the shared list and the saved main config, the tool is no
                // longer found by the list, open and uninstall requests.
                SELBETROEnviroment.MainConfig.ExtendResources.Remove(config);
                SELBETROEnviroment.SaveMainConfig();
                return AjaxResult.Success();
            }
            else
            {
                return AjaxResult.Error("工具未安装!", 500);
            }
        }
    }
}
