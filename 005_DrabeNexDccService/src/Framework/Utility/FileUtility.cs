/*
 * Folder copies for packaging: every file and sub-folder, overwriting what is there.
 */
using DrabeNex.DccCore.Utility;

namespace DrabeNex.DccService.Framework.Utility
{
    public static class FileUtility
    {
        public static void CopyDir(string sourceDir, string destinationDir)
        {
            PathHelper.CopyDirectory(sourceDir, destinationDir, true);
        }
    }
}
