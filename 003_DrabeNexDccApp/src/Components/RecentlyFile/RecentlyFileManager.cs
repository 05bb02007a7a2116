/*
 * The recently opened files of the current document server, kept by the shared RecentlyFileStore
 * (one list per server, JSON in Data/recent.dat). The grid of WorkRecentlyFileFrm binds to the rows
 * of Files, which carry the columns it shows.
 */
using DrabeNex.DccShare;
using DrabeNex.DccShare.Files;

namespace DrabeNex.DccApp.Components.RecentlyFile
{
    /// <summary>One row of the recent-files grid.</summary>
    public class RecentlyFileItem
    {
        public string WorkFileId { get; set; } = "";
        public string ProjectId { get; set; } = "";
        public string ProjectName { get; set; } = "";
        public string Title { get; set; } = "";
        public string Ext { get; set; } = "";
        public string LocalFileName { get; set; } = "";
        public DateTime Time { get; set; }

        public static RecentlyFileItem From(WorkProjectFileServerInfo file) => new RecentlyFileItem
        {
            WorkFileId = file.ID,
            ProjectId = file.ProjectID ?? "",
            ProjectName = file.ProjectName ?? "",
            Title = file.Title ?? "",
            Ext = file.Ext ?? "",
            LocalFileName = file.LocalFileName ?? "",
            Time = file.AddTime,
        };
    }

    public sealed class RecentlyFileManager
    {
        private static readonly Lazy<RecentlyFileManager> _instance =
            new Lazy<RecentlyFileManager>(() => new RecentlyFileManager(Path.Combine(AppContext.BaseDirectory, "Data", "recent.dat")));

        private readonly RecentlyFileStore _store;

        public RecentlyFileManager(string filePath)
        {
            _store = new RecentlyFileStore(filePath);
        }

        public static RecentlyFileManager Instance => _instance.Value;

        public RecentlyFileStore Store => _store;

        /// <summary>The server the lists are kept for: the configured document server.</summary>
        public string Host => SELBETROEnviroment.MainConfig?.RFServerUri ?? "";

        public void Load() => _store.Load();

        public void Save() => _store.Save();

        /// <summary>Forgets every recent file (all servers) and saves.</summary>
        public void Reset() => _store.Reset();

        /// <summary>Adds the file (or refreshes its entry, newest first) for the current server and saves.</summary>
        public void TryAddOrUpdate(WorkProjectFileServerInfo file)
        {
            if (file == null || string.IsNullOrEmpty(file.ID)) return;
            _store.TryAddOrUpdate(Host, file);
        }

        /// <summary>Removes the file from the current server's list (saved by Save).</summary>
        public void TryRemove(string id) => _store.TryRemove(Host, id);

        /// <summary>The current server's recent files, newest first.</summary>
        public List<RecentlyFileItem> Files =>
            _store.GetRecent(Host).OrderByDescending(f => f.AddTime).Select(RecentlyFileItem.From).ToList();

        /// <summary>Loads the store and gives the current server's recent files.</summary>
        public List<RecentlyFileItem> GetCurrentRecentilyFiles()
        {
            _store.Load();
            return Files;
        }
    }
}
