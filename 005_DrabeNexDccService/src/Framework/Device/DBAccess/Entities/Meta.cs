/*
 * A metadata tree node linked to its parent's ID by ParentId, which is null or empty at the top
 * level; Status starts at 1, the value MetaAccess's root and child queries filter on.
 */
using DrabeNex.DccService.Framework.Connector.DBLite;

namespace DrabeNex.DccService.Framework.Device.DBAccess.Entities
{
    public class Meta : EntityBase
    {
        public string? Name { get; set; }
        public string? Code { get; set; }
        public string? SN { get; set; }
        public int Status { get; set; } = 1;
        public string? ParentId { get; set; }
        public int Sort_Order { get; set; }
        public string? Desc { get; set; }
    }
}
