/*
 * Stamps the signature picture onto a PDF where the user placed it over the viewer: the picture
 * box's rectangle on the page shown (the viewer's current page, as drawn by its renderer) is mapped
 * to the page's points, and the image is drawn there with PDFsharp into a copy of the document.
 * The callers import it from the office tools' PDF namespace, so it keeps that namespace here.
 */
using System.Drawing.Imaging;
using PdfiumViewer;
using PdfSharp.Drawing;
using PdfSharp.Pdf.IO;

namespace DrabeNex.DccOfficialTools.PDFUtils
{
    public class PdfSignatureInserter
    {
        private readonly PdfViewer _viewer;
        private readonly PictureBox _signature;

        public PdfSignatureInserter(PdfViewer viewer, PictureBox signature)
        {
            _viewer = viewer;
            _signature = signature;
        }

        /// <summary>
        /// The signature's place on the current page as fractions of the page (0..1 from the top left);
        /// empty when no page is shown.
        /// </summary>
        public RectangleF GetRelativePlacement()
        {
            var renderer = _viewer.Renderer;
            var page = renderer.PageBounds;
            if (page.Width <= 0 || page.Height <= 0 || _signature.Parent == null) return RectangleF.Empty;
            var topLeft = renderer.PointToClient(_signature.Parent.PointToScreen(_signature.Location));
            return new RectangleF(
                (topLeft.X - page.X) / (float)page.Width,
                (topLeft.Y - page.Y) / (float)page.Height,
                _signature.Width / (float)page.Width,
                _signature.Height / (float)page.Height);
        }

        /// <summary>Writes srcPdf with the signature drawn on the current page to destPdf (may be the same file).</summary>
        public void InsertSignature(string srcPdf, string destPdf)
        {
            if (_signature.Image == null) throw new InvalidOperationException("没有签名图片");
            if (_viewer.Document == null) throw new InvalidOperationException("没有打开的PDF文档");
            var placement = GetRelativePlacement();
            if (placement.IsEmpty) throw new InvalidOperationException("签名不在页面上");
            var pageIndex = _viewer.Renderer.Page;

            byte[] png;
            using (var stream = new MemoryStream())
            {
                _signature.Image.Save(stream, ImageFormat.Png);
                png = stream.ToArray();
            }

            byte[] source = File.ReadAllBytes(srcPdf);
            using var input = new MemoryStream(source);
            using var document = PdfReader.Open(input, PdfDocumentOpenMode.Modify);
            if (pageIndex < 0 || pageIndex >= document.PageCount) throw new InvalidOperationException("页码超出范围");
            var page = document.Pages[pageIndex];
            using (var gfx = XGraphics.FromPdfPage(page, XGraphicsPdfPageOptions.Append))
            using (var imageStream = new MemoryStream(png))
            {
                var image = XImage.FromStream(imageStream);
                var width = gfx.PageSize.Width;
                var height = gfx.PageSize.Height;
                var box = new XRect(placement.X * width, placement.Y * height, placement.Width * width, placement.Height * height);
                // The picture box zooms the image to fit: keep its proportions inside the box.
                var scale = Math.Min(box.Width / image.PixelWidth, box.Height / image.PixelHeight);
                var w = image.PixelWidth * scale;
                var h = image.PixelHeight * scale;
                gfx.DrawImage(image, box.X + (box.Width - w) / 2, box.Y + (box.Height - h) / 2, w, h);
            }
            var dir = Path.GetDirectoryName(Path.GetFullPath(destPdf));
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            using var output = new MemoryStream();
            document.Save(output, false);
            File.WriteAllBytes(destPdf, output.ToArray());
        }
    }
}
