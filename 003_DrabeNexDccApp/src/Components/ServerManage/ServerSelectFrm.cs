/*
 * Chooses the document server: the servers used before (Data/os.dat) and those found on the local
 * network (UDP 9050 announcements while the window is open) are listed; an address can also be
 * typed. OK checks the address (GET /OS/Info) and, when it answers, makes it the current server
 * (AppInitializer.SetCurrentOS) before closing with SelectUri set.
 */
namespace DrabeNex.DccApp.Components.ServerManage
{
    public class ServerSelectFrm : AntdUI.Window
    {
        private readonly ListBox lstServers = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };
        private readonly TextBox txtUri = new TextBox { Dock = DockStyle.Fill };
        private readonly System.Windows.Forms.Button btnOk = new System.Windows.Forms.Button { Text = "确定", Dock = DockStyle.Right, Width = 80 };
        private readonly System.Windows.Forms.Button btnCancel = new System.Windows.Forms.Button { Text = "取消", Dock = DockStyle.Right, Width = 80, DialogResult = DialogResult.Cancel };

        public ServerSelectFrm()
        {
            Text = "选择文控服务器";
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(460, 320);
            MinimizeBox = false;
            MaximizeBox = false;

            var bottom = new System.Windows.Forms.Panel { Dock = DockStyle.Bottom, Height = 34, Padding = new Padding(6) };
            bottom.Controls.Add(txtUri);
            bottom.Controls.Add(btnOk);
            bottom.Controls.Add(btnCancel);
            var label = new System.Windows.Forms.Label { Dock = DockStyle.Top, Height = 24, Text = "已知的服务器（双击选择），或在下方输入服务器地址：", TextAlign = ContentAlignment.MiddleLeft };
            Controls.Add(lstServers);
            Controls.Add(label);
            Controls.Add(bottom);
            AcceptButton = btnOk;
            CancelButton = btnCancel;

            txtUri.Text = SELBETROEnviroment.MainConfig?.RFServerUri ?? "";
            lstServers.SelectedIndexChanged += (s, e) => { if (lstServers.SelectedItem is ServerEntry entry) txtUri.Text = entry.Host; };
            lstServers.DoubleClick += (s, e) => Confirm();
            btnOk.Click += (s, e) => Confirm();
            Load += (s, e) => StartDiscovery();
            FormClosed += (s, e) => ServerSearcher.Instance.OnOSDetected -= OnDetected;
        }

        /// <summary>The address chosen (set when the dialog closes with OK).</summary>
        public string SelectUri { get; private set; } = "";

        private void StartDiscovery()
        {
            Fill(ServerSearcher.Instance.OSList);
            ServerSearcher.Instance.OnOSDetected += OnDetected;
            try
            {
                ServerSearcher.Instance.Start();
            }
            catch (Exception ex)
            {
                DrabeNex.DccCore.Logs.LogHelper.Error(ex, "局域网服务器发现启动失败");
            }
        }

        private void OnDetected(List<DrabeNex.DccShare.OSInfo> list)
        {
            if (IsDisposed) return;
            BeginInvoke(new Action(() => Fill(ServerSearcher.Instance.OSList)));
        }

        private void Fill(IEnumerable<DrabeNex.DccShare.OSInfo> list)
        {
            var selected = (lstServers.SelectedItem as ServerEntry)?.Host;
            lstServers.Items.Clear();
            foreach (var os in list.Where(o => !string.IsNullOrWhiteSpace(o?.Host)).GroupBy(o => o.Host.TrimEnd('/')).Select(g => g.First()))
            {
                var index = lstServers.Items.Add(new ServerEntry(os.Host, os.Name));
                if (os.Host == selected) lstServers.SelectedIndex = index;
            }
        }

        private void Confirm()
        {
            var uri = txtUri.Text.Trim().TrimEnd('/');
            if (string.IsNullOrEmpty(uri))
            {
                MessageBox.Show(this, "请输入或选择服务器地址", "温馨提醒");
                return;
            }
            if (!uri.Contains("://")) uri = "http://" + uri;
            Cursor = Cursors.WaitCursor;
            try
            {
                if (!AppInitializer.SetCurrentOS(uri, true)) return;
            }
            finally
            {
                Cursor = Cursors.Default;
            }
            SelectUri = uri;
            DialogResult = DialogResult.OK;
            Close();
        }

        private sealed class ServerEntry
        {
            public ServerEntry(string host, string name) { Host = host; Name = name; }
            public string Host { get; }
            public string Name { get; }
            public override string ToString() => string.IsNullOrWhiteSpace(Name) ? Host : $"{Name}  ({Host})";
        }
    }
}
