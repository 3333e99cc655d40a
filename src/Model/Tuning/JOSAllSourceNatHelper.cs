/*
 * Matches one Junos source NAT rule against one firewall policy and folds the rule's translation
 * into that policy. CheckOverlap decides whether the two can be merged at all. ApplyNatByRuleSet
 * then tries case 1_1 first, where the rule has no destination or protocol limit. Case 1_2
 * follows, where destination addresses and services are intersected with the policy's. Addresses,
 * ranges, pools and services created along the way are registered in natBase under generated
 * names, and the policy lists refer to them by those names. Both cases read the same natSource,
 * fwRule and natBase state, and end in either an in-place update of fwRule or a narrowed clone
 * handed to InsertNatPolicy.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using DalneTec.Utils;

#endregion

namespace DalneTec.Model.Tuning
{
    public class JOSAllSourceNatHelper : JOSSourceNatHelper
    {
        /// <summary>
        /// The source NAT merge depth is read once here from natBase, so CheckOverlap uses the
        /// setting in force when the helper was built.
        /// </summary>
        public JOSAllSourceNatHelper(JunosSourceNat nat, PolicyOrg policy, NATTuningBase Base)
            : base(nat, policy, Base)
        {
            natMergeDepth = natBase.JOSNatMergeDepth[JunOSNATType.SourceNat];
        }

        public string GenerateAddressIP(string strAddr)
        {
            string[] parts = strAddr.Split('/');
            if (parts.Length == 1)
            {
                // An empty input splits into one empty part and is rejected here.
                if (!string.IsNullOrEmpty(strAddr))
                {
                    if (TuningUtil.IsIPAddress(strAddr))
                    {
                        Address newaddr = new Address();
                        newaddr.Name = "h-" + strAddr;
                        newaddr.Netmask = "255.255.255.255";
                        newaddr.IP = strAddr;
                        natBase.InsertNatAddressIP(newaddr.Name, newaddr);
                        return newaddr.Name;
                    }
                }
            }
            else if (parts.Length == 2)
            {
                // A non-numeric prefix length makes Convert.ToInt32 throw rather than return an
                // empty string.
                int mask = System.Convert.ToInt32(parts[1]);
                if (TuningUtil.IsIPAddress(parts[0]) && mask >= 0 && mask <= 32)
                {
                    Address newaddr = null;
                    if (mask == 32)
                    {
                        newaddr = new Address();
                        newaddr.Name = "h-" + parts[0];
                        newaddr.IP = parts[0];
                        newaddr.Netmask = "255.255.255.255";
                        natBase.InsertNatAddressIP(newaddr.Name, newaddr);
                        return newaddr.Name;
                    }
                    else if (mask == 0 && parts[0].Equals("0.0.0.0"))
                    {
                        return "all";
                    }
                    else
                    {
                        newaddr = new Address();
                        newaddr.Name = "n-" + parts[0] + "_" + System.Convert.ToString(mask);
                        newaddr.IP = parts[0];
                        newaddr.Netmask = TuningUtil.LenToMask(mask);
                        natBase.InsertNatAddressIP(newaddr.Name, newaddr);
                        return newaddr.Name;
                    }
                }
            }
            // Reached for empty text, a non-IP address part, a prefix length outside 0 to 32, or
            // text with more than one slash.
            return "";
        }

        public List<string> GenerateAddressIPList(List<string> Addr)
        {
            List<string> lstnewaddr = new List<string>();
            if (Addr != null)
            {
                if (Addr.Count > 0)
                {
                    foreach (string strAddr in Addr)
                    {
                        string newaddr = GenerateAddressIP(strAddr);
                        if (!string.IsNullOrEmpty(newaddr))
                        {
                            lstnewaddr.Add(newaddr);
                        }
                    }
                }
            }
            return lstnewaddr;
        }

        public bool CheckDstAddrOverlap()
        {
            try
            {
                List<string> lstDstAddr = new List<string>();
                if (natSource.DstAddrType.Equals("ip"))
                {
                    if (natSource.DstAddr.Count == 1 && natSource.DstAddr[0] == "0.0.0.0/0")
                    {
                        return true;
                    }
                    lstDstAddr = GenerateAddressIPList(natSource.DstAddr);
                }
                else if (natSource.DstAddrType.Equals("address book"))
                {
                    // Address book entries are already object names, so they are used without
                    // conversion.
                    lstDstAddr = natSource.DstAddr;
                }
                // An "ip" list whose entries all fail to parse ends up empty here and is treated
                // like any address.
                if (lstDstAddr.Contains("all") || lstDstAddr == null || lstDstAddr.Count == 0)
                {
                    return true;
                }

                foreach (string dstaddr in lstDstAddr)
                {
                    if (CheckAddressName(dstaddr, fwRule.listDstAddr))
                    {
                        return true;
                    }
                    if (CheckAddressContent(dstaddr, fwRule.listDstAddr))
                    {
                        return true;
                    }
                }

            }
            catch (Exception ex)
            {
                // Failures are logged and rethrown, so callers still see the exception after the
                // log line.
                ConverterManager.Instance.CurrentLogger.Error("Junos Source Nat Policy Check Failed: " + ex.Message);
                throw ex;
            }
            return false;
        }

        /// <summary>
        /// True when the NAT rule carries no protocol and no port, or when its protocols and port
        /// overlap one of the policy's services.
        /// </summary>
        public bool CheckServiceOverlap()
        {
            try
            {
                if (natSource.Protocol == null &&
                    string.IsNullOrEmpty(natSource.DstPort))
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
                foreach (string strService in fwRule.listService)
                {
                    if (!string.IsNullOrEmpty(strService))
                    {
                        // Lowercase "any" is accepted as well; every other non-empty entry is
                        // expanded into ranges through the firewall service collection.
                        if (strService.Equals("ANY") || strService.Equals("any") || strService.Equals("ALL"))
                        {
                            return true;
                        }
                        else
                        {
                            listPolicyRange.AddRange(natBase._FWServiceCollections.GetRangeFormatService(strService));
                        }
                    }
                }
                // A positive result from CheckListServiceOverlap counts as overlap; zero falls
                // through to false.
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

        private bool AllSourceNat_Policy_1_1()
        {
            if (!CheckFromInterface())
            {
                return false;
            }

            if (!CheckToInterface())
            {
                return false;
            }

            if (natSource.DstAddr == null || natSource.DstAddr.Contains("0.0.0.0/0"))
            {
                if (natSource.Protocol == null)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Case 1_2 starts with the interface checks. The destination then passes when the NAT rule
        /// has none, the policy has "all", both lists are equal, or CheckDstAddrOverlap finds a
        /// meeting point. Services are tested only when the rule lists at least one protocol, so a
        /// rule with only a port passes the service step.
        /// </summary>
        private bool AllSourceNat_Policy_1_2()
        {
            if (!CheckFromInterface())
            {
                return false;
            }

            if (!CheckToInterface())
            {
                return false;
            }

            bool dstaddrcheck = false;
            if (natSource.DstAddr != null)
            {
                if (fwRule.listDstAddr.Contains("all"))
                {
                    dstaddrcheck = true;
                }
                else if (TuningUtil.ListEqual(fwRule.listDstAddr, natSource.DstAddr))
                {
                    dstaddrcheck = true;
                }
                else if (CheckDstAddrOverlap())
                {
                    dstaddrcheck = true;
                }
            }
            else
            {
                dstaddrcheck = true;
            }
            if (!dstaddrcheck)
            {
                return false;
            }

            if (natSource.Protocol != null)
            {
                if (natSource.Protocol.Count > 0)
                {
                    if (!CheckServiceOverlap())
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Merging is refused when the depth is Off, or when restricted address matching is on and
        /// the policy's source is "all". Only the Name and Content depths try the cases, 1_1 before
        /// 1_2; any other depth value gives false.
        /// </summary>
        public override bool CheckOverlap()
        {
            try
            {
                if (natMergeDepth == NATMergeDepth.Off)
                {
                    return false;
                }
                // The restriction setting comes from the current conversion job rather than from
                // this helper, so it is read on every call.
                bool restrictaddrmatch = ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch;
                if (restrictaddrmatch)
                {
                    if (fwRule.listSrcAddr.Contains("all"))
                    {
                        return false;
                    }
                }

                bool ret = false;

                if (natMergeDepth == NATMergeDepth.Name ||
                    natMergeDepth == NATMergeDepth.Content)
                {
                    ret = AllSourceNat_Policy_1_1();
                    if (ret)
                    {
                        return true;
                    }
                    ret = AllSourceNat_Policy_1_2();
                    if (ret)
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
        /// Builds IPPool objects for the NAT rule's pool, and fills natpolicy.listPoolName and its
        /// NAT type as side effects. The returned list is always empty, and callers discard it, so
        /// the pool names filled in here are kept.
        /// </summary>
        public List<string> GenerateIPPool(PolicyOrg natpolicy)
        {
            natpolicy.UpdateNATType(true, false, SNATType.IPPool);
            // The pool list is replaced, not appended to, so names from an earlier call on the
            // same policy are dropped.
            natpolicy.listPoolName = new List<string>();
            List<string> lstNewPoolName = new List<string>();
            // Pools are looked up by logical system and then by the translated source name. A
            // missing entry leaves listPoolName empty while the NAT type is already set to IPPool.
            if (natBase.JOSSrcNatPool.ContainsKey(natSource.LogicalSystem))
            {
                Dictionary<string, JOSSrcNatPool> diIPPool = natBase.JOSSrcNatPool[natSource.LogicalSystem];
                if (diIPPool.ContainsKey(natSource.TransSrcAddr))
                {
                    JOSSrcNatPool josPool = diIPPool[natSource.TransSrcAddr];

                    // A pool address type other than "list" or "to" creates nothing.
                    if (josPool.AddrType.Equals("list"))
                    {
                        // A "list" pool gets one IPPool per IP/prefix network, spanning the start
                        // and end GetIPRange reports. With one network the pool keeps its own
                        // name. With several, names take "_1", "_2" and so on, and the suffix
                        // advances only for entries that produced a range.
                        int suffix = 1;
                        foreach (string strnet in josPool.Network)
                        {
                            string[] parts = strnet.Split('/');
                            if (parts.Length == 2)
                            {
                                int mask = Convert.ToInt32(parts[1]);
                                string strmask = TuningUtil.LenToMask(mask);
                                string iprange = TuningUtil.GetIPRange(parts[0], strmask);
                                string[] parts2 = iprange.Split('-');
                                if (parts2.Length == 2)
                                {
                                    IPPool newPool = new IPPool();
                                    if (josPool.Network.Count == 1)
                                    {
                                        newPool.Name = josPool.Name;
                                    }
                                    else if (josPool.Network.Count > 1)
                                    {
                                        newPool.Name = josPool.Name + "_" + Convert.ToString(suffix++);
                                    }
                                    newPool.StartIP = parts2[0];
                                    newPool.EndIP = parts2[1];
                                    newPool.Type = "overload";
                                    natBase.InsertNatIPPool(newPool.Name, newPool);
                                    natpolicy.listPoolName.Add(newPool.Name);
                                }
                            }
                        }
                    }
                    else if (josPool.AddrType.Equals("to"))
                    {
                        // A "to" pool becomes one range from FromIP to ToIP, each taken from
                        // before its slash. A value without exactly one slash leaves that end
                        // unset.
                        IPPool newPool = new IPPool();
                        newPool.Name = josPool.Name;
                        newPool.Type = "overload";
                        string[] parts = josPool.FromIP.Split('/');
                        if (parts.Length == 2)
                        {
                            newPool.StartIP = parts[0];
                        }
                        parts = josPool.ToIP.Split('/');
                        if (parts.Length == 2)
                        {
                            newPool.EndIP = parts[0];
                        }
                        natBase.InsertNatIPPool(newPool.Name, newPool);
                        natpolicy.listPoolName.Add(newPool.Name);
                    }

                }
            }

            return lstNewPoolName;
        }

        public string GenerateAddressRange(string strRange)
        {
            string strAddrName = "";
            string[] parts = strRange.Split('-');
            if (parts.Length == 2)
            {
                if (parts[0] == parts[1])
                {
                    Address newaddr = new Address();
                    newaddr.Name = "h-" + parts[0];
                    newaddr.IP = parts[0];
                    newaddr.Netmask = "255.255.255.255";
                    natBase.InsertNatAddressIP(newaddr.Name, newaddr);
                    strAddrName = newaddr.Name;
                }
                else
                {
                    AddressRange newaddrrange = new AddressRange();
                    newaddrrange.Name = "range-" + strRange;
                    newaddrrange.IPStart = parts[0];
                    newaddrrange.IPEnd = parts[1];
                    natBase.InsertNatAddressRange(newaddrrange.Name, newaddrrange);
                    strAddrName = newaddrrange.Name;
                }
            }
            return strAddrName;
        }

        /// <summary>
        /// True when one side wholly contains the other, with bUseNatAddr telling which side to
        /// keep. True keeps the NAT address as the narrower side, and false keeps the policy
        /// addresses. Both sides are reduced to range strings and intersected, and only the first
        /// range of the NAT address is compared as a whole. bUseNatAddr stays true on a false
        /// return.
        /// </summary>
        public bool CheckAddressFullInclusive(string strAddr, List<string> listPolicyAddr, NATTuningBase natBase, out bool bUseNatAddr)
        {
            try
            {
                bUseNatAddr = true;

                List<string> listNatAddr = natBase._FWAddressCollections.GetRangeFormatAddress(strAddr);
                List<string> listNewPolicyAddr = new List<string>();
                foreach (string strPAddr in listPolicyAddr)
                {
                    List<string> listtemp = natBase._FWAddressCollections.GetRangeFormatAddress(strPAddr);
                    listNewPolicyAddr.AddRange(listtemp);
                }
                List<string> listoverlap = TuningUtil.GetListRangeOverlap(listNatAddr, listNewPolicyAddr, true);
                if (listoverlap.Count == 0)
                {
                    return false;
                }
                else if (listoverlap.Count == 1)
                {
                    // A single overlap equal to the NAT range means the NAT address lies inside
                    // the policy. Failing that, a single policy range equal to the overlap means
                    // the policy lies inside the NAT address.
                    if (listNatAddr[0] == listoverlap[0])
                    {
                        bUseNatAddr = true;
                        return true;
                    }
                    else if (listNewPolicyAddr.Count == 1 && listNewPolicyAddr[0] == listoverlap[0])
                    {
                        bUseNatAddr = false;
                        return true;
                    }
                }
                else if (listoverlap.Count > 1)
                {
                    // Several overlap pieces are merged first, because adjacent policy ranges can
                    // together cover the NAT range even when no one of them does. A merged range
                    // whose overlap with the NAT range is the whole NAT range means the NAT
                    // address is covered.
                    List<string> listMergeRange = TuningUtil.MergeListRangeOverlap(listoverlap);
                    if (listMergeRange.Count > 0)
                    {
                        foreach (string strOverlap in listMergeRange)
                        {
                            string strinclusive = TuningUtil.GetRangeOverlap(strOverlap, listNatAddr[0], true);
                            if (listNatAddr[0].Equals(strinclusive))
                            {
                                bUseNatAddr = true;
                                return true;
                            }
                        }
                    }
                    // Otherwise the policy counts as covered when GetListNameOverlap finds as many
                    // shared entries between the policy ranges and the overlap pieces as there are
                    // policy ranges.
                    List<string> listInclusive = TuningUtil.GetListNameOverlap(listNewPolicyAddr, listoverlap);
                    if (listInclusive.Count == listNewPolicyAddr.Count)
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
        /// True when any range of the NAT address intersects any policy range.
        /// CalculateAddressContent calls it only after CheckAddressFullInclusive has ruled out
        /// containment, so there a true result means partial overlap.
        /// </summary>
        public bool CheckAddressPartialOverlap(string strAddr, List<string> listPolicyAddr, NATTuningBase natBase)
        {
            try
            {
                List<string> listNatAddr = natBase._FWAddressCollections.GetRangeFormatAddress(strAddr);
                List<string> listNewPolicyAddr = new List<string>();
                foreach (string strNewAddr in listPolicyAddr)
                {
                    listNewPolicyAddr.AddRange(natBase._FWAddressCollections.GetRangeFormatAddress(strNewAddr));
                }
                List<string> listoverlap = TuningUtil.GetListRangeOverlap(listNatAddr, listNewPolicyAddr, true);
                if (listoverlap.Count == 0)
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
        /// Builds destination names by content, one NAT address at a time. Full containment adds
        /// the narrower side, a partial overlap adds the intersected pieces, and no overlap adds
        /// nothing. The same policy addresses can be added more than once when several NAT
        /// addresses contain them.
        /// </summary>
        public List<string> CalculateAddressContent(List<string> listNatAddr, List<string> listPolicyAddr, NATTuningBase natBase)
        {
            try
            {
                List<string> newlistAddr = new List<string>();

                foreach (string naddr in listNatAddr)
                {
                    bool usenataddr = true;
                    if (CheckAddressFullInclusive(naddr, listPolicyAddr, natBase, out usenataddr))
                    {
                        string strlistpolicyaddr = string.Join(",", listPolicyAddr.ToArray());
                        ConverterManager.Instance.CurrentLogger.Debug("Detect address full inclusive between nat address " + naddr + " and policy address " + strlistpolicyaddr);
                        if (usenataddr)
                        {
                            newlistAddr.Add(naddr);
                        }
                        else
                        {
                            newlistAddr.AddRange(listPolicyAddr);
                        }
                    }
                    else if (CheckAddressPartialOverlap(naddr, listPolicyAddr, natBase))
                    {
                        string strlistpolicyaddr = string.Join(",", listPolicyAddr.ToArray());
                        ConverterManager.Instance.CurrentLogger.Debug("Detect address partial overlap between nat address " + naddr + " and policy address " + strlistpolicyaddr);
                        List<string> listNatRange = natBase._FWAddressCollections.GetRangeFormatAddress(naddr);
                        // Maps each policy range back to the first policy address that yielded it,
                        // so an overlap piece equal to a whole policy range can reuse that
                        // address's name.
                        Dictionary<string, string> diAddrContentMap = new Dictionary<string, string>();
                        List<string> listNewPolicyAddr = new List<string>();
                        foreach (string pAddr in listPolicyAddr)
                        {
                            List<string> listPolicyRange = natBase._FWAddressCollections.GetRangeFormatAddress(pAddr);
                            foreach (string strpflat in listPolicyRange)
                            {
                                if (!diAddrContentMap.ContainsKey(strpflat))
                                {
                                    diAddrContentMap.Add(strpflat, pAddr);
                                }
                                listNewPolicyAddr.Add(strpflat);
                            }
                        }
                        List<string> listoverlap = TuningUtil.GetListRangeOverlap(listNatRange, listNewPolicyAddr, true);

                        if (listoverlap.Count > 0)
                        {
                            foreach (string overlap in listoverlap)
                            {
                                if (diAddrContentMap.ContainsKey(overlap))
                                {
                                    newlistAddr.Add(diAddrContentMap[overlap]);
                                }
                                else
                                {
                                    string strrangename = GenerateAddressRange(overlap);
                                    newlistAddr.Add(strrangename);
                                }
                            }
                        }
                    }
                    else
                    {
                        // No overlap is only logged; this NAT address contributes nothing, so the
                        // result can be empty.
                        string strlistpolicyaddr = string.Join(",", listPolicyAddr.ToArray());
                        ConverterManager.Instance.CurrentLogger.Debug("Detect address no overlap between nat address " + naddr + " and policy address " + strlistpolicyaddr);
                    }
                }
                return newlistAddr;
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Intersects NAT and policy address lists, by name first and by content for what is left.
        /// "all" on either side yields the other side, and equal lists yield the policy list. Both
        /// lists are then flattened through FlatAddress, and entries that flatten to nothing are
        /// skipped.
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

                List<string> lstPolicyFlat = new List<string>();
                foreach (string policyAddr in PolicyAddr)
                {
                    List<string> listFlat = natBase._FWAddressCollections.FlatAddress(policyAddr);
                    if (listFlat.Count > 0)
                    {
                        lstPolicyFlat.AddRange(listFlat);
                    }
                }

                List<string> lstNatFlat = new List<string>();
                foreach (string natAddr in NatAddr)
                {
                    List<string> listFlat = natBase._FWAddressCollections.FlatAddress(natAddr);
                    if (listFlat.Count > 0)
                    {
                        lstNatFlat.AddRange(listFlat);
                    }
                }

                List<string> inclusive = TuningUtil.GetListNameOverlap(lstPolicyFlat, lstNatFlat);
                if (inclusive.Count > 0)
                {
                    // The policy check comes first, so when both sides are fully shared the
                    // original policy names win. Example: policy {A, B} flattens to {a, b} and NAT
                    // {a} shares {a}. The count 1 is not 2, but it equals the NAT count, so
                    // NatAddr is returned.
                    if (inclusive.Count == lstPolicyFlat.Count)
                    {
                        return PolicyAddr;
                    }
                    else if (inclusive.Count == lstNatFlat.Count)
                    {
                        return NatAddr;
                    }
                    else
                    {
                        // Partial sharing keeps the shared flat names and adds the content overlap
                        // of the leftover entries on each side. When nothing is left on one side,
                        // only the shared names are returned.
                        List<string> listUninclusiveNat = new List<string>();
                        List<string> listUninclusivePolicy = new List<string>();
                        foreach (string natAddr in lstNatFlat)
                        {
                            if (!inclusive.Contains(natAddr))
                            {
                                listUninclusiveNat.Add(natAddr);
                            }
                        }
                        foreach (string policyAddr in lstPolicyFlat)
                        {
                            if (!inclusive.Contains(policyAddr))
                            {
                                listUninclusivePolicy.Add(policyAddr);
                            }
                        }
                        if (listUninclusiveNat.Count > 0 && listUninclusivePolicy.Count > 0)
                        {
                            List<string> listoverlap = new List<string>();
                            listoverlap = CalculateAddressContent(listUninclusiveNat, listUninclusivePolicy, natBase);
                            if (listoverlap.Count > 0)
                            {
                                inclusive.AddRange(listoverlap);
                            }
                        }
                        return inclusive;
                    }
                }
                else
                {
                    // With no names in common, all flat entries are compared by content. inclusive
                    // is empty here, so the result is only that content overlap and can be empty.
                    List<string> listoverlap = new List<string>();
                    listoverlap = CalculateAddressContent(lstNatFlat, lstPolicyFlat, natBase);
                    if (listoverlap.Count > 0)
                    {
                        inclusive.AddRange(listoverlap);
                    }
                    return inclusive;
                }
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Registers a service for a protocol list and destination port and returns its name.
        /// Exactly ["tcp"] gives "TCP-&lt;port&gt;", exactly ["udp"] gives "UDP-&lt;port&gt;", and
        /// exactly tcp plus udp gives "TCP-UDP-&lt;port&gt;". Any other list, such as one holding
        /// icmp, returns an empty string. Example: ["udp"] with "53" gives "UDP-53".
        /// </summary>
        public string GenerateServiceProtocolPort(List<string> natProto, string DstPort)
        {
            string ret = "";
            if (natProto.Count == 1 && natProto.Contains("tcp"))
            {
                ServiceTCPUDP tcp = new ServiceTCPUDP();
                tcp.Name = "TCP-" + DstPort;
                tcp.Type = "tcp";
                tcp.TCPPort = DstPort;
                natBase.InsertNatServiceTCPUDP(tcp.Name, tcp);
                ret = tcp.Name;
            }
            if (natProto.Count == 1 && natProto.Contains("udp"))
            {
                ServiceTCPUDP udp = new ServiceTCPUDP();
                udp.Name = "UDP-" + DstPort;
                udp.Type = "udp";
                udp.UDPPort = DstPort;
                natBase.InsertNatServiceTCPUDP(udp.Name, udp);
                ret = udp.Name;
            }
            else if (natProto.Count == 2 &&
                     natProto.Contains("tcp") && natProto.Contains("udp"))
            {
                // The combined service stores the port only in TCPPort, as GenerateServicePortOnly
                // does for an object of the same name.
                ServiceTCPUDP udptcp = new ServiceTCPUDP();
                udptcp.Name = "TCP-UDP-" + DstPort;
                udptcp.Type = "tcp-udp";
                udptcp.TCPPort = DstPort;
                natBase.InsertNatServiceTCPUDP(udptcp.Name, udptcp);
                ret = udptcp.Name;
            }
            return ret;
        }

        /// <summary>
        /// Used when the NAT rule has a port but no protocol; the service is typed tcp-udp and
        /// named "TCP-UDP-&lt;port&gt;".
        /// </summary>
        public string GenerateServicePortOnly(string DstPort)
        {
            string ret = "";
            ServiceTCPUDP udptcp = new ServiceTCPUDP();
            udptcp.Name = "TCP-UDP-" + DstPort;
            udptcp.Type = "tcp-udp";
            udptcp.TCPPort = DstPort;
            natBase.InsertNatServiceTCPUDP(udptcp.Name, udptcp);
            ret = udptcp.Name;
            return ret;
        }

        /// <summary>
        /// Picks the services for a narrowed policy. With no NAT protocol and no port, the policy
        /// services stand. A policy holding "ALL" or "ANY" has its services replaced by ones built
        /// from the NAT rule, and any other policy services are returned unchanged.
        /// </summary>
        public List<string> CalculateService(List<string> NatProto, string NatDstPort, List<string> PolicyService)
        {
            try
            {
                if ((NatProto == null || NatProto.Count == 0) &&
                    string.IsNullOrEmpty(NatDstPort))
                {
                    return PolicyService;
                }

                // Only uppercase ALL and ANY trigger the rewrite here; lowercase "any" keeps the
                // policy services.
                if (PolicyService.Contains("ALL") || PolicyService.Contains("ANY"))
                {
                    string newService = "";
                    List<string> listService = new List<string>();
                    if (NatProto != null && NatProto.Count > 0)
                    {
                        if (!string.IsNullOrEmpty(NatDstPort))
                        {
                            // Protocol plus port gives at most one service, and none when the
                            // protocol list isn't tcp, udp, or both.
                            newService = GenerateServiceProtocolPort(NatProto, NatDstPort);
                        }
                        else
                        {
                            // Each matching protocol adds its own service, so several protocols
                            // give several services.
                            if (natSource.Protocol.Contains("tcp"))
                            {
                                listService.Add("ALL_TCP");
                            }
                            if (natSource.Protocol.Contains("udp"))
                            {
                                listService.Add("ALL_UDP");
                            }
                            // Like the tests above, this reads natSource.Protocol rather than
                            // NatProto; ApplySource_1_2 passes that same list.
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
                            newService = GenerateServicePortOnly(NatDstPort);
                        }
                    }
                    if (!string.IsNullOrEmpty(newService))
                    {
                        listService.Add(newService);
                    }
                    // The list can be empty when the NAT protocols produce no service, for example
                    // icmp alone with a port. For tcp and icmp with no port it holds ALL_TCP and
                    // ALL_ICMP.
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

        /// <summary>
        /// Applies case 1_1 to fwRule in place. An interface translation marks the policy as
        /// interface NAT. A pool translation either records the central NAT pool and original
        /// addresses as implied objects, or builds IP pools for the policy. Any other translation
        /// type changes nothing but still returns true, which stops ApplyNatByRuleSet from trying
        /// case 1_2.
        /// </summary>
        public bool ApplySource_1_1(string package)
        {
            bool bret = AllSourceNat_Policy_1_1();
            if (bret)
            {
                if (natSource.TransSrcAddrType == "interface")
                {
                    fwRule.UpdateNATType(true, false, SNATType.Interface);
                }
                else if (natSource.TransSrcAddrType == "pool")
                {
                    if (UseCentralNat)
                    {
                        // The implied list is created on first use and then appended to, so
                        // entries from several NAT rules accumulate on one policy.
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
                        // GenerateIPPool sets the pool names on the policy. Its returned list is
                        // always empty and is discarded.
                        GenerateIPPool(fwRule);
                        fwRule.UpdateNATType(true, false, SNATType.IPPool);
                        fwRule.strAutoGenComment = fwRule.strComment + " applied by source nat rule " + natSource.RuleName;
                    }
                }
            }
            return bret;
        }

        /// <summary>
        /// Case 1_2: derives the destination interfaces, addresses and services from both rules. If
        /// the destination and services are unchanged, the policy itself is updated. Otherwise a
        /// narrowed clone is inserted after it.
        /// </summary>
        public bool ApplySource_1_2(string package)
        {
            bool bret = AllSourceNat_Policy_1_2();
            if (bret)
            {
                List<string> newsrcintf = new List<string>();
                // Source interfaces are derived only when the policy's are "any". Zone names are
                // copied as they are, and interface names are mapped through JOSNatIF for the
                // rule's logical system, skipping unknown ones. The result is used only on the
                // clone.
                if (fwRule.listSrcIntf.Contains("any"))
                {
                    if (natSource.FromType == "zone")
                    {
                        newsrcintf.AddRange(natSource.From);
                    }
                    else if (natSource.FromType == "interface")
                    {
                        Dictionary<string, Dictionary<string, JOSNatIF>> diIF = natBase.JOSNatIF;
                        if (diIF.ContainsKey(natSource.LogicalSystem))
                        {
                            newsrcintf = new List<string>();
                            foreach (string nif in natSource.From)
                            {
                                if (diIF[natSource.LogicalSystem].ContainsKey(nif))
                                {
                                    newsrcintf.Add(diIF[natSource.LogicalSystem][nif].MappedName);
                                }
                            }
                        }
                    }
                }
                List<string> newdstintf = new List<string>();
                // Destination interfaces follow the same rules as source interfaces.
                if (fwRule.listDstIntf.Contains("any"))
                {
                    if (natSource.ToType == "zone")
                    {
                        newdstintf.AddRange(natSource.To);
                    }
                    else if (natSource.ToType == "interface")
                    {
                        Dictionary<string, Dictionary<string, JOSNatIF>> diIF = natBase.JOSNatIF;
                        if (diIF.ContainsKey(natSource.LogicalSystem))
                        {
                            newdstintf = new List<string>();
                            foreach (string ndif in natSource.To)
                            {
                                if (diIF[natSource.LogicalSystem].ContainsKey(ndif))
                                {
                                    newdstintf.Add(diIF[natSource.LogicalSystem][ndif].MappedName);
                                }
                            }
                        }
                    }
                }
                List<string> newdstaddr = new List<string>();
                if (natSource.DstAddr == null)
                {
                    newdstaddr = fwRule.listDstAddr;
                }
                else
                {
                    if (natSource.DstAddrType.Equals("ip"))
                    {
                        if (natSource.DstAddr.Count == 1 && natSource.DstAddr[0] == "0.0.0.0/0")
                        {
                            newdstaddr.Add("all");
                        }
                        else
                        {
                            newdstaddr = GenerateAddressIPList(natSource.DstAddr);
                        }
                        newdstaddr = CalculateAddress(newdstaddr, fwRule.listDstAddr);
                    }
                    else if (natSource.DstAddrType.Equals("address book"))
                    {
                        newdstaddr = CalculateAddress(natSource.DstAddr, fwRule.listDstAddr);
                    }
                }
                List<string> newservice = new List<string>();
                // Only a null protocol keeps the policy services outright; an empty protocol list
                // still goes through CalculateService, which also looks at the port.
                if (natSource.Protocol == null)
                {
                    newservice = fwRule.listService;
                }
                else
                {
                    newservice = CalculateService(natSource.Protocol, natSource.DstPort, fwRule.listService);
                }
                // A narrowed destination or service gives a clone instead of an in-place update.
                if (TuningUtil.ListEqual(newdstaddr, fwRule.listDstAddr) && TuningUtil.ListEqual(newservice, fwRule.listService))
                {
                    // On the in-place path the derived interfaces are not applied, and "off"
                    // clears NAT without adding a comment.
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
                    PolicyOrg newpolicy = new PolicyOrg();
                    newpolicy = fwRule.Clone();

                    // The clone takes derived interfaces only when some were found, so an
                    // interface list that mapped to nothing keeps the policy's own.
                    if (newsrcintf.Count > 0)
                    {
                        newpolicy.listSrcIntf = newsrcintf;
                    }

                    if (newdstintf.Count > 0)
                    {
                        newpolicy.listDstIntf = newdstintf;
                    }

                    newpolicy.listDstAddr = newdstaddr;
                    newpolicy.listService = newservice;

                    if (natSource.TransSrcAddrType == "pool")
                    {
                        if (UseCentralNat)
                        {
                            if (newpolicy.listImpliedObject == null)
                            {
                                newpolicy.listImpliedObject = new List<string>();
                            }
                            newpolicy.listImpliedObject.AddRange(natSource.cNatTemp.NATIPPool);
                            newpolicy.listImpliedObject.AddRange(natSource.cNatTemp.OrigAddr);
                            newpolicy.UpdateNATType(true, false, SNATType.Interface);
                        }
                        else
                        {
                            GenerateIPPool(newpolicy);
                        }
                    }
                    else if (natSource.TransSrcAddrType == "interface")
                    {
                        newpolicy.UpdateNATType(true, false, SNATType.Interface);
                    }
                    else if (natSource.TransSrcAddrType == "off")
                    {
                        newpolicy.UpdateNATType(false, false, SNATType.Non);
                    }


                    // Unlike the in-place path, every translation type here gets the generated
                    // comment, "off" included.
                    newpolicy.strAutoGenComment = fwRule.strComment + " applied by source nat rule " + natSource.RuleName;

                    InsertNatPolicy(package, fwRule.strOrigName, newpolicy);

                }
            }
            return bret;
        }

        /// <summary>
        /// Tries case 1_1, and case 1_2 only when 1_1 doesn't match, returning listNatPolicy either
        /// way; the flags only decide whether 1_2 runs. The merge depth and restricted-address
        /// checks of CheckOverlap aren't repeated here.
        /// </summary>
        public List<PolicyOrg> ApplyNatByRuleSet(string package)
        {
            try
            {
                bool bret = ApplySource_1_1(package);
                if (bret)
                {
                    return listNatPolicy;
                }
                bret = ApplySource_1_2(package);
                if (bret)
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
