/*
 * Holds one static NAT entry, either a plain address mapping or one whose real side comes from an
 * access list, and merges it into converted policies by cloning them and rewriting interfaces,
 * addresses and services. It also creates VIPs, IP pools and address objects through natBase.
 * ApplyNatToPolicy is the entry point: it drops deny, disabled and exempted policies, then takes
 * the central-NAT path when the job enables it, or passes firewall and VPN policies, with this
 * entry, to helper objects that check overlap before applying. Overlap is always judged per
 * direction, forward from the real side and reversed from the mapped side. TempACL, ACLIndex and
 * UsedVIP are instance state carried between these calls, and UsedVIP only suppresses IP pools for
 * VIP names recorded by an earlier destination merge. The second half of the class builds the text
 * summaries that explain each merge.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DalneTec.Utils;

namespace DalneTec.Model.Tuning
{
    /* Cisco PIX Static */
    [Serializable]

    public class CiscoPIXStaticNat : PIXNAT
    {
        /* If this NAT static entry is from ACL NAT static, the ACLIndex indicates starting from 0 
         * which access-list object this entry is from */
        public int ACLIndex;
        /* Save used ACL for VIP naming */
        public PIXNatACL TempACL;
        /// <summary>
        /// Names of VIPs created by GetACLDstVIP and GetNetworkDstVIP. The source IP-pool builders
        /// skip any range whose generated VIP name is already listed here. The list grows across
        /// calls on the same instance and nothing in this class clears it.
        /// </summary>
        public List<string> UsedVIP;
        public string RealAddrRange;
        public string RealAddrName;
        public string MappedAddrRange;
        public string MappedAddrName;
        public string VIPName;
        public string RealIF { get; set; }
        public string MappedIF { get; set; }
        /// <summary>
        /// Compared against "acl" and "network" throughout; any other value sends most methods here
        /// to their empty or default branches.
        /// </summary>
        public string RealType { get; set; }
        public string RealAddr { get; set; }
        /// <summary>
        /// Only the value "interface" is tested. It makes the mapped side come from the mapped
        /// interface's IP in the interface dictionary instead of from MappedAddr.
        /// </summary>
        public string MappedType { get; set; }
        public string MappedAddr { get; set; }
        public string Netmask { get; set; }
        public string ACLName { get; set; }
        public string Protocol { get; set; }
        /// <summary>
        /// Either a single port or a "low-high" range; code that builds port ranges turns a single
        /// value such as "80" into "80-80".
        /// </summary>
        public string RealPort { get; set; }
        public string MappedPort { get; set; }
        public string Comment { get; set; }
        public string LogicalSystem { get; set; }
        /// <summary>
        /// Scratch summary rebuilt by SummaryGenerator for the current policy and direction.
        /// InsertNatMergeSummary stores the result of Summary.Clone(), so later rebuilds don't
        /// touch entries already stored.
        /// </summary>
        public NATMergeSummary Summary { get; set; }

        /// <summary>
        /// Every string property starts as "" rather than null, so the Equals and Contains calls
        /// made elsewhere on RealType, ports and addresses don't throw for an entry whose fields
        /// were never set.
        /// </summary>
        public CiscoPIXStaticNat()
        {
            RealIF = "";
            MappedIF = "";
            RealType = "";
            RealAddr = "";
            ACLName = "";
            MappedType = "";
            MappedAddr = "";
            Netmask = "";
            Protocol = "";
            RealPort = "";
            MappedPort = "";
            Comment = "";
            LogicalSystem = "";
            UsedVIP = new List<string>();
            Summary = new NATMergeSummary();
        }

        /// <summary>
        /// True only when the current job, taken as its converter-specific job type, enables
        /// central NAT merge and its target OS version is at least OS52. It is read on each call,
        /// so it follows whichever job is current.
        /// </summary>
        public bool UseCentralNat
        {
            get
            {
                return (ConverterManager.Instance.CurrentConvertJob as CiscoConvertJob).EnableCentralNATMerge
                    && ConverterManager.Instance.CurrentConvertJob.GaldaviaOSVer >= GaldaviaOSVersion.OS52;
            }
        }

        /// <summary>
        /// Returns the NAT policies created from one converted policy; an empty list means this
        /// entry doesn't apply to it. Order matters: deny or disabled policies and those named in
        /// NatExemptedPolicies are rejected first. Central NAT, when on, then fully handles acl and
        /// network entries, and only after that are firewall and VPN policies dispatched to the
        /// helpers. Each helper must pass CheckOverlap before it applies anything. Any exception is
        /// logged with its message through the current logger and rethrown.
        /// </summary>
        public override List<PolicyOrg> ApplyNatToPolicy(string package, PolicyOrg policy, NATTuningBase natBase)
        {
            try
            {
                NATTuningCiscoPIX ciscoPIXNat = natBase as NATTuningCiscoPIX;
                List<PolicyOrg> OutPolicies = new List<PolicyOrg>();

                if (policy.strAction.Equals("deny")
                    || policy.strStatus.Equals("disable"))
                {
                    return OutPolicies;
                }

                if (ciscoPIXNat.NatExemptedPolicies != null
                    && ciscoPIXNat.NatExemptedPolicies.Contains(policy.strName))
                {
                    return OutPolicies;
                }

                // With central NAT on, acl and network entries return from here. An entry of any
                // other RealType falls through to the per-policy helpers below.
                if (UseCentralNat)
                {
                    if (RealType.Equals("acl"))
                    {
                        return ApplyCentralNatACLToPolicy(package, policy, natBase);
                    }
                    else if (RealType.Equals("network"))
                    {
                        return ApplyCentralNatNetworkToPolicy(package, policy, natBase);
                    }
                }

                if (natBase.IsFirewallPolicy(policy.strOriginal))
                {
                    // Identity entries (RealAddr equal to MappedAddr) are handled by the identity
                    // helper after its own overlap check, and this path adds nothing to
                    // OutPolicies.
                    if (IsIdentityNat)
                    {
                        /* Identity NAT */
                        PIXStaticIdentityNatHelper IdentityNatHelper
                            = new PIXStaticIdentityNatHelper(this, policy, natBase);
                        if (IdentityNatHelper.CheckOverlap())
                        {
                            IdentityNatHelper.ApplyIdentityNatByRuleSet(package);
                        }
                    }
                    else
                    {
                        if (RealType.Equals("acl"))
                        {
                            /* Apply static ACL NAT */
                            Dictionary<string, List<PIXNatACL>> dicAccessList = ciscoPIXNat.PIXNatACL;
                            // A missing access-list dictionary or an ACLName with no items means
                            // there is nothing to merge. Otherwise each ACL item gets its own
                            // helper and contributes its policies in list order.
                            if (dicAccessList == null || !dicAccessList.ContainsKey(ACLName))
                            {
                                return OutPolicies;
                            }
                            foreach (PIXNatACL natacl in dicAccessList[ACLName])
                            {
                                PIXStaticACLNatHelper ACLNatHelper
                                    = new PIXStaticACLNatHelper(this, policy, natBase, natacl);
                                if (ACLNatHelper.CheckOverlap())
                                {
                                    List<PolicyOrg> PolicyList
                                        = ACLNatHelper.ApplyACLNatByRuleSet(package);
                                    OutPolicies.AddRange(PolicyList);
                                }
                            }
                        }
                        else if (RealType.Equals("network"))
                        {
                            if (IsHostNat)
                            {
                                PIXStaticHostNatHelper HostNatHelper
                                    = new PIXStaticHostNatHelper(this, policy, natBase);
                                if (HostNatHelper.CheckOverlap())
                                {
                                    List<PolicyOrg> PolicyList
                                        = HostNatHelper.ApplyHostNatByRuleSet(package);
                                    OutPolicies.AddRange(PolicyList);
                                }
                            }
                            else
                            {
                                PIXStaticNetworkNatHelper NetworkNatHelper
                                    = new PIXStaticNetworkNatHelper(this, policy, natBase);
                                if (NetworkNatHelper.CheckOverlap())
                                {
                                    List<PolicyOrg> PolicyList
                                        = NetworkNatHelper.ApplyNetworkNatByRuleSet(package);
                                    OutPolicies.AddRange(PolicyList);
                                }
                            }
                        }
                    }
                }
                else if (natBase.IsVPNPolicy(policy.strOriginal))
                {
                    /* identity Nat do not have ike configuration */
                    if (IsIdentityNat)
                    {
                        return OutPolicies;
                    }
                    if (RealType.Equals("acl"))
                    {
                        Dictionary<string, List<PIXNatACL>> dicAccessList = ciscoPIXNat.PIXNatACL;
                        if (dicAccessList == null || !dicAccessList.ContainsKey(ACLName))
                        {
                            return OutPolicies;
                        }
                        foreach (PIXNatACL natacl in dicAccessList[ACLName])
                        {
                            PIXStaticACLNatVPNHelper ACLNatVPNHelper
                                = new PIXStaticACLNatVPNHelper(this, policy, natBase, natacl);
                            if (ACLNatVPNHelper.CheckOverlap())
                            {
                                List<PolicyOrg> PolicyList
                                    = ACLNatVPNHelper.ApplyACLNatByRuleSet(package);
                                OutPolicies.AddRange(PolicyList);
                            }
                        }
                        return OutPolicies;
                    }
                    else if (RealType.Equals("network"))
                    {
                        if (IsHostNat)
                        {
                            PIXStaticHostNatVPNHelper HostNatVPNHelper
                                = new PIXStaticHostNatVPNHelper(this, policy, natBase);
                            if (HostNatVPNHelper.CheckOverlap())
                            {
                                // Unlike the firewall branch, the VPN network helpers' list is
                                // returned directly instead of being collected into OutPolicies.
                                return HostNatVPNHelper.ApplyHostNatByRuleSet(package);
                            }
                        }
                        else
                        {
                            PIXStaticNetworkNatVPNHelper NetworkNatVPNHelper
                                = new PIXStaticNetworkNatVPNHelper(this, policy, natBase);
                            if (NetworkNatVPNHelper.CheckOverlap())
                            {
                                return NetworkNatVPNHelper.ApplyNetworkNatByRuleSet(package);
                            }
                        }
                    }
                }
                return OutPolicies;
            }
            catch (Exception e)
            {
                // Only the message is logged here; the exception then propagates to the caller.
                ConverterManager.Instance.CurrentLogger.Error("Exception: " + e.Message);
                throw e;
            }
        }

        /// <summary>
        /// Plain string equality, so an IP and an address-book name for the same address don't
        /// count as identity, while two empty strings do.
        /// </summary>
        public bool IsIdentityNat
        {
            get { return (RealAddr == MappedAddr); }
        }

        public bool IsHostNat
        {
            // Exact string comparison, so an empty Netmask or any other mask is treated as a
            // network entry.
            get { return (Netmask == "255.255.255.255"); }
        }

        #region "ACL Static NAT"
        /* For ACL Static NAT Only */
        public bool CheckACLOverlap(PolicyOrg policy, NATTuningBase natBase)
        {
            // True as soon as any item of the named access list overlaps the policy in either
            // direction; forward is tried before reverse. A missing dictionary or unknown ACL name
            // gives false.
            Dictionary<string, List<PIXNatACL>> dicNatAccessList = (natBase as NATTuningCiscoPIX).PIXNatACL;
            if (dicNatAccessList != null && dicNatAccessList.ContainsKey(ACLName))
            {
                foreach (PIXNatACL natacl in dicNatAccessList[ACLName])
                {
                    if (CheckACLItemOverlap(natacl, policy, natBase, false)
                        || CheckACLItemOverlap(natacl, policy, natBase, true))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /* Check every static ACL item seperate by forward or reverse */
        /* Check src/dst address/service overlap*/
        public bool CheckACLItemOverlap(PIXNatACL natacl, PolicyOrg policy, NATTuningBase natBase, bool bReverse)
        {
            try
            {
                // Under RestrictedAddressMatch, a policy whose address list on the checked side
                // contains "all" is not counted as matching, so only policies that name concrete
                // addresses pick up this NAT.
                bool bRestrictedMatch = ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch;
                if (bRestrictedMatch && IsCasualMatch(policy, bReverse))
                {
                    return false;
                }
                /* No need to apply static acl, since nat addrress == another nat srcaddr */
                if ((bReverse == false && natacl.SrcAddr == MappedAddr) 
                    || (bReverse == true && natacl.DstAddr == MappedAddr))
                {
                    return false;
                }
                /* Check from interface */
                bool bIntfOverlap = bReverse ? CheckSrcIntfMatch(policy, MappedIF, natBase)
                                             : CheckSrcIntfMatch(policy, RealIF, natBase);
                // Reversed traffic is checked against the mapped interface and forward traffic
                // against the real one; CheckSrcIntfMatch is defined outside this class and
                // decides whether the policy's source interface fits.
                if (bIntfOverlap == false)
                {
                    return false;
                }
                /* Check src address */
                string nacSrcAddr = bReverse ? natacl.DstAddr : natacl.SrcAddr;
                /* Check dst address */
                string nacDstAddr = "";
                if (bReverse == false)
                {
                    nacDstAddr = natacl.DstAddr;
                }
                else
                {
                    List<string> addrMappedSrcAddr
                        = natBase._FWAddressCollections.GetRangeFormatAddress(natacl.SrcAddr);
                    uint nIPNum = TuningUtil.CountIPRange(addrMappedSrcAddr[0]);
                    if (TuningUtil.IsIPAddress(MappedAddr))
                    {
                        uint nStartIP = TuningUtil.IP2Int(MappedAddr);
                        uint nEndIP = nStartIP + nIPNum - 1;
                        string strEndIP = TuningUtil.Int2IP(nEndIP);
                        string strRange = MappedAddr + '-' + strEndIP;
                        nacDstAddr = GenerateAddressFromRange(strRange, natBase);
                    }
                    else
                    {
                        List<string> addrMappedAddr
                            = natBase._FWAddressCollections.GetRangeFormatAddress(MappedAddr);
                        if (TuningUtil.CountIPRange(addrMappedAddr[0]) == nIPNum)
                        {
                            nacDstAddr = MappedAddr;
                        }
                        else
                        {
                            string[] addrRange = addrMappedAddr[0].Split('-');
                            uint nStartIP = TuningUtil.IP2Int(addrRange[0]);
                            uint nEndIP = nStartIP + nIPNum - 1;
                            string strEndIP = TuningUtil.Int2IP(nEndIP);
                            string strRange = addrRange[0] + '-' + strEndIP;
                            nacDstAddr = GenerateAddressFromRange(strRange, natBase);
                        }
                    }
                }
                // Only the first entry of the policy's source and destination lists is compared;
                // the destination is checked only after the source matched.
                bool bSrcAddrOverlap = CheckACLAddrOverlap(nacSrcAddr, policy.listSrcAddr[0], natBase);
                if (bSrcAddrOverlap)
                {
                    /* Reverse : At NAT stage, the accesslist is applied to destination address, 
                     * however at policy stage, the "any" parameter is used for source address*/
                    if(bReverse && policy.listDstAddr.Contains("all"))
                    {
                        return false;
                    }
                    bool bDstAddrOverlap = CheckACLAddrOverlap(nacDstAddr, policy.listDstAddr[0], natBase);
                    if (bDstAddrOverlap)
                    {
                        /* Check services */
                        string strPort = bReverse ? natacl.DstPort : natacl.SrcPort;
                        // Reversed service: the source port is the ACL's destination port, and the
                        // destination port is MappedPort or, when MappedPort is empty, the ACL
                        // source port. The forward service keeps the ACL's own source and
                        // destination ports.
                        string strMPort;
                        if (bReverse == true)
                        {
                            strMPort = string.IsNullOrEmpty(MappedPort) ? natacl.SrcPort : MappedPort;
                        }
                        else
                        {
                            strMPort = natacl.DstPort;
                        }
                        ServiceValueRange Service = new ServiceValueRange();
                        Service.strType = natacl.Protocol;
                        // Single ports become "p-p" ranges, so "443" turns into "443-443". The
                        // ports only matter when the ACL has a protocol, because
                        // CheckServiceOverlap returns true for an empty protocol before reading
                        // them.
                        Service.strSrcPortRange = strPort.Contains('-') ?
                            strPort : strPort + '-' + strPort;
                        Service.strDstPortRange = strMPort.Contains('-') ?
                            strMPort : strMPort + '-' + strMPort;
                        // Only the policy's first service is compared against the NAT service.
                        bool bServOverlap = CheckServiceOverlap(Service, policy.listService[0], natBase);
                        if (bServOverlap)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
            catch (Exception e)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception: " + e.Message);
                throw e;
            }
        }

        /// <summary>
        /// Tests in order: an empty or "all" ACL address matches everything; then a policy address
        /// equal to "all" or to the same name matches; then natBase.CheckAddressContent decides. An
        /// empty policy address with a concrete ACL address returns false.
        /// </summary>
        public bool CheckACLAddrOverlap(string strACLNatAddr, string strPolicyAddr, NATTuningBase natBase)
        {
            try
            {
                if (string.IsNullOrEmpty(strACLNatAddr) || strACLNatAddr.Equals("all"))
                {
                    return true;
                }
                if (!string.IsNullOrEmpty(strPolicyAddr))
                {
                    if (strPolicyAddr.Equals("all") || strPolicyAddr.Equals(strACLNatAddr))
                    {
                        return true;
                    }
                    /* ACL NAT Addr */
                    if (natBase.CheckAddressContent(strACLNatAddr, strPolicyAddr))
                    {
                        return true;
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
        /// A missing NAT protocol or missing policy service counts as a match. Protocol "ip" or a
        /// policy service of "ANY" or "ALL" (upper case, unlike the lower-case "all" used for
        /// addresses) also matches without any range comparison. Otherwise the policy service is
        /// expanded to ranges, and any overlap count above zero matches; a service that resolves to
        /// nothing returns false.
        /// </summary>
        public bool CheckServiceOverlap(ServiceValueRange Service, string strPolicyServ, NATTuningBase natBase)
        {
            if (!string.IsNullOrEmpty(Service.strType) && !string.IsNullOrEmpty(strPolicyServ))
            {
                /* protocol ip permit any */
                if (Service.strType.Equals("ip") || strPolicyServ.Equals("ANY") || strPolicyServ.Equals("ALL"))
                {
                    return true;
                }

                List<ServiceValueRange> serviceNats = new List<ServiceValueRange>();
                serviceNats.Add(Service);
                List<ServiceValueRange> serviceRule = natBase._FWServiceCollections.GetRangeFormatService(strPolicyServ);
                // When the service collection returns no ranges for the name, the DefaultService
                // table keyed by the same name is used instead.
                if (serviceRule.Count == 0 && natBase._FWServiceCollections.DefaultService.ContainsKey(strPolicyServ))
                {
                    serviceRule = natBase._FWServiceCollections.DefaultService[strPolicyServ];
                }
                if (serviceNats.Count > 0 && serviceRule.Count > 0)
                {
                    int nServOverlap = TuningUtil.CheckListServiceOverlap(serviceNats, serviceRule);
                    if (nServOverlap > 0)
                    {
                        return true;
                    }
                }
            }
            else
            {
                return true;
            }
            return false;
        }

        public string GetInterfaceAddrStaticMapping(PIXNatIF MappedIntf, NATTuningBase natBase)
        {
            // 1. Get RealInterface ip/mask
            string baseRange = "";
            // A literal IP is widened by Netmask; a name uses the first address of its first
            // range, widened by Netmask the same way.
            if (TuningUtil.IsIPAddress(RealAddr))
            {
                baseRange = TuningUtil.GetIPRange(RealAddr, Netmask);
            }
            else
            {
                // 1. search addressbook
                List<string> listNameRange = natBase._FWAddressCollections.GetRangeFormatAddress(RealAddr);
                // A name that resolves to nothing leaves baseRange as "", so the real start used
                // below is the empty string.
                if (listNameRange.Count > 0)
                {
                    string[] range = listNameRange[0].Split('-');
                    baseRange = TuningUtil.GetIPRange(range[0], Netmask);
                }
            }

            string[] realRange = baseRange.Split('-');
            string realStartIP = realRange[0];

            // 2. get mask for mapped interface
            string mappedBaseRange = TuningUtil.GetIPRange(realStartIP, MappedIntf.Mask);
            string[] mappbaseRanges = mappedBaseRange.Split(new char[] { '-' });
            string startIp = mappbaseRanges[0];

            // uint subtraction: the offset is the distance of the real start from its block start,
            // 5 in the example above.
            uint realIntNumber = TuningUtil.IP2Int(realStartIP) - TuningUtil.IP2Int(startIp);

            string mappedIntfBaseIp = TuningUtil.GetIPRange(MappedIntf.IP, MappedIntf.Mask);
            string[] mbaseRanges = mappedIntfBaseIp.Split(new char[] { '-' });
            string mbaseStartIp = mbaseRanges[0];

            uint newipnum = TuningUtil.IP2Int(mbaseStartIp) + realIntNumber;

            return TuningUtil.Int2IP(newipnum);
        }

        public string GetRealAddrName(NATTuningBase natBase)
        {
            if (RealType == "acl")
            {
                return "";
            }
            else if (!TuningUtil.IsIPAddress(RealAddr))
            {
                return RealAddr;
            }
            /* Address name is IP address, we have to create an address object */
            Address add = new Address();
            add.IP = RealAddr;
            add.Netmask = Netmask;
            if (Netmask == "255.255.255.255")
            {
                // host pool
                add.Name = "h-" + RealAddr;
            }
            else
            {
                // prefix
                int prefix = TuningUtil.MaskToLen(Netmask);
                // A zero-length prefix covers everything, so "all" is returned and no address
                // object is inserted.
                if (prefix == 0)
                {
                    add.Name = "all";
                    return add.Name;
                }
                else
                {
                    add.Name = string.Format("n-{0}_{1}", RealAddr, prefix);
                }
            }
            natBase.InsertNatAddressIP(add.Name, add);

            return add.Name;
        }
        #endregion
        /* Return whether the policy address on the checked side is "all" */
        public bool IsCasualMatch(PolicyOrg policy, bool bReverse)
        {
            // Only the presence of "all" is tested, in the source list forward and in the
            // destination list reversed; callers consult it only when RestrictedAddressMatch is
            // on.
            bool bCasualMatch = false;

            if (!bReverse)
            {
                if (policy.listSrcAddr.Contains("all"))
                    bCasualMatch = true;
            }
            else
            {
                if (policy.listDstAddr.Contains("all"))
                    bCasualMatch = true;
            }

            return bCasualMatch;
        }

        /* For Static NAT Only */
        /* Return whether the network nat match the policy */
        public bool CheckNetworkOverlap(PolicyOrg policy, NATTuningBase natBase, bool bReverse)
        {
            // Identity entries never overlap, so they never produce a network merge in either
            // direction.
            if (RealAddr == MappedAddr)
            {
                return false;
            }
            /* Check from interface */
            bool bIntfOverlap = bReverse ? CheckSrcIntfMatch(policy, MappedIF, natBase)
                                         : CheckSrcIntfMatch(policy, RealIF, natBase);
            if (bIntfOverlap == false)
            {
                return false;
            }
            /* NAT Address Check */
            string strNATAddr = "";
            // Reversed, the NAT address is on the mapped side. For an interface mapping it is
            // RealAddr shifted into the interface subnet by GetInterfaceAddrStaticMapping, and it
            // stays "" if the interface is not in the dictionary. Forward uses RealAddr.
            if (bReverse)
            {
                if (MappedType == "interface")
                {
                    Dictionary<string, PIXNatIF> dicPIXIntf = (natBase as NATTuningCiscoPIX).PIXNatIF;
                    if (dicPIXIntf != null && dicPIXIntf.ContainsKey(MappedIF))
                    {
                        strNATAddr = GetInterfaceAddrStaticMapping(dicPIXIntf[MappedIF], natBase);
                    }
                }
                else
                {
                    strNATAddr = MappedAddr;
                }
            }
            else
            {
                strNATAddr = RealAddr;
            }

            // Only the first policy address on the checked side is compared.
            string strPolicyAddr = bReverse ? policy.listDstAddr[0] : policy.listSrcAddr[0];
            // The restricted-match rule is applied after the interface check, so an interface
            // mismatch still returns false first.
            bool bRestrictedMatch = ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch;
            if (bRestrictedMatch && IsCasualMatch(policy, bReverse))
            {
                return false;
            }
            bool bAddrOverlap = CheckNetworkAddrOverlap(strNATAddr, strPolicyAddr, natBase);
            if (bAddrOverlap)
            {
                // Forward service: RealPort as the source range with any destination; reversed:
                // any source with MappedPort as the destination. These match GetForwardNatService
                // and GetInverseNatService. With no Protocol, CheckServiceOverlap returns true
                // without reading the ports.
                string strRealPort = bReverse ? "0-65535" : RealPort;
                string strMappedPort = bReverse ? MappedPort : "0-65535";
                ServiceValueRange Service = new ServiceValueRange();
                Service.strType = Protocol;
                Service.strSrcPortRange = strRealPort.Contains('-') ?
                    strRealPort : strRealPort + '-' + strRealPort;
                Service.strDstPortRange = strMappedPort.Contains('-') ?
                    strMappedPort : strMappedPort + '-' + strMappedPort;

                bool bServOverlap = CheckServiceOverlap(Service, policy.listService[0], natBase);
                if(bServOverlap)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Builds the same forward service CheckNetworkOverlap uses: RealPort as the source range
        /// and 0-65535 as the destination, with "53" becoming "53-53".
        /// </summary>
        public ServiceValueRange GetForwardNatService()
        {
            ServiceValueRange Service = new ServiceValueRange();
            Service.strType = this.Protocol;
            Service.strSrcPortRange = this.RealPort.Contains('-') ?
                this.RealPort : this.RealPort + '-' + this.RealPort;
            Service.strDstPortRange = "0-65535";
            return Service;
        }

        /// <summary>
        /// Inverse of GetForwardNatService: any source port 0-65535 and MappedPort as the
        /// destination range.
        /// </summary>
        public ServiceValueRange GetInverseNatService()
        {
            ServiceValueRange Service = new ServiceValueRange();
            Service.strType = this.Protocol;
            Service.strSrcPortRange = "0-65535";
            Service.strDstPortRange = this.MappedPort.Contains('-') ?
                this.MappedPort : this.MappedPort + '-' + this.MappedPort;
            return Service;
        }

        /// <summary>
        /// A policy address of "all" matches at once. A literal NAT IP is widened by this entry's
        /// Netmask, and a named NAT address takes its first range. The policy address is expanded
        /// by the address collection, and the result is true when TuningUtil.CheckListRangeOverlap
        /// reports at least one overlap; a policy name that expands to nothing yields false.
        /// </summary>
        public bool CheckNetworkAddrOverlap(string NatAddr, string strPolicyAddr, NATTuningBase natBase)
        {
            try
            {
                if (strPolicyAddr == "all")
                {
                    return true;
                }

                string strNat = "";
                if (TuningUtil.IsIPAddress(NatAddr))
                {
                    strNat = TuningUtil.GetIPRange(NatAddr, Netmask);
                }
                else
                {
                    List<string> listNat = natBase._FWAddressCollections.GetRangeFormatAddress(NatAddr);
                    if (listNat.Count > 0)
                    {
                        strNat = listNat[0];
                        string[] range = strNat.Split('-');
                        if (range.Length == 2 && range[0] == range[1])
                        {
                            strNat = TuningUtil.GetIPRange(range[0], Netmask);
                        }
                    }
                }
                List<string> listNatAddr = new List<string>();
                listNatAddr.Add(strNat);
                List<string> listPolicyAddr = natBase._FWAddressCollections.GetRangeFormatAddress(strPolicyAddr);
                if (listNatAddr.Count > 0 && listPolicyAddr.Count > 0)
                {
                    int nAddrOverlap = TuningUtil.CheckListRangeOverlap(listNatAddr, listPolicyAddr, true);
                    if (nAddrOverlap > 0)
                    {
                        return true;
                    }
                }
                return false;
            }
            catch (Exception e)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception: " + e.Message);
                throw e;
            }
        }
        /// <summary>
        /// Like CheckNetworkAddrOverlap but takes the NAT side already as a range string and does
        /// no widening. The parameter order puts natBase first.
        /// </summary>
        public bool CheckAddressOverlap(NATTuningBase natBase, string NatAddrRange, string PolicyAddr)
        {
            try
            {
                if (PolicyAddr.Equals("all"))
                {
                    return true;
                }
                List<string> listNatAddr = new List<string>();
                listNatAddr.Add(NatAddrRange);
                List<string> listPolicyAddr = new List<string>();
                listPolicyAddr = natBase._FWAddressCollections.GetRangeFormatAddress(PolicyAddr);
                if (listNatAddr.Count > 0 && listPolicyAddr.Count > 0)
                {
                    int nAddrOverlap = TuningUtil.CheckListRangeOverlap(listNatAddr, listPolicyAddr, true);
                    if (nAddrOverlap > 0)
                    {
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception: " + e.Message);
                throw e;
            }
            return false;
        }
        
        /* For Central NAT Only */
        /* Global Static NAT, VIP replaced by Central NAT */
        public List<PolicyOrg> ApplyCentralNatACLToPolicy(string package, PolicyOrg policy, NATTuningBase natBase)
        {
            try
            {
                // For each ACL item the reversed check runs before the forward one, and each match
                // yields its own clone, so one item can produce two policies. ACLIndex and TempACL
                // are set before merging because GetPrivateDstAddr and GetMappedAddrRange read
                // TempACL and InsertNatMergeSummary keys on ACLIndex.
                List<PolicyOrg> OutPolicies = new List<PolicyOrg>();
                Dictionary<string, List<PIXNatACL>> dicNatAccessList 
                    = (natBase as NATTuningCiscoPIX).PIXNatACL;
             
                if (dicNatAccessList == null || !dicNatAccessList.ContainsKey(this.ACLName))
                {
                    return OutPolicies;
                }
                // MatchedACL gets a false entry for every item, so GenerateCentralNatACLVIP can
                // index every position; acl_no follows the list position.
                Dictionary<int, bool> MatchedACL = InitDicMatchedACL(dicNatAccessList[ACLName].Count);
                var acl_no = 0;
                foreach (PIXNatACL natacl in dicNatAccessList[ACLName])
                {
                    /* Reverse */
                    /* Reverse : At NAT stage, the accesslist is applied to destination address, 
                     * however at policy stage, the "any" parameter is used for source address*/
                    if (CheckACLItemOverlap(natacl, policy, natBase, true))
                    {
                        MatchedACL[acl_no] = true;   
                        // Reversed clone: traffic runs from the mapped interface to the real one,
                        // the destination is translated to private addresses, and the service uses
                        // the ACL destination port against MappedPort.
                        PolicyOrg cpnatpolicy = policy.Clone();
                        this.ACLIndex = acl_no;
                        this.TempACL = natacl;
                        cpnatpolicy.strAutoGenComment = GetAutoGenComment(natacl);
                        this.MergeInterface(cpnatpolicy, MappedIF, RealIF, natBase);
                        this.MergeCentralNatACLDstNatAddr(cpnatpolicy, natacl, natBase);
                        MergeACLService(cpnatpolicy, natacl, natBase, true);
                        this.InsertNatPolicy(package, policy.strOrigName, cpnatpolicy, natBase);
                        OutPolicies.Add(cpnatpolicy);
                    }     
                
                    if (CheckACLItemOverlap(natacl, policy, natBase, false))
                    {
                        MatchedACL[acl_no] = true;   
                        // Forward clone: real to mapped interfaces, the source is narrowed to the
                        // ACL source, and the service uses the ACL's own ports.
                        PolicyOrg cpnatpolicy = policy.Clone();
                        this.ACLIndex = acl_no;
                        this.TempACL = natacl;
                        
                        cpnatpolicy.strAutoGenComment = GetAutoGenComment(natacl);
                        this.MergeInterface(cpnatpolicy, RealIF, MappedIF, natBase);
                        this.MergeCentralNatACLSrcNatAddr(cpnatpolicy, natacl, natBase);
                        MergeACLService(cpnatpolicy, natacl, natBase, false);
                        // Only the forward clone is marked for interface-type source NAT; the
                        // reversed clone keeps the NAT type it was cloned with.
                        cpnatpolicy.UpdateNATType(true, false, SNATType.Interface);
                        this.InsertNatPolicy(package, policy.strOrigName, cpnatpolicy, natBase);
                        OutPolicies.Add(cpnatpolicy);
                    }
                    acl_no++;
                }
                /* Near the end: generate vip for matched acl */
                GenerateCentralNatACLVIP(MatchedACL, dicNatAccessList[ACLName], natBase);
                return OutPolicies;
            }
            catch (Exception e)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception: " + e.Message);
                throw e;
            }
        }

        /// <summary>
        /// Zero or a negative count gives an empty dictionary.
        /// </summary>
        public Dictionary<int, bool> InitDicMatchedACL(int ACLCount)
        {
            Dictionary<int, bool> dicMatchedACL = new Dictionary<int, bool>();
            for(int i = 0; i < ACLCount; i++)
            {
                dicMatchedACL[i] = false;
            }
            return dicMatchedACL;
        }

        public void MergeCentralNatACLDstNatAddr(PolicyOrg natpolicy, PIXNatACL natACL, NATTuningBase natBase)
        {
            // 1. Build mapped acl address object base on nat range
            string sMappedACLAddr = GetMappedAddrByACL(natACL, natBase);
            // MergeNetworkDstAddrONE2ONE
            if (natpolicy.listDstAddr[0] == "all")
            {
                // A destination of "all" leaves the clone's addresses untouched, including the
                // source, because the source narrowing below is skipped too.
                return;
            }
            // The policy's first destination is intersected with the mapped ACL range, and each
            // overlapping piece is then translated to its private counterpart.
            List<string> overlapAddrs = GetOverlapAddressRange(natpolicy.listDstAddr[0],
                                                               sMappedACLAddr,
                                                               natBase);
            
            natpolicy.listDstAddr = GetPrivateDstAddr(overlapAddrs, natBase);

            // Generate src addresss by NAT dst address
            if (!string.IsNullOrEmpty(natACL.DstAddr) && natACL.DstAddr != "any")
            {
                // In the reversed direction the ACL's destination sits on the policy source side,
                // so the source is narrowed to it; an empty or "any" ACL destination leaves the
                // source unchanged.
                natpolicy.listSrcAddr = GetOverlapAddress(natpolicy.listSrcAddr[0], 
                                                          natACL.DstAddr, 
                                                          natBase);
            }
        }

        public List<string> GetPrivateDstAddr(List<string> listPublicAddr, NATTuningBase natBase)
        {
            List<string> listAddr = new List<string>();
            List<string> range;

            foreach (string publicaddr in listPublicAddr)
            {
                range
                    = natBase._FWAddressCollections.GetRangeFormatAddress(publicaddr);
                listAddr.AddRange(range);
            }

            string natAddrRange;
            if (RealType == "acl")
            {
                List<string> listNameRange
                    = natBase._FWAddressCollections.GetRangeFormatAddress(TempACL.SrcAddr);
                natAddrRange = listNameRange[0];
            }
            else
            {
                natAddrRange = GetRealAddrRange(natBase);
            }
            string[] natRange = natAddrRange.Split('-');
            uint natStartRange = TuningUtil.IP2Int(natRange[0]);
            
            string mappedAddrRange = GetMappedAddrRange(natBase);
            string[] mapRange = mappedAddrRange.Split('-');
            uint mapStartRange = TuningUtil.IP2Int(mapRange[0]);

            List<string> listIPRange = new List<string>();
            foreach (string addr in listAddr)
            {
                string[] addrRange = addr.Split('-');
                uint StartIPValue = TuningUtil.IP2Int(addrRange[0]);
                // C# uint arithmetic is unchecked by default and wraps, so subtracting
                // mapStartRange before adding natStartRange still gives the right address when the
                // real start is lower than the mapped one.
                string MappedStartIPValue = TuningUtil.Int2IP(StartIPValue - mapStartRange + natStartRange);
                uint EndIPValue = TuningUtil.IP2Int(addrRange[1]);
                string MappedEndIPValue = TuningUtil.Int2IP(EndIPValue - mapStartRange + natStartRange);

                string IPRange = MappedStartIPValue + '-' + MappedEndIPValue;
                string addrName = GenerateAddressFromRange(IPRange, natBase);
                listIPRange.Add(addrName);
            }

            return listIPRange;
        }

        /// <summary>
        /// A literal IP is widened by Netmask; a name returns its first range as stored, without
        /// applying Netmask. The name must resolve to at least one range, or the [0] index throws.
        /// </summary>
        public string GetRealAddrRange(NATTuningBase natBase)
        {
            if (TuningUtil.IsIPAddress(this.RealAddr))
            {
                return TuningUtil.GetIPRange(this.RealAddr, this.Netmask);
            }
            else
            {
                List<string> listNameRange 
                    = natBase._FWAddressCollections.GetRangeFormatAddress(RealAddr);
                return listNameRange[0];
            }       
        }

        /// <summary>
        /// Builds the mapped range. ACL entries derive the mask from the size of TempACL's source
        /// range, and others use Netmask. The range then starts from the interface IP, the literal
        /// MappedAddr, or the first address of the MappedAddr object, and is widened by that mask.
        /// An unknown interface or a name that resolves to nothing yields "".
        /// </summary>
        public string GetMappedAddrRange(NATTuningBase natBase)
        {
            string strNetmask = "";
            if (RealType == "acl")
            {
                List<string> listNameRange 
                    = natBase._FWAddressCollections.GetRangeFormatAddress(TempACL.SrcAddr);
                string natRange = listNameRange[0];
                uint natIPNumber = TuningUtil.CountIPRange(natRange);
                strNetmask = TuningUtil.Int2IP(uint.MaxValue - natIPNumber + 1);
            }
            else
            {
                strNetmask = this.Netmask;
            }

            string addrRange = "";
            if (this.MappedType == "interface")
            {
                Dictionary<string, PIXNatIF> dicPIXIntf = (natBase as NATTuningCiscoPIX).PIXNatIF;
                if (dicPIXIntf != null && dicPIXIntf.ContainsKey(this.MappedIF))
                {
                    addrRange = TuningUtil.GetIPRange(dicPIXIntf[this.MappedIF].IP, strNetmask);
                }
                else
                {
                    addrRange = "";
                }
            }
            else
            {
                if (TuningUtil.IsIPAddress(this.MappedAddr))
                {
                    addrRange = TuningUtil.GetIPRange(this.MappedAddr, strNetmask);
                }
                else
                {
                    // 1. search address book
                    List<string> listRange
                        = natBase._FWAddressCollections.GetRangeFormatAddress(this.MappedAddr);
                    if (listRange.Count == 0)
                    {
                        return "";
                    }
                    string[] natFirstRange = listRange[0].Split('-');
                    addrRange = TuningUtil.GetIPRange(natFirstRange[0], strNetmask);
                }
            }
            return addrRange;
        }

        /// <summary>
        /// Forward merge: the policy source is cut down to its overlap with the ACL source, and a
        /// concrete ACL destination narrows the policy destination the same way. Unlike
        /// MergeACLSrcNatAddr, no IP pools are attached.
        /// </summary>
        public void MergeCentralNatACLSrcNatAddr(PolicyOrg natpolicy, PIXNatACL natACL, NATTuningBase natBase)
        {
            string sMappedACLAddr = GetMappedAddrByACL(natACL, natBase);

            // MergeNetworkSrcAddr
            natpolicy.listSrcAddr = GetOverlapAddress(natpolicy.listSrcAddr[0], 
                                                      natACL.SrcAddr, 
                                                      natBase);
            
            // Generate dst addresss by NAT src address
            if (!string.IsNullOrEmpty(natACL.DstAddr) && natACL.DstAddr != "any")
            {
                natpolicy.listDstAddr = GetOverlapAddress(natpolicy.listDstAddr[0], 
                                                          natACL.DstAddr, 
                                                          natBase);
            }
        }

        /* Generate corresponding VIP if any ACL is matched */
        
        public void GenerateCentralNatACLVIP(Dictionary<int, bool> MatchedACL, 
                                             List<PIXNatACL> listACL, NATTuningBase natBase)
        {
            // One VIP per matched item, named "<ACL name>_<position>", so the name depends only on
            // the list and position. TempACL is switched to each item because GetMappedAddrRange
            // reads it; after the loop it remains on the last matched item.
            for (int i = 0; i < listACL.Count; i++)
            {
                if (MatchedACL[i])
                {
                    PIXNatACL natacl = listACL[i];
                    // Save current tempACL for Vip Naming
                    TempACL = natacl;
                    VIP vip = new VIP();
                    vip.Name = natacl.ACLName + "_" + i;
                    Dictionary<string, PIXNatIF> dicPIXIntf = (natBase as NATTuningCiscoPIX).PIXNatIF;
                    // Without an interface dictionary ExtInterface is left unset; a mapped
                    // interface missing from the dictionary becomes "any".
                    if (dicPIXIntf != null)
                    {
                        vip.ExtInterface = dicPIXIntf.ContainsKey(MappedIF)
                            ? dicPIXIntf[MappedIF].MappedName : "any";
                    }
                    string strMappedRange = GetMappedAddrRange(natBase);
                    if (!string.IsNullOrEmpty(strMappedRange))
                    {
                        string[] range = strMappedRange.Split('-');
                        vip.ExtIPStart = range[0];
                        vip.ExtIPEnd = range[1];
                    }

                    // The internal start is the first address of the ACL source, and the ACL
                    // destination, expanded to ranges, becomes the VIP's source filter.
                    List<string> listSrcRange 
                        = natBase._FWAddressCollections.GetRangeFormatAddress(natacl.SrcAddr);
                    if (listSrcRange.Count > 0)
                    {
                        string[] range = listSrcRange[0].Split('-');
                        vip.MappedIPStart = range[0];
                    }
                    vip.SrcFilter = natBase._FWAddressCollections
                        .GetRangeFormatAddress(natacl.DstAddr);

                    // If 's' in format [d|os[,d|os]] was "*",
                    // it means any port is permitted.
                    // We will not set port forward for corresponding VIP.
                    if(!string.IsNullOrEmpty(natacl.SrcPort)
                        && natacl.SrcPort != "1-65535")
                    {
                        vip.Protocol = natacl.Protocol;
                        vip.PortForward = "enable";
                        // A port with no '-' fills both ends, so "8080" gives 8080-8080. Without
                        // MappedPort the external ports equal the internal ones.
                        string[] range = natacl.SrcPort.Split('-');
                        vip.MappedPortStart = range[0];
                        vip.MappedPortEnd = (range.Length > 1) ? range[1] : range[0];
                        if (!string.IsNullOrEmpty(this.MappedPort))
                        {
                            string[] MappedPort = this.MappedPort.Split('-');
                            vip.ExtPortStart = MappedPort[0];
                            vip.ExtPortEnd = (MappedPort.Length > 1) ? MappedPort[1] : MappedPort[0];
                        }
                        else
                        {
                            vip.ExtPortStart = vip.MappedPortStart;
                            vip.ExtPortEnd = vip.MappedPortEnd;
                        }
                    }
                    natBase.InsertNatVIP(vip.Name, vip);
                }
            }
        }

        /// <summary>
        /// Identity entries return no policies and create no VIP. Otherwise the VIP is generated on
        /// every call, before and regardless of any overlap. Then the reversed and forward checks
        /// each add a clone, following the ACL version but for the whole entry rather than per ACL
        /// item.
        /// </summary>
        public List<PolicyOrg> ApplyCentralNatNetworkToPolicy(string package, PolicyOrg policy, NATTuningBase natBase)
        {
            try
            {
                List<PolicyOrg> OutPolicies = new List<PolicyOrg>();

                if (RealAddr == MappedAddr)
                {
                    return OutPolicies;
                }
                GenerateCentralNatNetworkVIP(natBase);

                if (CheckNetworkOverlap(policy, natBase, true))
                {
                    PolicyOrg cpnatpolicy = policy.Clone();
                    cpnatpolicy.strAutoGenComment = Comment;
                    this.MergeInterface(cpnatpolicy, MappedIF, RealIF, natBase);
                    this.MergeCentralNatNetworkDstNatAddr(cpnatpolicy, natBase);
                    this.MergeNetworkService(cpnatpolicy, natBase, true);
                    this.InsertNatPolicy(package, policy.strOrigName, cpnatpolicy, natBase);
                    OutPolicies.Add(cpnatpolicy);
                }
                
                if (CheckNetworkOverlap(policy, natBase, false))
                {
                    PolicyOrg cpnatpolicy = policy.Clone();
                    cpnatpolicy.strAutoGenComment = Comment;
                    this.MergeInterface(cpnatpolicy, RealIF, MappedIF, natBase);
                    this.MergeCentralNatNetworkSrcNatAddr(cpnatpolicy, natBase);
                    this.MergeNetworkService(cpnatpolicy, natBase, false);
                    cpnatpolicy.UpdateNATType(true, false, SNATType.Interface);
                    this.InsertNatPolicy(package, policy.strOrigName, cpnatpolicy, natBase);
                    OutPolicies.Add(cpnatpolicy);
                }
                return OutPolicies;
            }
            catch (Exception e)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception: " + e.Message);
                throw e;
            }
        }

        /// <summary>
        /// The VIP maps mapped start..end externally onto the real start, the same way round as
        /// GetNetworkDstVIP.
        /// </summary>
        public void GenerateCentralNatNetworkVIP(NATTuningBase natBase)
        {
            // Generate NAT addressing for Central NAT VIP
            string strNatAddrRange = GetRealAddrRange(natBase);
            string[] natRange = strNatAddrRange.Split('-');
            string strMappedAddrRange = GetMappedAddrRange(natBase);
            string[] mapRange = strMappedAddrRange.Split('-');

            GenerateNetworkVIP(mapRange[0], mapRange[1], natRange[0], natBase);
        }

        /// <summary>
        /// Same idea as the ACL variant: a concrete first destination is intersected with the
        /// mapped range and translated to real-side names, while "all" is left as is. The source is
        /// not narrowed here.
        /// </summary>
        public void MergeCentralNatNetworkDstNatAddr(PolicyOrg natpolicy, NATTuningBase natBase)
        {
            // dst is mapped address
            if (natpolicy.listDstAddr[0] != "all")
            {
                string strMappedAddrRange = GetMappedAddrRange(natBase);
                string strMappedAddr = GenerateAddressFromRange(strMappedAddrRange, natBase);
                List<string> overlapAddrs = GetOverlapAddressRange(natpolicy.listDstAddr[0], 
                                                                   strMappedAddr, 
                                                                   natBase);
                natpolicy.listDstAddr = GetPrivateDstAddr(overlapAddrs, natBase);
            }
        }
        
        /// <summary>
        /// Forward central NAT reuses the plain network source merge, so no IP pools are attached.
        /// </summary>
        public void MergeCentralNatNetworkSrcNatAddr(PolicyOrg natpolicy, NATTuningBase natBase)
        {
            MergeNetworkSrcAddr(natpolicy, natBase);
        }

        #region Network Static
        /* Built Source Address Name accroding to <IP|Netmask|MappedIP> */
        /* Merge source IP to Policy generating new Policy if overlap */
        public void MergeNetworkSrcAddr(PolicyOrg natpolicy, NATTuningBase natBase)
        {
            // The NAT block is RealAddr, or the first address of the RealAddr object, widened by
            // Netmask. Only when the overlap with the policy source contains that block's own name
            // is the policy source replaced by one address object; a partial overlap leaves the
            // source unchanged. The object is named "h-<ip>" for /32, "n-<ip>_<prefix>" otherwise,
            // or "all" for /0, which is used but not inserted.
            string addrRange;
            string IPName;
            if (TuningUtil.IsIPAddress(RealAddr))
            {
                addrRange = TuningUtil.GetIPRange(RealAddr, Netmask);
                IPName = RealAddr;
            }
            else
            {
                List<string> listNameRange 
                    = natBase._FWAddressCollections.GetRangeFormatAddress(RealAddr);
                string[] range = listNameRange[0].Split('-');
                addrRange = TuningUtil.GetIPRange(range[0], Netmask);
                IPName = range[0];
            }
            // GenerateAddressFromRange supplies the name that the overlap result must contain for
            // the source to be replaced.
            string addrName = GenerateAddressFromRange(addrRange, natBase);
            // MergeNetworkSrcAddrBy NAT
            List<string> overlapAddrs = GetOverlapAddress(natpolicy.listSrcAddr[0], addrName, natBase);
            if (overlapAddrs.Contains(addrName))
            {
                Address add = new Address();
                int prefix = TuningUtil.MaskToLen(Netmask);
                if (prefix == 32)
                {
                    add.Name = "h-" + IPName;
                }
                else if (prefix == 0)
                {
                    add.Name = "all";
                }
                else
                {
                    add.Name = "n-" + IPName + "_" + Convert.ToString(prefix);
                }
                // The name keeps IPName as given, while the stored IP is
                // TuningUtil.GetIPNetworkPart of IPName under Netmask, so the two can differ when
                // IPName is not the first address of its block.
                add.IP = TuningUtil.Int2IP(
                    TuningUtil.GetIPNetworkPart(IPName, Netmask));
                add.Netmask = Netmask;

                if (add.Name != "all")
                {
                    natBase.InsertNatAddressIP(add.Name, add);
                }


                // Merge with VIP
                natpolicy.listSrcAddr.Clear();
                natpolicy.listSrcAddr.Add(add.Name);
            }
        }

        /// <summary>
        /// Replaces the clone's source and destination interface lists with the converted names
        /// from the interface dictionary. An "any" argument leaves that side as the policy had it,
        /// an interface not in the dictionary becomes "any", and a null dictionary changes nothing.
        /// Callers pass mapped then real for reversed merges and real then mapped for forward ones.
        /// </summary>
        public void MergeInterface(PolicyOrg natpolicy, string strFromIntf, string strToIntf, NATTuningBase natBase)
        {
            Dictionary<string, PIXNatIF> dicMapping = (natBase as NATTuningCiscoPIX).PIXNatIF;
            if (dicMapping != null)
            {
                // From Interface
                if(strFromIntf != "any")
                {
                    natpolicy.listSrcIntf.Clear();
                    natpolicy.listSrcIntf.Add(dicMapping.ContainsKey(strFromIntf) ?
                        dicMapping[strFromIntf].MappedName : "any");
                }
                // To Interface
                if(strToIntf != "any")
                {
                    natpolicy.listDstIntf.Clear();
                    natpolicy.listDstIntf.Add(dicMapping.ContainsKey(strToIntf) ?
                        dicMapping[strToIntf].MappedName : "any");
                }
            }
        }
        #endregion
        
        #region ACL Static Section

        /* Merge dst IP to Policy */
        /* Let src IP replaced by extip once there is one to one virtual ip */
        public void MergeACLDstNatAddr(PolicyOrg natpolicy, PIXNatACL natACL, NATTuningBase natBase)
        {
        // 1. Build mapped acl address object base on nat range
            string sMappedACLAddr = GetMappedAddrByACL(natACL, natBase);
        // 2.MergeNetworkDstAddrONE2ONE
            List<string> overlapAddrs = new List<string>();
            // Unlike the central version, a destination of "all" still continues: the whole mapped
            // ACL range is used, and every piece becomes a VIP through GetACLDstVIP, which also
            // records it in UsedVIP.
            if (natpolicy.listDstAddr[0] == "all")
            {
                overlapAddrs.Add(sMappedACLAddr);
            }
            else
            {
                overlapAddrs = GetOverlapAddressRange(natpolicy.listDstAddr[0], 
                                                      sMappedACLAddr, 
                                                      natBase);
            }
            natpolicy.listDstAddr = GetACLDstVIP(overlapAddrs, natACL, sMappedACLAddr, natBase);

        // Generate src addresss by NAT dst address
            if (!string.IsNullOrEmpty(natACL.DstAddr) && natACL.DstAddr != "any")
            {
                natpolicy.listSrcAddr = GetOverlapAddress(natpolicy.listSrcAddr[0], 
                                                          natACL.DstAddr, 
                                                          natBase);
            }
        }

        /// <summary>
        /// Forward non-central merge: narrow the source to the ACL source, then attach IP pools for
        /// the narrowed pieces unless a matching VIP name was recorded earlier, then narrow the
        /// destination to a concrete ACL destination. The pools are built from the narrowed source,
        /// so the narrowing has to come first.
        /// </summary>
        public void MergeACLSrcNatAddr(PolicyOrg natpolicy, PIXNatACL natACL, NATTuningBase natBase)
        {
            // 1. Build mapped acl address object base on nat range
            string sMappedACLAddr = GetMappedAddrByACL(natACL, natBase);

        // 2. Mergenetworksrcnataddr
            natpolicy.listSrcAddr = GetOverlapAddress(natpolicy.listSrcAddr[0], natACL.SrcAddr, natBase);
            natpolicy.listPoolName = GetACLSrcIPPoolIfVIPNotFound(natpolicy.listSrcAddr, 
                                                                  natACL, 
                                                                  sMappedACLAddr, 
                                                                  natBase);

        // Generate dst addresss by NAT src address
            if (!string.IsNullOrEmpty(natACL.DstAddr) && natACL.DstAddr != "any")
            {
                natpolicy.listDstAddr = GetOverlapAddress(natpolicy.listDstAddr[0], 
                                                          natACL.DstAddr, 
                                                          natBase);
            }
        }

        public List<string> GetACLSrcIPPoolIfVIPNotFound(List<string> listRange, 
                                                         PIXNatACL natACL, 
                                                         string strMappedAddr, 
                                                         NATTuningBase natBase)
        {
            // Find SrcAddr and Mapped Addr start ip
            List<string> natAddrRange 
                = natBase._FWAddressCollections.GetRangeFormatAddress(natACL.SrcAddr);
            string natRange = natAddrRange[0];
            string[] natRanges = natRange.Split('-');
            uint natStartRange = TuningUtil.IP2Int(natRanges[0]);
                
            List<string> mappedAddrRange 
                = natBase._FWAddressCollections.GetRangeFormatAddress(strMappedAddr);
            string mappedRange = mappedAddrRange[0];
            string[] mappedRanges = mappedRange.Split('-');
            uint MappedStartRange = TuningUtil.IP2Int(mappedRanges[0]);

            List<string> listIPPool = new List<string>();
            foreach (string strRange in listRange)
            {
                List<string> listPublicRange 
                    = natBase._FWAddressCollections.GetRangeFormatAddress(strRange);
                string[] publicRange = listPublicRange[0].Split('-');
                uint StartIPValue = TuningUtil.IP2Int(publicRange[0]);
                uint EndIPValue = TuningUtil.IP2Int(publicRange[1]);
                string PrivateStart = TuningUtil.Int2IP(StartIPValue - natStartRange
                                                        + MappedStartRange);
                string PrivateEnd = TuningUtil.Int2IP(EndIPValue - natStartRange + MappedStartRange);
                
                // Generate VIP before create ippool
                string strVIP = GenerateNetworkVIP(PrivateStart,
                                                   PrivateEnd,
                                                   publicRange[0],
                                                   natBase);
        
                if (!UsedVIP.Contains(strVIP))
                {
                    string strIpPool;
                    strIpPool = GenerateIPPool(PrivateStart, PrivateEnd, natBase);
                    listIPPool.Add(strIpPool);
                }
            }
            return listIPPool;
        }

        /// <summary>
        /// One-to-one pool named "ippool-&lt;start&gt;" for a single address or
        /// "ippool-&lt;start&gt;-&lt;end&gt;" otherwise; the returned name is the key used with
        /// InsertNatIPPool.
        /// </summary>
        public string GenerateIPPool(string PublicStart, string PublicEnd, NATTuningBase natBase)
        {
            IPPool ippool = new IPPool();
            ippool.Type = "one-to-one";
            if (PublicStart == PublicEnd)
            {
                ippool.Name = "ippool-" + PublicStart;
            }
            else
            {
                ippool.Name = "ippool-" + PublicStart + "-" + PublicEnd;
            }
            ippool.StartIP = PublicStart;
            ippool.EndIP = PublicEnd;
            natBase.InsertNatIPPool(ippool.Name, ippool);
            return ippool.Name;
        }

        /// <summary>
        /// Tries name-level overlap first and only computes range-level overlap when no names
        /// match; both helpers are defined outside this class.
        /// </summary>
        public List<string> GetOverlapAddress(string strPolicyAddr, string strNatAddr, NATTuningBase natBase)
        {
            List<string> listAddrName = GetOverlapAddressName(strPolicyAddr, strNatAddr, natBase);
            if (listAddrName.Count == 0)
            {
                listAddrName = GetOverlapAddressRange(strPolicyAddr, strNatAddr, natBase);
            }
            return listAddrName;
        }

        /* Merge Destination address */
        /* Create VIP if needed */
        /* Need to resort nat area ip order in order to map with acl's one to one effect */
        public List<string> GetACLDstVIP(List<string> listRange, PIXNatACL natACL, string strMappedAddr, NATTuningBase natBase)
        {
            // Find Source Address and Mapped Addr start ip
            List<string> natAddrRange = natBase._FWAddressCollections.GetRangeFormatAddress(natACL.SrcAddr);
            string natRange = natAddrRange[0];
            string[] natRanges = natRange.Split('-');
            uint natStartRange = TuningUtil.IP2Int(natRanges[0]);
                
            List<string> mappedAddrRange = natBase._FWAddressCollections.GetRangeFormatAddress(strMappedAddr);
            string mappedRange = mappedAddrRange[0];
            string[] mappedRanges = mappedRange.Split('-');
            uint MappedStartRange = TuningUtil.IP2Int(mappedRanges[0]);

            List<string> listIPPool = new List<string>();
            List<string> range;
            foreach (string strRange in listRange)
            {
                // Merge ACL Dst Address
                // From |                                          |
                //      ^--------------natarea---------------------^
                // To           ^------address object--------------^
                //              |                                  |
                range = natBase._FWAddressCollections.GetRangeFormatAddress(strRange);
                var publicRange = range[0].Split('-');

                uint StartIPValue = TuningUtil.IP2Int(publicRange[0]);
                string PrivateStart = TuningUtil.Int2IP(StartIPValue - MappedStartRange + natStartRange);

                // Generate ACL Static VIP
                String strIpPool = GenerateACLVIP(publicRange[0], publicRange[1], PrivateStart, natACL, natBase);
                listIPPool.Add(strIpPool);
                // Recording the name lets a later source merge that produces the same VIP name
                // skip creating a pool for it.
                this.UsedVIP.Add(strIpPool);
            }

            return listIPPool;
        }

        public string GenerateACLVIP(string PublicStart, string PublicEnd, 
                                     string PrivateStart, PIXNatACL natACL, 
                                     NATTuningBase natBase)
        {
            VIP vip = new VIP();
            if (PublicStart == PublicEnd)
            {
                vip.Name = "vip-" + PublicStart;
            }
            else
            {
                vip.Name = "vip-" + PublicStart + "_" + PublicEnd;
            }

            if (!string.IsNullOrEmpty(natACL.Protocol)
                && natACL.Protocol != "ip")
            {
                vip.Name = vip.Name + "_" + natACL.Protocol;
            }

            vip.ExtIPStart = PublicStart;
            vip.ExtIPEnd = PublicEnd;
            vip.MappedIPStart = PrivateStart;
            vip.NatSrcVIP = "enable";
            Dictionary<string, PIXNatIF> dicPIXIntf = (natBase as NATTuningCiscoPIX).PIXNatIF;
            if (dicPIXIntf != null)
            {
                vip.ExtInterface = 
                    dicPIXIntf.ContainsKey(this.MappedIF) ?
                    dicPIXIntf[this.MappedIF].MappedName : "any";
            }
            // Port forwarding needs both an ACL source port and a mapped port. The mapped port is
            // external and the ACL source port internal.
            if (!string.IsNullOrEmpty(natACL.SrcPort) && !string.IsNullOrEmpty(this.MappedPort))
            {
                vip.Protocol = this.Protocol;
                vip.PortForward = "enable";
                if (natACL.SrcPort.Contains('-'))
                {
                    string[] ports = natACL.SrcPort.Split('-');
                    vip.MappedPortStart = ports[0];
                    vip.MappedPortEnd = ports[1];
                }
                else
                {
                    vip.MappedPortStart = natACL.SrcPort;
                    vip.MappedPortEnd = natACL.SrcPort;
                }

                if (this.MappedPort.Contains('-'))
                {
                    string[] mappPorts = this.MappedPort.Split('-');
                    vip.ExtPortStart = mappPorts[0];
                    vip.ExtPortEnd = mappPorts[1];
                }
                else
                {
                    vip.ExtPortStart = this.MappedPort;
                    vip.ExtPortEnd = this.MappedPort;
                }
            }
            natBase.InsertNatVIP(vip.Name, vip);
            return vip.Name;
        }
        #endregion

        /// <summary>
        /// With an interface mapping, the mapped interface's IP is used here. The
        /// result covers as many addresses as the ACL source's first range, starting at the mapped
        /// start.
        /// </summary>
        public string GetMappedAddrByACL(PIXNatACL natACL, NATTuningBase natBase)
        {
            // An interface mapping whose interface is not in the dictionary leaves this as "",
            // which then takes the name path below.
            string strMappedAddr = "";
            if (this.MappedType == "interface")
            {
                Dictionary<string, PIXNatIF> dicPIXIntf = (natBase as NATTuningCiscoPIX).PIXNatIF;
                if (dicPIXIntf != null && dicPIXIntf.ContainsKey(this.MappedIF))
                {
                    strMappedAddr = dicPIXIntf[this.MappedIF].IP;
                }
            }
            else
            {
                strMappedAddr = this.MappedAddr;
            }
            List<string> natAddrRange 
                = natBase._FWAddressCollections.GetRangeFormatAddress(natACL.SrcAddr);
            uint natIPNum = TuningUtil.CountIPRange(natAddrRange[0]);
            string strACLStartIP;
            if (TuningUtil.IsIPAddress(strMappedAddr))
            {
                uint nACLStartIP = TuningUtil.IP2Int(strMappedAddr);
                uint nACLEndIP = nACLStartIP + natIPNum - 1;
                string strACLEndIP = TuningUtil.Int2IP(nACLEndIP);
                string strACLRange = strMappedAddr + '-' + strACLEndIP;
                strACLStartIP = GenerateAddressFromRange(strACLRange, natBase);
            }
            else
            {
                List<string> mappedAddrRange 
                    = natBase._FWAddressCollections.GetRangeFormatAddress(strMappedAddr);
                uint nIPNum = TuningUtil.CountIPRange(mappedAddrRange[0]);
                if (nIPNum == natIPNum)
                {
                    strACLStartIP = strMappedAddr;
                }
                else
                {
                    string[] mappedAddrRanges = mappedAddrRange[0].Split('-');
                    uint nACLStartIP = TuningUtil.IP2Int(mappedAddrRanges[0]);
                    uint nACLEndIP = nACLStartIP + natIPNum - 1;
                    string strACLEndIP = TuningUtil.Int2IP(nACLEndIP);
                    string strACLRange = mappedAddrRanges[0] + '-' + strACLEndIP;
                    strACLStartIP = GenerateAddressFromRange(strACLRange, natBase);
                }
            }
            return strACLStartIP;
        }

        /// <summary>
        /// Empty or null ports mean 1-65535 here, unlike the 0-65535 used by GetForwardNatService
        /// and CheckNetworkOverlap. For example, ("tcp", null, "443") gives source 1-65535 and
        /// destination 443-443.
        /// </summary>
        public ServiceValueRange GetService(string strProtocol, string strSrcPort, string strDstPort)
        {
            ServiceValueRange Service = new ServiceValueRange();
            Service.strType = strProtocol;
            if (!string.IsNullOrEmpty(strSrcPort))
            {
                Service.strSrcPortRange = strSrcPort.Contains('-') ?
                    strSrcPort : strSrcPort + '-' + strSrcPort;
            }
            else
            {
                Service.strSrcPortRange = "1-65535";
            }
            if (!string.IsNullOrEmpty(strDstPort))
            {
                Service.strDstPortRange = strDstPort.Contains('-') ?
                    strDstPort : strDstPort + '-' + strDstPort;
            }
            else
            {
                Service.strDstPortRange = "1-65535";
            }
            return Service;
        }

        /* reverse means base on dstaddr or not */
        public void MergeACLService(PolicyOrg natpolicy, PIXNatACL natACL, NATTuningBase natBase, bool bReverse)
        {
            // No protocol or ip was assign, the original service will be used
            if (string.IsNullOrEmpty(natACL.Protocol) || natACL.Protocol == "ip")
            {
                return;
            }
            // Reversed uses the ACL destination port as the source and MappedPort as the
            // destination; forward uses the ACL's source and destination ports. An ANY or ALL
            // policy service is replaced by one generated service, otherwise the policy's first
            // service is intersected with the NAT service.
            ServiceValueRange nacService = bReverse ? GetService(natACL.Protocol, natACL.DstPort, MappedPort) : GetService(natACL.Protocol, natACL.SrcPort, natACL.DstPort);

            if (natpolicy.listService.Contains("ANY") || natpolicy.listService.Contains("ALL"))
            {
                natpolicy.listService.Clear();
                string servcie = GenerateServTCPUDPFromRange(nacService, natBase);
                natpolicy.listService.Add(servcie);
            }
            else
            {
                List<ServiceValueRange> Services = new List<ServiceValueRange>();
                Services.Add(nacService);
                natpolicy.listService = GetOverlapServiceRange(natpolicy.listService[0], Services, natBase);
            }
        }

        /// <summary>
        /// Same source replacement as MergeNetworkSrcAddr, followed by IP pools for the resulting
        /// source list. The pools are computed even when the source was not replaced, so a partly
        /// overlapping source gets pools for its own ranges.
        /// </summary>
        public void MergeNetworkSrcNatAddr(PolicyOrg natpolicy, NATTuningBase natBase)
        {
            // Generate SrcAddr by NAT address Overlap
            string addrRange;
            string IPName;
            if (TuningUtil.IsIPAddress(RealAddr))
            {
                addrRange = TuningUtil.GetIPRange(RealAddr, Netmask);
                IPName = RealAddr;
            }
            else
            {
                List<string> listNameRange 
                    = natBase._FWAddressCollections.GetRangeFormatAddress(RealAddr);
                string[] range = listNameRange[0].Split('-');
                addrRange = TuningUtil.GetIPRange(range[0], Netmask);
                IPName = range[0];
            }
            string addrName = GenerateAddressFromRange(addrRange, natBase);
            // Merge_by_addrOverlapNAT
            List<string> overlapAddrs = GetOverlapAddress(natpolicy.listSrcAddr[0]
                                                          , addrName
                                                          , natBase);
            if (overlapAddrs.Contains(addrName))
            {
                Address add = new Address();
                int prefix = TuningUtil.MaskToLen(Netmask);
                if (prefix == 32)
                {
                    add.Name = "h-" + IPName;
                }
                else if (prefix == 0)
                {
                    add.Name = "all";
                }
                else
                {
                    add.Name = "n-" + IPName + "_" + Convert.ToString(prefix);
                }
                add.IP = TuningUtil.Int2IP(
                    TuningUtil.GetIPNetworkPart(IPName, Netmask));
                add.Netmask = Netmask;
                if (add.Name != "all")
                {
                    natBase.InsertNatAddressIP(add.Name, add);
                }

                natpolicy.listSrcAddr.Clear();
                natpolicy.listSrcAddr.Add(add.Name);
            }

            // Auto Gernerated IP Pool
            natpolicy.listPoolName = GetNetworkSrcIPPoolIfVIPNotFound(natpolicy.listSrcAddr, natBase);
        }

        /// <summary>
        /// Real start: RealAddr widened by Netmask, or the first range of its object. Mapped start:
        /// for an interface mapping, the real address moved into the interface subnet and widened
        /// by Netmask; otherwise MappedAddr widened by Netmask, or its object's first range. Each
        /// source piece is shifted by the mapped start minus the real start, a VIP is generated for
        /// it, and a pool is created only when that VIP name is not already in UsedVIP.
        /// </summary>
        public List<string> GetNetworkSrcIPPoolIfVIPNotFound(List<string> listRange, NATTuningBase natBase)
        {
            string strNatAddrRange;
            if (TuningUtil.IsIPAddress(RealAddr))
            {
                strNatAddrRange = TuningUtil.GetIPRange(RealAddr, Netmask);
            }
            else
            {
                List<string> listNatAddr 
                    = natBase._FWAddressCollections.GetRangeFormatAddress(RealAddr);
                strNatAddrRange = listNatAddr[0];
            }
            string[] natRange = strNatAddrRange.Split('-');
            uint natStartRange = TuningUtil.IP2Int(natRange[0]);
            string strMappedAddrRange = "";
            if (this.MappedType == "interface")
            {
                Dictionary<string, PIXNatIF> dicPIXIntf = (natBase as NATTuningCiscoPIX).PIXNatIF;
                if (dicPIXIntf != null && dicPIXIntf.ContainsKey(MappedIF))
                {
                    string strMappedAddr = GetInterfaceAddrStaticMapping(dicPIXIntf[MappedIF], natBase);
                    // The interface-mapped address is widened by this entry's Netmask, not by the
                    // interface's own mask.
                    strMappedAddrRange = TuningUtil.GetIPRange(strMappedAddr, Netmask);
                }
            }
            else
            {
                if (TuningUtil.IsIPAddress(MappedAddr))
                {
                    strMappedAddrRange = TuningUtil.GetIPRange(MappedAddr, Netmask);
                }
                else
                {
                    List<string> listMappedAddr 
                        = natBase._FWAddressCollections.GetRangeFormatAddress(MappedAddr);
                    strMappedAddrRange = listMappedAddr[0];
                }
            }
            string[] mappedRange = strMappedAddrRange.Split('-');
            uint MappedStartRange = TuningUtil.IP2Int(mappedRange[0]);

            List<string> listIPPool = new List<string>();
            foreach (string strRange in listRange)
            {
                List<string> listPublicRange 
                    = natBase._FWAddressCollections.GetRangeFormatAddress(strRange);
                string[] publicRange = listPublicRange[0].Split('-');
                uint StartIPValue = TuningUtil.IP2Int(publicRange[0]);
                uint EndIPValue = TuningUtil.IP2Int(publicRange[1]);
                string PrivateStart = TuningUtil.Int2IP(StartIPValue - natStartRange + MappedStartRange);
                string PrivateEnd = TuningUtil.Int2IP(EndIPValue - natStartRange + MappedStartRange);
                
                // Generate VIP before create ippool
                string strVIP = GenerateNetworkVIP(PrivateStart,
                                                   PrivateEnd,
                                                   publicRange[0],
                                                   natBase);
        
                if (!UsedVIP.Contains(strVIP))
                {
                    String strIpPool = GenerateIPPool(PrivateStart, PrivateEnd, natBase);
                    listIPPool.Add(strIpPool);
                }
            }
            return listIPPool;
        }

        /// <summary>
        /// Reversed: any source port with MappedPort as the destination; forward: RealPort as the
        /// source with any destination. Empty ports mean 1-65535, as in GetService, and an empty or
        /// "ip" protocol keeps the policy's service.
        /// </summary>
        public void MergeNetworkService(PolicyOrg natpolicy, NATTuningBase natBase, bool bReverse)
        {
            // No protocol or ip was assign, the original service will be used
            if (string.IsNullOrEmpty(Protocol) || Protocol == "ip")
            {
                return;
            }
            ServiceValueRange nacService 
                = bReverse ? GetService(Protocol, null, MappedPort) : GetService(Protocol, RealPort, null);

            /* if policy service = any/all then use nat service value instead */
            if (natpolicy.listService.Contains("ANY") 
                || natpolicy.listService.Contains("ALL"))
            {
                natpolicy.listService.Clear();
                string servcie = GenerateServTCPUDPFromRange(nacService, natBase);
                natpolicy.listService.Add(servcie);
            }
            else
            {
                /* otherwise merge policy service with nat service */
                List<ServiceValueRange> Services = new List<ServiceValueRange>();
                Services.Add(nacService);
                natpolicy.listService
                    = GetOverlapServiceRange(natpolicy.listService[0], Services, natBase);
            }
        }

        /// <summary>
        /// Destination counterpart of the pool builder: each public piece keeps its range
        /// externally and maps its start back by the real start minus the mapped start. MappedType
        /// is not consulted here, so MappedAddr is always used. Every VIP name is returned and
        /// added to UsedVIP.
        /// </summary>
        public List<string> GetNetworkDstVIP(List<string> listRange, NATTuningBase natBase)
        {
            string strNatAddrRange;
            if (TuningUtil.IsIPAddress(RealAddr))
            {
                strNatAddrRange = TuningUtil.GetIPRange(RealAddr, Netmask);
            }
            else
            {
                List<string> listNatAddr 
                    = natBase._FWAddressCollections.GetRangeFormatAddress(RealAddr);
                strNatAddrRange = listNatAddr[0];
            }
            string[] natRange = strNatAddrRange.Split('-');
            uint natStartRange = TuningUtil.IP2Int(natRange[0]);

            string strMappedAddrRange;
            if (TuningUtil.IsIPAddress(MappedAddr))
            {
                strMappedAddrRange = TuningUtil.GetIPRange(MappedAddr, Netmask);
            }
            else
            {
                List<string> listMappedAddr 
                    = natBase._FWAddressCollections.GetRangeFormatAddress(MappedAddr);
                strMappedAddrRange = listMappedAddr[0];
            }
            string[] mappedRange = strMappedAddrRange.Split('-');
            uint MappedStartRange = TuningUtil.IP2Int(mappedRange[0]);
            
            List<string> listIPPool = new List<string>();
            List<string> range;
            foreach (string strRange in listRange)
            {
                range = natBase._FWAddressCollections.GetRangeFormatAddress(strRange);
                string[] publicRange = range[0].Split('-');
                uint StartIPValue = TuningUtil.IP2Int(publicRange[0]);
                string PrivateStart = TuningUtil.Int2IP(StartIPValue - MappedStartRange + natStartRange);

                // Generate VIP
                string strVIP = GenerateNetworkVIP(publicRange[0],
                                                   publicRange[1],
                                                   PrivateStart,
                                                   natBase);
                listIPPool.Add(strVIP);
                UsedVIP.Add(strVIP);
            }
            return listIPPool;
        }

        public string GenerateNetworkVIP(string PublicStart, string PublicEnd,
                                         string PrivateStart, NATTuningBase natBase)
        {
            VIP vip = new VIP();
            vip.Name = "vip-" + PublicStart;
            if (PublicStart != PublicEnd)
            {
                vip.Name += PublicEnd;
            }
            if(!string.IsNullOrEmpty(Protocol))
            {
                vip.Name = vip.Name + "_" + Protocol;
            }
            vip.ExtIPStart = PublicStart;
            vip.ExtIPEnd = PublicEnd;
            vip.MappedIPStart = PrivateStart;
            Dictionary<string, PIXNatIF> dicPIXIntf = (natBase as NATTuningCiscoPIX).PIXNatIF;
            if (dicPIXIntf != null)
            {
                vip.ExtInterface = 
                    dicPIXIntf.ContainsKey(this.MappedIF) ?
                    dicPIXIntf[this.MappedIF].MappedName : "any";
            }
            // Port forwarding is set only when both ports are present. The mapped port becomes the
            // external side and the real port the internal side, and both go into the name.
            if (!string.IsNullOrEmpty(RealPort) && !string.IsNullOrEmpty(MappedPort))
            {
                vip.Name = vip.Name + "_" + RealPort;
                if (RealPort != MappedPort)
                {
                    vip.Name = vip.Name + "_" + MappedPort;
                }
                vip.Protocol = Protocol;
                vip.PortForward = "enable";
                if (RealPort.Contains('-'))
                {
                    string[] realPorts 
                        = RealPort.Split(new char[] { '-' });
                    vip.MappedPortStart = realPorts[0];
                    vip.MappedPortEnd = realPorts[1];
                }
                else
                {
                    vip.MappedPortStart = RealPort;
                    vip.MappedPortEnd = RealPort;
                }
                if (MappedPort.Contains('-'))
                {
                    string[] mappedPorts 
                        = MappedPort.Split(new char[] { '-' });
                    vip.ExtPortStart = mappedPorts[0];
                    vip.ExtPortEnd = mappedPorts[1];
                }
                else
                {
                    vip.ExtPortStart = MappedPort;
                    vip.ExtPortEnd = MappedPort;
                }
            }
            natBase.InsertNatVIP(vip.Name, vip);
            return vip.Name;
        }

        /* Generating Comment from Static Structure and Static ACL Structure */
        public string GetAutoGenComment(PIXNatACL natacl)
        {
            // ACL entries append the item's comment after "; ", so "web" and "inbound" give "web;
            // inbound". Network entries return Comment alone and never read natacl.
            string strComment = this.Comment;
            if (RealType.Equals("acl"))
            {
                strComment = strComment + "; " + natacl.Comment;
            }
            return strComment;
        }

        /// <summary>
        /// Names the clone with natBase's next sequence number, marks it as "nat rule" with index
        /// 0, and tags it with a deep copy of this entry, freezing TempACL and ACLIndex at their
        /// current values. The three listGenComment lines use this entry's nIndex.
        /// strAutoGenComment is set again to Comment plus the policy comment, replacing what the
        /// caller assigned.
        /// </summary>
        public void InsertNatPolicy(string package, string strPolicyID, PolicyOrg natpolicy, NATTuningBase natBase)
        {
            try
            {
                // Post-increment: the policy gets the current value and the counter moves on,
                // which SummaryGenerator relies on when it reads nSeq - 1.
                int nSeq = (natBase as NATTuningCiscoPIX).nSeq++;
                natpolicy.strName = Convert.ToString(nSeq);
                natpolicy.strOriginal = "nat rule";
                natpolicy.nIndex = 0;
                /* For VIP Naming */
                natpolicy.NATTag = this.Clone();
                if (natpolicy.listGenComment == null)
                {
                    natpolicy.listGenComment = new List<string>();
                }
                string strTemp = "Static NAT " + nIndex + " merge to policy " + strPolicyID;
                natpolicy.listGenComment.Add(strTemp);
                strTemp = "Static NAT " + nIndex + " : " + this.Comment;
                natpolicy.listGenComment.Add(strTemp);
                strTemp = "Policy " + strPolicyID + " : " + natpolicy.strComment;
                natpolicy.listGenComment.Add(strTemp);
                natpolicy.strAutoGenComment = this.Comment + "; " + natpolicy.strComment;
            }
            catch (Exception e)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception: " + e.Message);
                throw e;
            }
        }

        /// <summary>
        /// This entry adds no policies through this route; its merged policies come from
        /// ApplyNatToPolicy.
        /// </summary>
        public override List<PolicyOrg> GetNatGenPolicy(string package, string policyName, NATTuningBase natBase)
        {
            return new List<PolicyOrg>();
        }

        /// <summary>
        /// Compares names exactly against RealAddr and MappedAddr; addresses used inside the access
        /// list are not checked.
        /// </summary>
        public override bool HasReferenceWithAddress(string Name)
        {
            return ((RealAddr == Name) || (MappedAddr == Name));
        }

        /// <summary>
        /// Pairs each non-deny original policy with its converted policy in the Middle package of
        /// the current domain, matching by name and distinguished name. The search index carries
        /// over from one original to the next, so both lists are expected in the same order; after
        /// a miss it resets to 0 and that original is skipped. VPN policies are skipped, and ACL
        /// entries are tested against TempACL only.
        /// </summary>
        public override List<OriginalPolicy> GetRelatedOriginalPolicy(List<OriginalPolicy> pList, NATTuningBase natBase)
        {
            string domain = ConverterManager.Instance.GetCurrentDomain();
            List<PolicyOrg> packages =
                ConverterManager.Instance.CurrentTuningJob.PolicyPackages[domain][GlobalLocationType.Middle];
            // Traverse all policies, find match policies
            List<CiscoPIXPolicy> opList = pList.ConvertAll(new System.Converter<OriginalPolicy, CiscoPIXPolicy>(x => (CiscoPIXPolicy)x));
            List<OriginalPolicy> listMatchPolicy = new List<OriginalPolicy>();
            int nPackageIdx = 0;
            foreach (CiscoPIXPolicy op in opList)
            {
                if (!op.Action.Equals("deny"))
                {
                    PolicyOrg policy = null;
                    for (; nPackageIdx < packages.Count; nPackageIdx++)
                    {
                        if (packages[nPackageIdx].strName == op.LORNELIOPolicyName
                            && packages[nPackageIdx].strOrigName == op.DistinguishName)
                        {
                            policy = packages[nPackageIdx];
                            break;
                        }
                    }

                    bool bOverlap = false;
                    if (policy == null)
                    {
                        // Resetting here makes the next original search from the start of the
                        // package list.
                        nPackageIdx = 0;
                        continue;
                    }

                    if (natBase.IsVPNPolicy(policy.strOriginal))
                    {
                        continue;
                    }
                    if (RealType == "network")
                    {
                        bOverlap 
                            = CheckNetworkOverlap(policy, natBase, true)
                              ||
                              CheckNetworkOverlap(policy, natBase, false);
                    }
                    else if (RealType == "acl")
                    {
                        bOverlap 
                            = CheckACLItemOverlap(this.TempACL, policy, natBase, false)
                              ||
                              CheckACLItemOverlap(this.TempACL, policy, natBase, true);
                    }
                    if (bOverlap)
                    { 
                        listMatchPolicy.Add(op);
                    }
                }
            }
            return listMatchPolicy;
        }

        /// <summary>
        /// Column headers line up one-to-one with GetNatReviewRowContent: seven for network
        /// entries, ten for ACL entries, none otherwise.
        /// </summary>
        public override List<string> GetNatReviewColName()
        {
            if (RealType == "network")
            {
                String[] strs = new String[] { "Real Interface", "Mapped Interface",
                "Real Address", "Mapped Address", "Protocol", "Real Port", "Mapped Port"};
                return new List<string>(strs);
            }
            else if (RealType == "acl")
            {
                String[] strs = new String[] { "Real Interface", "Mapped Interface",
                "ACL Name", "Src Address", "Dst Address", "Protocol", "Src Port", "Dst Port",
                "Mapped Address", "Mapped Port"};
                return new List<string>(strs);
            }
            else
            {
                return new List<string>();
            }
        }

        /// <summary>
        /// Addresses are shown as addr/mask when Netmask is set, an interface mapping shows
        /// "interface", and missing protocol or ports show "-"; ACL ports of 1-65535 also show "-".
        /// ACL rows need TempACL, otherwise the row is empty even for an ACL entry.
        /// </summary>
        public override List<string> GetNatReviewRowContent()
        {
            if (RealType == "network")
            {
                string strRealAddr = string.IsNullOrEmpty(Netmask) ? RealAddr : RealAddr + '/' + Netmask;
                string strMappedAddr;
                if (MappedType == "interface")
                {
                    strMappedAddr = "interface";
                }
                else
                {
                    strMappedAddr = (string.IsNullOrEmpty(Netmask)) ? MappedAddr : MappedAddr + '/' + Netmask;
                }
                string strProtocol = (string.IsNullOrEmpty(Protocol)) ? "-" : Protocol;
                string strRealPort = (string.IsNullOrEmpty(RealPort)) ? "-" : RealPort;
                string strMappedPort = (string.IsNullOrEmpty(MappedPort)) ? "-" : MappedPort;
                String[] strs = new String[] { RealIF, MappedIF, strRealAddr, strMappedAddr,
                strProtocol, strRealPort, strMappedPort };
                return new List<string>(strs);
            }
            else if (RealType == "acl" && this.TempACL != null)
            {
                string strSrcAddr = (string.IsNullOrEmpty(TempACL.SrcAddr)) ? "-" : TempACL.SrcAddr;
                if (!string.IsNullOrEmpty(Netmask) && strSrcAddr != "-")
                {
                    strSrcAddr = strSrcAddr + '/' + Netmask;
                }
                string strDstAddr = (string.IsNullOrEmpty(TempACL.DstAddr)) ? "-" : TempACL.DstAddr;
                string strProtocol = (string.IsNullOrEmpty(TempACL.Protocol)) ? "-" : TempACL.Protocol;
                string strSrcPort = (string.IsNullOrEmpty(TempACL.SrcPort) || TempACL.SrcPort == "1-65535") ? "-" : TempACL.SrcPort;
                string strDstPort = (string.IsNullOrEmpty(TempACL.DstPort) || TempACL.DstPort == "1-65535") ? "-" : TempACL.DstPort;
                string strMappedAddr;
                if (MappedType == "interface")
                {
                    strMappedAddr = "interface";
                }
                else
                {
                    strMappedAddr = (string.IsNullOrEmpty(Netmask)) ? MappedAddr : MappedAddr + '/' + Netmask;
                }
                string strMappedPort = (string.IsNullOrEmpty(MappedPort)) ? "-" : MappedPort;
                string[] strs = new string[] { RealIF, MappedIF, ACLName, strSrcAddr, strDstAddr,
                                             strProtocol, strSrcPort, strDstPort,
                                             strMappedAddr, strMappedPort };
                return new List<string>(strs);
            }
            else
            {
                return new List<string>();
            }
        }

        /// <summary>
        /// Prepends "Static Network" or "Static ACL" to the review row; any other RealType gets no
        /// label and an empty row.
        /// </summary>
        public override List<string> GetMergeFormRowContent()
        {
            List<string> list = new List<string>();
            if (RealType == "network")
            {
                list.Add("Static Network");
            }
            else if (RealType == "acl")
            {
                list.Add("Static ACL");
            }
            list.AddRange(GetNatReviewRowContent());
            return list;
        }

        /// <summary>
        /// Deep copy by a BinaryFormatter round trip, so every type reachable from this object, the
        /// base class included, must be serializable, and the copy shares no object references with
        /// the original.
        /// </summary>
        public CiscoPIXStaticNat Clone()
        {
            MemoryStream stream = new MemoryStream();
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bformat
                = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            bformat.Serialize(stream, this);
            stream.Position = 0;
            return bformat.Deserialize(stream) as CiscoPIXStaticNat;
        }

        /// <summary>
        /// Stores a clone of Summary under package, policy ID, this entry's nIndex and ACLIndex,
        /// creating missing levels on the way. An entry already at that key is kept, so the first
        /// summary stored for a combination wins.
        /// </summary>
        public void InsertNatMergeSummary(string package, string strPolicyID, NATTuningBase natBase)
        {
            NATTuningCiscoPIX ciscoPIXNat = natBase as NATTuningCiscoPIX;

            if (!ciscoPIXNat.PIXStaticNatMergeSummary.ContainsKey(package))
            {
                ciscoPIXNat.PIXStaticNatMergeSummary[package]
                    = new Dictionary<string, Dictionary<int, Dictionary<int, NATMergeSummary>>>();
            }
            if (!ciscoPIXNat.PIXStaticNatMergeSummary[package].ContainsKey(strPolicyID))
            {
                ciscoPIXNat.PIXStaticNatMergeSummary[package][strPolicyID]
                    = new Dictionary<int, Dictionary<int, NATMergeSummary>>();
            }
            if (!ciscoPIXNat.PIXStaticNatMergeSummary[package][strPolicyID].ContainsKey(nIndex))
            {
                ciscoPIXNat.PIXStaticNatMergeSummary[package][strPolicyID][nIndex]
                    = new Dictionary<int, NATMergeSummary>();
            }
            if (!ciscoPIXNat.PIXStaticNatMergeSummary[package][strPolicyID][nIndex].ContainsKey(ACLIndex))
            {
                NATMergeSummary nmSummary = this.Summary.Clone();
                ciscoPIXNat.PIXStaticNatMergeSummary[package][strPolicyID][nIndex][ACLIndex] = nmSummary;
            }
        }

        /// <summary>
        /// Returns a one-element list; when any level is missing it holds a fresh, empty
        /// NATMergeSummary instead of nothing.
        /// </summary>
        public override List<NATMergeSummary> GetNatMergeSummary(string package, string policyName, NATTuningBase natBase)
        {
            NATMergeSummary nmSummary = new NATMergeSummary();
            NATTuningCiscoPIX ciscoPIXNat = natBase as NATTuningCiscoPIX;
            if (ciscoPIXNat.PIXStaticNatMergeSummary.ContainsKey(package)
                && ciscoPIXNat.PIXStaticNatMergeSummary[package].ContainsKey(policyName)
                && ciscoPIXNat.PIXStaticNatMergeSummary[package][policyName].ContainsKey(nIndex)
                && ciscoPIXNat.PIXStaticNatMergeSummary[package][policyName][nIndex].ContainsKey(ACLIndex))
            {
                nmSummary = ciscoPIXNat.PIXStaticNatMergeSummary[package][policyName][nIndex][ACLIndex];
            }
            List<NATMergeSummary> listSummary = new List<NATMergeSummary>() {nmSummary};
            return listSummary;
        }

        /// <summary>
        /// Rebuilds Summary for one policy and direction. NatPolicyName is nSeq - 1, the name
        /// InsertNatPolicy gave the most recent policy, so this must run right after that
        /// insertion. ACL entries describe both addresses and the service using TempACL, while
        /// network entries describe only the translated side, destination when reversed and source
        /// otherwise, plus the service. Detail text is appended only when the overlap check
        /// matches.
        /// </summary>
        public void SummaryGenerator(string package, PolicyOrg policy, NATTuningBase natBase, bool bReverse)
        {
            this.Summary.ClearData();
            this.Summary.Lsystem = this.LogicalSystem;
            this.Summary.PackageName = package;
            this.Summary.PolicyName = policy.strOrigName;
            this.Summary.NatPolicyName = Convert.ToString((natBase as NATTuningCiscoPIX).nSeq - 1);
            this.Summary.PolicyAction = policy.strAction;
            this.Summary.natType = NATType.CiscoPIXStatic;
            this.Summary.PolicyFrom = policy.listSrcIntf;
            this.Summary.FromSummary = SummaryGeneratorFrom(policy.listSrcIntf, natBase, bReverse);
            this.Summary.PolicyTo = policy.listDstIntf;
            this.Summary.ToSummary = SummaryGeneratorTo(policy.listDstIntf, natBase, bReverse);
            this.Summary.PolicySrcAddr = policy.listSrcAddr;
            this.Summary.PolicyDstAddr = policy.listDstAddr;
            this.Summary.PolicyService = policy.listService;
            if(RealType == "acl")
            {
                // The overlap is recomputed here against TempACL, so it reflects the item last set
                // on this entry.
                bool bNatMatch = CheckACLItemOverlap(this.TempACL, policy, natBase, bReverse);
                List<string> listNatSrcAddr = new List<string>();
                listNatSrcAddr.Add(bReverse ? this.TempACL.DstAddr : this.TempACL.SrcAddr);
                this.Summary.NATSrcAddr = listNatSrcAddr;
                /* SrcAddr */
                this.Summary.SrcAddrSummary = SummaryGeneratorSrcAddr(policy.listSrcAddr, bNatMatch, natBase, bReverse);
                if(bNatMatch)
                {
                    string strDetail = SummaryGeneratorSrcAddrDetail(policy, natBase, bReverse);
                    this.Summary.SrcAddrSummary += strDetail;
                }
                /* DstAddr */
                List<string> listNatDstAddr = new List<string>();
                // Reversed, the NAT destination shown is MappedAddr; forward, it is the ACL item's
                // destination.
                listNatDstAddr.Add(bReverse ? this.MappedAddr : this.TempACL.DstAddr);
                this.Summary.NATDstAddr = listNatDstAddr;
                this.Summary.DstAddrSummary = SummaryGeneratorDstAddr(policy.listDstAddr, bNatMatch, natBase, bReverse);
                if (bNatMatch)
                {
                    string strDetail = SummaryGeneratorDstAddrDetail(policy, natBase, bReverse);
                    this.Summary.DstAddrSummary += strDetail;
                }
                /* Service */
                this.Summary.ServiceSummary = SummaryGeneratorService(policy.listService, bNatMatch, natBase, bReverse);
                if (bNatMatch)
                {
                    string strDetail = SummaryGeneratorServiceDetail(policy, natBase, bReverse);
                    this.Summary.ServiceSummary += strDetail;
                }
            }
            else if(RealType == "network")
            {
                bool bNatMatch = CheckNetworkOverlap(policy, natBase, bReverse);
                if(bReverse)
                {
                    List<string> listNatDstAddr = new List<string>();
                    listNatDstAddr.Add(MappedAddr);
                    this.Summary.NATDstAddr = listNatDstAddr;
                    this.Summary.DstAddrSummary = SummaryGeneratorDstAddr(policy.listDstAddr, bNatMatch, natBase, bReverse);
                    if (bNatMatch)
                    {
                        string strDetail = SummaryGeneratorDstAddrDetail(policy, natBase, bReverse); 
                        this.Summary.DstAddrSummary += strDetail;
                    }
                }
                else
                {
                    List<string> listNatSrcAddr = new List<string>();
                    listNatSrcAddr.Add(RealAddr);
                    this.Summary.NATSrcAddr = listNatSrcAddr;
                    this.Summary.SrcAddrSummary = SummaryGeneratorSrcAddr(policy.listSrcAddr, bNatMatch, natBase, bReverse);
                    if (bNatMatch)
                    {
                        string strDetail = SummaryGeneratorSrcAddrDetail(policy, natBase, bReverse);
                        this.Summary.SrcAddrSummary += strDetail;
                    }
                }
                this.Summary.ServiceSummary = SummaryGeneratorService(policy.listService, bNatMatch, natBase, bReverse);
                if (bNatMatch)
                {
                    string strDetail = SummaryGeneratorServiceDetail(policy, natBase, bReverse);
                    this.Summary.ServiceSummary += strDetail;
                }   
            }
        }

        /// <summary>
        /// Reports the interface the traffic enters on, mapped when reversed and real otherwise,
        /// plus its converted name when it is in the dictionary. The result line always reads as
        /// overlapped; no check is made here.
        /// </summary>
        public string SummaryGeneratorFrom(List<string> PolicyFrom, NATTuningBase natBase, bool bReverse)
        {
            string break_tag = "\n";
            string strPolicy = "";
            string Summary = "";
            string reverse = (bReverse) ? "(Reversed)" : "";
            string FromIntf = (bReverse) ? MappedIF : RealIF;
            Summary += "Static NAT Rule" + reverse + ": " + break_tag;
            Summary += "    From [ " + FromIntf + " ]";
            if (FromIntf != "any")
            {
                Dictionary<string, PIXNatIF> dicPIXIntf = (natBase as NATTuningCiscoPIX).PIXNatIF;
                if (dicPIXIntf.ContainsKey(FromIntf))
                {
                    Summary += "( interface name [ " + dicPIXIntf[FromIntf].Name + " ], mapped to LORNELIO interface [ " + dicPIXIntf[FromIntf].MappedName + " ] )";
                }
            }
            Summary += break_tag;
            Summary += break_tag;
            Summary += "Policy : " + break_tag;
            strPolicy = "    From interface [ ";
            Summary += strPolicy + MiscUtil.StringListCatSummaryFormat(PolicyFrom, strPolicy.Length) + " ]" + break_tag;
            Summary += break_tag;
            Summary += "==> Result : " + break_tag;
            Summary += "    Policy and Static NAT Rule" + reverse + " \"from\" field overlapped" + break_tag;
            return Summary;
        }

        /// <summary>
        /// Exit-side counterpart: the real interface when reversed, the mapped one otherwise, with
        /// the same fixed "overlapped" result.
        /// </summary>
        public string SummaryGeneratorTo(List<string> PolicyTo, NATTuningBase natBase, bool bReverse)
        {
            string break_tag = "\n";
            string strPolicy = "";
            string Summary = "";
            string reverse = (bReverse) ? "(Reversed)" : "";
            string ToIntf = (bReverse) ? RealIF : MappedIF;
            Summary += "Static NAT Rule" + reverse + " : " + break_tag;
            Summary += "    To [ " + ToIntf + " ]";
            if (ToIntf != "any")
            {
                Dictionary<string, PIXNatIF> dicPIXIntf = (natBase as NATTuningCiscoPIX).PIXNatIF;
                if (dicPIXIntf.ContainsKey(ToIntf))
                {
                    Summary += "( interface name [ " + dicPIXIntf[ToIntf].Name + " ], mapped to LORNELIO interface [ " + dicPIXIntf[ToIntf].MappedName + " ] )";
                }
            }
            Summary += break_tag;
            Summary += break_tag;
            Summary += "Policy : " + break_tag;
            strPolicy = "    To interface [ ";
            Summary += strPolicy + MiscUtil.StringListCatSummaryFormat(PolicyTo, strPolicy.Length) + " ]" + break_tag;
            Summary += break_tag;
            Summary += "==> Result : " + break_tag;
            Summary += "    Policy and Static NAT Rule" + reverse + " \"to\" field overlapped" + break_tag;
            return Summary;
        }

        /// <summary>
        /// For ACL entries the NAT side is TempACL's destination when reversed and its source
        /// otherwise; network entries show RealAddr, labelled as an IP or an address book, with
        /// /Netmask when set. bSrcMatch only chooses the wording of the result line.
        /// </summary>
        public string SummaryGeneratorSrcAddr(List<string> PolicySrcAddr, bool bSrcMatch, NATTuningBase natBase, bool bReverse)
        {
            string break_tag = "\n";
            string strPolicy = "";
            string Summary = "";
            string reverse = (bReverse) ? "(Reversed)" : "";
            Summary += "Static NAT Rule" + reverse + " : " + break_tag;
            string strRealAddr = "";
            if (RealType == "acl")
            {
                Summary += "    Access List Source Address Book [ ";
                strRealAddr = bReverse ? TempACL.DstAddr : TempACL.SrcAddr;
            }
            else if (RealType == "network")
            {
                if (TuningUtil.IsIPAddress(RealAddr))
                {
                    Summary += "    Source IP [ ";
                }
                else
                {
                    Summary += "    Source Address Book [ ";
                }
                strRealAddr = RealAddr;
                if(!string.IsNullOrEmpty(Netmask))
                {
                    strRealAddr = strRealAddr + '/' + Netmask;
                }
                
            }
            Summary += strRealAddr + " ]" + break_tag;
            Summary += break_tag;
            Summary += "Policy : " + break_tag;
            strPolicy = "    Source Address [ ";
            Summary += strPolicy + MiscUtil.StringListCatSummaryFormat(PolicySrcAddr, strPolicy.Length) + " ]" + break_tag;
            Summary += break_tag;
            Summary += "==> Result : " + break_tag;
            if (bSrcMatch)
            {
                Summary += "    Policy and Static NAT Rule" + reverse + " \"source address\" field overlapped" + break_tag;
            }
            else
            {
                Summary += "    Policy and Static NAT Rule" + reverse + " \"source address\" field not overlapped" + break_tag;
            }
            return Summary;
        }


        /// <summary>
        /// Chains the NAT address content, the policy address expansion and the match explanation,
        /// each separated by a blank line.
        /// </summary>
        public string SummaryGeneratorSrcAddrDetail(PolicyOrg policy, NATTuningBase natBase, bool bReverse)
        {
            string break_tag = "\n";
            string Summary = "";
            string reverse = (bReverse) ? "(Reversed)" : "";
            Summary += break_tag;
            Summary += "Detail address overlap information:" + break_tag;
            Summary += break_tag;
            Summary += "NAT Source Address:" + break_tag;
            Summary += SummaryGeneratorNatSrcAddrContent(natBase, bReverse);
            Summary += break_tag;
            Summary += "Policy Source Address:" + break_tag;
            Summary += SummaryGeneratorPolicyAddrContent(policy.listSrcAddr, natBase);
            Summary += break_tag;
            Summary += "  Calculating address overlap between Static NAT" + reverse + " and Policy..." + break_tag;
            Summary += SummaryGeneratorSrcAddrMatch(policy.listSrcAddr, natBase, bReverse);
            Summary += break_tag;
            return Summary;
        }

        /// <summary>
        /// Literal IPs are printed with /Netmask. Names are expanded with FlatAddress: one result
        /// equal to the name is "not expandable", one different result is shown as the expansion,
        /// no result is "not expandable" for "all" and "cannot be identified" otherwise, and
        /// several results are listed.
        /// </summary>
        public string SummaryGeneratorNatSrcAddrContent(NATTuningBase natBase, bool bReverse)
        {
            string break_tag = "\n";
            string Summary = "";
            string strACL = ((RealType == "acl") ? "Access List " : "");
            string strRealAddr = "";
            if (RealType == "acl")
            {
                strRealAddr = bReverse ? TempACL.DstAddr : TempACL.SrcAddr;
            }
            else if(RealType == "network")
            {
                strRealAddr = RealAddr;
            }
            if (TuningUtil.IsIPAddress(strRealAddr))
            {
                if (!string.IsNullOrEmpty(Netmask))
                {
                    strRealAddr = strRealAddr + '/' + Netmask;
                }
                Summary += "    [ " + strRealAddr + " ]" + break_tag;
            }
            else
            {
                Summary += "    [ " + strRealAddr + " ]" + break_tag;
                Summary += "  Expanding NAT " + strACL + "Address Book..." + break_tag;
                List<string> listRealAddr 
                    = natBase._FWAddressCollections.FlatAddress(strRealAddr);
                if (listRealAddr.Count == 1)
                {
                    if (listRealAddr[0] == strRealAddr)
                    {
                        Summary += "    \"" + strRealAddr + "\" is not expandable" + break_tag;
                    }
                    else
                    {
                        Summary += "    \"" + strRealAddr + "\" expand to [ " + listRealAddr[0] + " ]" + break_tag;
                    }
                }
                else if (listRealAddr.Count == 0)
                {
                    if (strRealAddr == "all")
                    {
                        Summary += "    \"" + strRealAddr + "\" is not expandable" + break_tag;
                    }
                    else
                    {
                        Summary += "    \"" + strRealAddr + "\" cannot be identified" + break_tag;
                    }
                }
                else if (listRealAddr.Count > 1)
                {
                    string strTemp;
                    strTemp = "    \"" + strRealAddr + "\" expand to [ ";
                    Summary += strTemp + MiscUtil.StringListCatSummaryFormat(listRealAddr, strTemp.Length) + " ]" + break_tag;
                }
            }
            return Summary;        
        }

        /// <summary>
        /// Applies the same expansion wording to every policy address in turn.
        /// </summary>
        public string SummaryGeneratorPolicyAddrContent(List<string> listPolicytAddr, NATTuningBase natBase)
        {
            string break_tag = "\n";
            string Summary = "";
            string strTemp = "    [ ";
            Summary += strTemp + MiscUtil.StringListCatSummaryFormat(listPolicytAddr, strTemp.Length) + " ]" + break_tag;
            Summary += break_tag;
            Summary += "  Expanding Policy Address Book..." + break_tag;
            foreach (string policyAddr in listPolicytAddr)
            {
                List<string> listActualAddr = natBase._FWAddressCollections.FlatAddress(policyAddr);
                if (listActualAddr.Count == 1)
                {
                    if (listActualAddr[0] == policyAddr)
                    {
                        Summary += "    \"" + policyAddr + "\" is not expandable" + break_tag;
                    }
                    else
                    {
                        Summary += "    \"" + policyAddr + "\" expand to [ " + listActualAddr[0] + " ]" + break_tag;
                    }
                }
                else if (listActualAddr.Count == 0)
                {
                    if (policyAddr == "all")
                    {
                        Summary += "    \"" + policyAddr + "\" is not expandable" + break_tag;
                    }
                    else
                    {
                        Summary += "    \"" + policyAddr + "\" cannot be identified" + break_tag;
                    }
                }
                else if (listActualAddr.Count > 1)
                {
                    strTemp = "    \"" + policyAddr + "\" expand to [ ";
                    Summary += strTemp + MiscUtil.StringListCatSummaryFormat(listActualAddr, strTemp.Length) + " ]" + break_tag;
                }
            }
            return Summary;
        }

        /// <summary>
        /// Shortcuts in order: both "all", NAT "all", policy "all", identical lists; each ends the
        /// text early. Otherwise overlap records are computed, and an exact-match line is added
        /// when the record count equals one side's count and every record result is a name from
        /// that side. Each record is then described as an exact or partial match against both
        /// sides.
        /// </summary>
        public string SummaryGeneratorSrcAddrMatch(List<string> listPolicySrcAddr, NATTuningBase natBase, bool bReverse)
        {
            string break_tag = "\n";
            string Summary = "";
            List<string> listRealAddr = new List<string>();
            string strACL = (RealType == "acl") ? "Access List " : "";
            if (RealType == "acl")
            {
                listRealAddr.Add(bReverse ? TempACL.DstAddr : TempACL.SrcAddr);
            }
            else if (RealType == "network")
            {
                listRealAddr.Add(RealAddr);
            }
            if (listRealAddr.Contains("all") && listPolicySrcAddr.Contains("all"))
            {
                Summary += "    Detect both NAT and Policy Source Address are \"all\"." + break_tag;
                return Summary;
            }
            if (listRealAddr.Contains("all"))
            {
                Summary += "    Detect NAT " + strACL + "Source Address \"all\", directly using Policy Source Address." + break_tag;
                return Summary;
            }
            if (listPolicySrcAddr.Contains("all"))
            {
                Summary += "    Detect Policy Source Address \"all\", directly using NAT " + strACL + "Source Address." + break_tag;
                return Summary;
            }
            if (TuningUtil.ListEqual(listRealAddr, listPolicySrcAddr))
            {
                Summary += "    Detect Policy Source Address can exactly match NAT " + strACL + "Source Address." + break_tag;
                return Summary;
            }
            List<NATMergeRecord> records = SummaryGeneratorGetAddrMatch(listRealAddr, listPolicySrcAddr, natBase);
            if (records.Count == listRealAddr.Count)
            {
                bool bAllMatch = true;
                foreach (NATMergeRecord record in records)
                {
                    if (!listRealAddr.Contains(record.result))
                    {
                        bAllMatch = false;
                        break;
                    }
                }
                if (bAllMatch)
                {
                    Summary += "    Detect NAT " + strACL + "Source Address can exactly match Policy Source Address." + break_tag;
                }
            }
            if (records.Count == listPolicySrcAddr.Count)
            {
                bool bPolicyAllMatch = true;
                foreach (NATMergeRecord record in records)
                {
                    if (!listPolicySrcAddr.Contains(record.result))
                    {
                        bPolicyAllMatch = false;
                        break;
                    }
                }
                if (bPolicyAllMatch)
                {
                    Summary += "    Detect Policy Source Address can exactly match NAT " + strACL + "Source Address." + break_tag;
                }
            }
            foreach (NATMergeRecord record in records)
            {
                string stemp;
                if (record.natList.Contains(record.result))
                {
                    stemp = "    \"" + record.result + "\" exactly match nat [ ";
                    Summary += stemp + MiscUtil.StringListCatSummaryFormat(record.natList, stemp.Length) + " ]" + break_tag;
                }
                else
                {
                    stemp = "    \"" + record.result + "\" partially match nat [ ";
                    Summary += stemp + MiscUtil.StringListCatSummaryFormat(record.natList, stemp.Length) + " ]" + break_tag;
                }
                if (record.policyList.Contains(record.result))
                {
                    stemp = "    \"" + record.result + "\" exactly match policy [ ";
                    Summary += stemp + MiscUtil.StringListCatSummaryFormat(record.policyList, stemp.Length) + " ]" + break_tag;
                }
                else
                {
                    stemp = "    \"" + record.result + "\" partially match policy [ ";
                    Summary += stemp + MiscUtil.StringListCatSummaryFormat(record.policyList, stemp.Length) + " ]" + break_tag;        
                }
            }
            return Summary;
        }

        /// <summary>
        /// Compares every NAT address with every policy address. Equal names give a record whose
        /// result is that name. Otherwise the NAT side is turned into ranges case by case and
        /// intersected with the policy ranges. The result is the NAT name when the overlap covers
        /// all NAT ranges, the policy name when it covers all policy ranges, or else one generated
        /// name per overlapping range; RecordMerge then combines the records.
        /// </summary>
        public List<NATMergeRecord> SummaryGeneratorGetAddrMatch(List<string> listNatAddr, List<string> listPolicyAddr, NATTuningBase natBase)
        {
            List<NATMergeRecord> records = new List<NATMergeRecord>();
            foreach (string r_addr in listNatAddr)
            {
                foreach (string p_addr in listPolicyAddr)
                {
                    /* Case 1 same address object */
                    if (r_addr == p_addr)
                    {
                        NATMergeRecord record = new NATMergeRecord(r_addr, r_addr, p_addr);
                        records.Add(record);
                        continue;
                    }
                    List<string> listNatRange = new List<string>();
                    /* Case 2 natrange in IP */
                    if (TuningUtil.IsIPAddress(r_addr))
                    {
                        string strRange = TuningUtil.GetIPRange(r_addr, Netmask);
                        listNatRange.Add(strRange);
                    }
                    else if (r_addr == "interface")
                    {
                        Dictionary<string, PIXNatIF> dicPIXIntf = (natBase as NATTuningCiscoPIX).PIXNatIF;
                        if (dicPIXIntf.ContainsKey(MappedIF))
                        {
                            string strRange = TuningUtil.GetIPRange(dicPIXIntf[MappedIF].IP, dicPIXIntf[MappedIF].Mask);
                            listNatRange.Add(strRange);
                        }
                    }
                    else if (this.RealType == "network")
                    {
                        List<string> listNatAddrRange 
                            = natBase._FWAddressCollections.GetRangeFormatAddress(r_addr);
                        string[] natRange = listNatAddrRange[0].Split('-');
                        if (natRange.Count() == 2)
                        {
                            string mask = string.IsNullOrEmpty(Netmask) ? "255.255.255.255" : Netmask;
                            string strRange = TuningUtil.GetIPRange(natRange[0], mask);
                            listNatRange.Add(strRange);
                        }   
                    }
                    else if (r_addr == MappedAddr)
                    {
                        // Reached for ACL entries, whose mapped address is sized like TempACL's
                        // source, the same sizing GetMappedAddrByACL uses.
                        List<string> listMappedACLAddrRange 
                            = natBase._FWAddressCollections.GetRangeFormatAddress(TempACL.SrcAddr);
                        uint nIPNum = TuningUtil.CountIPRange(listMappedACLAddrRange[0]);
                        if (TuningUtil.IsIPAddress(r_addr))
                        {
                            uint nStartIP = TuningUtil.IP2Int(r_addr);
                            uint nEndIP = nStartIP + nIPNum - 1;
                            string strEndIP = TuningUtil.Int2IP(nEndIP);
                            listNatRange.Add(r_addr + '-' + strEndIP);
                        }
                        else
                        {
                            List<string> listMappedAddrRange 
                                = natBase._FWAddressCollections.GetRangeFormatAddress(r_addr);
                            if (TuningUtil.CountIPRange(listMappedAddrRange[0]) == nIPNum)
                            {
                                listNatRange.Add(listMappedAddrRange[0]);
                            }
                            else
                            {
                                string[] addrRange = listMappedAddrRange[0].Split('-');
                                uint nStartIP = TuningUtil.IP2Int(addrRange[0]);
                                uint nEndIP = nStartIP + nIPNum - 1;
                                string strEndIP = TuningUtil.Int2IP(nEndIP);
                                listNatRange.Add(addrRange[0] + '-' + strEndIP);
                            }
                        }
                    }
                    else
                    {
                        listNatRange
                            = natBase._FWAddressCollections.GetRangeFormatAddress(r_addr);
                    }

                    List<string> listPolicyRange 
                        = natBase._FWAddressCollections.GetRangeFormatAddress(p_addr);
                    List<string> listOverlapRange = TuningUtil.GetListRangeOverlap(listNatRange, listPolicyRange, true);
                    if (listOverlapRange.Count > 0)
                    {
                        List<string> listNatNonMatch = TuningUtil.ListSubtract(listNatRange, listOverlapRange);
                        List<string> listPolicyNonMatch = TuningUtil.ListSubtract(listPolicyRange, listOverlapRange);

                        if (listNatNonMatch.Count == 0)
                        {
                            NATMergeRecord record = new NATMergeRecord(r_addr, r_addr, p_addr);
                            records.Add(record);
                        }
                        else if (listPolicyNonMatch.Count == 0)
                        {
                            NATMergeRecord record = new NATMergeRecord(p_addr, r_addr, p_addr);
                            records.Add(record);
                        }
                        else
                        {
                            foreach (string overlap in listOverlapRange)
                            {
                                string addrName = SummaryGeneratorGetAddressName(overlap);
                                NATMergeRecord record = new NATMergeRecord(addrName, r_addr, p_addr);
                                records.Add(record);
                            }
                        }
                    }
                }
            }
            return NATMergeRecord.RecordMerge(records);
        }

        /// <summary>
        /// Forward ACL entries show TempACL's destination. Otherwise an interface mapping shows the
        /// interface and its mask, and anything else shows MappedAddr with /Netmask. An interface
        /// missing from the dictionary adds no NAT line at all.
        /// </summary>
        public string SummaryGeneratorDstAddr(List<string> PolicyDstAddr, bool bDstMatch, NATTuningBase natBase, bool bReverse)
        {
            string break_tag = "\n";
            string strPolicy = "";
            string Summary = "";
            string reverse = (bReverse) ? "(Reversed)" : "";
            string strACL = (RealType == "acl") ? "Access List " : "";
            Summary += "Static NAT Rule" + reverse + " : " + break_tag;
            string strMappedAddr = "";
            if (RealType == "acl" && !bReverse)
            {
                strMappedAddr = TempACL.DstAddr;               
                Summary += "    Access List Destination Address Book [ " + strMappedAddr + " ]" + break_tag;
            }
            else if (MappedType == "interface")
            {
                /* Policy -> static nat */
                Dictionary<string, PIXNatIF> dicPIXIntf = (natBase as NATTuningCiscoPIX).PIXNatIF;
                if (dicPIXIntf.ContainsKey(MappedIF))
                {
                    Summary += "    " + strACL + "Destination Address as IP of Interface [ " + MappedIF + " ] : [ " + dicPIXIntf[MappedIF] + "/" + dicPIXIntf[MappedIF].Mask + " ]" + break_tag;
                }
            }
            else
            {
                if (TuningUtil.IsIPAddress(MappedAddr))
                {
                    Summary += "    Destination IP [ ";
                }
                else
                {
                    Summary += "    " + strACL + "Destination Address Book [ ";
                }
                strMappedAddr = MappedAddr;
                if (!string.IsNullOrEmpty(Netmask))
                {
                    strMappedAddr = strMappedAddr + '/' + Netmask;
                }
                Summary += strMappedAddr + " ]" + break_tag;
            }
            Summary += break_tag;
            Summary += "Policy : " + break_tag;
            strPolicy = "    Destination Address [ ";
            Summary += strPolicy + MiscUtil.StringListCatSummaryFormat(PolicyDstAddr, strPolicy.Length) + " ]" + break_tag;
            Summary += break_tag;
            Summary += "==> Result : " + break_tag;
            if (bDstMatch)
            {
                Summary += "    Policy and Static NAT Rule" + reverse + " \"destination address\" field overlapped" + break_tag;
            }
            else
            {
                Summary += "    Policy and Static NAT Rule" + reverse + " \"destination address\" field not overlapped" + break_tag;
            }
            return Summary;
        }

        /// <summary>
        /// Destination counterpart of SummaryGeneratorSrcAddrDetail, built from the same three
        /// parts.
        /// </summary>
        public string SummaryGeneratorDstAddrDetail(PolicyOrg policy, NATTuningBase natBase, bool bReverse)
        {
            string break_tag = "\n";
            string strACL = (RealType == "acl") ? "Access List " : "";
            string Summary = "";
            string reverse = (bReverse) ? "(Reversed)" : "";
            Summary += break_tag;
            Summary += "Detail address overlap information:" + break_tag;
            Summary += break_tag;
            Summary += "NAT " + strACL + "Destination Address:" + break_tag;
            Summary += SummaryGeneratorNatDstAddrContent(natBase, bReverse);
            Summary += break_tag;
            Summary += "Policy Destination Address:" + break_tag;
            Summary += SummaryGeneratorPolicyAddrContent(policy.listDstAddr, natBase);
            Summary += break_tag;
            Summary += "  Calculating address overlap between Static NAT" + reverse + " and Policy..." + break_tag;
            Summary += SummaryGeneratorDstAddrMatch(policy.listDstAddr, natBase, bReverse);
            Summary += break_tag;
            return Summary;
        }

        /// <summary>
        /// Picks the NAT destination as SummaryGeneratorDstAddr does, then explains it with the
        /// same expansion wording as the source version; the interface case prints the interface
        /// entry and mask and does no expansion.
        /// </summary>
        public string SummaryGeneratorNatDstAddrContent(NATTuningBase natBase, bool bReverse)
        {
            string break_tag = "\n";
            string Summary = "";
            string strACL = ((RealType == "acl") ? "Access List " : "");
            string strMappedAddr = "";
            if (RealType == "acl" && !bReverse)
            {
                strMappedAddr = TempACL.DstAddr;
            }
            else if (MappedType != "interface")
            {
                strMappedAddr = MappedAddr;
            }
            if (MappedType == "interface")
            {
                Dictionary<string, PIXNatIF> dicPIXIntf = (natBase as NATTuningCiscoPIX).PIXNatIF;
                if (dicPIXIntf.ContainsKey(MappedIF))
                {
                    Summary += "    IP of Interface [ " + MappedIF + " ] : [ " + dicPIXIntf[MappedIF] + "/" + dicPIXIntf[MappedIF].Mask + " ]" + break_tag;
                }
            }
            else if (TuningUtil.IsIPAddress(strMappedAddr))
            {
                if (!string.IsNullOrEmpty(Netmask))
                {
                    strMappedAddr = strMappedAddr + '/' + Netmask;
                }
                Summary += "    [ " + strMappedAddr + " ]" + break_tag;
            }
            else
            {
                Summary += "    [ " + strMappedAddr + " ]" + break_tag;
                Summary += "  Expanding NAT " + strACL + "Address Book..." + break_tag;
                List<string> listRealAddr = natBase._FWAddressCollections.FlatAddress(strMappedAddr);
                if (listRealAddr.Count == 1)
                {
                    if (listRealAddr[0] == strMappedAddr)
                    {
                        Summary += "    \"" + strMappedAddr + "\" is not expandable" + break_tag;
                    }
                    else
                    {
                        Summary += "    \"" + strMappedAddr + "\" expand to [ " + listRealAddr[0] + " ]" + break_tag;
                    }
                }
                else if (listRealAddr.Count == 0)
                {
                    if (strMappedAddr == "all")
                    {
                        Summary += "    \"" + strMappedAddr + "\" is not expandable" + break_tag;
                    }
                    else
                    {
                        Summary += "    \"" + strMappedAddr + "\" cannot be identified" + break_tag;
                    }
                }
                else if (listRealAddr.Count > 1)
                {
                    string strTemp;
                    strTemp = "    \"" + strMappedAddr + "\" expand to [ ";
                    Summary += strTemp + MiscUtil.StringListCatSummaryFormat(listRealAddr, strTemp.Length) + " ]" + break_tag;
                }
            }
            return Summary;        
        }

        /// <summary>
        /// Same shortcuts and record logic as the source version. An interface mapping is passed on
        /// as the literal "interface", which SummaryGeneratorGetAddrMatch turns into the mapped
        /// interface's subnet.
        /// </summary>
        public string SummaryGeneratorDstAddrMatch(List<string> listPolicyDstAddr, NATTuningBase natBase, bool bReverse)
        {
            string break_tag = "\n";
            string Summary = "";
            string strACL = (RealType == "acl") ? "Access List " : "";
            List<string> listMappedAddr = new List<string>();
            string strMappedAddr;
            if (RealType == "acl" && !bReverse)
            {
                strMappedAddr = TempACL.DstAddr;
            }
            else if (MappedType == "interface")
            {
                strMappedAddr = "interface";
            }
            else
            {
                strMappedAddr = MappedAddr;
            }
            listMappedAddr.Add(strMappedAddr);
            if (listMappedAddr.Contains("all") && listPolicyDstAddr.Contains("all"))
            {
                Summary += "    Detect both NAT and Policy Destination Address are \"all\"." + break_tag;
                return Summary;
            }
            if (listMappedAddr.Contains("all"))
            {
                Summary += "    Detect NAT " + strACL + "Destination Address \"all\", directly using Policy Destination Address." + break_tag;
                return Summary;
            }
            if (listPolicyDstAddr.Contains("all"))
            {
                Summary += "    Detect Policy Destination Address \"all\", directly using NAT " + strACL + "Destination Address." + break_tag;
                return Summary;
            }
            if (TuningUtil.ListEqual(listMappedAddr, listPolicyDstAddr))
            {
                Summary += "    Detect Policy Destination Address can exactly match NAT " + strACL + "Destination Address." + break_tag;
                return Summary;
            }
            List<NATMergeRecord> records = SummaryGeneratorGetAddrMatch(listMappedAddr, listPolicyDstAddr, natBase);
            if (records.Count == listMappedAddr.Count)
            {
                bool bAllMatch = true;
                foreach (NATMergeRecord record in records)
                {
                    if (!listMappedAddr.Contains(record.result))
                    {
                        bAllMatch = false;
                        break;
                    }
                }
                if (bAllMatch)
                {
                    Summary += "    Detect " + strACL + "NAT Destination Address can exactly match Policy Destination Address." + break_tag;
                }
            }
            if (records.Count == listPolicyDstAddr.Count)
            {
                bool bPolicyAllMatch = true;
                foreach (NATMergeRecord record in records)
                {
                    if (!listPolicyDstAddr.Contains(record.result))
                    {
                        bPolicyAllMatch = false;
                        break;
                    }
                }
                if (bPolicyAllMatch)
                {
                    Summary += "    Detect Policy Destination Address can exactly match NAT " + strACL + "Destination Address." + break_tag;
                }
            }
            foreach (NATMergeRecord record in records)
            {
                string stemp;
                if (record.natList.Contains(record.result))
                {
                    stemp = "    \"" + record.result + "\" exactly match nat [ ";
                    Summary += stemp + MiscUtil.StringListCatSummaryFormat(record.natList, stemp.Length) + " ]" + break_tag;
                }
                else
                {
                    stemp = "    \"" + record.result + "\" partially match nat [ ";
                    Summary += stemp + MiscUtil.StringListCatSummaryFormat(record.natList, stemp.Length) + " ]" + break_tag;
                }
                if (record.policyList.Contains(record.result))
                {
                    stemp = "    \"" + record.result + "\" exactly match policy [ ";
                    Summary += stemp + MiscUtil.StringListCatSummaryFormat(record.policyList, stemp.Length) + " ]" + break_tag;
                }
                else
                {
                    stemp = "    \"" + record.result + "\" partially match policy [ ";
                    Summary += stemp + MiscUtil.StringListCatSummaryFormat(record.policyList, stemp.Length) + " ]" + break_tag;
                }
            }
            return Summary;
        }

        /// <summary>
        /// Lists the protocol and the relevant ports, leaving out empty ports and 1-65535. ACL
        /// entries show both ports, taking the ACL destination port and MappedPort when reversed;
        /// network entries show RealPort forward or MappedPort reversed. No protocol is shown as
        /// ANY.
        /// </summary>
        public string SummaryGeneratorService(List<string> PolicyService, bool bServMatch, NATTuningBase natBase, bool bReverse)
        {
            string break_tag = "\n";
            string strPolicy = "";
            string Summary = "";
            string reverse = (bReverse) ? "(Reversed)" : "";
            Summary += "Static NAT Rule" + reverse + " : " + break_tag;
            if (RealType == "acl")
            {
                if (!string.IsNullOrEmpty(TempACL.Protocol))
                {
                    strPolicy = "    Access List Service Protocol [ ";
                    Summary += strPolicy + TempACL.Protocol + " ]" + break_tag;
                    string strSrcPort = bReverse ? TempACL.DstPort : TempACL.SrcPort;
                    string strDstPort = bReverse ? MappedPort : TempACL.DstPort;
                    if (!string.IsNullOrEmpty(strSrcPort) && strSrcPort != "1-65535")
                    {
                        Summary += "    Access List Service Source Port [ " + strSrcPort + " ]" + break_tag;
                    }
                    if (!string.IsNullOrEmpty(strDstPort) && strDstPort != "1-65535")
                    {
                        Summary += "    Access List Service Destination Port [ " + strDstPort + " ]" + break_tag;
                    }
                }
                else
                {
                    Summary += "    Access List Service [ ANY ]" + break_tag;
                }
            }
            else if (RealType == "network")
            {
                if (!string.IsNullOrEmpty(Protocol))
                {
                    strPolicy = "    Service Protocol [ ";
                    Summary += strPolicy + Protocol + " ]" + break_tag;
                    if (bReverse == false && !string.IsNullOrEmpty(RealPort) && RealPort != "1-65535")
                    {
                        Summary += "    Service Source Port [ " + RealPort + " ]" + break_tag;
                    }
                    else if (bReverse == true && !string.IsNullOrEmpty(MappedPort) && MappedPort != "1-65535")
                    {
                        Summary += "    Service Destination Port [ " + MappedPort + " ]" + break_tag;
                    }
                }
                else
                {
                    Summary += "    Service [ ANY ]" + break_tag;
                }
            }
            Summary += break_tag;
            Summary += "Policy : " + break_tag;
            strPolicy = "    Service [ ";
            Summary += strPolicy + MiscUtil.StringListCatSummaryFormat(PolicyService, strPolicy.Length) + " ]" + break_tag;
            Summary += break_tag;
            Summary += "==> Result : " + break_tag;
            if (bServMatch)
            {
                Summary += "    Policy and Static NAT Rule" + reverse + " \"service\" field overlapped" + break_tag;
            }
            else
            {
                Summary += "    Policy and Static NAT Rule" + reverse + " \"service\" field not overlapped" + break_tag;
            }
            return Summary;
        }

        /// <summary>
        /// Assembles the NAT service, the policy service expansion and the match explanation in the
        /// same layout as the address details.
        /// </summary>
        public string SummaryGeneratorServiceDetail(PolicyOrg policy, NATTuningBase natBase, bool bReverse)
        {
            string break_tag = "\n";
            string Summary = "";
            string reverse = (bReverse) ? "(Reversed)" : "";
            string strACL = (RealType == "acl") ? "Access List " : "";
            Summary += break_tag;
            Summary += "Detail service overlap information:" + break_tag;
            Summary += break_tag;
            Summary += "NAT " + strACL + "Service:" + break_tag;
            Summary += SummaryGeneratorNatServiceContent(bReverse);
            Summary += break_tag;
            Summary += "Policy Service: " + break_tag;
            Summary += SummaryGeneratorPolicyServiceContent(policy.listService, natBase);
            Summary += break_tag;
            Summary += "  Calculating service overlap between Static NAT" + reverse + " and Policy..." + break_tag;
            Summary += SummaryGeneratorServiceMatch(policy.listService, natBase, bReverse);
            Summary += break_tag;
            return Summary;
        }

        /// <summary>
        /// Produces the same NAT service lines as the first part of SummaryGeneratorService, for
        /// use in the detail section.
        /// </summary>
        public string SummaryGeneratorNatServiceContent(bool bReverse)
        {
            string break_tag = "\n";
            string Summary = "";
            if (RealType == "acl")
            {
                if (!string.IsNullOrEmpty(TempACL.Protocol))
                {
                    string strTemp;
                    strTemp = "    Access List Service Protocol [ ";
                    Summary += strTemp + TempACL.Protocol + " ]" + break_tag;
                    string strSrcPort = bReverse ? TempACL.DstPort : TempACL.SrcPort;
                    string strDstPort = bReverse ? MappedPort : TempACL.DstPort;
                    if (!string.IsNullOrEmpty(strSrcPort) && strSrcPort != "1-65535")
                    {
                        Summary += "    Access List Service Source Port [ " + strSrcPort + " ]" + break_tag;
                    }
                    if (!string.IsNullOrEmpty(strDstPort) && strDstPort != "1-65535")
                    {
                        Summary += "    Access List Service Destination Port [ " + strDstPort + " ]" + break_tag;
                    }
                }
                else
                {
                    Summary += "    Access List Service [ ANY ]" + break_tag;
                }
            }
            else if (RealType == "network")
            {
                if (!string.IsNullOrEmpty(Protocol))
                {
                    string strTemp;
                    strTemp = "    Service Protocol [ ";
                    Summary += strTemp + Protocol + " ]" + break_tag;
                    if (bReverse == false && !string.IsNullOrEmpty(RealPort) && RealPort != "1-65535")
                    {
                        Summary += "    Service Source Port [ " + RealPort + " ]" + break_tag;
                    }
                    else if (bReverse == true && !string.IsNullOrEmpty(MappedPort) && MappedPort != "1-65535")
                    {
                        Summary += "    Service Destination Port [ " + MappedPort + " ]" + break_tag;
                    }
                }
                else
                {
                    Summary += "    Service [ ANY ]" + break_tag;
                }
            }
            return Summary;
        }

        /// <summary>
        /// Each policy service name is expanded through the address collection's FlatAddress and
        /// described with the same wording used for addresses.
        /// </summary>
        public string SummaryGeneratorPolicyServiceContent(List<string> listPolicyService, NATTuningBase natBase)
        {
            string break_tag = "\n";
            string Summary = "";
            string strTemp = "    [ ";
            Summary += strTemp + MiscUtil.StringListCatSummaryFormat(listPolicyService, strTemp.Length) + " ]" + break_tag;
            Summary += break_tag;
            Summary += "  Expanding Policy Service..." + break_tag;
            foreach (string service in listPolicyService)
            {
                List<string> listService 
                    = natBase._FWAddressCollections.FlatAddress(service);
                if (listService.Count == 1)
                {
                    if (listService[0] == service)
                    {
                        Summary += "    \"" + service + "\" is not expandable" + break_tag;
                    }
                    else
                    {
                        Summary += "    \"" + service + "\" expand to [ " + listService[0] + " ]" + break_tag;
                    }
                }
                else if (listService.Count == 0)
                {
                    if (service == "all")
                    {
                        Summary += "    \"" + service + "\" is not expandable" + break_tag;
                    }
                    else
                    {
                        Summary += "    \"" + service + "\" cannot be identified" + break_tag;
                    }
                }
                else if (listService.Count > 1)
                {
                    strTemp = "    \"" + service + "\" expand to [ ";
                    Summary += strTemp + MiscUtil.StringListCatSummaryFormat(listService, strTemp.Length) + " ]" + break_tag;
                }
            }
            return Summary;
        }

        /// <summary>
        /// A missing or "ip" protocol, and then an ANY or ALL policy service, end the text early,
        /// matching the early returns in MergeACLService and MergeNetworkService. Otherwise the NAT
        /// service is rebuilt with GetService exactly as the merge does, and "exactly match" is
        /// reported when any record's result is the NAT label itself.
        /// </summary>
        public string SummaryGeneratorServiceMatch(List<string> listPolicyService, NATTuningBase natBase, bool bReverse)
        {
            string break_tag = "\n";
            string Summary = "";
            if (RealType == "acl")
            {
                if (string.IsNullOrEmpty(TempACL.Protocol))
                {
                    Summary += "    Detect NAT Access List not assign protocol, directly using Policy service." + break_tag;
                    return Summary;
                }
                else if (TempACL.Protocol == "ip")
                {
                    Summary += "    Detect Access List Protocol \"ip\", directly using Policy Service." + break_tag;
                    return Summary;
                }
            }
            else if (RealType == "network")
            {
                if (string.IsNullOrEmpty(Protocol))
                {
                    Summary += "    Detect NAT not assign protocol, directly using Policy service." + break_tag;
                    return Summary;
                }
                else if (Protocol == "ip")
                {
                    Summary += "    Detect Protocol \"ip\", directly using Policy Service." + break_tag;
                    return Summary;
                }
            }
            if (listPolicyService.Contains("ANY") || listPolicyService.Contains("ALL"))
            {
                Summary += "    Detect Policy Service \"ALL\", directly using NAT Service." + break_tag;
                return Summary;
            }
            ServiceValueRange NatService = null;
            if (RealType == "acl")
            {
                NatService = bReverse ? GetService(TempACL.Protocol, TempACL.DstPort, MappedPort) 
                          : GetService(TempACL.Protocol, TempACL.SrcPort, TempACL.DstPort);
            }
            else if (RealType == "network")
            {
                NatService = bReverse ? GetService(Protocol, null, MappedPort) 
                          : GetService(Protocol, RealPort, null);
            }
            List<NATMergeRecord> records = SummaryGeneratorGetServMatch(NatService, listPolicyService, natBase);
            bool bAllMatch = false;
            foreach (NATMergeRecord record in records)
            {
                if (record.result == "Access List Service" || record.result == "NAT Service")
                {
                    bAllMatch = true;
                    break;
                }
            }
            if (bAllMatch)
            {
                Summary += "    Detect NAT Service can exactly match Policy Service." + break_tag;
            }
            foreach (NATMergeRecord record in records)
            {
                string stemp;
                if (record.natList.Contains(record.result))
                {
                    stemp = "    \"" + record.result + "\" exactly match nat [ ";
                    Summary += stemp + MiscUtil.StringListCatSummaryFormat(record.natList, stemp.Length) + " ]" + break_tag;
                }
                else
                {
                    stemp = "    \"" + record.result + "\" partially match nat [ ";
                    Summary += stemp + MiscUtil.StringListCatSummaryFormat(record.natList, stemp.Length) + " ]" + break_tag;
                }
                if (record.policyList.Contains(record.result))
                {
                    stemp = "    \"" + record.result + "\" exactly match policy [ ";
                    Summary += stemp + MiscUtil.StringListCatSummaryFormat(record.policyList, stemp.Length) + " ]" + break_tag;
                }
                else
                {
                    stemp = "    \"" + record.result + "\" partially match policy [ ";
                    Summary += stemp + MiscUtil.StringListCatSummaryFormat(record.policyList, stemp.Length) + " ]" + break_tag;
                }
            }
            return Summary;
        }

        /// <summary>
        /// Each policy service is expanded to ranges and intersected with the NAT service; an empty
        /// overlap type means no overlap. When the overlap equals the NAT ports the result is the
        /// NAT label, when it equals the policy ports it is the policy name, and otherwise a
        /// generated name such as "TCP-443".
        /// </summary>
        public List<NATMergeRecord> SummaryGeneratorGetServMatch(ServiceValueRange NatService, List<string> listPolicyService, NATTuningBase natBase)
        {
            List<NATMergeRecord> records = new List<NATMergeRecord>();
            string strNAT = "";
            if (RealType == "acl")
            {
                strNAT = "Access List Service";
            }
            else if (RealType == "network")
            {
                strNAT = "NAT Service";
            }
            foreach (string p_service in listPolicyService)
            {
                List<ServiceValueRange> listPolicyService1 
                    = natBase._FWServiceCollections.GetRangeFormatService(p_service);
                foreach (ServiceValueRange PolicyService in listPolicyService1)
                {
                    ServiceValueRange OverlapService = TuningUtil.GetServiceOverlap(NatService, PolicyService);
                    if (!string.IsNullOrEmpty(OverlapService.strType))
                    {
                        NATMergeRecord record = null;
                        if (NatService.strSrcPortRange == OverlapService.strSrcPortRange
                            && NatService.strDstPortRange == OverlapService.strDstPortRange)
                        {
                            record = new NATMergeRecord(strNAT, strNAT, p_service);
                        }
                        else if (PolicyService.strSrcPortRange == OverlapService.strSrcPortRange
                                 && PolicyService.strDstPortRange == OverlapService.strDstPortRange)
                        {
                            record = new NATMergeRecord(p_service, strNAT, p_service);
                        }
                        else
                        {
                            string strService = SummaryGeneratorGetServiceName(OverlapService);
                            record = new NATMergeRecord(strService, strNAT, p_service);
                        }
                        records.Add(record);
                    }
                }
            }
            return NATMergeRecord.RecordMerge(records);
        }

        public string SummaryGeneratorGetAddressName(string strRange)
        {
            string[] rangeFromTo = strRange.Split('-');
            if (rangeFromTo.Count() != 2)
            {
                return null;

            }
            if (rangeFromTo[0] == "0.0.0.0" && rangeFromTo[1] == "255.255.255.255")
            {
                return "all";
            }
            if (rangeFromTo[0] == rangeFromTo[1])
            {
                return "h-" + rangeFromTo[0];
            }
            return "r-" + strRange;
        }
        
        /// <summary>
        /// Collapses "p-p" to "p", then names tcp and udp services by which side is restricted: any
        /// source gives "TCP-443", any destination gives "TCP-SRC-1024", and both restricted give
        /// "TCP-SRC-1024-DST-443". Any source is tested first, so both sides open gives
        /// "TCP-0-65535". Other protocols return "".
        /// </summary>
        public string SummaryGeneratorGetServiceName(ServiceValueRange Service)
        {
            string strServName = "";
            string strSrcPort = Service.strSrcPortRange;
            string strDstPort = Service.strDstPortRange;
            if (!string.IsNullOrEmpty(Service.strSrcPortRange))
            {
                string[] srcRange = Service.strSrcPortRange.Split('-');
                if (srcRange.Count() == 2 && srcRange[0] == srcRange[1])
                {
                    strSrcPort = srcRange[0];
                }
            }
            if (!string.IsNullOrEmpty(Service.strDstPortRange))
            {
                string[] dstRange = Service.strDstPortRange.Split('-');
                if (dstRange.Count() == 2 && dstRange[0] == dstRange[1])
                {
                    strDstPort = dstRange[0];
                }
            }
            if (Service.strType.Equals("tcp"))
            {
                if (string.IsNullOrEmpty(Service.strSrcPortRange)
                    || Service.strSrcPortRange == "0-65535"
                    || Service.strSrcPortRange == "1-65535")
                {
                    strServName = "TCP-" + strDstPort;
                }
                else if (string.IsNullOrEmpty(Service.strDstPortRange)
                    || Service.strDstPortRange == "0-65535"
                    || Service.strDstPortRange == "1-65535")
                {
                    strServName = "TCP-SRC-" + strSrcPort;
                }
                else
                {
                    strServName = "TCP-SRC-" + strSrcPort + "-DST-" + strDstPort;
                }
            }
            else if (Service.strType.Equals("udp"))
            {
                if (string.IsNullOrEmpty(Service.strSrcPortRange)
                        || Service.strSrcPortRange == "0-65535"
                        || Service.strSrcPortRange == "1-65535")
                {
                    strServName = "UDP-" + strDstPort;
                }
                else if (string.IsNullOrEmpty(Service.strDstPortRange)
                    || Service.strDstPortRange == "0-65535"
                    || Service.strDstPortRange == "1-65535")
                {
                    strServName = "UDP-SRC-" + strSrcPort;
                }
                else
                {
                    strServName = "UDP-SRC-" + strSrcPort + "-DST-" + strDstPort;
                }
            }
            return strServName;
        }        
    }
}
