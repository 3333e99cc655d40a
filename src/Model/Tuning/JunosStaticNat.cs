/*
 * Holds one static NAT rule and folds it into firewall policies. The rule has a destination
 * address and a translated destination address, given either as an "ip" address/prefix or as an
 * "address book" entry name. ApplyNatToPolicy screens a policy, decides from the translated
 * address whether the rule is host or network NAT, and hands the work to the matching helper. The
 * other methods do the address work. They turn prefixes and ranges into named address, range and
 * VIP objects registered in the NATTuningBase passed in. They also compare rule addresses with
 * policy addresses by name or by IP range. Several of these checks register address objects as
 * they run, so calling them changes natBase.
 */
using DalneTec.Model.Tuning;
using DalneTec.Utils;
using System.Collections.Generic;
using System;

namespace DalneTec.Model.Tuning
{
    [Serializable]
    public class JunosStaticNat : JOSNAT
    {
        /// <summary>
        /// GetPublicAddrRange reads DstAddr as a bare address, as an address/prefix, or otherwise
        /// as an address-book name.
        /// </summary>
        public string DstAddr { get; set; }
        /// <summary>
        /// TransDstAddrType selects how TransDstAddr is read: "ip" means an address with an
        /// optional /prefix, and "address book" means an entry name. "inet" makes every match check
        /// below return false.
        /// </summary>
        public string TransDstAddrType { get; set; }
        public string TransDstAddr { get; set; }
        public string FromType { get; set; }
        public List<string> From { get; set; }
        public string LogicalSystem { get; set; }

        /// <summary>
        /// Sets every string to empty and From to an empty list, so the Equals and Split calls
        /// below do not meet null unless a property is later set to null.
        /// </summary>
        public JunosStaticNat()
        {
            DstAddr               = "";
            TransDstAddr          = "";
            TransDstAddrType      = "";
            FromType              = "";
            From                  = new List<string>();
            LogicalSystem         = "";
        }

        public override List<PolicyOrg> ApplyNatToPolicy(string package, PolicyOrg policy, NATTuningBase natBase)
        {
            try
            {
                List<PolicyOrg> newPList = new List<PolicyOrg>();

                // Deny and disabled policies produce no NAT-derived policies; an empty list means
                // nothing was generated.
                if (policy.strAction.Equals("deny") ||
                    policy.strStatus.Equals("disable"))
                {
                    return newPList;
                }

                // A policy with a negated source, destination or service is skipped entirely.
                if (policy.bSrcNegate || policy.bDstNegate || policy.bServiceNegate)
                {
                    return newPList;
                }

                // Only IPv4 policies are processed.
                if (policy.nIPvType != PolicyIPvType.Policy4)
                {
                    return newPList;
                }

                // Host NAT is tested before network NAT. A /32 translated prefix can only be host
                // NAT, because IsNetworkNat requires a prefix below 32.
                if (natBase.IsFirewallPolicy(policy.strOriginal))
                {
                    //host nat
                    if (IsHostNat(natBase))
                    {
                        JOSHostStaticNatHelper helper = new JOSHostStaticNatHelper(this, policy, natBase);

                        // The helper's result is returned only when CheckOverlap passes; otherwise
                        // control falls through to the empty list.
                        if (helper.CheckOverlap())
                        {
                            return helper.ApplyHostNatByRuleSet(package);
                        }
                    }
                    else if (IsNetworkNat(natBase))
                    {
                        JOSNetworkStaticNatHelper helper = new JOSNetworkStaticNatHelper(this, policy, natBase);
                        if (helper.CheckOverlap())
                        {
                            return helper.ApplyNetworkNatByRuleSet(package);
                        }
                    }
                }
                return newPList;
            }
            catch (Exception ex)
            {
                // The error message is logged and the exception is rethrown, so callers still see
                // the failure.
                ConverterManager.Instance.CurrentLogger.Error("Exception: " + ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// whether it is host nat
        /// </summary>
        public bool IsHostNat(NATTuningBase natBase)
        {
            if (TransDstAddrType.Equals("ip"))
            {
                string[] A = TransDstAddr.Split('/');
                if (A.Length == 2 && A[1] == "32")
                {
                    return true;
                }
            }
            else if (TransDstAddrType.Equals("address book"))
            {
                if (!string.IsNullOrEmpty(TransDstAddr))
                {
                    // The range from IC is read only when CheckPKConstrain returns false. A range
                    // with no dash, or one whose two ends are equal, is a single host.
                    if (!natBase._FWAddressCollections.IC.CheckPKConstrain(TransDstAddr))
                    {
                        string range = natBase._FWAddressCollections.IC.GetRange(TransDstAddr);
                        string[] B = range.Split('-');
                        if (B.Length == 1)
                        {
                            return true;
                        }
                        else if (B.Length == 2 && B[0] == B[1])
                        {
                            return true;
                        }
                    }
                }
            }
            // Any other type, such as "inet", or an empty entry name gives false.
            return false;
        }

        /// <summary>
        /// whether it is network nat
        /// </summary>
        public bool IsNetworkNat(NATTuningBase natBase)
        {
            if (TransDstAddrType.Equals("ip"))
            {
                string[] A = TransDstAddr.Split('/');
                if (A.Length == 2)
                {
                    int pLen = int.Parse(A[1]);
                    if (pLen < 32)
                    {
                        return true;
                    }
                }
            }
            else if (TransDstAddrType.Equals("address book"))
            {
                if (!string.IsNullOrEmpty(TransDstAddr))
                {
                    if (!natBase._FWAddressCollections.IC.CheckPKConstrain(TransDstAddr))
                    {
                        string range = natBase._FWAddressCollections.IC.GetRange(TransDstAddr);
                        string[] B = range.Split('-');
                        if (B.Length == 2 && B[0] != B[1])
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Turns an address string into the name of a NAT address object registered through
        /// InsertNatAddressIP and returns that name. It returns "" for an empty or invalid address,
        /// a prefix outside 0..32, or more than one "/". Convert.ToInt32 throws on a non-numeric
        /// prefix.
        /// </summary>
        public string GenerateAddressIP(string strAddr, NATTuningBase natBase)
        {
            string[] A = strAddr.Split('/');
            if (A.Length == 1)
            {
                if (!string.IsNullOrEmpty(strAddr))
                {
                    if (TuningUtil.IsIPAddress(strAddr))
                    {
                        Address natAddr = new Address();
                        // A bare address becomes a host object named "h-" plus the address, with
                        // mask 255.255.255.255. The /32 branch builds the same name, so both
                        // spellings lead to one object.
                        natAddr.Name = "h-" + strAddr;
                        natAddr.IP = strAddr;
                        natAddr.Netmask = "255.255.255.255";
                        natBase.InsertNatAddressIP(natAddr.Name, natAddr);

                        return natAddr.Name;
                    }
                }
            }
            else if (A.Length == 2)
            {
                int pLen = Convert.ToInt32(A[1]);

                if (TuningUtil.IsIPAddress(A[0]) && pLen >= 0 && pLen <= 32)
                {
                    if (pLen == 32)
                    {
                        Address natAddr = new Address();
                        natAddr.Name = "h-" + A[0];
                        natAddr.IP = A[0];
                        natAddr.Netmask = "255.255.255.255";
                        natBase.InsertNatAddressIP(natAddr.Name, natAddr);

                        return natAddr.Name;
                    }
                    else if (pLen == 0 && A[0].Equals("0.0.0.0"))
                    {
                        return "all";
                    }
                    else
                    {
                        Address natSubnetAddr = new Address();
                        natSubnetAddr.Name = "n-" + A[0] + "_" + Convert.ToString(pLen);
                        natSubnetAddr.IP = A[0];
                        natSubnetAddr.Netmask = TuningUtil.LenToMask(pLen);
                        natBase.InsertNatAddressIP(natSubnetAddr.Name, natSubnetAddr);

                        return natSubnetAddr.Name;
                    }
                }
            }

            return "";
        }

        public string GenerateAddressRange(string strRange, NATTuningBase natBase)
        {
            string range = "";
            // Expects "start-end"; input that does not split into exactly two parts returns "" and
            // registers nothing.
            string[] A = strRange.Split('-');
            if (A.Length == 2)
            {
                //single host
                if (A[0] == A[1])
                {
                    Address natAddr = new Address();
                    natAddr.Name = "h-" + A[0];
                    natAddr.IP = A[0];
                    natAddr.Netmask = "255.255.255.255";
                    natBase.InsertNatAddressIP(natAddr.Name, natAddr);
                    range = natAddr.Name;
                }
                else
                {
                    AddressRange natAddrRange = new AddressRange();
                    natAddrRange.Name = "range-" + strRange;
                    natAddrRange.IPStart = A[0];
                    natAddrRange.IPEnd = A[1];
                    natBase.InsertNatAddressRange(natAddrRange.Name, natAddrRange);
                    range = natAddrRange.Name;
                }
            }
            return range;
        }

        /// <summary>
        /// Get VIP address range from static nat
        /// </summary>
        public string GetPublicAddrRange(NATTuningBase natBase)
        {
            if (TuningUtil.IsSubnet(DstAddr) || TuningUtil.IsIPAddress(DstAddr))
            {
                string[] info = DstAddr.Split('/');
                if (info.Length == 2)
                {
                    int pLen = Convert.ToInt32(info[1]);
                    string mask = TuningUtil.LenToMask(pLen);
                    return TuningUtil.GetIPRange(info[0], mask);

                }
                else
                {
                    return DstAddr + "-" + DstAddr;
                }
            }
            else
            {
                List<string> rangelist = new List<string>();
                rangelist = natBase._FWAddressCollections.GetRangeFormatAddress(DstAddr);
                if (rangelist.Count > 0)
                {
                    return rangelist[0];
                }
            }

            return "";
        }

        /// <summary>
        /// Get VIP mapped address from static nat translated address
        /// </summary>
        public string GetPrivateAddrRange(NATTuningBase natBase)
        {
            // Unlike GetPublicAddrRange, an "ip" value with no /prefix yields "" here.
            if (TransDstAddrType == "ip")
            {
                if (!string.IsNullOrEmpty(TransDstAddr))
                {
                    string[] A = TransDstAddr.Split('/');
                    if (A.Length == 2)
                    {
                        int pLen = Convert.ToInt32(A[1]);
                        string mask = TuningUtil.LenToMask(pLen);
                        return TuningUtil.GetIPRange(A[0], mask);
                    }
                }
            }
            else if (TransDstAddrType == "address book")
            {
                if (!string.IsNullOrEmpty(TransDstAddr))
                {
                    // Address-book entries are resolved through IC.GetRange only when
                    // CheckPKConstrain returns false, the same gate IsHostNat and IsNetworkNat
                    // use.
                    if (!natBase._FWAddressCollections.IC.CheckPKConstrain(TransDstAddr))
                    {
                        return natBase._FWAddressCollections.IC.GetRange(TransDstAddr);
                    }
                }
            }
            return "";
        }

        /// <summary>
        /// Generate VIP based on static nat rule
        /// Public address range converted to VIP-range, in Policy page, VIA Destination NAT mode is used
        /// Private address range converted to mapped-IP-range, in Policy page, VIA Destination NAT mode is used
        /// </summary>
        public string GenerateVIPFromNAT(NATTuningBase natBase)
        {
            // Builds a VIP on interface "any", takes the external range from DstAddr and the
            // mapped start from the translated address, then registers the VIP in natBase and
            // returns its name.
            string publicAddrRange = GetPublicAddrRange(natBase);
            string privateAddrRange = GetPrivateAddrRange(natBase);
            VIP vip = new VIP();
            vip.ExtInterface = "any";

            string[] info = publicAddrRange.Split('-');

            if (info.Length == 2 && info[0] == info[1])
            {
                vip.Name = "vip-" + info[0];
            }
            else
            {
                vip.Name = "vip-" + publicAddrRange;
            }
            // A public value with no dash is used as both external start and end.
            if (info.Length == 2)
            {
                vip.ExtIPStart = info[0];
                vip.ExtIPEnd = info[1];
            }
            else
            {
                vip.ExtIPStart = publicAddrRange;
                vip.ExtIPEnd = publicAddrRange;
            }

            string[] info2 = privateAddrRange.Split('-');

            // Only the start of the private range is stored; no mapped end is set here.
            if (info2.Length == 2)
            {
                vip.MappedIPStart = info2[0];
            }
            else
            {
                vip.MappedIPStart = privateAddrRange;
            }

            natBase.InsertNatVIP(vip.Name, vip);
            return vip.Name;
        }

        /// <summary>
        /// Returns true when this rule's translated destination overlaps the policy's source
        /// addresses.
        /// </summary>
        public bool CheckSrcAddrMatch(PolicyOrg policy, NATTuningBase natBase)
        {
            try
            {
                if (TransDstAddrType.Equals("inet"))
                {
                    return false;
                }

                //New address created based on translated IP or DST address book
                List<string> SrcAddrRange = new List<string>();
                if (TransDstAddrType.Equals("ip"))
                {
                    // For "ip", the translated address is registered through GenerateAddressIP
                    // first, so this check adds address objects to natBase.
                    string name = GenerateAddressIP(TransDstAddr, natBase);
                    SrcAddrRange.Add(name);
                }
                else if (TransDstAddrType.Equals("address book"))
                {
                    SrcAddrRange.Add(TransDstAddr);
                }

                //Policy src address Range
                List<string> policySrcRange = new List<string>();
                List<string> rangelist = new List<string>();
                foreach (string str in policy.listSrcAddr)
                {
                    // A source of "all" matches at once, before any address is flattened.
                    if (str.Equals("all"))
                    {
                        return true;
                    }
                    rangelist = natBase._FWAddressCollections.FlatAddress(str);
                    if (rangelist.Count > 0)
                    {
                        policySrcRange.AddRange(rangelist);
                    }
                }

                // Matches are tested by shared names from GetListNameOverlap first, then by
                // content through CheckAddressContent for each translated name.
                List<string> overlaplist = TuningUtil.GetListNameOverlap(policySrcRange, SrcAddrRange);
                if (overlaplist.Count > 0)
                {
                    return true;
                }

                foreach (string str in SrcAddrRange)
                {
                    if (natBase.CheckAddressContent(str, policySrcRange))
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
        /// Uses the same steps as CheckSrcAddrMatch on the policy's destination list, including
        /// registering an "ip" translated address through GenerateAddressIP.
        /// </summary>
        public bool CheckDstAddrMatch(PolicyOrg policy, NATTuningBase natBase)
        {
            try
            {
                if (TransDstAddrType.Equals("inet"))
                {
                    return false;
                }

                //New address created based on translated IP or DST address book
                List<string> dstAddrRange = new List<string>();
                if (TransDstAddrType.Equals("ip"))
                {
                    string name = GenerateAddressIP(TransDstAddr, natBase);
                    dstAddrRange.Add(name);
                }

                else if (TransDstAddrType.Equals("address book"))
                {
                    dstAddrRange.Add(TransDstAddr);
                }

                //Policy dst address Range
                List<string> policyDstRange = new List<string>();
                List<string> rangelist = new List<string>();
                foreach (string str in policy.listDstAddr)
                {
                    if (str.Equals("all"))
                    {
                        return true;
                    }

                    rangelist = natBase._FWAddressCollections.FlatAddress(str);
                    if (rangelist.Count > 0)
                    {
                        policyDstRange.AddRange(rangelist);
                    }
                }

                List<string> overlaplist = TuningUtil.GetListNameOverlap(policyDstRange, dstAddrRange);
                if (overlaplist.Count > 0)
                {
                    return true;
                }

                foreach (string str in dstAddrRange)
                {
                    if (natBase.CheckAddressContent(str, policyDstRange))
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
        /// Returns true only when the translated destination resolves to exactly one range string
        /// and that exact string is among the ranges of listAddr. It compares range text rather
        /// than containment and has no shortcut for "all".
        /// </summary>
        public bool CheckExactMatch(List<string> listAddr, NATTuningBase natBase)
        {
            if (TransDstAddrType.Equals("inet"))
            {
                return false;
            }

            List<string> dstAddrRange = new List<string>();

            string ipRange = "";

            if (TransDstAddrType.Equals("ip"))
            {
                string[] A = TransDstAddr.Split('/');

                // An "ip" value without a /prefix leaves dstAddrRange empty, so the result is
                // false.
                if (A.Length == 2)
                {
                    int pLen = System.Convert.ToInt32(A[1]);
                    string netmask = TuningUtil.LenToMask(pLen);
                    ipRange = TuningUtil.GetIPRange(A[0], netmask);
                    dstAddrRange.Add(ipRange);
                }
            }
            else if (TransDstAddrType.Equals("address book"))
            {
                // An address-book entry that resolves to several ranges also fails the
                // single-range test below.
                dstAddrRange = natBase._FWAddressCollections.GetRangeFormatAddress(TransDstAddr);
            }

            //Policy address Range
            List<string> policyRange = new List<string>();
            List<string> rangelist = new List<string>();
            foreach (string str in listAddr)
            {
                rangelist = natBase._FWAddressCollections.GetRangeFormatAddress(str);
                policyRange.AddRange(rangelist);
            }

            if (dstAddrRange.Count == 1 && policyRange.Contains(dstAddrRange[0]))
            {
                return true;
            }
            return false;
        }

        //A Address is full inclusive in Address B if all A address range are included in policy addresses(B* range)
        public bool CheckAddressFullInclusive(string strAddr, List<string> listPolicyAddr, NATTuningBase natBase, out bool bUseNatAddr)
        {
            try
            {
                // bUseNatAddr tells the caller which side to keep: true when strAddr lies inside
                // the policy addresses, false when the policy addresses lie inside strAddr. It is
                // set first so the out value is assigned on every return.
                bUseNatAddr = true;
                List<string> list1 = natBase._FWAddressCollections.GetRangeFormatAddress(strAddr);
                List<string> list2 = new List<string>();
                foreach (string addr in listPolicyAddr)
                {
                    List<string> list = natBase._FWAddressCollections.GetRangeFormatAddress(addr);
                    list2.AddRange(list);
                }

                List<string> overlaplist = TuningUtil.GetListRangeOverlap(list1, list2, true);
                if (overlaplist.Count == 0)
                {
                    return false;
                }
                else if (overlaplist.Count == 1)
                {
                    //Given Address is included in Policy Address or equal to it
                    if (list1[0] == overlaplist[0])
                    {
                        bUseNatAddr = true;
                        return true;
                    }
                    else if (list2.Count == 1 && list2[0] == overlaplist[0])
                    {
                        bUseNatAddr = false;
                        return true;
                    }

                }
                else if (overlaplist.Count > 1)
                {
                    // With several overlaps, MergeListRangeOverlap joins them. If GetRangeOverlap
                    // of any merged range with list1[0] gives back list1[0], strAddr counts as
                    // covered.
                    List<string> combinelist = TuningUtil.MergeListRangeOverlap(overlaplist);
                    if (combinelist.Count > 0)
                    {
                        foreach (string addr in combinelist)
                        {
                            string retstr = TuningUtil.GetRangeOverlap(addr, list1[0], true);
                            if (list1[0].Equals(retstr))
                            {
                                bUseNatAddr = true;
                                return true;
                            }
                        }
                    }

                    // Otherwise, if every policy range appears by name among the overlaps, the
                    // policy side is kept instead.
                    List<string> overlapnamelist = TuningUtil.GetListNameOverlap(list2, overlaplist);
                    if (overlapnamelist.Count == list2.Count)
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
            // Cases that fit no branch, such as a single overlap equal to neither side, return
            // false.
            return false;
        }

        // Check Partial Overlap. list1 is src address book list, list2 is policy address book list
        public bool CheckAddressPartialOverlap(string strAddr, List<string> listPolicyAddr, NATTuningBase natBase)
        {
            try
            {
                List<string> list1 = natBase._FWAddressCollections.GetRangeFormatAddress(strAddr);
                List<string> list2 = new List<string>();
                foreach (string addr in listPolicyAddr)
                {
                    list2.AddRange(natBase._FWAddressCollections.GetRangeFormatAddress(addr));
                }

                // Returns true when any range of strAddr overlaps any policy range, even when
                // neither side contains the other.
                List<string> overlaplist = TuningUtil.GetListRangeOverlap(list1, list2, true);
                if (overlaplist.Count == 0)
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

        #region Provide two algorithms for calculating address
        // two list are seprated and known to have overlap relationship
        public List<string> CalculateAddressContent(List<string> listNatAddr, List<string> listPolicyAddr, NATTuningBase natBase)
        {
            try
            {
                // Concatenates the results for every NAT address; duplicates across NAT addresses
                // are not removed.
                List<string> ret = new List<string>();

                foreach (string natAddr in listNatAddr)
                {
                    bool bUseNatAddr = true;
                    if (CheckAddressFullInclusive(natAddr, listPolicyAddr, natBase, out bUseNatAddr))
                    {   // full inclusion , Pt or F in P1
                        string strAddrList = String.Join(",", listPolicyAddr.ToArray());
                        ConverterManager.Instance.CurrentLogger.Debug("Detect address full inclusive between nat address " + natAddr + " and policy address " + strAddrList);

                        // On full inclusion, either the NAT address alone or every policy address
                        // is added, depending on bUseNatAddr.
                        if (bUseNatAddr)
                        {
                            ret.Add(natAddr);
                        }
                        else
                        {
                            ret.AddRange(listPolicyAddr);
                        }
                    }
                    else if (CheckAddressPartialOverlap(natAddr, listPolicyAddr, natBase))
                    {   // Part of policy range overlap with one of nat address
                        string strAddrList = String.Join(",", listPolicyAddr.ToArray());
                        ConverterManager.Instance.CurrentLogger.Debug("Detect address partial overlap between nat address " + natAddr + " and policy address " + strAddrList);

                        List<string> NatRanges = natBase._FWAddressCollections.GetRangeFormatAddress(natAddr);

                        // recordIDHT maps each policy range string to the first policy address
                        // that produced it. An overlap equal to an existing policy range then
                        // reuses that address name instead of creating a new object.
                        Dictionary<string, string> recordIDHT = new Dictionary<string, string>();

                        List<string> PolicyRanges = new List<string>();
                        foreach (string policyAddr in listPolicyAddr)
                        {
                            List<string> list1 = natBase._FWAddressCollections.GetRangeFormatAddress(policyAddr);
                            foreach (string range in list1)
                            {
                                if (!recordIDHT.ContainsKey(range))
                                {
                                    recordIDHT.Add(range, policyAddr);
                                }
                                PolicyRanges.Add(range);
                            }
                        }

                        List<string> res = TuningUtil.GetListRangeOverlap(NatRanges, PolicyRanges, true);
                        if (res.Count > 0)
                        {
                            foreach (string range in res)
                            {
                                if (recordIDHT.ContainsKey(range))
                                {
                                    ret.Add(recordIDHT[range]);
                                }
                                else
                                {
                                    // An overlap matching no policy range gets a new host or range
                                    // object from GenerateAddressRange, which registers it in
                                    // natBase.
                                    string ipname = GenerateAddressRange(range, natBase);
                                    ret.Add(ipname);
                                }
                            }
                        }

                    }
                    else
                    {
                        // A NAT address with no overlap contributes nothing; only a debug line is
                        // logged.
                        string strAddrList = String.Join(",", listPolicyAddr.ToArray());
                        ConverterManager.Instance.CurrentLogger.Debug("Detect address no overlap between nat address " + natAddr + " and policy address " + strAddrList);
                    }
                }
                return ret;
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + ex.Message);
                throw ex;
            }
        }

        //NatAddr is the dest address book from nat rule
        public List<string> CalculateAddress(List<string> NatAddr, List<string> PolicyAddr, NATTuningBase natBase)
        {
            try
            {
                // "all" on either side returns the other list, with the NAT side checked first.
                // Equal lists return PolicyAddr.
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

                List<string> PolicyAddrlist = new List<string>();
                List<string> rangelist = new List<string>();
                // Both sides are flattened with FlatAddress before names are compared. The early
                // returns below still hand back the original, unflattened lists.
                foreach (string str in PolicyAddr)
                {
                    rangelist = natBase._FWAddressCollections.FlatAddress(str);
                    if (rangelist.Count > 0)
                    {
                        PolicyAddrlist.AddRange(rangelist);
                    }
                }

                //Nat address Range
                List<string> NatAddrlist = new List<string>();
                List<string> rangelist1 = new List<string>();
                foreach (string str in NatAddr)
                {
                    rangelist1 = natBase._FWAddressCollections.FlatAddress(str);
                    if (rangelist1.Count > 0)
                    {
                        NatAddrlist.AddRange(rangelist1);
                    }
                }

                List<string> overlaplist = TuningUtil.GetListNameOverlap(PolicyAddrlist, NatAddrlist);
                if (overlaplist.Count > 0)
                {
                    // If the shared names number as many as the flattened policy members, the
                    // policy list is the result; the same holds for the NAT members. For example,
                    // two shared names against a two-member policy list return PolicyAddr.
                    if (overlaplist.Count == PolicyAddrlist.Count)
                    {
                        return PolicyAddr;
                    }
                    else if (overlaplist.Count == NatAddrlist.Count)
                    {
                        return NatAddr;
                    }
                    else
                    {
                        List<string> newlist1 = new List<string>();
                        List<string> newlist2 = new List<string>();
                        // Otherwise the shared names are kept, and the leftover members on each
                        // side go to CalculateAddressContent. If either side has no leftovers,
                        // only the shared names are returned.
                        foreach (string str in NatAddrlist)
                        {
                            if (!overlaplist.Contains(str))
                            {
                                newlist1.Add(str);
                            }
                        }

                        foreach (string str in PolicyAddrlist)
                        {
                            if (!overlaplist.Contains(str))
                            {
                                newlist2.Add(str);
                            }
                        }

                        if (newlist1.Count > 0 && newlist2.Count > 0)
                        {
                            List<string> retlist = new List<string>();
                            retlist = CalculateAddressContent(newlist1, newlist2, natBase);
                            if (retlist.Count > 0)
                            {
                                overlaplist.AddRange(retlist);
                            }
                        }

                    }
                    return overlaplist;
                }
                else
                {
                    List<string> retlist = new List<string>();
                    // With no shared names, the whole flattened lists go to
                    // CalculateAddressContent, and its results are returned on their own.
                    retlist = CalculateAddressContent(NatAddrlist, PolicyAddrlist, natBase);
                    if (retlist.Count > 0)
                    {
                        overlaplist.AddRange(retlist);
                    }
                    return overlaplist;
                }
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + ex.Message);
                throw ex;
            }
        }
        #endregion
    }
}
