/*
 * Shows the file-extension associations from the main configuration in a read-only grid and lets
 * the user add, edit or delete them. The grid reads through the binding source, which is pointed
 * at the shared configuration list when the control loads, so rows added or removed through it
 * change that list. Each handler then saves the whole main configuration and confirms with a
 * message box.
 */
using DrabeNex.DccApp.Views.Settings.CTLOpenTypeLib;
using DrabeNex.DccShare;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace DrabeNex.DccApp.Views.Settings
{
    public partial class CTLOpenType : UserControl
    {
        public CTLOpenType()
        {
            InitializeComponent();
            // Binding the grid to the binding source means rows added or removed through it show
            // in the grid without a manual refresh.
            dgv.DataSource = bds;
            dgv.ReadOnly = true;
            dgv.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            // Only the four designer columns appear; their DataPropertyName values tie them to
            // Ext, Name, ExecutePath and Arguments.
            dgv.AutoGenerateColumns = false;
            dgv.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.Load += CTLOpenType_Load;
        }

        private void CTLOpenType_Load(object? sender, EventArgs e)
        {
            // The data source is swapped with binding suspended, so the grid redraws once after
            // the new list is in place.
            bds.SuspendBinding();
            bds.DataSource = SELBETROEnviroment.MainConfig.FileAssociationSettings;
            bds.ResumeBinding();
        }

        /// <summary>
        /// 新增按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAddNew_Click(object sender, EventArgs e)
        {
            var ctl = new CTLOpenTypeFrm(null);
            ctl.TopMost = true;
            // Only OK saves; a null Setting adds no row but the configuration is still saved.
            if (ctl.ShowDialog() == DialogResult.OK)
            {
                if (ctl.Setting != null)
                {
                    bds.Add(ctl.Setting);
                }
                SELBETROEnviroment.SaveMainConfig();
                MessageBox.Show("新增成功！", "温馨提醒");
            }
        }

        /// <summary>
        /// 编辑按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnEdit_Click(object sender, EventArgs e)
        {
            if (dgv.SelectedRows.Count == 0)
            {
                MessageBox.Show("请选择打开方式", "温馨提醒");
                return;
            }

            foreach (DataGridViewRow row in dgv.SelectedRows)
            {
                // Rows without an extension are skipped; the entry is found by row position, which
                // matches the configuration list the grid is bound to.
                var ext = row.Cells["txtExt"].Value?.ToString();
                if (ext != null)
                {
                    // Entries that share an extension are still told apart by position; when no
                    // entry is at that position, the dialog gets null.
                    var item = SELBETROEnviroment.MainConfig.FileAssociationSettings.ElementAtOrDefault(row.Index);
                    var ctl = new CTLOpenTypeFrm(item);
                    ctl.TopMost = true;
                    if (ctl.ShowDialog() == DialogResult.OK)
                    {
                        SELBETROEnviroment.SaveMainConfig();
                        MessageBox.Show("修改成功！", "温馨提醒");
                    }
                    // Returning here means only the first selected row that has an extension is
                    // edited.
                    return;
                }
            }
        }

        /// <summary>
        /// 删除按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDelete_Click(object sender, EventArgs e)
        {
            if (dgv.SelectedRows.Count == 0)
            {
                MessageBox.Show("请选择打开方式", "温馨提醒");
                return;
            }
            var pks = new List<int>();
            foreach (DataGridViewRow row in dgv.SelectedRows)
            {
                pks.Add(row.Index);
            }
            // Removing from the highest index down keeps the lower indices valid: for rows 1 and
            // 3, removing 1 first would move row 3 to index 2.
            foreach (var index in pks.OrderByDescending(i => i))
            {
                bds.RemoveAt(index);
            }
            SELBETROEnviroment.SaveMainConfig();
            MessageBox.Show("删除成功！", "温馨提醒");
        }
    }
}
