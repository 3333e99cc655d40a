/*
 * Defines the contract for one firewall configuration under tuning. It holds name-keyed
 * dictionaries and ordered lists of interfaces, zones, addresses, services, schedules, users,
 * routes, VPN and system settings, along with per-package policy and NAT tables and the operations
 * that query and edit them. The methods that add, edit, delete, reorder or fetch a single policy
 * take both a package name and a GlobalLocationType. Object edits go through EditFWObject,
 * AddFWObject and DeleteFWObject, which all take an FWType string and return result objects.
 */
using System.Collections.Generic;
using System;

namespace DalneTec.Model.Tuning {

	/// <summary>
	/// Every property has only a getter, but the dictionaries and lists it returns are mutable, so
	/// code holding one can change the job's state without going through the edit methods.
	/// </summary>
	public interface ITuningJob {

		// top-level objects:
		List<FInterface> Interfaces {
			get;
		}
		Dictionary<string, Zone> Zones {
			get;
		}
		Dictionary<string, LinkMonitor> LinkMonitor {
			get;
		}
		Dictionary<string, AppCtrlRPC> AppCtrlRPCs {
			get;
		}
		Dictionary<string, AppCtrlRPCEntry> AppCtrlRPCEntries {
			get;
		}
		Dictionary<string, Address> AddressesIP {
			get;
		}
		Dictionary<string, AddressRange> AddressesRange {
			get;
		}
		Dictionary<string, AddressDomain> AddressesDomain {
			get;
		}
		Dictionary<string, AddressGeography> AddressesGeography {
			get;
		}
		Dictionary<string, AddressMulticast> AddressesMulticast {
			get;
		}
		List<AddressGroup> AddressGroups {
			get;
		}
		Dictionary<string, Address6> Addresses6 {
			get;
		}
		List<AddressGroup6> AddressGroups6 {
			get;
		}
		Dictionary<string, VIP> VIP {
			get;
		}
		List<VIPGroup> VIPGroup {
			get;
		}
		Dictionary<string, IPPool> IPPoll {
			get;
		}
		List<TrustHostIP> TrustHost {
			get;
		}
		Dictionary<string, ServiceTCPUDP> ServicesTCPUDP {
			get;
		}
		Dictionary<string, ServiceICMP> ServicesICMP {
			get;
		}
		Dictionary<string, ServiceOther> ServicesProtocol {
			get;
		}
		List<ServiceGroup> ServiceGroups {
			get;
		}
		/// <summary>
		/// Holds ordered name lists per key. A Dictionary does not guarantee enumeration order, so
		/// a separate list is what can fix the display or output order of name-keyed objects.
		/// </summary>
		Dictionary<string, List<string>> ObjectSort {
			get;
		}
		Dictionary<string, ScheduleOnce> SchedulesOnce {
			get;
		}
		Dictionary<string, ScheduleRecur> SchedulesRecur {
			get;
		}
		Dictionary<string, ScheduleGroup> ScheduleGroups {
			get;
		}
		/// <summary>
		/// Three levels: package name, then GlobalLocationType, then a list of policies. The
		/// single-policy methods below take the same package and location pair to reach one of
		/// these lists.
		/// </summary>
		Dictionary<string, Dictionary<GlobalLocationType, List<PolicyOrg>>> PolicyPackages {
			get;
		}
		Dictionary<string, List<MulticastPolicy>> MulticastPolicyPackages {
			get;
		}
		Dictionary<string, IPPool> IPPools {
			get;
		}
		Dictionary<string, VIP> VIPs {
			get;
		}
		List<VIPGroup> VIPGroups {
			get;
		}
		/// <summary>
		/// Each NAT table maps a string key to an ordered list of entries; CKPHideNat and
		/// CKPStaticNat each back two tables, one host and one network.
		/// </summary>
		Dictionary<string, List<CiscoPIXSourceNat>> PIXSourceNat {
			get;
		}
		Dictionary<string, List<CiscoPIXDestinationNat>> PIXDestinationNat {
			get;
		}
		Dictionary<string, List<CiscoPIXStaticNat>> PIXStaticNat {
			get;
		}
		Dictionary<string, List<CiscoASADynamicNat>> ASADynamicNat {
			get;
		}
		Dictionary<string, List<CiscoASAStaticNat>> ASAStaticNat {
			get;
		}
		Dictionary<string, List<CiscoASATwiceNat>> ASATwiceNat {
			get;
		}
		Dictionary<string, List<CiscoIOSDynamicNat>> IOSDynamicNat {
			get;
		}
		Dictionary<string, List<CiscoIOSStaticNat>> IOSStaticNat {
			get;
		}
		Dictionary<string, List<CKPHideNat>> CKPHostHideNat {
			get;
		}
		Dictionary<string, List<CKPStaticNat>> CKPHostStaticNat {
			get;
		}
		Dictionary<string, List<CKPHideNat>> CKPNetworkHideNat {
			get;
		}
		Dictionary<string, List<CKPStaticNat>> CKPNetworkStaticNat {
			get;
		}
		Dictionary<string, List<CKPRuleNat>> CKPRuleNat {
			get;
		}
		Dictionary<string, List<SWRuleNat>> SWRuleNat {
			get;
		}
		Dictionary<string, List<PARuleNat>> PARuleNat {
			get;
		}
		Dictionary<string, Radiuse> Radiuses {
			get;
		}
		Dictionary<string, Tacacs> Tacacses {
			get;
		}
		Dictionary<string, Ldap> LDAPs {
			get;
		}
		Dictionary<string, UserLocal> Users {
			get;
		}
		string UserMessage {
			get;
		}
		Dictionary<string, UserClassType> UsersClass {
			get;
		}
		Dictionary<string, SyslogHostType> SyslogHosts {
			get;
		}
		SNMPInfoType SNMPInfo {
			get;
		}
		Dictionary<string, SNMPCommunityType> SNMPCommunity {
			get;
		}
		Dictionary<string, UserGroup> UserGroups {
			get;
		}
		Dictionary<string, UserGroupMatch> UserGroupsMatch {
			get;
		}
		List<Route> StaticRoute {
			get;
		}
		List<RoutePolicy> RoutePolicy {
			get;
		}
		List<DHCPResvd> DHCPReserved {
			get;
		}
		Dictionary<string, DHCPServ> DHCPServer {
			get;
		}
		Dictionary<string, VPNPh1> VPNPhase1 {
			get;
		}
		Dictionary<string, VPNPh2> VPNPhase2 {
			get;
		}
		Dictionary<string, VPNMan> VPNManual {
			get;
		}
		Dictionary<string, string> Concentrator {
			get;
		}
		VPN_VPDN VPNVPDN {
			get;
		}
		Dictionary<string, VPN_FORTICLIENT> VPNGaldaviaClient {
			get;
		}
		SystemGlobal Global {
			get;
		}
		SystemDns DNS {
			get;
		}
		SystemHA HA {
			get;
		}
		SystemNTP NTP {
			get;
		}
		List<CentralNAT> CentralNATTable {
			get;
		}

		// Generic
		List<string> VDOMs {
			get;
		}
		string ManagementVDOM {
			get;
		}
		string CurrVDOM {
			get;
		}
		NATTuningBase NatBase {
			get;
		}
		Dictionary<string, Firewall> FirewallTarget {
			get;
		}
		Dictionary<string, FirewallGroup> FirewallGroupTarget {
			get;
		}
		Dictionary<string, RawObjCounter> RawObjectCounter {
			get;
		}
		string strProduct {
			get;
		}
		int nMajorVersion {
			get;
		}
		int nMinorVersion {
			get;
		}

		void UpdateFWObjectPolicyReference();
		List<string> GetInterfacesAllWithZone();

		PolicyCollection GetPolicyCollection(string package);
		/// <summary>
		/// The target is named by FWType, objName and a primary key of any type. Both the old and
		/// new value of column colName are passed, and isPKUpdate and isGrpMemberUpdate flag a
		/// change to the key or to a group member. Unlike Add and Delete, it returns BaseFWResult.
		/// </summary>
		BaseFWResult EditFWObject(string FWType, string objName, object PK, string colName, object OldValue, object NewValue, bool isPKUpdate, bool isGrpMemberUpdate);
		BaseResult AddFWObject(string FWType, string key, BaseFWObject obj);
		BaseResult DeleteFWObject(string FWType, string objName, object PK);
		/// <summary>
		/// Takes the same FWType, objName and PK triple as EditFWObject and DeleteFWObject, scoped
		/// to one package, and returns policies.
		/// </summary>
		List<PolicyOrg> PolicyLocateForFWObject(string package, string FWType, string objName, object PK);
		/// <summary>
		/// NATPolicyRelation and GetSpecNAT identify a NAT entry by the same package, NATType and
		/// integer key.
		/// </summary>
		List<PolicyOrg> NATPolicyRelation(string package, NATType ty, int nPK);
		/// <summary>
		/// Takes the policy's old index and an index named as its new predecessor within one
		/// package and location; ConfigStartIndex instead takes a single start value for the whole
		/// package.
		/// </summary>
		PolicyReorderResult PolicyReOrder(string package, int oldIndex, int newPreviousIndex, GlobalLocationType gType);
		PolicyReorderResult ConfigStartIndex(string package, int newStart);
		PolicyModifyResult EditPolicy(string package, int key, PolicyOrg newPolicy, GlobalLocationType gType);
		PolicyModifyResult DeletePolicy(string package, int key, GlobalLocationType gType);
		PolicyModifyResult AddPolicy(string package, PolicyOrg newPolicy, GlobalLocationType gType);
		PolicyOrg GetDefaultNewPolicy(string package, GlobalLocationType gType);
		PolicyOrg GetPolicyByIndex(string package, int nIndex, GlobalLocationType gType);
		BaseNAT GetSpecNAT(string package, NATType ty, int nPK);

		/// <summary>
		/// JSON output comes back as strings; only the first two of these take a package name.
		/// </summary>
		string GetConfigCollectionsJson(string package);
		string GetConfigCollectionsJsonPolicy(string package);
		string GetConfigCollectionsJsonFWObject();
		string GetConfigCollectionsJsonOther();
		string GetConfigCollectionsJsonDevicePlaceHolder();
		string GetCurrentVDOM();
		void CleanupByPolicyReference();
		void SetGlobalPolicyRelation(string globalPolicyPackage);
		List<string> GetTipsByName(List<string> names, string FWType);
		List<string> GetAutoGenToolTip(List<string> names, string FWType, string pkg);
		List<string> GetPolicyPackageList();
		
		Dictionary<string, int> GetConversionStatistics(GaldaviaModels fMode);

        /// <summary>
        /// MergeNatTuningJob takes no arguments, so it can only work from state the job already
        /// holds, such as what SetNatTuningJob received.
        /// </summary>
        void SetNatTuningJob(Vendors Vender, NATConfigurationCollection NatConfig);
        void MergeNatTuningJob();
        void TrimObjectName();

		/// <summary>
		/// Takes a Type at run time rather than a generic parameter, so results come back as
		/// BaseFWObject and need casting.
		/// </summary>
		List<BaseFWObject> GetObjectsByName(List<string> names, Type T);
	}
}
