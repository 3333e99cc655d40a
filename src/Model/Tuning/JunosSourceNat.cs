/*
 * Represents a Junos source NAT rule and turns it into policies for a given firewall policy.
 * ApplyNatToPolicy applies the same deny, disable, negation and IPv4 filters as the destination
 * rule. It then tests whether the rule covers all sources, only hosts, or networks, in that order,
 * and passes the rule, policy and natBase to the matching helper. The helper's CheckOverlap must
 * pass before its ApplyNatByRuleSet builds the list. Sources are "ip/len" strings or address-book
 * names resolved through natBase._FWAddressCollections.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalneTec.Utils;

namespace DalneTec.Model.Tuning
{
    [Serializable]
    public class JunosSourceNat : JOSNAT
    {
        public string TransSrcAddrType { get; set; }

        public string TransSrcAddr { get; set; }

        // port number
        public string DstPort { get; set; }

        public string FromType { get; set; }

        public string ToType { get; set; }

        public string LogicalSystem { get; set; }

        public List<string> SrcAddr { get; set; }
        public List<string> DstAddr { get; set; }
        public List<string> Protocol { get; set; }
        
        public List<string> From { get; set; }
        public List<string> To { get; set; }

        /// <summary>
        /// Empty defaults let the classifiers loop over SrcAddr directly. With type "ip" and an
        /// empty SrcAddr, IsHostNat returns true.
        /// </summary>
        public JunosSourceNat()
        {
            TransSrcAddrType = "";
            TransSrcAddr = "";
            DstPort = "";            
            FromType = "";
            ToType = "";
            LogicalSystem = "";
            SrcAddr = new List<string>();
            DstAddr = new List<string>();
            Protocol = new List<string>();
            From = new List<string>();
            To = new List<string>();
        }

        public CentralNAT cNatTemp;        

        public override List<PolicyOrg> ApplyNatToPolicy(string package, PolicyOrg policy, NATTuningBase natBase)
        {
            try
            {
                List<PolicyOrg> NewPolicyList = new List<PolicyOrg>();
                // Skip if diable policy or denyed policy
                if (policy.strAction.Equals("deny") || policy.strStatus.Equals("disable"))
                {
                    return NewPolicyList;
                }

                // Filter out Negate object
                if (policy.bSrcNegate || policy.bDstNegate || policy.bServiceNegate)
                {
                    return NewPolicyList;
                }

                // We will skip IPv6 here
                if (policy.nIPvType != PolicyIPvType.Policy4)
                {
                    return NewPolicyList;
                }

                // Only firewall policies, as natBase classifies them from strOriginal, are
                // translated.
                if (natBase.IsFirewallPolicy(policy.strOriginal))
                {
                    if (IsAllSrcNat(natBase))
                    {
                        JOSAllSourceNatHelper helper = new JOSAllSourceNatHelper(this, policy, natBase);
                        if (helper.CheckOverlap())
                        {
                            return helper.ApplyNatByRuleSet(package);
                        }
                    }
                    else if (IsHostNat(natBase))
                    {
                        JOSHostSourceNatHelper helper = new JOSHostSourceNatHelper(this, policy, natBase);
                        if (helper.CheckOverlap())
                        {
                            return helper.ApplyNatByRuleSet(package);
                        }
                    }
                    else if (IsNetworkNat(natBase))
                    {
                        JOSNetworkSourceNatHelper helper = new JOSNetworkSourceNatHelper(this, policy, natBase);
                        if (helper.CheckOverlap())
                        {
                            return helper.ApplyNatByRuleSet(package);
                        }
                    }
                }
                return NewPolicyList;
            }
            catch (Exception e)
            {
                // The failure is logged and then rethrown to the caller.
                ConverterManager.Instance.CurrentLogger.Error("Exception: " + e.Message);
                throw e;
            }
        }

        public bool IsAllSrcNat(NATTuningBase natBase)
        {
            if (SrcAddr != null)
            {
                if (SrcAddrType == "ip" && SrcAddr.Contains("0.0.0.0/0"))
                {
                    return true;
                }
                else if (SrcAddrType == "address book")
                {
                    if (SrcAddr.Contains("0.0.0.0"))
                    {
                        return true;
                    }

                    if (SrcAddr.Count == 1)
                    {
                        List<string> addrRange = natBase._FWAddressCollections.GetRangeFormatAddress(SrcAddr[0]);
                        if (addrRange.Count == 1 && addrRange[0].Equals("0.0.0.0-255.255.255.255"))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        public bool IsHostNat(NATTuningBase natBase)
        {
            if (SrcAddrType.Equals("ip"))
            {
                foreach (string strAddressName in SrcAddr)
                {
                    string[] ipMask = strAddressName.Split('/');
                    if (ipMask.Length == 2)
                    {
                        if (ipMask[1] != "32")
                        {
                            return false;
                        }
                    }
                }
                return true;
            }
            else if (SrcAddrType.Equals("address book"))
            {
                foreach (string strAddressName in SrcAddr)
                {
                    if (!natBase._FWAddressCollections.IC.CheckPKConstrain(strAddressName))
                    {
                        string searchAddr = natBase._FWAddressCollections.IC.GetRange(strAddressName);
                        string[] tmp = searchAddr.Split('-');
                        if (tmp.Length == 2 && tmp[0] != tmp[1])
                        {
                            return false;
                        }
                    }
                }
                return true;
            }
            return false;
        }

        public bool IsNetworkNat(NATTuningBase natBase)
        {
            if (SrcAddrType.Equals("ip"))
            {
                foreach (string strAddressName in SrcAddr)
                {
                    string[] ipMask = strAddressName.Split('/');
                    if (ipMask.Length == 2)
                    {
                        if (ipMask[1] != "32")
                        {
                            return true;
                        }
                    }
                }
            }
            else if (SrcAddrType.Equals("address book"))
            {
                foreach (string strAddressName in SrcAddr)
                {
                    if (!natBase._FWAddressCollections.IC.CheckPKConstrain(strAddressName))
                    {
                        string searchAddr = natBase._FWAddressCollections.IC.GetRange(strAddressName);
                        string[] tmp = searchAddr.Split('-');
                        if (tmp.Length == 2 && tmp[0] != tmp[1])
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }
    }//end jUNOSSourceNat
}
