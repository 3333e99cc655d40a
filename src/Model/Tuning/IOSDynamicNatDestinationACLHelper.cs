/*
 * Decides whether a dynamic NAT rule, paired with one of its ACL entries and one firewall policy,
 * can be folded into that policy, and carries out the merge. ApplyDynamicNatByRuleSet tries the
 * rules in a fixed order and stops at the first match. Rule 1_1 edits the policy in place. Rule
 * 1_2 inserts a clone limited to the shared source names. At Content depth, rules 1_4 and 1_5
 * build clones from the ACL's addresses and service. Each rule first requires that the NAT zones,
 * resolved to interfaces, meet the policy's source interfaces, unless the policy is a VPN one.
 * Address lists are computed on first read and then cached for the life of the helper.
 */
using DalneTec.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DalneTec.Model.Tuning
{
    public class IOSDynamicNatDestinationACLHelper : IOSDynamicNatHelper
    {
        /// <summary>
        /// The ACL entry whose source, destination, service and action are matched against the
        /// policy and copied into merged policies.
        /// </summary>
        IOSNatACL natACL;

        /// <summary>
        /// Lazy caches: null means not yet computed, and each property below fills its field on
        /// first read. Later edits to fwRule or natACL are therefore not reflected in a list that
        /// has already been read.
        /// </summary>
        private List<string> _listPolicySrcAddrRange;
        private List<string> _listACLSrcAddrRange;

        private List<string> _listSrcRangeOverlap;
        private List<string> _listSrcNameOverlap;

        private List<string> _listPolicyDstAddrRange;
        private List<string> _listACLDstAddrRange;

        private List<string> _listDstRangeOverlap;
        private List<string> _listDstNameOverlap;

        public IOSDynamicNatDestinationACLHelper(CiscoIOSDynamicNat nat, PolicyOrg policy, NATTuningBase Base, IOSNatACL natacl) :
            base(nat, policy, Base)
        {
            natACL = natacl;
            // The merge depth is read once per helper. Depth Off disables CheckOverlap, and only
            // Content depth unlocks the 1_4 and 1_5 rules.
            natMergeDepth = natBase.IOSNatMergeDepth[CiscoIOSNATType.DynamicNat];
        }

        /// <summary>
        /// Ranges of the policy's first source address name only; further entries in listSrcAddr
        /// are ignored, and an empty listSrcAddr makes the [0] index throw.
        /// </summary>
        public List<string> listPolicySrcAddrRange
        {
            get
            {
                if (_listPolicySrcAddrRange == null)
                {
                    string strAddrName = fwRule.listSrcAddr[0];
                    _listPolicySrcAddrRange = natBase._FWAddressCollections.GetRangeFormatAddress(strAddrName);
                }
                return _listPolicySrcAddrRange;
            }

        }

        /// <summary>
        /// Ranges of the ACL source, resolved with the same address collection as the policy side
        /// so that the two lists can be compared by TuningUtil.ListEqual.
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

        /// <summary>
        /// Empty when the ACL source is "all", so rule 1_4 cannot match a wildcard ACL. Otherwise
        /// it holds the overlap between the ACL and policy source ranges, as computed by
        /// TuningUtil.GetListRangeOverlap.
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
                        _listSrcRangeOverlap = TuningUtil.GetListRangeOverlap(listACLSrcAddrRange, listPolicySrcAddrRange, true);
                    }
                }
                return _listSrcRangeOverlap;
            }
        }

        /// <summary>
        /// Empty when either side is "all", so rule 1_2 never fires on a wildcard. Otherwise each
        /// name is flattened through FlatAddress and only the names present in both lists are kept.
        /// Rule 1_2 later uses this list as the clone's source.
        /// </summary>
        public List<string> listSrcNameOverlap
        {
            get
            {
                if (_listSrcNameOverlap == null)
                {
                    if (natACL.SrcAddr == "all" || fwRule.listSrcAddr.Contains("all"))
                    {
                        _listSrcNameOverlap = new List<string>();
                    }
                    else
                    {
                        List<string> listAddrAclSrc = natBase._FWAddressCollections.FlatAddress(natACL.SrcAddr);
                        List<string> listAddrPolicySrc = natBase._FWAddressCollections.FlatAddress(fwRule.listSrcAddr[0]);
                        _listSrcNameOverlap = TuningUtil.GetListNameOverlap(listAddrAclSrc, listAddrPolicySrc);
                    }
                }

                return _listSrcNameOverlap;
            }
        }

        public List<string> listPolicyDstAddrRange
        {
            get
            {
                if (_listPolicyDstAddrRange == null)
                {
                    string strAddrName = fwRule.listDstAddr[0];
                    _listPolicyDstAddrRange = natBase._FWAddressCollections.GetRangeFormatAddress(strAddrName);
                }
                return _listPolicyDstAddrRange;
            }

        }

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

        public List<string> listDstRangeOverlap
        {
            get
            {
                if (_listDstRangeOverlap == null)
                {
                    _listDstRangeOverlap = TuningUtil.GetListRangeOverlap(listACLDstAddrRange, listPolicyDstAddrRange, true);
                }
                return _listDstRangeOverlap;
            }
        }

        public List<string> listDstNameOverlap
        {
            get
            {
                if (_listDstNameOverlap == null)
                {
                    if (natACL.DstAddr == "all" || fwRule.listDstAddr.Contains("all"))
                    {
                        _listDstNameOverlap = new List<string>();
                    }
                    else
                    {
                        List<string> listAddrAclDst = natBase._FWAddressCollections.FlatAddress(natACL.DstAddr);
                        List<string> listAddrPolicyDst = natBase._FWAddressCollections.FlatAddress(fwRule.listDstAddr[0]);
                        _listDstNameOverlap = TuningUtil.GetListNameOverlap(listAddrAclDst, listAddrPolicyDst);
                    }
                }
                return _listDstNameOverlap;
            }
        }

        private bool CheckACLAddrOverlap(string strACLNatAddr, string strPolicyAddr, NATTuningBase natBase)
        {
            try
            {
                if (string.IsNullOrEmpty(strACLNatAddr) || strACLNatAddr.Equals("all"))
                {
                    return true;
                }
                if (!string.IsNullOrEmpty(strPolicyAddr))
                {
                    if (strPolicyAddr.Equals("all") || strPolicyAddr.Equals(strACLNatAddr))
                    {
                        return true;
                    }
                    else if (natBase.CheckAddressContent(strACLNatAddr, strPolicyAddr))
                    {
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger
                    .Error("Exception : " + ex.Message);
                throw ex;
            }
            return false;
        }

        private bool CheckACLServiceOverlap(ServiceValueRange ACLService, string strPolicyServ)
        {
            if (string.IsNullOrEmpty(ACLService.strType) || string.IsNullOrEmpty(strPolicyServ))
            {
                return true;
            }

            if (strPolicyServ.Equals("ANY"))
            {
                return true;
            }

            if(ACLService.strType == "icmp")
            {
                return fwRule.listService.Contains("ALL_ICMP");
            }

            if (ACLService.strType.Equals("ip"))
            {
                return true;
            }

            List<ServiceValueRange> listACLSer = new List<ServiceValueRange>();
            listACLSer.Add(ACLService);
            List<ServiceValueRange> listPolicySer = natBase._FWServiceCollections.GetRangeFormatService(strPolicyServ);
            if (listPolicySer.Count == 0 && natBase._FWServiceCollections.DefaultService.ContainsKey(strPolicyServ))
            {
                listPolicySer = natBase._FWServiceCollections.DefaultService[strPolicyServ];
            }
            if (listACLSer.Count > 0 && listPolicySer.Count > 0)
            {
                int nRes = TuningUtil.CheckListServiceOverlap(listACLSer, listPolicySer);
                if (nRes > 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Resolves each NAT zone name. An interface with a mapped name gives that mapped name, a
        /// zone with mapped interfaces gives all of them, and anything else is used as written. It
        /// then reports whether any resolved name appears among the policy interfaces. Example:
        /// zone "Z" mapped to port1 and port2, with policy interfaces [port2], yields [port1,
        /// port2], the overlap is port2, and the result is true. An empty zone list yields false.
        /// </summary>
        private bool CheckInterface(List<string> listNATZone, List<string> listPolicyIntf)
        {
            List<string> listNATIF = new List<string>();
            foreach (string nat_zone in listNATZone)
            {
                if (natBase.IOSNatIF.ContainsKey(nat_zone))
                {
                    if (!string.IsNullOrEmpty(natBase.IOSNatIF[nat_zone].MappedName))
                    {
                        listNATIF.Add(natBase.IOSNatIF[nat_zone].MappedName);
                    }
                    else
                    {
                        listNATIF.Add(nat_zone);
                    }
                }
                else if (natBase.IOSNatZone.ContainsKey(nat_zone))
                {
                    if (natBase.IOSNatZone[nat_zone].listMappedIF != null
                        && natBase.IOSNatZone[nat_zone].listMappedIF.Count > 0)
                    {
                        listNATIF.AddRange(natBase.IOSNatZone[nat_zone].listMappedIF);
                    }
                    else
                    {
                        listNATIF.Add(nat_zone);
                    }
                }
                else
                {
                    listNATIF.Add(nat_zone);
                }
            }
            List<string> listRes1 = TuningUtil.GetListNameOverlap(listNATIF, listPolicyIntf);
            if (listRes1.Count > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Exact source rule: true only when the ACL's source ranges and the policy's first source
        /// ranges are equal lists.
        /// </summary>
        private bool DynamicNat_Policy_1_1()
        {
            // VPN policies skip the interface test and go straight to the address test.
            if (!natBase.IsVPNPolicy(fwRule.strOriginal))
            {
                List<string> listNATIF = natDynamic.Zone;
                List<string> listPolicyIntf = fwRule.listSrcIntf;
                if (false == CheckInterface(listNATIF, listPolicyIntf))
                {
                    return false;
                }
            }

            // A wildcard ACL source never counts as an exact match here. It is only handled by
            // rule 1_5, where the policy must itself be fully open.
            if (natACL.SrcAddr != "all")
            {
                // An ACL name that resolves to no ranges is rejected, so two empty lists never
                // compare as equal.
                if (listACLSrcAddrRange.Count > 0)
                {
                    if (TuningUtil.ListEqual(listACLSrcAddrRange, listPolicySrcAddrRange))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Partial source rule: after the interface test, true when the ACL and the policy share at
        /// least one flattened source address name.
        /// </summary>
        private bool DynamicNat_Policy_1_2()
        {
            if (!natBase.IsVPNPolicy(fwRule.strOriginal))
            {
                List<string> listNATIF = natDynamic.Zone;
                List<string> listPolicyIntf = fwRule.listSrcIntf;
                if (false == CheckInterface(listNATIF, listPolicyIntf))
                {
                    return false;
                }
            }

            if (listSrcNameOverlap.Count > 0)
            {
                return true;
            }

            return false;
        }

        private bool DynamicNat_Policy_1_3()
        {
            if (!natBase.IsVPNPolicy(fwRule.strOriginal))
            {
                List<string> listNATIF = natDynamic.Zone;
                List<string> listPolicyIntf = fwRule.listSrcIntf;
                if (false == CheckInterface(listNATIF, listPolicyIntf))
                {
                    return false;
                }
            }

            if (natACL.SrcAddr.Equals("all"))
            {
                if (natACL.Action.Equals("deny"))
                {
                    if (listDstRangeOverlap.Count > 0)
                    {
                        if (TuningUtil.ListEqual(listDstRangeOverlap, listPolicyDstAddrRange))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Content rule: true when the source overlap equals the ACL's own range list, meaning
        /// every ACL source range appears in the overlap with the policy. It is only tried at
        /// Content merge depth.
        /// </summary>
        private bool DynamicNat_Policy_1_4()
        {
            if (!natBase.IsVPNPolicy(fwRule.strOriginal))
            {
                List<string> listNATIF = natDynamic.Zone;
                List<string> listPolicyIntf = fwRule.listSrcIntf;
                if (false == CheckInterface(listNATIF, listPolicyIntf))
                {
                    return false;
                }
            }
            if (natACL.SrcAddr != "all")
            {
                if (listSrcRangeOverlap.Count > 0)
                {
                    if (TuningUtil.ListEqual(listSrcRangeOverlap, listACLSrcAddrRange))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Open-policy rule: after the interface test, it matches only a policy whose source is
        /// all, destination is all and service is ALL. The ACL's contents are not checked here;
        /// ApplySourceContent_1_5 branches on them.
        /// </summary>
        private bool DynamicNat_Policy_1_5()
        {
            if (!natBase.IsVPNPolicy(fwRule.strOriginal))
            {
                List<string> listNATIF = natDynamic.Zone;
                List<string> listPolicyIntf = fwRule.listSrcIntf;
                if (false == CheckInterface(listNATIF, listPolicyIntf))
                {
                    return false;
                }
            }
            if (fwRule.listSrcAddr.Contains("all")
                && fwRule.listDstAddr.Contains("all")
                && fwRule.listService.Contains("ALL"))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// With merge depth Off it returns false before the job setting is read.
        /// </summary>
        public override bool CheckOverlap()
        {
            try
            {
                if (natMergeDepth == NATMergeDepth.Off)
                {//no merge
                    return false;
                }

                bool allowAnyAny = ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch;
                if (allowAnyAny && fwRule.listSrcAddr.Contains("all"))
                {//user don't want to translate policy to DNAT whose source has all address exactly
                    return false;
                }
                return false;
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger
                    .Error("Exception : " + ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Resolves the NAT's mapped pool into range strings and turns each "start-end" string into
        /// an overload IPPool registered through InsertNatIPPool. Strings that do not split into
        /// exactly two parts on '-' are skipped. Every pool gets the same name, "ippool-" plus the
        /// pool name. The Contains check keeps that name in listPoolName once, so UpdateNATType
        /// with SNATType.IPPool runs only when the name is first added.
        /// </summary>
        public void GenerateIPPool(PolicyOrg natpolicy)
        {
            // Callers may pass a policy whose pool list was never created, so an empty one is made
            // before names are added.
            if (natpolicy.listPoolName == null)
            {
                natpolicy.listPoolName = new List<string>();
            }
            List<string> listAddrRange = natBase._FWAddressCollections.GetRangeFormatAddress(natDynamic.MappedIPPool);
            foreach (string strAddrRange in listAddrRange)
            {
                string[] temp = strAddrRange.Split('-');
                if (temp.Length == 2)
                {
                    IPPool ippool = new IPPool();
                    ippool.Type = "overload";
                    if (temp[0].Equals(temp[1]))
                    {
                        ippool.Name = "ippool-" + natDynamic.MappedIPPool;
                        ippool.StartIP = temp[0];
                        ippool.EndIP = temp[0];
                    }
                    else
                    {
                        ippool.Name = "ippool-" + natDynamic.MappedIPPool;
                        ippool.StartIP = temp[0];
                        ippool.EndIP = temp[1];
                    }
                    natBase.InsertNatIPPool(ippool.Name, ippool);

                    if (natpolicy.listPoolName.Count == 0 || !natpolicy.listPoolName.Contains(ippool.Name))
                    {
                        natpolicy.listPoolName.Add(ippool.Name);
                        natpolicy.UpdateNATType(true, false, SNATType.IPPool);
                    }
                }
            }
        }

        /// <summary>
        /// Applies rule 1_1 by editing fwRule itself, with no clone and no InsertNatPolicy call. It
        /// returns the rule result so that ApplyDynamicNatByRuleSet can stop.
        /// </summary>
        public bool ApplySourceExact_1_1(string package)
        {
            bool bAllowed = DynamicNat_Policy_1_1();
            if (bAllowed)
            {
                // Interface source NAT is switched on only when source NAT is off, so an SNAT type
                // the policy already has is not replaced here. An ippool mapping then adds the
                // pool type through GenerateIPPool.
                if (!fwRule.SourceNATEnable)
                {
                    fwRule.UpdateNATType(true, false, SNATType.Interface);
                }

                if (natDynamic.MappedType == "ippool")
                {
                    GenerateIPPool(fwRule);
                }

                // The generated comment joins the policy comment, the NAT comment and the ACL's
                // own generated comment.
                fwRule.strAutoGenComment = fwRule.strComment + " applied by " + natDynamic.Comment + " " + natACL.AutoGenComment;
            }
            return bAllowed;
        }

        /// <summary>
        /// Applies rule 1_2 by cloning the policy, narrowing the clone's source to the shared
        /// names, and handing the clone to InsertNatPolicy under the original rule name. fwRule
        /// itself is left unchanged.
        /// </summary>
        public bool ApplySourcePartial_1_2(string package)
        {
            bool bAllowed = DynamicNat_Policy_1_2();
            if (bAllowed)
            {
                PolicyOrg natPolicy = new PolicyOrg();
                natPolicy = fwRule.Clone();
                // The clone's source list is the cached listSrcNameOverlap object itself, so any
                // later change to one changes the other.
                natPolicy.listSrcAddr = listSrcNameOverlap;
                // A fresh pool list means the clone carries only pools that GenerateIPPool adds
                // for this NAT.
                natPolicy.listPoolName = new List<string>();
                if (!natPolicy.SourceNATEnable)
                {
                    natPolicy.UpdateNATType(true, false, SNATType.Interface);
                }

                if (natDynamic.MappedType == "ippool")
                {
                    GenerateIPPool(natPolicy);
                }

                natPolicy.strComment = natDynamic.Comment;
                natPolicy.strAutoGenComment = fwRule.strComment + " applied by " + natDynamic.Comment + " " + natACL.AutoGenComment;
                InsertNatPolicy(package, fwRule.strOrigName, natPolicy);
            }
            return bAllowed;
        }

        /// <summary>
        /// Applies rule 1_4. The clone's source interfaces become the NAT's resolved interfaces
        /// (resolved as in CheckInterface), its destination interfaces become the policy's original
        /// source interfaces, and its source becomes the ACL source. Destination and service are
        /// replaced by the ACL values only where the policy had a wildcard; otherwise the policy's
        /// own values are kept.
        /// </summary>
        public bool ApplySourceContent_1_4(string package)
        {
            bool bAllowed = DynamicNat_Policy_1_4();
            if (bAllowed)
            {
                PolicyOrg natPolicy = fwRule.Clone();
                natPolicy.listSrcIntf.Clear();
                List<string> listNatIF = new List<string>();
                foreach (string nat_zone in natDynamic.Zone)
                {
                    if (natBase.IOSNatIF.ContainsKey(nat_zone))
                    {
                        if (!string.IsNullOrEmpty(natBase.IOSNatIF[nat_zone].MappedName))
                        {
                            listNatIF.Add(natBase.IOSNatIF[nat_zone].MappedName);
                        }
                        else
                        {
                            listNatIF.Add(nat_zone);
                        }
                    }
                    else if (natBase.IOSNatZone.ContainsKey(nat_zone))
                    {
                        if (natBase.IOSNatZone[nat_zone].listMappedIF != null
                            && natBase.IOSNatZone[nat_zone].listMappedIF.Count > 0)
                        {
                            listNatIF.AddRange(natBase.IOSNatZone[nat_zone].listMappedIF);
                        }
                        else
                        {
                            listNatIF.Add(nat_zone);
                        }
                    }
                    else
                    {
                        listNatIF.Add(nat_zone);
                    }
                }
                natPolicy.listSrcIntf.AddRange(listNatIF);
                // This assigns the policy's own listSrcIntf object, not a copy.
                natPolicy.listDstIntf = fwRule.listSrcIntf;
                natPolicy.listSrcAddr.Clear();
                natPolicy.listSrcAddr.Add(natACL.SrcAddr);

                if (natPolicy.listDstAddr.Contains("all"))
                {
                    natPolicy.listDstAddr.Clear();
                    natPolicy.listDstAddr.Add(natACL.DstAddr);
                }

                if (natPolicy.listService.Contains("ALL"))
                {
                    natPolicy.listService.Clear();
                    natPolicy.listService.Add(natACL.Service);
                }

                if (!natPolicy.SourceNATEnable)
                {
                    natPolicy.UpdateNATType(true, false, SNATType.Interface);
                }

                if (natDynamic.MappedType == "ippool")
                {
                    GenerateIPPool(natPolicy);
                }

                natPolicy.strAutoGenComment = natPolicy.strComment + " applied by " + natDynamic.Comment + " " + natACL.AutoGenComment;
                InsertNatPolicy(package, fwRule.strOrigName, natPolicy);
            }
            return bAllowed;
        }

        /// <summary>
        /// Applies rule 1_5. When both ACL addresses are "all", fwRule is edited in place as in
        /// 1_1. Otherwise a clone takes the ACL's source, destination and service, and it is
        /// inserted through InsertNatPolicy.
        /// </summary>
        public bool ApplySourceContent_1_5(string package)
        {
            bool bAllowed = DynamicNat_Policy_1_5();
            if (bAllowed)
            {
                if (natACL.SrcAddr.Equals("all") && (natACL.DstAddr.Equals("all")))
                {//trivial merge
                    if (!fwRule.SourceNATEnable)
                    {
                        fwRule.UpdateNATType(true, false, SNATType.Interface);
                    }

                    if(natDynamic.MappedType == "ippool")
                    {
                        GenerateIPPool(fwRule);
                    }
                    fwRule.strAutoGenComment = fwRule.strComment + " applied by " + natDynamic.Comment + " " + natACL.AutoGenComment;
                }
                else
                {//less trivial merge
                    PolicyOrg natPolicy = fwRule.Clone();
                    // For interface-mapped NAT, the egress interface becomes the mapped name of
                    // the translating interface, or its own name when it has no mapped name.
                    if(natDynamic.MappedType == "interface" && natBase.IOSNatIF.ContainsKey(natDynamic.MappedIF))
                    {
                        //Remap outgoing interface
                        natPolicy.listDstIntf.Clear();
                        natPolicy.listDstIntf.Add(string.IsNullOrEmpty(natBase.IOSNatIF[natDynamic.MappedIF].MappedName)
                            ? natDynamic.MappedIF
                            : natBase.IOSNatIF[natDynamic.MappedIF].MappedName);
                    }
                    
                    // Because rule 1_5 matched only a policy open on source, destination and
                    // service, the ACL values replace those wildcards outright.
                    natPolicy.listSrcAddr.Clear();
                    natPolicy.listSrcAddr.Add(natACL.SrcAddr);

                    natPolicy.listDstAddr.Clear();
                    natPolicy.listDstAddr.Add(natACL.DstAddr);

                    natPolicy.listService.Clear();
                    natPolicy.listService.Add(natACL.Service);

                    if (!natPolicy.SourceNATEnable)
                    {
                        natPolicy.UpdateNATType(true, false, SNATType.Interface);
                    }

                    if (natDynamic.MappedType == "ippool")
                    {
                        GenerateIPPool(natPolicy);
                    }

                    natPolicy.strAutoGenComment = natPolicy.strComment + " applied by " + natDynamic.Comment + " " + natACL.AutoGenComment;
                    InsertNatPolicy(package, fwRule.strOrigName, natPolicy);
                }
            }
            return bAllowed;
        }

        /// <summary>
        /// Tries the rules in a fixed order: 1_1, then 1_2, then, at Content depth only, 1_4 and
        /// then 1_5. It returns as soon as one reports a match. Rules 1_1 and the trivial branch of
        /// 1_5 change fwRule and call no InsertNatPolicy. The inherited listNatPolicy is returned
        /// whether or not any rule matched.
        /// </summary>
        public List<PolicyOrg> ApplyDynamicNatByRuleSet(string package)
        {
            try
            {
                bool bAllowed = ApplySourceExact_1_1(package);
                if (bAllowed)
                {
                    return this.listNatPolicy;
                }

                bAllowed = ApplySourcePartial_1_2(package);
                if (bAllowed)
                {
                    return this.listNatPolicy;
                }

                if (natMergeDepth == NATMergeDepth.Content)
                {
                    bAllowed = ApplySourceContent_1_4(package);
                    if (bAllowed)
                    {
                        return this.listNatPolicy;
                    }

                    bAllowed = ApplySourceContent_1_5(package);
                    if (bAllowed)
                    {
                        return this.listNatPolicy;
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are logged with their message and rethrown, so the caller still sees
                // the exception.
                ConverterManager.Instance.CurrentLogger
                    .Error("Exception : " + ex.Message);
                throw ex;
            }
            return this.listNatPolicy;
        }
    }
}
