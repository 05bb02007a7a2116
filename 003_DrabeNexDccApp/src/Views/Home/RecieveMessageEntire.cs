/*
 * Data shape with a message type, title, frame source, index and optional timestamp; its string
 * fields default to empty.
 */
namespace DrabeNex.DccApp.Views.Home
{
    public class RecieveMessageEntire
    {
        public string type { get; set; } = "";

        public string title { get; set; } = "";

        public string iframeSrc { get; set; } = "";

        public int index { get; set; }

        public string? timestamp { get; set; }


    }
}
