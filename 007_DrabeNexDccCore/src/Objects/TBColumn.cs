/*
 * Describes one template column and gathers per-column state while rows are written. The index and
 * letter name are kept in step, the pattern parser in TBCell sets the merge, condition and
 * row-count flags, and during output Sum adds numeric cell text into SumValue. UpdateMerge, fed
 * one row at a time in ascending order, records runs of equal values as MergeRange entries. Fields
 * marked XmlIgnore hold this runtime state and are left out of XML serialization.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DrabeNex.DccCore.Logs;
using DrabeNex.DccCore.Offices;
using DrabeNex.DccCore.Utility;

namespace DrabeNex.DccCore.Objects;

/// <summary>
/// 模板列
/// </summary>
[Serializable]
public class TBColumn
{
   
    /// <summary>
    /// Index and name are stored together; each setter recomputes the other through OfficeHelper,
    /// so whichever was set last wins.
    /// </summary>
    int columnIndex;

    [System.Xml.Serialization.XmlIgnore]
    readonly public List<MergeRange> Merges = new ();
    /// <summary>
    /// Start row and value of the current run of equal values; -1 means no row has been seen yet.
    /// </summary>
    int _mergeIndex = -1;
    string _mergeValue = "";

    string columnName = "";

    /// <summary>
    /// 标签
    /// </summary>
    public string Caption { get; set; }

    /// <summary>
    /// 单元格单列数据
    /// </summary>
    [System.Xml.Serialization.XmlIgnore]
    public List<TBCell> Cells { get; set; } = new();

    /// <summary>
    /// 原始单元格内容
    /// </summary>
    [System.Xml.Serialization.XmlIgnore]
    public string CellText { get; set; }


    /// <summary>
    /// 列索引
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

    /// <summary>
    /// 列名称
    /// </summary>
    public string ColumnName
    {
        get => columnName;
        set
        {
            columnName = value;
            columnIndex = OfficeHelper.ColumnNameToIndex(value);
        }
    }

    /// <summary>
    /// 条件值
    /// </summary>
    public string ConditionValue { get; set; }

    /// <summary>
    /// Rows per record for the first, middle and last record, filled by SetEachRows.
    /// </summary>
    [System.Xml.Serialization.XmlIgnore]    
    public (int each1, int each2, int each3) EachRow { get; set; }


    /// <summary>
    /// 字段名
    /// </summary>
    public string FieldName { get; set; }
    /// <summary>
    /// 是否条件
    /// </summary>
    [System.Xml.Serialization.XmlIgnore]
    public bool IsCondition { get; set; }

    [System.Xml.Serialization.XmlIgnore]
    public bool IsConfig { get; set; }
    public bool IsHz { get; set; }
    /// <summary>
    /// 是否合并
    /// </summary>
    [System.Xml.Serialization.XmlIgnore]
    public bool IsMerge { get; set; }


    /// <summary>
    /// 是否序号
    /// </summary>
    public bool IsXh { get; set; }

    [System.Xml.Serialization.XmlIgnore]
    public string NumberFormat { get; set; }

    public int OffsetRowIndex { get; set; }

    /// <summary>
    /// 模式字段
    /// </summary>
    [System.Xml.Serialization.XmlIgnore]
    public string OwerName { get; set; }

    public int RowEndIndex { get; set; }

    public int RowStartIndex { get; set; }

    [System.Xml.Serialization.XmlIgnore]
    public double SumValue { get; set; }
    /// <summary>
    /// 单元格值类型
    /// </summary>
    [System.Xml.Serialization.XmlIgnore]
    public Type ValueType { get; set; }

    /// <summary>
    /// 列宽
    /// </summary>
    [System.Xml.Serialization.XmlIgnore]
    public double Width { get; set; }

    /// <summary>
    /// Finds the first column with a non-blank FieldName that is not a key of values, ignoring case.
    /// If there is none, returns true; otherwise logs the missing name and
    /// returns false.
    /// </summary>
    public static bool ExistFieldName<TColumn>(List<TColumn> columns, Dictionary<string, object> values) where TColumn : TBColumn
    {
        var column = columns.FirstOrDefault(t => !string.IsNullOrWhiteSpace(t.FieldName) && !values.Keys.Contains(t.FieldName, StringComparer.OrdinalIgnoreCase)); if (string.IsNullOrWhiteSpace(column?.FieldName)) return true;
        LogHelper.Error("字段" + column?.FieldName + "不在数据表中");
        return false;

    }

    /// <summary>
    /// index is one-based within count records. With EachRow (2,3,4) and count 5, record 1 gets 2
    /// rows, record 5 gets 4 and records 2 to 4 get 3; a single record, or each1 of 0, always gets
    /// 1.
    /// </summary>
    public int GetEachRows(int index, int count)
    {
        if (count == 1) return 1;
        if (EachRow.each1 == 0 && EachRow.each2 == 0 && EachRow.each3 == 0 || EachRow.each1==0) return 1;

        if (index == 1) return EachRow.each1;
        if (index == count) return EachRow.each3;
        return EachRow.each2;
    }

    /// <summary>
    /// Parts are split on '_', and missing or non-numeric later parts fall back to the first value:
    /// "2" gives (2,2,2) and "2_3" gives (2,3,2). A non-numeric first part makes each1 equal to 1.
    /// </summary>
    public void SetEachRows(string row)
    {
        if (string.IsNullOrWhiteSpace(row)) return;
        var rows = row.Split('_');
        int len = rows.Length;
        int each1 = 1;
        if (len > 0 && int.TryParse(rows[0], out var v1))
        {
            each1 = v1;
        }
        int each2 = each1;
        if (len > 1 && int.TryParse(rows[1], out var v2))
        {
            each2 = v2;
        }
        int each3 = each1;
        if (len > 2 && int.TryParse(rows[2], out var v3))
        {
            each3 = v3;
        }
        EachRow = new(each1, each2, each3);

    }

    /// <summary>
    /// 求和
    /// </summary>
    public void Sum(string? value)
    {
        if (string.IsNullOrWhiteSpace(value)) return;


        if (ValueType != null && !IsNumberType()) return;

        if (!VerifyHelper.IsNumeral(value)) return;


        if (!double.TryParse(value, out var doubleValue)) return;

        SumValue += doubleValue;
    }



    /// <summary>
    /// 合并列处理
    /// </summary>
    public void UpdateMerge(int rowIndex, string? value = null)
    {
        if (!IsMerge) return;

        if (_mergeIndex == -1)
        {
            _mergeValue = value;
            _mergeIndex = rowIndex;
            return;
        }
        if (string.Equals(_mergeValue, value, StringComparison.OrdinalIgnoreCase)) return;
        var mergeIndex = _mergeIndex;
        var mergeValue = _mergeValue;

        _mergeValue = value;
        _mergeIndex = rowIndex;
        var rowEndIndex = rowIndex - 1;
        if (mergeIndex == rowEndIndex) return;
        Merges.Add(new()
        {
            Value = mergeValue,
            ColumnStartIndex = columnIndex,
            ColumnEndIndex = ColumnIndex,
            RowStartIndex = mergeIndex,
            RowEndIndex = rowEndIndex,
        });

    }

    /// <summary>
    /// string and every unlisted type count as non-numeric; the listed numeric types count with or
    /// without Nullable.
    /// </summary>
    private bool IsNumberType()
    {
        if (ValueType == typeof(string))
        {
            return false;
        }
        if (ValueType == typeof(double) || ValueType == typeof(Nullable<double>))
        {
            return true;
        }
        if (ValueType == typeof(decimal) || ValueType == typeof(Nullable<decimal>))
        {
            return true;
        }
        if (ValueType == typeof(Single) || ValueType == typeof(Nullable<Single>))
        {
            return true;
        }
        if (ValueType == typeof(int) || ValueType == typeof(Nullable<int>))
        {
            return true;
        }
        if (ValueType == typeof(Int64) || ValueType == typeof(Nullable<Int64>))
        {
            return true;
        }
        if (ValueType == typeof(Int16) || ValueType == typeof(Nullable<Int16>))
        {
            return true;
        }

        return false;

    }


}
