/*
 * Shows the details of named firewall address or service objects in a fixed-size window, with one
 * read-only grid per object kind. SetContent records the kind and the semicolon-separated names,
 * shows only the grids for that kind and fills them with objects from the current tuning job,
 * picking each object's grid by its runtime type. When the form is shown, RefineDisplay fits each
 * filled grid to its rows and hides the empty ones. SetContent must therefore run before the form
 * is shown.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using DevComponents.DotNetBar.Metro;
using DalneTec.Model.Tuning;

namespace DalneTec.Forms
{
    public class ObjectDetailForm : MetroForm
    {
        /// <summary>
        /// Fixed pixel allowance for the column header row, added to the caption height whenever
        /// RefineDisplay sizes a grid.
        /// </summary>
        private const int COL_HEADER_HEIGHT = 35;
        /// <summary>
        /// Kind codes for SetContent; with any other value all six grids are hidden, the title
        /// reads "Service" and no rows are loaded.
        /// </summary>
        public const int OBJECT_TYPE_ADDRESS = 0;
        public const int OBJECT_TYPE_SERVICE = 1;
        /// <summary>
        /// Set by SetContent and read later by both InitializeTables and RefineDisplay.
        /// </summary>
        private int objType;
        /// <summary>
        /// SetContent appends to this list and nothing clears it, so a second call keeps the
        /// earlier names as well.
        /// </summary>
        private List<string> lstNames = new List<string>();

        public ObjectDetailForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Empty entries are dropped from the split, so "a;;b;" yields the names a and b. A null or
        /// empty string leaves the list empty; the grids then stay empty and are hidden when the
        /// form is shown.
        /// </summary>
        public void SetContent(int objType, String objectNames)
        {
            this.objType = objType;
            if(!String.IsNullOrEmpty(objectNames))
            {
                string[] names = objectNames.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                lstNames.AddRange(names);
            }

            // This only picks the grids for the kind; RefineDisplay later hides those that stay
            // empty.
            sgdAddrGrp.Visible = objType == OBJECT_TYPE_ADDRESS;
            sgdAddrIprange.Visible = objType == OBJECT_TYPE_ADDRESS;
            sgdAddrSubnet.Visible = objType == OBJECT_TYPE_ADDRESS;
            sgdVIP.Visible = objType == OBJECT_TYPE_ADDRESS;
            sgdServiceBook.Visible = objType == OBJECT_TYPE_SERVICE;
            sgdServiceGroup.Visible = objType == OBJECT_TYPE_SERVICE;
            TitleText = objType == OBJECT_TYPE_ADDRESS ? "Address" : "Service";

            // Must come after objType is set, because the table loading switches on it.
            InitializeTables();
        }

        private void InitializeTables()
        {
            ITuningJob curJob = ConverterManager.Instance.CurrentTuningJob;

            List<BaseFWObject> lstAddresses;
            List<BaseFWObject> lstServices;
            switch (objType)
            {
                case OBJECT_TYPE_ADDRESS:
                    // Objects are fetched by their base type and then sorted into grids by
                    // concrete type; an object that matches none of the four checks is left out.
                    lstAddresses = curJob.GetObjectsByName(lstNames, typeof(BaseAddressObject));
                    foreach (BaseFWObject obj in lstAddresses)
                    {
                        if (obj is Address)
                        {
                            sgdAddrSubnet.PrimaryGrid.Rows.Add(new DevComponents.DotNetBar.SuperGrid.GridRow(
                                (obj as Address).Name, String.Format("{0}/{1}", (obj as Address).IP, (obj as Address).Netmask), (obj as Address).Comment));
                        }
                        else if (obj is AddressRange)
                        {
                            // The range cell joins the start and end addresses with a double dash.
                            sgdAddrIprange.PrimaryGrid.Rows.Add(new DevComponents.DotNetBar.SuperGrid.GridRow(
                                (obj as AddressRange).Name, String.Format("{0}--{1}", (obj as AddressRange).IPStart, (obj as AddressRange).IPEnd), (obj as AddressRange).Comment));
                        }
                        else if (obj is AddressGroup)
                        {
                            // Group members become a multi-line cell, which is why this grid is
                            // later sized row by row.
                            sgdAddrGrp.PrimaryGrid.Rows.Add(new DevComponents.DotNetBar.SuperGrid.GridRow(
                                (obj as AddressGroup).Name, FormatListMembers((obj as AddressGroup).MemberList), (obj as AddressGroup).Comment));
                        }
                        else if (obj is VIP)
                        {
                            sgdVIP.PrimaryGrid.Rows.Add(new DevComponents.DotNetBar.SuperGrid.GridRow(
                                (obj as VIP).Name, (obj as VIP).GetToolTipString(), (obj as VIP).Comment));
                        }
                    }
                    break;
                case OBJECT_TYPE_SERVICE:
                    // ICMP, TCP/UDP and other services all share sgdServiceBook; only groups get
                    // their own grid.
                    lstServices = curJob.GetObjectsByName(lstNames, typeof(BaseServiceObject));
                    foreach (BaseFWObject obj in lstServices)
                    {
                        if(obj is ServiceGroup)
                        {
                            sgdServiceGroup.PrimaryGrid.Rows.Add(new DevComponents.DotNetBar.SuperGrid.GridRow(
                                (obj as ServiceGroup).Name, FormatListMembers((obj as ServiceGroup).MemberList), (obj as ServiceGroup).Comment));
                        }
                        else if(obj is ServiceICMP)
                        {
                            sgdServiceBook.PrimaryGrid.Rows.Add(new DevComponents.DotNetBar.SuperGrid.GridRow(
                                (obj as ServiceICMP).Name, (obj as ServiceICMP).GetToolTipString(), (obj as ServiceICMP).Comment));
                        }
                        else if (obj is ServiceTCPUDP)
                        {
                            sgdServiceBook.PrimaryGrid.Rows.Add(new DevComponents.DotNetBar.SuperGrid.GridRow(
                                (obj as ServiceTCPUDP).Name, (obj as ServiceTCPUDP).GetToolTipString(), (obj as ServiceTCPUDP).Comment));
                        }
                        else if (obj is ServiceOther)
                        {
                            sgdServiceBook.PrimaryGrid.Rows.Add(new DevComponents.DotNetBar.SuperGrid.GridRow(
                                (obj as ServiceOther).Name, (obj as ServiceOther).GetToolTipString(), (obj as ServiceOther).Comment));
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Runs after SetContent has filled the grids. base.OnShown is not called here, so handlers
        /// attached to the Shown event are not raised.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            RefineDisplay();
        }

        /// <summary>
        /// Grids whose rows can span several lines (groups and VIP, set with DefaultRowHeight 0)
        /// add up each row's actual Bounds.Height. The others multiply DefaultRowHeight by the row
        /// count. Both add COL_HEADER_HEIGHT and the caption's row height, which the designer sets
        /// to 30.
        /// </summary>
        private void RefineDisplay()
        {
            if (objType == OBJECT_TYPE_ADDRESS)
            {
                if (sgdAddrGrp.PrimaryGrid.Rows.Count > 0)
                {
                    // Starts at 35 + 30 = 65 pixels, then grows by the height of each row.
                    sgdAddrGrp.Height = COL_HEADER_HEIGHT + sgdAddrGrp.PrimaryGrid.Caption.RowHeight;
                    for (int i = 0; i < sgdAddrGrp.PrimaryGrid.Rows.Count; i++)
                    {
                        sgdAddrGrp.Height += sgdAddrGrp.PrimaryGrid.Rows[i].Bounds.Height;
                    }
                }
                else
                {
                    // The grids dock to the top, so hiding an empty one lets the grids below it
                    // move up.
                    sgdAddrGrp.Visible = false;
                }
                if (sgdVIP.PrimaryGrid.Rows.Count > 0)
                {
                    sgdVIP.Height = COL_HEADER_HEIGHT + sgdVIP.PrimaryGrid.Caption.RowHeight;
                    for (int i = 0; i < sgdVIP.PrimaryGrid.Rows.Count; i++)
                    {
                        sgdVIP.Height += sgdVIP.PrimaryGrid.Rows[i].Bounds.Height;
                    }
                }
                else
                {
                    sgdVIP.Visible = false;
                }
                if (sgdAddrIprange.PrimaryGrid.Rows.Count > 0)
                {
                    // If DefaultRowHeight were 25, three ranges would give 25 * 3 + 35 + 30 = 140
                    // pixels.
                    sgdAddrIprange.Height = sgdAddrIprange.PrimaryGrid.DefaultRowHeight * sgdAddrIprange.PrimaryGrid.Rows.Count + COL_HEADER_HEIGHT + sgdAddrIprange.PrimaryGrid.Caption.RowHeight;
                }
                else
                {
                    sgdAddrIprange.Visible = false;
                }
                if (sgdAddrSubnet.PrimaryGrid.Rows.Count > 0)
                {
                    sgdAddrSubnet.Height = sgdAddrSubnet.PrimaryGrid.DefaultRowHeight * sgdAddrSubnet.PrimaryGrid.Rows.Count + COL_HEADER_HEIGHT + sgdAddrSubnet.PrimaryGrid.Caption.RowHeight;
                }
                else
                {
                    sgdAddrSubnet.Visible = false;
                }
            }
            else if(objType == OBJECT_TYPE_SERVICE)
            {
                if (sgdServiceBook.PrimaryGrid.Rows.Count > 0)
                {
                    sgdServiceBook.Height = sgdServiceBook.PrimaryGrid.DefaultRowHeight * sgdServiceBook.PrimaryGrid.Rows.Count + COL_HEADER_HEIGHT + sgdServiceBook.PrimaryGrid.Caption.RowHeight;
                }
                else
                {
                    sgdServiceBook.Visible = false;
                }
                if (sgdServiceGroup.PrimaryGrid.Rows.Count > 0)
                {
                    sgdServiceGroup.Height = COL_HEADER_HEIGHT + sgdServiceGroup.PrimaryGrid.Caption.RowHeight;
                    for (int i = 0; i < sgdServiceGroup.PrimaryGrid.Rows.Count; i++)
                    {
                        sgdServiceGroup.Height += sgdServiceGroup.PrimaryGrid.Rows[i].Bounds.Height;
                    }
                }
                else
                {
                    sgdServiceGroup.Visible = false;
                }
            }
        }

        /// <summary>
        /// Lists at most the first ten members, one per line. Null or an empty list gives "". With
        /// more than ten, "..." follows the tenth line's newline and so sits on its own line;
        /// otherwise the trailing newline is cut. For example ["a","b"] gives "a\nb".
        /// </summary>
        private String FormatListMembers(List<string> content)
        {
            if (content == null || content.Count == 0)
            {
                return "";
            }
            StringBuilder sbMembers = new StringBuilder();
            for (int i = 0; i < 10 && i < content.Count; i++)
            {
                sbMembers.Append(content[i]);
                sbMembers.Append("\n");
            }
            if (content.Count > 10)
            {
                sbMembers.Append("...");
            }
            else
            {
                // At least one newline was appended, so Length is at least 1 here.
                sbMembers.Remove(sbMembers.Length - 1, 1);
            }
            return sbMembers.ToString();
        }

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds six read-only grids docked to the top inside a scrolling panel that fills the
        /// form. Their Locations stack sgdAddrSubnet first and sgdVIP last. Each grid has three
        /// columns, matching the three values that InitializeTables passes to every GridRow. The
        /// address group and VIP grids also get a minimum row height of 25.
        /// </summary>
        private void InitializeComponent()
        {
            DevComponents.DotNetBar.SuperGrid.Style.Background background1 = new DevComponents.DotNetBar.SuperGrid.Style.Background();
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn1 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn2 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn3 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.Style.Background background2 = new DevComponents.DotNetBar.SuperGrid.Style.Background();
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn4 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn5 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn6 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.Style.Background background3 = new DevComponents.DotNetBar.SuperGrid.Style.Background();
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn7 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn8 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn9 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.Style.Background background4 = new DevComponents.DotNetBar.SuperGrid.Style.Background();
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn10 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn11 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn12 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.Style.Background background5 = new DevComponents.DotNetBar.SuperGrid.Style.Background();
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn13 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn14 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn15 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.Style.Background background6 = new DevComponents.DotNetBar.SuperGrid.Style.Background();
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn16 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn17 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn18 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            this.sgdAddrSubnet = new DevComponents.DotNetBar.SuperGrid.SuperGridControl();
            this.sgdAddrIprange = new DevComponents.DotNetBar.SuperGrid.SuperGridControl();
            this.sgdAddrGrp = new DevComponents.DotNetBar.SuperGrid.SuperGridControl();
            this.sgdServiceBook = new DevComponents.DotNetBar.SuperGrid.SuperGridControl();
            this.sgdServiceGroup = new DevComponents.DotNetBar.SuperGrid.SuperGridControl();
            this.panelEx1 = new DevComponents.DotNetBar.PanelEx();
            this.sgdVIP = new DevComponents.DotNetBar.SuperGrid.SuperGridControl();
            this.panelEx1.SuspendLayout();
            this.SuspendLayout();
            // 
            // sgdAddrSubnet
            // 
            this.sgdAddrSubnet.BackColor = System.Drawing.Color.FromArgb(241, 241, 241);
            background1.Color1 = System.Drawing.Color.FromArgb(237, 237, 237);
            this.sgdAddrSubnet.DefaultVisualStyles.AlternateRowCellStyles.Default.Background = background1;
            this.sgdAddrSubnet.Dock = System.Windows.Forms.DockStyle.Top;
            this.sgdAddrSubnet.FilterExprColors.SysFunction = System.Drawing.Color.DarkRed;
            this.sgdAddrSubnet.ForeColor = System.Drawing.Color.Black;
            this.sgdAddrSubnet.LicenseKey = "YOUR-SUPERGRID-LICENSE-KEY";
            this.sgdAddrSubnet.Location = new System.Drawing.Point(0, 0);
            this.sgdAddrSubnet.Name = "sgdAddrSubnet";
            this.sgdAddrSubnet.PrimaryGrid.AllowEdit = false;
            this.sgdAddrSubnet.PrimaryGrid.Caption.RowHeight = 30;
            this.sgdAddrSubnet.PrimaryGrid.Caption.Text = "Address Book Subnet";
            this.sgdAddrSubnet.PrimaryGrid.ColumnAutoSizeMode = DevComponents.DotNetBar.SuperGrid.ColumnAutoSizeMode.Fill;
            gridColumn1.HeaderText = "Name";
            gridColumn1.Name = "colSubnetName";
            gridColumn2.HeaderText = "Subnet";
            gridColumn2.Name = "colSubnetContent";
            gridColumn3.HeaderText = "Comments";
            gridColumn3.Name = "colSubnetComments";
            this.sgdAddrSubnet.PrimaryGrid.Columns.Add(gridColumn1);
            this.sgdAddrSubnet.PrimaryGrid.Columns.Add(gridColumn2);
            this.sgdAddrSubnet.PrimaryGrid.Columns.Add(gridColumn3);
            this.sgdAddrSubnet.PrimaryGrid.DefaultVisualStyles.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleLeft;
            this.sgdAddrSubnet.PrimaryGrid.SelectionGranularity = DevComponents.DotNetBar.SuperGrid.SelectionGranularity.Row;
            this.sgdAddrSubnet.PrimaryGrid.ShowRowHeaders = false;
            this.sgdAddrSubnet.PrimaryGrid.UseAlternateRowStyle = true;
            this.sgdAddrSubnet.Size = new System.Drawing.Size(793, 139);
            this.sgdAddrSubnet.TabIndex = 7;
            this.sgdAddrSubnet.Text = "superGridControl1";
            // 
            // sgdAddrIprange
            // 
            this.sgdAddrIprange.BackColor = System.Drawing.Color.FromArgb(241, 241, 241);
            background2.Color1 = System.Drawing.Color.FromArgb(237, 237, 237);
            this.sgdAddrIprange.DefaultVisualStyles.AlternateRowCellStyles.Default.Background = background2;
            this.sgdAddrIprange.Dock = System.Windows.Forms.DockStyle.Top;
            this.sgdAddrIprange.FilterExprColors.SysFunction = System.Drawing.Color.DarkRed;
            this.sgdAddrIprange.ForeColor = System.Drawing.Color.Black;
            this.sgdAddrIprange.LicenseKey = "YOUR-SUPERGRID-LICENSE-KEY";
            this.sgdAddrIprange.Location = new System.Drawing.Point(0, 139);
            this.sgdAddrIprange.Name = "sgdAddrIprange";
            this.sgdAddrIprange.PrimaryGrid.AllowEdit = false;
            this.sgdAddrIprange.PrimaryGrid.Caption.RowHeight = 30;
            this.sgdAddrIprange.PrimaryGrid.Caption.Text = "Address Book IP Range";
            this.sgdAddrIprange.PrimaryGrid.ColumnAutoSizeMode = DevComponents.DotNetBar.SuperGrid.ColumnAutoSizeMode.Fill;
            gridColumn4.HeaderText = "Name";
            gridColumn4.Name = "colIPRangeName";
            gridColumn5.HeaderText = "IP Range";
            gridColumn5.Name = "colIPRangeContent";
            gridColumn6.HeaderText = "Status";
            gridColumn6.Name = "colIPRangeComments";
            this.sgdAddrIprange.PrimaryGrid.Columns.Add(gridColumn4);
            this.sgdAddrIprange.PrimaryGrid.Columns.Add(gridColumn5);
            this.sgdAddrIprange.PrimaryGrid.Columns.Add(gridColumn6);
            this.sgdAddrIprange.PrimaryGrid.DefaultVisualStyles.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleLeft;
            this.sgdAddrIprange.PrimaryGrid.SelectionGranularity = DevComponents.DotNetBar.SuperGrid.SelectionGranularity.Row;
            this.sgdAddrIprange.PrimaryGrid.ShowRowHeaders = false;
            this.sgdAddrIprange.PrimaryGrid.UseAlternateRowStyle = true;
            this.sgdAddrIprange.Size = new System.Drawing.Size(793, 139);
            this.sgdAddrIprange.TabIndex = 8;
            this.sgdAddrIprange.Text = "superGridControl1";
            // 
            // sgdAddrGrp
            // 
            this.sgdAddrGrp.BackColor = System.Drawing.Color.FromArgb(241, 241, 241);
            background3.Color1 = System.Drawing.Color.FromArgb(237, 237, 237);
            this.sgdAddrGrp.DefaultVisualStyles.AlternateRowCellStyles.Default.Background = background3;
            this.sgdAddrGrp.Dock = System.Windows.Forms.DockStyle.Top;
            this.sgdAddrGrp.FilterExprColors.SysFunction = System.Drawing.Color.DarkRed;
            this.sgdAddrGrp.ForeColor = System.Drawing.Color.Black;
            this.sgdAddrGrp.LicenseKey = "YOUR-SUPERGRID-LICENSE-KEY";
            this.sgdAddrGrp.Location = new System.Drawing.Point(0, 278);
            this.sgdAddrGrp.Name = "sgdAddrGrp";
            this.sgdAddrGrp.PrimaryGrid.AllowEdit = false;
            this.sgdAddrGrp.PrimaryGrid.Caption.RowHeight = 30;
            this.sgdAddrGrp.PrimaryGrid.Caption.Text = "Address Group";
            this.sgdAddrGrp.PrimaryGrid.ColumnAutoSizeMode = DevComponents.DotNetBar.SuperGrid.ColumnAutoSizeMode.Fill;
            gridColumn7.HeaderText = "Name";
            gridColumn7.Name = "colAddrGrpName";
            gridColumn8.HeaderText = "Member";
            gridColumn8.Name = "colAddrGrpContent";
            gridColumn8.NullString = "";
            gridColumn9.HeaderText = "Comments";
            gridColumn9.Name = "colAddrGrpComments";
            this.sgdAddrGrp.PrimaryGrid.Columns.Add(gridColumn7);
            this.sgdAddrGrp.PrimaryGrid.Columns.Add(gridColumn8);
            this.sgdAddrGrp.PrimaryGrid.Columns.Add(gridColumn9);
            this.sgdAddrGrp.PrimaryGrid.DefaultRowHeight = 0;
            this.sgdAddrGrp.PrimaryGrid.DefaultVisualStyles.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleLeft;
            this.sgdAddrGrp.PrimaryGrid.MinRowHeight = 25;
            this.sgdAddrGrp.PrimaryGrid.SelectionGranularity = DevComponents.DotNetBar.SuperGrid.SelectionGranularity.Row;
            this.sgdAddrGrp.PrimaryGrid.ShowRowHeaders = false;
            this.sgdAddrGrp.PrimaryGrid.UseAlternateRowStyle = true;
            this.sgdAddrGrp.Size = new System.Drawing.Size(793, 139);
            this.sgdAddrGrp.TabIndex = 9;
            this.sgdAddrGrp.Text = "superGridControl1";
            // 
            // sgdServiceBook
            // 
            this.sgdServiceBook.BackColor = System.Drawing.Color.FromArgb(241, 241, 241);
            background4.Color1 = System.Drawing.Color.FromArgb(237, 237, 237);
            this.sgdServiceBook.DefaultVisualStyles.AlternateRowCellStyles.Default.Background = background4;
            this.sgdServiceBook.Dock = System.Windows.Forms.DockStyle.Top;
            this.sgdServiceBook.FilterExprColors.SysFunction = System.Drawing.Color.DarkRed;
            this.sgdServiceBook.ForeColor = System.Drawing.Color.Black;
            this.sgdServiceBook.LicenseKey = "YOUR-SUPERGRID-LICENSE-KEY";
            this.sgdServiceBook.Location = new System.Drawing.Point(0, 417);
            this.sgdServiceBook.Name = "sgdServiceBook";
            this.sgdServiceBook.PrimaryGrid.AllowEdit = false;
            this.sgdServiceBook.PrimaryGrid.Caption.RowHeight = 30;
            this.sgdServiceBook.PrimaryGrid.Caption.Text = "Service Book";
            this.sgdServiceBook.PrimaryGrid.ColumnAutoSizeMode = DevComponents.DotNetBar.SuperGrid.ColumnAutoSizeMode.Fill;
            gridColumn10.HeaderText = "Name";
            gridColumn10.Name = "colAddrGrpName";
            gridColumn11.HeaderText = "Member";
            gridColumn11.Name = "colAddrGrpContent";
            gridColumn12.HeaderText = "Comments";
            gridColumn12.Name = "colAddrGrpComments";
            this.sgdServiceBook.PrimaryGrid.Columns.Add(gridColumn10);
            this.sgdServiceBook.PrimaryGrid.Columns.Add(gridColumn11);
            this.sgdServiceBook.PrimaryGrid.Columns.Add(gridColumn12);
            this.sgdServiceBook.PrimaryGrid.DefaultVisualStyles.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleLeft;
            this.sgdServiceBook.PrimaryGrid.SelectionGranularity = DevComponents.DotNetBar.SuperGrid.SelectionGranularity.Row;
            this.sgdServiceBook.PrimaryGrid.ShowRowHeaders = false;
            this.sgdServiceBook.PrimaryGrid.UseAlternateRowStyle = true;
            this.sgdServiceBook.Size = new System.Drawing.Size(793, 139);
            this.sgdServiceBook.TabIndex = 10;
            this.sgdServiceBook.Text = "superGridControl1";
            // 
            // sgdServiceGroup
            // 
            this.sgdServiceGroup.BackColor = System.Drawing.Color.FromArgb(241, 241, 241);
            background5.Color1 = System.Drawing.Color.FromArgb(237, 237, 237);
            this.sgdServiceGroup.DefaultVisualStyles.AlternateRowCellStyles.Default.Background = background5;
            this.sgdServiceGroup.Dock = System.Windows.Forms.DockStyle.Top;
            this.sgdServiceGroup.FilterExprColors.SysFunction = System.Drawing.Color.DarkRed;
            this.sgdServiceGroup.ForeColor = System.Drawing.Color.Black;
            this.sgdServiceGroup.LicenseKey = "YOUR-SUPERGRID-LICENSE-KEY";
            this.sgdServiceGroup.Location = new System.Drawing.Point(0, 556);
            this.sgdServiceGroup.Name = "sgdServiceGroup";
            this.sgdServiceGroup.PrimaryGrid.AllowEdit = false;
            this.sgdServiceGroup.PrimaryGrid.Caption.RowHeight = 30;
            this.sgdServiceGroup.PrimaryGrid.Caption.Text = "Service Group";
            this.sgdServiceGroup.PrimaryGrid.ColumnAutoSizeMode = DevComponents.DotNetBar.SuperGrid.ColumnAutoSizeMode.Fill;
            gridColumn13.HeaderText = "Name";
            gridColumn13.Name = "colAddrGrpName";
            gridColumn14.HeaderText = "Member";
            gridColumn14.Name = "colAddrGrpContent";
            gridColumn15.HeaderText = "Comments";
            gridColumn15.Name = "colAddrGrpComments";
            this.sgdServiceGroup.PrimaryGrid.Columns.Add(gridColumn13);
            this.sgdServiceGroup.PrimaryGrid.Columns.Add(gridColumn14);
            this.sgdServiceGroup.PrimaryGrid.Columns.Add(gridColumn15);
            this.sgdServiceGroup.PrimaryGrid.DefaultRowHeight = 0;
            this.sgdServiceGroup.PrimaryGrid.DefaultVisualStyles.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleLeft;
            this.sgdServiceGroup.PrimaryGrid.SelectionGranularity = DevComponents.DotNetBar.SuperGrid.SelectionGranularity.Row;
            this.sgdServiceGroup.PrimaryGrid.ShowRowHeaders = false;
            this.sgdServiceGroup.PrimaryGrid.UseAlternateRowStyle = true;
            this.sgdServiceGroup.Size = new System.Drawing.Size(793, 139);
            this.sgdServiceGroup.TabIndex = 11;
            this.sgdServiceGroup.Text = "superGridControl1";
            // 
            // panelEx1
            // 
            this.panelEx1.AutoScroll = true;
            this.panelEx1.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelEx1.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.panelEx1.Controls.Add(this.sgdVIP);
            this.panelEx1.Controls.Add(this.sgdServiceGroup);
            this.panelEx1.Controls.Add(this.sgdServiceBook);
            this.panelEx1.Controls.Add(this.sgdAddrGrp);
            this.panelEx1.Controls.Add(this.sgdAddrIprange);
            this.panelEx1.Controls.Add(this.sgdAddrSubnet);
            this.panelEx1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelEx1.Location = new System.Drawing.Point(0, 0);
            this.panelEx1.Name = "panelEx1";
            this.panelEx1.Size = new System.Drawing.Size(810, 513);
            this.panelEx1.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelEx1.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelEx1.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.panelEx1.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelEx1.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelEx1.Style.GradientAngle = 90;
            this.panelEx1.TabIndex = 7;
            this.panelEx1.Text = "panelEx1";
            // 
            // sgdVIP
            // 
            this.sgdVIP.BackColor = System.Drawing.Color.FromArgb(241, 241, 241);
            background6.Color1 = System.Drawing.Color.FromArgb(237, 237, 237);
            this.sgdVIP.DefaultVisualStyles.AlternateRowCellStyles.Default.Background = background6;
            this.sgdVIP.Dock = System.Windows.Forms.DockStyle.Top;
            this.sgdVIP.FilterExprColors.SysFunction = System.Drawing.Color.DarkRed;
            this.sgdVIP.ForeColor = System.Drawing.Color.Black;
            this.sgdVIP.LicenseKey = "YOUR-SUPERGRID-LICENSE-KEY";
            this.sgdVIP.Location = new System.Drawing.Point(0, 695);
            this.sgdVIP.Name = "sgdVIP";
            this.sgdVIP.PrimaryGrid.AllowEdit = false;
            this.sgdVIP.PrimaryGrid.Caption.RowHeight = 30;
            this.sgdVIP.PrimaryGrid.Caption.Text = "VIP";
            this.sgdVIP.PrimaryGrid.ColumnAutoSizeMode = DevComponents.DotNetBar.SuperGrid.ColumnAutoSizeMode.Fill;
            gridColumn16.HeaderText = "Name";
            gridColumn16.Name = "colAddrGrpName";
            gridColumn17.HeaderText = "Content";
            gridColumn17.Name = "colAddrGrpContent";
            gridColumn17.NullString = "";
            gridColumn18.HeaderText = "Comments";
            gridColumn18.Name = "colAddrGrpComments";
            this.sgdVIP.PrimaryGrid.Columns.Add(gridColumn16);
            this.sgdVIP.PrimaryGrid.Columns.Add(gridColumn17);
            this.sgdVIP.PrimaryGrid.Columns.Add(gridColumn18);
            this.sgdVIP.PrimaryGrid.DefaultRowHeight = 0;
            this.sgdVIP.PrimaryGrid.DefaultVisualStyles.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleLeft;
            this.sgdVIP.PrimaryGrid.MinRowHeight = 25;
            this.sgdVIP.PrimaryGrid.SelectionGranularity = DevComponents.DotNetBar.SuperGrid.SelectionGranularity.Row;
            this.sgdVIP.PrimaryGrid.ShowRowHeaders = false;
            this.sgdVIP.PrimaryGrid.UseAlternateRowStyle = true;
            this.sgdVIP.Size = new System.Drawing.Size(793, 139);
            this.sgdVIP.TabIndex = 12;
            this.sgdVIP.Text = "superGridControl1";
            // 
            // ObjectDetailForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(810, 513);
            this.Controls.Add(this.panelEx1);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("Arial", 9F);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ObjectDetailForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Address";
            this.panelEx1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// These grids are filled by InitializeTables and resized or hidden by RefineDisplay.
        /// </summary>
        private DevComponents.DotNetBar.SuperGrid.SuperGridControl sgdAddrSubnet;
        private DevComponents.DotNetBar.SuperGrid.SuperGridControl sgdAddrIprange;
        private DevComponents.DotNetBar.SuperGrid.SuperGridControl sgdAddrGrp;
        private DevComponents.DotNetBar.SuperGrid.SuperGridControl sgdServiceBook;
        private DevComponents.DotNetBar.SuperGrid.SuperGridControl sgdServiceGroup;
        /// <summary>
        /// Scrollable container, so grid heights that add up past the 513-pixel client area can
        /// still be reached.
        /// </summary>
        private DevComponents.DotNetBar.PanelEx panelEx1;
        private DevComponents.DotNetBar.SuperGrid.SuperGridControl sgdVIP;
    }
}
