/*
 * Palo Alto rule-based NAT entry. Its rule fields are kept as strings and string lists, with flags
 * compared against "yes". ApplyNatToPolicy first rejects policies and rules that cannot take NAT.
 * It then picks a double, source or destination helper from the enable flags and source NAT type,
 * and returns the policies that helper builds. Every rejected or unmatched case returns an empty
 * list, and any exception is logged and rethrown.
 */
using DalneTec.Model;
using DalneTec.Model.ModelObject.TuningModel.NatTuning;
using NLog;

namespace DalneTec.Model.Tuning
{
    using System;
    using System.Collections.Generic;

    [Serializable]
    public class PARuleNat : PANAT
    {
        public string RuleName { get; set; }
        public List<string> SrcAddr { get; set; }
        public List<string> DstAddr  { get; set; }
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
                List<PolicyOrg> newPlocies = new List<PolicyOrg>();
  
                // Denied, disabled and VPN policies never get NAT policies.
                if (policy.strAction == "deny" || policy.strStatus == "disable" || natBase.IsVPNPolicy(policy.strOriginal))
                {
                    return newPlocies;
                }

                // Negated source, destination or service on the policy, or a rule whose Disable is
                // "yes", also ends with no NAT policies.
                if (policy.bSrcNegate ||
                    policy.bDstNegate ||
                    policy.bServiceNegate ||
                    Disable.CompareTo("yes") == 0)
                {
                    return newPlocies;
                }

                // Only IPv4 policies are handled.
                if (policy.nIPvType != PolicyIPvType.Policy4)
                {
                    return newPlocies;
                }

                // Double NAT(Full NAT) : both source and destination nat
                if (this.DstNatEnable.CompareTo("yes") == 0 &&
                    this.SrcNatEnable.CompareTo("yes") == 0)
                {
                    // Both kinds enabled with a "static-ip" source type matches neither check
                    // here. Since the branches below are else-ifs, that case falls through to the
                    // empty list instead of being treated as source or destination NAT.
                    if (this.SrcNatType.Equals("dynamic-ip-and-port") ||
                        this.SrcNatType.Equals("dynamic-ip"))
                    {
                        PADoubleRuleNatHelper doubleNatHelper = new PADoubleRuleNatHelper(this, policy, natBase);
                        return doubleNatHelper.ApplyDoubleNatByRuleSet(package);
                    }

                }
                // Source NAT
                else if (this.SrcNatEnable.CompareTo("yes") == 0) 
                {

                    // A source type other than the three handled here, for example a "none" value,
                    // produces an empty list.
                    if (this.SrcNatType.Equals("dynamic-ip-and-port") || this.SrcNatType.Equals("dynamic-ip"))
                    {
                        PASourceDynamicRuleNatHelper sourceDynamicNAT = new PASourceDynamicRuleNatHelper(this, policy, natBase);
                        return sourceDynamicNAT.ApplySourceNatByRuleSet(package);
                    }

                    if (this.SrcNatType.Equals("static-ip"))
                    {
                        PASourceStaticRuleNatHelper sourceStaticNAT = new PASourceStaticRuleNatHelper(this, policy, natBase);
                        return sourceStaticNAT.ApplyStaticNatByRuleSet(package);
                    }
                }
                // Destination NAT
                else if (this.DstNatEnable.CompareTo("yes") == 0)
                {
                    // Destination NAT uses its helper with no extra check on the translation
                    // fields.
                    PADestinationRuleNatHelper destinationNat = new PADestinationRuleNatHelper(this, policy, natBase);
                    return destinationNat.ApplyDestinationNatByRuleSet(package);
                }

                return newPlocies;
            }
            catch (Exception ex)
            {
                // Logged before rethrowing, so the caller still sees the failure.
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + ex.Message);
                throw ex;
            }
        }
    }
}
