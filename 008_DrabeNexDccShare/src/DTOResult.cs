namespace DrabeNex.DccShare;

/// <summary>
/// A detail reply whose record is in Result, as the service's file detail
/// (WorkProjectFileDetail answers a WorkProjectFileInfoModel: Result plus logs, catalogs and project).
/// </summary>
public class DTOResult<T>
{
    public T Result { get; set; }
}
