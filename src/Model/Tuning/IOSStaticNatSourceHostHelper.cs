/*
 * Decides whether one Cisco IOS static NAT entry relates to one firewall policy and, if it does,
 * rewrites that policy or adds cloned policies that carry the translation. The abstract base holds
 * the NAT entry, the policy and the tuning context. It supplies the shared tests (address overlap
 * by name or by range content, and service overlap) and helpers that intersect addresses or
 * services and register the generated objects with the tuning context. The derived helper checks
 * three pairings in a fixed order: the global address against policy destinations, the local
 * address against sources, and the global address against sources. Each pairing is tried first as
 * an exact range, then by name, and at Content depth by range overlap. CheckOverlap only reports
 * whether some pairing matches, while ApplyStaticNatByRuleSet walks the same order, acts on the
 * first pairing that matches, and returns the policies it created.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalneTec.Utils;

namespace DalneTec.Model.Tuning
{
    /// <summary>
    /// Subclasses must set natMergeDepth themselves, because this constructor leaves it at its
    /// default value.
    /// </summary>
    public abstract class IOSStaticNatHelper
    {
        /// <summary>
        /// The static NAT entry being merged; its LocalType, GlobalType, LocalAddr, GlobalAddr and
        /// Netmask drive every address test below.
        /// </summary>
        public CiscoIOSStaticNat natStatic;
        /// <summary>
        /// The policy under test. The exact and name-based apply methods change it in place, while
        /// the content-based apply methods work on a clone of it.
        /// </summary>
        public PolicyOrg fwRule;
        /// <summary>
        /// Assigned with an `as` cast, so it is null when the base passed in is another
        /// NATTuningBase type, and any method that reaches its collections then throws.
        /// </summary>
        public NATTuningCiscoIOS natBase;
        /// <summary>
        /// Receives the policies built by InsertNatPolicy; ApplyStaticNatByRuleSet returns this
        /// same list object.
        /// </summary>
        public List<PolicyOrg> listNatPolicy;
        /// <summary>
        /// CheckOverlap returns false when this is Off, and only the Content value unlocks the
        /// range-overlap steps.
        /// </summary>
        public NATMergeDepth natMergeDepth;

        public IOSStaticNatHelper(CiscoIOSStaticNat nat, PolicyOrg policy, NATTuningBase Base)
        {
            this.natStatic = nat;
            this.fwRule = policy;
            this.natBase = Base as NATTuningCiscoIOS;
            this.listNatPolicy = new List<PolicyOrg>();
        }

        protected bool UseCentralNat
        {
            get
            {
                // True only when the current job is a CiscoConvertJob with EnableCentralNATMerge
                // set and GaldaviaOSVer, cast to int, is at least 1. If the job is another type,
                // the `as` cast yields null and reading the flag throws.
                return (ConverterManager.Instance.CurrentConvertJob as CiscoConvertJob).EnableCentralNATMerge && (int)ConverterManager.Instance.CurrentConvertJob.GaldaviaOSVer >= 1;
            }
        }

        /// <summary>
        /// The derived helper answers this with the same pairing tests the apply methods use,
        /// without rewriting the policy.
        /// </summary>
        public abstract bool CheckOverlap();

        /// <summary>
        /// Index of the first entry of list that matches addr by name or by content; 0 when none
        /// matches.
        /// </summary>
        protected int FindMatchedIndex(string addr, List<string> list, bool byContent)
        {
            for (int i = 0; i < list.Count; i++)
            {
                // Wrapping one entry in a list lets the list-based checks test each entry on its
                // own, so the loop can report which position matched.
                List<string> single = new List<string> { list[i] };
                if (byContent ? CheckAddressContent(addr, single) : CheckAddressName(addr, single))
                {
                    return i;
                }
            }
            return 0;
        }

        /// <summary>
        /// Returns true when any non-empty policy address equals, or is accepted by
        /// natBase.CheckAddressName for, the name the NAT address is expected to carry. A literal
        /// IP is first turned into the generated object name. The prefix is chosen from LocalType
        /// even when the caller passes GlobalAddr. Any other LocalType, or an address that is
        /// neither expandable nor an IP, gives false.
        /// </summary>
        public bool CheckAddressName(string natAddress, List<string> fwAddress)
        {
            try
            {
                // IP Range
                List<string> natAddressNamesa = natBase._FWAddressCollections.GetRangeFormatAddress(natAddress);
                if (natAddressNamesa.Count > 0)
                {
                    foreach (var fwAddr in fwAddress)
                    {
                        // Empty policy entries are skipped rather than matched.
                        if (string.IsNullOrEmpty(fwAddr))
                            continue;

                        if (fwAddr.Equals(natAddress))
                            return true;

                        if (natBase.CheckAddressName(natAddress, fwAddr))
                            return true;
                    }

                    return false;
                }

                // Reached only when the collection can't expand the address, so a literal IP is
                // mapped to the name a generated host or network object would have.
                if (TuningUtil.IsIPAddress(natAddress))
                {
                    if (natStatic.LocalType == "ip")
                    {
                        string natAddr = "h-" + natAddress;

                        foreach (var fwAddr in fwAddress)
                        {
                            if (string.IsNullOrEmpty(fwAddr))
                                continue;

                            if (fwAddr.Equals(natAddr))
                                return true;

                            if (natBase.CheckAddressName(natAddr, fwAddr))
                                return true;
                        }
                    }
                    else if (natStatic.LocalType == "network")
                    {
                        int nMaskLen = TuningUtil.MaskToLen(natStatic.Netmask);
                        string natAddr = "n-" + natAddress + "_" + Convert.ToString(nMaskLen);

                        foreach (var fwAddr in fwAddress)
                        {
                            if (string.IsNullOrEmpty(fwAddr))
                                continue;

                            if (fwAddr.Equals(natAddr))
                                return true;

                            if (natBase.CheckAddressName(natAddr, fwAddr))
                                return true;
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                // The message is logged and the exception is passed on, so a failure still stops
                // the caller's merge.
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + ex.Message);
                throw ex;
            }

            return false;
        }

        /// <summary>
        /// Returns true when the NAT address shares addresses with any non-empty policy address,
        /// comparing expanded ranges instead of names. An expandable name is passed to
        /// natBase.CheckAddressContent for each policy entry. A literal IP is turned into a range
        /// set built from GlobalType and LocalType before the comparison.
        /// </summary>
        public bool CheckAddressContent(string natAddress, List<string> fwAddress)
        {
            try
            {
                // IP Range
                List<string> natAddressNamesa = natBase._FWAddressCollections.GetRangeFormatAddress(natAddress);
                if (natAddressNamesa.Count > 0)
                {
                    foreach (var fwAddr in fwAddress)
                    {
                        if (string.IsNullOrEmpty(fwAddr))
                            continue;

                        if (natBase.CheckAddressContent(natAddress, fwAddr))
                            return true;
                    }

                    return false;
                }

                if (TuningUtil.IsIPAddress(natAddress))
                {
                    List<string> listnatRange = new List<string>();

                    if (natStatic.GlobalType.Equals("ip") && natStatic.LocalType.Equals("ip"))
                        listnatRange.Add(natAddress + "-" + natAddress);
                    else if (natStatic.GlobalType.Equals("network") && natStatic.LocalType.Equals("network"))
                    {
                        // A non-zero host part means natAddress is not the network address of its
                        // mask.
                        uint nHost = TuningUtil.GetIPHostPart(natAddress, natStatic.Netmask);
                        if (nHost != 0)
                        {
                            // exclude NAT network address, such as 20.1.1.0
                            string strRange = TuningUtil.GetIPRange(natAddress, natStatic.Netmask);
                            string[] strIP = strRange.Split(new char[] { '-' });
                            if (strIP.Length == 2)
                            {
                                uint nStartHost = TuningUtil.IP2Int(natAddress);
                                strRange = string.Format("{0}-{1}", TuningUtil.Int2IP(nStartHost + 1), strIP[1]);
                                listnatRange.Add(strRange);
                            }
                            else
                            {
                                // A range string that doesn't split into exactly two parts is used
                                // unchanged.
                                listnatRange.Add(strRange);
                            }
                        }
                        else
                        {
                            // NAT network address, such as 20.1.1.0
                            string strRange = TuningUtil.GetIPRange(natAddress, natStatic.Netmask);
                            listnatRange.Add(strRange);
                        }
                    }

                    foreach (var fwAddr in fwAddress)
                    {
                        if (string.IsNullOrEmpty(fwAddr))
                            continue;

                        List<string> fwAddressRange = this.natBase._FWAddressCollections.GetRangeFormatAddress(fwAddr);
                        List<string> overlapNames = TuningUtil.GetListRangeOverlap(listnatRange, fwAddressRange, true);
                        // Any non-empty overlap counts as a match, so one shared range is enough
                        // to return true.
                        if (overlapNames.Count > 0)
                            return true;
                    }
                }
            }
            catch (System.Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + ex.Message);
                throw ex;
            }

            return false;
        }

        /// <summary>
        /// An empty NAT service returns true before the policy side is looked at. Otherwise a
        /// policy service of ANY, or the same name, overlaps at once, and other names are compared
        /// by their port ranges. An empty policy service, or a service the collection can't expand,
        /// gives false. The service wildcard is the upper-case ANY, unlike the lower-case address
        /// keywords.
        /// </summary>
        public bool CheckServiceOverlap(string strNATServ, string strPolicyServ)
        {
            try
            {
                if (string.IsNullOrEmpty(strNATServ))
                    return true;

                if (!string.IsNullOrEmpty(strPolicyServ))
                {
                    if (strPolicyServ == "ANY" || strPolicyServ == strNATServ)
                        return true;

                    List<ServiceValueRange> ServiceRangeNAT = this.natBase._FWServiceCollections.GetRangeFormatService(strNATServ);
                    List<ServiceValueRange> ServiceRangePoliy = this.natBase._FWServiceCollections.GetRangeFormatService(strPolicyServ);

                    if (ServiceRangeNAT.Count > 0 && ServiceRangePoliy.Count > 0)
                    {
                        // Only a positive result from CheckListServiceOverlap counts as overlap;
                        // zero or a negative value falls through to false.
                        int nRes = TuningUtil.CheckListServiceOverlap(ServiceRangeNAT, ServiceRangePoliy);
                        if (nRes > 0)
                            return true;
                    }
                }
            }
            catch (System.Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + ex.Message);
                throw ex;
            }

            return false;
        }

        /// <summary>
        /// Replaces only the first source and the first destination interface of natpolicy with the
        /// mapped name from natBase.IOSNatIF, or with any when the name has no entry, and then
        /// removes duplicates. An argument of any leaves that side untouched, and nothing changes
        /// when the table is null. Both lists must already hold an entry, since index 0 is
        /// assigned.
        /// </summary>
        public void MergeInterface(PolicyOrg natpolicy, string strFromIntf, string strToIntf)
        {
            Dictionary<string, IOSNatIF> IOSNatIF = natBase.IOSNatIF;

            if (IOSNatIF != null)
            {
                if (strFromIntf != "any")
                {
                    natpolicy.listSrcIntf[0] = IOSNatIF.ContainsKey(strFromIntf) ? IOSNatIF[strFromIntf].MappedName : "any";
                    // Example: listSrcIntf [Gi0/1, port2] with Gi0/1 mapped to port2 first becomes
                    // [port2, port2], then [port2].
                    natpolicy.listSrcIntf = natpolicy.listSrcIntf.Distinct().ToList();
                }

                if (strToIntf != "any")
                {
                    natpolicy.listDstIntf[0] = IOSNatIF.ContainsKey(strToIntf) ? IOSNatIF[strToIntf].MappedName : "any";
                    natpolicy.listDstIntf = natpolicy.listDstIntf.Distinct().ToList();
                }
            }
        }

        /// <summary>
        /// "all" on the policy, or identical names, yields the NAT name. A NAT of "any" yields the
        /// policy name, also against "all". Otherwise the flattened member names are intersected, which may leave the
        /// result empty.
        /// </summary>
        public List<string> GetOverlapAddressName(string strPolicyAddr, string strNatAddr)
        {
            // Any
            if ((strPolicyAddr == "all" && strNatAddr != "any") || strPolicyAddr == strNatAddr)
                return new List<string>() { strNatAddr };

            if (strNatAddr == "any")
                return new List<string>() { strPolicyAddr };

            // FlatAddress expands groups into member names, so a group can match a NAT object that
            // is one of its members.
            List<string> listPolicyAddr = this.natBase._FWAddressCollections.FlatAddress(strPolicyAddr);
            List<string> listNatAddr = this.natBase._FWAddressCollections.FlatAddress(strNatAddr);

            return TuningUtil.GetListNameOverlap(listPolicyAddr, listNatAddr);
        }

        /// <summary>
        /// Compares the two addresses as IP ranges and names the shared part. It returns the NAT
        /// name when no NAT range is left outside the overlap, else the policy name when no policy
        /// range is left outside it, else one generated object per overlap range. Either address
        /// failing to expand gives an empty list.
        /// </summary>
        public List<string> GetOverlapAddressRange(string strPolicyAddr, string strNatAddr)
        {
            List<string> listRangeNat = this.natBase._FWAddressCollections.GetRangeFormatAddress(strNatAddr);
            List<string> listRangePolicy = this.natBase._FWAddressCollections.GetRangeFormatAddress(strPolicyAddr);
            List<string> listResult = new List<string>();

            if (listRangeNat.Count > 0 && listRangePolicy.Count > 0)
            {
                // NAT address range is inside Policy range
                List<string> listOverlapRange = TuningUtil.GetListRangeOverlap(listRangeNat, listRangePolicy, true);
                // If the overlap comes back as the NAT ranges themselves, subtraction leaves
                // nothing and the NAT name alone is returned.
                List<string> listDiff = TuningUtil.ListSubtract(listRangeNat, listOverlapRange);
                if (listDiff.Count == 0)
                {
                    listResult.Add(strNatAddr);
                    return listResult;
                }

                // The NAT test runs first, so when both sides equal the overlap, the NAT name
                // wins.
                listDiff = TuningUtil.ListSubtract(listRangePolicy, listOverlapRange);
                if (listDiff.Count == 0)
                {
                    listResult.Add(strPolicyAddr);
                    return listResult;
                }

                // overlap is subset between policy and nat
                foreach (string strRange in listOverlapRange)
                {
                    // Each generated object is registered with natBase by
                    // GenerateAddressFromRange, so the names returned here already exist there.
                    string strAddrName = GenerateAddressFromRange(strRange);
                    listResult.Add(strAddrName);
                }
            }

            return listResult;
        }

        public string GenerateAddressFromRange(string strRange)
        {
            // The full IPv4 range maps to the keyword all, and no object is registered for it.
            if (strRange == "0.0.0.0-255.255.255.255")
                return "all";

            string[] ipRange = strRange.Split(new char[] { '-' });

            // A string that doesn't split into two parts yields an empty name and registers
            // nothing.
            if (ipRange.Count() != 2)
                return "";

            if (ipRange[0] == ipRange[1])
            {
                Address Addr = new Address();
                Addr.Name = "h-" + ipRange[0];
                Addr.IP = ipRange[0];
                Addr.Netmask = "255.255.255.255";
                natBase.InsertNatAddressIP(Addr.Name, Addr);
                return Addr.Name;
            }
            else
            {
                AddressRange Addr = new AddressRange();
                Addr.Name = "r-" + strRange;
                Addr.IPStart = ipRange[0];
                Addr.IPEnd = ipRange[1];
                natBase.InsertNatAddressRange(Addr.Name, Addr);
                return Addr.Name;
            }
        }

        public List<string> GetOverlapServiceName(string strPolicyServ, string strNatServ)
        {
            // ANY on the policy, or identical names, yields the NAT service. Unlike the address
            // version, no wildcard is handled on the NAT side.
            if (strPolicyServ == "ANY" || strPolicyServ == strNatServ)
                return new List<string>() { strNatServ };

            // Both services are flattened to member names and intersected, which may leave the
            // result empty.
            List<string> listPolicyService = this.natBase._FWServiceCollections.FlatService(strPolicyServ);
            List<string> listNatService = this.natBase._FWServiceCollections.FlatService(strNatServ);
            return TuningUtil.GetListNameOverlap(listPolicyService, listNatService);
        }

        /// <summary>
        /// Intersects the port ranges of both services and turns each overlapping range into a
        /// generated TCP or UDP service, returning the names in the order of the overlap list.
        /// </summary>
        public List<string> GetOverlapServiceRange(string strPolicyServ, string strNatServ)
        {
            List<ServiceValueRange> ServiceRangeNAT = this.natBase._FWServiceCollections.GetRangeFormatService(strNatServ);
            List<ServiceValueRange> ServiceRangePoliy = this.natBase._FWServiceCollections.GetRangeFormatService(strPolicyServ);
            List<ServiceValueRange> listOverlap = TuningUtil.GetListServiceOverlap(ServiceRangeNAT, ServiceRangePoliy);

            List<string> listResult = new List<string>();
            foreach (var item in listOverlap)
            {
                string strServName = GenerateServTCPUDPFromRange(item);
                listResult.Add(strServName);
            }

            return listResult;
        }

        /// <summary>
        /// Builds and registers a service for one TCP or UDP port range. A source range that is
        /// empty or full gives a destination-only service, and an empty or full destination gives a
        /// source-only one with 0-65535 as the destination. Otherwise both ranges are used, joined
        /// as destination:source. Types other than tcp and udp get no name and are not registered.
        /// </summary>
        public string GenerateServTCPUDPFromRange(ServiceValueRange Service)
        {
            try
            {
                ServiceTCPUDP ServiceTCPUDP = new ServiceTCPUDP();
                string strSrcPort = Service.strSrcPortRange;
                string strDstPort = Service.strDstPortRange;

                //If start port equal to end port
                if (!string.IsNullOrEmpty(Service.strSrcPortRange))
                {
                    string[] ipRange = Service.strSrcPortRange.Split(new char[] { '-' });
                    if (ipRange.Count() == 2 && ipRange[0] == ipRange[1])
                        strSrcPort = ipRange[0];
                }

                if (!string.IsNullOrEmpty(Service.strDstPortRange))
                {
                    string[] ipRange = Service.strDstPortRange.Split(new char[] { '-' });
                    if (ipRange.Count() == 2 && ipRange[0] == ipRange[1])
                        strDstPort = ipRange[0];
                }

                ServiceTCPUDP.Type = Service.strType;
                string strServName = "";
                string strServ = "";
                if (string.IsNullOrEmpty(Service.strSrcPortRange)
                    || Service.strSrcPortRange == "0-65535"
                    || Service.strSrcPortRange == "1-65535")
                {
                    // Example: tcp with source 1-65535 and destination 443-443 gives the name
                    // TCP-443 and TCPPort 443-443.
                    strServName += strDstPort;
                    strServ = Service.strDstPortRange;
                }
                else if (string.IsNullOrEmpty(Service.strDstPortRange)
                    || Service.strDstPortRange == "0-65535"
                    || Service.strDstPortRange == "1-65535")
                {
                    strServName += "SRC-" + strSrcPort;
                    strServ = "0-65535:" + Service.strSrcPortRange;
                }
                else
                {
                    // Example: tcp with source 1000-1000 and destination 80-81 gives
                    // TCP-SRC-1000-DST-80-81 with TCPPort 80-81:1000-1000.
                    strServName += "SRC-" + strSrcPort + "-DST-" + strDstPort;
                    strServ = Service.strDstPortRange + ":" + Service.strSrcPortRange;
                }

                if (Service.strType.Equals("tcp"))
                {
                    ServiceTCPUDP.Name = "TCP-" + strServName;
                    ServiceTCPUDP.TCPPort = strServ;
                }
                else if (Service.strType.Equals("udp"))
                {
                    ServiceTCPUDP.Name = "UDP-" + strServName;
                    ServiceTCPUDP.UDPPort = strServ;
                }

                // Only named services are registered, so other types leave natBase unchanged.
                if (!string.IsNullOrEmpty(ServiceTCPUDP.Name))
                    natBase.InsertNatServiceTCPUDP(ServiceTCPUDP.Name, ServiceTCPUDP);

                return ServiceTCPUDP.Name;
            }
            catch (System.Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception: " + ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Each policy service is compared, and the policy keeps the overlaps of all of them. Name
        /// overlap is preferred, and if there is none the service falls back to port-range
        /// overlap. When no service overlaps, the policy is left with an empty service list.
        /// </summary>
        public void MergeService(PolicyOrg natpolicy, string strService)
        {
            // An empty NAT service leaves the policy's services as they are.
            if (string.IsNullOrEmpty(strService))
                return;

            List<string> listMerged = new List<string>();
            foreach (string strPolicyServ in natpolicy.listService)
            {
                List<string> overlapNameService = GetOverlapServiceName(strPolicyServ, strService);
                if (overlapNameService.Count > 0)
                {
                    listMerged.AddRange(overlapNameService);
                }
                else
                {
                    //Overlap TCP or UDP service port
                    listMerged.AddRange(GetOverlapServiceRange(strPolicyServ, strService));
                }
            }
            // Distinct drops names produced by more than one policy service.
            natpolicy.listService = listMerged.Distinct().ToList();
        }

        public List<string> GenerateIPPool(List<string> listMappedAddrRange)
        {
            List<string> listSource = new List<string>();
            foreach (var ipRange in listMappedAddrRange)
            {
                string[] IPRange = ipRange.Split(new char[] { '-' });
                IPPool IPPool = new IPPool();
                IPPool.Type = "overload";
                if (IPRange[0].Equals(IPRange[1]))
                    IPPool.Name = "ippool-" + IPRange[0];
                else
                    IPPool.Name = "ippool-" + ipRange;
                IPPool.StartIP = IPRange[0];
                IPPool.EndIP = IPRange[1];
                natBase.InsertNatIPPool(IPPool.Name, IPPool);
                listSource.Add(IPPool.Name);
            }

            return listSource;
        }

        public void InsertNatPolicy(string package, string strPolicyID, PolicyOrg natpolicy)
        {
            try
            {
                // Post-increment: the current value names this policy and the shared counter moves
                // on, so successive policies get consecutive numbers.
                int nID = natBase.nSeq++;
                natpolicy.strName = Convert.ToString(nID);
                natpolicy.strOriginal = "nat rule";
                // nNatIndex and NATTag link the new policy back to the NAT entry it came from,
                // while nIndex is reset to 0.
                natpolicy.nNatIndex = natStatic.nIndex;
                natpolicy.nIndex = 0;
                natpolicy.NATTag = natStatic;
                listNatPolicy.Add(natpolicy);
            }
            catch (System.Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + ex.Message);
                throw ex;
            }
        }
    }

    public class IOSStaticNatSourceHostHelper : IOSStaticNatHelper
    {
        public IOSStaticNatSourceHostHelper(CiscoIOSStaticNat nat, PolicyOrg policy, NATTuningBase Base)
            : base(nat, policy, Base)
        {
            // The merge depth is read from natBase's per-type table under the StaticNat key.
            this.natMergeDepth = this.natBase.IOSNatMergeDepth[CiscoIOSNATType.StaticNat];
        }
        #region StaticNat Policy_1_x
        private bool StaticNat_Policy_1_1()
        {
            string natAddress = base.fwRule.listDstAddr[0];

            if (!string.IsNullOrEmpty(natAddress))
            {
                List<string> listNatRange = new List<string>();
                if (base.natStatic.LocalType.Equals("ip"))
                {
                    string strRange = base.natStatic.GlobalAddr + "-" + base.natStatic.GlobalAddr;
                    listNatRange.Add(strRange);
                    List<string> fwRange = new List<string>();
                    fwRange = this.natBase._FWAddressCollections.GetRangeFormatAddress(natAddress);
                    if (listNatRange.Count > 0 && fwRange.Count > 0 && TuningUtil.ListEqual(listNatRange, fwRange))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        private bool StaticNat_Policy_1_2()
        {
            // Name test of GlobalAddr against all policy destinations.
            if (CheckAddressName(base.natStatic.GlobalAddr, base.fwRule.listDstAddr))
            {
                return true;
            }

            return false;
        }

        private bool StaticNat_Policy_1_3()
        {
            // Range-overlap test of GlobalAddr against all policy destinations; it is reached only
            // at Content depth.
            if (CheckAddressContent(base.natStatic.GlobalAddr, base.fwRule.listDstAddr))
            {
                return true;
            }

            return false;
        }
        #endregion

        #region StaticNat Policy_2_x
        private bool StaticNat_Policy_2_1()
        {
            // Exact source test with LocalAddr: the first, non-empty source must expand to exactly
            // [LocalAddr-LocalAddr], and LocalType must be ip.
            string natAddress = base.fwRule.listSrcAddr[0];

            if (!string.IsNullOrEmpty(natAddress))
            {
                List<string> listNatRange = new List<string>();
                if (base.natStatic.LocalType.Equals("ip"))
                {
                    string strRange = base.natStatic.LocalAddr + "-" + base.natStatic.LocalAddr;
                    listNatRange.Add(strRange);
                    List<string> fwRange = new List<string>();
                    fwRange = this.natBase._FWAddressCollections.GetRangeFormatAddress(natAddress);
                    if (listNatRange.Count > 0 && fwRange.Count > 0 && TuningUtil.ListEqual(listNatRange, fwRange))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        private bool StaticNat_Policy_2_2()
        {
            // Name test of LocalAddr against all policy sources.
            if (CheckAddressName(base.natStatic.LocalAddr, base.fwRule.listSrcAddr))
            {
                return true;
            }

            return false;
        }

        private bool StaticNat_Policy_2_3()
        {
            // Range-overlap test of LocalAddr against all policy sources.
            if (CheckAddressContent(base.natStatic.LocalAddr, base.fwRule.listSrcAddr))
            {
                return true;
            }

            return false;
        }
        #endregion

        #region StaticNat Policy_3_x
        private bool StaticNat_Policy_3_1()
        {
            // Exact source test with GlobalAddr: unlike 1_1 and 2_1, it is gated on GlobalType
            // being ip.
            string natAddress = base.fwRule.listSrcAddr[0];

            if (!string.IsNullOrEmpty(natAddress))
            {
                List<string> listNatRange = new List<string>();
                if (base.natStatic.GlobalType.Equals("ip"))
                {
                    string strRange = base.natStatic.GlobalAddr + "-" + base.natStatic.GlobalAddr;
                    listNatRange.Add(strRange);
                    List<string> fwRange = new List<string>();
                    fwRange = this.natBase._FWAddressCollections.GetRangeFormatAddress(natAddress);
                    if (listNatRange.Count > 0 && fwRange.Count > 0 && TuningUtil.ListEqual(listNatRange, fwRange))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        private bool StaticNat_Policy_3_2()
        {
            // Name test of GlobalAddr against all policy sources.
            if (CheckAddressName(base.natStatic.GlobalAddr, base.fwRule.listSrcAddr))
            {
                return true;
            }

            return false;
        }

        private bool StaticNat_Policy_3_3()
        {
            // Range-overlap test of GlobalAddr against all policy sources.
            if (CheckAddressContent(base.natStatic.GlobalAddr, base.fwRule.listSrcAddr))
            {
                return true;
            }

            return false;
        }

        #endregion     

        /// <summary>
        /// Runs the tests in the same order as ApplyStaticNatByRuleSet and returns at the first
        /// hit, without applying anything. Name depth tries the exact and name tests of all three
        /// pairings, and Content depth adds the range-overlap tests after them. Any other depth
        /// value returns false.
        /// </summary>
        public override bool CheckOverlap()
        {
            try
            {
                if (this.natMergeDepth == NATMergeDepth.Off)
                    return false;

                bool bRestrictedAddressMatch = ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch;
                // With RestrictedAddressMatch set, a policy whose sources include all is never
                // merged.
                if (bRestrictedAddressMatch && this.fwRule.listSrcAddr.Contains("all"))
                    return false;

                bool bRes;

                if (natMergeDepth == NATMergeDepth.Name || natMergeDepth == NATMergeDepth.Content)
                {
                    if (StaticNat_Policy_1_1())
                        return true;

                    if (StaticNat_Policy_1_2())
                        return true;

                    if (StaticNat_Policy_2_1())
                        return true;

                    if (StaticNat_Policy_2_2())
                        return true;

                    if (StaticNat_Policy_3_1())
                        return true;

                    if (StaticNat_Policy_3_2())
                        return true;

                    // The range-overlap tests come only after every exact and name test has
                    // failed.
                    if (natMergeDepth == NATMergeDepth.Content)
                    {
                        bRes = StaticNat_Policy_1_3();
                        if (bRes)
                            return true;

                        bRes = StaticNat_Policy_2_3();
                        if (bRes)
                            return true;

                        bRes = StaticNat_Policy_3_3();
                        if (bRes)
                            return true;

                        return false;
                    }
                }
                return false;
            }
            catch (System.Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + ex.Message);
                throw ex;
            }
        }

        #region Destination NAT exact

        public bool ApplyDestinationExact_1_1(string package)
        {
            // On an exact destination match, the first destination becomes the VIP from
            // GenerateStaticNatVIP. An empty VIP leaves the policy unchanged, yet the method still
            // returns true, so the rule set stops here.
            bool bRes = StaticNat_Policy_1_1();

            if (bRes)
            {
                string strVIP = natStatic.GenerateStaticNatVIP(natBase);
                if (!string.IsNullOrEmpty(strVIP))
                {
                    fwRule.listDstAddr[0] = strVIP;
                    // The auto comment keeps the policy's own comment and appends the NAT entry's
                    // comment.
                    fwRule.strAutoGenComment = fwRule.strComment + " applied by " + natStatic.Comment;
                }
            }

            return bRes;
        }
        #endregion

        #region Destination NAT Contains

        public bool ApplyDestinationPartial_1_2(string package)
        {
            // Like the exact case, but the replaced destination is the one FindMatchedIndex picks
            // by name, falling back to position 0.
            bool bRes = StaticNat_Policy_1_2();

            if (bRes)
            {
                string strVIP = natStatic.GenerateStaticNatVIP(natBase);
                if (!string.IsNullOrEmpty(strVIP))
                {
                    fwRule.listDstAddr[FindMatchedIndex(natStatic.GlobalAddr, fwRule.listDstAddr, false)] = strVIP;
                    fwRule.strAutoGenComment = fwRule.strComment + " applied by " + natStatic.Comment;
                }
            }

            return bRes;
        }
        #endregion

        #region Destination NAT Overlap

        public bool ApplyDestinationContent_1_3(string package)
        {
            // fwRule itself is left as it is; a clone whose content-matched destination is the VIP
            // is queued through InsertNatPolicy.
            bool bRes = StaticNat_Policy_1_3();

            if (bRes)
            {
                string strVIP = natStatic.GenerateStaticNatVIP(natBase);
                if (!string.IsNullOrEmpty(strVIP))
                {
                    PolicyOrg natpolicy = fwRule.Clone();
                    // The index is looked up in fwRule's list and then applied to the clone's
                    // list.
                    natpolicy.listDstAddr[FindMatchedIndex(natStatic.GlobalAddr, fwRule.listDstAddr, true)] = strVIP;
                    natpolicy.strAutoGenComment = fwRule.strComment + " applied by " + natStatic.Comment;
                    InsertNatPolicy(package, fwRule.strOrigName, natpolicy);
                }
            }
            return bRes;
        }
        #endregion

        #region Source NAT exact
        public bool ApplySourceExact_2_1(string package)
        {
            // On an exact local-to-source match, the VIP is added to the implied objects and
            // source NAT is switched on as Interface type unless it is already enabled. Addresses
            // are not changed.
            bool bRes = StaticNat_Policy_2_1();

            if (bRes)
            {
                string strVIP = natStatic.GenerateStaticNatVIP(natBase);
                if (!string.IsNullOrEmpty(strVIP))
                {
                    // The implied-object list may be null and is created on first use.
                    if (fwRule.listImpliedObject == null)
                        fwRule.listImpliedObject = new List<string>();

                    fwRule.listImpliedObject.Add(strVIP);
                    if (!fwRule.SourceNATEnable)
                        fwRule.UpdateNATType(true, false, SNATType.Interface);
                    fwRule.strAutoGenComment = fwRule.strComment + " applied by " + natStatic.Comment;
                }
            }

            return bRes;
        }
        #endregion

        #region Source NAT Contains
        public bool ApplySourcePartial_2_2(string package)
        {
            // Same handling as the exact case, reached through the name test.
            bool bRes = StaticNat_Policy_2_2();

            if (bRes)
            {
                string strVIP = natStatic.GenerateStaticNatVIP(natBase);
                if (!string.IsNullOrEmpty(strVIP))
                {
                    if (fwRule.listImpliedObject == null)
                        fwRule.listImpliedObject = new List<string>();

                    fwRule.listImpliedObject.Add(strVIP);
                    if (!fwRule.SourceNATEnable)
                        fwRule.UpdateNATType(true, false, SNATType.Interface);
                    fwRule.strAutoGenComment = fwRule.strComment + " applied by " + natStatic.Comment;
                }
            }

            return bRes;
        }
        #endregion

        #region Source NAT Overlap
        public bool ApplySourceContent_2_3(string package)
        {
            // The clone gets the NAT entry's generated address as its only source, the VIP as an
            // implied object, and Interface source NAT if that is off. fwRule is not changed.
            bool bRes = StaticNat_Policy_2_3();

            if (bRes)
            {
                string strVIP = natStatic.GenerateStaticNatVIP(natBase);
                if (!string.IsNullOrEmpty(strVIP))
                {
                    PolicyOrg natpolicy = fwRule.Clone();
                    string natSrc = natStatic.GenerateAddressIP(natBase);
                    natpolicy.listSrcAddr.Clear();
                    natpolicy.listSrcAddr.Add(natSrc);
                    if (!natpolicy.SourceNATEnable)
                        natpolicy.UpdateNATType(true, false, SNATType.Interface);
                    if (natpolicy.listImpliedObject == null)
                        natpolicy.listImpliedObject = new List<string>();
                    natpolicy.listImpliedObject.Add(strVIP);
                    natpolicy.strAutoGenComment = fwRule.strComment + " applied by " + natStatic.Comment;
                    InsertNatPolicy(package, fwRule.strOrigName, natpolicy);
                }
            }

            return bRes;
        }
        #endregion
        //=====================  Source Only  ==================
        #region Source NAT exact
        public bool ApplySourceExact_3_1(string package)
        {
            // Global-to-source exact match: the VIP is added to the implied objects, and the first
            // source is swapped for the address object from GenerateAddressIP.
            bool bRes = StaticNat_Policy_3_1();

            if (bRes)
            {
                string strVIP = natStatic.GenerateStaticNatVIP(natBase);
                if (!string.IsNullOrEmpty(strVIP))
                {
                    if (fwRule.listImpliedObject == null)
                        fwRule.listImpliedObject = new List<string>();
                    fwRule.listImpliedObject.Add(strVIP);

                    string natSrc = natStatic.GenerateAddressIP(natBase);
                    // Only the matched first source is replaced; the other sources stay.
                    fwRule.listSrcAddr[0] = natSrc;
                    if (!fwRule.SourceNATEnable)
                        fwRule.UpdateNATType(true, false, SNATType.Interface);
                    fwRule.strAutoGenComment = fwRule.strComment + " applied by " + natStatic.Comment;
                }
            }

            return bRes;
        }
        #endregion

        #region Source NAT Contains
        public bool ApplySourcePartial_3_2(string package)
        {
            // Like 3_1, but the replaced source is the one whose name matches GlobalAddr, falling
            // back to position 0.
            bool bRes = StaticNat_Policy_3_2();

            if (bRes)
            {
                string strVIP = natStatic.GenerateStaticNatVIP(natBase);
                if (!string.IsNullOrEmpty(strVIP))
                {
                    if (fwRule.listImpliedObject == null)
                        fwRule.listImpliedObject = new List<string>();

                    fwRule.listImpliedObject.Add(strVIP);
                    string natSrc = natStatic.GenerateAddressIP(natBase);
                    fwRule.listSrcAddr[FindMatchedIndex(natStatic.GlobalAddr, fwRule.listSrcAddr, false)] = natSrc;
                    if (!fwRule.SourceNATEnable)
                        fwRule.UpdateNATType(true, false, SNATType.Interface);
                    fwRule.strAutoGenComment = fwRule.strComment + " applied by " + natStatic.Comment;
                }
            }

            return bRes;
        }
        #endregion

        #region Source NAT Overlap
        public bool ApplySourceContent_3_3(string package)
        {
            // Same clone-and-queue handling as 2_3, reached through the GlobalAddr overlap test.
            bool bRes = StaticNat_Policy_3_3();

            if (bRes)
            {
                string strVIP = natStatic.GenerateStaticNatVIP(natBase);
                if (!string.IsNullOrEmpty(strVIP))
                {
                    PolicyOrg natpolicy = fwRule.Clone();
                    string natSrc = natStatic.GenerateAddressIP(natBase);
                    natpolicy.listSrcAddr.Clear();
                    natpolicy.listSrcAddr.Add(natSrc);
                    if (!natpolicy.SourceNATEnable)
                        natpolicy.UpdateNATType(true, false, SNATType.Interface);
                    if (natpolicy.listImpliedObject == null)
                        natpolicy.listImpliedObject = new List<string>();
                    natpolicy.listImpliedObject.Add(strVIP);
                    natpolicy.strAutoGenComment = fwRule.strComment + " applied by " + natStatic.Comment;
                    InsertNatPolicy(package, fwRule.strOrigName, natpolicy);
                }
            }

            return bRes;
        }
        #endregion

        /// <summary>
        /// Tries each apply method in CheckOverlap's order and stops at the first that reports a
        /// match, even when that step changed nothing. The exact and name steps edit fwRule in
        /// place and add nothing to listNatPolicy. Only the Content steps queue cloned policies.
        /// Depth Off and RestrictedAddressMatch are not checked here.
        /// </summary>
        public List<PolicyOrg> ApplyStaticNatByRuleSet(string package)
        {
            try
            { 
                bool bRes = ApplyDestinationExact_1_1(package);
                if (bRes)
                    return listNatPolicy;

                bRes = ApplyDestinationPartial_1_2(package);
                if (bRes)
                    return listNatPolicy;
              
                bRes = ApplySourceExact_2_1(package);
                if (bRes)
                    return listNatPolicy;

                bRes = ApplySourcePartial_2_2(package);
                if (bRes)
                    return listNatPolicy;

                bRes = ApplySourceExact_3_1(package);
                if (bRes)
                    return listNatPolicy;

                bRes = ApplySourcePartial_3_2(package);
                if (bRes)
                    return listNatPolicy;
            
                // The range-overlap steps run only at Content depth, after all exact and name
                // steps have failed.
                if (natMergeDepth == NATMergeDepth.Content)
                {
                    bRes = ApplyDestinationContent_1_3(package);
                    if (bRes)
                        return listNatPolicy;

                    bRes = ApplySourceContent_2_3(package);
                    if (bRes)
                        return listNatPolicy;

                    bRes = ApplySourceContent_3_3(package);
                    if (bRes)
                        return listNatPolicy;
                }

                // When nothing matches, the list is returned unchanged.
                return listNatPolicy;
            }
            catch (System.Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + ex.Message);
                throw ex;
            }
        }
    }
}
