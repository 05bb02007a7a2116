/*
 * Builds column captions from a header block that may span several rows. UpdateCaption first
 * joins, for each column, the range values of its cells, keeping only the KeyPattern matches where
 * there are any. Then, for the Last header type on a multi-row header, it replaces that caption
 * with the column's last non-blank cell value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DrabeNex.DccCore.Enums;

namespace DrabeNex.DccCore.Objects;

/// <summary>
/// 模板表头
/// </summary>
public class TBHeader
{


    /// <summary>
    /// 表头列数据
    /// </summary>
    public List<TBColumn> Columns { get; set; }

    /// <summary>
    /// 表头终止行
    /// </summary>
    public int EndRowIndex { get; set; }

    /// <summary>
    /// 表示设置表头时只用模式开头
    /// </summary>
    public bool IsOnlyPattern { get; set; }

    public string JoinKeyChar { get; set; }

    /// <summary>
    /// 表头起始行
    /// </summary>
    public int StartRowIndex { get; set; }

    /// <summary>
    /// 表头类型
    /// </summary>
    public HeaderType HeaderType { get; set; } = HeaderType.Full;

    /// <summary>
    /// The greedy match takes the text between the first '(' and the last ')', so "Amount (kg)"
    /// yields "kg".
    /// </summary>
    public string KeyPattern { get; set; } = @"(?<=\()(.*)(?=\))";

    /// <summary>
    /// 获取单元格地址行索引与列索引
    /// </summary>
    public static (int rowIndex, int columnIndex, string adress) GetRowAndColumnIndex(string address)
    {
        if (string.IsNullOrWhiteSpace(address)) return (0, 0, "");

        return (0, 0, "");
    }
    /// <summary>
    /// 更新表头
    /// </summary>
    public virtual void UpdateCaption()
    {
        Columns?.ForEach(t =>
        {

            UpdatePathValue(t);


        });//更新列标题
        if (HeaderType == HeaderType.Full) return;
        if (EndRowIndex == StartRowIndex) return;

        if (HeaderType == HeaderType.Last)
        {
            Columns?.ForEach(t => { t.Caption = t.Cells?.LastOrDefault(c => !string.IsNullOrWhiteSpace(c.Value))?.Value; });
        }



    }



    /// <summary>
    /// Concatenates every match; with no match the text is kept, or dropped when IsOnlyPattern is
    /// set. Blank input or a blank pattern returns the input unchanged.
    /// </summary>
    private string SetPattern(string? value)
    {
        if (string.IsNullOrWhiteSpace(KeyPattern) || string.IsNullOrWhiteSpace(value)) return value;

        var  matchCollection = System.Text.RegularExpressions.Regex.Matches(value, KeyPattern);
        if (matchCollection == null || matchCollection.Count == 0) return IsOnlyPattern ? "" : value;
        string newV = "";
        foreach (System.Text.RegularExpressions.Match match in matchCollection)
        {
            newV += match.Value;
        }
        return newV;
    }

    private void UpdatePathValue(TBColumn column)
    {
        // Blank results are dropped before joining, so empty header rows add no separator.
        var values = column.Cells?.ConvertAll(t => SetPattern( t?.Range?.Value)).FindAll(t => !string.IsNullOrWhiteSpace(t));
        column.Caption = string.Join (JoinKeyChar, values ?? new List<string>());

    }
}
