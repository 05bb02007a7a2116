/*
 * Lists the stages and end states of a file upload.
 */
namespace DrabeNex.DccShare.FileUploader;

public enum UploadStatus
{
    Starting,
    Uploading,
    Completed,
    Error,
    Cancelled
}
