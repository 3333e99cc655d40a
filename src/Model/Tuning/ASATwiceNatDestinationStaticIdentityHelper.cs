/*
 * Merges a Cisco ASA twice static NAT with an identity destination into a firewall policy whose
 * source and destination line up with the NAT real addresses. A policy "all" is accepted as equal
 * to the NAT's "any". CheckOverlap tests exact, name and, at Content depth, content matching, and
 * ApplyTwiceNatByRuleSet runs the matching appliers in the same order. An exact match updates
 * fwRule in place, while name and content matches insert a narrowed clone through InsertNatPolicy.
 * No VIP or central NAT objects are attached here.
 */
using DalneTec.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DalneTec.Model.Tuning
{
    /// <summary>
    /// twice nat
    /// source real any->any + mapped any->any
    /// destination real address + mapped address identity
    /// </summary>
    public class ASATwiceNatDestinationStaticIdentityHelper : ASATwiceNatHelper
    {
        public ASATwiceNatDestinationStaticIdentityHelper(CiscoASATwiceNat nat, PolicyOrg policy, NATTuningBase Base) : base(nat, policy, Base)
        {
            // Uses the TwiceStaticNat entry of the per-type depth table, the same key as the
            // source static helper.
            natMergeDepth = natBase.ASANatMergeDepth[CiscoASANATType.TwiceStaticNat];
        }
        /// <summary>
        /// Exact match. The policy must list exactly one source and exactly one destination. Each
        /// must either equal the NAT real address or be "all" against a NAT "any". An empty list,
        /// or one with two or more entries, fails.
        /// </summary>
        private bool TwiceNat_Policy_1_1()
        {
            bool bCheckSrcIntf = natTwice.CheckSrcIntfMatch(this.fwRule, natTwice.RealIF, natBase);
            bool bCheckSrcAddr = false;
            if ((this.fwRule.listSrcAddr.Count == 1))
            {
                if ((this.fwRule.listSrcAddr[0] == "all") && (natTwice.SrcRealAddr == "any"))
                {
                    bCheckSrcAddr = true;
                }
                else if (this.fwRule.listSrcAddr[0] == natTwice.SrcRealAddr)
                {
                    bCheckSrcAddr = true;
                }
            }

            bool bCheckDstAddr = false;
            if ((this.fwRule.listDstAddr.Count == 1))
            {
                if ((this.fwRule.listDstAddr[0] == "all") && (natTwice.DstRealAddr == "any"))
                {
                    bCheckDstAddr = true;
                }
                else if (this.fwRule.listDstAddr[0] == natTwice.DstRealAddr)
                {
                    bCheckDstAddr = true;
                }
            }
            if (bCheckSrcAddr && bCheckDstAddr)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// The source is tested as in the exact match. The single destination passes when it is
        /// "all" against a NAT "any", or when CheckAddressName accepts the NAT real destination.
        /// </summary>
        private bool TwiceNat_Policy_1_2()
        {
            bool bCheckSrcIntf = natTwice.CheckSrcIntfMatch(this.fwRule, natTwice.RealIF, natBase);
            bool bCheckSrcAddr = false;
            if ((this.fwRule.listSrcAddr.Count == 1))
            {
                if ((this.fwRule.listSrcAddr[0] == "all") && (natTwice.SrcRealAddr == "any"))
                {
                    bCheckSrcAddr = true;
                }
                else if (this.fwRule.listSrcAddr[0] == natTwice.SrcRealAddr)
                {
                    bCheckSrcAddr = true;
                }
            }

            bool bCheckDstAddr = false;
            if (this.fwRule.listDstAddr.Count == 1)
            {
                if ((this.fwRule.listDstAddr[0] == "all") && (natTwice.DstRealAddr == "any"))
                {
                    bCheckDstAddr = true;
                }
                else if (CheckAddressName(natTwice.DstRealAddr, this.fwRule.listDstAddr))
                {
                    bCheckDstAddr = true;
                }
            }
            if (bCheckSrcAddr && bCheckDstAddr)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Content match. Each side must still be a single entry; "all" passes whatever the NAT
        /// address, and any other entry passes only if CheckAddressContent accepts it. This check
        /// also requires the real-interface match in its result.
        /// </summary>
        private bool TwiceNat_Policy_1_3()
        {
            bool bCheckSrcIntf = natTwice.CheckSrcIntfMatch(this.fwRule, natTwice.RealIF, natBase);
            bool bCheckSrcAddr = false;
            if (this.fwRule.listSrcAddr.Count == 1)
            {
                if (this.fwRule.listSrcAddr[0] == "all")
                {
                    bCheckSrcAddr = true;
                }
                else if (CheckAddressContent(natTwice.SrcRealAddr, this.fwRule.listSrcAddr))
                {
                    bCheckSrcAddr = true;
                }
            }

            bool bCheckDstAddr = false;
            if (this.fwRule.listDstAddr.Count == 1)
            {
                if (this.fwRule.listDstAddr[0] == "all")
                {
                    bCheckDstAddr = true;
                }
                else if (CheckAddressContent(natTwice.DstRealAddr, this.fwRule.listDstAddr))
                {
                    bCheckDstAddr = true;
                }
            }
            if (bCheckSrcIntf && bCheckSrcAddr && bCheckDstAddr)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Tests without changing anything. The exact and name checks run at Name or Content depth,
        /// and the content check runs at Content depth only.
        /// </summary>
        public override bool CheckOverlap()
        {
            // With depth Off the rule is never merged into a policy.
            if (natMergeDepth == NATMergeDepth.Off)
            {
                return false;
            }
            else if ((natMergeDepth == NATMergeDepth.Name) || (natMergeDepth == NATMergeDepth.Content))
            {
                bool result = TwiceNat_Policy_1_1();
                if (result)
                {
                    return result;
                }
                /* Name */
                result = TwiceNat_Policy_1_2();
                if (result)
                {
                    return result;
                }
                /* Content */
                if (natMergeDepth == NATMergeDepth.Content)
                {
                    // At content level, a policy destination of "all" would satisfy the
                    // destination test of 1_3 for any NAT destination, so restricted address
                    // matching refuses it here.
                    bool bRestrictedAddressMatch = ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch;
                    if (bRestrictedAddressMatch && fwRule.listDstAddr.Contains("all"))
                    {
                        return false;
                    }
                    result = TwiceNat_Policy_1_3();
                    if (result)
                    {
                        return result;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// at this point, nat merge depth can be Name or Content
        /// 
        /// twicenat_src any any + dst any any 
        /// if policy src or dst is any, that policy can exactly match
        /// </summary>
        /// <param name="package"></param>
        /// <returns></returns>
        public bool ApplyExactlyMatch_1_1(string package)
        {
            bool result = TwiceNat_Policy_1_1();
            if (!result)
            {
                return result;
            }
            // Updates fwRule itself: interfaces are merged from real to mapped, and the NAT type
            // is set with SNATType.Non. No addresses or comments change.
            this.MergeInterface(fwRule, natTwice.RealIF, natTwice.MappedIF);
            fwRule.UpdateNATType(false, false, SNATType.Non);
            return true;
        }
        /// <summary>
        /// at this point, nat merge depth can be Name or Content
        /// 
        /// twicenat_src any any + dst host host.a.b.c
        /// if policy src or dst is not any, that policy can match by name
        /// </summary>
        /// <param name="package"></param>
        /// <returns></returns>
        public bool ApplyNameMatch_1_2(string package)
        {
            bool result = TwiceNat_Policy_1_2();
            if (!result)
            {
                return result;
            }
            // Clone narrowed by name overlap, passing the policy's single entry first and the NAT
            // address second. MergeInterface receives an extra true here that the exact path does
            // not pass.
            PolicyOrg new_fwRule = this.fwRule.Clone();
            this.MergeInterface(new_fwRule, natTwice.RealIF, natTwice.MappedIF, true);
            new_fwRule.UpdateNATType(false, false, SNATType.Non);
            new_fwRule.listSrcAddr = this.GetOverlapAddressName(new_fwRule.listSrcAddr[0], natTwice.SrcRealAddr);
            new_fwRule.listDstAddr = this.GetOverlapAddressName(new_fwRule.listDstAddr[0], natTwice.DstRealAddr);
            new_fwRule.strAutoGenComment = this.fwRule.strComment + " applied by " + natTwice.Comment;
            this.InsertNatPolicy(package, fwRule.strOrigName, new_fwRule);
            return true;
        }
        /// <summary>
        /// at this point, nat merge depth is Content
        /// 
        /// twicenat_src host host.a.b.c + dst host host.a.b.c
        /// if policy src or dst is not any, that policy can match by content
        /// </summary>
        /// <param name="package"></param>
        /// <returns></returns>
        public bool ApplyContentMatch_1_3(string package)
        {
            bool result = TwiceNat_Policy_1_3();
            if (!result)
            {
                return result;
            }
            PolicyOrg new_fwRule = this.fwRule.Clone();
            this.MergeInterface(new_fwRule, natTwice.RealIF, natTwice.MappedIF, true);
            new_fwRule.UpdateNATType(false, false, SNATType.Non);
            // Source rewrite. "All" becomes the NAT real source, and any other list is narrowed by
            // CalculateAddress. A NAT source of "any" leaves the policy source as it was. For
            // example, a policy "all" with NAT host H gives [H].
            if (new_fwRule.listSrcAddr.Contains("all") && (natTwice.SrcRealAddr != "any"))
            {
                new_fwRule.listSrcAddr.Clear();
                new_fwRule.listSrcAddr.Add(natTwice.SrcRealAddr);
            }
            else if (natTwice.SrcRealAddr != "any")
            {
                new_fwRule.listSrcAddr = this.CalculateAddress(natTwice.SrcRealAddr, new_fwRule.listSrcAddr);
            }
            // The destination follows the same three cases as the source.
            if (new_fwRule.listDstAddr.Contains("all") && (natTwice.DstRealAddr != "any"))
            {
                new_fwRule.listDstAddr.Clear();
                new_fwRule.listDstAddr.Add(natTwice.DstRealAddr);
            }
            else if (natTwice.DstRealAddr != "any")
            {
                new_fwRule.listDstAddr = this.CalculateAddress(natTwice.DstRealAddr, new_fwRule.listDstAddr);
            }
            new_fwRule.strAutoGenComment = this.fwRule.strComment + " applied by " + natTwice.Comment;
            this.InsertNatPolicy(package, fwRule.strOrigName, new_fwRule);
            return true;
        }
        /// <summary>
        /// apply twice nat by predesigned policy
        /// </summary>
        /// <param name="package"></param>
        /// <returns></returns>
        public List<PolicyOrg> ApplyTwiceNatByRuleSet(string package)
        {
            try
            {

                // Tries the appliers in CheckOverlap's order. Only Content is tested here, so the
                // exact and name appliers also run at Off depth. The first success returns
                // listNatPolicy, to which the in-place exact applier adds nothing.
                bool result = false;

                result = this.ApplyExactlyMatch_1_1(package);
                if (result)
                {
                    return this.listNatPolicy;
                }
                result = this.ApplyNameMatch_1_2(package);
                if (result)
                {
                    return this.listNatPolicy;
                }
                /* Content */
                if (natMergeDepth == NATMergeDepth.Content)
                {
                    result = this.ApplyContentMatch_1_3(package);
                    if (result)
                    {
                        return this.listNatPolicy;
                    }
                }
            }
            catch(Exception ex)
            {
                // The exception is logged and then rethrown to the caller.
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + ex.Message);
                throw ex;
            }
            return this.listNatPolicy;
        }
    }
}
