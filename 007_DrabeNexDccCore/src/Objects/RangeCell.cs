/*
 * Describes a rectangular cell block by inclusive start and end indices, so rows 2 to 4 give
 * RowCount 3 and count as merged.
 */
namespace DrabeNex.DccCore.Objects;

public class RangeCell
{
    public int ColumnStartIndex { get; set;}
  public int  ColumnEndIndex { get; set;}

    public int RowStartIndex { get; set; }
    public int RowEndIndex { get; set; }

    public int ColumnCount=> ColumnEndIndex - ColumnStartIndex + 1;
    public int RowCount=> RowEndIndex - RowStartIndex + 1;
   

    public bool HasMerge=> RowCount > 1 || ColumnCount > 1;

    public string Value { get; set; }

   
}
