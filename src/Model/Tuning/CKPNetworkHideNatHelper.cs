/*
 * Turns a Check Point hide NAT on a network object into source-NAT policies for one firewall rule.
 * CheckOverlap tests whether the rule's source can involve the NAT object at all.
 * ApplyNetworkNatByRuleSet then tries the identity path first: when it is enabled and both the
 * source and destination of the rule cover the NAT object, it emits a clone narrowed to the
 * addresses each side covers. If the identity path does not match, GetSrcAddrOverlap runs ordered
 * name and content rules, limited by the merge depth read in the constructor, and the first
 * non-empty result becomes the new source list. Policies it produces go into the inherited
 * listNatPolicy, and any host, range or pool objects it creates are registered in the shared
 * natBase collections.
 */
using System;
using System.Collections.Generic;
using DalneTec.Utils;

namespace DalneTec.Model.Tuning
{
    /// <summary>
    /// Each instance is bound to the one hide NAT entry and the one firewall rule passed to its
    /// constructor, and reads them through the inherited natHide and fwRule fields.
    /// </summary>
    public class CKPNetworkHideNatHelper : CKPHideNatHelper
    {
        public CKPNetworkHideNatHelper(CKPHideNat nat, PolicyOrg policy, NATTuningBase Base) : base(nat, policy, Base)
        {
            // The merge depth for network-type hide NAT is looked up once here. GetSrcAddrOverlap
            // later uses it to choose Off, name-only or name-plus-content matching.
            natMergeDepth = natBase.CKPNatMergeDepth[NATType.CheckpointHideNetwork];
        }

        #region Check Policy Overlap

        /// <summary>
        /// Exact match: the NAT object's name appears word for word in the rule's source list.
        /// </summary>
        private bool NetworkHideNat_Policy_1_1()
        {
            if (fwRule.listSrcAddr.Contains(natHide.ObjectName))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Name-based match through the inherited CheckAddressName. CheckOverlap reaches it only
        /// when the literal name test has failed.
        /// </summary>
        private bool NetworkHideNat_Policy_1_2()
        {
            if (CheckAddressName(natHide.ObjectName, fwRule.listSrcAddr))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Content-based match through the inherited CheckAddressContent, tried after both name
        /// checks.
        /// </summary>
        private bool NetworkHideNat_Policy_1_3()
        {
            if (CheckAddressContent(natHide.ObjectName, fwRule.listSrcAddr))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// A source of "all" counts as overlapping any NAT object.
        /// </summary>
        private bool NetworkHideNat_Policy_1_4()
        {
            if (fwRule.listSrcAddr.Contains("all"))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Runs the four checks in order and returns true at the first one that passes. A rule
        /// whose source contains "all" is always reported as overlapping, whatever the NAT object
        /// is.
        /// </summary>
        public override bool CheckOverlap()
        {
            if (NetworkHideNat_Policy_1_1())
            {
                return true;
            }

            if (NetworkHideNat_Policy_1_2())
            {
                return true;
            }

            if (NetworkHideNat_Policy_1_3())
            {
                return true;
            }

            if (NetworkHideNat_Policy_1_4())
            {
                return true;
            }

            return false;

        }

        #endregion

        #region Generate Nat Policy

        #region Setup IPPool & VirtualIP Object

        public void GenerateIPPool(PolicyOrg natpolicy)
        {
            natpolicy.UpdateNATType(true, false, SNATType.IPPool);
            // The pool list is replaced rather than appended to, so any pool names cloned from the
            // source rule are dropped.
            natpolicy.listPoolName = new List<string>();
            if (TuningUtil.IsIPAddress(natHide.MappedAddr))
            {
                IPPool pool = new IPPool();
                pool.Name = "ippool-" + natHide.MappedAddr;
                pool.Type = "overload";
                pool.StartIP = natHide.MappedAddr;
                pool.EndIP = natHide.MappedAddr;
                natBase.InsertNatIPPool(pool.Name, pool);
                natpolicy.listPoolName.Add(pool.Name);
            }
            else
            {
                // When the mapped value is not an IP address, no pool is created and listPoolName
                // stays empty. The NAT type has still been switched to IP pool above.
                ConverterManager.Instance.CurrentLogger.Error("Checkpoint Hide Nat " + natHide.ObjectName + " Mapped to non-IP " + natHide.MappedAddr);
            }
        }

        #endregion

        #region Calculate SrcAddr

        #region Address Determine Help

        /// <summary>
        /// Decides whether one NAT address and the policy addresses fully contain each other,
        /// comparing their "start-end" range forms. bUseNatAddr tells the caller which side to
        /// emit: the NAT address when it lies inside the policy, or the policy names when they lie
        /// inside the NAT address. Only the first range of the NAT address is compared with the
        /// overlap pieces.
        /// </summary>
        public bool CheckAddressFullInclusive(string strAddr, List<string> listPolicyAddr, out bool bUseNatAddr)
        {
            // Defaults to the NAT side, so every false return leaves it true.
            bUseNatAddr = true;
            List<string> listNatRange = natBase._FWAddressCollections.GetRangeFormatAddress(strAddr);
            List<string> listRange = new List<string>();
            //convert policy address to range format
            foreach (string name in listPolicyAddr)
            {
                // One policy name can expand to several ranges, so listRange can be longer than
                // listPolicyAddr.
                List<string> listTempRange = natBase._FWAddressCollections.GetRangeFormatAddress(name);
                listRange.AddRange(listTempRange);
            }

            // These are the overlap pieces between the two sides, and their count selects the case
            // below.
            List<string> listOverlap = TuningUtil.GetListRangeOverlap(listNatRange, listRange, true);
            if (listOverlap.Count == 0)
            {
                //totally no overlap
                return false;
            }
            else if (listOverlap.Count == 1)
            {
                //overlap in one section
                if (listNatRange[0] == listOverlap[0])
                {
                    //overlap range is equal to nat range
                    bUseNatAddr = true;
                    return true;
                }
                else if (listRange.Count==1&&listRange[0] == listOverlap[0])
                {
                    //overlap range is equal to policy range
                    bUseNatAddr = false;
                    return true;
                }
            }
            else if (listOverlap.Count > 1)
            {
                //If part of the original address is equal to the nat address
                //then it can be determined to be completely inclusive
                List<string> listCombineString = TuningUtil.MergeListRangeOverlap(listOverlap);
                if (listCombineString.Count > 0)
                {
                    foreach (string range in listCombineString)
                    {
                        string strCommon = TuningUtil.GetRangeOverlap(range, listNatRange[0], true);
                        if (listNatRange[0].Equals(strCommon))
                        {
                            bUseNatAddr = true;
                            return true;
                        }
                    }
                }

                //If the NAT address constitutes all of the strategic addresses
                //then it can be determined to be completely inclusive
                List<string> listPolicyName = TuningUtil.GetListNameOverlap(listRange, listOverlap);
                // Otherwise, the number of policy ranges also found among the overlap pieces is
                // compared with the total number of policy ranges. If they are equal, no policy
                // range lies outside the NAT address, so the policy names are emitted.
                if (listPolicyName.Count == listRange.Count)
                {
                    bUseNatAddr = false;
                    return true;
                }
            }
            // Reached when a single overlap piece matches neither side exactly, or when several
            // pieces pass neither test.
            return false;
        }

        /// <summary>
        /// Reports whether the NAT address and the policy addresses overlap at all in range form.
        /// CalculateAddressContent calls it only after the full-inclusion test has failed.
        /// </summary>
        public bool CheckAddressPartialOverlap(string strAddr, List<string> listPolicyAddr)
        {
            List<string> listNatRange = natBase._FWAddressCollections.GetRangeFormatAddress(strAddr);
            List<string> listRange = new List<string>();
            //Convert original address to Range format
            foreach (string name in listPolicyAddr)
            {
                List<string> listTempRange = natBase._FWAddressCollections.GetRangeFormatAddress(name);
                listRange.AddRange(listTempRange);
            }

            List<string> listOverlap = TuningUtil.GetListRangeOverlap(listNatRange, listRange, true);
            if (listOverlap.Count == 0)
            {
                return false;
            }
            return true;
        }

        public string GenerateAddressRange(string strRange)
        {
            string strRangeName = "";
            string[] arrayRange = strRange.Split('-');
            if (arrayRange.Length == 2)
            {
                if (arrayRange[0] == arrayRange[1])
                {
                    Address ipaddr = new Address();
                    ipaddr.Name = "h-" + arrayRange[0];
                    ipaddr.IP = arrayRange[0];
                    ipaddr.Netmask = "255.255.255.255";
                    natBase.InsertNatAddressIP(ipaddr.Name, ipaddr);
                    strRangeName = ipaddr.Name;
                }
                else
                {
                    AddressRange range = new AddressRange();
                    range.Name = "range-" + strRange;
                    range.IPStart = arrayRange[0];
                    range.IPEnd = arrayRange[1];
                    natBase.InsertNatAddressRange(range.Name, range);
                    strRangeName = range.Name;
                }
            }
            return strRangeName;
        }


        /// <summary>
        /// For each NAT address, emits names that describe its intersection with the policy
        /// addresses. Full inclusion gives the NAT name or the policy names, partial overlap gives
        /// matching or newly created objects, and disjoint addresses give nothing. Results for all
        /// NAT addresses are concatenated, so the same name can appear more than once.
        /// </summary>
        public List<string> CalculateAddressContent(List<string> listNatAddr, List<string> listPolicyAddr)
        {
            List<string> listOutput = new List<string>();
            foreach (string strAddr in listNatAddr)
            {
                bool bUseNatAddr = true;
                if (CheckAddressFullInclusive(strAddr, listPolicyAddr, out bUseNatAddr))
                {
                    string strPolicyName = string.Join(",", listPolicyAddr.ToArray());
                    ConverterManager.Instance.CurrentLogger.Debug("Detect address full inclusive between nat address " + strAddr + " and policy address " + strPolicyName);

                    if (bUseNatAddr)
                    {
                        listOutput.Add(strAddr);
                    }
                    else
                    {
                        // The whole policy list is added, not only the part inside this NAT
                        // address.
                        listOutput.AddRange(listPolicyAddr);
                    }
                }
                else if (CheckAddressPartialOverlap(strAddr, listPolicyAddr))
                {
                    string strPolicyName = string.Join(",", listPolicyAddr.ToArray());
                    ConverterManager.Instance.CurrentLogger.Debug("Detect address partial overlap between nat address " + strAddr + " and policy address " + strPolicyName);
                    List<string> listParentRange = natBase._FWAddressCollections.GetRangeFormatAddress(strAddr);
                    // Maps each policy range string to the first policy name that produced it. A
                    // shared piece identical to a whole policy range can then reuse that existing
                    // name instead of creating a new object.
                    Dictionary<string, string> mapRangeToPolicy = new Dictionary<string, string>();
                    List<string> listPolicyRange = new List<string>();
                    foreach (string name in listPolicyAddr)
                    {
                        List<string> listTempRange = natBase._FWAddressCollections.GetRangeFormatAddress(name);
                        foreach (string range in listTempRange)
                        {
                            if (!mapRangeToPolicy.ContainsKey(range))
                            {
                                mapRangeToPolicy.Add(range, name);
                            }
                            listPolicyRange.Add(range);
                        }
                    }
                    List<string> listSharedRange = TuningUtil.GetListRangeOverlap(listParentRange, listPolicyRange, true);
                    if (listSharedRange.Count > 0)
                    {
                        foreach (string range in listSharedRange)
                        {
                            if (mapRangeToPolicy.ContainsKey(range))
                            {
                                listOutput.Add(mapRangeToPolicy[range]);
                            }
                            else
                            {
                                string strRangeName = GenerateAddressRange(range);
                                listOutput.Add(strRangeName);
                            }
                        }
                    }
                }
                else
                {
                    // Disjoint addresses add nothing to the output; only a debug line records
                    // them.
                    string strPolicyName = string.Join(",", listPolicyAddr.ToArray());
                    ConverterManager.Instance.CurrentLogger.Debug("Detect address no overlap between nat address " + strAddr + " and policy address " + strPolicyName);
                }

            }
            return listOutput;
        }

        /// <summary>
        /// Returns names for the parts of RealAddr that the given rule-side addresses cover. A
        /// literal "all" anywhere in listAddr returns RealAddr alone and ignores the other entries.
        /// Otherwise both sides are flattened with FlatAddress, and names shared by both are taken
        /// directly. Unmatched members are then compared by range content, or every member is
        /// compared that way when no names are shared.
        /// </summary>
        public List<string> CalculateRealAddress(string RealAddr, List<string> listAddr)
        {
            List<string> outputAddr = new List<string>();
            List<string> srcListAddr = new List<string>();
            List<string> srcRealAddress = new List<string>();

            foreach (string addr in listAddr)
            {
                if (addr.Equals("all"))
                {
                    outputAddr.Add(RealAddr);
                    return outputAddr;
                }
                else
                {
                    srcListAddr.AddRange(natBase._FWAddressCollections.FlatAddress(addr));
                }
            }

            srcRealAddress.AddRange(natBase._FWAddressCollections.FlatAddress(RealAddr));

            // Example: RealAddr flattens to A and B, and the policy side flattens to A and C. If A
            // is reported as shared, B and C are passed to CalculateAddressContent, and its result
            // is appended after A.
            outputAddr = TuningUtil.GetListNameOverlap(srcListAddr, srcRealAddress);
            if (outputAddr.Count > 0)
            {
                /*even if whole address has ovelap, we need to check each address completely*/
                List<string> listRealRemain = new List<string>();
                List<string> listSrcRemain = new List<string>();

                foreach (string addr in srcRealAddress)
                {
                    if (!outputAddr.Contains(addr))
                    {
                        listRealRemain.Add(addr);
                    }
                }

                foreach (string addr in srcListAddr)
                {
                    if (!outputAddr.Contains(addr))
                    {
                        listSrcRemain.Add(addr);
                    }
                }

                // When either side has nothing left over, the name matches alone are the answer.
                if (listRealRemain.Count > 0 && listSrcRemain.Count > 0)
                {
                    List<string> listRemainRet = CalculateAddressContent(listRealRemain, listSrcRemain);
                    if (listRemainRet.Count > 0)
                    {
                        outputAddr.AddRange(listRemainRet);
                    }
                }
            }
            else
            {
                // With no shared names, every flattened real member is compared by content with
                // every flattened policy member.
                List<string> listRet = CalculateAddressContent(srcRealAddress, srcListAddr);
                if (listRet.Count > 0)
                {
                    outputAddr.AddRange(listRet);
                }
            }

            return outputAddr;
        }
        #endregion

        #region Identity Nat

        /// <summary>
        /// An identity match needs both sides to pass. Each side passes on "all", on a flattened
        /// name shared with the NAT object, or when natBase.CheckAddressContent accepts some
        /// flattened NAT member. Any exception is logged and rethrown to the caller.
        /// </summary>
        public bool CheckIdentityMatch(List<string> listPolicySource, List<string> listPolicyDestination)
        {
            try
            {
                /*
                 * Identity Nat Matching Logic
                 * 
                 * Determine whether the src address of nat policy is covered by policy, 
                 * and whether the dst address is covered at the same time
                 * 
                 * Return yes if both are satisfied
                 */

                bool bSourceCheck = false;
                bool bDestinationCheck = false;

                List<string> listNatAddr = new List<string>();
                // The NAT object is flattened once and reused for both the source and the
                // destination tests.
                listNatAddr.AddRange(natBase._FWAddressCollections.FlatAddress(natHide.ObjectName));
                /////////////////////////////////////check src
                List<string> listSrcPolicyAddr = new List<string>();
                List<string> listSrcLeftOver = new List<string>();
                foreach (string strAddr in listPolicySource)
                {
                    // Flattening stops at "all", and the entries collected before it no longer
                    // matter because the check is already satisfied.
                    if (strAddr.Equals("all"))
                    {
                        bSourceCheck = true;
                        break;
                    }
                    listSrcPolicyAddr.AddRange(natBase._FWAddressCollections.FlatAddress(strAddr));
                }
                if (bSourceCheck == false)
                {
                    //check names
                    listSrcLeftOver = TuningUtil.GetListNameOverlap(listSrcPolicyAddr, listNatAddr);
                    if (listSrcLeftOver.Count > 0)
                        bSourceCheck = true;

                    //check content
                    if (!bSourceCheck)
                    {
                        foreach (string str in listNatAddr)
                        {
                            // The content test runs for each NAT member in turn and stops at the
                            // first one that the policy addresses cover.
                            if (natBase.CheckAddressContent(str, listSrcPolicyAddr))
                            {
                                bSourceCheck = true;
                                break;
                            }
                        }
                    }
                }



                ////////////////////////////check dst
                List<string> listDstPolicyAddr = new List<string>();
                List<string> listDstLeftOver = new List<string>();
                // The destination side repeats the source logic against the same flattened NAT
                // members.
                foreach (string strAddr in listPolicyDestination)
                {
                    if (strAddr.Equals("all"))
                    {
                        bDestinationCheck = true;
                        break;
                    }
                    listDstPolicyAddr.AddRange(natBase._FWAddressCollections.FlatAddress(strAddr));
                }
                if (bDestinationCheck == false)
                {
                    listDstLeftOver = TuningUtil.GetListNameOverlap(listDstPolicyAddr, listNatAddr);
                    if (listDstLeftOver.Count > 0)
                        bDestinationCheck = true;

                    if (!bDestinationCheck)
                    {
                        foreach (string str in listNatAddr)
                        {
                            if (natBase.CheckAddressContent(str, listDstPolicyAddr))
                            {
                                bDestinationCheck = true;
                                break;
                            }
                        }
                    }
                }

                if (bSourceCheck == true && bDestinationCheck == true)
                {
                    return true;
                }

            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + ex.Message);
                throw ex;
            }
            return false;
        }

        /// <summary>
        /// Identity path, active only when the Check Point job enables identity matching. When the
        /// rule's source and destination both cover the NAT object, it emits a clone narrowed to
        /// the parts of the NAT object each side covers, carrying the NAT's comments. The return
        /// value reports the match, not whether a policy was added. A match whose narrowed source
        /// or destination is empty still returns true and adds nothing.
        /// </summary>
        public bool ApplyIdentityNat(string package)
        {
            bool bEnableIdentityMatch = (ConverterManager.Instance.CurrentConvertJob as CheckpointConvertJob).CheckpointEnableIdentityMatch;
            if (bEnableIdentityMatch == false)
            {
                return false;
            }

            /*
             * Identity Nat is a special mention in Checkpoint policy
             * Checkpoint uses its own Nat policy when ruleset is ALL:ALL, so we need to process its identity NAT first
             * To preserve its original format, we need to use another method to deal with it.
             * 
             * Identity matching 
             * Determine whether the src address of nat policy is covered by policy, and whether the dst address is covered at the same time
             * */
            bool bCheckIdentity = CheckIdentityMatch(fwRule.listSrcAddr, fwRule.listDstAddr);
            if (bCheckIdentity)
            {
                ConverterManager.Instance.CurrentLogger.Info("Identity hide nat " + this.natHide.nIndex + " and firewall policy " + this.fwRule.strOrigName + "\r\n");

                // The NAT object's name is the real address for both directions, so both lists
                // describe parts of that one object.
                List<string> listIdentitySource = CalculateRealAddress(natHide.ObjectName, fwRule.listSrcAddr);
                List<string> listIdentityDestination = CalculateRealAddress(natHide.ObjectName, fwRule.listDstAddr);

                if (listIdentitySource.Count > 0 && listIdentityDestination.Count > 0)
                {
                    PolicyOrg natpolicy = new PolicyOrg();
                    natpolicy = fwRule.Clone();
                    natpolicy.listSrcAddr = listIdentitySource;
                    natpolicy.listDstAddr = listIdentityDestination;
                    // The identity policy carries no pool names.
                    natpolicy.listPoolName = new List<string>();
                    natpolicy.strComment = natHide.Comment;
                    if(!String.IsNullOrEmpty(natHide.AutoGenComment))
                    {
                        natpolicy.strAutoGenComment = natHide.AutoGenComment;
                        // Generated comments are replaced by the NAT's auto comment only when that
                        // list exists; otherwise only strAutoGenComment is set.
                        if(natpolicy.listGenComment != null)
                        {
                            natpolicy.listGenComment.Clear();
                            natpolicy.listGenComment.Add(natpolicy.strAutoGenComment);
                        }
                    }
                    // UpdateNatPolicy runs before the policy is queued. SetupNatObject and
                    // GenerateComment are not called on this path.
                    UpdateNatPolicy(natpolicy);
                    listNatPolicy.Add(natpolicy);
                }

            }

            return bCheckIdentity;

        }

        #endregion

        /// <summary>
        /// Chooses the new source list for the rule under the configured merge depth. Off returns
        /// nothing, Name runs the three name rules, and Content runs the name rules and then four
        /// content rules. The first non-empty result wins, and an empty list means the NAT does not
        /// apply to this rule.
        /// </summary>
        private List<string> GetSrcAddrOverlap()
        {
            // Off is checked first, so no rule runs at that depth.
            if ((int)natMergeDepth == (int)NATMergeDepth.Off)
            {
                return new List<string>();
            }

            // With restricted matching on, a rule whose source contains "all" is never narrowed.
            if (ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch && fwRule.listSrcAddr.Contains("all"))
            {
                return new List<string>();
            }

            List<string> listRet = new List<string>();
            if (natMergeDepth == NATMergeDepth.Name || natMergeDepth == NATMergeDepth.Content)
            {
                listRet = HostHideNat_Name_Rule1();
                if (listRet.Count > 0)
                {
                    return listRet;
                }

                listRet = HostHideNat_Name_Rule2();
                if (listRet.Count > 0)
                {
                    // The second rule's result is discarded when the rule's source and destination
                    // lists are equal. The method then returns the empty list without trying the
                    // remaining name or content rules.
                    if (TuningUtil.ListEqual(fwRule.listSrcAddr, fwRule.listDstAddr))
                    {
                        ConverterManager.Instance.CurrentLogger.Warn("Check Point Hide Nat " + natHide.ObjectName + " will not apply to firewall rule " + fwRule.strName);
                        listRet.Clear();
                    }
                    return listRet;
                }

                listRet = HostHideNat_Name_Rule3();
                if (listRet.Count > 0)
                {
                    return listRet;
                }
            }

            // Content rules run only at Content depth, and only after every name rule has returned
            // empty.
            if (natMergeDepth == NATMergeDepth.Content)
            {
                listRet = HostHideNat_Content_Rule1();
                if (listRet.Count > 0)
                {
                    return listRet;
                }

                listRet = HostHideNat_Content_Rule2();
                if (listRet.Count > 0)
                {
                    return listRet;
                }

                listRet = HostHideNat_Content_Rule3();
                if (listRet.Count > 0)
                {
                    return listRet;
                }

                listRet = HostHideNat_Content_Rule4();
                if (listRet.Count > 0)
                {
                    return listRet;
                }
            }

            return new List<string>();
        }

        /// <summary>
        /// Entry point for one rule. If identity handling matches, nothing else runs. Otherwise the
        /// source overlap decides the outcome. An empty overlap leaves listNatPolicy unchanged. An
        /// overlap equal to the rule's source reuses the rule object, which is not added to the
        /// list. A different overlap produces a clone with that source and no pools, which is
        /// added.
        /// </summary>
        public List<PolicyOrg> ApplyNetworkNatByRuleSet(string package)
        {
            bool isIdentity = ApplyIdentityNat(package);
            if (isIdentity)
            {
                return listNatPolicy;
            }
            List<string> listOverlap = GetSrcAddrOverlap();
            if (listOverlap.Count == 0)
            {
                return listNatPolicy;
            }
            bool isChange = !TuningUtil.ListEqual(fwRule.listSrcAddr, listOverlap);
            PolicyOrg natpolicy = null;
            if (isChange)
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
            // When the source was unchanged, this runs on the original rule object, so any changes
            // SetupNatObject and GenerateComment make land on that rule.
            SetupNatObject(natpolicy);
            GenerateComment(natpolicy);
            return listNatPolicy;
        }

        #endregion

        #endregion

    }
}
