// Stand-in for the DotNetBar control suite: the simple controls, on plain Windows Forms bases.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    /// <summary>A label whose text may hold markup; it is shown as plain text.</summary>
    public class LabelX : Label
    {
        public ElementStyle BackgroundStyle { get; } = new ElementStyle();
        public int PaddingLeft { get; set; }
        public int PaddingTop { get; set; }
        public eDotNetBarStyle Style { get; set; }
        public StringAlignment TextAlignment { get; set; } = StringAlignment.Near;
        public StringAlignment TextLineAlignment { get; set; } = StringAlignment.Center;

        protected override void OnPaint(PaintEventArgs e)
        {
            var r = new Rectangle(PaddingLeft, PaddingTop, Width - PaddingLeft, Height - PaddingTop);
            TextFormatFlags f = TextFormatFlags.WordBreak | TextFormatFlags.NoPrefix;
            f |= TextAlignment == StringAlignment.Center ? TextFormatFlags.HorizontalCenter
                : TextAlignment == StringAlignment.Far ? TextFormatFlags.Right : TextFormatFlags.Left;
            f |= TextLineAlignment == StringAlignment.Center ? TextFormatFlags.VerticalCenter
                : TextLineAlignment == StringAlignment.Far ? TextFormatFlags.Bottom : TextFormatFlags.Top;
            TextRenderer.DrawText(e.Graphics, MarkupText.Strip(Text), Font, r, Enabled ? ForeColor : SystemColors.GrayText, f);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            Invalidate();
        }
    }

    /// <summary>Mono leaves out a caption whose line is taller than the text box it allows (a 21-pixel button in a
    /// 9-point DejaVu font): Mono draws the face and border, the caption is drawn here, centred.</summary>
    public class ButtonX : Button
    {
        private bool _paintingFace;
        public eButtonColor ColorTable { get; set; }
        public eDotNetBarStyle Style { get; set; }

        public override string Text { get { return _paintingFace ? "" : base.Text; } set { base.Text = value; } }

        protected override void OnPaint(PaintEventArgs e)
        {
            _paintingFace = true;
            try { base.OnPaint(e); } finally { _paintingFace = false; }
            TextRenderer.DrawText(e.Graphics, Text, Font, ClientRectangle, Enabled ? ForeColor : SystemColors.GrayText,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.NoClipping);
        }
    }

    /// <summary>A panel drawn from its Style: background, border and centred text.</summary>
    public class PanelEx : Panel
    {
        public Color CanvasColor { get; set; }
        public eDotNetBarStyle ColorSchemeStyle { get; set; }
        public ItemStyle Style { get; } = new ItemStyle();
        /// <summary>
        /// StyleMouseDown and StyleMouseOver are kept but never read, so the panel always paints
        /// from Style. DotNetBar's PanelEx switches to them while the pointer is pressed on the
        /// panel or rests over it.
        /// </summary>
        public ItemStyle StyleMouseDown { get; } = new ItemStyle();
        public ItemStyle StyleMouseOver { get; } = new ItemStyle();

        public PanelEx()
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);
            Color back = Style.BackColor1.Color;
            if (!back.IsEmpty && back.A > 0)
                using (var b = new SolidBrush(back))
                    e.Graphics.FillRectangle(b, ClientRectangle);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (Style.Border != eBorderType.None)
            {
                Color c = Style.BorderColor.Color.IsEmpty ? SystemColors.ControlDark : Style.BorderColor.Color;
                using (var p = new Pen(c))
                    e.Graphics.DrawRectangle(p, 0, 0, Width - 1, Height - 1);
            }
            if (!string.IsNullOrEmpty(Text))
            {
                Color fore = Style.ForeColor.Color.IsEmpty ? ForeColor : Style.ForeColor.Color;
                TextFormatFlags f = TextFormatFlags.VerticalCenter | TextFormatFlags.NoPrefix | TextFormatFlags.EndEllipsis
                    | (Style.Alignment == StringAlignment.Center ? TextFormatFlags.HorizontalCenter
                    : Style.Alignment == StringAlignment.Far ? TextFormatFlags.Right : TextFormatFlags.Left);
                if (Style.WordWrap) f |= TextFormatFlags.WordBreak;
                var r = new Rectangle(4, 0, Width - 8, Height);
                TextRenderer.DrawText(e.Graphics, MarkupText.Strip(Text), Style.Font ?? Font, r, fore, f);
            }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            Invalidate();
        }
    }
}

namespace DevComponents.DotNetBar.Controls
{
    public class TextBoxX : TextBox
    {
        public ElementStyle Border { get; } = new ElementStyle();
        /// <summary>
        /// WatermarkText is stored but never drawn, so an empty box shows nothing. DotNetBar's
        /// TextBoxX shows the watermark while the box is empty and unfocused.
        /// </summary>
        public string WatermarkText { get; set; }
    }

    public class ComboBoxEx : ComboBox
    {
        public eDotNetBarStyle Style { get; set; }
        /// <summary>Kept but not applied: the stand-in draws its items as a plain combo box does.</summary>
        public new DrawMode DrawMode { get; set; }
    }

    /// <summary>A check box whose CheckValue is "Y" when checked and "N" when not.</summary>
    public class CheckBoxX : CheckBox
    {
        private string _text;

        public ElementStyle BackgroundStyle { get; } = new ElementStyle();
        public eDotNetBarStyle Style { get; set; }
        public Color TextColor { get { return ForeColor; } set { ForeColor = value; } }
        public event EventHandler CheckValueChanged;

        /// <summary>Shown as plain text, like LabelX: markup tags are stripped.</summary>
        public override string Text { get { return base.Text; } set { base.Text = MarkupText.Strip(value); } }

        public object CheckValue
        {
            get { return Checked ? "Y" : "N"; }
            set { Checked = value is bool ? (bool)value : "Y".Equals(value); }
        }

        public bool TextVisible
        {
            get { return _text == null; }
            set
            {
                if (value == TextVisible) return;
                if (value) { base.Text = _text; _text = null; }
                else { _text = base.Text ?? ""; base.Text = ""; }
            }
        }

        protected override void OnCheckedChanged(EventArgs e)
        {
            base.OnCheckedChanged(e);
            CheckValueChanged?.Invoke(this, e);
        }
    }

    public class CheckBoxXChangeEventArgs : EventArgs
    {
        public CheckBoxXChangeEventArgs(CheckBoxX oldChecked, CheckBoxX newChecked) { OldChecked = oldChecked; NewChecked = newChecked; }
        public CheckBoxX OldChecked { get; }
        public CheckBoxX NewChecked { get; }
    }

    /// <summary>A captioned group of controls.</summary>
    public class GroupPanel : GroupBox
    {
        public Color CanvasColor { get; set; }
        public eDotNetBarStyle ColorSchemeStyle { get; set; }
        public ElementStyle Style { get; } = new ElementStyle();
        public ElementStyle StyleMouseDown { get; } = new ElementStyle();
        /// <summary>
        /// None of the three ElementStyle objects is applied, so the group draws as a plain
        /// GroupBox. DotNetBar's GroupPanel paints its background, border and caption from Style.
        /// </summary>
        public ElementStyle StyleMouseOver { get; } = new ElementStyle();
    }

    /// <summary>A busy spinner: while running an arc turns; Value (0-100) fills the ring otherwise.</summary>
    public class CircularProgress : Control
    {
        private readonly Timer _timer = new Timer { Interval = 80 };
        private int _angle, _value;
        private bool _running, _textVisible;
        private string _text;

        public ElementStyle BackgroundStyle { get; } = new ElementStyle();
        public Color ProgressColor { get; set; } = Color.DodgerBlue;
        public string ProgressTextFormat { get; set; }
        public eDotNetBarStyle Style { get; set; }

        public CircularProgress()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
            _timer.Tick += (s, e) => { _angle = (_angle + 30) % 360; Invalidate(); };
            Reshow();
        }

        public bool IsRunning
        {
            get { return _running; }
            set { _running = value; _timer.Enabled = value; Reshow(); Invalidate(); }
        }

        public int Value { get { return _value; } set { _value = Math.Max(0, Math.Min(100, value)); Reshow(); Invalidate(); } }

        /// <summary>Idle with no value the control shows nothing, so it stays hidden and never covers what lies under it.</summary>
        private bool _shown = true;
        protected override void SetVisibleCore(bool value) { _shown = value; Reshow(); }
        private void Reshow() { base.SetVisibleCore(_shown && (_running || _value > 0)); }
        public string ProgressText { get { return _text; } set { _text = value; Invalidate(); } }
        public bool ProgressTextVisible { get { return _textVisible; } set { _textVisible = value; Invalidate(); } }

        protected override void OnPaint(PaintEventArgs e)
        {
            int d = Math.Min(Width, Height) - 8;
            if (d <= 0) return;
            var r = new Rectangle((Width - d) / 2, (Height - d) / 2, d, d);
            e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            using (var track = new Pen(Color.Gainsboro, 4))
            using (var pen = new Pen(ProgressColor, 4))
            {
                e.Graphics.DrawEllipse(track, r);
                if (_running) e.Graphics.DrawArc(pen, r, _angle, 90);
                if (_value > 0) e.Graphics.DrawArc(pen, r, -90, _value * 360 / 100f);
            }
            if (_textVisible && !string.IsNullOrEmpty(_text))
                TextRenderer.DrawText(e.Graphics, _text, Font, ClientRectangle, ForeColor,
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) _timer.Dispose();
            base.Dispose(disposing);
        }
    }
}

namespace DevComponents.DotNetBar.Metro
{
    public class MetroForm : Form
    {
        public string TitleText { get { return Text; } set { Text = value; } }
    }
}

namespace DevComponents.Editors
{
    /// <summary>A dotted IPv4 address entry; Value is null when empty.</summary>
    public class IpAddressInput : TextBox, System.ComponentModel.ISupportInitialize
    {
        public void BeginInit() { }
        public void EndInit() { }
        public bool AutoOverwrite { get; set; }
        public DevComponents.DotNetBar.ElementStyle BackgroundStyle { get; } = new DevComponents.DotNetBar.ElementStyle();
        public DevComponents.DotNetBar.eDotNetBarStyle Style { get; set; }

        public string Value
        {
            get { string s = Text.Trim(); return s.Length == 0 ? null : s; }
            set { Text = value ?? ""; }
        }

        /// <summary>
        /// Only single keystrokes are filtered: digits and dots pass, but nothing checks that the
        /// text forms four octets. DotNetBar's IpAddressInput edits the address in four separate
        /// parts.
        /// </summary>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar) && e.KeyChar != '.')
                e.Handled = true;
            base.OnKeyPress(e);
        }
    }
}

namespace DevComponents.Editors.DateTimeAdv
{
    public class DateTimeInput : DateTimePicker { }
}
