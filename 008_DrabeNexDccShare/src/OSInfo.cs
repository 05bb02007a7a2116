/*
 * The document server's self-description as the client receives it from GET /OS/Info (the service
 * answers with its own OSInfo of the same shape): name, device, version, host address and the web
 * apps it hosts. The client also keeps these in its server history (Data/os.dat) and mapping file.
 */
namespace DrabeNex.DccShare;

public class OSInfo
{
    public string Name { get; set; } = "";
    public string DeviceId { get; set; } = "";
    public int ClientConsole { get; set; }
    public Version Version { get; set; } = new Version(0, 0);
    /// <summary>The server's address as it names itself, e.g. http://10.0.0.5:5000.</summary>
    public string Host { get; set; } = "";
    public string Company { get; set; } = "";
    public string HomePage { get; set; } = "";
    public string Sologan { get; set; } = "";
    public string Logo { get; set; } = "";
    public string Copyright { get; set; } = "";
    public string Icp { get; set; } = "";
    public List<AppDto> AppList { get; set; } = new List<AppDto>();
}

/// <summary>
/// A web app hosted by the server. The client opens BaseUrl + HomePage in a window of Width x Height
/// (its own size when these are null; the service does not send them).
/// </summary>
public class AppDto
{
    public string AppID { get; set; } = "";
    public string AppHostType { get; set; } = "";
    public string Icon { get; set; } = "";
    public string Cover { get; set; } = "";
    public string AppName { get; set; } = "";
    public string Group { get; set; } = "";
    public Dictionary<string, string> ConfigInfo { get; set; } = new Dictionary<string, string>();
    public string AppDesc { get; set; } = "";
    public string Domain { get; set; } = "";
    public string HomePage { get; set; } = "";
    public string BaseUrl { get; set; } = "";
    public string MasterUserId { get; set; } = "";
    public DateTime AddTime { get; set; }
    public int? Width { get; set; }
    public int? Height { get; set; }
}
