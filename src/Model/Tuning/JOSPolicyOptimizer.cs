/*
 * Rewrites a list of firewall, NAT and VPN rules in place, merging or trimming NAT rules against
 * each other and against the firewall rules that follow them, then returns the shortened list.
 * OptimizePolicy runs eight passes in a fixed order: four passes merge runs of consecutive
 * matching NAT rules (by source, destination, service, or shadowing), and four pair each NAT rule
 * with the first firewall rule after it to fold, share or trim addresses. Address and service
 * names are expanded through the collections held by natBase, group membership is read from its GC
 * store, and Rule 5 may register VIP groups on natBase. Passes that drop rules collect them during
 * the scan and remove them only afterwards. When the final count differs from nInputPolicyNum,
 * rule names are renumbered within each block between firewall or VPN rules.
 */
using DalneTec.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DalneTec.Model.Tuning
{
    /// <summary>
    /// Holds the cloned rules in the inherited listPolicy field and the JunOS tuning context in
    /// natBase; every pass reads and edits that one list and the stores reached through natBase.
    /// </summary>
    public class JOSPolicyOptimizer : PolicyOptimizer
    {
        /// <summary>
        /// Compared with listPolicy.Count at the end of OptimizePolicy, where renumbering runs only
        /// when the two differ. Nothing in this class assigns it, so it holds whatever the caller
        /// sets, zero by default; with zero, any non-empty result is renumbered.
        /// </summary>
        public int nInputPolicyNum;
        /// <summary>
        /// Supplies the address collection, its group store GC, the service collection and
        /// InsertNatVIPGroup. The constructor fills it with an as-cast, so it is null when Base is
        /// another NATTuningBase type, and every flattening or group lookup below then throws
        /// NullReferenceException.
        /// </summary>
        private NATTuningJunOS natBase;
        /// <summary>
        /// Builds a fresh listPolicy from the Clone result of each input rule, so the passes edit
        /// the objects Clone returns and the caller's list object is never stored. An empty
        /// listInput leaves listPolicy empty, and a null one throws on Count.
        /// </summary>
        public JOSPolicyOptimizer(List<PolicyOrg> listInput, NATTuningBase Base)
        {
            this.listPolicy = new List<PolicyOrg>();
            if (this.listPolicy != null && listInput.Count > 0)
            {
                PolicyOrg policyTMP = new PolicyOrg();
                foreach (PolicyOrg policy in listInput)
                {
                    policyTMP = new PolicyOrg();
                    policyTMP = policy.Clone();
                    // Input order is kept, which the passes depend on: they only compare a NAT
                    // rule with rules that come after it.
                    this.listPolicy.Add(policyTMP);
                }
            }

            natBase = Base as NATTuningJunOS;
        }

        /// <summary>
        /// Rule kinds are told apart only by exact, case-sensitive equality of strOriginal with a
        /// fixed label, and a null strOriginal throws here. Any other label counts as neither
        /// firewall, NAT nor VPN, which matters in ReOrderOptimizedNatPolicy and in the scans that
        /// stop on non-NAT rules.
        /// </summary>
        public Boolean IsFirewallPolicy(string Original)
        {
            if (Original.Equals("firewall rule"))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Every pass starts its scan from rules that pass this test, and Rules 1, 2, 3 and 8 end a
        /// merge run at the first rule that fails it.
        /// </summary>
        public Boolean IsNatPolicy(string Original)
        {
            if (Original.Equals("nat rule"))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Within this class it is called by ReOrderOptimizedNatPolicy, where a VPN rule, like a
        /// firewall rule, restarts the numbering.
        /// </summary>
        public Boolean IsVPNPolicy(string Original)
        {
            if (Original.Equals("vpn rule"))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Renames every rule that is neither firewall nor VPN as a running number followed by
        /// strOrigName, restarting at 1 after each firewall or VPN rule. For [NAT a, NAT b,
        /// firewall f, NAT c] the names become "1a", "2b", f unchanged, "1c". The prefix is built
        /// on strOrigName rather than strName, so calling this again yields the same names instead
        /// of stacking numbers.
        /// </summary>
        public void ReOrderOptimizedNatPolicy()
        {
            int count = 0;
            string strCount = "";
            foreach (PolicyOrg policy in this.listPolicy)
            {
                if (this.IsFirewallPolicy(policy.strOriginal)
                 || this.IsVPNPolicy(policy.strOriginal))
                {
                    count = 0;
                    continue;
                }
                else
                {
                    count++;
                    strCount = count.ToString();
                    policy.strName = strCount + policy.strOrigName;
                }
            }
        }

        /// <summary>
        /// Runs the passes in a fixed order: the source, destination and service merges, the shadow
        /// removal of Rule 8, then the NAT-to-firewall passes 4 to 7. Each pass edits listPolicy in
        /// place and sees the result of the ones before it, so reordering the calls changes which
        /// rules match. A false result stops the chain and returns the list as far as it got.
        /// </summary>
        public override List<PolicyOrg> OptimizePolicy()
        {
            Boolean bRet = OptimizePolicy_Rule1();
            if (!bRet)
            {
                return this.listPolicy;
            }

            bRet = OptimizePolicy_Rule2();
            if (!bRet)
            {
                return this.listPolicy;
            }

            bRet = OptimizePolicy_Rule3();
            if (!bRet)
            {
                return this.listPolicy;
            }

            bRet = OptimizePolicy_Rule8();
            if (!bRet)
            {
                return this.listPolicy;
            }

            bRet = OptimizePolicy_Rule4();
            if (!bRet)
            {
                return this.listPolicy;
            }

            bRet = OptimizePolicy_Rule5();
            if (!bRet)
            {
                return this.listPolicy;
            }

            bRet = OptimizePolicy_Rule6();
            if (!bRet)
            {
                return this.listPolicy;
            }

            bRet = OptimizePolicy_Rule7();
            if (!bRet)
            {
                return this.listPolicy;
            }


            // Renumbering depends only on the count, so a run where Rules 6 and 7 trimmed address
            // lists but no rule was removed keeps the old names.
            if (nInputPolicyNum != listPolicy.Count)
                ReOrderOptimizedNatPolicy();

            return this.listPolicy;
        }

        /// <summary>
        /// Tells whether the addresses in listAddr2 are covered by those in listAddr1. Equal name
        /// lists match at once; otherwise both sides are expanded name by name through FlatAddress
        /// and concatenated. The test is one-sided: for listAddr1 = [grpA] flattening to [h1, h2,
        /// h3] and listAddr2 = [h2, h3], an overlap of [h2, h3] gives 2 = 2 and true, while
        /// swapping the arguments gives 2 against 3 and false.
        /// </summary>
        public Boolean CompareAddressShadow(List<string> listAddr1, List<string> listAddr2)
        {
            if (TuningUtil.ListEqual(listAddr1, listAddr2))
            {
                return true;
            }

            List<string> listFlatObject1 = new List<string>();
            foreach (string addr1 in listAddr1)
            {
                List<string> listFlatAddr = natBase._FWAddressCollections.FlatAddress(addr1);
                listFlatObject1.AddRange(listFlatAddr);
            }


            List<string> listFlatObject2 = new List<string>();
            foreach (string addr2 in listAddr2)
            {
                List<string> listFlatAddr = natBase._FWAddressCollections.FlatAddress(addr2);
                listFlatObject2.AddRange(listFlatAddr);
            }

            // Once the name lists differ, an empty flat side means no shadow rather than a vacuous
            // match.
            if (listFlatObject1.Count == 0 || listFlatObject2.Count == 0)
                return false;

            List<string> listOverlap = TuningUtil.GetListNameOverlap(listFlatObject1, listFlatObject2);
            if (listOverlap.Count == listFlatObject2.Count)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Service counterpart of CompareAddressShadow, expanding names through FlatService. It
        /// needs a non-empty overlap as long as the second flat list, so a second list that
        /// flattens to nothing never counts as covered. With [web] flattening to [http, https], it
        /// covers [https] but not [https, ssh].
        /// </summary>
        public Boolean CompareServiceShadow(List<string> listServ1, List<string> listServ2)
        {
            if (TuningUtil.ListEqual(listServ1, listServ2))
            {
                return true;
            }

            List<string> listFlatService1 = new List<string>();
            foreach (string service1 in listServ1)
            {
                List<string> listFlatService = natBase._FWServiceCollections.FlatService(service1);
                listFlatService1.AddRange(listFlatService);
            }


            List<string> listFlatService2 = new List<string>();
            foreach (string service2 in listServ2)
            {
                List<string> listFlatService = natBase._FWServiceCollections.FlatService(service2);
                listFlatService2.AddRange(listFlatService);
            }

            List<string> listOverlap = TuningUtil.GetListNameOverlap(listFlatService1, listFlatService2);

            if (listOverlap.Count > 0)
            {
                if (listOverlap.Count == listFlatService2.Count)
                {
                    return true;
                }
                return false;
            }

            return false;
        }

        // Rule1. If two or more rules （not only inbound rule) with (same incoming interface，source zone，destination zone，service)，the opt process will the source security zone specification within origin rules as group zones, to generate a minor list of consolidated rules. 
        // Warning: this optimization will result in changes in the sequence of rules which implange that the permit range is expanded. 
        public List<PolicyOrg> OptimizeRule1_MergePolicySource(List<PolicyOrg> listMerge)
        {
            // Folds the sources of every later rule in listMerge into listMerge[0], which stays in
            // listPolicy and is edited in place, and returns the other rules for the caller to
            // remove. listMerge must hold at least one rule; the callers pass two or more.
            List<PolicyOrg> policyNeedDel = new List<PolicyOrg>();

            PolicyOrg policyMerge = new PolicyOrg();
            // The rule kept is the first of the run, the one every other rule was compared with.
            policyMerge = listMerge[0];
            for (int i = 1; i < listMerge.Count(); i++)
            {
                if (!String.IsNullOrEmpty(listMerge[i].strAutoGenComment)
                 && !policyMerge.strAutoGenComment.Equals(listMerge[i].strAutoGenComment))
                {
                    policyMerge.strAutoGenComment += " --- " + listMerge[i].strAutoGenComment;
                }
                policyNeedDel.Add(listMerge[i]);
                // Union of source names in first-seen order, skipping names already present.
                foreach (string address in listMerge[i].listSrcAddr)
                {
                    if (!policyMerge.listSrcAddr.Contains(address))
                    {
                        policyMerge.listSrcAddr.Add(address);
                    }
                }
            }

            // "all" absorbs every other source name, so [h1, all, h2] becomes [all]. The test is
            // case-sensitive, unlike the "ALL" used for services in Rule 3.
            if (policyMerge.listSrcAddr.Contains("all"))
            {
                policyMerge.listSrcAddr.Clear();
                policyMerge.listSrcAddr.Add("all");
            }

            List<string> listPickGrp = new List<string>();
            // Second clean-up: drops any source name that is already a member, directly or through
            // nested groups, of a group named in the same list. For [grpA, h1, h2] with h1 inside
            // grpA the result is [grpA, h2].
            List<string> listAddrAfterPick = PickGroupObject(policyMerge.listSrcAddr);
            if (listAddrAfterPick.Count > 0)
            {
                foreach (string address in policyMerge.listSrcAddr)
                {
                    if (CheckGroupMember(address, listAddrAfterPick))
                    {
                        listPickGrp.Add(address);
                    }
                }
            }

            if (listPickGrp.Count > 0)
            {
                List<string> listSubtract = TuningUtil.ListSubtract(policyMerge.listSrcAddr, listPickGrp);
                // When the subtraction would leave no name, the list is kept as it is, so this
                // step never empties the merged rule's sources.
                if (listSubtract.Count > 0)
                {
                    policyMerge.listSrcAddr = listSubtract;
                }
            }

            return policyNeedDel;
        }

        /// <summary>
        /// Decides whether policy2 may join policy1's source merge: both rules must lack a pool
        /// list or both must have equal pool lists, and interfaces, destination addresses and
        /// services must be equal by name. Sources are left out because they are what the merge
        /// combines. A rule with pools never merges with one without.
        /// </summary>
        public Boolean OptimizeRule1_ComparePolicy(PolicyOrg policy1, PolicyOrg policy2)
        {
            if (policy1.listPoolName == null && policy2.listPoolName == null)
            {
                Boolean bCmpSrc = TuningUtil.ListEqual(policy1.listSrcIntf, policy2.listSrcIntf);
                Boolean bCmpDst = TuningUtil.ListEqual(policy1.listDstIntf, policy2.listDstIntf);
                Boolean bCmpDstAddr = TuningUtil.ListEqual(policy1.listDstAddr, policy2.listDstAddr);
                Boolean bCmpServ = TuningUtil.ListEqual(policy1.listService, policy2.listService);

                if (bCmpSrc && bCmpDst && bCmpDstAddr && bCmpServ)
                {
                    return true;
                }
            }
            else if (policy1.listPoolName != null && policy2.listPoolName != null)
            {
                Boolean bCmpPool = TuningUtil.ListEqual(policy1.listPoolName, policy2.listPoolName);
                if (bCmpPool)
                {
                    Boolean bCmpSrc = TuningUtil.ListEqual(policy1.listSrcIntf, policy2.listSrcIntf);
                    Boolean bCmpDst = TuningUtil.ListEqual(policy1.listDstIntf, policy2.listDstIntf);
                    Boolean bCmpDstAddr = TuningUtil.ListEqual(policy1.listDstAddr, policy2.listDstAddr);
                    Boolean bCmpServ = TuningUtil.ListEqual(policy1.listService, policy2.listService);

                    if (bCmpSrc && bCmpDst && bCmpDstAddr && bCmpServ)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Groups consecutive NAT rules that match the first rule of their run and merges each
        /// group through OptimizeRule1_MergePolicySource. Every candidate is compared with policy1,
        /// not with the rule added just before it. A run ends at the first non-NAT rule or the
        /// first mismatch, so firewall or VPN rules between NAT rules split the runs.
        /// </summary>
        public Boolean OptimizePolicy_Rule1()
        {
            List<PolicyOrg> policyNeedDel = new List<PolicyOrg>();
            for (int i = 0; i < listPolicy.Count; i++)
            {
                PolicyOrg policy1 = listPolicy[i];
                if (IsNatPolicy(policy1.strOriginal))
                {
                    List<PolicyOrg> mergeList = new List<PolicyOrg>();
                    mergeList.Add(policy1);
                    for (int j = i + 1; j < listPolicy.Count; j++)
                    {
                        PolicyOrg policy2 = listPolicy[j];
                        if (!IsNatPolicy(policy2.strOriginal))
                        {
                            if(mergeList.Count>1)
                            {
                                //process merge
                                List<PolicyOrg> policyNeedDel_OnceMerge = OptimizeRule1_MergePolicySource(mergeList);
                                policyNeedDel.AddRange(policyNeedDel_OnceMerge);
                            }
                            break;
                        }

                        Boolean bCompare = OptimizeRule1_ComparePolicy(policy1, policy2);
                        if (bCompare)
                        {
                            mergeList.Add(policy2);
                            // Advancing i with each match makes the outer loop resume after the
                            // run, so an absorbed rule never starts a run of its own. For [N1, N2,
                            // N3, F] with N2 and N3 matching N1, i goes from 0 to 2 here and the
                            // outer loop continues at F.
                            i++;
                            // When the run reaches the end of the list no break fires, so the
                            // merge for the final run has to happen here.
                            if (j == listPolicy.Count - 1)
                            {
                                policyNeedDel.AddRange(OptimizeRule1_MergePolicySource(mergeList));
                            }
                        }
                        else
                        {
                            if (mergeList.Count > 1)
                            {
                                //process merge
                                List<PolicyOrg> policyNeedDel_OnceMerge = OptimizeRule1_MergePolicySource(mergeList);
                                policyNeedDel.AddRange(policyNeedDel_OnceMerge);
                            }
                            break;
                        }
                    }
                }
            }

            // Removal waits until the scan is done so the indices i and j stay valid while
            // scanning; List.Remove takes out one matching element per listed rule.
            if (policyNeedDel.Count > 0)
            {
                foreach (PolicyOrg policy in policyNeedDel)
                {
                    listPolicy.Remove(policy);
                }
            }
            return true;
        }

        /// <summary>
        /// Keeps the names for which GC.CheckPKConstrain returns false, in their original order.
        /// CheckGroupMember fetches exactly these names from GC with GetValueByPK as AddressGroup
        /// objects, so they are the names treated as address groups.
        /// </summary>
        public List<string> PickGroupObject(List<string> listAddress)
        {
            List<string> listPickGrp = new List<string>();
            foreach (string strAddress in listAddress)
            {
                if (natBase._FWAddressCollections.GC.CheckPKConstrain(strAddress) == false)
                {
                    listPickGrp.Add(strAddress);
                }
            }
            return listPickGrp;
        }
        /// <summary>
        /// Tells whether strAddr belongs to any group in listGrpAddr, testing direct membership
        /// first and then recursing into the members of each group that are themselves groups. It
        /// returns at the first group that contains strAddr, so h1 inside grpB inside grpA is found
        /// through the recursive call on grpA's members.
        /// </summary>
        public Boolean CheckGroupMember(string strAddr, List<string> listGrpAddr)
        {
            foreach (string strGrpAddr in listGrpAddr)
            {
                AddressGroup addrGrp = natBase._FWAddressCollections.GC.GetValueByPK(strGrpAddr);
                if (addrGrp.HasMember(strAddr))
                {
                    return true;
                }

                //for nest group
                List<string> listNestObject = PickGroupObject(addrGrp.MemberList);
                if (listNestObject.Count > 0)
                {
                    if (CheckGroupMember(strAddr, listNestObject))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        // Rule2. If two or more rules （not only inbound rule) with (same incoming interface，source zone，source IP + specification，service)，the opt process will the destination security zone specification within origin rules as group zones，the destination address specification within origin rules as group address to generate a minor list of consolidated rules. 
        // Warning: this optimization will result in changes in the sequence of rules which implange that the permit range is expanded. 
        public List<PolicyOrg> OptimizeRule2_MergePolicyDestination(List<PolicyOrg> listMerge)
        {
            // Destination counterpart of the Rule 1 merge: listMerge[0] is kept and edited in
            // place, the destination names of the others are added without duplicates, and those
            // others are returned for removal.
            List<PolicyOrg> policyNeedDel = new List<PolicyOrg>();

            PolicyOrg policyMerge = new PolicyOrg();
            policyMerge = listMerge[0];
            for (int i = 1; i < listMerge.Count(); i++)
            {
                if (!String.IsNullOrEmpty(listMerge[i].strAutoGenComment)
                 && !policyMerge.strAutoGenComment.Equals(listMerge[i].strAutoGenComment))
                {
                    policyMerge.strAutoGenComment += " --- " + listMerge[i].strAutoGenComment;
                }
                policyNeedDel.Add(listMerge[i]);
                foreach (string address in listMerge[i].listDstAddr)
                {
                    if (!policyMerge.listDstAddr.Contains(address))
                    {
                        policyMerge.listDstAddr.Add(address);
                    }
                }
            }

            // "all" replaces every other destination name, matched case-sensitively.
            if (policyMerge.listDstAddr.Contains("all"))
            {
                policyMerge.listDstAddr.Clear();
                policyMerge.listDstAddr.Add("all");
            }

            List<string> listPickGrp = new List<string>();
            // Destination names already covered by a group in the same list, directly or nested,
            // are removed; a subtraction that would empty the list is skipped.
            List<string> listAddrAfterPick = PickGroupObject(policyMerge.listDstAddr);
            if (listAddrAfterPick.Count > 0)
            {
                foreach (string address in policyMerge.listDstAddr)
                {
                    if (CheckGroupMember(address, listAddrAfterPick))
                    {
                        listPickGrp.Add(address);
                    }
                }
            }

            if (listPickGrp.Count > 0)
            {
                List<string> listSubtract = TuningUtil.ListSubtract(policyMerge.listDstAddr, listPickGrp);
                if (listSubtract.Count > 0)
                {
                    policyMerge.listDstAddr = listSubtract;
                }
            }
            return policyNeedDel;
        }

        /// <summary>
        /// Match test for the destination merge: the same pool rule as Rule 1, then equal
        /// interfaces, source addresses and services by name; destinations are what gets merged.
        /// </summary>
        public Boolean OptimizeRule2_ComparePolicy(PolicyOrg policy1, PolicyOrg policy2)
        {
            if (policy1.listPoolName == null && policy2.listPoolName == null)
            {
                Boolean bCmpSrc = TuningUtil.ListEqual(policy1.listSrcIntf, policy2.listSrcIntf);
                Boolean bCmpDst = TuningUtil.ListEqual(policy1.listDstIntf, policy2.listDstIntf);
                Boolean bCmpSrcAddr = TuningUtil.ListEqual(policy1.listSrcAddr, policy2.listSrcAddr);
                Boolean bCmpServ = TuningUtil.ListEqual(policy1.listService, policy2.listService);

                if (bCmpSrc && bCmpDst && bCmpSrcAddr && bCmpServ)
                {
                    return true;
                }
            }
            else if (policy1.listPoolName != null && policy2.listPoolName != null)
            {
                Boolean bCmpPool = TuningUtil.ListEqual(policy1.listPoolName, policy2.listPoolName);
                if (bCmpPool)
                {
                    Boolean bCmpSrc = TuningUtil.ListEqual(policy1.listSrcIntf, policy2.listSrcIntf);
                    Boolean bCmpDst = TuningUtil.ListEqual(policy1.listDstIntf, policy2.listDstIntf);
                    Boolean bCmpSrcAddr = TuningUtil.ListEqual(policy1.listSrcAddr, policy2.listSrcAddr);
                    Boolean bCmpServ = TuningUtil.ListEqual(policy1.listService, policy2.listService);

                    if (bCmpSrc && bCmpDst && bCmpSrcAddr && bCmpServ)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Same run scan as Rule 1, merging destinations. Because Rule 1 has already run, source
        /// lists are compared as that pass left them, including any widened by its merges.
        /// </summary>
        public Boolean OptimizePolicy_Rule2()
        {
            List<PolicyOrg> policyNeedDel = new List<PolicyOrg>();
            for (int i = 0; i < listPolicy.Count; i++)
            {
                PolicyOrg policy1 = listPolicy[i];
                if (IsNatPolicy(policy1.strOriginal))
                {
                    List<PolicyOrg> mergeList = new List<PolicyOrg>();
                    mergeList.Add(policy1);
                    for (int j = i + 1; j < listPolicy.Count; j++)
                    {
                        PolicyOrg policy2 = listPolicy[j];
                        if (!IsNatPolicy(policy2.strOriginal))
                        {
                            if (mergeList.Count > 1)
                            {
                                //process merge
                                List<PolicyOrg> policyNeedDel_OnceMerge = OptimizeRule2_MergePolicyDestination(mergeList);
                                policyNeedDel.AddRange(policyNeedDel_OnceMerge);
                            }
                            break;
                        }

                        Boolean bCompare = OptimizeRule2_ComparePolicy(policy1, policy2);
                        if (bCompare)
                        {
                            mergeList.Add(policy2);
                            // Skips the absorbed rules, as in Rule 1.
                            i++;
                            if (j == listPolicy.Count - 1)
                            {
                                policyNeedDel.AddRange(OptimizeRule2_MergePolicyDestination(mergeList));
                            }
                        }
                        else
                        {
                            if (mergeList.Count > 1)
                            {
                                //process merge
                                List<PolicyOrg> policyNeedDel_OnceMerge = OptimizeRule2_MergePolicyDestination(mergeList);
                                policyNeedDel.AddRange(policyNeedDel_OnceMerge);
                            }

                            break;
                        }
                    }
                }
            }

            // Deferred removal after the whole scan, for the same index reason as in Rule 1.
            if (policyNeedDel.Count > 0)
            {
                foreach (PolicyOrg policy in policyNeedDel)
                {
                    listPolicy.Remove(policy);
                }
            }
            return true;
        }


        // Rule3. If two or more rules （not only inbound rule), with (same incoming interface，source zone，source IP + specification，destination zone，destination address specification)，the opt process will merge the service to generate a minor list of consolidated rules. 
        // Warning: This optimization might cause excessing permission or no change due to the service protocol difference between UTM device and security device. In this case, do not use this optimization.  
        public List<PolicyOrg> OptimizeRule3_MergePolicyService(List<PolicyOrg> listMerge)
        {
            // Unions the service names of the run into listMerge[0] and returns the rest for
            // removal. Unlike the address merges there is no group folding for services.
            List<PolicyOrg> policyNeedDel = new List<PolicyOrg>();

            PolicyOrg policyMerge = new PolicyOrg();
            policyMerge = listMerge[0];
            for (int i = 1; i < listMerge.Count(); i++)
            {
                if (!String.IsNullOrEmpty(listMerge[i].strAutoGenComment)
                 && !policyMerge.strAutoGenComment.Equals(listMerge[i].strAutoGenComment))
                {
                    policyMerge.strAutoGenComment += " --- " + listMerge[i].strAutoGenComment;
                }
                policyNeedDel.Add(listMerge[i]);
                foreach (string service in listMerge[i].listService)
                {
                    if (!policyMerge.listService.Contains(service))
                    {
                        policyMerge.listService.Add(service);
                    }
                }
            }

            // "ALL", matched exactly in upper case, replaces every other service name in the
            // merged rule.
            if (policyMerge.listService.Contains("ALL"))
            {
                policyMerge.listService.Clear();
                policyMerge.listService.Add("ALL");
            }

            return policyNeedDel;
        }

        /// <summary>
        /// Match test for the service merge: the same pool rule as Rules 1 and 2, then equal
        /// interfaces and equal source and destination name lists; services are left out.
        /// </summary>
        public Boolean OptimizeRule3_ComparePolicy(PolicyOrg policy1, PolicyOrg policy2)
        {
            if (policy1.listPoolName == null && policy2.listPoolName == null)
            {
                Boolean bCmpSrc = TuningUtil.ListEqual(policy1.listSrcIntf, policy2.listSrcIntf);
                Boolean bCmpDst = TuningUtil.ListEqual(policy1.listDstIntf, policy2.listDstIntf);
                Boolean bCmpSrcAddr = TuningUtil.ListEqual(policy1.listSrcAddr, policy2.listSrcAddr);
                Boolean bCmpDstAddr = TuningUtil.ListEqual(policy1.listDstAddr, policy2.listDstAddr);

                if (bCmpSrc && bCmpDst && bCmpSrcAddr && bCmpDstAddr)
                {
                    return true;
                }
            }
            else if (policy1.listPoolName != null && policy2.listPoolName != null)
            {
                Boolean bCmpPool = TuningUtil.ListEqual(policy1.listPoolName, policy2.listPoolName);
                if (bCmpPool)
                {
                    Boolean bCmpSrc = TuningUtil.ListEqual(policy1.listSrcIntf, policy2.listSrcIntf);
                    Boolean bCmpDst = TuningUtil.ListEqual(policy1.listDstIntf, policy2.listDstIntf);
                    Boolean bCmpSrcAddr = TuningUtil.ListEqual(policy1.listSrcAddr, policy2.listSrcAddr);
                    Boolean bCmpDstAddr = TuningUtil.ListEqual(policy1.listDstAddr, policy2.listDstAddr);

                    if (bCmpSrc && bCmpDst && bCmpSrcAddr && bCmpDstAddr)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Same run scan again, merging services, and it compares the address lists as Rules 1 and
        /// 2 left them.
        /// </summary>
        public Boolean OptimizePolicy_Rule3()
        {
            List<PolicyOrg> policyNeedDel = new List<PolicyOrg>();
            for (int i = 0; i < listPolicy.Count; i++)
            {
                PolicyOrg policy1 = listPolicy[i];
                if (IsNatPolicy(policy1.strOriginal))
                {
                    List<PolicyOrg> mergeList = new List<PolicyOrg>();
                    mergeList.Add(policy1);
                    for (int j = i + 1; j < listPolicy.Count; j++)
                    {
                        PolicyOrg policy2 = listPolicy[j];
                        if (!IsNatPolicy(policy2.strOriginal))
                        {
                            if (mergeList.Count > 1)
                            {
                                //process merge
                                List<PolicyOrg> policyNeedDel_OnceMerge = OptimizeRule3_MergePolicyService(mergeList);
                                policyNeedDel.AddRange(policyNeedDel_OnceMerge);
                            }
                            break;
                        }

                        Boolean bCompare = OptimizeRule3_ComparePolicy(policy1, policy2);

                        if (bCompare)
                        {
                            mergeList.Add(policy2);
                            i++;
                            if (j == listPolicy.Count - 1)
                            {
                                policyNeedDel.AddRange(OptimizeRule3_MergePolicyService(mergeList));
                            }
                        }
                        else
                        {
                            if (mergeList.Count > 1)
                            {
                                //process merge
                                List<PolicyOrg> policyNeedDel_OnceMerge = OptimizeRule3_MergePolicyService(mergeList);
                                policyNeedDel.AddRange(policyNeedDel_OnceMerge);
                            }
                            break;
                        }
                    }
                }
            }

            if (policyNeedDel.Count > 0)
            {
                foreach (PolicyOrg policy in policyNeedDel)
                {
                    listPolicy.Remove(policy);
                }
            }
            return true;
        }

        // Rule4. 1 basic rule 1 extended rule, should use extended policy. After optimization, the first rule should keep.
        // There is a same pre-defined option: 
        //  > If source address specification within firewall rules is consistent with the source address specification within source snat rules, the opt process will consolidate corresponding firewall rules and source snat rules，the consolidated rules will use the firewall rule specification. 
        //  > If the source address specification within firewall rules is the subset of source address specification within source snat rules, the opt process will consolidate corresponding firewall rules and source snat rules，the consolidated rules will use the snat rule specification. 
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
        /// Full match for Rule 4, with arguments in (firewall, NAT) order: interfaces, destinations
        /// and services equal by name, and source lists equal after flattening through FlatAddress.
        /// Flattening lets [grpA] on one side match [h1, h2] on the other when grpA holds h1 and
        /// h2. An empty flattened side returns false.
        /// </summary>
        public Boolean OptimizeRule4_ComparePolicy(PolicyOrg FirewallPolicy, PolicyOrg NatPolicy)
        {
            Boolean bCmpSrc = TuningUtil.ListEqual(FirewallPolicy.listSrcIntf, NatPolicy.listSrcIntf);
            Boolean bCmpDst = TuningUtil.ListEqual(FirewallPolicy.listDstIntf, NatPolicy.listDstIntf);
            Boolean bCmpDstAddr = TuningUtil.ListEqual(FirewallPolicy.listDstAddr, NatPolicy.listDstAddr);
            Boolean bCmpServ = TuningUtil.ListEqual(FirewallPolicy.listService, NatPolicy.listService);

            if (bCmpSrc && bCmpDst && bCmpDstAddr && bCmpServ)
            {
                List<string> listFirewallPolicyFlatAddress = new List<string>();
                foreach (string address in FirewallPolicy.listSrcAddr)
                {
                    List<string> listFlatAddress = natBase._FWAddressCollections.FlatAddress(address);
                    listFirewallPolicyFlatAddress.AddRange(listFlatAddress);
                }

                List<string> listNatPolicySrcFlatAddress = new List<string>();
                foreach (string address in NatPolicy.listSrcAddr)
                {
                    List<string> listFlatAddress = natBase._FWAddressCollections.FlatAddress(address);
                    listNatPolicySrcFlatAddress.AddRange(listFlatAddress);
                }

                if (listFirewallPolicyFlatAddress.Count == 0 || listNatPolicySrcFlatAddress.Count == 0)
                    return false;

                Boolean bCmpSrcAddr = TuningUtil.ListEqual(listFirewallPolicyFlatAddress, listNatPolicySrcFlatAddress);

                if (bCmpSrcAddr)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Weaker test: only interfaces and flattened sources must be equal, while destinations and
        /// services may differ. The caller then gives the NAT rule the firewall rule's source list
        /// instead of merging.
        /// </summary>
        public Boolean OptimizeRule4_ComparePolicySourceEqual(PolicyOrg FirewallPolicy, PolicyOrg NatPolicy)
        {
            Boolean bCmpSrc = TuningUtil.ListEqual(FirewallPolicy.listSrcIntf, NatPolicy.listSrcIntf);
            Boolean bCmpDst = TuningUtil.ListEqual(FirewallPolicy.listDstIntf, NatPolicy.listDstIntf);

            if (bCmpSrc && bCmpDst)
            {
                List<string> listFirewallPolicyFlatAddress = new List<string>();
                foreach (string address in FirewallPolicy.listSrcAddr)
                {
                    List<string> listFlatAddress = natBase._FWAddressCollections.FlatAddress(address);
                    listFirewallPolicyFlatAddress.AddRange(listFlatAddress);
                }
                List<string> listNatPolicySrcFlatAddress = new List<string>();
                foreach (string address in NatPolicy.listSrcAddr)
                {
                    List<string> listFlatAddress = natBase._FWAddressCollections.FlatAddress(address);
                    listNatPolicySrcFlatAddress.AddRange(listFlatAddress);
                }

                if (listFirewallPolicyFlatAddress.Count == 0 || listNatPolicySrcFlatAddress.Count == 0)
                    return false;

                Boolean bCmpSrcAddr = TuningUtil.ListEqual(listFirewallPolicyFlatAddress, listNatPolicySrcFlatAddress);
                if (bCmpSrcAddr)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Containment test: interfaces equal, and the overlap of the flattened sources is as long
        /// as the NAT rule's flattened sources. Firewall [grpA] flattening to [h1, h2, h3] and NAT
        /// [h1, h2] give an overlap of [h1, h2], 2 = 2, and true.
        /// </summary>
        public Boolean OptimizeRule4_ComparePolicySourceContain(PolicyOrg FirewallPolicy, PolicyOrg NatPolicy)
        {
            Boolean bCmpSrc = TuningUtil.ListEqual(FirewallPolicy.listSrcIntf, NatPolicy.listSrcIntf);
            Boolean bCmpDst = TuningUtil.ListEqual(FirewallPolicy.listDstIntf, NatPolicy.listDstIntf);

            if (bCmpSrc && bCmpDst)
            {
                List<string> listFirewallPolicyFlatAddress = new List<string>();
                foreach (string address in FirewallPolicy.listSrcAddr)
                {
                    List<string> listFlatAddress = natBase._FWAddressCollections.FlatAddress(address);
                    listFirewallPolicyFlatAddress.AddRange(listFlatAddress);
                }
                List<string> listNatPolicySrcFlatAddress = new List<string>();
                foreach (string address in NatPolicy.listSrcAddr)
                {
                    List<string> listFlatAddress = natBase._FWAddressCollections.FlatAddress(address);
                    listNatPolicySrcFlatAddress.AddRange(listFlatAddress);
                }

                if (listFirewallPolicyFlatAddress.Count == 0 || listNatPolicySrcFlatAddress.Count == 0)
                    return false;

                List<string> listOverlap = TuningUtil.GetListNameOverlap(listFirewallPolicyFlatAddress, listNatPolicySrcFlatAddress);

                if (listOverlap.Count == listNatPolicySrcFlatAddress.Count)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Rewrites the NAT rule's source list to reuse the firewall rule's names. Each firewall
        /// source name is flattened; when every member appears literally in the NAT list, those
        /// members are removed from it and the firewall name is appended. For firewall [grpX]
        /// flattening to [h1, h2] and NAT [h1, h2, h3], the NAT list becomes [h3, grpX].
        /// </summary>
        public List<string> OptimizeRule4_PolicySourceOptimize(PolicyOrg FirewallPolicy, PolicyOrg NatPolicy)
        {
            List<string> delList = new List<string>();
            List<string> delAddrGrpName = new List<string>();
            List<string> policyNeedDelName = new List<string>();
            List<string> firwallFlatAddressList = new List<string>();
            Dictionary<string, List<string>> firwallFlatAddressDic = new Dictionary<string, List<string>>();

            foreach (string address in FirewallPolicy.listSrcAddr)
            {
                List<string> listFlatAddress = natBase._FWAddressCollections.FlatAddress(address);
                if (listFlatAddress.Count > 0)
                {
                    firwallFlatAddressList.AddRange(listFlatAddress);
                    // Names that flatten to nothing are skipped; a name repeated in the firewall
                    // list with a non-empty flattening makes Dictionary.Add throw
                    // ArgumentException.
                    firwallFlatAddressDic.Add(address, listFlatAddress);
                }
            }

            foreach (var item in firwallFlatAddressDic)
            {
                List<string> listAdddrValue = item.Value;
                // Compared with the NAT rule's raw names, not flattened ones, so a member reached
                // only through a NAT-side group is not found.
                List<string> overlap = TuningUtil.GetListNameOverlap(listAdddrValue, NatPolicy.listSrcAddr);
                if (overlap.Count == listAdddrValue.Count)
                {
                    delList.AddRange(overlap);
                    delAddrGrpName.Add(item.Key);
                }
            }

            if (delList.Count > 0)
            {
                foreach (string str in delList)
                {
                    // Names are collected first and removed after the loop, so every overlap check
                    // above saw the unchanged NAT list; List.Remove drops one occurrence per
                    // listed name.
                    NatPolicy.listSrcAddr.Remove(str);
                }

                // Appended at the end, so the replaced names lose their original position in the
                // list.
                NatPolicy.listSrcAddr.AddRange(delAddrGrpName);
            }

            return policyNeedDelName;
        }

        /// <summary>
        /// Pairs each NAT rule with the first firewall rule after it, passing over NAT, VPN and
        /// other rules in between, and handles only that pair: a full match merges the NAT rule
        /// into the firewall rule and removes it, equal flattened sources make the NAT rule adopt
        /// the firewall's source list, and contained sources rewrite the NAT sources in the
        /// firewall's names. Otherwise nothing changes. Every branch breaks, so later firewall
        /// rules are never examined for that NAT rule.
        /// </summary>
        public Boolean OptimizePolicy_Rule4()
        {
            List<PolicyOrg> policyNeedDel = new List<PolicyOrg>();
            for (int i = 0; i < listPolicy.Count; i++)
            {
                PolicyOrg policy1 = listPolicy[i];
                if (IsNatPolicy(policy1.strOriginal))
                {
                    for (int j = i + 1; j < listPolicy.Count; j++)
                    {
                        PolicyOrg policy2 = listPolicy[j];
                        if (this.IsFirewallPolicy(policy2.strOriginal))
                        {
                            List<string> overlap = TuningUtil.GetListNameOverlap(policy1.listSrcAddr, policy2.listSrcAddr);
                            // If the NAT rule holds exactly the firewall source names, it takes the
                            // firewall rule's source list object. Both rules then share the same
                            // list, so later edits to one change the other. This also lets the
                            // full match below succeed on the shared names.
                            if (overlap.Count == policy2.listSrcAddr.Count && overlap.Count == policy1.listSrcAddr.Count)
                            {
                                policy1.listSrcAddr = policy2.listSrcAddr;
                            }

                            // Every Rule 4 helper takes its arguments in (firewall, NAT) order.
                            if (OptimizeRule4_ComparePolicy(policy2, policy1))
                            {
                                OptimizeRule4_MergePolicy(policy2, policy1);
                                // The NAT rule is dropped only after the scan; the firewall rule
                                // now carries the NAT type, pool and comment.
                                policyNeedDel.Add(policy1);
                                break;
                            }
                            else if (OptimizeRule4_ComparePolicySourceEqual(policy2, policy1))
                            {
                                // The same list sharing as above, here for source lists that are
                                // equal only after flattening, so the NAT rule now names the
                                // firewall's objects.
                                policy1.listSrcAddr = policy2.listSrcAddr;
                                break;
                            }
                            else if (OptimizeRule4_ComparePolicySourceContain(policy2, policy1))
                            {
                                // Works by editing the NAT rule's source list in place.
                                List<string> policyNamdDelName = OptimizeRule4_PolicySourceOptimize(policy2, policy1);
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
            if (policyNeedDel.Count > 0)
            {
                foreach (PolicyOrg policy in policyNeedDel)
                {
                    listPolicy.Remove(policy);
                }
            }
            return true;
        }


        // Rule5. 1 basic rule 1 extended rule, should use extended policy. After optimization, the first rule should keep.
        // There is a same pred-efined option: 
        //  > If destination address specification within firewall rules is consistent with the destination address specification within destination snat rules, the opt process will consolidate corrensonding firewall and destination snat rules，the consolidated rules will use the firewall rule specification. 
        //  > If the destination address specification within firewall rules is the subset of destination address specification within destination snat rules, the opt process will consolidate corresonding firewall and destination snat rules，the consolidated rules will use the snat rule specification. 
        public PolicyOrg OptimizeRule5_MergePolicy(PolicyOrg FirewallPolicy, PolicyOrg NatPolicy)
        {
            // Same transfer as the Rule 4 merge: NAT type, the pool list as the same object when
            // present, and the NAT rule's comment replacing the firewall rule's.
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
        /// Full match for Rule 5: interfaces, sources and services equal by name, and the
        /// destinations equal after flattening.
        /// </summary>
        public Boolean OptimizeRule5_ComparePolicy(PolicyOrg FirewallPolicy, PolicyOrg NatPolicy)
        {
            Boolean bCmpSrc = TuningUtil.ListEqual(FirewallPolicy.listSrcIntf, NatPolicy.listSrcIntf);
            Boolean bCmpDst = TuningUtil.ListEqual(FirewallPolicy.listDstIntf, NatPolicy.listDstIntf);
            Boolean bCmpSrcAddr = TuningUtil.ListEqual(FirewallPolicy.listSrcAddr, NatPolicy.listSrcAddr);
            Boolean bCmpServ = TuningUtil.ListEqual(FirewallPolicy.listService, NatPolicy.listService);

            if (bCmpSrc && bCmpDst && bCmpSrcAddr && bCmpServ)
            {
                List<string> listFirewallPolicyFlatAddress = new List<string>();
                foreach (string address in FirewallPolicy.listDstAddr)
                {
                    List<string> listFlatAddress = natBase._FWAddressCollections.FlatAddress(address);
                    listFirewallPolicyFlatAddress.AddRange(listFlatAddress);
                }

                List<string> listNatPolicyDstFlatAddress = new List<string>();
                foreach (string address in NatPolicy.listDstAddr)
                {
                    List<string> listFlatAddress = natBase._FWAddressCollections.FlatAddress(address);
                    listNatPolicyDstFlatAddress.AddRange(listFlatAddress);
                }

                if (listNatPolicyDstFlatAddress.Count == 0 || listFirewallPolicyFlatAddress.Count == 0)
                    return false;

                // Flattening lets a firewall destination group match a NAT rule that lists the
                // group's members one by one.
                Boolean bCmpDstAddr = TuningUtil.ListEqual(listFirewallPolicyFlatAddress, listNatPolicyDstFlatAddress);
                if (bCmpDstAddr)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Destination counterpart of the Rule 4 equality test: only interfaces and flattened
        /// destinations are compared, while sources and services may differ.
        /// </summary>
        public Boolean OptimizeRule5_ComparePolicyDestinationEqual(PolicyOrg FirewallPolicy, PolicyOrg NatPolicy)
        {
            Boolean bCmpSrc = TuningUtil.ListEqual(FirewallPolicy.listSrcIntf, NatPolicy.listSrcIntf);
            Boolean bCmpDst = TuningUtil.ListEqual(FirewallPolicy.listDstIntf, NatPolicy.listDstIntf);

            if (bCmpSrc && bCmpDst)
            {
                List<string> listFirewallPolicyDstFlatAddress = new List<string>();
                foreach (string address in FirewallPolicy.listDstAddr)
                {
                    List<string> listFlatAddress = natBase._FWAddressCollections.FlatAddress(address);
                    listFirewallPolicyDstFlatAddress.AddRange(listFlatAddress);
                }

                List<string> listNatPolicyDstFlatAddress = new List<string>();
                foreach (string address in NatPolicy.listDstAddr)
                {
                    List<string> listFlatAddress = natBase._FWAddressCollections.FlatAddress(address);
                    listNatPolicyDstFlatAddress.AddRange(listFlatAddress);
                }
                if (listNatPolicyDstFlatAddress.Count == 0 || listFirewallPolicyDstFlatAddress.Count == 0)
                    return false;
                Boolean bCmpDstAddr = TuningUtil.ListEqual(listFirewallPolicyDstFlatAddress, listNatPolicyDstFlatAddress);
                if (bCmpDstAddr)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// True when the NAT rule's flattened destinations fall inside the firewall rule's,
        /// measured as an overlap as long as the NAT flat list; an empty side returns false.
        /// </summary>
        public Boolean OptimizeRule5_ComparePolicyDestinationContain(PolicyOrg FirewallPolicy, PolicyOrg NatPolicy)
        {
            Boolean bCmpSrc = TuningUtil.ListEqual(FirewallPolicy.listSrcIntf, NatPolicy.listSrcIntf);
            Boolean bCmpDst = TuningUtil.ListEqual(FirewallPolicy.listDstIntf, NatPolicy.listDstIntf);

            if (bCmpSrc && bCmpDst)
            {
                List<string> listFirewallPolicyDstFlatAddress = new List<string>();
                foreach (string address in FirewallPolicy.listDstAddr)
                {
                    List<string> listFlatAddress = natBase._FWAddressCollections.FlatAddress(address);
                    listFirewallPolicyDstFlatAddress.AddRange(listFlatAddress);
                }

                List<string> listNatPolicyDstFlatAddress = new List<string>();
                foreach (string address in NatPolicy.listDstAddr)
                {
                    List<string> listFlatAddress = natBase._FWAddressCollections.FlatAddress(address);
                    listNatPolicyDstFlatAddress.AddRange(listFlatAddress);
                }

                if (listNatPolicyDstFlatAddress.Count == 0 || listFirewallPolicyDstFlatAddress.Count == 0)
                    return false;
                List<string> listOverlap = TuningUtil.GetListNameOverlap(listFirewallPolicyDstFlatAddress, listNatPolicyDstFlatAddress);
                if (listOverlap.Count == listNatPolicyDstFlatAddress.Count)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Rewrites the NAT destinations in the firewall's destination names, as the Rule 4 source
        /// rewrite does, and for destination-NAT rules also registers each such firewall group as a
        /// VIP group on natBase. Firewall [grpV] flattening to [v1, v2] and NAT [v1, v2, v3] give
        /// NAT [v3, grpV], plus a VIP group grpV with members [v1, v2] when DstNATEnable is set and
        /// GC holds grpV as an address group.
        /// </summary>
        public List<string> OptimizeRule5_PolicyDestinationOptimize(PolicyOrg FirewallPolicy, PolicyOrg NatPolicy)
        {
            List<string> delList = new List<string>();
            List<string> delVIPGrpName = new List<string>();
            List<string> policyNeedDelName = new List<string>();
            List<string> firwallFlatAddressList = new List<string>();
            Dictionary<string, List<string>> firwallFlatAddressDic = new Dictionary<string, List<string>>();

            foreach (string address in FirewallPolicy.listDstAddr)
            {
                List<string> listFlatAddress = natBase._FWAddressCollections.FlatAddress(address); // only FWAddress - address /fw_addr_grp
                if (listFlatAddress.Count > 0)
                {
                    firwallFlatAddressList.AddRange(listFlatAddress);
                    // A firewall destination name repeated with a non-empty flattening makes
                    // Dictionary.Add throw ArgumentException, as in Rule 4.
                    firwallFlatAddressDic.Add(address, listFlatAddress);
                }
            }

            foreach (var item in firwallFlatAddressDic)
            {
                List<string> listAdddrValue = item.Value;
                List<string> overlap = TuningUtil.GetListNameOverlap(listAdddrValue, NatPolicy.listDstAddr);

                if (overlap.Count == listAdddrValue.Count)
                {
                    delList.AddRange(overlap); // elements in NatPolicy.listDstAddr, totally can be covered by FirewallPolicy.listDstAddr
                    delVIPGrpName.Add(item.Key); // key in dict FirewallPolicy.listDstAddr
                    // VIP groups are created only for destination-NAT rules and only for firewall
                    // names that GC holds as address groups; a plain address name is moved without
                    // registering a group.
                    if (NatPolicy.DstNATEnable)
                    {
                        if (natBase._FWAddressCollections.GC.CheckPKConstrain(item.Key) == false)
                        {
                            VIPGroup NatVIPGroup = new VIPGroup();
                            NatVIPGroup.Name = item.Key;
                            NatVIPGroup.MemberList = new List<string>();
                            // The members are the overlap list computed above, assigned as that
                            // same list object.
                            NatVIPGroup.MemberList = overlap;
                            natBase.InsertNatVIPGroup(NatVIPGroup.Name, NatVIPGroup);
                        }
                    }
                }
            }

            if (delList.Count > 0)
            {
                foreach (string str in delList)
                {
                    NatPolicy.listDstAddr.Remove(str);
                }
                // Firewall names go to the end of the NAT destination list, after the remaining
                // unmatched names.
                NatPolicy.listDstAddr.AddRange(delVIPGrpName);
            }
            return policyNeedDelName;
        }

        /// <summary>
        /// Destination counterpart of Rule 4, pairing each NAT rule with the first firewall rule
        /// after it and stopping there. For destination-NAT rules, the full-match and
        /// equal-destination branches first register every firewall destination that GC holds as an
        /// address group as a VIP group of the same name, before the NAT rule is removed or made to
        /// share the firewall's list.
        /// </summary>
        public Boolean OptimizePolicy_Rule5()
        {
            List<PolicyOrg> policyNeedDel = new List<PolicyOrg>();
            for (int i = 0; i < listPolicy.Count; i++)
            {
                PolicyOrg policy1 = listPolicy[i];
                if (IsNatPolicy(policy1.strOriginal))
                {
                    for (int j = i + 1; j < listPolicy.Count; j++)
                    {
                        PolicyOrg policy2 = listPolicy[j];
                        if (this.IsFirewallPolicy(policy2.strOriginal))
                        {
                            List<string> overlap = TuningUtil.GetListNameOverlap(policy1.listDstAddr, policy2.listDstAddr);
                            // Name-for-name equal destination lists make the NAT rule share the
                            // firewall rule's list object, as Rule 4 does for sources, so later
                            // edits to either rule's destinations affect both.
                            if (overlap.Count == policy2.listDstAddr.Count && overlap.Count == policy1.listDstAddr.Count)
                            {
                                policy1.listDstAddr = policy2.listDstAddr;
                            }

                            if (OptimizeRule5_ComparePolicy(policy2, policy1))
                            {
                                if (policy1.DstNATEnable)
                                {
                                    foreach (string obj1 in policy2.listDstAddr)
                                    {
                                        if (natBase._FWAddressCollections.GC.CheckPKConstrain(obj1) == false)
                                        {
                                            VIPGroup NatVIPGroup = new VIPGroup();
                                            NatVIPGroup.Name = obj1;
                                            NatVIPGroup.MemberList = new List<string>();
                                            // The VIP group takes the address group's MemberList
                                            // object itself, so both groups refer to one list.
                                            NatVIPGroup.MemberList = natBase._FWAddressCollections.GC.GetValueByPK(obj1).MemberList;
                                            natBase.InsertNatVIPGroup(NatVIPGroup.Name, NatVIPGroup);
                                        }
                                    }
                                }

                                OptimizeRule5_MergePolicy(policy2, policy1);
                                // Removed after the scan; the firewall rule now carries the NAT
                                // type, pool and comment.
                                policyNeedDel.Add(policy1);
                                break;
                            }
                            else if (OptimizeRule5_ComparePolicyDestinationEqual(policy2, policy1))
                            {
                                if (policy1.DstNATEnable)
                                {
                                    foreach (string obj1 in policy2.listDstAddr)
                                    {
                                        if (natBase._FWAddressCollections.GC.CheckPKConstrain(obj1) == false)
                                        {
                                            VIPGroup NatVIPGroup = new VIPGroup();
                                            NatVIPGroup.Name = obj1;
                                            NatVIPGroup.MemberList = new List<string>();
                                            NatVIPGroup.MemberList = natBase._FWAddressCollections.GC.GetValueByPK(obj1).MemberList;
                                            natBase.InsertNatVIPGroup(NatVIPGroup.Name, NatVIPGroup);
                                        }
                                    }
                                }

                                // The NAT rule keeps its place but now refers to the firewall
                                // rule's destination list.
                                policy1.listDstAddr = policy2.listDstAddr;
                                break;
                            }
                            else if (OptimizeRule5_ComparePolicyDestinationContain(policy2, policy1))
                            {
                                // Edits the NAT destinations in place and may register VIP groups
                                // on natBase.
                                List<string> policyDel = OptimizeRule5_PolicyDestinationOptimize(policy2, policy1);
                                break;
                            }
                            else
                            {
                                break;
                            }
                        }//IsFirewallPolicy
                    }
                }
            }
            if (policyNeedDel.Count > 0)
            {
                foreach (PolicyOrg policy in policyNeedDel)
                {
                    listPolicy.Remove(policy);
                }
            }

            return true;
        }


        // Rule6. One outbound basic rule and one outbound SNAT rule, should use the outbound SNAT rule. If the SourceAddress of the outbound basic rule is a subset of the SourceAddress of the outbound SNAT rules, then the subset should be removed from the outbound basic rule.  
        public Boolean OptimizeRule6_ComparePolicy(PolicyOrg FirewallPolicy, PolicyOrg NatPolicy)
        {
            // Rule 6 match in (firewall, NAT) order: interfaces, destinations and services equal
            // by name; sources are compared by the caller.
            Boolean bCmpSrc = TuningUtil.ListEqual(FirewallPolicy.listSrcIntf, NatPolicy.listSrcIntf);
            Boolean bCmpDst = TuningUtil.ListEqual(FirewallPolicy.listDstIntf, NatPolicy.listDstIntf);
            Boolean bCmpDstAddr = TuningUtil.ListEqual(FirewallPolicy.listDstAddr, NatPolicy.listDstAddr);
            Boolean bCmpServ = TuningUtil.ListEqual(FirewallPolicy.listService, NatPolicy.listService);

            if (bCmpSrc && bCmpDst && bCmpDstAddr && bCmpServ)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Flattens both source lists and subtracts the NAT members from the firewall members. If
        /// nothing is subtracted, the firewall's original name list object is returned; if either
        /// side flattens to nothing, a new empty list is returned. Firewall [grpA] flattening to
        /// [h1, h2] with NAT [h2] gives [h1]; with NAT [h9] it gives back [grpA].
        /// </summary>
        public List<string> OptimizeRule6_PolicySourceOptimize(List<string> listFirewallPolicySrcAddr, List<string> listNatSrcAddr)
        {
            List<string> listFinalAddr = new List<string>();

            List<string> listFirewallPolicySrcFlatAddr = new List<string>();
            foreach (string srcAddr in listFirewallPolicySrcAddr)
            {
                List<string> listFlatAddrFromFWDef = natBase._FWAddressCollections.FlatAddress(srcAddr);
                listFirewallPolicySrcFlatAddr.AddRange(listFlatAddrFromFWDef);
            }

            List<string> listNatSrcFlatAddr = new List<string>();
            foreach (string srcAddr in listNatSrcAddr)
            {
                List<string> listFlatAddrFromFWDef = natBase._FWAddressCollections.FlatAddress(srcAddr);
                listNatSrcFlatAddr.AddRange(listFlatAddrFromFWDef);
            }

            if (listFirewallPolicySrcFlatAddr.Count > 0 && listNatSrcFlatAddr.Count > 0)
            {
                listFinalAddr = TuningUtil.ListSubtract(listFirewallPolicySrcFlatAddr, listNatSrcFlatAddr);
                if (listFinalAddr.Count == listFirewallPolicySrcFlatAddr.Count)
                {
                    listFinalAddr = listFirewallPolicySrcAddr;
                }
            }

            return listFinalAddr;
        }

        /// <summary>
        /// For each NAT rule, looks at the first firewall rule after it; if interfaces,
        /// destinations and services match but the source lists differ, the source names the NAT
        /// rule also holds are removed from the firewall rule. No rule is removed. Firewall sources
        /// [h1, h2, h3] and NAT sources [h2] leave the firewall with [h1, h3].
        /// </summary>
        public Boolean OptimizePolicy_Rule6()
        {
            for (int i = 0; i < listPolicy.Count; i++)
            {
                PolicyOrg policy1 = listPolicy[i];

                if (IsNatPolicy(policy1.strOriginal))
                {
                    for (int j = i + 1; j < listPolicy.Count; j++)
                    {
                        PolicyOrg policy2 = listPolicy[j];

                        if (this.IsFirewallPolicy(policy2.strOriginal))
                        { //basicpolicy
                            Boolean bCompare = OptimizeRule6_ComparePolicy(policy2, policy1);
                            // Stops at the first firewall rule whether or not it matches; equal
                            // source lists would overlap completely, which the check below would
                            // not act on anyway.
                            if (bCompare == false || TuningUtil.ListEqual(policy2.listSrcAddr, policy1.listSrcAddr))
                            {
                                break;
                            }

                            List<string> policyNameList = new List<string>();
                            policyNameList = TuningUtil.GetListNameOverlap(policy2.listSrcAddr, policy1.listSrcAddr);

                            // Names are compared raw, without flattening. The subtraction runs
                            // only when some but not all firewall names overlap, so this pass
                            // never empties the firewall rule's sources; when every firewall name
                            // is also in the NAT rule, the firewall rule is left unchanged.
                            if (policyNameList.Count > 0 && policyNameList.Count < policy2.listSrcAddr.Count)
                            {
                                policy2.listSrcAddr = TuningUtil.ListSubtract(policy2.listSrcAddr, policyNameList);
                            }
                            break;
                        }
                    }
                }
            }

            return true;
        }

        // Rule7. One inbound basic rule and one inbound DNAT rule, should use the inbound DNAT rule. If the DestinationAddress of the inbound basic rule is a subset of the DestinationAddress of the inbound DNAT rules, then the subset should be removed from the inbound basic rule
        public Boolean OptimizeRule7_ComparePolicy(PolicyOrg FirewallPolicy, PolicyOrg NatPolicy)
        {
            // Rule 7 match in (firewall, NAT) order: interfaces, sources and services equal by
            // name; destinations are compared by the caller.
            Boolean bCmpSrc = TuningUtil.ListEqual(FirewallPolicy.listSrcIntf, NatPolicy.listSrcIntf);
            Boolean bCmpDst = TuningUtil.ListEqual(FirewallPolicy.listDstIntf, NatPolicy.listDstIntf);
            Boolean bCmpSrcAddr = TuningUtil.ListEqual(FirewallPolicy.listSrcAddr, NatPolicy.listSrcAddr);
            Boolean bCmpServ = TuningUtil.ListEqual(FirewallPolicy.listService, NatPolicy.listService);

            if (bCmpSrc && bCmpDst && bCmpSrcAddr && bCmpServ)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Destination version of OptimizeRule6_PolicySourceOptimize: flattened firewall
        /// destinations minus flattened NAT destinations, the firewall's original list object when
        /// nothing is removed, or an empty list when either side flattens to nothing.
        /// </summary>
        public List<string> OptimizeRule7_PolicyDestinationOptimize(List<string> listFirewallPolicyDstAddr, List<string> listNatDstAddr)
        {
            List<string> listFinalAddr = new List<string>();

            List<string> listFirewallPolicyDstFlatAddr = new List<string>();
            foreach (string dstAddr in listFirewallPolicyDstAddr)
            {
                List<string> listFlatAddrFromFWDef = natBase._FWAddressCollections.FlatAddress(dstAddr);
                listFirewallPolicyDstFlatAddr.AddRange(listFlatAddrFromFWDef);
            }

            List<string> listNatDstFlatAddr = new List<string>();
            foreach (string dstAddr in listNatDstAddr)
            {
                List<string> listFlatAddrFromFWDef = natBase._FWAddressCollections.FlatAddress(dstAddr);
                listNatDstFlatAddr.AddRange(listFlatAddrFromFWDef);
            }

            if (listFirewallPolicyDstFlatAddr.Count > 0 && listNatDstFlatAddr.Count > 0)
            {
                listFinalAddr = TuningUtil.ListSubtract(listFirewallPolicyDstFlatAddr, listNatDstFlatAddr);
                if (listFinalAddr.Count == listFirewallPolicyDstFlatAddr.Count)
                {
                    listFinalAddr = listFirewallPolicyDstAddr;
                }
            }
            return listFinalAddr;
        }

        /// <summary>
        /// Destination counterpart of Rule 6: for each NAT rule, the first firewall rule after it
        /// loses the destination names the NAT rule also lists, provided interfaces, sources and
        /// services match and the overlap is partial. No rule is removed. Firewall destinations
        /// [d1, d2] and NAT [d2] leave the firewall with [d1].
        /// </summary>
        public Boolean OptimizePolicy_Rule7()
        {
            for (int i = 0; i < listPolicy.Count; i++)
            {
                PolicyOrg policy1 = listPolicy[i];

                if (IsNatPolicy(policy1.strOriginal))
                {
                    for (int j = i + 1; j < listPolicy.Count; j++)
                    {
                        PolicyOrg policy2 = listPolicy[j];

                        if (this.IsFirewallPolicy(policy2.strOriginal))
                        { //basicpolicy
                            Boolean bCompare = OptimizeRule7_ComparePolicy(policy2, policy1);
                            if (bCompare == false || TuningUtil.ListEqual(policy2.listDstAddr, policy1.listDstAddr))
                            {
                                break;
                            }

                            List<string> policyNameList = new List<string>();
                            policyNameList = TuningUtil.GetListNameOverlap(policy2.listDstAddr, policy1.listDstAddr);

                            // Raw-name overlap; a full overlap leaves the firewall rule untouched,
                            // so its destination list cannot become empty here.
                            if (policyNameList.Count > 0 && policyNameList.Count < policy2.listDstAddr.Count)
                            {
                                policy2.listDstAddr = TuningUtil.ListSubtract(policy2.listDstAddr, policyNameList);
                            }
                            break;
                        }
                    }
                }
            }

            return true;
        }

        // Rule8. 1 basic rules 1 basic rule, if SourceAddress, DestinationAddress and Service of one are subset of another, these two rules should optimized to one rule
        public List<PolicyOrg> OptimizeRule8_MergeShadowPolicy(List<PolicyOrg> listMerge)
        {
            // Keeps listMerge[0] unchanged apart from its comment and returns the shadowed rules
            // for removal. No addresses or services are merged, since each returned rule was found
            // covered by the kept one.
            List<PolicyOrg> policyNeedDel = new List<PolicyOrg>();

            PolicyOrg policyMerge = listMerge[0];
            for (int i = 1; i < listMerge.Count(); i++)
            {
                // Comments join with " --- " as in the Rule 1 merge, skipping empty ones and one
                // equal to the joined text so far.
                if (!String.IsNullOrEmpty(listMerge[i].strAutoGenComment)
                 && !policyMerge.strAutoGenComment.Equals(listMerge[i].strAutoGenComment))
                {
                    policyMerge.strAutoGenComment += " --- " + listMerge[i].strAutoGenComment;
                }

                policyNeedDel.Add(listMerge[i]); //list to del
            }
            return policyNeedDel;
        }

        /// <summary>
        /// policy2 is shadowed by policy1 when policy1 covers its flattened sources, destinations
        /// and services, on the same interfaces. Pools are not compared. The order of the arguments
        /// matters.
        /// </summary>
        public Boolean OptimizeRule8_ComparePolicy(PolicyOrg policy1, PolicyOrg policy2)
        {
            if (TuningUtil.ListEqual(policy1.listSrcIntf, policy2.listSrcIntf) == false || TuningUtil.ListEqual(policy1.listDstIntf, policy2.listDstIntf) == false)
            {
                return false;
            }

            // Argument order sets the direction: policy1's sources must cover policy2's, so only a
            // later rule covered by the first rule of its run is detected.
            Boolean bCmpSrcAddr = this.CompareAddressShadow(policy1.listSrcAddr, policy2.listSrcAddr);
            if (bCmpSrcAddr == false)
            {
                return false;
            }

            Boolean bCmpDstAddr = this.CompareAddressShadow(policy1.listDstAddr, policy2.listDstAddr);
            if (bCmpDstAddr == false)
            {
                return false;
            }

            // Services go through CompareServiceShadow, which expands names through FlatService
            // instead of FlatAddress.
            Boolean bCmpServ = this.CompareServiceShadow(policy1.listService, policy2.listService);
            if (bCmpServ == false)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Same run scan as Rule 1, removing consecutive NAT rules shadowed by the first rule of
        /// their run. A rule that is not covered ends the run, so for [N1, N2, N3] where N1 covers
        /// N3 but not N2, N1 removes nothing and N3 is then compared only with N2.
        /// </summary>
        public Boolean OptimizePolicy_Rule8()
        {
            List<PolicyOrg> policyNeedDel = new List<PolicyOrg>();
            for (int i = 0; i < listPolicy.Count; i++)
            {
                PolicyOrg policy1 = listPolicy[i];
                if (IsNatPolicy(policy1.strOriginal))
                {
                    List<PolicyOrg> mergeList = new List<PolicyOrg>();
                    mergeList.Add(policy1);
                    for (int j = i + 1; j < listPolicy.Count; j++)
                    {
                        PolicyOrg policy2 = listPolicy[j];

                        if (!IsNatPolicy(policy2.strOriginal))
                        {
                            if (mergeList.Count > 1)
                            {
                                //process merge
                                List<PolicyOrg> policyNeedDel_OnceMerge = OptimizeRule8_MergeShadowPolicy(mergeList);
                                policyNeedDel.AddRange(policyNeedDel_OnceMerge);
                            }
                            break;
                        }

                        Boolean bCompare = OptimizeRule8_ComparePolicy(policy1, policy2);
                        if (bCompare)
                        {
                            mergeList.Add(policy2);
                            // Absorbed rules are skipped by the outer loop, as in Rule 1.
                            i++;
                            if (j == listPolicy.Count - 1)
                            {
                                policyNeedDel.AddRange(OptimizeRule8_MergeShadowPolicy(mergeList));
                            }
                        }
                        else
                        {
                            if (mergeList.Count > 1)
                            {
                                //process merge
                                List<PolicyOrg> policyNeedDel_OnceMerge = OptimizeRule8_MergeShadowPolicy(mergeList);
                                policyNeedDel.AddRange(policyNeedDel_OnceMerge);
                            }
                            break;
                        }
                    }
                }
            }

            if (policyNeedDel.Count > 0)
            {
                foreach (PolicyOrg policy in policyNeedDel)
                {
                    listPolicy.Remove(policy);
                }
            }
            return true;
        }
    }
}
