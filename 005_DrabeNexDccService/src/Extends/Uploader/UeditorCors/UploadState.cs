/*
 * The same outcome codes for this uploader: success is 0, failures are negative, and unknown is 1.
 */
namespace DrabeNex.DccService.Extends.Uploader.UeditorCors
{
    public enum UploadState
    {
        Success = 0,
        SizeLimitExceed = -1,
        TypeNotAllow =-2,
        FileAccessError = -3,
        NetworkError = -4,
        Unknown = 1,
    }
}
