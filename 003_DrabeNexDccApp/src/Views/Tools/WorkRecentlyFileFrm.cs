/*
 * Lists recent work files in a grid, bound through a BindingSource to data from
 * RecentlyFileManager.Instance, and acts on the one selected row. Load fills the grid with
 * GetCurrentRecentilyFiles, and Refresh rebinds it to Files. The action handlers read the hidden
 * txtId and txtFilePath cells. Open and double-click pass the path to FileAssociationManager,
 * Remove drops the entry by id and persists the list, and Export copies the file to a path chosen
 * in a save dialog. Closing the form cancels the token source.
 */
using AntdUI;
using DrabeNex.DccApp.Components.RecentlyFile;
using DrabeNex.DccShare;
using Window = AntdUI.Window;
using DrabeNex.DccApp.Components.FileAssociation;

namespace DrabeNex.DccApp.Views.Tools;

public class WorkRecentlyFileFrm : Window
{
    private AppClickEventHandler _callback;
    private readonly List<string> _targets = new();
    private readonly List<string> _tempSaves = new();
    private AccessToken _token;
    
    /// <summary>
    /// Cancelled once, in FormClosing.
    /// </summary>
    private CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();

    private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.BindingSource bds;
    private System.Windows.Forms.DataGridView dgv;
    private System.Windows.Forms.SaveFileDialog sfd;
    private System.Windows.Forms.DataGridViewTextBoxColumn txtId;
    private System.Windows.Forms.DataGridViewTextBoxColumn txtProjectName;
    private System.Windows.Forms.DataGridViewTextBoxColumn FileType;
    private System.Windows.Forms.DataGridViewTextBoxColumn txtFilename;
    private System.Windows.Forms.DataGridViewTextBoxColumn txtFilePath;
    private System.Windows.Forms.DataGridViewTextBoxColumn txtDate;
    private System.Windows.Forms.DataGridViewTextBoxColumn txtProjectId;
    private AntdUI.PageHeader pnlTitle;
    private AntdUI.Button btnRefresh;
    private AntdUI.Button btnOpen;
    private AntdUI.Button btnRemove;
    private AntdUI.Button btnSave;
    private AntdUI.Divider divider1;
    private AntdUI.Divider divider2;

    /// <summary>
    /// InitializeComponent must run before the grid settings below, because it creates dgv and bds.
    /// AutoGenerateColumns false keeps the grid to the seven designer columns, which map to the
    /// data by DataPropertyName.
    /// </summary>
    public WorkRecentlyFileFrm(List<string> targets, AccessToken acs, AppClickEventHandler callback)
    {
        _token = acs;
        _targets = targets;
        InitializeComponent();
        _callback = callback;

        dgv.DataSource = bds;
        dgv.ReadOnly = true;
        dgv.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
        dgv.AutoGenerateColumns = false;
        dgv.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        dgv.MultiSelect = false;
        this.dgv.AllowUserToAddRows = false; 
        dgv.RowTemplate.Height = 39; 

        // Double-click is wired here rather than in InitializeComponent, and it reaches the same
        // open path as the Open button.
        this.dgv.CellDoubleClick +=Dgv_CellDoubleClick;
        this.FormClosing +=WorkRecentlyFileFrm_FormClosing;
    }

    /// <summary>
    /// MultiSelect is off, so SelectedRows[0] is the only selected row. An empty path returns
    /// without a message, while a path whose file is gone shows a prompt.
    /// </summary>
    private void btnOpen_Click(object sender, EventArgs e)
    {
        var selectRows = dgv.SelectedRows;
        if (selectRows != null && selectRows.Count > 0)
        {
            var filePath = selectRows[0].Cells["txtFilePath"].Value?.ToString() ?? "";
            if (string.IsNullOrEmpty(filePath))
            {
                return;
            }
            
            var fileIo = new FileInfo(filePath);
            if (fileIo.Exists)
            {
                // The callback ignores whatever Open reports.
                FileAssociationManager.Instance.Open(filePath, _ => { });
            }
            else
            {
                MessageBox.Show("文件不存在", "温馨提醒");
            }
        }
        else
        {
            MessageBox.Show("请选择文件", "温馨提醒");
        }
    }

    /// <summary>
    /// ResetBindings(false) tells the grid that values changed but the columns did not, so the
    /// designer columns stay in place.
    /// </summary>
    private void btnRefresh_Click(object sender, EventArgs e)
    {
        bds.SuspendBinding();
        bds.DataSource = RecentlyFileManager.Instance.Files;
        bds.ResumeBinding();
        bds.ResetBindings(false);
    }

    /// <summary>
    /// Binding is suspended while the manager's list changes. Save persists the removal before
    /// ResetBindings redraws the grid. A blank id and no selection both show the same prompt.
    /// </summary>
    private void btnRemove_Click(object sender, EventArgs e)
    {
        var selectRows = dgv.SelectedRows;
        if (selectRows != null && selectRows.Count > 0)
        {
            var id = selectRows[0].Cells["txtId"].Value?.ToString() ?? "";
            if (!string.IsNullOrEmpty(id))
            {
                bds.SuspendBinding();
                RecentlyFileManager.Instance.TryRemove(id);
                RecentlyFileManager.Instance.Save();
                bds.ResumeBinding();
                bds.ResetBindings(false);
                return;
            }

            MessageBox.Show("请选择文件", "温馨提醒");
        }
        else
        {
            MessageBox.Show("请选择文件", "温馨提醒");
        }
    }

    /// <summary>
    /// An empty path does nothing. A missing file shows a prompt. A dialog cancel leaves everything
    /// untouched.
    /// </summary>
    private void btnSaveAs_Click(object sender, EventArgs e)
    {
        var selectRows = dgv.SelectedRows;
        if (selectRows != null && selectRows.Count > 0)
        {
            var id = selectRows[0].Cells["txtId"].Value?.ToString() ?? "";
            var filePath = selectRows[0].Cells["txtFilePath"].Value?.ToString() ?? "";
            if (!string.IsNullOrEmpty(filePath))
            {
                var ext = Path.GetExtension(filePath);
                if (File.Exists(filePath))
                {
                    var sfd = new SaveFileDialog();
                    // The filter is built from the extension, so ".txt" gives "(*.txt)|*.txt", and
                    // the dialog offers only that type.
                    sfd.Filter = "(*" + ext + ")" + "|*" + ext;
                    sfd.Title = "从工作目录中导出";
                    if (sfd.ShowDialog() == DialogResult.OK)
                    {
                        var exportPath = sfd.FileName;
                        var exportDir = Path.GetDirectoryName(exportPath);
                        if (!string.IsNullOrEmpty(exportDir))
                        {
                            // The chosen folder is created if it does not exist, so File.Copy does
                            // not fail on a missing directory.
                            if (!Directory.Exists(exportDir))
                            {
                                Directory.CreateDirectory(exportDir);
                            }

                            try
                            {
                                // Passing true lets the copy replace an existing target. Any IO or
                                // permission failure is caught and shown instead of escaping the
                                // click handler.
                                File.Copy(filePath, exportPath, true);
                                
                                MessageBox.Show("导出成功!", "温馨提醒");
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show("导出文件失败:" + ex.Message, "温馨提醒");
                            }
                        }
                    }
                }
                else
                {
                    MessageBox.Show("文件不存在", "温馨提醒");
                    return;
                }
            }
        }
        else
        {
            MessageBox.Show("请选择文件", "温馨提醒");
        }
    }

    /// <summary>
    /// RowIndex is -1 when a column header is double-clicked, and that case is ignored. Selecting
    /// the row keeps the buttons acting on the row that was double-clicked.
    /// </summary>
    private void Dgv_CellDoubleClick(object? sender, DataGridViewCellEventArgs e)
    {
        if(e.RowIndex < 0)
            return;
        
        dgv.Rows[e.RowIndex].Selected = true;
        
        var filePath = dgv.Rows[e.RowIndex].Cells["txtFilePath"].Value?.ToString() ?? "";
        if (!string.IsNullOrEmpty(filePath))
        {
            var fileIo = new FileInfo(filePath);
            if (fileIo.Exists)
            {
                FileAssociationManager.Instance.Open(filePath, _ => { });
            }
            else
            {
                MessageBox.Show("文件不存在", "温馨提醒");
            }
        }
    }


    /// <summary>
    /// This is the first bind, so no ResetBindings call is needed here, unlike Refresh and Remove.
    /// </summary>
    private void ToolFrm_Load(object sender, EventArgs e)
    {
        bds.SuspendBinding();
        bds.DataSource = RecentlyFileManager.Instance.GetCurrentRecentilyFiles();
        bds.ResumeBinding();
    }

    private void WorkRecentlyFileFrm_FormClosing(object sender, FormClosingEventArgs e)
    {
        _cancellationTokenSource.Cancel();
    }

    /// <summary>
    /// components owns bds, so disposing the container also releases the binding source.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// The column Name values are the keys that the handlers pass to Cells[...], so renaming a
    /// column breaks those lookups. txtId, txtFilePath and txtProjectId are hidden, but they still
    /// carry WorkFileId, LocalFileName and ProjectId for the handlers to read.
    /// </summary>
    private void InitializeComponent()
    {
        components = new System.ComponentModel.Container();
        bds = new System.Windows.Forms.BindingSource(components);
        // Typed from the start: Mono binds the grid's columns to the item type known when the grid is bound.
        bds.DataSource = typeof(RecentlyFileItem);
        dgv = new System.Windows.Forms.DataGridView();
        sfd = new System.Windows.Forms.SaveFileDialog();
        pnlTitle = new AntdUI.PageHeader();
        btnRefresh = new AntdUI.Button();
        divider1 = new AntdUI.Divider();
        btnOpen = new AntdUI.Button();
        btnRemove = new AntdUI.Button();
        divider2 = new AntdUI.Divider();
        btnSave = new AntdUI.Button();
        txtId = new System.Windows.Forms.DataGridViewTextBoxColumn();
        txtProjectName = new System.Windows.Forms.DataGridViewTextBoxColumn();
        FileType = new System.Windows.Forms.DataGridViewTextBoxColumn();
        txtFilename = new System.Windows.Forms.DataGridViewTextBoxColumn();
        txtFilePath = new System.Windows.Forms.DataGridViewTextBoxColumn();
        txtDate = new System.Windows.Forms.DataGridViewTextBoxColumn();
        txtProjectId = new System.Windows.Forms.DataGridViewTextBoxColumn();
        ((System.ComponentModel.ISupportInitialize)bds).BeginInit();
        ((System.ComponentModel.ISupportInitialize)dgv).BeginInit();
        pnlTitle.SuspendLayout();
        SuspendLayout();
        // 
        // dgv
        // 
        dgv.AllowUserToAddRows = false;
        dgv.AllowUserToDeleteRows = false;
        dgv.AllowUserToResizeRows = false;
        dgv.BackgroundColor = System.Drawing.SystemColors.Control;
        dgv.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
        dgv.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { txtId, txtProjectName, FileType, txtFilename, txtFilePath, txtDate, txtProjectId });
        dgv.Dock = System.Windows.Forms.DockStyle.Fill;
        dgv.Location = new System.Drawing.Point(0, 34);
        dgv.MultiSelect = false;
        dgv.Name = "dgv";
        dgv.ReadOnly = true;
        dgv.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
        dgv.Size = new System.Drawing.Size(1007, 513);
        dgv.TabIndex = 2;
        // 
        // pnlTitle
        // 
        pnlTitle.Controls.Add(btnRefresh);
        pnlTitle.Controls.Add(divider1);
        pnlTitle.Controls.Add(btnOpen);
        pnlTitle.Controls.Add(btnRemove);
        pnlTitle.Controls.Add(divider2);
        pnlTitle.Controls.Add(btnSave);
        pnlTitle.Dock = System.Windows.Forms.DockStyle.Top;
        pnlTitle.IconSvg = "FieldTimeOutlined";
        pnlTitle.Location = new System.Drawing.Point(0, 0);
        pnlTitle.Name = "pnlTitle";
        pnlTitle.ShowButton = true;
        pnlTitle.ShowIcon = true;
        pnlTitle.Size = new System.Drawing.Size(1007, 34);
        pnlTitle.SubText = "双击文件可直接打开";
        pnlTitle.TabIndex = 3;
        pnlTitle.Text = "最近使用过的文件";
        // 
        // btnRefresh
        // 
        btnRefresh.AutoSizeMode = AntdUI.TAutoSize.Width;
        btnRefresh.Dock = System.Windows.Forms.DockStyle.Right;
        btnRefresh.Ghost = true;
        btnRefresh.IconRatio = 1F;
        btnRefresh.IconSvg = "UndoOutlined";
        btnRefresh.Location = new System.Drawing.Point(557, 0);
        btnRefresh.Name = "btnRefresh";
        btnRefresh.Size = new System.Drawing.Size(68, 34);
        btnRefresh.TabIndex = 4;
        btnRefresh.Text = "刷新";
        btnRefresh.Click += btnRefresh_Click;
        // 
        // divider1
        // 
        divider1.ColorSplit = System.Drawing.SystemColors.ActiveBorder;
        divider1.Dock = System.Windows.Forms.DockStyle.Right;
        divider1.Location = new System.Drawing.Point(625, 0);
        divider1.Name = "divider1";
        divider1.Size = new System.Drawing.Size(5, 34);
        divider1.TabIndex = 5;
        divider1.Text = "";
        divider1.TextPadding = 0F;
        divider1.Vertical = true;
        // 
        // btnOpen
        // 
        btnOpen.AutoSizeMode = AntdUI.TAutoSize.Width;
        btnOpen.Dock = System.Windows.Forms.DockStyle.Right;
        btnOpen.Ghost = true;
        btnOpen.IconRatio = 1F;
        btnOpen.IconSvg = "FolderOpenOutlined";
        btnOpen.Location = new System.Drawing.Point(630, 0);
        btnOpen.Name = "btnOpen";
        btnOpen.Size = new System.Drawing.Size(68, 34);
        btnOpen.TabIndex = 3;
        btnOpen.Text = "打开";
        btnOpen.Click += btnOpen_Click;
        // 
        // btnRemove
        // 
        btnRemove.AutoSizeMode = AntdUI.TAutoSize.Width;
        btnRemove.Dock = System.Windows.Forms.DockStyle.Right;
        btnRemove.Ghost = true;
        btnRemove.IconRatio = 1F;
        btnRemove.IconSvg = "MinusCircleOutlined";
        btnRemove.Location = new System.Drawing.Point(698, 0);
        btnRemove.Name = "btnRemove";
        btnRemove.Size = new System.Drawing.Size(92, 34);
        btnRemove.TabIndex = 2;
        btnRemove.Text = "移出列表";
        btnRemove.Click += btnRemove_Click;
        // 
        // divider2
        // 
        divider2.ColorSplit = System.Drawing.SystemColors.ActiveBorder;
        divider2.Dock = System.Windows.Forms.DockStyle.Right;
        divider2.Location = new System.Drawing.Point(790, 0);
        divider2.Name = "divider2";
        divider2.Size = new System.Drawing.Size(5, 34);
        divider2.TabIndex = 6;
        divider2.Text = "";
        divider2.TextPadding = 0F;
        divider2.Vertical = true;
        // 
        // btnSave
        // 
        btnSave.AutoSizeMode = AntdUI.TAutoSize.Width;
        btnSave.Dock = System.Windows.Forms.DockStyle.Right;
        btnSave.Ghost = true;
        btnSave.IconRatio = 1F;
        btnSave.IconSvg = "ExportOutlined";
        btnSave.Location = new System.Drawing.Point(795, 0);
        btnSave.Name = "btnSave";
        btnSave.Size = new System.Drawing.Size(68, 34);
        btnSave.TabIndex = 1;
        btnSave.Text = "导出";
        btnSave.Click += btnSaveAs_Click;
        // 
        // txtId
        // 
        txtId.DataPropertyName = "WorkFileId";
        txtId.HeaderText = "-";
        txtId.Name = "txtId";
        txtId.ReadOnly = true;
        txtId.Resizable = System.Windows.Forms.DataGridViewTriState.True;
        txtId.Visible = false;
        txtId.Width = 30;
        // 
        // txtProjectName
        // 
        txtProjectName.DataPropertyName = "ProjectName";
        txtProjectName.HeaderText = "项目名称";
        txtProjectName.Name = "txtProjectName";
        txtProjectName.ReadOnly = true;
        txtProjectName.Width = 200;
        // 
        // FileType
        // 
        FileType.DataPropertyName = "Ext";
        FileType.HeaderText = "类型";
        FileType.Name = "FileType";
        FileType.ReadOnly = true;
        FileType.Resizable = System.Windows.Forms.DataGridViewTriState.True;
        FileType.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
        FileType.Width = 48;
        // 
        // txtFilename
        // 
        txtFilename.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
        txtFilename.DataPropertyName = "Title";
        txtFilename.HeaderText = "文件标题";
        txtFilename.Name = "txtFilename";
        txtFilename.ReadOnly = true;
        // 
        // txtFilePath
        // 
        txtFilePath.DataPropertyName = "LocalFileName";
        txtFilePath.HeaderText = "文件路径";
        txtFilePath.Name = "txtFilePath";
        txtFilePath.ReadOnly = true;
        txtFilePath.Visible = false;
        // 
        // txtDate
        // 
        txtDate.DataPropertyName = "Time";
        txtDate.HeaderText = "上次时间";
        txtDate.Name = "txtDate";
        txtDate.ReadOnly = true;
        txtDate.Width = 180;
        // 
        // txtProjectId
        // 
        txtProjectId.DataPropertyName = "ProjectId";
        txtProjectId.HeaderText = "项目Id";
        txtProjectId.Name = "txtProjectId";
        txtProjectId.ReadOnly = true;
        txtProjectId.Visible = false;
        // 
        // WorkRecentlyFileFrm
        // 
        AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
        AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        ClientSize = new System.Drawing.Size(1007, 547);
        Controls.Add(dgv);
        Controls.Add(pnlTitle);
        Margin = new System.Windows.Forms.Padding(4);
        MaximizeBox = false;
        MinimizeBox = false;
        Name = "WorkRecentlyFileFrm";
        ShowIcon = false;
        StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
        Text = "最近使用过的文件";
        Load += ToolFrm_Load;
        ((System.ComponentModel.ISupportInitialize)bds).EndInit();
        ((System.ComponentModel.ISupportInitialize)dgv).EndInit();
        pnlTitle.ResumeLayout(false);
        pnlTitle.PerformLayout();
        ResumeLayout(false);
    }
}
