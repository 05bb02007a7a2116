namespace DrabeNex.DccShare;

/// <summary>
/// A file record the client sends when it registers (WorkProjectFileUpload) or saves
/// (WorkProjectFileSave) a file: the server record's own members (ID, CatID, Title, Ext, CheckMD5,
/// MimeType, AuthType, Length, SavePath, Description, LastSignTime, SetVersion).
/// </summary>
public class WorkFileSubmitInfo : WorkProjectFileServerInfo
{
}
