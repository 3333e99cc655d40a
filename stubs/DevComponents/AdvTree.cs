// Stand-in for the DotNetBar control suite: the multi-column tree (nodes, cells, per-parent column
// headers, check boxes, hosted controls and items) and the drop-down tree built on it.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;

namespace DevComponents.AdvTree
{
    public class ColumnWidth
    {
        public bool AutoSize { get; set; }
        public int Absolute { get; set; } = 100;
    }

    public class ColumnHeader
    {
        public ColumnHeader() { }
        public ColumnHeader(string text) { Text = text; }
        public string Name { get; set; }
        public string Text { get; set; }
        public ColumnWidth Width { get; } = new ColumnWidth();
    }

    public class ColumnHeaderCollection : Collection<ColumnHeader> { }

    public class Cell
    {
        private string _text;
        public Cell() { }
        public Cell(string text) { _text = text; }

        public string Text { get { return _text; } set { _text = value; Parent?.Changed(); } }
        public Control HostedControl { get; set; }
        public BaseItem HostedItem { get; set; }
        public object Tag { get; set; }
        public Node Parent { get; internal set; }

        /// <summary>The control shown in this cell: the hosted control, else the view of the hosted item.</summary>
        internal Control Hosted { get { return HostedControl ?? HostedItem?.GetView(); } }
    }

    public class CellCollection : Collection<Cell>
    {
        private readonly Node _owner;
        internal CellCollection(Node owner) { _owner = owner; }
        protected override void InsertItem(int index, Cell item) { base.InsertItem(index, item); item.Parent = _owner; _owner.Changed(); }
        protected override void SetItem(int index, Cell item) { base.SetItem(index, item); item.Parent = _owner; _owner.Changed(); }
        protected override void RemoveItem(int index) { base.RemoveItem(index); _owner.Changed(); }
        protected override void ClearItems() { base.ClearItems(); _owner.Changed(); }
    }

    public class NodeCollection : Collection<Node>
    {
        internal NodeCollection(Node node, AdvTree tree) { OwnerNode = node; Tree = tree; }
        internal Node OwnerNode { get; }
        internal AdvTree Tree { get; }

        public void AddRange(Node[] nodes) { foreach (Node n in nodes) Add(n); }

        protected override void InsertItem(int index, Node item) { base.InsertItem(index, item); item.Owner = this; Changed(); }
        protected override void SetItem(int index, Node item) { base.SetItem(index, item); item.Owner = this; Changed(); }
        protected override void RemoveItem(int index) { this[index].Owner = null; base.RemoveItem(index); Changed(); }
        protected override void ClearItems() { foreach (Node n in this) n.Owner = null; base.ClearItems(); Changed(); }

        private void Changed()
        {
            if (Tree != null) Tree.Changed(); else OwnerNode.Changed();
        }
    }

    /// <summary>A tree node; Cells[0] holds its own text, further cells fill its parent's columns.</summary>
    public class Node
    {
        private bool _expanded, _checked, _checkBoxVisible, _enabled = true, _visible = true;

        public Node()
        {
            Cells = new CellCollection(this) { new Cell() };
            Nodes = new NodeCollection(this, null);
        }

        public Node(string text) : this() { Cells[0].Text = text; }

        public CellCollection Cells { get; }
        public NodeCollection Nodes { get; }
        public ColumnHeaderCollection NodesColumns { get; } = new ColumnHeaderCollection();
        public string Name { get; set; }
        public object Tag { get; set; }
        public eNodeExpandVisibility ExpandVisibility { get; set; }
        public eCheckBoxStyle CheckBoxStyle { get; set; }
        /// <summary>
        /// Style and StyleSelected are stored but never used in painting here, while the library
        /// applies them to the node's look.
        /// </summary>
        public ElementStyle Style { get; set; }
        public ElementStyle StyleSelected { get; set; }
        public string Text { get { return Cells[0].Text; } set { Cells[0].Text = value; } }
        public bool Expanded { get { return _expanded; } set { _expanded = value; Changed(); } }
        public bool CheckBoxVisible { get { return _checkBoxVisible; } set { _checkBoxVisible = value; Changed(); } }
        public bool Enabled { get { return _enabled; } set { _enabled = value; Changed(); } }
        public bool Visible { get { return _visible; } set { _visible = value; Changed(); } }

        public bool Checked
        {
            get { return _checked; }
            set
            {
                if (value == _checked) return;
                _checked = value;
                Changed();
                TreeControl?.OnAfterCheck(this);
            }
        }

        internal NodeCollection Owner { get; set; }
        public Node Parent { get { return Owner?.OwnerNode; } }
        public int Index { get { return Owner == null ? -1 : Owner.IndexOf(this); } }
        public AdvTree TreeControl { get { return Owner == null ? null : Owner.Tree ?? Owner.OwnerNode.TreeControl; } }
        public bool IsSelected { get { AdvTree t = TreeControl; return t != null && t.SelectedNode == this; } }

        internal void Changed() { TreeControl?.Changed(); }
    }

    public class NodeConnector
    {
        public Color LineColor { get; set; }
    }

    public class AdvTreeNodeEventArgs : EventArgs
    {
        public AdvTreeNodeEventArgs(eTreeAction action, Node node) { Action = action; Node = node; }
        public eTreeAction Action { get; }
        public Node Node { get; }
    }

    public class AdvTreeNodeCancelEventArgs : CancelEventArgs
    {
        public AdvTreeNodeCancelEventArgs(eTreeAction action, Node node) { Action = action; Node = node; }
        public eTreeAction Action { get; }
        public Node Node { get; }
    }

    public enum eTreeAction { Code, Mouse, Keyboard }
    public delegate void AdvTreeNodeEventHandler(object sender, AdvTreeNodeEventArgs e);
    public delegate void AdvTreeNodeCancelEventHandler(object sender, AdvTreeNodeCancelEventArgs e);

    /// <summary>
    /// A multi-column tree drawn row by row: a node's children sit under a header row of its
    /// NodesColumns; check boxes, expand buttons and hosted controls are laid out in each row.
    /// </summary>
    public class AdvTree : ScrollableControl, ISupportInitialize
    {
        private const int Indent = 16, Glyph = 16, MinRow = 20;
        private readonly List<Row> _rows = new List<Row>();
        private Node _selected;
        private bool _pending, _initializing;

        private class Row
        {
            public Node Node;
            public Node HeaderOf;
            public int Y, Height, X;
            public int[] Widths;
        }

        public AdvTree()
        {
            Nodes = new NodeCollection(null, this);
            AutoScroll = true;
            BackColor = SystemColors.Window;
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint, true);
        }

        public NodeCollection Nodes { get; }
        /// <summary>
        /// Never read in this stub, unlike the library, which paints the tree background from this
        /// style.
        /// </summary>
        public ElementStyle BackgroundStyle { get; } = new ElementStyle();
        /// <summary>
        /// Ignored here: every expand button is drawn as a filled triangle. The library draws the
        /// button type chosen here.
        /// </summary>
        public eExpandButtonType ExpandButtonType { get; set; }
        /// <summary>
        /// Ignored here, so selection highlights only the first cell. In the library, setting it
        /// highlights the whole row.
        /// </summary>
        public bool FullRowSelect { get; set; }
        public string LicenseKey { get; set; }
        /// <summary>
        /// Ignored here, so no connector lines are drawn. The library draws lines between nodes
        /// using this connector.
        /// </summary>
        public NodeConnector NodesConnector { get; set; }
        public int NodeSpacing { get; set; }
        /// <summary>
        /// NodeStyle, NodeStyleExpanded and Styles are kept but never applied in this stub, whereas
        /// the library styles nodes with them.
        /// </summary>
        public ElementStyle NodeStyle { get; set; }
        public ElementStyle NodeStyleExpanded { get; set; }
        /// <summary>
        /// Never used in this stub. The library joins node texts with it to build a node's full
        /// path.
        /// </summary>
        public string PathSeparator { get; set; }
        public bool SelectionFocusAware { get; set; }
        public ElementStyleCollection Styles { get; } = new ElementStyleCollection();

        public event AdvTreeNodeCancelEventHandler BeforeNodeSelect;
        public event AdvTreeNodeEventHandler AfterNodeSelect;
        public event AdvTreeNodeEventHandler AfterCheck;

        public Node SelectedNode
        {
            get { return _selected; }
            set { Select(value, eTreeAction.Code); }
        }

        public void BeginInit() { _initializing = true; }
        public void EndInit() { _initializing = false; Changed(); }

        /// <summary>Lays the rows out again now.</summary>
        public void RefreshItems()
        {
            _pending = false;
            LayoutRows();
            Invalidate();
        }

        internal void Changed()
        {
            if (_pending || _initializing) return;
            if (!IsHandleCreated) return;
            _pending = true;
            BeginInvoke((MethodInvoker)(() => { if (_pending) RefreshItems(); }));
        }

        internal void OnAfterCheck(Node node) { AfterCheck?.Invoke(this, new AdvTreeNodeEventArgs(eTreeAction.Code, node)); }

        private void Select(Node node, eTreeAction action)
        {
            if (node == _selected) return;
            var e = new AdvTreeNodeCancelEventArgs(action, node);
            BeforeNodeSelect?.Invoke(this, e);
            if (e.Cancel) return;
            _selected = node;
            Invalidate();
            AfterNodeSelect?.Invoke(this, new AdvTreeNodeEventArgs(action, node));
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            RefreshItems();
        }

        private static bool HasChildren(Node n) { return n.Nodes.Count > 0 || n.ExpandVisibility == eNodeExpandVisibility.Visible; }

        private int TextWidth(string s) { return string.IsNullOrEmpty(s) ? 0 : TextRenderer.MeasureText(s, Font).Width + 6; }

        private int CellWidth(Cell c)
        {
            Control h = c.Hosted;
            return h != null ? h.Width + 4 : TextWidth(c.Text);
        }

        private void LayoutRows()
        {
            _rows.Clear();
            var shown = new HashSet<Control>();
            int y = 0;
            AddRows(Nodes, null, 0, ref y, shown);
            var all = new HashSet<Control>();
            CollectHosted(Nodes, all);
            for (int i = Controls.Count - 1; i >= 0; i--)
                if (!all.Contains(Controls[i])) Controls.RemoveAt(i);
            int right = 0;
            foreach (Row r in _rows)
            {
                int x = r.X;
                for (int i = 0; i < r.Widths.Length; i++)
                {
                    x += r.Widths[i];
                    Control h = r.Node != null && i < r.Node.Cells.Count ? r.Node.Cells[i].Hosted : null;
                    if (h == null) continue;
                    if (h.Parent != this) Controls.Add(h);
                    h.Location = new Point(x - r.Widths[i] + AutoScrollPosition.X, r.Y + (r.Height - h.Height) / 2 + AutoScrollPosition.Y);
                    h.Visible = true;
                }
                right = Math.Max(right, x);
            }
            foreach (Control c in all)
                if (!shown.Contains(c)) c.Visible = false;
            AutoScrollMinSize = new Size(right + 4, y);
        }

        private void CollectHosted(NodeCollection nodes, HashSet<Control> all)
        {
            foreach (Node n in nodes)
            {
                foreach (Cell c in n.Cells)
                    if (c.HostedControl != null || c.HostedItem != null) all.Add(c.Hosted);
                CollectHosted(n.Nodes, all);
            }
        }

        private void AddRows(NodeCollection nodes, Node parent, int level, ref int y, HashSet<Control> shown)
        {
            bool anyCheck = false;
            foreach (Node n in nodes) anyCheck |= n.Visible && n.CheckBoxVisible;
            int x = level * Indent + 2 + Glyph + (anyCheck ? Glyph : 0);
            int[] cols = null;
            if (parent != null && parent.NodesColumns.Count > 0)
            {
                cols = new int[parent.NodesColumns.Count];
                for (int i = 0; i < cols.Length; i++)
                {
                    ColumnHeader h = parent.NodesColumns[i];
                    int w = TextWidth(h.Text);
                    if (h.Width.AutoSize)
                    {
                        foreach (Node n in nodes)
                            if (i < n.Cells.Count) w = Math.Max(w, CellWidth(n.Cells[i]));
                    }
                    else w = h.Width.Absolute;
                    cols[i] = w + 8;
                }
                _rows.Add(new Row { HeaderOf = parent, Y = y, Height = MinRow, X = x, Widths = cols });
                y += MinRow;
            }
            foreach (Node n in nodes)
            {
                if (!n.Visible) continue;
                var r = new Row { Node = n, Y = y, X = x, Height = MinRow, Widths = new int[n.Cells.Count] };
                for (int i = 0; i < n.Cells.Count; i++)
                {
                    r.Widths[i] = cols != null && i < cols.Length ? cols[i] : CellWidth(n.Cells[i]) + 8;
                    Control h = n.Cells[i].Hosted;
                    if (h != null) { shown.Add(h); r.Height = Math.Max(r.Height, h.Height + 4); }
                }
                r.Height += NodeSpacing / 2;
                _rows.Add(r);
                y += r.Height;
                if (n.Expanded && n.Nodes.Count > 0) AddRows(n.Nodes, n, level + 1, ref y, shown);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            g.TranslateTransform(AutoScrollPosition.X, AutoScrollPosition.Y);
            int top = e.ClipRectangle.Top - AutoScrollPosition.Y, bottom = e.ClipRectangle.Bottom - AutoScrollPosition.Y;
            foreach (Row r in _rows)
            {
                if (r.Y + r.Height < top || r.Y > bottom) continue;
                int x = r.X;
                if (r.HeaderOf != null)
                {
                    g.FillRectangle(SystemBrushes.Control, x, r.Y, Sum(r.Widths), r.Height - 1);
                    for (int i = 0; i < r.Widths.Length; i++)
                    {
                        TextRenderer.DrawText(g, r.HeaderOf.NodesColumns[i].Text, Font, new Rectangle(x, r.Y, r.Widths[i], r.Height), SystemColors.ControlText, TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.NoPrefix);
                        x += r.Widths[i];
                        g.DrawLine(SystemPens.ControlDark, x - 2, r.Y + 2, x - 2, r.Y + r.Height - 3);
                    }
                    continue;
                }
                Node n = r.Node;
                bool check = n.CheckBoxVisible;
                if (HasChildren(n)) DrawExpander(g, ExpanderBounds(r), n.Expanded);
                ButtonState state = (n.Checked ? ButtonState.Checked : ButtonState.Normal) | (n.Enabled ? 0 : ButtonState.Inactive);
                if (check && n.CheckBoxStyle == eCheckBoxStyle.RadioButton) ControlPaint.DrawRadioButton(g, CheckBounds(r), state);
                else if (check) ControlPaint.DrawCheckBox(g, CheckBounds(r), state);
                if (n == _selected)
                    g.FillRectangle(SystemBrushes.Highlight, x, r.Y + 1, Math.Max(r.Widths.Length > 0 ? r.Widths[0] : 0, 4), r.Height - 2);
                for (int i = 0; i < r.Widths.Length; i++)
                {
                    Cell c = n.Cells[i];
                    if (c.Hosted == null && !string.IsNullOrEmpty(c.Text))
                    {
                        Color fore = !n.Enabled ? SystemColors.GrayText : n == _selected && i == 0 ? SystemColors.HighlightText : ForeColor;
                        // Markup is stripped and drawn as plain text here, whereas the library
                        // renders the text-markup formatting in node text.
                        TextRenderer.DrawText(g, MarkupText.Strip(c.Text), Font, new Rectangle(x + 2, r.Y, Math.Max(r.Widths[i] - 2, 1), r.Height), fore,
                            TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.NoPrefix | TextFormatFlags.EndEllipsis);
                    }
                    x += r.Widths[i];
                }
            }
        }

        private static int Sum(int[] a) { int s = 0; foreach (int i in a) s += i; return s; }

        private Rectangle CheckBounds(Row r) { return new Rectangle(r.X - Glyph + 1, r.Y + (r.Height - 13) / 2, 13, 13); }

        private Rectangle ExpanderBounds(Row r)
        {
            int x = r.X - Glyph - (AnyCheckShift(r) ? Glyph : 0);
            return new Rectangle(x, r.Y + (r.Height - Glyph) / 2, Glyph, Glyph);
        }

        /// <summary>True when the rows of this level reserve a check box column.</summary>
        private bool AnyCheckShift(Row r)
        {
            NodeCollection siblings = r.Node.Owner;
            if (siblings == null) return false;
            foreach (Node n in siblings) if (n.Visible && n.CheckBoxVisible) return true;
            return false;
        }

        private static void DrawExpander(Graphics g, Rectangle b, bool expanded)
        {
            int cx = b.X + b.Width / 2, cy = b.Y + b.Height / 2;
            Point[] p = expanded
                ? new[] { new Point(cx - 4, cy - 2), new Point(cx + 4, cy - 2), new Point(cx, cy + 3) }
                : new[] { new Point(cx - 2, cy - 4), new Point(cx - 2, cy + 4), new Point(cx + 3, cy) };
            g.FillPolygon(SystemBrushes.ControlDarkDark, p);
        }

        private Row RowAt(Point p)
        {
            int y = p.Y - AutoScrollPosition.Y;
            foreach (Row r in _rows)
                if (y >= r.Y && y < r.Y + r.Height) return r;
            return null;
        }

        /// <summary>
        /// Only mouse input expands, checks or selects in this stub. The library also handles
        /// keyboard navigation such as arrow keys.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Focus();
            Row r = RowAt(e.Location);
            if (r == null || r.Node == null) return;
            var p = new Point(e.X - AutoScrollPosition.X, e.Y - AutoScrollPosition.Y);
            Node n = r.Node;
            if (HasChildren(n) && ExpanderBounds(r).Contains(p)) n.Expanded = !n.Expanded;
            else if (n.CheckBoxVisible && CheckBounds(r).Contains(p))
            {
                if (n.Enabled && EnabledPath(n)) n.Checked = !n.Checked;
            }
            else if (n.Enabled) Select(n, eTreeAction.Mouse);
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            Row r = RowAt(e.Location);
            if (r != null && r.Node != null && r.Node.Nodes.Count > 0 && e.X - AutoScrollPosition.X >= r.X) r.Node.Expanded = !r.Node.Expanded;
        }

        private static bool EnabledPath(Node n)
        {
            for (Node p = n.Parent; p != null; p = p.Parent) if (!p.Enabled) return false;
            return true;
        }
    }
}

namespace DevComponents.DotNetBar.Controls
{
    using DevComponents.AdvTree;

    /// <summary>
    /// A drop-down tree: the box shows the selected node's text, the button opens the tree below it;
    /// picking a node (unless BeforeNodeSelect cancels it) selects it and closes the drop-down.
    /// </summary>
    public class ComboTree : Control
    {
        private readonly Label _box = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleLeft, BackColor = SystemColors.Window, AutoEllipsis = true };
        private readonly Button _button = new Button { Dock = DockStyle.Right, Width = 20, Text = "▾", FlatStyle = FlatStyle.Flat };
        private readonly ToolStripDropDown _popup = new ToolStripDropDown { AutoSize = false, Padding = Padding.Empty };

        public ComboTree()
        {
            AdvTree = new DevComponents.AdvTree.AdvTree { Size = new Size(300, 220) };
            var host = new ToolStripControlHost(AdvTree) { AutoSize = false, Margin = Padding.Empty, Padding = Padding.Empty };
            _popup.Items.Add(host);
            Controls.Add(_box);
            Controls.Add(_button);
            Height = 22;
            _button.Click += (s, e) => ShowDropDown();
            _box.Click += (s, e) => ShowDropDown();
            AdvTree.AfterNodeSelect += (s, e) =>
            {
                UpdateText();
                SelectedNodeChanged?.Invoke(this, EventArgs.Empty);
                if (e.Action == eTreeAction.Mouse && !AdvTree.SelectedNode.CheckBoxVisible) _popup.Close();
            };
        }

        public DevComponents.AdvTree.AdvTree AdvTree { get; }
        public NodeCollection Nodes { get { return AdvTree.Nodes; } }
        public int DropDownWidth { get; set; }
        public int DropDownHeight { get; set; } = 220;
        public event EventHandler SelectedNodeChanged;

        public Node SelectedNode
        {
            get { return AdvTree.SelectedNode; }
            set { AdvTree.SelectedNode = value; UpdateText(); }
        }

        /// <summary>The text shown in the box; by default the selected node's text.</summary>
        public override string Text { get { return _box.Text; } set { _box.Text = value; } }

        protected virtual void UpdateText() { _box.Text = SelectedNode == null ? "" : MarkupText.Strip(SelectedNode.Text); }

        public void ShowDropDown()
        {
            var size = new Size(Math.Max(Width, DropDownWidth), DropDownHeight);
            AdvTree.Size = size;
            ((ToolStripControlHost)_popup.Items[0]).Size = size;
            _popup.Size = size;
            _popup.Show(this, new Point(0, Height));
        }

        public void CloseDropDown() { _popup.Close(); }

        protected override void Dispose(bool disposing)
        {
            if (disposing) _popup.Dispose();
            base.Dispose(disposing);
        }
    }
}
