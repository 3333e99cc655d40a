/*
 * Applies a Cisco ASA dynamic twice-NAT entry whose source is a host to one firewall policy. The
 * policy gets source NAT either through the interface or through IP pools built from the mapped
 * range. Four predicates test the policy at rising looseness: exact single source and destination,
 * name match, content match, and a destination of "all" with a content-matched source.
 * CheckOverlap and ApplyTwiceNatByRuleSet run them in that order under the TwiceDynamicNat merge
 * depth, with the content tests only at Content depth and the last one skipped under
 * RestrictedAddressMatch. The exact case edits the policy in place; every other case inserts a
 * narrowed clone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalneTec.Utils;
using DevComponents.DotNetBar;
using NLog;

namespace DalneTec.Model.Tuning
{
    public class ASATwiceNatSourceDynamicHostHelper : ASATwiceNatHelper
    {
        public ASATwiceNatSourceDynamicHostHelper(CiscoASATwiceNat nat, PolicyOrg policy, NATTuningBase Base)
            : base(nat, policy, Base)
        {
            // The depth is read from the TwiceDynamicNat entry, so that key must exist in
            // ASANatMergeDepth.
            natMergeDepth = natBase.ASANatMergeDepth[CiscoASANATType.TwiceDynamicNat];
        }

        // Hit.Policy.1.1
        private bool TwiceNat_Policy_1_1()
        {
            // 1.1. Compare original interface
            bool bIntf = natTwice.CheckSrcIntfMatch(fwRule, natTwice.RealIF, natBase);
            // 1.1.2. Compare original IP
            bool bSrc = fwRule.listSrcAddr.Count == 1 && fwRule.listSrcAddr.Contains(natTwice.SrcRealAddr);
            // 1.1.3. Compare des address 
            bool bDst = fwRule.listDstAddr.Count == 1 && fwRule.listDstAddr.Contains(natTwice.DstRealAddr);
            // 1.1.4. Compare service
            bool bSrv = CheckServiceOverlap(natTwice.DstRealServ, fwRule.listService[0]);
            
            if (bIntf && bSrc && bDst && bSrv)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Name test: the source and the destination only need a name match somewhere in their
        /// lists, with no limit on count.
        /// </summary>
        private bool TwiceNat_Policy_1_2()
        {
            bool bIntf = natTwice.CheckSrcIntfMatch(fwRule, natTwice.RealIF, natBase);

            bool bSrc = CheckAddressName(natTwice.SrcRealAddr, fwRule.listSrcAddr);

            bool bDst = CheckAddressName(natTwice.DstRealAddr, fwRule.listDstAddr);

            bool bSrv = CheckServiceOverlap(natTwice.DstRealServ, fwRule.listService[0]);

            if (bIntf && bSrc && bDst && bSrv)
            {
                return true;
            }

            return false;
        }

        // Hit.Policy.2.1
        private bool TwiceNat_Policy_2_1()
        {
            // 1.1. Compare original interface
            bool bIntf = natTwice.CheckSrcIntfMatch(fwRule, natTwice.RealIF, natBase);
           
            // 1.1.2. Compare original IP
            bool bSrc = fwRule.listSrcAddr.Contains("all") || CheckAddressContent(natTwice.SrcRealAddr, fwRule.listSrcAddr);

            // 1.1.3. Compare des address 
            bool bDst = fwRule.listDstAddr.Contains("all") || CheckAddressContent(natTwice.DstRealAddr, fwRule.listDstAddr);

            // 1.1.4. Compare service
            bool bSrv = CheckServiceOverlap(natTwice.DstRealServ, fwRule.listService[0]);

            if (bIntf && bSrc && bDst && bSrv)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Loosest test: the policy destinations must contain "all" and the NAT must name a real
        /// destination, which later replaces "all"; the source must overlap by content.
        /// </summary>
        private bool TwiceNat_Policy_2_2()
        {
            bool bIntf = natTwice.CheckSrcIntfMatch(fwRule, natTwice.RealIF, natBase);
            bool bSrc = CheckAddressContent(natTwice.SrcRealAddr, fwRule.listSrcAddr);
            bool bDst = (fwRule.listDstAddr.Contains("all") && !string.IsNullOrEmpty(natTwice.DstRealAddr));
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
                    bMatched = TwiceNat_Policy_2_1();
                    if (bMatched)
                        return true;

                    // This last test is skipped under RestrictedAddressMatch, because it relies on
                    // the policy destination being "all".
                    bool bRest = ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch;
                    if (!bRest)
                    {
                        bMatched = TwiceNat_Policy_2_2();
                        if (bMatched)
                            return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Changes the original policy in place; nothing is cloned or inserted.
        /// </summary>
        public bool ApplySourceExactly_1_1(string package)
        {
            bool bMached = TwiceNat_Policy_1_1();
            if (!bMached)
                return false;

            MergeInterface(fwRule, natTwice.RealIF, natTwice.MappedIF);

            // A mapped type of "interface" selects SNATType.Interface, so no pool is built.
            if (natTwice.SrcMappedType == "interface")
            {
                fwRule.UpdateNATType(true, false, SNATType.Interface);
            }
            else
            {
                List<string> listMappedAddrRange = natTwice.GetMappedAddrRange(natTwice.SrcMappedAddr, natTwice.SrcMappedType, natBase);
                List<string> listPoolNames = GenerateIPPool(listMappedAddrRange);

                // The new pools are appended to any the policy already has, and the list is
                // created on first use.
                if (fwRule.listPoolName == null)
                    fwRule.listPoolName = new List<string>();

                fwRule.listPoolName.AddRange(listPoolNames);

                fwRule.UpdateNATType(true, false, SNATType.IPPool);
            }

            fwRule.strAutoGenComment = fwRule.strComment + " applied by " + natTwice.Comment;

            return true;
        }

        public bool ApplySourceExactly_1_2(string package)
        {
            bool bMached = TwiceNat_Policy_1_2();
            if (!bMached)
                return false;

            // From here on, each Apply works on a clone that InsertNatPolicy files under the
            // original policy name. The clone's pool list is replaced rather than appended.
            PolicyOrg newFwRule = fwRule.Clone();
            MergeInterface(newFwRule, natTwice.RealIF, natTwice.MappedIF);
            if (natTwice.SrcMappedType == "interface")
            {
                newFwRule.UpdateNATType(true, false, SNATType.Interface);
            }
            else
            {
                List<string> listMappedAddrRange = natTwice.GetMappedAddrRange(natTwice.SrcMappedAddr, natTwice.SrcMappedType, natBase);
                List<string> listPoolNames = GenerateIPPool(listMappedAddrRange);
                newFwRule.listPoolName = listPoolNames;
                newFwRule.UpdateNATType(true, false, SNATType.IPPool);
            }
            // Narrows the source to the overlap between the first name-matching policy source and
            // the NAT real source.
            newFwRule.listSrcAddr = GetOverlapAddressName(newFwRule.listSrcAddr.Find(s => CheckAddressName(natTwice.SrcRealAddr, new List<string>() { s })), natTwice.SrcRealAddr);
            if (!string.IsNullOrEmpty(natTwice.DstRealAddr))
            {
                string dntAdddr = natTwice.DstRealAddr;
                if (TuningUtil.IsIPAddress(natTwice.DstRealAddr))
                    dntAdddr = GenerateAddressFromRange(natTwice.DstRealAddr + "-" + natTwice.DstRealAddr);
                
                newFwRule.listDstAddr = GetOverlapAddressName(newFwRule.listDstAddr[0], dntAdddr);
            }
            // The service is merged from the NAT real service. The clone's own comment becomes the
            // NAT comment, while the generated comment keeps the original policy comment.
            MergeService(newFwRule, natTwice.DstRealServ);
            newFwRule.strAutoGenComment = fwRule.strComment + " applied by " + natTwice.Comment;
            newFwRule.strComment = natTwice.Comment;

            InsertNatPolicy(package, fwRule.strOrigName, newFwRule);
            return true;
        }

        public bool ApplySourceContent_2_1(string package)
        {
            bool bMached = TwiceNat_Policy_2_1();
            if (!bMached)
                return false;

            PolicyOrg newFwRule = fwRule.Clone();
            MergeInterface(newFwRule, natTwice.RealIF, natTwice.MappedIF);
            if (natTwice.SrcMappedType == "interface")
            {
                newFwRule.UpdateNATType(true, false, SNATType.Interface);
            }
            else
            {
                List<string> listMappedAddrRange = natTwice.GetMappedAddrRange(natTwice.SrcMappedAddr, natTwice.SrcMappedType, natBase);
                List<string> listPoolNames = GenerateIPPool(listMappedAddrRange);
                newFwRule.listPoolName = listPoolNames;
                newFwRule.UpdateNATType(true, false, SNATType.IPPool);
            }
            // Name overlap is tried first; when it yields nothing, the source falls back to the
            // range overlap with the NAT real source.
            List<string> listOverlap = GetOverlapAddressName(newFwRule.listSrcAddr[0], natTwice.SrcRealAddr);
            if (listOverlap.Count > 0)
                newFwRule.listSrcAddr = listOverlap;
            else
                newFwRule.listSrcAddr = GetOverlapAddressRange(newFwRule.listSrcAddr[0], natTwice.SrcRealAddr);

            if (!string.IsNullOrEmpty(natTwice.DstRealAddr))
            {
                string dntAdddr = natTwice.DstRealAddr;
                if (TuningUtil.IsIPAddress(natTwice.DstRealAddr))
                    dntAdddr = GenerateAddressFromRange(natTwice.DstRealAddr + "-" + natTwice.DstRealAddr);

                // Same fallback for the destination, though the range overlap is taken against the
                // NAT real destination itself rather than the generated address object.
                listOverlap = GetOverlapAddressName(newFwRule.listDstAddr[0], dntAdddr);
                if (listOverlap.Count > 0)
                    newFwRule.listDstAddr = listOverlap;
                else
                    newFwRule.listDstAddr = GetOverlapAddressRange(newFwRule.listDstAddr[0], natTwice.DstRealAddr);
            }
            MergeService(newFwRule, natTwice.DstRealServ);
            newFwRule.strAutoGenComment = fwRule.strComment + " applied by " + natTwice.Comment;
            newFwRule.strComment = natTwice.Comment;

            InsertNatPolicy(package, fwRule.strOrigName, newFwRule);
            return true;
        }

        public bool ApplySourceContent_2_2(string package)
        {
            bool bMached = TwiceNat_Policy_2_2();
            if (!bMached)
                return false;

            PolicyOrg newFwRule = fwRule.Clone();
            MergeInterface(newFwRule, natTwice.RealIF, natTwice.MappedIF);
            if (natTwice.SrcMappedType == "interface")
            {
                newFwRule.UpdateNATType(true, false, SNATType.Interface);
            }
            else
            {
                List<string> listMappedAddrRange = natTwice.GetMappedAddrRange(natTwice.SrcMappedAddr, natTwice.SrcMappedType, natBase);
                List<string> listPoolNames = GenerateIPPool(listMappedAddrRange);
                newFwRule.listPoolName = listPoolNames;
                newFwRule.UpdateNATType(true, false, SNATType.IPPool);
            }
            List<string> listOverlap = GetOverlapAddressName(newFwRule.listSrcAddr[0], natTwice.SrcRealAddr);
            if (listOverlap.Count > 0)
                newFwRule.listSrcAddr = listOverlap;
            else
                newFwRule.listSrcAddr = GetOverlapAddressRange(newFwRule.listSrcAddr[0], natTwice.SrcRealAddr);
            // The "all" destination that satisfied TwiceNat_Policy_2_2 is replaced by the NAT real
            // destination, which that predicate required to be non-empty.
            newFwRule.listDstAddr.Clear();            
            newFwRule.listDstAddr.Add(natTwice.DstRealAddr);
            MergeService(newFwRule, natTwice.DstRealServ);
             
            newFwRule.strAutoGenComment = fwRule.strComment + " applied by " + natTwice.Comment;
            newFwRule.strComment = natTwice.Comment;

            InsertNatPolicy(package, fwRule.strOrigName, newFwRule);
            return true;
        }

        /// <summary>
        /// Tries the four Apply steps from strictest to loosest and stops at the first success.
        /// Only the content steps depend on the merge depth, and the last one is skipped under
        /// RestrictedAddressMatch. The same listNatPolicy is returned whether or not a step
        /// matched; exceptions are logged and rethrown.
        /// </summary>
        public List<PolicyOrg> ApplyTwiceNatByRuleSet(string package)
        {
            try
            {
                bool bMached = ApplySourceExactly_1_1(package);
                if (bMached)
                    return listNatPolicy;

                bMached = ApplySourceExactly_1_2(package);
                if (bMached)
                    return listNatPolicy;
                                
                if (natMergeDepth == NATMergeDepth.Content)
                {
                    bMached = ApplySourceContent_2_1(package);
                    if (bMached)
                        return listNatPolicy;

                    bool bRest = ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch;
                    if (!bRest)
                    {
                        bMached = ApplySourceContent_2_2(package);
                        if (bMached)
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
