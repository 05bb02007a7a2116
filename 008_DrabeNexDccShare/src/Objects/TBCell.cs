/*
 * Shared cell model for sheet, document and table sources that turns template text into fill-in
 * tokens. SetPatterns parses the text once: it strips column directives, extracts bracketed or
 * braced tokens into PatternItems, copies the first usable source and field name onto Column, and
 * saves the cleaned text as the original. The substituting GetPatternValue overloads then replace
 * each token with a looked-up value and finish through the parameterless overload.
 */
using DrabeNex.DccShare.Offices;
using DrabeNex.DccShare.Utitlity;

namespace DrabeNex.DccShare.Objects;

/// <summary>
/// 基础SheetCell，Sheet和Table的公共类
/// </summary>
public class TBCell
{
    /// <summary>
    /// ? 列对象
    /// </summary>
    public TBColumn? Column { get; set; }

    public string ColumnName { get; set; } = string.Empty;

    public int ColumnIndex { get; set; }

    public List<PatternItem>? Patterns { get; set; }

    /// <summary>
    /// Cleaned template saved at the end of SetPatterns. Reset copies it back, so a new fill starts
    /// from the placeholders rather than from already substituted text.
    /// </summary>
    private string _PatternValue = "";

    public string PatternName { get; set; } = string.Empty;

    public string PatternValue { get; set; } = string.Empty;

    /// <summary>
    /// ? 行数
    /// </summary>
    public int RowIndex { get; set; }

    /// <summary>
    /// ? 行和列标示
    /// </summary>
    public string Value { get; set; } = string.Empty;

    /// <summary>
    /// Excel和Word和Table分别重写类
    /// </summary>
    /// <typeparam name="TCell"></typeparam>
    /// <returns></returns>
    public virtual TCell? GetCell<TCell>() => default;

    public RangeCell Range { get; set; } = new RangeCell();

    /// <summary>
    /// Text that still holds a '[' token is returned unchanged. Otherwise the exact formats "0.0"
    /// and "0.0%" are rewritten in PatternValue itself as "0" and "0%". Blank text gives "".
    /// </summary>
    public string GetPatternValue()
    {
        if (string.IsNullOrWhiteSpace(PatternValue))
        {
            return "";
        }

        if (PatternValue.Contains('['))
        {
            return PatternValue;
        }

        if (PatternValue == "0.0")
        {
            PatternValue = "0";
        }
        else if (PatternValue == "0.0%")
        {
            PatternValue = "0%";
        }

        return PatternValue;
    }

    /// <summary>
    /// 替换数据库的PatternValue
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public string GetPatternValue<T>(Dictionary<string, T> data, string sourceName = "")
    {
        if (data == null)
        {
            return "";
        }

        Reset();

        return GetPatternValue((k) =>
        {
            // Key lookup ignores case and also accepts ":name" or "[name]" spellings, and the
            // first match wins. A hit is detected by a non-blank key, because the default pair
            // returned on no match has a null key.
            var dic = data.FirstOrDefault(t =>
                t.Key.Equals(k, StringComparison.OrdinalIgnoreCase) ||
                t.Key.Equals($":{k}", StringComparison.OrdinalIgnoreCase) ||
                t.Key.Equals($"[{k}]", StringComparison.OrdinalIgnoreCase));
            if (!string.IsNullOrWhiteSpace(dic.Key))
            {
                return (true, $"{dic.Value}");
            }

            return (false, "");
        }, sourceName);
    }

    /// <summary>
    /// This overload does not call Reset, so a repeated call substitutes into already filled text
    /// unless the caller resets first.
    /// </summary>
    public string GetPatternValue(Func<string, (bool result, string value)> getValue, string sourceName = "")
    {
        if (getValue != null && Patterns != null)
        {
            Patterns?.ForEach(pi =>
            {
                // When a sourceName is given, only tokens of that source are filled, and tokens
                // with no source are skipped too. A blank sourceName fills every token.
                if (!string.IsNullOrWhiteSpace(sourceName) && !sourceName.Equals(pi.SourceName, StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }

                var (result, value) = getValue.Invoke(pi.FieldName);
                // A missing value falls back to the token's own default, then to the global
                // default on OfficeHelper. With neither, the token text stays in place.
                if (!result)
                {
                    if (pi.HasDefault)
                    {
                        value = pi.DefaultValue;
                    }
                    else if (OfficeHelper.HasDefault)
                    {
                        value = OfficeHelper.DefaultValue;
                    }
                    else
                    {
                        return;
                    }
                }

                PatternValue = PatternValue.Replace(pi.Text, value ?? string.Empty);
            });
        }

        return GetPatternValue();
    }

    /// <summary>
    /// 重置原始值
    /// </summary>
    public void Reset() => PatternValue = _PatternValue;

    /// <summary>
    /// A blank value or "{}" clears the cell. A value ending in '.' also clears it, but stores the
    /// text without its trailing dots as the column's OwerName.
    /// </summary>
    public void SetPatterns(string value)
    {
        if (string.IsNullOrWhiteSpace(value) || value == "{}")
        {
            PatternName = "";
            PatternValue = "";
            _PatternValue = "";
            Patterns = [];
            return;
        }
        else if (value.EndsWith('.'))
        {
            PatternName = "";
            PatternValue = "";
            _PatternValue = "";
            Patterns = [];

            if (Column != null)
            {
                Column.OwerName = value.TrimEnd('.');
            }

            return;
        }
        else
        {
            PatternName = value;
            PatternValue = value;
        }

        // Directives are removed before tokens are extracted; otherwise the "{0}" in "={0}" would
        // be picked up as a brace token.
        PasteColumn();

        var patterns = PasteValue();

        Patterns = patterns?.ConvertAll(PatternItem.Paste) ?? [];

        PasteTable();

        _PatternValue = PatternValue;
    }

    void PasteColumn()
    {
        if (Column == null)
        {
            return;
        }

        if (PatternValue.Contains("={0}"))
        {
            Column.IsCondition = true;

            PatternValue = PatternValue.Replace("={0}", "");
        }

        // Text after "$M" configures merging. With nothing after it, IsMerge is set. Otherwise,
        // "Name$M2_1_3" keeps "Name" and passes "2_1_3" to SetEachRows.
        if (PatternValue.Contains("$M"))
        {
            var values = PatternValue.Split("$M");

            PatternValue = values[0];

            if (values.Length == 1 || string.IsNullOrWhiteSpace(values[1]))
            {
                Column.IsMerge = true;
            }
            else
            {
                Column.SetEachRows(values[1]);
            }
        }
    }

    void PasteTable()
    {
        if (Column == null)
        {
            return;
        }

        var pattern = Patterns?.FirstOrDefault(p => !string.IsNullOrWhiteSpace(p.SourceName) || !string.IsNullOrWhiteSpace(p.FieldName));

        if (pattern == null)
        {
            return;
        }

        Column.OwerName = pattern.SourceName;
        Column.FieldName = pattern.FieldName;
    }

    /// <summary>
    /// Only one token style is used per text, and square brackets take precedence over braces. Text
    /// with neither becomes a single token holding the whole value.
    /// </summary>
    List<string>? PasteValue()
    {
        if (PatternValue.Contains('['))
        {
            return RegexHelper.GetMatchString(PatternValue, "\\[([^\\[\\]]*)\\]") ?? [];
        }

        if (PatternValue.Contains('{'))
        {
            return RegexHelper.GetMatchString(PatternValue, "\\{([^\\{\\}]*)\\}") ?? [];
        }

        return [PatternValue];
    }
}
