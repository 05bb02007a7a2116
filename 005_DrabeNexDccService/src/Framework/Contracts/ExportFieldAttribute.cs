/*
 * Tags a property or field with an export flag, a position in the export order and an export name.
 * The constructor sets all three, and they are read-only afterwards.
 */
using System;

namespace DrabeNex.DccService.Framework.Contracts
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class ExportFieldAttribute : Attribute
    {
        public ExportFieldAttribute(bool shouldExport, int order, string name)
        {
            ShouldExport = shouldExport;
            Order = order;
            Name = name;
        }

        public bool ShouldExport { get; }
        public int Order { get; }
        public string Name { get; }
    }
}
