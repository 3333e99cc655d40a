/*
 * Decides whether one Checkpoint range static NAT entry relates to one firewall policy, and
 * rewrites the policy to match. The constructor binds the NAT entry, the policy and the Checkpoint
 * NAT tuning base, and it reads the merge depth for range static NAT, which gates the rest.
 * ApplyRangeNatByRuleSet is the entry point. It tries identity NAT first, then destination and
 * source matches in a fixed order. Each match either edits the policy in place, tags it with a
 * "vip-" implied object, or clones it into a new policy passed to InsertNatPolicy. The address
 * helpers turn object names into range strings, compare them, and register new host or range
 * objects when an overlap has no existing name.
 */
using DalneTec.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DalneTec.Model.Tuning
{
    /// <summary>
    /// Holds one range static NAT entry and one firewall policy in fields set by the constructor,
    /// and every check and apply method works on that pair, so each NAT/policy pair needs its own
    /// helper.
    /// </summary>
    public class CKPRangeStaticNatHelper : CKPStaticNatHelper
    {
        /// <summary>
        /// Base must be a NATTuningCheckpoint: the as-cast gives null otherwise, and the
        /// merge-depth lookup a few lines down dereferences it. The depth is read once here, so
        /// later edits to the base's depth table do not reach this helper.
        /// </summary>
        public CKPRangeStaticNatHelper(CKPStaticNat nat,PolicyOrg policy,NATTuningBase Base)
        {
            natStatic = nat;
            fwRule = policy;
            natBase = Base as NATTuningCheckpoint;

            listNatPolicy = new List<PolicyOrg>();

            // Off turns off all the matching below except identity NAT, which a job setting gates
            // separately.
            natMergeDepth = natBase.CKPNatMergeDepth[NATType.CheckpointStaticRange];
            // Keeps a copy of the original sources before any apply method edits listSrcAddr. The
            // new list copies the entries, so later removals from listSrcAddr leave it intact. It
            // is only filled when empty, so an existing snapshot is never overwritten.
            if (fwRule.listOrigSrcAddr.Count == 0)
            {
                fwRule.listOrigSrcAddr = new List<string>(fwRule.listSrcAddr);
            }
        }
        /// <summary>
        /// Exact destination test: true only when the NAT object name itself is listed, not an
        /// object that merely contains it.
        /// </summary>
        private bool RangeStaticNat_Policy_1_1()
        {
            return fwRule.listDstAddr.Contains(natStatic.ObjectName);
        }

        /// <summary>
        /// Name-level destination test through the inherited name check; ApplyDestinationPartially
        /// relies on this one.
        /// </summary>
        private bool RangeStaticNat_Policy_1_2()
        {
            return this.CheckAddressName(natStatic.ObjectName, fwRule.listDstAddr);
        }
        
        /// <summary>
        /// Content-level destination test through the inherited content check; it is used only by
        /// CheckOverlap at Content depth.
        /// </summary>
        private bool RangeStaticNat_Policy_1_3()
        {
            return this.CheckAddressContent(natStatic.ObjectName, fwRule.listDstAddr);
        }

        /// <summary>
        /// Treats a destination of "all" as overlapping, unless the current job asks for restricted
        /// address matching; then "all" never counts.
        /// </summary>
        private bool RangeStaticNat_Policy_1_4()
        {
            if (fwRule.listDstAddr.Contains("all"))
            {
                bool ismatchrestricted = ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch;
                if (ismatchrestricted)
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Source-side twin of the exact destination test; ApplySourceExactly depends on it.
        /// </summary>
        private bool RangeStaticNat_Policy_2_1()
        {
            return fwRule.listSrcAddr.Contains(natStatic.ObjectName);
        }

        /// <summary>
        /// Name-level source test; ApplySourcePartially depends on it.
        /// </summary>
        private bool RangeStaticNat_Policy_2_2()
        {
            return this.CheckAddressName(natStatic.ObjectName, fwRule.listSrcAddr);
        }

        /// <summary>
        /// Content-level source test, used only by CheckOverlap at Content depth.
        /// </summary>
        private bool RangeStaticNat_Policy_2_3()
        {
            return this.CheckAddressContent(natStatic.ObjectName, fwRule.listSrcAddr);
        }

        /// <summary>
        /// Source-side "all" test with the same restricted-match rule as the destination side.
        /// </summary>
        private bool RangeStaticNat_Policy_2_4()
        {
            if (fwRule.listSrcAddr.Contains("all"))
            {
                bool ismatchrestricted = ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch;
                if (ismatchrestricted)
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true at the first test that hits, trying destination before source. At Name
        /// depth the order is 1_1, 1_2, 2_1, 2_2. Content depth inserts 1_3 and 1_4 after the
        /// destination name tests, and 2_3 and 2_4 after the source ones. Off, or any other depth
        /// value, yields false.
        /// </summary>
        public override bool CheckOverlap()
        {
            if (natMergeDepth == NATMergeDepth.Off)
            {
                return false;
            }

            if (natMergeDepth ==NATMergeDepth.Name || natMergeDepth == NATMergeDepth.Content)
            {
                bool bRtn = RangeStaticNat_Policy_1_1();
                if(bRtn == true)
                {
                    return true;
                }

                bRtn = RangeStaticNat_Policy_1_2();
                if (bRtn == true)
                {
                    return true;
                }

                // The content and "all" tests run only at Content depth, after the name tests on
                // the same side.
                if (natMergeDepth == NATMergeDepth.Content)
                {
                    bRtn = RangeStaticNat_Policy_1_3();
                    if (bRtn == true)
                    {
                        return true;
                    }

                    bRtn = RangeStaticNat_Policy_1_4();
                    if (bRtn == true)
                    {
                        return true;
                    }
                }

                bRtn = RangeStaticNat_Policy_2_1();
                if (bRtn == true)
                {
                    return true;
                }

                bRtn = RangeStaticNat_Policy_2_2();
                if (bRtn == true)
                {
                    return true;
                }

                if (natMergeDepth == NATMergeDepth.Content)
                {
                    bRtn = RangeStaticNat_Policy_2_3();
                    if (bRtn == true)
                    {
                        return true;
                    }

                    bRtn = RangeStaticNat_Policy_2_4();
                    if (bRtn == true)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public string GenerateAddressRange(string strRange)
        {
            string newaddr = "";
            string[] range = strRange.Split('-');
            if (range.Length == 2)
            {
                // Equal ends mean a single address, so a /32 host object is made instead of a
                // one-address range.
                if (range[0] == range[1])
                {
                    Address newip = new Address();
                    newip.Name = "h-" + range[0];
                    newip.IP = range[0];
                    newip.Netmask = "255.255.255.255";

                    natBase.InsertNatAddressIP(newip.Name, newip);
                    newaddr = newip.Name;
                }
                else
                {
                    AddressRange newrange = new AddressRange();
                    newrange.Name = "range-" + strRange;
                    newrange.IPStart = range[0];
                    newrange.IPEnd = range[1];

                    natBase.InsertNatAddressRange(newrange.Name, newrange);
                    newaddr = newrange.Name;
                }
            }
            return newaddr;
        }

        /// <summary>
        /// Tells whether the NAT address and the policy addresses nest inside one another. Through
        /// bUseNatAddr it also says which side's names to keep: true keeps the NAT address, false
        /// keeps the policy addresses. Both sides are compared as range strings from the firewall
        /// address collection. When it returns false, bUseNatAddr is left true.
        /// </summary>
        public bool CheckAddressFullInclusive(string strAddr, List<string> listPolicyAddr,out bool bUseNatAddr)
        {
            bUseNatAddr = true;

            //use nat address to be policy src/dst address
            List<string> listAddrRange = natBase._FWAddressCollections.GetRangeFormatAddress(strAddr);

            List<string> listPolicyRange = new List<string>();
            foreach (string poladdr in listPolicyAddr)
            {
                List<string> r = natBase._FWAddressCollections.GetRangeFormatAddress(poladdr);
                listPolicyRange.AddRange(r);
            }

            // The number of intersecting ranges returned here picks the case below; none means no
            // inclusion at all.
            List<string> overlap = TuningUtil.GetListRangeOverlap(listAddrRange, listPolicyRange, true);
            if (overlap.Count == 0)
            {
                return false;
            }
            else if (overlap.Count == 1)
            {
                // A single overlap equal to the NAT's first range means the NAT address lies
                // wholly inside the policy, so the NAT name is kept.
                if (listAddrRange[0] == overlap[0])
                {
                    bUseNatAddr = true;
                    return true;
                }
                else if (listPolicyRange.Count == 1 && listPolicyRange[0] == overlap[0])
                {
                    bUseNatAddr = false;
                    return true;
                }
            }
            else if (overlap.Count > 1)
            {
                // With several overlap pieces, the pieces are merged, and each merged block is cut
                // down to the NAT's first range. If any cut block equals that whole range, the NAT
                // address is covered and its name is kept.
                List<string> list_merge_overlap = TuningUtil.MergeListRangeOverlap(overlap);
                if (list_merge_overlap.Count > 0)
                {
                    foreach(string s in list_merge_overlap)
                    {
                        //check if nat address equals to single overlap range
                        string sRange = TuningUtil.GetRangeOverlap(s,listAddrRange[0], true);
                        if (listAddrRange[0].Equals(sRange))
                        {
                            bUseNatAddr = true;
                            return true;
                        }
                    }
                }

                //try name list
                List<string> list_name_overlap = TuningUtil.GetListNameOverlap(listPolicyRange, overlap);
                if (list_name_overlap.Count == listPolicyRange.Count)
                {
                    bUseNatAddr = false;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True when any NAT range intersects any policy range. CalculateAddressContent calls it
        /// only after the full-inclusion test fails, so a true there means a partial overlap.
        /// </summary>
        public bool CheckAddressPartialOverlap(string strAddr, List<string> listPolicyAddr)
        {
            List<string> listAddrRange = natBase._FWAddressCollections.GetRangeFormatAddress(strAddr);

            List<string> listPolicyRange = new List<string>();
            foreach (string poladdr in listPolicyAddr)
            {
                listPolicyRange.AddRange(natBase._FWAddressCollections.GetRangeFormatAddress(poladdr));
            }

            List<string> overlap = TuningUtil.GetListRangeOverlap(listAddrRange, listPolicyRange, true);
            if (overlap.Count > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// For each NAT address, collects the names that describe its overlap with the policy
        /// addresses. Full inclusion adds the NAT name or all the policy names; partial overlap
        /// adds the matching pieces; no overlap adds nothing. Duplicates are not removed, so
        /// several NAT entries included by the same policies add that policy list more than once.
        /// </summary>
        public List<string> CalculateAddressContent(List<string> listNatAddr, List<string> listPolicyAddr)
        {
            //find address difference
            List<string> listReturn = new List<string>();
            foreach (string addr in listNatAddr)
            {
                // The out value is set by CheckAddressFullInclusive and only read when it returns
                // true.
                bool bUseNatAddr = true;
                if (CheckAddressFullInclusive(addr, listPolicyAddr, out bUseNatAddr))
                {
                    string policyRange = string.Join(",", listPolicyAddr.ToArray());
                    ConverterManager.Instance.CurrentLogger.Debug("Detect address full inclusive between nat address "+
                        addr+ " and policy address "+policyRange);
                    if (bUseNatAddr)
                    {
                        listReturn.Add(addr);
                    }
                    else
                    {
                        listReturn.AddRange(listPolicyAddr);
                    }
                }
                else if (CheckAddressPartialOverlap(addr, listPolicyAddr))
                {
                    string policyRange = string.Join(",", listPolicyAddr.ToArray());
                    ConverterManager.Instance.CurrentLogger.Debug("Detect address partial overlap between nat address " +
                        addr + " and policy address " + policyRange);

                    // Maps each policy range back to the first policy name that produced it. An
                    // overlap piece equal to a whole policy range can then reuse that name instead
                    // of creating a new object.
                    List<string> listAddrRange = natBase._FWAddressCollections.GetRangeFormatAddress(addr);
                    Dictionary<string, string> dicPolicyRange = new Dictionary<string, string>();
                    List<string> listPolicyRange = new List<string>();
                    foreach (string poladdr in listPolicyAddr)
                    {
                        List<string> temp = natBase._FWAddressCollections.GetRangeFormatAddress(poladdr);
                        foreach (string polrange in temp)
                        {
                            if(!dicPolicyRange.ContainsKey(polrange))
                            dicPolicyRange.Add(polrange, poladdr);
                            listPolicyRange.Add(polrange);
                        }
                    }

                    List<string> overlap = TuningUtil.GetListRangeOverlap(listAddrRange, listPolicyRange, true);
                    if (overlap.Count > 0)
                    {
                        foreach(string overrange in overlap)
                        {
                            if (dicPolicyRange.ContainsKey(overrange))
                            {
                                listReturn.Add(dicPolicyRange[overrange]);
                            }
                            else
                            {
                                // No policy range has exactly this piece, so a new host or range
                                // object is registered in the NAT base and its name is used.
                                string strRange = GenerateAddressRange(overrange);
                                listReturn.Add(strRange);
                            }
                        }
                    }
                }
                else
                {
                    // No overlap is only logged; this NAT address contributes nothing.
                    string policyRange = string.Join(",", listPolicyAddr.ToArray());
                    ConverterManager.Instance.CurrentLogger.Debug("Detect address no overlap between nat address " +
                        addr + " and policy address " + policyRange);
                }
            }
            return listReturn;
        }

        /// <summary>
        /// Works out which names from listAddr stand for the NAT's real address RealAddr. An "all"
        /// entry short-circuits to just RealAddr. Otherwise both sides are flattened to member
        /// names, and shared names are taken directly. Leftover names are then compared by content
        /// through CalculateAddressContent, with the real names as the NAT side. With no shared
        /// names, the full flattened lists are compared by content instead.
        /// </summary>
        public List<string> CalculateRealAddress(string RealAddr,List<string> listAddr)
        {
            List<string> returnAddr = new List<string>();
            List<string> listAddrName = new List<string>();
            List<string> listRealName = new List<string>();
            foreach (string addr in listAddr)
            {
                // Entries before an "all" have already been flattened, but the early return
                // discards them.
                if (addr.Equals("all"))
                {
                    returnAddr.Add(RealAddr);
                    return returnAddr;
                }

                listAddrName.AddRange(natBase._FWAddressCollections.FlatAddress(addr));
            }
            listRealName.AddRange(natBase._FWAddressCollections.FlatAddress(RealAddr));

            //check name overlap
            returnAddr = TuningUtil.GetListNameOverlap(listAddrName, listRealName);
            if (returnAddr.Count > 0)
            {
                List<string> listPureRealName = new List<string>();
                List<string> listPureAddrName = new List<string>();
                foreach(string realname in listRealName)
                {
                    if(!returnAddr.Contains(realname))
                    {
                        listPureRealName.Add(realname);
                    }
                }
                foreach(string addrname in listAddrName)
                {
                    if(!returnAddr.Contains(addrname))
                    {
                        listPureAddrName.Add(addrname);
                    }
                }

                // Content comparison needs leftovers on both sides; if either side is fully
                // matched by name, the shared names alone are returned.
                if(listPureRealName.Count >0 && listPureAddrName.Count>0)
                {
                    List<string> moreName = CalculateAddressContent(listPureRealName, listPureAddrName);
                    if (moreName.Count > 0)
                    {
                        returnAddr.AddRange(moreName);
                    }
                }
            }
            else
            {
                List<string> newNames = CalculateAddressContent(listRealName, listAddrName);
                if (newNames.Count > 0)
                {
                    returnAddr.AddRange(newNames);
                }
            }
            return returnAddr;
        }

        /// <summary>
        /// True only when the static NAT object matches both the policy sources and the policy
        /// destinations. A side matches on an "all" entry or on any shared flattened member name.
        /// Failing that, it matches when the base's content check finds any NAT member in the
        /// flattened side. Exceptions are logged and rethrown.
        /// </summary>
        public bool CheckIdentityMatch(List<string> listPolicySource, List<string> listPolicyDestination)
        {
            try
            {

                bool srcMatch = false;
                bool dstMatch = false;
                List<string> nameStaticExpend = new List<string>();
                nameStaticExpend.AddRange(natBase._FWAddressCollections.FlatAddress(this.natStatic.ObjectName));
                List<string> listSource = new List<string>();
                List<string> matchNames = new List<string>();
                foreach (string policyAddr in listPolicySource)
                {
                    // "all" settles this side at once, so the loop stops and the remaining entries
                    // are not flattened.
                    if (policyAddr.Equals("all"))
                    {
                        srcMatch = true;
                        break;
                    }

                    listSource.AddRange(natBase._FWAddressCollections.FlatAddress(policyAddr));
                }
                if (srcMatch == false)
                {
                    matchNames = TuningUtil.GetListNameOverlap(listSource, nameStaticExpend);
                    if(matchNames.Count>0)
                    {
                        srcMatch = true;
                    }
                    else
                    {
                        // The content check runs per NAT member and stops at the first hit.
                        foreach (string obj in nameStaticExpend)
                        {
                            bool bMatch = natBase.CheckAddressContent(obj, listSource);
                            if (bMatch)
                            {
                                srcMatch = true;
                                break;
                            }
                        }
                    }
                }

                List<string> nameDstExpend = new List<string>();
                List<string> listDest = new List<string>();
                foreach (string policyAddr in listPolicyDestination)
                {
                    if (policyAddr.Equals("all"))
                    {
                        dstMatch = true;
                        break;
                    }

                    listDest.AddRange(natBase._FWAddressCollections.FlatAddress(policyAddr));
                }
                // The destination side repeats the source logic against the same flattened NAT
                // members.
                if (dstMatch == false)
                {
                    matchNames = TuningUtil.GetListNameOverlap(listDest, nameStaticExpend);
                    if (matchNames.Count > 0)
                    {
                        dstMatch = true;
                    }
                    else
                    {
                        foreach (string obj in nameStaticExpend)
                        {
                            bool bMatch = natBase.CheckAddressContent(obj, listDest);
                            if (bMatch)
                            {
                                dstMatch = true;
                                break;
                            }
                        }
                    }
                }
                if (srcMatch && dstMatch)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch(Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Identity NAT applies only when the job enables it and the NAT object matches both sides
        /// of the policy. It then adds a clone whose sources and destinations are narrowed to the
        /// names from CalculateRealAddress. The job must be a CheckpointConvertJob, because the
        /// as-cast result is read directly. The return value says whether the identity match held,
        /// even when no clone is added because one side resolved to no names.
        /// </summary>
        public bool ApplyIdentityNat(string package)
        {
            bool isEnableIdentityNat = (ConverterManager.Instance.CurrentConvertJob as CheckpointConvertJob).CheckpointEnableIdentityMatch;
            if (isEnableIdentityNat == false)
                return false;

            var isIdentity = CheckIdentityMatch(fwRule.listSrcAddr, fwRule.listDstAddr);
            if (isIdentity)
            {
                ConverterManager.Instance.CurrentLogger.Info("Identity hide nat " + natStatic.nIndex + " and firewall policy " + fwRule.strOrigName + "\r\n");

                List<string> srcExpends = CalculateRealAddress(natStatic.ObjectName, fwRule.listSrcAddr);
                List<string> dstExpends = CalculateRealAddress(natStatic.ObjectName, fwRule.listDstAddr);

                if (srcExpends.Count > 0 && dstExpends.Count > 0)
                {
                    var newPolicy = new PolicyOrg();
                    newPolicy = fwRule.Clone();

                    newPolicy.listPoolName = new List<string>();
                    newPolicy.listSrcAddr = srcExpends;
                    newPolicy.listDstAddr = dstExpends;
                    newPolicy.strComment = natStatic.Comment;
                    if (!string.IsNullOrEmpty(natStatic.AutoGenComment))
                    {
                        newPolicy.strAutoGenComment = natStatic.AutoGenComment;
                        if (newPolicy.listGenComment != null)
                        {
                            newPolicy.listGenComment.Clear();
                            newPolicy.listGenComment.Add(newPolicy.strAutoGenComment);
                        }
                    }
                    InsertNatPolicy(package, fwRule.strOrigName, newPolicy);
                }
            }
            return isIdentity;
        }

        /// <summary>
        /// Handles a NAT object named exactly in the destinations by pointing traffic at "vip-"
        /// plus the object name. Central NAT only records the vip as an implied object, and a
        /// single destination is replaced in place. A rule flagged bDstAllStatic swaps the name for
        /// the vip. Otherwise the object moves to a new cloned rule with the vip as its sole
        /// destination. Returns true whenever the exact match holds, including the skipped case, so
        /// ApplyRangeNatByRuleSet stops there.
        /// </summary>
        public bool ApplyDestinationExactly(string package)
        {
            bool bMatch = RangeStaticNat_Policy_1_1();
            if(bMatch)
            {
                string newobj = "vip-" + this.natStatic.ObjectName;
                if(UseCentralNat)
                {
                    if (fwRule.listImpliedObject == null)
                    {
                        fwRule.listImpliedObject = new List<string>();
                    }
                    fwRule.listImpliedObject.Add(newobj);
                }
                else if (fwRule.listDstAddr.Count == 1)
                {
                    fwRule.listDstAddr[0] = newobj;
                }
                else if (fwRule.bDstAllStatic)
                {
                    fwRule.listDstAddr.Remove(this.natStatic.ObjectName);
                    fwRule.listDstAddr.Add(newobj);
                    fwRule.bRevised = true;
                }
                else
                {
                    // When sources and destinations are equal lists, the rule is left untouched
                    // and only a warning is logged.
                    if (TuningUtil.ListEqual(fwRule.listSrcAddr,fwRule.listDstAddr))
                    {
                        ConverterManager.Instance.CurrentLogger.Warn("Check Point Static Nat "+this.natStatic.ObjectName+" will not apply to firewall rule "+fwRule.strName);
                        return bMatch;
                    }

                    // The clone is taken before the object is removed below, so it still carries
                    // the original sources and the other fields.
                    var newPolicy = new PolicyOrg();
                    newPolicy = fwRule.Clone();
                    newPolicy.listPoolName = new List<string>();
                    newPolicy.listDstAddr.Clear();
                    newPolicy.listDstAddr.Add(newobj);
                    newPolicy.strComment = natStatic.Comment;
                    if (!string.IsNullOrEmpty(natStatic.AutoGenComment))
                    {
                        newPolicy.strAutoGenComment = natStatic.AutoGenComment;
                        if (newPolicy.listGenComment != null)
                        {
                            newPolicy.listGenComment.Clear();
                            newPolicy.listGenComment.Add(newPolicy.strAutoGenComment);
                        }
                    }
                    this.InsertNatPolicy(package, fwRule.strOrigName, newPolicy);

                    // The original rule keeps its other destinations, and bRevised marks that it
                    // was edited.
                    if(fwRule.listDstAddr.Contains(natStatic.ObjectName))
                    {
                        fwRule.listDstAddr.Remove(this.natStatic.ObjectName);
                        fwRule.bRevised = true;
                    }

                }

            }

            return bMatch;
        }

        /// <summary>
        /// Name-level destination match. Under central NAT the vip becomes an implied object.
        /// Otherwise a clone with the vip as sole destination is inserted, and unlike the exact
        /// case the original rule keeps all of its destinations.
        /// </summary>
        public bool ApplyDestinationPartially(string package)
        {
            bool bMatch = RangeStaticNat_Policy_1_2();
            if (bMatch)
            {
                string newobj = "vip-" + this.natStatic.ObjectName;
                if (UseCentralNat)
                {
                    if (fwRule.listImpliedObject == null)
                    {
                        fwRule.listImpliedObject = new List<string>();
                    }
                    fwRule.listImpliedObject.Add(newobj);
                }
                else
                {
                   
                    var newPolicy = new PolicyOrg();
                    newPolicy = fwRule.Clone();
                    newPolicy.listPoolName = new List<string>();
                    newPolicy.listDstAddr.Clear();
                    newPolicy.listDstAddr.Add(newobj);
                    newPolicy.strComment = natStatic.Comment;
                    if (!string.IsNullOrEmpty(natStatic.AutoGenComment))
                    {
                        newPolicy.strAutoGenComment = natStatic.AutoGenComment;
                        if (newPolicy.listGenComment != null)
                        {
                            newPolicy.listGenComment.Clear();
                            newPolicy.listGenComment.Add(newPolicy.strAutoGenComment);
                        }
                    }
                    this.InsertNatPolicy(package, fwRule.strOrigName, newPolicy);

                }

            }

            return bMatch;
        }

        /// <summary>
        /// Exact source match. A rule with one source is edited in place: its NAT type is updated,
        /// the vip is added as an implied object and the NAT's auto comment is appended. A rule
        /// with more sources gets a clone whose only source is the NAT object itself, and the
        /// object is then taken out of the original's sources.
        /// </summary>
        public bool ApplySourceExactly(string package)
        {
            bool bMatch = RangeStaticNat_Policy_2_1();
            if (bMatch)
            {
                string newobj = "vip-" + this.natStatic.ObjectName;
                if(fwRule.listSrcAddr.Count == 1)
                {
                    fwRule.UpdateNATType(true, false, SNATType.Interface);

                    if (fwRule.listImpliedObject == null)
                    {
                        fwRule.listImpliedObject = new List<string>();
                    }

                    fwRule.listImpliedObject.Add(newobj);
                    // Comment chaining: the first NAT applied adds " applied by X" and each later
                    // one adds " and Y", e.g. "r1 applied by n1 and n2".
                    if (fwRule.strAutoGenComment.Contains("applied by"))
                    {
                        fwRule.strAutoGenComment = fwRule.strAutoGenComment + " and " + this.natStatic.AutoGenComment;
                    }
                    else
                    {
                        fwRule.strAutoGenComment = fwRule.strAutoGenComment +" applied by "+this.natStatic.AutoGenComment;

                    }
                }
                else
                {
                    // Same guard as on the destination side: equal source and destination lists
                    // leave the rule unchanged and only log a warning.
                    if(TuningUtil.ListEqual(fwRule.listSrcAddr,fwRule.listDstAddr))
                    {
                        ConverterManager.Instance.CurrentLogger.Warn("Check Point Static Nat " + this.natStatic.ObjectName + " will not apply to firewall rule " + fwRule.strName);
                        return bMatch;
                    }

                    var newPolicy = new PolicyOrg();
                    newPolicy = fwRule.Clone();
                    newPolicy.listPoolName = new List<string>();
                    newPolicy.listSrcAddr.Clear();
                    // The clone keeps the real object name as its source; the vip name only goes
                    // into its implied objects.
                    newPolicy.listSrcAddr.Add(natStatic.ObjectName);
                    newPolicy.UpdateNATType(true, false, SNATType.Interface);

                    if (newPolicy.listImpliedObject == null)
                    {
                        newPolicy.listImpliedObject = new List<string>();
                    }
                    newPolicy.listImpliedObject.Add(newobj);
                    newPolicy.strComment = natStatic.Comment;
                    if (!string.IsNullOrEmpty(natStatic.AutoGenComment))
                    {
                        newPolicy.strAutoGenComment = natStatic.AutoGenComment;
                        if (newPolicy.listGenComment != null)
                        {
                            newPolicy.listGenComment.Clear();
                            newPolicy.listGenComment.Add(newPolicy.strAutoGenComment);
                        }
                    }

                    this.InsertNatPolicy(package, fwRule.strOrigName, newPolicy);

                    if (fwRule.listSrcAddr.Contains(natStatic.ObjectName))
                    {
                        fwRule.listSrcAddr.Remove(this.natStatic.ObjectName);
                        fwRule.bRevised = true;
                    }

                }
            }

            return bMatch;
        }

        /// <summary>
        /// Name-level source match. A single source gets the same in-place edit as
        /// ApplySourceExactly. With more sources a clone is inserted, but there is no equal-lists
        /// guard and nothing is removed from the original rule.
        /// </summary>
        public bool ApplySourcePartially(string package)
        {
            bool bMatch = RangeStaticNat_Policy_2_2();
            if (bMatch)
            {
                string newobj = "vip-" + this.natStatic.ObjectName;
                if (fwRule.listSrcAddr.Count == 1)
                {
                    fwRule.UpdateNATType(true, false, SNATType.Interface);

                    if (fwRule.listImpliedObject == null)
                    {
                        fwRule.listImpliedObject = new List<string>();
                    }

                    fwRule.listImpliedObject.Add(newobj);
                    if (fwRule.strAutoGenComment.Contains("applied by"))
                    {
                        fwRule.strAutoGenComment = fwRule.strAutoGenComment + " and " + this.natStatic.AutoGenComment;
                    }
                    else
                    {
                        fwRule.strAutoGenComment = fwRule.strAutoGenComment + " applied by " + this.natStatic.AutoGenComment;

                    }
                }
                else
                {
                    var newPolicy = new PolicyOrg();
                    newPolicy = fwRule.Clone();
                    newPolicy.listPoolName = new List<string>();
                    newPolicy.listSrcAddr.Clear();
                    newPolicy.listSrcAddr.Add(natStatic.ObjectName);
                    newPolicy.UpdateNATType(true, false, SNATType.Interface);

                    if (newPolicy.listImpliedObject == null)
                    {
                        newPolicy.listImpliedObject = new List<string>();
                    }
                    newPolicy.listImpliedObject.Add(newobj);

                    newPolicy.strComment = natStatic.Comment;
                    if (!string.IsNullOrEmpty(natStatic.AutoGenComment))
                    {
                        newPolicy.strAutoGenComment = natStatic.AutoGenComment;
                        if (newPolicy.listGenComment != null)
                        {
                            newPolicy.listGenComment.Clear();
                            newPolicy.listGenComment.Add(newPolicy.strAutoGenComment);
                        }
                    }
                    this.InsertNatPolicy(package, fwRule.strOrigName, newPolicy);

                }
            }

            return bMatch;
        }


        /// <summary>
        /// Entry point. Identity NAT runs first, and its result does not stop the rest. At Name or
        /// Content depth the apply methods are tried in the order destination exact, source exact,
        /// destination partial, source partial, and the first that returns true ends the sequence.
        /// Only exact and name-level matches drive changes here; the content and "all" tests serve
        /// CheckOverlap alone. Every path returns the list created in the constructor.
        /// </summary>
        public List<PolicyOrg> ApplyRangeNatByRuleSet(string package)
        {
            ApplyIdentityNat(package);
            if (natMergeDepth == NATMergeDepth.Name || natMergeDepth == NATMergeDepth.Content)
            {
                bool bRtn = ApplyDestinationExactly(package);
                if(bRtn)
                {
                    return listNatPolicy;
                }

                bRtn = ApplySourceExactly(package);
                if (bRtn)
                {
                    return listNatPolicy;
                }

                bRtn = ApplyDestinationPartially(package);
                if (bRtn)
                {
                    return listNatPolicy;
                }

                bRtn = ApplySourcePartially(package);
                if (bRtn)
                {
                    return listNatPolicy;
                }
            }

            return listNatPolicy;

        }

    }
}
