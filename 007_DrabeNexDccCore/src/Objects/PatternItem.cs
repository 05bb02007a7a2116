/*
 * Parses one placeholder token from a template cell into its field name, source name, dictionary
 * code and default value. The static Paste strips the outer brackets or braces, then the instance
 * Paste splits off the default first, then the @ code, then the source prefix, with each step
 * narrowing FieldName.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DrabeNex.DccCore.Objects;

public record PatternItem
{
    public string Text { get; set; }

    public string FieldName { get; set; }

    public string SourceName { get; set; }

    public string DicCode { get; set; }

    /// <summary>
    /// Example: "[src.amt@d1??0]" is trimmed to "src.amt@d1??0", then gives DefaultValue "0",
    /// DicCode "d1", SourceName "src" and FieldName "amt".
    /// </summary>
    public static PatternItem Paste(string text)
    {
        var item = new PatternItem { Text = text, FieldName = text.TrimStart('[').TrimEnd(']').TrimStart('{').TrimEnd('}') };
        item.Paste();
        return item;
    }

    public string DefaultValue { get; set; }

    public bool HasDefault { get; set; } = false;

    private readonly List<string> _defaultCodes = ["??", "||"];

    public void Paste()
    {
        if (_defaultCodes.Exists(FieldName.Contains))
        {
            var array = FieldName.Split(_defaultCodes.ToArray(), StringSplitOptions.None);
            FieldName = array[0];
            HasDefault = true;
            DefaultValue = (array.Length > 1) ? array[1] : "";
        }

        if (FieldName.Contains("@"))
        {
            var array = FieldName.Split('@');
            DicCode = array[1];
            FieldName = array[0];
        }

        if (FieldName.Contains("."))
        {
            var array = FieldName.Split('.');
            SourceName = array[0];
            FieldName = array[1];
        }
    }
}
