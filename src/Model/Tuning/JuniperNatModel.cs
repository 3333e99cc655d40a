/*
 * Adapts a NAT configuration collection whose MIP entries are grouped per key into the tuning base
 * class. The constructor copies each group's MIP entries into NATCollection under NATType.SOSMIP
 * and also keeps the raw MIP, interface and zone dictionaries for later lookups. Applying and
 * optimizing pass policies through unchanged, so this tuning rewrites no policy for NAT. The
 * tooltip lookup sends names to the address or service collections by the FWType string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalneTec.Garleto;
using DalneTec.Utils;

namespace DalneTec.Model.Tuning
{
    public class SOSNatIF
    {
        public string Name;
        public string MappedName;
        public string IP;
        public string Netmask;
        public SOSNatIF() { }
    }

    public class SOSNatZone
    {
        public string Name;
        public List<string> MemberList;
        public SOSNatZone() { }
    }    

    public class NATTuningSOS : NATTuningBase
    {
        public NATTuningSOS(NATConfigurationCollection natConfig) : base(natConfig)
        {
            // NATCollection is rebuilt here, replacing whatever the base constructor set. The
            // SOSMIP key is only created when the configuration holds at least one MIP group, so
            // an empty configuration leaves the map empty.
            NATCollection = new Dictionary<NATType, Dictionary<string, List<BaseNAT>>>();
            foreach (KeyValuePair<string, Dictionary<string, SOSMIP>> vr in natConfig.SOSMIP)
            {
                if (!NATCollection.ContainsKey(NATType.SOSMIP))
                {
                    NATCollection[NATType.SOSMIP] = new Dictionary<string, List<BaseNAT>>();
                }
                // Group keys come from a dictionary and are therefore unique, so Add cannot hit a
                // duplicate key. Each group's MIP values become a new list typed as BaseNAT.
                NATCollection[NATType.SOSMIP].Add(vr.Key, vr.Value.Values.ToList().ConvertAll<BaseNAT>(x => x));
            }
            SOSMIP = natConfig.SOSMIP;
            SOSNatIF = natConfig.SOSNatIF;
            SOSNatZone = natConfig.SOSNatZone;
        }

        public Dictionary<string, Dictionary<string, SOSMIP>> SOSMIP
        { get; set; }

        public Dictionary<string, Dictionary<string, SOSNatIF>> SOSNatIF
        { get; set; }

        public Dictionary<string, Dictionary<string, SOSNatZone>> SOSNatZone
        { get; set; }

        public override List<PolicyOrg> ApplyNatToPolicy(string package, PolicyOrg policy)
        {
            try
            {
                List<PolicyOrg> rList = new List<PolicyOrg>();
                // The policy is returned alone and unchanged in a one-element list, which keeps
                // the list-of-results shape the base class expects.
                rList.Add(policy);
                return rList;
            }
            catch (Exception e)
            {
                ConverterManager.Instance.CurrentLogger.Error("Apply Junos NAT to Policy Failed: " + e.Message);
                throw e;
            }
        }

        public override List<PolicyOrg> OptimizePolicy(string package, List<PolicyOrg> pList)
        {
            List<PolicyOrg> newRuleSet = new List<PolicyOrg>();
            try
            {
                newRuleSet = pList;
            }
            catch (Exception e)
            {
                ConverterManager.Instance.CurrentLogger.Error("Optimiez NAT Policy Failed: " + e.Message);
                throw e;
            }
            return newRuleSet;
        }

        public override List<string> GetTipsByName(List<string> names, string FWType)
        {
            List<string> _tips = new List<string>();
            if (null != names)
            {
                // FWType is compared case-sensitively. Any value other than NatAddress or
                // NatService, or a null names list, yields an empty list.
                if (FWType.Equals("NatAddress"))
                {
                    _tips = _FWAddressCollections.GetToolTipString(names);
                    if (_tips.Count() == 0)
                    {
                        foreach (string s in names)
                        {
                            if (!string.IsNullOrEmpty(s))
                            {
                                string item = s.Trim();
                                _tips.Add("need to figure out what content should be added");
                            }
                        }
                    }
                }
                else if (FWType.Equals("NatService"))
                {
                    _tips = _FWServiceCollections.GetToolTipString(names);
                }
            }
            return _tips;
        }
    }
}
