/*
 * Sonicwall rule NAT entry whose fields are kept as strings. For addresses and services,
 * "original" marks no translation and "all" marks any original address. ApplyNatToPolicy filters
 * out policies and rules that cannot take NAT. It then classifies the rule as identity, double,
 * source or destination NAT and builds the matching helper. The helper's policies are returned
 * only when its CheckOverlap is true. Every other path returns an empty list.
 */
using DalneTec.Model.ModelObject.TuningModel.NatTuning;

namespace DalneTec.Model.Tuning
{
    using System;
    using System.Collections.Generic;

    [Serializable]
    public class SWRuleNat : SWNAT
    {
        public string SrcOrigAddr;
        public string DstOrigAddr;
        public string OrigService;
        public string SrcTransAddr;
        public string DstTransAddr;
        public string TransService;
        public string FromIF;
        public string ToIF;
        public string Enable;
        public string Comment;
        public string AutoGenComment;
        public string NonDeletable;
        public string VIPName;

        public override List<PolicyOrg> ApplyNatToPolicy(string package, PolicyOrg policy, NATTuningBase natBase)
        {
            try
            {
                List<PolicyOrg> newPlocies = new List<PolicyOrg>();

                // A rule whose NonDeletable is "1" is skipped before any policy check.
                if (NonDeletable.Equals("1"))
                {
                    return newPlocies;
                }

                if (policy.strAction == "deny" || policy.strStatus == "disable" || natBase.IsVPNPolicy(policy.strOriginal))
                {
                    return newPlocies;
                }

                if (policy.bSrcNegate ||
                    policy.bDstNegate ||
                    policy.bServiceNegate ||
                    Enable == "0")
                {
                    return newPlocies;
                }

                if (policy.nIPvType != PolicyIPvType.Policy4)
                {
                    return newPlocies;
                }

                // Checked first because an identity rule has both translated addresses set to
                // "original". That makes IsSourceNat and IsDestinationNat both false, so no later
                // branch would match it.
                if (IsIdenticalNat)
                {
                    SWIdenticalRuleNatHelper identicalNatHelper = new SWIdenticalRuleNatHelper(this, policy, natBase);
                    // If the overlap check fails, no other NAT kind is tried and the empty list is
                    // returned.
                    if (identicalNatHelper.CheckOverlap())
                    {
                        return identicalNatHelper.ApplyIdentityNatByRuleSet(package);
                    }
                }
                else if (this.IsSourceNat && this.IsDestinationNat)
                {
                    SWDoubleRuleNatHelper doubleNatHelper = new SWDoubleRuleNatHelper(this, policy, natBase);
                    if (doubleNatHelper.CheckOverlap())
                    {
                        return doubleNatHelper.ApplyDoubleNatByRuleSet(package);
                    }
                }
                else if (this.IsSourceNat )
                {
                    SWSourceRuleNatHelper sourceNatHelper = new SWSourceRuleNatHelper(this, policy, natBase);
                    if (sourceNatHelper.CheckOverlap())
                    {
                        return sourceNatHelper.ApplySourceNatByRuleSet(package);
                    }
                }
                else if (this.IsDestinationNat)
                {
                    SWDestinationRuleNatHelper destinationNatHelper = new SWDestinationRuleNatHelper(this, policy, natBase);
                    if (destinationNatHelper.CheckOverlap())
                    {
                        return destinationNatHelper.ApplyDestinationNatByRuleSet(package);
                    }
                }

                return newPlocies;
            }
            catch (Exception e)
            {
                ConverterManager.Instance.CurrentLogger.Error("Apply Sonicwall Rule Nat to Policy Failed: " + e.Message);
                throw e;
            }
        }

        /// <summary>
        /// Worked cases: a translated source of "original" gives false. An original of "all" with a
        /// translated "X" gives true. An original "A" with a translated "A" gives false, and "A"
        /// with "B" gives true. string.Equals compares ordinally, so case matters.
        /// </summary>
        public bool IsSourceNat
        {
            get
            {
                if ( SrcTransAddr.Equals("original"))
                {
                    return false;
                }
                if (SrcOrigAddr.Equals("all") && !SrcTransAddr.Equals("original"))
                {
                    return true;
                }
                if (!SrcOrigAddr.Equals("all") && !SrcOrigAddr.Equals(SrcTransAddr))
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Follows the same rules as IsSourceNat on the destination fields. For example, an
        /// original "all" with a translated "Srv" gives true, and a translated "original" gives
        /// false.
        /// </summary>
        public bool IsDestinationNat
        {
            get
            {
                if (DstTransAddr.Equals("original"))
                {
                    return false;
                }
                if (DstOrigAddr.Equals("all") && !DstTransAddr.Equals("original"))
                {
                    return true;
                }
                if (!DstOrigAddr.Equals("all") && !DstOrigAddr.Equals(DstTransAddr))
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// True only when source, destination and service are all "original". For example, a rule
        /// with a translated service of "HTTP" and both translated addresses "original" is not an
        /// identity rule.
        /// </summary>
        public bool IsIdenticalNat
        {
            get
            {
                if (SrcTransAddr.Equals("original") && DstTransAddr.Equals("original") && TransService.Equals("original"))
                {
                    return true;
                }
                return false;
            }   
        }

    }
}
