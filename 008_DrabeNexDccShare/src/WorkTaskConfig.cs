namespace DrabeNex.DccShare;

/// <summary>A background task of the client: its name, the user-state module it polls, the period and whether it runs.</summary>
public class WorkTaskConfig
{
    public string WorkName { get; set; } = "";
    public string Module { get; set; } = "";
    /// <summary>Seconds between runs.</summary>
    public int Seconds { get; set; } = 60;
    /// <summary>Enabled.</summary>
    public bool State { get; set; }
}
