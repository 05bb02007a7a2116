/*
 * Looks up a MIME type for a file extension in a fixed, case-insensitive table, after GetMimeType
 * has put the extension into the table's dotted form.
 */
namespace DrabeNex.DccApp.Utility
{
    /// <summary>The MIME type of a file extension (".pdf", "pdf"), application/octet-stream when unknown.</summary>
    public static class MimeTypeHelper
    {
        /// <summary>
        /// Keys all start with a dot and compare with OrdinalIgnoreCase, so ".PDF" and ".pdf" find
        /// the same entry; several extensions share one type, as ".jpg" and ".jpeg" do.
        /// </summary>
        private static readonly Dictionary<string, string> Types = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            [".txt"] = "text/plain",
            [".csv"] = "text/csv",
            [".htm"] = "text/html",
            [".html"] = "text/html",
            [".xml"] = "application/xml",
            [".json"] = "application/json",
            [".jpg"] = "image/jpeg",
            [".jpeg"] = "image/jpeg",
            [".png"] = "image/png",
            [".gif"] = "image/gif",
            [".bmp"] = "image/bmp",
            [".tif"] = "image/tiff",
            [".tiff"] = "image/tiff",
            [".svg"] = "image/svg+xml",
            [".pdf"] = "application/pdf",
            [".doc"] = "application/msword",
            [".docx"] = "application/vnd.openxmlformats-officedocument.wordprocessingml.document",
            [".xls"] = "application/vnd.ms-excel",
            [".xlsx"] = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet",
            [".ppt"] = "application/vnd.ms-powerpoint",
            [".pptx"] = "application/vnd.openxmlformats-officedocument.presentationml.presentation",
            [".zip"] = "application/zip",
            [".rar"] = "application/vnd.rar",
            [".7z"] = "application/x-7z-compressed",
            [".dwg"] = "image/vnd.dwg",
            [".dxf"] = "image/vnd.dxf",
            [".mp3"] = "audio/mpeg",
            [".mp4"] = "video/mp4",
        };

        public static string GetMimeType(string ext)
        {
            // Null, empty and all-whitespace input return the generic binary type without a
            // lookup.
            if (string.IsNullOrWhiteSpace(ext)) return "application/octet-stream";
            // A bare extension gets its dot here, so "docx" is looked up as ".docx"; surrounding
            // spaces are not trimmed.
            if (!ext.StartsWith(".")) ext = "." + ext;
            return Types.TryGetValue(ext, out var type) ? type : "application/octet-stream";
        }
    }
}
