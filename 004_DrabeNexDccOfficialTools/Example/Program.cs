/*
 * Example: does the client main window's part before it opens an office tool. The files named on
 * the command line become the selection the tools read (TemporaryData.Instance.SelectedMap.Files),
 * then the named tool opens as the main window's handler opens it.
 * Usage: DrabeNex.DccOfficialTools.Example.exe replace|transmittal|collaboration|print <file>...
 */
using DrabeNex.DccCore;
using DrabeNex.DccShare;
using DrabeNex.DccOfficialTools.AdvanceReplacer;
using DrabeNex.DccOfficialTools.DeliveryList;
using DrabeNex.DccOfficialTools.MultiPersonCollaboration;
using DrabeNex.DccOfficialTools.TemplatePrint;

internal static class Program
{
    [STAThread]
    private static int Main(string[] args)
    {
        Func<Form>? open = args.FirstOrDefault() switch
        {
            "replace" => () => new AdvanceReplaceFrm(),
            "transmittal" => () => new DeliveryListSelectFrm(),
            "collaboration" => () => new MultiPersonCollaborationFrm(),
            "print" => () => new FilePrinterFrm(),
            _ => null
        };
        if (open == null)
        {
            Console.Error.WriteLine("usage: DrabeNex.DccOfficialTools.Example.exe replace|transmittal|collaboration|print <file>...");
            return 2;
        }
        foreach (var path in args.Skip(1).Select(Path.GetFullPath))
        {
            TemporaryData.Instance.SelectedMap.Files.Add(new WorkProjectFileServerInfo
            {
                ID = Guid.NewGuid().ToString(),
                Title = Path.GetFileNameWithoutExtension(path),
                Ext = Path.GetExtension(path),
                LocalFileName = path,
                SavePath = path
            });
        }
        // 协作和打印与主窗口一样需要先选择文件
        if (args[0] is "collaboration" or "print" && TemporaryData.Instance.SelectedMap.Files.Count == 0)
        {
            Console.Error.WriteLine("请先选择文件");
            return 1;
        }
        ApplicationConfiguration.Initialize();
        open().ShowDialog();
        return 0;
    }
}
