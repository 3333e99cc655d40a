/*
 * Fills the tuning panel's SuperGrid grids and its policy-package tree from model collections
 * passed in through the ITuningView methods. Each object view shows its grid with
 * ShowNetworkObjectGrid and clears the rows, then adds one row per object. Each row holds the
 * object's fields, a count of referencing policies for the current domain and
 * SelectedPolicyPackage, and the scope as an int. The policy views build rows from PolicyOrg and
 * nest a run of "nat rule" entries with the same strOrigName under the run's last row, while
 * UpdateViewPolicySpecific rewrites matching rows in place and AddViewPolicySpecific inserts new
 * ones. SelectedPolicyPackage, which UpdateViewPolicyPackage sets to the first package, drives
 * every referenced-policy count here.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar.SuperGrid;
using DevComponents.DotNetBar.SuperGrid.Style;
using DevComponents.Editors;
using DevComponents.Editors.DateTimeAdv;
using DalneTec.Model;
using DalneTec.Model.Tuning;
using DalneTec.View;

namespace DalneTec.Controls
{
    public partial class TuningPanel : UserControl, ITuningView
    {
        #region ITuningView 
        /// <summary>
        /// Rows come out in the dictionary's enumeration order, one per IP pool, with cells key,
        /// StartIP, EndIP, count text and scope as int.
        /// </summary>
        public void UpdateViewIPPool(Dictionary<string, IPPool> IPPools)
        {
            this.ShowNetworkObjectGrid(sgIPPool);

            GridPanel panelCurrent = sgIPPool.PrimaryGrid;
            // Rows are cleared before the null check, so passing null leaves the grid shown but
            // empty instead of keeping stale rows.
            panelCurrent.Rows.Clear();
            if (IPPools != null)
            {
                foreach (var item in IPPools)
                {
                    IPPool obj = item.Value;
                    int count = 0;
                    // GetReferencedPolicyCount is called only when ReferencedPolicy has an entry
                    // for the current domain; an object with no entry for that domain shows 0.
                    if (obj.ReferencedPolicy.ContainsKey(ConverterManager.Instance.GetCurrentDomain()))
                    {
                        count = obj.GetReferencedPolicyCount(ConverterManager.Instance.GetCurrentDomain(), this.SelectedPolicyPackage);
                    }
                    panelCurrent.Rows.Add(new GridRow(item.Key.ToString(), obj.StartIP, obj.EndIP, count.ToString(), (int)obj.objectScope));
                }
            }
        }
        /// <summary>
        /// Same pattern as the IP pool view; each VIP row holds key, external interface, external
        /// range start and end, mapped range start and end, count text and scope.
        /// </summary>
        public void UpdateViewVIP(Dictionary<string, VIP> VIPs)
        {
            this.ShowNetworkObjectGrid(sgVIP);

            var panelCurrent = sgVIP.PrimaryGrid;
            panelCurrent.Rows.Clear();
            if (VIPs != null)
            {
                foreach (var item in VIPs)
                {
                    VIP obj = item.Value;
                    int count = 0;
                    if (obj.ReferencedPolicy.ContainsKey(ConverterManager.Instance.GetCurrentDomain()))
                    {
                        count = obj.GetReferencedPolicyCount(ConverterManager.Instance.GetCurrentDomain(), this.SelectedPolicyPackage);
                    }
                    panelCurrent.Rows.Add(new GridRow(item.Key.ToString(), obj.ExtInterface, obj.ExtIPStart, obj.ExtIPEnd, obj.MappedIPStart, obj.MappedIPEnd, count.ToString(), (int)obj.objectScope));
                }
            }
        }

        /// <summary>
        /// The order list is used only when it is non-null and has exactly as many names as the
        /// dictionary has entries; otherwise rows follow dictionary order. For example, order
        /// ["b","a","c"] over keys a, b, c gives rows b, a, c, while 4 services with a 3-name order
        /// fall back to dictionary order.
        /// </summary>
        public void UpdateViewServiceTCPUDP(Dictionary<string, ServiceTCPUDP> ServicesTCPUDP, List<string> ServTCPUDPOrder)
        {
            this.ShowNetworkObjectGrid(sgServiceTCPUDP);

            GridPanel panelCurrent = sgServiceTCPUDP.PrimaryGrid;
            panelCurrent.Rows.Clear();
            if (ServicesTCPUDP != null)
            {
                // policy order
                if (ServTCPUDPOrder != null && ServTCPUDPOrder.Count == ServicesTCPUDP.Count)
                {
                    foreach (string item in ServTCPUDPOrder)
                    {
                        // A name in the order list with no dictionary entry adds no row, so with
                        // matching counts one unknown name leaves the grid one row short; a name
                        // listed twice adds two rows.
                        if (ServicesTCPUDP.ContainsKey(item))
                        {
                            int count = 0;
                            ServiceTCPUDP obj = ServicesTCPUDP[item];
                            if (obj.ReferencedPolicy.ContainsKey(ConverterManager.Instance.GetCurrentDomain()))
                            {
                                count = obj.GetReferencedPolicyCount(ConverterManager.Instance.GetCurrentDomain(), this.SelectedPolicyPackage);
                            }
                            // Cells are name, Type, TCPPort, UDPPort, count text and scope as int;
                            // the name comes from the order list, which equals the dictionary key
                            // here.
                            panelCurrent.Rows.Add(new GridRow(item, obj.Type, obj.TCPPort, obj.UDPPort, count.ToString(), (int)obj.objectScope));
                        }
                        // else may user delete object while panel is refreshing
                    }
                }
                else // other methods, should not reach here
                {
                    // Fallback path for a null order list or a count mismatch, e.g. 5 services but
                    // 4 names.
                    foreach (KeyValuePair<string, ServiceTCPUDP> item in ServicesTCPUDP)
                    {
                        int count = 0;
                        ServiceTCPUDP obj = item.Value;
                        if (obj.ReferencedPolicy.ContainsKey(ConverterManager.Instance.GetCurrentDomain()))
                        {
                            count = obj.GetReferencedPolicyCount(ConverterManager.Instance.GetCurrentDomain(), this.SelectedPolicyPackage);
                        }
                        panelCurrent.Rows.Add(new GridRow(item.Key.ToString(), obj.Type, obj.TCPPort, obj.UDPPort, count.ToString(), (int)obj.objectScope));
                    }
                }
            }
        }
        /// <summary>
        /// Same ordering rules as the TCP/UDP view; each ICMP row holds name, ICMPType, ICMPCode,
        /// count text and scope.
        /// </summary>
        public void UpdateViewServiceICMP(Dictionary<string, ServiceICMP> ServicesICMP, List<string> ServICMPOrder)
        {
            this.ShowNetworkObjectGrid(sgServiceICMP);

            GridPanel panelCurrent = sgServiceICMP.PrimaryGrid;
            panelCurrent.Rows.Clear();
            if (ServicesICMP != null)
            {
                // policy order
                if (ServICMPOrder != null && ServICMPOrder.Count == ServicesICMP.Count)
                {
                    foreach (string item in ServICMPOrder)
                    {
                        if (ServicesICMP.ContainsKey(item))
                        {
                            int count = 0;
                            ServiceICMP obj = ServicesICMP[item];
                            if (obj.ReferencedPolicy.ContainsKey(ConverterManager.Instance.GetCurrentDomain()))
                            {
                                count = obj.GetReferencedPolicyCount(ConverterManager.Instance.GetCurrentDomain(), this.SelectedPolicyPackage);
                            }
                            panelCurrent.Rows.Add(new GridRow(item, obj.ICMPType, obj.ICMPCode, count.ToString(), (int)obj.objectScope));
                        }
                        // else may user delete object while panel is refreshing
                    }
                }
                else // other methods, should not reach here
                {
                    foreach (KeyValuePair<string, ServiceICMP> item in ServicesICMP)
                    {
                        int count = 0;
                        ServiceICMP obj = item.Value;
                        if (obj.ReferencedPolicy.ContainsKey(ConverterManager.Instance.GetCurrentDomain()))
                        {
                            count = obj.GetReferencedPolicyCount(ConverterManager.Instance.GetCurrentDomain(), this.SelectedPolicyPackage);
                        }
                        panelCurrent.Rows.Add(new GridRow(item.Key.ToString(), obj.ICMPType, obj.ICMPCode, count.ToString(), (int)obj.objectScope));
                    }
                }
            }
        }
        
        /// <summary>
        /// Same ordering rules as the TCP/UDP view; each protocol row holds name, Protocol, count
        /// text and scope.
        /// </summary>
        public void UpdateViewServiceProtocol(Dictionary<string, ServiceOther> ServicesOther, List<string> ServOtherOrder)
        {
            this.ShowNetworkObjectGrid(sgServiceProtocol);

            GridPanel panelCurrent = sgServiceProtocol.PrimaryGrid;
            panelCurrent.Rows.Clear();
            if (ServicesOther != null)
            {
                // policy order
                if (ServOtherOrder != null && ServOtherOrder.Count == ServicesOther.Count)
                {
                    foreach (string item in ServOtherOrder)
                    {
                        if (ServicesOther.ContainsKey(item))
                        {
                            int count = 0;
                            ServiceOther obj = ServicesOther[item];
                            if (obj.ReferencedPolicy.ContainsKey(ConverterManager.Instance.GetCurrentDomain()))
                            {
                                count = obj.GetReferencedPolicyCount(ConverterManager.Instance.GetCurrentDomain(), this.SelectedPolicyPackage);
                            }
                            panelCurrent.Rows.Add(new GridRow(item, obj.Protocol, count.ToString(), (int)obj.objectScope));
                        }
                        // else may user delete object while panel is refreshing
                    }
                }
                else // other methods, should not reach here
                {
                    foreach (KeyValuePair<string, ServiceOther> item in ServicesOther)
                    {
                        int count = 0;
                        ServiceOther obj = item.Value;
                        if (obj.ReferencedPolicy.ContainsKey(ConverterManager.Instance.GetCurrentDomain()))
                        {
                            count = obj.GetReferencedPolicyCount(ConverterManager.Instance.GetCurrentDomain(), this.SelectedPolicyPackage);
                        }
                        panelCurrent.Rows.Add(new GridRow(item.Key.ToString(), obj.Protocol, count.ToString(), (int)obj.objectScope));
                    }
                }
            }
        }

        /// <summary>
        /// The groups come as a list rather than a dictionary, so each name in the order list is
        /// found by a linear scan over the groups comparing Name. That is one scan per order entry,
        /// and an order name with no matching group adds no row. The member list is shown as the
        /// single string from GetListStr.
        /// </summary>
        public void UpdateViewServiceGroup(List<ServiceGroup> ServiceGroups, List<string> ServGroupOrder)
        {
            this.ShowNetworkObjectGrid(sgServiceGroup);

            GridPanel panelCurrent = sgServiceGroup.PrimaryGrid;
            panelCurrent.Rows.Clear();
            if (ServiceGroups != null)
            {
                // policy order
                if (ServGroupOrder != null && ServGroupOrder.Count == ServiceGroups.Count)
                {
                    foreach (string strName in ServGroupOrder)
                    {
                        foreach (ServiceGroup item in ServiceGroups)
                        {
                            if (item.Name == strName)
                            {
                                int count = 0;
                                if (item.ReferencedPolicy.ContainsKey(ConverterManager.Instance.GetCurrentDomain()))
                                {
                                    count = item.GetReferencedPolicyCount(ConverterManager.Instance.GetCurrentDomain(), this.SelectedPolicyPackage);
                                }
                                panelCurrent.Rows.Add(new GridRow(item.Name, this.GetListStr(item.MemberList), count.ToString(), (int)item.objectScope));
                                // Stops at the first group with this name, so one order entry
                                // yields at most one row even if several groups share the name.
                                break;
                            }
                        }
                    }
                }
                else // other methods, should not reach here
                {
                    // Fallback keeps the list's own order when the order list is null or its
                    // length differs from the group count.
                    foreach (ServiceGroup item in ServiceGroups)
                    {
                        int count = 0;
                        if (item.ReferencedPolicy.ContainsKey(ConverterManager.Instance.GetCurrentDomain()))
                        {
                            count = item.GetReferencedPolicyCount(ConverterManager.Instance.GetCurrentDomain(), this.SelectedPolicyPackage);
                        }
                        panelCurrent.Rows.Add(new GridRow(item.Name, this.GetListStr(item.MemberList), count.ToString(), (int)item.objectScope));
                    }
                }
            }
        }

        /// <summary>
        /// Each ScheduleOnce row passes dtStart twice and dtEnd twice, filling two consecutive
        /// cells from each value, followed by count text and scope.
        /// </summary>
        public void UpdateViewScheduleOnce(Dictionary<string, ScheduleOnce> SchedulesOnce)
        {
            this.ShowNetworkObjectGrid(sgScheduleOnce);

            GridPanel panelCurrent = sgScheduleOnce.PrimaryGrid;
            panelCurrent.Rows.Clear();
            if (SchedulesOnce != null)
            {
                foreach (var item in SchedulesOnce)
                {
                    ScheduleOnce obj = item.Value;
                    int count = 0;
                    if (obj.ReferencedPolicy.ContainsKey(ConverterManager.Instance.GetCurrentDomain()))
                    {
                        count = obj.GetReferencedPolicyCount(ConverterManager.Instance.GetCurrentDomain(), this.SelectedPolicyPackage);
                    }
                    panelCurrent.Rows.Add(new GridRow(item.Key.ToString(), obj.dtStart, obj.dtStart, obj.dtEnd, obj.dtEnd, count.ToString(), (int)obj.objectScope));
                }
            }
        }
        
        /// <summary>
        /// GetWeekDayStr is read as a member of the schedule and fills the cell after the key,
        /// followed by dtStart, dtEnd, count text and scope.
        /// </summary>
        public void UpdateViewScheduleRecur(Dictionary<string, ScheduleRecur> SchedulesRecur)
        {
            this.ShowNetworkObjectGrid(sgScheduleRecur);

            GridPanel panelCurrent = sgScheduleRecur.PrimaryGrid;
            panelCurrent.Rows.Clear();
            if (SchedulesRecur != null)
            {
                foreach (var item in SchedulesRecur)
                {
                    ScheduleRecur obj = item.Value;
                    int count = 0;
                    if (obj.ReferencedPolicy.ContainsKey(ConverterManager.Instance.GetCurrentDomain()))
                    {
                        count = obj.GetReferencedPolicyCount(ConverterManager.Instance.GetCurrentDomain(), this.SelectedPolicyPackage);
                    }
                    GridRow currentRow = new GridRow(item.Key.ToString(), obj.GetWeekDayStr, obj.dtStart, obj.dtEnd, count.ToString(), (int)obj.objectScope);
                    panelCurrent.Rows.Add(currentRow);
                }
            }
        }

        /// <summary>
        /// Rows are keyed by dictionary key, with the member list joined by GetListStr.
        /// </summary>
        public void UpdateViewScheduleGroup(Dictionary<string, ScheduleGroup> ScheduleGroups)
        {
            this.ShowNetworkObjectGrid(sgScheduleGroup);

            GridPanel panelCurrent = sgScheduleGroup.PrimaryGrid;
            panelCurrent.Rows.Clear();
            if (ScheduleGroups != null)
            {
                foreach (var item in ScheduleGroups)
                {
                    ScheduleGroup obj = item.Value;
                    int count = 0;
                    if (obj.ReferencedPolicy.ContainsKey(ConverterManager.Instance.GetCurrentDomain()))
                    {
                        count = obj.GetReferencedPolicyCount(ConverterManager.Instance.GetCurrentDomain(), this.SelectedPolicyPackage);
                    }
                    panelCurrent.Rows.Add(new GridRow(item.Key, this.GetListStr(obj.MemberList), count.ToString(), (int)obj.objectScope));
                }
            }
        }

        /// <summary>
        /// A null or empty list leaves the tree, the selected package and the grids untouched. Only
        /// a non-empty list rebuilds the tree from scratch.
        /// </summary>
        public void UpdateViewPolicyPackage(List<string> packages)
        {
            if (packages != null && packages.Count > 0)
            {
                this.treeViewPolicyPackage.Nodes.Clear();
                foreach (string p in packages)
                {
                    // The TreeNode constructor takes text, image index and selected image index,
                    // so a node shows image 2 normally and image 1 when selected.
                    TreeNode childNode = new TreeNode(p, 2, 1);   // 父节点显示图标
                    this.treeViewPolicyPackage.Nodes.Add(childNode);
                }
                // The first package becomes SelectedPolicyPackage, the value every object view
                // passes to GetReferencedPolicyCount. Object grids filled earlier keep counts from
                // the previous package until they are refreshed.
                this.SelectedPolicyPackage = this.treeViewPolicyPackage.Nodes[0].Text;

                // After a package change, ShowNetworkObjectGrid is called with null and the policy
                // grid is hidden. It becomes visible again in UpdateViewPolicy.
                this.ShowNetworkObjectGrid(null);
                this.sgPolicy.Visible = false;
            }
        }
      
        /// <summary>
        /// The display name is the policy's strName as is.
        /// </summary>
        private string GetDisplayName(PolicyOrg policy)
        {
            return policy.strName;
        }
        /// <summary>
        /// The display text is GetListStr applied to listInput.
        /// </summary>
        private string GetDisplayList(string Category, string PolicyName, List<string> listInput)
        {
            return this.GetListStr(listInput);
        }
        /// <summary>
        /// Picks sgNATPolicy for NAT policies and sgPolicy for anything else, makes it visible and
        /// replaces all its rows. Rows for consecutive "nat rule" policies sharing strOrigName are
        /// held back and attached as children of the last row of that run.
        /// </summary>
        public void UpdateViewPolicy(List<Model.Tuning.PolicyOrg> Policies, ViewPolicyType tp)
        {
            SuperGridControl sgCurrent = sgPolicy;
            if (tp == ViewPolicyType.NATPolicy)
            {
                sgCurrent = sgNATPolicy;
            }

            sgCurrent.Visible = true;

            GridPanel panelCurrent = sgCurrent.PrimaryGrid;
            panelCurrent.Rows.Clear();
            if (Policies != null)
            {
                List<GridRow> listGridRow = new List<GridRow>();
                for (int i = 0; i < Policies.Count; i++)
                {
                    PolicyOrg p = Policies[i];
                    string displayName = this.GetDisplayName(p);
                    string displaySrcIntf = this.GetDisplayList("SrcIntf", p.strName, p.listSrcIntf);
                    string displayDstIntf = this.GetDisplayList("DstIntf", p.strName, p.listDstIntf);
                    string displaySrcAddr = this.GetDisplayList("SrcAddr", p.strName, p.listSrcAddr);
                    string displayDstAddr = this.GetDisplayList("DstAddr", p.strName, p.listDstAddr);
                    string displayService = this.GetDisplayList("Service", p.strName, p.listService);
                    // The single schedule name is wrapped in a one-item list so it goes through
                    // the same list formatting as the other columns.
                    string displaySchedule = this.GetDisplayList("Schedule", p.strName, new List<string>() { p.strSchedule });
                    string displayIPPool = this.GetDisplayList("IPPool", p.strName, p.listPoolName);     // Added for IPPool column  

                    string strViewMergeCbx=""; // empty unless the original is a nat rule
                    // Only rows from a "nat rule" get the View Merge link text in the last cell.
                    if (p.strOriginal == "nat rule")
                    {
                        strViewMergeCbx = "<a>View Merge</a>";
                    }
                    // The NAT policy grid lists nIndex before the name.
                    bool indexFirst = tp == ViewPolicyType.NATPolicy;
                    // The (object) casts are needed because the conditional operator has no common
                    // type for an int and a string. After the two leading cells both grids share
                    // the same layout: interfaces, addresses, service, action, SourceNATEnable,
                    // pool text only when source NAT is on, gLocation as int, then the merge link.
                    GridRow currentRow = new GridRow(indexFirst ? (object)p.nIndex : displayName, indexFirst ? (object)displayName : p.nIndex,
                        displaySrcIntf, displayDstIntf, displaySrcAddr, displayDstAddr, displayService, p.strAction,
                        p.SourceNATEnable, p.SourceNATEnable ? displayIPPool : "", (int)p.gLocation, strViewMergeCbx);
                    // The row keeps its PolicyOrg in Tag, so code working with the row can reach
                    // the source policy.
                    currentRow.Tag = p;
                    // The i check keeps Policies[i + 1] in range on the last policy. Example: nat
                    // rules A1, A2, A3 all with strOrigName "A", then B. A1 and A2 are buffered,
                    // A3 becomes a top-level row holding them as children, and B is added alone.
                    if (p.strOriginal == "nat rule" && i != Policies.Count - 1 && Policies[i + 1].strOrigName == p.strOrigName)
                    {
                        listGridRow.Add(currentRow);
                    }
                    else
                    {
                        // The run has ended, so the buffered rows go under this row and it is
                        // added at the top level. Most policies have an empty buffer here and
                        // become plain top-level rows.
                        foreach (GridRow r in listGridRow)
                        {
                            currentRow.Rows.Add(r);
                        }
                        panelCurrent.Rows.Add(currentRow);
                        // A fresh buffer makes sure the next run does not inherit rows already
                        // placed.
                        listGridRow = new List<GridRow>();
                    }

                    // add for highlight full-view policy
                    if (p.objectScope == ScopeType.Global)
                    {
                        // The SkyBlue background is applied whether the row ended up top-level or
                        // as a buffered child, because the style is set after grouping.
                        currentRow.CellStyles.Default.Background.Color1 = Color.SkyBlue;
                    }
                }
                // The grid is rearranged once after all rows and children are added; a null list
                // skips this and leaves the cleared grid.
                sgCurrent.ArrangeGrid();
            }
        }

        /// <summary>
        /// Rows are neither added nor removed here; each existing row of the chosen grid is updated
        /// from the first policy matching it. Policies that match no row are ignored.
        /// </summary>
        public void UpdateViewPolicySpecific(List<Model.Tuning.PolicyOrg> Policies, ViewPolicyType tp)
        {
            SuperGridControl sgCurrent = sgPolicy;
            if (tp == ViewPolicyType.NATPolicy)
            {
                sgCurrent = sgNATPolicy;
            }

            GridPanel panelCurrent = sgCurrent.PrimaryGrid;
            sgCurrent.Visible = true;
            if (Policies != null)
            {
                sgCurrent.SuspendLayout();
                // A row matches a policy only when both its nIndex cell and its gLocation cell
                // agree. The break stops at the first matching policy for each row.
                foreach (GridRow row in panelCurrent.Rows)
                {
                    foreach (PolicyOrg p in Policies)
                    {
                        // Interface columns are set to an empty string without calling GetListStr
                        // when the list is null or empty. The other lists go to GetListStr
                        // directly.
                        string displaySrcIntf = "";
                        if (p.listSrcIntf != null && p.listSrcIntf.Count > 0)
                        {
                            displaySrcIntf = this.GetListStr(p.listSrcIntf);
                        }
                        string displayDstIntf = "";
                        if (p.listDstIntf != null && p.listDstIntf.Count > 0)
                        {
                            displayDstIntf = this.GetListStr(p.listDstIntf);
                        }
                        // Convert.ToString turns a null cell value into an empty string, so an
                        // empty cell never matches a numeric index. Example: a cell holding 5 and
                        // policy nIndex 5 both give "5".
                        if (Convert.ToString(row.Cells["nIndex"].Value) == p.nIndex.ToString())
                        {
                            // gLocation is compared as its int text, so a row at index 5 in one
                            // location is not overwritten by a policy at index 5 in another.
                            if (Convert.ToString(row.Cells["gLocation"].Value) == ((int)p.gLocation).ToString())
                            {
                                // The name is written by column name, so it lands correctly in
                                // both grids even though strName is cell 0 in one layout and cell
                                // 1 in the other. Cells 2 to 10 sit at the same positions in both
                                // layouts.
                                row.Cells["strName"].Value = p.strName;
                                row.Cells[2].Value = displaySrcIntf;
                                row.Cells[3].Value = displayDstIntf;
                                row.Cells[4].Value = this.GetListStr(p.listSrcAddr);
                                row.Cells[5].Value = this.GetListStr(p.listDstAddr);
                                row.Cells[6].Value = this.GetListStr(p.listService);
                                row.Cells[7].Value = p.strAction;
                                row.Cells[8].Value = p.SourceNATEnable;
                                row.Cells[9].Value = p.SourceNATEnable ? this.GetListStr(p.listPoolName) : "";
                                row.Cells[10].Value = (int)p.gLocation;
                                // Stops at the first matching policy, so later policies with the
                                // same index and location do not overwrite this row.
                                break;
                            }
                        }
                    }
                }
            }
            sgCurrent.ResumeLayout();
            this.UpdateStyles();
        }

        /// <summary>
        /// Builds rows in the same column layout as UpdateViewPolicy, but with no nesting, no View
        /// Merge link and no Global highlight. It also leaves the grid's visibility as it is and
        /// does not call ArrangeGrid.
        /// </summary>
        public void AddViewPolicySpecific(List<PolicyOrg> Policies, ViewPolicyType tp, int fullIndex)
        {
            GridPanel panelCurrent = this.sgPolicy.PrimaryGrid;
            if (tp == ViewPolicyType.NATPolicy)
            {
                panelCurrent = this.sgNATPolicy.PrimaryGrid;
            }

            if (Policies != null)
            {
                foreach (PolicyOrg p in Policies)
                {
                    string displaySrcIntf = "";
                    if (p.listSrcIntf != null && p.listSrcIntf.Count > 0)
                    {
                        displaySrcIntf = this.GetListStr(p.listSrcIntf);
                    }
                    string displayDstIntf = "";
                    if (p.listDstIntf != null && p.listDstIntf.Count > 0)
                    {
                        displayDstIntf = this.GetListStr(p.listDstIntf);
                    }

                    // Every policy is inserted at the same fullIndex. Each insert pushes the
                    // earlier ones down, so the policies end up in reverse order of the list.
                    // fullIndex must lie between 0 and the current row count.
                    // The NAT policy grid lists nIndex before the name, the policy grid after it.
                    bool indexFirst = tp == ViewPolicyType.NATPolicy;
                    // strName is used as the name cell directly, and the last cell is left empty,
                    // so inserted rows never carry the merge link.
                    GridRow row = new GridRow(indexFirst ? (object)p.nIndex : p.strName, indexFirst ? (object)p.strName : p.nIndex, displaySrcIntf, displayDstIntf,
                        this.GetListStr(p.listSrcAddr), this.GetListStr(p.listDstAddr), this.GetListStr(p.listService), p.strAction,
                        p.SourceNATEnable, p.SourceNATEnable ? this.GetListStr(p.listPoolName) : "", (int)p.gLocation, "");
                    // Tag holds the policy, as in UpdateViewPolicy.
                    row.Tag = p;
                    // Example: with fullIndex 2 and policies P then Q, P goes to row 2, then Q
                    // takes row 2 and P moves to row 3.
                    panelCurrent.Rows.Insert(fullIndex, row);
                }
            }
        }
        #endregion

        /// <summary>
        /// Select the row in tuning panel which related to the row user selects in object compare panel
        /// </summary>
        public void SetFWObjectOffset(string FWName, string PKStr)
        {
            // GridAndFWObjectMapping picks the grid for FWName, and rows are matched on the text
            // of their first cell. That is the object key in the object grids and nIndex in the
            // NAT policy grid. The first match is activated and scrolled into view; if nothing
            // matches, the grid is left as it is.
            SuperGridControl panelCurrent = this.GridAndFWObjectMapping(FWName);
            foreach (GridRow row in panelCurrent.PrimaryGrid.Rows)
            {
                if (row.Cells[0].Value.ToString() == PKStr)
                {
                    row.SetActive(true);
                    row.EnsureVisible();    // Show the row, make it in the center of grid panel
                    break;
                }
            }
        }
    }
}
