/*
 * Shows saved delivery lists as clickable cards and opens DeliveryListFrm to create or edit one.
 * The constructor loads the whole JSON file into _deliveryLists, the single in-memory copy; Delete
 * and Save write the entire list back. Render rebuilds the cards, filtered to the selected
 * project's ID while the checkbox is on, and the Load and CheckedChanged handlers call it. The
 * edit form receives this instance, and its download requests are re-raised through this form's
 * FileDownLoad.
 */
using AntdUI;
using Label = AntdUI.Label;
using MiniExcelLibs;
using DrabeNex.DccCore;
using DrabeNex.DccCore.Utility;
using DrabeNex.DccShare;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net.Http.Json;
using System.Runtime.ConstrainedExecution;
using System.Text.Json;
using System.Timers;
using System.Windows.Forms;

namespace DrabeNex.DccOfficialTools.DeliveryList
{
    public partial class DeliveryListSelectFrm : AntdUI.Window
    {
        private List<DeliveryListInfo> _deliveryLists = new List<DeliveryListInfo>();
        private string deliveryListFile = "";
        public event Action<WorkProjectFileServerInfo>? FileDownLoad;
        public DeliveryListSelectFrm()
        {
            InitializeComponent();
            // Fixed location relative to the executable; Save writes to the same path, and if the
            // DeliveryList folder is absent the write fails and Save reports it.
            deliveryListFile = Path.Combine(AppContext.BaseDirectory, "Data", "AppData", "DeliveryList", "deliverylist.dat");
            if (File.Exists(deliveryListFile))
            {
                try
                {
                    var jsonContent = File.ReadAllText(deliveryListFile, System.Text.Encoding.UTF8);
                    // A missing file, unreadable JSON or a null result leaves an empty list; read
                    // errors are swallowed so the form still opens.
                    _deliveryLists = JsonHelper.ToObject<List<DeliveryListInfo>>(jsonContent, null) ?? new List<DeliveryListInfo>();
                }
                catch { }
            }
            this.Load += DeliveryListSelectFrm_Load;
            chkCurrentProject.CheckedChanged += ChkCurrentProject_CheckedChanged;
        }
        public void Add(DeliveryListInfo info)
        {
            this._deliveryLists.Add(info);
            this.Render();
        }
        /// <summary>
        /// Remove matches by reference, so info must be one of the loaded objects; the whole list
        /// is then saved and redrawn.
        /// </summary>
        public void Delete(DeliveryListInfo info)
        {
            _deliveryLists.Remove(info);
            this.Save();
            this.Render();

        }
        /// <summary>
        /// index counts only the cards shown, so numbering stays contiguous under the filter: lists
        /// for projects P1, P2, P1 with the filter on for P1 appear as 1 and 2.
        /// </summary>
        public void Render()
        {
            var oldCards = flowPanel.Controls.Cast<Control>().ToList();
            flowPanel.Controls.Clear();
            foreach (var card in oldCards)
            {
                var fonts = card.Controls.OfType<Label>().Select(l => l.Font).ToList();
                card.Dispose();
                fonts.ForEach(f => f.Dispose());
            }
            var index = 0;
            foreach (var item in _deliveryLists)
            {
                if (chkCurrentProject.Checked && item.ProjectId != TemporaryData.Instance.SelectedMap.ProjectInfo.ID) continue;
                var row = buildPanel(item, index);
                flowPanel.Controls.Add(row);
                index++;
            }
        }


        /// <summary>
        /// Overwrites the file with the entire list; failures are shown in a message box rather
        /// than thrown.
        /// </summary>
        public void Save()
        {
            try
            {
                // 序列化为 JSON 并保存
                var json = JsonHelper.ToJson(_deliveryLists, null);
                File.WriteAllText(deliveryListFile, json, System.Text.Encoding.UTF8);
            }
            catch (Exception ex)
            {
                MessageBox.Show("保存失败:" + ex.Message, "温馨提醒");
            }
        }
        private void btnCreateNew_Click(object sender, EventArgs e)
        {
            // Files is given the same List instance as the selected map's files, not a copy, so
            // changes made to it in the edit form also change SelectedMap.Files.
            var frm = new DeliveryListFrm(this, new DeliveryListInfo() { ProjectName = TemporaryData.Instance.SelectedMap.ProjectInfo.Name, ProjectCode = TemporaryData.Instance.SelectedMap.ProjectInfo.Code, ProjectId = TemporaryData.Instance.SelectedMap.ProjectInfo.ID, Files = TemporaryData.Instance.SelectedMap.Files });
            // Subscribed before ShowDialog so downloads requested while the modal form is open
            // bubble out through this form's FileDownLoad.
            frm.FileDownLoad += ListFrm_FileDownLoad;
            if (frm.ShowDialog() == DialogResult.OK) DialogResult = DialogResult.OK;
        }
        /// <summary>
        /// Card is 120 px tall and 10 px narrower than the flow panel. Title, a 1 px divider,
        /// project name and code, and content sit at y 16, 48, 48 and 80. Every part except the
        /// divider carries info in Tag so Item_Click can recover it.
        /// </summary>
        private AntdUI.Panel buildPanel(DeliveryListInfo info, int index)
        {
            var panel = new AntdUI.Panel { Size = new Size(flowPanel.Width - 10, 120), Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right, Radius = 0, BorderStyle = System.Drawing.Drawing2D.DashStyle.Dot, BorderWidth = 1, BorderColor = ColorTranslator.FromHtml("#dddddd"), Tag = info };
            panel.Click += Item_Click;
            panel.MouseEnter += (sender, e) =>
            {
                if (sender is AntdUI.Panel item)
                {
                    item.Shadow = 6;
                    item.Invalidate();
                }
            };
            panel.MouseLeave += (sender, e) =>
            {
                if (sender is AntdUI.Panel item)
                {
                    item.Shadow = 0;
                    item.Invalidate();
                }
            };
            var label = new Label { Text = $"{index + 1}.{info.Name}", Font = new Font("微软雅黑", 12, FontStyle.Bold), Location = new Point(16, 16), Size = new Size(panel.Width - 30, 32), Tag = info };
            label.Click += Item_Click;
            var spline = new System.Windows.Forms.Panel { BackColor = ColorTranslator.FromHtml("#dddddd"), Margin = new Padding(0, 5, 0, 0), Location = new Point(16, 48), Size = new Size(panel.Width - 30, 1) };
            var label2 = new Label { Text = $"[{info.ProjectName}] [{info.ProjectCode}]", Font = new Font("微软雅黑", 10, FontStyle.Regular), Location = new Point(16, 48), Size = new Size(panel.Width - 30, 32), ForeColor = Color.FromArgb(140, 140, 140), Tag = info };
            var label3 = new Label { Text = info.Content, Font = new Font("微软雅黑", 9, FontStyle.Regular), Location = new Point(16, 80), Size = new Size(panel.Width - 30, 32), ForeColor = Color.FromArgb(140, 140, 140), Tag = info };
            label2.Click += Item_Click;
            label3.Click += Item_Click;
            panel.Controls.Add(label);
            panel.Controls.Add(spline);
            panel.Controls.Add(label2);
            panel.Controls.Add(label3);
            return panel;
        }
        private void ChkCurrentProject_CheckedChanged(object sender, BoolEventArgs e)
        {
            this.Render();
        }

        private void DeliveryListSelectFrm_Load(object? sender, EventArgs e)
        {
            this.Render();
        }

        private void ListFrm_FileDownLoad(WorkProjectFileServerInfo arg)
        {
            FileDownLoad?.Invoke(arg);
        }

        private void Item_Click(object? sender, EventArgs e)
        {
            // Clicks come from the card or any of its labels; a sender without a DeliveryListInfo
            // Tag is ignored.
            if (sender is null) return;
            if (sender is not Control item) return;
            DeliveryListInfo? info = item.Tag as DeliveryListInfo;
            if (info is null) return;
            // Before opening, every file from the current map that the list lacks (matched
            // by ID) is appended. The change
            // stays in memory until something calls Save.
            if(TemporaryData.Instance.SelectedMap.Files.Count > 0)
            {
                foreach (var fileInfo in TemporaryData.Instance.SelectedMap.Files)
                {
                    var find = info.Files.Any(w => w.ID == fileInfo.ID);
                    if (!find)
                    {
                        info.Files.Add(fileInfo);
                    }
                }
            }            
            var frm = new DeliveryListFrm(this, info);
            frm.FileDownLoad += ListFrm_FileDownLoad;
            if (frm.ShowDialog() == DialogResult.OK) DialogResult = DialogResult.OK;
        }
    }
}
