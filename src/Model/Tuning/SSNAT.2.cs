/*
 * Serializable StoneSoft NAT base whose two required BaseNAT methods return new empty lists, so
 * subclasses such as SSRuleNat get empty results unless they override them.
 */
using System;
using System.Collections.Generic;
using DalneTec.Utils;

namespace DalneTec.Model.Tuning
{
    [Serializable]
    public class SSNAT : BaseNAT
    {

        public SSNAT()
        {
        }

        public override List<PolicyOrg> GetNatGenPolicy(string package, string policyName, NATTuningBase natBase)
        {
            return new List<PolicyOrg>();
        }

        public override List<NATMergeSummary> GetNatMergeSummary(string package, string policyName, NATTuningBase natBase)
        {
            return new List<NATMergeSummary>();
        }

    }
}
