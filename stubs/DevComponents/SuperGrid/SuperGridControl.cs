// Stand-in for the DotNetBar control suite: the SuperGrid control. It shows the PrimaryGrid model
// through a virtual-mode DataGridView (the shown rows flattened: groups, expanded child rows, the
// insert row), lays the columns' editors over the cell being edited and raises the grid events.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevComponents.DotNetBar.SuperGrid.Style;

namespace DevComponents.DotNetBar.SuperGrid
{
    public class SuperGridControl : Control
    {
        private const int TreeIndent = 16;
        private readonly GridPanel _panel = new GridPanel();
        private readonly DataGridView _view = new DataGridView();
        private readonly Label _caption = new Label();
        private readonly HashSet<Control> _hookedEditors = new HashSet<Control>();
        private bool _arrangePending, _syncing;
        private int _arrangedVersion = -1;
        private GridCell _editCell;
        private Control _editor;
        private GridRow _dragRow;
        private ToolStripDropDown _filterDropDown;
        private GridColumn _filterColumn;

        public SuperGridControl()
        {
            _panel.Owner = this;
            DefaultVisualStyles = new DefaultVisualStyles();
            FilterExprColors = new FilterExprColors();

            _view.Dock = DockStyle.Fill;
            _view.VirtualMode = true;
            _view.ReadOnly = true;
            _view.AllowUserToAddRows = false;
            _view.AllowUserToDeleteRows = false;
            _view.AllowUserToResizeRows = false;
            _view.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            _view.ShowCellToolTips = false;
            _view.BorderStyle = BorderStyle.None;
            _view.BackgroundColor = SystemColors.Window;
            _view.RowHeadersWidth = 44;
            _caption.Dock = DockStyle.Top;
            _caption.TextAlign = ContentAlignment.MiddleLeft;
            _caption.Visible = false;
            Controls.Add(_view);
            Controls.Add(_caption);

            _view.CellValueNeeded += OnViewCellValueNeeded;
            _view.CellFormatting += OnViewCellFormatting;
            _view.RowPostPaint += OnViewRowPostPaint;
            _view.MouseDown += OnViewMouseDown;
            _view.MouseUp += OnViewMouseUp;
            _view.CellMouseDown += OnViewCellMouseDown;
            _view.CellMouseClick += OnViewCellMouseClick;
            _view.CellMouseDoubleClick += OnViewCellMouseDoubleClick;
            _view.CellMouseUp += OnViewCellMouseUp;
            _view.CellMouseEnter += (s, e) => RaiseCellEvent(CellMouseEnter, e.RowIndex, e.ColumnIndex);
            _view.CellMouseLeave += (s, e) => RaiseCellEvent(CellMouseLeave, e.RowIndex, e.ColumnIndex);
            _view.MouseClick += OnViewMouseClick;
            _view.ColumnHeaderMouseClick += OnViewColumnHeaderMouseClick;
            _view.SelectionChanged += OnViewSelectionChanged;
            _view.CurrentCellChanged += OnViewCurrentCellChanged;
            _view.KeyDown += OnViewKeyDown;
            _view.Scroll += (s, e) => EndEdit(true);
        }

        public GridPanel PrimaryGrid { get { return _panel; } }
        public DefaultVisualStyles DefaultVisualStyles { get; private set; }
        public FilterExprColors FilterExprColors { get; private set; }
        /// <summary>
        /// The flag is only stored: nothing in this stub reads it, and the filter popup is always
        /// the same one. In the DotNetBar SuperGrid it chooses which custom filter dialog opens.
        /// </summary>
        public bool FilterUseExtendedCustomDialog { get; set; }
        public string LicenseKey { get; set; }
        public GridElement ActiveRow { get { return _panel.ActiveRow; } }

        public SelectedElementCollection GetSelectedRows() { return _panel.GetSelectedRows(); }

        public event EventHandler<GridCellClickEventArgs> CellClick;
        public event EventHandler<GridCellDoubleClickEventArgs> CellDoubleClick;
        public event EventHandler<GridCellEventArgs> CellMouseEnter;
        public event EventHandler<GridCellEventArgs> CellMouseLeave;
        public event EventHandler<GridCellMouseEventArgs> CellMouseUp;
        public event EventHandler<GridCellValueChangedEventArgs> CellValueChanged;
        public event EventHandler<GridFilterPopupLoadedEventArgs> FilterPopupLoaded;
        public event EventHandler<GridVirtualRowEventArgs> LoadVirtualRow;
        public event EventHandler<GridRowAddedEventArgs> RowAdded;
        public event EventHandler<GridRowDeletedEventArgs> RowDeleted;
        public event EventHandler<GridRowDeletingEventArgs> RowDeleting;
        public event EventHandler<GridRowDoubleClickEventArgs> RowDoubleClick;
        public event EventHandler<GridRowHeaderClickEventArgs> RowHeaderClick;
        public event EventHandler<GridRowMovedEventArgs> RowMoved;
        public event EventHandler<GridRowMovingEventArgs> RowMoving;
        public event EventHandler<GridEventArgs> SelectionChanged;

        #region Model to view

        /// <summary>Brings the view in line with the model now.</summary>
        public void ArrangeGrid()
        {
            _arrangePending = false;
            if (_arrangedVersion == _panel.Version || !IsHandleCreated)
                return;
            EndEdit(true);
            _arrangedVersion = _panel.Version;
            _syncing = true;
            try
            {
                int first = _view.FirstDisplayedScrollingRowIndex;
                int count = _panel.ViewCount;
                bool autoHeight = _panel.DefaultRowHeight <= 0;
                _view.Rows.Clear();
                ArrangeCaption();
                ArrangeColumns();
                _view.RowHeadersVisible = _panel.ShowRowHeaders;
                _view.MultiSelect = _panel.MultiSelect;
                _view.DefaultCellStyle.WrapMode = autoHeight ? DataGridViewTriState.True : DataGridViewTriState.False;
                _view.RowTemplate.MinimumHeight = Math.Max(2, _panel.MinRowHeight);
                _view.RowTemplate.Height = autoHeight ? Math.Max(22, _panel.MinRowHeight) : _panel.DefaultRowHeight;
                if (count > 0)
                    _view.RowCount = count;
                if (autoHeight)
                    FitRowHeights();
                if (first >= 0 && first < count)
                    _view.FirstDisplayedScrollingRowIndex = first;
                ApplySelection(-1);
            }
            finally
            {
                _syncing = false;
            }
        }

        /// <summary>DefaultRowHeight 0: each row as high as its longest (multi-line) text.</summary>
        private void FitRowHeights()
        {
            for (int row = 0; row < _view.RowCount; row++)
            {
                int height = _view.RowTemplate.Height;
                foreach (DataGridViewColumn column in _view.Columns)
                {
                    if (!column.Visible || column is DataGridViewCheckBoxColumn)
                        continue;
                    string text = Convert.ToString(_view[column.Index, row].FormattedValue);
                    Size size = TextRenderer.MeasureText(text, _view.Font, new Size(Math.Max(10, column.Width - 4), int.MaxValue), TextFormatFlags.WordBreak);
                    height = Math.Max(height, size.Height + 6);
                }
                _view.Rows[row].Height = height;
            }
        }

        internal void ScheduleArrange()
        {
            if (_arrangePending || !IsHandleCreated)
                return;
            _arrangePending = true;
            BeginInvoke(new MethodInvoker(ArrangeGrid));
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            ArrangeGrid();
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            _view.Focus();
        }

        protected override void OnContextMenuStripChanged(EventArgs e)
        {
            base.OnContextMenuStripChanged(e);
            _view.ContextMenuStrip = ContextMenuStrip;
        }

        private void ArrangeCaption()
        {
            GridCaption caption = _panel.Caption;
            _caption.Text = MarkupText.Strip(caption.Text);
            _caption.Height = caption.RowHeight;
            _caption.Visible = caption.Visible && !string.IsNullOrEmpty(caption.Text);
            Apply(_caption, DefaultVisualStyles.CaptionStyles.Default, _panel.DefaultVisualStyles.CaptionStyles.Default);
        }

        private static void Apply(Control control, params VisualStyle[] styles)
        {
            foreach (VisualStyle style in styles)
            {
                if (style.Background.Color1 != Color.Empty)
                    control.BackColor = style.Background.Color1;
                if (style.TextColor != Color.Empty)
                    control.ForeColor = style.TextColor;
                if (style.Font != null)
                    control.Font = style.Font;
            }
        }

        private void ArrangeColumns()
        {
            GridColumnCollection columns = _panel.Columns;
            bool rebuild = _view.Columns.Count != columns.Count;
            for (int i = 0; i < columns.Count && !rebuild; i++)
                rebuild = _view.Columns[i].Tag != columns[i] || (_view.Columns[i] is DataGridViewCheckBoxColumn) != columns[i].IsCheck;
            if (rebuild)
            {
                _view.Columns.Clear();
                foreach (GridColumn column in columns)
                {
                    DataGridViewColumn viewColumn = column.IsCheck ? (DataGridViewColumn)new DataGridViewCheckBoxColumn() : new DataGridViewTextBoxColumn();
                    viewColumn.Tag = column;
                    viewColumn.Name = column.Name;
                    viewColumn.SortMode = DataGridViewColumnSortMode.Programmatic;
                    viewColumn.Width = Math.Max(2, column.DesignWidth);
                    column.WidthSet = false;
                    _view.Columns.Add(viewColumn);
                }
            }
            foreach (GridColumn column in columns)
            {
                DataGridViewColumn viewColumn = _view.Columns[columns.IndexOf(column)];
                ColumnAutoSizeMode mode = column.AutoSizeMode != ColumnAutoSizeMode.NotSet ? column.AutoSizeMode : _panel.ColumnAutoSizeMode;
                // AllCells is mapped to DataGridView's DisplayedCells, so the width here fits only
                // the rows on screen. In the real SuperGrid, AllCells sizes the column to fit
                // every cell in it.
                viewColumn.AutoSizeMode = mode == ColumnAutoSizeMode.Fill || mode == ColumnAutoSizeMode.DisplayedCellsAndFill
                    ? DataGridViewAutoSizeColumnMode.Fill
                    : mode == ColumnAutoSizeMode.AllCells ? DataGridViewAutoSizeColumnMode.DisplayedCells : DataGridViewAutoSizeColumnMode.None;
                viewColumn.FillWeight = column.FillWeight > 0 ? column.FillWeight : 100;
                viewColumn.MinimumWidth = Math.Max(2, column.MinimumWidth);
                if (column.WidthSet)
                {
                    viewColumn.Width = Math.Max(2, column.DesignWidth);
                    column.WidthSet = false;
                }
                viewColumn.Visible = column.Visible;
                viewColumn.HeaderText = MarkupText.Strip(column.HeaderText) + (!IsFilterable(column) ? ""
                    : string.IsNullOrEmpty(column.FilterExpr) ? " \u25BE" : " \u25BE " + column.FilterDisplayValue);
                viewColumn.HeaderCell.SortGlyphDirection = _panel.SortColumn != column ? SortOrder.None
                    : _panel.SortDescending ? SortOrder.Descending : SortOrder.Ascending;
            }
            foreach (VisualStyle style in new VisualStyle[] { DefaultVisualStyles.ColumnHeaderStyles.Default, _panel.DefaultVisualStyles.ColumnHeaderStyles.Default })
            {
                if (style.Font != null)
                    _view.ColumnHeadersDefaultCellStyle.Font = style.Font;
            }
        }

        private bool IsFilterable(GridColumn column)
        {
            return _panel.EnableFiltering && column.EnableFiltering != Tbool.False && !_panel.VirtualMode;
        }

        private void ApplySelection(int columnIndex)
        {
            bool syncing = _syncing;
            _syncing = true;
            try
            {
                GridRow active = _panel.ActiveRow as GridRow;
                int column = columnIndex >= 0 && columnIndex < _view.Columns.Count && _view.Columns[columnIndex].Visible ? columnIndex : FirstVisibleColumn();
                if (active != null && active.ViewIndex >= 0 && active.ViewIndex < _view.RowCount && column >= 0)
                    _view.CurrentCell = _view[column, active.ViewIndex];
                else if (_view.CurrentCell != null)
                    _view.CurrentCell = null;
                _view.ClearSelection();
                foreach (GridElement selected in _panel.GetSelectedRows())
                {
                    int index = ((GridRow)selected).ViewIndex;
                    if (index >= 0 && index < _view.RowCount)
                        _view.Rows[index].Selected = true;
                }
            }
            finally
            {
                _syncing = syncing;
            }
        }

        internal void ShowSelection()
        {
            if (IsHandleCreated && _arrangedVersion == _panel.Version)
                ApplySelection(-1);
        }

        internal void ShowActive(GridRow row, int columnIndex)
        {
            ArrangeGrid();
            if (IsHandleCreated)
                ApplySelection(columnIndex);
        }

        internal void ScrollTo(GridRow row, bool center)
        {
            ArrangeGrid();
            int index = row.ViewIndex;
            if (!IsHandleCreated || index < 0 || index >= _view.RowCount)
                return;
            int shown = Math.Max(1, _view.DisplayedRowCount(false));
            _view.FirstDisplayedScrollingRowIndex = Math.Max(0, center ? index - shown / 2 : index);
        }

        internal void OnLoadVirtualRow(GridVirtualRowEventArgs e)
        {
            if (LoadVirtualRow != null)
                LoadVirtualRow(this, e);
        }

        internal void OnCellValueChanged(GridCellValueChangedEventArgs e)
        {
            _view.Invalidate();
            if (CellValueChanged != null)
                CellValueChanged(this, e);
        }

        #endregion

        #region Geometry

        private Rectangle ViewCellRectangle(int column, int row)
        {
            if (column < 0 || column >= _view.Columns.Count || row < 0 || row >= _view.RowCount)
                return Rectangle.Empty;
            Rectangle rect = _view.GetCellDisplayRectangle(column, row, false);
            rect.Offset(_view.Location);
            return rect;
        }

        internal Rectangle RowBounds(GridRow row)
        {
            ArrangeGrid();
            if (row.ViewIndex < 0 || row.ViewIndex >= _view.RowCount)
                return new Rectangle(0, 0, 0, _panel.DefaultRowHeight);
            Rectangle shown = _view.GetRowDisplayRectangle(row.ViewIndex, false);
            return new Rectangle(_view.Left, _view.Top + shown.Y, _view.Width, _view.Rows[row.ViewIndex].Height);
        }

        internal Rectangle CellBounds(GridCell cell)
        {
            ArrangeGrid();
            return ViewCellRectangle(cell.ColumnIndex, cell.GridRow.ViewIndex);
        }

        internal Rectangle CellScreenBounds(GridCell cell)
        {
            Rectangle rect = CellBounds(cell);
            return rect.IsEmpty || !IsHandleCreated ? rect : RectangleToScreen(rect);
        }

        internal Rectangle ColumnBounds(GridColumn column)
        {
            ArrangeGrid();
            int index = column.ColumnIndex;
            if (index < 0 || index >= _view.Columns.Count)
                return Rectangle.Empty;
            Rectangle rect = _view.GetColumnDisplayRectangle(index, false);
            rect.Offset(_view.Location);
            return rect;
        }

        internal int ColumnWidth(GridColumn column)
        {
            int index = column.ColumnIndex;
            return index >= 0 && index < _view.Columns.Count && _view.Columns[index].Tag == column ? _view.Columns[index].Width : 0;
        }

        private int FirstVisibleColumn()
        {
            for (int i = 0; i < _view.Columns.Count; i++)
            {
                if (_view.Columns[i].Visible)
                    return i;
            }
            return -1;
        }

        private MouseEventArgs ToControl(DataGridViewCellMouseEventArgs e)
        {
            Rectangle rect = e.RowIndex >= 0 && e.ColumnIndex >= 0 ? ViewCellRectangle(e.ColumnIndex, e.RowIndex) : Rectangle.Empty;
            return new MouseEventArgs(e.Button, e.Clicks, rect.X + e.X, rect.Y + e.Y, e.Delta);
        }

        #endregion

        #region View events

        private GridRow RowAt(int viewIndex) { return _panel.ViewItem(viewIndex) as GridRow; }

        private GridCell CellAt(int viewIndex, int columnIndex)
        {
            GridRow row = RowAt(viewIndex);
            return row == null || columnIndex < 0 || columnIndex >= _panel.Columns.Count ? null : row.Cells[columnIndex];
        }

        private void OnViewCellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            GridContainer item = _panel.ViewItem(e.RowIndex);
            GridColumn column = e.ColumnIndex < _panel.Columns.Count ? _panel.Columns[e.ColumnIndex] : null;
            if (column != null && column.IsCheck)
            {
                GridRow checkRow = item as GridRow;
                e.Value = checkRow != null && GridCell.IsTrue(checkRow.CellValue(e.ColumnIndex));
                return;
            }
            if (column == null || item == null)
                return;
            string prefix = e.ColumnIndex == FirstVisibleColumn() && (item.Depth > 0 || item.Rows.Count > 0)
                ? new string(' ', item.Depth * 4) + (item.Rows.Count == 0 ? "    " : item.Expanded ? "\u25BE " : "\u25B8 ")
                : "";
            GridGroup group = item as GridGroup;
            if (group != null)
            {
                e.Value = prefix.Length == 0 ? null : prefix + _panel.GroupColumns[0].HeaderText + ": " + group.PlainText + " (" + group.Rows.Count + ")";
                return;
            }
            object value = ((GridRow)item).CellValue(e.ColumnIndex);
            // Text markup is stripped to plain text in this stub, so tags such as links show as
            // their inner text. The real SuperGrid can render that markup in the cell.
            e.Value = prefix + (value == null ? column.NullString ?? _panel.NullString ?? "" : MarkupText.Strip(Convert.ToString(value)));
        }

        private void OnViewCellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            GridContainer item = _panel.ViewItem(e.RowIndex);
            if (item is GridGroup)
            {
                e.CellStyle.BackColor = SystemColors.Control;
                e.CellStyle.Font = new Font(_view.Font, FontStyle.Bold);
                return;
            }
            GridRow row = item as GridRow;
            if (row == null || e.ColumnIndex < 0 || e.ColumnIndex >= _panel.Columns.Count)
                return;
            List<VisualStyle> styles = new List<VisualStyle> { DefaultVisualStyles.CellStyles.Default, _panel.DefaultVisualStyles.CellStyles.Default };
            if (_panel.UseAlternateRowStyle && e.RowIndex % 2 == 1)
            {
                styles.Add(DefaultVisualStyles.AlternateRowCellStyles.Default);
                styles.Add(_panel.DefaultVisualStyles.AlternateRowCellStyles.Default);
            }
            styles.Add(_panel.Columns[e.ColumnIndex].CellStyles.Default);
            styles.Add(row.CellStyles.Default);
            foreach (VisualStyle style in styles)
            {
                if (style.Background.Color1 != Color.Empty)
                    e.CellStyle.BackColor = style.Background.Color1;
                if (style.TextColor != Color.Empty)
                    e.CellStyle.ForeColor = style.TextColor;
                if (style.Font != null)
                    e.CellStyle.Font = style.Font;
                if (style.Alignment != Alignment.NotSet)
                    e.CellStyle.Alignment = style.Alignment == Alignment.MiddleCenter ? DataGridViewContentAlignment.MiddleCenter
                        : style.Alignment == Alignment.TopLeft ? DataGridViewContentAlignment.TopLeft : DataGridViewContentAlignment.MiddleLeft;
            }
            string text = Convert.ToString(row.CellValue(e.ColumnIndex));
            if (row.IsInsertRow)
                e.CellStyle.ForeColor = SystemColors.GrayText;
            else if (text.IndexOf("<a", StringComparison.OrdinalIgnoreCase) >= 0)
                e.CellStyle.ForeColor = Color.Blue;
        }

        private void OnViewRowPostPaint(object sender, DataGridViewRowPostPaintEventArgs e)
        {
            GridRow row = RowAt(e.RowIndex);
            if (!_panel.ShowRowGridIndex || !_panel.ShowRowHeaders || row == null || row.IsInsertRow)
                return;
            Rectangle header = new Rectangle(e.RowBounds.Left, e.RowBounds.Top, _view.RowHeadersWidth - 4, e.RowBounds.Height);
            TextRenderer.DrawText(e.Graphics, (row.FullIndex + 1).ToString(), _view.Font, header, SystemColors.ControlText,
                TextFormatFlags.Right | TextFormatFlags.VerticalCenter);
        }

        private void RaiseCellEvent(EventHandler<GridCellEventArgs> handler, int viewIndex, int columnIndex)
        {
            GridCell cell = CellAt(viewIndex, columnIndex);
            if (handler != null && cell != null)
                handler(this, new GridCellEventArgs(_panel, cell));
        }

        private void OnViewMouseDown(object sender, MouseEventArgs e)
        {
            DataGridView.HitTestInfo hit = _view.HitTest(e.X, e.Y);
            GridRow row = RowAt(hit.RowIndex);
            _dragRow = hit.Type == DataGridViewHitTestType.RowHeader && e.Button == MouseButtons.Left
                && _panel.RowDragBehavior != RowDragBehavior.None && row != null && !row.IsInsertRow ? row : null;
        }

        private void OnViewMouseUp(object sender, MouseEventArgs e)
        {
            GridRow dragged = _dragRow;
            _dragRow = null;
            GridRow target = RowAt(_view.HitTest(e.X, e.Y).RowIndex);
            if (dragged != null && target != null && target != dragged)
                MoveRow(dragged, target);
        }

        private void OnViewCellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            GridRow row = RowAt(e.RowIndex);
            if (row != null && !row.IsInsertRow && e.Button == MouseButtons.Right && !row.Selected && e.ColumnIndex >= 0)
            {
                _panel.Activate(row, e.ColumnIndex);
                OnSelectionChanged();
            }
        }

        private void OnViewCellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            GridContainer item = _panel.ViewItem(e.RowIndex);
            if (item == null || e.ColumnIndex < 0)
                return;
            if (e.Button == MouseButtons.Left && (item is GridGroup
                || (item.Rows.Count > 0 && e.ColumnIndex == FirstVisibleColumn() && e.X < (item.Depth + 1) * TreeIndent)))
            {
                item.Expanded = !item.Expanded;
                _panel.StructureChanged();
                return;
            }
            GridCell cell = CellAt(e.RowIndex, e.ColumnIndex);
            if (cell == null || e.Button != MouseButtons.Left)
                return;
            GridCellClickEventArgs args = new GridCellClickEventArgs(_panel, cell, ToControl(e));
            if (CellClick != null)
                CellClick(this, args);
            if (args.Cancel || !CanEdit(cell))
                return;
            MouseEditMode mode = _panel.MouseEditMode;
            if (cell.GridColumn.IsCheck)
                SetValueByUser(cell, !GridCell.IsTrue(cell.Value));
            else if (mode == MouseEditMode.SingleClick || mode == MouseEditMode.OnMouseDown || mode == MouseEditMode.EditOnEnter)
                BeginEdit(cell);
        }

        private void OnViewCellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            GridCell cell = CellAt(e.RowIndex, e.ColumnIndex);
            if (cell == null || e.Button != MouseButtons.Left)
                return;
            MouseEventArgs mouse = ToControl(e);
            if (CellDoubleClick != null)
                CellDoubleClick(this, new GridCellDoubleClickEventArgs(_panel, cell, mouse));
            if (RowDoubleClick != null)
                RowDoubleClick(this, new GridRowDoubleClickEventArgs(_panel, cell.GridRow, mouse));
            MouseEditMode mode = _panel.MouseEditMode;
            if ((mode == MouseEditMode.Standard || mode == MouseEditMode.DoubleClick || mode == MouseEditMode.DblClick)
                && CanEdit(cell) && !cell.GridColumn.IsCheck && cell.GridRow.GridPanel == _panel)
                BeginEdit(cell);
        }

        private void OnViewCellMouseUp(object sender, DataGridViewCellMouseEventArgs e)
        {
            GridCell cell = CellAt(e.RowIndex, e.ColumnIndex);
            if (cell != null && CellMouseUp != null)
                CellMouseUp(this, new GridCellMouseEventArgs(_panel, cell, ToControl(e)));
        }

        /// <summary>Row header clicks, found by hit test (Mono raises no RowHeaderMouseClick).</summary>
        private void OnViewMouseClick(object sender, MouseEventArgs e)
        {
            DataGridView.HitTestInfo hit = _view.HitTest(e.X, e.Y);
            GridRow row = hit.Type == DataGridViewHitTestType.RowHeader ? RowAt(hit.RowIndex) : null;
            if (row != null && !row.IsInsertRow && RowHeaderClick != null)
                RowHeaderClick(this, new GridRowHeaderClickEventArgs(_panel, row));
        }

        private void OnViewColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.ColumnIndex < 0 || e.ColumnIndex >= _panel.Columns.Count)
                return;
            GridColumn column = _panel.Columns[e.ColumnIndex];
            int width = _view.Columns[e.ColumnIndex].Width;
            if (IsFilterable(column) && (e.Button == MouseButtons.Right || e.X > width - 20))
                ShowFilterPopup(column);
            else if (e.Button == MouseButtons.Left && _panel.ColumnHeaderClickBehavior == ColumnHeaderClickBehavior.SortAndReorder
                && column.ColumnSortMode != ColumnSortMode.None && !_panel.VirtualMode)
            {
                _panel.SortDescending = _panel.SortColumn == column && !_panel.SortDescending;
                _panel.SortColumn = _panel.SortColumn == column && !_panel.SortDescending ? null : column;
                _panel.StructureChanged();
            }
        }

        private void OnViewSelectionChanged(object sender, EventArgs e)
        {
            if (_syncing)
                return;
            foreach (GridElement selected in _panel.GetSelectedRows())
                ((GridRow)selected).Selected = false;
            foreach (DataGridViewRow viewRow in _view.SelectedRows)
            {
                GridRow row = RowAt(viewRow.Index);
                if (row != null && !row.IsInsertRow)
                    row.Selected = true;
            }
            OnSelectionChanged();
        }

        private void OnSelectionChanged()
        {
            if (SelectionChanged != null)
                SelectionChanged(this, new GridEventArgs(_panel));
        }

        private void OnViewCurrentCellChanged(object sender, EventArgs e)
        {
            if (_syncing)
                return;
            GridRow row = _view.CurrentCell == null ? null : RowAt(_view.CurrentCell.RowIndex);
            _panel.ActiveGridRow = row != null && !row.IsInsertRow ? row : null;
        }

        private void OnViewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete && _panel.AllowRowDelete)
            {
                DeleteSelectedRows();
                e.Handled = true;
            }
            else if (e.KeyCode == Keys.F2 && _view.CurrentCell != null)
            {
                GridCell cell = CellAt(_view.CurrentCell.RowIndex, _view.CurrentCell.ColumnIndex);
                if (cell != null && CanEdit(cell))
                    BeginEdit(cell);
                e.Handled = true;
            }
        }

        #endregion

        #region Editing, adding, deleting, moving

        private bool CanEdit(GridCell cell)
        {
            GridColumn column = cell.GridColumn;
            // VirtualMode turns editing off in this stub. Sorting and filtering are also off in
            // that mode (see IsFilterable and the column header click). The real SuperGrid can
            // edit, sort and filter virtual rows.
            return column != null && _panel.AllowEdit && column.AllowEdit && !column.IsLabel && !_panel.VirtualMode;
        }

        private void BeginEdit(GridCell cell)
        {
            EndEdit(true);
            GridColumn column = cell.GridColumn;
            Control editor = column.EditControl as Control;
            Rectangle rect = CellBounds(cell);
            if (editor == null || rect.IsEmpty)
                return;
            if (_hookedEditors.Add(editor))
            {
                editor.Visible = false;
                Controls.Add(editor);
                editor.KeyDown += OnEditorKeyDown;
                editor.Leave += (s, e) => EndEdit(true);
                ComboBox combo = editor as ComboBox;
                if (combo != null)
                    combo.SelectionChangeCommitted += (s, e) => BeginInvoke(new MethodInvoker(() => EndEdit(true)));
            }
            column.EditControl.EditorValue = cell.Value;
            _editCell = cell;
            _editor = editor;
            editor.Bounds = rect;
            editor.Visible = true;
            editor.BringToFront();
            editor.Focus();
            TextBoxBase text = editor as TextBoxBase;
            if (text != null)
                text.SelectAll();
        }

        private void OnEditorKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Escape)
            {
                EndEdit(e.KeyCode == Keys.Enter);
                e.Handled = true;
                e.SuppressKeyPress = true;
            }
        }

        private void EndEdit(bool commit)
        {
            if (_editCell == null)
                return;
            GridCell cell = _editCell;
            Control editor = _editor;
            _editCell = null;
            _editor = null;
            object value = ((IGridCellEditControl)editor).EditorValue;
            bool hadFocus = editor.ContainsFocus;
            editor.Visible = false;
            if (hadFocus)
                _view.Focus();
            if (commit)
                SetValueByUser(cell, value);
        }

        /// <summary>A value the user entered; in the insert row it commits a new row.</summary>
        private void SetValueByUser(GridCell cell, object value)
        {
            if (Convert.ToString(cell.Value) == Convert.ToString(value))
                return;
            GridRow row = cell.GridRow;
            if (!row.IsInsertRow)
            {
                cell.SetValue(value, DataContext.CellEdit);
                return;
            }
            cell.Value = value;
            GridRow added = new GridRow();
            foreach (GridCell insertCell in row.Cells)
                added.Cells.Add(new GridCell(insertCell.Value));
            _panel.Rows.Add(added);
            if (RowAdded != null)
                RowAdded(this, new GridRowAddedEventArgs(_panel, added.Index));
        }

        private void DeleteSelectedRows()
        {
            List<GridRow> rows = _panel.GetSelectedRows().Cast<GridRow>().ToList();
            GridRow active = _panel.ActiveRow as GridRow;
            if (rows.Count == 0 && active != null)
                rows.Add(active);
            if (rows.Count == 0)
                return;
            GridRowDeletingEventArgs args = new GridRowDeletingEventArgs(_panel);
            if (RowDeleting != null)
                RowDeleting(this, args);
            if (args.Cancel)
                return;
            foreach (GridRow row in rows)
            {
                GridContainer parent = row.Parent as GridContainer;
                if (parent != null)
                    parent.Rows.Remove(row);
            }
            if (RowDeleted != null)
                RowDeleted(this, new GridRowDeletedEventArgs(_panel));
        }

        /// <summary>Drag and drop of a row onto another of the same parent: it takes that row's place.</summary>
        private void MoveRow(GridRow row, GridRow target)
        {
            GridContainer parent = row.Parent as GridContainer;
            if (parent == null || target.Parent != parent || target.IsInsertRow)
                return;
            GridRowMovingEventArgs args = new GridRowMovingEventArgs(_panel, row, target.FullIndex);
            if (RowMoving != null)
                RowMoving(this, args);
            if (args.Cancel)
                return;
            int destination = target.Index;
            parent.Rows.Remove(row);
            parent.Rows.Insert(destination, row);
            _panel.Activate(row, -1);
            if (RowMoved != null)
                RowMoved(this, new GridRowMovedEventArgs(_panel, parent, row));
        }

        #endregion

        #region Filter popup

        private void ShowFilterPopup(GridColumn column)
        {
            CloseFilterPopup(column);
            FilterPopup popup = column.Popup;
            if (FilterPopupLoaded != null)
                FilterPopupLoaded(this, new GridFilterPopupLoadedEventArgs(_panel, column, popup));

            // The popup here is only a text box, an optional hosted control and a Show all button.
            // The real SuperGrid filter popup also lists the column's values to pick from.
            Panel host = new Panel { Size = new Size(240, popup.Control == null ? 60 : 260) };
            TextBox text = new TextBox { Dock = DockStyle.Top };
            text.KeyDown += (s, e) =>
            {
                if (e.KeyCode != Keys.Enter)
                    return;
                column.FilterDisplayValue = text.Text;
                column.FilterExpr = text.Text.Length == 0 ? null : FilterExpression.IndexOf(text.Text, column);
            };
            Button showAll = new Button { Text = "Show all", Dock = DockStyle.Bottom };
            showAll.Click += (s, e) =>
            {
                column.FilterDisplayValue = null;
                column.FilterExpr = null;
            };
            if (popup.Control != null)
            {
                popup.Control.Dock = DockStyle.Fill;
                host.Controls.Add(popup.Control);
            }
            host.Controls.Add(showAll);
            host.Controls.Add(text);

            ToolStripControlHost item = new ToolStripControlHost(host) { AutoSize = false, Size = host.Size };
            ToolStripDropDown dropDown = new ToolStripDropDown();
            dropDown.Items.Add(item);
            dropDown.Closed += (s, e) =>
            {
                if (popup.Control != null)
                    host.Controls.Remove(popup.Control);
                if (_filterDropDown == dropDown)
                    _filterDropDown = null;
            };
            _filterDropDown = dropDown;
            _filterColumn = column;
            Rectangle header = _view.GetCellDisplayRectangle(column.ColumnIndex, -1, false);
            dropDown.Show(_view, new Point(header.Left, header.Bottom));
            text.Focus();
        }

        internal void CloseFilterPopup(GridColumn column)
        {
            if (_filterDropDown != null && _filterColumn == column)
                _filterDropDown.Close();
        }

        #endregion
    }
}
