/*
 * Applies find-and-replace rules from a spreadsheet to a list of files shown in the grid. On load,
 * the list is the selected project's files, or a single file the user picks when the project has
 * none. Double-clicking the path box chooses the rule spreadsheet. The start button reads its rows
 * with ReadChange, then rewrites each existing file: text files get plain or regex replacement,
 * and all other files go through replaceBytesHighPerf. The template link copies a bundled
 * spreadsheet for the user to fill in.
 */
#nullable disable
using DrabeNex.DccCore;
using DrabeNex.DccShare;
using System;
using System.Buffers;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace DrabeNex.DccOfficialTools.AdvanceReplacer
{
    public partial class AdvanceReplaceFrm : AntdUI.Window
    {
        private readonly string _xmlReplaceDirectory;
        /// <summary>
        /// The rule spreadsheet picked by double-clicking the path box; btnSave_Click refuses to
        /// run while this is null, even if the text box has a value.
        /// </summary>
        private FileInfo change;
        /// <summary>
        /// Holds the one file picked on load when the selected project has no files; btnSave_Click
        /// falls back to this list only in that case.
        /// </summary>
        private List<WorkProjectFileServerInfo> _customerFiles = new();
        /// <summary>
        /// Set to the file of the last double-clicked grid row, or null when no listed file has
        /// that ID.
        /// </summary>
        private WorkProjectFileServerInfo _fileInfo;
        public AdvanceReplaceFrm()
        {
            InitializeComponent();
            this.dgv.DataSource = bds;
            dgv.ReadOnly = true;
            dgv.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            // Columns are not generated, so only the designer's ID, Ext and Title columns show.
            dgv.AutoGenerateColumns = false;
            dgv.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgv.MultiSelect = false;
            dgv.AllowUserToAddRows = false;
            dgv.RowTemplate.Height = 39;
            dgv.CellDoubleClick += Dgv_CellDoubleClick;
            this.txtReplaceContentFile.MouseDoubleClick += TxtReplaceContentFile_MouseDoubleClick;
            btnLinkTemplateDown.LinkClicked += btnLinkTemplateDown_LinkClicked;
        }

        private void TxtReplaceContentFile_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (ofd.ShowDialog() == DialogResult.OK)
            {
                txtReplaceContentFile.Text = ofd.FileName;
                change = new FileInfo(ofd.FileName);
            }
        }

        private void Dgv_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex >= 0)
            {
                dgv.Rows[e.RowIndex].Selected = true;
                DataGridViewCellCollection rowCells = dgv.Rows[e.RowIndex].Cells;
                var id = rowCells["txtId"].Value?.ToString() ?? "";
                if (!string.IsNullOrEmpty(id))
                {
                    // Looks the row up in the project's file list by the hidden txtId column, and
                    // then in _customerFiles for a file picked on load.
                    _fileInfo = TemporaryData.Instance.SelectedMap.Files.FirstOrDefault(w => w.ID == id)
                        ?? _customerFiles.FirstOrDefault(w => w.ID == id);
                    if (_fileInfo == null || !File.Exists(_fileInfo.LocalFileName))
                    {
                        MessageBox.Show("文件不存在", "温馨提醒");
                        return;
                    }
                }
            }
        }
        private List<XmlReplaceModel> ReadChange(string filePath)
        {
            List<XmlReplaceModel> result = new();
            FileStream fileStream = null;
            try
            {
                using (FileStream file = File.OpenRead(filePath))
                {
                    // Reads the first sheet with its first row treated as headers, so data starts
                    // on the second row and each row arrives as a header-to-value dictionary.
                    var rows = MiniExcelLibs.MiniExcel.Query(file, true);
                    foreach (var row in rows)
                    {
                        var values = (IDictionary<string, object>)row;
                        if (values.Values.Count >= 3)
                        {
                            // Columns are taken by position, not by header text: the first is the
                            // index, the second is the text to find and the third is its
                            // replacement.
                            var valueList = values.Values.ToList();
                            var index = valueList[0]?.ToString();
                            var original = valueList[1]?.ToString();
                            var replace = valueList[2]?.ToString();
                            // Rows with any of the three cells blank are skipped. This means an
                            // empty replacement can't be expressed, and Original is never empty
                            // when it reaches replaceBytesHighPerf.
                            if (!string.IsNullOrWhiteSpace(index)
                                && !string.IsNullOrWhiteSpace(original)
                                && !string.IsNullOrWhiteSpace(replace))
                            {
                                XmlReplaceModel model = new XmlReplaceModel
                                {
                                    Index = string.IsNullOrWhiteSpace(index) ? 1 : Convert.ToInt32(index),
                                    Original = original,
                                    Replace = replace
                                };
                                result.Add(model);
                            }
                        }
                    }

                }
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                if (fileStream != null)
                    fileStream.Close();
            }

            // On an unreadable or missing file, or a row that can't be read, the exception
            // reaches btnSave_Click, which reports it.
            return result;
        }


        private void btnSave_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(txtReplaceContentFile.Text))
            {
                MessageBox.Show("缺少替换内容文件", "温馨提醒");
                return;
            }
            if (change == null)
            {
                MessageBox.Show("缺少替换内容文件", "温馨提醒");
                return;
            }

            List<FileInfo> files = new List<FileInfo>();
            // Project files take priority; the locally picked file is used only when the project
            // has none. Paths that no longer exist on disk are dropped silently.
            if (DrabeNex.DccCore.TemporaryData.Instance.SelectedMap.Files.Count > 0)
            {
                foreach (var item in DrabeNex.DccCore.TemporaryData.Instance.SelectedMap.Files)
                {
                    if (File.Exists(item.LocalFileName))
                    {
                        files.Add(new FileInfo(item.LocalFileName));
                    }
                }
            }
            else
            {
                foreach (var item in _customerFiles)
                {
                    if (File.Exists(item.LocalFileName))
                    {
                        files.Add(new FileInfo(item.LocalFileName));
                    }
                }
            }

            int count = files.Count;
            int current = 0;
            btnSave.Text = "替换中...";
            btnSave.Enabled = false;
            try
            {
                // Rules are read only once per click and then applied in spreadsheet order to
                // every file.
                var changeList = ReadChange(change.FullName);

                if (changeList.Count > 0)
                {
                    foreach (var file in files)
                    {

                        var ext = file.Extension.ToLowerInvariant();
                        //只有特定类型的才进行替换
                        if (ext == ".txt" || ext == ".json" || ext == ".xml" || ext == ".csv" || ext == ".html")
                        {

                            try
                            {
                                string content;
                                Encoding encoding;
                                try
                                {
                                    using (var reader = new StreamReader(file.FullName, new UTF8Encoding(false, true), true))
                                    {
                                        content = reader.ReadToEnd();
                                        encoding = reader.CurrentEncoding;
                                    }
                                }
                                catch (DecoderFallbackException)
                                {
                                    // 无BOM且非UTF-8：按系统ANSI编码（中文系统为GBK）读写
                                    encoding = Encoding.Default;
                                    content = File.ReadAllText(file.FullName, encoding);
                                }
                                // Each rule runs on the output of the one before, so order
                                // matters: with rules A→B then B→C, an original "A" ends as "C".
                                foreach (var item in changeList)
                                {
                                    if (ckbRegex.Checked)
                                    {
                                        // The pattern is compiled again for every rule and every
                                        // file. In regex mode, the ignore-case box has no effect,
                                        // and the replacement text takes $ substitutions such as
                                        // $1.
                                        Regex re = new Regex(item.Original);
                                        content = re.Replace(content, item.Replace);
                                    }
                                    else
                                    {
                                        // "区分大小" checked means case-sensitive (ordinal);
                                        // unchecked ignores case in the current culture.
                                        content = ckbIgnoreCase.Checked ? content.Replace(item.Original, item.Replace)
                                            : Regex.Replace(content, Regex.Escape(item.Original), item.Replace.Replace("$", "$$"), RegexOptions.IgnoreCase);
                                    }

                                }
                                // The encoding is detected from a byte-order mark, defaulting to
                                // strict UTF-8 and else the system's ANSI code page, and the file
                                // is written back in that same encoding.
                                File.WriteAllText(file.FullName, content, encoding);
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show("替换文件失败:" + file.FullName + "\n" + ex.Message, "温馨提醒");
                            }
                        }
                        else
                        {
                            try
                            {
                                //进行字节替换
                                byte[] src = File.ReadAllBytes(file.FullName);
                                foreach (var item in changeList)
                                {
                                    // In the byte path, rules are encoded as UTF-8 and matched
                                    // literally and case-sensitively, whatever the checkboxes say.
                                    src = replaceBytesHighPerf(src, Encoding.UTF8.GetBytes(item.Original),
                                                         Encoding.UTF8.GetBytes(item.Replace));
                                }
                                File.WriteAllBytes(file.FullName, src);
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show("替换文件失败:" + file.FullName + "\n" + ex.Message, "温馨提醒");
                            }
                        }
                        current++;
                        // Lets the form repaint, for example the "in progress" button text,
                        // because the whole loop runs on the UI thread.
                        Application.DoEvents();
                    }
                }
                else
                {
                    MessageBox.Show("缺少替换内容。", "温馨提醒");
                    // The finally block still restores the button after this early return.
                    return;
                }

            }
            catch (Exception ioexc)
            {
                MessageBox.Show("替换时发生错误:" + ioexc.Message, "温馨提醒");
            }
            finally
            {
                btnSave.Text = "开始";
                btnSave.Enabled = true;
            }
        }
        /// <summary>
        /// Returns a new array in which every non-overlapping match of pattern is replaced,
        /// scanning left to right. An empty replacement deletes the matches, and if nothing
        /// matches, a copy of source is returned.
        /// </summary>
        private byte[] replaceBytesHighPerf(byte[] source, byte[] pattern, byte[] replacement)
        {
            if (source == null)
                throw new ArgumentNullException(nameof(source));
            if (pattern == null || pattern.Length == 0)
                throw new ArgumentException("Pattern cannot be null or empty");
            if (replacement == null)
                throw new ArgumentNullException(nameof(replacement));

            int matchCount = 0;
            int searchStart = 0;
            int sourceLength = source.Length;
            int patternLength = pattern.Length;
            int replacementLength = replacement.Length;

            // 第一遍扫描：计算匹配次数
            while (searchStart <= sourceLength - patternLength)
            {
                int idx = source.AsSpan(searchStart).IndexOf(pattern);
                if (idx == -1) break;

                searchStart += idx + patternLength;
                matchCount++;
            }

            // 计算结果大小并分配内存（使用ArrayPool减少分配）
            int resultSize = source.Length + matchCount * (replacementLength - patternLength);
            // Rent can hand back a larger array, so every use below is cut to resultSize.
            byte[] rentedArray = ArrayPool<byte>.Shared.Rent(resultSize);

            try
            {
                var resultSpan = rentedArray.AsSpan(0, resultSize);
                int sourceIndex = 0;
                int resultIndex = 0;

                // The second pass repeats the first pass's search steps, so it finds the same
                // matches and fills resultSize exactly. Each step copies the gap before a match
                // and then the replacement.
                while (sourceIndex <= source.Length - patternLength)
                {
                    var searchSpan = source.AsSpan(sourceIndex);
                    int matchPosition = searchSpan.IndexOf(pattern);

                    if (matchPosition == -1)
                        break;

                    int copyLength = matchPosition;
                    source.AsSpan(sourceIndex, copyLength).CopyTo(resultSpan.Slice(resultIndex, copyLength));
                    resultIndex += copyLength;
                    sourceIndex += copyLength;

                    replacement.AsSpan().CopyTo(resultSpan.Slice(resultIndex, replacementLength));
                    resultIndex += replacementLength;
                    sourceIndex += patternLength;
                }

                // 复制剩余部分
                int remaining = source.Length - sourceIndex;
                if (remaining > 0)
                {
                    source.AsSpan(sourceIndex, remaining).CopyTo(resultSpan.Slice(resultIndex, remaining));
                }

                // 返回结果
                var result = rentedArray.AsSpan(0, resultSize).ToArray();
                return result;
            }
            finally
            {
                ArrayPool<byte>.Shared.Return(rentedArray);
            }
        }

        private void AdvanceReplaceFrm_Load(object sender, EventArgs e)
        {
            // Binding is suspended while the data source is chosen and resumed once at the end.
            bds.SuspendBinding();
            if (DrabeNex.DccCore.TemporaryData.Instance.SelectedMap.Files.Count == 0)
            {
                // With no project files, the user must pick one file. It is wrapped as a project
                // file record with a fresh GUID so that the grid's ID, Ext and Title columns bind
                // the same way.
                if (ofd.ShowDialog() == DialogResult.OK)
                {
                    FileInfo info = new FileInfo(ofd.FileName);
                    WorkProjectFileServerInfo workFile = new WorkProjectFileServerInfo
                    {
                        ID = Guid.NewGuid().ToString(),
                        Ext = Path.GetExtension(ofd.FileName),
                        ProjectID = DrabeNex.DccCore.TemporaryData.Instance.SelectedMap.ProjectFileCatalog?.ProjectID ?? "",
                        AddTime = DateTime.Now,
                        Title = Path.GetFileNameWithoutExtension(ofd.FileName),
                        Length = info.Length,
                        MimeType = "",
                        PulishStatus = 1,
                        Status = 1,
                        CatID = DrabeNex.DccCore.TemporaryData.Instance.SelectedMap.ProjectFileCatalog?.ID ?? "",
                        AuditStatus = 1,
                        SavePath = ofd.FileName,
                        LocalFileName = ofd.FileName
                    };
                    _customerFiles.Add(workFile);
                    bds.DataSource = _customerFiles;
                }
                else
                {
                    // Cancelling the picker closes the form, because there would be nothing to
                    // replace in.
                    this.Close();
                }
            }
            else
            {
                bds.DataSource = DrabeNex.DccCore.TemporaryData.Instance.SelectedMap.Files;
            }
            bds.ResumeBinding();
        }

        private void btnLinkTemplateDown_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            var defaultFile = Path.Combine(AppContext.BaseDirectory, "Data", "AppData", "AdvanceReplacer", "AdvanceReplace.xlsx");

            try
            {
                sfd.Filter = @"模板文件|*.xlsx";
                sfd.InitialDirectory = Path.Combine(AppContext.BaseDirectory, "Data", "AppData", "AdvanceReplacer");
                // Copies the bundled template to the chosen path and opens it through the shell,
                // so the system's default handler for .xlsx starts.
                if (sfd.ShowDialog() == DialogResult.OK)
                {
                    var tempFileName = Path.Combine(AppContext.BaseDirectory, "Data", "AppData", "AdvanceReplacer", "AdvanceReplace.xlsx");
                    if (File.Exists(tempFileName))
                    {
                        var bytes = File.ReadAllBytes(tempFileName);
                        File.WriteAllBytes(sfd.FileName, bytes);
                        Process p = new Process
                        {
                            StartInfo =
                            {
                                FileName = sfd.FileName,
                                UseShellExecute = true,
                                CreateNoWindow = false,
                                WindowStyle = ProcessWindowStyle.Normal
                            }
                        };
                        p.Start();
                    }
                    else
                    {
                        MessageBox.Show("缺少默认模板", "温馨提醒");
                    }
                }
            }
            catch
            {
                // Any failure while saving or opening falls back to an Explorer window with the
                // bundled template selected.
                using (var process = new Process())
                {
                    process.StartInfo.FileName = "explorer.exe";
                    process.StartInfo.Arguments = "/select, " + defaultFile;
                    process.Start();
                }
            }
        }
    }

    /// <summary>
    /// One rule row from the spreadsheet: a row number, the text or pattern to find, and its
    /// replacement.
    /// </summary>
    public class XmlReplaceModel
    {
        public int Index { get; set; }
        public string Original { get; set; }
        public string Replace { get; set; }
    }
}
