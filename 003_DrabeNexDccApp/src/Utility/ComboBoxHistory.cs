using DrabeNex.DccCore.Utility;

namespace DrabeNex.DccApp.Utility
{
    /// <summary>
    /// The values entered in a combo box, newest first, kept as JSON in
    /// data/history/&lt;key&gt;.json (at most 20).
    /// </summary>
    public class ComboBoxHistory
    {
        private const int MaxCount = 20;
        private readonly string _file;

        public ComboBoxHistory(string key)
        {
            Key = key;
            _file = Path.Combine(PathHelper.DataPath, "history", key + ".json");
        }

        public string Key { get; }

        public List<string> History { get; private set; } = new List<string>();

        public void Load()
        {
            History = File.Exists(_file) ? JsonHelper.ToObject<List<string>>(File.ReadAllText(_file)) ?? new List<string>() : new List<string>();
        }

        /// <summary>Puts the value first (once) and saves; blank values are ignored.</summary>
        public void AddToHistory(string value)
        {
            if (string.IsNullOrWhiteSpace(value)) return;
            History.RemoveAll(v => string.Equals(v, value, StringComparison.OrdinalIgnoreCase));
            History.Insert(0, value);
            if (History.Count > MaxCount) History.RemoveRange(MaxCount, History.Count - MaxCount);
            Directory.CreateDirectory(Path.GetDirectoryName(_file)!);
            File.WriteAllText(_file, JsonHelper.ToJson(History));
        }
    }
}
