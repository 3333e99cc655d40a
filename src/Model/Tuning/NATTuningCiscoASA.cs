/*
 * Builds the Cisco ASA NAT tuner from a parsed NAT configuration and merges NAT into each policy.
 * The constructor stores the three rule maps twice: in the base NATCollection keyed by NATType,
 * and in typed properties. It also reads the four merge depths from the current convert job, which
 * must be a CiscoConvertJob. ApplyNatToPolicy produces NAT-derived policies in twice, object
 * static, object dynamic order, reorders them and appends the original policy last.
 * AppendExtraPolicy and OptimizePolicy then post-process the merged list, and GetTipsByName builds
 * tooltip lines for NAT addresses, services or interfaces.
 */
using System;
using System.Collections.Generic;

namespace DalneTec.Model.Tuning
{
    /// <summary>
    /// NAT tuning for ASA releases after 8.2: twice NAT, object static NAT and object dynamic NAT
    /// are merged into each policy in that order.
    /// </summary>
    public class NATTuningCiscoASA : NATTuningBase
    {
        public Dictionary<string, ASANatIF> ASANatIF { get; set; }
        public Dictionary<string, List<CiscoASADynamicNat>> ASADynamic { get; set; }
        public Dictionary<string, List<CiscoASAStaticNat>> ASAStatic { get; set; }
        public Dictionary<string, List<CiscoASATwiceNat>> ASATwice { get; set; }
        public Dictionary<CiscoASANATType, NATMergeDepth> ASANatMergeDepth { get; set; }

        public NATTuningCiscoASA(NATConfigurationCollection natConfig) : base(natConfig)
        {
            // The collection is replaced here, so only the three ASA types can be present. A type
            // whose map is null or empty gets no key at all, because AddNatList creates the key
            // only inside its loop.
            NATCollection = new Dictionary<NATType, Dictionary<string, List<BaseNAT>>>();
            AddNatList(NATType.CiscoASADynamic, natConfig.ASADynamic);
            AddNatList(NATType.CiscoASAStatic, natConfig.ASAStatic);
            AddNatList(NATType.CiscoASATwice, natConfig.ASATwice);
            ASANatIF = natConfig.ASANatIF;
            ASADynamic = natConfig.ASADynamic;
            ASAStatic = natConfig.ASAStatic;
            ASATwice = natConfig.ASATwice;

            // The as-cast leaves job null unless the current job is a CiscoConvertJob, and the
            // reads below need it.
            CiscoConvertJob job = ConverterManager.Instance.CurrentConvertJob as CiscoConvertJob;
            ASANatMergeDepth = new Dictionary<CiscoASANATType, NATMergeDepth>();
            ASANatMergeDepth[CiscoASANATType.TwiceDynamicNat] = job.CiscoTwiceDynamicNatMergeDepth;
            ASANatMergeDepth[CiscoASANATType.TwiceStaticNat] = job.CiscoTwiceStaticNatMergeDepth;
            ASANatMergeDepth[CiscoASANATType.ObjectDynamicNat] = job.CiscoObjectDynamicNatMergeDepth;
            ASANatMergeDepth[CiscoASANATType.ObjectStaticNat] = job.CiscoObjectStaticNatMergeDepth;
        }

        private void AddNatList<T>(NATType ntp, Dictionary<string, List<T>> natList) where T : BaseNAT
        {
            if (natList == null)
                return;
            foreach (var item in natList)
            {
                if (!NATCollection.ContainsKey(ntp))
                    NATCollection[ntp] = new Dictionary<string, List<BaseNAT>>();
                // ConvertAll builds a new list for each key, so adding or removing items in
                // natConfig's lists later is not seen here, though the NAT objects themselves are
                // shared.
                NATCollection[ntp].Add(item.Key, item.Value.ConvertAll<BaseNAT>(x => x));
            }
        }

        public override List<PolicyOrg> ApplyNatToPolicy(string package, PolicyOrg policy)
        {
            try
            {
                List<PolicyOrg> policyCollection = new List<PolicyOrg>();
                // The order of these three calls fixes the order in which the NAT-derived policies
                // are collected: twice NAT, then object static, then object dynamic.
                policyCollection.AddRange(ConvertNatToPolicy(package, policy, NATType.CiscoASATwice));
                policyCollection.AddRange(ConvertNatToPolicy(package, policy, NATType.CiscoASAStatic));
                policyCollection.AddRange(ConvertNatToPolicy(package, policy, NATType.CiscoASADynamic));
                // The derived copies are reordered under the original policy's name before the
                // original is appended, so the unmodified policy always ends the returned list.
                ReOrderNatPolicy(policyCollection, policy.strName, 0);
                policyCollection.Add(policy);
                return policyCollection;
            }
            catch (Exception ex)
            {
                // The failure is logged and then rethrown, so callers still see it.
                ConverterManager.Instance.CurrentLogger.Error("Apply Cisco ASA Nat to Policy Failed: " + ex.Message);
                throw ex;
            }
        }

        public override List<PolicyOrg> AppendExtraPolicy(List<PolicyOrg> OriginalList, List<PolicyOrg> MergedList)
        {
            // Without central NAT, policies are added to activate the source-NAT VIPs.
            if (!(ConverterManager.Instance.CurrentConvertJob as CiscoConvertJob).EnableCentralNATMerge)
            {
                // The list passed in is extended in place and the same reference is returned, so
                // the activation policies follow all merged ones.
                MergedList.AddRange(CreatePolicyToActivateSrcNatVIP(MergedList));
            }
            return MergedList;
        }

        public override List<PolicyOrg> OptimizePolicy(string package, List<PolicyOrg> pList)
        {
            ASAPolicyOptimizer optimizer = new ASAPolicyOptimizer(pList, this);
            return optimizer.OptimizePolicy();
        }

        public override List<string> GetTipsByName(List<string> names, string FWType)
        {
            List<string> tips = new List<string>();
            if (names == null)
                return tips;
            // FWType is compared exactly. Any value other than the three names yields an empty
            // list.
            if (FWType.Equals("NatAddress"))
            {
                tips = _FWAddressCollections.GetToolTipString(names);
            }
            else if (FWType.Equals("NatService"))
            {
                tips = _FWServiceCollections.GetToolTipString(names);
            }
            else if (FWType.Equals("NatInterface"))
            {
                foreach (string name in names)
                {
                    if (string.IsNullOrEmpty(name))
                        continue;
                    string name_ss = name.Trim();
                    if (ASANatIF != null && ASANatIF.ContainsKey(name_ss))
                    {
                        tips.Add(string.Format("{0} {1}： {2}/{3}", "Interface", ASANatIF[name_ss].MappedName, ASANatIF[name_ss].IP, ASANatIF[name_ss].Mask));
                    }
                }
            }
            return tips;
        }
    }

    /// <summary>
    /// One interface entry, keyed in NATTuningCiscoASA.ASANatIF by its ASA name. In this file it
    /// feeds only the interface tooltips.
    /// </summary>
    public class ASANatIF
    {
        public string MappedName { set; get; }
        public string IP { set; get; }
        public string Mask { set; get; }
    }
}
