/*
 * Matches a static network NAT entry against a firewall rule and, when they line up, produces a
 * rewritten copy of the rule together with VIP entries registered on natBase. Lazily cached
 * properties turn the NAT's real and mapped addresses, and the rule's first source and
 * destination, into range strings and their overlaps. The numbered Policy predicates test these
 * values, and natMergeDepth decides which predicates are tried: Name enables the first few,
 * Content all five. The forward direction (rule source against the real address) is always tried
 * before the inverse direction (rule destination against the mapped address), both in CheckOverlap
 * and in ApplyNetworkNatByRuleSet. A successful apply clones the rule, rewrites addresses,
 * interfaces and services on the clone, and appends it to the inherited listNatPolicy through
 * InsertNatPolicy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalneTec.Utils;

namespace DalneTec.Model.Tuning
{
    public class PIXStaticNetworkNatHelper : PIXStaticNatHelper
    {
        public PIXStaticNetworkNatHelper(CiscoPIXStaticNat nat, PolicyOrg policy, NATTuningBase Base)
            : base(nat, policy, Base)
        {
            // The static-NAT merge depth is read here; Off makes CheckOverlap return false before
            // any range is compared.
            natMergeDepth = natBase.PIXNatMergeDepth[CiscoPIXNATType.StaticNat];
            // A literal real or mapped IP, or a mapped side of type interface, gets an address
            // object generated from its range, while a named object keeps its own name. Reading
            // RealAddrRange and MappedAddrRange here also fills their caches.
            natStatic.RealAddrName = TuningUtil.IsIPAddress(natStatic.RealAddr)? natStatic.GenerateAddressFromRange(RealAddrRange, natBase): natStatic.RealAddr;
            natStatic.MappedAddrName = (TuningUtil.IsIPAddress(natStatic.MappedAddr)||natStatic.MappedType == "interface") ? natStatic.GenerateAddressFromRange(MappedAddrRange, natBase) : natStatic.MappedAddr;
        }
        #region Forward Mapping
        #region CACHE
        /// <summary>
        /// Cached ranges of the rule's first source address. They are built on first read and
        /// reused afterwards, so later changes to fwRule.listSrcAddr are not seen.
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
        /// Parts of the rule's source ranges that fall inside the NAT's real range, computed once
        /// with the real range as the first list.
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
        /// Same caching as on the source side, for the rule's first destination address.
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
        /// Parts of the rule's destination ranges that lie inside the mapped range;
        /// GetPrivateIPStart can later shift each piece onto the real range.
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
        // static nat (inside,outside) network 192.168.0.0- 192.168.1.255 network 172.16.0.0-172.16.1.255 netmask 255.255.255.0
        // static nat 原始源（前转网络）
        // Policy:  inside  --> outside  192.168.0.0-192.168.1.255  --> 172.16.0.0-172.16.5.255  => 192.168.0.0--> 172.16.0.0/23
        //            1.1 [Addresss](policysrc == natsrc) => POLICY_MERGE_0 => policydstint.replace(natdstint)
        public bool StaticNatNetworkForward_Policy_1()
        {
            return listPolicySrcAddrRange.Count == 1 && listPolicySrcAddrRange[0] == RealAddrRange;
        }
        // Policy:  inside  --> outside  192.168.0.1-192.168.0.2  --> 172.16.0.0-172.16.5.255  => 192.168.0.0--> 172.16.0.0/23
        //            1.2 [Addresss](policysrc split contains natsrc) => POLICY_NEW
        public bool StaticNatNetworkForward_Policy_2()
        {
            // Looser than Policy_1: the real range only needs to be one of several ranges the
            // rule's source resolves to, still compared as whole strings.
            return listPolicySrcAddrRange.Contains(RealAddrRange);
        }
        // Policy:  inside  --> outside  192.168.0.0-192.168.0.1 or 192.168.0.32-192.168.0.33  --> 172.16.0.1-172.16.0.2 => 192.168.0.0-- > 172.16.0.0/23
        //            2.1 [Addresss](policysrc's overlap with natsrc is natsrc) => POLICY_MERGE_0
        public bool StaticNatNetworkForward_Policy_3()
        {
            // True when the real range lies entirely inside a single rule range, so the whole
            // overlap is the real range itself.
            return listForwardOverlap.Count == 1 && listForwardOverlap[0] == RealAddrRange;
        }
        // Policy:  inside  --> outside  192.168.0.0-192.168.0.1 or 192.168.0.32-192.168.0.33 -- > 172.16.0.0-172.16.5.255 => 192.168.0.0-- > 172.16.0.0/23
        //            2.2 [Addresss](policysrc's overlap with natsrc is policysrc) => POLICY_NEW
        private bool StaticNatNetworkForward_Policy_4()
        {
            // True when every rule range lies inside the real range, so the overlap list equals
            // the rule's own range list.
            return listForwardOverlap.Count > 0 && TuningUtil.ListEqual(listPolicySrcAddrRange, listForwardOverlap);
        }
        // Policy:  inside  --> outside  all --> 172.16.0.0-172.16.5.255 => 192.168.0.0--> 172.16.0.0/23
        //            3.1 [Addresss](policysrc == all) => POLICY_NEW
        public bool StaticNatNetworkForward_Policy_5()
        {
            // Matches the literal name all in the rule's source list, regardless of any address
            // ranges.
            return fwRule.listSrcAddr.Contains("all");
        }
        /// <summary>
        ///  static nat ( inside ,outside ) network 172.16.1.0 255.255.255.0 network 172.16.1.0 255.255.255.0 netmask 255.255.248.0
        /// </summary>
        public bool CheckForwardOverlap()
        {
            // With restricted address matching, a rule whose source is all is refused before any
            // other check, so Policy_5 can only succeed when that option is off.
            bool bStrictAddressMatch = ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch;

            if (bStrictAddressMatch && fwRule.listSrcAddr.Contains("all"))
            {
                return false;
            }

            //19Oct13-Check src interface match
            bool rtnSrcIntf = natStatic.CheckSrcIntfMatch(fwRule, natStatic.RealIF, natBase);
            if (!rtnSrcIntf)
            {
                return false;
            }
            // The service check runs only for a NAT with a protocol other than ip; the NAT's
            // forward service must then overlap the rule's first service.
            if (!String.IsNullOrEmpty(natStatic.Protocol) && natStatic.Protocol != "ip")
            {
                ServiceValueRange temp = natStatic.GetForwardNatService();
                bool rtnServiceOverlap = CheckServiceOverlap(temp, fwRule.listService[0], natBase);
                if (!rtnServiceOverlap)
                {
                    return false;
                }
            }

            bool rtn = false;
            // Name depth tries only the exact-string Policies 1 and 2; Content adds the
            // overlap-based Policies 3 and 4 and the all case, Policy 5. Any other depth falls
            // through to false.
            if (natMergeDepth == NATMergeDepth.Name || natMergeDepth == NATMergeDepth.Content)
            {
                rtn = StaticNatNetworkForward_Policy_1();
                if(rtn)
                {
                    return true;
                }

                rtn = StaticNatNetworkForward_Policy_2();
                if(rtn)
                {
                    return true;
                }
                
                if (natMergeDepth == NATMergeDepth.Content)
                {

                    rtn = StaticNatNetworkForward_Policy_3();
                    if(rtn)
                    {
                        return true;
                    }

                    rtn = StaticNatNetworkForward_Policy_4();
                    if(rtn)
                    {
                        return true;
                    }

                    rtn = StaticNatNetworkForward_Policy_5();
                    if(rtn)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        //static nat (inside,outside) network 10.10.0.0 255.255.0.0 network 172.16.0.0 255.255.0.0 netmask 255.255.255.0
        // static nat 原始目的 (反转网络)
        // outside --> inside   172.16.0.0-172.16.0.10 --> 192.168.0.0-192.168.5.255
        // 172.16.0.0/23 -- > 192.168.0.0
        //172.16.0.0不变
        public bool StaticNatNetworkInverse_Policy_1()
        {
            // Inverse counterpart of Policy_1: the rule's destination resolves to exactly one
            // range equal to the mapped range.
            return listPolicyDstAddrRange.Count == 1 && listPolicyDstAddrRange[0] == MappedAddrRange;
        }
        public bool StaticNatNetworkInverse_Policy_2()
        {
            // The mapped range appears as one of the destination's ranges.
            return listPolicyDstAddrRange.Contains(MappedAddrRange);
        }
        public bool StaticNatNetworkInverse_Policy_3()
        {
            // The mapped range lies within a single destination range.
            return listInverseOverlap.Count == 1 && listInverseOverlap[0] == MappedAddrRange;
        }
        private bool StaticNatNetworkInverse_Policy_4()
        {
            // Every destination range lies within the mapped range.
            return listInverseOverlap.Count > 0 && TuningUtil.ListEqual(listInverseOverlap, listPolicyDstAddrRange);
        }
        public bool StaticNatNetworkInverse_Policy_5()
        {
            // The rule's destination list names all.
            return fwRule.listDstAddr.Contains("all");
        }
        /// <summary>
        /// Inverse netowrk nat
        /// </summary>
        /// <returns></returns>
        public bool CheckInverseOverlap()
        {
            // If strictaddressmatch is mode then the addrname-->addr cannot be applied.
            bool bStrictAddressMatch = ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch;

            if (bStrictAddressMatch && fwRule.listDstAddr.Contains("all"))
            {
                return false;
            }

            // The inverse check matches the rule's source interface against MappedIF rather than
            // RealIF, and uses the NAT's inverse service instead of the forward one.
            bool rtnSrcIntf = natStatic.CheckSrcIntfMatch(fwRule, natStatic.MappedIF, natBase);
            if (!rtnSrcIntf)
            {
                return false;
            }
            if (!String.IsNullOrEmpty(natStatic.Protocol) && natStatic.Protocol != "ip")
            {
                ServiceValueRange temp = natStatic.GetInverseNatService();
                bool rtnServiceOverlap = CheckServiceOverlap(temp, fwRule.listService[0], natBase);
                if (!rtnServiceOverlap)
                {
                    return false;
                }
            }
            bool rtn = false;
            // Same depth cascade as the forward check, applied to the inverse predicates.
            if (natMergeDepth == NATMergeDepth.Name || natMergeDepth == NATMergeDepth.Content)
            {
                rtn = StaticNatNetworkInverse_Policy_1();
                if(rtn)
                {
                    return true;
                }

                rtn = StaticNatNetworkInverse_Policy_2();
                if(rtn)
                {
                    return true;
                }
                
                if (natMergeDepth == NATMergeDepth.Content)
                {
                    rtn = StaticNatNetworkInverse_Policy_3();
                    if(rtn)
                    {
                        return true;
                    }

                    rtn = StaticNatNetworkInverse_Policy_4();
                    if(rtn)
                    {
                        return true;
                    }

                    rtn = StaticNatNetworkInverse_Policy_5();
                    if(rtn)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        #region APPLY STATIC NAT

        /// <summary>
        /// Both sets of overlap check can be found
        /// the forward nat rule will be check firstly
        /// </summary>
        /// <returns></returns>
        public override bool CheckOverlap()
        {
            if (natMergeDepth == NATMergeDepth.Off)
            {
                return false;
            }
            #region Check Forward
            // Forward is tested first, and CheckInverseOverlap runs only when the forward check
            // fails; either success makes the result true.
            bool rtn = CheckForwardOverlap();
            if(rtn)
            {
                return true;
            }
            #endregion
            #region CHECK INVERSE
            rtn = CheckInverseOverlap();
            if (rtn)
            {
                return true;
            }
            #endregion
            return false;
        }
        public string GenerateVIP(string PublicStart, string PublicEnd, string PrivateStart)
        {
            try
            {
                VIP v = new VIP();
                v.Name = "vip-" + PublicStart;
                if (PublicStart != PublicEnd)
                {
                    v.Name += "_" + PublicEnd;
                }

                if (!String.IsNullOrEmpty(natStatic.Protocol))
                {
                    v.Name += "_" + natStatic.Protocol;
                }

                v.ExtIPStart = PublicStart;
                v.ExtIPEnd = PublicEnd;

                v.MappedIPStart = PrivateStart;

                // The external interface is the mapped interface, translated through PIXNatIF when
                // an entry exists.
                if (natBase.PIXNatIF.ContainsKey(natStatic.MappedIF))
                {
                    v.ExtInterface = natBase.PIXNatIF[natStatic.MappedIF].MappedName;
                }
                else
                {
                    v.ExtInterface = natStatic.MappedIF;
                }

                // Port forwarding is set only when both ports are given. A port written as a-b is
                // split into start and end, while a single port becomes both start and end. Real
                // ports fill the mapped port range and mapped ports fill the external range.
                if (!String.IsNullOrEmpty(natStatic.RealPort) && !String.IsNullOrEmpty(natStatic.MappedPort))
                {
                    v.Name += "_" + natStatic.RealPort;
                    if (natStatic.RealPort != natStatic.MappedPort)
                    {
                        v.Name += "_" + natStatic.MappedPort;
                    }

                    v.Protocol = natStatic.Protocol;
                    v.PortForward = "enable";
                    if (natStatic.RealPort.Contains('-'))
                    {
                        string[] sports = natStatic.RealPort.Split('-');
                        v.MappedPortStart = sports[0];
                        v.MappedPortEnd = sports[1];
                    }
                    else
                    {
                        v.MappedPortStart = natStatic.RealPort;
                        v.MappedPortEnd = natStatic.RealPort;
                    }

                    if (natStatic.MappedPort.Contains('-'))
                    {
                        string[] sports = natStatic.MappedPort.Split('-');
                        v.ExtPortStart = sports[0];
                        v.ExtPortEnd = sports[1];
                    }
                    else
                    {
                        v.ExtPortStart = natStatic.MappedPort;
                        v.ExtPortEnd = natStatic.MappedPort;
                    }
                }

                // Every VIP built here has NatSrcVIP enabled, with or without port forwarding.
                v.NatSrcVIP = "enable";

                natBase.InsertNatVIP(v.Name, v);

                return v.Name;
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        private string GetPrivateIPStart(string PublicIPStart)
        {
            uint iNatSrcRange = TuningUtil.IP2Int(PublicIPStart);
            string[] strNatRange = MappedAddrRange.Split('-');
            uint iNatStart = TuningUtil.IP2Int(strNatRange[0]);

            string[] strRealRange = RealAddrRange.Split('-');
            uint iRealStart = TuningUtil.IP2Int(strRealRange[0]);

            uint iNewStart = iRealStart + (iNatSrcRange - iNatStart);
            return TuningUtil.Int2IP(iNewStart);
        }
        private string[] GetPublicIPStartEnd(string[] PrivateIPStartEnd)
        {
            uint iRealStart = TuningUtil.IP2Int(PrivateIPStartEnd[0]);
            uint iRealEnd = TuningUtil.IP2Int(PrivateIPStartEnd[1]);

            string[] strNatRange = MappedAddrRange.Split('-');
            uint iNatStart = TuningUtil.IP2Int(strNatRange[0]);

            string[] strRealRange = RealAddrRange.Split('-');
            uint iOldStart = TuningUtil.IP2Int(strRealRange[0]);

            uint iNatStartNew = iNatStart + (iRealStart - iOldStart);
            uint iNatEndNew = iNatStart + (iRealEnd - iOldStart);

            return new string[] { TuningUtil.Int2IP(iNatStartNew), TuningUtil.Int2IP(iNatEndNew) };
        }

        /// <summary>
        /// Builds a VIP covering the whole mapped range, pointed at the start of the real range.
        /// </summary>
        public string GenerateNatRangeVIP()
        {
            string[] strRealRange = RealAddrRange.Split('-');
            string[] MappedAddrStartEnd = MappedAddrRange.Split('-');
            return GenerateVIP(MappedAddrStartEnd[0], MappedAddrStartEnd[1], strRealRange[0]);
        }
        /// <summary>
        /// Builds a VIP whose public side is the rule's first destination range, with the private
        /// start derived by GetPrivateIPStart.
        /// </summary>
        private string GeneratePolicyDstRangeVIP()
        {
            string[] PublicAddrStartEnd = listPolicyDstAddrRange[0].Split('-');
            string PrivateIPStart = GetPrivateIPStart(PublicAddrStartEnd[0]);
            return GenerateVIP(PublicAddrStartEnd[0], PublicAddrStartEnd[1], PrivateIPStart);
        }
        /// <summary>
        /// Builds a VIP whose private side is the rule's first source range, with the public side
        /// derived by GetPublicIPStartEnd.
        /// </summary>
        private string GeneratePolicySrcRangeVIP()
        {
            string[] PrivateAddrStartEnd = listPolicySrcAddrRange[0].Split('-');
            string[] Public = GetPublicIPStartEnd(PrivateAddrStartEnd);
            return GenerateVIP(Public[0], Public[1], PrivateAddrStartEnd[0]);
        }
        /// <summary>
        /// Registers the full-range VIP and replaces the copy's sources with the real address name
        /// set in the constructor.
        /// </summary>
        public void ApplyForwardStaticNat_ExactRealAddr(PolicyOrg natpolicy)
        {
            GenerateNatRangeVIP();
            natpolicy.listSrcAddr.Clear();
            natpolicy.listSrcAddr.Add(natStatic.RealAddrName);
        }
        /// <summary>
        /// Only registers a VIP for the rule's own source range; the copy's source addresses are
        /// left as they are.
        /// </summary>
        public void ApplyForwardStaticNat_ExactPolicyAddr(PolicyOrg natpolicy)
        {
            GeneratePolicySrcRangeVIP();
        }
        /// <summary>
        /// Recomputes the source overlap without the caches. It then keeps the members of the
        /// rule's flattened source whose first flattened entry is one of the overlap ranges. If
        /// none match, the sources become generated address objects, one per overlap range.
        /// </summary>
        private void ApplyForwardStaticNat_Content(PolicyOrg natpolicy)
        {
            string strSrcRangeAddrName = natStatic.GetRealAddrRange(natBase);
            List<string> SubnetPrivateAddrRange = new List<string>() { strSrcRangeAddrName };
            string strOrginalPolicySrc = fwRule.listSrcAddr[0];
            List<string> listPolicySrcRange = natBase._FWAddressCollections.GetRangeFormatAddress(strOrginalPolicySrc);
            List<string> listPolicyOverlap = TuningUtil.GetListRangeOverlap(SubnetPrivateAddrRange, listPolicySrcRange, true);

            List<string> listSrcAddr = natBase._FWAddressCollections.FlatAddress(fwRule.listSrcAddr[0]);
            if (listSrcAddr.Count > 0)
            {
                List<string> listMatchedSrcAddrNames = new List<string>();
                foreach (string srcAddr in listSrcAddr)
                {
                    List<string> flattedAddrs = natBase._FWAddressCollections.FlatAddress(srcAddr);
                    if (listPolicyOverlap.Contains(flattedAddrs[0]))
                    {
                        listMatchedSrcAddrNames.Add(srcAddr);
                    }
                }
                if (listMatchedSrcAddrNames.Count > 0)
                {
                    natpolicy.listSrcAddr = listMatchedSrcAddrNames;
                    return;
                }
            }

            natpolicy.listSrcAddr.Clear();
            foreach (string addrRange in listPolicyOverlap)
            {
                string strAddrName = natStatic.GenerateAddressFromRange(addrRange, natBase);
                natpolicy.listSrcAddr.Add(strAddrName);
            }
        }
        /// <summary>
        /// Insert this fwRule to NatRuleSet after rewritting
        /// </summary>
        public void InsertNatPolicy(string package, string strPolicyID, PolicyOrg natpolicy, NATTuningBase natBase)
        {
            try
            {
                // The sequence counter lives on the tuning base, so each inserted policy is named
                // with the counter's value before the increment. The natBase used here is the
                // parameter, which shadows the inherited field.
                int nNatSeq = (natBase as NATTuningCiscoPIX).nSeq++;
                natpolicy.strName = Convert.ToString(nNatSeq);
                natpolicy.strOriginal = "nat rule";
                natpolicy.nIndex = 0;
                // The copy is tagged with a clone of the NAT entry and receives three generated
                // comments that link the NAT index, the NAT's comment, and the source policy's ID
                // and comment.
                natpolicy.NATTag = natStatic.Clone();
                if (natpolicy.listGenComment == null)
                {
                    natpolicy.listGenComment = new List<string>();
                }
                string strKeywords = "Subnet static nat " + natStatic.nIndex + " merge to policy " + strPolicyID;
                natpolicy.listGenComment.Add(strKeywords);
                strKeywords = "Subnet static nat " + natStatic.nIndex + " : " + natStatic.Comment;
                natpolicy.listGenComment.Add(strKeywords);
                strKeywords = "Policy " + strPolicyID + " : " + natpolicy.strComment;
                natpolicy.listGenComment.Add(strKeywords);
                natpolicy.strAutoGenComment = natStatic.Comment + ";\n" + natpolicy.strComment;

                listNatPolicy.Add(natpolicy);
            }
            catch (Exception e)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception: " + e.Message);
                throw e;
            }
        }

        /// <summary>
        /// Applies the first matching forward case to the copy. Exact policy-range matches (cases 1
        /// and 4) build a VIP for the rule's own range and keep its sources. The other cases build
        /// the full-range VIP and switch the sources to the real address name.
        /// </summary>
        private bool MergeForwardAddress(PolicyOrg natpolicy)
        {
            bool rtn = false;
            if (natMergeDepth == NATMergeDepth.Name || natMergeDepth == NATMergeDepth.Content)
            {

                rtn = StaticNatNetworkForward_Policy_1();
                if(rtn)
                {
                    //POLICY_MERGE_0
                    ApplyForwardStaticNat_ExactPolicyAddr(natpolicy);
                    return true;
                }
                
                rtn = StaticNatNetworkForward_Policy_2();
                if(rtn)
                {
                    ApplyForwardStaticNat_ExactRealAddr(natpolicy);
                    return true;
                }
                
                if (natMergeDepth == NATMergeDepth.Content)
                {
                    rtn = StaticNatNetworkForward_Policy_3();
                    if(rtn)
                    {
                        //POLICY_MERGE_0
                        ApplyForwardStaticNat_ExactRealAddr(natpolicy);
                        return true;
                    }
                    
                    rtn = StaticNatNetworkForward_Policy_4();
                    if(rtn)
                    {
                        ApplyForwardStaticNat_ExactPolicyAddr(natpolicy);
                        return true;
                    }
                    
                    rtn = StaticNatNetworkForward_Policy_5();
                    if(rtn)
                    {
                        ApplyForwardStaticNat_ExactRealAddr(natpolicy);
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Applies the same interface and service gates as CheckForwardOverlap before any merging
        /// is attempted.
        /// </summary>
        public bool CheckAndApplyForwardStaticNat(string package)
        {
            //19Oct13-Check src interface match
            bool rtnSrcIntf = natStatic.CheckSrcIntfMatch(fwRule, natStatic.RealIF, natBase);
            if (!rtnSrcIntf)
            {
                return false;
            }
            if (!String.IsNullOrEmpty(natStatic.Protocol) && natStatic.Protocol != "ip")
            {
                ServiceValueRange temp = natStatic.GetForwardNatService();
                bool rtnServiceOverlap = CheckServiceOverlap(temp, fwRule.listService[0], natBase);
                if (!rtnServiceOverlap)
                {
                    return false;
                }
            }

            // All changes go to a clone, so fwRule stays intact; when the merge fails, the clone
            // is simply dropped.
            PolicyOrg natpolicy = fwRule.Clone();

            //19Oct13-merge policy
            bool rtnAddrMerge = MergeForwardAddress(natpolicy);
            if (!rtnAddrMerge)
            {
                return false;
            }

            // The copy is marked with SNATType.Interface. Its interfaces are then merged from
            // RealIF to MappedIF and its services merged in forward mode (false) before it is
            // appended.
            natpolicy.UpdateNATType(true, false, SNATType.Interface);
            natStatic.MergeInterface(natpolicy, natStatic.RealIF, natStatic.MappedIF, natBase);
            natStatic.MergeNetworkService(natpolicy, natBase, false);
            InsertNatPolicy(package, fwRule.strOrigName, natpolicy, natBase);

            return true;
        }


        /// <summary>
        /// Points the copy's destination at the VIP for the whole mapped range and marks the copy
        /// with SNATType.Non.
        /// </summary>
        public void ApplyInverseStaticNat_ExactNatAddr(PolicyOrg natpolicy)
        {
            string strVIP = GenerateNatRangeVIP();
            natpolicy.listDstAddr.Clear();
            natpolicy.listDstAddr.Add(strVIP);
            natpolicy.UpdateNATType(false, true, SNATType.Non);
        }
        /// <summary>
        /// Same as above, except that the VIP covers only the rule's first destination range.
        /// </summary>
        public void ApplyInverseStaticNat_ExactPolicyAddr(PolicyOrg natpolicy)
        {
            string strVIP = GeneratePolicyDstRangeVIP();
            natpolicy.listDstAddr.Clear();
            natpolicy.listDstAddr.Add(strVIP);
            natpolicy.UpdateNATType(false, true, SNATType.Non);
        }
        /// <summary>
        /// Builds one VIP per inverse-overlap piece, each aimed at the matching offset inside the
        /// real range, and makes those VIPs the copy's destinations.
        /// </summary>
        private void ApplyInverseStaticNat_Content(PolicyOrg natpolicy)
        {
            List<string> listOverlapVIP = new List<string>();
            foreach (string addrRange in listInverseOverlap)
            {
                string[] strIPs = addrRange.Split('-');
                string strStartIP = GetPrivateIPStart(strIPs[0]);
                string vip = GenerateVIP(strIPs[0], strIPs[1], strStartIP);
                listOverlapVIP.Add(vip);
            }
            natpolicy.UpdateNATType(false, true, SNATType.Non);
            natpolicy.listDstAddr = listOverlapVIP;
        }
        /// <summary>
        /// Chooses the inverse rewrite. Cases 1, 2 and 3 are tried at both Name and Content depth
        /// and all use the full mapped-range VIP. Content adds case 4, which uses a VIP for the
        /// rule's own destination range, and case 5.
        /// </summary>
        private bool MergeInverseAddress(PolicyOrg natpolicy)
        {
            bool rtn = false;
            if (natMergeDepth == NATMergeDepth.Name || natMergeDepth == NATMergeDepth.Content)
            {
                rtn = StaticNatNetworkInverse_Policy_1();
                if(rtn)
                {
                    ApplyInverseStaticNat_ExactNatAddr(natpolicy);
                    return true;
                }
                rtn = StaticNatNetworkInverse_Policy_2();
                if(rtn)
                {
                    ApplyInverseStaticNat_ExactNatAddr(natpolicy);
                    return true;
                }
                rtn = StaticNatNetworkInverse_Policy_3();
                if(rtn)
                {
                    ApplyInverseStaticNat_ExactNatAddr(natpolicy);
                    //POLICY_MERGE_0
                    return true;
                }
                if (natMergeDepth == NATMergeDepth.Content)
                {
                    rtn = StaticNatNetworkInverse_Policy_4();
                    if(rtn)
                    {
                        //POLICY_NEW
                        ApplyInverseStaticNat_ExactPolicyAddr(natpolicy);
                        return true;
                    }
                    rtn = StaticNatNetworkInverse_Policy_5();
                    if(rtn)
                    {
                        //POLICY_MERGE_0
                        ApplyInverseStaticNat_ExactNatAddr(natpolicy);
                        return true;
                    }
                }
            }
            return false;
        }

        public bool CheckAndApplyInverseStaticNat(string package)
        {
            // Same interface and service gates as CheckInverseOverlap, keyed on MappedIF and the
            // inverse service.
            bool rtnSrcIntf = natStatic.CheckSrcIntfMatch(fwRule, natStatic.MappedIF, natBase);
            if (!rtnSrcIntf)
            {
                return false;
            }
            if (!String.IsNullOrEmpty(natStatic.Protocol) && natStatic.Protocol != "ip")
            {
                ServiceValueRange temp = natStatic.GetInverseNatService();
                bool rtnServiceOverlap = CheckServiceOverlap(temp, fwRule.listService[0], natBase);
                if (!rtnServiceOverlap)
                {
                    return false;
                }
            }

            PolicyOrg natpolicy = fwRule.Clone();
            bool rtnAddrMerge = MergeInverseAddress(natpolicy);
            if (!rtnAddrMerge)
            {
                return false;
            }

            // Interfaces are merged from MappedIF to RealIF, the reverse of the forward apply, and
            // services are merged in inverse mode (true).
            natStatic.MergeInterface(natpolicy, natStatic.MappedIF, natStatic.RealIF, natBase);
            natStatic.MergeNetworkService(natpolicy, natBase, true);
            InsertNatPolicy(package, fwRule.strOrigName, natpolicy, natBase);

            return true;
        }

        public List<PolicyOrg> ApplyNetworkNatByRuleSet(string package)
        {
            // At most one direction is applied per call, because the inverse attempt runs only
            // when the forward one did not merge. The shared listNatPolicy is returned either way
            // and gains one entry per successful apply.
            bool rtn = CheckAndApplyForwardStaticNat(package);
            if (rtn)
            {
                return listNatPolicy;
            }

            rtn = CheckAndApplyInverseStaticNat(package);
            if (rtn)
            {
                return listNatPolicy;
            }
            return listNatPolicy;
        }
        #endregion
        #endregion
        #endregion //Check Overlap
    }
}
