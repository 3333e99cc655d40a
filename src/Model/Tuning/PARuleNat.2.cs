/*
 * Holds one NAT rule of the PANAT kind and decides which helper turns a policy into translated
 * policies. The same screening as the Sonicwall rule drops deny, disabled, VPN, negated and
 * non-IPv4 policies, plus rules whose Disable is "yes". The enabled flags and SrcNatType then pick
 * a double, dynamic source, static source or destination helper, and that helper's result is
 * returned directly.
 */
using System;
using System.Collections.Generic;

namespace DalneTec.Model.Tuning
{
    /// <summary>
    /// Flags are strings compared with "yes"; SrcNatType values choose between the dynamic and
    /// static source helpers.
    /// </summary>
    [Serializable]
    public class PARuleNat : PANAT
    {
        public string RuleName { get; set; }
        public List<string> SrcAddr { get; set; }
        public List<string> DstAddr { get; set; }
        public List<string> From { get; set; }
        public List<string> To { get; set; }
        public string Service { get; set; }
        public string AddressFamily { get; set; }
        public string Description { get; set; }
        public string Disable { get; set; }
        public string SrcNatEnable { get; set; }
        public string SrcNatType { get; set; }
        public string HideBehindIntf { get; set; }
        public string HideIntf { get; set; }
        public string IntfAddr { get; set; }
        public List<string> SrcTransAddr { get; set; }
        public string SrcStaticTransAddr { get; set; }
        public string BiDirection { get; set; }
        public string DstNatEnable { get; set; }
        public string DstTransAddr { get; set; }
        public string DstTransPort { get; set; }


        public override List<PolicyOrg> ApplyNatToPolicy(string package, PolicyOrg policy, NATTuningBase natBase)
        {
            try
            {
                List<PolicyOrg> retPolicyList = new List<PolicyOrg>();

                if (
                    policy.strAction == "deny" ||
                    policy.strStatus == "disable" ||
                    natBase.IsVPNPolicy(policy.strOriginal) ||
                    policy.bSrcNegate ||
                    policy.bDstNegate ||
                    policy.bServiceNegate ||
                    Disable.CompareTo("yes") == 0 ||
                    policy.nIPvType != AddressType.IPV4
                    )
                {
                    return retPolicyList;
                }

                // if Source & dst NAT are both enabled
                if (DstNatEnable.CompareTo("yes") == 0 && SrcNatEnable.CompareTo("yes") == 0)
                {
                    // With both sides enabled only dynamic source types reach the double helper; a
                    // static-ip source here yields the empty list, because the else-if chain never
                    // reaches the source-only branch.
                    if (SrcNatType.Equals("dynamic-ip-and-port") || SrcNatType.Equals("dynamic-ip"))
                    {
                        PADoubleRuleNatHelper DoubleNatHelper = new PADoubleRuleNatHelper(this, policy, natBase);
                        // No overlap check runs before the helper, unlike the Sonicwall rule; the
                        // helper's list is returned as is.
                        return DoubleNatHelper.ApplyDoubleNatByRuleSet(package);
                    }
                }
                else if (SrcNatEnable.CompareTo("yes") == 0)
                {
                    if (SrcNatType.Equals("dynamic-ip-and-port") || SrcNatType.Equals("dynamic-ip"))
                    {
                        PASourceDynamicRuleNatHelper SourceDynamicNatHelper = new PASourceDynamicRuleNatHelper(this, policy, natBase);
                        return SourceDynamicNatHelper.ApplySourceNatByRuleSet(package);
                    }
                    else if (SrcNatType.Equals("static-ip"))
                    {
                        // static-ip has its own helper; any other source type gives the empty
                        // list.
                        PASourceStaticRuleNatHelper SourceStaticNatHelper = new PASourceStaticRuleNatHelper(this, policy, natBase);
                        return SourceStaticNatHelper.ApplyStaticNatByRuleSet(package);
                    }
                }
                else if (DstNatEnable.CompareTo("yes") == 0)
                {
                    // Destination-only NAT is applied whatever SrcNatType holds.
                    PADestinationRuleNatHelper DestinationNatHelper = new PADestinationRuleNatHelper(this, policy, natBase);
                    return DestinationNatHelper.ApplyDestinationNatByRuleSet(package);
                }
                return retPolicyList;
            }
            catch (Exception exception)
            {
                // Logged and rethrown to the caller.
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + exception.Message);
                throw exception;
            }
        }
    }
}
