/*
 * Keeps a static network NAT entry out of policy merging: CheckOverlap always returns false, and
 * ApplyNetworkNatByRuleSet hands back the inherited listNatPolicy without adding to it. The
 * constructor still names the NAT entry's real and mapped addresses, generating address objects
 * for literal IPs or an interface-type mapped side. In doing so it fills the RealAddrRange and
 * MappedAddrRange caches. The policy-range and overlap caches build the same range strings and
 * overlaps as the non-VPN network helper, each on first read.
 */
using System;
using System.Collections.Generic;
using DalneTec.Utils;

namespace DalneTec.Model.Tuning
{
    public class PIXStaticNetworkNatVPNHelper : PIXStaticNatHelper
    {
        public PIXStaticNetworkNatVPNHelper(CiscoPIXStaticNat nat, PolicyOrg policy, NATTuningBase Base)
            : base(nat, policy, Base)
        {
            // A literal real address gets an address object generated from the real range, while a
            // named object keeps its name. The mapped side does the same, and also gets a
            // generated object when its type is interface.
            natStatic.RealAddrName = TuningUtil.IsIPAddress(natStatic.RealAddr)? natStatic.GenerateAddressFromRange(RealAddrRange, natBase): natStatic.RealAddr;
            natStatic.MappedAddrName =( TuningUtil.IsIPAddress(natStatic.MappedAddr)||natStatic.MappedType == "interface") ? natStatic.GenerateAddressFromRange(MappedAddrRange, natBase) : natStatic.MappedAddr;
        }
        #region Forward Mapping
        #region CACHE
        /// <summary>
        /// Ranges of the rule's first source address, resolved once on first read and reused
        /// afterwards.
        /// </summary>
        private List<string> _listPolicySrcAddrRange;
        public List<string> listPolicySrcAddrRange
        {
            get
            {
                if (_listPolicySrcAddrRange == null)
                {
                    string strOrginalPolicySrc = fwRule.listSrcAddr[0];
                    _listPolicySrcAddrRange = natBase._FWAddressCollections.GetRangeFormatAddress(strOrginalPolicySrc);
                    // This cannot handle perfectly because here has ip hasn't mappend with actual prefix length
                    // The actual netmask is cidr of nat config which can be changed 
                }
                return _listPolicySrcAddrRange;
            }
        }
        /// <summary>
        /// Real range cache; because the test is IsNullOrEmpty, an empty value is recomputed on
        /// every read.
        /// </summary>
        private string _realAddrRange;
        public string RealAddrRange
        {
            get
            {
                if (String.IsNullOrEmpty(_realAddrRange))
                {
                    _realAddrRange = natStatic.GetRealAddrRange(natBase);
                }
                return _realAddrRange;
            }
        }
        /// <summary>
        /// Overlap of the real range with the rule's source ranges, computed once with the real
        /// range as the first list.
        /// </summary>
        private List<string> _listForwardOverlap;
        public List<string> listForwardOverlap
        {
            get
            {
                if (_listForwardOverlap == null)
                {
                    List<string> SubnetPrivateAddrRange = new List<string>() { RealAddrRange };
                    _listForwardOverlap = TuningUtil.GetListRangeOverlap(SubnetPrivateAddrRange, listPolicySrcAddrRange, true);
                }
                return _listForwardOverlap;
            }
        }
        #endregion
        #endregion

        #region Inverse Mapping
        #region CACHE
        /// <summary>
        /// Ranges of the rule's first destination address, resolved once on first read.
        /// </summary>
        private List<string> _listPolicyDstAddrRange;
        public List<string> listPolicyDstAddrRange
        {
            get
            {
                if (_listPolicyDstAddrRange == null)
                {
                    string strOrginalPolicyDst = fwRule.listDstAddr[0];
                    _listPolicyDstAddrRange = natBase._FWAddressCollections.GetRangeFormatAddress(strOrginalPolicyDst);
                    // This cannot handle perfectly because here has ip hasn't mappend with actual prefix length
                    // The actual netmask is cidr of nat config which can be changed 
                }
                return _listPolicyDstAddrRange;
            }
        }
        /// <summary>
        /// Mapped range, cached under the same IsNullOrEmpty rule as RealAddrRange.
        /// </summary>
        private string _mappedAddrRange;
        public string MappedAddrRange
        {
            get
            {
                if (String.IsNullOrEmpty(_mappedAddrRange))
                {
                    _mappedAddrRange = natStatic.GetMappedAddrRange(natBase);
                }
                return _mappedAddrRange;
            }
        }
        /// <summary>
        /// Overlap of the mapped range with the rule's destination ranges, computed once.
        /// </summary>
        private List<string> _listInverseOverlap;
        public List<string> listInverseOverlap
        {
            get
            {
                if (_listInverseOverlap == null)
                {
                    List<string> SubnetPublicAddrRange = new List<string>() { MappedAddrRange };
                    _listInverseOverlap = TuningUtil.GetListRangeOverlap(SubnetPublicAddrRange, listPolicyDstAddrRange, true);
                }
                return _listInverseOverlap;
            }
        }
        #endregion
        #endregion

        #region SUBNET STATIC NAT ACTION IMPLEMENTATION
        // static nat (inside,outside) network 192.168.0.0 255.255.0.0 network 172.16.0.0 255.255.0.0 netmask 255.255.255.0
        // static {(real-ifc,mapped-ifc)[(mapped-ip,real-ip) | (mapped-ip/real-ip [mapped-port/real-port])]}  

        #region STATIC NAT IMPLEMEMT
        #region APPLY STATIC NAT

        public override bool CheckOverlap()
        {
            // Unconditionally false, so this NAT never reports an overlap with any policy,
            // whatever the merge depth.
            return false;
        }
        public List<PolicyOrg> ApplyNetworkNatByRuleSet(string package)
        {
            // VPN STATIC NAT IS ALREADY PROCESSED IN CUSTOMIZED NAT, IT JUST KEEP, NO FURTHER ACTION HERE
            return listNatPolicy;
        }
        #endregion
        #endregion
        #endregion //Check Overlap
    }
}
