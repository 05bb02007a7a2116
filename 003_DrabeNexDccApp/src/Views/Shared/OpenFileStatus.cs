/*
 * Stages of downloading and then opening a file, and a callback that takes a downloaded file's id
 * and path and returns a bool.
 */
namespace DrabeNex.DccApp.Views.Shared
{
    public delegate bool FileDownloaded(string fileId, string filePath);

    public enum OpenFileStatus
    {
        Un = 0,
        Downloading = 1,
        DownloadFailed = 2,
        Downloaded = 3,
        Openning = 4,
        Opened = 5,
        OpenFailed = 6
    }
}
