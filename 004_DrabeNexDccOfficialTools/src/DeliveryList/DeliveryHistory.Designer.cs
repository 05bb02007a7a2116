using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DrabeNex.DccOfficialTools.DeliveryList
{
    partial class DeliveryHistory
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            pageHeader1 = new AntdUI.PageHeader();
            dgv = new DataGridView();
            txtId = new DataGridViewTextBoxColumn();
            FileType = new DataGridViewTextBoxColumn();
            dataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            bds = new BindingSource(components);
            // Typed from the start: Mono binds the grid's columns to the item type known when the grid is bound.
            bds.DataSource = typeof(DeliveryHistoryInfo);
            ((ISupportInitialize)dgv).BeginInit();
            ((ISupportInitialize)bds).BeginInit();
            SuspendLayout();
            // 
            // pageHeader1
            // 
            pageHeader1.BackColor = Color.Transparent;
            pageHeader1.Dock = DockStyle.Top;
            pageHeader1.Font = new Font("Microsoft YaHei UI", 9F, FontStyle.Bold);
            pageHeader1.Location = new Point(0, 0);
            pageHeader1.Name = "pageHeader1";
            pageHeader1.ShowButton = true;
            pageHeader1.Size = new Size(800, 30);
            pageHeader1.TabIndex = 15;
            pageHeader1.Text = "历史记录";
            // 
            // dgv
            // 
            dgv.AllowUserToAddRows = false;
            dgv.AllowUserToDeleteRows = false;
            dgv.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dgv.Columns.AddRange(new DataGridViewColumn[] { txtId, FileType, dataGridViewTextBoxColumn1 });
            dgv.Dock = DockStyle.Fill;
            dgv.Location = new Point(0, 30);
            dgv.Name = "dgv";
            dgv.ReadOnly = true;
            dgv.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgv.Size = new Size(800, 420);
            dgv.TabIndex = 31;
            // 
            // txtId
            // 
            txtId.DataPropertyName = "CreateTime";
            txtId.HeaderText = "生成时间";
            txtId.Name = "txtId";
            txtId.ReadOnly = true;
            txtId.Resizable = DataGridViewTriState.True;
            txtId.Width = 150;
            // 
            // FileType
            // 
            FileType.DataPropertyName = "Name";
            FileType.HeaderText = "文件发送命名";
            FileType.Name = "FileType";
            FileType.ReadOnly = true;
            FileType.Resizable = DataGridViewTriState.True;
            FileType.SortMode = DataGridViewColumnSortMode.NotSortable;
            FileType.Width = 200;
            // 
            // dataGridViewTextBoxColumn1
            // 
            dataGridViewTextBoxColumn1.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            dataGridViewTextBoxColumn1.DataPropertyName = "DeliveryListCode";
            dataGridViewTextBoxColumn1.HeaderText = "传送单号";
            dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            dataGridViewTextBoxColumn1.ReadOnly = true;
            // 
            // DeliveryHistory
            // 
            AutoScaleDimensions = new SizeF(7F, 17F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.White;
            ClientSize = new Size(800, 450);
            Controls.Add(dgv);
            Controls.Add(pageHeader1);
            Name = "DeliveryHistory";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "DeliveryHistory";
            ((ISupportInitialize)dgv).EndInit();
            ((ISupportInitialize)bds).EndInit();
            ResumeLayout(false);
        }
        private AntdUI.PageHeader pageHeader1;
        private DataGridView dgv;

        #endregion

        private DataGridViewTextBoxColumn txtId;
        private DataGridViewTextBoxColumn FileType;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private BindingSource bds;
    }
}
