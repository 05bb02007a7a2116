/*
 * Lists the ways an image can be fitted into its target area.
 */
#pragma warning disable CS1591 

namespace DrabeNex.DccOfficialTools.TemplatePrint.DirectPrint
{
    public enum ImageFitMode
    {
        Stretch,    // 拉伸填充
        Center,     // 居中不拉伸
        Fill,       // 填充并裁剪
        ActualSize  // 原始尺寸
    }


}
#pragma warning restore CS1591
