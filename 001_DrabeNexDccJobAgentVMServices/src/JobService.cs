/*
 * Runs the jobs the service writes for the agent before it starts it (AgentJobScriptBuilder: one
 * WorkAgentJobInfo a file, Data/Scripts/Jobs/<ID>.json under the folder the agent runs in). Each job
 * runs on its own Cron, with seconds as the TaskInfo page takes it ("0 0/5 * * * ?"): an HTTP GET
 * (Parameters in the query) or POST (Parameters as form fields) by JobActionType to its Url, relative
 * to the service address, with its Token in the jwt header the service's /OS API reads. A failing
 * call is logged and the job waits for its next time.
 */
using Cronos;
using DrabeNex.DccCore.Logs;
using DrabeNex.DccCore.Utility;
using DrabeNex.DccService.Framework.Core.DBAccess.Entities;

namespace DrabeNex.DccJobAgent.VMServices;

/// <summary>
/// The fields of the service's WorkAgentJobInfo that running a job needs.
/// </summary>
public class AgentJob
{
    public string Name { get; set; } = "";
    public JobActionType JobActionType { get; set; }
    public string Url { get; set; } = "";
    public Dictionary<string, string> Parameters { get; set; } = new();
    public string Token { get; set; } = "";
    public string Cron { get; set; } = "";
}

public class JobService(string hostUri, string folder) : BackgroundService
{
    private readonly HttpClient _client = new() { BaseAddress = Uri.TryCreate(hostUri, UriKind.Absolute, out var uri) ? uri : null };

    protected override Task ExecuteAsync(CancellationToken stoppingToken) =>
        Task.WhenAll(Directory.Exists(folder) ? Directory.GetFiles(folder, "*.json").Select(file => Run(file, stoppingToken)) : []);

    private async Task Run(string file, CancellationToken ct)
    {
        var job = JsonHelper.ToObject<AgentJob>(File.ReadAllText(file));
        if (job == null || !CronExpression.TryParse(job.Cron, CronFormat.IncludeSeconds, out var cron))
        {
            LogHelper.WriteErrorLine($"作业文件无法读取或周期表达式无效:{file}", "");
            return;
        }
        LogHelper.WriteInfoLine($"作业[{job.Name}]已加载:{job.Cron}", "");
        // Each time follows the later of the last one and now, so a call that outlasts the times
        // after it skips them. The wait goes a day at a time at most (Task.Delay takes under 50 days).
        var last = DateTimeOffset.Now;
        while (cron.GetNextOccurrence(last, TimeZoneInfo.Local) is { } next)
        {
            while (next > DateTimeOffset.Now)
            {
                await Task.Delay(TimeSpan.FromTicks(Math.Clamp((next - DateTimeOffset.Now).Ticks, 0, TimeSpan.TicksPerDay)), ct);
            }
            try
            {
                var form = new FormUrlEncodedContent(job.Parameters);
                using var request = job.JobActionType == JobActionType.Post
                    ? new HttpRequestMessage(HttpMethod.Post, job.Url) { Content = form }
                    : new HttpRequestMessage(HttpMethod.Get, job.Parameters.Count > 0 ? job.Url + (job.Url.Contains('?') ? "&" : "?") + await form.ReadAsStringAsync(ct) : job.Url);
                request.Headers.Add("jwt", job.Token);
                using var response = await _client.SendAsync(request, ct);
                response.EnsureSuccessStatusCode();
            }
            catch (Exception ex) when (!ct.IsCancellationRequested)
            {
                LogHelper.WriteErrorLine($"作业[{job.Name}]调用失败:{ex.Message}", "");
            }
            last = next > DateTimeOffset.Now ? next : DateTimeOffset.Now;
        }
    }
}
