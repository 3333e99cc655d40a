/*
 * Rewrites a list of parsed IOS policies, tagged "nat rule" or "firewall rule" in strOriginal, so
 * that mergeable or covered entries are folded together. The constructor calls Clone on each input
 * policy to fill listPolicy. Each OptimizePolicy_RuleN method then walks and edits that list in
 * place. Rules 1-3 and 8 fold runs of consecutive NAT rules into the run's first rule. Rules 4 and
 * 5 merge a NAT rule into, or align it with, the first firewall rule after it, and Rules 6 and 7
 * trim that firewall rule's addresses against the NAT rule. Names are expanded through natBase's
 * collections, and the rules change shared PolicyOrg objects, so results depend on the order a
 * caller runs the rules before reading OptimizePolicy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalneTec.Model;
using DalneTec.Utils;

namespace DalneTec.Model.Tuning
{
    /// <summary>
    /// Holds a private working list of policies plus the IOS NAT tuning context. The rule methods
    /// that drop entries first collect them in a local list and remove them only after their scan,
    /// so the indexes i and j keep pointing at the same entries while the loops run.
    /// </summary>
    public class IOSPolicyOptimizer : PolicyOptimizer
    {
        /// <summary>
        /// IOS tuning context that supplies the address collection (FlatAddress and the group
        /// collection GC), the service collection and InsertNatVIPGroup. It is null when the
        /// constructor's Base is not a NATTuningCiscoIOS, and every method that expands names reads
        /// it.
        /// </summary>
        private NATTuningCiscoIOS natBase;

        /// <summary>
        /// Fills a new listPolicy with the Clone result of each input policy, so the rules edit
        /// this optimizer's own list rather than listInput itself. An empty listInput leaves
        /// listPolicy empty; listInput must not be null, because Count is read on it.
        /// </summary>
        public IOSPolicyOptimizer(List<PolicyOrg> listInput, NATTuningBase Base)
        {
            this.listPolicy = new List<PolicyOrg>();
            if (this.listPolicy != null && listInput.Count > 0)
            {
                foreach (PolicyOrg tempP in listInput)
                {
                    PolicyOrg tempPolicy = new PolicyOrg();
                    // The PolicyOrg created on the line above is replaced at once by Clone's
                    // result, so only the clone is stored.
                    tempPolicy = tempP.Clone();
                    this.listPolicy.Add(tempPolicy);
                }
            }

            // Uses an as-cast: an object of another NATTuningBase type leaves natBase null instead
            // of throwing here, and the methods that expand addresses or services then throw
            // NullReferenceException when they read it.
            this.natBase = Base as NATTuningCiscoIOS;
        }

        #region utility
        /// <summary>
        /// Classifies a policy by its strOriginal tag. string.Equals is exact and case-sensitive,
        /// so only "firewall rule" matches, and a null argument throws because Equals is called on
        /// it.
        /// </summary>
        public bool IsFirewallPolicy(string Original)
        {
            if (Original.Equals("firewall rule"))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Same exact, case-sensitive test for the "nat rule" tag. The rule loops use it to find
        /// where a NAT run starts and to detect where it ends.
        /// </summary>
        public bool IsNatPolicy(string Original)
        {
            if (Original.Equals("nat rule"))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Runs no rule itself. It hands back listPolicy as the OptimizePolicy_RuleN calls already
        /// made on this instance left it. The caller gets the optimizer's own list object, so any
        /// later rule calls keep changing what the caller holds.
        /// </summary>
        public override List<PolicyOrg> OptimizePolicy()
        {
            return this.listPolicy;
        }

        /// <summary>
        /// 获取listAddr1, listAddr2地址列表，获取其地址对象的成员地址对象或addr name，当listAddr1 overlap listAddr2时，说明shadow
        /// </summary>
        /// <param name="listAddr1"></param>
        /// <param name="listAddr2"></param>
        /// <returns></returns>
        public bool CompareAddressShadow(List<String> listAddr1, List<String> listAddr2)
        {
            // Identical lists pass at once. Otherwise both sides are expanded name by name through
            // FlatAddress. The second list counts as covered when the overlap from
            // GetListNameOverlap has as many entries as the second expansion. Example: if
            // listAddr2 expands to [h1, h2] and the overlap holds two names, the counts match and
            // the result is true. Extra names on the first side do not matter, so the test is
            // one-way.
            if (TuningUtil.ListEqual(listAddr1, listAddr2))
            {
                return true;
            }

            List<String> tempList1 = new List<String>();
            foreach (String listItem in listAddr1)
            {
                List<String> FlatAddrList = this.natBase._FWAddressCollections.FlatAddress(listItem);
                tempList1.AddRange(FlatAddrList);
            }

            List<String> tempList2 = new List<String>();
            foreach (String listItem in listAddr2)
            {
                List<String> FlatAddrList = this.natBase._FWAddressCollections.FlatAddress(listItem);
                tempList2.AddRange(FlatAddrList);
            }

            // Names that FlatAddress expands to nothing only pass through the equality shortcut
            // above. Here an empty expansion on either side gives false.
            if (tempList1.Count == 0 || tempList2.Count == 0)
            {
                return false;
            }

            List<String> tempResult = TuningUtil.GetListNameOverlap(tempList1, tempList2);
            if (tempResult.Count == tempList2.Count)
            {
                return true;
            }
            return false;
        }

        public bool CompareServiceShadow(List<String> listServ1, List<String> listServ2)
        {
            // Service version of the one-way cover test: equal lists pass, otherwise both lists
            // are expanded with FlatService, and the overlap must be non-empty and as long as the
            // second expansion. If the second list expands to nothing, those two conditions cannot
            // both hold, so the result is false.
            if (TuningUtil.ListEqual(listServ1, listServ2))
            {
                return true;
            }

            List<String> tempList1 = new List<String>();
            foreach (String listItem in listServ1)
            {
                List<String> FlatServList = this.natBase._FWServiceCollections.FlatService(listItem);
                tempList1.AddRange(FlatServList);
            }

            List<String> tempList2 = new List<String>();
            foreach (String listItem in listServ2)
            {
                List<String> FlatServList = this.natBase._FWServiceCollections.FlatService(listItem);
                tempList2.AddRange(FlatServList);
            }

            List<String> tempResult = TuningUtil.GetListNameOverlap(tempList1, tempList2);
            if (tempResult.Count > 0)
            {
                if (tempResult.Count == tempList2.Count)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// source 相同
        /// </summary>
        /// <param name="listMerge"></param>
        /// <returns></returns>
        public List<PolicyOrg> OptimizeRule1_MergePolicySource(List<PolicyOrg> listMerge)
        {
            // Folds every later policy of the run into listMerge[0]. That first policy is edited
            // in place and stays in listPolicy, and all the others are returned for the caller to
            // remove. listMerge must hold at least one policy; the Rule 1 loop only calls this
            // with runs of two or more.
            List<PolicyOrg> RemoveList = new List<PolicyOrg>();
            //处理source，将其他policy的source全部添加至第一条policy，之后删除其他policy
            PolicyOrg SrcAddrOKParent = new PolicyOrg();
            // The PolicyOrg created on the line above is discarded here. The survivor is the
            // caller's own object taken from listPolicy, so every edit below shows in the working
            // list.
            SrcAddrOKParent = listMerge[0];
            for (int j = 1; j < listMerge.Count; j++)
            {
                // A non-empty comment is appended with " --- " unless it equals the survivor's
                // whole accumulated comment. Because the test is against the joined string, a
                // repeat can still get in: "A", then "B", then "A" yields "A --- B --- A". The
                // survivor's comment must be non-null whenever a later comment is non-empty, since
                // Equals is called on it.
                if (!string.IsNullOrEmpty(listMerge[j].strAutoGenComment) && !SrcAddrOKParent.strAutoGenComment.Equals(listMerge[j].strAutoGenComment))
                {
                    SrcAddrOKParent.strAutoGenComment = SrcAddrOKParent.strAutoGenComment + " --- " + listMerge[j].strAutoGenComment;
                }

                RemoveList.Add(listMerge[j]);

                // Adds each source name not already present, keeping the survivor's order and
                // appending new names in run order. A name repeated across the run appears once.
                foreach (string SrcAddrOKChild in listMerge[j].listSrcAddr)
                {
                    if (!SrcAddrOKParent.listSrcAddr.Contains(SrcAddrOKChild))
                    {
                        SrcAddrOKParent.listSrcAddr.Add(SrcAddrOKChild);
                    }
                }
            }

            // An "all" entry makes every other source name redundant, so the list collapses to
            // that single entry before group pruning runs.
            if (SrcAddrOKParent.listSrcAddr.Contains("all"))
            {
                SrcAddrOKParent.listSrcAddr.Clear();
                SrcAddrOKParent.listSrcAddr.Add("all");
            }

            // Group pruning: PickGroupObject gathers the names for which GC.CheckPKConstrain is
            // false. Any source name found inside one of those groups, directly or through nested
            // groups, is dropped, including a group that sits inside another listed group.
            // Example: sources [G1, h1] with h1 a member of G1 become [G1].
            List<String> tempAddrDelList = new List<string>();
            List<String> listGrpAddr = PickGroupObject(SrcAddrOKParent.listSrcAddr);
            if (listGrpAddr.Count > 0)
            {
                foreach (String temp in SrcAddrOKParent.listSrcAddr)
                {
                    bool flag = CheckGroupMember(temp, listGrpAddr);
                    if (flag)
                    {
                        tempAddrDelList.Add(temp);
                    }
                }
            }
            if (tempAddrDelList.Count > 0)
            {
                List<String> tempNewList = TuningUtil.ListSubtract(SrcAddrOKParent.listSrcAddr, tempAddrDelList);
                // The subtraction is applied only when something remains. If every name would be
                // dropped, the merged list is kept as it is, so the survivor is never left without
                // sources.
                if (tempNewList.Count > 0)
                {
                    SrcAddrOKParent.listSrcAddr = tempNewList;
                }
            }

            // Holds listMerge[1..] in run order. Nothing has been removed from listPolicy yet;
            // OptimizePolicy_Rule1 does that after its scan.
            return RemoveList;
        }

        public bool OptimizeRule1_ComparePolicy(PolicyOrg policy1, PolicyOrg policy2)
        {
            // Two NAT policies can share a merged source only if everything except the source
            // matches by ListEqual: source and destination interfaces, destination addresses and
            // services. Pool lists must be either both null, or both present and equal; a null
            // pool on one side and a list on the other never matches.
            if (policy1.listPoolName == null && policy2.listPoolName == null)
            {
                bool flgSrcIntr = TuningUtil.ListEqual(policy1.listSrcIntf, policy2.listSrcIntf);
                bool flgDstIntr = TuningUtil.ListEqual(policy1.listDstIntf, policy2.listDstIntf);
                bool flgDstAddr = TuningUtil.ListEqual(policy1.listDstAddr, policy2.listDstAddr);
                bool flgService = TuningUtil.ListEqual(policy1.listService, policy2.listService);

                if (flgSrcIntr == true)
                {
                    if (flgDstIntr == true)
                    {
                        if (flgDstAddr == true)
                        {
                            if (flgService == true)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            else if (policy1.listPoolName != null && policy2.listPoolName != null)
            {
                bool flgPoolName = TuningUtil.ListEqual(policy1.listPoolName, policy2.listPoolName);
                if (flgPoolName == true)
                {
                    bool flgSrcIntr = TuningUtil.ListEqual(policy1.listSrcIntf, policy2.listSrcIntf);
                    bool flgDstIntr = TuningUtil.ListEqual(policy1.listDstIntf, policy2.listDstIntf);
                    bool flgDstAddr = TuningUtil.ListEqual(policy1.listDstAddr, policy2.listDstAddr);
                    bool flgService = TuningUtil.ListEqual(policy1.listService, policy2.listService);

                    if (flgSrcIntr == true)
                    {
                        if (flgDstIntr == true)
                        {
                            if (flgDstAddr == true)
                            {
                                if (flgService == true)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// 第一条nat policy source与later nat policy 其他匹配相同
        /// </summary>
        public bool OptimizePolicy_Rule1()
        {
            // Finds runs of consecutive NAT rules that match the run's first rule under
            // OptimizeRule1_ComparePolicy. It merges their sources into that first rule and
            // removes the rest. Always returns true.
            List<PolicyOrg> listRemove = new List<PolicyOrg>();
            for (int i = 0; i < this.listPolicy.Count; i++)
            {
                PolicyOrg policy = this.listPolicy[i];
                if (IsNatPolicy(policy.strOriginal))
                {
                    List<PolicyOrg> mergeNatPolicyList = new List<PolicyOrg>();
                    mergeNatPolicyList.Add(policy);

                    // Each candidate is compared to the run's first rule, not to the previous one.
                    // The run ends at the first non-NAT rule, at the first NAT rule that fails the
                    // comparison, or at the end of the list. In each case the collected run is
                    // merged only if it holds two or more rules.
                    for (int j = i + 1; j < this.listPolicy.Count; j++)
                    {
                        PolicyOrg tempPolicy = this.listPolicy[j];
                        if (IsNatPolicy(tempPolicy.strOriginal) == false)
                        {
                            //匹配完所有合并
                            if (mergeNatPolicyList.Count > 1)
                            {
                                List<PolicyOrg> tempMergeList = OptimizeRule1_MergePolicySource(mergeNatPolicyList);
                                listRemove.AddRange(tempMergeList);
                                break;
                            }
                            else
                            {
                                break;
                            }
                        }
                        else    //policy is nat rule
                        {
                            bool isPolicyCompareResult = OptimizeRule1_ComparePolicy(policy, tempPolicy);
                            if (isPolicyCompareResult)
                            {
                                mergeNatPolicyList.Add(tempPolicy);
                                // Advancing i here, on top of the outer loop's own increment,
                                // makes the outer loop skip every absorbed rule. Example: N0 and
                                // N1 match and N2 does not. i goes from 0 to 1 inside the loop,
                                // [N0, N1] is merged when N2 breaks the run, and the outer loop
                                // resumes at i = 2 with N2 as a new run start.
                                i++;
                                // When the matching rule is the last entry, no later rule will
                                // close the run, so the merge is done here.
                                if (j == this.listPolicy.Count - 1)
                                {
                                    listRemove.AddRange(OptimizeRule1_MergePolicySource(mergeNatPolicyList));
                                }
                            }
                            else
                            {
                                if (mergeNatPolicyList.Count > 1)  //匹配中断了，说明有NAT policy不匹配
                                {
                                    List<PolicyOrg> tempMergeList = OptimizeRule1_MergePolicySource(mergeNatPolicyList);
                                    listRemove.AddRange(tempMergeList);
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
            }
            // List.Remove locates each queued policy by Equals, so removal does not depend on the
            // positions the scan saw.
            if (listRemove.Count > 0)
            {
                foreach (PolicyOrg policyRM in listRemove)
                {
                    this.listPolicy.Remove(policyRM);
                }
            }
            return true;
        }

        /// <summary>
        /// Returns, in input order, the names from listAddress for which GC.CheckPKConstrain is
        /// false. CheckGroupMember and the merge pruning look these names up as AddressGroup
        /// entries. An empty input gives an empty list.
        /// </summary>
        public List<String> PickGroupObject(List<String> listAddress)
        {
            List<String> newList = new List<string>();
            foreach (string address in listAddress)
            {
                if (!this.natBase._FWAddressCollections.GC.CheckPKConstrain(address))
                {
                    newList.Add(address);
                }
            }

            return newList;
        }

        /// <summary>
        /// Searches the given groups depth first. A direct HasMember hit returns true at once;
        /// otherwise the group's member names that PickGroupObject selects are searched
        /// recursively, so nesting of any depth is followed. Each name in listGrpAddr must resolve
        /// through GetValueByPK, because HasMember is called on the result without a null test.
        /// </summary>
        public bool CheckGroupMember(string strAddr, List<string> listGrpAddr)
        {
            foreach (string tempItem in listGrpAddr)
            {
                AddressGroup address = this.natBase._FWAddressCollections.GC.GetValueByPK(tempItem);
                if (address.HasMember(strAddr) == true)
                {
                    return true;
                }

                List<String> listTemp = PickGroupObject(address.MemberList);
                if (listTemp.Count > 0)
                {
                    if (CheckGroupMember(strAddr, listTemp) == true)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        #endregion

        #region rule2
        public List<PolicyOrg> OptimizeRule2_MergePolicyDestination(List<PolicyOrg> listMerge)
        {
            // Destination version of the source merge. Comments and destination names of
            // listMerge[1..] are folded into listMerge[0], which is edited in place, and the other
            // policies are returned for removal.
            List<PolicyOrg> RemoveList = new List<PolicyOrg>();
            //处理destination，将其他policy的destination全部添加至第一条policy，之后删除其他policy
            PolicyOrg DstAddrOKParent = new PolicyOrg();
            DstAddrOKParent = listMerge[0];
            for (int j = 1; j < listMerge.Count; j++)
            {
                if (!string.IsNullOrEmpty(listMerge[j].strAutoGenComment) && !DstAddrOKParent.strAutoGenComment.Equals(listMerge[j].strAutoGenComment))
                {
                    DstAddrOKParent.strAutoGenComment = DstAddrOKParent.strAutoGenComment + " --- " + listMerge[j].strAutoGenComment;
                }

                RemoveList.Add(listMerge[j]);

                foreach (string tempDst in listMerge[j].listDstAddr)
                {
                    if (!DstAddrOKParent.listDstAddr.Contains(tempDst))
                    {
                        DstAddrOKParent.listDstAddr.Add(tempDst);
                    }
                }
            }

            // Lower-case "all" is the catch-all for destinations just as for sources, and it
            // collapses the list to that one entry.
            if (DstAddrOKParent.listDstAddr.Contains("all"))
            {
                DstAddrOKParent.listDstAddr.Clear();
                DstAddrOKParent.listDstAddr.Add("all");
            }

            // Destination names contained in another listed group are dropped, and the subtraction
            // is used only if something remains, exactly as for sources.
            List<String> tempAddrDelList = new List<string>();
            List<String> listGrpAddr = PickGroupObject(DstAddrOKParent.listDstAddr);
            if (listGrpAddr.Count > 0)
            {
                foreach (String temp in DstAddrOKParent.listDstAddr)
                {
                    bool flag = CheckGroupMember(temp, listGrpAddr);
                    if (flag)
                    {
                        tempAddrDelList.Add(temp);
                    }
                }
            }
            if (tempAddrDelList.Count > 0)
            {
                List<String> tempNewList = TuningUtil.ListSubtract(DstAddrOKParent.listDstAddr, tempAddrDelList);
                if (tempNewList.Count > 0)
                {
                    DstAddrOKParent.listDstAddr = tempNewList;
                }
            }

            return RemoveList;
        }

        public bool OptimizeRule2_ComparePolicy(PolicyOrg policy1, PolicyOrg policy2)
        {
            // Here source addresses are compared and destination addresses are left out, since
            // they are the field Rule 2 unites. The pool-list rule is the same as in Rule 1: both
            // null, or both present and equal.
            if (policy1.listPoolName == null && policy2.listPoolName == null)
            {
                bool flgSrcIntr = TuningUtil.ListEqual(policy1.listSrcIntf, policy2.listSrcIntf);
                bool flgDstIntr = TuningUtil.ListEqual(policy1.listDstIntf, policy2.listDstIntf);
                bool flgSrcAddr = TuningUtil.ListEqual(policy1.listSrcAddr, policy2.listSrcAddr);
                bool flgService = TuningUtil.ListEqual(policy1.listService, policy2.listService);

                if (flgSrcIntr == true)
                {
                    if (flgDstIntr == true)
                    {
                        if (flgSrcAddr == true)
                        {
                            if (flgService == true)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            else if (policy1.listPoolName != null && policy2.listPoolName != null)
            {
                bool flgPoolName = TuningUtil.ListEqual(policy1.listPoolName, policy2.listPoolName);
                if (flgPoolName == true)
                {
                    bool flgSrcIntr = TuningUtil.ListEqual(policy1.listSrcIntf, policy2.listSrcIntf);
                    bool flgDstIntr = TuningUtil.ListEqual(policy1.listDstIntf, policy2.listDstIntf);
                    bool flgSrcAddr = TuningUtil.ListEqual(policy1.listSrcAddr, policy2.listSrcAddr);
                    bool flgService = TuningUtil.ListEqual(policy1.listService, policy2.listService);

                    if (flgSrcIntr == true)
                    {
                        if (flgDstIntr == true)
                        {
                            if (flgSrcAddr == true)
                            {
                                if (flgService == true)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// 第一条nat policy Destination与later nat policy 其他匹配相同
        /// </summary>
        public bool OptimizePolicy_Rule2()
        {
            // Same run scan as OptimizePolicy_Rule1, but it matches under
            // OptimizeRule2_ComparePolicy and merges destinations. Its comparisons read the source
            // lists as any earlier rule left them, so the result depends on whether Rule 1 ran
            // first.
            List<PolicyOrg> listRemove = new List<PolicyOrg>();
            for (int i = 0; i < this.listPolicy.Count; i++)
            {
                PolicyOrg policy = this.listPolicy[i];
                if (IsNatPolicy(policy.strOriginal))
                {
                    List<PolicyOrg> mergeNatPolicyList = new List<PolicyOrg>();
                    mergeNatPolicyList.Add(policy);

                    for (int j = i + 1; j < this.listPolicy.Count; j++)
                    {
                        PolicyOrg tempPolicy = this.listPolicy[j];
                        if (IsNatPolicy(tempPolicy.strOriginal) == false)
                        {
                            //匹配完所有合并
                            if (mergeNatPolicyList.Count > 1)
                            {
                                List<PolicyOrg> tempMergeList = OptimizeRule2_MergePolicyDestination(mergeNatPolicyList);
                                listRemove.AddRange(tempMergeList);
                                break;
                            }
                            else
                            {
                                break;
                            }
                        }
                        else    //policy is nat rule
                        {
                            bool isPolicyCompareResult = OptimizeRule2_ComparePolicy(policy, tempPolicy);
                            if (isPolicyCompareResult)
                            {
                                mergeNatPolicyList.Add(tempPolicy);
                                // As in Rule 1, i steps past each absorbed rule so that the rule
                                // is not treated as a new run start.
                                i++;
                                if (j == this.listPolicy.Count - 1)
                                {
                                    listRemove.AddRange(OptimizeRule2_MergePolicyDestination(mergeNatPolicyList));
                                }
                            }
                            else
                            {
                                if (mergeNatPolicyList.Count > 1)  //匹配中断了，说明有NAT policy不匹配
                                {
                                    List<PolicyOrg> tempMergeList = OptimizeRule2_MergePolicyDestination(mergeNatPolicyList);
                                    listRemove.AddRange(tempMergeList);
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
            }
            if (listRemove.Count > 0)
            {
                foreach (PolicyOrg policyRM in listRemove)
                {
                    this.listPolicy.Remove(policyRM);
                }
            }
            return true;
        }
        #endregion

        #region rule3
        public List<PolicyOrg> OptimizeRule3_MergePolicyService(List<PolicyOrg> listMerge)
        {
            // Service version of the merge. Services of listMerge[1..] are appended to
            // listMerge[0] without repeats, and the other policies are returned for removal.
            // Unlike addresses, services get no group pruning.
            List<PolicyOrg> RemoveList = new List<PolicyOrg>();
            //处理service，将其他policy的service全部添加至第一条policy，之后删除其他policy
            PolicyOrg ServiceOKParent = new PolicyOrg();
            ServiceOKParent = listMerge[0];
            for (int j = 1; j < listMerge.Count; j++)
            {
                if (!string.IsNullOrEmpty(listMerge[j].strAutoGenComment) && !ServiceOKParent.strAutoGenComment.Equals(listMerge[j].strAutoGenComment))
                {
                    ServiceOKParent.strAutoGenComment = ServiceOKParent.strAutoGenComment + " --- " + listMerge[j].strAutoGenComment;
                }

                RemoveList.Add(listMerge[j]);

                foreach (string ServiceOKChild in listMerge[j].listService)
                {
                    if (!ServiceOKParent.listService.Contains(ServiceOKChild))
                    {
                        ServiceOKParent.listService.Add(ServiceOKChild);
                    }
                }
            }

            // The service catch-all is upper-case "ALL", unlike the lower-case "all" used for
            // addresses. A lower-case "all" service stays as an ordinary name.
            if (ServiceOKParent.listService.Contains("ALL"))
            {
                ServiceOKParent.listService.Clear();
                ServiceOKParent.listService.Add("ALL");
            }

            return RemoveList;
        }

        public bool OptimizeRule3_ComparePolicy(PolicyOrg policy1, PolicyOrg policy2)
        {
            // Rule 3 merges only rules whose interfaces, source addresses and destination
            // addresses all match; services are the field left free. Pool lists follow the same
            // both-null or both-equal rule.
            if (policy1.listPoolName == null && policy2.listPoolName == null)
            {
                bool flgSrcIntr = TuningUtil.ListEqual(policy1.listSrcIntf, policy2.listSrcIntf);
                bool flgDstIntr = TuningUtil.ListEqual(policy1.listDstIntf, policy2.listDstIntf);
                bool flgSrcAddr = TuningUtil.ListEqual(policy1.listSrcAddr, policy2.listSrcAddr);
                bool flgDstAddr = TuningUtil.ListEqual(policy1.listDstAddr, policy2.listDstAddr);

                if (flgSrcIntr == true)
                {
                    if (flgDstIntr == true)
                    {
                        if (flgSrcAddr == true)
                        {
                            if (flgDstAddr == true)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            else if (policy1.listPoolName != null && policy2.listPoolName != null)
            {
                bool flgPoolName = TuningUtil.ListEqual(policy1.listPoolName, policy2.listPoolName);
                if (flgPoolName == true)
                {
                    bool flgSrcIntr = TuningUtil.ListEqual(policy1.listSrcIntf, policy2.listSrcIntf);
                    bool flgDstIntr = TuningUtil.ListEqual(policy1.listDstIntf, policy2.listDstIntf);
                    bool flgSrcAddr = TuningUtil.ListEqual(policy1.listSrcAddr, policy2.listSrcAddr);
                    bool flgDstAddr = TuningUtil.ListEqual(policy1.listDstAddr, policy2.listDstAddr);

                    if (flgSrcIntr == true)
                    {
                        if (flgDstIntr == true)
                        {
                            if (flgSrcAddr == true)
                            {
                                if (flgDstAddr == true)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// 第一条nat policy service与later nat policy 其他匹配相同
        /// </summary>
        public bool OptimizePolicy_Rule3()
        {
            // Run scan for service merging with the same structure as Rules 1 and 2. i is advanced
            // for each absorbed rule, and removals are applied after the loop.
            List<PolicyOrg> listRemove = new List<PolicyOrg>();
            for (int i = 0; i < this.listPolicy.Count; i++)
            {
                PolicyOrg policy = this.listPolicy[i];
                if (IsNatPolicy(policy.strOriginal))
                {
                    List<PolicyOrg> mergeNatPolicyList = new List<PolicyOrg>();
                    mergeNatPolicyList.Add(policy);

                    for (int j = i + 1; j < this.listPolicy.Count; j++)
                    {
                        PolicyOrg tempPolicy = this.listPolicy[j];
                        if (IsNatPolicy(tempPolicy.strOriginal) == false)
                        {
                            //匹配完所有合并
                            if (mergeNatPolicyList.Count > 1)
                            {
                                List<PolicyOrg> tempMergeList = OptimizeRule3_MergePolicyService(mergeNatPolicyList);
                                listRemove.AddRange(tempMergeList);
                                break;
                            }
                            else
                            {
                                break;
                            }
                        }
                        else    //policy is nat rule
                        {
                            bool isPolicyCompareResult = OptimizeRule3_ComparePolicy(policy, tempPolicy);
                            if (isPolicyCompareResult)
                            {
                                mergeNatPolicyList.Add(tempPolicy);
                                i++;
                                if (j == this.listPolicy.Count - 1)
                                {
                                    listRemove.AddRange(OptimizeRule3_MergePolicyService(mergeNatPolicyList));
                                }
                            }
                            else
                            {
                                if (mergeNatPolicyList.Count > 1)  //匹配中断了，说明有NAT policy不匹配
                                {
                                    List<PolicyOrg> tempMergeList = OptimizeRule3_MergePolicyService(mergeNatPolicyList);
                                    listRemove.AddRange(tempMergeList);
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
            }
            if (listRemove.Count > 0)
            {
                foreach (PolicyOrg policyRM in listRemove)
                {
                    this.listPolicy.Remove(policyRM);
                }
            }
            return true;
        }
        #endregion

        #region rule4
        public PolicyOrg OptimizeRule4_MergePolicy(PolicyOrg FirewallPolicy, PolicyOrg NatPolicy)
        {
            // Carries the NAT rule's settings onto the firewall rule: the NAT type, the pool list
            // when present, and the comment, which is replaced rather than appended. Addresses and
            // services are not touched, because OptimizeRule4_ComparePolicy has already required
            // them to match. A null NAT pool leaves the firewall rule's pool list as it was.
            FirewallPolicy.nNATType = NatPolicy.nNATType;
            if (NatPolicy.listPoolName != null)
            {
                // The fresh list is discarded on the next line, where the firewall rule's pool
                // list is set to NatPolicy.listPoolName.
                FirewallPolicy.listPoolName = new List<string>();
                FirewallPolicy.listPoolName = NatPolicy.listPoolName;
            }

            FirewallPolicy.strAutoGenComment = NatPolicy.strAutoGenComment;

            return FirewallPolicy;
        }

        public bool OptimizeRule4_ComparePolicy(PolicyOrg FirewallPolicy, PolicyOrg NatPolicy)
        {
            // Strictest Rule 4 test. Interfaces, destination addresses and services must be
            // ListEqual, and the two source lists, each expanded through FlatAddress, must also be
            // ListEqual. An empty expansion on either side fails, so names that FlatAddress cannot
            // resolve never merge here.
            bool flgSrcIntr = TuningUtil.ListEqual(FirewallPolicy.listSrcIntf, NatPolicy.listSrcIntf);
            bool flgDstIntr = TuningUtil.ListEqual(FirewallPolicy.listDstIntf, NatPolicy.listDstIntf);
            bool flgDstAddr = TuningUtil.ListEqual(FirewallPolicy.listDstAddr, NatPolicy.listDstAddr);
            bool flgService = TuningUtil.ListEqual(FirewallPolicy.listService, NatPolicy.listService);

            if (flgSrcIntr == true)
            {
                if (flgDstIntr == true)
                {
                    if (flgDstAddr == true)
                    {
                        if (flgService == true)
                        {
                            List<String> tempList1 = new List<String>();
                            foreach (String listItem in FirewallPolicy.listSrcAddr)
                            {
                                List<String> FlatAddrList = this.natBase._FWAddressCollections.FlatAddress(listItem);
                                tempList1.AddRange(FlatAddrList);
                            }

                            List<String> tempList2 = new List<String>();
                            foreach (String listItem in NatPolicy.listSrcAddr)
                            {
                                List<String> FlatAddrList = this.natBase._FWAddressCollections.FlatAddress(listItem);
                                tempList2.AddRange(FlatAddrList);
                            }

                            if (tempList1.Count == 0 || tempList2.Count == 0)
                            {
                                return false;
                            }

                            //第一条policy的srcaddr应包含或等于第二条policy srcaddr
                            bool a = TuningUtil.ListEqual(tempList1, tempList2);
                            if (a)
                            {
                                return true;
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// 匹配到NAT policy
        /// </summary>
        /// <param name="FirewallPolicy"></param>
        /// <param name="NatPolicy"></param>
        /// <returns></returns>
        public bool OptimizeRule4_ComparePolicySourceEqual(PolicyOrg FirewallPolicy, PolicyOrg NatPolicy)
        {
            // Looser than OptimizeRule4_ComparePolicy: only the interfaces and the expanded source
            // lists are compared, so destinations and services may differ. A match lets the NAT
            // rule take the firewall rule's source names without merging the two rules.
            bool flgSrcIntr = TuningUtil.ListEqual(FirewallPolicy.listSrcIntf, NatPolicy.listSrcIntf);
            bool flgDstIntr = TuningUtil.ListEqual(FirewallPolicy.listDstIntf, NatPolicy.listDstIntf);

            if (flgSrcIntr == true)
            {
                if (flgDstIntr == true)
                {
                    List<String> tempList1 = new List<String>();
                    foreach (String listItem in FirewallPolicy.listSrcAddr)
                    {
                        List<String> FlatAddrList = this.natBase._FWAddressCollections.FlatAddress(listItem);
                        tempList1.AddRange(FlatAddrList);
                    }

                    List<String> tempList2 = new List<String>();
                    foreach (String listItem in NatPolicy.listSrcAddr)
                    {
                        List<String> FlatAddrList = this.natBase._FWAddressCollections.FlatAddress(listItem);
                        tempList2.AddRange(FlatAddrList);
                    }

                    if (tempList1.Count == 0 || tempList2.Count == 0)
                    {
                        return false;
                    }

                    //第一条policy的srcaddr应包含或等于第二条policy srcaddr
                    bool a = TuningUtil.ListEqual(tempList1, tempList2);
                    if (a)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public bool OptimizeRule4_ComparePolicySourceContain(PolicyOrg FirewallPolicy, PolicyOrg NatPolicy)
        {
            // One-way source cover: after expansion, the overlap must be as long as the NAT rule's
            // expanded sources, and only the interfaces are checked besides. Example: firewall
            // sources expand to [h1, h2, h3] and NAT sources to [h2, h3]; an overlap of two
            // entries passes.
            bool flgSrcIntr = TuningUtil.ListEqual(FirewallPolicy.listSrcIntf, NatPolicy.listSrcIntf);
            bool flgDstIntr = TuningUtil.ListEqual(FirewallPolicy.listDstIntf, NatPolicy.listDstIntf);

            if (flgSrcIntr == true)
            {
                if (flgDstIntr == true)
                {
                    List<String> tempList1 = new List<String>();
                    foreach (String listItem in FirewallPolicy.listSrcAddr)
                    {
                        List<String> FlatAddrList = this.natBase._FWAddressCollections.FlatAddress(listItem);
                        tempList1.AddRange(FlatAddrList);
                    }

                    List<String> tempList2 = new List<String>();
                    foreach (String listItem in NatPolicy.listSrcAddr)
                    {
                        List<String> FlatAddrList = this.natBase._FWAddressCollections.FlatAddress(listItem);
                        tempList2.AddRange(FlatAddrList);
                    }

                    if (tempList1.Count == 0 || tempList2.Count == 0)
                    {
                        return false;
                    }

                    List<string> a = TuningUtil.GetListNameOverlap(tempList1, tempList2);
                    if (a.Count == tempList2.Count)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public List<String> OptimizeRule4_PolicySourceOptimize(PolicyOrg FirewallPolicy, PolicyOrg NatPolicy)
        {
            // Rewrites the NAT rule's sources in terms of the firewall rule's names. Each firewall
            // source whose expansion is fully matched among the NAT names replaces those member
            // names. Example: firewall source G expands to [h1, h2] and the NAT sources are [h1,
            // h2, h3]; h1 and h2 are removed and G is appended, giving [h3, G]. retList is
            // returned empty; the effect is on NatPolicy.listSrcAddr.
            List<String> removeListTemp = new List<string>();      //nat policy中被替换的
            List<String> removeListNew = new List<String>();
            List<String> flatSrcAddrList = new List<String>();
            List<String> retList = new List<String>();      //返回给外部，更新originalAddress表

            Dictionary<String, List<string>> originalAddrDic = new Dictionary<String, List<String>>();

            //1.匹配获取所有要替换的nat policy address
            foreach (string FirewallPolicySrcAddr in FirewallPolicy.listSrcAddr)
            {
                List<string> a = this.natBase._FWAddressCollections.FlatAddress(FirewallPolicySrcAddr);
                if (a.Count > 0)
                {
                    //存储
                    flatSrcAddrList.AddRange(a);
                    // Names that expand to nothing are skipped. If the firewall source list names
                    // the same address twice, Dictionary.Add throws ArgumentException.
                    originalAddrDic.Add(FirewallPolicySrcAddr, a);
                }
            }
            //dic map 向量
            foreach (KeyValuePair<String, List<String>> entry in originalAddrDic)
            {
                // The overlap is taken against the NAT names as written, not expanded. A firewall
                // group therefore only matches when the NAT rule lists every member of its
                // expansion individually.
                List<String> currentList = entry.Value;

                //获取NAT SourceAddr与firewall policy source匹配的address name 向量
                List<String> tempList = TuningUtil.GetListNameOverlap(currentList, NatPolicy.listSrcAddr);

                //匹配命中了，记录命中的address name
                if (tempList.Count == currentList.Count)
                {
                    removeListTemp.AddRange(tempList);
                    removeListNew.Add(entry.Key);
                }
            }

            // List.Remove drops the first equal entry each time. The replacing firewall names are
            // appended after the NAT names that remain.
            if (removeListTemp.Count > 0)
            {
                foreach (String addr in removeListTemp)
                {
                    NatPolicy.listSrcAddr.Remove(addr);
                }

                NatPolicy.listSrcAddr.AddRange(removeListNew);
            }

            return retList;
        }

        /// <summary>
        /// 匹配旧版本tuning NAT policy with NAT instance->firewall policy
        /// compare NAT with firewall, 优化NAT policy
        /// </summary>
        public bool OptimizePolicy_Rule4()
        {
            // Pairs each NAT rule with the first firewall rule after it; rules in between that are
            // not firewall rules are passed over, and every branch breaks after that firewall
            // rule. The checks run from strictest to loosest. A full match merges the NAT rule
            // into the firewall rule and drops it. Equal expanded sources make the NAT rule take
            // the firewall source list. One-way cover replaces member names with the firewall's
            // names.
            List<PolicyOrg> listRemove = new List<PolicyOrg>();
            for (int i = 0; i < this.listPolicy.Count; i++)
            {
                PolicyOrg firstPolicy = this.listPolicy[i];
                if (IsNatPolicy(firstPolicy.strOriginal))
                {
                    for (int j = i + 1; j < this.listPolicy.Count; j++)
                    {
                        PolicyOrg laterPolicy = this.listPolicy[j];
                        if (IsFirewallPolicy(laterPolicy.strOriginal))
                        {
                            // If the NAT source holds exactly the access rule's source names, it
                            // adopts the access rule's list. This is the same list instance, so
                            // later edits to either source list show in both rules.
                            List<String> tempList = TuningUtil.GetListNameOverlap(firstPolicy.listSrcAddr, laterPolicy.listSrcAddr);
                            if (tempList.Count == laterPolicy.listSrcAddr.Count && tempList.Count == firstPolicy.listSrcAddr.Count)
                            {
                                firstPolicy.listSrcAddr = laterPolicy.listSrcAddr;
                            }

                            //首先判断FIREWALL policy 与 nat policy的 source 800% shadow，如果完全匹配，且dstNetAddressObject无NAT属性
                            //那么两个policy匹配，可进行合并
                            bool flag1 = OptimizeRule4_ComparePolicy(laterPolicy, firstPolicy);
                            if (flag1)
                            {
                                //合并firewall rule and NAT instance
                                OptimizeRule4_MergePolicy(laterPolicy, firstPolicy);
                                // The NAT rule is only queued here. The outer loop still visits
                                // the NAT rules that follow, so several NAT rules before one
                                // firewall rule can each merge into it, and the last one's
                                // settings stay. Example: with N0, N1, F2 both matching, F2 ends
                                // with N1's NAT type, pool and comment, and N0 and N1 are removed.
                                listRemove.Add(firstPolicy);
                                break;
                            }
                            else
                            {
                                //nat source与firewall rule source具有前后包含关系
                                //前提：destination 一致
                                //        dest-intf之前在上层优化中已做类似优化
                                //处理情况1：nat rule的netaddr是firewall object的子网集合，那么合并两个policy
                                //将firewall rule和nat rule 的source置为firewall rule的source；
                                bool flag2 = OptimizeRule4_ComparePolicySourceEqual(laterPolicy, firstPolicy);
                                if (flag2)
                                {
                                    // The NAT rule keeps its destinations, services and NAT
                                    // settings. Only its source names are aligned with the
                                    // firewall rule, and both rules stay in listPolicy.
                                    firstPolicy.listSrcAddr = laterPolicy.listSrcAddr;
                                    break;
                                }
                                else
                                {

                                    //处理情况2：firewall netaddr是nat rule的子网集合
                                    //作用：nat policy中的netaddr可能是多个obj，剔除nat policy中与firewall rule重复的名字
                                    //那么删除nat rule中源重复的地址=》解决nat policy重复问题
                                    bool flag3 = OptimizeRule4_ComparePolicySourceContain(laterPolicy, firstPolicy);
                                    if (flag3)
                                    {
                                        // Only the NAT sources are rewritten. The firewall rule is
                                        // unchanged, and both rules stay in the list.
                                        OptimizeRule4_PolicySourceOptimize(laterPolicy, firstPolicy);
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
                }
            }
            if (listRemove.Count > 0)
            {
                foreach (PolicyOrg policyRM in listRemove)
                {
                    this.listPolicy.Remove(policyRM);
                }
            }

            return true;
        }
        #endregion

        #region rule5
        /// <summary>
        /// 匹配到NAT policy，合并destAddName到firewall policy, naturl destname 添加到vipgroup
        /// 2019.1.15 add policy destaddr替换为新group方法
        /// </summary>
        /// <param name="FirewallPolicy"></param>
        /// <param name="NatPolicy"></param>
        public PolicyOrg OptimizeRule5_MergePolicy(PolicyOrg FirewallPolicy, PolicyOrg NatPolicy)
        {
            // Same settings hand-over as OptimizeRule4_MergePolicy: NAT type, pool list when
            // present, and a replacing comment go onto the firewall rule. Destination names are
            // not merged here; OptimizePolicy_Rule5 registers any VIP groups before calling it.
            FirewallPolicy.nNATType = NatPolicy.nNATType;
            if (NatPolicy.listPoolName != null)
            {
                FirewallPolicy.listPoolName = new List<string>();
                FirewallPolicy.listPoolName = NatPolicy.listPoolName;
            }

            FirewallPolicy.strAutoGenComment = NatPolicy.strAutoGenComment;

            return FirewallPolicy;
        }

        public bool OptimizeRule5_ComparePolicy(PolicyOrg FirewallPolicy, PolicyOrg NatPolicy)
        {
            // Destination counterpart of the Rule 4 test. Interfaces, source addresses and
            // services must be ListEqual, and the destination lists expanded through FlatAddress
            // must be ListEqual and both non-empty.
            bool flgSrcIntr = TuningUtil.ListEqual(FirewallPolicy.listSrcIntf, NatPolicy.listSrcIntf);
            bool flgDstIntr = TuningUtil.ListEqual(FirewallPolicy.listDstIntf, NatPolicy.listDstIntf);
            bool flgSrcAddr = TuningUtil.ListEqual(FirewallPolicy.listSrcAddr, NatPolicy.listSrcAddr);
            bool flgService = TuningUtil.ListEqual(FirewallPolicy.listService, NatPolicy.listService);

            if (flgSrcIntr == true)
            {
                if (flgDstIntr == true)
                {
                    if (flgSrcAddr == true)
                    {
                        if (flgService == true)
                        {

                            List<String> tempList1 = new List<String>();
                            foreach (String listItem in FirewallPolicy.listDstAddr)
                            {
                                List<String> FlatAddrList = this.natBase._FWAddressCollections.FlatAddress(listItem);
                                tempList1.AddRange(FlatAddrList);
                            }

                            List<String> tempList2 = new List<String>();
                            foreach (String listItem in NatPolicy.listDstAddr)
                            {
                                List<String> FlatAddrList = this.natBase._FWAddressCollections.FlatAddress(listItem);
                                tempList2.AddRange(FlatAddrList);
                            }

                            if (tempList1.Count == 0 || tempList2.Count == 0)
                            {
                                return false;
                            }

                            //第一条policy的dstaddr应包含或等于第二条policy dstaddr
                            bool a = TuningUtil.ListEqual(tempList1, tempList2);
                            if (a)
                            {
                                return true;
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// 匹配到NAT policy
        /// </summary>
        /// <param name="FirewallPolicy"></param>
        /// <param name="NatPolicy"></param>
        /// <returns></returns>
        public bool OptimizeRule5_ComparePolicyDestinationEqual(PolicyOrg FirewallPolicy, PolicyOrg NatPolicy)
        {
            // Only interfaces and expanded destinations are compared, so sources and services may
            // differ. A match aligns the NAT rule's destination names without merging the two
            // rules.
            bool flgSrcIntr = TuningUtil.ListEqual(FirewallPolicy.listSrcIntf, NatPolicy.listSrcIntf);
            bool flgDstIntr = TuningUtil.ListEqual(FirewallPolicy.listDstIntf, NatPolicy.listDstIntf);

            if (flgSrcIntr == true)
            {
                if (flgDstIntr == true)
                {
                    List<String> tempList1 = new List<String>();
                    foreach (String listItem in FirewallPolicy.listDstAddr)
                    {
                        List<String> FlatAddrList = this.natBase._FWAddressCollections.FlatAddress(listItem);
                        tempList1.AddRange(FlatAddrList);
                    }

                    List<String> tempList2 = new List<String>();
                    foreach (String listItem in NatPolicy.listDstAddr)
                    {
                        List<String> FlatAddrList = this.natBase._FWAddressCollections.FlatAddress(listItem);
                        tempList2.AddRange(FlatAddrList);
                    }

                    if (tempList2.Count == 0 || tempList1.Count == 0)
                    {
                        return false;
                    }

                    //第一条policy的dstaddr应包含或等于第二条policy dstaddr
                    bool a = TuningUtil.ListEqual(tempList1, tempList2);
                    if (a)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public bool OptimizeRule5_ComparePolicyDestinationContain(PolicyOrg FirewallPolicy, PolicyOrg NatPolicy)
        {
            // One-way destination cover: with equal interfaces, the overlap of the expanded lists
            // must be as long as the NAT rule's expansion. Sources and services are not consulted.
            bool flgSrcIntr = TuningUtil.ListEqual(FirewallPolicy.listSrcIntf, NatPolicy.listSrcIntf);
            bool flgDstIntr = TuningUtil.ListEqual(FirewallPolicy.listDstIntf, NatPolicy.listDstIntf);

            if (flgSrcIntr == true)
            {
                if (flgDstIntr == true)
                {

                    List<String> tempList1 = new List<String>();
                    foreach (String listItem in FirewallPolicy.listDstAddr)
                    {
                        List<String> FlatAddrList = this.natBase._FWAddressCollections.FlatAddress(listItem);
                        tempList1.AddRange(FlatAddrList);
                    }

                    List<String> tempList2 = new List<String>();
                    foreach (String listItem in NatPolicy.listDstAddr)
                    {
                        List<String> FlatAddrList = this.natBase._FWAddressCollections.FlatAddress(listItem);
                        tempList2.AddRange(FlatAddrList);
                    }

                    if (tempList2.Count == 0 || tempList1.Count == 0)
                    {
                        return false;
                    }

                    List<string> a = TuningUtil.GetListNameOverlap(tempList1, tempList2);
                    if (a.Count == tempList2.Count)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public List<String> OptimizeRule5_PolicyDestinationOptimize(PolicyOrg FirewallPolicy, PolicyOrg NatPolicy)
        {
            // Replaces NAT destination member names with the firewall names that cover them, like
            // the Rule 4 source rewrite. When destination NAT is enabled, it also registers each
            // substituted name that passes the group test as a VIP group. retList is returned
            // empty; the changes land in NatPolicy.listDstAddr and in natBase's VIP groups.
            List<String> removeListTemp = new List<string>();      //nat policy中被替换的
            List<String> removeListNew = new List<String>();
            List<String> newAddrList = new List<String>();
            List<String> retList = new List<String>();      //返回给外部，更新originalAddress表

            Dictionary<String, List<string>> originalAddrDic = new Dictionary<string, List<string>>();

            //1.匹配获取所有要替换的nat policy address
            foreach (string FirewallPolicyDstAddr in FirewallPolicy.listDstAddr)
            {
                List<string> a = this.natBase._FWAddressCollections.FlatAddress(FirewallPolicyDstAddr);
                if (a.Count > 0)
                {
                    newAddrList.AddRange(a);
                    // Dictionary.Add throws if the firewall destination list names the same
                    // address twice. Names that expand to nothing never enter the map.
                    originalAddrDic.Add(FirewallPolicyDstAddr, a);
                }
            }

            //dic map 向量
            foreach (KeyValuePair<String, List<String>> entry in originalAddrDic)
            {
                // As in the source version, the overlap is taken against the NAT names as written,
                // so the NAT destinations must list the expanded members individually to match.
                List<String> currentList = entry.Value;

                //获取NAT destaddr与firewall policy destaddr匹配的address name 向量
                List<String> tempList = TuningUtil.GetListNameOverlap(currentList, NatPolicy.listDstAddr);

                //匹配命中了，记录命中的address name
                if (tempList.Count == currentList.Count)
                {
                    removeListTemp.AddRange(tempList);
                    removeListNew.Add(entry.Key);

                    //dst nat enable and original listDstAddr not in group then all nat destaddress from vip=>vip group
                    if (NatPolicy.DstNATEnable)
                    {
                        // A VIP group is inserted only for keys where GC.CheckPKConstrain is
                        // false, the same test PickGroupObject uses. It is named after the
                        // firewall name, and its members are the overlap names matched in the NAT
                        // destinations.
                        if (!this.natBase._FWAddressCollections.GC.CheckPKConstrain(entry.Key))
                        {
                            VIPGroup vipgroup = new VIPGroup();
                            vipgroup.Name = entry.Key;
                            vipgroup.MemberList = new List<string>();
                            vipgroup.MemberList = tempList;
                            this.natBase.InsertNatVIPGroup(vipgroup.Name, vipgroup);
                        }
                    }
                }
            }

            // Each matched member is taken out with List.Remove, which drops only the first
            // occurrence.
            if (removeListTemp.Count > 0)
            {
                foreach (String addr in removeListTemp)
                {
                    NatPolicy.listDstAddr.Remove(addr);
                }

                //将替换的groupaddress加到后面
                NatPolicy.listDstAddr.AddRange(removeListNew);
            }

            return retList;
        }

        public bool OptimizePolicy_Rule5()
        {
            // Destination version of Rule 4: each NAT rule is paired with the first firewall rule
            // after it, and the inner loop breaks there. With DstNATEnable set, the firewall
            // destinations that pass the group test are registered as VIP groups before a full
            // merge or an equal-destination alignment. In the cover case,
            // OptimizeRule5_PolicyDestinationOptimize does that registration instead.
            List<PolicyOrg> listRemove = new List<PolicyOrg>();
            for (int i = 0; i < this.listPolicy.Count; i++)
            {
                PolicyOrg firstPolicy = this.listPolicy[i];
                if (IsNatPolicy(firstPolicy.strOriginal))
                {
                    for (int j = i + 1; j < this.listPolicy.Count; j++)
                    {
                        PolicyOrg laterPolicy = this.listPolicy[j];
                        if (IsFirewallPolicy(laterPolicy.strOriginal))
                        {
                            // If the NAT destination holds exactly the access rule's destination
                            // names, it adopts that list by reference.
                            List<String> tempList = TuningUtil.GetListNameOverlap(firstPolicy.listDstAddr, laterPolicy.listDstAddr);
                            if (tempList.Count == laterPolicy.listDstAddr.Count && tempList.Count == firstPolicy.listDstAddr.Count)
                            {
                                firstPolicy.listDstAddr = laterPolicy.listDstAddr;
                            }

                            //首先判断FIREWALL policy 与 nat policy的 destination 完全匹配
                            //那么两个policy匹配，可进行合并
                            bool flag1 = OptimizeRule5_ComparePolicy(laterPolicy, firstPolicy);
                            if (flag1)
                            {
                                //dest-adr-name 不在db group中
                                if (firstPolicy.DstNATEnable)
                                {
                                    foreach (String destaddr in laterPolicy.listDstAddr)
                                    {
                                        // For each firewall destination where GC.CheckPKConstrain
                                        // is false, the VIP group is named after it and takes the
                                        // member list of the AddressGroup from GetValueByPK. That
                                        // lookup must succeed, because MemberList is read without
                                        // a null test.
                                        if (!this.natBase._FWAddressCollections.GC.CheckPKConstrain(destaddr))
                                        {
                                            VIPGroup vipgroup = new VIPGroup();
                                            vipgroup.Name = destaddr;
                                            vipgroup.MemberList = new List<string>();
                                            AddressGroup temp = this.natBase._FWAddressCollections.GC.GetValueByPK(destaddr);
                                            vipgroup.MemberList = temp.MemberList;
                                            this.natBase.InsertNatVIPGroup(vipgroup.Name, vipgroup);
                                        }
                                    }
                                }

                                OptimizeRule5_MergePolicy(laterPolicy, firstPolicy);
                                // As in Rule 4, the NAT rule is queued for removal after the scan.
                                // Several NAT rules before one firewall rule can each merge into
                                // it, and the last one's settings stay.
                                listRemove.Add(firstPolicy);
                                break;
                            }
                            else
                            {
                                //dest-intf之前在上层优化中已做类似优化
                                //处理情况1：nat rule的netaddr与firewall rule的地址集合相同
                                //将nat rule 的destination置为firewall rule的destination；
                                bool flag2 = OptimizeRule5_ComparePolicyDestinationEqual(laterPolicy, firstPolicy);
                                if (flag2)
                                {
                                    if (firstPolicy.DstNATEnable)
                                    {
                                        foreach (String destaddr in laterPolicy.listDstAddr)
                                        {
                                            if (!this.natBase._FWAddressCollections.GC.CheckPKConstrain(destaddr))
                                            {
                                                VIPGroup vipgroup = new VIPGroup();
                                                vipgroup.Name = destaddr;
                                                vipgroup.MemberList = new List<string>();
                                                AddressGroup temp = this.natBase._FWAddressCollections.GC.GetValueByPK(destaddr);
                                                vipgroup.MemberList = temp.MemberList;
                                                this.natBase.InsertNatVIPGroup(vipgroup.Name, vipgroup);
                                            }
                                        }
                                    }

                                    // The NAT rule keeps its sources, services and NAT settings.
                                    // Only its destination names are aligned, and both rules
                                    // remain in the list.
                                    firstPolicy.listDstAddr = laterPolicy.listDstAddr;
                                    break;
                                }
                                else
                                {

                                    //处理情况2：firewall rule netaddr是nat rule的子网集合
                                    //作用：nat policy中的netaddr可能是多个obj散落，剔除nat policy中与firewall rule重复的名字
                                    //那么删除nat rule中重复的地址
                                    bool flag3 = OptimizeRule5_ComparePolicyDestinationContain(laterPolicy, firstPolicy);
                                    if (flag3)
                                    {
                                        OptimizeRule5_PolicyDestinationOptimize(laterPolicy, firstPolicy);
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
                }
            }
            if (listRemove.Count > 0)
            {
                foreach (PolicyOrg policyRM in listRemove)
                {
                    this.listPolicy.Remove(policyRM);
                }
            }

            return true;
        }
        #endregion

        #region rule6
        public bool OptimizeRule6_ComparePolicy(PolicyOrg FirewallPolicy, PolicyOrg NatPolicy)
        {
            // Pairs a firewall rule with a NAT rule when interfaces, destinations and services are
            // ListEqual. Sources are left out because Rule 6 trims them.
            bool flgSrcIntr = TuningUtil.ListEqual(FirewallPolicy.listSrcIntf, NatPolicy.listSrcIntf);
            bool flgDstIntr = TuningUtil.ListEqual(FirewallPolicy.listDstIntf, NatPolicy.listDstIntf);
            bool flgDstAddr = TuningUtil.ListEqual(FirewallPolicy.listDstAddr, NatPolicy.listDstAddr);
            bool flgService = TuningUtil.ListEqual(FirewallPolicy.listService, NatPolicy.listService);

            if (flgSrcIntr == true)
            {
                if (flgDstIntr == true)
                {
                    if (flgDstAddr == true)
                    {
                        if (flgService == true)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        public List<String> OptimizeRule6_PolicySourceOptimize(List<String> listFirewallPolicySrcAddr, List<String> listNatSrcAddr)
        {
            // Expands both source lists through FlatAddress and returns the firewall expansion
            // minus the NAT expansion. If the subtraction leaves the count unchanged, the
            // firewall's original names are returned instead, unexpanded and as the same list
            // object that was passed in. If either expansion is empty, the result is a new empty
            // list.
            List<String> retList = new List<String>();
            List<String> listFirewallSrcAddrTemp = new List<String>();
            List<String> listNatSrcAddrTemp = new List<String>();

            foreach (string FirewallPolicySrcAddr in listFirewallPolicySrcAddr)
            {
                List<String> temp = this.natBase._FWAddressCollections.FlatAddress(FirewallPolicySrcAddr);
                listFirewallSrcAddrTemp.AddRange(temp);
            }

            foreach (string NatPolicySrcAddr in listNatSrcAddr)
            {
                List<String> temp = this.natBase._FWAddressCollections.FlatAddress(NatPolicySrcAddr);
                listNatSrcAddrTemp.AddRange(temp);
            }

            if (listFirewallSrcAddrTemp.Count > 0 && listNatSrcAddrTemp.Count > 0)
            {
                retList = TuningUtil.ListSubtract(listFirewallSrcAddrTemp, listNatSrcAddrTemp);

                if (retList.Count == listFirewallSrcAddrTemp.Count)
                {
                    retList = listFirewallPolicySrcAddr;
                }
            }
            return retList;
        }

        /// <summary>
        /// 匹配旧版本tuning NAT policy with NAT instance->firewall policy
        /// compare NAT with firewall, 优化firewall policy
        /// </summary>
        public bool OptimizePolicy_Rule6()
        {
            // Trims each firewall rule's sources by the names of a NAT rule before it. Each NAT
            // rule is paired with the first firewall rule after it, and the inner loop breaks
            // after that rule whether or not anything changed. No rule is removed, and the method
            // always returns true.
            for (int i = 0; i < this.listPolicy.Count; i++)
            {
                PolicyOrg firstPolicy = this.listPolicy[i];
                if (IsNatPolicy(firstPolicy.strOriginal))
                {
                    for (int j = i + 1; j < this.listPolicy.Count; j++)
                    {
                        PolicyOrg laterPolicy = this.listPolicy[j];
                        if (IsFirewallPolicy(laterPolicy.strOriginal))
                        {
                            bool flag1 = OptimizeRule6_ComparePolicy(laterPolicy, firstPolicy);
                            // Trimming needs the destination and service match and source lists
                            // that are not ListEqual. The overlap is taken on the names as
                            // written, without expansion.
                            if (flag1 == true && !TuningUtil.ListEqual(laterPolicy.listSrcAddr, firstPolicy.listSrcAddr))
                            {
                                List<String> tempList = new List<String>();
                                tempList = TuningUtil.GetListNameOverlap(laterPolicy.listSrcAddr, firstPolicy.listSrcAddr);
                                // A partial overlap is subtracted; a full overlap is left alone,
                                // so the firewall rule never loses all its sources. Example: with
                                // firewall sources [a, b, c], if the overlap is [b], then 1 < 3
                                // and the firewall keeps [a, c]. If the overlap has three names,
                                // nothing changes.
                                if (tempList.Count > 0 && tempList.Count < laterPolicy.listSrcAddr.Count)
                                {
                                    //policy source 剔除matched nat source
                                    laterPolicy.listSrcAddr = TuningUtil.ListSubtract(laterPolicy.listSrcAddr, tempList);
                                }
                            }

                            break;
                        }
                    }
                }
            }
            return true;
        }
        #endregion

        #region rule7
        public bool OptimizeRule7_ComparePolicy(PolicyOrg FirewallPolicy, PolicyOrg NatPolicy)
        {
            // Destination counterpart of Rule 6's pairing. Interfaces, source addresses and
            // services must be ListEqual, which leaves destinations free to be trimmed.
            bool flgSrcIntr = TuningUtil.ListEqual(FirewallPolicy.listSrcIntf, NatPolicy.listSrcIntf);
            bool flgDstIntr = TuningUtil.ListEqual(FirewallPolicy.listDstIntf, NatPolicy.listDstIntf);
            bool flgSrcAddr = TuningUtil.ListEqual(FirewallPolicy.listSrcAddr, NatPolicy.listSrcAddr);
            bool flgService = TuningUtil.ListEqual(FirewallPolicy.listService, NatPolicy.listService);

            if (flgSrcIntr == true)
            {
                if (flgDstIntr == true)
                {
                    if (flgSrcAddr == true)
                    {
                        if (flgService == true)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        public List<String> OptimizeRule7_PolicyDestinationOptimize(List<String> listFirewallPolicyDstAddr, List<String> listNatDstAddr)
        {
            // Destination version of OptimizeRule6_PolicySourceOptimize. It returns the expanded
            // firewall destinations minus the expanded NAT destinations, the original firewall
            // list when nothing is subtracted, or an empty list when either side expands to
            // nothing.
            List<String> retList = new List<String>();
            List<String> listFirewallDstAddrTemp = new List<String>();
            List<String> listNatDstAddrTemp = new List<String>();

            foreach (string FirewallPolicyDstAddr in listFirewallPolicyDstAddr)
            {
                List<String> temp = this.natBase._FWAddressCollections.FlatAddress(FirewallPolicyDstAddr);
                listFirewallDstAddrTemp.AddRange(temp);
            }

            foreach (string NatPolicyDstAddr in listNatDstAddr)
            {
                List<String> temp = this.natBase._FWAddressCollections.FlatAddress(NatPolicyDstAddr);
                listNatDstAddrTemp.AddRange(temp);
            }

            if (listFirewallDstAddrTemp.Count > 0 && listNatDstAddrTemp.Count > 0)
            {
                retList = TuningUtil.ListSubtract(listFirewallDstAddrTemp, listNatDstAddrTemp);

                if (retList.Count == listFirewallDstAddrTemp.Count)
                {
                    retList = listFirewallPolicyDstAddr;
                }
            }

            return retList;
        }

        public bool OptimizePolicy_Rule7()
        {
            // Trims firewall destinations the way Rule 6 trims sources. Only the first firewall
            // rule after each NAT rule is examined, a partial overlap of names as written is
            // removed, a full overlap stays in place, and nothing is removed from listPolicy.
            for (int i = 0; i < this.listPolicy.Count; i++)
            {
                PolicyOrg firstPolicy = this.listPolicy[i];
                if (IsNatPolicy(firstPolicy.strOriginal))
                {
                    for (int j = i + 1; j < this.listPolicy.Count; j++)
                    {
                        PolicyOrg laterPolicy = this.listPolicy[j];
                        if (IsFirewallPolicy(laterPolicy.strOriginal))
                        {
                            bool flag1 = OptimizeRule7_ComparePolicy(laterPolicy, firstPolicy);

                            if (flag1 == true && !TuningUtil.ListEqual(laterPolicy.listDstAddr, firstPolicy.listDstAddr))
                            {
                                List<String> tempList = new List<String>();
                                tempList = TuningUtil.GetListNameOverlap(laterPolicy.listDstAddr, firstPolicy.listDstAddr);
                                // Example: if the firewall destinations are [d1, d2] and the
                                // overlap with the NAT destinations is [d2], the count 1 is below
                                // 2 and the firewall keeps [d1].
                                if (tempList.Count > 0 && tempList.Count < laterPolicy.listDstAddr.Count)
                                {
                                    //policy destination 剔除matched nat destination
                                    laterPolicy.listDstAddr = TuningUtil.ListSubtract(laterPolicy.listDstAddr, tempList);
                                }
                            }

                            break;
                        }
                    }
                }
            }
            return true;
        }
        #endregion

        #region rule8
        /// <summary>
        /// destination to firewall policy, source applied as original
        /// </summary>
        /// <param name="listMerge"></param>
        /// <returns></returns>
        public List<PolicyOrg> OptimizeRule8_MergeShadowPolicy(List<PolicyOrg> listMerge)
        {
            // Keeps listMerge[0] with its addresses and services untouched. It only joins the
            // non-empty comments of the shadowed rules with " --- ", skipping one that equals the
            // accumulated comment, and returns listMerge[1..] for removal. The first rule's
            // comment must be non-null when a later one is non-empty.
            List<PolicyOrg> listRemove = new List<PolicyOrg>();

            PolicyOrg FirewallPolicy = listMerge[0];
            for (int j = 1; j < listMerge.Count; j++)
            {
                if (!string.IsNullOrEmpty(listMerge[j].strAutoGenComment) && !FirewallPolicy.strAutoGenComment.Equals(listMerge[j].strAutoGenComment))
                {
                    FirewallPolicy.strAutoGenComment = FirewallPolicy.strAutoGenComment + " --- " + listMerge[j].strAutoGenComment;
                }

                listRemove.Add(listMerge[j]);
            }

            return listRemove;
        }

        /// <summary>
        /// 比较两条policy的source、destination和service是否shadow
        /// 2019.2.26 firewall rule address-name 替换为address group，不影响优化，如果group没有，使用原名
        /// </summary>
        /// <param name="policy1"></param>
        /// <param name="policy2"></param>
        /// <returns></returns>
        public bool OptimizeRule8_ComparePolicy(PolicyOrg policy1, PolicyOrg policy2)
        {
            // Shadow test between an earlier rule policy1 and a later rule policy2. Interfaces
            // must be ListEqual. Then source and destination go through CompareAddressShadow and
            // services through CompareServiceShadow, each requiring the earlier rule to cover the
            // later one. The checks stop at the first failure, so no expansion is done when
            // interfaces differ. Pool lists and NAT type are not compared.
            if (!TuningUtil.ListEqual(policy1.listSrcIntf, policy2.listSrcIntf) || !TuningUtil.ListEqual(policy1.listDstIntf, policy2.listDstIntf))
            {
                return false;
            }

            bool flgSrc = CompareAddressShadow(policy1.listSrcAddr, policy2.listSrcAddr);
            if (!flgSrc)
            {
                return false;
            }

            bool flgDst = CompareAddressShadow(policy1.listDstAddr, policy2.listDstAddr);
            if (!flgDst)
            {
                return false;
            }

            bool flgService = CompareServiceShadow(policy1.listService, policy2.listService);
            if (!flgService)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// nat policy中存在shadow的rule，首先判断shadow，如果shadow，那么删除
        /// </summary>
        public bool OptimizePolicy_Rule8()
        {
            // Removes NAT rules shadowed by the first NAT rule of their run of consecutive NAT
            // rules. The run stops at the first non-NAT or non-shadowed rule. Shadowed rules are
            // skipped by advancing i, so a removed rule never starts a run of its own.
            List<PolicyOrg> listRemove = new List<PolicyOrg>();
            for (int i = 0; i < this.listPolicy.Count; i++)
            {
                PolicyOrg policy = this.listPolicy[i];
                if (IsNatPolicy(policy.strOriginal))
                {
                    List<PolicyOrg> mergePolicyList = new List<PolicyOrg>();
                    mergePolicyList.Add(policy);

                    for (int j = i + 1; j < this.listPolicy.Count; j++)
                    {
                        PolicyOrg tempPolicy = this.listPolicy[j];
                        if (IsNatPolicy(tempPolicy.strOriginal) == false)
                        {
                            //匹配完所有合并
                            if (mergePolicyList.Count > 1)
                            {
                                List<PolicyOrg> tempMergeList = OptimizeRule8_MergeShadowPolicy(mergePolicyList);
                                listRemove.AddRange(tempMergeList);
                                break;
                            }
                            else
                            {
                                break;
                            }
                        }
                        else    //policy is nat rule
                        {
                            bool isPolicyCompareResult = OptimizeRule8_ComparePolicy(policy, tempPolicy);
                            if (isPolicyCompareResult)
                            {
                                mergePolicyList.Add(tempPolicy);
                                i++;    //跳过shadow policy
                                // When the shadowed rule is the last entry, no later rule will
                                // close the run, so its merge happens here instead of at a break.
                                if (j == this.listPolicy.Count - 1)
                                {
                                    listRemove.AddRange(OptimizeRule8_MergeShadowPolicy(mergePolicyList));
                                }
                            }
                            else
                            {
                                if (mergePolicyList.Count > 1)  //匹配中断了，说明有policy不匹配
                                {
                                    List<PolicyOrg> tempMergeList = OptimizeRule8_MergeShadowPolicy(mergePolicyList);
                                    listRemove.AddRange(tempMergeList);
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
            }
            // Shadowed rules from all runs are removed together after the scan, and the covering
            // rules keep their positions.
            if (listRemove.Count > 0)
            {
                foreach (PolicyOrg policyRM in listRemove)
                {
                    this.listPolicy.Remove(policyRM);
                }
            }
            return true;
        }
        #endregion
    }
}
