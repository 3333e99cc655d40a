/*
 * Declares the tuning screen: UpdateView methods push one collection of the tuning job at a time
 * into the view, and events carry the user's show, edit, add, delete, reorder and load requests
 * back out. Group, zone and policy edits are split into Editing and Edited event pairs, and the
 * view exposes its edit forms for those objects. Policy positions use the same index and
 * GlobalLocationType that the job's policy methods take.
 */
using System.Collections.Generic;
using System;
using DalneTec.Model;
using DalneTec.Forms;
using DalneTec.Model.Tuning;

namespace DalneTec.View
{
	public interface ITuningView
	{
		bool IsInLongtimeWorkingStatus { get; set; }

		// form
		AddressGroupEditForm EditFormAddressGroup { get; }
		ServiceGroupEditForm EditFormServiceGroup { get; }
		ScheduleGroupEditForm EditFormScheduleGroup { get; }
		ZoneEditForm EditFormZone { get; }
		PolicyEditForm EditFormPolicy { get; }

		// help offset
		void SetFWObjectOffset(string FWName, string PKStr);
		void SetPolicyOffset(int index, ViewPolicyType tp, GlobalLocationType gType);

		// top level die hard:
		void RaiseError(string errMsg);

		// get value
		string SelectedPolicyPackage { get; }
		string SelectedObjNode { get; }
		SlidePanels _preWizard { get; }

		// update view:
		void UpdateViewInterface(List<FInterface> Interfaces);
		void UpdateViewZone(Dictionary<string, Zone> Zones);
		/// <summary>
		/// Address and service updates take a name list beside the dictionary because dictionary
		/// enumeration order is not guaranteed; schedules, IP pools and VIPs are passed without
		/// one.
		/// </summary>
		void UpdateViewAddressIP(Dictionary<string, Address> AddressesIP, List<string> AddrIPOrder);
		void UpdateViewAddressRange(Dictionary<string, AddressRange> AddressesRange, List<string> AddrRangeOrder);
		void UpdateViewAddressDomain(Dictionary<string, AddressDomain> AddressesDomain, List<string> AddrDomainOrder);
		void UpdateViewAddressGroup(List<AddressGroup> AddressGroups, List<string> AddrGroupOrder);
		void UpdateViewIPPool(Dictionary<string, IPPool> IPPools);
		void UpdateViewVIP(Dictionary<string, VIP> VIPs);
		void UpdateViewServiceTCPUDP(Dictionary<string, ServiceTCPUDP> ServicesTCPUDP, List<string> ServTCPUDPOrder);
		void UpdateViewServiceICMP(Dictionary<string, ServiceICMP> ServicesICMP, List<string> ServICMPOrder);
		void UpdateViewServiceProtocol(Dictionary<string, ServiceOther> ServicesOther, List<string> ServProtocolOrder);
		void UpdateViewServiceGroup(List<ServiceGroup> ServiceGroups, List<string> ServGroupOrder);
		void UpdateViewScheduleOnce(Dictionary<string, ScheduleOnce> SchedulesOnce);
		void UpdateViewScheduleRecur(Dictionary<string, ScheduleRecur> SchedulesRecur);
		void UpdateViewScheduleGroup(Dictionary<string, ScheduleGroup> ScheduleGroups);
		void UpdateViewPolicy(List<PolicyOrg> Policies, ViewPolicyType tp);
		void UpdateViewPolicySpecific(List<PolicyOrg> Policies, ViewPolicyType tp);
		/// <summary>
		/// Only this policy method also receives an int position, fullIndex.
		/// </summary>
		void AddViewPolicySpecific(List<PolicyOrg> Policies, ViewPolicyType tp, int fullIndex);
		void UpdateTraceableNatPanel(string currDomain, NATTuningBase NatTuning);
		/// <summary>
		/// Takes the List&lt;PolicyOrg&gt; type that ITuningJob.NATPolicyRelation returns, along
		/// with the NAT entry it concerns.
		/// </summary>
		void UpdateViewNATPolicy(List<PolicyOrg> Policies, BaseNAT selectedNAT);
		/// <summary>
		/// One update per NAT table type of ITuningJob; CKPHideNat and CKPStaticNat lists each feed
		/// two methods, one host and one network.
		/// </summary>
		void UpdateViewPIXSourceNat(List<CiscoPIXSourceNat> nList);
		void UpdateViewPIXDestinationNat(List<CiscoPIXDestinationNat> nList);
		void UpdateViewPIXStaticNat(List<CiscoPIXStaticNat> nList);
		void UpdateViewASADynamicNat(List<CiscoASADynamicNat> nList);
		void UpdateViewASAStaticNat(List<CiscoASAStaticNat> nList);
		void UpdateViewASATwiceNat(List<CiscoASATwiceNat> nList);
		void UpdateViewIOSDynamicNat(List<CiscoIOSDynamicNat> nList);
		void UpdateViewIOSStaticNat(List<CiscoIOSStaticNat> nList);
		void UpdateViewCKPHostHideNat(List<CKPHideNat> nList);
		void UpdateViewCKPHostStaticNat(List<CKPStaticNat> nList);
		void UpdateViewCKPNetworkHideNat(List<CKPHideNat> nList);
		void UpdateViewCKPNetworkStaticNat(List<CKPStaticNat> nList);
		void UpdateViewCKPRuleNat(List<CKPRuleNat> nList);
		void UpdateViewSWRuleNat(List<SWRuleNat> nList);
		void UpdateViewPARuleNat(List<PARuleNat> nList);
		void UpdateViewPolicyPackage(List<string> packages);

		// edit operation:
		/// Show Contents
		event EventHandler<ContentShowEventArgs> FWObjectShowEvent;
		/// UPDATE Content
		event EventHandler<ContentEditEventArgs> FWObjectEditEvent;
		/// INSERT Content
		event EventHandler<ContentAddEventArgs> FWObjectAddEvent;
		/// DELETE Content
		event EventHandler<ContentDeleteEventArgs> FWObjectDeleteEvent;
		/// <summary>
		/// Each group and zone edit is split into an Editing and an Edited event sharing
		/// GroupEditEventArgs.
		/// </summary>
		event EventHandler<GroupEditEventArgs> AddressGroupEditingEvent;
		event EventHandler<GroupEditEventArgs> AddressGroupEditedEvent;
		event EventHandler<GroupEditEventArgs> ServiceGroupEditingEvent;
		event EventHandler<GroupEditEventArgs> ServiceGroupEditedEvent;
		event EventHandler<GroupEditEventArgs> ScheduleGroupEditingEvent;
		event EventHandler<GroupEditEventArgs> ScheduleGroupEditedEvent;
		event EventHandler<GroupEditEventArgs> ZoneEditingEvent;
		event EventHandler<GroupEditEventArgs> ZoneEditedEvent;
		event EventHandler<PolicyLocateEventArgs> PolicyLocateEvent;
		event EventHandler<NATPolicyEventArgs> NATPolicyEvent;
		event EventHandler<PolicyReOrderEventArgs> PolicyReOrderEvent;
		event EventHandler<PolicyConfigIndexEventArgs> PolicyConfigIndexEvent;
		/// <summary>
		/// Policy edits follow the same Editing then Edited pairing, both with PolicyEditEventArgs.
		/// </summary>
		event EventHandler<PolicyEditEventArgs> PolicyEditingEvent;
		event EventHandler<PolicyEditEventArgs> PolicyEditedEvent;
		event EventHandler<PolicyDeleteEventArgs> PolicyDeleteEvent;
		event EventHandler<PolicyEvent> PolicyAddingEvent;
		event EventHandler<PolicyAddEventArgs> PolicyAddedEvent;
		/// <summary>
		/// These three carry plain EventArgs, so handlers get no payload, and any selection they
		/// need comes from the view's properties, such as SelectedPolicyPackage.
		/// </summary>
		event EventHandler<EventArgs> PolicyPackageLoadEvent;
		event EventHandler<EventArgs> FirewallObjectLoadEvent;
		event EventHandler<EventArgs> NatObjectLoadEvent;

		event EventHandler<ADOMSelctionEventArgs> ADOMSelctionChangedEvent;
		/// <summary>
		/// The two network hide NAT events also carry plain EventArgs.
		/// </summary>
		event EventHandler<EventArgs> DisableCKPNetworkHideNatEvent;
		event EventHandler<EventArgs> CopyCKPNetworkHideNatEvent;
		event EventHandler GoToReportEvent;
	}
}
