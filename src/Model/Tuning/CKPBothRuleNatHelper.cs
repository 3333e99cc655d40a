/*
 * Matches a NAT rule that translates both source and destination against one firewall policy, then
 * narrows that policy or clones it into new NAT policies. Overlap is tested source first, then
 * destination, then service. Each address side climbs a ladder from strict to loose: a single
 * exact entry, membership, a name relation, and a content relation that only the Content merge
 * depth allows. ApplyBothNatByRuleSet picks one branch from the source and destination results. A
 * pair of exact matches edits fwRule in place, while every other pairing edits a clone and appends
 * it through InsertNatPolicy. The Exact-Nat helpers also remove matched addresses from fwRule and
 * set bRevised.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalneTec.Model;
using DalneTec.Utils;

namespace DalneTec.Model.Tuning
{
    public class CKPBothRuleNatHelper : CKPRuleNatHelper
    {
        /// <summary>
        /// Base must be a NATTuningCheckpoint: the as-cast yields null otherwise, and reading
        /// CKPNatMergeDepth on the next lines would then throw. listSrcAddr is copied into
        /// listOrigSrcAddr here, before any helper removes entries from it, but only when that list
        /// is still empty, so an existing snapshot is kept.
        /// </summary>
        public CKPBothRuleNatHelper(CKPRuleNat nat, PolicyOrg policy, NATTuningBase Base)
        {
            natRule = nat;
            fwRule = policy;
            natBase = Base as NATTuningCheckpoint;

            listNatPolicy = new List<PolicyOrg>();
            natMergeDepth = natBase.CKPNatMergeDepth[NATType.CheckpointRule];

            if (fwRule.listOrigSrcAddr.Count == 0)
            {
                fwRule.listOrigSrcAddr = new List<string>(fwRule.listSrcAddr);
            }
        }

        /// <summary>
        /// Strictest source test: the policy has exactly one source and it equals the NAT original
        /// source. For example ["net-a"] against "net-a" is true, but ["net-a","net-b"] is false
        /// and only passes the membership test below.
        /// </summary>
        private bool RuleSourceNat_Policy_1_1()
        {
            return fwRule.listSrcAddr.Count == 1 &&
                   fwRule.listSrcAddr[0] == natRule.SrcOrigAddr;
        }

        private bool RuleSourceNat_Policy_1_2()
        {
            return fwRule.listSrcAddr.Contains(natRule.SrcOrigAddr);
        }

        /// <summary>
        /// Name-level test, skipped when the policy source holds "all" or the NAT source is "Any".
        /// CheckAddressName accepts an entry that is equal to the NAT address or name-related to it
        /// through natBase.
        /// </summary>
        private bool RuleSourceNat_Policy_1_3()
        {
            return !fwRule.listSrcAddr.Contains("all") &&
                   natRule.SrcOrigAddr != "Any" &&
                   CheckAddressName(natRule.SrcOrigAddr, fwRule.listSrcAddr);
        }

        /// <summary>
        /// Loosest source test: a policy source of "all" matches any NAT source. A NAT source of
        /// "Any" never matches here unless the policy also has "all".
        /// </summary>
        private bool RuleSourceNat_Policy_1_4()
        {
            if (fwRule.listSrcAddr.Contains("all"))
            {
                return true;
            }
            if (natRule.SrcOrigAddr == "Any")
            {
                return false;
            }

            return CheckAddressContent(natRule.SrcOrigAddr, fwRule.listSrcAddr);
        }

        /// <summary>
        /// Tries the four source tests in order from strict to loose and stops at the first hit. At
        /// Off depth, or at any depth other than Name or Content, the result is false.
        /// </summary>
        private bool CheckSourceOverlap()
        {
            if (natMergeDepth == NATMergeDepth.Off)
            {
                return false;
            }

            // With RestrictedAddressMatch on, a policy source of "all" does not count as covering
            // a specific NAT source, even though test 1_4 would accept it.
            if (fwRule.listSrcAddr.Contains("all") &&
                natRule.SrcOrigAddr != "Any" &&
                ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch)
            {
                return false;
            }

            bool isMatch = false;
            
            if (natMergeDepth == NATMergeDepth.Name || natMergeDepth == NATMergeDepth.Content)
            {

                isMatch = RuleSourceNat_Policy_1_1();
                if (isMatch)
                {
                    return true;
                }

                isMatch = RuleSourceNat_Policy_1_2();
                if (isMatch)
                {
                    return true;
                }

                isMatch = RuleSourceNat_Policy_1_3();
                if (isMatch)
                {
                    return true;
                }

                // The content test runs only at Content depth, so Name depth is limited to exact,
                // membership and name matches.
                if (natMergeDepth == NATMergeDepth.Content)
                {
                    isMatch = RuleSourceNat_Policy_1_4();
                    if (isMatch)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Destination counterpart of 1_1: the policy has exactly one destination, equal to the NAT
        /// original destination.
        /// </summary>
        private bool RuleDestinationNat_Policy_2_1()
        {
            return fwRule.listDstAddr.Count == 1 &&
                   fwRule.listDstAddr[0] == natRule.DstOrigAddr;
        }

        private bool RuleDestinationNat_Policy_2_2()
        {
            return fwRule.listDstAddr.Contains(natRule.DstOrigAddr);
        }

        /// <summary>
        /// Name-level destination test, skipped when the policy holds "all" or the NAT destination
        /// is "Any".
        /// </summary>
        private bool RuleDestinationNat_Policy_2_3()
        {
            return !fwRule.listDstAddr.Contains("all") &&
                   natRule.DstOrigAddr != "Any" &&
                   CheckAddressName(natRule.DstOrigAddr, fwRule.listDstAddr);
        }

        /// <summary>
        /// Content-level destination test: "all" in the policy always matches, and an "Any" NAT
        /// destination otherwise never does.
        /// </summary>
        private bool RuleDestinationNat_Policy_2_4()
        {
            if (fwRule.listDstAddr.Contains("all"))
            {
                return true;
            }
            if (natRule.DstOrigAddr == "Any")
            {
                return false;
            }

            return CheckAddressContent(natRule.DstOrigAddr, fwRule.listDstAddr);
        }

        /// <summary>
        /// Mirrors CheckSourceOverlap on the destination lists, with the same depth gating and the
        /// same restricted-match refusal for "all".
        /// </summary>
        private bool CheckDestinationOverlap()
        {
            if (natMergeDepth == NATMergeDepth.Off)
            {
                return false;
            }

            if (fwRule.listDstAddr.Contains("all") &&
                natRule.DstOrigAddr != "Any" &&
                ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch)
            {
                return false;
            }

            bool isMatch = false;
            
            if (natMergeDepth == NATMergeDepth.Name || natMergeDepth == NATMergeDepth.Content)
            {
                isMatch = RuleDestinationNat_Policy_2_1();
                if (isMatch)
                {
                    return true;
                }

                isMatch = RuleDestinationNat_Policy_2_2();
                if (isMatch)
                {
                    return true;
                }

                isMatch = RuleDestinationNat_Policy_2_3();
                if (isMatch)
                {
                    return true;
                }

                if (natMergeDepth == NATMergeDepth.Content)
                { 
                    isMatch = RuleDestinationNat_Policy_2_4();
                    if (isMatch)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Service overlap is not gated by merge depth. The string checks are case-sensitive, so
        /// only "ANY" or "ALL" in the policy list and "Any" on the NAT rule count as wildcards.
        /// CheckServiceName is only reached when none of them is present.
        /// </summary>
        private bool CheckServiceOverlap()
        {
            return fwRule.listService.Contains("ANY") ||
                   fwRule.listService.Contains("ALL") ||
                   natRule.OrigService.Equals("Any") ||
                   CheckServiceName();
        }

        /// <summary>
        /// All three dimensions must overlap. Each check returns early, so destination and service
        /// are evaluated only after the source matches.
        /// </summary>
        public override bool CheckOverlap()
        {
            bool isSrcOverlap = CheckSourceOverlap();
            if (!isSrcOverlap)
            {
                return false;
            }

            bool isDstOverlap = CheckDestinationOverlap();
            if (!isDstOverlap)
            {
                return false;
            }

            bool isSvcOverlap = CheckServiceOverlap();
            if (!isSvcOverlap)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns the helper's listNatPolicy with any new NAT policies appended, or the list
        /// unchanged at Off depth or at a depth other than Name or Content. The first branch whose
        /// condition holds wins. Exact-exact must come first because 1_1 implies 1_2 (and 2_1
        /// implies 2_2). Example: policy source ["h1","h2"], destination ["web"], NAT source "h1",
        /// NAT destination "web". Test 1_1 fails, 1_2 holds and 2_1 holds, so the second branch
        /// runs. The clone gets source ["h1"] and the VIP as destination, and fwRule is left with
        /// ["h2"] and bRevised set.
        /// </summary>
        public List<PolicyOrg> ApplyBothNatByRuleSet(string package)
        {
            try
            {
                if (natMergeDepth == NATMergeDepth.Off)
                {
                    return listNatPolicy;
                }

                if (natMergeDepth == NATMergeDepth.Name ||
                    natMergeDepth == NATMergeDepth.Content)
                {
                    // All eight flags are computed up front, unlike the early-exit overlap checks.
                    // The two content flags stay false at Name depth, so no content-based branch
                    // can fire there.
                    bool isSrcPolOneExactNatOne = RuleSourceNat_Policy_1_1();
                    bool isSrcPolOneSameNatOne = RuleSourceNat_Policy_1_2();
                    bool isSrcPolOneUsedNameNatOne = RuleSourceNat_Policy_1_3();
                    bool isSrcPolOneUsedContentNatOne = false;
                    if (natMergeDepth == NATMergeDepth.Content)
                    {
                        isSrcPolOneUsedContentNatOne = RuleSourceNat_Policy_1_4();
                    }

                    bool isDstPolOneExactNatOne = RuleDestinationNat_Policy_2_1();
                    bool isDstPolOneSameNatOne = RuleDestinationNat_Policy_2_2();
                    bool isDstPolOneUsedNameNatOne = RuleDestinationNat_Policy_2_3();
                    bool isDstPolOneUsedContentNatOne = false;
                    if (natMergeDepth == NATMergeDepth.Content)
                    {
                        isDstPolOneUsedContentNatOne = RuleDestinationNat_Policy_2_4();
                    }

                    // Both sides match exactly, so fwRule itself is rewritten and nothing is
                    // appended to listNatPolicy. bPurgeNatMerge is set only while bRevised is
                    // still false; this branch's helpers never set bRevised.
                    if (isSrcPolOneExactNatOne &&
                        isDstPolOneExactNatOne != false)
                    {
                        ApplyBothRuleNat_ExactPolicySrcAddr(fwRule);
                        ApplyBothRuleNat_ExactPolicyDstAddr(fwRule);
                        ApplyBothRuleNat_Service(fwRule);

                        if (!fwRule.bRevised)
                        {
                            fwRule.bPurgeNatMerge = true;
                        }
                    }
                    else if (isSrcPolOneSameNatOne &&
                             isDstPolOneExactNatOne != false)
                    {
                        // The clone carries the NAT changes so the original policy survives beside
                        // it. The copy drops listSelfTrafficAddr.
                        var natpolicy = fwRule.Clone();
                        natpolicy.listSelfTrafficAddr = null;
                        // Narrows the clone's source to the NAT original source. It may also
                        // remove that source from fwRule, leaving the rest of the policy for the
                        // remaining traffic.
                        ApplyBothRuleNat_ExactNatSrcAddr(natpolicy);
                        ApplyBothRuleNat_ExactPolicyDstAddr(natpolicy);
                        ApplyBothRuleNat_Service(natpolicy);

                        // The copy takes the NAT rule's comment in place of the policy's own.
                        natpolicy.strComment = natRule.Comment;

                        if (!string.IsNullOrEmpty(natRule.AutoGenComment))
                        {
                            if (natpolicy.strAutoGenComment.Contains("applied by"))
                            {
                                natpolicy.strAutoGenComment = natpolicy.strAutoGenComment + " and " + natRule.AutoGenComment;
                            }
                            else
                            {
                                natpolicy.strAutoGenComment = natpolicy.strAutoGenComment + " applied by " + natRule.AutoGenComment;
                            }

                            // listGenComment is reset to hold just the combined auto comment, and
                            // only if the clone has such a list.
                            if (natpolicy.listGenComment != null)
                            {
                                natpolicy.listGenComment.Clear();
                                natpolicy.listGenComment.Add(natpolicy.strAutoGenComment);
                            }
                        }

                        // The clone is renumbered and tagged by InsertNatPolicy, then appended to
                        // listNatPolicy.
                        InsertNatPolicy(package, fwRule.strOrigName, natpolicy);
                    }
                    else if (isSrcPolOneUsedNameNatOne &&
                             isDstPolOneExactNatOne != false)
                    {
                        // Same handling as the membership branch, reached when the source relates
                        // to the NAT source only by name and the destination is exact.
                        var natpolicy = fwRule.Clone();
                        natpolicy.listSelfTrafficAddr = null;
                        ApplyBothRuleNat_ExactNatSrcAddr(natpolicy);
                        ApplyBothRuleNat_ExactPolicyDstAddr(natpolicy);
                        ApplyBothRuleNat_Service(natpolicy);

                        natpolicy.strComment = natRule.Comment;

                        if (!string.IsNullOrEmpty(natRule.AutoGenComment))
                        {
                            if (natpolicy.strAutoGenComment.Contains("applied by"))
                            {
                                natpolicy.strAutoGenComment = natpolicy.strAutoGenComment + " and " + natRule.AutoGenComment;
                            }
                            else
                            {
                                natpolicy.strAutoGenComment = natpolicy.strAutoGenComment + " applied by " + natRule.AutoGenComment;
                            }

                            if (natpolicy.listGenComment != null)
                            {
                                natpolicy.listGenComment.Clear();
                                natpolicy.listGenComment.Add(natpolicy.strAutoGenComment);
                            }
                        }

                        InsertNatPolicy(package, fwRule.strOrigName, natpolicy);
                    }
                    else if (isSrcPolOneUsedContentNatOne &&
                             isDstPolOneExactNatOne != false)
                    {
                        // Same handling again, for a source that matches only by content at
                        // Content depth.
                        var natpolicy = fwRule.Clone();
                        natpolicy.listSelfTrafficAddr = null;
                        ApplyBothRuleNat_ExactNatSrcAddr(natpolicy);
                        ApplyBothRuleNat_ExactPolicyDstAddr(natpolicy);
                        ApplyBothRuleNat_Service(natpolicy);

                        natpolicy.strComment = natRule.Comment;

                        if (!string.IsNullOrEmpty(natRule.AutoGenComment))
                        {
                            if (natpolicy.strAutoGenComment.Contains("applied by"))
                            {
                                natpolicy.strAutoGenComment = natpolicy.strAutoGenComment + " and " + natRule.AutoGenComment;
                            }
                            else
                            {
                                natpolicy.strAutoGenComment = natpolicy.strAutoGenComment + " applied by " + natRule.AutoGenComment;
                            }

                            if (natpolicy.listGenComment != null)
                            {
                                natpolicy.listGenComment.Clear();
                                natpolicy.listGenComment.Add(natpolicy.strAutoGenComment);
                            }
                        }

                        InsertNatPolicy(package, fwRule.strOrigName, natpolicy);
                    }
                    else if (isSrcPolOneExactNatOne &&
                             isDstPolOneSameNatOne != false)
                    {
                        // Source is exact and destination is a membership match. The policy source
                        // is kept with NAT source handling, and the clone's destination is
                        // narrowed to the NAT target.
                        var natpolicy = fwRule.Clone();
                        natpolicy.listSelfTrafficAddr = null;
                        ApplyBothRuleNat_ExactPolicySrcAddr(natpolicy);
                        ApplyBothRuleNat_ExactNatDstAddr(natpolicy);
                        ApplyBothRuleNat_Service(natpolicy);

                        natpolicy.strComment = natRule.Comment;

                        if (!string.IsNullOrEmpty(natRule.AutoGenComment))
                        {
                            if (natpolicy.strAutoGenComment.Contains("applied by"))
                            {
                                natpolicy.strAutoGenComment = natpolicy.strAutoGenComment + " and " + natRule.AutoGenComment;
                            }
                            else
                            {
                                natpolicy.strAutoGenComment = natpolicy.strAutoGenComment + " applied by " + natRule.AutoGenComment;
                            }

                            if (natpolicy.listGenComment != null)
                            {
                                natpolicy.listGenComment.Clear();
                                natpolicy.listGenComment.Add(natpolicy.strAutoGenComment);
                            }
                        }

                        InsertNatPolicy(package, fwRule.strOrigName, natpolicy);
                    }
                    else if (isSrcPolOneExactNatOne &&
                             isDstPolOneUsedNameNatOne != false)
                    {
                        // Exact source with a destination that relates only by name; handled like
                        // the previous branch.
                        var natpolicy = fwRule.Clone();
                        natpolicy.listSelfTrafficAddr = null;
                        ApplyBothRuleNat_ExactPolicySrcAddr(natpolicy);
                        ApplyBothRuleNat_ExactNatDstAddr(natpolicy);
                        ApplyBothRuleNat_Service(natpolicy);

                        natpolicy.strComment = natRule.Comment;

                        if (!string.IsNullOrEmpty(natRule.AutoGenComment))
                        {
                            if (natpolicy.strAutoGenComment.Contains("applied by"))
                            {
                                natpolicy.strAutoGenComment = natpolicy.strAutoGenComment + " and " + natRule.AutoGenComment;
                            }
                            else
                            {
                                natpolicy.strAutoGenComment = natpolicy.strAutoGenComment + " applied by " + natRule.AutoGenComment;
                            }

                            if (natpolicy.listGenComment != null)
                            {
                                natpolicy.listGenComment.Clear();
                                natpolicy.listGenComment.Add(natpolicy.strAutoGenComment);
                            }
                        }

                        InsertNatPolicy(package, fwRule.strOrigName, natpolicy);
                    }
                    else if (isSrcPolOneExactNatOne &&
                             isDstPolOneUsedContentNatOne != false)
                    {
                        // Exact source with a destination that matches only by content; handled
                        // like the previous branch.
                        var natpolicy = fwRule.Clone();
                        natpolicy.listSelfTrafficAddr = null;
                        ApplyBothRuleNat_ExactPolicySrcAddr(natpolicy);
                        ApplyBothRuleNat_ExactNatDstAddr(natpolicy);
                        ApplyBothRuleNat_Service(natpolicy);

                        natpolicy.strComment = natRule.Comment;

                        if (!string.IsNullOrEmpty(natRule.AutoGenComment))
                        {
                            if (natpolicy.strAutoGenComment.Contains("applied by"))
                            {
                                natpolicy.strAutoGenComment = natpolicy.strAutoGenComment + " and " + natRule.AutoGenComment;
                            }
                            else
                            {
                                natpolicy.strAutoGenComment = natpolicy.strAutoGenComment + " applied by " + natRule.AutoGenComment;
                            }

                            if (natpolicy.listGenComment != null)
                            {
                                natpolicy.listGenComment.Clear();
                                natpolicy.listGenComment.Add(natpolicy.strAutoGenComment);
                            }
                        }

                        InsertNatPolicy(package, fwRule.strOrigName, natpolicy);
                    }
                    else if ((isSrcPolOneSameNatOne && isDstPolOneSameNatOne != false) ||
                             (isSrcPolOneSameNatOne && isDstPolOneUsedNameNatOne != false) ||
                             (isSrcPolOneSameNatOne && isDstPolOneUsedContentNatOne != false) ||
                             (isSrcPolOneUsedNameNatOne && isDstPolOneSameNatOne != false) ||
                             (isSrcPolOneUsedNameNatOne && isDstPolOneUsedNameNatOne != false) ||
                             (isSrcPolOneUsedNameNatOne && isDstPolOneUsedContentNatOne != false) ||
                             (isSrcPolOneUsedContentNatOne && isDstPolOneSameNatOne != false) ||
                             (isSrcPolOneUsedContentNatOne && isDstPolOneUsedNameNatOne != false) ||
                             (isSrcPolOneUsedContentNatOne && isDstPolOneUsedContentNatOne != false)
                    )
                    {
                        // Any pairing of loose source and loose destination matches lands here,
                        // because pairings with an exact side were taken above. Both sides of the
                        // clone are narrowed, and fwRule may lose both matched addresses.
                        var natpolicy = fwRule.Clone();
                        natpolicy.listSelfTrafficAddr = null;
                        ApplyBothRuleNat_ExactNatSrcAddr(natpolicy);
                        ApplyBothRuleNat_ExactNatDstAddr(natpolicy);
                        ApplyBothRuleNat_Service(natpolicy);

                        natpolicy.strComment = natRule.Comment;

                        if (!string.IsNullOrEmpty(natRule.AutoGenComment))
                        {
                            if (natpolicy.strAutoGenComment.Contains("applied by"))
                            {
                                natpolicy.strAutoGenComment = natpolicy.strAutoGenComment + " and " + natRule.AutoGenComment;
                            }
                            else
                            {
                                natpolicy.strAutoGenComment = natpolicy.strAutoGenComment + " applied by " + natRule.AutoGenComment;
                            }

                            if (natpolicy.listGenComment != null)
                            {
                                natpolicy.listGenComment.Clear();
                                natpolicy.listGenComment.Add(natpolicy.strAutoGenComment);
                            }
                        }

                        InsertNatPolicy(package, fwRule.strOrigName, natpolicy);
                    }
                }

                return listNatPolicy;
            }
            catch (Exception ex)
            {
                // The failure is logged before being rethrown, so callers still see the exception.
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Leaves the policy's source list as it is and only adds source NAT. Under central NAT it
        /// switches to interface SNAT and records the pool, original and destination objects as
        /// implied objects. Otherwise it builds IP pools.
        /// </summary>
        private void ApplyBothRuleNat_ExactPolicySrcAddr(PolicyOrg natpolicy)
        {
            if (UseCentralNat)
            {
                natpolicy.UpdateNATType(true, false, SNATType.Interface);
                if (natpolicy.listImpliedObject == null)
                {
                    natpolicy.listImpliedObject = new List<string>();
                }
                // Entries are appended without removing duplicates, so repeated calls on one
                // policy add the same objects again.
                natpolicy.listImpliedObject.AddRange(natRule.centralNAT.NATIPPool);
                natpolicy.listImpliedObject.AddRange(natRule.centralNAT.OrigAddr);
                natpolicy.listImpliedObject.AddRange(natRule.centralNAT.DstAddr);
            }
            else
            {
                GenerateIPPoolOrSrcNatVIP(natpolicy);
            }
        }

        /// <summary>
        /// Removes the NAT source from the original fwRule only when fwRule has a single
        /// destination, and marks it bRevised so later logic sees that the rule was split.
        /// </summary>
        private void ApplyBothRuleNat_ExactNatSrcAddr(PolicyOrg natpolicy)
        {
            if (fwRule.listSrcAddr.Contains(natRule.SrcOrigAddr) &&
                fwRule.listDstAddr.Count == 1)
            {
                fwRule.listSrcAddr.Remove(natRule.SrcOrigAddr);
                fwRule.bRevised = true;
            }

            // The clone's source list is replaced, so it holds only the NAT original source.
            natpolicy.listSrcAddr.Clear();
            natpolicy.listSrcAddr.Add(natRule.SrcOrigAddr);
            if (UseCentralNat)
            {
                natpolicy.UpdateNATType(true, false, SNATType.Interface);
                if (natpolicy.listImpliedObject == null)
                {
                    natpolicy.listImpliedObject = new List<string>();
                }
                natpolicy.listImpliedObject.AddRange(natRule.centralNAT.NATIPPool);
                natpolicy.listImpliedObject.AddRange(natRule.centralNAT.OrigAddr);
                natpolicy.listImpliedObject.AddRange(natRule.centralNAT.DstAddr);
            }
            else
            {
                GenerateIPPoolOrSrcNatVIP(natpolicy);
            }
        }

        /// <summary>
        /// Turns on interface SNAT only if source NAT is not already enabled. GenerateIPPool may
        /// then upgrade the type to IPPool.
        /// </summary>
        private void GenerateIPPoolOrSrcNatVIP(PolicyOrg natpolicy)
        {
            if (!natpolicy.SourceNATEnable)
            {
                natpolicy.UpdateNATType(true, false, SNATType.Interface);
            }
            GenerateIPPool(natpolicy);
        }
        
        /// <summary>
        /// Expands the translated source through GetRangeFormatAddress into "start-end" strings,
        /// and builds one overload pool per range. For a range "a-a" the pool is named "ippool-a"
        /// with start and end a; for "a-b" it is named "ippool-a-b". Each pool is registered with
        /// natBase and listed once on the policy.
        /// </summary>
        public void GenerateIPPool(PolicyOrg natpolicy)
        {
            if (natpolicy.listPoolName == null)
            {
                natpolicy.listPoolName = new List<string>();
            }

            var listRawTransAddr = natBase._FWAddressCollections.GetRangeFormatAddress(natRule.SrcTransAddr);
            foreach (string rawTransAddr in listRawTransAddr)
            {
                // The all-zero range builds no pool. It only sets interface SNAT when the policy
                // has no NAT type yet (nNATType is 0).
                if (rawTransAddr == "0.0.0.0-0.0.0.0")
                {
                    if (natpolicy.nNATType == 0)
                    {
                        natpolicy.UpdateNATType(true, false, SNATType.Interface);
                    }
                }
                else
                {
                    string[] ipToken = rawTransAddr.Split(new char[] { '-' });
                    // Strings that do not split into exactly two parts are skipped without a pool.
                    if (ipToken.Length == 2)
                    {
                        IPPool ippool = new IPPool();
                        ippool.Type = "overload";

                        if (ipToken[0] == ipToken[1])
                        {
                            ippool.Name = "ippool-" + ipToken[0];
                            ippool.StartIP = ipToken[0];
                            ippool.EndIP = ipToken[0];
                        }
                        else
                        {
                            ippool.Name = "ippool-" + rawTransAddr;
                            ippool.StartIP = ipToken[0];
                            ippool.EndIP = ipToken[1];
                        }

                        natBase.InsertNatIPPool(ippool.Name, ippool);

                        // A pool name is attached at most once per policy. The NAT type switches
                        // to IPPool only when a new name is added.
                        if (natpolicy.listPoolName.Count == 0 || !natpolicy.listPoolName.Contains(ippool.Name))
                        {
                            natpolicy.listPoolName.Add(ippool.Name);

                            natpolicy.UpdateNATType(true, false, SNATType.IPPool);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Without a VIP name the destination is left alone. Otherwise the whole destination list
        /// is replaced: by the translated destination under central NAT, or by the VIP name.
        /// </summary>
        private void ApplyBothRuleNat_ExactPolicyDstAddr(PolicyOrg natpolicy)
        {
            var vipName = natRule.VIPName;
            if (string.IsNullOrEmpty(vipName))
            {
                return;
            }

            string dstAddr = UseCentralNat ? natRule.DstTransAddr : vipName;
            natpolicy.listDstAddr.Clear();
            natpolicy.listDstAddr.Add(dstAddr);
        }

        /// <summary>
        /// The early return on a missing VIP name comes before the removal, so fwRule is not
        /// altered in that case.
        /// </summary>
        private void ApplyBothRuleNat_ExactNatDstAddr(PolicyOrg natpolicy)
        {
            var vipName = natRule.VIPName;
            if (string.IsNullOrEmpty(vipName))
            {
                return;
            }

            // The NAT destination is removed from fwRule only when fwRule has one source. This
            // mirrors the source-side rule that requires one destination.
            if (fwRule.listDstAddr.Contains(natRule.DstOrigAddr) &&
                fwRule.listSrcAddr.Count == 1)
            {
                fwRule.listDstAddr.Remove(natRule.DstOrigAddr);
                fwRule.bRevised = true;
            }

            string dstAddr = UseCentralNat ? natRule.DstTransAddr : vipName;
            natpolicy.listDstAddr.Clear();
            natpolicy.listDstAddr.Add(dstAddr);
        }

        /// <summary>
        /// &amp;&amp; binds tighter than ||, so the service is left alone when the NAT service is
        /// "Any", or when the policy has exactly that one service.
        /// </summary>
        private void ApplyBothRuleNat_Service(PolicyOrg natpolicy)
        {
            if (natRule.OrigService == "Any" ||
                fwRule.listService.Count == 1 &&
                fwRule.listService[0] == natRule.OrigService)
            {
                return;
            }

            // A wildcard policy service, or one that already lists the NAT service, is narrowed to
            // the NAT service alone.
            if (fwRule.listService.Contains("ANY") ||
                fwRule.listService.Contains("ALL") ||
                fwRule.listService.Contains(natRule.OrigService))
            {
                natpolicy.listService.Clear();
                natpolicy.listService.Add(natRule.OrigService);
                return;
            }

            // Otherwise both sides are flattened through FlatService and compared through their
            // overlap list. If the overlap equals the NAT side, the NAT service name is used. If
            // it differs from the policy side, the overlap list itself becomes the service list.
            // If it equals the policy side, nothing changes.
            List<string> listFlatPolOptimizeSvc = new List<string>();
            foreach (string svcToken in fwRule.listService)
            {
                List<string> listFlatSvcToken = natBase._FWServiceCollections.FlatService(svcToken);
                listFlatPolOptimizeSvc.AddRange(listFlatSvcToken);
            }
            List<string> listFlatNatTokenSvc = natBase._FWServiceCollections.FlatService(natRule.OrigService);
            {
                List<string> listServiceOverlap = DalneTec.Utils.TuningUtil.GetListNameOverlap(listFlatPolOptimizeSvc, listFlatNatTokenSvc);
                if (DalneTec.Utils.TuningUtil.ListEqual(listFlatNatTokenSvc, listServiceOverlap))
                {
                    // inrule svc == inpolicy svc
                    natpolicy.listService.Clear();
                    natpolicy.listService.Add(natRule.OrigService);
                }
                else if (!DalneTec.Utils.TuningUtil.ListEqual(listFlatPolOptimizeSvc, listServiceOverlap))
                {
                    natpolicy.listService = listServiceOverlap;
                }
            }
        }
    }
}
