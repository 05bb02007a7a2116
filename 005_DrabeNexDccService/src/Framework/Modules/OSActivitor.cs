/*
 * The terminal this service runs on: its identity (DeviceId, derived from the machine name and the
 * first physical network address), network checks, the adapters, and static address settings.
 * Address settings are applied with netsh, so only on Windows; elsewhere SetIPAddress refuses.
 */
using System.Diagnostics;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;

namespace DrabeNex.DccService.Framework.Modules
{
    public static class OSActivitor
    {
        private static ActivityInfo _activity;

        /// <summary>
        /// Computed once and then cached in _activity: the MD5 of "MachineName|MAC", using the
        /// first non-loopback adapter with a non-empty physical address. For example, "PC1" with
        /// "00155D01AB02" hashes "PC1|00155D01AB02". With no such adapter, the text is just "PC1|".
        /// </summary>
        public static ActivityInfo Activity => _activity ??= new ActivityInfo
        {
            DeviceId = (Environment.MachineName + "|" + NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .Select(n => n.GetPhysicalAddress().ToString())
                .FirstOrDefault(a => !string.IsNullOrEmpty(a))).ToMD5()
        };

        public static bool CheckNetState()
        {
            return NetworkInterface.GetIsNetworkAvailable();
        }

        /// <summary>
        /// 检查授权服务器（SysAuth.Domain）是否可访问
        /// </summary>
        public static async Task<bool> CheckCAASServer()
        {
            // If SysInfo, SysAuth or Domain is missing or empty, the check returns false without
            // sending any request.
            var domain = OSRuntime.SysInfo?.SysAuth?.Domain;
            if (string.IsNullOrEmpty(domain)) return false;
            try
            {
                using var client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
                var response = await client.GetAsync(domain.StartsWith("http") ? domain : "http://" + domain);
                return response.IsSuccessStatusCode;
            }
            catch (Exception ex) when (ex is HttpRequestException or TaskCanceledException or UriFormatException)
            {
                return false;
            }
        }

        public static List<NetworkInterface> GetNetworkInterfaces()
        {
            return NetworkInterface.GetAllNetworkInterfaces().ToList();
        }

        public static void SetIPAddress(string interfaceName, string ipAddress, string subnetMask, string gateway)
        {
            if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                throw new PlatformNotSupportedException("仅支持在Windows终端上设置网络地址");
            }
            // The adapter name is quoted so that names with spaces work; the address, mask and
            // gateway are passed to netsh as given.
            using var process = Process.Start(new ProcessStartInfo("netsh",
                $"interface ip set address name=\"{interfaceName}\" static {ipAddress} {subnetMask} {gateway}") { UseShellExecute = false, CreateNoWindow = true });
            // Blocks until netsh ends, then turns a non-zero exit code into an
            // InvalidOperationException.
            process!.WaitForExit();
            if (process.ExitCode != 0) throw new InvalidOperationException("netsh exit code " + process.ExitCode);
        }
    }

    /// <summary>
    /// 终端信息
    /// </summary>
    public class ActivityInfo
    {
        public string DeviceId { get; set; } = "";
    }
}
