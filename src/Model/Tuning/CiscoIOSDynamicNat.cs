/*
 * Applies one IOS dynamic NAT rule to a firewall policy by walking the entries of the ACL it
 * names. Deny and disabled policies, and ACL names missing from the IOSNatACL table of natBase,
 * yield an empty list. For "source" or "destination" rules mapped to an interface or IP pool, each
 * ACL entry gets its own helper: overlapping non-deny entries add the policies their helper
 * builds, and the walk ends at the first overlapping deny. Other Type or MappedType values yield
 * an empty list.
 */
using System;
using System.Collections.Generic;
using System.Timers;

using DalneTec.Utils;

namespace DalneTec.Model.Tuning
{
    [Serializable()]
    public class CiscoIOSDynamicNat : IOSNAT
    {
        public List<string> Zone { get; set; }
        /// <summary>
        /// Must be "source" or "destination", and MappedType "interface" or "ippool", for anything
        /// to be produced.
        /// </summary>
        public string Type { get; set; }
        /// <summary>
        /// Key into the ACL table on natBase.
        /// </summary>
        public string ACLName { get; set; }
        public string Comment { get; set; }
        public string MappedType { get; set; }
        public string MappedIF { get; set; }
        public string MappedIPPool { get; set; }

        public override List<PolicyOrg> ApplyNatToPolicy(string package, PolicyOrg policy, NATTuningBase natBase)
        {
            try
            {
                List<PolicyOrg> res = new List<PolicyOrg>();

                if (policy.strAction.Equals("deny") || policy.strStatus == "disable")
                {
                    return res;
                }

                Dictionary<string, List<IOSNatACL>> IOSNatACL = (natBase as NATTuningCiscoIOS).IOSNatACL;
                if (IOSNatACL == null || IOSNatACL.ContainsKey(ACLName) == false)
                {
                    return res;
                }

                if (Type == "source")
                {
                    if (MappedType == "interface" || MappedType == "ippool")
                    {
                        // Entries are visited in list order, and the order matters: for entries
                        // [permit A, deny B, permit C] that all overlap the policy, only A
                        // contributes because B stops the walk. A deny entry that does not overlap
                        // is skipped, and Action is matched exactly against "deny".
                        foreach (IOSNatACL deny_acl in IOSNatACL[ACLName])
                        {
                            IOSDynamicNatSourceACLHelper helper = new IOSDynamicNatSourceACLHelper(this, policy, natBase, deny_acl);
                            bool bRes = helper.CheckOverlap();
                            if (bRes == true)
                            {
                                if (deny_acl.Action.Equals("deny"))
                                {
                                    break;
                                }
                                List<PolicyOrg> r = helper.ApplyDynamicNatByRuleSet(package);
                                res.AddRange(r);
                            }
                        }
                    }
                }
                else if (Type == "destination")
                {
                    if (MappedType == "interface" || MappedType == "ippool")
                    {
                        // As for source NAT, the first overlapping deny entry stops the
                        // walk, and overlapping permit entries before it are applied.
                        foreach (IOSNatACL deny_acl in IOSNatACL[ACLName])
                        {
                            IOSDynamicNatDestinationACLHelper helper = new IOSDynamicNatDestinationACLHelper(this, policy, natBase, deny_acl);
                            bool bRes = helper.CheckOverlap();
                            if (bRes == true)
                            {
                                if (deny_acl.Action.Equals("deny"))
                                {
                                    break;
                                }
                                List<PolicyOrg> r = helper.ApplyDynamicNatByRuleSet(package);
                                res.AddRange(r);
                            }
                        }
                    }
                }

                // Holds the combined results of every applied entry, possibly from several
                // helpers.
                return res;
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception: " + ex.Message);
                throw ex;
            }
        }
    }
}
