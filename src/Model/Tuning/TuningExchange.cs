/*
 * Bundles many named collections and a few scalar values into one mutable object. It has no
 * methods, constructor or initializers, so it only holds what other code assigns. Every collection
 * and object member starts as null, and each int starts at 0, until something sets it. Most
 * collections are dictionaries keyed by string; the rest are lists, dictionaries of lists, or
 * dictionaries of dictionaries. Getters hand back the stored reference, so all holders of one
 * instance read and change the same collections.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace DalneTec.Model.Tuning
{
    public class TuningExchange
    {
        public string strOutputDir { set; get; }
        public string strOutputSubDir { set; get; }
        public List<string> Vdoms { set; get; }
        /// <summary>
        /// Nothing ties CurrVDOM to Vdoms, so the class never checks that its value is one of the
        /// listed entries.
        /// </summary>
        public string CurrVDOM { set; get; }
        public List<FInterface> Interfaces { set; get; }
        public Dictionary<string, LinkMonitor> LinkMonitor { set; get; }
        public Dictionary<string, Zone> Zones { set; get; }
        /// <summary>
        /// These string keys use the default case-sensitive ordinal comparer, so keys that differ
        /// only in case are separate entries. The indexer overwrites an existing key, while Add
        /// throws on a duplicate.
        /// </summary>
        public Dictionary<string, Address> AddressesIP { set; get; }
        public Dictionary<string, AddressRange> AddressesRange { set; get; }
        public Dictionary<string, AddressDomain> AddressesDomain { set; get; }
        public Dictionary<string, AddressGeography> AddressesGeography { set; get; }
        public Dictionary<string, AddressMulticast> AddressesMulticast { set; get; }
        /// <summary>
        /// Groups are kept in a List rather than keyed. Duplicates are therefore allowed, insertion
        /// order is kept, and finding a group by one of its values takes a linear scan.
        /// </summary>
        public List<AddressGroup> AddressGroups { set; get; }
        public Dictionary<string, Address6> Addresses6 { set; get; }
        public List<AddressGroup6> AddressGroups6 { set; get; }
        public Dictionary<string, List<string>> GeographyAddressBook { set; get; }
        public Dictionary<string, ServiceTCPUDP> ServicesTCPUDP { set; get; }
        public Dictionary<string, ServiceICMP> ServicesICMP { set; get; }
        public Dictionary<string, ServiceOther> ServicesProtocol { set; get; }
        public List<ServiceGroup> ServiceGroups { set; get; }
        public Dictionary<string, List<string>> ObjectSort { set; get; }
        public Dictionary<string, ScheduleOnce> SchedulesOnce { set; get; }
        public Dictionary<string, ScheduleRecur> SchedulesRecur { set; get; }
        public Dictionary<string, ScheduleGroup> ScheduleGroups { set; get; }

        /// <summary>
        /// Unlike the other members, this is a public field and not a property. Code that
        /// enumerates only properties by reflection will not see it.
        /// </summary>
        public Dictionary<string, List<PolicyOrg>> PolicyPackages;
        public Dictionary<string, List<MulticastPolicy>> MulticastPolicyPackages { set; get; }

        public Dictionary<string, IPPool> IPPools { set; get; }
        public Dictionary<string, VIP> VIPs { set; get; }
        public List<VIPGroup> VIPGroups { set; get; }

        public Dictionary<string, Radiuse> Radiuses { set; get; }
        public Dictionary<string, Tacacs> Tacacses { set; get; }
        public Dictionary<string, Ldap> LDAPs { set; get; }
        public Dictionary<string, UserLocal> Users { set; get; }
        public string UserMessage { set; get; }
        public Dictionary<string, UserClassType> UsersClass { set; get; }
        public Dictionary<string, SyslogHostType> SyslogHosts { set; get; }
        /// <summary>
        /// This is a single object rather than a collection, so it stays null until a caller
        /// assigns one.
        /// </summary>
        public SNMPInfoType SNMPInfo { set; get; }
        public Dictionary<string, SNMPCommunityType> SNMPCommunity { set; get; }
        public Dictionary<string, UserGroup> UserGroups { set; get; }
        public Dictionary<string, UserGroupMatch> UserGroupsMatch { set; get; }
        public List<Route> StaticRoute { set; get; }
        public Dictionary<string, VPNPh1> VPNPhase1 { set; get; }
        public Dictionary<string, VPNPh2> VPNPhase2 { set; get; }
        public Dictionary<string, VPNMan> VPNManual { set; get; }
        public Dictionary<string, string> Concentrator { set; get; }
        public VPN_VPDN VPNVPDN { set; get; }

        public SystemGlobal Global { set; get; }
        public SystemDns DNS { set; get; }
        public SystemNTP NTP { set; get; }
        public List<DHCPResvd> DHCPReserved { set; get; }
        public Dictionary<string, DHCPServ> DHCPServer { set; get; }

        public Dictionary<string, Firewall> FirewallTarget { set; get; }
        public Dictionary<string, FirewallGroup> FirewallGroupTarget { set; get; }

        public string strProduct { set; get; }
        /// <summary>
        /// Both version numbers read as 0 when never assigned, and that can't be told apart from an
        /// explicit 0.
        /// </summary>
        public int nMajorVersion { set; get; }
        public int nMinorVersion { set; get; }

        /* Address objects */
        public Dictionary<string, Address> AddressIP { set; get; }
        public Dictionary<string, AddressRange> AddressRange { set; get; }
        public Dictionary<string, AddressDomain> AddressDomain { set; get; }
        public Dictionary<string, AddressGeography> AddressGeography { set; get; }
        public Dictionary<string, AddressMulticast> AddressMulticast { set; get; }
        public List<AddressGroup> AddressGrp { set; get; }
        public Dictionary<string, Address6> Address6 { set; get; }
        public List<AddressGroup6> AddressGrp6 { set; get; }

        /* Service objects */
        public Dictionary<string, ServiceTCPUDP> ServiceTCPUDP { set; get; }
        public Dictionary<string, ServiceICMP> ServiceICMP { set; get; }
        public Dictionary<string, ServiceOther> ServiceProtocol { set; get; }
        public List<ServiceGroup> ServiceGrp { set; get; }

        /* NAT Static and Dynamic */
        public Dictionary<string, IPPool> IPPool { set; get; }
        public Dictionary<string, VIP> VIP { set; get; }

        /* Cisco IOS/ASA/PIX */
        public Dictionary<string, List<PIXNatACL>> PIXNatACL { set; get; }
        public Dictionary<string, PIXNatIF> PIXNatIF { set; get; }
        public Dictionary<string, List<CiscoPIXSourceNat>> PIXSource { set; get; }
        public Dictionary<string, List<CiscoPIXDestinationNat>> PIXDestination { set; get; }
        public Dictionary<string, List<CiscoPIXStaticNat>> PIXStatic { set; get; }
        public Dictionary<string, ASANatIF> ASANatIF { set; get; }
        public Dictionary<string, List<CiscoASADynamicNat>> ASADynamic { set; get; }
        public Dictionary<string, List<CiscoASAStaticNat>> ASAStatic { set; get; }
        public Dictionary<string, List<CiscoASATwiceNat>> ASATwice { set; get; }
        public Dictionary<string, List<IOSNatACL>> IOSNatACL { set; get; }
        public Dictionary<string, IOSNatIF> IOSNatIF { set; get; }
        public Dictionary<string, IOSNatZone> IOSNatZone { set; get; }

        public Dictionary<string, List<CiscoIOSDynamicNat>> IOSDynamic { set; get; }
        public Dictionary<string, List<CiscoIOSStaticNat>> IOSStatic { set; get; }

        /* CheckPoint */
        public Dictionary<string, List<CKPHideNat>> CKPHide { set; get; }
        public Dictionary<string, List<CKPStaticNat>> CKPStatic { set; get; }
        public Dictionary<string, List<CKPRuleNat>> CKPRule { set; get; }

        /* Juniper Destination/Source/Static NAT Items */
        public Dictionary<string, Dictionary<string, JOSNatIF>> JOSNatIF { set; get; }
        public Dictionary<string, Dictionary<string, JOSNatZone>> JOSNatZone { set; get; }
        public Dictionary<string, Dictionary<string, JOSDstNatPool>> JOSDstNatPool { set; get; }
        public Dictionary<string, Dictionary<string, JOSSrcNatPool>> JOSSrcNatPool { set; get; }
        /// <summary>
        /// JOSPolicy and the three lists after it hold many items per key. The pool and interface
        /// members above hold one item per inner key.
        /// </summary>
        public Dictionary<string, List<JunosPolicy>> JOSPolicy { set; get; }
        public Dictionary<string, List<JunosSourceNat>> JOSSource { set; get; }
        public Dictionary<string, List<JunosStaticNat>> JOSStatic { set; get; }
        public Dictionary<string, List<JunosDestinationNat>> JOSDestination { set; get; }

        /* Sonicwall */
        public Dictionary<string, SWNatIF> SonicwallNatIF { set; get; }
        public Dictionary<string, List<SWRuleNat>> SonicwallRule { set; get; }

        /* PaloAlto */
        public Dictionary<string, PANatIntf> PANatIntf { set; get; }
        public Dictionary<string, PANatZone> PANatZone { set; get; }
        public Dictionary<string, List<PARuleNat>> PANatRule { set; get; }
    }
}
