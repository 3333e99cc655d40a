/*
 * Rule-based NAT tuning built on the shared base. The constructor copies each package's rules from
 * the configuration into NATCollection under one NAT type, loads helper options from a text file
 * in the working directory, and sets that type's merge depth to content comparison.
 * ApplyNatToPolicy sends each policy through the base ConvertNatToPolicy, numbers the derived
 * policies after the original's name and puts the original last. AppendExtraPolicy then extends
 * the merged list with VPN policies and the VIP activation policies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NLog;
using DalneTec.Utils;
using DalneTec.Model.Tuning.Palo;
using System.Windows.Forms;
using System.IO;


namespace DalneTec.Model.Tuning
{
    public class NATTuningSS : NATTuningBase
    {
        /// <summary>
        /// Holds the same per-package rule lists as the configuration, typed concretely;
        /// NATCollection holds new lists over the same rule objects.
        /// </summary>
        public Dictionary<String, List<SSRuleNat>> SSNatRule { get; set; }

        /// <summary>
        /// Filled by ReadNatOptions: for each helper kind found in the options file, the
        /// comma-separated values after the last colon on its line.
        /// </summary>
        public Dictionary<StoneSoftNATHelper, List<string>> SSNatHelperOption { get; set; }

        public Dictionary<NATType, NATMergeDepth> SSNatMergeDepth { get; set; }

        /// <summary>
        /// Throws if the options file is missing or unreadable, because ReadNatOptions runs here.
        /// Add cannot meet a duplicate package name, since the source is itself a dictionary keyed
        /// by package.
        /// </summary>
        public NATTuningSS(NATConfigurationCollection natConfig) : base(natConfig)
        {
            NATCollection = new Dictionary<NATType, Dictionary<string, List<BaseNAT>>>();

            foreach (KeyValuePair<string, List<SSRuleNat>> k in natConfig.SSNatRule)
            {
                if (!NATCollection.ContainsKey(NATType.StoneSoftRule))
                {
                    NATCollection[NATType.StoneSoftRule] = new Dictionary<string, List<BaseNAT>>();
                }
                NATCollection[NATType.StoneSoftRule].Add(k.Key, k.Value.ConvertAll<BaseNAT>(x => x));
            }

            ReadNatOptions();

            SSNatMergeDepth = new Dictionary<NATType, NATMergeDepth>();
            SSNatMergeDepth[NATType.StoneSoftRule] = NATMergeDepth.Content; // default option

            SSNatRule = natConfig.SSNatRule;

        }

        /// <summary>
        /// Reads the options file line by line, skipping empty lines and lines starting with '#'. A
        /// line containing one of four phrases sets that helper's list, and a later line for the
        /// same phrase replaces an earlier one.
        /// </summary>
        public void ReadNatOptions()
        {


            string line="";

            string path = "StonesoftOptions.txt";
            using (StreamReader sr = new StreamReader(path))
            {
                try
                {
                    // Created fresh on each call, so helper kinds absent from the file have no key
                    // at all.
                    SSNatHelperOption = new Dictionary<StoneSoftNATHelper, List<string>>();
                    while ((line = sr.ReadLine()) != null)
                    {
                        if ( !String.IsNullOrEmpty(line) && ( line[0] !='#') )   
                        {

                            if (line.Contains("source dynamic rule nat"))
                            {
                                // The text after the last colon is the value list, so "source
                                // dynamic rule nat:a,b" gives ["a","b"]. Without a colon
                                // LastIndexOf returns -1 and the whole line is taken; spaces
                                // around commas are kept.
                                string noOption = line.Substring(line.LastIndexOf(':') + 1);
                                if (string.IsNullOrEmpty(noOption))
                                {
                                    SSNatHelperOption[StoneSoftNATHelper.StoneSoftSourceDynamicRule] = new List<string>();
                                }
                                else
                                {
                                    string[] tmpOption = noOption.Split(new char[] { ',' });
                                    SSNatHelperOption[StoneSoftNATHelper.StoneSoftSourceDynamicRule] = tmpOption.ToList();
                                }
                            }

                            if (line.Contains("source static rule nat"))
                            {
                                string noOption = line.Substring(line.LastIndexOf(':') + 1);
                                if (string.IsNullOrEmpty(noOption))
                                {
                                    SSNatHelperOption[StoneSoftNATHelper.StoneSoftSourceStaticRule ] = new List<string>();
                                }
                                else
                                {
                                    string[] tmpOption = noOption.Split(new char[] { ',' });
                                    SSNatHelperOption[StoneSoftNATHelper.StoneSoftSourceStaticRule] = tmpOption.ToList();
                                }
                            }
                            if (line.Contains("destination rule nat"))
                            {
                                string noOption = line.Substring(line.LastIndexOf(':') + 1);
                                if (string.IsNullOrEmpty(noOption))
                                {
                                    SSNatHelperOption[StoneSoftNATHelper.StoneSoftDestinationRule] = new List<string>();
                                }
                                else
                                {
                                    string[] tmpOption = noOption.Split(new char[] { ',' });
                                    SSNatHelperOption[StoneSoftNATHelper.StoneSoftDestinationRule] = tmpOption.ToList();
                                }
                            }

                            if (line.Contains("Double rule nat"))
                            {
                                string noOption = line.Substring(line.LastIndexOf(':') + 1);
                                if (string.IsNullOrEmpty(noOption))
                                {
                                    SSNatHelperOption[StoneSoftNATHelper.StoneSoftDoubleRule] = new List<string>();
                                }
                                else
                                {
                                    string[] tmpOption = noOption.Split(new char[] { ',' });
                                    SSNatHelperOption[StoneSoftNATHelper.StoneSoftDoubleRule] = tmpOption.ToList();
                                }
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
        /// A commented-out policy passes through alone. Otherwise the derived policies are numbered
        /// from 1 onto the original's name and the original follows them, so policy "7" with two
        /// derived gives "17", "27", "7".
        /// </summary>
        public override List<PolicyOrg> ApplyNatToPolicy(String package, PolicyOrg policy)
        {
            try
            {
                if (policy.bCommentOut)
                {
                    List<PolicyOrg> retList1 = new List<PolicyOrg>() { policy };
                    return retList1;
                }

                List<PolicyOrg> retList = new List<PolicyOrg>();
                List<PolicyOrg> pNatList = ConvertNatToPolicy(package, policy, NATType.StoneSoftRule);
                retList.AddRange(pNatList);
                ReOrderNatPolicy(retList, policy.strName, 0);
                retList.Add(policy);

                return retList;
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Apply PaloAlto Nat to Policy Failed: " + ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Mutates and returns MergedList. VPN-origin policies from the original list are appended
        /// first, so the VIP check below also sees their destination addresses.
        /// </summary>
        public override List<PolicyOrg> AppendExtraPolicy(List<PolicyOrg> OriginalList, List<PolicyOrg> MergedList)
        {
            foreach (var p in OriginalList)
            {
                if (IsVPNPolicy(p.strOriginal))
                {
                    MergedList.Add(p);
                }
            }

            var tmpList = CreatePolicyToActivateSrcNatVIP(MergedList);
            MergedList.AddRange(tmpList);

            return MergedList;
        }

        /// <summary>
        /// Delegates to an optimizer built over the list and this tuning object; the package
        /// argument is not passed on.
        /// </summary>
        public override List<PolicyOrg> OptimizePolicy(string package, List<PolicyOrg> pList)
        {
            try
            {
                PAPolicyOptimizer optimizer = new PAPolicyOptimizer(pList, this);
                List<PolicyOrg>  retList= optimizer.OptimizePolicy();
                return retList;
            }
            catch (Exception e)
            {
                throw e;
            }
        }


        /// <summary>
        /// Produces no tips for this type; the result is always empty.
        /// </summary>
        public override List<String> GetTipsByName(List<String> names, String FWType)
        {
            List<String> tmpDetail = new List<string>();


            return tmpDetail;
        }



    }
}
