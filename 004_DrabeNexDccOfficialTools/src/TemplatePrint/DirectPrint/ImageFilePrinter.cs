/*
 * Prints an image file on one page, placed in the page margins by an ImageFitMode: by default
 * centred at its own size (from its resolution), shrunk to fit when larger.
 */
namespace DrabeNex.DccOfficialTools.TemplatePrint.DirectPrint
{
    public static class ImageFilePrinter
    {
        public static bool PrintImageFileWithOptions(string filePath, string printerName, ImageFitMode fitMode = ImageFitMode.Center)
        {
            if (!File.Exists(filePath)) return false;
            using var image = Image.FromFile(filePath);
            return PrintJob.Run(filePath, printerName, e => Draw(e.Graphics!, image, e.MarginBounds, fitMode));
        }

        /// <summary>Draws image into area (hundredths of an inch, the printer page's unit).</summary>
        internal static void Draw(Graphics g, Image image, Rectangle area, ImageFitMode fitMode)
        {
            var size = new SizeF(image.Width * 100F / image.HorizontalResolution, image.Height * 100F / image.VerticalResolution);
            var scale = fitMode switch
            {
                ImageFitMode.Center => Math.Min(1F, Math.Min(area.Width / size.Width, area.Height / size.Height)),
                ImageFitMode.Fill => Math.Max(area.Width / size.Width, area.Height / size.Height),
                _ => 1F,
            };
            var target = fitMode switch
            {
                ImageFitMode.Stretch => new RectangleF(area.X, area.Y, area.Width, area.Height),
                ImageFitMode.ActualSize => new RectangleF(area.X, area.Y, size.Width, size.Height),
                _ => new RectangleF(area.X + (area.Width - size.Width * scale) / 2, area.Y + (area.Height - size.Height * scale) / 2,
                    size.Width * scale, size.Height * scale),
            };
            g.SetClip(area);
            g.DrawImage(image, target);
            g.ResetClip();
        }
    }
}
