/*
 * Matches one source NAT rule (natSource) against one firewall policy (fwRule). When they overlap,
 * it writes a policy that carries the rule's source translation. CheckOverlap and the two
 * HostSourceNat_Policy tests decide the match from interfaces, addresses and services.
 * ApplyNatByRuleSet runs the two case tests again itself, 1.1 before 1.2, then narrows addresses
 * and services and picks the translation kind. Helper methods turn raw IPs, ranges, ports and
 * pools into named objects stored in natBase through its Insert methods, and the same input always
 * yields the same name. Results go into a clone passed to InsertNatPolicy or change fwRule in
 * place.
 */
using System;
using System.Collections.Generic;

using DalneTec.Model;
using DalneTec.Utils;

namespace DalneTec.Model.Tuning
{
    /// <summary>
    /// Apart from their arguments and ConverterManager's current job and logger, the methods read
    /// state declared in the base class: natSource, fwRule, natBase, natMergeDepth, UseCentralNat
    /// and listNatPolicy, along with its interface, address and service checks.
    /// </summary>
    public class JOSHostSourceNatHelper : JOSSourceNatHelper
    {
        public JOSHostSourceNatHelper(JunosSourceNat nat, PolicyOrg policy, NATTuningBase Base)
            : base(nat, policy, Base)
        {
            // The merge depth for source NAT is fixed when the helper is built. CheckOverlap
            // returns false at Off and only runs its tests at Name or Content.
            natMergeDepth = natBase.JOSNatMergeDepth[JunOSNATType.SourceNat];
        }

        private bool CompareStaticNatRule(string strHostIP)
        {
            // A logical system with no static NAT table gives false instead of a failed lookup.
            if (!natBase.JOSStatic.ContainsKey(natSource.LogicalSystem))
            {
                return false;
            }
            
            foreach (JunosStaticNat nat in natBase.JOSStatic[natSource.LogicalSystem])
            {
                if (nat.TransDstAddrType == "ip")
                {
                    string[] testArray = nat.TransDstAddr.Split('/');

                    if (testArray.Length == 2 && strHostIP == testArray[0] && testArray[1] == "32")
                    {
                       return true;
                    }
                }
            }
            return false;
        }

        private bool StaticSourceAddress()
        {
            int TotalAddress = 0;
            int MatchStaticAddress = 0;

            // "all" is not a host list, so it can never be fully covered by static rules.
            if (fwRule.listSrcAddr.Contains("all"))
            {
                return false;
            }

            foreach (string strAddr in fwRule.listSrcAddr)
            {
                // Each name becomes a list of "start-end" strings. A name that resolves to nothing
                // adds to neither counter.
                List<string> range = natBase._FWAddressCollections.GetRangeFormatAddress(strAddr);
                if (range.Count > 0)
                {
                    TotalAddress += range.Count;
                    foreach (string strRange in range)
                    {
                        string[] test = strRange.Split('-');
                        if (test.Length == 2 && test[0] == test[1])
                        {
                            if (CompareStaticNatRule(test[0]))
                            {
                                MatchStaticAddress++;
                            }
                        }
                    }
                }
            }
            // Both counters stay 0 when the source list is empty or no address resolves to a
            // range, so that case returns false.
            if (TotalAddress > 0 && TotalAddress == MatchStaticAddress)
            {
                return true;
            }
            return false;            
        }

        /******************************************
        Junos SourceNat Single Host IP
        1. Src Mapped ExtIP
        1.1 Src Policy add rule not overlap zone pairs
        1.2 Src Policy add rule overlap zone pairs

        *******************************************/
        public string GenerateAddressIP(string strAddr)
        {
            string[] addr = strAddr.Split('/');

            if (addr.Length == 1)
            {
                if (!string.IsNullOrEmpty(strAddr) && TuningUtil.IsIPAddress(strAddr))
                {
                    Address addrip = new Address();
                    addrip.Name = "h-" + strAddr;
                    addrip.Netmask = "255.255.255.255";
                    addrip.IP = strAddr;

                    natBase.InsertNatAddressIP(addrip.Name, addrip);

                    return addrip.Name;
                }
            }
            else if (addr.Length == 2)
            {
                // A prefix that isn't a number makes Convert.ToInt32 throw a FormatException,
                // which is not caught in this method.
                int prefix = Convert.ToInt32(addr[1]);
                if (TuningUtil.IsIPAddress(addr[0]) && prefix >= 0 && prefix <= 32)
                {
                    if (prefix == 32)
                    {
                        Address newAddr = new Address();
                        newAddr.Name = "h-" + addr[0];
                        newAddr.IP = addr[0];
                        newAddr.Netmask = "255.255.255.255";
                        natBase.InsertNatAddressIP(newAddr.Name, newAddr);

                        return newAddr.Name;
                    }
                    else if (prefix == 0 && addr[0].Equals("0.0.0.0"))
                    {
                        return "all";
                    }
                    else
                    {
                        Address newAddr = new Address();
                        newAddr.Name = "n-" + addr[0] + "_" + Convert.ToString(prefix);
                        newAddr.IP = addr[0];
                        newAddr.Netmask = TuningUtil.LenToMask(prefix);

                        natBase.InsertNatAddressIP(newAddr.Name, newAddr);

                        return newAddr.Name;
                    }
                }
            }
            return "";
        }

        /// <summary>
        /// Output order follows the input. Entries that GenerateAddressIP rejects are dropped
        /// without notice, and a null or empty input gives an empty list rather than null.
        /// </summary>
        public List<string> GenerateAddressIPList(List<string> Addr)
        {
            List<string> listAddr = new List<string>();

            if (Addr != null && Addr.Count > 0)
            {
                foreach (string addr in Addr)
                {
                    string strAddr = GenerateAddressIP(addr);
                    if (!string.IsNullOrEmpty(strAddr))
                    {
                        listAddr.Add(strAddr);
                    }
                }
            }
            return listAddr;
        }

        /// <summary>
        /// For type "ip", the rule's source names come from GenerateAddressIPList; for "address
        /// book" they are used as they stand. Any other type leaves the list empty, so the result
        /// is false. "all" on the rule side matches at once. Otherwise the first rule name that
        /// CheckAddressName or CheckAddressContent finds in fwRule's source list gives true.
        /// Exceptions are logged and rethrown.
        /// </summary>
        public bool CheckSrcAddrOverlap()
        {
            try
            {
                List<string> srcList = new List<string>();

                if (natSource.SrcAddrType.Equals("ip"))
                {
                    srcList = GenerateAddressIPList(natSource.SrcAddr);
                }
                else if (natSource.SrcAddrType.Equals("address book"))
                {
                    srcList = natSource.SrcAddr;
                }

                if (srcList.Contains("all"))
                {
                    return true;
                }

                foreach (string addr in srcList)
                {
                    if (CheckAddressName(addr, fwRule.listSrcAddr)) { return true; }
                    else if (CheckAddressContent(addr, fwRule.listSrcAddr)) { return true; }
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
                List<string> dstList = new List<string>();

                if (natSource.DstAddrType.Equals("ip"))
                {
                    if (natSource.DstAddr.Count == 1 && natSource.DstAddr[0] == "0.0.0.0/0")
                    {
                        return true;
                    }
                    dstList = GenerateAddressIPList(natSource.DstAddr);
                }
                else if (natSource.DstAddrType.Equals("address book"))
                {
                    dstList = natSource.DstAddr;
                }

                if (dstList.Contains("all") || dstList == null || dstList.Count == 0)
                {
                    return true;
                }

                foreach (string addr in dstList)
                {
                    if (CheckAddressName(addr, fwRule.listDstAddr)) { return true; }
                    else if (CheckAddressContent(addr, fwRule.listDstAddr)) { return true; }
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
        /// A NAT rule with no protocol and no port matches every policy. Otherwise the result is
        /// true when the rule's protocols and port overlap one of the policy's services. An empty
        /// service list, or one with only empty names, gives false.
        /// </summary>
        public bool CheckServiceOverlap()
        {
            bool bChk = false;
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
                List<ServiceValueRange> listPolicyRange = new List<ServiceValueRange>();
                foreach (string tmp in fwRule.listService)
                {
                    if (!string.IsNullOrEmpty(tmp))
                    {
                        // Only "ANY", "any" and "ALL" are taken as wildcards. Other spellings such
                        // as "all" are resolved by name through GetRangeFormatService.
                        if (tmp.Equals("ANY") || tmp.Equals("any") || tmp.Equals("ALL"))
                        {
                            return true;
                        }
                        else
                        {
                            listPolicyRange.AddRange(natBase._FWServiceCollections.GetRangeFormatService(tmp));
                        }
                    }
                }
                bChk = TuningUtil.CheckListServiceOverlap(listNatRange, listPolicyRange) > 0;
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Junos Source Nat Policy Check Failed: " + ex.Message);
                throw ex;
            }
            return bChk;
        }

        /// <summary>
        /// Case 1.1 requires "all" in the policy's source. Both interface checks must pass first.
        /// Then the destination must fit and, when the rule lists protocols, the services must
        /// overlap.
        /// </summary>
        private bool HostSourceNat_Policy_1_1()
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

            // Destination tests run cheapest first. A rule with no destination list fits any
            // policy; next comes a policy destination of "all", then identical name lists via
            // ListEqual, and only then the content check in CheckDstAddrOverlap.
            bool bchkAddr = false;
            if (natSource.DstAddr != null)
            {
                if (fwRule.listDstAddr.Contains("all"))
                {
                    bchkAddr = true;
                }
                else if (TuningUtil.ListEqual(fwRule.listDstAddr, natSource.DstAddr))
                {
                    bchkAddr = true;
                }
                else if (CheckDstAddrOverlap())
                {
                    bchkAddr = true;
                }
            }
            else
            {
                bchkAddr = true;
            }

            if (!bchkAddr)
            {
                return false;
            }


            // The service test depends on Protocol alone. A rule with a DstPort but a null or
            // empty Protocol list passes without calling CheckServiceOverlap.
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
        /// Case 1.2 is the same as 1.1 except for the source. Instead of requiring "all" in the
        /// policy's source, the rule's source must overlap it through CheckSrcAddrOverlap.
        /// </summary>
        private bool HostSourceNat_Policy_1_2()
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


            bool bchkAddr = false;
            if (natSource.DstAddr != null)
            {
                if (fwRule.listDstAddr.Contains("all"))
                {
                    bchkAddr = true;
                }
                else if (TuningUtil.ListEqual(fwRule.listDstAddr, natSource.DstAddr))
                {
                    bchkAddr = true;
                }
                else if (CheckDstAddrOverlap())
                {
                    bchkAddr = true;
                }
            }
            else
            {
                bchkAddr = true;
            }

            if (!bchkAddr)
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
        /// Decides whether the rule should be merged into this policy. The tests run in a fixed
        /// order: merge depth, the restricted-match job setting, the static-NAT host check, then
        /// case 1.1 and case 1.2. Exceptions are logged and rethrown.
        /// </summary>
        public override bool CheckOverlap()
        {
            try
            {
                if (natMergeDepth == NATMergeDepth.Off)
                {
                    return false;
                }

                // With RestrictedAddressMatch on, a policy whose source is "all" is rejected here.
                // Case 1.1, which requires that source, can therefore only match in this method
                // when the setting is off.
                bool bNatSrcAnyTranslation = ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch;

                if (bNatSrcAnyTranslation == true && fwRule.listSrcAddr.Contains("all"))
                {
                    return false;
                }

                // Any depth other than Off, Name or Content also ends in false.
                if (natMergeDepth == NATMergeDepth.Name || natMergeDepth == NATMergeDepth.Content)
                {
                    bool bRes;
                    // This check runs first and has a side effect. When every source host is a
                    // static NAT target, fwRule itself is switched to interface source NAT and
                    // false is returned, so neither case 1.1 nor 1.2 is tried.
                    bRes = StaticSourceAddress();
                    if (bRes)
                    {

                        fwRule.UpdateNATType(true, false, SNATType.Interface);
                        return false;
                    }

                    bRes = HostSourceNat_Policy_1_1();
                    if (bRes)
                    {
                        return true;
                    }

                    bRes = HostSourceNat_Policy_1_2();
                    if (bRes)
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
        /// Marks natpolicy as IP-pool source NAT and replaces its pool-name list with a new empty
        /// one. It then fills that list from the pool named by natSource.TransSrcAddr in the rule's
        /// logical system. If the logical system or the pool is missing, the policy keeps the
        /// IP-pool type with no pool names.
        /// </summary>
        public void GenerateIPPool(PolicyOrg natpolicy)
        {
            natpolicy.UpdateNATType(true, false, SNATType.IPPool);

            natpolicy.listPoolName = new List<string>();

            if (natBase.JOSSrcNatPool.ContainsKey(natSource.LogicalSystem))
            {
                Dictionary<string, JOSSrcNatPool> pool = natBase.JOSSrcNatPool[natSource.LogicalSystem];

                if (pool.ContainsKey(natSource.TransSrcAddr))
                {
                    JOSSrcNatPool srcPool = pool[natSource.TransSrcAddr];

                    if (srcPool.AddrType.Equals("list"))
                    {
                        int i = 1;
                        foreach (string addrPool in srcPool.Network)
                        {
                            string[] arrayPool = addrPool.Split('/');
                            if (arrayPool.Length == 2)
                            {
                                // As in GenerateAddressIP, a non-numeric prefix here makes
                                // Convert.ToInt32 throw.
                                int prefix = Convert.ToInt32(arrayPool[1]);
                                string mask = TuningUtil.LenToMask(prefix);
                                string range = TuningUtil.GetIPRange(arrayPool[0], mask);

                                string[] iprange = range.Split('-');
                                if (iprange.Length == 2)
                                {
                                    IPPool tmpPool = new IPPool();
                                    if (srcPool.Network.Count == 1)
                                    {
                                        tmpPool.Name = srcPool.Name;
                                    }
                                    else if (srcPool.Network.Count > 1)
                                    {
                                        tmpPool.Name = srcPool.Name + "_" + Convert.ToString(i++);
                                    }

                                    tmpPool.StartIP = iprange[0];
                                    tmpPool.EndIP = iprange[1];
                                    tmpPool.Type = "overload";

                                    natBase.InsertNatIPPool(tmpPool.Name, tmpPool);
                                    natpolicy.listPoolName.Add(tmpPool.Name);
                                }
                            }
                        }
                    }
                    else if (srcPool.AddrType.Equals("to"))
                    {
                        // A "to" pool becomes one pool from FromIP to ToIP, with any "/len" suffix
                        // dropped. An address written without a slash leaves that end of the pool
                        // unset.
                        IPPool tmpPool = new IPPool();
                        tmpPool.Name = srcPool.Name;
                        tmpPool.Type = "overload";

                        string[] fromipprefix = srcPool.FromIP.Split('/');
                        if (fromipprefix.Length == 2)
                        {
                            tmpPool.StartIP = fromipprefix[0];
                        }
                        string[] toipprefix = srcPool.ToIP.Split('/');
                        if (toipprefix.Length == 2)
                        {
                            tmpPool.EndIP = toipprefix[0];
                        }

                        natBase.InsertNatIPPool(tmpPool.Name, tmpPool);
                        natpolicy.listPoolName.Add(tmpPool.Name);
                    }
                }
            }
        }

        public string GenerateAddressRange(string strRange)
        {
            string strName = "";

            string[] iprange = strRange.Split('-');
            if (iprange.Length == 2)
            {
                if (iprange[0] == iprange[1])
                {
                    Address newAddr = new Address();
                    newAddr.Name = "h-" + iprange[0];
                    newAddr.IP = iprange[0];
                    newAddr.Netmask = "255.255.255.255";
                    natBase.InsertNatAddressIP(newAddr.Name, newAddr);

                    strName = newAddr.Name;
                }
                else
                {
                    AddressRange range = new AddressRange();
                    range.Name = "range-" + strRange;
                    range.IPStart = iprange[0];
                    range.IPEnd = iprange[1];

                    natBase.InsertNatAddressRange(range.Name, range);

                    strName = range.Name;
                }
            }
            return strName;
        }

        /// <summary>
        /// Tells whether one side of the overlap lies entirely inside the other. bUseNatAddr says
        /// which side's names to keep: true keeps the NAT address, false keeps the policy
        /// addresses. Only the first range of the NAT address, NatRange[0], is tested for
        /// containment. The natBase parameter hides the inherited field, so lookups here use the
        /// instance passed in.
        /// </summary>
        public bool CheckAddressFullInclusive(string strAddr, List<string> listPolicyAddr, NATTuningBase natBase, out bool bUseNatAddr)
        {
            try
            {
                // An out parameter must be set on every path, so it starts as true. The paths that
                // return false leave it true.
                bUseNatAddr = true;
                List<string> NatRange = natBase._FWAddressCollections.GetRangeFormatAddress(strAddr);

                List<string> PlyRange = new List<string>();
                foreach (string p in listPolicyAddr)
                {
                    List<string> range = natBase._FWAddressCollections.GetRangeFormatAddress(p);
                    PlyRange.AddRange(range);
                }

                List<string> overlap = TuningUtil.GetListRangeOverlap(NatRange, PlyRange, true);
                if (overlap.Count == 0)
                {
                    return false;
                }
                else if (overlap.Count == 1)
                {
                    // With one overlap entry, there are two ways to match. If the entry equals
                    // NatRange[0], the NAT range lies wholly inside the policy. If the policy has
                    // exactly one range and that range equals the entry, the policy lies wholly
                    // inside the NAT address. Any other single entry falls through to false.
                    if (NatRange[0] == overlap[0])
                    {
                        bUseNatAddr = true;
                        return true;
                    }
                    else if (PlyRange.Count == 1 && PlyRange[0] == overlap[0])
                    {
                        bUseNatAddr = false;
                        return true;
                    }
                }
                else if (overlap.Count > 1)
                {

                    // With several overlap pieces, they are first merged by MergeListRangeOverlap.
                    // The NAT side counts as contained when overlapping any merged range with
                    // NatRange[0] gives back NatRange[0] unchanged.
                    List<string> merge = TuningUtil.MergeListRangeOverlap(overlap);
                    if (merge.Count > 0)
                    {
                        foreach (string s in merge)
                        {
                            string test = TuningUtil.GetRangeOverlap(s, NatRange[0], true);
                            if (NatRange[0].Equals(test))
                            {
                                bUseNatAddr = true;
                                return true;
                            }
                        }
                    }

                    // Otherwise the policy side counts as contained when every policy range
                    // appears among the overlap pieces. This is checked by comparing the count
                    // from GetListNameOverlap with PlyRange.Count.
                    List<string> Names = TuningUtil.GetListNameOverlap(PlyRange, overlap);
                    if (Names.Count == PlyRange.Count)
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
        /// Resolves both sides to ranges, as CheckAddressFullInclusive does, and reports whether
        /// they share anything. CalculateAddressContent only calls it after the full-inclusion test
        /// failed, so there a true result means a partial overlap.
        /// </summary>
        public bool CheckAddressPartialOverlap(string strAddr, List<string> listPolicyAddr, NATTuningBase natBase)
        {
            try
            {
                List<string> NatRange = natBase._FWAddressCollections.GetRangeFormatAddress(strAddr);

                List<string> PlyRange = new List<string>();
                foreach (string p in listPolicyAddr)
                {
                    PlyRange.AddRange(natBase._FWAddressCollections.GetRangeFormatAddress(p));
                }

                List<string> overlap = TuningUtil.GetListRangeOverlap(NatRange, PlyRange, true);
                if (overlap.Count == 0)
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

        /// <summary>
        /// For each NAT address, adds the names that describe what it shares with the policy
        /// addresses. Full inclusion adds either the NAT name or every policy name. Partial overlap
        /// adds one name per overlapping range. No overlap adds nothing and is only logged. Results
        /// are appended without removing duplicates, so two NAT addresses that each contain the
        /// whole policy side add listPolicyAddr twice.
        /// </summary>
        public List<string> CalculateAddressContent(List<string> listNatAddr, List<string> listPolicyAddr, NATTuningBase natBase)
        {

            try
            {
                List<string> listresAddr = new List<string>();

                foreach (string strAddr in listNatAddr)
                {
                    bool bUseNatAddr = true;
                    if (CheckAddressFullInclusive(strAddr, listPolicyAddr, natBase, out bUseNatAddr))
                    {
                        string strSrc = string.Join(",", listPolicyAddr.ToArray());
                        ConverterManager.Instance.CurrentLogger.Debug("Detect address full inclusive between nat address " + strAddr + " and policy address " + strSrc);

                        if (bUseNatAddr)
                        {
                            listresAddr.Add(strAddr);
                        }
                        else
                        {
                            listresAddr.AddRange(listPolicyAddr);
                        }
                    }
                    else if (CheckAddressPartialOverlap(strAddr, listPolicyAddr, natBase))
                    {
                        string strSrc = string.Join(",", listPolicyAddr.ToArray());
                        ConverterManager.Instance.CurrentLogger.Debug("Detect address partial overlap between nat address " + strAddr + " and policy address " + strSrc);

                        List<string> listNatRange = natBase._FWAddressCollections.GetRangeFormatAddress(strAddr);

                        // Maps each resolved range string back to the first policy name that
                        // produced it. A range shared by two policy names is therefore credited to
                        // the earlier one.
                        Dictionary<string, string> mapInPoly = new Dictionary<string, string>();

                        List<string> listPolyRange = new List<string>();
                        foreach (string s in listPolicyAddr)
                        {
                            List<string> range = natBase._FWAddressCollections.GetRangeFormatAddress(s);

                            foreach (string r in range)
                            {
                                if (!mapInPoly.ContainsKey(r))
                                {
                                    mapInPoly.Add(r, s);
                                }
                                listPolyRange.Add(r);
                            }
                        }

                        List<string> overlap = TuningUtil.GetListRangeOverlap(listNatRange, listPolyRange, true);

                        if (overlap.Count > 0)
                        {
 
                            foreach (string r in overlap)
                            {

                                // An overlap range equal to a whole policy range reuses that
                                // policy's name. A range cut down by the intersection gets a
                                // generated host or range object from GenerateAddressRange.
                                if (mapInPoly.ContainsKey(r))
                                {
                                    listresAddr.Add(mapInPoly[r]);
                                }
                                else
                                {
                                    string addrname = GenerateAddressRange(r);
                                    listresAddr.Add(addrname);
                                }
                            }
                        }

                    }
                    else
                    {
                        string strSrc = string.Join(",", listPolicyAddr.ToArray());
                        ConverterManager.Instance.CurrentLogger.Debug("Detect address no overlap between nat address " + strAddr + " and policy address " + strSrc);
                    }
                }
                return listresAddr;
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Returns the names a merged policy should use for one address side. NAT "all" yields the
        /// policy list, policy "all" yields the NAT list, and equal lists yield the policy list; in
        /// these cases the argument list itself is returned, not a copy. Otherwise both sides are
        /// flattened and compared, first by shared names and then by content for whatever is left.
        /// </summary>
        public List<string> CalculateAddress(List<string> NatAddr, List<string> PolicyAddr)
        {
            try
            {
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

                List<string> listPolicyAddr = new List<string>();

                foreach (string addr in PolicyAddr)
                {
                    // Names that FlatAddress expands to nothing are dropped from the comparison.
                    List<string> temp = natBase._FWAddressCollections.FlatAddress(addr);
                    if (temp.Count > 0)
                    {
                        listPolicyAddr.AddRange(temp);
                    }
                }

                List<string> listNatAddr = new List<string>();

                foreach (string addr in NatAddr)
                {
                    List<string> temp = natBase._FWAddressCollections.FlatAddress(addr);
                    if (temp.Count > 0)
                    {
                        listNatAddr.AddRange(temp);
                    }
                }

                //3.1 Address (srcPolicy) name overlop Address (natSrc) name
                List<string> listIntersect = TuningUtil.GetListNameOverlap(listPolicyAddr, listNatAddr);

                // When the shared names cover one whole side, that side's original list is
                // returned. Example: the policy flattens to [A, B] and the NAT side to [A, B, C].
                // If GetListNameOverlap gives A and B, its count of 2 equals the policy's 2
                // entries, so PolicyAddr comes back.
                if (listIntersect.Count > 0)
                {
                    if (listIntersect.Count == listPolicyAddr.Count)
                    {
                        return PolicyAddr;
                    }
                    else if (listIntersect.Count == listNatAddr.Count)
                    {
                        return NatAddr;
                    }
                    else
                    {
                        // Otherwise the names outside the intersection on each side are compared
                        // by content, and any resulting names are appended after the shared ones.
                        // When either side has nothing left over, only the shared names are
                        // returned.
                        List<string> listNat = new List<string>();
                        List<string> listPoly = new List<string>();

                        foreach (string s in listNatAddr)
                        {
                            if (!listIntersect.Contains(s))
                            {
                                listNat.Add(s);
                            }
                        }

                        foreach (string s in listPolicyAddr)
                        {
                            if (!listIntersect.Contains(s))
                            {
                                listPoly.Add(s);
                            }
                        }

                        if (listNat.Count > 0 && listPoly.Count > 0)
                        {
                            List<string> listExplode = new List<string>();

                            listExplode = CalculateAddressContent(listNat, listPoly, natBase);

                            if (listExplode.Count > 0)
                            {
                                listIntersect.AddRange(listExplode);
                            }
                        }
                    }
                }
                else
                {
                    // With no shared names, the whole flattened lists are compared by content. An
                    // empty result means the two sides have no address in common.
                    List<string> listExplode = new List<string>();
                    listExplode = CalculateAddressContent(listNatAddr, listPolicyAddr, natBase);

                    if (listExplode.Count > 0)
                    {
                        listIntersect.AddRange(listExplode);
                    }
                }
                return listIntersect;
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + ex.Message);
                throw ex;
            }
        }


        /// <summary>
        /// Creates a port service for the rule's protocols and returns its name. ["tcp"] with "443"
        /// gives "TCP-443", and ["udp"] with "53" gives "UDP-53". ["tcp","udp"] gives
        /// "TCP-UDP-&lt;port&gt;" with Type "tcp-udp". A single protocol other than tcp or udp, or
        /// any other combination of protocols, returns "" and creates nothing.
        /// </summary>
        public string GenerateServiceProtocolPort(List<string> natProto, string DstPort)
        {
            string strNatSrvName = "";
            if (natProto.Count == 1)
            {
                if (natProto.Contains("tcp"))
                {
                    ServiceTCPUDP newSrv = new ServiceTCPUDP();
                    newSrv.Name = "TCP-" + DstPort;
                    newSrv.Type = "tcp";
                    newSrv.TCPPort = DstPort;
                    natBase.InsertNatServiceTCPUDP(newSrv.Name, newSrv);
                    strNatSrvName = newSrv.Name;
                }
                if (natProto.Contains("udp"))
                {
                    ServiceTCPUDP newSrv = new ServiceTCPUDP();
                    newSrv.Name = "UDP-" + DstPort;
                    newSrv.Type = "udp";
                    newSrv.UDPPort = DstPort;
                    natBase.InsertNatServiceTCPUDP(newSrv.Name, newSrv);
                    strNatSrvName = newSrv.Name;
                }
            }
            else if (natProto.Count == 2 && natProto.Contains("tcp") && natProto.Contains("udp"))
            {
                ServiceTCPUDP newSrv = new ServiceTCPUDP();
                newSrv.Name = "TCP-UDP-" + DstPort;
                newSrv.Type = "tcp-udp";
                newSrv.TCPPort = DstPort;
                natBase.InsertNatServiceTCPUDP(newSrv.Name, newSrv);
                strNatSrvName = newSrv.Name;
            }

            return strNatSrvName;
        }

        /// <summary>
        /// Used when the rule has a port but no protocol. It builds the same "TCP-UDP-&lt;port&gt;"
        /// object as the two-protocol case, so both paths end with one name for a given port.
        /// </summary>
        public string GenerateServicePortOnly(string DstPort)
        {
            string strNatSrvName = "";

            ServiceTCPUDP newSrv = new ServiceTCPUDP();
            newSrv.Name = "TCP-UDP-" + DstPort;
            newSrv.Type = "tcp-udp";
            newSrv.TCPPort = DstPort;
            natBase.InsertNatServiceTCPUDP(newSrv.Name, newSrv);
            strNatSrvName = newSrv.Name;

            return strNatSrvName;
        }

        /// <summary>
        /// Only a policy service list that holds the exact string "ALL" or "ANY" is replaced by
        /// services built from the rule. Any other list comes back unchanged, as the same list
        /// object. With protocols and a port, the replacement is one port service; with protocols
        /// only, it is ALL_TCP, ALL_UDP or ALL_ICMP entries; with a port only, it is
        /// "TCP-UDP-&lt;port&gt;". Example: protocol ["tcp"], port "443" and policy ["ALL"] give
        /// ["TCP-443"].
        /// </summary>
        public List<string> CalculateService(List<string> NatProto, string NatDstPort, List<string> PolicyService)
        {
            try
            {
                if ((NatProto == null || NatProto.Count == 0) && string.IsNullOrEmpty(NatDstPort))
                {
                    return PolicyService;
                }

                if (PolicyService.Contains("ALL") || PolicyService.Contains("ANY"))
                {
                    string strNatSrvName = "";
                    List<string> listNatSrvName = new List<string>();

                    if (NatProto != null && NatProto.Count > 0)
                    {
                        if (!string.IsNullOrEmpty(NatDstPort))
                        {
                            strNatSrvName = GenerateServiceProtocolPort(NatProto, NatDstPort);
                        }
                        else
                        {
                            // Both callers pass natSource.Protocol as NatProto, so these checks
                            // read the same list. Each listed protocol adds its own service, so
                            // tcp plus udp gives "ALL_TCP" and "ALL_UDP".
                            if (natSource.Protocol.Contains("tcp"))
                            {
                                listNatSrvName.Add("ALL_TCP");
                            }
                            if (natSource.Protocol.Contains("udp"))
                            {
                                listNatSrvName.Add("ALL_UDP");
                            }
                            if (natSource.Protocol.Contains("icmp"))
                            {
                                listNatSrvName.Add("ALL_ICMP");
                            }
                        }
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(NatDstPort))
                        {
                            strNatSrvName = GenerateServicePortOnly(NatDstPort);
                        }
                    }

                    // An empty name from GenerateServiceProtocolPort, such as for ["icmp"] with a
                    // port, is left out. The result can therefore be an empty list.
                    if (!string.IsNullOrEmpty(strNatSrvName))
                    {
                        listNatSrvName.Add(strNatSrvName);
                    }
                    return listNatSrvName;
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
        /// Applies case 1.1 when HostSourceNat_Policy_1_1 matches. Because the policy's source is
        /// "all", the clone takes the rule's own source names, while destination and service are
        /// narrowed against the policy. The clone is passed to InsertNatPolicy under
        /// fwRule.strOrigName, and fwRule itself is not changed. Returns whether case 1.1 matched.
        /// </summary>
        public bool ApplySource_1_1(string package)
        {
            bool bRes = HostSourceNat_Policy_1_1();

            if (bRes)
            {
                List<string> listSrcIntf = new List<string>();
                List<string> listDstIntf = new List<string>();

                // Interfaces are only replaced when the policy side is "any". Zone rules copy
                // their zone names. Interface rules map each interface through JOSNatIF to its
                // MappedName and skip unmapped ones. An empty result leaves the clone with the
                // policy's own interfaces.
                if (fwRule.listSrcIntf.Contains("any"))
                {
                    if (natSource.FromType == "zone")
                    {
                        listSrcIntf.AddRange(natSource.From);
                    }
                    else if (natSource.FromType == "interface")
                    {
                       
                        Dictionary<string, Dictionary<string, JOSNatIF>> nats = natBase.JOSNatIF;

                        if (nats.ContainsKey(natSource.LogicalSystem))
                        {
                            listSrcIntf = new List<string>();
                            foreach (string IF in natSource.From)
                            {
                                if (nats[natSource.LogicalSystem].ContainsKey(IF))
                                {
                                    listSrcIntf.Add(nats[natSource.LogicalSystem][IF].MappedName);
                                }
                            }
                        }
                    }
                }

                if (fwRule.listDstIntf.Contains("any"))
                {
                    if (natSource.ToType == "zone")
                    {
                        listDstIntf.AddRange(natSource.To);
                    }
                    else if (natSource.ToType == "interface")
                    {
                       
                        Dictionary<string, Dictionary<string, JOSNatIF>> nats = natBase.JOSNatIF;

                        if (nats.ContainsKey(natSource.LogicalSystem))
                        {
                            listDstIntf = new List<string>();
                            foreach (string IF in natSource.To)
                            {
                                if (nats[natSource.LogicalSystem].ContainsKey(IF))
                                {
                                    listDstIntf.Add(nats[natSource.LogicalSystem][IF].MappedName);
                                }
                            }
                        }
                    }
                }

                // With a source type other than "ip" or "address book", the list stays empty and
                // the clone gets no source addresses.
                List<string> listNatSrc = new List<string>();

                if (natSource.SrcAddrType.Equals("ip"))
                {
                    listNatSrc = GenerateAddressIPList(natSource.SrcAddr);
                }
                else if (natSource.SrcAddrType.Equals("address book"))
                {
                    listNatSrc = natSource.SrcAddr;
                }

                List<string> listNatDst = new List<string>();

                // A rule with no destination list keeps the policy's destinations, as the same
                // list object.
                if (natSource.DstAddr == null)
                {
                    listNatDst = fwRule.listDstAddr;
                }
                else if (natSource.DstAddrType.Equals("ip"))
                {
                    if (natSource.DstAddr.Count == 1 && natSource.DstAddr[0] == "0.0.0.0/0")
                    {
                        listNatDst.Add("all");
                    }
                    else
                    {
                        listNatDst = GenerateAddressIPList(natSource.DstAddr);
                    }
                    listNatDst = CalculateAddress(listNatDst, fwRule.listDstAddr);
                }
                else if (natSource.DstAddrType.Equals("address book"))
                {
                    listNatDst = CalculateAddress(natSource.DstAddr, fwRule.listDstAddr);
                }

                List<string> listNatService = new List<string>();
                // With no protocol list, the policy's services are kept even when the rule has a
                // port. CalculateService is only called when Protocol is set.
                if (natSource.Protocol == null)
                {
                    listNatService = fwRule.listService;
                }
                else
                {
                    listNatService = CalculateService(natSource.Protocol, natSource.DstPort, fwRule.listService);
                }

                PolicyOrg newPolicy = new PolicyOrg();
                
                newPolicy = fwRule.Clone();
                if (listSrcIntf.Count > 0)
                {
                    newPolicy.listSrcIntf = listSrcIntf;
                }

                if (listDstIntf.Count > 0)
                {
                    newPolicy.listDstIntf = listDstIntf;
                }

                newPolicy.listSrcAddr = listNatSrc;
                newPolicy.listDstAddr = listNatDst;
                newPolicy.listService = listNatService;

                // Sets the translation kind. "pool" under central NAT appends the rule's cNatTemp
                // pool and original-address names to the clone's implied objects and marks
                // interface source NAT; without central NAT, GenerateIPPool builds pools and marks
                // IP-pool source NAT. "interface" marks interface source NAT, and "off" clears
                // source NAT. Any other value keeps the NAT type cloned from fwRule.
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
                // Each inserted clone records in strAutoGenComment which NAT rule produced it,
                // after the policy's own comment.
                newPolicy.strAutoGenComment = fwRule.strComment + " applied by source nat rule " + natSource.RuleName;
                InsertNatPolicy(package, fwRule.strOrigName, newPolicy);

            }
            return bRes;
        }



        /// <summary>
        /// Same as ApplySource_1_1, except the source is also narrowed through CalculateAddress.
        /// When the narrowed source, destination and service equal those of the policy, fwRule is
        /// changed in place and no policy is inserted. Otherwise a new policy is inserted.
        /// </summary>
        public bool ApplySource_1_2(string package)
        {
            bool bRes = HostSourceNat_Policy_1_2();

            if (bRes)
            {
                List<string> listSrcIntf = new List<string>();
                List<string> listDstIntf = new List<string>();

                if (fwRule.listSrcIntf.Contains("any"))
                {
                    if (natSource.FromType == "zone")
                    {
                        listSrcIntf.AddRange(natSource.From);
                    }
                    else if (natSource.FromType == "interface")
                    {
                       
                        Dictionary<string, Dictionary<string, JOSNatIF>> nats = natBase.JOSNatIF;

                        if (nats.ContainsKey(natSource.LogicalSystem))
                        {
                            listSrcIntf = new List<string>();
                            foreach (string IF in natSource.From)
                            {
                                if (nats[natSource.LogicalSystem].ContainsKey(IF))
                                {
                                    listSrcIntf.Add(nats[natSource.LogicalSystem][IF].MappedName);
                                }
                            }
                        }
                    }
                }

                if (fwRule.listDstIntf.Contains("any"))
                {
                    if (natSource.ToType == "zone")
                    {
                        listDstIntf.AddRange(natSource.To);
                    }
                    else if (natSource.ToType == "interface")
                    {
                       
                        Dictionary<string, Dictionary<string, JOSNatIF>> nats = natBase.JOSNatIF;

                        if (nats.ContainsKey(natSource.LogicalSystem))
                        {
                            listDstIntf = new List<string>();
                            foreach (string IF in natSource.To)
                            {
                                if (nats[natSource.LogicalSystem].ContainsKey(IF))
                                {
                                    listDstIntf.Add(nats[natSource.LogicalSystem][IF].MappedName);
                                }
                            }
                        }
                    }
                }

                List<string> listNatSrc = new List<string>();

                // Unlike case 1.1, the source is narrowed too, because the policy's source here
                // need not be "all".
                if (natSource.SrcAddrType.Equals("ip"))
                {
                    listNatSrc = GenerateAddressIPList(natSource.SrcAddr);
                    listNatSrc = CalculateAddress(listNatSrc, fwRule.listSrcAddr);
                }
                else if (natSource.SrcAddrType.Equals("address book"))
                {
                    listNatSrc = CalculateAddress(natSource.SrcAddr, fwRule.listSrcAddr);
                }

                List<string> listNatDst = new List<string>();

                // An empty destination list counts as no destination here, the same as null.
                if (natSource.DstAddr == null || natSource.DstAddr.Count == 0)
                {
                    listNatDst = fwRule.listDstAddr;
                }
                else if (natSource.DstAddrType.Equals("ip"))
                {
                    if (natSource.DstAddr.Count == 1 && natSource.DstAddr[0] == "0.0.0.0/0")
                    {
                        listNatDst.Add("all");
                    }
                    else
                    {
                        listNatDst = GenerateAddressIPList(natSource.DstAddr);
                    }
                    listNatDst = CalculateAddress(listNatDst, fwRule.listDstAddr);
                }
                else if (natSource.DstAddrType.Equals("address book"))
                {
                    listNatDst = CalculateAddress(natSource.DstAddr, fwRule.listDstAddr);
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

                //1.2 Src Policy add rule overlap zone pairs
                if (TuningUtil.ListEqual(listNatSrc, fwRule.listSrcAddr) && TuningUtil.ListEqual(listNatDst, fwRule.listDstAddr) && TuningUtil.ListEqual(listNatService, fwRule.listService))
                {
                    //modify policy
                    if (natSource.TransSrcAddrType == "pool")
                    {
                        // This in-place branch is entered when narrowing left source, destination
                        // and service equal to the policy's. Only fwRule's NAT settings and
                        // implied objects change, while its zones, addresses and services stay as
                        // they are. strAutoGenComment is written only for the IP-pool and
                        // interface kinds.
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
                    // The narrowed source, destination or service differs from the policy, so the
                    // result goes into a clone and fwRule stays as it was.
                    PolicyOrg newPolicy = new PolicyOrg();
                    
                    newPolicy = fwRule.Clone();

                    if (listSrcIntf.Count > 0)
                    {
                        newPolicy.listSrcIntf = listSrcIntf;
                    }

                    if (listDstIntf.Count > 0)
                    {
                        newPolicy.listDstIntf = listDstIntf;
                    }

                    newPolicy.listSrcAddr = listNatSrc;
                    newPolicy.listDstAddr = listNatDst;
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
            return bRes;
        }

        /// <summary>
        /// Tries case 1.1 and, only when it doesn't match, case 1.2, so at most one case is applied
        /// per call. Both branches and the fall-through return the same listNatPolicy, so the
        /// return value does not show which case, if any, matched. Exceptions are logged and
        /// rethrown.
        /// </summary>
        public List<PolicyOrg> ApplyNatByRuleSet(string package)
        {
            try
            {
                bool bRes;
                bRes = ApplySource_1_1(package);
                if (bRes)
                {
                    return listNatPolicy;
                }

                bRes = ApplySource_1_2(package);
                if (bRes)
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
