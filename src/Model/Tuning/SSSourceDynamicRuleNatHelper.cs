/*
 * Decides whether a source-translation NAT rule overlaps a firewall policy and, when it does,
 * folds the translation into the policy through a dynamic IP pool. The constructor fixes one NAT
 * rule, one policy and the tuning base for the helper's life, and each match check reads that trio
 * plus the per-kind options held in the base. Match levels run from exact (1.1, 1.2) through name
 * overlap (2.1, 2.2) to address content (2.3 to 3.2). ApplySourceNatByRuleSet tries them in that
 * order and stops at the first that matches. Exact levels edit the policy in place, while the
 * others edit a clone and hand it to InsertNatPolicy; CheckOverlap gives the same tests as one
 * yes/no answer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalneTec.Utils;
using DalneTec.Utils.Logger;

namespace DalneTec.Model.Tuning
{
    public class SSSourceDynamicRuleNatHelper : SSRuleNatHelper
    {
        public SSSourceDynamicRuleNatHelper(SSRuleNat nat, PolicyOrg policy, NATTuningBase Base)
        {
            natRule = nat;
            fwRule = policy;
            // Base must be a NATTuningSS; otherwise the as-cast leaves natBase null and reading
            // SSNatMergeDepth two lines below throws a NullReferenceException.
            natBase = Base as NATTuningSS;

            // Starts empty and is what ApplySourceNatByRuleSet returns; the exact-match levels
            // never call InsertNatPolicy.
            listNatPolicy = new List<PolicyOrg>();
            natMergeDepth = natBase.SSNatMergeDepth[NATType.StoneSoftRule];
        }


        /// <summary>
        /// Level 1.1: both address lists must equal the NAT rule's, as judged by
        /// TuningUtil.ListEqual, and the policy's services must include the NAT rule's single
        /// service. Runs only when "1.1" appears in the dynamic-rule helper options.
        /// </summary>
        private bool SourceRuleNat_Policy_1_1()
        {
            if (natBase.SSNatHelperOption[StoneSoftNATHelper.StoneSoftSourceDynamicRule].Contains("1.1"))
            {
                bool IsSrcAddrMatch = TuningUtil.ListEqual(fwRule.listSrcAddr, natRule.SrcAddr);
                bool IsDstAddrMatch = TuningUtil.ListEqual(fwRule.listDstAddr, natRule.DstAddr);
                bool IsServiceMatch = fwRule.listService.Contains(natRule.Service);
                if (IsSrcAddrMatch && IsDstAddrMatch && IsServiceMatch)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Level 1.2: same address test as 1.1, but the service passes only when the NAT rule's
        /// service is the literal "ANY", whatever the policy lists; Equals is case-sensitive, so
        /// "any" does not count.
        /// </summary>
        private bool SourceRuleNat_Policy_1_2()
        {
            if (natBase.SSNatHelperOption[StoneSoftNATHelper.StoneSoftSourceDynamicRule].Contains("1.2"))
            {
                bool IsSrcAddrMatch = TuningUtil.ListEqual(fwRule.listSrcAddr, natRule.SrcAddr);
                bool IsDstAddrMatch = TuningUtil.ListEqual(fwRule.listDstAddr, natRule.DstAddr);
                bool IsServiceMatch = natRule.Service.Equals("ANY");

                if (IsSrcAddrMatch && IsDstAddrMatch && IsServiceMatch)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Level 2.1: source lists must be equal, while the destination passes on a name overlap or
        /// on an "all" entry in the policy. The service passes if the policy names the NAT service
        /// or either side holds "ANY". A job with RestrictedAddressMatch set turns this level off
        /// even when the option enables it.
        /// </summary>
        private bool SourceRuleNat_Policy_2_1()
        {
            if (natBase.SSNatHelperOption[StoneSoftNATHelper.StoneSoftSourceDynamicRule].Contains("2.1"))
            {
                if (ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch)
                {
                    return false;
                }

                bool IsSrcAddrMatch = TuningUtil.ListEqual(fwRule.listSrcAddr, natRule.SrcAddr);
                // Contains looks for "all" anywhere, so a list such as [all, X] also passes,
                // unlike the lone-"all" test of levels 3.1 and 3.2.
                bool IsDstAddrMatch = CheckAddressName(natRule.DstAddr, fwRule.listDstAddr) || fwRule.listDstAddr.Contains("all");
                bool IsServiceMatch = fwRule.listService.Contains(natRule.Service) || fwRule.listService.Contains("ANY") || natRule.Service.Equals("ANY");

                if (IsSrcAddrMatch && IsDstAddrMatch && IsServiceMatch)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Level 2.2: both sides compared by name through CheckAddressName, with the loose service
        /// test; unlike 2.1 this level is not switched off by RestrictedAddressMatch.
        /// </summary>
        private bool SourceRuleNat_Policy_2_2()
        {
            if (natBase.SSNatHelperOption[StoneSoftNATHelper.StoneSoftSourceDynamicRule].Contains("2.2"))
            {
                bool IsSrcAddrMatch = CheckAddressName(natRule.SrcAddr, fwRule.listSrcAddr);
                bool IsDstAddrMatch = CheckAddressName(natRule.DstAddr, fwRule.listDstAddr);
                bool IsServiceMatch = fwRule.listService.Contains(natRule.Service) || fwRule.listService.Contains("ANY") || natRule.Service.Equals("ANY");

                if (IsSrcAddrMatch && IsDstAddrMatch && IsServiceMatch)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Level 2.3: source compared by address content and destination by name.
        /// ApplySourceNatByRuleSet reaches it only at Content merge depth.
        /// </summary>
        private bool SourceRuleNat_Policy_2_3()
        {
            if (natBase.SSNatHelperOption[StoneSoftNATHelper.StoneSoftSourceDynamicRule].Contains("2.3"))
            {
                bool IsSrcAddrMatch = CheckAddressContent(natRule.SrcAddr, fwRule.listSrcAddr);
                bool IsDstAddrMatch = CheckAddressName(natRule.DstAddr, fwRule.listDstAddr);
                bool IsServiceMatch = fwRule.listService.Contains(natRule.Service) || fwRule.listService.Contains("ANY") || natRule.Service.Equals("ANY");

                if (IsSrcAddrMatch && IsDstAddrMatch && IsServiceMatch)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Level 2.4: both sides compared by address content, again only applied at Content depth.
        /// </summary>
        private bool SourceRuleNat_Policy_2_4()
        {
            if (natBase.SSNatHelperOption[StoneSoftNATHelper.StoneSoftSourceDynamicRule].Contains("2.4"))
            {
                bool IsSrcAddrMatch = CheckAddressContent(natRule.SrcAddr, fwRule.listSrcAddr);
                bool IsDstAddrMatch = CheckAddressContent(natRule.DstAddr, fwRule.listDstAddr);
                bool IsServiceMatch = fwRule.listService.Contains(natRule.Service) || fwRule.listService.Contains("ANY") || natRule.Service.Equals("ANY");

                if (IsSrcAddrMatch && IsDstAddrMatch && IsServiceMatch)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Level 3.1: source by content, and the policy destination must be exactly the one entry
        /// "all"; an empty list fails the Count test before any indexing.
        /// </summary>
        private bool SourceRuleNat_Policy_3_1()
        {
            if (natBase.SSNatHelperOption[StoneSoftNATHelper.StoneSoftSourceDynamicRule].Contains("3.1"))
            {
                if (ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch)
                {
                    return false;
                }
                bool IsSrcAddrMatch = CheckAddressContent(natRule.SrcAddr, fwRule.listSrcAddr);
                bool IsDstAddrMatch = fwRule.listDstAddr.Count == 1 && fwRule.listDstAddr[0] == "all";
                bool IsServiceMatch = fwRule.listService.Contains(natRule.Service) || fwRule.listService.Contains("ANY") || natRule.Service.Equals("ANY");

                if (IsSrcAddrMatch && IsDstAddrMatch && IsServiceMatch)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Level 3.2: mirror of 3.1, needing a lone "all" as the policy source and a content match
        /// on the destination.
        /// </summary>
        private bool SourceRuleNat_Policy_3_2()
        {
            if (natBase.SSNatHelperOption[StoneSoftNATHelper.StoneSoftSourceDynamicRule].Contains("3.2"))
            {
                if (ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch)
                {
                    return false;
                }

                bool IsSrcAddrMatch = fwRule.listSrcAddr.Count == 1 && fwRule.listSrcAddr[0] == "all";
                bool IsDstAddrMatch = CheckAddressContent(natRule.DstAddr, fwRule.listDstAddr);
                bool IsServiceMatch = fwRule.listService.Contains(natRule.Service) || fwRule.listService.Contains("ANY") || natRule.Service.Equals("ANY");

                if (IsSrcAddrMatch && IsDstAddrMatch && IsServiceMatch)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Ors the eight levels in order and returns true at the first hit; a level disabled in the
        /// options just yields false. It does not consult natMergeDepth, so it can report a match
        /// at levels 2.3 to 3.2 that ApplySourceNatByRuleSet would skip at a shallower depth.
        /// </summary>
        public override bool CheckOverlap()
        {
            bool IsOverlap = false;

            IsOverlap = SourceRuleNat_Policy_1_1();
            if (IsOverlap) return true;
            IsOverlap = SourceRuleNat_Policy_1_2();
            if (IsOverlap) return true;
            IsOverlap = SourceRuleNat_Policy_2_1();
            if (IsOverlap) return true;
            IsOverlap = SourceRuleNat_Policy_2_2();
            if (IsOverlap) return true;
            IsOverlap = SourceRuleNat_Policy_2_3();
            if (IsOverlap) return true;
            IsOverlap = SourceRuleNat_Policy_2_4();
            if (IsOverlap) return true;
            IsOverlap = SourceRuleNat_Policy_3_1();
            if (IsOverlap) return true;
            IsOverlap = SourceRuleNat_Policy_3_2();
            if (IsOverlap) return true;

            return false;
        }

        /// <summary>
        /// Returns false, with the policy unchanged, when no pool could be made.
        /// </summary>
        public bool GenerateDynamicIPPool(PolicyOrg natpolicy)
        {
            // The NAT type is set at the end, only once a pool has been made.

            List<string> poolName = new List<string>();

            // A lone address without '-' is taken as a range of itself.
            string[] splittedFields = (TuningUtil.IsIPAddress(natRule.SrcTransAddr) ? natRule.SrcTransAddr + "-" + natRule.SrcTransAddr : natRule.SrcTransAddr).Split(new char[] { '-' });

            // A subnet or an object name does not split into two fields, so no pool is made.
            if (splittedFields.Length != 2)
            {
                ConverterManager.Instance.CurrentLogger.Error("Generate IP Pool failed for source nat");
                return false;
            }

            // Equal halves mean one address: "A" becomes "A-A" and yields a single pool named
            // ippool-A with A as both start and end. Halves that are equal but not IP addresses
            // are refused.
            if (splittedFields[0] == splittedFields[1])
            {
                if (TuningUtil.IsIPAddress(splittedFields[0]))
                {
                    IPPool ippool = new IPPool();
                    ippool.Name = "ippool-" + splittedFields[0];
                    ippool.Type = "overload";
                    ippool.StartIP = splittedFields[0];
                    ippool.EndIP = splittedFields[0];

                    // The pool goes into the base's collection under its name, and the name comes
                    // only from the translated address, so rules translating to the same address
                    // produce the same pool name.
                    natBase.InsertNatIPPool(ippool.Name, ippool);
                    poolName.Add(ippool.Name);
                }
                else
                {
                    ConverterManager.Instance.CurrentLogger.Error("Generate IP Pool failed for source nat");
                    return false;
                }
            }
            else
            {
                // A true range needs both ends to be IP addresses; "A-B" gives pool ippool-A-B
                // running from A to B, with the ends taken in the order written.
                if (TuningUtil.IsIPAddress(splittedFields[0]) && TuningUtil.IsIPAddress(splittedFields[1]))
                {
                    IPPool ippool = new IPPool();
                    ippool.Name = "ippool-" + splittedFields[0] + "-" + splittedFields[1];
                    ippool.Type = "overload";
                    ippool.StartIP = splittedFields[0];
                    ippool.EndIP = splittedFields[1];

                    natBase.InsertNatIPPool(ippool.Name, ippool);
                    poolName.Add(ippool.Name);
                }
                else
                {
                    ConverterManager.Instance.CurrentLogger.Error("Generate IP Pool failed for source nat");
                    return false;
                }
            }
            // Replaces any pool names the policy already had with this single pool.
            natpolicy.listPoolName = poolName;
            natpolicy.UpdateNATType(true, false, SNATType.IPPool);
            return true;
        }

        /// <summary>
        /// Exact levels put the pool on the firewall policy itself rather than a copy. If no pool
        /// can be made the method still returns true, so the caller stops here with the policy
        /// unchanged and no auto comment.
        /// </summary>
        public bool ApplySourceExactly_1_1(string package)
        {
            bool Matched = SourceRuleNat_Policy_1_1();

            if (Matched)
            {
                if (!GenerateDynamicIPPool(fwRule))
                {
                    return Matched;
                }

                fwRule.strAutoGenComment = GetAutoGenComment();
            }
            return Matched;
        }

        /// <summary>
        /// As ApplySourceExactly_1_1, but gated by the service-"ANY" test of level 1.2.
        /// </summary>
        public bool ApplySourceExactly_1_2(string package)
        {
            bool Matched = SourceRuleNat_Policy_1_2();
            if (Matched)
            {
                if (!GenerateDynamicIPPool(fwRule))
                {
                    return Matched;
                }

                fwRule.strAutoGenComment = GetAutoGenComment();
            }
            return Matched;
        }

        /// <summary>
        /// Builds a separate NAT policy from a clone of the firewall policy, narrowed to the
        /// destinations the NAT rule covers, and passes it to InsertNatPolicy with
        /// fwRule.strOriginal.
        /// </summary>
        public bool ApplySourcePartially_2_1(string package)
        {
            bool Matched = SourceRuleNat_Policy_2_1();

            if (Matched)
            {
                PolicyOrg natpolicy = new PolicyOrg();
                // Destinations are reassigned on the clone below, not edited in place, so fwRule
                // keeps its own destination list.
                natpolicy = fwRule.Clone();

                // When the policy destination holds "all", the copy takes the NAT rule's
                // destinations, as 2.1 counts "all" anywhere as a match.
                if (fwRule.listDstAddr.Contains("all"))
                {
                    natpolicy.listDstAddr = natRule.DstAddr;
                }
                else
                {
                    natpolicy.listDstAddr = TuningUtil.GetListNameOverlap(fwRule.listDstAddr, natRule.DstAddr);
                }

                // A failed pool still reports the match, so later levels are not tried and no NAT
                // policy is inserted.
                if (!GenerateDynamicIPPool(natpolicy))
                {
                    return Matched;
                }

                natpolicy.strAutoGenComment = GetAutoGenComment();

                // Runs after the comment is set and before insertion, so the inserted policy
                // carries whatever service change it makes.
                ApplyRuleNatService(natpolicy);

                InsertNatPolicy(package, fwRule.strOriginal, natpolicy);
            }

            return Matched;
        }

        /// <summary>
        /// Level 2.2 apply: destinations are narrowed to the name overlap, falling back to the full
        /// NAT destination list when the overlap comes out empty.
        /// </summary>
        public bool ApplySourcePartially_2_2(string package)
        {
            bool Matched = SourceRuleNat_Policy_2_2();
            if (Matched)
            {
                PolicyOrg natpolicy = new PolicyOrg();
                natpolicy = fwRule.Clone();

                List<string> listAddrName = TuningUtil.GetListNameOverlap(fwRule.listDstAddr, natRule.DstAddr);
                if (listAddrName.Count > 0)
                {
                    natpolicy.listDstAddr = listAddrName;
                }
                else
                {
                    natpolicy.listDstAddr = natRule.DstAddr;
                }

                if (!GenerateDynamicIPPool(natpolicy))
                {
                    return Matched;
                }

                natpolicy.strAutoGenComment = GetAutoGenComment();

                ApplyRuleNatService(natpolicy);

                InsertNatPolicy(package, fwRule.strOriginal, natpolicy);
            }

            return Matched;
        }

        /// <summary>
        /// Level 2.3 apply, shaped like 2.2: the source was matched by content, but the copy keeps
        /// the policy's own source list and only the destination is narrowed.
        /// </summary>
        public bool ApplySourceContent_2_3(string package)
        {
            bool Matched = SourceRuleNat_Policy_2_3();

            if (Matched)
            {
                PolicyOrg natpolicy = new PolicyOrg();
                natpolicy = fwRule.Clone();

                List<string> listAddrName = TuningUtil.GetListNameOverlap(fwRule.listDstAddr, natRule.DstAddr);
                if (listAddrName.Count > 0)
                {
                    natpolicy.listDstAddr = listAddrName;
                }
                else
                {
                    natpolicy.listDstAddr = natRule.DstAddr;
                }

                if (!GenerateDynamicIPPool(natpolicy))
                {
                    return Matched;
                }

                natpolicy.strAutoGenComment = GetAutoGenComment();

                ApplyRuleNatService(natpolicy);

                InsertNatPolicy(package, fwRule.strOriginal, natpolicy);
            }
            return Matched;
        }

        /// <summary>
        /// Level 2.4 apply: the pool is made before the source is rewritten, so a pool failure
        /// leaves nothing inserted. On success the copy's source becomes the computed content of
        /// the NAT and policy sources, while the destination stays as cloned.
        /// </summary>
        public bool ApplySourceContent_2_4(string package)
        {
            bool Matched = SourceRuleNat_Policy_2_4();

            if (Matched)
            {
                PolicyOrg natpolicy = new PolicyOrg();
                natpolicy = fwRule.Clone();

                if (!GenerateDynamicIPPool(natpolicy))
                {
                    return Matched;
                }

                natpolicy.listSrcAddr = CalculateAddressContent(natRule.SrcAddr, fwRule.listSrcAddr);

                natpolicy.strAutoGenComment = GetAutoGenComment();

                ApplyRuleNatService(natpolicy);

                InsertNatPolicy(package, fwRule.strOriginal, natpolicy);
            }

            return Matched;
        }

        /// <summary>
        /// Level 3.1 apply: the policy's lone "all" destination is replaced by the NAT rule's
        /// destinations, and its source by the computed content overlap.
        /// </summary>
        public bool ApplySourceContent_3_1(string package)
        {
            bool Matched = SourceRuleNat_Policy_3_1();
            if (Matched)
            {
                PolicyOrg natpolicy = new PolicyOrg();
                natpolicy = fwRule.Clone();

                if (!GenerateDynamicIPPool(natpolicy))
                {
                    return Matched;
                }

                natpolicy.listSrcAddr = CalculateAddressContent(natRule.SrcAddr, fwRule.listSrcAddr);
                // Clear empties the copy's current list first; the field then points at the NAT
                // rule's own list object, so later edits through either reference show in both.
                natpolicy.listDstAddr.Clear();
                natpolicy.listDstAddr = natRule.DstAddr;

                natpolicy.strAutoGenComment = GetAutoGenComment();

                ApplyRuleNatService(natpolicy);

                InsertNatPolicy(package, fwRule.strOriginal, natpolicy);
            }
            return Matched;
        }

        /// <summary>
        /// Level 3.2 apply, mirroring 3.1: the lone "all" source gives way to the NAT rule's
        /// sources, and the destination to the computed content.
        /// </summary>
        public bool ApplySourceContent_3_2(string package)
        {
            bool Matched = SourceRuleNat_Policy_3_2();

            if (Matched)
            {
                PolicyOrg natpolicy = new PolicyOrg();
                natpolicy = fwRule.Clone();

                if (!GenerateDynamicIPPool(natpolicy))
                {
                    return Matched;
                }

                natpolicy.listDstAddr = CalculateAddressContent(natRule.DstAddr, fwRule.listDstAddr);
                natpolicy.listSrcAddr.Clear();
                natpolicy.listSrcAddr = natRule.SrcAddr;

                natpolicy.strAutoGenComment = GetAutoGenComment();

                ApplyRuleNatService(natpolicy);

                InsertNatPolicy(package, fwRule.strOriginal, natpolicy);
            }

            return Matched;
        }


        /// <summary>
        /// Walks the apply levels in a fixed order and returns at the first that matched, so at
        /// most one level acts per helper; levels 2.3 to 3.2 run only when the merge depth is
        /// Content. The same listNatPolicy is returned in every case, whether or not anything
        /// matched.
        /// </summary>
        public List<PolicyOrg> ApplySourceNatByRuleSet(string package)
        {
            try
            {
                bool Applied = ApplySourceExactly_1_1(package);
                if (Applied)
                {
                    return listNatPolicy;
                }

                Applied = ApplySourceExactly_1_2(package);
                if (Applied)
                {
                    return listNatPolicy;
                }

                Applied = ApplySourcePartially_2_1(package);
                if (Applied)
                {
                    return listNatPolicy;
                }

                Applied = ApplySourcePartially_2_2(package);
                if (Applied)
                {
                    return listNatPolicy;
                }
                if (natMergeDepth == NATMergeDepth.Content)
                {
                    Applied = ApplySourceContent_2_3(package);
                    if (Applied)
                    {
                        return listNatPolicy;
                    }

                    Applied = ApplySourceContent_2_4(package);
                    if (Applied)
                    {
                        return listNatPolicy;
                    }

                    Applied = ApplySourceContent_3_1(package);
                    if (Applied)
                    {
                        return listNatPolicy;
                    }

                    Applied = ApplySourceContent_3_2(package);
                    if (Applied)
                    {
                        return listNatPolicy;
                    }
                }

                return listNatPolicy;
            }
            catch (Exception e)
            {
                // The message is logged and the exception rethrown, so the caller still sees the
                // failure.
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + e.Message);
                throw e;
            }
        }
    }
}
