/*
 * Decides whether one access-list-based Cisco PIX source NAT entry overlaps a firewall policy and,
 * if it does, builds a NAT-applied copy of that policy along with a readable report of how the two
 * matched. CheckOverlap tests the fields in this order: interfaces, first service, source address,
 * destination address. The address tests read lazily cached range and name lists that are built
 * from fwRule's first address and the ACL entry. The merge methods read those same caches.
 * ApplyACLNatByRuleSet then clones the policy, merges each field and stores the result through
 * InsertNatPolicy, which advances natBase.nSeq. SummaryGenerator reads nSeq - 1 and writes
 * natSource.Summary, and InsertNatMergeSummary files a clone of that summary. The order of those
 * calls therefore matters.
 */
using DalneTec.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DalneTec.Model.Tuning
{
    public class PIXSourceACLNatHelper : PIXSourceNatHelper
    {
        /// <summary>
        /// The access-list entry whose source, destination, protocol and ports are compared with
        /// the policy. It is set once by the constructor.
        /// </summary>
        private PIXNatACL natACL;

        /// <summary>
        /// Caches behind the properties below. Null means "not computed yet". Each cache is filled
        /// on first read and never reset, so it reflects fwRule and natACL as they were at that
        /// first access.
        /// </summary>
        private List<string> _listPolicySrcAddrRange;
        private List<string> _listACLSrcAddrRange;
        private List<string> _listSrcRangeOverlap;
        private List<string> _listSrcNameOverlap;

        private List<string> _listPolicyDstAddrRange;
        private List<string> _listACLDstAddrRange;
        private List<string> _listDstRangeOverlap;
        private List<string> _listDstNameOverlap;

        /// <summary>
        /// Range form of the policy's source. Only fwRule.listSrcAddr[0] is used, so other entries
        /// are ignored, and an empty list throws on the index.
        /// </summary>
        public List<string> listPolicySrcAddrRange
        {
            get
            {
                if (_listPolicySrcAddrRange == null)
                {                    
                    string strPolicySrcAddr = fwRule.listSrcAddr[0];
                    _listPolicySrcAddrRange = natBase._FWAddressCollections.GetRangeFormatAddress(strPolicySrcAddr);                    
                }
                return _listPolicySrcAddrRange;
            }
        }

        /// <summary>
        /// Range form of the ACL source. Unlike the destination counterpart, "all" is not
        /// special-cased here and is passed to GetRangeFormatAddress as is.
        /// </summary>
        public List<string> listACLSrcAddrRange
        {
            get
            {
                if(_listACLSrcAddrRange == null)
                {                    
                    _listACLSrcAddrRange = natBase._FWAddressCollections.GetRangeFormatAddress(natACL.SrcAddr);
                }
                return _listACLSrcAddrRange;
            }
        }

        /// <summary>
        /// Ranges shared by the ACL source and the policy source. Rules 3 and 4 compare this list
        /// with each side to tell "ACL inside policy" from "policy inside ACL".
        /// </summary>
        public List<string> listSrcRangeOverlap
        {
            get
            {
                if(_listSrcRangeOverlap == null)
                {
                    // An ACL source of "all" yields an empty overlap without computing ranges.
                    // SourceNatACLSrc_Policy_4 tests "all" directly, so the empty list does not
                    // lose that match.
                    if (natACL.SrcAddr == "all")   /* for large scale */
                    {
                        _listSrcRangeOverlap = new List<string>();
                    }
                    else
                    {
                        // ACL ranges are passed first and policy ranges second. Rules 3 and 4 rely
                        // on the result being compared against exactly these two cached lists.
                        _listSrcRangeOverlap = TuningUtil.GetListRangeOverlap(listACLSrcAddrRange, listPolicySrcAddrRange, true);
                    }                    
                }
                return _listSrcRangeOverlap;
            }
        }

        /// <summary>
        /// Names found in both flattened address groups, used by rule 2 and copied into the merged
        /// policy by ApplySourceNatACL_SrcContent.
        /// </summary>
        public List<string> listSrcNameOverlap
        {
            get
            {
                if(_listSrcNameOverlap == null)
                {
                    List<string> natACLSrcAddrFlat;
                    List<string> policySrcAddrFlat;
                    // When either side is "all" the name overlap is forced empty, so rule 2 never
                    // fires for "all" and the later range or "all" rules decide instead.
                    if (natACL.SrcAddr == "all" || fwRule.listSrcAddr.Contains("all")) /* for large scale */
                    {
                        _listSrcNameOverlap = new List<string>();
                    }
                    else
                    {
                        // FlatAddress expands a group name into member names, so nested groups on
                        // either side can still share a member.
                        natACLSrcAddrFlat = natBase._FWAddressCollections.FlatAddress(natACL.SrcAddr);
                        policySrcAddrFlat = natBase._FWAddressCollections.FlatAddress(fwRule.listSrcAddr[0]);
                        _listSrcNameOverlap = TuningUtil.GetListNameOverlap(natACLSrcAddrFlat, policySrcAddrFlat);                        
                    }
                }
                return _listSrcNameOverlap;
            }
        }

        /// <summary>
        /// Range form of the policy destination. As with the source, only listDstAddr[0] is read.
        /// </summary>
        public List<string> listPolicyDstAddrRange
        {
            get
            {
                if (_listPolicyDstAddrRange == null)
                {
                    string strPolicyDstAddr = fwRule.listDstAddr[0];
                    _listPolicyDstAddrRange = natBase._FWAddressCollections.GetRangeFormatAddress(strPolicyDstAddr);
                }
                return _listPolicyDstAddrRange;
            }
        }

        /// <summary>
        /// Range form of the ACL destination. Here "all" gives an empty list, which makes
        /// SourceNatACLDst_Policy_1 fail for "all" through its Count &gt; 0 test.
        /// </summary>
        public List<string> listACLDstAddrRange
        {
            get
            {
                if (_listACLDstAddrRange == null)
                {
                    if(natACL.DstAddr == "all")
                    {
                        _listACLDstAddrRange = new List<string>();
                    }
                    else
                    {
                        _listACLDstAddrRange = natBase._FWAddressCollections.GetRangeFormatAddress(natACL.DstAddr);
                    }                    
                }
                return _listACLDstAddrRange;
            }
        }

        /// <summary>
        /// Unlike the source overlap, no "all" shortcut exists. An ACL destination of "all" reaches
        /// this call with an empty ACL list.
        /// </summary>
        public List<string> listDstRangeOverlap
        {
            get
            {
                if (_listDstRangeOverlap == null)
                {                    
                    _listDstRangeOverlap = TuningUtil.GetListRangeOverlap(listACLDstAddrRange, listPolicyDstAddrRange, true);
                }
                return _listDstRangeOverlap;
            }
        }

        /// <summary>
        /// Destination counterpart of listSrcNameOverlap, with the same "all" rule and the same
        /// first-entry-only policy lookup.
        /// </summary>
        public List<string> listDstNameOverlap
        {
            get
            {
                if (_listDstNameOverlap == null)
                {
                    List<string> natACLDstAddrFlat;
                    List<string> policyDstAddrFlat;
                    if (natACL.DstAddr == "all" || fwRule.listDstAddr.Contains("all"))  /* for large scale */
                    {
                        _listDstNameOverlap = new List<string>();
                    }
                    else
                    {
                        natACLDstAddrFlat = natBase._FWAddressCollections.FlatAddress(natACL.DstAddr);
                        policyDstAddrFlat = natBase._FWAddressCollections.FlatAddress(fwRule.listDstAddr[0]);
                        _listDstNameOverlap = TuningUtil.GetListNameOverlap(natACLDstAddrFlat, policyDstAddrFlat);                        
                    }
                }
                return _listDstNameOverlap;
            }
        }


        /// <summary>
        /// Base arguments are handed up first, so natBase is usable here. The merge depth comes
        /// from the DynamicACLNat entry of PIXNatMergeDepth, and a missing entry makes the
        /// dictionary indexer throw.
        /// </summary>
        public PIXSourceACLNatHelper(CiscoPIXSourceNat nat, PolicyOrg policy, NATTuningBase Base, PIXNatACL natacl) : base(nat, policy, Base)
        {
            natACL = natacl;            
            this.natMergeDepth = natBase.PIXNatMergeDepth[CiscoPIXNATType.DynamicACLNat];
        }

        /// <summary>
        /// Name-level overlap test used only by SummaryGenerator. It returns true when the ACL
        /// address is empty or "all", or when the policy address is "all" or the same name.
        /// Otherwise it defers to natBase.CheckAddressContent. An empty policy address with a
        /// concrete ACL address returns false. Example: ACL "net-a" with policy "all" returns true
        /// at the second check without any content lookup.
        /// </summary>
        private bool CheckACLAddrOverlap(string strACLNatAddr, string strPolicyAddr, NATTuningBase natBase)
        {
            try
            {
                if (string.IsNullOrEmpty(strACLNatAddr) || strACLNatAddr.Equals("all"))
                {
                    return true;
                }

                if (!string.IsNullOrEmpty(strPolicyAddr))
                {
                    if (strPolicyAddr.Equals("all") || strPolicyAddr.Equals(strACLNatAddr))
                    {
                        return true;
                    }

                    if (natBase.CheckAddressContent(strACLNatAddr, strPolicyAddr))
                    {
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {                
                // The exception is logged with its message, then rethrown so callers still see the
                // failure.
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + ex.Message);                
                throw ex;
            }
            return false;
        }        

        /// <summary>
        /// Service overlap between the ACL's forward service and one policy service name. Empty
        /// values on either side count as overlap, as does a policy "ANY"/"ALL" or an ACL type of
        /// "ip". For icmp the answer depends only on fwRule.listService containing "ALL_ICMP",
        /// whatever strPolicyServ is. Everything else is compared as port ranges.
        /// </summary>
        private bool CheckACLServiceOverlap(ServiceValueRange ACLService, string strPolicyServ)
        {
            if (string.IsNullOrEmpty(ACLService.strType) || string.IsNullOrEmpty(strPolicyServ))
            {                
                return true;
            }            
            
            // This comparison is case-sensitive, so "any" in lower case falls through to the range
            // lookup.
            if (strPolicyServ == "ANY" || strPolicyServ == "ALL")
            {                
                return true;
            }

            // icmp is tested before "ip", and its result is returned directly. An icmp ACL never
            // reaches the range comparison.
            if (ACLService.strType == "icmp")
            {                
                return fwRule.listService.Contains("ALL_ICMP");
            }

            if (ACLService.strType.Equals("ip"))    /* for large scale */
            {
                return true;
            }

            // The single ACL service is wrapped in a list to fit the list-based overlap utility.
            // This list always has one element, so only the policy side of the Count test below
            // can fail.
            List<ServiceValueRange> ListNatACLServiceRange = new List<ServiceValueRange>();
            ListNatACLServiceRange.Add(ACLService);
            List<ServiceValueRange> policyServiceFormatRange = natBase._FWServiceCollections.GetRangeFormatService(strPolicyServ);            

            // A policy service with no ranges in the collection falls back to the built-in default
            // service table under the same name. If neither has it, the result is false.
            if(policyServiceFormatRange.Count == 0 && natBase._FWServiceCollections.DefaultService.ContainsKey(strPolicyServ))
            {
                policyServiceFormatRange = natBase._FWServiceCollections.DefaultService[strPolicyServ];
            }            

            if (ListNatACLServiceRange.Count > 0 && policyServiceFormatRange.Count > 0)
            {                
                // Any positive overlap count counts as a match. Partial port overlap is enough.
                int nOverlap = TuningUtil.CheckListServiceOverlap(ListNatACLServiceRange, policyServiceFormatRange);                
                if (nOverlap > 0)
                {                    
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Rule 1: the ACL source covers exactly the policy source ranges. "all" and an empty range
        /// list are excluded. A match leaves the policy source unchanged when merging.
        /// </summary>
        private bool SourceNatACLSrc_Policy_1()
        {
            if (natACL.SrcAddr != "all" && listACLSrcAddrRange.Count > 0
                && TuningUtil.ListEqual(listACLSrcAddrRange, listPolicySrcAddrRange))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Rule 2: at least one flattened name is shared. The merge replaces the policy source with
        /// those shared names.
        /// </summary>
        private bool SourceNatACLSrc_Policy_2()
        {
            if (listSrcNameOverlap.Count > 0)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Rule 3: the overlap equals the ACL ranges, so the ACL source lies inside the policy
        /// source. The merge narrows the policy to the ACL source name.
        /// </summary>
        private bool SourceNatACLSrc_Policy_3()
        {
            if (natACL.SrcAddr != "all" && listSrcRangeOverlap.Count > 0 
                && TuningUtil.ListEqual(listSrcRangeOverlap, listACLSrcAddrRange))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Rule 4: the ACL source is "all", or the overlap equals the policy ranges, so the policy
        /// lies inside the ACL source. The merge keeps the policy source.
        /// </summary>
        private bool SourceNatACLSrc_Policy_4()
        {
            if (natACL.SrcAddr == "all" || 
                (listSrcRangeOverlap.Count > 0 && TuningUtil.ListEqual(listSrcRangeOverlap, listPolicySrcAddrRange)))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Rule 5: the policy source is "all". The merge substitutes the ACL source name.
        /// </summary>
        private bool SourceNatACLSrc_Policy_5()
        {
            if (fwRule.listSrcAddr.Contains("all"))
            {
                return true;
            }            
            return false;
        }

        /// <summary>
        /// Applies the rules in the same order as MergeSrcAddr, so the rule that accepts the
        /// overlap is the one that later decides the merge. Off returns false. Name tries rules 1
        /// and 2. Content also tries 3 to 5. Any other depth returns false. Ranges that overlap
        /// only partially, with neither side inside the other, match no rule.
        /// </summary>
        private bool CheckSrcAddrOverlap()
        {
            bool bResult;            

            if (this.natMergeDepth == NATMergeDepth.Off)
            {
                return false;
            }
            else if(this.natMergeDepth == NATMergeDepth.Name || this.natMergeDepth == NATMergeDepth.Content)
            {
                bResult = SourceNatACLSrc_Policy_1();
                if (bResult) return bResult;

                bResult = SourceNatACLSrc_Policy_2();
                if (bResult) return bResult;

                if (this.natMergeDepth == NATMergeDepth.Content)
                {
                    bResult = SourceNatACLSrc_Policy_3();
                    if (bResult) return bResult;

                    bResult = SourceNatACLSrc_Policy_4();
                    if (bResult) return bResult;

                    bResult = SourceNatACLSrc_Policy_5();
                    if (bResult) return bResult;
                }
            }
            return false;
        }

        private bool SourceNatACLDst_Policy_1()
        {
            if (natACL.DstAddr != "all" && listACLDstAddrRange.Count > 0
                && TuningUtil.ListEqual(listACLDstAddrRange, listPolicyDstAddrRange))
            {
                return true;
            }
            return false;
        }
        private bool SourceNatACLDst_Policy_2()
        {
            if (listDstNameOverlap.Count > 0)
            {
                return true;
            }
            return false;
        }
        private bool SourceNatACLDst_Policy_3()
        {
            if (natACL.DstAddr != "all" && listDstRangeOverlap.Count > 0 
                && TuningUtil.ListEqual(listDstRangeOverlap, listACLDstAddrRange))
            {
                return true;
            }
            return false;
        }
        private bool SourceNatACLDst_Policy_4()
        {
            if (natACL.DstAddr == "all" 
                || (listDstRangeOverlap.Count > 0 && TuningUtil.ListEqual(listDstRangeOverlap, listPolicyDstAddrRange)))
            {
                return true;
            }
            return false;
        }
        private bool SourceNatACLDst_Policy_5()
        {
            if (fwRule.listDstAddr.Contains("all"))
            {
                return true;
            }            
            return false;
        }

        /// <summary>
        /// Same rule ladder for the destination. The difference is that an ACL destination of "all"
        /// is accepted at any depth other than Off, Name included, before any rule runs.
        /// </summary>
        private bool CheckDstAddrOverlap()
        {
            bool bResult;

            if (this.natMergeDepth == NATMergeDepth.Off)
            {
                return false;
            }

            // At Name depth this early return is the only way "all" matches. MergeDstAddr then
            // finds no rule and leaves the policy destination as it was.
            if (natACL.DstAddr == "all")
            {
                return true;
            }
            else if (this.natMergeDepth == NATMergeDepth.Name || this.natMergeDepth == NATMergeDepth.Content)
            {
                bResult = SourceNatACLDst_Policy_1();
                if (bResult) return bResult;

                bResult = SourceNatACLDst_Policy_2();
                if (bResult) return bResult;

                if (this.natMergeDepth == NATMergeDepth.Content)
                {
                    bResult = SourceNatACLDst_Policy_3();
                    if (bResult) return bResult;

                    bResult = SourceNatACLDst_Policy_4();
                    if (bResult) return bResult;

                    bResult = SourceNatACLDst_Policy_5();
                    if (bResult) return bResult;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns true only when every field overlaps, stopping at the first mismatch. The cached
        /// address lists are therefore built only for policies whose interfaces and service already
        /// match.
        /// </summary>
        public override bool CheckOverlap()
        {
            try
            {
                bool bMatch = false;
                // With the job's restricted address matching on, a policy whose source list
                // contains "all" never overlaps, before any other field is looked at.
                bool bRestrictedAddressMatch = ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch;

                if(bRestrictedAddressMatch && fwRule.listSrcAddr.Contains("all"))
                {
                    return false;
                }

                bMatch = this.natSource.CheckSrcIntfMatch(fwRule, this.natSource.RealIF, natBase);
                if (!bMatch)
                {
                    return false;
                }

                bMatch = natSource.CheckDstIntfMatch(fwRule, natSource.MappedIF, natBase);
                if (!bMatch)
                {
                    return false;
                }

                // Only the first policy service takes part in the check. Further entries in
                // fwRule.listService are not compared.
                ServiceValueRange ACLService = natACL.GetACLForwardService();
                bMatch = CheckACLServiceOverlap(ACLService, fwRule.listService[0]);
                if (!bMatch)
                {
                    return false;
                }

                bMatch = CheckSrcAddrOverlap();
                if (!bMatch)
                {
                    return false;
                }

                bMatch = CheckDstAddrOverlap();
                if (!bMatch)
                {
                    return false;
                }                

                return true;

            }
            catch(Exception ex)
            {                
                ConverterManager.Instance.CurrentLogger.Error("Exception: " + ex.Message);                
                throw ex;
            }
        }

        /// <summary>
        /// Joins the NAT entry's comment lines with the ACL comment. One line is used as is. Two
        /// lines become "first;\nsecond". Zero or more than two give "No comment found". The ACL
        /// comment is then appended after ";\n". Example: lines ["a","b"] with ACL comment "c" give
        /// "a;\nb;\nc".
        /// </summary>
        private string GetAutoGenComment()
        {
            try
            {
                string strComment = "";

                if (natSource.CommentLine.Count == 1)
                {
                    strComment = natSource.CommentLine.First();
                }
                else if (natSource.CommentLine.Count == 2)
                {
                    strComment = natSource.CommentLine.First() + ";\n" + natSource.CommentLine.Last();
                }
                else
                {
                    strComment = "No comment found";
                }

                strComment = strComment + ";\n" + natACL.Comment;
                return strComment;
            }
            catch(Exception ex)
            {                
                ConverterManager.Instance.CurrentLogger.Error("Exception: " + ex.Message);                
                throw ex;
            }
        }

        /// <summary>
        /// Replaces the policy's source and destination interfaces with the mapped names of the
        /// NAT's real and mapped interfaces. An interface name absent from the table becomes "any".
        /// A NAT interface of "any", or a null table, leaves the policy's list untouched.
        /// </summary>
        private void MergeInterface(PolicyOrg natpolicy)
        {
            Dictionary<string, PIXNatIF> intfDict = this.natBase.PIXNatIF;
            if (intfDict != null)
            {
                if (natSource.RealIF != "any")
                {
                    natpolicy.listSrcIntf.Clear();
                    natpolicy.listSrcIntf.Add(intfDict.ContainsKey(natSource.RealIF) ? intfDict[natSource.RealIF].MappedName : "any");
                }

                if (natSource.MappedIF != "any")
                {
                    natpolicy.listDstIntf.Clear();
                    natpolicy.listDstIntf.Add(intfDict.ContainsKey(natSource.MappedIF) ? intfDict[natSource.MappedIF].MappedName : "any");
                }
            }
        }

        /// <summary>
        /// Builds a "start-end" address range for the translated side. An ippool mapping joins its
        /// start and end IPs. An interface mapping derives the range from that interface's IP and
        /// mask. Any other type, or an interface without both IP and mask, returns an empty string.
        /// </summary>
        private string GetMappedAddrRange(NATTuningBase natBase)
        {
            try
            {
                string strIPRange = "";
                string MappedType = this.natSource.MappedType;
                string MappedStartIP = this.natSource.MappedStartIP;
                string MappedEndIP = this.natSource.MappedEndIP;
                string MappedIF = this.natSource.MappedIF;

                if (MappedType == "ippool")
                {
                    strIPRange = MappedStartIP + "-" + MappedEndIP;
                }
                else if (MappedType == "interface")
                {
                    // This cast requires natBase to be a NATTuningCiscoPIX instance. Any other
                    // type throws InvalidCastException.
                    Dictionary<string, PIXNatIF> intf = ((NATTuningCiscoPIX)natBase).PIXNatIF;
                    string intfIP = "";
                    string intfMask = "";
                    if (intf != null && intf.ContainsKey(MappedIF))
                    {
                        intfIP = intf[MappedIF].IP;
                        intfMask = intf[MappedIF].Mask;
                    }

                    if (!string.IsNullOrEmpty(intfIP) && !string.IsNullOrEmpty(intfMask))
                    {                        
                        strIPRange = TuningUtil.GetIPRange(intfIP, intfMask);
                    }
                }

                return strIPRange;
            }
            catch (Exception ex)
            {                
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + ex.Message);                
                throw ex;
            }

        }

        /// <summary>
        /// Registers an IP pool for the mapped range and returns its name, or null when no mapped
        /// range can be built. The pool is one-to-one when the real source holds between
        /// mappedCount and mappedCount + 2 addresses inclusive, and overload otherwise. Example: 10
        /// mapped addresses against a source of 11 gives one-to-one, while 9 or 13 gives overload.
        /// </summary>
        private string GenerateIPPool(NATTuningBase natBase)
        {
            try
            {
                string strMappedRange = GetMappedAddrRange(natBase);
                if (string.IsNullOrEmpty(strMappedRange))
                {
                    return null;
                }                

                string strSrcRange = TuningUtil.GetIPRange(natSource.RealAddr, natSource.RealMask);
                uint nMappedCount = TuningUtil.CountIPRange(strMappedRange); /* for large scale */                
                uint nSrcCount = TuningUtil.CountIPRange(strSrcRange); /* for large scale */

                IPPool ippool = new IPPool();

                string[] strMappedAddr = strMappedRange.Split('-');
                if (strMappedAddr[0] == strMappedAddr[1])
                {
                    ippool.Name = "ippool-" + strMappedAddr[0];
                }
                else
                {
                    ippool.Name = "ippool-" + strMappedRange;
                }

                ippool.StartIP = strMappedAddr[0];
                ippool.EndIP = strMappedAddr[1];

                if(nMappedCount + 2 >= nSrcCount && nSrcCount >= nMappedCount)
                {
                    ippool.Type = "one-to-one";
                }
                else
                {
                    ippool.Type = "overload";
                }

                // The pool is stored in natBase under its name before the name is returned.
                // Callers only receive the key.
                natBase.InsertNatIPPool(ippool.Name, ippool);

                return ippool.Name;

            }
            catch (Exception ex)
            {                
                ConverterManager.Instance.CurrentLogger.Error("Exception: " + ex.Message);                
                throw ex;
            }
            
        }

        /// <summary>
        /// Works out the NAT-side address content, then asks natSource for the overlap with the
        /// policy address. Names are tried first and ranges are the fallback. With no explicit NAT
        /// address, an IP real address is turned into an address object built from its range, while
        /// a named real address is used as is.
        /// </summary>
        private List<string> GetOverlapAddress(string strPolicyAddr, string strNatAddr, NATTuningCiscoPIX natBase)
        {
            string strSrcNatAddrContent;
            if (string.IsNullOrEmpty(strNatAddr))
            {                
                if (TuningUtil.IsIPAddress(natSource.RealAddr))
                {
                    string strSrcRange = TuningUtil.GetIPRange(natSource.RealAddr, natSource.RealMask);
                    strSrcNatAddrContent = this.natSource.GenerateAddressFromRange(strSrcRange, natBase);
                }
                else
                {
                    strSrcNatAddrContent = natSource.RealAddr;
                }
            }
            else
            {                
                strSrcNatAddrContent = strNatAddr;
            }

            List<string> listAddrName = this.natSource.GetOverlapAddressName(strPolicyAddr, strSrcNatAddrContent, natBase);
            if (listAddrName.Count == 0)
            {                
                listAddrName = this.natSource.GetOverlapAddressRange(strPolicyAddr, strSrcNatAddrContent, natBase);
            }

            return listAddrName;
        }

        /// <summary>
        /// An empty protocol or "ip" leaves the policy service unchanged. icmp replaces the whole
        /// list with ALL_ICMP.
        /// </summary>
        public void MergeService(PolicyOrg natpolicy)
        {
            if(string.IsNullOrEmpty(natACL.Protocol) || natACL.Protocol == "ip")
            {
                return;
            }
            else if(natACL.Protocol == "icmp")
            {
                natpolicy.listService.Clear();
                natpolicy.listService.Add("ALL_ICMP");
                return;
            }

            // Only protocols other than empty, "ip" and icmp reach here, and each is represented
            // by the ACL's forward service range.
            ServiceValueRange natSrv = natACL.GetACLForwardService();
            List<ServiceValueRange> listNatService = new List<ServiceValueRange>() { natSrv };
            string strOverlapService;
            // A policy service of ANY/ALL is replaced by a single service: the ACL's object-group
            // name when the protocol is "object-group", or otherwise a TCP/UDP service generated
            // from the ACL's range.
            if (natpolicy.listService.Contains("ANY") || natpolicy.listService.Contains("ALL"))
            {                
                natpolicy.listService.Clear();
                strOverlapService = "";
                if (natACL.Protocol == "object-group")
                {
                    strOverlapService = natACL.ServiceName;
                }
                else
                {
                    strOverlapService = this.natSource.GenerateServTCPUDPFromRange(natSrv, natBase); 
                }
                natpolicy.listService.Add(strOverlapService);
                return;
            }

            // Otherwise only the first policy service is intersected with the ACL service, and the
            // result replaces the whole list.
            natpolicy.listService = this.natSource.GetOverlapServiceRange(natpolicy.listService[0], listNatService, natBase);
        }

        /// <summary>
        /// Finalises a merged policy and appends it to listNatPolicy. The name is the current
        /// natBase.nSeq, which is then incremented. SummaryGenerator later reads nSeq - 1 to
        /// recover this name, so no other insert may happen between the two calls. Three generated
        /// comments record the merge, the NAT comment and the original policy comment.
        /// </summary>
        public override void InsertNatPolicy(string package, string strPolicyID, PolicyOrg natpolicy, NATTuningBase natBase)
        {
            try
            {
                // The post-increment stores the old value. For example, nSeq 7 names the policy
                // "7" and leaves nSeq at 8.
                natpolicy.strName = Convert.ToString(natBase.nSeq++);
                natpolicy.strOriginal = "nat rule";
                natpolicy.nIndex = 0;
                // The policy keeps a clone of the NAT entry as its tag, not the live natSource.
                natpolicy.NATTag = natSource.Clone();

                if (natpolicy.listGenComment == null)
                {
                    natpolicy.listGenComment = new List<string>();
                }

                string strComment = "Source ACL NAT " + natSource.nIndex + " merge to policy " + strPolicyID;
                natpolicy.listGenComment.Add(strComment);

                strComment = "Source ACL NAT " + natSource.nIndex + " : " + GetAutoGenComment();
                natpolicy.listGenComment.Add(strComment);

                strComment = "Policy " + strPolicyID + " : " + natpolicy.strComment;
                natpolicy.listGenComment.Add(strComment);

                // GetAutoGenComment is evaluated again here. It reads the same fields, so it
                // yields the same text as the comment added above.
                natpolicy.strAutoGenComment = GetAutoGenComment() + " \n" + natpolicy.strComment;

                this.listNatPolicy.Add(natpolicy);
            }
            catch (Exception ex)
            {                
                ConverterManager.Instance.CurrentLogger.Error("Exception: " + ex.Message);                
                throw ex;
            }
            
        }

        /// <summary>
        /// Text block for the source-interface comparison. Interface details are added only when
        /// RealIF is not "any" and appears in the PIX interface table. The result line always
        /// reports an overlap, because this section is produced only after interfaces matched.
        /// </summary>
        public string SummaryGeneratorFrom(List<string> PolicyFrom, NATTuningBase natBase)
        {
            string strToFormat = "";
            string summaryStr = "";

            string NatSrcIntf = natSource.RealIF;
            strToFormat = "    From interface [ ";

            summaryStr += "Source NAT Rule : \n";
            summaryStr += strToFormat + NatSrcIntf + " ] ";

            if (NatSrcIntf != "any")
            {
                Dictionary<string, PIXNatIF> intf = ((NATTuningCiscoPIX)natBase).PIXNatIF;
                if (intf.ContainsKey(NatSrcIntf))
                {
                    summaryStr += "( interface name [ " + intf[NatSrcIntf].Name
                            + " ], mapped to LORNELIO interface [ " + intf[NatSrcIntf].MappedName + " ] )";
                }
            }

            summaryStr += "\n\n";

            summaryStr += "Policy : \n";
            summaryStr += strToFormat + MiscUtil.StringListCatSummaryFormat(PolicyFrom, strToFormat.Length) + " ]\n";
            summaryStr += "\n";

            summaryStr += "==> Result : \n";
            summaryStr += "    Policy and Source NAT Rule \"source interface\" field overlapped\n";

            return summaryStr;
        }

        /// <summary>
        /// Text block for the source-address comparison. The NAT value shown is the ACL source for
        /// "acl" types, or address/mask for "network" types. For any other type it is empty. The
        /// label ("IP" or "Address Book") depends on whether RealAddr is an IP, not on the value
        /// printed.
        /// </summary>
        public string SummaryGeneratorSrcAddr(List<string> PolicySrcAddr, bool bSrcMatch)
        {
            string strToFormat = "";
            string summaryStr = "";

            string nat_match_value = "";

            string NatSrcType = natSource.RealType;
            string NatSrcAddr = natSource.RealAddr;
            string NatSrcMask = natSource.RealMask;

            string acl = NatSrcType == "acl" ? "Access List " : "";

            if (NatSrcType == "acl")
            {
                nat_match_value = natACL.SrcAddr;
            }
            else if (NatSrcType == "network")
            {
                nat_match_value = NatSrcAddr;
                if (!string.IsNullOrEmpty(NatSrcMask))
                {
                    nat_match_value += "/" + NatSrcMask;
                }
            }

            summaryStr += "Source NAT Rule : \n";

            if (TuningUtil.IsIPAddress(NatSrcAddr))
            {
                strToFormat = "    " + acl + "Source Address IP [ ";
            }
            else
            {
                strToFormat = "    " + acl + "Source Address Book [ ";
            }

            summaryStr += strToFormat + nat_match_value + " ]\n";

            summaryStr += "\n";

            summaryStr += "Policy : \n";
            strToFormat = "    Source Address [ ";
            summaryStr += strToFormat + MiscUtil.StringListCatSummaryFormat(PolicySrcAddr, strToFormat.Length) + " ]\n";

            summaryStr += "\n";

            summaryStr += "==> Result : \n";

            if (bSrcMatch)
            {                
                summaryStr += "    Policy and Source NAT Rule \"source address\" field overlapped\n";
            }
            else
            {
                summaryStr += "    Policy and Source NAT Rule \"source address\" field not overlapped\n";
            }

            return summaryStr;
        }

        /// <summary>
        /// Lists the NAT source value and, when it is not an IP, what it flattens to. One member
        /// equal to itself is "not expandable". One different member is shown as its expansion. No
        /// members gives "not expandable" for "all" and "cannot be identified" otherwise. Several
        /// members are listed together. The mask is appended whenever set, even for "acl" types.
        /// </summary>
        public string SummaryGeneratorNatSrcAddrContent(NATTuningBase natBase)
        {
            string summaryStr = "";

            string NatSrcType = natSource.RealType;
            string NatSrcAddr = natSource.RealAddr;
            string NatSrcMask = natSource.RealMask;

            string acl = NatSrcType == "acl" ? "Access List " : "";

            string nat_match_value = "";

            if (NatSrcType == "acl")
            {
                nat_match_value = natACL.SrcAddr;
            }
            else if (NatSrcType == "network")
            {
                nat_match_value = NatSrcAddr;
            }

            string strToFormat = "    [ ";
            summaryStr += strToFormat + nat_match_value;

            if (!string.IsNullOrEmpty(NatSrcMask))
            {
                summaryStr += "/" + NatSrcMask;
            }

            summaryStr += " ]\n";

            if (!TuningUtil.IsIPAddress(nat_match_value))
            {
                summaryStr += "  Expanding NAT " + acl + "Address Book...\n";
                List<string> strSrcMatchFlatAddrList = natBase._FWAddressCollections.FlatAddress(nat_match_value);

                if (strSrcMatchFlatAddrList.Count == 1)
                {
                    if (strSrcMatchFlatAddrList[0] == nat_match_value)
                    {
                        summaryStr += "    \"" + nat_match_value + "\" is not expandable\n";
                    }
                    else
                    {
                        summaryStr += "    \"" + nat_match_value + "\" expand to [ " + strSrcMatchFlatAddrList[0] + " ]\n";
                    }
                }
                else if (strSrcMatchFlatAddrList.Count == 0)
                {
                    if (nat_match_value == "all")
                    {
                        summaryStr += "    \"" + nat_match_value + "\" is not expandable\n";
                    }
                    else
                    {
                        summaryStr += "    \"" + nat_match_value + "\" cannot be identified\n";
                    }
                }
                else if (strSrcMatchFlatAddrList.Count > 1)
                {
                    strToFormat = "    \"" + nat_match_value + "\" expand to [ ";
                    summaryStr += strToFormat + MiscUtil.StringListCatSummaryFormat(strSrcMatchFlatAddrList, strToFormat.Length) + " ]\n";
                }
            }
            return summaryStr;
        }

        /// <summary>
        /// Prints the policy address list, then applies to each entry the same four expansion
        /// outcomes used for the NAT side.
        /// </summary>
        public string SummaryGeneratorPolicyAddrContent(List<string> listPolicyAddr, NATTuningBase natBase)
        {
            string summaryStr = "";
            string strToFormat;

            strToFormat = "    [ ";
            summaryStr += strToFormat + MiscUtil.StringListCatSummaryFormat(listPolicyAddr, strToFormat.Length) + " ]\n";
            summaryStr += "\n";

            summaryStr += "  Expanding Policy Address Book...\n";

            foreach (string strAddr in listPolicyAddr)
            {
                List<string> strFlatAddrList = natBase._FWAddressCollections.FlatAddress(strAddr);

                if (strFlatAddrList.Count == 1)
                {
                    if (strFlatAddrList[0] == strAddr)
                    {
                        summaryStr += "    \"" + strAddr + "\" is not expandable\n";
                    }
                    else
                    {
                        summaryStr += "    \"" + strAddr + "\" expand to [ " + strFlatAddrList[0] + " ]\n";
                    }
                }
                else if (strFlatAddrList.Count == 0)
                {
                    if (strAddr == "all")
                    {
                        summaryStr += "    \"" + strAddr + "\" is not expandable\n";
                    }
                    else
                    {
                        summaryStr += "    \"" + strAddr + "\" cannot be identified\n";
                    }
                }
                else if (strFlatAddrList.Count > 1)
                {
                    strToFormat = "    \"" + strAddr + "\" expand to [ ";
                    summaryStr += strToFormat + MiscUtil.StringListCatSummaryFormat(strFlatAddrList, strToFormat.Length) + " ]\n";
                }
            }

            return summaryStr;
        }

        public string SummaryGeneratorGetAddressName(string strRange)
        {
            string[] strAddr = strRange.Split(new char[] { '-' });
            if (strAddr.Count() != 2)
            {
                return null;
            }

            if (strAddr[0] == "0.0.0.0" && strAddr[1] == "255.255.255.255")
            {
                return "all";
            }
            else if (strAddr[0] == strAddr[1])
            {
                return "h-" + strAddr[0];
            }
            else
            {
                return "r-" + strRange;
            }
        }

        /// <summary>
        /// Builds one record per overlapping NAT/policy pair for the summary. Identical names match
        /// outright. Otherwise both sides are turned into ranges and intersected. If the NAT side
        /// is fully covered, the record's result is the NAT name. If the policy side is fully
        /// covered, it is the policy name. Otherwise each shared range is named through
        /// SummaryGeneratorGetAddressName. RecordMerge then combines the records.
        /// </summary>
        public List<NATMergeRecord> SummaryGeneratorGetAddrMatch(List<string> listNatAddr, List<string> listPolicyAddr, NATTuningBase natBase)
        {
            List<NATMergeRecord> listRecord = new List<NATMergeRecord>();

            string NatSrcType = this.natSource.RealType;
            string NatSrcAddr = this.natSource.RealAddr;
            string NatSrcMask = this.natSource.RealMask;

            foreach (string natAddr in listNatAddr)
            {
                foreach (string PolicyAddr in listPolicyAddr)
                {
                    NATMergeRecord mergeRecord;

                    if (natAddr == PolicyAddr)
                    {
                        mergeRecord = new NATMergeRecord(natAddr, natAddr, PolicyAddr);
                        listRecord.Add(mergeRecord);
                    }
                    else
                    {
                        List<string> listNatIPRange = new List<string>();

                        // An IP NAT address is widened with the NAT mask. A named "network" NAT
                        // address uses only the start of its first range, combined with the NAT
                        // mask or a host mask when no mask is set.
                        if (TuningUtil.IsIPAddress(natAddr))
                        {
                            string natRange = TuningUtil.GetIPRange(natAddr, NatSrcMask);
                            listNatIPRange.Add(natRange);
                        }
                        else if (NatSrcType == "network")
                        {                            
                            /*Extended_13(NAT)*/
                            List<string> tmpRange = natBase._FWAddressCollections.GetRangeFormatAddress(natAddr);
                            // Indexing tmpRange[0] requires the name to resolve to at least one
                            // range. An unknown name throws here.
                            string[] strAddr = tmpRange[0].Split(new char[] { '-' });
                            if (strAddr.Count() == 2)
                            {
                                string strMask = string.IsNullOrEmpty(NatSrcMask) ? "255.255.255.255" : NatSrcMask;
                                var strRange = TuningUtil.GetIPRange(strAddr[0], strMask);
                                listNatIPRange.Add(strRange);
                            }
                        }
                        else
                        {
                            listNatIPRange = natBase._FWAddressCollections.GetRangeFormatAddress(natAddr);
                        }

                        var listPolicyIPRange = natBase._FWAddressCollections.GetRangeFormatAddress(PolicyAddr);
                        var overlap = TuningUtil.GetListRangeOverlap(listNatIPRange, listPolicyIPRange, true);
                        if (overlap.Count > 0)
                        {
                            if (TuningUtil.ListSubtract(listNatIPRange, overlap).Count == 0)
                            {
                                mergeRecord = new NATMergeRecord(natAddr, natAddr, PolicyAddr);
                                listRecord.Add(mergeRecord);
                            }
                            else if (TuningUtil.ListSubtract(listPolicyIPRange, overlap).Count == 0)
                            {
                                mergeRecord = new NATMergeRecord(PolicyAddr, natAddr, PolicyAddr);
                                listRecord.Add(mergeRecord);
                            }
                            else
                            {
                                foreach (string match in overlap)
                                {
                                    var strAddrName = SummaryGeneratorGetAddressName(match);
                                    mergeRecord = new NATMergeRecord(strAddrName, natAddr, PolicyAddr);
                                    listRecord.Add(mergeRecord);
                                }
                            }
                        }
                    }
                }
            }

            return NATMergeRecord.RecordMerge(listRecord);
        }

        /// <summary>
        /// Describes how the NAT and policy source addresses relate. "all" on either side, or
        /// identical lists, produce one line and return early. Otherwise the pairwise records are
        /// checked. If there is one record per NAT entry and every result is a NAT entry, the NAT
        /// side matches exactly, and the policy side is checked the same way. Each record is then
        /// printed as an exact or partial match on each side.
        /// </summary>
        public string SummaryGeneratorSrcAddrMatch(List<string> listPolicySrcAddr, NATTuningBase natBase)
        {
            string summaryStr = "";
            string strToFormat;

            string NatSrcType = natSource.RealType;
            string NatSrcAddr = natSource.RealAddr;
            string NatSrcMask = natSource.RealMask;

            string acl = NatSrcType == "acl" ? "Access List " : "";

            List<string> listNatSrcAddrContent = new List<string>();

            if (NatSrcType == "acl")
            {
                listNatSrcAddrContent.Add(natACL.SrcAddr);
            }
            else if (NatSrcType == "network")
            {
                listNatSrcAddrContent.Add(NatSrcAddr);
            }

            // Only the ACL source or the network real address is collected. Other real types leave
            // this list empty, which skips the "all" shortcuts on the NAT side.
            if (listNatSrcAddrContent.Contains("all") && listPolicySrcAddr.Contains("all"))
            {
                summaryStr += "    Detect both NAT and Policy Source Address are \"all\".\n";
                return summaryStr;                
            }
            else if (listNatSrcAddrContent.Contains("all"))
            {
                summaryStr += "    Detect NAT " + acl + "Source Address \"all\", directly using Policy Source Address.\n";
                return summaryStr;                
            }
            else if (listPolicySrcAddr.Contains("all"))
            {
                summaryStr += "    Detect Policy Source Address \"all\", directly using NAT " + acl + "Source Address.\n";
                return summaryStr;                
            }
            else if (TuningUtil.ListEqual(listNatSrcAddrContent, listPolicySrcAddr))
            {
                summaryStr += "    Detect Policy Source Address can exactly match NAT " + acl + "Source Address.\n";
                return summaryStr;               
            }

            var listMerge = SummaryGeneratorGetAddrMatch(listNatSrcAddrContent, listPolicySrcAddr, natBase);

            // Both exact-match lines can be printed when the record results are names present in
            // both lists.
            if (listMerge.Count == listNatSrcAddrContent.Count)
            {
                bool result = true;

                foreach (var merge in listMerge)
                {
                    if (!listNatSrcAddrContent.Contains(merge.result))
                    {
                        result = false;
                        break;
                    }
                }

                if (result)
                {
                    summaryStr += "    Detect NAT " + acl + "Source Address can exactly match Policy Source Address.\n";
                }
            }

            if (listMerge.Count == listPolicySrcAddr.Count)
            {
                bool result = true;

                foreach (var merge in listMerge)
                {
                    if (!listPolicySrcAddr.Contains(merge.result))
                    {
                        result = false;
                        break;
                    }
                }

                if (result)
                {
                    summaryStr += "    Detect Policy Source Address can exactly match NAT " + acl + "Source Address.\n";
                }
            }

            foreach (var merge in listMerge)
            {
                if (merge.natList.Contains(merge.result))
                {
                    strToFormat = "    \"" + merge.result + "\" exactly match nat [ ";
                    summaryStr += strToFormat + MiscUtil.StringListCatSummaryFormat(merge.natList, strToFormat.Length) + " ]\n";
                }
                else
                {
                    strToFormat = "    \"" + merge.result + "\" partially match nat [ ";
                    summaryStr += strToFormat + MiscUtil.StringListCatSummaryFormat(merge.natList, strToFormat.Length) + " ]\n";
                }

                if (merge.policyList.Contains(merge.result))
                {
                    strToFormat = "    \"" + merge.result + "\" exactly match policy [ ";
                    summaryStr += strToFormat + MiscUtil.StringListCatSummaryFormat(merge.policyList, strToFormat.Length) + " ]\n";
                }
                else
                {
                    strToFormat = "    \"" + merge.result + "\" partially match policy [ ";
                    summaryStr += strToFormat + MiscUtil.StringListCatSummaryFormat(merge.policyList, strToFormat.Length) + " ]\n";
                }
            }

            return summaryStr;
        }

        /// <summary>
        /// Assembles the detailed source section: NAT content, policy content, then the computed
        /// overlap. It is added only when the source check succeeded.
        /// </summary>
        public string SummaryGeneratorSrcAddrDetail(PolicyOrg policy, NATTuningBase natBase)
        {
            string summaryStr = "\n";
            summaryStr += "Detail address overlap information:\n";

            summaryStr += "\n";
            summaryStr += "NAT Source Address:\n";
            summaryStr += SummaryGeneratorNatSrcAddrContent(natBase);

            summaryStr += "\n";
            summaryStr += "Policy Source Address:\n";
            summaryStr += SummaryGeneratorPolicyAddrContent(policy.listSrcAddr, natBase);

            summaryStr += "\n";
            summaryStr += "  Calculating address overlap between Source NAT and Policy...\n";
            summaryStr += SummaryGeneratorSrcAddrMatch(policy.listSrcAddr, natBase);

            summaryStr += "\n";

            return summaryStr;
        }

        /// <summary>
        /// Destination counterpart of SummaryGeneratorSrcAddr. The NAT side is always the ACL
        /// destination, so the label always says "Access List".
        /// </summary>
        public string SummaryGeneratorDstAddr(List<string> PolicyDstAddr, bool bDstMatch, NATTuningBase natBase)
        {
            string strToFormat = "";
            string summaryStr = "";

            summaryStr += "Source NAT Rule : \n";
            strToFormat = "    Access List Destination Address Book [ ";
            summaryStr += strToFormat + natACL.DstAddr + " ]\n";

            summaryStr += "\n";

            summaryStr += "Policy : \n";
            strToFormat = "    Destination Address [ ";
            summaryStr += strToFormat + MiscUtil.StringListCatSummaryFormat(PolicyDstAddr, strToFormat.Length) + " ]\n";

            summaryStr += "\n";

            summaryStr += "==> Result : \n";

            if (bDstMatch)
            {                
                summaryStr += "    Policy and Source NAT Rule \"destination address\" field overlapped\n";
            }
            else
            {
                summaryStr += "    Policy and Source NAT Rule \"destination address\" field not overlapped\n";
            }

            return summaryStr;
        }

        /// <summary>
        /// Applies the same expansion outcomes as the source content report to the ACL destination.
        /// There is no IP shortcut here, so even an address is passed through FlatAddress.
        /// </summary>
        public string SummaryGeneratorNatDstAddrContent(NATTuningBase natBase)
        {
            string summaryStr = "";

            string strToFormat = "    [ ";
            summaryStr += strToFormat + natACL.DstAddr + " ]\n";

            summaryStr += "  Expanding NAT Access List Address Book...\n";

            List<string> strDstMatchFlatAddrList = natBase._FWAddressCollections.FlatAddress(natACL.DstAddr);

            if (strDstMatchFlatAddrList.Count == 1)
            {
                if (strDstMatchFlatAddrList[0] == natACL.DstAddr)
                {
                    summaryStr += "    \"" + natACL.DstAddr + "\" is not expandable\n";
                }
                else
                {
                    summaryStr += "    \"" + natACL.DstAddr + "\" expand to [ " + strDstMatchFlatAddrList[0] + " ]\n";
                }
            }
            else if (strDstMatchFlatAddrList.Count == 0)
            {
                if (natACL.DstAddr == "all")
                {
                    summaryStr += "    \"" + natACL.DstAddr + "\" is not expandable\n";
                }
                else
                {
                    summaryStr += "    \"" + natACL.DstAddr + "\" cannot be identified\n";
                }
            }
            else if (strDstMatchFlatAddrList.Count > 1)
            {
                strToFormat = "    \"" + natACL.DstAddr + "\" expand to [ ";
                summaryStr += strToFormat + MiscUtil.StringListCatSummaryFormat(strDstMatchFlatAddrList, strToFormat.Length) + " ]\n";
            }

            return summaryStr;
        }

        /// <summary>
        /// Same decision sequence as SummaryGeneratorSrcAddrMatch, with the NAT side fixed to the
        /// single ACL destination.
        /// </summary>
        public string SummaryGeneratorDstAddrMatch(List<string> listPolicyDstAddr, NATTuningBase natBase)
        {
            string summaryStr = "";

            List<string> strNatAddrContent = new List<string>();
            strNatAddrContent.Add(natACL.DstAddr);

            if (strNatAddrContent.Contains("all") && listPolicyDstAddr.Contains("all"))
            {
                summaryStr += "    Detect both NAT and Policy Destination Address are \"all\".\n";
                return summaryStr;
            }
            else if (strNatAddrContent.Contains("all"))
            {
                summaryStr += "    Detect NAT Access List Destination Address \"all\", directly using Policy Destination Address.\n";
                return summaryStr;
            }
            else if (listPolicyDstAddr.Contains("all"))
            {
                summaryStr += "    Detect Policy Destination Address \"all\", directly using NAT Access List Destination Address.\n";
                return summaryStr;
            }
            else if (TuningUtil.ListEqual(strNatAddrContent, listPolicyDstAddr))
            {
                summaryStr += "    Detect Policy Destination Address can exactly match NAT Destination Address.\n";
                return summaryStr;
            }

            var listMerge = SummaryGeneratorGetAddrMatch(strNatAddrContent, listPolicyDstAddr, natBase);
            if (listMerge.Count == strNatAddrContent.Count)
            {
                bool result = true;

                foreach (var merge in listMerge)
                {
                    if (!strNatAddrContent.Contains(merge.result))
                    {
                        result = false;
                        break;
                    }
                }

                if (result)
                {
                    summaryStr += "    Detect NAT Destination Address can exactly match Policy Destination Address.\n";
                }
            }

            if (listMerge.Count == listPolicyDstAddr.Count)
            {
                bool result = true;

                foreach (var merge in listMerge)
                {
                    if (!listPolicyDstAddr.Contains(merge.result))
                    {
                        result = false;
                        break;
                    }
                }

                if (result)
                {
                    summaryStr += "    Detect Policy Destination Address can exactly match NAT Destination Address.\n";
                }
            }

            foreach (var merge in listMerge)
            {
                string strToFormat;

                if (merge.natList.Contains(merge.result))
                {
                    strToFormat = "    \"" + merge.result + "\" exactly match nat [ ";
                    summaryStr += strToFormat + MiscUtil.StringListCatSummaryFormat(merge.natList, strToFormat.Length) + " ]\n";
                }
                else
                {
                    strToFormat = "    \"" + merge.result + "\" partially match nat [ ";
                    summaryStr += strToFormat + MiscUtil.StringListCatSummaryFormat(merge.natList, strToFormat.Length) + " ]\n";
                }


                if (merge.policyList.Contains(merge.result))
                {
                    strToFormat = "    \"" + merge.result + "\" exactly match policy [ ";
                    summaryStr += strToFormat + MiscUtil.StringListCatSummaryFormat(merge.policyList, strToFormat.Length) + " ]\n";
                }
                else
                {
                    strToFormat = "    \"" + merge.result + "\" partially match policy [ ";
                    summaryStr += strToFormat + MiscUtil.StringListCatSummaryFormat(merge.policyList, strToFormat.Length) + " ]\n";
                }
            }

            return summaryStr;
        }

        public string SummaryGeneratorDstAddrDetail(PolicyOrg policy, NATTuningBase natBase)
        {
            string summaryStr = "\n";
            summaryStr += "Detail address overlap information:\n";

            summaryStr += "\n";
            summaryStr += "NAT Access List Destination Address:\n";
            summaryStr += SummaryGeneratorNatDstAddrContent(natBase);

            summaryStr += "\n";
            summaryStr += "Policy Destination Address:\n";
            summaryStr += SummaryGeneratorPolicyAddrContent(policy.listDstAddr, natBase);

            summaryStr += "\n";
            summaryStr += "  Calculating address overlap between Source NAT and Policy...\n";
            summaryStr += SummaryGeneratorDstAddrMatch(policy.listDstAddr, natBase);

            summaryStr += "\n";

            return summaryStr;
        }



        /// <summary>
        /// Builds a service range from the passed entry, which shadows the field of the same name.
        /// A single port "80" becomes "80-80", and a missing port becomes "1-65535" on that side.
        /// </summary>
        public ServiceValueRange GetACLService(PIXNatACL natACL, NATTuningBase natBase)
        {            
            ServiceValueRange service = new ServiceValueRange();
            service.strType = natACL.Protocol;

            if (!string.IsNullOrEmpty(natACL.SrcPort))
            {
                service.strSrcPortRange = natACL.SrcPort.Contains('-') ? natACL.SrcPort : natACL.SrcPort + '-' + natACL.SrcPort;
            }
            else
            {
                service.strSrcPortRange = "1-65535";
            }

            if (!string.IsNullOrEmpty(natACL.DstPort))
                service.strDstPortRange = natACL.DstPort.Contains('-') ? natACL.DstPort : natACL.DstPort + '-' + natACL.DstPort;
            else
                service.strDstPortRange = "1-65535";

            return service;
        }

        /// <summary>
        /// Text block for the service comparison. Ports are printed only when set and not the full
        /// "1-65535". An ACL without a protocol is shown as ANY.
        /// </summary>
        public string SummaryGeneratorService(List<string> PolicyService, bool bServMatch, NATTuningBase natBase)
        {
            string strToFormat = "";
            string summaryStr = "";
            string strValue = "";

            summaryStr += "Source NAT Rule : \n";

            if (!string.IsNullOrEmpty(natACL.Protocol))
            {
                strToFormat = "    Access List Service Protocol [ ";
                summaryStr += strToFormat + natACL.Protocol + " ]\n";

                if (!string.IsNullOrEmpty(natACL.SrcPort) && natACL.SrcPort != "1-65535")
                {
                    strValue = natACL.SrcPort;                    
                    summaryStr += "    Access List Service Source Port [ " + strValue + " ]\n";
                }

                if (!string.IsNullOrEmpty(natACL.DstPort) && natACL.DstPort != "1-65535")
                {
                    strValue = natACL.DstPort;
                    summaryStr += "    Access List Service Destination Port [ " + strValue + " ]\n";
                }
            }
            else
            {
                summaryStr += "    Access List Service [ ANY ]\n";
            }

            summaryStr += "\n";

            summaryStr += "Policy : \n";
            strToFormat = "    Service [ ";
            summaryStr += strToFormat + MiscUtil.StringListCatSummaryFormat(PolicyService, strToFormat.Length) + " ]\n";

            summaryStr += "\n";

            summaryStr += "==> Result : \n";
            if (bServMatch)
            {                
                summaryStr += "    Policy and Source NAT Rule \"service\" field overlapped\n";
            }
            else
            {
                summaryStr += "    Policy and Source NAT Rule \"service\" field not overlapped\n";
            }

            return summaryStr;
        }

        /// <summary>
        /// Prints the same ACL service lines as the NAT part of SummaryGeneratorService, under a
        /// "NAT service" heading.
        /// </summary>
        public string SummaryGeneratorNatServiceContent()
        {
            string summaryStr = "NAT service:\n";
            string strToFormat;
            string strValue;

            if (!string.IsNullOrEmpty(natACL.Protocol))
            {
                strToFormat = "    Access List Service Protocol [ ";                
                summaryStr += strToFormat + natACL.Protocol + " ]\n";

                if (!string.IsNullOrEmpty(natACL.SrcPort) && natACL.SrcPort != "1-65535")
                {
                    strValue = natACL.SrcPort;
                    summaryStr += "    Access List Service Source Port [ " + strValue + " ]\n";
                }

                if (!string.IsNullOrEmpty(natACL.DstPort) && natACL.DstPort != "1-65535")
                {
                    strValue = natACL.DstPort;
                    summaryStr += "    Access List Service Destination Port [ " + strValue + " ]\n";
                }
            }
            else
            {
                summaryStr += "    Access List Service [ ANY ]\n";
            }

            return summaryStr;
        }

        /// <summary>
        /// Prints the policy services, then runs each name through the address collection's
        /// FlatAddress and reports it with the same four outcomes as the address reports.
        /// </summary>
        public string SummaryGeneratorPolicyServiceContent(List<string> listPolicyService, NATTuningBase natBase)
        {
            string summaryStr = "";
            string strToFormat;

            strToFormat = "    [ ";
            summaryStr += strToFormat + MiscUtil.StringListCatSummaryFormat(listPolicyService, strToFormat.Length) + " ]\n";
            summaryStr += "\n";

            summaryStr += "  Expanding Policy Service...\n";

            foreach (string strService in listPolicyService)
            {
                List<string> strFlatServiceList = natBase._FWAddressCollections.FlatAddress(strService);

                if (strFlatServiceList.Count == 1)
                {
                    if (strFlatServiceList[0] == strService)
                    {
                        summaryStr += "    \"" + strService + "\" is not expandable\n";
                    }
                    else
                    {
                        summaryStr += "    \"" + strService + "\" expand to [ " + strFlatServiceList[0] + " ]\n";
                    }
                }
                else if (strFlatServiceList.Count == 0)
                {
                    if (strService == "all")
                    {
                        summaryStr += "    \"" + strService + "\" is not expandable\n";
                    }
                    else
                    {
                        summaryStr += "    \"" + strService + "\" cannot be identified\n";
                    }
                }
                else if (strFlatServiceList.Count > 1)
                {
                    strToFormat = "    \"" + strService + "\" expand to [ ";
                    summaryStr += strToFormat + MiscUtil.StringListCatSummaryFormat(strFlatServiceList, strToFormat.Length) + " ]\n";
                }
            }

            return summaryStr;
        }

        /// <summary>
        /// Builds a display name for a TCP or UDP range. "n-n" ports collapse to "n". A full or
        /// empty source range gives "TCP-&lt;dst&gt;". Otherwise a full or empty destination range
        /// gives "TCP-SRC-&lt;src&gt;", and anything else gives both. Example: src "1-65535", dst
        /// "443-443" gives "TCP-443". Other protocol types return an empty string.
        /// </summary>
        public string SummaryGeneratorGetServiceName(ServiceValueRange Service)
        {
            string strService = "";

            string SrcPort = Service.strSrcPortRange;
            string DstPort = Service.strDstPortRange;

            if (!string.IsNullOrEmpty(Service.strSrcPortRange))
            {
                string[] strSrcPort = Service.strSrcPortRange.Split(new char[] { '-' });
                if (strSrcPort.Count() == 2 && strSrcPort[0] == strSrcPort[1])
                {
                    SrcPort = strSrcPort[0];
                }
            }

            if (!string.IsNullOrEmpty(Service.strDstPortRange))
            {
                string[] strDstPort = Service.strDstPortRange.Split(new char[] { '-' });
                if (strDstPort.Count() == 2 && strDstPort[0] == strDstPort[1])
                {
                    DstPort = strDstPort[0];
                }
            }

            if (Service.strType.Equals("tcp"))
            {
                if (string.IsNullOrEmpty(Service.strSrcPortRange) ||
                    Service.strSrcPortRange == "0-65535" || Service.strSrcPortRange == "1-65535")
                {
                    strService = "TCP-" + DstPort;
                }
                else if (string.IsNullOrEmpty(Service.strDstPortRange) ||
                    Service.strDstPortRange == "0-65535" || Service.strDstPortRange == "1-65535")
                {
                    strService = "TCP-SRC-" + SrcPort;
                }
                else
                {
                    strService = "TCP-SRC-" + SrcPort + "-DST-" + DstPort;
                }
            }
            else if (Service.strType.Equals("udp"))
            {
                if (string.IsNullOrEmpty(Service.strSrcPortRange) ||
                    Service.strSrcPortRange == "0-65535" || Service.strSrcPortRange == "1-65535")
                {
                    strService = "UDP-" + DstPort;
                }
                else if (string.IsNullOrEmpty(Service.strDstPortRange) ||
                    Service.strDstPortRange == "0-65535" || Service.strDstPortRange == "1-65535")
                {
                    strService = "UDP-SRC-" + SrcPort;
                }
                else
                {
                    strService = "UDP-SRC-" + SrcPort + "-DST-" + DstPort;
                }
            }

            return strService;
        }

        /// <summary>
        /// Intersects the ACL forward service with every range of every policy service. A non-empty
        /// type on the result marks an overlap. The record result is "Access List Service" when the
        /// ACL range is unchanged by the intersection, the policy name when that policy range is
        /// unchanged, and otherwise a name built from the intersection. Unlike
        /// CheckACLServiceOverlap, there is no DefaultService fallback, so a name without ranges
        /// adds no record.
        /// </summary>
        public List<NATMergeRecord> SummaryGeneratorGetServMatch(List<string> listPolicyService, NATTuningBase natBase)
        {
            List<NATMergeRecord> listRecord = new List<NATMergeRecord>();

            ServiceValueRange natService = natACL.GetACLForwardService();

            foreach (string policyService in listPolicyService)
            {
                List<ServiceValueRange> policyServiceRangeList = natBase._FWServiceCollections.GetRangeFormatService(policyService);

                foreach (var policyServiceRange in policyServiceRangeList)
                {
                    var overlapService = TuningUtil.GetServiceOverlap(natService, policyServiceRange);

                    if (!string.IsNullOrEmpty(overlapService.strType))
                    {
                        NATMergeRecord record;

                        if (natService.strSrcPortRange == overlapService.strSrcPortRange
                                && natService.strDstPortRange == overlapService.strDstPortRange)
                        {
                            record = new NATMergeRecord("Access List Service", "Access List Service", policyService);
                        }
                        else if (policyServiceRange.strSrcPortRange == overlapService.strSrcPortRange
                                && policyServiceRange.strDstPortRange == overlapService.strDstPortRange)
                        {
                            record = new NATMergeRecord(policyService, "Access List Service", policyService);
                        }
                        else
                        {
                            string serviceName = SummaryGeneratorGetServiceName(overlapService);
                            record = new NATMergeRecord(serviceName, "Access List Service", policyService);
                        }

                        listRecord.Add(record);
                    }
                }
            }
            return NATMergeRecord.RecordMerge(listRecord);
        }

        /// <summary>
        /// Returns a single explanation line for an ACL without protocol, a policy service of
        /// ANY/ALL, or an "ip" protocol, in that order. Otherwise it prints the exact-match line
        /// when any record kept the whole ACL service, followed by each record's exact or partial
        /// lines.
        /// </summary>
        public string SummaryGeneratorServiceMatch(List<string> listPolicyService, NATTuningBase natBase)
        {
            string summaryStr = "";

            if (string.IsNullOrEmpty(natACL.Protocol))
            {                
                summaryStr += "    Access List Detect NAT entry not assign protocol, directly using Policy service.\n";
                return summaryStr;
            }

            if (listPolicyService.Contains("ANY") || listPolicyService.Contains("ALL"))
            {                
                summaryStr += "    Detect Policy Service \"ALL\", directly using NAT Access List Service.\n";
                return summaryStr;
            }

            if (natACL.Protocol == "ip")    /* for large scale */
            {                
                summaryStr += "    Detect Access List Protocol \"ip\", directly using Policy Service.\n";
                return summaryStr;
            }

            var summary = SummaryGeneratorGetServMatch(listPolicyService, natBase);

            bool result = false;
            foreach (var match in summary)
            {                
                if(match.result == "Access List Service")
                {
                    result = true;
                    break;
                }
            }

            if (result)
            {                
                summaryStr += "    Detect NAT Service can exactly match Policy Service.\n";
            }

            string strToFormat;
            foreach (var match in summary)
            {
                if (match.natList.Contains(match.result))
                {
                    strToFormat = "    \"" + match.result + "\" exactly match nat [ ";
                    summaryStr += strToFormat + MiscUtil.StringListCatSummaryFormat(match.natList, strToFormat.Length) + " ]\n";
                }
                else
                {
                    strToFormat = "    \"" + match.result + "\" partially match nat [ ";
                    summaryStr += strToFormat + MiscUtil.StringListCatSummaryFormat(match.natList, strToFormat.Length) + " ]\n";
                }

                if (match.policyList.Contains(match.result))
                {
                    strToFormat = "    \"" + match.result + "\" exactly match policy [ ";
                    summaryStr += strToFormat + MiscUtil.StringListCatSummaryFormat(match.policyList, strToFormat.Length) + " ]\n";
                }
                else
                {
                    strToFormat = "    \"" + match.result + "\" partially match policy [ ";
                    summaryStr += strToFormat + MiscUtil.StringListCatSummaryFormat(match.policyList, strToFormat.Length) + " ]\n";
                }
            }

            return summaryStr;
        }

        /// <summary>
        /// Assembles the detailed service section, which is added only when the service check
        /// succeeded.
        /// </summary>
        public string SummaryGeneratorServiceDetail(PolicyOrg policy, NATTuningBase natBase)
        {
            string summaryStr = "\n";
            summaryStr += "Detail service overlap information:\n";
            
            summaryStr += SummaryGeneratorNatServiceContent();

            summaryStr += "\n";
            summaryStr += SummaryGeneratorPolicyServiceContent(policy.listService, natBase);

            summaryStr += "\n";
            summaryStr += "  Calculating service overlap between Source NAT and Policy...\n";            
            summaryStr += SummaryGeneratorServiceMatch(policy.listService, natBase);
            summaryStr += "\n";

            return summaryStr;
        }

        /// <summary>
        /// Rebuilds natSource.Summary from scratch for this policy. The NAT policy name is taken as
        /// natBase.nSeq - 1, which is correct only right after InsertNatPolicy. The source check
        /// runs only for "acl" real types, so other types report no overlap. The destination and
        /// service sections are produced only for "acl" types as well.
        /// </summary>
        public void SummaryGenerator(string package, PolicyOrg policy, NATTuningBase natBase)
        {
            this.natSource.Summary = new NATMergeSummary();
            NATMergeSummary summary = this.natSource.Summary;

            summary.Lsystem = package;
            summary.PackageName = package;
            summary.PolicyName = policy.strOrigName;
            summary.NatPolicyName = Convert.ToString(((NATTuningCiscoPIX)natBase).nSeq - 1);
            summary.PolicyAction = policy.strAction;
            summary.natType = NATType.CiscoPIXSource;

            var NATFrom = new List<string>();
            NATFrom.Add(natSource.RealIF);
            summary.PolicyFrom = policy.listSrcIntf;
            summary.NATFrom = NATFrom;

            summary.FromSummary = SummaryGeneratorFrom(policy.listSrcIntf, natBase);

            bool bSrcMatch = false;
            if (natSource.RealType == "acl")
            {                
                // Only the first policy source address is checked. Its result controls both the
                // result line and whether the detail section is added.
                bSrcMatch = CheckACLAddrOverlap(natACL.SrcAddr, policy.listSrcAddr[0], natBase);
            }

            var NATSrcAddr = new List<string>();
            NATSrcAddr.Add(natSource.RealAddr);
            summary.PolicySrcAddr = policy.listSrcAddr;
            summary.NATSrcAddr = NATSrcAddr;

            summary.SrcAddrSummary = SummaryGeneratorSrcAddr(policy.listSrcAddr, bSrcMatch);
            if (bSrcMatch)
            {
                var details = SummaryGeneratorSrcAddrDetail(policy, natBase);
                summary.SrcAddrSummary += details;
            }

            if (natSource.RealType == "acl")
            {
                bool bDstMatch = CheckACLAddrOverlap(natACL.DstAddr, policy.listDstAddr[0], natBase);

                var NATDstAddr = new List<string>();
                NATDstAddr.Add(natACL.DstAddr);
                summary.PolicyDstAddr = policy.listDstAddr;
                summary.NATDstAddr = NATDstAddr;

                summary.DstAddrSummary = SummaryGeneratorDstAddr(policy.listDstAddr, bDstMatch, natBase);
                if (bDstMatch)
                {
                    var details = SummaryGeneratorDstAddrDetail(policy, natBase);
                    summary.DstAddrSummary += details;
                }

                ServiceValueRange ACLService = natACL.GetACLForwardService();
                // Like CheckOverlap, this uses the first policy service only. The icmp case still
                // reads fwRule's service list rather than this policy's.
                bool bSrvMatch = CheckACLServiceOverlap(ACLService, policy.listService[0]);

                var NATProtocol = new List<string>();
                NATProtocol.Add(natACL.Protocol);
                summary.PolicyService = policy.listService;
                summary.NATProtocol = NATProtocol;
                summary.NATPort = natACL.DstPort;

                summary.ServiceSummary = SummaryGeneratorService(policy.listService, bSrvMatch, natBase);
                if (bSrvMatch)
                {
                    var details = SummaryGeneratorServiceDetail(policy, natBase);
                    summary.ServiceSummary += details;
                }
            }
        }

        /// <summary>
        /// Files a clone of natSource.Summary under package, policy ID, NAT index and ACL index,
        /// creating each nested level on first use. An existing entry for the same four keys is
        /// kept, so only the first summary for a combination is stored. The as-cast yields null for
        /// non-PIX bases, and the next line would then throw.
        /// </summary>
        public void InsertNatMergeSummary(string package, string strPolicyID, NATTuningBase natBase)
        {
            int SourceNatIndex = natSource.nIndex;
            int natACLIndex = natSource.ACLIndex;

            NATTuningCiscoPIX pixNATBase = natBase as NATTuningCiscoPIX;
            if (!pixNATBase.PIXSourceNatMergeSummary.ContainsKey(package))
            {
                pixNATBase.PIXSourceNatMergeSummary[package] = new Dictionary<string, Dictionary<int, Dictionary<int, NATMergeSummary> > >();
            }

            if (!pixNATBase.PIXSourceNatMergeSummary[package].ContainsKey(strPolicyID))
            {
                pixNATBase.PIXSourceNatMergeSummary[package][strPolicyID] = new Dictionary<int, Dictionary<int, NATMergeSummary>>();
            }

            if (!pixNATBase.PIXSourceNatMergeSummary[package][strPolicyID].ContainsKey(SourceNatIndex))
            {
                pixNATBase.PIXSourceNatMergeSummary[package][strPolicyID][SourceNatIndex] = new Dictionary<int, NATMergeSummary>();
            }

            if (!pixNATBase.PIXSourceNatMergeSummary[package][strPolicyID][SourceNatIndex].ContainsKey(natACLIndex))
            {
                NATMergeSummary summary = natSource.Summary.Clone();
                pixNATBase.PIXSourceNatMergeSummary[package][strPolicyID][SourceNatIndex][natACLIndex] = summary;
            }
        }

        /// <summary>
        /// Narrows the policy destination list... rather, the policy source list, to exactly the
        /// ACL's source name.
        /// </summary>
        private void ApplySourceNatACL_ExactACLSrcAddr(PolicyOrg natpolicy)
        {
            natpolicy.listSrcAddr.Clear();
            natpolicy.listSrcAddr.Add(natACL.SrcAddr);
        }

        /// <summary>
        /// Assigns the cached list object itself. The policy and this helper then share one list,
        /// so changing either one changes the other.
        /// </summary>
        private void ApplySourceNatACL_SrcContent(PolicyOrg natpolicy)
        {
            natpolicy.listSrcAddr = listSrcNameOverlap;            
        }

        /// <summary>
        /// Applies the rule that CheckSrcAddrOverlap accepted, in the same order. Rules 1 and 4
        /// keep the policy source. Rule 2 uses the shared names. Rules 3 and 5 use the ACL source
        /// name. Off depth, or no matching rule, leaves the source unchanged.
        /// </summary>
        private void MergeSrcAddr(PolicyOrg natpolicy)
        {
            bool bResult = false;

            if (this.natMergeDepth == NATMergeDepth.Name || this.natMergeDepth == NATMergeDepth.Content)
            {
                bResult = SourceNatACLSrc_Policy_1();
                if (bResult)
                {
                    return;
                }

                bResult = SourceNatACLSrc_Policy_2();
                if (bResult)
                {
                    ApplySourceNatACL_SrcContent(natpolicy);
                    return;
                }

                if (this.natMergeDepth == NATMergeDepth.Content)
                {
                    bResult = SourceNatACLSrc_Policy_3();
                    if (bResult)
                    {
                        ApplySourceNatACL_ExactACLSrcAddr(natpolicy);
                        return;
                    }

                    bResult = SourceNatACLSrc_Policy_4();
                    if (bResult)
                    {
                        return;
                    }

                    bResult = SourceNatACLSrc_Policy_5();
                    if (bResult)
                    {
                        ApplySourceNatACL_ExactACLSrcAddr(natpolicy);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Narrows the policy destination list to exactly the ACL's destination name.
        /// </summary>
        private void ApplySourceNatACL_ExactACLDstAddr(PolicyOrg natpolicy)
        {
            natpolicy.listDstAddr.Clear();
            natpolicy.listDstAddr.Add(natACL.DstAddr);
        }

        /// <summary>
        /// Shares the cached list object with the policy, as on the source side.
        /// </summary>
        private void ApplySourceNatACL_DstContent(PolicyOrg natpolicy)
        {
            natpolicy.listDstAddr = listDstNameOverlap;
        }

        /// <summary>
        /// Destination version of MergeSrcAddr. An ACL destination of "all" matches no rule at Name
        /// depth and stays policy-sided, and at Content depth rule 4 keeps it policy-sided.
        /// </summary>
        private void MergeDstAddr(PolicyOrg natpolicy)
        {
            bool bResult = false;

            if (this.natMergeDepth == NATMergeDepth.Name || this.natMergeDepth == NATMergeDepth.Content)
            {
                bResult = SourceNatACLDst_Policy_1();
                if (bResult)
                {
                    return;
                }

                bResult = SourceNatACLDst_Policy_2();
                if (bResult)
                {
                    ApplySourceNatACL_DstContent(natpolicy);
                    return;
                }

                if (this.natMergeDepth == NATMergeDepth.Content)
                {
                    bResult = SourceNatACLDst_Policy_3();
                    if (bResult)
                    {
                        ApplySourceNatACL_ExactACLDstAddr(natpolicy);
                        return;
                    }

                    bResult = SourceNatACLDst_Policy_4();
                    if (bResult)
                    {
                        return;
                    }

                    bResult = SourceNatACLDst_Policy_5();
                    if (bResult)
                    {
                        ApplySourceNatACL_ExactACLDstAddr(natpolicy);
                        return;
                    }
                }
            }            
        }

        /// <summary>
        /// Marks the merged policy as source NAT according to the mapped type. ippool also records
        /// the NAT's pool name. interface needs no pool. Other mapped types leave the NAT type
        /// unchanged.
        /// </summary>
        private void UpdatePolicyNatType(PolicyOrg natpolicy)
        {
            if (natSource.MappedType == "ippool")
            {
                if (natpolicy.listPoolName == null)
                {
                    natpolicy.listPoolName = new List<string>();
                }natpolicy.listPoolName.Add(natSource.IPPoolName);

                natpolicy.UpdateNATType(true, false, SNATType.IPPool);
            }
            else if (natSource.MappedType == "interface")
            {
                natpolicy.UpdateNATType(true, false, SNATType.Interface);                
            }
        }
        
        /// <summary>
        /// Produces the merged policy for one overlapping rule. It clones fwRule, merges
        /// interfaces, source, destination and service, sets the NAT type, then inserts the result.
        /// The address merges decide from caches built on fwRule, not on the clone. The returned
        /// listNatPolicy accumulates across calls.
        /// </summary>
        public List<PolicyOrg> ApplyACLNatByRuleSet(string package)
        {
            try
            {
                PolicyOrg natpolicy = fwRule.Clone();

                MergeInterface(natpolicy);
                MergeSrcAddr(natpolicy);
                MergeDstAddr(natpolicy);

                MergeService(natpolicy);
                UpdatePolicyNatType(natpolicy);
                InsertNatPolicy(package, fwRule.strOrigName, natpolicy, natBase);

                return this.listNatPolicy;
            }
            catch (Exception ex)
            {                
                ConverterManager.Instance.CurrentLogger.Error("Exception: " + ex.Message);                
                throw ex;
            }
        }
    }
}
