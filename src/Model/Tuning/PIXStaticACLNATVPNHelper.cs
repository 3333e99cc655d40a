/*
 * Decides whether a static NAT entry tied to an ACL can be folded into one firewall policy and, if
 * so, rewrites that policy's NAT fields in place. Address ranges are resolved lazily through the
 * address collection and cached per helper. They cover the rule's first source and destination,
 * the ACL's source and destination, and the NAT's mapped range. CheckSourceOverlap and
 * CheckDestinationOverlap compare those ranges for the outbound and inbound cases. CheckOverlap
 * and ApplyACLNatByRuleSet both try the source case first and fall back to the destination case
 * only when it fails.
 */
using System;
using System.Collections.Generic;

namespace DalneTec.Model.Tuning
{
    public class PIXStaticACLNatVPNHelper : PIXStaticNatHelper
    {
        /// <summary>
        /// Its source and destination drive every ACL range below, and the properties dereference
        /// it, so it must be set through the constructor before any of them is read.
        /// </summary>
        private PIXNatACL natACL;

        /// <summary>
        /// Backing fields for the lazy properties below: a list is looked up once on first read and
        /// kept even when empty, because only null triggers a lookup.
        /// </summary>
        private List<string> _listPolicySrcAddrRange; //policy range
        private List<string> _listACLSrcAddrRange;
        private List<string> _listACLDstAddrRange;
        private List<String> _listForwardSrcOverlap;
        private List<String> _listForwardDstOverlap;
        private List<string> _listPolicyDstAddrRange;
        private string _mappedAddrRange;
        private List<String> _listInverseSrcOverlap;
        private List<string> _listInverseDstOverlap;
        /// <summary>
        /// Ranges for the policy's first source entry only; later entries in fwRule.listSrcAddr are
        /// ignored, and an empty source list throws on first read.
        /// </summary>
        public List<string> listPolicySrcAddrRange
        {
            get
            {
                if (_listPolicySrcAddrRange == null)
                {
                    var strIp = fwRule.listSrcAddr[0];
                    _listPolicySrcAddrRange = natBase._FWAddressCollections.GetRangeFormatAddress(strIp);
                }

                return _listPolicySrcAddrRange;
            }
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

        /// <summary>
        /// Overlap of the ACL source ranges with the policy source ranges, computed on first read
        /// from the two lazy lists.
        /// </summary>
        public List<string> listForwardSrcOverlap //policy  overlap
        {
            get
            {
                if (_listForwardSrcOverlap == null)
                {
                    _listForwardSrcOverlap = Utils.TuningUtil.GetListRangeOverlap(listACLSrcAddrRange, listPolicySrcAddrRange,  true);

                }

                return _listForwardSrcOverlap;
            }
        }

        public List<string> listForwardDstOverlap //policy  overlap
        {
            get
            {
                if (_listForwardDstOverlap == null)
                {
                    _listForwardDstOverlap = Utils.TuningUtil.GetListRangeOverlap(listACLDstAddrRange, listPolicyDstAddrRange, true);

                }

                return _listForwardDstOverlap;
            }
        }

        public List<string> listPolicyDstAddrRange //Dst policy range
        {
            get
            {
                if (_listPolicyDstAddrRange == null)
                {
                    var strIp = fwRule.listDstAddr[0];
                   

                    _listPolicyDstAddrRange = natBase._FWAddressCollections.GetRangeFormatAddress(strIp);
                }

                return _listPolicyDstAddrRange;
            }
        }

        /// <summary>
        /// Unlike the lists, an empty result is not cached: IsNullOrEmpty sends every read back to
        /// GetMappedAddrRange until a non-empty range comes back.
        /// </summary>
        public string MappedAddrRange /*inverse dst */
        {
            get
            {
                if (string.IsNullOrEmpty(_mappedAddrRange))
                {
                    _mappedAddrRange = GetMappedAddrRange();
                }

                return _mappedAddrRange;
            }
        }
        public List<String> listInverseSrcOverlap //inverse dst overlap
        {
            get
            {
                if (_listInverseSrcOverlap == null)
                {
                    _listInverseSrcOverlap = Utils.TuningUtil.GetListRangeOverlap(listACLDstAddrRange, listPolicySrcAddrRange, true);

                }

                return _listInverseSrcOverlap;
            }
        }

        /// <summary>
        /// Wraps the single mapped range in a list so the same overlap helper can compare it with
        /// the policy destination ranges.
        /// </summary>
        public List<string> listInverseDstOverlap //policy  overlap
        {
            get
            {
                if (_listInverseDstOverlap == null)
                {
                    List<string> listNatDst = new List<string> { MappedAddrRange };
                    _listInverseDstOverlap = Utils.TuningUtil.GetListRangeOverlap(listNatDst, listPolicyDstAddrRange, true);

                }

                return _listInverseDstOverlap;
            }
        }


        /// <summary>
        /// The ACL is the only state this helper adds; the rule, NAT entry and tuning base go to
        /// the base constructor.
        /// </summary>
        public PIXStaticACLNatVPNHelper(CiscoPIXStaticNat nat, PolicyOrg policy, NATTuningBase Base, PIXNatACL natacl)
            : base(nat, policy, Base)
        {
            this.natACL = natacl;
        }

        /// <summary>
        /// Builds the mapped range from a base address and a mask sized like the ACL source range,
        /// and returns an empty string when no base address can be found.
        /// </summary>
        public string GetMappedAddrRange()
        {
            string strMaskIp = "";
            var ranageSource = natBase._FWAddressCollections.GetRangeFormatAddress(natACL.SrcAddr);

            // Only the first ACL source range sets the size; an ACL source that resolves to no
            // range throws here.
            var range = Utils.TuningUtil.CountIPRange(ranageSource[0]);
            // Mask from the address count: for 256 addresses, 0xFFFFFFFF - 256 + 1 = 0xFFFFFF00,
            // the /24 mask.
            uint maskRange = UInt32.MaxValue - range + 1;

            strMaskIp = Utils.TuningUtil.Int2IP(maskRange);

            // With an interface mapping the base is that interface's IP, looked up by MappedIF; an
            // unknown interface or a null interface table yields an empty range.
            if (natStatic.MappedType == "interface")
            {
                var ifceList = natBase.PIXNatIF;
                if (ifceList != null && ifceList.ContainsKey(natStatic.MappedIF))
                {
                    var ip = ifceList[natStatic.MappedIF].IP;
                    return DalneTec.Utils.TuningUtil.GetIPRange(ip, strMaskIp);   
                }
                return "";
            }
            else
            {
                if (DalneTec.Utils.TuningUtil.IsIPAddress(natStatic.MappedAddr))
                {
                    return DalneTec.Utils.TuningUtil.GetIPRange(natStatic.MappedAddr, strMaskIp);
                }
                else
                {
                    // A named object is resolved to ranges, and only the start of the first
                    // "start-end" range is used as the base.
                    var listAddr = natBase._FWAddressCollections.GetRangeFormatAddress(natStatic.MappedAddr);
                    if (listAddr.Count == 0)
                    {
                        return "";
                    }
                    string[] parts = listAddr[0].Split('-');
                    return DalneTec.Utils.TuningUtil.GetIPRange(parts[0], strMaskIp);
                }
            }
        }

        /// <summary>
        /// Outbound case: the policy's destination interface must match MappedIF, its first source
        /// must equal the mapped range exactly, and its first destination must equal the ACL
        /// destination exactly. Each Count test runs before the index it guards.
        /// </summary>
        public bool CheckSourceOverlap()
        {
            bool ret = true;
            ret = natStatic.CheckDstIntfMatch(fwRule, natStatic.MappedIF, natBase);
            if (!ret)
            {
                return false;
            }

            //origin dest -> inverse dst
            if (listPolicySrcAddrRange.Count == 0 || MappedAddrRange != listPolicySrcAddrRange[0])
            {
                return false;
            }

            // An ACL destination that resolves to no range does not match.
            if (listPolicyDstAddrRange.Count == 0 || listACLDstAddrRange.Count == 0 || listACLDstAddrRange[0] != listPolicyDstAddrRange[0])
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Inbound mirror of CheckSourceOverlap: the source interface must match MappedIF, the
        /// policy's first destination must equal the mapped range, and its first source must equal
        /// the ACL destination.
        /// </summary>
        public bool CheckDestinationOverlap()
        {
            bool ret = true;
            ret = natStatic.CheckSrcIntfMatch(fwRule, natStatic.MappedIF, natBase);
            if (!ret)
            {
                return false;
            }

            //origin dest -> inverse dst
            if (listPolicyDstAddrRange.Count == 0 || MappedAddrRange != listPolicyDstAddrRange[0])
            {
                return false;
            }

            if (listPolicySrcAddrRange.Count == 0 || listACLDstAddrRange.Count == 0 || listACLDstAddrRange[0] != listPolicySrcAddrRange[0])
            {
                return false;
            }

            return true;
        }


        /// <summary>
        /// True when either case holds, with the source case tried first; exceptions are logged
        /// through the current logger and rethrown.
        /// </summary>
        public override bool CheckOverlap()
        {
            try
            {
                bool ret = true;
                ret = CheckSourceOverlap();
                if (ret)
                {
                    return true;
                }
                ret = CheckDestinationOverlap();
                if (ret)
                {
                    return true;
                }
                return false;
            }
            catch (Exception e)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception: " + e.Message);
                throw e;
            }   
        }


        /// <summary>
        /// Rewrites fwRule itself rather than a copy: its sources become the ACL source object, and
        /// it is flagged for outbound NAT to the mapped address.
        /// </summary>
        private bool ApplySourceStaticNat()
        {
            var ret = CheckSourceOverlap();
            if (ret)
            {
                fwRule.listSrcAddr.Clear();
                fwRule.listSrcAddr.Add(natACL.SrcAddr);
                fwRule.bNATOutbound = true;
                fwRule.strNatIP=natStatic.MappedAddr;
                uint range = Utils.TuningUtil.CountIPRange(listACLSrcAddrRange[0]);
                // ~(range - 1) equals the MaxValue - range + 1 form used in GetMappedAddrRange;
                // for example, range 256 gives ~255 = 0xFFFFFF00.
                fwRule.strNatIPMask = Utils.TuningUtil.Int2IP(~ (range - 1));
            }
            return ret;
        }

        /// <summary>
        /// Inbound rewrite of fwRule: the NAT IP is the first address of the ACL source range and
        /// the mask follows its size; with no ACL source range, only the inbound flag is set.
        /// </summary>
        private bool ApplyDestinationStaticNat()
        {
            bool ret = CheckDestinationOverlap();
            if (ret)
            {
                fwRule.bNATInbound = true;
                if (listACLSrcAddrRange.Count > 0)
                {
                    string[] parts = listACLSrcAddrRange[0].Split('-');

                    fwRule.strNatIP = parts[0];
                    uint range = Utils.TuningUtil.CountIPRange(listACLSrcAddrRange[0]);

                    fwRule.strNatIPMask = Utils.TuningUtil.Int2IP(~(range - 1));
                }

            }
            return ret;
        }

        /// <summary>
        /// Tries the source rewrite, then the destination rewrite only if the first did not apply.
        /// Neither path adds to listNatPolicy here: the rewrites land on fwRule, and the list
        /// returned is whatever the base helper already holds.
        /// </summary>
        public List<PolicyOrg> ApplyACLNatByRuleSet(string package)
        {
            try
            {
                bool ret = ApplySourceStaticNat();
                if (ret)
                {
                    return listNatPolicy;
                }

                ret = ApplyDestinationStaticNat();
                if (ret)
                {
                    return listNatPolicy;
                }
                return listNatPolicy;
            }
            catch (Exception e)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception: " + e.Message);               
                throw e;
            }
            
        }
    }
}
