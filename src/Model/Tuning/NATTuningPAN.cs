/*
 * Runs NAT tuning for rules held under NATType.PaloaltoRule. The constructor copies the
 * configuration's rule lists into NATCollection, reads helper options from a text file, and sets
 * Content merge depth for that type. For each policy, ApplyNatToPolicy converts the rules through
 * the base class and puts the resulting policies ahead of the original. After merging,
 * AppendExtraPolicy adds VPN policies, plus source-NAT VIP activation policies when central NAT
 * merge is off. OptimizePolicy hands the list to PAPolicyOptimizer, and GetTipsByName supplies
 * tooltip text for the result page.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DalneTec.Utils;
using System.IO;
namespace DalneTec.Model.Tuning
{
    public class NATTuningPAN : NATTuningBase
    {
        public Dictionary<string, PANatIntf> PANatIntf { get; set; }
        public Dictionary<string, PANatZone> PANatZone { get; set; }
        public Dictionary<string, List<PARuleNat>> PANatRule { get; set; }
        public Dictionary<string, List<string>> GeographyAddressBook { get; set; }
        /// <summary>
        /// PANatHelperOption maps each helper kind to the rule names listed for it in the options
        /// file; each ReadNatOptions run replaces it whole.
        /// </summary>
        public Dictionary<PaloAltoNATHelper, List<string>> PANatHelperOption { get; set; }
        public Dictionary<NATType, NATMergeDepth> PANatMergeDepth { get; set; }

        public NATTuningPAN(NATConfigurationCollection natConfig)
            : base(natConfig)
        {
            // NATCollection is rebuilt here, and each rule list is converted element by element to
            // BaseNAT under its original key. The PaloaltoRule key exists only when the
            // configuration has at least one rule entry.
            NATCollection = new Dictionary<NATType, Dictionary<string, List<BaseNAT>>>();
            foreach (var entry in natConfig.PANatRule)
            {
                if (!NATCollection.ContainsKey(NATType.PaloaltoRule))
                {
                    NATCollection[NATType.PaloaltoRule] = new Dictionary<string, List<BaseNAT>>();
                }
                NATCollection[NATType.PaloaltoRule].Add(entry.Key, entry.Value.ConvertAll<BaseNAT>(x => x));
            }

            // ReadNatOptions runs inside the constructor, so construction throws if the options
            // file cannot be opened.
            this.ReadNatOptions();

            this.PANatMergeDepth = new Dictionary<NATType, NATMergeDepth>();
            this.PANatMergeDepth[NATType.PaloaltoRule] = NATMergeDepth.Content;

            // These properties hold the same dictionary objects as natConfig, so a change made
            // through either is seen by both.
            this.PANatIntf = natConfig.PANatIntf;
            this.PANatZone = natConfig.PANatZone;
            this.PANatRule = natConfig.PANatRule;
            this.GeographyAddressBook = natConfig.GeographyAddressBook;
        }

        /// <summary>
        /// Read Nat Policy Options 
        /// </summary>
        public void ReadNatOptions()
        {
            string str = "";
            // The relative file name is resolved against the process's current directory.
            string FilePath = "PaloAltoOptions.txt";
            //Read the file from the PaloAlto options 
            using (System.IO.StreamReader sr = new System.IO.StreamReader(FilePath))
            {
                try
                {
                    PANatHelperOption = new Dictionary<PaloAltoNATHelper, List<String>>();
                    // Empty lines and lines starting with '#' are skipped. Each later line for a
                    // given kind replaces the value an earlier line set.
                    while ((str = sr.ReadLine()) != null)
                    {
                        if (!string.IsNullOrEmpty(str) && str[0] != '#')
                        {
                            #region Source Dynamic Rule NAT
                            // The four phrase checks are separate ifs and match case-sensitively
                            // anywhere in the line, so one line can set several entries.
                            if (str.Contains("source dynamic rule nat"))
                            {
                                // The text after the last ':' is split on ',' without trimming;
                                // for example, "source static rule nat:r1,r2" stores ["r1","r2"].
                                // If the line has no ':', LastIndexOf gives -1 and the whole line
                                // becomes the value.
                                string tmp = str.Substring(str.LastIndexOf(':') + 1);

                                // A line ending in ':' stores an empty list for that kind.
                                if (string.IsNullOrEmpty(tmp))
                                {
                                    PANatHelperOption[PaloAltoNATHelper.PaloAltoSourceDynamicRule] = new List<string>();
                                }
                                else
                                {
                                    string[] rules = tmp.Split(',');
                                    PANatHelperOption[PaloAltoNATHelper.PaloAltoSourceDynamicRule] = rules.ToList();
                                }
                            }
                            #endregion
                            #region Source Static Rule NAT
                            if (str.Contains("source static rule nat"))
                            {
                                string tmp = str.Substring(str.LastIndexOf(':') + 1);
                                if (string.IsNullOrEmpty(tmp))
                                {
                                    PANatHelperOption[PaloAltoNATHelper.PaloAltoSourceStaticRule] = new List<string>();
                                }
                                else
                                {
                                    string[] rules = tmp.Split(',');
                                    PANatHelperOption[PaloAltoNATHelper.PaloAltoSourceStaticRule] = rules.ToList();
                                }
                            }
                            #endregion
                            #region Destination Rule Nat
                            if (str.Contains("destination rule nat"))
                            {
                                string tmp = str.Substring(str.LastIndexOf(':') + 1);
                                if (string.IsNullOrEmpty(tmp))
                                {
                                    PANatHelperOption[PaloAltoNATHelper.PaloAltoDestinationRule] = new List<string>();
                                }
                                else
                                {
                                    string[] rules = tmp.Split(',');
                                    PANatHelperOption[PaloAltoNATHelper.PaloAltoDestinationRule] = rules.ToList();
                                }
                            }
                            #endregion
                            #region Double Rule Nat
                            // This phrase starts with a capital "D", unlike the other three, and
                            // must appear that way in the file.
                            if (str.Contains("Double rule nat"))
                            {
                                string tmp = str.Substring(str.LastIndexOf(':') + 1);
                                if (string.IsNullOrEmpty(tmp))
                                {
                                    PANatHelperOption[PaloAltoNATHelper.PaloAltoDoubleRule] = new List<string>();
                                }
                                else
                                {
                                    string[] rules = tmp.Split(',');
                                    PANatHelperOption[PaloAltoNATHelper.PaloAltoDoubleRule] = rules.ToList();
                                }
                            }

                            #endregion
                        }
                    }
                }

                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Apply PaloAlto NAT rules to a policy.
        /// The converted NAT policies are placed before the original policy.
        /// </summary>
        public override List<PolicyOrg> ApplyNatToPolicy(string package, PolicyOrg policy)
        {
            try
            {
                // A commented-out policy is returned alone, and no NAT policies are generated for
                // it.
                if (policy.bCommentOut)
                {
                    List<PolicyOrg> newpList = new List<PolicyOrg>() { policy };
                    return newpList;
                }

                List<PolicyOrg> newPList = new List<PolicyOrg>();
                List<PolicyOrg> pList1 = ConvertNatToPolicy(package, policy, NATType.PaloaltoRule);

                newPList.AddRange(pList1);
                // The converted policies are reordered with ReOrderNatPolicy using the policy's
                // name and 0, before the original is appended so that it comes last.
                ReOrderNatPolicy(newPList, policy.strName, 0);

                newPList.Add(policy);

                return newPList;
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Apply PaloAlto Nat to Policy Failed: " + ex.Message);
                throw ex;
            }
        }

        #region PostProcessing- append exact Extra Policy
        /// <summary>
        /// Append extra policy beyond one to one match 
        /// 1. VPN policies from the original list
        /// 2. Policies to activate source NAT VIP when central NAT merge is not used
        /// </summary>
        public override List<PolicyOrg> AppendExtraPolicy(List<PolicyOrg> OriginalList, List<PolicyOrg> MergedList)
        {
            // Append Full PolicyPolicy for VPN
            foreach (var policy in OriginalList)
            {
                // MergedList is modified in place and also returned; each VPN policy from
                // OriginalList is appended to its end.
                if (IsVPNPolicy(policy.strOriginal))
                {
                    MergedList.Add(policy);
                }
            }

            // Central NAT merge counts as on only when the job targets OS52 or later and its
            // EnableCentralNATMerge flag is set. The PANConvertJob cast is reached only after the
            // version check passes.
            bool bUseMerge = ConverterManager.Instance.CurrentConvertJob.GaldaviaOSVer >= GaldaviaOSVersion.OS52 && (ConverterManager.Instance.CurrentConvertJob as PANConvertJob).EnableCentralNATMerge;
            if (!bUseMerge)
            {
                // The activation policies are derived from MergedList after the VPN policies have
                // been added to it.
                List<PolicyOrg> extraList = CreatePolicyToActivateSrcNatVIP(MergedList);
                MergedList.AddRange(extraList);
            }
            return MergedList;
        }
        #endregion

        #region 4.2.4. OptimizeNat  (Customized for each type product)
        /// <summary>
        /// 1.1. Optimize NAT - PAN  
        /// </summary>
        public override List<PolicyOrg> OptimizePolicy(string package, List<PolicyOrg> pList)
        {
            try
            {
                // All optimisation is delegated to PAPolicyOptimizer, which receives the list
                // together with this instance.
                PAPolicyOptimizer pAPolicyOptimizer = new PAPolicyOptimizer(pList, this);

                List<PolicyOrg> retList = pAPolicyOptimizer.OptimizePolicy();
                return retList;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        #region Refine Result Page
        /// <summary>
        /// Show Address Mapping information
        /// @@0@/10.1.1.5/{{0}}
        /// </summary>
        public override List<string> GetTipsByName(List<string> names, string FWType)
        {
            List<string> tips = new List<string>();
            // Null names, or an FWType other than "NatAddress" or "NatService", give an empty
            // list.
            if (names != null)
            {
                if (FWType.Equals("NatAddress"))
                {
                    tips = _FWAddressCollections.GetToolTipString(names);

                    // Tips is empty when it is intf and zone as src-nat address
                    if (tips.Count() == 0)
                    {
                        // When the address collection returns no tips, one fixed message is added
                        // for each non-empty name instead.
                        foreach (string str in names)
                        {
                            if (!string.IsNullOrEmpty(str))
                            {
                                str.Trim();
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
        #endregion
    }
}
