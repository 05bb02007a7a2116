namespace DrabeNex.DccShare;

/// <summary>
/// Which program opens files of an extension: ExecutePath with Arguments ("{0}" or "%1" stand for
/// the file; without either the file is appended).
/// </summary>
public class FileAssociationSetting
{
    public string Name { get; set; } = "";
    /// <summary>Extensions, e.g. ".pdf" or ".doc;.docx".</summary>
    public string Ext { get; set; } = "";
    public string ExecutePath { get; set; } = "";
    public string Arguments { get; set; } = "";
}
