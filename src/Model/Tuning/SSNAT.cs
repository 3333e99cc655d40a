/*
 * Defines the NAT rule hierarchy. BaseNAT gives every rule an index, a source line number and
 * overridable hooks whose defaults return empty results. SSNAT supplies empty generated policies
 * and merge summaries, and SSRuleNat holds one rule with separate source and destination
 * translation settings. ConvertNatToPolicy calls each rule's ApplyNatToPolicy, which rejects
 * policies and rules that cannot apply and passes the policy to a helper chosen by which
 * translation side is enabled and by its type.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DalneTec.Utils;
using DalneTec.Model;
using DalneTec.Model.Tuning.Palo;

namespace DalneTec.Model.Tuning
{
    [Serializable]
    public abstract class BaseNAT
    {
        // natx : index_number-start index in nat collection;
        public int nIndex;

        // starting line number;

        public int nLineNum;

        public abstract List<PolicyOrg> GetNatGenPolicy(string package, string policyName, NATTuningBase natBase);
        public abstract List<NATMergeSummary> GetNatMergeSummary(string package, string policyName, NATTuningBase natBase);

        public virtual List<PolicyOrg> ApplyNatToPolicy(String package, PolicyOrg policy, NATTuningBase natBase)
        {
            return new List<PolicyOrg>();
        }

        public virtual List<OriginalPolicy> GetRelatedOriginalPolicy(List<OriginalPolicy> pList, NATTuningBase natBase)
        {
            return new List<OriginalPolicy>();
        }

        public virtual List<string> GetNatReviewColName()
        {
            return new List<string>();
        }

        public virtual List<string> GetNatReviewRowContent()
        {
            return new List<string>();
        }

        /// <summary>
        /// Form columns are the review columns with "Type" prepended, so overriding
        /// GetNatReviewColName changes both.
        /// </summary>
        public virtual List<string> GetMergeFormColName()
        {
            List<string> rList = new List<string>();
            rList.Add("Type");
            rList.AddRange(GetNatReviewColName());
            return rList;
        }

        public virtual List<string> GetMergeFormRowContent()
        {
            return new List<string>();
        }

        public virtual String GetPanelCaption()
        {
            return "";
        }
    }

    /// <summary>
    /// Gives rules no generated policies and no merge summaries; SSRuleNat only overrides
    /// ApplyNatToPolicy.
    /// </summary>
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

    [Serializable]
    public class SSRuleNat : SSNAT
    {
        /* String Info */
        public string Name { get; set; }
        public string Comment { get; set; }

        /* object values */
        public List<string> SrcAddr { get; set; }
        public List<string> DstAddr { get; set; }
        public string Service { get; set; }

        public bool Disabled { get; set; }
        public string Action { get; set; }

        /* Sonicwall Rule is a kind of Bidrectional NAT */
        public string SrcNatEnable { get; set; }
        /// <summary>
        /// Settings are compared as text: "yes" enables a side, and the source type selects the
        /// helper.
        /// </summary>
        public string SrcNatType { get; set; }
        public string SrcTransPort { get; set; }
        public string SrcTransAddr { get; set; }
        public string DstNatEnable { get; set; }
        public string DstNatType { get; set; }
        public string DstTransPort { get; set; }
        public string DstTransAddr { get; set; }

        /// <summary>
        /// Returns an empty list for deny or disabled policies, for a disabled rule, for non-IPv4
        /// policies, for rules translating both sides or neither, and for source rules whose type
        /// is neither "dynamic-ip-and-port" nor "static-ip".
        /// </summary>
        public override List<PolicyOrg> ApplyNatToPolicy(string package, PolicyOrg policy, NATTuningBase natBase)
        {
            try
            {
                //Step 1) filter some unexpected policy
                List<PolicyOrg> listNatPolicy = new List<PolicyOrg>();
                if (policy.strAction == "deny" || policy.strStatus == "disable")
                {
                    return listNatPolicy;
                }
                //if the NAT is disabled , do nothing
                if (Disabled)
                {
                    return listNatPolicy;
                }
                // only deal with ipv4 policy and ipv4 nat
                if (policy.nIPvType != IPvType.ipv4)
                {
                    return listNatPolicy;
                }

                //Step2 Create new Policy and add it to the temp listNatPolicy
                //if both srcNatEnable and dstNatEnable are enable,do nothing
                if (SrcNatEnable.CompareTo("yes") != 0 || DstNatEnable.CompareTo("yes") != 0)
                {
                    // SourceStaticNat  using ip-pool rule ;
                    if (SrcNatEnable.CompareTo("yes") == 0 )
                    {
                        // Reached when source translation is "yes" and destination is not. The
                        // comparisons are exact and case-sensitive, so "Yes" counts as off, and
                        // any other source type falls through to the empty list.
                        if (SrcNatType.Equals("dynamic-ip-and-port") )
                        {
                            // Each helper receives this rule, the policy and the tuning object,
                            // and its result is returned directly.
                            SSSourceDynamicRuleNatHelper helper = new SSSourceDynamicRuleNatHelper(this, policy, natBase);
                            return helper.ApplySourceNatByRuleSet(package);
                        }
                        else if (SrcNatType.Equals("static-ip"))
                        {
                            SSSourceStaticRuleNatHelper helper = new SSSourceStaticRuleNatHelper(this, policy, natBase);
                            return helper.ApplyStaticNatByRuleSet(package);
                        }
                    } 
                    else if (DstNatEnable.CompareTo("yes") == 0 )
                    {
                         ///destination Nat using ip-pool or vip rule
                        
                          SSDestinationRuleNatHelper helper = new SSDestinationRuleNatHelper(this, policy, natBase);
                          // Reached only when destination translation is "yes" and source is not.
                          return helper.ApplyDestinationNatByRuleSet(package);
                    }
                }

                return listNatPolicy;
            }
            catch (Exception ex)
            {
                // A null translation flag throws at CompareTo; like any other failure here, it is
                // logged and rethrown.
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + ex.Message);
                throw ex;
            }
        }
    }
}
