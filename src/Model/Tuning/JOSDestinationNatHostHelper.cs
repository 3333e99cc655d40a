/*
 * Decides whether a host destination-NAT entry (natDestination) applies to a firewall rule
 * (fwRule) and, if it does, emits a rewritten copy of the rule. ApplyNatByRuleSet tries two match
 * tests in order. The first needs the rule's destination to be "all". The second needs the address
 * the NAT pool translates to to overlap the rule's destination. Both tests also check the ingress
 * context, the source addresses and, when the entry lists protocols, the pool port against the
 * rule's services. Address strings become named host, network or range objects registered through
 * natBase, and CalculateAddress narrows the copy's sources to the overlap of NAT and rule
 * addresses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalneTec.Model;
using DalneTec.Repository;
using DalneTec.Utils;


namespace DalneTec.Model.Tuning
{
     /// <summary>
     /// Host variant of the destination-NAT helper. CheckOverlap only reports whether either match
     /// test passes, while ApplyNatByRuleSet also builds and inserts the rewritten rule.
     /// </summary>
     public class JOSDestinationNatHostHelper: JOSDestinationNatHelper
     {     
         public JOSDestinationNatHostHelper(JunosDestinationNat nat, PolicyOrg policy, NATTuningBase Base):base(nat, policy, Base)
        {
            // The merge depth for destination NAT comes from natBase's per-type table.
            // CheckOverlap returns false when it is Off and runs the match tests only for Name or
            // Content.
            natMergeDepth = natBase.JOSNatMergeDepth[JunOSNATType.DestinationNat];
     }


        /// <summary>
        /// First match test, for rules whose destination is "all". It passes when the ingress
        /// context matches, the source check passes, the entry has destination addresses while the
        /// rule's destination list holds "all", and, if the entry names protocols, the pool port
        /// overlaps the rule's services.
        /// </summary>
        private bool HostDestinationNat_Policy_1_1()
        {
            if (false == CheckFromInterface())
                return false;

            // The source matches when the entry gives no source, the rule source is "all", the two
            // lists are equal, or their contents overlap. The cheap tests run first, so
            // CheckSrcAddrOverlap, which may register address objects, runs only when they fail.
            bool bSrcAddrMatch = false;
            if (natDestination.SrcAddr != null)
            {
                if (fwRule.listSrcAddr.Contains("all"))
                {
                    bSrcAddrMatch = true;
                }
                else if (TuningUtil.ListEqual(fwRule.listSrcAddr, natDestination.SrcAddr))
                {
                    bSrcAddrMatch = true;
                }
                else if (CheckSrcAddrOverlap())
                {
                    bSrcAddrMatch = true;
                }
            }
            else
            {
                bSrcAddrMatch = true;
            }

            // Each criterion returns early, so later, costlier checks run only for rules that
            // passed the earlier ones.
            if (false == bSrcAddrMatch)
                return false;

            bool bDstAddrMatch = false;
            // The entry must have a destination, but only a rule destination of "all" is accepted
            // here; rules with specific destinations are left to HostDestinationNat_Policy_1_2.
            if (natDestination.DstAddr != null && fwRule.listDstAddr.Contains("all"))
            {
                bDstAddrMatch = true;
            }

            if (false == bDstAddrMatch)
                return false;

            // Starts true, so an entry with no protocols, or an empty protocol list, skips the
            // service check entirely.
            bool bServiceMatch = true;
            if (natDestination.Protocol != null && natDestination.Protocol.Count > 0)
            {
                bServiceMatch = CheckServiceOverlap();
            }

            if (false == bServiceMatch)
                return false;

            return true;
        }

        /// <summary>
        /// Second match test, tried after 1_1. It uses the same interface, source and service
        /// checks, but the rule's destination must overlap the address the entry's NAT pool
        /// translates to.
        /// </summary>
        private bool HostDestinationNat_Policy_1_2()
        {
            if (false == CheckFromInterface())
                return false;

            bool bSrcAddrMatch = false;
            if (natDestination.SrcAddr != null)
            {
                if (fwRule.listSrcAddr.Contains("all"))
                {
                    bSrcAddrMatch = true;
                }
                else if (TuningUtil.ListEqual(fwRule.listSrcAddr, natDestination.SrcAddr))
                {
                    bSrcAddrMatch = true;
                }
                else if (CheckSrcAddrOverlap())
                {
                    bSrcAddrMatch = true;
                }
            }
            else
            {
                bSrcAddrMatch = true;
            }

            if (false == bSrcAddrMatch)
                return false;

            bool bDstAddrMatch = false;
            // A null entry destination leaves bDstAddrMatch false and fails the test.
            // CheckDstAddrOverlap also returns false when the rule destination is "all", so a rule
            // never passes this test through that case.
            if (natDestination.DstAddr != null)
            {
                bDstAddrMatch = CheckDstAddrOverlap();
            }

            if (false == bDstAddrMatch)
                return false;

            bool bServiceMatch = true;
            if (natDestination.Protocol != null && natDestination.Protocol.Count > 0)
            {
                bServiceMatch = CheckServiceOverlap();
            }

            if (false == bServiceMatch)
                return false;

            return true;
        }


        public string GenerateAddressIP(string strAddr)
        {
            // Splitting on '/' gives one part for a bare IP and two for CIDR notation. Three or
            // more parts fall through to the empty result.
            string[] data = strAddr.Split('/');
            if (data.Length == 1)
            {
                if (!string.IsNullOrEmpty(strAddr) && TuningUtil.IsIPAddress(strAddr))
                {
                    Address addrObj = new Address();
                    addrObj.Name = "h-" + strAddr;
                    addrObj.Netmask = "255.255.255.255";
                    addrObj.IP = strAddr;
                    natBase.InsertNatAddressIP(addrObj.Name, addrObj);
                    return addrObj.Name;
                }
            }
            if (data.Length == 2)
            {
                // A prefix length that is not a number makes Convert.ToInt32 throw. A number
                // outside 0 to 32 is rejected by the check below.
                int nLen = Convert.ToInt32(data[1]);
                if (TuningUtil.IsIPAddress(data[0]) && nLen >= 0 && nLen <= 32)
                {
                    if (nLen == 32)
                    {
                        Address addrObj = new Address();
                        addrObj.Name = "h-" + data[0];
                        addrObj.IP = data[0];
                        addrObj.Netmask = "255.255.255.255";
                        natBase.InsertNatAddressIP(addrObj.Name, addrObj);
                        return addrObj.Name;
                    }
                    else if (nLen == 0 && data[0].Equals("0.0.0.0"))
                    {
                        return "all";
                    }
                    else
                    {
                        Address addrObj = new Address();
                        addrObj.Name = "n-" + data[0] + "_" + Convert.ToString(nLen);
                        addrObj.IP = data[0];
                        addrObj.Netmask = TuningUtil.LenToMask(nLen);
                        natBase.InsertNatAddressIP(addrObj.Name, addrObj);
                        return addrObj.Name;
                    }
                }
            }

            return "";
        }

        public List<string> GenerateAddressIPList(List<string> Addr)
        {
            List<string> listName = new List<string>();

            if(Addr != null && Addr.Count > 0)
            {
                foreach(string addr in Addr)
                {
                    string strAddrName = GenerateAddressIP(addr);
                    if (!string.IsNullOrEmpty(strAddrName))
                    {
                        listName.Add(strAddrName);
                    }
                }
            }

            return listName;
        }

        /// <summary>
        /// Tests whether the entry's source addresses overlap the rule's. Literal IPs are first
        /// registered as address objects, while address-book names are used as given. Each
        /// resulting name is compared with the rule's sources, first by name and then by content,
        /// and the method returns true at the first hit.
        /// </summary>
        public bool CheckSrcAddrOverlap()
        {
            try
            {
                List<string> listSrcAddr = new List<string>();
                // The types "ip" and "source-address" hold literal addresses that need converting.
                // The types "address book" and "source-address-name" already hold object names.
                if (natDestination.SrcAddrType.Equals("ip") || natDestination.SrcAddrType.Equals("source-address"))
                {
                    listSrcAddr = GenerateAddressIPList(natDestination.SrcAddr);
                }
                else if (natDestination.SrcAddrType.Equals("address book") || natDestination.SrcAddrType.Equals("source-address-name"))
                {
                    listSrcAddr = natDestination.SrcAddr;
                }
                else if (string.IsNullOrEmpty(natDestination.SrcAddrType))
                {
                    // An empty source type counts as overlapping. An unrecognised non-empty type
                    // leaves the list empty, so the loop is skipped and the method returns false.
                    return true;
                }

                if (listSrcAddr.Contains("all"))
                {
                    return false;
                }

                foreach (string strAddr in listSrcAddr)
                {
                    //先通过名称查找重复
                    if (CheckAddressName(strAddr, fwRule.listSrcAddr))
                    {
                        return true;
                    }
                    //再通过IP地址查找重复
                    if (CheckAddressContent(strAddr, fwRule.listSrcAddr))
                    {
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and then rethrown, so the exception still reaches the caller.
                // The same pattern appears in every try block below.
                ConverterManager.Instance.CurrentLogger.Error("Junos Source Nat Policy Check Failed: " + ex.Message);
                throw ex;
            }
            return false;
        }

        public string GenerateAddressRange(string strRange)
        {
            string strName = "";
            string[] listValues = strRange.Split('-');
            if (listValues.Length == 2)
            {
                if (listValues[0] == listValues[1])
                {
                    Address addrObj = new Address();
                    addrObj.Name = "h-" + listValues[0];
                    addrObj.IP = listValues[0];
                    addrObj.Netmask = "255.255.255.255";
                    natBase.InsertNatAddressIP(addrObj.Name, addrObj);
                    strName = addrObj.Name;
                }
                else
                {
                    AddressRange addrObj = new AddressRange();
                    addrObj.Name = "range-" +  strRange;
                    addrObj.IPStart = listValues[0];
                    addrObj.IPEnd = listValues[1];
                    natBase.InsertNatAddressRange(addrObj.Name,  addrObj);
                    strName = addrObj.Name;
                }
            }
            return strName;
        }

        /// <summary>
        /// 目的NAT只关注地址池配置，地址池网口暂时不考虑
        /// </summary>
        /// <returns></returns>
        private string ConvertJOSNatPoolToAddress()
        {
            // Finds the entry's pool by logical system and pool name and returns the name of an
            // address object for the pool's translated address. That is a single host for a "port"
            // pool or an untyped pool, and a range for a "to" pool. An unknown pool, an unknown
            // pool type or missing IPs give an empty string.
            NATTuningJunOS natTuningBase = natBase;

            if (natTuningBase.JOSDstNatPool.ContainsKey(natDestination.LogicalSystem) 
                && natTuningBase.JOSDstNatPool[natDestination.LogicalSystem].ContainsKey(natDestination.TransDstAddr))
            {
                JOSDstNatPool natPool = natTuningBase.JOSDstNatPool[natDestination.LogicalSystem][natDestination.TransDstAddr];
                // For a "port" pool only FromIP matters here; the pool's port is compared
                // separately by CheckServiceOverlap.
                if (natPool.ToType == "port")
                {
                    if (!string.IsNullOrEmpty(natPool.FromIP))
                    {
                        return GenerateAddressIP(natPool.FromIP);
                    }
                }
                else if (natPool.ToType == "to")
                {
                    if (!string.IsNullOrEmpty(natPool.FromIP) && !string.IsNullOrEmpty(natPool.ToIP))
                    {
                        string strRange = natPool.FromIP + "-" + natPool.ToIP;
                        return GenerateAddressRange(strRange);
                    }
                }
                else if (string.IsNullOrEmpty(natPool.ToType))
                {
                    if (!string.IsNullOrEmpty(natPool.FromIP))
                    {
                        return GenerateAddressIP(natPool.FromIP);
                    }
                }
            }

            return "";
        }

        /// <summary>
        /// Tests whether the address the entry translates to lies within the rule's destinations.
        /// Only pool translations are examined. A rule destination of "all", a translation type of
        /// "off" or any non-pool type, a missing pool name, or a pool that yields no address all
        /// give false.
        /// </summary>
        public bool CheckDstAddrOverlap()
        {
            try
            {
                // A rule destination of "all" is handled by match test 1_1, so it never counts as
                // an overlap in this check.
                if (fwRule.listDstAddr.Contains("all"))
                {
                    return false;
                }

                if (natDestination.TransDstAddrType == "off")
                {
                    ConverterManager.Instance.CurrentLogger.Debug("No pool defined for destination nat entry " + natDestination.nIndex);
                    return false;
                }

                if (natDestination.TransDstAddrType == "pool")
                {
                    if (!string.IsNullOrEmpty(natDestination.TransDstAddr))
                    {
                        string DestAddr = ConvertJOSNatPoolToAddress();
                        if (!string.IsNullOrEmpty(DestAddr))
                        {
                            // The generated pool object is compared by content with each rule
                            // destination, and the first hit returns true.
                            return CheckAddressContent(DestAddr, fwRule.listDstAddr);
                        }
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
        /// Tests whether the pool's translated port falls within the rule's services. For a "port"
        /// pool it builds tcp and/or udp ranges with destination port P-P and any source port,
        /// following the entry's protocols. It expands every rule service into ranges and reports
        /// an overlap when CheckListServiceOverlap returns a positive value. An untyped pool
        /// accepts any service. Other pool types, "off", a missing pool or a pool without a port
        /// give false.
        /// </summary>
        public bool CheckServiceOverlap()
        {
            try
            {
                if (natDestination.TransDstAddrType == "off")
                {
                    ConverterManager.Instance.CurrentLogger.Debug("No service defined for destination nat entry " + natDestination.nIndex);
                    return false;
                }

                if (natDestination.TransDstAddrType == "pool")
                {
                    if (!string.IsNullOrEmpty(natDestination.TransDstAddr)
                        && natBase.JOSDstNatPool.ContainsKey(natDestination.LogicalSystem)
                        && natBase.JOSDstNatPool[natDestination.LogicalSystem].ContainsKey(natDestination.TransDstAddr))
                    {
                        JOSDstNatPool natPool = natBase.JOSDstNatPool[natDestination.LogicalSystem][natDestination.TransDstAddr];
                        if (natPool.ToType == "port")
                        {
                            if (!string.IsNullOrEmpty(natPool.Port))
                            {
                                // Example: pool port 8080 with protocols {tcp} gives one range,
                                // tcp with destination 8080-8080 and source 0-65535. Protocols
                                // other than tcp and udp add nothing, and an empty list makes the
                                // result false.
                                List<ServiceValueRange> listRangeServices = new List<ServiceValueRange>();
                                if (natDestination.Protocol != null && natDestination.Protocol.Count > 0)
                                {
                                    if (natDestination.Protocol.Contains("tcp"))
                                    {
                                        ServiceValueRange serRangeTCP = new ServiceValueRange();
                                        serRangeTCP.strDstPortRange = natPool.Port + "-" + natPool.Port;
                                        serRangeTCP.strSrcPortRange = "0-65535";
                                        serRangeTCP.strType = "tcp";
                                        listRangeServices.Add(serRangeTCP);
                                    }
                                    if (natDestination.Protocol.Contains("udp"))
                                    {
                                        ServiceValueRange serRangeUDP = new ServiceValueRange();
                                        serRangeUDP.strDstPortRange = natPool.Port + "-" + natPool.Port;
                                        serRangeUDP.strSrcPortRange = "0-65535";
                                        serRangeUDP.strType = "udp";
                                        listRangeServices.Add(serRangeUDP);
                                    }
                                }
                                else
                                {
                                    // With no protocol list, both tcp and udp are assumed. Both
                                    // match tests call this method only when the entry's protocol
                                    // list is non-empty.
                                    ServiceValueRange serRangeTCP = new ServiceValueRange();
                                    serRangeTCP.strDstPortRange = natPool.Port + "-" + natPool.Port;
                                    serRangeTCP.strSrcPortRange = "0-65535";
                                    serRangeTCP.strType = "tcp";
                                    listRangeServices.Add(serRangeTCP);

                                    ServiceValueRange serRangeUDP = new ServiceValueRange();
                                    serRangeUDP.strDstPortRange = natPool.Port + "-" + natPool.Port;
                                    serRangeUDP.strSrcPortRange = "0-65535";
                                    serRangeUDP.strType = "udp";
                                    listRangeServices.Add(serRangeUDP);
                                }

                                List<ServiceValueRange> listMergeServices = new List<ServiceValueRange>();
                                foreach (string strSer in fwRule.listService)
                                {
                                    // Each rule service name is expanded into ranges through the
                                    // firewall service collection, and the ranges of all services
                                    // are pooled before the comparison.
                                    listMergeServices.AddRange(natBase._FWServiceCollections.GetRangeFormatService(strSer));
                                }

                                // If either list is empty, for example because the rule's services
                                // expand to no ranges, there is no overlap.
                                if (listRangeServices.Count > 0 && listMergeServices.Count > 0)
                                {
                                    int ret = TuningUtil.CheckListServiceOverlap(listRangeServices, listMergeServices);
                                    if (ret > 0)
                                    {
                                        return true;
                                    }
                                }
                            }
                        }
                        else if (string.IsNullOrEmpty(natPool.ToType))
                        {
                            // A pool with no type has no port translation, so any rule service is
                            // accepted.
                            return true;
                        }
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

        /// <summary>
        /// Checks for a match without building a rule. It returns false when merging is Off, or
        /// when restricted address matching is on and the rule's destination is "all", which rules
        /// out the first test. Otherwise it tries both match tests in order. A merge depth other
        /// than Name or Content also gives false.
        /// </summary>
        public override bool CheckOverlap()
        {
            try
            {
                if (natMergeDepth == NATMergeDepth.Off) return false;
                bool restrictedAddressMatch = ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch;
                if (restrictedAddressMatch && fwRule.listDstAddr.Contains("all")) return false;

                bool ret;
                if (natMergeDepth == NATMergeDepth.Name || natMergeDepth == NATMergeDepth.Content)
                {
                    ret = HostDestinationNat_Policy_1_1();
                    if (ret) return true;

                    ret = HostDestinationNat_Policy_1_2();
                    if (ret) return true;
                }
           }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + ex.Message);
                throw ex;
            }
            return false;
        }

        /// <summary>
        /// Tests by range whether the NAT address and the policy addresses fully contain one
        /// another. bUseNatAddr tells the caller which side to keep: true when the NAT range lies
        /// inside the policy ranges, false when the policy ranges lie inside the NAT range. Only
        /// the first range of the NAT address is compared against merged overlaps.
        /// </summary>
        public bool CheckAddressFullInclusive(string strAddr, List<string> listPolicyAddr, NATTuningBase natBase, out bool bUseNatAddr)
        {
            try
            {
                // An out parameter must be assigned on every path, so it is set here before any
                // early return.
                bUseNatAddr = true;
                //获取NAT地址范围
                List<string> listNatRange = natBase._FWAddressCollections.GetRangeFormatAddress(strAddr);
                //获取策略地址范围
                List<string> listPolicyRange = new List<string>();
                foreach (string strPolicyAddr in listPolicyAddr)
                {
                    List<string> listRange = natBase._FWAddressCollections.GetRangeFormatAddress(strPolicyAddr);
                    listPolicyRange.AddRange(listRange);
                }
                //分别判断范围是否有交集，并且NAT范围是否被策略范围覆盖
                List<string> listOverlap = TuningUtil.GetListRangeOverlap(listNatRange, listPolicyRange, true);
                // No intersecting range at all means no containment either way.
                if (listOverlap.Count == 0)
                    return false;
                // A single overlap equal to the NAT range means the NAT address is covered. A
                // single overlap equal to the only policy range means the policy is covered. Any
                // other single overlap is partial and ends in false.
                if (listOverlap.Count == 1)
                {
                    if (listNatRange[0] == listOverlap[0])
                    {
                        bUseNatAddr = true;
                        return true;
                    }
                    else if (listPolicyRange.Count == 1 && listPolicyRange[0] == listOverlap[0])
                    {
                        bUseNatAddr = false;
                        return true;
                    }
                }
                else if (listOverlap.Count > 1)
                {
                    //合并相同的范围
                    List<string> listJoinRange = TuningUtil.MergeListRangeOverlap(listOverlap);
                    //判断NAT范围是否被合并范围覆盖
                    if (listJoinRange.Count > 0)
                    {
                        // If one merged overlap range contains the whole first NAT range, the NAT
                        // address is kept.
                        foreach (string strJoinRange in listJoinRange)
                        {
                            string strOverlap = TuningUtil.GetRangeOverlap(strJoinRange, listNatRange[0], true);
                            if (listNatRange[0].Equals(strOverlap))
                            {
                                bUseNatAddr = true;
                                return true;
                            }
                        }
                    }
                    //判断每个策略地址是否都在交集中
                    List<string> listAddr = TuningUtil.GetListNameOverlap(listPolicyRange, listOverlap);
                    // Otherwise, if every policy range appears among the overlaps, the policy
                    // addresses are kept instead.
                    if (listAddr.Count == listPolicyRange.Count)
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

            // The method ends here with false when neither side covers the other. Unless a later
            // branch changed it, bUseNatAddr is then left true.
            return false;
        }

        /// <summary>
        /// Partial-overlap test: true when any range of the NAT address intersects any range of the
        /// policy addresses.
        /// </summary>
        public bool CheckAddressPartialOverlap(string strAddr, List<string> listPolicyAddr, NATTuningBase natBase)
        {
            try
            {
                List<string> listNatRange = natBase._FWAddressCollections.GetRangeFormatAddress(strAddr);
                List<string> listPolicyRange = new List<string>();
                foreach (string strPolicyAddr in listPolicyAddr)
                {
                    listPolicyRange.AddRange(natBase._FWAddressCollections.GetRangeFormatAddress(strPolicyAddr));
                }

                List<string> listOverlap = TuningUtil.GetListRangeOverlap(listNatRange, listPolicyRange, true);
                if (listOverlap.Count == 0)
                    return false;
                else
                    return true;
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// For each NAT address, collects the names that represent its intersection with the policy
        /// addresses. Full containment adds either the NAT address or all the policy addresses.
        /// Partial overlap adds each overlapping range, reusing the name of a policy address whose
        /// range equals it and otherwise registering a new range object. No overlap adds nothing.
        /// Duplicates across NAT addresses are not removed.
        /// </summary>
        public List<string> CalculateAddressContent(List<string> listNatAddr, List<string> listPolicyAddr, NATTuningBase natBase)
        {
            try
            {
                List<string> listResult = new List<string>();

                foreach (string strNatAddr in listNatAddr)
                {
                    //判断是否有完整覆盖
                    bool bUseNatAddr = true;
                    if (CheckAddressFullInclusive(strNatAddr, listPolicyAddr, natBase, out bUseNatAddr))
                    {
                        // The policy list is joined with commas only for the debug log.
                        string strPolicyAddr = String.Join(",", listPolicyAddr.ToArray());
                        ConverterManager.Instance.CurrentLogger.Debug("Detect address full inclusive between nat address " + strNatAddr + " and policy address " + strPolicyAddr);
                        if (bUseNatAddr)
                            listResult.Add(strNatAddr);
                        else
                            listResult.AddRange(listPolicyAddr);
                    }
                    //判断是否有部分覆盖
                    else if (CheckAddressPartialOverlap(strNatAddr, listPolicyAddr, natBase))
                    {
                        string strPolicyAddr = String.Join(",", listPolicyAddr.ToArray());
                        ConverterManager.Instance.CurrentLogger.Debug("Detect address partial overlap between nat address " + strNatAddr + " and policy address " + strPolicyAddr);

                        List<string> listNatRange = natBase._FWAddressCollections.GetRangeFormatAddress(strNatAddr);

                        // Maps each policy range to the first policy address that produced it, so
                        // an overlap equal to an existing range reuses that address's name.
                        Dictionary<string, string> mapPolicyRange = new Dictionary<string, string>();
                        List<string> listPolicyRange = new List<string>();
                        foreach (string strPolicyAddr1 in listPolicyAddr)
                        {
                            List<string> listRange = natBase._FWAddressCollections.GetRangeFormatAddress(strPolicyAddr1);
                            foreach (string strRange in listRange)
                            {
                                if (!mapPolicyRange.ContainsKey(strRange))
                                {
                                    mapPolicyRange.Add(strRange, strPolicyAddr1);
                                }
                                listPolicyRange.Add(strRange);
                            }
                        }

                        List<string> listOverlap = TuningUtil.GetListRangeOverlap(listNatRange, listPolicyRange, true);
                        if (listOverlap.Count > 0)
                        {
                            foreach (string strRange in listOverlap)
                            {
                                if (mapPolicyRange.ContainsKey(strRange))
                                {
                                    listResult.Add(mapPolicyRange[strRange]);
                                }
                                else
                                {
                                    string strAddrName = GenerateAddressRange(strRange);
                                    listResult.Add(strAddrName);
                                }
                            }
                        }
                    }
                    else
                    {
                        string strPolicyAddr = String.Join(",", listPolicyAddr.ToArray());
                        ConverterManager.Instance.CurrentLogger.Debug("Detect address no overlap between nat address " + strNatAddr + " and policy address " + strPolicyAddr);
                    }
                }
                return listResult;
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Narrows two lists of address names to the addresses they share. Either side being "all"
        /// returns the other list, and equal lists return the policy list. Otherwise both sides are
        /// flattened through FlatAddress and compared by name, and anything not decided by name
        /// falls to a content comparison. The result may be empty when nothing overlaps.
        /// </summary>
        public List<string> CalculateAddress(List<string> NatAddr, List<string> PolicyAddr)
        {
            try
            {
                if (NatAddr.Contains("all"))
                {
                    return PolicyAddr;
                }
                else if (PolicyAddr.Contains("all"))
                {
                    return NatAddr;
                }
                else if (TuningUtil.ListEqual(NatAddr, PolicyAddr))
                {
                    return PolicyAddr;
                }

                // Flattening expands each name into the names FlatAddress yields for it. Names
                // that yield nothing are dropped from the comparison.
                List<string> listPolicyRef = new List<string>();
                foreach (string strName in PolicyAddr)
                {
                    List<string> listRef = natBase._FWAddressCollections.FlatAddress(strName);
                    if (listRef.Count > 0)
                    {
                        listPolicyRef.AddRange(listRef);
                    }
                }

                List<string> listDestRef = new List<string>();
                foreach (string strName in NatAddr)
                {
                    List<string> listRef = natBase._FWAddressCollections.FlatAddress(strName);
                    if (listRef.Count > 0)
                    {
                        listDestRef.AddRange(listRef);
                    }
                }

                //先用address name重复判断
                List<string> listResult = TuningUtil.GetListNameOverlap(listPolicyRef, listDestRef);
                if (listResult.Count > 0)
                {
                    // Example: flattened policy {A,B} and NAT {A,B,C} share {A,B}. That equals the
                    // policy count, so the original policy list is returned. Returning the
                    // original lists keeps their unflattened names.
                    if (listResult.Count == listPolicyRef.Count)
                    {
                        return PolicyAddr;
                    }
                    else if (listResult.Count == listDestRef.Count)
                    {
                        return NatAddr;
                    }
                    else
                    {
                        // With a partial name match, the leftover names on each side are compared
                        // by content, so objects with different names but overlapping ranges still
                        // add to the shared names.
                        List<string> listDestRemain = new List<string>();
                        List<string> listPolicyRemain = new List<string>();
                        foreach (string strName in listDestRef)
                        {
                            if (!listResult.Contains(strName))
                            {
                                listDestRemain.Add(strName);
                            }
                        }
                        foreach (string strName in listPolicyRef)
                        {
                            if (!listResult.Contains(strName))
                            {
                                listPolicyRemain.Add(strName);
                            }
                        }
                        if (listDestRemain.Count > 0 && listPolicyRemain.Count > 0)
                        {
                            List<string> listOverlap = CalculateAddressContent(listDestRemain, listPolicyRemain, natBase);
                            if (listOverlap.Count > 0)
                            {
                                listResult.AddRange(listOverlap);
                            }
                        }
                    }
                }
                else
                {
                    //再计算内容重复
                    List<string> listOverlap = CalculateAddressContent(listDestRef, listPolicyRef, natBase);
                    // With no shared names, the result is the content overlap alone, so an empty
                    // list means the two sides are disjoint.
                    if (listOverlap.Count > 0)
                    {
                        listResult.AddRange(listOverlap);
                    }
                }

                return listResult;
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Runs match test 1_1 and, on success, inserts an adjusted clone of the rule. The clone's
        /// sources are narrowed to their overlap with the entry's sources, unless the entry has no
        /// source, the rule source is "all", or the two lists are equal.
        /// </summary>
        public bool ApplyDestination_1_1(string package)
        {
            bool ret = HostDestinationNat_Policy_1_1();
            if (ret == true)
            {
                PolicyOrg newFWRule = fwRule.Clone();
                // For "source-address", literal IPs become named objects before narrowing.
                // "source-address-name" entries are already names. Other types, such as "ip" or
                // "address book", leave the clone's sources unchanged.
                if (natDestination.SrcAddr != null && !newFWRule.listSrcAddr.Contains("all") && !TuningUtil.ListEqual(newFWRule.listSrcAddr, natDestination.SrcAddr))
                {
                    if (natDestination.SrcAddrType.Equals("source-address"))
                    {
                        List<string> listSrcNameAddr = GenerateAddressIPList(natDestination.SrcAddr);
                        newFWRule.listSrcAddr = CalculateAddress(listSrcNameAddr, newFWRule.listSrcAddr);
                    }
                    else if (natDestination.SrcAddrType.Equals("source-address-name"))
                    {
                        newFWRule.listSrcAddr = CalculateAddress(natDestination.SrcAddr, newFWRule.listSrcAddr);
                    }
                } 

                // The destination is replaced entirely by the VIP name when there is a VIP.
                if (natDestination.CentralVIPItem != null)
                {
                    newFWRule.listDstAddr.Clear();
                    newFWRule.listDstAddr.Add(natDestination.CentralVIPItem.Name);
                }
                newFWRule.UpdateNATType(false, true, SNATType.Non);
                // Example: rule comment "web" and NAT rule "r1" give the comment "web applied by
                // destination nat rule r1".
                newFWRule.strAutoGenComment = fwRule.strComment + " applied by destination nat rule " + natDestination.RuleName;
                // The clone is marked through UpdateNATType and inserted under the original rule's
                // name.
                InsertNatPolicy(package, fwRule.strOrigName, newFWRule);             
            }
            return ret;
        }

        /// <summary>
        /// Same steps as ApplyDestination_1_1, but gated on match test 1_2.
        /// </summary>
        public bool ApplyDestination_1_2(string package)
        {
            bool ret = HostDestinationNat_Policy_1_2();
            if (ret == true)
            {
                PolicyOrg newFWRule = fwRule.Clone();
                if (natDestination.SrcAddr != null && !newFWRule.listSrcAddr.Contains("all") && !TuningUtil.ListEqual(newFWRule.listSrcAddr, natDestination.SrcAddr))
                {
                    if (natDestination.SrcAddrType.Equals("source-address"))
                    {
                        List<string> listSrcNameAddr = GenerateAddressIPList(natDestination.SrcAddr);
                        newFWRule.listSrcAddr = CalculateAddress(listSrcNameAddr, newFWRule.listSrcAddr);
                    }
                    else if (natDestination.SrcAddrType.Equals("source-address-name"))
                    {
                        newFWRule.listSrcAddr = CalculateAddress(natDestination.SrcAddr, newFWRule.listSrcAddr);
                    }
                }
    
                if (natDestination.CentralVIPItem != null)
                {
                    newFWRule.listDstAddr.Clear();
                    newFWRule.listDstAddr.Add(natDestination.CentralVIPItem.Name);
                }
                newFWRule.UpdateNATType(false, true, SNATType.Non);
                newFWRule.strAutoGenComment = fwRule.strComment + " applied by destination nat rule " + natDestination.RuleName;
                InsertNatPolicy(package, fwRule.strOrigName, newFWRule);
            }
            return ret;
        }

        /// <summary>
        /// Tries 1_1 and then 1_2 and stops at the first match, so each call adds at most one
        /// clone. listNatPolicy is returned whatever the outcome.
        /// </summary>
        public List<PolicyOrg> ApplyNatByRuleSet(string package)
        {
            try
            {
                bool ret;

                ret = ApplyDestination_1_1(package);
                if (ret) return listNatPolicy; //匹配后直接返回
                ret = ApplyDestination_1_2(package);
                if (ret) return listNatPolicy; //匹配后直接返回

                return listNatPolicy;
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + ex.Message);
                throw ex;
            }
        }
     }
}
