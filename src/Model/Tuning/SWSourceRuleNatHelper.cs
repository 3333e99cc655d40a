/*
 * Decides whether a SonicWALL source NAT rule matches a firewall policy and, when it does, folds
 * the translation into policy form. CheckOverlap first requires both interfaces to match, then
 * tries cases 1.1, 2.1, 2.2 and 2.3 in that order; each case is switched on by its own option
 * string, and the 2.x cases are switched off by restricted address matching.
 * ApplySourceNatByRuleSet re-runs the same cases in the same order and applies the first that
 * matches. Cases 1.1 and 2.1 rewrite the firewall rule in place, while 2.2 and 2.3 edit a clone
 * and pass it to InsertNatPolicy. Applying a case registers IP pools for the translated source in
 * the shared tuning base and can create host or range address objects there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalneTec.Utils;
using NLog;
namespace DalneTec.Model.Tuning
{
    /// <summary>
    /// Pairs one NAT rule (natRule) with one firewall policy (fwRule) for its lifetime; every check
    /// and apply method reads these two fields, and the 1.1 and 2.1 apply methods change fwRule
    /// directly.
    /// </summary>
    public class SWSourceRuleNatHelper : SWRuleNatHelper
    {
        /// <summary>
        /// Base must be a NATTuningSonicwall: for any other type the as-cast gives null and the
        /// SWNatMergeDepth lookup below throws.
        /// </summary>
        public SWSourceRuleNatHelper(SWRuleNat nat , PolicyOrg policy , NATTuningBase Base)
        {
            natRule = nat;
            fwRule = policy;
            natBase = Base as NATTuningSonicwall;
            // Initialization
            listNatPolicy = new List<PolicyOrg>();
            natMergeDepth = natBase.SWNatMergeDepth[NATType.SonicwallRule];
        }

        /// <summary>
        /// Case 1.1 matches only when the firewall rule has exactly one source, one destination and
        /// one service, and each equals the NAT rule's original value.
        /// </summary>
        private bool SourceRuleNat_Policy_1_1()
        {
            if (natBase.SWNatHelperOption[SonicWALLNATHelper.SonicWALLSourceRule].Contains("1.1"))
            {
                // Count == 1 together with Contains means the list holds that name and nothing
                // else, so a rule with sources ["a","b"] fails even when the NAT source is "a".
                bool bIsSameSrc = (fwRule.listSrcAddr.Count == 1 && fwRule.listSrcAddr.Contains(natRule.SrcOrigAddr));
                bool bIsSameDst = (fwRule.listDstAddr.Count == 1 && fwRule.listDstAddr.Contains(natRule.DstOrigAddr));
                bool bIsSameSvc = (fwRule.listService.Count == 1 && fwRule.listService.Contains(natRule.OrigService));
                if (bIsSameSrc && bIsSameDst && bIsSameSvc)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Case 2.1 needs the firewall rule's single source to equal the NAT source, the NAT
        /// destination to be "all", and CheckServiceName to accept the service.
        /// </summary>
        private bool SourceRuleNat_Policy_2_1()
        {
            if (natBase.SWNatHelperOption[SonicWALLNATHelper.SonicWALLSourceRule].Contains("2.1"))
            {
                // Restricted address matching turns off this looser case, so only the exact case
                // 1.1 can match.
                if (ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch)
                {
                    return false;
                }
                bool bIsSameSrc = (fwRule.listSrcAddr.Count == 1 && fwRule.listSrcAddr.Contains(natRule.SrcOrigAddr));
                bool bIsDstAny = (natRule.DstOrigAddr.Equals("all"));
                bool bIsSameSvc = CheckServiceName();
                if (bIsSameSrc && bIsDstAny && bIsSameSvc)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Same as case 2.1, except that the source test is left to CheckAddressName instead of
        /// requiring one identical name.
        /// </summary>
        private bool SourceRuleNat_Policy_2_2()
        {
             if (natBase.SWNatHelperOption[SonicWALLNATHelper.SonicWALLSourceRule].Contains("2.2"))
             {
                 if (ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch)
                 {
                     return false;
                 }
                 bool bIsSameSrc = CheckAddressName(natRule.SrcOrigAddr, fwRule.listSrcAddr);
                 bool bIsDstAny = (natRule.DstOrigAddr.Equals("all"));
                 bool bIsSameSvc = CheckServiceName();
                 if (bIsSameSrc && bIsDstAny && bIsSameSvc)
                 {
                     return true;
                 }
             }
            return false;
        }

        private bool SourceRuleNat_Policy_2_3()
        {
            // This gate reads option "2.3", so case 2.3 is switched on by its own option.
            if (natBase.SWNatHelperOption[SonicWALLNATHelper.SonicWALLSourceRule].Contains("2.3"))
            {
                if (ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch)
                {
                    return false;
                }
                // Case 2.3 looks only at the firewall rule: its source and destination lists must
                // include "all" and its services "ANY"; the NAT rule's own fields are not
                // compared.
                bool bIsSrcAny = (fwRule.listSrcAddr.Contains("all"));
                bool bIsDstAny = (fwRule.listDstAddr.Contains("all"));
                bool bIsSvcAny = (fwRule.listService.Contains("ANY"));
                if(bIsSrcAny && bIsDstAny && bIsSvcAny)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns false without trying any case unless both interface checks pass; otherwise the
        /// first case that holds wins.
        /// </summary>
        public override bool CheckOverlap()
        {
            // Only the first source and first destination interface of the firewall rule are
            // compared.
            bool arg1 = CheckInterface( natRule.FromIF, fwRule.listSrcIntf[0]);
            bool arg2 = CheckInterface( natRule.ToIF, fwRule.listDstIntf[0]);
            if (arg1 == false || arg2 == false)
            {
                return false;
            }
            bool bRet = SourceRuleNat_Policy_1_1();
            if (bRet == true)
            {
                return true;
            }
            bRet = SourceRuleNat_Policy_2_1();
            if (bRet == true)
            {
                return true;
            }

            bRet = SourceRuleNat_Policy_2_2();
            if (bRet == true)
            {
                return true;
            }

            bRet = SourceRuleNat_Policy_2_3();
            if (bRet == true)
            {
                return true;
            }

            return false;
        }

        public void GenerateIPPool(PolicyOrg natpolicy)
        {
            if (natpolicy.listPoolName == null)
            {
                natpolicy.listPoolName = new List<string>();
            }

            List<string> listAddress = natBase._FWAddressCollections.GetRangeFormatAddress(natRule.SrcTransAddr);
            foreach (string straddr in listAddress)
            {
                string[] straddrSplit = straddr.Split(new char[]
				{
					'-'
				});
                // Entries that do not split into exactly two parts are skipped.
                if (straddrSplit.Length == 2)
                {
                    IPPool ipPool = new IPPool();
                    ipPool.Type = "overload";
                    if (straddrSplit[0].Equals(straddrSplit[1]))
                    {
                        ipPool.Name = "ippool-" + straddrSplit[0];
                        ipPool.StartIP = straddrSplit[0];
                        ipPool.EndIP = straddrSplit[0];
                    }
                    else
                    {
                        ipPool.Name = "ippool-" + straddr;
                        ipPool.StartIP = straddrSplit[0];
                        ipPool.EndIP = straddrSplit[1];
                    }
                    // The pool is registered with the tuning base on every pass; the name test
                    // below only guards the policy's own pool list.
                    natBase.InsertNatIPPool(ipPool.Name, ipPool);
                    // A name is listed once, and the NAT type update runs only when a new name is
                    // added.
                    if (natpolicy.listPoolName.Count == 0 || !natpolicy.listPoolName.Contains(ipPool.Name))
                    {
                        natpolicy.listPoolName.Add(ipPool.Name);
                        natpolicy.UpdateNATType(true, false, SNATType.IPPool);
                    }        
                }
            }
        }
        public string GenerateAddressRange(string strRange)
        {
            string strAddrName = "";
            string[] arrRange = strRange.Split(new char[] { '-' });
            if (arrRange.Length == 2)
            {
                if (arrRange[0] == arrRange[1])
                {
                    Address ipRange = new Address();
                    ipRange.Name = "h-" + arrRange[0];
                    ipRange.IP = arrRange[0];
                    ipRange.Netmask = "255.255.255.255";
                    natBase.InsertNatAddressIP(ipRange.Name, ipRange);
                    strAddrName = ipRange.Name;
                }
                else
                {
                    AddressRange ipRange = new AddressRange();
                    ipRange.Name = "range-" + strRange;
                    ipRange.IPStart = arrRange[0];
                    ipRange.IPEnd = arrRange[1];
                    natBase.InsertNatAddressRange(ipRange.Name, ipRange);
                    strAddrName = ipRange.Name;
                }
            }
            return strAddrName;
        }
        /// <summary>
        /// True when the NAT address and the policy addresses overlap so that one side wholly
        /// contains the other; bUseNatAddr then says which side to keep (true for the NAT address,
        /// false for the policy addresses).
        /// </summary>
        public bool CheckAddressFullInclusive(string strAddr, List<string> listPolicyAddr , out bool bUseNatAddr)
        {
            // Defaults to true, so every false return also leaves it true.
            bUseNatAddr = true;
            // Convert nat Addr to rang list
            List<string> listNatRange = natBase._FWAddressCollections.GetRangeFormatAddress(strAddr);
            List<string> listPolicyRange = new List<string>() ;
            foreach (string strAddPolicy in listPolicyAddr)
            {
                List<string> listSubRange = natBase._FWAddressCollections.GetRangeFormatAddress(strAddPolicy);
                listPolicyRange.AddRange(listSubRange);
            }

            // Both sides are first reduced to range strings so that addresses of different kinds
            // can be compared.
            List<string> listRangeOverlap = TuningUtil.GetListRangeOverlap(listNatRange, listPolicyRange, true);
            // If no overlapping exist , then return;
            if (listRangeOverlap.Count == 0)
            {
                return false ;
            }
            // If overlapping exist , then check whether overlapping is full inclusive
            if (listRangeOverlap.Count == 1)
            {
                // If policy addr is single = nat addr
                if (listNatRange[0] == listRangeOverlap[0])
                {
                    // use nat addr , discard policy addr 
                    bUseNatAddr = true;
                    // One overlap equal to the NAT address's first range means that range lies
                    // inside the policy addresses, so the narrower NAT address is kept.
                    return true;
                }
                else if (listPolicyRange.Count == 1 && listPolicyRange[0] == listRangeOverlap[0])
                {
                  
                    // use policy addr , discard nat addr
                    bUseNatAddr = false;
                    // When the policy side is a single range and the overlap equals it, the policy
                    // address lies inside the NAT address and is kept instead.
                    return true;
                }
            }
            else if (listRangeOverlap.Count > 1 )
            {
                // Merge overlap range list
                List<string> listOverlapMerged = TuningUtil.MergeListRangeOverlap(listRangeOverlap);
                // With several overlaps, they are merged and each merged range is tested against
                // the NAT range.
                if (listOverlapMerged.Count > 0)
                {
                    foreach (string range in listOverlapMerged)
                    {
                        // Only the first range of the NAT address is compared; its overlap with a
                        // merged range equals itself when the merged range contains it.
                        string overlapString = TuningUtil.GetRangeOverlap(range, listNatRange[0], true);
                        // If range equal to nat addr
                        if (listNatRange[0].Equals(overlapString))
                        {
                            // use nat addr
                            bUseNatAddr = true;
                            return true;
                        }
                    }
                }
                // When the overlap names cover as many entries as the policy ranges, each policy
                // range sits inside the NAT address, so the policy addresses are kept.
                List<string> listAddrOverlap = TuningUtil.GetListNameOverlap(listPolicyRange, listRangeOverlap);
                // If rang overlap exactly equal to policy addr
                if (listAddrOverlap.Count == listPolicyRange.Count)
                {
                    // use policy addr , discard nat addr
                    bUseNatAddr = false;
                    return true;
                }
            }

            // Overlap exists but no side is wholly contained; callers fall back to the partial
            // overlap check.
            return false;
        }
        /// <summary>
        /// True when any range of the NAT address overlaps any range of the policy addresses; in
        /// CalculateAddressContent it runs only after full inclusion failed, so true there means
        /// partial overlap.
        /// </summary>
        public bool CheckAddressPartialOverlap(string strAddr, List<string> listPolicyAddr)
        {
            // Convert nat Addr to rang list
            List<string> listNatRange = natBase._FWAddressCollections.GetRangeFormatAddress(strAddr);

            List<string> listPolicyRange = new List<string>();
            foreach (string strAddPolicy in listPolicyAddr)
            {
                List<string> listSubRange = natBase._FWAddressCollections.GetRangeFormatAddress(strAddPolicy);
                listPolicyRange.AddRange(listSubRange);
            }

            List<string> listAddrOverlap = TuningUtil.GetListRangeOverlap(listNatRange, listPolicyRange, true);
            if (listAddrOverlap.Count == 0)
            {
                // no overlapping
                return false;
            }
            // have overlapping
            return true;
        }
        /// <summary>
        /// Builds the address names to use for each NAT address against the policy addresses: full
        /// inclusion keeps the contained side, partial overlap keeps or creates objects for the
        /// overlapping ranges, and no overlap contributes nothing.
        /// </summary>
        public List<string> CalculateAddressContent(List<string> listNatAddr, List<string> listPolicyAddr)
        {
            bool bUseNatAddrOrPolicyAddr = true;
            List<string> listAddress = new List<string>();
            // Foreach nat addr
            foreach (string strAddr in listNatAddr)
            {
                // Reset for every NAT address, since the out value of the previous pass must not
                // carry over.
                bUseNatAddrOrPolicyAddr = true ;
                if (CheckAddressFullInclusive(strAddr, listPolicyAddr, out bUseNatAddrOrPolicyAddr))
                {
                    string strJoinPolicyAddr = string.Join(",", listPolicyAddr.ToArray());
                    ConverterManager.Instance.CurrentLogger.Debug("Detect address full inclusive between nat address " + strAddr + " and policy address " + strJoinPolicyAddr);
                    if (bUseNatAddrOrPolicyAddr)
                    {
                        listAddress.Add(strAddr);
                    }
                    else
                    {
                        // All policy addresses are added, once for each NAT address that contains
                        // them.
                        listAddress.AddRange(listPolicyAddr);
                    }
                }
                else if (CheckAddressPartialOverlap(strAddr, listPolicyAddr))
                {
                    string strJoinPolicyAddr = string.Join(",", listPolicyAddr.ToArray());
                    ConverterManager.Instance.CurrentLogger.Debug("Detect address partial overlap between nat address " + strAddr + " and policy address " + strJoinPolicyAddr);
                    // Convert nat addr to rang list
                    List<string> listNatRange = natBase._FWAddressCollections.GetRangeFormatAddress(strAddr);

                    // Maps each policy range back to the policy address name it came from; when
                    // two names give the same range, the first name is kept.
                    Dictionary<string, string> dictAddrMap = new Dictionary<string, string>();
                    List<string> listPolicyRange = new List<string>();
                    foreach (string strAddPolicy in listPolicyAddr)
                    {
                        // Convert policy addr to rang list
                        List<string> listSubRange = natBase._FWAddressCollections.GetRangeFormatAddress(strAddPolicy);
                        // Build range to policy addr name mapping
                        foreach (string strRange in listSubRange)
                        {
                            if (!dictAddrMap.ContainsKey(strRange))
                            {
                                dictAddrMap.Add(strRange, strAddPolicy);
                            }
                            listPolicyRange.Add(strRange);
                        }
                    }

                    // Overlap is recomputed here because the earlier check returns only a bool.
                    List<string> listRangeOverlap = TuningUtil.GetListRangeOverlap(listNatRange, listPolicyRange, true);
                    // If there have overlap
                    if (listRangeOverlap.Count > 0)
                    {
                        // foreach each overlap
                        foreach (string range in listRangeOverlap)
                        {
                            // If overlap address is policy address
                            if (dictAddrMap.ContainsKey(range))
                            {
                                // use policy addr
                                listAddress.Add(dictAddrMap[range]);
                            }
                            else
                            {
                                string strGenAddr = GenerateAddressRange(range);
                                listAddress.Add(strGenAddr);
                            }
                        }
                    }
                }
                else
                {
                    // Non-overlapping NAT addresses are only logged; they add nothing to the
                    // result.
                    string strJoinPolicyAddr = string.Join(",", listPolicyAddr.ToArray());
                    ConverterManager.Instance.CurrentLogger.Debug("Detect address no overlap between nat address " + strAddr + " and policy address " + strJoinPolicyAddr);
                }
            }
            // The list is not de-duplicated, so a name can appear more than once when several NAT
            // addresses resolve to it.
            return listAddress;
        }
        /// <summary>
        /// Narrows the firewall rule's source list to what the NAT original source covers, working
        /// on flattened member names.
        /// </summary>
        public List<string> CalculateAddress(string NatSrcAddr, List<string> listSrcAddr)
        {
            List<string> listAddress = new List<string>();
            List<string> listAddrs1 = new List<string>();
            List<string> listAddrs2 = new List<string>();
            bool isSrcAny = false;
            //find all names
            foreach (string text in listSrcAddr)
            {
                // An "all" source means the NAT source is taken as is and the other entries are
                // ignored, even those already flattened.
                if (text.Equals("all"))
                {
                    listAddress.Add(NatSrcAddr);
                    isSrcAny = true;
                    break;
                }
                // Group names are flattened into their member names before comparison.
                listAddrs1.AddRange(natBase._FWAddressCollections.FlatAddress(text));
            }
            if(isSrcAny)
            {
                return listAddress;
            }

            // The NAT source is flattened the same way so both sides compare by member name.
            listAddrs2.AddRange(natBase._FWAddressCollections.FlatAddress(NatSrcAddr));
            //find the overlapping names
            listAddress = TuningUtil.GetListNameOverlap(listAddrs1, listAddrs2);
            //find the non-overlapping names
            if (listAddress.Count > 0)
            {
                // Names the overlap does not report are collected so they can still be matched by
                // range below.
                List<string> listAddrNonOverlaps = new List<string>();
                foreach (string text in listAddrs1)
                {
                    if (!listAddress.Contains(text))
                    {
                        listAddrNonOverlaps.Add(text);
                    }
                }
                if (listAddrNonOverlaps.Count > 0)
                {
                    // The flattened NAT names take the NAT role and the leftover policy names the
                    // policy role, so those names are kept only where their ranges overlap the NAT
                    // ones.
                    List<string> listAddr = CalculateAddressContent(listAddrs2, listAddrNonOverlaps);
                    if (listAddr.Count > 0)
                    {
                        listAddress.AddRange(listAddr);
                    }
                }
            }
            else
            {
                //All source address objects are non-overlapping
                List<string> listAddr = CalculateAddressContent(listAddrs2, listAddrs1);
                // With no shared names, the whole flattened source list is matched by range.
                if (listAddr.Count > 0)
                {
                    listAddress.AddRange(listAddr);
                }
            }
            return listAddress;
        }

        /// <summary>
        /// Applies case 1.1 by editing fwRule itself: adds IP pools for the translated source,
        /// clears bFixedPort and replaces the comment with the NAT rule's comment; nothing is added
        /// to listNatPolicy.
        /// </summary>
        public bool ApplySourceExactly_1_1(string package)
        {
            bool bRet = SourceRuleNat_Policy_1_1();
            if (bRet == true)
            {
                GenerateIPPool(fwRule);
                fwRule.bFixedPort = false;
                fwRule.strComment = natRule.Comment;
                // Gen logging information
                if (!string.IsNullOrEmpty(natRule.AutoGenComment))
                {
                    // The first NAT adds " applied by X" and later ones " and Y", e.g. "Rule 5"
                    // becomes "Rule 5 applied by NAT 3", then "Rule 5 applied by NAT 3 and NAT 7".
                    if (fwRule.strAutoGenComment.Contains("applied by"))
                    {
                        fwRule.strAutoGenComment = fwRule.strAutoGenComment + " and " + natRule.AutoGenComment;
                    }
                    else
                    {
                        fwRule.strAutoGenComment = fwRule.strAutoGenComment + " applied by " + natRule.AutoGenComment;
                    }
                    // The generated comment list is reduced to the single updated text.
                    if (fwRule.listGenComment != null)
                    {
                        fwRule.listGenComment.Clear();
                        fwRule.listGenComment.Add(fwRule.strAutoGenComment);
                    }
                }
            }
            return bRet;
        }

        /// <summary>
        /// Same in-place edit as case 1.1, applied when case 2.1 holds.
        /// </summary>
        public bool ApplySourceExactly_2_1(string package)
        {
            bool bRet = SourceRuleNat_Policy_2_1();
            if (bRet == true)
            {
                GenerateIPPool(fwRule);
                fwRule.bFixedPort = false;
                fwRule.strComment = natRule.Comment;
                // Gen logging information
                if (!string.IsNullOrEmpty(natRule.AutoGenComment))
                {
                    if (fwRule.strAutoGenComment.Contains("applied by"))
                    {
                        fwRule.strAutoGenComment = fwRule.strAutoGenComment + " and " + natRule.AutoGenComment;
                    }
                    else
                    {
                        fwRule.strAutoGenComment = fwRule.strAutoGenComment + " applied by " + natRule.AutoGenComment;
                    }
                    if (fwRule.listGenComment != null)
                    {
                        fwRule.listGenComment.Clear();
                        fwRule.listGenComment.Add(fwRule.strAutoGenComment);
                    }
                }
            }
            return bRet;
        }

        /// <summary>
        /// Applies case 2.2 to a clone, so fwRule itself keeps its original sources and comments.
        /// </summary>
        public bool ApplySourceExactly_2_2(string package)
        {
            bool bRet = SourceRuleNat_Policy_2_2();
            if (bRet == true)
            {
                PolicyOrg natPolicy = new PolicyOrg();
                natPolicy = fwRule.Clone();
                // Only the source list is narrowed; destination and services stay as cloned.
                natPolicy.listSrcAddr = this.CalculateAddress(natRule.SrcOrigAddr, fwRule.listSrcAddr);
                GenerateIPPool(natPolicy);
                natPolicy.bFixedPort = false;
                natPolicy.strComment = natRule.Comment;
                // Gen logging information
                if (!string.IsNullOrEmpty(natRule.AutoGenComment))
                {
                    if (natPolicy.strAutoGenComment.Contains("applied by"))
                    {
                        natPolicy.strAutoGenComment = natPolicy.strAutoGenComment + " and " + natRule.AutoGenComment;
                    }
                    else
                    {
                        natPolicy.strAutoGenComment = natPolicy.strAutoGenComment + " applied by " + natRule.AutoGenComment;
                    }
                    if (natPolicy.listGenComment != null)
                    {
                        natPolicy.listGenComment.Clear();
                        natPolicy.listGenComment.Add(natPolicy.strAutoGenComment);
                    }
                }
                // The edited clone is handed to InsertNatPolicy keyed by the package and the
                // firewall rule's original name.
                InsertNatPolicy(package, fwRule.strOrigName, natPolicy);
            }
            return bRet;
        }
  
        /// <summary>
        /// Applies case 2.3 to a clone, copying the NAT rule's original source, destination and
        /// service over the clone's wildcard entries where the NAT values are not wildcards
        /// themselves.
        /// </summary>
        public bool ApplySourceExactly_2_3(string package)
        {
            bool bRet = SourceRuleNat_Policy_2_3();
            if (bRet == true)
            {
                PolicyOrg natPolicy = new PolicyOrg();
                natPolicy = fwRule.Clone();
                if(!natRule.SrcOrigAddr.Equals("all"))
                {
                    // Only the first entry is overwritten; any other entries in the list stay.
                    natPolicy.listSrcAddr[0] = natRule.SrcOrigAddr; 
                }
                if (!natRule.DstOrigAddr.Equals("all"))
                {
                    natPolicy.listDstAddr[0] = natRule.DstOrigAddr; 
                }
                if (!natRule.OrigService.Equals("ANY"))
                {
                     natPolicy.listService[0] = natRule.OrigService;               
                }
                GenerateIPPool(natPolicy);
                natPolicy.bFixedPort = false;
                natPolicy.strComment = natRule.Comment;
                // Gen logging information
                if (!string.IsNullOrEmpty(natRule.AutoGenComment))
                {
                    if (natPolicy.strAutoGenComment.Contains("applied by"))
                    {
                        natPolicy.strAutoGenComment = natPolicy.strAutoGenComment + " and " + natRule.AutoGenComment;
                    }
                    else
                    {
                        natPolicy.strAutoGenComment = natPolicy.strAutoGenComment + " applied by " + natRule.AutoGenComment;
                    }
                    if (natPolicy.listGenComment != null)
                    {
                        natPolicy.listGenComment.Clear();
                        natPolicy.listGenComment.Add(natPolicy.strAutoGenComment);
                    }
                }
                InsertNatPolicy(package, fwRule.strOrigName, natPolicy);
            }
            return bRet;
        }
                
        /// <summary>
        /// Tries the apply methods in the order 1.1, 2.1, 2.2, 2.3 and stops at the first that
        /// applies. Each re-checks its own case, but none repeats the interface check made in
        /// CheckOverlap.
        /// </summary>
        public List<PolicyOrg> ApplySourceNatByRuleSet(string package)
        {
            try
            {
                bool bRet = ApplySourceExactly_1_1(package);
                if (bRet == true)
                {
                    return listNatPolicy;
                }
                else
                {
                    bRet = ApplySourceExactly_2_1(package);
                    if (bRet == true)
                    {
                        return listNatPolicy;
                    }
                    bRet = ApplySourceExactly_2_2(package);
                    if (bRet == true)
                    {
                        return listNatPolicy;
                    }
                    bRet = ApplySourceExactly_2_3(package);
                    if (bRet == true)
                    {
                        return listNatPolicy;
                    }
                }
                // When no case applies, the list is returned as it was; after 1.1 or 2.1 the
                // change lives in fwRule, not in this list.
                return listNatPolicy;
            }
            catch (Exception ex)
            {
                // The error is logged and then passed on to the caller.
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + ex.Message);
                throw ex;
            }
        }
    }
}
