/*
 * Annotation tool kinds, numbered 0 to 6, from rectangle through freehand pencil.
 */
namespace DrabeNex.DccApp.Components.RFAuditer
{
    /// <summary>
    /// 批注工具类型
    /// </summary>
    public enum ToolType
    {
        Rectangle = 0,
        Ellipse = 1,
        Circle = 2,
        Arrow = 3,
        Line = 4,
        Text = 5,
        Pencil = 6
    }
}
