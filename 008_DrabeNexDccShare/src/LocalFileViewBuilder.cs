/*
 * Turns a file-server record into an anonymous view object with permission flags, a formatted
 * version and time, and an icon category key. GetExtensionType maps an extension to that key.
 * ToView always passes type 1, so the folder branch is never taken from it.
 */
namespace DrabeNex.DccShare;

public static class LocalFileViewBuilder
{
    public static object ToView(WorkProjectFileServerInfo item, LocalState state, string statusMsg = "新建")
    {
        // Because enable is fixed at true, canDown and canCompare are always true, and canUp
        // depends only on Status being 1 or 10.
        var enable = true;
        // For example, BigVersion 2 and Version 5 give versionView "2.05".
        return new
        {
            isDir = 1,
            scode = item.SerialCode,
            id = item.ID,
            pid = item.ProjectID,
            parentId = item.CatID,
            fileName = item.Title,
            bversion = item.BigVersion,
            sversion = item.Version,
            versionView = $"{item.BigVersion}.{item.Version:D2}",
            timeString = item.AddTime.ToString("yyyy-MM-dd HH:mm:ss"),
            authType = item.AuthType,
            status = item.Status,
            statusStr = statusMsg,
            ext = item.Ext,
            etype = GetExtensionType(1, item.Ext),
            canDown = enable,
            canUp = enable && (item.Status == 1 || item.Status == 10),
            canCompare = enable,
            isCompared = false,
            localState = state,
            downState = false
        };
    }

    public static string GetExtensionType(int type, string ext)
    {
        // Type 0 returns the folder key whatever the extension is.
        if (type == 0)
        {
            return "wenjianjia";
        }
        if (string.IsNullOrWhiteSpace(ext))
        {
            return "weizhi";
        }
        // Dots are trimmed only at the ends and the result is lowercased, so ".DWG" becomes "dwg"
        // and maps to "cad".
        ext = ext.Trim('.').ToLowerInvariant();
        var cadSet = new[] { "dwg", "dws", "dwt", "dxf" };
        if (cadSet.Contains(ext)) return "cad";
        var cad3DSet = new List<string> { "nwd", "nwf", "nwc", "vue", "stp", "step" };
        if (cad3DSet.Contains(ext)) return "a-3D";
        var imageSet = new[] { "jpg", "jpeg", "png", "gif", "bmp", "tif", "tiff", "webp", "svg", "heif", "heic", "raw" };
        if (imageSet.Contains(ext)) return "tupian";
        var zipSet = new[] { "zip", "rar", "arj", "gz", "z", "tar.gz", "tgz", "7z", "bz2", "tar.bz2", "xz", "lzma" };
        if (zipSet.Contains(ext)) return "yasuobao";
        // Any extension not listed in the sets or this switch, such as "pptx", falls back to
        // "weizhi", the same key used for a blank extension.
        return ext switch
        {
            "doc" or "docx" => "word",
            "xls" or "xlsx" => "excel",
            "pdf" => "PDF",
            "ppt" => "PPT",
            "txt" => "TXT",
            _ => "weizhi",
        };
    }
}
