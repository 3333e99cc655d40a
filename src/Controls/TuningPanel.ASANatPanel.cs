/*
 * Builds the NAT rule area of the tuning panel at run time. It creates three read-only grids for
 * dynamic, static and twice NAT, gives each one a tab page, and places those tab pages in
 * tabControl2, which in turn sits in tableLayoutPanel3. The three grids take the same background
 * and border style objects and hook the same mouse and row-header handlers. Only their column sets
 * differ. The method assigns to tabControl2, tableLayoutPanel3 and components without creating
 * them, so all three must exist before CreateASANatPanel runs.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DalneTec.View;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.SuperGrid;
using DevComponents.DotNetBar.SuperGrid.Style;

namespace DalneTec.Controls {
    public partial class TuningPanel : UserControl, ITuningView {
        /// <summary>
        /// Call it once the designer fields are built. It rebuilds the tab strip from scratch:
        /// Tabs.Clear below removes any earlier tab items, so afterwards the strip holds exactly
        /// these three tabs.
        /// </summary>
        public void CreateASANatPanel() {
            // Each tab needs two paired objects: a TabControlPanel that hosts the grid and a
            // TabItem that is the clickable tab header. They are linked to each other further
            // down.
            tabASADynamicNatControlPanel = new TabControlPanel();
            tabASAStaticNatControlPanel = new TabControlPanel();
            tabASATwiceNatControlPanel = new TabControlPanel();

            // Passing components registers each tab item with the control's component container,
            // following the usual designer pattern.
            tabASADynamicNat = new TabItem(components);
            tabASAStaticNat = new TabItem(components);
            tabASATwiceNat = new TabItem(components);

            // These are the three grids shown on the tabs. Their columns are defined one by one
            // below, and the Name of each column is how it is identified apart from its visible
            // header text.
            sgCiscoASADynamicNat = new SuperGridControl();
            sgCiscoASAStaticNat = new SuperGridControl();
            sgCiscoASATwiceNat = new SuperGridControl();

            // These style objects are built once and then assigned to all three grids, so every
            // tab shows the same alternating-row, cell and panel shades.
            DevComponents.DotNetBar.SuperGrid.Style.Background alternateRowBackground = new DevComponents.DotNetBar.SuperGrid.Style.Background();
            DevComponents.DotNetBar.SuperGrid.Style.Background cellBackground = new DevComponents.DotNetBar.SuperGrid.Style.Background();
            DevComponents.DotNetBar.SuperGrid.Style.Background gridPanelBackground = new DevComponents.DotNetBar.SuperGrid.Style.Background();

            alternateRowBackground.Color1 = Color.FromArgb(237, 237, 237);
            cellBackground.Color1 = Color.FromArgb(249, 249, 249);
            gridPanelBackground.Color1 = Color.FromArgb(241, 241, 241);

            // All four border edges get the same grey and a solid line. Any edge left unset would
            // fall back to the grid's own default.
            DevComponents.DotNetBar.SuperGrid.Style.BorderColor gridBorderColor = new DevComponents.DotNetBar.SuperGrid.Style.BorderColor();
            DevComponents.DotNetBar.SuperGrid.Style.BorderPattern gridBorderPattern = new DevComponents.DotNetBar.SuperGrid.Style.BorderPattern();

            gridBorderColor.Bottom = Color.FromArgb(156, 156, 156);
            gridBorderColor.Left = Color.FromArgb(156, 156, 156);
            gridBorderColor.Right = Color.FromArgb(156, 156, 156);
            gridBorderColor.Top = Color.FromArgb(156, 156, 156);
            gridBorderPattern.Bottom = LinePattern.Solid;
            gridBorderPattern.Left = LinePattern.Solid;
            gridBorderPattern.Right = LinePattern.Solid;
            gridBorderPattern.Top = LinePattern.Solid;

            // The dynamic NAT grid follows. The static and twice NAT grids repeat this same block
            // of settings with their own names and column sets.
            sgCiscoASADynamicNat.BackColor = Color.White;
            sgCiscoASADynamicNat.DefaultVisualStyles.AlternateRowCellStyles.Default.Background = alternateRowBackground;
            sgCiscoASADynamicNat.DefaultVisualStyles.CellStyles.Default.Background = cellBackground;
            // A separate Font instance is created for each grid's column headers, using Arial at 9
            // points.
            sgCiscoASADynamicNat.DefaultVisualStyles.ColumnHeaderStyles.Default.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte) (0)));
            sgCiscoASADynamicNat.DefaultVisualStyles.GridPanelStyle.Background = gridPanelBackground;
            sgCiscoASADynamicNat.DefaultVisualStyles.GridPanelStyle.BorderColor = gridBorderColor;
            sgCiscoASADynamicNat.DefaultVisualStyles.GridPanelStyle.BorderPattern = gridBorderPattern;
            // Because Dock is Fill, the grid is stretched over its tab panel. The Location and
            // Size set here are starting values that docking replaces.
            sgCiscoASADynamicNat.Dock = DockStyle.Fill;
            sgCiscoASADynamicNat.FilterExprColors.SysFunction = Color.DarkRed;
            sgCiscoASADynamicNat.ForeColor = Color.Black;
            sgCiscoASADynamicNat.LicenseKey = "YOUR-SUPERGRID-LICENSE-KEY";
            sgCiscoASADynamicNat.Location = new Point(1, 1);
            sgCiscoASADynamicNat.Margin = new Padding(3, 4, 3, 4);
            sgCiscoASADynamicNat.Name = "sgCiscoASADynamicNat";
            // The caption row is hidden and has no text, so the column headers are the first thing
            // shown in the grid.
            sgCiscoASADynamicNat.PrimaryGrid.Caption.RowHeight = 30;
            sgCiscoASADynamicNat.PrimaryGrid.Caption.Text = "";
            sgCiscoASADynamicNat.PrimaryGrid.Caption.Visible = false;
            // With AllCells, each column's width fits the widest of its header and every cell.
            sgCiscoASADynamicNat.PrimaryGrid.ColumnAutoSizeMode = ColumnAutoSizeMode.AllCells;
            // With None, clicking a column header does nothing, so the rows are not re-sorted or
            // selected that way.
            sgCiscoASADynamicNat.PrimaryGrid.ColumnHeaderClickBehavior = ColumnHeaderClickBehavior.None;

            // The first column, nIndex, has no header text and is hidden. Each row can carry this
            // value without the user seeing it.
            var col1 = new GridColumn();
            col1.AllowEdit = false;
            col1.Name = "nIndex";
            col1.Visible = false;
            sgCiscoASADynamicNat.PrimaryGrid.Columns.Add(col1);

            // The visible columns appear left to right in the order they are added: real
            // interface, mapped interface, real address, mapped address, then comment.
            var col2 = new GridColumn();
            col2.AllowEdit = false;
            col2.HeaderText = "Real Interface";
            col2.Name = "strRealIF";
            col2.Visible = true;
            sgCiscoASADynamicNat.PrimaryGrid.Columns.Add(col2);

            var col3 = new GridColumn();
            col3.AllowEdit = false;
            col3.HeaderText = "Mapped Interface";
            col3.Name = "strMappedIF";
            col3.Visible = true;
            sgCiscoASADynamicNat.PrimaryGrid.Columns.Add(col3);

            var col4 = new GridColumn();
            col4.AllowEdit = false;
            col4.HeaderText = "Real Address";
            col4.Name = "strRealAddr";
            col4.Visible = true;
            sgCiscoASADynamicNat.PrimaryGrid.Columns.Add(col4);

            var col5 = new GridColumn();
            col5.AllowEdit = false;
            col5.HeaderText = "Mapped Address";
            col5.Name = "strMappedAddr";
            col5.Visible = true;
            sgCiscoASADynamicNat.PrimaryGrid.Columns.Add(col5);

            // In this grid the comment column is named listCommentLine. The static and twice NAT
            // grids use strComment for the same header.
            var col6 = new GridColumn();
            col6.AllowEdit = false;
            col6.HeaderText = "Comment";
            col6.Name = "listCommentLine";
            col6.Visible = true;
            sgCiscoASADynamicNat.PrimaryGrid.Columns.Add(col6);
    
            sgCiscoASADynamicNat.PrimaryGrid.DefaultRowHeight = 0;
            // Text in every cell is left-aligned and centred vertically.
            sgCiscoASADynamicNat.PrimaryGrid.DefaultVisualStyles.CellStyles.Default.Alignment = Alignment.MiddleLeft;
            // InitialSelection None keeps the grid from selecting a row when it is first shown.
            sgCiscoASADynamicNat.PrimaryGrid.InitialSelection = RelativeSelection.None;
            // Single-click edit mode is switched on, but AllowEdit is false on every column, so
            // cells still cannot be edited.
            sgCiscoASADynamicNat.PrimaryGrid.MouseEditMode = MouseEditMode.SingleClick;
            // With MultiSelect off, the user can select at most one row at a time.
            sgCiscoASADynamicNat.PrimaryGrid.MultiSelect = false;
            // The row headers show each row's index number.
            sgCiscoASADynamicNat.PrimaryGrid.ShowRowGridIndex = true;
            sgCiscoASADynamicNat.PrimaryGrid.UseAlternateRowStyle = true;
            // The size 1018 by 199 is the tab panel's 1020 by 201 minus the panel's 1-pixel
            // padding on each side (1020 − 2 = 1018, 201 − 2 = 199). Location (1,1) is the
            // top-left corner inside that padding.
            sgCiscoASADynamicNat.Size = new Size(1018, 199);
            sgCiscoASADynamicNat.TabIndex = 11;
            // The grids reuse the hover handlers named sgPolicy_. The grid that raised the event
            // reaches the handler as the sender.
            sgCiscoASADynamicNat.CellMouseEnter += sgPolicy_CellMouseEnter;
            sgCiscoASADynamicNat.CellMouseLeave += sgPolicy_CellMouseLeave;
            // A click on a row header in any of the three NAT grids goes to the single handler
            // sgNATRule_RowHeaderClick.
            sgCiscoASADynamicNat.RowHeaderClick += sgNATRule_RowHeaderClick;

            // The static NAT grid uses the same style objects and settings as the dynamic grid,
            // but has nine columns.
            sgCiscoASAStaticNat.BackColor = Color.White;
            sgCiscoASAStaticNat.DefaultVisualStyles.AlternateRowCellStyles.Default.Background = alternateRowBackground;
            sgCiscoASAStaticNat.DefaultVisualStyles.CellStyles.Default.Background = cellBackground;
            sgCiscoASAStaticNat.DefaultVisualStyles.ColumnHeaderStyles.Default.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte) (0)));
            sgCiscoASAStaticNat.DefaultVisualStyles.GridPanelStyle.Background = gridPanelBackground;
            sgCiscoASAStaticNat.DefaultVisualStyles.GridPanelStyle.BorderColor = gridBorderColor;
            sgCiscoASAStaticNat.DefaultVisualStyles.GridPanelStyle.BorderPattern = gridBorderPattern;
            sgCiscoASAStaticNat.Dock = DockStyle.Fill;
            sgCiscoASAStaticNat.FilterExprColors.SysFunction = Color.DarkRed;
            sgCiscoASAStaticNat.ForeColor = Color.Black;
            sgCiscoASAStaticNat.LicenseKey = "YOUR-SUPERGRID-LICENSE-KEY";
            sgCiscoASAStaticNat.Location = new Point(1, 1);
            sgCiscoASAStaticNat.Margin = new Padding(3, 4, 3, 4);
            sgCiscoASAStaticNat.Name = "sgCiscoASAStaticNat";
            sgCiscoASAStaticNat.PrimaryGrid.Caption.RowHeight = 30;
            sgCiscoASAStaticNat.PrimaryGrid.Caption.Text = "";
            sgCiscoASAStaticNat.PrimaryGrid.Caption.Visible = false;
            sgCiscoASAStaticNat.PrimaryGrid.ColumnAutoSizeMode = ColumnAutoSizeMode.AllCells;
            sgCiscoASAStaticNat.PrimaryGrid.ColumnHeaderClickBehavior = ColumnHeaderClickBehavior.None;

            // It starts with the same hidden nIndex column and the same two interface and two
            // address columns as the dynamic grid. Protocol, port and comment columns follow.
            var col7 = new GridColumn();
            col7.AllowEdit = false;
            col7.Name = "nIndex";
            col7.Visible = false;
            sgCiscoASAStaticNat.PrimaryGrid.Columns.Add(col7);

            var col8 = new GridColumn();
            col8.AllowEdit = false;
            col8.HeaderText = "Real Interface";
            col8.Name = "strRealIF";
            col8.Visible = true;
            sgCiscoASAStaticNat.PrimaryGrid.Columns.Add(col8);

            var col9 = new GridColumn();
            col9.AllowEdit = false;
            col9.HeaderText = "Mapped Interface";
            col9.Name = "strMappedIF";
            col9.Visible = true;
            sgCiscoASAStaticNat.PrimaryGrid.Columns.Add(col9);

            var col10 = new GridColumn();
            col10.AllowEdit = false;
            col10.HeaderText = "Real Address";
            col10.Name = "strRealAddr";
            col10.Visible = true;
            sgCiscoASAStaticNat.PrimaryGrid.Columns.Add(col10);

            var col11 = new GridColumn();
            col11.AllowEdit = false;
            col11.HeaderText = "Mapped Address";
            col11.Name = "strMappedAddr";
            col11.Visible = true;
            sgCiscoASAStaticNat.PrimaryGrid.Columns.Add(col11);

            // The header text says Protocol while the column name is strNetmask. Code that looks
            // this column up by name has to use strNetmask.
            var col12 = new GridColumn();
            col12.AllowEdit = false;
            col12.HeaderText = "Protocol";
            col12.Name = "strNetmask";
            col12.Visible = true;
            sgCiscoASAStaticNat.PrimaryGrid.Columns.Add(col12);

            var col13 = new GridColumn();
            col13.AllowEdit = false;
            col13.HeaderText = "Real Port";
            col13.Name = "strRealPort";
            col13.Visible = true;
            sgCiscoASAStaticNat.PrimaryGrid.Columns.Add(col13);

            var col14 = new GridColumn();
            col14.AllowEdit = false;
            col14.HeaderText = "Mapped Port";
            col14.Name = "strMappedPort";
            col14.Visible = true;
            sgCiscoASAStaticNat.PrimaryGrid.Columns.Add(col14);

            // Comment is the last visible column in the static grid.
            var col15 = new GridColumn();
            col15.AllowEdit = false;
            col15.HeaderText = "Comment";
            col15.Name = "strComment";
            col15.Visible = true;
            sgCiscoASAStaticNat.PrimaryGrid.Columns.Add(col15);

            sgCiscoASAStaticNat.PrimaryGrid.DefaultRowHeight = 0;
            sgCiscoASAStaticNat.PrimaryGrid.DefaultVisualStyles.CellStyles.Default.Alignment = Alignment.MiddleLeft;
            sgCiscoASAStaticNat.PrimaryGrid.InitialSelection = RelativeSelection.None;
            sgCiscoASAStaticNat.PrimaryGrid.MouseEditMode = MouseEditMode.SingleClick;
            sgCiscoASAStaticNat.PrimaryGrid.MultiSelect = false;
            sgCiscoASAStaticNat.PrimaryGrid.ShowRowGridIndex = true;
            sgCiscoASAStaticNat.PrimaryGrid.UseAlternateRowStyle = true;
            sgCiscoASAStaticNat.Size = new Size(1018, 199);
            sgCiscoASAStaticNat.TabIndex = 11;
            sgCiscoASAStaticNat.CellMouseEnter += sgPolicy_CellMouseEnter;
            sgCiscoASAStaticNat.CellMouseLeave += sgPolicy_CellMouseLeave;
            sgCiscoASAStaticNat.RowHeaderClick += sgNATRule_RowHeaderClick;

            // The twice NAT grid is styled exactly like the other two. Its columns describe source
            // and destination translations together.
            sgCiscoASATwiceNat.BackColor = Color.White;
            sgCiscoASATwiceNat.DefaultVisualStyles.AlternateRowCellStyles.Default.Background = alternateRowBackground;
            sgCiscoASATwiceNat.DefaultVisualStyles.CellStyles.Default.Background = cellBackground;
            sgCiscoASATwiceNat.DefaultVisualStyles.ColumnHeaderStyles.Default.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            sgCiscoASATwiceNat.DefaultVisualStyles.GridPanelStyle.Background = gridPanelBackground;
            sgCiscoASATwiceNat.DefaultVisualStyles.GridPanelStyle.BorderColor = gridBorderColor;
            sgCiscoASATwiceNat.DefaultVisualStyles.GridPanelStyle.BorderPattern = gridBorderPattern;
            sgCiscoASATwiceNat.Dock = DockStyle.Fill;
            sgCiscoASATwiceNat.FilterExprColors.SysFunction = Color.DarkRed;
            sgCiscoASATwiceNat.ForeColor = Color.Black;
            sgCiscoASATwiceNat.LicenseKey = "YOUR-SUPERGRID-LICENSE-KEY";
            sgCiscoASATwiceNat.Location = new Point(1, 1);
            sgCiscoASATwiceNat.Margin = new Padding(3, 4, 3, 4);
            sgCiscoASATwiceNat.Name = "sgCiscoASATwiceNat";
            sgCiscoASATwiceNat.PrimaryGrid.Caption.RowHeight = 30;
            sgCiscoASATwiceNat.PrimaryGrid.Caption.Text = "";
            sgCiscoASATwiceNat.PrimaryGrid.Caption.Visible = false;
            sgCiscoASATwiceNat.PrimaryGrid.ColumnAutoSizeMode = ColumnAutoSizeMode.AllCells;
            sgCiscoASATwiceNat.PrimaryGrid.ColumnHeaderClickBehavior = ColumnHeaderClickBehavior.None;

            // The hidden nIndex column and the two interface columns come first, as in the other
            // grids.
            var col16 = new GridColumn();
            col16.AllowEdit = false;
            col16.Name = "nIndex";
            col16.Visible = false;
            sgCiscoASATwiceNat.PrimaryGrid.Columns.Add(col16);

            var col17 = new GridColumn();
            col17.AllowEdit = false;
            col17.HeaderText = "Real Interface";
            col17.Name = "strRealIF";
            col17.Visible = true;
            sgCiscoASATwiceNat.PrimaryGrid.Columns.Add(col17);

            var col18 = new GridColumn();
            col18.AllowEdit = false;
            col18.HeaderText = "Mapped Interface";
            col18.Name = "strMappedIF";
            col18.Visible = true;
            sgCiscoASATwiceNat.PrimaryGrid.Columns.Add(col18);

            // strSrcNatType appears to users under the header Type.
            var col19 = new GridColumn();
            col19.AllowEdit = false;
            col19.HeaderText = "Type";
            col19.Name = "strSrcNatType";
            col19.Visible = true;
            sgCiscoASATwiceNat.PrimaryGrid.Columns.Add(col19);

            // The source columns are added as real then mapped. The destination columns are added
            // as mapped then real, and the service columns as mapped then real, so that is the
            // order they are shown on screen.
            var col20 = new GridColumn();
            col20.AllowEdit = false;
            col20.HeaderText = "Source Real Address";
            col20.Name = "strSrcRealAddr";
            col20.Visible = true;
            sgCiscoASATwiceNat.PrimaryGrid.Columns.Add(col20);

            var col21 = new GridColumn();
            col21.AllowEdit = false;
            col21.HeaderText = "Source Mapped Address";
            col21.Name = "strSrcMappedAddr";
            col21.Visible = true;
            sgCiscoASATwiceNat.PrimaryGrid.Columns.Add(col21);

            var col22 = new GridColumn();
            col22.AllowEdit = false;
            col22.HeaderText = "Destination Mapped Address";
            col22.Name = "strDstMappedAddr";
            col22.Visible = true;
            sgCiscoASATwiceNat.PrimaryGrid.Columns.Add(col22);

            var col23 = new GridColumn();
            col23.AllowEdit = false;
            col23.HeaderText = "Destination Real Address";
            col23.Name = "strDstRealAddr";
            col23.Visible = true;
            sgCiscoASATwiceNat.PrimaryGrid.Columns.Add(col23);

            var col24 = new GridColumn();
            col24.AllowEdit = false;
            col24.HeaderText = "Mapped Service";
            col24.Name = "strMappedServ";
            col24.Visible = true;
            sgCiscoASATwiceNat.PrimaryGrid.Columns.Add(col24);

            var col25 = new GridColumn();
            col25.AllowEdit = false;
            col25.HeaderText = "Real Service";
            col25.Name = "strRealServ";
            col25.Visible = true;
            sgCiscoASATwiceNat.PrimaryGrid.Columns.Add(col25);

            var col26 = new GridColumn();
            col26.AllowEdit = false;
            col26.HeaderText = "Comment";
            col26.Name = "strComment";
            col26.Visible = true;
            sgCiscoASATwiceNat.PrimaryGrid.Columns.Add(col26);

            // The row and selection settings match the other two grids: left-aligned cells, no
            // initial selection, single selection and visible row indexes.
            sgCiscoASATwiceNat.PrimaryGrid.DefaultRowHeight = 0;
            sgCiscoASATwiceNat.PrimaryGrid.DefaultVisualStyles.CellStyles.Default.Alignment = Alignment.MiddleLeft;
            sgCiscoASATwiceNat.PrimaryGrid.InitialSelection = RelativeSelection.None;
            sgCiscoASATwiceNat.PrimaryGrid.MouseEditMode = MouseEditMode.SingleClick;
            sgCiscoASATwiceNat.PrimaryGrid.MultiSelect = false;
            sgCiscoASATwiceNat.PrimaryGrid.ShowRowGridIndex = true;
            sgCiscoASATwiceNat.PrimaryGrid.UseAlternateRowStyle = true;
            sgCiscoASATwiceNat.Size = new Size(1018, 199);
            sgCiscoASATwiceNat.TabIndex = 11;
            sgCiscoASATwiceNat.CellMouseEnter += sgPolicy_CellMouseEnter;
            sgCiscoASATwiceNat.CellMouseLeave += sgPolicy_CellMouseLeave;
            sgCiscoASATwiceNat.RowHeaderClick += sgNATRule_RowHeaderClick;

            // Each tab panel holds one grid and fills its area in the tab control. The three
            // panels share the same padding, background, border and size.
            tabASADynamicNatControlPanel.Controls.Add(sgCiscoASADynamicNat);
            tabASADynamicNatControlPanel.Dock = DockStyle.Fill;
            tabASADynamicNatControlPanel.Location = new Point(0, 29);
            tabASADynamicNatControlPanel.Name = "tabASADynamicNatControlPanel";
            // The panel's 1-pixel padding is the margin that the grid's location and size above
            // are measured against.
            tabASADynamicNatControlPanel.Padding = new Padding(1);
            tabASADynamicNatControlPanel.Size = new Size(1020, 201);
            tabASADynamicNatControlPanel.Style.BackColor1.Color = Color.FromArgb(241, 241, 241);
            tabASADynamicNatControlPanel.Style.Border = eBorderType.SingleLine;
            tabASADynamicNatControlPanel.Style.BorderColor.Color = Color.FromArgb(197, 197, 197);
            // The border is drawn on the left, right and bottom edges only, not on the top edge.
            tabASADynamicNatControlPanel.Style.BorderSide = eBorderSide.Left | eBorderSide.Right | eBorderSide.Bottom;
            tabASADynamicNatControlPanel.Style.GradientAngle = 90;
            tabASADynamicNatControlPanel.TabIndex = 3;
            // The link between panel and tab is set from both sides: the panel's TabItem here, and
            // the tab's AttachedControl further down.
            tabASADynamicNatControlPanel.TabItem = tabASADynamicNat;

            // The static NAT panel is set up the same way and hosts sgCiscoASAStaticNat.
            tabASAStaticNatControlPanel.Controls.Add(sgCiscoASAStaticNat);
            tabASAStaticNatControlPanel.Dock = DockStyle.Fill;
            tabASAStaticNatControlPanel.Location = new Point(0, 29);
            tabASAStaticNatControlPanel.Name = "tabASAStaticNatControlPanel";
            tabASAStaticNatControlPanel.Padding = new Padding(1);
            tabASAStaticNatControlPanel.Size = new Size(1020, 201);
            tabASAStaticNatControlPanel.Style.BackColor1.Color = Color.FromArgb(241, 241, 241);
            tabASAStaticNatControlPanel.Style.Border = eBorderType.SingleLine;
            tabASAStaticNatControlPanel.Style.BorderColor.Color = Color.FromArgb(197, 197, 197);
            tabASAStaticNatControlPanel.Style.BorderSide = eBorderSide.Left | eBorderSide.Right | eBorderSide.Bottom;
            tabASAStaticNatControlPanel.Style.GradientAngle = 90;
            tabASAStaticNatControlPanel.TabIndex = 3;
            tabASAStaticNatControlPanel.TabItem = tabASAStaticNat;

            // The twice NAT panel is set up the same way and hosts sgCiscoASATwiceNat.
            tabASATwiceNatControlPanel.Controls.Add(sgCiscoASATwiceNat);
            tabASATwiceNatControlPanel.Dock = DockStyle.Fill;
            tabASATwiceNatControlPanel.Location = new Point(0, 29);
            tabASATwiceNatControlPanel.Name = "tabASATwiceNatControlPanel";
            tabASATwiceNatControlPanel.Padding = new Padding(1);
            tabASATwiceNatControlPanel.Size = new Size(1020, 201);
            tabASATwiceNatControlPanel.Style.BackColor1.Color = Color.FromArgb(241, 241, 241);
            tabASATwiceNatControlPanel.Style.Border = eBorderType.SingleLine;
            tabASATwiceNatControlPanel.Style.BorderColor.Color = Color.FromArgb(197, 197, 197);
            tabASATwiceNatControlPanel.Style.BorderSide = eBorderSide.Left | eBorderSide.Right | eBorderSide.Bottom;
            tabASATwiceNatControlPanel.Style.GradientAngle = 90;
            tabASATwiceNatControlPanel.TabIndex = 3;
            tabASATwiceNatControlPanel.TabItem = tabASATwiceNat;

            // Each tab gets its attached panel and the caption shown on the tab strip.
            tabASADynamicNat.AttachedControl = tabASADynamicNatControlPanel;
            tabASADynamicNat.Name = "tabASADynamicNat";
            tabASADynamicNat.Text = "Dynamic NAT";

            tabASAStaticNat.AttachedControl = tabASAStaticNatControlPanel;
            tabASAStaticNat.Name = "tabASAStaticNat";
            tabASAStaticNat.Text = "Static NAT";

            tabASATwiceNat.AttachedControl = tabASATwiceNatControlPanel;
            tabASATwiceNat.Name = "tabASATwiceNat";
            tabASATwiceNat.Text = "Twice NAT";

            // Tabs.Clear runs before the new tabs are added, so tab items left over from the
            // designer do not stay alongside the three NAT tabs.
            tabControl2.Tabs.Clear();
            tabControl2.BackColor = Color.FromArgb(241, 241, 241);
            // Because CanReorderTabs is true, the user can drag the tabs into a different order at
            // run time.
            tabControl2.CanReorderTabs = true;
            // The tab control spans both columns of the layout panel. The same call is made again
            // at the end of the method.
            tableLayoutPanel3.SetColumnSpan(tabControl2, 2);
            // The panels go into the tab control's Controls collection, while the tab items go
            // into Tabs below. A panel is shown when its tab is selected.
            tabControl2.Controls.Add(tabASADynamicNatControlPanel);
            tabControl2.Controls.Add(tabASAStaticNatControlPanel);
            tabControl2.Controls.Add(tabASATwiceNatControlPanel);
            tabControl2.Dock = DockStyle.Fill;
            tabControl2.ForeColor = Color.Black;
            tabControl2.Location = new Point(0, 0);
            tabControl2.Margin = new Padding(0);
            tabControl2.Name = "ASANatControl";
            // RightToLeft is set to Yes on the tab control.
            tabControl2.RightToLeft = RightToLeft.Yes;
            tabControl2.SelectedTabFont = new Font("Segoe UI Symbol", 9F, FontStyle.Bold);
            tabControl2.SelectedTabIndex = 3;
            tabControl2.Size = new Size(1020, 230);
            tabControl2.Style = eTabStripStyle.Metro;
            tabControl2.TabIndex = 0;
            // FixedWithNavigationBox is the tab layout the strip uses.
            tabControl2.TabLayoutType = eTabLayoutType.FixedWithNavigationBox;
            // Tabs are added in the order Dynamic, Static, Twice, which is the order in which they
            // first appear.
            tabControl2.Tabs.Add(tabASADynamicNat);
            tabControl2.Tabs.Add(tabASAStaticNat);
            tabControl2.Tabs.Add(tabASATwiceNat);
            tabControl2.Text = "ASANatControl";

            // The layout panel has two columns. The first is fixed at 140 pixels and the second
            // takes all the remaining width. Of the 1020-pixel width, that gives 140 and 880, and
            // the tab control covers both because of its column span.
            tableLayoutPanel3.ColumnCount = 2;
            tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 140F));
            tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            // The tab control goes into cell (0,0). With a span of two it reaches across both
            // columns.
            tableLayoutPanel3.Controls.Add(tabControl2, 0, 0);
            tableLayoutPanel3.Dock = DockStyle.Fill;
            tableLayoutPanel3.Location = new Point(0, 0);
            tableLayoutPanel3.Name = "tableASANatLayoutPanel";
            tableLayoutPanel3.RowCount = 1;
            tableLayoutPanel3.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tableLayoutPanel3.RowStyles.Add(new RowStyle(SizeType.Absolute, 230F));
            tableLayoutPanel3.Size = new Size(1020, 230);
            tableLayoutPanel3.TabIndex = 2;
            // The column span is set again here, after the tab control has been added to the
            // layout panel.
            tableLayoutPanel3.SetColumnSpan(tabControl2, 2);
        }
    }
}
