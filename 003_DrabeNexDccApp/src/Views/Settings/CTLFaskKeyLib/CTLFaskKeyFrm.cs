/*
 * Edits a single FastKey in a dialog. The constructor takes the caller's object, or a new one when
 * null is passed. Load fills the name and code labels and three drop-down lists from that object.
 * Save writes the chosen values back onto the same object and closes with OK, so the caller checks
 * DialogResult and then reads Setting.
 */
using DrabeNex.DccApp.Utility;
using System;
using System.Windows.Forms;

namespace DrabeNex.DccApp.Views.Settings.CTLFaskKeyLib
{
    public partial class CTLFaskKeyFrm : AntdUI.Window
    {
        public CTLFaskKeyFrm(FastKey settings)
        {
            if (settings != null)
            {
                _fastKey = settings;
            }
            else
            {
                _fastKey = new FastKey();
            }
            InitializeComponent();
            // Cancel is the default, so closing the window any other way reports no change; only a
            // completed save in btnSave_Click sets OK.
            DialogResult = DialogResult.Cancel;
        }

        private FastKey _fastKey;

        public FastKey Setting {  get { return _fastKey; } }

        private void CTLFaskKeyFrm_Load(object sender, System.EventArgs e)
        {
            txtName.Text = _fastKey.Name;
            txtCode.Text = _fastKey.Code;

            cbbEnabled.Items.Add(new ListItem("无效", "false"));
            cbbEnabled.Items.Add(new ListItem("有效", "true"));
            if (_fastKey.Enabled)
            {
                cbbEnabled.SelectedIndex = 1;
            }
            else
            {
                cbbEnabled.SelectedIndex = 0;
            }

            // Each item's value is the Keys modifier flag written as an integer string. The loop
            // below compares that string with PrimaryKey.ToString(), and when nothing matches the
            // selection stays on the first item, Ctrl.
            cbbpk.Items.Add(new ListItem("Ctrl", ((int)Keys.Control).ToString()));
            cbbpk.Items.Add(new ListItem("Alt", ((int)Keys.Alt).ToString()));
            cbbpk.Items.Add(new ListItem("Shift", ((int)Keys.Shift).ToString()));
            cbbpk.SelectedIndex = 0;
            foreach (var item in cbbpk.Items)
            {
                var listInfo = item as ListItem;
                if (listInfo != null)
                {
                    if (listInfo.Value == _fastKey.PrimaryKey.ToString())
                    {
                        cbbpk.SelectedItem = listInfo;
                        break;
                    }
                }
            }

            // Every member of the Keys enumeration becomes an item whose value is its integer. The
            // loop below selects the first item equal to SecondKey, or keeps index 0 when there is
            // none.
            foreach (var item in Enum.GetValues(typeof(Keys)))
            {
                cbbsk.Items.Add(new ListItem(item.ToString(), ((int)item).ToString()));
            }
            cbbsk.SelectedIndex = 0;
            foreach (var item in cbbsk.Items)
            {
                var listInfo = item as ListItem;
                if (listInfo != null)
                {
                    if (listInfo.Value == _fastKey.SecondKey.ToString())
                    {
                        cbbsk.SelectedItem = listInfo;
                        break;
                    }
                }
            }
        }

        private void btnSave_Click(object sender, System.EventArgs e)
        {
            if (cbbpk.SelectedIndex == -1)
            {
                MessageBox.Show("请选择键1", "温馨提醒");
                return;
            }
            if (cbbsk.SelectedIndex == -1)
            {
                MessageBox.Show("请选择键2", "温馨提醒");
                return;
            }
            if (cbbEnabled.SelectedIndex == -1)
            {
                MessageBox.Show("请选择状态", "温馨提醒");
                return;
            }

            // Parsing works only because Load built these item values as integer and boolean
            // strings. The FastKey passed to the constructor is changed in place.
            _fastKey.PrimaryKey = int.Parse(((ListItem)cbbpk.SelectedItem).Value);
            _fastKey.SecondKey = int.Parse(((ListItem)cbbsk.SelectedItem).Value);
            _fastKey.Enabled = bool.Parse(((ListItem)cbbEnabled.SelectedItem).Value);

            DialogResult = DialogResult.OK;
            this.Close();
        }
    }
}
