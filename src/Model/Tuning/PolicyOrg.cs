/*
 * Holds a single firewall policy or NAT rule as a serializable record, plus a container that
 * groups such policies into named packages. PolicyOrg keeps interfaces, addresses, services,
 * schedule, users and NAT settings as plain lists and strings. Location, scope, NAT flags and
 * address ranges are computed from those fields, and the range lists are expanded once through the
 * current tuning job's address collection, then cached. Paired Has/Replace methods let object-edit
 * code find and rename references by name. PolicyPackageCollection wraps each package's list in a
 * PolicyCollection and hands every package the same header and footer lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using Newtonsoft.Json;
using DalneTec.Utils;

namespace DalneTec.Model.Tuning
{
    /// <summary>
    /// Clone copies the object with BinaryFormatter, which needs this attribute; every object
    /// reachable from its fields has to be serializable too.
    /// </summary>
    [Serializable]
    public class PolicyOrg
    {
        /// <summary>
        /// Backing fields for the flat address views. The getters replace a null here with a new
        /// empty container, so those properties never return null, even after being set to null.
        /// </summary>
        private List<string> _flatListSrcAddr_ = null;
        private List<string> _flatListDstAddr_ = null;

        private HashSet<string> _flatHashListSrcAddr_ = null;
        private HashSet<string> _flatHashListDstAddr_ = null;

        /// <summary>
        /// Caches for listSrcAddrRange and listDstAddrRange. Once filled they are returned as they
        /// are, so later changes to listSrcAddr or listDstAddr do not show up in them.
        /// </summary>
        [JsonIgnore]
        private List<string> _listSrcAddrRange = null;
        [JsonIgnore]
        private List<string> _listDstAddrRange = null;

        [JsonIgnore]
        public List<string> listOrigSrcAddr = new List<string>();

        /// <summary>
        /// Leaves every property at its default: lists stay null and strGlobalLocation stays null,
        /// which gLocation reads as Middle.
        /// </summary>
        public PolicyOrg()
        { }
        /// <summary>
        /// Assigning gLocation goes through its private setter, which writes strGlobalLocation; for
        /// example, Header is stored as "before".
        /// </summary>
        public PolicyOrg(int nIdx, GlobalLocationType gt)
        {
            this.nIndex = nIdx;
            this.gLocation = gt;
            this.bSelfTrafficPolicy = false;
            this.bCommentOut = false;
            this.bRevised = false;
            this.bPurgeNatMerge = false;
        }


        // Common fields
        [JsonIgnore]
        public Int32 nIndex { get; set; }
        [JsonIgnore]
        public Int32 nNatIndex { get; set; }

        public String strName { get; set; }
        public String strOrigName { get; set; }
        public String strPrevName { get; set; }

        //      Set     0: NO NAT
        //              1: Source (sNAT = > Interface Based DIP)
        //              2: Source (SNAT -> IP Pool Sharing)
        //              3: Destination (DNAT)
        //              4: Sorce and Destination use IPPool (sNAT+dNAT)
        //              5: Source (Central SNAT)
        public int nNATType { get; set; }
        public PolicyIPvType nIPvType { get; set; }
        public List<String> listSrcIntf { get; set; }
        public List<String> listDstIntf { get; set; }
        public String strStatus { get; set; }
        public String strAction { get; set; }
        public String strSchedule { get; set; }
        public String strLogTraffic { get; set; }
        public String strLogTrafficStart { get; set; }
        /// <summary>
        /// DefaultValue("") only marks the empty string as the default for tools that read the
        /// attribute; it does not set the property, which still starts as null.
        /// </summary>
        [System.ComponentModel.DefaultValue("")]
        public String strComment { get; set; }
        [System.ComponentModel.DefaultValue("")]
        public String strAutoGenComment { get; set; }
        [System.ComponentModel.DefaultValue("")]
        public String strLabel { get; set; }
        [System.ComponentModel.DefaultValue("")]
        public String strOriginal { get; set; }
        [System.ComponentModel.DefaultValue("")]
        public String strVPNGroup { get; set; }
        [System.ComponentModel.DefaultValue("")]
        public String strDSCP { get; set; }
        [System.ComponentModel.DefaultValue("")]
        public String strNatIP { get; set; }
        public String strNatIPMask { get; set; }
        public Boolean bNATOutbound { get; set; }
        public Boolean bNATInbound { get; set; }
        public Boolean bVPNEnable { get; set; }
        [System.ComponentModel.DefaultValue("")]
        public String strGlobalLocation { get; set; }
        /// <summary>
        /// Derived from strGlobalLocation, which is the value that gets serialized. "before" maps
        /// to Header, "after" to Footer, and anything else, including null and "middle", maps to
        /// Middle. The setter writes "middle" for Middle, so values convert back and forth without
        /// loss.
        /// </summary>
        [JsonIgnore]
        public GlobalLocationType gLocation
        {
            get
            {
                switch (strGlobalLocation)
                {
                    case "before":
                        return GlobalLocationType.Header;
                    case "after":
                        return GlobalLocationType.Footer;
                    default:
                        return GlobalLocationType.Middle;
                }
            }
            private set
            {
                if (value == GlobalLocationType.Header)
                    strGlobalLocation = "before";
                else if (value == GlobalLocationType.Footer)
                    strGlobalLocation = "after";
                else
                    strGlobalLocation = "middle";
            }
        }
        /// <summary>
        /// Middle policies are local; Header and Footer policies are global.
        /// </summary>
        [JsonIgnore]
        public ScopeType objectScope
        {
            get
            {
                switch (gLocation)
                {
                    case GlobalLocationType.Middle:
                        return ScopeType.Local;
                    default:
                        return ScopeType.Global;
                }
            }
        }

        public Boolean bPairPolicy { get; set; }
        public Boolean bSrcNegate { get; set; }
        public Boolean bDstNegate { get; set; }
        public Boolean bServiceNegate { get; set; }
        public Boolean bFixedPort { get; set; }
        public Boolean bDstAllStatic { get; set; }
        public Boolean bSelfTrafficPolicy { get; set; }
        public Boolean bCommentOut { get; set; }

        public List<String> listSrcAddr { get; set; }
        public List<String> listDstAddr { get; set; }
        public List<String> flatListSrcAddr
        {
            get
            {
                if (_flatListSrcAddr_ == null)
                    _flatListSrcAddr_ = new List<string>();

                return _flatListSrcAddr_;
            }
            set
            {
                _flatListSrcAddr_ = value;
            }
        }
        public List<String> flatListDstAddr
        {
            get
            {
                if (_flatListDstAddr_ == null)
                    _flatListDstAddr_ = new List<string>();

                return _flatListDstAddr_;
            }
            set
            {
                _flatListDstAddr_ = value;
            }
        }

        public HashSet<string> flatHashListSrcAddr
        {
            get
            {
                if (_flatHashListSrcAddr_ == null)
                    _flatHashListSrcAddr_ = new HashSet<string>();

                return _flatHashListSrcAddr_;
            }
            set
            {
                _flatHashListSrcAddr_ = value;
            }
        }

        public HashSet<string> flatHashListDstAddr
        {
            get
            {
                if (_flatHashListDstAddr_ == null)
                    _flatHashListDstAddr_ = new HashSet<string>();

                return _flatHashListDstAddr_;
            }
            set
            {
                _flatHashListDstAddr_ = value;
            }
        }

        public List<String> listService { get; set; }
        public List<String> listPoolName { get; set; }
        public List<String> listUser { get; set; }
        public List<String> listSelfTrafficAddr { get; set; }

        [JsonIgnore]
        public List<String> listSrcAddrRange
        {
            // On first read, expands each name in listSrcAddr through the NAT base's address
            // collection and joins the results in list order, keeping any duplicates. It needs a
            // non-null listSrcAddr and a current tuning job on ConverterManager.
            get
            {
                if (_listSrcAddrRange != null)
                    return _listSrcAddrRange;

                NATTuningBase baseNat = ConverterManager.Instance.CurrentTuningJob.NatBase;
                
                _listSrcAddrRange = new List<string>();
                foreach (var name in this.listSrcAddr)
                {
                    List<string> rangeList = baseNat._FWAddressCollections.GetRangeFormatAddress(name);
                    _listSrcAddrRange.AddRange(rangeList);
                }

                return _listSrcAddrRange;
            }
        }
        [JsonIgnore]
        public List<String> listDstAddrRange
        {
            // Same lazy expansion as listSrcAddrRange, applied to listDstAddr and cached in its
            // own field.
            get
            {
                if (_listDstAddrRange != null)
                    return _listDstAddrRange;

                NATTuningBase baseNat = ConverterManager.Instance.CurrentTuningJob.NatBase;
                _listDstAddrRange = new List<string>();
                foreach (var name in this.listDstAddr)
                {
                    List<string> rangeList = baseNat._FWAddressCollections.GetRangeFormatAddress(name);
                    _listDstAddrRange.AddRange(rangeList);
                }

                return _listDstAddrRange;
            }
        }
        
        public List<String> listImpliedObject { get; set; } // srcAddr, dstAddr, service
        [JsonIgnore]
        public bool bPurgeNatMerge; // true if this policy was removed after merging
        public List<String> listGenComment { get; set; } // comments in case after merging remove policies
        
        public List<String> listVPNTunnel { get; set; } // from interface tag

        [JsonIgnore]
        public bool bRevised { get; set; }

        [JsonIgnore]
        public BaseNAT NATTag { get; set; }
        
        //
        // SmartPolicy support
        //
        private List<string> _listInstall = null;
        /// <summary>
        /// A list holding exactly one entry, "Any" or "Gateways" in any letter case, is stored as
        /// null. Any other list is stored as given, including one that has those words next to
        /// other entries.
        /// </summary>
        public List<string> listInstall 
        { 
            get
            {
                return _listInstall;
            }
            set
            {
                if (value != null &&
                    value.Count == 1 &&
                    (string.Equals(value[0], "Any", StringComparison.CurrentCultureIgnoreCase) ||
                     string.Equals(value[0], "Gateways", StringComparison.CurrentCultureIgnoreCase))
                    )
                {
                    _listInstall = null;
                }
                else
                {
                    _listInstall = value;
                }
            }
        }

        /// <summary>
        /// Sets nNATType from the table above. Both flags give 4 whatever sTp is, dNat alone gives
        /// 3, and neither gives 0. With sNat alone, Interface gives 1, IPPool 2 and Central 5; any
        /// other sTp leaves nNATType unchanged. Example: sNat true, dNat false, sTp IPPool gives 2.
        /// </summary>
        public void UpdateNATType(Boolean sNat, Boolean dNat, SNATType sTp)
        {
            if (sNat)
            {
                if (dNat)
                    this.nNATType = 4;
                else
                {

                    if (sTp == SNATType.Interface)
                        this.nNATType = 1;
                    else if (sTp == SNATType.IPPool)
                        this.nNATType = 2;
                    else if (sTp == SNATType.Central)
                        this.nNATType = 5;
                }
            }
            else
            {
                if (dNat)
                    this.nNATType = 3;
                else
                    this.nNATType = 0;
            }
        }
        /// <summary>
        /// Types 1, 2, 4 and 5 have a source side; 0, 3 and any value outside the table do not.
        /// </summary>
        public Boolean SourceNATEnable
        {
            get
            {
                if (nNATType == 1 || nNATType == 2 || nNATType == 4 || nNATType == 5)
                    return true;
                else
                    return false;
            }
        }
        /// <summary>
        /// Only type 3 (destination) and type 4 (source plus destination) have a destination side.
        /// </summary>
        public Boolean DstNATEnable
        {
            get
            {
                if (nNATType == 3 || nNATType == 4)
                    return true;
                else
                    return false;
            }
        }
        /// <summary>
        /// Type 1 reports Interface, and types 2 and 4 report IPPool. Type 5 passes SourceNATEnable
        /// but matches neither branch, so it reports Non, as types 0 and 3 do.
        /// </summary>
        [JsonIgnore]
        public SNATType SourceNATType
        {
            get
            {
                if (SourceNATEnable)
                {
                    if (nNATType == 1)
                        return SNATType.Interface;
                    else if (nNATType == 2 || nNATType == 4)
                        return SNATType.IPPool;
                }

                return SNATType.Non;
            }
        }

        // Object Edit Support
        public bool HasReferencedInterface(string name)
        {
            // && binds tighter than ||, so each list is searched only when it is non-null; a
            // policy with both interface lists null reports no reference.
            try
            {
                if (listSrcIntf != null && listSrcIntf.Contains(name) ||
                    listDstIntf != null && listDstIntf.Contains(name)
                    )
                    return true;
                else
                    return false;
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Reference interface failed: " + ex.Message);
                throw ex;
            }
        }
        /// <summary>
        /// Removes the first occurrence of oldName and appends newName at the end, so the list
        /// order changes. Both interface lists must be non-null here.
        /// </summary>
        public void ReplaceReferencedInterface(string oldName, string newName)
        {
            if (this.listSrcIntf.Contains(oldName))
            {
                this.listSrcIntf.Remove(oldName);
                this.listSrcIntf.Add(newName);
            }
            if (this.listDstIntf.Contains(oldName))
            {
                this.listDstIntf.Remove(oldName);
                this.listDstIntf.Add(newName);
            }
        }
        /// <summary>
        /// An address counts as referenced when it is a source, a destination, an IP pool or an
        /// implied object; null lists are skipped.
        /// </summary>
        public bool HasReferenceAddress(string name)
        {
            if (
                listSrcAddr != null && listSrcAddr.Contains(name) ||
                listDstAddr != null && listDstAddr.Contains(name) ||
                listPoolName != null && listPoolName.Contains(name) ||
                listImpliedObject != null && listImpliedObject.Contains(name)
                )
                return true;
            else
                return false;
        }
        /// <summary>
        /// Goes through ReplaceList, so every occurrence is renamed in place and list order is
        /// kept, unlike the interface rename.
        /// </summary>
        public void ReplaceReferenceAddress(string oldName, string newName)
        {
            ReplaceList(this.listSrcAddr, oldName, newName);
            ReplaceList(this.listDstAddr, oldName, newName);
            ReplaceList(this.listPoolName, oldName, newName);
            ReplaceList(this.listImpliedObject, oldName, newName);
        }
        /// <summary>
        /// Plain string equality, so the comparison is case-sensitive, and a null strSchedule
        /// matches only a null name.
        /// </summary>
        public bool HasReferenceSchedule(string name)
        {
            if (this.strSchedule == name)
                return true;
            else
                return false;
        }
        public void ReplaceReferenceSchedule(string oldName, string newName)
        {
            if (this.strSchedule == oldName)
                this.strSchedule = newName;
        }
        public bool HasReferenceService(string name)
        {
            if (
                listService != null && listService.Contains(name))
                return true;
            else
                return false;
        }
        public void ReplaceReferenceService(string oldName, string newName)
        {
            ReplaceList(this.listService, oldName, newName);
        }

        public bool HasReferenceUser(string name)
        {
            if (
                listUser != null && listUser.Contains(name))
                return true;
            else
                return false;
        }
        public void ReplaceReferenceUser(string oldName, string newName)
        {
            ReplaceList(this.listUser, oldName, newName);
        }

        public bool HasReferenceVPNTunnel(string name)
        {
            if (listVPNTunnel != null && listVPNTunnel.Contains(name))
                return true;
            else
                return false;
        }
        public void ReplaceReferenceVPNTunnel(string oldName, string newName)
        {
            ReplaceList(this.listVPNTunnel, oldName, newName);
        }

        /// <summary>
        /// Overwrites every matching element in place and leaves a null list alone. The count is
        /// read once, which holds because the loop never adds or removes elements.
        /// </summary>
        private void ReplaceList(List<string> strList, string oldName, string newName)
        {
            if (strList != null)
            {
                for (int i = 0, e = strList.Count; i < e; i++)
                {
                    if (strList[i] == oldName)
                        strList[i] = newName;
                }
            }
        }

        /// <summary>
        /// Maps a readable field label to the names this policy uses that are not defined in the
        /// given collections. col must contain all five keys, or the indexer throws. A category
        /// with nothing missing is left out, so an empty result means every reference was found.
        /// </summary>
        public Dictionary<String, List<string>> FindUndefindObject(Dictionary<string, IFWGroupObjectCollection> col)
        {
            InterfaceALL interfaceALL = col["InterfaceALL"] as InterfaceALL;
            AddressALL addressALL = col["AddressALL"] as AddressALL;
            ServiceALL serviceALL = col["ServiceALL"] as ServiceALL;
            ScheduleALL scheduleALL = col["ScheduleALL"] as ScheduleALL;
            VPNALL vpnALL = col["VPNALL"] as VPNALL;


            Dictionary<String, List<string>> ret = new Dictionary<String, List<string>>();


            // Interface names not found as interfaces are checked again against VPN objects, so a
            // name defined only as a VPN object is not reported as missing.
            List<string> undefSrcIntf = interfaceALL.FindUndefinedObject(this.listSrcIntf);
            if (undefSrcIntf.Count > 0)
            {
                undefSrcIntf = vpnALL.FindUndefinedObject(undefSrcIntf);
                if (undefSrcIntf.Count > 0)
                    ret["Source interface"] = undefSrcIntf;
            }
            List<string> undefDstIntf = interfaceALL.FindUndefinedObject(this.listDstIntf);
            if (undefDstIntf.Count > 0)
            {                
                undefDstIntf = vpnALL.FindUndefinedObject(undefDstIntf);
                if (undefDstIntf.Count > 0)
                    ret["Destination interface"] = undefDstIntf;
            }
            List<string> UndefSrcAddr = addressALL.FindUndefinedObject(this.listSrcAddr);
            if (UndefSrcAddr.Count > 0)
                ret["Source address"] = UndefSrcAddr;
            List<string> UndefDstAddr = addressALL.FindUndefinedObject(this.listDstAddr);
            if (UndefDstAddr.Count > 0)
                ret["Destination address"] = UndefDstAddr;
            List<string> UndefService = serviceALL.FindUndefinedObject(this.listService);
            if (UndefService.Count > 0)
                ret["Service"] = UndefService;
            // The single schedule name is wrapped in a one-item list so the list-based lookup can
            // be reused.
            List<string> UndefSchedule = scheduleALL.FindUndefinedObject(new List<string> { this.strSchedule });
            if (UndefSchedule.Count > 0)
                ret["Schedule"] = UndefSchedule;
            // Pool and VPN tunnel lists are optional and skipped when null, while the interface,
            // address and service lists are passed as they are.
            if (this.listPoolName != null)
            {
                List<string> UndefPoolAddr = addressALL.FindUndefinedObject(this.listPoolName);
                if (UndefPoolAddr.Count > 0)
                    ret["IP pool"] = UndefPoolAddr;
            }
            if (this.listVPNTunnel != null)
            {
                List<string> UndefVpnTunnel = vpnALL.FindUndefinedObject(this.listVPNTunnel);
                if (UndefVpnTunnel.Count > 0)
                    ret["VPN"] = UndefVpnTunnel;
            }


            return ret;
        }

        /// <summary>
        /// Deep-copies the whole object graph by serializing it into a memory stream and reading it
        /// back; the position must return to 0 before Deserialize. JsonIgnore does not affect
        /// BinaryFormatter, so fields such as nIndex and the cached range lists are copied too. A
        /// failure is logged and rethrown.
        /// </summary>
        public PolicyOrg Clone()
        {
            try
            {
                System.IO.MemoryStream stream = new System.IO.MemoryStream();
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();

                formatter.Serialize(stream, this);
                stream.Position = 0;

                return formatter.Deserialize(stream) as PolicyOrg;
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Policy clone failed: " + ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Builds one display row: name, source and destination interfaces, source and destination
        /// addresses, service and action. List fields are joined with "; ", and a null or empty
        /// list shows as "-". When strOriginal is exactly "nat rule", the row gets two more cells,
        /// NAT direction and pool.
        /// </summary>
        public List<string> GetMergeFormRowContent()
        {
            string srcIntf = (this.listSrcIntf != null && this.listSrcIntf.Count > 0) ? MiscUtil.StringListCat(this.listSrcIntf, "; ") : "-";
            string dstIntf = (this.listDstIntf != null && this.listDstIntf.Count > 0) ? MiscUtil.StringListCat(this.listDstIntf, "; ") : "-";
            string srcAddr = (this.listSrcAddr != null && this.listSrcAddr.Count > 0) ? MiscUtil.StringListCat(this.listSrcAddr, "; ") : "-";
            string dstAddr = (this.listDstAddr != null && this.listDstAddr.Count > 0) ? MiscUtil.StringListCat(this.listDstAddr, "; ") : "-";
            string service = (this.listService != null && this.listService.Count > 0) ? MiscUtil.StringListCat(this.listService, "; ") : "-";

            string[] arr = new string[] { this.strName, srcIntf, dstIntf, srcAddr, dstAddr, service, this.strAction };
            List<string> row = new List<string>(arr);
            if (this.strOriginal == "nat rule")
            {
                string natType = "-";
                // Types 1 and 2 show as source, 3 as destination and 4 as both; 0 and 5 keep "-".
                if (this.nNATType == 1 || this.nNATType == 2)
                    natType = "source";
                else if (this.nNATType == 3)
                    natType = "destination";
                else if (this.nNATType == 4)
                    natType = "both";

                string pool = (this.listPoolName != null && this.listPoolName.Count > 0) ? MiscUtil.StringListCat(this.listPoolName, "; ") : "-";
                row.Add(natType);
                row.Add(pool);
            }
            return row;
        }
    }

    /// <summary>
    /// Maps a package name to its PolicyCollection, whose FWCollection holds one policy list per
    /// GlobalLocationType.
    /// </summary>
    public class PolicyPackageCollection
    {
        public Dictionary<string, PolicyCollection> PolicyPackages;

        /// <summary>
        /// A null or empty dict leaves PolicyPackages empty but not null.
        /// </summary>
        public PolicyPackageCollection(Dictionary<string, List<PolicyOrg>> dict)
        {
            PolicyPackages = new Dictionary<string, PolicyCollection>();
            if (dict != null && dict.Count > 0)
            {
                foreach (var kvp in dict)
                {
                    var v = kvp.Value;
                    PolicyCollection pc = new PolicyCollection(v);
                    PolicyPackages.Add(kvp.Key, pc);
                }
            }
        }
        /// <summary>
        /// Returns null rather than throwing when the package is unknown.
        /// </summary>
        public PolicyCollection GetPolicyCollection(string package)
        {
            if (PolicyPackages.ContainsKey(package))
                return PolicyPackages[package];
            else
                return null;
        }
        /// <summary>
        /// Builds a temporary PolicyCollection from policyList, runs BuildIndex on it, and moves
        /// only its Middle list into the existing package. The package's Header and Footer lists
        /// stay as they were. If the package is unknown, returns false and changes nothing.
        /// </summary>
        public bool SetPolicyCollection(string package, List<PolicyOrg> policyList)
        {
            if (PolicyPackages.ContainsKey(package))
            {
                PolicyCollection pcTemp = new PolicyCollection(policyList);
                pcTemp.BuildIndex();
                PolicyPackages[package].FWCollection[GlobalLocationType.Middle] = pcTemp.FWCollection[GlobalLocationType.Middle];

                return true;
            }
            else
                return false;
        }
        public List<string> GetPackageNameAll()
        {
            return PolicyPackages.Keys.ToList();
        }
        /// <summary>
        /// only middle collection is required to update (header, footer are update is performed in ConverterManager)
        /// </summary>
        public void UpdateForMemberPKEdit(string FWType, string oldPK, string newPK)
        {
            // Passes the rename to each package's PolicyCollection in turn.
            foreach (var key in PolicyPackages.Keys)
            {
                var col = PolicyPackages[key];
                col.UpdateForMemberPKEdit(FWType, oldPK, newPK);
            }
        }
        /// <summary>
        /// Each package's FWCollection dictionary goes into the result as it is, not as a copy.
        /// </summary>
        public Dictionary<string, Dictionary<GlobalLocationType, List<PolicyOrg>>> GetPolicyPackageAll()
        {
            var dict = new Dictionary<string, Dictionary<GlobalLocationType, List<PolicyOrg>>>();
            foreach (var kvp in this.PolicyPackages)
            {
                dict.Add(kvp.Key, kvp.Value.FWCollection);
            }
            return dict;
        }

        /// <summary>
        /// Union drops duplicates and keeps the first one seen, so a target named in several
        /// packages appears once, in first-seen order.
        /// </summary>
        public List<string> GetFirewallTargetsAll()
        {
            List<string> ret = new List<string>();

            foreach (var kvp in this.PolicyPackages)
            {
                PolicyCollection col = kvp.Value;
                List<string> targets = col.GetFirewallTargets();
                ret = ret.Union(targets).ToList();
            }

            return ret;
        }

        /// <summary>
        /// Every package gets the same two list objects, so a change to the header or footer list
        /// made through one package shows up in all of them.
        /// </summary>
        public void SetGlobalPolicyRelation(List<PolicyOrg> headerList, List<PolicyOrg> footerList)
        {
            foreach (var kvp in this.PolicyPackages)
            {
                kvp.Value.FWCollection[GlobalLocationType.Header] = headerList;
                kvp.Value.FWCollection[GlobalLocationType.Footer] = footerList;
            }
        }
    }
}
