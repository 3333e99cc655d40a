/*
 * Decides whether a Cisco ASA dynamic NAT object applies to one firewall policy and, when it does,
 * turns that policy, or a narrowed clone of it, into a source-NAT policy. The abstract base holds
 * the shared matching and merging helpers, which resolve address and service objects through the
 * address and service collections of the ASA tuning object. The host subclass reads its merge
 * depth in its constructor and runs ordered rule chains in CheckOverlap and
 * ApplyDynamicNatByRuleSet. Each NAT policy stamped here takes its name from the tuning object's
 * shared nSeq counter and points back at the NAT object through nNatIndex and NATTag. Generated
 * address and service objects are registered on the tuning object, and a generated IP pool is
 * cached on the NAT object, so they outlive this helper.
 */
#region Using Directives
using DalneTec.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
#endregion Using Directives

namespace DalneTec.Model.Tuning
{
    public abstract class ASADynamicNatHelper
    {
        /// <summary>
        /// NAT object being applied; its RealAddr, real address ranges, mapped type and pool drive
        /// every check and merge below.
        /// </summary>
        public CiscoASADynamicNat natDynamic;
        /// <summary>
        /// Firewall policy under examination; ApplyDynamicNatByRuleSet edits it in place when its
        /// source list needs no narrowing.
        /// </summary>
        public PolicyOrg fwRule;
        /// <summary>
        /// Assigned with an `as` cast, so it is null whenever the constructor receives a tuning
        /// object of another type, and every collection lookup below would then throw.
        /// </summary>
        public NATTuningCiscoASA natBase;
        /// <summary>
        /// Accumulates the NAT policies this helper creates; ApplyDynamicNatByRuleSet returns this
        /// same list instance.
        /// </summary>
        public List<PolicyOrg> listNatPolicy;
        /// <summary>
        /// Assigned by the subclass constructor; Off disables matching, Name enables the name
        /// rules, Content adds the range rules on top.
        /// </summary>
        public NATMergeDepth natMergeDepth;
        /// <summary>
        /// Backing cache for listRangeOverlap; stays null until that property is first read.
        /// </summary>
        private List<string> _listRangeOverlap;

        #region Constructor/Destructor
        public ASADynamicNatHelper(CiscoASADynamicNat nat, PolicyOrg policy, NATTuningBase Base)
        {
            natDynamic = nat;
            fwRule = policy;
            natBase = Base as NATTuningCiscoASA;
            listNatPolicy = new List<PolicyOrg>();
        }
        #endregion Constructor/Destructor

        #region Check Match
        /// <summary>
        /// Each helper kind reports here whether the NAT object's real side matches fwRule, using
        /// the depth held in natMergeDepth.
        /// </summary>
        public abstract bool CheckOverlap();
        /// <summary>
        /// Returns true on the first firewall address that either equals the NAT address or is
        /// judged a name match by the tuning object; null or empty entries are skipped, and an
        /// empty list gives false.
        /// </summary>
        public bool CheckAddressName(string natAddress, List<string> fwAddress)
        {

            try
            {
                foreach (string nAddr in fwAddress)
                {
                    if (!string.IsNullOrEmpty(nAddr))
                    {
                        if (nAddr.Equals(natAddress))
                        {
                            return true;
                        }
                        else
                        {
                            if (natBase.CheckAddressName(natAddress, nAddr))
                            {
                                return true;
                            }
                            continue;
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
        /// Compares by resolved IP ranges rather than names; returns false when the NAT address
        /// neither resolves to ranges nor is a literal IP.
        /// </summary>
        public bool CheckAddressContent(string natAddress, List<string> fwAddress)
        {
            try
            {
                List<string> listRangeNAT = natBase._FWAddressCollections.GetRangeFormatAddress(natAddress);
                // The NAT address is a known object with ranges, so each firewall entry is handed
                // to the tuning object's own content comparison.
                if (listRangeNAT.Count > 0)
                {
                    foreach (string nAddr in fwAddress)
                    {
                        if (!string.IsNullOrEmpty(nAddr))
                        {
                            if (natBase.CheckAddressContent(natAddress, nAddr))
                            {
                                return true;
                            }
                            continue;
                        }
                    }
                }
                else
                {
                    if (TuningUtil.IsIPAddress(natAddress))
                    {
                        foreach (string nAddr in fwAddress)
                        {
                            if (!string.IsNullOrEmpty(nAddr))
                            {
                                List<string> listRangeFW = natBase._FWAddressCollections.GetRangeFormatAddress(nAddr);
                                List<string> listRange = new List<string>();
                                listRange.Add(natAddress + "-" + natAddress);
                                List<string> listOverlap = TuningUtil.GetListRangeOverlap(listRange, listRangeFW, true);
                                if (listOverlap.Count > 0)
                                {
                                    return true;
                                }
                                continue;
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
        /// An empty NAT service counts as matching every service; an empty policy service never
        /// matches a non-empty NAT service.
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
                    // "ANY" on the policy side or identical names match without resolving ports.
                    if (strPolicyServ == "ANY" || strPolicyServ == strNATServ)
                    {
                        return true;
                    }

                    List<ServiceValueRange> listNATServRange = natBase._FWServiceCollections.GetRangeFormatService(strNATServ);
                    List<ServiceValueRange> listPolicyServRange = natBase._FWServiceCollections.GetRangeFormatService(strPolicyServ);
                    // If either side resolves to no port ranges, the services are treated as
                    // disjoint and false is returned.
                    if (listNATServRange.Count > 0 && listPolicyServRange.Count > 0)
                    {
                        int checkOverlap = TuningUtil.CheckListServiceOverlap(listNATServRange, listPolicyServRange);
                        if (checkOverlap > 0)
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

        #endregion Check Match

        #region Merge
        /// <summary>
        /// Only index 0 of each interface list is rewritten, so both lists must already hold at
        /// least one entry; the whole method does nothing when the tuning object has no interface
        /// map.
        /// </summary>
        public void MergeInterface(PolicyOrg natpolicy, string strFromIntf, string strToIntf)
        {
            Dictionary<string, ASANatIF> ASANatIF = natBase.ASANatIF;
            if (ASANatIF != null)
            {
                if (strFromIntf != "any")
                {
                    // An interface missing from the map is replaced by "any"; Distinct then
                    // removes a duplicate if that value already appeared later in the list.
                    natpolicy.listSrcIntf[0] = ASANatIF.ContainsKey(strFromIntf) ? ASANatIF[strFromIntf].MappedName : "any";
                    natpolicy.listSrcIntf = natpolicy.listSrcIntf.Distinct().ToList();
                }
                if (strToIntf != "any")
                {
                    natpolicy.listDstIntf[0] = ASANatIF.ContainsKey(strToIntf) ? ASANatIF[strToIntf].MappedName : "any";
                    natpolicy.listDstIntf = natpolicy.listDstIntf.Distinct().ToList();
                }

            }
        }

        /// <summary>
        /// A policy side of "all" or an identical name yields the NAT name, a NAT side of "any"
        /// yields the policy name; otherwise both are flattened to member names and only shared
        /// names are returned, which may be none.
        /// </summary>
        public List<string> GetOverlapAddressName(string strPolicyAddr, string strNatAddr)
        {
            if (strPolicyAddr == "all" || strPolicyAddr == strNatAddr)
            {
                return new List<string> { strNatAddr };
            }
            else if (strNatAddr == "any")
            {
                return new List<string> { strPolicyAddr };
            }
            else
            {
                List<string> listAddrPolicy = natBase._FWAddressCollections.FlatAddress(strPolicyAddr);
                List<string> listAddrNAT = natBase._FWAddressCollections.FlatAddress(strNatAddr);
                return TuningUtil.GetListNameOverlap(listAddrPolicy, listAddrNAT);
            }

        }

        /// <summary>
        /// Same shortcut as addresses, with "ANY" as the wildcard; otherwise returns the member
        /// service names common to both flattened objects, possibly an empty list.
        /// </summary>
        public List<string> GetOverlapServiceName(string strPolicyServ, string strNatServ)
        {
            if (strPolicyServ == "ANY" || strPolicyServ == strNatServ)
            {
                /* return NAT Service object name */
                return new List<string> { strNatServ };
            }
            else
            {
                List<string> listServPolicy = natBase._FWServiceCollections.FlatService(strPolicyServ);
                List<string> listServNAT = natBase._FWServiceCollections.FlatService(strNatServ);
                return TuningUtil.GetListNameOverlap(listServPolicy, listServNAT);
            }
        }

        /// <summary>
        /// Used when no service names are shared: each overlapping port range becomes a generated
        /// TCP/UDP service whose name is returned in place of the originals.
        /// </summary>
        public List<string> GetOverlapServiceRange(string strPolicyServ, string strNatServ)
        {
            List<ServiceValueRange> ListRangeNAT = natBase._FWServiceCollections.GetRangeFormatService(strNatServ);
            List<ServiceValueRange> ListRangePolicy = natBase._FWServiceCollections.GetRangeFormatService(strPolicyServ);
            /* return Overlap - with port number change service name */
            List<ServiceValueRange> ListOverlap = TuningUtil.GetListServiceOverlap(ListRangeNAT, ListRangePolicy);

            List<string> ListRange = new List<string>();
            foreach (ServiceValueRange Service in ListOverlap)
            {
                string strName = GenerateServTCPUDPFromRange(Service);
                ListRange.Add(strName);
            }
            return ListRange;
        }

        /// <summary>
        /// Builds and registers a service object named after the port range; a range whose two ends
        /// are equal is shortened to one port in the name only.
        /// </summary>
        public string GenerateServTCPUDPFromRange(ServiceValueRange Service)
        {
            try
            {
                ServiceTCPUDP addObj = new ServiceTCPUDP();

                string tcpsrc = Service.strSrcPortRange;
                string tcpdst = Service.strDstPortRange;

                // For example "80-80" splits into two equal parts and names the port as "80",
                // while "80-90" is kept whole.
                if (!string.IsNullOrEmpty(Service.strSrcPortRange))
                {
                    string[] listPort = Service.strSrcPortRange.Split(new char[] { '-' });
                    if (listPort.Count() == 2 && listPort[0] == listPort[1])
                    {
                        tcpsrc = listPort[0];
                    }
                }

                if (!string.IsNullOrEmpty(Service.strDstPortRange))
                {
                    string[] listPort = Service.strDstPortRange.Split(new char[] { '-' });
                    if (listPort.Count() == 2 && listPort[0] == listPort[1])
                    {
                        tcpdst = listPort[0];
                    }
                }

                /* set up service object */
                addObj.Type = Service.strType;
                string strName = "";
                string strPort = "";
                // A missing or full source range (0-65535 or 1-65535) names by destination only; a
                // full destination names by source; otherwise both are named.
                if (string.IsNullOrEmpty(Service.strSrcPortRange) || Service.strSrcPortRange == "0-65535" || Service.strSrcPortRange == "1-65535")
                {
                    // E.g. tcp with source "0-65535" and destination "80-80" gives name "TCP-80"
                    // and TCP port "80-80".
                    strName += tcpdst;
                    strPort = Service.strDstPortRange;
                }
                else if (string.IsNullOrEmpty(Service.strDstPortRange) || Service.strDstPortRange == "0-65535" || Service.strDstPortRange == "1-65535")
                {
                    strName += "SRC-" + tcpsrc;
                    // Port strings take the form destination:source, so a source-only service gets
                    // a full destination range in front, e.g. "0-65535:1024-2048" named
                    // "TCP-SRC-1024-2048".
                    strPort = "0-65535:" + Service.strSrcPortRange;
                }
                else
                {
                    strName += "SRC-" + tcpsrc + "-DST-" + tcpdst;
                    // E.g. source "1000-1000" and destination "443-443" give
                    // "TCP-SRC-1000-DST-443" with port "443-443:1000-1000".
                    strPort = Service.strDstPortRange + ":" + Service.strSrcPortRange;
                }
                // Only "tcp" and "udp" types receive a name and port; any other type is given no
                // name here and is therefore not registered.
                if (Service.strType.Equals("tcp"))
                {
                    addObj.Name = "TCP-" + strName;
                    addObj.TCPPort = strPort;
                }
                else if (Service.strType.Equals("udp"))
                {
                    addObj.Name = "UDP-" + strName;
                    addObj.UDPPort = strPort;
                }
                if (!string.IsNullOrEmpty(addObj.Name))
                {
                    natBase.InsertNatServiceTCPUDP(addObj.Name, addObj);
                }

                return addObj.Name;
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception: " + ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Only the first service of the NAT policy is compared; an empty NAT service leaves the
        /// policy unchanged.
        /// </summary>
        public void MergeService(PolicyOrg natpolicy, string strService)
        {
            if (string.IsNullOrEmpty(strService))
                return;
            /*  Get Merge service object */
            List<string> listService = GetOverlapServiceName(natpolicy.listService[0], strService);
            // Shared member names are preferred; otherwise generated range services replace the
            // list, which ends up empty if the ports do not overlap at all.
            if (listService.Count > 0)
            {
                natpolicy.listService = listService;
            }
            else
            {
                /* Generate temp service object when not have name Overlap */
                natpolicy.listService = GetOverlapServiceRange(natpolicy.listService[0], strService);
            }
        }

        /// <summary>
        /// Stamps a policy as a NAT rule without adding it to listNatPolicy; InsertNatPolicy
        /// performs the same stamping and also adds it.
        /// </summary>
        public void UpdateNatPolicy(PolicyOrg natpolicy)
        {
            try
            {
                // Post-increment hands out the current counter and advances the shared value, e.g.
                // nSeq 7 names the policy "7" and leaves nSeq at 8.
                int num = natBase.nSeq++;
                natpolicy.strName = Convert.ToString(num);
                natpolicy.strOriginal = "nat rule";
                natpolicy.nNatIndex = natDynamic.nIndex;
                natpolicy.nIndex = 0;
                natpolicy.NATTag = natDynamic;
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + ex.Message);
                throw ex;
            }
        }
        #endregion Merge

        #region Dynamic PAT
        /// <summary>
        /// Name rule 1: the rule's source is exactly the NAT object and nothing else.
        /// </summary>
        protected List<string> HostHideNat_Name_Rule1()
        {
            List<string> retList = new List<string>();
            if (fwRule.listSrcAddr.Count == 1 && fwRule.listSrcAddr[0] == natDynamic.ObjectName)
            {
                retList.Add(natDynamic.ObjectName);
            }
            return retList;
        }

        /// <summary>
        /// Name rule 2: the NAT object is one of several sources.
        /// </summary>
        protected List<string> HostHideNat_Name_Rule2()
        {
            List<string> retList = new List<string>();
            if (fwRule.listSrcAddr.Contains(natDynamic.ObjectName))
            {
                retList.Add(natDynamic.ObjectName);
            }
            return retList;
        }
        /// <summary>
        /// Name rule 3: the NAT object is a member of some source group once flattened; the object
        /// name is returned once, at the first group that holds it.
        /// </summary>
        protected List<string> HostHideNat_Name_Rule3()
        {
            List<string> retList = new List<string>();
            foreach (string strSrc in fwRule.listSrcAddr)
            {
                List<string> listAddrPolicy = natBase._FWAddressCollections.FlatAddress(strSrc);
                if (listAddrPolicy.Contains(natDynamic.ObjectName))
                {
                    retList.Add(natDynamic.ObjectName);
                    return retList;
                }
            }
            return retList;
        }

        /// <summary>
        /// Overlap between the rule's source ranges and the NAT object's real ranges, computed on
        /// first use and reused for the life of this helper, so it reflects those lists as they
        /// were at that first read.
        /// </summary>
        protected List<string> listRangeOverlap
        {
            get
            {
                if (_listRangeOverlap == null)
                {
                    _listRangeOverlap = TuningUtil.GetListRangeOverlap(fwRule.listSrcAddrRange, natDynamic.listRealAddrRange, true);
                }
                return _listRangeOverlap;
            }
        }
        /// <summary>
        /// Content rule 1: a source of "all" covers the NAT object, so the object name is used as
        /// the source.
        /// </summary>
        protected List<string> HostHideNat_Content_Rule1()
        {
            List<string> retList = new List<string>();
            if (fwRule.listSrcAddr.Contains("all"))
            {
                retList.Add(natDynamic.ObjectName);
            }
            return retList;
        }
        /// <summary>
        /// Content rule 2: when the overlap equals the NAT object's real ranges, the object lies
        /// wholly inside the rule's sources and its name is used.
        /// </summary>
        protected List<string> HostHideNat_Content_Rule2()
        {
            List<string> retList = new List<string>();
            if (TuningUtil.ListEqual(listRangeOverlap, natDynamic.listRealAddrRange))
            {
                retList.Add(natDynamic.ObjectName);
            }
            return retList;
        }
        /// <summary>
        /// Content rule 3: when the overlap equals the rule's own ranges, the rule's sources lie
        /// inside the NAT object and are kept; the rule's own list instance is returned.
        /// </summary>
        protected List<string> HostHideNat_Content_Rule3()
        {

            if (TuningUtil.ListEqual(listRangeOverlap, fwRule.listSrcAddrRange))
            {
                return fwRule.listSrcAddr;
            }
            else
            {
                return new List<string>();
            }
        }
        /// <summary>
        /// Content rule 4: each overlapping range is turned into a generated address object and
        /// those names are returned.
        /// </summary>
        protected List<string> HostHideNat_Content_Rule4()
        {
            List<string> retList = new List<string>();
            foreach (string strRange in listRangeOverlap)
            {
                string strAddrName = GenerateAddressFromRange(strRange);
                retList.Add(strAddrName);
            }
            return retList;
        }
        /// <summary>
        /// The range string must contain a '-' between its two ends, otherwise indexing the second
        /// part throws.
        /// </summary>
        protected string GenerateAddressFromRange(string strRange)
        {
            string[] listIP = strRange.Split(new char[] { '-' });
            if (listIP[0] == listIP[1])
            {
                Address addObj = new Address();
                addObj.Name = "h-" + listIP[0];
                addObj.IP = listIP[0];
                addObj.Netmask = "255.255.255.255";

                natBase.InsertNatAddressIP(addObj.Name, addObj);

                return addObj.Name;
            }
            else
            {
                AddressRange addObj = new AddressRange();
                addObj.Name = "r-" + strRange;
                addObj.IPStart = listIP[0];
                addObj.IPEnd = listIP[1];

                natBase.InsertNatAddressRange(addObj.Name, addObj);

                return addObj.Name;
            }
        }
        /// <summary>
        /// Interface mapping marks the policy for interface source NAT; ip or ippool mapping marks
        /// it for pool NAT and attaches the pool name; other mapped types leave the NAT type
        /// untouched.
        /// </summary>
        protected void SetupNatObject(PolicyOrg natpolicy)
        {
            if (natDynamic.MappedType == "interface")
            {
                natpolicy.UpdateNATType(true, false, SNATType.Interface);
            }

            else if (natDynamic.MappedType == "ip" || natDynamic.MappedType == "ippool")
            {
                // The pool is generated once and stored on the NAT object, so later policies using
                // the same NAT object reuse the same pool.
                if (natDynamic.IPPool == null)
                {
                    natDynamic.IPPool = natDynamic.GenerateIPPool(natBase);
                }
                natpolicy.UpdateNATType(true, false, SNATType.IPPool);
                if (natpolicy.listPoolName == null)
                {
                    natpolicy.listPoolName = new List<string>();
                }
                natpolicy.listPoolName.Add(natDynamic.IPPool.Name);
            }

        }
        /// <summary>
        /// Only policies that came from a firewall rule get a comment, formed from the rule's
        /// comment plus the NAT object's comment parts joined with "-".
        /// </summary>
        protected void GenerateComment(PolicyOrg natpolicy)
        {
            if (natBase.IsFirewallPolicy(fwRule.strOriginal))
            {
                natpolicy.strAutoGenComment = fwRule.strAutoGenComment + " applied by " + string.Join("-", natDynamic.Comment);
            }
        }

        /// <summary>
        /// Same stamping as UpdateNatPolicy, and the policy is then added to listNatPolicy.
        /// </summary>
        public void InsertNatPolicy(string package, string strPolicyID, PolicyOrg natpolicy)
        {
            int num = natBase.nSeq++;
            natpolicy.strName = Convert.ToString(num);
            natpolicy.strOriginal = "nat rule";
            natpolicy.nNatIndex = natDynamic.nIndex;
            natpolicy.nIndex = 0;
            natpolicy.NATTag = natDynamic;
            listNatPolicy.Add(natpolicy);
        }

        #endregion Dynamic PAT

    }

    /// <summary>
    /// Applies an object dynamic NAT to a rule by matching the rule's source against the NAT
    /// object's real address.
    /// </summary>
    public class ASADynamicNatHostHelper : ASADynamicNatHelper
    {
        #region Constructor/Destructor
        public ASADynamicNatHostHelper(CiscoASADynamicNat nat, PolicyOrg policy, NATTuningBase Base) :
            base(nat, policy, Base)
        {
            // The depth comes from the tuning object's per-type settings for object dynamic NAT.
            natMergeDepth = natBase.ASANatMergeDepth[CiscoASANATType.ObjectDynamicNat];
        }
        #endregion Constructor/Destructor


        #region Dynamic PAT
        #region Check Match
        /// <summary>
        /// Match level 1: source interface matches and the NAT real address is literally listed
        /// among the rule's sources.
        /// </summary>
        private bool DynamicNat_Policy_1_1()
        {
            bool isIFMatch = natDynamic.CheckSrcIntfMatch(fwRule, natDynamic.RealIF, natBase);
            bool isAddrMatch = fwRule.listSrcAddr.Contains(natDynamic.RealAddr);
            if (isIFMatch)
            {
                if (isAddrMatch)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Match level 2: source interface matches and the real address matches a source by name,
        /// directly or through the tuning object.
        /// </summary>
        private bool DynamicNat_Policy_1_2()
        {
            bool isIFMatch = natDynamic.CheckSrcIntfMatch(fwRule, natDynamic.RealIF, natBase);
            bool isAddrMatch = CheckAddressName(natDynamic.RealAddr, fwRule.listSrcAddr);
            if (isIFMatch)
            {
                if (isAddrMatch)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Match level 3: compares by IP content; a rule with source "all" matches unless the job's
        /// restricted address setting is on, in which case it never matches here.
        /// </summary>
        private bool DynamicNat_Policy_1_3()
        {
            bool isAllowedRestrictedSrcAny = ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch;
            if (isAllowedRestrictedSrcAny && fwRule.listSrcAddr.Contains("all"))
            {
                return false;
            }
            bool isIFMatch = natDynamic.CheckSrcIntfMatch(fwRule, natDynamic.RealIF, natBase);
            bool isAddrMatch = fwRule.listSrcAddr.Contains("all") || CheckAddressContent(natDynamic.RealAddr, fwRule.listSrcAddr);
            if (isIFMatch)
            {
                if (isAddrMatch)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Checks run from the strictest level down and stop at the first hit; the Name depth uses
        /// levels 1 and 2, Content adds level 3, and any other depth returns false.
        /// </summary>
        public override bool CheckOverlap()
        {
            try
            {
                if (natMergeDepth == NATMergeDepth.Off)
                {
                    return false;
                }

                bool isDynOvl;
                if (natMergeDepth == NATMergeDepth.Name ||
                    natMergeDepth == NATMergeDepth.Content)
                {
                    isDynOvl = DynamicNat_Policy_1_1();
                    if (isDynOvl)
                    {
                        return true;
                    }
                    isDynOvl = DynamicNat_Policy_1_2();
                    if (isDynOvl)
                    {
                        return true;
                    }
                    if (natMergeDepth == NATMergeDepth.Content)
                    {
                        isDynOvl = DynamicNat_Policy_1_3();
                        if (isDynOvl)
                        {
                            return true;
                        }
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
        #endregion Check Match

        /// <summary>
        /// Finds the source addresses the NAT policy should carry, trying the name rules first and
        /// the content rules only at Content depth; an empty result means the NAT does not apply.
        /// </summary>
        private List<string> GetSrcAddrOverlap()
        {
            if (natMergeDepth == NATMergeDepth.Off)
            {
                return new List<string>();
            }
            bool isAllowedRestrictedSrcAny = ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch;
            // With the restricted setting on, a rule whose source includes "all" is rejected
            // outright, so content rule 1 can only fire when that setting is off.
            if (isAllowedRestrictedSrcAny && fwRule.listSrcAddr.Contains("all"))
            {
                return new List<string>();
            }
            List<string> retList;
            if (natMergeDepth == NATMergeDepth.Name ||
                natMergeDepth == NATMergeDepth.Content)
            {
                retList = HostHideNat_Name_Rule1();
                if (retList.Count > 0)
                {
                    return retList;
                }
                retList = HostHideNat_Name_Rule2();
                if (retList.Count > 0)
                {
                    return retList;
                }
                retList = HostHideNat_Name_Rule3();
                if (retList.Count > 0)
                {
                    return retList;
                }
            }
            if (natMergeDepth == NATMergeDepth.Content)
            {
                retList = HostHideNat_Content_Rule1();
                if (retList.Count > 0)
                {
                    return retList;
                }
                retList = HostHideNat_Content_Rule2();
                if (retList.Count > 0)
                {
                    return retList;
                }
            }
            return new List<string>();
        }

        /// <summary>
        /// Returns listNatPolicy unchanged when no source overlap is found.
        /// </summary>
        public List<PolicyOrg> ApplyDynamicNatByRuleSet(string package)
        {
            List<string> listSrcAddr = GetSrcAddrOverlap();
            if (listSrcAddr.Count == 0)
            {
                return listNatPolicy;
            }

            // A differing source list means the NAT covers only part of the rule, so a clone is
            // narrowed to the overlap and becomes a new NAT policy.
            bool isChangeSrcAddr = !TuningUtil.ListEqual(fwRule.listSrcAddr, listSrcAddr);
            PolicyOrg natpolicy;
            if (isChangeSrcAddr)
            {
                natpolicy = fwRule.Clone();
                // The clone starts with an empty pool list so that SetupNatObject attaches only
                // this NAT object's pool.
                natpolicy.listPoolName = new List<string>();
                natpolicy.listSrcAddr = listSrcAddr;
                UpdateNatPolicy(natpolicy);
                listNatPolicy.Add(natpolicy);
            }
            else
            {
                // The rule itself becomes the NAT policy and is not added to listNatPolicy, so
                // callers see its change only through the rule.
                natpolicy = fwRule;
            }

            // Runs for both branches, after the source list is settled.
            SetupNatObject(natpolicy);
            GenerateComment(natpolicy);

            return listNatPolicy;
        }

        #endregion Dynamic PAT
    }
}
