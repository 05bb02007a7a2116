using DrabeNex.DccCore.Utility;

namespace DrabeNex.DccApp.Utility
{
    /// <summary>File helpers of the client.</summary>
    public static class FileUtility
    {
        /// <summary>
        /// The file's MD5 as lower-case hex (the form the upload sends as "&lt;id&gt;md5" and compares,
        /// ignoring case, with the server's CheckMD5).
        /// </summary>
        public static string GenerateFileMD5(string path) => FileHelper.ComputeFileMd5(path).ToLowerInvariant();
    }
}
