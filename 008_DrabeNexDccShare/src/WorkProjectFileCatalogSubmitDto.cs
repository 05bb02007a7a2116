namespace DrabeNex.DccShare;

/// <summary>A new catalog (folder) of a project, as WorkProjectFileCategorySave takes it.</summary>
public class WorkProjectFileCatalogSubmitDto
{
    public string Name { get; set; } = "";
    public string ProjectID { get; set; } = "";
    public string ParentID { get; set; } = "";
}
