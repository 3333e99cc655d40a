/*
 * Decides whether a network static NAT rule overlaps a firewall policy and rewrites the policy to
 * carry it. The NAT's global address is compared with the policy's destination and its local
 * address with the policy's source, by exact range, by name, or by range overlap, at a depth taken
 * from natBase. CheckOverlap only answers yes or no. ApplyStaticNatByRuleSet reruns the same tests
 * and applies the first that matches. Destination matches put a VIP into fwRule's destination,
 * source matches attach a VIP to fwRule, and a source range overlap queues a cloned policy in
 * listNatPolicy. The address-range lists are read through lazily filled caches.
 */
using DalneTec.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DalneTec.Model.Tuning
{
    /// <summary>
    /// Adds to the static NAT helper the matching and applying steps for static NAT whose local
    /// side is a network.
    /// </summary>
    public class IOSStaticNatSourceNetworkHelper : IOSStaticNatHelper
    {
        /// <summary>
        /// List of parsed address for destination address
        /// Policy_DstAddrRange
        /// </summary>
        private List<string> _listPolicyDstAddrRange;
        /// <summary>
        /// Holds the one global range made from GlobalAddr and Netmask. It is filled on first read
        /// and never reset.
        /// </summary>
        private List<string> _listNATAddrRange;
        /// <summary>
        /// Holds the overlap of the NAT global range with the policy's destination ranges. It is
        /// filled on first read, so later changes to fwRule's destination do not change it.
        /// </summary>
        private List<string> _listContentOverlap;

        #region Initialization functions

        /// <summary>
        /// Constructor, initial variables
        /// </summary>
        public IOSStaticNatSourceNetworkHelper(CiscoIOSStaticNat nat, PolicyOrg policy, NATTuningBase Base)
            : base(nat, policy, Base)
        {
            // Static NAT always uses the depth stored under CiscoIOSNATType.StaticNat, so the
            // depth is not taken per rule.
            natMergeDepth = natBase.IOSNatMergeDepth[CiscoIOSNATType.StaticNat];
        }

        /// <summary>
        /// List of parsed address for destination address
        /// Policy_DstAddrRange
        /// </summary>
        public List<string> listPolicyDstAddrRange
        {
            get
            {
                // Only the first destination entry is parsed. Any further entries in listDstAddr
                // play no part in the cached ranges.
                if (_listPolicyDstAddrRange == null)
                {
                    string strDstAddr = fwRule.listDstAddr[0];
                    _listPolicyDstAddrRange = natBase._FWAddressCollections.GetRangeFormatAddress(strDstAddr);
                }
                return _listPolicyDstAddrRange;
            }
        }

        /// <summary>
        /// Nat ip-range string list
        /// </summary>
        public List<string> listNATAddrRange
        {
            get
            {
                if (_listNATAddrRange == null)
                {
                    // The range is one start-end string, so this list always has exactly one
                    // element.
                    string strAddrRange = Utils.TuningUtil.GetIPRange(natStatic.GlobalAddr, natStatic.Netmask);
                    _listNATAddrRange = new List<string>() { strAddrRange };
                }
                return _listNATAddrRange;
            }
        }

        /// <summary>
        /// Parsed overlap address range string list
        /// </summary>
        public List<string> listContentOverlap
        {
            get
            {
                if (_listContentOverlap == null)
                {
                    // Overlaps are computed once against the cached policy ranges. An empty result
                    // means the global range and the destination share no address.
                    _listContentOverlap = Utils.TuningUtil.GetListRangeOverlap(listNATAddrRange, listPolicyDstAddrRange, true);
                }
                return _listContentOverlap;
            }
        }
        #endregion

        #region Static NAT

        #region Source Network

        /// <summary>
        /// Exact destination test. It holds only when LocalType is "network" and the global range
        /// built with Netmask equals the parsed ranges of the first destination. An empty first
        /// destination, or any other LocalType, gives false.
        /// </summary>
        private bool StaticNat_Policy_1_1()
        {
            string strDstAddr = fwRule.listDstAddr[0];
            if (!string.IsNullOrEmpty(strDstAddr))
            {
                List<string> listDstAddrRange = new List<string>();
                if (natStatic.LocalType.Equals("network"))
                {
                    string strAddrRange = Utils.TuningUtil.GetIPRange(natStatic.GlobalAddr, natStatic.Netmask);
                    listDstAddrRange.Add(strAddrRange);

                    List<string> listFWAddrRange = new List<string>();
                    listFWAddrRange = natBase._FWAddressCollections.GetRangeFormatAddress(strDstAddr);
                    if (listDstAddrRange.Count > 0 && listFWAddrRange.Count > 0)
                    {
                        if (Utils.TuningUtil.ListEqual(listDstAddrRange, listFWAddrRange))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Name-level destination test. It holds if any destination name equals GlobalAddr as
        /// written, or natBase.CheckAddressName relates the two.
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
        /// Content-level destination test. It holds if GlobalAddr's ranges, or GlobalAddr taken as
        /// a single IP, overlap any destination's ranges.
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
        /// Mirror of StaticNat_Policy_1_1 for the source side. It compares the local range with the
        /// first source entry.
        /// </summary>
        private bool StaticNat_Policy_2_1()
        {
            string strSrcAddr = fwRule.listSrcAddr[0];
            if (!string.IsNullOrEmpty(strSrcAddr))
            {
                List<string> listSrcAddrRange = new List<string>();
                if (natStatic.LocalType.Equals("network"))
                {
                    // The local range reuses the same Netmask as the global one, so both sides of
                    // the rule span the same number of addresses.
                    string strAddrRange = Utils.TuningUtil.GetIPRange(natStatic.LocalAddr, natStatic.Netmask);
                    listSrcAddrRange.Add(strAddrRange);

                    List<string> listFWAddrRange = new List<string>();
                    listFWAddrRange = natBase._FWAddressCollections.GetRangeFormatAddress(strSrcAddr);
                    if (listSrcAddrRange.Count > 0 && listFWAddrRange.Count > 0)
                    {
                        if (Utils.TuningUtil.ListEqual(listSrcAddrRange, listFWAddrRange))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        private bool StaticNat_Policy_2_2()
        {
            if (CheckAddressName(natStatic.LocalAddr, fwRule.listSrcAddr))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Content-level source test through CheckAddressContent. LocalAddr is matched against
        /// every source entry.
        /// </summary>
        private bool StaticNat_Policy_2_3()
        {
            if (CheckAddressContent(natStatic.LocalAddr, fwRule.listSrcAddr))
            {
                return true;
            }
            return false;
        }

        #endregion Source Network
        #endregion

        #region Actions

        /// <summary>
        /// Tests run from the cheapest to the broadest: exact, then name, destination before
        /// source, then content only at Content depth. Off, and any depth other than Name or
        /// Content, gives false.
        /// </summary>
        public override bool CheckOverlap()
        {
            try
            {
                bool bOverlap;
                if (natMergeDepth == NATMergeDepth.Off)
                {
                    return false;
                }

                // With restricted matching on, a policy whose source list contains "all" is never
                // merged, even if its destination matches.
                bool bSrcAddrMatch = ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch;

                if (bSrcAddrMatch && fwRule.listSrcAddr.Contains("all"))
                {
                    return false;
                }

                if (natMergeDepth == NATMergeDepth.Name || natMergeDepth == NATMergeDepth.Content)
                {
                    bOverlap = StaticNat_Policy_1_1();
                    if (bOverlap)
                    {
                        return true;
                    }

                    bOverlap = StaticNat_Policy_1_2();
                    if (bOverlap)
                    {
                        return true;
                    }

                    bOverlap = StaticNat_Policy_2_1();
                    if (bOverlap)
                    {
                        return true;
                    }

                    bOverlap = StaticNat_Policy_2_2();
                    if (bOverlap)
                    {
                        return true;
                    }

                    if (natMergeDepth == NATMergeDepth.Content)
                    {
                        bOverlap = StaticNat_Policy_1_3();
                        if (bOverlap)
                        {
                            return true;
                        }
                        bOverlap = StaticNat_Policy_2_3();
                        if (bOverlap)
                        {
                            return true;
                        }
                    }
                    return false;
                }
                return false;
            }
            catch (Exception e)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + e.Message);
                throw e;
            }
        }
        #region Actions for static NAT

        #region Actions for destination translation
        /// <summary>
        /// On an exact destination match, the first destination is replaced by the VIP built by
        /// natStatic. The result reports the match even when no VIP name comes back, so the caller
        /// stops trying later cases either way.
        /// </summary>
        public bool ApplyDestinationExact_1_1(string package)
        {
            bool bAvailable = StaticNat_Policy_1_1();
            if (bAvailable)
            {
                string strVIP = natStatic.GenerateStaticNatVIP(natBase);
                if ( ! string.IsNullOrEmpty(strVIP))
                {
                    fwRule.listDstAddr[0] = strVIP;
                    fwRule.strAutoGenComment = fwRule.strComment + " applied by " + natStatic.Comment;
                }
            }
            return bAvailable;
        }

        public bool ApplyDestinationPartial_1_2(string package)
        {
            bool bAvailable = StaticNat_Policy_1_2();
            if (bAvailable)
            {
                string strVIP = natStatic.GenerateStaticNatVIP(natBase);
                if ( ! string.IsNullOrEmpty(strVIP))
                {
                    // Only the destination entry that FindMatchedIndex returns for GlobalAddr is
                    // swapped. The policy's other destinations are kept.
                    fwRule.listDstAddr[FindMatchedIndex(natStatic.GlobalAddr, fwRule.listDstAddr, false)] = strVIP;
                    fwRule.strAutoGenComment = fwRule.strComment + " applied by " + natStatic.Comment;
                }
            }
            return bAvailable;
        }

        /// <summary>
        /// Builds a VIP that covers only the first overlap between the global range and the policy
        /// destination. It returns an empty name when LocalAddr equals GlobalAddr, because nothing
        /// is translated then.
        /// </summary>
        public string GenerateVIP(NATTuningBase natBase)
        {
            if (natStatic.LocalAddr.Equals(natStatic.GlobalAddr))
            {
                return "";
            }            
            VIP vip = new VIP();
            // As in GenerateStaticNatVIP for a source rule, the global port is the external one
            // and goes into the name of a VIP with a protocol; the local port is the mapped one.
            string strExtPort = natStatic.GlobalPort;
            string strGlobaladdr = "";
            string strExtMappedPort = "";
            string strExtInterface = "any";
            strGlobaladdr = natStatic.GlobalAddr;
            strExtMappedPort = natStatic.LocalPort;

            string strRange = "";
            // Only the first overlap range is used. With no overlap the range stays empty, and
            // splitting it gives a single element, so no VIP is inserted.
            if (listContentOverlap.Count > 0)
            {
                strRange = listContentOverlap[0];
            }
            string[] arrstrRange = strRange.Split(new char[] { '-' });
            if (arrstrRange.Length == 2)
            {
                if (arrstrRange[0].Equals(arrstrRange[1]))
                {
                    if (string.IsNullOrEmpty(natStatic.Protocol))
                    {
                        // For a single address the name carries one IP, and the port is added only
                        // when a protocol is set.
                        vip.Name = "vip-" + arrstrRange[0];
                    }
                    else
                    {
                        vip.Name = "vip-" + arrstrRange[0] + "_" + strExtPort;
                    }
                }
                else
                {
                    if (string.IsNullOrEmpty(natStatic.Protocol))
                    {
                        vip.Name = "vip-" + arrstrRange[0] + "_" + arrstrRange[1];
                    }
                    else
                    {
                        vip.Name = "vip-" + arrstrRange[0] + "_" + arrstrRange[1] + "_" + strExtPort;
                    }
                }

                vip.ExtIPStart = arrstrRange[0];
                vip.ExtIPEnd = arrstrRange[1];
                vip.ExtInterface = strExtInterface;

                // The mapped start is set only when GlobalAddr is a plain IP. Otherwise
                // MappedIPStart is left as the new VIP holds it.
                if (Utils.TuningUtil.IsIPAddress(strGlobaladdr))
                {
                    uint intdelta = Utils.TuningUtil.IP2Int(arrstrRange[0]) - Utils.TuningUtil.IP2Int(natStatic.GlobalAddr);
                    if (intdelta == 0)
                    {
                        vip.MappedIPStart = natStatic.LocalAddr;
                    }
                    else
                    {
                        // The overlap's offset from GlobalAddr is added to LocalAddr, so the
                        // mapped start is the local address of the overlap start.
                        uint startmapped = Utils.TuningUtil.IP2Int(natStatic.LocalAddr) + intdelta;
                        vip.MappedIPStart = Utils.TuningUtil.Int2IP(startmapped);
                    }
                }

                // The name branches above allow a null Protocol, which enables no port forwarding.
                if ("tcp".Equals(natStatic.Protocol) || "udp".Equals(natStatic.Protocol))
                {
                    vip.PortForward = "enable";
                    vip.ExtPortStart = strExtPort;
                    vip.ExtPortEnd = strExtPort;
                    vip.MappedPortStart = strExtMappedPort;
                    vip.MappedPortEnd = strExtMappedPort;
                }
                // The VIP is stored in natBase under its name. The same overlap start and port
                // produce the same name.
                natBase.InsertNatVIP(vip.Name, vip);
            }
            return vip.Name;
        }
        
        /// <summary>
        /// Unlike the exact and name cases, this uses GenerateVIP, so the external side spans only
        /// the overlapping addresses rather than the whole global range.
        /// </summary>
        public bool ApplyDestinationContent_1_3(string package)
        {
            bool bAvailable = StaticNat_Policy_1_3();
            if (bAvailable)
            {
                string strVIP = GenerateVIP(natBase);
                if ( ! string.IsNullOrEmpty(strVIP))
                {
                    fwRule.listDstAddr[0] = strVIP;
                    fwRule.strAutoGenComment = fwRule.strComment + " applied by " + natStatic.Comment;
                }
            }
            return bAvailable;
        }
        #endregion

        #region Actions for source translation
        /// <summary>
        /// On an exact source match, the policy keeps its own source and gains the VIP as an
        /// implied object. Source NAT is switched to interface type only if it was off, so an
        /// existing source NAT setting stays as it is.
        /// </summary>
        public bool ApplySourceExact_2_1(string package)
        {
            bool bAvailable = StaticNat_Policy_2_1();
            if (bAvailable)
            {
                string strVIP = natStatic.GenerateStaticNatVIP(natBase);
                if ( ! string.IsNullOrEmpty(strVIP))
                {
                    // The implied-object list may be absent on a policy, so it is created before
                    // the first add.
                    if (fwRule.listImpliedObject == null)
                    {
                        fwRule.listImpliedObject = new List<string>();
                    }
                    fwRule.listImpliedObject.Add(strVIP);
                    if (!fwRule.SourceNATEnable)
                    {
                        fwRule.UpdateNATType(true, false, SNATType.Interface);
                    }
                    fwRule.strAutoGenComment = fwRule.strComment + " applied by " + natStatic.Comment;
                }
            }
            return bAvailable;
        }

        public bool ApplySourcePartial_2_2(string package)
        {
            bool bAvailable = StaticNat_Policy_2_2();
            if (bAvailable)
            {
                string strVIP = natStatic.GenerateStaticNatVIP(natBase);
                if ( ! string.IsNullOrEmpty(strVIP))
                {
                    if (fwRule.listImpliedObject == null)
                    {
                        fwRule.listImpliedObject = new List<string>();
                    }
                    fwRule.listImpliedObject.Add(strVIP);

                    if (!fwRule.SourceNATEnable)
                    {
                        fwRule.UpdateNATType(true, false, SNATType.Interface);
                    }
                    fwRule.strAutoGenComment = fwRule.strComment + " applied by " + natStatic.Comment;
                }
            }
            return bAvailable;
        }

        /// <summary>
        /// Content-level source match. fwRule itself is not edited here. Instead, a clone whose
        /// source is the address generated from the NAT rule is queued as a new policy. This is the
        /// only apply method in this class that adds to listNatPolicy.
        /// </summary>
        public bool ApplySourceContent_2_3(string package)
        {
            bool bAvailable = StaticNat_Policy_2_3();
            if (bAvailable)
            {
                string strVIP = natStatic.GenerateStaticNatVIP(natBase);
                if ( ! string.IsNullOrEmpty(strVIP))
                {
                    PolicyOrg natpolicy = fwRule.Clone();
                    string strNATAddr = natStatic.GenerateAddressIP(natBase);
                    natpolicy.listSrcAddr.Clear();
                    natpolicy.listSrcAddr.Add(strNATAddr);
                    if (!natpolicy.SourceNATEnable)
                    {
                        natpolicy.UpdateNATType(true, false, SNATType.Interface);
                    }
                    if (natpolicy.listImpliedObject == null)
                    {
                        natpolicy.listImpliedObject = new List<string>();
                    }
                    natpolicy.listImpliedObject.Add(strVIP);
                    natpolicy.strAutoGenComment = fwRule.strComment + " applied by " + natStatic.Comment;
                    // InsertNatPolicy gives the clone the next natBase sequence number as its
                    // name, tags it with the NAT's index, and appends it to listNatPolicy.
                    InsertNatPolicy(package, fwRule.strOrigName, natpolicy);
                }
            }
            return bAvailable;
        }
        #endregion

        /// <summary>
        /// Generate the NAT policy and objects based on RuleSet.
        /// </summary>
        public List<PolicyOrg> ApplyStaticNatByRuleSet(string package)
        {
            try
            {
                // Cases are tried in the same order as in CheckOverlap, and the first that matches
                // ends the search. Depth Off is not checked here, so the four exact and name cases
                // still run unless the caller has used CheckOverlap first.
                bool bApply = ApplyDestinationExact_1_1(package);
                if (bApply)
                {
                    return listNatPolicy;
                }

                bApply = ApplyDestinationPartial_1_2(package);
                if (bApply)
                {
                    return listNatPolicy;
                }

                bApply = ApplySourceExact_2_1(package);
                if (bApply)
                {
                    return listNatPolicy;
                }

                bApply = ApplySourcePartial_2_2(package);
                if (bApply)
                {
                    return listNatPolicy;
                }

                // The content cases run only at Content depth, the same gate CheckOverlap applies.
                if (natMergeDepth == NATMergeDepth.Content)
                {
                    bApply = ApplyDestinationContent_1_3(package);
                    if (bApply)
                    {
                        return listNatPolicy;
                    }

                    bApply = ApplySourceContent_2_3(package);
                    if (bApply)
                    {
                        return listNatPolicy;
                    }
                }
                // The list is returned whether or not any case applied. Destination and source
                // exact or name matches change fwRule in place and add nothing to the list.
                return listNatPolicy;
            }
            catch (Exception exp)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + exp.Message);
                throw exp;
            }
        }
        #endregion
        #endregion
    }
}
