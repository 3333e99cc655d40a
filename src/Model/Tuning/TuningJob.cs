/*
 * Holds one converted firewall configuration while it is tuned, then writes it out as JSON. The
 * constructor wraps the configuration's objects in five grouped collections kept in _collectionAll
 * under fixed string keys. It builds their indexes and group references, then loads the policy
 * packages and links objects to the policies that use them; the other sections are taken over as
 * given. Policy and object edits go through this class so those links stay in step. NAT is a later
 * phase: SetNatTuningJob must run before MergeNatTuningJob or any NAT getter. The Get…Json methods
 * serialize whatever state exists when they are called.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using DalneTec.Model;
using ICSharpCode.SharpZipLib.Zip;
using Newtonsoft.Json;
using DalneTec.Utils;

namespace DalneTec.Model.Tuning
{
    /// <summary>
    /// ConverterManager.Instance.GlobalTuningJob is another instance of this same class;
    /// SetGlobalPolicyRelation reads the global policies and global objects from it.
    /// </summary>
    public class TuningJob : ITuningJob
    {
        /// <summary>
        /// Five grouped collections keyed by the literal names "InterfaceALL", "AddressALL",
        /// "ServiceALL", "ScheduleALL" and "VPNALL". Every accessor here indexes it with one of
        /// those strings and casts with as, so a missing key throws KeyNotFoundException and a
        /// wrong type gives null, which then fails on the next member access. The same dictionary
        /// is passed to the policy collections whenever they link or check object names.
        /// </summary>
        private Dictionary<string, IFWGroupObjectCollection> _collectionAll;
        public PolicyPackageCollection _policyPackageCollection;
        public MulticastPolicyPackageCollection _multicastPolicyPackageCollection;
        /// <summary>
        /// Stays null until SetNatTuningJob picks a tuner, and stays null if no vendor branch
        /// matches. GetSpecNAT, GetTipsByName for the NAT types and every NAT getter below use it
        /// without a null check.
        /// </summary>
        public NATTuningBase NatTuningBase;

        /// <summary>
        /// The StaticRoute property returns this same list. EditFWObject rewrites Interface names
        /// in it in place when an interface is renamed, so it must be non-null whenever an
        /// interface primary key can change.
        /// </summary>
        public List<Route> StaticRouteList;
        public List<RoutePolicy> RoutePolicyList;
        public Dictionary<string, PrefixList> PrefixList;
        public Dictionary<string, PrefixList> PrefixList6;
        public Dictionary<string, AccessList> AccessList;
        public Dictionary<string, AccessList> AccessList6;
        public Dictionary<string, CommunityList> CommunityList;
        public Dictionary<string, RouteMap> RouteMap;
        public RouterBGP RouterBGP;
        public RouterOSPF RouterOSPF;
        public RouterISIS RouterISIS;
        public RouterMulticast RouterMulticast;

        /// <summary>
        /// Reads ConverterManager.Instance.CurrentConvertJob, so a convert job must be current
        /// before construction. In each group, BuildIndex runs before UpdateGroupReferenceALL, so
        /// members resolve against indexed groups. Schedules and VPN phases only get the reference
        /// step.
        /// </summary>
        public TuningJob(ConfigurationCollection FWConfig)
        {
            _collectionAll = new Dictionary<string, IFWGroupObjectCollection>();
            InterfaceALL InftAll = new InterfaceALL(
                new InterfaceCollection(FWConfig.Interfaces),
                new ZoneCollection(FWConfig.Zones)
            );
            _collectionAll.Add("InterfaceALL", InftAll);
            InftAll.IC.BuildIndex();
            AddressALL AddrAll = new AddressALL(
                new AddressIPCollection(FWConfig.AddressesIP),
                new AddressRangeCollection(FWConfig.AddressesRange),
                new AddressDomainCollection(FWConfig.AddressesDomain),
                new AddressGeographyCollection(FWConfig.AddressesGeography),
                new AddressGroupCollection(FWConfig.AddressGroups),
                new AddressMulticastCollection(FWConfig.AddressesMulticast),

                new Address6Collection(FWConfig.Addresses6),
                new AddressRange6Collection(FWConfig.AddressesRange6),
                new AddressGroup6Collection(FWConfig.AddressGroups6),
                new IPPoolCollection(FWConfig.IPPools),
                new VIPCollection(FWConfig.VIPs),
                new VIPGroupCollection(FWConfig.VIPGroups)
            );
            _collectionAll.Add("AddressALL", AddrAll);
            AddrAll.GC.BuildIndex();
            AddrAll.UpdateGroupReferenceALL();

            ServiceALL ServAll = new ServiceALL(
                new ServiceTCPUDPCollection(FWConfig.ServicesTCPUDP),
                new ServiceICMPCollection(FWConfig.ServicesICMP),
                new ServiceOtherCollection(FWConfig.ServicesProtocol),
                new ServiceGroupCollection(FWConfig.ServiceGroups)
            );
            _collectionAll.Add("ServiceALL", ServAll);
            ServAll.GROUPC.BuildIndex();
            ServAll.UpdateGroupReferenceALL();

            ScheduleALL SchedAll = new ScheduleALL(
                new ScheduleOnceCollection(FWConfig.SchedulesOnce),
                new ScheduleRecurCollection(FWConfig.SchedulesRecur),
                new ScheduleGroupCollection(FWConfig.ScheduleGroups)
            );
            _collectionAll.Add("ScheduleALL", SchedAll);
            SchedAll.UpdateGroupReferenceALL();

            VPNALL VPNAll = new VPNALL(
                new VPNPhase1Collection(FWConfig.VPNPhase1),
                new VPNPhase2Collection(FWConfig.VPNPhase2)
            );
            _collectionAll.Add("VPNALL", VPNAll);
            VPNAll.UpdateGroupReferenceALL();

            // Packages are indexed only after all five object collections exist, because the
            // linking below resolves names through _collectionAll. Index building must also come
            // before linking and before the storage update.
            _policyPackageCollection = new PolicyPackageCollection(FWConfig.PolicyPackages);
            foreach (KeyValuePair<string, PolicyCollection> one_package in _policyPackageCollection.PolicyPackages)
            {
                PolicyCollection pCollection = one_package.Value;
                pCollection.BuildIndex();

                // Comment handling runs only when the current convert job asks for source
                // comments. MergeNatTuningJob repeats this check after NAT merging replaces the
                // packages.
                if (ConverterManager.Instance.CurrentConvertJob.SetSourceComment)
                {
                    pCollection.HandleCommentForUserChoice();
                }
            }
            UpdateFWObjectPolicyReference();
            // Only the address, service and schedule collections take part in the storage update.
            // Interfaces and VPNs are left out here, as they are in CleanupByPolicyReference.
            UpdateFWObjectCollectionStorage();

            ///////// multicast policy
            _multicastPolicyPackageCollection = new MulticastPolicyPackageCollection(FWConfig.MulticastPolicyPackages);
            // Multicast packages are linked to the same object collections after the unicast ones.
            // No index is built for them first.
            UpdateFWObjectMulticastPolicyReference();


            // From here on, sections are assigned as they come from the configuration, with no
            // tuning step. The export methods serialize whatever these hold, and a null section is
            // dropped from the JSON by NullValueHandling.Ignore.
            ObjectSort = FWConfig.ObjectSort;
            LinkMonitor = FWConfig.LinkMonitor;
            AppCtrlRPCEntries = FWConfig.AppCtrlRPCEntries;
            AppCtrlRPCs = FWConfig.AppCtrlRPCs;
            TrustHost = FWConfig.TrustHost;

            // Route Section
            StaticRouteList = FWConfig.StaticRoute;
            RoutePolicyList = FWConfig.RoutePolicy;

            PrefixList = FWConfig.PrefixList;
            PrefixList6 = FWConfig.PrefixList6;
            AccessList = FWConfig.AccessList;
            AccessList6 = FWConfig.AccessList6;
            RouteMap = FWConfig.RouteMap;
            CommunityList = FWConfig.CommunityList;
            RouterBGP = FWConfig.RouterBGP;
            RouterOSPF = FWConfig.RouterOSPF;
            RouterISIS = FWConfig.RouterISIS;
            RouterMulticast = FWConfig.RouterMulticast;

            // User Section
            Radiuses = FWConfig.Radiuses;
            LDAPs = FWConfig.LDAPs;
            Tacacses = FWConfig.Tacacses;
            Users = FWConfig.Users;
            UserMessage = FWConfig.UserMessage;
            UsersClass = FWConfig.UsersClass;
            SyslogHosts = FWConfig.SyslogHosts;
            SNMPInfo = FWConfig.SNMPInfo;
            SNMPCommunity = FWConfig.SNMPCommunity;
            UserGroups = FWConfig.UserGroups;
            UserGroupsMatch = FWConfig.UserGroupsMatch;

            // DHCP Section
            DHCPReserved = FWConfig.DHCPReserved;
            DHCPServer = FWConfig.DHCPServer;

            // VPN Section
            VPNPhase1 = FWConfig.VPNPhase1;
            VPNPhase2 = FWConfig.VPNPhase2;
            VPNManual = FWConfig.VPNManual;
            Concentrator = FWConfig.Concentrator;
            VPNVPDN = FWConfig.VPNVPDN;
            // The configuration's section is stored under a property with another name.
            // GetConfigCollectionsJson writes it back under the configuration's original property.
            VPNGaldaviaClient = FWConfig.VPNFortiClient;

            Global = FWConfig.Global;
            HA = FWConfig.HA;
            DNS = FWConfig.DNS;
            NTP = FWConfig.NTP;

            VDOMs = FWConfig.Vdoms;
            CurrVDOM = FWConfig.CurrVDOM;
            ManagementVDOM = FWConfig.ManagementVDOM;

            FirewallTarget = FWConfig.FirewallTarget;
            FirewallGroupTarget = FWConfig.FirewallGroupTarget;

            VdomLink = FWConfig.VdomLink;
            SessionHelper = FWConfig.SessionHelper;

            // Keeps the raw multicast dictionary from the configuration.
            // _multicastPolicyPackageCollection, built from the same input above, holds the linked
            // collections, while the exports read this raw one.
            MulticastPolicyPackages = FWConfig.MulticastPolicyPackages;
            // Product and version are copied before any NAT work. SetNatTuningJob compares
            // nMajorVersion and nMinorVersion to choose a NAT tuner for one series.
            strProduct = FWConfig.strProduct;
            nMajorVersion = FWConfig.nMajorVersion;
            nMinorVersion = FWConfig.nMinorVersion;
            RawObjectCounter = FWConfig.RawObjectCounter;
        }

        /// <summary>
        /// Nothing is cached in this class: each read calls GetAllInOne on AddressALL's pool
        /// collection. IPPoll, near the end, returns the same result.
        /// </summary>
        public Dictionary<string, IPPool> IPPools
        {
            get
            {
                AddressALL AddrAll = _collectionAll["AddressALL"] as AddressALL;
                return AddrAll.PoolC.GetAllInOne();
            }
        }

        public Dictionary<string, VIP> VIPs
        {
            get
            {
                AddressALL AddrAll = _collectionAll["AddressALL"] as AddressALL;
                return AddrAll.VIPC.GetAllInOne();
            }
        }

        public List<VIPGroup> VIPGroups
        {
            get
            {
                AddressALL AddrAll = _collectionAll["AddressALL"] as AddressALL;
                return AddrAll.VIPGrp.GetAllInOne();
            }
        }

        public Dictionary<string, List<string>> ObjectSort
        {
            get;
            set;
        }


        #region VDOM Section

        /// <summary>
        /// CurrVDOM also serves GetCurrentVDOM, and GetConversionStatistics uses it as the package
        /// key outside LORNELIO mode.
        /// </summary>
        public List<string> VDOMs
        {
            get;
            set;
        }

        public string CurrVDOM
        {
            get;
            set;
        }

        public string ManagementVDOM
        {
            get;
            set;
        }

        #endregion

        #region User Section
        /// <summary>
        /// Private setters: the user, logging and SNMP sections below are set once by the
        /// constructor and afterwards only read by the export methods.
        /// </summary>
        public Dictionary<string, Radiuse> Radiuses
        {
            get;
            private set;
        }

        public Dictionary<string, Tacacs> Tacacses
        {
            get;
            private set;
        }

        public Dictionary<string, Ldap> LDAPs
        {
            get;
            private set;
        }

        public Dictionary<string, UserLocal> Users
        {
            get;
            private set;
        }

        public string UserMessage
        {
            get;
            private set;
        }

        public Dictionary<string, UserClassType> UsersClass
        {
            get;
            private set;
        }

        public Dictionary<string, SyslogHostType> SyslogHosts
        {
            get;
            private set;
        }

        public SNMPInfoType SNMPInfo
        {
            get;
            private set;
        }

        public Dictionary<string, SNMPCommunityType> SNMPCommunity
        {
            get;
            private set;
        }

        public Dictionary<string, UserGroup> UserGroups
        {
            get;
            private set;
        }

        public Dictionary<string, UserGroupMatch> UserGroupsMatch
        {
            get;
            private set;
        }

        #endregion

        #region Router Section
        /// <summary>
        /// StaticRoute and RoutePolicy return the public fields themselves, so a change made
        /// through either name is seen through the other.
        /// </summary>
        public List<Route> StaticRoute
        {
            get
            {
                return StaticRouteList;
            }
        }

        public List<RoutePolicy> RoutePolicy
        {
            get
            {
                return RoutePolicyList;
            }
        }
        #endregion

        #region DHCP Section
        public List<DHCPResvd> DHCPReserved
        {
            get;
            private set;
        }

        public Dictionary<string, DHCPServ> DHCPServer
        {
            get;
            private set;
        }

        #endregion

        #region VPN Section
        public Dictionary<string, VPNPh1> VPNPhase1
        {
            get;
            private set;
        }

        public Dictionary<string, VPNPh2> VPNPhase2
        {
            get;
            private set;
        }

        public Dictionary<string, VPNMan> VPNManual
        {
            get;
            private set;
        }

        public Dictionary<string, string> Concentrator
        {
            get;
            private set;
        }

        public VPN_VPDN VPNVPDN
        {
            get;
            private set;
        }

        public Dictionary<string, VPN_FORTICLIENT> VPNGaldaviaClient
        {
            get;
            private set;
        }
        #endregion

        #region Trust Host
        public List<TrustHostIP> TrustHost
        {
            get;
            private set;
        }
        #endregion


        #region System Section
        public SystemGlobal Global
        {
            get;
            private set;
        }

        public SystemDns DNS
        {
            get;
            private set;
        }

        public SystemHA HA
        {
            get;
            private set;
        }

        public SystemNTP NTP
        {
            get;
            private set;
        }

        /// <summary>
        /// Set only in MergeNatTuningJob, from the NAT tuner. Before that it is null, and the
        /// exports leave it out of the JSON.
        /// </summary>
        public List<CentralNAT> CentralNATTable
        {
            get;
            private set;
        }
        #endregion

        #region Objects From SDK5.1

        public Dictionary<string, LinkMonitor> LinkMonitor
        {
            get;
            private set;
        }

        public Dictionary<string, AppCtrlRPC> AppCtrlRPCs
        {
            get;
            private set;
        }

        public Dictionary<string, AppCtrlRPCEntry> AppCtrlRPCEntries
        {
            get;
            private set;
        }

        #endregion

        /// <summary>
        /// GetConfigCollectionsJsonDevicePlaceHolder looks these up by VDOM name. An entry here
        /// wins over one in FirewallGroupTarget.
        /// </summary>
        public Dictionary<string, Firewall> FirewallTarget
        {
            get;
            private set;
        }

        public Dictionary<string, FirewallGroup> FirewallGroupTarget
        {
            get;
            private set;
        }

        public Dictionary<string, RawObjCounter> RawObjectCounter
        {
            get;
            private set;
        }

        public Dictionary<string, VdomLink> VdomLink
        {
            get;
            private set;
        }

        public Dictionary<string, SessionHelper> SessionHelper
        {
            get;
            private set;
        }

        public string strProduct
        {
            get;
            private set;
        }

        public int nMajorVersion
        {
            get;
            private set;
        }

        public int nMinorVersion
        {
            get;
            private set;
        }



        ///////// policy
        public PolicyOrg GetDefaultNewPolicy(string package, GlobalLocationType gType)
        {
            // This method only looks the collection up. The package's collection builds the
            // default policy for location gType.
            PolicyCollection pCollection = _policyPackageCollection.GetPolicyCollection(package);
            return pCollection.GetDefaultNext(gType);
        }

        /// <summary>
        /// ResultID 0 means success. There is no failure path of its own, so errors come out as
        /// exceptions from the collection. FullIndex is read from the new policy after it has been
        /// stored and linked again.
        /// </summary>
        public PolicyModifyResult EditPolicy(string package, int key, PolicyOrg newPolicy, GlobalLocationType gType)
        {
            PolicyModifyResult returnObj = new PolicyModifyResult();

            PolicyCollection matchPolicyCollection = _policyPackageCollection.GetPolicyCollection(package);
            matchPolicyCollection.GetValueByPK(key, gType);

            // The edited policy is a new object: the objects' references to the old one, found by
            // its nIndex, go first, then the new policy's references are added.
            matchPolicyCollection.UpdateFWObjectSpecificPolicyReference(package, _collectionAll, new PolicyOrg(key, gType));
            matchPolicyCollection.Edit("", key, "", null, newPolicy, false, gType);
            matchPolicyCollection.UpdateFWObjectSpecificPolicyReference(package, _collectionAll, newPolicy);
            returnObj.FullIndex = matchPolicyCollection.GetPolicyFullIndex(newPolicy);
            returnObj.ResultID = 0;

            return returnObj;
        }

        /// <summary>
        /// Sets strOriginal to "rule" before Add, then links objects to the new policy so its
        /// references exist before FullIndex is read. ResultID is always 0 on return.
        /// </summary>
        public PolicyModifyResult AddPolicy(string package, PolicyOrg newPolicy, GlobalLocationType gType)
        {
            PolicyModifyResult returnObj = new PolicyModifyResult();

            PolicyCollection matchPolicyCollection = _policyPackageCollection.GetPolicyCollection(package);
            newPolicy.strOriginal = "rule";

            matchPolicyCollection.Add(newPolicy, gType);
            matchPolicyCollection.UpdateFWObjectSpecificPolicyReference(package, _collectionAll, newPolicy);
            returnObj.FullIndex = matchPolicyCollection.GetPolicyFullIndex(newPolicy);
            returnObj.ResultID = 0;

            return returnObj;
        }

        /// <summary>
        /// ResultID 0 on success. It is -1, with a message, when TuningUtil.CanScopeModify rejects
        /// the policy's objectScope; in that case no reference or policy is changed.
        /// </summary>
        public PolicyModifyResult DeletePolicy(string package, int key, GlobalLocationType gType)
        {
            PolicyModifyResult returnObj = new PolicyModifyResult();

            PolicyCollection matchPolicyCollection = _policyPackageCollection.GetPolicyCollection(package);
            PolicyOrg policy = matchPolicyCollection.GetValueByPK(key, gType);

            if (TuningUtil.CanScopeModify(policy.objectScope))
            {
                // A placeholder with the deleted key and the original nIndex. It drops the objects'
                // references to the policy before the policies after it are renumbered into its
                // slot, and lets the full index be recomputed for the slot.
                PolicyOrg newPolicy = new PolicyOrg(key, gType);
                newPolicy.nIndex = policy.nIndex;
                matchPolicyCollection.UpdateFWObjectSpecificPolicyReference(package, _collectionAll, newPolicy);
                matchPolicyCollection.Delete("", key, gType);
                returnObj.FullIndex = matchPolicyCollection.GetPolicyFullIndex(newPolicy);
                returnObj.ResultID = 0;
            }
            else
            {
                returnObj.ResultID = -1;
                returnObj.ErrorMessage = "Unable to delete global policy in local ADOM.";
            }


            return returnObj;
        }

        /// <summary>
        /// The nIndex argument goes to GetValueByPK as the primary key, the same lookup that
        /// EditPolicy and DeletePolicy use with their key argument.
        /// </summary>
        public PolicyOrg GetPolicyByIndex(string package, int nIndex, GlobalLocationType gType)
        {
            PolicyCollection matchPolicyCollection = _policyPackageCollection.GetPolicyCollection(package);
            return matchPolicyCollection.GetValueByPK(nIndex, gType);
        }

        #region FW Common Objects
        /// <summary>
        /// Works in three stages: validate, edit, propagate. FWType must be one of the five
        /// _collectionAll keys, or the indexer throws KeyNotFoundException. Name checks run only
        /// for a primary-key change and return ResultID -1 before anything is modified. After the
        /// edit, a rename reaches group members of the same kind and every policy package.
        /// isGrpMemberUpdate separately relinks the policies to the changed groups.
        /// </summary>
        public BaseFWResult EditFWObject(string FWType, string objName, object PK, string colName, object OldValue, object NewValue, bool isPKUpdate, bool isGrpMemberUpdate)
        {
            BaseFWResult returnObj = new BaseFWResult();

            IFWGroupObjectCollection matchCollection = _collectionAll[FWType];

            if (isPKUpdate)
            {
                // With isPKUpdate set, NewValue must be non-null because ToString is called on it.
                // The message names a 128-character limit, but CheckPKObjNameLen applies the
                // actual test. The length check runs before the duplicate check, so an overlong
                // duplicate reports the length error.
                if (!matchCollection.CheckPKObjNameLen(NewValue.ToString().Length))
                {
                    returnObj.ResultID = -1;
                    returnObj.ErrorMessage = "Object name cannot exceed 128 characters.";
                    return returnObj;
                }

                if (!matchCollection.CheckPKConstrain(NewValue.ToString()))
                {
                    returnObj.ResultID = -1;
                    returnObj.ErrorMessage = "Duplicate entry exists.";
                    return returnObj;
                }
            }

            returnObj.FWObj = matchCollection.Edit(objName, PK, colName, OldValue, NewValue, isPKUpdate);

            /////// Check this modification available at local level
            List<string> packageRevise = _policyPackageCollection.GetPackageNameAll();

            // The rename calls pass OldValue and NewValue through as string, so a non-string key
            // reaches the collections as null. The static route loop below compares with ToString
            // instead.
            if (isPKUpdate)
            {
                //Policy will update fwobject reference
                matchCollection.UpdateForMemberPKEdit(FWType, OldValue as string, NewValue as string);

                //handle policy for object member
                _policyPackageCollection.UpdateForMemberPKEdit(FWType, OldValue as string, NewValue as string);

                //FWObject update itself reference (group -> member)
                if (FWType == "InterfaceALL")
                {
                    //Static Route
                    foreach (Route item in StaticRouteList)
                    {
                        // Static routes name their interface as text, so each route whose
                        // Interface equals the old name is pointed at the new one. Example:
                        // renaming "port1" to "wan1" changes every route with Interface "port1"
                        // and leaves the others alone.
                        if (item.Interface == OldValue.ToString())
                        {
                            item.Interface = NewValue.ToString();
                        }
                    }

                    /////// Handle VIP interface reference
                    AddressALL addr = _collectionAll["AddressALL"] as AddressALL;
                    addr.UpdateAssociatedIntf(OldValue as string, NewValue as string);
                }
            }

            // A change in group membership changes which objects a policy reaches through its
            // groups. Every package therefore rebuilds its references for this FWType, whether or
            // not a primary key changed.
            if (isGrpMemberUpdate)
            {
                foreach (string one in packageRevise)
                {
                    PolicyCollection policy = _policyPackageCollection.GetPolicyCollection(one);
                    policy.UpdateFWObjectPolicyReferenceForFWGrpMemberEdit(one, _collectionAll, FWType);
                }
            }

            return returnObj;
        }
        #endregion

        #region Add FW Common Objects
        /// <summary>
        /// The duplicate-key check is the only guard. On success the result is returned as built,
        /// so ResultID keeps its BaseResult default.
        /// </summary>
        public BaseResult AddFWObject(string FWType, string key, BaseFWObject obj)
        {
            BaseResult returnObj = new BaseResult();

            IFWObjectCollection matchCollection = _collectionAll[FWType];

            if (!matchCollection.CheckPKConstrain(key))
            {
                returnObj.ResultID = -1;
                returnObj.ErrorMessage = "Duplicate entry exists.";
                return returnObj;
            }

            matchCollection.Add(key, obj);
            return returnObj;
        }
        #endregion

        #region Delete FW Common Object
        /// <summary>
        /// Deletion is refused while the object is still in use. Group membership is checked first
        /// (ResultID -1), then policy use (-2), so an object used by both reports -1. Those
        /// references must be removed first, through a group or policy edit, before the delete goes
        /// through.
        /// </summary>
        public BaseResult DeleteFWObject(string FWType, string objName, object PK)
        {
            BaseResult returnObj = new BaseResult();
            IFWObjectCollection matchCollection = _collectionAll[FWType];

            if (matchCollection.IsRefrencedByGroup(PK, objName))
            {
                returnObj.ResultID = -1;
                returnObj.ErrorMessage = "Referenced by group.";
                return returnObj;
            }
            else if (matchCollection.IsRefrencedByPolicy(PK, objName))
            {
                returnObj.ResultID = -2;
                returnObj.ErrorMessage = "Referenced by policy.";
                return returnObj;
            }
            matchCollection.Delete(objName, PK);
            return returnObj;
        }
        #endregion

        #region Show Related Object
        /// <summary>
        /// Returns null when the object is not found. Otherwise the policies that reference it, for
        /// the given package and the current domain, are wrapped in a temporary PolicyCollection
        /// and returned through its GetAllInOne; the wrapper is not kept.
        /// </summary>
        public List<PolicyOrg> PolicyLocateForFWObject(string policypackage, string FWType, string objName, object PK)
        {
            IFWObjectCollection matchCollection = _collectionAll[FWType];
            BaseFWObject matchFWObject = matchCollection.GetSpecBaseFWObject(PK, objName);

            if (matchFWObject != null)
            {
                List<PolicyOrg> refPolicies = matchFWObject.GetReferencedPolicy(policypackage, ConverterManager.Instance.GetCurrentDomain());
                PolicyCollection tempCollection = new PolicyCollection(refPolicies);
                return tempCollection.GetAllInOne();
            }

            return null;
        }
        #endregion

        #region Show Related Policy
        public List<PolicyOrg> NATPolicyRelation(string package, NATType ty, int nPK)
        {
            // Returns the package's Middle-location list from PolicyPackages, or null for an
            // unknown package. Header and footer policies are not part of the result.
            if (PolicyPackages.ContainsKey(package))
            {
                return PolicyPackages[package][GlobalLocationType.Middle];
            }

            return null;
        }

        public BaseNAT GetSpecNAT(string package, NATType ty, int nPK)
        {
            // SetNatTuningJob must have run first. The entry is looked up by package, primary key
            // and NAT type.
            return NatTuningBase.GetValueByPK(package, nPK, ty);
        }
        #endregion

        #region Misc
        public List<string> GetInterfacesAllWithZone()
        {
            List<string> ret = new List<string>();
            return ret;
        }

        public PolicyReorderResult PolicyReOrder(string package, int oldIndex, int newIndex, GlobalLocationType gType)
        {
            PolicyReorderResult returnObj = new PolicyReorderResult();
            PolicyCollection pCollection = _policyPackageCollection.GetPolicyCollection(package);
            // The refreshed full list is returned even when ReOrder reports an error, so callers
            // check ResultID before assuming the order changed.
            var resObj = pCollection.ReOrder(oldIndex, newIndex, gType);
            returnObj.ErrorMessage = resObj.ErrorMessage;
            returnObj.ResultID = resObj.ResultID;
            returnObj.pList = pCollection.GetAllInOne();
            return returnObj;
        }

        public PolicyReorderResult ConfigStartIndex(string package, int newStart)
        {
            PolicyReorderResult returnObj = new PolicyReorderResult();
            PolicyCollection pCollection = _policyPackageCollection.GetPolicyCollection(package);
            // Same pattern as PolicyReOrder: the collection applies newStart, and its result code
            // goes back with the refreshed list.
            var resObj = pCollection.ConfigStartIndex(newStart);
            returnObj.ErrorMessage = resObj.ErrorMessage;
            returnObj.ResultID = resObj.ResultID;
            returnObj.pList = pCollection.GetAllInOne();
            return returnObj;
        }
        #endregion

        /// <summary>
        /// Clears policy references on all five grouped collections, interfaces and VPNs included.
        /// Until UpdateFWObjectPolicyReference runs again, IsRefrencedByPolicy sees no policy use,
        /// so DeleteFWObject would accept a delete in between.
        /// </summary>
        private void ClearFWObjectPolicyReference()
        {
            try
            {
                ///// Address
                InterfaceALL FWInftAll = _collectionAll["InterfaceALL"] as InterfaceALL;
                AddressALL FWAddrAll = _collectionAll["AddressALL"] as AddressALL;
                ServiceALL FWServAll = _collectionAll["ServiceALL"] as ServiceALL;
                ScheduleALL FWSchedAll = _collectionAll["ScheduleALL"] as ScheduleALL;
                VPNALL FWVPNAll = _collectionAll["VPNALL"] as VPNALL;
                FWInftAll.ClearPolicyReference();
                FWAddrAll.ClearPolicyReference();
                FWServAll.ClearPolicyReference();
                FWSchedAll.ClearPolicyReference();
                FWVPNAll.ClearPolicyReference();
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Links objects to policies one package at a time through _collectionAll.
        /// RestoredomainPolicy and MergeNatTuningJob call ClearFWObjectPolicyReference first, while
        /// the constructor calls this without clearing.
        /// </summary>
        public void UpdateFWObjectPolicyReference()
        {
            List<string> policyRevise = _policyPackageCollection.GetPackageNameAll();
            foreach (string one in policyRevise)
            {
                PolicyCollection policy = _policyPackageCollection.GetPolicyCollection(one);
                policy.UpdateFWObjectPolicyReference(one, _collectionAll);
            }
        }

        /// <summary>
        /// Same walk for the multicast packages. RestoredomainPolicy and MergeNatTuningJob call
        /// only the unicast walk above.
        /// </summary>
        public void UpdateFWObjectMulticastPolicyReference()
        {
            List<string> policyRevise = _multicastPolicyPackageCollection.GetPackageNameAll();
            foreach (string one in policyRevise)
            {
                MulticastPolicyCollection policy = _multicastPolicyPackageCollection.GetPolicyCollection(one);
                policy.UpdateFWObjectPolicyReference(one, _collectionAll);
            }
        }

        public void UpdateFWObjectCollectionStorage()
        {
            AddressALL FWAddrAll = _collectionAll["AddressALL"] as AddressALL;
            ServiceALL FWServAll = _collectionAll["ServiceALL"] as ServiceALL;
            ScheduleALL FWSchedAll = _collectionAll["ScheduleALL"] as ScheduleALL;
            FWAddrAll.UpdateFWObjectCollectionStorage();
            FWServAll.UpdateFWObjectCollectionStorage();
            FWSchedAll.UpdateFWObjectCollectionStorage();
        }

        public List<string> GetTipsByName(List<string> names, string FWType)
        {
            // Four NAT type names go to the NAT tuner, which must already exist. Any other FWType
            // must be a _collectionAll key such as "AddressALL", or the dictionary indexer throws
            // KeyNotFoundException.
            if (FWType.Equals("NatAddress") || FWType.Equals("NatService") ||
                FWType.Equals("NatInterface") || FWType.Equals("NatACLName"))
            {
                return NatTuningBase.GetTipsByName(names, FWType);
            }
            else
            {
                IFWObjectCollection matchCollection = _collectionAll[FWType];
                return matchCollection.GetToolTipString(names);
            }
        }

        public List<string> GetAutoGenToolTip(List<string> names, string FWType, string pkg)
        {
            // Only FWType "Policy" with a package that GetPolicyCollection finds yields tooltips.
            // Every other case returns null, not an empty list.
            if (FWType == "Policy")
            {
                PolicyCollection policy = _policyPackageCollection.GetPolicyCollection(pkg);
                if (policy != null)
                {
                    return policy.GetToolTipString(names);
                }
            }

            return null;
        }

        public List<string> GetPolicyPackageList()
        {
            List<string> ret = _policyPackageCollection.GetPackageNameAll();
            return ret;
        }

        public PolicyCollection GetPolicyCollection(string package)
        {
            return _policyPackageCollection.GetPolicyCollection(package);
        }

        public string AssigedGlobalPolicy { get; set; }
        /// <summary>
        /// Records the global package name even when there is no global tuning job. With one, the
        /// global package's Header and Footer lists go to the local packages; that collection must
        /// have both keys or the indexer throws. If the package is not found, that step is skipped
        /// but the object steps still run.
        /// </summary>
        public void SetGlobalPolicyRelation(string globalPolicyPackage)
        {
            AssigedGlobalPolicy = globalPolicyPackage;
            TuningJob globalTuning = ConverterManager.Instance.GlobalTuningJob;
            if (globalTuning != null)
            {
                PolicyCollection globalPolicyCollection = globalTuning.GetPolicyCollection(globalPolicyPackage);
                if (globalPolicyCollection != null)
                {
                    _policyPackageCollection.SetGlobalPolicyRelation(
                        globalPolicyCollection.FWCollection[GlobalLocationType.Header],
                        globalPolicyCollection.FWCollection[GlobalLocationType.Footer]
                    );
                }

                // Read once and reused below. Each of the 13 object collections (four address,
                // four service, three schedule, two VPN) receives the matching global collection
                // from the global job, these local package names and the global package name.
                List<string> currPolicyPackageList = GetPolicyPackageList();

                CollectionAddrSubnet.SetGlobalPolicyRelation(
                    globalTuning.CollectionAddrSubnet.GetGlobalFWCollection(), currPolicyPackageList, globalPolicyPackage);

                CollectionAddrRange.SetGlobalPolicyRelation(
                    globalTuning.CollectionAddrRange.GetGlobalFWCollection(), currPolicyPackageList, globalPolicyPackage);

                CollectionAddrDomain.SetGlobalPolicyRelation(
                    globalTuning.CollectionAddrDomain.GetGlobalFWCollection(), currPolicyPackageList, globalPolicyPackage);

                CollectionAddrGroup.SetGlobalPolicyRelation(
                    globalTuning.CollectionAddrGroup.GetGlobalFWCollection(), currPolicyPackageList, globalPolicyPackage);

                CollectionServiceTCPUDP.SetGlobalPolicyRelation(
                    globalTuning.CollectionServiceTCPUDP.GetGlobalFWCollection(), currPolicyPackageList, globalPolicyPackage);

                CollectionServiceICMP.SetGlobalPolicyRelation(
                    globalTuning.CollectionServiceICMP.GetGlobalFWCollection(), currPolicyPackageList, globalPolicyPackage);

                CollectionServiceOther.SetGlobalPolicyRelation(
                    globalTuning.CollectionServiceOther.GetGlobalFWCollection(), currPolicyPackageList, globalPolicyPackage);

                CollectionServiceGroup.SetGlobalPolicyRelation(
                    globalTuning.CollectionServiceGroup.GetGlobalFWCollection(), currPolicyPackageList, globalPolicyPackage);

                CollectionScheduleOnce.SetGlobalPolicyRelation(
                    globalTuning.CollectionScheduleOnce.GetGlobalFWCollection(), currPolicyPackageList, globalPolicyPackage);

                CollectionScheduleRecur.SetGlobalPolicyRelation(
                    globalTuning.CollectionScheduleRecur.GetGlobalFWCollection(), currPolicyPackageList, globalPolicyPackage);

                CollectionScheduleGroup.SetGlobalPolicyRelation(
                    globalTuning.CollectionScheduleGroup.GetGlobalFWCollection(), currPolicyPackageList, globalPolicyPackage);

                CollectionVPNPhase1.SetGlobalPolicyRelation(
                    globalTuning.CollectionVPNPhase1.GetGlobalFWCollection(), currPolicyPackageList, globalPolicyPackage);

                CollectionVPNPhase2.SetGlobalPolicyRelation(
                    globalTuning.CollectionVPNPhase2.GetGlobalFWCollection(), currPolicyPackageList, globalPolicyPackage);
            }
        }

        /// <summary>
        /// based on VDOM, re-constructs the designated the domain in 
        /// the policypackage
        /// </summary>
        /// <param name="PolicySet"></param>
        public void RestoredomainPolicy(Dictionary<string, List<PolicyOrg>> PolicySet)
        {
            // The old package collection is dropped. Unlike the constructor, no source-comment
            // handling and no storage update run here. Clearing before relinking removes
            // references to policies that are gone.
            _policyPackageCollection = new PolicyPackageCollection(PolicySet);

            foreach (KeyValuePair<string, PolicyCollection> one_package in _policyPackageCollection.PolicyPackages)
            {
                PolicyCollection pCollection = one_package.Value;
                pCollection.BuildIndex();
            }

            ClearFWObjectPolicyReference();
            UpdateFWObjectPolicyReference();
        }

        /// <summary>
        /// Visits every policy at every location of every package and asks it which names it uses
        /// that _collectionAll cannot resolve. The result is nested by package name, then policy
        /// strName, then category key, then the missing names. If two policies in a package share a
        /// strName, only the first one's map is stored, though each one still logs warnings. One
        /// log entry is written per category.
        /// </summary>
        public Dictionary<string, Dictionary<string, Dictionary<string, List<string>>>> FindUndefinedObjects()
        {
            string strVDom = ConverterManager.Instance.GetCurrentDomain();
            Dictionary<string, Dictionary<string, Dictionary<string, List<string>>>> undefinedInPolicy = new Dictionary<string, Dictionary<string, Dictionary<string, List<string>>>>();
            foreach (KeyValuePair<string, PolicyCollection> one_package in _policyPackageCollection.PolicyPackages)
            {
                foreach (KeyValuePair<GlobalLocationType, List<PolicyOrg>> one_gType in one_package.Value.FWCollection)
                {
                    foreach (PolicyOrg p in one_gType.Value)
                    {
                        Dictionary<string, List<string>> undefined = p.FindUndefindObject(_collectionAll);
                        if (undefined.Count > 0)
                        {
                            if (!undefinedInPolicy.ContainsKey(one_package.Key))
                            {
                                undefinedInPolicy.Add(one_package.Key, new Dictionary<string, Dictionary<string, List<string>>>());
                            }
                            if (!undefinedInPolicy[one_package.Key].ContainsKey(p.strName))
                            {
                                undefinedInPolicy[one_package.Key].Add(p.strName, undefined);
                            }

                            foreach (KeyValuePair<string, List<string>> item in undefined)
                            {
                                string vdomInfo = "";
                                // The package is named in the message only when it differs from
                                // the current domain. Example: domain "root" and package "pkgA"
                                // give `, package "pkgA"` after the Vdom part, while a package
                                // named "root" adds nothing.
                                if (strVDom != one_package.Key)
                                {
                                    vdomInfo = string.Format(", package \"{0}\"", one_package.Key);
                                }
                                string undefinedObjStr = MiscUtil.StringListCat(item.Value, "\", \"");
                                string detail = string.Format(
                                    "{0} \"{1}\" in policy {2} of Vdom \"{3}\"{4} is not defined.",
                                    item.Key, undefinedObjStr, p.strName, strVDom, vdomInfo);
                                // Each warning goes into ConversionLogs under the current domain
                                // with category "Warning", stamped with the time of logging as a
                                // short time string.
                                ConversionLog aLog = new ConversionLog(4, DateTime.Now.ToShortTimeString(), "Undefined object", detail, "");
                                ConverterManager.Instance.ConversionLogs.AddLog(ConverterManager.Instance.GetCurrentDomain(), "Warning", aLog);
                            }
                        }
                    }
                }
            }

            return undefinedInPolicy;
        }

        private bool PKValidateDict<T>(Dictionary<string, T> dict, string name)
        {
            return dict.ContainsKey(name);
        }

        #region NAT Section
        /// <summary>
        /// Builds a new dictionary on every read, converting each package's BaseNAT list element by
        /// element with a cast. A cast of a reference does not copy, so the entries are the tuner's
        /// own objects: editing an entry reaches the tuner, but adding to or removing from the
        /// returned lists does not. A NAT type absent from NATCollection gives an empty dictionary,
        /// and an element of another type makes the cast throw InvalidCastException.
        /// </summary>
        public Dictionary<string, List<CiscoPIXSourceNat>> PIXSourceNat
        {
            get
            {
                Dictionary<string, List<CiscoPIXSourceNat>> ret = new Dictionary<string, List<CiscoPIXSourceNat>>();
                if (NatTuningBase.NATCollection.ContainsKey(NATType.CiscoPIXSource))
                {
                    foreach (KeyValuePair<string, List<BaseNAT>> aPair in NatTuningBase.NATCollection[NATType.CiscoPIXSource])
                    {
                        ret.Add(aPair.Key, aPair.Value.ConvertAll<CiscoPIXSourceNat>(x => (CiscoPIXSourceNat)x));
                    }
                }

                return ret;
            }
        }

        /// <summary>
        /// Same construction as PIXSourceNat, reading the destination key of NATCollection.
        /// </summary>
        public Dictionary<string, List<CiscoPIXDestinationNat>> PIXDestinationNat
        {
            get
            {
                Dictionary<string, List<CiscoPIXDestinationNat>> ret = new Dictionary<string, List<CiscoPIXDestinationNat>>();
                if (NatTuningBase.NATCollection.ContainsKey(NATType.CiscoPIXDestination))
                {
                    foreach (KeyValuePair<string, List<BaseNAT>> aPair in NatTuningBase.NATCollection[NATType.CiscoPIXDestination])
                    {
                        ret.Add(aPair.Key, aPair.Value.ConvertAll<CiscoPIXDestinationNat>(x => (CiscoPIXDestinationNat)x));
                    }
                }

                return ret;
            }
        }

        public Dictionary<string, List<CiscoPIXStaticNat>> PIXStaticNat
        {
            get
            {
                Dictionary<string, List<CiscoPIXStaticNat>> ret = new Dictionary<string, List<CiscoPIXStaticNat>>();
                if (NatTuningBase.NATCollection.ContainsKey(NATType.CiscoPIXStatic))
                {
                    foreach (KeyValuePair<string, List<BaseNAT>> aPair in NatTuningBase.NATCollection[NATType.CiscoPIXStatic])
                    {
                        ret.Add(aPair.Key, aPair.Value.ConvertAll<CiscoPIXStaticNat>(x => (CiscoPIXStaticNat)x));
                    }
                }

                return ret;
            }
        }

        public Dictionary<string, List<CiscoASADynamicNat>> ASADynamicNat
        {
            get
            {
                Dictionary<string, List<CiscoASADynamicNat>> ret = new Dictionary<string, List<CiscoASADynamicNat>>();
                if (NatTuningBase.NATCollection.ContainsKey(NATType.CiscoASADynamic))
                {
                    foreach (KeyValuePair<string, List<BaseNAT>> aPair in NatTuningBase.NATCollection[NATType.CiscoASADynamic])
                    {
                        ret.Add(aPair.Key, aPair.Value.ConvertAll<CiscoASADynamicNat>(x => (CiscoASADynamicNat)x));
                    }
                }

                return ret;
            }
        }

        public Dictionary<string, List<CiscoASAStaticNat>> ASAStaticNat
        {
            get
            {
                Dictionary<string, List<CiscoASAStaticNat>> ret = new Dictionary<string, List<CiscoASAStaticNat>>();
                if (NatTuningBase.NATCollection.ContainsKey(NATType.CiscoASAStatic))
                {
                    foreach (KeyValuePair<string, List<BaseNAT>> aPair in NatTuningBase.NATCollection[NATType.CiscoASAStatic])
                    {
                        ret.Add(aPair.Key, aPair.Value.ConvertAll<CiscoASAStaticNat>(x => (CiscoASAStaticNat)x));
                    }
                }

                return ret;
            }
        }

        public Dictionary<string, List<CiscoASATwiceNat>> ASATwiceNat
        {
            get
            {
                Dictionary<string, List<CiscoASATwiceNat>> ret = new Dictionary<string, List<CiscoASATwiceNat>>();
                if (NatTuningBase.NATCollection.ContainsKey(NATType.CiscoASATwice))
                {
                    foreach (KeyValuePair<string, List<BaseNAT>> aPair in NatTuningBase.NATCollection[NATType.CiscoASATwice])
                    {
                        ret.Add(aPair.Key, aPair.Value.ConvertAll<CiscoASATwiceNat>(x => (CiscoASATwiceNat)x));
                    }
                }

                return ret;
            }
        }

        public Dictionary<string, List<CiscoIOSDynamicNat>> IOSDynamicNat
        {
            get
            {
                Dictionary<string, List<CiscoIOSDynamicNat>> ret = new Dictionary<string, List<CiscoIOSDynamicNat>>();
                if (NatTuningBase.NATCollection.ContainsKey(NATType.CiscoIOSDynamic))
                {
                    foreach (KeyValuePair<string, List<BaseNAT>> aPair in NatTuningBase.NATCollection[NATType.CiscoIOSDynamic])
                    {
                        ret.Add(aPair.Key, aPair.Value.ConvertAll<CiscoIOSDynamicNat>(x => (CiscoIOSDynamicNat)x));
                    }
                }

                return ret;
            }
        }

        public Dictionary<string, List<CiscoIOSStaticNat>> IOSStaticNat
        {
            get
            {
                Dictionary<string, List<CiscoIOSStaticNat>> ret = new Dictionary<string, List<CiscoIOSStaticNat>>();
                if (NatTuningBase.NATCollection.ContainsKey(NATType.CiscoIOSStatic))
                {
                    foreach (KeyValuePair<string, List<BaseNAT>> aPair in NatTuningBase.NATCollection[NATType.CiscoIOSStatic])
                    {
                        ret.Add(aPair.Key, aPair.Value.ConvertAll<CiscoIOSStaticNat>(x => (CiscoIOSStaticNat)x));
                    }
                }

                return ret;
            }
        }

        /// <summary>
        /// CKPHostHideNat and CKPNetworkHideNat share an element type but read different NATType
        /// keys, so host entries and network entries never mix in one result.
        /// </summary>
        public Dictionary<string, List<CKPHideNat>> CKPHostHideNat
        {
            get
            {
                Dictionary<string, List<CKPHideNat>> ret = new Dictionary<string, List<CKPHideNat>>();
                if (NatTuningBase.NATCollection.ContainsKey(NATType.CheckpointHideHost))
                {
                    foreach (KeyValuePair<string, List<BaseNAT>> aPair in NatTuningBase.NATCollection[NATType.CheckpointHideHost])
                    {
                        ret.Add(aPair.Key, aPair.Value.ConvertAll<CKPHideNat>(x => (CKPHideNat)x));
                    }
                }

                return ret;
            }
        }

        public Dictionary<string, List<CKPHideNat>> CKPNetworkHideNat
        {
            get
            {
                Dictionary<string, List<CKPHideNat>> ret = new Dictionary<string, List<CKPHideNat>>();
                if (NatTuningBase.NATCollection.ContainsKey(NATType.CheckpointHideNetwork))
                {
                    foreach (KeyValuePair<string, List<BaseNAT>> aPair in NatTuningBase.NATCollection[NATType.CheckpointHideNetwork])
                    {
                        ret.Add(aPair.Key, aPair.Value.ConvertAll<CKPHideNat>(x => (CKPHideNat)x));
                    }
                }

                return ret;
            }
        }

        /// <summary>
        /// The static pair follows the hide pair: one element type, with host and network kept
        /// apart by their NATType keys.
        /// </summary>
        public Dictionary<string, List<CKPStaticNat>> CKPHostStaticNat
        {
            get
            {
                Dictionary<string, List<CKPStaticNat>> ret = new Dictionary<string, List<CKPStaticNat>>();
                if (NatTuningBase.NATCollection.ContainsKey(NATType.CheckpointStaticHost))
                {
                    foreach (KeyValuePair<string, List<BaseNAT>> aPair in NatTuningBase.NATCollection[NATType.CheckpointStaticHost])
                    {
                        ret.Add(aPair.Key, aPair.Value.ConvertAll<CKPStaticNat>(x => (CKPStaticNat)x));
                    }
                }

                return ret;
            }
        }

        public Dictionary<string, List<CKPStaticNat>> CKPNetworkStaticNat
        {
            get
            {
                Dictionary<string, List<CKPStaticNat>> ret = new Dictionary<string, List<CKPStaticNat>>();
                if (NatTuningBase.NATCollection.ContainsKey(NATType.CheckpointStaticNetwork))
                {
                    foreach (KeyValuePair<string, List<BaseNAT>> aPair in NatTuningBase.NATCollection[NATType.CheckpointStaticNetwork])
                    {
                        ret.Add(aPair.Key, aPair.Value.ConvertAll<CKPStaticNat>(x => (CKPStaticNat)x));
                    }
                }

                return ret;
            }
        }

        public Dictionary<string, List<CKPRuleNat>> CKPRuleNat
        {
            get
            {
                Dictionary<string, List<CKPRuleNat>> ret = new Dictionary<string, List<CKPRuleNat>>();
                if (NatTuningBase.NATCollection.ContainsKey(NATType.CheckpointRule))
                {
                    foreach (KeyValuePair<string, List<BaseNAT>> aPair in NatTuningBase.NATCollection[NATType.CheckpointRule])
                    {
                        ret.Add(aPair.Key, aPair.Value.ConvertAll<CKPRuleNat>(x => (CKPRuleNat)x));
                    }
                }

                return ret;
            }
        }

        /// <summary>
        /// These getters use the same cast-per-element conversion; each one reads only its own
        /// NATType key.
        /// </summary>
        public Dictionary<string, List<SWRuleNat>> SWRuleNat
        {
            get
            {
                Dictionary<string, List<SWRuleNat>> ret = new Dictionary<string, List<SWRuleNat>>();
                if (NatTuningBase.NATCollection.ContainsKey(NATType.SonicwallRule))
                {
                    foreach (KeyValuePair<string, List<BaseNAT>> aPair in NatTuningBase.NATCollection[NATType.SonicwallRule])
                    {
                        ret.Add(aPair.Key, aPair.Value.ConvertAll<SWRuleNat>(x => (SWRuleNat)x));
                    }
                }

                return ret;
            }
        }

        public Dictionary<string, List<PARuleNat>> PARuleNat
        {
            get
            {
                Dictionary<string, List<PARuleNat>> ret = new Dictionary<string, List<PARuleNat>>();
                if (NatTuningBase.NATCollection.ContainsKey(NATType.PaloaltoRule))
                {
                    foreach (KeyValuePair<string, List<BaseNAT>> aPair in NatTuningBase.NATCollection[NATType.PaloaltoRule])
                    {
                        ret.Add(aPair.Key, aPair.Value.ConvertAll<PARuleNat>(x => (PARuleNat)x));
                    }
                }

                return ret;
            }
        }
        #endregion

        /// <summary>
        /// Returns the live dictionary, not a copy, so a caller that adds or replaces entries
        /// changes what every accessor in this class sees.
        /// </summary>
        public Dictionary<string, IFWGroupObjectCollection> GetCollectionAll()
        {
            return _collectionAll;
        }

        public NATTuningBase NatBase
        {
            get
            {
                return NatTuningBase;
            }
        }

        #region Get All Object

        /// <summary>
        /// These accessors expose the typed collections held inside the grouped ones.
        /// SetGlobalPolicyRelation reads them on this job and on the global job.
        /// </summary>
        public AddressIPCollection CollectionAddrSubnet
        {
            get
            {
                AddressALL allAddress = _collectionAll["AddressALL"] as AddressALL;
                return allAddress.IC;
            }
        }

        public AddressRangeCollection CollectionAddrRange
        {
            get
            {
                AddressALL allAddress = _collectionAll["AddressALL"] as AddressALL;
                return allAddress.RC;
            }
        }

        public AddressDomainCollection CollectionAddrDomain
        {
            get
            {
                AddressALL allAddress = _collectionAll["AddressALL"] as AddressALL;
                return allAddress.DC;
            }
        }

        public AddressGroupCollection CollectionAddrGroup
        {
            get
            {
                AddressALL allAddress = _collectionAll["AddressALL"] as AddressALL;
                return allAddress.GC;
            }
        }

        public ServiceTCPUDPCollection CollectionServiceTCPUDP
        {
            get
            {
                ServiceALL allService = _collectionAll["ServiceALL"] as ServiceALL;
                return allService.TUC;
            }
        }

        public ServiceICMPCollection CollectionServiceICMP
        {
            get
            {
                ServiceALL allService = _collectionAll["ServiceALL"] as ServiceALL;
                return allService.ICMPC;
            }
        }

        public ServiceOtherCollection CollectionServiceOther
        {
            get
            {
                ServiceALL allService = _collectionAll["ServiceALL"] as ServiceALL;
                return allService.OTHERC;
            }
        }

        /// <summary>
        /// Unlike its neighbours, this returns a dictionary of value ranges from ServiceALL rather
        /// than a collection object.
        /// </summary>
        public Dictionary<string, List<ServiceValueRange>> CollectionDefaultService
        {
            get
            {
                ServiceALL allService = _collectionAll["ServiceALL"] as ServiceALL;
                return allService.DefaultService;
            }
        }

        public ServiceGroupCollection CollectionServiceGroup
        {
            get
            {
                ServiceALL allService = _collectionAll["ServiceALL"] as ServiceALL;
                return allService.GROUPC;
            }
        }

        public ScheduleOnceCollection CollectionScheduleOnce
        {
            get
            {
                ScheduleALL allSchedule = _collectionAll["ScheduleALL"] as ScheduleALL;
                return allSchedule.OC;
            }
        }

        public ScheduleRecurCollection CollectionScheduleRecur
        {
            get
            {
                ScheduleALL allSchedule = _collectionAll["ScheduleALL"] as ScheduleALL;
                return allSchedule.RC;
            }
        }

        public ScheduleGroupCollection CollectionScheduleGroup
        {
            get
            {
                ScheduleALL allSchedule = _collectionAll["ScheduleALL"] as ScheduleALL;
                return allSchedule.GROUPC;
            }
        }

        public VPNPhase1Collection CollectionVPNPhase1
        {
            get
            {
                VPNALL allVPN = _collectionAll["VPNALL"] as VPNALL;
                return allVPN.P1;
            }
        }

        public VPNPhase2Collection CollectionVPNPhase2
        {
            get
            {
                VPNALL allVPN = _collectionAll["VPNALL"] as VPNALL;
                return allVPN.P2;
            }
        }
        #endregion


        /// <summary>
        /// The flattened dictionaries and lists below are what the export methods serialize and
        /// what GetObjectsByName searches. Each read calls GetAllInOne again, so a loop that reads
        /// them per name repeats that call every time.
        /// </summary>
        public Dictionary<string, Address> AddressesIP
        {
            get
            {
                AddressALL AddrAll = _collectionAll["AddressALL"] as AddressALL;
                return AddrAll.IC.GetAllInOne();
            }
        }

        public Dictionary<string, AddressRange> AddressesRange
        {
            get
            {
                AddressALL AddrAll = _collectionAll["AddressALL"] as AddressALL;
                return AddrAll.RC.GetAllInOne();
            }
        }

        public Dictionary<string, AddressDomain> AddressesDomain
        {
            get
            {
                AddressALL AddrAll = _collectionAll["AddressALL"] as AddressALL;
                return AddrAll.DC.GetAllInOne();
            }
        }

        public Dictionary<string, AddressGeography> AddressesGeography
        {
            get
            {
                AddressALL AddrAll = _collectionAll["AddressALL"] as AddressALL;
                return AddrAll.CC.GetAllInOne();
            }
        }

        public Dictionary<string, AddressMulticast> AddressesMulticast
        {
            get
            {
                AddressALL AddrAll = _collectionAll["AddressALL"] as AddressALL;
                return AddrAll.MC.GetAllInOne();
            }
        }

        public List<AddressGroup> AddressGroups
        {
            get
            {
                AddressALL AddrAll = _collectionAll["AddressALL"] as AddressALL;
                return AddrAll.GC.GetAllInOne();
            }
        }

        public Dictionary<string, Address6> Addresses6
        {
            get
            {
                AddressALL AddrAll = _collectionAll["AddressALL"] as AddressALL;
                return AddrAll.IC6.GetAllInOne();
            }
        }

        public Dictionary<string, AddressRange6> AddressesRange6
        {
            get
            {
                AddressALL AddrAll = _collectionAll["AddressALL"] as AddressALL;
                return AddrAll.RC6.GetAllInOne();
            }
        }

        public List<AddressGroup6> AddressGroups6
        {
            get
            {
                AddressALL AddrAll = _collectionAll["AddressALL"] as AddressALL;
                return AddrAll.GC6.GetAllInOne();
            }
        }

        public Dictionary<string, ServiceTCPUDP> ServicesTCPUDP
        {
            get
            {
                ServiceALL ServAll = _collectionAll["ServiceALL"] as ServiceALL;
                return ServAll.TUC.GetAllInOne();
            }
        }

        public Dictionary<string, ServiceICMP> ServicesICMP
        {
            get
            {
                ServiceALL ServAll = _collectionAll["ServiceALL"] as ServiceALL;
                return ServAll.ICMPC.GetAllInOne();
            }
        }

        public Dictionary<string, ServiceOther> ServicesProtocol
        {
            get
            {
                ServiceALL ServAll = _collectionAll["ServiceALL"] as ServiceALL;
                return ServAll.OTHERC.GetAllInOne();
            }
        }

        public List<ServiceGroup> ServiceGroups
        {
            get
            {
                ServiceALL ServAll = _collectionAll["ServiceALL"] as ServiceALL;
                return ServAll.GROUPC.GetAllInOne();
            }
        }

        public Dictionary<string, ScheduleOnce> SchedulesOnce
        {
            get
            {
                ScheduleALL ScheAll = _collectionAll["ScheduleALL"] as ScheduleALL;
                return ScheAll.OC.GetAllInOne();
            }
        }

        public Dictionary<string, ScheduleRecur> SchedulesRecur
        {
            get
            {
                ScheduleALL ScheAll = _collectionAll["ScheduleALL"] as ScheduleALL;
                return ScheAll.RC.GetAllInOne();
            }
        }

        public Dictionary<string, ScheduleGroup> ScheduleGroups
        {
            get
            {
                ScheduleALL ScheAll = _collectionAll["ScheduleALL"] as ScheduleALL;
                return ScheAll.GROUPC.GetAllInOne();
            }
        }

        /// <summary>
        /// Nested by package name, then location, then policy list. NATPolicyRelation,
        /// MergeNatTuningJob and GetConversionStatistics index the Middle location directly, so a
        /// package without that key throws KeyNotFoundException in MergeNatTuningJob and
        /// GetConversionStatistics.
        /// </summary>
        public Dictionary<string, Dictionary<GlobalLocationType, List<PolicyOrg>>> PolicyPackages
        {
            get
            {
                return _policyPackageCollection.GetPolicyPackageAll();
            }
        }

        public Dictionary<string, List<MulticastPolicy>> MulticastPolicyPackages
        {
            get;
            private set;
        }

        /// <summary>
        /// Chooses the NAT tuner from the vendor and, for vendors with several series, from the
        /// current convert job's VenderSeries. If no branch matches, NatTuningBase keeps its
        /// earlier value (null on a new job) and the wiring step is skipped. Any exception is
        /// logged through CurrentLogger and thrown again.
        /// </summary>
        public void SetNatTuningJob(Vendors Vender, NATConfigurationCollection NatConfig)
        {
            try
            {
                ConverterManager.Instance.CurrentConvertJob.SetConvertJobInfo("Start nat tuning job...");
                if (Vender == Vendors.Checkpoint)
                {
                    NatTuningBase = new NATTuningCheckpoint(NatConfig);
                }
                else if (Vender == Vendors.Sonicwall)
                {
                    NatTuningBase = new NATTuningSonicwall(NatConfig);
                }
                else if (Vender == Vendors.PAN)
                {
                    NatTuningBase = new NATTuningPAN(NatConfig);
                }
                else if (Vender == Vendors.Juniper)
                {
                    if (ConverterManager.Instance.CurrentConvertJob.VenderSeries == VendorModels.JunOS)
                    {
                        NatTuningBase = new NATTuningJunOS(NatConfig);
                    }
                    else if (ConverterManager.Instance.CurrentConvertJob.VenderSeries == VendorModels.ScreenOS)
                    {
                        NatTuningBase = new NATTuningSOS(NatConfig);
                    }
                }
                else if (Vender == Vendors.Cisco)
                {
                    if (ConverterManager.Instance.CurrentConvertJob.VenderSeries == VendorModels.PIX)
                    {
                        NatTuningBase = new NATTuningCiscoPIX(NatConfig);
                    }
                    else if (ConverterManager.Instance.CurrentConvertJob.VenderSeries == VendorModels.IOS)
                    {
                        NatTuningBase = new NATTuningCiscoIOS(NatConfig);
                    }
                    else if (ConverterManager.Instance.CurrentConvertJob.VenderSeries == VendorModels.ASA)
                    {
                        // Version test: 9.0 and 8.3 pass into the first arm, while 8.2 and 7.9 go
                        // to the second, which uses the tuner class also chosen by two other
                        // series.
                        if (nMajorVersion > 8 || (nMajorVersion == 8 && nMinorVersion > 2))
                        {
                            NatTuningBase = new NATTuningCiscoASA(NatConfig);
                        }
                        else
                        {
                            NatTuningBase = new NATTuningCiscoPIX(NatConfig);
                        }
                    }
                    else if (ConverterManager.Instance.CurrentConvertJob.VenderSeries == VendorModels.FWSM)
                    {
                        NatTuningBase = new NATTuningCiscoPIX(NatConfig);
                    }
                }
                else if (Vender == Vendors.McAfee)
                {
                    if (ConverterManager.Instance.CurrentConvertJob.VenderSeries == VendorModels.StoneSoft)
                    {
                        NatTuningBase = new NATTuningSS(NatConfig);
                    }
                }

                // The tuner gets the address and service collections so its NAT entries can
                // resolve objects. Because the test uses is, a tuner of type NATTuningCiscoPIX, or
                // of any type derived from it, also gets its ACL references built.
                if (NatTuningBase != null)
                {
                    NatTuningBase.SetRelatedFWCollections(_collectionAll["AddressALL"] as AddressALL, _collectionAll["ServiceALL"] as ServiceALL);
                    if (NatTuningBase is NATTuningCiscoPIX)
                    {
                        (NatTuningBase as NATTuningCiscoPIX).UpdateACLReference();
                    }
                }
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Nat tuning job initiation Failed: " + ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Does nothing when NatTuningBase is null. For each package, the Middle policies go
        /// through three tuner passes (merge, append extra policies, optimize), and the result
        /// replaces the package's policies. Object state is then refreshed in a fixed order:
        /// central NAT table, address and service groups, policy references, policy indexes and
        /// comments. With no packages it logs an error and returns early, so CentralNATTable stays
        /// unset.
        /// </summary>
        public void MergeNatTuningJob()
        {
            try
            {
                if (NatTuningBase != null)
                {
                    List<string> packages = GetPolicyPackageList();

                    if (packages == null || packages.Count == 0)
                    {
                        ConverterManager.Instance.CurrentLogger.Error("Nat tuning job no policy package found");
                        return;
                    }

                    foreach (string one_package in packages)
                    {
                        ConverterManager.Instance.CurrentConvertJob.SetConvertJobInfo("Nat tuning for policy package: " + one_package);
                        // Only the Middle list is handed to the tuner; header and footer policies
                        // are not passed in.
                        List<PolicyOrg> currPolicy = PolicyPackages[one_package][GlobalLocationType.Middle];
                        List<PolicyOrg> natAppended = NatTuningBase.DoNatMerge(one_package, currPolicy);
                        natAppended = NatTuningBase.AppendExtraPolicy(currPolicy, natAppended);

                        /////// policy sanity check
                        ConverterManager.Instance.CurrentConvertJob.SetConvertJobInfo("Optimization nat policy");
                        List<PolicyOrg> sanityPolicy = NatTuningBase.OptimizePolicy(one_package, natAppended);
                        _policyPackageCollection.SetPolicyCollection(one_package, sanityPolicy);
                    }

                    CentralNATTable = NatTuningBase._CentralNATTable;

                    /////// update address/service reference for nat policy added
                    ConverterManager.Instance.CurrentConvertJob.SetConvertJobInfo("Updating address objects reference ...");
                    AddressALL addALL = _collectionAll["AddressALL"] as AddressALL;
                    // Group indexes are rebuilt before group references, the same order the
                    // constructor uses, and both come before policies are relinked.
                    addALL.GC.BuildIndex();
                    addALL.UpdateGroupReferenceALL();

                    ConverterManager.Instance.CurrentConvertJob.SetConvertJobInfo("Updating service objects reference ...");
                    ServiceALL servALL = _collectionAll["ServiceALL"] as ServiceALL;
                    servALL.GROUPC.BuildIndex();
                    servALL.UpdateGroupReferenceALL();

                    //// update fw object reference
                    ConverterManager.Instance.CurrentConvertJob.SetConvertJobInfo("Updating policy reference ...");
                    // Runs after the group references are updated, so policy references land on
                    // current objects. The references to the policies replaced above are cleared
                    // first (the merged ones are clones), then the PIX NAT references are made again.
                    ClearFWObjectPolicyReference();
                    if (NatTuningBase is NATTuningCiscoPIX)
                        (NatTuningBase as NATTuningCiscoPIX).UpdateACLReference();
                    UpdateFWObjectPolicyReference();

                    ConverterManager.Instance.CurrentConvertJob.SetConvertJobInfo("Updating policy comment ...");
                    // The packages were replaced by SetPolicyCollection above, so each needs its
                    // index rebuilt. Comment handling repeats the constructor's conditional step
                    // on the merged policies.
                    foreach (KeyValuePair<string, PolicyCollection> one_package in _policyPackageCollection.PolicyPackages)
                    {
                        PolicyCollection pCollection = one_package.Value;
                        pCollection.BuildIndex();
                        if (ConverterManager.Instance.CurrentConvertJob.SetSourceComment)
                        {
                            pCollection.HandleCommentForUserChoice();
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Nat tuning job initiation Failed: " + ex.Message);
                throw ex;
            }
        }

        public void TrimObjectName()
        {
            // Every grouped collection trims its own names; this method only passes the call on,
            // from interfaces through to VPNs.
            InterfaceALL FWInftAll = _collectionAll["InterfaceALL"] as InterfaceALL;
            AddressALL FWAddrAll = _collectionAll["AddressALL"] as AddressALL;
            ServiceALL FWServAll = _collectionAll["ServiceALL"] as ServiceALL;
            ScheduleALL FWSchedAll = _collectionAll["ScheduleALL"] as ScheduleALL;
            VPNALL FWVPNAll = _collectionAll["VPNALL"] as VPNALL;
            FWInftAll.TrimObjectName();
            FWAddrAll.TrimObjectName();
            FWServAll.TrimObjectName();
            FWSchedAll.TrimObjectName();
            FWVPNAll.TrimObjectName();
        }

        public string GetCurrentVDOM()
        {
            return CurrVDOM;
        }

        public Dictionary<string, int> GetConversionStatistics(GaldaviaModels fMode)
        {
            Dictionary<string, int> ret = new Dictionary<string, int>();
            // Interface counts and per-package policy counts are reported only in LORNELIO mode.
            // Dictionary.Add throws if two collections report the same key.
            if (fMode == GaldaviaModels.LORNELIO)
            {
                InterfaceALL FWInftAll = _collectionAll["InterfaceALL"] as InterfaceALL;
                FWInftAll.GetConversionStatistics(ret);
            }
            AddressALL FWAddrAll = _collectionAll["AddressALL"] as AddressALL;
            FWAddrAll.GetConversionStatistics(ret);
            ServiceALL FWServAll = _collectionAll["ServiceALL"] as ServiceALL;
            FWServAll.GetConversionStatistics(ret);
            ScheduleALL FWSchedAll = _collectionAll["ScheduleALL"] as ScheduleALL;
            FWSchedAll.GetConversionStatistics(ret);

            // Static routes are counted in both modes, so StaticRoute must be non-null here.
            ret.Add("Static Route", StaticRoute.Count);
            if (fMode == GaldaviaModels.LORNELIO)
            {
                ret.Add("Policy Package", PolicyPackages.Count);
                foreach (KeyValuePair<string, PolicyCollection> onePack in _policyPackageCollection.PolicyPackages)
                {
                    // Per-package keys look like "Policy (root)" for a package named root. The
                    // value is the count of that package's flattened policy list.
                    StringBuilder keyName = new StringBuilder();
                    keyName.Append("Policy (");
                    keyName.Append(onePack.Key);
                    keyName.Append(")");
                    ret.Add(keyName.ToString(), onePack.Value.GetAllInOne().Count);
                }
            }
            else
            {
                string strDomain;
                // One vendor uses the fixed package key "root"; the others use CurrVDOM. A missing
                // package leaves "Unicast Policy" out instead of reporting zero.
                if (ConverterManager.Instance.CurrentConvertJob.CurrentVendor == Vendors.PAN)
                {
                    strDomain = "root";
                }
                else
                {
                    strDomain = CurrVDOM;
                }
                if (PolicyPackages.ContainsKey(strDomain))
                    ret.Add("Unicast Policy", PolicyPackages[strDomain][GlobalLocationType.Middle].Count);
            }

            return ret;
        }

        /// <summary>
        /// Builds a configuration that holds only one package's policies, plus its multicast
        /// policies when present. For an unknown package nothing is filled and the empty
        /// configuration is still serialized. The settings drop null members and members equal to
        /// their type's default, such as 0 or false.
        /// </summary>
        public string GetConfigCollectionsJsonPolicy(string package)
        {
            ConfigurationCollection FWConfig = new ConfigurationCollection();
            if (PolicyPackages.ContainsKey(package))
            {
                string strDomain = ConverterManager.Instance.GetCurrentDomain();
                FWConfig.Policies = new List<PolicyOrg>();

                foreach (KeyValuePair<GlobalLocationType, List<PolicyOrg>> aPair in _policyPackageCollection.PolicyPackages[package].FWCollection)
                {
                    // For one series, only Middle policies are exported unless the current domain
                    // is "Global", in which case every location is; every other series exports all
                    // locations. Policies are appended in the order FWCollection enumerates its
                    // locations.
                    if (ConverterManager.Instance.CurrentConvertJob.VenderSeries == VendorModels.Provider1)
                    {
                        if (aPair.Key == GlobalLocationType.Middle || strDomain == "Global")
                        {
                            FWConfig.Policies.AddRange(aPair.Value);
                        }
                    }
                    else if (ConverterManager.Instance.CurrentConvertJob.VenderSeries == VendorModels.ScreenOS)
                    {
                        FWConfig.Policies.AddRange(aPair.Value);
                    }
                    else
                    {
                        FWConfig.Policies.AddRange(aPair.Value);
                    }
                }

                if (MulticastPolicyPackages != null && MulticastPolicyPackages.ContainsKey(package))
                {
                    FWConfig.MulticastPolicies = MulticastPolicyPackages[package];
                }
            }

            string outputStr = JsonConvert.SerializeObject(
                FWConfig,
                Formatting.None,
                new JsonSerializerSettings() 
                { 
                    NullValueHandling = NullValueHandling.Ignore,
                    DefaultValueHandling = DefaultValueHandling.Ignore
                }
            );

            return outputStr;
        }

        /// <summary>
        /// Returns null when the packages name no firewall targets. Each name resolves to a device
        /// in FirewallTarget first, then to a group in FirewallGroupTarget. An unknown name is
        /// logged and gets a new Firewall with that name and a fixed IP literal. A name listed
        /// twice makes Dictionary.Add throw ArgumentException.
        /// </summary>
        public string GetConfigCollectionsJsonDevicePlaceHolder()
        {
            string outputStr = null;

            List<string> vdoms = _policyPackageCollection.GetFirewallTargetsAll();
            if (vdoms != null && vdoms.Count > 0)
            {
                Dictionary<string, Firewall> firewallTarget = new Dictionary<string, Firewall>();
                Dictionary<string, FirewallGroup> firewallGroupTarget = new Dictionary<string, FirewallGroup>();

                foreach (string one_vdom in vdoms)
                {
                    if (FirewallTarget.ContainsKey(one_vdom))
                    {
                        firewallTarget.Add(one_vdom, FirewallTarget[one_vdom]);
                    }
                    else if (FirewallGroupTarget.ContainsKey(one_vdom))
                    {
                        firewallGroupTarget.Add(one_vdom, FirewallGroupTarget[one_vdom]);
                    }
                    else
                    {
                        string detail = string.Format("Can't find Firewall Target definition of{0}, Create default LORNELIO device", one_vdom);
                        ConverterManager.Instance.ConversionLogs.AddLog(ConverterManager.Instance.GetCurrentDomain(), "Definition not found",
                            new ConversionLog(4, DateTime.Now.ToString(), "DeviceList", detail, ""));

                        Firewall matchDevice = new Firewall();
                        matchDevice.Name = one_vdom;
                        matchDevice.IP = "1.1.1.1";
                        firewallTarget.Add(one_vdom, matchDevice);
                    }
                }

                ConfigurationCollection FWConfig = new ConfigurationCollection
                {
                    FirewallTarget = firewallTarget,
                    FirewallGroupTarget = firewallGroupTarget
                };

                outputStr = JsonConvert.SerializeObject(
                    FWConfig,
                    Formatting.None,
                    new JsonSerializerSettings()
                    {
                        NullValueHandling = NullValueHandling.Ignore,
                        DefaultValueHandling = DefaultValueHandling.Ignore,
                    }
                );
            }

            return outputStr;
        }

        /// <summary>
        /// Serializes the sections outside objects and policies, and returns null when HasContent
        /// reports nothing to write. When there are no zones but there are interfaces, one zone is
        /// made per interface from its OrigName, with an empty second argument.
        /// </summary>
        public string GetConfigCollectionsJsonOther()
        {
            ConfigurationCollection FWConfig = new ConfigurationCollection();
            string outputStr = null;

            FWConfig.Zones = Zones;
            if (FWConfig.Zones == null || FWConfig.Zones.Count == 0)
            {
                if (Interfaces != null && Interfaces.Count > 0)
                {
                    // If Zones returned an empty but non-null dictionary, that same instance is
                    // filled instead of a new one. Two interfaces with the same OrigName make Add
                    // throw ArgumentException.
                    Dictionary<string, Zone> zoneObj = Zones;
                    if (zoneObj == null)
                    {
                        zoneObj = new Dictionary<string, Zone>();
                    }
                    foreach (var one_inft in Interfaces)
                    {
                        Zone newZone = new Zone(one_inft.OrigName, "");
                        zoneObj.Add(one_inft.OrigName, newZone);
                    }
                    FWConfig.Zones = zoneObj;
                }
            }
            FWConfig.LinkMonitor = this.LinkMonitor;
            FWConfig.AppCtrlRPCEntries = AppCtrlRPCEntries;
            FWConfig.AppCtrlRPCs = AppCtrlRPCs;
            FWConfig.StaticRoute = StaticRoute;
            FWConfig.RoutePolicy = this.RoutePolicy;
            FWConfig.DHCPReserved = DHCPReserved;
            FWConfig.DHCPServer = DHCPServer;
            FWConfig.VPNPhase1 = VPNPhase1;
            FWConfig.VPNPhase2 = VPNPhase2;
            FWConfig.VPNManual = VPNManual;
            FWConfig.VPNVPDN = VPNVPDN;
            FWConfig.Concentrator = Concentrator;
            FWConfig.RawObjectCounter = RawObjectCounter;
            FWConfig.TrustHost = TrustHost;
            FWConfig.Global = Global;
            FWConfig.DNS = DNS;
            FWConfig.HA = HA;
            FWConfig.NTP = NTP;
            // The VDOM mapping comes from the current convert job, not from this job's own fields.
            FWConfig.VdomMapping = ConverterManager.Instance.CurrentConvertJob.VDOMMapping;
            if (FWConfig.HasContent())
            {
                outputStr = JsonConvert.SerializeObject(
                    FWConfig,
                    Formatting.None,
                    new JsonSerializerSettings()
                    {
                        NullValueHandling = NullValueHandling.Ignore,
                        DefaultValueHandling = DefaultValueHandling.Ignore,
                    }
                );
            }

            return outputStr;
        }

        /// <summary>
        /// Serializes the objects and the object-like user, logging, SNMP and VPN sections, without
        /// VDOM data, interfaces, zones, policies or routing protocols. Static routes and the
        /// central NAT table are included.
        /// </summary>
        public string GetConfigCollectionsJsonFWObject()
        {
            ConfigurationCollection FWConfig = new ConfigurationCollection
            {
                AddressesDomain = AddressesDomain,
                AddressesIP = AddressesIP,
                AddressesRange = AddressesRange,
                AddressesGeography = AddressesGeography,
                AddressGroups = AddressGroups,
                Addresses6 = Addresses6,
                AddressesRange6 = AddressesRange6,
                AddressGroups6 = AddressGroups6,
                AddressesMulticast = AddressesMulticast,
                IPPools = IPPools,
                LDAPs = LDAPs,
                Radiuses = Radiuses,
                ScheduleGroups = ScheduleGroups,
                SchedulesOnce = SchedulesOnce,
                SchedulesRecur = SchedulesRecur,
                ServiceGroups = ServiceGroups,
                ServicesICMP = ServicesICMP,
                ServicesProtocol = ServicesProtocol,
                ServicesTCPUDP = ServicesTCPUDP,
                ObjectSort = ObjectSort,
                StaticRoute = StaticRoute,
                CentralNATTable = CentralNATTable,
                Tacacses = Tacacses,
                UserGroups = UserGroups,
                UserGroupsMatch = UserGroupsMatch,
                Users = Users,
                UserMessage = UserMessage,
                UsersClass = UsersClass,
                SyslogHosts = SyslogHosts,
                SNMPInfo = SNMPInfo,
                SNMPCommunity = SNMPCommunity,
                VIPs = VIPs,
                VIPGroups = VIPGroups,
                VPNPhase1 = VPNPhase1,
                VPNPhase2 = VPNPhase2,
                VPNManual = VPNManual,
                VdomLink = VdomLink,
                SessionHelper = SessionHelper
            };

            string outputStr = JsonConvert.SerializeObject(
                FWConfig,
                Formatting.None,
                new JsonSerializerSettings()
                {
                    NullValueHandling = NullValueHandling.Ignore,
                    DefaultValueHandling = DefaultValueHandling.Ignore,
                }
            );

            return outputStr;
        }

        /// <summary>
        /// Full export: VDOM data, every object, interface and zone section, routing, DHCP, system
        /// and VPN sections, plus the given package's flattened policies and its multicast
        /// policies. For an unknown package only the policy fields stay empty; everything else is
        /// still written.
        /// </summary>
        public string GetConfigCollectionsJson(string package)
        {
            ConfigurationCollection FWConfig = new ConfigurationCollection();
            FWConfig.Vdoms = VDOMs;
            FWConfig.CurrVDOM = CurrVDOM;
            FWConfig.ManagementVDOM = ManagementVDOM;
            FWConfig.AddressesDomain = AddressesDomain;
            FWConfig.AddressesIP = AddressesIP;
            FWConfig.AddressesRange = AddressesRange;
            FWConfig.AddressesGeography = AddressesGeography;
            FWConfig.AddressGroups = AddressGroups;
            FWConfig.Addresses6 = Addresses6;
            FWConfig.AddressesRange6 = AddressesRange6;
            FWConfig.AddressGroups6 = AddressGroups6;
            FWConfig.AddressesMulticast = AddressesMulticast;
            FWConfig.VdomMapping = ConverterManager.Instance.CurrentConvertJob.VDOMMapping;
            FWConfig.Interfaces = Interfaces;
            FWConfig.LinkMonitor = this.LinkMonitor;
            FWConfig.AppCtrlRPCEntries = AppCtrlRPCEntries;
            FWConfig.AppCtrlRPCs = AppCtrlRPCs;
            FWConfig.IPPools = IPPools;
            FWConfig.LDAPs = LDAPs;
            FWConfig.TrustHost = TrustHost;
            if (PolicyPackages.ContainsKey(package))
            {
                FWConfig.Policies = GetPolicyCollection(package).GetAllInOne();
                if (MulticastPolicyPackages != null && MulticastPolicyPackages.ContainsKey(package))
                {
                    FWConfig.MulticastPolicies = MulticastPolicyPackages[package];
                }
            }
            FWConfig.Radiuses = Radiuses;
            FWConfig.ScheduleGroups = ScheduleGroups;
            FWConfig.SchedulesOnce = SchedulesOnce;
            FWConfig.SchedulesRecur = SchedulesRecur;
            FWConfig.ServiceGroups = ServiceGroups;
            FWConfig.ServicesICMP = ServicesICMP;
            FWConfig.ServicesProtocol = ServicesProtocol;
            FWConfig.ServicesTCPUDP = ServicesTCPUDP;
            FWConfig.ObjectSort = ObjectSort;
            FWConfig.Tacacses = Tacacses;
            FWConfig.UserGroups = UserGroups;
            FWConfig.UserGroupsMatch = UserGroupsMatch;
            FWConfig.Users = Users;
            FWConfig.UserMessage = UserMessage;
            FWConfig.UsersClass = UsersClass;
            FWConfig.SyslogHosts = SyslogHosts;
            FWConfig.SNMPInfo = SNMPInfo;
            FWConfig.SNMPCommunity = SNMPCommunity;
            FWConfig.VIPs = VIPs;
            FWConfig.VIPGroups = VIPGroups;
            FWConfig.Zones = Zones;
            FWConfig.StaticRoute = StaticRoute;
            FWConfig.RoutePolicy = this.RoutePolicy;
            FWConfig.PrefixList = PrefixList;
            FWConfig.PrefixList6 = PrefixList6;
            FWConfig.AccessList = AccessList;
            FWConfig.AccessList6 = AccessList6;
            FWConfig.CommunityList = CommunityList;
            FWConfig.RouteMap = RouteMap;
            FWConfig.RouterBGP = RouterBGP;
            FWConfig.RouterOSPF = RouterOSPF;
            FWConfig.RouterISIS = RouterISIS;
            FWConfig.RouterMulticast = RouterMulticast;
            FWConfig.DHCPReserved = DHCPReserved;
            FWConfig.DHCPServer = DHCPServer;
            FWConfig.VPNPhase1 = VPNPhase1;
            FWConfig.VPNPhase2 = VPNPhase2;
            FWConfig.VPNManual = VPNManual;
            FWConfig.VPNVPDN = VPNVPDN;
            FWConfig.Concentrator = Concentrator;
            FWConfig.VPNFortiClient = VPNGaldaviaClient;
            FWConfig.Global = Global;
            FWConfig.DNS = DNS;
            FWConfig.HA = HA;
            FWConfig.NTP = NTP;
            FWConfig.CentralNATTable = CentralNATTable;
            FWConfig.VdomLink = VdomLink;
            FWConfig.SessionHelper = SessionHelper;
            FWConfig.RawObjectCounter = RawObjectCounter;

            string outputStr = JsonConvert.SerializeObject(
                FWConfig,
                Formatting.None,
                new JsonSerializerSettings() 
                { 
                    NullValueHandling = NullValueHandling.Ignore,
                    DefaultValueHandling = DefaultValueHandling.Ignore,
                }
            );

            return outputStr;
        }

        public void CleanupByPolicyReference()
        {
            // Only the address, service and schedule collections are cleaned; interfaces and VPN
            // phases are left as they are.
            AddressALL addALL = _collectionAll["AddressALL"] as AddressALL;
            addALL.CleanupByPolicyReference();
            ServiceALL servALL = _collectionAll["ServiceALL"] as ServiceALL;
            servALL.CleanupByPolicyReference();
            ScheduleALL scheduleALL = _collectionAll["ScheduleALL"] as ScheduleALL;
            scheduleALL.CleanupByPolicyReference();
        }


        public List<FInterface> Interfaces
        {
            get
            {
                InterfaceALL FWInftAll = _collectionAll["InterfaceALL"] as InterfaceALL;
                return FWInftAll.IC.GetAllInOne();
            }
        }

        /// <summary>
        /// GetConfigCollectionsJsonOther reads this and may add zones to the dictionary it returns.
        /// </summary>
        public Dictionary<string, Zone> Zones
        {
            get
            {
                InterfaceALL FWInftAll = _collectionAll["InterfaceALL"] as InterfaceALL;
                return FWInftAll.ZC.GetAllInOne();
            }
        }

        /// <summary>
        /// Names are trimmed before matching. For BaseAddressObject the sources are address groups,
        /// IP, range and domain addresses, VIP groups and VIPs; for BaseServiceObject they are
        /// service groups and TCP/UDP, protocol and ICMP services. Every match is added, so a name
        /// found in two sources yields two objects. Any other Type gives an empty list, and
        /// geography, multicast and IPv6 addresses are never searched.
        /// </summary>
        public List<BaseFWObject> GetObjectsByName(List<string> names, Type T)
        {
            List<BaseFWObject> ret = new List<BaseFWObject>();
            if (T == typeof(BaseAddressObject))
            {
                foreach (string name in names)
                {
                    string nm = name.Trim();
                    // Groups are held in a list, so every group with the name is added; each
                    // dictionary source adds at most one object.
                    List<AddressGroup> foundGrp = AddressGroups.FindAll(delegate(AddressGroup x) { return x.Name == nm; });
                    ret.AddRange(foundGrp);
                    if (AddressesIP.ContainsKey(nm))
                    {
                        ret.Add((BaseFWObject)AddressesIP[nm]);
                    }
                    if (AddressesRange.ContainsKey(nm))
                    {
                        ret.Add((BaseFWObject)AddressesRange[nm]);
                    }
                    if (AddressesDomain.ContainsKey(nm))
                    {
                        ret.Add((BaseFWObject)AddressesDomain[nm]);
                    }
                    List<VIPGroup> foundVIPGrp = VIPGroup.FindAll(delegate(VIPGroup x) { return x.Name == nm; });
                    ret.AddRange(foundVIPGrp);
                    if (VIP.ContainsKey(nm))
                    {
                        ret.Add((BaseFWObject)VIP[nm]);
                    }
                }
            }
            else if (T == typeof(BaseServiceObject))
            {
                foreach (string name in names)
                {
                    string nm = name.Trim();
                    List<ServiceGroup> foundGrp = ServiceGroups.FindAll(delegate(ServiceGroup x) { return x.Name == nm; });
                    ret.AddRange(foundGrp);
                    if (ServicesTCPUDP.ContainsKey(nm))
                    {
                        ret.Add((BaseFWObject)ServicesTCPUDP[nm]);
                    }
                    if (ServicesProtocol.ContainsKey(nm))
                    {
                        ret.Add((BaseFWObject)ServicesProtocol[nm]);
                    }
                    if (ServicesICMP.ContainsKey(nm))
                    {
                        ret.Add((BaseFWObject)ServicesICMP[nm]);
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Returns the same result as VIPs; GetObjectsByName reads it under this name.
        /// </summary>
        public Dictionary<string, VIP> VIP
        {
            get
            {
                AddressALL AddrAll = _collectionAll["AddressALL"] as AddressALL;
                return AddrAll.VIPC.GetAllInOne();
            }
        }

        /// <summary>
        /// Returns the same result as VIPGroups; GetObjectsByName reads it under this name.
        /// </summary>
        public List<VIPGroup> VIPGroup
        {
            get
            {
                AddressALL AddrAll = _collectionAll["AddressALL"] as AddressALL;
                return AddrAll.VIPGrp.GetAllInOne();
            }
        }

        /// <summary>
        /// Returns the same result as IPPools.
        /// </summary>
        public Dictionary<string, IPPool> IPPoll
        {
            get
            {
                AddressALL AddrAll = _collectionAll["AddressALL"] as AddressALL;
                return AddrAll.PoolC.GetAllInOne();
            }
        }
    }
}
