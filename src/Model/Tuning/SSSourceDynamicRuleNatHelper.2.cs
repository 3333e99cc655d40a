/*
 * Tests whether a source-dynamic NAT rule and a firewall policy match one of seven numbered
 * patterns. If one does, the policy is rewritten to carry an overload IP pool built from the NAT
 * rule's translated source address. The constructor captures both rules and precomputes match
 * conditions and flags. CheckOverlapNew returns the first matching pattern as an int code, which
 * ApplySourceNatByRuleSet dispatches to one Apply method. Pattern 1.1 edits the firewall policy in
 * place; the others edit a narrowed clone and pass it to InsertNatPolicy.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using DalneTec.Utils;

#endregion

namespace DalneTec.Model.Tuning
{
    public class SSSourceDynamicRuleNatHelper : SSRuleNatHelper
    {
        /// <summary>
        /// Codes returned by CheckOverlapNew and read by ApplySourceNatByRuleSet. Their numeric
        /// order follows the order in which patterns are tested, and 0 means no pattern matched.
        /// </summary>
        public enum Match
        {
            SS_RULE_NAT_SOURCE_DYNAMIC_HELPER_NOMATCH = 0,
            SS_RULE_NAT_SOURCE_DYNAMIC_HELPER_1_1 = 1,
            SS_RULE_NAT_SOURCE_DYNAMIC_HELPER_2_1 = 2,
            SS_RULE_NAT_SOURCE_DYNAMIC_HELPER_2_2 = 3,
            SS_RULE_NAT_SOURCE_DYNAMIC_HELPER_2_3 = 4,
            SS_RULE_NAT_SOURCE_DYNAMIC_HELPER_2_4 = 5,
            SS_RULE_NAT_SOURCE_DYNAMIC_HELPER_3_1 = 6,
            SS_RULE_NAT_SOURCE_DYNAMIC_HELPER_3_2 = 7,
        }

        /// <summary>
        /// Each condition pairs a test function with its arguments and is evaluated through
        /// isTrue(). The name checks pass the side labels "Src" or "Dst" to CheckAddressName.
        /// </summary>
        private MatchCondition2Arg<List<string>, List<string>> fwSrcAddrEqualsNatSrcAddr;
        private MatchCondition2Arg<List<string>, List<string>> fwDstAddrEqualsNatDstAddr;
        private MatchCondition1Arg<string> fwServiceContainsNatService;

        private MatchCondition4Arg<SSRuleNat, string, PolicyOrg, string> checkAddressNameNatSrcAddrFwSrcAddr;
        private MatchCondition4Arg<SSRuleNat, string, PolicyOrg, string> checkAddressNameNatDstAddrFwDstAddr;
        private MatchCondition2Arg<List<string>, List<string>> checkAddressContentNatDstAddrFwDstAddr;
        private MatchCondition2Arg<List<string>, List<string>> checkAddressContentNatSrcAddrFwSrcAddr;

        /// <summary>
        /// Computed once in the constructor with case-sensitive exact string tests. allInFwDstAddr
        /// is true if "all" appears anywhere in the destination list, not only as its sole entry.
        /// </summary>
        private bool allInFwDstAddr;
        private bool ANYInFwService;
        private bool ANYEqualsNatService;

        public SSSourceDynamicRuleNatHelper(SSRuleNat nat, PolicyOrg policy, NATTuningBase Base)
        {
            this.natRule = nat;
            this.fwRule = policy;
            // Base must be a NATTuningSS: otherwise the cast yields null and the next line throws
            // a NullReferenceException.
            this.natBase = (Base as NATTuningSS);
            this.listNatPolicy = new List<PolicyOrg>();

            this.natMergeDepth = this.natBase.SSNatMergeDepth[NATType.StoneSoftRule];

            fwSrcAddrEqualsNatSrcAddr = new MatchCondition2Arg<List<string>, List<string>>(TuningUtil.ListEqual, fwRule.listSrcAddr, natRule.SrcAddr);
            fwDstAddrEqualsNatDstAddr = new MatchCondition2Arg<List<string>, List<string>>(TuningUtil.ListEqual, fwRule.listDstAddr, natRule.DstAddr);
            fwServiceContainsNatService = new MatchCondition1Arg<string>(fwRule.listService.Contains, natRule.Service);

            checkAddressNameNatSrcAddrFwSrcAddr = new MatchCondition4Arg<SSRuleNat, string, PolicyOrg, string>(CheckAddressName, natRule, "Src", fwRule, "Src");
            checkAddressNameNatDstAddrFwDstAddr = new MatchCondition4Arg<SSRuleNat, string, PolicyOrg, string>(CheckAddressName, natRule, "Dst", fwRule, "Dst");
            checkAddressContentNatSrcAddrFwSrcAddr = new MatchCondition2Arg<List<string>, List<string>>(CheckAddressContent, natRule.SrcAddr, fwRule.listSrcAddr);
            checkAddressContentNatDstAddrFwDstAddr = new MatchCondition2Arg<List<string>, List<string>>(CheckAddressContent, natRule.DstAddr, fwRule.listDstAddr);

            allInFwDstAddr = fwRule.listDstAddr.Contains("all");
            ANYInFwService = fwRule.listService.Contains("ANY");
            ANYEqualsNatService = natRule.Service.Equals("ANY");
        }

        #region SourceDynamicRuleNat

        //1.SN_1:SDNAT-1 = 1:1
        bool SourceRuleNat_Policy_1_1()
        {
            // Each pattern first requires its key, here "1.1", in the helper options for this rule
            // type. The service clause is stricter than elsewhere. The firewall must list exactly
            // one service equal to the NAT service, unless the NAT service is ANY. For example,
            // firewall [HTTP] with NAT HTTP passes, while firewall [HTTP, DNS] with NAT HTTP fails
            // here but passes the looser service clause of the later patterns.
            return (natBase.SSNatHelperOption[StoneSoftNATHelper.StoneSoftSourceDynamicRule].Contains("1.1") &&
                    (fwSrcAddrEqualsNatSrcAddr.isTrue() &&
                     fwDstAddrEqualsNatDstAddr.isTrue() &&
                     (((fwRule.listService.Count() == 1 && fwRule.listService[0] == natRule.Service) || ANYEqualsNatService))
                    ));
        }

        //2.SN_X:SDNAT-1 = X:1, X<=4, name match
        bool SourceRuleNat_Policy_2_1()
        {
            if (natBase.SSNatHelperOption[StoneSoftNATHelper.StoneSoftSourceDynamicRule].Contains("2.1"))
            {
                // RestrictedAddressMatch on the current convert job disables this pattern, as it
                // also does 3.1 and 3.2.
                if (ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch)
                {
                    return false;
                }

                // The source lists must be equal. The destination may match by name, or is
                // satisfied by "all" anywhere in the firewall destinations.
                if (fwSrcAddrEqualsNatSrcAddr.isTrue() && (checkAddressNameNatDstAddrFwDstAddr.isTrue() || allInFwDstAddr))
                {
                    // Shared service clause for patterns 2.1 to 3.2: the firewall lists the NAT
                    // service, the firewall lists ANY, or the NAT service is ANY.
                    return (fwServiceContainsNatService.isTrue() || ANYInFwService || ANYEqualsNatService);
                }
                else
                {
                    return false;
                }
            }

            return false;
        }

        //3.SN_X:SDNAT-1 = 1:1, X>=2, Src name match, dst name match
        bool SourceRuleNat_Policy_2_2()
        {
            // Both sides match by address name, not by list equality as in 1.1 and 2.1.
            return (natBase.SSNatHelperOption[StoneSoftNATHelper.StoneSoftSourceDynamicRule].Contains("2.2") &&
                    (checkAddressNameNatSrcAddrFwSrcAddr.isTrue() &&
                     checkAddressNameNatDstAddrFwDstAddr.isTrue() &&
                     (fwServiceContainsNatService.isTrue() || ANYInFwService || ANYEqualsNatService)
                    ));
        }

        //4.SN_X:SDNAT-1 = 1:1, X>=2, Src address contents, dst name match
        bool SourceRuleNat_Policy_2_3()
        {
            // The source matches by address content and the destination by name.
            return (natBase.SSNatHelperOption[StoneSoftNATHelper.StoneSoftSourceDynamicRule].Contains("2.3") &&
                    (checkAddressContentNatSrcAddrFwSrcAddr.isTrue() &&
                     checkAddressNameNatDstAddrFwDstAddr.isTrue() &&
                     (fwServiceContainsNatService.isTrue() || ANYInFwService || ANYEqualsNatService)
                    ));
        }

        //5.SN_X:SDNAT-1 = 1:1, X>=2, Src address contents, dst address contents
        bool SourceRuleNat_Policy_2_4()
        {
            return (natBase.SSNatHelperOption[StoneSoftNATHelper.StoneSoftSourceDynamicRule].Contains("2.4") &&
                    (checkAddressContentNatSrcAddrFwSrcAddr.isTrue() &&
                     checkAddressContentNatDstAddrFwDstAddr.isTrue() &&
                     (fwServiceContainsNatService.isTrue() || ANYInFwService || ANYEqualsNatService)
                    ));
        }

        //6.SN_X:SDNAT-1 = 1:1, X rules constraint on source address and service
        bool SourceRuleNat_Policy_3_1()
        {
            if (natBase.SSNatHelperOption[StoneSoftNATHelper.StoneSoftSourceDynamicRule].Contains("3.1"))
            {

                if (ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch)
                {
                    return false;
                }

                // The destination must be exactly one entry, "all". A list such as [all, net1]
                // fails here even though it sets allInFwDstAddr.
                return checkAddressContentNatSrcAddrFwSrcAddr.isTrue() &&
                       (fwRule.listDstAddr.Count == 1) &&
                       (fwRule.listDstAddr[0] == "all") &&
                       (fwServiceContainsNatService.isTrue() || ANYInFwService || ANYEqualsNatService);
            }
            else
            {
                return false;
            }
        }

        //7.SN_X:SDNAT-1 = 1:1, X rules constraint on destination address and service
        bool SourceRuleNat_Policy_3_2()
        {
            if (natBase.SSNatHelperOption[StoneSoftNATHelper.StoneSoftSourceDynamicRule].Contains("3.2"))
            {

                if (ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch)
                {
                    return false;
                }

                // Mirror of 3.1 with the roles swapped: the source is exactly ["all"] and the
                // destination matches by address content.
                return (fwRule.listSrcAddr.Count == 1) &&
                       (fwRule.listSrcAddr[0] == "all") &&
                       checkAddressContentNatDstAddrFwDstAddr.isTrue() &&
                       (fwServiceContainsNatService.isTrue() || ANYInFwService || ANYEqualsNatService);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Always false; the numbered match result comes from CheckOverlapNew instead.
        /// </summary>
        public override bool CheckOverlap()
        {
            return false;
        }

        /// <summary>
        /// Tests patterns in the order 1.1, 2.1, 2.2, 2.3, 2.4, 3.1, 3.2 and returns the first that
        /// holds. A pair satisfying both 2.2 and 2.4 therefore gets code 3 and is applied with name
        /// overlap rather than content. Reordering these tests changes which Apply method runs.
        /// </summary>
        public int CheckOverlapNew()
        {
            if (SourceRuleNat_Policy_1_1())
            {
                return (int)Match.SS_RULE_NAT_SOURCE_DYNAMIC_HELPER_1_1;
            }
            else
                if (SourceRuleNat_Policy_2_1())
                {
                    return (int)Match.SS_RULE_NAT_SOURCE_DYNAMIC_HELPER_2_1;
                }
                else
                    if (SourceRuleNat_Policy_2_2())
                    {
                        return (int)Match.SS_RULE_NAT_SOURCE_DYNAMIC_HELPER_2_2;
                    }
                    else
                        if (SourceRuleNat_Policy_2_3())
                        {
                            return (int)Match.SS_RULE_NAT_SOURCE_DYNAMIC_HELPER_2_3;
                        }
                        else
                            if (SourceRuleNat_Policy_2_4())
                            {
                                return (int)Match.SS_RULE_NAT_SOURCE_DYNAMIC_HELPER_2_4;
                            }
                            else
                                if (SourceRuleNat_Policy_3_1())
                                {
                                    return (int)Match.SS_RULE_NAT_SOURCE_DYNAMIC_HELPER_3_1;
                                }
                                else
                                    if (SourceRuleNat_Policy_3_2())
                                    {
                                        return (int)Match.SS_RULE_NAT_SOURCE_DYNAMIC_HELPER_3_2;
                                    }
            return (int)Match.SS_RULE_NAT_SOURCE_DYNAMIC_HELPER_NOMATCH;
        }

        #endregion SourceDynamicRuleNat

        /// <summary>
        /// Returns false, with the policy unchanged, when no pool could be made.
        /// </summary>
        public bool GenerateDynamicIPPool(PolicyOrg natpolicy)
        {
            // The NAT type is set at the end, only once a pool has been made.
            var newIPPoolList = new List<string>();
            // A single address is taken as a range of itself.
            var ipList = (TuningUtil.IsIPAddress(natRule.SrcTransAddr) ? natRule.SrcTransAddr + "-" + natRule.SrcTransAddr : natRule.SrcTransAddr).Split('-');
            // Any other form, such as a subnet or more than one dash, is logged and leaves
            // listPoolName unchanged.
            if (ipList.Length != 2)
            {
                ConverterManager.Instance.CurrentLogger.Error("Generate IP Pool failed for source nat");
                return false;
            }
            else
                if (ipList[0] == ipList[1])
                {
                    if (TuningUtil.IsIPAddress(ipList[0]))
                    {
                        var ipp = new IPPool();
                        ipp.Name = "ippool-" + ipList[0];
                        ipp.Type = "overload";
                        ipp.StartIP = ipList[0];
                        ipp.EndIP = ipList[0];
                        // The pool is registered with the base before the policy changes. Its name
                        // comes only from the addresses, so two rules with the same translated
                        // address produce the same pool name.
                        natBase.InsertNatIPPool(ipp.Name, ipp);
                        newIPPoolList.Add(ipp.Name);
                    }
                    else
                    {
                        ConverterManager.Instance.CurrentLogger.Error("Generate IP Pool failed for source nat");
                        return false;
                    }
                }
                else
                    if (TuningUtil.IsIPAddress(ipList[0]) && TuningUtil.IsIPAddress(ipList[1]))
                    {
                        var ipp = new IPPool();
                        ipp.Name = "ippool-" + ipList[0] + "-" + ipList[1];
                        ipp.Type = "overload";
                        ipp.StartIP = ipList[0];
                        ipp.EndIP = ipList[1];
                        natBase.InsertNatIPPool(ipp.Name, ipp);
                        newIPPoolList.Add(ipp.Name);
                    }
                    else
                    {
                        ConverterManager.Instance.CurrentLogger.Error("Generate IP Pool failed for source nat");
                        return false;
                    }

            // Replaces, rather than appends to, any pool names the policy already had.
            natpolicy.listPoolName = newIPPoolList;
            natpolicy.UpdateNATType(true, false, SNATType.IPPool);
            return true;
        }

        #region ApplySourceDynamicRuleNat

        public void ApplySourceExactly_1_1(string package)
        {
            // Pattern 1.1 edits fwRule itself and inserts no new policy. If no pool is made, the
            // rule gets neither pool nor comment.
            if (!GenerateDynamicIPPool(fwRule))
            {
                return;
            }
            fwRule.strAutoGenComment = GetAutoGenComment();
        }

        //1.SN1:SDNAT1 = n:1
        public void ApplySourcePartially_2_1(string package)
        {
            PolicyOrg policy = new PolicyOrg();
            // Works on a clone so fwRule keeps its own lists. The clone is dropped if no pool can
            // be made.
            policy = fwRule.Clone();
            // Any destination of "all" is checked; this matches 2.1, where "all"
            // anywhere counts as a name match.
            if (allInFwDstAddr)
            {
                // With "all", the new policy takes the NAT destinations unchanged. Otherwise it
                // keeps only the names found both in the flattened firewall destinations and in
                // the NAT destination names.
                policy.listDstAddr = natRule.DstAddr;
            }
            else
            {
                policy.listDstAddr = TuningUtil.GetListNameOverlap(fwRule.flatListDstAddr, natRule.listNatDstAddr);
            }
            if (!GenerateDynamicIPPool(policy))
            {
                return;
            }
            policy.strAutoGenComment = GetAutoGenComment();
            ApplyRuleNatService(policy);
            InsertNatPolicy(package, fwRule.strOriginal, policy);
        }

        //2.SN_X:SDNAT1 = 1:1, name match
        public void ApplySourcePartially_2_2(string package)
        {
            PolicyOrg policy = new PolicyOrg();
            policy = fwRule.Clone();

            // Name overlap on each side, falling back to the NAT rule's own list when nothing
            // overlaps. For example, firewall sources [A, B] and NAT names [C] give no overlap, so
            // the policy takes the NAT sources.
            var retList = TuningUtil.GetListNameOverlap(fwRule.flatListSrcAddr, natRule.listNatSrcAddr);
            if (retList.Count > 0)
            {
                policy.listSrcAddr = retList;
            }
            else
            {
                policy.listSrcAddr = natRule.SrcAddr;
            }

            retList = TuningUtil.GetListNameOverlap(fwRule.flatListDstAddr, natRule.listNatDstAddr);
            if (retList.Count > 0)
            {
                policy.listDstAddr = retList;
            }
            else
            {
                policy.listDstAddr = natRule.DstAddr;
            }

            if (!GenerateDynamicIPPool(policy))
            {
                return;
            }
            policy.strAutoGenComment = GetAutoGenComment();
            ApplyRuleNatService(policy);
            InsertNatPolicy(package, fwRule.strOriginal, policy);
        }

        //3.SN_X:SDNAT-1 = 1:1, Src address contents, dst name match
        public void ApplySourceContent_2_3(string package)
        {
            PolicyOrg policy = new PolicyOrg();
            policy = fwRule.Clone();

            // The source is narrowed by address content with no fallback. The destination uses
            // name overlap with the same fallback as 2.2.
            var retList = CalculateAddressContent(natRule.SrcAddr, fwRule.listSrcAddr);
            policy.listSrcAddr = retList;

            retList = TuningUtil.GetListNameOverlap(fwRule.flatListDstAddr, natRule.listNatDstAddr);
            if (retList.Count > 0)
            {
                policy.listDstAddr = retList;
            }
            else
            {
                policy.listDstAddr = natRule.DstAddr;
            }

            if (!GenerateDynamicIPPool(policy))
            {
                return;
            }
            policy.strAutoGenComment = GetAutoGenComment();
            ApplyRuleNatService(policy);
            InsertNatPolicy(package, fwRule.strOriginal, policy);
        }

        //4.SN_X:SDNAT-1 = 1:1, Src address contents, dst address contents
        public void ApplySourceContent_2_4(string package)
        {
            PolicyOrg policy = new PolicyOrg();
            policy = fwRule.Clone();

            // The pool depends only on natRule.SrcTransAddr, so building it before narrowing the
            // lists gives the same pool. On failure the clone is discarded untouched.
            if (!GenerateDynamicIPPool(policy))
            {
                return;
            }

            var retList = CalculateAddressContent(natRule.SrcAddr, fwRule.listSrcAddr);
            policy.listSrcAddr = retList;

            retList = CalculateAddressContent(natRule.DstAddr, fwRule.listDstAddr);
            policy.listDstAddr = retList;

            policy.strAutoGenComment = GetAutoGenComment();
            ApplyRuleNatService(policy);
            InsertNatPolicy(package, fwRule.strOriginal, policy);
        }

        //5.SN_X:SDNAT-1 = 1:1, X rules constraint on source address and service
        public void ApplySourceContent_3_1(string package)
        {
            PolicyOrg policy = new PolicyOrg();
            policy = fwRule.Clone();

            if (!GenerateDynamicIPPool(policy))
            {
                return;
            }
            // The source is narrowed by content. The destination is replaced wholesale by the NAT
            // destinations, since 3.1 matched only a firewall destination of exactly "all".
            var retList = CalculateAddressContent(natRule.SrcAddr, fwRule.listSrcAddr);
            policy.listSrcAddr = retList;
            policy.listDstAddr.Clear();
            policy.listDstAddr = natRule.DstAddr;

            policy.strAutoGenComment = GetAutoGenComment();
            ApplyRuleNatService(policy);
            InsertNatPolicy(package, fwRule.strOriginal, policy);
        }

        //6.SN_X:SDNAT-1 = 1:1, X rules constraint on destination address and service
        public void ApplySourceContent_3_2(string package)
        {
            PolicyOrg policy = new PolicyOrg();
            policy = fwRule.Clone();

            if (!GenerateDynamicIPPool(policy))
            {
                return;
            }
            // The destination is narrowed by content. The source is replaced by the NAT sources,
            // since 3.2 matched only a firewall source of exactly "all".
            var retList = CalculateAddressContent(natRule.DstAddr, fwRule.listDstAddr);
            policy.listDstAddr = retList;
            policy.listSrcAddr.Clear();
            policy.listSrcAddr = natRule.SrcAddr;

            policy.strAutoGenComment = GetAutoGenComment();
            ApplyRuleNatService(policy);
            InsertNatPolicy(package, fwRule.strOriginal, policy);
        }

        /// <summary>
        /// Expects a code from CheckOverlapNew. A code of 0 or any unknown value runs no Apply
        /// method, and listNatPolicy is returned as it stands.
        /// </summary>
        public List<PolicyOrg> ApplySourceNatByRuleSet(string package, int matchedPolicy)
        {
            if (matchedPolicy == (int)Match.SS_RULE_NAT_SOURCE_DYNAMIC_HELPER_NOMATCH)
            {
                return listNatPolicy;
            }
            try
            {
                switch (matchedPolicy)
                {
                    case (int)Match.SS_RULE_NAT_SOURCE_DYNAMIC_HELPER_1_1:
                        ApplySourceExactly_1_1(package);
                        break;
                    case (int)Match.SS_RULE_NAT_SOURCE_DYNAMIC_HELPER_2_1:
                        ApplySourcePartially_2_1(package);
                        break;
                    case (int)Match.SS_RULE_NAT_SOURCE_DYNAMIC_HELPER_2_2:
                        ApplySourcePartially_2_2(package);
                        break;
                    case (int)Match.SS_RULE_NAT_SOURCE_DYNAMIC_HELPER_2_3:
                        ApplySourceContent_2_3(package);
                        break;
                    case (int)Match.SS_RULE_NAT_SOURCE_DYNAMIC_HELPER_2_4:
                        ApplySourceContent_2_4(package);
                        break;
                    case (int)Match.SS_RULE_NAT_SOURCE_DYNAMIC_HELPER_3_1:
                        ApplySourceContent_3_1(package);
                        break;
                    case (int)Match.SS_RULE_NAT_SOURCE_DYNAMIC_HELPER_3_2:
                        ApplySourceContent_3_2(package);
                        break;
                }
                // Returns the helper's listNatPolicy, created empty in the constructor, for every
                // handled code.
                return listNatPolicy;
            }
            catch (Exception e)
            {
                // Exceptions from the Apply methods are logged with their message and then thrown
                // again to the caller.
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + e.Message);
                throw e;
            }
        }

        #endregion ApplySourceDynamicRuleNat
    }
}
