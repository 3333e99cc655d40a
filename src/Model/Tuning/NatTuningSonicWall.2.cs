/*
 * Turns Sonicwall NAT rules into extra firewall policies. The constructor registers every named
 * rule list under the Sonicwall rule NAT type, loads helper options from a text file and sets the
 * merge depth. ApplyNatToPolicy runs the base conversion for one policy, reorders the generated
 * policies and puts the original policy after them. AppendExtraPolicy then carries over VPN
 * policies and, unless central NAT merging is in use, adds policies that activate source-NAT
 * virtual hosts. Each SWRuleNat decides which helper, if any, rewrites a given policy, based on
 * which of its translated fields differ from the originals.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalneTec.Model.Tuning;
using DalneTec.Model.ModelObject.TuningModel.NatTuning;
using System.IO;

namespace DalneTec.Model.Tuning
{
    /// <summary>
    /// Sonicwall implementation of NATTuningBase; besides the base collections it keeps the rule
    /// and interface dictionaries and the helper options read from disk.
    /// </summary>
    public class NATTuningSonicwall : NATTuningBase
    {
        public NATTuningSonicwall(NATConfigurationCollection natConfig)
            : base(natConfig)
        {
            // Keyed first by NAT type, then by rule list name. The outer entry is created only
            // when at least one rule list exists, so an empty SonicwallRule leaves NATCollection
            // with no Sonicwall key.
            NATCollection = new Dictionary<NATType, Dictionary<string, List<BaseNAT>>>();
            foreach (KeyValuePair<string, List<SWRuleNat>> ele in natConfig.SonicwallRule)
            {
                if (!NATCollection.ContainsKey(NATType.SonicwallRule))
                {
                    NATCollection[NATType.SonicwallRule] = new Dictionary<string, List<BaseNAT>>();
                }
                // ConvertAll builds a new list holding the same rule objects typed as BaseNAT; Add
                // would throw on a repeated name, which cannot occur because the keys come from
                // one dictionary.
                NATCollection[NATType.SonicwallRule].Add(ele.Key, ele.Value.ConvertAll<BaseNAT>(x => x));
            }

            // Options are read before the remaining state is set, so a missing or unreadable
            // options file aborts construction with the reader's exception.
            ReadNatOptions();
            SWNatMergeDepth = new Dictionary<NATType, NATMergeDepth>();

            // Only the Sonicwall rule type gets a depth, and it is always Content.
            SWNatMergeDepth[NATType.SonicwallRule] = NATMergeDepth.Content;


            this.SWNatIF = natConfig.SonicwallNatIF;

            // Holds the configuration's own dictionary instance, so changes made through either
            // reference are seen by both.
            SWRule = natConfig.SonicwallRule;

        }

        /// <summary>
        /// Fills SWNatHelperOption from SonicwallOptions.txt, resolved against the process's
        /// current directory. Each recognised line names a NAT kind and lists comma-separated
        /// values after its last colon; for example "double rule nat:a,b" stores ["a", "b"] under
        /// SonicWALLDoubleRule. A later line for the same kind replaces the earlier list, and kinds
        /// that never appear get no key.
        /// </summary>
        public void ReadNatOptions()
        {
            string file_content;
            string outputOptionFileName = "SonicwallOptions.txt";

            // The reader is opened before the try, so a missing file throws straight from here;
            // the using block closes the reader however the loop ends.
            using (StreamReader sr = new StreamReader(outputOptionFileName))
            {
                try
                {
                    // Replaced on every call, so reading again drops options from an earlier read.
                    SWNatHelperOption = new Dictionary<SonicWALLNATHelper, List<string>>();

                    while ((file_content = sr.ReadLine()) != null)
                    {
                        // Blank lines and lines starting with '#' are treated as comments.
                        if (string.IsNullOrEmpty(file_content) || file_content[0] == '#')
                        {
                            continue;
                        }


                        // Matching is by substring anywhere in the line and the checks are
                        // separate ifs, so a line containing two phrases sets both kinds.
                        if (file_content.Contains("source rule nat"))
                        {
                            // With no colon LastIndexOf gives -1 and the whole line becomes the
                            // value; a trailing colon gives an empty string, stored as an empty
                            // list. Values are not trimmed, so "a, b" yields "a" and " b".
                            string strEnables = file_content.Substring(file_content.LastIndexOf(':') + 1);
                            if (string.IsNullOrEmpty(strEnables))
                            {
                                SWNatHelperOption[SonicWALLNATHelper.SonicWALLSourceRule] = new List<string>();
                            }
                            else
                            {
                                string[] enables = strEnables.Split(',');
                                SWNatHelperOption[SonicWALLNATHelper.SonicWALLSourceRule] = enables.ToList();
                            }
                        }
                        if (file_content.Contains("destination rule nat"))
                        {
                            string strEnables = file_content.Substring(file_content.LastIndexOf(':') + 1);
                            if (string.IsNullOrEmpty(strEnables))
                            {
                                SWNatHelperOption[SonicWALLNATHelper.SonicWALLDestinationRule] = new List<string>();
                            }
                            else
                            {
                                string[] enables = strEnables.Split(',');
                                SWNatHelperOption[SonicWALLNATHelper.SonicWALLDestinationRule] = enables.ToList();
                            }
                        }
                        // The file phrase "identity rule nat" fills the SonicWALLIdenticalRule
                        // key.
                        if (file_content.Contains("identity rule nat"))
                        {
                            string strEnables = file_content.Substring(file_content.LastIndexOf(':') + 1);
                            if (string.IsNullOrEmpty(strEnables))
                            {
                                SWNatHelperOption[SonicWALLNATHelper.SonicWALLIdenticalRule] = new List<string>();
                            }
                            else
                            {
                                string[] enables = strEnables.Split(',');
                                SWNatHelperOption[SonicWALLNATHelper.SonicWALLIdenticalRule] = enables.ToList();
                            }
                        }

                        if (file_content.Contains("double rule nat"))
                        {
                            string strEnables = file_content.Substring(file_content.LastIndexOf(':') + 1);
                            if (string.IsNullOrEmpty(strEnables))
                            {
                                SWNatHelperOption[SonicWALLNATHelper.SonicWALLDoubleRule] = new List<string>();
                            }
                            else
                            {
                                string[] enables = strEnables.Split(',');
                                SWNatHelperOption[SonicWALLNATHelper.SonicWALLDoubleRule] = enables.ToList();
                            }

                        }

                    }
                }
                catch (Exception ex)
                {
                    // Rethrown to the caller; nothing is logged here.
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Returns the policies that replace one input policy: those derived from matching
        /// Sonicwall rules first, then the original policy itself.
        /// </summary>
        public override List<PolicyOrg> ApplyNatToPolicy(string package, PolicyOrg policy)
        {
            try
            {
                // Commented-out policies take no NAT and come back unchanged as a one-item list.
                if (policy.bCommentOut)
                {
                    List<PolicyOrg> retPolicyList = new List<PolicyOrg>() { policy };
                    return retPolicyList;
                }

                List<PolicyOrg> retPolicy = new List<PolicyOrg>();

                // Conversion is keyed by NATType.SonicwallRule, the only type the constructor
                // registers; when it yields nothing the result is just the original policy.
                List<PolicyOrg> newPolicyList = ConvertNatToPolicy(package, policy, NATType.SonicwallRule);
                retPolicy.AddRange(newPolicyList);
                // Reordering runs before the original is appended, so the original policy always
                // ends up last.
                ReOrderNatPolicy(retPolicy, policy.strName, 0);
                retPolicy.Add(policy);
                return retPolicy;

            }
            catch (Exception exception)
            {
                // Failures are logged and rethrown, so one failing policy stops the caller.
                ConverterManager.Instance.CurrentLogger.Error("Apply PaloAlto Nat to Policy Failed: " + exception.Message);
                throw exception;
            }
        }

        /// <summary>
        /// Adds to MergedList, and returns that same list instance, policies the merge step did not
        /// produce.
        /// </summary>
        public override List<PolicyOrg> AppendExtraPolicy(List<PolicyOrg> OriginalList, List<PolicyOrg> MergedList)
        {
            foreach (PolicyOrg pol in OriginalList)
            {
                // Each VPN policy from OriginalList is appended after the merged policies, keeping
                // its original order.
                if (IsVPNPolicy(pol.strOriginal))
                {
                    MergedList.Add(pol);
                }
            }
            // Central NAT counts as in use only when the job's OS version is above v4Mr3Patch3 and
            // the Sonicwall job enables central NAT merging; the second test is evaluated only
            // when the version test passes.
            bool IsUsingCentralNAT = ConverterManager.Instance.CurrentConvertJob.GaldaviaOSVer > GaldaviaOSVersion.v4Mr3Patch3 && (ConverterManager.Instance.CurrentConvertJob as SonicwallConvertJob).EnableCentralNATMerge;
            if (!IsUsingCentralNAT)
            {
                // The virtual-host policies are derived from MergedList after the VPN policies
                // were added to it.
                List<PolicyOrg> virtualHostPolicy = CreatePolicyToActivateSrcNatVIP(MergedList);
                MergedList.AddRange(virtualHostPolicy);
            }
            return MergedList;

        }

        public override List<PolicyOrg> OptimizePolicy(string package, List<PolicyOrg> pList)
        {
            try
            {
                // The optimizer receives this tuning object along with the list.
                SWPolicyOptimizer optimizer = new SWPolicyOptimizer(pList, this);
                List<PolicyOrg> pNewList = optimizer.OptimizePolicy();
                return pNewList;
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        /// Builds tooltip strings for NAT address or service names; any other FWType, or a null
        /// names list, gives an empty list.
        /// </summary>
        public override List<string> GetTipsByName(List<string> names, string FWType)
        {
            List<string> tips = new List<string>();
            if (names != null)
            {
                if (FWType.Equals("NatAddress"))
                {
                    tips = _FWAddressCollections.GetToolTipString(names);
                    // When the address collection returns no tips for the names, one placeholder
                    // line is added per non-empty name instead.
                    if (tips.Count() == 0)
                    {
                        foreach (string name in names)
                        {
                            if (!string.IsNullOrEmpty(name))
                            {
                                string tmpName = name.Trim();
                                tips.Add(@"need to figure out what content should be added");
                            }
                        }
                    }
                }
                else if (FWType.Equals("NatService"))
                {
                    // Service tips have no fallback, so unknown names can yield an empty list.
                    tips = _FWServiceCollections.GetToolTipString(names);
                }
            }
            return tips;
        }



        /// <summary>
        /// Interface entries by name, taken from the configuration.
        /// </summary>
        public Dictionary<string, SWNatIF> SWNatIF { get; set; }
        public Dictionary<string, List<SWRuleNat>> SWRule { get; set; }
        /// <summary>
        /// Filled by ReadNatOptions; kinds absent from the file have no key.
        /// </summary>
        public Dictionary<SonicWALLNATHelper, List<string>> SWNatHelperOption { get; set; }
        public Dictionary<NATType, NATMergeDepth> SWNatMergeDepth { get; set; }

    }



    public class SWNatIF
    {
        public string Name { get; set; }
        public string MappedName { get; set; }
        public string IP { get; set; }
        public string Zone { get; set; }

    }

    /// <summary>
    /// Enable and NonDeletable are compared with "0" and "1", and the address and service fields
    /// use "original" and "all" as special values in the checks below.
    /// </summary>
    [Serializable()]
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

        /// <summary>
        /// Returns the policies this one rule produces from one policy, or an empty list when the
        /// rule does not apply.
        /// </summary>
        public override List<PolicyOrg> ApplyNatToPolicy(string package, PolicyOrg policy, NATTuningBase natBase)
        {
            try
            {
                List<PolicyOrg> policyList = new List<PolicyOrg>();
                // Rules marked non-deletable ("1") are never applied.
                if (NonDeletable.Equals("1"))
                {
                    return policyList;
                }

                // Deny, disabled, VPN, negated and non-IPv4 policies produce nothing, as do rules
                // whose Enable is "0".
                if (policy.strAction == "deny"
                    || policy.strStatus == "disable"|| natBase.IsVPNPolicy(policy.strOriginal)
                    || policy.bSrcNegate || policy.bDstNegate || policy.bServiceNegate
                    || Enable == "0" || policy.nIPvType != AddressType.IPV4)
                {
                    return policyList;
                }



                // Branch order matters: identity is tested first, then double (both source and
                // destination translated), then single-sided. Each helper must confirm an overlap
                // with the policy; if it does not, control drops to the empty list rather than
                // trying the next branch.
                if (IsIdenticalNat)
                {
                    SWIdenticalRuleNatHelper IdenticalNatHelper = new SWIdenticalRuleNatHelper(this, policy, natBase);
                    if (IdenticalNatHelper.CheckOverlap())
                    {
                        return IdenticalNatHelper.ApplyIdentityNatByRuleSet(package);
                    }

                }
                else if (IsSourceNat && IsDestinationNat)
                {
                    SWDoubleRuleNatHelper DoubleNatHelper = new SWDoubleRuleNatHelper(this, policy, natBase);
                    if (DoubleNatHelper.CheckOverlap())
                    {
                        return DoubleNatHelper.ApplyDoubleNatByRuleSet(package);
                    }
                }
                else if (IsSourceNat)
                {
                    SWSourceRuleNatHelper SourceNatHelper = new SWSourceRuleNatHelper(this, policy, natBase);
                    if (SourceNatHelper.CheckOverlap())
                    {
                        return SourceNatHelper.ApplySourceNatByRuleSet(package);
                    }
                }
                else if (IsDestinationNat)
                {
                    SWDestinationRuleNatHelper DestinationNatHelper = new SWDestinationRuleNatHelper(this, policy, natBase);
                    if (DestinationNatHelper.CheckOverlap())
                    {
                        return DestinationNatHelper.ApplyDestinationNatByRuleSet(package);
                    }
                }


                // Also reached when only the service is translated: both address checks are false
                // and IsIdenticalNat needs TransService to be "original".
                return policyList;
            }
            catch (Exception exception)
            {
                ConverterManager.Instance.CurrentLogger.Error("Apply Sonicwall Rule Nat to Policy Failed: " + exception.Message);
                throw exception;
            }
        }




        /// <summary>
        /// True when the source address is translated. Examples: original "all" with translated "X"
        /// gives true; "A" to "B" gives true; "A" to "A" gives false; any translated value of
        /// "original" gives false.
        /// </summary>
        public bool IsSourceNat
        {
            get
            {
                if (SrcTransAddr.Equals("original"))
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
        /// Same rule as IsSourceNat applied to the destination pair; for example original "all"
        /// with translated "original" gives false.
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
        /// True only when source, destination and service translations are all "original"; such a
        /// rule is then neither a source nor a destination NAT by the checks above.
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
