namespace DrabeNex.DccShare;

/// <summary>
/// Settings the document server hands to the client (its name, address and upload limits); the
/// client holds one in SELBETROEnviroment.ServiceConfig.
/// </summary>
public class FromServiceConfigDto
{
    public string Name { get; set; } = "";
    public string Host { get; set; } = "";
    public string UploadUrl { get; set; } = "";
    public long MaxUploadSize { get; set; }
    public Dictionary<string, string> Settings { get; set; } = new Dictionary<string, string>();
}
