/*
 * Settings of one upload action: the allowed extensions (".png" style), the save path format, the
 * size limit in bytes and the request field. With Base64 set the field carries base64 text instead
 * of a file, and the upload is named Base64Filename.
 */
namespace DrabeNex.DccService.Extends.Uploader.Ueditor
{
    public class UploadConfig
    {
        public string[] AllowExtensions { get; set; } = Array.Empty<string>();
        public string PathFormat { get; set; } = "";
        public int SizeLimit { get; set; }
        public string UploadFieldName { get; set; } = "";
        public bool Base64 { get; set; }
        public string Base64Filename { get; set; } = "";
    }
}
