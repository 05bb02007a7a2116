/*
 * Wraps a string as a Markdown fragment, so the document builder's methods also accept plain
 * strings through the implicit conversion, as in AddHeader(2, "Title").
 */
namespace DrabeNex.DccService.Framework.AI.TemplateBuilder.Convert
{
    public class MarkdownText
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MarkdownText"/> class.
        /// </summary>
        /// <param name="text">The text.</param>
        internal MarkdownText(string text)
        {
            this.Text = text;
        }

        /// <summary>
        /// Gets the text.
        /// </summary>
        /// <value>
        /// The text.
        /// </value>
        public string Text { get; private set; }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            return this.Text;
        }

        /// <summary>
        /// Converts a string to a <see cref="MarkdownText"/>.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <returns>The result of the conversion.</returns>
        public static implicit operator MarkdownText(string text)
        {
            // The constructor is internal, so outside this assembly this conversion is the way to
            // create an instance; a null string gives an instance whose Text is null.
            return new MarkdownText(text);
        }
    }
}
