/*
 * Keeps session-wide values, a selected map and a user ID, in one shared static instance.
 */
using DrabeNex.DccShare;
namespace DrabeNex.DccCore
{
    public class TemporaryData
    {
        public static TemporaryData Instance = new TemporaryData();
        public SelectedMap SelectedMap { get; set; } = new SelectedMap();

        public string UserID { get; set; }
    }
}
