/*
 * Holds the tuning control's fields and the methods that fill its network-object grids. The
 * constructor builds the designer controls and the NAT tabs, then creates the presenter with this
 * control as its view. It then loads the conversion output and NAT data, and sets up the domain
 * selector and the licence-dependent buttons. The presenter calls back into the UpdateView
 * methods. Each of these makes its grid the one on show, clears the rows and adds one row per
 * object, ending with the policy reference count and the object scope as an int. The address and
 * group views follow a given name order only when its count matches the number of objects.
 */
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.SuperGrid;
using DevComponents.Editors;
using DalneTec.Forms;
using DalneTec.Model;
using DalneTec.Model.Tuning;
using DalneTec.Presenter;
using DalneTec.View;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace DalneTec.Controls
{
    public partial class TuningPanel : UserControl, ITuningView
    {
        /// <summary>
        /// Created in the constructor with this control as its ITuningView. The grid code below
        /// also calls back into it, for example to get the physical interfaces for the VLAN combo.
        /// </summary>
        private TuningPresenter _presenter;
        private AddressGroupEditForm _addressGroupEditForm;
        private ServiceGroupEditForm _serviceGroupEditForm;
        private ScheduleGroupEditForm _scheduleGroupEditForm;
        private ZoneEditForm _zoneEditForm;
        private PolicyEditForm _policyEditForm;
        private DayOfWeekEditForm _dayOfWeekEditForm;
        private SuperGridControl _ActiveFWGrid;
        private string NatTabColumnClick;
        private int NatTabIndex;
        private TabControlPanel tabPIXSourceNatControlPanel;
        private TabControlPanel tabPIXDestinationNatControlPanel;
        private TabControlPanel tabPIXStaticNatControlPanel;
        private TabItem tabPIXSourceNat;
        private TabItem tabPIXDestinationNat;
        private TabItem tabPIXStaticNat;
        private SuperGridControl sgCiscoPIXSourceNat;
        private SuperGridControl sgCiscoPIXDestinationNat;
        private SuperGridControl sgCiscoPIXStaticNat;
        private TabControlPanel tabASADynamicNatControlPanel;
        private TabControlPanel tabASAStaticNatControlPanel;
        private TabControlPanel tabASATwiceNatControlPanel;
        private TabItem tabASADynamicNat;
        private TabItem tabASAStaticNat;
        private TabItem tabASATwiceNat;
        private SuperGridControl sgCiscoASADynamicNat;
        private SuperGridControl sgCiscoASAStaticNat;
        private SuperGridControl sgCiscoASATwiceNat;
        private TabControlPanel tabIOSDynamicNatControlPanel;
        private TabControlPanel tabIOSStaticNatControlPanel;
        private TabItem tabIOSDynamicNat;
        private TabItem tabIOSStaticNat;
        private SuperGridControl sgCiscoIOSDynamicNat;
        private SuperGridControl sgCiscoIOSStaticNat;
        private TabControlPanel tabCKPHostHideNatControlPanel;
        private TabControlPanel tabCKPHostStaticNatControlPanel;
        private TabControlPanel tabCKPNetworkHideNatControlPanel;
        private TabControlPanel tabCKPNetworkStaticNatControlPanel;
        private TabControlPanel tabCKPRuleNatControlPanel;
        private TabItem tabCKPHostHideNat;
        private TabItem tabCKPHostStaticNat;
        private TabItem tabCKPNetworkHideNat;
        private TabItem tabCKPNetworkStaticNat;
        private TabItem tabCKPRuleNat;
        private SuperGridControl sgCKPHostHideNat;
        private SuperGridControl sgCKPHostStaticNat;
        private SuperGridControl sgCKPNetworkHideNat;
        private SuperGridControl sgCKPNetworkStaticNat;
        private SuperGridControl sgCKPRuleNat;
        private ContextMenuStrip menuCKPHideNatStrip;
        private ToolStripMenuItem disableNetworkHideNatItem;
        private ToolStripMenuItem copyNetworkHideNatItem;
        private TabControlPanel tabSWRuleNatControlPanel;
        private TabItem tabSWRuleNat;
        private SuperGridControl sgSWRuleNat;
        private TabControlPanel tabPARuleNatControlPanel;
        private TabItem tabPARuleNat;
        private SuperGridControl sgPARuleNat;
        private ITracableNATMerge _traceableNatPan;
        private bool isInTask;
        private System.ComponentModel.IContainer components;
        private TableLayoutPanel tableLayoutPanel2;
        private Bar bar1;
        private ButtonItem tbGenerate;
        private Bar barToolbar;
        private ButtonItem tbHome;
        private ButtonItem tbHelp;
        private ButtonItem btnBack;
        private NavigationPane navigationPane1;
        private NavigationPanePanel navigationPanePanel1;
        private TreeView treeView1;
        private ButtonItem buttonItem1;
        private NavigationPanePanel navigationPanePanel3;
        private NavigationPanePanel navigationPanePanel2;
        private TreeView treeView2;
        private ButtonItem buttonItem2;
        private ImageList imageList1;
        private DevComponents.DotNetBar.TabControl tabControl1;
        private TabControlPanel tabControlPanel1;
        private TabItem tabPolicy;
        private TabControlPanel tabControlPanel2;
        private SplitContainer splitContainer1;
        private TabItem tabNATConversion;
        private TabControlPanel tabControlPanel3;
        private TabItem tabConversionLog;
        private TabControlPanel tabControlPanel5;
        private TabItem tabItem2;
        private SplitContainer splitContainer2;
        private SuperGridControl sgInterface;
        private SuperGridControl sgZone;
        private SuperGridControl sgAddressIP;
        private SuperGridControl sgAddressRange;
        private SuperGridControl sgAddressDomain;
        private SuperGridControl sgAddressGroup;
        private SuperGridControl sgPolicy;
        private DevComponents.DotNetBar.TabControl tabControl2;
        private TabControlPanel tabControlPanel7;
        private TabItem tabSourceNAT;
        private TabControlPanel tabControlPanel4;
        private TabItem tabNATRule;
        private TabControlPanel tabControlPanel6;
        private TabItem tabStaticNAT;
        private TabControlPanel tabControlPanel8;
        private TabItem tabDestinationNAT;
        private SuperGridControl sgStaticNAT;
        private SuperGridControl sgSourceNAT;
        private SuperGridControl sgDestinationNAT;
        private SuperGridControl sgNATRule;
        private SuperGridControl sgServiceTCPUDP;
        private SuperGridControl sgServiceICMP;
        private SuperGridControl sgServiceProtocol;
        private SuperGridControl sgServiceGroup;
        private SuperGridControl sgScheduleOnce;
        private SuperGridControl sgScheduleRecur;
        private SuperGridControl sgScheduleGroup;
        private SuperGridControl sgIPPool;
        private SuperGridControl sgVIP;
        private SuperGridControl sgNATPolicy;
        private SuperGridControl sgConversionLog;
        private SuperGridControl sgLogTest;
        private SuperTooltip superTooltip1;
        private DevComponents.DotNetBar.Controls.CircularProgress circularProgress1;
        private TreeView treeViewPolicyPackage1;
        private TreeView treeViewPolicyPackage;
        private TableLayoutPanel tableLayoutPanel1;
        private NavigationPane navigationPane2;
        private NavigationPanePanel navigationPanePanel4;
        private ButtonItem buttonPolicyPackage;
        private TableLayoutPanel tableLayoutPanel3;
        private ButtonItem buttonItem3;
        /// <summary>
        /// Filled in the constructor with every domain from ConverterManager, and preselected with
        /// the current domain.
        /// </summary>
        private ComboBoxItem cbADOM;
        /// <summary>
        /// Shown only while the product is not activated. The two CSV buttons take the opposite
        /// visibility, so they show only when activated.
        /// </summary>
        private ButtonItem btnBuy;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem newToolStripMenuItem;
        private ToolStripMenuItem newHeaderToolStripMenuItem;
        private ToolStripMenuItem newFooterToolStripMenuItem;
        private ToolStripMenuItem policyIndexStripMenuItem1;
        private ButtonItem btnImport;
        private ButtonItem buttonItem5;
        private ButtonItem btnExport;
        private LabelItem lblVdom;
        private ButtonItem btnGotoOutput;
        private ToolStripMenuItem deletePolicyToolStripMenuItem;
        private ButtonItem btnExportCSV;
        private ButtonItem btnImportCSV;

        /// <summary>
        /// Set once from the constructor argument; the private setter keeps other classes from
        /// replacing it.
        /// </summary>
        public SlidePanels _preWizard { get; private set; }
        public TuningPanel(SlidePanels preWizard)
        {
            // Must run first, because every control touched below, such as cbADOM, btnBuy and the
            // grids, is created here.
            InitializeComponent();
            // The NAT tabs are built before the presenter exists and before ShowSupportFeature
            // runs further down. This way their grids are in place when the NAT data is loaded.
            CreateNatTabs();

            // The presenter is created only after all controls exist, since it receives this view
            // and may call the UpdateView methods on it.
            _presenter = new TuningPresenter(this);
            InitializeControlsStyle();
            this._preWizard = preWizard;
            // These event-handler-shaped methods are called directly, with this control as sender
            // and a fresh EventArgs. The packages and objects are loaded before the NAT data.
            this.LoadConvertOutput(this, new EventArgs());
            this.ShowSupportFeature(this, new EventArgs());
            this.cbADOM.Items.AddRange(ConverterManager.Instance.GetAllDomains().ToArray());
            this.cbADOM.SelectedItem = ConverterManager.Instance.GetCurrentDomain();
            // The comparison with "Global" is exact and case-sensitive. Only a domain named
            // exactly "Global" switches the policy add menu into its global mode.
            SetPolicyAddMenuView(this.cbADOM.SelectedItem.ToString() == "Global");

            btnBuy.Visible = !ConverterManager.Instance.IsActivated;
            btnImportCSV.Visible = !btnBuy.Visible;
            btnExportCSV.Visible = !btnBuy.Visible;
        }

        /// <summary>
        /// No object grid is shown until a node of the object tree is chosen.
        /// </summary>
        private void InitializeControlsStyle()
        {
            ShowNetworkObjectGrid(null);
        }

        /// <summary>
        /// Loads the packages and objects of the conversion, as after a JSON import.
        /// </summary>
        private void LoadConvertOutput(object sender, EventArgs e)
        {
            PolicyPackageLoadEvent(sender, e);
            FirewallObjectLoadEvent(sender, e);
        }

        /// <summary>
        /// Loads the NAT review of the source vendor into the NAT tabs.
        /// </summary>
        private void ShowSupportFeature(object sender, EventArgs e)
        {
            NatObjectLoadEvent(sender, e);
        }

        /// <summary>
        /// Rows are added in list order, one per interface. The eleven cells must match the grid's
        /// column order, ending with the reference count as a string and the scope as an int.
        /// </summary>
        public void UpdateViewInterface(List<FInterface> Interfaces)
        {
            ShowNetworkObjectGrid(sgInterface);
            DevComponents.DotNetBar.SuperGrid.GridPanel panel = this.sgInterface.PrimaryGrid;
            panel.Rows.Clear();
            foreach (var intf in Interfaces)
            {
                var defaultVLValue = intf.VlanID;
                // The VLAN cell is null, so it shows blank, for physical, loopback and tunnel
                // interfaces. For other types an empty VlanID shows as "0". For example, IType
                // "vlan" with VlanID "" gives "0", while "physical" with VlanID "10" gives null.
                if (intf.IType == "physical" || intf.IType == "loopback" || intf.IType == "tunnel")
                    defaultVLValue = null;
                else if (defaultVLValue == "")
                    defaultVLValue = "0";
                // The count stays 0 when the interface has no ReferencedPolicy entry for the
                // current domain. Otherwise it counts only the references within
                // SelectedPolicyPackage.
                int refCount = 0;
                if(intf.ReferencedPolicy.ContainsKey(ConverterManager.Instance.GetCurrentDomain()))
                {
                    refCount = intf.GetReferencedPolicyCount(ConverterManager.Instance.GetCurrentDomain(), SelectedPolicyPackage);
                }
                panel.Rows.Add(new DevComponents.DotNetBar.SuperGrid.GridRow(new object[]{ 
                    intf.nIndex, 
                    intf.MappedName, 
                    intf.OrigName, 
                    intf.IP, 
                    intf.Mask, 
                    intf.Status, 
                    intf.IType,
                    defaultVLValue, 
                    intf.VlanIntf,
                    refCount.ToString(),
                    (int)intf.objectScope
                                      
                }));
            }
            (panel.Columns["VlanIntf"].EditControl as DevComponents.DotNetBar.SuperGrid.GridComboBoxExEditControl).Items.Clear();
            (panel.Columns["VlanIntf"].EditControl as DevComponents.DotNetBar.SuperGrid.GridComboBoxExEditControl).Items.AddRange(this._presenter.GetAllPhysicalInterface().ToArray());
        }
        /// <summary>
        /// A null dictionary leaves the zone grid shown but empty. Rows follow the dictionary's
        /// enumeration order, with the key as the zone name.
        /// </summary>
        public void UpdateViewZone(Dictionary<string, Zone> Zones)
        {
            ShowNetworkObjectGrid(sgZone);
            DevComponents.DotNetBar.SuperGrid.GridPanel panel = this.sgZone.PrimaryGrid;
            panel.Rows.Clear();
            if (Zones != null)
            {
                foreach (var item in Zones)
                {
                    Zone item1 = item.Value;
                    // Each member name is followed by "; ", including the last one. For example,
                    // interfaces port1 and port2 give "port1; port2; ", and a null or empty list
                    // gives "".
                    string Intfs = "";
                    if (item1.InterfaceList != null)
                    {
                        foreach (var intf in item1.InterfaceList)
                        {
                            Intfs = Intfs + intf + "; ";
                        }
                    }
                    // Same rule as for interfaces: 0 unless the zone has references recorded for
                    // the current domain, then the count within the selected package.
                    int refCount = 0;
                    if (item1.ReferencedPolicy.ContainsKey(ConverterManager.Instance.GetCurrentDomain()))
                    {
                        refCount = item1.GetReferencedPolicyCount(ConverterManager.Instance.GetCurrentDomain(), SelectedPolicyPackage);
                    }
                    panel.Rows.Add(new DevComponents.DotNetBar.SuperGrid.GridRow(new object[]{ 
                    item.Key.ToString(), item1.IntraZone, Intfs, refCount.ToString(), (int)item1.objectScope
                }));
                }
            }
        }
        /// <summary>
        /// A null dictionary gives an empty grid. Each row has seven cells: name, IP, netmask,
        /// mapped interface, comment, reference count and scope.
        /// </summary>
        public void UpdateViewAddressIP(Dictionary<string, Address> AddressesIP, List<string> AddrIPOrder)
        {
            ShowNetworkObjectGrid(sgAddressIP);            
            DevComponents.DotNetBar.SuperGrid.GridPanel panel = this.sgAddressIP.PrimaryGrid;
            panel.Rows.Clear();
            if (AddressesIP != null)
            {
                // The order list is used only when it is non-null and has exactly as many names as
                // the dictionary has entries. Otherwise rows follow the dictionary's enumeration
                // order.
                if (AddrIPOrder != null && AddrIPOrder.Count == AddressesIP.Count())
                {
                    foreach (string name in AddrIPOrder)
                    {
                        // Names not found in the dictionary are skipped, not added. So with 3
                        // addresses and an order list of 3 names, one of them unknown, only 2 rows
                        // appear. A name repeated in the list would add its row twice.
                        if (AddressesIP.ContainsKey(name))
                        {
                            int refCount = 0;
                            var item = AddressesIP[name];

                            // The ReferencedPolicy lookup is keyed by the current domain. Without
                            // an entry the row shows 0 references.
                            if (item.ReferencedPolicy.ContainsKey(ConverterManager.Instance.GetCurrentDomain()))
                            {
                                refCount = item.GetReferencedPolicyCount(ConverterManager.Instance.GetCurrentDomain(), SelectedPolicyPackage);
                            }
                            panel.Rows.Add(new DevComponents.DotNetBar.SuperGrid.GridRow(new object[] {
                                name, item.IP, item.Netmask, item.MappedIntf, item.Comment, refCount.ToString(), (int)item.objectScope}));
                        }
                    }
                }
                else
                {
                    // The fallback when no order list fits: the key gives the name column, and the
                    // cells match the ordered branch exactly.
                    foreach (var item in AddressesIP)
                    {
                        Address item1 = item.Value;

                        int refCount = 0;
                        if (item1.ReferencedPolicy.ContainsKey(ConverterManager.Instance.GetCurrentDomain()))
                        {
                            refCount = item1.GetReferencedPolicyCount(ConverterManager.Instance.GetCurrentDomain(), SelectedPolicyPackage);
                        }
                        panel.Rows.Add(new DevComponents.DotNetBar.SuperGrid.GridRow(new object[]{
                        item.Key.ToString(), item1.IP, item1.Netmask, item1.MappedIntf, item1.Comment, refCount.ToString(), (int)item1.objectScope}));
                    }
                }
            }
        }
        /// <summary>
        /// Mirrors UpdateViewAddressIP, with six cells: name, start IP, end IP, mapped interface,
        /// reference count and scope. The range grid has no comment column.
        /// </summary>
        public void UpdateViewAddressRange(Dictionary<string, AddressRange> AddressesRange, List<string> AddrRangeOrder)
        {
            ShowNetworkObjectGrid(sgAddressRange);
            DevComponents.DotNetBar.SuperGrid.GridPanel panel = this.sgAddressRange.PrimaryGrid;
            panel.Rows.Clear();
            if (AddressesRange != null)
            {
                // As with IP addresses, the order list applies only when its count equals the
                // range count. Names missing from the dictionary are dropped silently.
                if (AddrRangeOrder != null && AddrRangeOrder.Count == AddressesRange.Count)
                {
                    foreach (string name in AddrRangeOrder)
                    {
                        if (AddressesRange.ContainsKey(name))
                        {
                            int refCount = 0;
                            var item = AddressesRange[name];

                            if (item.ReferencedPolicy.ContainsKey(ConverterManager.Instance.GetCurrentDomain()))
                            {
                                refCount = item.GetReferencedPolicyCount(ConverterManager.Instance.GetCurrentDomain(), SelectedPolicyPackage);
                            }
                            panel.Rows.Add(new DevComponents.DotNetBar.SuperGrid.GridRow(new object[] {
                                name, item.IPStart, item.IPEnd, item.MappedIntf, refCount.ToString(), (int)item.objectScope}));
                        }
                    }
                }
                else
                {
                    // Unordered fallback, in dictionary enumeration order, with the same cell
                    // layout as the ordered branch.
                    foreach (var item in AddressesRange)
                    {
                        int refCount = 0;
                        AddressRange item1 = item.Value;
                        if (item1.ReferencedPolicy.ContainsKey(ConverterManager.Instance.GetCurrentDomain()))
                        {
                            refCount = item1.GetReferencedPolicyCount(ConverterManager.Instance.GetCurrentDomain(), SelectedPolicyPackage);
                        }
                        panel.Rows.Add(new DevComponents.DotNetBar.SuperGrid.GridRow(new object[]{
                        item.Key.ToString(), item1.IPStart, item1.IPEnd, item1.MappedIntf, refCount.ToString(), (int)item1.objectScope}));
                    }
                }
            }
        }
        /// <summary>
        /// Mirrors the IP and range views, with five cells: name, domain, mapped interface,
        /// reference count and scope.
        /// </summary>
        public void UpdateViewAddressDomain(Dictionary<string, AddressDomain> AddressesDomain, List<string> AddrDomainOrder)
        {
            ShowNetworkObjectGrid(sgAddressDomain);
            DevComponents.DotNetBar.SuperGrid.GridPanel panel = this.sgAddressDomain.PrimaryGrid;
            panel.Rows.Clear();
            if (AddressesDomain != null)
            {
                // Same count-match rule before the domain order list is used; unknown names are
                // skipped.
                if (AddrDomainOrder != null && AddrDomainOrder.Count == AddressesDomain.Count)
                {
                    foreach (string name in AddrDomainOrder)
                    {
                        if (AddressesDomain.ContainsKey(name))
                        {
                            int refCount = 0;
                            var item = AddressesDomain[name];

                            if (item.ReferencedPolicy.ContainsKey(ConverterManager.Instance.GetCurrentDomain()))
                            {
                                refCount = item.GetReferencedPolicyCount(ConverterManager.Instance.GetCurrentDomain(), SelectedPolicyPackage);
                            }
                            panel.Rows.Add(new DevComponents.DotNetBar.SuperGrid.GridRow(new object[] {
                                name, item.Domain, item.MappedIntf, refCount.ToString(), (int)item.objectScope}));
                        }
                    }
                }
                else
                {
                    // Fallback in dictionary enumeration order; the key is written as the name
                    // cell.
                    foreach (var item in AddressesDomain)
                    {
                        int refCount = 0;
                        var item1 = item.Value;

                        if (item1.ReferencedPolicy.ContainsKey(ConverterManager.Instance.GetCurrentDomain()))
                        {
                            refCount = item1.GetReferencedPolicyCount(ConverterManager.Instance.GetCurrentDomain(), SelectedPolicyPackage);
                        }
                        panel.Rows.Add(new DevComponents.DotNetBar.SuperGrid.GridRow(new object[]{
                        item.Key.ToString(), item1.Domain, item1.MappedIntf, refCount.ToString(), (int)item1.objectScope}));
                    }
                }
            }
        }
        /// <summary>
        /// The groups come as a list, not a dictionary, so the ordered branch finds each named
        /// group by scanning the whole list. The member list is turned into a single cell by
        /// GetListStr.
        /// </summary>
        public void UpdateViewAddressGroup(List<AddressGroup> AddressGroups, List<string> AddrGroupOrder)
        {
            ShowNetworkObjectGrid(sgAddressGroup);
            DevComponents.DotNetBar.SuperGrid.GridPanel panel = this.sgAddressGroup.PrimaryGrid;
            panel.Rows.Clear();
            if (AddressGroups != null)
            {
                // The order is applied only when the number of names equals the number of groups.
                // Otherwise groups appear in list order.
                if(AddrGroupOrder != null && AddrGroupOrder.Count == AddressGroups.Count)
                {
                    foreach (var name in AddrGroupOrder)
                    {
                        // A linear search for each ordered name, so the cost grows with names
                        // times groups. A name that matches no group adds no row.
                        foreach (var item in AddressGroups)
                        {
                            if (item.Name == name)
                            {
                                int refCount = 0;
                                if (item.ReferencedPolicy.ContainsKey(ConverterManager.Instance.GetCurrentDomain()))
                                {
                                    refCount = item.GetReferencedPolicyCount(ConverterManager.Instance.GetCurrentDomain(), SelectedPolicyPackage);
                                }
                                panel.Rows.Add(new DevComponents.DotNetBar.SuperGrid.GridRow(new object[]{item.Name, GetListStr(item.MemberList), refCount.ToString(), (int)item.objectScope}));
                                // The break stops at the first group with that name. If two groups
                                // share a name, only the earlier one in the list is shown for it.
                                break;
                            }
                        }
                    }
                }
                else
                {
                    // Unordered fallback, in list order, with the same four cells: name, members,
                    // reference count and scope.
                    foreach (var item in AddressGroups)
                    {
                        int refCount = 0;
                        if (item.ReferencedPolicy.ContainsKey(ConverterManager.Instance.GetCurrentDomain()))
                        {
                            refCount = item.GetReferencedPolicyCount(ConverterManager.Instance.GetCurrentDomain(), SelectedPolicyPackage);
                        }
                        panel.Rows.Add(new DevComponents.DotNetBar.SuperGrid.GridRow(new object[]{item.Name, GetListStr(item.MemberList), refCount.ToString(), (int)item.objectScope}));
                    }
                }                
            }
        }
    }
}
