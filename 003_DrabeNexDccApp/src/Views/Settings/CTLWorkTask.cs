/*
 * Shows the configured work tasks in a read-only grid. The grid is bound through a BindingSource
 * to the main config's WorkTasks list, and that list is attached only when the control loads. The
 * three designer columns show Module, WorkName and State. Editing finds a task by its WorkName and
 * opens it in CTLWorkTaskFrm. The main config is saved only when that dialog returns OK.
 */
using DrabeNex.DccApp.Views.Settings.CLCTLWorkTaskLib;
using DrabeNex.DccShare;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace DrabeNex.DccApp.Views.Settings;

public class CTLWorkTask : UserControl
{
    private IContainer components;
    private DataGridView dgv;
    private BindingSource bds;
    private DataGridViewTextBoxColumn txtModule;
    private DataGridViewTextBoxColumn txtName;
    private DataGridViewCheckBoxColumn txtState;

    public CTLWorkTask()
    {
        InitializeComponent();
        dgv.DataSource = bds;
        dgv.ReadOnly = true;
        dgv.AllowUserToAddRows = false;
        // Turned off so that only the three designer columns appear, each bound by its
        // DataPropertyName.
        dgv.AutoGenerateColumns = false;
        dgv.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        dgv.CellDoubleClick += Dgv_CellDoubleClick;
        dgv.CellValueChanged += Dgv_CellValueChanged;
        dgv.CellFormatting += Dgv_CellFormatting;
        Load += CTLWorkTask_Load;
    }


    /// <summary>
    /// Needs at least one selected row. For each selected row, it reads the name cell and finds the
    /// first configured task with an equal WorkName. The first match is edited in place in a
    /// topmost modal dialog.
    /// </summary>
    private void btnEdit_Click(object sender, EventArgs e)
    {
        if (dgv.SelectedRows.Count == 0)
        {
            MessageBox.Show("请选择提醒", "温馨提醒");
            return;
        }

        foreach (DataGridViewRow item in dgv.SelectedRows)
        {
            string name = item.Cells["txtName"].Value.ToString();
            if (name != null)
            {
                var work = SELBETROEnviroment.MainConfig.WorkTasks.FirstOrDefault(w =>
                {
                    return w.WorkName == name;
                });

                if (work != null)
                {
                    Form frm = new CTLWorkTaskFrm(work);
                    frm.TopMost = true;
                    // ReSharper disable once PossibleNullReferenceException
                    if (frm.ShowDialog() == DialogResult.OK)
                    {
                        SELBETROEnviroment.SaveMainConfig();
                        MessageBox.Show("修改成功！", "温馨提醒");
                    }
                    // Stops after the first matching task, so selecting several rows still opens
                    // only one dialog.
                    return;
                }
            }
        }
    }

    private void CTLWorkTask_Load(object sender, EventArgs e)
    {
        // Binding is paused while the list is swapped in. ResetBindings(false) then makes the grid
        // re-read every row, because only the list changed and not its schema.
        bds.SuspendBinding();
        bds.DataSource = SELBETROEnviroment.MainConfig.WorkTasks;
        bds.ResumeBinding();
        bds.ResetBindings(false);
    }
    private void Dgv_CellDoubleClick(object? sender, DataGridViewCellEventArgs e)
    {
        if (e.RowIndex >= 0)
        {
            // With FullRowSelect, this selects the whole double-clicked row.
            dgv.Rows[e.RowIndex].Selected = true;
            // 获取双击的单元格所在行
            var selectedRow = dgv.Rows[e.RowIndex];
            // 获取该行的所有单元格值
            var cells = selectedRow.Cells;
        }
    }

    /// <summary>
    /// Runs for every cell each time it is formatted. It looks up the row's task by WorkName with a
    /// linear scan. When the name matches and the column index is 3, it clears that cell's value.
    /// </summary>
    private void Dgv_CellFormatting(object? sender, DataGridViewCellFormattingEventArgs e)
    {
        // 确保不是标题行
        if (e.RowIndex >= 0)
        {
            // A null cell gives null here, so empty rows skip the lookup.
            var workName = dgv.Rows[e.RowIndex].Cells["txtName"].Value?.ToString();
            if (!string.IsNullOrEmpty(workName))
            {
                var work = SELBETROEnviroment.MainConfig.WorkTasks.FirstOrDefault(w =>
                {
                    return w.WorkName == workName;
                });
                if (work != null)
                {
                    // 检查是否是设置的列
                    if (e.ColumnIndex == 3)
                    {
                        dgv.Rows[e.RowIndex].Cells[e.ColumnIndex].Value =  "";

                    }
                }
            }
        }
    }

    private void Dgv_CellValueChanged(object? sender, DataGridViewCellEventArgs e)
    {

    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }


    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        this.dgv = new System.Windows.Forms.DataGridView();
        this.bds = new System.Windows.Forms.BindingSource(this.components);
        this.txtModule = new System.Windows.Forms.DataGridViewTextBoxColumn();
        this.txtName = new System.Windows.Forms.DataGridViewTextBoxColumn();
        this.txtState = new System.Windows.Forms.DataGridViewCheckBoxColumn();
        ((System.ComponentModel.ISupportInitialize)(this.dgv)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.bds)).BeginInit();
        this.SuspendLayout();
        // 
        // dgv
        // 
        this.dgv.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
        this.dgv.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.txtModule,
            this.txtName,
            this.txtState});
        this.dgv.Dock = System.Windows.Forms.DockStyle.Fill;
        this.dgv.Location = new System.Drawing.Point(0, 0);
        this.dgv.Name = "dgv";
        this.dgv.Size = new System.Drawing.Size(670, 455);
        this.dgv.TabIndex = 4;
        // 
        // txtModule
        // 
        this.txtModule.DataPropertyName = "Module";
        this.txtModule.HeaderText = "代码";
        this.txtModule.Name = "txtModule";
        // 
        // txtName
        // 
        this.txtName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
        this.txtName.DataPropertyName = "WorkName";
        this.txtName.HeaderText = "事件处理";
        this.txtName.Name = "txtName";
        // 
        // txtState
        // 
        this.txtState.DataPropertyName = "State";
        this.txtState.HeaderText = "状态";
        this.txtState.Name = "txtState";
        this.txtState.Resizable = System.Windows.Forms.DataGridViewTriState.True;
        this.txtState.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
        // 
        // CTLWorkTask
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Controls.Add(this.dgv);
        this.Name = "CTLWorkTask";
        this.Size = new System.Drawing.Size(670, 455);
        ((System.ComponentModel.ISupportInitialize)(this.dgv)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.bds)).EndInit();
        this.ResumeLayout(false);

    }


}
