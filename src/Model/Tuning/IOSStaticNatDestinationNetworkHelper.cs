/*
 * Decides whether a Cisco IOS static NAT whose local side is a network applies to a firewall
 * policy's destination, and if so rewrites that destination to a VIP name. Three tests run in
 * order of looseness: the address ranges are equal (1_1), the NAT local address matches a
 * destination by name (1_2), or the address contents overlap (1_3). CheckOverlap only reports a
 * match, while ApplyStaticNatByRuleSet runs the same sequence and edits fwRule in place. The merge
 * depth read in the constructor sets which tests may run: Off allows none, Name allows 1_1 and
 * 1_2, and Content adds 1_3.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalneTec.Utils;
using DalneTec.Model.Tuning;

namespace DalneTec.Model.Tuning
{
    public class IOSStaticNatDestinationNetworkHelper : IOSStaticNatHelper
    {
        #region property
        /// <summary>
        /// Lazily filled caches. Once built they are never recomputed, so later edits to
        /// fwRule.listDstAddr or natStatic are not reflected in them.
        /// </summary>
        private List<string> _listPolicyDstAddrRange;
        private List<string> _listNATAddrRange;
        private List<string> _listContentOverlap;

        /// <summary>
        /// Range form of only the first policy destination address, as resolved by the firewall
        /// address collection.
        /// </summary>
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
        /// A single range built from the NAT local address and netmask, held in a list so it can be
        /// compared with the policy ranges.
        /// </summary>
        public List<string> listNATAddrRange
        {
            get
            {
                if (_listNATAddrRange == null)
                {
                    string strAddress = TuningUtil.GetIPRange(natStatic.LocalAddr, natStatic.Netmask);
                    _listNATAddrRange = new List<string>();
                    _listNATAddrRange.Add(strAddress);
                }
                return _listNATAddrRange;
            }
        }

        /// <summary>
        /// Ranges shared by the NAT network and the first policy destination. GenerateVIP takes its
        /// first element as the VIP's external range.
        /// </summary>
        public List<string> listContentOverlap
        {
            get
            {
                if (_listContentOverlap == null)
                {
                    _listContentOverlap = TuningUtil.GetListRangeOverlap(listNATAddrRange, listPolicyDstAddrRange, true);
                }
                return _listContentOverlap;
            }
        }

        public IOSStaticNatDestinationNetworkHelper(CiscoIOSStaticNat nat, PolicyOrg policy, NATTuningBase Base)
            : base(nat, policy, Base)
        {
            // The depth setting for static NAT controls how permissive CheckOverlap and
            // ApplyStaticNatByRuleSet are.
            this.natMergeDepth = natBase.IOSNatMergeDepth[CiscoIOSNATType.StaticNat];
        }

        #endregion

        #region apply 1-1

        bool StaticNat_Policy_1_1()
        {
            //policy destination address is not null
            string address = fwRule.listDstAddr[0];
            if (!String.IsNullOrEmpty(address))
            {
                List<string> listEqual = new List<string>();
                if (natStatic.LocalType.Equals("network"))
                {
                    string strAddress = TuningUtil.GetIPRange(natStatic.LocalAddr, natStatic.Netmask);
                    listEqual.Add(strAddress);

                    List<string> listFWAddress = new List<string>();
                    listFWAddress = natBase._FWAddressCollections.GetRangeFormatAddress(address);

                    if (listEqual.Count > 0 && listFWAddress.Count > 0)
                    {
                        if (TuningUtil.ListEqual(listEqual, listFWAddress))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        #endregion

        #region apply 1-2

        bool StaticNat_Policy_1_2()
        {
            // Name match: true when any policy destination equals the NAT local address, or when
            // the NAT base links the two by name.
            if (CheckAddressName(natStatic.LocalAddr, fwRule.listDstAddr))
            {
                return true;
            }
            return false;
        }

        #endregion

        #region apply 1-3

        //address content overlap
        bool StaticNat_Policy_1_3()
        {
            // Content match: true when the NAT base reports that any policy destination shares
            // address content with the NAT local address.
            if (CheckAddressContent(natStatic.LocalAddr, fwRule.listDstAddr))
            {
                return true;
            }
            return false;
        }

        #endregion

        #region overall 1

        public override bool CheckOverlap()
        {
            try
            {
                if (natMergeDepth == NATMergeDepth.Off)
                {
                    return false;
                }

                bool Addr_Match = ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch;
                // When restricted address matching is on, a policy whose sources include "all" is
                // never merged.
                if (Addr_Match && fwRule.listSrcAddr.Contains("all"))
                {
                    return false;
                }

                bool bApply = false;
                //10.6 Changed way this function checks for overlaps
                if (natMergeDepth == NATMergeDepth.Name || natMergeDepth == NATMergeDepth.Content)
                {
                    bApply = StaticNat_Policy_1_1();
                    if (bApply)
                    {
                        return true;
                    }
                    bApply = StaticNat_Policy_1_2();
                    if (bApply)
                    {
                        return true;
                    }
                    // The content test runs only at Content depth, because it is looser than the
                    // name and range tests.
                    if (natMergeDepth == NATMergeDepth.Content)
                    {
                        bApply = StaticNat_Policy_1_3();
                        if (bApply)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                // The error is logged before being rethrown, so the caller still sees the failure.
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + ex.Message);
                throw ex;
            }
        }

        #endregion

        #region apply

        //policy: access-list <aclNumber> permit <protocol> host <host_IP> <policy_subnetMask> <dst_IP>0.0.0.0 
        //nat: static (System,Outside) 10.1.2.0 20.1.2.0 netmask 255.255.255.0
        public bool ApplyDestinationExact_1_1(string package)
        {
            bool bApply = StaticNat_Policy_1_1();
            if (bApply)
            {
                // The VIP comes from the NAT object itself. If the name is empty, the rule is left
                // as it was, but the method still returns true because the match held.
                string strVipName = natStatic.GenerateStaticNatVIP(natBase);
                if (!String.IsNullOrEmpty(strVipName))
                {
                    fwRule.listDstAddr[0] = strVipName;
                    fwRule.strAutoGenComment = fwRule.strComment + " applied by " + natStatic.Comment;
                }
            }
            return bApply;
        }

        public bool ApplyDestinationPartial_1_2(string package)
        {
            bool bApply = StaticNat_Policy_1_2();
            if (bApply)
            {
                string strVipName = natStatic.GenerateStaticNatVIP(natBase);
                if (!String.IsNullOrEmpty(strVipName))
                {
                    // Only the destination entry that matched the NAT local address is replaced.
                    // Other destinations in the rule stay as they are.
                    fwRule.listDstAddr[FindMatchedIndex(natStatic.LocalAddr, fwRule.listDstAddr, false)] = strVipName;
                    fwRule.strAutoGenComment = fwRule.strComment + " applied by " + natStatic.Comment;
                }
            }
            return bApply;
        }

        /// <summary>
        /// Builds a VIP covering only the overlapping part of the two ranges, not the whole NAT
        /// network, so the mapped start address has to be shifted by the same amount.
        /// </summary>
        public string GenerateVIP(NATTuningBase natBase)
        {
            //ignore one-one mapping
            if (natStatic.LocalAddr.Equals(natStatic.GlobalAddr))
            {
                // A mapping whose local and global addresses are the same needs no VIP.
                return "";
            }

            VIP vip = new VIP();
            // As in GenerateStaticNatVIP for a destination rule, the local port is the external
            // one and goes into the name of a VIP with a protocol.
            string aclPort = natStatic.LocalPort;
            string extPort = "";
            string mappedPort = "";

            string extInterface = "any";

            // Despite its name, extPort holds the global address. It is the base of the mapped IP
            // range.
            extPort = natStatic.GlobalAddr;
            mappedPort = natStatic.GlobalPort;

            string ipRange = "";
            if (listContentOverlap.Count > 0)
            {
                ipRange = listContentOverlap[0];
            }
            // With no overlap, ipRange stays empty and the split yields one element, so no VIP is
            // built or inserted.
            string[] strArray = ipRange.Split('-');
            if (strArray.Length == 2)
            {
                if (strArray[0].Equals(strArray[1]))
                {
                    if (String.IsNullOrEmpty(natStatic.Protocol))
                    {
                        vip.Name = "vip-" + strArray[0];
                    }
                    else
                    {
                        vip.Name = "vip-" + strArray[0] + "_" + aclPort;
                    }
                }
                else
                {
                    if (String.IsNullOrEmpty(natStatic.Protocol))
                    {
                        vip.Name = "vip-" + strArray[0] + "_" + strArray[1];
                    }
                    else
                    {
                        vip.Name = "vip-" + strArray[0] + "_" + strArray[1] + "_" + aclPort;
                    }
                }
                vip.ExtIPStart = strArray[0];
                vip.ExtIPEnd = strArray[1];
                vip.ExtInterface = extInterface;
                if (TuningUtil.IsIPAddress(extPort))
                {
                    //2016-04-22 3.9 am1 Verify and correct translated IPs when VIPs are created
                    UInt32 offset = TuningUtil.IP2Int(strArray[0]) - TuningUtil.IP2Int(natStatic.LocalAddr);
                    // An offset of 0 means the overlap begins at the NAT local address, so the
                    // global address is used as the mapped start unchanged.
                    if (offset == 0)//overlap or exact match
                    {
                        vip.MappedIPStart = extPort;
                    }
                    else//partial match
                    {
                        UInt32 mappedOffset = TuningUtil.IP2Int(extPort) + offset;
                        vip.MappedIPStart = TuningUtil.Int2IP(mappedOffset);
                    }
                }
                // natStatic.Protocol may be null or empty here, as in the naming branch above.
                if (!String.IsNullOrEmpty(natStatic.Protocol) && (natStatic.Protocol.Equals("tcp") || natStatic.Protocol.Equals("udp")))
                {
                    // Port forwarding is set only for tcp or udp. The local port becomes the
                    // external port, and the global port becomes the mapped port.
                    vip.PortForward = "enable";
                    //2016-04-18 3.8 pm1 fix specify port overload problem
                    vip.ExtPortStart = aclPort;
                    vip.ExtPortEnd = aclPort;
                    vip.MappedPortStart = mappedPort;
                    vip.MappedPortEnd = mappedPort;
                }
                // The VIP is registered with the NAT base under its name, so the rewritten rule
                // can refer to it.
                natBase.InsertNatVIP(vip.Name, vip);
            }

            return vip.Name;
        }

        public bool ApplyDestinationContent_1_3(string package)
        {
            bool bApply = StaticNat_Policy_1_3();
            if (bApply)
            {
                string strVipName = GenerateVIP(natBase);
                if (!String.IsNullOrEmpty(strVipName))
                {
                    // Only the first destination is replaced, matching the test 1_3 result that
                    // overlaps with listPolicyDstAddrRange, which is built from that first entry.
                    fwRule.listDstAddr[0] = strVipName;
                    fwRule.strAutoGenComment = fwRule.strComment + " applied by " + natStatic.Comment;
                }
            }
            return bApply;
        }

        /// <summary>
        /// Tries the exact, name and content rewrites in that order and stops at the first that
        /// succeeds. The list returned is listNatPolicy whichever path is taken.
        /// </summary>
        public List<PolicyOrg> ApplyStaticNatByRuleSet(string package)
        {
            try
            {

                bool bApply = false;
                //1. destination address is exact match
                //1.1 destination address is all or none
                //1.2 destination match policy
                bApply = ApplyDestinationExact_1_1(package);
                if (bApply)
                {
                    return listNatPolicy;
                }

                bApply = ApplyDestinationPartial_1_2(package);
                if (bApply)
                {
                    return listNatPolicy;
                }

                //2016-04-22 3.9 am1 Identify address content overlap in NAT merge
                if (natMergeDepth == NATMergeDepth.Content)
                {
                    bApply = ApplyDestinationContent_1_3(package);
                    if (bApply)
                    {
                        return listNatPolicy;
                    }
                }
                return listNatPolicy;
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + ex.Message);
                throw ex;
            }
        }
        #endregion
    }
}
