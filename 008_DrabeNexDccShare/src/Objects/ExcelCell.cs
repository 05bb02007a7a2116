/*
 * TBCell that also carries a typed, nullable native cell object.
 */
namespace DrabeNex.DccShare.Objects;

public class ExcelCell<TCell> : TBCell
{
    public TCell? Cell { get; set; }
}
