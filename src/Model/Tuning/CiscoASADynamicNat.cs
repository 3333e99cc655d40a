/*
 * Models an ASA dynamic object NAT rule (real address, interfaces and mapped type/address) and
 * decides how it applies to firewall policies. ApplyNatToPolicy skips deny, disabled and non-IPv4
 * policies, then picks a helper by central-NAT mode and by whether the real address is a single
 * host. It runs that helper's CheckOverlap and then its apply method. The central helpers'
 * CheckOverlap returns false at every depth, so the central branch yields an empty list. The
 * network central helper also holds range arithmetic for the source side; that code creates host
 * or range objects in natBase for partial overlaps. GetMappedAddrRange and GenerateIPPool resolve
 * the mapped side into "start-end" ranges and a registered overload pool.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalneTec.Utils;
using Newtonsoft.Json;

namespace DalneTec.Model.Tuning
{
    /// <summary>
    /// Dynamic NAT (or PAT) rule from an ASA object definition: sources in RealAddr leaving
    /// through MappedIF are hidden behind the interface, an address or a pool.
    /// </summary>
    [Serializable()]
    public class CiscoASADynamicNat : ASANAT
    {
        /// <summary>
        /// The pool built for "ip" and "ippool" mapping, shared by every policy this rule merges into.
        /// </summary>
        [JsonIgnore]
        public IPPool IPPool;
        /// <summary>
        /// Backing cache for listRealAddrRange; it stays null until first read.
        /// </summary>
        [JsonIgnore]
        private List<string> _listRealAddrRange;
        public string ObjectName { get; set; }
        public string RealIF { get; set; }
        public string MappedIF { get; set; }
        public string RealAddr { get; set; }
        public string MappedType { get; set; }
        public string MappedAddr { get; set; }
        public List<string> Comment { get; set; }

        /// <summary>
        /// Resolved once through the current tuning job's NatBase and then cached, so a later
        /// change to RealAddr is not reflected.
        /// </summary>
        [JsonIgnore]
        public List<string> listRealAddrRange
        {
            get
            {
                if (_listRealAddrRange == null)
                {
                    _listRealAddrRange = ConverterManager.Instance.CurrentTuningJob.NatBase._FWAddressCollections.GetRangeFormatAddress(this.RealAddr);
                }
                return _listRealAddrRange;
            }
        }

        [JsonIgnore]
        public bool UseCentralNat
        {
            // Read on every access from the current convert job, so the choice follows whichever
            // job is active.
            get { return (ConverterManager.Instance.CurrentConvertJob as CiscoConvertJob).EnableCentralNATMerge; }
        }

        /// <summary>
        /// Returns a new empty list for deny, disabled or non-IPv4 policies, and also whenever the
        /// chosen helper's CheckOverlap is false.
        /// </summary>
        public override List<PolicyOrg> ApplyNatToPolicy(string package, PolicyOrg policy, NATTuningBase natBase)
        {
            if (policy.strAction == "deny" || policy.strStatus == "disable" || policy.nIPvType != PolicyIPvType.Policy4)
            {
                return new List<PolicyOrg>();
            }

            // The host-or-network decision is made once and used by both the central and the plain
            // paths.
            bool isHost = IsHostType(natBase);
            if (UseCentralNat)
            {
                if (isHost)
                {
                    ASADynamicNatCentralHostHelper central = new ASADynamicNatCentralHostHelper(this, policy, natBase);
                    return central.CheckOverlap() ? central.ApplyCentralNatByRuleSet(package) : new List<PolicyOrg>();
                }
                ASADynamicNatCentralNetworkHelper centralNet = new ASADynamicNatCentralNetworkHelper(this, policy, natBase);
                return centralNet.CheckOverlap() ? centralNet.ApplyCentralNatByRuleSet(package) : new List<PolicyOrg>();
            }

            if (isHost)
            {
                ASADynamicNatHostHelper helper = new ASADynamicNatHostHelper(this, policy, natBase);
                return helper.CheckOverlap() ? helper.ApplyDynamicNatByRuleSet(package) : new List<PolicyOrg>();
            }
            else
            {
                ASADynamicNatNetworkHelper helper = new ASADynamicNatNetworkHelper(this, policy, natBase);
                return helper.CheckOverlap() ? helper.ApplyDynamicNatByRuleSet(package) : new List<PolicyOrg>();
            }
        }

        /// <summary>
        /// A host means exactly one range whose start equals its end: "A-A" is a host, while "A-B"
        /// or any two ranges are not.
        /// </summary>
        public bool IsHostType(NATTuningBase natBase)
        {
            List<string> realAddrList = natBase._FWAddressCollections.GetRangeFormatAddress(RealAddr);
            if (realAddrList.Count == 1)
            {
                string[] sArray = realAddrList[0].Split('-');
                return sArray.Length == 2 && sArray[0] == sArray[1];
            }
            return false;
        }

        /// <summary>
        /// The mapped side as "start-end" ranges: the interface address, a literal IP, or the
        /// ranges of the mapped object.
        /// </summary>
        public List<string> GetMappedAddrRange(string strMappedAddr, string strMappedType, NATTuningBase natBase)
        {
            // For "interface" mapping the IP of this rule's MappedIF is used, not the
            // strMappedAddr argument. An unknown interface or missing IP gives an empty list.
            if (strMappedType.Equals("interface"))
            {
                // natBase is cast to NATTuningCiscoASA to reach the interface table.
                Dictionary<string, ASANatIF> natIF = (natBase as NATTuningCiscoASA).ASANatIF;
                if (natIF != null && natIF.ContainsKey(MappedIF) && !string.IsNullOrEmpty(natIF[MappedIF].IP))
                {
                    return new List<string> { natIF[MappedIF].IP + "-" + natIF[MappedIF].IP };
                }
                return new List<string>();
            }
            // A literal IP becomes a one-address range, e.g. "A" gives "A-A".
            if (TuningUtil.IsIPAddress(strMappedAddr))
            {
                return new List<string> { strMappedAddr + "-" + strMappedAddr };
            }
            // Any other mapped value is treated as an address object and resolved through the
            // address collections.
            return natBase._FWAddressCollections.GetRangeFormatAddress(strMappedAddr);
        }

        /// <summary>
        /// Builds an overload pool from the first mapped range and registers it. Returns null when
        /// the mapped address resolves to no range.
        /// </summary>
        public IPPool GenerateIPPool(NATTuningBase natBase)
        {
            // Only the first mapped range feeds the pool.
            List<string> ranges = GetMappedAddrRange(MappedAddr, MappedType, natBase);
            if (ranges.Count == 0)
            {
                ConverterManager.Instance.CurrentLogger.Error("Cisco Dynamic Object Nat " + ObjectName + " mapped to unknown address " + MappedAddr);
                return null;
            }
            string[] strIP = ranges[0].Split('-');
            IPPool pool = new IPPool();
            pool.Type = "overload";
            // A single address "A-A" gives "ippool-A"; a range "A-B" gives "ippool-A-B".
            pool.Name = strIP[0].Equals(strIP[1]) ? "ippool-" + strIP[0] : "ippool-" + ranges[0];
            pool.StartIP = strIP[0];
            pool.EndIP = strIP[1];
            // Registered in natBase under its name before it is returned.
            natBase.InsertNatIPPool(pool.Name, pool);
            return pool;
        }
    }

    /// <summary>
    /// Central-mode helper for host-type dynamic NAT; it uses the object dynamic NAT merge depth.
    /// </summary>
    public class ASADynamicNatCentralHostHelper : ASADynamicNatHelper
    {
        public ASADynamicNatCentralHostHelper(CiscoASADynamicNat nat, PolicyOrg policy, NATTuningBase Base)
           : base(nat, policy, Base)
        {
            this.natMergeDepth = natBase.ASANatMergeDepth[CiscoASANATType.ObjectDynamicNat];
        }

        /// <summary>
        /// Returns false for Off, Name and Content alike, so ApplyCentralNatByRuleSet is never
        /// reached from ApplyNatToPolicy.
        /// </summary>
        public override bool CheckOverlap()
        {
            try
            {
                if (natMergeDepth == NATMergeDepth.Off)
                {
                    return false;
                }
                else if (natMergeDepth == NATMergeDepth.Name || natMergeDepth == NATMergeDepth.Content)
                {
                    //do nothing
                }
                return false;
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Returns the inherited list as is; package is not read.
        /// </summary>
        public List<PolicyOrg> ApplyCentralNatByRuleSet(string package)
        {
            return this.listNatPolicy;
        }

    }

    /// <summary>
    /// Central-mode helper for network-type dynamic NAT, with source-address overlap calculations.
    /// </summary>
    public class ASADynamicNatCentralNetworkHelper : ASADynamicNatHelper
    {
        public ASADynamicNatCentralNetworkHelper(CiscoASADynamicNat nat, PolicyOrg policy, NATTuningBase Base)
           : base(nat, policy, Base)
        {
            this.natMergeDepth = natBase.ASANatMergeDepth[CiscoASANATType.ObjectDynamicNat];
        }
        /// <summary>
        /// As in the host variant, every depth ends in false.
        /// </summary>
        public override bool CheckOverlap()
        {
            try
            {
                if (natMergeDepth == NATMergeDepth.Off)
                {
                    return false;
                }
                else if (natMergeDepth == NATMergeDepth.Name || natMergeDepth == NATMergeDepth.Content)
                {
                    //do nothing
                }
                return false;
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + ex.Message);
                throw ex;
            }
        }

        public string GenerateAddressRange(string strRange)
        {
            string strAddressName = "";
            string[] arrayTmp = strRange.Split('-');
            if (arrayTmp.Length == 2)
            {
                if (arrayTmp[0] == arrayTmp[1])
                {
                    Address fwaddr = new Address();
                    fwaddr.Name = "h-" + arrayTmp[0];
                    fwaddr.IP = arrayTmp[0];
                    fwaddr.Netmask = "255.255.255.255";
                    natBase.InsertNatAddressIP(fwaddr.Name, fwaddr);
                    strAddressName = fwaddr.Name;
                }
                else
                {
                    AddressRange fwaddr = new AddressRange();
                    fwaddr.Name = "range-" + strRange;
                    fwaddr.IPStart = arrayTmp[0];
                    fwaddr.IPEnd = arrayTmp[1];
                    natBase.InsertNatAddressRange(fwaddr.Name, fwaddr);
                    strAddressName = fwaddr.Name;
                }
            }
            return strAddressName;
        }

        /// <summary>
        /// True when one side fully contains the other. bUseNatAddr is true when the NAT's first
        /// range is wholly covered (use the NAT address), false when the policy addresses lie
        /// wholly inside the NAT (keep the policy addresses).
        /// </summary>
        public bool CheckAddressFullInclusive(string strAddr, List<string> listPolicyAddr, out bool bUseNatAddr)
        {
            // Starts true, so a false return also leaves it true.
            bUseNatAddr = true;
            List<string> listNatAddr = natBase._FWAddressCollections.GetRangeFormatAddress(strAddr);

            List<string> listSourceAddr = new List<string>();
            foreach (string strSource in listPolicyAddr)
            {
                List<string> listSource = natBase._FWAddressCollections.GetRangeFormatAddress(strSource);
                listSourceAddr.AddRange(listSource);
            }

            List<string> listAddrOverlap = TuningUtil.GetListRangeOverlap(listNatAddr, listSourceAddr, true);
            if (listAddrOverlap.Count == 0)
            {
                return false;
            }
            // With one overlap: if it equals the NAT's first range, the NAT is covered; if the
            // policy has a single range equal to it, the policy is covered.
            if (listAddrOverlap.Count == 1)
            {
                if (listNatAddr[0] == listAddrOverlap[0])
                {
                    bUseNatAddr = true;
                    return true;
                }
                if (listSourceAddr.Count == 1 && listSourceAddr[0] == listAddrOverlap[0])
                {
                    bUseNatAddr = false;
                    return true;
                }
            }
            else if (listAddrOverlap.Count > 1)
            {
                // With several overlaps, merged overlaps that cover the NAT's first range mean the
                // NAT is covered. Only that first NAT range is tested.
                List<string> listRangeOverlap = TuningUtil.MergeListRangeOverlap(listAddrOverlap);
                if (listRangeOverlap.Count > 0)
                {
                    foreach (string strRange in listRangeOverlap)
                    {
                        string strOverlap = TuningUtil.GetRangeOverlap(strRange, listNatAddr[0], true);
                        if (listNatAddr[0].Equals(strOverlap) == true)
                        {
                            bUseNatAddr = true;
                            return true;
                        }
                    }
                }
                // Otherwise, if GetListNameOverlap yields as many entries as there are policy
                // ranges, the policy side counts as covered.
                List<string> listName = TuningUtil.GetListNameOverlap(listSourceAddr, listAddrOverlap);
                if (listName.Count == listSourceAddr.Count)
                {
                    bUseNatAddr = false;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True as soon as any NAT range overlaps any policy range.
        /// </summary>
        public bool CheckAddressPartialOverlap(string strAddr, List<string> listPolicyAddr)
        {
            List<string> listNatAddr = natBase._FWAddressCollections.GetRangeFormatAddress(strAddr);

            List<string> listSourceAddr = new List<string>();
            foreach (string strSource in listPolicyAddr)
            {
                listSourceAddr.AddRange(natBase._FWAddressCollections.GetRangeFormatAddress(strSource));
            }

            List<string> listAddrOverlap = TuningUtil.GetListRangeOverlap(listNatAddr, listSourceAddr, true);
            if (listAddrOverlap.Count == 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// For each NAT address, builds the policy-side names that describe the shared space. On
        /// full inclusion it adds either the NAT address or every policy address. On partial
        /// overlap it adds overlapping pieces. With no overlap it only logs.
        /// </summary>
        public List<string> CalculateAddressContent(List<string> listNatAddr, List<string> listPolicyAddr)
        {
            List<string> listObjAddr = new List<string>();
            foreach (string nataddr in listNatAddr)
            {
                // Overwritten by the out parameter before it is read.
                bool bReverse = true;
                if (this.CheckAddressFullInclusive(nataddr, listPolicyAddr, out bReverse) == true)
                {
                    string resource = String.Join(",", listPolicyAddr.ToArray());
                    ConverterManager.Instance.CurrentLogger.Debug("Detect address full inclusive between nat address " + nataddr + " and policy address " + resource);
                    if (bReverse)
                    {
                        listObjAddr.Add(nataddr);
                    }
                    else
                    {
                        listObjAddr.AddRange(listPolicyAddr);
                    }
                }
                else if (this.CheckAddressPartialOverlap(nataddr, listPolicyAddr) == true)
                {
                    string resource = String.Join(",", listPolicyAddr.ToArray());
                    ConverterManager.Instance.CurrentLogger.Debug("Detect address partial overlap between nat address " + nataddr + " and policy address " + resource);

                    List<string> listNatRange = natBase._FWAddressCollections.GetRangeFormatAddress(nataddr);
                    // Maps each range back to the first policy object that produced it, so an
                    // overlap equal to an existing object's range reuses that object's name.
                    Dictionary<string, string> dicAddrName = new Dictionary<string,string>();
                    List<string> listPolicyRange = new List<string>();
                    foreach (string srcAddr in listPolicyAddr)
                    {
                        List<string> listSourceRange = natBase._FWAddressCollections.GetRangeFormatAddress(srcAddr);
                        foreach (string strSourceRange in listSourceRange)
                        {
                            if (!dicAddrName.ContainsKey(strSourceRange))
                            {
                                dicAddrName.Add(strSourceRange, srcAddr);
                            }
                            listPolicyRange.Add(strSourceRange);
                        }
                    }

                    List<string> listOverlap = TuningUtil.GetListRangeOverlap(listNatRange, listPolicyRange, true);
                    if (listOverlap.Count > 0)
                    {
                        foreach (string strOverlap in listOverlap)
                        {
                            if (dicAddrName.ContainsKey(strOverlap))
                            {
                                listObjAddr.Add(dicAddrName[strOverlap]);
                            }
                            else
                            {
                                // An overlap not matching any policy object's range gets a new
                                // host or range object created in natBase.
                                string strAddrName = GenerateAddressRange(strOverlap);
                                listObjAddr.Add(strAddrName);
                            }
                        }
                    }
                }
                else
                {
                    string resource = String.Join(",", listPolicyAddr.ToArray());
                    ConverterManager.Instance.CurrentLogger.Debug("Detect address no overlap between nat address " + nataddr + " and policy address " + resource);
                }
            }
            return listObjAddr;
        }

        /// <summary>
        /// Narrows a rule's source list to what the NAT source also covers. An "all" source returns
        /// just NatSrcAddr. Otherwise both sides are flattened to member names and compared by name
        /// first, then by address content.
        /// </summary>
        public List<string> CalculateAddress(string NatSrcAddr, List<string> listSrcAddr)
        {
            List<string> listNewAddr = new List<string>();

            List<string> listFWAddr = new List<string>();
            foreach (string srcaddr in listSrcAddr)
            {
                if (srcaddr.Equals("all"))
                {
                    listNewAddr.Add(NatSrcAddr);
                    return listNewAddr;
                }
                listFWAddr.AddRange(natBase._FWAddressCollections.FlatAddress(srcaddr));
            }

            List<string> listNatAddr = new List<string>();
            listNatAddr.AddRange(natBase._FWAddressCollections.FlatAddress(NatSrcAddr));

            listNewAddr = TuningUtil.GetListNameOverlap(listFWAddr, listNatAddr);
            if (listNewAddr.Count > 0)
            {
                // If every flattened NAT member is already a policy member by name, the NAT object
                // itself is the answer.
                if (TuningUtil.ListEqual(listNewAddr, listNatAddr))
                {
                    return new List<string>(new string[] { NatSrcAddr });
                }

                // Collects the policy members not matched by name, for the content comparison
                // below.
                List<string> listReduceAddr = new List<string>();
                foreach (string name in listFWAddr)
                {
                    if (!listNewAddr.Contains(name))
                    {
                        listReduceAddr.Add(name);
                    }
                }
                if (listReduceAddr.Count > 0)
                {
                    List<string> listMergeAddr = CalculateAddressContent(listNatAddr, listReduceAddr);
                    if (listMergeAddr.Count > 0)
                    {
                        // Compares merged ranges of only the first policy source with the NAT
                        // address; if they are equal the original source list is kept unchanged.
                        List<string> listNewRange = natBase._FWAddressCollections.GetRangeFormatAddress(listSrcAddr[0]);
                        if (listNewRange.Count > 1)
                        {
                            listNewRange = TuningUtil.MergeListRangeOverlap(listNewRange);
                        }
                        List<string> listOldRange = natBase._FWAddressCollections.GetRangeFormatAddress(NatSrcAddr);
                        if (listOldRange.Count > 1)
                        {
                            listOldRange = TuningUtil.MergeListRangeOverlap(listOldRange);
                        }
                        if (TuningUtil.ListEqual(listNewRange, listOldRange))
                        {
                            return listSrcAddr;
                        }
                        listNewAddr.AddRange(listMergeAddr);
                    }
                }
                else if (listReduceAddr.Count == 0)
                {
                    return listSrcAddr;
                }
            }
            else
            {
                // No name matches at all: the content overlap decides. It equals the NAT members
                // gives NatSrcAddr, equals the policy members gives the original list, and
                // otherwise the overlap names themselves.
                List<string> listOverlapAddr = CalculateAddressContent(listNatAddr, listFWAddr);
                if (listOverlapAddr.Count > 0)
                {
                    if (TuningUtil.ListEqual(listNatAddr, listOverlapAddr))
                    {
                        listNewAddr.Add(NatSrcAddr);
                    }
                    else if (TuningUtil.ListEqual(listFWAddr, listOverlapAddr))
                    {
                        listNewAddr.AddRange(listSrcAddr);
                    }
                    else
                    {
                        listNewAddr.AddRange(listOverlapAddr);
                    }
                }
            }
            return listNewAddr;
        }

        /// <summary>
        /// Tries the HostHideNat rules in a fixed order and returns the first non-empty result. Off
        /// depth, or RestrictedAddressMatch with an "all" source, gives an empty list up front.
        /// </summary>
        private List<string> GetSrcAddrOverlap()
        {
            if (this.natMergeDepth == NATMergeDepth.Off)
            {
                return new List<string>();
            }
            else if (ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch && this.fwRule.listSrcAddr.Contains("all"))
            {
                return new List<string>();
            }

            List<string> listSrcAddr = new List<string>();
            if (natMergeDepth == NATMergeDepth.Name || natMergeDepth == NATMergeDepth.Content)
            {
                listSrcAddr = HostHideNat_Name_Rule1();
                if (listSrcAddr.Count > 0)
                {
                    return listSrcAddr;
                }
                listSrcAddr = HostHideNat_Name_Rule2();
                if (listSrcAddr.Count > 0)
                {
                    // A Rule2 match is dropped with a warning when the rule's sources equal its
                    // destinations.
                    if (TuningUtil.ListEqual(this.fwRule.listSrcAddr, this.fwRule.listDstAddr))
                    {
                        ConverterManager.Instance.CurrentLogger.Warn("Cisco Dynamic Object Nat " + this.natDynamic.ObjectName
                            + " will not apply to firewall rule " + this.fwRule.strName);
                        listSrcAddr.Clear();
                    }
                    return listSrcAddr;
                }
                listSrcAddr = HostHideNat_Name_Rule3();
                if (listSrcAddr.Count > 0)
                {
                    return listSrcAddr;
                }
            }

            // The content rules run only at Content depth, after all name rules came up empty.
            if (natMergeDepth == NATMergeDepth.Content)
            {
                listSrcAddr = HostHideNat_Content_Rule1();
                if (listSrcAddr.Count > 0)
                {
                    return listSrcAddr;
                }
                listSrcAddr = HostHideNat_Content_Rule2();
                if (listSrcAddr.Count > 0)
                {
                    return listSrcAddr;
                }
                listSrcAddr = HostHideNat_Content_Rule3();
                if (listSrcAddr.Count > 0)
                {
                    return listSrcAddr;
                }
                listSrcAddr = HostHideNat_Content_Rule4();
                if (listSrcAddr.Count > 0)
                {
                    return listSrcAddr;
                }
            }
            return (new List<string>());
        }

        /// <summary>
        /// Returns the inherited list unchanged; package is not read.
        /// </summary>
        public List<PolicyOrg> ApplyCentralNatByRuleSet(string package)
        {
            return this.listNatPolicy;
        }
    }
}
