/*
 * Decides whether a firewall policy can take on a Cisco ASA twice static NAT whose source is
 * translated through central NAT, and rewrites the policy when it can. Group 1 checks the forward
 * direction: the policy's source is matched against the NAT real source on the real interface.
 * Group 2 checks the reverse direction: traffic arriving on the mapped interface is matched when
 * its destination is the NAT real source. Each group tries exact names, then name overlap, then,
 * at Content depth only, address content. CheckOverlap only tests. ApplyTwiceNatByRuleSet runs the
 * same order and applies the first match, either editing fwRule in place or inserting a narrowed
 * clone; group 2 also creates a VIP.
 */
using DalneTec.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DalneTec.Model.Tuning
{
    /// <summary>
    /// twice nat applied through central nat
    /// source static network
    /// </summary>
    public class ASATwiceNatCentralSourceStaticNetworkHelper : ASATwiceNatHelper
    {
        public ASATwiceNatCentralSourceStaticNetworkHelper(CiscoASATwiceNat nat, PolicyOrg policy, NATTuningBase Base) : base(nat, policy, Base)
        {
            // The depth comes from the TwiceStaticNat entry of the shared per-type table. It
            // decides which of the checks below CheckOverlap and ApplyTwiceNatByRuleSet may try.
            natMergeDepth = natBase.ASANatMergeDepth[CiscoASANATType.TwiceStaticNat];
        }
        /// <summary>
        /// Exact forward match. The policy must enter on the NAT real interface and list exactly
        /// one source, equal to the NAT real source. When the NAT has a real destination, the
        /// policy must list exactly one destination equal to it; an empty NAT destination leaves
        /// the destination unchecked. The policy's first service must overlap the NAT real
        /// destination service. listService must hold at least one entry, since index 0 is read
        /// unconditionally here and in every forward check.
        /// </summary>
        private bool TwiceNat_Policy_1_1()
        {
            bool bCheckSrcIntf = natTwice.CheckSrcIntfMatch(this.fwRule, natTwice.RealIF, natBase);
            bool bCheckSrcAddr = (this.fwRule.listSrcAddr.Count == 1) && this.fwRule.listSrcAddr.Contains(natTwice.SrcRealAddr);
            bool bCheckDstAddr = true;
            if (!string.IsNullOrEmpty(natTwice.DstRealAddr))
            {
                bCheckDstAddr = (this.fwRule.listDstAddr.Count == 1) && this.fwRule.listDstAddr.Contains(natTwice.DstRealAddr);
            }
            bool bCheckService = CheckServiceOverlap(natTwice.DstRealServ, this.fwRule.listService[0]);
            if (bCheckSrcIntf && bCheckSrcAddr && bCheckDstAddr && bCheckService)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Name-level forward match. The interface and service tests are the same as in the exact
        /// check, but addresses pass when CheckAddressName accepts the NAT name against the policy
        /// lists, so lists with several entries can qualify.
        /// </summary>
        private bool TwiceNat_Policy_1_2()
        {
            bool bCheckSrcIntf = natTwice.CheckSrcIntfMatch(this.fwRule, natTwice.RealIF, natBase);
            bool bCheckSrcAddr = CheckAddressName(natTwice.SrcRealAddr, this.fwRule.listSrcAddr);
            bool bCheckDstAddr = true;
            if (!string.IsNullOrEmpty(natTwice.DstRealAddr))
            {
                bCheckDstAddr = CheckAddressName(natTwice.DstRealAddr, this.fwRule.listDstAddr);
            }
            bool bCheckService = CheckServiceOverlap(natTwice.DstRealServ, this.fwRule.listService[0]);
            if (bCheckSrcIntf && bCheckSrcAddr && bCheckDstAddr && bCheckService)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Content-level forward match. The NAT real source must cover all policy sources by
        /// address range (see NatAddrContainsPolicyAddr), and the same applies to the destination
        /// when the NAT has one.
        /// </summary>
        private bool TwiceNat_Policy_1_3()
        {
            // Under restricted address matching, a policy whose source includes "all" is rejected
            // before any other test runs.
            bool bRestrictedAddressMatch = ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch;
            if (bRestrictedAddressMatch && this.fwRule.listSrcAddr.Contains("all"))
            {
                return false;
            }
            bool bCheckSrcIntf = natTwice.CheckSrcIntfMatch(this.fwRule, natTwice.RealIF, natBase);
            bool bCheckSrcAddr = NatAddrContainsPolicyAddr(natTwice.SrcRealAddr, this.fwRule.listSrcAddr);
            bool bCheckDstAddr = true;
            if (!string.IsNullOrEmpty(natTwice.DstRealAddr))
            {
                bCheckDstAddr = NatAddrContainsPolicyAddr(natTwice.DstRealAddr, this.fwRule.listDstAddr);
            }
            bool bCheckService = CheckServiceOverlap(natTwice.DstRealServ, this.fwRule.listService[0]);
            if (bCheckSrcIntf && bCheckSrcAddr && bCheckDstAddr && bCheckService)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Second content-level forward test. A policy "all" on either side is accepted outright;
        /// otherwise CheckAddressContent decides. The restricted flag still rejects "all" in the
        /// source first.
        /// </summary>
        private bool TwiceNat_Policy_1_4()
        {
            bool bRestrictedAddressMatch = ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch;
            if (bRestrictedAddressMatch && this.fwRule.listSrcAddr.Contains("all"))
            {
                return false;
            }
            bool bCheckSrcIntf = natTwice.CheckSrcIntfMatch(this.fwRule, natTwice.RealIF, natBase);
            bool bCheckSrcAddr = this.fwRule.listSrcAddr.Contains("all") || CheckAddressContent(natTwice.SrcRealAddr, this.fwRule.listSrcAddr);
            bool bCheckDstAddr = true;
            if (!string.IsNullOrEmpty(natTwice.DstRealAddr))
            {
                bCheckDstAddr = this.fwRule.listDstAddr.Contains("all") || CheckAddressContent(natTwice.DstRealAddr, this.fwRule.listDstAddr);
            }
            bool bCheckService = CheckServiceOverlap(natTwice.DstRealServ, this.fwRule.listService[0]);
            if (bCheckSrcIntf && bCheckSrcAddr && bCheckDstAddr && bCheckService)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Exact reverse match. The policy must enter on the mapped interface and list exactly one
        /// destination, equal to the NAT real source. When the NAT has a real destination, the
        /// policy must list exactly one source, equal to that destination. No service overlap is
        /// tested in any reverse check.
        /// </summary>
        private bool TwiceNat_Policy_2_1()
        {
            // Reverse merging attaches a VIP built from the mapped address (GenerateVIP), and each
            // reverse check refuses an interface-type source mapping.
            if (natTwice.SrcMappedType == "interface")
            {
                return false;
            }
            bool bCheckSrcIntf = natTwice.CheckSrcIntfMatch(this.fwRule, natTwice.MappedIF, natBase);
            bool bCheckDstAddr = (this.fwRule.listDstAddr.Count == 1) && this.fwRule.listDstAddr.Contains(natTwice.SrcRealAddr);
            bool bCheckSrcAddr = true;
            if (!string.IsNullOrEmpty(natTwice.DstRealAddr))
            {
                bCheckSrcAddr = (this.fwRule.listSrcAddr.Count == 1) && this.fwRule.listSrcAddr.Contains(natTwice.DstRealAddr);
            }
            if (bCheckSrcIntf && bCheckSrcAddr && bCheckDstAddr)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Name-level reverse match using CheckAddressName on swapped sides: the policy destination
        /// is checked against the NAT real source, and the policy source against the NAT real
        /// destination.
        /// </summary>
        private bool TwiceNat_Policy_2_2()
        {
            if (natTwice.SrcMappedType == "interface")
            {
                return false;
            }
            bool bCheckSrcIntf = natTwice.CheckSrcIntfMatch(this.fwRule, natTwice.MappedIF, natBase);
            bool bCheckDstAddr = CheckAddressName(natTwice.SrcRealAddr, this.fwRule.listDstAddr);
            bool bCheckSrcAddr = true;
            if (!string.IsNullOrEmpty(natTwice.DstRealAddr))
            {
                bCheckSrcAddr = CheckAddressName(natTwice.DstRealAddr, this.fwRule.listSrcAddr);
            }
            if (bCheckSrcIntf && bCheckSrcAddr && bCheckDstAddr)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Content-level reverse match by range containment. Restricted mode rejects a policy whose
        /// destination includes "all", because that is the side compared with the NAT real source
        /// here.
        /// </summary>
        private bool TwiceNat_Policy_2_3()
        {
            bool bRestrictedAddressMatch = ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch;
            if (bRestrictedAddressMatch && this.fwRule.listDstAddr.Contains("all"))
            {
                return false;
            }
            if (natTwice.SrcMappedType == "interface")
            {
                return false;
            }
            bool bCheckSrcIntf = natTwice.CheckSrcIntfMatch(this.fwRule, natTwice.MappedIF, natBase);
            bool bCheckDstAddr = NatAddrContainsPolicyAddr(natTwice.SrcRealAddr, this.fwRule.listDstAddr);
            bool bCheckSrcAddr = true;
            if (!string.IsNullOrEmpty(natTwice.DstRealAddr))
            {
                bCheckSrcAddr = NatAddrContainsPolicyAddr(natTwice.DstRealAddr, this.fwRule.listSrcAddr);
            }
            if (bCheckSrcIntf && bCheckSrcAddr && bCheckDstAddr)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Second content-level reverse test using CheckAddressContent. Unlike 1_4, it has no "all"
        /// shortcut, so it passes only when CheckAddressContent does.
        /// </summary>
        private bool TwiceNat_Policy_2_4()
        {
            bool bRestrictedAddressMatch = ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch;
            if (bRestrictedAddressMatch && this.fwRule.listDstAddr.Contains("all"))
            {
                return false;
            }
            if (natTwice.SrcMappedType == "interface")
            {
                return false;
            }
            bool bCheckSrcIntf = natTwice.CheckSrcIntfMatch(this.fwRule, natTwice.MappedIF, natBase);
            bool bCheckDstAddr = CheckAddressContent(natTwice.SrcRealAddr, this.fwRule.listDstAddr);
            bool bCheckSrcAddr = true;
            if (!string.IsNullOrEmpty(natTwice.DstRealAddr))
            {
                bCheckSrcAddr = CheckAddressContent(natTwice.DstRealAddr, this.fwRule.listSrcAddr);
            }
            if (bCheckSrcIntf && bCheckSrcAddr && bCheckDstAddr)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// check whether the nat address range covers all of the policy addresses
        /// </summary>
        /// <param name="NatAddr"></param>
        /// <param name="PolicyAddr"></param>
        /// <returns></returns>
        public bool NatAddrContainsPolicyAddr(string NatAddr, List<string> PolicyAddr)
        {
            // A policy "all" entry is never treated as contained in a NAT address.
            if (PolicyAddr.Contains("all"))
            {
                return false;
            }
            // Both sides are expanded into range strings, with all policy entries pooled into one
            // list.
            List<string> listNatRange = natBase._FWAddressCollections.GetRangeFormatAddress(NatAddr);
            List<string> listPolicyRange = new List<string>();
            foreach (string addr in PolicyAddr)
            {
                List<string> listRange = natBase._FWAddressCollections.GetRangeFormatAddress(addr);
                listPolicyRange.AddRange(listRange);
            }
            // If either expansion is empty, the answer is false. Otherwise the result is true only
            // when TuningUtil.ListEqual finds the overlap identical to the pooled policy ranges.
            if ((listNatRange.Count > 0) && (listPolicyRange.Count > 0))
            {
                List<string> listOverlap = TuningUtil.GetListRangeOverlap(listNatRange, listPolicyRange, true);
                return TuningUtil.ListEqual(listOverlap, listPolicyRange);
            }
            return false;
        }
        /// <summary>
        /// Tests without changing anything. Any depth other than Name or Content, Off included,
        /// returns false. The exact and name checks for both directions run first, and the four
        /// content checks are added only at Content depth. The first check that passes ends the
        /// search.
        /// </summary>
        public override bool CheckOverlap()
        {
            if (natMergeDepth == NATMergeDepth.Off)
            {
                return false;
            }
            else if ((natMergeDepth == NATMergeDepth.Name) || (natMergeDepth == NATMergeDepth.Content))
            {
                bool result = TwiceNat_Policy_1_1();
                if (result)
                {
                    return result;
                }
                /* Name */
                result = TwiceNat_Policy_1_2();
                if (result)
                {
                    return result;
                }
                result = TwiceNat_Policy_2_1();
                if (result)
                {
                    return result;
                }
                result = TwiceNat_Policy_2_2();
                if (result)
                {
                    return result;
                }
                /* Content */
                if (natMergeDepth == NATMergeDepth.Content)
                {
                    result = TwiceNat_Policy_1_3();
                    if (result)
                    {
                        return result;
                    }
                    result = TwiceNat_Policy_1_4();
                    if (result)
                    {
                        return result;
                    }
                    result = TwiceNat_Policy_2_3();
                    if (result)
                    {
                        return result;
                    }
                    result = TwiceNat_Policy_2_4();
                    if (result)
                    {
                        return result;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// The central NAT item is generated on first use and cached on natTwice, so every rule
        /// merged against this NAT reuses the same generated objects. Its pool, original-address
        /// and destination-address names are appended to the rule's implied objects, creating that
        /// list if it is null.
        /// </summary>
        private void AddCentralNatObjects(PolicyOrg rule)
        {
            if (natTwice.CentralNatItem == null)
            {
                natTwice.CentralNatItem = natTwice.GenerateCentralNat(natBase);
            }
            if (rule.listImpliedObject == null)
            {
                rule.listImpliedObject = new List<string>();
            }
            rule.listImpliedObject.AddRange(natTwice.CentralNatItem.NATIPPool);
            rule.listImpliedObject.AddRange(natTwice.CentralNatItem.OrigAddr);
            rule.listImpliedObject.AddRange(natTwice.CentralNatItem.DstAddr);
        }
        /// <summary>
        /// Appends one VIP name to the rule's implied objects, creating the list if it is null.
        /// </summary>
        private void AddImpliedVIP(PolicyOrg rule, string vipName)
        {
            if (rule.listImpliedObject == null)
            {
                rule.listImpliedObject = new List<string>();
            }
            rule.listImpliedObject.Add(vipName);
        }
        /// <summary>
        /// Exact forward apply. The whole policy matches, so fwRule itself is rewritten instead of
        /// cloned. Interfaces are merged from real to mapped, central NAT objects are attached, the
        /// NAT type is set with SNATType.Interface, the NAT real destination service is merged in,
        /// and a comment naming the NAT is generated. If the exact check fails, it returns false
        /// with no changes.
        /// </summary>
        public bool ApplySourceExactly_1_1(string package)
        {
            bool result = TwiceNat_Policy_1_1();
            if (!result)
            {
                return result;
            }
            this.MergeInterface(fwRule, natTwice.RealIF, natTwice.MappedIF);
            AddCentralNatObjects(fwRule);
            fwRule.UpdateNATType(true, false, SNATType.Interface);
            this.MergeService(fwRule, natTwice.DstRealServ);
            fwRule.strAutoGenComment = this.fwRule.strComment + " applied by " + natTwice.Comment;
            return true;
        }
        /// <summary>
        /// Name-level forward apply. A clone carries the NAT and is inserted through
        /// InsertNatPolicy under the original's name, while fwRule itself stays unchanged.
        /// </summary>
        public bool ApplySourceExactly_1_2(string package)
        {
            bool result = TwiceNat_Policy_1_2();
            if (!result)
            {
                return result;
            }
            PolicyOrg new_fwRule = this.fwRule.Clone();
            this.MergeInterface(new_fwRule, natTwice.RealIF, natTwice.MappedIF);
            // The source list is replaced by the names shared between the NAT real source and the
            // policy's source entry that matches it by name.
            new_fwRule.listSrcAddr = this.GetOverlapAddressName(natTwice.SrcRealAddr, new_fwRule.listSrcAddr.Find(s => CheckAddressName(natTwice.SrcRealAddr, new List<string>() { s })));
            if (!string.IsNullOrEmpty(natTwice.DstRealAddr))
            {
                // The destination is narrowed against the policy's first destination entry only.
                new_fwRule.listDstAddr = this.GetOverlapAddressName(natTwice.DstRealAddr, new_fwRule.listDstAddr[0]);
            }
            AddCentralNatObjects(new_fwRule);
            new_fwRule.UpdateNATType(true, false, SNATType.Interface);
            this.MergeService(new_fwRule, natTwice.DstRealServ);
            new_fwRule.strAutoGenComment = this.fwRule.strComment + " applied by " + natTwice.Comment;
            this.InsertNatPolicy(package, fwRule.strOrigName, new_fwRule);
            return true;
        }
        /// <summary>
        /// Content-level forward apply. Its check proves the NAT covers every policy address, so,
        /// as in 1_1, fwRule is rewritten in place.
        /// </summary>
        public bool ApplySourceContent_1_3(string package)
        {
            bool result = TwiceNat_Policy_1_3();
            if (!result)
            {
                return result;
            }
            this.MergeInterface(fwRule, natTwice.RealIF, natTwice.MappedIF);
            AddCentralNatObjects(fwRule);
            fwRule.UpdateNATType(true, false, SNATType.Interface);
            this.MergeService(fwRule, natTwice.DstRealServ);
            fwRule.strAutoGenComment = this.fwRule.strComment + " applied by " + natTwice.Comment;
            return true;
        }
        /// <summary>
        /// Content-level forward apply on a clone. CalculateAddress derives the new source, and the
        /// new destination when the NAT has one, from the NAT address and the policy's list.
        /// </summary>
        public bool ApplySourceContent_1_4(string package)
        {
            bool result = TwiceNat_Policy_1_4();
            if (!result)
            {
                return result;
            }
            PolicyOrg new_fwRule = this.fwRule.Clone();
            this.MergeInterface(new_fwRule, natTwice.RealIF, natTwice.MappedIF);
            new_fwRule.listSrcAddr = this.CalculateAddress(natTwice.SrcRealAddr, new_fwRule.listSrcAddr);
            if (!string.IsNullOrEmpty(natTwice.DstRealAddr))
            {
                new_fwRule.listDstAddr = this.CalculateAddress(natTwice.DstRealAddr, new_fwRule.listDstAddr);
            }
            AddCentralNatObjects(new_fwRule);
            new_fwRule.UpdateNATType(true, false, SNATType.Interface);
            this.MergeService(new_fwRule, natTwice.DstRealServ);
            new_fwRule.strAutoGenComment = this.fwRule.strComment + " applied by " + natTwice.Comment;
            this.InsertNatPolicy(package, fwRule.strOrigName, new_fwRule);
            return true;
        }
        /// <summary>
        /// generate the virtual ip for the reverse direction of the source static nat
        /// </summary>
        /// <returns>name of the virtual ip</returns>
        public string GenerateVIP()
        {
            try
            {
                // Only the first range of the real source and of the mapped address is used. The
                // mapped range must contain '-' because its second part is read below. An empty
                // list or a mapped range without '-' throws; the exception is logged and rethrown.
                List<string> listRealRange = natBase._FWAddressCollections.GetRangeFormatAddress(natTwice.SrcRealAddr);
                List<string> listMappedRange = natTwice.GetMappedAddrRange(natTwice.SrcMappedAddr, natTwice.SrcMappedType, natBase);
                string[] mappedIPs = listMappedRange[0].Split(new char[] { '-' });
                string[] realIPs = listRealRange[0].Split(new char[] { '-' });
                // A start that is not a valid IP stays 0, so two non-IP starts compare equal and
                // take the early return below.
                uint mappedStart = 0;
                if (TuningUtil.IsIPAddress(mappedIPs[0]))
                {
                    mappedStart = TuningUtil.IP2Int(mappedIPs[0]);
                }
                uint realStart = 0;
                if (TuningUtil.IsIPAddress(realIPs[0]))
                {
                    realStart = TuningUtil.IP2Int(realIPs[0]);
                }
                // Equal starts mean the real and mapped ranges begin at the same address. In that
                // case no VIP is built, and the mapped address name is returned for the caller to
                // attach.
                if (realStart == mappedStart)
                {
                    return natTwice.SrcMappedAddr;
                }
                VIP vip = new VIP();
                // The name is derived from the mapping. A mapped range A-B with destination mapped
                // service S gives "vip-A_B_S"; a single host A-A with no service gives "vip-A".
                vip.Name = "vip-" + mappedIPs[0];
                if (mappedIPs[0] != mappedIPs[1])
                {
                    vip.Name = vip.Name + "_" + mappedIPs[1];
                }
                if (!string.IsNullOrEmpty(natTwice.DstMappedServ))
                {
                    vip.Name = vip.Name + "_" + natTwice.DstMappedServ;
                }
                // When CheckPKConstrain returns false for the derived name, that name is returned
                // without filling in or inserting a new VIP.
                if (!natBase._FWAddressCollections.VIPC.CheckPKConstrain(vip.Name))
                {
                    return vip.Name;
                }
                // The external side takes the whole mapped range, while the internal side takes
                // only the real start.
                vip.ExtIPStart = mappedIPs[0];
                vip.ExtIPEnd = mappedIPs[1];
                vip.MappedIPStart = realIPs[0];
                Dictionary<string, ASANatIF> dictNatIF = natBase.ASANatIF;
                // The external interface is set only when the base's interface table has an entry
                // for the mapped interface; otherwise it stays unset.
                if ((dictNatIF != null) && dictNatIF.ContainsKey(natTwice.MappedIF))
                {
                    vip.ExtInterface = dictNatIF[natTwice.MappedIF].MappedName;
                }
                // Port forwarding is set only when both destination services exist and their first
                // ranges share a protocol type.
                if (!string.IsNullOrEmpty(natTwice.DstRealServ) && !string.IsNullOrEmpty(natTwice.DstMappedServ))
                {
                    List<ServiceValueRange> listRealServ = natBase._FWServiceCollections.GetRangeFormatService(natTwice.DstRealServ);
                    List<ServiceValueRange> listMappedServ = natBase._FWServiceCollections.GetRangeFormatService(natTwice.DstMappedServ);
                    if (listRealServ[0].strType == listMappedServ[0].strType)
                    {
                        string[] extPorts = listMappedServ[0].strDstPortRange.Split(new char[] { '-' });
                        string[] mappedPorts = listRealServ[0].strDstPortRange.Split(new char[] { '-' });
                        // When both destination port ranges span the full port space (0-65535 or
                        // 1-65535), the source port ranges are used instead. Whichever ranges are
                        // chosen must contain '-', since both halves are read.
                        if ((listMappedServ[0].strDstPortRange == "0-65535") || (listMappedServ[0].strDstPortRange == "1-65535"))
                        {
                            if ((listRealServ[0].strDstPortRange == "0-65535") || (listRealServ[0].strDstPortRange == "1-65535"))
                            {
                                extPorts = listMappedServ[0].strSrcPortRange.Split(new char[] { '-' });
                                mappedPorts = listRealServ[0].strSrcPortRange.Split(new char[] { '-' });
                            }
                        }
                        vip.Protocol = listRealServ[0].strType;
                        vip.ExtPortStart = extPorts[0];
                        vip.ExtPortEnd = extPorts[1];
                        vip.MappedPortStart = mappedPorts[0];
                        vip.MappedPortEnd = mappedPorts[1];
                        vip.PortForward = "enable";
                    }
                }
                // The VIP is registered in the base under its name before the name is returned.
                natBase.InsertNatVIP(vip.Name, vip);
                return vip.Name;
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + ex.Message);
                throw ex;
            }
        }
        /// <summary>
        /// Exact reverse apply on fwRule itself. Interfaces are merged from mapped to real, and the
        /// VIP (or the mapped address when the starts are equal) is attached as an implied object.
        /// The destination list is replaced by the NAT real source alone.
        /// </summary>
        public bool ApplySourceExact_2_1(string package)
        {
            bool result = TwiceNat_Policy_2_1();
            if (!result)
            {
                return result;
            }
            this.MergeInterface(fwRule, natTwice.MappedIF, natTwice.RealIF);
            string vipName = GenerateVIP();
            AddImpliedVIP(fwRule, vipName);
            fwRule.listDstAddr.Clear();
            fwRule.listDstAddr.Add(natTwice.SrcRealAddr);
            fwRule.strAutoGenComment = this.fwRule.strComment + " applied by " + natTwice.Comment;
            return true;
        }
        /// <summary>
        /// Name-level reverse apply on a clone. When the NAT has a real destination, the source
        /// becomes the name overlap with the policy's first source entry. The clone is inserted
        /// through InsertNatPolicy, and fwRule stays as it was.
        /// </summary>
        public bool ApplySourceExact_2_2(string package)
        {
            bool result = TwiceNat_Policy_2_2();
            if (!result)
            {
                return result;
            }
            PolicyOrg new_fwRule = this.fwRule.Clone();
            this.MergeInterface(new_fwRule, natTwice.MappedIF, natTwice.RealIF);
            if (!string.IsNullOrEmpty(natTwice.DstRealAddr))
            {
                new_fwRule.listSrcAddr = this.GetOverlapAddressName(natTwice.DstRealAddr, new_fwRule.listSrcAddr[0]);
            }
            string vipName = GenerateVIP();
            AddImpliedVIP(new_fwRule, vipName);
            new_fwRule.listDstAddr.Clear();
            new_fwRule.listDstAddr.Add(natTwice.SrcRealAddr);
            new_fwRule.strAutoGenComment = this.fwRule.strComment + " applied by " + natTwice.Comment;
            this.InsertNatPolicy(package, fwRule.strOrigName, new_fwRule);
            return true;
        }
        /// <summary>
        /// Content-level reverse apply in place. It repeats the 2_1 rewrite once range containment
        /// has been shown.
        /// </summary>
        public bool ApplySourceContent_2_3(string package)
        {
            bool result = TwiceNat_Policy_2_3();
            if (!result)
            {
                return result;
            }
            this.MergeInterface(fwRule, natTwice.MappedIF, natTwice.RealIF);
            string vipName = GenerateVIP();
            AddImpliedVIP(fwRule, vipName);
            fwRule.listDstAddr.Clear();
            fwRule.listDstAddr.Add(natTwice.SrcRealAddr);
            fwRule.strAutoGenComment = this.fwRule.strComment + " applied by " + natTwice.Comment;
            return true;
        }
        /// <summary>
        /// Content-level reverse apply on a clone. When the NAT has a real destination,
        /// CalculateAddress narrows the source against it.
        /// </summary>
        public bool ApplySourceContent_2_4(string package)
        {
            bool result = TwiceNat_Policy_2_4();
            if (!result)
            {
                return result;
            }
            PolicyOrg new_fwRule = this.fwRule.Clone();
            this.MergeInterface(new_fwRule, natTwice.MappedIF, natTwice.RealIF);
            if (!string.IsNullOrEmpty(natTwice.DstRealAddr))
            {
                new_fwRule.listSrcAddr = this.CalculateAddress(natTwice.DstRealAddr, new_fwRule.listSrcAddr);
            }
            string vipName = GenerateVIP();
            AddImpliedVIP(new_fwRule, vipName);
            new_fwRule.listDstAddr.Clear();
            new_fwRule.listDstAddr.Add(natTwice.SrcRealAddr);
            new_fwRule.strAutoGenComment = this.fwRule.strComment + " applied by " + natTwice.Comment;
            this.InsertNatPolicy(package, fwRule.strOrigName, new_fwRule);
            return true;
        }
        /// <summary>
        /// apply twice nat by predesigned policy
        /// </summary>
        /// <param name="package"></param>
        /// <returns></returns>
        public List<PolicyOrg> ApplyTwiceNatByRuleSet(string package)
        {
            try
            {
                // Runs the appliers in CheckOverlap's order and stops at the first that succeeds.
                // Each applier re-runs its own check, so a failed check changes nothing. Only
                // Content is tested here, so the exact and name appliers run at any depth, Off
                // included. The in-place appliers call no InsertNatPolicy, so for them the change
                // lives in fwRule, not in the returned list.
                bool result = this.ApplySourceExactly_1_1(package);
                if (result)
                {
                    return this.listNatPolicy;
                }
                result = this.ApplySourceExactly_1_2(package);
                if (result)
                {
                    return this.listNatPolicy;
                }
                result = this.ApplySourceExact_2_1(package);
                if (result)
                {
                    return this.listNatPolicy;
                }
                result = this.ApplySourceExact_2_2(package);
                if (result)
                {
                    return this.listNatPolicy;
                }
                /* Content */
                if (natMergeDepth == NATMergeDepth.Content)
                {
                    result = this.ApplySourceContent_1_3(package);
                    if (result)
                    {
                        return this.listNatPolicy;
                    }
                    result = this.ApplySourceContent_1_4(package);
                    if (result)
                    {
                        return this.listNatPolicy;
                    }
                    result = this.ApplySourceContent_2_3(package);
                    if (result)
                    {
                        return this.listNatPolicy;
                    }
                    result = this.ApplySourceContent_2_4(package);
                    if (result)
                    {
                        return this.listNatPolicy;
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions, including those from GenerateVIP, are logged and then rethrown to
                // the caller.
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + ex.Message);
                throw ex;
            }
            // Reached when no applier matched, so nothing was changed or inserted.
            return this.listNatPolicy;
        }
    }
}
