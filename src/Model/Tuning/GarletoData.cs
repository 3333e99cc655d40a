/*
 * Holds the data carriers for parsed and tuned configuration, plus the event-argument types that
 * move edits between grids and the main form. ConfigurationCollection is the central container:
 * its constructor allocates most section collections, and HasContent reports whether any checked
 * section holds data. The small classes such as SessionHelper, VdomLink and DHCPServ are property
 * bags with no behaviour. The EventArgs classes only copy their constructor arguments into
 * properties, and some build a LogInfo string that joins fields with double underscores. Nothing
 * in the file keeps shared state or needs calls in a set order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using ICSharpCode.SharpZipLib.Zip;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using DevComponents.DotNetBar;
using DalneTec.Model.Tuning;

namespace DalneTec.Model.Tuning
{
    /// <summary>
    /// Holds one session-helper entry as four strings. ConfigurationCollection.SessionHelper stores
    /// these in a dictionary keyed by string. The empty constructor leaves every property null
    /// until a caller assigns it.
    /// </summary>
    public class SessionHelper
    {
        public String ServiceObject { get; set; }
        public String Name { get; set; }
        public String Port { get; set; }
        public String Protocol { get; set; }

        public SessionHelper()
        {
        }
    }

    /// <summary>
    /// Pairs a trust address with its netmask, both kept as raw strings with no format check.
    /// ConfigurationCollection.TrustHost keeps a list of these.
    /// </summary>
    public class TrustHostIP
    {
        public String TrustIP { get; set; }
        public String Netmask { get; set; }

        public TrustHostIP()
        {
        }
    }

    /// <summary>
    /// Describes a link between two VDOMs, with one name for each end. DefaultValue("") is only
    /// metadata read by serializers or designers; it does not set the property, so a freshly built
    /// VdomLink still has null in all five strings.
    /// </summary>
    public class VdomLink
    {
        [DefaultValue("")]
        public String Name { get; set; }

        [DefaultValue("")]
        public String Vdom0 { get; set; }

        [DefaultValue("")]
        public String Vdom1 { get; set; }

        [DefaultValue("")]
        public String VdomLinkName0 { get; set; }

        [DefaultValue("")]
        public String VdomLinkName1 { get; set; }

        public VdomLink()
        {
        }
    }
    /// <summary>
    /// Names a policy target by Name and IP. ConfigurationCollection.FirewallTarget keys these by
    /// string.
    /// </summary>
    public class Firewall
    {
        public String Name { get; set; }
        public String IP { get; set; }

        public Firewall()
        {
        }
    }

    /// <summary>
    /// Groups targets by member name. The constructor does not create MemberList, so it is null
    /// until assigned, and a caller must allocate it before calling Add.
    /// </summary>
    public class FirewallGroup
    {
        public String Name { get; set; }
        public List<String> MemberList { get; set; }

        public FirewallGroup()
        {
        }
    }

    /// <summary>
    /// Holds one reservation, three strings for name, IP and MAC.
    /// ConfigurationCollection.DHCPReserved keeps them as a list, not keyed by name, so duplicate
    /// entries are possible.
    /// </summary>
    public class DHCPResvd
    {
        public String Name { get; set; }
        public String IP { get; set; }
        public String MAC { get; set; }

        public DHCPResvd()
        {
        }
    }

    /// <summary>
    /// Holds one server's settings as strings. Name has no DefaultValue attribute while the other
    /// scalar strings do. As with VdomLink, the attribute does not initialise anything, so all
    /// values and all four lists start out null.
    /// </summary>
    public class DHCPServ
    {
        public String Name { get; set; }
        [DefaultValue("")]
        public String Id { get; set; }
        [DefaultValue("")]
        public String Interface { get; set; }
        [DefaultValue("")]
        public String ServerType { get; set; }
        [DefaultValue("")]
        public String Gateway { get; set; }
        [DefaultValue("")]
        public String Lease { get; set; }
        [DefaultValue("")]
        public String Status { get; set; }
        [DefaultValue("")]
        public String StartIP { get; set; }
        [DefaultValue("")]
        public String EndIP { get; set; }
        [DefaultValue("")]
        public String Netmask { get; set; }
        [DefaultValue("")]
        public String DNSServer1 { get; set; }
        [DefaultValue("")]
        public String DNSServer2 { get; set; }
        [DefaultValue("")]
        public String DNSServer3 { get; set; }
        [DefaultValue("")]
        public String WinsServer1 { get; set; }
        [DefaultValue("")]
        public String WinsServer2 { get; set; }
        [DefaultValue("")]
        public String Domain { get; set; }
        /// <summary>
        /// The four list properties are never allocated here; callers must create each list before
        /// adding entries to it.
        /// </summary>
        public List<String> IPRangeList { get; set; }
        public List<String> ExcludeRangeList { get; set; }
        public List<String> ReservedIPList { get; set; }
        public List<String> ReservedMacList { get; set; }

        public DHCPServ()
        {
        }
    }

    /// <summary>
    /// Specialises BaseAddressCollection for IPPool over a dictionary the caller supplies.
    /// </summary>
    public class IPPoolCollection : BaseAddressCollection<IPPool>
    {
        public IPPoolCollection(Dictionary<String, IPPool> c) : base(c)
        {
            // The base constructor runs before this line, so any base-class code that reads
            // FWObjNameLen during construction sees the base's value, not this constant.
            FWObjNameLen = Constants.GALDAVIA_IPPOOL_NAME_LEN;
        }
    }

    /// <summary>
    /// Holds every parsed section of one configuration. Most sections are dictionaries keyed by
    /// object name; groups, routes and interfaces are lists. All properties are publicly settable,
    /// so any of them may be replaced with null later, and HasContent guards against that.
    /// </summary>
    public class ConfigurationCollection
    { //Used to store parsed, tuned configuration
        /// <summary>
        /// Allocates empty collections and router objects for most sections. Several properties are
        /// left null here: VdomMapping, Policies, Concentrator, DHCPReserved, DHCPServer, SNMPInfo,
        /// VPNVPDN, Global, DNS, HA and NTP. Code that reads them must check for null or assign
        /// them first.
        /// </summary>
        public ConfigurationCollection()
        {
            Vdoms = new List<string>();
            Interfaces = new List<FInterface>();
            LinkMonitor = new Dictionary<string, LinkMonitor>();
            Zones = new Dictionary<string, Zone>();
            AddressesIP = new Dictionary<string, Address>();
            AddressesRange = new Dictionary<string, AddressRange>();
            AddressesDomain = new Dictionary<string, AddressDomain>();
            AddressesGeography = new Dictionary<string, AddressGeography>();
            AddressesMulticast = new Dictionary<string, AddressMulticast>();
            AddressGroups = new List<AddressGroup>();

            Addresses6 = new Dictionary<string, Address6>();
            AddressesRange6 = new Dictionary<string, AddressRange6>();
            AddressGroups6 = new List<AddressGroup6>();

            ServicesTCPUDP = new Dictionary<string, ServiceTCPUDP>();
            ServicesICMP = new Dictionary<string, ServiceICMP>();
            ServicesProtocol = new Dictionary<string, ServiceOther>();
            ServiceGroups = new List<ServiceGroup>();
            SchedulesOnce = new Dictionary<string, ScheduleOnce>();
            SchedulesRecur = new Dictionary<string, ScheduleRecur>();
            ScheduleGroups = new Dictionary<string, ScheduleGroup>();
            VIPs = new Dictionary<string, VIP>();
            VIPGroups = new List<VIPGroup>();
            IPPools = new Dictionary<string, IPPool>();
            Radiuses = new Dictionary<string, Radiuse>();
            Tacacses = new Dictionary<string, Tacacs>();
            LDAPs = new Dictionary<string, Ldap>();
            Users = new Dictionary<string, UserLocal>();
            UsersClass = new Dictionary<string, UserClassType>();
            SyslogHosts = new Dictionary<string, SyslogHostType>();
            SNMPCommunity = new Dictionary<string, SNMPCommunityType>();
            UserGroups = new Dictionary<string, UserGroup>();
            UserGroupsMatch = new Dictionary<string, UserGroupMatch>();
            PolicyPackages = new Dictionary<string, List<PolicyOrg>>();
            MulticastPolicies = new List<MulticastPolicy>();
            MulticastPolicyPackages = new Dictionary<string, List<MulticastPolicy>>();
            VPNPhase1 = new Dictionary<string, VPNPh1>();
            VPNPhase2 = new Dictionary<string, VPNPh2>();
            VPNManual = new Dictionary<string, VPNMan>();
            VPNFortiClient = new Dictionary<string, VPN_FORTICLIENT>();
            TrustHost = new List<TrustHostIP>();
            StaticRoute = new List<Route>();
            RoutePolicy = new List<RoutePolicy>();
            PrefixList = new Dictionary<string, PrefixList>();
            PrefixList6 = new Dictionary<string, PrefixList>();
            AccessList = new Dictionary<string, AccessList>();
            AccessList6 = new Dictionary<string, AccessList>();
            CommunityList = new Dictionary<string, CommunityList>();
            RouteMap = new Dictionary<string, RouteMap>();
            FirewallTarget = new Dictionary<string, Firewall>();
            FirewallGroupTarget = new Dictionary<string, FirewallGroup>();
            VdomLink = new Dictionary<string, VdomLink>();
            SessionHelper = new Dictionary<string, SessionHelper>();
            RouterBGP = new RouterBGP();
            RouterOSPF = new RouterOSPF();
            RouterISIS = new RouterISIS();
            RouterMulticast = new RouterMulticast();
            CentralNATTable = new List<CentralNAT>();
            AppCtrlRPCs = new Dictionary<string, AppCtrlRPC>();
            AppCtrlRPCEntries = new Dictionary<string, AppCtrlRPCEntry>();
            RawObjectCounter = new Dictionary<string, RawObjCounter>();
            ObjectSort = new Dictionary<string, List<string>>();
        }

        /// <summary>
        /// Returns true as soon as any checked section is non-null and non-empty, and false only if
        /// every check fails. Collections are tested with Count &gt; 0. Single-object sections such
        /// as SNMPInfo, Global and DNS defer to their own HasContent. For example, a fresh instance
        /// with one entry added to ServicesICMP returns true at that check and skips all the later
        /// ones.
        /// </summary>
        public bool HasContent()
        {
            if ((Interfaces != null) && (Interfaces.Count > 0))
                return true;
            if ((Zones != null) && (Zones.Count > 0))
                return true;
            if ((AddressesIP != null) && (AddressesIP.Count > 0))
                return true;
            if ((AddressesRange != null) && (AddressesRange.Count > 0))
                return true;
            if ((AddressesDomain != null) && (AddressesDomain.Count > 0))
                return true;
            if ((AddressesGeography != null) && (AddressesGeography.Count > 0))
                return true;
            if ((AddressGroups != null) && (AddressGroups.Count > 0))
                return true;
            if ((ServicesTCPUDP != null) && (ServicesTCPUDP.Count > 0))
                return true;
            if ((ServicesICMP != null) && (ServicesICMP.Count > 0))
                return true;
            if ((ServicesProtocol != null) && (ServicesProtocol.Count > 0))
                return true;
            if ((ServiceGroups != null) && (ServiceGroups.Count > 0))
                return true;
            if ((SchedulesOnce != null) && (SchedulesOnce.Count > 0))
                return true;
            if ((SchedulesRecur != null) && (SchedulesRecur.Count > 0))
                return true;
            if ((ScheduleGroups != null) && (ScheduleGroups.Count > 0))
                return true;
            // Policies is not allocated by the constructor, so on a fresh instance this check sees
            // null and falls through.
            if ((Policies != null) && (Policies.Count > 0))
                return true;
            if ((PolicyPackages != null) && (PolicyPackages.Count > 0))
                return true;
            if ((MulticastPolicies != null) && (MulticastPolicies.Count > 0))
                return true;
            if ((MulticastPolicyPackages != null) && (MulticastPolicyPackages.Count > 0))
                return true;
            if ((IPPools != null) && (IPPools.Count > 0))
                return true;
            if ((VIPs != null) && (VIPs.Count > 0))
                return true;
            if ((VIPGroups != null) && (VIPGroups.Count > 0))
                return true;
            if ((Radiuses != null) && (Radiuses.Count > 0))
                return true;
            if ((Tacacses != null) && (Tacacses.Count > 0))
                return true;
            if ((LDAPs != null) && (LDAPs.Count > 0))
                return true;
            if ((Users != null) && (Users.Count > 0))
                return true;
            if ((UsersClass != null) && (UsersClass.Count > 0))
                return true;
            if ((SyslogHosts != null) && (SyslogHosts.Count > 0))
                return true;
            // SNMPInfo is a single object rather than a collection, so emptiness is decided by its
            // own HasContent, and a null value counts as no content.
            if (SNMPInfo != null && SNMPInfo.HasContent())
                return true;
            if ((SNMPCommunity != null) && (SNMPCommunity.Count > 0))
                return true;
            if ((UserGroups != null) && (UserGroups.Count > 0))
                return true;
            if ((UserGroupsMatch != null) && (UserGroupsMatch.Count > 0))
                return true;
            if ((StaticRoute != null) && (StaticRoute.Count > 0))
                return true;
            if ((VPNPhase1 != null) && (VPNPhase1.Count > 0))
                return true;
            if ((VPNPhase2 != null) && (VPNPhase2.Count > 0))
                return true;
            if ((VPNManual != null) && (VPNManual.Count > 0))
                return true;
            // Concentrator, DHCPReserved and DHCPServer start null, so these three checks only
            // matter once a parser has assigned them.
            if ((Concentrator != null) && (Concentrator.Count > 0))
                return true;
            if ((DHCPReserved != null) && (DHCPReserved.Count > 0))
                return true;
            if ((DHCPServer != null) && (DHCPServer.Count > 0))
                return true;
            if ((FirewallTarget != null) && (FirewallTarget.Count > 0))
                return true;
            if ((FirewallGroupTarget != null) && (FirewallGroupTarget.Count > 0))
                return true;
            if (VPNVPDN != null && VPNVPDN.HasContent())
                return true;
            if (Global != null && Global.HasContent())
                return true;
            if (DNS != null && DNS.HasContent())
                return true;
            if (HA != null && HA.HasContent())
                return true;
            if (NTP != null && NTP.HasContent())
                return true;
            if ((CentralNATTable != null) && (CentralNATTable.Count > 0))
                return true;
            if ((VdomLink != null) && (VdomLink.Count > 0))
                return true;
            if ((SessionHelper != null) && (SessionHelper.Count > 0))
                return true;
            if ((AppCtrlRPCs != null) && (AppCtrlRPCs.Count > 0))
                return true;
            if ((AppCtrlRPCEntries != null) && (AppCtrlRPCEntries.Count > 0))
                return true;
            // A populated RawObjectCounter alone is enough to make the configuration count as
            // having content, even if every object section is empty.
            if ((RawObjectCounter != null) && (RawObjectCounter.Count > 0))
                return true;
            if ((TrustHost != null) && (TrustHost.Count > 0))
                return true;
            if ((PrefixList != null) && (PrefixList.Count > 0))
                return true;
            if ((PrefixList6 != null) && (PrefixList6.Count > 0))
                return true;
            if ((AccessList != null) && (AccessList.Count > 0))
                return true;
            if ((AccessList6 != null) && (AccessList6.Count > 0))
                return true;
            if ((CommunityList != null) && (CommunityList.Count > 0))
                return true;
            // Sections with no check above do not affect the result. These include Vdoms,
            // LinkMonitor, AddressesMulticast, the IPv6 address sections, RoutePolicy, the four
            // router objects, VPNFortiClient, VdomMapping and ObjectSort. A new section must get
            // its own check here if it should count.
            if ((RouteMap != null) && (RouteMap.Count > 0))
                return true;

            // Reached only when every checked section is null or empty, as on a newly constructed
            // instance with nothing added.
            return false;
        }

        /// <summary>
        /// Output locations kept as plain strings with no path handling in this class; they start
        /// null.
        /// </summary>
        public String strOutputDir { get; set; }
        public String strOutputSubDir { get; set; }

        /// <summary>
        /// List of VDOM names, created empty by the constructor. CurrVDOM and ManagementVDOM are
        /// separate strings that are not checked against this list.
        /// </summary>
        public List<String> Vdoms { get; set; }
        public String CurrVDOM { get; set; }
        public String ManagementVDOM { get; set; }

        //Interface Mapping Struct
        public Dictionary<string, string> VdomMapping { get; set; }

        //Interface Struct
        public List<FInterface> Interfaces { get; set; }
        /// <summary>
        /// Keyed by string; created empty by the constructor and not considered by HasContent.
        /// </summary>
        public Dictionary<String, LinkMonitor> LinkMonitor { get; set; }
        public Dictionary<String, Zone> Zones { get; set; }


        //IP Address/Address6 group Struct
        public Dictionary<String, Address> AddressesIP { get; set; }
        /// <summary>
        /// Each address kind gets its own dictionary keyed by string, so the same key can appear in
        /// more than one kind without a clash.
        /// </summary>
        public Dictionary<String, AddressRange> AddressesRange { get; set; }
        public Dictionary<String, AddressDomain> AddressesDomain { get; set; }
        public Dictionary<String, AddressGeography> AddressesGeography { get; set; }
        public Dictionary<String, AddressMulticast> AddressesMulticast { get; set; }
        public List<AddressGroup> AddressGroups { get; set; }

        /// <summary>
        /// IPv6 address collections, created empty but not checked by HasContent.
        /// </summary>
        public Dictionary<String, Address6> Addresses6 { get; set; }
        public Dictionary<String, AddressRange6> AddressesRange6 { get; set; }
        public List<AddressGroup6> AddressGroups6 { get; set; }

        //Service Object, Service Group Struct
        public Dictionary<String, ServiceTCPUDP> ServicesTCPUDP { get; set; }
        /// <summary>
        /// Each service kind has its own dictionary, while groups are a list, so lookups by name
        /// work directly only for the dictionary kinds.
        /// </summary>
        public Dictionary<String, ServiceICMP> ServicesICMP { get; set; }
        public Dictionary<String, ServiceOther> ServicesProtocol { get; set; }
        public List<ServiceGroup> ServiceGroups { get; set; }

        /// <summary>
        /// Maps a string key to a list of strings. It is created empty and nothing in this file
        /// fills or reads it.
        /// </summary>
        public Dictionary<String, List<String>> ObjectSort { get; set; }

        //Schedule
        public Dictionary<String, ScheduleOnce> SchedulesOnce { get; set; }
        /// <summary>
        /// Once, recurring and group schedules are kept in three separate dictionaries keyed by
        /// string.
        /// </summary>
        public Dictionary<String, ScheduleRecur> SchedulesRecur { get; set; }
        public Dictionary<String, ScheduleGroup> ScheduleGroups { get; set; }

        //Policy, Policy package
        public List<PolicyOrg> Policies { get; set; }
        /// <summary>
        /// Maps each package key to its own policy list, separate from the flat Policies list. Only
        /// PolicyPackages is created by the constructor.
        /// </summary>
        public Dictionary<String, List<PolicyOrg>> PolicyPackages { get; set; }

        /// <summary>
        /// Multicast policies follow the same flat-list and per-package pattern as Policies and
        /// PolicyPackages, but both are created empty by the constructor.
        /// </summary>
        public List<MulticastPolicy> MulticastPolicies { get; set; }
        public Dictionary<String, List<MulticastPolicy>> MulticastPolicyPackages { get; set; }

        //IPPools
        public Dictionary<String, IPPool> IPPools { get; set; }

        //VIP
        public Dictionary<String, VIP> VIPs { get; set; }
        /// <summary>
        /// VIP groups are a list, while VIPs are keyed by string.
        /// </summary>
        public List<VIPGroup> VIPGroups { get; set; }

        //Authentication
        public Dictionary<String, Radiuse> Radiuses { get; set; }
        /// <summary>
        /// Each authentication server kind is a separate dictionary keyed by string. UserMessage is
        /// a single string that starts null.
        /// </summary>
        public Dictionary<String, Tacacs> Tacacses { get; set; }
        public Dictionary<String, Ldap> LDAPs { get; set; }
        public Dictionary<String, UserLocal> Users { get; set; }
        public String UserMessage { get; set; }
        /// <summary>
        /// Created empty by the constructor and included in HasContent.
        /// </summary>
        public Dictionary<String, UserClassType> UsersClass { get; set; }

        //Log section
        public Dictionary<String, SyslogHostType> SyslogHosts { get; set; }

        //SNMP
        public SNMPInfoType SNMPInfo { get; set; }
        /// <summary>
        /// SNMPInfo starts null, while SNMPCommunity is created as an empty dictionary.
        /// </summary>
        public Dictionary<String, SNMPCommunityType> SNMPCommunity { get; set; }

        //User Group
        public Dictionary<String, UserGroup> UserGroups { get; set; }
        /// <summary>
        /// Both user group dictionaries are created empty and both count toward HasContent.
        /// </summary>
        public Dictionary<String, UserGroupMatch> UserGroupsMatch { get; set; }

        //Static Route
        public List<Route> StaticRoute { get; set; }
        /// <summary>
        /// StaticRoute and RoutePolicy are lists, while prefix, access, community and route-map
        /// sections are keyed by string. The IPv4 and IPv6 prefix and access lists share one
        /// element type but live in separate dictionaries.
        /// </summary>
        public List<RoutePolicy> RoutePolicy { get; set; }
        public Dictionary<String, PrefixList> PrefixList { get; set; }
        public Dictionary<String, PrefixList> PrefixList6 { get; set; }
        public Dictionary<String, AccessList> AccessList { get; set; }
        public Dictionary<String, AccessList> AccessList6 { get; set; }
        public Dictionary<String, CommunityList> CommunityList { get; set; }
        public Dictionary<String, RouteMap> RouteMap { get; set; }

        //Routing Struct
        public RouterBGP RouterBGP { get; set; }
        /// <summary>
        /// Each router section is created as a single object by the constructor; none of them is
        /// checked by HasContent.
        /// </summary>
        public RouterOSPF RouterOSPF { get; set; }
        public RouterISIS RouterISIS { get; set; }
        public RouterMulticast RouterMulticast { get; set; }

        //VPN 
        public Dictionary<String, VPNPh1> VPNPhase1 { get; set; }
        /// <summary>
        /// Phase 1, phase 2 and manual entries are kept in separate dictionaries keyed by string.
        /// </summary>
        public Dictionary<String, VPNPh2> VPNPhase2 { get; set; }
        /// <summary>
        /// Created empty by the constructor and included in HasContent.
        /// </summary>
        public Dictionary<String, VPNMan> VPNManual { get; set; }
        /// <summary>
        /// Concentrator is a plain string-to-string map and starts null, unlike the other VPN
        /// dictionaries.
        /// </summary>
        public Dictionary<String, String> Concentrator { get; set; }
        public Dictionary<String, VPN_FORTICLIENT> VPNFortiClient { get; set; }
        /// <summary>
        /// VPNVPDN is a single object that starts null; HasContent asks its own HasContent when it
        /// has been assigned.
        /// </summary>
        public VPN_VPDN VPNVPDN { get; set; }

        //System settings
        public SystemGlobal Global { get; set; }
        /// <summary>
        /// These single system objects all start null, and each is asked for its own HasContent
        /// only when assigned.
        /// </summary>
        public SystemDns DNS { get; set; }
        public SystemHA HA { get; set; }
        public SystemNTP NTP { get; set; }
        /// <summary>
        /// DHCPReserved is a list and DHCPServer is keyed by string; both start null.
        /// </summary>
        public List<DHCPResvd> DHCPReserved { get; set; }
        public Dictionary<String, DHCPServ> DHCPServer { get; set; }

        //Firewall Policy Target
        public Dictionary<String, Firewall> FirewallTarget { get; set; }
        /// <summary>
        /// Both target sections are created empty and both count toward HasContent.
        /// </summary>
        public Dictionary<String, FirewallGroup> FirewallGroupTarget { get; set; }

        //Vendor Name
        public String strProduct { get; set; }

        //Vendor Major Version
        public int nMajorVersion { get; set; }

        //Vendor Minor Version
        public int nMinorVersion { get; set; }

        //Central NAT struct
        public List<CentralNAT> CentralNATTable { get; set; }

        //Trust-Host IP List
        public List<TrustHostIP> TrustHost { get; set; }

        //Vdom_link0 and vdom_link1 list
        public Dictionary<String, VdomLink> VdomLink { get; set; }
        
        //Session helper protocol list
        public Dictionary<String, SessionHelper> SessionHelper { get; set; }

        //AppCtrl rpc-time-map details
        public Dictionary<String, AppCtrlRPC> AppCtrlRPCs { get; set; }

        /// <summary>
        /// Created empty alongside AppCtrlRPCs; both count toward HasContent.
        /// </summary>
        public Dictionary<String, AppCtrlRPCEntry> AppCtrlRPCEntries { get; set; }

        //Raw Object counter
        public Dictionary<String, RawObjCounter> RawObjectCounter { get; set; }
    }

    #region Used to pass edit data from Address Grid to the UI
    /// <summary>
    /// Carries one cell edit from the address grid: the row key, the old and new values, the
    /// column, and flags for a key change or a group-member change.
    /// </summary>
    public class ContentEditEventArgs : System.EventArgs
    {
        /// <summary>
        /// Copies each argument into its property unchanged; no argument is validated or cloned.
        /// </summary>
        public ContentEditEventArgs(object key, object oldV, object newV, bool isPK, string objStr, string col, bool isGrpMember)
        {
            PK = key;
            OldValue = oldV;
            NewValue = newV;
            IsPKUpdate = isPK;
            ObjectName = objStr;
            ColName = col;
            IsGrpMemberUpdate = isGrpMember;
        }

        public object PK { get; set; }
        public object OldValue { get; set; }
        public object NewValue { get; set; }
        public bool IsPKUpdate { get; set; }

        public string ObjectName { get; set; }
        public string ColName { get; set; }
        public bool IsGrpMemberUpdate { get; set; }

        public string LogInfo
        {
            get { return ObjectName + @"__" + Convert.ToString(PK) + @"__" + ColName + @"__" + Convert.ToString(OldValue) + @"__" + Convert.ToString(NewValue); }
        }
    }
    #endregion

    #region to pass show selected address
    /// <summary>
    /// Carries only the name of the object to show; LogInfo returns that name unchanged.
    /// </summary>
    public class ContentShowEventArgs : System.EventArgs
    {
        public ContentShowEventArgs(string objStr)
        {
            ObjectName = objStr;
        }

        public string ObjectName { get; set; }

        public string LogInfo
        {
            get { return ObjectName; }
        }
    }
    #endregion

    #region Used to send selected address to the main form so that it knows what to add to the contents pane
    /// <summary>
    /// Carries a newly added object, its key and its kind name to the main form.
    /// </summary>
    public class ContentAddEventArgs : System.EventArgs
    {
        public ContentAddEventArgs(string key, BaseFWObject NewObj, string objStr)
        {
            Key = key;
            NewObject = NewObj;
            ObjectName = objStr;
        }

        public BaseFWObject NewObject { get; set; }
        public String Key { get; set; }

        public string ObjectName { get; set; }
        public string LogInfo
        {
            // For example, ObjectName "addr" and Key "web" give "addr__web"; a null Key just adds
            // nothing after the separator.
            get { return ObjectName + @"__" + Key; }
        }
    }
    #endregion

    #region Used to send the deleted object to the main form so that it knows what to remove from the contents pane
    /// <summary>
    /// Carries the deleted object's key together with the key that should be selected next.
    /// </summary>
    public class ContentDeleteEventArgs : System.EventArgs
    {
        public ContentDeleteEventArgs(string objStr, object pkObj, object nPK)
        {
            PK = pkObj;
            ObjectName = objStr;
            nextSelectedPK = nPK;
        }

        public object PK { get; set; }

        public string ObjectName { get; set; }

        /// <summary>
        /// Keep track of what should be selected in the grid after this is deleted
        /// </summary>
        public object nextSelectedPK { get; set; }

        public string LogInfo
        {
            // nextSelectedPK is concatenated directly, so a null value adds nothing. For example,
            // ObjectName "svc", PK "a" and a null next key give "svc__a__".
            get { return ObjectName + @"__" + Convert.ToString(PK) + @"__" + nextSelectedPK; }
        }
    }
    #endregion

    #region Used to pass edit data from Address Group Session Grid to the UI
    /// <summary>
    /// Only Key is set by the constructor; ObjectName stays null unless the caller assigns it.
    /// </summary>
    public class GroupEditEventArgs : System.EventArgs
    {
        public GroupEditEventArgs(string key)
        {
            Key = key;
        }

        public string ObjectName { get; set; }
        public string Key { get; set; }

        public string LogInfo
        {
            // With ObjectName unset, a Key of "g1" gives "__g1", because string concatenation
            // treats null as empty.
            get { return ObjectName + @"__" + Key; }
        }
    }
    #endregion

    #region for pass value to form1.cs when call setPolicyCellValueChange
    /// <summary>
    /// Base for the policy event types; it holds only the location passed to every derived
    /// constructor.
    /// </summary>
    public class PolicyEvent : System.EventArgs
    {
        public PolicyEvent(GlobalLocationType gl)
        {
            gLocation = gl;
        }

        /// <summary>
        /// Get the the: Policy package
        /// </summary>
        public GlobalLocationType gLocation { get; set; }
    }
    #endregion

    #region for pass value to form1.cs when call setPolicyCellValueChange
    /// <summary>
    /// Identifies an edited policy by its integer Key and the grid type it came from.
    /// </summary>
    public class PolicyEditEventArgs : PolicyEvent
    {
        public PolicyEditEventArgs(int nIndex, ViewPolicyType sender, GlobalLocationType gl) : base(gl)
        {
            Key = nIndex;
            sourceGrid = sender;
        }

        /// <summary>
        /// Get the nIndex of the edited policy
        /// </summary>
        public int Key { get; set; }
        public ViewPolicyType sourceGrid { get; set; }

        public string LogInfo
        {
            // Wraps the location in parentheses, then adds the key. For example, Key 3 gives "( "
            // + location text + ")3"; the location text is whatever GlobalLocationType's string
            // conversion produces.
            get { return "( " + gLocation + ")" + Key.ToString(); }
        }

    }
    #endregion

    #region Used to send policy to the main form
    /// <summary>
    /// Carries a new policy object and its source grid to the main form.
    /// </summary>
    public class PolicyAddEventArgs : PolicyEvent
    {
        public PolicyAddEventArgs(PolicyOrg policy, ViewPolicyType sender, GlobalLocationType gl) : base(gl)
        {
            newPolicy = policy;
            sourceGrid = sender;
        }

        public PolicyOrg newPolicy { get; set; }
        public ViewPolicyType sourceGrid { get; set; }

        public string LogInfo
        {
            // Dereferences newPolicy and both of its interface lists, so reading LogInfo throws
            // NullReferenceException if any of them is null. Only nIndex goes through
            // Convert.ToString; the two lists use their own ToString.
            get { return "( " + gLocation + ")" + Convert.ToString(newPolicy.nIndex) + @"__" + newPolicy.strName + @"__" + newPolicy.listSrcIntf.ToString() + @"__" + newPolicy.listDstIntf.ToString(); }
        }

    }
    #endregion

    #region Used to send policy to the main form
    /// <summary>
    /// Identifies the deleted policy by its integer index and the grid type it came from.
    /// </summary>
    public class PolicyDeleteEventArgs : PolicyEvent
    {
        public PolicyDeleteEventArgs(int policyIndex, ViewPolicyType sender, GlobalLocationType gl) : base(gl)
        {
            nIndex = policyIndex;
            sourceGrid = sender;
        }

        public int nIndex { get; set; }
        public ViewPolicyType sourceGrid { get; set; }

        public string LogInfo
        {
            // For example, nIndex 7 gives "( " + location text + ")7".
            get { return "( " + gLocation + ")" + Convert.ToString(nIndex); }
        }

    }
    #endregion

    #region Reorder policy index
    /// <summary>
    /// Carries a move from oldIndex to newPreviousIndex. The constructor takes the old index first,
    /// although it assigns the new one first; the order of the assignments does not matter. This
    /// type has no LogInfo.
    /// </summary>
    public class PolicyReOrderEventArgs : PolicyEvent
    {
        public PolicyReOrderEventArgs(int oI, int nI, ViewPolicyType sender, GlobalLocationType gl) : base(gl)
        {
            newPreviousIndex = nI;
            sourceGridType = sender;
            oldIndex = oI;
        }

        public int oldIndex { get; set; }
        public int newPreviousIndex { get; set; }
        public ViewPolicyType sourceGridType { get; set; }
    }
    #endregion

    #region For change the policy configuration index if there is multiple vdom
    /// <summary>
    /// Exposes newIndex as a public field rather than a property, so code that binds or reflects
    /// over properties will not see it.
    /// </summary>
    public class PolicyConfigIndexEventArgs : PolicyEvent
    {
        public int newIndex;
        public PolicyConfigIndexEventArgs(int index, GlobalLocationType gl) : base(gl)
        {
            newIndex = index;
        }
    }
    #endregion

    #region pass string value in .cs file
    /// <summary>
    /// Pairs a schedule key with its new value. For example, Key "s1" and NewValue "mon" give the
    /// LogInfo "s1__mon".
    /// </summary>
    public class ScheduleDayOfWeekEditEventArgs : System.EventArgs
    {
        public ScheduleDayOfWeekEditEventArgs(string PK, string nv)
        {
            Key = PK;
            NewValue = nv;
        }

        public string Key { get; set; }
        public string NewValue { get; set; }
        public string LogInfo
        {
            get { return Key + @"__" + NewValue; }
        }
    }
    #endregion

    #region untilized by Unused Objects Tab, pass object name and key value of selected in window form main to another class for process. 
    /// <summary>
    /// Carries the kind name and key of the object whose referencing policies should be located.
    /// </summary>
    public class PolicyLocateEventArgs : System.EventArgs
    {
        public PolicyLocateEventArgs(string objStr, object key)
        {
            ObjectName = objStr;
            PK = key;
        }

        public string ObjectName { get; set; }
        public object PK { get; set; }

        public string LogInfo
        {
            // PK goes through Convert.ToString, so a null key yields "name__".
            get { return ObjectName + @"__" + Convert.ToString(PK); }
        }
    }
    #endregion

    #region NAT policy count click event
    /// <summary>
    /// Pairs a NAT type with an integer key; PK here is an int, unlike the object keys in the
    /// content events.
    /// </summary>
    public class NATPolicyEventArgs : System.EventArgs
    {
        public NATPolicyEventArgs(NATType tp, int key)
        {
            nType = tp;
            PK = key;
        }

        public NATType nType { get; set; }
        public int PK { get; set; }
    }
    #endregion

    #region add adom selected value
    /// <summary>
    /// Carries the chosen ADOM name as a string; the constructor does not check it, so null or
    /// empty values pass through.
    /// </summary>
    public class ADOMSelctionEventArgs : System.EventArgs
    {
        public ADOMSelctionEventArgs(string selected)
        {
            selectedADOM = selected;
        }

        public string selectedADOM { get; set; }
    }
    #endregion
}
