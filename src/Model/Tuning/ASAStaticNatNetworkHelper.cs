/*
 * Matches one firewall policy against an ASA object static NAT and, on a match, rewrites the
 * policy or a clone of it so the translation is carried by a VIP for destination NAT, or by a VIP
 * or IP pool for source NAT. The private StaticNat_Policy predicates test interface, address and
 * first service: 1_x compares the mapped side with the policy destination, and 2_x compares the
 * real side with the policy source. CheckOverlap and ApplyStaticNatByRuleSet try them in one fixed
 * order, gated by natMergeDepth, and stop at the first hit. Apply methods 1_1, 1_3, 2_1 and 2_3
 * edit fwRule in place; 1_2, 1_4, 2_2 and 2_4 edit a clone that is passed to InsertNatPolicy.
 */
using System;
using System.Linq;

using DalneTec.Utils;
using System.Collections.Generic;

namespace DalneTec.Model.Tuning
{
    /// <summary>
    /// The class declares no fields of its own. fwRule, natStatic, natBase, natMergeDepth and
    /// listNatPolicy all come from the base class, and every method here reads or changes that
    /// shared state instead of taking it as arguments.
    /// </summary>
    public class ASAStaticNatNetworkHelper : ASAStaticNatHelper
    {
        public ASAStaticNatNetworkHelper(CiscoASAStaticNat nat, PolicyOrg policy, NATTuningBase Base)
            : base(nat, policy, Base)
        {
            // natMergeDepth is read from the per-type depth table under the ObjectStaticNat key.
            // Within this class it is assigned only here, and both CheckOverlap and
            // ApplyStaticNatByRuleSet branch on it, so the two agree on which checks may run.
            natMergeDepth = natBase.ASANatMergeDepth[CiscoASANATType.ObjectStaticNat];
        }

        /// <summary>
        /// Exact destination match. The policy's source interface must match natStatic.MappedIF,
        /// the destination list must contain the mapped address name literally, and the first
        /// policy service must overlap the NAT service with the flag true, which every 1_x check
        /// passes. All three tests run before any result is examined, so every helper call happens
        /// even when an earlier test fails. Only listService[0] is examined, and an empty service
        /// list throws ArgumentOutOfRangeException here.
        /// </summary>
        private bool StaticNat_Policy_1_1()
        {
            bool bNatInterface = natStatic.CheckSrcIntfMatch(fwRule, natStatic.MappedIF, natBase);
            bool bNatAddr = fwRule.listDstAddr.Contains(natStatic.MappedAddr);
            bool bNatService = natStatic.CheckServiceOverlap(fwRule.listService[0], natBase, true);

            if (bNatInterface)
            {
                if (bNatAddr)
                {
                    if (bNatService)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Name-level destination match. It is identical to StaticNat_Policy_1_1 except that the
        /// literal Contains test is replaced by the inherited CheckAddressName over the whole
        /// destination list. Both callers try it only after 1_1 has failed.
        /// </summary>
        private bool StaticNat_Policy_1_2()
        {
            bool bNatInterface = natStatic.CheckSrcIntfMatch(fwRule, natStatic.MappedIF, natBase);
            bool bNatAddr = CheckAddressName(natStatic.MappedAddr, fwRule.listDstAddr);
            bool bNatService = natStatic.CheckServiceOverlap(fwRule.listService[0], natBase, true);

            if (bNatInterface)
            {
                if (bNatAddr)
                {
                    if (bNatService)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Content-level destination match. The address test is NatAddrContainsPolicyAddr, which
        /// holds only when every range of every destination address lies within the mapped
        /// address's ranges. A destination of "all" fails it. The interface and service tests are
        /// the same as in 1_1.
        /// </summary>
        private bool StaticNat_Policy_1_3()
        {
            bool bNatInterface = natStatic.CheckSrcIntfMatch(fwRule, natStatic.MappedIF, natBase);
            bool bNatAddr = NatAddrContainsPolicyAddr(natStatic.MappedAddr, fwRule.listDstAddr);
            bool bNatService = natStatic.CheckServiceOverlap(fwRule.listService[0], natBase, true);

            if (bNatInterface)
            {
                if (bNatAddr)
                {
                    if (bNatService)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Broadest destination match, tried last among the destination checks. It accepts a
        /// destination list that holds "all", or one for which the inherited CheckAddressContent
        /// holds against the mapped address, subject to the job's RestrictedAddressMatch option.
        /// </summary>
        private bool StaticNat_Policy_1_4()
        {
            // With RestrictedAddressMatch on, a destination of "all" rejects the rule before any
            // other test runs. With it off, "all" alone satisfies the address test below.
            bool bRestrictedAddressMatch = ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch;
            if (bRestrictedAddressMatch)
            {
                if (fwRule.listDstAddr.Contains("all"))
                {
                    return false;
                }
            }

            bool bNatInterface = natStatic.CheckSrcIntfMatch(fwRule, natStatic.MappedIF, natBase);
            bool bNatAddr = fwRule.listDstAddr.Contains("all") ||
                                CheckAddressContent(natStatic.MappedAddr, fwRule.listDstAddr);
            bool bNatService = natStatic.CheckServiceOverlap(fwRule.listService[0], natBase, true);

            if (bNatInterface)
            {
                if (bNatAddr)
                {
                    if (bNatService)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Exact source match, the mirror of 1_1 on the real side. The source interface is compared
        /// with natStatic.RealIF, the source list must contain RealAddr literally, and the service
        /// check passes false, which every 2_x check passes. As in the 1_x checks, only the first
        /// service is examined.
        /// </summary>
        private bool StaticNat_Policy_2_1()
        {
            bool bNatInterface = natStatic.CheckSrcIntfMatch(fwRule, natStatic.RealIF, natBase);
            bool bNatAddr = fwRule.listSrcAddr.Contains(natStatic.RealAddr);
            bool bNatService = natStatic.CheckServiceOverlap(fwRule.listService[0], natBase, false);

            if (bNatInterface)
            {
                if (bNatAddr)
                {
                    if (bNatService)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Name-level source match: 2_1 with the literal lookup replaced by CheckAddressName over
        /// the source list. ApplySourceExact_2_2 later picks out the one source entry that passes
        /// this same test.
        /// </summary>
        private bool StaticNat_Policy_2_2()
        {
            bool bNatInterface = natStatic.CheckSrcIntfMatch(fwRule, natStatic.RealIF, natBase);
            bool bNatAddr = CheckAddressName(natStatic.RealAddr, fwRule.listSrcAddr);
            bool bNatService = natStatic.CheckServiceOverlap(fwRule.listService[0], natBase, false);

            if (bNatInterface)
            {
                if (bNatAddr)
                {
                    if (bNatService)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Content-level source match. It holds when every range of every source address lies
        /// within RealAddr's ranges. ApplySourceContent_2_3 depends on this having passed, because
        /// it indexes the first NAT range and the first policy range without a count check.
        /// </summary>
        private bool StaticNat_Policy_2_3()
        {
            bool bNatInterface = natStatic.CheckSrcIntfMatch(fwRule, natStatic.RealIF, natBase);
            bool bNatAddr = NatAddrContainsPolicyAddr(natStatic.RealAddr, fwRule.listSrcAddr);
            bool bNatService = natStatic.CheckServiceOverlap(fwRule.listService[0], natBase, false);

            if (bNatInterface)
            {
                if (bNatAddr)
                {
                    if (bNatService)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        private bool StaticNat_Policy_2_4()
        {
            // With RestrictedAddressMatch on, a source of "all" rejects the rule at once.
            // Otherwise "all", or a CheckAddressContent hit against RealAddr, satisfies the
            // address test. ApplySourceContent_2_4 then handles "all" through CalculateAddress,
            // which yields RealAddr alone in that case.
            bool bRestrictedAddressMatch = ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch;
            if (bRestrictedAddressMatch)
            {
                if (fwRule.listSrcAddr.Contains("all"))
                {
                    return false;
                }
            }

            bool bNatInterface = natStatic.CheckSrcIntfMatch(fwRule, natStatic.RealIF, natBase);
            bool bNatAddr = fwRule.listSrcAddr.Contains("all") ||
                                CheckAddressContent(natStatic.RealAddr, fwRule.listSrcAddr);
            bool bNatService = natStatic.CheckServiceOverlap(fwRule.listService[0], natBase, false);

            if (bNatInterface)
            {
                if (bNatAddr)
                {
                    if (bNatService)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public bool NatAddrContainsPolicyAddr(string NatAddr, List<string> PolicyAddr)
        {
            // "all" is rejected here, which leaves the any-address case to the 1_4 and 2_4 checks,
            // where it is treated explicitly.
            if (PolicyAddr.Contains("all"))
            {
                return false;
            }

            List<string> strNatRange = natBase._FWAddressCollections.GetRangeFormatAddress(NatAddr);
            List<string> strPolicyRange = new List<string>();
            foreach (string domain in PolicyAddr)
            {
                List<string> result = natBase._FWAddressCollections.GetRangeFormatAddress(domain);
                strPolicyRange.AddRange(result);
            }

            // An address that resolves to no ranges, on either side, never counts as contained.
            if (strNatRange.Count > 0 && strPolicyRange.Count > 0)
            {
                List<string> listRange = TuningUtil.GetListRangeOverlap(strNatRange, strPolicyRange, true);
                return TuningUtil.ListEqual(listRange, strPolicyRange);
            }

            return false;
        }

        /// <summary>
        /// Runs only the predicates, never an Apply method. At Off it returns false at once. At
        /// Name it tries the four exact and name-level checks. At Content it tries those four and
        /// then the four content checks. Any other depth value also returns false. The first
        /// predicate that passes ends the search, in the same order that ApplyStaticNatByRuleSet
        /// uses.
        /// </summary>
        public override bool CheckOverlap()
        {
            try
            {
                if (natMergeDepth == NATMergeDepth.Off)
                {
                    return false;
                }

                if (natMergeDepth == NATMergeDepth.Name || natMergeDepth == NATMergeDepth.Content)
                {
                    bool result = StaticNat_Policy_1_1();
                    if (result)
                    {
                        return result;
                    }

                    result = StaticNat_Policy_1_2();
                    if (result)
                    {
                        return result;
                    }

                    result = StaticNat_Policy_2_1();
                    if (result)
                    {
                        return result;
                    }

                    result = StaticNat_Policy_2_2();
                    if (result)
                    {
                        return result;
                    }

                    if (natMergeDepth == NATMergeDepth.Content)
                    {
                        result = StaticNat_Policy_1_3();
                        if (result)
                        {
                            return result;
                        }

                        result = StaticNat_Policy_1_4();
                        if (result)
                        {
                            return result;
                        }

                        result = StaticNat_Policy_2_3();
                        if (result)
                        {
                            return result;
                        }

                        result = StaticNat_Policy_2_4();
                        if (result)
                        {
                            return result;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // The message is logged and the exception is rethrown, so callers still see the
                // failure. The other catch blocks in this class do the same.
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + e.Message);
                throw e;
            }            

            return false;
        }

        /// <summary>
        /// Builds a VIP for the whole NAT. Its external range is the single range of the mapped
        /// address, and its mapped start is the start of the first real range. A VIP is made and
        /// registered only when the mapped address resolves to exactly one range and the real
        /// address to at least one. Otherwise the method returns the empty result, and every caller
        /// then leaves the policy addresses alone. The name is "vip-" plus the external start, with
        /// a port suffix when port forwarding is set.
        /// </summary>
        public string GenerateVIP()
        {
            try
            {
                string strResult = "";

                List<string> strStaticRange = natStatic.GetMappedAddrRange(natStatic.MappedAddr, natStatic.MappedType, natBase);
                List<string> strNatRange = natBase._FWAddressCollections.GetRangeFormatAddress(natStatic.RealAddr);

                if (strNatRange.Count > 0 && strStaticRange.Count > 0)
                {
                    // Only the first real range is used, so extra real ranges do not widen the
                    // VIP.
                    string strNatIp = strNatRange[0];
                    string[] strNatSpiltIp = strNatIp.Split('-');
                    // A value that does not split into exactly two parts is logged as an error,
                    // but processing continues.
                    if (strNatSpiltIp.Length != 2)
                    {
                        ConverterManager.Instance.CurrentLogger.Error("Illegal translated destination address " + natStatic.RealAddr + "\r\n");
                    }

                    if (strStaticRange.Count == 1)
                    {
                        string strStaticIp = strStaticRange[0];
                        string[] strStaticSpiltIp = strStaticIp.Split('-');
                        if (strStaticSpiltIp.Length != 2)
                        {
                            ConverterManager.Instance.CurrentLogger.Error("Illegal original destination address " + natStatic.MappedAddr + "\r\n");
                        }

                        VIP vip = new VIP();
                        vip.Name = "vip-" + strStaticSpiltIp[0];
                        vip.ExtIPStart = strStaticSpiltIp[0];
                        vip.ExtIPEnd = strStaticSpiltIp[1];
                        // The ASA interface name is translated through ASANatIF, and an interface
                        // with no entry there becomes "any".
                        if (natBase.ASANatIF.ContainsKey(natStatic.MappedIF))
                        {
                            vip.ExtInterface = natBase.ASANatIF[natStatic.MappedIF].MappedName;
                        }
                        else
                        {
                            vip.ExtInterface = "any";
                        }
                        vip.MappedIPStart = strNatSpiltIp[0];

                        if (fwRule.listService.Count > 0 && !fwRule.listService.Contains("ALL"))
                        {
                            List<ServiceValueRange> strRange = natBase._FWServiceCollections.GetRangeFormatService(fwRule.listService[0]);
                            if (strRange.Count > 0)
                            {
                                ServiceValueRange servicerange = strRange[0];
                                if (servicerange.strType == "tcp" || servicerange.strType == "udp")
                                {
                                    string[] dstPortRange = servicerange.strDstPortRange.Split('-');
                                    if (dstPortRange.Length == 2)
                                    {
                                        vip.PortForward = "enable";
                                        vip.Protocol = servicerange.strType;

                                        vip.ExtPortStart = dstPortRange[0];
                                        vip.ExtPortEnd = dstPortRange[1];
                                        vip.MappedPortStart = dstPortRange[0];
                                        vip.MappedPortEnd = dstPortRange[1];

                                        if (dstPortRange[0] == dstPortRange[1])
                                        {
                                            vip.Name += "_" + vip.ExtPortStart;
                                        }
                                        else
                                        {
                                            vip.Name += "_" + vip.ExtPortStart + "_" + vip.ExtPortEnd;
                                        }
                                    }
                                }
                            }
                        }

                        // The VIP is registered in natBase before its name is returned, so the
                        // name a caller places in an address list refers to a stored object.
                        natBase.InsertNatVIP(vip.Name, vip);
                        return vip.Name;
                    }
                }

                return strResult;
            }
            catch (Exception e)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + e.Message);
                throw e;
            }      
        }

        /// <summary>
        /// Builds a VIP for only the part of the real range that overlaps strPolicyAddr, and shifts
        /// that part by the same offset into the mapped range. Like GenerateVIP(), it needs exactly
        /// one mapped range. It returns the empty result when that does not hold, and also when the
        /// overlap is empty.
        /// </summary>
        public string GenerateVIP(string strPolicyAddr)
        {
            try
            {
                string strResult = "";

                List<string> strAddrRange = natStatic.GetMappedAddrRange(natStatic.MappedAddr, natStatic.MappedType, natBase);
                List<string> strRangeNat = natBase._FWAddressCollections.GetRangeFormatAddress(natStatic.RealAddr);
                List<string> strRangePolicy = natBase._FWAddressCollections.GetRangeFormatAddress(strPolicyAddr);
                List<string> strRangeOverlap = TuningUtil.GetListRangeOverlap(strRangeNat, strRangePolicy, true);
                if (strAddrRange.Count > 0 && strRangeOverlap.Count > 0)
                {
                    string[] strRanageNatArray = strRangeNat[0].Split('-');
                    
                    if (strRanageNatArray.Length != 2)
                    {
                        ConverterManager.Instance.CurrentLogger.Error("Illegal translated destination address " + natStatic.RealAddr + "\r\n");
                    }

                    uint unTranslateIPStart = TuningUtil.IP2Int(strRanageNatArray[0]);

                    // Only the first overlap range is used. If the policy address overlaps the
                    // real range in several pieces, the VIP is built for the first piece alone.
                    string[] strRangeOverlapArray = strRangeOverlap[0].Split('-');
                    uint unOverlapIPStart = TuningUtil.IP2Int(strRangeOverlapArray[0]);
                    uint unOverlapIPEnd = TuningUtil.IP2Int(strRangeOverlapArray[1]);

                    if (strAddrRange.Count == 1)
                    {
                        string strStaticRange = strAddrRange[0];
                        string[] strStaticRangeArray = strStaticRange.Split('-');
                        if (strStaticRangeArray.Length != 2)
                        {
                            ConverterManager.Instance.CurrentLogger.Error("Illegal original destination address " + natStatic.MappedAddr + "\r\n");
                        }

                        uint unStaticStart = TuningUtil.IP2Int(strStaticRangeArray[0]);
                        uint unStaticEnd = TuningUtil.IP2Int(strStaticRangeArray[1]);

                        uint unCalStaticStart = unOverlapIPStart - unTranslateIPStart + unStaticStart;
                        uint unCalStaticEnd = unOverlapIPEnd - unTranslateIPStart + unStaticStart;

                        VIP vip = new VIP();
                        vip.Name = "vip-" + strStaticRangeArray[0];
                        vip.ExtIPStart = TuningUtil.Int2IP(unCalStaticStart);
                        vip.ExtIPEnd = TuningUtil.Int2IP(unCalStaticEnd);
                        if (natBase.ASANatIF.ContainsKey(natStatic.MappedIF))
                        {
                            vip.ExtInterface = natBase.ASANatIF[natStatic.MappedIF].MappedName;
                        }
                        else
                        {
                            vip.ExtInterface = "any";
                        }
                        vip.MappedIPStart = strRangeOverlapArray[0];

                        if (fwRule.listService.Count > 0 && !fwRule.listService.Contains("ALL"))
                        {
                            List<ServiceValueRange> strRange = natBase._FWServiceCollections.GetRangeFormatService(fwRule.listService[0]);
                            if (strRange.Count > 0)
                            {
                                ServiceValueRange servicerange = strRange[0];
                                if (servicerange.strType == "tcp" || servicerange.strType == "udp")
                                {
                                    string[] dstPortRange = servicerange.strDstPortRange.Split('-');
                                    if (dstPortRange.Length == 2)
                                    {
                                        vip.PortForward = "enable";
                                        vip.Protocol = servicerange.strType;

                                        vip.ExtPortStart = dstPortRange[0];
                                        vip.ExtPortEnd = dstPortRange[1];
                                        vip.MappedPortStart = dstPortRange[0];
                                        vip.MappedPortEnd = dstPortRange[1];

                                        if (dstPortRange[0] == dstPortRange[1])
                                        {
                                            vip.Name += "_" + vip.ExtPortStart;
                                        }
                                        else
                                        {
                                            vip.Name += "_" + vip.ExtPortStart + "_" + vip.ExtPortEnd;
                                        }
                                    }
                                }
                            }
                        }

                        natBase.InsertNatVIP(vip.Name, vip);
                        return vip.Name;
                    }
                }

                return strResult;
            }
            catch (Exception e)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + e.Message);
                throw e;
            }      
        }

        /// <summary>
        /// Exact destination apply, made in place. When StaticNat_Policy_1_1 passes, fwRule's
        /// destination interface becomes the translated real-side interface and its destination
        /// becomes the VIP name. The interface change and the comment are applied even when
        /// GenerateVIP returns the empty result; in that case the destination addresses stay as
        /// they were. The predicate result is returned, so false means fwRule was not touched.
        /// </summary>
        public bool ApplyDestinationExact_1_1(string package)
        {
            bool bResult = StaticNat_Policy_1_1();
            if(false == bResult)
            {
                return bResult;
            }

            if (natBase.ASANatIF.ContainsKey(natStatic.RealIF))
            {
                fwRule.listDstIntf.Clear();
                fwRule.listDstIntf.Add(natBase.ASANatIF[natStatic.RealIF].MappedName);   
            }
                
            string strVIPName = GenerateVIP();
            if (!string.IsNullOrEmpty(strVIPName))
            {
                fwRule.listDstAddr.Clear();
                fwRule.listDstAddr.Add(strVIPName);

                // All four destination apply methods pass (false, true, SNATType.Non) here. The
                // source apply methods pass true and false with an Interface or IPPool type.
                fwRule.UpdateNATType(false, true, SNATType.Non); 
            }

            fwRule.strAutoGenComment = fwRule.strComment + " applied by " + string.Join("-", natStatic.Comment);

            return bResult;
        }

        /// <summary>
        /// Name-level destination apply. It makes the same edits as 1_1, but to a clone, so fwRule
        /// stays as it was. The clone is handed to InsertNatPolicy with the package and fwRule's
        /// original name.
        /// </summary>
        public bool ApplyDestinationExact_1_2(string package)
        {
            bool bResult = StaticNat_Policy_1_2();
            if (false == bResult)
            {
                return bResult;
            }

            PolicyOrg policy = fwRule.Clone();
            if (natBase.ASANatIF.ContainsKey(natStatic.RealIF))
            {
                policy.listDstIntf.Clear();
                policy.listDstIntf.Add(natBase.ASANatIF[natStatic.RealIF].MappedName);
            }

            string strVIPName = GenerateVIP();
            if (!string.IsNullOrEmpty(strVIPName))
            {
                policy.listDstAddr.Clear();
                policy.listDstAddr.Add(strVIPName);

                policy.UpdateNATType(false, true, SNATType.Non); 
            }

            policy.strAutoGenComment = policy.strComment + " applied by " + string.Join("-", natStatic.Comment);

            InsertNatPolicy(package, fwRule.strOrigName, policy);

            return bResult;
        }

        /// <summary>
        /// Content-level destination apply, made in place. The VIP is narrowed to the overlap
        /// between the real address and the first destination address only, so later destination
        /// entries play no part in the VIP.
        /// </summary>
        public bool ApplyDestinationContent_1_3(string package)
        {
            bool bResult = StaticNat_Policy_1_3();
            if (false == bResult)
            {
                return bResult;
            }

            if (natBase.ASANatIF.ContainsKey(natStatic.RealIF))
            {
                fwRule.listDstIntf.Clear();
                fwRule.listDstIntf.Add(natBase.ASANatIF[natStatic.RealIF].MappedName);
            }
                
            // The first destination must be read before the list is cleared below. Reversing the
            // two steps would index an empty list.
            string strVIPName = GenerateVIP(fwRule.listDstAddr[0]);
            if (!string.IsNullOrEmpty(strVIPName))
            {
                fwRule.listDstAddr.Clear();
                fwRule.listDstAddr.Add(strVIPName);

                fwRule.UpdateNATType(false, true, SNATType.Non); 
            }

            fwRule.strAutoGenComment = fwRule.strComment + " applied by " + string.Join("-", natStatic.Comment);

            return bResult;
        }

        /// <summary>
        /// Broadest destination apply, made on a clone. Unlike 1_3, it calls GenerateVIP without a
        /// policy address, so the VIP covers the whole NAT range even when the destination is
        /// "all".
        /// </summary>
        public bool ApplyDestinationContent_1_4(string package)
        {
            bool bResult = StaticNat_Policy_1_4();
            if (false == bResult)
            {
                return bResult;
            }

            PolicyOrg policy = fwRule.Clone();
            if (natBase.ASANatIF.ContainsKey(natStatic.RealIF))
            {
                policy.listDstIntf.Clear();
                policy.listDstIntf.Add(natBase.ASANatIF[natStatic.RealIF].MappedName);
            }

            string strVIPName = GenerateVIP();
            if (!string.IsNullOrEmpty(strVIPName))
            {
                policy.listDstAddr.Clear();
                policy.listDstAddr.Add(strVIPName);

                policy.UpdateNATType(false, true, SNATType.Non); 
            }

            policy.strAutoGenComment = policy.strComment + " applied by " + string.Join("-", natStatic.Comment);

            InsertNatPolicy(package, fwRule.strOrigName, policy);

            return bResult;
        }

        /// <summary>
        /// Exact source apply, made in place. The destination interface becomes the translated
        /// mapped-side interface. Source NAT is then set up through a VIP in central NAT mode, or
        /// otherwise through the interface or an IP pool.
        /// </summary>
        public bool ApplySourceExact_2_1(string package)
        {
            bool bResult = StaticNat_Policy_2_1();
            if (false == bResult)
            {
                return bResult;
            }

            if (natBase.ASANatIF.ContainsKey(natStatic.MappedIF))
            {
                fwRule.listDstIntf.Clear();
                fwRule.listDstIntf.Add(natBase.ASANatIF[natStatic.MappedIF].MappedName);
            }

            // In central NAT mode the static NAT becomes a VIP flagged for source NAT and listed
            // as an implied object of the rule. The flag is set only if the VIP landed in the
            // local scope. If GenerateVIP returns "", no implied object is added and the rule is
            // not flagged for source NAT.
            if (UseCentralNat)
            {
                string strVIPName = GenerateVIP();
                if (natBase._FWAddressCollections.VIPC.FWCollection.ContainsKey(ScopeType.Local) &&
                    natBase._FWAddressCollections.VIPC.FWCollection[ScopeType.Local].ContainsKey(strVIPName))
                {
                    VIP vip = natBase._FWAddressCollections.VIPC.FWCollection[ScopeType.Local][strVIPName];
                    vip.NatSrcVIP = "enable";
                }

                if (!string.IsNullOrEmpty(strVIPName))
                {
                    if (fwRule.listImpliedObject == null)
                    {
                        fwRule.listImpliedObject = new List<string>();
                    }

                    fwRule.listImpliedObject.Add(strVIPName);

                    fwRule.UpdateNATType(true, false, SNATType.Interface);
                }
            }
            else
            {
                // Without central NAT, a mapped type of "interface" gives interface source NAT.
                // Any other type turns the mapped address ranges into IP pools, which are appended
                // to fwRule.listPoolName, so pools already on the rule are kept.
                if (natStatic.MappedType == "interface")
                {
                    fwRule.UpdateNATType(true, false, SNATType.Interface);
                }
                else
                {
                    if (fwRule.listPoolName == null)
                    {
                        fwRule.listPoolName = new List<string>();
                    }

                    List < string > strPoolRange = natStatic.GetMappedAddrRange(natStatic.MappedAddr, natStatic.MappedType, natBase);
                    List<string> ipPools = natStatic.GenerateIPPool(strPoolRange, natBase);

                    fwRule.listPoolName.AddRange(ipPools);
                    fwRule.UpdateNATType(true, false, SNATType.IPPool);
                }
            }

            fwRule.strAutoGenComment = fwRule.strComment + " applied by " + string.Join("-", natStatic.Comment);

            return bResult;
        }

        /// <summary>
        /// Name-level source apply, made on a clone. The clone's source list is replaced by what
        /// GetOverlapAddressName returns for RealAddr and the matching entry. Source NAT is then
        /// set up as in 2_1.
        /// </summary>
        public bool ApplySourceExact_2_2(string package)
        {
            bool bResult = StaticNat_Policy_2_2();
            if (false == bResult)
            {
                return bResult;
            }

            PolicyOrg policy = fwRule.Clone();
            if (natBase.ASANatIF.ContainsKey(natStatic.MappedIF))
            {
                policy.listDstIntf.Clear();
                policy.listDstIntf.Add(natBase.ASANatIF[natStatic.MappedIF].MappedName);
            }

            // Only the source address that matches the NAT address by name is passed to
            // GetOverlapAddressName.
            policy.listSrcAddr = GetOverlapAddressName(natStatic.RealAddr, fwRule.listSrcAddr.Find(s => CheckAddressName(natStatic.RealAddr, new List<string>() { s })));

            if (UseCentralNat)
            {
                string strVIPName = GenerateVIP();
                if (natBase._FWAddressCollections.VIPC.FWCollection.ContainsKey(ScopeType.Local) &&
                    natBase._FWAddressCollections.VIPC.FWCollection[ScopeType.Local].ContainsKey(strVIPName))
                {
                    VIP vip = natBase._FWAddressCollections.VIPC.FWCollection[ScopeType.Local][strVIPName];
                    vip.NatSrcVIP = "enable";
                }

                if (!string.IsNullOrEmpty(strVIPName))
                {
                    if (policy.listImpliedObject == null)
                    {
                        policy.listImpliedObject = new List<string>();
                    }

                    policy.listImpliedObject.Add(strVIPName);

                    policy.UpdateNATType(true, false, SNATType.Interface);
                }
            }
            else
            {
                if (natStatic.MappedType == "interface")
                {
                    policy.UpdateNATType(true, false, SNATType.Interface);
                }
                else
                {
                    List<string> result = natStatic.GetMappedAddrRange(natStatic.MappedAddr, natStatic.MappedType, natBase);

                    // The clone's pool list is replaced rather than appended to. The in-place
                    // methods, by contrast, add to any pools already on the rule.
                    policy.listPoolName = natStatic.GenerateIPPool(result, natBase);

                    policy.UpdateNATType(true, false, SNATType.IPPool);
                }
            }

            policy.strAutoGenComment = policy.strComment + " applied by " + string.Join("-", natStatic.Comment);

            InsertNatPolicy(package, fwRule.strOrigName, policy);

            return bResult;
        }

        /// <summary>
        /// Content-level source apply, made in place. Central NAT mode uses the full-NAT VIP.
        /// Otherwise the IP pool is not the whole mapped range but the slice that corresponds to
        /// the first policy source range.
        /// </summary>
        public bool ApplySourceContent_2_3(string package)
        {
            bool bResult = StaticNat_Policy_2_3();
            if (false == bResult)
            {
                return bResult;
            }

            if (natBase.ASANatIF.ContainsKey(natStatic.MappedIF))
            {
                fwRule.listDstIntf.Clear();
                fwRule.listDstIntf.Add(natBase.ASANatIF[natStatic.MappedIF].MappedName);
            }

            if (UseCentralNat)
            {
                string strVIPName = GenerateVIP();
                if (natBase._FWAddressCollections.VIPC.FWCollection.ContainsKey(ScopeType.Local) &&
                    natBase._FWAddressCollections.VIPC.FWCollection[ScopeType.Local].ContainsKey(strVIPName))
                {
                    VIP vip = natBase._FWAddressCollections.VIPC.FWCollection[ScopeType.Local][strVIPName];
                    vip.NatSrcVIP = "enable";
                }

                if (!string.IsNullOrEmpty(strVIPName))
                {
                    if (fwRule.listImpliedObject == null)
                    {
                        fwRule.listImpliedObject = new List<string>();
                    }

                    fwRule.listImpliedObject.Add(strVIPName);

                    fwRule.UpdateNATType(true, false, SNATType.Interface);
                }
            }
            else
            {
                if (natStatic.MappedType == "interface")
                {
                    fwRule.UpdateNATType(true, false, SNATType.Interface);
                }
                else
                {
                    if (fwRule.listPoolName == null)
                    {
                        fwRule.listPoolName = new List<string>();
                    }

                    List<string> strPoolRange = natStatic.GetMappedAddrRange(natStatic.MappedAddr, natStatic.MappedType, natBase);

                    List<string> strNatRange = natBase._FWAddressCollections.GetRangeFormatAddress(natStatic.RealAddr);
                    List<string> strPolicyRange = natBase._FWAddressCollections.GetRangeFormatAddress(fwRule.listSrcAddr[0]);

                    // StaticNat_Policy_2_3 already required non-empty range lists for RealAddr and
                    // for the source list as a whole. Here only the first source entry is
                    // resolved, and only its first range is used.
                    string[] strStaticRangeArray = strNatRange[0].Split('-');
                    // If the mapped address resolves to no ranges, the real range takes its place.
                    // The offset is then zero, and the pool equals the policy source range itself.
                    string[] strOrgRangeArray = (strPoolRange.Count > 0 ? strPoolRange[0] : strNatRange[0]).Split('-');
                    string[] strPolicyRangeArray = strPolicyRange[0].Split('-');

                    uint unDstIP = TuningUtil.IP2Int(strStaticRangeArray[0]);
                    uint unOrgIP = TuningUtil.IP2Int(strOrgRangeArray[0]);

                    uint unPolicyStartIP = TuningUtil.IP2Int(strPolicyRangeArray[0]);
                    uint unPolicyEndIP = TuningUtil.IP2Int(strPolicyRangeArray[1]);

                    uint unPoolIPStart = unPolicyStartIP - unDstIP + unOrgIP;
                    uint unPoolIPEnd = unPolicyEndIP - unDstIP + unOrgIP;

                    string strPool = TuningUtil.Int2IP(unPoolIPStart) + "-" + TuningUtil.Int2IP(unPoolIPEnd);

                    List<string> ipPools = natStatic.GenerateIPPool(new List<string> { strPool }, natBase);

                    fwRule.listPoolName.AddRange(ipPools);
                    fwRule.UpdateNATType(true, false, SNATType.IPPool);
                }
            }

            fwRule.strAutoGenComment = fwRule.strComment + " applied by " + string.Join("-", natStatic.Comment);

            return bResult;
        }

        /// <summary>
        /// Broadest source apply, made on a clone. The clone's source list is replaced by the
        /// result of CalculateAddress, and source NAT is then set up as in 2_2.
        /// </summary>
        public bool ApplySourceContent_2_4(string package)
        {
            bool bResult = StaticNat_Policy_2_4();
            if (false == bResult)
            {
                return bResult;
            }

            PolicyOrg policy = fwRule.Clone();
            if (natBase.ASANatIF.ContainsKey(natStatic.MappedIF))
            {
                policy.listDstIntf.Clear();
                policy.listDstIntf.Add(natBase.ASANatIF[natStatic.MappedIF].MappedName);
            }

            // When CalculateAddress finds neither shared names nor shared content, it returns an
            // empty list, and the clone is left with no source addresses.
            policy.listSrcAddr = CalculateAddress(natStatic.RealAddr, fwRule.listSrcAddr);

            if (UseCentralNat)
            {
                string strVIPName = GenerateVIP();
                if (natBase._FWAddressCollections.VIPC.FWCollection.ContainsKey(ScopeType.Local) &&
                    natBase._FWAddressCollections.VIPC.FWCollection[ScopeType.Local].ContainsKey(strVIPName))
                {
                    VIP vip = natBase._FWAddressCollections.VIPC.FWCollection[ScopeType.Local][strVIPName];
                    vip.NatSrcVIP = "enable";
                }

                if (!string.IsNullOrEmpty(strVIPName))
                {
                    if (policy.listImpliedObject == null)
                    {
                        policy.listImpliedObject = new List<string>();
                    }

                    policy.listImpliedObject.Add(strVIPName);

                    policy.UpdateNATType(true, false, SNATType.Interface);
                }
            }
            else
            {
                if (natStatic.MappedType == "interface")
                {
                    policy.UpdateNATType(true, false, SNATType.Interface);
                }
                else
                {
                    List<string> result = natStatic.GetMappedAddrRange(natStatic.MappedAddr, natStatic.MappedType, natBase);

                    policy.listPoolName = natStatic.GenerateIPPool(result, natBase);

                    policy.UpdateNATType(true, false, SNATType.IPPool);
                }
            }

            policy.strAutoGenComment = policy.strComment + " applied by " + string.Join("-", natStatic.Comment);

            InsertNatPolicy(package, fwRule.strOrigName, policy);

            return bResult;
        }

        /// <summary>
        /// Decides whether one side wholly contains the other. True with bUseNatAddr true means the
        /// first NAT range lies entirely within the policy ranges, so the NAT name can stand in.
        /// True with bUseNatAddr false means the policy ranges lie within the NAT, so the policy
        /// names are kept. A false result leaves bUseNatAddr true. Only strNatRange[0] is compared,
        /// so extra ranges of a multi-range NAT address play no part.
        /// </summary>
        public bool CheckAddressFullInclusive(string strAddr, List<string> listPolicyAddr, out bool bUseNatAddr)
        {
            bUseNatAddr = true;

            //natAddr fully inlcude PolicyAddr , we need to create new natAddr or use new range
            List<string> strNatRange = natBase._FWAddressCollections.GetRangeFormatAddress(strAddr);
            List<string> strPolicyRange = new List<string>();
            foreach (string domain in listPolicyAddr)
            {
                List<string> result = natBase._FWAddressCollections.GetRangeFormatAddress(domain);
                strPolicyRange.AddRange(result);
            }

            List<string> listOverlap = TuningUtil.GetListRangeOverlap(strNatRange, strPolicyRange, true);
            if (listOverlap.Count == 0)
            {
                return false;
            }

            if (listOverlap.Count == 1)
            {
                // existing natAddr fully include the policy addr
                if (strNatRange[0] == listOverlap[0])
                {
                    bUseNatAddr = true;
                    return true;
                }
                else if (strPolicyRange.Count == 1 && strPolicyRange[0] == listOverlap[0])
                {
                    // generate new policyAddr
                    bUseNatAddr = false;
                    return true;
                }
            }
            else if (listOverlap.Count > 1)
            {
                List<string> listOverlapMerge = TuningUtil.MergeListRangeOverlap(listOverlap);
                if (listOverlapMerge.Count > 0)
                {
                    foreach (string isp in listOverlapMerge)
                    {
                        string strRangeOverlap = TuningUtil.GetRangeOverlap(isp, strNatRange[0], true);
                        if (strNatRange[0].Equals(strRangeOverlap))
                        {
                            bUseNatAddr = true;
                            return true;
                        }
                    }
                }
                

                // Otherwise, the policy counts as inside the NAT only if every policy range string
                // also appears among the overlaps, meaning none of them was clipped.
                List<string> listPolicyMapRange = TuningUtil.GetListNameOverlap(strPolicyRange, listOverlap);
                if (listPolicyMapRange.Count == strPolicyRange.Count)
                {
                    bUseNatAddr = false;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns true when any NAT range overlaps any policy range. CalculateAddressContent calls
        /// it only after CheckAddressFullInclusive has returned false, so a true result there means
        /// a partial overlap.
        /// </summary>
        public bool CheckAddressPartialOverlap(string strAddr, List<string> listPolicyAddr)
        {
            List<string> strNatRange = natBase._FWAddressCollections.GetRangeFormatAddress(strAddr);
            List<string> strPolicyRange = new List<string>();
            foreach (string domain in listPolicyAddr)
            {
                List<string> result = natBase._FWAddressCollections.GetRangeFormatAddress(domain);
                strPolicyRange.AddRange(result);
            }

            List<string> listOverlap = TuningUtil.GetListRangeOverlap(strNatRange, strPolicyRange, true);
            if (listOverlap.Count == 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Works out, for each NAT address in turn, which address names stand for its common ground
        /// with the policy list, and appends them all to one result. Full inclusion adds either the
        /// NAT name or every policy name. Partial overlap adds, for each overlap range, the policy
        /// name with exactly that range or a newly generated address. No overlap adds nothing and
        /// only writes a debug log. Names are not de-duplicated, so policy names can appear once
        /// for each NAT address that includes them.
        /// </summary>
        public List<string> CalculateAddressContent(List<string> listNatAddr, List<string> listPolicyAddr)
        {
            List<string> listCalAddr = new List<string>();
            foreach (string natdomain in listNatAddr)
            {
                bool bUseNatAddr = true;
                if (CheckAddressFullInclusive(natdomain, listPolicyAddr, out bUseNatAddr))
                {               
                    string domain = string.Join(",", listPolicyAddr.ToArray());

                    ConverterManager.Instance.CurrentLogger.Debug("Detect address full inclusive between nat address " + natdomain + " and policy address " + domain);

                    if (bUseNatAddr)
                    {
                        listCalAddr.Add(natdomain);
                    }
                    else
                    {
                        listCalAddr.AddRange(listPolicyAddr);
                    }
                }
                else if (CheckAddressPartialOverlap(natdomain, listPolicyAddr))
                {
                    string domain = string.Join(",", listPolicyAddr.ToArray());

                    ConverterManager.Instance.CurrentLogger.Debug("Detect address partial overlap between nat address " + natdomain + " and policy address " + domain);

                    //generate new overlap address
                    List<string> strNatRange = natBase._FWAddressCollections.GetRangeFormatAddress(natdomain);
                    Dictionary<string, string> mapRange = new Dictionary<string, string>();
                    List<string> strPolicyRange = new List<string>();
                    foreach (string domain1 in listPolicyAddr)
                    {
                        List<string> result = natBase._FWAddressCollections.GetRangeFormatAddress(domain1);
                        foreach (string range in result)
                        {
                            // When several policy names resolve to the same range, the first one
                            // listed is the one reused.
                            if (!mapRange.ContainsKey(range))
                            {
                                mapRange.Add(range, domain1);
                            }
                            strPolicyRange.Add(range);
                        }
                    }
                    List<string> listRangeOverlap = TuningUtil.GetListRangeOverlap(strNatRange, strPolicyRange, true);
                    if (listRangeOverlap.Count > 0)
                    {
                        foreach (string range in listRangeOverlap)
                        {
                            if (mapRange.ContainsKey(range))
                            {
                                listCalAddr.Add(mapRange[range]);
                            }
                            else
                            {
                                string strAddr = GenerateAddressFromRange(range);
                                listCalAddr.Add(strAddr);
                            }
                        }
                    }
                }
                else
                {
                    string domain = string.Join(",", listPolicyAddr.ToArray());

                    ConverterManager.Instance.CurrentLogger.Debug("Detect address no overlap between nat address " + natdomain + " and policy address " + domain);
                }
            }

            return listCalAddr;
        }


        // NAT Source pool : 1.1.1.1 - 1.1.1.8
        // NAT Destination : 2.2.2.1/24
        // Policy Source   : any
        // ---------------------------------
        // Expected source : 1.1.1.1 - 1.1.1.8
        // ---------------------------------

        // NAT Source pool : 1.1.1.1 - 1.1.1.8
        // NAT Destination : 2.2.2.1/24
        // Policy Source   : 3.3.3.0/24
        // ---------------------------------
        // Expected source : 3.3.3.0/24
        // ---------------------------------

        // NAT Source pool : 1.1.1.1 - 1.1.1.8
        // NAT Destination : 2.2.2.1/24
        // Policy Source   : group_source, where group_source is defined as {1.1.1.1 - 1.1.1.2, 1.1.1.2 - 1.1.1.3}
        // ---------------------------------
        // Expected source : 1.1.1.1 - 1.1.1.8
        // ---------------------------------

        // NAT Source pool : 1.1.1.1 - 1.1.1.8
        // NAT Destination : 2.2.2.1/24
        // Policy Source   : group_source, where group_source is defined as {1.1.1.3 - 1.1.1.10, 1.1.1.15 - 1.1.1.20}
        // ---------------------------------
        // Expected source : 1.1.1.1 - 1.1.1.8
        // ---------------------------------

        // NAT Source pool : 1.1.1.1 - 1.1.1.10
        // NAT Destination : 2.2.2.1/24
        // Policy Source   : group_source, where group_source is defined as {1.1.1.3 - 1.1.1.10, 1.1.1.15 - 1.1.1.20}
        // ---------------------------------
        // Expected source : {1.1.1.1 - 1.1.1.2, group_source}
        // ---------------------------------

        // NAT Source pool : 1.1.1.1 - 1.1.1.10
        // NAT Destination : 2.2.2.1/24
        // Policy Source   : group_source, where group_source is defined as {1.1.1.3 - 1.1.1.10, 1.1.1.15 - 1.1.1.20}
        // ---------------------------------
        // Expected source : {1.1.1.1 - 1.1.1.2, group_source}
        // ---------------------------------

        // NAT Source pool : 1.1.1.1 - 1.1.1.13
        // NAT Destination : 2.2.2.1/24
        // Policy Source   : group_source, where group_source is defined as {1.1.1.3 - 1.1.1.10, 1.1.1.15 - 1.1.1.20}
        // ---------------------------------
        // Expected source : {1.1.1.1 - 1.1.1.2, group_source, 1.1.1.12 - 1.1.1.13}
        // ---------------------------------
        public List<string> CalculateAddress(string NatSrcAddr, List<string> listSrcAddr)
        {
            // Any "all" entry in the policy source short-circuits to the NAT address alone, even
            // when other names come before it. Otherwise both sides are flattened with FlatAddress
            // and compared first by name, then by range content.
            List<string> listCalAddr = new List<string>();

            // Retrieve a list of policy addresses
            List<string> listPolicySrcAddr = new List<string>();
            foreach (string addrname in listSrcAddr)
            {
                if (addrname.Equals("all"))
                {
                    listCalAddr.Add(NatSrcAddr);
                    return listCalAddr;
                }

                listPolicySrcAddr.AddRange(natBase._FWAddressCollections.FlatAddress(addrname));
            }

            // Retrieve a list NAT source addresses
            List<string> listNatSrcAddr = new List<string>();
            listNatSrcAddr.AddRange(natBase._FWAddressCollections.FlatAddress(NatSrcAddr));

            //judge by name
            listCalAddr = TuningUtil.GetListNameOverlap(listPolicySrcAddr, listNatSrcAddr);
            // Some flattened names are shared. If every NAT name is among them, the NAT name
            // itself is returned. If every policy name is, the policy list is returned unchanged.
            // Otherwise the leftover policy names are compared by content against the NAT names.
            // If that comparison finds nothing, only the shared names are returned.
            if (listCalAddr.Count > 0)
            {
                // All NAT source addresses are already included in policy source address
                if (TuningUtil.ListEqual(listCalAddr, listNatSrcAddr))
                {
                    return new List<string> { NatSrcAddr };
                }

                // Formulate a list consisting of addresses that are in "listPolicySrcAddr" list but are not in "listCalAddr" list
                // (listCalAddr already contains some policy addresses of "listPolicySrcAddr" list)
                List<string> listPolicyAddrLeft = new List<string>();
                foreach (string item in listPolicySrcAddr)
                {
                    if (!listCalAddr.Contains(item))
                    {
                        listPolicyAddrLeft.Add(item);
                    }
                }

                if (listPolicyAddrLeft.Count > 0)
                {
                    // As NAT source addresses do not qualify to be one of policy source addresses,
                    // further analyze the inclusion relationship between "listNatSrcAddr" against "listPolicyAddrLeft"
                    // and that of "listPolicyAddrLeft" against "listNatSrcAddr"
                    List<string> listCommon = CalculateAddressContent(listNatSrcAddr, listPolicyAddrLeft);
                    if (listCommon.Count > 0)
                    {
                        // Generate a list of common IP ranges between policy source address ranges and NAT source address range
                        List<string> strPolicyAddrRangeOrigin = natBase._FWAddressCollections.GetRangeFormatAddress(listSrcAddr[0]);
                        if (strPolicyAddrRangeOrigin.Count > 1)
                        {
                            strPolicyAddrRangeOrigin = TuningUtil.MergeListRangeOverlap(strPolicyAddrRangeOrigin);
                        }

                        List<string> strNatAddrRangeOrigin = natBase._FWAddressCollections.GetRangeFormatAddress(NatSrcAddr);
                        if (strNatAddrRangeOrigin.Count > 1)
                        {
                            strNatAddrRangeOrigin = TuningUtil.MergeListRangeOverlap(strNatAddrRangeOrigin);
                        }

                        // if NAT source addresses and policy source addresses are equal,
                        // the final set of addresses must be that of original policy addresses.
                        // This is to maintain the order of source address entries.
                        if (TuningUtil.ListEqual(strPolicyAddrRangeOrigin, strNatAddrRangeOrigin))
                        {
                            return listSrcAddr;
                        }

                        // The result lists the shared names first, followed by whatever
                        // CalculateAddressContent produced for the leftover policy names.
                        listCalAddr.AddRange(listCommon);
                    }
                }
                // Total match found
                else if (listPolicyAddrLeft.Count == 0)
                {
                    return listSrcAddr;
                }
            }
            else
            {
                // No names are shared, so the content result is used instead. If it equals the
                // flattened NAT list, the NAT name is used once. If it equals the flattened policy
                // list, the original unflattened policy names are kept. Otherwise the computed
                // names are used. An empty content result leaves the returned list empty.
                List<string> listContent = CalculateAddressContent(listNatSrcAddr, listPolicySrcAddr);
                if (listContent.Count > 0)
                {
                    if (TuningUtil.ListEqual(listNatSrcAddr, listContent))
                    {
                        listCalAddr.Add(NatSrcAddr);
                    }
                    else if (TuningUtil.ListEqual(listPolicySrcAddr, listContent))
                    {
                        listCalAddr.AddRange(listSrcAddr);
                    }
                    else
                    {
                        listCalAddr.AddRange(listContent);
                    }
                }
            }

            return listCalAddr;
        }

        /// <summary>
        /// Applies the first matching rule, in the same order in which CheckOverlap tests them: the
        /// four exact and name-level methods, then the four content methods at Content depth only.
        /// Each Apply method re-runs its own predicate and returns false without edits when it
        /// fails, so each later step sees fwRule unchanged. A successful step ends the sequence.
        /// Every path that does not throw returns listNatPolicy, whether or not any step applied.
        /// </summary>
        public List<PolicyOrg> ApplyStaticNatByRuleSet(string package)
        {
            try
            {
                bool bApplyStaticNat = ApplyDestinationExact_1_1(package);
                if (bApplyStaticNat)
                {
                    return listNatPolicy;
                }

                bApplyStaticNat = ApplyDestinationExact_1_2(package);
                if (bApplyStaticNat)
                {
                    return listNatPolicy;
                }

                bApplyStaticNat = ApplySourceExact_2_1(package);
                if (bApplyStaticNat)
                {
                    return listNatPolicy;
                }

                bApplyStaticNat = ApplySourceExact_2_2(package);
                if (bApplyStaticNat)
                {
                    return listNatPolicy;
                }

                if (natMergeDepth == NATMergeDepth.Content)
                {
                    bApplyStaticNat = ApplyDestinationContent_1_3(package);
                    if (bApplyStaticNat)
                    {
                        return listNatPolicy;
                    }

                    bApplyStaticNat = ApplyDestinationContent_1_4(package);
                    if (bApplyStaticNat)
                    {
                        return listNatPolicy;
                    }

                    bApplyStaticNat = ApplySourceContent_2_3(package);
                    if (bApplyStaticNat)
                    {
                        return listNatPolicy;
                    }

                    bApplyStaticNat = ApplySourceContent_2_4(package);
                    if (bApplyStaticNat)
                    {
                        return listNatPolicy;
                    }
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
