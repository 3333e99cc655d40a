/*
 * Applies an ASA twice NAT with a static destination translation to one firewall rule. Three match
 * tests of increasing looseness are used: exact single-object equality (1_1), address-name
 * matching (1_2) and address-content matching with "all" accepted (1_3). CheckOverlap tries them
 * in that order, with the content test only at Content depth. ApplyTwiceNatByRuleSet runs the
 * matching Apply methods in the same order and stops at the first that fits. 1_1 edits fwRule in
 * place. 1_2 and 1_3 clone the rule, narrow it and insert the clone into the package's NAT
 * policies, while GenerateVIP registers the VIP whose name is recorded on the original rule's
 * implied objects.
 */
using System;
using System.Collections.Generic;
using DalneTec.Utils;

namespace DalneTec.Model.Tuning
{
    class ASATwiceNatCentralDestinationStaticHelper : ASATwiceNatHelper
    {
        public ASATwiceNatCentralDestinationStaticHelper(CiscoASATwiceNat nat, PolicyOrg policy, NATTuningBase Base)
            : base(nat, policy, Base)
        {
            // The depth for twice static NAT selects which match tests CheckOverlap and
            // ApplyTwiceNatByRuleSet may use.
            this.natMergeDepth = natBase.ASANatMergeDepth[CiscoASANATType.TwiceStaticNat];
        }

        /// <summary>
        /// Exact match: the source interface fits RealIF, the rule has exactly one source equal to
        /// SrcRealAddr and one destination equal to DstMappedAddr, and the first service overlaps
        /// DstRealServ. The rule must hold at least one service, because listService[0] is read
        /// unconditionally.
        /// </summary>
        private bool TwiceNat_Policy_1_1()
        {
            bool bSrcIntf = natTwice.CheckSrcIntfMatch(this.fwRule, this.natTwice.RealIF, this.natBase);
            bool bSrcAddr = (this.fwRule.listSrcAddr.Count == 1 && this.fwRule.listSrcAddr.Contains(this.natTwice.SrcRealAddr));
            bool bDstAddr = (this.fwRule.listDstAddr.Count == 1 && this.fwRule.listDstAddr.Contains(this.natTwice.DstMappedAddr));
            bool bSrvAddr = CheckServiceOverlap(this.natTwice.DstRealServ, this.fwRule.listService[0]);
            if (bSrcIntf && bSrcAddr && bDstAddr && bSrvAddr)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Like 1_1, but addresses are tested by CheckAddressName against the whole source and
        /// destination lists, so rules with several objects can match.
        /// </summary>
        private bool TwiceNat_Policy_1_2()
        {
            bool bSrcIntf = natTwice.CheckSrcIntfMatch(this.fwRule, this.natTwice.RealIF, this.natBase);
            bool bSrcAddr = this.CheckAddressName(natTwice.SrcRealAddr, this.fwRule.listSrcAddr);
            bool bDstAddr = this.CheckAddressName(natTwice.DstMappedAddr, this.fwRule.listDstAddr);
            bool bSrvAddr = CheckServiceOverlap(this.natTwice.DstRealServ, this.fwRule.listService[0]);
            if (bSrcIntf && bSrcAddr && bDstAddr && bSrvAddr)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Loosest test: "all" on either side matches outright, otherwise CheckAddressContent
        /// compares the address contents.
        /// </summary>
        private bool TwiceNat_Policy_1_3()
        {
            bool bSrcIntf = natTwice.CheckSrcIntfMatch(this.fwRule, this.natTwice.RealIF, this.natBase);
            bool bSrcAddr = (this.fwRule.listSrcAddr.Contains("all") || this.CheckAddressContent(natTwice.SrcRealAddr, this.fwRule.listSrcAddr));
            bool bDstAddr = (this.fwRule.listDstAddr.Contains("all") || this.CheckAddressContent(natTwice.DstMappedAddr, this.fwRule.listDstAddr));
            bool bSrvAddr = CheckServiceOverlap(this.natTwice.DstRealServ, this.fwRule.listService[0]);
            if (bSrcIntf && bSrcAddr && bDstAddr && bSrvAddr)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Tests 1_1 and 1_2 run for Name and Content depth, and 1_3 only for Content depth; the
        /// first that fits returns true.
        /// </summary>
        public override bool CheckOverlap()
        {
            if (natMergeDepth == NATMergeDepth.Off)
            {
                return false;
            }
            else if (natMergeDepth == NATMergeDepth.Name || natMergeDepth == NATMergeDepth.Content)
            {
                bool bFit = TwiceNat_Policy_1_1();
                if (bFit)
                {
                    return true;
                }

                bFit = TwiceNat_Policy_1_2();
                if (bFit)
                {
                    return true;
                }

                if (natMergeDepth == NATMergeDepth.Content)
                {
                    // With RestrictedAddressMatch on, a rule whose destinations contain "all" is
                    // refused here, after the name tests failed, so test 1_3 cannot accept it
                    // through "all".
                    bool bCheck = ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch;
                    if (bCheck && this.fwRule.listDstAddr.Contains("all"))
                    {
                        return false;
                    }
                    bFit = TwiceNat_Policy_1_3();
                    if (bFit)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Builds the destination VIP with the real destination as external side and the mapped
        /// destination as internal side. Both address lookups must yield at least one range, since
        /// index 0 is read without a check.
        /// </summary>
        public string GenerateVIP()
        {
            try
            {
                List<string> listVIP = natTwice.GetMappedAddrRange(natTwice.DstMappedAddr, natTwice.DstMappedType, natBase);
                List<string> listFWRange = natBase._FWAddressCollections.GetRangeFormatAddress(natTwice.DstRealAddr);
                string[] twfs = listFWRange[0].Split('-');
                string[] twvs = listVIP[0].Split('-');
                // A start that is not an IP address stays 0, so two non-IP starts compare equal
                // and take the early return below.
                uint ffirst = 0;
                if (TuningUtil.IsIPAddress(twfs[0]))
                {
                    ffirst = TuningUtil.IP2Int(twfs[0]);
                }
                uint vfirst = 0;
                if (TuningUtil.IsIPAddress(twvs[0]))
                {
                    vfirst = TuningUtil.IP2Int(twvs[0]);
                }
                // When both sides start at the same address there is no destination translation,
                // so no VIP is made and the real address name is returned.
                if (vfirst == ffirst)
                {
                    return natTwice.DstRealAddr;
                }               
                VIP vip = new VIP();
                // For a real range "A-A" and mapped service "svc" the name is "vip-A_svc"; for
                // "A-B" without a service it is "vip-A_B".
                vip.Name = "vip-" + twfs[0];
                if (twfs[0] != twfs[1])
                {
                    vip.Name = vip.Name + "_" + twfs[1];
                }
                if (!string.IsNullOrEmpty(natTwice.DstMappedServ))
                {
                    vip.Name = vip.Name + "_" + natTwice.DstMappedServ;
                }
                // If CheckPKConstrain rejects the name, that name is returned without building or
                // inserting a VIP.
                if (!natBase._FWAddressCollections.VIPC.CheckPKConstrain(vip.Name))
                {
                    return vip.Name;
                }
                vip.ExtIPStart = twfs[0];
                vip.ExtIPEnd = twfs[1];
                vip.MappedIPStart = twvs[0];
                Dictionary<string, ASANatIF> asans = natBase.ASANatIF;
                // The external interface is set only when RealIF is known; otherwise the VIP keeps
                // its default.
                if (asans != null && asans.ContainsKey(natTwice.RealIF))
                {
                    vip.ExtInterface = asans[natTwice.RealIF].MappedName;
                }                
                // Port translation needs both services named and neither "any". Only the first
                // range of each is used, and both must have the same protocol.
                if (!string.IsNullOrEmpty(natTwice.DstRealServ) && !string.IsNullOrEmpty(natTwice.DstMappedServ)
                    && natTwice.DstRealServ != "any" && natTwice.DstMappedServ != "any")
                {
                    List<ServiceValueRange> fsrs = natBase._FWServiceCollections.GetRangeFormatService(natTwice.DstRealServ);
                    List<ServiceValueRange> vsrs = natBase._FWServiceCollections.GetRangeFormatService(natTwice.DstMappedServ);
                    if (fsrs[0].strType == vsrs[0].strType)
                    {
                        string[] twvs2 = vsrs[0].strDstPortRange.Split('-');
                        string[] twfs2 = fsrs[0].strDstPortRange.Split('-');
                        vip.Protocol = fsrs[0].strType;
                        // External ports come from the mapped service and mapped ports from the
                        // real service. For example, mapped "80-80" and real "8080-8080" give
                        // external 80 and mapped 8080.
                        vip.ExtPortStart = twvs2[0]; vip.ExtPortEnd = twvs2[1];
                        vip.MappedPortStart = twfs2[0]; vip.MappedPortEnd = twfs2[1];
                        vip.PortForward = "enable";
                    }
                }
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
        /// Exact case: the rule itself gains the merged interfaces, the VIP as an implied object
        /// and a generated comment, and no new policy is added. It returns true even though
        /// listNatPolicy is unchanged.
        /// </summary>
        public bool ApplyDestinationExactly_1_1(string package)
        {
            bool bFit = TwiceNat_Policy_1_1();
            if (!bFit)
            {
                return false;
            }

            MergeInterface(this.fwRule, natTwice.RealIF, natTwice.MappedIF);

            string strVIP = this.GenerateVIP();
            if (this.fwRule.listImpliedObject == null)
            {
                this.fwRule.listImpliedObject = new List<string>();
            }
            fwRule.listImpliedObject.Add(strVIP);
            fwRule.strAutoGenComment = this.fwRule.strComment + " applied by " + natTwice.Comment;

            return true;
        }

        public bool ApplyDestinationExactly_1_2(string package)
        {
            bool bFit = TwiceNat_Policy_1_2();
            if (!bFit)
            {
                return false;
            }

            // Works on a clone so the original rule keeps matching untranslated traffic.
            PolicyOrg newpo = this.fwRule.Clone();
            MergeInterface(newpo, natTwice.RealIF, natTwice.MappedIF);
            // Narrows the sources to the overlap with the first rule source that passes
            // CheckAddressName against SrcRealAddr.
            newpo.listSrcAddr = this.GetOverlapAddressName(
                newpo.listSrcAddr.Find(s => this.CheckAddressName(natTwice.SrcRealAddr, new List<string>() { s })), natTwice.SrcRealAddr);
            MergeService(newpo, natTwice.DstMappedServ);
            // If interfaces, sources and services all came out unchanged, the NAT adds nothing, so
            // no VIP or policy is created and the method still reports a fit.
            if (TuningUtil.ListEqual(fwRule.listDstIntf, newpo.listDstIntf)
                && TuningUtil.ListEqual(fwRule.listSrcAddr, newpo.listSrcAddr)
                && TuningUtil.ListEqual(fwRule.listService, newpo.listService))
            {
                return true;
            }

            // The clone's destinations become just DstMappedAddr, while the VIP name is recorded
            // on the original rule's implied objects.
            string strVIP = GenerateVIP();
            newpo.listDstAddr.Clear();
            newpo.listDstAddr.Add(natTwice.DstMappedAddr);
            if (fwRule.listImpliedObject == null)
            {
                fwRule.listImpliedObject = new List<string>();
            }
            fwRule.listImpliedObject.Add(strVIP);
            newpo.strAutoGenComment = this.fwRule.strComment + " applied by " + natTwice.Comment;

            // The clone is inserted under the package and the original rule's name, which lets it
            // be tied back to that rule.
            InsertNatPolicy(package, fwRule.strOrigName, newpo);
            return true;
        }

        public bool ApplyDestinationContent_1_3(string package)
        {
            bool bFit = TwiceNat_Policy_1_3();
            if (!bFit)
            {
                return false;
            }

            PolicyOrg newpo = this.fwRule.Clone();
            MergeInterface(newpo, natTwice.RealIF, natTwice.MappedIF);
            // Sources are narrowed by address content rather than by name, matching the looser
            // test 1_3.
            newpo.listSrcAddr = this.CalculateAddress(natTwice.SrcRealAddr, newpo.listSrcAddr);
            MergeService(newpo, natTwice.DstMappedServ);
            if (TuningUtil.ListEqual(fwRule.listDstIntf, newpo.listDstIntf)
                && TuningUtil.ListEqual(fwRule.listSrcAddr, newpo.listSrcAddr)
                && TuningUtil.ListEqual(fwRule.listService, newpo.listService))
            {
                return true;
            }

            string strVIP = GenerateVIP();
            newpo.listDstAddr.Clear();
            newpo.listDstAddr.Add(natTwice.DstMappedAddr);
            if (fwRule.listImpliedObject == null)
            {
                fwRule.listImpliedObject = new List<string>();
            }
            fwRule.listImpliedObject.Add(strVIP);
            newpo.strAutoGenComment = this.fwRule.strComment + " applied by " + natTwice.Comment;

            InsertNatPolicy(package, fwRule.strOrigName, newpo);
            return true;
        }
        /// <summary>
        /// Always returns listNatPolicy; the boolean results only decide where the chain stops.
        /// Depth is checked only before the content step, so 1_1 and 1_2 run whenever this method
        /// is called.
        /// </summary>
        public List<PolicyOrg> ApplyTwiceNatByRuleSet(string package)
        {
            try
            {
                bool bFit = ApplyDestinationExactly_1_1(package);
                if (bFit)
                {
                    return listNatPolicy;
                }
                bFit = ApplyDestinationExactly_1_2(package);
                if (bFit)
                {
                    return listNatPolicy;
                }
                if (natMergeDepth == NATMergeDepth.Content)
                {
                    bFit = ApplyDestinationContent_1_3(package);
                    if (bFit)
                    {
                        return listNatPolicy;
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
