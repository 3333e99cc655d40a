/*
 * Builds and fills the NAT rule grids. CreateSonicwallNatPanel creates a ten-column read-only grid
 * (sgSWRuleNat), puts it into a tab panel, makes that tab the only one in tabControl2, and lays
 * tabControl2 out inside tableLayoutPanel3. It uses this.components, tabControl2 and
 * tableLayoutPanel3 without creating them, so those must already exist. UpdateViewSWRuleNat must
 * run after CreateSonicwallNatPanel; it then refills sgSWRuleNat with one row per SWRuleNat.
 * UpdateViewPARuleNat refills sgPARuleNat, first turning list fields into comma-joined text and
 * working out the translated-address text from each rule's NAT flags. Both update methods clear
 * their grid first, so each call replaces the earlier rows.
 */
#pragma warning disable 1591

namespace DalneTec.Controls
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using DevComponents.DotNetBar;
    using DevComponents.DotNetBar.SuperGrid;
    using DevComponents.DotNetBar.SuperGrid.Style;
    using DalneTec.Model;
    using DalneTec.Model.Tuning;
    using DalneTec.View;

    /// <summary>
    /// Defines a GUI Panel to display the NAT configuration
    /// </summary>
    public partial class TuningPanel : UserControl, ITuningView
    {
        #region Component Designer generated code
        /// <summary>
        /// Builds the whole NAT tab in code: styles first, then grid columns, then the tab panel,
        /// the tab control and the table layout, in that order. Each call creates new panel, tab
        /// item and grid objects and clears tabControl2's tabs.
        /// </summary>
        public void CreateSonicwallNatPanel()
        {
            this.tabSWRuleNatControlPanel = new DevComponents.DotNetBar.TabControlPanel();
            this.tabSWRuleNat = new DevComponents.DotNetBar.TabItem(this.components);
            this.sgSWRuleNat = new DevComponents.DotNetBar.SuperGrid.SuperGridControl();
            // Three flat fills: background1 for alternate rows, background2 for ordinary cells and
            // background3 for the grid panel behind them.
            DevComponents.DotNetBar.SuperGrid.Style.Background background1 = new DevComponents.DotNetBar.SuperGrid.Style.Background();
            DevComponents.DotNetBar.SuperGrid.Style.Background background2 = new DevComponents.DotNetBar.SuperGrid.Style.Background();
            DevComponents.DotNetBar.SuperGrid.Style.Background background3 = new DevComponents.DotNetBar.SuperGrid.Style.Background();
            background1.Color1 = System.Drawing.Color.FromArgb(237, 237, 237);
            background2.Color1 = System.Drawing.Color.FromArgb(249, 249, 249);
            background3.Color1 = System.Drawing.Color.FromArgb(241, 241, 241);
            // A solid mid-gray line on all four sides, used as the grid panel's border.
            DevComponents.DotNetBar.SuperGrid.Style.BorderColor borderColor1 = new DevComponents.DotNetBar.SuperGrid.Style.BorderColor();
            DevComponents.DotNetBar.SuperGrid.Style.BorderPattern borderPattern1 = new DevComponents.DotNetBar.SuperGrid.Style.BorderPattern();
            borderColor1.Bottom = System.Drawing.Color.FromArgb(156, 156, 156);
            borderColor1.Left = System.Drawing.Color.FromArgb(156, 156, 156);
            borderColor1.Right = System.Drawing.Color.FromArgb(156, 156, 156);
            borderColor1.Top = System.Drawing.Color.FromArgb(156, 156, 156);
            borderPattern1.Bottom = DevComponents.DotNetBar.SuperGrid.Style.LinePattern.Solid;
            borderPattern1.Left = DevComponents.DotNetBar.SuperGrid.Style.LinePattern.Solid;
            borderPattern1.Right = DevComponents.DotNetBar.SuperGrid.Style.LinePattern.Solid;
            borderPattern1.Top = DevComponents.DotNetBar.SuperGrid.Style.LinePattern.Solid;
            this.sgSWRuleNat.BackColor = System.Drawing.Color.White;
            this.sgSWRuleNat.DefaultVisualStyles.AlternateRowCellStyles.Default.Background = background1;
            this.sgSWRuleNat.DefaultVisualStyles.CellStyles.Default.Background = background2;
            // The size is given in points (9), so header text scales with screen DPI and not with
            // pixels.
            this.sgSWRuleNat.DefaultVisualStyles.ColumnHeaderStyles.Default.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sgSWRuleNat.DefaultVisualStyles.GridPanelStyle.Background = background3;
            this.sgSWRuleNat.DefaultVisualStyles.GridPanelStyle.BorderColor = borderColor1;
            this.sgSWRuleNat.DefaultVisualStyles.GridPanelStyle.BorderPattern = borderPattern1;
            this.sgSWRuleNat.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sgSWRuleNat.FilterExprColors.SysFunction = System.Drawing.Color.DarkRed;
            this.sgSWRuleNat.ForeColor = System.Drawing.Color.Black;
            this.sgSWRuleNat.LicenseKey = "YOUR-SUPERGRID-LICENSE-KEY";
            this.sgSWRuleNat.Location = new System.Drawing.Point(1, 1);
            this.sgSWRuleNat.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.sgSWRuleNat.Name = "sgSWRuleNat";
            this.sgSWRuleNat.PrimaryGrid.Caption.RowHeight = 30;
            this.sgSWRuleNat.PrimaryGrid.Caption.Text = "";
            this.sgSWRuleNat.PrimaryGrid.Caption.Visible = false;
            // Fill mode shares the grid's width among the visible columns, so no horizontal scroll
            // bar is needed for the nine shown fields.
            this.sgSWRuleNat.PrimaryGrid.ColumnAutoSizeMode = DevComponents.DotNetBar.SuperGrid.ColumnAutoSizeMode.Fill;
            this.sgSWRuleNat.PrimaryGrid.ColumnHeaderClickBehavior = DevComponents.DotNetBar.SuperGrid.ColumnHeaderClickBehavior.Select;
            // Hidden first column that holds the rule's nIndex. It sits at cell position 0, so
            // UpdateViewSWRuleNat must pass nIndex first even though the user never sees it.
            GridColumn gridColumn = new GridColumn();
            gridColumn.AllowEdit = false;
            gridColumn.Name = "nIndex";
            gridColumn.Visible = false;
            this.sgSWRuleNat.PrimaryGrid.Columns.Add(gridColumn);
            // Every column has AllowEdit false, which makes the grid read-only. Rows are filled by
            // position, so the order of these Columns.Add calls must match the order of values in
            // UpdateViewSWRuleNat.
            GridColumn gridColumn1 = new GridColumn();
            gridColumn1.AllowEdit = false;
            gridColumn1.HeaderText = "From";
            gridColumn1.Name = "strFrom";
            gridColumn1.Visible = true;
            this.sgSWRuleNat.PrimaryGrid.Columns.Add(gridColumn1);
            GridColumn gridColumn2 = new GridColumn();
            gridColumn2.AllowEdit = false;
            gridColumn2.HeaderText = "To";
            gridColumn2.Name = "strTo";
            gridColumn2.Visible = true;
            this.sgSWRuleNat.PrimaryGrid.Columns.Add(gridColumn2);
            GridColumn gridColumn3 = new GridColumn();
            gridColumn3.AllowEdit = false;
            gridColumn3.HeaderText = "Orig. Source";
            gridColumn3.Name = "strOrigSrcAddr";
            gridColumn3.Visible = true;
            this.sgSWRuleNat.PrimaryGrid.Columns.Add(gridColumn3);
            GridColumn gridColumn4 = new GridColumn();
            gridColumn4.AllowEdit = false;
            gridColumn4.HeaderText = "Orig. Destination";
            gridColumn4.Name = "strOrigDstAddr";
            gridColumn4.Visible = true;
            this.sgSWRuleNat.PrimaryGrid.Columns.Add(gridColumn4);
            GridColumn gridColumn5 = new GridColumn();
            gridColumn5.AllowEdit = false;
            gridColumn5.HeaderText = "Orig. Service";
            gridColumn5.Name = "strOrigService";
            gridColumn5.Visible = true;
            this.sgSWRuleNat.PrimaryGrid.Columns.Add(gridColumn5);
            GridColumn gridColumn6 = new GridColumn();
            gridColumn6.AllowEdit = false;
            gridColumn6.HeaderText = "Trans. Source";
            gridColumn6.Name = "strTransSrcAddr";
            gridColumn6.Visible = true;
            this.sgSWRuleNat.PrimaryGrid.Columns.Add(gridColumn6);
            GridColumn gridColumn7 = new GridColumn();
            gridColumn7.AllowEdit = false;
            gridColumn7.HeaderText = "Trans. Destination";
            gridColumn7.Name = "strTransDstAddr";
            gridColumn7.Visible = true;
            this.sgSWRuleNat.PrimaryGrid.Columns.Add(gridColumn7);
            GridColumn gridColumn8 = new GridColumn();
            gridColumn8.AllowEdit = false;
            gridColumn8.HeaderText = "Trans. Service";
            gridColumn8.Name = "strTransService";
            gridColumn8.Visible = true;
            this.sgSWRuleNat.PrimaryGrid.Columns.Add(gridColumn8);
            GridColumn gridColumn9 = new GridColumn();
            gridColumn9.AllowEdit = false;
            gridColumn9.HeaderText = "Comment";
            gridColumn9.Name = "strComment";
            gridColumn9.Visible = true;
            this.sgSWRuleNat.PrimaryGrid.Columns.Add(gridColumn9);
            this.sgSWRuleNat.PrimaryGrid.DefaultRowHeight = 0;
            // All cells are left-aligned and vertically centred; only the grid-wide default is
            // set, so no column overrides it.
            this.sgSWRuleNat.PrimaryGrid.DefaultVisualStyles.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleLeft;
            this.sgSWRuleNat.PrimaryGrid.InitialSelection = DevComponents.DotNetBar.SuperGrid.RelativeSelection.New;
            this.sgSWRuleNat.PrimaryGrid.MouseEditMode = DevComponents.DotNetBar.SuperGrid.MouseEditMode.EditOnEnter;
            // Only one row can be selected at a time, so a row-header click always acts on a
            // single rule.
            this.sgSWRuleNat.PrimaryGrid.MultiSelect = false;
            this.sgSWRuleNat.PrimaryGrid.ShowRowGridIndex = true;
            // Turns on the alternate-row style, so every other row uses background1 in place of
            // background2.
            this.sgSWRuleNat.PrimaryGrid.UseAlternateRowStyle = true;
            this.sgSWRuleNat.Size = new System.Drawing.Size(1018, 199);
            this.sgSWRuleNat.TabIndex = 11;
            // Hover and row-header events go to handlers that are named for the policy and NAT
            // rule grids, so this grid shares that behaviour with them.
            this.sgSWRuleNat.CellMouseEnter += new EventHandler<DevComponents.DotNetBar.SuperGrid.GridCellEventArgs>(this.sgPolicy_CellMouseEnter);
            this.sgSWRuleNat.CellMouseLeave += new EventHandler<DevComponents.DotNetBar.SuperGrid.GridCellEventArgs>(this.sgPolicy_CellMouseLeave);
            this.sgSWRuleNat.RowHeaderClick += new EventHandler<DevComponents.DotNetBar.SuperGrid.GridRowHeaderClickEventArgs>(this.sgNATRule_RowHeaderClick);
            // The grid fills the panel inside a 1-pixel padding. With the panel at 1020x201, this
            // gives the grid's 1018x199 size at location (1,1).
            this.tabSWRuleNatControlPanel.Controls.Add(this.sgSWRuleNat);
            this.tabSWRuleNatControlPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabSWRuleNatControlPanel.Location = new System.Drawing.Point(0, 29);
            this.tabSWRuleNatControlPanel.Name = "tabSWRuleNatControlPanel";
            this.tabSWRuleNatControlPanel.Padding = new System.Windows.Forms.Padding(1);
            this.tabSWRuleNatControlPanel.Size = new System.Drawing.Size(1020, 201);
            this.tabSWRuleNatControlPanel.Style.BackColor1.Color = System.Drawing.Color.FromArgb(241, 241, 241);
            this.tabSWRuleNatControlPanel.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.tabSWRuleNatControlPanel.Style.BorderColor.Color = System.Drawing.Color.FromArgb(197, 197, 197);
            // Only the left, right and bottom edges get a border; no top border line is drawn.
            this.tabSWRuleNatControlPanel.Style.BorderSide = ((DevComponents.DotNetBar.eBorderSide)(((DevComponents.DotNetBar.eBorderSide.Left | DevComponents.DotNetBar.eBorderSide.Right)
                        | DevComponents.DotNetBar.eBorderSide.Bottom)));
            this.tabSWRuleNatControlPanel.Style.GradientAngle = 90;
            this.tabSWRuleNatControlPanel.TabIndex = 3;
            // Panel and tab item point at each other, so selecting the tab shows this panel.
            this.tabSWRuleNatControlPanel.TabItem = this.tabSWRuleNat;
            this.tabSWRuleNat.AttachedControl = this.tabSWRuleNatControlPanel;
            this.tabSWRuleNat.Name = "tabSWRuleNat";
            this.tabSWRuleNat.Text = "Rule NAT";
            // Clearing first means that after the Tabs.Add below, the Rule NAT tab is the only tab
            // in tabControl2.
            this.tabControl2.Tabs.Clear();
            this.tabControl2.BackColor = Color.FromArgb(241, 241, 241);
            this.tabControl2.CanReorderTabs = true;
            // Spanning both layout columns lets the tab control take the full table width and not
            // only the first cell.
            this.tableLayoutPanel3.SetColumnSpan(this.tabControl2, 2);
            this.tabControl2.Controls.Add(this.tabSWRuleNatControlPanel);
            this.tabControl2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl2.ForeColor = System.Drawing.Color.Black;
            this.tabControl2.Location = new System.Drawing.Point(0, 0);
            this.tabControl2.Margin = new System.Windows.Forms.Padding(0);
            this.tabControl2.Name = "SWNatControl";
            this.tabControl2.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.tabControl2.SelectedTabFont = new System.Drawing.Font("Segoe UI Symbol", 9F, System.Drawing.FontStyle.Bold);
            this.tabControl2.SelectedTabIndex = 3;
            this.tabControl2.Size = new System.Drawing.Size(1020, 230);
            this.tabControl2.Style = DevComponents.DotNetBar.eTabStripStyle.OneNote;
            this.tabControl2.TabIndex = 0;
            this.tabControl2.TabLayoutType = DevComponents.DotNetBar.eTabLayoutType.FixedWithNavigationBox;
            this.tabControl2.Tabs.Add(this.tabSWRuleNat);
            this.tabControl2.Text = "SWNatControl";
            // 
            // tableLayoutPanel3
            // 
            this.tableLayoutPanel3.ColumnCount = 2;
            // The first column is a fixed 140 pixels and the second takes the rest. At the set
            // width of 1020 that leaves 880 for the second column; the tab control spans both.
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 140F));
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel3.Controls.Add(this.tabControl2, 0, 0);
            this.tableLayoutPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel3.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel3.Name = "tableSWNatLayoutPanel";
            this.tableLayoutPanel3.RowCount = 1;
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 230F));
            this.tableLayoutPanel3.Size = new System.Drawing.Size(1020, 230);
            this.tableLayoutPanel3.TabIndex = 2;
            this.tableLayoutPanel3.SetColumnSpan(this.tabControl2, 2);
        }
        #endregion

        /// <summary>
        /// Shows the given SWRuleNat list in sgSWRuleNat, one row per rule in list order. Each
        /// field is placed in the grid as it is, with no formatting.
        /// </summary>
        public void UpdateViewSWRuleNat(List<SWRuleNat> nList)
        {
            // Clear all the existing rows in the list
            var grid = sgSWRuleNat.PrimaryGrid;
            // Existing rows are dropped before adding, so repeated calls do not pile up
            // duplicates.
            grid.Rows.Clear();

            // A null or empty list leaves the grid cleared and empty.
            if (nList != null && nList.Count() > 0)
            {
                foreach (var n in nList)
                {
                    // The ten values go into the cells by position. They match the columns built
                    // in CreateSonicwallNatPanel: nIndex into the hidden column, then From, To,
                    // original source, destination and service, translated source, destination and
                    // service, and comment.
                    grid.Rows.Add(new GridRow(
                        n.nIndex,
                        n.FromIF,
                        n.ToIF,
                        n.SrcOrigAddr,
                        n.DstOrigAddr,
                        n.OrigService,
                        n.SrcTransAddr,
                        n.DstTransAddr,
                        n.TransService,
                        n.Comment
                        ));
                }
            }
        }

        /// <summary>
        /// Shows the given PARuleNat list in sgPARuleNat, one row per rule. List-valued fields
        /// become single strings, and the translated source and destination are worked out from the
        /// rule's NAT settings before each row is added.
        /// </summary>
        public void UpdateViewPARuleNat(List<PARuleNat> nList)
        {
            // Clear all the existing rows in the list
            var grid = sgPARuleNat.PrimaryGrid;
            grid.Rows.Clear();

            if (nList != null && nList.Count() > 0)
            {
                foreach (var n in nList)
                {
                    // A null or empty zone list shows as an empty string. Otherwise the entries
                    // are joined with commas, with no spaces, so a list of "trust" and "dmz" shows
                    // as "trust,dmz".
                    string strFrom = "";
                    if (n.From != null && n.From.Count > 0)
                    {
                        strFrom = String.Join(",", n.From.ToArray());
                    }

                    string strTo = "";
                    if (n.To != null && n.To.Count > 0)
                    {
                        strTo = String.Join(",", n.To.ToArray());
                    }

                    string strSrcAddr = "";
                    if (n.SrcAddr != null && n.SrcAddr.Count > 0)
                    {
                        strSrcAddr = String.Join(",", n.SrcAddr.ToArray());
                    }

                    // "-" means no source translation. It stays "-" when SrcNatEnable is not
                    // exactly "yes", when the type is not one of the three handled values, or when
                    // a needed address list is empty.
                    string strTransSrcAddr = "-";
                    // The string checks are exact and case-sensitive, so "Yes" does not count as
                    // enabled.
                    if (n.SrcNatEnable == "yes")
                    {
                        // For dynamic-ip-and-port, the hide-behind-interface setting wins over the
                        // translated address list. The list is used only when HideBehindIntf is
                        // not "yes".
                        if (n.SrcNatType == "dynamic-ip-and-port")
                        {
                            if (n.HideBehindIntf == "yes")
                            {
                                if (!string.IsNullOrEmpty(n.IntfAddr))
                                {
                                    strTransSrcAddr = n.HideIntf + ":" + n.IntfAddr;
                                }
                                else
                                {
                                    strTransSrcAddr = n.HideIntf;
                                }
                            } 
                            else if (n.SrcTransAddr != null && n.SrcTransAddr.Count > 0)
                            {
                                // Uses the translated source addresses, comma-joined, when the
                                // rule does not hide behind an interface.
                                strTransSrcAddr = String.Join(",", n.SrcTransAddr.ToArray());
                            }
                        }
                        else if (n.SrcNatType == "dynamic-ip")
                        {
                            // For dynamic-ip, only the translated address list is used,
                            // comma-joined. An empty list keeps "-".
                            if (n.SrcTransAddr != null && n.SrcTransAddr.Count > 0)
                            {
                                strTransSrcAddr = String.Join(",", n.SrcTransAddr.ToArray());
                            }
                        }
                        else if (n.SrcNatType == "static-ip")
                        {
                            // For static-ip, the single static translated address is shown as it
                            // is, even if it is empty.
                            strTransSrcAddr = n.SrcStaticTransAddr;
                        }
                    }

                    string strDstAddr = "";
                    if (n.DstAddr != null && n.DstAddr.Count > 0)
                    {
                        strDstAddr = String.Join(",", n.DstAddr.ToArray());
                    }

                    // As with the source, "-" stays unless DstNatEnable is exactly "yes".
                    string strDstTransAddr = "-";
                    if (n.DstNatEnable == "yes")
                    {
                        strDstTransAddr = n.DstTransAddr;
                        if (!string.IsNullOrEmpty(n.DstTransPort))
                        {
                            strDstTransAddr = strDstTransAddr + ":" + n.DstTransPort;
                        }
                    }

                    // Service and description are copied as they are; unlike the zone and address
                    // lists, they are single strings.
                    string strService = n.Service;
                    string strDescription = n.Description;

                    // Cells are filled by position in this order: nIndex, rule name, from, to,
                    // source, translated source, destination, translated destination, service,
                    // description.
                    grid.Rows.Add(new GridRow(
                        n.nIndex,
                        n.RuleName,
                        strFrom,
                        strTo,
                        strSrcAddr,
                        strTransSrcAddr,
                        strDstAddr,
                        strDstTransAddr,
                        strService,
                        strDescription
                        ));
                }
            }
        }
    }
}

#pragma warning restore 1591
