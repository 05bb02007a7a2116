/*
 * "企业设置": the current document server as it describes itself (name, company, address, version,
 * device) and the web apps it hosts, read fresh from GET /OS/Info.
 */
using DrabeNex.DccApp.Components.ServerManage;

namespace DrabeNex.DccApp.Views
{
    public class ConsoleForm : AntdUI.Window
    {
        private readonly ListView lstInfo = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, HeaderStyle = ColumnHeaderStyle.Nonclickable };

        public ConsoleForm()
        {
            Text = "企业设置";
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(560, 400);
            lstInfo.Columns.Add("项目", 140);
            lstInfo.Columns.Add("内容", 400);
            var refresh = new System.Windows.Forms.Button { Text = "刷新", Dock = DockStyle.Bottom, Height = 30 };
            refresh.Click += (s, e) => Render();
            // The list is added before the button, so the bottom-docked button is laid out first
            // and the Fill list takes only the space above it.
            Controls.Add(lstInfo);
            Controls.Add(refresh);
            // Render runs on Load and on each refresh click, on the UI thread, so the window waits
            // until CheckOS returns.
            Load += (s, e) => Render();
        }

        private void Render()
        {
            lstInfo.Items.Clear();
            // A missing main configuration sends an empty address to CheckOS.
            var result = ServerSearcher.Instance.CheckOS(SELBETROEnviroment.MainConfig?.RFServerUri ?? "");
            // On a failed check the last known CurrentOS is shown instead; only when that is null
            // too does the list stop after the address and the error message.
            var os = result.IsError ? SELBETROEnviroment.CurrentOS : result.Data;
            Add("服务器地址", SELBETROEnviroment.MainConfig?.RFServerUri ?? "");
            if (os == null)
            {
                Add("状态", result.Message);
                return;
            }
            Add("状态", result.IsError ? "无法连接（显示上次的信息）" : "正常");
            Add("系统名称", os.Name);
            Add("企业", os.Company);
            Add("服务器标识", os.Host);
            Add("版本", os.Version?.ToString() ?? "");
            Add("设备", os.DeviceId);
            Add("主页", os.HomePage);
            // A null AppList lists no apps.
            foreach (var app in os.AppList ?? new List<DrabeNex.DccShare.AppDto>())
            {
                Add("应用", $"{app.AppName} ({app.AppID}) {app.BaseUrl}{app.HomePage}");
            }
        }

        /// <summary>
        /// Null values become empty cells.
        /// </summary>
        private void Add(string name, string value) => lstInfo.Items.Add(new ListViewItem(new[] { name, value ?? "" }));
    }
}
