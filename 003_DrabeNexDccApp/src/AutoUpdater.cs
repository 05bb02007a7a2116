/*
 * Runs one update check through the GeneralUpdate client bootstrap. It first verifies that the
 * updater executable sits next to the app, then builds a Configinfo pointing at the server's
 * verification and report endpoints. It logs download progress and errors, and asks the user
 * before updating. The result tells the caller whether the user accepted, in which case the main
 * program is expected to exit. A missing updater or any caught exception yields false.
 */
using GeneralUpdate.Common.Internal.Bootstrap;
using GeneralUpdate.Common.Shared.Object;
using GeneralUpdate.ClientCore;
using DrabeNex.DccCore.Logs;

namespace DrabeNex.DccApp
{
    public class AutoUpdater
    {
        /// <summary>
        /// This file must exist in the base directory; without it, no update check is made.
        /// </summary>
        public const string UpdaterExeName = "DrabeNex.DccUpdate.exe";

        private const string ProductId = "A1B2C3D4-E5F6-7890-ABCD-EF1234567890";

        /// <summary>
        /// 启动自动更新
        /// </summary>
        /// <param name="updateServerUrl">更新服务器地址</param>
        /// <returns>是否启动了更新流程</returns>
        public static async Task<bool> CheckUpdateAsync(string updateServerUrl, string currentVersion, string updaterVersion)
        {
            try
            {
                var updaterExe = Path.Combine(AppContext.BaseDirectory, UpdaterExeName);
                if (!File.Exists(updaterExe))
                {
                    LogHelper.Error($"[DccUpdate] 找不到升级程序: {updaterExe}，跳过更新检查");
                    return false;
                }

                var config = new Configinfo()
                {
                    UpdateUrl = updateServerUrl.TrimEnd('/') + "/Upgrade/Verification",
                    ReportUrl = updateServerUrl.TrimEnd('/') + "/Upgrade/Report",
                    MainAppName = AppDomain.CurrentDomain.FriendlyName,
                    AppName = UpdaterExeName,
                    ClientVersion = currentVersion,
                    UpgradeClientVersion = updaterVersion,
                    InstallPath = AppContext.BaseDirectory,
                    ProductId = ProductId,
                };

                LogHelper.Info($"[AutoUpdater] 开始检查更新，服务器: {updateServerUrl}，当前版本: {currentVersion}");

                // This flag is captured by the prompt callback and set only when the user answers
                // Yes. If the callback never runs, the method returns false.
                var updateLaunched = false;
                await new GeneralClientBootstrap()
                    .SetConfig(config)
                    .AddListenerMultiDownloadStatistics((_, args) =>
                    {
                        // Progress is logged only when the event's Version is a VersionInfo. F1
                        // prints one decimal, so 42.37 appears as 42.4%.
                        if (args.Version is GeneralUpdate.Common.Shared.Object.VersionInfo v)
                        {
                            LogHelper.Debug($"[AutoUpdater] 下载进度 {v.Name} {v.Version}: {args.ProgressPercentage:F1}%");
                        }
                    })
                    .AddListenerException((_, exArgs) => LogHelper.Error(exArgs.Exception, "[DccUpdate] 更新异常"))
                    .SetCustomSkipOption(() =>
                    {
                        // The user's answer is returned to the library as the callback result, and
                        // this method treats Yes as the update having been started.
                        var result = System.Windows.Forms.MessageBox.Show(
                            "发现新版本，是否立即更新？\n\n更新将关闭当前程序，完成后自动重启。",
                            "更新提示",
                            System.Windows.Forms.MessageBoxButtons.YesNo,
                            System.Windows.Forms.MessageBoxIcon.Question);
                        if (result == System.Windows.Forms.DialogResult.Yes)
                        {
                            updateLaunched = true;
                            return true;
                        }
                        return false;
                    })
                    .LaunchAsync();

                return updateLaunched;
            }
            catch (Exception ex)
            {
                // Any exception is logged, and the check is reported as not having started an
                // update.
                LogHelper.Error(ex, "[AutoUpdater] 检查更新时发生异常，跳过更新");
                return false;
            }
        }
    }
}
