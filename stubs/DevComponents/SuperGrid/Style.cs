// Stand-in for the DotNetBar control suite: the SuperGrid style objects (look-only values the grid
// maps onto its cell colours, fonts and alignment).
using System.Drawing;

namespace DevComponents.DotNetBar.SuperGrid.Style
{
    /// <summary>
    /// Holds grid look settings as plain property bags with no drawing or change notification.
    /// DefaultVisualStyles creates one CellVisualStyles set per grid area, plus a panel style, when
    /// it is constructed and never replaces them, so callers change styles by editing these objects
    /// in place. A VisualStyle's Background is never null, because a null assignment is replaced
    /// with a new Background.
    /// </summary>
    public class Background
    {
        public Background() { }
        public Background(Color color1) { Color1 = color1; }
        public Color Color1 { get; set; }
    }

    public class BorderColor
    {
        public Color Top { get; set; }
        public Color Left { get; set; }
        public Color Right { get; set; }
        public Color Bottom { get; set; }
    }

    public class BorderPattern
    {
        public LinePattern Top { get; set; }
        public LinePattern Left { get; set; }
        public LinePattern Right { get; set; }
        public LinePattern Bottom { get; set; }
    }

    public class VisualStyle
    {
        private Background _background = new Background();

        public Alignment Alignment { get; set; }
        public Tbool AllowWrap { get; set; }
        public Background Background { get { return _background; } set { _background = value ?? new Background(); } }
        public BorderColor BorderColor { get; set; }
        public BorderPattern BorderPattern { get; set; }
        public Font Font { get; set; }
        public Alignment ImageAlignment { get; set; }
        public Color TextColor { get; set; }
    }

    public class CellVisualStyle : VisualStyle { }

    public class CellVisualStyles
    {
        private readonly CellVisualStyle _default = new CellVisualStyle();
        private readonly CellVisualStyle _empty = new CellVisualStyle();
        private readonly CellVisualStyle _mouseOver = new CellVisualStyle();
        private readonly CellVisualStyle _readOnlyMouseOver = new CellVisualStyle();
        private readonly CellVisualStyle _selected = new CellVisualStyle();

        public CellVisualStyle Default { get { return _default; } }
        public CellVisualStyle Empty { get { return _empty; } }
        public CellVisualStyle MouseOver { get { return _mouseOver; } }
        public CellVisualStyle ReadOnlyMouseOver { get { return _readOnlyMouseOver; } }
        public CellVisualStyle Selected { get { return _selected; } }
    }

    public class BaseTreeButtonVisualStyle
    {
        public Color BorderColor { get; set; }
        public Color LineColor { get; set; }
    }

    public class TreeButtonStyle
    {
        public BaseTreeButtonVisualStyle CollapseButton { get; set; }
        public BaseTreeButtonVisualStyle ExpandButton { get; set; }
    }

    public class GridPanelVisualStyle : VisualStyle
    {
        private readonly TreeButtonStyle _square = new TreeButtonStyle();

        public TreeButtonStyle SquareTreeButtonStyle { get { return _square; } }
        public Color TreeLineColor { get; set; }
    }

    public class DefaultVisualStyles
    {
        private readonly CellVisualStyles _alternate = new CellVisualStyles();
        private readonly CellVisualStyles _caption = new CellVisualStyles();
        private readonly CellVisualStyles _cell = new CellVisualStyles();
        private readonly CellVisualStyles _columnHeader = new CellVisualStyles();
        private readonly CellVisualStyles _row = new CellVisualStyles();
        private readonly GridPanelVisualStyle _gridPanel = new GridPanelVisualStyle();

        public CellVisualStyles AlternateRowCellStyles { get { return _alternate; } }
        public CellVisualStyles CaptionStyles { get { return _caption; } }
        public CellVisualStyles CellStyles { get { return _cell; } }
        public CellVisualStyles ColumnHeaderStyles { get { return _columnHeader; } }
        public CellVisualStyles RowStyles { get { return _row; } }
        public GridPanelVisualStyle GridPanelStyle { get { return _gridPanel; } }
    }
}
