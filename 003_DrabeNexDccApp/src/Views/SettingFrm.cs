/*
 * "本地设置": the local settings pages side by side in tabs; each page saves its own settings
 * (the main configuration or the dcc app configuration).
 */
using DrabeNex.DccApp.Views.Settings;

namespace DrabeNex.DccApp.Views
{
    public class SettingFrm : AntdUI.Window
    {
        public SettingFrm()
        {
            Text = "本地设置";
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(720, 480);
            var tabs = new TabControl { Dock = DockStyle.Fill };
            AddPage(tabs, "启动", new CTLStart());
            AddPage(tabs, "本地服务", new CTLServerWindow());
            AddPage(tabs, "替换目录", new CTLReplaceDir());
            AddPage(tabs, "语音", new CTLSpeeker());
            AddPage(tabs, "打开方式", new CTLOpenType());
            AddPage(tabs, "后台任务", new CTLWorkTask());
            Controls.Add(tabs);
        }

        private static void AddPage(TabControl tabs, string title, UserControl control)
        {
            var page = new System.Windows.Forms.TabPage(title);
            control.Dock = DockStyle.Fill;
            page.Controls.Add(control);
            tabs.TabPages.Add(page);
        }
    }
}
