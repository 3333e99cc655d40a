/*
 * Holds one Check Point static NAT entry and merges it into firewall policies. ApplyNatToPolicy
 * filters out policies it must not touch, then passes the rest to a helper chosen by ObjectType.
 * The review and merge-form rows reuse the same three fields. The merge summary is read from the
 * Check Point tuner's table, keyed by package, policy name and this entry's nIndex.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace DalneTec.Model.Tuning
{
    /// <summary>
    /// Check Point static NAT on a host, network or range object: the object's real address is
    /// translated one-to-one to the mapped address.
    /// </summary>
    [Serializable]
    public class CKPStaticNat : CKPNAT
    {
        public string ObjectName { get; set; }
        public string ObjectType { get; set; }
        public string RealAddr { get; set; }
        public string MappedAddr { get; set; }
        public string Comment { get; set; }
        public string AutoGenComment { get; set; }

        public override List<PolicyOrg> ApplyNatToPolicy(string package, PolicyOrg policy, NATTuningBase natBase)
        {
            // Deny policies, disabled policies and VPN policies (tested on strOriginal) get no NAT
            // copies. An empty list, never null, means nothing is added.
            if (policy.strAction.Equals("deny") || policy.strStatus.Equals("disable") || natBase.IsVPNPolicy(policy.strOriginal))
                return new List<PolicyOrg>();

            // A negated source, destination or service also skips translation.
            if (policy.bSrcNegate || policy.bDstNegate || policy.bServiceNegate)
                return new List<PolicyOrg>();

            // Only IPv4 policies are translated.
            if (policy.nIPvType != PolicyIPvType.Policy4)
                return new List<PolicyOrg>();

            switch (ObjectType)
            {
                case "host":
                    return new CKPHostStaticNatHelper(this, policy, natBase).ApplyHostNatByRuleSet(package);
                case "network":
                    return new CKPNetworkStaticNatHelper(this, policy, natBase).ApplyNetworkNatByRuleSet(package);
                case "range":
                    return new CKPRangeStaticNatHelper(this, policy, natBase).ApplyRangeNatByRuleSet(package);
                // An ObjectType other than exactly "host", "network" or "range" yields an empty
                // list; the match is case-sensitive.
                default:
                    return new List<PolicyOrg>();
            }
        }

        public override List<string> GetNatReviewColName()
        {
            string[] ret = { "Name", "Real Address", "Mapped Address" };
            return new List<string>(ret);
        }

        public override List<string> GetNatReviewRowContent()
        {
            string[] ret = { ObjectName, RealAddr, MappedAddr };
            return new List<string>(ret);
        }

        public override List<string> GetMergeFormRowContent()
        {
            List<string> ret = new List<string>();
            // Anything that is not "host", including "range", is labelled Static Network.
            ret.Add(ObjectType == "host" ? "Static Host" : "Static Network");
            ret.AddRange(GetNatReviewRowContent());
            return ret;
        }

        public override List<NATMergeSummary> GetNatMergeSummary(string package, string policyName, NATTuningBase natBase)
        {
            // natBase must be a NATTuningCheckpoint, because the as-cast yields null for any other
            // type.
            var summary = (natBase as NATTuningCheckpoint).CKPStaticNatMergeSummary;
            // All three keys are checked before indexing. A missing package, policy or entry
            // therefore returns an empty list instead of throwing.
            if (summary.ContainsKey(package) && summary[package].ContainsKey(policyName) && summary[package][policyName].ContainsKey(this.nIndex))
            {
                return summary[package][policyName][this.nIndex];
            }
            return new List<NATMergeSummary>();
        }
    }
}
