/*
 * Collects the parsed Junos NAT configuration and applies it to firewall policies. The constructor
 * groups source, destination and static rules into NATCollection by NAT type. It keeps the
 * configuration's interface, zone, pool, policy and rule dictionaries, and reads merge depths from
 * the current Juniper convert job. For each policy, ApplyNatToPolicy converts static, then source,
 * then destination NAT, reorders the generated policies, and adds the original after them unless
 * it is a "vpn rule". Destination rules read JOSDstNatPool from this class when building VIPs.
 */
using System;
using System.Collections.Generic;
using DalneTec.Utils;
using System.Linq;

namespace DalneTec.Model.Tuning
{
    public class NATTuningJunOS : NATTuningBase
    {
        public Dictionary<string, Dictionary<string, JOSNatIF>> JOSNatIF { get; set; }
        public Dictionary<string, Dictionary<string, JOSNatZone>> JOSNatZone { get; set; }

        /// <summary>
        /// Indexed first by a rule's LogicalSystem and then by pool name, which is how
        /// JunosDestinationNat.GenerateCentralNatVIP looks pools up.
        /// </summary>
        public Dictionary<string, Dictionary<string, JOSDstNatPool>> JOSDstNatPool { get; set; }

        public Dictionary<string, Dictionary<string, JOSSrcNatPool>> JOSSrcNatPool { get; set; }

        public Dictionary<string, List<JunosPolicy>> JOSPolicy { get; set; }
        public Dictionary<string, List<JunosSourceNat>> JOSSource { get; set; }
        public Dictionary<string, List<JunosStaticNat>> JOSStatic { get; set; }
        public Dictionary<string, List<JunosDestinationNat>> JOSDestination { get; set; }

        public Dictionary<string, Dictionary<string, Dictionary<int, NATMergeSummary>>> JOSSourceNatMergeSummary { get; set; }
        public Dictionary<string, Dictionary<string, Dictionary<int, NATMergeSummary>>> JOSDestinationNatMergeSummary { get; set; }
        public Dictionary<string, Dictionary<string, Dictionary<int, NATMergeSummary>>> JOSStaticNatMergeSummary { get; set; }

        /// <summary>
        /// Filled in the constructor with one depth each for source, destination and static NAT.
        /// </summary>
        public Dictionary<JunOSNATType, NATMergeDepth> JOSNatMergeDepth { get; set; }



        public NATTuningJunOS(NATConfigurationCollection natConfig)
            : base(natConfig)
        {
            // Keys come from the configuration's dictionaries, so Add cannot meet a duplicate
            // within one NAT type. ConvertAll builds new lists that hold the same rule objects as
            // JOSSource, JOSDestination and JOSStatic.
            NATCollection = new Dictionary<NATType, Dictionary<string, List<BaseNAT>>>();
            foreach (KeyValuePair<string, List<JunosSourceNat>> data in natConfig.JOSSource)
            {
                if (!NATCollection.ContainsKey(NATType.JunosSource))
                {
                    NATCollection[NATType.JunosSource] = new Dictionary<string, List<BaseNAT>>();
                }
                NATCollection[NATType.JunosSource].Add(data.Key, data.Value.ConvertAll<BaseNAT>(x => x));
            }

            foreach (KeyValuePair<string, List<JunosDestinationNat>> data in natConfig.JOSDestination)
            {
                if (!NATCollection.ContainsKey(NATType.JunosDestination))
                {
                    NATCollection[NATType.JunosDestination] = new Dictionary<string, List<BaseNAT>>();
                }
                NATCollection[NATType.JunosDestination].Add(data.Key, data.Value.ConvertAll<BaseNAT>(x => x));
            }

            foreach (KeyValuePair<string, List<JunosStaticNat>> data in natConfig.JOSStatic)
            {
                if (!NATCollection.ContainsKey(NATType.JunosStatic))
                {
                    NATCollection[NATType.JunosStatic] = new Dictionary<string, List<BaseNAT>>();
                }
                NATCollection[NATType.JunosStatic].Add(data.Key, data.Value.ConvertAll<BaseNAT>(x => x));
            }
            // These are assigned by reference, so this object and natConfig share the same
            // dictionaries.
            this.JOSNatIF = natConfig.JOSNatIF;
            this.JOSNatZone = natConfig.JOSNatZone;
            this.JOSSrcNatPool = natConfig.JOSSrcNatPool;
            this.JOSDstNatPool = natConfig.JOSDstNatPool;

            JOSPolicy = natConfig.JOSPolicy;
            JOSSource = natConfig.JOSSource;
            JOSStatic = natConfig.JOSStatic;
            JOSDestination = natConfig.JOSDestination;

            JOSNatMergeDepth = new Dictionary<JunOSNATType, NATMergeDepth>();
            // The current convert job must be a JuniperConvertJob, because its three merge depths
            // are read directly.
            JuniperConvertJob cJob = ConverterManager.Instance.CurrentConvertJob as JuniperConvertJob;
            JOSNatMergeDepth[JunOSNATType.SourceNat] = cJob.JuniperSourceNatMergeDepth;
            JOSNatMergeDepth[JunOSNATType.DestinationNat] = cJob.JuniperDestinationNatMergeDepth;
            JOSNatMergeDepth[JunOSNATType.StaticNat] = cJob.JuniperStaticNatMergeDepth;
        }

        public override List<PolicyOrg> ApplyNatToPolicy(string package, PolicyOrg policy)
        {
            try
            {
                // A commented-out policy is returned alone and unchanged, with no NAT applied.
                if (policy.bCommentOut)
                {
                    List<PolicyOrg> ret = new List<PolicyOrg> { policy };
                    return ret;
                }

                List<PolicyOrg> PNatList;
                List<PolicyOrg> NatAndPolicyList = new List<PolicyOrg>();

                // The generated policies are collected in static, source, destination order before
                // ReOrderNatPolicy receives them with the policy name and 0.
                PNatList = ConvertNatToPolicy(package, policy, NATType.JunosStatic);
                NatAndPolicyList.AddRange(PNatList);

                PNatList = ConvertNatToPolicy(package, policy, NATType.JunosSource);
                NatAndPolicyList.AddRange(PNatList);

                PNatList = ConvertNatToPolicy(package, policy, NATType.JunosDestination);
                NatAndPolicyList.AddRange(PNatList);

                ReOrderNatPolicy(NatAndPolicyList, policy.strName, 0);
                // The original policy goes after its generated NAT policies; a "vpn rule" original
                // is not added.
                if (!policy.strOriginal.Equals("vpn rule"))
                {
                    NatAndPolicyList.Add(policy);
                }
                return NatAndPolicyList;
            }
            catch (Exception e)
            {
                ConverterManager.Instance.CurrentLogger.Error("Apply Junos NAT to Policy Failed: " + e.Message);
                throw e;
            }
        }

        /// <summary>
        /// Changes MergedList in place by appending the VPN policies of OriginalList in their
        /// original order, then returns that same list.
        /// </summary>
        public override List<PolicyOrg> AppendExtraPolicy(List<PolicyOrg> OriginalList, List<PolicyOrg> MergedList)
        {
            foreach (PolicyOrg p in OriginalList)
            {
                if (IsVPNPolicy(p.strOriginal))
                {
                    MergedList.Add(p);
                }
            }
            return MergedList;
        }

        public override List<PolicyOrg> OptimizePolicy(string package, List<PolicyOrg> pList)
        {
            JOSPolicyOptimizer optimizer = new JOSPolicyOptimizer(pList, this);
            List<PolicyOrg> optimizeResult = optimizer.OptimizePolicy();
            return optimizeResult;
        }

        /// <summary>
        /// A null names list gives an empty list. "NatAddress" takes address tooltips and, when
        /// none are found, adds one placeholder line per non-empty name. "NatService" takes service
        /// tooltips. Any other type gives an empty list.
        /// </summary>
        public override List<string> GetTipsByName(List<string> names, string FWType)
        {
            List<string> rList = new List<string>();
            if (names != null)
            {
                if (FWType.Equals("NatAddress"))
                {
                    rList = _FWAddressCollections.GetToolTipString(names);
                    if (rList.Count() == 0)
                    {
                        foreach (string name in names)
                        {
                            if (!string.IsNullOrEmpty(name))
                            {
                                name.Trim();
                                rList.Add("need to figure out what content should be added");
                            }
                        }
                    }
                }
                else
                {
                    if (FWType.Equals("NatService"))
                    {
                        rList = _FWServiceCollections.GetToolTipString(names);
                    }
                }
            }
            return rList;
        }

        /// <summary>
        /// A null JOSPolicy or an unknown Vdom gives an empty list; otherwise that Vdom's policies
        /// are copied into a new list as OriginalPolicy items.
        /// </summary>
        public override List<OriginalPolicy> GetAllOriginalPolicy(string Vdom)
        {
            List<OriginalPolicy> originalPolicyResult = new List<OriginalPolicy>();
            if (JOSPolicy != null && JOSPolicy.ContainsKey(Vdom))
            {
                originalPolicyResult = JOSPolicy[Vdom].ConvertAll<OriginalPolicy>(x => x);
            }

            return originalPolicyResult;
        }
    }
}
