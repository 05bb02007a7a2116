/*
 * Keeps delivery history entries in memory, reads them from a JSON file during construction and
 * binds them to the grid when the window loads. Callers add entries with AddHistory, but the list
 * is only written back when Save is called.
 */
using AntdUI;
using DrabeNex.DccCore.Utility;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace DrabeNex.DccOfficialTools.DeliveryList
{
    public partial class DeliveryHistory : AntdUI.Window
    {
        /// <summary>
        /// Starts empty so the window still works when the history file is missing or cannot be
        /// read.
        /// </summary>
        List<DeliveryHistoryInfo> _deliveryHistorys=new List<DeliveryHistoryInfo>();      
        string deliveryHistoryFile = "";
        bool _historyLoadFailed = false;
        public DeliveryHistory()
        {
            InitializeComponent();

            dgv.DataSource = bds;

            dgv.ReadOnly = true;
            dgv.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            // Only the designer's columns appear: time, name and number of each sent record.
            dgv.AutoGenerateColumns = false;
            dgv.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgv.MultiSelect = false;
            dgv.AllowUserToAddRows = false;
            dgv.RowTemplate.Height = 39;
            deliveryHistoryFile= Path.Combine(AppContext.BaseDirectory, "Data", "AppData", "DeliveryList", "deliveryhistory.dat");

            if (File.Exists(deliveryHistoryFile))
            {
                try
                {
                    var text = File.ReadAllText(deliveryHistoryFile, Encoding.UTF8);
                    // ToObject also gives null for text it can't parse; only a blank file, "[]"
                    // or "null" is an empty history, anything else blocks Save.
                    var list = text.ToObject<List<DeliveryHistoryInfo>>();
                    _historyLoadFailed = list == null && text.Trim() is not ("" or "[]" or "null");
                    _deliveryHistorys = list ?? new List<DeliveryHistoryInfo>();               
                }
                catch
                {
                    _historyLoadFailed = true;
                }

            }
            this.Load += DeliveryHistory_Load;
        }

        private void DeliveryHistory_Load(object? sender,EventArgs e)
        {
            bds.SuspendBinding();

            bds.DataSource=_deliveryHistorys;

            bds.ResumeBinding();
        }

        public void AddHistory(DeliveryHistoryInfo info)
        {
            _deliveryHistorys.Add(info);
        }

        public void Save()
        {
            if (_historyLoadFailed)
            {
                MessageBox.Show("保存失败:历史记录文件读取失败", "温馨提醒");
                return;
            }
            try
            {
                var text = _deliveryHistorys.ToJson();
                // Replaces the file with the whole list; a missing folder shows up in the message
                // box below.
                File.WriteAllText(deliveryHistoryFile, text, Encoding.UTF8);
            }
            catch (Exception ex)
            {
                MessageBox.Show("保存失败:" + ex.Message, "温馨提醒");
            }
        }
    }
}
