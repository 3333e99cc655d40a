/*
 * Decides whether one Check Point static network NAT entry meets one firewall rule, and if so,
 * rewrites that rule or clones new rules from it. The constructor binds the NAT entry, the rule
 * and the Check Point tuning base, and reads the merge depth set for static network NAT.
 * CheckOverlap tests the rule's destinations and then its sources by exact name, partial name,
 * content and "all". ApplyNetworkNatByRuleSet runs an identity step and then a fixed chain of
 * apply methods, which edit fwRule in place or hand clones to InsertNatPolicy. The address helpers
 * compare addresses as "start-end" range strings from the base's address collections, and they
 * register any new host or range objects on the base.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;


namespace DalneTec.Model.Tuning
{
    /// <summary>
    /// Class for handling Nat_001 scenario.
    /// 1) NAT: Any source, Static destination (1.1), FWRules after (1)
    /// 2) NAT: Any source, Partial destination (1.2), FWRules after (1)
    /// 3) NAT: Any source, Content destination (1.3), FWRules after (1)
    /// 4) NAT: Any source, Static source (2.1), FWRules after (2)
    /// 5) NAT: Any source, Partial source (2.2), FWRules after (2)
    /// 6) NAT: Any source, Content source (2.3), FWRules after (2)
    /// </summary>
    public class CKPNetworkStaticNatHelper : CKPStaticNatHelper
    {
        /// <summary>
        /// Binds one static NAT entry to one firewall rule, so each NAT and rule pair needs its own
        /// helper. Every check and apply method reads natStatic and fwRule and edits fwRule in
        /// place. listNatPolicy starts empty here, and it is the list that ApplyNetworkNatByRuleSet
        /// returns.
        /// </summary>
        public CKPNetworkStaticNatHelper(CKPStaticNat nat, PolicyOrg policy, NATTuningBase Base)
        {
            natStatic = nat;
            fwRule = policy;
            // The as-cast yields null when Base is not a NATTuningCheckpoint, and the merge-depth
            // lookup on the next line would then throw, so callers must pass the Check Point
            // tuning base.
            natBase = (object)Base as NATTuningCheckpoint;
            listNatPolicy = new List<PolicyOrg>();

            // This depth decides which checks CheckOverlap runs, and whether
            // ApplyNetworkNatByRuleSet goes past the identity step.
            natMergeDepth = natBase.CKPNatMergeDepth[NATType.CheckpointStaticNetwork];

            // Only an empty listOrigSrcAddr is filled, with a copy of the current sources. A
            // snapshot taken earlier survives, and later Remove calls on listSrcAddr leave the
            // copy untouched.
            if (fwRule.listOrigSrcAddr.Count == 0)
            {
                fwRule.listOrigSrcAddr = new List<string>(fwRule.listSrcAddr);
            }
        }

        /// <summary>
        /// Destination exact case: the NAT object's own name is listed among the rule's
        /// destinations.
        /// </summary>
        private bool NetworkStaticNat_Policy_1_1()
        {
            if (fwRule.listDstAddr.Contains(natStatic.ObjectName))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Destination partial case, decided by the inherited CheckAddressName against the rule's
        /// destination names.
        /// </summary>
        private bool NetworkStaticNat_Policy_1_2()
        {
            if (CheckAddressName(natStatic.ObjectName, fwRule.listDstAddr))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Destination content case, decided by the inherited CheckAddressContent against the
        /// rule's destination list.
        /// </summary>
        private bool NetworkStaticNat_Policy_1_3()
        {
            if (CheckAddressContent(natStatic.ObjectName, fwRule.listDstAddr))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// A destination of "all" counts as a match unless the running job sets
        /// RestrictedAddressMatch; in that case "all" is never treated as overlap.
        /// </summary>
        private bool NetworkStaticNat_Policy_1_4()
        {
            if (fwRule.listDstAddr.Contains("all"))
            {
                if (ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch)
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Source exact case. This method and the next three mirror the destination checks, but
        /// read listSrcAddr.
        /// </summary>
        private bool NetworkStaticNat_Policy_2_1()
        {
            if (fwRule.listSrcAddr.Contains(natStatic.ObjectName))
            {
                return true;
            }
            return false;
        }

        private bool NetworkStaticNat_Policy_2_2()
        {
            if (CheckAddressName(natStatic.ObjectName, fwRule.listSrcAddr))
            {
                return true;
            }
            return false;
        }

        private bool NetworkStaticNat_Policy_2_3()
        {
            if (CheckAddressContent(natStatic.ObjectName, fwRule.listSrcAddr))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same "all" rule as for destinations: a source of "all" matches only when
        /// RestrictedAddressMatch is off.
        /// </summary>
        private bool NetworkStaticNat_Policy_2_4()
        {
            if (fwRule.listSrcAddr.Contains("all"))
            {
                if (ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch)
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reports whether this NAT touches the rule at all. Off always gives false. Name runs the
        /// exact and partial checks on destinations, then on sources. Content also runs the content
        /// and "all" checks after each side's name checks. Any other depth value gives false. For
        /// example, at Name depth a rule whose only destination is "all", and whose sources miss
        /// the NAT, returns false, because the "all" checks run only at Content depth.
        /// </summary>
        public override bool CheckOverlap()
        {
            if (natMergeDepth == NATMergeDepth.Off)
            {
                return false;
            }

            if (natMergeDepth == NATMergeDepth.Name || natMergeDepth == NATMergeDepth.Content)
            {
                if (NetworkStaticNat_Policy_1_1())
                {
                    return true;
                }

                if (NetworkStaticNat_Policy_1_2())
                {
                    return true;
                }

                if (natMergeDepth == NATMergeDepth.Content)
                {
                    if (NetworkStaticNat_Policy_1_3())
                    {
                        return true;
                    }

                    if (NetworkStaticNat_Policy_1_4())
                    {
                        return true;
                    }
                }

                if (NetworkStaticNat_Policy_2_1())
                {
                    return true;
                }

                if (NetworkStaticNat_Policy_2_2())
                {
                    return true;
                }

                if (natMergeDepth == NATMergeDepth.Content)
                {
                    if (NetworkStaticNat_Policy_2_3())
                    {
                        return true;
                    }

                    if (NetworkStaticNat_Policy_2_4())
                    {
                        return true;
                    }
                }
            }           
            
            return false;           
        }        

        public string GenerateAddressRange(string strRange)
        {
            string strAddrName = "";
            string[] Range = strRange.Split('-');
            if (Range.Length == 2)
            {
                // Equal ends mean a single address, so a host object is made instead of a
                // one-address range.
                if (Range[0] == Range[1])
                {
                    // change to a single address object
                    Address addr = new Address();
                    addr.Name = "h-" + Range[0];
                    addr.IP = Range[0];
                    addr.Netmask = "255.255.255.255";
                    natBase.InsertNatAddressIP(addr.Name, addr);
                    strAddrName = addr.Name;
                }
                else
                {
                    AddressRange addrRange = new AddressRange();
                    addrRange.Name = "range-" + strRange;
                    addrRange.IPStart = Range[0];
                    addrRange.IPEnd = Range[1];
                    natBase.InsertNatAddressRange(addrRange.Name, addrRange);
                    strAddrName = addrRange.Name;
                }
            }
            return strAddrName;
        }

        /// <summary>
        /// Returns true when the NAT address and the policy addresses, compared as range strings,
        /// lie one inside the other. bUseNatAddr then names the side to keep: true keeps the NAT
        /// address, false keeps the policy addresses. bUseNatAddr stays true whenever the method
        /// returns false. Only the NAT address's first range is compared against the overlaps.
        /// </summary>
        public bool CheckAddressFullInclusive(string strAddr, List<string> listPolicyAddr, out bool bUseNatAddr)
        {
            bUseNatAddr = true;
            // Both sides are resolved to range-format strings before comparing; the policy side's
            // ranges are concatenated across all its addresses.
            List<string> listNatAddrRange = natBase._FWAddressCollections.GetRangeFormatAddress(strAddr);
            List<string> listPolicyAddrRange = new List<string>();
            foreach (string strPolicyAddr in listPolicyAddr)
            {
                List<string> listRange = natBase._FWAddressCollections.GetRangeFormatAddress(strPolicyAddr);
                listPolicyAddrRange.AddRange(listRange);
            }

            List<string> listOverlap = DalneTec.Utils.TuningUtil.GetListRangeOverlap(listNatAddrRange, listPolicyAddrRange, true);
            if (listOverlap.Count == 0)
            {
                return false;
            }
            else if (listOverlap.Count == 1)
            {
                // A single overlap equal to the NAT's first range means that range is covered by
                // the policy, so the narrower NAT address is kept. A single overlap equal to the
                // only policy range means the reverse. A single overlap matching neither falls
                // through to false.
                if (listNatAddrRange[0] == listOverlap[0])
                {
                    bUseNatAddr = true;
                    return true;
                }
                else if (listPolicyAddrRange.Count == 1 && listPolicyAddrRange[0] == listOverlap[0])
                {
                    bUseNatAddr = false;
                    return true;
                }
            }
            else if (listOverlap.Count > 1)
            {
                // With several overlaps, they are merged first. If one merged piece overlaps the
                // NAT's first range in exactly that range, the policy pieces together cover it,
                // and the NAT address is kept.
                List<string> listMerge = DalneTec.Utils.TuningUtil.MergeListRangeOverlap(listOverlap);
                if (listMerge.Count > 0)
                {
                    foreach (string strTemp in listMerge)
                    {
                        string strResult = DalneTec.Utils.TuningUtil.GetRangeOverlap(strTemp, listNatAddrRange[0], true);
                        if (listNatAddrRange[0].Equals(strResult))
                        {
                            bUseNatAddr = true;
                            return true;
                        }
                    }
                }
                
                // Otherwise, if GetListNameOverlap finds as many common entries as there are
                // policy ranges, each policy range is taken as lying inside the NAT, and the
                // policy addresses are kept.
                List<string> listName = DalneTec.Utils.TuningUtil.GetListNameOverlap(listPolicyAddrRange, listOverlap);
                if (listName.Count == listPolicyAddrRange.Count)
                {
                    bUseNatAddr = false;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True when any range of the NAT address overlaps any policy range.
        /// CalculateAddressContent calls it only after CheckAddressFullInclusive has failed, so a
        /// true result there means partial overlap.
        /// </summary>
        public bool CheckAddressPartialOverlap(string strAddr, List<string> listPolicyAddr)
        {
            List<string> listNatAddrRange = natBase._FWAddressCollections.GetRangeFormatAddress(strAddr);
            List<string> listPolicyAddrRange = new List<string>();
            foreach (string strPolicyAddr in listPolicyAddr)
            {
                List<string> listRange = natBase._FWAddressCollections.GetRangeFormatAddress(strPolicyAddr);
                listPolicyAddrRange.AddRange(listRange);
            }

            List<string> listOverlap = DalneTec.Utils.TuningUtil.GetListRangeOverlap(listNatAddrRange, listPolicyAddrRange, true);
            if (listOverlap.Count == 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// For each NAT address, adds the part it shares with the policy addresses, as object
        /// names. Full inclusion adds the narrower side whole. Partial overlap adds one name per
        /// overlapping range. No overlap only logs. The result is not deduplicated, so the policy
        /// addresses can appear once for each NAT address that lies inside them.
        /// </summary>
        public List<string> CalculateAddressContent(List<string> listNatAddr, List<string> listPolicyAddr)
        {
            List<string> listResult = new List<string>();

            foreach (string strAddr in listNatAddr)
            {
                bool bUseNatAddr = true;
                if (CheckAddressFullInclusive(strAddr, listPolicyAddr, out bUseNatAddr))
                {
                    string strJoin = string.Join(",", listPolicyAddr.ToArray());
                    ConverterManager.Instance.CurrentLogger.Debug("Detect address full inclusive between nat address " + strAddr + " and policy address " + strJoin);
                    if (bUseNatAddr)
                    {
                        listResult.Add(strAddr);
                    }
                    else
                    {
                        listResult.AddRange(listPolicyAddr);
                    }
                }
                else if (CheckAddressPartialOverlap(strAddr, listPolicyAddr))
                {
                    string strJoin = string.Join(",", listPolicyAddr.ToArray());
                    ConverterManager.Instance.CurrentLogger.Debug("Detect address partial overlap between nat address " + strAddr + " and policy address " + strJoin);

                    List<string> listNatAddrRange = natBase._FWAddressCollections.GetRangeFormatAddress(strAddr);
                    // Maps each range string to the first policy object that produced it, so an
                    // overlap equal to a whole policy range can reuse that object's name. A range
                    // shared by two objects keeps the first.
                    Dictionary<string, string> dictPolicyAddrRange = new Dictionary<string, string>();
                    List<string> listPolicyAddrRange = new List<string>();

                    foreach (string strPolicyAddr in listPolicyAddr)
                    {
                        List<string> listRange = natBase._FWAddressCollections.GetRangeFormatAddress(strPolicyAddr);
                        foreach (string strRange in listRange)
                        {
                            if (!dictPolicyAddrRange.ContainsKey(strRange))
                            {
                                dictPolicyAddrRange.Add(strRange, strPolicyAddr);
                            }
                            listPolicyAddrRange.Add(strRange);
                        }
                    }

                    // The overlap is computed again here because CheckAddressPartialOverlap
                    // returns only a bool.
                    List<string> listOverlap = DalneTec.Utils.TuningUtil.GetListRangeOverlap(listNatAddrRange, listPolicyAddrRange, true);
                    if (listOverlap.Count > 0)
                    {
                        foreach (string strTemp in listOverlap)
                        {
                            if (dictPolicyAddrRange.ContainsKey(strTemp))
                            {
                                // use the existing address object
                                listResult.Add(dictPolicyAddrRange[strTemp]);
                            }
                            else
                            {
                                // generate a new address object
                                string strObjName = GenerateAddressRange(strTemp);
                                listResult.Add(strObjName);
                            }
                        }
                    }
                }
                else 
                { 
                    string strJoin = string.Join(",", listPolicyAddr.ToArray());
                    ConverterManager.Instance.CurrentLogger.Debug("Detect address no overlap between nat address " + strAddr + " and policy address " + strJoin);
                }
            }            
            return listResult;
        }

        /// <summary>
        /// Works out, as object names, which addresses in listAddr the NAT's real address covers.
        /// An "all" entry short-circuits to the real address alone. Otherwise both sides are
        /// flattened and shared names are taken first; only the members left over on both sides are
        /// then compared by content. Example: policy flattens to h1, h2 and the real address to h1,
        /// net3. The result is h1, followed by whatever CalculateAddressContent finds between net3
        /// and h2.
        /// </summary>
        public List<string> CalculateRealAddress(string RealAddr, List<string> listAddr)
        {
            List<string> listResult = new List<string>();

            List<string> listPolicyFlatAddr = new List<string>();
            List<string> listNatFlatAddr = new List<string>();

            foreach (string strAddr in listAddr)
            {
                if (strAddr.Equals("all"))
                {
                    listResult.Add(RealAddr);
                    return listResult;
                }
                listPolicyFlatAddr.AddRange(natBase._FWAddressCollections.FlatAddress(strAddr));
            }
            listNatFlatAddr.AddRange(natBase._FWAddressCollections.FlatAddress(RealAddr));

            // 1) get same object name
            listResult = DalneTec.Utils.TuningUtil.GetListNameOverlap(listPolicyFlatAddr, listNatFlatAddr);

            // When no name is shared, the whole flattened lists go to the content comparison
            // instead.
            if (listResult.Count > 0)
            {
                // find origial address left after searching same object name
                List<string> listOrigNatFlatAddrLeft = new List<string>();
                List<string> listOrigPolicyFlatAddrLeft = new List<string>();

                foreach (string strTemp in listNatFlatAddr)
                {
                    if (!listResult.Contains(strTemp))
                    {
                        listOrigNatFlatAddrLeft.Add(strTemp);
                    }
                }
                foreach (string strTemp in listPolicyFlatAddr)
                {
                    if (!listResult.Contains(strTemp))
                    {
                        listOrigPolicyFlatAddrLeft.Add(strTemp);
                    }
                }

                // 2) get overlap address content
                if (listOrigNatFlatAddrLeft.Count > 0 && listOrigPolicyFlatAddrLeft.Count > 0)
                {
                    List<string> listOverlap = CalculateAddressContent(listOrigNatFlatAddrLeft, listOrigPolicyFlatAddrLeft);
                    if (listOverlap.Count > 0)
                    {
                        listResult.AddRange(listOverlap);
                    }
                }
            }
            else
            {
                // 3) get overlap address content
                List<string> listOverlap = CalculateAddressContent(listNatFlatAddr, listPolicyFlatAddr);
                if (listOverlap.Count > 0)
                {
                    listResult.AddRange(listOverlap);
                }
            }

            return listResult;
        }

        /// <summary>
        /// True only when both sides of the rule meet the NAT object. A side matches if it contains
        /// "all", or shares a flattened name with the NAT. Failing both, it matches if the tuning
        /// base's CheckAddressContent accepts some flattened NAT member against the side's
        /// flattened addresses. Each side is checked independently and stops at its first success.
        /// </summary>
        public bool CheckIdentityMatch(List<string> listPolicySource, List<string> listPolicyDestination)
        {
            try
            {
                bool bSrcMatch = false;
                bool bDstMatch = false;

                List<string> listNatFlatAddr = new List<string>();
                listNatFlatAddr.AddRange(natBase._FWAddressCollections.FlatAddress(natStatic.ObjectName));

                List<string> listPolicyFlatSrcAddr = new List<string>();
                List<string> listOverlapSrc = new List<string>();
                foreach (string strAddr in listPolicySource)
                {
                    // Breaking on "all" leaves the flattened source list incomplete. The list is
                    // not read afterwards, because bSrcMatch is already set.
                    if (strAddr.Equals("all"))
                    {
                        bSrcMatch = true;
                        break;
                    }
                    listPolicyFlatSrcAddr.AddRange(natBase._FWAddressCollections.FlatAddress(strAddr));
                }

                if (!bSrcMatch)
                {
                    listOverlapSrc = DalneTec.Utils.TuningUtil.GetListNameOverlap(listPolicyFlatSrcAddr, listNatFlatAddr);
                    if (listOverlapSrc.Count > 0)
                    {
                        bSrcMatch = true;
                    }
                    else
                    {
                        foreach (string strTemp in listNatFlatAddr)
                        {
                            if (natBase.CheckAddressContent(strTemp, listPolicyFlatSrcAddr))
                            {
                                bSrcMatch = true;
                                break;
                            }
                        }
                    }
                }

                List<string> listPolicyFlatDstAddr = new List<string>();
                List<string> listOverlapDst = new List<string>();
                foreach (string strAddr in listPolicyDestination)
                {
                    if (strAddr.Equals("all"))
                    {
                        bDstMatch = true;
                        break;
                    }
                    listPolicyFlatDstAddr.AddRange(natBase._FWAddressCollections.FlatAddress(strAddr));
                }

                if (!bDstMatch)
                {
                    listOverlapDst = DalneTec.Utils.TuningUtil.GetListNameOverlap(listPolicyFlatDstAddr, listNatFlatAddr);
                    if (listOverlapDst.Count > 0)
                    {
                        bDstMatch = true;
                    }
                    else
                    {
                        foreach (string strTemp in listNatFlatAddr)
                        {
                            if (natBase.CheckAddressContent(strTemp, listPolicyFlatDstAddr))
                            {
                                bDstMatch = true;
                                break;
                            }
                        }
                    }
                }

                if (bSrcMatch && bDstMatch)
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
        /// Runs only when the Check Point job enables identity matching. When both sides of the
        /// rule meet the NAT object, it inserts a clone whose source and destination are cut down
        /// to what the NAT covers on each side. The return value reports the match even when no
        /// clone is inserted, and ApplyNetworkNatByRuleSet ignores it.
        /// </summary>
        public bool ApplyIdentityNat(string package)
        {
            // With the as-cast, a job that is not a CheckpointConvertJob yields null here, and the
            // property read throws.
            bool bFlag = (ConverterManager.Instance.CurrentConvertJob as CheckpointConvertJob).CheckpointEnableIdentityMatch;
            if (bFlag == false)
            {
                return false;
            }

            bFlag = CheckIdentityMatch(fwRule.listSrcAddr, fwRule.listDstAddr);
            if (bFlag)
            {
                ConverterManager.Instance.CurrentLogger.Info("Identity hide nat " + natStatic.nIndex +
                    " and firewall policy " + fwRule.strOrigName + "\r\n");

                List<string> listNatPlocySrcAddr = 
                    CalculateRealAddress(natStatic.ObjectName, fwRule.listSrcAddr);

                List<string> listNatPlocyDstAddr =
                    CalculateRealAddress(natStatic.ObjectName, fwRule.listDstAddr);

                // A clone is built only when both sides keep at least one address; otherwise the
                // match is just logged.
                if (listNatPlocySrcAddr.Count > 0 && listNatPlocyDstAddr.Count > 0)
                {
                    PolicyOrg policy = new PolicyOrg();
                    // Clone replaces the freshly built object, and the clone gets an empty pool
                    // list.
                    policy = fwRule.Clone();
                    policy.listPoolName = new List<string>();
                    policy.listSrcAddr = listNatPlocySrcAddr;
                    policy.listDstAddr = listNatPlocyDstAddr;
                    policy.strComment = natStatic.Comment;

                    // When the NAT has a generated comment, it replaces the clone's generated
                    // comment and becomes its only listGenComment entry. A null listGenComment
                    // stays null.
                    if (!string.IsNullOrEmpty(natStatic.AutoGenComment))
                    {
                        policy.strAutoGenComment = natStatic.AutoGenComment;
                        if (policy.listGenComment != null)
                        {
                            policy.listGenComment.Clear();
                            policy.listGenComment.Add(policy.strAutoGenComment);
                        }
                    }
                    
                    InsertNatPolicy(package, fwRule.strOrigName, policy);
                }
            }
            return bFlag;
        }

        /// <summary>
        /// Handles a destination that names the NAT object exactly, and returns true to claim the
        /// rule. With central NAT, only the "vip-" object is recorded as implied. Otherwise a sole
        /// destination is replaced by the virtual IP in place, and with bDstAllStatic the NAT name
        /// is swapped in a longer list. In the remaining case the rule is split: a clone aimed only
        /// at the virtual IP, and the original with the NAT name removed.
        /// </summary>
        public bool ApplyDestinationExactly(string package)
        {
            if (NetworkStaticNat_Policy_1_1())
            {
                string strVirtualIPName = "vip-" + natStatic.ObjectName;
                if (UseCentralNat)
                {
                    if (fwRule.listImpliedObject == null)
                    {
                        fwRule.listImpliedObject = new List<string>();
                    }
                    fwRule.listImpliedObject.Add(strVirtualIPName);
                }
                else
                {
                    // replace destination address
                    if (fwRule.listDstAddr.Count == 1)
                    {
                        fwRule.listDstAddr[0] = strVirtualIPName;
                    }
                    else if (fwRule.bDstAllStatic)
                    {
                        fwRule.listDstAddr.Remove(natStatic.ObjectName);
                        fwRule.listDstAddr.Add(strVirtualIPName);
                        fwRule.bRevised = true;
                    }
                    else
                    {
                        // When ListEqual finds the source and destination lists equal, no split is
                        // made. The rule is still claimed with a warning, so later apply steps
                        // skip it.
                        if (DalneTec.Utils.TuningUtil.ListEqual(fwRule.listSrcAddr, fwRule.listDstAddr))
                        {
                            ConverterManager.Instance.CurrentLogger.Warn("Check Point Static Nat " + natStatic.ObjectName +
                                " will not apply to firewall rule " + fwRule.strName);
                            return true;
                        }

                        // generate a new policy with the destination address
                        PolicyOrg policy = new PolicyOrg();
                        policy = fwRule.Clone();
                        policy.listPoolName = new List<string>();
                        policy.listDstAddr.Clear();
                        policy.listDstAddr.Add(strVirtualIPName);
                        policy.strComment = natStatic.Comment;

                        if (!string.IsNullOrEmpty(natStatic.AutoGenComment))
                        {
                            policy.strAutoGenComment = natStatic.AutoGenComment;
                            if (policy.listGenComment != null)
                            {
                                policy.listGenComment.Clear();
                                policy.listGenComment.Add(policy.strAutoGenComment);
                            }
                        }

                        InsertNatPolicy(package, fwRule.strOrigName, policy);

                        // remove destination address from original fw policy
                        if (fwRule.listDstAddr.Contains(natStatic.ObjectName))
                        {
                            fwRule.listDstAddr.Remove(natStatic.ObjectName);
                            fwRule.bRevised = true;
                        }                       
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Handles a destination matched by partial name. Outside central NAT, the original rule is
        /// left as it is. A clone aimed only at the "vip-" object is inserted, and the original
        /// keeps all its destinations.
        /// </summary>
        public bool ApplyDestinationPartially(string package)
        {
            if (NetworkStaticNat_Policy_1_2())
            {
                string strVirtualIPName = "vip-" + natStatic.ObjectName;
                if (UseCentralNat)
                {
                    if (fwRule.listImpliedObject == null)
                    {
                        fwRule.listImpliedObject = new List<string>();
                    }
                    fwRule.listImpliedObject.Add(strVirtualIPName);
                }
                else
                {
                    // generate a new policy with a new destination address
                    PolicyOrg policy = new PolicyOrg();
                    policy = fwRule.Clone();
                    policy.listPoolName = new List<string>();
                    policy.listDstAddr.Clear();
                    policy.listDstAddr.Add(strVirtualIPName);
                    policy.strComment = natStatic.Comment;

                    if (!string.IsNullOrEmpty(natStatic.AutoGenComment))
                    {
                        policy.strAutoGenComment = natStatic.AutoGenComment;
                        if (policy.listGenComment != null)
                        {
                            policy.listGenComment.Clear();
                            policy.listGenComment.Add(policy.strAutoGenComment);
                        }
                    }

                    InsertNatPolicy(package, fwRule.strOrigName, policy);
                }
                return true;
            }
            return false;
        }

        public List<string> GetMappedAddrRange(List<string> listOrigRange)
        {
            string[] tmps = natStatic.RealAddr.Split('/');
            if (tmps.Count() != 2)
            {
                return new List<string>();
            }

            string strRealAddr = tmps[0];
            string strRealMask = tmps[1];

            string strOrigIPRange = DalneTec.Utils.TuningUtil.GetIPRange(strRealAddr, strRealMask);
            string strMapIPRange = DalneTec.Utils.TuningUtil.GetIPRange(natStatic.MappedAddr, strRealMask);

            // Ex. orig = 10.1.1.0 - 10.1.1.10 & 10.1.1.20 - 10.1.1.30
            // mapped = 10.1.2.1 - 10.1.2.11 & 10.1.2.21 - 10.1.2.31
            tmps = strOrigIPRange.Split('-');
            // Only the starts of the two network ranges are used; their difference is the offset
            // applied to every address.
            uint uRealStart = DalneTec.Utils.TuningUtil.IP2Int(tmps[0]);
            tmps = strMapIPRange.Split('-');
            uint uMapStart = DalneTec.Utils.TuningUtil.IP2Int(tmps[0]);

            List<string> listReturn = new List<string>();

            foreach (string strRange in listOrigRange)
            {
                tmps = strRange.Split('-');
                if (tmps.Count() == 2)
                {
                    uint uIPStart = DalneTec.Utils.TuningUtil.IP2Int(tmps[0]);
                    uint uIPEnd = DalneTec.Utils.TuningUtil.IP2Int(tmps[1]);

                    string strStart = DalneTec.Utils.TuningUtil.Int2IP( uIPStart - uRealStart + uMapStart);
                    string strEnd = DalneTec.Utils.TuningUtil.Int2IP(uIPEnd - uRealStart + uMapStart);

                    listReturn.Add(strStart + "-" + strEnd);
                }
            }

            return listReturn;
        }

        /// <summary>
        /// Handles a destination matched by content, after intersecting the NAT's ranges with each
        /// destination's ranges. With central NAT, the overlaps are moved to mapped addresses and
        /// made into objects. If ListEqual finds the overlaps equal to all the destination ranges,
        /// the rule's destinations are replaced by those objects; otherwise a clone holding them is
        /// inserted. Without central NAT, a clone aimed only at the "vip-" object is inserted.
        /// </summary>
        public bool ApplyDestinationContent(string package)
        {
            if (NetworkStaticNat_Policy_1_3())
            {
                string strVirtualIPName = "vip-" + natStatic.ObjectName;
                List<string> listNatAddrRange =
                    natBase._FWAddressCollections.GetRangeFormatAddress(natStatic.ObjectName);

                List<string> listRealAddrRange = new List<string>();
                List<string> listPolicyAddrRange = new List<string>();
                foreach (string strDest in fwRule.listDstAddr)
                {
                    List<string> listRange = natBase._FWAddressCollections.GetRangeFormatAddress(strDest);
                    listPolicyAddrRange.AddRange(listRange);

                    // Overlap is taken per destination, so listRealAddrRange holds only the parts
                    // of the rule's destinations that the NAT covers.
                    List<string> listOverlap = DalneTec.Utils.TuningUtil.GetListRangeOverlap(listNatAddrRange, listRange, true);

                    if (listOverlap.Count > 0)
                    {
                        listRealAddrRange.AddRange(listOverlap);
                    }
                }
                if (UseCentralNat)
                {                    
                    if (fwRule.listImpliedObject == null)
                    {
                        fwRule.listImpliedObject = new List<string>();
                    }
                    fwRule.listImpliedObject.Add(strVirtualIPName);

                    List<string> listMapRange = GetMappedAddrRange(listRealAddrRange);
            
                    List<string> listMapAddrObj = new List<string>();

                    foreach (string strRange in listMapRange)
                    {
                        // Each mapped range becomes a registered host or range object, whether the
                        // names then replace the rule's destinations or go into a clone.
                        string strName = GenerateAddressRange(strRange);
                        listMapAddrObj.Add(strName);
                    }
                    
                    if (DalneTec.Utils.TuningUtil.ListEqual(listPolicyAddrRange, listRealAddrRange))
                    {
                        fwRule.listDstAddr = listMapAddrObj;
                    }
                    else
                    {                    
                        PolicyOrg policy = fwRule.Clone();
                        policy.listDstAddr = listMapAddrObj;
                        policy.strComment = natStatic.Comment;

                        if (!string.IsNullOrEmpty(natStatic.AutoGenComment))
                        {
                            policy.strAutoGenComment = natStatic.AutoGenComment;
                            if (policy.listGenComment != null)
                            {
                                policy.listGenComment.Clear();
                                policy.listGenComment.Add(policy.strAutoGenComment);
                            }
                        }

                        InsertNatPolicy(package, fwRule.strOrigName, policy);
                    }
                }
                else
                {
                    // generate a new policy with a new destination address
                    PolicyOrg policy = new PolicyOrg();
                    policy = fwRule.Clone();
                    policy.listPoolName = new List<string>();
                    policy.listDstAddr.Clear();
                    policy.listDstAddr.Add(strVirtualIPName);
                    policy.strComment = natStatic.Comment;

                    if (!string.IsNullOrEmpty(natStatic.AutoGenComment))
                    {
                        policy.strAutoGenComment = natStatic.AutoGenComment;
                        if (policy.listGenComment != null)
                        {
                            policy.listGenComment.Clear();
                            policy.listGenComment.Add(policy.strAutoGenComment);
                        }
                    }

                    InsertNatPolicy(package, fwRule.strOrigName, policy);
                }  
                return true;
            }
            return false;
        }

        /// <summary>
        /// Handles a source that names the NAT object exactly, and returns true to claim the rule.
        /// With a sole source, the rule itself gets the Interface source-NAT type, the "vip-"
        /// implied object and an appended comment. With several sources, the rule is split into a
        /// clone whose only source is the NAT object, and the original with that name removed.
        /// </summary>
        public bool ApplySourceExactly(string package)
        {
            if (NetworkStaticNat_Policy_2_1())
            {
                string strVirtualIPName = "vip-" + natStatic.ObjectName;
                // replace source address                
                if (fwRule.listSrcAddr.Count == 1)
                {
                    fwRule.UpdateNATType(true, false, SNATType.Interface);

                    if (fwRule.listImpliedObject == null)
                    {
                        fwRule.listImpliedObject = new List<string>();
                    }
                    fwRule.listImpliedObject.Add(strVirtualIPName);

                    // The phrase "applied by" is added only once. A first NAT turns comment "X"
                    // into "X applied by N", and a second one gives "X applied by N and M".
                    // strAutoGenComment must be non-null here.
                    if (fwRule.strAutoGenComment.Contains("applied by"))
                    {
                        fwRule.strAutoGenComment += " and " + natStatic.AutoGenComment;
                    }
                    else
                    {
                        fwRule.strAutoGenComment += " applied by " + natStatic.AutoGenComment;
                    }
                                            
                }
                else
                {
                    // When the source and destination lists are equal, no split is made; the rule
                    // is still claimed, with a warning.
                    if (DalneTec.Utils.TuningUtil.ListEqual(fwRule.listSrcAddr, fwRule.listDstAddr))
                    {
                        ConverterManager.Instance.CurrentLogger.Warn("Check Point Static Nat " + natStatic.ObjectName +
                            " will not apply to firewall rule " + fwRule.strName);
                        return true;
                    }

                    // generate a new policy with the source address
                    PolicyOrg policy = new PolicyOrg();
                    policy = fwRule.Clone();
                    policy.listPoolName = new List<string>();
                    policy.listSrcAddr.Clear();
                    policy.listSrcAddr.Add(natStatic.ObjectName);

                    policy.UpdateNATType(true, false, SNATType.Interface);

                    if (policy.listImpliedObject == null)
                    {
                        policy.listImpliedObject = new List<string>();
                    }
                    policy.listImpliedObject.Add(strVirtualIPName);

                    policy.strComment = natStatic.Comment;

                    if (!string.IsNullOrEmpty(natStatic.AutoGenComment))
                    {
                        policy.strAutoGenComment = natStatic.AutoGenComment;
                        if (policy.listGenComment != null)
                        {
                            policy.listGenComment.Clear();
                            policy.listGenComment.Add(policy.strAutoGenComment);
                        }
                    }

                    InsertNatPolicy(package, fwRule.strOrigName, policy);

                    // remove source address from original fw policy
                    if (fwRule.listSrcAddr.Contains(natStatic.ObjectName))
                    {
                        fwRule.listSrcAddr.Remove(natStatic.ObjectName);
                        fwRule.bRevised = true;
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Handles a source matched by partial name. A sole source is handled as in the exact case.
        /// With several sources, a clone is inserted whose only source is the NAT object, with the
        /// Interface source-NAT type and the "vip-" implied object. The original rule is left
        /// unchanged.
        /// </summary>
        public bool ApplySourcePartially(string package)
        {
            if (NetworkStaticNat_Policy_2_2())
            {
                string strVirtualIPName = "vip-" + natStatic.ObjectName;
                if (fwRule.listSrcAddr.Count == 1)
                {
                    fwRule.UpdateNATType(true, false, SNATType.Interface);

                    if (fwRule.listImpliedObject == null)
                    {
                        fwRule.listImpliedObject = new List<string>();
                    }
                    fwRule.listImpliedObject.Add(strVirtualIPName);

                    if (fwRule.strAutoGenComment.Contains("applied by"))
                    {
                        fwRule.strAutoGenComment += " and " + natStatic.AutoGenComment;
                    }
                    else
                    {
                        fwRule.strAutoGenComment += " applied by " + natStatic.AutoGenComment;
                    }
                }
                else
                {
                    // generate a new policy with a new source address
                    PolicyOrg policy = new PolicyOrg();
                    policy = fwRule.Clone();
                    policy.listPoolName = new List<string>();
                    policy.listSrcAddr.Clear();
                    policy.listSrcAddr.Add(natStatic.ObjectName);

                    policy.UpdateNATType(true, false, SNATType.Interface);


                    if (policy.listImpliedObject == null)
                    {
                        policy.listImpliedObject = new List<string>();
                    }
                    policy.listImpliedObject.Add(strVirtualIPName);

                    policy.strComment = natStatic.Comment;

                    if (!string.IsNullOrEmpty(natStatic.AutoGenComment))
                    {
                        policy.strAutoGenComment = natStatic.AutoGenComment;
                        if (policy.listGenComment != null)
                        {
                            policy.listGenComment.Clear();
                            policy.listGenComment.Add(policy.strAutoGenComment);
                        }
                    }

                    InsertNatPolicy(package, fwRule.strOrigName, policy);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Applies this NAT to the rule and returns listNatPolicy. The identity step always runs
        /// first and never ends the chain. At Name or Content depth the steps run in order:
        /// destination exact, source exact, destination partial, source partial, destination
        /// content. The first step that returns true ends the chain, so no later step touches that
        /// rule. The destination content step runs at Name depth too, and at Off depth only the
        /// identity step runs.
        /// </summary>
        public List<PolicyOrg> ApplyNetworkNatByRuleSet(string package)
        {
            ApplyIdentityNat(package);

            if (natMergeDepth == NATMergeDepth.Name || natMergeDepth == NATMergeDepth.Content)
            {
                if (ApplyDestinationExactly(package))
                {
                    return listNatPolicy;
                }

                if (ApplySourceExactly(package))
                {
                    return listNatPolicy;
                }

                if (ApplyDestinationPartially(package))
                {
                    return listNatPolicy;
                }

                if (ApplySourcePartially(package))
                {
                    return listNatPolicy;
                }

                if (ApplyDestinationContent(package))
                {
                    return listNatPolicy;
                }
            }

            return listNatPolicy;
        }        
    }
}
