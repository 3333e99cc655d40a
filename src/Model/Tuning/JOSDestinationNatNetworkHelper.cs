/*
 * Decides whether a Junos destination NAT rule applies to a firewall policy and, when it does,
 * inserts a copy of the policy rewritten for that NAT. CheckOverlap and ApplyNatByRuleSet both run
 * the same two match tests in order. The first is for policies whose destination is "all", and the
 * second is for policies whose destination overlaps the address behind the rule's NAT pool. Each
 * test checks the rule's from-interface and its source addresses, and when the rule lists
 * protocols it compares the pool's translated port with the policy's services. Applying a match
 * narrows the copy's source to its overlap with the rule's source, can swap its destination for
 * the rule's VIP, and passes the copy to InsertNatPolicy. Address and range objects built along
 * the way are registered on natBase under derived names with "h-", "n-" or "range-" prefixes.
 */
using DalneTec.Model.Tuning;
using System;
using System.Collections.Generic;
using DalneTec.Utils;

namespace DalneTec.Model.Tuning
{
    public class JOSDestinationNatNetworkHelper : JOSDestinationNatHelper
    {
        public JOSDestinationNatNetworkHelper(JunosDestinationNat nat, PolicyOrg policy, NATTuningBase Base)
            : base(nat, policy, Base)
        {
            // The merge depth for destination NAT is read once here. CheckOverlap returns false at
            // Disable and runs the match tests only at Name or Content.
            natMergeDepth = natBase.JOSNatMergeDepth[JunOSNATType.DestinationNat];
        }

        /// description: check all match
        private bool NetworkDestinationNat_Policy_1_1()
        {
            // Matches policies whose destination is "all". The tests run in turn (from-interface,
            // then source, then destination, then service), and the first test that fails returns
            // false.
            if (!CheckFromInterface())
            {
                return false;
            }

            // The source passes when the rule names no source, when the policy's source is "all",
            // when both lists are equal, or when CheckSrcAddrOverlap finds any overlap, tried in
            // that order.
            bool bCmp = false;
            if (natDestination.SrcAddr != null)
            {
                if (fwRule.listSrcAddr.Contains("all"))
                {
                    bCmp = true;
                }
                else if (TuningUtil.ListEqual(fwRule.listSrcAddr, natDestination.SrcAddr))
                {
                    bCmp = true;
                }
                else if (CheckSrcAddrOverlap())
                {
                    bCmp = true;
                }
            }
            else
            {
                bCmp = true;
            }

            if (!bCmp)
            {
                return false;
            }

            bool dstCmp = false;
            // Only a policy destination of "all" passes here, and only when the rule itself has a
            // destination list, so a rule with null DstAddr never passes this test. Such a policy
            // can never pass NetworkDestinationNat_Policy_1_2, because CheckDstAddrOverlap returns
            // false for "all", so the two tests never both succeed.
            if (natDestination.DstAddr != null && fwRule.listDstAddr.Contains("all"))
            {
                dstCmp = true;
            }
            if (!dstCmp)
            {
                return false;
            }

            // With no protocols on the rule, the service test is skipped and passes. Otherwise the
            // pool's translated port must overlap a policy service.
            bool bCmpSvc = true;
            if (natDestination.Protocol != null && natDestination.Protocol.Count > 0)
            {
                bCmpSvc = CheckServiceOverlap();
            }
            if (!bCmpSvc)
            {
                return false;
            }
            return true;
        }

        /// description: check all match
        private bool NetworkDestinationNat_Policy_1_2()
        {
            // Matches policies with specific destinations. The source test is identical to
            // NetworkDestinationNat_Policy_1_1, but the destination must overlap the address
            // behind the rule's NAT pool.
            if (!CheckFromInterface())
            {
                return false;
            }

            bool bCmp = false;
            if (natDestination.SrcAddr != null)
            {
                if (fwRule.listSrcAddr.Contains("all"))
                {
                    bCmp = true;
                }
                else if (TuningUtil.ListEqual(fwRule.listSrcAddr, natDestination.SrcAddr))
                {
                    bCmp = true;
                }
                else if (CheckSrcAddrOverlap())
                {
                    bCmp = true;
                }
            }
            else
            {
                bCmp = true;
            }

            if (!bCmp)
            {
                return false;
            }

            // A rule with null DstAddr fails here. The overlap check compares the pool's
            // translated address, not DstAddr itself, against the policy's destinations.
            bool bCmpDst = false;
            if (natDestination.DstAddr != null)
            {
                bCmpDst = CheckDstAddrOverlap();
            }
            if (!bCmpDst)
            {
                return false;
            }

            bool bCmpSvc = true;
            if (natDestination.Protocol != null && natDestination.Protocol.Count > 0)
            {
                bCmpSvc = CheckServiceOverlap();
            }
            if (!bCmpSvc)
            {
                return false;
            }
            return true;
        }

        public string GenerateAddressIP(string strAddr)
        {
            string[] ss = strAddr.Split('/');
            if (ss.Length == 1)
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
            else if (ss.Length == 2)
            {
                // A non-numeric prefix makes Convert.ToInt32 throw rather than return "". A prefix
                // outside 0 to 32 falls through to "", and so does input with more than one '/'.
                int nLen = Convert.ToInt32(ss[1]);
                if (TuningUtil.IsIPAddress(ss[0]) && nLen >= 0 && nLen <= 32)
                {
                    if (nLen == 32)
                    {
                        Address addr = new Address();
                        addr.Name = "h-" + ss[0];
                        addr.IP = ss[0];
                        addr.Netmask = "255.255.255.255";
                        natBase.InsertNatAddressIP(addr.Name, addr);
                        return addr.Name;
                    }
                    if (nLen == 0 && ss[0].Equals("0.0.0.0"))
                    {
                        return "all";
                    }

                    Address add = new Address();
                    add.Name = "n-" + ss[0] + "_" + Convert.ToString(nLen);
                    add.IP = ss[0];
                    add.Netmask = TuningUtil.LenToMask(nLen);
                    natBase.InsertNatAddressIP(add.Name, add);
                    return add.Name;
                }
            }
            return "";
        }

        public List<string> GenerateAddressIPList(List<string> Addr)
        {
            List<string> listAddr = new List<string>();
            if (Addr != null && Addr.Count > 0)
            {
                foreach (string value in Addr)
                {
                    string name =  GenerateAddressIP(value);
                    if (!string.IsNullOrEmpty(name))
                    {
                        listAddr.Add(name);
                    }
                }
            }
            return listAddr;
        }


        /// <summary>
        /// Reports whether any of the rule's source addresses overlaps the policy's source. It
        /// checks by name first and then by content, through the inherited CheckAddressName and
        /// CheckAddressContent. Raw addresses are turned into registered objects first, so a call
        /// can add objects to natBase even when it returns false.
        /// </summary>
        public bool CheckSrcAddrOverlap()
        {
            try
            {
                List<string> listAddressName = new List<string>();
                // "ip" and "source-address" values are raw addresses and need generated objects.
                // "address book" and "source-address-name" values are already object names, and
                // any other type leaves the list empty, so the result is false.
                if (natDestination.SrcAddrType.Equals("ip") || natDestination.SrcAddrType.Equals("source-address"))
                {
                    listAddressName = GenerateAddressIPList(natDestination.SrcAddr);
                }
                else if (natDestination.SrcAddrType.Equals("address book") || natDestination.SrcAddrType.Equals("source-address-name"))
                {
                    listAddressName = natDestination.SrcAddr;
                }
                else if (string.IsNullOrEmpty(natDestination.SrcAddrType))
                {
                    // An empty type string counts as a match without looking at the SrcAddr
                    // values.
                    return true;
                }

                if (listAddressName.Contains("all"))
                {
                    return true;
                }

                foreach (string addr in listAddressName)
                {
                    if (CheckAddressName(addr, fwRule.listSrcAddr))
                    {
                        return true;
                    }
                    if (CheckAddressContent(addr, fwRule.listSrcAddr))
                    {
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and rethrown, so a failure aborts the caller's check instead
                // of reading as no overlap.
                ConverterManager.Instance.CurrentLogger.Error("Junos Source Nat Policy Check Failed: " + ex.Message);
                throw ex;
            }
            return false;
        }

        public string GenerateAddressRange(string strRange)
        {
            string rangename = "";
            string[] ss = strRange.Split('-');
            if (ss.Length == 2)
            {
                if (ss[0] == ss[1])
                {
                    Address addr = new Address();
                    addr.Name = "h-" + ss[0];
                    addr.IP = ss[0];
                    addr.Netmask = "255.255.255.255";
                    natBase.InsertNatAddressIP(addr.Name, addr);
                    rangename = addr.Name;

                }
                else
                {
                    AddressRange adr = new AddressRange();
                    adr.Name = "range-" + strRange;
                    adr.IPStart = ss[0];
                    adr.IPEnd = ss[1];
                    natBase.InsertNatAddressRange(adr.Name, adr);
                    rangename = adr.Name;

                }
            }
            return rangename;

        }

        /// <summary>
        /// Finds the pool named by TransDstAddr within the rule's logical system and returns an
        /// address object for its translated destination. It returns "" when either lookup misses
        /// or the pool has no usable address.
        /// </summary>
        private string ConvertJOSNatPoolToAddress()
        {
            NATTuningJunOS natBase = this.natBase;
            if (natBase.JOSDstNatPool.ContainsKey(natDestination.LogicalSystem) && natBase.JOSDstNatPool[natDestination.LogicalSystem].ContainsKey(natDestination.TransDstAddr))
            {
                JOSDstNatPool pool = natBase.JOSDstNatPool[natDestination.LogicalSystem][natDestination.TransDstAddr];
                // A "port" pool and a pool with no ToType both map to the single FromIP address,
                // while a "to" pool maps to the FromIP-ToIP range. Any other ToType gives "".
                if (pool.ToType == "port")
                {
                    if (!string.IsNullOrEmpty(pool.FromIP))
                    {
                        return GenerateAddressIP(pool.FromIP);
                    }
                }
                else if (pool.ToType == "to")
                {
                    if (!string.IsNullOrEmpty(pool.FromIP) && !string.IsNullOrEmpty(pool.ToIP))
                    {
                        string strRange = pool.FromIP + "-" + pool.ToIP;
                        return GenerateAddressRange(strRange);
                    }
                }
                else if (string.IsNullOrEmpty(pool.ToType) && !string.IsNullOrEmpty(pool.FromIP))
                {
                    return GenerateAddressIP(pool.FromIP);
                }
            }
            return "";
        }

        /// <summary>
        /// Compares the address the rule's NAT pool translates to against the policy's destinations
        /// by content. Only "pool" translation can produce a match.
        /// </summary>
        public bool CheckDstAddrOverlap()
        {
            try
            {
                // A policy destination of "all" returns false here, which leaves that case to
                // NetworkDestinationNat_Policy_1_1.
                if (fwRule.listDstAddr.Contains("all"))
                {
                    return false;
                }

                if (natDestination.TransDstAddrType == "off")
                {
                    ConverterManager.Instance.CurrentLogger.Debug("No pool defined for destination nat entry " + natDestination.nIndex);
                    return false;
                }

                // A pool that is missing, or that yields no address object, also ends in false.
                if (natDestination.TransDstAddrType == "pool" && !string.IsNullOrEmpty(natDestination.TransDstAddr))
                {
                    string name = ConvertJOSNatPoolToAddress();
                    if (!string.IsNullOrEmpty(name))
                    {
                        return CheckAddressContent(name, fwRule.listDstAddr);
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
        /// Reports whether the port a pool translates to overlaps any of the policy's services.
        /// Only a "port" pool with a Port value is compared. A pool with no ToType matches any
        /// service. "off", a "to" pool, a missing pool or any other translation type gives false.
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
                if (natDestination.TransDstAddrType == "pool" && !string.IsNullOrEmpty(natDestination.TransDstAddr))
                {
                    NATTuningJunOS natBase = this.natBase;
                    if (natBase.JOSDstNatPool.ContainsKey(natDestination.LogicalSystem) && natBase.JOSDstNatPool[natDestination.LogicalSystem].ContainsKey(natDestination.TransDstAddr))
                    {
                        JOSDstNatPool pool = natBase.JOSDstNatPool[natDestination.LogicalSystem][natDestination.TransDstAddr];
                        if (pool.ToType == "port")
                        {
                            if (!string.IsNullOrEmpty(pool.Port))
                            {
                                // Each NAT service entry covers the single translated port and any
                                // source port. For Port "8080" with protocol tcp, the entry is tcp
                                // with destination "8080-8080" and source "0-65535".
                                List<ServiceValueRange> listNatSvc = new List<ServiceValueRange>();
                                // When protocols are listed but none is tcp or udp, listNatSvc
                                // stays empty and the check below returns false.
                                if (natDestination.Protocol != null && natDestination.Protocol.Count > 0)
                                {
                                    // A tcp entry is built when tcp is listed, and a udp entry
                                    // when udp is listed.
                                    if (natDestination.Protocol.Contains("tcp"))
                                    {
                                        ServiceValueRange svcrange = new ServiceValueRange();
                                        svcrange.strDstPortRange = pool.Port + "-" + pool.Port;
                                        svcrange.strSrcPortRange = "0-65535";
                                        svcrange.strType = "tcp";
                                        listNatSvc.Add(svcrange);
                                    }
                                    if (natDestination.Protocol.Contains("udp"))
                                    {
                                        ServiceValueRange svcrange = new ServiceValueRange();
                                        svcrange.strDstPortRange = pool.Port + "-" + pool.Port;
                                        svcrange.strSrcPortRange = "0-65535";
                                        svcrange.strType = "udp";
                                        listNatSvc.Add(svcrange);
                                    }
                                }
                                else
                                {
                                    // Without protocols, both tcp and udp entries are built.
                                    // NetworkDestinationNat_Policy_1_1 and _1_2 call this method
                                    // only when Protocol is non-empty, so they never reach this
                                    // branch.
                                    ServiceValueRange tcpSvc = new ServiceValueRange();
                                    tcpSvc.strDstPortRange = pool.Port + "-" + pool.Port;
                                    tcpSvc.strSrcPortRange = "0-65535";
                                    tcpSvc.strType = "tcp";
                                    listNatSvc.Add(tcpSvc);

                                    ServiceValueRange udpSvc = new ServiceValueRange();
                                    udpSvc.strDstPortRange = pool.Port + "-" + pool.Port;
                                    udpSvc.strSrcPortRange = "0-65535";
                                    udpSvc.strType = "udp";
                                    listNatSvc.Add(udpSvc);
                                }

                                List<ServiceValueRange> listFwSvc = new List<ServiceValueRange>();
                                // Each policy service name is expanded into its port ranges
                                // through the firewall service collection before comparison.
                                foreach (string service in fwRule.listService)
                                {
                                    listFwSvc.AddRange(natBase._FWServiceCollections.GetRangeFormatService(service));
                                }

                                // An overlap count above zero is a match. An empty list on either
                                // side counts as no overlap.
                                if (listNatSvc.Count > 0 && listFwSvc.Count > 0)
                                {
                                    int nRes = TuningUtil.CheckListServiceOverlap(listNatSvc, listFwSvc);
                                    if (nRes > 0)
                                    {
                                        return true;
                                    }
                                }
                            }
                        }
                        else if (string.IsNullOrEmpty(pool.ToType))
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
        /// Reports whether the rule could apply to the policy by running the same two tests as
        /// ApplyNatByRuleSet, without building a new policy. The tests may still register address
        /// objects on natBase.
        /// </summary>
        public override bool CheckOverlap()
        {
            try
            {
                if (natMergeDepth == NATMergeDepth.Disable)
                {
                    return false;
                }
                // In restricted mode, a policy destination of "all" is rejected outright. Because
                // NetworkDestinationNat_Policy_1_1 requires "all", only
                // NetworkDestinationNat_Policy_1_2 can then match.
                if (ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch == true)
                {
                    if (fwRule.listDstAddr.Contains("all")) return false;
                }
                bool bRes = false;
                // Merge depths other than Name and Content return false.
                if (natMergeDepth == NATMergeDepth.Name || natMergeDepth == NATMergeDepth.Content)
                {
                    bRes = NetworkDestinationNat_Policy_1_1();
                    if (bRes)
                    {
                        return true;
                    }

                    bRes = NetworkDestinationNat_Policy_1_2();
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
        /// Decides whether one NAT address and the policy's addresses nest wholly one inside the
        /// other, comparing their expanded ranges. It returns true with bUseNatAddr true when the
        /// NAT address lies inside the policy's ranges, making the NAT address the narrower choice.
        /// It returns true with bUseNatAddr false when the policy's ranges lie inside the NAT
        /// address. On false, bUseNatAddr is left true.
        /// </summary>
        public bool CheckAddressFullInclusive(string strAddr, List<string> listPolicyAddr, NATTuningBase natBase, out bool bUseNatAddr)
        {
            try
            {
                bUseNatAddr = true;
                List<string> listNatAddr = natBase._FWAddressCollections.GetRangeFormatAddress(strAddr);
                List<string> listPolAddr = new List<string>();
                foreach (string addrname in listPolicyAddr)
                {
                    List<string> rangeList = natBase._FWAddressCollections.GetRangeFormatAddress(addrname);
                    listPolAddr.AddRange(rangeList);
                }

                List<string> listOverlap = TuningUtil.GetListRangeOverlap(listNatAddr, listPolAddr, true);
                if (listOverlap.Count == 0)
                {
                    return false;
                }

                // With one overlap piece, equality with the NAT range means the NAT range lies
                // inside the policy. Otherwise, a lone policy range equal to the piece lies inside
                // the NAT address.
                if (listOverlap.Count == 1)
                {
                    if (listNatAddr[0] == listOverlap[0])
                    {
                        bUseNatAddr = true;
                        return true;
                    }
                    if (listPolAddr.Count == 1 && listPolAddr[0] == listOverlap[0])
                    {
                        bUseNatAddr = false;
                        return true;
                    }
                }
                else if (listOverlap.Count > 1)
                {
                    // With several pieces, they are merged by MergeListRangeOverlap, and each
                    // merged range is intersected with the first NAT range. An intersection equal
                    // to that range means the NAT range is covered. Only the first range of the
                    // NAT address is tested here.
                    List<string> rangeList = TuningUtil.MergeListRangeOverlap(listOverlap);
                    if (rangeList.Count > 0)
                    {
                        foreach (string strRange in rangeList)
                        {
                            string strTmp = TuningUtil.GetRangeOverlap(strRange, listNatAddr[0], true);
                            if (listNatAddr[0].Equals(strTmp))
                            {
                                bUseNatAddr = true;
                                return true;
                            }
                        }
                    }

                    // The policy lies inside the NAT address when GetListNameOverlap reports as
                    // many entries as there are policy ranges, meaning every policy range
                    // reappears unchanged among the overlap pieces.
                    List<string> listName = TuningUtil.GetListNameOverlap(listPolAddr, listOverlap);
                    if (listName.Count == listPolAddr.Count)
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
        /// True when any range of the NAT address overlaps any range of the policy addresses. It is
        /// used after CheckAddressFullInclusive has ruled out full nesting.
        /// </summary>
        public bool CheckAddressPartialOverlap(string strAddr, List<string> listPolicyAddr, NATTuningBase natBase)
        {
            try
            {
                List<string> listNatAddr = natBase._FWAddressCollections.GetRangeFormatAddress(strAddr);
                List<string> listPolAddr = new List<string>();
                foreach (string addrname in listPolicyAddr)
                {
                    listPolAddr.AddRange(natBase._FWAddressCollections.GetRangeFormatAddress(addrname));
                }

                List<string> listOverlap = TuningUtil.GetListRangeOverlap(listNatAddr, listPolAddr, true);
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

        /// <summary>
        /// For each NAT address, builds the names that cover its overlap with the policy addresses,
        /// and concatenates them. Full nesting contributes the narrower side whole, partial overlap
        /// contributes the overlap pieces, and no overlap contributes nothing. Nothing removes
        /// repeats, so a policy name can appear more than once.
        /// </summary>
        public List<string> CalculateAddressContent(List<string> listNatAddr, List<string> listPolicyAddr, NATTuningBase natBase)
        {
            try
            {
                List<string> listCalAddr = new List<string>();
                foreach (string natAddr in listNatAddr)
                {
                    bool useNatAddr = true;
                    if (CheckAddressFullInclusive(natAddr, listPolicyAddr, natBase, out useNatAddr))
                    {
                        string strPolicyAddr = string.Join(",", listPolicyAddr.ToArray());
                        ConverterManager.Instance.CurrentLogger.Debug("Detect address full inclusive between nat address " + natAddr + " and policy address " + strPolicyAddr);
                        if (useNatAddr)
                        {
                            listCalAddr.Add(natAddr);
                        }
                        else
                        {
                            listCalAddr.AddRange(listPolicyAddr);
                        }
                    }
                    else if (CheckAddressPartialOverlap(natAddr, listPolicyAddr, natBase))
                    {
                        string strPolicyAddr = string.Join(",", listPolicyAddr.ToArray());
                        ConverterManager.Instance.CurrentLogger.Debug("Detect address partial overlap between nat address " + natAddr + " and policy address " + strPolicyAddr);
                        List<string> listNatRange = natBase._FWAddressCollections.GetRangeFormatAddress(natAddr);
                        // Each policy range string is mapped to the first policy name that
                        // produced it, so an overlap piece equal to a whole policy range can be
                        // written as that name.
                        Dictionary<string, string> dictPolAddr = new Dictionary<string, string>();
                        List<string> listPolRange = new List<string>();
                        foreach (string addrname in listPolicyAddr)
                        {
                            List<string> rangeList = natBase._FWAddressCollections.GetRangeFormatAddress(addrname);
                            foreach (string str in rangeList)
                            {
                                if (!dictPolAddr.ContainsKey(str))
                                {
                                    dictPolAddr.Add(str, addrname);
                                }
                                listPolRange.Add(str);
                            }
                        }

                        List<string> listOverlap = TuningUtil.GetListRangeOverlap(listNatRange, listPolRange, true);
                        if (listOverlap.Count > 0)
                        {
                            foreach (string str in listOverlap)
                            {
                                if (dictPolAddr.ContainsKey(str))
                                {
                                    listCalAddr.Add(dictPolAddr[str]);
                                }
                                else
                                {
                                    // Any other piece becomes a new object through
                                    // GenerateAddressRange. That yields a name only for a
                                    // start-end string with exactly one '-', and "" otherwise.
                                    string strAddr = GenerateAddressRange(str);
                                    listCalAddr.Add(strAddr);
                                }
                            }
                        }
                    }
                    else
                    {
                        string strPolicyAddr = string.Join(",", listPolicyAddr.ToArray());
                        ConverterManager.Instance.CurrentLogger.Debug("Detect address no overlap between nat address " + natAddr + " and policy address " + strPolicyAddr);
                    }
                }
                return listCalAddr;
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Narrows a policy's address list to its overlap with the NAT rule's list and returns the
        /// names to use. "all" on either side, or equal lists, return one of the input lists itself
        /// rather than a copy, so the caller's result then shares that list object. Otherwise,
        /// names shared after expansion are kept, and the leftovers on both sides are compared by
        /// content.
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

                List<string> listAddrPolicy = new List<string>();
                foreach (string addrname in PolicyAddr)
                {
                    // Both sides are expanded with FlatAddress so that shared members can be found
                    // by name.
                    List<string> rangeList = natBase._FWAddressCollections.FlatAddress(addrname);
                    if (rangeList.Count > 0)
                    {
                        listAddrPolicy.AddRange(rangeList);
                    }
                }

                List<string> listAddrNat = new List<string>();
                foreach (string addrname in NatAddr)
                {
                    List<string> rangeList = natBase._FWAddressCollections.FlatAddress(addrname);
                    if (rangeList.Count > 0)
                    {
                        listAddrNat.AddRange(rangeList);
                    }
                }

                // When the shared names account for every expanded policy name, the whole policy
                // list is returned, and the same holds for the NAT side. For example, with two
                // policy names, three NAT names and one shared, neither count matches. The one
                // unshared policy name and the two unshared NAT names then go to
                // CalculateAddressContent.
                List<string> listCalAddr = TuningUtil.GetListNameOverlap(listAddrPolicy, listAddrNat);
                if (listCalAddr.Count > 0)
                {
                    if (listCalAddr.Count == listAddrPolicy.Count)
                    {
                        return PolicyAddr;
                    }
                    if (listCalAddr.Count == listAddrNat.Count)
                    {
                        return NatAddr;
                    }
                    List<string> listNatRange = new List<string>();
                    List<string> listPolicyRange = new List<string>();
                    foreach (string addr in listAddrNat)
                    {
                        if (!listCalAddr.Contains(addr))
                        {
                            listNatRange.Add(addr);
                        }
                    }
                    foreach (string addr in listAddrPolicy)
                    {
                        if (!listCalAddr.Contains(addr))
                        {
                            listPolicyRange.Add(addr);
                        }
                    }

                    // Content results are appended after the shared names. If either side has no
                    // leftovers, only the shared names are returned.
                    if (listNatRange.Count > 0 && listPolicyRange.Count > 0)
                    {
                        List<string> listChange = CalculateAddressContent(listNatRange, listPolicyRange, natBase);
                        if (listChange.Count > 0)
                        {
                            listCalAddr.AddRange(listChange);
                        }
                    }
                }
                else
                {
                    // With no shared names, the whole expanded lists are compared by content, and
                    // an empty list is returned when nothing overlaps.
                    List<string> listChangeAddr = CalculateAddressContent(listAddrNat, listAddrPolicy, natBase);
                    if (listChangeAddr.Count > 0)
                    {
                        listCalAddr.AddRange(listChangeAddr);
                    }
                }
                return listCalAddr;
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// When NetworkDestinationNat_Policy_1_1 matches, adds a clone of the policy rewritten for
        /// the rule and returns true. Otherwise it inserts no policy and returns false.
        /// </summary>
        public bool ApplyDestination_1_1(string package)
        {
            if (NetworkDestinationNat_Policy_1_1())
            {
                //conver nat policy
                PolicyOrg np = fwRule.Clone();
                if (natDestination.SrcAddr != null)
                {

                    // The source is narrowed only when the rule names sources and the policy's
                    // source is neither "all" nor already equal. "source-address" values are raw
                    // addresses turned into objects first, "source-address-name" values are used
                    // as names, and any other type keeps the policy's source.
                    if (!np.listSrcAddr.Contains("all") && !TuningUtil.ListEqual(np.listSrcAddr, natDestination.SrcAddr))
                    {
                        if (natDestination.SrcAddrType.Equals("source-address"))
                        {
                            List<string> listAddr = GenerateAddressIPList(natDestination.SrcAddr);
                            np.listSrcAddr = CalculateAddress(listAddr, np.listSrcAddr);
                        }
                        else if (natDestination.SrcAddrType.Equals("source-address-name"))
                        {
                            np.listSrcAddr = CalculateAddress(natDestination.SrcAddr, np.listSrcAddr);
                        }
                    }
                }
                // The destination is replaced by the VIP name alone, so the new policy matches
                // traffic sent to the virtual IP. Without a VIP it keeps its destinations.
                if (natDestination.CentralVIPItem != null)
                {
                    np.listDstAddr.Clear();
                    np.listDstAddr.Add(natDestination.CentralVIPItem.Name);
                }
                np.UpdateNATType(false, true, SNATType.Non);
                // The generated comment keeps the original comment and names the NAT rule. The
                // clone is inserted under the original policy name in the given package.
                np.strAutoGenComment = fwRule.strComment + " applied by destination nat rule " + natDestination.RuleName;
                InsertNatPolicy(package, fwRule.strOrigName, np);

                return true;
            }
            return false;
        }

        /// <summary>
        /// Performs the same rewrite as ApplyDestination_1_1, reached for policies that pass
        /// NetworkDestinationNat_Policy_1_2 instead.
        /// </summary>
        public bool ApplyDestination_1_2(string package)
        {
            if (NetworkDestinationNat_Policy_1_2())
            {
                //conver nat policy
                PolicyOrg np = fwRule.Clone();
                if (natDestination.SrcAddr != null)
                {

                    if (!np.listSrcAddr.Contains("all") && !TuningUtil.ListEqual(np.listSrcAddr, natDestination.SrcAddr))
                    {
                        if (natDestination.SrcAddrType.Equals("source-address"))
                        {
                            List<string> listAddr = GenerateAddressIPList(natDestination.SrcAddr);
                            np.listSrcAddr = CalculateAddress(listAddr, np.listSrcAddr);
                        }
                        else if (natDestination.SrcAddrType.Equals("source-address-name"))
                        {
                            np.listSrcAddr = CalculateAddress(natDestination.SrcAddr, np.listSrcAddr);
                        }
                    }
                }
                if (natDestination.CentralVIPItem != null)
                {
                    np.listDstAddr.Clear();
                    np.listDstAddr.Add(natDestination.CentralVIPItem.Name);
                }
                np.UpdateNATType(false, true, SNATType.Non);
                np.strAutoGenComment = fwRule.strComment + " applied by destination nat rule " + natDestination.RuleName;
                InsertNatPolicy(package, fwRule.strOrigName, np);

                return true;
            }
            return false;
        }



        /// <summary>
        /// Applies the rule by trying the destination-all match first and the pool-overlap match
        /// second, stopping after the first that succeeds. Every path returns the inherited
        /// listNatPolicy; the boolean results only decide whether the second match is tried.
        /// </summary>
        public List<PolicyOrg> ApplyNatByRuleSet(string package)
        {
            try
            {
                bool returnVal;
                //destination 1:1
                returnVal = ApplyDestination_1_1(package);
                if (returnVal)
                {
                    return listNatPolicy;
                }

                //destination 1:2
                returnVal = ApplyDestination_1_2(package);
                if (returnVal)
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
