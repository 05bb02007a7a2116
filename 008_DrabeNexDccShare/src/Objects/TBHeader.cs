/*
 * Builds column captions for a header block. Each column's caption joins its cells' range texts
 * with JoinKeyChar after filtering each text through KeyPattern, which by default keeps the text
 * between the first '(' and the last ')'. For the Simple header type spanning more than one row,
 * the caption is then replaced by the last non-blank cell value.
 */
using DrabeNex.DccShare.Enums;
using System.Text.RegularExpressions;

namespace DrabeNex.DccShare.Objects;

/// <summary>
/// Csv，Excel，Word的表头结构
/// </summary>
public class TBHeader
{
    /// <summary>
    /// ? 每列数据结构，包含6种属性
    /// </summary>
    public List<TBColumn> Columns { get; set; } = [];

    public HeaderType HeaderType { get; set; } = HeaderType.Full;

    public string JoinKeyChar { get; set; } = string.Empty;

    public string KeyPattern { get; set; } = @"(?<=\()(.*)(?=\))";

    public int EndRowIndex { get; set; }

    public bool IsOnlyPattern { get; set; }

    public int StartRowIndex { get; set; }

    public static (int row, int column, string address) GetRowAndColumnIndex(string address)
    {
        return (0, 0, "");
    }

    public virtual void UpdateCaption()
    {
        Columns?.ForEach(t =>
        {
            UpdatePathValue(t);
        });

        if (HeaderType == HeaderType.Full)
        {
            return;
        }

        if (EndRowIndex == StartRowIndex)
        {
            return;
        }

        if (HeaderType == HeaderType.Simple)
        {
            Columns?.ForEach(t => t.Caption = t.Cells?.LastOrDefault(c => !string.IsNullOrWhiteSpace(c.Value))?.Value ?? string.Empty);
        }
    }

    string SetPattern(string value)
    {
        if (string.IsNullOrWhiteSpace(KeyPattern) || string.IsNullOrWhiteSpace(value))
        {
            return value;
        }

        // All matches are concatenated. With no match, the whole text is kept unless IsOnlyPattern
        // is set, in which case it is dropped. For example, "Amount (Yuan)" gives "Yuan".
        var result = Regex.Matches(value, KeyPattern);

        if (result == null || result.Count == 0)
        {
            return IsOnlyPattern ? "" : value;
        }

        var str = "";

        foreach (Match item in result)
        {
            str += item.Value;
        }

        return str;
    }

    void UpdatePathValue(TBColumn column)
    {
        // Blank results are removed before joining, so they add no empty separators.
        var lists = column.Cells.ConvertAll(t => SetPattern(t.Range?.Value ?? string.Empty)).FindAll(t => !string.IsNullOrWhiteSpace(t));

        column.Caption = string.Join(JoinKeyChar, lists);
    }
}
