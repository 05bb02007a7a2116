/*
 * Edits the speech settings: an on/off switch and one of three engines. Load reads both from the
 * main configuration. Save writes them back and persists, so changes apply only on the button.
 */
using System;
using System.Windows.Forms;

namespace DrabeNex.DccApp.Views.Settings
{
    /// <summary>
    /// 系统设置CTL
    /// </summary>
    public partial class CTLSpeeker : UserControl
    {
        public CTLSpeeker()
        {
            InitializeComponent();
            cbbProvider.DisplayMember = "Text";
            // Each item's Name holds the engine number as text; Save parses it back into
            // SpeechType.
            cbbProvider.Items.Add(new ListViewItem() { Name = "1", Text = "微软语音" });
            cbbProvider.Items.Add(new ListViewItem() { Name = "2", Text = "百度语音" });
            cbbProvider.Items.Add(new ListViewItem() { Name = "3", Text = "模板语音" });
        }

        private void CTLSpeeker_Load(object sender, EventArgs e)
        {
            cckVoice.Checked = SELBETROEnviroment.MainConfig.SpeechEnabled;
            // SpeechType is 1-based and the list is 0-based, so type 2 selects index 1 and type 0
            // gives -1, no selection.
            cbbProvider.SelectedIndex = SELBETROEnviroment.MainConfig.SpeechType - 1;
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            SELBETROEnviroment.MainConfig.SpeechEnabled = cckVoice.Checked;
            // With nothing selected, the stored SpeechType is kept and only the enabled flag
            // changes.
            if (cbbProvider.SelectedItem != null)
            {
                var item = cbbProvider.SelectedItem as ListViewItem;
                if (item != null)
                {
                    SELBETROEnviroment.MainConfig.SpeechType = int.Parse(item.Name);
                }
            }
            SELBETROEnviroment.SaveMainConfig();
        }
    }
}
