/*
 * Lets the user sign a project PDF by placing a signature image over a page preview. On load, the
 * form asks the server for the file record and its project. It maps the server save path to a
 * local path through the host mapping, downloads the file only when the local copy is absent or
 * its MD5 differs, and then opens it in the Pdfium viewer. A verified signature file supplies the
 * image for a draggable picture box on the viewer panel, and the export and cache buttons pass the
 * local path and a target path to the signature inserter. The page box and the pagination both
 * drive the zero-based renderer page.
 */
using AntdUI;
using PdfiumViewer;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using DrabeNex.DccApp.Components.Cache;
using DrabeNex.DccApp.Components.WorkDirectoryMonitor;
using DrabeNex.DccApp.Modules;
using DrabeNex.DccApp.Utility;
using DrabeNex.DccCore.Logs;
using DrabeNex.DccCore.Utility;
using DrabeNex.DccOfficialTools.PDFUtils;
using DrabeNex.DccShare;
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Path = System.IO.Path;

namespace DrabeNex.DccApp.Views.ESign
{
    public class ESignDeelFrm : Window
    {
        /// <summary>
        /// Wraps the server calls for file info, project info, path mapping and downloads, and is
        /// built with a request handler bound to this form.
        /// </summary>
        private BaseModule _module;
        /// <summary>
        /// Local path of the PDF, set in LoadFile and again when a download starts; every signing
        /// action reads it as the source file.
        /// </summary>
        private string? _filePath;
        /// <summary>
        /// Its token is passed into the download chain.
        /// </summary>
        private CancellationTokenSource _taskTokenSource;
        private PdfSignatureInserter signatureInserter;
        /// <summary>
        /// Mapping for the configured server host; RenderLocalPath uses it to turn a server save
        /// path into a local path.
        /// </summary>
        private WorkDirectoryMapping? _hostMapping;

        /// <summary>
        /// Carries the signature image on the viewer panel, and its position is what the user
        /// drags.
        /// </summary>
        private PictureBox movablePictureBox;
        /// <summary>
        /// Drag state is set by a left-button press and cleared on release; lastLocation holds the
        /// press point in the picture box's own coordinates.
        /// </summary>
        private bool isDragging = false;
        private Point lastLocation;

        private System.ComponentModel.IContainer? components = null;
        private AntdUI.PageHeader pageHeader1;
        private AntdUI.Button btnSave;
        private AntdUI.Button btnSignAndUpload;
        private AntdUI.Button btnEsignMgr;
        private AntdUI.Button btnInsertEsign;
        private AntdUI.Splitter splitContainer;
        private PdfiumViewer.PdfViewer pdfViewer;
        private AntdUI.InputNumber txtPage;
        private AntdUI.Pagination pagination1;

        private string? _id = "";


        public ESignDeelFrm(string id)
        {
            _id = id;
            _module = new BaseModule(new UIRequestHandler(this));
            _taskTokenSource = new CancellationTokenSource();
            // Resolved once, before anything loads, so LoadFile and CompareFileNeedDownload map
            // paths the same way.
            _hostMapping = WorkFileMappingMonitorManager.Instance.GetMappingByHost(SELBETROEnviroment.MainConfig.RFServerUri);
            InitializeComponent();
            // 初始化组件式PictureBox显示
            this.movablePictureBox = new PictureBox()
            {
                BackColor = Color.Transparent, // 关键:设置为透明
            };
            // Keeps the page box in step when the viewer moves to another page.
            pdfViewer.Renderer.DisplayRectangleChanged += Renderer_DisplayRectangleChanged;
        }

        /// <summary>
        /// 下载文件
        /// </summary>
        /// <returns></returns>
        public async Task LoadFile()
        {
            // An empty or blank id leaves the form with no document and no message.
            if (!string.IsNullOrWhiteSpace(_id))
            {
                var projectFile = _module.GetProjectFileInfo<WorkProjectFileServerInfo>(_id, SELBETROEnviroment.AccessToken);
                if (projectFile != null)
                {
                    var downloadUrl = $"{SELBETROEnviroment.MainConfig.RFServerUri}/OS/QueryDownload?knl=ProjectAdmin&ma=Admin.WorkProjectFile/FileCheckDownload";
                    var projectCode = projectFile.Result.GetProjectCode();

                    var workDir = SELBETROEnviroment.GetAppConfig("dcc").GetValue("DCWorkDir");
                    if (string.IsNullOrEmpty(workDir))
                    {
                        workDir = Path.Combine(AppContext.BaseDirectory, "Repository", "Work");
                    }
                    // The project record is fetched because its data is passed into DownloadFile.
                    var projectResp = _module.GetProjectInfo<WorkProjectInfo>(projectFile.Result.ProjectID, SELBETROEnviroment.AccessToken);
                    if (projectResp == null)
                    {
                        MessageBox.Show($"找不到项目<{projectResp?.Data?.Name}>", "温馨提醒");
                        LogHelper.Error($"找不到项目<{projectResp?.Data?.Name}>");
                        return;
                    }
                    // The resolved path becomes _filePath before the extension check, so a
                    // rejected file still sets it.
                    var localPath = _module.RenderLocalPath(_hostMapping, projectFile.Result.SavePath);
                    _filePath = localPath;
                    // Only .pdf paths are opened; anything else closes the form before any
                    // download is tried.
                    if (!string.Equals(Path.GetExtension(localPath), ".pdf", StringComparison.OrdinalIgnoreCase))
                    {
                        MessageBox.Show("仅支持PDF", "温馨提醒");
                        this.Close();
                        return;
                    }
                    var directoryPath = Path.GetDirectoryName(localPath);
                    // Creates the missing folder tree so the download has somewhere to write.
                    if (!string.IsNullOrEmpty(directoryPath) && !Directory.Exists(directoryPath))
                    {
                        Directory.CreateDirectory(directoryPath);
                    }

                    // The request body carries the file id and down = true; DownloadFile decides
                    // whether the request is sent at all.
                    await DownloadFile(downloadUrl, localPath, projectResp.Data, projectFile.Result!, _taskTokenSource.Token, new { id = _id, down = true });
                }
                else
                {
                    // Reached when the server returns no record for the id.
                    MessageBox.Show($"服务端文件不存在", "温馨提醒");
                }
            }
        }
        /// <summary>
        /// Bitmap转换为Image
        /// </summary>
        /// <param name="bitmap"></param>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        public System.Drawing.Image ConvertToTransparentImage(Bitmap bitmap)
        {
            // Re-encodes the bitmap as PNG, which keeps its alpha channel, and decodes a new Image
            // from that stream; any failure is logged and rethrown wrapped, with the original as
            // the inner exception.
            try
            {
                using var ms = new MemoryStream();
                bitmap.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                ms.Position = 0;
                using var decoded = System.Drawing.Image.FromStream(ms);
                return new Bitmap(decoded);
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex, "Bitmap转换XImage失败");
                throw new Exception($"Bitmap转换XImage失败", ex);
            }
        }

        private void Renderer_DisplayRectangleChanged(object? sender, EventArgs e)
        {
            // The renderer page is zero-based and the box is one-based, so renderer page 2 shows
            // as 3.
            txtPage.Value = pdfViewer.Renderer.Page + 1;
        }

        private void SetupSmoothUI()
        {
            // Double buffering on the form and the viewer panel reduces flicker while the picture
            // box is redrawn during a drag.
            this.DoubleBuffered = true;
            this.splitContainer.Panel1.DoubleBuffered(true);

            // 基础配置
            movablePictureBox.Size = new Size(movablePictureBox.Image.Width / 2, movablePictureBox.Image.Height / 2);
            movablePictureBox.BackColor = Color.Transparent;
            movablePictureBox.Location = new Point(0, 0);
            // The box is half the image's width and height, for example 200×100 for a 400×200
            // signature, and Zoom scales the image down to fit it instead of cropping it.
            movablePictureBox.SizeMode = PictureBoxSizeMode.Zoom;
            movablePictureBox.Cursor = Cursors.SizeAll;

            // 启用双缓冲
            typeof(PictureBox).GetProperty("DoubleBuffered",
                BindingFlags.Instance | BindingFlags.NonPublic)?
                .SetValue(movablePictureBox, true, null);

            if (splitContainer.Panel1.Controls.Contains(movablePictureBox))
            {
                movablePictureBox.BringToFront();
                return;
            }

            // 鼠标事件
            movablePictureBox.MouseDown += (s, e) =>
            {
                // Only the left button starts a drag; BringToFront keeps the box above the viewer
                // while it moves.
                if (e.Button == MouseButtons.Left)
                {
                    isDragging = true;
                    lastLocation = e.Location;
                    movablePictureBox.BringToFront();
                }
            };

            movablePictureBox.MouseMove += (s, e) =>
            {
                // The mouse position is in the box's own coordinates and the box moves with the
                // pointer, so the offset from the press point is the distance to shift. For
                // example, pressed at (10,10) and now at (15,12), the box moves 5 right and 2
                // down.
                if (isDragging)
                {
                    // 限制移动范围
                    movablePictureBox.Left += e.X - lastLocation.X;
                    movablePictureBox.Top += e.Y - lastLocation.Y;

                    // Clamps the box inside the panel: with an 800-wide panel and a 200-wide box,
                    // Left stays between 0 and 600. If the box is wider than the panel, the upper
                    // bound goes negative and Max pins Left to 0.
                    movablePictureBox.Left = Math.Max(0,
                        Math.Min(movablePictureBox.Left,
                        splitContainer.Panel1.Width - movablePictureBox.Width));

                    movablePictureBox.Top = Math.Max(0,
                        Math.Min(movablePictureBox.Top,
                        splitContainer.Panel1.Height - movablePictureBox.Height));
                }
            };

            // Releasing any mouse button ends the drag.
            movablePictureBox.MouseUp += (s, e) => { isDragging = false; };

            // 添加到窗体
            splitContainer.Panel1.Controls.Add(movablePictureBox);

            // Raised again after adding so the box is drawn over the PDF viewer already in the
            // panel.
            movablePictureBox.BringToFront();
        }

        private async void ESignDeelFrm_Load(object sender, EventArgs e)
        {
            // The inserter is created only after LoadFile finishes, and it is given the same
            // viewer and picture box the user works with.
            await LoadFile();
            this.signatureInserter = new PdfSignatureInserter(pdfViewer, movablePictureBox);
        }
        private async Task DownloadFile(string url, string filePath, WorkProjectInfo project, WorkProjectFileServerInfo projectFile, CancellationToken cancellationToken, object requestJson)
        {
            // When the local copy is current, the download is skipped and the file is opened
            // directly.
            if (CompareFileNeedDownload(filePath, projectFile))
            {
                var result = await DownloadFileAsync(SELBETROEnviroment.AccessToken, url, filePath, cancellationToken, requestJson);
                // Pumps pending window messages once the download returns, before the result is
                // checked.
                Application.DoEvents();
                // A cancelled download leaves the viewer without a document.
                if (cancellationToken.IsCancellationRequested)
                {
                    return;
                }
                // A null result counts as an error; on error the failure is logged and nothing is
                // opened.
                if (result?.IsError ?? true)
                {
                    LogHelper.Error($"下载文件失败:{result}");
                    return;
                }
                OpenPdfDocument(filePath);
            }
            else
            {
                OpenPdfDocument(filePath);
            }
        }

        private async Task<AjaxResult?> DownloadFileAsync(AccessToken? acs, string url, string filePath, CancellationToken cancellationToken, object requestJson)
        {
            // Records the target path so later signing actions read the downloaded file.
            _filePath = filePath;
            var result = await _module.DownloadFile(acs, url, filePath, requestJson, OnDownloadProgress);
            return result;
        }

        private bool CompareFileNeedDownload(string filePath, WorkProjectFileServerInfo projectFile)
        {
            // Returning true means a download is needed. A missing local file always needs one,
            // and a null record with an existing file never does.
            if (!File.Exists(filePath))
            {
                return true;
            }
            if (projectFile is null)
            {
                return false;
            }

            // 1. 比较文件名（不含路径）
            string serverFileName = Path.GetFileName(_module.RenderLocalPath(_hostMapping, projectFile.SavePath));
            // When called from LoadFile, filePath came from the same RenderLocalPath call, so the
            // names match and the MD5 check decides; names are compared ignoring case.
            string localFileName = Path.GetFileName(filePath);

            if (!serverFileName.Equals(localFileName, StringComparison.OrdinalIgnoreCase))
                return true; // 文件名不一致，需要更新
                             // 2. 比较文件MD5
            string localMD5 = FileUtility.GenerateFileMD5(filePath); //生成本地文件MD5

            //reture fase 不需要下载, 返回true 需要下载
            return !localMD5.Equals(projectFile.CheckMD5, StringComparison.OrdinalIgnoreCase);
        }

        private void InsertEsign_Click(object sender, EventArgs e)
        {
            // Looks for a saved signature under the app's Data folder. When one exists it is
            // loaded straight onto the page; otherwise the single-instance signature form opens so
            // one can be made.
            string eSignFile = Path.Combine(AppContext.BaseDirectory, "Data", "user.esign");
            if (File.Exists(eSignFile))
            {
                OpenESign(eSignFile);
                return;
            }
            FormCacheHelper.ShowSingle<ESignFrm>(this, (frm, isNew) =>
            {
            });
        }

        private void OpenESign(string fileName)
        {
            try
            {
                // A null load result, a failed verification and any thrown error each end in a
                // message box, and the picture box keeps whatever image it had.
                var loadedSignature = SignatureManager.LoadSignature(fileName);
                if (loadedSignature == null)
                {
                    MessageBox.Show("加载签名文件失败", "温馨提醒");
                    return;
                }
                bool isValid = SignatureManager.VerifySignature(loadedSignature);
                if (isValid)
                {
                    // 验证成功，使用/显示签章
                    using (var ms = new MemoryStream(loadedSignature.ImageData))
                    {
                        // Only an image from a signature that passed verification reaches the
                        // picture box; the bitmap is decoded from the stored image bytes.
                        using var sourceBitmap = new Bitmap(ms);
                        var previousImage = movablePictureBox.Image;
                        movablePictureBox.Image = ConvertToTransparentImage(sourceBitmap);
                        previousImage?.Dispose();
                    }
                    // SetupSmoothUI reads the new image's size, so it must run after the image is
                    // set.
                    SetupSmoothUI(); //光滑拖动
                }
                else
                {
                    MessageBox.Show("警告: 签章验证失败");
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("加载签章时出错: " + ex.Message, "温馨提醒");
            }
        }

        private void OpenPdfDocument(string filePath)
        {
            try
            {
                // The old document is disposed before the replacement is loaded, so its native
                // resources are released.
                pdfViewer.Document?.Dispose();

                pdfViewer.Document = PdfiumViewer.PdfDocument.Load(filePath);
                pdfViewer.Visible = true;

                // ✅ 更新页码选择器范围
                int total = pdfViewer.Document.PageCount;
                // The page box and pagination are sized to the loaded page count, replacing the
                // designer's default maximum of 1000; a 12-page file allows pages 1 to 12.
                txtPage.Maximum = total;
                pagination1.MaxPageTotal = total;
                pagination1.Total = total;

                // Starts on the first page.
                ShowPagePreview(0);
            }
            catch (Exception ex)
            {
                MessageBox.Show("打开PDF失败: " + ex.Message);
            }
        }

        // 管理签名、印章
        private void EsignMgr_Click(object sender, EventArgs e)
        {
            FormCacheHelper.ShowSingle<ESignFrm>(this, (frm, isNew) =>
            {
            });
        }
        /// <summary>
        /// 显示指定页
        /// </summary>
        /// <param name="pageIndex"></param>
        private void ShowPagePreview(int pageIndex)
        {
            // Clamps out-of-range indexes to the nearest page and then sets the zero-based
            // renderer page; with 5 pages, -1 becomes 0 and 7 becomes 4.
            if (pdfViewer.Document == null)
                return;

            // 确保页码有效
            if (pageIndex < 0)
                pageIndex = 0;
            else if (pageIndex >= pdfViewer.Document.PageCount)
                pageIndex = pdfViewer.Document.PageCount - 1;

            pdfViewer.Renderer.Page = pageIndex;
        }



        /// <summary>
        /// Bitmap转换为XImage
        /// </summary>
        /// <param name="bitmap"></param>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        private XImage ConvertToTransparentXImage(Bitmap bitmap)
        {
            // PDFsharp counterpart of ConvertToTransparentImage: the same PNG round trip, but it
            // yields an XImage, and failures are logged and rethrown wrapped.
            try
            {
                using var ms = new MemoryStream();
                bitmap.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                ms.Position = 0;
                return XImage.FromStream(ms);
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex, "Bitmap转换XImage失败");
                throw new Exception($"Bitmap转换XImage失败", ex);
            }
        }

        private void Save_Click(object sender, EventArgs e)
        {
            ActionHelper.Invoke(() =>
            {
                System.Windows.Forms.SaveFileDialog saveFileDialog = new System.Windows.Forms.SaveFileDialog();
                saveFileDialog.Title = "保存签章文件";
                saveFileDialog.DefaultExt = ".pdf";
                saveFileDialog.Filter = "PDF文件(*.pdf)|*.pdf";
                // Offers the source file's name as the default so the user picks where the signed
                // copy goes; cancelling the dialog ends without signing.
                saveFileDialog.FileName = Path.GetFileName(_filePath);
                if (saveFileDialog.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                // Reads the local PDF and writes the signed result to the chosen path.
                this.signatureInserter.InsertSignature(_filePath, saveFileDialog.FileName);
                MessageBox.Show("签章成功！", "温馨提醒");
            },
            (ex) =>
            {
                // Any exception from the dialog or from signing is reported here as a save
                // failure.
                MessageBox.Show("保存失败: " + ex.Message);
            });
        }

        private void SignAndUpload_Click(object sender, EventArgs e)
        {
            ActionHelper.Invoke(() =>
            {
                // The signed copy goes into the cache directory under the source file's name.
                string cacheFile = Path.Combine(SELBETROEnviroment.GetCacheDir(), Path.GetFileName(_filePath));
                this.signatureInserter.InsertSignature(_filePath, cacheFile);
                MessageBox.Show("签章成功！", "温馨提醒");
            },
            (ex) =>
            {
                MessageBox.Show("签章失败：" + ex.Message, "温馨提醒");
            });
        }

        private void Page_KeyDown(object sender, KeyEventArgs e)
        {
            // Runs on every key press and jumps to the box's current value, converted from
            // one-based to zero-based.
            ShowPagePreview((int)txtPage.Value - 1);
        }

        private void Pagination_ValueChanged(object sender, PagePageEventArgs e)
        {
            // PageSize is 1, so the pagination's current page equals the one-based PDF page.
            ShowPagePreview(e.Current - 1);
        }

        private void ESignDeelFrm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // The viewer is disposed here, apart from the components container that Dispose
            // handles.
            _taskTokenSource.Cancel();
            this.pdfViewer.Dispose();
        }

        protected override void Dispose(bool disposing)
        {
            // Only the designer container is disposed here.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            pageHeader1 = new AntdUI.PageHeader();
            txtPage = new AntdUI.InputNumber();
            btnInsertEsign = new AntdUI.Button();
            btnEsignMgr = new AntdUI.Button();
            btnSignAndUpload = new AntdUI.Button();
            btnSave = new AntdUI.Button();
            splitContainer = new AntdUI.Splitter();
            pdfViewer = new PdfiumViewer.PdfViewer();
            pagination1 = new AntdUI.Pagination();
            pageHeader1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)splitContainer).BeginInit();
            splitContainer.Panel1.SuspendLayout();
            splitContainer.SuspendLayout();
            SuspendLayout();
            // 
            // pageHeader1
            // 
            pageHeader1.Controls.Add(txtPage);
            pageHeader1.Controls.Add(btnInsertEsign);
            pageHeader1.Controls.Add(btnEsignMgr);
            pageHeader1.Controls.Add(btnSignAndUpload);
            pageHeader1.Controls.Add(btnSave);
            pageHeader1.Dock = DockStyle.Top;
            pageHeader1.IconSvg = "FilePdfOutlined";
            pageHeader1.Location = new Point(0, 0);
            pageHeader1.Name = "pageHeader1";
            pageHeader1.ShowButton = true;
            pageHeader1.ShowIcon = true;
            pageHeader1.Size = new Size(800, 31);
            pageHeader1.TabIndex = 2;
            pageHeader1.Text = "电子签名";
            // 
            // txtPage
            // 
            txtPage.Dock = DockStyle.Right;
            txtPage.Location = new Point(171, 0);
            txtPage.Maximum = 1000m;
            txtPage.Minimum = 1m;
            txtPage.Name = "txtPage";
            txtPage.PrefixText = "第";
            txtPage.Size = new Size(89, 31);
            txtPage.SuffixText = "页";
            txtPage.TabIndex = 4;
            txtPage.Text = "1";
            txtPage.Value = 1m;
            txtPage.KeyUp += Page_KeyDown;
            // 
            // btnInsertEsign
            // 
            btnInsertEsign.AutoSizeMode = TAutoSize.Auto;
            btnInsertEsign.Dock = DockStyle.Right;
            btnInsertEsign.Ghost = true;
            btnInsertEsign.IconRatio = 1F;
            btnInsertEsign.IconSvg = "EditOutlined";
            btnInsertEsign.Location = new Point(260, 0);
            btnInsertEsign.Name = "btnInsertEsign";
            btnInsertEsign.Size = new Size(92, 36);
            btnInsertEsign.TabIndex = 0;
            btnInsertEsign.Text = "插入签名";
            btnInsertEsign.Click += InsertEsign_Click;
            // 
            // btnEsignMgr
            // 
            btnEsignMgr.AutoSizeMode = TAutoSize.Auto;
            btnEsignMgr.Dock = DockStyle.Right;
            btnEsignMgr.Ghost = true;
            btnEsignMgr.IconRatio = 1F;
            btnEsignMgr.IconSvg = "SettingOutlined";
            btnEsignMgr.Location = new Point(352, 0);
            btnEsignMgr.Name = "btnEsignMgr";
            btnEsignMgr.Size = new Size(92, 36);
            btnEsignMgr.TabIndex = 1;
            btnEsignMgr.Text = "签名管理";
            btnEsignMgr.Click += EsignMgr_Click;
            // 
            // btnSignAndUpload
            // 
            btnSignAndUpload.AutoSizeMode = TAutoSize.Auto;
            btnSignAndUpload.Dock = DockStyle.Right;
            btnSignAndUpload.Ghost = true;
            btnSignAndUpload.IconRatio = 1F;
            btnSignAndUpload.IconSvg = "UploadOutlined";
            btnSignAndUpload.Location = new Point(444, 0);
            btnSignAndUpload.Name = "btnSignAndUpload";
            btnSignAndUpload.Size = new Size(116, 36);
            btnSignAndUpload.TabIndex = 2;
            btnSignAndUpload.Text = "签名上行文件";
            btnSignAndUpload.Click += SignAndUpload_Click;
            // 
            // btnSave
            // 
            btnSave.AutoSizeMode = TAutoSize.Height;
            btnSave.Dock = DockStyle.Right;
            btnSave.Ghost = true;
            btnSave.IconRatio = 1F;
            btnSave.IconSvg = "SaveOutlined";
            btnSave.Location = new Point(560, 0);
            btnSave.Name = "btnSave";
            btnSave.Size = new Size(96, 36);
            btnSave.TabIndex = 3;
            btnSave.Text = "签名导出文件";
            btnSave.Click += Save_Click;
            // 
            // splitContainer
            // 
            splitContainer.Dock = DockStyle.Fill;
            splitContainer.FixedPanel = FixedPanel.Panel2;
            splitContainer.Location = new Point(0, 31);
            splitContainer.Name = "splitContainer";
            splitContainer.Panel1.Controls.Add(pdfViewer);
            splitContainer.Panel1.Controls.Add(pagination1);
            splitContainer.Panel2Collapsed = true;
            splitContainer.Size = new Size(800, 419);
            splitContainer.SplitterDistance = 605;
            splitContainer.TabIndex = 3;
            // 
            // pdfViewer
            // 
            pdfViewer.Dock = DockStyle.Fill;
            pdfViewer.Location = new Point(0, 0);
            pdfViewer.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            pdfViewer.Name = "pdfViewer";
            pdfViewer.ShowToolbar = false;
            pdfViewer.Size = new Size(800, 387);
            pdfViewer.TabIndex = 0;
            pdfViewer.ZoomMode = PdfViewerZoomMode.FitHeight;
            // 
            // pagination1
            // 
            pagination1.Dock = DockStyle.Bottom;
            pagination1.Location = new Point(0, 387);
            pagination1.Name = "pagination1";
            pagination1.PageSize = 1;
            pagination1.Size = new Size(800, 32);
            pagination1.TabIndex = 1;
            pagination1.Text = "页码";
            pagination1.ValueChanged += Pagination_ValueChanged;
            // 
            // ESignDeelFrm
            // 
            AutoScaleDimensions = new SizeF(7F, 17F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(800, 450);
            Controls.Add(splitContainer);
            Controls.Add(pageHeader1);
            Name = "ESignDeelFrm";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            this.Text = "电子签名";
            WindowState = FormWindowState.Maximized;
            FormClosed += ESignDeelFrm_FormClosed;
            Load += ESignDeelFrm_Load;
            pageHeader1.ResumeLayout(false);
            pageHeader1.PerformLayout();
            splitContainer.Panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)splitContainer).EndInit();
            splitContainer.ResumeLayout(false);
            ResumeLayout(false);
        }

        /// <summary>
        /// Progress callback given to the module's download as value and total. Invoke marshals the
        /// lambda onto the UI thread, so control updates inside it run on the form's own thread.
        /// </summary>
        private void OnDownloadProgress(long value, long total)
        {
            // 线程安全的UI更新
            this.Invoke((Action)(() =>
            {
            }));
        }
    }
}
