/*
 * Polls the server for the logged-in user's state. For each returned module that is enabled in the
 * main config, it invokes that module's registered event and passes the result to OnTaskCompleted.
 * Do checks for a token, then for an active cool-down, then calls getUserState, which posts to the
 * server with uid and jwt headers and returns null or an error result on any bad response. Only
 * exceptions feed HandleFailure: five in a row advance _failureCycle. GetCoolDownDuration turns
 * that cycle into 3, 10 or 30 minutes, measured from _lastErrorTime, during which Do returns
 * early.
 */
using DrabeNex.DccCore.Logs;
using DrabeNex.DccShare;
using System.Diagnostics;
using System.Net.Http.Headers;
using DrabeNex.DccApp.Core;
using DrabeNex.DccCore.Utility;

namespace DrabeNex.DccApp.Components.WorkTasks.Impls
{
    /// <summary>
    /// 用户状态拉取工作任务
    /// </summary>
    public class UserStatePullTask : IWorkTask
    {
        // 错误次数
        private int _errorCount = 0;
        // 错误时间
        private DateTime _lastErrorTime = DateTime.MinValue;
        // 失败周期
        private int _failureCycle = 0;

        public UserStatePullTask()
        {
            // The default config asks for a one-second interval under the module name
            // "UserStatePullTask".
            Config = new WorkTaskConfig()
            {
                WorkName = "用户状态拉取",
                Module = "UserStatePullTask",
                Seconds = 1,
                State = true
            };
        }

        public WorkTaskConfig Config { get; set; }

        /// <summary>
        /// 声明一个事件
        /// </summary>
        public event Action<AjaxResult> OnTaskCompleted = null;

        /// <summary>
        /// 执行
        /// </summary>
        public async Task<AjaxResult> Do()
        {
            // Without a token no request is made and no failure is counted.
            if (SELBETROEnviroment.AccessToken == null)
                return AjaxResult.Error("请先打开简技进行登录", 500);

            var now = DateTime.Now;

            // For example, if the fifth exception happens at 10:00, the cycle becomes 1, and calls
            // before 10:03 return the cool-down error without contacting the server. Once the
            // cycle passes 3, GetCoolDownDuration returns null and no cool-down applies.
            var cd = GetCoolDownDuration();
            // 冷却期逻辑
            if (cd != null && now - _lastErrorTime < cd)
            {
                return AjaxResult.Error($"连续错误次数过多，正在冷却中，请{cd.Value.TotalMinutes}分钟后重试",500);
            }

            try
            {
                var user = await this.getUserState<List<UserStateDto>>(SELBETROEnviroment.AccessToken);
                if (user != null && !user.IsError)
                {
                    foreach (var item in user.Data)
                    {
                        // Module names match case-insensitively. A returned module with no config
                        // entry, with a disabled entry, or with no registered event is skipped.
                        var event_module = SELBETROEnviroment.MainConfig.WorkTasks.FirstOrDefault(w => w.Module.Equals(item.Module,StringComparison.OrdinalIgnoreCase));
                        if (event_module != null && event_module.State)
                        {
                            var result2 = SELBETROEnviroment.GetUserStateModuleEvent(event_module.Module);
                            if (result2 != null)
                            {
                                var result31 = result2.Invoke();
                                OnTaskCompleted?.Invoke(result31);
                            }
                        }
                    }
                    // A successful pull resets the consecutive-error count and
                    // _failureCycle. It also stamps _lastErrorTime, which the cool-down check
                    // measures from.
                    _errorCount = 0;
                    _failureCycle = 0;
                    _lastErrorTime = now;
                    return AjaxResult.Success("");
                }
                else
                {
                    // A null or error result ends here without calling HandleFailure, so it does
                    // not count toward a cool-down.
                    return AjaxResult.Error("没有获取到用户状态:" + user?.Message, 500);
                }
            }
            catch (Exception ex)
            {
                HandleFailure(now);
                var result = AjaxResult.Error("用户状态拉取失败: " + ex.Message,404);
                // HandleFailure has already run, so a count of 1 marks the first failure in a run;
                // only then is the error logged with its exception and sent to subscribers. After
                // five failures the count restarts, so the sixth failure again counts as a first.
                if (_errorCount == 1)
                {
                    LogHelper.Error(ex, "用户状态拉取失败");
                    OnTaskCompleted?.Invoke(result);
                }
                else
                {
                    LogHelper.Debug($"连续第 {_errorCount} 次失败，当前处于第 {_failureCycle} 次熔断周期");
                }
                return result;
            }
        }

        /// <summary>
        /// 获取冷却时间
        /// </summary>
        /// <returns></returns>
        private TimeSpan? GetCoolDownDuration()
        {
            switch (_failureCycle)
            {
                case 1: return new TimeSpan(0, 0, 3, 0);
                case 2: return new TimeSpan(0, 0, 10, 0);
                case 3: return new TimeSpan(0, 0, 30, 0);
                default: return default(TimeSpan?);
            }
        }

        /// <summary>
        /// 获取用户状态
        /// </summary>
        /// <typeparam name="T"></typeparam>
        private async Task<AjaxResult<T>> getUserState<T>(AccessToken acs) where T : class
        {
            var serverUrl = SELBETROEnviroment.MainConfig.RFServerUri;
            if (string.IsNullOrWhiteSpace(serverUrl))
            {
                return AjaxResult<T>.Error("简技服务器没有配置", 500);
            }

            // Each call builds its own handler and client; the using declaration disposes the
            // client when the method returns.
            var handler = new HttpClientHandler
            {
                AutomaticDecompression = System.Net.DecompressionMethods.None
            };

            using var http = new HttpClient(handler);
            var param = new
            {
            };
            // The body is an empty JSON object; the user's identity travels in the uid and jwt
            // headers on the content.
            var content = new StringContent(JsonHelper.ToJson(param));
            content.Headers.Add("uid", acs.UserId);
            content.Headers.Add("jwt", acs.JWTToken);
            content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            var response = await http.PostAsync(serverUrl + "/OS/UserState/userstate", content);
            if (response != null && response.IsSuccessStatusCode)
            {
                var result = response.Content.ReadAsStringAsync().Result;
                if (string.IsNullOrWhiteSpace(result))
                {
                    return AjaxResult<T>.Error("没有获取到用户状态", 500);
                }

                // An HTML page returned instead of JSON is logged and reported as an error rather
                // than parsed.
                if(result.Contains("<!doctype html>"))
                {
                    LogHelper.Debug(result);
                    return AjaxResult<T>.Error("获取用户状态失败", 500);
                }
                var obj = JsonHelper.ToObject<AjaxResult<T>>(result);
                if (obj != null && !obj.IsError && obj.Data != null)
                    return obj;
                LogHelper.Error("用户状态获取失败-" + obj?.Message);
                LogHelper.Debug($"{obj}");
                // A null here, or from the non-success branch, reaches Do as a failed result with
                // an empty message.
                return null;
            }
            else
            {
                LogHelper.Error($"用户状态获取失败-{response}");
                return null;
            }
        }

        /// <summary>
        /// 处理失败状态扭转
        /// </summary>
        private void HandleFailure(DateTime now)
        {
            _errorCount++;
            _lastErrorTime = now;

            if (_errorCount == 1)
            {
                LogHelper.Error("用户状态拉取失败");
            }
            else
            {
                LogHelper.Debug($"连续第 {_errorCount} 次失败");
            }

            // For example, errors 1 to 4 only raise the count; the fifth raises _failureCycle by
            // one and resets the count to 0.
            if (_errorCount >= 5)
            {
                _failureCycle++;
                _errorCount = 0;
                LogHelper.Warn($"进入第 {_failureCycle} 次熔断周期");
            }
        }
    }
}
