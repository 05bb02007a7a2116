/*
 * Collects the details for a new file in a dialog: a source picked from a two-item dropdown, a
 * version typed in or picked from preset segments, and a free-text remark. Clicking a dropdown
 * item parses its value into _authType. Save checks that value before closing with OK, and a
 * caller then reads the entered values through GetNewFileDto after the dialog closes. Cancel
 * closes with Cancel and the values go unread.
 */
using DrabeNex.DccShare;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DrabeNex.DccApp.Core.WorkDirectoryMonitor
{
    public class NewFileForm : AntdUI.Window
    {
        /// <summary>
        /// Zero means no source has been chosen yet; the dropdown items set it to 1 or 2.
        /// </summary>
        private int _authType = 0;

        private IContainer components = null;
        private AntdUI.PageHeader pHeader;
        private AntdUI.Label label1;
        private AntdUI.Label label2;
        private AntdUI.Dropdown cbbAuthType;
        private RichTextBox txtRemark;
        private AntdUI.Button btnSave;
        private AntdUI.Button btnCancel;
        private AntdUI.Panel pnlTop;
        private AntdUI.Panel pnlCenter;
        private AntdUI.Panel pnlBottom;
        private AntdUI.Panel panel1;
        private AntdUI.Label label3;
        private AntdUI.Input txtVersion;
        private AntdUI.Segmented selVersion;

        public NewFileForm()
        {
            InitializeComponent();

            cbbAuthType.SelectedValue = "我的/我供应商的";
            // The item values "1" and "2" are one more than the items' positions, and the click
            // handler relies on this to look an item back up from _authType.
            cbbAuthType.Items.AddRange(new object[]
            {
                new AntdUI.SelectItem("我的/我供应商的","1"){ IconSvg = "SyncOutlined", IconRatio =1 },
                new AntdUI.SelectItem("客户","2"){ IconSvg = "CloudServerOutlined", IconRatio =1 }
            });
            cbbAuthType.ItemClick += CbbAuthType_ItemClick;
        }

        /// <summary>
        /// 设置标题
        /// </summary>
        /// <param name="title"></param>
        public void SetTitle(string title)
        {
            pHeader.Text = title;
        }

        /// <summary>
        /// 获取新文件的数据
        /// </summary>
        public NewFileDto GetNewFileDto()
        {
            // Remark and version are trimmed, so whitespace-only input gives empty strings; the
            // version field holds "0.01" until it is edited or a preset is picked.
            return new NewFileDto()
            {
                AuthType = this._authType,
                Remark = txtRemark.Text.Trim(),
                Version = txtVersion.Text.Trim()
            };
        }

        private void Save_Click(object sender, System.EventArgs e)
        {
            // Holds back the OK result until a source is picked, so a caller that sees OK gets an
            // AuthType of 1 or 2.
            if(this._authType == 0)
            {
                MessageBox.Show("请选择来源", "温馨提醒");
                return;
            }

            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void Cancel_Click(object sender, System.EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// 选择授权类型
        /// </summary>
        private void CbbAuthType_ItemClick(object sender, AntdUI.ObjectNEventArgs e)
        {
            var values = e.Value?.ToString();
            if (!string.IsNullOrEmpty(values))
            {
                _authType = int.Parse(values);
            }

            // An empty value keeps the previous choice; the handler returns here only while
            // nothing has been chosen yet.
            if (_authType == 0)
                return;

            // Maps the value back to its item by position: for example, value "2" gives Items[1],
            // and that item's text is then shown in the dropdown.
            if (cbbAuthType.Items[this._authType - 1] is AntdUI.SelectItem output)
            {
                cbbAuthType.Text = output.Text;
            }
        }

        /// <summary>
        /// 选择版本
        /// </summary>
        private void Version_ItemClick(object sender, AntdUI.SegmentedItemEventArgs e)
        {
            // Copies the preset's text into the editable field, so a picked version can still be
            // changed by hand; a missing item clears the field.
            txtVersion.Text = e?.Item?.Text ?? "";
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout by docking: the header, source row and version row stack at the top,
        /// the buttons sit at the bottom, and the remark box fills the space between.
        /// </summary>
        private void InitializeComponent()
        {
            AntdUI.SegmentedItem segmentedItem1 = new AntdUI.SegmentedItem();
            AntdUI.SegmentedItem segmentedItem2 = new AntdUI.SegmentedItem();
            AntdUI.SegmentedItem segmentedItem3 = new AntdUI.SegmentedItem();
            AntdUI.SegmentedItem segmentedItem4 = new AntdUI.SegmentedItem();
            pHeader = new AntdUI.PageHeader();
            label1 = new AntdUI.Label();
            label2 = new AntdUI.Label();
            cbbAuthType = new AntdUI.Dropdown();
            txtRemark = new RichTextBox();
            btnSave = new AntdUI.Button();
            btnCancel = new AntdUI.Button();
            pnlTop = new AntdUI.Panel();
            pnlCenter = new AntdUI.Panel();
            pnlBottom = new AntdUI.Panel();
            panel1 = new AntdUI.Panel();
            txtVersion = new AntdUI.Input();
            selVersion = new AntdUI.Segmented();
            label3 = new AntdUI.Label();
            pnlTop.SuspendLayout();
            pnlCenter.SuspendLayout();
            pnlBottom.SuspendLayout();
            panel1.SuspendLayout();
            SuspendLayout();
            // 
            // pHeader
            // 
            pHeader.Dock = DockStyle.Top;
            pHeader.Location = new Point(0, 0);
            pHeader.Name = "pHeader";
            pHeader.Size = new Size(577, 28);
            pHeader.TabIndex = 0;
            pHeader.Text = "新增文件";
            // 
            // label1
            // 
            label1.AutoSizeMode = AntdUI.TAutoSize.Width;
            label1.Dock = DockStyle.Left;
            label1.Location = new Point(0, 0);
            label1.Name = "label1";
            label1.Size = new Size(63, 38);
            label1.TabIndex = 1;
            label1.Text = "  选择来源  ";
            // 
            // label2
            // 
            label2.AutoSizeMode = AntdUI.TAutoSize.Width;
            label2.Dock = DockStyle.Left;
            label2.Location = new Point(0, 0);
            label2.Name = "label2";
            label2.Size = new Size(63, 241);
            label2.TabIndex = 2;
            label2.Text = "  描述备注  ";
            // 
            // cbbAuthType
            // 
            cbbAuthType.Dock = DockStyle.Fill;
            cbbAuthType.Font = new Font("宋体", 9F, FontStyle.Regular, GraphicsUnit.Point, 134);
            cbbAuthType.Location = new Point(63, 0);
            cbbAuthType.Name = "cbbAuthType";
            cbbAuthType.Size = new Size(514, 38);
            cbbAuthType.TabIndex = 3;
            cbbAuthType.Text = "请选择";
            // 
            // txtRemark
            // 
            txtRemark.Dock = DockStyle.Fill;
            txtRemark.Font = new Font("宋体", 9F, FontStyle.Regular, GraphicsUnit.Point, 134);
            txtRemark.Location = new Point(63, 0);
            txtRemark.Name = "txtRemark";
            txtRemark.Size = new Size(514, 241);
            txtRemark.TabIndex = 4;
            txtRemark.Text = "";
            // 
            // btnSave
            // 
            btnSave.Dock = DockStyle.Right;
            btnSave.Font = new Font("宋体", 9F, FontStyle.Regular, GraphicsUnit.Point, 134);
            btnSave.Location = new Point(427, 0);
            btnSave.Name = "btnSave";
            btnSave.Size = new Size(75, 48);
            btnSave.TabIndex = 5;
            btnSave.Text = "提交";
            btnSave.Click += Save_Click;
            // 
            // btnCancel
            // 
            btnCancel.Dock = DockStyle.Right;
            btnCancel.Font = new Font("宋体", 9F, FontStyle.Regular, GraphicsUnit.Point, 134);
            btnCancel.Location = new Point(502, 0);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new Size(75, 48);
            btnCancel.TabIndex = 6;
            btnCancel.Text = "取消";
            btnCancel.Click += Cancel_Click;
            // 
            // pnlTop
            // 
            pnlTop.Controls.Add(cbbAuthType);
            pnlTop.Controls.Add(label1);
            pnlTop.Dock = DockStyle.Top;
            pnlTop.Location = new Point(0, 28);
            pnlTop.Name = "pnlTop";
            pnlTop.Size = new Size(577, 38);
            pnlTop.TabIndex = 8;
            pnlTop.Text = "panel1";
            // 
            // pnlCenter
            // 
            pnlCenter.Controls.Add(txtRemark);
            pnlCenter.Controls.Add(label2);
            pnlCenter.Dock = DockStyle.Fill;
            pnlCenter.Location = new Point(0, 104);
            pnlCenter.Name = "pnlCenter";
            pnlCenter.Size = new Size(577, 241);
            pnlCenter.TabIndex = 9;
            pnlCenter.Text = "panel2";
            // 
            // pnlBottom
            // 
            pnlBottom.Controls.Add(btnSave);
            pnlBottom.Controls.Add(btnCancel);
            pnlBottom.Dock = DockStyle.Bottom;
            pnlBottom.Location = new Point(0, 345);
            pnlBottom.Name = "pnlBottom";
            pnlBottom.Size = new Size(577, 48);
            pnlBottom.TabIndex = 10;
            pnlBottom.Text = "panel3";
            // 
            // panel1
            // 
            panel1.Controls.Add(txtVersion);
            panel1.Controls.Add(selVersion);
            panel1.Controls.Add(label3);
            panel1.Dock = DockStyle.Top;
            panel1.Location = new Point(0, 66);
            panel1.Name = "panel1";
            panel1.Size = new Size(577, 38);
            panel1.TabIndex = 11;
            panel1.Text = "panel1";
            // 
            // txtVersion
            // 
            txtVersion.Dock = DockStyle.Fill;
            txtVersion.Location = new Point(63, 0);
            txtVersion.Name = "txtVersion";
            txtVersion.Size = new Size(278, 38);
            txtVersion.TabIndex = 1;
            txtVersion.Text = "0.01";
            // 
            // selVersion
            // 
            selVersion.Dock = DockStyle.Right;
            selVersion.Full = true;
            segmentedItem1.ID = "0.01";
            segmentedItem1.Text = "0.01";
            segmentedItem2.ID = "1.00";
            segmentedItem2.Text = "1.00";
            segmentedItem3.ID = "2.00";
            segmentedItem3.Text = "2.00";
            segmentedItem4.ID = "3.00";
            segmentedItem4.Text = "3.00";
            selVersion.Items.Add(segmentedItem1);
            selVersion.Items.Add(segmentedItem2);
            selVersion.Items.Add(segmentedItem3);
            selVersion.Items.Add(segmentedItem4);
            selVersion.Location = new Point(341, 0);
            selVersion.Name = "selVersion";
            selVersion.SelectIndex = 0;
            selVersion.Size = new Size(236, 38);
            selVersion.TabIndex = 2;
            selVersion.Text = "0.01";
            selVersion.ItemClick += Version_ItemClick;
            // 
            // label3
            // 
            label3.AutoSizeMode = AntdUI.TAutoSize.Width;
            label3.Dock = DockStyle.Left;
            label3.Location = new Point(0, 0);
            label3.Name = "label3";
            label3.Size = new Size(63, 38);
            label3.TabIndex = 0;
            label3.Text = "  文件版本  ";
            // 
            // NewFileForm
            // 
            AutoScaleDimensions = new SizeF(7F, 17F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(577, 393);
            Controls.Add(pnlCenter);
            Controls.Add(panel1);
            Controls.Add(pnlBottom);
            Controls.Add(pnlTop);
            Controls.Add(pHeader);
            MaximizeBox = false;
            Name = "NewFileForm";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "NewFileForm";
            pnlTop.ResumeLayout(false);
            pnlTop.PerformLayout();
            pnlCenter.ResumeLayout(false);
            pnlCenter.PerformLayout();
            pnlBottom.ResumeLayout(false);
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            ResumeLayout(false);
        }
    }
}
