namespace DrabeNex.DccApp.Utility
{
    /// <summary>A combo box entry: shown by Text, carrying Value.</summary>
    public class ListItem
    {
        public ListItem(string text, string value) { Text = text; Value = value; }
        public string Text { get; set; }
        public string Value { get; set; }
        public override string ToString() => Text;
    }
}
