/*
 * Binds one check box to the main configuration's CreateNoWindow flag and saves on every change;
 * loading sets the box from the configuration.
 */
using System;
using System.Windows.Forms;

namespace DrabeNex.DccApp.Views.Settings
{
    public partial class CTLServerWindow : UserControl
    {
        public CTLServerWindow()
        {
            InitializeComponent();
            ccbWindow.CheckedChanged += CcbWindow_CheckedChanged;
        }

        private void CcbWindow_CheckedChanged(object? sender, EventArgs e)
        {
            SELBETROEnviroment.MainConfig.CreateNoWindow = ccbWindow.Checked;
            SELBETROEnviroment.SaveMainConfig();
        }

        private void CTLServerWindow_Load(object? sender, EventArgs e)
        {
            // If this changes Checked, CheckedChanged fires and saves the value just read.
            ccbWindow.Checked = SELBETROEnviroment.MainConfig.CreateNoWindow;
        }
    }
}
