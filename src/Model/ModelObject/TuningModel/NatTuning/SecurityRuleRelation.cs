/*
 * Bundles a security rule, the converted policy, the NAT entry applied to it, its policy package
 * name and the NAT merge summaries into one record.
 */
using DalneTec.Model.Tuning;

namespace DalneTec.Model.ModelObject.TuningModel.NatTuning
{
    using System.Collections.Generic;

    public class SecurityRuleRelation
    {
        public OriginalPolicy SecurityRuleEntry { get; set; }
        public PolicyOrg PolicyEntry { get; set; }
        public BaseNAT NATEntry { get; set; }
        public string PolicyPackage { get; set; }
        public List<NATMergeSummary> Summary { get; set; }

    }
}
