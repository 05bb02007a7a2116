/*
 * Finds and talks to servers. A background loop listens on UDP port 9050 for JSON announcements
 * and merges them by Host into a locked discovery list. A second list of saved hosts is kept in
 * Data/os.dat under the application folder, and OSList joins the two. The HTTP helpers build URLs
 * from the configured server address and send the current access token's user id and JWT as uid
 * and jwt headers. Start and Stop pair up: Stop cancels the loop and closes the socket, and a
 * later Start creates a fresh token source and socket.
 */
using DrabeNex.DccCore.Logs;
using DrabeNex.DccCore.Utility;
using DrabeNex.DccShare;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace DrabeNex.DccApp.Components.ServerManage
{
    public class ServerSearcher
    {
        /// <summary>
        /// Discovered servers, written by the receive loop and read by OSList; every access shown
        /// goes through lock(_osList).
        /// </summary>
        private readonly List<OSInfo> _osList = [];

        /// <summary>
        /// Saved servers. LoadHistory replaces the list object, and it is read and changed without
        /// a lock.
        /// </summary>
        private List<OSInfo> _osHistoryList = [];

        private CancellationTokenSource _cts = new();

        private Task _task;

        private UdpClient _udpClient;

        private bool _running;

        private string _historyFile = "";

        public event OSDetected OnOSDetected;

        public ServerSearcher()
        {
            _historyFile = System.IO.Path.Combine(AppContext.BaseDirectory, "Data", "os.dat");
        }

        public AjaxResult<OSInfo> CheckOS(string server = "")
        {
            try
            {
                if (string.IsNullOrWhiteSpace(server))
                {
                    server = SELBETROEnviroment.MainConfig.RFServerUri;
                }

                if (string.IsNullOrWhiteSpace(server))
                {
                    return AjaxResult<OSInfo>.Error("目标服务器地址为空", 500);
                }

                if (server.EndsWith("/"))
                {
                    server = server[..^1];
                }

                using (HttpClient client = new(new HttpClientHandler()
                { AutomaticDecompression = DecompressionMethods.None }))
                {
                    var response = client.GetAsync($"{server}/OS/Info").Result;
                    if (response.IsSuccessStatusCode)
                    {
                        var result = response.Content.ReadAsStringAsync().Result.ToObject<AjaxResult<OSInfo>>();
                        if (result != null && !result.IsError && result.Data != null)
                        {
                            return AjaxResult<OSInfo>.Success(result?.Data, "ok");
                        }
                        else
                        {
                            return AjaxResult<OSInfo>.Error("目标服务器不是简技系统", 500);
                        }
                    }
                    else
                    {
                        return AjaxResult<OSInfo>.Error("目标服务器不是简技系统", 500);
                    }
                }
            }
            catch
            {
                return AjaxResult<OSInfo>.Error("无法连接到目标服务器", 500);
            }
        }

        /// <summary>
        /// Returns a new list on each call: history entries first, then a snapshot of discovered
        /// ones taken under the lock. A host present in both lists appears twice.
        /// </summary>
        public List<OSInfo> OSList
        {
            get
            {
                List<OSInfo> t1 = _osHistoryList;
                List<OSInfo> t2;
                lock (_osList)
                {
                    t2 = _osList.ToList();
                }
                int totalCount = t1.Count + t2.Count;
                List<OSInfo> combined = new(totalCount);
                // SetCount sizes the list so the span covers totalCount slots, which the two
                // CopyTo calls then fill without gaps.
                CollectionsMarshal.SetCount(combined, totalCount); // 预分配
                Span<OSInfo> span = CollectionsMarshal.AsSpan(combined);
                int position = 0;
                Span<OSInfo> span1 = CollectionsMarshal.AsSpan(t1);
                span1.CopyTo(span.Slice(position, span1.Length));
                position += span1.Length;
                Span<OSInfo> span2 = CollectionsMarshal.AsSpan(t2);
                span2.CopyTo(span.Slice(position, span2.Length));
                position += span2.Length;
                return combined;
            }
        }

        public static readonly ServerSearcher Instance = new ServerSearcher();

        public AjaxResult<Session> GetCurrentSession()
        {
            try
            {
                // An empty string from Query, which it returns on failure, and JSON that parses to
                // null both produce the generic error.
                var result = Query("/OS/GetCurrentSession", new { });
                if (!string.IsNullOrEmpty(result))
                {
                    var ajaxResult = JsonHelper.ToObject<AjaxResult<Session>>(result);
                    if (ajaxResult != null)
                    {
                        return ajaxResult;
                    }
                }

                return AjaxResult<Session>.Error("获取当前会话失败!");
            }
            catch (Exception e)
            {
                LogHelper.Error(e, "http异常!");
                return AjaxResult<Session>.Error($"获取当前会话失败:{e.Message}");
            }
        }

        /// <summary>
        /// The URL is the configured address plus address with no slash handling, so address must
        /// begin with "/" unless the configured value ends with one. Method is matched
        /// case-insensitively, and anything other than POST or GET returns an empty string. The
        /// reply body is returned whatever its status code.
        /// </summary>
        public string Query(string address, object postData, string method = "Post")
        {
            var serverUrl = SELBETROEnviroment.MainConfig.RFServerUri;
            var url = $"{serverUrl}{address}";
            try
            {
                var handler = new HttpClientHandler
                {
                    AutomaticDecompression = DecompressionMethods.None
                };

                using (var http = new HttpClient(handler))
                {
                    var content = new StringContent(postData.ToJson());
                    // These headers are attached to the body content, so they travel with POST
                    // only; the GET branch sends no content.
                    content.Headers.Add("uid", SELBETROEnviroment.AccessToken?.UserId);
                    content.Headers.Add("jwt", SELBETROEnviroment.AccessToken?.JWTToken);
                    content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/json");
                    switch (method.ToUpperInvariant())
                    {
                        case "POST":
                            return http.PostAsync(url, content).Result.Content.ReadAsStringAsync().Result;

                        case "GET":
                            return http.GetAsync(url).Result.Content.ReadAsStringAsync().Result;
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and shown to the user in a message box, and then the caller
                // gets an empty string.
                LogHelper.Error(ex, "访问简技服务端失败");
                MessageBox.Show("访问简技服务端失败:请检测网络是否已连接或者服务端地址是否正确");
            }

            return string.Empty;
        }

        /// <summary>
        /// Async counterpart of Query that posts on every call. On failure it logs, shows the same
        /// message box and returns an empty string.
        /// </summary>
        public async Task<string> QueryAsync(string address, object postData)
        {
            var serverUrl = SELBETROEnviroment.MainConfig.RFServerUri;
            var url = $"{serverUrl}{address}";
            try
            {
                var handler = new HttpClientHandler
                {
                    AutomaticDecompression = DecompressionMethods.None
                };
                using (var http = new HttpClient(handler))
                {
                    var content = new StringContent(postData.ToJson());
                    content.Headers.Add("uid", SELBETROEnviroment.AccessToken?.UserId);
                    content.Headers.Add("jwt", SELBETROEnviroment.AccessToken?.JWTToken);
                    content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/json");
                    return await (await http.PostAsync(url, content)).Content.ReadAsStringAsync();
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex, "访问简技服务端失败");
                MessageBox.Show("访问简技服务端失败:请检测网络是否已连接或者服务端地址是否正确");
            }

            return string.Empty;
        }

        public void LoadHistory()
        {
            // Blank content leaves the current list untouched, while JSON that parses to null
            // resets it to empty.
            var json = FileHelper.ReadFile(_historyFile);
            if (string.IsNullOrWhiteSpace(json))
            {
                return;
            }

            _osHistoryList = JsonHelper.ToObject<List<OSInfo>>(json) ?? [];
        }

        public void SaveHistory()
        {
            try
            {
                // Write errors are logged, not thrown, so callers cannot tell that a save failed.
                var json = _osHistoryList.ToJson();
                FileHelper.ReWriteFile(_historyFile, json);
            }
            catch (Exception e)
            {
                LogHelper.Error(e, "保存映射失败");
            }
        }

        public AjaxResult AddOSHistory(OSInfo history)
        {
            // Hosts are unique: an entry with a Host already present is ignored, and the call
            // still reports success.
            if (_osHistoryList.FirstOrDefault(w => w.Host == history.Host) == null)
            {
                _osHistoryList.Add(history);
                SaveHistory();
            }

            return AjaxResult.Success();
        }

        public void RemoveHistory(string host)
        {
            // Only the first entry matching host is removed, and the file is rewritten only when
            // something was removed.
            var os = _osHistoryList.FirstOrDefault(w => w.Host == host);
            if (os != null)
            {
                _osHistoryList.Remove(os);
                SaveHistory();
            }
        }

        public void Start()
        {
            // A second call while running does nothing.
            if (!_running)
            {
                _running = true;
                if (_cts.IsCancellationRequested)
                {
                    _cts = new CancellationTokenSource();
                }

                // The loop captures these locals, so it keeps using its own token and socket even
                // after a later Start replaces the fields.
                var cts = _cts;
                var udpClient = new UdpClient(new IPEndPoint(IPAddress.Any, 9050));
                _udpClient = udpClient;
                // Receive blocks for at most 60 s. On timeout it throws inside Recieve, the error
                // is logged, and the loop checks cancellation again.
                _udpClient.Client.ReceiveTimeout = 60000;
                _task = Task.Run(() =>
                {
                    while (!cts.IsCancellationRequested)
                    {
                        Recieve();
                        System.Threading.Thread.Sleep(500);
                    }

                    udpClient.Close();
                    udpClient.Dispose();
                }, cts.Token);
            }
        }

        public void Stop()
        {
            _running = false;
            // Closing the socket makes a pending Receive fail at once instead of waiting out the
            // timeout, so the loop reaches its cancellation check sooner.
            _cts.Cancel();
            _udpClient?.Close();
        }

        private void Recieve()
        {
            try
            {
                // 接收数据
                IPEndPoint remoteEP = new IPEndPoint(IPAddress.Any, 0);
                // Reads one datagram from any sender and treats its contents as UTF-8 JSON for a
                // single OSInfo.
                byte[] receivedData = _udpClient.Receive(ref remoteEP);
                // 处理数据
                var json = Encoding.UTF8.GetString(receivedData);
                if (!string.IsNullOrEmpty(json))
                {
                    var os = json.ToObject<OSInfo>();
                    if (os != null)
                    {
                        List<OSInfo> snapshot;
                        lock (_osList)
                        {
                            // An announcement for a known Host updates that entry in place, field
                            // by field, so existing references see the new values; otherwise the
                            // entry is appended.
                            var item = _osList.FirstOrDefault(w => w.Host == os.Host);
                            if (item != null)
                            {
                                item.Version = os.Version;
                                item.Host = os.Host;
                                item.DeviceId = os.DeviceId;
                                item.Name = os.Name;
                            }
                            else
                            {
                                _osList.Add(os);
                            }

                            snapshot = _osList.ToList();
                        }

                        // The copy is taken inside the lock and the event fires outside it on the
                        // background thread. Handlers get a stable list but must marshal to the UI
                        // thread before touching controls.
                        this.OnOSDetected?.Invoke(snapshot);
                    }
                }
            }
            catch (Exception e)
            {
                // Receive timeouts and a closed socket land here and are logged, so the loop keeps
                // running.
                LogHelper.Error(e, "接收数据失败");
            }
        }
    }
}
