/*
 * "日志": the client's log files ({Root}/logs, newest first) and the text of the one selected.
 */
using DrabeNex.DccCore.Logs;

namespace DrabeNex.DccApp.Views
{
    public class LogFrm : AntdUI.Window
    {
        private readonly ListBox lstFiles = new ListBox { Dock = DockStyle.Left, Width = 220, IntegralHeight = false };
        private readonly TextBox txtContent = new TextBox { Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, WordWrap = false, Font = new Font(FontFamily.GenericMonospace, 9F) };

        public LogFrm()
        {
            Text = "日志";
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(900, 560);
            Controls.Add(txtContent);
            Controls.Add(lstFiles);
            // A cleared or empty selection gives null, which ShowFile ignores.
            lstFiles.SelectedIndexChanged += (s, e) => ShowFile(lstFiles.SelectedItem as string);
            Load += (s, e) => ListFiles();
        }

        public static string LogDirectory => LogHelper.LogPath;

        private void ListFiles()
        {
            lstFiles.Items.Clear();
            var dir = LogDirectory;
            // A log directory that is not configured or does not exist leaves the list empty with
            // a notice.
            if (string.IsNullOrEmpty(dir) || !Directory.Exists(dir))
            {
                txtContent.Text = "暂无日志";
                return;
            }
            // Includes files in subfolders, newest write time first.
            foreach (var file in new DirectoryInfo(dir).GetFiles("*", SearchOption.AllDirectories).OrderByDescending(f => f.LastWriteTime))
            {
                // Items hold paths relative to the log directory, with the leading separator
                // trimmed, so ShowFile can join them back onto LogDirectory.
                lstFiles.Items.Add(file.FullName.Substring(dir.Length).TrimStart(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar));
            }
            // Selecting the first item raises SelectedIndexChanged, so the newest log opens
            // straight away.
            if (lstFiles.Items.Count > 0) lstFiles.SelectedIndex = 0;
        }

        private void ShowFile(string name)
        {
            if (string.IsNullOrEmpty(name)) return;
            try
            {
                // FileShare.ReadWrite lets a log be opened while the logger still holds it for
                // writing.
                using var stream = new FileStream(Path.Combine(LogDirectory, name), FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                using var reader = new StreamReader(stream);
                txtContent.Text = reader.ReadToEnd();
                // Placing the caret at the end shows the most recent entries first.
                txtContent.SelectionStart = txtContent.TextLength;
                txtContent.ScrollToCaret();
            }
            catch (Exception ex)
            {
                // A read failure is shown in place of the text rather than thrown.
                txtContent.Text = "读取日志失败:" + ex.Message;
            }
        }
    }
}
