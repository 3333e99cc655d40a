/*
 * Folds a static NAT entry into one firewall policy by matching NAT addresses against the policy's
 * addresses. Three rule families exist. Family 1 matches the global address against the
 * destination and puts in the VIP from GenerateStaticNatVIP. Family 2 matches the local address
 * against the source and turns on interface source NAT. Family 3 matches the global address
 * against the source and puts in the address from GenerateAddressIP. Within a family, _1 requires
 * an exact single-range match on the first address, _2 a name match and _3 a content match. The _3
 * rules insert a modified clone, while the others edit fwRule in place. ApplyStaticNatByRuleSet
 * runs every exact and partial rule before the content rules.
 */
using DalneTec.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DalneTec.Model.Tuning
{
    public class IOSStaticNatDestinationHostHelper : IOSStaticNatHelper
    {
        public IOSStaticNatDestinationHostHelper(CiscoIOSStaticNat nat, PolicyOrg policy, NATTuningBase Base) :
            base(nat, policy, Base)
        {
            // The depth is read from the static NAT setting. Off stops CheckOverlap, and only
            // Content depth enables the _3 rules.
            natMergeDepth = natBase.IOSNatMergeDepth[CiscoIOSNATType.StaticNat];
        }

        private bool StaticNat_Policy_1_1()
        {
            // An empty listDstAddr makes this index throw; an empty name simply yields no match.
            string originalVip = fwRule.listDstAddr[0];
            if (!string.IsNullOrEmpty(originalVip))
            {
                List<string> listNATVip = new List<string>();
                if (natStatic.LocalType.Equals("ip"))
                {
                    string strVIPRange = natStatic.GlobalAddr + "-" + natStatic.GlobalAddr;
                    listNATVip.Add(strVIPRange);
                    List<string> listOriginalVip = new List<string>();
                    listOriginalVip = natBase._FWAddressCollections.GetRangeFormatAddress(originalVip);
                    if (listNATVip.Count > 0 && listOriginalVip.Count > 0)
                    {
                        if (TuningUtil.ListEqual(listNATVip, listOriginalVip))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Name-level destination rule: the outcome depends on the inherited CheckAddressName
        /// finding GlobalAddr among the destination names.
        /// </summary>
        private bool StaticNat_Policy_1_2()
        {
            if (CheckAddressName(natStatic.GlobalAddr, fwRule.listDstAddr))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Content-level destination rule, decided by the inherited CheckAddressContent for
        /// GlobalAddr against the destinations.
        /// </summary>
        private bool StaticNat_Policy_1_3()
        {
            if (CheckAddressContent(natStatic.GlobalAddr, fwRule.listDstAddr))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same single-range test as 1_1, but the range is built from LocalAddr and compared
        /// against the policy's first source address.
        /// </summary>
        private bool StaticNat_Policy_2_1()
        {
            string originalVip = fwRule.listSrcAddr[0];
            if (!string.IsNullOrEmpty(originalVip))
            {
                List<string> listNATVip = new List<string>();
                if (natStatic.LocalType.Equals("ip"))
                {
                    string strVIPRange = natStatic.LocalAddr + "-" + natStatic.LocalAddr;
                    listNATVip.Add(strVIPRange);
                    List<string> listOriginalVip = new List<string>();
                    listOriginalVip = natBase._FWAddressCollections.GetRangeFormatAddress(originalVip);
                    if (listNATVip.Count > 0 && listOriginalVip.Count > 0)
                    {
                        if (TuningUtil.ListEqual(listNATVip, listOriginalVip))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Matches LocalAddr against the source names, using the same inherited name check as rule
        /// 1_2.
        /// </summary>
        private bool StaticNat_Policy_2_2()
        {
            if (CheckAddressName(natStatic.LocalAddr, fwRule.listSrcAddr))
            {
                return true;
            }
            return false;
        }

        private bool StaticNat_Policy_2_3()
        {
            if (CheckAddressContent(natStatic.LocalAddr, fwRule.listSrcAddr))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Compares GlobalAddr against the first source address, and is gated on GlobalType being
        /// "ip" rather than LocalType.
        /// </summary>
        private bool StaticNat_Policy_3_1()
        {
            string originalVip = fwRule.listSrcAddr[0];
            if (!string.IsNullOrEmpty(originalVip))
            {
                List<string> listNATVip = new List<string>();
                if (natStatic.GlobalType.Equals("ip"))
                {
                    string strVIPRange = natStatic.GlobalAddr + "-" + natStatic.GlobalAddr;
                    listNATVip.Add(strVIPRange);
                    List<string> listOriginalVip = new List<string>();
                    listOriginalVip = natBase._FWAddressCollections.GetRangeFormatAddress(originalVip);
                    if (listNATVip.Count > 0 && listOriginalVip.Count > 0)
                    {
                        if (TuningUtil.ListEqual(listNATVip, listOriginalVip))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        private bool StaticNat_Policy_3_2()
        {
            if (CheckAddressName(natStatic.GlobalAddr, fwRule.listSrcAddr))
            {
                return true;
            }
            return false;
        }

        private bool StaticNat_Policy_3_3()
        {
            if (CheckAddressContent(natStatic.GlobalAddr, fwRule.listSrcAddr))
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
        /// When the exact rule matches, the first destination is replaced by the generated VIP. An
        /// empty VIP leaves the rule untouched, yet true is still returned, so the chain stops
        /// without an edit.
        /// </summary>
        public bool ApplyDestinationExact_1_1(string package)
        {
            bool bAllowed = StaticNat_Policy_1_1();
            if (bAllowed)
            {
                string strVip = natStatic.GenerateStaticNatVIP(natBase);
                if (!string.IsNullOrEmpty(strVip))
                {
                    fwRule.listDstAddr[0] = strVip;
                    fwRule.strAutoGenComment = fwRule.strComment + " applied by " + natStatic.Comment;
                }
            }
            return bAllowed;
        }

        public bool ApplyDestinationPartial_1_2(string package)
        {
            bool bAllowed = StaticNat_Policy_1_2();
            if (bAllowed)
            {
                string strVip = natStatic.GenerateStaticNatVIP(natBase);
                if (!string.IsNullOrEmpty(strVip))
                {
                    // Only the destination entry that FindMatchedIndex locates is replaced, so the
                    // other destinations stay in place.
                    fwRule.listDstAddr[FindMatchedIndex(natStatic.GlobalAddr, fwRule.listDstAddr, false)] = strVip;
                    fwRule.strAutoGenComment = fwRule.strComment + " applied by " + natStatic.Comment;
                }
            }
            return bAllowed;
        }

        /// <summary>
        /// Content match: the VIP goes into a clone at the matched destination index, and the clone
        /// is inserted under the original rule name. fwRule is not changed.
        /// </summary>
        public bool ApplyDestinationContent_1_3(string package)
        {
            bool bAllowed = StaticNat_Policy_1_3();
            if (bAllowed)
            {
                string strVip = natStatic.GenerateStaticNatVIP(natBase);
                if (!string.IsNullOrEmpty(strVip))
                {
                    PolicyOrg natPolicy = fwRule.Clone();
                    natPolicy.listDstAddr[FindMatchedIndex(natStatic.GlobalAddr, fwRule.listDstAddr, true)] = strVip;
                    natPolicy.strAutoGenComment = fwRule.strComment + " applied by " + natStatic.Comment;
                    InsertNatPolicy(package, fwRule.strOrigName, natPolicy);
                }
            }
            return bAllowed;
        }

        /// <summary>
        /// The source and destination addresses are left as they are. The generated VIP only
        /// decides whether interface source NAT is enabled and the comment is set.
        /// </summary>
        public bool ApplySourceExact_2_1(string package)
        {
            bool bAllowed = StaticNat_Policy_2_1();
            if (bAllowed)
            {
                string strVip = natStatic.GenerateStaticNatVIP(natBase);
                if (!string.IsNullOrEmpty(strVip))
                {
                    // As in the other rules, an SNAT type the policy already has is kept.
                    if (!fwRule.SourceNATEnable)
                    {
                        fwRule.UpdateNATType(true, false, SNATType.Interface);
                    }
                    fwRule.strAutoGenComment = fwRule.strComment + " applied by " + natStatic.Comment;
                }
            }
            return bAllowed;
        }

        public bool ApplySourcePartial_2_2(string package)
        {
            bool bAllowed = StaticNat_Policy_2_2();
            if (bAllowed)
            {
                string strVip = natStatic.GenerateStaticNatVIP(natBase);
                if (!string.IsNullOrEmpty(strVip))
                {
                    if (!fwRule.SourceNATEnable)
                    {
                        fwRule.UpdateNATType(true, false, SNATType.Interface);
                    }

                    fwRule.strAutoGenComment = fwRule.strComment + " applied by " + natStatic.Comment;
                }
            }
            return bAllowed;
        }

        /// <summary>
        /// Content match on LocalAddr: the clone's whole source list is replaced by the single
        /// address from GenerateAddressIP before it is inserted.
        /// </summary>
        public bool ApplySourceContent_2_3(string package)
        {
            bool bAllowed = StaticNat_Policy_2_3();
            if (bAllowed)
            {
                string strVip = natStatic.GenerateStaticNatVIP(natBase);
                if (!string.IsNullOrEmpty(strVip))
                {
                    PolicyOrg natPolicy = fwRule.Clone();
                    string strAddrIP = natStatic.GenerateAddressIP(natBase);
                    natPolicy.listSrcAddr.Clear();
                    natPolicy.listSrcAddr.Add(strAddrIP);
                    if (!natPolicy.SourceNATEnable)
                    {
                        natPolicy.UpdateNATType(true, false, SNATType.Interface);
                    }

                    natPolicy.strAutoGenComment = fwRule.strComment + " applied by " + natStatic.Comment;
                    InsertNatPolicy(package, fwRule.strOrigName, natPolicy);
                }
            }
            return bAllowed;
        }

        /// <summary>
        /// Replaces the first source address with the generated address, which mirrors rule 3_1
        /// testing only that first entry.
        /// </summary>
        public bool ApplySourceExact_3_1(string package)
        {
            bool bAllowed = StaticNat_Policy_3_1();
            if (bAllowed)
            {
                string strVip = natStatic.GenerateStaticNatVIP(natBase);
                if (!string.IsNullOrEmpty(strVip))
                {
                    string strAddrIP = natStatic.GenerateAddressIP(natBase);
                    fwRule.listSrcAddr[0] = strAddrIP;
                    if (!fwRule.SourceNATEnable)
                    {
                        fwRule.UpdateNATType(true, false, SNATType.Interface);
                    }

                    fwRule.strAutoGenComment = fwRule.strComment + " applied by " + natStatic.Comment;
                }
            }
            return bAllowed;
        }

        public bool ApplySourcePartial_3_2(string package)
        {
            bool bAllowed = StaticNat_Policy_3_2();
            if (bAllowed)
            {
                string strVip = natStatic.GenerateStaticNatVIP(natBase);
                if (!string.IsNullOrEmpty(strVip))
                {
                    string strAddrIP = natStatic.GenerateAddressIP(natBase);
                    // The index is looked up by GlobalAddr, the same value that
                    // StaticNat_Policy_3_2 matched on.
                    fwRule.listSrcAddr[FindMatchedIndex(natStatic.GlobalAddr, fwRule.listSrcAddr, false)] = strAddrIP;
                    if (!fwRule.SourceNATEnable)
                    {
                        fwRule.UpdateNATType(true, false, SNATType.Interface);
                    }
                    fwRule.strAutoGenComment = fwRule.strComment + " applied by " + natStatic.Comment;
                }
            }
            return bAllowed;
        }

        /// <summary>
        /// Content match on GlobalAddr against the sources: the clone gets a single generated
        /// source address and interface SNAT, and the original rule is left as it was.
        /// </summary>
        public bool ApplySourceContent_3_3(string package)
        {
            bool bAllowed = StaticNat_Policy_3_3();
            if (bAllowed)
            {
                string strVip = natStatic.GenerateStaticNatVIP(natBase);
                if (!string.IsNullOrEmpty(strVip))
                {
                    PolicyOrg natPolicy = fwRule.Clone();
                    string strAddrIP = natStatic.GenerateAddressIP(natBase);
                    natPolicy.listSrcAddr.Clear();
                    natPolicy.listSrcAddr.Add(strAddrIP);
                    if (!natPolicy.SourceNATEnable)
                    {
                        natPolicy.UpdateNATType(true, false, SNATType.Interface);
                    }
                    natPolicy.strAutoGenComment = fwRule.strComment + " applied by " + natStatic.Comment;
                    InsertNatPolicy(package, fwRule.strOrigName, natPolicy);
                }
            }
            return bAllowed;
        }

        /// <summary>
        /// Rules run in this order: destination 1_1 and 1_2, source 2_1 and 2_2, source 3_1 and
        /// 3_2, then the three content rules at Content depth only. The first match returns at
        /// once, even when that rule made no edit because no VIP was generated.
        /// </summary>
        public List<PolicyOrg> ApplyStaticNatByRuleSet(string package)
        {
            try
            {
                bool bAllowed = ApplyDestinationExact_1_1(package);
                if (bAllowed)
                {
                    return this.listNatPolicy;
                }

                bAllowed = ApplyDestinationPartial_1_2(package);
                if (bAllowed)
                {
                    return this.listNatPolicy;
                }

                bAllowed = ApplySourceExact_2_1(package);
                if (bAllowed)
                {
                    return this.listNatPolicy;
                }

                bAllowed = ApplySourcePartial_2_2(package);
                if (bAllowed)
                {
                    return this.listNatPolicy;
                }

                bAllowed = ApplySourceExact_3_1(package);
                if (bAllowed)
                {
                    return this.listNatPolicy;
                }

                bAllowed = ApplySourcePartial_3_2(package);
                if (bAllowed)
                {
                    return this.listNatPolicy;
                }
                if (natMergeDepth == NATMergeDepth.Content)
                {
                    bAllowed = ApplyDestinationContent_1_3(package);
                    if (bAllowed)
                    {
                        return this.listNatPolicy;
                    }

                    bAllowed = ApplySourceContent_2_3(package);
                    if (bAllowed)
                    {
                        return this.listNatPolicy;
                    }

                    bAllowed = ApplySourceContent_3_3(package);
                    if (bAllowed)
                    {
                        return this.listNatPolicy;
                    }
                }
                // The inherited listNatPolicy is returned whether or not a rule matched. The exact
                // and partial rules change fwRule itself rather than calling InsertNatPolicy.
                return this.listNatPolicy;
            }
            catch (Exception ex)
            {
                // The error is logged with its message and then rethrown to the caller.
                ConverterManager.Instance.CurrentLogger
                    .Error("Exception : " + ex.Message);
                throw ex;
            }
        }
    }
}
