/*
 * Shrinks an ordered list of firewall, NAT and VPN rule entries. It folds NAT entries into the
 * firewall entries that follow them, drops NAT entries that repeat or are shadowed by earlier
 * ones, and trims firewall addresses that a NAT entry already lists. The constructor clones the
 * input into the inherited listPolicy. Each numbered rule then scans that list by index, looks
 * ahead from each NAT entry, gathers the entries to drop and removes them after the scan. Address
 * and service names are compared either directly or after expansion through natBase's address and
 * service collections, so natBase must be set before any expanding comparison runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalneTec.Utils;

namespace DalneTec.Model.Tuning
{
    /// <summary>
    /// Holds the working copy of the entries and applies each rule to it in place. Several rules
    /// make two entries share one list object, so a rule sees any change an earlier rule made
    /// through that shared object.
    /// </summary>
    public class ASAPolicyOptimizer : PolicyOptimizer
    {
        /// <summary>
        /// Entry count before any rule ran. OptimizePolicy compares it with the current count to
        /// decide whether the NAT names need renumbering.
        /// </summary>
        public int nInputPolicyNum;

        //reference
        private NATTuningCiscoASA natBase;

        /// <summary>
        /// Builds listPolicy from Clone() of each input entry, in input order, so the rules remove
        /// entries from listPolicy and never from listInput. Every rule relies on that order,
        /// because it looks only forward from a NAT entry.
        /// </summary>
        public ASAPolicyOptimizer(List<PolicyOrg> listInput, NATTuningBase Base)
        {
            listPolicy = new List<PolicyOrg>();

            //deep copy
            if (listPolicy != null && listInput.Count > 0)
            {
                PolicyOrg tmpPolicy;
                foreach (PolicyOrg iPolicy in listInput)
                {
                    tmpPolicy = new PolicyOrg();
                    tmpPolicy = iPolicy.Clone();
                    listPolicy.Add(tmpPolicy);
                }
            }

            // Read from listInput, so it matches listPolicy.Count right after construction.
            nInputPolicyNum = listInput.Count;

            // The as cast gives null rather than throwing when Base is another NATTuningBase
            // subtype.
            this.natBase = Base as NATTuningCiscoASA;
        }

        /// <summary>
        /// The three Is checks classify an entry by an exact, case-sensitive match of its
        /// strOriginal text. An entry that matches none of the three counts as none of the three
        /// kinds.
        /// </summary>
        public bool IsFirewallPolicy(string Original)
        {
            if (Original.Equals("firewall rule"))
            {
                return true;
            }
            return false;
        }

        public bool IsNatPolicy(string Original)
        {
            if (Original.Equals("nat rule"))
            {
                return true;
            }
            return false;
        }

        public bool IsVPNPolicy(string Original)
        {
            if (Original.Equals("vpn rule"))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Numbers entries in blocks. The counter restarts at zero at each firewall or VPN entry,
        /// and every other entry gets the next count placed in front of strOrigName. For [nat A,
        /// nat B, firewall F, nat C] the names become 1A, 2B and 1C, and F keeps its name.
        /// </summary>
        public void ReOrderOptimizedNatPolicy()
        {
            int nNATOrderNum = 0;
            string strNATOrderNum;
            foreach (PolicyOrg item in listPolicy)
            {
                if (IsFirewallPolicy(item.strOriginal) || IsVPNPolicy(item.strOriginal))
                {
                    nNATOrderNum = 0;
                    continue;
                }
                nNATOrderNum++;
                strNATOrderNum = nNATOrderNum.ToString();
                // strName is rebuilt from strOrigName each time, so a second call gives the same
                // names rather than stacking prefixes.
                item.strName = strNATOrderNum + item.strOrigName;
            }
        }

        /// <summary>
        /// Runs rule 1 and then rule 2 on listPolicy. A false result from a rule returns the list
        /// as it stands, without the later steps.
        /// </summary>
        public override List<PolicyOrg> OptimizePolicy()
        {
            bool bRet = this.OptimizePolicy_Rule1();
            if (!bRet)
            {
                return listPolicy;
            }

            bRet = this.OptimizePolicy_Rule2();
            if (!bRet)
            {
                return listPolicy;
            }

            // The rules only remove entries, so a changed count means something was dropped and
            // the numbering left gaps.
            if (nInputPolicyNum != listPolicy.Count)
            {
                ReOrderOptimizedNatPolicy();
            }
            return listPolicy;
        }

        /// <summary>
        /// Tells whether the first address list covers the second. Lists equal by name count as
        /// covering at once. Otherwise both sides are expanded through FlatAddress, and the second
        /// is covered when the overlap has as many entries as its expansion. For example, [grpX]
        /// expanding to {h1,h2,h3} covers [h2,h3] when the overlap is {h2,h3}.
        /// </summary>
        public bool CompareAddressShadow(List<string> listAddr1, List<string> listAddr2)
        {
            if (TuningUtil.ListEqual(listAddr1, listAddr2))
            {
                return true;
            }

            List<string> listPolicy1 = new List<string>();
            foreach(string item in listAddr1)
            {
                List<string> listFlatAddr = natBase._FWAddressCollections.FlatAddress(item);
                listPolicy1.AddRange(listFlatAddr);
            }

            List<string> listPolicy2 = new List<string>();
            foreach(string item in listAddr2)
            {
                List<string> listFlatAddr = natBase._FWAddressCollections.FlatAddress(item);
                listPolicy2.AddRange(listFlatAddr);
            }
            // A side that expands to nothing is never treated as covered or covering.
            if(listPolicy1.Count == 0 || listPolicy2.Count == 0)
            {
                return false;
            }
            List<string> listOverlap = TuningUtil.GetListNameOverlap(listPolicy1, listPolicy2);
            if (listOverlap.Count == listPolicy2.Count)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Service counterpart of CompareAddressShadow, using FlatService. It has no separate check
        /// for an empty expansion. Instead the overlap must be non-empty, so the result is false
        /// whenever the overlap comes back empty.
        /// </summary>
        public bool CompareServiceShadow(List<string> listServ1, List<string> listServ2)
        {
            if (TuningUtil.ListEqual(listServ1, listServ2))
            {
                return true;
            }

            List<string> listPolicy1 = new List<string>();
            foreach(string item in listServ1)
            {
                List<string> listFlatServ = natBase._FWServiceCollections.FlatService(item);
                listPolicy1.AddRange(listFlatServ);
            }

            List<string> listPolicy2 = new List<string>();
            foreach (string item in listServ2)
            {
                List<string> listFlatServ = natBase._FWServiceCollections.FlatService(item);
                listPolicy2.AddRange(listFlatServ);
            }

            List<string> listOverlap = TuningUtil.GetListNameOverlap(listPolicy1, listPolicy2);
            if (listOverlap.Count > 0 && listOverlap.Count == listPolicy2.Count)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Rule 1 test, which applies only when neither entry has source or destination translation
        /// on. Source interfaces and services must be equal by name, and destination interfaces are
        /// not compared. An "all" in the firewall entry's source or destination list matches any
        /// NAT list on that side.
        /// </summary>
        public bool OptimizeRule1_ComparePolicy(PolicyOrg natPolicy, PolicyOrg fwPolicy)
        {
            if (!natPolicy.SourceNATEnable && !fwPolicy.SourceNATEnable
                && !natPolicy.DstNATEnable && !fwPolicy.DstNATEnable)
            {
                bool bEqual_SrcIntf = TuningUtil.ListEqual(natPolicy.listSrcIntf, fwPolicy.listSrcIntf);
                bool bEqual_SrcAddr = false;
                if (fwPolicy.listSrcAddr.Contains("all"))
                {
                    bEqual_SrcAddr = true;
                }
                else
                {
                    bEqual_SrcAddr = TuningUtil.ListEqual(natPolicy.listSrcAddr, fwPolicy.listSrcAddr);
                }
                bool bEqual_DstAddr = false;
                if (fwPolicy.listDstAddr.Contains("all"))
                {
                    bEqual_DstAddr = true;
                }
                else
                {
                    bEqual_DstAddr = TuningUtil.ListEqual(natPolicy.listDstAddr, fwPolicy.listDstAddr);
                }
                bool bEqual_Service = TuningUtil.ListEqual(natPolicy.listService, fwPolicy.listService);

                if (bEqual_SrcIntf && bEqual_SrcAddr && bEqual_DstAddr && bEqual_Service)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Rule 1: a NAT entry that translates nothing, and matches the first firewall entry after
        /// it, is removed. Entries in between that are not firewall entries are skipped. Only that
        /// first firewall entry is compared, and a mismatch ends the search for this NAT entry.
        /// </summary>
        public bool OptimizePolicy_Rule1()
        {
            // Removals are collected and carried out after both loops, so i and j keep pointing at
            // the same entries during the scan.
            List<PolicyOrg> listRemove = new List<PolicyOrg>();
            for (int i = 0; i < listPolicy.Count; i++)
            {
                PolicyOrg policy1 = listPolicy[i];
                if (!IsNatPolicy(policy1.strOriginal))
                {
                    continue;
                }
                for (int j = i + 1; j < listPolicy.Count; j++)
                {
                    PolicyOrg policy2 = listPolicy[j];
                    if (!IsFirewallPolicy(policy2.strOriginal))
                    {
                        continue;
                    }
                    bool bRet = OptimizeRule1_ComparePolicy(policy1, policy2);
                    if (!bRet)
                    {
                        break;
                    }
                    listRemove.Add(policy1);
                    // Advancing i skips the entry right after the removed one in the outer loop,
                    // whatever kind that entry is.
                    i++;
                    break;
                }
            }

            if (listRemove.Count > 0)
            {
                foreach (PolicyOrg item in listRemove)
                {
                    // List.Remove finds each collected entry through its Equals and drops the
                    // first occurrence.
                    listPolicy.Remove(item);
                }
            }
            return true;
        }

        /// <summary>
        /// Rule 2 test: both entries must have destination translation on. All five lists must also
        /// be equal by name: source and destination interfaces, source and destination addresses,
        /// and services. Fields such as listPoolName are not compared.
        /// </summary>
        public bool OptimizeRule2_ComparePolicy(PolicyOrg policy1, PolicyOrg policy2)
        {
            if (policy1.DstNATEnable && policy2.DstNATEnable)
            {
                bool bEqual_SrcIntf = TuningUtil.ListEqual(policy1.listSrcIntf, policy2.listSrcIntf);
                bool bEqual_DstIntf = TuningUtil.ListEqual(policy1.listDstIntf, policy2.listDstIntf);
                bool bEqual_SrcAddr = TuningUtil.ListEqual(policy1.listSrcAddr, policy2.listSrcAddr);
                bool bEqual_DstAddr = TuningUtil.ListEqual(policy1.listDstAddr, policy2.listDstAddr);
                bool bEqual_Service = TuningUtil.ListEqual(policy1.listService, policy2.listService);

                if (bEqual_SrcIntf && bEqual_DstIntf && bEqual_SrcAddr && bEqual_DstAddr && bEqual_Service)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Rule 2: after each NAT entry, the unbroken run of NAT entries that follows is compared
        /// with that first entry, and every matching one is removed. The first non-NAT entry ends
        /// the run. For [N1, N2, N3, FW], where N3 duplicates N1 and N2 does not, N3 is removed and
        /// N1 and N2 stay.
        /// </summary>
        public bool OptimizePolicy_Rule2()
        {
            List<PolicyOrg> listRemove = new List<PolicyOrg>();
            for (int i = 0; i < listPolicy.Count; i++)
            {
                PolicyOrg policy1 = listPolicy[i];
                if (!IsNatPolicy(policy1.strOriginal))
                {
                    continue;
                }
                for (int j = i + 1; j < listPolicy.Count; j++)
                {
                    PolicyOrg policy2 = listPolicy[j];
                    if (!IsNatPolicy(policy2.strOriginal))
                    {
                        break;
                    }
                    bool bRet = OptimizeRule2_ComparePolicy(policy1, policy2);
                    if (bRet)
                    {
                        listRemove.Add(policy2);
                        // Each match advances i once, so the outer loop skips one more entry per
                        // match.
                        i++;
                    }
                }
            }

            if (listRemove.Count > 0)
            {
                foreach (PolicyOrg item in listRemove)
                {
                    listPolicy.Remove(item);
                }
            }
            return true;
        }

        /// <summary>
        /// Folds every later entry of listMerge into listMerge[0]. Comments are joined with " ---
        /// ", and services are unioned in first-seen order. Returns entries 1 onward for the caller
        /// to remove. listMerge must hold at least one entry, and the first entry's
        /// strAutoGenComment must not be null, because Equals is called on it.
        /// </summary>
        public List<PolicyOrg> OptimizeRule3_MergePolicyService(List<PolicyOrg> listMerge)
        {
            List<PolicyOrg> listRet = new List<PolicyOrg>();
            PolicyOrg policy1 = new PolicyOrg();
            policy1 = listMerge[0];
            for (int j = 1; j < listMerge.Count(); j++)
            {
                // merge comments
                if (!string.IsNullOrEmpty(listMerge[j].strAutoGenComment) &&
                    !policy1.strAutoGenComment.Equals(listMerge[j].strAutoGenComment))
                {
                    // Empty comments are skipped, and a comment equal to the whole text joined so
                    // far is not added again.
                    policy1.strAutoGenComment = policy1.strAutoGenComment + " --- " + listMerge[j].strAutoGenComment;
                }

                listRet.Add(listMerge[j]);
                foreach (string service in listMerge[j].listService)
                {
                    if (!policy1.listService.Contains(service))
                    {
                        policy1.listService.Add(service);
                    }
                }
            }
            // An ANY or ALL anywhere in the union widens the merged entry, so the list collapses
            // to the single ALL. For [HTTP] merged with [SSH, ANY] the result is [ALL], not [HTTP,
            // SSH, ANY].
            if (policy1.listService.Contains("ANY") || policy1.listService.Contains("ALL"))
            {
                policy1.listService.Clear();
                policy1.listService.Add("ALL");
            }
            return listRet;
        }

        /// <summary>
        /// Rule 3 test. Services are not compared, because rule 3 unions them. Entries match when
        /// neither has a pool list and the four interface and address lists are equal by name, or
        /// when both have pool lists that are also equal. An entry with a pool list never matches
        /// one without.
        /// </summary>
        public bool OptimizeRule3_ComparePolicy(PolicyOrg policy1, PolicyOrg policy2)
        {
            if (policy1.listPoolName == null && policy2.listPoolName == null)
            {
                bool bEqual_SrcIntf = TuningUtil.ListEqual(policy1.listSrcIntf, policy2.listSrcIntf);
                bool bEqual_DstIntf = TuningUtil.ListEqual(policy1.listDstIntf, policy2.listDstIntf);
                bool bEqual_SrcAddr = TuningUtil.ListEqual(policy1.listSrcAddr, policy2.listSrcAddr);
                bool bEqual_DstAddr = TuningUtil.ListEqual(policy1.listDstAddr, policy2.listDstAddr);

                if (bEqual_SrcIntf && bEqual_DstIntf && bEqual_SrcAddr && bEqual_DstAddr)
                {
                    return true;
                }
            }
            else if (policy1.listPoolName != null && policy2.listPoolName != null)
			{
                bool bEqual_listPoolName = TuningUtil.ListEqual(policy1.listPoolName, policy2.listPoolName);
                if (bEqual_listPoolName)
                {
                    bool bEqual_SrcIntf = TuningUtil.ListEqual(policy1.listSrcIntf, policy2.listSrcIntf);
                    bool bEqual_DstIntf = TuningUtil.ListEqual(policy1.listDstIntf, policy2.listDstIntf);
                    bool bEqual_SrcAddr = TuningUtil.ListEqual(policy1.listSrcAddr, policy2.listSrcAddr);
                    bool bEqual_DstAddr = TuningUtil.ListEqual(policy1.listDstAddr, policy2.listDstAddr);

                    if (bEqual_SrcIntf && bEqual_DstIntf && bEqual_SrcAddr && bEqual_DstAddr)
                    {
                        return true;
                    }
                }
			}
            return false;
        }

        /// <summary>
        /// Rule 3: a run of consecutive translation rules with matching interfaces, addresses and
        /// pools is merged into its first rule, and the rest are removed. The merge happens when
        /// the run is broken by a mismatch or by a non-translation entry, or reaches the end of
        /// the list.
        /// </summary>
        public bool OptimizePolicy_Rule3()
        {
            List<PolicyOrg> listRemove = new List<PolicyOrg>();
            for (int i = 0; i < listPolicy.Count; i++)
            {
                List<PolicyOrg> listMerge = new List<PolicyOrg>();

                // Each run is compared with its first entry, policy1, not with the entry just
                // before.
                PolicyOrg policy1 = listPolicy[i];
                if (!IsNatPolicy(policy1.strOriginal))
                {
                    continue;
                }

                listMerge.Add(policy1);
                for (int j = i + 1; j < listPolicy.Count; j++)
                {
                    PolicyOrg policy2 = listPolicy[j];
                    if (!IsNatPolicy(policy2.strOriginal))
                    {
                        // A non-NAT entry ends the run. Merging needs at least two entries, so a
                        // single entry is left alone.
                        if (listMerge.Count > 1)
                        {
                            List<PolicyOrg> listRet = OptimizeRule3_MergePolicyService(listMerge);
                            listRemove.AddRange(listRet);
                        }
                        break;
                    }

                    bool bRet = OptimizeRule3_ComparePolicy(policy1, policy2);
                    if (bRet)
                    {
                        listMerge.Add(policy2);
                        // Advancing i with each merged entry makes the outer loop resume after the
                        // run, instead of starting a new run inside it.
                        i++;
                        // A run that reaches the last entry has no later entry to end it, so it is
                        // merged here.
                        if (j == listPolicy.Count - 1)
                        {
                            listRemove.AddRange(OptimizeRule3_MergePolicyService(listMerge));
                        }
                    }
                    else
                    {
                        if (listMerge.Count > 1)
                        {
                            List<PolicyOrg> listRet = OptimizeRule3_MergePolicyService(listMerge);
                            listRemove.AddRange(listRet);
                        }
                        break;
                    }
                }
            }

            if (listRemove.Count > 0)
            {
                foreach (PolicyOrg item in listRemove)
                {
                    listPolicy.Remove(item);
                }
            }
            return true;
        }

        /// <summary>
        /// Moves the NAT entry's translation details onto the firewall entry: nNATType, the pool
        /// list when there is one, and the comment. The comment overwrites the firewall entry's
        /// own. Returns the same firewall entry it was given.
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
        /// Full rule 4 match. Interfaces, destination addresses and services must be equal by name,
        /// and source addresses must be equal after expansion, so a group on one side still matches
        /// its members listed on the other. An empty expansion on either side gives false.
        /// </summary>
        public bool OptimizeRule4_ComparePolicy(PolicyOrg FirewallPolicy, PolicyOrg NatPolicy)
        {
            bool bEqual_SrcIntf = TuningUtil.ListEqual(FirewallPolicy.listSrcIntf, NatPolicy.listSrcIntf);
            bool bEqual_DstIntf = TuningUtil.ListEqual(FirewallPolicy.listDstIntf, NatPolicy.listDstIntf);
            bool bEqual_DstAddr = TuningUtil.ListEqual(FirewallPolicy.listDstAddr, NatPolicy.listDstAddr);
            bool bEqual_Service = TuningUtil.ListEqual(FirewallPolicy.listService, NatPolicy.listService);

            if (bEqual_SrcIntf && bEqual_DstIntf && bEqual_DstAddr && bEqual_Service)
            {
                List<string> listFlatFirewallSrcAddr = new List<string>();
                foreach (string item in FirewallPolicy.listSrcAddr)
                {
                    List<string> listFlatAddr = natBase._FWAddressCollections.FlatAddress(item);
                    listFlatFirewallSrcAddr.AddRange(listFlatAddr);
                }
                List<string> listFlatNatSrcAddr = new List<string>();
                foreach (string item in NatPolicy.listSrcAddr)
                {
                    List<string> listFlatAddr = natBase._FWAddressCollections.FlatAddress(item);
                    listFlatNatSrcAddr.AddRange(listFlatAddr);
                }
                if(listFlatFirewallSrcAddr.Count == 0 || listFlatNatSrcAddr.Count == 0)
                {
                    return false;
                }
                bool bEqual_SrcAddr = TuningUtil.ListEqual(listFlatFirewallSrcAddr, listFlatNatSrcAddr);
                if (bEqual_SrcAddr)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Weaker than OptimizeRule4_ComparePolicy: only the interfaces and the expanded sources
        /// must be equal, while destinations and services may differ.
        /// </summary>
        public bool OptimizeRule4_ComparePolicySourceEqual(PolicyOrg FirewallPolicy, PolicyOrg NatPolicy)
        {
            bool bEqual_SrcIntf = TuningUtil.ListEqual(FirewallPolicy.listSrcIntf, NatPolicy.listSrcIntf);
            bool bEqual_DstIntf = TuningUtil.ListEqual(FirewallPolicy.listDstIntf, NatPolicy.listDstIntf);

            if (bEqual_SrcIntf && bEqual_DstIntf)
            {
                List<string> listFlatFirewallSrcAddr = new List<string>();
                foreach (string item in FirewallPolicy.listSrcAddr)
                {
                    List<string> listFlatAddr = natBase._FWAddressCollections.FlatAddress(item);
                    listFlatFirewallSrcAddr.AddRange(listFlatAddr);
                }
                List<string> listFlatNatSrcAddr = new List<string>();
                foreach (string item in NatPolicy.listSrcAddr)
                {
                    List<string> listFlatAddr = natBase._FWAddressCollections.FlatAddress(item);
                    listFlatNatSrcAddr.AddRange(listFlatAddr);
                }
                if (listFlatFirewallSrcAddr.Count == 0 || listFlatNatSrcAddr.Count == 0)
                {
                    return false;
                }
                bool bEqual_SrcAddr = TuningUtil.ListEqual(listFlatFirewallSrcAddr, listFlatNatSrcAddr);
                if (bEqual_SrcAddr)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Weakest rule 4 check: with equal interfaces, the firewall entry's expanded source must
        /// cover the NAT entry's expanded source. For firewall {a,b,c} and NAT {a,b}, an overlap of
        /// two entries equals the NAT count and gives true.
        /// </summary>
        public bool OptimizeRule4_ComparePolicySourceContain(PolicyOrg FirewallPolicy, PolicyOrg NatPolicy)
        {
            bool bEqual_SrcIntf = TuningUtil.ListEqual(FirewallPolicy.listSrcIntf, NatPolicy.listSrcIntf);
            bool bEqual_DstIntf = TuningUtil.ListEqual(FirewallPolicy.listDstIntf, NatPolicy.listDstIntf);

            if (bEqual_SrcIntf && bEqual_DstIntf)
            {
                List<string> listFlatFirewallSrcAddr = new List<string>();
                foreach (string item in FirewallPolicy.listSrcAddr)
                {
                    List<string> listFlatAddr = natBase._FWAddressCollections.FlatAddress(item);
                    listFlatFirewallSrcAddr.AddRange(listFlatAddr);
                }
                List<string> listFlatNatSrcAddr = new List<string>();
                foreach (string item in NatPolicy.listSrcAddr)
                {
                    List<string> listFlatAddr = natBase._FWAddressCollections.FlatAddress(item);
                    listFlatNatSrcAddr.AddRange(listFlatAddr);
                }
                if (listFlatFirewallSrcAddr.Count == 0 || listFlatNatSrcAddr.Count == 0)
                {
                    return false;
                }
                List<string> listSrcAddr = TuningUtil.GetListNameOverlap(listFlatFirewallSrcAddr, listFlatNatSrcAddr);
                if (listSrcAddr.Count == listFlatNatSrcAddr.Count)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Rewrites the NAT entry's source list in place. Each firewall source name whose whole
        /// expansion appears in the NAT list replaces those members. For firewall [grpA], with grpA
        /// expanding to {h1,h2}, and NAT [h1,h2,h3], NAT becomes [h3, grpA]. The NAT list is
        /// compared as it stands, without expansion.
        /// </summary>
        public List<string> OptimizeRule4_PolicySourceOptimize(PolicyOrg FirewallPolicy, PolicyOrg NatPolicy)
        {
            List<string> listAddrOverload = new List<string>();
            List<string> listRemainAddr = new List<string>();
            List<string> listFlatOverloadAddress = new List<string>();
            List<string> listFlatRemainAddress = new List<string>();
            Dictionary<string, List<string>> dicAddr = new Dictionary<string, List<string>>();
            foreach (string addr in FirewallPolicy.listSrcAddr)
            {
                List<string> listFlatAddr = natBase._FWAddressCollections.FlatAddress(addr);
                if (listFlatAddr.Count > 0)
                {
                    listFlatRemainAddress.AddRange(listFlatAddr);
                    // Dictionary.Add throws on a repeated key, so the firewall source list must
                    // not name the same entry twice. Names that expand to nothing are left out of
                    // the dictionary.
                    dicAddr.Add(addr, listFlatAddr);
                }
            }

            foreach (KeyValuePair<string, List<string>> item in dicAddr)
            {
                List<string> listFlatAddr = item.Value;
                List<string> listOverlap = TuningUtil.GetListNameOverlap(listFlatAddr, NatPolicy.listSrcAddr);
                if (listOverlap.Count == listFlatAddr.Count)
                {
                    listFlatOverloadAddress.AddRange(listOverlap);
                    listAddrOverload.Add(item.Key);
                }

            }

            if (listFlatOverloadAddress.Count > 0)
            {
                foreach (string strAddr in listFlatOverloadAddress)
                {
                    // Each Remove drops only the first matching member.
                    NatPolicy.listSrcAddr.Remove(strAddr);
                }
                // Group names go to the end of the list, after the members that remain.
                NatPolicy.listSrcAddr.AddRange(listAddrOverload);
            }
            return listRemainAddr;
        }

        /// <summary>
        /// Rule 4: each NAT entry is checked against the first firewall entry after it, from the
        /// strongest check to the weakest, and only the first check that holds is applied. On a
        /// full match the NAT entry is folded into the firewall entry and removed. With equal
        /// sources the NAT entry shares the firewall entry's source list. With covered sources,
        /// member names are swapped for the firewall entry's group names.
        /// </summary>
        public bool OptimizePolicy_Rule4()
        {
            List<PolicyOrg> listRemove = new List<PolicyOrg>();
            for (int i = 0; i < listPolicy.Count; i++)
            {
                PolicyOrg policy1 = listPolicy[i];
                if (!IsNatPolicy(policy1.strOriginal))
                {
                    continue;
                }
                for (int j = i + 1; j < listPolicy.Count; j++)
                {
                    PolicyOrg policy2 = listPolicy[j];
                    if (!IsFirewallPolicy(policy2.strOriginal))
                    {
                        continue;
                    }
                    List<string> listSrcAddrOverlap = TuningUtil.GetListNameOverlap(policy1.listSrcAddr, policy2.listSrcAddr);
                    // When both source lists hold the same names, the translation rule takes the
                    // firewall rule's list object itself, so later edits to either one affect
                    // both.
                    if (listSrcAddrOverlap.Count == policy2.listSrcAddr.Count
                        && policy1.listSrcAddr.Count == policy2.listSrcAddr.Count)
                    {
                        policy1.listSrcAddr = policy2.listSrcAddr;
                    }

                    // Every rule 4 helper takes the firewall entry first and the NAT entry second,
                    // and the containment check depends on that order.
                    bool bRet = OptimizeRule4_ComparePolicy(policy2, policy1);
                    if (bRet)
                    {
                        // The firewall entry is changed in place, and the returned reference is
                        // that same object.
                        PolicyOrg tmpFirewallPolicy = OptimizeRule4_MergePolicy(policy2, policy1);
                        listRemove.Add(policy1);
                        break;
                    }

                    // Equal expanded sources with other differences: the NAT entry stays in the
                    // list but takes the firewall entry's source names.
                    bRet = OptimizeRule4_ComparePolicySourceEqual(policy2, policy1);
                    if (bRet)
                    {
                        policy1.listSrcAddr = policy2.listSrcAddr;
                        break;
                    }

                    bRet = OptimizeRule4_ComparePolicySourceContain(policy2, policy1);
                    if (bRet)
                    {
                        List<string> listRet = OptimizeRule4_PolicySourceOptimize(policy2, policy1);
                        break;
                    }
                    // No check held, and the search still ends at this first firewall entry.
                    break;
                }
            }

            if (listRemove.Count > 0)
            {
                foreach (PolicyOrg item in listRemove)
                {
                    listPolicy.Remove(item);
                }
            }
            return true;
        }

        /// <summary>
        /// Same transfer as OptimizeRule4_MergePolicy, used by rule 5.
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
        /// Destination mirror of OptimizeRule4_ComparePolicy. Interfaces, source addresses and
        /// services must be equal by name, and destinations must be equal after expansion. An empty
        /// expansion on either side gives false.
        /// </summary>
        public bool OptimizeRule5_ComparePolicy(PolicyOrg FirewallPolicy, PolicyOrg NatPolicy)
        {
            bool bEqual_SrcIntf = TuningUtil.ListEqual(FirewallPolicy.listSrcIntf, NatPolicy.listSrcIntf);
            bool bEqual_DstIntf = TuningUtil.ListEqual(FirewallPolicy.listDstIntf, NatPolicy.listDstIntf);
            bool bEqual_SrcAddr = TuningUtil.ListEqual(FirewallPolicy.listSrcAddr, NatPolicy.listSrcAddr);
            bool bEqual_Service = TuningUtil.ListEqual(FirewallPolicy.listService, NatPolicy.listService);

            if (bEqual_SrcIntf && bEqual_DstIntf && bEqual_SrcAddr && bEqual_Service)
            {
                List<string> listFlatFirewallDstAddr = new List<string>();
                foreach (string item in FirewallPolicy.listDstAddr)
                {
                    List<string> listFlatAddr = natBase._FWAddressCollections.FlatAddress(item);
                    listFlatFirewallDstAddr.AddRange(listFlatAddr);
                }
                List<string> listFlatNatDstAddr = new List<string>();
                foreach (string item in NatPolicy.listDstAddr)
                {
                    List<string> listFlatAddr = natBase._FWAddressCollections.FlatAddress(item);
                    listFlatNatDstAddr.AddRange(listFlatAddr);
                }
                if(listFlatFirewallDstAddr.Count == 0 || listFlatNatDstAddr.Count == 0)
                {
                    return false;
                }
                bool bEqual_DstAddr = TuningUtil.ListEqual(listFlatFirewallDstAddr, listFlatNatDstAddr);
                if (bEqual_DstAddr)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Interfaces must be equal and expanded destinations must be equal, while sources and
        /// services may differ.
        /// </summary>
        public bool OptimizeRule5_ComparePolicyDestinationEqual(PolicyOrg FirewallPolicy, PolicyOrg NatPolicy)
        {
            bool bEqual_SrcIntf = TuningUtil.ListEqual(FirewallPolicy.listSrcIntf, NatPolicy.listSrcIntf);
            bool bEqual_DstIntf = TuningUtil.ListEqual(FirewallPolicy.listDstIntf, NatPolicy.listDstIntf);

            if (bEqual_SrcIntf && bEqual_DstIntf)
            {
                List<string> listFlatFirewallDstAddr = new List<string>();
                foreach (string item in FirewallPolicy.listDstAddr)
                {
                    List<string> listFlatAddr = natBase._FWAddressCollections.FlatAddress(item);
                    listFlatFirewallDstAddr.AddRange(listFlatAddr);
                }
                List<string> listFlatNatDstAddr = new List<string>();
                foreach (string item in NatPolicy.listDstAddr)
                {
                    List<string> listFlatAddr = natBase._FWAddressCollections.FlatAddress(item);
                    listFlatNatDstAddr.AddRange(listFlatAddr);
                }
                if (listFlatNatDstAddr.Count == 0 || listFlatFirewallDstAddr.Count == 0)
                {
                    return false;
                }
                bool bEqual_DstAddr = TuningUtil.ListEqual(listFlatFirewallDstAddr, listFlatNatDstAddr);
                if (bEqual_DstAddr)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Interfaces must be equal, and the firewall entry's expanded destination must cover the
        /// NAT entry's expanded destination.
        /// </summary>
        public bool OptimizeRule5_ComparePolicyDestinationContain(PolicyOrg FirewallPolicy, PolicyOrg NatPolicy)
        {
            bool bEqual_SrcIntf = TuningUtil.ListEqual(FirewallPolicy.listSrcIntf, NatPolicy.listSrcIntf);
            bool bEqual_DstIntf = TuningUtil.ListEqual(FirewallPolicy.listDstIntf, NatPolicy.listDstIntf);

            if (bEqual_SrcIntf && bEqual_DstIntf)
            {
                List<string> listFlatFirewallDstAddr = new List<string>();
                foreach (string item in FirewallPolicy.listDstAddr)
                {
                    List<string> listFlatAddr = natBase._FWAddressCollections.FlatAddress(item);
                    listFlatFirewallDstAddr.AddRange(listFlatAddr);
                }
                List<string> listFlatNatDstAddr = new List<string>();
                foreach (string item in NatPolicy.listDstAddr)
                {
                    List<string> listFlatAddr = natBase._FWAddressCollections.FlatAddress(item);
                    listFlatNatDstAddr.AddRange(listFlatAddr);
                }
                if (listFlatNatDstAddr.Count == 0 || listFlatFirewallDstAddr.Count == 0)
                {
                    return false;
                }
                List<string> listDstAddr = TuningUtil.GetListNameOverlap(listFlatFirewallDstAddr, listFlatNatDstAddr);
                if (listDstAddr.Count == listFlatNatDstAddr.Count)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Destination mirror of OptimizeRule4_PolicySourceOptimize: NAT destination members that
        /// together form a whole firewall destination name are replaced by that name. When the NAT
        /// entry has destination translation on and GC.CheckPKConstrain returns false for the name,
        /// a VIPGroup with that name is also handed to natBase.InsertNatVIPGroup, with the overlap
        /// as its members.
        /// </summary>
        public List<string> OptimizeRule5_PolicyDestinationOptimize(PolicyOrg FirewallPolicy, PolicyOrg NatPolicy)
        {
            List<string> listAddrOverload = new List<string>();
            List<string> listFlatAddrOverload = new List<string>();
            List<string> listFlatAddrRemain = new List<string>();
            Dictionary<string, List<string>> dicAddr = new Dictionary<string, List<string>>();
            foreach (string addr in FirewallPolicy.listDstAddr)
            {
                List<string> listFlatAddr = natBase._FWAddressCollections.FlatAddress(addr);
                if (listFlatAddr.Count > 0)
                {
                    // As in the source version, a repeated name here makes Dictionary.Add throw.
                    dicAddr.Add(addr, listFlatAddr);
                }
            }

            foreach (KeyValuePair<string, List<string>> item in dicAddr)
            {
                List<string> listFlatAddr = item.Value;
                List<string> listOverlap = TuningUtil.GetListNameOverlap(listFlatAddr, NatPolicy.listDstAddr);
                if (listOverlap.Count == listFlatAddr.Count)
                {
                    listFlatAddrOverload.AddRange(listOverlap);
                    listAddrOverload.Add(item.Key);
                    if (NatPolicy.DstNATEnable && !natBase._FWAddressCollections.GC.CheckPKConstrain(item.Key))
                    {
                        VIPGroup VIPG = new VIPGroup();
                        VIPG.Name = item.Key;
                        VIPG.MemberList = new List<string>();
                        VIPG.MemberList = listOverlap;
                        natBase.InsertNatVIPGroup(VIPG.Name, VIPG);
                    }
                }
            }

            if (listFlatAddrOverload.Count > 0)
            {
                foreach (string strAddr in listFlatAddrOverload)
                {
                    NatPolicy.listDstAddr.Remove(strAddr);
                }
                NatPolicy.listDstAddr.AddRange(listAddrOverload);
            }
            return listFlatAddrRemain;
        }

        /// <summary>
        /// Rule 5: destination counterpart of rule 4, with the same order of checks against the
        /// first firewall entry after each NAT entry. When the NAT entry translates destinations,
        /// the full and equal matches also register a VIPGroup for each firewall destination name
        /// for which GC.CheckPKConstrain returns false. Its members come from GC.GetValueByPK.
        /// </summary>
        public bool OptimizePolicy_Rule5()
        {
            List<PolicyOrg> listRemove = new List<PolicyOrg>();
            for (int i = 0; i < listPolicy.Count; i++)
            {
                PolicyOrg policy1 = listPolicy[i];
                if (!IsNatPolicy(policy1.strOriginal))
                {
                    continue;
                }
                for (int j = i + 1; j < listPolicy.Count; j++)
                {
                    PolicyOrg policy2 = listPolicy[j];
                    if (!IsFirewallPolicy(policy2.strOriginal))
                    {
                        continue;
                    }
                    List<string> listDstAddrOverlap = TuningUtil.GetListNameOverlap(policy1.listDstAddr, policy2.listDstAddr);
                    // Equal names in the same count make the NAT entry take the firewall entry's
                    // destination list object, so later edits to either one affect both.
                    if (listDstAddrOverlap.Count == policy2.listDstAddr.Count
                        && policy1.listDstAddr.Count == policy2.listDstAddr.Count)
                    {
                        policy1.listDstAddr = policy2.listDstAddr;
                    }

                    bool bRet = OptimizeRule5_ComparePolicy(policy2, policy1);
                    if (bRet)
                    {
                        if (policy1.DstNATEnable)
                        {
                            foreach (string item in policy2.listDstAddr)
                            {
                                if (!natBase._FWAddressCollections.GC.CheckPKConstrain(item))
                                {
                                    VIPGroup VIPG = new VIPGroup();
                                    VIPG.Name = item;
                                    VIPG.MemberList = new List<string>();
                                    VIPG.MemberList = natBase._FWAddressCollections.GC.GetValueByPK(item).MemberList;
                                    natBase.InsertNatVIPGroup(VIPG.Name, VIPG);
                                }
                            }
                        }
                        OptimizeRule5_MergePolicy(policy2, policy1);
                        listRemove.Add(policy1);
                        break;
                    }

                    bRet = OptimizeRule5_ComparePolicyDestinationEqual(policy2, policy1);
                    if (bRet)
                    {
                        if (policy1.DstNATEnable)
                        {
                            foreach (string item in policy2.listDstAddr)
                            {
                                if (!natBase._FWAddressCollections.GC.CheckPKConstrain(item))
                                {
                                    VIPGroup VIPG = new VIPGroup();
                                    VIPG.Name = item;
                                    VIPG.MemberList = new List<string>();
                                    VIPG.MemberList = natBase._FWAddressCollections.GC.GetValueByPK(item).MemberList;
                                    natBase.InsertNatVIPGroup(VIPG.Name, VIPG);
                                }
                            }
                        }
                        // Equal expanded destinations: the NAT entry stays in the list but takes
                        // the firewall entry's destination names.
                        policy1.listDstAddr = policy2.listDstAddr;
                        break;
                    }

                    bRet = OptimizeRule5_ComparePolicyDestinationContain(policy2, policy1);
                    if (bRet)
                    {
                        List<string> listRet = OptimizeRule5_PolicyDestinationOptimize(policy2, policy1);
                        break;
                    }
                    break;
                }
            }

            if (listRemove.Count > 0)
            {
                foreach (PolicyOrg item in listRemove)
                {
                    listPolicy.Remove(item);
                }
            }
            return true;
        }

        /// <summary>
        /// Rule 6 test: interfaces, destinations and services must be equal by name. Sources are
        /// left out because rule 6 trims them.
        /// </summary>
        public bool OptimizeRule6_ComparePolicy(PolicyOrg FirewallPolicy, PolicyOrg NatPolicy)
        {
            bool bEqual_SrcIntf = TuningUtil.ListEqual(FirewallPolicy.listSrcIntf, NatPolicy.listSrcIntf);
            bool bEqual_DstIntf = TuningUtil.ListEqual(FirewallPolicy.listDstIntf, NatPolicy.listDstIntf);
            bool bEqual_DstAddr = TuningUtil.ListEqual(FirewallPolicy.listDstAddr, NatPolicy.listDstAddr);
            bool bEqual_Service = TuningUtil.ListEqual(FirewallPolicy.listService, NatPolicy.listService);

            if (bEqual_SrcIntf && bEqual_DstIntf && bEqual_DstAddr && bEqual_Service)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Subtracts the NAT entry's expanded sources from the firewall entry's expanded sources.
        /// If the subtraction removes nothing, the firewall entry's unexpanded list object is
        /// returned, and if either side expands to nothing, an empty list is returned. For firewall
        /// [grp], with grp expanding to {a,b}, and NAT [b], the result is [a].
        /// </summary>
        public List<string> OptimizeRule6_PolicySourceOptimize(List<string> listFirewallPolicySrcAddr, List<string> listNatSrcAddr)
        {
            List<string> listFirewallPolicySrc = new List<string>();
            List<string> listFirewallPolicySrcAll = new List<string>();
            foreach (string item in listFirewallPolicySrcAddr)
            {
                List<string> listFlatAddr = natBase._FWAddressCollections.FlatAddress(item);
                listFirewallPolicySrcAll.AddRange(listFlatAddr);
            }
            List<string> listNatPolicySrc = new List<string>();
            foreach (string item in listNatSrcAddr)
            {
                List<string> listFlatAddr = natBase._FWAddressCollections.FlatAddress(item);
                listNatPolicySrc.AddRange(listFlatAddr);
            }

            if (listFirewallPolicySrcAll.Count > 0 && listNatPolicySrc.Count > 0)
            {
                listFirewallPolicySrc = TuningUtil.ListSubtract(listFirewallPolicySrcAll, listNatPolicySrc);
                if (listFirewallPolicySrc.Count == listFirewallPolicySrcAll.Count)
                {
                    listFirewallPolicySrc = listFirewallPolicySrcAddr;
                }
            }
            return listFirewallPolicySrc;
        }

        /// <summary>
        /// Rule 6: for each NAT entry, the first firewall entry after it that matches on everything
        /// except the source loses the source names it shares with the NAT entry. Names are matched
        /// as they stand, without expansion. Only the firewall entry changes, and nothing is
        /// removed. For firewall source [a,b,c] and NAT source [b], the firewall source becomes
        /// [a,c].
        /// </summary>
        public bool OptimizePolicy_Rule6()
        {
            for (int i = 0; i < listPolicy.Count; i++)
            {
                PolicyOrg policy1 = listPolicy[i];
                if (!IsNatPolicy(policy1.strOriginal))
                {
                    continue;
                }
                for (int j = i + 1; j < listPolicy.Count; j++)
                {
                    PolicyOrg policy2 = listPolicy[j];
                    if (!IsFirewallPolicy(policy2.strOriginal))
                    {
                        continue;
                    }
                    bool bRet = OptimizeRule6_ComparePolicy(policy2, policy1);
                    if (!bRet)
                    {
                        break;
                    }

                    // Equal sources leave nothing to trim.
                    if (TuningUtil.ListEqual(policy2.listSrcAddr, policy1.listSrcAddr))
                    {
                        break;
                    }

                    List<string> listSharedSrcAddr = new List<string>();
                    listSharedSrcAddr = TuningUtil.GetListNameOverlap(policy2.listSrcAddr, policy1.listSrcAddr);
                    // Nothing is removed when every source name is shared, so the firewall rule
                    // never ends up with an empty source list.
                    if (listSharedSrcAddr.Count > 0 && listSharedSrcAddr.Count < policy2.listSrcAddr.Count)
                    {
                        policy2.listSrcAddr = TuningUtil.ListSubtract(policy2.listSrcAddr, listSharedSrcAddr);
                    }
                    break;
                }
            }
            return true;
        }

        /// <summary>
        /// Rule 7 test: interfaces, sources and services must be equal by name. Destinations are
        /// left out because rule 7 trims them.
        /// </summary>
        public bool OptimizeRule7_ComparePolicy(PolicyOrg FirewallPolicy, PolicyOrg NatPolicy)
        {
            bool bEqual_SrcIntf = TuningUtil.ListEqual(FirewallPolicy.listSrcIntf, NatPolicy.listSrcIntf);
            bool bEqual_DstIntf = TuningUtil.ListEqual(FirewallPolicy.listDstIntf, NatPolicy.listDstIntf);
            bool bEqual_SrcAddr = TuningUtil.ListEqual(FirewallPolicy.listSrcAddr, NatPolicy.listSrcAddr);
            bool bEqual_Service = TuningUtil.ListEqual(FirewallPolicy.listService, NatPolicy.listService);

            if (bEqual_SrcIntf && bEqual_DstIntf && bEqual_SrcAddr && bEqual_Service)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Destination mirror of OptimizeRule6_PolicySourceOptimize, with the same handling when an
        /// expansion is empty or the subtraction removes nothing.
        /// </summary>
        public List<string> OptimizeRule7_PolicyDestinationOptimize(List<string> listFirewallPolicyDstAddr, List<string> listNatDstAddr)
        {
            List<string> listFirewallPolicyDst = new List<string>();
            List<string> listFirewallPolicyDstAll = new List<string>();
            foreach (string item in listFirewallPolicyDstAddr)
            {
                List<string> listFlatAddr = natBase._FWAddressCollections.FlatAddress(item);
                listFirewallPolicyDstAll.AddRange(listFlatAddr);
            }
            List<string> listNatPolicyDst = new List<string>();
            foreach (string item in listNatDstAddr)
            {
                List<string> listFlatAddr = natBase._FWAddressCollections.FlatAddress(item);
                listNatPolicyDst.AddRange(listFlatAddr);
            }

            if (listFirewallPolicyDstAll.Count > 0 && listNatPolicyDst.Count > 0)
            {
                listFirewallPolicyDst = TuningUtil.ListSubtract(listFirewallPolicyDstAll, listNatPolicyDst);
                if (listFirewallPolicyDst.Count == listFirewallPolicyDstAll.Count)
                {
                    listFirewallPolicyDst = listFirewallPolicyDstAddr;
                }
            }
            return listFirewallPolicyDst;
        }

        /// <summary>
        /// Rule 7: destination counterpart of rule 6. Shared destination names are taken out of the
        /// first matching firewall entry only when some, but not all, of its destinations are
        /// shared.
        /// </summary>
        public bool OptimizePolicy_Rule7()
        {
            for (int i = 0; i < listPolicy.Count; i++)
            {
                PolicyOrg policy1 = listPolicy[i];
                if (!IsNatPolicy(policy1.strOriginal))
                {
                    continue;
                }
                for (int j = i + 1; j < listPolicy.Count; j++)
                {
                    PolicyOrg policy2 = listPolicy[j];
                    if (!IsFirewallPolicy(policy2.strOriginal))
                    {
                        continue;
                    }
                    bool bRet = OptimizeRule7_ComparePolicy(policy2, policy1);
                    if (!bRet)
                    {
                        break;
                    }

                    if (TuningUtil.ListEqual(policy2.listDstAddr, policy1.listDstAddr))
                    {
                        break;
                    }

                    List<string> listDstAddr = new List<string>();
                    listDstAddr = TuningUtil.GetListNameOverlap(policy2.listDstAddr, policy1.listDstAddr);
                    if (listDstAddr.Count > 0 && listDstAddr.Count < policy2.listDstAddr.Count)
                    {
                        policy2.listDstAddr = TuningUtil.ListSubtract(policy2.listDstAddr, listDstAddr);
                    }
                    break;
                }
            }
            return true;
        }

        /// <summary>
        /// Joins later entries' comments into listMerge[0] as rule 3 does, without touching
        /// services, and returns entries 1 onward for removal. listMerge must be non-empty.
        /// </summary>
        public List<PolicyOrg> OptimizeRule8_MergeShadowPolicy(List<PolicyOrg> listMerge)
        {
            List<PolicyOrg> listRet = new List<PolicyOrg>();
            PolicyOrg policy1 = listMerge[0];
            for (int j = 1; j < listMerge.Count; j++)
            {
                // merge comments
                if (!string.IsNullOrEmpty(listMerge[j].strAutoGenComment)
                    && !policy1.strAutoGenComment.Equals(listMerge[j].strAutoGenComment))
                {
                    policy1.strAutoGenComment = policy1.strAutoGenComment + " --- " + listMerge[j].strAutoGenComment;
                }

                listRet.Add(listMerge[j]);
            }
            return listRet;
        }

        /// <summary>
        /// policy2 counts as shadowed when both rules have the same interfaces and the source,
        /// destination and service of policy1 each cover those of policy2. The order of arguments
        /// matters: coverage only works one way.
        /// </summary>
        public bool OptimizeRule8_ComparePolicy(PolicyOrg policy1, PolicyOrg policy2)
        {
            if (!TuningUtil.ListEqual(policy1.listSrcIntf, policy2.listSrcIntf) || !TuningUtil.ListEqual(policy1.listDstIntf, policy2.listDstIntf))
            {
                return false;
            }
            //source address
            bool bRetSrcAddr = CompareAddressShadow(policy1.listSrcAddr, policy2.listSrcAddr);
            if(!bRetSrcAddr)
            {
                return false;
            }

            //destination address
            bool bRetDstAddr = CompareAddressShadow(policy1.listDstAddr, policy2.listDstAddr);
            if (!bRetDstAddr)
            {
                return false;
            }

            //service
            bool bRetServ = CompareServiceShadow(policy1.listService, policy2.listService);
            if(!bRetServ)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Rule 8: within a run of consecutive translation rules, the following rules shadowed by
        /// the run's first rule are merged into it and removed. The run stops at the first rule
        /// that is not shadowed, at a non-translation entry, or at the end of the list.
        /// </summary>
        public bool OptimizePolicy_Rule8()
        {
            List<PolicyOrg> listRemove = new List<PolicyOrg>();
            for (int i = 0; i < listPolicy.Count; i++)
            {
                List<PolicyOrg> listMerge = new List<PolicyOrg>();

                PolicyOrg policy1 = listPolicy[i];
                if (!IsNatPolicy(policy1.strOriginal))
                {
                    continue;
                }

                listMerge.Add(policy1);
                for (int j = i + 1; j < listPolicy.Count; j++)
                {
                    PolicyOrg policy2 = listPolicy[j];
                    if (!IsNatPolicy(policy2.strOriginal))
                    {
                        if (listMerge.Count > 1)
                        {
                            List<PolicyOrg> listRet = OptimizeRule8_MergeShadowPolicy(listMerge);
                            listRemove.AddRange(listRet);
                        }
                        break;
                    }

                    bool bRet = OptimizeRule8_ComparePolicy(policy1, policy2);
                    if (bRet)
                    {
                        listMerge.Add(policy2);
                        // As in rule 3, i advances with each shadowed entry so the outer loop
                        // resumes after the run.
                        i++;
                        // A run that reaches the last entry is merged here, because no later entry
                        // ends it.
                        if (j == listPolicy.Count - 1)
                        {
                            listRemove.AddRange(OptimizeRule8_MergeShadowPolicy(listMerge));
                        }
                    }
                    else
                    {
                        if (listMerge.Count > 1)
                        {
                            List<PolicyOrg> listRet = OptimizeRule8_MergeShadowPolicy(listMerge);
                            listRemove.AddRange(listRet);
                        }
                        break;
                    }
                }
            }

            // Entries are removed only after the scan, so the indexes used in the loops stay
            // valid.
            if (listRemove.Count > 0)
            {
                foreach (PolicyOrg item in listRemove)
                {
                    listPolicy.Remove(item);
                }
            }
            return true;
        }
    }
}
