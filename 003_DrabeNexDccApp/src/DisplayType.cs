/*
 * Enumerations for how an item is shown and where extra resources appear.
 */
namespace DrabeNex.DccApp
{
    public enum DisplayType
    {
        Image = 0,
        Text = 1,
        ImageAndText = 2
    }

    public enum ExtendResourcePosition
    {
        RecentlyFile = 0,
        WebTool = 1,
        WebRowActions = 2
    }
}
