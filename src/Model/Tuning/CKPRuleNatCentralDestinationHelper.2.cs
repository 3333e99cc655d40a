/*
 * Merges one destination NAT rule into one firewall policy by trying an ordered ladder of match
 * cases: first single-object matches, then name matches, then content matches, which run only at
 * Content depth. CheckOverlap only reports whether a case holds. ApplyDestinationNatByRuleSet runs
 * the Apply methods in the same order; each one re-checks its own case, makes sure the NAT rule
 * has a VIP name, and then either rewrites fwRule's destination to the translated address or
 * clones fwRule with that destination for InsertNatPolicy. The address helpers compare
 * range-expanded addresses to pick source names for clones, and register new host or range objects
 * in natBase when needed.
 */
using DalneTec.Model.Base;
using DalneTec.Model.Specific;
using DalneTec.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DalneTec.Model.Tuning
{
    public class CKPRuleNatCentralDestinationHelper : CKPRuleNatHelper
    {
        /// <summary>
        /// Binds the helper to one NAT rule and one policy. Base must be a NATTuningCheckpoint,
        /// because the as-cast otherwise leaves natBase null and the depth lookup below
        /// dereferences it. listNatPolicy starts empty for every new helper.
        /// </summary>
        public CKPRuleNatCentralDestinationHelper(CKPRuleNat nat, PolicyOrg policy, NATTuningBase Base)
        {
            natRule = nat;
            fwRule = policy;
            natBase = Base as NATTuningCheckpoint;
            listNatPolicy = new List<PolicyOrg>();
            // The merge depth comes from the CheckpointRule entry. Null disables merging, Name
            // allows cases 1_1 through 2_4, and Content adds cases 2_5, 2_6 and 3_1.
            natMergeDepth = natBase.CKPNatMergeDepth[NATType.CheckpointRule];
        }

        #region no nat merge

        //no nat merge
        #region destination

        //1:1 1:1 1:1
        private bool DestinationRuleNat_Policy_1_1()
        {
            // This is the strictest case: each policy column must hold exactly one entry, and that
            // entry must be the NAT rule's original object. For example, listSrcAddr {"A"} with
            // SrcOrigAddr "A" passes, while {"A","B"} fails on the count even though it contains
            // "A". Matching is by name and is case-sensitive.
            bool bCond1 = fwRule.listSrcAddr.Contains(natRule.SrcOrigAddr) && fwRule.listSrcAddr.Count == 1;
            bool bCond2 = fwRule.listDstAddr.Contains(natRule.DstOrigAddr) && fwRule.listDstAddr.Count == 1;
            bool bCond3 = fwRule.listService.Contains(natRule.OrigService) && fwRule.listService.Count == 1;

            if (bCond1 && bCond2 && bCond3)
            {
                return true;
            }

            return false;
        }

        //1:1 1:1 any
        private bool DestinationRuleNat_Policy_2_1()
        {
            bool bCond1 = fwRule.listSrcAddr.Contains(natRule.SrcOrigAddr) && fwRule.listSrcAddr.Count == 1;
            bool bCond2 = fwRule.listDstAddr.Contains(natRule.DstOrigAddr) && fwRule.listDstAddr.Count == 1;
            // Source and destination stay single-object matches, but the service column passes
            // when the policy lists "ANY", when the NAT rule's service is "Any", or when
            // CheckServiceName accepts it. The policy side is tested with upper-case "ANY" and the
            // NAT side with "Any". List.Contains and string.Equals compare case-sensitively, so
            // each literal must match its own side exactly.
            bool bCond3 = fwRule.listService.Contains("ANY") || natRule.OrigService.Equals("Any") || CheckServiceName();
            
            if (bCond1 && bCond2 && bCond3)
            {
                return true;
            }

            return false;
        }

        //any 1:1 any
        private bool DestinationRuleNat_Policy_2_2()
        {
            // The source passes when the policy source contains "all" or the NAT source is "Any";
            // the policy side uses "all" here, while the service test uses "ANY". Only the
            // destination still needs the single-object match.
            bool bCond1 = fwRule.listSrcAddr.Contains("all") || natRule.SrcOrigAddr.Equals("Any");
            bool bCond2 = fwRule.listDstAddr.Contains(natRule.DstOrigAddr) && fwRule.listDstAddr.Count == 1;
            bool bCond3 = fwRule.listService.Contains("ANY") || natRule.OrigService.Equals("Any") || CheckServiceName();
            
            if (bCond1 && bCond2 && bCond3)
            {
                return true;
            }

            return false;
        }

        //any 1:N any
        private bool DestinationRuleNat_Policy_2_3()
        {
            bool bCond1 = fwRule.listSrcAddr.Contains("all") || natRule.SrcOrigAddr.Equals("Any");
            // The destination is tested with CheckAddressName instead of the single-member test of
            // case 2_2. A policy whose destination list holds more than the NAT object can
            // therefore still qualify, as far as CheckAddressName accepts it.
            bool bCond2 = CheckAddressName(natRule.DstOrigAddr, fwRule.listDstAddr);
            bool bCond3 = fwRule.listService.Contains("ANY") || natRule.OrigService.Equals("Any") || CheckServiceName();
            
            if (bCond1 && bCond2 && bCond3)
            {
                return true;
            }

            return false;
        }

        //1:N 1:N any
        private bool DestinationRuleNat_Policy_2_4()
        {
            // Both source and destination go through CheckAddressName. Here the NAT source must
            // relate to the policy source by name, rather than either side being "all" or "Any".
            bool bCond1 = CheckAddressName(natRule.SrcOrigAddr, fwRule.listSrcAddr);
            bool bCond2 = CheckAddressName(natRule.DstOrigAddr, fwRule.listDstAddr);
            bool bCond3 = fwRule.listService.Contains("ANY") || natRule.OrigService.Equals("Any") || CheckServiceName();
           
            if (bCond1 && bCond2 && bCond3)
            {
                return true;
            }

            return false;
        }

        //content 1:N any
        private bool DestinationRuleNat_Policy_2_5()
        {
            // The source is compared by CheckAddressContent and the destination by name. This case
            // and the next two are tried only at Content depth, after every name-based case has
            // failed.
            bool bCond1 = CheckAddressContent(natRule.SrcOrigAddr, fwRule.listSrcAddr);
            bool bCond2 = CheckAddressName(natRule.DstOrigAddr, fwRule.listDstAddr);
            bool bCond3 = fwRule.listService.Contains("ANY") || natRule.OrigService.Equals("Any") || CheckServiceName();
           
            if (bCond1 && bCond2 && bCond3)
            {
                return true;
            }

            return false;
        }

        //1:N content any
        private bool DestinationRuleNat_Policy_2_6()
        {
            // This mirrors case 2_5: the source is matched by name and the destination by content.
            bool bCond1 = CheckAddressName(natRule.SrcOrigAddr, fwRule.listSrcAddr);
            bool bCond2 = CheckAddressContent(natRule.DstOrigAddr, fwRule.listDstAddr);
            bool bCond3 = fwRule.listService.Contains("ANY") || natRule.OrigService.Equals("Any") || CheckServiceName();
           
            if (bCond1 && bCond2 && bCond3)
            {
                return true;
            }

            return false;
        }

        //content content any
        private bool DestinationRuleNat_Policy_3_1()
        {
            // This is the loosest case: both address columns are compared by content, with the
            // usual any-service test.
            bool bCond1 = CheckAddressContent(natRule.SrcOrigAddr, fwRule.listSrcAddr);
            bool bCond2 = CheckAddressContent(natRule.DstOrigAddr, fwRule.listDstAddr);
            bool bCond3 = fwRule.listService.Contains("ANY") || natRule.OrigService.Equals("Any") || CheckServiceName();
           
            if (bCond1 && bCond2 && bCond3)
            {
                return true;
            }

            return false;
        }
        #endregion

        public override bool CheckOverlap()
        {
            // With merging disabled, no policy is reported as overlapping, whatever its addresses.
            if (natMergeDepth == NATMergeDepth.Null)
            {
                return false;
            }
            // A policy whose destination is "all" would match any specific NAT destination. When
            // the job's RestrictedAddressMatch flag is set, such a pairing is reported as no
            // overlap before any case is tried. A NAT destination of "Any" skips this guard.
            if(fwRule.listDstAddr.Contains("all") && natRule.DstOrigAddr != "Any")
            {
                bool RestrictedAddrsReg =
                ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch;

                if(RestrictedAddrsReg)
                {
                    return false;
                }
            }

            // Cases are tried from strictest to loosest, and the first that holds returns true.
            // The order is the same as in ApplyDestinationNatByRuleSet, which has no
            // RestrictedAddressMatch guard.
            if (natMergeDepth == NATMergeDepth.Name || natMergeDepth == NATMergeDepth.Content)
            {
                bool ret = DestinationRuleNat_Policy_1_1();
                if (ret)
                {
                    return true;
                }
                ret = DestinationRuleNat_Policy_2_1();
                if (ret)
                {
                    return true;
                }
                ret = DestinationRuleNat_Policy_2_2();
                if (ret)
                {
                    return true;
                }
                ret = DestinationRuleNat_Policy_2_3();
                if (ret)
                {
                    return true;
                }
                ret = DestinationRuleNat_Policy_2_4();
                if (ret)
                {
                    return true;
                }

                // The content-based cases extend the ladder only at Content depth.
                if (natMergeDepth == NATMergeDepth.Content)
                {
                    ret = DestinationRuleNat_Policy_2_5();
                    if (ret)
                    {
                        return true;
                    }

                    ret = DestinationRuleNat_Policy_2_6();
                    if (ret)
                    {
                        return true;
                    }

                    ret = DestinationRuleNat_Policy_3_1();
                    if (ret)
                    {
                        return true;
                    }
                }
            }
            // No case matching, or a depth other than Name or Content, means no overlap.
            return false;
        }

        #region address ranges address set address md address
        public string GenerateAddressRange(string strRange)
        {
            string strRangeName = "";
            string[] arryIps = strRange.Split(new char[] { '-' });

            if (arryIps.Length == 2)
            {
                // Equal endpoints describe one IP, so a single host object is made instead of a
                // one-address range.
                if (arryIps[0] == arryIps[1])
                {
                    Address newAddr = new Address();
                    newAddr.Name = "h-" + arryIps[0];
                    newAddr.IP = arryIps[0];
                    newAddr.Netmask = "255.255.255.255";
                    // The name is derived only from the IP text, so repeated calls with the same
                    // range produce the same name.
                    natBase.InsertNatAddressIP(newAddr.Name, newAddr);
                    strRangeName = newAddr.Name;
                }
                else
                {
                    AddressRange newAddrRange = new AddressRange();
                    newAddrRange.Name = "range-" + strRange;
                    newAddrRange.IPStart = arryIps[0];
                    newAddrRange.IPEnd = arryIps[1];
                    natBase.InsertNatAddressRange(newAddrRange.Name, newAddrRange);

                    strRangeName = newAddrRange.Name;
                }
            }

            return strRangeName;
        }

        /// <summary>
        /// Reports whether one side's ranges are wholly covered by the overlap with the other side.
        /// On a true result, bUseNatAddr says which side to keep: true keeps the NAT address, false
        /// keeps the policy addresses. Both sides are expanded with GetRangeFormatAddress, and the
        /// ranges of every policy object are concatenated into one list.
        /// </summary>
        public bool CheckAddressFullInclusive(string strAddr, List<string> listPolicyAddr, out bool bUseNatAddr)
        {
            // The out value defaults to true, so it is also true on every false return.
            // CalculateAddressContent reads it only after a true result.
            bUseNatAddr = true;

            //bUseNatAddr: use nat address (true) or listPolicyAddr (false)
            List<string> listNatAddrs = natBase._FWAddressCollections.GetRangeFormatAddress(strAddr);
            List<string> listPolicyAddrs = new List<string>();
            foreach (string strAddrPolicy in listPolicyAddr)
            {
                List<string> listAddrs = natBase._FWAddressCollections.GetRangeFormatAddress(strAddrPolicy);
                listPolicyAddrs.AddRange(listAddrs);
            }

            // With no shared range the two addresses are disjoint, so neither can include the
            // other.
            List<string> listOverlap = TuningUtil.GetListRangeOverlap(listNatAddrs, listPolicyAddrs, true);
            if (listOverlap.Count == 0)
            {
                return false;
            }

            // A single overlap is first compared with the first NAT range; if they are equal, the
            // NAT address lies inside the policy. Otherwise, when the policy expands to exactly
            // one range and that range is the overlap, the policy lies inside the NAT address. A
            // single overlap that equals neither falls through to the final false.
            if (listOverlap.Count == 1)
            {
                // Only the first NAT range is compared, so a NAT address that expands to several
                // ranges is judged here by its first one.
                if (listNatAddrs[0] == listOverlap[0])
                {
                    bUseNatAddr = true;
                    return true;
                }
                else if (listPolicyAddrs.Count == 1 && listPolicyAddrs[0] == listOverlap[0])
                {
                    bUseNatAddr = false;
                    return true;
                }
            }

            if (listOverlap.Count > 1)
            {
                // Several overlaps are first passed through MergeListRangeOverlap. Each merged
                // range is then intersected with the first NAT range, and if any intersection
                // equals that range, the NAT address is covered.
                List<string> listMerge = TuningUtil.MergeListRangeOverlap(listOverlap);
                if (listMerge.Count > 0)
                {
                    foreach (string strRange in listMerge)
                    {
                        string strFindOverlap = TuningUtil.GetRangeOverlap(strRange, listNatAddrs[0], true);
                        if (listNatAddrs[0].Equals(strFindOverlap))
                        {
                            bUseNatAddr = true;
                            return true;
                        }
                    }
                }
                
                //Policy Address could merge and revise orginal
                List<string> listOverlayNames = TuningUtil.GetListNameOverlap(listPolicyAddrs, listOverlap);
                // Otherwise, the policy side counts as covered only when GetListNameOverlap
                // returns as many entries as the policy has ranges.
                if (listOverlayNames.Count == listPolicyAddrs.Count)
                {
                    bUseNatAddr = false;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns true when the expanded NAT address and the combined expanded policy addresses
        /// share at least one range. CalculateAddressContent calls it only after
        /// CheckAddressFullInclusive has failed, so true here means a partial overlap.
        /// </summary>
        public bool CheckAddressPartialOverlap(string strAddr, List<string> listPolicyAddr)
        {
            List<string> listNatAddrs = natBase._FWAddressCollections.GetRangeFormatAddress(strAddr);
            List<string> listPolicyAddrs = new List<string>();
            foreach (string strAddrPolicy in listPolicyAddr)
            {
                List<string> listAddrs = natBase._FWAddressCollections.GetRangeFormatAddress(strAddrPolicy);
                listPolicyAddrs.AddRange(listAddrs);
            }

            List<string> listOverlap = TuningUtil.GetListRangeOverlap(listNatAddrs, listPolicyAddrs, true);
            if (listOverlap.Count == 0)
            {
                return false;
            }
           
            return true;
        }

        /// <summary>
        /// Builds the address names that cover the overlap between each NAT address and the policy
        /// addresses. For each NAT entry, full inclusion contributes either that NAT name or all
        /// the policy names, partial overlap contributes one name per overlapping range, and no
        /// overlap contributes nothing. Results are appended in NAT order without deduplication, so
        /// two NAT entries that each fall inside the policy set add the policy names twice.
        /// </summary>
        public List<string> CalculateAddressContent(List<string> listNatAddr, List<string> listPolicyAddr)
        {
            List<string> lret = new List<string>();
            foreach (string strAddr in listNatAddr)
            {
                bool bUseNatAddr = true;
                if (CheckAddressFullInclusive(strAddr, listPolicyAddr, out bUseNatAddr))
                {
                    // The joined policy list is used only for the debug log line.
                    string strAll = string.Join(",", listPolicyAddr.ToArray());
                    ConverterManager.Instance.CurrentLogger.Debug("Detect address full inclusive between nat address " + strAddr + " and policy address " + strAll);

                    if (bUseNatAddr)
                    {
                        lret.Add(strAddr);
                    }
                    else
                    {
                        lret.AddRange(listPolicyAddr);
                    }
                }
                else if (CheckAddressPartialOverlap(strAddr, listPolicyAddr))
                {
                    string strAll = string.Join(",", listPolicyAddr.ToArray());
                    ConverterManager.Instance.CurrentLogger.Debug("Detect address partial overlap between nat address " + strAddr + " and policy address " + strAll);

                    List<string> listNatAddrs = natBase._FWAddressCollections.GetRangeFormatAddress(strAddr);
                    // Maps each expanded policy range back to the policy object that produced it.
                    // If two objects expand to the same range, the first keeps the entry, so
                    // reused names follow the order of listPolicyAddr.
                    Dictionary<string, string> dictPolicyAddrIndex = new Dictionary<string, string>();
                    List<string> listPolicyAddrs = new List<string>();
                    foreach (string strAddrPolicy in listPolicyAddr)
                    {
                        List<string> listAddrs = natBase._FWAddressCollections.GetRangeFormatAddress(strAddrPolicy);
                        foreach (string strAddrOne in listAddrs)
                        {
                            if (!dictPolicyAddrIndex.ContainsKey(strAddrOne))
                            {
                                dictPolicyAddrIndex.Add(strAddrOne, strAddrPolicy);
                            }
                            listPolicyAddrs.Add(strAddrOne);
                        }
                    }
                    
                    List<string> listOverlap = TuningUtil.GetListRangeOverlap(listNatAddrs, listPolicyAddrs, true);
                    if (listOverlap.Count > 0)
                    {
                        foreach (string strRange in listOverlap)
                        {
                            if (dictPolicyAddrIndex.ContainsKey(strRange))
                            {
                                lret.Add(dictPolicyAddrIndex[strRange]);
                            }
                            else
                            {
                                // GenerateAddressRange returns an empty string for text that is
                                // not a single start-end pair, and that value is added to the
                                // result as it is.
                                string strRangeName = GenerateAddressRange(strRange);
                                lret.Add(strRangeName);
                            }
                        }
                    }
                }
                else
                {
                    // A NAT entry with no overlap adds no name, only a debug line.
                    string strAll = string.Join(",", listPolicyAddr.ToArray());
                    ConverterManager.Instance.CurrentLogger.Debug("Detect address no overlap between nat address " + strAddr + " and policy address " + strAll);
                }
            }

            return lret;
        }

        /// <summary>
        /// Chooses the source list for a cloned policy from the NAT original source and the policy
        /// sources, trying name coverage before range content. The result is either the NAT source
        /// alone, the unchanged policy list, or a mix of shared names and names from
        /// CalculateAddressContent. Both sides are flattened with FlatAddress before any
        /// comparison.
        /// </summary>
        public List<string> CalculateAddress(string NatSrcAddr, List<string> listSrcAddr)
        {
            List<string> listRet = new List<string>();
            List<string> listA = new List<string>();

            List<string> listIndex = new List<string>();
            foreach (string strAddr in listSrcAddr)
            {
                // A policy source of "all" accepts everything, so the NAT source alone is returned
                // at once, even when "all" follows other entries.
                if (strAddr.Equals("all"))
                {
                    listRet.Add(NatSrcAddr);
                    return listRet;
                }

                listA.AddRange(natBase._FWAddressCollections.FlatAddress(strAddr));
            }
            listIndex.AddRange(natBase._FWAddressCollections.FlatAddress(NatSrcAddr));
            // listRet starts as the names shared between the flattened policy sources and the
            // flattened NAT source.
            listRet = TuningUtil.GetListNameOverlap(listA, listIndex);
            if (listRet.Count > 0)
            {
                // When the shared names equal the whole flattened NAT list, as ListEqual judges,
                // the NAT source lies inside the policy and its own name is enough.
                if (TuningUtil.ListEqual(listRet, listIndex))
                {
                    return new List<string>() { NatSrcAddr };
                }

                // listLeft keeps the flattened policy members that no name matched; they may still
                // overlap the NAT source by range content.
                List<string> listLeft = new List<string>();
                foreach (string strAddr in listA)
                {
                    if (!listRet.Contains(strAddr))
                    {
                        listLeft.Add(strAddr);
                    }
                }

                if (listLeft.Count > 0)
                {
                    // Content is computed only against those leftovers, using the flattened NAT
                    // members.
                    List<string> TmpList = CalculateAddressContent(listIndex, listLeft);
                    if (TmpList.Count > 0)
                    {
                        // Before appending, the first policy source and the NAT source are each
                        // range-expanded, and merged when they give more than one range. If the
                        // two then match, the policy list is returned unchanged. Only
                        // listSrcAddr[0] takes part in this test.
                        List<string> listFormatSrc =
                            natBase._FWAddressCollections.GetRangeFormatAddress(listSrcAddr[0]);
                        if (listFormatSrc.Count > 1)
                        {
                            listFormatSrc = TuningUtil.MergeListRangeOverlap(listFormatSrc);
                        }
                        List<string> listFormatNat =
                            natBase._FWAddressCollections.GetRangeFormatAddress(NatSrcAddr);
                        if (listFormatNat.Count > 1)
                        {
                            listFormatNat = TuningUtil.MergeListRangeOverlap(listFormatNat);
                        }

                        if (TuningUtil.ListEqual(listFormatSrc, listFormatNat))
                        {
                            return listSrcAddr;
                        }
                        
                        // Otherwise the content names are appended to the name matches, which can
                        // add new host or range objects through GenerateAddressRange. If the
                        // content result is empty, listRet keeps only the name matches.
                        listRet.AddRange(TmpList);
                    }
                }
                else if (listLeft.Count == 0)
                {
                    return listSrcAddr;
                }
            }
            else
            {
                // With no shared names, the whole comparison is by content over the flattened
                // lists. A result equal to the flattened NAT list returns the NAT source, a result
                // equal to the flattened policy list returns the policy list, and anything else is
                // used as computed. An empty result leaves listRet empty.
                List<string> TmpList = CalculateAddressContent(listIndex, listA);
                if (TmpList.Count > 0)
                {
                    if (TuningUtil.ListEqual(listIndex, TmpList))
                    {
                        listRet.Add(NatSrcAddr);
                    }
                    else if (TuningUtil.ListEqual(listA, TmpList))
                    {
                        listRet.AddRange(listSrcAddr);
                    }
                    else
                    {
                        listRet.AddRange(TmpList);
                    }

                }
            }

            return listRet;
        }
        #endregion

        /// <summary>
        /// Applies case 1_1. The predicate is re-evaluated here, so the method changes nothing and
        /// returns false when the pair does not fit. On a match, the NAT rule gets a VIP name if it
        /// has none, and the policy's single destination is replaced by the translated one.
        /// </summary>
        public bool ApplyDestinationExactly_1_1(string package)
        {
            bool bRet = DestinationRuleNat_Policy_1_1();
            if (bRet)
            {
                // The VIP name is generated once and stored on natRule, so later cases and later
                // policies reuse it. If generation gives nothing, the method returns false with
                // fwRule untouched, and the rule set moves on to the next case, which tries
                // generation again.
                if (string.IsNullOrEmpty(natRule.VIPName))
                {
                    natRule.VIPName = natRule.GenerateVIP(natBase);
                    if (string.IsNullOrEmpty(natRule.VIPName))
                    {
                        return false;
                    }
                }

                // The single destination is overwritten in place, so it keeps its position in the
                // list.
                if (fwRule.listDstAddr.Count == 1)
                {
                    //Orginal B-> Trans B
                    fwRule.listDstAddr[0] = natRule.DstTransAddr;
                }
                else if (fwRule.bDstAllStatic)
                {
                    //Orginal any->nat-B
                    fwRule.listDstAddr.Remove(natRule.DstOrigAddr);
                    fwRule.listDstAddr.Add(natRule.DstTransAddr);
                    fwRule.bRevised = true;
                }
                else
                {
                    //Orginal A,B -> Trans B
                    PolicyOrg OriginalPolicy = new PolicyOrg();
                    OriginalPolicy = fwRule.Clone();
                    OriginalPolicy.listSelfTrafficAddr = null;
                    OriginalPolicy.listDstAddr.Clear();
                    OriginalPolicy.listDstAddr.Add(natRule.DstTransAddr);

                    if (ConverterManager.Instance.CurrentConvertJob.AutoGenPolicyIntf)
                    {
                        OriginalPolicy.listDstIntf.Clear();
                        OriginalPolicy.listDstIntf.AddRange(natRule.DstTransIntf);
                        if (TuningUtil.ListEqual(OriginalPolicy.listDstIntf, OriginalPolicy.listSrcIntf))
                        {
                            return bRet;
                        }
                    }

                    OriginalPolicy.strComment = natRule.Comment;
                    if (!string.IsNullOrEmpty(natRule.AutoGenComment))
                    {
                        if (OriginalPolicy.strAutoGenComment.Contains("applied by"))
                        {
                            OriginalPolicy.strAutoGenComment = OriginalPolicy.strAutoGenComment + " and " + natRule.AutoGenComment;
                        }
                        else
                        {
                            OriginalPolicy.strAutoGenComment = OriginalPolicy.strAutoGenComment + " applied by " + natRule.AutoGenComment;
                        }
                        if (OriginalPolicy.listGenComment != null)
                        {
                            OriginalPolicy.listGenComment.Clear();
                            OriginalPolicy.listGenComment.Add(OriginalPolicy.strAutoGenComment);
                        }
                    }

                    InsertNatPolicy(package, fwRule.strOrigName, OriginalPolicy);

                    //Remove Original B
                    if (fwRule.listDstAddr.Contains(natRule.DstOrigAddr))
                    {
                        fwRule.listDstAddr.Remove(natRule.DstOrigAddr);
                        fwRule.bRevised = true;
                    }
                }

                // With interface generation on, the policy's destination interfaces are replaced
                // by the NAT rule's translated interfaces, matching the new destination.
                if (ConverterManager.Instance.CurrentConvertJob.AutoGenPolicyIntf)
                {
                    fwRule.listDstIntf.Clear();
                    fwRule.listDstIntf.AddRange(natRule.DstTransIntf);
                }
            }

            return bRet;
        }

        /// <summary>
        /// Applies case 2_1 with the same edits as 1_1, for a policy that matches the NAT source
        /// and destination one-to-one but passed the service column through the any-service test.
        /// </summary>
        public bool ApplyDestinationExactly_2_1(string package)
        {
            bool bRet = DestinationRuleNat_Policy_2_1();
            if (bRet)
            {
                if (string.IsNullOrEmpty(natRule.VIPName))
                {
                    natRule.VIPName = natRule.GenerateVIP(natBase);
                    if (string.IsNullOrEmpty(natRule.VIPName))
                    {
                        return false;
                    }
                }

                if (fwRule.listDstAddr.Count == 1)
                {
                    //Receive Dest Trans B
                    fwRule.listDstAddr[0] = natRule.DstTransAddr;
                }
                else if (fwRule.bDstAllStatic)
                {
                    //Receive Dest nat-B
                    fwRule.listDstAddr.Remove(natRule.DstOrigAddr);
                    fwRule.listDstAddr.Add(natRule.DstTransAddr);
                    fwRule.bRevised = true;
                }
                else
                {
                    //Orginal Block
                    PolicyOrg OriginalPolicy = new PolicyOrg();
                    OriginalPolicy = fwRule.Clone();
                    OriginalPolicy.listSelfTrafficAddr = null;
                    OriginalPolicy.listDstAddr.Clear();
                    OriginalPolicy.listDstAddr.Add(natRule.DstTransAddr);

                    if (ConverterManager.Instance.CurrentConvertJob.AutoGenPolicyIntf)
                    {
                        OriginalPolicy.listDstIntf.Clear();
                        OriginalPolicy.listDstIntf.AddRange(natRule.DstTransIntf);
                        if (TuningUtil.ListEqual(OriginalPolicy.listDstIntf, OriginalPolicy.listSrcIntf))
                        {
                            return bRet;
                        }
                    }

                    OriginalPolicy.strComment = natRule.Comment;
                    if (!string.IsNullOrEmpty(natRule.AutoGenComment))
                    {
                        if (OriginalPolicy.strAutoGenComment.Contains("applied by"))
                        {
                            OriginalPolicy.strAutoGenComment = OriginalPolicy.strAutoGenComment + " and " + natRule.AutoGenComment;
                        }
                        else
                        {
                            OriginalPolicy.strAutoGenComment = OriginalPolicy.strAutoGenComment + " applied by " + natRule.AutoGenComment;
                        }
                        if (OriginalPolicy.listGenComment != null)
                        {
                            OriginalPolicy.listGenComment.Clear();
                            OriginalPolicy.listGenComment.Add(OriginalPolicy.strAutoGenComment);
                        }
                    }

                    InsertNatPolicy(package, fwRule.strOrigName, OriginalPolicy);

                    if (fwRule.listDstAddr.Contains(natRule.DstOrigAddr))
                    {
                        fwRule.listDstAddr.Remove(natRule.DstOrigAddr);
                        fwRule.bRevised = true;
                    }
                }

                if (ConverterManager.Instance.CurrentConvertJob.AutoGenPolicyIntf)
                {
                    fwRule.listDstIntf.Clear();
                    fwRule.listDstIntf.AddRange(natRule.DstTransIntf);
                }
            }

            return bRet;
        }

        /// <summary>
        /// Applies case 2_2, where the source may be "all" or "Any". Interfaces for the translated
        /// destination come from GetAssociatedIntf on the address collection, not from
        /// natRule.DstTransIntf.
        /// </summary>
        public bool ApplyDestinationPartially_2_2(string package)
        {
            bool bRet = DestinationRuleNat_Policy_2_2();
            if (bRet)
            {
                if (string.IsNullOrEmpty(natRule.VIPName))
                {
                    natRule.VIPName = natRule.GenerateVIP(natBase);
                    if (string.IsNullOrEmpty(natRule.VIPName))
                    {
                        return false;
                    }
                }

                // The matched policy has exactly one destination, the NAT original, which is
                // swapped for the translated address.
                if (fwRule.listDstAddr.Count == 1)
                {
                    //Receive Dest Trans B
                    fwRule.listDstAddr[0] = natRule.DstTransAddr;
                    //Replace Dst intf
                    if (ConverterManager.Instance.CurrentConvertJob.AutoGenPolicyIntf)
                    {
                        // The associated interface list replaces the whole destination interface
                        // list.
                        fwRule.listDstIntf = natBase._FWAddressCollections.GetAssociatedIntf(natRule.DstTransAddr);
                    }
                    
                    // A never-revised policy whose source is not "Any" is flagged for purge.
                    if (!fwRule.bRevised && natRule.SrcOrigAddr != "Any")
                    {
                        fwRule.bPurgeNatMerge = true;
                    }
                }
                else
                {
                    if (fwRule.bDstAllStatic)
                    {
                        //Receive Dest nat-B
                        fwRule.listDstAddr.Remove(natRule.DstOrigAddr);
                        fwRule.listDstAddr.Add(natRule.DstTransAddr);
                        fwRule.bRevised = true;
                        //Add dest intf
                        if (ConverterManager.Instance.CurrentConvertJob.AutoGenPolicyIntf)
                        {
                            List<string> listTmp = natBase._FWAddressCollections.GetAssociatedIntf(natRule.DstTransAddr);
                            if (listTmp.Count > 0)
                            {
                                foreach (string strintf in listTmp)
                                {
                                    if (!strintf.Equals("any") && !fwRule.listDstIntf.Contains(strintf))
                                    {
                                        fwRule.listDstIntf.Add(strintf);
                                    }
                                }
                            }
                        }
                        
                    }
                    else
                    {
                        //Orginal Block
                        PolicyOrg OriginalPolicy = new PolicyOrg();
                        OriginalPolicy = fwRule.Clone();
                        OriginalPolicy.listSelfTrafficAddr = null;
                        OriginalPolicy.listDstAddr.Clear();
                        OriginalPolicy.listDstAddr.Add(natRule.DstTransAddr);
                        if (ConverterManager.Instance.CurrentConvertJob.AutoGenPolicyIntf)
                        {
                            OriginalPolicy.listDstIntf = natBase._FWAddressCollections.GetAssociatedIntf(natRule.DstTransAddr);
                            if (TuningUtil.ListEqual(OriginalPolicy.listDstIntf, OriginalPolicy.listSrcIntf))
                            {
                                return bRet;
                            }
                        }
                        //Patch source not match with destination
                        if (OriginalPolicy.listSrcAddr.Contains(natRule.DstTransAddr))
                        {
                            OriginalPolicy.listSrcAddr.Remove(natRule.DstTransAddr);
                            //erase src intf
                            if (ConverterManager.Instance.CurrentConvertJob.AutoGenPolicyIntf)
                            {
                                List<string> listTmp = natBase._FWAddressCollections.GetAssociatedIntf(natRule.DstTransAddr);
                                if (listTmp.Count > 0)
                                {
                                    foreach (string strintf in listTmp)
                                    {
                                        if (!strintf.Equals("any"))
                                        {
                                            OriginalPolicy.listSrcIntf.Remove(strintf);
                                        }
                                    }
                                }
                            }
                        }
                        OriginalPolicy.strComment = natRule.Comment;
                        if (!string.IsNullOrEmpty(natRule.AutoGenComment))
                        {
                            if (OriginalPolicy.strAutoGenComment.Contains("applied by"))
                            {
                                OriginalPolicy.strAutoGenComment = OriginalPolicy.strAutoGenComment + " and " + natRule.AutoGenComment;
                            }
                            else
                            {
                                OriginalPolicy.strAutoGenComment = OriginalPolicy.strAutoGenComment + " applied by " + natRule.AutoGenComment;
                            }
                            if (OriginalPolicy.listGenComment != null)
                            {
                                OriginalPolicy.listGenComment.Clear();
                                OriginalPolicy.listGenComment.Add(OriginalPolicy.strAutoGenComment);
                            }
                        }
                        InsertNatPolicy(package, fwRule.strOrigName, OriginalPolicy);

                        if (fwRule.listDstAddr.Contains(natRule.DstOrigAddr))
                        {
                            fwRule.listDstAddr.Remove(natRule.DstOrigAddr);
                            fwRule.bRevised = true;
                        }
                    }
                }
            }

            return bRet;
        }

        /// <summary>
        /// Applies case 2_3, where the source is "all" or "Any" and the destination is matched by
        /// CheckAddressName. A single destination that is the NAT original is swapped in place, and
        /// a bDstAllStatic list holding the NAT original swaps just that entry. Any other list gets
        /// a clone for the translated destination, and fwRule then drops the original entry.
        /// </summary>
        public bool ApplyDestinationPartially_2_3(string package)
        {
            bool bRet = DestinationRuleNat_Policy_2_3();
            if (bRet)
            {
                if (string.IsNullOrEmpty(natRule.VIPName))
                {
                    natRule.VIPName = natRule.GenerateVIP(natBase);
                    if (string.IsNullOrEmpty(natRule.VIPName))
                    {
                        return false;
                    }
                }

                // The Contains test is needed here because this case, unlike 2_2, does not itself
                // guarantee that the destination list is exactly the NAT original.
                if (fwRule.listDstAddr.Count == 1 && fwRule.listDstAddr.Contains(natRule.DstOrigAddr))
                {
                    //Origninal A(B,C)-> Trans B
                    fwRule.listDstAddr[0] = natRule.DstTransAddr;
                    if (ConverterManager.Instance.CurrentConvertJob.AutoGenPolicyIntf)
                    {
                        fwRule.listDstIntf.Clear();
                        fwRule.listDstIntf.AddRange(natRule.DstTransIntf);
                    }
                    
                }
                else if (fwRule.bDstAllStatic && fwRule.listDstAddr.Contains(natRule.DstOrigAddr))
                {
                    //Orginal any->nat-B
                    fwRule.listDstAddr.Remove(natRule.DstOrigAddr);
                    fwRule.listDstAddr.Add(natRule.DstTransAddr);
                    fwRule.bRevised = true;
                }
                else
                {
                    //Orginal A,B > Trans B and Origninal A(cB) -> Trans C
                    PolicyOrg OriginalPolicy = new PolicyOrg();
                    // The clone keeps all of fwRule's settings except two: its self-traffic list
                    // is cleared, and its destinations become only the translated address.
                    OriginalPolicy = fwRule.Clone();
                    OriginalPolicy.listSelfTrafficAddr = null;
                    OriginalPolicy.listDstAddr.Clear();
                    OriginalPolicy.listDstAddr.Add(natRule.DstTransAddr);
                    if (ConverterManager.Instance.CurrentConvertJob.AutoGenPolicyIntf)
                    {
                        // The translated address's associated interfaces are also merged into
                        // fwRule's own destination interfaces. This happens before the equality
                        // test, so fwRule keeps them even when the clone is dropped.
                        OriginalPolicy.listDstIntf = natBase._FWAddressCollections.GetAssociatedIntf(natRule.DstTransAddr);
                        foreach (string strintf in OriginalPolicy.listDstIntf)
                        {
                            if (!fwRule.listDstIntf.Contains(strintf))
                            {
                                fwRule.listDstIntf.Add(strintf); 
                            }
                        }
                        // When the clone's destination interfaces equal its source interfaces, the
                        // method returns true without inserting the clone or removing the original
                        // destination from fwRule, and the rule set stops at this case.
                        if (TuningUtil.ListEqual(OriginalPolicy.listDstIntf, OriginalPolicy.listSrcIntf))
                        {
                            return bRet;
                        }
                    }
                    OriginalPolicy.strComment = natRule.Comment;
                    if (!string.IsNullOrEmpty(natRule.AutoGenComment))
                    {
                        if (OriginalPolicy.strAutoGenComment.Contains("applied by"))
                        {
                            OriginalPolicy.strAutoGenComment = OriginalPolicy.strAutoGenComment + " and " + natRule.AutoGenComment;
                        }
                        else
                        {
                            OriginalPolicy.strAutoGenComment = OriginalPolicy.strAutoGenComment + " applied by " + natRule.AutoGenComment;
                        }
                        if (OriginalPolicy.listGenComment != null)
                        {
                            OriginalPolicy.listGenComment.Clear();
                            OriginalPolicy.listGenComment.Add(OriginalPolicy.strAutoGenComment);
                        }
                    }
                    // The clone is handed to InsertNatPolicy together with fwRule's original name
                    // and the package.
                    InsertNatPolicy(package, fwRule.strOrigName, OriginalPolicy);

                    //Remove Original B
                    if (fwRule.listDstAddr.Contains(natRule.DstOrigAddr))
                    {
                        // The original destination is removed from fwRule only after the clone
                        // carries the translated destination. fwRule keeps its other destinations,
                        // while traffic to the NAT original is now described by the clone.
                        fwRule.listDstAddr.Remove(natRule.DstOrigAddr);
                        fwRule.bRevised = true;
                    }
                }
            }

            return bRet;
        }

        /// <summary>
        /// Applies case 2_4, where both addresses are matched by CheckAddressName. Unlike 2_3, the
        /// clone branch narrows the clone's source with CalculateAddress and leaves fwRule's
        /// destinations as they are. Destination interfaces from the NAT rule are merged into
        /// fwRule on either branch.
        /// </summary>
        public bool ApplyDestinationContent_2_4(string package)
        {
            bool bRet = DestinationRuleNat_Policy_2_4();
            if (bRet)
            {
                if (string.IsNullOrEmpty(natRule.VIPName))
                {
                    natRule.VIPName = natRule.GenerateVIP(natBase);
                    if (string.IsNullOrEmpty(natRule.VIPName))
                    {
                        return false;
                    }
                }

                // In-place editing is used only when fwRule's destination is bDstAllStatic and its
                // sole source is the NAT original source, so no other source is redirected to the
                // translated destination.
                if (fwRule.bDstAllStatic && fwRule.listSrcAddr.Count == 1 && fwRule.listSrcAddr.Contains(natRule.SrcOrigAddr))
                {
                    //Orginal any -> A(B) to  A(B) -> trans B
                    fwRule.listDstAddr.Remove(natRule.DstOrigAddr);
                    fwRule.listDstAddr.Add(natRule.DstTransAddr);
                    fwRule.bRevised = true;

                    // With UseCentralNat set, UpdateNATType is called with the same arguments on
                    // whichever policy ends up carrying the translated destination: fwRule here,
                    // and the clone in the other branch.
                    if (UseCentralNat)
                    {
                        fwRule.UpdateNATType(true, false, SNATType.Interface);
                    }
                }
                else
                {
                    PolicyOrg OriginalPolicy = new PolicyOrg();
                    OriginalPolicy = fwRule.Clone();
                    OriginalPolicy.listSelfTrafficAddr = null;
                    // The clone's source is reduced to what CalculateAddress finds shared between
                    // the NAT source and fwRule's sources, which can register new host or range
                    // objects in natBase.
                    OriginalPolicy.listSrcAddr = CalculateAddress(natRule.SrcOrigAddr, fwRule.listSrcAddr);
                    OriginalPolicy.listDstAddr.Clear();
                    OriginalPolicy.listDstAddr.Add(natRule.DstTransAddr);

                    OriginalPolicy.strComment = natRule.Comment;
                    if (!string.IsNullOrEmpty(natRule.AutoGenComment))
                    {
                        if (OriginalPolicy.strAutoGenComment.Contains("applied by"))
                        {
                            OriginalPolicy.strAutoGenComment = OriginalPolicy.strAutoGenComment + " and " + natRule.AutoGenComment;
                        }
                        else
                        {
                            OriginalPolicy.strAutoGenComment = OriginalPolicy.strAutoGenComment + " applied by " + natRule.AutoGenComment;
                        }
                        if (OriginalPolicy.listGenComment != null)
                        {
                            OriginalPolicy.listGenComment.Clear();
                            OriginalPolicy.listGenComment.Add(OriginalPolicy.strAutoGenComment);
                        }
                    }

                    if (UseCentralNat)
                    {
                        OriginalPolicy.UpdateNATType(true, false, SNATType.Interface);
                    }

                    // fwRule's addresses are not changed in this branch; only the clone gets the
                    // translated destination. There is no interface equality check before
                    // inserting, unlike in 2_3.
                    InsertNatPolicy(package, fwRule.strOrigName, OriginalPolicy);
                }

                // Merging instead of replacing keeps fwRule's existing destination interfaces and
                // appends each NAT translated interface once.
                if (ConverterManager.Instance.CurrentConvertJob.AutoGenPolicyIntf)
                {
                    foreach (string strIntf in natRule.DstTransIntf)
                    {
                        if (!fwRule.listDstIntf.Contains(strIntf))
                        {
                            fwRule.listDstIntf.Add(strIntf);
                        }
                    }
                }
            }

            return bRet;
        }

        /// <summary>
        /// Applies case 2_5: the source is matched by content and the destination by name, and the
        /// edits are the same as in 2_4.
        /// </summary>
        public bool ApplyDestinationContent_2_5(string package)
        {
            bool bRet = DestinationRuleNat_Policy_2_5();
            if (bRet)
            {
                if (string.IsNullOrEmpty(natRule.VIPName))
                {
                    natRule.VIPName = natRule.GenerateVIP(natBase);
                    if (string.IsNullOrEmpty(natRule.VIPName))
                    {
                        return false;
                    }
                }

                if (fwRule.bDstAllStatic && fwRule.listSrcAddr.Count == 1 && fwRule.listSrcAddr.Contains(natRule.SrcOrigAddr))
                {
                    //Orginal any -> A(B) to  A(B) -> trans B
                    fwRule.listDstAddr.Remove(natRule.DstOrigAddr);
                    fwRule.listDstAddr.Add(natRule.DstTransAddr);
                    fwRule.bRevised = true;

                    if (UseCentralNat)
                    {
                        fwRule.UpdateNATType(true, false, SNATType.Interface);
                    }
                }
                else
                {
                    PolicyOrg OriginalPolicy = new PolicyOrg();
                    OriginalPolicy = fwRule.Clone();
                    OriginalPolicy.listSelfTrafficAddr = null;
                    // Because the source matched by content, CalculateAddress can return range
                    // fragments here rather than existing object names.
                    OriginalPolicy.listSrcAddr = CalculateAddress(natRule.SrcOrigAddr, fwRule.listSrcAddr);
                    OriginalPolicy.listDstAddr.Clear();
                    OriginalPolicy.listDstAddr.Add(natRule.DstTransAddr);

                    OriginalPolicy.strComment = natRule.Comment;
                    if (!string.IsNullOrEmpty(natRule.AutoGenComment))
                    {
                        if (OriginalPolicy.strAutoGenComment.Contains("applied by"))
                        {
                            OriginalPolicy.strAutoGenComment = OriginalPolicy.strAutoGenComment + " and " + natRule.AutoGenComment;
                        }
                        else
                        {
                            OriginalPolicy.strAutoGenComment = OriginalPolicy.strAutoGenComment + " applied by " + natRule.AutoGenComment;
                        }
                        if (OriginalPolicy.listGenComment != null)
                        {
                            OriginalPolicy.listGenComment.Clear();
                            OriginalPolicy.listGenComment.Add(OriginalPolicy.strAutoGenComment);
                        }
                    }

                    if (UseCentralNat)
                    {
                        OriginalPolicy.UpdateNATType(true, false, SNATType.Interface);
                    }

                    InsertNatPolicy(package, fwRule.strOrigName, OriginalPolicy);
                }

                if (ConverterManager.Instance.CurrentConvertJob.AutoGenPolicyIntf)
                {
                    foreach (string strIntf in natRule.DstTransIntf)
                    {
                        if (!fwRule.listDstIntf.Contains(strIntf))
                        {
                            fwRule.listDstIntf.Add(strIntf);
                        }
                    }
                }
            }

            return bRet;
        }

        /// <summary>
        /// Applies case 2_6: the source is matched by name and the destination by content, and the
        /// edits are the same as in 2_4.
        /// </summary>
        public bool ApplyDestinationContent_2_6(string package)
        {
            bool bRet = DestinationRuleNat_Policy_2_6();
            if (bRet)
            {
                if (string.IsNullOrEmpty(natRule.VIPName))
                {
                    natRule.VIPName = natRule.GenerateVIP(natBase);
                    if (string.IsNullOrEmpty(natRule.VIPName))
                    {
                        return false;
                    }
                }

                // The in-place branch still requires fwRule's only source to equal the NAT source
                // by name, even though the destination matched by content.
                if (fwRule.bDstAllStatic && fwRule.listSrcAddr.Count == 1 && fwRule.listSrcAddr.Contains(natRule.SrcOrigAddr))
                {
                    //Orginal any -> A(B) to  A(B) -> trans B
                    fwRule.listDstAddr.Remove(natRule.DstOrigAddr);
                    fwRule.listDstAddr.Add(natRule.DstTransAddr);
                    fwRule.bRevised = true;

                    if (UseCentralNat)
                    {
                        fwRule.UpdateNATType(true, false, SNATType.Interface);
                    }
                }
                else
                {
                    PolicyOrg OriginalPolicy = new PolicyOrg();
                    OriginalPolicy = fwRule.Clone();
                    OriginalPolicy.listSelfTrafficAddr = null;
                    OriginalPolicy.listSrcAddr = CalculateAddress(natRule.SrcOrigAddr, fwRule.listSrcAddr);
                    OriginalPolicy.listDstAddr.Clear();
                    OriginalPolicy.listDstAddr.Add(natRule.DstTransAddr);

                    OriginalPolicy.strComment = natRule.Comment;
                    if (!string.IsNullOrEmpty(natRule.AutoGenComment))
                    {
                        if (OriginalPolicy.strAutoGenComment.Contains("applied by"))
                        {
                            OriginalPolicy.strAutoGenComment = OriginalPolicy.strAutoGenComment + " and " + natRule.AutoGenComment;
                        }
                        else
                        {
                            OriginalPolicy.strAutoGenComment = OriginalPolicy.strAutoGenComment + " applied by " + natRule.AutoGenComment;
                        }
                        if (OriginalPolicy.listGenComment != null)
                        {
                            OriginalPolicy.listGenComment.Clear();
                            OriginalPolicy.listGenComment.Add(OriginalPolicy.strAutoGenComment);
                        }
                    }

                    if (UseCentralNat)
                    {
                        OriginalPolicy.UpdateNATType(true, false, SNATType.Interface);
                    }

                    InsertNatPolicy(package, fwRule.strOrigName, OriginalPolicy);
                }

                if (ConverterManager.Instance.CurrentConvertJob.AutoGenPolicyIntf)
                {
                    foreach (string strIntf in natRule.DstTransIntf)
                    {
                        if (!fwRule.listDstIntf.Contains(strIntf))
                        {
                            fwRule.listDstIntf.Add(strIntf);
                        }
                    }
                }
            }

            return bRet;
        }

        /// <summary>
        /// Applies case 3_1, where both addresses are matched by content, with the same edits as
        /// 2_4. This is the last case tried at Content depth.
        /// </summary>
        public bool ApplyDestinationContent_3_1(string package)
        {
            bool bRet = DestinationRuleNat_Policy_3_1();
            if (bRet)
            {
                if (string.IsNullOrEmpty(natRule.VIPName))
                {
                    natRule.VIPName = natRule.GenerateVIP(natBase);
                    if (string.IsNullOrEmpty(natRule.VIPName))
                    {
                        return false;
                    }
                }

                if (fwRule.bDstAllStatic && fwRule.listSrcAddr.Count == 1 && fwRule.listSrcAddr.Contains(natRule.SrcOrigAddr))
                {
                    //Orginal any -> A(B) to  A(B) -> trans B
                    fwRule.listDstAddr.Remove(natRule.DstOrigAddr);
                    fwRule.listDstAddr.Add(natRule.DstTransAddr);
                    fwRule.bRevised = true;

                    if (UseCentralNat)
                    {
                        fwRule.UpdateNATType(true, false, SNATType.Interface);
                    }
                }
                else
                {
                    PolicyOrg OriginalPolicy = new PolicyOrg();
                    OriginalPolicy = fwRule.Clone();
                    OriginalPolicy.listSelfTrafficAddr = null;
                    // The source is narrowed through CalculateAddress, and the destination becomes
                    // the translated address alone, whatever content fwRule's destinations had.
                    OriginalPolicy.listSrcAddr = CalculateAddress(natRule.SrcOrigAddr, fwRule.listSrcAddr);
                    OriginalPolicy.listDstAddr.Clear();
                    OriginalPolicy.listDstAddr.Add(natRule.DstTransAddr);

                    OriginalPolicy.strComment = natRule.Comment;
                    if (!string.IsNullOrEmpty(natRule.AutoGenComment))
                    {
                        if (OriginalPolicy.strAutoGenComment.Contains("applied by"))
                        {
                            OriginalPolicy.strAutoGenComment = OriginalPolicy.strAutoGenComment + " and " + natRule.AutoGenComment;
                        }
                        else
                        {
                            OriginalPolicy.strAutoGenComment = OriginalPolicy.strAutoGenComment + " applied by " + natRule.AutoGenComment;
                        }
                        if (OriginalPolicy.listGenComment != null)
                        {
                            OriginalPolicy.listGenComment.Clear();
                            OriginalPolicy.listGenComment.Add(OriginalPolicy.strAutoGenComment);
                        }
                    }

                    if (UseCentralNat)
                    {
                        OriginalPolicy.UpdateNATType(true, false, SNATType.Interface);
                    }

                    InsertNatPolicy(package, fwRule.strOrigName, OriginalPolicy);
                }

                // Interfaces are merged on both branches, as in the other content cases.
                if (ConverterManager.Instance.CurrentConvertJob.AutoGenPolicyIntf)
                {
                    foreach (string strIntf in natRule.DstTransIntf)
                    {
                        if (!fwRule.listDstIntf.Contains(strIntf))
                        {
                            fwRule.listDstIntf.Add(strIntf);
                        }
                    }
                }
            }

            return bRet;
        }

        /// <summary>
        /// Runs the apply cases in the same order as CheckOverlap and stops at the first that
        /// returns true; each apply method re-checks its own predicate. Unlike CheckOverlap, there
        /// is no RestrictedAddressMatch guard here. The return value is always listNatPolicy,
        /// whether or not any case applied.
        /// </summary>
        public List<PolicyOrg> ApplyDestinationNatByRuleSet(string package)
        {
            // With merging disabled, the policy and the NAT rule are left untouched.
            if (natMergeDepth == NATMergeDepth.Null)
            {
                return listNatPolicy;
            }

            if (natMergeDepth == NATMergeDepth.Name || natMergeDepth == NATMergeDepth.Content)
            {
                // A case whose VIP generation fails returns false and falls through to the next
                // case.
                bool ret = ApplyDestinationExactly_1_1(package);
                if (ret)
                {
                    return listNatPolicy;
                }
                ret = ApplyDestinationExactly_2_1(package);
                if (ret)
                {
                    return listNatPolicy;
                }
                ret = ApplyDestinationPartially_2_2(package);
                if (ret)
                {
                    return listNatPolicy;
                }
                ret = ApplyDestinationPartially_2_3(package);
                if (ret)
                {
                    return listNatPolicy;
                }
                ret = ApplyDestinationContent_2_4(package);
                if (ret)
                {
                    return listNatPolicy;
                }

                // The content cases follow only at Content depth.
                if (natMergeDepth == NATMergeDepth.Content)
                {
                    ret = ApplyDestinationContent_2_5(package);
                    if (ret)
                    {
                        return listNatPolicy;
                    }
                    ret = ApplyDestinationContent_2_6(package);
                    if (ret)
                    {
                        return listNatPolicy;
                    }
                    ret = ApplyDestinationContent_3_1(package);
                    if (ret)
                    {
                        return listNatPolicy;
                    }
                }
            }

            // Reached when no case applied or the depth is neither Name nor Content; the list is
            // returned as it stands.
            return listNatPolicy;
        }
        #endregion
    }
}
