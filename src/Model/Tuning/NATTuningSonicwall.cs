/*
 * Sonicwall NAT tuning. The constructor copies the configuration's rule NAT groups into
 * NATCollection under the single SonicwallRule type. It also reads helper options from a text file
 * and sets that type's merge depth to Content. ApplyNatToPolicy expands one policy into its
 * NAT-derived policies followed by the policy itself. AppendExtraPolicy re-adds VPN policies and,
 * under some job settings, extra source NAT VIP policies. OptimizePolicy hands the list to
 * SWPolicyOptimizer together with this tuning object. Because options are read during
 * construction, building the object fails if the options file cannot be opened.
 */
using System.Linq;
using DalneTec.Model.ModelObject.TuningModel.NatTuning;

namespace DalneTec.Model.Tuning
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using NLog;

    public class NATTuningSonicwall : NATTuningBase
    {
        public NATTuningSonicwall(NATConfigurationCollection natConfig) : base(natConfig)
        {
            // Built from scratch so the collection holds only the Sonicwall rule groups taken from
            // the configuration.
            NATCollection = new Dictionary<NATType, Dictionary<string, List<BaseNAT>>>();
            foreach(var grp in natConfig.SonicwallRule)
            {
                // The inner map is created on the first group only, so an empty SonicwallRule
                // leaves NATCollection with no SonicwallRule key at all.
                if (!NATCollection.ContainsKey(NATType.SonicwallRule))
                {
                    NATCollection[NATType.SonicwallRule] = new Dictionary<string, List<BaseNAT>>();
                }
                // ConvertAll builds a new List<BaseNAT> holding the same SWRuleNat objects upcast.
                // Add throws on a repeated key, but the keys come from a dictionary and so are
                // distinct.
                NATCollection[NATType.SonicwallRule].Add(grp.Key, grp.Value.ConvertAll<BaseNAT>(x => x));
            }
            
            // Runs inside the constructor, so a missing or unreadable SonicwallOptions.txt makes
            // construction throw.
            ReadNatOptions();
            SWNatMergeDepth = new Dictionary<NATType, NATMergeDepth>();
            // Only the SonicwallRule type gets a merge depth; no other NAT type is filled in here.
            SWNatMergeDepth[NATType.SonicwallRule] = NATMergeDepth.Content;
            SWNatIF = natConfig.SonicwallNatIF;
            SWRule = natConfig.SonicwallRule;
        }

        /// <summary>
        /// Reads SonicwallOptions.txt from the current working directory, one line at a time. A
        /// line containing one of four key phrases sets that helper's list to the comma-separated
        /// text after the line's last ':'. For example, "source rule nat: a,b" gives [" a", "b"],
        /// because items are not trimmed. A line without ':' uses the whole line, since LastIndexOf
        /// returns -1 and -1 + 1 is 0. A later line for the same phrase overwrites an earlier one.
        /// </summary>
        public void ReadNatOptions()
        {
            string strRow = "";
            string inputFileName = "SonicwallOptions.txt";
            using (StreamReader sr = new StreamReader(inputFileName))
            {
                try
                {
                    // Reset on every call, so a phrase absent from the file leaves its key missing
                    // rather than mapped to an empty list.
                    SWNatHelperOption = new Dictionary<SonicWALLNATHelper, List<string>>();
                    while ((strRow = sr.ReadLine()) != null)
                    {
                        // Blank lines and lines whose first character is '#' are skipped before
                        // any phrase is matched.
                        if (string.IsNullOrEmpty(strRow) || strRow[0] == '#')continue;

                        if (strRow.Contains("source rule nat"))
                        {
                            var value = strRow.Substring(strRow.LastIndexOf(':') + 1);
                            // Nothing after the colon gives an empty list, not a list holding one
                            // empty string.
                            if (string.IsNullOrEmpty(value))
                            {
                                SWNatHelperOption[SonicWALLNATHelper.SonicWALLSourceRule] = new List<string>();
                            }
                            else
                            {
                                var items = value.Split(new char[] { ',' });
                                SWNatHelperOption[SonicWALLNATHelper.SonicWALLSourceRule] = items.ToList();
                            }
                        }
                        // These checks are independent ifs, not else-ifs, so a line containing
                        // several phrases sets each matching option.
                        if (strRow.Contains("destination rule nat"))
                        {
                            var value = strRow.Substring(strRow.LastIndexOf(':') + 1);
                            if (string.IsNullOrEmpty(value))
                            {
                                SWNatHelperOption[SonicWALLNATHelper.SonicWALLDestinationRule] = new List<string>();
                            }
                            else
                            {
                                var items = value.Split(new char[] { ',' });
                                SWNatHelperOption[SonicWALLNATHelper.SonicWALLDestinationRule] = items.ToList();
                            }
                        }
                        if (strRow.Contains("identity rule nat"))
                        {
                            var value = strRow.Substring(strRow.LastIndexOf(':') + 1);
                            if (string.IsNullOrEmpty(value))
                            {
                                SWNatHelperOption[SonicWALLNATHelper.SonicWALLIdenticalRule] = new List<string>();
                            }
                            else
                            {
                                var items = value.Split(new char[] { ',' });
                                SWNatHelperOption[SonicWALLNATHelper.SonicWALLIdenticalRule] = items.ToList();
                            }
                        }
                        if (strRow.Contains("double rule nat"))
                        {
                            var value = strRow.Substring(strRow.LastIndexOf(':') + 1);
                            if (string.IsNullOrEmpty(value))
                            {
                                SWNatHelperOption[SonicWALLNATHelper.SonicWALLDoubleRule] = new List<string>();
                            }
                            else
                            {
                                var items = value.Split(new char[] { ',' });
                                SWNatHelperOption[SonicWALLNATHelper.SonicWALLDoubleRule] = items.ToList();
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    throw e;
                }
            }
        }

        /// <summary>
        /// Returns the NAT-derived policies first and the original policy last. ConvertNatToPolicy
        /// builds those policies from the SonicwallRule NAT entries, and ReOrderNatPolicy then
        /// rearranges them using the policy name and 0.
        /// </summary>
        public override List<PolicyOrg> ApplyNatToPolicy(string package, PolicyOrg policy)
        {
            try
            {
                // A commented-out policy is passed through alone, with no NAT policies generated
                // for it.
                if (policy.bCommentOut == true)
                {
                    List<PolicyOrg> res = new List<PolicyOrg>() { policy };
                    return res;
                }

                List<PolicyOrg> resPolicies = new List<PolicyOrg>();
                List<PolicyOrg> natPolicies = ConvertNatToPolicy(package, policy, NATType.SonicwallRule);
                resPolicies.AddRange(natPolicies);
                ReOrderNatPolicy(resPolicies, policy.strName, 0);
                // Appended after the reorder so the original policy always stays at the end,
                // behind its NAT policies.
                resPolicies.Add(policy);
                return resPolicies;
            }
            catch (Exception e)
            {
                ConverterManager.Instance.CurrentLogger.Error("Apply PaloAlto Nat to Policy Failed: " + e.Message);
                throw e;
            }
        }

        /// <summary>
        /// Changes MergedList in place and returns the same list instance.
        /// </summary>
        public override List<PolicyOrg> AppendExtraPolicy(List<PolicyOrg> OriginalList, List<PolicyOrg> MergedList)
        {
            foreach (var p in OriginalList)
            {
                // VPN policies are taken from the original list and appended to the merged list.
                if ( IsVPNPolicy(p.strOriginal) )
                {
                    MergedList.Add(p);
                }
            }
            // Because || short-circuits, the cast to SonicwallConvertJob is reached only when the
            // OS version is above OS52. The job must then be of that type for
            // EnableCentralNATMerge to be read.
            if (ConverterManager.Instance.CurrentConvertJob.GaldaviaOSVer <= GaldaviaOSVersion.OS52 || 
                !(ConverterManager.Instance.CurrentConvertJob as SonicwallConvertJob).EnableCentralNATMerge)
            {
                // Computed over MergedList after the VPN policies were added, so those policies
                // are included in its input.
                List<PolicyOrg> extraPolicies = CreatePolicyToActivateSrcNatVIP(MergedList);
                MergedList.AddRange(extraPolicies);
            }
            return MergedList;
        }

        public override List<PolicyOrg> OptimizePolicy(string package, List<PolicyOrg> pList)
        {
            try
            {
                // The optimizer receives this tuning object together with the policy list, and its
                // result is returned unchanged.
                SWPolicyOptimizer optimizer = new SWPolicyOptimizer(pList, this);

                List<PolicyOrg> result = optimizer.OptimizePolicy();
                return result;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// A null names list gives an empty list. An FWType other than "NatAddress" or "NatService"
        /// also gives an empty list.
        /// </summary>
        public override List<string> GetTipsByName(List<string> names, string FWType)
        {
            List<string> tooltip = new List<string>();

            if (null == names)
            {
                return tooltip;
            }

            if (FWType.Equals("NatAddress"))
            {
                tooltip = _FWAddressCollections.GetToolTipString(names);
                // When the address collection yields no tooltips, one fixed entry is added for
                // each non-empty name. Empty or null names are skipped.
                if (0 == tooltip.Count())
                {
                    foreach (string n in names)
                    {
                        if (string.IsNullOrEmpty(n))
                        {
                            continue;
                        }
                        n.Trim();
                        tooltip.Add("need to figure out what content should be added");
                    }
                }
            }
            else if (FWType.Equals("NatService"))
            {
                tooltip = _FWServiceCollections.GetToolTipString(names);
            }
            return tooltip;
        }

        /// <summary>
        /// Interface records from the configuration, keyed by string.
        /// </summary>
        public Dictionary<string, SWNatIF> SWNatIF { get; set; }
        /// <summary>
        /// The same rule groups the constructor copied into NATCollection, kept here with their
        /// SWRuleNat type.
        /// </summary>
        public Dictionary<string, List<SWRuleNat>> SWRule { get; set; }
        /// <summary>
        /// Filled only by ReadNatOptions; holds one list per helper kind that appears in the
        /// options file.
        /// </summary>
        public Dictionary<SonicWALLNATHelper, List<string>> SWNatHelperOption { get; set; }
        public Dictionary<NATType, NATMergeDepth> SWNatMergeDepth { get; set; }
    }

    /// <summary>
    /// Interface record holding a name, a mapped name, an IP and a zone, all kept as strings.
    /// </summary>
    public class SWNatIF
    {
        public string Name { get; set; }
        public string MappedName { get; set; }
        public string IP { get; set; }
        public string Zone { get; set; }
    }
}
