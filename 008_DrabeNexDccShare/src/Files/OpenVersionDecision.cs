namespace DrabeNex.DccShare.Files;

//图纸打开前的版本判断结论。
//Current：本地版本就是服务器最新版本。
//StalePdfCopy：SwDraw 中的图纸是启用只读 PDF 查看的旧版本。
//StaleUnsupported：SwDraw 中的图纸是不能只读 PDF 查看的旧版本。
//LocalChanged：本地图纸存在未上传修改。
//ServerUnavailable：无法确认服务器最新版本。
public enum OpenVersionDecision
{
    /// <summary>
    /// Only Current means the local copy may be opened as is without further checks.
    /// </summary>
    Current,
    StalePdfCopy,
    StaleUnsupported,
    LocalChanged,
    ServerUnavailable
}
