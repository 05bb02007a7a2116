/*
 * Holds one index definition: factory and collection names, the index name, and index and weight
 * specifications as JSON strings that default to empty.
 */
namespace DrabeNex.DccService.Framework.Connector.DBLite
{
    public class IndexSetting
    {

        public string Factory { get; set; }

        public string Collection { get; set; }

        public string Name { get; set; }

        public string IndexJson { get; set; }
        public string WeightJson { get; set; }
        public IndexSetting()
        {
            this.IndexJson = string.Empty;
            this.WeightJson = string.Empty;
        }
    }
}
