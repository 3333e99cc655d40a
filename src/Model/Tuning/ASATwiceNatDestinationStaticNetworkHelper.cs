/*
 * Applies a Cisco ASA twice-NAT entry whose destination is a static network to one firewall
 * policy, turning the policy destination into a VIP. Its predicates compare the policy destination
 * with the NAT mapped destination, and the VIP's external range is the real range. CheckOverlap
 * and ApplyTwiceNatByRuleSet walk the three predicates in the same order: exact, then name, then
 * content. The content step runs only at the TwiceStaticNat Content depth. The first Apply that
 * matches either edits the policy in place or inserts a modified clone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalneTec.Utils;
using NLog;

namespace DalneTec.Model.Tuning
{
    internal class ASATwiceNatDestinationStaticNetworkHelper : ASATwiceNatHelper
    {
        public ASATwiceNatDestinationStaticNetworkHelper(CiscoASATwiceNat nat, PolicyOrg policy, NATTuningBase Base)
            : base(nat, policy, Base)
        {
            // The depth comes from the TwiceStaticNat entry, which must exist in ASANatMergeDepth.
            natMergeDepth = natBase.ASANatMergeDepth[CiscoASANATType.TwiceStaticNat];
        }

        /// <summary>
        /// Exact test: the policy needs exactly one source, equal to the NAT real source, and
        /// exactly one destination, equal to the NAT mapped destination. The interface must also
        /// match and the NAT service must overlap the policy's first service.
        /// </summary>
        private bool TwiceNat_Policy_1_1()
        {
            bool bIntf = natTwice.CheckSrcIntfMatch(fwRule, natTwice.RealIF, natBase);
            bool bSrc = fwRule.listSrcAddr.Count == 1 && fwRule.listSrcAddr.Contains(natTwice.SrcRealAddr);
            bool bDst = fwRule.listDstAddr.Count == 1 && fwRule.listDstAddr.Contains(natTwice.DstMappedAddr);
            bool bSrv = CheckServiceOverlap(natTwice.DstRealServ, fwRule.listService[0]);

            if (bIntf && bSrc && bDst && bSrv)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Name test: the source and the destination only need a name match somewhere in their
        /// lists; the list counts are not checked.
        /// </summary>
        private bool TwiceNat_Policy_1_2()
        {
            bool bIntf = natTwice.CheckSrcIntfMatch(fwRule, natTwice.RealIF, natBase);
            bool bSrc = CheckAddressName(natTwice.SrcRealAddr, fwRule.listSrcAddr);
            bool bDst = CheckAddressName(natTwice.DstMappedAddr, fwRule.listDstAddr);
            bool bSrv = CheckServiceOverlap(natTwice.DstRealServ, fwRule.listService[0]);

            if (bIntf && bSrc && bDst && bSrv)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Content test: each side passes when the policy lists "all" or its addresses overlap the
        /// NAT address by content.
        /// </summary>
        private bool TwiceNat_Policy_1_3()
        {
            bool bIntf = natTwice.CheckSrcIntfMatch(fwRule, natTwice.RealIF, natBase);
            bool bSrc = fwRule.listSrcAddr.Contains("all") || CheckAddressContent(natTwice.SrcRealAddr, fwRule.listSrcAddr);
            bool bDst = fwRule.listDstAddr.Contains("all") || CheckAddressContent(natTwice.DstMappedAddr, fwRule.listDstAddr);
            bool bSrv = CheckServiceOverlap(natTwice.DstRealServ, fwRule.listService[0]);

            if (bIntf && bSrc && bDst && bSrv)
            {
                return true;
            }

            return false;
        }

        public override bool CheckOverlap()
        {
            if (natMergeDepth == NATMergeDepth.Off)
                return false;

            if (natMergeDepth == NATMergeDepth.Name || natMergeDepth == NATMergeDepth.Content)
            {
                bool bMatched = TwiceNat_Policy_1_1();
                if (bMatched)
                    return true;

                bMatched = TwiceNat_Policy_1_2();
                if (bMatched)
                    return true;


                if (natMergeDepth == NATMergeDepth.Content)
                {
                    // Under RestrictedAddressMatch, a policy destination of "all" is refused here
                    // before the content test, which would otherwise accept it.
                    bool bRest = ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch;
                    if (bRest == true && fwRule.listDstAddr.Contains("all"))
                        return false;

                    bMatched = TwiceNat_Policy_1_3();
                    if (bMatched)
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Builds the VIP from the real range, with the mapped start as MappedIPStart. When the
        /// mapped start equals the real start, the real address name is returned
        /// instead.
        /// </summary>
        public string GenerateVIPMapped2Real()
        {
            try
            {
                // Here addrTok1 holds the real range and addrTok2 the mapped range; both are
                // expected in start-end form, since index 1 is read.
                List<string> listMappedAdd = natTwice.GetMappedAddrRange(natTwice.DstMappedAddr, natTwice.DstMappedType, natBase);
                List<string> listRealAddr = natBase._FWAddressCollections.GetRangeFormatAddress(natTwice.DstRealAddr);
                string[] addrTok1 = listRealAddr[0].Split(new[] { '-' });
                string[] addrTok2 = listMappedAdd[0].Split(new[] { '-' });
                uint u1 = 0;
                if (TuningUtil.IsIPAddress(addrTok1[0]))
                    u1 = TuningUtil.IP2Int(addrTok1[0]);
                uint u2 = 0;
                if (TuningUtil.IsIPAddress(addrTok2[0]))
                    u2 = TuningUtil.IP2Int(addrTok2[0]);
                if (u2 == u1)
                    return natTwice.DstRealAddr;

                VIP centralVIPItem = new VIP();
                centralVIPItem.Name = "vip-" + addrTok1[0];
                if (addrTok1[0] != addrTok1[1])
                    centralVIPItem.Name += "_" + addrTok1[1];
                if (!string.IsNullOrEmpty(natTwice.DstMappedServ))
                    centralVIPItem.Name += "_" + natTwice.DstMappedServ;

                // The duplicate check runs on the name alone, before any field is filled, so a VIP
                // already registered under that name is reused as it stands.
                if (natBase._FWAddressCollections.VIPC.CheckPKConstrain(centralVIPItem.Name) == false)
                    return centralVIPItem.Name;
                centralVIPItem.ExtIPStart = addrTok1[0];
                centralVIPItem.ExtIPEnd = addrTok1[1];
                centralVIPItem.MappedIPStart = addrTok2[0];

                Dictionary<string, ASANatIF> dicIF = natBase.ASANatIF;
                if (dicIF != null)
                {
                    if (dicIF.ContainsKey(natTwice.RealIF))
                        centralVIPItem.ExtInterface = dicIF[natTwice.RealIF].MappedName;
                }

                // Port fields are set only when both services are given, neither is "any", and
                // both resolve to the same protocol type. External ports come from the mapped
                // service and mapped ports from the real service, each split as start-end.
                if (!string.IsNullOrEmpty(natTwice.DstRealServ) &&
                    !string.IsNullOrEmpty(natTwice.DstMappedServ) &&
                    natTwice.DstRealServ != "any" &&
                    natTwice.DstMappedServ != "any")
                {
                    List<ServiceValueRange> serv2 = natBase._FWServiceCollections.GetRangeFormatService(natTwice.DstRealServ);
                    List<ServiceValueRange> serv1 = natBase._FWServiceCollections.GetRangeFormatService(natTwice.DstMappedServ);
                    if (serv1[0].strType == serv2[0].strType)
                    {
                        string[] srv_dst1_tok = serv1[0].strDstPortRange.Split(new[] { '-' });
                        string[] srv_dst2_tok = serv2[0].strDstPortRange.Split(new[] { '-' });
                        centralVIPItem.Protocol = serv2[0].strType;
                        centralVIPItem.ExtPortStart = srv_dst1_tok[0];
                        centralVIPItem.ExtPortEnd = srv_dst1_tok[1];
                        centralVIPItem.MappedPortStart = srv_dst2_tok[0];
                        centralVIPItem.MappedPortEnd = srv_dst2_tok[1];
                        centralVIPItem.PortForward = "enable";
                    }
                }

                natBase.InsertNatVIP(centralVIPItem.Name, centralVIPItem);
                return centralVIPItem.Name;
            }
            catch (Exception e)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + e.Message);
                throw e;
            }
        }

        /// <summary>
        /// Edits the original policy in place: the interfaces are merged and the destination list
        /// becomes the single VIP or real name. No clone is inserted and the NAT type is not
        /// updated here.
        /// </summary>
        public bool ApplyDestinationExactly_1_1(string package)
        {
            bool bMached = TwiceNat_Policy_1_1();
            if (!bMached)
                return false;

            MergeInterface(fwRule, natTwice.RealIF, natTwice.MappedIF);
            string vipName = GenerateVIPMapped2Real();
            fwRule.listDstAddr.Clear();
            fwRule.listDstAddr.Add(vipName);
            fwRule.strAutoGenComment = fwRule.strComment + " applied by " + natTwice.Comment;
            return true;
        }

        public bool ApplyDestinationExactly_1_2(string package)
        {
            bool bMached = TwiceNat_Policy_1_2();
            if (!bMached)
                return false;

            PolicyOrg newFwRule = fwRule.Clone();
            MergeInterface(newFwRule, natTwice.RealIF, natTwice.MappedIF, true);
            // The first policy source that name-matches the NAT real source is narrowed to its
            // overlap with that source; the service is then merged from the NAT mapped service.
            newFwRule.listSrcAddr = GetOverlapAddressName(newFwRule.listSrcAddr.Find(s => CheckAddressName(natTwice.SrcRealAddr, new List<string>() { s })), natTwice.SrcRealAddr);
            MergeService(newFwRule, natTwice.DstMappedServ);

            string vipName1 = GenerateVIPMapped2Real();
            newFwRule.listDstAddr.Clear();
            newFwRule.listDstAddr.Add(vipName1);

            newFwRule.UpdateNATType(false, true, SNATType.Non);
            newFwRule.strAutoGenComment = fwRule.strComment + " applied by " + natTwice.Comment;
            InsertNatPolicy(package, fwRule.strOrigName, newFwRule);
            return true;
        }

        public bool ApplyDestinationContent_1_3(string package)
        {
            bool bMached = TwiceNat_Policy_1_3();
            if (!bMached)
                return false;

            PolicyOrg newFwRule = fwRule.Clone();
            MergeInterface(newFwRule, natTwice.RealIF, natTwice.MappedIF, true);
            // CalculateAddress works from all of the clone's sources here, while the name branch
            // uses only one matching entry.
            newFwRule.listSrcAddr = CalculateAddress(natTwice.SrcRealAddr, newFwRule.listSrcAddr);
            MergeService(newFwRule, natTwice.DstMappedServ);

            string vipName1 = GenerateVIPMapped2Real();
            newFwRule.listDstAddr.Clear();
            newFwRule.listDstAddr.Add(vipName1);

            newFwRule.UpdateNATType(false, true, SNATType.Non);
            newFwRule.strAutoGenComment = fwRule.strComment + " applied by " + natTwice.Comment;
            InsertNatPolicy(package, fwRule.strOrigName, newFwRule);
            return true;
        }

        /// <summary>
        /// Tries exact, then name, then (at Content depth only) content application, stopping at
        /// the first success. The same listNatPolicy is returned either way; exceptions are logged
        /// and rethrown.
        /// </summary>
        public List<PolicyOrg> ApplyTwiceNatByRuleSet(string package)
        {
            try
            {
                bool bMached = ApplyDestinationExactly_1_1(package);
                if (bMached)
                    return listNatPolicy;

                bMached = ApplyDestinationExactly_1_2(package);
                if (bMached)
                    return listNatPolicy;

                if (natMergeDepth == NATMergeDepth.Content)
                {
                    bMached = ApplyDestinationContent_1_3(package);
                    if (bMached)
                        return listNatPolicy;
                }
            }
            catch (Exception e)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + e.Message);
                throw e;
            }

            return listNatPolicy;
        }
    }
}
