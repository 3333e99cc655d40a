/*
 * Matches one firewall policy against one Cisco ASA twice-NAT entry whose destination is a static
 * host, and rewrites the policy so its destination becomes a VIP object. Three private predicates
 * test the policy at rising looseness: the destination string exactly, the destination by name,
 * then the destination by content or "all". CheckOverlap runs them in that order, gated by the
 * merge depth read for TwiceStaticNat in the constructor. ApplyTwiceNatByRuleSet runs the Apply
 * methods in the same order and stops at the first that matches. Each Apply re-runs its predicate,
 * gets a destination name from GenerateVIPMapped2Real, and either edits the policy in place or
 * inserts a clone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalneTec.Utils;
using NLog;

namespace DalneTec.Model.Tuning
{
    internal class ASATwiceNatDestinationStaticHostHelper : ASATwiceNatHelper
    {
        public ASATwiceNatDestinationStaticHostHelper(CiscoASATwiceNat nat, PolicyOrg policy, NATTuningBase Base)
            : base(nat, policy, Base)
        {
            // The depth is looked up once here, so CheckOverlap and ApplyTwiceNatByRuleSet both
            // read the TwiceStaticNat setting; the indexer needs that key to be present in
            // ASANatMergeDepth.
            natMergeDepth = natBase.ASANatMergeDepth[CiscoASANATType.TwiceStaticNat];
        }

        /// <summary>
        /// Strictest test: the policy must have a single destination whose string equals the NAT
        /// real destination, while the source may still match loosely. All four checks (interface,
        /// source, destination, service) must hold.
        /// </summary>
        private bool TwiceNat_Policy_1_1()
        {
            bool bIntf = natTwice.CheckSrcIntfMatch(fwRule, natTwice.RealIF, natBase);

            // The source matches when the NAT source is "any", or when the policy's one source
            // equals it or matches it by name or by content; with zero or several policy sources
            // it never matches.
            bool bSrc = false;
            if (fwRule.listSrcAddr.Count == 1)
            {
                if (natTwice.SrcRealAddr == "any")
                {
                    bSrc = true;
                }
                else if (fwRule.listSrcAddr[0] == natTwice.SrcRealAddr)
                {
                    bSrc = true;
                }
                else if (CheckAddressName(natTwice.SrcRealAddr, fwRule.listSrcAddr))
                {
                    bSrc = true;
                }
                else if (CheckAddressContent(natTwice.SrcRealAddr, fwRule.listSrcAddr))
                {
                    bSrc = true;
                }
            }

            bool bDst = false;
            if (fwRule.listDstAddr.Count == 1 && fwRule.listDstAddr[0] == natTwice.DstRealAddr)
            {
                bDst = true;
            }

            // Reads listService[0], so the policy needs at least one service.
            bool bSrv = CheckServiceOverlap(natTwice.DstRealServ, fwRule.listService[0]);

            if (bIntf && bSrc && bDst && bSrv)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Same as TwiceNat_Policy_1_1, except that the single destination only has to match the
        /// NAT real destination by name through CheckAddressName.
        /// </summary>
        private bool TwiceNat_Policy_1_2()
        {
            bool bIntf = natTwice.CheckSrcIntfMatch(fwRule, natTwice.RealIF, natBase);

            bool bSrc = false;
            if (fwRule.listSrcAddr.Count == 1)
            {
                if (natTwice.SrcRealAddr == "any")
                {
                    bSrc = true;
                }
                else if (fwRule.listSrcAddr[0] == natTwice.SrcRealAddr)
                {
                    bSrc = true;
                }
                else if (CheckAddressName(natTwice.SrcRealAddr, fwRule.listSrcAddr))
                {
                    bSrc = true;
                }
                else if (CheckAddressContent(natTwice.SrcRealAddr, fwRule.listSrcAddr))
                {
                    bSrc = true;
                }
            }
            
            bool bDst = false;
            if (fwRule.listDstAddr.Count == 1 && CheckAddressName(natTwice.DstRealAddr, fwRule.listDstAddr))
            {                
                bDst = true;
            }

            bool bSrv = CheckServiceOverlap(natTwice.DstRealServ, fwRule.listService[0]);

            if (bIntf && bSrc && bDst && bSrv)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Loosest test, used only at Content depth: the single policy destination may be "all" or
        /// may overlap the NAT real destination by content.
        /// </summary>
        private bool TwiceNat_Policy_1_3()
        {
            bool bIntf = natTwice.CheckSrcIntfMatch(fwRule, natTwice.RealIF, natBase);

            bool bSrc = false;
            if (fwRule.listSrcAddr.Count == 1)
            {
                if (natTwice.SrcRealAddr == "any")
                {
                    bSrc = true;
                }
                else if (fwRule.listSrcAddr[0] == natTwice.SrcRealAddr)
                {
                    bSrc = true;
                }
                else if (CheckAddressName(natTwice.SrcRealAddr, fwRule.listSrcAddr))
                {
                    bSrc = true;
                }
                else if (CheckAddressContent(natTwice.SrcRealAddr, fwRule.listSrcAddr))
                {
                    bSrc = true;
                }
            }
        
            bool bDst = false;
            if (fwRule.listDstAddr.Count == 1)
            {
                if (fwRule.listDstAddr[0] == "all")
                {
                    bDst = true;
                }
                else if (CheckAddressContent(natTwice.DstRealAddr, fwRule.listDstAddr))
                {
                    bDst = true;
                }
            }

            bool bSrv = CheckServiceOverlap(natTwice.DstRealServ, fwRule.listService[0]);

            if (bIntf && bSrc && bDst && bSrv)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Off disables merging, Name tries the first two predicates, and Content adds the third.
        /// Under RestrictedAddressMatch, a policy whose destinations include "all" is refused
        /// before the content test, because that test would otherwise accept it.
        /// </summary>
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
        /// Returns the name to put in the policy destination. That is the real destination name
        /// when no translation is needed; otherwise it is a VIP whose external start is the mapped
        /// start and whose mapped start is the real start. The VIP is also left on
        /// natTwice.CentralVIPItem.
        /// </summary>
        public string GenerateVIPMapped2Real()
        {
            try
            {
                List<string> listMappedAdd = natBase._FWAddressCollections.GetRangeFormatAddress(natTwice.DstRealAddr);
                List<string> listRealAddr = natTwice.GetMappedAddrRange(natTwice.DstMappedAddr, natTwice.DstMappedType, natBase);
                // Both range strings are expected in start-end form, since index 1 of the first
                // one is read below.
                string[] addrTok1 = listRealAddr[0].Split(new[] { '-' });
                string[] addrTok2 = listMappedAdd[0].Split(new[] { '-' });
                uint u1 = 0;
                // A start that is not an IP address stays 0, so two non-IP starts compare equal
                // and the real name is returned.
                if (TuningUtil.IsIPAddress(addrTok1[0]))
                    u1 = TuningUtil.IP2Int(addrTok1[0]);
                uint u2 = 0;
                if (TuningUtil.IsIPAddress(addrTok2[0]))
                    u2 = TuningUtil.IP2Int(addrTok2[0]);
                if (u2 == u1)
                    return natTwice.DstRealAddr;

                natTwice.CentralVIPItem = new VIP();
                natTwice.CentralVIPItem.Name = "vip-" + natTwice.DstMappedAddr;
                natTwice.CentralVIPItem.ExtIPStart = addrTok1[0];
                natTwice.CentralVIPItem.ExtIPEnd = addrTok1[1];
                natTwice.CentralVIPItem.MappedIPStart = addrTok2[0];

                Dictionary<string, ASANatIF> dicIF = natBase.ASANatIF;
                if (dicIF != null)
                {
                    // ExtInterface is set only when the real interface has an entry in the
                    // interface map; otherwise it stays unset.
                    if (dicIF.ContainsKey(natTwice.RealIF))
                        natTwice.CentralVIPItem.ExtInterface = dicIF[natTwice.RealIF].MappedName;
                }

                if (!string.IsNullOrEmpty(natTwice.DstRealServ) &&
                    !string.IsNullOrEmpty(natTwice.DstMappedServ) &&
                    natTwice.DstRealServ != "any" &&
                    natTwice.DstMappedServ != "any")
                {
                    // The name gets the service suffix before the duplicate check, so two VIPs
                    // that differ only by service are kept apart.
                    natTwice.CentralVIPItem.Name += "_" + natTwice.DstMappedServ;
                    List<ServiceValueRange> serv1 = natBase._FWServiceCollections.GetRangeFormatService(natTwice.DstRealServ);
                    List<ServiceValueRange> serv2 = natBase._FWServiceCollections.GetRangeFormatService(natTwice.DstMappedServ);
                    // Port forwarding is set only when both services resolve to the same protocol
                    // type; otherwise the VIP keeps the name suffix but no port fields. The
                    // external ports come from the mapped service and the mapped ports from the
                    // real service, each range split as start-end.
                    if (serv1[0].strType == serv2[0].strType)
                    {
                        string[] srv_dst1_tok = serv2[0].strDstPortRange.Split(new[] { '-' });
                        string[] srv_dst2_tok = serv1[0].strDstPortRange.Split(new[] { '-' });
                        natTwice.CentralVIPItem.Protocol = serv1[0].strType;
                        natTwice.CentralVIPItem.ExtPortStart = srv_dst1_tok[0];
                        natTwice.CentralVIPItem.ExtPortEnd = srv_dst1_tok[1];
                        natTwice.CentralVIPItem.MappedPortStart = srv_dst2_tok[0];
                        natTwice.CentralVIPItem.MappedPortEnd = srv_dst2_tok[1];
                        natTwice.CentralVIPItem.PortForward = "enable";
                    }
                }

                // If the VIP name is already taken, that existing name is returned without
                // inserting the new item. This check runs after any service suffix is added to the
                // name.
                if (natBase._FWAddressCollections.VIPC.CheckPKConstrain(natTwice.CentralVIPItem.Name) == false)
                    return natTwice.CentralVIPItem.Name;
                // The new VIP is registered with the NAT base under its name, so a later call that
                // builds the same name finds it and returns it without inserting.
                natBase.InsertNatVIP(natTwice.CentralVIPItem.Name, natTwice.CentralVIPItem);
                return natTwice.CentralVIPItem.Name;
            }
            catch (Exception e)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + e.Message);
                throw e;
            }
        }

        /// <summary>
        /// The policy is rewritten in place when the NAT source is "any" or exactly the policy's
        /// source, and the NAT service is "any" or exactly the policy's service. Otherwise a clone
        /// with a narrowed source is inserted through InsertNatPolicy and the original policy is
        /// left unchanged.
        /// </summary>
        public bool ApplyDestinationExactly_1_1(string package)
        {
            bool bMached = TwiceNat_Policy_1_1();
            if (!bMached)
                return false;

            if (natTwice.SrcRealAddr == "any" || natTwice.SrcRealAddr.Equals(fwRule.listSrcAddr[0]))
            {
                if (natTwice.DstRealServ == "any" || natTwice.DstRealServ.Equals(fwRule.listService[0]))
                {
                    MergeInterface(fwRule, natTwice.RealIF, natTwice.MappedIF, true);

                    string vipName = GenerateVIPMapped2Real();
                    // The whole destination list is replaced by the single VIP or real name.
                    fwRule.listDstAddr.Clear();
                    fwRule.listDstAddr.Add(vipName);

                    fwRule.UpdateNATType(false, true, SNATType.Non);
                    fwRule.strAutoGenComment = fwRule.strComment + " applied by " + natTwice.Comment;
                    return true;
                }
            }

            PolicyOrg newFwRule = fwRule.Clone();
            MergeInterface(newFwRule, natTwice.RealIF, natTwice.MappedIF, true);

            // A name match narrows the clone's source to the overlapping names; otherwise
            // CalculateAddress derives it from the NAT source and the policy's sources.
            if (CheckAddressName(natTwice.SrcRealAddr, fwRule.listSrcAddr))
            {
                newFwRule.listSrcAddr = GetOverlapAddressName(newFwRule.listSrcAddr[0], natTwice.SrcRealAddr);
            }
            else
            {
                newFwRule.listSrcAddr = CalculateAddress(natTwice.SrcRealAddr, fwRule.listSrcAddr);
            }

            string vipName1 = GenerateVIPMapped2Real();
            newFwRule.listDstAddr.Clear();
            newFwRule.listDstAddr.Add(vipName1);

            newFwRule.UpdateNATType(false, true, SNATType.Non);
            newFwRule.strAutoGenComment = fwRule.strComment + " applied by " + natTwice.Comment;
            // The clone is filed under the original policy's name within the given package.
            InsertNatPolicy(package, fwRule.strOrigName, newFwRule);
            return true;
        }

        /// <summary>
        /// Always works on a clone; the source is narrowed only when the NAT source is neither
        /// "any" nor equal to the policy's first source.
        /// </summary>
        public bool ApplyDestinationExactly_1_2(string package)
        {
            bool bMached = TwiceNat_Policy_1_2();
            if (!bMached)
                return false;

            PolicyOrg newFwRule = fwRule.Clone();
            MergeInterface(newFwRule, natTwice.RealIF, natTwice.MappedIF, true);

            if (natTwice.SrcRealAddr != "any" && !natTwice.SrcRealAddr.Equals(fwRule.listSrcAddr[0]))
            {
                if (CheckAddressName(natTwice.SrcRealAddr, fwRule.listSrcAddr))
                {
                    newFwRule.listSrcAddr = GetOverlapAddressName(newFwRule.listSrcAddr[0], natTwice.SrcRealAddr);
                }
                else
                {
                    newFwRule.listSrcAddr = CalculateAddress(natTwice.SrcRealAddr, fwRule.listSrcAddr);
                }
            }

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
            // The same RestrictedAddressMatch gate as in CheckOverlap is applied here, because
            // TwiceNat_Policy_1_3 on its own accepts a destination of "all".
            bool bRest = ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch;
            if (bRest == true && fwRule.listDstAddr.Contains("all"))
                return false;

            bool bMached = TwiceNat_Policy_1_3();
            if (!bMached)
                return false;

            PolicyOrg newFwRule = fwRule.Clone();
            MergeInterface(newFwRule, natTwice.RealIF, natTwice.MappedIF, true);

            if (natTwice.SrcRealAddr != "any" && !natTwice.SrcRealAddr.Equals(fwRule.listSrcAddr[0]))
            {
                if (CheckAddressName(natTwice.SrcRealAddr, fwRule.listSrcAddr))
                {
                    newFwRule.listSrcAddr = GetOverlapAddressName(newFwRule.listSrcAddr[0], natTwice.SrcRealAddr);
                }
                else
                {
                    newFwRule.listSrcAddr = CalculateAddress(natTwice.SrcRealAddr, fwRule.listSrcAddr);
                }
            }

            string vipName1 = GenerateVIPMapped2Real();
            newFwRule.listDstAddr.Clear();
            newFwRule.listDstAddr.Add(vipName1);

            newFwRule.UpdateNATType(false, true, SNATType.Non);
            newFwRule.strAutoGenComment = fwRule.strComment + " applied by " + natTwice.Comment;
            InsertNatPolicy(package, fwRule.strOrigName, newFwRule);
            return true;
        }

        /// <summary>
        /// Tries the Apply methods from strictest to loosest and stops at the first success. Only
        /// the content step depends on the merge depth; the first two run at any depth. The same
        /// listNatPolicy is returned whether a step matched or not, so the return value alone does
        /// not show which case applied. Exceptions are logged and rethrown.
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
