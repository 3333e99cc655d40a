/*
 * Decides whether a twice static NAT rule overlaps a firewall policy and, when it does, adds a
 * copy of that policy adjusted for the NAT. The merge depth configured for twice static NAT gates
 * both steps. CheckOverlap answers with the shared source interface and address test.
 * ApplyTwiceNatByRuleSet runs the same test, clones the matching policy with merged interfaces and
 * new comments, passes it to InsertNatPolicy, and returns listNatPolicy.
 */
using System.Collections.Generic;
using System.Linq;
using NLog;

namespace DalneTec.Model.Tuning
{
    public class ASATwiceNatSourceStaticIdentityHelper : ASATwiceNatHelper
    {
        public ASATwiceNatSourceStaticIdentityHelper(CiscoASATwiceNat nat, PolicyOrg policy, NATTuningBase Base) : base(nat, policy, Base)
        {
            // Read once here; CheckOverlap and ApplyTwiceNatByRuleSet branch on it later.
            natMergeDepth = this.natBase.ASANatMergeDepth[CiscoASANATType.TwiceStaticNat];
        }
        /// <summary>
        /// True only when the NAT's real interface passes CheckSrcIntfMatch and its real source is
        /// "any" or appears verbatim in the policy's source list; e.g. NAT source obj_A matches a
        /// policy listing obj_A and obj_B.
        /// </summary>
        private bool TwiceNat_Policy_1_1()
        {
            bool existSameSrcIntf = natTwice.CheckSrcIntfMatch(this.fwRule, natTwice.RealIF, natBase);
            bool existSameSrcAddr = false;
            if (natTwice.SrcRealAddr == "any")
            {
                existSameSrcAddr = true;
            }
            else
            {
                // the Nat's src addr and policy's src addr have equal addr
                existSameSrcAddr = fwRule.listSrcAddr.Contains(natTwice.SrcRealAddr);
            }
            // if the new policy from NAT has same src intf and addr with existed policy
            if (existSameSrcIntf)
            {
                if (existSameSrcAddr)
                {
                    return true;
                }
            }
            return false;
        }
        public override bool CheckOverlap()
        {
            if (natMergeDepth == NATMergeDepth.Off)
            {
                return false;
            }
            // 0.general judgment - any address in source
            // It will be too broad to apply
            if (natTwice.SrcRealAddr.Equals("any"))
            {
                return false;
            }
            // 1_1 - source interface and address are same
            if (natMergeDepth == NATMergeDepth.Name || natMergeDepth == NATMergeDepth.Content)
            {
                bool ret1_1 = TwiceNat_Policy_1_1();
                if (ret1_1)
                {
                    return true;
                }
            }
            return false;
        }

        public bool ApplySourceExactly_1_1(string package)
        {
            bool ret = TwiceNat_Policy_1_1();
            if (ret)
            {
                PolicyOrg fwRuleCloned = new PolicyOrg();
                // The clone is changed so the original policy stays as it was.
                fwRuleCloned = this.fwRule.Clone();
                MergeInterface(fwRuleCloned, natTwice.RealIF, natTwice.MappedIF, true);
                // The NAT comment is appended so the copy shows which NAT produced it.
                fwRuleCloned.strComment = this.fwRule.strComment + " applied by " + natTwice.Comment;
                fwRuleCloned.strAutoGenComment = natTwice.Comment;
                InsertNatPolicy(package, this.fwRule.strOrigName, fwRuleCloned);
            }
            return ret;
        }

        public bool ApplySourceContent_2_1(string package)
        {
            return false;
        }
        public List<PolicyOrg> ApplyTwiceNatByRuleSet(string package)
        {
            try
            {
                // 1_1 source interface and address are same
                bool ret1_1 = ApplySourceExactly_1_1(package);
                if (ret1_1)
                {
                    return listNatPolicy;
                }
                // merge the ip into rule if have overlap member
                if (natMergeDepth == NATMergeDepth.Content)
                {
                    ret1_1 = ApplySourceContent_2_1(package);
                    if (ret1_1)
                    {
                        return listNatPolicy;
                    }
                }
            }
            catch (System.Exception e)
            {
                // Logs only the message, then rethrows so callers still see the failure.
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + e.Message);
                throw e;
            }
            // The same list is returned whether or not a policy was inserted.
            return listNatPolicy;
        }

    }
}
