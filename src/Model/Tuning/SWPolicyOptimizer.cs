/*
 * Rewrites a cloned list of firewall and NAT rules in place, merging, trimming or dropping rules
 * by comparing their interface, address, service and pool lists. The constructor copies the input
 * and keeps a NATTuningCheckpoint whose address and service collections the comparisons use to
 * flatten names and to look up groups. Each OptimizePolicy_RuleN pass walks listPolicy by index.
 * Rules 1, 2, 3 and 8 pair a NAT rule with the run of NAT rules right after it, and rules 4 to 7
 * pair it with the first firewall rule after it; the pass then changes the kept rule's lists in
 * place. Rules to drop are gathered during the walk and taken out of listPolicy only afterwards,
 * so indices stay stable while scanning. OptimizePolicy runs none of the passes; it returns the
 * listPolicy object itself, so it shows whatever passes the caller has run on this instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalneTec.Utils;
using System.Windows.Forms;

namespace DalneTec.Model.Tuning
{
    /// <summary>
    /// Every pass reads and edits listPolicy, which comes from PolicyOptimizer; entries are changed
    /// in place, so one pass sees the edits of the passes run before it.
    /// </summary>
    public class SWPolicyOptimizer : PolicyOptimizer
    {
        /// <summary>
        /// Source of _FWAddressCollections and _FWServiceCollections for flattening and group
        /// lookup, and the target of InsertNatVIPGroup in rule 5. Every helper that flattens or
        /// looks up names reads it, so those helpers need a NATTuningCheckpoint here.
        /// </summary>
        NATTuningCheckpoint natBase;

        /// <summary>
        /// Builds a fresh listPolicy from clones of the input rules, so the passes edit the clones
        /// and not the caller's entries; how deep each copy goes is decided by PolicyOrg.Clone.
        /// </summary>
        public SWPolicyOptimizer(List<PolicyOrg> listInput, NATTuningBase Base)
        {
            // Deep Copy for nat and Firewall Config
            listPolicy = new List<PolicyOrg>();
            // An empty input leaves listPolicy empty and every pass then does nothing; a null
            // listInput throws when Count is read.
            if (listPolicy != null && listInput.Count > 0)
            {
                foreach (PolicyOrg item in listInput)
                {
                    PolicyOrg tmpObj = new PolicyOrg();
                    tmpObj = item.Clone();
                    listPolicy.Add(tmpObj);
                }
            }
            // The cast uses as, so a Base of another NATTuningBase type gives natBase null without
            // any error at this point.
            natBase = Base as NATTuningCheckpoint;
        }

        /// <summary>
        /// Classifies a rule by its strOriginal text with an exact, case-sensitive match. Text with
        /// other case or spacing counts as neither kind, and a null strOriginal throws.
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
        /// NAT counterpart of IsFirewallPolicy with the same exact match. In rules 1, 2, 3 and 8,
        /// any rule that fails this test ends a run of NAT rules.
        /// </summary>
        public bool IsNatPolicy(string Original)
        {
            if (Original.Equals("nat rule"))
            {
                return true;
            }

            return false;
        }

        public override List<PolicyOrg> OptimizePolicy()
        {
            return listPolicy;
        }
        #region Common function
        /// <summary>
        /// Tests whether the addresses in listAddr1 cover those in listAddr2 after expanding each
        /// name with FlatAddress. Argument order matters, because only the second list's flattened
        /// length is the target; rule 8 passes the earlier rule first, so it asks whether the
        /// earlier rule covers the later one.
        /// </summary>
        public bool CompareAddressShadow(List<string> listAddr1, List<string> listAddr2)
        {
            //for 語法優化   
            if (TuningUtil.ListEqual(listAddr1, listAddr2))
                return true;

            // Raw lists that ListEqual accepts have already returned true above, so the flattening
            // and the empty check below only apply to lists that differ.
            List<string> listAddress1 = new List<string>();
            foreach (string item in listAddr1)
            {
                List<string> tmpList = natBase._FWAddressCollections.FlatAddress(item);
                listAddress1.AddRange(tmpList);
            }

            List<string> listAddress2 = new List<string>();
            foreach (string item in listAddr2)
            {
                List<string> tmpList = natBase._FWAddressCollections.FlatAddress(item);
                listAddress2.AddRange(tmpList);
            }

            // If either side flattens to nothing the pair is rejected; without this, an empty
            // second list would give an overlap of zero, equal to its own length, and would be
            // reported as covered.
            if (listAddress1.Count == 0 || listAddress2.Count == 0)
                return false;

            // Example: the first list flattens to a, b, c and the second to a, b. If the overlap
            // holds a and b, its count 2 equals the second list's 2 and the result is true. A
            // second list of a, d can overlap in at most one of its two entries and fails.
            List<string> Over = TuningUtil.GetListNameOverlap(listAddress1, listAddress2);
            //shadow is also overlap
            if (Over.Count == listAddress2.Count)
            {
                return true;
            }
            return false;

        }

        /// <summary>
        /// Service counterpart of CompareAddressShadow, flattening with FlatService. Instead of
        /// rejecting empty flattenings up front, it requires a non-empty overlap, so two differing
        /// service lists that both flatten to nothing are not treated as covering each other.
        /// </summary>
        public bool CompareServiceShadow(List<string> listServ1, List<string> listServ2)
        {
            // for 語法優化
            if (TuningUtil.ListEqual(listServ1, listServ2))
                return true;
            //找出所有的service group member
            List<string> listService1 = new List<string>();
            foreach (string item in listServ1)
            {
                List<string> tmpList = natBase._FWServiceCollections.FlatService(item);
                listService1.AddRange(tmpList);
            }

            List<string> listService2 = new List<string>();
            foreach (string item in listServ2)
            {
                List<string> tmpList = natBase._FWServiceCollections.FlatService(item);
                listService2.AddRange(tmpList);
            }

            // The same count rule as for addresses: every flattened service of the second list
            // must be in the overlap. For example, first http, https, dns against second dns
            // passes, while second dns, ntp fails.
            List<string> Over = TuningUtil.GetListNameOverlap(listService1, listService2);
            //shadow is also overlap
            if (Over.Count > 0 && Over.Count == listService2.Count)
            {
                return true;
            }

            return false;

        }
        #endregion
        #region OptimizePolicy_Rule1 function

        /// <summary>
        /// Folds the source addresses of listMerge[1..] into listMerge[0] and returns those later
        /// rules, which the caller removes. listMerge[0] is changed in place and stays in
        /// listPolicy. listMerge must hold at least one entry; Rule 1 only calls this with two or
        /// more.
        /// </summary>
        public List<PolicyOrg> OptimizeRule1_MergePolicySource(List<PolicyOrg> listMerge)
        {
            List<PolicyOrg> ListReturn = new List<PolicyOrg>();
            PolicyOrg e = new PolicyOrg();
            // e refers to the first rule itself, so every edit below lands on the rule that stays
            // in listPolicy.
            e = listMerge[0];
            
            for (int i = 1; i < listMerge.Count(); i++)
            {
                // A later comment is appended only when it is non-empty and differs from e's
                // current comment, which may already be a joined string. Example: "A" then "B"
                // gives "A --- B". If e's comment is null while a later rule has one, Equals
                // throws.
                if (!string.IsNullOrEmpty(listMerge[i].strAutoGenComment) && !e.strAutoGenComment.Equals(listMerge[i].strAutoGenComment))
                {
                    e.strAutoGenComment += " --- " + listMerge[i].strAutoGenComment;
                }
                // Every rule after the first is returned for removal, whether or not it adds a new
                // address.
                ListReturn.Add(listMerge[i]); 
                foreach(string srcAddr in listMerge[i].listSrcAddr)
                {
                    // Contains keeps the union free of repeats: sources a, b merged with a, c give
                    // a, b, c, in that order.
                    if (!e.listSrcAddr.Contains(srcAddr))
                    {
                        e.listSrcAddr.Add(srcAddr);
                    }
                }
            }

            // The exact lower-case string all absorbs every other source, so a, all, b becomes
            // just all.
            if (e.listSrcAddr.Contains("all"))
            {
                e.listSrcAddr.Clear();
                e.listSrcAddr.Add("all");
            }

            List<string> tmpList = new List<string>();
            // PickGroupObject returns the sources treated as groups. The block below drops any
            // source that is already contained, directly or through nested groups, in one of them,
            // so the merged rule does not list an address twice.
            List<string> pickList = PickGroupObject(e.listSrcAddr);
            if (pickList.Count > 0)
            {
                
                foreach (string addr in e.listSrcAddr)
                {
                    if (CheckGroupMember(addr, pickList))
                    {
                        tmpList.Add(addr);
                    }
                }
                if (tmpList.Count > 0)
                {
                    // Example: sources G, h1, h2 with h1 a member of G give tmpList h1, and after
                    // ListSubtract takes h1 out the sources become G, h2.
                    List<string> subList = TuningUtil.ListSubtract(e.listSrcAddr, tmpList);
                    // If the subtraction would leave nothing, the unpruned union is kept, so the
                    // merged rule never ends up without a source.
                    if (subList.Count > 0)
                    {
                        e.listSrcAddr = subList;
                    }
                }
                
            }


            // Only the absorbed rules are returned; e itself is not in this list.
            return ListReturn;
        }
        //排除destination snat與 pool snat部分
        public bool OptimizeRule1_ComparePolicy(PolicyOrg policy1, PolicyOrg policy2)
        {

            // Decides whether two NAT rules can become one rule with merged sources. Interfaces,
            // destination addresses and services must match per ListEqual; sources are left out
            // because they are what gets merged. Pools must be both null, or both present and
            // equal. One null and one non-null pool list gives false.
            if (policy1.listPoolName == null && policy2.listPoolName == null)
            {
                //SNAT           
            //判斷兩個是否完全一樣
                bool SrcIntfCheck = TuningUtil.ListEqual(policy1.listSrcIntf, policy2.listSrcIntf);
                bool DstIntfCheck = TuningUtil.ListEqual(policy1.listDstIntf, policy2.listDstIntf);
                bool DstAddrCheck = TuningUtil.ListEqual(policy1.listDstAddr, policy2.listDstAddr);
                bool ServiceCheck = TuningUtil.ListEqual(policy1.listService, policy2.listService);

                if (SrcIntfCheck)
                {
                    if (DstIntfCheck)
                    {
                        if (DstAddrCheck)
                        {
                            if (ServiceCheck)
                            {
                                return true;
                            }
                        }
                    }
                }
            
            }
            else if (policy1.listPoolName != null && policy2.listPoolName != null)
            {
                //Destination SNAT
                bool Pool = TuningUtil.ListEqual(policy1.listPoolName, policy2.listPoolName);
                // Unequal pools end the test here, before the other four lists are compared.
                if (Pool)
                {
                    bool SrcIntfCheck = TuningUtil.ListEqual(policy1.listSrcIntf, policy2.listSrcIntf);
                    bool DstIntfCheck = TuningUtil.ListEqual(policy1.listDstIntf, policy2.listDstIntf);
                    bool DstAddrCheck = TuningUtil.ListEqual(policy1.listDstAddr, policy2.listDstAddr);
                    bool ServiceCheck = TuningUtil.ListEqual(policy1.listService, policy2.listService);

                    if (SrcIntfCheck)
                    {
                        if (DstIntfCheck)
                        {
                            if (DstAddrCheck)
                            {
                                if (ServiceCheck)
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
        /// Merges runs of adjacent NAT rules whose non-source fields match the run's first rule.
        /// The first rule keeps the union of sources and the rest are removed.
        /// </summary>
        public bool OptimizePolicy_Rule1()
        {
            List<PolicyOrg> RemoveList = new List<PolicyOrg>();

            //開始比對
            for (int outer = 0; outer < listPolicy.Count; outer++)
            {
                PolicyOrg policy1 = listPolicy[outer];
                // Firewall rules and rules of any unrecognised kind never start a run.
                if (!IsNatPolicy(policy1.strOriginal))
                    continue;
                List<PolicyOrg> MergeList = new List<PolicyOrg>();

                MergeList.Add(policy1);

                for (int inner = outer + 1; inner < listPolicy.Count; inner++)
                {
                    PolicyOrg policy2 = listPolicy[inner];

                    // A run is flushed only when it holds at least two rules; a lone rule needs no
                    // merge.
                    if (!IsNatPolicy(policy2.strOriginal))
                    {
                        if (MergeList.Count <= 1)
                            break;

                        List<PolicyOrg> NewList = OptimizeRule1_MergePolicySource(MergeList);
                        RemoveList.AddRange(NewList);
                        break;
                    }
                    // Each candidate is compared with policy1, the run's first rule, not with the
                    // previous candidate. So A, B, C merge only if B and C each match A.
                    bool checkMerge = OptimizeRule1_ComparePolicy(policy1, policy2);
                    if (checkMerge)
                    {
                        MergeList.Add(policy2);
                        // Bumping outer stops the outer loop from starting a new run at an
                        // absorbed rule. Trace: NAT rules at 0, 1 and 2, where 1 matches 0 and 2
                        // does not. Here outer goes from 0 to 1; the run is flushed at inner 2;
                        // then the loop's own ++ resumes at 2, the rule that broke the run.
                        outer++;
                        // A run that reaches the end of listPolicy has no later rule to trigger a
                        // flush, so it is flushed here. outer then sits at Count - 1 and the outer
                        // loop stops.
                        if (inner == listPolicy.Count - 1)
                        {
                            List<PolicyOrg> NewList = OptimizeRule1_MergePolicySource(MergeList);
                            RemoveList.AddRange(NewList);
                        }
                    }
                    else
                    {
                        if (MergeList.Count <= 1)
                            break;

                        List<PolicyOrg> NewList = OptimizeRule1_MergePolicySource(MergeList);
                        RemoveList.AddRange(NewList);
                        break;
                    }


                }

            } //end of for out
            // Removal waits until the scan ends so the indices used above stay valid. List.Remove
            // drops the first entry equal to each queued rule.
            if (RemoveList.Count > 0)
            {
                foreach (var removepolicy in RemoveList)
                {
                    listPolicy.Remove(removepolicy);
                }
            }
            return true;

        }

        #endregion
        #region OptimizePolicy_Rule2 function

        /// <summary>
        /// Keeps the names for which GC.CheckPKConstrain is false. CheckGroupMember then fetches
        /// each kept name with GC.GetValueByPK as an AddressGroup, so these are the names treated
        /// as groups. The order follows listAddress, and duplicates are kept.
        /// </summary>
        public List<string> PickGroupObject(List<string> listAddress)
        {
            List<string> listGroup = new List<string>();
            foreach (string strAddress in listAddress)
            {
                if (!natBase._FWAddressCollections.GC.CheckPKConstrain(strAddress))
                {
                    listGroup.Add(strAddress);
                }
            }
            return listGroup;
        }

        /// <summary>
        /// Searches the given groups depth first. A direct member returns true; otherwise the
        /// group's own member groups are searched the same way. Example: G holds H and H holds h1;
        /// CheckGroupMember(h1, [G]) misses in G, picks H from G's members, and finds h1 there.
        /// </summary>
        public bool CheckGroupMember(string strAddr, List<string> listGrpAddr)
        {
            foreach (string strGrpAddr in listGrpAddr)
            {
                AddressGroup valueAddressGroup = natBase._FWAddressCollections.GC.GetValueByPK(strGrpAddr);

                if (valueAddressGroup.HasMember(strAddr))
                    return true;
                // Only members that are themselves groups are followed, so plain addresses inside
                // a group end the descent.
                List<string> nestedList = PickGroupObject(valueAddressGroup.MemberList);   
                if (nestedList.Count > 0 && CheckGroupMember(strAddr, nestedList))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Destination counterpart of OptimizeRule1_MergePolicySource. It unions listDstAddr into
        /// listMerge[0], collapses the union to all when that string is present, removes
        /// destinations already inside a listed group, and returns the absorbed rules.
        /// </summary>
        public List<PolicyOrg> OptimizeRule2_MergePolicyDestination(List<PolicyOrg> listMerge)
        {
            List<PolicyOrg> ListReturn = new List<PolicyOrg>();
            PolicyOrg e = new PolicyOrg();
            // As in rule 1, e is the kept rule itself, so the union is written straight into
            // listPolicy's entry.
            e = listMerge[0];

            for (int i = 1; i < listMerge.Count(); i++)
            {
                if (!string.IsNullOrEmpty(listMerge[i].strAutoGenComment) && !e.strAutoGenComment.Equals(listMerge[i].strAutoGenComment))
                {
                    e.strAutoGenComment += " --- " + listMerge[i].strAutoGenComment;
                }
                ListReturn.Add(listMerge[i]); 
                foreach(string dstaddr in listMerge[i].listDstAddr)
                {
                    if (!e.listDstAddr.Contains(dstaddr))
                    {
                        e.listDstAddr.Add(dstaddr);
                    }
                }
            }

            // The destination catch-all is the same lower-case all as for sources. For example,
            // d1, all becomes all.
            if (e.listDstAddr.Contains("all"))
            {
                e.listDstAddr.Clear();
                e.listDstAddr.Add("all");
            }

            List<string> tmpList = new List<string>();
            List<string> pickList = PickGroupObject(e.listDstAddr);
            if (pickList.Count > 0)
            {
                foreach (string addr in e.listDstAddr)
                {
                    if (CheckGroupMember(addr, pickList))
                    {
                        tmpList.Add(addr);
                    }
                }
                // An empty pruning result keeps the unpruned union, so the kept rule never loses
                // every destination.
                if (tmpList.Count > 0)
                {
                    List<string> subList = TuningUtil.ListSubtract(e.listDstAddr, tmpList);
                    if (subList.Count > 0)
                    {
                        e.listDstAddr = subList;
                    }
                }
            }

            return ListReturn;
        }
        //排除destination snat與 pool snat部分
        public bool OptimizeRule2_ComparePolicy(PolicyOrg policy1, PolicyOrg policy2)
        {

            // Rule 2 match: interfaces, source addresses and services must be equal, and
            // destinations are ignored because they are merged. Pools are handled as in rule 1.
            if (policy1.listPoolName == null && policy2.listPoolName == null)
            {
                //SNAT           
                //判斷兩個是否完全一樣
                bool SrcIntfCheck = TuningUtil.ListEqual(policy1.listSrcIntf, policy2.listSrcIntf);
                bool DstIntfCheck = TuningUtil.ListEqual(policy1.listDstIntf, policy2.listDstIntf);
                bool SrcAddrCheck = TuningUtil.ListEqual(policy1.listSrcAddr, policy2.listSrcAddr);
                bool ServiceCheck = TuningUtil.ListEqual(policy1.listService, policy2.listService);

                if (SrcIntfCheck)
                {
                    if (DstIntfCheck)
                    {
                        if (SrcAddrCheck)
                        {
                            if (ServiceCheck)
                            {
                                return true;
                            }
                        }
                    }
                }
            
            }
            else if (policy1.listPoolName != null && policy2.listPoolName != null)
            {
                //Destination SNAT
                bool Pool = TuningUtil.ListEqual(policy1.listPoolName, policy2.listPoolName);
                if (Pool)
                {
                    //判斷兩個是否完全一樣
                    bool SrcIntfCheck = TuningUtil.ListEqual(policy1.listSrcIntf, policy2.listSrcIntf);
                    bool DstIntfCheck = TuningUtil.ListEqual(policy1.listDstIntf, policy2.listDstIntf);
                    bool SrcAddrCheck = TuningUtil.ListEqual(policy1.listSrcAddr, policy2.listSrcAddr);
                    bool ServiceCheck = TuningUtil.ListEqual(policy1.listService, policy2.listService);
                    if (SrcIntfCheck)
                    {
                        if (DstIntfCheck)
                        {
                            if (SrcAddrCheck)
                            {
                                if (ServiceCheck)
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
        /// Same run walk as OptimizePolicy_Rule1, folding destinations instead of sources. Because
        /// each pass edits listPolicy in place, a rule merged by source in rule 1 can merge again
        /// here with neighbours that now share its sources.
        /// </summary>
        public bool OptimizePolicy_Rule2()
        {
            List<PolicyOrg> RemoveList = new List<PolicyOrg>();

            //開始比對
            for (int outer = 0; outer < listPolicy.Count; outer++)
            {
                PolicyOrg policy1 = listPolicy[outer];
                if (!IsNatPolicy(policy1.strOriginal))
                    continue;
                List<PolicyOrg> MergeList = new List<PolicyOrg>();

                MergeList.Add(policy1);

                for (int inner = outer + 1; inner < listPolicy.Count; inner++)
                {
                    PolicyOrg policy2 = listPolicy[inner];
                    if (!IsNatPolicy(policy2.strOriginal))
                    {
                        // A non-NAT rule right after a lone NAT rule ends the search with nothing
                        // to merge.
                        if (MergeList.Count <= 1)
                            break;

                        List<PolicyOrg> NewList = OptimizeRule2_MergePolicyDestination(MergeList);
                        RemoveList.AddRange(NewList);
                        break;
                    }
                    bool checkMerge = OptimizeRule2_ComparePolicy(policy1, policy2);
                    if (checkMerge)
                    {
                        MergeList.Add(policy2);
                        // Same skip of absorbed rules as in rule 1; it keeps outer one step behind
                        // the next rule to examine.
                        outer++;
                        if (inner == listPolicy.Count - 1)
                        {
                            List<PolicyOrg> NewList = OptimizeRule2_MergePolicyDestination(MergeList);
                            RemoveList.AddRange(NewList);
                        }
                    }
                    else
                    {
                        if (MergeList.Count <= 1)
                            break;

                        List<PolicyOrg> NewList = OptimizeRule2_MergePolicyDestination(MergeList);
                        RemoveList.AddRange(NewList);
                        break;
                    }


                }

            } //end of for out
            if (RemoveList.Count > 0)
            {
                foreach (var removepolicy in RemoveList)
                {
                    listPolicy.Remove(removepolicy);
                }
            }
            return true;

        }

        #endregion

        #region OptimizePolicy_Rule3 function

        /// <summary>
        /// Folds the services of later rules into listMerge[0] and returns those later rules.
        /// Unlike rules 1 and 2 it does no group pruning. The catch-all it collapses to is the
        /// exact upper-case string ALL, not the address catch-all all.
        /// </summary>
        public List<PolicyOrg> OptimizeRule3_MergePolicyService(List<PolicyOrg> listMerge)
        {
            List<PolicyOrg> ListReturn = new List<PolicyOrg>();
            PolicyOrg e = new PolicyOrg();
            e = listMerge[0];

            for (int i = 1; i < listMerge.Count(); i++)
            {
                if (!String.IsNullOrEmpty(listMerge[i].strAutoGenComment) && !e.strAutoGenComment.Equals(listMerge[i].strAutoGenComment))
                {
                    e.strAutoGenComment += " --- " + listMerge[i].strAutoGenComment;
                }
                ListReturn.Add(listMerge[i]);
                foreach(string service in listMerge[i].listService)
                {
                    if(!e.listService.Contains(service))
                    e.listService.Add(service);
                }
                
            }
            // Example: http, ALL, dns becomes ALL; a lower-case all here is kept as an ordinary
            // service name.
            if (e.listService.Contains("ALL"))
            {
                e.listService.Clear();
                e.listService.Add("ALL");
            }
            return ListReturn;
        }
        
        //排除destination snat與 pool snat部分
        public bool OptimizeRule3_ComparePolicy(PolicyOrg policy1, PolicyOrg policy2)
        {

            // Rule 3 match: interfaces and both address lists must be equal; services are left out
            // because they are merged. Pools are handled as in rule 1.
            if (policy1.listPoolName == null && policy2.listPoolName == null)
            {
                //SNAT           
                //判斷兩個是否完全一樣
                bool SrcIntfCheck = TuningUtil.ListEqual(policy1.listSrcIntf, policy2.listSrcIntf);
                bool DstIntfCheck = TuningUtil.ListEqual(policy1.listDstIntf, policy2.listDstIntf);
                bool SrcAddrCheck = TuningUtil.ListEqual(policy1.listSrcAddr, policy2.listSrcAddr);
                bool DstAddrCheck = TuningUtil.ListEqual(policy1.listDstAddr, policy2.listDstAddr);
                if (SrcIntfCheck)
                {
                    if (DstIntfCheck)
                    {
                        if (SrcAddrCheck)
                        {
                            if (DstAddrCheck)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            else if (policy1.listPoolName != null && policy2.listPoolName != null)
            {
                //Destination SNAT
                bool Pool = TuningUtil.ListEqual(policy1.listPoolName, policy2.listPoolName);
                if (Pool)
                {
                    //判斷兩個是否完全一樣
                    bool SrcIntfCheck = TuningUtil.ListEqual(policy1.listSrcIntf, policy2.listSrcIntf);
                    bool DstIntfCheck = TuningUtil.ListEqual(policy1.listDstIntf, policy2.listDstIntf);
                    bool SrcAddrCheck = TuningUtil.ListEqual(policy1.listSrcAddr, policy2.listSrcAddr);
                    bool DstAddrCheck = TuningUtil.ListEqual(policy1.listDstAddr, policy2.listDstAddr);
                    if (SrcIntfCheck)
                    {
                        if (DstIntfCheck)
                        {
                            if (SrcAddrCheck)
                            {
                                if (DstAddrCheck)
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
        /// Third run walk, merging services; run handling, the outer skip and the end-of-list flush
        /// work as in rule 1.
        /// </summary>
        public bool OptimizePolicy_Rule3()
        {
            List<PolicyOrg> RemoveList = new List<PolicyOrg>();

            //開始比對
            for (int outer = 0; outer < listPolicy.Count; outer++)
            {
                PolicyOrg policy1 = listPolicy[outer];
                if (!IsNatPolicy(policy1.strOriginal))
                    continue;
                List<PolicyOrg> MergeList = new List<PolicyOrg>();

                MergeList.Add(policy1);

                for (int inner = outer + 1; inner < listPolicy.Count; inner++)
                {
                    PolicyOrg policy2 = listPolicy[inner];

                    if (!IsNatPolicy(policy2.strOriginal))
                    {
                        if (MergeList.Count <= 1)
                            break;

                        List<PolicyOrg> NewList = OptimizeRule3_MergePolicyService(MergeList);
                        RemoveList.AddRange(NewList);
                        break;
                    }
                    bool checkMerge = OptimizeRule3_ComparePolicy(policy1, policy2);
                    if (checkMerge)
                    {
                        MergeList.Add(policy2);
                        outer++;
                        if (inner == listPolicy.Count - 1)
                        {
                            List<PolicyOrg> NewList = OptimizeRule3_MergePolicyService(MergeList);
                            RemoveList.AddRange(NewList);
                        }
                    }
                    else
                    {
                        if (MergeList.Count <= 1)
                            break;

                        List<PolicyOrg> NewList = OptimizeRule3_MergePolicyService(MergeList);
                        RemoveList.AddRange(NewList);
                        break;
                    }


                }

            } //end of for out
            if (RemoveList.Count > 0)
            {
                foreach (var removepolicy in RemoveList)
                {
                    listPolicy.Remove(removepolicy);
                }
            }
            return true;

        }

        #endregion

        #region OptimizePolicy_Rule4 function
        /// <summary>
        /// Moves the NAT behaviour onto the firewall rule: its NAT type, its pool list when it has
        /// one, and its comment, which replaces the firewall rule's comment. Returns the same
        /// firewall object it was given.
        /// </summary>
        public PolicyOrg OptimizeRule4_MergePolicy(PolicyOrg FirewallPolicy, PolicyOrg NatPolicy)
        {
            FirewallPolicy.nNATType = NatPolicy.nNATType;
            // A null NAT pool leaves the firewall rule's pool as it was. Otherwise the firewall
            // rule is given the NAT rule's list object, so both rules refer to one pool list.
            if (NatPolicy.listPoolName != null)
            {
                FirewallPolicy.listPoolName = new List<string>();
                FirewallPolicy.listPoolName = NatPolicy.listPoolName;
            }
            FirewallPolicy.strAutoGenComment = NatPolicy.strAutoGenComment;
            return FirewallPolicy;
        }

        /// <summary>
        /// Full match for absorbing a NAT rule into a firewall rule. Interfaces, services and
        /// destination names must match per ListEqual, and sources are compared after flattening.
        /// Example: firewall source G against NAT sources h1, h2 matches if FlatAddress expands G
        /// to h1, h2 and each host to itself.
        /// </summary>
        public bool OptimizeRule4_ComparePolicy(PolicyOrg FirewallPolicy, PolicyOrg NatPolicy)
        {
            //判斷兩個是否完全一樣
            bool SrcIntfCheck = TuningUtil.ListEqual(FirewallPolicy.listSrcIntf, NatPolicy.listSrcIntf);
            bool DstIntfCheck = TuningUtil.ListEqual(FirewallPolicy.listDstIntf, NatPolicy.listDstIntf);
            bool ServiceCheck = TuningUtil.ListEqual(FirewallPolicy.listService, NatPolicy.listService);
            bool DstAddrCheck = TuningUtil.ListEqual(FirewallPolicy.listDstAddr, NatPolicy.listDstAddr);

            if (SrcIntfCheck)
            {
                if (DstIntfCheck)
                {
                    if (DstAddrCheck)
                    {
                        if (ServiceCheck)
                        {
                            List<string> SrcListAddress1 = new List<string>();
                            foreach (string item in FirewallPolicy.listSrcAddr)
                            {
                                List<string> tmpList = natBase._FWAddressCollections.FlatAddress(item);
                                SrcListAddress1.AddRange(tmpList);
                            }

                            List<string> SrcListAddress2 = new List<string>();
                            foreach (string item in NatPolicy.listSrcAddr)
                            {
                                List<string> tmpList = natBase._FWAddressCollections.FlatAddress(item);
                                SrcListAddress2.AddRange(tmpList);
                            }

                            // Sources that flatten to nothing on either side never match, even
                            // when both sides are empty.
                            if (SrcListAddress1.Count == 0 || SrcListAddress2.Count == 0)
                                return false;

                            bool SrcAddrCheck = TuningUtil.ListEqual(SrcListAddress1, SrcListAddress2);
                            if (SrcAddrCheck)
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
        /// Looser test used when the full match fails: only interfaces and flattened sources count,
        /// and services and destinations are ignored. A true result makes Rule 4 give the NAT rule
        /// the firewall's source list, without removing anything.
        /// </summary>
        public bool OptimizeRule4_ComparePolicySourceEqual(PolicyOrg FirewallPolicy, PolicyOrg NatPolicy)
        {
            //判斷兩個是否完全一樣
            bool SrcIntfCheck = TuningUtil.ListEqual(FirewallPolicy.listSrcIntf, NatPolicy.listSrcIntf);
            bool DstIntfCheck = TuningUtil.ListEqual(FirewallPolicy.listDstIntf, NatPolicy.listDstIntf);

            if (SrcIntfCheck)
            {
                if (DstIntfCheck)
                {
                    List<string> SrcListAddress1 = new List<string>();
                    foreach (string item in FirewallPolicy.listSrcAddr)
                    {
                        List<string> tmpList = natBase._FWAddressCollections.FlatAddress(item);
                        SrcListAddress1.AddRange(tmpList);
                    }

                    List<string> SrcListAddress2 = new List<string>();
                    foreach (string item in NatPolicy.listSrcAddr)
                    {
                        List<string> tmpList = natBase._FWAddressCollections.FlatAddress(item);
                        SrcListAddress2.AddRange(tmpList);
                    }

                    if (SrcListAddress1.Count == 0 || SrcListAddress2.Count == 0)
                        return false;

                    bool SrcAddrCheck = TuningUtil.ListEqual(SrcListAddress1, SrcListAddress2);
                    if (SrcAddrCheck)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// True when interfaces match and the firewall's flattened sources cover every flattened
        /// NAT source; the overlap must be as long as the NAT side. Example: firewall h1, h2, h3
        /// against NAT h1, h3 gives an overlap of two and true, while NAT h1, h4 fails.
        /// </summary>
        public bool OptimizeRule4_ComparePolicySourceContain(PolicyOrg FirewallPolicy, PolicyOrg NatPolicy)
        {
            //判斷兩個是否完全一樣
            bool SrcIntfCheck = TuningUtil.ListEqual(FirewallPolicy.listSrcIntf, NatPolicy.listSrcIntf);
            bool DstIntfCheck = TuningUtil.ListEqual(FirewallPolicy.listDstIntf, NatPolicy.listDstIntf);

            if (SrcIntfCheck)
            {
                if (DstIntfCheck)
                {
                    List<string> SrcListAddress1 = new List<string>();
                    foreach (string item in FirewallPolicy.listSrcAddr)
                    {
                        List<string> tmpList = natBase._FWAddressCollections.FlatAddress(item);
                        SrcListAddress1.AddRange(tmpList);
                    }

                    List<string> SrcListAddress2 = new List<string>();
                    foreach (string item in NatPolicy.listSrcAddr)
                    {
                        List<string> tmpList = natBase._FWAddressCollections.FlatAddress(item);
                        SrcListAddress2.AddRange(tmpList);
                    }
                    if (SrcListAddress1.Count == 0 || SrcListAddress2.Count == 0)
                        return false;

                    //先拿firewall與 nat address(not group name)的overlap list
                    List<string> Over = TuningUtil.GetListNameOverlap(SrcListAddress1, SrcListAddress2);
                    //count 要一樣 還有其中一個比數等於1 or 全部都有overlap
                    if (Over.Count == SrcListAddress2.Count)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Rewrites NatPolicy.listSrcAddr so members that make up a whole firewall source object
        /// are replaced by that object's name. Each firewall source is flattened and checked
        /// against the NAT rule's raw names, not flattened ones. Example: firewall source G
        /// expanding to h1, h2 and NAT sources h1, h2, h3 leave NAT sources h3, G. The returned
        /// list is created empty and never filled.
        /// </summary>
        public List<string> OptimizeRule4_PolicySourceOptimize(PolicyOrg FirewallPolicy, PolicyOrg NatPolicy)
        {
            List<string> returnList;
            List<string> OverList = new List<string>();
            List<string> ListFirewallPolicySelectAddr = new List<string>();
            List<string> ListDstAddr = new List<string>();
            List<string> ListOverAddr = new List<string>();

            // The dictionary is keyed by firewall source name, so a name listed twice in
            // FirewallPolicy.listSrcAddr makes Add throw. Names that flatten to nothing are left
            // out.
            Dictionary<string, List<string>> dit = new Dictionary<string, List<string>>();

            //取得Nat policy dstaddr的 address object與 dstaddr list 內所有成員
            foreach (string item in FirewallPolicy.listSrcAddr)
            {
                List<string> tmpList = natBase._FWAddressCollections.FlatAddress(item);
                if (tmpList.Count > 0)
                {
                    ListOverAddr.AddRange(tmpList);
                    dit.Add(item, tmpList);
                }
            }

            //取得比對第二次的overlap list
            foreach (KeyValuePair<string, List<string>> oitem in dit)
            {
                List<string> tmpList = oitem.Value; // tmpList 內為所有member

                returnList = TuningUtil.GetListNameOverlap(tmpList, NatPolicy.listSrcAddr);

                // A firewall object is chosen only if all of its members appear in the NAT list; a
                // partial overlap leaves both its members and its name untouched.
                if (returnList.Count == tmpList.Count)
                {
                    OverList.AddRange(returnList);
                    ListFirewallPolicySelectAddr.Add(oitem.Key);
                }

            }
            // If no object qualified, the NAT list is left as it is.
            if (OverList.Count > 0)
            {
                //Nat policy移除所有重複目的位置
                foreach (string removeDstIP in OverList)
                {
                    // Remove takes out one matching entry per call, so a member collected twice,
                    // for instance from two chosen objects, is removed twice.
                    NatPolicy.listSrcAddr.Remove(removeDstIP);
                }
                //將同一資料加入Firewall policy address
                NatPolicy.listSrcAddr.AddRange(ListFirewallPolicySelectAddr);
            }
            // The caller reads the result from NatPolicy, not from this return value.
            return ListDstAddr;
        }

        /// <summary>
        /// Pairs each NAT rule with the first firewall rule after it and tries three outcomes in
        /// order. The NAT rule is either absorbed into the firewall rule, given the firewall's
        /// source list, or has its sources rewritten with the firewall's object names.
        /// </summary>
        public bool OptimizePolicy_Rule4()
        {
            List<PolicyOrg> RemoveList = new List<PolicyOrg>();

            for (int out_layer = 0; out_layer < listPolicy.Count; out_layer++)
            {
                PolicyOrg InputNatPolicy = listPolicy[out_layer];

                if (!IsNatPolicy(InputNatPolicy.strOriginal))
                    continue;

                for (int in_layer = out_layer + 1; in_layer < listPolicy.Count; in_layer++)
                {
                    PolicyOrg InputFirewallPolicy = listPolicy[in_layer];

                    // Later NAT rules are stepped over here, so several NAT rules in a row all
                    // pair with the same following firewall rule.
                    if (!IsFirewallPolicy(InputFirewallPolicy.strOriginal))
                        continue;

                    List<string> OverList;
                    //先做第一次的overlap check
                    OverList = TuningUtil.GetListNameOverlap(InputNatPolicy.listSrcAddr, InputFirewallPolicy.listSrcAddr);
                    // When the NAT rule lists exactly the firewall's source names, the NAT rule takes
                    // the firewall's list object itself. Later edits to one list then show in
                    // both.
                    if (OverList.Count == InputFirewallPolicy.listSrcAddr.Count && OverList.Count == InputNatPolicy.listSrcAddr.Count)
                    {
                        InputNatPolicy.listSrcAddr = InputFirewallPolicy.listSrcAddr;
                    }

                    // The full match is tried first because it is the only outcome that removes
                    // the NAT rule.
                    bool checkMerge = OptimizeRule4_ComparePolicy(InputFirewallPolicy, InputNatPolicy);

                    if (checkMerge)
                    {
                        OptimizeRule4_MergePolicy(InputFirewallPolicy, InputNatPolicy);
                        // The absorbed NAT rule is only queued. A NAT rule that sits between it
                        // and the firewall rule has already been handled, and later NAT rules
                        // still see this one while scanning.
                        RemoveList.Add(InputNatPolicy);
                        break;
                    }

                    checkMerge = OptimizeRule4_ComparePolicySourceEqual(InputFirewallPolicy, InputNatPolicy);

                    if (checkMerge)
                    {
                        // Sources are equal after flattening, so the NAT rule takes the firewall's
                        // list object; from here on both rules edit the same list.
                        InputNatPolicy.listSrcAddr = InputFirewallPolicy.listSrcAddr;
                        break;
                    }

                    checkMerge = OptimizeRule4_ComparePolicySourceContain(InputFirewallPolicy, InputNatPolicy);
                    if (checkMerge)
                    {
                        // The NAT rule's sources are changed in place; the returned list is empty.
                        OptimizeRule4_PolicySourceOptimize(InputFirewallPolicy, InputNatPolicy);
                    }// the check source
                    // Only the first firewall rule is tried. If none of the three tests passes,
                    // nothing changes for this NAT rule.
                    break;
                } //end of in layer for
                //已經比對到NO. 1停止
            } //end of out layer for
            // Queued NAT rules are removed only after every pair has been examined, as in the
            // run-merging passes.
            if (RemoveList.Count > 0)
            {
                foreach (var removepolicy in RemoveList)
                {
                    listPolicy.Remove(removepolicy);
                }
            }

            return true;

        }

        #endregion

        #region OptimizePolicy_Rule5 function
        /// <summary>
        /// Same transfer as OptimizeRule4_MergePolicy, used when the destination side matches: NAT
        /// type, pool list when present, and comment move onto the firewall rule.
        /// </summary>
        public PolicyOrg OptimizeRule5_MergePolicy(PolicyOrg FirewallPolicy, PolicyOrg NatPolicy)
        {
            FirewallPolicy.nNATType = NatPolicy.nNATType;
            if (NatPolicy.listPoolName != null)
            {
                FirewallPolicy.listPoolName = new List<string>();
                FirewallPolicy.listPoolName = NatPolicy.listPoolName;
            }  
            FirewallPolicy.strAutoGenComment = NatPolicy.strAutoGenComment;
            return FirewallPolicy;
        }
        
        /// <summary>
        /// Destination version of the full match. Interfaces, source names and services must be
        /// equal per ListEqual; destinations are compared after flattening, and empty flattening on
        /// either side fails.
        /// </summary>
        public bool OptimizeRule5_ComparePolicy(PolicyOrg FirewallPolicy, PolicyOrg NatPolicy)
        {
            //判斷兩個是否完全一樣
            bool SrcIntfCheck = TuningUtil.ListEqual(FirewallPolicy.listSrcIntf, NatPolicy.listSrcIntf);
            bool DstIntfCheck = TuningUtil.ListEqual(FirewallPolicy.listDstIntf, NatPolicy.listDstIntf);
            bool SrcAddrCheck = TuningUtil.ListEqual(FirewallPolicy.listSrcAddr, NatPolicy.listSrcAddr);
            bool ServiceCheck = TuningUtil.ListEqual(FirewallPolicy.listService, NatPolicy.listService);

            if (SrcIntfCheck)
            {
                if (DstIntfCheck)
                {
                    if (SrcAddrCheck)
                    {
                        if (ServiceCheck)
                        {
                            List<string> DstListAddress1 = new List<string>();
                            foreach (string item in FirewallPolicy.listDstAddr)
                            {
                                List<string> tmpList = natBase._FWAddressCollections.FlatAddress(item);
                                DstListAddress1.AddRange(tmpList);
                            }

                            List<string> DstListAddress2 = new List<string>();
                            foreach (string item in NatPolicy.listDstAddr)
                            {
                                List<string> tmpList = natBase._FWAddressCollections.FlatAddress(item);
                                DstListAddress2.AddRange(tmpList);
                            }

                            if (DstListAddress1.Count == 0 || DstListAddress2.Count == 0)
                                return false;


                            bool DstIPCheck = TuningUtil.ListEqual(DstListAddress1, DstListAddress2);
                            if (DstIPCheck)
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
        /// Loose destination test: only interfaces and flattened destinations are compared, and
        /// sources and services are ignored.
        /// </summary>
        public bool OptimizeRule5_ComparePolicyDestinationEqual(PolicyOrg FirewallPolicy, PolicyOrg NatPolicy)
        {
            //判斷兩個是否完全一樣
            bool SrcIntfCheck = TuningUtil.ListEqual(FirewallPolicy.listSrcIntf, NatPolicy.listSrcIntf);
            bool DstIntfCheck = TuningUtil.ListEqual(FirewallPolicy.listDstIntf, NatPolicy.listDstIntf);
            if (SrcIntfCheck)
            {
                if (DstIntfCheck)
                {
                    List<string> DstListAddress1 = new List<string>();
                    foreach (string item in FirewallPolicy.listDstAddr)
                    {
                        List<string> tmpList = natBase._FWAddressCollections.FlatAddress(item);
                        DstListAddress1.AddRange(tmpList);
                    }

                    List<string> DstListAddress2 = new List<string>();
                    foreach (string item in NatPolicy.listDstAddr)
                    {
                        List<string> tmpList = natBase._FWAddressCollections.FlatAddress(item);
                        DstListAddress2.AddRange(tmpList);
                    }
                    if (DstListAddress2.Count == 0 || DstListAddress1.Count == 0)
                        return false;
                    //addtional check for destination address 
                    //where firewall rule dstaddr include group nat rule dstaddr zz
                    bool DstIPCheck = TuningUtil.ListEqual(DstListAddress1, DstListAddress2);
                    if (DstIPCheck)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// True when interfaces match and the flattened firewall destinations include every
        /// flattened NAT destination. The overlap length must equal the NAT side's flattened
        /// length.
        /// </summary>
        public bool OptimizeRule5_ComparePolicyDestinationContain(PolicyOrg FirewallPolicy, PolicyOrg NatPolicy)
        {
            //判斷兩個是否完全一樣
            bool SrcIntfCheck = TuningUtil.ListEqual(FirewallPolicy.listSrcIntf, NatPolicy.listSrcIntf);
            bool DstIntfCheck = TuningUtil.ListEqual(FirewallPolicy.listDstIntf, NatPolicy.listDstIntf);
            if (SrcIntfCheck)
            {
                if (DstIntfCheck)
                {
                    List<string> DstListAddress1 = new List<string>();
                    foreach (string item in FirewallPolicy.listDstAddr)
                    {
                        List<string> tmpList = natBase._FWAddressCollections.FlatAddress(item);
                        DstListAddress1.AddRange(tmpList);
                    }

                    List<string> DstListAddress2 = new List<string>();
                    foreach (string item in NatPolicy.listDstAddr)
                    {
                        List<string> tmpList = natBase._FWAddressCollections.FlatAddress(item);
                        DstListAddress2.AddRange(tmpList);
                    }
                    if (DstListAddress2.Count == 0 || DstListAddress1.Count == 0)
                        return false;

                    //先拿firewall與 nat address(not group name)的overlap list
                    List<string> Over = TuningUtil.GetListNameOverlap(DstListAddress1, DstListAddress2);
                    //count 要一樣 還有其中一個比數等於1 or 全部都有overlap
                    if (Over.Count == DstListAddress2.Count)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Destination counterpart of OptimizeRule4_PolicySourceOptimize with one addition. For a
        /// destination-NAT rule, each chosen firewall object that GC treats as a group is also
        /// registered in natBase as a VIP group. The change lands in NatPolicy.listDstAddr, and the
        /// returned list stays empty.
        /// </summary>
        public List<string> OptimizeRule5_PolicyDestinationOptimize(PolicyOrg FirewallPolicy, PolicyOrg NatPolicy)
        {
            List<string> returnList;
            List<string> OverList = new List<string>();
            List<string> ListFirewallPolicySelectAddr = new List<string>();
            List<string> ListDstAddr = new List<string>();
            List<string> ListOverAddr = new List<string>();

            Dictionary<string, List<string>> dit = new Dictionary<string, List<string>>();

            //取得Nat policy dstaddr的 address object與 dstaddr list 內所有成員
            foreach (string item in FirewallPolicy.listDstAddr)
            {
                List<string> tmpList = natBase._FWAddressCollections.FlatAddress(item);
                if (tmpList.Count > 0)
                {
                    ListOverAddr.AddRange(tmpList);
                    dit.Add(item, tmpList);
                }
            }

            //取得比對第二次的overlap list
            foreach (KeyValuePair<string, List<string>> oitem in dit)
            {
                List<string> tmpList = oitem.Value; // tmpList 內為所有member

                returnList = TuningUtil.GetListNameOverlap(tmpList, NatPolicy.listDstAddr);

                if (returnList.Count == tmpList.Count)
                {
                    OverList.AddRange(returnList);
                    ListFirewallPolicySelectAddr.Add(oitem.Key);
                    // The VIP group is named after the firewall object and holds the overlap list.
                    // Example: group G of h1, h2 against NAT destinations h1, h2, h5 gives VIP
                    // group G with h1, h2, and NAT destinations h5, G.
                    if (NatPolicy.DstNATEnable && !natBase._FWAddressCollections.GC.CheckPKConstrain(oitem.Key))
                    {
                        VIPGroup newVIPGroup = new VIPGroup();
                        newVIPGroup.Name = oitem.Key;
                        newVIPGroup.MemberList = new List<string>();
                        newVIPGroup.MemberList = returnList;
                        natBase.InsertNatVIPGroup(newVIPGroup.Name, newVIPGroup);
                    }
                }

            }
            if (OverList.Count > 0)
            {
                //Nat policy移除所有重複目的位置
                foreach (string removeDstIP in OverList)
                {
                    NatPolicy.listDstAddr.Remove(removeDstIP);
                }
                //將同一資料加入Firewall policy address
                NatPolicy.listDstAddr.AddRange(ListFirewallPolicySelectAddr);
            }

            return ListDstAddr;
        }

        /// <summary>
        /// Destination counterpart of OptimizePolicy_Rule4, with the same pairing, order of tests
        /// and deferred removal. When the NAT rule has DstNATEnable, each of the two stronger
        /// outcomes first registers the groups among the firewall's destinations as VIP groups in
        /// natBase.
        /// </summary>
        public bool OptimizePolicy_Rule5()
        {
            List<PolicyOrg> RemoveList = new List<PolicyOrg>();

            for (int out_layer = 0; out_layer < listPolicy.Count; out_layer++)
            {
                PolicyOrg InputNatPolicy = listPolicy[out_layer];

                if (!IsNatPolicy(InputNatPolicy.strOriginal))
                    continue;

                for (int in_layer = out_layer + 1; in_layer < listPolicy.Count; in_layer++)
                {
                    PolicyOrg InputFirewallPolicy = listPolicy[in_layer];

                    // As in rule 4, other NAT rules are stepped over until the first firewall rule
                    // is found.
                    if (!IsFirewallPolicy(InputFirewallPolicy.strOriginal))
                        continue;

                    List<string> OverList;
                    //先做第一次的overlap check
                    OverList = TuningUtil.GetListNameOverlap(InputNatPolicy.listDstAddr, InputFirewallPolicy.listDstAddr);
                    // Same sharing step as rule 4, applied to destination lists: when the raw
                    // names agree in count on both sides, the NAT rule takes the firewall's list
                    // object.
                    if (OverList.Count == InputFirewallPolicy.listDstAddr.Count && OverList.Count == InputNatPolicy.listDstAddr.Count)
                    {
                        InputNatPolicy.listDstAddr = InputFirewallPolicy.listDstAddr;
                    }
                    bool checkMerge = OptimizeRule5_ComparePolicy(InputFirewallPolicy, InputNatPolicy);
                    if (checkMerge)
                    {
                        // Each firewall destination that GC treats as a group is registered under
                        // its own name with that group's member list before the NAT rule is merged
                        // away.
                        if (InputNatPolicy.DstNATEnable)
                        {
                            foreach (string addr in InputFirewallPolicy.listDstAddr)
                            {
                                if (!natBase._FWAddressCollections.GC.CheckPKConstrain(addr))
                                {
                                    VIPGroup dstNatVIPGroup = new VIPGroup();
                                    dstNatVIPGroup.Name = addr;
                                    dstNatVIPGroup.MemberList = new List<string>();
                                    dstNatVIPGroup.MemberList = natBase._FWAddressCollections.GC.GetValueByPK(addr).MemberList;
                                    natBase.InsertNatVIPGroup(dstNatVIPGroup.Name, dstNatVIPGroup);
                                }
                            }
                        }
                        OptimizeRule5_MergePolicy(InputFirewallPolicy, InputNatPolicy);
                        RemoveList.Add(InputNatPolicy);
                        break;
                    }

                    // Reached only when the full match failed; services and source names may
                    // differ here.
                    checkMerge = OptimizeRule5_ComparePolicyDestinationEqual(InputFirewallPolicy, InputNatPolicy);

                    if (checkMerge)
                    {
                        if (InputNatPolicy.DstNATEnable)
                        {
                            foreach (string addr in InputFirewallPolicy.listDstAddr)
                            {
                                if (!natBase._FWAddressCollections.GC.CheckPKConstrain(addr))
                                {
                                    VIPGroup dstNatVIPGroup = new VIPGroup();
                                    dstNatVIPGroup.Name = addr;
                                    dstNatVIPGroup.MemberList = new List<string>();
                                    dstNatVIPGroup.MemberList = natBase._FWAddressCollections.GC.GetValueByPK(addr).MemberList;
                                    natBase.InsertNatVIPGroup(dstNatVIPGroup.Name, dstNatVIPGroup);
                                }
                            }
                        }
                        // After any VIP groups are registered, the NAT rule takes the firewall's
                        // destination list object and stays in listPolicy.
                        InputNatPolicy.listDstAddr = InputFirewallPolicy.listDstAddr;
                        break;
                    }

                    checkMerge = OptimizeRule5_ComparePolicyDestinationContain(InputFirewallPolicy, InputNatPolicy);
                    if (checkMerge)
                    {
                        // May rewrite NAT destinations and add VIP groups; nothing is queued for
                        // removal on this path.
                        OptimizeRule5_PolicyDestinationOptimize(InputFirewallPolicy, InputNatPolicy);
                    }// the check source
                    break;
                } //end of in layer for
                //已經比對到NO. 1停止
            } //end of out layer for
            if (RemoveList.Count > 0)
            {
                foreach (var removepolicy in RemoveList)
                {
                    listPolicy.Remove(removepolicy);
                }
            }

            return true;

        }

        #endregion

        #region OptimizePolicy_Rule6/7 function


        /// <summary>
        /// Match for trimming a firewall rule's sources. Interfaces, destination names and services
        /// must be equal per ListEqual; sources are left out because the caller trims them.
        /// </summary>
        public bool OptimizeRule6_ComparePolicy(PolicyOrg FirewallPolicy, PolicyOrg NatPolicy)
        {
            //判斷兩個是否完全一樣
            bool SrcIntfCheck = TuningUtil.ListEqual(FirewallPolicy.listSrcIntf, NatPolicy.listSrcIntf);
            bool DstIntfCheck = TuningUtil.ListEqual(FirewallPolicy.listDstIntf, NatPolicy.listDstIntf);
            bool DstAddrCheck = TuningUtil.ListEqual(FirewallPolicy.listDstAddr, NatPolicy.listDstAddr);
            bool ServiceCheck = TuningUtil.ListEqual(FirewallPolicy.listService, NatPolicy.listService);
            if (SrcIntfCheck)
            {
                if (DstIntfCheck)
                {
                    if (DstAddrCheck)
                    {
                        if (ServiceCheck)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Computes the flattened firewall sources that the NAT sources do not cover. When both
        /// sides flatten to something, the NAT members are subtracted from the firewall members.
        /// Example: firewall G expanding to h1, h2 against NAT h2 gives h1. An empty flattening on
        /// either side gives an empty list.
        /// </summary>
        public List<string> OptimizeRule6_PolicySourceOptimize(List<string> listFirewallPolicySrcAddr, List<string> listNatSrcAddr)
        {
            List<string> listOverlapAddress = new List<string>();
            List<string> listAddress1 = new List<string>();
            foreach (string item in listFirewallPolicySrcAddr)
            {
                List<string> tmpList = natBase._FWAddressCollections.FlatAddress(item);
                listAddress1.AddRange(tmpList);
            }

            List<string> listAddress2 = new List<string>();
            foreach (string item in listNatSrcAddr)
            {
                List<string> tmpList = natBase._FWAddressCollections.FlatAddress(item);
                listAddress2.AddRange(tmpList);
            }

            if (listAddress1.Count > 0 && listAddress2.Count > 0)
            {
                listOverlapAddress = TuningUtil.ListSubtract(listAddress1, listAddress2);

                // When nothing was subtracted, the firewall's own name list object is returned
                // instead of the flattened copy. Example: NAT h9 against firewall G gives the list
                // holding G back.
                if (listOverlapAddress.Count == listAddress1.Count)
                {
                    listOverlapAddress = listFirewallPolicySrcAddr;
                }
            }

            return listOverlapAddress;
        }

        /// <summary>
        /// For each NAT rule, looks at the first firewall rule after it. When interfaces,
        /// destinations and services agree, it removes from the firewall rule the source names it
        /// shares with the NAT rule, comparing raw names without flattening. Example: firewall h1,
        /// h2, h3 and NAT h2 leave the firewall rule with h1, h3. No rule is removed from
        /// listPolicy.
        /// </summary>
        public bool OptimizePolicy_Rule6()
        {

            //開始比對 second stage
            for (int outer = 0; outer < listPolicy.Count; outer++)
            {
                PolicyOrg policy1 = listPolicy[outer];

                if (!IsNatPolicy(policy1.strOriginal))
                    continue;
                //開始比對
                for (int inner = outer + 1; inner < listPolicy.Count; inner++)
                {
                    PolicyOrg policy2 = listPolicy[inner];

                    // Rules of other kinds, including later NAT rules, are stepped over until a
                    // firewall rule is found.
                    if (!IsFirewallPolicy(policy2.strOriginal))
                        continue;

                    // Arguments go firewall first and NAT second, matching the parameter names.
                    bool checkdst = OptimizeRule6_ComparePolicy(policy2, policy1);
                    if (checkdst)
                    {
                        // When ListEqual accepts both source lists, the pair is left as it is.
                        if (TuningUtil.ListEqual(policy2.listSrcAddr, policy1.listSrcAddr))
                            break;
                        List<string> tmpList = new List<string>();
                        tmpList = TuningUtil.GetListNameOverlap(policy2.listSrcAddr, policy1.listSrcAddr);
                        if (tmpList.Count > 0)
                        {
                            // The trimmed list is used only when something is left, so the
                            // firewall rule never ends up with no source.
                            List<string> subList = TuningUtil.ListSubtract(policy2.listSrcAddr, tmpList);
                            if (subList.Count > 0)
                                policy2.listSrcAddr = subList;
                        }
                    }
                    //所有rule只吃no. 1
                    break;
                    //已經比對到NO. 1停止
                }

            } //end of for out
            return true;
        }

        /// <summary>
        /// Match for trimming destinations: interfaces, source names and services must be equal per
        /// ListEqual.
        /// </summary>
        public bool OptimizeRule7_ComparePolicy(PolicyOrg FirewallPolicy, PolicyOrg NatPolicy)
        {
            //判斷兩個是否完全一樣
            bool SrcIntfCheck = TuningUtil.ListEqual(FirewallPolicy.listSrcIntf, NatPolicy.listSrcIntf);
            bool DstIntfCheck = TuningUtil.ListEqual(FirewallPolicy.listDstIntf, NatPolicy.listDstIntf);
            bool SrcAddrCheck = TuningUtil.ListEqual(FirewallPolicy.listSrcAddr, NatPolicy.listSrcAddr);
            bool ServiceCheck = TuningUtil.ListEqual(FirewallPolicy.listService, NatPolicy.listService);
            if (SrcIntfCheck)
            {
                if (DstIntfCheck)
                {
                    if (SrcAddrCheck)
                    {
                        if (ServiceCheck)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Destination counterpart of OptimizeRule6_PolicySourceOptimize. It returns the flattened
        /// firewall destinations minus the flattened NAT destinations, the firewall's own list
        /// object when nothing is subtracted, and an empty list when either side flattens to
        /// nothing.
        /// </summary>
        public List<string> OptimizeRule7_PolicyDestinationOptimize(List<string> listFirewallPolicyDstAddr, List<string> listNatDstAddr)
        {
            List<string> listOverlapAddress = new List<string>();
            List<string> listAddress1 = new List<string>();
            foreach (string item in listFirewallPolicyDstAddr)
            {
                List<string> tmpList = natBase._FWAddressCollections.FlatAddress(item);
                listAddress1.AddRange(tmpList);
            }

            List<string> listAddress2 = new List<string>();
            foreach (string item in listNatDstAddr)
            {
                List<string> tmpList = natBase._FWAddressCollections.FlatAddress(item);
                listAddress2.AddRange(tmpList);
            }

            if (listAddress1.Count > 0 && listAddress2.Count > 0)
            {

                listOverlapAddress = TuningUtil.ListSubtract(listAddress1, listAddress2);

                if (listOverlapAddress.Count == listAddress1.Count)
                {
                    listOverlapAddress = listFirewallPolicyDstAddr;
                }
            }

            return listOverlapAddress;
        }


        /// <summary>
        /// Destination version of OptimizePolicy_Rule6. For the first firewall rule after each NAT
        /// rule, it drops the destination names it shares with the NAT rule when interfaces,
        /// sources and services agree.
        /// </summary>
        public bool OptimizePolicy_Rule7()
        {

            //開始比對 second stage
            for (int outer = 0; outer < listPolicy.Count; outer++)
            {
                PolicyOrg policy1 = listPolicy[outer];

                if (!IsNatPolicy(policy1.strOriginal))
                    continue;
                //開始比對
                for (int inner = outer + 1; inner < listPolicy.Count; inner++)
                {
                    PolicyOrg policy2 = listPolicy[inner];
                    if (!IsFirewallPolicy(policy2.strOriginal))
                        continue;

                    bool checkdst = OptimizeRule7_ComparePolicy(policy2, policy1);
                    if (checkdst)
                    {
                        // Identical destination lists leave the pair alone, as with sources in
                        // rule 6.
                        if (TuningUtil.ListEqual(policy2.listDstAddr, policy1.listDstAddr))
                            break;
                        List<string> tmpList = new List<string>();
                        tmpList = TuningUtil.GetListNameOverlap(policy2.listDstAddr, policy1.listDstAddr);
                        if (tmpList.Count > 0)
                        {
                            List<string> subList = TuningUtil.ListSubtract(policy2.listDstAddr, tmpList);
                            // The trimmed list replaces the firewall destinations only when
                            // something remains. Example: d1, d2 against NAT d2 gives d1, while d1
                            // against NAT d1, d2 keeps d1.
                            if (subList.Count > 0)
                                policy2.listDstAddr = subList;
                        }
                    }
                    //所有rule只吃no. 1
                    break;
                    //已經比對到NO. 1停止
                }

            } //end of for out
            return true;
        }

        #endregion

        /// <summary>
        /// Changes no address or service list: the first rule already covers the rest. It only
        /// joins the later comments onto listMerge[0] and returns the later rules for removal.
        /// </summary>
        public List<PolicyOrg> OptimizeRule8_MergeShadowPolicy(List<PolicyOrg> listMerge)
        {
            List<PolicyOrg> ListReturn = new List<PolicyOrg>();
            PolicyOrg e = listMerge[0];

            for (int i = 1; i < listMerge.Count; i++)
            {
                // The same comment rule as in the other merges: non-empty and different from the
                // current, possibly joined, comment. A null comment on the first rule throws here.
                if (!string.IsNullOrEmpty(listMerge[i].strAutoGenComment) && !e.strAutoGenComment.Equals(listMerge[i].strAutoGenComment))
                {
                    e.strAutoGenComment += " --- " + listMerge[i].strAutoGenComment;
                }
                ListReturn.Add(listMerge[i]);
            }
            return ListReturn;
        }
        /// <summary>
        /// Rule 8 match: interfaces must be equal, then policy1's sources, destinations and
        /// services must each cover policy2's. The checks run in that order and stop at the first
        /// failure, and pools are not compared.
        /// </summary>
        public bool OptimizeRule8_ComparePolicy(PolicyOrg policy1, PolicyOrg policy2)
        {
            if (!TuningUtil.ListEqual(policy1.listSrcIntf, policy2.listSrcIntf) || !TuningUtil.ListEqual(policy1.listDstIntf, policy2.listDstIntf))
            {
                return false;
            }
            bool SrcAddrCheck = CompareAddressShadow(policy1.listSrcAddr, policy2.listSrcAddr);

            if (!SrcAddrCheck)
            {
                return false;
            }
            bool DstAddrCheck = CompareAddressShadow(policy1.listDstAddr, policy2.listDstAddr);

            if (!DstAddrCheck)
            {
                return false;
            }
            bool ServiceCheck = CompareServiceShadow(policy1.listService, policy2.listService);

            if (!ServiceCheck)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Drops neighbouring NAT rules that are shadowed by the first rule of their run, using the
        /// same run and skip logic as OptimizePolicy_Rule1. Pools are not compared
        /// here.
        /// </summary>
        public bool OptimizePolicy_Rule8()
        {
            // A run is the first NAT rule followed by adjacent NAT rules it covers. Coverage is
            // not chained: if A covers B and B covers C but A does not cover C, then C ends the
            // run, only B is removed, and C becomes the next run start.
            List<PolicyOrg> RemoveList = new List<PolicyOrg>();

            //開始比對
            for (int outer = 0; outer < listPolicy.Count; outer++)
            {
                PolicyOrg policy1 = listPolicy[outer];
                if (!IsNatPolicy(policy1.strOriginal))
                    continue;

                List<PolicyOrg> MergeList = new List<PolicyOrg>();

                MergeList.Add(policy1);

                for (int inner = outer + 1; inner < listPolicy.Count; inner++)
                {
                    PolicyOrg policy2 = listPolicy[inner];

                    // A rule of any other kind between two NAT rules keeps them apart, even when
                    // one covers the other.
                    if (!IsNatPolicy(policy2.strOriginal))
                    {
                        if (MergeList.Count <= 1)
                            break;

                        List<PolicyOrg> NewList = OptimizeRule8_MergeShadowPolicy(MergeList);
                        RemoveList.AddRange(NewList);
                        break;
                    }
                    bool checkMerge = OptimizeRule8_ComparePolicy(policy1, policy2);
                    if (checkMerge)
                    {
                        MergeList.Add(policy2);
                        // As in rule 1, absorbed rules are never used as a run start.
                        outer++;
                        if (inner == listPolicy.Count - 1)
                        {
                            List<PolicyOrg> NewList = OptimizeRule8_MergeShadowPolicy(MergeList);
                            RemoveList.AddRange(NewList);
                        }
                    }
                    else
                    {
                        if (MergeList.Count <= 1)
                            break;

                        List<PolicyOrg> NewList = OptimizeRule8_MergeShadowPolicy(MergeList);
                        RemoveList.AddRange(NewList);
                        break;
                    }


                }

            } //end of for out
            if (RemoveList.Count > 0)
            {
                foreach (var removepolicy in RemoveList)
                {
                    listPolicy.Remove(removepolicy);
                }
            }
            return true;

        }



    }
}
