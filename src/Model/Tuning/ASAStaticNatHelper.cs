/*
 * Abstract base for helpers that match one Cisco ASA static NAT entry against one firewall rule,
 * with subclasses supplying CheckOverlap. Its tools compare addresses and services first by name
 * and then by range form taken from natBase's address and service collections, returning the
 * overlapping names or rewriting a policy's interfaces and services. When an overlap equals
 * neither side, new host, range, TCP/UDP service or IP pool objects are created and registered on
 * natBase, which all helpers on the same base share. InsertNatPolicy numbers each finished policy
 * from natBase.nSeq and collects it in listNatPolicy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalneTec.Utils;
using System.Windows.Forms;

namespace DalneTec.Model.Tuning
{
    public abstract class ASAStaticNatHelper
    {
        public CiscoASAStaticNat natStatic;
        public PolicyOrg fwRule;
        public NATTuningCiscoASA natBase;
        /// <summary>
        /// Collects every policy passed to InsertNatPolicy, in insertion order.
        /// </summary>
        public List<PolicyOrg> listNatPolicy;
        /// <summary>
        /// Not assigned by this constructor, so it holds the enum default until it is set
        /// elsewhere.
        /// </summary>
        public NATMergeDepth natMergeDepth;
        public abstract bool CheckOverlap();
        public ASAStaticNatHelper(CiscoASAStaticNat nat, PolicyOrg policy, NATTuningBase Base)
        {
            natStatic = nat;
            fwRule = policy;

            // Base must be an NATTuningCiscoASA: the as cast yields null otherwise, and every
            // helper here dereferences natBase.
            natBase = Base as NATTuningCiscoASA;

            listNatPolicy = new List<PolicyOrg>();
        }

        protected bool UseCentralNat
        {
            get
            {
                // True only when the current job, taken as a CiscoConvertJob, enables central NAT
                // merge and its GaldaviaOSVer value cast to int is at least 1.
                return (ConverterManager.Instance.CurrentConvertJob as CiscoConvertJob).EnableCentralNATMerge && (int)ConverterManager.Instance.CurrentConvertJob.GaldaviaOSVer >= 1;
            }
        }

        /// <summary>
        /// Null or empty entries are skipped; the first entry equal to natAddress or accepted by
        /// natBase.CheckAddressName returns true, and an empty list gives false. Exceptions are
        /// logged and rethrown.
        /// </summary>
        public bool CheckAddressName(string natAddress, List<string> fwAddress)
        {
            try
            {
                foreach (string strfw in fwAddress)
                {
                    if (!string.IsNullOrEmpty(strfw))
                    {
                        if (strfw.Equals(natAddress))
                        {
                            return true;
                        }
                        else if (natBase.CheckAddressName(natAddress, strfw))
                        {
                            return true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + e.Message);
                throw e;
            }
            return false;
        }

        public bool CheckAddressContent(string natAddress, List<string> fwAddress)
        {
            try
            {
                // A NAT address that resolves to ranges is compared entry by entry through
                // natBase.CheckAddressContent.
                List<string> natRange = natBase._FWAddressCollections.GetRangeFormatAddress(natAddress);
                if (natRange.Count > 0)
                {
                    foreach (string strfw in fwAddress)
                    {
                        if (!string.IsNullOrEmpty(strfw))
                        {
                            if (natBase.CheckAddressContent(natAddress, strfw))
                            {
                                return true;

                            }
                        }
                    }
                }
                else if (TuningUtil.IsIPAddress(natAddress))
                {
                    foreach (string strfw in fwAddress)
                    {
                        if (!string.IsNullOrEmpty(strfw))
                        {
                            List<string> fwRange = natBase._FWAddressCollections.GetRangeFormatAddress(strfw);
                            List<string> natList = new List<string>() { natAddress + "-" + natAddress };
                            List<string> intersect = TuningUtil.GetListRangeOverlap(natList, fwRange, true);
                            if (intersect.Count > 0)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + e.Message);
                throw e;
            }
            return false;
        }

        /// <summary>
        /// An empty NAT service places no restriction and overlaps anything, while an empty policy
        /// service gives false. "ANY" or an identical name matches at once; otherwise both are
        /// expanded to service ranges and need at least one overlap, and a side with no ranges
        /// gives false.
        /// </summary>
        public bool CheckServiceOverlap(string strNATServ, string strPolicyServ)
        {
            try
            {
                if (string.IsNullOrEmpty(strNATServ))
                {
                    return true;
                }
                if (!string.IsNullOrEmpty(strPolicyServ))
                {
                    if (strPolicyServ == "ANY" || strPolicyServ == strNATServ)
                    {
                        return true;
                    }
                    List<ServiceValueRange> listNatServRange = natBase._FWServiceCollections.GetRangeFormatService(strNATServ);
                    List<ServiceValueRange> listPolicyServRange = natBase._FWServiceCollections.GetRangeFormatService(strPolicyServ);
                    if (listNatServRange.Count > 0 && listPolicyServRange.Count > 0)
                    {
                        int nOverlap = TuningUtil.CheckListServiceOverlap(listNatServRange, listPolicyServRange);
                        if (nOverlap > 0)
                        {
                            return true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + e.Message);
                throw e;
            }
            return false;
        }

        /// <summary>
        /// Rewrites only the first source and destination interface to the mapped ASA name, or
        /// "any" when that interface is unknown; an argument of "any" leaves its list alone, and a
        /// null ASANatIF map changes nothing. Each list must already hold an entry because index 0
        /// is assigned, and Distinct drops the duplicate when the new name already appears further
        /// down.
        /// </summary>
        public void MergeInterface(PolicyOrg natpolicy, string strFromIntf, string strToIntf)
        {
            Dictionary<string, ASANatIF> listASANatIF = natBase.ASANatIF;
            if (listASANatIF != null)
            {
                if (strFromIntf != "any")
                {
                    natpolicy.listSrcIntf[0] = listASANatIF.ContainsKey(strFromIntf) ? listASANatIF[strFromIntf].MappedName : "any";
                    natpolicy.listSrcIntf = natpolicy.listSrcIntf.Distinct().ToList();
                }
                if (strToIntf != "any")
                {
                    natpolicy.listDstIntf[0] = listASANatIF.ContainsKey(strToIntf) ? listASANatIF[strToIntf].MappedName : "any";
                    natpolicy.listDstIntf = natpolicy.listDstIntf.Distinct().ToList();
                }
            }
        }

        /// <summary>
        /// Name-level overlap: a policy of "all" or the same name yields the NAT name, a NAT of
        /// "any" yields the policy name, and otherwise the flattened member names common to both
        /// are returned, which can be none.
        /// </summary>
        public List<string> GetOverlapAddressName(string strPolicyAddr, string strNatAddr)
        {
            if (strPolicyAddr == "all" || strPolicyAddr == strNatAddr)
            {
                return new List<string>() { strNatAddr };
            }
            if (strNatAddr == "any")
            {
                return new List<string>() { strPolicyAddr };
            }
            List<string> listPolicyAll = natBase._FWAddressCollections.FlatAddress(strPolicyAddr);
            List<string> listNatAll = natBase._FWAddressCollections.FlatAddress(strNatAddr);
            return TuningUtil.GetListNameOverlap(listPolicyAll, listNatAll);
        }

        /// <summary>
        /// Range-level overlap: if subtracting the overlap leaves no NAT range the NAT name is
        /// returned, else if it leaves no policy range the policy name, else one generated object
        /// per overlap piece. Either side without ranges gives an empty list.
        /// </summary>
        public List<string> GetOverlapAddressRange(string strPolicyAddr, string strNatAddr)
        {
            List<string> listNatRange = natBase._FWAddressCollections.GetRangeFormatAddress(strNatAddr);
            List<string> listPolicyRange = natBase._FWAddressCollections.GetRangeFormatAddress(strPolicyAddr);
            List<string> listOverlap = new List<string>();
            if (listNatRange.Count > 0 && listPolicyRange.Count > 0)
            {
                List<string> listRangeOVerlap = TuningUtil.GetListRangeOverlap(listNatRange, listPolicyRange, true);
                List<string> listWithoutMask = TuningUtil.ListSubtract(listNatRange, listRangeOVerlap);
                if (listWithoutMask.Count == 0)
                {
                    listOverlap.Add(strNatAddr);
                    return listOverlap;
                }
                List<string> listForMask = TuningUtil.ListSubtract(listPolicyRange, listRangeOVerlap);
                if (listForMask.Count == 0)
                {
                    listOverlap.Add(strPolicyAddr);
                    return listOverlap;
                }
                foreach (string strRange in listRangeOVerlap)
                {
                    string strAddrName = GenerateAddressFromRange(strRange);
                    listOverlap.Add(strAddrName);
                }
            }
            return listOverlap;
        }

        public string GenerateAddressFromRange(string strRange)
        {
            if (strRange == "0.0.0.0-255.255.255.255")
            {
                return "all";
            }

            string[] strIP = strRange.Split('-');
            if (strIP.Count() != 2)
            {
                return "";
            }
            if (strIP[0] == strIP[1])
            {
                Address Addr = new Address();
                Addr.Name = "h-" + strIP[0];
                Addr.IP = strIP[0];
                Addr.Netmask = "255.255.255.255";

                natBase.InsertNatAddressIP(Addr.Name, Addr);
                return Addr.Name;
            }

            AddressRange AddrRange = new AddressRange();
            AddrRange.Name = "r-" + strRange;
            AddrRange.IPStart = strIP[0];
            AddrRange.IPEnd = strIP[1];

            natBase.InsertNatAddressRange(AddrRange.Name, AddrRange);
            return AddrRange.Name;
        }

        /// <summary>
        /// Service counterpart of GetOverlapAddressName: "ANY" or an identical name yields the NAT
        /// service, otherwise the flattened member names both services share.
        /// </summary>
        public List<string> GetOverlapServiceName(string strPolicyServ, string strNatServ)
        {
            if (strPolicyServ == "ANY" || strPolicyServ == strNatServ)
            {
                return new List<string>() { strNatServ };
            }

            List<string> listPolicyAll = natBase._FWServiceCollections.FlatService(strPolicyServ);
            List<string> listNatAll = natBase._FWServiceCollections.FlatService(strNatServ);

            return TuningUtil.GetListNameOverlap(listPolicyAll, listNatAll);
        }

        /// <summary>
        /// Each overlapping service range becomes a generated TCP or UDP service through
        /// GenerateServTCPUDPFromRange; no overlap gives an empty list.
        /// </summary>
        public List<string> GetOverlapServiceRange(string strPolicyServ, string strNatServ)
        {
            List<ServiceValueRange> listNatServRange = natBase._FWServiceCollections.GetRangeFormatService(strNatServ);
            List<ServiceValueRange> listPolicyServRange = natBase._FWServiceCollections.GetRangeFormatService(strPolicyServ);
            List<ServiceValueRange> listOverlapRange = TuningUtil.GetListServiceOverlap(listNatServRange, listPolicyServRange);
            List<string> listServOverLap = new List<string>();
            foreach (ServiceValueRange service in listOverlapRange)
            {
                string strServName = GenerateServTCPUDPFromRange(service);
                listServOverLap.Add(strServName);
            }
            return listServOverLap;
        }

        /// <summary>
        /// Builds and registers a TCP or UDP service for one source and destination port range pair
        /// and returns its name.
        /// </summary>
        public string GenerateServTCPUDPFromRange(ServiceValueRange Service)
        {
            string strName = "";
            try
            {
                ServiceTCPUDP TCPUDP = new ServiceTCPUDP();

                // For the name only, a single-port range such as "443-443" is shortened to "443";
                // the port strings keep the full range form.
                string strSrcRange = Service.strSrcPortRange;
                string strDstRange = Service.strDstPortRange;

                if (!string.IsNullOrEmpty(Service.strSrcPortRange))
                {
                    string[] strSRange = Service.strSrcPortRange.Split('-');
                    if (strSRange.Count() == 2 && strSRange[0] == strSRange[1])
                    {
                        strSrcRange = strSRange[0];
                    }
                }
                if (!string.IsNullOrEmpty(Service.strDstPortRange))
                {
                    string[] strDRange = Service.strDstPortRange.Split('-');
                    if (strDRange.Count() == 2 && strDRange[0] == strDRange[1])
                    {
                        strDstRange = strDRange[0];
                    }
                }

                TCPUDP.Type = Service.strType;
                string strName2 = "";
                string strPort = "";
                // A missing or full source range (0-65535 or 1-65535) gives a destination-only
                // service, a missing or full destination gives a source-only one with port
                // "0-65535:src", otherwise the port is "dst:src". Example: tcp with source 1-65535
                // and destination 443-443 gives "TCP-443" with port "443-443"; udp with source
                // 5000-5000 and destination 53-53 gives "UDP-SRC-5000-DST-53" with port
                // "53-53:5000-5000".
                if (string.IsNullOrEmpty(Service.strSrcPortRange) || Service.strSrcPortRange == "0-65535" || Service.strSrcPortRange == "1-65535")
                {
                    strName2 += strDstRange;
                    strPort = Service.strDstPortRange;
                }
                else if (string.IsNullOrEmpty(Service.strDstPortRange) || Service.strDstPortRange == "0-65535" || Service.strDstPortRange == "1-65535")
                {
                    strName2 += "SRC-" + strSrcRange;
                    strPort = "0-65535:" + Service.strSrcPortRange;
                }
                else
                {
                    strName2 += "SRC-" + strSrcRange + "-DST-" + strDstRange;
                    strPort = Service.strDstPortRange + ":" + Service.strSrcPortRange;
                }
                if (Service.strType.Equals("tcp"))
                {
                    TCPUDP.Name = "TCP-" + strName2;
                    TCPUDP.TCPPort = strPort;
                }
                else if (Service.strType.Equals("udp"))
                {
                    TCPUDP.Name = "UDP-" + strName2;
                    TCPUDP.UDPPort = strPort;
                }
                // Types other than tcp and udp get no name here, so nothing is registered and the
                // returned value is whatever TCPUDP.Name holds unset.
                if (!string.IsNullOrEmpty(TCPUDP.Name))
                {
                    natBase.InsertNatServiceTCPUDP(TCPUDP.Name, TCPUDP);
                }
                strName = TCPUDP.Name;
            }
            catch (Exception e)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception: " + e.Message);
                throw e;
            }
            return strName;
        }

        /// <summary>
        /// An empty NAT service leaves the policy as it is. Only the policy's first service is
        /// compared: a name overlap replaces the service list, otherwise the generated
        /// range-overlap services do, which can leave an empty list.
        /// </summary>
        public void MergeService(PolicyOrg natpolicy, string strService)
        {
            if (string.IsNullOrEmpty(strService))
            {
                return;
            }
            List<string> listServName = GetOverlapServiceName(natpolicy.listService[0], strService);
            if (listServName.Count > 0)
            {
                natpolicy.listService = listServName;
            }
            else
            {
                natpolicy.listService = GetOverlapServiceRange(natpolicy.listService[0], strService);
            }
        }

        /// <summary>
        /// Creates one overload pool per range, named "ippool-a" for "a-a" and "ippool-a-b"
        /// otherwise, registers each on natBase and returns the names in input order. Every entry
        /// must be in "start-end" form, since both parts are indexed without a length check.
        /// </summary>
        public List<string> GenerateIPPool(List<string> listMappedAddrRange)
        {
            List<string> listPool = new List<string>();
            foreach (string strAddrRange in listMappedAddrRange)
            {
                string[] AddrRange = strAddrRange.Split('-');
                IPPool pool = new IPPool();
                pool.Type = "overload";
                if (AddrRange[0].Equals(AddrRange[1]))
                {
                    pool.Name = "ippool-" + AddrRange[0];

                }
                else
                {
                    pool.Name = "ippool-" + strAddrRange;
                }
                pool.StartIP = AddrRange[0];
                pool.EndIP = AddrRange[1];
                natBase.InsertNatIPPool(pool.Name, pool);
                listPool.Add(pool.Name);
            }
            return listPool;
        }

        /// <summary>
        /// Names the policy with the current natBase.nSeq value; the post-increment leaves the
        /// counter one higher for the next policy from any helper sharing this natBase. The policy
        /// is tied to the static NAT through nNatIndex and NATTag, its nIndex is reset to 0 and it
        /// is appended to listNatPolicy.
        /// </summary>
        public void InsertNatPolicy(string package, string strPolicyID, PolicyOrg natpolicy)
        {
            try
            {
                natpolicy.strName = Convert.ToString(natBase.nSeq++);
                natpolicy.strOriginal = "nat rule";
                natpolicy.nNatIndex = natStatic.nIndex;
                natpolicy.nIndex = 0;
                natpolicy.NATTag = natStatic;
                listNatPolicy.Add(natpolicy);
            }
            catch (Exception e)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + e.Message);
                throw e;
            }

        }
    }
}
