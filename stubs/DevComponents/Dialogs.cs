// Stand-in for the DotNetBar control suite: the task dialog, toast notifications and the super tooltip.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    public class TaskDialogInfo
    {
        public TaskDialogInfo(string title, eTaskDialogIcon icon, string header, string text, eTaskDialogButton buttons)
            : this(title, icon, header, text, buttons, eTaskDialogBackgroundColor.Default) { }

        public TaskDialogInfo(string title, eTaskDialogIcon icon, string header, string text, eTaskDialogButton buttons, eTaskDialogBackgroundColor color)
        {
            Title = title; Icon = icon; Header = header; Text = text; Buttons = buttons; BackgroundColor = color;
        }

        /// <summary>
        /// radioButtons, commandButtons and checkBox are discarded here and never shown.
        /// DotNetBar's TaskDialogInfo keeps them for the dialog to display.
        /// </summary>
        public TaskDialogInfo(string title, eTaskDialogIcon icon, string header, string text, eTaskDialogButton buttons, eTaskDialogBackgroundColor color,
            object radioButtons, object commandButtons, object checkBox, string footer)
            : this(title, icon, header, text, buttons, color) { Footer = footer; }

        /// <summary>
        /// footerImage is discarded as well, so the footer never shows an image.
        /// </summary>
        public TaskDialogInfo(string title, eTaskDialogIcon icon, string header, string text, eTaskDialogButton buttons, eTaskDialogBackgroundColor color,
            object radioButtons, object commandButtons, object checkBox, string footer, object footerImage, bool topMost)
            : this(title, icon, header, text, buttons, color, radioButtons, commandButtons, checkBox, footer) { TopMost = topMost; }

        public string Title { get; set; }
        public eTaskDialogIcon Icon { get; set; }
        public string Header { get; set; }
        public string Text { get; set; }
        public eTaskDialogButton Buttons { get; set; }
        public eTaskDialogBackgroundColor BackgroundColor { get; set; }
        public string Footer { get; set; }
        public bool TopMost { get; set; }
    }

    /// <summary>A modal message box built from a TaskDialogInfo; Show returns the button pressed.</summary>
    public static class TaskDialog
    {
        public static eTaskDialogResult Show(TaskDialogInfo info) { return Show(null, info); }

        public static eTaskDialogResult Show(IWin32Window owner, TaskDialogInfo info)
        {
            var result = eTaskDialogResult.None;
            using (var f = new Form { Text = info.Title, FormBorderStyle = FormBorderStyle.FixedDialog, MinimizeBox = false, MaximizeBox = false,
                ShowInTaskbar = owner == null, StartPosition = owner == null ? FormStartPosition.CenterScreen : FormStartPosition.CenterParent,
                AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink, TopMost = info.TopMost, Padding = new Padding(10) })
            {
                if (info.BackgroundColor == eTaskDialogBackgroundColor.Blue) f.BackColor = Color.AliceBlue;
                var body = new TableLayoutPanel { AutoSize = true, ColumnCount = 2, Dock = DockStyle.Fill };
                Icon icon = IconOf(info.Icon);
                if (icon != null) body.Controls.Add(new PictureBox { Image = icon.ToBitmap(), Size = new Size(36, 36) }, 0, 0);
                var text = new FlowLayoutPanel { AutoSize = true, FlowDirection = FlowDirection.TopDown, WrapContents = false };
                if (!string.IsNullOrEmpty(info.Header))
                    text.Controls.Add(new Label { Text = MarkupText.Strip(info.Header), AutoSize = true, MaximumSize = new Size(420, 0), Font = new Font(f.Font.FontFamily, 11f, FontStyle.Bold) });
                if (!string.IsNullOrEmpty(info.Text))
                    text.Controls.Add(new Label { Text = MarkupText.Strip(info.Text), AutoSize = true, MaximumSize = new Size(420, 0), Margin = new Padding(3, 8, 3, 8) });
                if (!string.IsNullOrEmpty(info.Footer))
                    text.Controls.Add(new Label { Text = MarkupText.Strip(info.Footer), AutoSize = true, MaximumSize = new Size(420, 0), ForeColor = SystemColors.GrayText });
                var buttons = new FlowLayoutPanel { AutoSize = true, FlowDirection = FlowDirection.RightToLeft, Anchor = AnchorStyles.Right };
                foreach (eTaskDialogButton b in new[] { eTaskDialogButton.Cancel, eTaskDialogButton.Retry, eTaskDialogButton.Ok })
                {
                    if ((info.Buttons & b) == 0) continue;
                    var r = b == eTaskDialogButton.Ok ? eTaskDialogResult.Ok : b == eTaskDialogButton.Retry ? eTaskDialogResult.Retry : eTaskDialogResult.Cancel;
                    var btn = new Button { Text = r.ToString() == "Ok" ? "OK" : r.ToString() };
                    btn.Click += (s, e) => { result = r; f.Close(); };
                    buttons.Controls.Add(btn);
                    if (r == eTaskDialogResult.Cancel) f.CancelButton = btn; else f.AcceptButton = btn;
                }
                body.Controls.Add(text, 1, 0);
                body.Controls.Add(buttons, 1, 1);
                f.Controls.Add(body);
                f.FormClosed += (s, e) => { if (result == eTaskDialogResult.None && (info.Buttons & eTaskDialogButton.Cancel) != 0) result = eTaskDialogResult.Cancel; };
                f.ShowDialog(owner);
            }
            return result;
        }

        private static Icon IconOf(eTaskDialogIcon i)
        {
            switch (i)
            {
                case eTaskDialogIcon.CircleError: return SystemIcons.Error;
                case eTaskDialogIcon.Warning: return SystemIcons.Warning;
                case eTaskDialogIcon.Help: return SystemIcons.Question;
                case eTaskDialogIcon.Lock: return SystemIcons.Shield;
                case eTaskDialogIcon.Application: return SystemIcons.Application;
                default: return null;
            }
        }
    }

    /// <summary>A short message that shows over a control and closes itself after a timeout.</summary>
    public static class ToastNotification
    {
        public static Font ToastFont { get; set; }
        public static Color ToastBackColor { get; set; } = Color.FromArgb(64, 64, 64);

        /// <summary>
        /// glowColor and position are ignored, and the toast is always centred over the parent or
        /// over the primary screen's working area. DotNetBar's ToastNotification places it
        /// according to position.
        /// </summary>
        public static void Show(Control parent, string message, Image image, int timeoutMs, eToastGlowColor glowColor, eToastPosition position)
        {
            // Shown on the thread of the control it is anchored to, whose message loop paints and closes it.
            if (parent != null && parent.InvokeRequired)
            {
                parent.BeginInvoke((Action)(() => Show(parent, message, image, timeoutMs, glowColor, position)));
                return;
            }
            var f = new ToastForm { BackColor = ToastBackColor, ForeColor = Color.White };
            var label = new Label { Text = MarkupText.Strip(message), Image = image, ImageAlign = ContentAlignment.MiddleLeft,
                Padding = new Padding(image == null ? 8 : image.Width + 12, 8, 8, 8), Font = ToastFont ?? f.Font };
            // Measured here: Mono's AutoSize label does not wrap a long message within a maximum width.
            Size text = TextRenderer.MeasureText(label.Text, label.Font, new Size(500 - label.Padding.Horizontal, 0), TextFormatFlags.WordBreak);
            label.Size = new Size(text.Width + label.Padding.Horizontal, text.Height + label.Padding.Vertical);
            f.Controls.Add(label);
            f.ClientSize = label.Size;
            Rectangle area = parent != null && parent.IsHandleCreated && parent.Visible
                ? parent.RectangleToScreen(parent.ClientRectangle) : Screen.PrimaryScreen.WorkingArea;
            f.Location = new Point(area.X + (area.Width - f.Width) / 2, area.Y + (area.Height - f.Height) / 2);
            var timer = new Timer { Interval = Math.Max(1, timeoutMs) };
            timer.Tick += (s, e) => f.Close();
            f.FormClosed += (s, e) => timer.Dispose();
            label.Click += (s, e) => f.Close();
            f.Show();
            timer.Start();
        }

        private class ToastForm : Form
        {
            public ToastForm()
            {
                FormBorderStyle = FormBorderStyle.None;
                ShowInTaskbar = false;
                StartPosition = FormStartPosition.Manual;
                TopMost = true;
            }

            protected override bool ShowWithoutActivation { get { return true; } }
        }
    }

    public delegate void MarkupLinkClickEventHandler(object sender, MarkupLinkClickEventArgs e);

    public class MarkupLinkClickEventArgs : EventArgs
    {
        public MarkupLinkClickEventArgs(string name, string hRef) { Name = name; HRef = hRef; }
        public string Name { get; }
        public string HRef { get; }
    }

    /// <summary>An object that can show a super tooltip: it says where and raises DisplayTooltip and HideTooltip.</summary>
    public interface ISuperTooltipInfoProvider
    {
        Rectangle ComponentRectangle { get; }
        event EventHandler DisplayTooltip;
        event EventHandler HideTooltip;
    }

    public class SuperTooltipInfo
    {
        public SuperTooltipInfo(string headerText, string footerText, string bodyText, Image bodyImage, Image footerImage, eTooltipColor color)
        {
            HeaderText = headerText; FooterText = footerText; BodyText = bodyText; BodyImage = bodyImage; FooterImage = footerImage; Color = color;
        }

        public string HeaderText { get; set; }
        public string FooterText { get; set; }
        public string BodyText { get; set; }
        public Image BodyImage { get; set; }
        public Image FooterImage { get; set; }
        public eTooltipColor Color { get; set; }
    }

    /// <summary>
    /// Shows a popup with header, body and footer for a registered provider; links in the text raise
    /// MarkupLinkClick. The popup closes on the provider's HideTooltip, or TooltipDuration seconds after
    /// it opened once the pointer is off it.
    /// </summary>
    public class SuperTooltip : System.ComponentModel.Component
    {
        private readonly System.Runtime.CompilerServices.ConditionalWeakTable<object, SuperTooltipInfo> _infos = new System.Runtime.CompilerServices.ConditionalWeakTable<object, SuperTooltipInfo>();
        private readonly Timer _timer = new Timer { Interval = 200 };
        private Form _popup;
        private DateTime _shown;

        public SuperTooltip() { _timer.Tick += Timer_Tick; }

        public event MarkupLinkClickEventHandler MarkupLinkClick;
        public int DelayTooltipHideDuration { get; set; }
        public string LicenseKey { get; set; }
        public bool PositionBelowControl { get; set; }
        public int TooltipDuration { get; set; } = 20;
        public bool IsTooltipVisible { get { return _popup != null && _popup.Visible; } }

        public void SetSuperTooltip(object component, SuperTooltipInfo info)
        {
            // Events are hooked only for an ISuperTooltipInfoProvider. For any other component,
            // such as a plain Control, the info is stored but no popup is ever shown. DotNetBar's
            // SuperTooltip shows the tooltip when the pointer rests over such a control.
            var provider = component as ISuperTooltipInfoProvider;
            SuperTooltipInfo old;
            if (provider != null && !_infos.TryGetValue(component, out old))
            {
                provider.DisplayTooltip += (s, e) => ShowTooltip(component);
                provider.HideTooltip += (s, e) => HideTooltip();
            }
            _infos.Remove(component);
            _infos.Add(component, info);
        }

        public void HideTooltip()
        {
            _timer.Stop();
            if (_popup != null) { _popup.Dispose(); _popup = null; }
        }

        private void ShowTooltip(object component)
        {
            SuperTooltipInfo info;
            if (!_infos.TryGetValue(component, out info) || info == null) return;
            HideTooltip();
            _popup = new TooltipForm();
            var flow = new FlowLayoutPanel { AutoSize = true, FlowDirection = FlowDirection.TopDown, WrapContents = false, Padding = new Padding(4) };
            if (!string.IsNullOrEmpty(info.HeaderText))
                flow.Controls.Add(new Label { Text = MarkupText.Strip(info.HeaderText), AutoSize = true, Font = new Font(_popup.Font, FontStyle.Bold) });
            flow.Controls.Add(TextPart(info.BodyText));
            if (!string.IsNullOrEmpty(info.FooterText))
                flow.Controls.Add(TextPart(info.FooterText));
            _popup.Controls.Add(flow);
            _popup.ClientSize = flow.PreferredSize + new Size(2, 2);
            Point p = Cursor.Position;
            var provider = component as ISuperTooltipInfoProvider;
            _popup.Location = PositionBelowControl && provider != null
                ? new Point(p.X, p.Y + provider.ComponentRectangle.Height) : new Point(p.X + 12, p.Y + 16);
            _popup.Show();
            _shown = DateTime.Now;
            _timer.Start();
        }

        private Control TextPart(string markup)
        {
            var links = new List<KeyValuePair<int[], string>>();
            var l = new LinkLabel { Text = MarkupText.StripLinks(markup, links), AutoSize = true, MaximumSize = new Size(500, 0) };
            l.Links.Clear();
            foreach (var k in links) l.Links.Add(k.Key[0], k.Key[1], k.Value);
            l.LinkClicked += (s, e) =>
            {
                string href = (string)e.Link.LinkData;
                HideTooltip();
                MarkupLinkClick?.Invoke(this, new MarkupLinkClickEventArgs("", href));
            };
            return l;
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            if (_popup == null || TooltipDuration <= 0) return;
            bool over = _popup.Bounds.Contains(Cursor.Position);
            if (!over && (DateTime.Now - _shown).TotalSeconds >= TooltipDuration) HideTooltip();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) { HideTooltip(); _timer.Dispose(); }
            base.Dispose(disposing);
        }

        private class TooltipForm : Form
        {
            public TooltipForm()
            {
                FormBorderStyle = FormBorderStyle.None;
                ShowInTaskbar = false;
                StartPosition = FormStartPosition.Manual;
                TopMost = true;
                BackColor = SystemColors.Info;
            }

            protected override bool ShowWithoutActivation { get { return true; } }
        }
    }
}
