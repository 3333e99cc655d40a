/*
 * Matches one static source-NAT rule against one firewall policy and, for the first enabled
 * pattern that fits, turns the rule's translated source into a VIP and points a policy's source at
 * it. The constructor binds the NAT rule and the policy into reusable match conditions and caches
 * three keyword flags. CheckOverlapNew then tries the patterns in a fixed order, from exact to
 * content-based, and returns an integer match code. ApplyStaticNatByRuleSet takes a code and
 * dispatches to one Apply method. Each Apply method calls GenerateSrcNatVIP, and every one except
 * 1.1 works on a clone of the policy and passes it to InsertNatPolicy.
 */
using DalneTec.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DalneTec.Model.Tuning
{
    public class SSSourceStaticRuleNatHelper : SSRuleNatHelper
    {
        /// <summary>
        /// NOMATCH is 0 and the rest count up by one in declaration order, so 1_1 is 1, 1_2 is 2,
        /// 2_1 is 3 and 3_2 is 8. CheckOverlapNew returns these integers and
        /// ApplyStaticNatByRuleSet switches on them, so reordering the members changes the codes.
        /// </summary>
        public enum Match
        {
            SS_RULE_NAT_SOURCE_STATIC_HELPER_NOMATCH = 0
            , SS_RULE_NAT_SOURCE_STATIC_HELPER_1_1
            , SS_RULE_NAT_SOURCE_STATIC_HELPER_1_2
            , SS_RULE_NAT_SOURCE_STATIC_HELPER_2_1
            , SS_RULE_NAT_SOURCE_STATIC_HELPER_2_2
            , SS_RULE_NAT_SOURCE_STATIC_HELPER_2_3
            , SS_RULE_NAT_SOURCE_STATIC_HELPER_2_4
            , SS_RULE_NAT_SOURCE_STATIC_HELPER_3_1
            , SS_RULE_NAT_SOURCE_STATIC_HELPER_3_2
        }

        #region MatchCondition
        /// <summary>
        /// Each condition pairs a check method with the arguments it is given in the constructor,
        /// so the predicates below only call isTrue. The Name and Content variants compare the same
        /// address sides by name and by content.
        /// </summary>
        private MatchCondition2Arg<List<string>, List<string>> fwSrcAddrEqualsNatSrcAddr;
        private MatchCondition2Arg<List<string>, List<string>> fwDstAddrEqualsNatDstAddr;
        private MatchCondition1Arg<string> fwServiceContainsNatService;
        private MatchCondition4Arg<SSRuleNat, string, PolicyOrg, string> checkAddressNameNatSrcAddrFwSrcAddr;
        private MatchCondition4Arg<SSRuleNat, string, PolicyOrg, string> checkAddressNameNatDstAddrFwDstAddr;
        private MatchCondition2Arg<List<string>, List<string>> checkAddressContentNatDstAddrFwDstAddr;
        private MatchCondition2Arg<List<string>, List<string>> checkAddressContentNatSrcAddrFwSrcAddr;

        /// <summary>
        /// These flags are computed once in the constructor, so later edits to fwRule's or
        /// natRule's lists do not change them.
        /// </summary>
        private bool allInFwDstAddr;
        private bool ANYInFwService;
        private bool ANYEqualsNatService;
        #endregion

        /// <summary>
        /// Base must be a NATTuningSS: otherwise the as-cast yields null and the next line that
        /// reads natBase throws a NullReferenceException.
        /// </summary>
        public SSSourceStaticRuleNatHelper(SSRuleNat nat, PolicyOrg policy, NATTuningBase Base)
        {
            natRule = nat;
            fwRule = policy;
            natBase = Base as NATTuningSS;
            listNatPolicy = new List<PolicyOrg>();
            natMergeDepth = natBase.SSNatMergeDepth[NATType.StoneSoftRule];

            fwSrcAddrEqualsNatSrcAddr = new MatchCondition2Arg<List<string>, List<string>>(TuningUtil.ListEqual, fwRule.listSrcAddr, natRule.SrcAddr);
            fwDstAddrEqualsNatDstAddr = new MatchCondition2Arg<List<string>, List<string>>(TuningUtil.ListEqual, fwRule.listDstAddr, natRule.DstAddr);
            // The delegate is bound to this particular fwRule.listService list instance, and the
            // NAT rule's single service is the value tested for membership.
            fwServiceContainsNatService = new MatchCondition1Arg<string>(fwRule.listService.Contains, natRule.Service);
            checkAddressNameNatSrcAddrFwSrcAddr = new MatchCondition4Arg<SSRuleNat, string, PolicyOrg, string>(CheckAddressName, natRule, "Src", fwRule, "Src");
            checkAddressNameNatDstAddrFwDstAddr = new MatchCondition4Arg<SSRuleNat, string, PolicyOrg, string>(CheckAddressName, natRule, "Dst", fwRule, "Dst");
            checkAddressContentNatSrcAddrFwSrcAddr = new MatchCondition2Arg<List<string>, List<string>>(CheckAddressContent, natRule.SrcAddr, fwRule.listSrcAddr);
            checkAddressContentNatDstAddrFwDstAddr = new MatchCondition2Arg<List<string>, List<string>>(CheckAddressContent, natRule.DstAddr, fwRule.listDstAddr);

            // List.Contains and string.Equals use ordinal, case-sensitive comparison here, so only
            // the exact literals "all" and "ANY" set these flags.
            allInFwDstAddr = fwRule.listDstAddr.Contains("all");
            ANYInFwService = fwRule.listService.Contains("ANY");
            ANYEqualsNatService = natRule.Service.Equals("ANY");
        }

        #region Exact Match
        /// <summary>
        /// Exact match: both address lists are equal and either the policy has exactly one service
        /// equal to the NAT service or the NAT service is "ANY". A policy that merely contains
        /// "ANY" does not qualify here, unlike the later patterns.
        /// </summary>
        private bool SourceRuleNat_Policy_1_1()
        {
            bool retVal = natBase.SSNatHelperOption[StoneSoftNATHelper.StoneSoftSourceStaticRule].Contains("1.1") &&
                (
                    fwSrcAddrEqualsNatSrcAddr.isTrue() && fwDstAddrEqualsNatDstAddr.isTrue() &&
                    (
                        (
                        fwRule.listService.Count() == 1 && fwRule.listService[0] == natRule.Service
                        )
                    || ANYEqualsNatService
                    )
                );

            return retVal;
        }
        #endregion

        #region Partial Match
        private bool SourceRuleNat_Policy_2_1()
        {
            // Each pattern is checked only when its level string, such as "2.1", is listed in the
            // helper options for this rule type; otherwise it reports no match.
            if (!natBase.SSNatHelperOption[StoneSoftNATHelper.StoneSoftSourceStaticRule].Contains("2.1"))
                return false;

            // Restricted address matching turns off 2.1, 3.1 and 3.2, the three patterns that can
            // match through a firewall destination of "all".
            if (ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch)
                return false;

            // The source lists must be equal, and the destination must match by name or include
            // "all". The service clause is shared by all partial and content patterns: the policy
            // contains the NAT service, or either side uses "ANY".
            bool retVal = fwSrcAddrEqualsNatSrcAddr.isTrue() &&
                (checkAddressNameNatDstAddrFwDstAddr.isTrue() || allInFwDstAddr) &&
                (fwServiceContainsNatService.isTrue() || ANYInFwService || ANYEqualsNatService);

            return retVal;
        }

        private bool SourceRuleNat_Policy_2_2()
        {
            // Unlike 2.1, both source and destination are compared by name, and there is no "all"
            // shortcut or restricted-mode gate.
            return natBase.SSNatHelperOption[StoneSoftNATHelper.StoneSoftSourceStaticRule].Contains("2.2") &&
                checkAddressNameNatSrcAddrFwSrcAddr.isTrue() && checkAddressNameNatDstAddrFwDstAddr.isTrue() &&
                (fwServiceContainsNatService.isTrue() || ANYInFwService || ANYEqualsNatService);
        }
        #endregion

        #region Content Match
        private bool SourceRuleNat_Policy_2_3()
        {
            // The same as 2.2 except that the source side is compared by address content instead
            // of by name.
            return natBase.SSNatHelperOption[StoneSoftNATHelper.StoneSoftSourceStaticRule].Contains("2.3") &&
                checkAddressContentNatSrcAddrFwSrcAddr.isTrue() && checkAddressNameNatDstAddrFwDstAddr.isTrue() &&
                (fwServiceContainsNatService.isTrue() || ANYInFwService || ANYEqualsNatService);
        }

        private bool SourceRuleNat_Policy_2_4()
        {
            // Both address sides are compared by content; the destination set for this match is
            // later computed with CalculateAddressContent.
            return natBase.SSNatHelperOption[StoneSoftNATHelper.StoneSoftSourceStaticRule].Contains("2.4") &&
                checkAddressContentNatSrcAddrFwSrcAddr.isTrue() && checkAddressContentNatDstAddrFwDstAddr.isTrue() &&
                (fwServiceContainsNatService.isTrue() || ANYInFwService || ANYEqualsNatService);
        }

        private bool SourceRuleNat_Policy_3_1()
        {
            if (!natBase.SSNatHelperOption[StoneSoftNATHelper.StoneSoftSourceStaticRule].Contains("3.1"))
                return false;

            if (ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch)
                return false;

            // This requires the firewall destination to be exactly the single entry "all". That is
            // stricter than allInFwDstAddr, which is also true for a list such as ["all", "web"].
            return checkAddressContentNatSrcAddrFwSrcAddr.isTrue() && (fwRule.listDstAddr.Count == 1 && fwRule.listDstAddr[0] == "all") &&
                (fwServiceContainsNatService.isTrue() || ANYInFwService || ANYEqualsNatService);
        }

        private bool SourceRuleNat_Policy_3_2()
        {
            if (!natBase.SSNatHelperOption[StoneSoftNATHelper.StoneSoftSourceStaticRule].Contains("3.2"))
                return false;

            if (ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch)
                return false;

            // This mirrors 3.1: the firewall source must be exactly ["all"] and the destination is
            // compared by content.
            return (fwRule.listSrcAddr.Count == 1 && fwRule.listSrcAddr[0] == "all") && checkAddressContentNatDstAddrFwDstAddr.isTrue() &&
                (fwServiceContainsNatService.isTrue() || ANYInFwService || ANYEqualsNatService);
        }
        #endregion

        /// <summary>
        /// The base-class check always reports no overlap; the usable match code comes from
        /// CheckOverlapNew.
        /// </summary>
        public override bool CheckOverlap()
        {
            return false;
        }

        /// <summary>
        /// The first pattern that holds wins, so the order runs from exact to looser. A policy that
        /// satisfies both 2.1 and 2.4 gets code 3 (2_1). If none holds, the result is 0.
        /// </summary>
        public int CheckOverlapNew()
        {
            if (SourceRuleNat_Policy_1_1()) return (int)Match.SS_RULE_NAT_SOURCE_STATIC_HELPER_1_1;
            if (SourceRuleNat_Policy_2_1()) return (int)Match.SS_RULE_NAT_SOURCE_STATIC_HELPER_2_1;
            if (SourceRuleNat_Policy_2_2()) return (int)Match.SS_RULE_NAT_SOURCE_STATIC_HELPER_2_2;
            if (SourceRuleNat_Policy_2_3()) return (int)Match.SS_RULE_NAT_SOURCE_STATIC_HELPER_2_3;
            if (SourceRuleNat_Policy_2_4()) return (int)Match.SS_RULE_NAT_SOURCE_STATIC_HELPER_2_4;
            if (SourceRuleNat_Policy_3_1()) return (int)Match.SS_RULE_NAT_SOURCE_STATIC_HELPER_3_1;
            if (SourceRuleNat_Policy_3_2()) return (int)Match.SS_RULE_NAT_SOURCE_STATIC_HELPER_3_2;

            return (int)Match.SS_RULE_NAT_SOURCE_STATIC_HELPER_NOMATCH;
        }

        /// <summary>
        /// 如果不是IP， 则将VIP的名字以address名字为准，设备地址匹配nat规则原始地址，不用地址名字
        /// 这样匹配可以做反向匹配。 
        /// </summary>
        public void GenerateSrcNatVIP(PolicyOrg natpolicy)
        {
            // Source NAT is switched on for the target policy, through UpdateNATType, only when it
            // is not already enabled.
            if (!natpolicy.SourceNATEnable)
                natpolicy.UpdateNATType(true, false, SNATType.Interface);

            List<string> natAddrL = new List<string>();
            if (TuningUtil.IsIPAddress(natRule.SrcTransAddr))
            {
                natAddrL.Add(natRule.SrcTransAddr + "-" + natRule.SrcTransAddr);
            }
            else if (TuningUtil.IsSubnet(natRule.SrcTransAddr))
            {
                string[] natA = natRule.SrcTransAddr.Split('/');
                if (natA.Length == 2)
                {
                    // Convert.ToInt32 throws a FormatException if the part after '/' is not an
                    // integer.
                    int mask = Convert.ToInt32(natA[1]);
                    if (mask == 32)
                    {
                        natAddrL.Add(natA[0] + "-" + natA[0]);
                    }
                    else
                    {
                        string _longMask = TuningUtil.LenToMask(mask);
                        natAddrL.Add(TuningUtil.GetIPRange(natA[0], _longMask));
                    }
                }
            }
            else if (natBase._FWAddressCollections.CheckPKConstrain(natRule.SrcTransAddr))
            {
                ConverterManager.Instance.CurrentLogger.Error("Generate VIP failed for address not found.\r\n");
            }
            else
            {
                natAddrL = natBase._FWAddressCollections.GetRangeFormatAddress(natRule.SrcTransAddr);
            }

            List<string> sourceAddrL = new List<string>();
            // Only the first NAT source address is used to find the mapped address. Here a prefix
            // below 32 becomes a range, and 32 or more becomes a single-address range.
            if (TuningUtil.IsIPAddress(natRule.SrcAddr[0]))
            {
                sourceAddrL.Add(natRule.SrcAddr[0] + "-" + natRule.SrcAddr[0]);
            }
            else if (TuningUtil.IsSubnet(natRule.SrcAddr[0]))
            {
                string[] sourceA = natRule.SrcAddr[0].Split('/');
                if (sourceA.Length == 2)
                {
                    int mask = Convert.ToInt32(sourceA[1]);
                    if (mask < 32)
                    {
                        string _longMask = TuningUtil.LenToMask(mask);
                        sourceAddrL.Add(TuningUtil.GetIPRange(sourceA[0], _longMask));
                    }
                    else
                    {
                        sourceAddrL.Add(sourceA[0] + "-" + sourceA[0]);
                    }
                }
            }
            else if (natBase._FWAddressCollections.CheckPKConstrain(natRule.SrcAddr[0]))
            {
                ConverterManager.Instance.CurrentLogger.Error("Generate VIP failed for address not found.\r\n");
            }
            else
            {
                sourceAddrL = natBase._FWAddressCollections.GetRangeFormatAddress(natRule.SrcAddr[0]);
            }

            if (natAddrL.Count > 0 && sourceAddrL.Count > 0)
            {
                string minAddr = "", maxAddr = "", mappedAddr = "";
                string[] _natAddrA = natAddrL[0].Split('-');
                string[] _sourceAddrA = sourceAddrL[0].Split('-');
                // An entry without exactly one '-' is used whole as both ends of the range.
                if (_natAddrA.Length == 2)
                {
                    minAddr = _natAddrA[0];
                    maxAddr = _natAddrA[1];
                }
                else
                {
                    minAddr = natAddrL[0];
                    maxAddr = natAddrL[0];
                }

                // Only the start of the source range becomes the mapped address; the end of that
                // range is discarded.
                if (_sourceAddrA.Length == 2)
                {
                    mappedAddr = _sourceAddrA[0];
                }
                else
                {
                    mappedAddr = sourceAddrL[0];
                }

                VIP vip = new VIP("any", minAddr, maxAddr, mappedAddr, "");
                vip.Name = "vip-" + natRule.SrcTransAddr;

                // If a local VIP with this name already exists, it is only flagged as a source-NAT
                // VIP. The new object is dropped and the name is not added to the policy's implied
                // objects.
                if (natBase._FWAddressCollections.VIPC.FWCollection[ScopeType.Local].ContainsKey(vip.Name))
                {
                    VIP _vip = natBase._FWAddressCollections.VIPC.FWCollection[ScopeType.Local][vip.Name];
                    _vip.NatSrcVIP = "enable";
                }
                else
                {
                    vip.NatSrcVIP = "enable";
                    natBase.InsertNatVIP(vip.Name, vip);

                    // The implied-object list is created on first use, so a null list is never
                    // dereferenced.
                    if (natpolicy.listImpliedObject == null)
                        natpolicy.listImpliedObject = new List<string>();

                    natpolicy.listImpliedObject.Add(vip.Name);
                }
            }
        }

        /// <summary>
        /// Pattern 1.1 changes fwRule itself rather than a clone, and no new policy is inserted for
        /// it.
        /// </summary>
        public void ApplySourceExactly_1_1(string package)
        {
            GenerateSrcNatVIP(fwRule);

            fwRule.strAutoGenComment = GetAutoGenComment();
        }

        public void ApplySourcePartially_2_1(string package)
        {
            // The empty PolicyOrg is replaced at once by a clone of fwRule, so only the clone is
            // changed below.
            PolicyOrg dstNat = new PolicyOrg();
            dstNat = fwRule.Clone();
            // When the policy destination includes "all", the NAT rule's destination list is used.
            // Otherwise the destination is the names shared by the flattened policy destinations
            // and the NAT destinations.
            if (allInFwDstAddr)
            {
                dstNat.listDstAddr = natRule.DstAddr;
            }
            else
            {
                dstNat.listDstAddr = TuningUtil.GetListNameOverlap(fwRule.flatListDstAddr, natRule.listNatDstAddr);
            }

            GenerateSrcNatVIP(dstNat);

            // This name is built the same way GenerateSrcNatVIP names the VIP, so the two must
            // stay in step or the source will refer to a different object.
            string vip = "vip-" + natRule.SrcTransAddr;
            dstNat.listSrcAddr.Clear();
            dstNat.listSrcAddr.Add(vip);
            dstNat.strAutoGenComment = GetAutoGenComment();

            // The service is adjusted first, and then the clone is inserted under the package and
            // the original policy name.
            ApplyRuleNatService(dstNat);

            InsertNatPolicy(package, fwRule.strOrigName, dstNat);
        }

        public void ApplySourcePartially_2_2(string package)
        {
            PolicyOrg dstNat = new PolicyOrg();
            dstNat = fwRule.Clone();

            GenerateSrcNatVIP(dstNat);

            string vip = "vip-" + natRule.SrcTransAddr;
            dstNat.listSrcAddr.Clear();
            dstNat.listSrcAddr.Add(vip);

            // The destination becomes the name overlap of the flattened policy destinations and
            // the NAT destinations, which is the same rule as the non-"all" branch of 2.1.
            dstNat.listDstAddr = TuningUtil.GetListNameOverlap(fwRule.flatListDstAddr, natRule.listNatDstAddr);
            dstNat.strAutoGenComment = GetAutoGenComment();

            ApplyRuleNatService(dstNat);
            InsertNatPolicy(package, fwRule.strOrigName, dstNat);
        }

        public void ApplySourceContent_2_3(string package)
        {
            PolicyOrg dstNat = new PolicyOrg();
            dstNat = fwRule.Clone();

            GenerateSrcNatVIP(dstNat);

            string vip = "vip-" + natRule.SrcTransAddr;
            dstNat.listSrcAddr.Clear();
            dstNat.listSrcAddr.Add(vip);

            // The destination is narrowed the same way as in 2.2; only the earlier match test
            // differs.
            dstNat.listDstAddr = TuningUtil.GetListNameOverlap(fwRule.flatListDstAddr, natRule.listNatDstAddr);
            dstNat.strAutoGenComment = GetAutoGenComment();

            ApplyRuleNatService(dstNat);
            InsertNatPolicy(package, fwRule.strOrigName, dstNat);
        }

        public void ApplySourceContent_2_4(string package)
        {
            PolicyOrg dstNat = new PolicyOrg();
            dstNat = fwRule.Clone();

            GenerateSrcNatVIP(dstNat);

            string vip = "vip-" + natRule.SrcTransAddr;
            dstNat.listSrcAddr.Clear();
            dstNat.listSrcAddr.Add(vip);

            // The destination is derived from content, with the policy list passed as the first
            // argument and the NAT list as the second.
            dstNat.listDstAddr = CalculateAddressContent(fwRule.listDstAddr, natRule.DstAddr);
            dstNat.strAutoGenComment = GetAutoGenComment();

            ApplyRuleNatService(dstNat);
            InsertNatPolicy(package, fwRule.strOrigName, dstNat);
        }

        public void ApplySourceContent_3_1(string package)
        {
            PolicyOrg dstNat = new PolicyOrg();
            dstNat = fwRule.Clone();

            GenerateSrcNatVIP(dstNat);

            string vip = "vip-" + natRule.SrcTransAddr;
            dstNat.listSrcAddr.Clear();
            dstNat.listSrcAddr.Add(vip);

            // For 3.1 the policy destination was exactly ["all"], so it is replaced by the NAT
            // rule's destination list.
            dstNat.listDstAddr.Clear();
            dstNat.listDstAddr = natRule.DstAddr;
            dstNat.strAutoGenComment = GetAutoGenComment();

            ApplyRuleNatService(dstNat);
            InsertNatPolicy(package, fwRule.strOrigName, dstNat);
        }

        public void ApplySourceContent_3_2(string package)
        {
            PolicyOrg dstNat = new PolicyOrg();
            dstNat = fwRule.Clone();

            GenerateSrcNatVIP(dstNat);

            string vip = "vip-" + natRule.SrcTransAddr;
            dstNat.listSrcAddr.Clear();
            dstNat.listSrcAddr.Add(vip);

            // The argument order is the reverse of 2.4: here the NAT destination comes first and
            // the policy destination second.
            dstNat.listDstAddr = CalculateAddressContent(natRule.DstAddr, fwRule.listDstAddr);
            dstNat.strAutoGenComment = GetAutoGenComment();

            ApplyRuleNatService(dstNat);
            InsertNatPolicy(package, fwRule.strOrigName, dstNat);
        }

        /// <summary>
        /// The match code is expected to be one of the Match values cast to int. Any value with no
        /// case, including 2 (1_2), falls through without changes.
        /// </summary>
        public List<PolicyOrg> ApplyStaticNatByRuleSet(string package, int matchedPolicy)
        {
            // No match returns the accumulated policy list unchanged, without entering the
            // dispatch.
            if (matchedPolicy == (int)SSSourceStaticRuleNatHelper.Match.SS_RULE_NAT_SOURCE_STATIC_HELPER_NOMATCH)
                return listNatPolicy;

            try
            {
                switch (matchedPolicy)
                {
                    case (int)SSSourceStaticRuleNatHelper.Match.SS_RULE_NAT_SOURCE_STATIC_HELPER_1_1:
                        ApplySourceExactly_1_1(package);
                        break;
                    case (int)SSSourceStaticRuleNatHelper.Match.SS_RULE_NAT_SOURCE_STATIC_HELPER_2_1:
                        ApplySourcePartially_2_1(package);
                        break;
                    case (int)SSSourceStaticRuleNatHelper.Match.SS_RULE_NAT_SOURCE_STATIC_HELPER_2_2:
                        ApplySourcePartially_2_2(package);
                        break;
                    case (int)SSSourceStaticRuleNatHelper.Match.SS_RULE_NAT_SOURCE_STATIC_HELPER_2_3:
                        ApplySourceContent_2_3(package);
                        break;
                    case (int)SSSourceStaticRuleNatHelper.Match.SS_RULE_NAT_SOURCE_STATIC_HELPER_2_4:
                        ApplySourceContent_2_4(package);
                        break;
                    case (int)SSSourceStaticRuleNatHelper.Match.SS_RULE_NAT_SOURCE_STATIC_HELPER_3_1:
                        ApplySourceContent_3_1(package);
                        break;
                    case (int)SSSourceStaticRuleNatHelper.Match.SS_RULE_NAT_SOURCE_STATIC_HELPER_3_2:
                        ApplySourceContent_3_2(package);
                        break;
                }
            }
            catch (Exception e)
            {
                // The exception message is logged and the same exception is rethrown, so callers
                // still see the failure.
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + e.Message);
                throw e;
            }

            // The list created empty in the constructor is returned after the chosen Apply method
            // has run.
            return listNatPolicy;
        }
    }
}
