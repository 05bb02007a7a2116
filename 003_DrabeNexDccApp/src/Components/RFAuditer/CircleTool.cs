/*
 * An empty internal class with no fields, methods or drawing logic.
 */
namespace DrabeNex.DccApp.Components.RFAuditer
{
    internal class CircleTool
    {
    }
}
