/*
 * Crops images: the rectangle at (beginX, beginY) of size getX × getY is cut from the source file
 * and saved as the target file (format by its extension). A rectangle outside the image gives an
 * AjaxResult error with code 500.
 */
using DrabeNex.DccService.Framework.Contracts;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Processing;

namespace DrabeNex.DccService.Framework
{
    class ImageUtility
    {
        public static AjaxResult CutImage(string sourceFileName, int beginX, int beginY, int getX, int getY, string targetFileName)
        {
            using var image = Image.Load(sourceFileName);
            if (beginX < 0 || beginY < 0 || getX <= 0 || getY <= 0 || beginX + getX > image.Width || beginY + getY > image.Height)
            {
                return AjaxResult.Error("截取范围超出图片范围", 500);
            }
            image.Mutate(context => context.Crop(new Rectangle(beginX, beginY, getX, getY)));
            image.Save(targetFileName);
            return AjaxResult.Success(targetFileName);
        }
    }
}
