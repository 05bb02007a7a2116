/*
 * Prints a PDF one page per sheet: PDFium (through Docnet.Core) renders each page at 144 dpi, and the
 * picture is centred on the sheet at the page's own size, shrunk to fit when larger.
 */
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using Docnet.Core;
using Docnet.Core.Models;
using Docnet.Core.Readers;

namespace DrabeNex.DccOfficialTools.TemplatePrint.DirectPrint
{
    public static class PDFFilePrinter
    {
        private const double Dpi = 144;

        public static bool PrintPDFWithPDFium(string filePath, string printerName)
        {
            if (!File.Exists(filePath)) return false;
            using var document = DocLib.Instance.GetDocReader(filePath, new PageDimensions(Dpi / 72));
            var count = document.GetPageCount();
            var page = 0;
            return PrintJob.Run(filePath, printerName, e =>
            {
                using (var reader = document.GetPageReader(page))
                using (var picture = Render(reader))
                    ImageFilePrinter.Draw(e.Graphics!, picture, e.PageBounds, ImageFitMode.Center);
                e.HasMorePages = ++page < count;
            });
        }

        /// <summary>The page as a bitmap on white paper, at Dpi.</summary>
        private static Bitmap Render(IPageReader reader)
        {
            var width = reader.GetPageWidth();
            var height = reader.GetPageHeight();
            var pixels = reader.GetImage();
            using var page = new Bitmap(width, height, PixelFormat.Format32bppArgb);
            var data = page.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
            Marshal.Copy(pixels, 0, data.Scan0, pixels.Length);
            page.UnlockBits(data);
            var paper = new Bitmap(width, height, PixelFormat.Format24bppRgb);
            paper.SetResolution((float)Dpi, (float)Dpi);
            using (var g = Graphics.FromImage(paper))
            {
                g.Clear(Color.White);
                g.DrawImage(page, 0, 0, width, height);
            }
            return paper;
        }
    }
}
