/*
 * Builds the Checkpoint NAT view of the tuning panel in code: five SuperGrid tables for host hide,
 * host static, network hide, network static and rule NAT entries, each docked in its own tab page
 * and gathered into tabControl2 inside tableLayoutPanel3. The tab pages, tab items and grids are
 * kept in fields of the partial TuningPanel class, so other members can fill and read the grids
 * once this method has run. One set of background, border and font settings is applied to every
 * grid, and all five grids send mouse enter, mouse leave and row-header clicks to the same three
 * handlers. Only the network hide NAT grid also raises cell clicks and carries a Disable/Copy
 * context menu. tabControl2 and tableLayoutPanel3 must already exist, because this method
 * configures them but never creates them.
 */
#region

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.SuperGrid;
using DevComponents.DotNetBar.SuperGrid.Style;
using DalneTec.Controls;
using DalneTec.View;
using System.Data;

#endregion

namespace DalneTec.Controls
{
    public partial class TuningPanel : UserControl, ITuningView
    {
        /// <summary>
        /// Every call builds a fresh set of grids, tab pages and tab items and assigns them to the
        /// fields, replacing whatever those fields held before. Its steps run in a fixed order:
        /// create all objects, style and fill each grid, wire each grid into a tab page, link pages
        /// and tab items both ways, then place the pages and items into tabControl2 and set up
        /// tableLayoutPanel3. Each later step needs the objects from the earlier steps.
        /// </summary>
        public void CreateCheckpointNatPanel()
        {
            // All five tab pages are created before any of them is configured, because each page
            // is later linked to its tab item and each tab item to its page. Both objects of a
            // pair must exist before either link is set.
            tabCKPHostHideNatControlPanel = new DevComponents.DotNetBar.TabControlPanel();
            tabCKPHostStaticNatControlPanel = new DevComponents.DotNetBar.TabControlPanel();
            tabCKPNetworkHideNatControlPanel = new DevComponents.DotNetBar.TabControlPanel();
            tabCKPNetworkStaticNatControlPanel = new DevComponents.DotNetBar.TabControlPanel();
            tabCKPRuleNatControlPanel = new DevComponents.DotNetBar.TabControlPanel();
            // Each tab item is built with the control's components container, unlike the tab pages
            // and grids, which are created with no container and are owned only through the
            // Controls collections they are added to below.
            tabCKPHostHideNat = new DevComponents.DotNetBar.TabItem(this.components);
            tabCKPHostStaticNat = new DevComponents.DotNetBar.TabItem(this.components);
            tabCKPNetworkHideNat = new DevComponents.DotNetBar.TabItem(this.components);
            tabCKPNetworkStaticNat = new DevComponents.DotNetBar.TabItem(this.components);
            tabCKPRuleNat = new DevComponents.DotNetBar.TabItem(this.components);
            // One grid per NAT category. The first four share one five-column layout, and the rule
            // NAT grid has seven columns.
            this.sgCKPHostHideNat = new DevComponents.DotNetBar.SuperGrid.SuperGridControl();
            this.sgCKPHostStaticNat = new DevComponents.DotNetBar.SuperGrid.SuperGridControl();
            this.sgCKPNetworkHideNat = new DevComponents.DotNetBar.SuperGrid.SuperGridControl();
            this.sgCKPNetworkStaticNat = new DevComponents.DotNetBar.SuperGrid.SuperGridControl();
            this.sgCKPRuleNat = new DevComponents.DotNetBar.SuperGrid.SuperGridControl();
            // Only the network hide NAT grid uses this menu. Its two items are created here, but
            // they are added to the menu and given their text and click handlers further down.
            this.menuCKPHideNatStrip = new System.Windows.Forms.ContextMenuStrip();
            this.disableNetworkHideNatItem = new System.Windows.Forms.ToolStripMenuItem();
            this.copyNetworkHideNatItem = new System.Windows.Forms.ToolStripMenuItem();

            // 
            // Create tabs for NAT Settings of Checkpoint Configuration Panel
            // Rule SuperGrid
            // 
            DevComponents.DotNetBar.SuperGrid.Style.Background background23 = new DevComponents.DotNetBar.SuperGrid.Style.Background();
            DevComponents.DotNetBar.SuperGrid.Style.Background background24 = new DevComponents.DotNetBar.SuperGrid.Style.Background();
            DevComponents.DotNetBar.SuperGrid.Style.Background background25 = new DevComponents.DotNetBar.SuperGrid.Style.Background();
            // The three backgrounds are light greys: 237 for alternate rows, 249 for ordinary rows
            // and 241 for the grid panel behind the rows. The 241 matches the backcolor of the tab
            // pages and of tabControl2, so the grid's empty area blends into the surrounding page.
            background23.Color1 = System.Drawing.Color.FromArgb(((int)(((byte)(237)))), ((int)(((byte)(237)))), ((int)(((byte)(237)))));
            background24.Color1 = System.Drawing.Color.FromArgb(((int)(((byte)(249)))), ((int)(((byte)(249)))), ((int)(((byte)(249)))));
            background25.Color1 = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
            // This border colour and border pattern are created once and the same two instances
            // are assigned to the grid panel of all five grids, along with the three backgrounds.
            DevComponents.DotNetBar.SuperGrid.Style.BorderColor borderColor5 = new DevComponents.DotNetBar.SuperGrid.Style.BorderColor();
            DevComponents.DotNetBar.SuperGrid.Style.BorderPattern borderPattern5 = new DevComponents.DotNetBar.SuperGrid.Style.BorderPattern();

            // A mid grey of 156 is used for all four edges, so the grid panel border looks the
            // same on every side.
            borderColor5.Bottom = System.Drawing.Color.FromArgb(((int)(((byte)(156)))), ((int)(((byte)(156)))), ((int)(((byte)(156)))));
            borderColor5.Left = System.Drawing.Color.FromArgb(((int)(((byte)(156)))), ((int)(((byte)(156)))), ((int)(((byte)(156)))));
            borderColor5.Right = System.Drawing.Color.FromArgb(((int)(((byte)(156)))), ((int)(((byte)(156)))), ((int)(((byte)(156)))));
            borderColor5.Top = System.Drawing.Color.FromArgb(((int)(((byte)(156)))), ((int)(((byte)(156)))), ((int)(((byte)(156)))));
            // Solid lines on all four sides. Together with the colour above, this gives every grid
            // a plain grey frame.
            borderPattern5.Bottom = DevComponents.DotNetBar.SuperGrid.Style.LinePattern.Solid;
            borderPattern5.Left = DevComponents.DotNetBar.SuperGrid.Style.LinePattern.Solid;
            borderPattern5.Right = DevComponents.DotNetBar.SuperGrid.Style.LinePattern.Solid;
            borderPattern5.Top = DevComponents.DotNetBar.SuperGrid.Style.LinePattern.Solid;
            // Rule NAT grid, the seven-column table. The settings from here to its event wiring
            // set the pattern that the other four grids repeat, so a change to one grid's look
            // usually has to be made five times.
            this.sgCKPRuleNat.BackColor = System.Drawing.Color.White;
            // UseAlternateRowStyle is turned on further down. With it, every other row is drawn on
            // the 237 grey and the rest on the 249 grey.
            this.sgCKPRuleNat.DefaultVisualStyles.AlternateRowCellStyles.Default.Background = background23;
            this.sgCKPRuleNat.DefaultVisualStyles.CellStyles.Default.Background = background24;
            // Column headers use 9-point Arial measured in points, with character set 0. The same
            // font settings are built separately for each grid.
            this.sgCKPRuleNat.DefaultVisualStyles.ColumnHeaderStyles.Default.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            // The panel background, border colour and border pattern apply to the grid panel as a
            // whole, not to single cells, whose backgrounds are set just above.
            this.sgCKPRuleNat.DefaultVisualStyles.GridPanelStyle.Background = background25;
            this.sgCKPRuleNat.DefaultVisualStyles.GridPanelStyle.BorderColor = borderColor5;
            this.sgCKPRuleNat.DefaultVisualStyles.GridPanelStyle.BorderPattern = borderPattern5;
            // With Dock Fill, WinForms sizes the grid to fill its parent tab page inside that
            // page's padding. The Location and Size set below only hold until the first layout
            // pass.
            this.sgCKPRuleNat.Dock = System.Windows.Forms.DockStyle.Fill;
            // Sets the colour that SuperGrid uses for system function names when it shows filter
            // expressions. Filtering is not turned on anywhere in this method.
            this.sgCKPRuleNat.FilterExprColors.SysFunction = System.Drawing.Color.DarkRed;
            this.sgCKPRuleNat.ForeColor = System.Drawing.Color.Black;
            this.sgCKPRuleNat.LicenseKey = "YOUR-SUPERGRID-LICENSE-KEY";
            // The point (1,1) and the size of 1018 by 199 fit a 1020 by 201 tab page with 1 pixel
            // of padding on each side: 1020 − 2 = 1018 and 201 − 2 = 199. These are the same
            // bounds that Dock Fill produces.
            this.sgCKPRuleNat.Location = new System.Drawing.Point(1, 1);
            this.sgCKPRuleNat.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.sgCKPRuleNat.Name = "sgCKPRuleNat";
            // The caption row is given a height of 30 and empty text, then hidden. Because it is
            // hidden, the header row is the first thing shown.
            this.sgCKPRuleNat.PrimaryGrid.Caption.RowHeight = 30;
            this.sgCKPRuleNat.PrimaryGrid.Caption.Text = "";
            this.sgCKPRuleNat.PrimaryGrid.Caption.Visible = false;
            // Fill mode stretches the visible columns to use the whole grid width, so no
            // horizontal scrollbar appears as long as the columns fit.
            this.sgCKPRuleNat.PrimaryGrid.ColumnAutoSizeMode = DevComponents.DotNetBar.SuperGrid.ColumnAutoSizeMode.Fill;
            // Clicking a column header does nothing, so rows stay in the order they were added and
            // are never re-sorted by the user.
            this.sgCKPRuleNat.PrimaryGrid.ColumnHeaderClickBehavior = DevComponents.DotNetBar.SuperGrid.ColumnHeaderClickBehavior.None;
            // Column 0 of every grid here is a hidden, read-only nIndex column. Visible data
            // columns therefore start at position 1, and any code that reads cells by position
            // rather than by name depends on this column order.
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn91 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            gridColumn91.AllowEdit = false;
            gridColumn91.Name = "nIndex";
            gridColumn91.Visible = false;
            this.sgCKPRuleNat.PrimaryGrid.Columns.Add(gridColumn91);
            // The next six visible columns pair the original and translated source, destination
            // and service, in that order. A trailing Comment column follows.
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn92 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            gridColumn92.AllowEdit = false;
            gridColumn92.HeaderText = "Orig. Source";
            gridColumn92.Name = "strOrigSrcAddr";
            gridColumn92.Visible = true;
            this.sgCKPRuleNat.PrimaryGrid.Columns.Add(gridColumn92);
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn93 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            gridColumn93.AllowEdit = false;
            gridColumn93.HeaderText = "Orig. Destination";
            gridColumn93.Name = "strOrigDstAddr";
            gridColumn93.Visible = true;
            this.sgCKPRuleNat.PrimaryGrid.Columns.Add(gridColumn93);
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn94 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            gridColumn94.AllowEdit = false;
            gridColumn94.HeaderText = "Orig. Service";
            gridColumn94.Name = "strOrigService";
            gridColumn94.Visible = true;
            this.sgCKPRuleNat.PrimaryGrid.Columns.Add(gridColumn94);
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn95 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            gridColumn95.AllowEdit = false;
            gridColumn95.HeaderText = "Trans. Source";
            gridColumn95.Name = "strTransSrcAddr";
            gridColumn95.Visible = true;
            this.sgCKPRuleNat.PrimaryGrid.Columns.Add(gridColumn95);
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn96 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            gridColumn96.AllowEdit = false;
            gridColumn96.HeaderText = "Trans. Destination";
            gridColumn96.Name = "strTransDstAddr";
            gridColumn96.Visible = true;
            this.sgCKPRuleNat.PrimaryGrid.Columns.Add(gridColumn96);
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn97 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            gridColumn97.AllowEdit = false;
            gridColumn97.HeaderText = "Trans. Service";
            gridColumn97.Name = "strTransService";
            gridColumn97.Visible = true;
            this.sgCKPRuleNat.PrimaryGrid.Columns.Add(gridColumn97);
            // Comment is the last column in all five grids. That keeps the visible columns before
            // it free to differ between the rule grid and the four object grids.
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn98 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            gridColumn98.AllowEdit = false;
            gridColumn98.HeaderText = "Comment";
            gridColumn98.Name = "strComment";
            gridColumn98.Visible = true;
            this.sgCKPRuleNat.PrimaryGrid.Columns.Add(gridColumn98);
            this.sgCKPRuleNat.PrimaryGrid.DefaultRowHeight = 0;
            // Cell text is centred both ways by default for every cell of the primary grid.
            this.sgCKPRuleNat.PrimaryGrid.DefaultVisualStyles.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
            // No row is selected when the grid first shows, so selection-driven code sees nothing
            // selected until the user clicks a row.
            this.sgCKPRuleNat.PrimaryGrid.InitialSelection = DevComponents.DotNetBar.SuperGrid.RelativeSelection.None;
            // Editing would begin on a double-click, but each column of this grid sets AllowEdit
            // to false.
            this.sgCKPRuleNat.PrimaryGrid.MouseEditMode = DevComponents.DotNetBar.SuperGrid.MouseEditMode.DblClick;
            // Only one row can be selected at a time.
            this.sgCKPRuleNat.PrimaryGrid.MultiSelect = false;
            // Row headers show each row's index in the grid, which is separate from the hidden
            // nIndex cell.
            this.sgCKPRuleNat.PrimaryGrid.ShowRowGridIndex = true;
            this.sgCKPRuleNat.PrimaryGrid.UseAlternateRowStyle = true;
            this.sgCKPRuleNat.Size = new System.Drawing.Size(1018, 199);
            // All five grids use TabIndex 11. Each grid is the only control on its own tab page,
            // and TabIndex only orders sibling controls, so the shared value does not conflict.
            this.sgCKPRuleNat.TabIndex = 11;
            // These mouse enter and leave handlers are attached to all five grids. When a handler
            // needs to know which grid fired, it can tell only from the sender and the event
            // arguments.
            this.sgCKPRuleNat.CellMouseEnter += new System.EventHandler<DevComponents.DotNetBar.SuperGrid.GridCellEventArgs>(this.sgPolicy_CellMouseEnter);
            this.sgCKPRuleNat.CellMouseLeave += new System.EventHandler<DevComponents.DotNetBar.SuperGrid.GridCellEventArgs>(this.sgPolicy_CellMouseLeave);
            // Row-header clicks from every NAT grid go to this one handler.
            this.sgCKPRuleNat.RowHeaderClick += new System.EventHandler<DevComponents.DotNetBar.SuperGrid.GridRowHeaderClickEventArgs>(this.sgNATRule_RowHeaderClick);

            // 
            // Network Hide NAT Grid
            // 
            this.sgCKPNetworkHideNat.BackColor = System.Drawing.Color.White;
            // The Disable/Copy menu is attached to this grid only. Right-clicking any of the other
            // four NAT grids opens no menu from this method.
            this.sgCKPNetworkHideNat.ContextMenuStrip = this.menuCKPHideNatStrip;
            this.sgCKPNetworkHideNat.DefaultVisualStyles.AlternateRowCellStyles.Default.Background = background23;
            this.sgCKPNetworkHideNat.DefaultVisualStyles.CellStyles.Default.Background = background24;
            this.sgCKPNetworkHideNat.DefaultVisualStyles.ColumnHeaderStyles.Default.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sgCKPNetworkHideNat.DefaultVisualStyles.GridPanelStyle.Background = background25;
            this.sgCKPNetworkHideNat.DefaultVisualStyles.GridPanelStyle.BorderColor = borderColor5;
            this.sgCKPNetworkHideNat.DefaultVisualStyles.GridPanelStyle.BorderPattern = borderPattern5;
            this.sgCKPNetworkHideNat.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sgCKPNetworkHideNat.FilterExprColors.SysFunction = System.Drawing.Color.DarkRed;
            this.sgCKPNetworkHideNat.ForeColor = System.Drawing.Color.Black;
            this.sgCKPNetworkHideNat.LicenseKey = "YOUR-SUPERGRID-LICENSE-KEY";
            this.sgCKPNetworkHideNat.Location = new System.Drawing.Point(1, 1);
            this.sgCKPNetworkHideNat.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.sgCKPNetworkHideNat.Name = "sgCKPNetworkHideNat";
            this.sgCKPNetworkHideNat.PrimaryGrid.Caption.RowHeight = 30;
            this.sgCKPNetworkHideNat.PrimaryGrid.Caption.Text = "";
            this.sgCKPNetworkHideNat.PrimaryGrid.Caption.Visible = false;
            this.sgCKPNetworkHideNat.PrimaryGrid.ColumnAutoSizeMode = DevComponents.DotNetBar.SuperGrid.ColumnAutoSizeMode.Fill;
            this.sgCKPNetworkHideNat.PrimaryGrid.ColumnHeaderClickBehavior = DevComponents.DotNetBar.SuperGrid.ColumnHeaderClickBehavior.None;
            // The network hide NAT grid uses the same five columns as the host hide, host static
            // and network static grids: hidden nIndex, object name, real address, mapped address
            // and comment.
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn65 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            gridColumn65.AllowEdit = false;
            gridColumn65.Name = "nIndex";
            gridColumn65.Visible = false;
            this.sgCKPNetworkHideNat.PrimaryGrid.Columns.Add(gridColumn65);
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn66 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            gridColumn66.AllowEdit = false;
            gridColumn66.HeaderText = "Network Object";
            gridColumn66.Name = "strObjectName";
            gridColumn66.Visible = true;
            this.sgCKPNetworkHideNat.PrimaryGrid.Columns.Add(gridColumn66);
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn67 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            gridColumn67.AllowEdit = false;
            gridColumn67.HeaderText = "Real Address";
            gridColumn67.Name = "strRealAddr";
            gridColumn67.Visible = true;
            this.sgCKPNetworkHideNat.PrimaryGrid.Columns.Add(gridColumn67);
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn68 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            gridColumn68.AllowEdit = false;
            gridColumn68.HeaderText = "Mapped Address";
            gridColumn68.Name = "strMappedAddr";
            gridColumn68.Visible = true;
            this.sgCKPNetworkHideNat.PrimaryGrid.Columns.Add(gridColumn68);
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn69 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            gridColumn69.AllowEdit = false;
            gridColumn69.HeaderText = "Comment";
            gridColumn69.Name = "strComment";
            gridColumn69.Visible = true;
            this.sgCKPNetworkHideNat.PrimaryGrid.Columns.Add(gridColumn69);
            this.sgCKPNetworkHideNat.PrimaryGrid.DefaultRowHeight = 0;
            this.sgCKPNetworkHideNat.PrimaryGrid.DefaultVisualStyles.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
            this.sgCKPNetworkHideNat.PrimaryGrid.InitialSelection = DevComponents.DotNetBar.SuperGrid.RelativeSelection.None;
            this.sgCKPNetworkHideNat.PrimaryGrid.MouseEditMode = DevComponents.DotNetBar.SuperGrid.MouseEditMode.DblClick;
            this.sgCKPNetworkHideNat.PrimaryGrid.MultiSelect = false;
            this.sgCKPNetworkHideNat.PrimaryGrid.ShowRowGridIndex = true;
            this.sgCKPNetworkHideNat.PrimaryGrid.UseAlternateRowStyle = true;
            this.sgCKPNetworkHideNat.Size = new System.Drawing.Size(1018, 199);
            this.sgCKPNetworkHideNat.TabIndex = 11;
            // Only this grid has a CellClick handler. A cell click in any of the other four grids
            // is not handled by anything wired in this method.
            this.sgCKPNetworkHideNat.CellClick += new System.EventHandler<DevComponents.DotNetBar.SuperGrid.GridCellClickEventArgs>(this.CKPNetworkHideNatSuperGrid_CellClick);
            this.sgCKPNetworkHideNat.CellMouseEnter += new System.EventHandler<DevComponents.DotNetBar.SuperGrid.GridCellEventArgs>(this.sgPolicy_CellMouseEnter);
            this.sgCKPNetworkHideNat.CellMouseLeave += new System.EventHandler<DevComponents.DotNetBar.SuperGrid.GridCellEventArgs>(this.sgPolicy_CellMouseLeave);
            this.sgCKPNetworkHideNat.RowHeaderClick += new System.EventHandler<DevComponents.DotNetBar.SuperGrid.GridRowHeaderClickEventArgs>(this.sgNATRule_RowHeaderClick);
            // Layout of the menu is suspended while its items and sizes are set, so it lays itself
            // out once when ResumeLayout is called below.
            this.menuCKPHideNatStrip.SuspendLayout();
            // The items appear in the order given: Disable first, then Copy.
            this.menuCKPHideNatStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.disableNetworkHideNatItem, this.copyNetworkHideNatItem });
            this.menuCKPHideNatStrip.Name = "menuCKPHideNatStrip";
            // Sets the direction used for submenus opened from this menu. Each item repeats the
            // same direction below.
            this.menuCKPHideNatStrip.DefaultDropDownDirection = System.Windows.Forms.ToolStripDropDownDirection.BelowRight;
            // Two items of 24 pixels each take 48 of the menu's 50 pixels of height. Each item is
            // 197 pixels wide inside the 198-pixel menu.
            this.menuCKPHideNatStrip.Size = new System.Drawing.Size(198, 50);
            // 
            // disableNetworkHideNatItem
            // 
            this.disableNetworkHideNatItem.Name = "disableNetworkHideNatItem";
            // Item text is aligned to the top left, and each item is aligned to the left of the
            // strip.
            this.disableNetworkHideNatItem.Size = new System.Drawing.Size(197, 24);
            this.disableNetworkHideNatItem.Text = "Disable";
            this.disableNetworkHideNatItem.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.disableNetworkHideNatItem.Alignment = System.Windows.Forms.ToolStripItemAlignment.Left;
            this.disableNetworkHideNatItem.DropDownDirection = System.Windows.Forms.ToolStripDropDownDirection.BelowRight;
            // The Disable item is the only route to its click handler set up in this method.
            this.disableNetworkHideNatItem.Click += new System.EventHandler(this.disableNetworkHideNatItem_Click);
            // 
            // copyNetworkHideNatItem
            // 
            this.copyNetworkHideNatItem.Name = "copyNetworkHideNatItem";
            this.copyNetworkHideNatItem.Size = new System.Drawing.Size(197, 24);
            this.copyNetworkHideNatItem.Text = "Copy";
            this.copyNetworkHideNatItem.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.copyNetworkHideNatItem.Alignment = System.Windows.Forms.ToolStripItemAlignment.Left;
            this.copyNetworkHideNatItem.DropDownDirection = System.Windows.Forms.ToolStripDropDownDirection.BelowRight;
            // The Copy item calls its own handler, separate from the Disable item's handler.
            this.copyNetworkHideNatItem.Click += new System.EventHandler(this.copyNetworkHideNatItem_Click);
            // Passing false resumes layout without forcing an immediate layout pass. The menu is
            // laid out the next time it is shown.
            this.menuCKPHideNatStrip.ResumeLayout(false);

            // 
            // Host Hide NAT Grid
            // 
            this.sgCKPHostHideNat.BackColor = System.Drawing.Color.White;
            this.sgCKPHostHideNat.DefaultVisualStyles.AlternateRowCellStyles.Default.Background = background23;
            this.sgCKPHostHideNat.DefaultVisualStyles.CellStyles.Default.Background = background24;
            this.sgCKPHostHideNat.DefaultVisualStyles.ColumnHeaderStyles.Default.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sgCKPHostHideNat.DefaultVisualStyles.GridPanelStyle.Background = background25;
            this.sgCKPHostHideNat.DefaultVisualStyles.GridPanelStyle.BorderColor = borderColor5;
            this.sgCKPHostHideNat.DefaultVisualStyles.GridPanelStyle.BorderPattern = borderPattern5;
            this.sgCKPHostHideNat.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sgCKPHostHideNat.FilterExprColors.SysFunction = System.Drawing.Color.DarkRed;
            this.sgCKPHostHideNat.ForeColor = System.Drawing.Color.Black;
            this.sgCKPHostHideNat.LicenseKey = "YOUR-SUPERGRID-LICENSE-KEY";
            this.sgCKPHostHideNat.Location = new System.Drawing.Point(1, 1);
            this.sgCKPHostHideNat.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.sgCKPHostHideNat.Name = "sgCKPHostHideNat";
            this.sgCKPHostHideNat.PrimaryGrid.Caption.RowHeight = 30;
            this.sgCKPHostHideNat.PrimaryGrid.Caption.Text = "";
            this.sgCKPHostHideNat.PrimaryGrid.Caption.Visible = false;
            this.sgCKPHostHideNat.PrimaryGrid.ColumnAutoSizeMode = DevComponents.DotNetBar.SuperGrid.ColumnAutoSizeMode.Fill;
            this.sgCKPHostHideNat.PrimaryGrid.ColumnHeaderClickBehavior = DevComponents.DotNetBar.SuperGrid.ColumnHeaderClickBehavior.None;
            // The same five-column layout as the network hide grid, starting with the hidden
            // nIndex column.
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn79 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            gridColumn79.AllowEdit = false;
            gridColumn79.Name = "nIndex";
            gridColumn79.Visible = false;
            this.sgCKPHostHideNat.PrimaryGrid.Columns.Add(gridColumn79);
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn80 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            gridColumn80.AllowEdit = false;
            gridColumn80.HeaderText = "Network Object";
            gridColumn80.Name = "strObjectName";
            gridColumn80.Visible = true;
            this.sgCKPHostHideNat.PrimaryGrid.Columns.Add(gridColumn80);
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn81 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            gridColumn81.AllowEdit = false;
            gridColumn81.HeaderText = "Real Address";
            gridColumn81.Name = "strRealAddr";
            gridColumn81.Visible = true;
            this.sgCKPHostHideNat.PrimaryGrid.Columns.Add(gridColumn81);
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn82 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            gridColumn82.AllowEdit = false;
            gridColumn82.HeaderText = "Mapped Address";
            gridColumn82.Name = "strMappedAddr";
            gridColumn82.Visible = true;
            this.sgCKPHostHideNat.PrimaryGrid.Columns.Add(gridColumn82);
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn83 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            gridColumn83.AllowEdit = false;
            gridColumn83.HeaderText = "Comment";
            gridColumn83.Name = "strComment";
            gridColumn83.Visible = true;
            this.sgCKPHostHideNat.PrimaryGrid.Columns.Add(gridColumn83);
            this.sgCKPHostHideNat.PrimaryGrid.DefaultRowHeight = 0;
            this.sgCKPHostHideNat.PrimaryGrid.DefaultVisualStyles.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
            this.sgCKPHostHideNat.PrimaryGrid.InitialSelection = DevComponents.DotNetBar.SuperGrid.RelativeSelection.None;
            this.sgCKPHostHideNat.PrimaryGrid.MouseEditMode = DevComponents.DotNetBar.SuperGrid.MouseEditMode.DblClick;
            this.sgCKPHostHideNat.PrimaryGrid.MultiSelect = false;
            this.sgCKPHostHideNat.PrimaryGrid.ShowRowGridIndex = true;
            this.sgCKPHostHideNat.PrimaryGrid.UseAlternateRowStyle = true;
            this.sgCKPHostHideNat.Size = new System.Drawing.Size(1018, 199);
            this.sgCKPHostHideNat.TabIndex = 11;
            // The same three shared handlers as the other grids.
            this.sgCKPHostHideNat.CellMouseEnter += new System.EventHandler<DevComponents.DotNetBar.SuperGrid.GridCellEventArgs>(this.sgPolicy_CellMouseEnter);
            this.sgCKPHostHideNat.CellMouseLeave += new System.EventHandler<DevComponents.DotNetBar.SuperGrid.GridCellEventArgs>(this.sgPolicy_CellMouseLeave);
            this.sgCKPHostHideNat.RowHeaderClick += new System.EventHandler<DevComponents.DotNetBar.SuperGrid.GridRowHeaderClickEventArgs>(this.sgNATRule_RowHeaderClick);

            // 
            // Host Static NAT Grid
            // 
            this.sgCKPHostStaticNat.BackColor = System.Drawing.Color.White;
            this.sgCKPHostStaticNat.DefaultVisualStyles.AlternateRowCellStyles.Default.Background = background23;
            this.sgCKPHostStaticNat.DefaultVisualStyles.CellStyles.Default.Background = background24;
            this.sgCKPHostStaticNat.DefaultVisualStyles.ColumnHeaderStyles.Default.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sgCKPHostStaticNat.DefaultVisualStyles.GridPanelStyle.Background = background25;
            this.sgCKPHostStaticNat.DefaultVisualStyles.GridPanelStyle.BorderColor = borderColor5;
            this.sgCKPHostStaticNat.DefaultVisualStyles.GridPanelStyle.BorderPattern = borderPattern5;
            this.sgCKPHostStaticNat.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sgCKPHostStaticNat.FilterExprColors.SysFunction = System.Drawing.Color.DarkRed;
            this.sgCKPHostStaticNat.ForeColor = System.Drawing.Color.Black;
            this.sgCKPHostStaticNat.LicenseKey = "YOUR-SUPERGRID-LICENSE-KEY";
            this.sgCKPHostStaticNat.Location = new System.Drawing.Point(1, 1);
            this.sgCKPHostStaticNat.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.sgCKPHostStaticNat.Name = "sgCKPHostStaticNat";
            this.sgCKPHostStaticNat.PrimaryGrid.Caption.RowHeight = 30;
            this.sgCKPHostStaticNat.PrimaryGrid.Caption.Text = "";
            this.sgCKPHostStaticNat.PrimaryGrid.Caption.Visible = false;
            this.sgCKPHostStaticNat.PrimaryGrid.ColumnAutoSizeMode = DevComponents.DotNetBar.SuperGrid.ColumnAutoSizeMode.Fill;
            this.sgCKPHostStaticNat.PrimaryGrid.ColumnHeaderClickBehavior = DevComponents.DotNetBar.SuperGrid.ColumnHeaderClickBehavior.None;
            // Hidden nIndex column first, followed by the same four visible columns as the other
            // object grids.
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn70 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            gridColumn70.AllowEdit = false;
            gridColumn70.Name = "nIndex";
            gridColumn70.Visible = false;
            this.sgCKPHostStaticNat.PrimaryGrid.Columns.Add(gridColumn70);
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn71 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            gridColumn71.AllowEdit = false;
            gridColumn71.HeaderText = "Network Object";
            gridColumn71.Name = "strObjectName";
            gridColumn71.Visible = true;
            this.sgCKPHostStaticNat.PrimaryGrid.Columns.Add(gridColumn71);
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn72 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            gridColumn72.AllowEdit = false;
            gridColumn72.HeaderText = "Real Address";
            gridColumn72.Name = "strRealAddr";
            gridColumn72.Visible = true;
            this.sgCKPHostStaticNat.PrimaryGrid.Columns.Add(gridColumn72);
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn73 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            gridColumn73.AllowEdit = false;
            gridColumn73.HeaderText = "Mapped Address";
            gridColumn73.Name = "strMappedAddr";
            gridColumn73.Visible = true;
            this.sgCKPHostStaticNat.PrimaryGrid.Columns.Add(gridColumn73);
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn74 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            gridColumn74.AllowEdit = false;
            gridColumn74.HeaderText = "Comment";
            gridColumn74.Name = "strComment";
            gridColumn74.Visible = true;
            this.sgCKPHostStaticNat.PrimaryGrid.Columns.Add(gridColumn74);
            this.sgCKPHostStaticNat.PrimaryGrid.DefaultRowHeight = 0;
            this.sgCKPHostStaticNat.PrimaryGrid.DefaultVisualStyles.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
            this.sgCKPHostStaticNat.PrimaryGrid.InitialSelection = DevComponents.DotNetBar.SuperGrid.RelativeSelection.None;
            this.sgCKPHostStaticNat.PrimaryGrid.MouseEditMode = DevComponents.DotNetBar.SuperGrid.MouseEditMode.DblClick;
            this.sgCKPHostStaticNat.PrimaryGrid.MultiSelect = false;
            this.sgCKPHostStaticNat.PrimaryGrid.ShowRowGridIndex = true;
            this.sgCKPHostStaticNat.PrimaryGrid.UseAlternateRowStyle = true;
            this.sgCKPHostStaticNat.Size = new System.Drawing.Size(1018, 199);
            this.sgCKPHostStaticNat.TabIndex = 11;
            this.sgCKPHostStaticNat.CellMouseEnter += new System.EventHandler<DevComponents.DotNetBar.SuperGrid.GridCellEventArgs>(this.sgPolicy_CellMouseEnter);
            this.sgCKPHostStaticNat.CellMouseLeave += new System.EventHandler<DevComponents.DotNetBar.SuperGrid.GridCellEventArgs>(this.sgPolicy_CellMouseLeave);
            this.sgCKPHostStaticNat.RowHeaderClick += new System.EventHandler<DevComponents.DotNetBar.SuperGrid.GridRowHeaderClickEventArgs>(this.sgNATRule_RowHeaderClick);

            // 
            // Network Static NAT Grid
            // 
            this.sgCKPNetworkStaticNat.BackColor = System.Drawing.Color.White;
            this.sgCKPNetworkStaticNat.DefaultVisualStyles.AlternateRowCellStyles.Default.Background = background23;
            this.sgCKPNetworkStaticNat.DefaultVisualStyles.CellStyles.Default.Background = background24;
            this.sgCKPNetworkStaticNat.DefaultVisualStyles.ColumnHeaderStyles.Default.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sgCKPNetworkStaticNat.DefaultVisualStyles.GridPanelStyle.Background = background25;
            this.sgCKPNetworkStaticNat.DefaultVisualStyles.GridPanelStyle.BorderColor = borderColor5;
            this.sgCKPNetworkStaticNat.DefaultVisualStyles.GridPanelStyle.BorderPattern = borderPattern5;
            this.sgCKPNetworkStaticNat.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sgCKPNetworkStaticNat.FilterExprColors.SysFunction = System.Drawing.Color.DarkRed;
            this.sgCKPNetworkStaticNat.ForeColor = System.Drawing.Color.Black;
            this.sgCKPNetworkStaticNat.LicenseKey = "YOUR-SUPERGRID-LICENSE-KEY";
            this.sgCKPNetworkStaticNat.Location = new System.Drawing.Point(1, 1);
            this.sgCKPNetworkStaticNat.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.sgCKPNetworkStaticNat.Name = "sgCKPNetworkStaticNat";
            this.sgCKPNetworkStaticNat.PrimaryGrid.Caption.RowHeight = 30;
            this.sgCKPNetworkStaticNat.PrimaryGrid.Caption.Text = "";
            this.sgCKPNetworkStaticNat.PrimaryGrid.Caption.Visible = false;
            this.sgCKPNetworkStaticNat.PrimaryGrid.ColumnAutoSizeMode = DevComponents.DotNetBar.SuperGrid.ColumnAutoSizeMode.Fill;
            this.sgCKPNetworkStaticNat.PrimaryGrid.ColumnHeaderClickBehavior = DevComponents.DotNetBar.SuperGrid.ColumnHeaderClickBehavior.None;
            // The column layout matches the other three object grids. Code that handles all four
            // grids alike can rely on the same column positions in each.
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn84 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            gridColumn84.AllowEdit = false;
            gridColumn84.Name = "nIndex";
            gridColumn84.Visible = false;
            this.sgCKPNetworkStaticNat.PrimaryGrid.Columns.Add(gridColumn84);
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn85 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            gridColumn85.AllowEdit = false;
            gridColumn85.HeaderText = "Network Object";
            gridColumn85.Name = "strObjectName";
            gridColumn85.Visible = true;
            this.sgCKPNetworkStaticNat.PrimaryGrid.Columns.Add(gridColumn85);
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn86 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            gridColumn86.AllowEdit = false;
            gridColumn86.HeaderText = "Real Address";
            gridColumn86.Name = "strRealAddr";
            gridColumn86.Visible = true;
            this.sgCKPNetworkStaticNat.PrimaryGrid.Columns.Add(gridColumn86);
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn87 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            gridColumn87.AllowEdit = false;
            gridColumn87.HeaderText = "Mapped Address";
            gridColumn87.Name = "strMappedAddr";
            gridColumn87.Visible = true;
            this.sgCKPNetworkStaticNat.PrimaryGrid.Columns.Add(gridColumn87);
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn88 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            gridColumn88.AllowEdit = false;
            gridColumn88.HeaderText = "Comment";
            gridColumn88.Name = "strComment";
            gridColumn88.Visible = true;
            this.sgCKPNetworkStaticNat.PrimaryGrid.Columns.Add(gridColumn88);
            this.sgCKPNetworkStaticNat.PrimaryGrid.DefaultRowHeight = 0;
            this.sgCKPNetworkStaticNat.PrimaryGrid.DefaultVisualStyles.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
            this.sgCKPNetworkStaticNat.PrimaryGrid.InitialSelection = DevComponents.DotNetBar.SuperGrid.RelativeSelection.None;
            this.sgCKPNetworkStaticNat.PrimaryGrid.MouseEditMode = DevComponents.DotNetBar.SuperGrid.MouseEditMode.DblClick;
            this.sgCKPNetworkStaticNat.PrimaryGrid.MultiSelect = false;
            this.sgCKPNetworkStaticNat.PrimaryGrid.ShowRowGridIndex = true;
            this.sgCKPNetworkStaticNat.PrimaryGrid.UseAlternateRowStyle = true;
            this.sgCKPNetworkStaticNat.Size = new System.Drawing.Size(1018, 199);
            this.sgCKPNetworkStaticNat.TabIndex = 11;
            this.sgCKPNetworkStaticNat.CellMouseEnter += new System.EventHandler<DevComponents.DotNetBar.SuperGrid.GridCellEventArgs>(this.sgPolicy_CellMouseEnter);
            this.sgCKPNetworkStaticNat.CellMouseLeave += new System.EventHandler<DevComponents.DotNetBar.SuperGrid.GridCellEventArgs>(this.sgPolicy_CellMouseLeave);
            this.sgCKPNetworkStaticNat.RowHeaderClick += new System.EventHandler<DevComponents.DotNetBar.SuperGrid.GridRowHeaderClickEventArgs>(this.sgNATRule_RowHeaderClick);


            // 
            // tab controls
            //
            this.tabCKPHostHideNatControlPanel.Controls.Add(this.sgCKPHostHideNat);
            this.tabCKPHostHideNatControlPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            // The page starts 29 pixels down, below the tab strip, and is 201 pixels tall. 29 +
            // 201 = 230, which is the full height given to tabControl2 below.
            this.tabCKPHostHideNatControlPanel.Location = new System.Drawing.Point(0, 29);
            this.tabCKPHostHideNatControlPanel.Name = "tabCKPHostHideNatControlPanel";
            this.tabCKPHostHideNatControlPanel.Padding = new System.Windows.Forms.Padding(1);
            this.tabCKPHostHideNatControlPanel.Size = new System.Drawing.Size(1020, 201);
            // The page background is the same 241 grey used for the grid panels and for
            // tabControl2.
            this.tabCKPHostHideNatControlPanel.Style.BackColor1.Color = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
            this.tabCKPHostHideNatControlPanel.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.tabCKPHostHideNatControlPanel.Style.BorderColor.Color = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            // The border is drawn on the left, right and bottom only, so the top edge that meets
            // the tab strip has no line of its own.
            this.tabCKPHostHideNatControlPanel.Style.BorderSide = ((DevComponents.DotNetBar.eBorderSide)(((DevComponents.DotNetBar.eBorderSide.Left | DevComponents.DotNetBar.eBorderSide.Right)
                        | DevComponents.DotNetBar.eBorderSide.Bottom)));
            // A 90-degree gradient angle runs vertically, but only BackColor1 is set, so the page
            // shows a single colour.
            this.tabCKPHostHideNatControlPanel.Style.GradientAngle = 90;
            this.tabCKPHostHideNatControlPanel.TabIndex = 3;
            // The page points to its tab item here, and the tab item points back to the page
            // through AttachedControl below. The tab control needs both links to show the right
            // page for each tab.
            this.tabCKPHostHideNatControlPanel.TabItem = this.tabCKPHostHideNat;

            // The host static page is set up the same way and holds only the host static grid.
            this.tabCKPHostStaticNatControlPanel.Controls.Add(this.sgCKPHostStaticNat);
            this.tabCKPHostStaticNatControlPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabCKPHostStaticNatControlPanel.Location = new System.Drawing.Point(0, 29);
            this.tabCKPHostStaticNatControlPanel.Name = "tabCKPHostStaticNatControlPanel";
            this.tabCKPHostStaticNatControlPanel.Padding = new System.Windows.Forms.Padding(1);
            this.tabCKPHostStaticNatControlPanel.Size = new System.Drawing.Size(1020, 201);
            this.tabCKPHostStaticNatControlPanel.Style.BackColor1.Color = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
            this.tabCKPHostStaticNatControlPanel.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.tabCKPHostStaticNatControlPanel.Style.BorderColor.Color = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.tabCKPHostStaticNatControlPanel.Style.BorderSide = ((DevComponents.DotNetBar.eBorderSide)(((DevComponents.DotNetBar.eBorderSide.Left | DevComponents.DotNetBar.eBorderSide.Right)
                        | DevComponents.DotNetBar.eBorderSide.Bottom)));
            this.tabCKPHostStaticNatControlPanel.Style.GradientAngle = 90;
            this.tabCKPHostStaticNatControlPanel.TabIndex = 3;
            this.tabCKPHostStaticNatControlPanel.TabItem = this.tabCKPHostStaticNat;

            // The network hide page holds the only grid that has a context menu.
            this.tabCKPNetworkHideNatControlPanel.Controls.Add(this.sgCKPNetworkHideNat);
            this.tabCKPNetworkHideNatControlPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabCKPNetworkHideNatControlPanel.Location = new System.Drawing.Point(0, 29);
            this.tabCKPNetworkHideNatControlPanel.Name = "tabCKPNetworkHideNatControlPanel";
            this.tabCKPNetworkHideNatControlPanel.Padding = new System.Windows.Forms.Padding(1);
            this.tabCKPNetworkHideNatControlPanel.Size = new System.Drawing.Size(1020, 201);
            this.tabCKPNetworkHideNatControlPanel.Style.BackColor1.Color = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
            this.tabCKPNetworkHideNatControlPanel.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.tabCKPNetworkHideNatControlPanel.Style.BorderColor.Color = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.tabCKPNetworkHideNatControlPanel.Style.BorderSide = ((DevComponents.DotNetBar.eBorderSide)(((DevComponents.DotNetBar.eBorderSide.Left | DevComponents.DotNetBar.eBorderSide.Right)
                        | DevComponents.DotNetBar.eBorderSide.Bottom)));
            this.tabCKPNetworkHideNatControlPanel.Style.GradientAngle = 90;
            this.tabCKPNetworkHideNatControlPanel.TabIndex = 3;
            this.tabCKPNetworkHideNatControlPanel.TabItem = this.tabCKPNetworkHideNat;

            // The network static page is set up the same way and holds only the network static
            // grid.
            this.tabCKPNetworkStaticNatControlPanel.Controls.Add(this.sgCKPNetworkStaticNat);
            this.tabCKPNetworkStaticNatControlPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabCKPNetworkStaticNatControlPanel.Location = new System.Drawing.Point(0, 29);
            this.tabCKPNetworkStaticNatControlPanel.Name = "tabCKPNetworkStaticNatControlPanel";
            this.tabCKPNetworkStaticNatControlPanel.Padding = new System.Windows.Forms.Padding(1);
            this.tabCKPNetworkStaticNatControlPanel.Size = new System.Drawing.Size(1020, 201);
            this.tabCKPNetworkStaticNatControlPanel.Style.BackColor1.Color = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
            this.tabCKPNetworkStaticNatControlPanel.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.tabCKPNetworkStaticNatControlPanel.Style.BorderColor.Color = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.tabCKPNetworkStaticNatControlPanel.Style.BorderSide = ((DevComponents.DotNetBar.eBorderSide)(((DevComponents.DotNetBar.eBorderSide.Left | DevComponents.DotNetBar.eBorderSide.Right)
                        | DevComponents.DotNetBar.eBorderSide.Bottom)));
            this.tabCKPNetworkStaticNatControlPanel.Style.GradientAngle = 90;
            this.tabCKPNetworkStaticNatControlPanel.TabIndex = 3;
            this.tabCKPNetworkStaticNatControlPanel.TabItem = this.tabCKPNetworkStaticNat;

            // The rule NAT page holds the seven-column rule grid.
            this.tabCKPRuleNatControlPanel.Controls.Add(this.sgCKPRuleNat);
            this.tabCKPRuleNatControlPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabCKPRuleNatControlPanel.Location = new System.Drawing.Point(0, 29);
            this.tabCKPRuleNatControlPanel.Name = "tabCKPRuleNatControlPanel";
            this.tabCKPRuleNatControlPanel.Padding = new System.Windows.Forms.Padding(1);
            this.tabCKPRuleNatControlPanel.Size = new System.Drawing.Size(1020, 201);
            this.tabCKPRuleNatControlPanel.Style.BackColor1.Color = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
            this.tabCKPRuleNatControlPanel.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.tabCKPRuleNatControlPanel.Style.BorderColor.Color = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.tabCKPRuleNatControlPanel.Style.BorderSide = ((DevComponents.DotNetBar.eBorderSide)(((DevComponents.DotNetBar.eBorderSide.Left | DevComponents.DotNetBar.eBorderSide.Right)
                        | DevComponents.DotNetBar.eBorderSide.Bottom)));
            this.tabCKPRuleNatControlPanel.Style.GradientAngle = 90;
            this.tabCKPRuleNatControlPanel.TabIndex = 3;
            this.tabCKPRuleNatControlPanel.TabItem = this.tabCKPRuleNat;


            //
            // tabItems
            //
            this.tabCKPHostHideNat.AttachedControl = this.tabCKPHostHideNatControlPanel;
            this.tabCKPHostHideNat.Name = "tabCKPHostHideNat";
            // This text is what the user sees on the tab. The Name is a separate string used for
            // lookups by name.
            this.tabCKPHostHideNat.Text = "Host Hide NAT";

            this.tabCKPHostStaticNat.AttachedControl = this.tabCKPHostStaticNatControlPanel;
            this.tabCKPHostStaticNat.Name = "tabCKPHostStaticNat";
            this.tabCKPHostStaticNat.Text = "Host Static NAT";

            this.tabCKPNetworkHideNat.AttachedControl = this.tabCKPNetworkHideNatControlPanel;
            this.tabCKPNetworkHideNat.Name = "tabCKPNetworkHideNat";
            this.tabCKPNetworkHideNat.Text = "Network Hide NAT";

            this.tabCKPNetworkStaticNat.AttachedControl = this.tabCKPNetworkStaticNatControlPanel;
            this.tabCKPNetworkStaticNat.Name = "tabCKPNetworkStaticNat";
            this.tabCKPNetworkStaticNat.Text = "Network Static NAT";

            this.tabCKPRuleNat.AttachedControl = this.tabCKPRuleNatControlPanel;
            this.tabCKPRuleNat.Name = "tabCKPRuleNat";
            this.tabCKPRuleNat.Text = "Rule NAT";


            // 
            // include above panels into main tabControl
            // 
            this.tabControl2.Tabs.Clear();
            this.tabControl2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
            // The user can drag tabs into a different order. A tab's position on screen may then
            // differ from the order in which the tabs are added here.
            this.tabControl2.CanReorderTabs = true;
            // The tab control spans both table columns: the fixed 140-pixel column and the
            // percentage column that takes the rest of the width.
            this.tableLayoutPanel3.SetColumnSpan(this.tabControl2, 2);
            // The pages join tabControl2's Controls collection here, while their tab items join
            // its Tabs collection further down. Both collections are filled for each category.
            this.tabControl2.Controls.Add(this.tabCKPHostHideNatControlPanel);
            this.tabControl2.Controls.Add(this.tabCKPHostStaticNatControlPanel);
            this.tabControl2.Controls.Add(this.tabCKPNetworkHideNatControlPanel);
            this.tabControl2.Controls.Add(this.tabCKPNetworkStaticNatControlPanel);
            this.tabControl2.Controls.Add(this.tabCKPRuleNatControlPanel);
            this.tabControl2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl2.ForeColor = System.Drawing.Color.Black;
            this.tabControl2.Location = new System.Drawing.Point(0, 0);
            this.tabControl2.Margin = new System.Windows.Forms.Padding(0);
            // Code that finds this control by name has to use "CKPNatControl", not the field name
            // tabControl2.
            this.tabControl2.Name = "CKPNatControl";
            // Sets right-to-left reading order on the tab control, which affects how its tabs and
            // text are laid out.
            this.tabControl2.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            // The selected tab's label is drawn in bold 9-point Segoe UI Symbol, while the other
            // tabs use the control's normal font.
            this.tabControl2.SelectedTabFont = new System.Drawing.Font("Segoe UI Symbol", 9F, System.Drawing.FontStyle.Bold);
            this.tabControl2.SelectedTabIndex = 3;
            this.tabControl2.Size = new System.Drawing.Size(1020, 230);
            // Metro is one of the DotNetBar tab strip styles and sets how the tabs are drawn.
            this.tabControl2.Style = DevComponents.DotNetBar.eTabStripStyle.Metro;
            this.tabControl2.TabIndex = 0;
            // Tabs keep a fixed layout with a navigation box for moving between tabs when they do
            // not all fit in the width.
            this.tabControl2.TabLayoutType = DevComponents.DotNetBar.eTabLayoutType.FixedWithNavigationBox;
            // The tabs appear in this order: Host Hide, Host Static, Network Hide, Network Static,
            // then Rule NAT.
            this.tabControl2.Tabs.Add(this.tabCKPHostHideNat);
            this.tabControl2.Tabs.Add(this.tabCKPHostStaticNat);
            this.tabControl2.Tabs.Add(this.tabCKPNetworkHideNat);
            this.tabControl2.Tabs.Add(this.tabCKPNetworkStaticNat);
            this.tabControl2.Tabs.Add(this.tabCKPRuleNat);
            this.tabControl2.Text = "CKPNatControl";

            // 
            // tableLayoutPanel3
            // 
            this.tableLayoutPanel3.ColumnCount = 2;
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 140F));
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            // The tab control sits in cell (0,0). Its column span lets it reach across into the
            // second column.
            this.tableLayoutPanel3.Controls.Add(this.tabControl2, 0, 0);
            this.tableLayoutPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel3.Location = new System.Drawing.Point(0, 0);
            // The table's Name string is "tableCKPNatLayoutPanel", which differs from its field
            // name.
            this.tableLayoutPanel3.Name = "tableCKPNatLayoutPanel";
            this.tableLayoutPanel3.RowCount = 1;
            // The first row style takes 100% of the height. A second row style with an absolute
            // 230 pixels is also added, while RowCount is 1.
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 230F));
            // The table is 1020 by 230 pixels, the same size as tabControl2. It holds the tab
            // control with room for nothing else at that size.
            this.tableLayoutPanel3.Size = new System.Drawing.Size(1020, 230);
            this.tableLayoutPanel3.TabIndex = 2;
            // The column span of 2 is set again after tabControl2 has been added to the table's
            // Controls, so the span applies to it as a child of the table.
            this.tableLayoutPanel3.SetColumnSpan(this.tabControl2, 2);
        }
    }
}
