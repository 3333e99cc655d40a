/*
 * Decides whether one Junos source NAT rule applies to one firewall policy and, when it does,
 * writes NAT-enabled policies from that policy. CheckOverlap is the gate: it reads the merge depth
 * and the restricted-match job setting, and it turns a policy whose sources are all static-NAT
 * hosts into an interface SNAT policy. Otherwise it tries two match variants, 1_1 for a policy
 * source of "all" and 1_2 for overlapping sources. ApplyNatByRuleSet re-runs those variants and
 * narrows addresses and services through CalculateAddress and CalculateService. It then clones the
 * policy or edits it in place, setting the translation type from the rule. All of this works on
 * the base class's shared natSource, fwRule and natBase, and every address, service and pool
 * object created is registered into natBase by name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalneTec.Utils;
using DalneTec.Model;

namespace DalneTec.Model.Tuning
{
    /// <summary>
    /// Works on a single pairing of a source NAT rule (natSource) and a firewall policy (fwRule)
    /// held by the base class. Generated objects are added to natBase's shared tables, so later
    /// helpers can see names created by earlier ones.
    /// </summary>
    public class JOSNetworkSourceNatHelper : JOSSourceNatHelper
    {
        /// <summary> 
        /// Constructor
        /// </summary> 
        public JOSNetworkSourceNatHelper(JunosSourceNat nat, PolicyOrg policy, NATTuningBase Base)
            : base(nat, policy, Base)
        {
            // The depth is looked up per NAT type. In CheckOverlap, None turns off all matching,
            // and only Name or Content lets the rule checks run.
            natMergeDepth = natBase.JOSNatMergeDepth[JunOSNATType.SourceNat];
        }

        private bool CompareStaticNatRule(string strHostIP)
        {
            if (!natBase.JOSStatic.ContainsKey(natSource.LogicalSystem))
            {
                return false;
            }

            foreach (var item in natBase.JOSStatic[natSource.LogicalSystem])
            {
                if (item.TransDstAddrType == "ip")
                {
                    // Values without exactly one '/' are skipped instead of being treated as
                    // hosts.
                    string[] arrTransDstAddr = item.TransDstAddr.Split('/');
                    if (arrTransDstAddr.Length == 2)
                    {
                        if (strHostIP == arrTransDstAddr[0] && arrTransDstAddr[1] == "32")
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }
        
        private bool StaticSourceAddress()
        {
            int iTotalCount = 0;
            int iMatchCount = 0;
            // A policy source of "all" can never consist only of static hosts.
            if (fwRule.listSrcAddr.Contains("all"))
            {
                return false;
            }

            foreach (var adrName in fwRule.listSrcAddr)
            {
                List<string> listRangeFormat = natBase._FWAddressCollections.GetRangeFormatAddress(adrName);
                if (listRangeFormat.Count > 0)
                {
                    iTotalCount = iTotalCount + listRangeFormat.Count;
                    foreach (var ip in listRangeFormat)
                    {
                        string[] arrIPRange = ip.Split('-');
                        if (arrIPRange.Length == 2)
                        {
                            // Only a range whose start equals its end is a host. Any wider range
                            // is counted in the total but can never match, which forces false.
                            if (arrIPRange[0] == arrIPRange[1])
                            {
                                if (CompareStaticNatRule(arrIPRange[0]))
                                {
                                    iMatchCount++;
                                }
                            }
                        }
                    }
                }
            }

            // True only when every resolved source range is a single host covered by a static
            // rule. When no source address resolves to any range, this returns false.
            if (iTotalCount > 0 && iTotalCount == iMatchCount)
            {
                return true;
            }

            return false;
        }
        
        #region source tuning set #1
        public string GenerateAddressIP(string strAddr)
        {
            string[] arrIP = strAddr.Split('/');
            if (arrIP.Length == 1)
            {
                if (!string.IsNullOrEmpty(strAddr))
                {
                    if (TuningUtil.IsIPAddress(strAddr))
                    {
                        Address adr = new Address();
                        adr.Name = "h-" + strAddr;
                        adr.Netmask = "255.255.255.255";
                        adr.IP = strAddr;
                        
                        natBase.InsertNatAddressIP(adr.Name, adr);
                        return adr.Name;
                    }
                }
            }
            else if (arrIP.Length == 2)
            {
                // A non-numeric prefix makes Convert.ToInt32 throw here, before the range check
                // runs.
                int iPrefix = Convert.ToInt32(arrIP[1]);
                if (TuningUtil.IsIPAddress(arrIP[0]) && iPrefix >= 0 && iPrefix <= 32)
                {
                    if (iPrefix == 32)
                    {
                        Address adr = new Address();
                        adr.Name = "h-" + arrIP[0];
                        adr.IP = arrIP[0];
                        adr.Netmask = "255.255.255.255";
                        
                        natBase.InsertNatAddressIP(adr.Name, adr);
                        return adr.Name;
                    }
                    else if (iPrefix == 0 && arrIP[0].Equals("0.0.0.0"))
                    {
                        return "all";
                    }
                    else
                    {
                        Address adr = new Address();
                        adr.Name = "n-" + arrIP[0] + "_" + Convert.ToString(iPrefix);
                        adr.IP = arrIP[0];
                        adr.Netmask = TuningUtil.LenToMask(iPrefix);
                        
                        natBase.InsertNatAddressIP(adr.Name, adr);
                        return adr.Name;
                    }
                }
            }
            return "";
        }

        /// <summary>
        /// Converts each entry with GenerateAddressIP and drops entries that produce no name, while
        /// keeping "all". A null or empty input gives an empty list.
        /// </summary>
        public List<string> GenerateAddressIPList(List<string> Addr)
        {
            List<string> listTransAddr = new List<string>();
            if (Addr != null && Addr.Count > 0)
            {
                foreach (string strSA in Addr)
                {
                    string strAddrName = GenerateAddressIP(strSA);
                    
                    if (!string.IsNullOrEmpty(strAddrName))
                    {
                        listTransAddr.Add(strAddrName);
                    }
                }
            }
            return listTransAddr;
        }

        /// <summary>
        /// Builds the NAT source name list: "ip" entries are converted to generated objects and
        /// "address book" names are used as they are. Any other source type leaves the list empty,
        /// which gives false. A NAT source of "all" matches at once. Otherwise each name is tested
        /// against the policy sources, first by name and then by content, and the first hit returns
        /// true. Exceptions are logged and rethrown.
        /// </summary>
        public bool CheckSrcAddrOverlap()
        {
            try
            {
                List<string> listNatSrcAddr = new List<string>();
                if (natSource.SrcAddrType.Equals("ip"))
                {
                    listNatSrcAddr = GenerateAddressIPList(natSource.SrcAddr);
                }
                else if (natSource.SrcAddrType.Equals("address book"))
                {
                    listNatSrcAddr = natSource.SrcAddr;
                }
                    
                if (listNatSrcAddr.Contains("all"))
                {
                    return true;
                }

                foreach (var adrName in listNatSrcAddr)
                {
                    if (CheckAddressName(adrName, fwRule.listSrcAddr))
                    {
                        return true;
                    }
                    
                    if (CheckAddressContent(adrName, fwRule.listSrcAddr))
                    {
                        return true;
                    }
                }
                
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Junos Source Nat Policy Check Failed: " + ex.Message);
                throw ex;
            }

            return false;
        }

        public bool CheckDstAddrOverlap()
        {
            try
            {
                List<string> listNatDstAddr = new List<string>();
                if (natSource.DstAddrType.Equals("ip"))
                {
                    if (natSource.DstAddr.Count == 1)
                    {
                        if (natSource.DstAddr[0] == "0.0.0.0/0")
                        {
                            return true;
                        }
                    }

                    listNatDstAddr = GenerateAddressIPList(natSource.DstAddr);
                }
                else if (natSource.DstAddrType.Equals("address book"))
                {
                    listNatDstAddr = natSource.DstAddr;
                }

                if (listNatDstAddr.Contains("all"))
                {
                    return true;
                }

                // Reached with an empty list when every "ip" entry failed conversion or the
                // destination type was neither "ip" nor "address book".
                if (listNatDstAddr == null || listNatDstAddr.Count == 0)
                {
                    return true;
                }

                foreach (var adrName in listNatDstAddr)
                {
                    if (CheckAddressName(adrName, fwRule.listDstAddr))
                    {
                        return true;
                    }

                    if (CheckAddressContent(adrName, fwRule.listDstAddr))
                    {
                        return true;
                    }
                }

            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Junos Source Nat Policy Check Failed: " + ex.Message);
                throw ex;
            }

            return false;
        }
        
        /// <summary>
        /// Returns true when the rule's protocol and port could match at least one policy service.
        /// A rule with neither a protocol nor a port matches every policy.
        /// </summary>
        public bool CheckServiceOverlap()
        {
            try
            {
                if (natSource.Protocol == null && string.IsNullOrEmpty(natSource.DstPort))
                {
                    return true;
                }

                // The rule's protocols and port are compared with the policy's services by range. A
                // rule whose protocols can't be compared matches any service, as does a policy service
                // of "ALL" or "ANY".
                List<ServiceValueRange> listNatRange = GetNatServiceRanges();
                if (listNatRange == null)
                {
                    return true;
                }
                // Empty service names are skipped. Each named service is expanded into its value
                // ranges through the policy service collection.
                List<ServiceValueRange> listPolicyRange = new List<ServiceValueRange>();
                foreach (var service in fwRule.listService)
                {
                    if (!string.IsNullOrEmpty(service))
                    {
                        // Only the spellings "ANY", "any" and "ALL" are treated as wildcards here.
                        if (service.Equals("ANY") || service.Equals("any") || service.Equals("ALL"))
                        {
                            return true;
                        }

                        listPolicyRange.AddRange(natBase._FWServiceCollections.GetRangeFormatService(service));
                    }
                }
                // Any positive overlap count between the rule's ranges and the policy's ranges is
                // a match.
                if (TuningUtil.CheckListServiceOverlap(listNatRange, listPolicyRange) > 0)
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Junos Source Nat Policy Check Failed: " + ex.Message);
                throw ex;
            }

            return false;
        }

        /// <summary>
        /// Variant 1_1 matches a policy whose source contains "all". Both interface checks must
        /// pass. The destination matches when the rule has none, when the policy destination is
        /// "all", when both lists are equal, or when CheckDstAddrOverlap finds overlap. Services
        /// are compared only when the rule lists protocols, so a rule that gives only a port passes
        /// this step.
        /// </summary>
        private bool NetworkSourceNat_Policy_1_1()
        {
            if (!CheckFromInterface())
            {
                return false;
            }
            
            if (!CheckToInterface())
            {
                return false;
            }
            
            if (!fwRule.listSrcAddr.Contains("all"))
            {
                return false;
            }

            bool bDstMatch = false;
            if (natSource.DstAddr != null)
            {
                if (fwRule.listDstAddr.Contains("all"))
                {
                    bDstMatch = true;
                }
                else if (TuningUtil.ListEqual(fwRule.listDstAddr, natSource.DstAddr))
                {
                    bDstMatch = true;
                }
                else if (CheckDstAddrOverlap())
                {
                    bDstMatch = true;
                }
            }
            else
            {
                bDstMatch = true;
            }

            if (!bDstMatch)
            {
                return false;
            }

            // A null or empty protocol list skips the service check entirely.
            if ((natSource.Protocol != null) && (natSource.Protocol.Count > 0))
            {
                if (CheckServiceOverlap() == false)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Variant 1_2 uses the same interface, destination and service steps as 1_1. The
        /// difference is that the source must overlap the policy's source, checked by
        /// CheckSrcAddrOverlap, instead of the policy source being "all".
        /// </summary>
        private bool NetworkSourceNat_Policy_1_2()
        {
            if (!CheckFromInterface())
            {
                return false;
            }

            if (!CheckToInterface())
            {
                return false;
            }
            
            if (!CheckSrcAddrOverlap())
            {
                return false;
            }

            bool bDstMatch = false;
            if (natSource.DstAddr != null)
            {
                if (fwRule.listDstAddr.Contains("all"))
                {
                    bDstMatch = true;
                }
                else if (TuningUtil.ListEqual(fwRule.listDstAddr, natSource.DstAddr))
                {
                    bDstMatch = true;
                }
                else if (CheckDstAddrOverlap())
                {
                    bDstMatch = true;
                }
            }
            else
            {
                bDstMatch = true;
            }

            if (!bDstMatch)
            {
                return false;
            }

            if ((natSource.Protocol != null) && (natSource.Protocol.Count > 0))
            {
                if (CheckServiceOverlap() == false)
                {
                    return false;
                }
            }

            return true;
        }
        
        #endregion source tuning set #1

        /// <summary>
        /// Returns true when this rule should be applied to the policy. The order of steps matters.
        /// A depth of None rejects the pair. Restricted matching rejects a policy source of "all".
        /// A policy made only of static-NAT hosts is marked and rejected. After that, 1_1 and then
        /// 1_2 are tried. A depth other than Name or Content falls through to false.
        /// </summary>
        public override bool CheckOverlap()
        {
            try
            {
                if (natMergeDepth == NATMergeDepth.None)
                {
                    return false;
                }

                bool bRestrictedAddressMatch = ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch;

                // With restricted address matching on, a policy with source "all" is never merged,
                // so variant 1_1 cannot be reached from here.
                if (bRestrictedAddressMatch)
                {
                    if (fwRule.listSrcAddr.Contains("all"))
                    {
                        return false;
                    }
                }

                if (natMergeDepth == NATMergeDepth.Name ||
                    natMergeDepth == NATMergeDepth.Content)
                {
                    bool match = StaticSourceAddress();

                    if (match)
                    {
                        // This changes fwRule itself even though the method then reports no
                        // overlap. The policy receives interface SNAT directly and is not paired
                        // with this rule.
                        fwRule.UpdateNATType(true, false, SNATType.Interface);
                        return false;
                    }

                    match = NetworkSourceNat_Policy_1_1();
                    if (match)
                    {
                        return true;
                    }

                    match = NetworkSourceNat_Policy_1_2();
                    if (match)
                    {
                        return true;
                    }

                }

                return false;
            }
            catch (System.Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Marks the policy as IP-pool SNAT and rebuilds its pool name list from the rule's pool,
        /// looked up by the name TransSrcAddr in the rule's logical system. When the logical system
        /// or the pool is missing, the policy keeps the IP-pool type with an empty pool list.
        /// </summary>
        public void GenerateIPPool(PolicyOrg natpolicy)
        {
            natpolicy.UpdateNATType(true, false, SNATType.IPPool);
            natpolicy.listPoolName = new List<string>();

            if (natBase.JOSSrcNatPool.ContainsKey(natSource.LogicalSystem))
            {
                Dictionary<string, JOSSrcNatPool> LogicalSrcPool = natBase.JOSSrcNatPool[natSource.LogicalSystem];
                if (LogicalSrcPool.ContainsKey(natSource.TransSrcAddr))
                {
                    JOSSrcNatPool srcNatPool = LogicalSrcPool[natSource.TransSrcAddr];
                    // A "list" pool yields one overload pool for each CIDR network, covering the
                    // start-end range that GetIPRange returns for that network and mask. Networks
                    // without a '/' prefix, or whose range does not split into two parts, are
                    // skipped.
                    if (srcNatPool.AddrType.Equals("list"))
                    {
                        int i = 1;
                        foreach (var network in srcNatPool.Network)
                        {
                            string[] arrIP = network.Split('/');
                            if (arrIP.Length == 2)
                            {
                                int iPrefix = Convert.ToInt32(arrIP[1]);
                                string Mask = TuningUtil.LenToMask(iPrefix);
                                string Range = TuningUtil.GetIPRange(arrIP[0], Mask);

                                string[] RangeArray = Range.Split('-');
                                if (RangeArray.Length == 2)
                                {
                                    IPPool ippool = new IPPool();
                                    // A pool with one network keeps the pool name. A pool with
                                    // several networks, such as "P", gets "P_1", "P_2" and so on.
                                    if (srcNatPool.Network.Count == 1)
                                    {
                                        ippool.Name = srcNatPool.Name;
                                    }
                                    else if (srcNatPool.Network.Count > 1)
                                    {
                                        // The counter advances only when a pool is actually
                                        // created, so skipped networks do not use up suffix
                                        // numbers.
                                        ippool.Name = srcNatPool.Name + "_" + Convert.ToString(i++);
                                    }

                                    ippool.StartIP = RangeArray[0];
                                    ippool.EndIP = RangeArray[1];
                                    ippool.Type = "overload";

                                    natBase.InsertNatIPPool(ippool.Name, ippool);
                                    natpolicy.listPoolName.Add(ippool.Name);
                                }
                            }
                        }
                    }
                    else if (srcNatPool.AddrType.Equals("to"))
                    {
                        IPPool ippool = new IPPool();
                        ippool.Name = srcNatPool.Name;
                        ippool.Type = "overload";
                        string[] arrIP = srcNatPool.FromIP.Split('/');
                        if (arrIP.Length == 2)
                        {
                            ippool.StartIP = arrIP[0];
                        }
                        arrIP = srcNatPool.ToIP.Split('/');
                        if (arrIP.Length == 2)
                        {
                            ippool.EndIP = arrIP[0];
                        }
                        natBase.InsertNatIPPool(ippool.Name, ippool);
                        natpolicy.listPoolName.Add(ippool.Name);
                    }
                }
            }
        }

        #region source tuning set #2
        public string GenerateAddressRange(string strRange)
        {
            string strName = "";
            string[] arrRange = strRange.Split('-');
            if (arrRange.Length == 2)
            {
                if (arrRange[0] == arrRange[1])
                {
                    Address adr = new Address();
                    adr.Name = "h-" + arrRange[0];
                    adr.IP = arrRange[0];
                    adr.Netmask = "255.255.255.255";
                    natBase.InsertNatAddressIP(adr.Name, adr);
                    strName = adr.Name;
                }
                else
                {
                    AddressRange addressRange = new AddressRange();
                    addressRange.Name = "range-" + strRange;
                    addressRange.IPStart = arrRange[0];
                    addressRange.IPEnd = arrRange[1];
                    natBase.InsertNatAddressRange(addressRange.Name, addressRange);
                    strName = addressRange.Name;
                }
            }
            
            return strName;
        }

        //check nat address is bigger than policy address
        public bool CheckAddressFullInclusive(string strAddr, List<string> listPolicyAddr, NATTuningBase natBase, out bool bUseNatAddr)
        {
            // Resolves the NAT address and all policy addresses to range strings and intersects
            // them. When only one side's extent ends up in the intersection, it reports which side
            // to keep: bUseNatAddr true keeps the NAT name and false keeps the policy names. The
            // flag starts as true, so it is assigned on every return, including the false results.
            try
            {
                bUseNatAddr = true;
                List<string> listNatRangeFormat = natBase._FWAddressCollections.GetRangeFormatAddress(strAddr);
                List<string> listPolicyRangeFormat = new List<string>();
                foreach (var item in listPolicyAddr)
                {
                    List<string> listTemp = natBase._FWAddressCollections.GetRangeFormatAddress(item);
                    listPolicyRangeFormat.AddRange(listTemp);
                }

                List<string> listOverlap = TuningUtil.GetListRangeOverlap(listNatRangeFormat, listPolicyRangeFormat, true);
                // Disjoint addresses are not an inclusion case. CheckAddressPartialOverlap will
                // report them as non-overlapping too.
                if (listOverlap.Count == 0)
                {
                    return false;
                }

                if (listOverlap.Count == 1)
                {
                    // Only the first NAT range is compared. An intersection equal to that range
                    // means the NAT address lies inside the policy addresses, so the narrower NAT
                    // name is kept.
                    if (listNatRangeFormat[0] == listOverlap[0])
                    {
                        bUseNatAddr = true;
                        return true;
                    }
                    else if ((listPolicyRangeFormat.Count == 1) && (listPolicyRangeFormat[0] == listOverlap[0]))
                    {
                        bUseNatAddr = false;
                        return true;
                    }
                }
                else if (listOverlap.Count > 1)
                {
                    //merge多个可能存在连续网段情况，判断是否合并后包括NAT IP
                    List<string> listMergeOverlap = TuningUtil.MergeListRangeOverlap(listOverlap);
                    if (listMergeOverlap.Count > 0)
                    {
                        foreach (var item in listMergeOverlap)
                        {
                            // Intersecting a merged piece with the first NAT range gives back that
                            // NAT range exactly when the piece contains it.
                            string strMergeOverlap = TuningUtil.GetRangeOverlap(item, listNatRangeFormat[0], true);
                            if (listNatRangeFormat[0].Equals(strMergeOverlap))
                            {
                                bUseNatAddr = true;
                                return true;
                            }
                        }
                    }

                    //判断多段policy IP都在nat range重合列表中
                    List<string> listMatch = TuningUtil.GetListNameOverlap(listPolicyRangeFormat, listOverlap);
                    // When every policy range appears among the overlap pieces, the whole policy
                    // lies inside the NAT address, so the policy names are kept.
                    if (listMatch.Count == listPolicyRangeFormat.Count)
                    {
                        bUseNatAddr = false;
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + ex.Message);
                throw ex;
            }
            
            return false;
        }

        //check nat address is overlap with policy address
        public bool CheckAddressPartialOverlap(string strAddr, List<string> listPolicyAddr, NATTuningBase natBase)
        {
            // Returns true when any range of the NAT address intersects any range of the policy
            // addresses. Exceptions are logged and rethrown.
            try
            {
                List<string> listNatRangeFormat = natBase._FWAddressCollections.GetRangeFormatAddress(strAddr);
                List<string> listPolicyRangeFormat = new List<string>();
                foreach (var item in listPolicyAddr)
                {
                    List<string> listTemp = natBase._FWAddressCollections.GetRangeFormatAddress(item);
                    listPolicyRangeFormat.AddRange(listTemp);
                }

                List<string> listOverlap = TuningUtil.GetListRangeOverlap(listNatRangeFormat, listPolicyRangeFormat, true);
                if (listOverlap.Count == 0)
                {
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + ex.Message);
                throw ex;
            }
        }

        //NAT IP range is 192.168.10.1-192.168.11.10, src range is 192.168.10.128/25
        //After overlap, it may existing 2 non-continuously range, because NAT IP range is continuously
        //so keep only one range item
        public List<string> CalculateAddressContent(List<string> listNatAddr, List<string> listPolicyAddr, NATTuningBase natBase)
        {
            // For each NAT address name, picks translation names. With full inclusion it adds the
            // NAT name or all policy names, depending on the flag. With partial overlap it adds,
            // for each intersection piece, the policy name whose range equals that piece, or a new
            // host or range object for the piece. Names with no overlap add nothing. The result is
            // not de-duplicated, so policy names can appear several times.
            try
            {
                List<string> listTranslation = new List<string>();
                foreach (var adrName in listNatAddr)
                {
                    // The initial value is replaced by the out argument before it is read.
                    bool bNatUse = true;
                    //个NAT address比policy address的内容大
                    if (CheckAddressFullInclusive(adrName, listPolicyAddr, natBase, out bNatUse))
                    {
                        string strPolicyAddr = string.Join(",", listPolicyAddr.ToArray());
                        ConverterManager.Instance.CurrentLogger.Debug("Detect address full inclusive between nat address " + adrName + " and policy address " + strPolicyAddr);
                        if (bNatUse)
                        {
                            listTranslation.Add(adrName);
                        }
                        else
                        {
                            listTranslation.AddRange(listPolicyAddr);
                        }
                    }
                    //NAT address和差分的policy address共有部分
                    else if (CheckAddressPartialOverlap(adrName, listPolicyAddr, natBase))
                    {
                        string strPolicyAddr = string.Join(",", listPolicyAddr.ToArray());
                        ConverterManager.Instance.CurrentLogger.Debug("Detect address partial overlap between nat address " + adrName + " and policy address " + strPolicyAddr);
                        List<string> listNatRangeFormat = natBase._FWAddressCollections.GetRangeFormatAddress(adrName);
                        Dictionary<string, string> listPolicyRangeMap = new Dictionary<string, string>();
                        List<string> listPolicyRange = new List<string>();
                        foreach (var item in listPolicyAddr)
                        {
                            List<string> listTemp = natBase._FWAddressCollections.GetRangeFormatAddress(item);
                            foreach (var rangeitem in listTemp)
                            {
                                // When several policy names resolve to the same range, the first
                                // one seen keeps the mapping.
                                if (!listPolicyRangeMap.ContainsKey(rangeitem))
                                {
                                    listPolicyRangeMap.Add(rangeitem, item);
                                }
                                listPolicyRange.Add(rangeitem);
                            }
                        }

                        List<string> listOverlap = TuningUtil.GetListRangeOverlap(listNatRangeFormat, listPolicyRange, true);
                        if (listOverlap.Count > 0)
                        {
                            foreach (var item in listOverlap)
                            {
                                // A piece identical to a whole policy range is expressed by that
                                // policy's existing name, so no new object is created for it.
                                if (listPolicyRangeMap.ContainsKey(item))
                                {
                                    listTranslation.Add(listPolicyRangeMap[item]);
                                }
                                else
                                {
                                    string strOverlapName = GenerateAddressRange(item);
                                    listTranslation.Add(strOverlapName);
                                }
                            }
                        }
                    }
                    //没有共同部分 不处理
                    else
                    {
                        string strPolicyAddr = string.Join(",", listPolicyAddr.ToArray());
                        ConverterManager.Instance.CurrentLogger.Debug("Detect address no overlap between nat address " + adrName + " and policy address " + strPolicyAddr);
                        continue;
                    }
                }
                return listTranslation;
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Narrows a NAT address list against a policy address list and returns the names a new
        /// policy should use. An empty result means no common address. Some branches return one of
        /// the argument lists itself, so the caller then shares that list.
        /// </summary>
        public List<string> CalculateAddress(List<string> NatAddr, List<string> PolicyAddr)
        {
            try
            {
                // An "all" on either side means the other side is already the narrower list. The
                // NAT side is checked first, so when both sides hold "all" the policy list is
                // returned.
                if (NatAddr.Contains("all"))
                {
                    return PolicyAddr;
                }

                if (PolicyAddr.Contains("all"))
                {
                    return NatAddr;
                }

                if (TuningUtil.ListEqual(NatAddr, PolicyAddr))
                {
                    return PolicyAddr;
                }

                // Both sides are flattened to member address names, so groups are compared through
                // their members.
                List<string> policyFlatAddrNameList = new List<string>();
                foreach (string strPolicyAddress in PolicyAddr)
                {
                    List<string> listTemp = natBase._FWAddressCollections.FlatAddress(strPolicyAddress);

                    if (listTemp.Count > 0)
                    {
                        policyFlatAddrNameList.AddRange(listTemp);
                    }
                }

                List<string> natFlatAddrNameList = new List<string>();
                foreach (string strNatAddress in NatAddr)
                {
                    List<string> listTemp = natBase._FWAddressCollections.FlatAddress(strNatAddress);

                    if (listTemp.Count > 0)
                    {
                        natFlatAddrNameList.AddRange(listTemp);
                    }
                }

                // Example: policy {A, B} flattens to {a1, a2, b1} and NAT {C} flattens to {a1}.
                // The shared list {a1} has the same count as the NAT side, so NatAddr {C} is
                // returned.
                List<string> listOverlapAddr = TuningUtil.GetListNameOverlap(policyFlatAddrNameList, natFlatAddrNameList);
                if (listOverlapAddr.Count > 0)
                {
                    //策略地址列表和转换地址列表完全相同
                    if (listOverlapAddr.Count == policyFlatAddrNameList.Count)
                    {
                        return PolicyAddr;
                    }

                    //转换地址列表是策略地址列表子集，仅保留转换地址列表
                    if (listOverlapAddr.Count == natFlatAddrNameList.Count)
                    {
                        return NatAddr;
                    }

                    //转换地址列表和策略地址列表有overlap
                    List<string> listNatLeft = new List<string>();
                    List<string> listPolicyLeft = new List<string>();
                    // Names not shared by both sides are the leftovers. They are compared by
                    // address content, not by name.
                    foreach (var item in natFlatAddrNameList)
                    {
                        if (!listOverlapAddr.Contains(item))
                        {
                            listNatLeft.Add(item);
                        }
                    }

                    foreach (var item in policyFlatAddrNameList)
                    {
                        if (!listOverlapAddr.Contains(item))
                        {
                            listPolicyLeft.Add(item);
                        }
                    }

                    //NAT地址列表和策略地址列表有IP重合
                    if (listNatLeft.Count > 0 && listPolicyLeft.Count > 0)
                    {
                        List<string> listTranslation = new List<string>();
                        listTranslation = CalculateAddressContent(listNatLeft, listPolicyLeft, natBase);

                        // Content matches are added after the shared names. The resulting list
                        // mixes flattened member names with any generated range or host names.
                        if (listTranslation.Count > 0)
                        {
                            listOverlapAddr.AddRange(listTranslation);
                        }
                    }
                }
                else
                {
                    // With no shared names at all, every flattened name on both sides goes through
                    // the content comparison.
                    List<string> listTranslation = new List<string>();
                    listTranslation = CalculateAddressContent(natFlatAddrNameList, policyFlatAddrNameList, natBase);
                    if (listTranslation.Count > 0)
                    {
                        listOverlapAddr.AddRange(listTranslation);
                    }
                }

                return listOverlapAddr;
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + ex.Message);
                throw ex;
            }
        }
        #endregion source tuning set #2
        
        #region source tunings set #3
        /// <summary>
        /// Builds a service object for a protocol list plus a destination port and returns its
        /// name. ["tcp"] with "80" gives "TCP-80". ["udp"] gives "UDP-80". ["tcp","udp"] gives
        /// "TCP-UDP-80" of type tcp-udp, with the port stored in TCPPort. Any other single
        /// protocol, any other pair, or three or more protocols give "".
        /// </summary>
        public string GenerateServiceProtocolPort(List<string> natProto, string DstPort)
        {
            string strName = "";

            if (natProto.Count == 1)
            {
                if (natProto.Contains("tcp"))
                {
                    ServiceTCPUDP service = new ServiceTCPUDP();
                    service.Name = "TCP-" + DstPort;
                    service.Type = "tcp";
                    service.TCPPort = DstPort;
                    
                    natBase.InsertNatServiceTCPUDP(service.Name, service);
                    strName = service.Name;
                }

                if (natProto.Contains("udp"))
                {
                    ServiceTCPUDP service = new ServiceTCPUDP();
                    service.Name = "UDP-" + DstPort;
                    service.Type = "udp";
                    service.UDPPort = DstPort;

                    natBase.InsertNatServiceTCPUDP(service.Name, service);
                    strName = service.Name;
                }
            }
            else if (natProto.Count == 2)
            {
                if (natProto.Contains("tcp") && natProto.Contains("udp"))
                {
                    ServiceTCPUDP service = new ServiceTCPUDP();
                    service.Name = "TCP-UDP-" + DstPort;
                    service.Type = "tcp-udp";
                    service.TCPPort = DstPort;

                    natBase.InsertNatServiceTCPUDP(service.Name, service);
                    strName = service.Name;
                }
                else
                {
                    return "";
                }
            }

            return strName;
        }

        /// <summary>
        /// Uses the same "TCP-UDP-&lt;port&gt;" name and fields as the tcp-plus-udp case of
        /// GenerateServiceProtocolPort, so both paths register under one name for a given port.
        /// </summary>
        public string GenerateServicePortOnly(string DstPort)
        {
            string strName = "";

            ServiceTCPUDP service = new ServiceTCPUDP();
            service.Name = "TCP-UDP-" + DstPort;
            service.Type = "tcp-udp";
            service.TCPPort = DstPort;

            natBase.InsertNatServiceTCPUDP(service.Name, service);
            strName = service.Name;
            return strName;
        }


        /// <summary>
        /// Narrows the policy's services to the rule's protocol and port, but only when the policy
        /// allows every service. Example: ["tcp"] with "443" against ["ALL"] gives ["TCP-443"]. A
        /// policy with specific services keeps its own list unchanged, and so does a rule with no
        /// protocol and no port.
        /// </summary>
        public List<string> CalculateService(List<string> NatProto, string NatDstPort, List<string> PolicyService)
        {
            try
            {
                if((NatProto == null || NatProto.Count == 0) && string.IsNullOrEmpty(NatDstPort))
                {
                    return PolicyService;
                }

                // Only "ALL" and "ANY" are checked here. A lowercase "any" returns the policy list
                // unchanged.
                if (PolicyService.Contains("ALL") || PolicyService.Contains("ANY"))
                {
                    string SrvName = "";
                    List<string> listService = new List<string>();
                    if (NatProto != null && NatProto.Count > 0)
                    {
                        if (!string.IsNullOrEmpty(NatDstPort))
                        {
                            // When generation returns "", for example for icmp with a port,
                            // nothing is added and the result is an empty list.
                            SrvName = GenerateServiceProtocolPort(NatProto, NatDstPort);
                        }
                        else
                        {
                            // With protocols but no port, each listed protocol adds its own
                            // service.
                            if (natSource.Protocol.Contains("tcp"))
                            {
                                listService.Add("ALL_TCP");
                            }

                            if (natSource.Protocol.Contains("udp"))
                            {
                                listService.Add("ALL_UDP");
                            }

                            if (natSource.Protocol.Contains("icmp"))
                            {
                                listService.Add("ALL_ICMP");
                            }
                        }
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(NatDstPort))
                        {
                            // With a port but no protocol, a combined TCP-UDP service for that
                            // port is used.
                            SrvName = GenerateServicePortOnly(NatDstPort);
                        }
                    }

                    if (!string.IsNullOrEmpty(SrvName))
                    {
                        listService.Add(SrvName);
                    }
                    return listService;
                }
                else
                {
                    return PolicyService;
                }
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + ex.Message);
                throw ex;
            }
        }

        #endregion source tunings set #3

        #region PolicyUpdate
        /// <summary>
        /// Re-runs the 1_1 match and, on success, adds one new policy cloned from fwRule and
        /// narrowed to the rule. It returns the match result, so a false return means nothing was
        /// changed.
        /// </summary>
        public bool ApplySource_1_1(string package)
        {
            bool match = NetworkSourceNat_Policy_1_1();

            if (match)
            {
                List<string> TempSrcIntf = new List<string>();
                // Interfaces are replaced only when the policy uses "any". Zone names are copied
                // as they are. Interface names are mapped through JOSNatIF to MappedName, and
                // unmapped interfaces are dropped.
                if (fwRule.listSrcIntf.Contains("any"))
                {
                    if (natSource.FromType == "zone")
                    {
                        TempSrcIntf.AddRange(natSource.From);
                    }
                    else if (natSource.FromType == "interface")
                    {
                        if (natBase.JOSNatIF.ContainsKey(natSource.LogicalSystem))
                        {
                            TempSrcIntf = new List<string>();
                            foreach (string strIntf in natSource.From)
                            {
                                if (natBase.JOSNatIF[natSource.LogicalSystem].ContainsKey(strIntf))
                                {
                                    TempSrcIntf.Add(natBase.JOSNatIF[natSource.LogicalSystem][strIntf].MappedName);
                                }
                            }
                        }
                    }
                }

                List<string> TempDstIntf = new List<string>();
                if (fwRule.listDstIntf.Contains("any"))
                {
                    if (natSource.ToType == "zone")
                    {
                        TempDstIntf.AddRange(natSource.To);
                    }
                    else if (natSource.ToType == "interface")
                    {
                        if (natBase.JOSNatIF.ContainsKey(natSource.LogicalSystem))
                        {
                            TempDstIntf = new List<string>();
                            foreach (string strIntf in natSource.To)
                            {
                                if (natBase.JOSNatIF[natSource.LogicalSystem].ContainsKey(strIntf))
                                {
                                    TempDstIntf.Add(natBase.JOSNatIF[natSource.LogicalSystem][strIntf].MappedName);
                                }
                            }
                        }
                    }
                }

                // The policy source is "all" on this path, so the rule's own source list is used
                // without narrowing. An unrecognised source type leaves the new policy with an
                // empty source list.
                List<string> listNatSrcAddr = new List<string>();
                if (natSource.SrcAddrType.Equals("ip"))
                {
                    listNatSrcAddr = GenerateAddressIPList(natSource.SrcAddr);
                }
                else if (natSource.SrcAddrType.Equals("address book"))
                {
                    listNatSrcAddr = natSource.SrcAddr;
                }

                List<string> listNatDstAddr = new List<string>();
                // Only null counts as no destination here, while ApplySource_1_2 also accepts an
                // empty list.
                if (natSource.DstAddr == null)
                {
                    listNatDstAddr = fwRule.listDstAddr;
                }
                else if (natSource.DstAddrType.Equals("ip"))
                {
                    if (natSource.DstAddr.Count == 1 && natSource.DstAddr[0] == "0.0.0.0/0")
                    {
                        // "all" makes CalculateAddress return the policy's own destination list.
                        listNatDstAddr.Add("all");
                    }
                    else
                    {
                        listNatDstAddr = GenerateAddressIPList(natSource.DstAddr);
                    }
                    listNatDstAddr = CalculateAddress(listNatDstAddr, fwRule.listDstAddr);
                }
                else if (natSource.DstAddrType.Equals("address book"))
                {
                    listNatDstAddr = CalculateAddress(natSource.DstAddr, fwRule.listDstAddr);
                }

                // Only a null protocol keeps the policy services. An empty protocol list still
                // goes through CalculateService.
                List<string> listNatService = new List<string>();
                if(natSource.Protocol == null)
                {
                    listNatService = fwRule.listService;
                }
                else
                {
                    listNatService = CalculateService(natSource.Protocol, natSource.DstPort, fwRule.listService);
                }

                //新建NAT rule
                PolicyOrg newPolicy = new PolicyOrg();

                // The new PolicyOrg created on the line above is discarded and replaced by the
                // clone.
                newPolicy = fwRule.Clone();

                // An empty mapped list, for example when no interface had a mapping, leaves the
                // clone's original interfaces in place.
                if (TempSrcIntf.Count > 0)
                {
                    newPolicy.listSrcIntf = TempSrcIntf;
                }

                if (TempDstIntf.Count > 0)
                {
                    newPolicy.listDstIntf = TempDstIntf;
                }

                newPolicy.listSrcAddr = listNatSrcAddr;
                newPolicy.listDstAddr = listNatDstAddr;
                newPolicy.listService = listNatService;

                if (natSource.TransSrcAddrType == "pool")
                {
                    // With central NAT, the rule's pool and original-address objects are attached
                    // as implied objects and the policy is typed as interface SNAT. Without
                    // central NAT, pools are generated from the rule's pool definition.
                    if (UseCentralNat)
                    {
                        if (newPolicy.listImpliedObject == null)
                        {
                            newPolicy.listImpliedObject = new List<string>();
                        }
                        newPolicy.listImpliedObject.AddRange(natSource.cNatTemp.NATIPPool);
                        newPolicy.listImpliedObject.AddRange(natSource.cNatTemp.OrigAddr);
                        newPolicy.UpdateNATType(true, false, SNATType.Interface);
                    }
                    else
                    {
                        GenerateIPPool(newPolicy);
                    }
                }
                else if (natSource.TransSrcAddrType == "interface")
                {
                    newPolicy.UpdateNATType(true, false, SNATType.Interface);
                }
                else if (natSource.TransSrcAddrType == "off")
                {
                    // A translation type other than pool, interface or off leaves the clone's NAT
                    // type as it was copied from fwRule.
                    newPolicy.UpdateNATType(false, false, SNATType.Non);
                }

                newPolicy.strAutoGenComment = fwRule.strComment + " applied by source nat rule " + natSource.RuleName;
                // The new policy is inserted under fwRule's original name.
                InsertNatPolicy(package, fwRule.strOrigName, newPolicy);
            }

            return match;
        }

        /// <summary>
        /// Re-runs the 1_2 match. On success it narrows the source, destination and services
        /// against the policy, then either edits fwRule in place or adds a narrowed clone. It
        /// returns the match result.
        /// </summary>
        public bool ApplySource_1_2(string package)
        {
            bool match = NetworkSourceNat_Policy_1_2();

            if (match)
            {
                List<string> TempSrcIntf = new List<string>();
                if (fwRule.listSrcIntf.Contains("any"))
                {
                    if (natSource.FromType == "zone")
                    {
                        TempSrcIntf.AddRange(natSource.From);
                    }
                    else if (natSource.FromType == "interface")
                    {
                        if (natBase.JOSNatIF.ContainsKey(natSource.LogicalSystem))
                        {
                            TempSrcIntf = new List<string>();
                            foreach (string strIntf in natSource.From)
                            {
                                if (natBase.JOSNatIF[natSource.LogicalSystem].ContainsKey(strIntf))
                                {
                                    TempSrcIntf.Add(natBase.JOSNatIF[natSource.LogicalSystem][strIntf].MappedName);
                                }
                            }
                        }
                    }
                }

                List<string> TempDstIntf = new List<string>();
                if (fwRule.listDstIntf.Contains("any"))
                {
                    if (natSource.ToType == "zone")
                    {
                        TempDstIntf.AddRange(natSource.To);
                    }
                    else if (natSource.ToType == "interface")
                    {
                        if (natBase.JOSNatIF.ContainsKey(natSource.LogicalSystem))
                        {
                            TempDstIntf = new List<string>();
                            foreach (string strIntf in natSource.To)
                            {
                                if (natBase.JOSNatIF[natSource.LogicalSystem].ContainsKey(strIntf))
                                {
                                    TempDstIntf.Add(natBase.JOSNatIF[natSource.LogicalSystem][strIntf].MappedName);
                                }
                            }
                        }
                    }
                }

                // Unlike 1_1, the source is narrowed with CalculateAddress. An unrecognised source
                // type leaves the list empty, and the lists then differ from the policy's, so a
                // clone with no sources is added.
                List<string> listNatSrcAddr = new List<string>();
                if (natSource.SrcAddrType.Equals("ip"))
                {
                    listNatSrcAddr = GenerateAddressIPList(natSource.SrcAddr);
                    listNatSrcAddr = CalculateAddress(listNatSrcAddr, fwRule.listSrcAddr);
                }
                else if (natSource.SrcAddrType.Equals("address book"))
                {
                    listNatSrcAddr = CalculateAddress(natSource.SrcAddr, fwRule.listSrcAddr);
                }

                List<string> listNatDstAddr = new List<string>();
                // A null or empty rule destination keeps the policy's destinations.
                if (natSource.DstAddr == null || natSource.DstAddr.Count == 0)
                {
                    listNatDstAddr = fwRule.listDstAddr;
                }
                else if (natSource.DstAddrType.Equals("ip"))
                {
                    if (natSource.DstAddr.Count == 1 && natSource.DstAddr[0] == "0.0.0.0/0")
                    {
                        listNatDstAddr.Add("all");
                    }
                    else
                    {
                        listNatDstAddr = GenerateAddressIPList(natSource.DstAddr);
                    }
                    listNatDstAddr = CalculateAddress(listNatDstAddr, fwRule.listDstAddr);
                }
                else if (natSource.DstAddrType.Equals("address book"))
                {
                    listNatDstAddr = CalculateAddress(natSource.DstAddr, fwRule.listDstAddr);
                }

                List<string> listNatService = new List<string>();
                if (natSource.Protocol == null)
                {
                    listNatService = fwRule.listService;
                }
                else
                {
                    listNatService = CalculateService(natSource.Protocol, natSource.DstPort, fwRule.listService);
                }

                // When the narrowed source, destination and service lists equal the policy's own,
                // the existing policy is changed in place and no new policy is added. The
                // interface lists computed above go unused on this path, and the policy keeps its
                // own.
                if (TuningUtil.ListEqual(listNatSrcAddr, fwRule.listSrcAddr) && TuningUtil.ListEqual(listNatDstAddr, fwRule.listDstAddr) && TuningUtil.ListEqual(listNatService, fwRule.listService))
                {
                    if (natSource.TransSrcAddrType == "pool")
                    {
                        if (UseCentralNat)
                        {
                            if (fwRule.listImpliedObject == null)
                            {
                                fwRule.listImpliedObject = new List<string>();
                            }
                            fwRule.listImpliedObject.AddRange(natSource.cNatTemp.NATIPPool);
                            fwRule.listImpliedObject.AddRange(natSource.cNatTemp.OrigAddr);
                            fwRule.UpdateNATType(true, false, SNATType.Interface);
                        }
                        else
                        {
                            // This resets listPoolName on fwRule itself, which drops any pool
                            // names it held before.
                            GenerateIPPool(fwRule);
                            fwRule.strAutoGenComment = fwRule.strComment + " applied by source nat rule " + natSource.RuleName;
                        }
                    }
                    else if (natSource.TransSrcAddrType == "interface")
                    {
                        fwRule.UpdateNATType(true, false, SNATType.Interface);
                        fwRule.strAutoGenComment = fwRule.strComment + " applied by source nat rule " + natSource.RuleName;
                    }
                    else if (natSource.TransSrcAddrType == "off")
                    {
                        // In this in-place path, the "off" branch and the central-NAT branch leave
                        // strAutoGenComment unchanged.
                        fwRule.UpdateNATType(false, false, SNATType.Non);
                    }
                }
                else
                {
                    //新建NAT rule
                    PolicyOrg newPolicy = new PolicyOrg();

                    // The new PolicyOrg created on the line above is discarded and replaced by the
                    // clone.
                    newPolicy = fwRule.Clone();

                    if (TempSrcIntf.Count > 0)
                    {
                        newPolicy.listSrcIntf = TempSrcIntf;
                    }

                    if (TempDstIntf.Count > 0)
                    {
                        newPolicy.listDstIntf = TempDstIntf;
                    }

                    newPolicy.listSrcAddr = listNatSrcAddr;
                    newPolicy.listDstAddr = listNatDstAddr;
                    newPolicy.listService = listNatService;

                    if (natSource.TransSrcAddrType == "pool")
                    {
                        if (UseCentralNat)
                        {
                            if (newPolicy.listImpliedObject == null)
                            {
                                newPolicy.listImpliedObject = new List<string>();
                            }
                            newPolicy.listImpliedObject.AddRange(natSource.cNatTemp.NATIPPool);
                            newPolicy.listImpliedObject.AddRange(natSource.cNatTemp.OrigAddr);
                            newPolicy.UpdateNATType(true, false, SNATType.Interface);
                        }
                        else
                        {
                            GenerateIPPool(newPolicy);
                        }
                    }
                    else if (natSource.TransSrcAddrType == "interface")
                    {
                        newPolicy.UpdateNATType(true, false, SNATType.Interface);
                    }
                    else if (natSource.TransSrcAddrType == "off")
                    {
                        newPolicy.UpdateNATType(false, false, SNATType.Non);
                    }

                    newPolicy.strAutoGenComment = fwRule.strComment + " applied by source nat rule " + natSource.RuleName;
                    InsertNatPolicy(package, fwRule.strOrigName, newPolicy);
                }
            }

            return match;
        }

        /// <summary>
        /// Applies variant 1_1 and tries 1_2 only when 1_1 did not match, so at most one variant
        /// changes policies. It does not itself check the merge depth, restricted matching or
        /// static sources that CheckOverlap checks. Every path returns the base class's
        /// listNatPolicy.
        /// </summary>
        public List<PolicyOrg> ApplyNatByRuleSet(string package)
        {
            try
            {
                bool match = ApplySource_1_1(package);

                if (match)
                {
                    return listNatPolicy;
                }

                // The match flag only ends the sequence early. Both outcomes return the same list.
                match = ApplySource_1_2(package);

                if (match)
                {
                    return listNatPolicy;
                }
                
                return listNatPolicy;
            }
            catch (System.Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + ex.Message);
                throw ex;
            }
        }
        #endregion PolicyUpdate
    }
}
