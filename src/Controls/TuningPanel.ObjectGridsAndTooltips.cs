/*
 * Keeps the panel's object and policy grids in step with the tuning job and the user. It saves the
 * on-screen order of address and service objects into the current job and switches which object
 * grid is shown. It maps grids to and from object-type keys and NAT types, builds policy-column
 * filter menus and checks policy row moves before reporting them, and shows tooltips for policy
 * cells. GridAndFWObjectMapping and FWObjectAndGridMapping are inverses keyed by the same strings
 * that SaveObjectOrder uses as ObjectSort keys. Policy cells hold names split by ';', and both the
 * filter and tooltip code depend on that layout. A tooltip link stores "type:column:row", which
 * superTooltip1_MarkupLinkClick parses back into a cell.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.SuperGrid;
using DalneTec.Model;
using DalneTec.Model.Tuning;
using DalneTec.View;
using NLog;
using DalneTec.Forms;
using DalneTec.Utils;

namespace DalneTec.Controls
{
    public partial class TuningPanel : UserControl, ITuningView
    {
        #region Object Related

        /// <summary>
        /// Handles eight object types, from AddressIP to ServiceGroup. For each, it walks the
        /// grid's rows in display order, reads the first cell, and stores the names under the same
        /// key in ObjectSort. Interface, Zone, IPPool, VIP and schedule grids are not saved here.
        /// Each row's first cell is expected to hold a value, since ToString is called on it.
        /// </summary>
        public void SaveObjectOrder()
        {
            var list = new List<string>();
            // The string passed here is also the ObjectSort key written below, so renaming a key
            // means changing both places.
            var container = GridAndFWObjectMapping("AddressIP");
            foreach (var row in container.PrimaryGrid.Rows)
            {
                var gr = (GridRow)row;
                var obj = gr.Cells[0].Value.ToString();
                // Rows showing this placeholder text are skipped, so it is never saved as an
                // object name.
                if (obj != "Click to Enter a New Entry")
                {
                    list.Add(obj);
                }
            }
            // The assignment replaces any earlier list for the key. An empty grid stores an empty
            // list.
            ConverterManager.Instance.CurrentTuningJob.ObjectSort["AddressIP"] = list;

            #region AddressIPRange
            list = new List<string>();
            container = GridAndFWObjectMapping("AddressRange");
            foreach (var row in container.PrimaryGrid.Rows)
            {
                var gr = (GridRow)row;
                var obj = gr.Cells[0].Value.ToString();
                if (obj != "Click to Enter a New Entry")
                {
                    list.Add(obj);
                }
            }
            ConverterManager.Instance.CurrentTuningJob.ObjectSort["AddressRange"] = list;
            #endregion

            #region Domain
            list = new List<string>();
            container = GridAndFWObjectMapping("AddressDomain");
            foreach (var row in container.PrimaryGrid.Rows)
            {
                var gr = (GridRow)row;
                var obj = gr.Cells[0].Value.ToString();
                if (obj != "Click to Enter a New Entry")
                {
                    list.Add(obj);
                }
            }
            ConverterManager.Instance.CurrentTuningJob.ObjectSort["AddressDomain"] = list;
            #endregion

            #region AddressGroup
            list = new List<string>();
            container = GridAndFWObjectMapping("AddressGroup");
            foreach (var row in container.PrimaryGrid.Rows)
            {
                var gr = (GridRow)row;
                var obj = gr.Cells[0].Value.ToString();
                if (obj != "Click to Enter a New Entry")
                {
                    list.Add(obj);
                }
            }
            ConverterManager.Instance.CurrentTuningJob.ObjectSort["AddressGroup"] = list;
            #endregion

            #region TCPUDPServiceRange
            list = new List<string>();
            container = GridAndFWObjectMapping("ServiceTCPUDP");
            foreach (var row in container.PrimaryGrid.Rows)
            {
                var gr = (GridRow)row;
                var obj = gr.Cells[0].Value.ToString();
                if (obj != "Click to Enter a New Entry")
                {
                    list.Add(obj);
                }
            }
            ConverterManager.Instance.CurrentTuningJob.ObjectSort["ServiceTCPUDP"] = list;
            #endregion

            #region ICMPService
            list = new List<string>();
            container = GridAndFWObjectMapping("ServiceICMP");
            foreach (var row in container.PrimaryGrid.Rows)
            {
                var gr = (GridRow)row;
                var obj = gr.Cells[0].Value.ToString();
                if (obj != "Click to Enter a New Entry")
                {
                    list.Add(obj);
                }
            }
            ConverterManager.Instance.CurrentTuningJob.ObjectSort["ServiceICMP"] = list;
            #endregion

            #region ProtocolService
            list = new List<string>();
            container = GridAndFWObjectMapping("ServiceProtocol");
            foreach (var row in container.PrimaryGrid.Rows)
            {
                var gr = (GridRow)row;
                var obj = gr.Cells[0].Value.ToString();
                if (obj != "Click to Enter a New Entry")
                {
                    list.Add(obj);
                }
            }
            ConverterManager.Instance.CurrentTuningJob.ObjectSort["ServiceProtocol"] = list;
            #endregion

            #region GroupService
            list = new List<string>();
            container = GridAndFWObjectMapping("ServiceGroup");
            foreach (var row in container.PrimaryGrid.Rows)
            {
                var gr = (GridRow)row;
                var obj = gr.Cells[0].Value.ToString();
                if (obj != "Click to Enter a New Entry")
                {
                    list.Add(obj);
                }
            }
            ConverterManager.Instance.CurrentTuningJob.ObjectSort["ServiceGroup"] = list;
            #endregion
        }

        /// <summary>
        /// The order is saved before GoToReportEvent is raised, so a report handler reads the
        /// current grid order. The handler is copied to a local first, so the null check and the
        /// call see the same delegate. Event args are passed as null.
        /// </summary>
        private void tbGenerate_Click(object sender, EventArgs e)
        {
            SaveObjectOrder();
            EventHandler handler = this.GoToReportEvent;
            if (handler != null) handler(this, null);
        }
        /// <summary>
        /// Returns false at the first row whose Confirmed cell is not true, and true for a panel
        /// with no rows. Convert.ToBoolean turns a null cell into false, so a blank cell counts as
        /// unconfirmed.
        /// </summary>
        private bool ALLNATConfirmed(GridPanel gp)
        {
            foreach (GridRow row in gp.Rows)
            {
                if (!Convert.ToBoolean(row["Confirmed"].Value))
                {
                    return false;
                }
            }

            return true;
        }

        #endregion
        #region Networking

        /// <summary>
        /// Records sg as the active grid and docks it to fill the area. Passing null hides all
        /// fifteen listed grids and clears the selection in both tree views.
        /// </summary>
        private void ShowNetworkObjectGrid(SuperGridControl sg)
        {
            this._ActiveFWGrid = sg;
            if (sg != null)
            {
                sg.Visible = true;
                sg.BringToFront();
                sg.Dock = DockStyle.Fill;
            }
            else
            {
                treeView1.SelectedNode = null;
                treeView2.SelectedNode = null;
            }

            // These comparisons run after sg was made visible, so the chosen grid stays shown
            // while every other listed grid is hidden.
            this.sgInterface.Visible = sg == this.sgInterface;
            this.sgZone.Visible = sg == this.sgZone;
            this.sgAddressDomain.Visible = sg == this.sgAddressDomain;
            this.sgAddressGroup.Visible = sg == this.sgAddressGroup;
            this.sgAddressIP.Visible = sg == this.sgAddressIP;
            this.sgAddressRange.Visible = sg == this.sgAddressRange;
            this.sgServiceGroup.Visible = sg == this.sgServiceGroup;
            this.sgServiceICMP.Visible = sg == this.sgServiceICMP;
            this.sgServiceProtocol.Visible = sg == this.sgServiceProtocol;
            this.sgServiceTCPUDP.Visible = sg == this.sgServiceTCPUDP;
            this.sgScheduleGroup.Visible = sg == this.sgScheduleGroup;
            this.sgScheduleOnce.Visible = sg == this.sgScheduleOnce;
            this.sgScheduleRecur.Visible = sg == this.sgScheduleRecur;
            this.sgIPPool.Visible = sg == this.sgIPPool;
            this.sgVIP.Visible = sg == this.sgVIP;
        }

        #endregion
        #region Public

        /// <summary>
        /// The setter stores the flag, then does its UI work through Invoke, so it can be set from
        /// a worker thread once the control's handle exists. One shared progress control is moved
        /// into the selected tab's panel. While true it is shown, spinning and brought to the
        /// front; when false it is hidden and sent back.
        /// </summary>
        public bool IsInLongtimeWorkingStatus
        {
            get { return isInTask; }
            set
            {
                isInTask = value;
                this.Invoke(new Action(() =>
                {
                    if (this.tabPolicy.IsSelected)
                    {
                        // Adding a control to another Controls collection takes it out of its old
                        // parent, so the single progress indicator follows whichever tab is
                        // selected. If none of the three tabs is selected, it stays where it was.
                        this.splitContainer2.Panel1.Controls.Add(this.circularProgress1);
                        
                    }
                    else if (this.tabNATConversion.IsSelected)
                    {
                        this.splitContainer1.Panel1.Controls.Add(this.circularProgress1);
                        
                    }
                    else if (this.tabConversionLog.IsSelected)
                    {
                        this.tabControlPanel3.Controls.Add(this.circularProgress1);
                        
                    }
                    this.circularProgress1.Visible = value;
                    this.circularProgress1.IsRunning = value;
                    // This reads the field rather than value. They match because Invoke runs the
                    // delegate before the setter returns.
                    if (isInTask)
                    {
                        this.circularProgress1.BringToFront();
                    }
                    else
                    {
                        this.circularProgress1.SendToBack();
                    }

                }));
            }
        }
        public String SelectedPolicyPackage { get; set; }
        public String SelectedObjNode { get; set; }

        #endregion

        #region toolstriptip

        /// <summary>
        /// Turns an object-type key into its grid; the case-sensitive switch returns null for any
        /// other key. For example, "AddressIP" gives sgAddressIP, and FWObjectAndGridMapping maps
        /// that grid's Name back to "AddressIP".
        /// </summary>
        private DevComponents.DotNetBar.SuperGrid.SuperGridControl GridAndFWObjectMapping(String FWName)
        {
            switch (FWName)
            {
                case "Interface":
                    return this.sgInterface;
                case "Zone":
                    return this.sgZone;
                case "AddressIP":
                    return this.sgAddressIP;
                case "AddressRange":
                    return this.sgAddressRange;
                case "AddressDomain":
                    return this.sgAddressDomain;
                case "IPPool":
                    return this.sgIPPool;
                case "VIP":
                    return this.sgVIP;
                case "AddressGroup":
                    return this.sgAddressGroup;
                case "ServiceTCPUDP":
                    return this.sgServiceTCPUDP;
                case "ServiceICMP":
                    return this.sgServiceICMP;
                case "ServiceProtocol":
                    return this.sgServiceProtocol;
                case "ServiceGroup":
                    return this.sgServiceGroup;
                case "ScheduleOnce":
                    return this.sgScheduleOnce;
                case "ScheduleRecur":
                    return this.sgScheduleRecur;
                case "ScheduleGroup":
                    return this.sgScheduleGroup;
            }
            return null;
        }

        /// <summary>
        /// Matches on the control's Name, not the reference, so each grid's Name must stay as
        /// listed. An unlisted name gives null, and a null sg throws at sg.Name.
        /// </summary>
        private String FWObjectAndGridMapping(SuperGridControl sg)
        {
            switch (sg.Name)
            {
                case "sgInterface":
                    return "Interface";
                case "sgZone":
                    return "Zone";
                case "sgAddressIP":
                    return "AddressIP";
                case "sgAddressRange":
                    return "AddressRange";
                case "sgAddressDomain":
                    return "AddressDomain";
                case "sgIPPool":
                    return "IPPool";
                case "sgVIP":
                    return "VIP";
                case "sgAddressGroup":
                    return "AddressGroup";
                case "sgServiceTCPUDP":
                    return "ServiceTCPUDP";
                case "sgServiceICMP":
                    return "ServiceICMP";
                case "sgServiceProtocol":
                    return "ServiceProtocol";
                case "sgServiceGroup":
                    return "ServiceGroup";
                case "sgScheduleOnce":
                    return "ScheduleOnce";
                case "sgScheduleRecur":
                    return "ScheduleRecur";
                case "sgScheduleGroup":
                    return "ScheduleGroup";
            }

            return null;
        }

        /// <summary>
        /// Also keyed by Name. An unlisted grid gives NATType.UnDefined rather than null, so
        /// callers always get a value for any non-null grid.
        /// </summary>
        private NATType NATAndGridMapping(SuperGridControl sg)
        {
            switch (sg.Name)
            {
                case "sgCiscoPIXSourceNat":
                    return NATType.CiscoPIXSource;
                case "sgCiscoPIXDestinationNat":
                    return NATType.CiscoPIXDestination;
                case "sgCiscoPIXStaticNat":
                    return NATType.CiscoPIXStatic;

                case "sgCiscoASADynamicNat":
                    return NATType.CiscoASADynamic;
                case "sgCiscoASAStaticNat":
                    return NATType.CiscoASAStatic;
                case "sgCiscoASATwiceNat":
                    return NATType.CiscoASATwice;

                case "sgCiscoIOSDynamicNat":
                    return NATType.CiscoIOSDynamic;
                case "sgCiscoIOSStaticNat":
                    return NATType.CiscoIOSStatic;

                case "sgCKPHostHideNat":
                    return NATType.CheckpointHideHost;
                case "sgCKPHostStaticNat":
                    return NATType.CheckpointStaticHost;
                case "sgCKPNetworkHideNat":
                    return NATType.CheckpointHideNetwork;
                case "sgCKPNetworkStaticNat":
                    return NATType.CheckpointStaticNetwork;
                case "sgCKPRuleNat":
                    return NATType.CheckpointRule;

                case "sgSWRuleNat":
                    return NATType.SonicwallRule;

                case "sgJOSSourceNat":
                    return NATType.JunosSource;
                case "sgJOSDestinationNat":
                    return NATType.JunosDestination;
                case "sgJOSStaticNat":
                    return NATType.JunosStatic;

                case "sgPARuleNat":
                    return NATType.PaloaltoRule;
                default:
                    return NATType.UnDefined;
            }
        }

        /// <summary>
        /// Appends each entry followed by "; ". For example, ["a","b"] becomes "a; b; ", and a null
        /// or empty list becomes "". The trailing separator matches the "name;" pattern that the
        /// policy filter searches for.
        /// </summary>
        private string GetListStr(List<String> strList)
        {
            var str = "";
            if (strList != null)
            {
                foreach (var s in strList)
                {
                    str = str + s + "; ";
                }
            }
            return str;
        }

        /// <summary>
        /// A global domain shows the header and footer add items and hides the plain add and policy
        /// index items. A local domain does the opposite.
        /// </summary>
        private void SetPolicyAddMenuView(bool isGlobalDomain)
        {
            this.newToolStripMenuItem.Visible = !isGlobalDomain;
            this.newHeaderToolStripMenuItem.Visible = isGlobalDomain;
            this.newFooterToolStripMenuItem.Visible = isGlobalDomain;
            this.policyIndexStripMenuItem1.Visible = !isGlobalDomain;
        }

        #endregion

        /// <summary>
        /// The NAT type comes from the sender grid's Name, and the index comes from column 0 of the
        /// clicked row. NATPolicyEvent is invoked directly, so it needs a subscriber by the time a
        /// row header is clicked.
        /// </summary>
        private void sgNATRule_RowHeaderClick(object sender, GridRowHeaderClickEventArgs e)
        {
            NATType t = NATAndGridMapping(sender as SuperGridControl);
            int index = Convert.ToInt32(e.GridRow.GridPanel.GetCell(e.GridRow.Index, 0).Value);

            NATPolicyEventArgs arg = new NATPolicyEventArgs(t, index);
            NATPolicyEvent(sender, arg);
        }

        /// <summary>
        /// Only the four list-valued columns get this item popup; every other column keeps its
        /// default filter popup.
        /// </summary>
        private void sgPolicy_FilterPopupLoaded(object sender, GridFilterPopupLoadedEventArgs e)
        {
            string colName = e.GridColumn.Name;
            if (colName.Equals("listSrcAddr") || colName.Equals("listDstAddr")
                || colName.Equals("listService") || colName.Equals("listPoolName"))
            {
                // The popup control is reused across openings, so it is created only once. Earlier
                // items are cleared on every load before the current ones are added.
                if (e.FilterPopup.Control == null)
                {
                    e.FilterPopup.Control = new ItemPanel();
                }

                var panel = e.FilterPopup.Control as ItemPanel;
                panel.Items.Clear();

                // Choices are built from the panel's rows at the moment the popup loads, so they
                // follow edits made since the last opening.
                List<String> filterList = GetPolicyFilterItemStr(e.GridPanel, e.GridColumn.ColumnIndex);

                foreach (String filterValue in filterList)
                {
                    var item = panel.AddItem(filterValue);
                    item.Click += new EventHandler(PolicyFilterItem_Click);
                    // The column is stored in Tag so PolicyFilterItem_Click knows which column to
                    // filter.
                    item.Tag = e.GridColumn;
                    item.Text = filterValue;
                }
            }
        }

        void PolicyFilterItem_Click(object sender, EventArgs e)
        {
            var item = sender as BaseItem;
            if (item != null)
            {
                var gc = item.Tag as GridColumn;
                if (gc != null)
                {
                    // For item text "web" and header "Service", this gives IndexOf("web;",Service)
                    // >= 0. Adding ';' makes the name match only where the separator follows it,
                    // as in "web; dns; ". The header text is used as the column reference in the
                    // expression.
                    gc.FilterExpr = "IndexOf(\"" + item.Text + ";\"," + gc.HeaderText + ") >= 0";
                    gc.FilterDisplayValue = item.Text;
                }
            }
        }

        /// <summary>
        /// Splits each cell on ';', trims the parts, drops empty ones and keeps the first
        /// occurrence of each in row order. For example, cells "a; b; " and "b;c" give
        /// ["a","b","c"]. Empty or null cells are skipped.
        /// </summary>
        private List<String> GetPolicyFilterItemStr(GridPanel pp, int colIndex)
        {
            var items = new List<String>();
            for (int i = 0; i < pp.Rows.Count; ++i)
            {
                var cell = Convert.ToString(pp.GetCell(i, colIndex).Value);

                if (!string.IsNullOrEmpty(cell))
                {
                    var cellArr = cell.Trim().Split(';');
                    foreach (var item in cellArr)
                    {
                        var trimmed = item.Trim();
                        if (!string.IsNullOrEmpty(trimmed) && !items.Contains(trimmed))
                        {
                            items.Add(trimmed);
                        }
                    }
                }
            }

            return items;
        }

        /// <summary>
        /// Column 10 holds a GlobalLocationType as integer text. A move is cancelled if the moved
        /// row's scope cannot be changed in this domain. It is also cancelled if the destination
        /// row has a different scope, which keeps local and global policies in their own sections.
        /// </summary>
        private void sgPolicy_RowMoving(object sender, GridRowMovingEventArgs e)
        {
            GlobalLocationType gt = (GlobalLocationType) int.Parse(e.GridPanel.GetCell(e.GridRow.FullIndex, 10).Value.ToString());
            if (!TuningUtil.CanPolicyScopeModify(gt))
            {
                e.Cancel = true;
                this.RaiseError("Unable to reorder global policy in local ADOM.");
            }
            else
            {
                GlobalLocationType destGt = (GlobalLocationType) int.Parse(e.GridPanel.GetCell(e.DestIndex, 10).Value.ToString());

                if (gt != destGt)
                {
                    e.Cancel = true;
                    this.RaiseError("Unable to move local policy to global policy section.");
                }
            }

        }

        private void sgPolicy_RowMoved(object sender, GridRowMovedEventArgs e)
        {
            // The "nIndex" column holds the policy's place in its section, which PolicyReOrder
            // takes. FullIndex is read after the move, so it already reflects the row's new
            // position.
            int nIndexCol = e.GridRow.GridPanel.Columns["nIndex"].ColumnIndex;
            int policyKey = int.Parse(e.GridContainer.GetCell(e.GridRow.FullIndex, nIndexCol).Value.ToString());
            GlobalLocationType gt = (GlobalLocationType)int.Parse(e.GridContainer.GetCell(e.GridRow.FullIndex, 10).Value.ToString());

            // The new position is given as the nIndex to place the row after. For a row dropped
            // first, it is one less than the next row's nIndex. For example, a next row with
            // nIndex 1 gives 0.
            int dropAfterIndex = -1;

            if (e.GridRow.PrevVisibleRow != null)
            {
                dropAfterIndex = int.Parse(e.GridContainer.GetCell(e.GridRow.PrevVisibleRow.FullIndex, nIndexCol).Value.ToString());
            }
            else
            {
                dropAfterIndex = int.Parse(e.GridContainer.GetCell(e.GridRow.NextVisibleRow.FullIndex, nIndexCol).Value.ToString()) - 1;
            }

            SuperGridControl sg = sender as SuperGridControl;
            ViewPolicyType pType = ViewPolicyType.Policy;

            // Any sender other than sgNATPolicy is reported as a regular policy reorder.
            if (sg == this.sgNATPolicy)
            {
                pType = ViewPolicyType.NATPolicy;
            }

            PolicyReOrderEventArgs arg = new PolicyReOrderEventArgs(policyKey, dropAfterIndex, pType, gt);
            // PolicyReOrderEvent is invoked directly, so it needs a subscriber when a row is
            // dropped.
            PolicyReOrderEvent(sender, arg);
        }

        /// <summary>
        /// Parses the href built in sgPolicy_CellMouseEnter. For example, "Service:4:12" opens a
        /// service view of the value at column 4, row 12 of sgPolicy's primary grid. The form is
        /// shown without blocking and is owned by the containing form. A missing cell opens
        /// nothing.
        /// </summary>
        private void superTooltip1_MarkupLinkClick(object sender, MarkupLinkClickEventArgs e)
        {
            var value = e.HRef;
            if (String.IsNullOrEmpty(value))
            {
                return;
            }

            var tks = value.Split(':');
            var viewType = ObjectDetailForm.OBJECT_TYPE_ADDRESS;
            // Any type other than "Address" is shown as a service detail view.
            if (tks[0] == "Address")
            {
                viewType = ObjectDetailForm.OBJECT_TYPE_ADDRESS;
            }
            else
            {
                viewType = ObjectDetailForm.OBJECT_TYPE_SERVICE;
            }

            // The column and row must be integer text. Convert.ToInt32 throws on other text, and
            // an href with fewer than three parts fails at the index.
            var colIndex = Convert.ToInt32(tks[1]);
            var rowIndex = Convert.ToInt32(tks[2]);
            var cell = sgPolicy.PrimaryGrid.GetCell(rowIndex, colIndex);
            if (cell == null)
            {
                return;
            }

            var form = new ObjectDetailForm();
            form.SetContent(viewType, cell.Value.ToString());
            form.Show(this.FindForm());
        }

        /// <summary>
        /// Returns early while a tooltip is showing, so moving across cells does not replace it.
        /// Each entered cell gets a new tooltip provider, which is stored in the cell's Tag.
        /// Address and service cells naming real objects get a tooltip with a detail link. Every
        /// other case goes through GetCellTip.
        /// </summary>
        private void sgPolicy_CellMouseEnter(object sender, GridCellEventArgs e)
        {
            if (superTooltip1.IsTooltipVisible)
                return;
            var gc = e.GridCell;
            string objType = this.GetObjTypeFromColName(gc.GridColumn.HeaderText);

            string tooltip = null;
            GridSuperTooltipProvider provider = new GridSuperTooltipProvider(gc);
            ((GridElement)gc).Tag = provider;
            // Values are trimmed and lower-cased before comparison, so "Any;" or " ALL " count as
            // wildcards. These and blank cells get no detail link and fall through to GetCellTip.
            if (objType == "Address" || objType == "Service")
            {
                if (gc.Value.ToString().Trim().ToLower() != "all" &&
                    gc.Value.ToString().Trim().ToLower() != "any" &&
                    gc.Value.ToString().Trim().ToLower() != "all;" &&
                    gc.Value.ToString().Trim().ToLower() != "any;" &&
                    gc.Value.ToString().Trim().ToLower() != "")
                {
                    var tilte = objType;
                    var tooltipBody = GetTipBody(gc.Value.ToString());
                    // The href packs the object type, column index and row index, so the link
                    // click can find this cell again.
                    superTooltip1.SetSuperTooltip(provider,
                        new SuperTooltipInfo(tilte, string.Format("<a href=\"{0}:{1}:{2}\">View Detail</a>", objType, gc.ColumnIndex, gc.RowIndex), tooltipBody, null, null, DevComponents.DotNetBar.eTooltipColor.White));
                    provider.Show();
                    return;
                }
            }

            // objType is overwritten through the out parameter. If GetCellTip returns null, no
            // tooltip is shown.
            tooltip = this.GetCellTip(gc, out objType);

            if (tooltip != null)
            {
                superTooltip1.SetSuperTooltip(provider,
                    new SuperTooltipInfo(gc.Value.ToString(), null, tooltip, null, null, DevComponents.DotNetBar.eTooltipColor.White));
                provider.Show();
            }
        }

        private void sgPolicy_CellMouseLeave(object sender, GridCellEventArgs e)
        {
        }

        /// <summary>
        /// Splits the cell value on ';' and keeps the non-blank parts untrimmed, so "a; b" yields
        /// "a" and " b". It maps the column header to an object type and joins the presenter's
        /// tooltip lines with CRLF. It returns null when the cell or value is empty, no names
        /// remain, the type is unknown or the presenter returns nothing. objType stays null unless
        /// names were found.
        /// </summary>
        private string GetCellTip(GridCell cell, out string objType)
        {
            string tip = null;
            objType = null;
            if (cell != null)
            {
                var key = Convert.ToString(cell.GridColumn.HeaderText);
                var cellV = Convert.ToString(cell.Value);
                if (!string.IsNullOrEmpty(cellV))
                {
                    var cells = cellV.Split(';');
                    var objNameList = new List<String>();
                    if (cells != null && cells.Length > 0)
                    {
                        foreach (var temp in cells)
                        {
                            // IsNullOrWhiteSpace also covers null and empty strings, so this
                            // second test alone decides which parts are kept.
                            if (!string.IsNullOrEmpty(temp) && !string.IsNullOrWhiteSpace(temp))
                            {
                                objNameList.Add(temp);
                            }
                        }
                        if (objNameList.Count > 0)
                        {
                            objType = this.GetObjTypeFromColName(key);
                            if (!string.IsNullOrEmpty(objType))
                            {
                                var tips = _presenter.GetTooltipString(objType, objNameList);
                                if (tips != null && tips.Count > 0)
                                {
                                    foreach (string text in tips)
                                    {
                                        // tip starts as null, and C# string concatenation treats
                                        // null as empty, so the first line needs no setup.
                                        tip += text + "\r\n";
                                        // The length is checked after each line is appended, so
                                        // the result can pass 3000 characters by one line plus
                                        // "...".
                                        if (tip.Length > 3000)
                                        {
                                            tip += "...";
                                            break;
                                        }
                                    }
                                }
                            }
                        }

                    }
                }
            }
            return tip;
        }
    }
}
