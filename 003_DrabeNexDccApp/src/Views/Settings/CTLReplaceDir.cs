/*
 * Keeps the replacement-work folder in the "dcc" app configuration under the key "DCReplaceDir".
 * The constructor reads it, falling back to Storage\Replace under the application folder. Load
 * shows that path, and choosing a folder saves it at once.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace DrabeNex.DccApp.Views.Settings
{
    /// <summary>
    /// 替换目录选择
    /// </summary>
    public partial class CTLReplaceDir : UserControl
    {
        private AppEnviroment _appConfig;
        public CTLReplaceDir()
        {
            _appConfig = SELBETROEnviroment.GetAppConfig("dcc");
            InitializeComponent();

            // A stored but empty value still falls through to the default below.
            if (_appConfig.TryGetValue("DCReplaceDir", out var p))
            {
                _p = p;
            }

            if (string.IsNullOrEmpty(_p))
            {
                _p = Path.Combine(AppContext.BaseDirectory, "Storage", "Replace");
            }
        }

        /// <summary>
        /// Static, so every instance shares the last path read by any constructor.
        /// </summary>
        static string _p;

        private void btnSelect_Click(object sender, EventArgs e)
        {
            if (fbd_DCReplaceDir == null || tb_DCReplaceDir == null) return;
            if (fbd_DCReplaceDir.ShowDialog() == DialogResult.OK)
            {
                var dir = fbd_DCReplaceDir.SelectedPath;
                tb_DCReplaceDir.Text = dir;
                // The choice is written before saving, so the saved configuration always holds the
                // folder just shown in the text box.
                _appConfig.AddOrUpdate("DCReplaceDir", dir);
                SELBETROEnviroment.SaveAppConfig("dcc", _appConfig);
            }
        }

        private void CTLReplaceDir_Load(object sender, EventArgs e)
        {
            tb_DCReplaceDir.Text = _p;
        }
    }
}
