/*
 * Sort direction, with Unspecified at -1 so that Ascending keeps the default value 0.
 */
namespace DrabeNex.DccService.Framework.Connector.DBLite
{
    public enum SortOrder
    {
        Unspecified = -1,
        Ascending = 0,
        Descending = 1
    }
}
