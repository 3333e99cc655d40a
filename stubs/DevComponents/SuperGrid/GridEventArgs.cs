// Stand-in for the DotNetBar control suite: the SuperGrid event arguments.
using System;
using System.Windows.Forms;

namespace DevComponents.DotNetBar.SuperGrid
{
    public class GridEventArgs : EventArgs
    {
        public GridEventArgs(GridPanel gridPanel) { GridPanel = gridPanel; }
        public GridPanel GridPanel { get; private set; }
    }

    public class GridCellEventArgs : GridEventArgs
    {
        public GridCellEventArgs(GridPanel gridPanel, GridCell gridCell) : base(gridPanel) { GridCell = gridCell; }
        public GridCell GridCell { get; private set; }
    }

    public class GridCellMouseEventArgs : GridCellEventArgs
    {
        public GridCellMouseEventArgs(GridPanel gridPanel, GridCell gridCell, MouseEventArgs e) : base(gridPanel, gridCell) { MouseEventArgs = e; }
        public MouseEventArgs MouseEventArgs { get; private set; }
    }

    public class GridCellClickEventArgs : GridCellMouseEventArgs
    {
        public GridCellClickEventArgs(GridPanel gridPanel, GridCell gridCell, MouseEventArgs e) : base(gridPanel, gridCell, e) { }
        public bool Cancel { get; set; }
    }

    public class GridCellDoubleClickEventArgs : GridCellMouseEventArgs
    {
        public GridCellDoubleClickEventArgs(GridPanel gridPanel, GridCell gridCell, MouseEventArgs e) : base(gridPanel, gridCell, e) { }
    }

    public class GridCellValueChangedEventArgs : GridCellEventArgs
    {
        public GridCellValueChangedEventArgs(GridPanel gridPanel, GridCell gridCell, object oldValue, object newValue, DataContext dataContext)
            : base(gridPanel, gridCell)
        {
            OldValue = oldValue;
            NewValue = newValue;
            DataContext = dataContext;
        }

        public object OldValue { get; private set; }
        public object NewValue { get; private set; }
        public DataContext DataContext { get; private set; }
    }

    public class GridRowAddedEventArgs : GridEventArgs
    {
        public GridRowAddedEventArgs(GridPanel gridPanel, int index) : base(gridPanel) { Index = index; }
        public int Index { get; private set; }
    }

    public class GridRowDeletingEventArgs : GridEventArgs
    {
        public GridRowDeletingEventArgs(GridPanel gridPanel) : base(gridPanel) { }
        public bool Cancel { get; set; }
    }

    public class GridRowDeletedEventArgs : GridEventArgs
    {
        public GridRowDeletedEventArgs(GridPanel gridPanel) : base(gridPanel) { }
    }

    public class GridRowDoubleClickEventArgs : GridEventArgs
    {
        public GridRowDoubleClickEventArgs(GridPanel gridPanel, GridRow gridRow, MouseEventArgs e) : base(gridPanel)
        {
            GridRow = gridRow;
            MouseEventArgs = e;
        }

        public GridRow GridRow { get; private set; }
        public MouseEventArgs MouseEventArgs { get; private set; }
        public bool Cancel { get; set; }
    }

    public class GridRowHeaderClickEventArgs : GridEventArgs
    {
        public GridRowHeaderClickEventArgs(GridPanel gridPanel, GridRow gridRow) : base(gridPanel) { GridRow = gridRow; }
        public GridRow GridRow { get; private set; }
    }

    public class GridRowMovingEventArgs : GridEventArgs
    {
        public GridRowMovingEventArgs(GridPanel gridPanel, GridRow gridRow, int destIndex) : base(gridPanel)
        {
            GridRow = gridRow;
            DestIndex = destIndex;
        }

        public GridRow GridRow { get; private set; }
        /// <summary>FullIndex of the row the dragged row is dropped on (its place after the move).</summary>
        public int DestIndex { get; private set; }
        public bool Cancel { get; set; }
    }

    public class GridRowMovedEventArgs : GridEventArgs
    {
        public GridRowMovedEventArgs(GridPanel gridPanel, GridContainer gridContainer, GridRow gridRow) : base(gridPanel)
        {
            GridContainer = gridContainer;
            GridRow = gridRow;
        }

        public GridContainer GridContainer { get; private set; }
        public GridRow GridRow { get; private set; }
    }

    public class GridVirtualRowEventArgs : GridEventArgs
    {
        public GridVirtualRowEventArgs(GridPanel gridPanel, GridRow gridRow, int index) : base(gridPanel)
        {
            GridRow = gridRow;
            Index = index;
        }

        public GridRow GridRow { get; private set; }
        public int Index { get; private set; }
    }

    public class GridFilterPopupLoadedEventArgs : GridEventArgs
    {
        public GridFilterPopupLoadedEventArgs(GridPanel gridPanel, GridColumn gridColumn, FilterPopup filterPopup) : base(gridPanel)
        {
            GridColumn = gridColumn;
            FilterPopup = filterPopup;
        }

        public GridColumn GridColumn { get; private set; }
        public FilterPopup FilterPopup { get; private set; }
    }
}
