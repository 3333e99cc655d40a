/*
 * Builds the Checkpoint NAT tuning state and applies it to policies. The constructor sorts hide
 * and static NAT entries by ObjectType into NATCollection, which is keyed by NATType and then by
 * the configuration's dictionary key; rule NAT is copied without splitting. It also keeps the raw
 * configuration collections, reads merge depths from the current convert job and creates empty
 * summary stores that the NAT classes fill later. ApplyNatToPolicy runs ConvertNatToPolicy once
 * per NAT type in a fixed order, renames the generated policies and appends the original.
 * AppendExtraPolicy, OptimizePolicy and the lookup methods serve later stages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalneTec.Utils;

namespace DalneTec.Model.Tuning
{
    public class NATTuningCheckpoint : NATTuningBase
    {
        #region constructor

        /// <summary>
        /// The current convert job must be a CheckpointConvertJob, or cc is null when the merge
        /// depths are read.
        /// </summary>
        public NATTuningCheckpoint( NATConfigurationCollection natConfig) : base(natConfig)
        {

            // The inner dictionary for a type is created only when an entry of that type is seen,
            // so types absent from the configuration have no key here.
            NATCollection = new Dictionary<NATType, Dictionary<string, List<BaseNAT>>>();

            /* insert  hide nat*/
            foreach (KeyValuePair< string, List<CKPHideNat> >  ckHidePair in natConfig.CKPHide)
            {
                // ConvertAll with an identity lambda gives a new list holding the same entries.
                List<CKPHideNat> natList = ckHidePair.Value.ConvertAll((x) => { return x; });
                List<CKPHideNat> hostNatList = new List<CKPHideNat>();
                List<CKPHideNat> netNatList = new List<CKPHideNat>();
                List<CKPHideNat> rangeNatList = new List<CKPHideNat>();



                foreach ( CKPHideNat ckHide in natList)
                {
                    /*separate the hide nat based on the type*/
                    if ( ckHide.ObjectType.Equals("host"))
                    {
                        // Created before the entry is queued, so the Add calls after the loop
                        // always find the dictionary.
                        if(!NATCollection.ContainsKey(NATType.CheckpointHideHost))
                        {
                            NATCollection[ NATType.CheckpointHideHost] = new Dictionary<string, List<BaseNAT>>();
                        }
                        hostNatList.Add(ckHide);
                    }
                    else if (ckHide.ObjectType.Equals("network"))
                    {
                        if (!NATCollection.ContainsKey(NATType.CheckpointHideNetwork))
                        {
                            NATCollection[ NATType.CheckpointHideNetwork] = new Dictionary<string, List<BaseNAT>>();
                        }
                        netNatList.Add(ckHide);
                    }
                    else if( ckHide.ObjectType.Equals("range"))
                    {
                        if (!NATCollection.ContainsKey(NATType.CheckpointHideRange))
                        {
                            NATCollection[NATType.CheckpointHideRange] = new Dictionary<string, List<BaseNAT>>();
                        }
                        rangeNatList.Add(ckHide);
                    }
                    else
                    {
                        // An entry of unknown type is logged and left out of every list.
                        ConverterManager.Instance.CurrentLogger.Error ("Invaild hide nat object type\r\n");
                        continue;
                    }
                }

                
                // Only non-empty lists are added. A configuration key with no host entries has no
                // key under CheckpointStaticHost. Because configuration keys are unique, Add runs
                // at most once per key for each type.
                if( hostNatList.Count > 0 ) NATCollection[NATType.CheckpointHideHost].Add( ckHidePair.Key, hostNatList.ConvertAll<BaseNAT>((x) => {return x; }) );
                if( netNatList.Count  > 0 ) NATCollection[ NATType.CheckpointHideNetwork].Add( ckHidePair.Key, netNatList.ConvertAll<BaseNAT>((x) => { return x; })  );
                if( rangeNatList.Count > 0) NATCollection[NATType.CheckpointHideRange].Add( ckHidePair.Key, rangeNatList.ConvertAll<BaseNAT>((x) => { return x; }));
            }


            /* insert static nat */
            foreach (KeyValuePair<string, List<CKPStaticNat>> ckStaticPair in natConfig.CKPStatic )
            {
                List<CKPStaticNat> natList = ckStaticPair.Value.ConvertAll((x) => { return x; });
                List<CKPStaticNat> hostNatList = new List<CKPStaticNat>();
                List<CKPStaticNat> netNatList = new List<CKPStaticNat>();
                List<CKPStaticNat> rangeNatList = new List<CKPStaticNat>();


                foreach (CKPStaticNat ckStatic in natList)
                {
                    if (ckStatic.ObjectType.Equals("host"))
                    {
                        if (!NATCollection.ContainsKey(NATType.CheckpointStaticHost))
                        {
                            NATCollection[ NATType.CheckpointStaticHost] = new Dictionary<string, List<BaseNAT>>();
                        }
                        hostNatList.Add( ckStatic);
                    }
                    else if (ckStatic.ObjectType.Equals("network"))
                    {
                        if (!NATCollection.ContainsKey(NATType.CheckpointStaticNetwork))
                        {
                            NATCollection[NATType.CheckpointStaticNetwork] = new Dictionary<string, List<BaseNAT>>();
                        }
                        netNatList.Add( ckStatic);
                    }
                    else if (ckStatic.ObjectType.Equals("range"))
                    {
                        if (!NATCollection.ContainsKey(NATType.CheckpointStaticRange))
                        {
                            NATCollection[NATType.CheckpointStaticRange] = new Dictionary<string, List<BaseNAT>>();
                        }
                        rangeNatList.Add( ckStatic);
                    }
                    else
                    {
                        ConverterManager.Instance.CurrentLogger.Error( "Invaild static nat object type\r\n");
                        continue;
                    }
                }

                if( hostNatList.Count > 0 ) NATCollection[NATType.CheckpointStaticHost].Add( ckStaticPair.Key, hostNatList.ConvertAll<BaseNAT>((x) => { return x; }) );
                if( netNatList.Count  > 0 ) NATCollection[NATType.CheckpointStaticNetwork].Add( ckStaticPair.Key, netNatList.ConvertAll<BaseNAT>((x) => { return x; }) );
                if( rangeNatList.Count > 0) NATCollection[NATType.CheckpointStaticRange].Add( ckStaticPair.Key, rangeNatList.ConvertAll<BaseNAT>((x) => { return x; }) );

            }

            /* insert nat rule */
            foreach (KeyValuePair<string, List<CKPRuleNat>> ckRulePair in natConfig.CKPRule)
            {
                // Rule NAT is not split by type. Every configuration key is added, even one whose
                // list is empty.
                if(!NATCollection.ContainsKey(NATType.CheckpointRule))
                {
                    NATCollection[NATType.CheckpointRule] = new Dictionary<string, List<BaseNAT>>();
                }
                NATCollection[NATType.CheckpointRule].Add(ckRulePair.Key, ckRulePair.Value.ConvertAll<BaseNAT>((x) => { return x; }));
            }

            // The raw collections are kept as well, for lookups that do not go through
            // NATCollection.
            CKPHide = natConfig.CKPHide;
            CKPStatic = natConfig.CKPStatic;
            CKPRule = natConfig.CKPRule;

            CKPPolicy = natConfig.CKPPolicy;
            CKPFirewall = natConfig.CKPFirewall;
            /*read the merge depth from the configuration */
            CKPNatMergeDepth = new Dictionary<NATType, NATMergeDepth>();
            CheckpointConvertJob cc = ConverterManager.Instance.CurrentConvertJob as CheckpointConvertJob;
            // All three hide types share one depth setting, and all three static types share
            // another.
            CKPNatMergeDepth[NATType.CheckpointRule] = cc.CheckPointRuleNatMergeDepth;
            CKPNatMergeDepth[NATType.CheckpointHideHost] = cc.CheckPointHideNatMergeDepth;
            CKPNatMergeDepth[NATType.CheckpointHideNetwork] = cc.CheckPointHideNatMergeDepth;
            CKPNatMergeDepth[NATType.CheckpointHideRange] = cc.CheckPointHideNatMergeDepth;
            CKPNatMergeDepth[NATType.CheckpointStaticHost] = cc.CheckPointStaticNatMergeDepth;
            CKPNatMergeDepth[NATType.CheckpointStaticNetwork] = cc.CheckPointStaticNatMergeDepth;
            CKPNatMergeDepth[NATType.CheckpointStaticRange] = cc.CheckPointStaticNatMergeDepth;

            //store the summary
            CKPRuleNatMergeSummary = new Dictionary<string, Dictionary<string, Dictionary<int, NATMergeSummary>>>();
            // The rule store keeps one summary per index. The hide and static stores keep a list
            // per index, because each call appends.
            CKPHideNatMergeSummary = new Dictionary<string, Dictionary<string, Dictionary<int, List<NATMergeSummary>>>>();
            CKPStaticNatMergeSummary = new Dictionary<string, Dictionary<string, Dictionary<int, List<NATMergeSummary>>>>();
        }



        #endregion constructor

        #region convert
        /// <summary>
        /// A commented-out policy comes back alone and unchanged. Otherwise generated policies are
        /// gathered in the order rule, static host, hide host, static network, hide network, static
        /// range, hide range, and that order is their final order. Exceptions are logged and
        /// rethrown.
        /// </summary>
        public override List<PolicyOrg> ApplyNatToPolicy( string package, PolicyOrg policy )
        {
            try {
                if (policy.bCommentOut){
                    List<PolicyOrg> retList = new List<PolicyOrg>() { policy };
                    return retList;
                }

                List<PolicyOrg> PList = new List<PolicyOrg>();

                /* nat rule*/
                List<PolicyOrg> ruleNatPolicyList = ConvertNatToPolicy(package,  policy, NATType.CheckpointRule);
                PList.AddRange(ruleNatPolicyList);


                /* static host */
                List<PolicyOrg> staticHostNatPolicyList = ConvertNatToPolicy(package,  policy, NATType.CheckpointStaticHost);
                PList.AddRange(staticHostNatPolicyList);

                /* hide host */
                List<PolicyOrg> hideHostNatPolicyList = ConvertNatToPolicy( package, policy, NATType.CheckpointHideHost);
                PList.AddRange(hideHostNatPolicyList);

                /* static network */
                List<PolicyOrg> staticNetNatPolicyList = ConvertNatToPolicy( package, policy, NATType.CheckpointStaticNetwork);
                PList.AddRange(staticNetNatPolicyList);

                /* hide network */
                List<PolicyOrg> hideNetNatPolicyList = ConvertNatToPolicy( package, policy, NATType.CheckpointHideNetwork);
                PList.AddRange(hideNetNatPolicyList);

                /* static range */
                List<PolicyOrg> staticRangeNatPolicyList = ConvertNatToPolicy( package, policy, NATType.CheckpointStaticRange);
                PList.AddRange(staticRangeNatPolicyList);

                /* hide range */
                List<PolicyOrg> hideRangeNatPolicyList = ConvertNatToPolicy( package, policy, NATType.CheckpointHideRange);
                PList.AddRange(hideRangeNatPolicyList);

                /* re-arrange policy name */
                ReOrderNatPolicy( PList, policy.strName, 0);

                 /* insert the original policy */
                if (!policy.strOriginal.Equals("vpn rule"))
                {
                    // Policies whose strOriginal is exactly "vpn rule" are left out here.
                    // AppendExtraPolicy appends the original policies that IsVPNPolicy accepts.
                    PList.Add(policy);
                }

                return PList;
            }
            catch (Exception ex){
                
                ConverterManager.Instance.CurrentLogger.Error ("Apply Checkpoint Nat to Policy Failed: " +  ex.Message );
                throw ex;
            }

        }
        #endregion convert

        #region PolicyReOrder
        /// <summary>
        /// Modifies and returns MergedList itself.
        /// </summary>
        public override List<PolicyOrg> AppendExtraPolicy(List<PolicyOrg> OriginalList, List<PolicyOrg> MergedList)
        {
            /*append VPN Policy that were skipped by nat module */
            foreach(PolicyOrg policy in OriginalList)
            {
                if (IsVPNPolicy(policy.strOriginal))
                    MergedList.Add(policy);
            }

            // Same condition as UseCentralNat: activation policies are added only when central
            // translation is off or the OS version is below OS54.
            bool useCentralNat = (ConverterManager.Instance.CurrentConvertJob.GaldaviaOSVer >= GaldaviaOSVersion.OS54 
                                && (ConverterManager.Instance.CurrentConvertJob as CheckpointConvertJob).EnableCentralNATMerge);

            if (!useCentralNat)
            {
                // Built from MergedList after the VPN policies are appended, so they are part of
                // the input.
                List<PolicyOrg> policyList = CreatePolicyToActivateSrcNatVIP( MergedList );

                MergedList.AddRange(policyList);
            }
            
            return MergedList;
        }

        public override List<PolicyOrg> OptimizePolicy(string package, List<PolicyOrg> pList)
        {
            // All optimization is delegated. The optimizer receives this instance as well as the
            // list.
            CKPPolicyOptimizer optimizer = new CKPPolicyOptimizer(pList, this);

            List<PolicyOrg> retList = optimizer.OptimizePolicy();

            return retList;
        }
        #endregion PolicyReOrder

        #region NATListTooltip
        /// <summary>
        /// Returns an empty list when names is null or FWType is neither "NatAddress" nor
        /// "NatService". Address tooltips come from the address collection. Service tooltips come
        /// from the service collection.
        /// </summary>
        public override List<string> GetTipsByName(List<string> names, string FWType)
        {
            List<string> NATToolTip = new List<string>();
            if (names != null)
            {

                if (FWType.Equals("NatAddress"))
                {
                    /* address name*/
                      NATToolTip = _FWAddressCollections.GetToolTipString(names);

                    /* address content */
                    if (NATToolTip.Count() == 0)
                    {
                        foreach (string name in names)
                        {
                            if ( !TuningUtil.IsIPAddress(name) && 
                                  !TuningUtil.IsSubnet(name) &&
                                  !name.Equals("interface")  && 
                                  !name.Equals("Any") && 
                                   !string.IsNullOrEmpty(name))  
                            {
                                name.Trim();
                                NATToolTip.Add("need to figure out what content should be added");
                            }
                        }
                    }
                    }
                    else if (FWType.Equals("NatService"))
                    {

                        NATToolTip = _FWServiceCollections.GetToolTipString(names);
                    }

                }

            return NATToolTip;
        }
        #endregion NATListTooltip

        #region UtilityFunctions
        /// <summary>
        /// Flattens the policy lists of every key into one list, in the dictionary's enumeration
        /// order.
        /// </summary>
        public override List<OriginalPolicy> GetAllOriginalPolicy(string Vdom)
        {

            List<OriginalPolicy> retList = new List<OriginalPolicy>();
            foreach ( KeyValuePair<string, List<CKPPolicy>> pair in CKPPolicy)
            {
                retList.AddRange( pair.Value.ConvertAll((x)=>{ return (OriginalPolicy)x;}));
            }

            return retList;
        }


        /// <summary>
        /// Case-sensitive exact match on the firewall name.
        /// </summary>
        public override bool CheckFirewallList(string nodeName)
        {
            foreach( CKPFirewall firewall in CKPFirewall)
            {
                if(firewall.Name.Equals(nodeName))
                    return true;
            }
            return false;
        }

        public override string GetFirewallPublicIP(string nodeName)
        {
            
            foreach (CKPFirewall firewall in CKPFirewall)
            {
                if (firewall.Name.Equals(nodeName))
                {
                    if (!string.IsNullOrEmpty(firewall.Lead2InternetIP))
                        return firewall.Lead2InternetIP;
                    
                    if ( firewall.InterfaceIP != null && firewall.InterfaceIP.Count > 0)
                        return firewall.InterfaceIP[0];
                }
            }

            return "0.0.0.0";
        }
        #endregion  UtilityFunctions
        #region copydata
        /// <summary>
        /// Assigned from the configuration in the constructor, which keeps the same collection
        /// instances.
        /// </summary>
        public Dictionary<string, List<CKPHideNat>> CKPHide { get; set; }
        public Dictionary<string, List<CKPStaticNat>> CKPStatic { get; set; }
        public Dictionary<string, List<CKPRuleNat>> CKPRule { get; set; }
        public Dictionary<string, List<CKPPolicy>> CKPPolicy { get; set; }
        public List<CKPFirewall> CKPFirewall { get; set; }
        /* merge depth control*/
        public Dictionary<NATType, NATMergeDepth > CKPNatMergeDepth { get; set; }

        /* record the information which reviewForm needs in the merge form */
        public Dictionary<string, Dictionary<string, Dictionary<int, NATMergeSummary>>> CKPRuleNatMergeSummary { get; set; }
        /// <summary>
        /// Filled by CKPHideNat.InsertNatMergeSummary and read back by its GetNatMergeSummary,
        /// keyed by package, policy ID and nIndex.
        /// </summary>
        public Dictionary<string, Dictionary<string, Dictionary<int, List<NATMergeSummary>>>> CKPHideNatMergeSummary { get; set; }
        public Dictionary<string, Dictionary<string, Dictionary<int, List<NATMergeSummary>>>> CKPStaticNatMergeSummary { get; set; }

        #endregion copydata

        #region properties
        /// <summary>
        /// True only when central NAT merge is enabled and the OS version is at least OS54. The
        /// current convert job must be a CheckpointConvertJob, or the cast gives null and the read
        /// throws.
        /// </summary>
        public bool UseCentralNat
        {
            get {
                return (ConverterManager.Instance.CurrentConvertJob as CheckpointConvertJob).EnableCentralNATMerge
                        && (ConverterManager.Instance.CurrentConvertJob.GaldaviaOSVer >= GaldaviaOSVersion.OS54);
            }
        }
        #endregion properties

    }


}
