// Stand-in for the GeneralUpdate packages (GeneralUpdate.Common, .ClientCore, .Core; not served):
// the client bootstrap the desktop client's AutoUpdater drives, and the data types the update JSON
// contexts (006) serialize. LaunchAsync asks the update server (UpdateUrl) for versions newer than
// ClientVersion; when there are some and the skip option agrees, it starts the updater program.
using System.Diagnostics;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using GeneralUpdate.Common.Shared.Object;

namespace GeneralUpdate.Common.Shared.Object
{
    public class Configinfo
    {
        public string UpdateUrl { get; set; }
        public string ReportUrl { get; set; }
        public string MainAppName { get; set; }
        public string AppName { get; set; }
        public string ClientVersion { get; set; }
        public string UpgradeClientVersion { get; set; }
        public string InstallPath { get; set; }
        public string ProductId { get; set; }
    }

    public class VersionInfo
    {
        public string Name { get; set; }
        public string Version { get; set; }
        public string Url { get; set; }
    }

    public class BaseResponseDTO<T>
    {
        public int Code { get; set; }
        public T Body { get; set; }
        public string Message { get; set; }
    }

    public class VersionRespDTO : BaseResponseDTO<List<VersionInfo>> { }

    public class VersionOSS
    {
        public string Version { get; set; }
        public string Url { get; set; }
    }

    public class GlobalConfigInfoOSS
    {
        public string Url { get; set; }
        public string CurrentVersion { get; set; }
    }

    public class Packet
    {
        public string MainAppName { get; set; }
        public string InstallPath { get; set; }
        public List<VersionInfo> UpdateVersions { get; set; }
    }

    public class ProcessInfo
    {
        public string AppName { get; set; }
        public string InstallPath { get; set; }
        public string CurrentVersion { get; set; }
        public List<VersionInfo> UpdateVersions { get; set; }
    }
}

namespace GeneralUpdate.Common.FileBasic
{
    public class FileNode
    {
        public string Name { get; set; }
        public string FullName { get; set; }
        public string Hash { get; set; }
    }
}

namespace GeneralUpdate.Common.Internal.Bootstrap
{
    /// <summary>Progress of an update download.</summary>
    public class MultiDownloadStatisticsEventArgs : EventArgs
    {
        public object Version { get; set; }
        public double ProgressPercentage { get; set; }
    }

    /// <summary>An error raised while updating.</summary>
    public class ExceptionEventArgs : EventArgs
    {
        public Exception Exception { get; set; }
    }
}

namespace GeneralUpdate.Common.Shared
{
    internal static class NamespaceMarker { }
}

namespace GeneralUpdate.ClientCore.Strategys
{
    internal static class NamespaceMarker { }
}

namespace GeneralUpdate.Core
{
    internal static class NamespaceMarker { }
}

namespace GeneralUpdate.Core.Report
{
    internal static class NamespaceMarker { }
}

namespace GeneralUpdate.ClientCore
{
    using GeneralUpdate.Common.Internal.Bootstrap;

    public class GeneralClientBootstrap
    {
        private Configinfo _config;
        private Action<object, MultiDownloadStatisticsEventArgs> _statistics;
        private Action<object, ExceptionEventArgs> _exception;
        private Func<bool> _update;

        public GeneralClientBootstrap SetConfig(Configinfo config) { _config = config; return this; }

        public GeneralClientBootstrap AddListenerMultiDownloadStatistics(Action<object, MultiDownloadStatisticsEventArgs> listener) { _statistics = listener; return this; }

        public GeneralClientBootstrap AddListenerException(Action<object, ExceptionEventArgs> listener) { _exception = listener; return this; }

        /// <summary>The option the client asks before updating; true goes on with the update.</summary>
        public GeneralClientBootstrap SetCustomSkipOption(Func<bool> option) { _update = option; return this; }

        public async Task<GeneralClientBootstrap> LaunchAsync()
        {
            try
            {
                using var client = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };
                var request = JsonSerializer.Serialize(new { _config.ClientVersion, _config.ProductId });
                var reply = await client.PostAsync(_config.UpdateUrl, new StringContent(request, Encoding.UTF8, "application/json"));
                var versions = JsonSerializer.Deserialize<VersionRespDTO>(await reply.Content.ReadAsStringAsync())?.Body ?? new List<VersionInfo>();
                var newer = versions.Where(v => Version.TryParse(v.Version, out var version) && Version.TryParse(_config.ClientVersion, out var current) && version > current).ToList();
                if (newer.Count > 0 && (_update?.Invoke() ?? true))
                {
                    // Each newer version is reported once at zero percent and nothing is
                    // downloaded: the updater program starts at once with the main program's name
                    // as its argument. GeneralUpdate itself downloads the update packages and
                    // reports their progress.
                    foreach (var version in newer) _statistics?.Invoke(this, new MultiDownloadStatisticsEventArgs { Version = version, ProgressPercentage = 0 });
                    Process.Start(new ProcessStartInfo(Path.Combine(_config.InstallPath, _config.AppName), _config.MainAppName) { UseShellExecute = false });
                }
            }
            catch (Exception ex) when (ex is HttpRequestException or TaskCanceledException or JsonException or System.ComponentModel.Win32Exception)
            {
                _exception?.Invoke(this, new ExceptionEventArgs { Exception = ex });
            }
            return this;
        }
    }
}
