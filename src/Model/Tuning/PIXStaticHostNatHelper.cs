/*
 * Decides whether a host static NAT entry can be merged into a firewall policy and, if so,
 * produces the merged policy. The forward direction matches the NAT's real range against the
 * rule's first source, with the real interface on the source side and the mapped interface on the
 * destination side. The inverse direction matches the mapped range against the rule's first
 * destination, with the interfaces swapped. natMergeDepth chooses which address tests run: Name
 * runs only the exact-range test, while Content adds an overlap test and the "all" address.
 * ApplyHostNatByRuleSet tries forward first and inverse second; the apply paths create VIPs in the
 * tuning base and append merged policies to listNatPolicy.
 */
using DalneTec.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DalneTec.Model.Tuning
{
    public class PIXStaticHostNatHelper : PIXStaticNatHelper
    {
        public PIXStaticHostNatHelper(CiscoPIXStaticNat nat, PolicyOrg policy, NATTuningBase Base)
            : base(nat, policy, Base)
        {
            // Depth comes from the tuning base's static-NAT setting and is read once, here.
            natMergeDepth = natBase.PIXNatMergeDepth[CiscoPIXNATType.StaticNat];
        }

        /// <summary>
        /// Ranges for the rule's first source entry only, cached after the first read even when
        /// empty.
        /// </summary>
        private List<string> _listPolicySrcAddrRange; //policy range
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
        /// <summary>
        /// Empty results are not cached, so an empty real range is fetched again from natStatic on
        /// every read.
        /// </summary>
        private string _realAddrRange;
        public string RealAddrRange
        {
            get
            {
                if (string.IsNullOrEmpty(_realAddrRange))
                {
                    _realAddrRange = natStatic.GetRealAddrRange(natBase);
                }

                return _realAddrRange;
            }
        }

        /// <summary>
        /// Overlap between the single real range and the policy source ranges; it feeds
        /// StaticHostForward_Policy_2.
        /// </summary>
        private List<String> _listForwardOverlap;
        public List<String> listForwardOverlap //policy  overlap
        {
            get
            {
                if (_listForwardOverlap == null)
                {
                    List<string> listNatRealRange = new List<string>{ RealAddrRange };
                    _listForwardOverlap = Utils.TuningUtil.GetListRangeOverlap(listNatRealRange, listPolicySrcAddrRange, true);

                }

                return _listForwardOverlap;
            }
        }

        private List<string> _listPolicyDstAddrRange; //Dst policy range
        public List<string> listPolicyDstAddrRange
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

        private string _mappedAddrRange;
        /// <summary>
        /// Read by the inverse checks, GenerateNatRangeVIP and ApplyHostNatByRuleSet; like
        /// RealAddrRange, an empty value is recomputed on each read.
        /// </summary>
        public string MappedAddrRange /*inverse dst */
        {
            get
            {
                if (string.IsNullOrEmpty(_mappedAddrRange))
                {
                    _mappedAddrRange = natStatic.GetMappedAddrRange(natBase);
                }

                return _mappedAddrRange;
            }
        }

        private List<String> _listInverseOverlap;
        public List<String> listInverseOverlap //inverse dst overlap
        {
            get
            {
                if (_listInverseOverlap == null)
                {
                    List<string> listNatDst = new List<string> { MappedAddrRange };
                    _listInverseOverlap = Utils.TuningUtil.GetListRangeOverlap(listNatDst, listPolicyDstAddrRange, true);

                }

                return _listInverseOverlap;
            }
        }

        public bool StaticHostForward_Policy_1() //exactly match
        {
            if ((listPolicySrcAddrRange.Count == 1) && (listPolicySrcAddrRange[0] == RealAddrRange))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Overlap case: the overlap helper must return exactly one range, and that range must be
        /// the real range itself.
        /// </summary>
        public bool StaticHostForward_Policy_2() //partially overlap
        {
            if ((listForwardOverlap.Count == 1) && (listForwardOverlap[0] == RealAddrRange))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Matches when any source entry, not just the first, is the literal "all".
        /// </summary>
        public bool StaticHostForward_Policy_3() //all
        {
            if (fwRule.listSrcAddr.Contains("all"))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Read-only forward test. With restricted address matching, an "all" source is refused
        /// before anything else. Then the real interface must match the rule's source side and the
        /// mapped interface its destination side. For a protocol other than "ip", the forward
        /// service must also overlap the rule's first service.
        /// </summary>
        public bool CheckForwardOverlap()
        {
            bool ret = true;
            bool restrictedMatch = ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch;
            if (restrictedMatch && fwRule.listSrcAddr.Contains("all"))
            {
                return false;
            }
            ret= natStatic.CheckSrcIntfMatch(fwRule, natStatic.RealIF, natBase);
            if (!ret)
            {
                return false;
            }

            ret = natStatic.CheckDstIntfMatch(fwRule, natStatic.MappedIF, natBase);
            if (!ret)
            {
                return false;
            }
            if (!string.IsNullOrEmpty(natStatic.Protocol) && natStatic.Protocol != "ip")
            {
                ServiceValueRange svrForward = natStatic.GetForwardNatService();
                ret = CheckServiceOverlap(svrForward, fwRule.listService[0], natBase);
                if (!ret)
                {
                    return false;
                }
            }

            bool isOverlap = false;
            // Name runs only the exact case; Content tries exact, overlap, then "all"; any other
            // depth returns false here.
            if ((natMergeDepth == NATMergeDepth.Name) || (natMergeDepth == NATMergeDepth.Content))
            {
                isOverlap = StaticHostForward_Policy_1(); // listSourceExact
                if (isOverlap)
                {
                    return true;
                }

                if (natMergeDepth == NATMergeDepth.Content)
                {
                    isOverlap = StaticHostForward_Policy_2(); // partially overlap
                    if (isOverlap)
                    {
                        return true;
                    }

                    isOverlap = StaticHostForward_Policy_3(); // all
                    if (isOverlap)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public bool StaticHostInverse_Policy_1() //exactly match
        {
            if ((listPolicyDstAddrRange.Count == 1) && (listPolicyDstAddrRange[0] == MappedAddrRange))
            {
                return true;
            }
            return false;
        }

        public bool StaticHostInverse_Policy_2() //partially overlap
        {
            if ((listInverseOverlap.Count == 1) && (listInverseOverlap[0] == MappedAddrRange))
            {
                return true;
            }
            return false;
        }

        public bool StaticHostInverse_Policy_3() //all
        {
            if (fwRule.listDstAddr.Contains("all"))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Mirror of CheckForwardOverlap: the interfaces are swapped, the inverse service is used,
        /// and the rule's destination is compared with the mapped range.
        /// </summary>
        public bool CheckInverseOverlap()
        {
            bool ret = true;
            bool restrictedMatch = ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch;
            if (restrictedMatch && fwRule.listDstAddr.Contains("all"))
            {
                return false;
            }
            ret = natStatic.CheckSrcIntfMatch(fwRule, natStatic.MappedIF, natBase);
            if (!ret)
            {
                return false;
            }

            ret = natStatic.CheckDstIntfMatch(fwRule, natStatic.RealIF, natBase);
            if (!ret)
            {
                return false;
            }
            if (!string.IsNullOrEmpty(natStatic.Protocol) && natStatic.Protocol != "ip")
            {
                ServiceValueRange svrInverse = natStatic.GetInverseNatService();
                ret = CheckServiceOverlap(svrInverse, fwRule.listService[0], natBase);
                if (!ret)
                {
                    return false;
                }
            }

            bool isOverlap = false;
            if ((natMergeDepth == NATMergeDepth.Name) || (natMergeDepth == NATMergeDepth.Content))
            {
                isOverlap = StaticHostInverse_Policy_1(); // listDestinationExact
                if (isOverlap)
                {
                    return true;
                }

                if (natMergeDepth == NATMergeDepth.Content)
                {
                    isOverlap = StaticHostInverse_Policy_2(); // partially overlap
                    if (isOverlap)
                    {
                        return true;
                    }

                    isOverlap = StaticHostInverse_Policy_3(); // all
                    if (isOverlap)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Off skips both directions; otherwise forward is tried before inverse, and the first
        /// match wins.
        /// </summary>
        public override bool CheckOverlap()
        {
            if (natMergeDepth == NATMergeDepth.Off)
            {
                return false;
            }

            bool ret = true;
            ret = CheckForwardOverlap();
            if (ret)
            {
                return true;
            }

            ret = CheckInverseOverlap();
            if (ret)
            {
                return true;
            }
            return false;
        }

        public string GenerateIPPool(string PublicStart)
        {
            IPPool nat_ippool = new IPPool();
            nat_ippool.Type = "one-to-one";
            nat_ippool.Name = "ippool-" + PublicStart;
            nat_ippool.StartIP = PublicStart;
            nat_ippool.EndIP = PublicStart;
            natBase.InsertNatIPPool(nat_ippool.Name, nat_ippool);
            return nat_ippool.Name;
        }

        /// <summary>
        /// An exact source needs no address rewrite, only a VIP; the VIP name is cached on
        /// natStatic so later policies for the same entry reuse it.
        /// </summary>
        public void ApplyForwardStaticNat_ExactPolicyAddr(PolicyOrg natpolicy)
        {
            // create/find VIP object (IP range)
            if (string.IsNullOrEmpty(natStatic.VIPName))
            {
                natStatic.VIPName = GenerateNatRangeVIP();
            }
        }

        /// <summary>
        /// For overlap or "all" sources, the clone is narrowed to the real address object. Its name
        /// is resolved once and cached on natStatic before the VIP is ensured.
        /// </summary>
        public void ApplyForwardStaticNat_ExactRealAddr(PolicyOrg natpolicy)
        {
            natpolicy.listSrcAddr.Clear();
            if (string.IsNullOrEmpty(natStatic.RealAddrName))
            {
                natStatic.RealAddrName = natStatic.GetRealAddrName(natBase);
            }

            natpolicy.listSrcAddr.Add(natStatic.RealAddrName);

            if (string.IsNullOrEmpty(natStatic.VIPName))
            {
                natStatic.VIPName = GenerateNatRangeVIP();
            }
        }

        /// <summary>
        /// Stamps the merged policy and appends it to listNatPolicy. The natBase parameter hides
        /// the field of the same name and must be a NATTuningCiscoPIX, or the cast throws
        /// InvalidCastException.
        /// </summary>
        public void InsertNatPolicy(string package, string strPolicyID, PolicyOrg natpolicy, NATTuningBase natBase)
        {
            try
            {
                // Post-increment: the policy is named with the current sequence value and the
                // counter moves on, so each policy inserted through one tuning base gets a
                // distinct number.
                var seq = ((NATTuningCiscoPIX)natBase).nSeq++;
                natpolicy.strName = Convert.ToString(seq);
                natpolicy.strOriginal = "nat rule";
                natpolicy.nIndex = 0; //arrange at the top
                natpolicy.NATTag = natStatic.Clone();
                if (natpolicy.listGenComment == null)
                    natpolicy.listGenComment = new List<String>();
                var Commentstr = "Host static nat " + natStatic.nIndex + " merge to policy " + strPolicyID;
                natpolicy.listGenComment.Add(Commentstr);
                Commentstr = "Host static nat " + natStatic.nIndex + " : " + natStatic.Comment;
                natpolicy.listGenComment.Add(Commentstr);
                Commentstr = "Policy " + strPolicyID + " : " + natpolicy.strComment;
                natpolicy.listGenComment.Add(Commentstr);

                // Overwrites any earlier auto comment, with the NAT comment first and the policy's
                // own comment second.
                natpolicy.strAutoGenComment = natStatic.Comment +";\n" +  natpolicy.strComment;
                listNatPolicy.Add(natpolicy);
                
            }
            catch (Exception e)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception: " + e.Message);
                throw e;
            }
        }

        /// <summary>
        /// Forward apply. It uses the same interface and service gates as CheckForwardOverlap but
        /// skips the restricted "all" refusal. Once the gates pass, a clone of the rule is always
        /// inserted, even when no address case matched or depth is Off. The address cases decide
        /// only whether a VIP is made and whether the clone's sources are replaced.
        /// </summary>
        public bool CheckAndApplyForwardStaticNat(string package)
        {
            bool ret = true;
            ret = natStatic.CheckSrcIntfMatch(fwRule, natStatic.RealIF, natBase);
            if (!ret)
            {
                return false;
            }
            
            ret = natStatic.CheckDstIntfMatch(fwRule, natStatic.MappedIF, natBase);
            if (!ret)
            {
                return false;
            }

            if (!string.IsNullOrEmpty(natStatic.Protocol) && natStatic.Protocol != "ip")
            {
                
                ServiceValueRange svrForward = natStatic.GetForwardNatService();
                ret = CheckServiceOverlap(svrForward, fwRule.listService[0], natBase);
                if (!ret)
                {
                    return false;
                }
            }

            // Works on a clone, so the forward merge does not change the original rule.
            var natpolicy = fwRule.Clone();

            if ((natMergeDepth == NATMergeDepth.Name) || (natMergeDepth == NATMergeDepth.Content))
            {
                bool bExactSrc = StaticHostForward_Policy_1(); //listExactSource
                if (bExactSrc)
                {
                    ApplyForwardStaticNat_ExactPolicyAddr(natpolicy);
                }

                if (!bExactSrc)
                {
                    if (natMergeDepth == NATMergeDepth.Content)
                    {
                        bExactSrc = StaticHostForward_Policy_2(); // listOverlapSource
                        if (bExactSrc)
                        {
                            ApplyForwardStaticNat_ExactRealAddr(natpolicy);
                        }

                        if (!bExactSrc)
                        {
                            bExactSrc = StaticHostForward_Policy_3(); //listAllSource
                            if (bExactSrc)
                            {
                                ApplyForwardStaticNat_ExactRealAddr(natpolicy);
                            }
                        }
                    }
                }
            }

            //merge real address as source
            natStatic.MergeInterface(natpolicy, natStatic.RealIF, natStatic.MappedIF, natBase);
            // UpdateNATType gets (true, false, Interface) here, against (false, true, Non) in the
            // inverse path.
            natStatic.MergeNetworkService(natpolicy, natBase, false);
            natpolicy.UpdateNATType(true, false, SNATType.Interface);
            InsertNatPolicy(package, fwRule.strOrigName, natpolicy, natBase);

            return true;
        }

        public void CheckVIPNameOverlap(VIP vip)
        {
            if (!natBase._FWAddressCollections.VIPC.CheckPKConstrain(vip.Name))
            {
                int index = 1;
                string vipTempName;
                do
                {
                    vipTempName = string.Format("{0}_{1}", vip.Name, index++);
                }
                while (!natBase._FWAddressCollections.VIPC.CheckPKConstrain(vipTempName));
                vip.Name = vipTempName;
            }
        }

        public string GenerateVIP(string PublicStart, string PublicEnd, string PrivateStart)
        {
            try
            {
                VIP vip_nat = new VIP();

                vip_nat.Name = "vip-" + PublicStart;
                if (PublicStart != PublicEnd)
                {
                    vip_nat.Name = vip_nat.Name + "_" + PublicEnd;
                }
                if (!string.IsNullOrEmpty(natStatic.Protocol))
                {
                    vip_nat.Name = vip_nat.Name + "_" + natStatic.Protocol;
                }

                vip_nat.ExtIPStart = PublicStart;
                vip_nat.ExtIPEnd = PublicEnd;
                vip_nat.MappedIPStart = PrivateStart;
                // The external interface uses the interface's mapped name when the tuning base
                // knows MappedIF, and otherwise the raw PIX interface name.
                if (natBase.PIXNatIF.ContainsKey(natStatic.MappedIF))
                {
                    vip_nat.ExtInterface = natBase.PIXNatIF[natStatic.MappedIF].MappedName;
                }
                else
                {
                    vip_nat.ExtInterface = natStatic.MappedIF;
                }
                // Port forwarding is set only when both ports are present; a "start-end" port
                // becomes a range, and a single port is used as both ends.
                if (!string.IsNullOrEmpty(natStatic.RealPort) && !string.IsNullOrEmpty(natStatic.MappedPort))
                {
                    vip_nat.Name = vip_nat.Name + "_" + natStatic.RealPort;
                    if (natStatic.RealPort != natStatic.MappedPort)
                    {
                        vip_nat.Name = vip_nat.Name + "_" + natStatic.MappedPort;
                    }

                    vip_nat.Protocol = natStatic.Protocol;
                    vip_nat.PortForward = "enable";
                    if (natStatic.MappedPort.Contains('-'))
                    {
                        string[] parts = natStatic.MappedPort.Split('-');
                        vip_nat.ExtPortStart = parts[0];
                        vip_nat.ExtPortEnd = parts[1];
                    }
                    else
                    {
                        vip_nat.ExtPortStart = natStatic.MappedPort;
                        vip_nat.ExtPortEnd = natStatic.MappedPort;
                    }
                    if (natStatic.RealPort.Contains('-'))
                    {
                        string[] parts = natStatic.RealPort.Split('-');
                        vip_nat.MappedPortStart = parts[0];
                        vip_nat.MappedPortEnd = parts[1];
                    }
                    else
                    {
                        vip_nat.MappedPortStart = natStatic.RealPort;
                        vip_nat.MappedPortEnd = natStatic.RealPort;
                    }
                }
                vip_nat.NatSrcVIP = "enable";

                // Renaming happens before insertion, so the returned name is the unique one rather
                // than the name built above.
                CheckVIPNameOverlap(vip_nat);


                natBase.InsertNatVIP(vip_nat.Name, vip_nat);
                return vip_nat.Name;
            }
            catch (Exception e)
            {
                throw e;
            }
            
        }

        public string GenerateNatRangeVIP()
        {
            // Both ranges are expected as "start-end". An empty mapped range gives no VIP. The
            // mapped range gives the external side and the first real address is the internal
            // target.
            string[] parts = RealAddrRange.Split('-');
            string[] parts2 = MappedAddrRange.Split('-');
            if (parts2.Length < 2)
            {
                return null;
            }
            return GenerateVIP(parts2[0], parts2[1],  parts[0]);
        }

        /// <summary>
        /// Turns a policy into an inverse NAT policy: ensures the VIP exists, marks the inverse NAT
        /// type, and replaces all destinations with the VIP name.
        /// </summary>
        public void ApplyInverseStaticNat_ExactNatAddr(PolicyOrg natpolicy)
        {
            // create/find VIP object (IP range)
            if (string.IsNullOrEmpty(natStatic.VIPName))
            {

                natStatic.VIPName = GenerateNatRangeVIP();

            }

            natpolicy.UpdateNATType(false, true, SNATType.Non);

            //need to add dst address
            natpolicy.listDstAddr.Clear();
            natpolicy.listDstAddr.Add(natStatic.VIPName);
        }

        /// <summary>
        /// Inverse apply, gated like CheckInverseOverlap but without the restricted "all" refusal.
        /// An exact destination edits fwRule in place, and that rule is not inserted. An overlap or
        /// "all" destination edits a clone, which is inserted as a new policy. Returns true once
        /// the gates pass, whatever the address cases decide.
        /// </summary>
        public bool CheckAndApplyInverseStaticNat(string package)
        {
            bool ret = true;
            ret = natStatic.CheckSrcIntfMatch(fwRule, natStatic.MappedIF, natBase);
            if (!ret)
            {
                return false;
            }

            ret = natStatic.CheckDstIntfMatch(fwRule, natStatic.RealIF, natBase);
            if (!ret)
            {
                return false;
            }

            if (!string.IsNullOrEmpty(natStatic.Protocol) && natStatic.Protocol != "ip")
            {
                ServiceValueRange svrInverse = natStatic.GetInverseNatService();
                ret = CheckServiceOverlap(svrInverse, fwRule.listService[0], natBase);
                if (!ret)
                {
                    return false;
                }
            }
            var natpolicy = fwRule;

            if ((natMergeDepth == NATMergeDepth.Name) || (natMergeDepth == NATMergeDepth.Content))
            {
                bool bExactDst = StaticHostInverse_Policy_1(); //listExactDestination
                if (bExactDst)
                {
                    ApplyInverseStaticNat_ExactNatAddr(fwRule);
                }

                if (!bExactDst)
                {
                    if (natMergeDepth == NATMergeDepth.Content)
                    {
                        bExactDst = StaticHostInverse_Policy_2(); //listOverlapDestination
                        if (bExactDst)
                        {
                            natpolicy = fwRule.Clone();
                            ApplyInverseStaticNat_ExactNatAddr(natpolicy);
                        }

                        if (!bExactDst)
                        {
                            bExactDst = StaticHostInverse_Policy_3(); //listAllDestination
                            if (bExactDst)
                            {
                                natpolicy = fwRule.Clone();
                                ApplyInverseStaticNat_ExactNatAddr(natpolicy);
                            }
                        }
                    }
                }
            }
            //merge real address as destination
            natStatic.MergeInterface(natpolicy, natStatic.MappedIF, natStatic.RealIF, natBase);
            // Comments go to whichever policy was edited; for a clone, InsertNatPolicy then adds
            // its own three and replaces strAutoGenComment.
            if (natpolicy.listGenComment == null)
                natpolicy.listGenComment = new List<String>();
            var Commentstr = "Host static nat " + natStatic.nIndex + " merge to policy " + natpolicy.strOrigName;
            natpolicy.listGenComment.Add(Commentstr);
            Commentstr = "Host static nat " + natStatic.nIndex + " : " + natStatic.Comment;
            natpolicy.listGenComment.Add(Commentstr);
            Commentstr = "Policy " + natpolicy.strOrigName + " : " + natpolicy.strComment;
            natpolicy.listGenComment.Add(Commentstr);
            // Seeds the auto comment with the policy's comment when it is empty, then appends the
            // NAT comment; for example, policy comment "web" and NAT comment "host" give
            // "web;\nhost".
            if (string.IsNullOrEmpty(natpolicy.strAutoGenComment))
            {
                natpolicy.strAutoGenComment = natpolicy.strComment;
            }
            natpolicy.strAutoGenComment = natpolicy.strAutoGenComment + ";\n" + natStatic.Comment;
            // Reference comparison: true only when a clone was made, so the in-place edit of
            // fwRule is never added to listNatPolicy.
            if (natpolicy != fwRule)
            {
                InsertNatPolicy(package, fwRule.strOrigName, natpolicy, natBase);
            }
            

            return true;
        }

        /// <summary>
        /// Forward runs first and returns true whenever its gates pass, so the inverse path runs
        /// only when the forward gates fail and a mapped range exists. The same list is returned on
        /// every path.
        /// </summary>
        public List<PolicyOrg> ApplyHostNatByRuleSet(string package)
        {
            bool ret = CheckAndApplyForwardStaticNat(package);
            if (ret)
            {
                return listNatPolicy;
            }

            ret = !string.IsNullOrEmpty(MappedAddrRange) && CheckAndApplyInverseStaticNat(package);
            if (ret)
            {
                return listNatPolicy;
            }
            return listNatPolicy;
        }

       
    }
}
