/*
 * Decides whether a Cisco IOS dynamic NAT rule, narrowed by one of its ACL entries, matches a
 * firewall policy, and turns a match into source NAT on that policy or on a new policy derived
 * from it. The helper keeps the NAT rule, the policy (fwRule), the shared tuning base and one ACL
 * entry. Lazily cached lists compare the policy's first source and destination address with the
 * ACL's, either as address ranges or as flattened names. Five private checks,
 * DynamicNat_Policy_1_1 to 1_5, each first require the NAT zone's interfaces to meet the policy's
 * source interfaces, except for VPN policies, and then test one address condition. CheckOverlap
 * only reports whether a check fits at the configured merge depth. ApplyDynamicNatByRuleSet tries
 * 1_1, then 1_2, and at Content depth also 1_4 and 1_5, stopping at the first one that applies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalneTec.Utils;

namespace DalneTec.Model.Tuning
{
    public class IOSDynamicNatSourceACLHelper : IOSDynamicNatHelper
    {
        /// <summary>
        /// The single ACL entry this helper tests. Its SrcAddr, DstAddr, Service, Action and
        /// AutoGenComment feed both the checks and the generated policies.
        /// </summary>
        private IOSNatACL natACL;




        public IOSDynamicNatSourceACLHelper(CiscoIOSDynamicNat nat, PolicyOrg policy, NATTuningBase Base, IOSNatACL natacl)
            : base(nat, policy, Base)
        {
            natACL = natacl;
            // The merge depth for dynamic NAT controls which checks run. Off disables them all,
            // Name allows 1_1 to 1_3, and Content also allows 1_4 and 1_5.
            natMergeDepth = natBase.IOSNatMergeDepth[CiscoIOSNATType.DynamicNat];
        }


        #region source overlap

        private List<string> _listPolicySrcAddrRange = null;
        /// <summary>
        /// Computed once, on first read, and reused afterwards. Only the first entry of the
        /// policy's source address list is expanded; any further entries are ignored.
        /// </summary>
        public List<string> listPolicySrcAddrRange
        {
            get
            {
                if (_listPolicySrcAddrRange == null)
                {
                    string strPolicyAddr = this.fwRule.listSrcAddr[0];
                    _listPolicySrcAddrRange = natBase._FWAddressCollections.GetRangeFormatAddress(strPolicyAddr);
                }

                return _listPolicySrcAddrRange;
            }
        }


        private List<string> _listACLSrcAddrRange = null;
        /// <summary>
        /// Unlike the destination version, there is no "all" case here. The callers guard with
        /// SrcAddr != "all" before they rely on this list.
        /// </summary>
        public List<string> listACLSrcAddrRange
        {
            get
            {
                if (_listACLSrcAddrRange == null)
                {

                    _listACLSrcAddrRange = natBase._FWAddressCollections.GetRangeFormatAddress(natACL.SrcAddr);
                }

                return _listACLSrcAddrRange;
            }
        }

        private List<string> _listSrcRangeOverlap = null;
        /// <summary>
        /// An ACL source of "all" yields an empty overlap, so check 1_4 cannot match it. Otherwise
        /// the ACL ranges are intersected with the policy's ranges.
        /// </summary>
        public List<string> listSrcRangeOverlap
        {
            get
            {
                if (_listSrcRangeOverlap == null)
                {
                    if (natACL.SrcAddr == "all")
                    {
                        _listSrcRangeOverlap = new List<string>();
                    }
                    else
                    {
                        _listSrcRangeOverlap = TuningUtil.GetListRangeOverlap(this.listACLSrcAddrRange, this.listPolicySrcAddrRange, true);
                    }
                }

                return _listSrcRangeOverlap;
            }
        }

        private List<string> _listSrcNameOverlap = null;
        /// <summary>
        /// Empty whenever either side is "all". The policy side tests its whole source list for
        /// "all" but flattens only the first entry into names before intersecting with the
        /// flattened ACL names.
        /// </summary>
        public List<string> listSrcNameOverlap
        {
            get
            {
                if (_listSrcNameOverlap == null)
                {
                    if (natACL.SrcAddr == "all" || this.fwRule.listSrcAddr.Contains("all"))
                    {
                        _listSrcNameOverlap = new List<string>();
                    }
                    else
                    {
                        List<string> flat1 = natBase._FWAddressCollections.FlatAddress(natACL.SrcAddr);
                        List<string> flat2 = natBase._FWAddressCollections.FlatAddress(this.fwRule.listSrcAddr[0]);
                        _listSrcNameOverlap = TuningUtil.GetListNameOverlap(flat1, flat2);
                    }
                }
                return _listSrcNameOverlap;
            }
        }

        #endregion


        #region dest overlap

        private List<string> _listPolicyDstAddrRange = null;
        /// <summary>
        /// Cached range form of the policy's first destination address only; later entries of
        /// listDstAddr play no part.
        /// </summary>
        public List<string> listPolicyDstAddrRange
        {
            get
            {
                if (_listPolicyDstAddrRange == null)
                {
                    string strPolicyAddr = this.fwRule.listDstAddr[0];
                    _listPolicyDstAddrRange = natBase._FWAddressCollections.GetRangeFormatAddress(strPolicyAddr);
                }

                return _listPolicyDstAddrRange;
            }
        }


        private List<string> _listACLDstAddrRange = null;
        /// <summary>
        /// An ACL destination of "all" is stored as an empty range list instead of being expanded.
        /// </summary>
        public List<string> listACLDstAddrRange
        {
            get
            {
                if (_listACLDstAddrRange == null)
                {
                    if (natACL.DstAddr == "all")
                    {
                        _listACLDstAddrRange = new List<string>();
                    }
                    else
                    {
                        _listACLDstAddrRange = natBase._FWAddressCollections.GetRangeFormatAddress(natACL.DstAddr);
                    }
                }

                return _listACLDstAddrRange;
            }
        }


        private List<string> _listDstRangeOverlap = null;
        /// <summary>
        /// Intersection of the ACL destination ranges with the policy's; among the shown checks,
        /// only DynamicNat_Policy_1_3 reads it.
        /// </summary>
        public List<string> listDstRangeOverlap
        {
            get
            {
                if (_listDstRangeOverlap == null)
                {
                    _listDstRangeOverlap = TuningUtil.GetListRangeOverlap(this.listACLDstAddrRange, this.listPolicyDstAddrRange, true);
                }

                return _listDstRangeOverlap;
            }
        }

        private List<string> _listDstNameOverlap = null;
        /// <summary>
        /// Same rule as the source name overlap. It is empty when either destination is "all";
        /// otherwise it holds the common flattened names of the ACL destination and the policy's
        /// first destination.
        /// </summary>
        public List<string> listDstNameOverlap
        {
            get 
            {
                if (_listDstNameOverlap == null)
                {
                    if (natACL.DstAddr == "all" || this.fwRule.listDstAddr.Contains("all"))
                    {
                        _listDstNameOverlap = new List<string>();
                    }
                    else
                    {
                        List<string> flat1 = natBase._FWAddressCollections.FlatAddress(natACL.DstAddr);
                        List<string> flat2 = natBase._FWAddressCollections.FlatAddress(this.fwRule.listDstAddr[0]);
                        _listDstNameOverlap = TuningUtil.GetListNameOverlap(flat1, flat2);
                    }
                }
                return _listDstNameOverlap;
            }
        }


        #endregion


        /// <summary>
        /// Returns true when the ACL address is null, empty or "all", when the policy address is
        /// "all" or the identical string, or when the base's content check succeeds. For example,
        /// ACL "net1" against policy "all" gives true, while ACL "net1" against an empty policy
        /// address falls through to false.
        /// </summary>
        private Boolean CheckACLAddrOverlap(String strACLNatAddr, String strPolicyAddr, NATTuningBase natBase)
        {
            try
            {
                if (String.IsNullOrEmpty(strACLNatAddr) || strACLNatAddr.Equals("all"))
                {
                    return true;
                }
                if (!String.IsNullOrEmpty(strPolicyAddr))
                {
                    if (strPolicyAddr.Equals("all") || strPolicyAddr.Equals(strACLNatAddr))
                    {
                        return true;
                    }
                    if (natBase.CheckAddressContent(strACLNatAddr, strPolicyAddr))
                    {
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged through the current converter logger and then rethrown to the
                // caller.
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + ex.Message);
                throw ex;
            }
            return false;
        }

        /// <summary>
        /// Decides whether one ACL service entry can meet a policy service. An empty ACL type or
        /// policy service, a policy service of "ANY", and an ACL type of "ip" all count as
        /// overlapping.
        /// </summary>
        private Boolean CheckACLServiceOverlap(ServiceValueRange ACLService, String strPolicyServ)
        {
            if (String.IsNullOrEmpty(ACLService.strType) ||
                String.IsNullOrEmpty(strPolicyServ))
            {
                return true;
            }
            if (strPolicyServ.Equals("ANY"))
            {
                return true;
            }
            // An ICMP entry ignores strPolicyServ entirely and matches only if the policy's whole
            // service list contains "ALL_ICMP".
            if (ACLService.strType == "icmp")
            {
                return fwRule.listService.Contains("ALL_ICMP");
            }
            if (ACLService.strType.Equals("ip"))
            {
                return true;
            }
            List<ServiceValueRange> ACLServList = new List<ServiceValueRange>();
            ACLServList.Add(ACLService);
            List<ServiceValueRange> PolicyServList = this.natBase._FWServiceCollections.GetRangeFormatService(strPolicyServ);

            // When the named service does not expand to any ranges, the predefined DefaultService
            // table is used instead, if it has the name.
            if (PolicyServList.Count == 0 && natBase._FWServiceCollections.DefaultService.ContainsKey(strPolicyServ))
            {
                PolicyServList = natBase._FWServiceCollections.DefaultService[strPolicyServ];
            }

            // ACLServList always holds exactly one entry here, so the result depends on whether
            // the policy side produced any ranges that overlap with it.
            if (ACLServList.Count > 0 && PolicyServList.Count > 0)
            {

                Int32 overlapcount = DalneTec.Utils.TuningUtil.CheckListServiceOverlap(ACLServList, PolicyServList);
                if (overlapcount > 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Translates each NAT zone name into firewall interface names. A known IOS interface gives
        /// its MappedName, or its own name when MappedName is empty. A known zone gives all its
        /// mapped interfaces, or its own name when it has none. An unknown name is kept as is.
        /// </summary>
        private bool CheckInterface(List<String> listNATZone, List<String> listPolicyIntf)
        {
            List<String> natZoneItfs = new List<string>();

            foreach (String strNatZoneName in listNATZone)
            {
                if (this.natBase.IOSNatIF.ContainsKey(strNatZoneName))
                {
                    if (!String.IsNullOrEmpty(this.natBase.IOSNatIF[strNatZoneName].MappedName))
                    {
                        natZoneItfs.Add(this.natBase.IOSNatIF[strNatZoneName].MappedName);
                    }
                    else
                    {
                        natZoneItfs.Add(strNatZoneName);
                    }
                }
                else if (this.natBase.IOSNatZone.ContainsKey(strNatZoneName))
                {
                    if(this.natBase.IOSNatZone[strNatZoneName].listMappedIF!=null && this.natBase.IOSNatZone[strNatZoneName].listMappedIF.Count>0)
                    {
                        natZoneItfs.AddRange(this.natBase.IOSNatZone[strNatZoneName].listMappedIF);
                    }
                    else
                    {
                        natZoneItfs.Add(strNatZoneName);
                    }
                }
                else
                {
                    natZoneItfs.Add(strNatZoneName);
                }
            }
            // Any shared name is enough. For example, zone "inside" mapped to port1 and port2
            // meets a policy with source interface port2.
            List<String> listIntf = TuningUtil.GetListNameOverlap(natZoneItfs, listPolicyIntf);
            if (listIntf.Count > 0)
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// Exact match: the ACL source is a real address and expands to the same range list as the
        /// policy's first source address.
        /// </summary>
        private bool DynamicNat_Policy_1_1()
        {
            // VPN policies skip the interface test. For other policies, the NAT zone's interfaces
            // must meet the policy's source interfaces, or the check fails before any address is
            // compared.
            if (!this.natBase.IsVPNPolicy(this.fwRule.strOriginal))
            {
                List<String> listNATZone = this.natDynamic.Zone;
                List<String> listPolicyIntf = this.fwRule.listSrcIntf;

                if (!CheckInterface(listNATZone, listPolicyIntf))
                {
                    return false;
                }
            }

            // The Count > 0 test keeps an ACL source that expands to nothing from counting as
            // equal to a policy address that also expands to nothing.
            if (natACL.SrcAddr != "all" && listACLSrcAddrRange.Count > 0 &&
                TuningUtil.ListEqual(listACLSrcAddrRange, this.listPolicySrcAddrRange))
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// Partial match by name: at least one flattened source name is shared by the ACL and the
        /// policy. An "all" on either side never matches here, because the name overlap is then
        /// empty.
        /// </summary>
        private bool DynamicNat_Policy_1_2()
        {
            if (!this.natBase.IsVPNPolicy(this.fwRule.strOriginal))
            {
                List<String> listNATZone = this.natDynamic.Zone;
                List<String> listPolicyIntf = this.fwRule.listSrcIntf;

                if (!CheckInterface(listNATZone, listPolicyIntf))
                {
                    return false;
                }
            }

            if (this.listSrcNameOverlap.Count > 0)
            {
                return true;
            }

            return false;
        }


        private bool DynamicNat_Policy_1_3()
        {
            if (!this.natBase.IsVPNPolicy(this.fwRule.strOriginal))
            {
                List<String> listNATZone = this.natDynamic.Zone;
                List<String> listPolicyIntf = this.fwRule.listSrcIntf;

                if (!CheckInterface(listNATZone, listPolicyIntf))
                {
                    return false;
                }
            }

            // Matches only a deny entry whose source is "all", when the destination overlap equals
            // the policy's entire destination range list.
            if (natACL.SrcAddr.Equals("all") && natACL.Action.Equals("deny") &&
                listDstRangeOverlap.Count > 0 &&
                TuningUtil.ListEqual(listDstRangeOverlap, this.listPolicyDstAddrRange))
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// Content match: the overlap of ACL and policy source ranges equals the ACL's own range
        /// list, which means every ACL source range comes out of the intersection unchanged.
        /// </summary>
        private bool DynamicNat_Policy_1_4()
        {
            if (!this.natBase.IsVPNPolicy(this.fwRule.strOriginal))
            {
                List<String> listNATZone = this.natDynamic.Zone;
                List<String> listPolicyIntf = this.fwRule.listSrcIntf;

                if (!CheckInterface(listNATZone, listPolicyIntf))
                {
                    return false;
                }
            }


            if (natACL.SrcAddr != "all" && listSrcRangeOverlap.Count > 0 &&
                TuningUtil.ListEqual(listSrcRangeOverlap, this.listACLSrcAddrRange))
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// Matches a fully open policy: source "all", destination "all" and service "ALL". The ACL
        /// itself is not tested here; ApplySourceContent_1_5 decides how to use it.
        /// </summary>
        private bool DynamicNat_Policy_1_5()
        {
            if (!this.natBase.IsVPNPolicy(this.fwRule.strOriginal))
            {
                List<String> listNATZone = this.natDynamic.Zone;
                List<String> listPolicyIntf = this.fwRule.listSrcIntf;

                if (!CheckInterface(listNATZone, listPolicyIntf))
                {
                    return false;
                }
            }

            if (fwRule.listSrcAddr.Contains("all") &&
                fwRule.listDstAddr.Contains("all") && fwRule.listService.Contains("ALL"))
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// Reports whether any check fits, without changing the policy. Checks run in order, and
        /// the first success returns true.
        /// </summary>
        public override bool CheckOverlap()
        {
            try
            {
                if (natMergeDepth == NATMergeDepth.Off)
                {
                    return false;
                }


                // With restricted address matching switched on in the current job, a policy whose
                // source contains "all" never matches, whatever the depth.
                bool restrict_address_match = ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch;
                if (restrict_address_match)
                {
                    if (fwRule.listSrcAddr.Contains("all"))
                    {
                        return false;
                    }
                }

                // Only Name and Content depths reach the checks. Any other depth besides Off falls
                // through to false.
                if (natMergeDepth == NATMergeDepth.Name ||
                        natMergeDepth == NATMergeDepth.Content)
                {
//Apply And Edit existing Policy
                    {
                        Boolean applied = DynamicNat_Policy_1_1();
                        if (applied)
                        {
                            return true;
                        }
                    }
//Apply with new Policy
                    {
                        Boolean applied = DynamicNat_Policy_1_2();
                        if (applied)
                        {
                            return true;
                        }
                    }
                    {
                        Boolean applied = DynamicNat_Policy_1_3();
                        if (applied)
                        {
                            return true;
                        }
                    }

                    // The broader content checks 1_4 and 1_5 are tried only at Content depth.
                    if (natMergeDepth == NATMergeDepth.Content)
                    {
                        {
                            Boolean applied = DynamicNat_Policy_1_4();
                            if (applied)
                            {
                                return true;
                            }
                        }
                        {
                            Boolean applied = DynamicNat_Policy_1_5();
                            if (applied)
                            {
                                return true;
                            }
                        }
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Expands the NAT rule's mapped pool into "start-end" ranges and registers an overload
        /// pool for each range that splits into exactly two parts.
        /// </summary>
        public void GenerateIPPool(PolicyOrg natpolicy)
        {
            if (natpolicy.listPoolName == null)
            {
                natpolicy.listPoolName = new List<string>();
            }

            List<String> listPoolName = natBase._FWAddressCollections.GetRangeFormatAddress(natDynamic.MappedIPPool);
            foreach (String strRange in listPoolName)
            {
                String[] ipparts = strRange.Split('-');
                if (ipparts.Length == 2)
                {
                    IPPool pool = new IPPool();
                    pool.Type = "overload";
                    if (ipparts[0].Equals(ipparts[1]))
                    {
                        // Every range of one mapped pool is given the same name, "ippool-" plus
                        // MappedIPPool.
                        pool.Name = "ippool-" + natDynamic.MappedIPPool;
                        pool.StartIP = ipparts[0];
                        pool.EndIP = ipparts[0];
                    }
                    else
                    {
                        pool.Name = "ippool-" + natDynamic.MappedIPPool;
                        pool.StartIP = ipparts[0];
                        pool.EndIP = ipparts[1];
                    }
                    natBase.InsertNatIPPool(pool.Name, pool);
                    // The name is added to the policy, and its NAT type switched to IPPool, only
                    // once per distinct pool name.
                    if (natpolicy.listPoolName.Count == 0 || !natpolicy.listPoolName.Contains(pool.Name))
                    {
                        natpolicy.listPoolName.Add(pool.Name);
                        natpolicy.UpdateNATType(true, false, SNATType.IPPool);
                    }
                }
            }
        }

        /// <summary>
        /// On an exact match, the existing policy is edited in place and no new policy is created.
        /// Interface SNAT is enabled if it is off, a pool is attached for ippool mapping, and the
        /// auto comment is set.
        /// </summary>
        public Boolean ApplySourceExact_1_1(String package)
        {
            var applied = DynamicNat_Policy_1_1();
            if (applied)
            {
                if (!fwRule.SourceNATEnable)
                {
                    fwRule.UpdateNATType(true, false, SNATType.Interface);
                }
                if (natDynamic.MappedType == "ippool")
                {
                    GenerateIPPool(fwRule);
                }
                // Built as the policy comment, then " applied by ", then the NAT comment, a space
                // and the ACL's generated comment.
                fwRule.strAutoGenComment = fwRule.strComment + " applied by " + natDynamic.Comment + " " + natACL.AutoGenComment;
            }
            return applied;
        }

        /// <summary>
        /// On a name overlap, a copy of the policy is limited to the shared source names and
        /// inserted next to the original under its original name. The original policy is left as it
        /// is.
        /// </summary>
        public Boolean ApplySourcePartial_1_2(String package)
        {
            var applied = DynamicNat_Policy_1_2();
            if (applied)
            {
                PolicyOrg srcnatpolicy = new PolicyOrg();
                srcnatpolicy = fwRule.Clone();
                srcnatpolicy.listSrcAddr = listSrcNameOverlap;
                // Starting with an empty pool list means the copy's pool names come only from this
                // NAT rule.
                srcnatpolicy.listPoolName = new List<string>();

                if (!srcnatpolicy.SourceNATEnable)
                {
                    srcnatpolicy.UpdateNATType(true, false, SNATType.Interface);
                }
                if (natDynamic.MappedType == "ippool")
                {
                    GenerateIPPool(srcnatpolicy);
                }

                srcnatpolicy.strComment = natDynamic.Comment;
                srcnatpolicy.strAutoGenComment = fwRule.strComment + " applied by " + natDynamic.Comment + " " + natACL.AutoGenComment;
                InsertNatPolicy(package, fwRule.strOrigName, srcnatpolicy);
            }

            return applied;
        }

        /// <summary>
        /// On a content match, a copy of the policy is reshaped around the ACL. Its ingress becomes
        /// the NAT zone's interfaces, its egress becomes the original's ingress, and its source
        /// becomes the ACL source.
        /// </summary>
        public Boolean ApplySourceContent_1_4(String package)
        {
            var applied = DynamicNat_Policy_1_4();
            if (applied)
            {
                PolicyOrg srcnatpolicy = fwRule.Clone();

                srcnatpolicy.listSrcIntf.Clear();
                List<String> natzoneitfs = new List<string>();

                // Uses the same zone-to-interface mapping as CheckInterface.
                foreach (String strNatZoneName in natDynamic.Zone)
                {
                    if (this.natBase.IOSNatIF.ContainsKey(strNatZoneName))
                    {
                        if (!String.IsNullOrEmpty(this.natBase.IOSNatIF[strNatZoneName].MappedName))
                        {
                            natzoneitfs.Add(this.natBase.IOSNatIF[strNatZoneName].MappedName);
                        }
                        else
                        {
                            natzoneitfs.Add(strNatZoneName);
                        }
                    }
                    else if (this.natBase.IOSNatZone.ContainsKey(strNatZoneName))
                    {
                        if (this.natBase.IOSNatZone[strNatZoneName].listMappedIF != null && this.natBase.IOSNatZone[strNatZoneName].listMappedIF.Count > 0)
                        {
                            natzoneitfs.AddRange(this.natBase.IOSNatZone[strNatZoneName].listMappedIF);
                        }
                        else
                        {
                            natzoneitfs.Add(strNatZoneName);
                        }
                    }
                    else
                    {
                        natzoneitfs.Add(strNatZoneName);
                    }
                }
                srcnatpolicy.listSrcIntf.AddRange(natzoneitfs);
                // This assigns the same list instance as fwRule.listSrcIntf, not a copy of it.
                srcnatpolicy.listDstIntf = fwRule.listSrcIntf;
                
                srcnatpolicy.listSrcAddr.Clear();
                srcnatpolicy.listSrcAddr.Add(natACL.SrcAddr);
                // Destination and service are narrowed to the ACL's values only when the policy
                // left them open as "all" or "ALL". Specific values are kept.
                if (srcnatpolicy.listDstAddr.Contains("all"))
                {
                    srcnatpolicy.listDstAddr.Clear();
                    srcnatpolicy.listDstAddr.Add(natACL.DstAddr);
                }
                if (srcnatpolicy.listService.Contains("ALL"))
                {
                    srcnatpolicy.listService.Clear();
                    srcnatpolicy.listService.Add(natACL.Service);
                }
                if (!srcnatpolicy.SourceNATEnable)
                {
                    srcnatpolicy.UpdateNATType(true, false, SNATType.Interface);
                }
                if (natDynamic.MappedType == "ippool")
                {
                    GenerateIPPool(srcnatpolicy);
                }

                srcnatpolicy.strAutoGenComment = srcnatpolicy.strComment + " applied by " + natDynamic.Comment + " " + natACL.AutoGenComment;
                InsertNatPolicy(package, fwRule.strOrigName, srcnatpolicy);
            }

            return applied;
        }

        /// <summary>
        /// For a fully open policy there are two paths. An ACL whose source and destination are
        /// both "all" is applied to the policy in place. Otherwise a copy limited to the ACL's
        /// source, destination and service is inserted.
        /// </summary>
        public Boolean ApplySourceContent_1_5(String package)
        {
            var applied = DynamicNat_Policy_1_5();
            if (applied)
            {
                if (natACL.SrcAddr.Equals("all") && natACL.DstAddr.Equals("all"))
                {

                    if (!fwRule.SourceNATEnable)
                    {
                        fwRule.UpdateNATType(true, false, SNATType.Interface);
                    }
                    if (natDynamic.MappedType == "ippool")
                    {
                        GenerateIPPool(fwRule);
                    }

                    fwRule.strAutoGenComment = fwRule.strComment + " applied by " + natDynamic.Comment + " " + natACL.AutoGenComment;
                }
                else
                {
                    PolicyOrg srcnatpolicy = fwRule.Clone();

                    // For interface mapping, egress is set to the mapped name (or the interface's
                    // own name when it has none) only when the interface is known; otherwise the
                    // cloned destination interfaces stay.
                    if (natDynamic.MappedType == "interface" && this.natBase.IOSNatIF.ContainsKey(natDynamic.MappedIF))
                    {
                        srcnatpolicy.listDstIntf.Clear();
                        srcnatpolicy.listDstIntf.Add(String.IsNullOrEmpty(this.natBase.IOSNatIF[natDynamic.MappedIF].MappedName)
                            ? natDynamic.MappedIF
                            : this.natBase.IOSNatIF[natDynamic.MappedIF].MappedName);
                    }
                    // The copy's open source, destination and service are replaced outright by the
                    // ACL's single values.
                    srcnatpolicy.listSrcAddr.Clear();
                    srcnatpolicy.listSrcAddr.Add(natACL.SrcAddr);
                    srcnatpolicy.listDstAddr.Clear();
                    srcnatpolicy.listDstAddr.Add(natACL.DstAddr);
                    srcnatpolicy.listService.Clear();
                    srcnatpolicy.listService.Add(natACL.Service);

                    if (!srcnatpolicy.SourceNATEnable)
                    {
                        srcnatpolicy.UpdateNATType(true, false, SNATType.Interface);
                    }
                    if (natDynamic.MappedType == "ippool")
                    {
                        GenerateIPPool(srcnatpolicy);
                    }

                    srcnatpolicy.strAutoGenComment = srcnatpolicy.strComment + " applied by " + natDynamic.Comment + " " + natACL.AutoGenComment;
                    InsertNatPolicy(package, fwRule.strOrigName, srcnatpolicy);
                }
            }

            return applied;
        }

        /// <summary>
        /// Tries the apply steps in a fixed order and stops at the first one that succeeds. Every
        /// path returns the inherited listNatPolicy; an exception is logged and rethrown.
        /// </summary>
        public List<PolicyOrg> ApplyDynamicNatByRuleSet(String package)
        {
            try
            {
                Boolean applied;
                applied = ApplySourceExact_1_1(package);
                if (applied)
                {
                    return listNatPolicy;
                }

                applied = ApplySourcePartial_1_2(package);
                if (applied)
                {
                    return listNatPolicy;
                }

                // The content-level steps run only at Content merge depth.
                if (natMergeDepth == NATMergeDepth.Content)
                {
                    {
                        applied = ApplySourceContent_1_4(package);
                        if (applied)
                        {
                            return listNatPolicy;
                        }
                    }
                    {
                        applied = ApplySourceContent_1_5(package);
                        if (applied)
                        {
                            return listNatPolicy;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + ex.Message);
                throw ex;
            }

            return listNatPolicy;
        }

    }
}
