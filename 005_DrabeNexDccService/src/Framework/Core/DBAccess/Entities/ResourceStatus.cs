/*
 * Menu resource flags: IsVisible takes Show or Hide, IsLeaf takes IsLeaf or IsBranch (1 = yes,
 * 0 = no, as the menu pages send and OS/GetResources reads them).
 */
namespace DrabeNex.DccService.Framework.Core.DBAccess.Entities
{
    public enum ResourceStatus
    {
        Show = 1,
        Hide = 0,
        IsLeaf = 1,
        IsBranch = 0
    }
}
