/*
 * Maps an Excel column name, held in SrcName, onto the inherited Name of an entity property.
 */
namespace DrabeNex.DccShare.Objects
{
    public class MatchName: ValueName<string>
    {
        /// <summary>
        /// Excel中的列名
        /// </summary>
        public string SrcName { get; set; } = string.Empty;

    }
}
