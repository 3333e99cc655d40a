/*
 * Decides how one StoneSoft destination NAT rule relates to one firewall policy, then rewrites or
 * clones that policy so its destination is a VIP. The constructor binds the rule, the policy and
 * the tuning base, and builds the match conditions and flags that the numbered checks share.
 * CheckOverlapNew runs the checks in a fixed order and returns the first matching case number.
 * ApplyDestinationNatByRuleSet then builds the VIP with GenerateVIP and calls the Apply method for
 * that case. The helper does not store the case number, so callers must pass the number that
 * CheckOverlapNew returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using DalneTec.Utils;


namespace DalneTec.Model.Tuning
{
    public class SSDestinationRuleNatHelper : SSRuleNatHelper
    {
        /// <summary>
        /// CheckOverlapNew returns these cases as ints. NOMATCH is declared first, so its value is
        /// 0, and the other members follow in declaration order; reordering them changes the
        /// returned numbers.
        /// </summary>
        public enum Match
        {
            SS_RULE_NAT_DESTINATION_HELPER_NOMATCH,
            
            SS_RULE_NAT_DESTINATION_HELPER_1_1,
            SS_RULE_NAT_DESTINATION_HELPER_1_2,

            SS_RULE_NAT_DESTINATION_HELPER_2_1,
            SS_RULE_NAT_DESTINATION_HELPER_2_2,
            SS_RULE_NAT_DESTINATION_HELPER_2_3,
            SS_RULE_NAT_DESTINATION_HELPER_2_4,

            SS_RULE_NAT_DESTINATION_HELPER_3_1,
            SS_RULE_NAT_DESTINATION_HELPER_3_2,

        }

        /// <summary>
        /// Each condition gets its function and the rule and policy lists in the constructor, so it
        /// is built from the lists present when the helper is created.
        /// </summary>
        private MatchCondition2Arg<List<string>, List<string>> fwSrcAddrEqualsNatSrcAddr;       

        private MatchCondition2Arg<List<string>, List<string>> fwDstAddrEqualsNatDstAddr;

        /// <summary>
        /// Binds the Contains method of the policy's service list to the NAT rule's single service
        /// name, so it tests whether that exact string is in the list.
        /// </summary>
        private MatchCondition1Arg<string> fwServiceContainsNatService;

        /// <summary>
        /// Name-based checks pass the labels "Src" or "Dst" to CheckAddressName to pick which side
        /// of each rule it compares. The content-based checks below pass the address lists directly
        /// instead.
        /// </summary>
        private MatchCondition4Arg<SSRuleNat, string, PolicyOrg, string> checkAddressNameNatSrcAddrFwSrcAddr;

        private MatchCondition4Arg<SSRuleNat, string, PolicyOrg, string> checkAddressNameNatDstAddrFwDstAddr;        

        private MatchCondition2Arg<List<string>, List<string>> checkAddressContentNatDstAddrFwDstAddr;

        private MatchCondition2Arg<List<string>, List<string>> checkAddressContentNatSrcAddrFwSrcAddr;

        /// <summary>
        /// Computed once from exact, case-sensitive string entries: "all" in the policy
        /// destinations, "ANY" in the policy services, and a NAT service equal to "ANY".
        /// </summary>
        private bool allInFwDstAddr;
        private bool ANYInFwService;
        private bool ANYEqualsNatService;

        /// <summary>
        /// A helper serves one rule-policy pair, because every condition and flag is fixed here;
        /// another pair needs a new helper.
        /// </summary>
        public SSDestinationRuleNatHelper(SSRuleNat nat, PolicyOrg policy, NATTuningBase Base)
        {
            natRule = nat;
            fwRule = policy;
            // The as cast yields null for a base that is not NATTuningSS, and the dictionary read
            // on the next line then throws a NullReferenceException.
            natBase = (Base as NATTuningSS);
            listNatPolicy = new List<PolicyOrg>();

            natMergeDepth = natBase.SSNatMergeDepth[NATType.StoneSoftRule];

                          
            fwSrcAddrEqualsNatSrcAddr = new MatchCondition2Arg<List<string>, List<string>>(TuningUtil.ListEqual, fwRule.listSrcAddr, natRule.SrcAddr);
 
            fwDstAddrEqualsNatDstAddr = new MatchCondition2Arg<List<string>, List<string>>(TuningUtil.ListEqual, fwRule.listDstAddr, natRule.DstAddr);

            fwServiceContainsNatService = new MatchCondition1Arg<string>(fwRule.listService.Contains, natRule.Service);

            checkAddressNameNatSrcAddrFwSrcAddr = new MatchCondition4Arg<SSRuleNat, string, PolicyOrg, string>
                        (CheckAddressName, natRule, @"Src", fwRule, @"Src");

            checkAddressNameNatDstAddrFwDstAddr = new MatchCondition4Arg<SSRuleNat, string, PolicyOrg, string>
                        (CheckAddressName, natRule, @"Dst", fwRule, @"Dst");

            // The content checks pass the NAT list first and the policy list second, the reverse
            // of the equality conditions above.
            checkAddressContentNatDstAddrFwDstAddr = new MatchCondition2Arg<List<string>, List<string>>
                        (CheckAddressContent, natRule.DstAddr, fwRule.listDstAddr);

            checkAddressContentNatSrcAddrFwSrcAddr = new MatchCondition2Arg<List<string>, List<string>>
                        (CheckAddressContent, natRule.SrcAddr, fwRule.listSrcAddr);

            allInFwDstAddr = fwRule.listDstAddr.Contains(@"all");
            ANYInFwService = fwRule.listService.Contains(@"ANY");
            ANYEqualsNatService = natRule.Service.Equals(@"ANY");


        }
        
        //////1.1/////

        private bool DestinationRuleNat_Policy_1_1() {

            // A case is skipped unless its label, here "1.1", is in the destination-rule option
            // list, so the options can switch cases on and off one by one.
            if (!natBase.SSNatHelperOption[StoneSoftNATHelper.StoneSoftDestinationRule].Contains(@"1.1")) { return false; }
                        
            // This is the exact case: both address lists are equal, and either the policy has a
            // single service equal to the NAT service or the NAT service is "ANY". Example: policy
            // services ["HTTP"] with NAT service "HTTP" match, while ["HTTP","DNS"] match only
            // when the NAT service is "ANY".
            if (fwSrcAddrEqualsNatSrcAddr.isTrue()
                && fwDstAddrEqualsNatDstAddr.isTrue()
                && ((fwRule.listService.Count == 1 && fwRule.listService[0] == natRule.Service) || ANYEqualsNatService)){
                    return true;
                }
                
            return false;
        }
        /////2.1////

        private bool DestinationRuleNat_Policy_2_1() {            
            if (!natBase.SSNatHelperOption[StoneSoftNATHelper.StoneSoftDestinationRule].Contains(@"2.1")) { return false; }
            // Cases 2.1, 3.1 and 3.2 are skipped when the current conversion job asks for
            // restricted address matching.
            if (ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch) return false;

                        
            // Either the source name check passes or the policy destination contains "all". The
            // destination lists must still be equal, and the service matches by containment or by
            // "ANY" on either side.
            if (checkAddressNameNatSrcAddrFwSrcAddr.isTrue() || allInFwDstAddr) {
                if (fwDstAddrEqualsNatDstAddr.isTrue()){
                    if (fwServiceContainsNatService.isTrue() || ANYInFwService || ANYEqualsNatService) { return true; }
                }
            }
             
            return false;
        }

        //////2.2////////

        private bool DestinationRuleNat_Policy_2_2() {
            if (!natBase.SSNatHelperOption[StoneSoftNATHelper.StoneSoftDestinationRule].Contains(@"2.2")) { return false; }
                       
            // Both sides are compared by address name. Cases 2.3 and 2.4 compare the destination,
            // or both sides, by address content instead.
            if (checkAddressNameNatSrcAddrFwSrcAddr.isTrue()
                && checkAddressNameNatDstAddrFwDstAddr.isTrue()
                && (fwServiceContainsNatService.isTrue() ||ANYInFwService||ANYEqualsNatService)) {
 

                return true;
            }
             
            return false;
        }

        ///////2.3////////

        private bool DestinationRuleNat_Policy_2_3() {
            if (!natBase.SSNatHelperOption[StoneSoftNATHelper.StoneSoftDestinationRule].Contains(@"2.3")) { return false; }
            

            if (checkAddressNameNatSrcAddrFwSrcAddr.isTrue()
                && checkAddressContentNatDstAddrFwDstAddr.isTrue()
                && (fwServiceContainsNatService.isTrue() || ANYInFwService || ANYEqualsNatService)) {

                return true;
            }
             
            return false;
        }

        //////2.4/////////

        private bool DestinationRuleNat_Policy_2_4() {
            
            if (!natBase.SSNatHelperOption[StoneSoftNATHelper.StoneSoftDestinationRule].Contains(@"2.4")) { return false; }

            // Compares both sides by content and uses the same service rule as 2.2. It runs after
            // 2.1 through 2.3, so it only decides pairs that those cases rejected.
            return checkAddressContentNatSrcAddrFwSrcAddr.isTrue()
                && checkAddressContentNatDstAddrFwDstAddr.isTrue()
                && (fwServiceContainsNatService.isTrue()
                || (ANYInFwService)
                ||ANYEqualsNatService);
        }

        //////3.1/////////

        private bool DestinationRuleNat_Policy_3_1() {
            
            if (!natBase.SSNatHelperOption[StoneSoftNATHelper.StoneSoftDestinationRule].Contains(@"3.1")) { return false; }

            if (ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch) return false;

            // The policy destination must be exactly the single entry "all". A list such as
            // ["all","srv1"] fails here, even though allInFwDstAddr is true for it.
            return checkAddressContentNatSrcAddrFwSrcAddr.isTrue()
                && (fwRule.listDstAddr.Count==1 && fwRule.listDstAddr[0]==@"all")
                && (fwServiceContainsNatService.isTrue()
                || (fwRule.listService.Contains("ANY"))
                || natRule.Service.Equals("ANY"));
        }

        ///////3.2////////

        private bool DestinationRuleNat_Policy_3_2() {
            if (!natBase.SSNatHelperOption[StoneSoftNATHelper.StoneSoftDestinationRule].Contains(@"3.2")) { return false; }
            

            if (ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch) return false;    

            // Mirrors 3.1: the policy source must be exactly ["all"], and the destinations must
            // match by content.
            return (fwRule.listSrcAddr.Count == 1 && fwRule.listSrcAddr[0] == @"all")
                && checkAddressContentNatDstAddrFwDstAddr.isTrue()
                && (fwServiceContainsNatService.isTrue()
                || fwRule.listService.Contains(@"ANY")
                || natRule.Service.Equals("ANY"));
        }     

        /// <summary>
        /// Always reports no overlap; SSRuleNat.ApplyNatToPolicy calls CheckOverlapNew instead.
        /// </summary>
        public override bool CheckOverlap()
        {
            return false;
        }
        
        /// <summary>
        /// The checks run from 1.1 to 3.2 and the first true one wins, so a pair that meets several
        /// cases gets the earliest. For example, a pair meeting both 1.1 and 2.1 gets 1.1. Moving a
        /// check changes which Apply method runs.
        /// </summary>
        public int CheckOverlapNew() {          

            if (DestinationRuleNat_Policy_1_1()) { return (int)Match.SS_RULE_NAT_DESTINATION_HELPER_1_1; }                      

            if (DestinationRuleNat_Policy_2_1()) { return (int)Match.SS_RULE_NAT_DESTINATION_HELPER_2_1; }

            if (DestinationRuleNat_Policy_2_2()) { return (int)Match.SS_RULE_NAT_DESTINATION_HELPER_2_2; }

            if (DestinationRuleNat_Policy_2_3()) { return (int)Match.SS_RULE_NAT_DESTINATION_HELPER_2_3; }

            if (DestinationRuleNat_Policy_2_4()) { return (int)Match.SS_RULE_NAT_DESTINATION_HELPER_2_4; }

            if (DestinationRuleNat_Policy_3_1()) { return (int)Match.SS_RULE_NAT_DESTINATION_HELPER_3_1; }

            if (DestinationRuleNat_Policy_3_2()) { return (int)Match.SS_RULE_NAT_DESTINATION_HELPER_3_2; }
            
            return (int)Match.SS_RULE_NAT_DESTINATION_HELPER_NOMATCH;
        }

        /// <summary>
        /// Builds and registers a VIP from the first NAT destination address and the translated
        /// destination address, and returns the VIP name or an empty string on failure. Each side
        /// becomes "start-end" range strings. A plain IP becomes "ip-ip". A subnet goes through
        /// LenToMask and GetIPRange, except that prefix 32 becomes "ip-ip". Any other name is
        /// looked up in the address collections.
        /// </summary>
        public string GenerateVIP() {

            List<string> targetRangeList = new List<string>();
            List<string> transRangeList = new List<string>();

            if (TuningUtil.IsIPAddress(natRule.DstAddr[0])) {
                targetRangeList.Add(natRule.DstAddr[0] + @"-" + natRule.DstAddr[0]);
            } else if (TuningUtil.IsSubnet(natRule.DstAddr[0])) {

                string[] ipmask = natRule.DstAddr[0].Split('/');
                if (ipmask.Length == 2) {
                    // A non-numeric prefix makes Convert.ToInt32 throw. GenerateVIP has no catch,
                    // so the exception reaches SSRuleNat.ApplyNatToPolicy, which logs it and
                    // rethrows.
                    int len = Convert.ToInt32(ipmask[1]);
                    if (len == 32) {
                        targetRangeList.Add(ipmask[0] + "-" + ipmask[0]);
                    } else {
                        string mask = TuningUtil.LenToMask(len);
                        targetRangeList.Add(TuningUtil.GetIPRange(ipmask[0], mask));
                    }

                }
            } else if (natBase._FWAddressCollections.CheckPKConstrain(natRule.DstAddr[0])){
                // When CheckPKConstrain is true for the name, this error is logged and the target
                // list stays empty. The count test below then also logs the format error and
                // returns an empty name.
                ConverterManager.Instance.CurrentLogger.Error("Generate VIP failed for address not found.\r\n");
            }else{
                // A named address is expanded by the address collection into range strings, and
                // only the first of them is read below.
                targetRangeList = natBase._FWAddressCollections.GetRangeFormatAddress(natRule.DstAddr[0]);
            }

            if (TuningUtil.IsIPAddress(natRule.DstTransAddr)) {
                transRangeList.Add(natRule.DstTransAddr + @"-" + natRule.DstTransAddr);
            } else if (TuningUtil.IsSubnet(natRule.DstTransAddr)) {

                string[] ipmask = natRule.DstTransAddr.Split('/');
                if (ipmask.Length == 2) {
                    int len = Convert.ToInt32(ipmask[1]);
                    // A prefix above 32 adds no range, which leaves the translated list empty and
                    // ends in the format error below.
                    if (len < 32) {
                        string mask = TuningUtil.LenToMask(len);
                        transRangeList.Add(TuningUtil.GetIPRange(ipmask[0], mask));
                    } else if (len == 32) {
                        transRangeList.Add(ipmask[0] + "-" + ipmask[0]);
                    }

                }
            } else if (natBase._FWAddressCollections.CheckPKConstrain(natRule.DstTransAddr)) {
                ConverterManager.Instance.CurrentLogger.Error("Generate VIP failed for address not found.\r\n");
            } else {
                transRangeList = natBase._FWAddressCollections.GetRangeFormatAddress(natRule.DstTransAddr);
            }



            if (targetRangeList.Count > 0 && transRangeList.Count > 0) {
                string[] targetIPRange = targetRangeList[0].Split('-');
                string[] transIPRange = transRangeList[0].Split('-');

                // If either range string does not split into exactly two parts, no VIP is made,
                // and the final empty return is reached without a log entry.
                if (targetIPRange.Length == 2 && transIPRange.Length == 2) {
                    if (targetIPRange[0] == targetIPRange[1]) {
                        if (TuningUtil.IsIPAddress(targetIPRange[0])) {

                            VIP vip = new VIP();
                            // Every Apply method rebuilds the name "vip-" plus the first
                            // destination address, so the two must stay identical for the
                            // rewritten policies to refer to this VIP.
                            vip.Name = "vip-" + natRule.DstAddr[0];
                            vip.ExtIPStart = targetIPRange[0];
                            vip.ExtIPEnd = targetIPRange[0];
                            // Only the start of the translated range is used; its end is not read.
                            vip.MappedIPStart = transIPRange[0];
                            vip.ExtInterface = "any";

                            this.natBase.InsertNatVIP(vip.Name, vip);

                            return vip.Name;

                        } else {
                            ConverterManager.Instance.CurrentLogger.Error("Generate VIP failed for destination nat");
                            return "";
                        }
                    } else {

                        // A target range of several addresses keeps its start and end and maps to
                        // the translated start. ExtInterface is not set on this path.
                        if (TuningUtil.IsIPAddress(targetIPRange[0]) && TuningUtil.IsIPAddress(targetIPRange[1])) {

                            VIP vip = new VIP();
                            vip.Name = "vip-" + natRule.DstAddr[0];
                            vip.ExtIPStart = targetIPRange[0];
                            vip.ExtIPEnd = targetIPRange[1];
                            vip.MappedIPStart = transIPRange[0];

                            this.natBase.InsertNatVIP(vip.Name, vip);

                            return vip.Name;

                        } else {
                            ConverterManager.Instance.CurrentLogger.Error("Generate VIP failed for destination nat");
                            return "";
                        }
                    }
                }
            } else {
                ConverterManager.Instance.CurrentLogger.Error("Generate VIP failed for address format not recognized.\r\n");
                return "";
            }
            return "";
        }

        /// <summary>
        /// For a policy with one destination, that entry is replaced by the VIP name in place and
        /// nothing is inserted. Otherwise, a clone whose only destination is the VIP is inserted,
        /// and the original keeps all its destinations.
        /// </summary>
        public void ApplyDestinationExactly_1_1(string package) {

            string strDstName = @"vip-" + natRule.DstAddr[0];

            if (fwRule.listDstAddr.Count == 1) {
             
                fwRule.listDstAddr[0] = strDstName;

            } else {

                PolicyOrg policy = new PolicyOrg();
                policy = fwRule.Clone();
                policy.listDstAddr.Clear();
                policy.listDstAddr.Add(strDstName);
                policy.strAutoGenComment = GetAutoGenComment();
               
                InsertNatPolicy(package, fwRule.strOrigName, policy);
            }
        }

        /// <summary>
        /// Clones the policy and narrows its source. If the policy source has no "all", the source
        /// becomes the overlap of the flattened policy sources with the NAT source names. Otherwise
        /// it becomes the NAT rule's SrcAddr list itself, the same instance and not a copy. The
        /// destination is set to the VIP alone, and the services are adjusted by
        /// ApplyRuleNatService before insertion.
        /// </summary>
        public void ApplyDestinationPartially_2_1(string package) {

            PolicyOrg policy = new PolicyOrg();
            policy = fwRule.Clone();

            string strDstName = @"vip-" + natRule.DstAddr[0];

            if (!fwRule.listSrcAddr.Contains(@"all")) {
                policy.listSrcAddr
                = TuningUtil.GetListNameOverlap(fwRule.flatListSrcAddr, natRule.listNatSrcAddr);
            } else
            {
                policy.listSrcAddr = natRule.SrcAddr;
            }

            policy.listDstAddr.Clear();
            policy.listDstAddr.Add(strDstName);
            policy.strAutoGenComment = GetAutoGenComment();

            ApplyRuleNatService(policy);

            InsertNatPolicy(package, fwRule.strOrigName, policy);
        }

        /// <summary>
        /// Works like 2.1, but always uses the source overlap, even when the policy source contains
        /// "all".
        /// </summary>
        public void ApplyDestinationPartially_2_2(string package) {

            PolicyOrg policy = new PolicyOrg();
            policy = fwRule.Clone();

            string strDstName = @"vip-" + natRule.DstAddr[0];

            policy.listSrcAddr
                = TuningUtil.GetListNameOverlap(fwRule.flatListSrcAddr, natRule.listNatSrcAddr);

            policy.listDstAddr.Clear();
            policy.listDstAddr.Add(strDstName);

            policy.strAutoGenComment = GetAutoGenComment();

            ApplyRuleNatService(policy);

            InsertNatPolicy(package, fwRule.strOrigName, policy);
        }

        /// <summary>
        /// Builds the same clone as 2.2; only the matching rule that selects it differs.
        /// </summary>
        public void ApplyDestinationContent_2_3(string package) {

            PolicyOrg policy = new PolicyOrg();
            policy = fwRule.Clone();

            string strDstName = @"vip-" + natRule.DstAddr[0];

            policy.listSrcAddr
            = TuningUtil.GetListNameOverlap(fwRule.flatListSrcAddr, natRule.listNatSrcAddr);

            policy.listDstAddr.Clear();
            policy.listDstAddr.Add(strDstName);
            policy.strAutoGenComment = GetAutoGenComment();

            ApplyRuleNatService(policy);

            InsertNatPolicy(package, fwRule.strOrigName, policy);
        }

        public void ApplyDestinationContent_2_4(string package) {

            PolicyOrg policy = new PolicyOrg();
            policy = fwRule.Clone();

            string strDstName = @"vip-" + natRule.DstAddr[0];

            // CalculateAddressContent receives the policy sources first and the NAT sources
            // second.
            policy.listSrcAddr = CalculateAddressContent(fwRule.listSrcAddr, natRule.SrcAddr);

            policy.listDstAddr.Clear();
            policy.listDstAddr.Add(strDstName);
            policy.strAutoGenComment = GetAutoGenComment();
                            
            ApplyRuleNatService(policy);

            InsertNatPolicy(package, fwRule.strOrigName, policy);       
        }

        public void ApplyDestinationContent_3_1(string package)
        {
            PolicyOrg policy = new PolicyOrg();
            policy = fwRule.Clone();

            string strDstName = @"vip-" + natRule.DstAddr[0];

            // The argument order is the reverse of 2.4: NAT sources first, policy sources second.
            policy.listSrcAddr = CalculateAddressContent(natRule.SrcAddr, fwRule.listSrcAddr);

            policy.listDstAddr.Clear();
            policy.listDstAddr.Add(strDstName);
            policy.strAutoGenComment = GetAutoGenComment();
            ApplyRuleNatService(policy);

            InsertNatPolicy(package, fwRule.strOrigName, policy);
        }

        public void ApplyDestinationContent_3_2(string package) {

            PolicyOrg policy = new PolicyOrg();
            policy = fwRule.Clone();

            string strDstName = @"vip-" + natRule.DstAddr[0];

            // This case only matches when the policy source is exactly ["all"], and the NAT rule's
            // SrcAddr list replaces it as the same list instance.
            policy.listSrcAddr = natRule.SrcAddr;

            policy.listDstAddr.Clear();
            policy.listDstAddr.Add(strDstName);

            policy.strAutoGenComment = GetAutoGenComment();

            ApplyRuleNatService(policy);

            InsertNatPolicy(package, fwRule.strOrigName, policy);
        }

        /// <summary>
        /// Every path returns the list created in the constructor, including no match and VIP
        /// failure. A 1.1 match on a single-destination policy changes fwRule itself instead of
        /// producing a clone.
        /// </summary>
        public List<PolicyOrg> ApplyDestinationNatByRuleSet(string package, int matchedPolicy) {

            if (matchedPolicy == (int)Match.SS_RULE_NAT_DESTINATION_HELPER_NOMATCH) {
                return listNatPolicy;
            }

            // No policy is rewritten or cloned when the VIP could not be built.
            if (string.IsNullOrEmpty(GenerateVIP())) {
                return listNatPolicy;
            }

            // An exception from an Apply method is logged with its message and rethrown to the
            // caller.
            try {

                // NOMATCH never reaches this switch, and a number outside the listed cases falls
                // through without changing anything.
                switch (matchedPolicy) {

                    case (int)Match.SS_RULE_NAT_DESTINATION_HELPER_1_1:               
                        ApplyDestinationExactly_1_1(package);
                        break;
                    case (int)Match.SS_RULE_NAT_DESTINATION_HELPER_2_1:
                        ApplyDestinationPartially_2_1(package);
                        break;
                    case (int)Match.SS_RULE_NAT_DESTINATION_HELPER_2_2:
                        ApplyDestinationPartially_2_2(package);
                        break;
                    case (int)Match.SS_RULE_NAT_DESTINATION_HELPER_2_3:   
                        ApplyDestinationContent_2_3(package);
                        break;
                    case (int)Match.SS_RULE_NAT_DESTINATION_HELPER_2_4:
                        ApplyDestinationContent_2_4(package);
                        break;
                    case (int)Match.SS_RULE_NAT_DESTINATION_HELPER_3_1:
                        ApplyDestinationContent_3_1(package);
                        break;                    
                    case (int)Match.SS_RULE_NAT_DESTINATION_HELPER_3_2:
                        ApplyDestinationContent_3_2(package);
                        break;                    
                }

            } catch (Exception e) {

                ConverterManager.Instance.CurrentLogger.Error(@"Exception : " + e.Message);
                throw e;
            }

            return listNatPolicy;
        }
        
    }
}
