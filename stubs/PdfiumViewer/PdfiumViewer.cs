// Stand-in for PdfiumViewer (not served): PdfDocument reads a PDF with PDFium through Docnet.Core;
// PdfViewer hosts a PdfRenderer that draws the current page scaled to the zoom mode. Only the
// members the desktop client uses.
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using Docnet.Core;
using Docnet.Core.Models;
using Docnet.Core.Readers;

namespace PdfiumViewer
{
    public enum PdfViewerZoomMode { FitWidth, FitHeight, FitBest }

    public interface IPdfDocument : IDisposable
    {
        int PageCount { get; }
        /// <summary>Page size in points (1/72 inch).</summary>
        SizeF GetPageSize(int page);
        /// <summary>The page drawn on white at the given dots per inch.</summary>
        Image Render(int page, float dpi);
    }

    public class PdfDocument : IPdfDocument
    {
        private readonly string _path;
        private readonly List<SizeF> _sizes = new List<SizeF>();

        private PdfDocument(string path)
        {
            _path = path;
            using var reader = DocLib.Instance.GetDocReader(path, new PageDimensions(1.0));
            for (var i = 0; i < reader.GetPageCount(); i++)
            {
                using var page = reader.GetPageReader(i);
                _sizes.Add(new SizeF(page.GetPageWidth(), page.GetPageHeight()));
            }
        }

        public static PdfDocument Load(string path) => new PdfDocument(path);

        public int PageCount => _sizes.Count;

        public SizeF GetPageSize(int page) => _sizes[page];

        public Image Render(int page, float dpi)
        {
            using var document = DocLib.Instance.GetDocReader(_path, new PageDimensions(dpi / 72.0));
            using var reader = document.GetPageReader(page);
            var width = reader.GetPageWidth();
            var height = reader.GetPageHeight();
            var pixels = reader.GetImage();
            using var raw = new Bitmap(width, height, PixelFormat.Format32bppArgb);
            var data = raw.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
            Marshal.Copy(pixels, 0, data.Scan0, pixels.Length);
            raw.UnlockBits(data);
            var paper = new Bitmap(width, height, PixelFormat.Format24bppRgb);
            using (var g = Graphics.FromImage(paper))
            {
                g.Clear(Color.White);
                g.DrawImage(raw, 0, 0, width, height);
            }
            return paper;
        }

        /// <summary>
        /// Nothing is released here, since the stub holds only the path and the page sizes and
        /// reopens the file through Docnet for each render; in PdfiumViewer, Dispose closes the
        /// PDFium document it keeps open.
        /// </summary>
        public void Dispose() { }
    }

    /// <summary>Draws one page of the document, centred and scaled by the viewer's zoom mode.</summary>
    public class PdfRenderer : Control
    {
        private int _page;
        private Image? _image;
        private int _imagePage = -1;

        public PdfRenderer() { DoubleBuffered = true; ResizeRedraw = true; BackColor = Color.Gray; }

        internal IPdfDocument? Document { get; set; }
        internal PdfViewerZoomMode ZoomMode { get; set; } = PdfViewerZoomMode.FitHeight;

        /// <summary>The page shown, from 0.</summary>
        public int Page
        {
            get => _page;
            set
            {
                var page = Document == null ? 0 : Math.Max(0, Math.Min(Document.PageCount - 1, value));
                if (page == _page) return;
                _page = page;
                Invalidate();
                DisplayRectangleChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public event EventHandler? DisplayRectangleChanged;

        /// <summary>Where the page is drawn in this control.</summary>
        public Rectangle PageBounds
        {
            get
            {
                if (Document == null || Document.PageCount == 0) return Rectangle.Empty;
                var size = Document.GetPageSize(_page);
                var sx = ClientSize.Width / size.Width;
                var sy = ClientSize.Height / size.Height;
                var scale = ZoomMode switch { PdfViewerZoomMode.FitWidth => sx, PdfViewerZoomMode.FitHeight => sy, _ => Math.Min(sx, sy) };
                var w = (int)(size.Width * scale);
                var h = (int)(size.Height * scale);
                return new Rectangle((ClientSize.Width - w) / 2, (ClientSize.Height - h) / 2, w, h);
            }
        }

        internal void Reset()
        {
            _page = 0;
            _image?.Dispose();
            _image = null;
            _imagePage = -1;
            Invalidate();
            DisplayRectangleChanged?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var bounds = PageBounds;
            if (bounds.IsEmpty) return;
            if (_image == null || _imagePage != _page)
            {
                _image?.Dispose();
                _image = Document!.Render(_page, 96F);
                _imagePage = _page;
            }
            e.Graphics.DrawImage(_image, bounds);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) _image?.Dispose();
            base.Dispose(disposing);
        }
    }

    /// <summary>The viewer: a renderer filling the control (the toolbar is not drawn).</summary>
    public class PdfViewer : UserControl
    {
        private IPdfDocument? _document;

        public PdfViewer()
        {
            Renderer = new PdfRenderer { Dock = DockStyle.Fill };
            Controls.Add(Renderer);
        }

        public PdfRenderer Renderer { get; }

        /// <summary>
        /// The value is stored but nothing reads it, so no toolbar appears whether it is true or
        /// false; in PdfiumViewer this property shows or hides the viewer's toolbar.
        /// </summary>
        public bool ShowToolbar { get; set; } = true;

        public PdfViewerZoomMode ZoomMode
        {
            get => Renderer.ZoomMode;
            set { Renderer.ZoomMode = value; Renderer.Invalidate(); }
        }

        public IPdfDocument? Document
        {
            get => _document;
            set { _document = value; Renderer.Document = value; Renderer.Reset(); }
        }
    }
}
