// Stand-in for the DotNetBar control suite: the SuperGrid enums (used values plus a default).
namespace DevComponents.DotNetBar.SuperGrid
{
    public enum ColumnAutoSizeMode { NotSet, None, AllCells, DisplayedCellsAndFill, Fill }
    public enum ColumnHeaderClickBehavior { SortAndReorder, None, Select, NoSelect, SingleClick }
    public enum ColumnSortMode { Single, None, Multiple }
    public enum GroupBoxEffects { NotSet, None }
    public enum ImageVisibility { NotSet, Auto, Always, Visible }
    public enum MouseEditMode { Standard, None, SingleClick, DoubleClick, DblClick, EditOnEnter, OnMouseDown }
    public enum RelativeSelection { None, NoSelection, ActiveCell, FirstCell, New, Parent }
    public enum RowDragBehavior { None, ConditionalRow, GroupMove }
    public enum DataContext { Default, CellEdit }
    public enum SelectionGranularity { Cell, Row, RowWithCellHighlight }
}

namespace DevComponents.DotNetBar.SuperGrid.Style
{
    public enum Alignment { NotSet, TopLeft, MiddleLeft, MiddleCenter }
    public enum CellHighlightMode { NotSet, None }
    public enum LinePattern { NotSet, None, Solid, DashDot, DashDotDot }
    public enum Tbool { NotSet, True, False }
}
