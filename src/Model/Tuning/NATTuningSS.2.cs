/*
 * Specializes the NAT tuning base for StoneSoftRule rules. The constructor files each package's
 * SSRuleNat list in NATCollection under that single type, reads helper options from a text file
 * and fixes the merge depth for that type at Content. During merging, ApplyNatToPolicy turns one
 * policy into its renamed NAT-derived policies followed by the policy itself. AppendExtraPolicy
 * then adds the VPN policies from the original list and the VIP activation policies. Optimization
 * is delegated to PAPolicyOptimizer, and tips are always empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace DalneTec.Model.Tuning
{
    public class NATTuningSS : NATTuningBase
    {
        /// <summary>
        /// The same dictionary object as natConfig.SSNatRule, assigned at the end of the
        /// constructor.
        /// </summary>
        public Dictionary<string, List<SSRuleNat>> SSNatRule { get; set; }
        /// <summary>
        /// Filled by ReadNatOptions with at most one option list for each of the four helper kinds
        /// that the file mentions.
        /// </summary>
        public Dictionary<StoneSoftNATHelper, List<string>> SSNatHelperOption { get; set; }
        public Dictionary<NATType, NATMergeDepth> SSNatMergeDepth { get; set; }

        public NATTuningSS(NATConfigurationCollection natConfig)
            : base(natConfig)
        {
            NATCollection = new Dictionary<NATType, Dictionary<string, List<BaseNAT>>>();

            // Adds one entry per package, casting each list element by element to BaseNAT. The
            // StoneSoftRule entry is created only when at least one package exists; otherwise
            // NATCollection stays empty and ConvertNatToPolicy returns nothing.
            foreach (KeyValuePair<string, List<SSRuleNat>> kvp in natConfig.SSNatRule)
            {
                if (!this.NATCollection.ContainsKey(NATType.StoneSoftRule))
                {
                    this.NATCollection[NATType.StoneSoftRule] = new Dictionary<string, List<BaseNAT>>();
                }
                this.NATCollection[NATType.StoneSoftRule].Add(kvp.Key, kvp.Value.ConvertAll<BaseNAT>(x => (BaseNAT)x));
            }
            // Runs inside the constructor, so a missing or unreadable options file makes
            // construction fail.
            ReadNatOptions();

            //ReadNatOptions 就是读取建立的option
            SSNatMergeDepth = new Dictionary<NATType, NATMergeDepth>();
            SSNatMergeDepth[NATType.StoneSoftRule] = NATMergeDepth.Content;

            SSNatRule = natConfig.SSNatRule;
        }

        /// <summary>
        /// 这个地方是为了把这个参数读出来
        /// 然后在后面的函数中
        /// 从这个参数名中取出参数
        /// </summary>
        public void ReadNatOptions()
        {
            string lineOfText = "";
            // A relative path, resolved against the process's current directory.
            string filePath = @"StonesoftOptions.txt";
            using (StreamReader txtData = new StreamReader(filePath))
            {
                try
                { 
                    SSNatHelperOption = new Dictionary<StoneSoftNATHelper, List<string>>();
                    while ((lineOfText = txtData.ReadLine()) != null)
                    {
                        //#开头的部分不用读
                        if (!String.IsNullOrEmpty(lineOfText) && lineOfText[0] != '#')
                        {

                            
                            // Each non-empty line that does not start with '#' is tested against
                            // four markers. The option list is the text after the last colon,
                            // split on commas without trimming, so "x: a,b" gives " a" and "b". A
                            // line with no colon keeps the whole line as its options. A later line
                            // for the same helper replaces the earlier list.
                            if (lineOfText.Contains("source dynamic rule nat"))
                            {
                                string options = lineOfText.Substring(lineOfText.LastIndexOf(':') + 1);
                                if (String.IsNullOrEmpty(options))//这个options可能是“”的
                                {
                                    SSNatHelperOption[StoneSoftNATHelper.StoneSoftSourceDynamicRule] = new List<string>();
                                }
                                else
                                {
                                    string[] optionsInfo = options.Split(',');
                                    SSNatHelperOption[StoneSoftNATHelper.StoneSoftSourceDynamicRule] = optionsInfo.ToList();
                                }
                                
                            }
                            if (lineOfText.Contains("source static rule nat"))
                            {
                                string options = lineOfText.Substring(lineOfText.LastIndexOf(':') + 1);
                                if (String.IsNullOrEmpty(options))
                                {
                                    SSNatHelperOption[StoneSoftNATHelper.StoneSoftSourceStaticRule] = new List<string>();
                                }
                                else
                                {
                                    string[] optionsInfo = options.Split(',');
                                    SSNatHelperOption[StoneSoftNATHelper.StoneSoftSourceStaticRule] = optionsInfo.ToList();
                                }
                            }
                            if (lineOfText.Contains("destination rule nat"))
                            {
                                string options = lineOfText.Substring(lineOfText.LastIndexOf(':') + 1);
                                if (String.IsNullOrEmpty(options))
                                {
                                    SSNatHelperOption[StoneSoftNATHelper.StoneSoftDestinationRule] = new List<string>();
                                }
                                else
                                {
                                    string[] optionsInfo = options.Split(',');
                                    SSNatHelperOption[StoneSoftNATHelper.StoneSoftDestinationRule] = optionsInfo.ToList();
                                }
                            }
                            if (lineOfText.Contains("Double rule nat"))
                            {
                                string options = lineOfText.Substring(lineOfText.LastIndexOf(':') + 1);
                                if (String.IsNullOrEmpty(options))
                                {
                                    SSNatHelperOption[StoneSoftNATHelper.StoneSoftDoubleRule] = new List<string>();
                                }
                                else
                                {
                                    string[] optionsInfo = options.Split(',');
                                    SSNatHelperOption[StoneSoftNATHelper.StoneSoftDoubleRule] = optionsInfo.ToList();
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
        /// A commented-out policy is returned on its own with no NAT applied. Otherwise the
        /// NAT-derived policies come first, renamed with prefixes from 1 upward after the policy's
        /// name. The policy itself is added last with its name unchanged, because ReOrderNatPolicy
        /// runs before it is appended.
        /// </summary>
        public override List<PolicyOrg> ApplyNatToPolicy(string package, PolicyOrg policy)
        {
            try
            {
                if (policy.bCommentOut)
                {
                    List<PolicyOrg> lstCmtPolicy = new List<PolicyOrg>();
                    lstCmtPolicy.Add(policy);
                    return lstCmtPolicy;
                }
                else
                {
                    List<PolicyOrg> lstRulePolicy = new List<PolicyOrg>();
                    {
                        List<PolicyOrg> lstNatPolicy = this.ConvertNatToPolicy(package, policy, NATType.StoneSoftRule);
                        lstRulePolicy.AddRange(lstNatPolicy);
                        this.ReOrderNatPolicy(lstRulePolicy, policy.strName, 0);
                        lstRulePolicy.Add(policy);
                        return lstRulePolicy;
                    }
                }
            }
            catch (Exception e)
            {
                ConverterManager.Instance.CurrentLogger.Error("Apply PaloAlto Nat to Policy Failed: " + e.Message);
                throw e;
            }
        } 

        #region new

        //VIP not referrenced by any policy causes trouble when configuring VPN NAT
        //There's no sure way to rebind a VIP with already deployed VPN NAT
        //Futhermore, not all VIPs are supposed to be bound for VPN NAT
        public override List<PolicyOrg> AppendExtraPolicy(List<PolicyOrg> OriginalList, List<PolicyOrg> MergedList)//besides vpn
        {
            //append vpn policies.
            foreach (PolicyOrg p in OriginalList)
            {
                // VPN policies from the original list are appended to the merged list in place
                // before the VIP scan, so any VIPs they name as destinations count as used.
                if (IsVPNPolicy(p.strOriginal))
                {
                    MergedList.Add(p);
                }
            }
            List<PolicyOrg> addPolicies = CreatePolicyToActivateSrcNatVIP(MergedList);

            //append extra policies
            MergedList.AddRange(addPolicies);

            // Returns the same list object the caller passed in, now extended.
            return MergedList;
        }
        #endregion

        public override List<PolicyOrg> OptimizePolicy(string package, List<PolicyOrg> pList)
        {
            try
            {
                // The package argument is not used; the optimizer receives only the policy list
                // and this object.
                PAPolicyOptimizer optimizer = new PAPolicyOptimizer(pList,this);
                List<PolicyOrg> ret = optimizer.OptimizePolicy();
                return ret;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Always returns a new, empty list, whatever names and firewall type are passed in.
        /// </summary>
        public override List<string> GetTipsByName(List<string> names, string FWType)
        {
            List<string> tips = new List<string>();

            return tips;
        }
    }

}
