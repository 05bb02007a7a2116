// Stand-in for the AntdUI package (not served): its window, header, input, button, checkbox,
// dropdown, progress and tab controls as thin WinForms controls. Only the members the office tools
// (004) and the desktop client (003) use; styling properties are kept so the designers compile and
// are drawn plainly or not at all. The client's further controls are in Client.cs.
using System.ComponentModel;
using System.Drawing.Drawing2D;

namespace AntdUI
{
    /// <summary>
    /// AntdUI's borderless window; here a plain Form with its own caption, in the font the designers
    /// were laid out with, so they are not scaled down where the system font is smaller.
    /// </summary>
    public class Window : Form
    {
        public Window() { Font = new Font("Microsoft YaHei UI", 9F); }

        /// <summary>Dark title bar in AntdUI; here only kept (the colours follow the system).</summary>
        public bool Dark { get; set; }
    }

    /// <summary>AntdUI's base form with its own borderless frame; here a plain Form.</summary>
    public class BaseForm : Form { }

    /// <summary>A header strip showing its Text at the left; child controls dock inside it.</summary>
    public class PageHeader : System.Windows.Forms.Panel
    {
        public PageHeader() { DoubleBuffered = true; ResizeRedraw = true; }

        /// <summary>AntdUI draws the window's buttons here; the Form keeps its own, so both are only kept.</summary>
        public bool ShowButton { get; set; }
        public bool MaximizeBox { get; set; } = true;
        public bool MinimizeBox { get; set; } = true;
        public bool ShowIcon { get; set; }
        public string? IconSvg { get; set; }
        /// <summary>Written after Text in a smaller gap.</summary>
        public string? SubText { get => _subText; set { _subText = value; Invalidate(); } }
        private string? _subText;
        /// <summary>Drawn at the left before the text when ShowIcon is on.</summary>
        public Image? Icon { get => _icon; set { _icon = value; Invalidate(); } }
        private Image? _icon;
        /// <summary>A line under the header.</summary>
        public bool DividerShow { get; set; }
        public string? BackIcon { get; set; }

        [Browsable(true)]
        public override string Text { get => base.Text; set { base.Text = value; Invalidate(); } }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var x = 8;
            if (ShowIcon && _icon != null)
            {
                var side = Math.Min(Height - 8, 24);
                e.Graphics.DrawImage(_icon, new Rectangle(x, (Height - side) / 2, side, side));
                x += side + 6;
            }
            var text = string.IsNullOrEmpty(_subText) ? Text : Text + "  " + _subText;
            TextRenderer.DrawText(e.Graphics, text, Font, new Rectangle(x, 0, Width - x, Height), ForeColor,
                TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
            if (DividerShow) e.Graphics.DrawLine(SystemPens.ControlLight, 0, Height - 1, Width, Height - 1);
        }
    }

    /// <summary>Two panels with a movable bar between them.</summary>
    public class Splitter : SplitContainer { }

    /// <summary>A panel that draws its border in the given dash style, width and colour.</summary>
    public class Panel : System.Windows.Forms.Panel
    {
        public Panel() { DoubleBuffered = true; ResizeRedraw = true; }

        public int Radius { get; set; } = 6;
        public new DashStyle BorderStyle { get; set; } = DashStyle.Solid;
        public float BorderWidth { get; set; }
        public Color BorderColor { get; set; } = Color.FromArgb(217, 217, 217);
        /// <summary>Shadow size; drawn as a darker, wider border while non-zero.</summary>
        public int Shadow { get; set; }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var width = BorderWidth + (Shadow > 0 ? 2 : 0);
            if (width <= 0) return;
            using var pen = new Pen(Shadow > 0 ? Color.FromArgb(160, 160, 160) : BorderColor, width) { DashStyle = BorderStyle };
            e.Graphics.DrawRectangle(pen, width / 2, width / 2, Width - width, Height - width);
        }
    }

    /// <summary>A text box; the placeholder shows as its tooltip.</summary>
    public class Input : TextBox
    {
        private readonly ToolTip _tip = new ToolTip();
        private string _placeholder = "";

        public string PlaceholderText
        {
            get => _placeholder;
            set { _placeholder = value ?? ""; _tip.SetToolTip(this, _placeholder); }
        }
    }

    public delegate void DecimalEventHandler(object sender, DecimalEventArgs e);

    public class DecimalEventArgs : EventArgs
    {
        public DecimalEventArgs(decimal value) { Value = value; }
        public decimal Value { get; }
    }

    /// <summary>A number box; Text is the number shown. ValueChanged carries the new value.</summary>
    public class InputNumber : NumericUpDown
    {
        public InputNumber() { Maximum = int.MaxValue; }

        /// <summary>Shown as the box's tooltip around the number.</summary>
        public string? PrefixText { get; set; }
        public string? SuffixText { get; set; }

        public new event DecimalEventHandler? ValueChanged;

        protected override void OnValueChanged(EventArgs e)
        {
            base.OnValueChanged(e);
            ValueChanged?.Invoke(this, new DecimalEventArgs(Value));
        }
    }

    public delegate void BoolEventHandler(object sender, BoolEventArgs e);

    public class BoolEventArgs : EventArgs
    {
        public BoolEventArgs(bool value) { Value = value; }
        public bool Value { get; }
    }

    /// <summary>A check box whose CheckedChanged carries the new state.</summary>
    public class Checkbox : CheckBox
    {
        /// <summary>Auto sizes the box to its text.</summary>
        public new TAutoSize AutoSizeMode { get => _autoSize; set { _autoSize = value; AutoSize = value != TAutoSize.None; } }
        private TAutoSize _autoSize;

        public new event BoolEventHandler? CheckedChanged;

        protected override void OnCheckedChanged(EventArgs e)
        {
            base.OnCheckedChanged(e);
            CheckedChanged?.Invoke(this, new BoolEventArgs(Checked));
        }
    }

    public class Label : System.Windows.Forms.Label
    {
        /// <summary>Auto sizes the label to its text.</summary>
        public TAutoSize AutoSizeMode { get => _autoSize; set { _autoSize = value; AutoSize = value != TAutoSize.None; } }
        private TAutoSize _autoSize;
    }

    public enum TAutoSize { None, Auto, Width, Height }
    public enum TJoinMode { None, Left, Right, LR, Top, Bottom, TB }
    public enum TButtonDisplayStyle { Default, Icon, Text, Image }
    public enum TType { None, Success, Info, Warn, Error }
    public enum TTypeMini { Default, Primary, Success, Error, Warn, Info }
    public enum TAlign { None, TL, Top, TR, Right, RT, RB, BR, Bottom, BL, Left, LT, LB }
    public enum TAlignMini { None, Top, Bottom, Left, Right }
    public enum TShape { Default, Circle, Round }

    /// <summary>A push button, drawn flat. Icons are named, not drawn: an icon-only button shows its Text.</summary>
    public class Button : System.Windows.Forms.Button
    {
        private TAutoSize _autoSize;

        public float IconRatio { get; set; } = 0.7F;
        public string? IconSvg { get; set; }
        public int Radius { get; set; } = 6;
        public TJoinMode JoinMode { get; set; }
        public TButtonDisplayStyle DisplayStyle { get; set; }
        public bool Ghost { get; set; }
        public TAlignMini IconPosition { get; set; }
        public string? ToggleIconSvg { get; set; }
        /// <summary>Text colour while Toggle is on.</summary>
        public Color? ToggleFore { get; set; }
        /// <summary>The pressed (selected) state: drawn with a highlighted face.</summary>
        public bool Toggle { get => _toggle; set { _toggle = value; Invalidate(); } }
        private bool _toggle;
        public TTypeMini Type { get; set; }
        public TShape Shape { get; set; }

        /// <summary>Width or Auto makes the button as wide as its text.</summary>
        public new TAutoSize AutoSizeMode
        {
            get => _autoSize;
            set { _autoSize = value; FitWidth(); }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            FitWidth();
        }

        /// <summary>
        /// A flat face with the text centred, drawn here because Mono draws no text on a button
        /// shorter than its font needs, as the headers' buttons are.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            var face = BackColor.A == 255 ? BackColor : SystemColors.Control;
            e.Graphics.Clear(Capture || _toggle ? ControlPaint.Dark(face, 0.05F) : face);
            ControlPaint.DrawBorder(e.Graphics, ClientRectangle, Focused ? SystemColors.Highlight : SystemColors.ControlDark, ButtonBorderStyle.Solid);
            var fore = _toggle && ToggleFore.HasValue ? ToggleFore.Value : ForeColor;
            TextRenderer.DrawText(e.Graphics, Text, Font, ClientRectangle, Enabled ? fore : SystemColors.GrayText,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.NoClipping | TextFormatFlags.SingleLine);
        }

        private void FitWidth()
        {
            if (_autoSize == TAutoSize.Width || _autoSize == TAutoSize.Auto) Width = TextRenderer.MeasureText(Text, Font).Width + 20;
        }
    }

    public delegate void ObjectNEventHandler(object sender, ObjectNEventArgs e);

    public class ObjectNEventArgs : EventArgs
    {
        public ObjectNEventArgs(object value) { Value = value; }
        public object Value { get; }
    }

    /// <summary>A list entry shown by Text; a click reports its Tag.</summary>
    public class SelectItem
    {
        public SelectItem(string text, object tag) { Text = text; Tag = tag; }
        public string Text { get; set; }
        public object Tag { get; set; }
        public string? IconSvg { get; set; }
        public float IconRatio { get; set; } = 0.7F;
        /// <summary>A disabled item is listed greyed and cannot be chosen.</summary>
        public bool Enable { get; set; } = true;
        public override string ToString() => Text;
    }

    public class BaseCollection : List<object> { }

    /// <summary>A button that opens a menu of its Items; choosing one raises ItemClick with its value.</summary>
    public class Dropdown : Button
    {
        private readonly ContextMenuStrip _menu = new ContextMenuStrip();

        public BaseCollection Items { get; } = new BaseCollection();
        public event ObjectNEventHandler? ItemClick;
        /// <summary>Most entries shown at once (AntdUI scrolls the rest); all are listed here.</summary>
        public int MaxCount { get; set; } = 4;
        /// <summary>The value last chosen (or set).</summary>
        public object? SelectedValue { get; set; }
        public TAlign BadgeAlign { get; set; }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            _menu.Items.Clear();
            foreach (var item in Items)
            {
                var value = item is SelectItem select ? select.Tag : item;
                var entry = _menu.Items.Add(item.ToString(), null, (s, a) => { SelectedValue = value; ItemClick?.Invoke(this, new ObjectNEventArgs(value)); });
                if (item is SelectItem { Enable: false }) entry.Enabled = false;
            }
            if (_menu.Items.Count > 0) _menu.Show(this, new Point(0, Height));
        }
    }

    /// <summary>A bar filled to Value (0 to 1, as in AntdUI) with the percentage written on it.</summary>
    public class Progress : Control
    {
        private float _value;

        public Progress() { DoubleBuffered = true; ResizeRedraw = true; }

        public float Value
        {
            get => _value;
            set { _value = Math.Max(0F, Math.Min(1F, value)); Invalidate(); }
        }

        /// <summary>A note drawn instead of the percentage while not empty.</summary>
        public string? Badge { get => _badge; set { _badge = value; Invalidate(); } }
        private string? _badge;

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var bar = new Rectangle(0, Height / 2 - 4, Width - 44, 8);
            e.Graphics.FillRectangle(Brushes.Gainsboro, bar);
            e.Graphics.FillRectangle(Brushes.DodgerBlue, bar.X, bar.Y, bar.Width * _value, bar.Height);
            TextRenderer.DrawText(e.Graphics, string.IsNullOrEmpty(_badge) ? $"{_value:P0}" : _badge, Font, new Rectangle(Width - 42, 0, 42, Height), ForeColor,
                TextFormatFlags.Right | TextFormatFlags.VerticalCenter);
        }
    }

    public interface IStyle { }

    /// <summary>Tab pages with their headers; Pages adds a page once, however it is added.</summary>
    public class Tabs : TabControl
    {
        public Tabs() { Pages = new TabCollection(this); }

        public TabCollection Pages { get; }
        public IStyle? Style { get; set; }

        /// <summary>AntdUI's underlined header style; the headers here are the TabControl's own.</summary>
        public class StyleLine : IStyle { }

        public class TabCollection
        {
            private readonly Tabs _owner;
            internal TabCollection(Tabs owner) { _owner = owner; }
            public void Add(TabPage page) { if (!_owner.TabPages.Contains(page)) _owner.TabPages.Add(page); }
        }
    }

    public class TabPage : System.Windows.Forms.TabPage
    {
        public bool Showed { get; set; }
    }
}

namespace AntdUI.In
{
    public class FlowLayoutPanel : System.Windows.Forms.FlowLayoutPanel { }
}
