/*
 * Stored record for one AI provider connection: Name is matched by keyword, Code exactly by
 * SingleByCode, and Status against the requested set when DBConfigAccess lists pages.
 */
using DrabeNex.DccService.Framework.Connector.DBLite;


namespace DrabeNex.DccService.Framework.AI.AIProvider.DBAccess.Entities
{
    public class DBConfig : EntityBase
    {
        public string Name { get; set; } = string.Empty;
        public string Code { get; set; } = string.Empty;
        public string Api { get; set; } = string.Empty;
        public string Impl { get; set; } = string.Empty;
        public string Parameters { get; set; } = string.Empty;
        public int IsDel { get; set; }
        public int Status { get; set; }
    }
}
