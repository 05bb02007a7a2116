/*
 * A signed-in user's session as the service returns it (POST /OS/GetCurrentSession answers with its
 * Session of the same members); the client only checks that one comes back.
 */
namespace DrabeNex.DccShare;

public class Session
{
    public string AppId { get; set; } = "";
    public string ClientId { get; set; } = "";
    public string UserId { get; set; } = "";
    public string Username { get; set; } = "";
    public string DisplayName { get; set; } = "";
    public string Scope { get; set; } = "";
    public int Sex { get; set; }
    public List<int> UserType { get; set; } = new List<int>();
    public int Status { get; set; }
    /// <summary>Issue time as the service encodes it.</summary>
    public int Time { get; set; }
    /// <summary>Minutes until expiry; 0 never expires.</summary>
    public int Timeout { get; set; }
    public List<string> Roles { get; set; } = new List<string>();
    public Dictionary<string, string> Data { get; set; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
}
