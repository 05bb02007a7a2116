/*
 * Groups page ids with a chosen project, its file catalog and its server file entries.
 */
namespace DrabeNex.DccShare;

public class SelectedMap
{
    public string PageId { get; set; } = String.Empty;
    public string AssignPageId { get; set; } = String.Empty;
    public WorkProjectFileCatalog ProjectFileCatalog { get; set; } = new WorkProjectFileCatalog();
    public WorkProjectInfo ProjectInfo { get; set; } = new WorkProjectInfo();
    public List<WorkProjectFileServerInfo> Files { get; set; } = new List<WorkProjectFileServerInfo>();


    /// <summary>
    /// Replaces the project and catalog objects but empties Files in place, so that list instance
    /// is kept; page ids stay unchanged.
    /// </summary>
    public void Reset()
    {
        ProjectInfo = new WorkProjectInfo();
        ProjectFileCatalog = new WorkProjectFileCatalog();
        Files.Clear();
    }
}
