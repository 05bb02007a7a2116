/*
 * Column definition used while filling tabular output. Setting the index or the letter name keeps
 * the other in sync through OfficeHelper. It also records condition, merge and each-row settings
 * parsed from templates, sums numeric values, and collects vertical merge ranges as rows stream
 * past. UpdateMerge expects one call per row in ascending order and keeps the pending run in
 * _mergeIndex and _mergeValue. Members marked XmlIgnore hold per-run state that XmlSerializer
 * skips.
 */
using DrabeNex.DccShare.Logs;
using DrabeNex.DccShare.Offices;
using DrabeNex.DccShare.Utitlity;
using System.Xml.Serialization;

namespace DrabeNex.DccShare.Objects;

[Serializable]
public class TBColumn
{
    public string Caption { get; set; } = string.Empty;

    /// <summary>
    /// ? Cells 一整列的单行数据
    /// </summary>
    [XmlIgnore]
    public List<TBCell> Cells { get; set; } = [];

    [XmlIgnore]
    public string CellText { get; set; } = string.Empty;

    /// <summary>
    /// Setting either the index or the name recomputes the other, so whichever was assigned last
    /// wins.
    /// </summary>
    public int ColumnIndex
    {
        get => columnIndex;
        set
        {
            columnIndex = value;
            columnName = OfficeHelper.ColumnIndexToName(value);
        }
    }

    public string ColumnName
    {
        get => columnName;
        set
        {
            columnName = value;
            columnIndex = OfficeHelper.ColumnNameToIndex(value);
        }
    }

    public string ConditionValue { get; set; } = string.Empty;

    [XmlIgnore]
    public (int index, int min, int max) EachRow { get; set; }

    public string FieldName { get; set; } = string.Empty;

    [XmlIgnore]
    public bool IsCondition { get; set; }

    [XmlIgnore]
    public bool IsConfig { get; set; }

    /// <summary>
    /// ! 水平合并
    /// </summary>
    public bool IsHz { get; set; }

    [XmlIgnore]
    public bool IsMerge { get; set; }

    public bool IsXh { get; set; }

    [XmlIgnore]
    public readonly List<MergeRange> Merges = new List<MergeRange>();

    [XmlIgnore]
    public string NumberFormat { get; set; } = string.Empty;

    public int OffsetRowIndex { get; set; }

    [XmlIgnore]
    public string OwerName { get; set; } = string.Empty;

    public int RowEndIndex { get; set; }

    public int RowStartIndex { get; set; }

    [XmlIgnore]
    public double SumValue { get; set; }

    [XmlIgnore]
    public Type? ValueType { get; set; }

    [XmlIgnore]
    public double Width { get; set; }

    /// <summary>
    /// ? 检查列定义数据是否存在
    /// </summary>
    /// <typeparam name="TColumn"></typeparam>
    /// <param name="columns"></param>
    /// <param name="values"></param>
    /// <returns></returns>
    public static bool ExistFieldName<TColumn>(List<TColumn> columns, Dictionary<string, object> values) where TColumn : TBColumn
    {
        // Finds the first column with a non-blank field name that is not a key of values,
        // comparing case-insensitively. No such column counts as success.
        var column = columns.FirstOrDefault(t => !string.IsNullOrWhiteSpace(t.FieldName) && !values.Keys.Contains(t.FieldName, StringComparer.OrdinalIgnoreCase));

        if (string.IsNullOrWhiteSpace(column?.FieldName))
        {
            return true;
        }

        LogHelper.Error($"字段{column?.FieldName}不在数据表中");

        return false;
    }

    /// <summary>
    /// 获取指定位置的合并行数
    /// </summary>
    /// <param name="index"></param>
    /// <param name="count"></param>
    /// <returns></returns>
    public int GetEachRows(int index, int count)
    {
        // Picks the row span for a 1-based position among count rows. A single row, or an unset
        // EachRow, gives 1. The first row uses EachRow.index, the last uses max, and the rest use
        // min. For example, EachRow (2,1,3) over 4 rows gives 2, 1, 1, 3.
        if (count is 1)
        {
            return 1;
        }

        if (EachRow is (0, 0, 0) || EachRow.index is 0)
        {
            return 1;
        }

        if (index is 1)
        {
            return EachRow.index;
        }

        if (index == count)
        {
            return EachRow.max;
        }

        return EachRow.min;
    }

    /// <summary>
    /// Parses "index_min_max". Missing or non-numeric parts fall back to index, which itself
    /// defaults to 1. So "3" gives (3,3,3), "2_x" gives (2,2,2) and "abc" gives (1,1,1).
    /// </summary>
    public void SetEachRows(string row)
    {
        if (string.IsNullOrWhiteSpace(row))
        {
            return;
        }

        var values = row.Split('_');

        var max = values.Length;

        int index = 1;

        if (max > 0 && int.TryParse(values[0], out int value1))
        {
            index = value1;
        }

        int min = index;

        if (max > 1 && int.TryParse(values[1], out int value2))
        {
            min = value2;
        }

        int maxValue = index;

        if (max > 2 && int.TryParse(values[2], out int value3))
        {
            maxValue = value3;
        }

        EachRow = (index, min, maxValue);
    }

    public void Sum(string value)
    {
        if (string.IsNullOrWhiteSpace(value))
        {
            return;
        }

        // When ValueType is known, only numeric types are summed. When it is null, any text that
        // looks like a numeral is accepted.
        if (ValueType != null && !IsNumberType())
        {
            return;
        }

        if (!VerifyHelper.IsNumeral(value))
        {
            return;
        }

        // Parsing without a format provider uses the current culture's number format.
        if (!double.TryParse(value, out double valueNum))
        {
            return;
        }

        SumValue += valueNum;
    }

    /// <summary>
    /// The first call opens a run, and values equal to it (ignoring case) extend it. A different
    /// value closes the previous run at rowIndex - 1 and starts a new one. For example, rows 5 to 7
    /// holding "A" and row 8 holding "B" add a range for rows 5 to 7, while a run of one row adds
    /// nothing.
    /// </summary>
    public void UpdateMerge(int rowIndex, string value = "")
    {
        if (!IsMerge)
        {
            return;
        }

        if (_mergeIndex is -1)
        {
            _mergeValue = value;
            _mergeIndex = rowIndex;

            return;
        }

        if (_mergeValue.Equals(value, StringComparison.OrdinalIgnoreCase))
        {
            return;
        }

        var mergeIndex = _mergeIndex;

        var mergeValue = _mergeValue;

        _mergeValue = value;

        _mergeIndex = rowIndex;

        var rowEndIndex = rowIndex - 1;

        if (mergeIndex == rowEndIndex)
        {
            return;
        }

        // Both column bounds are this column, so every range spans a single column.
        Merges.Add(new MergeRange
        {
            Value = mergeValue,
            ColumnStartIndex = columnIndex,
            ColumnEndIndex = ColumnIndex,
            RowStartIndex = mergeIndex,
            RowEndIndex = rowEndIndex
        });
    }

    bool IsNumberType()
    {
        // string is ruled out first. Only the listed signed numeric types and their nullable forms
        // count, so byte, uint or ulong are treated as non-numeric.
        if (ValueType == typeof(string))
        {
            return false;
        }

        if (ValueType == typeof(double) || ValueType == typeof(double?))
        {
            return true;
        }

        if (ValueType == typeof(decimal) || ValueType == typeof(decimal?))
        {
            return true;
        }

        if (ValueType == typeof(float) || ValueType == typeof(float?))
        {
            return true;
        }

        if (ValueType == typeof(int) || ValueType == typeof(int?))
        {
            return true;
        }

        if (ValueType == typeof(long) || ValueType == typeof(long?))
        {
            return true;
        }

        if (ValueType == typeof(short) || ValueType == typeof(short?))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// -1 means no merge run has been opened yet.
    /// </summary>
    int _mergeIndex = -1;

    string _mergeValue = "";

    string columnName = "";

    int columnIndex;
}
