/*
 * Creates the user's signature: drawn with the mouse on a pad or loaded from an image (a seal), then
 * saved as Data/user.esign through SignatureManager, signed with a certificate from the personal
 * store when the user picks one (the document can then be verified when it is used).
 */
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Security.Cryptography.X509Certificates;

namespace DrabeNex.DccApp.Views.ESign
{
    public class ESignFrm : AntdUI.Window
    {
        /// <summary>
        /// The drawing surface; its white BackColor shows only on screen, because the saved bitmap
        /// starts transparent.
        /// </summary>
        private readonly SignPanel pad = new SignPanel { Dock = DockStyle.Fill, BackColor = Color.White };
        private readonly ComboBox cbbCert = new ComboBox { Dock = DockStyle.Fill, DropDownStyle = ComboBoxStyle.DropDownList };
        /// <summary>
        /// One list per stroke, each holding the mouse positions in pad coordinates from
        /// button-down through every move.
        /// </summary>
        private readonly List<List<Point>> _strokes = new List<List<Point>>();
        /// <summary>
        /// An imported picture, drawn scaled under the strokes; it is cleared together with them.
        /// </summary>
        private Image _loaded;

        public ESignFrm()
        {
            Text = "电子签名";
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(520, 360);

            // RightToLeft flow puts the first-added button, 保存, at the right edge.
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft, Padding = new Padding(4) };
            buttons.Controls.Add(MakeButton("保存", Save_Click));
            buttons.Controls.Add(MakeButton("清除", (s, e) => { _strokes.Clear(); _loaded = null; pad.Invalidate(); }));
            buttons.Controls.Add(MakeButton("导入图片", Load_Click));
            var certRow = new System.Windows.Forms.Panel { Dock = DockStyle.Bottom, Height = 28, Padding = new Padding(4, 2, 4, 2) };
            certRow.Controls.Add(cbbCert);
            certRow.Controls.Add(new System.Windows.Forms.Label { Text = "签名证书：", Dock = DockStyle.Left, Width = 72, TextAlign = ContentAlignment.MiddleLeft });
            // Added in this order so the bottom-docked buttons take the very bottom, the
            // certificate row sits above them and the pad fills the rest.
            Controls.Add(pad);
            Controls.Add(certRow);
            Controls.Add(buttons);

            pad.MouseDown += (s, e) => { if (e.Button == MouseButtons.Left) _strokes.Add(new List<Point> { e.Location }); };
            // Points are appended only while the left button is held and a stroke exists, and then
            // the pad repaints.
            pad.MouseMove += (s, e) => { if (e.Button == MouseButtons.Left && _strokes.Count > 0) { _strokes[_strokes.Count - 1].Add(e.Location); pad.Invalidate(); } };
            pad.Paint += Pad_Paint;
            Load += (s, e) => FillCertificates();
        }

        private static System.Windows.Forms.Button MakeButton(string text, EventHandler click)
        {
            var button = new System.Windows.Forms.Button { Text = text, AutoSize = true };
            button.Click += click;
            return button;
        }

        private void FillCertificates()
        {
            cbbCert.Items.Clear();
            // Entry 0 is a plain string, not a CertItem, so choosing it saves without a
            // certificate.
            cbbCert.Items.Add("（不签名）");
            try
            {
                using var store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
                store.Open(OpenFlags.ReadOnly);
                // Only certificates with a private key are offered, as signing needs one.
                foreach (var cert in store.Certificates.Cast<X509Certificate2>().Where(c => c.HasPrivateKey))
                {
                    cbbCert.Items.Add(new CertItem(cert));
                }
            }
            catch (Exception ex)
            {
                // A store that cannot be read is logged and leaves only the unsigned choice.
                DrabeNex.DccCore.Logs.LogHelper.Error(ex, "读取证书失败");
            }
            cbbCert.SelectedIndex = 0;
        }

        private void Pad_Paint(object sender, PaintEventArgs e)
        {
            Draw(e.Graphics, pad.ClientSize);
        }

        /// <summary>
        /// Shared by painting and saving, so the stored picture is what the pad shows at its
        /// current size.
        /// </summary>
        private void Draw(Graphics g, Size size)
        {
            g.SmoothingMode = SmoothingMode.AntiAlias;
            if (_loaded != null)
            {
                // Fits the image inside size while keeping its aspect ratio, and enlarges small
                // images too: a 1040×360 image on a 520×300 pad gives scale min(0.5, 0.83) = 0.5,
                // so it is drawn 520×180 at (0, 60).
                var scale = Math.Min((float)size.Width / _loaded.Width, (float)size.Height / _loaded.Height);
                var w = (int)(_loaded.Width * scale);
                var h = (int)(_loaded.Height * scale);
                g.DrawImage(_loaded, (size.Width - w) / 2, (size.Height - h) / 2, w, h);
            }
            using var pen = new Pen(Color.Black, 3) { StartCap = LineCap.Round, EndCap = LineCap.Round, LineJoin = LineJoin.Round };
            // DrawLines needs at least two points, so a click without a move leaves no mark.
            foreach (var stroke in _strokes.Where(s => s.Count > 1))
            {
                g.DrawLines(pen, stroke.ToArray());
            }
        }

        private void Load_Click(object sender, EventArgs e)
        {
            using var dialog = new OpenFileDialog { Filter = "图片|*.png;*.jpg;*.jpeg;*.bmp;*.gif" };
            if (dialog.ShowDialog(this) != DialogResult.OK) return;
            // Image.FromFile keeps the file open; copying into a new Bitmap lets the source, and
            // with it the file, be released at once.
            using var source = Image.FromFile(dialog.FileName);
            _loaded = new Bitmap(source);
            pad.Invalidate();
        }

        private void Save_Click(object sender, EventArgs e)
        {
            // Same test as the drawing uses: a save needs an image or at least one stroke of two
            // points.
            if (_loaded == null && _strokes.All(s => s.Count < 2))
            {
                MessageBox.Show(this, "请先书写签名或导入签名图片", "温馨提醒");
                return;
            }
            using var bitmap = new Bitmap(pad.ClientSize.Width, pad.ClientSize.Height, PixelFormat.Format32bppArgb);
            using (var g = Graphics.FromImage(bitmap))
            {
                g.Clear(Color.Transparent);
                Draw(g, bitmap.Size);
            }
            var file = Path.Combine(AppContext.BaseDirectory, "Data", "user.esign");
            Directory.CreateDirectory(Path.GetDirectoryName(file)!);
            // Null when the unsigned entry is selected.
            var cert = (cbbCert.SelectedItem as CertItem)?.Certificate;
            try
            {
                // A null result from SaveSignature and a thrown exception both leave the window
                // open with a message.
                if (SignatureManager.SaveSignature(bitmap, file, cert) == null)
                {
                    MessageBox.Show(this, "保存签名失败", "温馨提醒");
                    return;
                }
                MessageBox.Show(this, "签名已保存", "温馨提醒");
                // OK tells the caller that a signature file was written.
                DialogResult = DialogResult.OK;
                Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, "保存签名失败:" + ex.Message, "温馨提醒");
            }
        }

        private sealed class CertItem
        {
            public CertItem(X509Certificate2 certificate) { Certificate = certificate; }
            public X509Certificate2 Certificate { get; }
            /// <summary>
            /// The thumbprint tells apart certificates that share a subject name.
            /// </summary>
            public override string ToString() => Certificate.GetNameInfo(X509NameType.SimpleName, false) + " (" + Certificate.Thumbprint + ")";
        }
    }
}
