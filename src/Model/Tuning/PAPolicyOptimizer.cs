/*
 * Rewrites a copied list of policies, NAT rules tagged "nat rule" and firewall rules tagged
 * "firewall rule", through eight separate passes that merge or trim entries in place. Passes 1 to
 * 3 and pass 8 collect each run of consecutive NAT rules that match the run's first rule, fold the
 * others into that first rule and delete them after the scan. Passes 4 to 7 pair each NAT rule
 * with the first firewall rule after it and then either move the NAT settings onto that firewall
 * rule or rewrite one side's address list. All passes share listPolicy and the address and service
 * collections reached through natBase, and pass 5 also registers VIP groups with natBase. As a
 * result, the final list depends on which passes run and in what order.
 */
using DalneTec.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DalneTec.Model.Tuning
{
    public class PAPolicyOptimizer : PolicyOptimizer
    {
        /// <summary>
        /// Holds the address and service collections used for flattening and group lookups, and
        /// receives the VIP groups that pass 5 registers.
        /// </summary>
        private NATTuningPAN natBase;
        /// <summary>
        /// Fills listPolicy with the Clone() result of each input policy, in input order. Every
        /// pass scans by index and assumes that NAT rules come before the firewall rules they
        /// relate to, so the input order matters.
        /// </summary>
        public PAPolicyOptimizer(List<PolicyOrg> listInput, NATTuningBase Base):base()
        {        
            try
            {
                listPolicy = new List<PolicyOrg>();
                if (listPolicy != null&& listInput.Count > 0)
                {
                    PolicyOrg policy;
                    foreach (PolicyOrg _policy in listInput)
                    {
                        policy = new PolicyOrg();
                        policy = _policy.Clone();
                        listPolicy.Add(policy);
                    }
                }
                // An 'as' cast yields null instead of throwing when Base is some other type.
                // natBase is then null, and every method that flattens addresses or looks up
                // groups throws NullReferenceException.
                natBase = Base as NATTuningPAN;
            }
            catch (Exception ex)
            {
                // Any exception raised while copying is logged with its message and then rethrown,
                // so the caller never receives an optimizer object.
                ConverterManager.Instance.CurrentLogger.Error("PaloAlto Policy Optimization initiation failed: " + ex.Message);
                throw ex;
            }
        }
        /// <summary>
        /// The match is exact and case-sensitive, so any other spelling counts as not a firewall
        /// rule. A null tag throws NullReferenceException.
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
        /// Uses the same exact, case-sensitive test. The passes use it to pick anchor rules and to
        /// find where a run of NAT rules ends.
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
        /// Runs no pass itself and only hands back the working list. Callers must run the
        /// OptimizePolicy_RuleN methods they want before reading the result.
        /// </summary>
        public override List<PolicyOrg> OptimizePolicy()
        {
            return listPolicy;
        }
        /// <summary>
        /// Decides for pass 8 whether the first address list covers the second. Name lists that are
        /// already equal match at once. Otherwise both sides are flattened through FlatAddress, and
        /// the second counts as covered when the overlap has as many entries as the flattened
        /// second list. Example: the first flattens to [h1,h2,h3] and the second to [h1,h2]; if the
        /// overlap holds h1 and h2, its count of 2 equals 2 and the result is true.
        /// </summary>
        public bool CompareAddressShadow(List<string> listAddr1, List<string> listAddr2)
        {
            if (TuningUtil.ListEqual(listAddr1, listAddr2))
            {
                return true;
            }
            List<string> list11 = new List<string>();
            List<string> list12;
            foreach (string item1 in listAddr1)
            {
                list12 = natBase._FWAddressCollections.FlatAddress(item1);
                list11.AddRange(list12);
            }

            List<string> list21 = new List<string>();
            List<string> list22;
            foreach (string item2 in listAddr2)
            {
                list22 = natBase._FWAddressCollections.FlatAddress(item2);
                list21.AddRange(list22);
            }
            // A side that flattens to nothing yields false, so zero covered entries out of zero is
            // not taken as a match.
            if (list11.Count == 0 || list21.Count == 0)
            {
                return false;
            }
            List<string> listNameOverlap = TuningUtil.GetListNameOverlap(list11, list21);
            if (listNameOverlap.Count == list21.Count)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Service counterpart of CompareAddressShadow for pass 8. Names are flattened through
        /// FlatService, and coverage is again judged by the overlap count against the flattened
        /// second list.
        /// </summary>
        public bool CompareServiceShadow(List<string> listServ1, List<string> listServ2)
        {
            if (TuningUtil.ListEqual(listServ1, listServ2))
            {
                return true;
            }
            List<string> list11 = new List<string>();
            List<string> list12;
            foreach (string item1 in listServ1)
            {
                list12 = natBase._FWServiceCollections.FlatService(item1);
                list11.AddRange(list12);
            }

            List<string> list21 = new List<string>();
            List<string> list22;
            foreach (string item2 in listServ2)
            {
                list22 = natBase._FWServiceCollections.FlatService(item2);
                list21.AddRange(list22);
            }
            // There is no separate empty check here. Requiring a non-empty overlap stops two lists
            // that both flatten to nothing from counting as covered, since 0 would otherwise equal
            // 0.
            List<string> listNameOverlap = TuningUtil.GetListNameOverlap(list11, list21);
            if (listNameOverlap.Count > 0 && listNameOverlap.Count == list21.Count)
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// Folds every later rule of a matched run into listMerge[0]. That rule stays in listPolicy
        /// and is changed in place, while the later rules are returned for the caller to delete.
        /// listMerge must hold at least one entry. Example: sources [a], then [b], then [a,c] give
        /// the first rule [a,b,c], and the second and third rules are returned.
        /// </summary>
        public List<PolicyOrg> OptimizeRule1_MergePolicySource(List<PolicyOrg> listMerge)
        {
            List<PolicyOrg> listRemove = new List<PolicyOrg>();
            PolicyOrg policy1 = new PolicyOrg();
            policy1 = listMerge[0]; 

            for (int index = 1; index < listMerge.Count(); index++)
            {
                // A later comment is appended only if it is non-empty and differs from the whole
                // combined comment so far, so a run of identical comments is written once. The
                // first rule's comment must be non-null, because Equals is called on it.
                if (string.IsNullOrEmpty(listMerge[index].strAutoGenComment) == false && policy1.strAutoGenComment.Equals(listMerge[index].strAutoGenComment) == false)
                {
                    policy1.strAutoGenComment = policy1.strAutoGenComment + " --- " + listMerge[index].strAutoGenComment;
                }
                listRemove.Add(listMerge[index]);

                foreach (string tag in listMerge[index].listSrcAddr)
                {
                    if (policy1.listSrcAddr.Contains(tag) == false)
                    {
                        policy1.listSrcAddr.Add(tag);
                    }
                }
            }

            // 'all' makes every other source redundant, so the list collapses to that single
            // entry. The check is case-sensitive.
            if (policy1.listSrcAddr.Contains("all"))
            {
                policy1.listSrcAddr.Clear();
                policy1.listSrcAddr.Add("all");
            }

            // Next, names that belong to a group also present in the list are dropped. Example: in
            // [g1,h1,h2], if g1 contains h1 directly or through a nested group, the list becomes
            // [g1,h2].
            List<string> filteredSrcTag = new List<string>();
            List<string> filteredSrcAddr = PickGroupObject(policy1.listSrcAddr);
            if (filteredSrcAddr.Count > 0)
            {
                foreach (string itemOri in policy1.listSrcAddr)
                {
                    if (CheckGroupMember(itemOri, filteredSrcAddr) == true)
                    {
                        filteredSrcTag.Add(itemOri);
                    }
                }
            }

            if (filteredSrcTag.Count > 0)
            {
                List<string> subtractSrcAddr = TuningUtil.ListSubtract(policy1.listSrcAddr, filteredSrcTag);
                // If every name turned out to be a group member, the subtraction would leave
                // nothing, so the merged list is kept as it was rather than emptied.
                if (subtractSrcAddr.Count > 0)
                {
                    policy1.listSrcAddr = subtractSrcAddr;
                }
            }

            return listRemove;
         
        }

        /// <summary>
        /// Two rules can have their sources merged only if neither has a pool list, or both have
        /// equal pool lists. In either case the source interface, destination interface,
        /// destination address and service must also be equal by name. A rule with a pool list
        /// never matches one without. Source address is not compared because it is the field being
        /// merged.
        /// </summary>
        public bool OptimizeRule1_ComparePolicy(PolicyOrg policy1,PolicyOrg policy2)
        {
            if (policy1.listPoolName == null && policy2.listPoolName == null)
            {
                bool srcIntfCompare = TuningUtil.ListEqual(policy1.listSrcIntf, policy2.listSrcIntf);
                bool dstIntfCompare = TuningUtil.ListEqual(policy1.listDstIntf, policy2.listDstIntf);
                bool dstAddrCompare = TuningUtil.ListEqual(policy1.listDstAddr, policy2.listDstAddr);
                bool serviceCompare = TuningUtil.ListEqual(policy1.listService, policy2.listService);

                if (srcIntfCompare)
                {
                    if (dstIntfCompare)
                    {
                        if (dstAddrCompare)
                        {
                            if (serviceCompare)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            else
            {
                //both are not null
                if (policy1.listPoolName != null && policy2.listPoolName != null)
                {
                    bool poolnameCompare = TuningUtil.ListEqual(policy1.listPoolName, policy2.listPoolName);

                    if (poolnameCompare)
                    {
                        bool srcIntfCompare = TuningUtil.ListEqual(policy1.listSrcIntf, policy2.listSrcIntf);
                        bool dstIntfCompare = TuningUtil.ListEqual(policy1.listDstIntf, policy2.listDstIntf);
                        bool dstAddrCompare = TuningUtil.ListEqual(policy1.listDstAddr, policy2.listDstAddr);
                        bool serviceCompare = TuningUtil.ListEqual(policy1.listService, policy2.listService);

                        if (srcIntfCompare)
                        {
                            if (dstIntfCompare)
                            {
                                if (dstAddrCompare)
                                {
                                    if (serviceCompare)
                                    {
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                }
            }            
            return false;
        }
        /// <summary>
        /// Merge the source address in the nat policy which have the same destination interface, destination address, service and translated rules
        /// </summary>
        /// <returns></returns>
        public bool OptimizePolicy_Rule1()
        {
            // Each NAT rule anchors a run. Later rules join while they are NAT rules that match
            // the anchor, and the run is merged as soon as a firewall rule, a non-matching rule or
            // the end of the list is reached. Removal waits until the scan is over so that indexes
            // stay valid while the list is read.
            List<PolicyOrg> listRemove = new List<PolicyOrg>();
            for (int policy_i = 0; policy_i < listPolicy.Count; policy_i++)
            {
                
                PolicyOrg policy1 = listPolicy[policy_i];
                if(IsNatPolicy(policy1.strOriginal))
                {
                    List<PolicyOrg> listMerge = new List<PolicyOrg>();
                    listMerge.Add(policy1);
                    for (int policy_j = policy_i + 1; policy_j < listPolicy.Count; policy_j++)
                    {
                        PolicyOrg policy2 = listPolicy[policy_j];
                        //if nat == firwall, means no more nat rules below
                        if (IsNatPolicy(policy2.strOriginal) == false)
                        {
                            // A run holding only the anchor has nothing to merge.
                            if (listMerge.Count > 1)
                            {
                                List<PolicyOrg> listRemovePolicy = OptimizeRule1_MergePolicySource(listMerge);
                                listRemove.AddRange(listRemovePolicy);
                            }


                            break;
                        }
                        // Each candidate is compared with the run's anchor, not with the previous
                        // rule, so every member of a run matches the anchor directly.
                        bool isShadow = OptimizeRule1_ComparePolicy(policy1, policy2);
                        if (isShadow)
                        {
                            listMerge.Add(policy2);
                            // Advancing policy_i past each absorbed rule makes the outer loop
                            // resume after the run. Example: in [N1,N2,N3,F1] with N2 and N3
                            // matching N1, policy_i moves from 0 to 2, the outer increment makes
                            // it 3, and F1 is examined next.
                            policy_i++;
                            // A match on the last rule leaves no following rule to end the run, so
                            // the merge has to happen here or the run would never be merged.
                            if (policy_j == listPolicy.Count - 1)
                            {
                                List<PolicyOrg> listRemovePolicy = OptimizeRule1_MergePolicySource(listMerge);
                                listRemove.AddRange(listRemovePolicy);
                            }
                        }
                        else
                        {
                            // A non-matching NAT rule ends the run. It is not absorbed, and it
                            // becomes the next anchor the outer loop examines.
                            if (listMerge.Count > 1)
                            {
                                List<PolicyOrg> listRemovePolicy = OptimizeRule1_MergePolicySource(listMerge);
                                listRemove.AddRange(listRemovePolicy);
                            }
                            break;

                        }
                    }//for
                }
                else 
                {
                    continue;
                }
            }//for
            if(listRemove.Count > 0)
            {
                foreach(PolicyOrg p in listRemove)
                {
                    listPolicy.Remove(p);
                }
            }
            return true;
        }
        /// <summary>
        /// Keeps the names for which GC.CheckPKConstrain returns false. CheckGroupMember then looks
        /// those names up with GetValueByPK and treats them as groups. Input order is kept, and an
        /// empty input gives an empty list.
        /// </summary>
        public List<string> PickGroupObject(List<string> listAddress)
        {
            List<string> filteredAddr = new List<string>();
            foreach (string itemOri in listAddress)
            {
                if (natBase._FWAddressCollections.GC.CheckPKConstrain(itemOri) == false)
                {
                    filteredAddr.Add(itemOri); //for grp or vip
                }
            }
            return filteredAddr;
        }
        /// <summary>
        /// Depth-first search. Returns true when strAddr is a direct member of any listed group, or
        /// a member of a group nested inside one at any depth. Example: g1 holds g2 and g2 holds
        /// h1; h1 is not a direct member of g1, so the search recurses into g2 and finds it there.
        /// </summary>
        public bool CheckGroupMember(string strAddr, List<string> listGrpAddr)
        {
            foreach (string strGrpAddr in listGrpAddr)
            {
                // Each name passed in must resolve to a group, because the result of GetValueByPK
                // is used without a null check.
                AddressGroup NodeValue = natBase._FWAddressCollections.GC.GetValueByPK(strGrpAddr);
                if (NodeValue.HasMember(strAddr))
                {
                    return true;
                }
                List<string> filteredAddr = PickGroupObject(NodeValue.MemberList);
                if (filteredAddr.Count > 0 && CheckGroupMember(strAddr, filteredAddr) == true)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Destination twin of the pass 1 source merge. Comments are joined in the same way and the
        /// absorbed rules are returned for deletion, while destination names are unioned, collapsed
        /// to 'all' when present, and pruned of names that a group in the same list already holds.
        /// </summary>
        public List<PolicyOrg> OptimizeRule2_MergePolicyDestination(List<PolicyOrg> listMerge)
        {

            List<PolicyOrg> listRemove = new List<PolicyOrg>();
            PolicyOrg policy1 = new PolicyOrg();
            policy1 = listMerge[0]; 

            for (int index = 1; index < listMerge.Count(); index++)
            {
                if (string.IsNullOrEmpty(listMerge[index].strAutoGenComment) == false && policy1.strAutoGenComment.Equals(listMerge[index].strAutoGenComment) == false)
                {
                    policy1.strAutoGenComment = policy1.strAutoGenComment + " --- " + listMerge[index].strAutoGenComment;
                }
                listRemove.Add(listMerge[index]);

                foreach (string tag in listMerge[index].listDstAddr)
                {
                    if (policy1.listDstAddr.Contains(tag) == false)
                    {
                        policy1.listDstAddr.Add(tag);
                    }
                }
            }

            if (policy1.listDstAddr.Contains("all"))
            {
                policy1.listDstAddr.Clear();
                policy1.listDstAddr.Add("all");
            }

            List<string> filteredDstTag = new List<string>();
            List<string> filteredDstAddr = PickGroupObject(policy1.listDstAddr);
            if (filteredDstAddr.Count > 0)
            {
                foreach (string itemOri in policy1.listDstAddr)
                {
                    if (CheckGroupMember(itemOri, filteredDstAddr) == true)
                    {
                        filteredDstTag.Add(itemOri);
                    }
                }
            }
            // As with sources, a prune that would leave no destinations is skipped, so the merged
            // rule never ends up with an empty destination list.
            if (filteredDstTag.Count > 0)
            {
                List<string> subtractDstAddr = TuningUtil.ListSubtract(policy1.listDstAddr, filteredDstTag);
                if (subtractDstAddr.Count > 0)
                {
                    policy1.listDstAddr = subtractDstAddr;
                }
                
            }

            return listRemove;
        }

        public bool OptimizeRule2_ComparePolicy(PolicyOrg policy1, PolicyOrg policy2)
        {
            // Same pool rule as rule 1. Here the source address takes the place of the destination
            // address in the comparison, because destinations are the field being merged.
            if (policy1.listPoolName == null && policy2.listPoolName == null)
            {
                bool srcIntfCompare = TuningUtil.ListEqual(policy1.listSrcIntf, policy2.listSrcIntf);
                bool dstIntfCompare = TuningUtil.ListEqual(policy1.listDstIntf, policy2.listDstIntf);
                bool srcAddrCompare = TuningUtil.ListEqual(policy1.listSrcAddr, policy2.listSrcAddr);
                bool serviceCompare = TuningUtil.ListEqual(policy1.listService, policy2.listService);

                if (srcIntfCompare)
                {
                    if (dstIntfCompare)
                    {
                        if (srcAddrCompare)
                        {
                            if (serviceCompare)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            else
            {
                //both are not null
                if (policy1.listPoolName != null && policy2.listPoolName != null)
                {
                    bool poolnameCompare = TuningUtil.ListEqual(policy1.listPoolName, policy2.listPoolName);

                    if (poolnameCompare)
                    {
                        bool srcIntfCompare = TuningUtil.ListEqual(policy1.listSrcIntf, policy2.listSrcIntf);
                        bool dstIntfCompare = TuningUtil.ListEqual(policy1.listDstIntf, policy2.listDstIntf);
                        bool srcAddrCompare = TuningUtil.ListEqual(policy1.listSrcAddr, policy2.listSrcAddr);
                        bool serviceCompare = TuningUtil.ListEqual(policy1.listService, policy2.listService);

                        if (srcIntfCompare)
                        {
                            if (dstIntfCompare)
                            {
                                if (srcAddrCompare)
                                {
                                    if (serviceCompare)
                                    {
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return false; 
        }
        /// <summary>
        /// Pass 2 merges the destinations of consecutive NAT rules that share both interfaces,
        /// source addresses, service and pool settings. It uses the same anchor-and-run scan, index
        /// skipping and deferred removal as pass 1.
        /// </summary>
        public bool OptimizePolicy_Rule2()
        {
            List<PolicyOrg> listRemove = new List<PolicyOrg>();
            for (int policy_i = 0; policy_i < listPolicy.Count; policy_i++)
            {
                
                PolicyOrg policy1 = listPolicy[policy_i];
                if (IsNatPolicy(policy1.strOriginal))
                {
                    List<PolicyOrg> listMerge = new List<PolicyOrg>();
                    listMerge.Add(policy1);
                    for (int policy_j = policy_i + 1; policy_j < listPolicy.Count; policy_j++)
                    {
                        PolicyOrg policy2 = listPolicy[policy_j];
                        if (IsNatPolicy(policy2.strOriginal) == false)  
                        {
                            if (listMerge.Count > 1)
                            {
                                List<PolicyOrg> listRemovePolicy = OptimizeRule2_MergePolicyDestination(listMerge);
                                listRemove.AddRange(listRemovePolicy);
                            }
                            break;
                        }
                        bool isShadow = OptimizeRule2_ComparePolicy(policy1, policy2);
                        if (isShadow)
                        {
                            listMerge.Add(policy2);
                            // Same skip as pass 1, so absorbed rules are never revisited as
                            // anchors.
                            policy_i++;
                            // A match on the final rule must trigger the merge itself, since no
                            // later rule can end the run.
                            if (policy_j == listPolicy.Count - 1)
                            {
                                List<PolicyOrg> listRemovePolicy = OptimizeRule2_MergePolicyDestination(listMerge);
                                listRemove.AddRange(listRemovePolicy);
                            }
                        }
                        else
                        {
                            if (listMerge.Count > 1)
                            {
                                List<PolicyOrg> listRemovePolicy = OptimizeRule2_MergePolicyDestination(listMerge);
                                listRemove.AddRange(listRemovePolicy);
                            }
                            break;
                        }
                    }//for
               }
               else
               {
                    continue;
               }
           }//for
            if (listRemove.Count > 0)
            {
                foreach (PolicyOrg p in listRemove)
                {
                    listPolicy.Remove(p);
                }
            }
            return true;
        }
        /// <summary>
        /// Service union for pass 3. Unlike the address merges there is no group pruning here, only
        /// de-duplication and a collapse to 'ALL'. The later rules are returned for deletion.
        /// </summary>
        public List<PolicyOrg> OptimizeRule3_MergePolicyService(List<PolicyOrg> listMerge)
        {

            List<PolicyOrg> listRemove = new List<PolicyOrg>();
            PolicyOrg policy1 = new PolicyOrg();
            policy1 = listMerge[0];

            for (int index = 1; index < listMerge.Count(); index++)
            {
                if (string.IsNullOrEmpty(listMerge[index].strAutoGenComment) == false && policy1.strAutoGenComment.Equals(listMerge[index].strAutoGenComment) == false)
                {
                    policy1.strAutoGenComment = policy1.strAutoGenComment + " --- " + listMerge[index].strAutoGenComment;
                }
                listRemove.Add(listMerge[index]);

                foreach (string tag in listMerge[index].listService)
                {
                    if (policy1.listService.Contains(tag) == false)
                    {
                        policy1.listService.Add(tag);
                    }
                }
            }

            // Services use the upper-case 'ALL' and the check is case-sensitive, so a lower-case
            // 'all' in this list stays an ordinary name.
            if (policy1.listService.Contains("ALL"))
            {
                policy1.listService.Clear();
                policy1.listService.Add("ALL");
            }
            return listRemove; 
        }

        public bool OptimizeRule3_ComparePolicy(PolicyOrg policy1, PolicyOrg policy2)
        {
            // The comparison checks interfaces plus both address lists. Service is left out
            // because it is the field being merged.
            if (policy1.listPoolName == null && policy2.listPoolName == null)
            {
                bool srcIntfCompare = TuningUtil.ListEqual(policy1.listSrcIntf, policy2.listSrcIntf);
                bool dstIntfCompare = TuningUtil.ListEqual(policy1.listDstIntf, policy2.listDstIntf);
                bool srcAddrCompare = TuningUtil.ListEqual(policy1.listSrcAddr, policy2.listSrcAddr);
                bool dstAddrCompare = TuningUtil.ListEqual(policy1.listDstAddr, policy2.listDstAddr);

                if (srcIntfCompare)
                {
                    if (dstIntfCompare)
                    {
                        if (srcAddrCompare)
                        {
                            if (dstAddrCompare)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            else
            {
                //both are not null
                if (policy1.listPoolName != null && policy2.listPoolName != null)
                {
                    bool poolnameCompare = TuningUtil.ListEqual(policy1.listPoolName, policy2.listPoolName);

                    if (poolnameCompare)
                    {
                        bool srcIntfCompare = TuningUtil.ListEqual(policy1.listSrcIntf, policy2.listSrcIntf);
                        bool dstIntfCompare = TuningUtil.ListEqual(policy1.listDstIntf, policy2.listDstIntf);
                        bool srcAddrCompare = TuningUtil.ListEqual(policy1.listSrcAddr, policy2.listSrcAddr);
                        bool dstAddrCompare = TuningUtil.ListEqual(policy1.listDstAddr, policy2.listDstAddr);

                        if (srcIntfCompare)
                        {
                            if (dstIntfCompare)
                            {
                                if (srcAddrCompare)
                                {
                                    if (dstAddrCompare)
                                    {
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                }
            }         
            return false;
        }
        /// <summary>
        /// Merge the service in the nat policy which have the same source interface, destination interface, source address, destination address and translated rules
        /// </summary>
        /// <returns></returns>
        public bool OptimizePolicy_Rule3()
        {
            // Works like passes 1 and 2 but is keyed on OptimizeRule3_ComparePolicy. Merged rules
            // keep their interfaces, addresses and pool settings and gain the union of all
            // services in the run.
            List<PolicyOrg> listRemove = new List<PolicyOrg>();
            for (int policy_i = 0; policy_i < listPolicy.Count; policy_i++)
            {
                
                PolicyOrg policy1 = listPolicy[policy_i];
                if (IsNatPolicy(policy1.strOriginal))
                {
                    List<PolicyOrg> listMerge = new List<PolicyOrg>();
                    listMerge.Add(policy1);
                    for (int policy_j = policy_i + 1; policy_j < listPolicy.Count; policy_j++)
                    {
                        PolicyOrg policy2 = listPolicy[policy_j];
                        //if nat == firwall, means no more nat rules below
                        if (IsNatPolicy(policy2.strOriginal) == false)
                        {
                            if (listMerge.Count > 1)
                            {
                                List<PolicyOrg> listRemovePolicy = OptimizeRule3_MergePolicyService(listMerge);
                                listRemove.AddRange(listRemovePolicy);
                            }


                            break;
                        }
                        // Every rule in a run must match the anchor on both interfaces, both
                        // address lists and pool settings.
                        bool isShadow = OptimizeRule3_ComparePolicy(policy1, policy2);
                        if (isShadow)
                        {
                            listMerge.Add(policy2);
                            policy_i++;
                            if (policy_j == listPolicy.Count - 1)
                            {
                                List<PolicyOrg> listRemovePolicy = OptimizeRule3_MergePolicyService(listMerge);
                                listRemove.AddRange(listRemovePolicy);
                            }
                        }
                        else
                        {
                            if (listMerge.Count > 1)
                            {
                                List<PolicyOrg> listRemovePolicy = OptimizeRule3_MergePolicyService(listMerge);
                                listRemove.AddRange(listRemovePolicy);
                            }
                            break;

                        }
                    }//for
                }
                else
                {
                    continue;
                }
            }//for
            if (listRemove.Count > 0)
            {
                foreach (PolicyOrg p in listRemove)
                {
                    listPolicy.Remove(p);
                }
            }
            return true;
        }
        /// <summary>
        /// Copies the NAT translation onto the firewall rule: the NAT type, the pool list when one
        /// exists, and the comment. The comment replaces the firewall rule's comment rather than
        /// extending it. Afterwards the two rules hold the same pool list object, so a later change
        /// through either rule shows in both. A null NAT pool list leaves the firewall's pool list
        /// as it was.
        /// </summary>
        public PolicyOrg OptimizeRule4_MergePolicy(PolicyOrg FirewallPolicy, PolicyOrg NatPolicy)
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
        /// Full match for folding a NAT rule into a firewall rule. Interfaces, destination and
        /// service must be equal by name, and the sources must be equal after flattening. For
        /// example, [grpA] on one side equals [h1,h2] on the other if grpA flattens to exactly
        /// those names. Sources that flatten to nothing never match.
        /// </summary>
        public bool OptimizeRule4_ComparePolicy(PolicyOrg FirewallPolicy, PolicyOrg NatPolicy)
        {
            bool srcIntfCompare = TuningUtil.ListEqual(FirewallPolicy.listSrcIntf, NatPolicy.listSrcIntf);
            bool dstIntfCompare = TuningUtil.ListEqual(FirewallPolicy.listDstIntf, NatPolicy.listDstIntf);
            bool dstAddrCompare = TuningUtil.ListEqual(FirewallPolicy.listDstAddr, NatPolicy.listDstAddr);
            bool serviceCompare = TuningUtil.ListEqual(FirewallPolicy.listService, NatPolicy.listService);

            if (srcIntfCompare)
            {
                if (dstIntfCompare)
                {
                    if (dstAddrCompare) 
                    {
                        if (serviceCompare)
                        {
                            List<string> list11 = new List<string>();
                            List<string> list12;
                            foreach (string item1 in FirewallPolicy.listSrcAddr)
                            {
                                list12 = natBase._FWAddressCollections.FlatAddress(item1);
                                list11.AddRange(list12);
                            }

                            List<string> list21 = new List<string>();
                            List<string> list22;
                            foreach (string item2 in NatPolicy.listSrcAddr)
                            {
                                list22 = natBase._FWAddressCollections.FlatAddress(item2);
                                list21.AddRange(list22);
                            }
                            if (list11.Count == 0 || list21.Count == 0)
                            {
                                return false;
                            }
                            bool flatAddrEqual = TuningUtil.ListEqual(list11, list21);
                            if (flatAddrEqual)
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
        /// Weaker test, used when the full match fails. Only the interfaces and the flattened
        /// sources must agree; destination and service may differ.
        /// </summary>
        public bool OptimizeRule4_ComparePolicySourceEqual(PolicyOrg FirewallPolicy, PolicyOrg NatPolicy)
        {
            bool srcIntfCompare = TuningUtil.ListEqual(FirewallPolicy.listSrcIntf, NatPolicy.listSrcIntf);
            bool dstIntfCompare = TuningUtil.ListEqual(FirewallPolicy.listDstIntf, NatPolicy.listDstIntf); 
           
            if (srcIntfCompare)
            {
                if (dstIntfCompare)
                {
                    List<string> list11 = new List<string>();
                    List<string> list12;
                    foreach (string item1 in FirewallPolicy.listSrcAddr)
                    {
                        list12 = natBase._FWAddressCollections.FlatAddress(item1);
                        list11.AddRange(list12);
                    }

                    List<string> list21 = new List<string>();
                    List<string> list22;
                    foreach (string item2 in NatPolicy.listSrcAddr)
                    {
                        list22 = natBase._FWAddressCollections.FlatAddress(item2);
                        list21.AddRange(list22);
                    }
                    if (list11.Count == 0 || list21.Count == 0)
                    {
                        return false;
                    }
                    bool flatAddrEqual = TuningUtil.ListEqual(list11, list21);
                    if (flatAddrEqual)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Weakest test. The interfaces must match, and the flattened firewall sources must cover
        /// the flattened NAT sources, judged by the overlap being as long as the flattened NAT
        /// list.
        /// </summary>
        public bool OptimizeRule4_ComparePolicySourceContain(PolicyOrg FirewallPolicy, PolicyOrg NatPolicy)
        {
            bool srcIntfCompare = TuningUtil.ListEqual(FirewallPolicy.listSrcIntf, NatPolicy.listSrcIntf);
            bool dstIntfCompare = TuningUtil.ListEqual(FirewallPolicy.listDstIntf, NatPolicy.listDstIntf);

            if (srcIntfCompare)
            {
                if (dstIntfCompare)
                {
                    List<string> list11 = new List<string>();
                    List<string> list12;
                    foreach (string item1 in FirewallPolicy.listSrcAddr)
                    {
                        list12 = natBase._FWAddressCollections.FlatAddress(item1);
                        list11.AddRange(list12);
                    }

                    List<string> list21 = new List<string>();
                    List<string> list22;
                    foreach (string item2 in NatPolicy.listSrcAddr)
                    {
                        list22 = natBase._FWAddressCollections.FlatAddress(item2);
                        list21.AddRange(list22);
                    }
                    if (list11.Count == 0 || list21.Count == 0)
                    {
                        return false;
                    }
                    List<string> listNameOverlap = TuningUtil.GetListNameOverlap(list11, list21);
                    if (listNameOverlap.Count == list21.Count)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Rewrites the NAT rule's source list in place, swapping host entries for firewall source
        /// names that fully cover them. Each firewall source name is flattened. When every entry of
        /// that flattened list appears among the NAT source names as written, those entries are
        /// removed from the NAT list and the firewall name is appended. Example: a firewall source
        /// [grpA] that flattens to [h1,h2], with NAT sources [h1,h2,h3], leaves the NAT sources as
        /// [h3,grpA].
        /// </summary>
        public List<string> OptimizeRule4_PolicySourceOptimize(PolicyOrg FirewallPolicy, PolicyOrg NatPolicy)
        {
            List<string> listSrcRemove = new List<string>();
            List<string> listContainFirewallSrc = new List<string>();
            List<string> listNatSrcAddr = new List<string>();
            List<string> listFirewallSrcAddr = new List<string>();
            Dictionary<string, List<string>> dicSrcAddr = new Dictionary<string, List<string>>();

            List<string> list;
            foreach (string strFirewallPolicy in FirewallPolicy.listSrcAddr)
            {
                list = natBase._FWAddressCollections.FlatAddress(strFirewallPolicy);
                if (list.Count > 0)
                {
                    listFirewallSrcAddr.AddRange(list);
                    // Dictionary.Add throws ArgumentException if the firewall list names the same
                    // source twice. Names that flatten to nothing are left out and never replace
                    // anything.
                    dicSrcAddr.Add(strFirewallPolicy, list);
                }

            }
            List<string> list1;
            List<string> list2;
            foreach (KeyValuePair<string, List<string>> kvp in dicSrcAddr)
            {
                list1 = kvp.Value;
                // The flattened firewall entries are compared with the NAT names exactly as
                // written, not with a flattened NAT list, so a NAT entry that is itself a group
                // does not match its members.
                list2 = TuningUtil.GetListNameOverlap(list1, NatPolicy.listSrcAddr);
                if (list2.Count == list1.Count)
                {

                    listContainFirewallSrc.AddRange(list2);
                    listSrcRemove.Add(kvp.Key);
                }

            }

            if (listContainFirewallSrc.Count > 0)
            {
                foreach (string strRemove in listContainFirewallSrc)
                {
                    // List.Remove drops only the first occurrence of each name. All removals
                    // happen before the firewall names are appended, so a name appended here is
                    // never removed in the same call.
                    NatPolicy.listSrcAddr.Remove(strRemove);
                }
                NatPolicy.listSrcAddr.AddRange(listSrcRemove);
            }
            return listNatSrcAddr;
              
        }

        /// <summary>
        /// Merge the nat policy into the next firewall policy which has the same source interface, destination interface, destination address, service and source address
        /// </summary>
        /// <returns></returns>
        public bool OptimizePolicy_Rule4()
        {
            // For each NAT rule only the first firewall rule after it is examined. Any NAT rules
            // in between are passed over, and the inner loop breaks on that firewall rule whatever
            // the outcome. Only a full match deletes the NAT rule; the weaker outcomes rewrite its
            // source list and keep it.
            List<PolicyOrg> listRemove = new List<PolicyOrg>();
            for (int policy_i = 0; policy_i < listPolicy.Count; policy_i++)
            {
                PolicyOrg policy1 = listPolicy[policy_i];
                if (IsNatPolicy(policy1.strOriginal))
                {
                    for (int policy_j = policy_i + 1; policy_j < listPolicy.Count; policy_j++)
                    {
                        PolicyOrg policy2 = listPolicy[policy_j];
                        if (IsFirewallPolicy(policy2.strOriginal))
                        {
                            // If the NAT source list holds exactly the firewall source names, the
                            // NAT rule takes over the firewall rule's list before comparing. Later
                            // equality checks and merges then see identical names. The assignment
                            // shares one list object between the two rules, so changing one
                            // changes the other.
                            List<string> listContainNatSrcAddr = TuningUtil.GetListNameOverlap(policy1.listSrcAddr, policy2.listSrcAddr);
                            if (listContainNatSrcAddr.Count == policy2.listSrcAddr.Count && policy1.listSrcAddr.Count == policy2.listSrcAddr.Count)
                            {
                                policy1.listSrcAddr = policy2.listSrcAddr; //replace nat src addr to firewall src addr
                            }

                            //if compare successfully, merge nat settings into firewall policy, then delete nat policy
                            bool isEqual = OptimizeRule4_ComparePolicy(policy2, policy1);
                            if (isEqual)
                            {
                                // Arguments go firewall rule first and NAT rule second, in the
                                // same order as the compare calls. The NAT rule is deleted only
                                // after the scan, so indexes stay valid.
                                OptimizeRule4_MergePolicy(policy2, policy1);
                                listRemove.Add(policy1);
                                break;
                            }
                            else
                            {
                                bool isEqualSource = OptimizeRule4_ComparePolicySourceEqual(policy2, policy1);
                                if (isEqualSource)
                                {
                                    // The flattened sources agree but other fields differ, so the
                                    // NAT rule stays and only adopts the firewall rule's source
                                    // list object, which the two rules share from then on.
                                    policy1.listSrcAddr = policy2.listSrcAddr;
                                    break;
                                }

                                else
                                {
                                    // Only when the firewall sources cover the NAT sources are the
                                    // NAT source hosts replaced by the covering firewall names.
                                    bool isContainSource = OptimizeRule4_ComparePolicySourceContain(policy2, policy1);
                                    if (isContainSource)
                                    {
                                        List<string> listUpdateNatDstAddr = OptimizeRule4_PolicySourceOptimize(policy2, policy1);
                                        break;

                                    }
                                }
                            }
                            break;
                       }
                    }
                }
            }
            if (listRemove.Count > 0)
            {
                foreach (PolicyOrg p in listRemove)
                {
                    listPolicy.Remove(p);
                }
            }
            return true;
        }

        /// <summary>
        /// Same transfer as the pass 4 merge: the NAT type, the pool list when present, and a
        /// replacing comment move onto the firewall rule, which then shares the pool list object.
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
        /// Mirrors rule 4 with source and destination swapped. The source addresses must be equal
        /// by name, and the destinations must be equal after flattening.
        /// </summary>
        public bool OptimizeRule5_ComparePolicy(PolicyOrg FirewallPolicy, PolicyOrg NatPolicy)
        {
            bool srcIntfCompare = TuningUtil.ListEqual(FirewallPolicy.listSrcIntf, NatPolicy.listSrcIntf);
            bool dstIntfCompare = TuningUtil.ListEqual(FirewallPolicy.listDstIntf, NatPolicy.listDstIntf);
            bool srcAddrCompare = TuningUtil.ListEqual(FirewallPolicy.listSrcAddr, NatPolicy.listSrcAddr);  
            bool serviceCompare = TuningUtil.ListEqual(FirewallPolicy.listService, NatPolicy.listService);

            if (srcIntfCompare)
            {
                if (dstIntfCompare)
                {
                    if (srcAddrCompare)
                    {
                        if (serviceCompare)
                        {
                            List<string> list11 = new List<string>();
                            List<string> list12;
                            foreach (string item1 in FirewallPolicy.listDstAddr)
                            {
                                list12 = natBase._FWAddressCollections.FlatAddress(item1);
                                list11.AddRange(list12);
                            }

                            List<string> list21 = new List<string>();
                            List<string> list22;
                            foreach (string item2 in NatPolicy.listDstAddr)
                            {
                                list22 = natBase._FWAddressCollections.FlatAddress(item2);
                                list21.AddRange(list22);
                            }
                            if (list11.Count == 0 || list21.Count == 0)
                            {
                                return false;
                            }
                            bool flatAddrEqual = TuningUtil.ListEqual(list11, list21);
                            if (flatAddrEqual)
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
        /// Pass 5 fallback test. The interfaces must be equal and the destinations equal after
        /// flattening, while source and service may differ.
        /// </summary>
        public bool OptimizeRule5_ComparePolicyDestinationEqual(PolicyOrg FirewallPolicy, PolicyOrg NatPolicy)
        {
            bool srcIntfCompare = TuningUtil.ListEqual(FirewallPolicy.listSrcIntf, NatPolicy.listSrcIntf);
            bool dstIntfCompare = TuningUtil.ListEqual(FirewallPolicy.listDstIntf, NatPolicy.listDstIntf);

            if (srcIntfCompare)
            {
                if (dstIntfCompare)
                {
                    List<string> list11 = new List<string>();
                    List<string> list12;
                    foreach (string item1 in FirewallPolicy.listDstAddr)
                    {
                        list12 = natBase._FWAddressCollections.FlatAddress(item1);
                        list11.AddRange(list12);
                    }

                    List<string> list21 = new List<string>();
                    List<string> list22;
                    foreach (string item2 in NatPolicy.listDstAddr)
                    {
                        list22 = natBase._FWAddressCollections.FlatAddress(item2);
                        list21.AddRange(list22);
                    }
                    if (list11.Count == 0 || list21.Count == 0)
                    {
                        return false;
                    }
                    bool flatAddrEqual = TuningUtil.ListEqual(list11, list21);
                    if (flatAddrEqual)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Pass 5 coverage test. The interfaces must be equal, and the overlap of the flattened
        /// destinations must be as long as the flattened NAT destination list.
        /// </summary>
        public bool OptimizeRule5_ComparePolicyDestinationContain(PolicyOrg FirewallPolicy, PolicyOrg NatPolicy)
        {
            bool srcIntfCompare = TuningUtil.ListEqual(FirewallPolicy.listSrcIntf, NatPolicy.listSrcIntf);
            bool dstIntfCompare = TuningUtil.ListEqual(FirewallPolicy.listDstIntf, NatPolicy.listDstIntf);

            if (srcIntfCompare)
            {
                if (dstIntfCompare)
                {
                    List<string> list11 = new List<string>();
                    List<string> list12;
                    foreach (string item1 in FirewallPolicy.listDstAddr)
                    {
                        list12 = natBase._FWAddressCollections.FlatAddress(item1);
                        list11.AddRange(list12);
                    }

                    List<string> list21 = new List<string>();
                    List<string> list22;
                    foreach (string item2 in NatPolicy.listDstAddr)
                    {
                        list22 = natBase._FWAddressCollections.FlatAddress(item2);
                        list21.AddRange(list22);
                    }
                    if (list11.Count == 0 || list21.Count == 0)
                    {
                        return false;
                    }
                    List<string> listNameOverlap = TuningUtil.GetListNameOverlap(list11, list21);
                    if (listNameOverlap.Count == list21.Count)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Destination version of the pass 4 source rewrite. Firewall destination names whose
        /// flattened entries all appear among the NAT destinations replace those entries in the NAT
        /// list. When the NAT rule has destination NAT enabled and CheckPKConstrain returns false
        /// for the replacing name, a VIP group of that name is also registered with natBase.
        /// </summary>
        public List<string> OptimizeRule5_PolicyDestinationOptimize(PolicyOrg FirewallPolicy, PolicyOrg NatPolicy)
        {
            List<string> listDstRemove = new List<string>();
            List<string> listContainFirewallDst = new List<string>();
            List<string> listNatDstAddr = new List<string>();
            List<string> listFirewallDstAddr = new List<string>();
            Dictionary<string, List<string>> dicDstAddr = new Dictionary<string, List<string>>();
            List<string> list;

            foreach (string strFirewallPolicy in FirewallPolicy.listDstAddr)
            {
                list = natBase._FWAddressCollections.FlatAddress(strFirewallPolicy);//  flat it
                if (list.Count > 0)
                {
                    listFirewallDstAddr.AddRange(list);
                    // Dictionary.Add throws ArgumentException on a repeated firewall destination
                    // name. Names that flatten to nothing are skipped.
                    dicDstAddr.Add(strFirewallPolicy, list);
                }
            }
            List<string> list1;
            List<string> list2;
            VIPGroup groupV;
            foreach (KeyValuePair<string, List<string>> kvp in dicDstAddr)
            {
                list1 = kvp.Value;
                list2 = TuningUtil.GetListNameOverlap(list1, NatPolicy.listDstAddr);
                if (list2.Count == list1.Count)
                {
                    listContainFirewallDst.AddRange(list2);
                    listDstRemove.Add(kvp.Key);
                    if (NatPolicy.DstNATEnable && !natBase._FWAddressCollections.GC.CheckPKConstrain(kvp.Key))
                    {
                         // The VIP group's member list ends up being the overlap list object
                         // itself, holding only the flattened entries found among the NAT
                         // destinations.
                         groupV = new VIPGroup();
                        groupV.Name = kvp.Key;
                        groupV.MemberList = new List<string>();
                        groupV.MemberList = list2;
                        natBase.InsertNatVIPGroup(groupV.Name, groupV);
                    }                      
                }
            }

            if (listContainFirewallDst.Count > 0)
            {
                foreach (string strRemove in listContainFirewallDst)
                {
                    // Only the first occurrence of each covered entry is removed, and the firewall
                    // names are appended after all removals.
                    NatPolicy.listDstAddr.Remove(strRemove);
                }
                NatPolicy.listDstAddr.AddRange(listDstRemove);
            }
            return listNatDstAddr;
             

        }

        /// <summary>
        /// Merge the nat policy into the next firewall policy which has the same source interface, destination interface, source address, service and destination address
        /// </summary>
        /// <returns></returns>
        public bool OptimizePolicy_Rule5()
        {
            // Follows the pass 4 pattern with destinations in place of sources. On a full match or
            // a destination-equal match for a NAT rule with destination NAT enabled, every
            // firewall destination name for which CheckPKConstrain returns false is registered as
            // a VIP group. Each such group uses the member list of the address group of that name.
            List<PolicyOrg> listRemove = new List<PolicyOrg>();
            for (int policy_i = 0; policy_i < listPolicy.Count; policy_i++)
            {
                PolicyOrg policy1 = listPolicy[policy_i];
                if (IsNatPolicy(policy1.strOriginal))
                {
                    for (int policy_j = policy_i + 1; policy_j < listPolicy.Count; policy_j++)
                    {
                        PolicyOrg policy2 = listPolicy[policy_j];
                        // Rules that are not firewall rules are passed over until the first
                        // firewall rule after the NAT rule is found.
                        if (IsFirewallPolicy(policy2.strOriginal))
                        {
                            // The destination-side twin of the source step. When the NAT
                            // destinations are exactly the firewall destination names, the NAT rule
                            // adopts the firewall rule's list object, and that list is then
                            // shared.
                            List<string> listContainNatDstAddr = TuningUtil.GetListNameOverlap(policy1.listDstAddr, policy2.listDstAddr);
                            if (listContainNatDstAddr.Count == policy2.listDstAddr.Count && policy1.listDstAddr.Count == policy2.listDstAddr.Count)
                            {
                                policy1.listDstAddr = policy2.listDstAddr; //replace nat dst addr to firewall dst addr
                            }

                            //if compare successfully, merge nat settings into firewall policy, then delete nat policy
                            bool isEqual = OptimizeRule5_ComparePolicy(policy2, policy1);
                            if (isEqual)
                            {
                                VIPGroup NodeValue;
                                // Registration happens only for NAT rules with DstNATEnable. It
                                // runs before the merge, so it reads the firewall destinations as
                                // they stand.
                                if (policy1.DstNATEnable)
                                {
                                    foreach (string itemDstAddr in policy2.listDstAddr)
                                    {
                                        if (!natBase._FWAddressCollections.GC.CheckPKConstrain(itemDstAddr))
                                        {
                                            NodeValue = new VIPGroup();
                                            NodeValue.Name = itemDstAddr;
                                            NodeValue.MemberList = new List<string>();
                                            // GetValueByPK must find the name, because its
                                            // MemberList is read without a null check. The VIP
                                            // group then shares that list object with the address
                                            // group.
                                            NodeValue.MemberList = natBase._FWAddressCollections.GC.GetValueByPK(itemDstAddr).MemberList;
                                            natBase.InsertNatVIPGroup(NodeValue.Name, NodeValue);
                                        }
                                    }
                                }
                                // Only a full match folds the NAT translation into the firewall
                                // rule and marks the NAT rule for deletion.
                                OptimizeRule5_MergePolicy(policy2, policy1);
                                listRemove.Add(policy1);
                                break;
                            }
                            else
                            {
                                bool isEqualDestination = OptimizeRule5_ComparePolicyDestinationEqual(policy2, policy1);
                                if (isEqualDestination)
                                {
                                    VIPGroup NodeValue;
                                    if (policy1.DstNATEnable)
                                    {
                                        foreach (string itemDstAddr in policy2.listDstAddr)
                                        {
                                            if (!natBase._FWAddressCollections.GC.CheckPKConstrain(itemDstAddr))
                                            {
                                                NodeValue = new VIPGroup();
                                                NodeValue.Name = itemDstAddr;
                                                NodeValue.MemberList = new List<string>();
                                                NodeValue.MemberList = natBase._FWAddressCollections.GC.GetValueByPK(itemDstAddr).MemberList;
                                                natBase.InsertNatVIPGroup(NodeValue.Name, NodeValue);
                                            }
                                        }
                                    }
                                    // Destination-equal case: the NAT rule stays and takes the
                                    // firewall rule's destination list object.
                                    policy1.listDstAddr = policy2.listDstAddr;
                                    break;
                                }

                                else
                                {
                                    bool isContainDestination = OptimizeRule5_ComparePolicyDestinationContain(policy2, policy1);
                                    if (isContainDestination)
                                    {
                                        // Coverage case: the NAT destinations are rewritten in
                                        // place, which may also register VIP groups.
                                        List<string> listUpdateNatDstAddr = OptimizeRule5_PolicyDestinationOptimize(policy2, policy1);
                                        break;

                                    }
                                }
                            }
                            break;
                        }
                    }
                }
            }
            if (listRemove.Count > 0)
            {
                foreach (PolicyOrg p in listRemove)
                {
                    listPolicy.Remove(p);
                }
            }
            return true;
        }
        /// <summary>
        /// Pass 6 pairing test, done entirely by name. Interfaces, destination and service must be
        /// equal; sources are left out because they are what pass 6 trims.
        /// </summary>
        public bool OptimizeRule6_ComparePolicy(PolicyOrg FirewallPolicy, PolicyOrg NatPolicy)
        {
            bool srcIntfCompare = TuningUtil.ListEqual(FirewallPolicy.listSrcIntf, NatPolicy.listSrcIntf);
            bool dstIntfCompare = TuningUtil.ListEqual(FirewallPolicy.listDstIntf, NatPolicy.listDstIntf);
            bool dstAddrCompare = TuningUtil.ListEqual(FirewallPolicy.listDstAddr, NatPolicy.listDstAddr);
            bool serviceCompare = TuningUtil.ListEqual(FirewallPolicy.listService, NatPolicy.listService);

            if (srcIntfCompare)
            {
                if (dstIntfCompare)
                {
                    if (dstAddrCompare)
                    {
                        if (serviceCompare)
                        { 
                            return true;
                        }
                    }
                }
            }
            return false;

        }
        /// <summary>
        /// Flattens both lists and subtracts the NAT entries from the firewall entries. If either
        /// side flattens to nothing, the result is a new empty list. If the subtraction removes
        /// nothing, the original unflattened firewall names come back; otherwise the flattened
        /// remainder is returned. Example: firewall [grpA] flattening to [h1,h2] with NAT
        /// flattening to [h2] gives [h1], and with NAT flattening to [h9] it gives [grpA].
        /// </summary>
        public List<string> OptimizeRule6_PolicySourceOptimize(List<string> listFirewallPolicySrcAddr, List<string> listNatSrcAddr)
        {
            List<string> listFirewallFilteredSrc = new List<string>();
            List<string> listNatSrcAllAddr = new List<string>();
            List<string> listFirewallSrcAllAddr = new List<string>();
            List<string> list;

            foreach (string strFirewallPolicy in listFirewallPolicySrcAddr)
            {
                list = natBase._FWAddressCollections.FlatAddress(strFirewallPolicy);
                listFirewallSrcAllAddr.AddRange(list);
            }

            List<string> list2;
            foreach (string natStr in listNatSrcAddr)
            {
                list2 = natBase._FWAddressCollections.FlatAddress(natStr);
                listNatSrcAllAddr.AddRange(list2);
            }

            if (listFirewallSrcAllAddr.Count > 0 && listNatSrcAllAddr.Count > 0)
            {
                listFirewallFilteredSrc = TuningUtil.ListSubtract(listFirewallSrcAllAddr, listNatSrcAllAddr);
                if (listFirewallFilteredSrc.Count == listFirewallSrcAllAddr.Count)
                {
                    // The caller's own list object is returned here, so the result can be the same
                    // object as the argument.
                    listFirewallFilteredSrc = listFirewallPolicySrcAddr;
                }
                  
            }
            return listFirewallFilteredSrc;

        }
        /// <summary>
        /// This rule deletes the Source-Address of the Firewall Policy that matches the Source_Address of the NAT Policy. 
        /// The  Firewall and NAT Policy must have the same SrcIntf DstIntf Service and DstAddress for a successful Tuning.
        /// </summary>
        /// <returns></returns>
        public bool OptimizePolicy_Rule6()
        {
            // Trims the first firewall rule after each NAT rule. No rule is deleted, the list
            // length never changes, and unlike passes 4 and 5 the NAT rule is left untouched.
            for (int policy_i = 0; policy_i < listPolicy.Count; policy_i++)
            {
                PolicyOrg policy1 = listPolicy[policy_i];
                if (IsNatPolicy(policy1.strOriginal))
                {
                    //find next normal
                    for (int policy_j = policy_i + 1; policy_j < listPolicy.Count; policy_j++)
                    {
                        PolicyOrg policy2 = listPolicy[policy_j];
                        // Only the first firewall rule after the NAT rule is considered. The break
                        // below ends the search even when the pairing test fails.
                        if (IsFirewallPolicy(policy2.strOriginal))
                        {
                            bool isEqual = OptimizeRule6_ComparePolicy(policy2, policy1);
                            if (isEqual)
                            {
                                // Identical source lists leave nothing to trim.
                                if (TuningUtil.ListEqual(policy2.listSrcAddr,policy1.listSrcAddr))
                                {
                                    break;
                                }

                                List<string> listContainFirewallSrc = new List<string>();
                                listContainFirewallSrc = TuningUtil.GetListNameOverlap(policy2.listSrcAddr, policy1.listSrcAddr);
                                // Only names that the firewall and NAT rules literally share are
                                // removed from the firewall rule. Members covered through a group
                                // are not removed. If every firewall source is shared, nothing is
                                // removed, so the source list never ends up empty.
                                if (listContainFirewallSrc.Count > 0 && listContainFirewallSrc.Count < policy2.listSrcAddr.Count)
                                {
                                    // Example: firewall sources [a,b,c] with NAT sources [b,x]
                                    // share [b], and since 1 is less than 3 the firewall rule
                                    // keeps [a,c].
                                    policy2.listSrcAddr = TuningUtil.ListSubtract(policy2.listSrcAddr, listContainFirewallSrc);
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
        /// Pass 7 pairing test. Interfaces, source and service must be equal by name; destinations
        /// are left out because pass 7 trims them.
        /// </summary>
        public bool OptimizeRule7_ComparePolicy(PolicyOrg FirewallPolicy, PolicyOrg NatPolicy)
        {
            bool srcIntfCompare = TuningUtil.ListEqual(FirewallPolicy.listSrcIntf, NatPolicy.listSrcIntf);
            bool dstIntfCompare = TuningUtil.ListEqual(FirewallPolicy.listDstIntf, NatPolicy.listDstIntf);
            bool srcAddrCompare = TuningUtil.ListEqual(FirewallPolicy.listSrcAddr,NatPolicy.listSrcAddr);
            bool serviceCompare = TuningUtil.ListEqual(FirewallPolicy.listService, NatPolicy.listService);

            if (srcIntfCompare)
            {
                if (dstIntfCompare)
                {
                    if (srcAddrCompare)
                    {
                        if (serviceCompare)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;

        }
        /// <summary>
        /// Destination twin of the pass 6 flattening helper, with the same three outcomes: an empty
        /// list when either side flattens to nothing, the original names when nothing is
        /// subtracted, and otherwise the flattened remainder.
        /// </summary>
        public List<string> OptimizeRule7_PolicyDestinationOptimize(List<string> listFirewallPolicyDstAddr, List<string> listNatDstAddr)
        {
            List<string> listFirewallFilteredDst = new List<string>();
            List<string> listNatDstAllAddr = new List<string>();
            List<string> listFirewallDstAllAddr = new List<string>();
            List<string> list;

            foreach (string strFirewallPolicy in listFirewallPolicyDstAddr)
            {
                list = natBase._FWAddressCollections.FlatAddress(strFirewallPolicy);
                listFirewallDstAllAddr.AddRange(list);
            }

            List<string> list2;
            foreach (string natStr in listNatDstAddr)
            {
                list2 = natBase._FWAddressCollections.FlatAddress(natStr);
                listNatDstAllAddr.AddRange(list2);
            }

            if (listFirewallDstAllAddr.Count > 0 && listNatDstAllAddr.Count > 0)
            {
                listFirewallFilteredDst = TuningUtil.ListSubtract(listFirewallDstAllAddr, listNatDstAllAddr);
                if (listFirewallFilteredDst.Count == listFirewallDstAllAddr.Count)
                {
                    listFirewallFilteredDst = listFirewallPolicyDstAddr;
                }
            }
            return listFirewallFilteredDst;
        }

        /// <summary>
        /// This rule deletes the Destination-Address of the Firewall Policy that matches the Destination_Address of the NAT Policy. 
        /// The  Firewall and NAT Policy must have exactly the same SrcIntf DstIntf Service and SrcAddress for a successful Tuning.
        /// </summary>
        /// <returns></returns>
        public bool OptimizePolicy_Rule7()
        {
            // Mirror of pass 6 on destinations. The first firewall rule after each NAT rule loses
            // the destination names it literally shares with that NAT rule.
            for (int policy_i = 0; policy_i < listPolicy.Count; policy_i++)
            {
                PolicyOrg policy1 = listPolicy[policy_i];
                if (IsNatPolicy(policy1.strOriginal))
                {
                    //find next normal
                    for (int policy_j = policy_i + 1; policy_j < listPolicy.Count; policy_j++)
                    {
                        PolicyOrg policy2 = listPolicy[policy_j];
                        if (IsFirewallPolicy(policy2.strOriginal))
                        {
                            bool isEqual = OptimizeRule7_ComparePolicy(policy2, policy1);
                            if (isEqual)
                            {
                                if (TuningUtil.ListEqual(policy2.listDstAddr, policy1.listDstAddr))
                                {
                                    break;
                                }

                                List<string> listContainFirewallDst = new List<string>();
                                listContainFirewallDst = TuningUtil.GetListNameOverlap(policy2.listDstAddr, policy1.listDstAddr);
                                // As in pass 6, nothing is removed when no name or every name is
                                // shared, so the destination list is never emptied. Example:
                                // firewall [d1,d2] with NAT [d2] becomes [d1].
                                if (listContainFirewallDst.Count > 0 && listContainFirewallDst.Count < policy2.listDstAddr.Count)
                                {
                                    policy2.listDstAddr = TuningUtil.ListSubtract(policy2.listDstAddr, listContainFirewallDst);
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
        /// Shadowed rules contribute only their comment. Each distinct, non-empty comment is
        /// appended to the covering rule, whose addresses, services and translation stay as they
        /// were, and the shadowed rules are returned for deletion.
        /// </summary>
        public List<PolicyOrg> OptimizeRule8_MergeShadowPolicy(List<PolicyOrg> listMerge)
        {
            List<PolicyOrg> listRemove = new List<PolicyOrg>();
            PolicyOrg policy1 = listMerge[0];
            for (int index = 1; index < listMerge.Count; index++)
            {
                if (string.IsNullOrEmpty(listMerge[index].strAutoGenComment) == false && policy1.strAutoGenComment.Equals(listMerge[index].strAutoGenComment) == false)
                {
                    policy1.strAutoGenComment = policy1.strAutoGenComment + " --- " + listMerge[index].strAutoGenComment;
                }

                listRemove.Add(listMerge[index]);
            }
            return listRemove;
        }
        /// <summary>
        /// Policy2 is merged away only if policy1 covers its sources, destinations and services.
        /// Both interfaces must be equal. Pool names are not compared, since policy1 matches first.
        /// </summary>
        public bool OptimizeRule8_ComparePolicy(PolicyOrg policy1, PolicyOrg policy2)
        {
            // Shadowing is judged only between rules with identical source and destination
            // interfaces by name.
            if (TuningUtil.ListEqual(policy1.listSrcIntf, policy2.listSrcIntf) == false || TuningUtil.ListEqual(policy1.listDstIntf, policy2.listDstIntf) == false)
            {
                return false;
            }
            // Each test returns early, so destinations and services are flattened only when the
            // fields checked before them are covered.
            bool srcAddrCompare = CompareAddressShadow(policy1.listSrcAddr, policy2.listSrcAddr);
            if (srcAddrCompare == false)
            {
                return false;
            }
            bool dstAddrCompare = CompareAddressShadow(policy1.listDstAddr, policy2.listDstAddr);
            if (dstAddrCompare == false)
            {
                return false;
            }
            bool serviceCompare = CompareServiceShadow(policy1.listService, policy2.listService);
            if (serviceCompare == false)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Pass 8 drops NAT rules shadowed by the anchor NAT rule of their consecutive run, using
        /// the run scan of pass 1. A run ends at the first rule that is not covered, so a covered
        /// rule after an uncovered one is removed only if the next anchor covers it.
        /// </summary>
        public bool OptimizePolicy_Rule8()
        {
            List<PolicyOrg> listRemove = new List<PolicyOrg>();
            for (int policy_i = 0; policy_i < listPolicy.Count; policy_i++)
            {
                
                PolicyOrg policy1 = listPolicy[policy_i];
                if (IsNatPolicy(policy1.strOriginal))
                {
                     
                    List<PolicyOrg> listMerge = new List<PolicyOrg>();
                    listMerge.Add(policy1);
                    for (int policy_j = policy_i + 1; policy_j < listPolicy.Count; policy_j++)
                    {
                        PolicyOrg policy2 = listPolicy[policy_j];
                        if (IsNatPolicy(policy2.strOriginal) == false)
                        {
                            if (listMerge.Count > 1)
                            {
                                List<PolicyOrg> listRemovePolicy = OptimizeRule8_MergeShadowPolicy(listMerge);
                                listRemove.AddRange(listRemovePolicy);
                            }


                            break;
                        }
 
                        // Coverage is one-way: the anchor must cover the later rule, not the
                        // reverse.
                        bool isShadow = OptimizeRule8_ComparePolicy(policy1, policy2);
                        if (isShadow)
                        {
                            listMerge.Add(policy2);
                            // Skips absorbed rules so that they are never used as anchors, as in
                            // pass 1.
                            policy_i++;
                            if (policy_j == listPolicy.Count - 1)
                            {
                                List<PolicyOrg> listRemovePolicy = OptimizeRule8_MergeShadowPolicy(listMerge);
                                listRemove.AddRange(listRemovePolicy);
                            }
                        }
                        else
                        {
                            if (listMerge.Count > 1)
                            {
                                List<PolicyOrg> listRemovePolicy = OptimizeRule8_MergeShadowPolicy(listMerge);
                                listRemove.AddRange(listRemovePolicy);
                            }
                            break;

                        }
                    }//for 
                }
                else
                {
                    continue;
                }
            }//for
            // Shadowed rules are removed only after the scan, so the indexes used during the scan
            // remain valid.
            if (listRemove.Count > 0)
            {
                foreach (PolicyOrg p in listRemove)
                {
                    listPolicy.Remove(p);
                }
            }
            return true;
        }

    }
}
