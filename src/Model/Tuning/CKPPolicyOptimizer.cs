/*
 * Rewrites a list of converted policy rules, each tagged in strOriginal as a firewall, NAT or VPN
 * rule, by running a fixed sequence of passes. The passes merge neighbouring NAT rules, fold NAT
 * rules into the access rules that follow them and trim addresses that another rule already
 * covers. The constructor stores clones of the input in listPolicy and keeps the NAT tuning data,
 * whose address, group and service collections every comparison consults. OptimizePolicy picks the
 * central or non-central sequence from the current convert job, runs the passes in order on the
 * shared listPolicy, and renumbers NAT rule names when the count has changed. Each pass scans by
 * index, gathers the rules to drop in a separate list and removes them only after the scan, so
 * indices stay valid while it runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalneTec.Utils;
namespace DalneTec.Model.Tuning
{
    public class CKPPolicyOptimizer : PolicyOptimizer
    {
        /// <summary>
        /// Central NAT merging needs two things: the job option must be on and the target OS
        /// version must be above OS56. If either fails, the non-central pass sequence runs.
        /// </summary>
        protected bool UseCentralNat
        {
            get
            {
                // Both values are read from the current convert job on every read of the property.
                // The version test compares enum values, so a job at exactly OS56 takes the
                // non-central sequence.
                return ConverterManager.Instance.CurrentConvertJob.EnableCentralNATMerge &&
                       ConverterManager.Instance.CurrentConvertJob.GaldaviaOSVer > GaldaviaOSVersion.OS56;
            }
        }
        /// <summary>
        /// Number of rules handed to the constructor. OptimizePolicy compares it with the final
        /// listPolicy count to tell whether any pass dropped rules, and renames rules only in that
        /// case.
        /// </summary>
        public int nInputPolicyNum;
        /// <summary>
        /// Supplies the address, group and service collections used by every comparison below. The
        /// `as` cast leaves it null when Base is some other NATTuningBase type, and each lookup
        /// then fails when it dereferences natBase.
        /// </summary>
        NATTuningCheckpoint natBase;
        /// <summary>
        /// Builds a fresh listPolicy from item.Clone() of each input rule, and the passes then edit
        /// whatever Clone returned. An empty input leaves listPolicy empty, so every pass finds
        /// nothing to scan and the counts stay equal at zero. A null listInput throws at its Count.
        /// </summary>
        public CKPPolicyOptimizer(List<PolicyOrg> listInput, NATTuningBase Base)
            : base()
        {
            this.listPolicy = new List<PolicyOrg>();
            if (this.listPolicy != null && listInput.Count > 0)
            {
                PolicyOrg tmp;
                foreach (var item in listInput)
                {
                    tmp = new PolicyOrg();
                    tmp = item.Clone();
                    this.listPolicy.Add(tmp);
                }
            }
            // The count is taken from the input rather than from listPolicy, so it also holds when
            // the copy loop did not run.
            this.nInputPolicyNum = listInput.Count;
            this.natBase = Base as NATTuningCheckpoint;
        }

        /// <summary>
        /// Classification is an exact, case-sensitive match on strOriginal: "Firewall Rule" or a
        /// padded string does not count, and a null strOriginal makes Equals throw
        /// NullReferenceException.
        /// </summary>
        public bool IsFirewallPolicy(string Original)
        {
            if (Original.Equals("firewall rule"))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The passes group, merge and fold only rules that pass this test; anything else counts as
        /// a non-NAT rule, which ends most NAT runs.
        /// </summary>
        public bool IsNatPolicy(string Original)
        {
            if (Original.Equals("nat rule"))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only ReOrderOptimizedNatPolicy calls this, where VPN rules reset numbering like access
        /// rules. The passes treat VPN rules simply as rules that are neither NAT nor firewall.
        /// </summary>
        public bool IsVPNPolicy(string Original)
        {
            if (Original.Equals("vpn rule"))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Names each rule that is neither an access rule nor a VPN rule after its position in the
        /// current run, restarting the count after each access or VPN rule. Example: NAT "a", NAT
        /// "b", access rule, NAT "c" become "1a", "2b", unchanged, "1c". strName is overwritten, so
        /// a name set by an earlier pass is lost unless that pass also made the rule read as a
        /// firewall rule, as OptimizePolicy_Rule10 does.
        /// </summary>
        public void ReOrderOptimizedNatPolicy()
        {
            int index = 0;
            string combinename = "";
            foreach (var item in this.listPolicy)
            {
                if (IsFirewallPolicy(item.strOriginal) || IsVPNPolicy(item.strOriginal))
                {
                    // Resetting here makes numbering start again at 1 for the NAT rules after each
                    // access or VPN rule.
                    index = 0;
                    continue;
                }
                // strOrigName is the fixed part of the name, so calling this twice on the same
                // list gives the same names rather than stacking prefixes.
                index++;
                combinename = index.ToString();
                item.strName = combinename + item.strOrigName;
            }
        }

        /// <summary>
        /// Every pass edits listPolicy in place, so the order matters: each pass sees the merges
        /// and removals of the passes before it, and a rule removed early cannot be matched later.
        /// A false result from any pass returns the list as it stands and also skips the
        /// renumbering at the end. The caller gets the same listPolicy object that the passes
        /// edited.
        /// </summary>
        public override List<PolicyOrg> OptimizePolicy()
        {
            bool bRet;
            // The choice is made once per call. Both sequences run Rule8 between the third and the
            // fourth merge pass, so NAT rules covered by an earlier NAT rule are dropped before
            // NAT rules are folded into access rules.
            if (UseCentralNat)
            {
                bRet = this.OptimizePolicy_Central_Rule1();
                if (!bRet)
                {
                    return listPolicy;
                }
                bRet = this.OptimizePolicy_Central_Rule2();
                if (!bRet)
                {
                    return listPolicy;
                }
                bRet = this.OptimizePolicy_Central_Rule3();
                if (!bRet)
                {
                    return listPolicy;
                }
                bRet = this.OptimizePolicy_Rule8();
                if (!bRet) // central rule8 same as rule 8
                {
                    return listPolicy;
                }
                bRet = this.OptimizePolicy_Central_Rule4();
                if (!bRet)
                {
                    return listPolicy;
                }
                bRet = this.OptimizePolicy_Rule5();
                if (!bRet) // central rule5 same as rule 5
                {
                    return listPolicy;
                }
                bRet = this.OptimizePolicy_Rule6();
                if (!bRet) // central rule6 same as rule 6
                {
                    return listPolicy;
                }
                bRet = this.OptimizePolicy_Rule7();
                if (!bRet) // central rule7 same as rule 7
                {
                    return listPolicy;
                }
                bRet = this.OptimizePolicy_Rule9();
                if (!bRet) // central rule9 same as rule 9
                {
                    return listPolicy;
                }
                bRet = this.OptimizePolicy_Rule10();
                if (!bRet) // central rule10 same as rule 10
                {
                    return listPolicy;
                }
                bRet = this.OptimizePolicy_Rule11();
                if (!bRet) // central rule11 same as rule 11
                {
                    return listPolicy;
                }
                // Central_Rule10 runs last. By then OptimizePolicy_Rule10 may have relabelled some
                // NAT rules as firewall rules, and this pass treats such rules as access rules.
                bRet = this.OptimizePolicy_Central_Rule10();
                if (!bRet)
                {
                    return listPolicy;
                }

            }
            else
            {
                bRet = this.OptimizePolicy_Rule1();
                if (!bRet)
                {
                    return listPolicy;
                }
                bRet = this.OptimizePolicy_Rule2();
                if (!bRet)
                {
                    return listPolicy;
                }
                bRet = this.OptimizePolicy_Rule3();
                if (!bRet)
                {
                    return listPolicy;
                }
                bRet = this.OptimizePolicy_Rule8();
                if (!bRet)
                {
                    return listPolicy;
                }
                bRet = this.OptimizePolicy_Rule4();
                if (!bRet)
                {
                    return listPolicy;
                }
                bRet = this.OptimizePolicy_Rule5();
                if (!bRet)
                {
                    return listPolicy;
                }
                bRet = this.OptimizePolicy_Rule6();
                if (!bRet)
                {
                    return listPolicy;
                }
                bRet = this.OptimizePolicy_Rule7();
                if (!bRet)
                {
                    return listPolicy;
                }
                bRet = this.OptimizePolicy_Rule9();
                if (!bRet)
                {
                    return listPolicy;
                }
                bRet = this.OptimizePolicy_Rule10();
                if (!bRet)
                {
                    return listPolicy;
                }
                bRet = this.OptimizePolicy_Rule11();
                if (!bRet)
                {
                    return listPolicy;
                }
            }

            // Renaming depends only on the count. Passes that only trim or rewrite address lists,
            // such as Rule6, Rule7 or the containment branch of Rule4 and Rule5, leave the count
            // and therefore the names unchanged.
            if (this.nInputPolicyNum != this.listPolicy.Count)
            {
                this.ReOrderOptimizedNatPolicy();
            }
            return listPolicy;
        }

        /// <summary>
        /// Decides whether strAddr is wholly covered by the addresses in listPolicyAddr. Both sides
        /// are expanded with GetRangeFormatAddress, and the overlap pieces from GetListRangeOverlap
        /// are checked against strAddr's own ranges. A single piece must equal strAddr's single
        /// range, while several pieces must merge back into exactly strAddr's range list. No
        /// overlap at all, or a merge that yields nothing, gives false.
        /// </summary>
        public bool CheckAddressFullInclusive(string strAddr, List<string> listPolicyAddr)
        {
            List<string> listRange = this.natBase._FWAddressCollections.GetRangeFormatAddress(strAddr);
            List<string> listRangePolicyAddr = new List<string>();
            List<string> listChildRangePolicy;
            foreach (var item in listPolicyAddr)
            {
                // Every policy address may expand to several ranges. All of them are pooled before
                // the overlap, so coverage spread over several policy entries can still add up to
                // the whole of strAddr in the merge step.
                listChildRangePolicy = this.natBase._FWAddressCollections.GetRangeFormatAddress(item);
                listRangePolicyAddr.AddRange(listChildRangePolicy);

            }
            List<string> listOverlap = TuningUtil.GetListRangeOverlap(listRange, listRangePolicyAddr, true);
            if (listOverlap.Count == 0)
            {
                return false;
            }
            // With one piece: if strAddr yields one range R and the piece is R, strAddr counts as
            // covered. If the piece instead equals the single range of the policy side, the result
            // is false, and any other single-piece case also falls through to false.
            if (listOverlap.Count == 1)
            {
                if (listRange.Count == 1 && listRange[0] == listOverlap[0])
                {
                    return true;
                }

                if (listRangePolicyAddr.Count == 1 && listRangePolicyAddr[0] == listOverlap[0])
                {
                    return false;
                }
            }
            else if (listOverlap.Count > 1)
            {
                // With several pieces, MergeListRangeOverlap joins them first. The answer is true
                // only when the merged list equals strAddr's range list, so pieces that together
                // rebuild strAddr count as covering it.
                List<string> mergedRange = TuningUtil.MergeListRangeOverlap(listOverlap);
                if (mergedRange.Count > 0)
                {
                    return TuningUtil.ListEqual(mergedRange, listRange);
                }
            }
            return false;
        }

        /// <summary>
        /// The argument order is the reverse of the single-address overload: listAddr1 is the
        /// covering side. Every entry of listAddr2 is checked with that overload, and the first
        /// uncovered entry ends the loop with false. An empty listAddr2 gives true.
        /// </summary>
        public bool CheckAddressFullInclusive(List<string> listAddr1, List<string> listAddr2)
        {
            List<string> tmpAddr = new List<string>();
            foreach (string addr in listAddr2)
            {
                if (!CheckAddressFullInclusive(addr, listAddr1))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Reports whether listAddr1 covers listAddr2, trying three tests from cheapest to
        /// costliest. First the two lists must be identical. Next, every flattened name of
        /// listAddr2 must appear among the flattened names of listAddr1. Last, each listAddr2 entry
        /// must be included by address range. If either side flattens to nothing, the answer is
        /// false and the range test is not reached.
        /// </summary>
        public bool CompareAddressShadow(List<string> listAddr1, List<string> listAddr2)
        {
            if (TuningUtil.ListEqual(listAddr1, listAddr2))
            {
                return true;
            }
            List<string> listFlatPolicyAddr = new List<string>();
            List<string> FlatAddr;
            foreach (string item2 in listAddr1)
            {
                FlatAddr = this.natBase._FWAddressCollections.FlatAddress(item2);
                listFlatPolicyAddr.AddRange(FlatAddr);
            }
            List<string> listFlatPolicyAddr2 = new List<string>();
            foreach (string item2 in listAddr2)
            {
                FlatAddr = this.natBase._FWAddressCollections.FlatAddress(item2);
                listFlatPolicyAddr2.AddRange(FlatAddr);
            }
            // An empty flattened side ends the check here, so entries that FlatAddress expands to
            // nothing never reach the range-based test.
            if ((listFlatPolicyAddr.Count == 0) || (listFlatPolicyAddr2.Count == 0))
            {
                return false;
            }

            List<string> listOverlap = TuningUtil.GetListNameOverlap(listFlatPolicyAddr, listFlatPolicyAddr2);
            // Example: listAddr1 [grpA] flattening to [h1, h2, h3] and listAddr2 [h1, h3]. The
            // overlap has the same length as listAddr2's flattened list, 2, so the result is true
            // without a range check.
            if (listOverlap.Count == listFlatPolicyAddr2.Count)
            {
                return true;
            }
            else
            {
                // The names alone did not show coverage, so address ranges decide. This can accept
                // an entry that lies inside another entry of a different name.
                if (this.CheckAddressFullInclusive(listAddr1, listAddr2))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Service counterpart of CompareAddressShadow, using FlatService expansions and no range
        /// fallback. listServ1 covers listServ2 when the raw lists are equal, or when the overlap
        /// of the flattened names is non-empty and as long as listServ2's flattened list.
        /// </summary>
        public bool CompareServiceShadow(List<string> listServ1, List<string> listServ2)
        {
            if (TuningUtil.ListEqual(listServ1, listServ2))
            {
                return true;
            }
            List<string> listFlatPolicyServ = new List<string>();
            List<string> FlatServ;
            foreach (string item2 in listServ1)
            {
                FlatServ = this.natBase._FWServiceCollections.FlatService(item2);
                listFlatPolicyServ.AddRange(FlatServ);
            }
            List<string> listFlatPolicyServ2 = new List<string>();
            foreach (string item2 in listServ2)
            {
                FlatServ = this.natBase._FWServiceCollections.FlatService(item2);
                listFlatPolicyServ2.AddRange(FlatServ);
            }


            List<string> listOverlap = TuningUtil.GetListNameOverlap(listFlatPolicyServ, listFlatPolicyServ2);
            // The Count > 0 test makes two empty expansions fail, unless ListEqual already
            // accepted the raw lists above.
            if (listOverlap.Count > 0 && listOverlap.Count == listFlatPolicyServ2.Count)
            {
                return true;
            }
            return false;

        }
        #region all functions of OptimizeRule1
        /// <summary>
        /// Folds every later rule of listMerge into listMerge[0], which is kept, and returns the
        /// other rules for the caller to remove. Source addresses are joined without duplicates,
        /// and "all" swallows every other entry. Any entry that is a member of a group already in
        /// the list, directly or through nested groups, is then dropped. The caller must pass at
        /// least one rule, and listMerge[0] is edited in place.
        /// </summary>
        public List<PolicyOrg> OptimizeRule1_MergePolicySource(List<PolicyOrg> listMerge)
        {
            List<PolicyOrg> removeList = new List<PolicyOrg>();
            // For OptimizePolicy_Rule1 this is the anchor NAT rule or, when the following non-NAT
            // rule matched the anchor, that rule.
            PolicyOrg MasterPolicy = listMerge[0];
            for (int i = 1; i < listMerge.Count(); i++)
            {
                if (!string.IsNullOrEmpty(listMerge[i].strAutoGenComment))
                {
                    if (MasterPolicy.strAutoGenComment.Contains("applied by"))
                    {
                        MasterPolicy.strAutoGenComment += " and ";
                        if (listMerge[i].strAutoGenComment.Contains("applied by"))
                        {
                            // "applied by ".Length is 11, so the slice starts just after the
                            // phrase and its trailing space: in "NAT 2 applied by P" the phrase
                            // starts at index 6 and the slice at 17, giving "P".
                            MasterPolicy.strAutoGenComment += listMerge[i].strAutoGenComment.Substring(listMerge[i].strAutoGenComment.IndexOf("applied by") + "applied by ".Length);
                        }
                        else
                        {
                            MasterPolicy.strAutoGenComment += listMerge[i].strAutoGenComment;
                        }
                    }
                    else
                    {
                        MasterPolicy.strAutoGenComment += " applied by ";
                        if (listMerge[i].strAutoGenComment.Contains("applied by"))
                        {
                            MasterPolicy.strAutoGenComment += listMerge[i].strAutoGenComment.Substring(listMerge[i].strAutoGenComment.IndexOf("applied by") + "applied by ".Length);
                        }
                        else
                        {
                            MasterPolicy.strAutoGenComment += listMerge[i].strAutoGenComment;
                        }
                    }
                }
                // Generated comment lines are copied only when both rules already carry a
                // non-empty list, and a line already present is not repeated. An empty list on the
                // master therefore stays empty.
                if (MasterPolicy.listGenComment != null && listMerge[i].listGenComment != null)
                {
                    if (MasterPolicy.listGenComment.Count > 0 && listMerge[i].listGenComment.Count > 0)
                    {
                        foreach (string strComment in listMerge[i].listGenComment)
                        {
                            if (!MasterPolicy.listGenComment.Contains(strComment))
                            {
                                MasterPolicy.listGenComment.Add(strComment);
                            }
                        }
                    }

                }
                // Each rule after the first is returned for removal, whatever its comments held.
                removeList.Add(listMerge[i]);
                foreach (string item in listMerge[i].listSrcAddr)
                {
                    if (!MasterPolicy.listSrcAddr.Contains(item))
                    {
                        MasterPolicy.listSrcAddr.Add(item);
                    }
                }
            }
            // If any merged rule used "all", the joined list shrinks to that single entry, since
            // it already covers the rest.
            if (MasterPolicy.listSrcAddr.Contains("all"))
            {
                MasterPolicy.listSrcAddr.Clear();
                MasterPolicy.listSrcAddr.Add("all");
            }
            List<string> listRedundancy = new List<string>();
            // Example: sources [grpA, h1, h2] where grpA contains h1. PickGroupObject yields
            // [grpA], CheckGroupMember finds h1 in it, and the list becomes [grpA, h2]. A member
            // reached only through a nested group is also found, by the recursion in
            // CheckGroupMember.
            List<string> listGroup = this.PickGroupObject(MasterPolicy.listSrcAddr);
            if (listGroup.Count > 0)
            {
                foreach (string item in MasterPolicy.listSrcAddr)
                {
                    if (this.CheckGroupMember(item, listGroup))
                    {
                        listRedundancy.Add(item);
                    }
                }
            }
            // The trimmed list is used only if something remains, so this step never leaves the
            // rule without sources.
            if (listRedundancy.Count > 0)
            {
                List<string> tmpList = TuningUtil.ListSubtract(MasterPolicy.listSrcAddr, listRedundancy);
                if (tmpList.Count > 0)
                {
                    MasterPolicy.listSrcAddr = tmpList;
                }
            }
            return removeList;

        }
        /// <summary>
        /// Two NAT rules may share a source merge when their interfaces, destinations and services
        /// are equal. In addition, either both lack a pool list, in which case the source NAT flags
        /// must also match, or both carry equal pool lists. A rule with a pool list never matches
        /// one without. Sources are not compared, since they are what the merge combines.
        /// </summary>
        public bool OptimizeRule1_ComparePolicy(PolicyOrg policy1, PolicyOrg policy2)
        {
            if ((policy1.listPoolName == null) && (policy2.listPoolName == null))
            {
                bool cmpSrcIntf = TuningUtil.ListEqual(policy1.listSrcIntf, policy2.listSrcIntf);
                bool cmpDstIntf = TuningUtil.ListEqual(policy1.listDstIntf, policy2.listDstIntf);
                bool cmpDstAddr = TuningUtil.ListEqual(policy1.listDstAddr, policy2.listDstAddr);
                bool cmpSrv = TuningUtil.ListEqual(policy1.listService, policy2.listService);

                bool cmpIsNat = (policy1.SourceNATEnable == policy2.SourceNATEnable);
                if (cmpSrcIntf && cmpDstIntf && cmpDstAddr && cmpSrv && cmpIsNat)
                {
                    return true;
                }
            }
            else if ((policy1.listPoolName != null) && (policy2.listPoolName != null))
            {
                bool cmpPoolName = TuningUtil.ListEqual(policy1.listPoolName, policy2.listPoolName);
                if (cmpPoolName)
                {
                    bool cmpSrcIntf = TuningUtil.ListEqual(policy1.listSrcIntf, policy2.listSrcIntf);
                    bool cmpDstIntf = TuningUtil.ListEqual(policy1.listDstIntf, policy2.listDstIntf);
                    bool cmpDstAddr = TuningUtil.ListEqual(policy1.listDstAddr, policy2.listDstAddr);
                    bool cmpSrv = TuningUtil.ListEqual(policy1.listService, policy2.listService);

                    if (cmpSrcIntf && cmpDstIntf && cmpDstAddr && cmpSrv)
                    {
                        return true;
                    }
                }

            }
            return false;
        }
        /// <summary>
        /// Merges runs of consecutive NAT rules that match the run's first rule (the anchor) by
        /// OptimizeRule1_ComparePolicy, joining their sources into one rule. A run ends at the
        /// first NAT rule that does not match, or at the first non-NAT rule. If that non-NAT rule
        /// also matches the anchor, it is placed first, keeps the joined sources, and every NAT
        /// rule of the run is removed.
        /// </summary>
        public bool OptimizePolicy_Rule1()
        {
            List<PolicyOrg> listRemove = new List<PolicyOrg>();
            for (int idx_curr = 0; idx_curr < this.listPolicy.Count; idx_curr++)
            {
                PolicyOrg policyOriginal = this.listPolicy[idx_curr];
                if (this.IsNatPolicy(policyOriginal.strOriginal))
                {
                    List<PolicyOrg> equa_list = new List<PolicyOrg>();
                    equa_list.Add(policyOriginal);
                    // Candidates are always compared with the anchor, not with the rule absorbed
                    // last, so each member of a run matches the anchor on the compared fields.
                    for (int idx_next = idx_curr + 1; idx_next < this.listPolicy.Count; idx_next++)
                    {
                        PolicyOrg policyNext = this.listPolicy[idx_next];
                        if (!this.IsNatPolicy(policyNext.strOriginal))
                        {
                            // A lone anchor followed by a non-NAT rule has nothing to merge, and
                            // that non-NAT rule is not compared.
                            if (equa_list.Count <= 1)
                            {
                                break;
                            }
                            bool ret = this.OptimizeRule1_ComparePolicy(policyOriginal, policyNext);
                            if (ret)
                            {
                                List<PolicyOrg> newEqua_list = new List<PolicyOrg>();
                                newEqua_list.Add(policyNext);
                                newEqua_list.AddRange(equa_list);
                                equa_list = newEqua_list;
                                // Putting the non-NAT rule at the front makes it listMerge[0], the
                                // rule that survives the merge.
                                idx_curr++;
                            }
                            // The merge also runs when the non-NAT rule did not match; the anchor
                            // NAT rule is then the master.
                            List<PolicyOrg> tmp = this.OptimizeRule1_MergePolicySource(equa_list);
                            listRemove.AddRange(tmp);
                            break;
                        }
                        else
                        {
                            bool ret = this.OptimizeRule1_ComparePolicy(policyOriginal, policyNext);
                            if (ret)
                            {
                                equa_list.Add(policyNext);
                                // Advancing idx_curr for each absorbed rule makes the outer loop
                                // resume after the run, so an absorbed rule does not become an
                                // anchor of its own. Example: N1, N2, N3, F with N2 and N3
                                // matching N1: idx_curr moves from 0 to 2 during the scan and the
                                // outer loop continues at 3.
                                idx_curr++;
                                // A run that reaches the end of the list is merged here, because
                                // no non-matching rule follows to trigger the merge.
                                if (idx_next == this.listPolicy.Count - 1)
                                {
                                    listRemove.AddRange(this.OptimizeRule1_MergePolicySource(equa_list));
                                }
                                continue;
                            }
                            else
                            {
                                // The anchor alone matched nothing, so nothing is merged and the
                                // outer loop moves to the next rule.
                                if (equa_list.Count <= 1)
                                {
                                    break;
                                }
                                List<PolicyOrg> tmp = this.OptimizeRule1_MergePolicySource(equa_list);
                                listRemove.AddRange(tmp);
                                break;

                            }
                        }

                    }


                }
            }
            // Removal waits until the scan ends so the indices used above keep pointing at the
            // same rules. List.Remove drops the first element equal to each item, by PolicyOrg's
            // equality.
            if (listRemove.Count > 0)
            {
                foreach (PolicyOrg item in listRemove)
                {
                    this.listPolicy.Remove(item);
                }
            }
            return true;
        }
        #endregion

        #region all functions of OptimizeRule2
        /// <summary>
        /// Keeps, in input order, the entries of listAddress for which GC.CheckPKConstrain returns
        /// false. CheckGroupMember then fetches each kept entry with GC.GetValueByPK as an
        /// AddressGroup. An empty input gives an empty list.
        /// </summary>
        public List<string> PickGroupObject(List<string> listAddress)
        {
            List<string> listOnlyGroup = new List<string>();
            foreach (string item in listAddress)
            {
                if (!this.natBase._FWAddressCollections.GC.CheckPKConstrain(item))
                {
                    listOnlyGroup.Add(item);
                }
            }
            return listOnlyGroup;
        }
        /// <summary>
        /// Returns true when strAddr is a member of any group in listGrpAddr, either directly
        /// through HasMember or inside a nested group. Groups are tried in order and the first hit
        /// ends the search. An empty listGrpAddr gives false.
        /// </summary>
        public bool CheckGroupMember(string strAddr, List<string> listGrpAddr)
        {
            AddressGroup listother;
            foreach (string item in listGrpAddr)
            {
                listother = this.natBase._FWAddressCollections.GC.GetValueByPK(item);
                if (listother.HasMember(strAddr))
                {
                    return true;
                }
                // The recursion follows member lists downward, so a member two or more groups deep
                // is still found.
                List<string> nextGroupObj = this.PickGroupObject(listother.MemberList);
                if (nextGroupObj.Count > 0)
                {
                    if (this.CheckGroupMember(strAddr, nextGroupObj))
                    {
                        return true;
                    }
                }

            }
            return false;
        }
        /// <summary>
        /// Same steps as OptimizeRule1_MergePolicySource, applied to destinations. listMerge[0]
        /// gains the other rules' destination addresses, comments and generated lines, "all"
        /// shrinks the list to itself, and entries found inside a listed group are dropped while
        /// something remains. The rules after the first are returned for removal.
        /// </summary>
        public List<PolicyOrg> OptimizeRule2_MergePolicyDestination(List<PolicyOrg> listMerge)
        {
            List<PolicyOrg> removeList = new List<PolicyOrg>();
            PolicyOrg MasterPolicy = new PolicyOrg();
            MasterPolicy = listMerge[0];
            for (int i = 1; i < listMerge.Count(); i++)
            {
                if (!string.IsNullOrEmpty(listMerge[i].strAutoGenComment))
                {
                    if (MasterPolicy.strAutoGenComment.Contains("applied by"))
                    {
                        MasterPolicy.strAutoGenComment += " and ";
                        if (listMerge[i].strAutoGenComment.Contains("applied by"))
                        {
                            MasterPolicy.strAutoGenComment += listMerge[i].strAutoGenComment.Substring(listMerge[i].strAutoGenComment.IndexOf("applied by") + "applied by ".Length);
                        }
                        else
                        {
                            MasterPolicy.strAutoGenComment += listMerge[i].strAutoGenComment;
                        }
                    }
                    else
                    {
                        MasterPolicy.strAutoGenComment += " applied by ";
                        if (listMerge[i].strAutoGenComment.Contains("applied by"))
                        {
                            MasterPolicy.strAutoGenComment += listMerge[i].strAutoGenComment.Substring(listMerge[i].strAutoGenComment.IndexOf("applied by") + "applied by ".Length);
                        }
                        else
                        {
                            MasterPolicy.strAutoGenComment += listMerge[i].strAutoGenComment;
                        }
                    }
                }
                if (MasterPolicy.listGenComment != null && listMerge[i].listGenComment != null)
                {
                    if (MasterPolicy.listGenComment.Count > 0 && listMerge[i].listGenComment.Count > 0)
                    {
                        foreach (string strComment in listMerge[i].listGenComment)
                        {
                            if (!MasterPolicy.listGenComment.Contains(strComment))
                            {
                                MasterPolicy.listGenComment.Add(strComment);
                            }
                        }
                    }

                }
                removeList.Add(listMerge[i]);
                foreach (string item in listMerge[i].listDstAddr)
                {
                    if (!MasterPolicy.listDstAddr.Contains(item))
                    {
                        MasterPolicy.listDstAddr.Add(item);
                    }
                }
            }
            // Same "all" rule as for sources: one "all" among the joined destinations replaces
            // them all.
            if (MasterPolicy.listDstAddr.Contains("all"))
            {
                MasterPolicy.listDstAddr.Clear();
                MasterPolicy.listDstAddr.Add("all");
            }
            List<string> listRedundancy = new List<string>();
            List<string> listGroup = this.PickGroupObject(MasterPolicy.listDstAddr);
            if (listGroup.Count > 0)
            {
                foreach (string item in MasterPolicy.listDstAddr)
                {
                    if (this.CheckGroupMember(item, listGroup))
                    {
                        listRedundancy.Add(item);
                    }
                }
            }
            if (listRedundancy.Count > 0)
            {
                List<string> tmpList = TuningUtil.ListSubtract(MasterPolicy.listDstAddr, listRedundancy);
                if (tmpList.Count > 0)
                {
                    MasterPolicy.listDstAddr = tmpList;
                }
            }
            return removeList;
        }
        /// <summary>
        /// True when every destination entry contains "vip-" anywhere in its name. One plain entry
        /// makes it false, and an empty destination list counts as true. OptimizePolicy_Rule2 uses
        /// it to keep VIP and non-VIP destinations out of one merged rule.
        /// </summary>
        public bool IsVIPPolicy(PolicyOrg policy)
        {
            bool vip = true;
            foreach (string addr in policy.listDstAddr)
            {
                if (!addr.Contains("vip-"))
                {
                    vip = false;
                    break;
                }
            }
            return vip;
        }
        /// <summary>
        /// Destination merge condition: interfaces, sources and services equal, with the same pool
        /// rule as OptimizeRule1_ComparePolicy but no source NAT flag test. Destinations are left
        /// out because they are what the merge combines.
        /// </summary>
        public bool OptimizeRule2_ComparePolicy(PolicyOrg policy1, PolicyOrg policy2)
        {
            if ((policy1.listPoolName == null) && (policy2.listPoolName == null))
            {
                bool cmpSrcIntf = TuningUtil.ListEqual(policy1.listSrcIntf, policy2.listSrcIntf);
                bool cmpDstIntf = TuningUtil.ListEqual(policy1.listDstIntf, policy2.listDstIntf);
                bool cmpSrcAddr = TuningUtil.ListEqual(policy1.listSrcAddr, policy2.listSrcAddr);
                bool cmpSrv = TuningUtil.ListEqual(policy1.listService, policy2.listService);
                if (cmpSrcIntf && cmpDstIntf && cmpSrcAddr && cmpSrv)
                {
                    return true;
                }
            }
            else if ((policy1.listPoolName != null) && (policy2.listPoolName != null))
            {
                bool cmpPoolName = TuningUtil.ListEqual(policy1.listPoolName, policy2.listPoolName);
                if (cmpPoolName)
                {
                    bool cmpSrcIntf = TuningUtil.ListEqual(policy1.listSrcIntf, policy2.listSrcIntf);
                    bool cmpDstIntf = TuningUtil.ListEqual(policy1.listDstIntf, policy2.listDstIntf);
                    bool cmpSrcAddr = TuningUtil.ListEqual(policy1.listSrcAddr, policy2.listSrcAddr);
                    bool cmpSrv = TuningUtil.ListEqual(policy1.listService, policy2.listService);
                    if (cmpSrcIntf && cmpDstIntf && cmpSrcAddr && cmpSrv)
                    {
                        return true;
                    }
                }

            }
            return false;
        }
        /// <summary>
        /// Same run scan as OptimizePolicy_Rule1, this time joining destinations, with two
        /// differences. A non-NAT rule only closes the run and is never compared. A matching NAT
        /// rule whose VIP status differs from the anchor's is passed over without ending the run,
        /// so one merge can gather rules that are not adjacent.
        /// </summary>
        public bool OptimizePolicy_Rule2()
        {
            List<PolicyOrg> listRemove = new List<PolicyOrg>();
            for (int idx_curr = 0; idx_curr < this.listPolicy.Count; idx_curr++)
            {
                PolicyOrg policyOriginal = this.listPolicy[idx_curr];
                if (this.IsNatPolicy(policyOriginal.strOriginal))
                {
                    // The anchor's VIP status is computed once, and each candidate is compared
                    // with it.
                    bool isVIPPolicy = this.IsVIPPolicy(policyOriginal);
                    List<PolicyOrg> equa_list = new List<PolicyOrg>();
                    equa_list.Add(policyOriginal);
                    for (int idx_next = idx_curr + 1; idx_next < this.listPolicy.Count; idx_next++)
                    {
                        PolicyOrg policyNext = this.listPolicy[idx_next];
                        if (!this.IsNatPolicy(policyNext.strOriginal))
                        {
                            if (equa_list.Count <= 1)
                            {
                                break;
                            }
                            // The non-NAT rule is not compared here, so the joined destinations
                            // always end up on the anchor NAT rule.
                            List<PolicyOrg> tmp = this.OptimizeRule2_MergePolicyDestination(equa_list);
                            listRemove.AddRange(tmp);
                            break;
                        }
                        else
                        {
                            bool ret = this.OptimizeRule2_ComparePolicy(policyOriginal, policyNext);
                            bool isVIPNextPolicy = this.IsVIPPolicy(policyNext);
                            if (ret)
                            {
                                // A VIP mismatch neither joins the run nor ends it, and idx_curr
                                // advances only for rules that joined.
                                if (isVIPPolicy == isVIPNextPolicy)
                                {
                                    equa_list.Add(policyNext);
                                    idx_curr++;
                                }
                                // At the end of the list the run is merged only if it grew beyond
                                // the anchor, because the last rule may have been a skipped VIP
                                // mismatch.
                                if (idx_next == this.listPolicy.Count - 1 && equa_list.Count > 1)
                                {
                                    listRemove.AddRange(this.OptimizeRule2_MergePolicyDestination(equa_list));
                                }
                                continue;
                            }
                            else
                            {
                                if (equa_list.Count <= 1)
                                {
                                    break;
                                }
                                List<PolicyOrg> tmp = this.OptimizeRule2_MergePolicyDestination(equa_list);
                                listRemove.AddRange(tmp);
                                break;
                            }
                        }

                    }


                }
            }
            if (listRemove.Count > 0)
            {
                foreach (PolicyOrg item in listRemove)
                {
                    this.listPolicy.Remove(item);
                }
            }
            return true;
        }
        #endregion
        #region all functions of OptimizeRule3
        /// <summary>
        /// Same steps as the Rule1 merge, applied to services: listMerge[0] gains every other
        /// rule's services without duplicates, and the rest are returned for removal. "ALL", upper
        /// case here unlike the "all" used for addresses, shrinks the list to itself. Services get
        /// no group redundancy check.
        /// </summary>
        public List<PolicyOrg> OptimizeRule3_MergePolicyService(List<PolicyOrg> listMerge)
        {
            List<PolicyOrg> removeList = new List<PolicyOrg>();
            PolicyOrg MasterPolicy = new PolicyOrg();
            MasterPolicy = listMerge[0];
            for (int i = 1; i < listMerge.Count(); i++)
            {
                if (!string.IsNullOrEmpty(listMerge[i].strAutoGenComment))
                {
                    if (MasterPolicy.strAutoGenComment.Contains("applied by"))
                    {
                        MasterPolicy.strAutoGenComment += " and ";
                        if (listMerge[i].strAutoGenComment.Contains("applied by"))
                        {
                            MasterPolicy.strAutoGenComment += listMerge[i].strAutoGenComment.Substring(listMerge[i].strAutoGenComment.IndexOf("applied by") + "applied by ".Length);
                        }
                        else
                        {
                            MasterPolicy.strAutoGenComment += listMerge[i].strAutoGenComment;
                        }
                    }
                    else
                    {
                        MasterPolicy.strAutoGenComment += " applied by ";
                        if (listMerge[i].strAutoGenComment.Contains("applied by"))
                        {
                            MasterPolicy.strAutoGenComment += listMerge[i].strAutoGenComment.Substring(listMerge[i].strAutoGenComment.IndexOf("applied by") + "applied by ".Length);
                        }
                        else
                        {
                            MasterPolicy.strAutoGenComment += listMerge[i].strAutoGenComment;
                        }
                    }
                }
                if (MasterPolicy.listGenComment != null && listMerge[i].listGenComment != null)
                {
                    if (MasterPolicy.listGenComment.Count > 0 && listMerge[i].listGenComment.Count > 0)
                    {

                        foreach (string strComment in listMerge[i].listGenComment)
                        {
                            if (!MasterPolicy.listGenComment.Contains(strComment))
                            {
                                MasterPolicy.listGenComment.Add(strComment);
                            }
                        }
                    }
                }
                removeList.Add(listMerge[i]);
                foreach (string item in listMerge[i].listService)
                {
                    if (!MasterPolicy.listService.Contains(item))
                    {
                        MasterPolicy.listService.Add(item);
                    }
                }
            }
            if (MasterPolicy.listService.Contains("ALL"))
            {
                MasterPolicy.listService.Clear();
                MasterPolicy.listService.Add("ALL");
            }
            return removeList;
        }
        /// <summary>
        /// Service merge condition: interfaces, sources and destinations equal, with the same pool
        /// rule as the Rule1 and Rule2 comparisons and no source NAT flag test.
        /// </summary>
        public bool OptimizeRule3_ComparePolicy(PolicyOrg policy1, PolicyOrg policy2)
        {
            if ((policy1.listPoolName == null) && (policy2.listPoolName == null))
            {
                bool cmpSrcIntf = TuningUtil.ListEqual(policy1.listSrcIntf, policy2.listSrcIntf);
                bool cmpDstIntf = TuningUtil.ListEqual(policy1.listDstIntf, policy2.listDstIntf);
                bool cmpSrcAddr = TuningUtil.ListEqual(policy1.listSrcAddr, policy2.listSrcAddr);
                bool cmpDstAddr = TuningUtil.ListEqual(policy1.listDstAddr, policy2.listDstAddr);
                if (cmpSrcIntf && cmpDstIntf && cmpSrcAddr && cmpDstAddr)
                {
                    return true;
                }
            }
            else if ((policy1.listPoolName != null) && (policy2.listPoolName != null))
            {
                bool cmpPoolName = TuningUtil.ListEqual(policy1.listPoolName, policy2.listPoolName);
                if (cmpPoolName)
                {
                    bool cmpSrcIntf = TuningUtil.ListEqual(policy1.listSrcIntf, policy2.listSrcIntf);
                    bool cmpDstIntf = TuningUtil.ListEqual(policy1.listDstIntf, policy2.listDstIntf);
                    bool cmpSrcAddr = TuningUtil.ListEqual(policy1.listSrcAddr, policy2.listSrcAddr);
                    bool cmpDstAddr = TuningUtil.ListEqual(policy1.listDstAddr, policy2.listDstAddr);
                    if (cmpSrcIntf && cmpDstIntf && cmpSrcAddr && cmpDstAddr)
                    {
                        return true;
                    }
                }

            }

            return false;
        }

        /// <summary>
        /// Same run scan as OptimizePolicy_Rule1 for services, except that a non-NAT rule only
        /// closes the run and never becomes its master.
        /// </summary>
        public bool OptimizePolicy_Rule3()
        {
            List<PolicyOrg> listRemove = new List<PolicyOrg>();
            for (int idx_curr = 0; idx_curr < this.listPolicy.Count; idx_curr++)
            {
                PolicyOrg policyOriginal = this.listPolicy[idx_curr];
                if (this.IsNatPolicy(policyOriginal.strOriginal))
                {
                    List<PolicyOrg> equa_list = new List<PolicyOrg>();
                    equa_list.Add(policyOriginal);
                    for (int idx_next = idx_curr + 1; idx_next < this.listPolicy.Count; idx_next++)
                    {
                        PolicyOrg policyNext = this.listPolicy[idx_next];
                        if (!this.IsNatPolicy(policyNext.strOriginal))
                        {
                            if (equa_list.Count <= 1)
                            {
                                break;
                            }
                            // With two or more NAT rules in the run, the services join on the
                            // anchor and the other NAT rules are returned for removal.
                            List<PolicyOrg> tmp = this.OptimizeRule3_MergePolicyService(equa_list);
                            listRemove.AddRange(tmp);
                            break;
                        }
                        else
                        {
                            bool ret = this.OptimizeRule3_ComparePolicy(policyOriginal, policyNext);
                            if (ret)
                            {
                                equa_list.Add(policyNext);
                                idx_curr++;
                                if (idx_next == this.listPolicy.Count - 1)
                                {
                                    listRemove.AddRange(this.OptimizeRule3_MergePolicyService(equa_list));
                                }
                                continue;
                            }
                            else
                            {
                                if (equa_list.Count <= 1)
                                {
                                    break;
                                }
                                List<PolicyOrg> tmp = this.OptimizeRule3_MergePolicyService(equa_list);
                                listRemove.AddRange(tmp);
                                break;
                            }
                        }
                    }
                }
            }
            if (listRemove.Count > 0)
            {
                foreach (PolicyOrg item in listRemove)
                {
                    this.listPolicy.Remove(item);
                }
            }
            return true;
        }
        #endregion

        #region all functions of OptimizeRule4
        /// <summary>
        /// Merge NatPolicy into FirewallPolicy
        /// </summary>
        /// <param name="FirewallPolicy"></param>
        /// <param name="NatPolicy"></param>
        /// <returns>Merged policy, output to replace the firewall policy </returns>
        public PolicyOrg OptimizeRule4_MergePolicy(PolicyOrg FirewallPolicy, PolicyOrg NatPolicy)
        {
            // The access rule takes the NAT rule's NAT type and, when it is non-empty, the NAT
            // rule's pool List object itself. Comments are joined in the same "applied by ... and
            // ..." form the NAT merges use.
            FirewallPolicy.nNATType = NatPolicy.nNATType;
            if (NatPolicy.listPoolName != null)
            {
                if (NatPolicy.listPoolName.Count > 0)
                {
                    FirewallPolicy.listPoolName = NatPolicy.listPoolName;
                }
            }
            if (!string.IsNullOrEmpty(NatPolicy.strAutoGenComment))
            {
                if (FirewallPolicy.strAutoGenComment.Contains("applied by"))
                {
                    FirewallPolicy.strAutoGenComment += " and ";
                    if (NatPolicy.strAutoGenComment.Contains("applied by"))
                    {
                        FirewallPolicy.strAutoGenComment += NatPolicy.strAutoGenComment.Substring(NatPolicy.strAutoGenComment.IndexOf("applied by") + "applied by ".Length);
                    }
                    else
                    {
                        FirewallPolicy.strAutoGenComment += NatPolicy.strAutoGenComment;
                    }
                }
                else
                {
                    FirewallPolicy.strAutoGenComment += " applied by ";
                    if (NatPolicy.strAutoGenComment.Contains("applied by"))
                    {
                        FirewallPolicy.strAutoGenComment += NatPolicy.strAutoGenComment.Substring(NatPolicy.strAutoGenComment.IndexOf("applied by") + "applied by ".Length);
                    }
                    else
                    {
                        FirewallPolicy.strAutoGenComment += NatPolicy.strAutoGenComment;
                    }
                }
            }
            if(FirewallPolicy.listGenComment!=null && NatPolicy.listGenComment!=null)
            {
                if(FirewallPolicy.listGenComment.Count>0 && NatPolicy.listGenComment.Count > 0)
                {

                    foreach(string strComment in NatPolicy.listGenComment)
                    {
                        if(!FirewallPolicy.listGenComment.Contains(strComment))
                        {
                            FirewallPolicy.listGenComment.Add(strComment);
                        }
                    }
                }
            }
            return FirewallPolicy;

        }

        /// <summary>
        /// to compare Firewall policy and NAT policy, 
        /// condition1: source intf, destination intf, destination address and service should be exactly the same.
        /// condition2: the flattened source addresses of both policies should be equal
        /// </summary>
        /// <param name="FirewallPolicy"></param>
        /// <param name="NatPolicy"></param>
        /// <returns></returns>
        public bool OptimizeRule4_ComparePolicy(PolicyOrg FirewallPolicy, PolicyOrg NatPolicy)
        {
            bool cmpSrcIntf = TuningUtil.ListEqual(FirewallPolicy.listSrcIntf, NatPolicy.listSrcIntf);
            bool cmpDstIntf = TuningUtil.ListEqual(FirewallPolicy.listDstIntf, NatPolicy.listDstIntf);
            bool cmpDstAddr = TuningUtil.ListEqual(FirewallPolicy.listDstAddr, NatPolicy.listDstAddr);
            bool cmpSrv = TuningUtil.ListEqual(FirewallPolicy.listService, NatPolicy.listService);
            if (cmpSrcIntf && cmpDstIntf && cmpDstAddr && cmpSrv)
            {
                // Flattening lets a group on one side equal the same hosts listed one by one on
                // the other. If either side flattens to nothing, the rules do not match.
                List<string> listFWSrcAddr = new List<string>();
                List<string> listFWSrcAddrExpread;
                foreach (var item in FirewallPolicy.listSrcAddr)
                {
                    listFWSrcAddrExpread = this.natBase._FWAddressCollections.FlatAddress(item);
                    listFWSrcAddr.AddRange(listFWSrcAddrExpread);
                }
                List<string> listNatSrcAddr = new List<string>();
                List<string> listNatSrcAddrExpread;
                foreach (var item in NatPolicy.listSrcAddr)
                {
                    listNatSrcAddrExpread = this.natBase._FWAddressCollections.FlatAddress(item);
                    listNatSrcAddr.AddRange(listNatSrcAddrExpread);
                }
                if (listFWSrcAddr.Count == 0 || listNatSrcAddr.Count == 0)
                {
                    return false;
                }
                // ListEqual decides on the flattened names, so the raw entries may differ, as with
                // a group on one side and its members on the other.
                bool cmpSrcAddr = TuningUtil.ListEqual(listFWSrcAddr, listNatSrcAddr);
                if (cmpSrcAddr)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// to compare Firewall policy and NAT policy, 
        /// condition1: source intf and destination intf should be exactly the same.
        /// condition2: the flattened source addresses of both policies should be equal
        /// </summary>
        /// <param name="FirewallPolicy"></param>
        /// <param name="NatPolicy"></param>
        /// <returns></returns>
        public bool OptimizeRule4_ComparePolicySourceEqual(PolicyOrg FirewallPolicy, PolicyOrg NatPolicy)
        {
            bool cmpSrcIntf = TuningUtil.ListEqual(FirewallPolicy.listSrcIntf, NatPolicy.listSrcIntf);
            bool cmpDstIntf = TuningUtil.ListEqual(FirewallPolicy.listDstIntf, NatPolicy.listDstIntf);
            // Unlike OptimizeRule4_ComparePolicy, this test ignores destinations and services. A
            // match therefore only aligns the NAT rule's source list and never merges the two
            // rules.
            if (cmpSrcIntf && cmpDstIntf)
            {
                List<string> listFWSrcAddr = new List<string>();
                List<string> listFWSrcAddrExpread;
                foreach (var item in FirewallPolicy.listSrcAddr)
                {
                    listFWSrcAddrExpread = this.natBase._FWAddressCollections.FlatAddress(item);
                    listFWSrcAddr.AddRange(listFWSrcAddrExpread);
                }
                List<string> listNatSrcAddr = new List<string>();
                List<string> listNatSrcAddrExpread;
                foreach (var item in NatPolicy.listSrcAddr)
                {
                    listNatSrcAddrExpread = this.natBase._FWAddressCollections.FlatAddress(item);
                    listNatSrcAddr.AddRange(listNatSrcAddrExpread);
                }
                if (listFWSrcAddr.Count == 0 || listNatSrcAddr.Count == 0)
                {
                    return false;
                }
                bool cmpSrcAddr = TuningUtil.ListEqual(listFWSrcAddr, listNatSrcAddr);
                if (cmpSrcAddr)
                {
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// to compare Firewall policy and NAT policy, 
        /// condition1: source intf and destination intf should be exactly the same.
        /// condition2: FirewallPolicy contains all source address in NATPolicy
        /// example: FirewallPolicy:source address = host_10.1.1.0/24, NATPolicy:source address = host_10.1.1.1 
        /// </summary>
        /// <param name="FirewallPolicy"></param>
        /// <param name="NatPolicy"></param>
        /// <returns></returns>
        public bool OptimizeRule4_ComparePolicySourceContain(PolicyOrg FirewallPolicy, PolicyOrg NatPolicy)
        {
            bool cmpSrcIntf = TuningUtil.ListEqual(FirewallPolicy.listSrcIntf, NatPolicy.listSrcIntf);
            bool cmpDstIntf = TuningUtil.ListEqual(FirewallPolicy.listDstIntf, NatPolicy.listDstIntf);
            if (cmpSrcIntf && cmpDstIntf)
            {
                List<string> listFWSrcAddr = new List<string>();
                List<string> listFWSrcAddrExpread;
                foreach (var item in FirewallPolicy.listSrcAddr)
                {
                    listFWSrcAddrExpread = this.natBase._FWAddressCollections.FlatAddress(item);
                    listFWSrcAddr.AddRange(listFWSrcAddrExpread);
                }
                List<string> listNatSrcAddr = new List<string>();
                List<string> listNatSrcAddrExpread;
                foreach (var item in NatPolicy.listSrcAddr)
                {
                    listNatSrcAddrExpread = this.natBase._FWAddressCollections.FlatAddress(item);
                    listNatSrcAddr.AddRange(listNatSrcAddrExpread);
                }
                if (listFWSrcAddr.Count == 0 || listNatSrcAddr.Count == 0)
                {
                    return false;
                }

                // Containment is judged on flattened names: the overlap must be as long as the NAT
                // rule's flattened list. Example: access side flattens to [h1, h2, h3] and NAT
                // side to [h1, h3]; the overlap has length 2, equal to the NAT side, so the result
                // is true.
                List<string> listOverlap = TuningUtil.GetListNameOverlap(listFWSrcAddr, listNatSrcAddr);
                if (listOverlap.Count == listNatSrcAddr.Count)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Return the overlap of the two address, then remove from NatPolicy's source address.
        /// replace the source address of NatPolicy with FirewallPolicy's source address
        /// </summary>
        /// <param name="FirewallPolicy"></param>
        /// <param name="NatPolicy"></param>
        /// <returns></returns>
        public List<string> OptimizeRule4_PolicySourceOptimize(PolicyOrg FirewallPolicy, PolicyOrg NatPolicy)
        {
            List<string> listOverlap = new List<string>();
            List<string> listReplace = new List<string>();
            List<string> compSrcAddr = new List<string>();
            List<string> listFlatSrcAddr = new List<string>();
            List<string> listValue;
            Dictionary<string, List<string>> dicExpread = new Dictionary<string, List<string>>();
            foreach (string item in FirewallPolicy.listSrcAddr)
            {
                listValue = this.natBase._FWAddressCollections.FlatAddress(item);
                if (listValue.Count > 0)
                {
                    listFlatSrcAddr.AddRange(listValue);
                    if (!dicExpread.ContainsKey(item))
                    {
                        dicExpread.Add(item, listValue);
                    }
                }
            }
            // An access-rule source replaces NAT entries only when every name of its expansion is
            // among the NAT rule's raw source entries. Example: access sources [grpA] with grpA
            // flattening to [h1, h2], and NAT sources [h1, h2, h3]: h1 and h2 are removed and grpA
            // appended, leaving [h3, grpA]. A group whose expansion is only partly listed is
            // ignored.
            foreach (var item in dicExpread)
            {
                List<string> listFWAddrVal = item.Value;
                List<string> ov = TuningUtil.GetListNameOverlap(listFWAddrVal, NatPolicy.listSrcAddr);
                if (ov.Count == listFWAddrVal.Count)
                {
                    listOverlap.AddRange(ov);
                    listReplace.Add(item.Key);
                }
            }
            // Each matched name is removed once with List.Remove, and the replacing names are then
            // appended at the end, so the NAT rule's source order changes.
            if (listOverlap.Count > 0)
            {
                foreach (var item in listOverlap)
                {
                    NatPolicy.listSrcAddr.Remove(item);
                }
                NatPolicy.listSrcAddr.AddRange(listReplace);
            }
            return compSrcAddr;
        }
        /// <summary>
        /// Folds each NAT rule into the first access rule after it, passing over other NAT and VPN
        /// rules on the way. Only that access rule is examined, with three tests in turn. A full
        /// match merges the NAT rule into the access rule and removes it. Equal flattened sources
        /// give the NAT rule the access rule's source list. Contained sources rewrite NAT entries
        /// into the access rule's group names.
        /// </summary>
        public bool OptimizePolicy_Rule4()
        {
            List<PolicyOrg> listRemove = new List<PolicyOrg>();
            for (int idx_curr = 0; idx_curr < this.listPolicy.Count; idx_curr++)
            {
                PolicyOrg policyOriginal = this.listPolicy[idx_curr];
                if (this.IsNatPolicy(policyOriginal.strOriginal))
                {
                    // The inner loop passes over every rule that is not an access rule until it
                    // reaches the first one.
                    for (int idx_next = idx_curr + 1; idx_next < this.listPolicy.Count; idx_next++)
                    {
                        PolicyOrg policyNext = this.listPolicy[idx_next];
                        if (this.IsFirewallPolicy(policyNext.strOriginal))
                        {
                            List<string> listOverlap = TuningUtil.GetListNameOverlap(policyOriginal.listSrcAddr, policyNext.listSrcAddr);
                            // When the name overlap is as long as both source lists, the NAT rule
                            // takes the access rule's source list and source interfaces as the
                            // very same List objects. From then on, an in-place edit of either
                            // rule's list shows in both.
                            if(listOverlap.Count == policyOriginal.listSrcAddr.Count && listOverlap.Count ==policyNext.listSrcAddr.Count)
                            {
                                policyOriginal.listSrcAddr = policyNext.listSrcAddr;
                                policyOriginal.listSrcIntf = policyNext.listSrcIntf;
                            }
                            bool ret = this.OptimizeRule4_ComparePolicy(policyNext, policyOriginal);
                            if (ret)
                            {
                                // The access rule is kept and now carries the NAT settings; the
                                // NAT rule is queued for removal after the scan.
                                this.OptimizeRule4_MergePolicy(policyNext, policyOriginal);
                                listRemove.Add(policyOriginal);
                                break;
                                
                            }
                            ret = this.OptimizeRule4_ComparePolicySourceEqual(policyNext, policyOriginal);
                            if (ret)
                            {
                                // The NAT rule now shares the access rule's source List object, as
                                // above, and stays a separate rule.
                                policyOriginal.listSrcAddr = policyNext.listSrcAddr;
                                break;
                            }
                            ret = this.OptimizeRule4_ComparePolicySourceContain(policyNext, policyOriginal);
                            if (ret)
                            {
                                this.OptimizeRule4_PolicySourceOptimize(policyNext, policyOriginal);
                            }
                            // Whatever the outcome, the search for this NAT rule ends at the first
                            // access rule.
                            break;
                        }

                    }
                }
            }
            if (listRemove.Count > 0)
            {
                foreach (PolicyOrg item in listRemove)
                {
                    this.listPolicy.Remove(item);
                }
            }
            return true;
        }
        #endregion
        #region all functions of OptimizeRule5
        public PolicyOrg OptimizeRule5_MergePolicy(PolicyOrg FirewallPolicy, PolicyOrg NatPolicy)
        {
            FirewallPolicy.nNATType = NatPolicy.nNATType;
            if (NatPolicy.listPoolName != null)
            {
                if (NatPolicy.listPoolName.Count > 0)
                {
                    FirewallPolicy.listPoolName = NatPolicy.listPoolName;
                }
            }
            FirewallPolicy.strAutoGenComment = NatPolicy.strAutoGenComment;
            if (FirewallPolicy.listGenComment != null && NatPolicy.listGenComment != null)
            {
                if (FirewallPolicy.listGenComment.Count > 0 && NatPolicy.listGenComment.Count > 0)
                {
                    foreach (string strComment in NatPolicy.listGenComment)
                    {
                        if (!FirewallPolicy.listGenComment.Contains(strComment))
                        {
                            FirewallPolicy.listGenComment.Add(strComment);
                        }
                    }
                }
            }
            return FirewallPolicy;

        }
        /// <summary>
        /// Destination counterpart of OptimizeRule4_ComparePolicy. Interfaces, sources and services
        /// must be equal as written, and both destination lists must flatten to equal, non-empty
        /// lists.
        /// </summary>
        public bool OptimizeRule5_ComparePolicy(PolicyOrg FirewallPolicy, PolicyOrg NatPolicy)
        {
            bool cmpSrcIntf = TuningUtil.ListEqual(FirewallPolicy.listSrcIntf, NatPolicy.listSrcIntf);
            bool cmpDstIntf = TuningUtil.ListEqual(FirewallPolicy.listDstIntf, NatPolicy.listDstIntf);
            bool cmpSrcAddr = TuningUtil.ListEqual(FirewallPolicy.listSrcAddr, NatPolicy.listSrcAddr);
            bool cmpSrv = TuningUtil.ListEqual(FirewallPolicy.listService, NatPolicy.listService);
            if (cmpSrcIntf && cmpDstIntf && cmpSrcAddr && cmpSrv)
            {
                List<string> listFWDstAddr = new List<string>();
                List<string> listFWDstAddrExpread;
                foreach (var item in FirewallPolicy.listDstAddr)
                {
                    listFWDstAddrExpread = this.natBase._FWAddressCollections.FlatAddress(item);
                    listFWDstAddr.AddRange(listFWDstAddrExpread);
                }
                List<string> listNatDstAddr = new List<string>();
                List<string> listNatDstAddrExpread;
                foreach (var item in NatPolicy.listDstAddr)
                {
                    listNatDstAddrExpread = this.natBase._FWAddressCollections.FlatAddress(item);
                    listNatDstAddr.AddRange(listNatDstAddrExpread);
                }
                if (listFWDstAddr.Count == 0 || listNatDstAddr.Count == 0)
                {
                    return false;
                }
                bool cmpDstAddr = TuningUtil.ListEqual(listFWDstAddr, listNatDstAddr);
                if (cmpDstAddr)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Checks interfaces and equal flattened destinations only, without sources or services. A
        /// match aligns the NAT rule's destination list and does not merge the rules.
        /// </summary>
        public bool OptimizeRule5_ComparePolicyDestinationEqual(PolicyOrg FirewallPolicy, PolicyOrg NatPolicy)
        {
            bool cmpSrcIntf = TuningUtil.ListEqual(FirewallPolicy.listSrcIntf, NatPolicy.listSrcIntf);
            bool cmpDstIntf = TuningUtil.ListEqual(FirewallPolicy.listDstIntf, NatPolicy.listDstIntf);
            if (cmpSrcIntf && cmpDstIntf)
            {
                List<string> listFWDstAddr = new List<string>();
                List<string> listFWDstAddrExpread;
                foreach (var item in FirewallPolicy.listDstAddr)
                {
                    listFWDstAddrExpread = this.natBase._FWAddressCollections.FlatAddress(item);
                    listFWDstAddr.AddRange(listFWDstAddrExpread);
                }
                List<string> listNatDstAddr = new List<string>();
                List<string> listNatDstAddrExpread;
                foreach (var item in NatPolicy.listDstAddr)
                {
                    listNatDstAddrExpread = this.natBase._FWAddressCollections.FlatAddress(item);
                    listNatDstAddr.AddRange(listNatDstAddrExpread);
                }

                if (listNatDstAddr.Count == 0 || listFWDstAddr.Count == 0)
                {
                    return false;
                }
                bool cmpDstAddr = TuningUtil.ListEqual(listFWDstAddr, listNatDstAddr);
                if (cmpDstAddr)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// True when the interfaces match and every flattened NAT destination name appears among
        /// the flattened access-rule destinations, judged by the overlap being as long as the NAT
        /// side.
        /// </summary>
        public bool OptimizeRule5_ComparePolicyDestinationContain(PolicyOrg FirewallPolicy, PolicyOrg NatPolicy)
        {
            bool cmpSrcIntf = TuningUtil.ListEqual(FirewallPolicy.listSrcIntf, NatPolicy.listSrcIntf);
            bool cmpDstIntf = TuningUtil.ListEqual(FirewallPolicy.listDstIntf, NatPolicy.listDstIntf);
            if (cmpSrcIntf && cmpDstIntf)
            {
                List<string> listFWDstAddr = new List<string>();
                List<string> listFWDstAddrExpread;
                foreach (var item in FirewallPolicy.listDstAddr)
                {
                    listFWDstAddrExpread = this.natBase._FWAddressCollections.FlatAddress(item);
                    listFWDstAddr.AddRange(listFWDstAddrExpread);
                }
                List<string> listNatDstAddr = new List<string>();
                List<string> listNatDstAddrExpread;
                foreach (var item in NatPolicy.listDstAddr)
                {
                    listNatDstAddrExpread = this.natBase._FWAddressCollections.FlatAddress(item);
                    listNatDstAddr.AddRange(listNatDstAddrExpread);
                }

                if (listNatDstAddr.Count == 0 || listFWDstAddr.Count == 0)
                {
                    return false;
                }
                List<string> listOverlap = TuningUtil.GetListNameOverlap(listFWDstAddr, listNatDstAddr);
                // Example: access destinations flatten to [d1, d2] and NAT destinations to [d2];
                // the overlap has length 1, equal to the NAT side, so the result is true.
                if (listOverlap.Count == listNatDstAddr.Count)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Destination form of OptimizeRule4_PolicySourceOptimize: each access-rule destination
        /// whose whole expansion is among the NAT rule's raw destination entries replaces those
        /// entries in the NAT rule. With destination NAT on, a replacing entry that fails
        /// GC.CheckPKConstrain is also passed to InsertNatVIPGroup as a VIPGroup of the same name.
        /// </summary>
        public List<string> OptimizeRule5_PolicyDestinationOptimize(PolicyOrg FirewallPolicy, PolicyOrg NatPolicy)
        {
            List<string> listOverlap = new List<string>();
            List<string> listReplace = new List<string>();
            List<string> compDstAddr = new List<string>();
            List<string> listFlatDstAddr = new List<string>();
            List<string> listValue;
            Dictionary<string, List<string>> dicExpread = new Dictionary<string, List<string>>();
            foreach (string item in FirewallPolicy.listDstAddr)
            {
                listValue = this.natBase._FWAddressCollections.FlatAddress(item);
                if (listValue.Count > 0)
                {
                    listFlatDstAddr.AddRange(listValue);
                    if (!dicExpread.ContainsKey(item))
                    {
                        dicExpread.Add(item, listValue);
                    }
                }
            }
            foreach (var item in dicExpread)
            {
                List<string> listFWAddrVal = item.Value;
                List<string> ov = TuningUtil.GetListNameOverlap(listFWAddrVal, NatPolicy.listDstAddr);
                if (ov.Count == listFWAddrVal.Count)
                {
                    listOverlap.AddRange(ov);
                    listReplace.Add(item.Key);
                    // The VIPGroup is registered only for destination NAT rules and only for
                    // entries that GC.CheckPKConstrain rejects; other replacements change the NAT
                    // rule's list alone.
                    if (NatPolicy.DstNATEnable)
                    {
                        if(!this.natBase._FWAddressCollections.GC.CheckPKConstrain(item.Key))
                        {
                            VIPGroup newNode = new VIPGroup();
      
                            newNode.Name = item.Key;
                            newNode.MemberList = new List<string>();
                            // The member list is the overlap list ov itself, not a copy.
                            // listOverlap received ov's elements through AddRange and does not
                            // share the list.
                            newNode.MemberList = ov;
                            this.natBase.InsertNatVIPGroup(newNode.Name,newNode);
                        }
                    }
                }
            }
            if (listOverlap.Count > 0)
            {
                foreach (var item in listOverlap)
                {
                    NatPolicy.listDstAddr.Remove(item);
                }
                NatPolicy.listDstAddr.AddRange(listReplace);
            }
            return compDstAddr;
        }
        /// <summary>
        /// Destination counterpart of OptimizePolicy_Rule4: each NAT rule is checked only against
        /// the first access rule after it. A full match merges and removes the NAT rule, equal
        /// flattened destinations align the NAT destination list, and contained destinations
        /// rewrite NAT entries into group names. With destination NAT on, the first two outcomes
        /// also register the access rule's group destinations through InsertNatVIPGroup.
        /// </summary>
        public bool OptimizePolicy_Rule5()
        {
            List<PolicyOrg> listRemove = new List<PolicyOrg>();
            for (int idx_curr = 0; idx_curr < this.listPolicy.Count; idx_curr++)
            {
                PolicyOrg policyOriginal = this.listPolicy[idx_curr];
                if (this.IsNatPolicy(policyOriginal.strOriginal))
                {
                    for (int idx_next = idx_curr + 1; idx_next < this.listPolicy.Count; idx_next++)
                    {
                        PolicyOrg policyNext = this.listPolicy[idx_next];
                        if (this.IsFirewallPolicy(policyNext.strOriginal))
                        {
                            List<string> listOverlap = TuningUtil.GetListNameOverlap(policyOriginal.listDstAddr, policyNext.listDstAddr);
                            // If both rules hold the same destination names, the NAT rule takes
                            // the access rule's list.
                            if (listOverlap.Count == policyOriginal.listDstAddr.Count && listOverlap.Count == policyNext.listDstAddr.Count)
                            {
                                policyOriginal.listDstAddr = policyNext.listDstAddr;
                            }
                            bool ret = this.OptimizeRule5_ComparePolicy(policyNext, policyOriginal);
                            if (ret)
                            {
                                // With destination NAT on, each access-rule destination for which
                                // GC.CheckPKConstrain returns false is registered as a VIPGroup
                                // named after it. The registration happens before the NAT rule is
                                // merged away.
                                if (policyOriginal.DstNATEnable)
                                {
                                    foreach (var item in policyNext.listDstAddr)
                                    {
                                        if (!this.natBase._FWAddressCollections.GC.CheckPKConstrain(item))
                                        {
                                            VIPGroup FWAddr = new VIPGroup();

                                            FWAddr.Name = item;
                                            FWAddr.MemberList = new List<string>();
                                            // The members come from GC.GetValueByPK for the same
                                            // entry, the same pairing of CheckPKConstrain and
                                            // GetValueByPK that PickGroupObject and
                                            // CheckGroupMember use.
                                            FWAddr.MemberList = this.natBase._FWAddressCollections.GC.GetValueByPK(item).MemberList;
                                            this.natBase.InsertNatVIPGroup(FWAddr.Name, FWAddr);
                                        }
                                    }
                                }
                                this.OptimizeRule5_MergePolicy(policyNext, policyOriginal);
                                listRemove.Add(policyOriginal);
                                break;
                            }
                            ret = this.OptimizeRule5_ComparePolicyDestinationEqual(policyNext, policyOriginal);
                            if (ret)
                            {
                                // The same registration as for a full match, because the line
                                // after this block gives the NAT rule these same destination
                                // names.
                                if (policyOriginal.DstNATEnable)
                                {
                                    foreach (var item in policyNext.listDstAddr)
                                    {
                                        if (!this.natBase._FWAddressCollections.GC.CheckPKConstrain(item))
                                        {
                                            VIPGroup FWAddr = new VIPGroup();

                                            FWAddr.Name = item;
                                            FWAddr.MemberList = new List<string>();
                                            FWAddr.MemberList = this.natBase._FWAddressCollections.GC.GetValueByPK(item).MemberList;
                                            this.natBase.InsertNatVIPGroup(FWAddr.Name, FWAddr);
                                        }
                                    }
                                }
                                // The NAT rule now holds the access rule's destination List object
                                // itself, as in the Rule4 source case.
                                policyOriginal.listDstAddr = policyNext.listDstAddr;
                                break;
                            }
                            ret = this.OptimizeRule5_ComparePolicyDestinationContain(policyNext, policyOriginal);
                            if (ret)
                            {
                                this.OptimizeRule5_PolicyDestinationOptimize(policyNext, policyOriginal);
                            }
                            // As in Rule4, the first access rule ends the search whether or not
                            // any test matched.
                            break;
                        }

                    }
                }
            }

            if (listRemove.Count > 0)
            {
                foreach(PolicyOrg item in listRemove)
                {
                    this.listPolicy.Remove(item);
                }
            }
            return true;
        }
        #endregion
        #region all functions of OptimizeRule6

        /// <summary>
        /// condition: nat destination address = firewall destination address
        ///            nat service = firewall service, 
        ///            nat source intf = src intf, nat destination intf = dst intf
        /// </summary>
        /// <param name="FirewallPolicy"></param>
        /// <param name="NatPolicy"></param>
        /// <returns></returns>
        public bool OptimizeRule6_ComparePolicy(PolicyOrg FirewallPolicy, PolicyOrg NatPolicy)
        {
            // All four are exact list comparisons. Sources are left out because Rule6 trims them.
            bool cmpSrcIntf = TuningUtil.ListEqual(FirewallPolicy.listSrcIntf, NatPolicy.listSrcIntf);
            bool cmpDstIntf = TuningUtil.ListEqual(FirewallPolicy.listDstIntf, NatPolicy.listDstIntf);
            bool cmpDstAddr = TuningUtil.ListEqual(FirewallPolicy.listDstAddr, NatPolicy.listDstAddr);
            bool cmpSrv = TuningUtil.ListEqual(FirewallPolicy.listService, NatPolicy.listService);
            if (cmpSrcIntf && cmpDstIntf && cmpDstAddr && cmpSrv)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Subtracts the flattened NAT sources from the flattened access-rule sources. If nothing
        /// was removed, the caller's own access-rule list object comes back. If either side
        /// flattens to nothing, a new empty list comes back. Example: access [net1] flattening to
        /// [h1, h2, h3] and NAT flattening to [h2] give [h1, h3], the flattened names rather than
        /// net1.
        /// </summary>
        public List<string> OptimizeRule6_PolicySourceOptimize(List<string> listFirewallPolicySrcAddr, List<string> listNatSrcAddr)
        {
            List<string> listFlatValue;
            List<string> listOptSrc = new List<string>();
            List<string> listExpread = new List<string>();

            foreach (string item in listFirewallPolicySrcAddr)
            {
                listFlatValue = this.natBase._FWAddressCollections.FlatAddress(item);
                listExpread.AddRange(listFlatValue);
            }
            List<string> listNatExpread = new List<string>();
            foreach (string item in listNatSrcAddr)
            {
                listFlatValue = this.natBase._FWAddressCollections.FlatAddress(item);
                listNatExpread.AddRange(listFlatValue);
            }
            // With either side empty the result stays the new empty list from the start of the
            // method.
            if ((listExpread.Count > 0) && (listNatExpread.Count > 0))
            {
                listOptSrc = TuningUtil.ListSubtract(listExpread, listNatExpread);
                // An unchanged length means no NAT name was among the access names, so the raw
                // list is kept instead of its flattened form.
                if (listOptSrc.Count == listExpread.Count)
                {
                    listOptSrc = listFirewallPolicySrcAddr;
                }
            }
            return listOptSrc;
        }

        /// <summary>
        /// to optimze the source address of a firewall policy
        /// condition: nat source address are the parent-leaf matched found in the source address of firewall policy
        /// operation: keep the source address in firewall policy that NOT IN NAT policy
        /// example: nat source: type=range value=[10.1.1.1-10.1.1.2], type=host value=10.1.1.3
        ///          firewall source: type=subnet value=10.1.1.0 255.255.255.0
        ///          optimized source: 10.1.1.(0/24) - 10.1.1.(1-3/32)
        /// example2: if nat source address are all the children of parent NODE in firewall policy, the subtraction operation won't work
        /// </summary>
        /// <returns></returns>
        public bool OptimizePolicy_Rule6()
        {
            // For each NAT rule only the first access rule after it is considered, and any failed
            // test ends the search for that NAT rule. The trimming works on source entries as
            // written, with no flattening: names that the NAT rule also lists are taken out of the
            // access rule's sources. Example: access [h1, h2, h3] and NAT [h1] leave the access
            // rule with [h2, h3].
            for (int k = 0; k < this.listPolicy.Count; k++)
            {
                PolicyOrg NatPolicy = this.listPolicy[k];
                if (this.IsNatPolicy(NatPolicy.strOriginal))
                {
                    for (int i = k + 1; i < this.listPolicy.Count; i++)
                    {
                        PolicyOrg FirewallPolicy = this.listPolicy[i];
                        if (this.IsFirewallPolicy(FirewallPolicy.strOriginal))
                        {
                            bool ret = this.OptimizeRule6_ComparePolicy(FirewallPolicy, NatPolicy);
                            if (!ret)
                            {
                                break;
                            }
                            // Identical source lists are left alone, since removing the shared
                            // names would leave the access rule without sources.
                            if (TuningUtil.ListEqual(FirewallPolicy.listSrcAddr, NatPolicy.listSrcAddr))
                            {
                                break;
                            }
                            List<string> listMatch = new List<string>();
                            // Matching is by name only. A host covered by a group on the other
                            // side is not matched unless the same name appears in both lists.
                            listMatch = TuningUtil.GetListNameOverlap(FirewallPolicy.listSrcAddr,NatPolicy.listSrcAddr);
                            if (listMatch.Count <= 0 )
                            {
                                break;
                            }
                            List<string> listOpt = TuningUtil.ListSubtract(FirewallPolicy.listSrcAddr, listMatch);
                            // When every access source is also a NAT source, nothing is trimmed,
                            // so the access rule keeps at least one source.
                            if (listOpt.Count <= 0)
                            {
                                break;
                            }
                            // The access rule receives a new list from ListSubtract; the NAT rule
                            // is not changed.
                            FirewallPolicy.listSrcAddr = listOpt;
                            break;
                        }
                    }
                }
            }
            return true;
        }
        #endregion

        #region all functions of OptimizeRule7

        /// <summary>
        /// Rule7 condition: interfaces, sources and services equal as written. Destinations are
        /// left out because Rule7 trims them.
        /// </summary>
        public bool OptimizeRule7_ComparePolicy(PolicyOrg FirewallPolicy, PolicyOrg NatPolicy)
        {
            bool cmpSrcIntf = TuningUtil.ListEqual(FirewallPolicy.listSrcIntf, NatPolicy.listSrcIntf);
            bool cmpDstIntf = TuningUtil.ListEqual(FirewallPolicy.listDstIntf, NatPolicy.listDstIntf);
            bool cmpSrcAddr = TuningUtil.ListEqual(FirewallPolicy.listSrcAddr, NatPolicy.listSrcAddr);
            bool cmpSrv = TuningUtil.ListEqual(FirewallPolicy.listService, NatPolicy.listService);
            if (cmpSrcIntf && cmpDstIntf && cmpSrcAddr && cmpSrv)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Destination form of OptimizeRule6_PolicySourceOptimize, with the same three outcomes:
        /// the flattened difference, the caller's own list when nothing was removed, or a new empty
        /// list when either side flattens to nothing.
        /// </summary>
        public List<string> OptimizeRule7_PolicyDestinationOptimize(List<string> listFirewallPolicyDstAddr, List<string> listNatDstAddr)
        {
            List<string> listFlatValue;
            List<string> listOptSrc = new List<string>();
            List<string> listExpread = new List<string>();

            foreach (string item in listFirewallPolicyDstAddr)
            {
                listFlatValue = this.natBase._FWAddressCollections.FlatAddress(item);
                listExpread.AddRange(listFlatValue);
            }
            List<string> listNatExpread = new List<string>();
            foreach (string item in listNatDstAddr)
            {
                listFlatValue = this.natBase._FWAddressCollections.FlatAddress(item);
                listNatExpread.AddRange(listFlatValue);
            }
            if ((listExpread.Count > 0) && (listNatExpread.Count > 0))
            {
                listOptSrc = TuningUtil.ListSubtract(listExpread, listNatExpread);
                if (listOptSrc.Count == listExpread.Count)
                {
                    listOptSrc = listFirewallPolicyDstAddr;
                }
            }
            return listOptSrc;
        }
        /// <summary>
        /// to optimze the destination address of a firewall policy
        /// condition: nat destination address are the parent-leaf matched found in the destination address of firewall policy
        /// operation: keep the destination address in firewall policy that NOT IN NAT policy
        /// example: nat destination: type=range value=[10.1.1.1-10.1.1.2], type=host value=10.1.1.3
        ///          firewall destination: type=subnet value=10.1.1.0 255.255.255.0
        ///          optimized destination: 10.1.1.(0/24) - 10.1.1.(1-3/32)
        /// example2: if nat destination address are all the children of parent NODE in firewall policy, the subtraction operation won't work
        /// </summary>
        /// <returns></returns>
        public bool OptimizePolicy_Rule7()
        {

            // Destination counterpart of OptimizePolicy_Rule6. Only the first access rule after
            // each NAT rule is considered, and names that the NAT rule lists are removed from the
            // access rule's destinations as written. Example: access [d1, d2] and NAT [d2] leave
            // the access rule with [d1].
            for (int k = 0; k < this.listPolicy.Count; k++)
            {
                PolicyOrg NatPolicy = this.listPolicy[k];
                if (this.IsNatPolicy(NatPolicy.strOriginal))
                {
                    for (int i = k + 1; i < this.listPolicy.Count; i++)
                    {
                        PolicyOrg FirewallPolicy = this.listPolicy[i];
                        if (this.IsFirewallPolicy(FirewallPolicy.strOriginal))
                        {
                            bool ret = this.OptimizeRule7_ComparePolicy(FirewallPolicy, NatPolicy);
                            if (!ret)
                            {
                                break;
                            }
                            // Identical destination lists end the search and leave the access rule
                            // as it is.
                            if (TuningUtil.ListEqual(FirewallPolicy.listDstAddr, NatPolicy.listDstAddr))
                            {
                                break;
                            }
                            List<string> listMatch ;
                            // Only names present on both sides are removed; a destination reached
                            // through a group on one side does not count.
                            listMatch = TuningUtil.GetListNameOverlap(FirewallPolicy.listDstAddr,NatPolicy.listDstAddr);
                            if (listMatch.Count <= 0)
                            {
                                break;
                            }
                            List<string> listOpt = TuningUtil.ListSubtract(FirewallPolicy.listDstAddr, listMatch);
                            // If removing the shared names would leave the access rule with no
                            // destination, it is left unchanged.
                            if (listOpt.Count <= 0)
                            {
                                break;
                            }
                            FirewallPolicy.listDstAddr = listOpt;
                            break;
                        }
                    }
                }
            }
            return true;
        }
        #endregion

        #region all functions of OptimizeRule8
        public List<PolicyOrg> OptimizeRule8_MergeShadowPolicy(List<PolicyOrg> listMerge)
        {
            List<PolicyOrg> removeList = new List<PolicyOrg>();
            PolicyOrg MasterPolicy = listMerge[0];
            for (int i = 1; i < listMerge.Count; i++)
            {
                if (!string.IsNullOrEmpty(listMerge[i].strAutoGenComment))
                {
                    if (MasterPolicy.strAutoGenComment.Contains("applied by"))
                    {
                        MasterPolicy.strAutoGenComment += " and ";
                        if (listMerge[i].strAutoGenComment.Contains("applied by"))
                        {
                            MasterPolicy.strAutoGenComment += listMerge[i].strAutoGenComment.Substring(listMerge[i].strAutoGenComment.IndexOf("applied by") + "applied by ".Length);
                        }
                        else
                        {
                            MasterPolicy.strAutoGenComment += listMerge[i].strAutoGenComment;
                        }
                    }
                    else
                    {
                        MasterPolicy.strAutoGenComment += " applied by ";
                        if (listMerge[i].strAutoGenComment.Contains("applied by"))
                        {
                            MasterPolicy.strAutoGenComment += listMerge[i].strAutoGenComment.Substring(listMerge[i].strAutoGenComment.IndexOf("applied by") + "applied by ".Length);
                        }
                        else
                        {
                            MasterPolicy.strAutoGenComment += listMerge[i].strAutoGenComment;
                        }
                    }
                }
                if (MasterPolicy.listGenComment != null && listMerge[i].listGenComment != null)
                {
                    if (MasterPolicy.listGenComment.Count > 0 && listMerge[i].listGenComment.Count > 0)
                    {

                        foreach (string strComment in listMerge[i].listGenComment)
                        {
                            if (!MasterPolicy.listGenComment.Contains(strComment))
                            {
                                MasterPolicy.listGenComment.Add(strComment);
                            }
                        }
                    }
                }
                removeList.Add(listMerge[i]);
            }
            return removeList;
        }
        /// <summary>
        /// policy2 is shadowed by policy1 when both have the same interfaces and its sources,
        /// destinations and services are each covered. Pools are not compared.
        /// </summary>
        public bool OptimizeRule8_ComparePolicy(PolicyOrg policy1, PolicyOrg policy2)
        {
            if (!TuningUtil.ListEqual(policy1.listSrcIntf, policy2.listSrcIntf) || !TuningUtil.ListEqual(policy1.listDstIntf, policy2.listDstIntf))
            {
                return false;
            }
            // Tests run in order and stop at the first failure. Addresses go through
            // CompareAddressShadow, which may fall back to range checks, and services go through
            // CompareServiceShadow, which compares flattened names only.
            bool srcAddrCompare = this.CompareAddressShadow(policy1.listSrcAddr, policy2.listSrcAddr);
            if (!srcAddrCompare)
            {
                return false;
            }
            bool dstAddrCompare = this.CompareAddressShadow(policy1.listDstAddr, policy2.listDstAddr);
            if (!dstAddrCompare)
            {
                return false;
            }
            bool serviceCompare = this.CompareServiceShadow(policy1.listService, policy2.listService);
            if (!serviceCompare)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Same run scan as OptimizePolicy_Rule3, with OptimizeRule8_ComparePolicy as the test.
        /// Consecutive NAT rules covered by the run's first NAT rule are removed, and that first
        /// rule keeps its own fields plus their comments. A non-NAT rule or an uncovered NAT rule
        /// closes the run.
        /// </summary>
        public bool OptimizePolicy_Rule8()
        {
            List<PolicyOrg> listRemove = new List<PolicyOrg>();
            for (int idx_curr = 0; idx_curr < this.listPolicy.Count; idx_curr++)
            {
                PolicyOrg policyOriginal = this.listPolicy[idx_curr];
                if (this.IsNatPolicy(policyOriginal.strOriginal))
                {
                    List<PolicyOrg> equa_list = new List<PolicyOrg>();
                    equa_list.Add(policyOriginal);
                    for (int idx_next = idx_curr + 1; idx_next < this.listPolicy.Count; idx_next++)
                    {
                        PolicyOrg policyNext = this.listPolicy[idx_next];
                        if (!this.IsNatPolicy(policyNext.strOriginal))
                        {
                            if (equa_list.Count <= 1)
                            {
                                break;
                            }
                            List<PolicyOrg> tmp = this.OptimizeRule8_MergeShadowPolicy(equa_list);
                            listRemove.AddRange(tmp);
                            break;
                        }
                        else
                        {
                            bool ret = this.OptimizeRule8_ComparePolicy(policyOriginal, policyNext);
                            if (ret)
                            {
                                equa_list.Add(policyNext);
                                // The covered rule is skipped as a future anchor. A run that
                                // reaches the end of the list always holds at least two rules when
                                // it is merged at the next step.
                                idx_curr++;
                                if (idx_next == this.listPolicy.Count - 1)
                                {
                                    listRemove.AddRange(this.OptimizeRule8_MergeShadowPolicy(equa_list));
                                }
                                continue;
                            }
                            else
                            {
                                if (equa_list.Count <= 1)
                                {
                                    break;
                                }
                                List<PolicyOrg> tmp = this.OptimizeRule8_MergeShadowPolicy(equa_list);
                                listRemove.AddRange(tmp);
                                break;
                            }
                        }
                    }
                }
            }
            if (listRemove.Count > 0)
            {
                foreach (PolicyOrg item in listRemove)
                {
                    this.listPolicy.Remove(item);
                }
            }
            return true;
        }
        #endregion
        #region all functions of OptimizeRule9
        /// <summary>
        /// All five fields must be equal as written: both interfaces, sources, destinations and
        /// services.
        /// </summary>
        public bool OptimizeRule9_ComparePolicy(PolicyOrg FirewallPolicy, PolicyOrg NatPolicy)
        {
            bool cmpSrcIntf = TuningUtil.ListEqual(FirewallPolicy.listSrcIntf, NatPolicy.listSrcIntf);
            bool cmpDstIntf = TuningUtil.ListEqual(FirewallPolicy.listDstIntf, NatPolicy.listDstIntf);
            bool cmpSrcAddr = TuningUtil.ListEqual(FirewallPolicy.listSrcAddr, NatPolicy.listSrcAddr);
            bool cmpDstAddr = TuningUtil.ListEqual(FirewallPolicy.listDstAddr, NatPolicy.listDstAddr);
            bool cmpSrv = TuningUtil.ListEqual(FirewallPolicy.listService, NatPolicy.listService);
            if (cmpSrcIntf && cmpDstIntf && cmpSrcAddr && cmpDstAddr && cmpSrv)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Folds the matching NAT rules into the access rule policy. Sources not already present
        /// and not fully covered by the access rule's sources are added, comments are joined, pool
        /// lists are concatenated, and the NAT type is set from the collected pools and flags. The
        /// flags come from the rule of listToBeMerged visited last, which for OptimizePolicy_Rule9
        /// is the earliest rule in listPolicy.
        /// </summary>
        public void OptimizeRule9_MergePolicy(PolicyOrg policy, List<PolicyOrg> listToBeMerged)
        {
            bool NatSourceEnable = false;
            bool NatDestinationEnable = false;
            List<string> listNatPoolName = new List<string>();
            foreach (PolicyOrg item in listToBeMerged)
            {
                // Each item overwrites both flags, so only the last item's values survive the
                // loop.
                NatSourceEnable = item.SourceNATEnable;
                NatDestinationEnable = item.DstNATEnable;
                if (item.listPoolName != null)
                {
                    // Pools from all merged rules are concatenated as they are, so a pool named by
                    // two rules appears twice.
                    listNatPoolName.AddRange(item.listPoolName);
                }
                if (!string.IsNullOrEmpty(item.strAutoGenComment))
                {
                    if (policy.strAutoGenComment.Contains("applied by"))
                    {
                        policy.strAutoGenComment += " and ";
                        if (item.strAutoGenComment.Contains("applied by"))
                        {
                            policy.strAutoGenComment += item.strAutoGenComment.Substring(item.strAutoGenComment.IndexOf("applied by") + "applied by ".Length);
                        }
                        else
                        {
                            policy.strAutoGenComment += item.strAutoGenComment;
                        }
                    }
                    else
                    {
                        policy.strAutoGenComment += " applied by ";
                        if (item.strAutoGenComment.Contains("applied by"))
                        {
                            policy.strAutoGenComment += item.strAutoGenComment.Substring(item.strAutoGenComment.IndexOf("applied by") + "applied by ".Length);
                        }
                        else
                        {
                            policy.strAutoGenComment += item.strAutoGenComment;
                        }
                    }
                }
                if (policy.listGenComment != null && item.listGenComment != null)
                {
                    if (policy.listGenComment.Count > 0 && item.listGenComment.Count > 0)
                    {

                        foreach (string strComment in item.listGenComment)
                        {
                            if (!policy.listGenComment.Contains(strComment))
                            {
                                policy.listGenComment.Add(strComment);
                            }
                        }
                    }
                }
                foreach (string srcaddr in item.listSrcAddr)
                {
                    if (!policy.listSrcAddr.Contains(srcaddr))
                    {
                        // A source that the access rule's current sources already cover by range
                        // is not added. Sources added earlier in this loop count as covering later
                        // ones.
                        if (CheckAddressFullInclusive(srcaddr, policy.listSrcAddr))
                        {
                            continue;
                        }
                        policy.listSrcAddr.Add(srcaddr);
                    }
                }
            }
            // As in the NAT merges, "all" among the joined sources replaces every other entry.
            if (policy.listSrcAddr.Contains("all"))
            {
                policy.listSrcAddr.Clear();
                policy.listSrcAddr.Add("all");
            }
            // With any pool, the type is IPPool and the combined pool list replaces the access
            // rule's own. Without pools, source NAT selects Interface and anything else selects
            // IPPool. The flags passed are those of the last merged rule.
            if (listNatPoolName.Count > 0)
            {
                policy.UpdateNATType(NatSourceEnable, NatDestinationEnable, SNATType.IPPool);
                policy.listPoolName = listNatPoolName;

            }
            else
            {
                if (NatSourceEnable)
                {
                    policy.UpdateNATType(NatSourceEnable, NatDestinationEnable, SNATType.Interface);
                }
                else
                {
                    policy.UpdateNATType(NatSourceEnable, NatDestinationEnable, SNATType.IPPool);
                }
            }
            // Same group redundancy trim as the NAT source merge: entries inside a listed group
            // are dropped, provided something remains.
            List<string> listRedundancy = new List<string>();
            List<string> listGroup = this.PickGroupObject(policy.listSrcAddr);
            if (listGroup.Count > 0)
            {
                foreach (string item in policy.listSrcAddr)
                {
                    if (this.CheckGroupMember(item, listGroup))
                    {
                        listRedundancy.Add(item);
                    }
                }
            }
            if (listRedundancy.Count > 0)
            {
                List<string> tmpList = TuningUtil.ListSubtract(policy.listSrcAddr, listRedundancy);
                if (tmpList.Count > 0)
                {
                    policy.listSrcAddr = tmpList;
                }
            }
            return;

        }
        /// <summary>
        /// For each access rule, walks backwards over the unbroken block of NAT rules just before
        /// it and collects those equal to it on all five fields, nearest first. Matches are merged
        /// into the access rule and removed after the scan. Non-matching NAT rules in the block are
        /// skipped rather than ending the walk.
        /// </summary>
        public bool OptimizePolicy_Rule9()
        {
            List<PolicyOrg> listRemove = new List<PolicyOrg>();
            for (int idx_curr = 0; idx_curr < this.listPolicy.Count; idx_curr++)
            {
                PolicyOrg policyOriginal = this.listPolicy[idx_curr];
                if (this.IsFirewallPolicy(policyOriginal.strOriginal))
                {
                    List<PolicyOrg> equa_list = new List<PolicyOrg>();
                    // The walk reads listPolicy before any removal of this pass, so indices stay
                    // valid.
                    for (int idx_pre = idx_curr - 1; idx_pre >= 0; idx_pre--)
                    {
                        PolicyOrg policyPrev = this.listPolicy[idx_pre];
                        bool nat = this.IsNatPolicy(policyPrev.strOriginal);
                        bool ret = false;
                        if (!nat)
                        {
                            // The first rule that is not a NAT rule ends the walk, so a NAT rule
                            // is reached only by the access rule directly after its block.
                            break;
                        }
                        else
                        {
                            ret = this.OptimizeRule9_ComparePolicy(policyOriginal, policyPrev);
                            if (ret)
                            {
                                equa_list.Add(policyPrev);
                            }
                        }
                    }
                    if (equa_list.Count() > 0)
                    {
                        this.OptimizeRule9_MergePolicy(policyOriginal, equa_list);
                        // Removal is deferred to after the scan, like the other passes, so later
                        // backward walks still see the rules at their original indices.
                        listRemove.AddRange(equa_list);
                    }
                }
            }
            if (listRemove.Count > 0)
            {
                foreach (PolicyOrg item in listRemove)
                {
                    this.listPolicy.Remove(item);
                }
            }
            return true;
        }
        #endregion

        #region all functions of OptimizeRule10
        /// <summary>
        /// Applies only when the NAT rule has no pool list. Interfaces, sources and services must
        /// then be equal as written. Destinations are checked separately by
        /// OptimizeRule10_CheckPolicyRedundancy.
        /// </summary>
        public bool OptimizeRule10_ComparePolicy(PolicyOrg FirewallPolicy, PolicyOrg NatPolicy)
        {
            if (NatPolicy.listPoolName == null)
            {
                bool cmpSrcIntf = TuningUtil.ListEqual(FirewallPolicy.listSrcIntf, NatPolicy.listSrcIntf);
                bool cmpDstIntf = TuningUtil.ListEqual(FirewallPolicy.listDstIntf, NatPolicy.listDstIntf);
                bool cmpSrcAddr = TuningUtil.ListEqual(FirewallPolicy.listSrcAddr, NatPolicy.listSrcAddr);
                bool cmpSrv = TuningUtil.ListEqual(FirewallPolicy.listService, NatPolicy.listService);
                if (cmpSrcIntf && cmpDstIntf && cmpSrcAddr && cmpSrv)
                {
                    return true;
                }
            }
            return false;

        }
        /// <summary>
        /// The access rule is redundant when its destinations, each prefixed with "vip-", equal the
        /// NAT rule's destinations. Example: access [web1, web2] and NAT [vip-web1, vip-web2]
        /// match; NAT [vip-web1] alone does not.
        /// </summary>
        public bool OptimizeRule10_CheckPolicyRedundancy(PolicyOrg FirewallPolicy, PolicyOrg NatPolicy)
        {
            List<string> listPrefixFWDstAddr = new List<string>();
            foreach (string item in FirewallPolicy.listDstAddr)
            {
                listPrefixFWDstAddr.Add("vip-" + item);
            }
            bool redundant = TuningUtil.ListEqual(listPrefixFWDstAddr, NatPolicy.listDstAddr);
            return redundant;
        }
        /// <summary>
        /// Looks only at the rule directly before each access rule. If that rule is a pool-less NAT
        /// rule that matches by OptimizeRule10_ComparePolicy and covers the access rule's
        /// destinations through their "vip-" forms, the access rule is removed and the NAT rule
        /// takes its place. The NAT rule then records the access rule's destinations as implied
        /// objects and takes its strName and strOriginal.
        /// </summary>
        public bool OptimizePolicy_Rule10()
        {
            List<PolicyOrg> listRemove = new List<PolicyOrg>();
            for (int idx_curr = 0; idx_curr < this.listPolicy.Count; idx_curr++)
            {
                PolicyOrg policyOriginal = this.listPolicy[idx_curr];
                if (this.IsFirewallPolicy(policyOriginal.strOriginal))
                {
                    // The first rule has no predecessor, so it is skipped.
                    if (idx_curr - 1 < 0)
                    {
                        continue;
                    }
                    PolicyOrg policyPrev = this.listPolicy[idx_curr - 1];
                    if (!this.IsNatPolicy(policyPrev.strOriginal))
                    {
                        continue;
                    }
                    bool ret = this.OptimizeRule10_ComparePolicy(policyOriginal, policyPrev);
                    if (!ret)
                    {
                        continue;
                    }
                    bool redundant = this.OptimizeRule10_CheckPolicyRedundancy(policyOriginal, policyPrev);
                    if (redundant)
                    {
                        listRemove.Add(policyOriginal);
                        // The implied list is created on first use and only grows, so several
                        // passes can add to it.
                        if(policyPrev.listImpliedObject == null)
                        {
                            policyPrev.listImpliedObject = new List<string>();
                        }
                        policyPrev.listImpliedObject.AddRange(policyOriginal.listDstAddr);
                        // From here on IsFirewallPolicy is true for this NAT rule, so
                        // Central_Rule10 treats it as an access rule and ReOrderOptimizedNatPolicy
                        // keeps the name it takes here. strOrigName is left as it was.
                        policyPrev.strName = policyOriginal.strName;
                        policyPrev.strOriginal = policyOriginal.strOriginal;
                    }
                }
            }
            if (listRemove.Count > 0)
            {
                foreach (PolicyOrg item in listRemove)
                {
                    this.listPolicy.Remove(item);
                }
            }
            return true;
        }
        #endregion

        #region all functions of OptimizeRule11
        /// <summary>
        /// True when any implied object contains "vip-". A rule with no implied list gives false.
        /// In this class implied objects are filled by OptimizePolicy_Rule10 and
        /// OptimizePolicy_Rule11.
        /// </summary>
        public bool IsImpliedVIPPolicy(PolicyOrg policy)
        {
            if(policy.listImpliedObject!=null)
            {
                foreach(string item in policy.listImpliedObject)
                {
                    if(item.Contains("vip-"))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// compare Current with Comp, return true if Curr in Comp
        /// conditions: dst address are equal, service are equal
        ///             Comp policy contain pool
        /// </summary>
        /// <param name="Curr"></param>
        /// <param name="Comp"></param>
        /// <returns></returns>
        public bool OptimizeRule11_ComparePolicy(PolicyOrg Curr, PolicyOrg Comp)
        {
            bool dstAddrCmp = TuningUtil.ListEqual(Curr.listDstAddr, Comp.listDstAddr);
            bool serviceCmp = TuningUtil.ListEqual(Curr.listService, Comp.listService);
            bool poolCmp = ((Comp.listPoolName != null) && (Comp.listPoolName.Count > 0));
            if (!dstAddrCmp || !serviceCmp || !poolCmp)
            {
                return false;
            }

            // Sources are compared by range: the overlap of both range lists must equal Curr's own
            // range list, so Comp's sources take in all of Curr's.
            List<string> listRange = new List<string>();
            List<string> listRangeTmp;
            foreach (string SrcAddr in Curr.listSrcAddr)
            {
                listRangeTmp = this.natBase._FWAddressCollections.GetRangeFormatAddress(SrcAddr);
                listRange.AddRange(listRangeTmp);
            }
            List<string> listNatSrcAddrs = new List<string>();
            foreach (string natSrcAddr in Comp.listSrcAddr)
            {
                listRangeTmp = this.natBase._FWAddressCollections.GetRangeFormatAddress(natSrcAddr);
                listNatSrcAddrs.AddRange(listRangeTmp);
            }
            List<string> listOverlap = TuningUtil.GetListRangeOverlap(listRange, listNatSrcAddrs, true);
            if (listOverlap.Count > 0)
            {
                if (TuningUtil.ListEqual(listOverlap, listRange))
                {
                    // On a match, every "vip-" implied object of Curr that GetSpecBaseFWObject
                    // finds as a VIP gets NatSrcVIP set to "enable". This edit happens inside the
                    // comparison, before the caller removes Curr. The caller passes only rules
                    // whose implied list is non-null.
                    foreach (string addr in Curr.listImpliedObject)
                    {
                        if (addr.Contains("vip-"))
                        {
                            // A name that GetSpecBaseFWObject does not resolve returns null and is
                            // skipped.
                            BaseFWObject tmp = this.natBase._FWAddressCollections.GetSpecBaseFWObject(addr, "VIP");
                            if (tmp != null)
                            {
                                VIP vipPolicy = (VIP)tmp;
                                vipPolicy.NatSrcVIP = "enable";
                            }
                        }
                    }
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// For each rule with a "vip-" implied object, scans forward only through rules that share
        /// its strOrigName. The first of them that covers it by OptimizeRule11_ComparePolicy
        /// absorbs it, and the covered rule is removed after the scan. The absorbing rule appends
        /// the removed rule's implied objects, which lets it pass IsImpliedVIPPolicy when the outer
        /// loop reaches it.
        /// </summary>
        public bool OptimizePolicy_Rule11()
        {
            List<PolicyOrg> listRemove = new List<PolicyOrg>();
            for (int idx_curr = 0; idx_curr < this.listPolicy.Count; idx_curr++)
            {
                PolicyOrg policyCurr = this.listPolicy[idx_curr];
                if (this.IsImpliedVIPPolicy(policyCurr))
                {
                    for (int idx_next = idx_curr + 1; idx_next < this.listPolicy.Count; idx_next++)
                    {
                        PolicyOrg policyNext = this.listPolicy[idx_next];
                        // A rule with a different strOrigName ends the scan, so only rules next to
                        // each other under the same original name are compared.
                        if (policyNext.strOrigName != policyCurr.strOrigName)
                        {
                            break;
                        }
                        bool ret = this.OptimizeRule11_ComparePolicy(policyCurr, policyNext);
                        if(ret)
                        {
                            listRemove.Add(policyCurr);
                            if (policyNext.listImpliedObject == null)
                            {
                                policyNext.listImpliedObject = new List<string>();
                            }
                            // The removed rule's implied objects are kept on the rule that absorbs
                            // it.
                            policyNext.listImpliedObject.AddRange(policyCurr.listImpliedObject);
                            break;
                        }
                    }

                }
            }
            if (listRemove.Count > 0)
            {
                foreach (PolicyOrg item in listRemove)
                {
                    this.listPolicy.Remove(item);
                }
            }
            return true;
        }
        #endregion
        #region all functions of OptimizeRule12
        /// <summary>
        /// Removes access rules, except one at index 0, whose single source and single destination
        /// are the same entry and for which IC.CheckPKConstrain returns false on that entry. Rules
        /// with more than one source or destination are kept.
        /// </summary>
        public bool OptimizePolicy_Rule12()
        {
            List<PolicyOrg> listRemove = new List<PolicyOrg>();
            for (int idx_curr = 0; idx_curr < this.listPolicy.Count; idx_curr++)
            {
                PolicyOrg policyCurr = this.listPolicy[idx_curr];
                if (this.IsFirewallPolicy(policyCurr.strOriginal))
                {
                    // The first rule in the list is skipped even when it would qualify.
                    if (idx_curr - 1 < 0)
                    {
                        continue;
                    }

                    if (policyCurr.listSrcAddr.Count == 1 && policyCurr.listDstAddr.Count == 1)
                    {
                        if (policyCurr.listSrcAddr[0] == policyCurr.listDstAddr[0])
                        {
                            // Only the source entry is checked with IC.CheckPKConstrain; the
                            // destination is the same string.
                            if (!this.natBase._FWAddressCollections.IC.CheckPKConstrain(policyCurr.listSrcAddr[0]))
                            {
                                listRemove.Add(policyCurr);
                                continue;
                            }
                        }
                    }

                }
            }
            if (listRemove.Count > 0)
            {
                foreach (PolicyOrg item in listRemove)
                {
                    this.listPolicy.Remove(item);
                }
            }
            return true;
        }
        #endregion


        #region all functions of OptimizeRule1_Central
        /// <summary>
        /// Same steps as OptimizeRule1_MergePolicySource: sources joined into listMerge[0], the
        /// "all" reduction, the group redundancy trim while something remains, and the remaining
        /// rules returned for removal.
        /// </summary>
        public List<PolicyOrg> OptimizeRule1_Central_MergePolicySource(List<PolicyOrg> listMerge)
        {
            List<PolicyOrg> removeList = new List<PolicyOrg>();
            PolicyOrg MasterPolicy = listMerge[0];
            for (int i = 1; i < listMerge.Count(); i++)
            {
                if (!string.IsNullOrEmpty(listMerge[i].strAutoGenComment))
                {
                    if (MasterPolicy.strAutoGenComment.Contains("applied by"))
                    {
                        MasterPolicy.strAutoGenComment += " and ";
                        if (listMerge[i].strAutoGenComment.Contains("applied by"))
                        {
                            MasterPolicy.strAutoGenComment += listMerge[i].strAutoGenComment.Substring(listMerge[i].strAutoGenComment.IndexOf("applied by") + "applied by ".Length);
                        }
                        else
                        {
                            MasterPolicy.strAutoGenComment += listMerge[i].strAutoGenComment;
                        }
                    }
                    else
                    {
                        MasterPolicy.strAutoGenComment += " applied by ";
                        if (listMerge[i].strAutoGenComment.Contains("applied by"))
                        {
                            MasterPolicy.strAutoGenComment += listMerge[i].strAutoGenComment.Substring(listMerge[i].strAutoGenComment.IndexOf("applied by") + "applied by ".Length);
                        }
                        else
                        {
                            MasterPolicy.strAutoGenComment += listMerge[i].strAutoGenComment;
                        }
                    }
                }
                if (MasterPolicy.listGenComment != null && listMerge[i].listGenComment != null)
                {
                    if (MasterPolicy.listGenComment.Count > 0 && listMerge[i].listGenComment.Count > 0)
                    {

                        foreach (string strComment in listMerge[i].listGenComment)
                        {
                            if (!MasterPolicy.listGenComment.Contains(strComment))
                            {
                                MasterPolicy.listGenComment.Add(strComment);
                            }
                        }
                    }
                }
                removeList.Add(listMerge[i]);
                foreach (string item in listMerge[i].listSrcAddr)
                {
                    if (!MasterPolicy.listSrcAddr.Contains(item))
                    {
                        MasterPolicy.listSrcAddr.Add(item);
                    }
                }
            }
            if (MasterPolicy.listSrcAddr.Contains("all"))
            {
                MasterPolicy.listSrcAddr.Clear();
                MasterPolicy.listSrcAddr.Add("all");
            }



            List<string> listRedundancy = new List<string>();
            List<string> listGroup = this.PickGroupObject(MasterPolicy.listSrcAddr);
            if (listGroup.Count > 0)
            {
                foreach (string item in MasterPolicy.listSrcAddr)
                {
                    if (this.CheckGroupMember(item, listGroup))
                    {
                        listRedundancy.Add(item);
                    }
                }
            }
            if (listRedundancy.Count > 0)
            {
                List<string> tmpList = TuningUtil.ListSubtract(MasterPolicy.listSrcAddr, listRedundancy);
                if (tmpList.Count > 0)
                {
                    MasterPolicy.listSrcAddr = tmpList;
                }
            }
            return removeList;

        }
        /// <summary>
        /// Like OptimizeRule1_ComparePolicy but without the pool branch: interfaces, destinations,
        /// services and the source NAT flag must match, whatever pool lists the rules carry.
        /// </summary>
        public bool OptimizeRule1_Central_ComparePolicy(PolicyOrg policy1, PolicyOrg policy2)
        {

            bool cmpSrcIntf = TuningUtil.ListEqual(policy1.listSrcIntf, policy2.listSrcIntf);
            bool cmpDstIntf = TuningUtil.ListEqual(policy1.listDstIntf, policy2.listDstIntf);
            bool cmpDstAddr = TuningUtil.ListEqual(policy1.listDstAddr, policy2.listDstAddr);
            bool cmpSrv = TuningUtil.ListEqual(policy1.listService, policy2.listService);

            bool cmpIsNat = (policy1.SourceNATEnable == policy2.SourceNATEnable);
            if (cmpSrcIntf && cmpDstIntf && cmpDstAddr && cmpSrv && cmpIsNat)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// True when every rule has source NAT enabled. An empty list also gives true, so the
        /// callers check the count first.
        /// </summary>
        public bool OptimizeRule1_Central_CheckSrcNat(List<PolicyOrg> listNatPolicy)
        {
            foreach (PolicyOrg item in listNatPolicy)
            {
                if (item.SourceNATEnable == false)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Runs in two stages. First, for each access rule flagged bPurgeNatMerge, the source NAT
        /// rules in the block of NAT rules before it are removed at once. Second, the Rule1 run
        /// scan runs on the shortened list, except that a run of only source NAT rules followed by
        /// a source NAT non-NAT rule is simply dropped, and that rule's sources are reset to
        /// listOrigSrcAddr.
        /// </summary>
        public bool OptimizePolicy_Central_Rule1()
        {
            List<PolicyOrg> listSrcNat = new List<PolicyOrg>();
            List<PolicyOrg> listMerge = new List<PolicyOrg>();
            for (int idx = 0; idx < this.listPolicy.Count; idx++)
            {
                PolicyOrg policyOriginal = this.listPolicy[idx];
                if (this.IsNatPolicy(policyOriginal.strOriginal))
                {
                    listSrcNat.Add(policyOriginal);
                }
                else if (this.IsFirewallPolicy(policyOriginal.strOriginal))
                {
                    // NAT rules without source NAT stay in place even when the access rule asks
                    // for purging.
                    if (policyOriginal.bPurgeNatMerge && listSrcNat.Count > 0)
                    {
                        foreach (PolicyOrg item in listSrcNat)
                        {
                            if (item.SourceNATEnable)
                            {
                                listMerge.Add(item);
                            }
                        }
                    }
                    // The collected NAT rules belong only to the next access rule, so the list
                    // restarts here whether or not anything was removed. A VPN rule does not
                    // restart it.
                    listSrcNat.Clear();
                }
            }
            // These removals happen before the second stage, so its indices refer to the shortened
            // list.
            if (listMerge.Count > 0)
            {
                foreach (var item in listMerge)
                {
                    this.listPolicy.Remove(item);
                }
            }
            // A fresh list gathers the removals of the second stage, which are applied after its
            // scan.
            listMerge = new List<PolicyOrg>();
            for (int idx_curr = 0; idx_curr < this.listPolicy.Count; idx_curr++)
            {
                PolicyOrg policyOriginal = this.listPolicy[idx_curr];
                if (this.IsNatPolicy(policyOriginal.strOriginal))
                {
                    List<PolicyOrg> equa_list = new List<PolicyOrg>();
                    equa_list.Add(policyOriginal);
                    for (int idx_next = idx_curr + 1; idx_next < this.listPolicy.Count; idx_next++)
                    {
                        PolicyOrg policyNext = this.listPolicy[idx_next];
                        if (!this.IsNatPolicy(policyNext.strOriginal))
                        {
                            if (equa_list.Count <= 1)
                            {
                                break;
                            }
                            // A run of at least two NAT rules, all with source NAT, followed by a
                            // rule that also has source NAT, is dropped without merging. The
                            // following rule gets back its original source List object. Example:
                            // N1 and N2 with source NAT, then F with source NAT: N1 and N2 are
                            // removed and F.listSrcAddr becomes F.listOrigSrcAddr.
                            if (policyNext.SourceNATEnable && this.OptimizeRule1_Central_CheckSrcNat(equa_list))
                            {
                                policyNext.listSrcAddr = policyNext.listOrigSrcAddr;
                                listMerge.AddRange(equa_list);
                                break;
                            }
                            // Otherwise the run is handled exactly as in OptimizePolicy_Rule1,
                            // with the non-NAT rule becoming the master if it matches the anchor.
                            bool ret = this.OptimizeRule1_Central_ComparePolicy(policyOriginal, policyNext);
                            if (ret)
                            {
                                List<PolicyOrg> newEqua_list = new List<PolicyOrg>();
                                newEqua_list.Add(policyNext);
                                newEqua_list.AddRange(equa_list);
                                equa_list = newEqua_list;
                                idx_curr++;
                            }

                            List<PolicyOrg> tmp = this.OptimizeRule1_Central_MergePolicySource(equa_list);
                            listMerge.AddRange(tmp);
                            break;
                        }
                        else
                        {
                            bool ret = this.OptimizeRule1_Central_ComparePolicy(policyOriginal, policyNext);
                            if (ret)
                            {
                                equa_list.Add(policyNext);
                                idx_curr++;
                                if (idx_next == this.listPolicy.Count - 1)
                                {
                                    listMerge.AddRange(this.OptimizeRule1_Central_MergePolicySource(equa_list));
                                }
                                continue;
                            }
                            else
                            {
                                if (equa_list.Count <= 1)
                                {
                                    break;
                                }
                                List<PolicyOrg> tmp = this.OptimizeRule1_Central_MergePolicySource(equa_list);
                                listMerge.AddRange(tmp);
                                break;

                            }
                        }

                    }


                }
            }
            if (listMerge.Count > 0)
            {
                foreach (PolicyOrg item in listMerge)
                {
                    this.listPolicy.Remove(item);
                }
            }
            return true;
        }

        #endregion

        #region all functions of OptimizeRule2_Central
        /// <summary>
        /// Same steps as OptimizeRule2_MergePolicyDestination, including the "all" reduction and
        /// the group redundancy trim.
        /// </summary>
        public List<PolicyOrg> OptimizeRule2_Central_MergePolicyDestination(List<PolicyOrg> listMerge)
        {
            List<PolicyOrg> removeList = new List<PolicyOrg>();
            PolicyOrg MasterPolicy = new PolicyOrg();
            MasterPolicy = listMerge[0];
            for (int i = 1; i < listMerge.Count(); i++)
            {
                if (!string.IsNullOrEmpty(listMerge[i].strAutoGenComment))
                {
                    if (MasterPolicy.strAutoGenComment.Contains("applied by"))
                    {
                        MasterPolicy.strAutoGenComment += " and ";
                        if (listMerge[i].strAutoGenComment.Contains("applied by"))
                        {
                            MasterPolicy.strAutoGenComment += listMerge[i].strAutoGenComment.Substring(listMerge[i].strAutoGenComment.IndexOf("applied by") + "applied by ".Length);
                        }
                        else
                        {
                            MasterPolicy.strAutoGenComment += listMerge[i].strAutoGenComment;
                        }
                    }
                    else
                    {
                        MasterPolicy.strAutoGenComment += " applied by ";
                        if (listMerge[i].strAutoGenComment.Contains("applied by"))
                        {
                            MasterPolicy.strAutoGenComment += listMerge[i].strAutoGenComment.Substring(listMerge[i].strAutoGenComment.IndexOf("applied by") + "applied by ".Length);
                        }
                        else
                        {
                            MasterPolicy.strAutoGenComment += listMerge[i].strAutoGenComment;
                        }
                    }
                }
                if (MasterPolicy.listGenComment != null && listMerge[i].listGenComment != null)
                {
                    if (MasterPolicy.listGenComment.Count > 0 && listMerge[i].listGenComment.Count > 0)
                    {

                        foreach (string strComment in listMerge[i].listGenComment)
                        {
                            if (!MasterPolicy.listGenComment.Contains(strComment))
                            {
                                MasterPolicy.listGenComment.Add(strComment);
                            }
                        }
                    }
                }
                removeList.Add(listMerge[i]);
                foreach (string item in listMerge[i].listDstAddr)
                {
                    if (!MasterPolicy.listDstAddr.Contains(item))
                    {
                        MasterPolicy.listDstAddr.Add(item);
                    }
                }
            }
            if (MasterPolicy.listDstAddr.Contains("all"))
            {
                MasterPolicy.listDstAddr.Clear();
                MasterPolicy.listDstAddr.Add("all");
            }
            List<string> listRedundancy = new List<string>();
            List<string> listGroup = this.PickGroupObject(MasterPolicy.listDstAddr);
            if (listGroup.Count > 0)
            {
                foreach (string item in MasterPolicy.listDstAddr)
                {
                    if (this.CheckGroupMember(item, listGroup))
                    {
                        listRedundancy.Add(item);
                    }
                }
            }
            if (listRedundancy.Count > 0)
            {
                List<string> tmpList = TuningUtil.ListSubtract(MasterPolicy.listDstAddr, listRedundancy);
                if (tmpList.Count > 0)
                {
                    MasterPolicy.listDstAddr = tmpList;
                }
            }
            return removeList;
        }
        /// <summary>
        /// Same condition as OptimizeRule2_ComparePolicy: interfaces, sources and services equal,
        /// and pool lists either both absent or equal.
        /// </summary>
        public bool OptimizeRule2_Central_ComparePolicy(PolicyOrg policy1, PolicyOrg policy2)
        {

            if ((policy1.listPoolName == null) && (policy2.listPoolName == null))
            {
                bool cmpSrcIntf = TuningUtil.ListEqual(policy1.listSrcIntf, policy2.listSrcIntf);
                bool cmpDstIntf = TuningUtil.ListEqual(policy1.listDstIntf, policy2.listDstIntf);
                bool cmpSrcAddr = TuningUtil.ListEqual(policy1.listSrcAddr, policy2.listSrcAddr);
                bool cmpSrv = TuningUtil.ListEqual(policy1.listService, policy2.listService);
                if (cmpSrcIntf && cmpDstIntf && cmpSrcAddr && cmpSrv)
                {
                    return true;
                }
            }
            else if ((policy1.listPoolName != null) && (policy2.listPoolName != null))
            {
                bool cmpPoolName = TuningUtil.ListEqual(policy1.listPoolName, policy2.listPoolName);
                if (cmpPoolName)
                {
                    bool cmpSrcIntf = TuningUtil.ListEqual(policy1.listSrcIntf, policy2.listSrcIntf);
                    bool cmpDstIntf = TuningUtil.ListEqual(policy1.listDstIntf, policy2.listDstIntf);
                    bool cmpSrcAddr = TuningUtil.ListEqual(policy1.listSrcAddr, policy2.listSrcAddr);
                    bool cmpSrv = TuningUtil.ListEqual(policy1.listService, policy2.listService);
                    if (cmpSrcIntf && cmpDstIntf && cmpSrcAddr && cmpSrv)
                    {
                        return true;
                    }
                }

            }
            return false;
        }
        /// <summary>
        /// Same scan as OptimizePolicy_Rule2, including the rule that a matching NAT rule with a
        /// different VIP status is passed over without ending the run.
        /// </summary>
        public bool OptimizePolicy_Central_Rule2()
        {
            List<PolicyOrg> listRemove = new List<PolicyOrg>();
            for (int idx_curr = 0; idx_curr < this.listPolicy.Count; idx_curr++)
            {
                PolicyOrg policyOriginal = this.listPolicy[idx_curr];
                if (this.IsNatPolicy(policyOriginal.strOriginal))
                {
                    bool isVIPPolicy = this.IsVIPPolicy(policyOriginal);
                    List<PolicyOrg> equa_list = new List<PolicyOrg>();
                    equa_list.Add(policyOriginal);
                    for (int idx_next = idx_curr + 1; idx_next < this.listPolicy.Count; idx_next++)
                    {
                        PolicyOrg policyNext = this.listPolicy[idx_next];
                        if (!this.IsNatPolicy(policyNext.strOriginal))
                        {
                            if (equa_list.Count <= 1)
                            {
                                break;
                            }
                            List<PolicyOrg> tmp = this.OptimizeRule2_Central_MergePolicyDestination(equa_list);
                            listRemove.AddRange(tmp);
                            break;
                        }
                        else
                        {
                            bool ret = this.OptimizeRule2_Central_ComparePolicy(policyOriginal, policyNext);
                            bool isVIPNextPolicy = this.IsVIPPolicy(policyNext);
                            if (ret)
                            {
                                // As in Rule2, a VIP mismatch neither joins the run nor ends it.
                                if (isVIPPolicy == isVIPNextPolicy)
                                {
                                    equa_list.Add(policyNext);
                                    idx_curr++;
                                }
                                if (idx_next == this.listPolicy.Count - 1 && equa_list.Count > 1)
                                {
                                    listRemove.AddRange(this.OptimizeRule2_Central_MergePolicyDestination(equa_list));
                                }
                                continue;
                            }
                            else
                            {
                                if (equa_list.Count <= 1)
                                {
                                    break;
                                }
                                List<PolicyOrg> tmp = this.OptimizeRule2_Central_MergePolicyDestination(equa_list);
                                listRemove.AddRange(tmp);
                                break;
                            }
                        }

                    }


                }
            }
            if (listRemove.Count > 0)
            {
                foreach (PolicyOrg item in listRemove)
                {
                    this.listPolicy.Remove(item);
                }
            }
            return true;
        }
        #endregion
        #region all functions of OptimizeRule3_Central
        /// <summary>
        /// Same steps as OptimizeRule3_MergePolicyService, including the upper-case "ALL" reduction
        /// and no group trim.
        /// </summary>
        public List<PolicyOrg> OptimizeRule3_Central_MergePolicyService(List<PolicyOrg> listMerge)
        {
            List<PolicyOrg> removeList = new List<PolicyOrg>();
            PolicyOrg MasterPolicy = new PolicyOrg();
            MasterPolicy = listMerge[0];
            for (int i = 1; i < listMerge.Count(); i++)
            {
                if (!string.IsNullOrEmpty(listMerge[i].strAutoGenComment))
                {
                    if (MasterPolicy.strAutoGenComment.Contains("applied by"))
                    {
                        MasterPolicy.strAutoGenComment += " and ";
                        if (listMerge[i].strAutoGenComment.Contains("applied by"))
                        {
                            MasterPolicy.strAutoGenComment += listMerge[i].strAutoGenComment.Substring(listMerge[i].strAutoGenComment.IndexOf("applied by") + "applied by ".Length);
                        }
                        else
                        {
                            MasterPolicy.strAutoGenComment += listMerge[i].strAutoGenComment;
                        }
                    }
                    else
                    {
                        MasterPolicy.strAutoGenComment += " applied by ";
                        if (listMerge[i].strAutoGenComment.Contains("applied by"))
                        {
                            MasterPolicy.strAutoGenComment += listMerge[i].strAutoGenComment.Substring(listMerge[i].strAutoGenComment.IndexOf("applied by") + "applied by ".Length);
                        }
                        else
                        {
                            MasterPolicy.strAutoGenComment += listMerge[i].strAutoGenComment;
                        }
                    }
                }
                if (MasterPolicy.listGenComment != null && listMerge[i].listGenComment != null)
                {
                    if (MasterPolicy.listGenComment.Count > 0 && listMerge[i].listGenComment.Count > 0)
                    {

                        foreach (string strComment in listMerge[i].listGenComment)
                        {
                            if (!MasterPolicy.listGenComment.Contains(strComment))
                            {
                                MasterPolicy.listGenComment.Add(strComment);
                            }
                        }
                    }
                }
                removeList.Add(listMerge[i]);
                foreach (string item in listMerge[i].listService)
                {
                    if (!MasterPolicy.listService.Contains(item))
                    {
                        MasterPolicy.listService.Add(item);
                    }
                }
            }
            if (MasterPolicy.listService.Contains("ALL"))
            {
                MasterPolicy.listService.Clear();
                MasterPolicy.listService.Add("ALL");
            }
            return removeList;
        }
        /// <summary>
        /// Same condition as OptimizeRule3_ComparePolicy: interfaces, sources and destinations
        /// equal, and pool lists either both absent or equal.
        /// </summary>
        public bool OptimizeRule3_Central_ComparePolicy(PolicyOrg policy1, PolicyOrg policy2)
        {
            if ((policy1.listPoolName == null) && (policy2.listPoolName == null))
            {
                bool cmpSrcIntf = TuningUtil.ListEqual(policy1.listSrcIntf, policy2.listSrcIntf);
                bool cmpDstIntf = TuningUtil.ListEqual(policy1.listDstIntf, policy2.listDstIntf);
                bool cmpSrcAddr = TuningUtil.ListEqual(policy1.listSrcAddr, policy2.listSrcAddr);
                bool cmpDstAddr = TuningUtil.ListEqual(policy1.listDstAddr, policy2.listDstAddr);
                if (cmpSrcIntf && cmpDstIntf && cmpSrcAddr && cmpDstAddr)
                {
                    return true;
                }
            }
            else if ((policy1.listPoolName != null) && (policy2.listPoolName != null))
            {
                bool cmpPoolName = TuningUtil.ListEqual(policy1.listPoolName, policy2.listPoolName);
                if (cmpPoolName)
                {
                    bool cmpSrcIntf = TuningUtil.ListEqual(policy1.listSrcIntf, policy2.listSrcIntf);
                    bool cmpDstIntf = TuningUtil.ListEqual(policy1.listDstIntf, policy2.listDstIntf);
                    bool cmpSrcAddr = TuningUtil.ListEqual(policy1.listSrcAddr, policy2.listSrcAddr);
                    bool cmpDstAddr = TuningUtil.ListEqual(policy1.listDstAddr, policy2.listDstAddr);
                    if (cmpSrcIntf && cmpDstIntf && cmpSrcAddr && cmpDstAddr)
                    {
                        return true;
                    }
                }

            }

            return false;
        }

        /// <summary>
        /// Same scan as OptimizePolicy_Rule3: a non-NAT rule only closes the run.
        /// </summary>
        public bool OptimizePolicy_Central_Rule3()
        {
            List<PolicyOrg> listRemove = new List<PolicyOrg>();
            for (int idx_curr = 0; idx_curr < this.listPolicy.Count; idx_curr++)
            {
                PolicyOrg policyOriginal = this.listPolicy[idx_curr];
                if (this.IsNatPolicy(policyOriginal.strOriginal))
                {
                    List<PolicyOrg> equa_list = new List<PolicyOrg>();
                    equa_list.Add(policyOriginal);
                    for (int idx_next = idx_curr + 1; idx_next < this.listPolicy.Count; idx_next++)
                    {
                        PolicyOrg policyNext = this.listPolicy[idx_next];
                        if (!this.IsNatPolicy(policyNext.strOriginal))
                        {
                            if (equa_list.Count <= 1)
                            {
                                break;
                            }
                            List<PolicyOrg> tmp = this.OptimizeRule3_Central_MergePolicyService(equa_list);
                            listRemove.AddRange(tmp);
                            break;
                        }
                        else
                        {
                            bool ret = this.OptimizeRule3_Central_ComparePolicy(policyOriginal, policyNext);
                            if (ret)
                            {
                                equa_list.Add(policyNext);
                                idx_curr++;
                                if (idx_next == this.listPolicy.Count - 1)
                                {
                                    listRemove.AddRange(this.OptimizeRule3_Central_MergePolicyService(equa_list));
                                }
                                continue;
                            }
                            else
                            {
                                if (equa_list.Count <= 1)
                                {
                                    break;
                                }
                                List<PolicyOrg> tmp = this.OptimizeRule3_Central_MergePolicyService(equa_list);
                                listRemove.AddRange(tmp);
                                break;
                            }
                        }
                    }
                }
            }
            if (listRemove.Count > 0)
            {
                foreach (PolicyOrg item in listRemove)
                {
                    this.listPolicy.Remove(item);
                }
            }
            return true;
        }
        #endregion

        #region all functions of OptimizeRule4_Central
        /// <summary>
        /// Merge NatPolicy into FirewallPolicy
        /// </summary>
        /// <param name="FirewallPolicy"></param>
        /// <param name="NatPolicy"></param>
        /// <returns>Merged policy, output to replace the firewall policy </returns>
        public PolicyOrg OptimizeRule4_Central_MergePolicy(PolicyOrg FirewallPolicy, PolicyOrg NatPolicy)
        {
            // Same steps as OptimizeRule4_MergePolicy: NAT type, the non-empty pool List object
            // itself, appended comments and generated lines.
            FirewallPolicy.nNATType = NatPolicy.nNATType;
            if (NatPolicy.listPoolName != null)
            {
                if (NatPolicy.listPoolName.Count > 0)
                {
                    FirewallPolicy.listPoolName = NatPolicy.listPoolName;
                }
            }
            if (!string.IsNullOrEmpty(NatPolicy.strAutoGenComment))
            {
                if (FirewallPolicy.strAutoGenComment.Contains("applied by"))
                {
                    FirewallPolicy.strAutoGenComment += " and ";
                    if (NatPolicy.strAutoGenComment.Contains("applied by"))
                    {
                        FirewallPolicy.strAutoGenComment += NatPolicy.strAutoGenComment.Substring(NatPolicy.strAutoGenComment.IndexOf("applied by") + "applied by ".Length);
                    }
                    else
                    {
                        FirewallPolicy.strAutoGenComment += NatPolicy.strAutoGenComment;
                    }
                }
                else
                {
                    FirewallPolicy.strAutoGenComment += " applied by ";
                    if (NatPolicy.strAutoGenComment.Contains("applied by"))
                    {
                        FirewallPolicy.strAutoGenComment += NatPolicy.strAutoGenComment.Substring(NatPolicy.strAutoGenComment.IndexOf("applied by") + "applied by ".Length);
                    }
                    else
                    {
                        FirewallPolicy.strAutoGenComment += NatPolicy.strAutoGenComment;
                    }
                }
            }
            if (FirewallPolicy.listGenComment != null && NatPolicy.listGenComment != null)
            {
                if (FirewallPolicy.listGenComment.Count > 0 && NatPolicy.listGenComment.Count > 0)
                {

                    foreach (string strComment in NatPolicy.listGenComment)
                    {
                        if (!FirewallPolicy.listGenComment.Contains(strComment))
                        {
                            FirewallPolicy.listGenComment.Add(strComment);
                        }
                    }
                }
            }
            return FirewallPolicy;

        }

        /// <summary>
        /// to compare Firewall policy and NAT policy, 
        /// condition1: source intf, destination intf, destination address and service should be exactly the same.
        /// condition2: the flattened source addresses of both policies should be equal
        /// </summary>
        /// <param name="FirewallPolicy"></param>
        /// <param name="NatPolicy"></param>
        /// <returns></returns>
        public bool OptimizeRule4_Central_ComparePolicy(PolicyOrg FirewallPolicy, PolicyOrg NatPolicy)
        {
            bool cmpSrcIntf = TuningUtil.ListEqual(FirewallPolicy.listSrcIntf, NatPolicy.listSrcIntf);
            bool cmpDstIntf = TuningUtil.ListEqual(FirewallPolicy.listDstIntf, NatPolicy.listDstIntf);
            bool cmpDstAddr = TuningUtil.ListEqual(FirewallPolicy.listDstAddr, NatPolicy.listDstAddr);
            bool cmpSrv = TuningUtil.ListEqual(FirewallPolicy.listService, NatPolicy.listService);
            if (cmpSrcIntf && cmpDstIntf && cmpDstAddr && cmpSrv)
            {
                // Same flattening as in OptimizeRule4_ComparePolicy; an empty flattened side is a
                // mismatch.
                List<string> listFWSrcAddr = new List<string>();
                List<string> listFWSrcAddrExpread;
                foreach (var item in FirewallPolicy.listSrcAddr)
                {
                    listFWSrcAddrExpread = this.natBase._FWAddressCollections.FlatAddress(item);
                    listFWSrcAddr.AddRange(listFWSrcAddrExpread);
                }
                List<string> listNatSrcAddr = new List<string>();
                List<string> listNatSrcAddrExpread;
                foreach (var item in NatPolicy.listSrcAddr)
                {
                    listNatSrcAddrExpread = this.natBase._FWAddressCollections.FlatAddress(item);
                    listNatSrcAddr.AddRange(listNatSrcAddrExpread);
                }
                if (listFWSrcAddr.Count == 0 || listNatSrcAddr.Count == 0)
                {
                    return false;
                }
                bool cmpSrcAddr = TuningUtil.ListEqual(listFWSrcAddr, listNatSrcAddr);
                if (cmpSrcAddr)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// to compare Firewall policy and NAT policy, 
        /// condition1: source intf and destination intf should be exactly the same.
        /// condition2: the flattened source addresses of both policies should be equal
        /// </summary>
        /// <param name="FirewallPolicy"></param>
        /// <param name="NatPolicy"></param>
        /// <returns></returns>
        public bool OptimizeRule4_Central_ComparePolicySourceEqual(PolicyOrg FirewallPolicy, PolicyOrg NatPolicy)
        {
            bool cmpSrcIntf = TuningUtil.ListEqual(FirewallPolicy.listSrcIntf, NatPolicy.listSrcIntf);
            bool cmpDstIntf = TuningUtil.ListEqual(FirewallPolicy.listDstIntf, NatPolicy.listDstIntf);
            if (cmpSrcIntf && cmpDstIntf)
            {
                List<string> listFWSrcAddr = new List<string>();
                List<string> listFWSrcAddrExpread;
                foreach (var item in FirewallPolicy.listSrcAddr)
                {
                    listFWSrcAddrExpread = this.natBase._FWAddressCollections.FlatAddress(item);
                    listFWSrcAddr.AddRange(listFWSrcAddrExpread);
                }
                List<string> listNatSrcAddr = new List<string>();
                List<string> listNatSrcAddrExpread;
                foreach (var item in NatPolicy.listSrcAddr)
                {
                    listNatSrcAddrExpread = this.natBase._FWAddressCollections.FlatAddress(item);
                    listNatSrcAddr.AddRange(listNatSrcAddrExpread);
                }
                if (listFWSrcAddr.Count == 0 || listNatSrcAddr.Count == 0)
                {
                    return false;
                }
                bool cmpSrcAddr = TuningUtil.ListEqual(listFWSrcAddr, listNatSrcAddr);
                if (cmpSrcAddr)
                {
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// to compare Firewall policy and NAT policy, 
        /// condition1: source intf and destination intf should be exactly the same.
        /// condition2: FirewallPolicy contains all source address in NATPolicy
        /// example: FirewallPolicy:source address = host_10.1.1.0/24, NATPolicy:source address = host_10.1.1.1 
        /// </summary>
        /// <param name="FirewallPolicy"></param>
        /// <param name="NatPolicy"></param>
        /// <returns></returns>
        public bool OptimizeRule4_Central_ComparePolicySourceContain(PolicyOrg FirewallPolicy, PolicyOrg NatPolicy)
        {
            bool cmpSrcIntf = TuningUtil.ListEqual(FirewallPolicy.listSrcIntf, NatPolicy.listSrcIntf);
            bool cmpDstIntf = TuningUtil.ListEqual(FirewallPolicy.listDstIntf, NatPolicy.listDstIntf);
            if (cmpSrcIntf && cmpDstIntf)
            {
                List<string> listFWSrcAddr = new List<string>();
                List<string> listFWSrcAddrExpread;
                foreach (var item in FirewallPolicy.listSrcAddr)
                {
                    listFWSrcAddrExpread = this.natBase._FWAddressCollections.FlatAddress(item);
                    listFWSrcAddr.AddRange(listFWSrcAddrExpread);
                }
                List<string> listNatSrcAddr = new List<string>();
                List<string> listNatSrcAddrExpread;
                foreach (var item in NatPolicy.listSrcAddr)
                {
                    listNatSrcAddrExpread = this.natBase._FWAddressCollections.FlatAddress(item);
                    listNatSrcAddr.AddRange(listNatSrcAddrExpread);
                }
                if (listFWSrcAddr.Count == 0 || listNatSrcAddr.Count == 0)
                {
                    return false;
                }

                List<string> listOverlap = TuningUtil.GetListNameOverlap(listFWSrcAddr, listNatSrcAddr);
                if (listOverlap.Count == listNatSrcAddr.Count)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Return the overlap of the two address, then remove from NatPolicy's source address.
        /// replace the source address of NatPolicy with FirewallPolicy's source address
        /// </summary>
        /// <param name="FirewallPolicy"></param>
        /// <param name="NatPolicy"></param>
        /// <returns></returns>
        public List<string> OptimizeRule4_Central_PolicySourceOptimize(PolicyOrg FirewallPolicy, PolicyOrg NatPolicy)
        {
            List<string> listOverlap = new List<string>();
            List<string> listReplace = new List<string>();
            List<string> compSrcAddr = new List<string>();
            List<string> listFlatSrcAddr = new List<string>();
            List<string> listValue;
            Dictionary<string, List<string>> dicExpread = new Dictionary<string, List<string>>();
            foreach (string item in FirewallPolicy.listSrcAddr)
            {
                listValue = this.natBase._FWAddressCollections.FlatAddress(item);
                if (listValue.Count > 0)
                {
                    listFlatSrcAddr.AddRange(listValue);
                    if (!dicExpread.ContainsKey(item))
                    {
                        dicExpread.Add(item, listValue);
                    }
                }
            }
            // Same rewriting as OptimizeRule4_PolicySourceOptimize: only fully listed expansions
            // are replaced, and the replacing names go to the end of the NAT rule's sources.
            foreach (var item in dicExpread)
            {
                List<string> listFWAddrVal = item.Value;
                List<string> ov = TuningUtil.GetListNameOverlap(listFWAddrVal, NatPolicy.listSrcAddr);
                if (ov.Count == listFWAddrVal.Count)
                {
                    listOverlap.AddRange(ov);
                    listReplace.Add(item.Key);
                }
            }
            if (listOverlap.Count > 0)
            {
                foreach (var item in listOverlap)
                {
                    NatPolicy.listSrcAddr.Remove(item);
                }
                NatPolicy.listSrcAddr.AddRange(listReplace);
            }
            return compSrcAddr;
        }
        /// <summary>
        /// Central pass 4.
        /// </summary>
        public bool OptimizePolicy_Central_Rule4()
        {
            // Same scan as OptimizePolicy_Rule4, using the central helpers. Only the first access
            // rule after each NAT rule is examined, and the NAT rule is merged away, given the
            // access rule's source list, or rewritten to its group names.
            List<PolicyOrg> listRemove = new List<PolicyOrg>();
            for (int idx_curr = 0; idx_curr < this.listPolicy.Count; idx_curr++)
            {
                PolicyOrg policyOriginal = this.listPolicy[idx_curr];
                if (this.IsNatPolicy(policyOriginal.strOriginal))
                {
                    for (int idx_next = idx_curr + 1; idx_next < this.listPolicy.Count; idx_next++)
                    {
                        PolicyOrg policyNext = this.listPolicy[idx_next];
                        if (this.IsFirewallPolicy(policyNext.strOriginal))
                        {
                            List<string> listOverlap = TuningUtil.GetListNameOverlap(policyOriginal.listSrcAddr, policyNext.listSrcAddr);
                            // If both rules hold the same source names, the NAT rule takes the
                            // access rule's sources and source interfaces.
                            if (listOverlap.Count == policyOriginal.listSrcAddr.Count && listOverlap.Count == policyNext.listSrcAddr.Count)
                            {
                                policyOriginal.listSrcAddr = policyNext.listSrcAddr;
                                policyOriginal.listSrcIntf = policyNext.listSrcIntf;
                            }
                            bool ret = this.OptimizeRule4_Central_ComparePolicy(policyNext, policyOriginal);
                            if (ret)
                            {
                                this.OptimizeRule4_Central_MergePolicy(policyNext, policyOriginal);
                                listRemove.Add(policyOriginal);
                                break;

                            }
                            ret = this.OptimizeRule4_Central_ComparePolicySourceEqual(policyNext, policyOriginal);
                            if (ret)
                            {
                                policyOriginal.listSrcAddr = policyNext.listSrcAddr;
                                break;
                            }
                            ret = this.OptimizeRule4_Central_ComparePolicySourceContain(policyNext, policyOriginal);
                            if (ret)
                            {
                                this.OptimizeRule4_Central_PolicySourceOptimize(policyNext, policyOriginal);
                            }
                            break;
                        }

                    }
                }
            }
            if (listRemove.Count > 0)
            {
                foreach (PolicyOrg item in listRemove)
                {
                    this.listPolicy.Remove(item);
                }
            }
            return true;
        }
        #endregion
        #region all functions of OptimizeRule10_Central
        /// <summary>
        /// All five fields must be equal as written: both interfaces, sources, destinations and
        /// services.
        /// </summary>
        public bool OptimizeRule10_Central_ComparePolicy(PolicyOrg policy1, PolicyOrg policy2)
        {
            bool cmpSrcIntf = TuningUtil.ListEqual(policy1.listSrcIntf, policy2.listSrcIntf);
            bool cmpDstIntf = TuningUtil.ListEqual(policy1.listDstIntf, policy2.listDstIntf);
            bool cmpSrcAddr = TuningUtil.ListEqual(policy1.listSrcAddr, policy2.listSrcAddr);
            bool cmpDstAddr = TuningUtil.ListEqual(policy1.listDstAddr, policy2.listDstAddr);
            bool cmpSrv = TuningUtil.ListEqual(policy1.listService, policy2.listService);
            if (cmpSrcIntf && cmpDstIntf && cmpSrcAddr && cmpDstAddr && cmpSrv)
            {
                return true;
            }
            return false;

        }
        /// <summary>
        /// Collects the NAT rules seen since the last access rule and settles them at the next
        /// access rule. If any of them equals the access rule on all five fields, or if they and
        /// the access rule all have source NAT enabled, the access rule's sources go back to
        /// listOrigSrcAddr. Every collected NAT rule is then removed, not just a matching one. The
        /// collection restarts at each access rule, but not at VPN rules.
        /// </summary>
        public bool OptimizePolicy_Central_Rule10()
        {
            List<PolicyOrg> listRemove = new List<PolicyOrg>();
            List<PolicyOrg> tmpNatIDCurrList = new List<PolicyOrg>();
            for (int idx_curr = 0; idx_curr < this.listPolicy.Count; idx_curr++)
            {
                PolicyOrg policyOriginal = this.listPolicy[idx_curr];

                if (this.IsNatPolicy(policyOriginal.strOriginal))
                {
                    tmpNatIDCurrList.Add(policyOriginal);
                }
                else if (this.IsFirewallPolicy(policyOriginal.strOriginal))
                {
                    bool equal = false;
                    foreach (PolicyOrg tmp in tmpNatIDCurrList)
                    {
                        equal = OptimizeRule10_Central_ComparePolicy(tmp, policyOriginal);
                        if (equal)
                        {
                            break;
                        }

                    }
                    // The all-source-NAT case needs at least one collected rule, because
                    // OptimizeRule1_Central_CheckSrcNat gives true on an empty list.
                    if (!equal && tmpNatIDCurrList.Count > 0 && policyOriginal.SourceNATEnable && this.OptimizeRule1_Central_CheckSrcNat(tmpNatIDCurrList))
                    {
                        equal = true;
                    }
                    if(equal)
                    {
                        // The access rule takes its original source List object itself, not a
                        // copy.
                        policyOriginal.listSrcAddr = policyOriginal.listOrigSrcAddr;

                        listRemove.AddRange(tmpNatIDCurrList);
                    }
                    // Cleared after each access rule whether or not anything was removed, so NAT
                    // rules never carry over past an access rule.
                    tmpNatIDCurrList.Clear();
                }
            }
            if (listRemove.Count > 0)
            {
                foreach (PolicyOrg item in listRemove)
                {
                    this.listPolicy.Remove(item);
                }
            }
            return true;
        }
        #endregion
    }
}
