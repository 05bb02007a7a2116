/*
 * Holds an upload's extension, save path and handle, each defaulting to empty.
 */
namespace DrabeNex.DccShare;

public class RFFileUploadResult
{
   public string ext { get; set; } = "";
   public string savePath { get; set; } = "";
   public string uploadHandle { get; set; } = "";
}
