using System.Linq;

/*
 * Keeps an INI file in memory as a map of sections to key/value pairs, with both levels matched
 * without regard to case. The constructor reads the file only if it already exists, so a new path
 * starts empty and the file first appears with the first change. Write, DeleteKey and
 * DeleteSection each rewrite the whole file through Save, so the disk copy follows every change.
 * Keys found before any section header go under the empty-string section, which Save writes
 * without a header.
 */
namespace DrabeNex.DccCore.Utility
{
    public class IniFile
    {
        /// <summary>
        /// Both the outer and the inner dictionaries use OrdinalIgnoreCase, so "[Main]" and
        /// "[main]" share one section, and "Port" and "port" are one key.
        /// </summary>
        private Dictionary<string, Dictionary<string, string>> _sections;

        public IniFile(string iniPath)
        {
            Path = iniPath;
            _sections = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);
            if (File.Exists(iniPath))
                Load();
        }

        public string Path { get; private set; }

        /// <summary>
        /// 获取 ini 文件内容中的所有 section
        /// </summary>
        public Dictionary<string, Dictionary<string, string>> Sections
        {
            // Hands out the live map, not a copy, so edits made through it reach disk only when
            // Save next runs.
            get { return _sections; }
        }

        /// <summary>
        /// 【删除项】删除指定的 key
        /// </summary>
        public void DeleteKey(string section, string key)
        {
            if (_sections.ContainsKey(section) && _sections[section].ContainsKey(key))
            {
                _sections[section].Remove(key);
                // Save runs only when something was actually removed, so deleting a missing key
                // leaves the file untouched.
                Save();
            }
        }

        /// <summary>
        /// 【清空项】删除指定 section 下的所有 key
        /// </summary>
        public void DeleteSection(string section)
        {
            if (_sections.ContainsKey(section))
            {
                _sections.Remove(section);
                Save();
            }
        }

        /// <summary>
        /// 【查询项】获取指定 section 下的 key 对应的 value，如果获取不到该 value 则获取指定默认值
        /// </summary>
        public string Read(string section, string key, string defaultValue = "")
        {
            if (_sections.ContainsKey(section) && _sections[section].ContainsKey(key))
                return _sections[section][key];
            return defaultValue;
        }

        /// <summary>
        /// 将内存中的内容保存到磁盘 ini 文件中
        /// </summary>
        public void Save()
        {
            // Opening a StreamWriter on the path replaces the file's content, so comments and
            // blank lines skipped by Load are lost. The empty-string section comes out first, and
            // the rest follow in the dictionary's enumeration order.
            using (var writer = new StreamWriter(Path))
            {
                foreach (var sectionPair in _sections.OrderBy(p => p.Key != ""))
                {
                    // The empty-string section holds keys that came before any header, so it is
                    // written with no "[...]" line, in the same shape Load read it.
                    if (sectionPair.Key != "")
                        writer.WriteLine("[" + sectionPair.Key + "]");

                    foreach (var keyValue in sectionPair.Value)
                        writer.WriteLine(keyValue.Key + "=" + keyValue.Value);

                    writer.WriteLine();
                }
            }
        }

        /// <summary>
        /// 【写入】在指定 section 下写入 key（如果已有该 key 就会覆盖原有的值）
        /// </summary>
        public void Write(string section, string key, string value)
        {
            if (!_sections.ContainsKey(section))
                _sections[section] = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

            _sections[section][key] = value;
            Save();
        }

        /// <summary>
        /// 磁盘中的 ini 文件加载到内存当中
        /// </summary>
        private void Load()
        {
            var lines = File.ReadAllLines(Path);
            string currentSection = null;

            foreach (var rawLine in lines)
            {
                var line = rawLine.Trim();
                if (string.IsNullOrEmpty(line) || line.StartsWith(";") || line.StartsWith("#"))
                    continue;

                // A header must fill the whole trimmed line, so "[Main]" gives section "Main". A
                // repeated header reuses the existing section, so later keys merge into it.
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    currentSection = line.Substring(1, line.Length - 2);
                    if (!_sections.ContainsKey(currentSection))
                        _sections[currentSection] = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    continue;
                }

                // A limit of 2 keeps any further '=' in the value, so "url=a=b" gives key "url"
                // and value "a=b". Lines with no '=' are dropped.
                var parts = line.Split(new[] { '=' }, 2);
                if (parts.Length == 2)
                {
                    var key = parts[0].Trim();
                    var val = parts[1].Trim();

                    if (currentSection == null)
                    {
                        currentSection = "";
                        if (!_sections.ContainsKey(currentSection))
                            _sections[currentSection] = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    }

                    // A key that appears again in the same section overwrites the earlier value.
                    _sections[currentSection][key] = val;
                }
            }
        }
    }
}
