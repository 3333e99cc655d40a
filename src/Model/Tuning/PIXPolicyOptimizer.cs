/*
 * Tunes a list of converted policy rules by merging, folding and trimming them. Each rule is
 * classed as NAT, firewall or VPN by the exact text in strOriginal. The constructor stores clones
 * of the input in the inherited listPolicy. OptimizePolicy then runs the passes over that one
 * shared list in a fixed order, so each pass sees the edits of the passes before it. Passes that
 * delete rules collect them first and remove them after their scan, keeping indices valid. Address
 * and service names are expanded through collections held by natBase, and renumbering runs only if
 * the rule count changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalneTec.Utils;

namespace DalneTec.Model.Tuning
{
    /// <summary>
    /// State is shared only through listPolicy, inherited from PolicyOptimizer, and through the VIP
    /// groups and VIP objects reached via natBase; OptimizePolicy returns that same list object,
    /// edited in place.
    /// </summary>
    public class PIXPolicyOptimizer : PolicyOptimizer
    {
        /// <summary>
        /// Number of rules handed to the constructor; OptimizePolicy compares it with the final
        /// count to decide whether renumbering is needed.
        /// </summary>
        public int nInputPolicyNum;
        /// <summary>
        /// Source of the address and service collections used to expand names; it is null when the
        /// constructor's Base is not a NATTuningCiscoPIX, and then the methods that read its
        /// collections throw NullReferenceException.
        /// </summary>
        NATTuningCiscoPIX natBase;
        /// <summary>
        /// listInput must not be null, since its Count is read unconditionally; an empty input
        /// leaves listPolicy empty and nInputPolicyNum at zero.
        /// </summary>
        public PIXPolicyOptimizer(List<PolicyOrg> listInput, NATTuningBase Base)
        {
            this.listPolicy = new List<PolicyOrg>();
            if ((this.listPolicy != null) && listInput.Count > 0)
            {
                foreach (PolicyOrg p in listInput)
                {
                    // listPolicy ends up holding what Clone returns for each input rule, in input
                    // order, and every pass edits those stored objects.
                    PolicyOrg pClone = new PolicyOrg();
                    pClone = p.Clone();
                    this.listPolicy.Add(pClone);
                }
            }
            nInputPolicyNum = listInput.Count;
            // The as cast yields null instead of throwing when Base is some other NATTuningBase
            // subclass.
            natBase = Base as NATTuningCiscoPIX;
        }

        /// <summary>
        /// Matches only the exact, case-sensitive text "firewall rule"; a null Original makes
        /// Equals throw NullReferenceException.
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
        /// Same exact, case-sensitive test for "vpn rule"; VPN rules matter only to renumbering,
        /// where they reset the counter like firewall rules.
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
        /// Same exact test for "nat rule". A null Original makes Equals throw; the exception is
        /// logged through the current logger and rethrown, so the caller still sees it.
        /// </summary>
        public bool IsNatPolicy(string Original)
        {
            try
            {
                if (Original.Equals("nat rule"))
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Nat tuning job initiation Failed: " + ex.Message);
                throw ex;
            }
            return false;
        }

        /// <summary>
        /// Numbers rules in runs: each firewall or VPN rule resets the counter and keeps its name,
        /// and every other rule gets strName set to its position in the run followed by
        /// strOrigName. Example: [nat A, nat B, firewall, nat C] gives the names "1A", "2B" and
        /// "1C", while the firewall rule is left untouched.
        /// </summary>
        public void ReOrderOptimizedNatPolicy()
        {
            int recPolicyIndex = 0;
            string recPolicyIndexString = "";
            foreach (PolicyOrg curPolicy in this.listPolicy)
            {
                if (IsFirewallPolicy(curPolicy.strOriginal) || IsVPNPolicy(curPolicy.strOriginal))
                {
                    recPolicyIndex = 0;
                    continue;
                }
                recPolicyIndex++;
                recPolicyIndexString = recPolicyIndex.ToString();
                curPolicy.strName = recPolicyIndexString + curPolicy.strOrigName;
            }
        }

        /// <summary>
        /// Runs the passes in the order 1, 2, 3, 8, 4, 5, 6, 7, 9, 10, 11, 12. The order matters
        /// because each pass reads fields that earlier passes rewrote; for example, passes 4 and 5
        /// see the source and destination lists already merged by passes 1 and 2. A false result
        /// from any pass returns the list as it stands and skips renumbering, and exceptions from
        /// the passes propagate to the caller.
        /// </summary>
        public override List<PolicyOrg> OptimizePolicy()
        {

            bool bRet;
            //Policy rule 1
            bRet = OptimizePolicy_Rule1();
            if (!bRet)
            {
                return this.listPolicy;
            }
            //Policy rule 2
            bRet = OptimizePolicy_Rule2();
            if (!bRet)
            {
                return this.listPolicy;
            }

            //Policy rule 3
            bRet = OptimizePolicy_Rule3();
            if (!bRet)
            {
                return this.listPolicy;
            }

            // Policy rule 8
            bRet = OptimizePolicy_Rule8();
            if (!bRet)
            {
                return this.listPolicy;
            }

            //Policy rule 4
            bRet = OptimizePolicy_Rule4();
            if (!bRet)
            {
                return this.listPolicy;
            }

            //Policy rule 5
            bRet = OptimizePolicy_Rule5();
            if (!bRet)
            {
                return this.listPolicy;
            }

            //Policy rule 6
            bRet = OptimizePolicy_Rule6();
            if (!bRet)
            {
                return this.listPolicy;
            }

            //Policy rule 7
            bRet = OptimizePolicy_Rule7();
            if (!bRet)
            {
                return this.listPolicy;
            }

            // Policy rule 9
            bRet = OptimizePolicy_Rule9();
            if (!bRet)
            {
                return this.listPolicy;
            }

            // Policy rule 10
            bRet = OptimizePolicy_Rule10();
            if (!bRet)
            {
                return this.listPolicy;
            }

            // Policy rule 11
            bRet = OptimizePolicy_Rule11();
            if (!bRet)
            {
                return this.listPolicy;
            }

            // Policy rule 12
            bRet = OptimizePolicy_Rule12();
            if (!bRet)
            {
                return this.listPolicy;
            }

            // Passes here only ever remove rules, so a count different from the input count means
            // something was merged or deleted; without removals the existing strName values stay.
            if(nInputPolicyNum != listPolicy.Count)
            {
                ReOrderOptimizedNatPolicy();
            }

            return this.listPolicy;
        }

        /// <summary>
        /// Reports whether listAddr1 covers listAddr2. Equal raw lists return true at once;
        /// otherwise both lists are expanded with FlatAddress, and the result is true when the
        /// overlap has as many entries as the expanded listAddr2. Example: [grpA], expanding to
        /// [h1,h2], covers [h1], because the overlap [h1] has the one entry of the second
        /// expansion.
        /// </summary>
        public bool CompareAddressShadow(List<string> listAddr1, List<string> listAddr2)
        {
            if (TuningUtil.ListEqual(listAddr1, listAddr2))
            {
                return true;
            }

            List<string> ListAddr1 = new List<string>();
            foreach (string strAddr in listAddr1)
            {
                List<string> listData = this.natBase._FWAddressCollections.FlatAddress(strAddr);
                ListAddr1.AddRange(listData);
            }

            List<string> ListAddr2 = new List<string>();
            foreach (string strAddr in listAddr2)
            {
                List<string> listData = this.natBase._FWAddressCollections.FlatAddress(strAddr);
                ListAddr2.AddRange(listData);
            }

            // An operand that expands to nothing never counts as covered or covering, unless the
            // two raw lists were already equal in the first test.
            if(ListAddr1.Count == 0 || ListAddr2.Count == 0)
            {
                return false;
            }

            List<string> over = TuningUtil.GetListNameOverlap(ListAddr1, ListAddr2);
            if(over.Count == ListAddr2.Count)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Service counterpart of CompareAddressShadow, using FlatService. There is no separate
        /// empty check: the over.Count &gt; 0 test makes an empty expansion of listServ2 fail,
        /// while equal raw lists, even empty ones, still return true from the first test.
        /// </summary>
        public bool CompareServiceShadow(List<string> listServ1, List<string> listServ2)
        {
            if (TuningUtil.ListEqual(listServ1, listServ2))
            {
                return true;
            }

            List<string> ListServ1 = new List<string>();
            foreach (string strServ in listServ1)
            {
                List<string> listData = this.natBase._FWServiceCollections.FlatService(strServ);
                ListServ1.AddRange(listData);
            }


            List<string> ListServ2 = new List<string>();
            foreach (string strServ in listServ2)
            {
                List<string> listData = this.natBase._FWServiceCollections.FlatService(strServ);
                ListServ2.AddRange(listData);
            }


            List<string> over = TuningUtil.GetListNameOverlap(ListServ1, ListServ2);
            if (over.Count > 0 && over.Count == ListServ2.Count)
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// Folds a run of NAT rules that differ only in source into listMerge[0]. Their sources are
        /// unioned into the first rule's list, their comments are appended, and the other rules are
        /// returned so the caller can delete them. listMerge needs at least one entry; the first
        /// rule is edited in place and is not part of the result.
        /// </summary>
        public List<PolicyOrg> OptimizeRule1_MergePolicySource(List<PolicyOrg> listMerge)
        {
            try
            {
                List<PolicyOrg> listRet = new List<PolicyOrg>();

                PolicyOrg BasePolicy = new PolicyOrg();
                BasePolicy = listMerge[0];
                for (int nIndex = 1; nIndex < listMerge.Count(); nIndex++)
                {
                    // A non-empty comment is appended after ";\n" only when it differs from the
                    // first rule's current, already accumulated text; the first rule's
                    // strAutoGenComment must be non-null whenever a later rule has a comment, or
                    // Equals throws.
                    if (!string.IsNullOrEmpty(listMerge[nIndex].strAutoGenComment) && !BasePolicy.strAutoGenComment.Equals(listMerge[nIndex].strAutoGenComment))
                    {
                        BasePolicy.strAutoGenComment += (";\n" + listMerge[nIndex].strAutoGenComment);
                    }
                    // Generated comments are copied only when the first rule already has a list to
                    // receive them; if that list is null they are dropped.
                    if ((listMerge[nIndex].listGenComment != null) && (listMerge[nIndex].listGenComment.Count > 0) &&
                   (BasePolicy.listGenComment != null))
                    {
                        BasePolicy.listGenComment.AddRange(listMerge[nIndex].listGenComment);
                    }
                    listRet.Add(listMerge[nIndex]);
                    foreach (string strAddr in listMerge[nIndex].listSrcAddr)
                    {
                        // The union keeps the first rule's order and appends new names in run
                        // order, skipping exact duplicates.
                        if (!BasePolicy.listSrcAddr.Contains(strAddr))
                        {
                            BasePolicy.listSrcAddr.Add(strAddr);
                        }
                    }
                }

                // Any "all" entry swallows the rest, so [h1, all, h2] becomes [all].
                if (BasePolicy.listSrcAddr.Contains("all"))
                {
                    BasePolicy.listSrcAddr.Clear();
                    BasePolicy.listSrcAddr.Add("all");
                }

                //Rule 1, Group member optimization. 2011-06
                List<string> listOverlap = new List<string>();
                // Prunes names already reached through a group in the same list. Example: [grpA,
                // h1], where grpA contains h1 directly or through nested groups, becomes [grpA].
                // The pruned list replaces the old one only when it is non-empty, so the source
                // never ends up empty.
                List<string> listGrpAddr = PickGroupObject(BasePolicy.listSrcAddr);
                if (listGrpAddr.Count > 0)
                {
                    foreach (string addr in BasePolicy.listSrcAddr)
                    {
                        if (CheckGroupMember(addr, listGrpAddr))
                        {
                            listOverlap.Add(addr);
                        }
                    }
                }

                if (listOverlap.Count > 0)
                {
                    List<string> listOpt = TuningUtil.ListSubtract(BasePolicy.listSrcAddr, listOverlap);
                    if (listOpt.Count > 0)
                    {
                        BasePolicy.listSrcAddr = listOpt;
                    }
                }

                return listRet;
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Nat tuning job initiation Failed: " + ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Decides whether policy2 can join policy1's run. Both must lack a pool, or both must have
        /// equal pool lists, and the source interface, destination interface, destination address
        /// and service lists must all be equal. Source addresses may differ, since they are what
        /// gets merged. A rule with a pool and one without never match.
        /// </summary>
        public bool OptimizeRule1_ComparePolicy(PolicyOrg policy1, PolicyOrg policy2)
        {
            try
            {

                //Confirm no pool.
                if ((policy1.listPoolName == null) && (policy2.listPoolName == null))
                {
                    bool ListSrcIntfEuqal = TuningUtil.ListEqual(policy1.listSrcIntf, policy2.listSrcIntf);
                    bool ListDstIntfEuqal = TuningUtil.ListEqual(policy1.listDstIntf, policy2.listDstIntf);
                    bool ListDstAddrEuqal = TuningUtil.ListEqual(policy1.listDstAddr, policy2.listDstAddr);
                    bool ListServiceEuqal = TuningUtil.ListEqual(policy1.listService, policy2.listService);
                    if (ListSrcIntfEuqal && ListDstIntfEuqal && ListDstAddrEuqal && ListServiceEuqal)
                    {
                        return true;
                    }
                }
                else if ((policy1.listPoolName != null) && (policy2.listPoolName != null))
                {
                    bool ListPoolNameEqual = TuningUtil.ListEqual(policy1.listPoolName, policy2.listPoolName);
                    if (ListPoolNameEqual)
                    {
                        bool ListSrcIntfEuqal = TuningUtil.ListEqual(policy1.listSrcIntf, policy2.listSrcIntf);
                        bool ListDstIntfEuqal = TuningUtil.ListEqual(policy1.listDstIntf, policy2.listDstIntf);
                        bool ListDstAddrEuqal = TuningUtil.ListEqual(policy1.listDstAddr, policy2.listDstAddr);
                        bool ListServiceEuqal = TuningUtil.ListEqual(policy1.listService, policy2.listService);
                        if (ListSrcIntfEuqal && ListDstIntfEuqal && ListDstAddrEuqal && ListServiceEuqal)
                        {
                            return true;
                        }
                    }
                }

                return false;
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Nat tuning job initiation Failed: " + ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Merges runs of adjacent NAT rules that match the run's first rule under
        /// OptimizeRule1_ComparePolicy. A run ends at the first non-NAT or non-matching rule, and a
        /// run of two or more is folded into its first rule. The absorbed rules are removed only
        /// after the whole scan, so indices stay valid while scanning. Always returns true; errors
        /// are logged and rethrown.
        /// </summary>
        public bool OptimizePolicy_Rule1()
        {
            List<PolicyOrg> listOptimized = new List<PolicyOrg>();

            try
            {
                for (int nIndex = 0; nIndex < this.listPolicy.Count; nIndex++)
                {
                    PolicyOrg CurrentPolicy = this.listPolicy[nIndex];
                    if (CurrentPolicy.strOriginal == null)
                    {
                        CurrentPolicy = this.listPolicy[nIndex];
                    }
                    // Non-NAT rules never start a run. Each candidate is compared with
                    // CurrentPolicy, the run's first rule, not with the most recently added one.
                    if (IsNatPolicy(CurrentPolicy.strOriginal))
                    {
                        List<PolicyOrg> listMergePolicy = new List<PolicyOrg>();
                        listMergePolicy.Add(CurrentPolicy);

                        try
                        {
                            for (int subIndex = nIndex + 1; subIndex < this.listPolicy.Count; subIndex++)
                            {
                                PolicyOrg comparedPolicy = this.listPolicy[subIndex];

                                // A non-NAT rule ends the run; when only the starting rule was
                                // collected there is nothing to merge.
                                if (!IsNatPolicy(comparedPolicy.strOriginal))
                                {
                                    if (listMergePolicy.Count > 1)
                                    {
                                        List<PolicyOrg> listMerged = OptimizeRule1_MergePolicySource(listMergePolicy);
                                        listOptimized.AddRange(listMerged);
                                        break;
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }

                                bool bRet = OptimizeRule1_ComparePolicy(CurrentPolicy, comparedPolicy);
                                if (bRet)
                                {
                                    listMergePolicy.Add(comparedPolicy);
                                    // nIndex is advanced for each absorbed rule so the outer loop
                                    // resumes after the run. Example: [N1, N2, N3, F] with N2 and
                                    // N3 matching N1 raises nIndex to 2. F then ends the run, N2
                                    // and N3 are returned for removal, and the outer loop
                                    // continues at F.
                                    nIndex++;
                                    // A run that reaches the last rule has no following rule to
                                    // end it, so it is merged here and the inner loop then ends
                                    // naturally.
                                    if (subIndex == this.listPolicy.Count - 1)
                                    {
                                        listOptimized.AddRange(OptimizeRule1_MergePolicySource(listMergePolicy));
                                    }
                                }
                                else
                                {
                                    if (listMergePolicy.Count > 1)
                                    {
                                        List<PolicyOrg> listMerged = OptimizeRule1_MergePolicySource(listMergePolicy);
                                        listOptimized.AddRange(listMerged);
                                        break;
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            ConverterManager.Instance.CurrentLogger.Error("Nat tuning job initiation Failed: " + ex.Message);
                            throw ex;
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Nat tuning job initiation Failed: " + ex.Message);
                throw ex;
            }


            // Removal is deferred to this point; the rules removed are the ones the merge method
            // returned, never a run's first rule.
            if (listOptimized.Count > 0)
            {
                foreach (PolicyOrg Optimized in listOptimized)
                {
                    this.listPolicy.Remove(Optimized);
                }
            }

            return true;
        }

        /// <summary>
        /// Returns, in input order, the names for which GC.CheckPKConstrain is false;
        /// CheckGroupMember then looks these names up with GC.GetValueByPK as AddressGroup entries.
        /// An empty input gives an empty list.
        /// </summary>
        public List<string> PickGroupObject(List<string> listAddress)
        {
            List<string> listRet = new List<string>();
            foreach (string strAddr in listAddress)
            {
                if (this.natBase._FWAddressCollections.GC.CheckPKConstrain(strAddr) == false)
                {
                    listRet.Add(strAddr);
                }
            }
            return listRet;
        }

        /// <summary>
        /// True when strAddr is a member of any group in listGrpAddr. HasMember is checked first,
        /// then the search recurses into the member names of that group that PickGroupObject
        /// selects, so nested groups are searched depth first. Each name in listGrpAddr must
        /// resolve through GC.GetValueByPK, since the result is used without a null check.
        /// </summary>
        public bool CheckGroupMember(string strAddr, List<string> listGrpAddr)
        {
            foreach (string str in listGrpAddr)
            {
                AddressGroup grp = this.natBase._FWAddressCollections.GC.GetValueByPK(str);
                if (grp.HasMember(strAddr))
                {
                    return true;
                }
                List<string> listOtherGrp = PickGroupObject(grp.MemberList);
                if (listOtherGrp.Count > 0)
                {
                    if (CheckGroupMember(strAddr, listOtherGrp))
                    {
                        return true;
                    }
                }
            }

            return false;
        }


        /// <summary>
        /// Destination counterpart of OptimizeRule1_MergePolicySource. It unions the listDstAddr
        /// lists of the run into listMerge[0], collapses to "all" when present, prunes names
        /// already covered by a group in the list, and returns the absorbed rules for deletion.
        /// </summary>
        public List<PolicyOrg> OptimizeRule2_MergePolicyDestination(List<PolicyOrg> listMerge)
        {
            List<PolicyOrg> listRet = new List<PolicyOrg>();
            
            PolicyOrg BasePolicy = new PolicyOrg();
            BasePolicy = listMerge[0];
            for (int nIndex = 1; nIndex < listMerge.Count(); nIndex++)
            {
                if (!string.IsNullOrEmpty(listMerge[nIndex].strAutoGenComment) && !BasePolicy.strAutoGenComment.Equals(listMerge[nIndex].strAutoGenComment))
                {
                    BasePolicy.strAutoGenComment += (";\n" + listMerge[nIndex].strAutoGenComment);
                }
                if ((listMerge[nIndex].listGenComment != null) && (listMerge[nIndex].listGenComment.Count > 0) &&
               (BasePolicy.listGenComment != null))
                {
                    BasePolicy.listGenComment.AddRange(listMerge[nIndex].listGenComment);
                }
                listRet.Add(listMerge[nIndex]);
                foreach (string strAddr in listMerge[nIndex].listDstAddr)
                {
                    if (!BasePolicy.listDstAddr.Contains(strAddr))
                    {
                        BasePolicy.listDstAddr.Add(strAddr);
                    }
                }
            }

            if (BasePolicy.listDstAddr.Contains("all"))
            {
                BasePolicy.listDstAddr.Clear();
                BasePolicy.listDstAddr.Add("all");
            }

            //Rule 1, Group member optimization. 2011-06
            List<string> listOverlap = new List<string>();
            List<string> listGrpAddr = PickGroupObject(BasePolicy.listDstAddr);
            if (listGrpAddr.Count > 0)
            {
                foreach (string addr in BasePolicy.listDstAddr)
                {
                    if (CheckGroupMember(addr, listGrpAddr))
                    {
                        listOverlap.Add(addr);
                    }
                }
            }

            if (listOverlap.Count > 0)
            {
                List<string> listOpt = TuningUtil.ListSubtract(BasePolicy.listDstAddr, listOverlap);
                if (listOpt.Count > 0)
                {
                    BasePolicy.listDstAddr = listOpt;
                }
            }

            return listRet;
        }

        /// <summary>
        /// Same pool rule as pass 1, but here destination addresses may differ, while the source
        /// address, both interfaces and the service must be equal.
        /// </summary>
        public bool OptimizeRule2_ComparePolicy(PolicyOrg policy1, PolicyOrg policy2)
        {
            //Confirm no pool.
            if ((policy1.listPoolName == null) && (policy2.listPoolName == null))
            {
                bool ListSrcIntfEuqal = TuningUtil.ListEqual(policy1.listSrcIntf, policy2.listSrcIntf);
                bool ListDstIntfEuqal = TuningUtil.ListEqual(policy1.listDstIntf, policy2.listDstIntf);
                bool ListSrcAddrEuqal = TuningUtil.ListEqual(policy1.listSrcAddr, policy2.listSrcAddr);
                bool ListServiceEuqal = TuningUtil.ListEqual(policy1.listService, policy2.listService);
                if (ListSrcIntfEuqal && ListDstIntfEuqal && ListSrcAddrEuqal && ListServiceEuqal)
                {
                    return true;
                }
            }
            else if ((policy1.listPoolName != null) && (policy2.listPoolName != null))
            {
                bool ListPoolNameEqual = TuningUtil.ListEqual(policy1.listPoolName, policy2.listPoolName);
                if (ListPoolNameEqual)
                {
                    bool ListSrcIntfEuqal = TuningUtil.ListEqual(policy1.listSrcIntf, policy2.listSrcIntf);
                    bool ListDstIntfEuqal = TuningUtil.ListEqual(policy1.listDstIntf, policy2.listDstIntf);
                    bool ListSrcAddrEuqal = TuningUtil.ListEqual(policy1.listSrcAddr, policy2.listSrcAddr);
                    bool ListServiceEuqal = TuningUtil.ListEqual(policy1.listService, policy2.listService);
                    if (ListSrcIntfEuqal && ListDstIntfEuqal && ListSrcAddrEuqal && ListServiceEuqal)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Same adjacent-run scan as OptimizePolicy_Rule1, merging NAT rules that differ only in
        /// destination. There is no exception handling here, so errors propagate without being
        /// logged. Always returns true.
        /// </summary>
        public bool OptimizePolicy_Rule2()
        {
            List<PolicyOrg> listOptimized = new List<PolicyOrg>();

            for (int nIndex = 0; nIndex < this.listPolicy.Count; nIndex++)
            {
                PolicyOrg CurrentPolicy = this.listPolicy[nIndex];
                if (IsNatPolicy(CurrentPolicy.strOriginal))
                {
                    List<PolicyOrg> listMergePolicy = new List<PolicyOrg>();
                    listMergePolicy.Add(CurrentPolicy);

                    for (int subIndex = nIndex + 1; subIndex < this.listPolicy.Count; subIndex++)
                    {
                        PolicyOrg comparedPolicy = this.listPolicy[subIndex];

                        if (!IsNatPolicy(comparedPolicy.strOriginal))
                        {
                            if (listMergePolicy.Count > 1)
                            {
                                List<PolicyOrg> listMerged = OptimizeRule2_MergePolicyDestination(listMergePolicy);
                                listOptimized.AddRange(listMerged);
                                break;
                            }
                            else
                            {
                                break;
                            }
                        }

                        bool bRet = OptimizeRule2_ComparePolicy(CurrentPolicy, comparedPolicy);
                        if (bRet)
                        {
                            listMergePolicy.Add(comparedPolicy);
                            // Skips absorbed rules in the outer loop, as in pass 1.
                            nIndex++;
                            if (subIndex == this.listPolicy.Count - 1)
                            {
                                listOptimized.AddRange(OptimizeRule2_MergePolicyDestination(listMergePolicy));
                            }
                        }
                        else
                        {
                            if (listMergePolicy.Count > 1)
                            {
                                List<PolicyOrg> listMerged = OptimizeRule2_MergePolicyDestination(listMergePolicy);
                                listOptimized.AddRange(listMerged);
                                break;
                            }
                            else
                            {
                                break;
                            }
                        }

                    }
                }
            }

            if (listOptimized.Count > 0)
            {
                foreach (PolicyOrg Optimized in listOptimized)
                {
                    this.listPolicy.Remove(Optimized);
                }
            }

            return true;

        }

        /// <summary>
        /// Service counterpart of the source merge: it unions listService into listMerge[0]. The
        /// collapse checks the upper-case name "ALL", unlike the address merges' "all", and no
        /// group pruning is done for services.
        /// </summary>
        public List<PolicyOrg> OptimizeRule3_MergePolicyService(List<PolicyOrg> listMerge)
        {
            List<PolicyOrg> listRet = new List<PolicyOrg>();

            PolicyOrg BasePolicy = new PolicyOrg();
            BasePolicy = listMerge[0];
            for (int nIndex = 1; nIndex < listMerge.Count(); nIndex++)
            {
                if (!string.IsNullOrEmpty(listMerge[nIndex].strAutoGenComment) && !BasePolicy.strAutoGenComment.Equals(listMerge[nIndex].strAutoGenComment))
                {
                    BasePolicy.strAutoGenComment += (";\n" + listMerge[nIndex].strAutoGenComment);
                }
                if ((listMerge[nIndex].listGenComment != null) && (listMerge[nIndex].listGenComment.Count > 0) &&
               (BasePolicy.listGenComment != null))
                {
                    BasePolicy.listGenComment.AddRange(listMerge[nIndex].listGenComment);
                }
                listRet.Add(listMerge[nIndex]);
                foreach (string strService in listMerge[nIndex].listService)
                {
                    if (!BasePolicy.listService.Contains(strService))
                    {
                        BasePolicy.listService.Add(strService);
                    }
                }
            }

            if (BasePolicy.listService.Contains("ALL"))
            {
                BasePolicy.listService.Clear();
                BasePolicy.listService.Add("ALL");
            }

            return listRet;
        }

        /// <summary>
        /// Rules may differ only in service: both interfaces and both address lists must be equal,
        /// with the same pool rule as passes 1 and 2.
        /// </summary>
        public bool OptimizeRule3_ComparePolicy(PolicyOrg policy1, PolicyOrg policy2)
        {
            //Confirm no pool.
            if ((policy1.listPoolName == null) && (policy2.listPoolName == null))
            {
                bool ListSrcIntfEuqal = TuningUtil.ListEqual(policy1.listSrcIntf, policy2.listSrcIntf);
                bool ListDstIntfEuqal = TuningUtil.ListEqual(policy1.listDstIntf, policy2.listDstIntf);
                bool ListSrcAddrEuqal = TuningUtil.ListEqual(policy1.listSrcAddr, policy2.listSrcAddr);
                bool ListDstAddrEuqal = TuningUtil.ListEqual(policy1.listDstAddr, policy2.listDstAddr);
                if (ListSrcIntfEuqal && ListDstIntfEuqal && ListSrcAddrEuqal && ListDstAddrEuqal)
                {
                    return true;
                }
            }
            else if ((policy1.listPoolName != null) && (policy2.listPoolName != null))
            {
                bool ListPoolNameEqual = TuningUtil.ListEqual(policy1.listPoolName, policy2.listPoolName);
                if (ListPoolNameEqual)
                {
                    bool ListSrcIntfEuqal = TuningUtil.ListEqual(policy1.listSrcIntf, policy2.listSrcIntf);
                    bool ListDstIntfEuqal = TuningUtil.ListEqual(policy1.listDstIntf, policy2.listDstIntf);
                    bool ListSrcAddrEuqal = TuningUtil.ListEqual(policy1.listSrcAddr, policy2.listSrcAddr);
                    bool ListDstAddrEuqal = TuningUtil.ListEqual(policy1.listDstAddr, policy2.listDstAddr);
                    if (ListSrcIntfEuqal && ListDstIntfEuqal && ListSrcAddrEuqal && ListDstAddrEuqal)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Same adjacent-run scan, merging NAT rules that differ only in service into the run's
        /// first rule and removing the rest after the scan. Always returns true.
        /// </summary>
        public bool OptimizePolicy_Rule3()
        {
            List<PolicyOrg> listOptimized = new List<PolicyOrg>();

            for (int nIndex = 0; nIndex < this.listPolicy.Count; nIndex++)
            {
                PolicyOrg CurrentPolicy = this.listPolicy[nIndex];
                if (IsNatPolicy(CurrentPolicy.strOriginal))
                {
                    List<PolicyOrg> listMergePolicy = new List<PolicyOrg>();
                    listMergePolicy.Add(CurrentPolicy);

                    for (int subIndex = nIndex + 1; subIndex < this.listPolicy.Count; subIndex++)
                    {
                        PolicyOrg comparedPolicy = this.listPolicy[subIndex];

                        if (!IsNatPolicy(comparedPolicy.strOriginal))
                        {
                            if (listMergePolicy.Count > 1)
                            {
                                List<PolicyOrg> listMerged = OptimizeRule3_MergePolicyService(listMergePolicy);
                                listOptimized.AddRange(listMerged);
                                break;
                            }
                            else
                            {
                                break;
                            }
                        }

                        bool bRet = OptimizeRule3_ComparePolicy(CurrentPolicy, comparedPolicy);
                        if (bRet)
                        {
                            listMergePolicy.Add(comparedPolicy);
                            nIndex++;
                            if (subIndex == this.listPolicy.Count - 1)
                            {
                                listOptimized.AddRange(OptimizeRule3_MergePolicyService(listMergePolicy));
                            }
                        }
                        else
                        {
                            if (listMergePolicy.Count > 1)
                            {
                                List<PolicyOrg> listMerged = OptimizeRule3_MergePolicyService(listMergePolicy);
                                listOptimized.AddRange(listMerged);
                                break;
                            }
                            else
                            {
                                break;
                            }
                        }

                    }
                }
            }

            if (listOptimized.Count > 0)
            {
                foreach (PolicyOrg Optimized in listOptimized)
                {
                    this.listPolicy.Remove(Optimized);
                }
            }

            return true;

        }

        /// <summary>
        /// Folds a NAT rule into the firewall rule it matched. The firewall rule takes the NAT
        /// type, the pool list if there is one, the status, a non-empty generated comment list and
        /// the auto comment, each replacing rather than appending. The lists are assigned by
        /// reference, so the firewall rule then holds the NAT rule's list objects. Returns the same
        /// firewall object it was given.
        /// </summary>
        public PolicyOrg OptimizeRule4_MergePolicy(PolicyOrg FirewallPolicy, PolicyOrg NatPolicy)
        {
            //Fit nat
            FirewallPolicy.nNATType = NatPolicy.nNATType;
            if (NatPolicy.listPoolName != null)
            {
                FirewallPolicy.listPoolName = NatPolicy.listPoolName;
            }

            FirewallPolicy.strStatus = NatPolicy.strStatus;

            //Fit comment
            if ((NatPolicy.listGenComment != null) && (NatPolicy.listGenComment.Count > 0))
            {
                FirewallPolicy.listGenComment = NatPolicy.listGenComment;
            }

            FirewallPolicy.strAutoGenComment = NatPolicy.strAutoGenComment;

            return FirewallPolicy;
        }

        /// <summary>
        /// Full match for folding. Both interfaces, the destination list and the service list must
        /// be equal by name, and the sources must be equal and non-empty on both sides after
        /// FlatAddress expansion. A source written as a group can therefore match one written as
        /// its members, provided the expansions compare equal.
        /// </summary>
        public bool OptimizeRule4_ComparePolicy(PolicyOrg FirewallPolicy, PolicyOrg NatPolicy)
        {
            bool ListSrcIntfEuqal = TuningUtil.ListEqual(FirewallPolicy.listSrcIntf, NatPolicy.listSrcIntf);
            bool ListDstIntfEuqal = TuningUtil.ListEqual(FirewallPolicy.listDstIntf, NatPolicy.listDstIntf);
            bool ListDstAddrEuqal = TuningUtil.ListEqual(FirewallPolicy.listDstAddr, NatPolicy.listDstAddr);
            bool ListServiceEuqal = TuningUtil.ListEqual(FirewallPolicy.listService, NatPolicy.listService);
            if (ListSrcIntfEuqal && ListDstIntfEuqal && ListDstAddrEuqal && ListServiceEuqal)
            {
                //Policy Source Equal
                List<string> listFwSrcAddr = new List<string>();
                foreach (string strAddr in FirewallPolicy.listSrcAddr)
                {
                    List<string> listData = this.natBase._FWAddressCollections.FlatAddress(strAddr);
                    listFwSrcAddr.AddRange(listData);
                }
                List<string> listNatSrcAddr = new List<string>();
                foreach (string strAddr in NatPolicy.listSrcAddr)
                {
                    List<string> listData = this.natBase._FWAddressCollections.FlatAddress(strAddr);
                    listNatSrcAddr.AddRange(listData);
                }

                // An address that expands to nothing makes the sources count as unmatched, even
                // when the raw names are identical.
                if (listFwSrcAddr.Count == 0 || listNatSrcAddr.Count == 0)
                {
                    return false;
                }

                bool bRet = TuningUtil.ListEqual(listFwSrcAddr, listNatSrcAddr);
                if (bRet)
                {
                    return true;
                }

            }

            return false;
        }

        /// <summary>
        /// Weaker test used when the full match fails: only the interfaces and the expanded,
        /// non-empty sources must be equal; destination and service are not compared.
        /// </summary>
        public bool OptimizeRule4_ComparePolicySourceEqual(PolicyOrg FirewallPolicy, PolicyOrg NatPolicy)
        {
            bool ListSrcIntfEuqal = TuningUtil.ListEqual(FirewallPolicy.listSrcIntf, NatPolicy.listSrcIntf);
            bool ListDstIntfEuqal = TuningUtil.ListEqual(FirewallPolicy.listDstIntf, NatPolicy.listDstIntf);
            if (ListSrcIntfEuqal && ListDstIntfEuqal)
            {
                //Policy Source Equal
                List<string> listFwSrcAddr = new List<string>();
                foreach (string strAddr in FirewallPolicy.listSrcAddr)
                {
                    List<string> listData = this.natBase._FWAddressCollections.FlatAddress(strAddr);
                    listFwSrcAddr.AddRange(listData);
                }
                List<string> listNatSrcAddr = new List<string>();
                foreach (string strAddr in NatPolicy.listSrcAddr)
                {
                    List<string> listData = this.natBase._FWAddressCollections.FlatAddress(strAddr);
                    listNatSrcAddr.AddRange(listData);
                }

                if (listFwSrcAddr.Count == 0 || listNatSrcAddr.Count == 0)
                {
                    return false;
                }

                bool bRet = TuningUtil.ListEqual(listFwSrcAddr, listNatSrcAddr);
                if (bRet)
                {
                    return true;
                }

            }


            return false;

        }

        /// <summary>
        /// Containment test: the interfaces must be equal, and the overlap of the expanded sources
        /// must be as long as the expanded NAT source, so each expanded NAT address appears among
        /// the firewall's. Example: a firewall source expanding to [h1,h2,h3] contains a NAT source
        /// [h1,h3].
        /// </summary>
        public bool OptimizeRule4_ComparePolicySourceContain(PolicyOrg FirewallPolicy, PolicyOrg NatPolicy)
        {
            bool ListSrcIntfEuqal = TuningUtil.ListEqual(FirewallPolicy.listSrcIntf, NatPolicy.listSrcIntf);
            bool ListDstIntfEuqal = TuningUtil.ListEqual(FirewallPolicy.listDstIntf, NatPolicy.listDstIntf);
            if (ListSrcIntfEuqal && ListDstIntfEuqal)
            {
                //Policy Source Contain
                List<string> listFwSrcAddr = new List<string>();
                foreach (string strAddr in FirewallPolicy.listSrcAddr)
                {
                    List<string> listData = this.natBase._FWAddressCollections.FlatAddress(strAddr);
                    listFwSrcAddr.AddRange(listData);
                }
                List<string> listNatSrcAddr = new List<string>();
                foreach (string strAddr in NatPolicy.listSrcAddr)
                {
                    List<string> listData = this.natBase._FWAddressCollections.FlatAddress(strAddr);
                    listNatSrcAddr.AddRange(listData);
                }

                if (listFwSrcAddr.Count == 0 || listNatSrcAddr.Count == 0)
                {
                    return false;
                }

                List<string> listOverlap = TuningUtil.GetListNameOverlap(listFwSrcAddr, listNatSrcAddr);
                if (listOverlap.Count == listNatSrcAddr.Count)
                {
                    return true;
                }

            }

            return false;
        }

        /// <summary>
        /// Rewrites the NAT source using the firewall's names. Every firewall source name whose
        /// expansion lies wholly within NatPolicy.listSrcAddr replaces those member names there.
        /// Example: firewall [grpA] expanding to [h1,h2] and NAT [h1,h2,h3] leave NAT [h3, grpA].
        /// The test uses the NAT's raw names, not their expansions. The returned list is always
        /// empty; the effect is the edit to NatPolicy.
        /// </summary>
        public List<string> OptimizeRule4_PolicySourceOptimize(PolicyOrg FirewallPolicy, PolicyOrg NatPolicy)
        {
            List<string> listOverlap = new List<string>();
            List<string> listGroupAddr = new List<string>();
            List<string> listGroupUnder = new List<string>();
            List<string> listFormatNameAddr = new List<string>();
            Dictionary<string, List<string>> dicFormatNameAddr = new Dictionary<string, List<string>>();

            foreach (string strGrpAddr in FirewallPolicy.listSrcAddr)
            {
                List<string> listData = this.natBase._FWAddressCollections.FlatAddress(strGrpAddr);
                if (listData.Count > 0)
                {
                    listFormatNameAddr.AddRange(listData);
                    // Dictionary.Add throws ArgumentException if the firewall source lists the
                    // same name twice; names that expand to nothing are left out.
                    dicFormatNameAddr.Add(strGrpAddr, listData);
                }
            }

            foreach (KeyValuePair<string, List<string>> kvp in dicFormatNameAddr)
            {
                List<string> list = kvp.Value;
                List<string> listOver = TuningUtil.GetListNameOverlap(list, NatPolicy.listSrcAddr);
                if (listOver.Count == list.Count)
                {
                    listOverlap.AddRange(listOver);
                    listGroupAddr.Add(kvp.Key);
                }
            }

            // Each member name is removed once and the group names are appended at the end, so
            // they follow the untouched names.
            if (listOverlap.Count > 0)
            {
                foreach (string str in listOverlap)
                {
                    NatPolicy.listSrcAddr.Remove(str);
                }

                NatPolicy.listSrcAddr.AddRange(listGroupAddr);
            }

            return listGroupUnder;
        }

        /// <summary>
        /// Pairs each NAT rule with the first firewall rule after it, skipping other kinds of rule
        /// in between. It tries three outcomes in order: fold the NAT rule into the firewall rule
        /// and delete it, copy the firewall source onto the NAT rule, or replace contained member
        /// names with the firewall's group names. Whatever happens, only that first firewall rule
        /// is considered. Always returns true.
        /// </summary>
        public bool OptimizePolicy_Rule4()
        {
            List<PolicyOrg> listOptimized = new List<PolicyOrg>();

            for (int nNATIndex = 0; nNATIndex < this.listPolicy.Count; nNATIndex++)
            {
                PolicyOrg CurrentPolicy = this.listPolicy[nNATIndex];
                if (IsNatPolicy(CurrentPolicy.strOriginal))
                {
                    for (int nFirewallIndex = nNATIndex + 1; nFirewallIndex < this.listPolicy.Count; nFirewallIndex++)
                    {
                        PolicyOrg comparedPolicy = this.listPolicy[nFirewallIndex];
                        //Only try to match with following firewall policies
                        if (IsFirewallPolicy(comparedPolicy.strOriginal))
                        {
                            // When the NAT source holds exactly the firewall's source names, the
                            // NAT rule takes a copy of the firewall's source list.
                            List<string> listOver = TuningUtil.GetListNameOverlap(CurrentPolicy.listSrcAddr, comparedPolicy.listSrcAddr);
                            if (listOver.Count == comparedPolicy.listSrcAddr.Count && listOver.Count == CurrentPolicy.listSrcAddr.Count)
                            {
                                CurrentPolicy.listSrcAddr = new List<string>(comparedPolicy.listSrcAddr);
                            }

                            bool bRet = OptimizeRule4_ComparePolicy(comparedPolicy, CurrentPolicy);
                            if (bRet)
                            {
                                PolicyOrg MergedPolicy = OptimizeRule4_MergePolicy(comparedPolicy, CurrentPolicy);
                                // Only the NAT rule is queued for removal; the firewall rule stays
                                // in place carrying the merged NAT settings.
                                listOptimized.Add(CurrentPolicy);
                                break;
                            }

                            bRet = OptimizeRule4_ComparePolicySourceEqual(comparedPolicy, CurrentPolicy);
                            if (bRet)
                            {
                                // Here the NAT rule survives and takes a copy of the firewall's
                                // source names, so later passes see identical source lists on the
                                // pair.
                                CurrentPolicy.listSrcAddr = new List<string>(comparedPolicy.listSrcAddr);
                                break;
                            }

                            bRet = OptimizeRule4_ComparePolicySourceContain(comparedPolicy, CurrentPolicy);
                            if (bRet)
                            {
                                OptimizeRule4_PolicySourceOptimize(comparedPolicy, CurrentPolicy);
                                break;
                            }

                            //Need break and stop comparing. If not, the NAT policy is not optimal in the first place. It is affecting the sequence control.
                            break;
                        }
                    }
                }
            }

            if (listOptimized.Count > 0)
            {
                foreach (PolicyOrg Optimized in listOptimized)
                {
                    this.listPolicy.Remove(Optimized);
                }
            }

            return true;
        }

        /// <summary>
        /// Like OptimizeRule4_MergePolicy but used for destination matches, and it does not copy
        /// strStatus; the pool and generated comment lists are again assigned by reference.
        /// </summary>
        public PolicyOrg OptimizeRule5_MergePolicy(PolicyOrg FirewallPolicy, PolicyOrg NatPolicy)
        {
            //Fit nat
            FirewallPolicy.nNATType = NatPolicy.nNATType;
            if (NatPolicy.listPoolName != null)
            {
                FirewallPolicy.listPoolName = new List<string>();
                FirewallPolicy.listPoolName = NatPolicy.listPoolName;
            }

            //Fit comment
            if ((NatPolicy.listGenComment != null) && (NatPolicy.listGenComment.Count > 0))
            {
                FirewallPolicy.listGenComment = NatPolicy.listGenComment;
            }

            FirewallPolicy.strAutoGenComment = NatPolicy.strAutoGenComment;

            return FirewallPolicy;
        }

        /// <summary>
        /// Full match for destination folding: both interfaces, the source names and the service
        /// names must be equal, and the FlatAddress expansions of both destinations must be equal
        /// and non-empty.
        /// </summary>
        public bool OptimizeRule5_ComparePolicy(PolicyOrg FirewallPolicy, PolicyOrg NatPolicy)
        {
            bool ListSrcIntfEuqal = TuningUtil.ListEqual(FirewallPolicy.listSrcIntf, NatPolicy.listSrcIntf);
            bool ListDstIntfEuqal = TuningUtil.ListEqual(FirewallPolicy.listDstIntf, NatPolicy.listDstIntf);
            bool ListSrcAddrEuqal = TuningUtil.ListEqual(FirewallPolicy.listSrcAddr, NatPolicy.listSrcAddr);
            bool ListServiceEuqal = TuningUtil.ListEqual(FirewallPolicy.listService, NatPolicy.listService);
            if (ListSrcIntfEuqal && ListDstIntfEuqal && ListSrcAddrEuqal && ListServiceEuqal)
            {
                //Policy Destination Equal
                List<string> listFwDstAddr = new List<string>();
                foreach (string strAddr in FirewallPolicy.listDstAddr)
                {
                    List<string> listData = this.natBase._FWAddressCollections.FlatAddress(strAddr);
                    listFwDstAddr.AddRange(listData);
                }
                List<string> listNatDstAddr = new List<string>();
                foreach (string strAddr in NatPolicy.listDstAddr)
                {
                    List<string> listData = this.natBase._FWAddressCollections.FlatAddress(strAddr);
                    listNatDstAddr.AddRange(listData);
                }

                if (listFwDstAddr.Count == 0 || listNatDstAddr.Count == 0)
                {
                    return false;
                }

                bool bRet = TuningUtil.ListEqual(listFwDstAddr, listNatDstAddr);
                if (bRet)
                {
                    return true;
                }

            }

            return false;
        }

        /// <summary>
        /// Weaker destination test: the interfaces must be equal and the expanded, non-empty
        /// destinations must be equal; source and service are not compared.
        /// </summary>
        public bool OptimizeRule5_ComparePolicyDestinationEqual(PolicyOrg FirewallPolicy, PolicyOrg NatPolicy)
        {
            bool ListSrcIntfEuqal = TuningUtil.ListEqual(FirewallPolicy.listSrcIntf, NatPolicy.listSrcIntf);
            bool ListDstIntfEuqal = TuningUtil.ListEqual(FirewallPolicy.listDstIntf, NatPolicy.listDstIntf);
            if (ListSrcIntfEuqal && ListDstIntfEuqal)
            {
                //Policy Destination Equal
                List<string> listFwDstAddr = new List<string>();
                foreach (string strAddr in FirewallPolicy.listDstAddr)
                {
                    List<string> listData = this.natBase._FWAddressCollections.FlatAddress(strAddr);
                    listFwDstAddr.AddRange(listData);
                }
                List<string> listNatDstAddr = new List<string>();
                foreach (string strAddr in NatPolicy.listDstAddr)
                {
                    List<string> listData = this.natBase._FWAddressCollections.FlatAddress(strAddr);
                    listNatDstAddr.AddRange(listData);
                }

                if (listNatDstAddr.Count == 0 || listFwDstAddr.Count == 0)
                {
                    return false;
                }

                bool bRet = TuningUtil.ListEqual(listFwDstAddr, listNatDstAddr);
                if (bRet)
                {
                    return true;
                }

            }

            return false;
        }

        /// <summary>
        /// True when both interface lists are equal and every expanded NAT destination also appears
        /// among the expanded firewall destinations.
        /// </summary>
        public bool OptimizeRule5_ComparePolicyDestinationContain(PolicyOrg FirewallPolicy, PolicyOrg NatPolicy)
        {
            bool ListSrcIntfEuqal = TuningUtil.ListEqual(FirewallPolicy.listSrcIntf, NatPolicy.listSrcIntf);
            bool ListDstIntfEuqal = TuningUtil.ListEqual(FirewallPolicy.listDstIntf, NatPolicy.listDstIntf);
            if (ListSrcIntfEuqal && ListDstIntfEuqal)
            {
                //Policy Destination Contain
                List<string> listFwDstAddr = new List<string>();
                foreach (string strAddr in FirewallPolicy.listDstAddr)
                {
                    List<string> listData = this.natBase._FWAddressCollections.FlatAddress(strAddr);
                    listFwDstAddr.AddRange(listData);

                }
                List<string> listNatDstAddr = new List<string>();
                foreach (string strAddr in NatPolicy.listDstAddr)
                {
                    List<string> listData = this.natBase._FWAddressCollections.FlatAddress(strAddr);
                    listNatDstAddr.AddRange(listData);
                }

                if (listNatDstAddr.Count == 0 || listFwDstAddr.Count == 0)
                {
                    return false;
                }

                List<string> listOverlap = TuningUtil.GetListNameOverlap(listFwDstAddr, listNatDstAddr);
                if (listOverlap.Count == listNatDstAddr.Count)
                {
                    return true;
                }

            }

            return false;
        }

        /// <summary>
        /// Destination counterpart of OptimizeRule4_PolicySourceOptimize: firewall destination
        /// names whose expansion lies wholly within the NAT's raw destination names replace those
        /// names. When the NAT rule has DstNATEnable set and the name passes as a group
        /// (GC.CheckPKConstrain false), a VIPGroup of the same name is also registered through
        /// InsertNatVIPGroup. The returned list is always empty.
        /// </summary>
        public List<string> OptimizeRule5_PolicyDestinationOptimize(PolicyOrg FirewallPolicy, PolicyOrg NatPolicy)
        {
            List<string> listOverlap = new List<string>();
            List<string> listGroupAddr = new List<string>();
            List<string> listGroupUnder = new List<string>();
            List<string> listFormatNameAddr = new List<string>();
            Dictionary<string, List<string>> dicFormatNameAddr = new Dictionary<string, List<string>>();

            foreach (string strGrpAddr in FirewallPolicy.listDstAddr)
            {
                List<string> listData = this.natBase._FWAddressCollections.FlatAddress(strGrpAddr);
                if (listData.Count > 0)
                {
                    listFormatNameAddr.AddRange(listData);
                    dicFormatNameAddr.Add(strGrpAddr, listData);
                }
            }

            foreach (KeyValuePair<string, List<string>> kvp in dicFormatNameAddr)
            {
                List<string> listOver = TuningUtil.GetListNameOverlap(kvp.Value, NatPolicy.listDstAddr);
                if (listOver.Count == kvp.Value.Count)
                {
                    listOverlap.AddRange(listOver);
                    listGroupAddr.Add(kvp.Key);

                    // Registration happens inside the loop for each group whose members all appear
                    // in the NAT destination, and the VIPGroup lists exactly those overlapping
                    // members.
                    if (NatPolicy.DstNATEnable == true)
                    {
                        if (this.natBase._FWAddressCollections.GC.CheckPKConstrain(kvp.Key) == false)
                        {
                            VIPGroup group = new VIPGroup();
                            group.Name = kvp.Key;
                            group.MemberList = new List<string>();
                            group.MemberList = listOver;
                            this.natBase.InsertNatVIPGroup(group.Name, group);
                        }
                    }
                }
            }

            if (listOverlap.Count > 0)
            {
                foreach (string str in listOverlap)
                {
                    NatPolicy.listDstAddr.Remove(str);
                }

                NatPolicy.listDstAddr.AddRange(listGroupAddr);
            }

            return listGroupUnder;
        }

        /// <summary>
        /// Destination counterpart of pass 4, run after it. Each NAT rule is compared only with the
        /// first following firewall rule, and is either folded in and deleted, given the firewall's
        /// destination list, or has contained member names replaced by group names. With
        /// DstNATEnable set, the firewall's group destinations are registered as VIP groups on
        /// natBase first. Always returns true.
        /// </summary>
        public bool OptimizePolicy_Rule5()
        {
            List<PolicyOrg> listOptimized = new List<PolicyOrg>();

            for (int nNATIndex = 0; nNATIndex < this.listPolicy.Count; nNATIndex++)
            {
                PolicyOrg CurrentPolicy = this.listPolicy[nNATIndex];
                if (IsNatPolicy(CurrentPolicy.strOriginal))
                {
                    for (int nFirewallIndex = nNATIndex + 1; nFirewallIndex < this.listPolicy.Count; nFirewallIndex++)
                    {
                        PolicyOrg comparedPolicy = this.listPolicy[nFirewallIndex];
                        //Only try to match with following firewall policies
                        if (IsFirewallPolicy(comparedPolicy.strOriginal))
                        {
                            // When the NAT destination holds exactly the firewall's destination
                            // names, the NAT rule takes the firewall's list instance, so the two
                            // rules share it afterwards.
                            List<string> listOver = TuningUtil.GetListNameOverlap(CurrentPolicy.listDstAddr, comparedPolicy.listDstAddr);
                            if (listOver.Count == comparedPolicy.listDstAddr.Count && listOver.Count == CurrentPolicy.listDstAddr.Count)
                            {
                                CurrentPolicy.listDstAddr = comparedPolicy.listDstAddr;
                            }

                            bool bRet = OptimizeRule5_ComparePolicy(comparedPolicy, CurrentPolicy);
                            if (bRet)
                            {
                                // Each firewall destination name that GC.CheckPKConstrain rejects
                                // is treated as a group and registered as a VIPGroup carrying that
                                // group's MemberList from GC.GetValueByPK, before the NAT rule is
                                // merged away.
                                if (CurrentPolicy.DstNATEnable == true)
                                {
                                    foreach (string str in comparedPolicy.listDstAddr)
                                    {
                                        if (this.natBase._FWAddressCollections.GC.CheckPKConstrain(str) == false)
                                        {
                                            VIPGroup group = new VIPGroup();
                                            group.Name = str;
                                            group.MemberList = new List<string>();
                                            group.MemberList = this.natBase._FWAddressCollections.GC.GetValueByPK(str).MemberList;
                                            this.natBase.InsertNatVIPGroup(group.Name, group);
                                        }
                                    }
                                }
                                
                                PolicyOrg MergedPolicy = OptimizeRule5_MergePolicy(comparedPolicy, CurrentPolicy);
                                listOptimized.Add(CurrentPolicy);
                                break;
                            }

                            bRet = OptimizeRule5_ComparePolicyDestinationEqual(comparedPolicy, CurrentPolicy);
                            if (bRet)
                            {
                                if(CurrentPolicy.DstNATEnable == true)
                                {
                                    foreach(string str in comparedPolicy.listDstAddr)
                                    {
                                        if(this.natBase._FWAddressCollections.GC.CheckPKConstrain(str) == false)
                                        {
                                            VIPGroup group = new VIPGroup();
                                            group.Name = str;
                                            group.MemberList = new List<string>();
                                            group.MemberList = this.natBase._FWAddressCollections.GC.GetValueByPK(str).MemberList;
                                            this.natBase.InsertNatVIPGroup(group.Name, group);
                                        }
                                    }
                                }
                                // Unlike pass 4, which copies the list, here the NAT rule takes
                                // the firewall's list instance, so a later edit to one rule's
                                // destinations shows in the other.
                                CurrentPolicy.listDstAddr = comparedPolicy.listDstAddr;
                                break;
                            }

                            bRet = OptimizeRule5_ComparePolicyDestinationContain(comparedPolicy, CurrentPolicy);
                            if (bRet)
                            {
                                OptimizeRule5_PolicyDestinationOptimize(comparedPolicy, CurrentPolicy);
                                break;
                            }

                            //Need break and stop comparing. If not, the NAT policy is not optimal in the first place. It is affecting the sequence control.
                            break;
                        }
                    }
                }
            }

            if (listOptimized.Count > 0)
            {
                foreach (PolicyOrg Optimized in listOptimized)
                {
                    this.listPolicy.Remove(Optimized);
                }
            }

            return true;
        }

        /// <summary>
        /// Match for trimming the firewall source: both interfaces, the destination names and the
        /// service names must be equal; the sources themselves are compared afterwards by the
        /// caller.
        /// </summary>
        public bool OptimizeRule6_ComparePolicy(PolicyOrg FirewallPolicy, PolicyOrg NatPolicy)
        {
            bool ListSrcIntfEuqal = TuningUtil.ListEqual(FirewallPolicy.listSrcIntf, NatPolicy.listSrcIntf);
            bool ListDstIntfEuqal = TuningUtil.ListEqual(FirewallPolicy.listDstIntf, NatPolicy.listDstIntf);
            bool ListDstAddrEuqal = TuningUtil.ListEqual(FirewallPolicy.listDstAddr, NatPolicy.listDstAddr);
            bool ListServiceEuqal = TuningUtil.ListEqual(FirewallPolicy.listService, NatPolicy.listService);
            if (ListSrcIntfEuqal && ListDstIntfEuqal && ListDstAddrEuqal && ListServiceEuqal)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Subtracts the expanded NAT source from the expanded firewall source and returns the
        /// remaining expanded names. If the result is as long as the firewall expansion, the
        /// firewall's original, unexpanded list is returned instead. If either side expands to
        /// nothing, a new empty list is returned. Example: firewall [grpA] expanding to [h1,h2,h3]
        /// and NAT [h2] give [h1,h3].
        /// </summary>
        public List<string> OptimizeRule6_PolicySourceOptimize(List<string> listFirewallPolicySrcAddr, List<string> listNatSrcAddr)
        {
            List<string> listOptimized = new List<string>();

            List<string> listFwSrcAddr = new List<string>();
            foreach (string strAddr in listFirewallPolicySrcAddr)
            {
                List<string> listData = this.natBase._FWAddressCollections.FlatAddress(strAddr);
                listFwSrcAddr.AddRange(listData);
            }

            List<string> listNatSrcAddr2 = new List<string>();
            foreach (string strAddr in listNatSrcAddr)
            {
                List<string> listData = this.natBase._FWAddressCollections.FlatAddress(strAddr);
                listNatSrcAddr2.AddRange(listData);
            }

            if (listFwSrcAddr.Count > 0 && listNatSrcAddr2.Count > 0)
            {
                listOptimized = TuningUtil.ListSubtract(listFwSrcAddr, listNatSrcAddr2);

                if (listOptimized.Count == listFwSrcAddr.Count)
                {
                    listOptimized = listFirewallPolicySrcAddr;
                }
            }

            return listOptimized;
        }

        /// <summary>
        /// For each NAT rule, looks only at the first following firewall rule. If that rule's other
        /// fields match, the source names the NAT rule already lists are removed from the firewall
        /// rule. Example: firewall [h1,h2], NAT [h1] leaves firewall [h2]. If every name overlaps,
        /// the firewall rule is left as it is, so its source never becomes empty.
        /// </summary>
        public bool OptimizePolicy_Rule6()
        {
            for (int nNATIndex = 0; nNATIndex < this.listPolicy.Count; nNATIndex++)
            {
                PolicyOrg CurrentPolicy = this.listPolicy[nNATIndex];
                if (IsNatPolicy(CurrentPolicy.strOriginal))
                {
                    for (int nFirewallIndex = nNATIndex + 1; nFirewallIndex < this.listPolicy.Count; nFirewallIndex++)
                    {
                        PolicyOrg comparedPolicy = this.listPolicy[nFirewallIndex];
                        //Only try to match with following firewall policies
                        if (IsFirewallPolicy(comparedPolicy.strOriginal))
                        {
                            bool bRet = OptimizeRule6_ComparePolicy(comparedPolicy, CurrentPolicy);
                            if (bRet)
                            {
                                //Exact SRC Addr match. Continue to finish
                                if (TuningUtil.ListEqual(comparedPolicy.listSrcAddr, CurrentPolicy.listSrcAddr))
                                {
                                    break;
                                }

                                List<string> listOver = new List<string>();
                                listOver = TuningUtil.GetListNameOverlap(comparedPolicy.listSrcAddr, CurrentPolicy.listSrcAddr);
                                // The overlap is taken on raw names, not on expansions, so
                                // firewall [grpA, h1] with NAT [h1] leaves [grpA] even if grpA
                                // also contains h1.
                                if (listOver.Count > 0 && listOver.Count < comparedPolicy.listSrcAddr.Count)
                                {
                                    comparedPolicy.listSrcAddr = TuningUtil.ListSubtract(comparedPolicy.listSrcAddr, listOver);
                                    break;
                                }
                                else
                                {
                                    break;
                                }
                            }
                            // Any firewall rule ends the search, matched or not, so later firewall
                            // rules are never trimmed for this NAT rule.
                            break;
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Match for trimming the firewall destination: both interfaces, the source names and the
        /// service names must be equal.
        /// </summary>
        public bool OptimizeRule7_ComparePolicy(PolicyOrg FirewallPolicy, PolicyOrg NatPolicy)
        {
            bool ListSrcIntfEuqal = TuningUtil.ListEqual(FirewallPolicy.listSrcIntf, NatPolicy.listSrcIntf);
            bool ListDstIntfEuqal = TuningUtil.ListEqual(FirewallPolicy.listDstIntf, NatPolicy.listDstIntf);
            bool ListSrcAddrEuqal = TuningUtil.ListEqual(FirewallPolicy.listSrcAddr, NatPolicy.listSrcAddr);
            bool ListServiceEuqal = TuningUtil.ListEqual(FirewallPolicy.listService, NatPolicy.listService);
            if (ListSrcIntfEuqal && ListDstIntfEuqal && ListSrcAddrEuqal && ListServiceEuqal)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Destination counterpart of OptimizeRule6_PolicySourceOptimize with the same three
        /// results: the remaining expanded names, the original list when nothing was removed, or an
        /// empty list when either side expands to nothing.
        /// </summary>
        public List<string> OptimizeRule7_PolicyDestinationOptimize(List<string> listFirewallPolicyDstAddr, List<string> listNatDstAddr)
        {
            List<string> listOptimized = new List<string>();

            List<string> listFwDstAddr = new List<string>();
            foreach (string strAddr in listFirewallPolicyDstAddr)
            {
                List<string> listData = this.natBase._FWAddressCollections.FlatAddress(strAddr);
                listFwDstAddr.AddRange(listData);
            }

            List<string> listNatDstAddr2 = new List<string>();
            foreach (string strAddr in listNatDstAddr)
            {
                List<string> listData = this.natBase._FWAddressCollections.FlatAddress(strAddr);
                listNatDstAddr2.AddRange(listData);
            }

            if (listFwDstAddr.Count > 0 && listNatDstAddr2.Count > 0)
            {
                listOptimized = TuningUtil.ListSubtract(listFwDstAddr, listNatDstAddr2);

                if (listOptimized.Count == listFwDstAddr.Count)
                {
                    listOptimized = listFirewallPolicyDstAddr;
                }
            }

            return listOptimized;
        }

        /// <summary>
        /// Same as pass 6 for destinations. For each NAT rule, the first following firewall rule,
        /// if its other fields match, loses the raw destination names the NAT rule lists, as long
        /// as at least one name remains. Example: firewall [d1,d2] with NAT [d1] leaves the
        /// firewall with [d2]. Always returns true.
        /// </summary>
        public bool OptimizePolicy_Rule7()
        {
            for (int nNATIndex = 0; nNATIndex < this.listPolicy.Count; nNATIndex++)
            {
                PolicyOrg CurrentPolicy = this.listPolicy[nNATIndex];
                if (IsNatPolicy(CurrentPolicy.strOriginal))
                {
                    for (int nFirewallIndex = nNATIndex + 1; nFirewallIndex < this.listPolicy.Count; nFirewallIndex++)
                    {
                        PolicyOrg comparedPolicy = this.listPolicy[nFirewallIndex];
                        //Only try to match with following firewall policies
                        if (IsFirewallPolicy(comparedPolicy.strOriginal))
                        {
                            bool bRet = OptimizeRule7_ComparePolicy(comparedPolicy, CurrentPolicy);
                            if (bRet)
                            {
                                //Exact Dst Addr match. Continue to finish
                                if (TuningUtil.ListEqual(comparedPolicy.listDstAddr, CurrentPolicy.listDstAddr))
                                {
                                    break;
                                }

                                List<string> listOver = new List<string>();
                                listOver = TuningUtil.GetListNameOverlap(comparedPolicy.listDstAddr, CurrentPolicy.listDstAddr);
                                if (listOver.Count > 0 && listOver.Count < comparedPolicy.listDstAddr.Count)
                                {
                                    comparedPolicy.listDstAddr = TuningUtil.ListSubtract(comparedPolicy.listDstAddr, listOver);
                                    break;
                                }
                                else
                                {
                                    break;
                                }
                            }
                            break;
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Keeps only listMerge[0]'s fields. Later rules contribute just their comments, appended
        /// as in the other merges, and are returned for deletion. Addresses and services are not
        /// unioned because the first rule already covers each later one.
        /// </summary>
        public List<PolicyOrg> OptimizeRule8_MergeShadowPolicy(List<PolicyOrg> listMerge)
        {
            List<PolicyOrg> listRet = new List<PolicyOrg>();
            PolicyOrg BasePolicy = listMerge[0];
            for (int nIndex = 1; nIndex < listMerge.Count; nIndex++)
            {
                if (!string.IsNullOrEmpty(listMerge[nIndex].strAutoGenComment) && !BasePolicy.strAutoGenComment.Equals(listMerge[nIndex].strAutoGenComment))
                {
                    BasePolicy.strAutoGenComment += (";\n" + listMerge[nIndex].strAutoGenComment);
                }
                if ((listMerge[nIndex].listGenComment != null) && (listMerge[nIndex].listGenComment.Count > 0) &&
               (BasePolicy.listGenComment != null))
                {
                    BasePolicy.listGenComment.AddRange(listMerge[nIndex].listGenComment);
                }
                listRet.Add(listMerge[nIndex]);
            }

            return listRet;
        }

        /// <summary>
        /// True when policy2 is shadowed by policy1: the interface lists are equal, and policy1's
        /// source, destination and service each cover policy2's under CompareAddressShadow and
        /// CompareServiceShadow. Checks stop at the first failure, so the expansions for later
        /// fields are skipped. Pools are not compared.
        /// </summary>
        public bool OptimizeRule8_ComparePolicy(PolicyOrg policy1, PolicyOrg policy2)
        {
            bool ListSrcIntfEuqal = TuningUtil.ListEqual(policy1.listSrcIntf, policy2.listSrcIntf);
            if (!ListSrcIntfEuqal)
            {
                return false;
            }

            bool ListDstIntfEuqal = TuningUtil.ListEqual(policy1.listDstIntf, policy2.listDstIntf);
            if (!ListDstIntfEuqal)
            {
                return false;
            }

            bool ListSrcAddrEuqal = CompareAddressShadow(policy1.listSrcAddr, policy2.listSrcAddr);
            if (!ListSrcAddrEuqal)
            {
                return false;
            }

            bool ListDstAddrEuqal = CompareAddressShadow(policy1.listDstAddr, policy2.listDstAddr);
            if (!ListDstAddrEuqal)
            {
                return false;
            }

            bool ListServiceEuqal = CompareServiceShadow(policy1.listService, policy2.listService);
            if (!ListServiceEuqal)
            {
                return false;
            }

            return true;

        }

        /// <summary>
        /// Adjacent-run scan like pass 1, but a later NAT rule joins the run when the run's first
        /// rule covers it in every field; the covered rules are removed after the scan. Example: N1
        /// with source [grpA] expanding to [h1,h2] and N2 with source [h1], other fields equal,
        /// leave only N1. Always returns true.
        /// </summary>
        public bool OptimizePolicy_Rule8()
        {
            List<PolicyOrg> listOptimized = new List<PolicyOrg>();

            for (int nIndex = 0; nIndex < this.listPolicy.Count; nIndex++)
            {
                PolicyOrg CurrentPolicy = this.listPolicy[nIndex];
                if (IsNatPolicy(CurrentPolicy.strOriginal))
                {
                    List<PolicyOrg> listMergePolicy = new List<PolicyOrg>();
                    listMergePolicy.Add(CurrentPolicy);

                    for (int subIndex = nIndex + 1; subIndex < this.listPolicy.Count; subIndex++)
                    {
                        PolicyOrg comparedPolicy = this.listPolicy[subIndex];

                        if (!IsNatPolicy(comparedPolicy.strOriginal))
                        {
                            if (listMergePolicy.Count > 1)
                            {
                                List<PolicyOrg> listMerged = OptimizeRule8_MergeShadowPolicy(listMergePolicy);
                                listOptimized.AddRange(listMerged);
                                break;
                            }
                            else
                            {
                                break;
                            }
                        }

                        // Each candidate is tested against the run's first rule, so it must be
                        // covered by that rule directly, not by a rule absorbed earlier in the
                        // run.
                        bool bRet = OptimizeRule8_ComparePolicy(CurrentPolicy, comparedPolicy);
                        if (bRet)
                        {
                            listMergePolicy.Add(comparedPolicy);
                            nIndex++;
                            if (subIndex == this.listPolicy.Count - 1)
                            {
                                listOptimized.AddRange(OptimizeRule8_MergeShadowPolicy(listMergePolicy));
                            }
                        }
                        else
                        {
                            if (listMergePolicy.Count > 1)
                            {
                                List<PolicyOrg> listMerged = OptimizeRule8_MergeShadowPolicy(listMergePolicy);
                                listOptimized.AddRange(listMerged);
                                break;
                            }
                            else
                            {
                                break;
                            }
                        }

                    }
                }
            }

            if (listOptimized.Count > 0)
            {
                foreach (PolicyOrg Optimized in listOptimized)
                {
                    this.listPolicy.Remove(Optimized);
                }
            }

            return true;
        }

        /// <summary>
        /// Decides whether a NAT rule before a firewall rule can be absorbed into it. The NAT rule
        /// needs no pool and SourceNATEnable off, and both interfaces, the destination and the
        /// service must equal the firewall's. Its source must be "all" or cover the firewall source
        /// after GetRangeFormatAddress expansion, judged by the range overlap equalling the
        /// firewall's expansion. Only then is the status comparison returned; otherwise the result
        /// is false.
        /// </summary>
        public bool OptimizeRule9_ComparePolicy(PolicyOrg FirewallPolicy, PolicyOrg NatPolicy)
        {
            //No pool present in NAT
            if ((NatPolicy.listPoolName == null) && (!NatPolicy.SourceNATEnable))
            {
                bool ListSrcIntfEuqal = TuningUtil.ListEqual(FirewallPolicy.listSrcIntf, NatPolicy.listSrcIntf);
                bool ListDstIntfEuqal = TuningUtil.ListEqual(FirewallPolicy.listDstIntf, NatPolicy.listDstIntf);
                bool ListDstAddrEuqal = TuningUtil.ListEqual(FirewallPolicy.listDstAddr, NatPolicy.listDstAddr);
                bool ListServiceEuqal = TuningUtil.ListEqual(FirewallPolicy.listService, NatPolicy.listService);
                // Status strings compare by value, and two null statuses also count as equal.
                bool ListStatusMatch = (FirewallPolicy.strStatus == NatPolicy.strStatus) ? true : false;

                bool MatchSrc = false;
                {
                    // An "all" anywhere in the NAT source matches any firewall source without
                    // expansion.
                    if (NatPolicy.listSrcAddr.Contains("all"))
                    {
                        MatchSrc = true;
                    }
                    else
                    {
                        List<string> listNatSrcAddr = new List<string>();
                        foreach (string strAddr in NatPolicy.listSrcAddr)
                        {
                            List<string> listData = this.natBase._FWAddressCollections.GetRangeFormatAddress(strAddr);
                            listNatSrcAddr.AddRange(listData);
                        }

                        List<string> listFWSrcAddr = new List<string>();
                        foreach (string strAddr in FirewallPolicy.listSrcAddr)
                        {
                            List<string> listData = this.natBase._FWAddressCollections.GetRangeFormatAddress(strAddr);
                            listFWSrcAddr.AddRange(listData);
                        }

                        List<string> list = TuningUtil.GetListRangeOverlap(listFWSrcAddr, listNatSrcAddr, true);
                        MatchSrc = TuningUtil.ListEqual(list, listFWSrcAddr);
                    }
                }

                if (ListSrcIntfEuqal && ListDstIntfEuqal && MatchSrc && ListDstAddrEuqal && ListServiceEuqal)
                {
                    return ListStatusMatch;
                }
            }

            return false;
        }

        /// <summary>
        /// Unions the sources of the listed NAT rules into the firewall rule and appends their
        /// comments. It then collapses to "all" and prunes names covered by groups in the list, as
        /// the pass 1 merge does. Rules are taken in list order, which in pass 9 means nearest
        /// first.
        /// </summary>
        public void OptimizeRule9_MergePolicy(PolicyOrg policy, List<PolicyOrg> listToBeMerged)
        {
            foreach (PolicyOrg recovered in listToBeMerged)
            {
                if (!string.IsNullOrEmpty(recovered.strAutoGenComment) && !policy.strAutoGenComment.Equals(recovered.strAutoGenComment))
                {
                    policy.strAutoGenComment += (";\n" + recovered.strAutoGenComment);
                }
                if ((recovered.listGenComment != null) && (recovered.listGenComment.Count > 0) &&
               (policy.listGenComment != null))
                {
                    policy.listGenComment.AddRange(recovered.listGenComment);
                }

                if (policy.listGenComment != null && recovered.listGenComment != null && policy.listGenComment.Count > 0 && recovered.listGenComment.Count > 0)
                    policy.listGenComment.AddRange(recovered.listGenComment);

                //Merge matched source
                foreach (string strAddr in recovered.listSrcAddr)
                {
                    if (!policy.listSrcAddr.Contains(strAddr))
                    {
                        policy.listSrcAddr.Add(strAddr);
                    }
                }
            }

            if (policy.listSrcAddr.Contains("all"))
            {
                policy.listSrcAddr.Clear();
                policy.listSrcAddr.Add("all");
            }

            //Rule 1, Group member optimization. 2011-06
            List<string> listOverlap = new List<string>();
            List<string> listGrpAddr = PickGroupObject(policy.listSrcAddr);
            if (listGrpAddr.Count > 0)
            {
                foreach (string addr in policy.listSrcAddr)
                {
                    if (CheckGroupMember(addr, listGrpAddr))
                    {
                        listOverlap.Add(addr);
                    }
                }
            }

            if (listOverlap.Count > 0)
            {
                List<string> listOpt = TuningUtil.ListSubtract(policy.listSrcAddr, listOverlap);
                if (listOpt.Count > 0)
                {
                    policy.listSrcAddr = listOpt;
                }
            }

            return;
        }

        /// <summary>
        /// For each firewall rule, walks backwards over the NAT rules directly before it while each
        /// one passes OptimizeRule9_ComparePolicy, collecting them. At the first rule that is not
        /// NAT or does not match, the collected rules are merged into the firewall rule and queued
        /// for deletion. Example: [F0, N1, N2, F] with N1 and N2 matching F collects N2 then N1,
        /// stops at F0, and folds both into F. Always returns true.
        /// </summary>
        public bool OptimizePolicy_Rule9()
        {
            List<PolicyOrg> listMatchedNATPolicy = new List<PolicyOrg>();
            List<PolicyOrg> listToBeDeleted = new List<PolicyOrg>();

            for (int nIndex = 0; nIndex < this.listPolicy.Count; nIndex++)
            {
                PolicyOrg CurrentPolicy = this.listPolicy[nIndex];
                if (IsFirewallPolicy(CurrentPolicy.strOriginal))
                {
                    List<PolicyOrg> listMergePolicy = new List<PolicyOrg>();
                    for (int nPWallIndex = nIndex - 1; nPWallIndex >= 0; nPWallIndex--)
                    {
                        PolicyOrg comparedNatPolicy = this.listPolicy[nPWallIndex];
                        bool bIsNatPolicy = IsNatPolicy(comparedNatPolicy.strOriginal);
                        bool matchNatPolicy = false;
                        if (bIsNatPolicy)
                        {
                            matchNatPolicy = OptimizeRule9_ComparePolicy(CurrentPolicy, comparedNatPolicy);
                        }

                        if ((!bIsNatPolicy) || (!matchNatPolicy))
                        {
                            if (listMergePolicy.Count > 0)
                            {
                                OptimizeRule9_MergePolicy(CurrentPolicy, listMergePolicy);

                                listToBeDeleted.AddRange(listMergePolicy);
                            }
                            break;
                        }

                        // A match only adds to the collection; the walk then moves on to the next
                        // earlier rule.
                        listMergePolicy.Add(comparedNatPolicy);
                    }
                }
            }

            if (listToBeDeleted.Count > 0)
            {
                foreach (PolicyOrg isMergedNATPolicy in listToBeDeleted)
                    listPolicy.Remove(isMergedNATPolicy);
            }

            return true;
        }

        /// <summary>
        /// Pairs a firewall rule with the NAT rule just before it when the NAT rule has no pool and
        /// both interface lists, the source names and the service names are equal; destinations are
        /// left to OptimizeRule10_CheckPolicyRedundancy.
        /// </summary>
        public bool OptimizeRule10_ComparePolicy(PolicyOrg FirewallPolicy, PolicyOrg NatPolicy)
        {
            if (NatPolicy.listPoolName == null)
            {
                bool ListSrcIntfEuqal = TuningUtil.ListEqual(FirewallPolicy.listSrcIntf, NatPolicy.listSrcIntf);
                bool ListDstIntfEuqal = TuningUtil.ListEqual(FirewallPolicy.listDstIntf, NatPolicy.listDstIntf);
                bool ListSrcAddrEuqal = TuningUtil.ListEqual(FirewallPolicy.listSrcAddr, NatPolicy.listSrcAddr);
                bool ListServiceEuqal = TuningUtil.ListEqual(FirewallPolicy.listService, NatPolicy.listService);
                if (ListSrcIntfEuqal && ListDstIntfEuqal && ListSrcAddrEuqal && ListServiceEuqal)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// True when the NAT destinations are exactly the firewall destinations each prefixed with
        /// "vip-", as ListEqual judges. Example: firewall [web, mail] pairs with NAT [vip-web,
        /// vip-mail].
        /// </summary>
        public bool OptimizeRule10_CheckPolicyRedundancy(PolicyOrg FirewallPolicy, PolicyOrg NatPolicy)
        {
            List<string> listVIP = new List<string>();
            foreach(string strAddr in FirewallPolicy.listDstAddr)
            {
                listVIP.Add("vip-" + strAddr);
            }

            return TuningUtil.ListEqual(listVIP, NatPolicy.listDstAddr);
        }


        /// <summary>
        /// Removes a firewall rule that directly follows a matching NAT rule whose destinations are
        /// the firewall's with the "vip-" prefix. The NAT rule stays: it records the firewall's
        /// destination names in listImpliedObject and takes over the firewall's strName. Only the
        /// immediately preceding rule is checked, so the rule at index 0 is never removed. Always
        /// returns true.
        /// </summary>
        public bool OptimizePolicy_Rule10()
        {
            List<PolicyOrg> listRedundant = new List<PolicyOrg>();

            for (int nIndex = 0; nIndex < this.listPolicy.Count; nIndex++)
            {
                PolicyOrg CurrentPolicy = this.listPolicy[nIndex];
                if (IsFirewallPolicy(CurrentPolicy.strOriginal))
                {
                    if (nIndex - 1 >= 0)
                    {
                        PolicyOrg previousPolicy = this.listPolicy[nIndex - 1];
                        if (IsNatPolicy(previousPolicy.strOriginal))
                        {
                            if (OptimizeRule10_ComparePolicy(CurrentPolicy, previousPolicy))
                            {
                                if (OptimizeRule10_CheckPolicyRedundancy(CurrentPolicy, previousPolicy))
                                {
                                    listRedundant.Add(CurrentPolicy);
                                    // The implied list is created on first use and otherwise
                                    // appended to, so a NAT rule keeps implied names it already
                                    // carried.
                                    if (previousPolicy.listImpliedObject == null)
                                        previousPolicy.listImpliedObject = new List<string>();

                                    previousPolicy.listImpliedObject.AddRange(CurrentPolicy.listDstAddr);
                                    previousPolicy.strName = CurrentPolicy.strName;
                                }
                            }
                        }
                    }
                }
            }

            if (listRedundant.Count > 0)
            {
                foreach (PolicyOrg isRedundant in listRedundant)
                    listPolicy.Remove(isRedundant);
            }

            return true;
        }

        /// <summary>
        /// True when any implied object name contains "vip-" anywhere in it, not only as a prefix;
        /// a null or empty list gives false.
        /// </summary>
        public bool IsImpliedVIPPolicy(PolicyOrg policy)
        {
            if (policy.listImpliedObject != null)
            {
                foreach (string str in policy.listImpliedObject)
                {
                    if (str.Contains("vip-"))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Checks whether Curr can be dropped in favour of the later rule Comp. Both interface
        /// lists, the destination names and the service names must be equal, and Comp must have a
        /// non-empty pool. Curr's range-format sources must lie wholly within Comp's, judged by a
        /// non-empty overlap equal to Curr's expansion. On success there is a side effect: each
        /// "vip-" name in Curr's implied objects that resolves to a VIP object has NatSrcVIP set to
        /// "enable".
        /// </summary>
        public bool OptimizeRule11_ComparePolicy(PolicyOrg Curr, PolicyOrg Comp)
        {
            bool ListSrcIntfEuqal = TuningUtil.ListEqual(Curr.listSrcIntf, Comp.listSrcIntf);
            if (!ListSrcIntfEuqal)
            {
                return false;
            }

            bool ListDstIntfEuqal = TuningUtil.ListEqual(Curr.listDstIntf, Comp.listDstIntf);
            if (!ListDstIntfEuqal)
            {
                return false;
            }

            bool ListDstAddrEuqal = TuningUtil.ListEqual(Curr.listDstAddr, Comp.listDstAddr);
            bool ListServiceEuqal = TuningUtil.ListEqual(Curr.listService, Comp.listService);
            bool ListPoolNameIsAvail = (Comp.listPoolName != null && Comp.listPoolName.Count > 0) ? true : false;
            if (!ListDstAddrEuqal || !ListServiceEuqal || !ListPoolNameIsAvail)
            {
                return false;
            }

            List<string> listCurr = new List<string>();
            foreach (string strAddr in Curr.listSrcAddr)
            {
                List<string> listData = this.natBase._FWAddressCollections.GetRangeFormatAddress(strAddr);
                listCurr.AddRange(listData);
            }
            List<string> listComp = new List<string>();
            foreach (string strAddr in Comp.listSrcAddr)
            {
                List<string> listData = this.natBase._FWAddressCollections.GetRangeFormatAddress(strAddr);
                listComp.AddRange(listData);
            }
            List<string> over = TuningUtil.GetListRangeOverlap(listCurr, listComp, true);
            if (over.Count > 0 && TuningUtil.ListEqual(over, listCurr))
            {
                // Curr.listImpliedObject is read without a null check; OptimizePolicy_Rule11
                // passes only rules that IsImpliedVIPPolicy accepted, which requires a non-null
                // list.
                foreach (string VIPName in Curr.listImpliedObject)
                {
                    if (VIPName.Contains("vip-"))
                    {
                        // Names with no VIP object behind them are skipped without any message.
                        BaseFWObject obj = this.natBase._FWAddressCollections.GetSpecBaseFWObject(VIPName, "VIP");
                        if (obj != null)
                        {
                            VIP vip = (VIP)obj;
                            vip.NatSrcVIP = "enable";
                        }
                    }
                }
                return true;
            }

            return false;

        }

        /// <summary>
        /// For each rule carrying an implied VIP name, scans the following rules that share its
        /// strOrigName. The first one that passes OptimizeRule11_ComparePolicy takes over the
        /// implied objects, and the current rule is queued for removal. Always returns true.
        /// </summary>
        public bool OptimizePolicy_Rule11()
        {
            List<PolicyOrg> listRedundant = new List<PolicyOrg>();

            for (int nIndex = 0; nIndex < this.listPolicy.Count; nIndex++)
            {
                PolicyOrg CurrentPolicy = this.listPolicy[nIndex];
                if (IsImpliedVIPPolicy(CurrentPolicy))
                {
                    for (int subIndex = nIndex + 1; subIndex < this.listPolicy.Count; subIndex++)
                    {
                        PolicyOrg comparedPolicy = this.listPolicy[subIndex];

                        // Only the unbroken block of rules right after the current one is
                        // searched; a matching rule further down, past one with another
                        // strOrigName, is never reached.
                        if (comparedPolicy.strOrigName != CurrentPolicy.strOrigName)
                        {
                            break;
                        }

                        bool bRet = OptimizeRule11_ComparePolicy(CurrentPolicy, comparedPolicy);
                        if (bRet)
                        {
                            listRedundant.Add(CurrentPolicy);
                            if (comparedPolicy.listImpliedObject == null)
                                comparedPolicy.listImpliedObject = new List<string>();

                            // Comp's implied list is created if absent and then appended to, so
                            // implied names carry forward along a chain of removals.
                            comparedPolicy.listImpliedObject.AddRange(CurrentPolicy.listImpliedObject);
                            break;
                        }

                    }
                }
            }

            if (listRedundant.Count > 0)
            {
                foreach (PolicyOrg isRedundant in listRedundant)
                    listPolicy.Remove(isRedundant);
            }

            return true;
        }

        /// <summary>
        /// Removes firewall rules whose source equals their destination and whose services include
        /// ICMP, unless the source is "all" or the rule is first in the list. A rule with an empty
        /// source list is not removed here.
        /// </summary>
        public bool OptimizePolicy_Rule12()
        {
            List<PolicyOrg> listRedundant = new List<PolicyOrg>();
            for (int nIndex = 0; nIndex < this.listPolicy.Count; nIndex++)
            {
                PolicyOrg CurrentPolicy = this.listPolicy[nIndex];
                // Only the first source entry is tested against "all", so [h1, all] can still
                // qualify. The nIndex - 1 >= 0 test is what spares the rule at index 0.
                // ICMPServiceCheck is evaluated last, so services are expanded only for rules that
                // pass every other test.
                if (IsFirewallPolicy(CurrentPolicy.strOriginal) && (nIndex - 1 >= 0) && CurrentPolicy.listSrcAddr.Count > 0 && CurrentPolicy.listSrcAddr[0] != "all" &&  TuningUtil.ListEqual(CurrentPolicy.listSrcAddr, CurrentPolicy.listDstAddr) && ICMPServiceCheck(CurrentPolicy.listService))
                    listRedundant.Add(CurrentPolicy);
            }
            if (listRedundant.Count > 0)
            {
                foreach (PolicyOrg isRedundant in listRedundant)
                    listPolicy.Remove(isRedundant);
            }
            return true;
        }

        /// <summary>
        /// True when any name in the FlatService expansion of the service list passes
        /// ICMPC.CheckPKConstrain; the scan stops at the first such name. An empty list, or one
        /// that expands to nothing, gives false.
        /// </summary>
        public bool ICMPServiceCheck(List<string> listService)
        {
            bool bRet = false;

            List<string> listServ = new List<string>();

            foreach (string strServ in listService)
            {
                List<string> listData = this.natBase._FWServiceCollections.FlatService(strServ);
                listServ.AddRange(listData);
            }
            if(listServ.Count > 0){
                foreach (string strServ in listServ)
                {
                    if (this.natBase._FWServiceCollections.ICMPC.CheckPKConstrain(strServ))
                    {
                        bRet = true;
                        break;
                    }
                }
            }
            return bRet;
        }
    }
}
