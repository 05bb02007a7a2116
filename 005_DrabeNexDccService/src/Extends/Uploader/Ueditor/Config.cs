/*
 * The editor configuration: Data/ueditor.config.json beside the program, parsed once on first use.
 * GetString, GetStringList and GetInt read one top-level key and give "", an empty array or 0 when
 * the key is missing or has another shape. Root is the whole object, which ConfigHandler returns.
 */
using System.Text.Json;

namespace DrabeNex.DccService.Extends.Uploader.Ueditor
{
    public static class Config
    {
        private static readonly Lazy<JsonElement> _root = new(Load);

        public static JsonElement Root => _root.Value;

        public static string GetString(string key)
        {
            return Find(key) is { ValueKind: JsonValueKind.String } value ? value.GetString() ?? "" : "";
        }

        public static string[] GetStringList(string key)
        {
            if (Find(key) is not { ValueKind: JsonValueKind.Array } value)
                return Array.Empty<string>();
            return value.EnumerateArray()
                .Where(item => item.ValueKind == JsonValueKind.String)
                .Select(item => item.GetString() ?? "")
                .ToArray();
        }

        public static int GetInt(string key)
        {
            return Find(key) switch
            {
                { ValueKind: JsonValueKind.Number } value when value.TryGetInt32(out var number) => number,
                { ValueKind: JsonValueKind.String } value when int.TryParse(value.GetString(), out var number) => number,
                _ => 0
            };
        }

        private static JsonElement? Find(string key)
        {
            return Root.ValueKind == JsonValueKind.Object && Root.TryGetProperty(key, out var value) ? value : null;
        }

        private static JsonElement Load()
        {
            var path = Path.Combine(AppContext.BaseDirectory, "Data", "ueditor.config.json");
            var options = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
            using var document = JsonDocument.Parse(File.ReadAllText(path), options);
            return document.RootElement.Clone();
        }
    }
}
