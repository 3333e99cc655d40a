/*
 * Decides whether a Junos destination NAT entry applies to a firewall policy and, if it does,
 * builds a NAT version of that policy. CheckOverlap chooses which match tests run from the merge
 * depth read in the constructor. ApplyNatByRuleSet tries ApplyDestination_1_1 and then
 * ApplyDestination_1_2. Each of those re-runs its own test, clones fwRule, narrows the sources
 * through CalculateAddress, points the destination at the central VIP when there is one, and
 * passes the clone to InsertNatPolicy. Address helpers turn raw IPs, prefixes, ranges and pool
 * entries into named address objects and register them on natBase, so a match test can add objects
 * to natBase as a side effect. Destination and service checks find the NAT pool by logical system
 * and then by pool name.
 */
using System;
using System.Collections.Generic;

using DalneTec.Utils;

namespace DalneTec.Model.Tuning
{
    public class JOSDestinationNatNetworkHelper : JOSDestinationNatHelper 
    {
        /// <summary>
        /// The merge depth for destination NAT is read once, here, and stays fixed for the helper's
        /// life. CheckOverlap compares it against Off, Name and Content on every call.
        /// </summary>
        public JOSDestinationNatNetworkHelper(JunosDestinationNat nat, PolicyOrg policy, NATTuningBase Base)
            :base(nat, policy, Base)
        {
            natMergeDepth = natBase.JOSNatMergeDepth[JunOSNATType.DestinationNat];
        }
        /// <summary>
        /// Name-level test. Each stage returns false as soon as it fails, so later checks don't
        /// run. The stages are: the interface check; the source match; a NAT destination paired
        /// with a policy destination of "all"; and, only when the entry lists protocols, a service
        /// overlap.
        /// </summary>
        private bool NetworkDestinationNat_Policy_1_1()
        {
            if (!CheckFromInterface())
            {
                return false;
            }

            bool bFlag1 = false;
            // A null SrcAddr means the NAT entry puts no limit on sources, so any policy source
            // passes. Otherwise the checks run cheapest first: the "all" keyword, then exact list
            // equality, then CheckSrcAddrOverlap, which may register address objects on natBase.
            if (natDestination.SrcAddr != null)
            {
                if (fwRule.listSrcAddr.Contains("all"))
                {
                    bFlag1 = true;
                }
                else if (TuningUtil.ListEqual(fwRule.listSrcAddr, natDestination.SrcAddr))
                {
                    bFlag1 = true;
                }
                else if (CheckSrcAddrOverlap())
                {
                    bFlag1 = true;
                }
            }
            else
            {
                bFlag1 = true;
            }

            if (!bFlag1)
            {
                return false;
            }

            bool bFlag2 = false;
            // This test accepts only a policy destination that includes "all". A NAT entry with a
            // null DstAddr fails it even then. Policies with narrower destinations are left to
            // NetworkDestinationNat_Policy_1_2.
            if (natDestination.DstAddr != null && fwRule.listDstAddr.Contains("all"))
            {
                bFlag2 = true;
            }

            if (!bFlag2)
            {
                return false;
            }

            bool bFlag3 = true;
            // When the entry names no protocol, the service is not compared and this stage passes.
            if (natDestination.Protocol != null && natDestination.Protocol.Count > 0)
            {
                bFlag3 = CheckServiceOverlap();
            }

            if (!bFlag3)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Content-level test. CheckOverlap runs it only at Content depth. Interface and source
        /// rules match NetworkDestinationNat_Policy_1_1, but the destination stage checks whether
        /// the translated pool address lies within the policy destinations. CheckDstAddrOverlap
        /// returns false for a destination of "all", and 1_1 needs one. So when DstAddr is set, the
        /// two tests accept different policies on the destination stage.
        /// </summary>
        private bool NetworkDestinationNat_Policy_1_2()
        {
            if (!CheckFromInterface())
            {
                return false;
            }

            bool bFlag1 = false;
            if (natDestination.SrcAddr != null)
            {
                if (fwRule.listSrcAddr.Contains("all"))
                {
                    bFlag1 = true;
                }
                else if (TuningUtil.ListEqual(fwRule.listSrcAddr, natDestination.SrcAddr))
                {
                    bFlag1 = true;
                }
                else if (CheckSrcAddrOverlap())
                {
                    bFlag1 = true;
                }
            }
            else
            {
                bFlag1 = true;
            }

            if (!bFlag1)
            {
                return false;
            }

            bool bFlag2 = false;
            // The DstAddr values are never compared. They only have to be non-null; the pool
            // address found through TransDstAddr is what gets checked.
            if (natDestination.DstAddr != null)
            {
                bFlag2 = CheckDstAddrOverlap();
            }

            if (!bFlag2)
            {
                return false;
            }

            bool bFlag3 = true;
            if (natDestination.Protocol != null && natDestination.Protocol.Count > 0)
            {
                bFlag3 = CheckServiceOverlap();
            }

            if (!bFlag3)
            {
                return false;
            }

            return true;
        }

        public string GenerateAddressIP(string strAddr)
        {
            string[] arrAddr = strAddr.Split(new char[1] {'/'});
            if (arrAddr.Length == 1)
            {
                if (string.IsNullOrEmpty(strAddr) == false && TuningUtil.IsIPAddress(strAddr))
                {
                    Address addr = new Address();
                    addr.Name = "h-" + strAddr;
                    addr.Netmask = "255.255.255.255";
                    addr.IP = strAddr;
                    natBase.InsertNatAddressIP(addr.Name, addr);

                    return addr.Name;
                }
            }
            else if (arrAddr.Length == 2)
            {
                int iLen = Convert.ToInt32(arrAddr[1]);
                if (TuningUtil.IsIPAddress(arrAddr[0]) && iLen >= 0 && iLen <= 32)
                {
                    if (iLen == 32)
                    {
                        Address addr = new Address();
                        addr.Name = "h-" + arrAddr[0];
                        addr.IP = arrAddr[0];
                        addr.Netmask = "255.255.255.255";
                        natBase.InsertNatAddressIP(addr.Name, addr);
                        return addr.Name;
                    }
                    else if (iLen == 0 && arrAddr[0].Equals("0.0.0.0"))
                    {
                        return "all";
                    }
                    else
                    {
                        Address addr = new Address();
                        addr.Name = "n-" + arrAddr[0] + "_" + Convert.ToString(iLen);
                        addr.IP = arrAddr[0];
                        addr.Netmask = TuningUtil.LenToMask(iLen);
                        natBase.InsertNatAddressIP(addr.Name, addr);
                        return addr.Name;
                    }
                }
            }

            return "";
        }

        /// <summary>
        /// Converts each entry with GenerateAddressIP in order and drops any that yield "".
        /// Duplicates are kept. Null or empty input gives an empty list, never null, so callers can
        /// call Contains on the result without a check.
        /// </summary>
        public List<string> GenerateAddressIPList(List<string> Addr)
        {
            List<string> listAddr = new List<string>();
            if (Addr != null && Addr.Count > 0)
            {
                foreach (string strAddr in Addr)
                {
                    string strAddrObj = GenerateAddressIP(strAddr);
                    if (string.IsNullOrEmpty(strAddrObj) == false)
                    {
                        listAddr.Add(strAddrObj);
                    }
                }
            }
            return listAddr;
        }

        public bool CheckSrcAddrOverlap()
        {
            try
            {
                List<string> listSrcAddr = new List<string>();
                // SrcAddrType decides how SrcAddr is read: raw IPs or prefixes are turned into
                // address objects, while "address book" and "source-address-name" entries are used
                // as the names they already are.
                if (natDestination.SrcAddrType.Equals("ip")
                   || natDestination.SrcAddrType.Equals("source-address"))
                {
                    listSrcAddr = GenerateAddressIPList(natDestination.SrcAddr);
                }
                else if (natDestination.SrcAddrType.Equals("address book") || natDestination.SrcAddrType.Equals("source-address-name"))
                {
                    listSrcAddr = natDestination.SrcAddr;
                }
                else
                {
                    //not setting src address and src zone , check global pool.
                    if (string.IsNullOrEmpty(natDestination.SrcAddrType))
                    {
                        return true;
                    }
                }

                if (listSrcAddr.Contains("all"))
                {
                    return true;
                }

                foreach (string strAddr in listSrcAddr)
                {
                    if (CheckAddressName(strAddr, fwRule.listSrcAddr))
                    {
                        return true;
                    }

                    if (CheckAddressContent(strAddr, fwRule.listSrcAddr))
                    {
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Junos Source Nat Policy Check Failed: " + ex.Message);
                throw ex;
            }
            return false;
        }

        public string GenerateAddressRange(string strRange)
        {
            string strAddrObj = "";

            string[] arrRange = strRange.Split(new char[] { '-' });
            if (arrRange.Length == 2)
            {
                if (arrRange[0] == arrRange[1])
                {
                    Address addr = new Address();
                    addr.Name = "h-" + arrRange[0];
                    addr.IP = arrRange[0];
                    addr.Netmask = "255.255.255.255";
                    natBase.InsertNatAddressIP(addr.Name, addr);
                    strAddrObj = addr.Name;
                }
                else
                {
                    AddressRange range = new AddressRange();
                    range.Name = "range-" + strRange;
                    range.IPStart = arrRange[0];
                    range.IPEnd = arrRange[1];
                    natBase.InsertNatAddressRange(range.Name, range);
                    strAddrObj = range.Name;
                }
            }
            return strAddrObj;
        }

        /// <summary>
        /// Finds the pool named by TransDstAddr inside the entry's logical system and turns its
        /// address into an object name. "port" pools and pools with no type pass FromIP to
        /// GenerateAddressIP, so FromIP may also be a prefix. "to" pools pass "FromIP-ToIP" to
        /// GenerateAddressRange. A missing logical system, pool or address, or any other ToType,
        /// gives "".
        /// </summary>
        private string ConvertJOSNatPoolToAddress()
        {
            NATTuningJunOS natBaseJOS = natBase;
            if (natBaseJOS.JOSDstNatPool.ContainsKey(natDestination.LogicalSystem)
            && natBaseJOS.JOSDstNatPool[natDestination.LogicalSystem].ContainsKey(natDestination.TransDstAddr))
            {
                JOSDstNatPool pool = natBaseJOS.JOSDstNatPool[natDestination.LogicalSystem][natDestination.TransDstAddr];

                if (pool.ToType == "port")
                {
                    if (!string.IsNullOrEmpty(pool.FromIP))
                    {
                        return GenerateAddressIP(pool.FromIP);
                    }
                }
                else if (pool.ToType == "to")
                {
                    if (!string.IsNullOrEmpty(pool.FromIP) && !string.IsNullOrEmpty(pool.ToIP))
                    {
                        string strRange = pool.FromIP + "-" + pool.ToIP;
                        return GenerateAddressRange(strRange);
                    }
                }
                else
                {
                    //no to , no port
                    if (string.IsNullOrEmpty(pool.ToType) && !string.IsNullOrEmpty(pool.FromIP))
                    {
                        return GenerateAddressIP(pool.FromIP);
                    }
                }
            }
            return "";
        }

        /// <summary>
        /// Returns whether the translated pool address lies within the policy destinations, using
        /// CheckAddressContent. It returns false in each of these cases: the policy destination
        /// includes "all", translation is "off", the translation type is not "pool", the pool name
        /// is empty, or the pool can't be turned into an address.
        /// </summary>
        public bool CheckDstAddrOverlap()
        {
            try
            {
                if (fwRule.listDstAddr.Contains("all"))
                {
                    return false;
                }

                if (natDestination.TransDstAddrType == "off")
                {
                    ConverterManager.Instance.CurrentLogger.Debug("No pool defined for destination nat entry " + natDestination.nIndex);
                    return false;
                }

                if (natDestination.TransDstAddrType == "pool")
                {
                    if (!string.IsNullOrEmpty(natDestination.TransDstAddr))
                    {
                        string strPoolAddr = ConvertJOSNatPoolToAddress();
                        if (!string.IsNullOrEmpty(strPoolAddr))
                        {
                            return CheckAddressContent(strPoolAddr, fwRule.listDstAddr);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Junos Source Nat Policy Check Failed: " + ex.Message);
                throw ex;
            }
            return false;
        }

        /// <summary>
        /// Only pools of type "port" with a Port set are compared with the policy's services. The
        /// translated port becomes a one-port destination range with any source port. For example,
        /// Port "8080" with protocol tcp gives type tcp, destination "8080-8080", source "0-65535".
        /// Pools with no type match any service. "to" pools, "off" or non-pool translation, and
        /// failed pool lookups all return false.
        /// </summary>
        public bool CheckServiceOverlap()
        {
            try
            {
                if (natDestination.TransDstAddrType == "off")
                {
                    ConverterManager.Instance.CurrentLogger.Debug("No service defined for destination nat entry " + natDestination.nIndex);
                    return false;
                }

                if (natDestination.TransDstAddrType == "pool")
                {
                    if (!string.IsNullOrEmpty(natDestination.TransDstAddr))
                    {
                        NATTuningJunOS natBaseJOS = natBase;
                        if (natBaseJOS.JOSDstNatPool.ContainsKey(natDestination.LogicalSystem)
                            && natBaseJOS.JOSDstNatPool[natDestination.LogicalSystem].ContainsKey(natDestination.TransDstAddr))
                        {
                            JOSDstNatPool pool = natBaseJOS.JOSDstNatPool[natDestination.LogicalSystem][natDestination.TransDstAddr];
                            if (pool.ToType == "port")
                            {
                                if (!string.IsNullOrEmpty(pool.Port))
                                {
                                    List<ServiceValueRange> listSvcNat = new List<ServiceValueRange>();
                                    // A protocol list that names neither tcp nor udp builds no NAT
                                    // ranges, so the count check further down fails and the result
                                    // is false.
                                    if (natDestination.Protocol != null && natDestination.Protocol.Count > 0)
                                    {
                                        // When both "tcp" and "udp" are listed, a range is built
                                        // for each protocol.
                                        if (natDestination.Protocol.Contains("tcp"))
                                        {
                                            ServiceValueRange rangeTCP = new ServiceValueRange();
                                            rangeTCP.strDstPortRange = pool.Port + "-" + pool.Port;
                                            rangeTCP.strSrcPortRange = "0-65535";
                                            rangeTCP.strType = "tcp";
                                            listSvcNat.Add(rangeTCP);
                                        }
                                        if (natDestination.Protocol.Contains("udp"))
                                        {
                                            ServiceValueRange rangeUDP = new ServiceValueRange();
                                            rangeUDP.strDstPortRange = pool.Port + "-" + pool.Port;
                                            rangeUDP.strSrcPortRange = "0-65535";
                                            rangeUDP.strType = "udp";
                                            listSvcNat.Add(rangeUDP);
                                        }
                                    }
                                    else
                                    {
                                        ServiceValueRange rangeTCP = new ServiceValueRange();
                                        rangeTCP.strDstPortRange = pool.Port + "-" + pool.Port;
                                        rangeTCP.strSrcPortRange = "0-65535";
                                        rangeTCP.strType = "tcp";
                                        listSvcNat.Add(rangeTCP);

                                        ServiceValueRange rangeUDP = new ServiceValueRange();
                                        rangeUDP.strDstPortRange = pool.Port + "-" + pool.Port;
                                        rangeUDP.strSrcPortRange = "0-65535";
                                        rangeUDP.strType = "udp";
                                        listSvcNat.Add(rangeUDP);
                                    }

                                    List<ServiceValueRange> listSvcPolicy = new List<ServiceValueRange>();
                                    // The ranges of every service on the policy are joined into
                                    // one list. A policy with no services leaves it empty, which
                                    // gives false below.
                                    foreach (string strSvcName in fwRule.listService)
                                    {
                                        listSvcPolicy.AddRange(natBase._FWServiceCollections.GetRangeFormatService(strSvcName));
                                    }

                                    if (listSvcNat.Count > 0 && listSvcPolicy.Count > 0)
                                    {
                                        // Any positive count from CheckListServiceOverlap counts
                                        // as an overlap.
                                        int match = TuningUtil.CheckListServiceOverlap(listSvcNat, listSvcPolicy);
                                        if (match > 0)
                                        {
                                            return true;
                                        }
                                    }

                                }
                            }
                            else
                            {
                                //"to" is empty , "port" is empty
                                if (string.IsNullOrEmpty(pool.ToType))
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + ex.Message);
                throw ex;
            }
            return false;
        }

        /// <summary>
        /// Decides whether this NAT entry affects the policy. Off depth never matches. When the
        /// current job has RestrictedAddressMatch set, a policy destination that includes "all" is
        /// rejected at once, which also means NetworkDestinationNat_Policy_1_1 can't pass. Name
        /// depth runs only the 1_1 test, Content depth runs 1_1 and then 1_2, and any other depth
        /// returns false.
        /// </summary>
        public override bool CheckOverlap()
        {
            try
            {
                if (natMergeDepth == NATMergeDepth.Off)
                {
                    return false;
                }

                bool restrictedAddrMatch = ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch;
                if (restrictedAddrMatch)
                {
                    if (fwRule.listDstAddr.Contains("all"))
                    {
                        return false;
                    }
                }

                bool bFlag = false;

                if (natMergeDepth == NATMergeDepth.Name || natMergeDepth == NATMergeDepth.Content)
                {
                    bFlag = NetworkDestinationNat_Policy_1_1();
                    if (bFlag)
                    {
                        return true;
                    }
                } 
                
                if (natMergeDepth == NATMergeDepth.Content)
                {
                    bFlag = NetworkDestinationNat_Policy_1_2();
                    if (bFlag)
                    {
                        return true;
                    }
                }
                
                return false;
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Expands the NAT address and each policy address into range strings, finds where they
        /// overlap, and decides whether one side wholly contains the other. When it returns true,
        /// bUseNatAddr is true if the NAT address lies inside the policy addresses and false if the
        /// policy addresses lie inside the NAT address. When it returns false, bUseNatAddr is left
        /// true. The NAT side is judged by its first range, natRange[0].
        /// </summary>
        public bool CheckAddressFullInclusive(string strAddr, List<string> listPolicyAddr, NATTuningBase natBase, out bool bUseNatAddr)
        {
            try
            {
                bUseNatAddr = true;
                List<string> natRange = natBase._FWAddressCollections.GetRangeFormatAddress(strAddr);

                List<string> polRange = new List<string>();
                foreach (string strPolAddr in listPolicyAddr)
                {
                    List<string> polInRange = natBase._FWAddressCollections.GetRangeFormatAddress(strPolAddr);
                    polRange.AddRange(polInRange);
                }
                List<string> listInclusive = TuningUtil.GetListRangeOverlap(natRange, polRange, true);

                if (listInclusive.Count == 0)
                {
                    return false;
                }

                // With a single overlap, two cases count as inclusion. If the overlap equals the
                // NAT range, the NAT address lies inside the policy. If there is only one policy
                // range and the overlap equals it, the policy lies inside the NAT address. For
                // example, a NAT /24 network and one policy host inside it overlap exactly in the
                // host's range, so bUseNatAddr becomes false.
                if (listInclusive.Count == 1)
                {
                    if (natRange[0] == listInclusive[0])
                    {
                        // nat address is entirely included by policy addresses , we can use nat address to build new policy
                        bUseNatAddr = true;
                        return true;
                    }
                    else if (polRange.Count == 1 && polRange[0] == listInclusive[0])
                    {
                        //all the policy address ranges are entirely included by nat address , we can use policy address range to build new policy
                        bUseNatAddr = false;
                        return true;
                    }
                }
                else if (listInclusive.Count > 1)
                {
                    //merge address range
                    List<string> listInclusiveMerge = TuningUtil.MergeListRangeOverlap(listInclusive);
                    if (listInclusiveMerge.Count > 0)
                    {
                        string strOverlap = "";
                        foreach (string r in listInclusiveMerge)
                        {
                            //if overlap of natObj and Merged range , it's inclusive 
                            strOverlap = TuningUtil.GetRangeOverlap(r, natRange[0], true);
                            if (natRange[0].Equals(strOverlap))
                            {
                                //nat address is included by policy addresses.
                                bUseNatAddr = true;
                                return true;
                            }
                        }
                    }

                    List<string> listPolAddrName = TuningUtil.GetListNameOverlap(polRange, listInclusive);
                    if (listPolAddrName.Count == polRange.Count)
                    {
                        //policy addresses are included by nat address
                        bUseNatAddr = false;
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + ex.Message);
                throw ex;
            }

            return false;
        }

        /// <summary>
        /// Returns true when any NAT range meets any policy range. It uses the same expansion as
        /// CheckAddressFullInclusive but skips the containment test. CalculateAddressContent calls
        /// it only after full inclusion has been ruled out.
        /// </summary>
        public bool CheckAddressPartialOverlap(string strAddr, List<string> listPolicyAddr, NATTuningBase natBase)
        {
            try
            {
                List<string> natRange = natBase._FWAddressCollections.GetRangeFormatAddress(strAddr);

                List<string> polRange = new List<string>();
                foreach (string polAddr in listPolicyAddr)
                {
                    polRange.AddRange(natBase._FWAddressCollections.GetRangeFormatAddress(polAddr));
                }

                List<string> listInclusive = TuningUtil.GetListRangeOverlap(natRange, polRange, true);
                if (listInclusive.Count == 0)
                {
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Builds the merged address list one NAT address at a time. Full inclusion adds either the
        /// NAT address or every policy address. Partial overlap adds one name for each overlapping
        /// range. No overlap adds nothing. Duplicates are not removed: if two NAT addresses each
        /// contain all the policy addresses, the policy list is appended twice.
        /// </summary>
        public List<string> CalculateAddressContent(List<string> listNatAddr, List<string> listPolicyAddr, NATTuningBase natBase)
        {
            try
            {
                List<string> listMergeAddr = new List<string>();
                foreach (string natAddr in listNatAddr)
                {
                    bool bAppendNatAddr = true;
                    if (CheckAddressFullInclusive(natAddr, listPolicyAddr, natBase, out bAppendNatAddr))
                    {
                        string strPolicy = string.Join(",", listPolicyAddr.ToArray());
                        ConverterManager.Instance.CurrentLogger.Debug("Detect address full inclusive between nat address " + natAddr + " and policy address " + strPolicy);

                        if (bAppendNatAddr)
                        {
                            // example :
                            //                    nat address , policy address
                            //pair A      =.       a            ,  a
                            //pair B      =.       b            ,  b0 b1 b2                                            
                            //pair C      =.       c0 c1 c2     ,  c                                            
                            //pair D      =.       d            ,  [d0, d0+d1] [d1,d1+d2] [d2, d2+d3]

                            listMergeAddr.Add(natAddr);

                        }
                        else
                        {
                            listMergeAddr.AddRange(listPolicyAddr);
                        }
                    }
                    else if (CheckAddressPartialOverlap(natAddr, listPolicyAddr, natBase))
                    {
                        string strPolicy = string.Join(",", listPolicyAddr.ToArray());
                        ConverterManager.Instance.CurrentLogger.Debug("Detect address partial overlap between nat address " + natAddr + " and policy address " + strPolicy);

                        List<string> natRange = natBase._FWAddressCollections.GetRangeFormatAddress(natAddr);

                        // dicPolRange maps each range back to the first policy address that
                        // produced it. An overlap equal to a whole policy range is then named by
                        // that policy address. Any other overlap is passed to
                        // GenerateAddressRange, which creates a host or range object for it.
                        Dictionary<string, string> dicPolRange = new Dictionary<string, string>();
                        List<string> polRange = new List<string>();
                        foreach (string polAddr in listPolicyAddr)
                        {
                            List<string> polInRange = natBase._FWAddressCollections.GetRangeFormatAddress(polAddr);
                            foreach (string range in polInRange)
                            {
                                if (!dicPolRange.ContainsKey(range))
                                {
                                    dicPolRange.Add(range, polAddr);
                                }
                                polRange.Add(range);
                            }
                        }
                        List<string> listOverlap = TuningUtil.GetListRangeOverlap(natRange, polRange, true);

                        if (listOverlap.Count > 0)
                        {
                            foreach (string strOverlap in listOverlap)
                            {
                                if (dicPolRange.ContainsKey(strOverlap))
                                {
                                    //if overlap range is included by policy address range , use policy address name
                                    listMergeAddr.Add(dicPolRange[strOverlap]);
                                }
                                else
                                {
                                    //else create new address range or host
                                    string strNew = GenerateAddressRange(strOverlap);
                                    listMergeAddr.Add(strNew);
                                }
                            }
                        }
                    }
                    else
                    {
                        // address above is no overlap to policy
                        string strPolicy = string.Join(",", listPolicyAddr.ToArray());
                        ConverterManager.Instance.CurrentLogger.Debug("Detect address no overlap between nat address " + natAddr + " and policy address " + strPolicy);
                    }
                }
                return listMergeAddr;
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Works out the addresses that both the NAT side and the policy side cover. The shortcut
        /// cases return the caller's own list objects: NAT "all" returns PolicyAddr, policy "all"
        /// returns NatAddr, and equal lists return PolicyAddr. Otherwise both sides are flattened
        /// into member names and the shared names are kept. If the shared names cover one side
        /// entirely, that side's original list is returned. Example: policy {grpA} with grpA =
        /// {h1,h2} and NAT {h1,h2,h3} share {h1,h2}, which is every policy name, so PolicyAddr is
        /// returned.
        /// </summary>
        public List<string> CalculateAddress(List<string> NatAddr, List<string> PolicyAddr)
        {
            try
            {
                if (NatAddr.Contains("all"))
                {
                    return PolicyAddr;
                }

                if (PolicyAddr.Contains("all"))
                {
                    return NatAddr;
                }

                if (TuningUtil.ListEqual(NatAddr, PolicyAddr))
                {
                    return PolicyAddr;
                }

                List<string> listPolicyAddrName = new List<string>();

                foreach (string policyAddr in PolicyAddr)
                {
                    // An entry that FlatAddress turns into an empty list adds nothing to either
                    // side.
                    List<string> listEachPolicyAddr = natBase._FWAddressCollections.FlatAddress(policyAddr);
                    if (listEachPolicyAddr.Count > 0)
                    {
                        listPolicyAddrName.AddRange(listEachPolicyAddr);
                    }
                }

                List<string> listNatAddrName = new List<string>();
                foreach (string natAddr in NatAddr)
                {
                    List<string> listEachNatAddr = natBase._FWAddressCollections.FlatAddress(natAddr);
                    if (listEachNatAddr.Count > 0)
                    {
                        listNatAddrName.AddRange(listEachNatAddr);
                    }
                }

                List<string> listMergeAddr = TuningUtil.GetListNameOverlap(listPolicyAddrName, listNatAddrName);
                if (listMergeAddr.Count > 0)
                {
                    if (listMergeAddr.Count == listPolicyAddrName.Count)
                    {
                        return PolicyAddr;
                    }
                    else if (listMergeAddr.Count == listNatAddrName.Count)
                    {
                        return NatAddr;
                    }
                    else
                    {
                        //the dstNatAddrName without dstAddr in policy
                        List<string> listDstNatAddrName = new List<string>();

                         //the dstAddr without dstNatAddrName in policy
                        List<string> listDstPolicyAddrName = new List<string>();

                        //build two lists separately above
                        foreach (string strDstNatAddr in listNatAddrName)
                        {
                            if (!listMergeAddr.Contains(strDstNatAddr))
                            {
                                listDstNatAddrName.Add(strDstNatAddr);
                            }
                        }

                        foreach (string strDstAddr in listPolicyAddrName)
                        {
                            if (!listMergeAddr.Contains(strDstAddr))
                            {
                                listDstPolicyAddrName.Add(strDstAddr);
                            }
                        }

                        //Begin Calculate two list
                        if (listDstNatAddrName.Count > 0 && listDstPolicyAddrName.Count > 0)
                        {
                            List<string> listCalcRes = CalculateAddressContent(listDstNatAddrName, listDstPolicyAddrName, natBase);
                            if (listCalcRes.Count > 0)
                            {
                                listMergeAddr.AddRange(listCalcRes);
                            }
                        }

                        return listMergeAddr;
                    }
                }
                else
                {
                    List<string> listCalcRes = CalculateAddressContent(listNatAddrName, listPolicyAddrName, natBase);
                    if (listCalcRes.Count > 0)
                    {
                        listMergeAddr.AddRange(listCalcRes);
                    }

                    return listMergeAddr;
                }
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Runs the name-level test again itself rather than relying on CheckOverlap. On a match it
        /// clones the policy, narrows the clone's sources to those the NAT entry also allows, sets
        /// the central VIP as the destination when one exists, marks the clone as destination NAT,
        /// and passes it to InsertNatPolicy with the package and the policy's original name.
        /// Returns whether the test matched.
        /// </summary>
        public bool ApplyDestination_1_1(string package)
        {
            bool flag = NetworkDestinationNat_Policy_1_1();
            if (flag)
            {
                PolicyOrg policynat = fwRule.Clone();
                //calculate policy nat src address  & dst address
                if (natDestination.SrcAddr != null && !policynat.listSrcAddr.Contains("all") && !TuningUtil.ListEqual(policynat.listSrcAddr, natDestination.SrcAddr))
                {
                    if (natDestination.SrcAddrType.Equals("source-address"))
                    {
                        List<string> listNatSrcAddr = GenerateAddressIPList(natDestination.SrcAddr);
                        policynat.listSrcAddr = CalculateAddress(listNatSrcAddr, policynat.listSrcAddr);
                    }
                    else if (natDestination.SrcAddrType.Equals("source-address-name"))
                    {
                        // A lone "any-ipv4" name is treated as unrestricted. "all" is appended to
                        // the clone's existing sources rather than replacing them.
                        if (natDestination.SrcAddr.Count == 1 && natDestination.SrcAddr[0] == "any-ipv4")
                        {
                            policynat.listSrcAddr.Add("all");
                        }
                        else
                        {
                            policynat.listSrcAddr = CalculateAddress(natDestination.SrcAddr, policynat.listSrcAddr);
                        }
                    }
                }

                // As in ApplyDestination_1_2, without a central VIP the cloned policy keeps its
                // original destinations.
                if (natDestination.CentralVIPItem != null)
                {
                    policynat.listDstAddr.Clear();
                    policynat.listDstAddr.Add(natDestination.CentralVIPItem.Name);
                }
                policynat.UpdateNATType(false, true, SNATType.Non);
                policynat.strAutoGenComment = fwRule.strComment + " applied by destination nat rule " + natDestination.RuleName;
                InsertNatPolicy(package, fwRule.strOrigName, policynat);
            }

            return flag;
        }

        /// <summary>
        /// Builds the NAT policy in the same way as ApplyDestination_1_1, but gated by the
        /// content-level test. It runs whatever natMergeDepth is set to.
        /// </summary>
        public bool ApplyDestination_1_2(string package)
        {
            bool flag = NetworkDestinationNat_Policy_1_2();
            if (flag)
            {
                PolicyOrg policynat = fwRule.Clone();
                //calculate policy nat src address  & dst address
                if (natDestination.SrcAddr != null && !policynat.listSrcAddr.Contains("all") && !TuningUtil.ListEqual(policynat.listSrcAddr, natDestination.SrcAddr))
                {
                    if (natDestination.SrcAddrType.Equals("source-address"))
                    {
                        List<string> listNatSrcAddr = GenerateAddressIPList(natDestination.SrcAddr);
                        policynat.listSrcAddr = CalculateAddress(listNatSrcAddr, policynat.listSrcAddr);
                    }
                    else if (natDestination.SrcAddrType.Equals("source-address-name"))
                    {
                        if (natDestination.SrcAddr.Count == 1 && natDestination.SrcAddr[0] == "any-ipv4")
                        {
                            policynat.listSrcAddr.Add("all");
                        }
                        else
                        {
                            policynat.listSrcAddr = CalculateAddress(natDestination.SrcAddr, policynat.listSrcAddr);
                        }
                    }
                }

                if (natDestination.CentralVIPItem != null)
                {
                    policynat.listDstAddr.Clear();
                    policynat.listDstAddr.Add(natDestination.CentralVIPItem.Name);
                }

                policynat.UpdateNATType(false, true, SNATType.Non);
                policynat.strAutoGenComment = fwRule.strComment + " applied by destination nat rule " + natDestination.RuleName;
                InsertNatPolicy(package, fwRule.strOrigName, policynat);
            }

            return flag;
        }

        /// <summary>
        /// Tries the name-level build first and stops there if it matches. Only if it does not
        /// match is the content-level build tried. Every path returns listNatPolicy, which holds
        /// whatever InsertNatPolicy added or is left as it was. The two early returns therefore
        /// return the same thing as the last one.
        /// </summary>
        public List<PolicyOrg> ApplyNatByRuleSet(string package)
        {
            try
            {
                bool flag = ApplyDestination_1_1(package);
                if (flag)
                {
                    return listNatPolicy;
                }

                flag = ApplyDestination_1_2(package);
                if (flag)
                {
                    return listNatPolicy;
                }

                return listNatPolicy;
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + ex.Message);
                throw ex;
            }
        }
    }
}
