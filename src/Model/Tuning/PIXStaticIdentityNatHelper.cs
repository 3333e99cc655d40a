/*
 * Decides whether a static identity NAT entry touches a firewall rule's destination and, if so,
 * rewrites that rule's destination interface in place. CheckOverlap and ApplyDestination both go
 * through IdentityStaticNat_Policy_1_1, which runs CheckDestinationOverlap. That check tests, in
 * order, the source interface, whether the two NAT interfaces differ, the destination address and
 * then the service. The inherited natStatic, fwRule and natBase supply the NAT entry, the rule and
 * the lookup tables. natMergeDepth, read once in the constructor, lets CheckOverlap stop early
 * when merging is switched off.
 */
using System;
using System.Collections.Generic;
using DalneTec.Utils;

namespace DalneTec.Model.Tuning
{
    public class PIXStaticIdentityNatHelper : PIXStaticNatHelper
    {
        public PIXStaticIdentityNatHelper(CiscoPIXStaticNat nat, PolicyOrg policy, NATTuningBase Base)
            :base(nat, policy, Base)
        {
            // The merge depth comes from the shared per-type table entry for static NAT;
            // CheckOverlap returns false at once when it is Off.
            natMergeDepth = natBase.PIXNatMergeDepth[CiscoPIXNATType.StaticNat];
        }
        #region Check Overlap

        /// <summary>
        /// Returns true only when every step passes in order: the rule's source interface matches
        /// the NAT's mapped interface, the NAT's two interfaces differ, and both the mapped address
        /// and a service built from the NAT overlap the rule's first destination address and first
        /// service.
        /// </summary>
        public bool CheckDestinationOverlap()
        {
            // Identity NAT does not change the Src IP
            // Check src interface match first
            bool rtnSrcIntf = natStatic.CheckSrcIntfMatch(fwRule, natStatic.MappedIF, natBase);
            if (!rtnSrcIntf)
            {
                return false;
            }
            // If pix interface is equal to destination interface, do not merge
            if (natStatic.MappedIF == natStatic.RealIF)
            {
                return false;
            }
            // Check Dst
            bool rtnDstIP = CheckNetworkAddrOverlap(natStatic.MappedAddr, fwRule.listDstAddr[0], natBase);
            if (rtnDstIP)
            {
                // The NAT side is expressed as a service range made of the NAT's protocol, any
                // source port, and a destination range of the single mapped port, so MappedPort
                // 443 gives 443-443.
                ServiceValueRange temp = new ServiceValueRange();
                temp.strType = natStatic.Protocol;
                temp.strSrcPortRange = "0-65536";
                temp.strDstPortRange = natStatic.MappedPort + "-" + natStatic.MappedPort;
                bool rtnService = CheckServiceOverlap(temp, fwRule.listService[0], natBase);
                if (rtnService)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// The NatAddr can be netmask format IP or address object
        /// The strPolicyAddr always adress object
        /// </summary>
        /// <param name="NatAddr"></param>
        /// <param name="strPolicyAddr"></param>
        /// <returns></returns>
        public bool CheckNetworkAddrOverlap(string NatAddr, string strPolicyAddr, NATTuningBase natBase)
        {
            // Builds one range for the NAT side and compares it with every range the policy
            // address resolves to; a positive result from CheckListRangeOverlap counts as overlap.
            try
            {

                string strIP = "";
                if (TuningUtil.IsIPAddress(NatAddr))//如果NatAddr是格式化为IP
                {
                    // A literal IP is widened to a range using the NAT's netmask.
                    strIP = TuningUtil.GetIPRange(NatAddr, natStatic.Netmask);
                }
                else
                {//NatAddr是地址对象
                    List<string> listRange = natBase._FWAddressCollections.GetRangeFormatAddress(NatAddr);
                    if (listRange.Count > 0)
                    {
                        strIP = listRange[0];
                        string[] strRange = strIP.Split('-');
                        if (strRange.Length == 2)
                        {
                            if (strRange[0] == strRange[1])
                            {
                                strIP = TuningUtil.GetIPRange(strRange[0], natStatic.Netmask);
                            }
                        }
                    }
                }

                // listSrc always holds exactly one entry, so only an empty listDst can skip the
                // comparison.
                List<string> listSrc = new List<string>();
                listSrc.Add(strIP);
                List<string> listDst = natBase._FWAddressCollections.GetRangeFormatAddress(strPolicyAddr);
                if (listSrc.Count > 0 && listDst.Count > 0)
                {
                    int overlapType = TuningUtil.CheckListRangeOverlap(listSrc, listDst, true);
                    if (overlapType > 0)
                    {
                        return true;
                    }
                }
                return false;
            }
            catch (Exception e)
            {
                // Failures are logged through the current converter logger and then rethrown to
                // the caller.
                ConverterManager.Instance.CurrentLogger.Error("Exception: " + e.Message);
                throw e;
            }
        }

        #region SUBNET NAT ACTION IMPLEMENTATION

        // Identity NAT [destination interface][destination ip]It's
        //                     [exist a static map][a static map overlap]It's
        private bool IdentityStaticNat_Policy_1_1()
        {
            // The destination overlap check is the only case that can make this policy match.
            bool rtnDestination = CheckDestinationOverlap();
            if (rtnDestination)
            {
                return true;
            }
            return false;
        }
        // This policy cannot not handled for now
        private bool IdentityStaticNat_Policy_1_2()
        {
            return false;
        }
        public override bool CheckOverlap()
        {
            if (natMergeDepth == NATMergeDepth.Off)
            {
                return false;
            }

            bool rtn = IdentityStaticNat_Policy_1_1();
            if(rtn)
            {
                return true;
            }

            rtn = IdentityStaticNat_Policy_1_2();
            if(rtn)
            {
                return true;
            }
            return false;
        }

        #region APPLY IDENTITY NAT

        public bool ApplyDestination(string package)
        {
            bool rtn = IdentityStaticNat_Policy_1_1();
            if(rtn)
            {
                // Interfaces are rewritten only when the rule has exactly one destination address;
                // otherwise the match is still reported but fwRule is left unchanged.
                if (fwRule.listDstAddr.Count == 1)
                {
                    // The rule itself is modified, not a clone. Its destination interfaces are
                    // replaced by the NAT's real interface, translated through PIXNatIF to its
                    // MappedName when an entry exists and used verbatim otherwise.
                    fwRule.listDstIntf.Clear();
                    if (natBase.PIXNatIF.ContainsKey(natStatic.RealIF))
                    {
                        fwRule.listDstIntf.Add(natBase.PIXNatIF[natStatic.RealIF].MappedName);
                    }
                    else
                    {
                        fwRule.listDstIntf.Add(natStatic.RealIF);
                    }
                }
            }
            return rtn;
        }

        public List<PolicyOrg> ApplyIdentityNatByRuleSet(string package)
        {
            // The effect of this method is the in-place change to fwRule; the returned list is
            // empty whether or not a match was applied.
            bool rtn = ApplyDestination(package);
            if (rtn)
            {
                return new List<PolicyOrg>();
            }
            return new List<PolicyOrg>();
        }
        #endregion
        #endregion
        #endregion //Check Overlap
    }
}
