/*
 * Inclusive row and column span of a cell, with its text. For example, columns 2 to 4 give
 * ColumnCount 3, and any span over one cell reports HasMerge.
 */
namespace DrabeNex.DccShare.Objects;

/// <summary>
/// Range返回的内容
/// </summary>
public class RangeCell
{
    public int ColumnStartIndex { get; set; }

    public int ColumnEndIndex { get; set; }

    public int RowStartIndex { get; set; }

    public int RowEndIndex { get; set; }

    public int ColumnCount => ColumnEndIndex - ColumnStartIndex + 1;

    public int RowCount => RowEndIndex - RowStartIndex + 1;

    public bool HasMerge => RowCount > 1 || ColumnCount > 1;

    public string Value { get; set; } = string.Empty;
}
