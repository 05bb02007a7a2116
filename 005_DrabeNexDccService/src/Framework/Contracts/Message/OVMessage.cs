/*
 * A message a kernel hands to its message garden.
 */
namespace DrabeNex.DccService.Framework.Contracts.Message
{
    public class OVMessage
    {
        public string Content { get; set; } = "";

        public static OVMessage BuildWith(string content)
        {
            return new OVMessage { Content = content };
        }
    }
}
