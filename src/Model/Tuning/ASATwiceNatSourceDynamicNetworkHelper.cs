using DalneTec.Utils;
using System;
using System.Collections.Generic;

namespace DalneTec.Model.Tuning
{
    public class ASATwiceNatSourceDynamicNetworkHelper : ASATwiceNatHelper
    {
        public ASATwiceNatSourceDynamicNetworkHelper(CiscoASATwiceNat nat, PolicyOrg policy, NATTuningBase Base)
            : base(nat, policy, Base)
        {
            // The merge depth for twice dynamic NAT decides which match strategies CheckOverlap
            // will try.
            natMergeDepth = natBase.ASANatMergeDepth[CiscoASANATType.TwiceDynamicNat];
        }

        #region private
        // 1.1 source address name exactly equal, 
        // destination ip in twicenat need to be equal to policy;
        // ip pool size = 1;
        // service overlap;
        private bool TwiceNat_Policy_1_1()
        {
            // Interface match is computed first but combined with the other conditions only at the
            // end, so all checks run even when this one fails.
            bool bSrcIntfMatch = natTwice.CheckSrcIntfMatch(fwRule, natTwice.RealIF, natBase);
            bool bSrcRealAddrName = false;
            // A policy with more than one source address never matches here, even if one of them
            // is the NAT source.
            if (fwRule.listSrcAddr.Count == 1)
            {
                // The policy keyword "all" pairs only with the NAT keyword "any"; any other source
                // must match the policy's single entry by exact name.
                if (fwRule.listSrcAddr[0] == "all"
                    && natTwice.SrcRealAddr == "any")
                {
                    bSrcRealAddrName = true;
                }
                else if (fwRule.listSrcAddr[0] == natTwice.SrcRealAddr)
                {
                    bSrcRealAddrName = true;
                }
            }
            bool bDstRealAddrName = false;
            // An empty NAT destination places no limit on the policy's destination, so any
            // destination list passes.
            if (string.IsNullOrEmpty(natTwice.DstRealAddr))
            {
                bDstRealAddrName = true;
            }
            else if (fwRule.listDstAddr.Count == 1)
            {
                if (fwRule.listDstAddr[0] == "all"
                    && natTwice.DstRealAddr == "any")
                {
                    bDstRealAddrName = true;
                }
                else if (fwRule.listDstAddr[0] == natTwice.DstRealAddr)
                {
                    bDstRealAddrName = true;
                }
            }
            // Only the policy's first service is compared, so the policy must have at least one
            // service or indexing throws.
            bool bDstRealServ = CheckServiceOverlap(natTwice.DstRealServ, fwRule.listService[0]);

            if (bSrcIntfMatch
                && bSrcRealAddrName
                && bDstRealAddrName
                && bDstRealServ)
            {
                return true;
            }
            return false;
        }

        // 1.2 source address name exactly equal,
        // destination ip is empty and policy's destination address is 'all';
        // ip pool size = 1;
        // service overlap;
        private bool TwiceNat_Policy_1_2()
        {
            bool bSrcIntfMatch = natTwice.CheckSrcIntfMatch(fwRule, natTwice.RealIF, natBase);
            bool bSrcRealAddrName = false;
            if (fwRule.listSrcAddr.Count == 1)
            {
                if (fwRule.listSrcAddr[0] == "all"
                    && natTwice.SrcRealAddr == "any")
                {
                    bSrcRealAddrName = true;
                }
                else if (CheckAddressName(natTwice.SrcRealAddr, fwRule.listSrcAddr))
                {
                    bSrcRealAddrName = true;
                }
            }
            bool bDstRealAddrName = false;
            if (string.IsNullOrEmpty(natTwice.DstRealAddr))
            {
                bDstRealAddrName = true;
            }
            else if (fwRule.listDstAddr.Count == 1)
            {
                if (fwRule.listDstAddr[0] == "all"
                    && natTwice.DstRealAddr == "any")
                {
                    bDstRealAddrName = true;
                }
                else if (fwRule.listDstAddr[0] == natTwice.DstRealAddr)
                {
                    bDstRealAddrName = true;
                }
            }
            bool bDstRealServ = CheckServiceOverlap(natTwice.DstRealServ, fwRule.listService[0]);
            if (bSrcIntfMatch
                && bSrcRealAddrName
                && bDstRealAddrName
                && bDstRealServ)
            {
                return true;
            }
            return false;
        }

        // 1.3 source address name exactly equal, 
        // destination ip has only one ip which can be covered by policy's destination address, need to add IPPool for destination address;
        // ip pool size = 1;
        // service overlap or equal;
        private bool TwiceNat_Policy_1_3()
        {
            // In restricted address mode, a policy whose source includes "all" is rejected before
            // any other check.
            bool bTuningRestrictAddrMatch = ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch;
            if (bTuningRestrictAddrMatch
                && fwRule.listSrcAddr.Contains("all"))
            {
                return false;
            }

            bool bSrcIntfMatch = natTwice.CheckSrcIntfMatch(fwRule, natTwice.RealIF, natBase);
            bool bSrcRealAddrName = false;
            if (fwRule.listSrcAddr.Count == 1)
            {
                if (fwRule.listSrcAddr[0] == "all"
                    && natTwice.SrcRealAddr == "any")
                {
                    bSrcRealAddrName = true;
                }
                else if (CheckAddressName(natTwice.SrcRealAddr, fwRule.listSrcAddr))
                {
                    bSrcRealAddrName = true;
                }
            }
            bool bDstRealAddrName = false;
            if (string.IsNullOrEmpty(natTwice.DstRealAddr))
            {
                bDstRealAddrName = true;
            }
            else if (fwRule.listDstAddr.Count == 1)
            {
                if (fwRule.listDstAddr[0] == "all"
                    && natTwice.DstRealAddr == "any")
                {
                    bDstRealAddrName = true;
                }
                else if (CheckAddressName(natTwice.DstRealAddr, fwRule.listDstAddr))
                {
                    bDstRealAddrName = true;
                }
            }
            bool bDstRealServ = CheckServiceOverlap(natTwice.DstRealServ, fwRule.listService[0]);

            if (bSrcIntfMatch
                && bSrcRealAddrName
                && bDstRealAddrName
                && bDstRealServ)
            {
                return true;
            }
            return false;
        }

        // 1.4 source address content equal to policy's source address, 
        // destination ip in twicenat need to be equal to policy;
        // ip pool size = 1;
        // service overlap;
        private bool TwiceNat_Policy_1_4()
        {
            bool bSrcIntfMatch = natTwice.CheckSrcIntfMatch(fwRule, natTwice.RealIF, natBase);
            bool bSrcRealAddrName = false;
            if (fwRule.listSrcAddr.Count == 1)
            {
                // A NAT source of "any" accepts any single policy source, whatever its name or
                // content.
                if (natTwice.SrcRealAddr == "any")
                {
                    bSrcRealAddrName = true;
                }
                else if (CheckAddressContent(natTwice.SrcRealAddr, fwRule.listSrcAddr))
                {
                    bSrcRealAddrName = true;
                }
            }
            bool bDstRealAddrName = false;
            if (string.IsNullOrEmpty(natTwice.DstRealAddr))
            {
                bDstRealAddrName = true;
            }
            else if (fwRule.listDstAddr.Count == 1)
            {
                if (fwRule.listDstAddr[0] == "all"
                    && natTwice.DstRealAddr == "any")
                {
                    bDstRealAddrName = true;
                }
                else if (CheckAddressName(natTwice.DstRealAddr, fwRule.listDstAddr))
                {
                    bDstRealAddrName = true;
                }
            }
            bool bDstRealServ = CheckServiceOverlap(natTwice.DstRealServ, fwRule.listService[0]);

            if (bSrcIntfMatch
                && bSrcRealAddrName
                && bDstRealAddrName
                && bDstRealServ)
            {
                return true;
            }
            return false;
        }

        // 2.1 policy's source and destination address name/content not 'all' but overlap to source/destination ip in twicenat 
        // there maybe 2 ip or iprange in a address;
        // ip pool size == all matched address count; for example, fwRule source address 'net_172.168.66.0',
        // nat's source address is 172.168.66.1-172.168.66.3
        // so we have to create 3 ip pool for it.
        // source interface/address in policy has overlap with nat ;
        // service overlap;
        private bool TwiceNat_Policy_2_1()
        {
            bool bSrcIntfMatch = natTwice.CheckSrcIntfMatch(fwRule, natTwice.RealIF, natBase);
            // Both source and destination must pass the range test; a policy side containing "all"
            // fails it.
            bool bSrcRealAddrRange = NatAddrContainsPolicyAddr(natTwice.SrcRealAddr, fwRule.listSrcAddr);
            bool bDstRealAddrRange = NatAddrContainsPolicyAddr(natTwice.DstRealAddr, fwRule.listDstAddr);
            bool bDstRealServ = CheckServiceOverlap(natTwice.DstRealServ, fwRule.listService[0]);

            if (bSrcIntfMatch
                && bSrcRealAddrRange
                && bDstRealAddrRange
                && bDstRealServ)
            {
                return true;
            }
            return false;
        }

        // 2.2 policy source name equal or source overlap to twicenat;
        // destination ip has only one ip which can be covered by policy's destination address, need to add IPPool for destination address;
        // ip pool size == 1;
        // service overlap or equal.
        private bool TwiceNat_Policy_2_2()
        {
            // In restricted address mode, a policy whose destination includes "all" is rejected.
            bool bTuningRestrictAddrMatch = ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch;
            if (bTuningRestrictAddrMatch
                && fwRule.listDstAddr.Contains("all"))
            {
                return false;
            }

            bool bSrcIntfMatch = natTwice.CheckSrcIntfMatch(fwRule, natTwice.RealIF, natBase);
            // destination address in fortigate is 'all' is the best match;
            bool bSrcRealAddrRange = fwRule.listSrcAddr.Contains("all") || CheckAddressContent(natTwice.SrcRealAddr, fwRule.listSrcAddr);
            // "all" on either policy side counts as a match without checking content.
            bool bDstRealAddrRange = fwRule.listDstAddr.Contains("all") || CheckAddressContent(natTwice.DstRealAddr, fwRule.listDstAddr);
            bool bDstRealServ = CheckServiceOverlap(natTwice.DstRealServ, fwRule.listService[0]);

            if (bSrcIntfMatch
                && bSrcRealAddrRange
                && bDstRealAddrRange
                && bDstRealServ)
            {
                return true;
            }
            return false;
        }

        // 2.3 policy source name equal or source overlap to twicenat;
        // destination ip is empty and policy which can be covered by policy's destination address, need to add IPPool for destination address;
        // source interface/address in policy has overlap with twicenat;
        // service overlap or equal.
        private bool TwiceNat_Policy_2_3()
        {
            bool bTuningRestrictAddrMatch = ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch;
            if (bTuningRestrictAddrMatch
                && fwRule.listDstAddr.Contains("all"))
            {
                return false;
            }

            bool bSrcIntfMatch = natTwice.CheckSrcIntfMatch(fwRule, natTwice.RealIF, natBase);
            // destination address in fortigate is 'all' is the best match;
            bool bSrcRealAddrRange = CheckAddressContent(natTwice.SrcRealAddr, fwRule.listSrcAddr);
            // This matches only when the policy destination includes "all" and the NAT has a
            // destination of its own.
            bool bDstRealAddrRange = fwRule.listDstAddr.Contains("all") && !string.IsNullOrEmpty(natTwice.DstRealAddr);
            bool bDstRealServ = CheckServiceOverlap(natTwice.DstRealServ, fwRule.listService[0]);

            if (bSrcIntfMatch
                && bSrcRealAddrRange
                && bDstRealAddrRange
                && bDstRealServ)
            {
                return true;
            }
            return false;
        }
        #endregion

        #region Method
        // true : natAddr all in policyAddr;
        // false : not all in policyAddr;
        public bool NatAddrContainsPolicyAddr(string NatAddr, List<string> PolicyAddr)
        {
            // A policy containing "all" always returns false, so "all" is never treated as a range
            // here.
            if (PolicyAddr.Contains("all"))
                return false;

            List<string> listNatRangeAddr = natBase._FWAddressCollections.GetRangeFormatAddress(NatAddr);
            // convert to range format;
            List<string> listPolicyRangeAddr = new List<string>();
            foreach (string addr in PolicyAddr)
            {
                List<string> listRangeAddr = natBase._FWAddressCollections.GetRangeFormatAddress(addr);
                listPolicyRangeAddr.AddRange(listRangeAddr);
            }

            // If either side yields no ranges, the result is false.
            if (listNatRangeAddr.Count > 0 && listPolicyRangeAddr.Count > 0)
            {
                // The result is true only when the overlap list equals the policy range list
                // exactly, so every policy range must be wholly covered by the NAT ranges.
                List<string> listOverlapRange = TuningUtil.GetListRangeOverlap(listNatRangeAddr, listPolicyRangeAddr, true);

                // the overlap range is equal to policy range, means nat range all contain in policy range
                return TuningUtil.ListEqual(listOverlapRange, listPolicyRangeAddr);
            }
            return false;
        }

        #endregion

        #region only used by releated rule;
        public override bool CheckOverlap()
        {
            // With depth none, no overlap is reported at all.
            if (natMergeDepth == NATMergeDepth.Off)
                return false;

            // name equal in service and address 
            if (natMergeDepth == NATMergeDepth.Name || natMergeDepth == NATMergeDepth.Content)
            {
                // The strategies run from narrowest to broadest and the first match wins, so
                // reordering them changes which rule a policy is paired with.
                bool bTwiceNat = TwiceNat_Policy_1_1();
                if (bTwiceNat)
                    return true;

                bTwiceNat = TwiceNat_Policy_1_2();
                if (bTwiceNat)
                    return true;

                bTwiceNat = TwiceNat_Policy_1_3();
                if (bTwiceNat)
                    return true;

                // based on content;
                if (natMergeDepth == NATMergeDepth.Content)
                {
                    // The content-based strategies 1.4 and 2.x run only at Content depth.
                    bTwiceNat = TwiceNat_Policy_1_4();
                    if (bTwiceNat)
                        return true;

                    bTwiceNat = TwiceNat_Policy_2_1();
                    if (bTwiceNat)
                        return true;

                    bTwiceNat = TwiceNat_Policy_2_2();
                    if (bTwiceNat)
                        return true;

                    bTwiceNat = TwiceNat_Policy_2_3();
                    if (bTwiceNat)
                        return true;
                }
            }

            return false;
        }
        #endregion

        #region eySight only used;
        /// <summary>
        /// Builds one pool per range of the mapped source and links each pool to the policy once.
        /// </summary>
        public void GenerateIPPool(PolicyOrg natpolicy)
        {
            if (natpolicy.listPoolName == null)
                natpolicy.listPoolName = new List<string>();

            List<string> listransRangeAddr = natBase._FWAddressCollections.GetRangeFormatAddress(natTwice.SrcMappedAddr);
            foreach (string addr in listransRangeAddr)
            {
                // Entries that do not split into exactly two parts are skipped and create no pool.
                string[] ip_arr = addr.Split('-');
                if (ip_arr.Length == 2)
                {
                    IPPool newPool = new IPPool();
                    newPool.Type = "overload";
                    if (ip_arr[0].Equals(ip_arr[1]))
                    {
                        newPool.Name = "ippool-" + ip_arr[0];
                        newPool.StartIP = ip_arr[0];
                        newPool.EndIP = ip_arr[0];
                    }
                    else
                    {
                        newPool.Name = "ippool-" + addr;
                        newPool.StartIP = ip_arr[0];
                        newPool.EndIP = ip_arr[1];
                    }

                    // The pool is inserted on every pass, even when its name is already on the
                    // policy.
                    natBase.InsertNatIPPool(newPool.Name, newPool);
                    // The name check keeps each pool name on the policy only once, and the NAT
                    // type is set only when a new name is added.
                    if (natpolicy.listPoolName.Count == 0
                        || (!natpolicy.listPoolName.Contains(newPool.Name)))
                    {
                        natpolicy.listPoolName.Add(newPool.Name);
                        natpolicy.UpdateNATType(true, false, SNATType.IPPool);
                    }
                }
            }
        }

        #region apply 
        // 1.1 source address name exactly equal, 
        // destination ip in twicenat need to be equal to policy;
        // ip pool size = 1;
        // service overlap;
        public bool ApplySourceExactly_1_1(string package)
        {
            bool bTwiceNat = TwiceNat_Policy_1_1();
            if (!bTwiceNat)
                return false;

            // The clone leaves the original policy unchanged; the new policy is queued next to it
            // under the original's name.
            PolicyOrg newPolicyOrg = new PolicyOrg();
            newPolicyOrg = fwRule.Clone();
            // The NAT type is reset so the clone does not carry the original's NAT flags before
            // new ones are set.
            newPolicyOrg.nNATType = 0;
            MergeInterface(newPolicyOrg, natTwice.RealIF, natTwice.MappedIF, true);
            if (natTwice.SrcMappedType == "interface")
            {
                newPolicyOrg.UpdateNATType(true, false, SNATType.Interface);
            }
            else
            {
                // ignore dencity mode;
                List<string> listTransRangeAddr = natTwice.GetMappedAddrRange(natTwice.SrcMappedAddr, natTwice.SrcMappedType, natBase);
                // new policy need ippool;
                List<string> listNewPool = GenerateIPPool(listTransRangeAddr);
                // New pools are appended to any pools the clone already holds, whereas 1.3 and 1.4
                // replace the list.
                if (newPolicyOrg.listPoolName == null)
                    newPolicyOrg.listPoolName = new List<string>();
                newPolicyOrg.listPoolName.AddRange(listNewPool);
                newPolicyOrg.UpdateNATType(true, false, SNATType.IPPool);
            }

            // The destination is narrowed only when the NAT names one; otherwise the cloned
            // destination stays.
            if (!string.IsNullOrEmpty(natTwice.DstRealAddr))
            {
                newPolicyOrg.listDstAddr = CalculateAddress(natTwice.DstRealAddr, fwRule.listDstAddr);
            }
            newPolicyOrg.strAutoGenComment = fwRule.strComment + " applied by " + natTwice.Comment;
            newPolicyOrg.strComment = natTwice.Comment;
            InsertNatPolicy(package, fwRule.strOrigName, newPolicyOrg);
            return true;
        }

        // 1.2 source address name exactly equal,
        // destination ip is empty and policy's destination address is 'all';
        // ip pool size = 1;
        // service overlap;
        public bool ApplySourceExactly_1_2(string package)
        {
            bool bTwiceNat = TwiceNat_Policy_1_2();
            if (bTwiceNat)
            {
                List<string> listTransAddr = CalculateAddress(natTwice.SrcRealAddr, fwRule.listSrcAddr);
                // If narrowing the source leaves it unchanged, the original policy is edited in
                // place and no clone is made.
                if (TuningUtil.ListEqual(listTransAddr, fwRule.listSrcAddr))
                {
                    // policy source address is equal to twiceNat address, 
                    // modify policy destination address to twicenat destination address;
                    // create ippool as twice nat metion;
                    if (!fwRule.SourceNATEnable)
                    {
                        fwRule.UpdateNATType(true, false, SNATType.Interface);
                    }
                    GenerateIPPool(fwRule);
                    // This links the edited policy back to the NAT rule by its index.
                    fwRule.nNatIndex = natTwice.nIndex;
                    // The destination interface is replaced only when the mapped interface is
                    // known; otherwise the existing interfaces stay.
                    if (natBase.ASANatIF.ContainsKey(natTwice.MappedIF))
                    {
                        fwRule.listDstIntf.Clear();
                        fwRule.listDstIntf.Add(natBase.ASANatIF[natTwice.MappedIF].MappedName);
                    }
                    fwRule.strAutoGenComment = fwRule.strComment + " applied by " + natTwice.Comment;
                }
                else
                {
                    PolicyOrg newPolicyOrg = new PolicyOrg();
                    newPolicyOrg = fwRule.Clone();
                    newPolicyOrg.nNATType = 0;
                    // The clone keeps only the source addresses that fall under the NAT source.
                    newPolicyOrg.listSrcAddr = listTransAddr;
                    if (!newPolicyOrg.SourceNATEnable)
                    {
                        newPolicyOrg.UpdateNATType(true, false, SNATType.Interface);
                    }

                    GenerateIPPool(newPolicyOrg);
                    if (natBase.ASANatIF.ContainsKey(natTwice.MappedIF))
                    {
                        newPolicyOrg.listDstIntf.Clear();
                        newPolicyOrg.listDstIntf.Add(natBase.ASANatIF[natTwice.MappedIF].MappedName);
                    }

                    if (!string.IsNullOrEmpty(natTwice.DstRealAddr))
                    {
                        newPolicyOrg.listDstAddr = CalculateAddress(natTwice.DstRealAddr, fwRule.listDstAddr);
                    }

                    newPolicyOrg.strAutoGenComment = fwRule.strComment + " applied by " + natTwice.Comment;
                    newPolicyOrg.strComment = natTwice.Comment;
                    InsertNatPolicy(package, fwRule.strOrigName, newPolicyOrg);
                }
            }
            return bTwiceNat;
        }

        // 1.3 source address name exactly equal, 
        // destination ip has only one ip which can be covered by policy's destination address, need to add IPPool for destination address;
        // ip pool size = 1;
        // service overlap or equal;
        public bool ApplySourceExactly_1_3(string package)
        {
            bool bTwiceNat = TwiceNat_Policy_1_3();
            if (!bTwiceNat)
                return false;

            // Starting with GaldaviaOS 5.0.3, you can specify multiple source and destination addresses in the Source Address and Destination Address fields separated with";" except "all";
            PolicyOrg newPolicyOrg = fwRule.Clone();

            MergeInterface(newPolicyOrg, natTwice.RealIF, natTwice.MappedIF);
            if (natTwice.SrcMappedType == "interface")
            {
                newPolicyOrg.UpdateNATType(true, false, SNATType.Interface);
            }
            else
            {
                // ignore dencity mode;
                List<string> listTransRangeAddr = natTwice.GetMappedAddrRange(natTwice.SrcMappedAddr, natTwice.SrcMappedType, natBase);
                // new policy need ippool;
                newPolicyOrg.listPoolName = GenerateIPPool(listTransRangeAddr);
                newPolicyOrg.UpdateNATType(true, false, SNATType.IPPool);
            }
            // Strategy 1.3 guarantees exactly one source entry, so index 0 is the policy's whole
            // source.
            newPolicyOrg.listSrcAddr = GetOverlapAddressName(newPolicyOrg.listSrcAddr[0], natTwice.SrcRealAddr);

            if (!string.IsNullOrEmpty(natTwice.DstRealAddr))
            {
                newPolicyOrg.listDstAddr = CalculateAddress(natTwice.DstRealAddr, fwRule.listDstAddr);
            }

            // The service is merged with the NAT service instead of being copied unchanged.
            MergeService(newPolicyOrg, natTwice.DstRealServ);
            newPolicyOrg.strAutoGenComment = fwRule.strComment + " applied by " + natTwice.Comment;
            newPolicyOrg.strComment = natTwice.Comment;
            InsertNatPolicy(package, fwRule.strOrigName, newPolicyOrg);
            return true;
        }

        // 1.4 source address content equal to policy's source address, 
        // destination ip in twicenat need to be equal to policy;
        // ip pool size = 1;
        // service overlap;
        public bool ApplySourceContent_1_4(string package)
        {
            bool bTwiceNat = TwiceNat_Policy_1_4();
            if (!bTwiceNat)
                return false;

            // Starting with GaldaviaOS 5.0.3, you can specify multiple source and destination addresses in the Source Address and Destination Address fields separated with";" except "all";
            PolicyOrg newPolicyOrg = fwRule.Clone();

            MergeInterface(newPolicyOrg, natTwice.RealIF, natTwice.MappedIF, true);
            if (natTwice.SrcMappedType == "interface")
            {
                newPolicyOrg.UpdateNATType(true, false, SNATType.Interface);
            }
            else
            {
                // ignore dencity mode;
                List<string> listTransRangeAddr = natTwice.GetMappedAddrRange(natTwice.SrcMappedAddr, natTwice.SrcMappedType, natBase);
                // new policy need ippool;
                newPolicyOrg.listPoolName = GenerateIPPool(listTransRangeAddr);
                newPolicyOrg.UpdateNATType(true, false, SNATType.IPPool);
            }
            // The source is narrowed against the clone's list, which still equals the original's
            // at this point.
            newPolicyOrg.listSrcAddr = CalculateAddress(natTwice.SrcRealAddr, newPolicyOrg.listSrcAddr);
            if (!string.IsNullOrEmpty(natTwice.DstRealAddr))
            {
                newPolicyOrg.listDstAddr = CalculateAddress(natTwice.DstRealAddr, fwRule.listDstAddr);
            }

            MergeService(newPolicyOrg, natTwice.DstRealServ);
            newPolicyOrg.strAutoGenComment = fwRule.strComment + " applied by " + natTwice.Comment;
            newPolicyOrg.strComment = natTwice.Comment;
            InsertNatPolicy(package, fwRule.strOrigName, newPolicyOrg);
            return true;
        }

        // 2.1 policy's source and destination address name/content not 'all' but overlap to source/destination ip in twicenat 
        // there maybe 2 ip or iprange in a address;
        // ip pool size == all matched address count;for example, fwRule source address 'net_172.168.66.0',
        // nat's source address is 172.168.66.1-172.168.66.3
        // so we have to create 3 ip pool for it.
        public bool ApplySourceContent_2_1(string package)
        {
            bool bTwiceNat = TwiceNat_Policy_2_1();
            if (!bTwiceNat)
                return false;

            // Unlike the other strategies, this one changes the original policy in place and
            // queues no new policy.
            MergeInterface(fwRule, natTwice.RealIF, natTwice.MappedIF);

            if (natTwice.SrcMappedType == "interface")
            {
                fwRule.UpdateNATType(true, false, SNATType.Interface);
            }
            else
            {
                // ignore dencity mode;
                List<string> listTransRangeAddr = natTwice.GetMappedAddrRange(natTwice.SrcMappedAddr, natTwice.SrcMappedType, natBase);
                // new policy need ippool;
                List<string> listNewPool = GenerateIPPool(listTransRangeAddr);
                if (fwRule.listPoolName == null)
                    fwRule.listPoolName = new List<string>();
                // Pools are appended to whatever the policy already holds.
                fwRule.listPoolName.AddRange(listNewPool);
                fwRule.UpdateNATType(true, false, SNATType.IPPool);
            }

            fwRule.strAutoGenComment = fwRule.strComment + " applied by " + natTwice.Comment;
            return true;
        }

        // 2.2 policy source name equal or source overlap to twicenat;
        // destination ip has only one ip which can be covered by policy's destination address, need to add IPPool for destination address;
        // ip pool size == 1;
        // service overlap or equal.
        public bool ApplySourceContent_2_2(string package)
        {
            bool bTwiceNat = TwiceNat_Policy_2_2();
            if (bTwiceNat)
            {
                PolicyOrg newPolicyOrg = new PolicyOrg();
                newPolicyOrg = fwRule.Clone();
                newPolicyOrg.nNATType = 0;
                // The source is narrowed to the NAT source, which may leave "all" on the clone if
                // the policy held it.
                newPolicyOrg.listSrcAddr = CalculateAddress(natTwice.SrcRealAddr, fwRule.listSrcAddr);
                if (!newPolicyOrg.SourceNATEnable)
                {
                    newPolicyOrg.UpdateNATType(true, false, SNATType.Interface);
                }

                GenerateIPPool(newPolicyOrg);
                if (natBase.ASANatIF.ContainsKey(natTwice.MappedIF))
                {
                    newPolicyOrg.listDstIntf.Clear();
                    newPolicyOrg.listDstIntf.Add(natBase.ASANatIF[natTwice.MappedIF].MappedName);
                }

                if (!string.IsNullOrEmpty(natTwice.DstRealAddr))
                {
                    newPolicyOrg.listDstAddr = CalculateAddress(natTwice.DstRealAddr, fwRule.listDstAddr);
                }

                newPolicyOrg.strAutoGenComment = fwRule.strComment + " applied by " + natTwice.Comment;
                newPolicyOrg.strComment = natTwice.Comment;
                InsertNatPolicy(package, fwRule.strOrigName, newPolicyOrg);
            }
            return bTwiceNat;
        }

        // 2.3 policy source name equal or source overlap to twicenat;
        // destination ip is empty and policy which can be covered by policy's destination address, need to add IPPool for destination address;
        // source interface/address in policy has overlap with twicenat;
        // service overlap or equal.
        public bool ApplySourceContent_2_3(string package)
        {
            bool bTwiceNat = TwiceNat_Policy_2_3();
            if (!bTwiceNat)
                return false;

            // Starting with GaldaviaOS 5.0.3, you can specify multiple source and destination addresses in the Source Address and Destination Address fields separated with";" except "all";
            PolicyOrg newPolicyOrg = fwRule.Clone();

            MergeInterface(newPolicyOrg, natTwice.RealIF, natTwice.MappedIF);

            if (natTwice.SrcMappedType == "interface")
            {
                newPolicyOrg.UpdateNATType(true, false, SNATType.Interface);
            }
            else
            {
                // ignore dencity mode;
                List<string> listTransRangeAddr = natTwice.GetMappedAddrRange(natTwice.SrcMappedAddr, natTwice.SrcMappedType, natBase);
                // new policy need ippool;
                newPolicyOrg.listPoolName = GenerateIPPool(listTransRangeAddr);
                newPolicyOrg.UpdateNATType(true, false, SNATType.IPPool);
            }

            // Only the policy's first source address is considered, even if there are more.
            List<string> listNatName = GetOverlapAddressName(newPolicyOrg.listSrcAddr[0], natTwice.SrcRealAddr);
            // If no address name overlaps, the clone falls back to an overlapping address range.
            if (listNatName.Count > 0)
            {
                newPolicyOrg.listSrcAddr = listNatName;
            }
            else
            {
                newPolicyOrg.listSrcAddr = GetOverlapAddressRange(newPolicyOrg.listSrcAddr[0], natTwice.SrcRealAddr);
            }

            // The destination is replaced outright by the NAT destination, which strategy 2.3
            // guarantees is non-empty.
            newPolicyOrg.listDstAddr.Clear();
            newPolicyOrg.listDstAddr.Add(natTwice.DstRealAddr);

            MergeService(newPolicyOrg, natTwice.DstRealServ);
            newPolicyOrg.strAutoGenComment = fwRule.strComment + " applied by " + natTwice.Comment;
            newPolicyOrg.strComment = natTwice.Comment;
            InsertNatPolicy(package, fwRule.strOrigName, newPolicyOrg);
            return true;
        }
        #endregion

        // used by Rule Set sight;
        public List<PolicyOrg> ApplyTwiceNatByRuleSet(string package)
        {
            try
            {
                // Strategies are tried in the same order as in CheckOverlap and stop at the first
                // one that applies. The name-level strategies run here whatever the merge depth
                // is.
                bool bTwiceNat = ApplySourceExactly_1_1(package);
                if (bTwiceNat)
                {
                    return listNatPolicy;
                }

                bTwiceNat = ApplySourceExactly_1_2(package);
                if (bTwiceNat)
                {
                    return listNatPolicy;
                }

                bTwiceNat = ApplySourceExactly_1_3(package);
                if (bTwiceNat)
                {
                    return listNatPolicy;
                }

                // CiscoASATwiceNatMergeDepth.byContent;
                if (natMergeDepth == NATMergeDepth.Content)
                {
                    bTwiceNat = ApplySourceContent_1_4(package);
                    if (bTwiceNat)
                    {
                        return listNatPolicy;
                    }

                    bTwiceNat = ApplySourceContent_2_1(package);
                    if (bTwiceNat)
                    {
                        return listNatPolicy;
                    }

                    bTwiceNat = ApplySourceContent_2_2(package);
                    if (bTwiceNat)
                    {
                        return listNatPolicy;
                    }

                    // In restricted mode, 2.3 is skipped here; its own check would also reject a
                    // policy whose destination includes "all".
                    bool bTuningRestrictAddrMatch = ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch;
                    if (!bTuningRestrictAddrMatch)
                    {
                        bTwiceNat = ApplySourceContent_2_3(package);
                        if (bTwiceNat)
                        {
                            return listNatPolicy;
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                // The error is logged and then thrown again, so callers still see the failure.
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + ex.Message);
                throw ex;
            }

            // When nothing applies, the list is returned as it was, which may be empty.
            return listNatPolicy;
        }
        #endregion
    }
}
