/*
 * PANAT is a BaseNAT whose overrides return new empty lists, so it yields no generated policies
 * and no merge summaries for any package, policy name or tuning base.
 */
using System;
using System.Collections.Generic;

namespace DalneTec.Model.Tuning
{
    [Serializable]
    public class PANAT : BaseNAT
    {
        public PANAT() { }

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
