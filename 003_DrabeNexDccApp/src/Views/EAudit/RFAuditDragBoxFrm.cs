/*
 * Collects annotation bitmaps as thumbnails in a window. The reviewer can preview, delete, clear
 * or save them as PNG files, or hand them to the embedded web page with a pass or return decision.
 * AddPictures wraps each bitmap in an item panel that holds a delete button and a picture box, and
 * places it inside picPanel. GetImages and btnSave_Click both read the images back by walking that
 * two-level control tree. TryAddFile sets the file id that goes into each decision message.
 */
using AntdUI;
using DrabeNex.DccApp.Components.Cache;
using DrabeNex.DccApp.Views.Home;
using System.ComponentModel;
using DrawingImage = System.Drawing.Image;
using DrawingBitmap = System.Drawing.Bitmap;
using System.Drawing.Imaging;
namespace DrabeNex.DccApp.Views.EAudit
{
    public class RFAuditDragBoxFrm : AntdUI.Window
    {
        private System.ComponentModel.IContainer components = null;
        private AntdUI.PageHeader pageHeader1;
        private AntdUI.Button btnClear;
        private AntdUI.Button btnPass;
        private AntdUI.Button btnUnPass;
        private AntdUI.In.FlowLayoutPanel picPanel;
        private AntdUI.Button btnSave;

        private string _fileId = "";

        public RFAuditDragBoxFrm()
        {
            InitializeComponent();
        }
        public void AddPictures(List<DrawingBitmap> pictures)
        {
            // A null list is ignored. Each bitmap is placed in its picture box by reference and is
            // appended after any thumbnails already shown.
            pictures?.ForEach(p =>
            {
                var item = this.CreateImageItem(p);

                this.picPanel.Controls.Add(item);
            });
        }

        /// <summary>
        /// Reads only PictureBox controls that are direct children of the item panels, in control
        /// order. The list therefore follows the order the pictures were added, minus any that were
        /// deleted.
        /// </summary>
        public List<DrawingImage> GetImages()
        {
            var images = new List<DrawingImage>();

            foreach (var control in picPanel.Controls)
            {
                if (control is AntdUI.Panel panel)
                {
                    foreach (var item in panel.Controls)
                    {
                        if (item is PictureBox pictureBox)
                        {
                            images.Add(pictureBox.Image);
                        }
                    }
                }
            }

            return images;
        }

        public void Init()
        {
        }

        public void TryAddFile(string fileId)
        {
            _fileId = fileId;

            // This is the only place the send buttons change state. They are disabled while the
            // id is empty and enabled again when a later call supplies one.
            this.btnPass.Enabled = !string.IsNullOrEmpty(_fileId);
            this.btnUnPass.Enabled = !string.IsNullOrEmpty(_fileId);
        }


        private void btnClear_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("是否确定要清空所有的批注图片？", "确认", MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                // Removes the item panels from picPanel and disposes them.
                var items = new Control[this.picPanel.Controls.Count];
                this.picPanel.Controls.CopyTo(items, 0);
                this.picPanel.Controls.Clear();
                foreach (var item in items) item.Dispose();
            }
        }

        private void btnPass_Click(object sender, EventArgs e)
        {
            // FindWebControl returns an array. The method does nothing when that array is null or
            // empty, or when its first entry is not a WebViewApp.
            var control = AppInitializer.MainForm.FindWebControl("dcc");

            if (control is not { Length: > 0 }) return;

            if (control[0] is WebViewApp win)
            {
                // A fresh key per send keeps each batch separate in ImageCache. The web page
                // receives only the ids that GetKeyIds returns for that key, not the images
                // themselves.
                var key = Guid.NewGuid().ToString("N");

                ImageCache.Instance.AddImages(key, GetImages());

                win?.SendMessage("agreeDialog", "",
                    new { FileId = this._fileId, Images = ImageCache.Instance.GetKeyIds(key) });


                // Hides the window instead of closing it, so the form and its thumbnails remain
                // and can be shown again.
                this.Hide();
            }
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            var dialog = new AntdUI.FolderBrowserDialog();

            // Nothing is saved if the dialog is cancelled or returns an empty path.
            if (dialog.ShowDialog() != DialogResult.OK || string.IsNullOrEmpty(dialog.DirectoryPath))
                return;

            // Files are named by position, so three images become 0.png, 1.png and 2.png. A file
            // with the same name already in the folder is replaced.
            var index = 0;

            foreach (var control in picPanel.Controls)
            {
                if (control is AntdUI.Panel panel)
                {
                    foreach (var item in panel.Controls)
                    {
                        if (item is PictureBox pictureBox)
                        {
                            pictureBox.Image.Save(Path.Combine(dialog.DirectoryPath, $"{index}.png"),
                                ImageFormat.Png);
                            index++;
                        }
                    }
                }
            }

            // Reached only after every image is written, because an exception from Save leaves the
            // loop before this point.
            MessageBox.Show("保存成功!", "温馨提醒");
        }

        private void btnUnPass_Click(object sender, EventArgs e)
        {
            var control = AppInitializer.MainForm.FindWebControl("dcc");

            if (control is not { Length: > 0 }) return;

            if (control[0] is WebViewApp win)
            {
                var key = Guid.NewGuid().ToString("N");

                ImageCache.Instance.AddImages(key, GetImages());

                // Works the same as btnPass_Click, except that the message name is backDialog
                // instead of agreeDialog.
                win?.SendMessage("backDialog", "", new { FileId = this._fileId, Images = ImageCache.Instance.GetKeyIds(key) });

                this.Hide();
            }
        }

        /// <summary>
        /// 创建图片项控件（包含图片和删除按钮）
        /// </summary>
        private AntdUI.Panel CreateImageItem(DrawingBitmap bitmap)
        {
            // 外层面板
            var itemPanel = new AntdUI.Panel
            {
                Size = new Size(150, 180),
                BorderStyle = System.Drawing.Drawing2D.DashStyle.Solid,
                Margin = new Padding(5)
            };


            // 删除按钮
            var btnDelete = new AntdUI.Button
            {
                Text = "删除",
                Type = TTypeMini.Default,
                Size = new Size(60, 24),
                IconSvg = "CloseOutlined",
                Location = new Point((150 - 60) / 2, 130),
                Dock = DockStyle.Bottom
            };
            // The handler captures itemPanel, so it removes exactly the item it belongs to.
            // Dispose then releases that panel and its child controls.
            btnDelete.Click += (s, e) =>
            {
                if (MessageBox.Show("确定删除？", "确认", MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    picPanel.Controls.Remove(itemPanel);
                    itemPanel.Dispose();
                }
            };

            // 图片控件，点击可预览
            var picBox = new PictureBox
            {
                Size = new Size(140, 120),
                Location = new Point(5, 5),
                SizeMode = PictureBoxSizeMode.Zoom,
                Image = bitmap,
                Cursor = Cursors.Hand,
                Dock = DockStyle.Fill
            };
            // Reads picBox.Image at click time, so the preview shows whatever image the box holds
            // at that moment.
            picBox.Click += (s, e) =>
            {
                // 打开预览
                AntdUI.Preview.open(new AntdUI.Preview.Config(this, picBox.Image));
            };


            // 添加控件到面板
            itemPanel.Controls.Add(btnDelete);
            // GetImages and btnSave_Click find the image only because this PictureBox is a direct
            // child of the item panel.
            itemPanel.Controls.Add(picBox);

            return itemPanel;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The four buttons dock to the right inside the header, and picPanel fills the rest of the
        /// window below the header.
        /// </summary>
        private void InitializeComponent()
        {
            pageHeader1 = new AntdUI.PageHeader();
            btnSave = new AntdUI.Button();
            btnPass = new AntdUI.Button();
            btnUnPass = new AntdUI.Button();
            btnClear = new AntdUI.Button();
            picPanel = new AntdUI.In.FlowLayoutPanel();
            pageHeader1.SuspendLayout();
            SuspendLayout();
            // 
            // pageHeader1
            // 
            pageHeader1.Controls.Add(btnSave);
            pageHeader1.Controls.Add(btnPass);
            pageHeader1.Controls.Add(btnUnPass);
            pageHeader1.Controls.Add(btnClear);
            pageHeader1.Dock = DockStyle.Top;
            pageHeader1.IconSvg = "AuditOutlined";
            pageHeader1.Location = new Point(0, 0);
            pageHeader1.Name = "pageHeader1";
            pageHeader1.ShowButton = true;
            pageHeader1.ShowIcon = true;
            pageHeader1.Size = new Size(814, 40);
            pageHeader1.TabIndex = 3;
            pageHeader1.Text = "在线批注";
            // 
            // btnSave
            // 
            btnSave.AutoSizeMode = TAutoSize.Width;
            btnSave.Dock = DockStyle.Right;
            btnSave.IconRatio = 1F;
            btnSave.IconSvg = "CloseCircleOutlined";
            btnSave.Location = new Point(290, 0);
            btnSave.Name = "btnSave";
            btnSave.Size = new Size(104, 40);
            btnSave.TabIndex = 5;
            btnSave.Text = "保存到本地";
            btnSave.Click += btnSave_Click;
            // 
            // btnPass
            // 
            btnPass.AutoSizeMode = TAutoSize.Width;
            btnPass.BackColor = SystemColors.Control;
            btnPass.Dock = DockStyle.Right;
            btnPass.IconRatio = 1F;
            btnPass.IconSvg = "CheckCircleOutlined";
            btnPass.Location = new Point(394, 0);
            btnPass.Name = "btnPass";
            btnPass.Size = new Size(104, 40);
            btnPass.TabIndex = 1;
            btnPass.Text = "发送到通过";
            btnPass.Click += btnPass_Click;
            // 
            // btnUnPass
            // 
            btnUnPass.AutoSizeMode = TAutoSize.Width;
            btnUnPass.Dock = DockStyle.Right;
            btnUnPass.IconRatio = 1F;
            btnUnPass.IconSvg = "CloseCircleOutlined";
            btnUnPass.Location = new Point(498, 0);
            btnUnPass.Name = "btnUnPass";
            btnUnPass.Size = new Size(104, 40);
            btnUnPass.TabIndex = 0;
            btnUnPass.Text = "发送到退回";
            btnUnPass.Click += btnUnPass_Click;
            // 
            // btnClear
            // 
            btnClear.AutoSizeMode = TAutoSize.Width;
            btnClear.Dock = DockStyle.Right;
            btnClear.IconRatio = 1F;
            btnClear.IconSvg = "DeleteOutlined";
            btnClear.Location = new Point(602, 0);
            btnClear.Name = "btnClear";
            btnClear.Size = new Size(68, 40);
            btnClear.TabIndex = 4;
            btnClear.Text = "清空";
            btnClear.Click += btnClear_Click;
            // 
            // picPanel
            // 
            picPanel.Dock = DockStyle.Fill;
            picPanel.Location = new Point(0, 40);
            picPanel.Margin = new Padding(10);
            picPanel.Name = "picPanel";
            picPanel.Size = new Size(814, 606);
            picPanel.TabIndex = 5;
            // 
            // RFAuditDragBoxFrm
            // 
            AutoScaleDimensions = new SizeF(7F, 17F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(814, 646);
            Controls.Add(picPanel);
            Controls.Add(pageHeader1);
            Name = "RFAuditDragBoxFrm";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            this.Text = "在线批注";
            pageHeader1.ResumeLayout(false);
            pageHeader1.PerformLayout();
            ResumeLayout(false);
        }
    }
}
