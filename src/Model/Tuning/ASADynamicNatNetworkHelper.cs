/*
 * Decides whether one Cisco ASA dynamic object NAT applies to a firewall rule and, if so, produces
 * NAT versions of that rule. CheckOverlap runs the DynamicNat_Policy tests, from exact name match
 * to address-content matches, as far as the merge depth read in the constructor allows. Each
 * ApplySource method re-runs its own test, clones the rule, adjusts its source addresses, adds IP
 * pools from the NAT mapped ranges, retargets the destination interface and passes the clone to
 * InsertNatPolicy. Address helpers expand names into members or "start-end" ranges, intersect them
 * and register generated host, range and pool objects on the shared natBase.
 * ApplyDynamicNatByRuleSet instead finds the overlap through HostHideNat rules.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalneTec.Utils;

namespace DalneTec.Model.Tuning
{
    /// <summary>
    /// The members natDynamic, fwRule, natBase, natMergeDepth and listNatPolicy are not declared in
    /// this class and are inherited, so this helper reads and fills state set up by its base
    /// constructor.
    /// </summary>
    public class ASADynamicNatNetworkHelper : ASADynamicNatHelper
    {
        public ASADynamicNatNetworkHelper(CiscoASADynamicNat nat, PolicyOrg policy, NATTuningBase Base)
            : base(nat, policy, Base)
        {
            // The merge depth is read once here from the base's per-type table under
            // ObjectDynamicNat, so every check below is limited by the depth configured for object
            // dynamic NAT.
            natMergeDepth = natBase.ASANatMergeDepth[CiscoASANATType.ObjectDynamicNat];
        }
        /// <summary>
        /// Exact test: the rule's source interface must match the NAT real interface as judged by
        /// CheckSrcIntfMatch, and the rule's source list must literally contain the NAT real
        /// address name.
        /// </summary>
        private bool DynamicNat_Policy_1_1()
        {
            bool bIfMatch = natDynamic.CheckSrcIntfMatch(fwRule, natDynamic.RealIF, natBase);
            bool bSrcAddrMatch = fwRule.listSrcAddr.Contains(natDynamic.RealAddr);
            if (bIfMatch && bSrcAddrMatch)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same interface test as 1_1, but the source side is delegated to CheckAddressName, so a
        /// rule source that is not the identical string can still be accepted.
        /// </summary>
        private bool DynamicNat_Policy_1_2()
        {
            bool bIfMatch = natDynamic.CheckSrcIntfMatch(fwRule, natDynamic.RealIF, natBase);
            bool bSrcAddrMatch = CheckAddressName(natDynamic.RealAddr, fwRule.listSrcAddr);
            if (bIfMatch && bSrcAddrMatch)
            {
                return true;
            }
            return false;
        }

        private bool DynamicNat_Policy_1_3()
        {
            // With RestrictedAddressMatch on, a rule whose source includes "all" is rejected at
            // once, so this test can only succeed when that option is off.
            bool bCheck = ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch;
            if (bCheck && fwRule.listSrcAddr.Contains("all"))
            {
                return false;
            }
            bool bIfMatch = natDynamic.CheckSrcIntfMatch(fwRule, natDynamic.RealIF, natBase);
            // Matches a rule whose source list includes "all" on the NAT real interface, meaning
            // the rule covers every source the NAT could translate.
            bool bSrcAddrMatch = fwRule.listSrcAddr.Contains("all");
            if (bIfMatch && bSrcAddrMatch)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Two-stage content test: the rule sources must overlap the NAT real address by content,
        /// and CalculateAddress must then collapse that overlap back to exactly the rule's own
        /// source list; an overlap that would need the rule's source narrowed fails here.
        /// </summary>
        private bool DynamicNat_Policy_1_4()
        {
            bool bIfMatch = natDynamic.CheckSrcIntfMatch(fwRule, natDynamic.RealIF, natBase);
            bool bSrcAddrMatch = CheckAddressContent(natDynamic.RealAddr, fwRule.listSrcAddr);
            if (bIfMatch && bSrcAddrMatch)
            {
                List<string> Address = CalculateAddress(natDynamic.RealAddr, fwRule.listSrcAddr);
                if (TuningUtil.ListEqual(Address, fwRule.listSrcAddr))
                {
                    return true;
                }
            }
            return false;
        }

        private bool DynamicNat_Policy_1_5()
        {
            bool bIfMatch = natDynamic.CheckSrcIntfMatch(fwRule, natDynamic.RealIF, natBase);
            bool bSrcAddrMatch = false;
            // Only single-source rules qualify; with two or more sources bSrcAddrMatch stays
            // false. A source of "all" or a NAT real address of "any" matches without any content
            // check.
            if (fwRule.listSrcAddr.Count == 1)
            {
                if (fwRule.listSrcAddr.Contains("all") || natDynamic.RealAddr == "any")
                {
                    bSrcAddrMatch = true;
                }
                else
                {
                    bSrcAddrMatch = CheckAddressContent(natDynamic.RealAddr, fwRule.listSrcAddr);
                }
            }
            if (bIfMatch && bSrcAddrMatch)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Tries the tests in a fixed order and stops at the first hit: Name depth runs 1_1 and
        /// 1_2, Content depth adds 1_3, 1_4 and 1_5, and Off returns false. Exceptions are logged
        /// through the current logger and rethrown.
        /// </summary>
        public override bool CheckOverlap()
        {
            try
            {
                if (natMergeDepth == NATMergeDepth.Off)
                {
                    return false;
                }
                else if (natMergeDepth == NATMergeDepth.Name || natMergeDepth == NATMergeDepth.Content)
                {
                    bool bSuccess = DynamicNat_Policy_1_1();
                    if (bSuccess) { return true; }
                    bSuccess = DynamicNat_Policy_1_2();
                    if (bSuccess) { return true; }
                    if (natMergeDepth == NATMergeDepth.Content)
                    {
                        bSuccess = DynamicNat_Policy_1_3();
                        if (bSuccess) { return true; }
                        bSuccess = DynamicNat_Policy_1_4();
                        if (bSuccess) { return true; }
                        bSuccess = DynamicNat_Policy_1_5();
                        if (bSuccess) { return true; }
                    }
                }
                return false;
            }
            catch (Exception e)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + e.Message);
                throw e;
            }
        }

        public string GenerateAddressRange(string strRange)
        {
            string strOut = "";
            string[] strIP = strRange.Split('-');
            if (strIP.Length == 2)
            {
                if (strIP[0] == strIP[1])
                {
                    Address Addr = new Address();
                    Addr.Name = "h-" + strIP[0];
                    Addr.IP = strIP[0];
                    Addr.Netmask = "255.255.255.255";

                    natBase.InsertNatAddressIP(Addr.Name, Addr);
                    strOut = Addr.Name;
                }
                else
                {
                    AddressRange AddrRange = new AddressRange();
                    AddrRange.Name = "range-" + strRange;
                    AddrRange.IPStart = strIP[0];
                    AddrRange.IPEnd = strIP[1];

                    natBase.InsertNatAddressRange(AddrRange.Name, AddrRange);
                    strOut = AddrRange.Name;
                }
            }
            return strOut;
        }

        /// <summary>
        /// Decides whether one side's ranges lie wholly inside the other's; bUseNatAddr then says
        /// which name to keep, true for the NAT address and false for the policy addresses. All
        /// policy addresses are expanded into one combined range list, while on the NAT side only
        /// its first range, listNatAddr[0], is compared.
        /// </summary>
        public bool CheckAddressFullInclusive(string strAddr, List<string> listPolicyAddr, out bool bUseNatAddr)
        {
            bUseNatAddr = true;
            List<string> listNatAddr = natBase._FWAddressCollections.GetRangeFormatAddress(strAddr);
            List<string> listPolAddr = new List<string>();
            foreach (string strPolAddr in listPolicyAddr)
            {
                List<string> listPol = natBase._FWAddressCollections.GetRangeFormatAddress(strPolAddr);
                listPolAddr.AddRange(listPol);
            }

            // No overlapping range means no inclusion, so the result is false with bUseNatAddr
            // left at true.
            List<string> listRangeOverlap = TuningUtil.GetListRangeOverlap(listNatAddr, listPolAddr, true);
            if (listRangeOverlap.Count == 0)
            {
                return false;
            }
            else if(listRangeOverlap.Count == 1)
            {
                // One overlap piece: if it equals the NAT range, the NAT lies inside the policy;
                // if the policy has a single range equal to it, the policy lies inside the NAT.
                // Any other single piece falls through to false.
                if (listNatAddr[0] == listRangeOverlap[0])
                {
                    bUseNatAddr = true;
                    return true;
                }
                else if (listPolAddr.Count == 1 && listPolAddr[0] == listRangeOverlap[0])
                {
                    bUseNatAddr = false;
                    return true;
                }
            }
            else if (listRangeOverlap.Count > 1)
            {
                // Several pieces are first merged into continuous ranges; if overlapping one of
                // them with the NAT range gives back the NAT range unchanged, the NAT range is
                // counted as covered.
                List<string> listContinuousRange = TuningUtil.MergeListRangeOverlap(listRangeOverlap);
                if (listContinuousRange.Count > 0)
                {
                    foreach (string str in listContinuousRange)
                    {
                        string strRange = TuningUtil.GetRangeOverlap(str, listNatAddr[0], true);
                        if (listNatAddr[0].Equals(strRange))
                        {
                            bUseNatAddr = true;
                            return true;
                        }
                    }
                }

                // Otherwise the policy side counts as included when every one of its ranges is
                // found among the overlap pieces by name overlap.
                List<string> listPolNameOverlap = TuningUtil.GetListNameOverlap(listPolAddr, listRangeOverlap);
                if (listPolNameOverlap.Count == listPolAddr.Count)
                {
                    bUseNatAddr = false;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Looser companion to CheckAddressFullInclusive: true as soon as the NAT ranges and the
        /// combined policy ranges have any overlap at all.
        /// </summary>
        public bool CheckAddressPartialOverlap(string strAddr, List<string> listPolicyAddr)
        {
            List<string> listNatAddr = natBase._FWAddressCollections.GetRangeFormatAddress(strAddr);
            List<string> listPolAddr = new List<string>();
            foreach (string strPolAddr in listPolicyAddr)
            {
                List<string> listPol = natBase._FWAddressCollections.GetRangeFormatAddress(strPolAddr);
                listPolAddr.AddRange(listPol);
            }

            List<string> listRangeOverlap = TuningUtil.GetListRangeOverlap(listNatAddr, listPolAddr, true);
            if (listRangeOverlap.Count == 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// For each NAT address, picks the names that describe its overlap with the policy
        /// addresses and appends them to one output list: full inclusion adds either the NAT name
        /// or every policy name, partial overlap adds per-piece names, no overlap only logs. Names
        /// are appended per NAT address without removing repeats, so one name can appear more than
        /// once.
        /// </summary>
        public List<string> CalculateAddressContent(List<string> listNatAddr, List<string> listPolicyAddr)
        {
            List<string> listAddressOut = new List<string>();
            foreach (string strNatAddr in listNatAddr)
            {                
                bool bUseNatAddr = true;
                if (CheckAddressFullInclusive(strNatAddr, listPolicyAddr, out bUseNatAddr))
                {
                    string name = String.Join(",", listPolicyAddr.ToArray());
                    ConverterManager.Instance.CurrentLogger.Debug("Detect address full inclusive between nat address " + strNatAddr + " and policy address " + name);
                    if (bUseNatAddr)
                    {
                        listAddressOut.Add(strNatAddr);
                    }
                    else
                    {
                        listAddressOut.AddRange(listPolicyAddr);
                    }
                }
                else if (CheckAddressPartialOverlap(strNatAddr, listPolicyAddr))
                {
                    string name = String.Join(",", listPolicyAddr.ToArray());
                    ConverterManager.Instance.CurrentLogger.Debug("Detect address partial overlap between nat address " + strNatAddr + " and policy address " + name);
                    List<string> listNat = natBase._FWAddressCollections.GetRangeFormatAddress(strNatAddr);
                    // dicRangeName maps each policy range string back to the first policy address
                    // that produced it, so an overlap piece equal to a whole policy range can
                    // reuse that address name instead of creating a new object.
                    Dictionary<string, string> dicRangeName = new Dictionary<string, string>();
                    List<string> listAddrRange = new List<string>();

                    foreach (string strPolAddr in listPolicyAddr)
                    {
                        List<string> list = natBase._FWAddressCollections.GetRangeFormatAddress(strPolAddr);
                        foreach (string strRange in list)
                        {
                            if (!dicRangeName.ContainsKey(strRange))
                            {
                                dicRangeName.Add(strRange, strPolAddr);
                            }
                            listAddrRange.Add(strRange);
                        }
                    }

                    List<string> listRangeOverlap = TuningUtil.GetListRangeOverlap(listNat, listAddrRange, true);
                    if (listRangeOverlap.Count > 0)
                    {
                        // Pieces that exactly equal a policy range reuse its name; any other
                        // piece, such as only part of a policy range, gets a new host or range
                        // object through GenerateAddressRange.
                        foreach (string strRange in listRangeOverlap)
                        {
                            if (dicRangeName.ContainsKey(strRange))
                            {
                                listAddressOut.Add(dicRangeName[strRange]);
                            }
                            else
                            {
                                string strAddrName = GenerateAddressRange(strRange);
                                listAddressOut.Add(strAddrName);
                            }
                        }
                    }
                }
                else
                {
                    string name = String.Join(",", listPolicyAddr.ToArray());
                    ConverterManager.Instance.CurrentLogger.Debug("Detect address no overlap between nat address " + strNatAddr + " and policy address " + name);
                }
            }

            return listAddressOut;
        }

        /// <summary>
        /// Works out the source list a NAT policy should carry when the NAT real address meets the
        /// rule sources. Flattened member names are matched first and range content second;
        /// whenever the result covers exactly one side, that side's original names are returned
        /// instead of the flattened members.
        /// </summary>
        public List<string> CalculateAddress(string NatSrcAddr, List<string> listSrcAddr)
        {
            List<string> listCollapse = new List<string>();
            List<string> listSrcAll = new List<string>();
            List<string> listNatAll = new List<string>();

            foreach (string strSrcAddr in listSrcAddr)
            {
                // A rule source of "all" covers everything, so the result is just the NAT address,
                // whatever the other entries are.
                if (strSrcAddr.Equals("all"))
                {
                    listCollapse.Add(NatSrcAddr);
                    return listCollapse;
                }
                listSrcAll.AddRange(natBase._FWAddressCollections.FlatAddress(strSrcAddr));
            }
            listNatAll.AddRange(natBase._FWAddressCollections.FlatAddress(NatSrcAddr));

            // listCollapse starts as the member names that appear on both flattened sides.
            listCollapse = TuningUtil.GetListNameOverlap(listSrcAll, listNatAll);
            if (listCollapse.Count > 0)
            {
                // When the shared members are all the NAT members, the NAT object lies fully
                // inside the rule sources and its own name stands for the overlap.
                if (TuningUtil.ListEqual(listCollapse, listNatAll))
                {
                    return (new List<string>() { NatSrcAddr });
                }
                // Source members not shared by name still have to be checked by content against
                // the NAT members.
                List<string> listSrcExcept = new List<string>();
                foreach (string strSrcAddr in listSrcAll)
                {
                    if (!listCollapse.Contains(strSrcAddr))
                    {
                        listSrcExcept.Add(strSrcAddr);
                    }
                }
                // If those leftover members overlap the NAT by content, the first rule source and
                // the NAT address are compared as merged range lists, and equal ranges keep the
                // rule's sources unchanged; otherwise the content names are appended to the name
                // overlap. Leftovers with no content overlap leave just the name overlap.
                if (listSrcExcept.Count > 0)
                {   
                    List<string> ListExceptContent = CalculateAddressContent(listNatAll, listSrcExcept);
                    if (ListExceptContent.Count > 0)
                    {
                        //compare left inside address
                        List<string> listA = natBase._FWAddressCollections.GetRangeFormatAddress(listSrcAddr[0]);
                        if (listA.Count > 1)
                        {
                            listA = TuningUtil.MergeListRangeOverlap(listA);
                        }
                        List<string> listB = natBase._FWAddressCollections.GetRangeFormatAddress(NatSrcAddr);
                        if (listB.Count > 1)
                        {
                            listB = TuningUtil.MergeListRangeOverlap(listB);
                        }
                        if (TuningUtil.ListEqual(listA, listB))
                        {
                            return listSrcAddr;
                        }

                        listCollapse.AddRange(ListExceptContent);
                    }
                }
                else if (listSrcExcept.Count == 0)
                {
                    // Every flattened source member is also a NAT member, so the rule's own source
                    // names already describe the overlap.
                    return listSrcAddr;
                }
            }
            else
            {
                // With no shared names the result rests on content alone: equal to the NAT members
                // gives the NAT name, equal to the source members gives the original source names,
                // anything else gives the generated per-piece names, and an empty content result
                // leaves the list empty.
                List<string> listAddresOut = CalculateAddressContent(listNatAll, listSrcAll);
                if (listAddresOut.Count > 0)
                {
                    if (TuningUtil.ListEqual(listNatAll, listAddresOut))
                    {
                        listCollapse.Add(NatSrcAddr);
                    }
                    else if (TuningUtil.ListEqual(listSrcAll, listAddresOut))
                    {
                        listCollapse.AddRange(listSrcAddr);
                    }
                    else
                    {
                        listCollapse.AddRange(listAddresOut);
                    }
                }

            }
            return listCollapse;
        }

        /// <summary>
        /// Builds overload IP pools from the NAT mapped ranges, registers each on natBase and
        /// records the names on natpolicy. "a-a" gives pool "ippool-a" with equal start and end,
        /// "a-b" gives "ippool-a-b". Entries not splitting into two parts are skipped, a name
        /// already on the policy is not added twice, and UpdateNATType with SNATType.IPPool is
        /// called only when a new name is added.
        /// </summary>
        public void GenerateIPPool(PolicyOrg natpolicy)
        {
            if (natpolicy.listPoolName == null)
            {
                natpolicy.listPoolName = new List<string>();
            }
            List<string> listMappedAddrRange = natDynamic.GetMappedAddrRange(natDynamic.MappedAddr, natDynamic.MappedType, natBase);
            foreach (string strAddrRange in listMappedAddrRange)
            {
                string[] AddrRange = strAddrRange.Split('-');
                if (AddrRange.Length == 2)
                {
                    IPPool pool = new IPPool();
                    pool.Type = "overload";
                    if (AddrRange[0].Equals(AddrRange[1]))
                    {
                        pool.Name = "ippool-" + AddrRange[0];
                        pool.StartIP = AddrRange[0];
                        pool.EndIP = AddrRange[0];
                    }
                    else
                    {
                        pool.Name = "ippool-" + strAddrRange;
                        pool.StartIP = AddrRange[0];
                        pool.EndIP = AddrRange[1];
                    }
                    natBase.InsertNatIPPool(pool.Name, pool);

                    if (natpolicy.listPoolName.Count == 0 || !natpolicy.listPoolName.Contains(pool.Name))
                    {
                        natpolicy.listPoolName.Add(pool.Name);
                        natpolicy.UpdateNATType(true, false, SNATType.IPPool);
                    }
                }
            }
        }

        /// <summary>
        /// Re-runs test 1_1 and returns false with no side effects when it fails. On success the
        /// rule is cloned so fwRule stays untouched, and the clone keeps its source list because
        /// the NAT address is already in it.
        /// </summary>
        public bool ApplySourceExact_1_1(string package)
        {
            bool bSuccess = DynamicNat_Policy_1_1();
            if (!bSuccess)
            {
                return false;
            }
            PolicyOrg natpolicy = fwRule.Clone();

            //Src Interface
            if (!natpolicy.SourceNATEnable)
            {
                // A clone without source NAT is first set to interface-type source NAT;
                // GenerateIPPool below calls UpdateNATType again with SNATType.IPPool for each
                // pool name it adds.
                natpolicy.UpdateNATType(true, false, SNATType.Interface);
            }

            GenerateIPPool(natpolicy);
            // When the NAT mapped interface is a known ASA interface, the clone's destination
            // interfaces are replaced by that interface's mapped name; an unknown one leaves them
            // as cloned.
            if (natBase.ASANatIF.ContainsKey(natDynamic.MappedIF))
            {
                natpolicy.listDstIntf.Clear();
                natpolicy.listDstIntf.Add(natBase.ASANatIF[natDynamic.MappedIF].MappedName);
            }

            // The generated comment is the rule comment followed by the NAT's comment parts joined
            // with hyphens, linking the produced policy back to this NAT.
            natpolicy.strAutoGenComment = natpolicy.strComment + " applied by " + string.Join("-", natDynamic.Comment);
            // The original rule name is passed as the policy id, and the clone, not fwRule, is
            // inserted.
            InsertNatPolicy(package, fwRule.strOrigName, natpolicy);
            return bSuccess;
        }

        /// <summary>
        /// Same steps as ApplySourceExact_1_1 but driven by test 1_2, where the match is not a
        /// literal name, so the clone's source list is rebuilt from the name overlap.
        /// </summary>
        public bool ApplySourceExact_1_2(string package)
        {
            bool bSuccess = DynamicNat_Policy_1_2();
            if (!bSuccess)
            {
                return false;
            }
            PolicyOrg natpolicy = fwRule.Clone();

            //Src Interface
            if (!natpolicy.SourceNATEnable)
            {
                natpolicy.UpdateNATType(true, false, SNATType.Interface);
            }

            // Only the rule's source address that matches the NAT address by name is used for the
            // overlap, so any other source entries are dropped from the clone.
            string strMatchedSrc = fwRule.listSrcAddr.FirstOrDefault(s => CheckAddressName(natDynamic.RealAddr, new List<string>() { s })) ?? fwRule.listSrcAddr[0];
            // The fallback to the first source is only reached if no single entry passes the name
            // check on its own.
            natpolicy.listSrcAddr = GetOverlapAddressName(natDynamic.RealAddr, strMatchedSrc);
            GenerateIPPool(natpolicy);
            if (natBase.ASANatIF.ContainsKey(natDynamic.MappedIF))
            {
                natpolicy.listDstIntf.Clear();
                natpolicy.listDstIntf.Add(natBase.ASANatIF[natDynamic.MappedIF].MappedName);
            }

            natpolicy.strAutoGenComment = natpolicy.strComment + " applied by " + string.Join("-", natDynamic.Comment);
            InsertNatPolicy(package, fwRule.strOrigName, natpolicy);
            return bSuccess;
        }

        /// <summary>
        /// Test 1_3 only passes for a rule whose source includes "all", so the clone's source list
        /// is replaced by the NAT real address alone and the policy covers only traffic the NAT
        /// translates.
        /// </summary>
        public bool ApplySourceContent_1_3(string package)
        {
            bool bSuccess = DynamicNat_Policy_1_3();
            if (!bSuccess)
            {
                return false;
            }
            PolicyOrg natpolicy = fwRule.Clone();

            if (!natpolicy.SourceNATEnable)
            {
                natpolicy.UpdateNATType(true, false, SNATType.Interface);
            }

            natpolicy.listSrcAddr.Clear();
            natpolicy.listSrcAddr.Add(natDynamic.RealAddr);
            GenerateIPPool(natpolicy);
            if (natBase.ASANatIF.ContainsKey(natDynamic.MappedIF))
            {
                natpolicy.listDstIntf.Clear();
                natpolicy.listDstIntf.Add(natBase.ASANatIF[natDynamic.MappedIF].MappedName);
            }
            natpolicy.strAutoGenComment = natpolicy.strComment + " applied by " + string.Join("-", natDynamic.Comment);
            InsertNatPolicy(package, fwRule.strOrigName, natpolicy);
            return bSuccess;
        }

        /// <summary>
        /// Test 1_4 only passes when CalculateAddress reproduces the rule's own source list, so the
        /// list assigned to the clone below comes from that same computation.
        /// </summary>
        public bool ApplySourceContent_1_4(string package)
        {
            bool bSuccess = DynamicNat_Policy_1_4();
            if (!bSuccess)
            {
                return false;
            }
            PolicyOrg natpolicy = fwRule.Clone();

            if (!natpolicy.SourceNATEnable)
            {
                natpolicy.UpdateNATType(true, false, SNATType.Interface);
            }

            natpolicy.listSrcAddr = CalculateAddress(natDynamic.RealAddr, fwRule.listSrcAddr);
            GenerateIPPool(natpolicy);
            if (natBase.ASANatIF.ContainsKey(natDynamic.MappedIF))
            {
                natpolicy.listDstIntf.Clear();
                natpolicy.listDstIntf.Add(natBase.ASANatIF[natDynamic.MappedIF].MappedName);
            }
            natpolicy.strAutoGenComment = natpolicy.strComment + " applied by " + string.Join("-", natDynamic.Comment);
            InsertNatPolicy(package, fwRule.strOrigName, natpolicy);
            return bSuccess;
        }

        /// <summary>
        /// Returns the rule sources this NAT should apply to, taking the first non-empty list from
        /// the HostHideNat rule methods in fixed order; an empty list means no overlap. Off depth,
        /// and a rule source of "all" while RestrictedAddressMatch is on, both give an empty list
        /// at once.
        /// </summary>
        private List<string> GetSrcAddrOverlap()
        {
            if (natMergeDepth == NATMergeDepth.Off)
            {
                return new List<string>();
            }
            else if (ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch && fwRule.listSrcAddr.Contains("all"))
            {
                return new List<string>();
            }
            else if (natMergeDepth == NATMergeDepth.Name || natMergeDepth == NATMergeDepth.Content)
            {
                List<string> list = HostHideNat_Name_Rule1();
                if (list.Count > 0) { return list; }
                list = HostHideNat_Name_Rule2();
                // A result from name rule 2 is dropped with a warning when the rule's source and
                // destination lists are equal; the cleared list is still returned, so rule 3 and
                // the content rules are not tried in that case.
                if (list.Count > 0)
                {
                    if (TuningUtil.ListEqual(fwRule.listSrcAddr, fwRule.listDstAddr))
                    {
                        ConverterManager.Instance.CurrentLogger.Warn("Cisco Dynamic Object Nat "+natDynamic.ObjectName+" will not apply to firewall rule "+fwRule.strName);
                        list.Clear();
                    }
                    return list;
                }

                list = HostHideNat_Name_Rule3();
                if (list.Count > 0) { return list; }
            }
            // Content rules run only at Content depth and only after every name rule came back
            // empty.
            if (natMergeDepth == NATMergeDepth.Content)
            {
                List<string> list = HostHideNat_Content_Rule1();
                if (list.Count > 0) { return list; }
                list = HostHideNat_Content_Rule2();
                if (list.Count > 0) { return list; }
                list = HostHideNat_Content_Rule3();
                if (list.Count > 0) { return list; }
                list = HostHideNat_Content_Rule4();
                if (list.Count > 0) { return list; }
            }
            return new List<string>();
        }

        /// <summary>
        /// Rule-set path: no overlap returns listNatPolicy unchanged. If the overlap differs from
        /// the rule's source list, a clone restricted to the overlap with an empty pool list is
        /// added to listNatPolicy; if it matches, fwRule itself is modified in place and not added
        /// here. SetupNatObject and GenerateComment then act on whichever policy was chosen.
        /// </summary>
        public List<PolicyOrg> ApplyDynamicNatByRuleSet(string package)
        {
            List<string> listOverlap = GetSrcAddrOverlap();
            if (listOverlap.Count == 0)
            {
                return listNatPolicy;
            }
            bool bCreateDupPolicy = !TuningUtil.ListEqual(fwRule.listSrcAddr, listOverlap);
            PolicyOrg natpolicy;
            if (bCreateDupPolicy)
            {
                natpolicy = fwRule.Clone();
                natpolicy.listSrcAddr = listOverlap;
                natpolicy.listPoolName = new List<string>();
                UpdateNatPolicy(natpolicy);
                listNatPolicy.Add(natpolicy);
            }
            else
            {
                natpolicy = fwRule;
            }
            SetupNatObject(natpolicy);
            GenerateComment(natpolicy);
            return listNatPolicy;
        }        
    }
}
