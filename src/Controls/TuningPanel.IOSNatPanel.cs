/*
 * Builds and fills the NAT tables of the tuning panel. CreateIOSNatPanel creates two read-only
 * grids for IOS dynamic and static NAT rules, puts each grid in its own tab page, and places the
 * tab control in the layout table. The UpdateView methods clear a grid and refill it with one row
 * per model object. Along the way they turn fields into display strings: they choose a translate
 * target, join address and port, and replace empty fields with "-". They pass these values to
 * GridRow in the same order the columns were added. The IOS update methods work on the grid fields
 * that CreateIOSNatPanel assigns, so it has to run before them, while the ASA method fills
 * sgCiscoASADynamicNat, a grid CreateIOSNatPanel does not build.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DalneTec.Model.Tuning;
using DalneTec.Model;
using DalneTec.Controls;
using DevComponents.DotNetBar.SuperGrid;
using DevComponents.DotNetBar.SuperGrid.Style;
using DalneTec.View;
using DevComponents.DotNetBar;

namespace DalneTec.Controls
{
    public partial class TuningPanel : UserControl, ITuningView
    {
        /// <summary>
        /// Replaces the dynamic NAT grid's contents with one row per rule in list order. A null or
        /// empty list leaves the grid empty rather than failing, because the rows are cleared
        /// before the list is checked. It works on sgCiscoIOSDynamicNat, which CreateIOSNatPanel
        /// assigns.
        /// </summary>
        public void UpdateViewIOSDynamicNat(List<CiscoIOSDynamicNat> nList)
        {
            GridPanel panel = sgCiscoIOSDynamicNat.PrimaryGrid;
            // Clearing first means each call shows exactly the list it is given, and rows from an
            // earlier call never remain next to the new ones.
            panel.Rows.Clear();
    
            if (nList != null && nList.Count() > 0)
            {
                foreach (CiscoIOSDynamicNat nat in nList)
                {
                    // MappedType picks the Translate cell: "interface" shows MappedIF, "ippool"
                    // shows MappedIPPool. Any other value, including a different letter case such
                    // as "Interface", leaves the cell empty. A null MappedType throws here,
                    // because Equals is called on it.
                    String strTranslate = "";
                    if (nat.MappedType.Equals("interface"))
                    {
                        strTranslate = nat.MappedIF;
                    }
                    else if (nat.MappedType.Equals("ippool"))
                    {
                        strTranslate = nat.MappedIPPool;
                    }
                    // The values fill the six columns by position: hidden nIndex, then "From
                    // Interface" (which gets Zone), Type, ACL Name, Translate and Comment. Adding,
                    // removing or reordering a column in CreateIOSNatPanel needs the same change
                    // here, or values land under the wrong headers.
                    GridRow row = new GridRow(nat.nIndex, nat.Zone, nat.Type, nat.ACLName, strTranslate, nat.Comment);
                    panel.Rows.Add(row);
                }
            }
        }

        /// <summary>
        /// Replaces the static NAT grid's contents with one row per rule, using the same
        /// clear-then-fill pattern as the dynamic grid. A null or empty list leaves the grid empty.
        /// </summary>
        public void UpdateViewIOSStaticNat(List<CiscoIOSStaticNat> nList)
        {
            GridPanel panel = sgCiscoIOSStaticNat.PrimaryGrid;
            panel.Rows.Clear();

            if (nList != null && nList.Count()>0)
            {
                foreach (CiscoIOSStaticNat nat in nList)
                {
                    String protocol = "";
                    String originalAddress = "";
                    String transAddress = "";

                    // Protocol decides whether ports are shown. For example, Protocol "tcp",
                    // LocalAddr "A", LocalPort 80, GlobalAddr "B", GlobalPort 8080 gives Original
                    // "A:80", Translate "B:8080" and Protocol "tcp". When Protocol is null or
                    // empty, the bare addresses are shown, any port values are ignored, and the
                    // Protocol cell shows "-".
                    if (String.IsNullOrEmpty(nat.Protocol))
                    {
                        originalAddress = nat.LocalAddr;
                        transAddress = nat.GlobalAddr;
                        protocol = "-";
                    }
                    else
                    {
                        // String concatenation treats a null port as empty text, so a rule with a
                        // protocol but no LocalPort shows "A:" with nothing after the colon.
                        originalAddress = nat.LocalAddr+":"+nat.LocalPort;
                        transAddress = nat.GlobalAddr+":"+nat.GlobalPort;
                        protocol = nat.Protocol;
                    }

                    String netmask = "";
                    // A null or empty netmask shows as "-", the same placeholder used for
                    // Protocol, so neither cell appears blank.
                    if (String.IsNullOrEmpty(nat.Netmask))
                    {
                        netmask = "-";
                    }
                    else
                    {
                        netmask = nat.Netmask;
                    }
                    // Eight values fill the columns by position: hidden nIndex, Zone under "From
                    // Interface", Type, Original, Translate, Protocol, Netmask and Comment. This
                    // order must match the column order in CreateIOSNatPanel.
                    GridRow row = new GridRow(nat.nIndex, nat.Zone, nat.Type, originalAddress, transAddress, protocol, netmask, nat.Comment);
                    panel.Rows.Add(row);
                }
            }
        }

        /// <summary>
        /// Creates both IOS NAT grids, wraps each one in a tab page, and installs the tab control
        /// in tableLayoutPanel3. Each run assigns new grid, panel and tab objects to the fields and
        /// clears the tab control's tabs before adding the two new ones. Update calls therefore
        /// need to come after the last run to reach the grids on screen.
        /// </summary>
        public void CreateIOSNatPanel()
        {
            this.tabIOSDynamicNatControlPanel = new DevComponents.DotNetBar.TabControlPanel();
            this.tabIOSStaticNatControlPanel = new DevComponents.DotNetBar.TabControlPanel();
            this.tabIOSDynamicNat = new DevComponents.DotNetBar.TabItem(this.components);
            this.tabIOSStaticNat = new DevComponents.DotNetBar.TabItem(this.components);
            this.sgCiscoIOSDynamicNat = new DevComponents.DotNetBar.SuperGrid.SuperGridControl();
            this.sgCiscoIOSStaticNat = new DevComponents.DotNetBar.SuperGrid.SuperGridControl();

            // These are three light-gray fills with equal RGB channels. Alternate rows get 237,
            // ordinary rows 249, and the grid panel 241, the same value used for the tab panels
            // and tab control. The same instances are assigned to both grids.
            DevComponents.DotNetBar.SuperGrid.Style.Background background1 = new DevComponents.DotNetBar.SuperGrid.Style.Background();
            DevComponents.DotNetBar.SuperGrid.Style.Background background2 = new DevComponents.DotNetBar.SuperGrid.Style.Background();
            DevComponents.DotNetBar.SuperGrid.Style.Background columnHeaderBackground = new DevComponents.DotNetBar.SuperGrid.Style.Background();
            background1.Color1 = System.Drawing.Color.FromArgb(((int)(((byte)(237)))), ((int)(((byte)(237)))), ((int)(((byte)(237)))));
            background2.Color1 = System.Drawing.Color.FromArgb(((int)(((byte)(249)))), ((int)(((byte)(249)))), ((int)(((byte)(249)))));
            columnHeaderBackground.Color1 = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));

            // The border colors are gray 156 on all four sides, but the pattern on every side is
            // LinePattern.None, so these colors draw no visible line.
            DevComponents.DotNetBar.SuperGrid.Style.BorderColor borderColor = new DevComponents.DotNetBar.SuperGrid.Style.BorderColor();
            DevComponents.DotNetBar.SuperGrid.Style.BorderPattern borderPattern = new DevComponents.DotNetBar.SuperGrid.Style.BorderPattern();
            borderColor.Bottom = System.Drawing.Color.FromArgb(((int)(((byte)(156)))), ((int)(((byte)(156)))), ((int)(((byte)(156)))));
            borderColor.Left = System.Drawing.Color.FromArgb(((int)(((byte)(156)))), ((int)(((byte)(156)))), ((int)(((byte)(156)))));
            borderColor.Right = System.Drawing.Color.FromArgb(((int)(((byte)(156)))), ((int)(((byte)(156)))), ((int)(((byte)(156)))));
            borderColor.Top = System.Drawing.Color.FromArgb(((int)(((byte)(156)))), ((int)(((byte)(156)))), ((int)(((byte)(156)))));
            borderPattern.Bottom = DevComponents.DotNetBar.SuperGrid.Style.LinePattern.None;
            borderPattern.Left = DevComponents.DotNetBar.SuperGrid.Style.LinePattern.None;
            borderPattern.Right = DevComponents.DotNetBar.SuperGrid.Style.LinePattern.None;
            borderPattern.Top = DevComponents.DotNetBar.SuperGrid.Style.LinePattern.None;

            this.sgCiscoIOSDynamicNat.BackColor = System.Drawing.Color.White;
            this.sgCiscoIOSDynamicNat.DefaultVisualStyles.AlternateRowCellStyles.Default.Background = background1;
            this.sgCiscoIOSDynamicNat.DefaultVisualStyles.CellStyles.Default.Background = background2;
            // The column header font is 9-point regular Arial, set again on the static grid.
            this.sgCiscoIOSDynamicNat.DefaultVisualStyles.ColumnHeaderStyles.Default.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sgCiscoIOSDynamicNat.DefaultVisualStyles.GridPanelStyle.Background = columnHeaderBackground;
            this.sgCiscoIOSDynamicNat.DefaultVisualStyles.GridPanelStyle.BorderColor = borderColor;
            this.sgCiscoIOSDynamicNat.DefaultVisualStyles.GridPanelStyle.BorderPattern = borderPattern;
            this.sgCiscoIOSDynamicNat.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sgCiscoIOSDynamicNat.FilterExprColors.SysFunction = System.Drawing.Color.DarkRed;
            this.sgCiscoIOSDynamicNat.ForeColor = System.Drawing.Color.Black;
            this.sgCiscoIOSDynamicNat.LicenseKey = "YOUR-SUPERGRID-LICENSE-KEY";
            this.sgCiscoIOSDynamicNat.Location = new System.Drawing.Point(1, 1);
            this.sgCiscoIOSDynamicNat.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.sgCiscoIOSDynamicNat.Name = "sgCiscoIOSDynamicNat";
            this.sgCiscoIOSDynamicNat.PrimaryGrid.Caption.RowHeight = 30;
            this.sgCiscoIOSDynamicNat.PrimaryGrid.Caption.Text = "";
            this.sgCiscoIOSDynamicNat.PrimaryGrid.Caption.Visible = false;
            // Fill auto-size mode stretches the columns across the grid width, so no column sets
            // its own width.
            this.sgCiscoIOSDynamicNat.PrimaryGrid.ColumnAutoSizeMode = DevComponents.DotNetBar.SuperGrid.ColumnAutoSizeMode.Fill;
            this.sgCiscoIOSDynamicNat.PrimaryGrid.ColumnHeaderClickBehavior = DevComponents.DotNetBar.SuperGrid.ColumnHeaderClickBehavior.SingleClick;

            // The first column is hidden and uneditable. It holds each rule's nIndex, the first
            // GridRow value, without showing it. It must stay first because rows are filled by
            // position.
            DevComponents.DotNetBar.SuperGrid.GridColumn nIndex = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            nIndex.AllowEdit = false;
            nIndex.Name = "nIndex";
            nIndex.Visible = false;
            this.sgCiscoIOSDynamicNat.PrimaryGrid.Columns.Add(nIndex);

            // The header reads "From Interface", but UpdateViewIOSDynamicNat fills this column
            // with the rule's Zone.
            DevComponents.DotNetBar.SuperGrid.GridColumn strInterface = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            strInterface.AllowEdit = false;
            strInterface.HeaderText = "From Interface";
            strInterface.Name = "strInterface";
            strInterface.Visible = true;
            this.sgCiscoIOSDynamicNat.PrimaryGrid.Columns.Add(strInterface);

            DevComponents.DotNetBar.SuperGrid.GridColumn strType = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            strType.AllowEdit = false;
            strType.HeaderText = "Type";
            strType.Name = "strType";
            strType.Visible = true;
            this.sgCiscoIOSDynamicNat.PrimaryGrid.Columns.Add(strType);

            DevComponents.DotNetBar.SuperGrid.GridColumn strACLName = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            strACLName.AllowEdit = false;
            strACLName.HeaderText = "ACL Name";
            strACLName.Name = "strACLName";
            strACLName.Visible = true;
            this.sgCiscoIOSDynamicNat.PrimaryGrid.Columns.Add(strACLName);

            // This column shows MappedIF or MappedIPPool, whichever UpdateViewIOSDynamicNat picks
            // from MappedType, or stays empty for other types.
            DevComponents.DotNetBar.SuperGrid.GridColumn strTranslate = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            strTranslate.AllowEdit = false;
            strTranslate.HeaderText = "Translate";
            strTranslate.Name = "strTranslate";
            strTranslate.Visible = true;
            this.sgCiscoIOSDynamicNat.PrimaryGrid.Columns.Add(strTranslate);

            DevComponents.DotNetBar.SuperGrid.GridColumn strComment = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            strComment.AllowEdit = false;
            strComment.HeaderText = "Comment";
            strComment.Name = "strComment";
            strComment.Visible = true;
            this.sgCiscoIOSDynamicNat.PrimaryGrid.Columns.Add(strComment);

            this.sgCiscoIOSDynamicNat.PrimaryGrid.DefaultRowHeight = 0;
            this.sgCiscoIOSDynamicNat.PrimaryGrid.DefaultVisualStyles.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleLeft;
            // With no initial selection, single selection, and AllowEdit false on every column,
            // the grid acts as a read-only list of rules.
            this.sgCiscoIOSDynamicNat.PrimaryGrid.InitialSelection = DevComponents.DotNetBar.SuperGrid.RelativeSelection.None;
            this.sgCiscoIOSDynamicNat.PrimaryGrid.MouseEditMode = DevComponents.DotNetBar.SuperGrid.MouseEditMode.OnMouseDown;
            this.sgCiscoIOSDynamicNat.PrimaryGrid.MultiSelect = false;
            this.sgCiscoIOSDynamicNat.PrimaryGrid.ShowRowGridIndex = true;
            // Alternate rows use background1 (237) and ordinary rows background2 (249), giving
            // striped rows.
            this.sgCiscoIOSDynamicNat.PrimaryGrid.UseAlternateRowStyle = true;
            // 1018 by 199 is the tab panel's 1020 by 201 less its 1-pixel padding on each side,
            // matching Location (1, 1). Dock Fill keeps the grid in that inner area when the panel
            // resizes.
            this.sgCiscoIOSDynamicNat.Size = new System.Drawing.Size(1018, 199);
            this.sgCiscoIOSDynamicNat.TabIndex = 11;
            // The same three handler methods are attached to both IOS grids, so any change to them
            // applies to both.
            this.sgCiscoIOSDynamicNat.CellMouseEnter += new System.EventHandler<DevComponents.DotNetBar.SuperGrid.GridCellEventArgs>(this.sgPolicy_CellMouseEnter);
            this.sgCiscoIOSDynamicNat.CellMouseLeave += new System.EventHandler<DevComponents.DotNetBar.SuperGrid.GridCellEventArgs>(this.sgPolicy_CellMouseLeave);
            this.sgCiscoIOSDynamicNat.RowHeaderClick += new System.EventHandler<DevComponents.DotNetBar.SuperGrid.GridRowHeaderClickEventArgs>(this.sgNATRule_RowHeaderClick);

            ///////init sgCiscoIOSStaticNat

            this.sgCiscoIOSStaticNat.BackColor = System.Drawing.Color.White;
            // The static grid gets the same settings and the same style objects as the dynamic
            // grid; only its column set differs.
            this.sgCiscoIOSStaticNat.DefaultVisualStyles.AlternateRowCellStyles.Default.Background = background1;
            this.sgCiscoIOSStaticNat.DefaultVisualStyles.CellStyles.Default.Background = background2;
            this.sgCiscoIOSStaticNat.DefaultVisualStyles.ColumnHeaderStyles.Default.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sgCiscoIOSStaticNat.DefaultVisualStyles.GridPanelStyle.Background = columnHeaderBackground;
            this.sgCiscoIOSStaticNat.DefaultVisualStyles.GridPanelStyle.BorderColor = borderColor;
            this.sgCiscoIOSStaticNat.DefaultVisualStyles.GridPanelStyle.BorderPattern = borderPattern;
            this.sgCiscoIOSStaticNat.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sgCiscoIOSStaticNat.FilterExprColors.SysFunction = System.Drawing.Color.DarkRed;
            this.sgCiscoIOSStaticNat.ForeColor = System.Drawing.Color.Black;
            this.sgCiscoIOSStaticNat.LicenseKey = "YOUR-SUPERGRID-LICENSE-KEY";
            this.sgCiscoIOSStaticNat.Location = new System.Drawing.Point(1, 1);
            this.sgCiscoIOSStaticNat.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.sgCiscoIOSStaticNat.Name = "sgCiscoIOSStaticNat";
            this.sgCiscoIOSStaticNat.PrimaryGrid.Caption.RowHeight = 30;
            this.sgCiscoIOSStaticNat.PrimaryGrid.Caption.Text = "";
            this.sgCiscoIOSStaticNat.PrimaryGrid.Caption.Visible = false;
            this.sgCiscoIOSStaticNat.PrimaryGrid.ColumnAutoSizeMode = DevComponents.DotNetBar.SuperGrid.ColumnAutoSizeMode.Fill;
            this.sgCiscoIOSStaticNat.PrimaryGrid.ColumnHeaderClickBehavior = DevComponents.DotNetBar.SuperGrid.ColumnHeaderClickBehavior.SingleClick;

            DevComponents.DotNetBar.SuperGrid.GridColumn nIndex2 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            nIndex2.AllowEdit = false;
            // The column names repeat those of the dynamic grid (nIndex, strInterface, strType,
            // strTranslate, strComment), so a lookup by name finds the matching column in either
            // grid.
            nIndex2.Name = "nIndex";
            nIndex2.Visible = false;
            this.sgCiscoIOSStaticNat.PrimaryGrid.Columns.Add(nIndex2);

            DevComponents.DotNetBar.SuperGrid.GridColumn strInterface2 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            strInterface2.AllowEdit = false;
            // As in the dynamic grid, this header says "From Interface" while
            // UpdateViewIOSStaticNat fills it with Zone.
            strInterface2.HeaderText = "From Interface";
            strInterface2.Name = "strInterface";
            strInterface2.Visible = true;
            this.sgCiscoIOSStaticNat.PrimaryGrid.Columns.Add(strInterface2);

            DevComponents.DotNetBar.SuperGrid.GridColumn strType2 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            strType2.AllowEdit = false;
            strType2.HeaderText = "Type";
            strType2.Name = "strType";
            strType2.Visible = true;
            this.sgCiscoIOSStaticNat.PrimaryGrid.Columns.Add(strType2);


            DevComponents.DotNetBar.SuperGrid.GridColumn strOriginal2 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            strOriginal2.AllowEdit = false;
            // Original and Translate show either a bare address or an "address:port" string,
            // depending on whether the rule has a protocol.
            strOriginal2.HeaderText = "Original";
            strOriginal2.Name = "strOriginal";
            strOriginal2.Visible = true;
            this.sgCiscoIOSStaticNat.PrimaryGrid.Columns.Add(strOriginal2);

            DevComponents.DotNetBar.SuperGrid.GridColumn strTranslate2 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            strTranslate2.AllowEdit = false;
            strTranslate2.HeaderText = "Translate";
            strTranslate2.Name = "strTranslate";
            strTranslate2.Visible = true;
            this.sgCiscoIOSStaticNat.PrimaryGrid.Columns.Add(strTranslate2);

            DevComponents.DotNetBar.SuperGrid.GridColumn strProtocol = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            strProtocol.AllowEdit = false;
            // Protocol and Netmask show "-" when the model value is null or empty.
            strProtocol.HeaderText = "Protocol";
            strProtocol.Name = "strProtocol";
            strProtocol.Visible = true;
            this.sgCiscoIOSStaticNat.PrimaryGrid.Columns.Add(strProtocol);

            DevComponents.DotNetBar.SuperGrid.GridColumn strNetmask = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            strNetmask.AllowEdit = false;
            strNetmask.HeaderText = "Netmask";
            strNetmask.Name = "strNetmask";
            strNetmask.Visible = true;
            this.sgCiscoIOSStaticNat.PrimaryGrid.Columns.Add(strNetmask);

             DevComponents.DotNetBar.SuperGrid.GridColumn strComment2 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            strComment2.AllowEdit = false;
            strComment2.HeaderText = "Comment";
            strComment2.Name = "strComment";
            strComment2.Visible = true;
            this.sgCiscoIOSStaticNat.PrimaryGrid.Columns.Add(strComment2);

            // The row-level settings below match the dynamic grid's, so both tabs look and behave
            // alike.
            this.sgCiscoIOSStaticNat.PrimaryGrid.DefaultRowHeight = 0;
            this.sgCiscoIOSStaticNat.PrimaryGrid.DefaultVisualStyles.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleLeft;
            this.sgCiscoIOSStaticNat.PrimaryGrid.InitialSelection = DevComponents.DotNetBar.SuperGrid.RelativeSelection.None;
            this.sgCiscoIOSStaticNat.PrimaryGrid.MouseEditMode = DevComponents.DotNetBar.SuperGrid.MouseEditMode.OnMouseDown;
            this.sgCiscoIOSStaticNat.PrimaryGrid.MultiSelect = false;
            this.sgCiscoIOSStaticNat.PrimaryGrid.ShowRowGridIndex = true;
            this.sgCiscoIOSStaticNat.PrimaryGrid.UseAlternateRowStyle = true;
            this.sgCiscoIOSStaticNat.Size = new System.Drawing.Size(1018, 199);
            // Both grids have TabIndex 11, but each sits alone in its own tab panel.
            this.sgCiscoIOSStaticNat.TabIndex = 11;
            this.sgCiscoIOSStaticNat.CellMouseEnter += new System.EventHandler<DevComponents.DotNetBar.SuperGrid.GridCellEventArgs>(this.sgPolicy_CellMouseEnter);
            this.sgCiscoIOSStaticNat.CellMouseLeave += new System.EventHandler<DevComponents.DotNetBar.SuperGrid.GridCellEventArgs>(this.sgPolicy_CellMouseLeave);
            this.sgCiscoIOSStaticNat.RowHeaderClick += new System.EventHandler<DevComponents.DotNetBar.SuperGrid.GridRowHeaderClickEventArgs>(this.sgNATRule_RowHeaderClick);

            
            // 
            // tabIOSDynamicNatControlPanel
            // 
            this.tabIOSDynamicNatControlPanel.Controls.Add(sgCiscoIOSDynamicNat);
            // The panel starts at y 29 with height 201 and ends at 230, the tab control's height,
            // leaving the top 29 pixels for the tab strip.
            this.tabIOSDynamicNatControlPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabIOSDynamicNatControlPanel.Location = new System.Drawing.Point(0, 29);
            this.tabIOSDynamicNatControlPanel.Name = "tabIOSDynamicNatControlPanel";
            this.tabIOSDynamicNatControlPanel.Padding = new System.Windows.Forms.Padding(1);
            this.tabIOSDynamicNatControlPanel.Size = new System.Drawing.Size(1020, 201);
            this.tabIOSDynamicNatControlPanel.Style.BackColor1.Color = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
            this.tabIOSDynamicNatControlPanel.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.tabIOSDynamicNatControlPanel.Style.BorderColor.Color = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            // The border is drawn on the left, right and bottom only; the top side, next to the
            // tab strip, gets no line.
            this.tabIOSDynamicNatControlPanel.Style.BorderSide = ((DevComponents.DotNetBar.eBorderSide)(((DevComponents.DotNetBar.eBorderSide.Left | DevComponents.DotNetBar.eBorderSide.Right)
                        | DevComponents.DotNetBar.eBorderSide.Bottom)));
            this.tabIOSDynamicNatControlPanel.Style.GradientAngle = 90;
            this.tabIOSDynamicNatControlPanel.TabIndex = 3;
            // The panel and tab item point at each other, through TabItem here and AttachedControl
            // below, which ties the tab to the page it shows.
            this.tabIOSDynamicNatControlPanel.TabItem = this.tabIOSDynamicNat;

            this.tabIOSStaticNatControlPanel.Controls.Add(sgCiscoIOSStaticNat);
            this.tabIOSStaticNatControlPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabIOSStaticNatControlPanel.Location = new System.Drawing.Point(0, 29);
            this.tabIOSStaticNatControlPanel.Name = "tabIOSStaticNatControlPanel";
            this.tabIOSStaticNatControlPanel.Padding = new System.Windows.Forms.Padding(1);
            this.tabIOSStaticNatControlPanel.Size = new System.Drawing.Size(1020, 201);
            // The static panel copies the dynamic panel's background, border, padding and size.
            this.tabIOSStaticNatControlPanel.Style.BackColor1.Color = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
            this.tabIOSStaticNatControlPanel.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.tabIOSStaticNatControlPanel.Style.BorderColor.Color = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.tabIOSStaticNatControlPanel.Style.BorderSide = ((DevComponents.DotNetBar.eBorderSide)(((DevComponents.DotNetBar.eBorderSide.Left | DevComponents.DotNetBar.eBorderSide.Right)
                        | DevComponents.DotNetBar.eBorderSide.Bottom)));
            this.tabIOSStaticNatControlPanel.Style.GradientAngle = 90;
            this.tabIOSStaticNatControlPanel.TabIndex = 3;
            this.tabIOSStaticNatControlPanel.TabItem = this.tabIOSStaticNat;

            //
            // tabIOSDynamicNat
            // 
            this.tabIOSDynamicNat.AttachedControl = this.tabIOSDynamicNatControlPanel;
            this.tabIOSDynamicNat.Name = "tabIOSDynamicNat";
            // This text is the tab label the user sees for the dynamic grid.
            this.tabIOSDynamicNat.Text = "Dynamic NAT";

            //
            // tabIOSStaticNat
            // 
            this.tabIOSStaticNat.AttachedControl = this.tabIOSStaticNatControlPanel;
            this.tabIOSStaticNat.Name = "tabIOSStaticNat";
            this.tabIOSStaticNat.Text = "Static NAT";

            ///
            // tabControl2
            //        
            this.tabControl2.Tabs.Clear();
            // The tab control's 241 gray background matches the tab panels and the grid panel
            // background.
            this.tabControl2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
            this.tabControl2.CanReorderTabs = true;
            // Spanning both layout columns lets the tab control cover the fixed 140-pixel column
            // plus the percentage column, which is the full width.
            this.tableLayoutPanel3.SetColumnSpan(this.tabControl2, 2);
            this.tabControl2.Controls.Add(this.tabIOSDynamicNatControlPanel);
            this.tabControl2.Controls.Add(this.tabIOSStaticNatControlPanel);
            this.tabControl2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl2.ForeColor = Color.Black;
            this.tabControl2.Location = new System.Drawing.Point(0, 0);
            this.tabControl2.Margin = new System.Windows.Forms.Padding(0);
            // The control's Name is "IOSNatControl", not the field name tabControl2, so a search
            // by Name must use this string.
            this.tabControl2.Name = "IOSNatControl";
            this.tabControl2.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.tabControl2.SelectedTabFont = new System.Drawing.Font("Segoe UI Symbol", 9F, System.Drawing.FontStyle.Bold);
            this.tabControl2.SelectedTabIndex = 3;
            this.tabControl2.Size = new System.Drawing.Size(1020, 230);
            this.tabControl2.Style = DevComponents.DotNetBar.eTabStripStyle.SimulatedTheme;
            this.tabControl2.TabIndex = 0;
            this.tabControl2.TabLayoutType = DevComponents.DotNetBar.eTabLayoutType.FixedWithNavigationBox;
            // tabControl2
            this.tabControl2.Tabs.Add(this.tabIOSDynamicNat);
            this.tabControl2.Tabs.Add(this.tabIOSStaticNat);
            this.tabControl2.Text = "IOSNatControl";

            //
            // tableLayoutPanel3
            // 
            this.tableLayoutPanel3.ColumnCount = 2;
            // The first column is fixed at 140 pixels and the second takes the rest. At the width
            // of 1020 set below, that is 140 and 880, and the tab control covers both.
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 140F));
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel3.Controls.Add(this.tabControl2, 0, 0);
            this.tableLayoutPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel3.Location = new System.Drawing.Point(0, 0);
            // The layout's Name is "tableIOSNatLayoutPanel", which differs from the field name
            // tableLayoutPanel3.
            this.tableLayoutPanel3.Name = "tableIOSNatLayoutPanel";
            this.tableLayoutPanel3.RowCount = 1;
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 230F));
            this.tableLayoutPanel3.Size = new System.Drawing.Size(1020, 230);
            this.tableLayoutPanel3.TabIndex = 2;
            this.tableLayoutPanel3.SetColumnSpan(this.tabControl2, 2);
        }

        /// <summary>
        /// Replaces the ASA dynamic NAT grid's contents with one row per rule. The six values are
        /// nIndex, RealIF, MappedIF, RealAddr, MappedAddr and the joined comment, placed by
        /// position into sgCiscoASADynamicNat's columns. A null or empty list leaves the grid
        /// empty.
        /// </summary>
        public void UpdateViewASADynamicNat(List<CiscoASADynamicNat> nList)
        {
            GridPanel panel = sgCiscoASADynamicNat.PrimaryGrid;
            panel.Rows.Clear();

            if (nList != null && nList.Count() > 0)
            {
                foreach (CiscoASADynamicNat nat in nList)
                {
                    // The first two entries of Comment are joined with one space, for example "a"
                    // and "b" become "a b". Comment must hold at least two entries, or the index
                    // throws and no rows after this one are added.
                    String Comment = nat.Comment[0] + " " + nat.Comment[1];
                    GridRow row = new GridRow(nat.nIndex, nat.RealIF, nat.MappedIF, nat.RealAddr, nat.MappedAddr, Comment);
                    panel.Rows.Add(row);
                }
            }
        }
    }
}
