/*
 * Turns one Cisco ASA twice-NAT rule, matched against firewall policy addresses, services and
 * interfaces, into NAT policies. Subclasses implement CheckOverlap, while the shared methods
 * compare both sides first by name and then by range. Address and service values are expanded
 * through the collections on natBase, and overlaps are computed by TuningUtil. Any overlap piece
 * that matches no existing name becomes a new host, range, TCP/UDP service or IP pool object
 * inserted back into natBase. Finished PolicyOrg objects go through InsertNatPolicy, which numbers
 * them from natBase.nSeq and collects them in listNatPolicy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalneTec.Utils;

namespace DalneTec.Model.Tuning
{
    /// <summary>
    /// Subclasses supply CheckOverlap. The other members are shared helpers that read, and
    /// sometimes add to, the object collections held by natBase.
    /// </summary>
    public abstract class ASATwiceNatHelper
    {

        /// <summary>
        /// The twice-NAT rule being converted; InsertNatPolicy copies its nIndex and a reference to
        /// it onto every policy it records.
        /// </summary>
        public CiscoASATwiceNat natTwice;
        public PolicyOrg fwRule;
        /// <summary>
        /// Set with an 'as' cast, so it is null when the constructor receives a NATTuningBase of
        /// another type; most methods here dereference it and would then throw
        /// NullReferenceException.
        /// </summary>
        public NATTuningCiscoASA natBase;
        /// <summary>
        /// Collects every policy passed to InsertNatPolicy, in call order; the constructor starts
        /// it empty.
        /// </summary>
        public List<PolicyOrg> listNatPolicy;
        public NATMergeDepth natMergeDepth;

        /// <summary>
        /// Implemented by each subclass; nothing in this base class calls it.
        /// </summary>
        public abstract bool CheckOverlap();

        public ASATwiceNatHelper(CiscoASATwiceNat nat, PolicyOrg policy, NATTuningBase Base)
        {
            this.natTwice = nat;
            this.fwRule = policy;
            this.natBase = Base as NATTuningCiscoASA;
            this.listNatPolicy = new List<PolicyOrg>();
        }

        protected bool UseCentralNat
        {
            get
            {
                // Central NAT merge needs both the job option and an OS version of OS52 or
                // later. The cast assumes that the current job is a CiscoConvertJob.
                return (ConverterManager.Instance.CurrentConvertJob as CiscoConvertJob).EnableCentralNATMerge
                        && ConverterManager.Instance.CurrentConvertJob.GaldaviaOSVer >= GaldaviaOSVersion.OS52;
            }
        }


        /// <summary>
        /// Scans the policy addresses and returns true at the first non-empty entry that either
        /// equals natAddress exactly or is accepted by natBase.CheckAddressName. Null or empty
        /// entries are skipped, and an empty list gives false.
        /// </summary>
        public bool CheckAddressName(string natAddress, List<string> fwAddress)
        {
            try
            {
                foreach (var addr in fwAddress)
                {

                    if (!string.IsNullOrEmpty(addr))
                    {
                        // The plain string test answers identical names without the natBase
                        // lookup.
                        if (addr.Equals(natAddress)) return true;

                        if (this.natBase.CheckAddressName(natAddress, addr))
                        {
                            return true;
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // Failures are logged before being passed on, so they reach the log even if a
                // caller swallows them.
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + ex.Message);
                throw ex;
            }
            return false;
        }

        /// <summary>
        /// Same scan as CheckAddressName but without the exact-string shortcut: each non-empty
        /// entry goes to natBase.CheckAddressContent, and the first true ends the loop.
        /// </summary>
        public bool CheckAddressContent(string natAddress, List<string> fwAddress)
        {
            try
            {
                foreach (var addr in fwAddress)
                {

                    if (!string.IsNullOrEmpty(addr))
                    {
                        if (this.natBase.CheckAddressContent(natAddress, addr))
                        {
                            return true;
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
        /// Service counterpart of the address checks, with these rules: an empty NAT service
        /// overlaps everything; an empty policy service falls through to false; "ANY" or an
        /// identical name matches without range work. Services use the keyword "ANY", unlike the
        /// address keywords "any" and "all".
        /// </summary>
        public bool CheckServiceOverlap(string strNATServ, string strPolicyServ)
        {
            try
            {
                // Example: strNATServ null with strPolicyServ "tcp-80" returns true before the
                // policy value is looked at.
                if (string.IsNullOrEmpty(strNATServ)) return true;
                if (!string.IsNullOrEmpty(strPolicyServ))
                {
                    if (strPolicyServ == "ANY" || strPolicyServ == strNATServ)
                    {
                        return true;
                    }

                    List<ServiceValueRange> NATLst = this.natBase._FWServiceCollections.GetRangeFormatService(strNATServ);
                    List<ServiceValueRange> PolicyListLst = this.natBase._FWServiceCollections.GetRangeFormatService(strPolicyServ);
                    // If either side yields no port ranges, the result is false.
                    if (NATLst.Count > 0 && PolicyListLst.Count > 0)
                    {
                        int idx = TuningUtil.CheckListServiceOverlap(NATLst, PolicyListLst);
                        // Only a value greater than zero from CheckListServiceOverlap is taken as
                        // an overlap.
                        if (idx > 0) return true;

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
        /// Overwrites index 0 of the source and destination interface lists with the MappedName
        /// from natBase.ASANatIF, or "any" when the ASA name is not a key there. An argument of
        /// "any" leaves that side untouched, and nothing changes when ASANatIF is null. Each
        /// touched list must already hold at least one entry.
        /// </summary>
        public void MergeInterface(PolicyOrg natpolicy, string strFromIntf, string strToIntf)
        {
            var asaIntfs = this.natBase.ASANatIF;
            if (asaIntfs != null)
            {
                if (strFromIntf != "any")
                {
                    natpolicy.listSrcIntf[0] = asaIntfs.ContainsKey(strFromIntf) ?
                            asaIntfs[strFromIntf].MappedName :
                            "any";
                    // Distinct drops a duplicate created by the overwrite; for example, [x, y]
                    // with mapped name y becomes [y]. The assignment also replaces the list
                    // instance.
                    natpolicy.listSrcIntf = natpolicy.listSrcIntf.Distinct().ToList();
                }

                if (strToIntf != "any")
                {
                    natpolicy.listDstIntf[0] = asaIntfs.ContainsKey(strToIntf) ?
                            asaIntfs[strToIntf].MappedName :
                            "any";
                    natpolicy.listDstIntf = natpolicy.listDstIntf.Distinct().ToList();
                }
            }
        }

        /// <summary>
        /// With bReplace true, each touched side becomes a one-entry list holding the mapped name,
        /// so it may start empty. With false it behaves like the three-argument overload: it
        /// overwrites index 0 and then removes duplicates.
        /// </summary>
        public void MergeInterface(PolicyOrg natpolicy, string strFromIntf, string strToIntf, bool bReplace)
        {
            var asaIntfs = this.natBase.ASANatIF;
            if (asaIntfs != null)
            {

                if (strFromIntf != "any")
                {
                    if (bReplace)
                    {
                        var newintf =  asaIntfs.ContainsKey(strFromIntf) ?
                            asaIntfs[strFromIntf].MappedName :
                            "any";
                        // Clear followed by Add keeps the same list instance, whereas the
                        // non-replace path assigns a new list.
                        natpolicy.listSrcIntf.Clear();
                        natpolicy.listSrcIntf.Add(newintf);
                    }
                    else
                    {
                        
                        natpolicy.listSrcIntf[0] = asaIntfs.ContainsKey(strFromIntf) ?
                            asaIntfs[strFromIntf].MappedName :
                            "any";
                        natpolicy.listSrcIntf = natpolicy.listSrcIntf.Distinct().ToList();
                    }
                }

                if (strToIntf != "any")
                {

                    if (bReplace)
                    {

                        var newintf = asaIntfs.ContainsKey(strToIntf) ?
                            asaIntfs[strToIntf].MappedName :
                            "any";
                        natpolicy.listDstIntf.Clear();
                        natpolicy.listDstIntf.Add(newintf);
                    }
                    else
                    {
                        natpolicy.listDstIntf[0] = asaIntfs.ContainsKey(strToIntf) ?
                            asaIntfs[strToIntf].MappedName :
                            "any";
                        natpolicy.listDstIntf = natpolicy.listDstIntf.Distinct().ToList();
                    }
                }
            }
        }

        /// <summary>
        /// find overlap between two set of ip addresses
        /// </summary>
        /// <param name="strPolicyAddr"></param>
        /// <param name="strNatAddr"></param>
        /// <returns></returns>
        public List<string> GetOverlapAddressName(string strPolicyAddr, string strNatAddr)
        {
            // The NAT side uses "any" and the policy side uses "all" as the catch-all keyword. NAT
            // "any" keeps the policy address; policy "all" or an identical name keeps the NAT
            // address.
            if (strNatAddr == "any")
            {
                return new List<string>() { strPolicyAddr };
            }
            else if (strPolicyAddr == "all" || strPolicyAddr == strNatAddr)
            {
                return new List<string>() { strNatAddr };
            }


            //split policy into single
            List<string> polAddrLst = this.natBase._FWAddressCollections.FlatAddress(strPolicyAddr);
            //split nat into single
            List<string> natAddrLst = this.natBase._FWAddressCollections.FlatAddress(strNatAddr);
            // Otherwise both are flattened into member names, and the result is their name overlap
            // from TuningUtil. Ranges are compared separately by GetOverlapAddressRange.
            return TuningUtil.GetListNameOverlap(polAddrLst, natAddrLst);
        }

        /// <summary>
        /// check ip address overlapp
        /// </summary>
        /// <param name="strPolicyAddr"></param>
        /// <param name="strNatAddr"></param>
        /// <returns></returns>
        public List<string> GetOverlapAddressRange(string strPolicyAddr, string strNatAddr)
        {
            //split nat &policy address list into two ranges

            List<string> natAddrLst = this.natBase._FWAddressCollections.GetRangeFormatAddress(strNatAddr);
            List<string> polAddrLst = this.natBase._FWAddressCollections.GetRangeFormatAddress(strPolicyAddr);
            // Here the overlap is computed on range strings. If removing the overlap leaves no NAT
            // range, the NAT name alone is returned. Otherwise, if it leaves no policy range, the
            // policy name alone is returned. Failing both, each overlap piece becomes a generated
            // address. If either side yields no ranges, the result is an empty list.
            List<string> retAddrLst = new List<string>();


            if (natAddrLst.Count > 0 && polAddrLst.Count > 0)
            {

                List<string> retLst = TuningUtil.GetListRangeOverlap(natAddrLst, polAddrLst, true);

                //if the first one less than the second all full overlap
                //return the second
                if (TuningUtil.ListSubtract(natAddrLst, retLst).Count == 0)
                {
                    retAddrLst.Add(strNatAddr);
                    return retAddrLst;
                }
                //if the other case second less than the first all full overlap
                //return the first
                else if (TuningUtil.ListSubtract(polAddrLst, retLst).Count == 0)
                {
                    retAddrLst.Add(strPolicyAddr);
                    return retAddrLst;
                }

                //partial overlap need generate new address
                foreach (var retAddr in retLst)
                {
                    var retFWAddr = GenerateAddressFromRange(retAddr);
                    retAddrLst.Add(retFWAddr);
                }

            }

            return retAddrLst;
        }


        /// <summary>
        /// get overlap address from NAT and Policy generate new address on NAT tunning object
        /// </summary>
        /// <param name="strRange"></param>
        /// <returns></returns>
        public string GenerateAddressFromRange(string strRange)
        {
            // The full IPv4 span maps to the keyword "all", and no object is created.
            if (strRange == "0.0.0.0-255.255.255.255")
            {
                return "all";
            }
            string[] rangeArry = strRange.Split('-');
            //the format got from addresscollect should be one of following
            //ip   ,  ip -ip
            if (rangeArry.Count() != 2)
                return "";

            if (rangeArry[0] == rangeArry[1])
            {
                //ip single
                Address newAddr = new Address();
                newAddr.Name = "h-" + rangeArry[0];
                newAddr.IP = rangeArry[0];
                newAddr.Netmask = "255.255.255.255";
                // The name is built only from the range, so the same range always produces the
                // same name on each call.
                this.natBase.InsertNatAddressIP(newAddr.Name, newAddr);
                return newAddr.Name;
            }
            else
            {

                AddressRange rng = new AddressRange();
                rng.Name = "r-" + strRange;
                rng.IPStart = rangeArry[0];
                rng.IPEnd = rangeArry[1];
                this.natBase.InsertNatAddressRange(rng.Name, rng);
                return rng.Name;
            }
        }


        /// <summary>
        /// find overlap between two set of service
        /// </summary>
        /// <param name="strNatServ"></param>
        /// <param name="strPolicyServ"></param>
        /// <returns></returns>
        public List<string> GetOverlapServiceName(string strPolicyServ, string strNatServ)
        {
            // "ANY" or an identical name returns the NAT service alone. Otherwise both services
            // are expanded by FlatService, and their name overlap is returned.
            if (strPolicyServ == "ANY" || strPolicyServ == strNatServ)
            {
                return new List<string>() { strNatServ };
            }

            //split policy into single
            List<string> polServLst = this.natBase._FWServiceCollections.FlatService(strPolicyServ);
            //split nat into single
            List<string> natServLst = this.natBase._FWServiceCollections.FlatService(strNatServ);
            return TuningUtil.GetListNameOverlap(polServLst, natServLst);
        }

        /// <summary>
        /// check service port overlapp
        /// </summary>
        /// <param name="strNatServ"></param>
        /// <param name="strPolicyServ"></param>
        /// <returns></returns>
        public List<string> GetOverlapServiceRange(string strPolicyServ, string strNatServ)
        {
            //split nat &policy service port list into two ranges

            List<ServiceValueRange> NATServLst = this.natBase._FWServiceCollections.GetRangeFormatService(strNatServ);
            // Both services are converted to ServiceValueRange lists, and each range in their
            // overlap becomes a generated TCP/UDP service. Overlap entries whose type is neither
            // tcp nor udp are not inserted into natBase.
            List<ServiceValueRange> PolicyServLst = this.natBase._FWServiceCollections.GetRangeFormatService(strPolicyServ);
            List<ServiceValueRange> retFWIPPoolLst = TuningUtil.GetListServiceOverlap(NATServLst, PolicyServLst);

            List<string> retAddrLst = new List<string>();
            foreach (var retSrv in retFWIPPoolLst)
            {
                var retFWIPPool = GenerateServTCPUDPFromRange(retSrv);
                retAddrLst.Add(retFWIPPool);
            }

            return retAddrLst;
        }

        /// <summary>
        /// get overlap service from NAT and Policy generate new service on NAT tunning object
        /// </summary>
        /// <param name="Service"></param>
        /// <returns></returns>
        public string GenerateServTCPUDPFromRange(ServiceValueRange Service)
        {
            // Builds a name key and a port value from one range. A "lo-hi" range with equal ends
            // is shortened to a single port in the name only; the value always keeps the original
            // range text in the form "destination:source".
            try
            {
                ServiceTCPUDP setService = new ServiceTCPUDP();

                string strSrcPort = Service.strSrcPortRange;
                string strDstPort = Service.strDstPortRange;

                if (!string.IsNullOrEmpty(Service.strSrcPortRange))
                {
                    string[] srcArry = Service.strSrcPortRange.Split('-');
                    if (srcArry.Count() == 2 && srcArry[0] == srcArry[1])
                    {
                        //port single
                        strSrcPort = srcArry[0];
                    }
                }


                if (!string.IsNullOrEmpty(Service.strDstPortRange))
                {
                    string[] dstArry = Service.strDstPortRange.Split('-');

                    if (dstArry.Count() == 2 && dstArry[0] == dstArry[1])
                    {
                        //port single
                        strDstPort = dstArry[0];
                    }
                }
                //create fw tcp object
                setService.Type = Service.strType;

                string strKey = "";
                string strValue = "";


                // A source that is empty, 0-65535 or 1-65535 counts as any. Example: tcp with
                // source "0-65535" and destination "443-443" gives the name TCP-443 and the value
                // "443-443".
                if (string.IsNullOrEmpty(Service.strSrcPortRange) ||
                    Service.strSrcPortRange == "0-65535"
                    || Service.strSrcPortRange == "1-65535")
                {
                    //src is any
                    strKey += strDstPort;
                    strValue = Service.strDstPortRange;
                }
                else if (string.IsNullOrEmpty(Service.strDstPortRange) || Service.strDstPortRange == "0-65535" || Service.strDstPortRange == "1-65535")
                {
                    strKey += "SRC-" + strSrcPort;
                    strValue = "0-65535" + ":" + Service.strSrcPortRange;
                }
                else
                {
                    // Both sides are specific. Example: source "1000-2000" with destination
                    // "80-80" gives TCP-SRC-1000-2000-DST-80 and "80-80:1000-2000".
                    strKey += "SRC-" + strSrcPort + "-DST-" + strDstPort;
                    strValue = Service.strDstPortRange + ":" + Service.strSrcPortRange;
                }

                // strType is compared case-sensitively. A null type throws here and is logged and
                // rethrown. Any other type leaves Name unassigned and skips the insert below.
                if (Service.strType.Equals("tcp"))
                {
                    setService.Name = "TCP-" + strKey;
                    setService.TCPPort = strValue;
                }
                else if (Service.strType.Equals("udp"))
                {
                    setService.Name = "UDP-" + strKey;
                    setService.UDPPort = strValue;
                }

                if (!string.IsNullOrEmpty(setService.Name))
                {
                    this.natBase.InsertNatServiceTCPUDP(setService.Name, setService);
                }

                return setService.Name;
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception: " + ex.Message);
                throw ex;
            }
        }


        /// <summary>
        /// An empty strService leaves natpolicy unchanged. Only listService[0] is compared, so the
        /// list must hold at least one entry. Matching names replace the whole list; otherwise the
        /// generated range overlap replaces it, even when that overlap is empty.
        /// </summary>
        public void MergeService(PolicyOrg natpolicy, string strService)
        {
            if (string.IsNullOrEmpty(strService)) return;
            List<string> names = GetOverlapServiceName(natpolicy.listService[0], strService);
            if (names.Count > 0)
            {
                natpolicy.listService = names;
            }
            else
            {
                natpolicy.listService = GetOverlapServiceRange(natpolicy.listService[0], strService);
            }
            
        }

        public List<string> GenerateIPPool(List<string> listMappedAddrRange)
        {
            List<string> retLst = new List<string>();
            // Debug.Assert runs only in Debug builds; in a Release build a null list throws
            // NullReferenceException at the foreach.
            System.Diagnostics.Debug.Assert(listMappedAddrRange != null);
            foreach (var ipRange in listMappedAddrRange)
            {
                var mapMappedRng = ipRange.Split('-');
                IPPool pool = new IPPool();
                pool.Type = "overload";
                if (mapMappedRng[0].Equals(mapMappedRng[1]))
                {
                    pool.Name = "ippool-" + mapMappedRng[0];
                }
                else
                {
                    pool.Name = "ippool-" + ipRange;
                }

                pool.StartIP = mapMappedRng[0];
                pool.EndIP = mapMappedRng[1];
                this.natBase.InsertNatIPPool(pool.Name, pool);
                retLst.Add(pool.Name);
            }

            return retLst;
        }

        /// <summary>
        /// check whether there is inclusive ip policy address
        /// </summary>
        /// <param name="strAddr"></param>
        /// <param name="listPolicyAddr"></param>
        /// <returns></returns>
        public bool CheckAddressFullInclusive(string strAddr, List<string> listPolicyAddr, out bool bUseNatAddr)
        {
            // Whenever the method returns false, bUseNatAddr is still true; it is set to false
            // only just before a true return that means the policy side should be used.
            bUseNatAddr = true;
            //get nat address converted strings
            List<string> natAddrLst = this.natBase._FWAddressCollections.GetRangeFormatAddress(strAddr);
            //get policy address converted strings
            List<string> polAddrLst = new List<string>();
            foreach (var pol in listPolicyAddr)
            {
                var converted = this.natBase._FWAddressCollections.GetRangeFormatAddress(pol);
                polAddrLst.AddRange(converted);
            }

            // NAT ranges are compared against the ranges of all policy addresses pooled together.
            var listComm = TuningUtil.GetListRangeOverlap(natAddrLst, polAddrLst, true);
            //no overlap
            if (listComm.Count == 0)
            {
                return false;
            }
            //only one overlap range, full inclusive
            else if (listComm.Count == 1)
            {
                if (natAddrLst[0] == listComm[0])
                {
                    bUseNatAddr = true;
                    return true;
                }
                else if (polAddrLst.Count == 1 && polAddrLst[0] == listComm[0])
                {
                    bUseNatAddr = false;
                    return true;
                }
                else
                    return false;
            }
            //more than one overlap range
            else if (listComm.Count > 1)
            {
                // Several overlap pieces are merged first. The NAT address is kept when some
                // merged range overlaps the first NAT range in exactly that range, that is, it
                // covers the range completely.
                List<string> retLst = TuningUtil.MergeListRangeOverlap(listComm);
                if (retLst.Count > 0)
                {
                    foreach (var rng in retLst)
                    {
                        var overla = TuningUtil.GetRangeOverlap(rng, natAddrLst[0], true);
                        if (natAddrLst[0].Equals(overla))
                        {
                            bUseNatAddr = true;
                            return true;
                        }
                    }
                }

                // Otherwise the policy counts as inside NAT when every policy range string appears
                // among the overlap pieces.
                List<string> retNameUnion = TuningUtil.GetListNameOverlap(polAddrLst, listComm);
                if (retNameUnion.Count == polAddrLst.Count)
                {
                    bUseNatAddr = false;
                    return true;
                }
            }

            return false;
        }


        /// <summary>
        /// check whether there is partial overlapped ip policy address
        /// </summary>
        /// <param name="strAddr"></param>
        /// <param name="listPolicyAddr"></param>
        /// <returns></returns>
        public bool CheckAddressPartialOverlap(string strAddr, List<string> listPolicyAddr)
        {

            List<string> natAddrLst = this.natBase._FWAddressCollections.GetRangeFormatAddress(strAddr);
            //get policy address converted strings
            List<string> polAddrLst = new List<string>();
            foreach (var pol in listPolicyAddr)
            {
                var converted = this.natBase._FWAddressCollections.GetRangeFormatAddress(pol);
                polAddrLst.AddRange(converted);
            }

            // True when any NAT range meets any policy range. This does not rule out full
            // inclusion, which is why CalculateAddressContent calls it only after
            // CheckAddressFullInclusive has failed.
            var listComm = TuningUtil.GetListRangeOverlap(natAddrLst, polAddrLst, true);
            if (listComm.Count == 0) return false;
            return true;
        }

        /// <summary>
        /// seperate nat and policy address list, compare each other,
        /// find the overlapped part and ranges that are otherwise not overlapped
        /// </summary>
        /// <param name="listNatAddr">A set of address ranges defined by NAT policy</param>
        /// <param name="listPolicyAddr">A set of address ranges defined by security policy</param>
        /// <returns>return the fw address that only can be used on nat</returns>
        public List<string> CalculateAddressContent(List<string> listNatAddr, List<string> listPolicyAddr)
        {
            // Results are appended per NAT address, in order. Full inclusion adds either the NAT
            // name or every policy name. Partial overlap adds one name per overlap piece. No
            // overlap adds nothing. The same name can therefore appear more than once.
            List<string> retLst = new List<string>();


            foreach (var natAddr in listNatAddr)
            {
                // The starting value is always overwritten through the out parameter.
                bool bUseNatAddr = true;

                //check address full inclusive
                if (CheckAddressFullInclusive(natAddr, listPolicyAddr, out bUseNatAddr))
                {
                    var allpol = String.Join(",", listPolicyAddr.ToArray());
                    ConverterManager.Instance.CurrentLogger.Debug("Detect address full inclusive between nat address " + natAddr + " and policy address " + allpol);
                    if (bUseNatAddr)
                    {
                        retLst.Add(natAddr);
                    }
                    else
                    {
                        retLst.AddRange(listPolicyAddr);
                    }
                }
                //partial overlapped, exist overlaped part and non-ovelapped part
                else if (CheckAddressPartialOverlap(natAddr, listPolicyAddr))
                {
                    var allpol = String.Join(",", listPolicyAddr.ToArray());
                    ConverterManager.Instance.CurrentLogger.Debug("Detect address partial overlap between nat address " + natAddr + " and policy address " + allpol);


                    List<string> natAddrLst = this.natBase._FWAddressCollections.GetRangeFormatAddress(natAddr);
                    //get policy address converted strings
                    //to get back policy address from range
                    //we cannot use address format that need multi-time mapping
                    Dictionary<string, string> map = new Dictionary<string, string>();
                    List<string> polAddrLst = new List<string>();
                    foreach (var pol in listPolicyAddr)
                    {
                        var polConvert = this.natBase._FWAddressCollections.GetRangeFormatAddress(pol);
                        //reverse the address range to address name
                        foreach (var convertedPolRange in polConvert)
                        {
                            if (!map.ContainsKey(convertedPolRange))
                            {                                
                                map.Add(convertedPolRange, pol);
                            }
                            polAddrLst.Add(convertedPolRange);
                        }
                    }


                    var listComm = TuningUtil.GetListRangeOverlap(natAddrLst, polAddrLst, true);
                    if (listComm.Count > 0)
                    {
                        foreach (var rng in listComm)
                        {
                            //map back the policy address
                            if (map.ContainsKey(rng))
                            {
                                // A piece equal to a whole range of some policy reuses that
                                // policy's name instead of generating an h- or r- object.
                                retLst.Add(map[rng]);
                            }
                            //otherwise generate new address
                            else
                            {
                                var newFWAddr = GenerateAddressFromRange(rng);
                                retLst.Add(newFWAddr);
                            }
                        }
                    }
                }
                else
                {

                    var allpol = String.Join(",", listPolicyAddr.ToArray());
                    ConverterManager.Instance.CurrentLogger.Debug("Detect address no overlap between nat address " + natAddr + " and policy address " + allpol);
                    //no overlap
                }
            }

            return retLst;
        }


        /// <summary>
        /// Calculate overlapped address, if given access address is bigger than nat
        /// use nat address content, otherwise generate it
        /// </summary>
        /// <param name="NatSrcAddr">Source address from NAT domain</param>
        /// <param name="listSrcAddr">Source address list from access rule domain</param>
        /// <returns></returns>
        public List<string> CalculateAddress(string NatSrcAddr, List<string> listSrcAddr)
        {
            // Tries matching by flattened member names first and falls back to range content only
            // when no names are shared.
            List<string> retLst = new List<string>();
            List<string> polAddrLst = new List<string>();
            List<string> natAddrLst = new List<string>();

            //nat src is any, policy address is no related
            //skip next processing
            if (NatSrcAddr.Equals("any"))
            {
                // The caller's own list instance is returned, not a copy.
                return listSrcAddr;
            }

            foreach (var src in listSrcAddr)
            {
                // A policy entry of "all" stops the scan immediately and yields the NAT address
                // alone, whatever entries came before it.
                if (src.Equals("all"))
                {
                    retLst.Add(NatSrcAddr);
                    return retLst;
                }
                else
                    polAddrLst.AddRange(this.natBase._FWAddressCollections.FlatAddress(src));
            }
            natAddrLst.AddRange(this.natBase._FWAddressCollections.FlatAddress(NatSrcAddr));
            retLst = TuningUtil.GetListNameOverlap(polAddrLst, natAddrLst);


            //has exact overlap address name
            if (retLst.Count > 0)
            {
                //the same
                if (TuningUtil.ListEqual(retLst, natAddrLst))
                {
                    return new List<string>() { NatSrcAddr };
                }

                //some overlap address name some new range, calculate tierd
                List<string> remaining = new List<string>();
                // Collects the policy members not matched by name; duplicates in polAddrLst are
                // kept.
                foreach (var polAddr in polAddrLst)
                {
                    if (!retLst.Contains(polAddr))
                    {
                        remaining.Add(polAddr);
                    }
                }

                //address name seperate full overlap and partial overlap
                //calculate partial overlap
                if (remaining.Count > 0)
                {
                    var addresslst = CalculateAddressContent(natAddrLst, remaining);
                    if (addresslst.Count > 0)
                    {
                        // Only the first policy address is compared here. When its merged ranges
                        // equal the NAT's merged ranges, the original policy list is returned
                        // unchanged.
                        var polRange = this.natBase._FWAddressCollections.GetRangeFormatAddress(listSrcAddr[0]);
                        if (polRange.Count > 1)
                        {
                            polRange = TuningUtil.MergeListRangeOverlap(polRange);
                        }

                        var natAddrRange = this.natBase._FWAddressCollections.GetRangeFormatAddress(NatSrcAddr);
                        if (natAddrRange.Count > 1)
                        {
                            natAddrRange = TuningUtil.MergeListRangeOverlap(natAddrRange);
                        }

                        if (TuningUtil.ListEqual(polRange, natAddrRange))
                        {
                            return listSrcAddr;
                        }


                        // Otherwise the content-derived names are appended after the name matches.
                        retLst.AddRange(addresslst);
                    }
                }
                else if (remaining.Count == 0)
                {
                    //all the access address overlapped exactly
                    //keep address name
                    return listSrcAddr;
                }



            }
            //no address name only address content
            else
            {
                //calculate the address range overlap
                var addresslst = CalculateAddressContent(natAddrLst, polAddrLst);
                // With no shared names, the range results are compared with each side. Equal to
                // the NAT members gives the NAT name; equal to the flattened policy members gives
                // the original policy list; anything else gives the generated pieces. An empty
                // result leaves the list empty.
                if (addresslst.Count > 0)
                {
                    //if all overlap
                    if (TuningUtil.ListEqual(natAddrLst, addresslst))
                    {
                        retLst.Add(NatSrcAddr);
                    }
                    else if (TuningUtil.ListEqual(polAddrLst, addresslst))
                    {
                        retLst.AddRange(listSrcAddr);
                    }
                    else
                    {
                        retLst.AddRange(addresslst);
                    }
                }
            }

            return retLst;
        }


        public void InsertNatPolicy(string package, string strPolicyID, PolicyOrg natpolicy)
        {
            // The name is the current natBase.nSeq, which is then incremented; for example, nSeq 7
            // names the policy "7" and leaves 8 for the next call. nNatIndex and NATTag tie the
            // policy to natTwice, and nIndex is reset to 0.
            natpolicy.strName = Convert.ToString(natBase.nSeq++);
            natpolicy.strOriginal = "nat rule";
            natpolicy.nNatIndex = natTwice.nIndex;
            natpolicy.nIndex = 0;
            natpolicy.NATTag = natTwice;
            this.listNatPolicy.Add(natpolicy);
        }

    }
}
