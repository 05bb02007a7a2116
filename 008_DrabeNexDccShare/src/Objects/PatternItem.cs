/*
 * Parses one placeholder token such as "[src.field@dic??def]" into its parts. The static Paste
 * strips outer brackets or braces, then the instance Paste splits off a default after "??" or
 * "||", a dictionary code after "@", and a source name before ".".
 */
namespace DrabeNex.DccShare.Objects;

public record PatternItem
{
    readonly List<string> _defaultCodes = ["??", "||"];

    public string Text { get; set; } = string.Empty;

    public string FieldName { get; set; } = string.Empty;

    public string SourceName { get; set; } = string.Empty;

    public string DicCode { get; set; } = string.Empty;

    public static PatternItem Paste(string text)
    {
        var patternItem = new PatternItem
        {
            Text = text,
            FieldName = text.TrimStart('[').TrimEnd(']').TrimStart('{').TrimEnd('}')
        };

        patternItem.Paste();

        return patternItem;
    }

    public string DefaultValue { get; set; } = string.Empty;

    public bool HasDefault { get; set; }

    public void Paste()
    {
        if (_defaultCodes.Exists(FieldName.Contains))
        {
            // The order matters. For "a.b@c??x" the default "x" is split off first, then "c",
            // which leaves SourceName "a" and FieldName "b". Only the first two pieces of each
            // split are kept.
            var values = FieldName.Split([.. _defaultCodes], StringSplitOptions.None);

            FieldName = values[0];
            HasDefault = true;
            DefaultValue = values.Length > 1 ? values[1] : "";
        }

        if (FieldName.Contains("@"))
        {
            var values = FieldName.Split('@');

            DicCode = values[1];
            FieldName = values[0];
        }

        if (FieldName.Contains("."))
        {
            var values = FieldName.Split('.');

            SourceName = values[0];
            FieldName = values[1];
        }
    }
}
