using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace DrabeNex.DccOfficialTools.DeliveryList
{
	partial class DeliveryListFrm
	{
		/// <summary>
		///  Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private TableLayoutPanel tableLayoutPanel1;
		private TextBox textBox1;
		private TextBox textBox2;
		private TextBox textBox3;
		private TextBox textBox4;
		private TextBox textBox5;
		private TextBox textBox6;
		private Label label9;
		private TextBox textBox7;
		private GroupBox groupBox1;
		private CheckedListBox checkedListBox1;
		private Button button3;
		private Button button2;
		private TableLayoutPanel tableLayoutPanel2;
		private GroupBox groupBox2;
		private DataGridView dataGridView1;
		private DataGridViewTextBoxColumn colXH;
		private DataGridViewTextBoxColumn colTM;
		private DataGridViewTextBoxColumn colTH;
		private DataGridViewTextBoxColumn colBBH;
		private DataGridViewTextBoxColumn colCZ;
		private DataGridViewTextBoxColumn colBZ;
		private Label label10;
		private Label label11;
		private TextBox textBox8;

		/// <summary>
		///  Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		///  Required method for Designer support - do not modify
		///  the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			panel1 = new AntdUI.Panel();
			dgv = new DataGridView();
			txtId = new DataGridViewTextBoxColumn();
			FileType = new DataGridViewTextBoxColumn();
			dataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
			pageHeader5 = new AntdUI.PageHeader();
			btnRemoveFile = new AntdUI.Button();
			pageHeader4 = new AntdUI.PageHeader();
			gridPanel4 = new AntdUI.GridPanel();
			txtFileName = new AntdUI.Input();
			label8 = new AntdUI.Label();
			stackPanel1 = new AntdUI.StackPanel();
			btnSend = new AntdUI.Button();
			gridPanel3 = new AntdUI.GridPanel();
			chkGZZ = new AntdUI.Checkbox();
			chkGCG = new AntdUI.Checkbox();
			chkGCD = new AntdUI.Checkbox();
			chkGSH = new AntdUI.Checkbox();
			chkGSJ = new AntdUI.Checkbox();
			chkGCK = new AntdUI.Checkbox();
			pageHeader3 = new AntdUI.PageHeader();
			gridPanel2 = new AntdUI.GridPanel();
			txtContent = new AntdUI.Input();
			label7 = new AntdUI.Label();
			pageHeader2 = new AntdUI.PageHeader();
			gridPanel1 = new AntdUI.GridPanel();
			txtPZ = new AntdUI.Input();
			label6 = new AntdUI.Label();
			txtCSRQ = new AntdUI.Input();
			label5 = new AntdUI.Label();
			txtBZ = new AntdUI.Input();
			label4 = new AntdUI.Label();
			txtCSDH = new AntdUI.Input();
			label3 = new AntdUI.Label();
			txtProjectCode = new AntdUI.Input();
			label2 = new AntdUI.Label();
			txtProjectName = new AntdUI.Input();
			label1 = new AntdUI.Label();
			pageHeader1 = new AntdUI.PageHeader();
			btnHistory = new AntdUI.Button();
			btnDelete = new AntdUI.Button();
			btnSave = new AntdUI.Button();
			sfd = new SaveFileDialog();
			bds = new BindingSource(components);
			// Typed from the start: Mono binds the grid's columns to the item type known when the grid is bound.
			bds.DataSource = typeof(DrabeNex.DccShare.WorkProjectFileServerInfo);
			panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)dgv).BeginInit();
			pageHeader5.SuspendLayout();
			gridPanel4.SuspendLayout();
			stackPanel1.SuspendLayout();
			gridPanel3.SuspendLayout();
			gridPanel2.SuspendLayout();
			gridPanel1.SuspendLayout();
			pageHeader1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)bds).BeginInit();
			SuspendLayout();
			// 
			// panel1
			// 
			panel1.BackColor = System.Drawing.Color.Transparent;
			panel1.Controls.Add(dgv);
			panel1.Controls.Add(pageHeader5);
			panel1.Controls.Add(pageHeader4);
			panel1.Controls.Add(gridPanel4);
			panel1.Controls.Add(stackPanel1);
			panel1.Controls.Add(gridPanel3);
			panel1.Controls.Add(pageHeader3);
			panel1.Controls.Add(gridPanel2);
			panel1.Controls.Add(pageHeader2);
			panel1.Controls.Add(gridPanel1);
			panel1.Controls.Add(pageHeader1);
			panel1.Dock = DockStyle.Fill;
			panel1.Location = new System.Drawing.Point(5, 5);
			panel1.Name = "panel1";
			panel1.Size = new System.Drawing.Size(929, 803);
			panel1.TabIndex = 1;
			panel1.Text = "panel1";
			// 
			// dgv
			// 
			dgv.AllowUserToAddRows = false;
			dgv.AllowUserToDeleteRows = false;
			dgv.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			dgv.Columns.AddRange(new DataGridViewColumn[] { txtId, FileType, dataGridViewTextBoxColumn1 });
			dgv.Dock = DockStyle.Fill;
			dgv.Location = new System.Drawing.Point(0, 300);
			dgv.Name = "dgv";
			dgv.ReadOnly = true;
			dgv.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			dgv.Size = new System.Drawing.Size(929, 407);
			dgv.TabIndex = 30;
			// 
			// txtId
			// 
			txtId.DataPropertyName = "ID";
			txtId.HeaderText = "-";
			txtId.Name = "txtId";
			txtId.ReadOnly = true;
			txtId.Resizable = DataGridViewTriState.True;
			txtId.Visible = false;
			txtId.Width = 30;
			// 
			// FileType
			// 
			FileType.DataPropertyName = "Ext";
			FileType.HeaderText = "类型";
			FileType.Name = "FileType";
			FileType.ReadOnly = true;
			FileType.Resizable = DataGridViewTriState.True;
			FileType.SortMode = DataGridViewColumnSortMode.NotSortable;
			FileType.Width = 48;
			// 
			// dataGridViewTextBoxColumn1
			// 
			dataGridViewTextBoxColumn1.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
			dataGridViewTextBoxColumn1.DataPropertyName = "Title";
			dataGridViewTextBoxColumn1.HeaderText = "文件标题";
			dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
			dataGridViewTextBoxColumn1.ReadOnly = true;
			// 
			// pageHeader5
			// 
			pageHeader5.BackColor = System.Drawing.Color.Transparent;
			pageHeader5.Controls.Add(btnRemoveFile);
			pageHeader5.Dock = DockStyle.Top;
			pageHeader5.Font = new System.Drawing.Font("Microsoft YaHei UI", 9F, System.Drawing.FontStyle.Bold);
			pageHeader5.Location = new System.Drawing.Point(0, 270);
			pageHeader5.Name = "pageHeader5";
			pageHeader5.Size = new System.Drawing.Size(929, 30);
			pageHeader5.TabIndex = 22;
			pageHeader5.Text = "文件清单";
			// 
			// btnRemoveFile
			// 
			btnRemoveFile.DisplayStyle = AntdUI.TButtonDisplayStyle.Icon;
			btnRemoveFile.Dock = DockStyle.Right;
			btnRemoveFile.IconRatio = 1F;
			btnRemoveFile.IconSvg = "LineOutlined";
			btnRemoveFile.Location = new System.Drawing.Point(898, 0);
			btnRemoveFile.Name = "btnRemoveFile";
			btnRemoveFile.Size = new System.Drawing.Size(31, 30);
			btnRemoveFile.TabIndex = 2;
			btnRemoveFile.Text = "删除";
			btnRemoveFile.Click += btnRemoveFile_Click;
			// 
			// pageHeader4
			// 
			pageHeader4.BackColor = System.Drawing.Color.Transparent;
			pageHeader4.Dock = DockStyle.Bottom;
			pageHeader4.Font = new System.Drawing.Font("Microsoft YaHei UI", 9F, System.Drawing.FontStyle.Bold);
			pageHeader4.Location = new System.Drawing.Point(0, 707);
			pageHeader4.Name = "pageHeader4";
			pageHeader4.Size = new System.Drawing.Size(929, 30);
			pageHeader4.TabIndex = 20;
			pageHeader4.Text = "文件清单命名";
			// 
			// gridPanel4
			// 
			gridPanel4.BackColor = System.Drawing.Color.Transparent;
			gridPanel4.Controls.Add(txtFileName);
			gridPanel4.Controls.Add(label8);
			gridPanel4.Dock = DockStyle.Bottom;
			gridPanel4.Location = new System.Drawing.Point(0, 737);
			gridPanel4.Name = "gridPanel4";
			gridPanel4.Size = new System.Drawing.Size(929, 30);
			gridPanel4.Span = "100 100%";
			gridPanel4.TabIndex = 21;
			gridPanel4.Text = "gridPanel4";
			// 
			// txtFileName
			// 
			txtFileName.Location = new System.Drawing.Point(103, 3);
			txtFileName.Name = "txtFileName";
			txtFileName.Size = new System.Drawing.Size(823, 24);
			txtFileName.TabIndex = 1;
			// 
			// label8
			// 
			label8.Location = new System.Drawing.Point(3, 3);
			label8.Name = "label8";
			label8.Padding = new System.Windows.Forms.Padding(5, 0, 0, 0);
			label8.Size = new System.Drawing.Size(94, 24);
			label8.TabIndex = 0;
			label8.Text = "文件发送命名";
			// 
			// stackPanel1
			// 
			stackPanel1.Controls.Add(btnSend);
			stackPanel1.Dock = DockStyle.Bottom;
			stackPanel1.ItemSize = "100";
			stackPanel1.Location = new System.Drawing.Point(0, 767);
			stackPanel1.Name = "stackPanel1";
			stackPanel1.RightToLeft = RightToLeft.Yes;
			stackPanel1.Size = new System.Drawing.Size(929, 36);
			stackPanel1.TabIndex = 19;
			stackPanel1.Text = "stackPanel1";
			// 
			// btnSend
			// 
			btnSend.Location = new System.Drawing.Point(826, 3);
			btnSend.Name = "btnSend";
			btnSend.Size = new System.Drawing.Size(100, 30);
			btnSend.TabIndex = 0;
			btnSend.Text = "生成传送单";
			btnSend.Click += btnSend_Click;
			// 
			// gridPanel3
			// 
			gridPanel3.BackColor = System.Drawing.Color.Transparent;
			gridPanel3.Controls.Add(chkGZZ);
			gridPanel3.Controls.Add(chkGCG);
			gridPanel3.Controls.Add(chkGCD);
			gridPanel3.Controls.Add(chkGSH);
			gridPanel3.Controls.Add(chkGSJ);
			gridPanel3.Controls.Add(chkGCK);
			gridPanel3.Dock = DockStyle.Top;
			gridPanel3.Location = new System.Drawing.Point(0, 210);
			gridPanel3.Name = "gridPanel3";
			gridPanel3.Size = new System.Drawing.Size(929, 60);
			gridPanel3.Span = "30% 30% 30%;30% 30% 30%";
			gridPanel3.TabIndex = 18;
			gridPanel3.Text = "gridPanel3";
			// 
			// chkGZZ
			// 
			chkGZZ.Location = new System.Drawing.Point(560, 33);
			chkGZZ.Name = "chkGZZ";
			chkGZZ.Size = new System.Drawing.Size(273, 24);
			chkGZZ.TabIndex = 5;
			chkGZZ.Text = "供制造/施工";
			// 
			// chkGCG
			// 
			chkGCG.Location = new System.Drawing.Point(282, 33);
			chkGCG.Name = "chkGCG";
			chkGCG.Size = new System.Drawing.Size(273, 24);
			chkGCG.TabIndex = 4;
			chkGCG.Text = "供采购";
			// 
			// chkGCD
			// 
			chkGCD.Location = new System.Drawing.Point(3, 33);
			chkGCD.Name = "chkGCD";
			chkGCD.Size = new System.Drawing.Size(273, 24);
			chkGCD.TabIndex = 3;
			chkGCD.Text = "供存档";
			// 
			// chkGSH
			// 
			chkGSH.Location = new System.Drawing.Point(560, 3);
			chkGSH.Name = "chkGSH";
			chkGSH.Size = new System.Drawing.Size(273, 24);
			chkGSH.TabIndex = 2;
			chkGSH.Text = "供审核/批准";
			chkGSH.CheckedChanged += chkGSH_CheckedChanged;
			// 
			// chkGSJ
			// 
			chkGSJ.Location = new System.Drawing.Point(282, 3);
			chkGSJ.Name = "chkGSJ";
			chkGSJ.Size = new System.Drawing.Size(273, 24);
			chkGSJ.TabIndex = 1;
			chkGSJ.Text = "供设计";
			// 
			// chkGCK
			// 
			chkGCK.Location = new System.Drawing.Point(3, 3);
			chkGCK.Name = "chkGCK";
			chkGCK.Size = new System.Drawing.Size(273, 24);
			chkGCK.TabIndex = 0;
			chkGCK.Text = "供参考";
			// 
			// pageHeader3
			// 
			pageHeader3.BackColor = System.Drawing.Color.Transparent;
			pageHeader3.Dock = DockStyle.Top;
			pageHeader3.Font = new System.Drawing.Font("Microsoft YaHei UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 134);
			pageHeader3.Location = new System.Drawing.Point(0, 180);
			pageHeader3.Name = "pageHeader3";
			pageHeader3.Size = new System.Drawing.Size(929, 30);
			pageHeader3.TabIndex = 17;
			pageHeader3.Text = "文件用途";
			// 
			// gridPanel2
			// 
			gridPanel2.BackColor = System.Drawing.Color.Transparent;
			gridPanel2.Controls.Add(txtContent);
			gridPanel2.Controls.Add(label7);
			gridPanel2.Dock = DockStyle.Top;
			gridPanel2.Location = new System.Drawing.Point(0, 150);
			gridPanel2.Name = "gridPanel2";
			gridPanel2.Size = new System.Drawing.Size(929, 30);
			gridPanel2.Span = "100 100%";
			gridPanel2.TabIndex = 16;
			gridPanel2.Text = "gridPanel2";
			// 
			// txtContent
			// 
			txtContent.Location = new System.Drawing.Point(103, 3);
			txtContent.Name = "txtContent";
			txtContent.Size = new System.Drawing.Size(823, 24);
			txtContent.TabIndex = 1;
			// 
			// label7
			// 
			label7.Location = new System.Drawing.Point(3, 3);
			label7.Name = "label7";
			label7.Padding = new System.Windows.Forms.Padding(5, 0, 0, 0);
			label7.Size = new System.Drawing.Size(94, 24);
			label7.TabIndex = 0;
			label7.Text = "传送单内容";
			// 
			// pageHeader2
			// 
			pageHeader2.BackColor = System.Drawing.Color.Transparent;
			pageHeader2.Dock = DockStyle.Top;
			pageHeader2.Font = new System.Drawing.Font("Microsoft YaHei UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 134);
			pageHeader2.Location = new System.Drawing.Point(0, 120);
			pageHeader2.Name = "pageHeader2";
			pageHeader2.Size = new System.Drawing.Size(929, 30);
			pageHeader2.TabIndex = 15;
			pageHeader2.Text = "传送单信息";
			// 
			// gridPanel1
			// 
			gridPanel1.BackColor = System.Drawing.Color.Transparent;
			gridPanel1.Controls.Add(txtPZ);
			gridPanel1.Controls.Add(label6);
			gridPanel1.Controls.Add(txtCSRQ);
			gridPanel1.Controls.Add(label5);
			gridPanel1.Controls.Add(txtBZ);
			gridPanel1.Controls.Add(label4);
			gridPanel1.Controls.Add(txtCSDH);
			gridPanel1.Controls.Add(label3);
			gridPanel1.Controls.Add(txtProjectCode);
			gridPanel1.Controls.Add(label2);
			gridPanel1.Controls.Add(txtProjectName);
			gridPanel1.Controls.Add(label1);
			gridPanel1.Dock = DockStyle.Top;
			gridPanel1.Location = new System.Drawing.Point(0, 30);
			gridPanel1.Name = "gridPanel1";
			gridPanel1.Size = new System.Drawing.Size(929, 90);
			gridPanel1.Span = "100 50% 100 50%;100 50% 100 50%;100 50% 100 50%;";
			gridPanel1.TabIndex = 13;
			gridPanel1.Text = "gridPanel1";
			// 
			// txtPZ
			// 
			txtPZ.Location = new System.Drawing.Point(567, 63);
			txtPZ.Name = "txtPZ";
			txtPZ.Size = new System.Drawing.Size(358, 24);
			txtPZ.TabIndex = 11;
			// 
			// label6
			// 
			label6.Location = new System.Drawing.Point(467, 63);
			label6.Name = "label6";
			label6.Size = new System.Drawing.Size(94, 24);
			label6.TabIndex = 10;
			label6.Text = "批准";
			// 
			// txtCSRQ
			// 
			txtCSRQ.Location = new System.Drawing.Point(103, 63);
			txtCSRQ.Name = "txtCSRQ";
			txtCSRQ.Size = new System.Drawing.Size(358, 24);
			txtCSRQ.TabIndex = 9;
			// 
			// label5
			// 
			label5.Location = new System.Drawing.Point(3, 63);
			label5.Name = "label5";
			label5.Padding = new System.Windows.Forms.Padding(5, 0, 0, 0);
			label5.Size = new System.Drawing.Size(94, 24);
			label5.TabIndex = 8;
			label5.Text = "传送日期";
			// 
			// txtBZ
			// 
			txtBZ.Location = new System.Drawing.Point(567, 33);
			txtBZ.Name = "txtBZ";
			txtBZ.Size = new System.Drawing.Size(358, 24);
			txtBZ.TabIndex = 7;
			// 
			// label4
			// 
			label4.Location = new System.Drawing.Point(467, 33);
			label4.Name = "label4";
			label4.Size = new System.Drawing.Size(94, 24);
			label4.TabIndex = 6;
			label4.Text = "编制";
			// 
			// txtCSDH
			// 
			txtCSDH.Location = new System.Drawing.Point(103, 33);
			txtCSDH.Name = "txtCSDH";
			txtCSDH.Size = new System.Drawing.Size(358, 24);
			txtCSDH.TabIndex = 5;
			// 
			// label3
			// 
			label3.Location = new System.Drawing.Point(3, 33);
			label3.Name = "label3";
			label3.Padding = new System.Windows.Forms.Padding(5, 0, 0, 0);
			label3.Size = new System.Drawing.Size(94, 24);
			label3.TabIndex = 4;
			label3.Text = "传送单号";
			// 
			// txtProjectCode
			// 
			txtProjectCode.Location = new System.Drawing.Point(567, 3);
			txtProjectCode.Name = "txtProjectCode";
			txtProjectCode.Size = new System.Drawing.Size(358, 24);
			txtProjectCode.TabIndex = 3;
			// 
			// label2
			// 
			label2.Location = new System.Drawing.Point(467, 3);
			label2.Name = "label2";
			label2.Size = new System.Drawing.Size(94, 24);
			label2.TabIndex = 2;
			label2.Text = "项目号";
			// 
			// txtProjectName
			// 
			txtProjectName.Location = new System.Drawing.Point(103, 3);
			txtProjectName.Name = "txtProjectName";
			txtProjectName.Size = new System.Drawing.Size(358, 24);
			txtProjectName.TabIndex = 1;
			// 
			// label1
			// 
			label1.BackColor = System.Drawing.Color.Transparent;
			label1.Location = new System.Drawing.Point(3, 3);
			label1.Name = "label1";
			label1.Padding = new System.Windows.Forms.Padding(5, 0, 0, 0);
			label1.Size = new System.Drawing.Size(94, 24);
			label1.TabIndex = 0;
			label1.Text = "项目名";
			// 
			// pageHeader1
			// 
			pageHeader1.BackColor = System.Drawing.Color.Transparent;
			pageHeader1.Controls.Add(btnHistory);
			pageHeader1.Controls.Add(btnDelete);
			pageHeader1.Controls.Add(btnSave);
			pageHeader1.Dock = DockStyle.Top;
			pageHeader1.Font = new System.Drawing.Font("Microsoft YaHei UI", 9F, System.Drawing.FontStyle.Bold);
			pageHeader1.Location = new System.Drawing.Point(0, 0);
			pageHeader1.Name = "pageHeader1";
			pageHeader1.ShowButton = true;
			pageHeader1.Size = new System.Drawing.Size(929, 30);
			pageHeader1.TabIndex = 14;
			pageHeader1.Text = "传送单信息";
			// 
			// btnHistory
			// 
			btnHistory.DisplayStyle = AntdUI.TButtonDisplayStyle.Icon;
			btnHistory.Dock = DockStyle.Right;
			btnHistory.IconRatio = 1F;
			btnHistory.IconSvg = "HistoryOutlined";
			btnHistory.Location = new System.Drawing.Point(682, 0);
			btnHistory.Name = "btnHistory";
			btnHistory.Size = new System.Drawing.Size(35, 30);
			btnHistory.TabIndex = 2;
			btnHistory.Text = "历史";
			btnHistory.Click += btnHistory_Click;
			// 
			// btnDelete
			// 
			btnDelete.DisplayStyle = AntdUI.TButtonDisplayStyle.Icon;
			btnDelete.Dock = DockStyle.Right;
			btnDelete.IconRatio = 1F;
			btnDelete.IconSvg = "DeleteOutlined";
			btnDelete.Location = new System.Drawing.Point(717, 0);
			btnDelete.Name = "btnDelete";
			btnDelete.Size = new System.Drawing.Size(35, 30);
			btnDelete.TabIndex = 1;
			btnDelete.Text = "删除";
			btnDelete.Click += btnDelete_Click;
			// 
			// btnSave
			// 
			btnSave.DisplayStyle = AntdUI.TButtonDisplayStyle.Icon;
			btnSave.Dock = DockStyle.Right;
			btnSave.IconRatio = 1F;
			btnSave.IconSvg = "SaveOutlined";
			btnSave.Location = new System.Drawing.Point(752, 0);
			btnSave.Name = "btnSave";
			btnSave.Size = new System.Drawing.Size(33, 30);
			btnSave.TabIndex = 0;
			btnSave.Text = "保存";
			btnSave.Click += btnSave_Click;
			// 
			// DeliveryListFrm
			// 
			AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
			AutoScaleMode = AutoScaleMode.Font;
			BackColor = System.Drawing.Color.White;
			ClientSize = new System.Drawing.Size(939, 813);
			Controls.Add(panel1);
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "DeliveryListFrm";
			Padding = new Padding(5);
			ShowIcon = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterScreen;
			Text = "交付清单";
			panel1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)dgv).EndInit();
			pageHeader5.ResumeLayout(false);
			gridPanel4.ResumeLayout(false);
			stackPanel1.ResumeLayout(false);
			gridPanel3.ResumeLayout(false);
			gridPanel2.ResumeLayout(false);
			gridPanel1.ResumeLayout(false);
			pageHeader1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)bds).EndInit();
			ResumeLayout(false);
		}

		#endregion

		private AntdUI.Panel panel1;

		private AntdUI.PageHeader pageHeader4;
		private AntdUI.GridPanel gridPanel4;
		private AntdUI.Input txtFileName;
		private AntdUI.StackPanel stackPanel1;
		private AntdUI.GridPanel gridPanel3;
		private AntdUI.Checkbox chkGZZ;
		private AntdUI.Checkbox chkGCG;
		private AntdUI.Checkbox chkGCD;
		private AntdUI.Checkbox chkGSH;
		private AntdUI.Checkbox chkGSJ;
		private AntdUI.Checkbox chkGCK;
		private AntdUI.PageHeader pageHeader3;
		private AntdUI.GridPanel gridPanel1;
		private AntdUI.Input txtPZ;
		private AntdUI.Input txtCSRQ;
		private AntdUI.Input txtBZ;
		private AntdUI.Input txtCSDH;
		private AntdUI.Input txtProjectCode;
		private AntdUI.Input txtProjectName;
		private AntdUI.PageHeader pageHeader5;
		private AntdUI.PageHeader pageHeader2;
		private AntdUI.PageHeader pageHeader1;
		private AntdUI.GridPanel gridPanel2;
		private AntdUI.Input txtContent;
		private AntdUI.Label label3;
		private AntdUI.Label label2;
		private AntdUI.Label label1;
		private AntdUI.Label label4;
		private AntdUI.Label label5;
		private AntdUI.Label label6;
		private AntdUI.Label label7;
		private AntdUI.Label label8;
		private AntdUI.Button btnSend;
		private DataGridView dgv;
		private AntdUI.Button btnSave;
		private SaveFileDialog sfd;
		private BindingSource bds;
		private AntdUI.Button btnRemoveFile;
		private DataGridViewTextBoxColumn txtId;
		private DataGridViewTextBoxColumn FileType;
		private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
		private AntdUI.Button btnDelete;
		private AntdUI.Button btnHistory;
	}
}
