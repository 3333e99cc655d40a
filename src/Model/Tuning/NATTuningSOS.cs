/*
 * Sets up NAT tuning for SOS configurations. The constructor copies each SOSMIP group from the
 * configuration into NATCollection as BaseNAT lists under NATType.SOSMIP, and keeps references to
 * the MIP, interface and zone maps. The policy hooks pass data through unchanged: ApplyNatToPolicy
 * wraps the policy in a one-element list and OptimizePolicy returns its input. GetTipsByName picks
 * the address or service collection by FWType to build tooltip text.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DalneTec.Model.Tuning
{
    public class NATTuningSOS : NATTuningBase
    {
        public NATTuningSOS(NATConfigurationCollection natConfig)
            : base(natConfig)
        {
            // NATCollection is replaced outright, and the SOSMIP key is created only when
            // natConfig.SOSMIP has at least one entry.
            NATCollection = new Dictionary<NATType, Dictionary<string, List<BaseNAT>>>();
            foreach (KeyValuePair<string, Dictionary<string, SOSMIP>> sosmip in natConfig.SOSMIP)
            {
                if (!NATCollection.ContainsKey(NATType.SOSMIP))
                {
                    NATCollection[NATType.SOSMIP] = new Dictionary<string, List<BaseNAT>>();
                }
                // Outer keys come from a dictionary and are therefore unique, so Add never meets a
                // duplicate here. ConvertAll upcasts each SOSMIP value into a new List<BaseNAT>.
                NATCollection[NATType.SOSMIP].Add(sosmip.Key, sosmip.Value.Values.ToList().ConvertAll<BaseNAT>(x => x));
            }

            this.SOSMIP = natConfig.SOSMIP;
            this.SOSNatIF = natConfig.SOSNatIF;
            this.SOSNatZone = natConfig.SOSNatZone;
        }

        public Dictionary<string, Dictionary<string, SOSMIP>> SOSMIP
        {
            get;
            set;
        }

        public Dictionary<string, Dictionary<string, SOSNatIF>> SOSNatIF
        {
            get;
            set;
        }

        public Dictionary<string, Dictionary<string, SOSNatZone>> SOSNatZone
        {
            get;
            set;
        }

        public override List<PolicyOrg> ApplyNatToPolicy(string package, PolicyOrg policy)
        {
            try
            {
                return new List<PolicyOrg> { policy };
            }
            catch (Exception e)
            {
                ConverterManager.Instance.CurrentLogger.Error("Apply Junos NAT to Policy Failed: " + e.Message);
                throw e;
            }
        }

        public override List<PolicyOrg> OptimizePolicy(string package, List<PolicyOrg> pList)
        {
            return pList;
        }

        /// <summary>
        /// Returns an empty list when names is null or FWType is neither "NatAddress" nor
        /// "NatService". A null FWType throws on Equals.
        /// </summary>
        public override List<string> GetTipsByName(List<string> names, string FWType)
        {
            List<string> tips = new List<string>();
            if (names != null)
            {
                if (FWType.Equals("NatAddress"))
                {
                    tips = _FWAddressCollections.GetToolTipString(names);
                    // if there is no tip matched, add a generic tip message (usually the name is not empty)

                    if (tips.Count() == 0)
                    {
                        // Adds one generic tip for each non-empty name, e.g. names ["a", "", "b"]
                        // give two tips.
                        foreach (string tname in names)
                        {
                            if (!string.IsNullOrEmpty(tname))
                            {
                                tname.Trim();
                                tips.Add("need to figure out what content should be added");
                            }
                        }
                    }
                }
                else if (FWType.Equals("NatService"))
                {
                    tips = _FWServiceCollections.GetToolTipString(names);
                }
            }

            return tips;
        }
    }
}
