// Stand-in for the AntdUI controls the desktop client (003) uses beyond the office tools: the side
// menu, divider, alert, table, pagination, segmented switch, colour picker, tooltips, the folder
// dialog, the message/modal/preview helpers and the theme settings. Each is a thin WinForms control
// with the members the client calls; styling properties are kept and drawn plainly or not at all.
using System.Drawing.Text;

namespace AntdUI
{
    public delegate void MenuItemEventHandler(object sender, MenuItemEventArgs e);

    public class MenuItemEventArgs : EventArgs
    {
        public MenuItemEventArgs(MenuItem item) { Item = item; }
        public MenuItem Item { get; }
    }

    /// <summary>An entry of a Menu: shown by its Text (and Icon), reported with its ID and Tag.</summary>
    public class MenuItem
    {
        public MenuItem() { }
        public MenuItem(string text) { Text = text; }
        public string Text { get; set; } = "";
        public string ID { get; set; } = "";
        public string Name { get; set; } = "";
        public Image? Icon { get; set; }
        public string? IconSvg { get; set; }
        public object? Tag { get; set; }
        public override string ToString() => Text;
    }

    /// <summary>
    /// A vertical menu: one row per item (its text, or its first letter while Collapsed); a click
    /// selects the item and raises ItemClick.
    /// </summary>
    public class Menu : Control
    {
        private readonly MenuItemCollection _items;
        private int _selected = -1;

        public Menu()
        {
            _items = new MenuItemCollection(this);
            DoubleBuffered = true;
            ResizeRedraw = true;
        }

        public MenuItemCollection Items => _items;
        public event MenuItemEventHandler? ItemClick;
        public bool Collapsed { get; set; }
        public bool AutoCollapse { get; set; }

        private int RowHeight => Math.Max(32, Font.Height + 16);

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            var index = e.Y / RowHeight;
            if (index < 0 || index >= _items.Count) return;
            _selected = index;
            Invalidate();
            ItemClick?.Invoke(this, new MenuItemEventArgs(_items[index]));
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            for (var i = 0; i < _items.Count; i++)
            {
                var row = new Rectangle(0, i * RowHeight, Width, RowHeight);
                if (i == _selected) e.Graphics.FillRectangle(SystemBrushes.ControlLight, row);
                var item = _items[i];
                var text = Collapsed && item.Text.Length > 0 ? item.Text.Substring(0, 1) : item.Text;
                var x = 4;
                if (item.Icon != null && !Collapsed)
                {
                    e.Graphics.DrawImage(item.Icon, new Rectangle(x, row.Y + (RowHeight - 16) / 2, 16, 16));
                    x += 20;
                }
                TextRenderer.DrawText(e.Graphics, text, Font, new Rectangle(x, row.Y, Width - x, RowHeight), ForeColor,
                    (Collapsed ? TextFormatFlags.HorizontalCenter : TextFormatFlags.Left) | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
            }
        }

        public class MenuItemCollection : List<MenuItem>
        {
            private readonly Menu _owner;
            internal MenuItemCollection(Menu owner) { _owner = owner; }
            public new void Add(MenuItem item) { base.Add(item); _owner.Invalidate(); }
        }
    }

    /// <summary>A dividing line, across or (Vertical) down the middle of the control.</summary>
    public class Divider : Control
    {
        public Divider() { DoubleBuffered = true; ResizeRedraw = true; }

        public bool Vertical { get; set; }
        public float TextPadding { get; set; }
        public Color? ColorSplit { get; set; }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            using var pen = new Pen(ColorSplit ?? SystemColors.ControlLight);
            if (Vertical) e.Graphics.DrawLine(pen, Width / 2, 0, Width / 2, Height);
            else e.Graphics.DrawLine(pen, 0, Height / 2, Width, Height / 2);
        }
    }

    /// <summary>A message strip showing its Text; Loop (a scrolling text in AntdUI) is only kept.</summary>
    public class Alert : System.Windows.Forms.Label
    {
        public Alert() { TextAlign = ContentAlignment.MiddleLeft; }
        public bool Loop { get; set; }
        public bool LoopInfinite { get; set; }
        public TType Icon { get; set; }
    }

    /// <summary>A table column: the data key it shows and its title.</summary>
    public class Column
    {
        public Column(string key, string title) { Key = key; Title = title; }
        public string Key { get; }
        public string Title { get; set; }
        public bool LineBreak { get; private set; }
        public string? LocalizationTitleID { get; private set; }
        public Column SetLineBreak(bool value = true) { LineBreak = value; return this; }
        public Column SetLocalizationTitleID(string id) { LocalizationTitleID = id; return this; }
    }

    public class ColumnCollection : List<Column> { }

    /// <summary>A grid whose columns are the Columns' titles; rows are bound by DataSource.</summary>
    public class Table : DataGridView
    {
        private ColumnCollection _columns = new ColumnCollection();

        public Table()
        {
            AutoGenerateColumns = false;
            AllowUserToAddRows = false;
            ReadOnly = true;
            RowHeadersVisible = false;
        }

        public new ColumnCollection Columns
        {
            get => _columns;
            set
            {
                _columns = value ?? new ColumnCollection();
                base.Columns.Clear();
                foreach (var c in _columns)
                {
                    var column = new DataGridViewTextBoxColumn { Name = c.Key, DataPropertyName = c.Key, HeaderText = c.Title, AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill };
                    if (c.LineBreak) column.DefaultCellStyle.WrapMode = DataGridViewTriState.True;
                    base.Columns.Add(column);
                }
            }
        }

        public int Gap { get; set; }
    }

    public delegate void PageValueEventHandler(object sender, PagePageEventArgs e);

    public class PagePageEventArgs : EventArgs
    {
        public PagePageEventArgs(int current, int total, int pageSize, int pageTotal)
        {
            Current = current; Total = total; PageSize = pageSize; PageTotal = pageTotal;
        }
        /// <summary>The page chosen, from 1.</summary>
        public int Current { get; }
        public int Total { get; }
        public int PageSize { get; }
        public int PageTotal { get; }
    }

    /// <summary>Previous/next buttons around "current / pages"; a change raises ValueChanged.</summary>
    public class Pagination : Control
    {
        private readonly System.Windows.Forms.Button _prev = new System.Windows.Forms.Button { Text = "<", Dock = DockStyle.Left, Width = 32 };
        private readonly System.Windows.Forms.Button _next = new System.Windows.Forms.Button { Text = ">", Dock = DockStyle.Right, Width = 32 };
        private readonly System.Windows.Forms.Label _label = new System.Windows.Forms.Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter };
        private int _current = 1;
        private int _total;
        private int _pageSize = 10;

        public Pagination()
        {
            Controls.Add(_label);
            Controls.Add(_prev);
            Controls.Add(_next);
            _prev.Click += (s, e) => Current = _current - 1;
            _next.Click += (s, e) => Current = _current + 1;
            Show();
        }

        public event PageValueEventHandler? ValueChanged;

        public int Total { get => _total; set { _total = Math.Max(0, value); Show(); } }
        public int PageSize { get => _pageSize; set { _pageSize = Math.Max(1, value); Show(); } }
        public int MaxPageTotal { get; set; }

        public int PageTotal => Math.Max(1, (_total + _pageSize - 1) / _pageSize);

        public int Current
        {
            get => _current;
            set
            {
                var page = Math.Max(1, Math.Min(PageTotal, value));
                if (page == _current) return;
                _current = page;
                Show();
                ValueChanged?.Invoke(this, new PagePageEventArgs(_current, _total, _pageSize, PageTotal));
            }
        }

        private new void Show()
        {
            if (_current > PageTotal) _current = PageTotal;
            _label.Text = $"{_current} / {PageTotal}";
        }
    }

    public delegate void SegmentedItemEventHandler(object sender, SegmentedItemEventArgs e);

    public class SegmentedItemEventArgs : EventArgs
    {
        public SegmentedItemEventArgs(SegmentedItem item, int index) { Item = item; Index = index; }
        public SegmentedItem Item { get; }
        public int Index { get; }
    }

    public class SegmentedItem
    {
        public string ID { get; set; } = "";
        public string Text { get; set; } = "";
        public object? Tag { get; set; }
        public override string ToString() => Text;
    }

    /// <summary>A row of equal segments, one selected; a click selects and raises ItemClick.</summary>
    public class Segmented : Control
    {
        private readonly SegmentedCollection _items;
        private int _selectIndex;

        public Segmented()
        {
            _items = new SegmentedCollection(this);
            DoubleBuffered = true;
            ResizeRedraw = true;
        }

        public SegmentedCollection Items => _items;
        /// <summary>
        /// Full is only kept. Segment always splits the whole width equally, which AntdUI does only
        /// while Full is on.
        /// </summary>
        public bool Full { get; set; }
        public event SegmentedItemEventHandler? ItemClick;

        public int SelectIndex
        {
            get => _selectIndex;
            set { _selectIndex = value; Invalidate(); }
        }

        private Rectangle Segment(int index)
        {
            var width = _items.Count == 0 ? Width : Width / _items.Count;
            return new Rectangle(index * width, 0, width, Height);
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            for (var i = 0; i < _items.Count; i++)
            {
                if (!Segment(i).Contains(e.Location)) continue;
                SelectIndex = i;
                ItemClick?.Invoke(this, new SegmentedItemEventArgs(_items[i], i));
                return;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            for (var i = 0; i < _items.Count; i++)
            {
                var r = Segment(i);
                if (i == _selectIndex) e.Graphics.FillRectangle(SystemBrushes.ControlLight, r);
                e.Graphics.DrawRectangle(SystemPens.ControlDark, r.X, r.Y, r.Width - 1, r.Height - 1);
                TextRenderer.DrawText(e.Graphics, _items[i].Text, Font, r, ForeColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            }
        }

        public class SegmentedCollection : List<SegmentedItem>
        {
            private readonly Segmented _owner;
            internal SegmentedCollection(Segmented owner) { _owner = owner; }
            public new void Add(SegmentedItem item) { base.Add(item); _owner.Invalidate(); }
        }
    }

    public delegate void ColorEventHandler(object sender, ColorEventArgs e);

    public class ColorEventArgs : EventArgs
    {
        public ColorEventArgs(Color value) { Value = value; }
        public Color Value { get; }
    }

    public delegate void IntEventHandler(object sender, IntEventArgs e);

    public class IntEventArgs : EventArgs
    {
        public IntEventArgs(int value) { Value = value; }
        public int Value { get; }
    }

    /// <summary>A swatch of Value; a click opens the system colour dialog and raises ValueChanged.</summary>
    public class ColorPicker : Control
    {
        private Color _value = Color.Black;

        public ColorPicker() { DoubleBuffered = true; ResizeRedraw = true; }

        public event ColorEventHandler? ValueChanged;
        /// <summary>
        /// ShowReset, ShowClose and AllowClear are only kept. The system colour dialog has no reset
        /// or clear, so Value cannot be cleared here, while AntdUI's own picker popup offers those
        /// buttons.
        /// </summary>
        public bool ShowReset { get; set; }
        public bool ShowClose { get; set; }
        public int Radius { get; set; } = 6;
        public TJoinMode JoinMode { get; set; }
        public TAutoSize AutoSizeMode { get; set; }
        public bool AllowClear { get; set; }

        public Color Value
        {
            get => _value;
            set
            {
                if (_value == value) return;
                _value = value;
                Invalidate();
                ValueChanged?.Invoke(this, new ColorEventArgs(value));
            }
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            using var dialog = new ColorDialog { Color = _value };
            if (dialog.ShowDialog(FindForm()) == DialogResult.OK) Value = dialog.Color;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var side = Math.Min(Width, Height) - 8;
            var r = new Rectangle((Width - side) / 2, (Height - side) / 2, side, side);
            using var brush = new SolidBrush(_value);
            e.Graphics.FillRectangle(brush, r);
            e.Graphics.DrawRectangle(SystemPens.ControlDark, r);
        }
    }

    /// <summary>Tooltips for controls, through a WinForms ToolTip.</summary>
    public class TooltipComponent : System.ComponentModel.Component
    {
        private readonly ToolTip _tip = new ToolTip();

        public TooltipComponent() { }
        public TooltipComponent(System.ComponentModel.IContainer container) { container.Add(this); }

        public void SetTip(Control control, string text) => _tip.SetToolTip(control, text);

        protected override void Dispose(bool disposing)
        {
            if (disposing) _tip.Dispose();
            base.Dispose(disposing);
        }
    }

    /// <summary>Picks a folder; DirectoryPath is the one chosen.</summary>
    public class FolderBrowserDialog : IDisposable
    {
        public string DirectoryPath { get; set; } = "";
        public string Description { get; set; } = "";

        public DialogResult ShowDialog() => ShowDialog(null);

        public DialogResult ShowDialog(IWin32Window? owner)
        {
            using var dialog = new System.Windows.Forms.FolderBrowserDialog { Description = Description, SelectedPath = DirectoryPath };
            var result = owner == null ? dialog.ShowDialog() : dialog.ShowDialog(owner);
            if (result == DialogResult.OK) DirectoryPath = dialog.SelectedPath;
            return result;
        }

        public void Dispose() { }
    }

    /// <summary>Short notices over a form: here a message box owned by the form.</summary>
    public static class Message
    {
        /// <summary>
        /// Font and autoClose are ignored: every call here shows a blocking message box that stays
        /// until the user closes it, while AntdUI's Message shows a notice over the form that
        /// closes itself after autoClose seconds. Success also gets only the plain information icon
        /// here.
        /// </summary>
        public static void success(Form form, string text, Font? font = null, int autoClose = 6) => Show(form, text, MessageBoxIcon.Information);
        public static void info(Form form, string text, Font? font = null, int autoClose = 6) => Show(form, text, MessageBoxIcon.Information);
        public static void warn(Form form, string text, Font? font = null, int autoClose = 6) => Show(form, text, MessageBoxIcon.Warning);
        public static void error(Form form, string text, Font? font = null, int autoClose = 6) => Show(form, text, MessageBoxIcon.Error);

        private static void Show(Form form, string text, MessageBoxIcon icon)
        {
            if (form != null && form.InvokeRequired)
            {
                form.BeginInvoke(new Action(() => Show(form, text, icon)));
                return;
            }
            if (form != null && !form.IsDisposed) MessageBox.Show(form, text, form.Text, MessageBoxButtons.OK, icon);
            else MessageBox.Show(text, "", MessageBoxButtons.OK, icon);
        }
    }

    /// <summary>A confirmation box: OK or Cancel.</summary>
    public static class Modal
    {
        public class Config
        {
            public Config(Form form, string title, string content) { Form = form; Title = title; Content = content; }
            public Config(Form form, string title, string content, TType icon) : this(form, title, content) { Icon = icon; }
            public Form Form { get; }
            public string Title { get; set; }
            public string Content { get; set; }
            public TType Icon { get; set; }
        }

        public static DialogResult open(Config config)
        {
            // Only Error and Warn get their own icon here, and Success, Info and None all fall to
            // the question icon of a system message box, while AntdUI opens its own drawn modal
            // window.
            var icon = config.Icon switch { TType.Error => MessageBoxIcon.Error, TType.Warn => MessageBoxIcon.Warning, _ => MessageBoxIcon.Question };
            var answer = config.Form != null && !config.Form.IsDisposed
                ? MessageBox.Show(config.Form, config.Content, config.Title, MessageBoxButtons.OKCancel, icon)
                : MessageBox.Show(config.Content, config.Title, MessageBoxButtons.OKCancel, icon);
            return answer == DialogResult.OK ? DialogResult.OK : DialogResult.Cancel;
        }
    }

    /// <summary>Shows an image in its own window, zoomed to fit.</summary>
    public static class Preview
    {
        public class Config
        {
            public Config(Form form, Image image) { Form = form; Images = new List<Image> { image }; }
            public Config(Form form, IList<Image> images) { Form = form; Images = images; }
            public Form Form { get; }
            public IList<Image> Images { get; }
        }

        public static void open(Config config)
        {
            // Only the first image is ever shown, and an empty list or a null first image opens
            // nothing, while AntdUI's preview lets the user step through every image in Images.
            if (config.Images.Count == 0 || config.Images[0] == null) return;
            var image = config.Images[0];
            var window = new Form { Text = "预览", StartPosition = FormStartPosition.CenterParent, ClientSize = new Size(Math.Min(1024, image.Width), Math.Min(768, image.Height)) };
            window.Controls.Add(new PictureBox { Dock = DockStyle.Fill, Image = image, SizeMode = PictureBoxSizeMode.Zoom });
            if (config.Form != null && !config.Form.IsDisposed) window.Show(config.Form);
            else window.Show();
        }
    }

    /// <summary>The light and dark colour pairs (background, text) set by Config.Theme().</summary>
    public class ThemeConfig
    {
        public string DarkBack { get; private set; } = "#000";
        public string DarkFore { get; private set; } = "#fff";
        public string LightBack { get; private set; } = "#fff";
        public string LightFore { get; private set; } = "#000";

        public ThemeConfig Dark(string back, string fore) { DarkBack = back; DarkFore = fore; return this; }
        public ThemeConfig Light(string back, string fore) { LightBack = back; LightFore = fore; return this; }
    }

    /// <summary>AntdUI's global settings: theme, text rendering and dark mode.</summary>
    public static class Config
    {
        private static readonly ThemeConfig _theme = new ThemeConfig();

        public static ThemeConfig Theme() => _theme;
        public static bool TextRenderingHighQuality { get; set; }
        public static TextRenderingHint TextRenderingHint { get; set; } = TextRenderingHint.SystemDefault;
        public static bool IsDark { get; set; }
    }
}
