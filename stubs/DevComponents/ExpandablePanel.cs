// Stand-in for the DotNetBar control suite: a panel with a title bar that collapses it to the title.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    public delegate void ExpandChangeEventHandler(object sender, ExpandedChangeEventArgs e);

    public class ExpandedChangeEventArgs : EventArgs
    {
        public ExpandedChangeEventArgs(bool newExpandedValue) { NewExpandedValue = newExpandedValue; }
        public bool NewExpandedValue { get; }
    }

    /// <summary>The expand button sits at the right end of the title; clicking it toggles Expanded.</summary>
    public class ExpandablePanel : PanelEx
    {
        private bool _expanded = true, _hide;
        private int _expandedHeight;

        public ExpandablePanel()
        {
            TitlePanel = new PanelEx { Dock = DockStyle.Top, Height = 26 };
            TitlePanel.Paint += TitlePanel_Paint;
            TitlePanel.MouseClick += (s, e) => { if (ExpandButtonBounds.Contains(e.Location)) Expanded = !Expanded; };
            Controls.Add(TitlePanel);
        }

        public event ExpandChangeEventHandler ExpandedChanged;
        public PanelEx TitlePanel { get; }
        public ItemStyle TitleStyle { get { return TitlePanel.Style; } }
        public string TitleText { get { return TitlePanel.Text; } set { TitlePanel.Text = value; } }
        public bool HideControlsWhenCollapsed { get { return _hide; } set { _hide = value; if (!_expanded) ShowBody(); } }
        public Rectangle ExpandedBounds { get; set; }

        public Rectangle ExpandButtonBounds
        {
            get { return new Rectangle(TitlePanel.Width - TitlePanel.Height, 0, TitlePanel.Height, TitlePanel.Height); }
        }

        public bool Expanded
        {
            get { return _expanded; }
            set
            {
                if (value == _expanded) return;
                _expanded = value;
                if (!value) _expandedHeight = Height;
                ShowBody();
                // Height changes at once and only in the vertical direction in this stub, whereas
                // the DotNetBar ExpandablePanel can animate the collapse and can also collapse
                // sideways.
                Height = value ? Math.Max(_expandedHeight, ExpandedBounds.Height) : TitlePanel.Height;
                TitlePanel.Invalidate();
                ExpandedChanged?.Invoke(this, new ExpandedChangeEventArgs(value));
            }
        }

        private void ShowBody()
        {
            foreach (Control c in Controls)
                if (c != TitlePanel && _hide) c.Visible = _expanded;
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            // The title is docked before the other controls, so a filling body stays under it.
            if (e.Control != TitlePanel) TitlePanel.SendToBack();
        }

        private void TitlePanel_Paint(object sender, PaintEventArgs e)
        {
            Rectangle r = ExpandButtonBounds;
            int cx = r.X + r.Width / 2, cy = r.Y + r.Height / 2;
            Point[] arrow = _expanded
                ? new[] { new Point(cx - 4, cy + 2), new Point(cx + 4, cy + 2), new Point(cx, cy - 3) }
                : new[] { new Point(cx - 4, cy - 2), new Point(cx + 4, cy - 2), new Point(cx, cy + 3) };
            e.Graphics.FillPolygon(SystemBrushes.ControlDarkDark, arrow);
        }
    }
}
