/*
 * Provides the matching helpers used to fold ASA dynamic NAT rules into firewall policies:
 * interface comparison through the NAT-interface map held by NATTuningCiscoASA, address overlap
 * tests between a NAT real address and a policy address, and generation of the address, service
 * and IP pool objects that express an overlap. The class adds no fields of its own; every method
 * works through the NATTuningBase argument. That argument supplies the address collection, the
 * interface map and the Insert* registries. Generated objects are therefore accumulated in
 * natBase, and each method returns only their names. The two policy-generation overrides return
 * empty lists.
 */
using DevComponents.DotNetBar;
using DalneTec.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DalneTec.Model.Tuning
{
    /// <summary>
    /// The interface methods cast natBase to NATTuningCiscoASA to reach ASANatIF, so they expect an
    /// ASA tuning object to be passed in.
    /// </summary>
    [Serializable]
    public class ASANAT : BaseNAT
    {
        public ASANAT()
            : base()
        {
        }

        /// <summary>
        /// Returns a new empty list whatever the arguments, so no policies are generated by this
        /// type.
        /// </summary>
        public override List<PolicyOrg> GetNatGenPolicy(string package, string policyName, NATTuningBase natBase)
        {
            var list = new List<PolicyOrg>();
            return list;
        }

        /// <summary>
        /// Likewise returns an empty summary list for every call.
        /// </summary>
        public override List<NATMergeSummary> GetNatMergeSummary(string package, string policyName, NATTuningBase natBase)
        {
            var list = new List<NATMergeSummary>();
            return list;
        }

        #region Interface match

        // check if a dynamic NAT's src intf match the src intf of candidate firewall policy
        public bool CheckSrcIntfMatch(PolicyOrg policy, string strFromIntf, NATTuningBase natBase)
        {
            // Only firewall or VPN policies are candidates; any other policy gives false without
            // the interface map being read.
            if (natBase.IsFirewallPolicy(policy.strOriginal) || natBase.IsVPNPolicy(policy.strOriginal))
            {
                Dictionary<string, ASANatIF> asaNatIF = (natBase as NATTuningCiscoASA).ASANatIF;
                // Falls back to "any" when the map is null or lacks the interface, so an unmapped
                // NAT interface matches every candidate policy. For example, "inside" mapped to
                // "port2" matches a policy whose first source interface is "port2" but not one on
                // "port3".
                string asaNatZone = "any";
                if (asaNatIF != null && asaNatIF.ContainsKey(strFromIntf))
                {
                    asaNatZone = asaNatIF[strFromIntf].MappedName;
                }
                // Only the first source interface is compared, and unlike the destination check a
                // policy source of "any" does not count as a match unless the NAT zone is also
                // "any".
                bool bSrcIntfMatch = (asaNatZone.Equals("any") || policy.listSrcIntf[0].Equals(asaNatZone)
                    
                );
                return bSrcIntfMatch;
            }
            return false;
        }

        // check if a dynamic NAT's dst intf match the dst intf of candidate firewall policy
        public bool CheckDstIntfMatch(PolicyOrg policy, string strToIntf, NATTuningBase natBase)
        {
            if (natBase.IsFirewallPolicy(policy.strOriginal) || natBase.IsVPNPolicy(policy.strOriginal))
            {
                Dictionary<string, ASANatIF> asaNatIF = (natBase as NATTuningCiscoASA).ASANatIF;
                string asaNatZone = "any";
                if (asaNatIF != null && asaNatIF.ContainsKey(strToIntf))
                {
                    asaNatZone = asaNatIF[strToIntf].MappedName;
                }
                // The destination side is looser than the source side: a policy whose first
                // destination interface is "any" matches any NAT zone.
                bool bDstIntfMatch = (asaNatZone.Equals("any") || policy.listDstIntf[0].Equals("any") || policy.listDstIntf[0].Equals(asaNatZone)
                    
                );
                return bDstIntfMatch;
            }
            return false;
        }

        // Enhance firewall policy's src/dst intf based on Dynamic NAT's src/dst intf (could either be ANY or matching with existing src/dst intf)
        public void MergeInterface(PolicyOrg natpolicy, string strFromIntf, string strToIntf, NATTuningBase natBase)
        {
            // The first interface entry is replaced by the mapped name, or by "any" when the name
            // is not in the map. Distinct then drops the duplicate this can create: [port1, port2]
            // with the NAT source mapped to port2 becomes [port2, port2] and then [port2]. A null
            // map, or a NAT side of "any", leaves that list untouched.
            Dictionary<string, ASANatIF> asaNatIF = (natBase as NATTuningCiscoASA).ASANatIF;
            if (asaNatIF != null)
            {
                if (strFromIntf != "any")
                {
                    natpolicy.listSrcIntf[0] = asaNatIF.ContainsKey(strFromIntf) ? asaNatIF[strFromIntf].MappedName : "any";
                    natpolicy.listSrcIntf = natpolicy.listSrcIntf.Distinct().ToList();
                }

                if (strToIntf != "any")
                {
                    natpolicy.listDstIntf[0] = asaNatIF.ContainsKey(strToIntf) ? asaNatIF[strToIntf].MappedName : "any";
                    natpolicy.listDstIntf = natpolicy.listDstIntf.Distinct().ToList();
                }
            }
        }
        #endregion

        #region Address match

        /// <summary>
        /// Exact overlap means both names resolve to equal range lists according to
        /// TuningUtil.ListEqual, not merely that one contains the other.
        /// </summary>
        public bool CheckRealAddrExactOverlap(string strRealAddr, string strPolicyAddr, NATTuningBase natBase)
        {
            /*
             * 1. None of the input params should be empty
             * 2. Real address could not be "any"
             * 3. Policy address should not be "all"
             * 4. If policy address and real address are exactly the same, return true
             * 5. Compare range value
             * 6. Return compare result
             */

            try
            {
                if (string.IsNullOrEmpty(strRealAddr) || string.IsNullOrEmpty(strPolicyAddr))
                {
                    return false;
                }

                // The wildcards are rejected outright, so a real address of "any" or a policy
                // address of "all" never counts as an exact match.
                if (strRealAddr == "any" || strPolicyAddr == "all")
                {
                    return false;
                }

                if (strPolicyAddr == strRealAddr)
                {
                    return true;
                }

                // Resolving both names to range strings lets two differently named objects that
                // cover the same addresses compare equal.
                List<string> listRealAddrRange = natBase._FWAddressCollections.GetRangeFormatAddress(strRealAddr);
                List<string> listPolicyAddrRange = natBase._FWAddressCollections.GetRangeFormatAddress(strPolicyAddr);

                if (TuningUtil.ListEqual(listRealAddrRange, listPolicyAddrRange))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                // The exception is logged and then rethrown, so callers still see the failure.
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + e.Message);
                throw e;
            }
        }

        public bool CheckRealAddrOverlap(string strRealAddr, string strPolicyAddr, bool bStrictMatch, NATTuningBase natBase)
        {
            /*
             * 1. If RestrictedAddressMatch is true, perform exact match
             * 2. If real address is empty or "any", return true
             * 3. If policy address is empty, return false
             * 4. If policy address is "all"
             *      1) bStrictMatch is false, return true
             *      2) bStrictMatch is true, verify
             * 5. If policy address is not empty, verify
             * 6. In another, return false.
             */
            try
            {
                // When the job's RestrictedAddressMatch flag is set, bStrictMatch is ignored. A
                // policy address of "all" is refused, and only exact range equality counts.
                if (ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch)
                {
                    if (strPolicyAddr == "all")
                    {
                        return false;
                    }

                    return CheckRealAddrExactOverlap(strRealAddr, strPolicyAddr, natBase);
                }

                // An empty or "any" real address matches any policy address, including an empty
                // one.
                if (string.IsNullOrEmpty(strRealAddr) || strRealAddr.Equals("any"))
                {
                    return true;
                }

                if (!string.IsNullOrEmpty(strPolicyAddr))
                {
                    if (strPolicyAddr.Equals(strRealAddr))
                    {
                        return true;
                    }

                    if (strPolicyAddr.Equals("all"))
                    {
                        if (!bStrictMatch) 
                        { 
                            return true; 
                        }
                        else
                        {
                            List<string> listRealAddrRange = natBase._FWAddressCollections.GetRangeFormatAddress(strRealAddr);
                            if (listRealAddrRange.Contains("0.0.0.0-255.255.255.255"))
                            {
                                return true;
                            }
                        }
                    }
                    else
                    {
                        // Otherwise containment is decided by natBase.CheckAddressContent, with
                        // the real address passed first and the policy address second.
                        if (natBase.CheckAddressContent(strRealAddr, strPolicyAddr))
                        {
                            return true;
                        }
                    }
                }

                // Reached for an empty policy address, or when none of the checks above succeeded.
                return false;
            }
            catch (Exception e)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + e.Message);
                throw e;
            }
        }

        /// <summary>
        /// Works on object names rather than ranges. When neither shortcut applies, both addresses
        /// are flattened into member names, and the result is the names they share according to
        /// TuningUtil.GetListNameOverlap.
        /// </summary>
        public List<string> GetOverlapAddressName(string strPolicyAddr, string strNatAddr, NATTuningBase natBase)
        {
            /*
             * 1. If policy address is "all" or equals to NAT address, return natAddress
             * 2. If NAT address is "any", return policy address
             * 3. In another case, get matching interval list
             */
            if (strPolicyAddr == "all" || strPolicyAddr == strNatAddr)
            {
                // A policy of "all", or one identical to the NAT address, narrows to the NAT
                // address itself.
                return new List<string> { strNatAddr };
            }
            else if (strNatAddr == "any")
            {
                return new List<string> { strPolicyAddr };
            }

            else
            {
                List<string> listPolicyAddrRangeName = natBase._FWAddressCollections.FlatAddress(strPolicyAddr);
                List<string> listNatAddrRangeName = natBase._FWAddressCollections.FlatAddress(strNatAddr);
                return TuningUtil.GetListNameOverlap(listPolicyAddrRangeName, listNatAddrRangeName);
            }
        }

        public List<string> GetOverlapAddressRange(string strPolicyAddr, string strNatAddr, NATTuningBase natBase)
        {
            // Both sides are resolved to range strings. If either resolves to no ranges, the empty
            // listOverlap is returned.
            List<string> listNatObjRange = natBase._FWAddressCollections.GetRangeFormatAddress(strNatAddr);
            List<string> listPolicyObjRange = natBase._FWAddressCollections.GetRangeFormatAddress(strPolicyAddr);
            List<string> listOverlap = new List<string>();
            if (listNatObjRange.Count > 0 && listPolicyObjRange.Count > 0)
            {
                List<string> listMatchRange;
                listMatchRange = TuningUtil.GetListRangeOverlap(listNatObjRange, listPolicyObjRange, true);
                // If subtracting the matched ranges from the NAT ranges leaves nothing, the NAT
                // object's name is reused instead of building new objects. The NAT side is tested
                // first, so it wins when both sides are fully matched.
                if (TuningUtil.ListSubtract(listNatObjRange, listMatchRange).Count == 0)
                {
                    listOverlap.Add(strNatAddr);
                    return listOverlap;
                }
                else if (TuningUtil.ListSubtract(listPolicyObjRange, listMatchRange).Count == 0)
                {
                    listOverlap.Add(strPolicyAddr);
                    return listOverlap;
                }
                else
                {
                    // For a partial overlap, each matched range becomes its own generated host or
                    // range object, and the result lists one name per range.
                    string overlapAddrName;
                    foreach (var range in listMatchRange)
                    {
                        overlapAddrName = GenerateAddressFromRange(range, natBase);
                        listOverlap.Add(overlapAddrName);
                    }
                }
            }
            return listOverlap;
        }

        public string GenerateAddressFromRange(string strRange, NATTuningBase natBase)
        {
            //split range into two ip
            string[] ipArr = strRange.Split('-');
            // Input must be a single "start-end" string. Anything that does not split into exactly
            // two parts gives null, and nothing is registered.
            if (ipArr.Count() != 2)
            {
                return null;
            }
            // The full IPv4 span maps to the name "all" without registering any object.
            if (ipArr[0] == "0.0.0.0" && ipArr[1] == "255.255.255.255")
            {
                return "all";
            }
            //range start and end are the same: single host
            if (ipArr[0] == ipArr[1])
            {
                Address generateAddr = new Address();
                generateAddr.Name = "h-" + ipArr[0];
                generateAddr.IP = ipArr[0];
                generateAddr.Netmask = "255.255.255.255";
                natBase.InsertNatAddressIP(generateAddr.Name, generateAddr);
                return generateAddr.Name;
            }
            else
            {
                AddressRange generateRange = new AddressRange();
                generateRange.Name = "r-" + strRange;
                generateRange.IPStart = ipArr[0];
                generateRange.IPEnd = ipArr[1];
                natBase.InsertNatAddressRange(generateRange.Name, generateRange);
                return generateRange.Name;
            }
        }

        #endregion

        #region Service match

        // Generate overlap service according NAT TCP/UDP range(in NAT) and policy TCP/UDP range(in firewall policy, name format has been formatted as tcp/587,tcp/8800-8900,etc)
        public string GenerateServTCPUDPFromRange(ServiceValueRange Service, NATTuningBase natBase)
        {
            // Builds a TCP or UDP service from one port-range pair and registers it in natBase
            // under a name derived from the ports.
            try
            {
                ServiceTCPUDP serviceTCPUDP = new ServiceTCPUDP();
                string strSrcPort = Service.strSrcPortRange;
                string strDstPort = Service.strDstPortRange;

                // Single-port ranges such as "443-443" are shortened to "443", but only for the
                // name; the port fields keep the full range strings.
                if (!string.IsNullOrEmpty(Service.strSrcPortRange))
                {
                    string[] arrPort = Service.strSrcPortRange.Split('-');
                    if (arrPort.Count() == 2 && arrPort[0] == arrPort[1])
                    {
                        strSrcPort = arrPort[0];
                    }
                }
                if (!string.IsNullOrEmpty(Service.strDstPortRange))
                {
                    string[] arrPort = Service.strDstPortRange.Split('-');
                    if (arrPort.Count() == 2 && arrPort[0] == arrPort[1])
                    {
                        strDstPort = arrPort[0];
                    }
                }
                serviceTCPUDP.Type = Service.strType;
                // An empty, "0-65535" or "1-65535" source means any source port. In that case only
                // the destination range is used. Otherwise, an open destination produces
                // "0-65535:src", and the general case produces "dst:src". For example, source
                // "1024-1024" with destination "80-80" gives the name "TCP-SRC-1024-DST-80" and
                // the port string "80-80:1024-1024".
                if (Service.strType.Equals("tcp"))
                {
                    if (string.IsNullOrEmpty(Service.strSrcPortRange) || Service.strSrcPortRange == "0-65535" || Service.strSrcPortRange == "1-65535")
                    {
                        serviceTCPUDP.Name = "TCP-" + strDstPort;
                        serviceTCPUDP.TCPPort = Service.strDstPortRange;
                    }
                    else if (string.IsNullOrEmpty(Service.strDstPortRange) || Service.strDstPortRange == "0-65535" || Service.strDstPortRange == "1-65535")
                    {
                        serviceTCPUDP.Name = "TCP-SRC-" + strSrcPort;
                        serviceTCPUDP.TCPPort = "0-65535:" + Service.strSrcPortRange;
                    }
                    else
                    {
                        serviceTCPUDP.Name = "TCP-SRC-" + strSrcPort + "-DST-" + strDstPort;
                        serviceTCPUDP.TCPPort = Service.strDstPortRange + ":" + Service.strSrcPortRange;
                    }
                }
                else if (Service.strType.Equals("udp"))
                {
                    if (string.IsNullOrEmpty(Service.strSrcPortRange) || Service.strSrcPortRange == "0-65535" || Service.strSrcPortRange == "1-65535")
                    {
                        serviceTCPUDP.Name = "UDP-" + strDstPort;
                        serviceTCPUDP.UDPPort = Service.strDstPortRange;
                    }
                    else if (string.IsNullOrEmpty(Service.strDstPortRange) || Service.strDstPortRange == "0-65535" || Service.strDstPortRange == "1-65535")
                    {
                        serviceTCPUDP.Name = "UDP-SRC-" + strSrcPort;
                        serviceTCPUDP.UDPPort = "0-65535:" + Service.strSrcPortRange;
                    }
                    else
                    {
                        serviceTCPUDP.Name = "UDP-SRC-" + strSrcPort + "-DST-" + strDstPort;
                        serviceTCPUDP.UDPPort = Service.strDstPortRange + ":" + Service.strSrcPortRange;
                    }
                }
                // For types other than tcp or udp the name stays unset, so nothing is registered
                // and the method returns that unset name.
                if (!string.IsNullOrEmpty(serviceTCPUDP.Name))
                {
                    natBase.InsertNatServiceTCPUDP(serviceTCPUDP.Name, serviceTCPUDP);
                }
                return serviceTCPUDP.Name;
            }
            catch (Exception e)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception: " + e.Message);
                throw e;
            }
        }

        // Generate an overload IPPool config for each mapped address range
        public List<string> GenerateIPPool(List<string> listMappedAddrRange, NATTuningBase natBase)
        {
            var listIPPool = new List<string>();
            string[] strIP;
            IPPool ippool;
            foreach (var strAddrRange in listMappedAddrRange)
            {
                strIP = strAddrRange.Split('-');
                ippool = new IPPool();
                ippool.Type = "overload";
                if (strIP[0].Equals(strIP[1]))
                {
                    ippool.Name = "ippool-" + strIP[0];
                }
                else
                {
                    ippool.Name = "ippool-" + strAddrRange;
                }
                ippool.StartIP = strIP[0];
                ippool.EndIP = strIP[1];
                natBase.InsertNatIPPool(ippool.Name, ippool);
                // Names are returned in input order, so the caller can pair each pool with its
                // mapped range.
                listIPPool.Add(ippool.Name);
            }
            return listIPPool;
        }
        #endregion

    }


}
