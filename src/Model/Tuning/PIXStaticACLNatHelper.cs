/*
 * Decides whether a static NAT rule limited by an access list overlaps one firewall policy and,
 * when it does, appends to listNatPolicy a clone of that policy with its addresses, interfaces and
 * services narrowed to the NAT. ApplyACLNatByRuleSet drives the work: it computes the VIP name,
 * tries the forward direction (ACL source and destination against policy source and destination),
 * then the inverse direction (mapped range and ACL destination against policy destination and
 * source). Each side runs a cascade of five predicates gated by natMergeDepth, and the matching
 * Merge method walks the same cascade so the first hit picks the rewrite. Address range lists are
 * computed lazily and cached per instance.
 */
using System;
using System.Collections.Generic;
using DalneTec.Utils;

namespace DalneTec.Model.Tuning
{
    /// <summary>
    /// Handles one NAT, ACL and policy together: the cache fields are never cleared in this class,
    /// so they stay tied to the natACL and fwRule seen on first access.
    /// </summary>
    public class PIXStaticACLNatHelper : PIXStaticNatHelper
    {
        /// <summary>
        /// The ACL that limits the static NAT. Its SrcAddr and DstAddr names feed every range and
        /// name comparison below, and the literal "all" is treated as matching anything on several
        /// paths.
        /// </summary>
        private PIXNatACL natACL;
        /// <summary>
        /// Name of the generated VIP object. It is set by ApplyACLNatByRuleSet before any check and
        /// used only as the replacement destination in the inverse rewrite; while it is null the
        /// inverse direction is not attempted.
        /// </summary>
        private string VIPName;

        /// <summary>
        /// Lazily filled caches behind the properties below. A null field means not yet computed;
        /// an empty list, once computed, stays cached and is not rebuilt.
        /// </summary>
        private List<string> _listPolicySrcAddrRange;
        private List<string> _listACLSrcAddrRange;
        private List<string> _listACLDstAddrRange;
        private List<string> _listForwardSrcOverlap;
        private List<string> _listForwardDstOverlap;
        private List<string> _listPolicyDstAddrRange;
        /// <summary>
        /// Mapped address range string in start-end form, which GetACLVIP splits on '-'.
        /// </summary>
        private string _mappedAddrRange;
        private List<string> _listInverseSrcOverlap;
        private List<string> _listInverseDstOverlap;

        public PIXStaticACLNatHelper(CiscoPIXStaticNat nat, PolicyOrg policy, NATTuningBase Base, PIXNatACL natacl)
            : base(nat, policy, Base)
        {
            // Must be assigned before the next line, because MappedAddrRange reads natACL.SrcAddr
            // to size the mapped range.
            natACL = natacl;
            // An IP literal or an interface mapping has no address object name of its own, so one
            // is generated from the mapped range; a named object keeps its name. This also
            // triggers the first computation of MappedAddrRange. CheckOverlap later compares this
            // name with the ACL source.
            natStatic.MappedAddrName = (TuningUtil.IsIPAddress(natStatic.MappedAddr) || natStatic.MappedType == "interface") ? natStatic.GenerateAddressFromRange(MappedAddrRange, natBase) : natStatic.MappedAddr;
            // Depth for this NAT kind: Off makes CheckOverlap return false, Name enables
            // predicates 1 and 2 of each cascade, and Content enables all five.
            natMergeDepth = natBase.PIXNatMergeDepth[CiscoPIXNATType.StaticACLNat];
        }

        public List<string> listPolicySrcAddrRange
        {
            get
            {
                if (_listPolicySrcAddrRange == null)
                {
                    // Only the first source entry of the policy is expanded. Further entries are
                    // ignored here and by the name comparisons, though the "all" predicates scan
                    // the whole list.
                    var srcAddr = fwRule.listSrcAddr[0];
                    _listPolicySrcAddrRange = natBase._FWAddressCollections.GetRangeFormatAddress(srcAddr);
                }
                return _listPolicySrcAddrRange;
            }
        }

        public List<string> listACLSrcAddrRange
        {
            get
            {
                if (_listACLSrcAddrRange == null)
                {
                    // Expands the ACL source through the same GetRangeFormatAddress call as the
                    // policy side, so ListEqual compares strings of the same form.
                    _listACLSrcAddrRange = natBase._FWAddressCollections.GetRangeFormatAddress(natACL.SrcAddr);
                }
                return _listACLSrcAddrRange;
            }
        }

        public List<string> listACLDstAddrRange
        {
            get
            {
                if (_listACLDstAddrRange == null)
                {
                    // ACL destination ranges, compared with the policy destination in the forward
                    // direction and with the policy source in the inverse direction.
                    _listACLDstAddrRange = natBase._FWAddressCollections.GetRangeFormatAddress(natACL.DstAddr);
                }
                return _listACLDstAddrRange;
            }
        }

        public List<string> listForwardSrcOverlap
        {
            get
            {
                if (_listForwardSrcOverlap == null)
                {
                    // Overlap of ACL source with policy source. Predicates 3 and 4 compare it with
                    // each side: equal to the ACL list means the ACL lies within the policy, equal
                    // to the policy list means the reverse.
                    _listForwardSrcOverlap = TuningUtil.GetListRangeOverlap(listACLSrcAddrRange, listPolicySrcAddrRange, true);
                }
                return _listForwardSrcOverlap;
            }
        }

        public List<string> listForwardDstOverlap
        {
            get
            {
                if (_listForwardDstOverlap == null)
                {
                    // Destination counterpart of the source overlap, for the forward direction.
                    _listForwardDstOverlap = TuningUtil.GetListRangeOverlap(listACLDstAddrRange, listPolicyDstAddrRange, true);
                }
                return _listForwardDstOverlap;
            }
        }

        public List<string> listPolicyDstAddrRange
        {
            get
            {
                if (_listPolicyDstAddrRange == null)
                {
                    // As with the source, only the first destination entry of the policy is
                    // expanded.
                    var dstAddr = fwRule.listDstAddr[0];
                    _listPolicyDstAddrRange = natBase._FWAddressCollections.GetRangeFormatAddress(dstAddr);
                }
                return _listPolicyDstAddrRange;
            }
        }

        public string MappedAddrRange
        {
            get
            {
                // Tested with IsNullOrEmpty rather than a null check, so an empty result, such as
                // from an unknown mapped interface, is recomputed on every access instead of being
                // cached.
                if (string.IsNullOrEmpty(_mappedAddrRange))
                {
                    _mappedAddrRange = GetMappedAddrRange();
                }
                return _mappedAddrRange;
            }
        }

        public List<string> listInverseSrcOverlap {
            get
            {
                if (_listInverseSrcOverlap == null)
                {
                    // In the inverse direction the traffic starts at the ACL destination, so the
                    // ACL destination is compared with the policy source here.
                    _listInverseSrcOverlap = TuningUtil.GetListRangeOverlap(listACLDstAddrRange, listPolicySrcAddrRange, true);
                }
                return _listInverseSrcOverlap;
            }
        }

        public List<string> listInverseDstOverlap
        { 
            get
            {
                if (_listInverseDstOverlap == null)
                {
                    // The mapped range is a single string, so it is wrapped in a one-element list
                    // to reuse the list overlap helper against the policy destination ranges.
                    var mappedAddrRangeList = new List<string> { MappedAddrRange };
                    _listInverseDstOverlap = TuningUtil.GetListRangeOverlap(mappedAddrRangeList, listPolicyDstAddrRange, true);
                }
                return _listInverseDstOverlap;
            }
        }

        /// <summary>
        /// base on the ACL src range and the subnet mask to calculate the range of mappedaddr
        /// </summary>
        public string GetMappedAddrRange()
        {
            // The mask is sized from the ACL source; the mapped base address then comes from one
            // of the three branches below, and an empty string is returned wherever no base
            // address can be found.
            string subNetMask = "";
            // Only the first range of the ACL source sizes the mask; any further ranges are
            // ignored.
            List<string> listAddr = natBase._FWAddressCollections.GetRangeFormatAddress(natACL.SrcAddr);
            string addrRange = listAddr[0];
            UInt32 count = TuningUtil.CountIPRange(addrRange);
            // The mask value is the two's complement of the address count: for a 256-address
            // range, UInt32.MaxValue - 256 + 1 = 4294967040 = 0xFFFFFF00, the bit pattern of a /24
            // mask.
            subNetMask = TuningUtil.Int2IP(UInt32.MaxValue - count + 1);

            // An interface mapping takes that interface's IP and applies the ACL-sized mask to it.
            // An absent interface table or an unknown interface name yields an empty string, which
            // later leaves the inverse direction without a VIP.
            if (natStatic.MappedType == "interface")
            {
                Dictionary<string, PIXNatIF> PIXNatIF = natBase.PIXNatIF;
                if (PIXNatIF != null && PIXNatIF.ContainsKey(natStatic.MappedIF))
                {
                    var ifip = PIXNatIF[natStatic.MappedIF].IP;
                    return TuningUtil.GetIPRange(ifip, subNetMask);
                }
                return "";
            }
            // A literal mapped address gets the same ACL-sized mask.
            if (TuningUtil.IsIPAddress(natStatic.MappedAddr))
            {
                var ipaddr = natStatic.MappedAddr;
                return TuningUtil.GetIPRange(ipaddr, subNetMask);
            }
            else
            {
                // get first ip address of object
                var listTempAddr = natBase._FWAddressCollections.GetRangeFormatAddress(natStatic.MappedAddr);
                // An object that expands to no ranges has nothing to mask, so the empty string is
                // returned.
                if (listTempAddr.Count == 0)
                {
                    return "";
                }
                // Only the start address of the object's first range is kept, and GetIPRange
                // applies the mask to it.
                string[] temp = listTempAddr[0].Split('-');
                return TuningUtil.GetIPRange(temp[0], subNetMask);
            }
        }

        #region CheckForwardSrcAddrOverlap

        /// <summary>
        /// Predicate 1: the ACL source covers exactly the policy source ranges. An "all" ACL source
        /// is excluded here even if its ranges would compare equal.
        /// </summary>
        private bool StaticNatACLSrcForward_Policy_1()
        { 
            return natACL.SrcAddr != "all" && TuningUtil.ListEqual(listACLSrcAddrRange, listPolicySrcAddrRange);
        }

        private bool StaticNatACLSrcForward_Policy_2()
        {
            // Predicate 2: both sides, flattened to member names, share at least one name. This is
            // a name match and does not compare address content.
            var aclSrcFlatAddrList = natBase._FWAddressCollections.FlatAddress(natACL.SrcAddr);
            var policySrcFlatAddrList = natBase._FWAddressCollections.FlatAddress(fwRule.listSrcAddr[0]);
            var overlap = TuningUtil.GetListNameOverlap(aclSrcFlatAddrList, policySrcFlatAddrList);
            return overlap.Count > 0;
        }

        private bool StaticNatACLSrcForward_Policy_3()
        {
            // Predicate 3: the overlap equals the ACL source, so the ACL source lies within the
            // policy source. The Count test keeps an empty overlap from qualifying.
            return natACL.SrcAddr != "all" && listForwardSrcOverlap.Count > 0 && TuningUtil.ListEqual(listACLSrcAddrRange, listForwardSrcOverlap);
        }

        private bool StaticNatACLSrcForward_Policy_4()
        {
            // Predicate 4: the ACL source is "all", or the policy source lies within the ACL
            // source. It is reached only at Content depth, so at Name depth an "all" ACL source
            // passes only through predicate 2.
            return natACL.SrcAddr == "all" || (listForwardSrcOverlap.Count > 0 && TuningUtil.ListEqual(listPolicySrcAddrRange, listForwardSrcOverlap));
        }

        private bool StaticNatACLSrcForward_Policy_5()
        {
            // Predicate 5: the policy source includes "all", which any ACL source overlaps; this
            // scans every source entry, not just the first.
            return fwRule.listSrcAddr.Contains("all");
        }

        /// <summary>
        /// Returns true at the first predicate that holds. MergeForwardSrcAddr walks the same
        /// predicates in the same order to choose its rewrite, so changing the order here changes
        /// which rewrite is applied.
        /// </summary>
        public bool CheckForwardSrcAddrOverlap()
        {
            // only check from name mode
            if (natMergeDepth == NATMergeDepth.Name || natMergeDepth == NATMergeDepth.Content)
            {
                var matched = StaticNatACLSrcForward_Policy_1();
                if (matched)
                {
                    return true;
                }

                matched = StaticNatACLSrcForward_Policy_2();
                if (matched)
                {
                    return true;
                }

                // only apply content related tuning
                if (natMergeDepth == NATMergeDepth.Content)
                {
                    matched = StaticNatACLSrcForward_Policy_3();
                    if (matched)
                    {
                        return true;
                    }

                    matched = StaticNatACLSrcForward_Policy_4();
                    if (matched)
                    {
                        return true;
                    }

                    matched = StaticNatACLSrcForward_Policy_5();
                    if (matched)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        #endregion CheckForwardSrcAddrOverlap

        #region CheckForwardDstAddrOverlap
        private bool StaticNatACLDstForward_Policy_1()
        {
            // The "all" ACL destination is handled by CheckForwardDstAddrOverlap before this runs,
            // so here only an empty ACL destination range list is ruled out.
            return listACLDstAddrRange.Count > 0 && TuningUtil.ListEqual(listACLDstAddrRange, listPolicyDstAddrRange);
        }

        private bool StaticNatACLDstForward_Policy_2()
        {
            // Predicate 2: flattened destination members of ACL and policy share a name.
            var aclDstFlatAddrList = natBase._FWAddressCollections.FlatAddress(natACL.DstAddr);
            var policyDstFlatAddrList = natBase._FWAddressCollections.FlatAddress(fwRule.listDstAddr[0]);
            var overlap = TuningUtil.GetListNameOverlap(aclDstFlatAddrList, policyDstFlatAddrList);
            return overlap.Count > 0;
        }

        private bool StaticNatACLDstForward_Policy_3()
        {
            // Predicate 3: the ACL destination lies within the policy destination.
            return listForwardDstOverlap.Count > 0 && TuningUtil.ListEqual(listACLDstAddrRange, listForwardDstOverlap);
        }

        private bool StaticNatACLDstForward_Policy_4()
        {
            // Predicate 4: the policy destination lies within the ACL destination. There is no
            // "all" clause, because that case returns earlier in CheckForwardDstAddrOverlap.
            return listForwardDstOverlap.Count > 0 && TuningUtil.ListEqual(listPolicyDstAddrRange, listForwardDstOverlap);
        }

        private bool StaticNatACLDstForward_Policy_5()
        {
            // Predicate 5: the policy destination includes "all".
            return fwRule.listDstAddr.Contains("all");
        }

        public bool CheckForwardDstAddrOverlap()
        {
            // Any policy destination fits inside an "all" ACL destination, so this returns true
            // before the depth is consulted.
            if (natACL.DstAddr == "all")
            {
                return true;
            }

            // only check from name mode
            if (natMergeDepth == NATMergeDepth.Name || natMergeDepth == NATMergeDepth.Content)
            {
                var matched = StaticNatACLDstForward_Policy_1();
                if (matched)
                {
                    return true;
                }

                matched = StaticNatACLDstForward_Policy_2();
                if (matched)
                {
                    return true;
                }

                // only apply content related tuning
                if (natMergeDepth == NATMergeDepth.Content)
                {
                    matched = StaticNatACLDstForward_Policy_3();
                    if (matched)
                    {
                        return true;
                    }

                    matched = StaticNatACLDstForward_Policy_4();
                    if (matched)
                    {
                        return true;
                    }

                    matched = StaticNatACLDstForward_Policy_5();
                    if (matched)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        #endregion CheckForwardDstAddrOverlap

        public bool CheckForwardOverlap()
        {
            // In restricted address mode a policy whose source includes "all" never merges in the
            // forward direction, whatever the ACL holds.
            var restrictedMode = ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch;
            if (restrictedMode && fwRule.listSrcAddr.Contains("all"))
            {
                return false;
            }
            // check if ingress interface in policy match with nat real interface first
            var matched = natStatic.CheckSrcIntfMatch(fwRule, natStatic.RealIF, natBase);
            if (!matched)
            {
                return false;
            }
            // check if protocol overlap (nat service included ACL service always "any")
            if (!string.IsNullOrEmpty(natStatic.Protocol) && natStatic.Protocol != "ip")
            {
                // The forward service comes from the NAT and is compared only with the policy's
                // first service; an empty protocol or "ip" skips this test entirely.
                var natService = natStatic.GetForwardNatService();
                matched = CheckServiceOverlap(natService, fwRule.listService[0], natBase);
                if (!matched)
                {
                    return false;
                }
            }
            // check if any src within mapped src
            matched = CheckForwardSrcAddrOverlap();
            if (!matched)
            {
                return false;
            }
            // check if any policy dstaddr within mapped dstaddr
            matched = CheckForwardDstAddrOverlap();
            if (!matched)
            {
                return false;
            }
            return true;
        }

        #region CheckInverseDstAddrOverlap

        private bool StaticNatACLDstInverse_Policy_1()
        {
            // Inverse predicate 1: the policy destination is exactly the single mapped range,
            // compared as strings, so MappedAddrRange must use the same start-end form that
            // GetRangeFormatAddress produces.
            return listPolicyDstAddrRange.Count == 1 && listPolicyDstAddrRange[0] == MappedAddrRange;
        }

        private bool StaticNatACLDstInverse_Policy_2()
        {
            // Predicate 2: the mapped range is one of the policy destination ranges; it also holds
            // whenever predicate 1 does.
            return listPolicyDstAddrRange.Contains(MappedAddrRange);
        }

        private bool StaticNatACLDstInverse_Policy_3()
        {
            // Predicate 3: the overlap with the policy destination is the whole mapped range, so
            // the mapped range lies within the policy destination.
            return listInverseDstOverlap.Count == 1 && listInverseDstOverlap[0] == MappedAddrRange;
        }

        private bool StaticNatACLDstInverse_Policy_4()
        {
            // Predicate 4: the policy destination lies within the mapped range.
            return listInverseDstOverlap.Count > 0 && TuningUtil.ListEqual(listPolicyDstAddrRange, listInverseDstOverlap);
        }

        private bool StaticNatACLDstInverse_Policy_5()
        {
            // Predicate 5: the policy destination includes "all".
            return fwRule.listDstAddr.Contains("all");
        }

        /// <summary>
        /// There is no "all" shortcut here, because the destination side of the inverse direction
        /// is the mapped range, not an ACL object; every case goes through the cascade, and Off
        /// depth yields false.
        /// </summary>
        private bool CheckInverseDstAddrOverlap()
        {
            // only check from name mode
            if (natMergeDepth == NATMergeDepth.Name || natMergeDepth == NATMergeDepth.Content)
            {
                var matched = StaticNatACLDstInverse_Policy_1();
                if (matched)
                {
                    return true;
                }

                matched = StaticNatACLDstInverse_Policy_2();
                if (matched)
                {
                    return true;
                }

                // only apply content related tuning
                if (natMergeDepth == NATMergeDepth.Content)
                {
                    matched = StaticNatACLDstInverse_Policy_3();
                    if (matched)
                    {
                        return true;
                    }

                    matched = StaticNatACLDstInverse_Policy_4();
                    if (matched)
                    {
                        return true;
                    }

                    matched = StaticNatACLDstInverse_Policy_5();
                    if (matched)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        #endregion CheckInverseDstAddrOverlap

        #region CheckInverseSrcAddrOverlap

        private bool StaticNatACLSrcInverse_Policy_1()
        {
            // Inverse source predicate 1: the ACL destination covers exactly the policy source; an
            // empty ACL destination range list is ruled out first.
            return listACLDstAddrRange.Count > 0 && TuningUtil.ListEqual(listACLDstAddrRange, listPolicySrcAddrRange);
        }

        private bool StaticNatACLSrcInverse_Policy_2()
        {
            // Predicate 2: flattened ACL destination and policy source share a member name.
            var aclDstFlatAddrList = natBase._FWAddressCollections.FlatAddress(natACL.DstAddr);
            var policySrcFlatAddrList = natBase._FWAddressCollections.FlatAddress(fwRule.listSrcAddr[0]);
            var overlap = TuningUtil.GetListNameOverlap(aclDstFlatAddrList, policySrcFlatAddrList);
            return overlap.Count > 0;
        }

        private bool StaticNatACLSrcInverse_Policy_3()
        {
            // Predicate 3: the ACL destination lies within the policy source.
            return listInverseSrcOverlap.Count > 0 && TuningUtil.ListEqual(listACLDstAddrRange, listInverseSrcOverlap);
        }

        private bool StaticNatACLSrcInverse_Policy_4()
        {
            // Predicate 4: the policy source lies within the ACL destination.
            return listInverseSrcOverlap.Count > 0 && TuningUtil.ListEqual(listPolicySrcAddrRange, listInverseSrcOverlap);
        }

        private bool StaticNatACLSrcInverse_Policy_5()
        {
            // Predicate 5: the policy source includes "all".
            return fwRule.listSrcAddr.Contains("all");
        }

        private bool CheckInverseSrcAddrOverlap()
        {
            // An "all" ACL destination accepts any policy source, so the depth is not consulted.
            if (natACL.DstAddr == "all")
            {
                return true;
            }
            // only check from name mode
            if (natMergeDepth == NATMergeDepth.Name || natMergeDepth == NATMergeDepth.Content)
            {
                var matched = StaticNatACLSrcInverse_Policy_1();
                if (matched)
                {
                    return true;
                }

                matched = StaticNatACLSrcInverse_Policy_2();
                if (matched)
                {
                    return true;
                }

                // only apply content related tuning
                if (natMergeDepth == NATMergeDepth.Content)
                {
                    matched = StaticNatACLSrcInverse_Policy_3();
                    if (matched)
                    {
                        return true;
                    }

                    matched = StaticNatACLSrcInverse_Policy_4();
                    if (matched)
                    {
                        return true;
                    }

                    matched = StaticNatACLSrcInverse_Policy_5();
                    if (matched)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        #endregion CheckInverseSrcAddrOverlap

        public bool CheckInverseOverlap()
        {
            var restrictedMode = ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch;
            // Mirror of the forward restriction, applied to the policy destination, because the
            // inverse direction matches the mapped side there.
            if (restrictedMode && fwRule.listDstAddr.Contains("all"))
            {
                return false;
            }
            // check if egress interface in policy match with nat mapped interface first
            var matched = natStatic.CheckSrcIntfMatch(fwRule, natStatic.MappedIF, natBase);
            if (!matched)
            {
                return false;
            }
            // check if protocol overlap
            if (!string.IsNullOrEmpty(natStatic.Protocol) && natStatic.Protocol != "ip")
            {
                // The service is derived for the inverse direction; again only the first policy
                // service is compared.
                var natService = natStatic.GetInverseNatService();
                matched = CheckServiceOverlap(natService, fwRule.listService[0], natBase);
                if (!matched)
                {
                    return false;
                }
            }
            // check if any policy dstaddr within mapped dstaddr
            matched = CheckInverseDstAddrOverlap();
            if (!matched)
            {
                return false;
            }
            // check if any src within mapped src
            matched = CheckInverseSrcAddrOverlap();
            if (!matched)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Tests overlap only and applies nothing. Forward is tried first and inverse only if
        /// forward fails. Any exception is logged through the current job's logger and rethrown.
        /// </summary>
        public override bool CheckOverlap()
        {
            try
            {
                // Depth Off has to be tested here. CheckForwardDstAddrOverlap and
                // CheckInverseSrcAddrOverlap return true for an "all" ACL destination before they
                // look at the depth.
                if (natMergeDepth == NATMergeDepth.Off)
                {
                    return false;
                }

                // avoid complex analyse in future, no any merge method interditc same src and dst case and unable to generate acl name
                if (natACL.SrcAddr == natStatic.MappedAddrName)
                {
                    return false;
                }

                var matched = CheckForwardOverlap();
                if (matched)
                {
                    return true;
                }

                matched = CheckInverseOverlap();
                if (matched)
                {
                    return true;
                }

                return false;
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception: " + ex.Message);
                throw ex;
            }
        }


        /// <summary>
        /// Replaces the clone's whole source list with the single ACL source name, used when the
        /// ACL source is the narrower side.
        /// </summary>
        private void ApplySrcForwardStaticNat_ExactACLSrcAddr(PolicyOrg natpolicy)
        {
            natpolicy.listSrcAddr.Clear();
            natpolicy.listSrcAddr.Add(natACL.SrcAddr);
        }

        /// <summary>
        /// Keeps the clone's source as copied from the policy; chosen when the policy source equals
        /// or lies within the ACL source.
        /// </summary>
        private void ApplySrcForwardStaticNat_ExactPolicySrcAddr(PolicyOrg natpolicy)
        {
            // no change on firewall policy
        }

        /// <summary>
        /// Assigns a new list holding only the member names both sides share, so the clone's source
        /// becomes their common members.
        /// </summary>
        private void ApplySrcForwardStaticNat_Name(PolicyOrg natpolicy)
        {
            var aclSrcFlatAddrList = natBase._FWAddressCollections.FlatAddress(natACL.SrcAddr);
            var policySrcFlatAddrList = natBase._FWAddressCollections.FlatAddress(fwRule.listSrcAddr[0]);
            natpolicy.listSrcAddr = TuningUtil.GetListNameOverlap(aclSrcFlatAddrList, policySrcFlatAddrList);
        }

        /// <summary>
        /// Runs the forward source predicates again on the same cached lists and applies the
        /// rewrite tied to the first one that holds. If none holds, the clone keeps the policy
        /// source.
        /// </summary>
        private void MergeForwardSrcAddr(PolicyOrg natpolicy)
        {
            if (natACL.SrcAddr == "all")
            {
                ApplySrcForwardStaticNat_ExactPolicySrcAddr(natpolicy);
                return;
            }
            bool matched = false;
            // only check from name mode
            if (natMergeDepth == NATMergeDepth.Name || natMergeDepth == NATMergeDepth.Content)
            {
                matched = StaticNatACLSrcForward_Policy_1();
                if (matched)
                {
                    // no any alternation
                    ApplySrcForwardStaticNat_ExactPolicySrcAddr(natpolicy);
                    return;
                }

                matched = StaticNatACLSrcForward_Policy_2();
                if (matched)
                {
                    // Name match: the source is narrowed to the shared member names.
                    ApplySrcForwardStaticNat_Name(natpolicy);
                    return;
                }

                // only apply content related tuning
                if (natMergeDepth == NATMergeDepth.Content)
                {
                    matched = StaticNatACLSrcForward_Policy_3();
                    if (matched)
                    {
                        // The ACL source lies within the policy source, so it becomes the new
                        // source.
                        ApplySrcForwardStaticNat_ExactACLSrcAddr(natpolicy);
                        return;
                    }

                    matched = StaticNatACLSrcForward_Policy_4();
                    if (matched)
                    {
                        // no any alternation
                        ApplySrcForwardStaticNat_ExactPolicySrcAddr(natpolicy);
                        return;
                    }

                    matched = StaticNatACLSrcForward_Policy_5();
                    if (matched)
                    {
                        // The policy source is "all", so the ACL source is the narrower side and
                        // replaces it.
                        ApplySrcForwardStaticNat_ExactACLSrcAddr(natpolicy);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Destination counterpart of the source rewrite: the list becomes the single ACL
        /// destination name.
        /// </summary>
        private void ApplyDstForwardStaticNat_ExactACLDstAddr(PolicyOrg natpolicy)
        {
            natpolicy.listDstAddr.Clear();
            natpolicy.listDstAddr.Add(natACL.DstAddr);
        }

        private void ApplyDstForwardStaticNat_ExactPolicyDstAddr(PolicyOrg natpolicy)
        {
            // no change on firewall policy
        }

        /// <summary>
        /// The destination becomes the shared flattened member names of ACL and policy.
        /// </summary>
        private void ApplyDstForwardStaticNat_Name(PolicyOrg natpolicy)
        {
            var aclDstFlatAddrList = natBase._FWAddressCollections.FlatAddress(natACL.DstAddr);
            var policyDstFlatAddrList = natBase._FWAddressCollections.FlatAddress(fwRule.listDstAddr[0]);
            natpolicy.listDstAddr = TuningUtil.GetListNameOverlap(aclDstFlatAddrList, policyDstFlatAddrList);
        }

        /// <summary>
        /// Same shape as MergeForwardSrcAddr for destinations; an "all" ACL destination leaves the
        /// policy destination unchanged.
        /// </summary>
        private void MergeForwardDstAddr(PolicyOrg natpolicy)
        {
            if (natACL.DstAddr == "all")
            {
                ApplyDstForwardStaticNat_ExactPolicyDstAddr(natpolicy);
                return;
            }
            // only check from name mode
            if (natMergeDepth == NATMergeDepth.Name || natMergeDepth == NATMergeDepth.Content)
            {
                bool matched = StaticNatACLDstForward_Policy_1();
                if (matched)
                {
                    // no any alternation
                    ApplyDstForwardStaticNat_ExactPolicyDstAddr(natpolicy);
                    return;
                }

                matched = StaticNatACLDstForward_Policy_2();
                if (matched)
                {
                    ApplyDstForwardStaticNat_Name(natpolicy);
                    return;
                }

                // only apply content related tuning
                if (natMergeDepth == NATMergeDepth.Content)
                {
                    matched = StaticNatACLDstForward_Policy_3();
                    if (matched)
                    {
                        ApplyDstForwardStaticNat_ExactACLDstAddr(natpolicy);
                        return;
                    }

                    matched = StaticNatACLDstForward_Policy_4();
                    if (matched)
                    {
                        // no any alternation
                        ApplyDstForwardStaticNat_ExactPolicyDstAddr(natpolicy);
                        return;
                    }

                    matched = StaticNatACLDstForward_Policy_5();
                    if (matched)
                    {
                        ApplyDstForwardStaticNat_ExactACLDstAddr(natpolicy);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// apply the new policy, set nat flag and comment
        /// </summary>
        public void InsertNatPolicy(string package, string strPolicyID, PolicyOrg natpolicy, NATTuningBase natBase)
        {
            // Tags and stores the merged clone. The natBase parameter hides the inherited field
            // inside this method, and the callers here pass that same field.
            try
            {
                // Takes the current sequence number and advances the shared counter, so each
                // merged policy gets its own name. The as-cast yields null for any other tuning
                // base, the member access then throws, and the catch logs and rethrows.
                var tempSeqNum = (natBase as NATTuningCiscoPIX).nSeq++;
                natpolicy.strName = Convert.ToString(tempSeqNum);

                natpolicy.strOriginal = "nat rule";
                natpolicy.nIndex = 0;

                // Attaches a clone of the static NAT as the policy's NAT tag.
                natpolicy.NATTag = natStatic.Clone();

                // Comments are appended, so a list already present on the cloned policy is kept
                // and extended.
                if(natpolicy.listGenComment == null)
                {
                    natpolicy.listGenComment = new List<string>();
                }

                var newcomment = "Static ACL NAT " + natStatic.nIndex + " merge to policy " + strPolicyID;
                natpolicy.listGenComment.Add(newcomment);

                newcomment = "Static NAT " + natStatic.nIndex + " : " + natStatic.Comment;
                natpolicy.listGenComment.Add(newcomment);

                newcomment = "Policy " + strPolicyID + " : " + natpolicy.strComment;
                natpolicy.listGenComment.Add(newcomment);

                // One auto comment joins the NAT, ACL and policy comments in that order, separated
                // by ";" and a newline.
                natpolicy.strAutoGenComment = natStatic.Comment + ";\n" + natACL.Comment + ";\n" + natpolicy.strComment;

                listNatPolicy.Add(natpolicy);
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception: " + ex.Message);
                throw ex;
            }    
        }

        /// <summary>
        /// Forward path: check, rewrite a clone's source and destination, mark its NAT type, merge
        /// interfaces with RealIF before MappedIF, merge the ACL service with the inverse flag
        /// false, then store the clone.
        /// </summary>
        private bool CheckAndApplyForwardStaticNat(string package)
        {
            var matched = CheckForwardOverlap();
            if (!matched)
            {
                return false;
            }
            // Cloning first lets the Merge methods replace whole address lists while fwRule itself
            // is only read.
            var natpolicy = fwRule.Clone();
            MergeForwardSrcAddr(natpolicy);
            MergeForwardDstAddr(natpolicy);

            natpolicy.UpdateNATType(true, false, SNATType.Interface);

            // now consider policy's interface only
            natStatic.MergeInterface(natpolicy, natStatic.RealIF, natStatic.MappedIF, natBase);
            natStatic.MergeACLService(natpolicy, natACL, natBase, false);
            InsertNatPolicy(package, fwRule.strOrigName, natpolicy, natBase);
            return true;
        }

        /// <summary>
        /// Both inverse destination rewrites put VIPName in place of the destination, so every
        /// matching predicate gives the same result.
        /// </summary>
        private void ApplyDstInverseStaticNat_ExactACLSrcAddr(PolicyOrg natpolicy)
        {
            natpolicy.listDstAddr.Clear();
            natpolicy.listDstAddr.Add(VIPName);
        }

        private void ApplyDstInverseStaticNat_ExactPolicyDstAddr(PolicyOrg natpolicy)
        {
            natpolicy.listDstAddr.Clear();
            natpolicy.listDstAddr.Add(VIPName);
        }

        /// <summary>
        /// Relies on VIPName being set; ApplyACLNatByRuleSet reaches this only after GetACLVIP
        /// returned a name.
        /// </summary>
        private void MergeInverseDstAddr(PolicyOrg natpolicy)
        {
            bool matched = false;
            // only check from name mode
            if (natMergeDepth == NATMergeDepth.Name || natMergeDepth == NATMergeDepth.Content)
            {
                matched = StaticNatACLDstInverse_Policy_1();
                if (matched)
                {
                    ApplyDstInverseStaticNat_ExactPolicyDstAddr(natpolicy);
                    return;
                }

                matched = StaticNatACLDstInverse_Policy_2();
                if (matched)
                {
                    ApplyDstInverseStaticNat_ExactACLSrcAddr(natpolicy);
                    return;
                }

                // only apply content related tuning
                if (natMergeDepth == NATMergeDepth.Content)
                {
                    matched = StaticNatACLDstInverse_Policy_3();
                    if (matched)
                    {
                        ApplyDstInverseStaticNat_ExactACLSrcAddr(natpolicy);
                        return;
                    }

                    matched = StaticNatACLDstInverse_Policy_4();
                    if (matched)
                    {
                        ApplyDstInverseStaticNat_ExactPolicyDstAddr(natpolicy);
                        return;
                    }

                    matched = StaticNatACLDstInverse_Policy_5();
                    if (matched)
                    {
                        ApplyDstInverseStaticNat_ExactACLSrcAddr(natpolicy);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// The inverse source becomes the single ACL destination name.
        /// </summary>
        private void ApplySrcInverseStaticNat_ExactACLDstAddr(PolicyOrg natpolicy)
        {
            natpolicy.listSrcAddr.Clear();
            natpolicy.listSrcAddr.Add(natACL.DstAddr);
        }

        /// <summary>
        /// Keeps the policy source as cloned.
        /// </summary>
        private void ApplySrcInverseStaticNat_ExactPolicySrcAddr(PolicyOrg natpolicy)
        {
            // no change on policy
        }

        /// <summary>
        /// The source becomes the shared flattened member names of ACL destination and policy
        /// source.
        /// </summary>
        private void ApplySrcInverseStaticNat_Name(PolicyOrg natpolicy)
        {
            var aclDstFlatAddrList = natBase._FWAddressCollections.FlatAddress(natACL.DstAddr);
            var policySrcFlatAddrList = natBase._FWAddressCollections.FlatAddress(fwRule.listSrcAddr[0]);
            natpolicy.listSrcAddr = TuningUtil.GetListNameOverlap(aclDstFlatAddrList, policySrcFlatAddrList);
        }

        /// <summary>
        /// Inverse source rewrite, mirroring MergeForwardSrcAddr with the ACL destination in place
        /// of the ACL source.
        /// </summary>
        private void MergeInverseSrcAddr(PolicyOrg natpolicy)
        {
            // shortcut
            if (natACL.DstAddr == "all")
            {
                ApplySrcInverseStaticNat_ExactPolicySrcAddr(natpolicy);
                return;
            }
            // only check from name mode
            if (natMergeDepth == NATMergeDepth.Name || natMergeDepth == NATMergeDepth.Content)
            {
                bool matched = StaticNatACLSrcInverse_Policy_1();
                if (matched)
                {
                    ApplySrcInverseStaticNat_ExactPolicySrcAddr(natpolicy);
                    return;
                }

                matched = StaticNatACLSrcInverse_Policy_2();
                if (matched)
                {
                    // Source replaced with same objects name overlap
                    ApplySrcInverseStaticNat_Name(natpolicy);
                    return;
                }

                // only apply content related tuning
                if (natMergeDepth == NATMergeDepth.Content)
                {
                    matched = StaticNatACLSrcInverse_Policy_3();
                    if (matched)
                    {
                        // Source replaced with ACL Dst range
                        ApplySrcInverseStaticNat_ExactACLDstAddr(natpolicy);
                        return;
                    }

                    matched = StaticNatACLSrcInverse_Policy_4();
                    if (matched)
                    {
                        ApplySrcInverseStaticNat_ExactPolicySrcAddr(natpolicy);
                        return;
                    }

                    matched = StaticNatACLSrcInverse_Policy_5();
                    if (matched)
                    {
                        // Source replaced with ACL Dst range
                        ApplySrcInverseStaticNat_ExactACLDstAddr(natpolicy);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Inverse path: unlike the forward path, it does not call UpdateNATType, passes MappedIF
        /// before RealIF to MergeInterface and sets the ACL service flag to true.
        /// </summary>
        private bool CheckAndApplyInverseStaticNat(string package)
        {
            var matched = CheckInverseOverlap();
            if (!matched)
            {
                return false;
            }

            var natpolicy = fwRule.Clone();
            // The destination is merged before the source; each rewrite edits its own list of the
            // clone and reads only the cached lists and fwRule, so the order does not change the
            // result.
            MergeInverseDstAddr(natpolicy);
            MergeInverseSrcAddr(natpolicy);

            // now consider policy's interface only, real and mapped should swap here
            natStatic.MergeInterface(natpolicy, natStatic.MappedIF, natStatic.RealIF, natBase);
            natStatic.MergeACLService(natpolicy, natACL, natBase, true);

            InsertNatPolicy(package, fwRule.strOrigName, natpolicy, natBase);

            return true;
        }

        /// <summary>
        /// Builds the VIP from the mapped range's start and end plus the start address of the ACL
        /// source's first range. The [0] index throws when the ACL source expands to no ranges, and
        /// ApplyACLNatByRuleSet logs and rethrows that.
        /// </summary>
        public string GetACLVIP()
        {
            List<string> listAddr = natBase._FWAddressCollections.GetRangeFormatAddress(natACL.SrcAddr);
            string[] temp = listAddr[0].Split('-');
            string srcIP = temp[0];
            // This expects MappedAddrRange in "start-end" form. If the range is empty, Split
            // returns one element and no VIP is generated.
            string[] arrMapped = MappedAddrRange.Split('-');
            if (arrMapped.Length < 2)
            {
                return null;
            }
            return natStatic.GenerateACLVIP(arrMapped[0], arrMapped[1], srcIP, natACL, natBase);
        }

        /// <summary>
        /// We consider this use case on PIX/ASA:
        /// 
        /// nat(acl) (mapped IFName)
        /// </summary>
        public List<PolicyOrg> ApplyACLNatByRuleSet(string package)
        {
            // Returns listNatPolicy on every path, so callers read the outcome from the list, not
            // from a match flag. A forward match skips the inverse attempt, so one call adds at
            // most one policy.
            try
            {
                // Computed before the forward attempt although only the inverse rewrite uses it;
                // an empty mapped range makes it null.
                VIPName = GetACLVIP();

                // truly policy check logic is here
                var matched = CheckAndApplyForwardStaticNat(package);
                if (matched)
                {
                    return listNatPolicy;
                }

                // The null test short-circuits, so CheckAndApplyInverseStaticNat never runs
                // without a VIP name.
                matched = VIPName != null && CheckAndApplyInverseStaticNat(package);
                if (matched)
                {
                    return listNatPolicy;
                }

                return listNatPolicy;
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception: " + ex.Message);
                throw ex;
            }
        }
    }
}
