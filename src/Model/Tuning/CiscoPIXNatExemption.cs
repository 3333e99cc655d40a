/*
 * Checks Cisco PIX NAT exemption entries against firewall policies and rewrites the policies to
 * match. For each exemption, CiscoPIXNatExemption.ApplyNatToPolicy looks up the exemption's ACL
 * entries and builds one PIXNatExemptionHelper per entry. The helper first runs CheckOverlap,
 * which tests interfaces, then source addresses, then destination addresses, and sets
 * FullCoverFwRule as it goes. ApplyACLNatByRuleSet then reads that flag. If it is set, the
 * original policy is tagged in place; otherwise a narrowed clone is built and returned as a new
 * policy. PIXNAT holds shared helpers that turn address and service range overlaps into named
 * objects registered on the NATTuningBase.
 */
using DalneTec.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace DalneTec.Model.Tuning
{
    /// <summary>
    /// Serializable data holder for a central NAT entry. The constructor sets both interface lists
    /// to the single entry "any" and leaves the address lists and port strings empty.
    /// </summary>
    [Serializable]
    public class CentralNAT
    {
        public CentralNAT()
        {
            this.Name = "";
            OrigAddr = new List<string>();
            OrigPort = "";
            DstAddr = new List<string>();
            Protocol = 0;
            NATIPPool = new List<string>();
            NATPort = "";
            SrcIntf = new List<string>();
            SrcIntf.Add("any");
            DstIntf = new List<string>();
            DstIntf.Add("any");
        }

        public string Name { get; set; }
        public List<string> SrcIntf { get; set; }
        public List<string> DstIntf { get; set; }
        public List<string> OrigAddr { get; set; }
        public List<string> NATIPPool { get; set; }
        public List<string> DstAddr { get; set; }
        public int Protocol { get; set; }
        public string OrigPort { get; set; }
        public string NATPort { get; set; }
    }

    /// <summary>
    /// Compares one NAT exemption ACL entry with one firewall policy. CheckOverlap must run before
    /// ApplyACLNatByRuleSet, because the apply step branches on the FullCoverFwRule value that the
    /// checks leave behind. Each instance is meant for a single exemption, policy and ACL entry;
    /// its cached range lists are never refreshed.
    /// </summary>
    public class PIXNatExemptionHelper
    {
        /// <summary>
        /// Stays true only when the exemption covers the whole policy. CheckIntfMatch assigns it
        /// outright, so it must run before the address checks, which can only clear it or leave it
        /// as it is.
        /// </summary>
        private bool FullCoverFwRule = true;

        private CiscoPIXNatExemption natExemption;
        private PolicyOrg fwRule;
        private PIXNatACL natACL;
        private NATTuningCiscoPIX natBase;
        /// <summary>
        /// Collects the clones built by InsertNatPolicy. It stays empty when the policy is fully
        /// covered and is tagged in place instead.
        /// </summary>
        private List<PolicyOrg> listNatPolicy = null;
        /// <summary>
        /// Read from the NAT base for the NatExemption type. Off rejects every match, Name allows
        /// only the exact and name-overlap tests, and Content adds the range subset tests and the
        /// "all" tests.
        /// </summary>
        private NATMergeDepth natMergeDepth;
        private List<string> _listACLSrcAddrRange;
        private List<string> _listPolicySrcAddrRange;
        private List<string> _listACLDstAddrRange;
        private List<string> _listPolicyDstAddrRange;
        private List<string> _listSrcOverlap;
        private List<string> _listDstOverlap;

        public PIXNatExemptionHelper(CiscoPIXNatExemption nat, PolicyOrg policy, NATTuningBase Base, PIXNatACL natacl)
        {
            natExemption = nat;
            fwRule = policy;
            natBase = Base as NATTuningCiscoPIX;
            natACL = natacl;
            listNatPolicy = new List<PolicyOrg>();
            natMergeDepth = natBase.PIXNatMergeDepth[CiscoPIXNATType.NatExemption];
        }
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
        /// Only the first entry of the policy's source list is expanded, so a policy with several
        /// source addresses is compared by its first one alone.
        /// </summary>
        public List<string> listPolicySrcAddrRange
        {
            get
            {
                if (_listPolicySrcAddrRange == null)
                {
                    string address = fwRule.listSrcAddr[0];
                    _listPolicySrcAddrRange = natBase._FWAddressCollections.GetRangeFormatAddress(address);
                }
                return _listPolicySrcAddrRange;
            }
        }

        public List<string> listACLDstAddrRange
        {
            get
            {
                if (_listACLDstAddrRange == null)
                {
                    _listACLDstAddrRange = natBase._FWAddressCollections.GetRangeFormatAddress(natACL.DstAddr);
                }
                return _listACLDstAddrRange;
            }
        }

        public List<string> listPolicyDstAddrRange
        {
            get
            {
                if (_listPolicyDstAddrRange == null)
                {
                    string address = fwRule.listDstAddr[0];
                    _listPolicyDstAddrRange = natBase._FWAddressCollections.GetRangeFormatAddress(address);
                }
                return _listPolicyDstAddrRange;
            }
        }

        /// <summary>
        /// Caches the part of the ACL source ranges that falls inside the policy source ranges. The
        /// subset tests compare this overlap with each side to see which side contains the other.
        /// </summary>
        public List<string> listSrcOverlap
        {
            get
            {
                if (_listSrcOverlap == null)
                {
                    _listSrcOverlap = TuningUtil.GetListRangeOverlap(listACLSrcAddrRange, listPolicySrcAddrRange, true);
                }
                return _listSrcOverlap;
            }
        }

        public List<string> listDstOverlap
        {
            get
            {
                if (_listDstOverlap == null)
                {
                    _listDstOverlap = TuningUtil.GetListRangeOverlap(listACLDstAddrRange, listPolicyDstAddrRange, true);
                }
                return _listDstOverlap;
            }
        }

        /// <summary>
        /// With RestrictedAddressMatch on, a policy whose source includes "all" is never merged.
        /// After that, the three checks run in a fixed order and stop at the first failure. Later
        /// checks therefore never see a FullCoverFwRule value left by a rejected earlier step.
        /// </summary>
        public bool CheckOverlap()
        {
            bool RestrictedAddressMatch = ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch;
            if (RestrictedAddressMatch && fwRule.listSrcAddr.Contains("all"))
            {
                return false;
            }
            bool check = CheckIntfMatch();
            if (!check) { return false; }
            check = CheckSrcAddrOverlap();
            if (!check) { return false; }
            check = CheckDstAddrOverlap();
            if (!check) { return false; }
            return true;
        }

        /// <summary>
        /// A policy sourced on "any" matches every exemption interface but is broader than it, so
        /// full cover is cleared. Otherwise the exemption's real interface is mapped through
        /// PIXNatIF. An unmapped interface counts as "any" and matches, and a mapped one must equal
        /// the policy's first source interface.
        /// </summary>
        public bool CheckIntfMatch()
        {
            if (fwRule.listSrcIntf[0] == "any")
            {
                FullCoverFwRule = false;
                return true;
            }
            Dictionary<string, PIXNatIF> intfDict = natBase.PIXNatIF;
            string mappedName = "any";
            if (intfDict != null && intfDict.ContainsKey(natExemption.RealIF)) { mappedName = intfDict[natExemption.RealIF].MappedName; }
            if (mappedName == "any" || fwRule.listSrcIntf[0] == mappedName)
            {
                FullCoverFwRule = true;
                return true;
            }
            return false;
        }

        // natACL address == policy address
        private bool NatExemptionSrc_Policy_1()
        {
            // Requires a non-empty range list so that two empty expansions do not count as equal.
            return 
                natACL.SrcAddr != "all" &&
                listACLSrcAddrRange.Count > 0 &&
                TuningUtil.ListEqual(listACLSrcAddrRange, listPolicySrcAddrRange);
        }

        // addresses overlap with policy is name match
        private bool NatExemptionSrc_Policy_2()
        {
            // Expands both sides to member names, which flattens groups, and matches when any name
            // is shared. A policy containing "all" is left to the later tests.
            if (fwRule.listSrcAddr.Contains("all"))
            {
                return false;
            }
            List<string> listNameACL = natBase._FWAddressCollections.FlatAddress(natACL.SrcAddr);
            List<string> listNamePol = natBase._FWAddressCollections.FlatAddress(fwRule.listSrcAddr[0]);
            List<string> listNat = TuningUtil.GetListNameOverlap(listNameACL, listNamePol);
            return listNat.Count > 0;
        }

        // natACL address is subset of policy address
        private bool NatExemptionSrc_Policy_3()
        {
            return
                natACL.SrcAddr != "all" &&
                listSrcOverlap.Count > 0 &&
                TuningUtil.ListEqual(listACLSrcAddrRange, listSrcOverlap);
        }

        // natACL all
        // policy address is subset of natACL address
        private bool NatExemptionSrc_Policy_4()
        {
            // True when the ACL is "all" or the overlap equals the policy ranges, meaning the
            // policy lies inside the ACL, so the exemption covers the whole policy.
            return
                natACL.SrcAddr == "all" ||
                (listSrcOverlap.Count > 0 &&
                TuningUtil.ListEqual(listPolicySrcAddrRange, listSrcOverlap));
        }

        // policy all
        private bool NatExemptionSrc_Policy_5()
        {
            return fwRule.listSrcAddr.Contains("all");
        }

        /// <summary>
        /// Tries the tests from most to least exact and stops at the first hit. Exact match and
        /// policy-inside-ACL keep full cover. A name overlap or ACL-inside-policy clears it,
        /// because the policy is broader. A policy of "all" keeps full cover only when the ACL
        /// source is also "all". Any test outside the allowed merge depth is skipped, and no hit
        /// returns false.
        /// </summary>
        public bool CheckSrcAddrOverlap()
        {
            // Off disables all merging for this NAT type.
            if (natMergeDepth == NATMergeDepth.Off) { return false; }
            if (natMergeDepth == NATMergeDepth.Name || natMergeDepth == NATMergeDepth.Content)
            {
                bool funcExist = NatExemptionSrc_Policy_1();
                if (funcExist)
                {
                    return true;
                }
                funcExist = NatExemptionSrc_Policy_2();
                if (funcExist)
                {
                    FullCoverFwRule = false;
                    return true;
                }
                if (natMergeDepth == NATMergeDepth.Content)
                {
                    funcExist = NatExemptionSrc_Policy_3();
                    if (funcExist)
                    {
                        FullCoverFwRule = false;
                        return true;
                    }
                    funcExist = NatExemptionSrc_Policy_4();
                    if (funcExist)
                    {
                        return true;
                    }
                    funcExist = NatExemptionSrc_Policy_5();
                    if (funcExist)
                    {
                        // A policy source of "all" is fully covered only by an ACL source of
                        // "all"; any narrower ACL clears the flag.
                        FullCoverFwRule &= natACL.SrcAddr == "all";
                        return true;
                    }
                }
            }
            return false;
        }


        // natACL address == policy address
        private bool NatExemptionDst_Policy_1()
        {
            return
                natACL.DstAddr != "all" &&
                listACLDstAddrRange.Count > 0 &&
                TuningUtil.ListEqual(listACLDstAddrRange, listPolicyDstAddrRange);
        }

        // addresses overlap with policy is name match
        private bool NatExemptionDst_Policy_2()
        {
            if (fwRule.listDstAddr.Contains("all"))
            {
                return false;
            }
            List<string> listNameACL = natBase._FWAddressCollections.FlatAddress(natACL.DstAddr);
            List<string> listNamePol = natBase._FWAddressCollections.FlatAddress(fwRule.listDstAddr[0]);
            List<string> listNat = TuningUtil.GetListNameOverlap(listNameACL, listNamePol);
            return listNat.Count > 0;
        }

        // natACL address is subset of policy address
        private bool NatExemptionDst_Policy_3()
        {
            return
                natACL.DstAddr != "all" &&
                listDstOverlap.Count > 0 &&
                TuningUtil.ListEqual(listACLDstAddrRange, listDstOverlap);
        }

        // natACL all
        // policy address is subset of natACL address
        private bool NatExemptionDst_Policy_4()
        {
            return
                natACL.DstAddr == "all" ||
                (listDstOverlap.Count > 0 &&
                TuningUtil.ListEqual(listPolicyDstAddrRange, listDstOverlap));
        }

        // policy all
        private bool NatExemptionDst_Policy_5()
        {
            return fwRule.listDstAddr.Contains("all");
        }

        /// <summary>
        /// Mirrors CheckSrcAddrOverlap for destinations. The difference is that an ACL destination
        /// of "all" is accepted before the depth ladder, so it matches even at Name depth and
        /// leaves FullCoverFwRule unchanged.
        /// </summary>
        public bool CheckDstAddrOverlap()
        {
            if (natMergeDepth == NATMergeDepth.Off) { return false; }
            if (natACL.DstAddr == "all") { return true; }
            if (natMergeDepth == NATMergeDepth.Name || natMergeDepth == NATMergeDepth.Content)
            {
                bool funcExist = NatExemptionDst_Policy_1();
                if (funcExist)
                {
                    return true;
                }
                funcExist = NatExemptionDst_Policy_2();
                if (funcExist)
                {
                    FullCoverFwRule = false;
                    return true;
                }
                if (natMergeDepth == NATMergeDepth.Content)
                {
                    funcExist = NatExemptionDst_Policy_3();
                    if (funcExist)
                    {
                        FullCoverFwRule = false;
                        return true;
                    }
                    funcExist = NatExemptionDst_Policy_4();
                    if (funcExist)
                    {
                        return true;
                    }
                    funcExist = NatExemptionDst_Policy_5();
                    if (funcExist)
                    {
                        FullCoverFwRule &= natACL.DstAddr == "all";
                        return true;
                    }
                }
            }
            return false;
        }


        /// <summary>
        /// On full cover, the original policy is annotated, labelled as a NAT exemption and
        /// recorded in NatExemptedPolicies, and the returned list stays empty. Otherwise the policy
        /// is cloned, its source interface is set from the exemption's real interface, its
        /// addresses are narrowed to the overlap, and the clone is queued as a new policy.
        /// CommentLine must hold at least one entry.
        /// </summary>
        public List<PolicyOrg> ApplyACLNatByRuleSet(String package)
        {
            try
            {

                if (FullCoverFwRule)
                {
                    if (natBase.NatExemptedPolicies == null) { natBase.NatExemptedPolicies = new List<string>(); }
                    fwRule.strAutoGenComment += " " + natExemption.CommentLine[0];
                    if (fwRule.listGenComment == null) { fwRule.listGenComment = new List<string>(); }
                    fwRule.listGenComment.AddRange(natExemption.CommentLine);
                    if (fwRule.listImpliedObject == null) { fwRule.listImpliedObject = new List<string>(); }
                    fwRule.listImpliedObject.Add(CiscoPIXNatExemption.LableNatExemption);
                    natBase.NatExemptedPolicies.Add(fwRule.strName);
                }
                else
                {
                    PolicyOrg natpolicy = fwRule.Clone();
                    // "any" is passed as the target interface, so MergeInterface leaves the
                    // clone's destination interfaces unchanged.
                    MergeInterface(natpolicy, natExemption.RealIF, "any", natBase);
                    MergeSrcAddr(natpolicy);
                    MergeDstAddr(natpolicy);
                    InsertNatPolicy(package, fwRule.strOrigName, natpolicy, natBase);
                }
                return listNatPolicy;
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception: " + ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Picks the same case that CheckSrcAddrOverlap matched and rewrites the clone's source to
        /// fit it. When the exemption covers the policy's source, the clone keeps the policy's own
        /// source. When the policy is broader, the clone takes the ACL address or the shared names.
        /// The "all" cases are handled first so that the ladder below works with concrete addresses
        /// only.
        /// </summary>
        private void MergeSrcAddr(PolicyOrg natpolicy)
        {
            if (natACL.SrcAddr == "all")
            {
                ApplySrcNatExemption_ExactPolicySrcAddr(natpolicy);
                return;
            }
            if (fwRule.listSrcAddr[0] == "all")
            {
                ApplySrcNatExemption_ExactACLSrcAddr(natpolicy);
                return;
            }

            bool funcExist = false;

            if (natMergeDepth == NATMergeDepth.Name || natMergeDepth == NATMergeDepth.Content)
            {
                funcExist = NatExemptionSrc_Policy_1();
                if (funcExist)
                {
                    ApplySrcNatExemption_ExactPolicySrcAddr(natpolicy);
                    return;
                }
                funcExist = NatExemptionSrc_Policy_2();
                if (funcExist)
                {
                    ApplySrcNatExemption_Name(natpolicy);
                    return;
                }
                if (natMergeDepth == NATMergeDepth.Content)
                {
                    funcExist = NatExemptionSrc_Policy_3();
                    if (funcExist)
                    {
                        ApplySrcNatExemption_ExactACLSrcAddr(natpolicy);
                        return;
                    }
                    funcExist = NatExemptionSrc_Policy_4();
                    if (funcExist)
                    {
                        ApplySrcNatExemption_ExactPolicySrcAddr(natpolicy);
                        return;
                    }
                    funcExist = NatExemptionSrc_Policy_5();
                    if (funcExist)
                    {
                        ApplySrcNatExemption_ExactACLSrcAddr(natpolicy);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the clone's source list with the single ACL source address, narrowing a broader
        /// policy down to the exempted addresses.
        /// </summary>
        private void ApplySrcNatExemption_ExactACLSrcAddr(PolicyOrg natpolicy)
        {
            natpolicy.listSrcAddr.Clear();
            natpolicy.listSrcAddr.Add(natACL.SrcAddr);
        }

        /// <summary>
        /// Has no body, so the clone keeps the source addresses it copied from the policy.
        /// </summary>
        private void ApplySrcNatExemption_ExactPolicySrcAddr(PolicyOrg natpolicy)
        {
        }

        /// <summary>
        /// Sets the clone's source to the member names shared by the ACL and the policy after both
        /// are flattened. These are the same names that made NatExemptionSrc_Policy_2 match.
        /// </summary>
        private void ApplySrcNatExemption_Name(PolicyOrg natpolicy)
        {
            List<string> listNameACL = natBase._FWAddressCollections.FlatAddress(natACL.SrcAddr);
            List<string> listNamePol = natBase._FWAddressCollections.FlatAddress(fwRule.listSrcAddr[0]);
            natpolicy.listSrcAddr = TuningUtil.GetListNameOverlap(listNameACL, listNamePol);
        }

        /// <summary>
        /// Follows the same order as MergeSrcAddr. The "all" test on the policy comes last and
        /// checks only the first destination entry.
        /// </summary>
        private void MergeDstAddr(PolicyOrg natpolicy)
        {
            if (natACL.DstAddr == "all")
            {
                ApplyDstNatExemption_ExactPolicyDstAddr(natpolicy);
                return;
            }

            if (natMergeDepth == NATMergeDepth.Name || natMergeDepth == NATMergeDepth.Content)
            {
                bool funcExist = NatExemptionDst_Policy_1();
                if (funcExist)
                {
                    ApplyDstNatExemption_ExactPolicyDstAddr(natpolicy);
                    return;
                }
                funcExist = NatExemptionDst_Policy_2();
                if (funcExist)
                {
                    ApplyDstNatExemption_Name(natpolicy);
                    return;
                }
                if (natMergeDepth == NATMergeDepth.Content)
                {
                    funcExist = NatExemptionDst_Policy_3();
                    if (funcExist)
                    {
                        ApplyDstNatExemption_ExactACLDstAddr(natpolicy);
                        return;
                    }
                    funcExist = NatExemptionDst_Policy_4();
                    if (funcExist)
                    {
                        ApplyDstNatExemption_ExactPolicyDstAddr(natpolicy);
                        return;
                    }
                    if (fwRule.listDstAddr[0] == "all")
                    {
                        ApplyDstNatExemption_ExactACLDstAddr(natpolicy);
                        return;
                    }
                }
            }
        }

        private void ApplyDstNatExemption_ExactACLDstAddr(PolicyOrg natpolicy)
        {
            natpolicy.listDstAddr.Clear();
            natpolicy.listDstAddr.Add(natACL.DstAddr);
        }

        private void ApplyDstNatExemption_ExactPolicyDstAddr(PolicyOrg natpolicy)
        {
        }

        private void ApplyDstNatExemption_Name(PolicyOrg natpolicy)
        {
            List<string> listNameACL = natBase._FWAddressCollections.FlatAddress(natACL.DstAddr);
            List<string> listNamePol = natBase._FWAddressCollections.FlatAddress(fwRule.listDstAddr[0]);
            natpolicy.listDstAddr = TuningUtil.GetListNameOverlap(listNameACL, listNamePol);
        }

        /// <summary>
        /// Rewrites an interface list only when its interface argument is not "any" and the
        /// interface map exists. The list is then cleared and set to the mapped name, or to "any"
        /// when the map has no entry for that interface. With no map, the clone keeps the policy's
        /// interfaces.
        /// </summary>
        public void MergeInterface(PolicyOrg natpolicy, String strFromIntf, String strToIntf, NATTuningBase natBase)
        {
            Dictionary<string, PIXNatIF> intfDict = (natBase as NATTuningCiscoPIX).PIXNatIF;

            if (intfDict != null)
            {
                if (strFromIntf != "any")
                {
                    natpolicy.listSrcIntf.Clear();
                    natpolicy.listSrcIntf.Add(intfDict.ContainsKey(strFromIntf) ? intfDict[strFromIntf].MappedName : "any");
                }
                if (strToIntf != "any")
                {
                    natpolicy.listDstIntf.Clear();
                    natpolicy.listDstIntf.Add(intfDict.ContainsKey(strToIntf) ? intfDict[strToIntf].MappedName : "any");
                }
            }
        }

        /// <summary>
        /// Names each new policy from the NATTuningCiscoPIX sequence counter, which is
        /// post-incremented. Successive calls on the same base therefore get "0", "1" and so on.
        /// The exemption is attached as a deep copy, and three generated comments link the
        /// exemption, its first comment line and the source policy.
        /// </summary>
        public void InsertNatPolicy(String package, String strPolicyID, PolicyOrg natpolicy, NATTuningBase natBase)
        {
            try
            {
                natpolicy.strName = (Convert.ToString(((natBase as NATTuningCiscoPIX).nSeq++)));
                natpolicy.strOriginal = "nat rule";
                natpolicy.nIndex = 0;
                natpolicy.NATTag = natExemption.Clone();
                if (natpolicy.listGenComment == null) { natpolicy.listGenComment = new List<string>(); }
                String st = "NAT Exemption " + natExemption.nIndex + " merge to policy " + strPolicyID; natpolicy.listGenComment.Add(st);
                st = "NAT Exemption " + natExemption.nIndex + " : " + natExemption.CommentLine[0]; natpolicy.listGenComment.Add(st);
                st = "Policy " + strPolicyID + " : " + natpolicy.strComment; natpolicy.listGenComment.Add(st);
                // Joins the exemption comment, the ACL comment and the policy comment, separated
                // by ";\n".
                natpolicy.strAutoGenComment = natExemption.CommentLine[0] + ";\n" + natACL.Comment + ";\n" + natpolicy.strComment;
                listNatPolicy.Add(natpolicy);
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception: " + ex.Message);
                throw ex;
            }
        }
    }

    /// <summary>
    /// Base for PIX NAT types. Its overrides return empty results, and it holds shared matching
    /// helpers. These helpers register any address or service objects they create on the
    /// NATTuningBase passed in.
    /// </summary>
    [Serializable]
    public class PIXNAT : BaseNAT
    {
        public PIXNAT()
        {

        }

        public override List<PolicyOrg> GetNatGenPolicy(string package, string policyName, NATTuningBase natBase)
        {
            return new List<PolicyOrg>();
        }

        public override List<NATMergeSummary> GetNatMergeSummary(string package, string policyName, NATTuningBase natBase)
        {
            return new List<NATMergeSummary>();
        }

        public override string GetPanelCaption()
        {
            return "Cisco PIX Nat";
        }

        public virtual bool HasReferenceWithAddress(string Name)
        {
            return false;
        }

        /// <summary>
        /// Matches when the interface is unmapped or maps to "any", when the policy's first source
        /// interface is "any", or when that first interface equals the mapped name.
        /// </summary>
        public bool CheckSrcIntfMatch(PolicyOrg policy, string strFromIntf, NATTuningBase natBase)
        {
            Dictionary<string, PIXNatIF> intfDict = (natBase as NATTuningCiscoPIX).PIXNatIF;
            String mappedName = "any";
            if (intfDict != null && intfDict.ContainsKey(strFromIntf)) { mappedName = intfDict[strFromIntf].MappedName; }
            bool result = (mappedName.Equals("any")) || policy.listSrcIntf[0].Equals("any") || policy.listSrcIntf[0].Equals(mappedName);
            return result;
        }

        public bool CheckDstIntfMatch(PolicyOrg policy, string strToIntf, NATTuningBase natBase)
        {
            Dictionary<string, PIXNatIF> intfDict = (natBase as NATTuningCiscoPIX).PIXNatIF;
            String mappedName = "any";
            if (intfDict != null && intfDict.ContainsKey(strToIntf)) { mappedName = intfDict[strToIntf].MappedName; }
            // Unlike the source check, any entry of the policy's destination list may equal the
            // mapped name.
            bool result = (mappedName.Equals("any")) || policy.listDstIntf[0].Equals("any") || policy.listDstIntf.Contains(mappedName);
            return result;
        }

        /// <summary>
        /// Returns the narrower side by name. A policy of "all", or identical names, gives the NAT
        /// address, and a NAT address of "all" gives the policy address. In every other case, both
        /// sides are flattened and the shared member names are returned, which may be an empty
        /// list.
        /// </summary>
        public List<string> GetOverlapAddressName(string strPolicyAddr, string strNatAddr, NATTuningBase natBase)
        {
            List<string> listAddrName = new List<string>();
            if (strPolicyAddr == "all" || strPolicyAddr == strNatAddr)
            {
                listAddrName.Clear();
                listAddrName.Add(strNatAddr);
                return listAddrName;
            }

            if (strNatAddr == "all")
            {
                listAddrName.Clear();
                listAddrName.Add(strPolicyAddr);
                return listAddrName;
            }
            List<string> listPolicy = natBase._FWAddressCollections.FlatAddress(strPolicyAddr);
            List<string> listNat = natBase._FWAddressCollections.FlatAddress(strNatAddr);
            return TuningUtil.GetListNameOverlap(listPolicy, listNat);
        }

        /// <summary>
        /// Returns the NAT address when all its ranges fall inside the overlap, or the policy
        /// address when all of its ranges do. Otherwise it builds one new address object for each
        /// overlapping range. If either side expands to no ranges, the result is an empty list.
        /// </summary>
        public List<string> GetOverlapAddressRange(string strPolicyAddr, string strNatAddr, NATTuningBase natBase)
        {
            List<string> listNat = natBase._FWAddressCollections.GetRangeFormatAddress(strNatAddr);
            List<string> listPolicy = natBase._FWAddressCollections.GetRangeFormatAddress(strPolicyAddr);
            List<string> listAddrRange = new List<string>();
            if (listNat.Count > 0 && listPolicy.Count > 0)
            {
                List<string> listOverlap = TuningUtil.GetListRangeOverlap(listNat, listPolicy, true);
                if (TuningUtil.ListSubtract(listNat, listOverlap).Count == 0)
                {
                    listAddrRange.Add(strNatAddr);
                    return listAddrRange;
                }

                if (TuningUtil.ListSubtract(listPolicy, listOverlap).Count == 0)
                {
                    listAddrRange.Add(strPolicyAddr);
                    return listAddrRange;
                }

                foreach (string addrRange in listOverlap)
                {
                    string strOverlap = GenerateAddressFromRange(addrRange, natBase);
                    listAddrRange.Add(strOverlap);
                }
            }
            return listAddrRange;
        }


        /// <summary>
        /// Turns a "start-end" string into an address name, registering a new object where needed.
        /// Anything that does not split into exactly two parts returns null. The full IPv4 space
        /// returns "all", equal ends give a host object "h-&lt;ip&gt;", and an aligned power-of-two
        /// block gives a subnet object. Everything else becomes a range object named
        /// "r-&lt;range&gt;".
        /// </summary>
        public String GenerateAddressFromRange(String strRange, NATTuningBase natBase)
        {
            String[] listIP = strRange.Split(new char[] { '-' });
            if (listIP.Count() != 2) { return null; }
            if (listIP[0] == "0.0.0.0" && listIP[1] == "255.255.255.255")
            {
                return "all";
            }
            else if (listIP[0] == listIP[1])
            {
                Address address = new Address();
                address.Name = "h-" + listIP[0];
                address.IP = listIP[0];
                address.Netmask = "255.255.255.255";

                natBase.InsertNatAddressIP(address.Name, address);
                return address.Name;
            }
            else
            {
                uint count = TuningUtil.CountIPRange(strRange);
                // Power-of-two test: a count with one bit set has no bits in common with count
                // minus one. Example: a count of 256 gives 256 & 255 = 0, and ~255 is passed to
                // Int2IP as the mask.
                if ((count & (count - 1)) == 0)
                {
                    String netmask = TuningUtil.Int2IP(~(count - 1));
                    // The block is a real subnet only when both ends fall in the same network
                    // under that mask. Otherwise the same size starting off a boundary falls
                    // through to a range object.
                    if (TuningUtil.GetIPRange(listIP[0], netmask) == TuningUtil.GetIPRange(listIP[1], netmask))
                    {
                        Address address = new Address();
                        address.Name = string.Format("n-{0}_{1}", listIP[0], TuningUtil.MaskToLen(netmask));
                        address.IP = listIP[0];
                        address.Netmask = netmask;
                        // A zero-length mask is named "all" and is not registered as an object.
                        if (netmask == "0.0.0.0") { address.Name = "all"; }
                        else { natBase.InsertNatAddressIP(address.Name, address); }
                        return address.Name;
                    }
                }
                AddressRange addrRange = new AddressRange();
                addrRange.Name = "r-" + strRange;
                addrRange.IPStart = listIP[0];
                addrRange.IPEnd = listIP[1];
                natBase.InsertNatAddressRange(addrRange.Name, addrRange);
                return addrRange.Name;
            }
        }

        /// <summary>
        /// Returns the policy service itself when the overlap with the NAT services covers all of
        /// the policy's ranges. Otherwise it builds one TCP or UDP service for each overlapping
        /// range.
        /// </summary>
        public List<string> GetOverlapServiceRange(string strPolicyServ, List<ServiceValueRange> NatServ, NATTuningBase natBase)
        {
            List<ServiceValueRange> listServPolicy = natBase._FWServiceCollections.GetRangeFormatService(strPolicyServ);
            List<ServiceValueRange> listOverlap = TuningUtil.GetListServiceOverlap(NatServ, listServPolicy);
            List<string> listServName = new List<string>();
            if (TuningUtil.ListServiceValueRangeEqual(listServPolicy, listOverlap))
            {
                listServName.Add(strPolicyServ);
                return listServName;
            }

            foreach (ServiceValueRange serv in listOverlap)
            {
                string strOverlap = GenerateServTCPUDPFromRange(serv, natBase);
                listServName.Add(strOverlap);
            }
            return listServName;
        }

        /// <summary>
        /// Names and registers a service for one port range. A range whose two ends are equal, such
        /// as "443-443", is shortened to "443" in the name only, while the port fields keep the
        /// full range strings. A source range that is empty, 0-65535 or 1-65535 counts as any
        /// source, and the same rule applies to the destination.
        /// </summary>
        public String GenerateServTCPUDPFromRange(ServiceValueRange Service, NATTuningBase natBase)
        {
            try
            {
                ServiceTCPUDP serv = new ServiceTCPUDP();
                string srcPort = Service.strSrcPortRange;
                string dstPort = Service.strDstPortRange;

                if (!String.IsNullOrEmpty(Service.strSrcPortRange))
                {
                    String[] listSrc = Service.strSrcPortRange.Split(new char[] { '-' });
                    if (listSrc.Count() == 2 && listSrc[0] == listSrc[1])
                    {
                        srcPort = listSrc[0];
                    }
                }
                if (!String.IsNullOrEmpty(Service.strDstPortRange))
                {
                    String[] listDst = Service.strDstPortRange.Split(new char[] { '-' });
                    if (listDst.Count() == 2 && listDst[0] == listDst[1])
                    {
                        dstPort = listDst[0];
                    }
                }

                serv.Type = Service.strType;
                if (Service.strType.Equals("tcp"))
                {
                    // Example: a tcp service with source "0-65535" and destination "443-443" gets
                    // the name "TCP-443" and the TCPPort value "443-443".
                    if (String.IsNullOrEmpty(Service.strSrcPortRange) || Service.strSrcPortRange == "0-65535" || Service.strSrcPortRange == "1-65535")
                    {
                        serv.Name = "TCP-" + dstPort;
                        serv.TCPPort = Service.strDstPortRange;
                    }
                    else if (String.IsNullOrEmpty(Service.strDstPortRange) || Service.strDstPortRange == "0-65535" || Service.strDstPortRange == "1-65535")
                    {
                        serv.Name = "TCP-SRC-" + srcPort;
                        // When only the source is specific, the port value puts the full
                        // destination range first, then a colon, then the source range.
                        serv.TCPPort = "0-65535:" + Service.strSrcPortRange;
                    }
                    else
                    {
                        serv.Name = "TCP-SRC-" + srcPort + "-DST-" + dstPort;
                        serv.TCPPort = Service.strDstPortRange + ":" + Service.strSrcPortRange;
                    }
                }
                else if (Service.strType.Equals("udp"))
                {
                    if (String.IsNullOrEmpty(Service.strSrcPortRange) || Service.strSrcPortRange == "0-65535" || Service.strSrcPortRange == "1-65535")
                    {
                        serv.Name = "UDP-" + dstPort;
                        serv.UDPPort = Service.strDstPortRange;
                    }
                    else if (String.IsNullOrEmpty(Service.strDstPortRange) || Service.strDstPortRange == "0-65535" || Service.strDstPortRange == "1-65535")
                    {
                        serv.Name = "UDP-SRC-" + srcPort;
                        serv.UDPPort = "0-65535:" + Service.strSrcPortRange;
                    }
                    else
                    {
                        serv.Name = "UDP-SRC-" + srcPort + "-DST-" + dstPort;
                        serv.UDPPort = Service.strDstPortRange + ":" + Service.strSrcPortRange;
                    }
                }

                // Types other than tcp and udp get no name here, so nothing is registered and the
                // service's unset name is returned.
                if (!String.IsNullOrEmpty(serv.Name))
                {
                    natBase.InsertNatServiceTCPUDP(serv.Name, serv);
                }
                return serv.Name;
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception: " + ex.Message);
                throw ex;
            }
        }
    }


    [Serializable]
    public class CiscoPIXNatExemption : PIXNAT
    {
        /// <summary>
        /// Label added to listImpliedObject of any policy that a NAT exemption fully covers.
        /// </summary>
        public static string LableNatExemption = "Rule in Nat Exemption";

        /// <summary>
        /// Deny rules, disabled rules and entries that are not firewall policies are left
        /// untouched. Each entry of the exemption's named ACL gets its own helper. Fully covered
        /// policies are changed in place and add nothing to the result, so the returned list holds
        /// only the narrowed clones.
        /// </summary>
        public override List<PolicyOrg> ApplyNatToPolicy(string package, PolicyOrg policy, NATTuningBase natBase)
        {
            try
            {
                List<PolicyOrg> retList = new List<PolicyOrg>();

                if (!natBase.IsFirewallPolicy(policy.strOriginal)) { return retList; }
                if (policy.strAction == "deny" || policy.strStatus == "disable") { return retList; }

                NATTuningCiscoPIX nat = natBase as NATTuningCiscoPIX;
                Dictionary<string, List<PIXNatACL>> natACL = nat.PIXNatACL;
                // An exemption whose ACL name is missing from the parsed ACL table produces no
                // policies.
                if (natACL == null || !natACL.ContainsKey(ACLName)) { return retList; }

                foreach (PIXNatACL acl in natACL[ACLName])
                {
                    PIXNatExemptionHelper helper = new PIXNatExemptionHelper(this, policy, natBase, acl);
                    if (helper.CheckOverlap() && !retList.Contains(policy))
                    {
                        List<PolicyOrg> list = helper.ApplyACLNatByRuleSet(package);
                        retList.AddRange(list);
                    }
                }
                return retList;
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception: " + ex.Message);
                throw ex;
            }
        }

        public List<string> CommentLine { get; set; }
        public string RealIF { get; set; }
        public string ACLName { get; set; }

        /// <summary>
        /// Makes a deep copy by binary serialization and deserialization. Every object reachable
        /// from this exemption must be serializable, or the Serialize call throws.
        /// </summary>
        public CiscoPIXNatExemption Clone()
        {
            MemoryStream mStream = new MemoryStream();
            BinaryFormatter formatter = new BinaryFormatter();
            formatter.Serialize(mStream, this);
            mStream.Position = 0;
            return formatter.Deserialize(mStream) as CiscoPIXNatExemption;
        }
    }


}
