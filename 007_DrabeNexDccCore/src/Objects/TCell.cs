/*
 * Holds one template cell and turns its pattern text into a fillable template. SetPatterns strips
 * column directives, extracts bracketed or braced tokens into PatternItem objects, copies the
 * first token's source and field to the owning column, and saves the result as the reset point.
 * Each fill then calls Reset and replaces every token with a value looked up by field name, so the
 * same cell can be filled again for every data row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DrabeNex.DccCore.Offices;
using DrabeNex.DccCore.Utility;

namespace DrabeNex.DccCore.Objects;

/// <summary>
/// 模板单元格
/// </summary>
public class TBCell
{
    /// <summary>
    /// 列数据
    /// </summary>
    public TBColumn Column { get; set; }

    /// <summary>
    /// 列索引
    /// </summary>
    public int ColumnIndex { get; set; }

    /// <summary>
    /// 列名称
    /// </summary>
    public string ColumnName { get; set; }

    /// <summary>
    /// 模式名称
    /// </summary>
    public string PatternName { get; set; }


    /// <summary>
    /// 模式集合
    /// </summary>
    public List<PatternItem> Patterns { get; set; }
    /// <summary>
    /// Snapshot of PatternValue taken at the end of SetPatterns; Reset copies it back, so
    /// replacements from one fill never carry into the next.
    /// </summary>
    string _PatternValue = "";

    /// <summary>
    /// 模式值
    /// </summary>
    public string PatternValue { get; set; }


    /// <summary>
    /// 单元格所在区域
    /// </summary>
    public RangeCell Range { get; set; }

    /// <summary>
    /// 行索引
    /// </summary>
    public int RowIndex { get; set; }

    /// <summary>
    /// 单元格值
    /// </summary>
    public string Value { get; set; }
    /// <summary>
    /// The base version always returns the default of TCell.
    /// </summary>
    public virtual TCell GetCell<TCell>()
    {
        return default(TCell);
    }

    /// <summary>
    /// Returns the filled text, or empty when it is blank. Text that still holds a '[' is returned
    /// unchanged; otherwise the formats "0.0" and "0.0%" are rewritten in place to "0" and "0%".
    /// </summary>
    public string GetPatternValue()
    {
        if (string.IsNullOrWhiteSpace(PatternValue)) return "";
        if (PatternValue.Contains("[")) return PatternValue;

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
    /// Accepts a key equal to the field name, to ':' plus the name, or to the name in square
    /// brackets, all ignoring case. An entry with a blank key counts as not found, and a null value
    /// removes the token from the text.
    /// </summary>
    public string GetPatternValue<T>(Dictionary<string, T> data, string sourceName = "")
    {
        if (data == null) return "";
        Reset();
        return GetPatternValue(k =>
        {
            var pair = data.FirstOrDefault(t => t.Key.Equals(k, StringComparison.OrdinalIgnoreCase)
                || t.Key.Equals(":" + k, StringComparison.OrdinalIgnoreCase)
                || t.Key.Equals("[" + k + "]", StringComparison.OrdinalIgnoreCase));
            if (!string.IsNullOrWhiteSpace(pair.Key)) return (true, pair.Value?.ToString());
            return (false, "");
        }, sourceName);
    }

    /// <summary>
    /// Tokens whose SourceName differs from a non-blank sourceName are skipped. A missing field
    /// falls back to the token's own default, then to the shared OfficeHelper default; with
    /// neither, the token text stays in the output.
    /// </summary>
    public string GetPatternValue(Func<string, (bool, string)> getValue, string sourceName = "")
    {
        if (getValue != null && Patterns != null)
        {
            Patterns?.ForEach(pi =>
            {
                if (!string.IsNullOrWhiteSpace(sourceName) && !sourceName.Equals(pi.SourceName, StringComparison.OrdinalIgnoreCase)) return;

                var (found, value) = getValue(pi.FieldName);
                if (!found)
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
                // Replaces every occurrence of the token's Text, so repeated tokens are filled
                // together.
                PatternValue = PatternValue.Replace(pi.Text, value);
            });
        }
        return GetPatternValue();
    }

    public void Reset()
    {
        PatternValue = _PatternValue;
    }

    /// <summary>
    /// Blank or "{}" clears the pattern, and text ending in '.' only names the column's owner, so
    /// "orders." sets OwerName to "orders". Otherwise the steps run in order: column directives are
    /// stripped first so they never end up inside a token, and the snapshot is taken last so Reset
    /// restores the stripped text.
    /// </summary>
    public void SetPatterns(string value)
    {
        if (string.IsNullOrWhiteSpace(value) || value == "{}")
        {
            PatternName = "";
            PatternValue = "";
            _PatternValue = "";
            Patterns = null;
            return;
        }
        if (value.EndsWith("."))
        {
            PatternName = "";
            PatternValue = "";
            _PatternValue = "";
            Patterns = null;
            if (Column != null) Column.OwerName = value.TrimEnd('.');
            return;
        }
        PatternName = value;
        PatternValue = value;
        PasteColumn();
        var values = PasteValue();
        Patterns = values?.ConvertAll<PatternItem>(PatternItem.Paste);
        PasteTable();
        _PatternValue = PatternValue;
    }

    private void PasteColumn()
    {
        if (Column == null) return;

        // A "={0}" marker flags the column as a condition column and is removed from the text.
        if (PatternValue.Contains("={0}"))
        {
            Column.IsCondition = true;
            PatternValue = PatternValue.Replace("={0}", "");
        }
        // Text after "$M" sets merge row counts: "[qty]$M2_3" leaves "[qty]" and calls
        // SetEachRows("2_3"), while a bare "[qty]$M" only turns on IsMerge.
        if (PatternValue.Contains("$M"))
        {
            var array = PatternValue.Split(new[] { "$M" }, StringSplitOptions.None);
            PatternValue = array[0];
            if (array.Length == 1 || string.IsNullOrWhiteSpace(array[1]))
            {
                Column.IsMerge = true;
                return;
            }
            Column.SetEachRows(array[1]);
        }
    }

    private void PasteTable()
    {
        if (Column == null) return;

        // The first token with a source or field name decides which source and field the whole
        // column maps to.
        var pattern = Patterns?.FirstOrDefault(p => !string.IsNullOrWhiteSpace(p.SourceName) || !string.IsNullOrWhiteSpace(p.FieldName));
        if (pattern == null) return;
        Column.OwerName = pattern.SourceName;
        Column.FieldName = pattern.FieldName;
    }

    private List<string> PasteValue()
    {
        // Square-bracket tokens take precedence; braces are searched only when no '[' is present,
        // and text with neither becomes a single token.
        if (PatternValue.Contains("[")) return RegexHelper.GetMatchString(PatternValue, @"\[([^\[\]]*)\]");
        if (PatternValue.Contains("{")) return RegexHelper.GetMatchString(PatternValue, @"\{([^\{\}]*)\}");
        return [PatternValue];
    }
}
/// <summary>
/// Adds the underlying spreadsheet cell object, of type TCell, to the template cell data.
/// </summary>
public class ExcelCell<TCell>:TBCell
{
    public TCell Cell { get; set; }
}
