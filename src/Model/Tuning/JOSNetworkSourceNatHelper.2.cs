/*
 * Decides whether a Junos source NAT rule applies to a firewall policy and, if so, writes the NAT
 * into a narrowed copy of the policy or into the policy itself. ApplyNatByRuleSet tries
 * ApplySource_1_1, for policies whose source is "all", and then ApplySource_1_2. Each one re-runs
 * its match test, narrows interfaces, addresses and services, and sets the NAT type from the
 * rule's translation kind. Addresses are matched by name and by flattened IP ranges, and every
 * host, subnet, range, service or pool built along the way is registered in natBase by name.
 * CheckOverlap is a separate gate built on the same tests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalneTec.Utils;

namespace DalneTec.Model.Tuning
{
    public class JOSNetworkSourceNatHelper:JOSSourceNatHelper
    {
        /// <summary>
        /// Takes its merge depth from the source-NAT entry of the base's per-type table. That depth
        /// decides whether CheckOverlap does anything and whether CheckDstAddrOverlap goes on to
        /// compare address content.
        /// </summary>
        public JOSNetworkSourceNatHelper(JunosSourceNat nat, PolicyOrg policy, NATTuningBase Base)
            : base(nat, policy, Base)
        {
            natMergeDepth = natBase.JOSNatMergeDepth[JunOSNATType.SourceNat];
        }

        private bool CompareStaticNatRule(string strHostIP)
        {
            // A logical system with no static rules can't match, and this check keeps the lookup
            // below to keys that exist.
            if (!natBase.JOSStatic.ContainsKey(natSource.LogicalSystem))
            {
                return false;
            }
            foreach (JunosStaticNat static_ in natBase.JOSStatic[natSource.LogicalSystem])
            {
                {
                    if (static_.TransDstAddrType == "ip")
                    {
                        string[] ipmaskSpl = static_.TransDstAddr.Split('/');
                        if (ipmaskSpl.Length == 2)
                        {
                            if (strHostIP == ipmaskSpl[0] && ipmaskSpl[1] == "32")
                            {
                                return true;
                            }
                        }

                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns true when every flattened source range of the policy is a single host that some
        /// static NAT rule translates as a /32. If no source name flattens to any range, the
        /// result is false. The "all" source is ruled out first.
        /// </summary>
        private bool StaticSourceAddress() 
        {
            int nAddCounter = 0;
            int nAddStaticCounter = 0;
            if (fwRule.listSrcAddr.Contains("all"))
            {
                return false;
            }

            foreach (string name in fwRule.listSrcAddr)
            {
                List<string> FlatSrcAddrs = natBase._FWAddressCollections.GetRangeFormatAddress(name);
                if (FlatSrcAddrs.Count > 0)
                {
                    nAddCounter = nAddCounter + FlatSrcAddrs.Count;
                    foreach (string ranges in FlatSrcAddrs)
                    {
                        // Ranges are expected as start-end. A value that doesn't split into two
                        // parts still counts toward the total, so it also forces false.
                        string[] ips = ranges.Split('-');
                        if (ips.Length == 2)
                        {
                            if (ips[0] == ips[1])
                            {
                                if (CompareStaticNatRule(ips[0]))
                                {
                                    nAddStaticCounter++;
                                }
                            }
                        }
                    }
                }
            }
            if (nAddCounter > 0 && nAddCounter == nAddStaticCounter)
            {
                return true;
            }
            return false;
        }

        public string GenerateAddressIP(string strAddr)
        {
            string[] rangeSpl = strAddr.Split('/');
            if (rangeSpl.Length == 1)
            {
                if (!string.IsNullOrEmpty(strAddr) && TuningUtil.IsIPAddress(strAddr) )
                {
                    Address naddr = new Address();
                    naddr.Name = "h-" + strAddr;
                    naddr.Netmask = "255.255.255.255";
                    naddr.IP = strAddr;
                    natBase.InsertNatAddressIP(naddr.Name, naddr);
                    return naddr.Name;
                }
            }
            else if (rangeSpl.Length == 2)
            {
                // A length that isn't a number makes Convert.ToInt32 throw here, before the
                // address is checked. A number outside 0 to 32 falls through to the empty result.
                int maskLen = Convert.ToInt32(rangeSpl[1]);
                if (TuningUtil.IsIPAddress(rangeSpl[0]) && maskLen >= 0 && maskLen <= 32)
                {
                    if (maskLen == 32)
                    {
                        Address naddr = new Address();
                        naddr.Name = "h-" + rangeSpl[0];
                        naddr.IP = rangeSpl[0];
                        naddr.Netmask = "255.255.255.255";
                        natBase.InsertNatAddressIP(naddr.Name, naddr);
                        return naddr.Name;
                    }
                    else if (maskLen == 0 && rangeSpl[0].Equals("0.0.0.0"))
                    {
                        return "all";
                    }
                    else
                    {
                        Address naddr = new Address();
                        naddr.Name = "n-" + rangeSpl[0] + "_" + Convert.ToString(maskLen);
                        naddr.IP = rangeSpl[0];
                        naddr.Netmask = TuningUtil.LenToMask(maskLen);
                        natBase.InsertNatAddressIP(naddr.Name, naddr);
                        return naddr.Name;
                    }
                }
            }
            return "";
        }

        /// <summary>
        /// Maps each entry through GenerateAddressIP and keeps only non-empty names, so the result
        /// can be shorter than the input and can contain "all". A null or empty input gives an
        /// empty list.
        /// </summary>
        public List<string> GenerateAddressIPList(List<string> Addr)
        {
            List<string> names = new List<string>();
            if (Addr != null && Addr.Count > 0)
            {
                foreach (string addr in Addr)
                {
                    string name = GenerateAddressIP(addr);
                    if (!string.IsNullOrEmpty(name))
                    {
                        names.Add(name);
                    }
                }
            }
            return names;
        }

        /// <summary>
        /// Builds the rule's source as names: "ip" entries become generated objects, address-book
        /// names are used as they are, and a lone any-ipv4 becomes "all". Each name is then tried
        /// against the policy's sources, by name first and then by content, and the first hit
        /// returns true. A source type other than these two leaves the list empty, so the result is
        /// false.
        /// </summary>
        public bool CheckSrcAddrOverlap()
        { 
            try
            {
                List<string> SrcAddrs = new List<string>();
                if (natSource.SrcAddrType.Equals("ip"))
                {
                    SrcAddrs = GenerateAddressIPList(natSource.SrcAddr);
                }
                else if (natSource.SrcAddrType.Equals("address book"))
                {
                    if (natSource.SrcAddr.Count == 1 && natSource.SrcAddr[0] == "any-ipv4")
                    {
                        SrcAddrs.Add("all");
                    }
                    else
                    {
                        SrcAddrs = natSource.SrcAddr;
                    }
                }
                // A NAT source of "all" overlaps any policy source, so the per-name checks are
                // skipped.
                if (SrcAddrs.Contains("all"))
                {
                    return true;
                }
                foreach (string addr in SrcAddrs)
                {
                    if (CheckAddressName(addr, fwRule.listSrcAddr))
                    {
                        return true;
                    }

                    // Unlike the destination check, the content comparison here runs at every
                    // merge depth that reaches this method.
                    if (CheckAddressContent(addr, fwRule.listSrcAddr))
                    {
                        return true;
                    }
                }

            }
            catch (Exception ex)
            {
                // The error is logged and then rethrown, so the caller's own handler sees it too.
                ConverterManager.Instance.CurrentLogger.Error("Junos Source Nat Policy Check Failed: "+ex.Message);
                throw ex;
            }
    
            return false;
        }

        /// <summary>
        /// Mirrors CheckSrcAddrOverlap for destinations, with two differences. A destination list
        /// that ends up empty counts as an overlap, and the content comparison only runs at the
        /// Content merge depth.
        /// </summary>
        public bool CheckDstAddrOverlap()
        {
            try
            {
                List<string> DstAddrs = new List<string>();
                if (natSource.DstAddrType.Equals("ip"))
                {
                    if (natSource.DstAddr.Count == 1 && natSource.DstAddr[0] == "0.0.0.0/0")
                    {
                        return true;
                    }
                    DstAddrs = GenerateAddressIPList(natSource.DstAddr);
                }
                else if (natSource.DstAddrType.Equals("address book"))
                {
                    DstAddrs = natSource.DstAddr;
                }
                // An empty list arises, for example, when GenerateAddressIP rejected every "ip"
                // entry or when the type is neither "ip" nor "address book". Either way it is
                // treated as matching everything.
                if (DstAddrs.Contains("all") || DstAddrs == null || DstAddrs.Count == 0)
                {
                    return true;
                }
                foreach (string addr in DstAddrs)
                {
                    if (CheckAddressName(addr, fwRule.listDstAddr))
                    {
                        return true;
                    }
                    if (natMergeDepth == NATMergeDepth.Content)
                    {
                        if (CheckAddressContent(addr, fwRule.listDstAddr))
                        {
                            return true;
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
        /// Returns true when the rule's protocols and port could share traffic with one of the
        /// policy's services. A rule with neither a protocol nor a port restricts nothing and
        /// matches at once.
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

                // Empty service names are skipped.
                List<ServiceValueRange> listPolicyRange = new List<ServiceValueRange>();
                // Lowercase "any" is accepted as well as "ANY" and "ALL"; lowercase "all" is not.
                foreach (string service in fwRule.listService)
                {
                    if (!string.IsNullOrEmpty(service))
                    {
                        if (service.Equals("ANY") || service.Equals("any") || service.Equals("ALL"))
                        {
                            return true;
                        }
                    }
                    else
                    {
                        continue;
                    }

                    listPolicyRange.AddRange(natBase._FWServiceCollections.GetRangeFormatService(service));
                }
                // Only a count above zero from TuningUtil.CheckListServiceOverlap counts as an
                // overlap; any other count falls through to false.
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
        /// Match test for policies whose source is "all". Both interface checks must pass, the
        /// policy source must contain "all", the destination must overlap and, when the rule lists
        /// protocols, the service must overlap. The rule's own source isn't compared on this path.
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

            // The destination tests run cheapest first: no NAT destination, then a policy
            // destination of "all", then identical name lists. CheckDstAddrOverlap runs only after
            // these, and it can register generated address objects in natBase.
            bool bDstOverlap = false;
            if (natSource.DstAddr == null)
            {
                bDstOverlap = true;
            }
            else if (fwRule.listDstAddr.Contains("all"))
            {
                bDstOverlap = true;
            }
            else if (TuningUtil.ListEqual(fwRule.listDstAddr, natSource.DstAddr))
            {
                bDstOverlap = true;
            }
            else if (CheckDstAddrOverlap())
            {
                bDstOverlap = true;
            }
            if (!bDstOverlap)
            {
                return false;
            }

            // A rule with a port but a null or empty protocol list skips the service check on this
            // path.
            if (natSource.Protocol != null && natSource.Protocol.Count > 0)
            {
                if (!CheckServiceOverlap())
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Same as NetworkSourceNat_Policy_1_1, except that the source is tested with
        /// CheckSrcAddrOverlap instead of requiring "all". It therefore also accepts policies whose
        /// specific sources overlap the rule's.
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

            bool bDstOverlap = false;
            if (natSource.DstAddr == null)
            {
                bDstOverlap = true;
            }
            else if (fwRule.listDstAddr.Contains("all"))
            {
                bDstOverlap = true;
            }
            else if (TuningUtil.ListEqual(fwRule.listDstAddr, natSource.DstAddr))
            {
                bDstOverlap = true;
            }
            else if (CheckDstAddrOverlap())
            {
                bDstOverlap = true;
            }
            if (!bDstOverlap)
            {
                return false;
            }

            if (natSource.Protocol != null && natSource.Protocol.Count > 0)
            {
                if (!CheckServiceOverlap())
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Reports whether this rule should be merged into the policy. The Off depth gives false,
        /// and so does a policy source of "all" under restricted address matching. At Name or
        /// Content depth the static-host test runs first, then the two match tests in order; any
        /// other depth gives false.
        /// </summary>
        public override bool CheckOverlap()
        {
            try
            {
                if (natMergeDepth == NATMergeDepth.Off)
                {
                    return false;
                }

                // RestrictedAddressMatch is read from the current convert job on each call.
                bool bRestrictSourceAddress = ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch;
                if (bRestrictSourceAddress)
                {
                    if (fwRule.listSrcAddr.Contains("all"))
                    {
                        return false;
                    }
                }
                
                bool bResult;
                if (natMergeDepth == NATMergeDepth.Name || natMergeDepth == NATMergeDepth.Content)
                {
                    // When every source is a host with its own static /32 rule, the policy is
                    // marked for interface source NAT and false is returned. The policy is
                    // therefore changed even though no overlap is reported.
                    bResult = StaticSourceAddress();
                    if (bResult)
                    {
                        fwRule.UpdateNATType(true, false, SNATType.Interface);
                        return false;
                    }
                    bResult = NetworkSourceNat_Policy_1_1();
                    if (bResult)
                    {
                        return true;
                    }
                    bResult = NetworkSourceNat_Policy_1_2();
                    if (bResult)
                    {
                        return true;
                    }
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
        /// Sets the policy to IP-pool source NAT with a fresh pool list, then fills the list from
        /// the pool named by the rule's translated source in its logical system. If that pool or
        /// logical system is missing, the policy keeps the IP-pool type with an empty list.
        /// </summary>
        public void GenerateIPPool(PolicyOrg natpolicy)
        {
            natpolicy.UpdateNATType(true, false, SNATType.IPPool);
            natpolicy.listPoolName = new List<string>();
            if (natBase.JOSSrcNatPool.ContainsKey(natSource.LogicalSystem))
            {
                Dictionary<string, JOSSrcNatPool> mappingPools = natBase.JOSSrcNatPool[natSource.LogicalSystem];
                if (mappingPools.ContainsKey(natSource.TransSrcAddr))
                {
                    JOSSrcNatPool pool = mappingPools[natSource.TransSrcAddr];
                    if (pool.AddrType.Equals("list"))
                    {
                        int nCount = 1;
                        foreach (string ipmasks in pool.Network)
                        {
                            string[] ipmaskSpl = ipmasks.Split('/');
                            if (ipmaskSpl.Length == 2)
                            {
                                // A non-numeric length throws here. The range from
                                // TuningUtil.GetIPRange is expected as start-end, and anything
                                // else is skipped.
                                int maskLen = Convert.ToInt32(ipmaskSpl[1]);
                                string strmask = TuningUtil.LenToMask(maskLen);
                                string strRange = TuningUtil.GetIPRange(ipmaskSpl[0], strmask);
                                string[] rangeSpl = strRange.Split('-');
                                if (rangeSpl.Length == 2)
                                {
                                    IPPool ipool = new IPPool();
                                    if (pool.Network.Count == 1)
                                    {
                                        ipool.Name = pool.Name;
                                    }
                                    else if (pool.Network.Count > 1)
                                    {
                                        ipool.Name = pool.Name + "_" + Convert.ToString(nCount++);
                                    }
                                    ipool.StartIP = rangeSpl[0];
                                    ipool.EndIP = rangeSpl[1];
                                    ipool.Type = "overload";
                                    natBase.InsertNatIPPool(ipool.Name, ipool);
                                    natpolicy.listPoolName.Add(ipool.Name);
                                }
                            }
                        }
                    }
                    else if (pool.AddrType.Equals("to"))
                    {
                        // "to" pools give a single pool from FromIP to ToIP, keeping only the part
                        // before '/'. A value without '/' leaves that end unset.
                        IPPool ipool = new IPPool();
                        ipool.Name = pool.Name;
                        ipool.Type = "overload";
                        string[] startIPSpl = pool.FromIP.Split('/');
                        if (startIPSpl.Length == 2)
                        {
                            ipool.StartIP = startIPSpl[0];
                        }
                        string[] endIPSpl = pool.ToIP.Split('/');
                        if (endIPSpl.Length == 2)
                        {
                            ipool.EndIP = endIPSpl[0];
                        }
                        natBase.InsertNatIPPool(ipool.Name, ipool);
                        natpolicy.listPoolName.Add(ipool.Name);
                    }
                }
            }
        }

        public string GenerateAddressRange(string strRange)
        {
            string ret = "";
            string[] rangeSpl = strRange.Split('-');
            if (rangeSpl.Length == 2)
            {
                if (rangeSpl[0] == rangeSpl[1])
                {

                    Address naddr = new Address();
                    naddr.Name = "h-" + rangeSpl[0];
                    naddr.IP = rangeSpl[0];
                    naddr.Netmask = "255.255.255.255";
                    natBase.InsertNatAddressIP(naddr.Name, naddr);
                    ret = naddr.Name;
                }
                else
                {
                    AddressRange nr = new AddressRange();
                    nr.Name = "range-"+strRange ;
                    nr.IPStart = rangeSpl[0];
                    nr.IPEnd = rangeSpl[1];
                    natBase.InsertNatAddressRange(nr.Name, nr);
                    ret = nr.Name;
                }
            }
            return ret;
        }

        /// <summary>
        /// Returns true when, judged from the overlap strings of the flattened ranges, one side
        /// wholly contains the other. bUseNatAddr then says which side to keep: true keeps the NAT
        /// address, which lies inside the policy, and false keeps the policy addresses, which lie
        /// inside the NAT. Only the first flattened NAT range, from[0], is compared.
        /// </summary>
        public bool CheckAddressFullInclusive(string strAddr, List<string> listPolicyAddr, NATTuningBase natBase, out bool bUseNatAddr)
        {
            try
            {
                // Set before any return so the out parameter is always assigned. Its value only
                // matters when the method returns true.
                bUseNatAddr = true;

                List<string> from = natBase._FWAddressCollections.GetRangeFormatAddress(strAddr);
                List<string> fromobj = new List<string>();
                foreach (string name in listPolicyAddr)
                {
                    List<string> range = natBase._FWAddressCollections.GetRangeFormatAddress(name);
                    fromobj.AddRange(range);
                }
                List<string> resultIntersect = TuningUtil.GetListRangeOverlap(from, fromobj, true);
                if (resultIntersect.Count == 0)
                { 
                    return false;
                }
                else if (resultIntersect.Count == 1)
                {
                    if (from[0] == resultIntersect[0])
                    {
                        bUseNatAddr = true; 
                        return true;
                    }
                    else if (fromobj.Count == 1 && fromobj[0] == resultIntersect[0])
                    {
                        bUseNatAddr = false;
                        return true;
                    }
                }
                else if (resultIntersect.Count > 1)
                {
                    // With several overlaps, they are merged first. The NAT's first range counts
                    // as covered when a merged range overlaps it to exactly itself. Failing that,
                    // the policy side counts as covered when the names shared by fromobj and the
                    // overlaps are as many as fromobj holds.
                    List<string> mergeResult = TuningUtil.MergeListRangeOverlap(resultIntersect);
                    if (mergeResult.Count > 0)
                    {
                        foreach(string res in mergeResult)
                        {
                            string overlap = TuningUtil.GetRangeOverlap(res, from[0], true);
                            if (from[0].Equals(overlap))
                            {
                                bUseNatAddr = true;
                                return true;
                            }
                            
                        } 
                    }

                    List<string> listoverlap = TuningUtil.GetListNameOverlap(fromobj, resultIntersect);
                    if (listoverlap.Count == fromobj.Count)
                    {
                        bUseNatAddr = false; 
                        return true;
                    }           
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
        /// Returns true when the flattened ranges of the address and of the policy addresses share
        /// any overlap at all. CalculateAddressContent calls it only after
        /// CheckAddressFullInclusive has failed, so true there means a partial overlap.
        /// </summary>
        public bool CheckAddressPartialOverlap(string strAddr, List<string> listPolicyAddr, NATTuningBase natBase)
        {
            try
            {
                List<string> from = natBase._FWAddressCollections.GetRangeFormatAddress(strAddr);
                List<string> fromobj = new List<string>();
                foreach (string name in listPolicyAddr)
                {
                    List<string> range = natBase._FWAddressCollections.GetRangeFormatAddress(name);
                    fromobj.AddRange(range);
                }
                List<string> resultIntersect = TuningUtil.GetListRangeOverlap(from, fromobj, true);
                if (resultIntersect.Count == 0)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// For each NAT address, builds the addresses that cover its intersection with the policy.
        /// Full inclusion adds either the NAT address or the whole policy list, partial overlap
        /// adds one name per overlapping range, and no overlap adds nothing and only logs. Nothing
        /// removes repeats, so the whole policy list can be added once for each NAT address that
        /// includes it.
        /// </summary>
        public List<string> CalculateAddressContent(List<string> listNatAddr, 
                                                    List<string> listPolicyAddr, 
                                                    NATTuningBase natBase)
        {
            try
            {
                List<string> apply = new List<string>();
                foreach (string addr in listNatAddr)
                { 
                    bool bUseNatAddr = true;
                    if (CheckAddressFullInclusive(addr, listPolicyAddr, natBase,out bUseNatAddr))
                    {
                        string names = string.Join(",", listPolicyAddr.ToArray());
                        ConverterManager.Instance.CurrentLogger.Debug("Detect address full inclusive between nat address " + addr 
                                                        + " and policy address " + names);
                        if (bUseNatAddr)
                        {
                            apply.Add(addr);
                        }
                        else
                        {
                            apply.AddRange(listPolicyAddr);
                        }
                    }
                    else if (CheckAddressPartialOverlap(addr, listPolicyAddr, natBase))
                    {
                        string names = string.Join(",", listPolicyAddr.ToArray());
                        ConverterManager.Instance.CurrentLogger.Debug("Detect address partial overlap between nat address " + addr
                                                        + " and policy address " + names);
                        List<string> listNatRngs = natBase._FWAddressCollections.GetRangeFormatAddress(addr);

                        // Maps each flattened policy range back to the first policy name that
                        // produced it. An overlap that is exactly a policy range then reuses that
                        // name instead of creating a new object.
                        Dictionary<string, string> dirPolicyRange = new Dictionary<string, string>();
                        List<string> listPolicyRngs = new List<string>();
                        foreach (string name in listPolicyAddr)
                        {
                            List<string> listRngs = natBase._FWAddressCollections.GetRangeFormatAddress(name);
                            foreach (string rng in listRngs)
                            {
                                if (!dirPolicyRange.ContainsKey(rng))
                                {
                                    dirPolicyRange.Add(rng, name);
                                }
                                listPolicyRngs.Add(rng);
                            }
                        }

                        //get overlap
                        List<string> result = TuningUtil.GetListRangeOverlap(listNatRngs, listPolicyRngs, true);
                        if (result.Count > 0)
                        {
                            foreach (string rng in result)
                            {
                                //1) if exist, use existed address name
                                //2) otherwise use an address range
                                if (dirPolicyRange.ContainsKey(rng))
                                {
                                    apply.Add(dirPolicyRange[rng]);
                                }
                                else
                                {
                                    // An overlap that matches no policy range as a string gets a
                                    // new host or range object from GenerateAddressRange.
                                    string obj = GenerateAddressRange(rng);
                                    apply.Add(obj);
                                }
                            }
                        }
                    }
                    else
                    {
                        string names = string.Join(",", listPolicyAddr.ToArray());
                        ConverterManager.Instance.CurrentLogger.Debug("Detect address no overlap between nat address " + addr
                                                        + " and policy address " + names);
                    }
                }
                return apply;
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Intersects a NAT address list with a policy address list and returns names for the
        /// result. "all" on either side returns the other list, and equal lists return the policy
        /// list; these returns hand back the passed list itself, not a copy.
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
                else
                {
                    List<string> PolNames = new List<string>();
                    foreach (string name in PolicyAddr)
                    {
                        // PolNames holds the flattened policy addresses and NatNames the flattened
                        // NAT addresses.
                        List<string> FlatRngNames = natBase._FWAddressCollections.FlatAddress(name);
                        if (FlatRngNames.Count > 0)
                        {
                            PolNames.AddRange(FlatRngNames);
                        }
                    }
                    List<string> NatNames = new List<string>();
                    foreach (string name in NatAddr)
                    {
                        List<string> FlatNatNames = natBase._FWAddressCollections.FlatAddress(name);
                        if (FlatNatNames.Count > 0)
                        {
                            NatNames.AddRange(FlatNatNames);
                        }
                    }
                    // Names holds the flattened names both sides share. For example, a NAT that
                    // flattens to A, B and a policy that flattens to B, C give Names B. The
                    // leftovers A and C then go to CalculateAddressContent, and any result is
                    // appended after B.
                    List<string> Names = TuningUtil.GetListNameOverlap(PolNames, NatNames);

                    if (Names.Count > 0)
                    {
                        // The policy side is tested first, so when the shared names cover both
                        // sides the original policy list is returned.
                        if (Names.Count == PolNames.Count)
                        {
                            return PolicyAddr;
                        }
                        else if (Names.Count == NatNames.Count)
                        {
                            return NatAddr;
                        }
                        else
                        { 
                            List<string> listNatRng = new List<string>();
                            List<string> listPolicyRng = new List<string>();

                            foreach (string name in NatNames)
                            {
                                if (!Names.Contains(name))
                                {
                                    listNatRng.Add(name);
                                }
                            }
                            foreach (string name in PolNames)
                            {
                                if (!Names.Contains(name))
                                {
                                    listPolicyRng.Add(name);
                                }
                            }

                            // Content matching is only tried when both sides have names left over.
                            if (listNatRng.Count > 0 &&  listPolicyRng.Count > 0)
                            {
                                List<string> overlapObjs = new List<string>();
                                overlapObjs = CalculateAddressContent(listNatRng, listPolicyRng, natBase);
                                if (overlapObjs.Count > 0)
                                {
                                    Names.AddRange(overlapObjs);
                                }
                            }
                            return Names;
                        }
                    }
                    else
                    {
                        //search detail
                        List<string> overlapObj = new List<string>();
                        // With no shared names at all, the result is only the range-level
                        // intersection of the flattened lists, which can be empty.
                        overlapObj = CalculateAddressContent(NatNames, PolNames, natBase);
                        if (overlapObj.Count > 0)
                        {
                            Names.AddRange(overlapObj);
                        }
                        return Names;
                    }
                }
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Builds one TCP/UDP service for a protocol list and a port, and returns its name. tcp
        /// with 443 gives TCP-443, udp gives UDP-443, and tcp plus udp gives TCP-UDP-443 of type
        /// tcp-udp. Any other list, such as icmp alone or three protocols, returns an empty name
        /// and registers nothing.
        /// </summary>
        public string GenerateServiceProtocolPort(List<string> natProto, string DstPort)
        {
            string serName = "";
            if (natProto.Count == 1)
            {
                if (natProto.Contains("tcp"))
                {
                    ServiceTCPUDP newService = new ServiceTCPUDP();
                    newService.Name = "TCP-" + DstPort;
                    newService.Type = "tcp";
                    newService.TCPPort = DstPort;
                    natBase.InsertNatServiceTCPUDP(newService.Name, newService);
                    serName = newService.Name;
                }
                if (natProto.Contains("udp"))
                {
                    ServiceTCPUDP newService = new ServiceTCPUDP();
                    newService.Name = "UDP-" + DstPort;
                    newService.Type = "udp";
                    newService.UDPPort = DstPort;
                    natBase.InsertNatServiceTCPUDP(newService.Name, newService);
                    serName = newService.Name;
                }
            }
            else if (natProto.Count == 2)
            {
                if (natProto.Contains("tcp") && natProto.Contains("udp"))
                {
                    ServiceTCPUDP newService = new ServiceTCPUDP();
                    newService.Name = "TCP-UDP-" + DstPort;
                    newService.Type = "tcp-udp";
                    newService.TCPPort = DstPort;
                    natBase.InsertNatServiceTCPUDP(newService.Name, newService);
                    serName = newService.Name;
                }
            }
            return serName;
        }

        /// <summary>
        /// A port without protocols always becomes a TCP-UDP-&lt;port&gt; service of type tcp-udp,
        /// with the port stored in TCPPort.
        /// </summary>
        public string GenerateServicePortOnly(string DstPort)
        {
            string serName = "";
             
            ServiceTCPUDP newService = new ServiceTCPUDP();
            newService.Name = "TCP-UDP-" + DstPort;
            newService.Type = "tcp-udp";
            newService.TCPPort = DstPort;
            natBase.InsertNatServiceTCPUDP(newService.Name, newService);
            serName = newService.Name;

            return serName;
        }

        /// <summary>
        /// Decides the services for the merged policy. With no NAT protocol or port, the policy's
        /// services stand. When the policy allows everything ("ALL" or "ANY", uppercase only), they
        /// are replaced by services built from the NAT rule. Any other policy service list is
        /// returned unchanged, as the same list object.
        /// </summary>
        public List<string> CalculateService(List<string> NatProto, string NatDstPort, List<string> PolicyService)
        {
            try
            {
                if ((NatProto == null || NatProto.Count == 0) && string.IsNullOrEmpty(NatDstPort))
                {
                    return PolicyService;
                }
                else if (PolicyService.Contains("ALL") || PolicyService.Contains("ANY"))
                {
                    string strService = "";
                    List<string> listServie = new List<string>();

                    // Examples: tcp with port 443 gives [TCP-443], and tcp plus icmp with no port
                    // give [ALL_TCP, ALL_ICMP]. icmp with port 80 gives an empty list, because
                    // GenerateServiceProtocolPort returns no name for icmp.
                    if (NatProto != null && NatProto.Count > 0)
                    {
                        if (!string.IsNullOrEmpty(NatDstPort))
                        {
                            strService = GenerateServiceProtocolPort(NatProto, NatDstPort);
                        }
                        else
                        {
                            // When there is no port, each listed protocol adds its own ALL_
                            // service.
                            if (natSource.Protocol.Contains("tcp"))
                            {
                                // These checks read natSource.Protocol rather than NatProto; both
                                // callers pass that same list.
                                listServie.Add("ALL_TCP");
                            }
                            if (natSource.Protocol.Contains("udp"))
                            {
                                listServie.Add("ALL_UDP");
                            }
                            if (natSource.Protocol.Contains("icmp"))
                            {
                                listServie.Add("ALL_ICMP");
                            }
                        }
                    }
                    else if (!string.IsNullOrEmpty(NatDstPort))
                    {
                        strService = GenerateServicePortOnly(NatDstPort);
                    }

                    if (!string.IsNullOrEmpty(strService))
                    {
                        listServie.Add(strService);
                    }
                    return listServie;
                }
                return PolicyService;
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Applies the rule to a policy whose source is "all". When NetworkSourceNat_Policy_1_1
        /// passes, a clone of the policy gets the rule's interfaces, addresses, services and NAT
        /// type, and is inserted under the policy's original name. Returns the match result.
        /// </summary>
        public bool ApplySource_1_1(string package)
        {
            bool result = NetworkSourceNat_Policy_1_1();
            if (result)
            {
                List<string> SrcIntfs = new List<string>();               
                // Interfaces are only replaced when the policy side is "any". Zone names are
                // copied, interface names are mapped through JOSNatIF for the logical system, and
                // names with no mapping are dropped. If the list stays empty, the clone keeps the
                // policy's own interfaces.
                if (fwRule.listSrcIntf.Contains("any"))
                {
                    if (natSource.FromType == "zone")
                    {
                        SrcIntfs.AddRange(natSource.From);
                    }
                    else if (natSource.FromType == "interface")
                    { 
                        var mapInf = natBase.JOSNatIF;
                        if (mapInf.ContainsKey(natSource.LogicalSystem))
                        { 
                            SrcIntfs = new List<string>();
                            foreach (string f in natSource.From)
                            {
                                if (mapInf[natSource.LogicalSystem].ContainsKey(f))
                                {
                                    SrcIntfs.Add(mapInf[natSource.LogicalSystem][f].MappedName);
                                } 
                            }
                        }
                    }
                }

                List<string> DstIntfs = new List<string>();
                if (fwRule.listDstIntf.Contains("any"))
                {
                    if (natSource.ToType == "zone")
                    {
                        DstIntfs.AddRange(natSource.To);
                    }
                    else if (natSource.ToType == "interface")
                    {
                        var mapInf = natBase.JOSNatIF;
                        if (mapInf.ContainsKey(natSource.LogicalSystem))
                        { 
                            DstIntfs = new List<string>();  
                            foreach (string f in natSource.To)
                            {
                                if (mapInf[natSource.LogicalSystem].ContainsKey(f))
                                {
                                    DstIntfs.Add(mapInf[natSource.LogicalSystem][f].MappedName);
                                } 
                            }
                        }
                    }
                }

                // The source is not intersected on this path. "ip" entries become generated names,
                // and a lone any-ipv4 takes the policy's source list.
                List<string> SrcAddrs = new List<string>();
                if (natSource.SrcAddrType.Equals("ip"))
                {
                    SrcAddrs = GenerateAddressIPList(natSource.SrcAddr);
                }
                else if (natSource.SrcAddrType.Equals("address book"))
                {
                    if (natSource.SrcAddr.Count  == 1 && natSource.SrcAddr[0] == "any-ipv4")
                    {
                        SrcAddrs = fwRule.listSrcAddr;
                    }
                    else
                    {
                        SrcAddrs = natSource.SrcAddr;
                    }
                }
                    
                List<string> DstAddrs = new List<string>();
                if (natSource.DstAddr == null)
                {   
                    DstAddrs = fwRule.listDstAddr;
                }
                else if (natSource.DstAddrType.Equals("ip"))
                {
                    if (natSource.DstAddr.Count == 1 && natSource.DstAddr[0] == "0.0.0.0/0")
                    {
                        DstAddrs.Add("all");
                    } 
                    else
                    {
                        DstAddrs = GenerateAddressIPList(natSource.DstAddr);
                    }
                    DstAddrs = CalculateAddress(DstAddrs, fwRule.listDstAddr);
                }
                else if (natSource.DstAddrType.Equals("address book"))
                {
                    DstAddrs =  CalculateAddress(natSource.DstAddr, fwRule.listDstAddr);               
                }

                List<string> listService = new List<string>();
                // A null protocol list keeps the policy's services even when the rule has a port.
                // An empty list still goes through CalculateService, where a port alone can yield
                // a TCP-UDP service.
                if (natSource.Protocol == null)
                {
                    listService = fwRule.listService;
                }
                else
                {
                    listService = CalculateService(natSource.Protocol, natSource.DstPort, fwRule.listService);
                }

                // The new instance is replaced at once by fwRule's clone, which is what the
                // inserted policy starts from.
                PolicyOrg policy = new PolicyOrg();
                policy = fwRule.Clone();
                if (SrcIntfs.Count > 0)
                {
                    policy.listSrcIntf = SrcIntfs;
                }
                if (DstIntfs.Count > 0)
                {
                    policy.listDstIntf = DstIntfs;
                }
                policy.listSrcAddr = SrcAddrs;
                policy.listDstAddr = DstAddrs;
                policy.listService = listService;

                // The translation kind sets the NAT. A pool with central NAT adds the rule's
                // cNatTemp pool and original-address objects as implied objects and marks
                // interface NAT, while any other pool goes through GenerateIPPool. "interface"
                // marks interface NAT and "off" clears NAT. Any other kind leaves the clone's NAT
                // setting as copied.
                if (natSource.TransSrcAddrType == "pool")
                {
                    if (UseCentralNat)
                    {
                        if (policy.listImpliedObject == null)
                        {
                            policy.listImpliedObject = new List<string>();
                        }
                     
                        policy.listImpliedObject.AddRange(natSource.cNatTemp.NATIPPool);
                        policy.listImpliedObject.AddRange(natSource.cNatTemp.OrigAddr);
                        policy.UpdateNATType(true, false, SNATType.Interface);
                    }
                    else
                    {
                        GenerateIPPool(policy);
                    }
                }
                else if (natSource.TransSrcAddrType == "interface")
                {
                    policy.UpdateNATType(true, false, SNATType.Interface);
                }
                else if (natSource.TransSrcAddrType == "off")
                {
                    policy.UpdateNATType(false, false, SNATType.Non);
                }
                policy.strAutoGenComment = fwRule.strComment + " applied by source nat rule " + natSource.RuleName;
                
                // The clone is inserted under fwRule.strOrigName, and ApplyNatByRuleSet later
                // returns listNatPolicy.
                InsertNatPolicy(package, fwRule.strOrigName,policy); 
            }
            return result;
        }

        /// <summary>
        /// Applies the rule to a policy whose source overlaps the rule's. It works like
        /// ApplySource_1_1, but the source is narrowed through CalculateAddress, an empty NAT
        /// destination list counts as a missing one, and an unchanged result edits fwRule instead
        /// of adding a clone.
        /// </summary>
        public bool ApplySource_1_2(string package)
        {
            bool result = NetworkSourceNat_Policy_1_2();
            if (result)
            {
                List<string> SrcIntfs = new List<string>();
                if (fwRule.listSrcIntf.Contains("any"))
                {
                    if (natSource.FromType == "zone")
                    {
                        SrcIntfs.AddRange(natSource.From);
                    }
                    else if (natSource.FromType == "interface")
                    {
                        var mapInf = natBase.JOSNatIF;
                        if (mapInf.ContainsKey(natSource.LogicalSystem))
                        {
                            SrcIntfs = new List<string>();
                            foreach (string f in natSource.From)
                            {
                                if (mapInf[natSource.LogicalSystem].ContainsKey(f))
                                {
                                    SrcIntfs.Add(mapInf[natSource.LogicalSystem][f].MappedName);
                                } 
                            }
                        }
                    }
                }

                List<string> DstIntfs = new List<string>();
                if (fwRule.listDstIntf.Contains("any"))
                {
                    if (natSource.ToType == "zone")
                    {
                        DstIntfs.AddRange(natSource.To);
                    }
                    else if (natSource.ToType == "interface")
                    {
                        var mapInf = natBase.JOSNatIF;
                        if (mapInf.ContainsKey(natSource.LogicalSystem))
                        { 
                            DstIntfs = new List<string>(); 
                            foreach (string f in natSource.To)
                            {
                                if (mapInf[natSource.LogicalSystem].ContainsKey(f))
                                {
                                    DstIntfs.Add(mapInf[natSource.LogicalSystem][f].MappedName);
                                } 
                            }
                        }
                    }
                }

                List<string> SrcAddrs = new List<string>();
                if (natSource.SrcAddrType.Equals("ip"))
                {
                    SrcAddrs = GenerateAddressIPList(natSource.SrcAddr);
                    // Generated names are intersected with the policy's sources, so the merged
                    // policy covers only traffic that both match.
                    SrcAddrs = CalculateAddress(SrcAddrs, fwRule.listSrcAddr);
                }
                else if (natSource.SrcAddrType.Equals("address book"))
                {
                    if (natSource.SrcAddr.Count == 1 && natSource.SrcAddr[0] == "any-ipv4")
                    {
                        SrcAddrs = fwRule.listSrcAddr;
                    }
                    else
                    {
                        SrcAddrs = CalculateAddress(natSource.SrcAddr, fwRule.listSrcAddr);
                    }
                }

                List<string> DstAddrs = new List<string>();
                if (natSource.DstAddr == null || natSource.DstAddr.Count == 0)
                {
                    DstAddrs = fwRule.listDstAddr;
                }
                else if (natSource.DstAddrType.Equals("ip"))
                {
                    if (natSource.DstAddr.Count == 1 && natSource.DstAddr[0] == "0.0.0.0/0")
                    {
                        DstAddrs.Add("all");
                    }
                    else
                    {
                        DstAddrs = GenerateAddressIPList(natSource.DstAddr);
                    }
                    DstAddrs = CalculateAddress(DstAddrs, fwRule.listDstAddr);
                }
                else if (natSource.DstAddrType.Equals("address book"))
                {
                    DstAddrs = CalculateAddress(natSource.DstAddr, fwRule.listDstAddr);
                }

                List<string> listService = new List<string>();
                if (natSource.Protocol == null)
                {
                    listService = fwRule.listService;
                }
                else
                {
                    listService = CalculateService(natSource.Protocol, natSource.DstPort, fwRule.listService);
                }

                // When the narrowed source, destination and service equal the rule's own lists,
                // the rule itself is changed in place and no new policy is inserted. The computed
                // interfaces are not applied on this path.
                if (TuningUtil.ListEqual(SrcAddrs, fwRule.listSrcAddr) && TuningUtil.ListEqual(DstAddrs, fwRule.listDstAddr) && TuningUtil.ListEqual(listService, fwRule.listService))
                {
                    // In place, the auto comment is set only for the IP-pool and interface cases;
                    // central-NAT pools and "off" leave it as it was.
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
                        fwRule.UpdateNATType(false, false, SNATType.Non);
                    }
                }
                else
                {
                    // Otherwise a clone is built and inserted the same way as in ApplySource_1_1.
                    PolicyOrg policy = new PolicyOrg();
                    policy = fwRule.Clone();
                    if (SrcIntfs.Count > 0)
                    {
                        policy.listSrcIntf = SrcIntfs;
                    }
                    if (DstIntfs.Count > 0)
                    {
                        policy.listDstIntf = DstIntfs;
                    }
                    policy.listSrcAddr = SrcAddrs;
                    policy.listDstAddr = DstAddrs;
                    policy.listService = listService;

                    if (natSource.TransSrcAddrType == "pool")
                    {
                        if (UseCentralNat)
                        {
                            if (policy.listImpliedObject == null)
                            {
                                policy.listImpliedObject = new List<string>();
                            }

                            policy.listImpliedObject.AddRange(natSource.cNatTemp.NATIPPool);
                            policy.listImpliedObject.AddRange(natSource.cNatTemp.OrigAddr);
                            policy.UpdateNATType(true, false, SNATType.Interface);
                        }
                        else
                        {
                            GenerateIPPool(policy);
                        }
                    }
                    else if (natSource.TransSrcAddrType == "interface")
                    {
                        policy.UpdateNATType(true, false, SNATType.Interface);
                    }
                    else if (natSource.TransSrcAddrType == "off")
                    {
                        policy.UpdateNATType(false, false, SNATType.Non);
                    }
                    policy.strAutoGenComment = fwRule.strComment + " applied by source nat rule " + natSource.RuleName;

                    InsertNatPolicy(package, fwRule.strOrigName, policy);
                }
            }
            return result;
        }

        /// <summary>
        /// Runs the two apply paths in order and stops at the first match, so at most one of them
        /// builds or edits a policy. listNatPolicy is returned whether or not a path matched. When
        /// ApplySource_1_2 edits fwRule in place, nothing is inserted for this rule.
        /// </summary>
        public List<PolicyOrg> ApplyNatByRuleSet(string package)
        {
            try
            {               
                bool result = ApplySource_1_1(package);
                if (result)
                {
                    return listNatPolicy;
                }

                result = ApplySource_1_2(package);
                if (result)
                {
                    return listNatPolicy;
                }
   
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
