// Stand-in for the DotNetBar control suite: the SuperGrid model (panel, rows, cells, columns,
// groups), kept apart from the WinForms view in SuperGridControl.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DevComponents.DotNetBar.SuperGrid.Style;

namespace DevComponents.DotNetBar.SuperGrid
{
    public class GridElement
    {
        internal GridElement ParentElement;

        public GridElement Parent { get { return ParentElement; } }
        public object Tag { get; set; }

        public GridPanel GridPanel
        {
            get
            {
                for (GridElement e = this; e != null; e = e.ParentElement)
                {
                    GridPanel panel = e as GridPanel;
                    if (panel != null)
                        return panel;
                }
                return null;
            }
        }

        internal SuperGridControl SuperGrid { get { GridPanel panel = GridPanel; return panel == null ? null : panel.Owner; } }

        /// <summary>Place in the grid control's client area (empty while not shown).</summary>
        public virtual Rectangle Bounds { get { return Rectangle.Empty; } }
    }

    public class GridContainer : GridElement
    {
        internal int IndexInParent = -1;
        internal int ViewIndex = -1;
        internal int Depth;
        internal bool Expanded;

        public GridContainer() { Rows = new GridItemsCollection(this); }

        public GridItemsCollection Rows { get; private set; }

        /// <summary>The cell of the row at the given FullIndex, or null.</summary>
        public GridCell GetCell(int rowIndex, int columnIndex)
        {
            GridPanel panel = GridPanel;
            GridRow row = panel == null ? null : panel.RowAt(rowIndex);
            if (row == null || columnIndex < 0 || columnIndex >= Math.Max(row.Cells.Count, panel.Columns.Count))
                return null;
            return row.Cells[columnIndex];
        }

        internal void RowsChanged()
        {
            GridPanel panel = GridPanel;
            if (panel != null)
                panel.StructureChanged();
        }
    }

    public class GridItemsCollection : Collection<GridElement>
    {
        private readonly GridContainer _owner;

        internal GridItemsCollection(GridContainer owner) { _owner = owner; }

        protected override void InsertItem(int index, GridElement item)
        {
            GridPanel panel = _owner as GridPanel;
            if (panel != null && panel.IsGrouped && item is GridRow)
            {
                // A grouped panel holds groups: the row goes into the group of its value.
                panel.GroupFor((GridRow)item).Rows.Add(item);
                return;
            }
            item.ParentElement = _owner;
            base.InsertItem(index, item);
            _owner.RowsChanged();
        }

        protected override void SetItem(int index, GridElement item)
        {
            this[index].ParentElement = null;
            item.ParentElement = _owner;
            base.SetItem(index, item);
            _owner.RowsChanged();
        }

        protected override void RemoveItem(int index)
        {
            this[index].ParentElement = null;
            base.RemoveItem(index);
            _owner.RowsChanged();
        }

        protected override void ClearItems()
        {
            foreach (GridElement item in this)
                item.ParentElement = null;
            base.ClearItems();
            _owner.RowsChanged();
        }
    }

    public class GridPanel : GridContainer
    {
        private int _version;
        private int _cacheVersion = -1;
        private List<GridRow> _allRows = new List<GridRow>();
        private List<GridContainer> _view = new List<GridContainer>();
        private readonly Dictionary<int, GridRow> _virtualRows = new Dictionary<int, GridRow>();
        private bool _loadingVirtualRow;
        private bool _allowEdit = true, _showInsertRow, _virtualMode, _enableFiltering;
        private int _virtualRowCount, _defaultRowHeight = 20;
        internal GridRow ActiveGridRow;
        internal GridColumn SortColumn;
        internal bool SortDescending;

        public GridPanel()
        {
            Expanded = true;
            Columns = new GridColumnCollection(this);
            Caption = new GridCaption(this);
            ColumnHeader = new GridColumnHeader();
            DefaultVisualStyles = new DefaultVisualStyles();
            GroupColumns = new List<GridColumn>();
            InsertRow = new GridRow { IsInsertRow = true, ParentElement = this };
            ShowRowHeaders = true;
            MultiSelect = true;
        }

        internal SuperGridControl Owner;
        internal GridRow InsertRow { get; private set; }

        public GridColumnCollection Columns { get; private set; }
        public GridCaption Caption { get; private set; }
        public GridColumnHeader ColumnHeader { get; private set; }
        public DefaultVisualStyles DefaultVisualStyles { get; private set; }
        public List<GridColumn> GroupColumns { get; private set; }
        public bool IsGrouped { get { return GroupColumns.Count > 0; } }

        public bool AllowEdit { get { return _allowEdit; } set { _allowEdit = value; StructureChanged(); } }
        public bool ShowInsertRow { get { return _showInsertRow; } set { _showInsertRow = value; StructureChanged(); } }
        public bool VirtualMode { get { return _virtualMode; } set { _virtualMode = value; StructureChanged(); } }
        public int VirtualRowCount { get { return _virtualRowCount; } set { _virtualRowCount = value; StructureChanged(); } }
        public bool EnableFiltering { get { return _enableFiltering; } set { _enableFiltering = value; StructureChanged(); } }
        public int DefaultRowHeight { get { return _defaultRowHeight; } set { _defaultRowHeight = value; StructureChanged(); } }
        public bool AllowRowDelete { get; set; }
        public bool AllowRowHeaderResize { get; set; }
        public bool AutoExpandSetGroup { get; set; }
        public ColumnAutoSizeMode ColumnAutoSizeMode { get; set; }
        public ColumnHeaderClickBehavior ColumnHeaderClickBehavior { get; set; }
        public bool EnableColumnFiltering { get; set; }
        public bool EnableRowFiltering { get; set; }
        public RelativeSelection InitialSelection { get; set; }
        public int MinRowHeight { get; set; }
        public MouseEditMode MouseEditMode { get; set; }
        public bool MultiSelect { get; set; }
        public string NullString { get; set; }
        public RowDragBehavior RowDragBehavior { get; set; }
        public SelectionGranularity SelectionGranularity { get; set; }
        public bool ShowRowGridIndex { get; set; }
        public bool ShowRowHeaders { get; set; }
        public bool ShowToolTips { get; set; }
        public bool ShowTreeButtons { get; set; }
        public bool ShowTreeLines { get; set; }
        public bool UseAlternateRowStyle { get; set; }

        public GridElement ActiveRow
        {
            get { return ActiveGridRow != null && ActiveGridRow.GridPanel == this ? ActiveGridRow : null; }
        }

        public SelectedElementCollection GetSelectedRows()
        {
            EnsureCache();
            IEnumerable<GridRow> rows = VirtualMode ? _virtualRows.Values.OrderBy(r => r.IndexInParent) : (IEnumerable<GridRow>)_allRows;
            SelectedElementCollection selected = new SelectedElementCollection();
            selected.AddRange(rows.Where(r => r.Selected));
            return selected;
        }

        public int SelectedRowCount { get { return GetSelectedRows().Count; } }

        /// <summary>Any change of rows, columns, filter, sort or expansion: the caches and the view are rebuilt.</summary>
        internal void StructureChanged()
        {
            _version++;
            if (Owner != null)
                Owner.ScheduleArrange();
        }

        internal int Version { get { return _version; } }

        internal GridGroup GroupFor(GridRow row)
        {
            // Only the first of GroupColumns picks the group in this stub, so grouping has a
            // single level, whereas SuperGrid nests one group level for each group column.
            object value = row.CellValue(Columns.IndexOf(GroupColumns[0]));
            foreach (GridElement item in Rows)
            {
                GridGroup group = item as GridGroup;
                if (group != null && Equals(group.GroupValue, value))
                    return group;
            }
            GridGroup newGroup = new GridGroup(value);
            Rows.Add(newGroup);
            return newGroup;
        }

        /// <summary>Rebuilds the index of all rows (pre-order, FullIndex) and the shown rows.</summary>
        internal void EnsureCache()
        {
            if (_cacheVersion == _version)
                return;
            _cacheVersion = _version;
            _allRows = new List<GridRow>();
            _view = new List<GridContainer>();
            _virtualRows.Clear();
            if (VirtualMode)
                return;
            IndexRows(this);
            ShowRows(this, 0);
            InsertRow.Cells.Clear();
            foreach (GridColumn column in Columns)
                InsertRow.Cells.Add(new GridCell(column.DefaultNewRowCellValue));
            if (ShowInsertRow && AllowEdit)
            {
                InsertRow.ViewIndex = _view.Count;
                _view.Add(InsertRow);
            }
        }

        private void IndexRows(GridContainer container)
        {
            for (int i = 0; i < container.Rows.Count; i++)
            {
                GridContainer item = (GridContainer)container.Rows[i];
                item.IndexInParent = i;
                item.ViewIndex = -1;
                GridRow row = item as GridRow;
                if (row != null)
                {
                    row.FullIndexValue = _allRows.Count;
                    _allRows.Add(row);
                }
                IndexRows(item);
            }
        }

        private void ShowRows(GridContainer container, int depth)
        {
            IEnumerable<GridContainer> items = container.Rows.Cast<GridContainer>();
            if (SortColumn != null)
            {
                int index = Columns.IndexOf(SortColumn);
                Func<GridContainer, object> key = c => c is GridRow ? ((GridRow)c).CellValue(index) : ((GridGroup)c).GroupValue;
                items = SortDescending ? items.OrderByDescending(key, ValueComparer.Instance) : items.OrderBy(key, ValueComparer.Instance);
            }
            foreach (GridContainer item in items)
            {
                GridRow row = item as GridRow;
                if (row != null && !PassesFilter(row))
                    continue;
                item.ViewIndex = _view.Count;
                item.Depth = depth;
                _view.Add(item);
                if (item.Expanded)
                    ShowRows(item, depth + 1);
            }
        }

        private bool PassesFilter(GridRow row)
        {
            if (!EnableFiltering)
                return true;
            foreach (GridColumn column in Columns)
            {
                if (!string.IsNullOrEmpty(column.FilterExpr) && column.EnableFiltering != Tbool.False
                    && !FilterExpression.Matches(column.FilterExpr, row, this))
                    return false;
            }
            return true;
        }

        internal int ViewCount { get { EnsureCache(); return VirtualMode ? VirtualRowCount : _view.Count; } }

        internal GridContainer ViewItem(int index)
        {
            EnsureCache();
            if (VirtualMode)
                return index >= 0 && index < VirtualRowCount ? VirtualRow(index) : null;
            return index >= 0 && index < _view.Count ? _view[index] : null;
        }

        /// <summary>The row with the given FullIndex (in virtual mode: loaded on demand), or null.</summary>
        internal GridRow RowAt(int fullIndex)
        {
            EnsureCache();
            if (VirtualMode)
                return fullIndex >= 0 && fullIndex < VirtualRowCount ? VirtualRow(fullIndex) : null;
            return fullIndex >= 0 && fullIndex < _allRows.Count ? _allRows[fullIndex] : null;
        }

        private GridRow VirtualRow(int index)
        {
            GridRow row;
            if (_virtualRows.TryGetValue(index, out row))
                return row;
            row = new GridRow { ParentElement = this, IndexInParent = index, FullIndexValue = index, ViewIndex = index };
            foreach (GridColumn column in Columns)
                row.Cells.Add(new GridCell());
            _virtualRows[index] = row;
            if (Owner != null)
            {
                _loadingVirtualRow = true;
                try { Owner.OnLoadVirtualRow(new GridVirtualRowEventArgs(this, row, index)); }
                finally { _loadingVirtualRow = false; }
            }
            return row;
        }

        internal void OnCellValueChanged(GridCell cell, object oldValue, object newValue, DataContext context)
        {
            if (_loadingVirtualRow || Owner == null)
                return;
            Owner.OnCellValueChanged(new GridCellValueChangedEventArgs(this, cell, oldValue, newValue, context));
        }

        /// <summary>Makes the row the active one and the only selected one.</summary>
        internal void Activate(GridRow row, int columnIndex)
        {
            foreach (GridElement selected in GetSelectedRows())
                ((GridRow)selected).Selected = false;
            row.Selected = true;
            ActiveGridRow = row;
            if (Owner != null)
                Owner.ShowActive(row, columnIndex);
        }

        /// <summary>Expands the groups and rows above the row so that it is shown.</summary>
        internal void ExpandTo(GridRow row)
        {
            bool changed = false;
            for (GridContainer c = row.Parent as GridContainer; c != null && c != this; c = c.Parent as GridContainer)
            {
                changed |= !c.Expanded;
                c.Expanded = true;
            }
            if (changed)
                StructureChanged();
        }
    }

    public class GridRow : GridContainer
    {
        internal int FullIndexValue = -1;
        internal bool Selected;

        public GridRow()
        {
            Cells = new GridCellCollection(this);
            CellStyles = new CellVisualStyles();
        }

        /// <summary>One cell per value; a single list (not a string) gives one cell per element.</summary>
        public GridRow(params object[] values) : this()
        {
            if (values == null)
                return;
            IEnumerable source = values;
            if (values.Length == 1 && values[0] is IEnumerable && !(values[0] is string))
                source = (IEnumerable)values[0];
            foreach (object value in source)
                Cells.Add(new GridCell(value));
        }

        public GridCellCollection Cells { get; private set; }
        public CellVisualStyles CellStyles { get; private set; }
        public bool IsInsertRow { get; internal set; }

        public GridCell this[int index] { get { return Cells[index]; } }
        public GridCell this[string name] { get { return Cells[name]; } }

        public GridCell GetCell(string name) { return Cells[name]; }

        internal object CellValue(int index)
        {
            return index >= 0 && index < Cells.Count ? Cells[index].Value : null;
        }

        public int Index
        {
            get
            {
                GridPanel panel = GridPanel;
                if (IsInsertRow)
                    return panel.Rows.Count;
                if (panel == null)
                {
                    GridContainer parent = Parent as GridContainer;
                    return parent == null ? -1 : parent.Rows.IndexOf(this);
                }
                panel.EnsureCache();
                return IndexInParent;
            }
        }

        public int FullIndex
        {
            get
            {
                GridPanel panel = GridPanel;
                if (panel == null || IsInsertRow)
                    return -1;
                panel.EnsureCache();
                return FullIndexValue;
            }
        }

        public bool IsSelected
        {
            get { return Selected; }
            set
            {
                Selected = value;
                SuperGridControl grid = SuperGrid;
                if (grid != null)
                    grid.ShowSelection();
            }
        }

        public GridRow PrevVisibleRow { get { return VisibleNeighbour(-1); } }
        public GridRow NextVisibleRow { get { return VisibleNeighbour(1); } }

        private GridRow VisibleNeighbour(int step)
        {
            GridPanel panel = GridPanel;
            if (panel == null)
                return null;
            panel.EnsureCache();
            if (ViewIndex < 0)
                return null;
            for (int i = ViewIndex + step; ; i += step)
            {
                GridContainer item = panel.ViewItem(i);
                if (item == null)
                    return null;
                GridRow row = item as GridRow;
                if (row != null && !row.IsInsertRow)
                    return row;
            }
        }

        public void SetActive(bool active)
        {
            GridPanel panel = GridPanel;
            if (panel == null)
                return;
            if (active)
                panel.Activate(this, -1);
            else if (panel.ActiveGridRow == this)
                panel.ActiveGridRow = null;
        }

        public void EnsureVisible() { EnsureVisible(false); }

        public void EnsureVisible(bool center)
        {
            GridPanel panel = GridPanel;
            if (panel == null)
                return;
            panel.ExpandTo(this);
            if (panel.SuperGrid != null)
                panel.SuperGrid.ScrollTo(this, center);
        }

        public override Rectangle Bounds
        {
            get
            {
                SuperGridControl grid = SuperGrid;
                GridPanel panel = GridPanel;
                return grid != null ? grid.RowBounds(this) : new Rectangle(0, 0, 0, panel == null ? 20 : panel.DefaultRowHeight);
            }
        }
    }

    public class GridGroup : GridContainer
    {
        internal GridGroup(object groupValue)
        {
            GroupValue = groupValue;
            Expanded = true;
        }

        public object GroupValue { get; private set; }
        public string PlainText { get { return Convert.ToString(GroupValue); } }
    }

    public class GridCell : GridElement
    {
        private object _value;

        public GridCell() { }
        public GridCell(object value) { _value = value; }

        public GridRow GridRow { get { return Parent as GridRow; } }
        public int ColumnIndex { get { GridRow row = GridRow; return row == null ? -1 : row.Cells.IndexOf(this); } }
        public int RowIndex { get { GridRow row = GridRow; return row == null ? -1 : row.FullIndex; } }

        public GridColumn GridColumn
        {
            get
            {
                GridPanel panel = GridPanel;
                int index = ColumnIndex;
                return panel != null && index >= 0 && index < panel.Columns.Count ? panel.Columns[index] : null;
            }
        }

        public object Value { get { return _value; } set { SetValue(value, DataContext.Default); } }

        internal void SetValue(object value, DataContext context)
        {
            object old = _value;
            _value = value;
            if (Equals(old, value))
                return;
            GridPanel panel = GridPanel;
            if (panel != null && !GridRow.IsInsertRow)
                panel.OnCellValueChanged(this, old, value, context);
        }

        /// <summary>Screen bounds of the cell (where a tooltip for it is placed).</summary>
        public Rectangle CellBounds
        {
            get { SuperGridControl grid = SuperGrid; return grid == null ? Rectangle.Empty : grid.CellScreenBounds(this); }
        }

        public override Rectangle Bounds
        {
            get { SuperGridControl grid = SuperGrid; return grid == null ? Rectangle.Empty : grid.CellBounds(this); }
        }

        public void SetActive() { SetActive(true); }

        public void SetActive(bool active)
        {
            GridRow row = GridRow;
            GridPanel panel = GridPanel;
            if (panel == null)
                return;
            if (!active)
            {
                row.SetActive(false);
                return;
            }
            panel.ExpandTo(row);
            panel.Activate(row, ColumnIndex);
        }

        internal static bool IsTrue(object value)
        {
            if (value is bool)
                return (bool)value;
            string text = Convert.ToString(value);
            return string.Equals(text, "true", StringComparison.OrdinalIgnoreCase) || text == "1";
        }
    }

    public class GridCellCollection : Collection<GridCell>
    {
        private readonly GridRow _row;

        internal GridCellCollection(GridRow row) { _row = row; }

        /// <summary>A cell of a column the row has no value for is created empty on first use.</summary>
        public new GridCell this[int index]
        {
            get
            {
                GridPanel panel = _row.GridPanel;
                while (index >= Count && panel != null && index < panel.Columns.Count)
                    Add(new GridCell());
                return base[index];
            }
            set { base[index] = value; }
        }

        /// <summary>The cell under the column of that Name, or null.</summary>
        public GridCell this[string name]
        {
            get
            {
                GridPanel panel = _row.GridPanel;
                int index = panel == null ? -1 : panel.Columns.IndexOf(name);
                return index < 0 ? null : this[index];
            }
        }

        protected override void InsertItem(int index, GridCell item)
        {
            item.ParentElement = _row;
            base.InsertItem(index, item);
        }

        protected override void SetItem(int index, GridCell item)
        {
            item.ParentElement = _row;
            base.SetItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            base[index].ParentElement = null;
            base.RemoveItem(index);
        }
    }

    public class GridColumn : GridElement
    {
        private string _headerText, _filterExpr;
        private bool _visible = true;
        private int _width = 100;
        private Type _editorType;
        private IGridCellEditControl _editControl;
        internal bool WidthSet;
        internal readonly FilterPopup Popup = new FilterPopup();

        public GridColumn()
        {
            AllowEdit = true;
            AllowSelection = true;
            FillWeight = 100;
            CellStyles = new CellVisualStyles();
            HeaderStyles = new CellVisualStyles();
            FilterRowStyles = new CellVisualStyles();
        }

        public string Name { get; set; }
        public string HeaderText { get { return _headerText ?? Name; } set { _headerText = value; Changed(); } }
        public bool Visible { get { return _visible; } set { _visible = value; Changed(); } }
        public bool AllowEdit { get; set; }
        public bool AllowSelection { get; set; }
        public ColumnAutoSizeMode AutoSizeMode { get; set; }
        public CellHighlightMode CellHighlightMode { get; set; }
        public CellVisualStyles CellStyles { get; private set; }
        public CellVisualStyles HeaderStyles { get; private set; }
        public CellVisualStyles FilterRowStyles { get; private set; }
        public ColumnSortMode ColumnSortMode { get; set; }
        public object DefaultNewRowCellValue { get; set; }
        public Tbool EnableFiltering { get; set; }
        public int FillWeight { get; set; }
        public bool FilterAutoScan { get; set; }
        public object FilterDisplayValue { get; set; }
        public GroupBoxEffects GroupBoxEffects { get; set; }
        public Alignment InfoImageAlignment { get; set; }
        public bool MarkRowDirtyOnCellValueChange { get; set; }
        public int MinimumWidth { get; set; }
        public string NullString { get; set; }
        public Type RenderType { get; set; }

        /// <summary>Filter of the rows, e.g. IndexOf("name;", Header) >= 0; empty shows all rows.</summary>
        public string FilterExpr
        {
            get { return _filterExpr; }
            set
            {
                _filterExpr = value;
                Changed();
                SuperGridControl grid = SuperGrid;
                if (grid != null)
                    grid.CloseFilterPopup(this);
            }
        }

        public int Width
        {
            get { SuperGridControl grid = SuperGrid; return grid != null && grid.ColumnWidth(this) > 0 ? grid.ColumnWidth(this) : _width; }
            set { _width = value; WidthSet = true; Changed(); }
        }

        internal int DesignWidth { get { return _width; } }

        public Type EditorType { get { return _editorType; } set { _editorType = value; _editControl = null; } }

        /// <summary>The editor made from EditorType (a text box when none is set).</summary>
        public IGridCellEditControl EditControl
        {
            get
            {
                if (_editControl == null)
                    _editControl = (EditorType == null ? null : Activator.CreateInstance(EditorType) as IGridCellEditControl)
                        ?? new GridTextBoxXEditControl();
                return _editControl;
            }
        }

        public int ColumnIndex { get { GridPanel panel = GridPanel; return panel == null ? -1 : panel.Columns.IndexOf(this); } }

        public override Rectangle Bounds
        {
            get { SuperGridControl grid = SuperGrid; return grid == null ? Rectangle.Empty : grid.ColumnBounds(this); }
        }

        internal bool IsCheck { get { return typeof(GridCheckBoxXEditControl).IsAssignableFrom(RenderType ?? EditorType ?? typeof(object)); } }
        internal bool IsLabel { get { return EditorType != null && typeof(GridLabelEditControl).IsAssignableFrom(EditorType); } }

        private void Changed()
        {
            GridPanel panel = GridPanel;
            if (panel != null)
                panel.StructureChanged();
        }
    }

    public class GridColumnCollection : Collection<GridColumn>
    {
        private readonly GridPanel _panel;

        internal GridColumnCollection(GridPanel panel) { _panel = panel; }

        public GridColumn this[string name] { get { int i = IndexOf(name); return i < 0 ? null : this[i]; } }

        internal int IndexOf(string name)
        {
            for (int i = 0; i < Count; i++)
            {
                if (this[i].Name == name)
                    return i;
            }
            return -1;
        }

        protected override void InsertItem(int index, GridColumn item)
        {
            item.ParentElement = _panel;
            base.InsertItem(index, item);
            _panel.StructureChanged();
        }

        protected override void SetItem(int index, GridColumn item)
        {
            item.ParentElement = _panel;
            base.SetItem(index, item);
            _panel.StructureChanged();
        }

        protected override void RemoveItem(int index)
        {
            this[index].ParentElement = null;
            base.RemoveItem(index);
            _panel.StructureChanged();
        }

        protected override void ClearItems()
        {
            foreach (GridColumn column in this)
                column.ParentElement = null;
            base.ClearItems();
            _panel.StructureChanged();
        }
    }

    public class GridCaption
    {
        private readonly GridPanel _panel;
        private string _text;
        private bool _visible = true;
        private int _rowHeight = 20;

        internal GridCaption(GridPanel panel) { _panel = panel; }

        /// <summary>Caption text; may hold markup.</summary>
        public string Text { get { return _text; } set { _text = value; _panel.StructureChanged(); } }
        public bool Visible { get { return _visible; } set { _visible = value; _panel.StructureChanged(); } }
        public int RowHeight { get { return _rowHeight; } set { _rowHeight = value; _panel.StructureChanged(); } }
    }

    public class GridColumnHeader
    {
        public ImageVisibility FilterImageVisibility { get; set; }
    }

    /// <summary>The column's filter popup; a handler of FilterPopupLoaded may put its own control in it.</summary>
    public class FilterPopup
    {
        public Control Control { get; set; }
    }

    public class FilterExprColors
    {
        public Color SysFunction { get; set; }
    }

    public class SelectedElementCollection : List<GridElement> { }

    /// <summary>Orders cell values: numbers by value, anything else as text.</summary>
    internal class ValueComparer : IComparer<object>
    {
        internal static readonly ValueComparer Instance = new ValueComparer();

        public int Compare(object x, object y)
        {
            string a = Convert.ToString(x), b = Convert.ToString(y);
            double da, db;
            if (double.TryParse(a, out da) && double.TryParse(b, out db))
                return da.CompareTo(db);
            return string.Compare(a, b, StringComparison.OrdinalIgnoreCase);
        }
    }

    /// <summary>
    /// Evaluates the filter expressions the grid writes and accepts:
    /// IndexOf("text", Column) compared with a number, Column being a HeaderText or Name.
    /// An expression of another form filters nothing.
    /// </summary>
    internal static class FilterExpression
    {
        private static readonly Regex IndexOfExpr = new Regex(
            "^\\s*IndexOf\\s*\\(\\s*\"(.*)\"\\s*,\\s*(.+?)\\s*\\)\\s*(>=|<=|==|!=|=|>|<)\\s*(-?\\d+)\\s*$",
            RegexOptions.IgnoreCase | RegexOptions.Singleline);

        internal static string IndexOf(string text, GridColumn column)
        {
            return "IndexOf(\"" + text + "\"," + column.HeaderText + ") >= 0";
        }

        internal static bool Matches(string expr, GridRow row, GridPanel panel)
        {
            // Only the IndexOf comparison form is evaluated in this stub, and any other expression
            // lets every row through, whereas SuperGrid parses a full filter expression language.
            Match m = IndexOfExpr.Match(expr);
            if (!m.Success)
                return true;
            string reference = m.Groups[2].Value.Trim().TrimStart('[').TrimEnd(']');
            int column = -1;
            for (int i = 0; i < panel.Columns.Count && column < 0; i++)
            {
                if (panel.Columns[i].HeaderText == reference || panel.Columns[i].Name == reference)
                    column = i;
            }
            if (column < 0)
                return true;
            int found = Convert.ToString(row.CellValue(column)).IndexOf(m.Groups[1].Value, StringComparison.Ordinal);
            int number = int.Parse(m.Groups[4].Value);
            switch (m.Groups[3].Value)
            {
                case ">=": return found >= number;
                case "<=": return found <= number;
                case ">": return found > number;
                case "<": return found < number;
                case "!=": return found != number;
                default: return found == number;
            }
        }
    }
}
