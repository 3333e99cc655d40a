/*
 * Tests a Checkpoint destination NAT rule (natRule) against one firewall policy (fwRule), and when
 * a case fits, points the policy's destination at the translated address. CheckOverlap and
 * ApplyDestinationNatByRuleSet try the same private case tests in the same order. They start with
 * an exact one-to-one match and move down to matches by address content, stopping at the first
 * case that holds. Content depth allows three more cases than Name depth, and Off turns matching
 * off. A matching apply step either edits fwRule in place or clones it and passes the clone to
 * InsertNatPolicy. The source helpers compare range strings from natBase._FWAddressCollections and
 * may register new host or range objects in natBase.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalneTec.Utils;

namespace DalneTec.Model.Tuning
{
    /// <summary>
    /// Each instance works on one NAT rule, one policy and one tuning base, held in fields set by
    /// the constructor. Its case tests and apply steps all read and change that same pair.
    /// </summary>
    public class CKPRuleNatCentralDestinationHelper : CKPRuleNatHelper
    {
        /// <summary>
        /// Only stores its inputs. No matching or editing happens until CheckOverlap or
        /// ApplyDestinationNatByRuleSet is called.
        /// </summary>
        public CKPRuleNatCentralDestinationHelper(CKPRuleNat nat, PolicyOrg policy, NATTuningBase Base)
        {
            this.natRule = nat;
            this.fwRule = policy;
            // The as cast gives null when Base is not a NATTuningCheckpoint. The next line would
            // then fail on natBase.CKPNatMergeDepth, so callers must pass the Checkpoint tuning
            // base.
            this.natBase = Base as NATTuningCheckpoint;
            // Starts empty for each helper. ApplyDestinationNatByRuleSet returns this same list
            // instance on every path.
            this.listNatPolicy = new List<PolicyOrg>();
            // The enum value is copied here once, so later changes to CKPNatMergeDepth do not
            // reach this helper. Off stops all matching, Name allows cases 1_1 to 2_4, and Content
            // also allows 2_5, 2_6 and 3_1.
            this.natMergeDepth = natBase.CKPNatMergeDepth[NATType.CheckpointRule];
        }

        //check organized address name
        private bool DestinationRuleNat_Policy_1_1()
        {
            // This is the strictest case. Source, destination and service lists must each hold
            // exactly one entry, equal to the NAT rule's original value, so a policy source [A, B]
            // fails even when A is the NAT source. List Contains compares strings ordinally and
            // case-sensitively.
            bool flag1 = this.fwRule.listSrcAddr.Contains(this.natRule.SrcOrigAddr) && this.fwRule.listSrcAddr.Count == 1;
            bool flag2 = this.fwRule.listDstAddr.Contains(this.natRule.DstOrigAddr) && this.fwRule.listDstAddr.Count == 1;
            bool flag3 = this.fwRule.listService.Contains(this.natRule.OrigService) && this.fwRule.listService.Count == 1;
            // All three flags are computed before this test, so each check runs even when an
            // earlier flag is already false.
            if (flag1)
            {
                if (flag2)
                {
                    if (flag3)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        //policy computer [address name must be supplied!!]
        //rule service [must be supplied!!]
        private bool DestinationRuleNat_Policy_2_1()
        {
            // Uses the same single-entry source and destination test as 1_1. Only the service is
            // looser: the policy listing ANY, the NAT service being Any, or CheckServiceName
            // passing is enough.
            bool flag1 = this.fwRule.listSrcAddr.Contains(this.natRule.SrcOrigAddr) && this.fwRule.listSrcAddr.Count == 1;
            bool flag2 = this.fwRule.listDstAddr.Contains(this.natRule.DstOrigAddr) && this.fwRule.listDstAddr.Count == 1;
            // The spellings differ by side and the comparison is case-sensitive: policy lists use
            // ANY and all, NAT fields use Any. A policy service written Any would not count here.
            bool flag3 = this.fwRule.listService.Contains("ANY") || this.natRule.OrigService.Equals("Any") ||  this.CheckServiceName();
            if (flag1)
            {
                if (flag2)
                {
                    if (flag3)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        
        //policy [all] => ruleset
        //rule service [must be supplied!!]
        private bool DestinationRuleNat_Policy_2_2()
        {
            // The source may now be wide: the policy source list contains all, or the NAT original
            // source is Any. The destination must still be the single NAT original destination.
            // Example: policy [all] to [D], NAT Any to D, service Any, sets all three flags.
            bool flag1 = this.fwRule.listSrcAddr.Contains("all") || this.natRule.SrcOrigAddr.Equals("Any");
            bool flag2 = this.fwRule.listDstAddr.Contains(this.natRule.DstOrigAddr) && this.fwRule.listDstAddr.Count == 1;
            bool flag3 = this.fwRule.listService.Contains("ANY") || this.natRule.OrigService.Equals("Any") ||  this.CheckServiceName();
            if (flag1)
            {
                if (flag2)
                {
                    if (flag3)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        //policy ? => [address name or address object]
        //rule service [must be supplied!!]
        private bool DestinationRuleNat_Policy_2_3()
        {
            bool flag1 = this.fwRule.listSrcAddr.Contains("all") || this.natRule.SrcOrigAddr.Equals("Any");
            // The destination moves from an exact single entry to CheckAddressName over the whole
            // policy destination list, so a policy with several destinations can match. Source and
            // service use the 2_2 tests.
            bool flag2 = this.CheckAddressName(this.natRule.DstOrigAddr, this.fwRule.listDstAddr);
            bool flag3 = this.fwRule.listService.Contains("ANY") || this.natRule.OrigService.Equals("Any") ||  this.CheckServiceName();
            if (flag1)
            {
                if (flag2)
                {
                    if (flag3)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        //policy complex [address name] => [address name or address object]
        //rule service [must be supplied!!]
        private bool DestinationRuleNat_Policy_2_4()
        {
            // Both source and destination go through CheckAddressName, so neither side needs all
            // or Any. This is the first case where a specific, multi-entry policy source can
            // match.
            bool flag1 = this.CheckAddressName(this.natRule.SrcOrigAddr, this.fwRule.listSrcAddr);
            bool flag2 = this.CheckAddressName(this.natRule.DstOrigAddr, this.fwRule.listDstAddr);
            bool flag3 = this.fwRule.listService.Contains("ANY") || this.natRule.OrigService.Equals("Any") ||  this.CheckServiceName();
            if (flag1)
            {
                if (flag2)
                {
                    if (flag3)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        //policy complex-number [number] [address name] => [address name or address object]
        //rule service [must be supplied!!]
        private bool DestinationRuleNat_Policy_2_5()
        {
            // The source uses CheckAddressContent instead of a name test, and the destination
            // stays on CheckAddressName. Both ladders reach this case only at Content depth.
            bool flag1 = this.CheckAddressContent(this.natRule.SrcOrigAddr, this.fwRule.listSrcAddr);
            bool flag2 = this.CheckAddressName(this.natRule.DstOrigAddr, this.fwRule.listDstAddr);
            bool flag3 = this.fwRule.listService.Contains("ANY") || this.natRule.OrigService.Equals("Any") ||  this.CheckServiceName();
            if (flag1)
            {
                if (flag2)
                {
                    if (flag3)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        //policy complex [address name] => [address range or subnet or address object]
        //rule service [must be supplied!!]
        private bool DestinationRuleNat_Policy_2_6()
        {
            // Mirrors 2_5: the source is tested by name and the destination by content.
            bool flag1 = this.CheckAddressName(this.natRule.SrcOrigAddr, this.fwRule.listSrcAddr);
            bool flag2 = this.CheckAddressContent(this.natRule.DstOrigAddr, this.fwRule.listDstAddr);
            bool flag3 = this.fwRule.listService.Contains("ANY") || this.natRule.OrigService.Equals("Any") ||  this.CheckServiceName();
            if (flag1)
            {
                if (flag2)
                {
                    if (flag3)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        //policy complex-number [number] [address name] => [address range or subnet or address object]
        //rule service [must be supplied!!]
        private bool DestinationRuleNat_Policy_3_1()
        {
            // The loosest case: both source and destination are tested by content. It is the last
            // step of each ladder at Content depth.
            bool flag1 = this.CheckAddressContent(this.natRule.SrcOrigAddr, this.fwRule.listSrcAddr);
            bool flag2 = this.CheckAddressContent(this.natRule.DstOrigAddr, this.fwRule.listDstAddr);
            bool flag3 = this.fwRule.listService.Contains("ANY") || this.natRule.OrigService.Equals("Any") ||  this.CheckServiceName();
            if (flag1)
            {
                if (flag2)
                {
                    if (flag3)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns false only at depth Off or in the restricted all-destination case below. Every
        /// other path ends in true, whether or not a case test matches, because the fall-through at
        /// the end is also true. The tests run in the same order as ApplyDestinationNatByRuleSet,
        /// but this method never edits fwRule.
        /// </summary>
        public override bool CheckOverlap()
        {
            // Off disables NAT merging entirely, so the policy is reported as not overlapping.
            if (this.natMergeDepth == NATMergeDepth.Off)
            {
                return false;
            }
            //Ignore the policy that any address as destination, except any as original policy
            if (this.fwRule.listDstAddr.Contains("all") && this.natRule.DstOrigAddr != "Any")
            {
                // A policy whose destination list holds all would match any NAT destination. When
                // the job's RestrictedAddressMatch is set, such a policy counts as not overlapping
                // unless the NAT original destination is Any. Example: policy dst [all], NAT dst
                // D, restricted on gives false. NAT dst Any falls through.
                bool bRestrictedAddressMatch = ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch;
                if (bRestrictedAddressMatch)
                {
                    return false;
                }
            }
            if (this.natMergeDepth == NATMergeDepth.Name || this.natMergeDepth == NATMergeDepth.Content)
            {
                // Cases are tried from most to least exact, and the first true answer returns at
                // once.
                bool bCalc = this.DestinationRuleNat_Policy_1_1();
                if (bCalc)
                {
                    return true;
                }
                bCalc = this.DestinationRuleNat_Policy_2_1();
                if (bCalc)
                {
                    return true;
                }
                bCalc = this.DestinationRuleNat_Policy_2_2();
                if (bCalc)
                {
                    return true;
                }
                bCalc = this.DestinationRuleNat_Policy_2_3();
                if (bCalc)
                {
                    return true;
                }
                bCalc = this.DestinationRuleNat_Policy_2_4();
                if (bCalc)
                {
                    return true;
                }
                // 2_5, 2_6 and 3_1 compare address content and run only at Content depth. At Name
                // depth the ladder ends after 2_4.
                if (this.natMergeDepth == NATMergeDepth.Content)
                {
                    bCalc = this.DestinationRuleNat_Policy_2_5();
                    if (bCalc)
                    {
                        return true;
                    }
                    bCalc = this.DestinationRuleNat_Policy_2_6();
                    if (bCalc)
                    {
                        return true;
                    }
                    bCalc = this.DestinationRuleNat_Policy_3_1();
                    if (bCalc)
                    {
                        return true;
                    }
                }
            }
            //default overlap is true in Checkpoint
            return true;
        }

        #region destination nat merge

        //range, either hostip, or range e.g, 172.16.1.1-172.16.1.100
        public string GenerateAddressRange(string strRange)
        {
            // Stays empty, and no object is registered, when the input does not split into exactly
            // two parts, such as a bare address with no dash.
            string strAddrName = "";
            // Range strings are expected as start-end. Overlap results from TuningUtil reach this
            // method in that form through CalculateAddressContent.
            string[] addrs = strRange.Split('-');
            if (addrs.Length == 2)
            {
                //should be only one h- address
                if (addrs[0] == addrs[1])
                {
                    //h- address has unique id
                    //h- address must be create in ruleset
                    Address addr = new Address();
                    addr.Name = "h-" + addrs[0];
                    addr.IP = addrs[0];
                    addr.Netmask = "255.255.255.255";
                    natBase.InsertNatAddressIP(addr.Name, addr);
                    strAddrName = addr.Name;
                }
                else
                {
                    //address range has unique id
                    //range address must be create in ruleset
                    AddressRange range = new AddressRange();
                    // Distinct ends become a range object named range- plus the whole input, so
                    // A-B gives range-A-B with start A and end B. The name depends only on the
                    // input, so the same range always yields the same name.
                    range.Name = "range-" + strRange;
                    range.IPStart = addrs[0];
                    range.IPEnd = addrs[1];
                    natBase.InsertNatAddressRange(range.Name, range);
                    strAddrName = range.Name;
                }
            }
            // The caller adds this name to the policy's address list.
            return strAddrName;
        }
        //policy include nat = > merge
        //policy overlap nat = > split
        public bool CheckAddressFullInclusive(string strAddr, List<string> listPolicyAddr, out bool bUseNatAddr)
        {
            // Defaults to true, so every early return reports the NAT address as the choice.
            // CalculateAddressContent reads it only when the method returns true.
            bUseNatAddr = true;
            // Both sides are turned into range strings. The policy side concatenates every
            // member's ranges, so one policy group can contribute several ranges.
            List<string> listNatRange = this.natBase._FWAddressCollections.GetRangeFormatAddress(strAddr);
            List<string> listPolicyRange = new List<string>();
            foreach (string member in listPolicyAddr)
            {
                List<string> tmpRange = this.natBase._FWAddressCollections.GetRangeFormatAddress(member);
                listPolicyRange.AddRange(tmpRange);
            }
            // The overlap between the NAT ranges and the policy ranges. Its size selects one of
            // the three branches below. Only the first NAT range, listNatRange[0], is compared
            // against the overlap, so a NAT address with several ranges is judged by its first
            // one.
            List<string> listOverlap = DalneTec.Utils.TuningUtil.GetListRangeOverlap(listNatRange, listPolicyRange, true);
            // With no overlap there is nothing to merge or split.
            if (listOverlap.Count == 0)
            {
                //no overlap at all
                return false;
            }
            else if(listOverlap.Count == 1)
            {
                //only one range in nat ip range
                if (listNatRange[0] == listOverlap[0])
                {
                    // A single overlap equal to the NAT range means the NAT range lies wholly
                    // inside the policy, so the NAT address is kept. Example: NAT r inside policy
                    // R gives overlap r, true, bUseNatAddr true.
                    bUseNatAddr = true;
                    return true;
                }
                else if (listPolicyRange.Count == 1 && listPolicyRange[0] == listOverlap[0])
                {
                    // A single policy range equal to the overlap means the policy lies inside the
                    // NAT range, so the policy's own addresses are kept. A single overlap that
                    // matches neither side is a partial overlap and falls through to false.
                    bUseNatAddr = false;
                    return true;
                }
            }
            else if (listOverlap.Count > 1)
            {
                // multiple ranges in policy, should be all inclusive 
                List<string> listPolicyMerge = DalneTec.Utils.TuningUtil.MergeListRangeOverlap(listOverlap);
                // Overlaps are merged first, so adjacent policy pieces can together cover the NAT
                // range. If any merged block contains the whole first NAT range, the NAT address
                // is used.
                if (listPolicyMerge.Count > 0)
                {
                    foreach (string policyRange in listPolicyMerge)
                    {
                        string _Overlap = DalneTec.Utils.TuningUtil.GetRangeOverlap(policyRange, listNatRange[0], true);
                        if (listNatRange[0].Equals(_Overlap))
                        {
                            bUseNatAddr = true;
                            return true;
                        }
                    }
                }
                // Policy ranges found among the overlaps. When every policy range is there, the
                // NAT range covers each of them and the policy addresses are kept.
                List<String> listNatOverlap = DalneTec.Utils.TuningUtil.GetListNameOverlap(listPolicyRange, listOverlap);
                if (listNatOverlap.Count == listPolicyRange.Count)
                {
                    //equal ranges, should use server address
                    bUseNatAddr = false;
                    return true;
                }
            }
            // Reached for partial overlaps. CalculateAddressContent then handles them through
            // CheckAddressPartialOverlap.
            return false;
        }
        //check address partial overlap, eg, policy = 10.168.10.0/24, nat = 10.168.10.0/25
        public bool CheckAddressPartialOverlap(string strAddr, List<string> listPolicyAddr)
        {
            // Builds the ranges the same way as CheckAddressFullInclusive and is true when any
            // overlap exists. CalculateAddressContent calls it only after the full-inclusion test
            // fails, so a true result there means a partial overlap.
            List<string> listNatRange = this.natBase._FWAddressCollections.GetRangeFormatAddress(strAddr);
            List<string> listPolicyRange = new List<string>();
            foreach (string member in listPolicyAddr)
            {
                List<string> tmpRange = this.natBase._FWAddressCollections.GetRangeFormatAddress(member);
                listPolicyRange.AddRange(tmpRange);
            }
            // Overlap is computed only for its count; the ranges themselves are rebuilt by the
            // caller.
            List<string> listOverlap = DalneTec.Utils.TuningUtil.GetListRangeOverlap(listNatRange, listPolicyRange, true);
            if (listOverlap.Count == 0)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Returns the names that describe, for each NAT address, the part the policy also covers.
        /// Full inclusion adds either that NAT name or all policy names, partial overlap adds one
        /// name per overlapping range, and no overlap adds only a debug line. Names are appended in
        /// NAT order without de-duplication, so one name can appear twice.
        /// </summary>
        public List<string> CalculateAddressContent(List<string> listNatAddr, List<string> listPolicyAddr)
        {
            List<string> addrs = new List<string>();
            foreach (string natAddr in listNatAddr)
            {
                bool bUseNatAddr = true;
                // The test order matters: full inclusion is checked first, so the partial branch
                // only sees NAT addresses that are not wholly covered either way.
                if (CheckAddressFullInclusive(natAddr, listPolicyAddr, out bUseNatAddr))
                {
                    string _policyrange = string.Join(",", listPolicyAddr.ToArray());
                    ConverterManager.Instance.CurrentLogger.Debug("Detect address full inclusive between nat address " + natAddr + " and policy address " + _policyrange);
                    // True keeps the single NAT name. False adds every policy name, because the
                    // policy lies inside the NAT address.
                    if (bUseNatAddr)
                    {
                        //can not split - e.g policy = ranges =>merge;; nat can only use ranges to inclusive ranges=>split
                        addrs.Add(natAddr);
                    }
                    else
                    {
                        //can split
                        addrs.AddRange(listPolicyAddr);
                    }
                }
                else if (CheckAddressPartialOverlap(natAddr, listPolicyAddr))
                {
                    string _policyrange = string.Join(",", listPolicyAddr.ToArray());
                    ConverterManager.Instance.CurrentLogger.Debug("Detect address partial overlap between nat address " + natAddr + " and policy address " + _policyrange);
                    // The partial path rebuilds the range lists itself and records which policy
                    // member each range came from.
                    List<string> listNatRange = natBase._FWAddressCollections.GetRangeFormatAddress(natAddr);
                    Dictionary<string, string> MapRangeName = new Dictionary<string, string>();
                    List<String> listPolicyRange = new List<string>();
                    foreach (string member in listPolicyAddr)
                    {
                        List<string> tmpRange = natBase._FWAddressCollections.GetRangeFormatAddress(member);
                        foreach (string range in tmpRange)
                        {
                            // When two policy members produce the same range, it maps to the first
                            // one met, so the reused name depends on the order of listPolicyAddr.
                            if (!MapRangeName.ContainsKey(range))
                            {
                                MapRangeName.Add(range, member);
                            }
                            listPolicyRange.Add(range);
                        }
                    }
                    // Each overlap is the piece of a NAT range shared with one policy range.
                    List<string> listOverlap = DalneTec.Utils.TuningUtil.GetListRangeOverlap(listNatRange, listPolicyRange, true);
                    if (listOverlap.Count > 0)
                    {
                        foreach (string range in listOverlap)
                        {
                            // An overlap equal to a whole policy range reuses that member's name,
                            // so no object is created. Only overlaps that cut into a policy range
                            // need a new object.
                            if (MapRangeName.ContainsKey(range))
                            {
                                //subrange is in policy range, use original policy address name
                                addrs.Add(MapRangeName[range]);
                            }
                            else
                            {
                                //new range should be generated
                                string strNew = this.GenerateAddressRange(range);
                                // GenerateAddressRange registers the new host or range object in
                                // natBase. Each run of this path can therefore add objects to the
                                // tuning base.
                                addrs.Add(strNew);
                            }
                        }
                    }
                }
                else
                {
                    // no overlap, usually don't happen, but if it was force to overlap it 
                    string _policyrange = string.Join(",", listPolicyAddr.ToArray());
                    // Nothing is added for this NAT address. If no NAT address overlaps at all,
                    // the result is empty and callers treat that as no split.
                    ConverterManager.Instance.CurrentLogger.Debug("Detect address no overlap between nat address " + natAddr + " and policy address " + _policyrange);
                }
            }
            return addrs;
        }
        /// <summary>
        /// Works out the source list for a cloned policy from the NAT original source and the
        /// policy sources. The result is one of three things: the NAT name alone, the policy list
        /// unchanged, or a mix of shared member names and content-split names. The listSrcAddr
        /// argument itself is returned on some paths, not a new list.
        /// </summary>
        public List<string> CalculateAddress(string NatSrcAddr, List<string> listSrcAddr)
        {
            List<string> addrs = new List<string>();
            List<string> listPolicyAddress = new List<string>();
            List<string> listNatAddress = new List<string>();
            // Flattening and the all check happen in one pass over the policy sources.
            foreach (string addr in listSrcAddr)
            {
                //[all]=>if in policy addr, just use this nat addr.
                if (addr.Equals("all"))
                {
                    // all anywhere in the list wins, even after earlier entries have been
                    // flattened. The NAT source alone is returned.
                    addrs.Add(NatSrcAddr);
                    //if all=>only use NatSrcAddr,keep call CentralNat Rule or not?
                    // by transparent, the source of CentralNat rule should be equal to policy source ,not equal to "any";
                    return addrs;
                }
                // FlatAddress expands each name into member names, so groups are compared by their
                // members rather than by their group names.
                listPolicyAddress.AddRange(natBase._FWAddressCollections.FlatAddress(addr));
            }

            // The NAT source is flattened the same way, so both sides are member lists for the
            // name comparison that follows.
            listNatAddress.AddRange(natBase._FWAddressCollections.FlatAddress(NatSrcAddr));

            //strict address name 
            addrs = DalneTec.Utils.TuningUtil.GetListNameOverlap(listPolicyAddress, listNatAddress);
            
            // Branches on whether the policy and the NAT source share any flattened member name.
            if (addrs.Count > 0)
            {
                //Full match 
                if (DalneTec.Utils.TuningUtil.ListEqual(addrs, listNatAddress))
                {
                    // Every NAT member is a policy member, so the NAT source name alone describes
                    // the shared part. Example: policy group G = {a, b, c} and NAT source N = {a,
                    // b} share {a, b}, which equals N's members, giving [N].
                    List<string> listReplace = new List<string>();
                    listReplace.Add(NatSrcAddr);
                    return listReplace;
                }
                //partial match
                List<string> listLeft = new List<string>();
                // Policy members not shared by name may still overlap the NAT source by content.
                // They are collected here and checked below.
                foreach (string member in listPolicyAddress)
                {
                    if (!addrs.Contains(member))
                    {
                        listLeft.Add(member);
                    }
                }

                if (listLeft.Count > 0)
                {
                    // Only the leftover policy members are compared by content against all NAT
                    // members. Example: G = {a, b, c} and N = {a, d} share {a}, and the leftover
                    // {b, c} goes to CalculateAddressContent.
                    List<string> listSplit = this.CalculateAddressContent(listNatAddress, listLeft);
                    if (listSplit.Count > 0)
                    {
                        // Only listSrcAddr[0] is compared. If its merged ranges equal the NAT
                        // source's merged ranges, both name the same addresses and the policy list
                        // is returned as is.
                        List<string> listReplaceRange = this.natBase._FWAddressCollections.GetRangeFormatAddress(listSrcAddr[0]);
                        if(listReplaceRange.Count > 1)
                        {
                            listReplaceRange = DalneTec.Utils.TuningUtil.MergeListRangeOverlap(listReplaceRange);
                        }
                        List<string> listNatRange = this.natBase._FWAddressCollections.GetRangeFormatAddress(NatSrcAddr);
                        if (listNatRange.Count > 1)
                        {
                            listNatRange = DalneTec.Utils.TuningUtil.MergeListRangeOverlap(listNatRange);
                        }

                        // Merging first means ranges split differently but covering the same span
                        // still compare equal.
                        if (DalneTec.Utils.TuningUtil.ListEqual(listReplaceRange, listNatRange))
                        {
                            //return the same object to replace
                            return listSrcAddr;
                        }
                        // The result is the shared names followed by the content-split names. If
                        // the split is empty, the shared names alone remain.
                        addrs.AddRange(listSplit);
                    }
                }
                else if(listLeft.Count == 0)
                {
                    //if all include, no longer split() 
                    return listSrcAddr;
                }
            }
            else
            {
                 //[ip address or range overlap]:
                List<String> listSplit = this.CalculateAddressContent(listNatAddress, listPolicyAddress);
                // With no shared names, everything is decided by content. An empty split leaves
                // the result empty.
                if (listSplit.Count > 0)
                {
                    // When the split is exactly the NAT members or exactly the policy members, the
                    // single NAT name or the original policy list is used instead of the flattened
                    // members.
                    if (DalneTec.Utils.TuningUtil.ListEqual(listNatAddress, listSplit))
                    {
                        addrs.Add(NatSrcAddr);
                    }
                    else if(DalneTec.Utils.TuningUtil.ListEqual(listPolicyAddress, listSplit))
                    {
                        addrs.AddRange(listSrcAddr);
                    }
                    else
                    {
                        addrs.AddRange(listSplit);
                    }
                }
            }
            // Empty only when no names are shared and the content split finds nothing.
            return addrs;
        }
        //policy:computer => nat:computer
        public bool ApplyDestinationExactly_1_1(string package)
        {
            // The case test runs again here instead of taking CheckOverlap's answer, so this step
            // does not depend on CheckOverlap having been called.
            bool bCalc = this.DestinationRuleNat_Policy_1_1();
            if (bCalc)
            {
                // A VIP name is generated only while natRule has none, so later calls reuse it. If
                // generation yields nothing, the method returns false and
                // ApplyDestinationNatByRuleSet moves on to the next case.
                if (string.IsNullOrEmpty(natRule.VIPName))
                {
                    natRule.VIPName = natRule.GenerateVIP(this.natBase);
                    if (string.IsNullOrEmpty(natRule.VIPName))
                    {
                        return false;
                    }
                }
                //add destination nat address to policy destination
                if (this.fwRule.listDstAddr.Count == 1)
                {
                    // A single destination is rewritten in place, so no clone is made.
                    this.fwRule.listDstAddr[0] = natRule.DstTransAddr;
                }
                else
                {
                    // When bDstAllStatic is set, the NAT original destination is swapped for the
                    // translated one inside this rule and bRevised is set. Otherwise the NAT part
                    // is split into a cloned rule.
                    if (this.fwRule.bDstAllStatic)
                    {
                        this.fwRule.listDstAddr.Remove(natRule.DstOrigAddr);
                        this.fwRule.listDstAddr.Add(natRule.DstTransAddr);
                        this.fwRule.bRevised = true;
                    }
                    else
                    {
                        PolicyOrg tmpPolicy = new PolicyOrg();
                        // The clone carries the NAT part: its destinations become only the
                        // translated address, while the original keeps its other destinations.
                        tmpPolicy = this.fwRule.Clone();
                        // listSelfTrafficAddr is cleared on the clone only; the original keeps its
                        // value.
                        tmpPolicy.listSelfTrafficAddr = null;
                        tmpPolicy.listDstAddr.Clear();
                        tmpPolicy.listDstAddr.Add(natRule.DstTransAddr);
                        // With AutoGenPolicyIntf the clone's destination interfaces become the NAT
                        // rule's translated interfaces.
                        if (ConverterManager.Instance.CurrentConvertJob.AutoGenPolicyIntf)
                        {
                            tmpPolicy.listDstIntf.Clear();
                            tmpPolicy.listDstIntf.AddRange(natRule.DstTransIntf);
                            // If the clone's destination interfaces equal its source interfaces,
                            // the method returns true without inserting the clone. It also skips
                            // trimming the original and the final interface update.
                            if (DalneTec.Utils.TuningUtil.ListEqual(tmpPolicy.listDstIntf, tmpPolicy.listSrcIntf))
                            {
                                // src intf = dst intf
                                return bCalc;
                            }
                        }
                        // The clone takes the NAT rule's comment in place of the policy's.
                        tmpPolicy.strComment = natRule.Comment;
                        if (!string.IsNullOrEmpty(natRule.AutoGenComment))
                        {
                            // The first NAT adds applied by, and later ones add and. Example: X
                            // becomes X applied by N1, and a clone already reading X applied by N1
                            // becomes X applied by N1 and N2.
                            if (tmpPolicy.strAutoGenComment.Contains("applied by"))
                            {
                                tmpPolicy.strAutoGenComment = tmpPolicy.strAutoGenComment + " and " + natRule.AutoGenComment;
                            }
                            else
                            {
                                tmpPolicy.strAutoGenComment = tmpPolicy.strAutoGenComment + " applied by " + natRule.AutoGenComment;
                            }
                            if (tmpPolicy.listGenComment != null)
                            {
                                tmpPolicy.listGenComment.Clear();
                                tmpPolicy.listGenComment.Add(tmpPolicy.strAutoGenComment);
                            }
                        }
                        // The clone is passed to InsertNatPolicy with the package and the
                        // original's strOrigName before the original is trimmed.
                        this.InsertNatPolicy(package, this.fwRule.strOrigName, tmpPolicy);
                        // The original loses the NAT original destination, so only the clone
                        // covers it. bRevised records the edit.
                        if (this.fwRule.listDstAddr.Contains(natRule.DstOrigAddr))
                        {
                            this.fwRule.listDstAddr.Remove(natRule.DstOrigAddr);
                            this.fwRule.bRevised = true;
                        }
                    }
                }
                // With AutoGenPolicyIntf the original's destination interfaces are replaced by the
                // NAT translated interfaces, on both the in-place and the clone path.
                if (ConverterManager.Instance.CurrentConvertJob.AutoGenPolicyIntf)
                {
                    this.fwRule.listDstIntf.Clear();
                    this.fwRule.listDstIntf.AddRange(natRule.DstTransIntf);
                }
            }
            return bCalc;
        }
        //policy:address name => nat:address name
        public bool ApplyDestinationExactly_2_1(string package)
        {
            // Follows the same rewrite steps as ApplyDestinationExactly_1_1. Only the case test
            // differs: ANY, Any or a CheckServiceName match is accepted for the service.
            bool bCalc = this.DestinationRuleNat_Policy_2_1();
            if (bCalc)
            {
                // A failed VIP generation returns false, so the ladder continues with 2_2.
                if (string.IsNullOrEmpty(natRule.VIPName))
                {
                    natRule.VIPName = natRule.GenerateVIP(this.natBase);
                    if (string.IsNullOrEmpty(natRule.VIPName))
                    {
                        return false;
                    }
                }
                //add destination nat address to policy destination
                if (this.fwRule.listDstAddr.Count == 1)
                {
                    this.fwRule.listDstAddr[0] = natRule.DstTransAddr;
                }
                else
                {
                    if (this.fwRule.bDstAllStatic)
                    {
                        this.fwRule.listDstAddr.Remove(natRule.DstOrigAddr);
                        this.fwRule.listDstAddr.Add(natRule.DstTransAddr);
                        this.fwRule.bRevised = true;
                    }
                    else
                    {
                        PolicyOrg tmpPolicy = new PolicyOrg();
                        tmpPolicy = this.fwRule.Clone();
                        tmpPolicy.listSelfTrafficAddr = null;
                        tmpPolicy.listDstAddr.Clear();
                        tmpPolicy.listDstAddr.Add(natRule.DstTransAddr);
                        if (ConverterManager.Instance.CurrentConvertJob.AutoGenPolicyIntf)
                        {
                            tmpPolicy.listDstIntf.Clear();
                            tmpPolicy.listDstIntf.AddRange(natRule.DstTransIntf);
                            if (DalneTec.Utils.TuningUtil.ListEqual(tmpPolicy.listDstIntf, tmpPolicy.listSrcIntf))
                            {
                                // src intf = dst intf
                                return bCalc;
                            }
                        }
                        tmpPolicy.strComment = natRule.Comment;
                        if (!string.IsNullOrEmpty(natRule.AutoGenComment))
                        {
                            if (tmpPolicy.strAutoGenComment.Contains("applied by"))
                            {
                                tmpPolicy.strAutoGenComment = tmpPolicy.strAutoGenComment + " and " + natRule.AutoGenComment;
                            }
                            else
                            {
                                tmpPolicy.strAutoGenComment = tmpPolicy.strAutoGenComment + " applied by " + natRule.AutoGenComment;
                            }
                            if (tmpPolicy.listGenComment != null)
                            {
                                tmpPolicy.listGenComment.Clear();
                                tmpPolicy.listGenComment.Add(tmpPolicy.strAutoGenComment);
                            }
                        }
                        // As in 1_1, the clone is inserted before the original's destination is
                        // trimmed.
                        this.InsertNatPolicy(package, this.fwRule.strOrigName, tmpPolicy);
                        if (this.fwRule.listDstAddr.Contains(natRule.DstOrigAddr))
                        {
                            this.fwRule.listDstAddr.Remove(natRule.DstOrigAddr);
                            this.fwRule.bRevised = true;
                        }
                    }
                }
                // This update is skipped when the clone path returned early on equal interfaces.
                if (ConverterManager.Instance.CurrentConvertJob.AutoGenPolicyIntf)
                {
                    this.fwRule.listDstIntf.Clear();
                    this.fwRule.listDstIntf.AddRange(natRule.DstTransIntf);
                }
            }
            return bCalc;
        }

        //policy: any => nat: computer/address name ; policy rule service must be supplied!!
        public bool ApplyDestinationPartially_2_2(string package)
        {
            // Case 2_2: wide source with a single exact destination.
            bool bCalc = this.DestinationRuleNat_Policy_2_2();
            if (bCalc)
            {
                if (string.IsNullOrEmpty(natRule.VIPName))
                {
                    natRule.VIPName = natRule.GenerateVIP(this.natBase);
                    if (string.IsNullOrEmpty(natRule.VIPName))
                    {
                        return false;
                    }
                }
                // A single destination is replaced in place.
                if (this.fwRule.listDstAddr.Count == 1)
                {
                    this.fwRule.listDstAddr[0] = natRule.DstTransAddr;

                    // direct modifying the destination, the purging will be not valid;
                    // if policy src and dst is the same, policy will be remove
                    // eg, policy any->comp1; nat comp1;
                    if (ConverterManager.Instance.CurrentConvertJob.AutoGenPolicyIntf)
                    {
                        // The interfaces here come from GetAssociatedIntf for the translated
                        // address, not from natRule.DstTransIntf. The list object is replaced
                        // rather than refilled.
                        this.fwRule.listDstIntf = this.natBase._FWAddressCollections.GetAssociatedIntf(natRule.DstTransAddr);
                    }

                    // bPurgeNatMerge is set only for a rule not yet revised whose NAT source is
                    // specific. A NAT with source Any leaves the flag unchanged.
                    if (!this.fwRule.bRevised && natRule.SrcOrigAddr != "Any")
                    {
                        //this rule is already one-to-one;
                        //the purging will be not valid, while eg, policy any->comp1; nat comp2-comp1;
                        this.fwRule.bPurgeNatMerge = true;
                    }
                }
                else
                {
                    // In-place swap for bDstAllStatic rules, as in 1_1.
                    if (this.fwRule.bDstAllStatic)
                    {
                        this.fwRule.listDstAddr.Remove(natRule.DstOrigAddr);
                        this.fwRule.listDstAddr.Add(natRule.DstTransAddr);
                        this.fwRule.bRevised = true;
                        
                        if (ConverterManager.Instance.CurrentConvertJob.AutoGenPolicyIntf)
                        {
                            //add new interface for new address object
                            List<string> listDstTransIntf = this.natBase._FWAddressCollections.GetAssociatedIntf(natRule.DstTransAddr);
                            // Associated interfaces of the translated address are added, skipping
                            // any and any already listed, so existing interfaces stay.
                            if (listDstTransIntf.Count > 0)
                            {
                                //let dst intf contains nat dst intf
                                foreach (string intf in listDstTransIntf)
                                {
                                    if (!intf.Equals("any") && !this.fwRule.listDstIntf.Contains(intf))
                                    {
                                        this.fwRule.listDstIntf.Add(intf);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Clone path for a rule with several destinations.
                        PolicyOrg tmpPolicy = new PolicyOrg();
                        tmpPolicy = this.fwRule.Clone();
                        tmpPolicy.listSelfTrafficAddr = null;
                        tmpPolicy.listDstAddr.Clear();
                        tmpPolicy.listDstAddr.Add(natRule.DstTransAddr);
                        if (ConverterManager.Instance.CurrentConvertJob.AutoGenPolicyIntf)
                        {
                            //might create a new interface for new address object
                            tmpPolicy.listDstIntf = this.natBase._FWAddressCollections.GetAssociatedIntf(natRule.DstTransAddr);
                            //not check if old = new address;
                            if (DalneTec.Utils.TuningUtil.ListEqual(tmpPolicy.listDstIntf, tmpPolicy.listSrcIntf))
                            {
                                // src intf = dst intf
                                return bCalc;
                            }
                        }
                        // If the clone's sources include the translated address, it is removed, so
                        // the clone does not list that address as both source and destination.
                        // With AutoGenPolicyIntf its associated interfaces other than any are also
                        // dropped from the clone's source interfaces.
                        if (tmpPolicy.listSrcAddr.Contains(natRule.DstTransAddr))
                        {
                            tmpPolicy.listSrcAddr.Remove(natRule.DstTransAddr);
                            if (ConverterManager.Instance.CurrentConvertJob.AutoGenPolicyIntf)
                            {
                                //new address has old address's interfaces
                                List<string> listSrcTransIntf = this.natBase._FWAddressCollections.GetAssociatedIntf(natRule.DstTransAddr);
                                if (listSrcTransIntf.Count > 0)
                                {
                                    //let src intf remove dst intf
                                    foreach (string intf in listSrcTransIntf)
                                    {
                                        if (!intf.Equals("any"))
                                        {
                                            tmpPolicy.listSrcIntf.Remove(intf);
                                        }
                                    }
                                }
                            }
                        }

                        // Comment handling matches 1_1: the NAT comment replaces the clone's, and
                        // the auto comment gains applied by or and.
                        tmpPolicy.strComment = natRule.Comment;
                        if (!string.IsNullOrEmpty(natRule.AutoGenComment))
                        {
                            if (tmpPolicy.strAutoGenComment.Contains("applied by"))
                            {
                                tmpPolicy.strAutoGenComment = tmpPolicy.strAutoGenComment + " and " + natRule.AutoGenComment;
                            }
                            else
                            {
                                tmpPolicy.strAutoGenComment = tmpPolicy.strAutoGenComment + " applied by " + natRule.AutoGenComment;
                            }
                            if (tmpPolicy.listGenComment != null)
                            {
                                tmpPolicy.listGenComment.Clear();
                                tmpPolicy.listGenComment.Add(tmpPolicy.strAutoGenComment);
                            }
                        }
                        // Unlike 1_1 and 2_1, this method never updates the original's interfaces
                        // after the clone is inserted.
                        this.InsertNatPolicy(package, this.fwRule.strOrigName, tmpPolicy);
                        // Contains guard: bRevised is set only when the NAT original destination
                        // was really removed.
                        if (this.fwRule.listDstAddr.Contains(natRule.DstOrigAddr))
                        {
                            this.fwRule.listDstAddr.Remove(natRule.DstOrigAddr);
                            this.fwRule.bRevised = true;
                        }
                    }
                }
            }
            return bCalc;
        }

        //policy: any => nat: address name object; src, dst, service could be any/all, rule service not must be supplied
        public bool ApplyDestinationPartially_2_3(string package)
        {
            // Case 2_3: wide source, with the destination matched by CheckAddressName.
            bool bCalc = this.DestinationRuleNat_Policy_2_3();
            if (bCalc)
            {
                if (string.IsNullOrEmpty(natRule.VIPName))
                {
                    natRule.VIPName = natRule.GenerateVIP(this.natBase);
                    if (string.IsNullOrEmpty(natRule.VIPName))
                    {
                        return false;
                    }
                }
                // The in-place rewrite requires the single destination to equal the NAT original
                // destination. A name match against a different entry takes the clone path.
                if (this.fwRule.listDstAddr.Count == 1 && this.fwRule.listDstAddr.Contains(natRule.DstOrigAddr))
                {
                    this.fwRule.listDstAddr[0] = natRule.DstTransAddr;
                    if (ConverterManager.Instance.CurrentConvertJob.AutoGenPolicyIntf)
                    {
                        this.fwRule.listDstIntf.Clear();
                        this.fwRule.listDstIntf.AddRange(natRule.DstTransIntf);
                    }
                }
                else
                {
                    // The static swap likewise needs the NAT original destination literally
                    // present in the list.
                    if (this.fwRule.bDstAllStatic && this.fwRule.listDstAddr.Contains(natRule.DstOrigAddr))
                    {
                        this.fwRule.listDstAddr.Remove(natRule.DstOrigAddr);
                        this.fwRule.listDstAddr.Add(natRule.DstTransAddr);
                        this.fwRule.bRevised = true;
                    }
                    else
                    {
                        PolicyOrg tmpPolicy = new PolicyOrg();
                        tmpPolicy = this.fwRule.Clone();
                        tmpPolicy.listSelfTrafficAddr = null;
                        tmpPolicy.listDstAddr.Clear();
                        tmpPolicy.listDstAddr.Add(natRule.DstTransAddr);
                        // With AutoGenPolicyIntf the clone's destination interfaces come from
                        // GetAssociatedIntf for the translated address.
                        if (ConverterManager.Instance.CurrentConvertJob.AutoGenPolicyIntf)
                        {
                            //Not check if policy and address already exists
                            tmpPolicy.listDstIntf = this.natBase._FWAddressCollections.GetAssociatedIntf(natRule.DstTransAddr);
                            //Accumulated to global tmp zone 
                            foreach (string zone in tmpPolicy.listDstIntf)
                            {
                                // These zones are added to the original before the equal-interface
                                // check, so the original keeps them even when the clone is then
                                // dropped.
                                if (!this.fwRule.listDstIntf.Contains(zone))
                                {
                                    this.fwRule.listDstIntf.Add(zone);
                                }
                            }
                            //no check src
                            if (DalneTec.Utils.TuningUtil.ListEqual(tmpPolicy.listDstIntf, tmpPolicy.listSrcIntf))
                            {
                                // src intf = dst intf
                                return bCalc;
                            }
                        }
                        // Comment handling is the same as in the other apply steps.
                        tmpPolicy.strComment = natRule.Comment;
                        if (!string.IsNullOrEmpty(natRule.AutoGenComment))
                        {
                            if (tmpPolicy.strAutoGenComment.Contains("applied by"))
                            {
                                tmpPolicy.strAutoGenComment = tmpPolicy.strAutoGenComment + " and " + natRule.AutoGenComment;
                            }
                            else
                            {
                                tmpPolicy.strAutoGenComment = tmpPolicy.strAutoGenComment + " applied by " + natRule.AutoGenComment;
                            }
                            if (tmpPolicy.listGenComment != null)
                            {
                                tmpPolicy.listGenComment.Clear();
                                tmpPolicy.listGenComment.Add(tmpPolicy.strAutoGenComment);
                            }
                        }
                        // The clone is inserted first; the original is trimmed afterwards.
                        this.InsertNatPolicy(package, this.fwRule.strOrigName, tmpPolicy);
                        // The guard leaves bRevised unset when the original never listed the NAT
                        // original destination, which can happen here because the destination
                        // matched by name.
                        if (this.fwRule.listDstAddr.Contains(natRule.DstOrigAddr))
                        {
                            this.fwRule.listDstAddr.Remove(natRule.DstOrigAddr);
                            this.fwRule.bRevised = true;
                        }
                    }
                }
            }
            return bCalc;
        }

        //policy: complex => nat: address name object; src, dst, service could be any|all
        public bool ApplyDestinationContent_2_4(string package)
        {
            // Case 2_4. ApplyDestinationContent_2_5, 2_6 and 3_1 repeat this body with their own
            // case tests.
            bool bCalc = this.DestinationRuleNat_Policy_2_4();
            if (bCalc)
            {
                if (string.IsNullOrEmpty(natRule.VIPName))
                {
                    natRule.VIPName = natRule.GenerateVIP(this.natBase);
                    if (string.IsNullOrEmpty(natRule.VIPName))
                    {
                        return false;
                    }
                }
                // Swaps in place only when bDstAllStatic is set and the policy source is exactly
                // the NAT source. Otherwise the source must be narrowed, which needs a clone.
                if (this.fwRule.bDstAllStatic && this.fwRule.listSrcAddr.Count == 1 && this.fwRule.listSrcAddr.Contains(natRule.SrcOrigAddr))
                {
                    this.fwRule.listDstAddr.Remove(natRule.DstOrigAddr);
                    this.fwRule.listDstAddr.Add(natRule.DstTransAddr);
                    this.fwRule.bRevised = true;

                    // With UseCentralNat the edited rule calls UpdateNATType(true, false,
                    // SNATType.Interface).
                    if(this.UseCentralNat)
                    {
                        this.fwRule.UpdateNATType(true, false, SNATType.Interface);
                    }
                }
                else
                {
                    // Clone path: the source is narrowed by CalculateAddress to the part shared
                    // with the NAT source, and the destination becomes the translated address.
                    PolicyOrg tmpPolicy = new PolicyOrg();
                    tmpPolicy = this.fwRule.Clone();
                    tmpPolicy.listSelfTrafficAddr = null;

                    //should calculate source ip
                    tmpPolicy.listSrcAddr = this.CalculateAddress(natRule.SrcOrigAddr, this.fwRule.listSrcAddr);
                    // The clone's destination is set only after its source has been computed from
                    // the original's list.
                    tmpPolicy.listDstAddr.Clear();
                    tmpPolicy.listDstAddr.Add(natRule.DstTransAddr);
                    tmpPolicy.strComment = natRule.Comment;
                    if (!string.IsNullOrEmpty(natRule.AutoGenComment))
                    {
                        if (tmpPolicy.strAutoGenComment.Contains("applied by"))
                        {
                            tmpPolicy.strAutoGenComment = tmpPolicy.strAutoGenComment + " and " + natRule.AutoGenComment;
                        }
                        else
                        {
                            tmpPolicy.strAutoGenComment = tmpPolicy.strAutoGenComment + " applied by " + natRule.AutoGenComment;
                        }
                        if (tmpPolicy.listGenComment != null)
                        {
                            tmpPolicy.listGenComment.Clear();
                            tmpPolicy.listGenComment.Add(tmpPolicy.strAutoGenComment);
                        }
                    }

                    // The clone receives the same UpdateNATType call as the in-place path.
                    if (this.UseCentralNat)
                    {
                        tmpPolicy.UpdateNATType(true, false, SNATType.Interface);
                    }
                    // Unlike 1_1 to 2_3, the original keeps the NAT original destination, and
                    // there is no equal-interface check.
                    this.InsertNatPolicy(package, this.fwRule.strOrigName, tmpPolicy);
                }

                // Translated interfaces are merged into the original's destination interfaces,
                // keeping existing ones and skipping duplicates.
                if (ConverterManager.Instance.CurrentConvertJob.AutoGenPolicyIntf)
                {
                    foreach (string zone in natRule.DstTransIntf)
                    {
                        if (!this.fwRule.listDstIntf.Contains(zone))
                        {
                            this.fwRule.listDstIntf.Add(zone);
                        }
                    }
                }
            }
            return bCalc;
        }

        //policy: complex-number => nat: address name object; src, dst, service could be any|all
        public bool ApplyDestinationContent_2_5(string package)
        {
            // Same as ApplyDestinationContent_2_4 except for the 2_5 case test, which checks the
            // source by content.
            bool bCalc = this.DestinationRuleNat_Policy_2_5();
            if (bCalc)
            {
                if (string.IsNullOrEmpty(natRule.VIPName))
                {
                    natRule.VIPName = natRule.GenerateVIP(this.natBase);
                    if (string.IsNullOrEmpty(natRule.VIPName))
                    {
                        return false;
                    }
                }
                // Same in-place condition as 2_4: bDstAllStatic and a single policy source equal
                // to the NAT source.
                if (this.fwRule.bDstAllStatic && this.fwRule.listSrcAddr.Count == 1 && this.fwRule.listSrcAddr.Contains(natRule.SrcOrigAddr))
                {
                    this.fwRule.listDstAddr.Remove(natRule.DstOrigAddr);
                    this.fwRule.listDstAddr.Add(natRule.DstTransAddr);
                    this.fwRule.bRevised = true;
                    if (this.UseCentralNat)
                    {
                        this.fwRule.UpdateNATType(true, false, SNATType.Interface);
                    }
                }
                else
                {
                    // Clone path identical to 2_4; the source list comes from CalculateAddress.
                    PolicyOrg tmpPolicy = new PolicyOrg();
                    tmpPolicy = this.fwRule.Clone();
                    tmpPolicy.listSelfTrafficAddr = null;

                    //should calculate source ip
                    tmpPolicy.listSrcAddr = this.CalculateAddress(natRule.SrcOrigAddr, this.fwRule.listSrcAddr);
                    tmpPolicy.listDstAddr.Clear();
                    tmpPolicy.listDstAddr.Add(natRule.DstTransAddr);
                    tmpPolicy.strComment = natRule.Comment;
                    if (!string.IsNullOrEmpty(natRule.AutoGenComment))
                    {
                        if (tmpPolicy.strAutoGenComment.Contains("applied by"))
                        {
                            tmpPolicy.strAutoGenComment = tmpPolicy.strAutoGenComment + " and " + natRule.AutoGenComment;
                        }
                        else
                        {
                            tmpPolicy.strAutoGenComment = tmpPolicy.strAutoGenComment + " applied by " + natRule.AutoGenComment;
                        }
                        if (tmpPolicy.listGenComment != null)
                        {
                            tmpPolicy.listGenComment.Clear();
                            tmpPolicy.listGenComment.Add(tmpPolicy.strAutoGenComment);
                        }
                    }
                    if (this.UseCentralNat)
                    {
                        tmpPolicy.UpdateNATType(true, false, SNATType.Interface);
                    }


                    // The original keeps the NAT original destination here as well.
                    this.InsertNatPolicy(package, this.fwRule.strOrigName, tmpPolicy);
                }

                if (ConverterManager.Instance.CurrentConvertJob.AutoGenPolicyIntf)
                {
                    foreach (string zone in natRule.DstTransIntf)
                    {
                        if (!this.fwRule.listDstIntf.Contains(zone))
                        {
                            this.fwRule.listDstIntf.Add(zone);
                        }
                    }
                }
            }
            return bCalc;
        }

        //policy: complex => nat: address range/subnet/address name object; 
        public bool ApplyDestinationContent_2_6(string package)
        {
            // Same body as ApplyDestinationContent_2_4, with the 2_6 case test, which checks the
            // destination by content.
            bool bCalc = this.DestinationRuleNat_Policy_2_6();
            if (bCalc)
            {
                if (string.IsNullOrEmpty(natRule.VIPName))
                {
                    natRule.VIPName = natRule.GenerateVIP(this.natBase);
                    if (string.IsNullOrEmpty(natRule.VIPName))
                    {
                        return false;
                    }
                }
                // The in-place swap needs the same exact single source as in 2_4.
                if (this.fwRule.bDstAllStatic && this.fwRule.listSrcAddr.Count == 1 && this.fwRule.listSrcAddr.Contains(natRule.SrcOrigAddr))
                {
                    this.fwRule.listDstAddr.Remove(natRule.DstOrigAddr);
                    this.fwRule.listDstAddr.Add(natRule.DstTransAddr);
                    this.fwRule.bRevised = true;
                    if (this.UseCentralNat)
                    {
                        this.fwRule.UpdateNATType(true, false, SNATType.Interface);
                    }
                }
                else
                {
                    // The clone's source is narrowed through CalculateAddress, as in 2_4.
                    PolicyOrg tmpPolicy = new PolicyOrg();
                    tmpPolicy = this.fwRule.Clone();
                    tmpPolicy.listSelfTrafficAddr = null;

                    //should calculate source ip
                    tmpPolicy.listSrcAddr = this.CalculateAddress(natRule.SrcOrigAddr, this.fwRule.listSrcAddr);
                    tmpPolicy.listDstAddr.Clear();
                    tmpPolicy.listDstAddr.Add(natRule.DstTransAddr);
                    tmpPolicy.strComment = natRule.Comment;
                    if (!string.IsNullOrEmpty(natRule.AutoGenComment))
                    {
                        if (tmpPolicy.strAutoGenComment.Contains("applied by"))
                        {
                            tmpPolicy.strAutoGenComment = tmpPolicy.strAutoGenComment + " and " + natRule.AutoGenComment;
                        }
                        else
                        {
                            tmpPolicy.strAutoGenComment = tmpPolicy.strAutoGenComment + " applied by " + natRule.AutoGenComment;
                        }
                        if (tmpPolicy.listGenComment != null)
                        {
                            tmpPolicy.listGenComment.Clear();
                            tmpPolicy.listGenComment.Add(tmpPolicy.strAutoGenComment);
                        }
                    }
                    if (this.UseCentralNat)
                    {
                        tmpPolicy.UpdateNATType(true, false, SNATType.Interface);
                    }
                    this.InsertNatPolicy(package, this.fwRule.strOrigName, tmpPolicy);
                }

                if (ConverterManager.Instance.CurrentConvertJob.AutoGenPolicyIntf)
                {
                    foreach (string zone in natRule.DstTransIntf)
                    {
                        if (!this.fwRule.listDstIntf.Contains(zone))
                        {
                            this.fwRule.listDstIntf.Add(zone);
                        }
                    }
                }
            }
            return bCalc;
        }

        //policy: complex-number=> nat: address range/subnet/address name object; 
        public bool ApplyDestinationContent_3_1(string package)
        {
            // Same body as ApplyDestinationContent_2_4, with the 3_1 case test, which checks both
            // sides by content.
            bool bCalc = this.DestinationRuleNat_Policy_3_1();
            if (bCalc)
            {
                if (string.IsNullOrEmpty(natRule.VIPName))
                {
                    natRule.VIPName = natRule.GenerateVIP(this.natBase);
                    if (string.IsNullOrEmpty(natRule.VIPName))
                    {
                        return false;
                    }
                }
                // Same exact-single-source condition for the in-place swap.
                if (this.fwRule.bDstAllStatic && this.fwRule.listSrcAddr.Count == 1 && this.fwRule.listSrcAddr.Contains(natRule.SrcOrigAddr))
                {
                    this.fwRule.listDstAddr.Remove(natRule.DstOrigAddr);
                    this.fwRule.listDstAddr.Add(natRule.DstTransAddr);
                    this.fwRule.bRevised = true;
                    if (this.UseCentralNat)
                    {
                        this.fwRule.UpdateNATType(true, false, SNATType.Interface);
                    }
                }
                else
                {
                    // The clone is built and inserted exactly as in 2_4.
                    PolicyOrg tmpPolicy = new PolicyOrg();
                    tmpPolicy = this.fwRule.Clone();
                    tmpPolicy.listSelfTrafficAddr = null;

                    //should calculate source ip
                    tmpPolicy.listSrcAddr = this.CalculateAddress(natRule.SrcOrigAddr, this.fwRule.listSrcAddr);
                    tmpPolicy.listDstAddr.Clear();
                    tmpPolicy.listDstAddr.Add(natRule.DstTransAddr);
                    tmpPolicy.strComment = natRule.Comment;
                    if (!string.IsNullOrEmpty(natRule.AutoGenComment))
                    {
                        if (tmpPolicy.strAutoGenComment.Contains("applied by"))
                        {
                            tmpPolicy.strAutoGenComment = tmpPolicy.strAutoGenComment + " and " + natRule.AutoGenComment;
                        }
                        else
                        {
                            tmpPolicy.strAutoGenComment = tmpPolicy.strAutoGenComment + " applied by " + natRule.AutoGenComment;
                        }
                        if (tmpPolicy.listGenComment != null)
                        {
                            tmpPolicy.listGenComment.Clear();
                            tmpPolicy.listGenComment.Add(tmpPolicy.strAutoGenComment);
                        }
                    }
                    if (this.UseCentralNat)
                    {
                        tmpPolicy.UpdateNATType(true, false, SNATType.Interface);
                    }
                    this.InsertNatPolicy(package, this.fwRule.strOrigName, tmpPolicy);
                }

                // Interfaces are merged into the original as in the other content cases.
                if (ConverterManager.Instance.CurrentConvertJob.AutoGenPolicyIntf)
                {
                    foreach (string zone in natRule.DstTransIntf)
                    {
                        if (!this.fwRule.listDstIntf.Contains(zone))
                        {
                            this.fwRule.listDstIntf.Add(zone);
                        }
                    }
                }
            }
            return bCalc;
        }

        /// <summary>
        /// Applies the first case that fits, in the same order as CheckOverlap, and returns this
        /// helper's listNatPolicy. Stopping at the first success matters because that step has
        /// already rewritten fwRule. A looser case run next would test the rewritten rule again.
        /// </summary>
        public List<PolicyOrg> ApplyDestinationNatByRuleSet(string package)
        {
            // At Off nothing is applied, and the list is returned as constructed.
            if (this.natMergeDepth == NATMergeDepth.Off)
            {
                return this.listNatPolicy;
            }
            // only apply Case 1.1 2.1 2.2 2.3, do not apply 2.4; destination = any
            if (this.natMergeDepth == NATMergeDepth.Name || this.natMergeDepth == NATMergeDepth.Content)
            {
                // 2_4 is tried at Name depth too. Only 2_5, 2_6 and 3_1 are limited to Content.
                bool bCalc = this.ApplyDestinationExactly_1_1(package);
                if (bCalc)
                {
                    return this.listNatPolicy;
                }
                bCalc = this.ApplyDestinationExactly_2_1(package);
                if (bCalc)
                {
                    return this.listNatPolicy;
                }
                bCalc = this.ApplyDestinationPartially_2_2(package);
                if (bCalc)
                {
                    return this.listNatPolicy;
                }
                bCalc = this.ApplyDestinationPartially_2_3(package);
                if (bCalc)
                {
                    return this.listNatPolicy;
                }
                bCalc = this.ApplyDestinationContent_2_4(package);
                if (bCalc)
                {
                    return this.listNatPolicy;
                }
                // The content cases run only when every earlier case has returned false.
                if(this.natMergeDepth == NATMergeDepth.Content)
                {
                    bCalc = this.ApplyDestinationContent_2_5(package);
                    if (bCalc)
                    {
                        return this.listNatPolicy;
                    }
                    bCalc = this.ApplyDestinationContent_2_6(package);
                    if (bCalc)
                    {
                        return this.listNatPolicy;
                    }
                    bCalc = this.ApplyDestinationContent_3_1(package);
                    if (bCalc)
                    {
                        return this.listNatPolicy;
                    }
                }
            }
            // The same list object is returned on every path. This method never adds to it
            // directly; clones reach InsertNatPolicy inside the apply steps.
            return this.listNatPolicy;
           
        }
        #endregion
    }
}
