/*
 * Supplies a Check Point NAT variant of BaseNAT whose policy-generation and merge-summary
 * overrides return new empty lists, with only its panel caption carrying content.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using DalneTec.View;
using DevComponents.AdvTree;
using DevComponents.Editors;

namespace DalneTec.Model.Tuning
{
    [Serializable]
    public class CKPNAT : BaseNAT
    {
        public CKPNAT()
            : base()
        {
        }
        /// <summary>
        /// Ignores all three arguments, so every call yields a fresh empty list, never null.
        /// </summary>
        public override List<PolicyOrg> GetNatGenPolicy(string package, string policyName, NATTuningBase natBase)
        {
            List<PolicyOrg> rt = new List<PolicyOrg>();
            return rt;
        }
        public override List<NATMergeSummary> GetNatMergeSummary(string package, string policyName, NATTuningBase natBase)
        {
            List<NATMergeSummary> rt = new List<NATMergeSummary>();
            return rt;
        }

        /// <summary>
        /// Returns a fixed caption string, the same on every call.
        /// </summary>
        public override string GetPanelCaption()
        {
            return "Check Point NAT";
        }
    }
}
