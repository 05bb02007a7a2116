/*
 * Runs as a small always-on-top toolbar pinned to the top right of the screen; a capture button
 * hides it, takes the full screen or a region, and then shows it borderless and maximized over
 * that bitmap in audit mode. Mouse events go to the active tool, which previews on each repaint
 * and on mouse up returns a command that draws into the bitmap and goes on the undo stack. Finish
 * adds the bitmap to the image list and returns to toolbar mode; send hands the list to the drag
 * box dialog. The color, width and opacity setters rebuild the active tool, so a new setting
 * reaches only the next tool instance.
 */
using AntdUI;
using DrabeNex.DccApp.Components.RFAuditer;
using DrabeNex.DccCore.Utility;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing.Imaging;
using Button = AntdUI.Button;
using Font = System.Drawing.Font;
using Size = System.Drawing.Size;

namespace DrabeNex.DccApp.Views.EAudit;

/// <summary>
/// 批注工具窗体。负责截取屏幕或区域、在截图上绘制标注（矩形、椭圆、直线、箭头、铅笔、文本），
/// 支持撤销与重做，并将完成的标注图像提交审核。
/// </summary>
public class RFAuditerFrm : Window
{
    /// <summary>
    /// Built once in the constructor; it receives the file id and every batch of finished pictures.
    /// </summary>
    private readonly RFAuditDragBoxFrm _dragBoxFrm;
    private IAnnotationTool? _activeTool;
    private ToolType _currentToolType;
    /// <summary>
    /// Header height read in Load; used as the toolbar-mode window height and re-applied to the
    /// header in audit mode.
    /// </summary>
    private int _height;
    /// <summary>
    /// True from a left mouse down until mouse up; gates mouse-move handling and the paint preview.
    /// </summary>
    private bool _isDrawing;
    /// <summary>
    /// Cleared whenever a new mark starts or is pushed, and on each new capture, so redo only
    /// replays commands undone since the last new mark.
    /// </summary>
    private readonly Stack<ICommand> _redoStack = new();
    private readonly Stack<ICommand> _undoStack = new();
    private IContainer? components;
    private Color _currentColor = Color.Red;
    /// <summary>
    /// Set once from the first TryAddFile call while it is still empty; nothing shown resets it.
    /// </summary>
    private string _fileId = "";
    /// <summary>
    /// Finished annotated captures waiting to be sent; replaced after a successful send and cleared
    /// when the form closes.
    /// </summary>
    private List<Bitmap> _images = new();
    private float _opacity = 1.0f;
    private Color _strokeColor = Color.Red;
    private float _strokeWidth = 3f;

    public RFAuditerFrm()
    {
        InitializeComponent();
        _dragBoxFrm = new RFAuditDragBoxFrm();
        ShowInTaskbar = false;
        TopMost = true;
        DoubleBuffered = true;
    }

    /// <summary>
    /// 标注的画布
    /// </summary>
    public Bitmap? AuditBitmap { get; set; }

    /// <summary>
    /// 是否可以重做
    /// </summary>
    /// <returns></returns>
    public bool CanRedo()
    {
        return _redoStack.Count > 0;
    }

    /// <summary>
    /// 是否可以撤销
    /// </summary>
    /// <returns></returns>
    public bool CanUndo()
    {
        return _undoStack.Count > 0;
    }

    /// <summary>
    /// 加载拖动界面的后续工作
    /// </summary>
    public void Init()
    {
        _dragBoxFrm!.Init();
    }

    /// <summary>
    /// 压入undo栈
    /// </summary>
    /// <param name="cmd"></param>
    public void PushUndo(ICommand cmd)
    {
        // Does not call Execute, so the caller must already have applied the command; clearing
        // redo drops the history branch the new command replaces.
        _undoStack.Push(cmd); 
        _redoStack.Clear();
    }

    /// <summary>
    /// 重做
    /// </summary>
    public void Redo()
    {
        // Re-executes the command on the bitmap, moves it back to the undo stack, and repaints so
        // the change shows.
        if (_redoStack.Count > 0)
        {
            var cmd = _redoStack.Pop();
            cmd.Execute();
            _undoStack.Push(cmd);
            Invalidate();
        }
    }

    /// <summary>
    /// 保存成PNG图像
    /// </summary>
    /// <param name="filePath"></param>
    public void SaveAsPng(string filePath)
    {
        // AuditBitmap is null outside audit mode, so there is nothing to save.
        if (AuditBitmap == null)
        {
            MessageBox.Show("还未开始标注，无法保存！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
            return;
        }

        try
        {
            AuditBitmap.Save(filePath, ImageFormat.Png);
            MessageBox.Show("已保存为 PNG 文件！", "成功", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        catch (Exception ex)
        {
            MessageBox.Show("保存失败：" + ex.Message, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }

    /// <summary>
    ///  设置当前工具
    /// </summary>
    /// <param name="type"></param>
    public void SetCurrentTool(ToolType type)
    {
        // The type is kept so the setters can rebuild the tool; each call makes a new instance
        // with the current color, width and opacity, and unknown values fall back to a rectangle
        // tool.
        _currentToolType = type;
        _activeTool = type switch
        {
            ToolType.Rectangle => new RectangleTool(_strokeColor, _strokeWidth, _opacity),
            ToolType.Ellipse => new EllipseTool(_strokeColor, _strokeWidth, _opacity),
            ToolType.Line => new LineTool(_strokeColor, _strokeWidth, _opacity),
            ToolType.Arrow => new ArrowTool(_strokeColor, _strokeWidth, _opacity),
            ToolType.Pencil => new PencilTool(_strokeColor, _strokeWidth, _opacity),
            ToolType.Text => new TextTool(this, _strokeColor, _strokeWidth, _opacity),
            _ => new RectangleTool(_strokeColor, _strokeWidth, _opacity)
        };
        SetToolFocus();
    }

    /// <summary>
    /// 设置画笔透明度
    /// </summary>
    /// <param name="opacity"></param>
    public void SetOpacity(float opacity)
    {
        // Clamped to 0.1–1.0, e.g. 1.5 becomes 1.0 and 0.05 becomes 0.1.
        _opacity = Math.Max(0.1f, Math.Min(1.0f, opacity));
        SetCurrentTool(_currentToolType);
    }

    /// <summary>
    /// 设置画笔颜色
    /// </summary>
    /// <param name="color"></param>
    public void SetStrokeColor(Color color)
    {
        _strokeColor = color;
        SetCurrentTool(_currentToolType);
    }

    /// <summary>
    /// 设置画笔粗细
    /// </summary>
    /// <param name="width"></param>
    public void SetStrokeWidth(float width)
    {
        // Widths below 1 become 1, e.g. 0 gives 1.
        _strokeWidth = Math.Max(1f, width);
        SetCurrentTool(_currentToolType);
    }

    /// <summary>
    /// 添加包含的文件
    /// </summary>
    /// <param name="fileId"></param>
    public void TryAddFile( string fileId)
    {
        // Once a non-empty id is held, a different non-empty id is rejected with a message, while
        // the same id or an empty one is ignored; while the held id is empty, any id, empty
        // included, is stored and passed to the drag box.
        if (!string.IsNullOrEmpty(_fileId))
        {
            if (!string.IsNullOrEmpty(fileId))
            {
                if (fileId != _fileId)
                {
                    MessageBox.Show("请您先完成正在进行的批注工作！" ,"温馨提醒");
                    return;
                }
            }
        }
        else
        {
            _fileId = fileId;
            _dragBoxFrm.TryAddFile( fileId);
        }
    }

    /// <summary>
    /// 撤销
    /// </summary>
    public void Undo()
    {
        if (_undoStack.Count > 0)
        {
            var cmd = _undoStack.Pop();
            cmd.Undo();
            _redoStack.Push(cmd);
            Invalidate();
        }
    }

    private void Auditer_Click(object sender, EventArgs e)
    {
        // Sending is refused while a capture is still open for marking, and when nothing has been
        // finished yet.
        if (AuditBitmap != null)
        {
            AntdUI.Message.error(this, "正在标注，请完成标注后再进行审核！", Font);
            return;
        }

        if (_images == null || _images.Count == 0)
        {
            AntdUI.Message.error(this, "请先完成标注后在进行审核！", Font);
            return;
        }
        _dragBoxFrm.AddPictures(_images);
        // Only an OK result starts a fresh list; any other result keeps the images so they can be
        // sent again.
        if (_dragBoxFrm.ShowDialog(this) == DialogResult.OK)
        {
            _images = new List<Bitmap>();
        }
    }


    /// <summary>
    ///     截图的统一接口
    /// </summary>
    private void CaptureScreen(bool isClip)
    {
        ActionHelper.Invoke(() =>
        {
            Cursor = Cursors.Cross;

            // Hiding the window and pumping messages first keeps the toolbar out of the captured
            // image.
            Visible = false;
            Application.DoEvents();

            var bitmap = isClip ? ScreenshotHelper.CaptureRegion() : ScreenshotHelper.CaptureScreen();

            // 重新显示窗口、切换模式
            Visible = true;
            BringToFront();

            // Audit mode takes the capture as the canvas and resets undo and redo.
            EnterAuditMode(bitmap);
        }, "");
    }

    /// <summary>
    ///     区域截图
    /// </summary>
    private void Clip_Click(object sender, EventArgs e)
    {
        CaptureScreen(true);

        // Tools are enabled after the capture call returns.
        EnabledToos();
    }

    /// <summary>
    ///     颜色切换
    /// </summary>
    private void ColorPicker_ValueChanged(object sender, ColorEventArgs e)
    {
        _currentColor = e.Value;

        SetStrokeColor(_currentColor);
    }

    /// <summary>
    ///     禁用一下工具
    /// </summary>
    private void DisabledTools()
    {
        SetToolEnabled(false);

        // Undo and redo are re-enabled by the 200 ms timer as soon as a stack has entries.
        btnUndo.Enabled = false;
        btnRedo.Enabled = false;
        btnFinish.Enabled = false;
    }

    /// <summary>
    ///     绘图的按钮集合，通过按钮的TAG确定绘图类型
    /// </summary>
    private void DrawButton_Click(object? sender, EventArgs e)
    {
        if (sender is not Button btn)
            return;

        var tag = btn.Tag?.ToString();
        if (string.IsNullOrWhiteSpace(tag))
            return;

        // The button's Tag text is parsed as a ToolType, e.g. "Ellipse" selects the ellipse tool;
        // buttons without a Tag return early.
        if (Enum.TryParse<ToolType>(tag, out var type)) SetCurrentTool(type);
    }

    /// <summary>
    ///     启用下面的工具
    /// </summary>
    private void EnabledToos()
    {
        SetToolEnabled(true);

        btnUndo.Enabled = true;
        btnRedo.Enabled = true;
        btnFinish.Enabled = true;
    }

    /// <summary>
    ///     进入绘图模式的条件
    /// </summary>
    private void EnterAuditMode(Bitmap bitmap)
    {
        if (!ReferenceEquals(AuditBitmap, bitmap))
            AuditBitmap?.Dispose();
        AuditBitmap = bitmap;
        // Clearing both stacks keeps undo and redo from reaching commands made on an earlier
        // capture.
        _undoStack.Clear();
        _redoStack.Clear();

        // Borderless and maximized, the client area covers the screen, so the bitmap drawn at the
        // client origin lines up with what was captured.
        FormBorderStyle = FormBorderStyle.None;
        WindowState = FormWindowState.Maximized;
        pageHeader1.Dock = DockStyle.Top;
        pageHeader1.Height = _height;

        // Gives the new capture a fresh instance of the current tool.
        SetCurrentTool(_currentToolType);
        Invalidate();
    }

    /// <summary>
    ///     退出绘图模式
    /// </summary>
    private void ExitAuditMode()
    {
        // Clearing the canvas makes Paint, MouseUp and SaveAsPng skip their work and lets
        // Auditer_Click send again.
        AuditBitmap = null;

        _isDrawing = false;

        WindowState = FormWindowState.Normal;

        // Returns to a 1200-pixel-wide strip as tall as the header, with the header filling it.
        Size = new Size(1200, _height);

        pageHeader1.Dock = DockStyle.Fill;

        SetPositionToTopRight();
    }

    /// <summary>
    ///     进入绘图模式时，结束的条件处理
    /// </summary>
    private void Finish_Click(object? sender, EventArgs? e)
    {
        ActionHelper.Invoke(() =>
        {
            if (AuditBitmap == null) return;
            // The bitmap itself is added to the list; ExitAuditMode then drops the canvas
            // reference, so later marks cannot reach it.
            _images.Add(AuditBitmap);
            Cursor = Cursors.Default;
            DisabledTools();

            ExitAuditMode();
        },"");
    }

    /// <summary>
    ///     透明度调整
    /// </summary>
    private void Opacity_ValueChanged(object sender, IntEventArgs e)
    {
        // The integer value is divided by 100, e.g. 50 gives opacity 0.5.
        SetOpacity(e.Value / 100f);
    }

    /// <summary>
    ///     重做操作
    /// </summary>
    private void Redo_Click(object sender, EventArgs e)
    {
        Redo();
        UpdateButtons();
    }

    /// <summary>
    /// 批注界面的关闭操作
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void RFAuditerFrm_FormClosing(object sender, FormClosingEventArgs e)
    {
        // Outside audit mode the form closes without asking and the collected images are
        // discarded.
        if (AuditBitmap == null)
        {
            _images?.Clear();
            return;
        }

        // Only Cancel keeps the form open; any other answer lets the close go on and clears the
        // collected images.
        var dialogResult = AntdUI.Modal.open(new AntdUI.Modal.Config(this, "提示", "您正在标注过程中是否取消标注操作？"));
        if (dialogResult == DialogResult.Cancel)
        {
            e.Cancel = true;
            return; // 取消关闭操作
        }

        _images?.Clear();
    }

    /// <summary>
    ///     通过快捷键完成标注
    /// </summary>
    private void RFAuditerFrm_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Escape)
        {
            // Escape finishes the current capture the same way the finish button does.
            Finish_Click(null, null);
        }
    }


    private void RFAuditerFrm_Load(object sender, EventArgs e)
    {
        SetPositionToTopRight();

        // Polls every 200 ms so the undo and redo buttons follow stack changes that do not call
        // UpdateButtons, such as MouseUp and PushUndo.
        components ??= new Container();
        var timer = new System.Windows.Forms.Timer(components) { Interval = 200 };
        timer.Tick += (_, _) => { UpdateButtons(); };
        timer.Start();

        UpdateButtons();

        // Must be read before ExitAuditMode, which sizes the window from it.
        _height = pageHeader1.Height;
        // 绘制窗体默认启动为正常大小
        ExitAuditMode();
    }

    /// <summary>
    ///     绘图界面的操作
    /// </summary>
    private void RFAuditerFrm_MouseDown(object sender, MouseEventArgs e)
    {
        if (e.Button != MouseButtons.Left)
            return;

        // Starting a new mark invalidates anything that could be redone.
        _redoStack.Clear();
        // The tool receives both the client point and the matching screen point.
        var screenPoint = PointToScreen(e.Location);
        _activeTool?.Start(e.Location, screenPoint);
        _isDrawing = true;
    }

    /// <summary>
    ///     绘图界面的操作
    /// </summary>
    private void RFAuditerFrm_MouseMove(object sender, MouseEventArgs e)
    {
        if (!_isDrawing || _activeTool == null)
            return;

        // Only the pencil records every move point; the other tools preview from the live cursor
        // position at paint time.
        if (_activeTool is PencilTool pt)
            pt.AddPoint(e.Location);

        Invalidate();
    }

    /// <summary>
    ///     完成当前绘图
    /// </summary>
    private void RFAuditerFrm_MouseUp(object? sender, MouseEventArgs e)
    {
        if (!_isDrawing || _activeTool == null)
            return;

        if (AuditBitmap == null) return;
        // Complete may return null, in which case nothing is drawn or recorded; redo was already
        // cleared in MouseDown.
        var command = _activeTool.Complete(AuditBitmap, e.Location);
        if (command != null)
        {
            command.Execute();
            _undoStack.Push(command);
        }

        _isDrawing = false;
        Invalidate();
    }

    /// <summary>
    ///     绘制标注画布
    /// </summary>
    private void RFAuditerFrm_Paint(object sender, PaintEventArgs e)
    {
        if (AuditBitmap == null)
            return;

        // 显示截图或者当前绘图结果
        e.Graphics.DrawImage(AuditBitmap, Point.Empty);

        // 显示预览图形
        if (_isDrawing && _activeTool != null)
        {
            // The preview uses the live cursor position rather than the last mouse event, so it
            // follows the pointer between events.
            var currentPos = PointToClient(Cursor.Position);
            _activeTool.Preview(e.Graphics, currentPos);
        }
    }

    /// <summary>
    ///     全屏幕的截图
    /// </summary>
    private void Screen_Click(object sender, EventArgs e)
    {
        CaptureScreen(false);

        EnabledToos();
    }


    private void SetPositionToTopRight()
    {
        // Uses the working area of the screen holding the form, so the toolbar sits below nothing
        // and left of the right edge.
        var screen = Screen.FromControl(this);
        Location = new Point(
            screen.WorkingArea.Right - Width,
            screen.WorkingArea.Top);
    }

    /// <summary>
    ///     画布上方的工具条的可用性统地实现
    /// </summary>
    private void SetToolEnabled(bool enabled)
    {
        foreach (Control control in pageHeader1.Controls)
        {
            // Only buttons with a Tag, the six drawing tools, are switched; the capture, color and
            // width controls stay as they are.
            if (control is Button btn &&
                !string.IsNullOrWhiteSpace(btn.Tag?.ToString()))
                btn.Enabled = enabled;
        }
    }

    /// <summary>
    ///     调整工具条的焦点集合
    /// </summary>
    private void SetToolFocus()
    {
        foreach (Control control in pageHeader1.Controls)
        {
            if (control is Button btn)
            {
                var tag = btn.Tag?.ToString();
                // Highlights the button whose Tag matches the current tool name, ignoring case,
                // and unhighlights the rest.
                if (!string.IsNullOrWhiteSpace(tag))
                    btn.Toggle = tag.Equals(_currentToolType.ToString(), StringComparison.OrdinalIgnoreCase);
            }
        }
    }

    /// <summary>
    ///     撤销操作  
    /// </summary>
    private void Undo_Click(object sender, EventArgs e)
    {
        Undo();
        UpdateButtons();
    }


    /// <summary>
    ///     重置撤销、重做的可用性
    /// </summary>
    private void UpdateButtons()
    {
        // Buttons follow the stacks directly, e.g. an empty redo stack disables redo.
        btnUndo.Enabled = CanUndo();
        btnRedo.Enabled = CanRedo();
    }

    /// <summary>
    ///     笔触粗细调整
    /// </summary>
    private void Width_ValueChanged(object sender, DecimalEventArgs e)
    {
        // The decimal is truncated, e.g. 2.7 gives width 2; the input limits values to 1–30.
        SetStrokeWidth((int)e.Value);
    }


    private AntdUI.Button btnRedo;
    private AntdUI.Button btnUndo;
    private ColorPicker colorPicker1;
    private PageHeader pageHeader1;
    private Button btnFinish;
    private InputNumber txtWidth;
    private Button btnClip;
    private Button btnScreen;
    private TooltipComponent tooltipComponent1;
    private Button btnAuditer;
    private Button btnRectangle;
    private Button btnEllipse;
    private Button btnLine;
    private Button btnArrow;
    private Button btnPencil;
    private Button btnText;

    [DebuggerStepThrough]
    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
            components.Dispose();
        base.Dispose(disposing);
    }

    /// <summary>
    /// Drawing-tool buttons carry a Tag naming a ToolType, which DrawButton_Click, SetToolEnabled
    /// and SetToolFocus rely on; undo, redo and finish start disabled.
    /// </summary>
    private void InitializeComponent()
    {
        btnRedo = new Button();
        btnUndo = new Button();
        colorPicker1 = new ColorPicker();
        pageHeader1 = new PageHeader();
        btnRectangle = new Button();
        btnEllipse = new Button();
        btnLine = new Button();
        btnArrow = new Button();
        btnPencil = new Button();
        btnText = new Button();
        txtWidth = new InputNumber();
        btnFinish = new Button();
        btnClip = new Button();
        btnScreen = new Button();
        btnAuditer = new Button();
        tooltipComponent1 = new TooltipComponent();
        pageHeader1.SuspendLayout();
        SuspendLayout();
        // 
        // btnRedo
        // 
        btnRedo.AutoSizeMode = TAutoSize.Width;
        btnRedo.Dock = DockStyle.Right;
        btnRedo.Enabled = false;
        btnRedo.IconPosition = TAlignMini.Right;
        btnRedo.IconRatio = 1F;
        btnRedo.IconSvg = "RedoOutlined";
        btnRedo.JoinMode = TJoinMode.Left;
        btnRedo.Location = new Point(777, 0);
        btnRedo.Margin = new Padding(2);
        btnRedo.Name = "btnRedo";
        btnRedo.Size = new Size(44, 48);
        btnRedo.TabIndex = 3;
        btnRedo.Text = "重做";
        btnRedo.TextAlign = ContentAlignment.BottomRight;
        btnRedo.Click += Redo_Click;
        // 
        // btnUndo
        // 
        btnUndo.AutoSizeMode = TAutoSize.Width;
        btnUndo.Dock = DockStyle.Right;
        btnUndo.Enabled = false;
        btnUndo.IconPosition = TAlignMini.Right;
        btnUndo.IconRatio = 1F;
        btnUndo.IconSvg = "UndoOutlined";
        btnUndo.JoinMode = TJoinMode.Left;
        btnUndo.Location = new Point(733, 0);
        btnUndo.Margin = new Padding(2);
        btnUndo.Name = "btnUndo";
        btnUndo.Size = new Size(44, 48);
        btnUndo.TabIndex = 2;
        btnUndo.Text = "撤销";
        btnUndo.TextAlign = ContentAlignment.BottomRight;
        btnUndo.Click += Undo_Click;
        // 
        // colorPicker1
        // 
        colorPicker1.AllowClear = true;
        colorPicker1.AutoSizeMode = TAutoSize.Width;
        colorPicker1.Dock = DockStyle.Right;
        colorPicker1.JoinMode = TJoinMode.Left;
        colorPicker1.Location = new Point(609, 0);
        colorPicker1.Margin = new Padding(2);
        colorPicker1.Name = "colorPicker1";
        colorPicker1.Radius = 8;
        colorPicker1.ShowClose = true;
        colorPicker1.ShowReset = true;
        colorPicker1.Size = new Size(36, 48);
        colorPicker1.TabIndex = 1;
        colorPicker1.Text = "颜色";
        colorPicker1.Value = Color.FromArgb(22, 119, 255);
        colorPicker1.ValueChanged += ColorPicker_ValueChanged;
        // 
        // pageHeader1
        // 
        pageHeader1.BackIcon = "DownOutlined";
        pageHeader1.Controls.Add(btnRectangle);
        pageHeader1.Controls.Add(btnEllipse);
        pageHeader1.Controls.Add(btnLine);
        pageHeader1.Controls.Add(btnArrow);
        pageHeader1.Controls.Add(btnPencil);
        pageHeader1.Controls.Add(btnText);
        pageHeader1.Controls.Add(colorPicker1);
        pageHeader1.Controls.Add(txtWidth);
        pageHeader1.Controls.Add(btnUndo);
        pageHeader1.Controls.Add(btnRedo);
        pageHeader1.Controls.Add(btnFinish);
        pageHeader1.Controls.Add(btnClip);
        pageHeader1.Controls.Add(btnScreen);
        pageHeader1.Controls.Add(btnAuditer);
        pageHeader1.Dock = DockStyle.Top;
        pageHeader1.Location = new Point(0, 0);
        pageHeader1.Margin = new Padding(2);
        pageHeader1.MaximizeBox = false;
        pageHeader1.MinimizeBox = false;
        pageHeader1.Name = "pageHeader1";
        pageHeader1.ShowButton = true;
        pageHeader1.Size = new Size(949, 48);
        pageHeader1.SubText = "";
        pageHeader1.TabIndex = 6;
        pageHeader1.Text = "标注";
        // 
        // btnRectangle
        // 
        btnRectangle.AutoSizeMode = TAutoSize.Width;
        btnRectangle.Dock = DockStyle.Right;
        btnRectangle.IconPosition = TAlignMini.Right;
        btnRectangle.IconRatio = 1F;
        btnRectangle.IconSvg = "BorderOutlined";
        btnRectangle.Location = new Point(345, 0);
        btnRectangle.Name = "btnRectangle";
        btnRectangle.Size = new Size(44, 48);
        btnRectangle.TabIndex = 16;
        btnRectangle.Tag = "Rectangle";
        btnRectangle.Text = "矩形";
        btnRectangle.Toggle = true;
        btnRectangle.ToggleFore = Color.DeepPink;
        btnRectangle.ToggleIconSvg = "BorderOutlined";
        btnRectangle.Click += DrawButton_Click;
        // 
        // btnEllipse
        // 
        btnEllipse.AutoSizeMode = TAutoSize.Width;
        btnEllipse.Dock = DockStyle.Right;
        btnEllipse.IconPosition = TAlignMini.Right;
        btnEllipse.IconRatio = 1F;
        btnEllipse.IconSvg = "Loading3QuartersOutlined";
        btnEllipse.Location = new Point(389, 0);
        btnEllipse.Name = "btnEllipse";
        btnEllipse.Size = new Size(44, 48);
        btnEllipse.TabIndex = 15;
        btnEllipse.Tag = "Ellipse";
        btnEllipse.Text = "椭圆";
        btnEllipse.ToggleFore = Color.DeepPink;
        btnEllipse.ToggleIconSvg = "Loading3QuartersOutlined";
        btnEllipse.Click += DrawButton_Click;
        // 
        // btnLine
        // 
        btnLine.AutoSizeMode = TAutoSize.Width;
        btnLine.Dock = DockStyle.Right;
        btnLine.IconPosition = TAlignMini.Right;
        btnLine.IconRatio = 1F;
        btnLine.IconSvg = "LineOutlined";
        btnLine.Location = new Point(433, 0);
        btnLine.Name = "btnLine";
        btnLine.Size = new Size(44, 48);
        btnLine.TabIndex = 14;
        btnLine.Tag = "Line";
        btnLine.Text = "直线";
        btnLine.ToggleFore = Color.DeepPink;
        btnLine.ToggleIconSvg = "LineOutlined";
        btnLine.Click += DrawButton_Click;
        // 
        // btnArrow
        // 
        btnArrow.AutoSizeMode = TAutoSize.Width;
        btnArrow.Dock = DockStyle.Right;
        btnArrow.IconPosition = TAlignMini.Right;
        btnArrow.IconRatio = 1F;
        btnArrow.IconSvg = "ArrowUpOutlined";
        btnArrow.Location = new Point(477, 0);
        btnArrow.Name = "btnArrow";
        btnArrow.Size = new Size(44, 48);
        btnArrow.TabIndex = 13;
        btnArrow.Tag = "Arrow";
        btnArrow.Text = "箭头";
        btnArrow.ToggleFore = Color.DeepPink;
        btnArrow.ToggleIconSvg = "ArrowUpOutlined";
        btnArrow.Click += DrawButton_Click;
        // 
        // btnPencil
        // 
        btnPencil.AutoSizeMode = TAutoSize.Width;
        btnPencil.Dock = DockStyle.Right;
        btnPencil.IconPosition = TAlignMini.Right;
        btnPencil.IconRatio = 1F;
        btnPencil.IconSvg = "SignatureOutlined";
        btnPencil.Location = new Point(521, 0);
        btnPencil.Name = "btnPencil";
        btnPencil.Size = new Size(44, 48);
        btnPencil.TabIndex = 12;
        btnPencil.Tag = "Pencil";
        btnPencil.Text = "铅笔";
        btnPencil.ToggleFore = Color.DeepPink;
        btnPencil.ToggleIconSvg = "SignatureOutlined";
        btnPencil.Click += DrawButton_Click;
        // 
        // btnText
        // 
        btnText.AutoSizeMode = TAutoSize.Width;
        btnText.Dock = DockStyle.Right;
        btnText.IconPosition = TAlignMini.Right;
        btnText.IconRatio = 1F;
        btnText.IconSvg = "FontSizeOutlined";
        btnText.Location = new Point(565, 0);
        btnText.Name = "btnText";
        btnText.Size = new Size(44, 48);
        btnText.TabIndex = 11;
        btnText.Tag = "Text";
        btnText.Text = "文本";
        btnText.ToggleFore = Color.DeepPink;
        btnText.ToggleIconSvg = "FontSizeOutlined";
        btnText.Click += DrawButton_Click;
        // 
        // txtWidth
        // 
        txtWidth.Dock = DockStyle.Right;
        txtWidth.Location = new Point(645, 0);
        txtWidth.Margin = new Padding(2);
        txtWidth.Maximum = 30M;
        txtWidth.Minimum = 1M;
        txtWidth.Name = "txtWidth";
        txtWidth.PrefixText = "大小";
        txtWidth.Size = new Size(88, 48);
        txtWidth.SuffixText = "";
        txtWidth.TabIndex = 7;
        txtWidth.Text = "1";
        txtWidth.Value = 1M;
        txtWidth.ValueChanged += Width_ValueChanged;
        // 
        // btnFinish
        // 
        btnFinish.AutoSizeMode = TAutoSize.Width;
        btnFinish.Dock = DockStyle.Right;
        btnFinish.Enabled = false;
        btnFinish.IconPosition = TAlignMini.Right;
        btnFinish.IconRatio = 1F;
        btnFinish.IconSvg = "CheckOutlined";
        btnFinish.Location = new Point(821, 0);
        btnFinish.Margin = new Padding(2);
        btnFinish.Name = "btnFinish";
        btnFinish.Size = new Size(44, 48);
        btnFinish.TabIndex = 4;
        btnFinish.Text = "完成";
        btnFinish.Type = TTypeMini.Success;
        btnFinish.Click += Finish_Click;
        // 
        // btnClip
        // 
        btnClip.AutoSizeMode = TAutoSize.Width;
        btnClip.Dock = DockStyle.Left;
        btnClip.IconPosition = TAlignMini.Right;
        btnClip.IconRatio = 1F;
        btnClip.IconSvg = "ScissorOutlined";
        btnClip.Location = new Point(83, 0);
        btnClip.Name = "btnClip";
        btnClip.Size = new Size(44, 48);
        btnClip.TabIndex = 9;
        btnClip.Text = "裁剪";
        tooltipComponent1.SetTip(btnClip, "截取划定区域的屏幕");
        btnClip.Click += Clip_Click;
        // 
        // btnScreen
        // 
        btnScreen.AutoSizeMode = TAutoSize.Width;
        btnScreen.Dock = DockStyle.Left;
        btnScreen.IconPosition = TAlignMini.Right;
        btnScreen.IconRatio = 1F;
        btnScreen.IconSvg = "ExpandOutlined";
        btnScreen.Location = new Point(39, 0);
        btnScreen.Name = "btnScreen";
        btnScreen.Size = new Size(44, 48);
        btnScreen.TabIndex = 8;
        btnScreen.Text = "截屏";
        tooltipComponent1.SetTip(btnScreen, "截取当前屏幕");
        btnScreen.Click += Screen_Click;
        // 
        // btnAuditer
        // 
        btnAuditer.AutoSizeMode = TAutoSize.Width;
        btnAuditer.Dock = DockStyle.Right;
        btnAuditer.IconPosition = TAlignMini.Right;
        btnAuditer.IconRatio = 1F;
        btnAuditer.IconSvg = "SafetyCertificateOutlined";
        btnAuditer.Location = new Point(865, 0);
        btnAuditer.Margin = new Padding(25, 3, 3, 3);
        btnAuditer.Name = "btnAuditer";
        btnAuditer.Size = new Size(44, 48);
        btnAuditer.TabIndex = 10;
        btnAuditer.Text = "发送";
        btnAuditer.Type = TTypeMini.Primary;
        btnAuditer.Click += Auditer_Click;
        // 
        // RFAuditerFrm
        // 
        AutoScaleDimensions = new SizeF(7F, 17F);
        AutoScaleMode = AutoScaleMode.Dpi;
        ClientSize = new Size(949, 499);
        Controls.Add(pageHeader1);
        Margin = new Padding(2);
        Name = "RFAuditerFrm";
        StartPosition = FormStartPosition.CenterScreen;
        Text = "批注工具";
        TopMost = true;
        FormClosing += RFAuditerFrm_FormClosing;
        Load += RFAuditerFrm_Load;
        Paint += RFAuditerFrm_Paint;
        KeyDown += RFAuditerFrm_KeyDown;
        MouseDown += RFAuditerFrm_MouseDown;
        MouseMove += RFAuditerFrm_MouseMove;
        MouseUp += RFAuditerFrm_MouseUp;
        pageHeader1.ResumeLayout(false);
        pageHeader1.PerformLayout();
        ResumeLayout(false);
    }
}
