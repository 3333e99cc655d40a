/*
 * Decides whether a Junos destination NAT rule applies to one firewall policy and, when it does,
 * records a modified clone of that policy. ApplyNatByRuleSet tries ApplyDestination_1_1 and then
 * ApplyDestination_1_2. Each runs its matching predicate over source interface, source address,
 * destination address and service, and on success clones the policy, narrows its source addresses
 * through CalculateAddress, swaps in any central VIP as destination and hands the clone to
 * InsertNatPolicy. The address helpers turn IP literals, prefixes, ranges and pool entries into
 * named address objects registered in natBase, which also supplies pool definitions and the range
 * expansion the overlap checks use. CheckOverlap runs the same predicates, gated by the merge
 * depth set in the constructor, without building anything.
 */
using DalneTec.Model.Tuning;
using DalneTec.Utils;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DalneTec.Model.Tuning
{
    /// <summary>
    /// Works on the rule, policy and natBase members inherited from JOSDestinationNatHelper;
    /// ApplyNatByRuleSet returns the inherited listNatPolicy as its result.
    /// </summary>
    public class JOSDestinationNatHostHelper : JOSDestinationNatHelper
    {
        public JOSDestinationNatHostHelper(JunosDestinationNat nat, PolicyOrg policy, NATTuningBase Base)
            : base(nat, policy, Base)
        {
            // The destination NAT merge depth is read once here: CheckOverlap returns false for
            // Off, runs only the 1_1 predicate for Name, and runs both predicates for Content.
            natMergeDepth = natBase.JOSNatMergeDepth[JunOSNATType.DestinationNat];
        }

        /// <summary>
        /// Predicate for policies whose destination is "all"; every test must pass, in the order
        /// source interface, source address, destination, service. A null NAT source list counts as
        /// any source, while a non-null list matches when the policy source is "all", equals it as
        /// a list, or overlaps it by name or content. The destination test needs a rule destination
        /// and a policy destination containing "all", so this case never coincides with 1_2, whose
        /// CheckDstAddrOverlap rejects "all".
        /// </summary>
        private bool HostDestinationNat_Policy_1_1()
        {
            if (!CheckFromInterface())
            {
                return false;
            }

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

            if (!bSrcAddrMatch)
            {
                return false;
            }

            bool bDstAddrMatch = false;
            if (natDestination.DstAddr != null)
            {
                if (fwRule.listDstAddr.Contains("all"))
                {
                    bDstAddrMatch = true;
                }
            }

            if (!bDstAddrMatch)
            {
                return false;
            }

            // The service test starts as matched, so a rule with a null or empty protocol list
            // passes on any policy service; only a non-empty list calls CheckServiceOverlap.
            bool bServiceMatch = true;
            if (natDestination.Protocol != null && natDestination.Protocol.Count > 0)
            {
                bServiceMatch = CheckServiceOverlap();
            }

            if (!bServiceMatch)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Same source interface, source address and service tests as
        /// HostDestinationNat_Policy_1_1; only the destination test differs, requiring specific
        /// policy destinations that overlap the address built from the rule's translation pool.
        /// </summary>
        private bool HostDestinationNat_Policy_1_2()
        {
            if (!CheckFromInterface())
            {
                return false;
            }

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

            if (!bSrcAddrMatch)
            {
                return false;
            }

            bool bDstAddrMatch = false;
            // A null NAT destination leaves the match false, so rules without a destination never
            // pass here.
            if (natDestination.DstAddr != null)
            {
                bDstAddrMatch = CheckDstAddrOverlap();
            }

            if (!bDstAddrMatch)
            {
                return false;
            }

            bool bServiceMatch = true;
            if (natDestination.Protocol != null && natDestination.Protocol.Count > 0)
            {
                bServiceMatch = CheckServiceOverlap();
            }

            if (!bServiceMatch)
            {
                return false;
            }

            return true;
        }

        public string GenerateAddressIP(string strAddr)
        {
            string[] parts = strAddr.Split('/');

            if (parts.Length == 1)
            {
                if (!string.IsNullOrEmpty(strAddr) && TuningUtil.IsIPAddress(strAddr))
                {
                    Address addr = new Address();

                    addr.Name = "h-" + strAddr;

                    addr.Netmask = "255.255.255.255";
                    addr.IP = strAddr;

                    natBase.InsertNatAddressIP(addr.Name, addr);

                    return addr.Name;
                }
            }
            else if (parts.Length == 2)
            {
                int nLen = System.Convert.ToInt32(parts[1]);
                if (TuningUtil.IsIPAddress(parts[0]) && nLen >= 0 && nLen <= 32)
                {
                    if (nLen == 32)
                    {
                        Address addr = new Address();

                        addr.Name = "h-" + parts[0];

                        addr.IP = parts[0];
                        addr.Netmask = "255.255.255.255";

                        natBase.InsertNatAddressIP(addr.Name, addr);

                        return addr.Name;
                    }
                    else if (nLen == 0 && parts[0].Equals("0.0.0.0"))
                    {
                        return "all";
                    }
                    else
                    {
                        Address addr = new Address();

                        addr.Name = "n-" + parts[0] + "_" + System.Convert.ToString(nLen);

                        addr.IP = parts[0];
                        addr.Netmask = TuningUtil.LenToMask(nLen);

                        natBase.InsertNatAddressIP(addr.Name, addr);

                        return addr.Name;
                    }
                }
            }

            return "";
        }

        /// <summary>
        /// Applies GenerateAddressIP to each entry and drops entries that yield "", so rejected
        /// literals disappear without notice. A null or empty input gives an empty list; order
        /// follows the input and duplicates are kept.
        /// </summary>
        public List<string> GenerateAddressIPList(List<string> Addr)
        {
            List<string> addrsip = new List<string>();

            if (Addr != null && Addr.Count > 0)
            {
                foreach (string ip in Addr)
                {
                    string addrname = GenerateAddressIP(ip);

                    if (!string.IsNullOrEmpty(addrname))
                    {
                        addrsip.Add(addrname);
                    }
                }
            }

            return addrsip;
        }

        /// <summary>
        /// Tests whether any rule source address matches a policy source address by name or
        /// content. Literal types ("ip", "source-address") are first converted to address objects;
        /// name types ("address book", "source-address-name") are used as given; an empty type
        /// counts as a match; any other type leaves the list empty and returns false. A null
        /// SrcAddrType throws on Equals, which the catch logs and rethrows.
        /// </summary>
        public bool CheckSrcAddrOverlap()
        {
            try
            {
                List<string> natAddrs = new List<string>();

                if (natDestination.SrcAddrType.Equals("ip") || natDestination.SrcAddrType.Equals("source-address"))
                {
                    //IP
                    natAddrs = GenerateAddressIPList(natDestination.SrcAddr);
                }
                else if (natDestination.SrcAddrType.Equals("address book") || natDestination.SrcAddrType.Equals("source-address-name"))
                {
                    //Address

                    natAddrs = natDestination.SrcAddr;
                }
                else if (string.IsNullOrEmpty(natDestination.SrcAddrType))
                {
                    return true;
                }



                if (natAddrs.Contains("all"))
                {
                    return false;
                }

                // For each NAT address, name equality is tried before content comparison; the
                // first hit of either returns true.
                foreach (string naddr in natAddrs)
                {
                    if (CheckAddressName(naddr, fwRule.listSrcAddr))
                    {
                        return true;
                    }
                    else if (CheckAddressContent(naddr, fwRule.listSrcAddr))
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

        public string GenerateAddressRange(string strRange)
        {
            string address = "";
            string[] rangeparts = strRange.Split('-');
            if (rangeparts.Length == 2)
            {
                if (rangeparts[0] == rangeparts[1])
                {
                    Address addrip = new Address();

                    addrip.Name = "h-" + rangeparts[0];

                    addrip.IP = rangeparts[0];
                    addrip.Netmask = "255.255.255.255";

                    natBase.InsertNatAddressIP(addrip.Name, addrip);
                    address = addrip.Name;
                }
                else
                {
                    AddressRange range = new AddressRange();
                    range.Name = "range-" + strRange;
                    range.IPStart = rangeparts[0];
                    range.IPEnd = rangeparts[1];

                    natBase.InsertNatAddressRange(range.Name, range);
                    address = range.Name;
                }
            }

            return address;
        }

        /// <summary>
        /// Resolves the rule's translation pool, looked up by logical system and then by the pool
        /// name in TransDstAddr, into one address object name. ToType "port" or an empty ToType
        /// uses FromIP alone through GenerateAddressIP; "to" builds the FromIP-ToIP range through
        /// GenerateAddressRange. A missing pool, missing addresses or any other ToType gives "".
        /// </summary>
        private string ConvertJOSNatPoolToAddress()
        {
            NATTuningJunOS _natBase = natBase;

            if (_natBase.JOSDstNatPool.ContainsKey(natDestination.LogicalSystem) && _natBase.JOSDstNatPool[natDestination.LogicalSystem].ContainsKey(natDestination.TransDstAddr))
            {
                JOSDstNatPool natPool = _natBase.JOSDstNatPool[natDestination.LogicalSystem][natDestination.TransDstAddr];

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
                        string strrange = natPool.FromIP + "-" + natPool.ToIP;
                        return GenerateAddressRange(strrange);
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
        /// Destination test for HostDestinationNat_Policy_1_2. A policy destination of "all" fails
        /// at once, as does a rule whose translation is "off". For a pool translation, the pool's
        /// address must overlap some policy destination by content; any other translation type, or
        /// a pool that resolves to "", returns false.
        /// </summary>
        public bool CheckDstAddrOverlap()
        {
            try
            {
                if (fwRule.listDstAddr.Contains("all"))
                {                    
                    return false;
                }

                if (natDestination.TransDstAddrType == "off")
                {
                    ConverterManager.Instance.CurrentLogger.Debug("No pool defined for destination nat entry " + natDestination.nIndex);
                    return false;
                }

                if (natDestination.TransDstAddrType == "pool" && !string.IsNullOrEmpty(natDestination.TransDstAddr))
                {
                    string natAddr = ConvertJOSNatPoolToAddress();
                    if (!string.IsNullOrEmpty(natAddr))
                    {
                        return CheckAddressContent(natAddr, fwRule.listDstAddr);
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
        /// Returns true when the pool's translated port overlaps the policy services, or when the
        /// pool has no ToType. For ToType "port" with Port "8080" and protocols ["tcp"], the NAT
        /// side is one tcp range with destination 8080-8080 and source 0-65535; a null or empty
        /// protocol list yields both tcp and udp ranges. Other translation types, pools with no
        /// port, and pools not found return false.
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

                if (natDestination.TransDstAddrType == "pool" && !string.IsNullOrEmpty(natDestination.TransDstAddr)
                    && natBase.JOSDstNatPool.ContainsKey(natDestination.LogicalSystem) && natBase.JOSDstNatPool[natDestination.LogicalSystem].ContainsKey(natDestination.TransDstAddr))
                {
                    JOSDstNatPool natPool = natBase.JOSDstNatPool[natDestination.LogicalSystem][natDestination.TransDstAddr];
                    if (natPool.ToType == "port")
                    {
                        if (!string.IsNullOrEmpty(natPool.Port))
                        {
                            // Protocols other than tcp and udp add nothing, so a list like
                            // ["icmp"] leaves listSrv empty and the method returns false.
                            List<ServiceValueRange> listSrv = new List<ServiceValueRange>();
                            if (natDestination.Protocol != null && natDestination.Protocol.Count > 0)
                            {
                                // When the protocol list holds both tcp and udp, both are
                                // tested.
                                if (natDestination.Protocol.Contains("tcp"))
                                {
                                    ServiceValueRange range = new ServiceValueRange();
                                    range.strDstPortRange = natPool.Port + "-" + natPool.Port;
                                    range.strSrcPortRange = "0-65535";
                                    range.strType = "tcp";

                                    listSrv.Add(range);
                                }
                                if (natDestination.Protocol.Contains("udp"))
                                {
                                    ServiceValueRange range = new ServiceValueRange();
                                    range.strDstPortRange = natPool.Port + "-" + natPool.Port;
                                    range.strSrcPortRange = "0-65535";
                                    range.strType = "udp";

                                    listSrv.Add(range);
                                }
                            }
                            else
                            {
                                ServiceValueRange TCPrange = new ServiceValueRange();
                                TCPrange.strDstPortRange = natPool.Port + "-" + natPool.Port;
                                TCPrange.strSrcPortRange = "0-65535";
                                TCPrange.strType = "tcp";

                                listSrv.Add(TCPrange);

                                ServiceValueRange UDPrange = new ServiceValueRange();
                                UDPrange.strDstPortRange = natPool.Port + "-" + natPool.Port;
                                UDPrange.strSrcPortRange = "0-65535";
                                UDPrange.strType = "udp";

                                listSrv.Add(UDPrange);
                            }

                            List<ServiceValueRange> natPolicyServiceList = new List<ServiceValueRange>();
                            // Each policy service name is expanded into range form by the firewall
                            // service collection; an empty policy service list ends in false.
                            foreach (string strservice in fwRule.listService)
                            {
                                natPolicyServiceList.AddRange(natBase._FWServiceCollections.GetRangeFormatService(strservice));
                            }

                            if (listSrv.Count > 0 && natPolicyServiceList.Count > 0)
                            {
                                // Any positive overlap count is enough; the port does not need to
                                // be fully contained in the policy services.
                                int noverlap = TuningUtil.CheckListServiceOverlap(listSrv, natPolicyServiceList);
                                if (noverlap > 0)
                                {
                                    return true;
                                }
                            }
                        }                        
                    }
                    else if (string.IsNullOrEmpty(natPool.ToType))
                    {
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

        /// <summary>
        /// Reports whether this rule would apply to the policy, without cloning or inserting
        /// anything. Off depth returns false, as does restricted address matching with a policy
        /// destination of "all", so under restricted matching only the 1_2 case can succeed. Name
        /// runs HostDestinationNat_Policy_1_1 only; Content also tries
        /// HostDestinationNat_Policy_1_2.
        /// </summary>
        public override bool CheckOverlap()
        {
            try
            {
                if (natMergeDepth == NATMergeDepth.Off)
                {
                    return false;
                }

                bool bRestrictedAddressMatch = ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch;
                if (bRestrictedAddressMatch && fwRule.listDstAddr.Contains("all"))
                {
                    return false;
                }

                bool bRet;
                if (natMergeDepth == NATMergeDepth.Name || natMergeDepth == NATMergeDepth.Content)
                {
                    bRet = HostDestinationNat_Policy_1_1();
                    if (bRet)
                    {
                        return true;
                    }

                    if (natMergeDepth == NATMergeDepth.Content)
                    {
                        bRet = HostDestinationNat_Policy_1_2();
                        if (bRet)
                        {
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
        /// Decides whether one NAT address and the policy addresses nest, comparing them as ranges
        /// from the firewall address collection. bUseNatAddr true means the NAT address lies inside
        /// the policy set and is kept; false means the policy addresses lie inside it and are used
        /// instead. With one overlap interval, equality with the NAT's first range proves NAT
        /// containment, and equality with a single policy range proves policy containment. With
        /// several intervals, the merged intervals are checked against the NAT's first range, and
        /// then the policy ranges by name. Only the NAT's first range is compared.
        /// </summary>
        public bool CheckAddressFullInclusive(string strAddr, List<string> listPolicyAddr, NATTuningBase natBase, out bool bUseNatAddr)
        {
            try
            {
                // The out parameter must be set on every path; it stays true when the method
                // returns false, and CalculateAddressContent ignores it then.
                bUseNatAddr = true;

                List<string> natAddresd = natBase._FWAddressCollections.GetRangeFormatAddress(strAddr);

                List<string> policyAddresd = new List<string>();

                foreach (string policyAddr in listPolicyAddr)
                {
                    List<string> strpolicyrange = natBase._FWAddressCollections.GetRangeFormatAddress(policyAddr);
                    policyAddresd.AddRange(strpolicyrange);
                }

                List<string> Intervals = TuningUtil.GetListRangeOverlap(natAddresd, policyAddresd, true);
                if (Intervals.Count == 0)
                {
                    return false;
                }
                else if (Intervals.Count == 1)
                {
                    if (natAddresd[0] == Intervals[0])
                    {
                        bUseNatAddr = true;
                        return true;
                    }
                    else if (policyAddresd.Count == 1 && policyAddresd[0] == Intervals[0])
                    {
                        bUseNatAddr = false;
                        return true;
                    }
                }
                else if (Intervals.Count > 1)
                {
                    List<string> newIntervals = TuningUtil.MergeListRangeOverlap(Intervals);

                    if (newIntervals.Count > 0)
                    {
                        foreach (string strinterval in newIntervals)
                        {
                            string strMatch = TuningUtil.GetRangeOverlap(strinterval, natAddresd[0], true);
                            if (natAddresd[0].Equals(strMatch))
                            {
                                bUseNatAddr = true;
                                return true;
                            }
                        }
                    }
                    // Reached when no merged interval covers the NAT range: if every policy range
                    // string also appears among the intervals, the policy side counts as
                    // contained.
                    List<string> newNameIntervals = TuningUtil.GetListNameOverlap(policyAddresd, Intervals);

                    if (newNameIntervals.Count == policyAddresd.Count)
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

        /// <summary>
        /// Returns true when any range of the NAT address meets any policy range, containment
        /// included; CalculateAddressContent calls it only after CheckAddressFullInclusive fails,
        /// so there it means a partial overlap.
        /// </summary>
        public bool CheckAddressPartialOverlap(string strAddr, List<string> listPolicyAddr, NATTuningBase natBase)
        {
            try
            {
                List<string> natAddresd = natBase._FWAddressCollections.GetRangeFormatAddress(strAddr);

                List<string> policyAddresd = new List<string>();

                foreach (string policyAddr in listPolicyAddr)
                {
                    List<string> strpolicyrange = natBase._FWAddressCollections.GetRangeFormatAddress(policyAddr);
                    policyAddresd.AddRange(strpolicyrange);
                }

                List<string> Intervals = TuningUtil.GetListRangeOverlap(natAddresd, policyAddresd, true);
                if (Intervals.Count == 0)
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
        /// Builds the address list a NAT policy should use from the parts of each NAT address that
        /// the policy addresses cover. For each NAT address, full inclusion adds either the NAT
        /// address or all policy addresses; partial overlap adds each overlap interval, reusing the
        /// policy name whose range equals it and otherwise creating a range object; no overlap adds
        /// only a debug line. The result is not de-duplicated, so several NAT addresses contained
        /// in the same policy set each append the whole policy list.
        /// </summary>
        public List<string> CalculateAddressContent(List<string> listNatAddr, List<string> listPolicyAddr, NATTuningBase natBase)
        {
            try
            {
                List<string> listAddr = new List<string>();
                //check full inclusive, either subnet overlap
                foreach (string strNatAddr in listNatAddr)
                {
                    bool bUseNatAddr = true;
                    if (CheckAddressFullInclusive(strNatAddr, listPolicyAddr, natBase, out bUseNatAddr))
                    {
                        string strpolicys = string.Join(",", listPolicyAddr.ToArray());

                        ConverterManager.Instance.CurrentLogger.Debug("Detect address full inclusive between nat address " + strNatAddr + " and policy address " + strpolicys);

                        if (bUseNatAddr)
                        {
                            listAddr.Add(strNatAddr);
                        }
                        else
                        {
                            listAddr.AddRange(listPolicyAddr);
                        }
                    }
                    else if (CheckAddressPartialOverlap(strNatAddr, listPolicyAddr, natBase))
                    {
                        string strpolicys = string.Join(",", listPolicyAddr.ToArray());
                        ConverterManager.Instance.CurrentLogger.Debug("Detect address partial overlap between nat address " + strNatAddr + " and policy address " + strpolicys);
                        //Detect all address that fit into nat addr content
                        List<string> natAddresd = natBase._FWAddressCollections.GetRangeFormatAddress(strNatAddr);

                        // Maps each range back to the first policy name that produced it, so an
                        // interval identical to a policy's own range keeps that name instead of
                        // generating a new object.
                        Dictionary<string, string> policyrangeToname = new Dictionary<string, string>();

                        List<string> policyRanges = new List<string>();

                        foreach (string policyAddr in listPolicyAddr)
                        {
                            List<string> statddresd = natBase._FWAddressCollections.GetRangeFormatAddress(policyAddr);

                            foreach (string strrange in statddresd)
                            {
                                if (!policyrangeToname.ContainsKey(strrange))
                                    policyrangeToname.Add(strrange, policyAddr);

                                policyRanges.Add(strrange);

                            }
                        }

                        List<string> Intervals = TuningUtil.GetListRangeOverlap(natAddresd, policyRanges, true);
                        if (Intervals.Count > 0)
                        {                            
                            
                            foreach (string strrange in Intervals)
                            {
                                
                                if (policyrangeToname.ContainsKey(strrange))
                                {
                                    listAddr.Add(policyrangeToname[strrange]);
                                }
                                else
                                {
                                    // An interval that is only part of a policy range becomes a
                                    // new object registered through natBase, a host object when
                                    // both ends are equal.
                                    string addr = GenerateAddressRange(strrange);
                                    listAddr.Add(addr);
                                }                                
                            }
                        }

                    }
                    else
                    {
                        string strpolicys = string.Join(",", listPolicyAddr.ToArray());
                        ConverterManager.Instance.CurrentLogger.Debug("Detect address no overlap between nat address " + strNatAddr + " and policy address " + strpolicys);
                    }
                }

                return listAddr;
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Intersects NAT addresses with policy addresses and returns the list the cloned policy
        /// should carry. "all" on either side returns the other side, and equal lists return the
        /// policy list. Otherwise both sides are flattened through FlatAddress and compared by
        /// name: all policy members shared returns the policy list, all NAT members shared returns
        /// the NAT list, otherwise the shared names plus a content comparison of the leftovers. For
        /// example, NAT A, B and policy B, C share B, and CalculateAddressContent on A and C is
        /// appended. With no shared names, the whole flattened lists are compared by content, and
        /// the result can be empty.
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

                List<string> NatAddress = new List<string>();

                foreach (string strNatAddress in NatAddr)
                {
                    // Names that flatten to nothing are skipped and take no part in either
                    // comparison.
                    List<string> fullnatAddr = natBase._FWAddressCollections.FlatAddress(strNatAddress);
                    
                    if (fullnatAddr.Count > 0)
                    {
                        NatAddress.AddRange(fullnatAddr);
                    }
                    
                }

                List<string> FWAddress = new List<string>();

                foreach (string strFWAddress in PolicyAddr)
                {
                    List<string> fullfwAddr = natBase._FWAddressCollections.FlatAddress(strFWAddress);
                    
                    if (fullfwAddr.Count > 0)
                    {
                        FWAddress.AddRange(fullfwAddr);
                    }
                }

                List<string> overlapList = TuningUtil.GetListNameOverlap(FWAddress, NatAddress);

                if (overlapList.Count > 0)
                {
                    if (overlapList.Count == FWAddress.Count)
                    {
                        return PolicyAddr;
                    }
                    else if(overlapList.Count == NatAddress.Count)
                    {
                        return NatAddr;
                    }
                    else
                    {
                        //new address
                        List<string> newAddNatAddr = new List<string>();
                        List<string> newAddPolicyAddr = new List<string>();

                        foreach (string al in NatAddress)
                        {                            
                            if (!overlapList.Contains(al))
                            {
                                newAddNatAddr.Add(al);
                            }                            
                        }

                        foreach(string fa in FWAddress)
                        {
                            if (!overlapList.Contains(fa))
                            {
                                newAddPolicyAddr.Add(fa);
                            }
                        }

                        // When one side has nothing left over, only the shared names are returned.
                        if(newAddNatAddr.Count > 0 && newAddPolicyAddr.Count > 0)
                        {
                            List<string> newList = CalculateAddressContent(newAddNatAddr, newAddPolicyAddr, natBase);
                            if(newList.Count > 0)
                            {
                                overlapList.AddRange(newList);
                            }
                        }
                    }
                }
                else
                { 
                    List<string> newList = CalculateAddressContent(NatAddress, FWAddress, natBase);
                    if (newList.Count > 0)
                    {
                        overlapList.AddRange(newList);
                    }
                }

                return overlapList;
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// When HostDestinationNat_Policy_1_1 matches, builds a clone of the policy and hands it to
        /// InsertNatPolicy; returns the match result. Source addresses are narrowed only when both
        /// sides are specific and differ: literal sources are first turned into address objects, a
        /// lone "any-ipv4" name appends "all" to the existing list, and other names are intersected
        /// as given. Other SrcAddrType values leave the source list as cloned. A central VIP, when
        /// present, replaces every destination.
        /// </summary>
        public bool ApplyDestination_1_1(string package)
        {
            bool bRet = HostDestinationNat_Policy_1_1();

            if (bRet)
            {
                PolicyOrg natpolicy = fwRule.Clone();

                if (natDestination.SrcAddr != null)
                {
                    if (!natpolicy.listSrcAddr.Contains("all") && !TuningUtil.ListEqual(natpolicy.listSrcAddr, natDestination.SrcAddr))
                    {
                        if (natDestination.SrcAddrType.Equals("source-address"))
                        {
                            List<string> natIPAddr = GenerateAddressIPList(natDestination.SrcAddr);
                            natpolicy.listSrcAddr = CalculateAddress(natIPAddr, natpolicy.listSrcAddr);
                        }
                        else if (natDestination.SrcAddrType.Equals("source-address-name"))
                        {
                            if (natDestination.SrcAddr.Count == 1 && natDestination.SrcAddr[0] == "any-ipv4")
                            {
                                natpolicy.listSrcAddr.Add("all");
                            }
                            else
                            {
                                natpolicy.listSrcAddr = CalculateAddress(natDestination.SrcAddr, natpolicy.listSrcAddr);
                            }
                        }
                    }
                }

                if (natDestination.CentralVIPItem != null)
                {
                    natpolicy.listDstAddr.Clear();
                    natpolicy.listDstAddr.Add(natDestination.CentralVIPItem.Name);
                }

                natpolicy.UpdateNATType(false, true, SNATType.Non);

                // The generated comment keeps the policy's own comment and adds the rule name, so
                // the clone shows where it came from.
                natpolicy.strAutoGenComment = fwRule.strComment + " applied by destination nat rule " + natDestination.RuleName;

                // The clone is inserted under the policy's original name, fwRule.strOrigName.
                InsertNatPolicy(package, fwRule.strOrigName, natpolicy);
            }

            return bRet;
        }

        /// <summary>
        /// Same steps as ApplyDestination_1_1, but gated by HostDestinationNat_Policy_1_2, that is,
        /// for policies with specific destinations that overlap the translation pool.
        /// </summary>
        public bool ApplyDestination_1_2(string package)
        {
            bool bRet = HostDestinationNat_Policy_1_2();
            if (bRet)
            {
                PolicyOrg natpolicy = fwRule.Clone();

                if (natDestination.SrcAddr != null)
                {
                    if (!natpolicy.listSrcAddr.Contains("all") && !TuningUtil.ListEqual(natpolicy.listSrcAddr, natDestination.SrcAddr))
                    {
                        if (natDestination.SrcAddrType.Equals("source-address"))
                        {
                            List<string> natIPAddr = GenerateAddressIPList(natDestination.SrcAddr);
                            natpolicy.listSrcAddr = CalculateAddress(natIPAddr, natpolicy.listSrcAddr);
                        }
                        else if (natDestination.SrcAddrType.Equals("source-address-name"))
                        {
                            if (natDestination.SrcAddr.Count == 1 && natDestination.SrcAddr[0] == "any-ipv4")
                            {
                                natpolicy.listSrcAddr.Add("all");
                            }
                            else
                            {
                                natpolicy.listSrcAddr = CalculateAddress(natDestination.SrcAddr, natpolicy.listSrcAddr);
                            }
                        }
                    }
                }

                if (natDestination.CentralVIPItem != null)
                {
                    natpolicy.listDstAddr.Clear();
                    natpolicy.listDstAddr.Add(natDestination.CentralVIPItem.Name);
                }

                natpolicy.UpdateNATType(false, true, SNATType.Non);

                natpolicy.strAutoGenComment = fwRule.strComment + " applied by destination nat rule " + natDestination.RuleName;

                InsertNatPolicy(package, fwRule.strOrigName, natpolicy);
            }

            return bRet;
        }

        

        /// <summary>
        /// Tries the "all"-destination case first and the pool-overlap case only if that fails, so
        /// at most one Apply step inserts per call. listNatPolicy is returned either way, unchanged
        /// when neither matches. Unlike CheckOverlap, this method does not consult merge depth.
        /// </summary>
        public List<PolicyOrg> ApplyNatByRuleSet(string package)
        {
            try
            {
                bool bRet = ApplyDestination_1_1(package);
                if (bRet)
                {
                    return listNatPolicy;
                }

                bRet = ApplyDestination_1_2(package);
                if (bRet)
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
