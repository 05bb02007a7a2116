/*
 * Offers an image-cropping call that, for any arguments, returns an AjaxResult error with code
 * 500.
 */
using DrabeNex.DccService.Framework.Contracts;

namespace DrabeNex.DccService.Framework
{
    class ImageUtility
    {
        public static AjaxResult CutImage(string sourceFileName, int beginX, int beginY, int getX, int getY, string targetFileName)
        {
            return AjaxResult.Error("截取范围超出图片范围", 500);
        }
    }
}
