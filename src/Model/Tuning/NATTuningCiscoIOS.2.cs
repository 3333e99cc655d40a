/*
 * Collects the IOS dynamic and static NAT entries from a NATConfigurationCollection, keeps its
 * ACL, interface and zone lookups, and applies the entries to firewall policies. ApplyNatToPolicy
 * converts static entries, then dynamic ones, reorders the generated rules and appends the
 * original policy last. AppendExtraPolicy adds compensating policies that activate source NAT VIPs
 * unless central NAT merge applies. OptimizePolicy hands the list to IOSPolicyOptimizer.
 * GetTipsByName builds tooltip strings for addresses, services, interfaces, zones and ACLs from
 * these lookups, and the small record classes at the end hold that data.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using DalneTec.Model.Tuning;
using DalneTec.Model;
using DalneTec.Utils;

namespace DalneTec.Model.Tuning
{
	/// <summary>
	/// Class responsible for tuning/optimizing cisco NAT policies.
	/// </summary>
    public class NATTuningCiscoIOS : NATTuningBase
    {
        /// <summary>
        /// NATCollection is keyed first by NATType, then by the keys of the config dictionaries. An
        /// inner dictionary is created only when its type has at least one entry, so a type with no
        /// entries has no key at all. Each inner dictionary is filled from a single source
        /// dictionary, so Add never meets a duplicate key here.
        /// </summary>
        public NATTuningCiscoIOS(NATConfigurationCollection natConfig) : base(natConfig)
        {
            NATCollection = new Dictionary<NATType, Dictionary<string, List<BaseNAT>>>();
            foreach (KeyValuePair<string, List<CiscoIOSDynamicNat>> _pair in natConfig.IOSDynamic)
            {
                if ( NATCollection.ContainsKey(NATType.CiscoIOSDynamic) == false )
                {
                    NATCollection[NATType.CiscoIOSDynamic] = new Dictionary<string, List<BaseNAT>>();
                }
                // ConvertAll builds a new list that is typed as BaseNAT but holds the same entry
                // objects.
                NATCollection[NATType.CiscoIOSDynamic].Add(_pair.Key, _pair.Value.ConvertAll<BaseNAT>(x => (BaseNAT)x));
            }
            foreach (KeyValuePair<string, List<CiscoIOSStaticNat>> _pair in natConfig.IOSStatic)
            {
                if ( NATCollection.ContainsKey(NATType.CiscoIOSStatic) == false )
                {
                    NATCollection[NATType.CiscoIOSStatic] = new Dictionary<string, List<BaseNAT>>();
                }
                NATCollection[NATType.CiscoIOSStatic].Add(_pair.Key, _pair.Value.ConvertAll<BaseNAT>(x => (BaseNAT)x));
            }
            
            this.IOSNatACL = natConfig.IOSNatACL;
            this.IOSNatIF = natConfig.IOSNatIF;
            this.IOSNatZone = natConfig.IOSNatZone;
            this.IOSDynamic = natConfig.IOSDynamic;
            this.IOSStatic = natConfig.IOSStatic;

            this.IOSNatMergeDepth = new Dictionary<CiscoIOSNATType, NATMergeDepth>();
            // The current convert job must be a CiscoConvertJob. With any other job type the
            // as-cast yields null and reading the merge depths throws.
            CiscoConvertJob _job = ConverterManager.Instance.CurrentConvertJob as CiscoConvertJob;
            this.IOSNatMergeDepth[CiscoIOSNATType.DynamicNat] = _job.CiscoIOSDynamicNatMergeDepth;
            this.IOSNatMergeDepth[CiscoIOSNATType.StaticNat] = _job.CiscoIOSStaticNatMergeDepth;
        }

        public override List<PolicyOrg> ApplyNatToPolicy(string package, PolicyOrg policy)
        {
            try
            {
                List<PolicyOrg> policyList = new List<PolicyOrg>();

                // Static rules are added before dynamic ones, so they come first in the list given
                // to ReOrderNatPolicy. The original policy is appended only after reordering, so
                // it always ends the returned list.
                List<PolicyOrg> IOSStaticRuleSet = ConvertNatToPolicy( package, policy, NATType.CiscoIOSStatic );
                policyList.AddRange(IOSStaticRuleSet);
                List<PolicyOrg> IOSDynamicRuleSet = ConvertNatToPolicy( package, policy, NATType.CiscoIOSDynamic );
                policyList.AddRange(IOSDynamicRuleSet);
                ReOrderNatPolicy(policyList, policy.strName, 0);
                policyList.Add(policy);

                return policyList;
            }
            catch (Exception e)
            {
                // The exception is logged with its message and passed on to the caller.
                ConverterManager.Instance.CurrentLogger.Error("Apply Cisco IOS Nat to Policy Failed: " + e.Message);
                throw e;
            }
        }

        public override List<PolicyOrg> AppendExtraPolicy(List<PolicyOrg> OriginalList, List<PolicyOrg> MergedList)
        {
            // unless central NAT merge is in use, we create a policy to enable src nat vip forward
            bool centralNatMerge = ConverterManager.Instance.CurrentConvertJob.GaldaviaOSVer >= GaldaviaOSVersion.OS52
                && (ConverterManager.Instance.CurrentConvertJob as CiscoConvertJob).EnableCentralNATMerge;
            // Central NAT merge counts as on only when the target OS version is OS52 or later and
            // the Cisco job enables it. Otherwise the compensating policies are appended to
            // MergedList in place, and the same list is returned.
            if (!centralNatMerge)
            {
                List<PolicyOrg> compensatePolicy = this.CreatePolicyToActivateSrcNatVIP(MergedList);
                MergedList.AddRange(compensatePolicy);
            }
            return MergedList;
        }

        public override List<PolicyOrg> OptimizePolicy(string package, List<PolicyOrg> pList)
        {
            IOSPolicyOptimizer optimizer = new IOSPolicyOptimizer(pList, this);
            List<PolicyOrg> resultList = optimizer.OptimizePolicy();
            return resultList;
        }

        /// <summary>
        /// A null names list returns an empty list, and an FWType not matched below also yields an
        /// empty list. For interfaces and zones, names are trimmed, blank or unknown names are
        /// skipped, and the interface lookup wins when both dictionaries contain the name.
        /// </summary>
        public override List<string> GetTipsByName(List<string> names, string FWType)
        {
            List<string> tips = new List<string>();
            if (names == null)
            {
                return tips;
            }
            else if (FWType.Equals("NatAddress"))
            {
                tips = this._FWAddressCollections.GetToolTipString(names);
            }
            else if (FWType.Equals("NatService"))
            {
                tips = this._FWServiceCollections.GetToolTipString(names);
            }
            else if (FWType.Equals("NatInterface"))
            {
                foreach (string origName in names)
                {
                    if (string.IsNullOrEmpty(origName) == false)
                    {
                        string itemName = origName.Trim();
                        if (this.IOSNatIF.ContainsKey(itemName))
                        {
                            // The resulting tip has the form "Interface <MappedName>：
                            // <IP>/<Mask>".
                            string interfaceTips = string.Format("{0} {1}： {2}/{3}", "Interface", this.IOSNatIF[itemName].MappedName, this.IOSNatIF[itemName].IP,
                                this.IOSNatIF[itemName].Mask);
                            tips.Add(interfaceTips);
                        }
                        else if (this.IOSNatZone.ContainsKey(itemName))
                        {
                            string interfaceTips = string.Format("{0} {1}： {2}", "Zone", this.IOSNatZone[itemName].Name, string.Join(" ", this.IOSNatZone[itemName].listOrigIF.ToArray()));
                            tips.Add(interfaceTips);
                        }
                    }
                }
            }
            else if (FWType.Equals("NatACLName"))
            {
                foreach (string origName in names)
                {
                    if (string.IsNullOrEmpty(origName) == false)
                    {
                        string itemName = origName.Trim();
                        if (this.IOSNatACL.ContainsKey(itemName))
                        {
                            // One ACL name can map to several entries, and each entry contributes
                            // its AutoGenComment as a separate tip.
                            foreach (var natAcl in this.IOSNatACL[itemName])
                            {
                                 tips.Add(natAcl.AutoGenComment);
                            }
                        }
                    }
                }
            }
            return tips;
        }

        /// <summary>
        /// The constructor assigns these from natConfig, so they share the same dictionary
        /// instances as the configuration.
        /// </summary>
        public Dictionary<string, List<IOSNatACL>> IOSNatACL { get; set; }
        public Dictionary<string, IOSNatIF> IOSNatIF { get; set; }
        public Dictionary<string, IOSNatZone> IOSNatZone { get; set; }
        public Dictionary<string, List<CiscoIOSDynamicNat>> IOSDynamic { get; set; }
        public Dictionary<string, List<CiscoIOSStaticNat>> IOSStatic { get; set; }
        /// <summary>
        /// The constructor fills only the DynamicNat and StaticNat keys, using the merge depths
        /// from the current Cisco job.
        /// </summary>
        public Dictionary<CiscoIOSNATType, NATMergeDepth> IOSNatMergeDepth { get; set; }
    }

    /// <summary>
    /// One entry of a named NAT access list, and GetTipsByName uses its AutoGenComment as the
    /// tooltip text.
    /// </summary>
    public class IOSNatACL
    {
        public string ACLName { get; set; }
        public string Action { get; set; }
        public string Log { get; set; }
        public string Status { get; set; }
        public string Schedule { get; set; }
        public string Comment { get; set; }
        public string AutoGenComment { get; set; }
        public string Service { get; set; }
        public string SrcAddr { get; set; }
        public string DstAddr { get; set; }
    }

    /// <summary>
    /// MappedName, IP and Mask make up the interface tooltip in GetTipsByName.
    /// </summary>
    public class IOSNatIF
    {
        public string Name { get; set; }
        public string Alias { get; set; }
        public string MappedName { get; set; }
        public string IP { get; set; }
        public string Mask { get; set; }
    }

    /// <summary>
    /// The zone tooltip uses Name and listOrigIF joined with single spaces.
    /// </summary>
    public class IOSNatZone
    {
        public string Name { get; set; }
        public List<string> listMappedIF { get; set; }
        public List<string> listOrigIF { get; set; } //for ios static
    }
}
