namespace DrabeNex.DccShare;

/// <summary>
/// The record the client keeps beside a file it fetched (a JSON log file): which server file it is,
/// where it was saved, its hash and when.
/// </summary>
public class AppStoreFileInfo
{
    public string ID { get; set; } = "";
    public string FileName { get; set; } = "";
    public string LocalPath { get; set; } = "";
    public string CheckMD5 { get; set; } = "";
    public long Length { get; set; }
    public string Version { get; set; } = "";
    public DateTime DownloadTime { get; set; }
}
