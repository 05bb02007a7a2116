/*
 * Upload outcome codes: 0 means success, negative values are specific failures, and 1 means
 * unknown.
 */
namespace DrabeNex.DccService.Extends.Uploader.Ueditor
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
