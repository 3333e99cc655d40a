/*
 * Data holder linking one original policy, a policy, a NAT entry and a package name with a list of
 * NAT merge summaries.
 */
using System.Collections.Generic;
using DalneTec.Model.Tuning;

namespace DalneTec.Model.ModelObject.TuningModel.NatTuning
{
    public class SecurityRuleRelation
    {
        public OriginalPolicy SecurityRuleEntry { get; set; }
        public PolicyOrg PolicyEntry { get; set; }
        public BaseNAT NATEntry { get; set; }
        public string PolicyPackage { get; set; }
        public List<NATMergeSummary> Summary { get; set; }
    }
}
