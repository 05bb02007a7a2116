/*
 * Edits one transmittal record that the list form passed in, and writes it back through that
 * form's Add, Delete and Save calls. SaveConfig copies the text boxes and purpose check boxes into
 * the record, checks the required fields and then persists the list. btnSend_Click records a
 * history entry, fills an Excel sheet from the template and gathers the listed files into a
 * temporary folder. It then zips that folder to the path the user picks. Files that are not found
 * locally are handed to FileDownLoad subscribers before the copy step.
 */
using AntdUI;
using DrabeNex.DccCore;
using DrabeNex.DccShare.Offices;
using DrabeNex.DccCore.Utility;
using DrabeNex.DccShare;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
namespace DrabeNex.DccOfficialTools.DeliveryList
{
	public partial class DeliveryListFrm : AntdUI.Window
	{
		/// <summary>
		/// Record being edited. It is the same object the list form holds, so SaveConfig changes it
		/// in place and _listFrm.Save() persists those changes.
		/// </summary>
		DeliveryListInfo _deliveryListInfo;
		/// <summary>
		/// Created once in the constructor and reused as a modal dialog on every history click.
		/// Send appends entries to it.
		/// </summary>
		DeliveryHistory _historyFrm;
		DeliveryListSelectFrm _listFrm;
		/// <summary>
		/// Raised for each listed file whose LocalFileName is blank or missing on disk, so a
		/// subscriber can fetch it before the files are copied.
		/// </summary>
		public event Action<WorkProjectFileServerInfo> FileDownLoad;
		public DeliveryListFrm(DeliveryListSelectFrm listFrm, DeliveryListInfo dlInfo)
		{

			this._listFrm = listFrm;
			this._deliveryListInfo = dlInfo;
			InitializeComponent();
			dgv.DataSource = bds;
			dgv.ReadOnly = true;
			dgv.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
			dgv.AutoGenerateColumns = false;
			dgv.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			dgv.MultiSelect = false;
			dgv.AllowUserToAddRows = false;
			dgv.RowTemplate.Height = 39;
			this.Load += DeliveryListFrm_Load;
			// A record with no ID has never been saved, so there is nothing to delete yet.
			// SaveConfig sets this flag again once an ID exists.
			if (!string.IsNullOrEmpty(this._deliveryListInfo.ID))
			{
				btnDelete.Enabled = true;
			}
			else
			{
				btnDelete.Enabled = false;
			}

			this.FormClosed += DeliveryListFrm_FormClosed;
			_historyFrm = new DeliveryHistory();
        }

		private void btnDelete_Click(object sender, EventArgs e)
		{
			if (MessageBox.Show("确定要删除该传送单配置？", "温馨提醒", MessageBoxButtons.OKCancel) == DialogResult.OK)
			{
				// The confirmation comes first, so an unsaved record only gets this notice after
				// the user presses OK.
				if (string.IsNullOrEmpty(_deliveryListInfo.ID))
				{
					MessageBox.Show("新配置无需删除", "温馨提醒");
					return;
				}
				// Removes the record from the list and persists the list, then closes this editor
				// and returns to the list form.
				_listFrm.Delete(_deliveryListInfo);
				_listFrm.Save();
				this.Close();
				_listFrm.Show();
				_listFrm.BringToFront();
            }
		}

		private void btnHistory_Click(object sender, EventArgs e)
		{
			_historyFrm.ShowDialog();
        }

		private void btnRemoveFile_Click(object sender, EventArgs e)
		{
			if (dgv.SelectedRows.Count > 0)
			{
				// Indices are copied out first because removing rows from the binding source
				// changes SelectedRows while it is being looped over.
				List<int> RowsIndex = new List<int>();
				foreach (DataGridViewRow row in dgv.SelectedRows)
				{
					RowsIndex.Add(row.Index);
				}
				foreach (var rowIndex in RowsIndex)
				{
					// The binding source wraps _deliveryListInfo.Files, so this removes the file
					// from the record itself. The Save below then persists the shortened list.
					this.bds.RemoveAt(rowIndex);
				}
                MessageBox.Show("移除成功!", "温馨提醒");
                _listFrm.Save();
            }
		}

		private void btnSave_Click(object sender, EventArgs e)
		{
			MessageBox.Show(SaveConfig().Message, "温馨提醒");
		}

		private void btnSend_Click(object sender, EventArgs e)
		{
            // When this new instance has no ID, the form is saved through SaveConfig and the
            // edited record itself is sent. Any save error stops the send.
            DeliveryListInfo sendInfo = new DeliveryListInfo();
			if (string.IsNullOrEmpty(sendInfo.ID))
			{
                AjaxResult result = SaveConfig();
				if (result.IsError)
				{
					MessageBox.Show(result.Message, "温馨提醒");
					return;
				}
				sendInfo = _deliveryListInfo;
            }
			else
			{
                // This branch repeats SaveConfig's field copying and checks on the separate
                // instance without touching the stored record.
                sendInfo.ProjectCode = txtProjectCode.Text;
                sendInfo.ProjectName = txtProjectName.Text;
                sendInfo.Aapprove = txtPZ.Text;
                sendInfo.Content = txtContent.Text;
                sendInfo.Name = txtFileName.Text;
                sendInfo.Preparation = txtBZ.Text;
                if (DateTime.TryParse(txtCSRQ.Text,out DateTime csrq))
				{
					sendInfo.DeliveTime = csrq;
				}
				else
				{
					MessageBox.Show("传送日期不正确!", "温馨提醒");
					return;
				}

				if (string.IsNullOrEmpty(txtFileName.Text))
				{
                    MessageBox.Show("缺少传送单文件名称!", "温馨提醒");
                    return;
                }
				if (string.IsNullOrEmpty(txtProjectName.Text))
				{
					MessageBox.Show("缺少项目名称!", "温馨提醒");
					return;
				}
				if (string.IsNullOrEmpty(txtContent.Text))
				{
					MessageBox.Show("缺少传送单内容!", "温馨提醒");
					return;
				}
				sendInfo.DeliveryListCode = txtCSDH.Text;
				// The purpose codes match the order used in Load. For example, ticking the first
				// and fourth boxes gives Purpose [1, 4].
				sendInfo.Purpose.Clear();
				if (chkGCK.Checked)
				{
                    sendInfo.Purpose.Add(1);
                }
				if (chkGSJ.Checked)
				{
                    sendInfo.Purpose.Add(2);
                }
				if (chkGSH.Checked)
				{
                    sendInfo.Purpose.Add(3);
                }
				if (chkGCD.Checked)
				{
					sendInfo.Purpose.Add(4);
                }
				if (chkGCG.Checked)
				{
                    sendInfo.Purpose.Add(5);
                }
				if (chkGZZ.Checked)
				{
                    sendInfo.Purpose.Add(6);
                }
				// A missing project ID is filled from the project currently selected in the shared
				// TemporaryData.
				if (string.IsNullOrEmpty(sendInfo.ProjectId))
				{
                    //如果没有项目id
                    sendInfo.ProjectId = TemporaryData.Instance.SelectedMap.ProjectInfo.ID;
                }
			}
			// The history entry is saved before the template check and before the file dialog, so
			// it is kept even if no archive is produced.
			this._historyFrm.AddHistory(new DeliveryHistoryInfo(sendInfo) { CreateTime = DateTime.Now});
			this._historyFrm.Save();
            string 传送单模板 =Path.Combine(AppContext.BaseDirectory, "Data", "AppData", "DeliveryList", "Default.xlsx");
			if (File.Exists(传送单模板))
			{
				try
				{
					sfd.Filter = "传送单|*.zip";
					if (sfd.ShowDialog() == DialogResult.OK)
					{
						string path = sfd.FileName;
						var dir = Path.GetDirectoryName(path);

                        // Files are staged in Temp under a folder named after the transmittal and
                        // the UTC day, such as "T01_yyyyMMdd". A second send on the same day
                        // empties that folder before reusing it.
                        var DownLoadPath= PathHelper.CombineDirectory(AppDomain.CurrentDomain.BaseDirectory,"Temp", $"{sendInfo.Name}_{DateTime.UtcNow:yyyyMMdd}");
                        if (Directory.Exists(DownLoadPath))
                        {
                            Directory.Delete(DownLoadPath, true);
                        }
                        Directory.CreateDirectory(DownLoadPath);
						// The filled sheet is named after the transmittal, such as T01.xlsx inside
						// the staging folder, so it is zipped with the files.
						var filePath = DownLoadPath + "/" + sendInfo.Name + ".xlsx";
						MiniExcelHelper excelHelper = new MiniExcelHelper();
						excelHelper.FullName = filePath;
                        excelHelper.ExportByTemplate(sendInfo, 传送单模板);
                        excelHelper.Save();
						// Downloads run before copying so that the copy step sees whatever the
						// FileDownLoad handlers placed on disk.
						DownLoadFile(sendInfo);
						CopyFile(sendInfo,DownLoadPath);
                        // The whole staging folder becomes the zip at the path the user chose.
                        ZipHelper.CreateZip(DownLoadPath, path, false);
                        MessageBox.Show("传送单生成完成", "温馨提醒");
                        DialogResult = DialogResult.OK;
                    }
				}
				catch (Exception ex)
				{
					MessageBox.Show(ex.Message, "温馨提醒");
				}
			}
			else
			{
				MessageBox.Show("缺少传送单样本文件", "温馨提醒");
			}
        }



        private void chkGSH_CheckedChanged(object sender, BoolEventArgs e)
        {

        }

        private void DeliveryListFrm_FormClosed(object sender, FormClosedEventArgs e)
        {
        }

        private void DeliveryListFrm_Load(object sender, EventArgs e)
		{
			txtProjectCode.Text = _deliveryListInfo.ProjectCode;
			txtProjectName.Text = _deliveryListInfo.ProjectName;
			txtPZ.Text = _deliveryListInfo.Aapprove;
			txtBZ.Text = _deliveryListInfo.Preparation;
			txtContent.Text = _deliveryListInfo.Content;
			txtFileName.Text = _deliveryListInfo.Name;
			// A record without a delivery time shows today's date in yyyy-MM-dd form, which
			// DateTime.TryParse later reads back.
			txtCSRQ.Text = _deliveryListInfo.DeliveTime?.ToString("yyyy-MM-dd") ?? DateTime.Now.ToString("yyyy-MM-dd");
			txtCSDH.Text = _deliveryListInfo.DeliveryListCode;
			chkGCK.Checked = _deliveryListInfo.Purpose.Contains(1);
			chkGSJ.Checked = _deliveryListInfo.Purpose.Contains(2);
			chkGSH.Checked = _deliveryListInfo.Purpose.Contains(3);
			chkGCD.Checked = _deliveryListInfo.Purpose.Contains(4);
			chkGCG.Checked = _deliveryListInfo.Purpose.Contains(5);
			chkGZZ.Checked = _deliveryListInfo.Purpose.Contains(6);

			// The grid only shows the designer columns bound to ID, Ext and Title, because
			// AutoGenerateColumns is turned off in the constructor.
			bds.SuspendBinding();
			bds.DataSource = this._deliveryListInfo.Files;
			bds.ResumeBinding();
		}

		/// <summary>
		/// Copies each listed file that exists locally into the staging folder under its file name
		/// alone. Entries with a blank or missing path are skipped.
		/// </summary>
		private void CopyFile(DeliveryListInfo sendInfo,string path)
		{
			if (sendInfo == null || sendInfo.Files == null || sendInfo.Files.Count == 0)
				return;
            foreach (var file in sendInfo.Files)
            {
                string localPath = file.LocalFileName;
                if (!string.IsNullOrWhiteSpace(localPath) && File.Exists(localPath))

                {
					string newVersionPath = PathHelper.CombineFileName(path, Path.GetFileName(localPath));
                    FileHelper.CopyFile(localPath,newVersionPath,true);
                }
            }
        }
		private void DownLoadFile(DeliveryListInfo sendInfo)
		{
			if (sendInfo == null || sendInfo.Files == null || sendInfo.Files.Count == 0)
				return;
			foreach (var file in sendInfo.Files)
			{
				string localPath = file.LocalFileName;

				// This is the reverse of CopyFile's test, so each listed file goes either to a
				// download handler or to the copy step.
				if (string.IsNullOrWhiteSpace(localPath) || !File.Exists(localPath))

				{
                    FileDownLoad?.Invoke(file);
                }
            }
        }
		/// <summary>
		/// Writes the form into the record, validates it, persists the list and returns a result
		/// whose Message btnSave shows in both the success and error cases.
		/// </summary>
		AjaxResult SaveConfig()
		{
			// A new record gets a GUID and is added to the list form before any field is checked.
			if (string.IsNullOrEmpty(_deliveryListInfo.ID))
			{
                _deliveryListInfo.ID = Guid.NewGuid().ToString();
				_listFrm.Add(this._deliveryListInfo);
            }
            _deliveryListInfo.ProjectCode = txtProjectCode.Text;
            _deliveryListInfo.ProjectName = txtProjectName.Text;
            _deliveryListInfo.Aapprove = txtPZ.Text;
            _deliveryListInfo.Content = txtContent.Text;
            _deliveryListInfo.Name = txtFileName.Text;
            _deliveryListInfo.Preparation = txtBZ.Text;
            // The date is parsed with the current culture. Text such as "2-30" fails here and
            // returns an error before the other checks run.
            if (DateTime.TryParse(txtCSRQ.Text, out DateTime csrq))
            {
                _deliveryListInfo.DeliveTime = csrq;
            }
            else
            {
                return AjaxResult.Error("传送日期不正确!", 500);
            }

            if (string.IsNullOrEmpty(txtFileName.Text))
            {
                return AjaxResult.Error("缺少传送单文件名称!", 500);
            }
            if (string.IsNullOrEmpty(txtProjectName.Text))
            {
                return AjaxResult.Error("缺少项目名称!", 500);
            }
            if (string.IsNullOrEmpty(txtContent.Text))
            {
                return AjaxResult.Error("缺少传送单内容!", 500);
            }
            _deliveryListInfo.DeliveryListCode = txtCSDH.Text;
            // Purpose is rebuilt from scratch so that unticked boxes drop their codes. Codes 1 to
            // 6 follow the check box order used in Load.
            _deliveryListInfo.Purpose.Clear();
            if (chkGCK.Checked)
            {
                _deliveryListInfo.Purpose.Add(1);
            }
            if (chkGSJ.Checked)
            {
                _deliveryListInfo.Purpose.Add(2);
            }
            if (chkGSH.Checked)
            {
                _deliveryListInfo.Purpose.Add(3);
            }
            if (chkGCD.Checked)
            {
                _deliveryListInfo.Purpose.Add(4);
            }
            if (chkGCG.Checked)
            {
                _deliveryListInfo.Purpose.Add(5);
            }
            if (chkGZZ.Checked)
            {
                _deliveryListInfo.Purpose.Add(6);
            }
            if (string.IsNullOrEmpty(_deliveryListInfo.ProjectId))
            {
                //如果没有项目id
                _deliveryListInfo.ProjectId = TemporaryData.Instance.SelectedMap.ProjectInfo.ID;
            }

            // The list is persisted only after every check has passed, and the delete button is
            // enabled now that the record has an ID.
            _listFrm.Save();
            if (!string.IsNullOrEmpty(this._deliveryListInfo.ID))
            {
                btnDelete.Enabled = true;
            }
            else
            {
                btnDelete.Enabled = false;
            }
            return AjaxResult.Success("保存成功!");
        }
    }
}
