/*
 * Holds one address-and-service translation rule and turns it into converted firewall objects.
 * ApplyNatToPolicy screens a policy, classifies the rule through IsIdenticalNat, IsSourceNat and
 * IsDestinationNat, and hands the work to an identity, both-direction, source or destination
 * helper. When central NAT merging is on, it first builds a CentralNAT entry with
 * GenerateCentralNat, and both-direction rules get a VIP or VIP group from GenerateVIP.
 * GetRelatedOriginalPolicy uses the three Check...Match methods to find original policies that
 * cover the rule's original fields. The rule writes shared state on the NATTuningBase it is given:
 * VIPs, VIP groups, IP pools, the central NAT table and the merge summary table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace DalneTec.Model.Tuning
{
    /// <summary>
    /// Serializable rule whose address and service fields hold object names, with the literal "Any"
    /// meaning unrestricted. The Is... properties call Equals on SrcTransAddr, DstTransAddr,
    /// TransService and the matching original fields, so those must be non-null before the
    /// properties are read.
    /// </summary>
    [Serializable]
    public class CKPRuleNat : CKPNAT
    {
        public string SrcOrigAddr;
        public string DstOrigAddr;
        public string OrigService;
        public string SrcTransAddr;
        public string DstTransAddr;
        public List<string> DstTransIntf;
        public string TransService;
        /// <summary>
        /// Stored as text. ApplyNatToPolicy skips the rule only when the value is exactly "true",
        /// and the review row shows "Enabled" only when it is exactly "false".
        /// </summary>
        public string Disabled;
        public string Comment;
        public string AutoGenComment;
        public string HeaderText;
        public string PolicyPackage;
        public bool bConverted;
        public List<string> Firewall;
        /// <summary>
        /// Set by ApplyNatToPolicy on the first policy handled under central NAT merging. Later
        /// policies reuse this entry, so its objects are appended only to the first policy's
        /// implied object list.
        /// </summary>
        public CentralNAT centralNAT;
        /// <summary>
        /// Filled on the first both-direction application with the name GenerateVIP returns. An
        /// empty result leaves it empty, so generation is tried again on the next policy.
        /// </summary>
        public string VIPName;
        [JsonIgnore]
        public NATMergeSummary Summary { get; set; }
        /// <summary>
        /// Returns the policies built by the chosen helper. It returns an empty list when the
        /// policy is screened out, when the rule fits no branch, or when the helper's CheckOverlap
        /// reports no overlap.
        /// </summary>
        public override List<PolicyOrg> ApplyNatToPolicy(string package, PolicyOrg policy, NATTuningBase natBase)
        {
            List<PolicyOrg> newPolicyList = new List<PolicyOrg>();
            // Deny actions, disabled policies and policies natBase recognises as VPN are never
            // translated.
            if (policy.strAction == "deny" || policy.strStatus == "disable" ||
                natBase.IsVPNPolicy(policy.strOriginal))
            {
                return newPolicyList;
            }

            // Four cases are left untouched. A negated source or destination is not combined with
            // identity translation, a negated source is not combined with source translation, and
            // a negated destination is not combined with destination translation. A negated
            // service is not combined with a translated service other than "Any".
            if ((policy.bSrcNegate || policy.bDstNegate) && this.IsIdenticalNat || (policy.bSrcNegate && this.IsSourceNat) || (policy.bDstNegate && this.IsDestinationNat) || (policy.bServiceNegate && this.TransService != "Any"))
            {
                return newPolicyList;
            }

            if (this.Disabled == "true")
            {
                return newPolicyList;
            }

            // Only policies of type PolicyIPvType.Policy4 go on.
            if (policy.nIPvType != PolicyIPvType.Policy4)
            {
                return newPolicyList;
            }

            // Central merging needs both the job's EnableCentralNATMerge flag and GaldaviaOSVer at
            // or above OS52. The current job must be a CheckpointConvertJob for the cast to give a
            // usable object.
            bool bCentralNATMerge = (ConverterManager.Instance.CurrentConvertJob as CheckpointConvertJob).EnableCentralNATMerge && ConverterManager.Instance.CurrentConvertJob.GaldaviaOSVer >= GaldaviaOSVersion.OS52;
            // Identity is tested first. When all three translated fields are "Any", neither
            // IsSourceNat nor IsDestinationNat can be true anyway.
            if (this.IsIdenticalNat)
            {
                CKPIdentityRuleNatHelper identityHelper = new CKPIdentityRuleNatHelper(this, policy, natBase);
                if (identityHelper.CheckOverlap())
                {
                    return identityHelper.ApplyIdentityNatByRuleSet(package);
                }
            }
            else if (this.IsSourceNat && this.IsDestinationNat) // Src Dst Nat
            {
                // The VIP is generated only once per rule and then cached in VIPName for later
                // policies.
                if (string.IsNullOrEmpty(VIPName))
                {
                    VIPName = GenerateVIP(natBase);
                }
                CKPBothRuleNatHelper bothHelper = new CKPBothRuleNatHelper(this, policy, natBase);
                if (bothHelper.CheckOverlap())
                {
                    // The central entry is built once per rule. Its original, destination and pool
                    // names are appended to the policy's implied object list, which is created
                    // when null.
                    if (bCentralNATMerge && this.centralNAT == null)
                    {
                        this.centralNAT = GenerateCentralNat(natBase);
                        if (policy.listImpliedObject == null)
                        {
                            policy.listImpliedObject = new List<string>();
                        }
                        policy.listImpliedObject.AddRange(this.centralNAT.OrigAddr);
                        policy.listImpliedObject.AddRange(this.centralNAT.DstAddr);
                        policy.listImpliedObject.AddRange(this.centralNAT.NATIPPool);
                    }
                    return bothHelper.ApplyBothNatByRuleSet(package);
                }

            }
            else if (this.IsSourceNat) // Src Nat
            {
                // Under central merging the source rule gets a CentralNAT entry and a central
                // helper. Otherwise the plain source helper is used.
                if (bCentralNATMerge)
                {
                    if (bCentralNATMerge && this.centralNAT == null)
                    {
                        this.centralNAT = GenerateCentralNat(natBase);
                        if (policy.listImpliedObject == null)
                        {
                            policy.listImpliedObject = new List<string>();
                        }
                        policy.listImpliedObject.AddRange(this.centralNAT.OrigAddr);
                        policy.listImpliedObject.AddRange(this.centralNAT.DstAddr);
                        policy.listImpliedObject.AddRange(this.centralNAT.NATIPPool);
                    }
                    CKPRuleNatCentralSourceHelper helper = new CKPRuleNatCentralSourceHelper(this, policy, natBase);
                    if (helper.CheckOverlap())
                    {
                        return helper.ApplySourceNatByRuleSet(package);
                    }
                }
                else
                {
                    CKPSourceRuleNatHelper helper = new CKPSourceRuleNatHelper(this, policy, natBase);
                    if (helper.CheckOverlap())
                    {
                        return helper.ApplySourceNatByRuleSet(package);
                    }

                }
            }
            else if (this.IsDestinationNat)
            {
                // The destination branch picks its helper the same way, but builds no CentralNAT
                // entry here.
                if (bCentralNATMerge)
                {
                    CKPRuleNatCentralDestinationHelper helper = new CKPRuleNatCentralDestinationHelper(this, policy, natBase);
                    if (helper.CheckOverlap())
                    {
                        return helper.ApplyDestinationNatByRuleSet(package);
                    }
                }
                else
                {
                    CKPDestinationRuleNatHelper helper = new CKPDestinationRuleNatHelper(this, policy, natBase);
                    if (helper.CheckOverlap())
                    {
                        return helper.ApplyDestinationNatByRuleSet(package);
                    }
                }
            }
            return newPolicyList;
        }
        public string GenerateVIP(NATTuningBase natBase)
        {
            try
            {
                List<string> origRange;
                List<string> transRange;
                // Address ranges come back as "start-end" strings, so a well-formed range splits
                // into exactly two parts on the dash.
                origRange = natBase._FWAddressCollections.GetRangeFormatAddress(DstOrigAddr);
                transRange = natBase._FWAddressCollections.GetRangeFormatAddress(DstTransAddr);
                if (transRange.Count > 0 && origRange.Count > 0)
                {
                    string transAddr = transRange[0];
                    string[] transIP = transAddr.Split(new char[] { '-' });
                    if (transIP.Length != 2)
                    {
                        ConverterManager.Instance.CurrentLogger.Error("Illegal original destination address " + DstOrigAddr + " and translated destination address " + DstTransAddr + "\r\n");
                    }

                    // One original range gives a single VIP named "vip-" plus DstOrigAddr. Several
                    // ranges give one VIP per flattened member, gathered into a group.
                    if (origRange.Count == 1)
                    {
                        string origAddr = origRange[0];
                        string[] origIP = origAddr.Split(new char[] { '-' });
                        if (origIP.Length != 2)
                        {
                            ConverterManager.Instance.CurrentLogger.Error("Illegal original destination address " + DstOrigAddr + " and translated destination address " + DstTransAddr + "\r\n");
                        }
                        //only has one VIP config
                        VIP destVIP = new VIP();
                        destVIP.Name = "vip-" + DstOrigAddr;
                        destVIP.ExtIPStart = origIP[0];
                        destVIP.ExtIPEnd = origIP[1];
                        destVIP.ExtInterface = "any";
                        destVIP.MappedIPStart = transIP[0];
                        // Port forwarding is set up only when the original service is not "Any".
                        // Only the first range of that service is used, and the service name is
                        // appended to the VIP name.
                        if (OrigService != "Any")
                        {
                            List<ServiceValueRange> origRangeService = natBase._FWServiceCollections.GetRangeFormatService(OrigService);

                            if (origRangeService.Count > 0)
                            {
                                destVIP.Name += "_" + OrigService;
                                destVIP.PortForward = "enable";
                                destVIP.Protocol = origRangeService[0].strType;
                                // A port range "80-80" gives start 80 and end 80. A lone "443" has
                                // no dash, so both the start and the end take 443.
                                string[] portPair = origRangeService[0].strDstPortRange.Split(new char[] { '-' });
                                destVIP.ExtPortStart = portPair[0];
                                destVIP.ExtPortEnd = portPair.Count() > 1 ? portPair[1] : portPair[0];
                            }
                            // A translated service of "Any" keeps the external ports as the mapped
                            // ports. Otherwise the mapped ports come from the first range of the
                            // translated service.
                            if (TransService == "Any")
                            {
                                destVIP.MappedPortStart = destVIP.ExtPortStart;
                                destVIP.MappedPortEnd = destVIP.ExtPortEnd;
                            }
                            else
                            {
                                List<ServiceValueRange> transRangeService = natBase._FWServiceCollections.GetRangeFormatService(TransService);
                                if (transRangeService.Count > 0)
                                {
                                    string[] portPair = transRangeService[0].strDstPortRange.Split(new char[] { '-' });
                                    destVIP.MappedPortStart = portPair[0];
                                    destVIP.MappedPortEnd = portPair.Count() > 1 ? portPair[1] : portPair[0];
                                }
                            }
                        }
                        natBase.InsertNatVIP(destVIP.Name, destVIP);
                        return destVIP.Name;
                    }
                    else
                    {
                        // vip group
                        VIPGroup vipGroup = new VIPGroup();
                        vipGroup.Name = "vipgroup-" + DstOrigAddr;
                        vipGroup.MemberList = new List<string>();
                        // Each flattened member is resolved again, and only its first range is
                        // used. Members that do not split into two parts are logged and left out
                        // of the group.
                        List<string> origAddrList = natBase._FWAddressCollections.FlatAddress(DstOrigAddr);
                        foreach (string origAddr in origAddrList)
                        {
                            origRange = natBase._FWAddressCollections.GetRangeFormatAddress(origAddr);
                            string origAddrVal2 = origRange[0];
                            string[] origAddrRange = origAddrVal2.Split(new char[] { '-' });
                            if (origAddrRange.Length != 2)
                            {
                                ConverterManager.Instance.CurrentLogger.Error("Illegal original destination address " + origAddr + " and translated destination address " + DstTransAddr + "\r\n");
                            }
                            else
                            {
                                VIP vip = new VIP();
                                vip.Name = "vip-" + origAddr;
                                vip.ExtIPStart = origAddrRange[0];
                                vip.ExtIPEnd = origAddrRange[1];
                                vip.ExtInterface = "any";
                                // Every group member maps to the same start of the translated
                                // range. Group members get no port forwarding.
                                vip.MappedIPStart = transIP[0];
                                natBase.InsertNatVIP(vip.Name, vip);
                                vipGroup.MemberList.Add(vip.Name);
                            }
                        }
                        natBase.InsertNatVIPGroup(vipGroup.Name, vipGroup);
                        return vipGroup.Name;
                    }
                }
            }
            catch(Exception e)
            {
                // Any failure while resolving objects is logged with its message and then raised
                // again to the caller.
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + e.Message);
                throw e;
            }
            // Reached only when the original or the translated destination resolved to an empty
            // range list.
            return "";
        }

        /// <summary>
        /// Compares names, not resolved addresses. SrcTransAddr "Any" gives false. SrcOrigAddr
        /// "Any" with translated "pool1" gives true. Original "hostA" with translated "hostB" gives
        /// true, and "hostA" with "hostA" gives false.
        /// </summary>
        public bool IsSourceNat
        {
            get
            {
                if (SrcTransAddr.Equals("Any"))
                {
                    return false;
                }
                else if ((SrcOrigAddr.Equals("Any")) && (!SrcTransAddr.Equals("Any")))
                {
                    return true;
                }
                else if ((!SrcOrigAddr.Equals("Any")) && (!SrcOrigAddr.Equals(SrcTransAddr)))
                {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// Same rules as IsSourceNat, applied to the destination original and translated fields.
        /// </summary>
        public bool IsDestinationNat
        {
            get
            {
                if (DstTransAddr.Equals("Any"))
                {
                    return false;
                }
                else if ((DstOrigAddr.Equals("Any")) && (!DstTransAddr.Equals("Any")))
                {
                    return true;
                }
                else if ((!DstOrigAddr.Equals("Any")) && (!DstOrigAddr.Equals(DstTransAddr)))
                {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// True only when all three translated fields are "Any". The original fields play no part.
        /// </summary>
        public bool IsIdenticalNat
        {
            get
            {
                if (SrcTransAddr.Equals("Any") && DstTransAddr.Equals("Any") && TransService.Equals("Any"))
                {
                    return true;
                }
                return false;
            }
        }
        public bool IsOneToOneNatMapping(NATTuningBase natBase)
        {
            if(SrcOrigAddr == "Any")
            {
                return false;
            }
            List<string> origAddr = natBase._FWAddressCollections.GetRangeFormatAddress(SrcOrigAddr);
            if (origAddr.Count != 1)
            {
                return false;
            }
            List<string> natAddr = natBase._FWAddressCollections.GetRangeFormatAddress(SrcTransAddr);
            if (natAddr.Count != 1)
            {
                return false;
            }
            return DalneTec.Utils.TuningUtil.CountIPRange(origAddr[0]) == DalneTec.Utils.TuningUtil.CountIPRange(natAddr[0]);

        }
        /// <summary>
        /// Builds a CentralNAT entry from the original source and destination, an IP pool for the
        /// translated source, and the service ports. It appends the entry to
        /// natBase._CentralNATTable, creating the table if it is null. natBase must be a
        /// NATTuningCheckpoint, and an original address of "Any" is written as "all".
        /// </summary>
        public CentralNAT GenerateCentralNat(NATTuningBase natBase)
        {
            CentralNAT natNote = new CentralNAT();
            if (SrcOrigAddr.Equals("Any"))
            {
                natNote.OrigAddr.Add("all");
            }
            else
            {
                natNote.OrigAddr.Add(SrcOrigAddr);
            }

            if (DstOrigAddr.Equals("Any"))
            {
                natNote.DstAddr.Add("all");
            }
            else
            {
                natNote.DstAddr.Add(DstOrigAddr);
            }

            List<string> listTransAddrRange = new List<string>();
            // When the translated source is listed by the firewall check, its public IP is used as
            // a one-address range "x-x". Otherwise the address collection resolves the name.
            // Either way the list must have at least one entry, because the first range is read
            // next.
            bool bFirewallPublicIP = (natBase as NATTuningCheckpoint).CheckFirewallList(SrcTransAddr);
            if (bFirewallPublicIP == true)
            {
                string tmp = (natBase as NATTuningCheckpoint).GetFirewallPublicIP(SrcTransAddr);
                listTransAddrRange.Add(tmp + "-" + tmp);
            }
            else
            {
                listTransAddrRange = natBase._FWAddressCollections.GetRangeFormatAddress(SrcTransAddr);
            }
            if (listTransAddrRange[0] == "0.0.0.0-0.0.0.0")
            {
                return natNote;
            }

            string[] dashIPPair = listTransAddrRange[0].Split(new char[] { '-' });
            if (dashIPPair.Length == 2)
            {
                IPPool ipPool = new IPPool();
                ipPool.Type = "overload";
                if (dashIPPair[0] == dashIPPair[1])
                {
                    ipPool.Name = "ippool-" + dashIPPair[0];
                }
                else
                {
                    ipPool.Name = "ippool-" + listTransAddrRange[0];
                }
                
                ipPool.StartIP = dashIPPair[0];
                ipPool.EndIP = dashIPPair[1];
                natBase.InsertNatIPPool(ipPool.Name, ipPool);
                natNote.NATIPPool.Add(ipPool.Name);
            }

            if (!string.IsNullOrEmpty(OrigService) && OrigService != "Any")
            {
                List<ServiceValueRange> origService = natBase._FWServiceCollections.GetRangeFormatService(OrigService);
                if (origService.Count > 0)
                {
                    ServiceValueRange original = origService[0];
                    // Protocol takes the IP protocol number of the first service range: tcp 6, udp
                    // 17, icmp 1. Any other type leaves Protocol as the new note had it.
                    if (original.strType == "tcp")
                    {
                        natNote.Protocol = 6;
                    }
                    else if (original.strType == "udp")
                    {
                        natNote.Protocol = 17;
                    }
                    else if (original.strType == "icmp")
                    {
                        natNote.Protocol = 1;
                    }
                    // OrigPort keeps only the start of a dashed range, so "1000-2000" gives
                    // "1000", while NATPort below stores the full range string.
                    string[] PortPair = original.strDstPortRange.Split(new char[] { '-' });
                    if (PortPair.Length == 2)
                    {
                        natNote.OrigPort = PortPair[0];
                    }
                    else
                    {
                        natNote.OrigPort = original.strDstPortRange;
                    }
                    // A translated service other than "Any" supplies NATPort from its first range.
                    // Otherwise NATPort repeats the original port range.
                    if (!string.IsNullOrEmpty(TransService) && TransService != "Any")
                    {
                        List<ServiceValueRange> transService = natBase._FWServiceCollections.GetRangeFormatService(TransService);
                        if (transService.Count > 0)
                        {
                            ServiceValueRange translated = transService[0];
                            natNote.NATPort = translated.strDstPortRange;
                        }
                    }
                    else
                    {
                        natNote.NATPort = original.strDstPortRange;
                    }
                }
            }
            else
            {
                // With no original service, or "Any", protocol 0 is recorded and no ports are set.
                natNote.Protocol = 0;
            }
            if (natBase._CentralNATTable == null)
            {
                natBase._CentralNATTable = new List<CentralNAT>();
            }
            natBase._CentralNATTable.Add(natNote);
           
            return natNote;
        }
        /// <summary>
        /// Decides whether the policy's source names overlap the rule's original source. There are
        /// three quick matches: a rule value of "Any", a one-entry policy list holding the same
        /// name, or any policy entry "all". Otherwise both sides are flattened into member names.
        /// They match when a member name appears on both sides, or when natBase.CheckAddressContent
        /// finds a rule member covered by the policy members. Returns false when neither test hits.
        /// </summary>
        public bool CheckSrcAddrMatch(List<string> listPolicySource, NATTuningBase natBase)
        {
            try
            { 
                List<string> listPolicyValue = new List<string>();
                List<string> origAddrs = new List<string>();
                List<string> overlapList = new List<string>();
                if (SrcOrigAddr.Equals("Any"))
                {
                    return true;
                }
                else
                {
                    if(listPolicySource.Count == 1 && SrcOrigAddr == listPolicySource[0])
                    {
                        return true;
                    }
                    // The "all" check runs inside the flattening loop, so "all" anywhere in the
                    // list returns true, even after earlier entries were flattened.
                    foreach (string ori in listPolicySource)
                    {
                        if (ori.Equals("all"))
                        {
                            return true;
                        }
                        else
                        {
                            List<string> listRes = natBase._FWAddressCollections.FlatAddress(ori);
                            if (listRes.Count > 0)
                            {
                                listPolicyValue.AddRange(listRes);
                            }
                        }
                    }
                    List<string> listOrigAddr = natBase._FWAddressCollections.FlatAddress(this.SrcOrigAddr);
                    origAddrs.AddRange(listOrigAddr);
                    // Same-name members are tried first. The content check below handles
                    // differently named objects that cover the same addresses.
                    overlapList = DalneTec.Utils.TuningUtil.GetListNameOverlap(listPolicyValue, origAddrs);
                    //this is same name address or group
                    if(overlapList.Count > 0)
                    {
                        return true;
                    }
                    //this is different name address or group
                    foreach(var addr in origAddrs)
                    {
                        bool isContent = natBase.CheckAddressContent(addr, listPolicyValue);
                        if(isContent)
                        {
                            return true;
                        }
                    }
                }



            }
            catch(Exception e)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + e.Message);
                throw e;
            }
            return false;
        }

        /// <summary>
        /// Mirrors CheckSrcAddrMatch for destinations: "Any", a single identical name or a policy
        /// entry "all" match at once, then flattened names, then natBase.CheckAddressContent.
        /// </summary>
        public bool CheckDstAddrMatch(List<string> listPolicyDestination, NATTuningBase natBase)
        {
            try
            {

                List<string> listPolicyValue = new List<string>();
                List<string> dstAddrs = new List<string>();
                List<string> overlapList = new List<string>();
                if (DstOrigAddr.Equals("Any"))
                {
                    return true;
                }
                else
                {
                    if (listPolicyDestination.Count == 1 && DstOrigAddr == listPolicyDestination[0])
                    {
                        return true;
                    }
                    foreach (string dst in listPolicyDestination)
                    {
                        if (dst.Equals("all"))
                        {
                            return true;
                        }
                        else
                        {
                            List<string> listRes = natBase._FWAddressCollections.FlatAddress(dst);
                            if (listRes.Count > 0)
                            {
                                listPolicyValue.AddRange(listRes);
                            }
                        }
                    }
                    List<string> listDstAddr = natBase._FWAddressCollections.FlatAddress(this.DstOrigAddr);
                    dstAddrs.AddRange(listDstAddr);
                    overlapList = DalneTec.Utils.TuningUtil.GetListNameOverlap(listPolicyValue, dstAddrs);
                    //this is same name address or group
                    if (overlapList.Count > 0)
                    {
                        return true;
                    }
                    //this is different name address or group
                    foreach (var addr in dstAddrs)
                    {
                        bool isContent = natBase.CheckAddressContent(addr, listPolicyValue);
                        if (isContent)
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
        /// The policy side is scanned first. An entry spelled "ANY" in upper case matches at once,
        /// while the rule's own unrestricted value is tested as "Any". All policy services are
        /// flattened before the rule value is looked at. Then shared member names, and after them
        /// natBase.CheckServiceContent, decide the result.
        /// </summary>
        public bool CheckServiceMatch(List<string> listPolicyServ, NATTuningBase natBase)
        {
            try
            {
                List<string> listPolicyValue = new List<string>();
                List<string> origServices = new List<string>();
                List<string> overlapList = new List<string>();
                foreach (string ori in listPolicyServ)
                {
                    if (ori.Equals("ANY"))
                    {
                        return true;
                    }
                    else
                    {
                        listPolicyValue.AddRange(natBase._FWServiceCollections.FlatService(ori));
                    }
                }

                if (OrigService.Equals("Any"))
                {
                    return true;
                }
                else
                {

                    origServices.AddRange(natBase._FWServiceCollections.FlatService(this.OrigService));

                    overlapList = DalneTec.Utils.TuningUtil.GetListNameOverlap(listPolicyValue, origServices);
                    //this is same name service or group
                    if (overlapList.Count > 0)
                    {
                        return true;
                    }
                    //this is different name service or group
                    foreach (var service in origServices)
                    {
                        bool isContent = natBase.CheckServiceContent(service, listPolicyValue);
                        if (isContent)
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
        /// Every entry in pList must be a CKPPolicy, since each is cast. Drop, reject and
        /// unconverted policies are skipped. A policy is returned only when source, destination and
        /// service all match.
        /// </summary>
        public override List<OriginalPolicy> GetRelatedOriginalPolicy(List<OriginalPolicy> pList, NATTuningBase natBase)
        {
            List<OriginalPolicy> retList = new List<OriginalPolicy>();

            List<CKPPolicy> pCKPList = pList.ConvertAll(x => (CKPPolicy)x);
            foreach (CKPPolicy policyOrg in pCKPList)
            {
                if (policyOrg.Action == "drop" || policyOrg.Action == "reject" || policyOrg.Converted == false)
                {
                    continue;
                }

                // In C#, == binds tighter than ^, and ^ tighter than ||. So a rule value of "Any"
                // matches outright, and otherwise a "not in" negation flips the match result.
                // Example: a matching source with SourceNegate "not in" gives false.
                bool isSourceMatch = this.SrcOrigAddr == "Any" || CheckSrcAddrMatch(policyOrg.SourceAddress, natBase) ^ policyOrg.SourceNegate == "not in";
                bool isDestinationMatch = this.DstOrigAddr == "Any" || CheckDstAddrMatch(policyOrg.DestinationAddress, natBase) ^ policyOrg.DestinationNegate == "not in";
                bool isServiceMatch = this.OrigService == "Any" || CheckServiceMatch(policyOrg.Service, natBase) ^ policyOrg.ServiceNegate == "not in";
                if (isSourceMatch)
                {
                    if (isDestinationMatch)
                    {
                        if (isServiceMatch)
                        {
                            retList.Add(policyOrg);
                        }
                    }
                }
            }
            return retList;
        }
        /// <summary>
        /// This rule type produces no generated policies, so the list is always empty.
        /// </summary>
        public override List<PolicyOrg> GetNatGenPolicy(string package, string policyName, NATTuningBase natBase)
        {
            return new List<PolicyOrg>();
        }
        /// <summary>
        /// The column order must stay in step with the values built by GetNatReviewRowContent.
        /// </summary>
        public override List<string> GetNatReviewColName()
        {
            string[] colNameArray = new string[]{"Src Original Address",
                                                   "Dst Original Address",
                                                   "Original Service",
                                                   "Src Translated Address",
                                                   "Dst Translated Address",
                                                   "Translated Service",
                                                   "Policy Package",
                                                   "Status"};
            return new List<string>(colNameArray);
        }
        public override List<string> GetNatReviewRowContent()
        {
            // Empty or null fields show as "-". PolicyPackage is passed through unchanged.
            string SrcOrigAddrStr = string.IsNullOrEmpty(this.SrcOrigAddr) ? "-" : this.SrcOrigAddr;
            string DstOrigAddrStr = string.IsNullOrEmpty(this.DstOrigAddr) ? "-" : this.DstOrigAddr;
            string OrigServiceStr = string.IsNullOrEmpty(this.OrigService) ? "-" : this.OrigService;
            string SrcTransAddrStr = string.IsNullOrEmpty(this.SrcTransAddr) ? "-" : this.SrcTransAddr;
            string DstTransAddrStr = string.IsNullOrEmpty(this.DstTransAddr) ? "-" : this.DstTransAddr;
            string TransServiceStr = string.IsNullOrEmpty(this.TransService) ? "-" : this.TransService;
            string DisabledStr = this.Disabled == "false" ? "Enabled" : "Disabled";

            string[] rowContentArray = new string[]{SrcOrigAddrStr,
                                                   DstOrigAddrStr,
                                                   OrigServiceStr,
                                                   SrcTransAddrStr,
                                                   DstTransAddrStr,
                                                   TransServiceStr,
                                                   this.PolicyPackage,
                                                   DisabledStr};
            return new List<string>(rowContentArray);
        }

        /// <summary>
        /// Puts "Rule" in front of the review row, ahead of the same eight values.
        /// </summary>
        public override List<string> GetMergeFormRowContent()
        {
            List<string> rowContentList = new List<string>();
            rowContentList.Add("Rule");
            rowContentList.AddRange(GetNatReviewRowContent());
            return rowContentList;
        }
        /// <summary>
        /// Stores the clone of Summary in a three-level table keyed by package, policy ID and this
        /// rule's nIndex, creating each level as needed. An existing entry for the same keys is
        /// kept and not overwritten.
        /// </summary>
        public void InsertNatMergeSummary(string package, string strPolicyID, NATTuningBase natBase)
        {
            NATTuningCheckpoint natBaseCkp = natBase as NATTuningCheckpoint;
            if (!natBaseCkp.CKPRuleNatMergeSummary.ContainsKey(package))
            {
                natBaseCkp.CKPRuleNatMergeSummary[package] = new Dictionary<string, Dictionary<int, NATMergeSummary>>();
            }
            if (!natBaseCkp.CKPRuleNatMergeSummary[package].ContainsKey(strPolicyID))
            {
                natBaseCkp.CKPRuleNatMergeSummary[package][strPolicyID] = new Dictionary<int, NATMergeSummary>();
            }
            if (!natBaseCkp.CKPRuleNatMergeSummary[package][strPolicyID].ContainsKey(nIndex))
            {
                NATMergeSummary tempSum = this.Summary.Clone();
                natBaseCkp.CKPRuleNatMergeSummary[package][strPolicyID][nIndex] = tempSum;
            }
        }
        /// <summary>
        /// Looks up the entry InsertNatMergeSummary stored, with policyName used as the policy ID
        /// key. It always returns a one-element list, holding a new empty NATMergeSummary when any
        /// key is missing.
        /// </summary>
        public override List<NATMergeSummary> GetNatMergeSummary(string package, string policyName, NATTuningBase natBase)
        {
            NATMergeSummary retSummary = new NATMergeSummary();
            NATTuningCheckpoint natBaseCkp = natBase as NATTuningCheckpoint;
            if (natBaseCkp.CKPRuleNatMergeSummary.ContainsKey(package) &&
                natBaseCkp.CKPRuleNatMergeSummary[package].ContainsKey(policyName) &&
                natBaseCkp.CKPRuleNatMergeSummary[package][policyName].ContainsKey(nIndex)
                )
            {
                retSummary = natBaseCkp.CKPRuleNatMergeSummary[package][policyName][nIndex];
            }
            return new List<NATMergeSummary> { retSummary };
        }
    }
}
