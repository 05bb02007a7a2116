/*
 * Marks a member for export with a caption, width, ignore flag and column position, where the
 * column index and column name each recompute the other through OfficeHelper when set.
 */
using DrabeNex.DccShare.Offices;
using System;

namespace DrabeNex.DccShare.Attributes;

[AttributeUsage(AttributeTargets.All, Inherited = true, AllowMultiple = false)]
public class ExportAttribute : Attribute
{
    private string columnName = "";
    private int columnIndex;

    public string Caption { get; set; } = string.Empty;

    public int ColumnIndex
    {
        get => columnIndex;
        // The last setter wins, because assigning the index overwrites any name set earlier.
        set
        {
            columnIndex = value;
            columnName = OfficeHelper.ColumnIndexToName(columnIndex);
        }
    }

    public string ColumnName
    {
        get => columnName;
        set
        {
            columnName = value;
            columnIndex = OfficeHelper.ColumnNameToIndex(columnName);
        }
    }

    public bool IsIgnore { get; set; }
    public double Width { get; set; } = 0;
}
