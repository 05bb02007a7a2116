/*
 * Lets the user turn one of the selected map's files into a time-limited collaboration link, then
 * upload that file to a chosen server. The constructor loads the server list from a JSON file.
 * Load picks a default server and binds the map's files to the grid. The dropdown and grid
 * double-click handlers share _currentServer and _fileInfo, and rebuild the link in rtbLinks
 * whenever both are set. btnStart_Click goes ahead only once that link exists, then calls
 * UploadFile, which reports byte progress to the progress bar and turns the server reply into an
 * AjaxResult.
 */
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Text.Json.Serialization;

using AntdUI;

using DrabeNex.DccCore;
using DrabeNex.DccCore.FileUploader;
using DrabeNex.DccCore.Utility;
using DrabeNex.DccShare;

using Button = AntdUI.Button;
using Label = AntdUI.Label;
using Timer = System.Windows.Forms.Timer;

namespace DrabeNex.DccOfficialTools.MultiPersonCollaboration
{
    public partial class MultiPersonCollaborationFrm : AntdUI.Window
    {
        /// <summary>
        /// Servers read from the settings file. The list stays empty when the file is missing or
        /// its JSON can't be read, so the default-server lookup and dropdown clicks then find
        /// nothing.
        /// </summary>
        private List<MultiPersonCollaborationServer> _servers = new List<MultiPersonCollaborationServer>();
        /// <summary>
        /// Set by Load or by the dropdown and null until then; btnStart_Click refuses to upload
        /// while it is null.
        /// </summary>
        private MultiPersonCollaborationServer? _currentServer;
        /// <summary>
        /// File picked by double-clicking a grid row; its LocalFileName must exist on disk before a
        /// link is built or an upload starts.
        /// </summary>
        private WorkProjectFileServerInfo? _fileInfo;
        private String serverSettingFile = "";
        public MultiPersonCollaborationFrm()
        {
            InitializeComponent();
            dgv.DataSource = bds;

            dgv.ReadOnly = true;
            dgv.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
            // With auto-generation off, the grid shows only the designer's columns: the hidden ID
            // column that the double-click handler reads, Ext and Title.
            dgv.AutoGenerateColumns = false;
            dgv.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgv.MultiSelect = false;
            dgv.AllowUserToAddRows = false;
            dgv.RowTemplate.Height = 39;
            dgv.CellDoubleClick += Dgv_CellDoubleClick;
            dpdServerList.ItemClick += DpdServerList_ItemClick;
            serverSettingFile = Path.Combine(AppContext.BaseDirectory, "Data", "AppData", "MultiPersonCollaboration", "servers.dat");
            if (File.Exists(serverSettingFile))
            {
                try
                {
                    string contentJson = File.ReadAllText(serverSettingFile, Encoding.UTF8);
                    // A null parse result falls back to an empty list, so _servers is never null
                    // after construction.
                    _servers = JsonHelper.ToObject<List<MultiPersonCollaborationServer>>(contentJson) ?? new List<MultiPersonCollaborationServer>();
                }
                catch
                {

                }
            }
        }

        private void DpdServerList_ItemClick(object sender, ObjectNEventArgs e)
        {
            var itemId = e.Value?.ToString();
            // The item's value is matched against server IDs; a value that matches no server
            // leaves the current server and the link unchanged.
            var server = _servers.FirstOrDefault(w => w.ID == itemId);
            if (server != null)
            {
                _currentServer = server;
                dpdServerList.Text = server.Name;
                // The message also appears when a server is picked before any file has been
                // double-clicked.
                if (_fileInfo != null && File.Exists(_fileInfo.LocalFileName))
                {
                    if (_currentServer != null)
                    {
                        // CollaborationUrl is a composite format string: {0} gets the user ID, {1}
                        // the file ID and {2} the minutes typed in txtValidTime. For example, a
                        // template "{0}/{1}/{2}" with user "u1", file "f9" and 30 minutes gives
                        // "u1/f9/30".
                        rtbLinks.Text = rtbLinks.Text = string.Format(_currentServer.CollaborationUrl, TemporaryData.Instance.UserID, _fileInfo.ID, txtValidTime.Text);
                    }
                }
                else
                {
                    MessageBox.Show("文件信息不存在或者未下载到本地", "温馨提醒");
                }
            }
        }

        private void Dgv_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // Row index -1 is the column header row, which is ignored.
            if (e.RowIndex >= 0)
            {
                dgv.Rows[e.RowIndex].Selected = true;
                var currentRow = dgv.Rows[e.RowIndex];
                var cells = currentRow.Cells;
                var id = cells["txtId"].Value.ToString() ?? "";
                if (!string.IsNullOrEmpty(id))
                {
                    // The lookup runs on the same list the grid is bound to, by the ID read from
                    // the hidden column.
                    _fileInfo = TemporaryData.Instance.SelectedMap.Files.FirstOrDefault(w => w.ID == id);
                    if (_fileInfo != null && File.Exists(_fileInfo.LocalFileName))
                    {
                        // With no server chosen yet, only the file is remembered; picking a server
                        // afterwards builds the link.
                        if (_currentServer != null)
                        {
                            rtbLinks.Text = string.Format(_currentServer.CollaborationUrl, TemporaryData.Instance.UserID, _fileInfo.ID, txtValidTime.Text);
                        }
                    }
                    else
                    {
                        MessageBox.Show("文件信息不存在或者未下载到本地", "温馨提醒");
                    }
                }
            }

        }

        private void MultiPersonCollaborationFrm_Load(object sender, EventArgs e)
        {
            // The dropdown lists every server by name; a choice reports the server's ID.
            dpdServerList.Items.AddRange(_servers.Select(w => new SelectItem(w.Name, w.ID)));
            // Only a server with this exact ID is preselected; otherwise the dropdown keeps its
            // prompt text and no server is current.
            var firstServer = _servers.FirstOrDefault(w => w.ID == "MimedexServer");
            if (firstServer != null)
            {
                _currentServer = firstServer;
                dpdServerList.Text = firstServer.Name;
            }
            // Binding is suspended while the data source is swapped, so the grid refreshes once
            // with the new file list.
            bds.SuspendBinding();
            bds.DataSource = TemporaryData.Instance.SelectedMap.Files;
            bds.ResumeBinding();

        }

        private void btnCopy_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (!string.IsNullOrEmpty(rtbLinks.Text))
            {
                rtbLinks.Copy();
                MessageBox.Show("复制成功", "温馨提醒");
            }
            else
            {
                MessageBox.Show("请先点击上部文件，生成协助链接", "温馨提醒");
            }
        }

        private async void btnStart_Click(object sender, EventArgs e)
        {
            if (_currentServer == null)
            {
                MessageBox.Show("请先选择协同服务器", "温馨提醒");
                return;
            }
            // A non-empty link implies that a server and an on-disk file were chosen earlier. The
            // file is checked again because it may have been removed since then.
            if (!string.IsNullOrEmpty(rtbLinks.Text))
            {
                if (_fileInfo != null && File.Exists(_fileInfo.LocalFileName))
                {
                    progressBar.Visible = true;
                    var da = await UploadFile(_fileInfo.LocalFileName, _currentServer.UploadUrl, CancellationToken.None, (value, total) =>
                    {
                        if (progressBar != null)
                        {
                            // The fraction is rounded to four decimals, then scaled to a
                            // percentage. For example, 512 of 2048 bytes gives 0.25, so 25; 1 of 3
                            // bytes gives 0.3333, so 33.
                            var progress = (int)(Math.Round(value / (total * 1.0), 4) * 100);
                            progressBar.Value = progress / 100F;
                            progressBar.Invalidate();
                            progressBar.Update();
                        }
                    }, new Dictionary<string, string>()
                    {
                         {"ID",_fileInfo.ID },
                         {"Title",_fileInfo.Title }
                    });
                    // Only a parsed server reply without an error opens the link; a network
                    // failure or exception arrives here as an error result with its message.
                    if (!da.IsError)
                    {
                        WinBrowserHelper.OpenBrowserUrl(rtbLinks.Text);
                        rtbLinks.Copy();
                        MessageBox.Show("协作地址已复制", "温馨提醒");
                        DialogResult = DialogResult.OK;
                    }
                    else
                    {
                        MessageBox.Show("上传到协同服务器出错" + da.Message, "温馨提醒");
                    }

                }
                else
                {
                    MessageBox.Show("文件不存在", "温馨提醒");
                }
            }
            else
            {
                MessageBox.Show("请先点击上部文件，生成协助链接", "温馨提醒");
            }

        }

        /// <summary>
        /// Returns an AjaxResult in every case instead of throwing, so the caller only has to check
        /// IsError.
        /// </summary>
        public async Task<AjaxResult> UploadFile(string filePath, string url, CancellationToken cancellationToken, Action<long, long> processCall, Dictionary<string, string>? formData = null, System.Net.Http.Headers.MediaTypeHeaderValue? mtype = null)
        {
            FileInfo fileInfo;
            try
            {
                fileInfo = new FileInfo(filePath);
                using (var fileUploader = new FileUploadService())
                using (cancellationToken.Register(fileUploader.CancelUpload))
                {
                    // Progress<T> posts each report to the context it was created on. Because this
                    // is called from the button handler, that context is the UI thread, which is
                    // why processCall can touch the progress bar. The total passed on is the
                    // file's length on disk.
                    var progress = new Progress<UploadProgress>(progress =>
                    {
                        processCall?.Invoke(progress.BytesUploaded, fileInfo.Length);
                    });
                    var result = await fileUploader.UploadFileWithProgressAsync(filePath, url, progress, new AccessToken(), formData);
                    if (result.Success)
                    {
                        // When the transfer succeeds, the response body is parsed as an
                        // AjaxResult; a body that parses to null becomes a 500 error.
                        var da = JsonHelper.ToObject<AjaxResult>(result.Response) ?? AjaxResult.Error("响应失败,服务端出现错误", 500);
                        return da;
                    }
                    else
                    {
                        return AjaxResult.Error("响应失败，请检查网络", 500);
                    }
                }
            }
            catch (Exception ex)
            {
                return AjaxResult.Error(ex.Message ?? "", 500);
            }
        }
    }

    /// <summary>
    /// Server record read from the JSON settings. ID is matched against dropdown values, Name is
    /// shown in the dropdown, CollaborationUrl is formatted into the link and UploadUrl receives
    /// the file.
    /// </summary>
    public class MultiPersonCollaborationServer
    {
        public string ID { get; set; } = "";
        public string Name { get; set; } = "";
        public string CollaborationUrl { get; set; } = "";
        public string UploadUrl { get; set; } = "";
    }
}
