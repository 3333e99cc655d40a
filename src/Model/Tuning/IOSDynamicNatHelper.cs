using DalneTec.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DalneTec.Model.Tuning
{
    /// <summary>
    /// Shared state and checks for matching one IOS NAT rule against one firewall policy. Derived
    /// helpers decide the order of matching.
    /// </summary>
    public abstract class IOSDynamicNatHelper
    {
        #region Class variables

        /// <summary>
        /// Store the Cisco IOS dynamic NAT rule
        /// </summary>
        public CiscoIOSDynamicNat natDynamic;
        /// <summary>
        /// Store the firewall policy need to be NATed
        /// </summary>
        public PolicyOrg fwRule;
        /// <summary>
        /// Keep a referrence the NAT tuning base
        /// </summary>
        public NATTuningCiscoIOS natBase;
        /// <summary>
        /// Store a collection of new NAT policy
        /// </summary>
        public List<PolicyOrg> listNatPolicy;
        /// <summary>
        /// Store the NAT merge depth
        /// </summary>
        public NATMergeDepth natMergeDepth;

        #endregion

        #region Initialization functions

        /// <summary>
        /// Constructor, initial variables
        /// </summary>
        public IOSDynamicNatHelper(CiscoIOSDynamicNat nat, PolicyOrg policy, NATTuningBase Base)
        {
            natDynamic = nat;
            fwRule = policy; // Original policy
            // The result is null if Base is not NATTuningCiscoIOS, and every later natBase access
            // then throws.
            natBase = Base as NATTuningCiscoIOS;
            listNatPolicy = new List<PolicyOrg>();
        }

        #endregion


        /// <summary>
        /// Use central nat for Dynamic address only in version 5.4 and later and mapped type not interface.
        /// </summary>
        protected bool UseCentralNat
        {
            get
            {
                // Throws if the current job is not a CiscoConvertJob.
                return (ConverterManager.Instance.CurrentConvertJob as CiscoConvertJob).EnableCentralNATMerge 
                    && ConverterManager.Instance.CurrentConvertJob.GaldaviaOSVer >= GaldaviaOSVersion.OS54
                    && natDynamic.MappedType != "interface";
            }
        }

        #region Actions
        /// <summary>
        /// Check whether NAT overlapped with the original policy depend on the NATMergeDepth.
        /// The whole policy will be translated, if it overlaps with the original policy.
        /// </summary>
        /// <returns>
        /// True, if yes.
        /// </returns>
        public abstract bool CheckOverlap();

        #region Checking Methods

        /// <summary>
        /// Check whether the Address name is the same.
        /// </summary>
        /// <param name="natAddress">The NAT Address</param>
        /// <param name="fwAddress">The policy Address</param>
        /// <returns>
        /// True if Address name are the same 
        /// False if Address name are different
        /// </returns>
        public bool CheckAddressName(string natAddress, List<string> fwAddress)
        {
            // A direct match on the literal name counts first. Otherwise natBase decides name
            // equivalence.
            try
            {
                foreach (string addr in fwAddress)
                {
                    if (!string.IsNullOrEmpty(addr))
                    {
                        if (addr.Equals(natAddress))
                        {
                            return true;
                        }
                        if (natBase.CheckAddressName(natAddress, addr))
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
            catch (Exception exp)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + exp.Message);
                throw exp;
            }
        }

        /// <summary>
        /// Check whether the Address are overlapped or not.
        /// </summary>
        /// <param name="natAddress">The NAT Address</param>
        /// <param name="fwAddress">The policy Address</param>
        /// <returns>
        /// True if Address are overlapped 
        /// False if Address are not overlapped
        /// </returns>
        public bool CheckAddressContent(string natAddress, List<string> fwAddress)
        {
            try
            {
                // A NAT address with a known address object is compared through natBase. A bare IP
                // with no object is treated as the single-host range "ip-ip". Anything else never
                // overlaps.
                List<string> listNATAddress = natBase._FWAddressCollections.GetRangeFormatAddress(natAddress);
                if (listNATAddress.Count > 0)
                {
                    foreach (string addr in fwAddress)
                    {
                        if ( ! string.IsNullOrEmpty(addr))
                        {
                            if (natBase.CheckAddressContent(natAddress, addr))
                            {
                                return true;
                            }
                        }
                    }
                }
                else 
                {
                    if (Utils.TuningUtil.IsIPAddress(natAddress))
                    {
                        foreach (string addr in fwAddress)
                        {
                            if ( ! string.IsNullOrEmpty(addr))
                            {
                                List<string> listFWAddress = natBase._FWAddressCollections.GetRangeFormatAddress(addr);
                                List<string> natRange = new List<string>() { natAddress + '-' + natAddress };
                                List<string> listRange = Utils.TuningUtil.GetListRangeOverlap(natRange, listFWAddress, true);
                                if (listRange.Count > 0)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
                return false;
            }
            catch (Exception exp)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + exp.Message);
                throw exp;
            }
        }

        /// <summary>
        /// Check whether the service of NAT overlaps with the service in the firewall policy.
        /// </summary>
        /// <param name="strNATServ">The NAT service</param>
        /// <param name="strPolicyServ">The policy service</param>
        /// <returns>
        /// True : yes, services overlapped.
        /// False : The service value is different
        /// </returns>
        /// <remarks>
        /// The NAT service must be fully covered by the policy service. Otherwise, return false.
        /// </remarks>
        public bool CheckServiceOverlap(string strNATServ, string strPolicyServ)
        {
            try
            {
                // A NAT rule with no service covers every policy service.
                if (string.IsNullOrEmpty(strNATServ))
                {
                    return true;
                }

                if ( ! string.IsNullOrEmpty(strPolicyServ))
                {
                    // "ANY" and an identical name match without expanding ranges. Any partial
                    // range overlap also counts, so full coverage is not actually required.
                    if (strPolicyServ == "ANY" || 
                        strPolicyServ == strNATServ)
                    {
                        return true;
                    }

                    List<ServiceValueRange> listNATServ = natBase._FWServiceCollections.GetRangeFormatService(strNATServ);
                    List<ServiceValueRange> listPolicyServ = natBase._FWServiceCollections.GetRangeFormatService(strPolicyServ);

                    if (listNATServ.Count > 0 && listPolicyServ.Count > 0)
                    {
                        int nOverlapServiceCount = Utils.TuningUtil.CheckListServiceOverlap(listNATServ, listPolicyServ);
                        if (nOverlapServiceCount > 0)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
            catch (Exception exp)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + exp.Message);
                throw exp;
            }
        }

        /// <summary>
        /// Merge the specified source and destination EtherIF to the policy.
        /// If the interface name is not any, assumed it is a PhyIF.
        /// </summary>
        /// <param name="natpolicy">The needed merged policy</param>
        /// <param name="strFromIntf">The source EtherIF</param>
        /// <param name="strToIntf">The destination EtherIF</param>
        public void MergeInterface(PolicyOrg natpolicy, string strFromIntf, string strToIntf)
        {
            Dictionary<string, IOSNatIF> dicInterfaces = natBase.IOSNatIF;
            if (dicInterfaces != null)
            {
                if (strFromIntf != "any")
                {
                    // Only the first interface is replaced. Distinct then removes a duplicate
                    // created by the replacement, e.g. [a,b] becomes [b,b] and then [b].
                    natpolicy.listSrcIntf[0] =
                        dicInterfaces.ContainsKey(strFromIntf) ? dicInterfaces[strFromIntf].MappedName : "any";
                    natpolicy.listSrcIntf = natpolicy.listSrcIntf.Distinct().ToList();
                }
                if (strToIntf != "any")
                {
                    natpolicy.listDstIntf[0] =
                        dicInterfaces.ContainsKey(strToIntf) ? dicInterfaces[strToIntf].MappedName : "any";
                    natpolicy.listDstIntf = natpolicy.listDstIntf.Distinct().ToList();
                }
            }
        }

        /// <summary>
        /// Get the list of intersection address name of the two input IP addresses/TCPUDPs
        /// </summary>
        /// <param name="strPolicyAddr">The string of IPs</param>
        /// <param name="strNatAddr">The string of IPs</param>
        /// <returns>the list of intersection address name</returns>
        public List<string> GetOverlapAddressName(string strPolicyAddr, string strNatAddr)
        {
            // Address names are compared as written. "all" is the policy wildcard and "any" is the
            // NAT wildcard, and in each case the more specific side is kept; with both wildcards
            // the policy's "all" is kept.
            if ((strPolicyAddr == "all" && strNatAddr != "any") || 
                strPolicyAddr == strNatAddr)
                return new List<string>() { strNatAddr };
            if (strNatAddr == "any")
                return new List<string>() { strPolicyAddr };

            List<string> policyAddrs = natBase._FWAddressCollections.FlatAddress(strPolicyAddr);
            List<string> natAddrs = natBase._FWAddressCollections.FlatAddress(strNatAddr);

            // Both sides are flattened into their member names before the intersection, so groups
            // match by shared members.
            return Utils.TuningUtil.GetListNameOverlap(policyAddrs, natAddrs);
        }

        /// <summary>
        /// Get the list of intersection service name of the two input TCPUDPs
        /// </summary>
        /// <param name="strPolicyServ">The string of service objects</param>
        /// <param name="strNatServ">The string of service objects</param>
        /// <returns>the list of intersection service name</returns>
        public List<string> GetOverlapServiceName(string strPolicyServ, string strNatServ)
        {
            if (strPolicyServ == "ANY" || 
                strPolicyServ == strNatServ)
                return new List<string>() { strNatServ };

            List<string> policyServs = natBase._FWServiceCollections.FlatService(strPolicyServ);
            List<string> natServs = natBase._FWServiceCollections.FlatService(strNatServ);

            return Utils.TuningUtil.GetListNameOverlap(policyServs, natServs);
        }

        /// <summary>
        /// Get the list of intersection service range of the two input TCPUDPs.
        /// If the name of the policy TCPUDP and the NAT TCPUDP are not match, will
        /// create a new TCPUDP if the two range are overlap.
        /// </summary>
        /// <param name="strPolicyServ">The string of service objects</param>
        /// <param name="strNatServ">The string of service objects</param>
        /// <returns>the list of intersection service range</returns>
        public List<string> GetOverlapServiceRange(string strPolicyServ, string strNatServ)
        {
            // Each overlapping range becomes its own new TCP/UDP object, so one merged service can
            // produce several names.
            List<ServiceValueRange> NATServices = natBase._FWServiceCollections.GetRangeFormatService(strNatServ);
            List<ServiceValueRange> PolicyServices = natBase._FWServiceCollections.GetRangeFormatService(strPolicyServ);
            List<ServiceValueRange> OverlapServices = Utils.TuningUtil.GetListServiceOverlap(NATServices, PolicyServices);
            List<string> listServ = new List<string>();
            foreach (var range in OverlapServices)
            {
                string strServ = GenerateServTCPUDPFromRange(range);
                listServ.Add(strServ);
            }
            return listServ;
        }

        /// <summary>
        /// Generate Service TCP/UDP object with ip-range.
        /// </summary>
        /// <param name="Service">A kind of service with ranged source and destination port </param>
        /// <returns> The name of generated service object </returns>
        public string GenerateServTCPUDPFromRange(ServiceValueRange Service)
        {
            try
            {
                ServiceTCPUDP sTCPUDP = new ServiceTCPUDP();
                string strSrcPortRange = Service.strSrcPortRange;
                string strDstPortRange = Service.strDstPortRange;
                if(!string.IsNullOrEmpty(Service.strSrcPortRange))
                {
                    string[] arrSrcPort = Service.strSrcPortRange.Split(new char[] { '-' });
                    // A single-port range "80-80" shortens to "80" in the name. The stored port
                    // string keeps the full range.
                    if(arrSrcPort.Count() == 2 && arrSrcPort[0] == arrSrcPort[1])
                    {
                        strSrcPortRange = arrSrcPort[0];
                    }
                }
                if (!string.IsNullOrEmpty(Service.strDstPortRange))
                {
                    string[] arrDstPort = Service.strDstPortRange.Split(new char[] { '-' });
                    if (arrDstPort.Count() == 2 && arrDstPort[0] == arrDstPort[1])
                    {
                        strDstPortRange = arrDstPort[0];
                    }
                }
                sTCPUDP.Type = Service.strType;

                string strServName = "";
                string strRange = "";

                // A source range that is empty or the full range means destination-only, e.g. "tcp
                // 80-80" gives TCP-80 with port "80-80". Otherwise the port string is "dst:src",
                // with a full destination written as 0-65535.
                if (string.IsNullOrEmpty(Service.strSrcPortRange) || 
                    Service.strSrcPortRange == "0-65535" || 
                    Service.strSrcPortRange == "1-65535")
                {
                    strServName = strServName + strDstPortRange;
                    strRange = Service.strDstPortRange;
                }
                else if (string.IsNullOrEmpty(Service.strDstPortRange) || 
                         Service.strDstPortRange == "0-65535" || 
                         Service.strDstPortRange == "1-65535")
                {
                    strServName = strServName + "SRC-" + strSrcPortRange;
                    strRange = "0-65535" + ":" + Service.strSrcPortRange;
                }
                else
                {
                    strServName = strServName + "SRC-" + strSrcPortRange + "-" + "DST-" + strDstPortRange;
                    strRange = Service.strDstPortRange + ":" + Service.strSrcPortRange;
                }

                if (Service.strType.Equals("tcp"))
                {
                    sTCPUDP.Name = "TCP-" + strServName;
                    sTCPUDP.TCPPort = strRange;
                }
                else if (Service.strType.Equals("udp"))
                {
                    sTCPUDP.Name = "UDP-" + strServName;
                    sTCPUDP.UDPPort = strRange;
                }
                // Types other than tcp and udp produce no name and no object, and the method
                // returns a null or empty name.
                if (!string.IsNullOrEmpty(sTCPUDP.Name))
                {
                    natBase.InsertNatServiceTCPUDP(sTCPUDP.Name, sTCPUDP);
                }
                return sTCPUDP.Name;
            }
            catch (Exception exp)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception: " + exp.Message);
                throw exp;
            }
        }

        /// <summary>
        /// Merge the specified service to the policy if the two services are
        /// totally overlapped.
        /// </summary>
        /// <param name="natpolicy">The merged policy</param>
        /// <param name="strService">The specified service note</param>
        /// <remarks>
        /// This method must be run after inserting a valid service object into NAT Tuning Base.
        /// </remarks>
        public void MergeService(PolicyOrg natpolicy, string strService)
        {
            // No NAT service leaves the policy's services unchanged. Each of the policy's
            // services is compared, and the policy keeps the overlaps of all of them.
            if (string.IsNullOrEmpty(strService))
            {
                return;
            }
            List<string> listMerged = new List<string>();
            foreach (string strPolicyServ in natpolicy.listService)
            {
                //Get intersection service name if two service are totally overlapped.
                List<string> listOverlapName = GetOverlapServiceName(strPolicyServ, strService);
                if (listOverlapName.Count > 0)
                {
                    listMerged.AddRange(listOverlapName);
                }
                else
                {
                    //If overlap, create service object with overlap ip-range.
                    listMerged.AddRange(GetOverlapServiceRange(strPolicyServ, strService));
                }
            }
            natpolicy.listService = listMerged.Distinct().ToList();
        }

        #endregion

        #region New NAT

        public List<string> GenerateIPPool(List<string> listMappedAddrRange)
        {
            List<string> listIPPoolName = new List<string>();
            foreach(var range in listMappedAddrRange)
            {
                // Each range must be "start-end". A value without a dash throws on arrstrRange[1].
                string[] arrstrRange = range.Split(new char[] { '-' });
                IPPool ipool = new IPPool();
                ipool.Type = "overload";
                if (arrstrRange[0].Equals(arrstrRange[1]))
                {
                    ipool.Name = "ippool-" + arrstrRange[0];
                }
                else
                {
                    ipool.Name = "ippool-" + range;
                }
                ipool.StartIP = arrstrRange[0];
                ipool.EndIP = arrstrRange[1];
                natBase.InsertNatIPPool(ipool.Name, ipool);

                listIPPoolName.Add(ipool.Name);
            }
            return listIPPoolName;
        }

        /// <summary>
        /// Define a new NAT policy.
        /// </summary>
        /// <param name="natpolicy">A new NAT policy</param>
        public void UpdateNatPolicy(PolicyOrg natpolicy)
        {
            try
            {
                // Post-increment on natBase keeps policy names unique across all helpers that
                // share the same base.
                int nNatSeq = natBase.nSeq++;
                natpolicy.strName = Convert.ToString(nNatSeq);
                natpolicy.strOriginal = "nat rule";

                natpolicy.nNatIndex = natDynamic.nIndex;
                // Index 0 with nNatIndex set ties the new policy to its NAT rule and not to the
                // original policy order.
                natpolicy.nIndex = 0;

                natpolicy.NATTag = natDynamic;

            }
            catch (Exception exp)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + exp.Message);
                throw exp;
            }

        }

        /// <summary>
        /// Return the name of a address object has the description strRange
        /// </summary>
        protected string GenerateAddressFromRange(string strRange)
        {
            string[] arrstrRange = strRange.Split(new char[] { '-' });

            // Equal bounds give a /32 host object named "h-ip". Otherwise a range object named
            // "r-start-end" is created. Objects are keyed by name, so the same range reuses the
            // same name.
            if (arrstrRange[0] == arrstrRange[1])
            {
                Address addrip = new Address();
                addrip.Name = "h-" + arrstrRange[0];
                addrip.IP = arrstrRange[0];
                addrip.Netmask = "255.255.255.255";
                natBase.InsertNatAddressIP(addrip.Name, addrip);
                return addrip.Name;
            }
            else
            {
                AddressRange addriprange = new AddressRange();
                addriprange.Name = "r-" + strRange;
                addriprange.IPStart = arrstrRange[0];
                addriprange.IPEnd = arrstrRange[1];
                natBase.InsertNatAddressRange(addriprange.Name, addriprange);
                return addriprange.Name;
            }
        }

        protected void GenerateComment(PolicyOrg natpolicy)
        {
            // A comment is set only when the source policy is a firewall policy. Policies that are
            // already NAT-generated keep their own comments.
            if (natBase.IsFirewallPolicy(fwRule.strOriginal))
            {
                natpolicy.strAutoGenComment = fwRule.strAutoGenComment + " applied by "
                    + string.Join("-", new string[] { natDynamic.Comment });
            }
        }

        /// <summary>
        /// This repeats UpdateNatPolicy and also adds the policy to listNatPolicy. The package and
        /// strPolicyID arguments are not used here.
        /// </summary>
        public void InsertNatPolicy(string package, string strPolicyID, PolicyOrg natpolicy)
        {
            int nNatSeq = natBase.nSeq++;
            natpolicy.strName = Convert.ToString(nNatSeq);
            natpolicy.strOriginal = "nat rule";

            natpolicy.nNatIndex = natDynamic.nIndex;
            natpolicy.nIndex = 0;

            natpolicy.NATTag = natDynamic;

            listNatPolicy.Add(natpolicy);
        }

        #endregion

        #endregion
    }
}
