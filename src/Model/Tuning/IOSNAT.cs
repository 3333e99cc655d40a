/*
 * Serializable BaseNAT subclass whose NAT policy and merge-summary overrides both ignore their
 * package, policy name and tuning arguments and return empty lists.
 */
using System;
using System.Collections.Generic;

// ReSharper disable once CheckNamespace
namespace DalneTec.Model.Tuning
{
    [Serializable]
    public class IOSNAT : BaseNAT
    {
        public IOSNAT()
        {
        }

        public override List<PolicyOrg> GetNatGenPolicy(string package, string policyName, NATTuningBase natBase)
        {
            // A new list is built on every call, so callers never share one instance.
            return new List<PolicyOrg>();
        }

        public override List<NATMergeSummary> GetNatMergeSummary(string package, string policyName, NATTuningBase natBase)
        {
            return new List<NATMergeSummary>();
        }
    }
}
