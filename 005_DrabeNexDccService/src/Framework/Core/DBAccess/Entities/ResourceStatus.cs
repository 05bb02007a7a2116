/*
 * Menu resource flags: IsVisible takes Show or Hide, IsLeaf takes IsLeaf or IsBranch (1 = yes,
 * 2 = no, as the other switches of the admin pages).
 */
namespace DrabeNex.DccService.Framework.Core.DBAccess.Entities
{
    public enum ResourceStatus
    {
        Show = 1,
        Hide = 2,
        IsLeaf = 1,
        IsBranch = 2
    }
}
