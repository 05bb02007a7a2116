/*
 * Data-layer exception that also records the name of the module that raised it.
 */
namespace DrabeNex.DccService.Framework.Connector.DBLite
{
    public class DBLiteException : Exception
    {
        public String Module { get; set; }

        public DBLiteException(String message, String module) : base(message)
        {
            this.Module = module;
        }
    }
}
