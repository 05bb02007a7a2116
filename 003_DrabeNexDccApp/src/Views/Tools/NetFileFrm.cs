/*
 * Asks for a web address, checks it with UrlValidator.ValidateForDownload, then downloads the file
 * into Temp/NetFiles under the application folder while a progress bar shows the percentage. A
 * caller shows the dialog and, after an OK result, reads the saved location from DownloadFIlepath;
 * any other way of closing leaves the result at Cancel.
 */
using DrabeNex.DccCore.FileDownloader;
using DrabeNex.DccCore.Utility;

namespace DrabeNex.DccApp.Views.Tools
{
    public partial class NetFileFrm : AntdUI.Window
    {
        private readonly AdvancedUrlValidator _urlValidator;
        private CancellationTokenSource _cts;

        public string Url { get => txtUrl.Text; }
        public string DownloadFIlepath { get => _downloadFilepath; }
        /// <summary>
        /// 下载之后的文件地址
        /// </summary>
        private string _downloadFilepath = string.Empty;
        public NetFileFrm()
        {
            InitializeComponent();
            DialogResult = DialogResult.Cancel;
            _urlValidator = new AdvancedUrlValidator();
        }

        /// <summary>
        /// 点击下载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void btnDownload_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(txtUrl.Text))
            {
                MessageBox.Show("缺少网络地址", "温馨提醒");
                return;
            }
            var validate = UrlValidator.ValidateForDownload(txtUrl.Text);
            if (validate.IsValid)
            {
                _cts = new CancellationTokenSource();
                // Progress updates go through Invoke so the bar is always changed on the form's
                // thread; the value is truncated to a whole number, so 42.76 sets the bar to 42
                // while the text reads 42.8%.
                var progress = new Progress<DownloadProgress>(p =>
                {
                    this.Invoke(new Action(() =>
                    {
                        progressBar.Value = (float)(int)p.Percentage;
                        progressBar.Text = $"{p.Percentage:F1}%";
                    }));
                });
                var fileName = validate.FileName;
                if (string.IsNullOrEmpty(fileName))
                {
                    // Without a file name from the address a random 32-digit GUID name is used, so
                    // the path never ends in an empty name.
                    fileName = Guid.NewGuid().ToString("N") + ".unknow"; 
                }
                //定义文件路径
                _downloadFilepath = Path.Combine(AppContext.BaseDirectory, "Temp", "NetFiles", fileName);
                var dirPath = Path.GetDirectoryName(_downloadFilepath);
                if (!string.IsNullOrEmpty(dirPath) && !Directory.Exists(dirPath))
                {
                    Directory.CreateDirectory(dirPath);
                }
                var downloader = new FileDownloadService();
                var result = await downloader.DownloadFileAsync(txtUrl.Text, _downloadFilepath, progress, _cts.Token);
                // DownloadFileAsync reports failures in its result rather than throwing, so the
                // result is OK only when the download succeeded, and Cancel otherwise.
                DialogResult = result.Success ? DialogResult.OK : DialogResult.Cancel;
                return;
            }
            MessageBox.Show("网络地址不正确", "温馨提醒");
        }

        private void NetFileFrm_Load(object sender, EventArgs e)
        {
           
        }
    }
}
