/*
 * Distinguishes unordered from ordered lists; Unordered is 0 and so is the default.
 */
namespace DrabeNex.DccService.Framework.AI.TemplateBuilder.Convert
{
    public enum ListKind
    {
        Unordered,
        Ordered
    }
}
