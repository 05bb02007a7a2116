/*
 * A shared static Instance holds a user id and the selected-map state.
 */
namespace DrabeNex.DccShare;

public class TemporaryData
{
    public string UserID { get; set; } = string.Empty;

    public SelectedMap SelectedMap { get; set; } = new SelectedMap();

    public static TemporaryData Instance = new TemporaryData();
}
