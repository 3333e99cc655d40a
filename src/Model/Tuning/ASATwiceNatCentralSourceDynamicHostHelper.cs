/*
 * Decides whether an ASA twice dynamic NAT whose real source is a host matches a firewall policy,
 * and rewrites policies so they carry that NAT as a central NAT. CheckOverlap and
 * ApplyTwiceNatByRuleSet walk the same tiers in the same order: exact names, then a name match,
 * then (at Content depth) an address-content match, then a content match against a destination of
 * "all" when the current convert job does not restrict address matching. The exact tier edits the
 * incoming policy in place. Every other tier clones the policy, narrows the clone to the NAT's
 * addresses and service, and hands it to InsertNatPolicy. Every applier builds the NAT's central
 * NAT item on first use and stores it on the NAT object, so later calls reuse it.
 */
using DalneTec.Utils;

namespace DalneTec.Model.Tuning
{
    /// <summary>
    /// All matching state is in inherited members (natTwice, fwRule, natBase, natMergeDepth,
    /// listNatPolicy). This class adds only the tier predicates and the appliers that act on them.
    /// </summary>
    public class ASATwiceNatCentralSourceDynamicHostHelper : ASATwiceNatHelper
    {
        public ASATwiceNatCentralSourceDynamicHostHelper(CiscoASATwiceNat nat, PolicyOrg policy, NATTuningBase Base)
            : base(nat, policy, Base)
        {
            // The merge depth is read here from the twice-dynamic-NAT entry of the tuning base's
            // per-type table. CheckOverlap and ApplyTwiceNatByRuleSet branch on it.
            natMergeDepth = natBase.ASANatMergeDepth[CiscoASANATType.TwiceDynamicNat];
        }

        /// <summary>
        /// Tier 1_1 requires the policy to list exactly one source and one destination, and those
        /// must be the NAT's real source and real destination names. It also needs a matching
        /// ingress interface and a service that overlaps the NAT's real service. Only
        /// listService[0] is compared, so an empty service list makes the index throw.
        /// </summary>
        private bool TwiceNat_Policy_1_1()
        {
            bool InterfaceCondition = natTwice.CheckSrcIntfMatch(fwRule, natTwice.RealIF, natBase);
            bool SrcAddrCondition = (fwRule.listSrcAddr.Count == 1 && fwRule.listSrcAddr.Contains(natTwice.SrcRealAddr));
            bool DstAddrCondition = (fwRule.listDstAddr.Count == 1 && fwRule.listDstAddr.Contains(natTwice.DstRealAddr));
            bool ServCondition = CheckServiceOverlap(natTwice.DstRealServ, fwRule.listService[0]);

            if (InterfaceCondition && SrcAddrCondition && DstAddrCondition && ServCondition)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Tier 1_2 is like 1_1, but CheckAddressName tests each side against the whole list, so a
        /// policy with several entries can still match by name.
        /// </summary>
        private bool TwiceNat_Policy_1_2()
        {
            bool InterfaceCondition = natTwice.CheckSrcIntfMatch(fwRule, natTwice.RealIF, natBase);
            bool SrcAddrCondition = CheckAddressName(natTwice.SrcRealAddr, fwRule.listSrcAddr);
            bool DstAddrCondition = CheckAddressName(natTwice.DstRealAddr, fwRule.listDstAddr);
            bool ServCondition = CheckServiceOverlap(natTwice.DstRealServ, fwRule.listService[0]);

            if (InterfaceCondition && SrcAddrCondition && DstAddrCondition && ServCondition)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Tier 2_1: each side passes if the policy uses "all" or if CheckAddressContent finds the
        /// NAT's real address in the list by content.
        /// </summary>
        private bool TwiceNat_Policy_2_1()
        {
            bool InterfaceCondition = natTwice.CheckSrcIntfMatch(fwRule, natTwice.RealIF, natBase);
            bool SrcAddrCondition = (fwRule.listSrcAddr.Contains("all") || CheckAddressContent(natTwice.SrcRealAddr, fwRule.listSrcAddr));
            bool DstAddrCondition = (fwRule.listDstAddr.Contains("all") || CheckAddressContent(natTwice.DstRealAddr, fwRule.listDstAddr));
            bool ServCondition = CheckServiceOverlap(natTwice.DstRealServ, fwRule.listService[0]);

            if (InterfaceCondition && SrcAddrCondition && DstAddrCondition && ServCondition)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Tier 2_2 requires the source to match by content and the destination to include "all". A
        /// NAT with an empty real destination is rejected here, so the applier always has an
        /// address to write in place of "all".
        /// </summary>
        private bool TwiceNat_Policy_2_2()
        {
            bool InterfaceCondition = natTwice.CheckSrcIntfMatch(fwRule, natTwice.RealIF, natBase);
            bool SrcAddrCondition = (CheckAddressContent(natTwice.SrcRealAddr, fwRule.listSrcAddr));
            bool DstAddrCondition = (fwRule.listDstAddr.Contains("all") 
                                    && !string.IsNullOrEmpty(natTwice.DstRealAddr));
            bool ServCondition = CheckServiceOverlap(natTwice.DstRealServ, fwRule.listService[0]);

            if (InterfaceCondition && SrcAddrCondition && DstAddrCondition && ServCondition)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true at the first tier that matches. Off returns false at once, and a depth
        /// other than Name or Content also ends at false. Name depth tries only 1_1 and 1_2.
        /// Content adds 2_1, and adds 2_2 only while the current convert job's
        /// RestrictedAddressMatch is false; that setting is read on every call.
        /// </summary>
        public override bool CheckOverlap()
        {
            if (natMergeDepth == NATMergeDepth.Off)
                return false;

            if (natMergeDepth == NATMergeDepth.Name
                || natMergeDepth == NATMergeDepth.Content)
            {
                // Source Exactly - Destination Exactly
                bool ans = TwiceNat_Policy_1_1();
                if (ans) return true;

                // Source Name - Destination Name
                ans = TwiceNat_Policy_1_2();
                if (ans) return true;

                if (natMergeDepth == NATMergeDepth.Content)
                {
                    // Source Content - Destination Content
                    ans = TwiceNat_Policy_2_1();
                    if (ans) return true;

                    // Source Content - Destination All
                    bool RestrictedAddressMatch = ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch;
                    if (RestrictedAddressMatch == false)
                    {
                        ans = TwiceNat_Policy_2_2();
                        if (ans) return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// The tier 1_1 applier works on fwRule itself: the policy already targets exactly the
        /// NAT's traffic, so nothing is cloned or inserted. It merges interfaces, appends the
        /// central NAT item's pool, original and destination addresses to the implied objects,
        /// flags interface source NAT, and suffixes the comment with " applied by " plus the NAT
        /// comment.
        /// </summary>
        public bool ApplySourceExactly_1_1(string package)
        {
            bool ans = TwiceNat_Policy_1_1();
            if (!ans) return false;
            MergeInterface(fwRule, natTwice.RealIF, natTwice.MappedIF);
            // The central NAT item is built on first use and stored on the NAT, so every policy
            // this NAT is applied to shares one item.
            if (natTwice.CentralNatItem == null)
            {
                natTwice.CentralNatItem = natTwice.GenerateCentralNat(natBase);
            }

            // AddRange appends, so implied objects already on the policy are kept.
            if (fwRule.listImpliedObject == null) fwRule.listImpliedObject = new System.Collections.Generic.List<string>();
            fwRule.listImpliedObject.AddRange(natTwice.CentralNatItem.NATIPPool);
            fwRule.listImpliedObject.AddRange(natTwice.CentralNatItem.OrigAddr);
            fwRule.listImpliedObject.AddRange(natTwice.CentralNatItem.DstAddr);
            fwRule.UpdateNATType(true, false, SNATType.Interface);
            fwRule.strAutoGenComment = fwRule.strComment + " applied by " + natTwice.Comment;
            return true;
        }

        /// <summary>
        /// The tier 1_2 applier clones the policy and narrows the clone to the part that overlaps
        /// the NAT. The clone takes the NAT's comment as both its comment and its generated
        /// comment, and is passed to InsertNatPolicy with fwRule's original name.
        /// </summary>
        public bool ApplySourceExactly_1_2(string package)
        {
            bool ans = TwiceNat_Policy_1_2();
            if (!ans) return false;

            PolicyOrg NewPolicy = fwRule.Clone();

            MergeInterface(NewPolicy, natTwice.RealIF, natTwice.MappedIF);
            if (natTwice.CentralNatItem == null)
            {
                natTwice.CentralNatItem = natTwice.GenerateCentralNat(natBase);
            }

            if (NewPolicy.listImpliedObject == null) NewPolicy.listImpliedObject = new System.Collections.Generic.List<string>();
            NewPolicy.listImpliedObject.AddRange(natTwice.CentralNatItem.NATIPPool);
            NewPolicy.listImpliedObject.AddRange(natTwice.CentralNatItem.OrigAddr);
            NewPolicy.listImpliedObject.AddRange(natTwice.CentralNatItem.DstAddr);
            NewPolicy.UpdateNATType(true, false, SNATType.Interface);

            // The first source entry that overlaps the NAT's real source is narrowed against it.
            System.Collections.Generic.List<string> srcOverlap = new System.Collections.Generic.List<string>();
            foreach (string srcEntry in NewPolicy.listSrcAddr)
            {
                srcOverlap = GetOverlapAddressName(srcEntry, natTwice.SrcRealAddr);
                if (srcOverlap.Count > 0) break;
            }
            // If no entry overlaps, srcOverlap is the empty list from the last call (or the
            // initial empty list when there are no sources), so the clone is left with no source.
            NewPolicy.listSrcAddr = srcOverlap;
            // With no real destination, the clone keeps the destinations copied from the policy.
            if (!string.IsNullOrEmpty(natTwice.DstRealAddr))
            {
                string ip = natTwice.DstRealAddr;                
                ip = TuningUtil.IsIPAddress(ip) ? GenerateAddressFromRange(ip + "-" + ip) : ip;
                NewPolicy.listDstAddr = GetOverlapAddressName(NewPolicy.listDstAddr[0], ip);
            }
            MergeService(NewPolicy, natTwice.DstRealServ);
            NewPolicy.strAutoGenComment = natTwice.Comment;
            NewPolicy.strComment = natTwice.Comment;

            InsertNatPolicy(package, fwRule.strOrigName, NewPolicy);

            return true;
        }

        /// <summary>
        /// The tier 2_1 applier narrows the clone's source and destination by name overlap first,
        /// falling back to range overlap when the name overlap is empty.
        /// </summary>
        public bool ApplySourceContent_2_1(string package)
        {
            bool ans = TwiceNat_Policy_2_1();
            if (!ans) return false;

            PolicyOrg NewPolicy = fwRule.Clone();

            MergeInterface(NewPolicy, natTwice.RealIF, natTwice.MappedIF);
            if (natTwice.CentralNatItem == null)
            {
                natTwice.CentralNatItem = natTwice.GenerateCentralNat(natBase);
            }

            if (NewPolicy.listImpliedObject == null) NewPolicy.listImpliedObject = new System.Collections.Generic.List<string>();
            NewPolicy.listImpliedObject.AddRange(natTwice.CentralNatItem.NATIPPool);
            NewPolicy.listImpliedObject.AddRange(natTwice.CentralNatItem.OrigAddr);
            NewPolicy.listImpliedObject.AddRange(natTwice.CentralNatItem.DstAddr);
            NewPolicy.UpdateNATType(true, false, SNATType.Interface);

            // Only the first source entry is intersected with the NAT's real source.
            System.Collections.Generic.List<string> temp = GetOverlapAddressName(NewPolicy.listSrcAddr[0], natTwice.SrcRealAddr);
            if (temp.Count > 0)
            {
                NewPolicy.listSrcAddr = temp;
            }
            else
            {
                NewPolicy.listSrcAddr = GetOverlapAddressRange(NewPolicy.listSrcAddr[0], natTwice.SrcRealAddr);
            }

            if (!string.IsNullOrEmpty(natTwice.DstRealAddr))
            {
                string ip = natTwice.DstRealAddr;
                ip = TuningUtil.IsIPAddress(ip) ? GenerateAddressFromRange(ip + "-" + ip) : ip;
                temp = GetOverlapAddressName(NewPolicy.listDstAddr[0], ip);
                if (temp.Count > 0)
                {
                    NewPolicy.listDstAddr = temp;
                }
                else
                {
                    // The range fallback uses the raw real destination, not the single-address
                    // form built above.
                    NewPolicy.listDstAddr = GetOverlapAddressRange(NewPolicy.listDstAddr[0], natTwice.DstRealAddr);
                }
            }
            MergeService(NewPolicy, natTwice.DstRealServ);
            NewPolicy.strAutoGenComment = natTwice.Comment;
            NewPolicy.strComment = natTwice.Comment;

            InsertNatPolicy(package, fwRule.strOrigName, NewPolicy);

            return true;
        }

        /// <summary>
        /// The tier 2_2 applier handles a policy whose destination is "all". It replaces the
        /// clone's destination list with the NAT's single real destination, which tier 2_2
        /// guarantees is non-empty. The source is narrowed as in tier 2_1.
        /// </summary>
        public bool ApplySourceContent_2_2(string package)
        {
            bool ans = TwiceNat_Policy_2_2();
            if (!ans) return false;

            PolicyOrg NewPolicy = fwRule.Clone();
            MergeInterface(NewPolicy, natTwice.RealIF, natTwice.MappedIF);
            if (natTwice.CentralNatItem == null)
            {
                natTwice.CentralNatItem = natTwice.GenerateCentralNat(natBase);
            }
            if (NewPolicy.listImpliedObject == null) NewPolicy.listImpliedObject = new System.Collections.Generic.List<string>();

            NewPolicy.listImpliedObject.AddRange(natTwice.CentralNatItem.NATIPPool);
            NewPolicy.listImpliedObject.AddRange(natTwice.CentralNatItem.OrigAddr);
            NewPolicy.listImpliedObject.AddRange(natTwice.CentralNatItem.DstAddr);
            NewPolicy.UpdateNATType(true, false, SNATType.Interface);

            System.Collections.Generic.List<string> temp = GetOverlapAddressName(NewPolicy.listSrcAddr[0], natTwice.SrcRealAddr);
            if (temp.Count > 0)
            {
                NewPolicy.listSrcAddr = temp;
            }
            else
            {
                NewPolicy.listSrcAddr = GetOverlapAddressRange(NewPolicy.listSrcAddr[0], natTwice.SrcRealAddr);
            }
            NewPolicy.listDstAddr.Clear();
            NewPolicy.listDstAddr.Add(natTwice.DstRealAddr);

            MergeService(NewPolicy, natTwice.DstRealServ);
            NewPolicy.strAutoGenComment = natTwice.Comment;
            NewPolicy.strComment = natTwice.Comment;

            InsertNatPolicy(package, fwRule.strOrigName, NewPolicy);

            return true;
        }

        /// <summary>
        /// Runs the appliers in CheckOverlap's order and stops at the first that succeeds; each
        /// applier returns false before changing anything, so at most one tier acts per call. Tiers
        /// 1_1 and 1_2 run at any merge depth, including Off, while the content tiers need Content.
        /// listNatPolicy is returned whether or not any tier applied. An exception is logged with
        /// its message and rethrown.
        /// </summary>
        public System.Collections.Generic.List<PolicyOrg> ApplyTwiceNatByRuleSet(string package)
        {
            try
            {
                bool ans = ApplySourceExactly_1_1(package);
                if (ans) return listNatPolicy;

                ans = ApplySourceExactly_1_2(package);
                if (ans) return listNatPolicy;

                if (natMergeDepth == NATMergeDepth.Content)
                {
                    ans = ApplySourceContent_2_1(package);
                    if (ans) return listNatPolicy;

                    bool RestrictedAddressMatch = ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch;
                    if (RestrictedAddressMatch == false)
                    {
                        ans = ApplySourceContent_2_2(package);
                        if (ans) return listNatPolicy;
                    }
                }
            }
            catch (System.Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + ex.Message);
                throw ex;
            }

            return listNatPolicy;
        }


    }
}
