/*
 * Finds the LAN IPv4 address of a device from its hyphen-separated MAC address. It takes the local
 * Ethernet address, pings that subnet's broadcast address, then runs arp -a through cmd.exe and
 * matches each output line with GetMac and GetIp. Also offers a check for local TCP listener
 * ports.
 */
using System.Diagnostics;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text.RegularExpressions;

namespace DrabeNex.DccService.Framework
{
    class NetworkUtility
    {
        public static string GetLanIpByMac(string macAddr)
        {
            // Takes the first non-loopback IPv4 unicast address on any Ethernet interface; other
            // interface types are never considered. If there is none, a fixed message text is
            // returned instead of an address.
            UnicastIPAddressInformation? network = NetworkInterface.GetAllNetworkInterfaces()
                .Where(w => w.NetworkInterfaceType == NetworkInterfaceType.Ethernet)
                .Select(p => p.GetIPProperties())
                .SelectMany(p => p.UnicastAddresses)
                .FirstOrDefault(p => p.Address.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(p.Address));
            if (network == null)
            {
                return "找不到本地ip";
            }
            string[] hi = network.IPv4Mask.ToString().Split('.');
            string[] hi2 = network.Address.ToString().Split('.');
            var target = new List<string>();
            target.Add("0");
            target.Add("0");
            target.Add("0");
            target.Add("0");
            target[3] = (int.Parse(hi2[3]) | (~int.Parse(hi[3]) & 255)).ToString();
            target[2] = (int.Parse(hi2[2]) | (~int.Parse(hi[2]) & 255)).ToString();
            target[1] = (int.Parse(hi2[1]) | (~int.Parse(hi[1]) & 255)).ToString();
            target[0] = (int.Parse(hi2[0]) | (~int.Parse(hi[0]) & 255)).ToString();
            if (target[0] == "0") { target[0] = hi2[0]; }
            if (target[1] == "0") { target[1] = hi2[1]; }
            if (target[2] == "0") { target[2] = hi2[2]; }
            if (target[3] == "0") { target[3] = hi2[3]; }
            IPAddress address = IPAddress.Parse($"{target[0]}.{target[1]}.{target[2]}.{target[3]}");
            using Ping ping = new Ping();              //创建Ping对象
            ping.PingCompleted += new PingCompletedEventHandler(p_PingCompleted);
            // Synchronous with a 100 millisecond timeout, and finished before the ARP table is
            // read.
            ping.Send(address, 100);
            Process p = new Process();
            try
            {
                var ip = "";
                p.StartInfo.FileName = "cmd.exe";
                p.StartInfo.UseShellExecute = false;
                p.StartInfo.RedirectStandardInput = true;
                p.StartInfo.RedirectStandardOutput = true;
                p.StartInfo.RedirectStandardError = true;
                // 添加事件来捕获标准输出和错误输出

                p.ErrorDataReceived += (sender, e) => Console.WriteLine(e.Data);
                // The line's MAC is compared exactly and case-sensitively, so macAddr must match
                // the arp output's form. When several lines match, the last one's address wins.
                p.OutputDataReceived += (sender, e) =>
                {

                    var line = e.Data;
                    if (!string.IsNullOrEmpty(line) && GetMac(line) == macAddr)
                    {
                        ip = GetIp(line);
                    }

                };
                p.StartInfo.CreateNoWindow = true;

                p.Start();
                p.BeginErrorReadLine();
                p.BeginOutputReadLine();


                p.StandardInput.AutoFlush = true;
                p.StandardInput.WriteLine("arp -a"); // 执行命令
                // Without exit, cmd.exe would keep running and WaitForExit would never return.
                p.StandardInput.WriteLine("exit"); // 执行命令

                // The parameterless wait also lets redirected output finish. ip therefore holds
                // the final match, and an empty string means no line matched.
                p.WaitForExit(); // 等待程序执行完退出进程

                return ip;
            }
            catch (Exception)
            {
                return null;
            }
            finally
            {
                p.Close();
            }
        }
        public static string GetIp(string line)
        {
            // Regular expressions for dotted decimal format
            Regex r = new Regex(@"[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}");
            // First run of four dot-separated groups of one to three digits; the groups are not
            // range-checked.
            if (r.IsMatch(line))
            {
                return r.Match(line).Value;
            }
            else
            {
                return string.Empty;
            }
        }

        public static string GetMac(string line)
        {
            // Regular expressions for dotted hex format
            Regex rMac = new Regex("([0-9A-Fa-f]{2})(-[0-9A-Fa-f]{2}){5}");
            // Six hex pairs joined by hyphens, such as 00-1A-2B-3C-4D-5E, keeping their original
            // case.
            if (rMac.IsMatch(line))
            {
                return rMac.Match(line).Value;
            }
            else
            {
                return string.Empty;
            }
        }
        static void p_PingCompleted(object sender, PingCompletedEventArgs e)
        {
            string ip = e.UserState?.ToString() ?? "";
            if (e.Reply != null && e.Reply.Status == IPStatus.Success)
            {
                try
                {
                    //pc名
                    string name = Dns.GetHostEntry(ip).HostName;
                }
                catch (SocketException)
                {
                }
            }

        }

        /// <summary>
        ///     检查本机端口是否被使用
        /// </summary>
        /// <param name="port"></param>
        /// <returns></returns>
        public static bool IsPortInUse(int port)
        {
            bool inUse = false;

            // Only active TCP listeners count; UDP ports and outgoing connections are not checked.
            IPEndPoint[] ipEndPoints = IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpListeners();


            foreach (IPEndPoint endPoint in ipEndPoints)
            {
                if (endPoint.Port == port)
                {
                    inUse = true;
                    break;
                }
            }

            return inUse;
        }
    }
}
