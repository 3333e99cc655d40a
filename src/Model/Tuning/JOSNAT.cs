/*
 * Models Junos NAT rules. JOSNAT carries rule names and address types, and JunosDestinationNat
 * turns a destination rule into a VIP and into policies. ApplyNatToPolicy drops denied, disabled,
 * negated and non-IPv4 policies. GenerateCentralNatVIP then finds the rule's pool in
 * NATTuningJunOS.JOSDstNatPool by LogicalSystem and pool name, and GenerateVIPFromNAT builds and
 * registers a VIP, caching it in CentralVIPItem. IsHostNat or IsNetworkNat picks a host or network
 * helper, and that helper's CheckOverlap must pass before ApplyNatByRuleSet builds the result.
 * Addresses are either "ip/len" strings or address-book names that natBase._FWAddressCollections
 * resolves to ranges.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using DalneTec.Utils;
namespace DalneTec.Model.Tuning
{
    /// <summary>
    /// Base Class of all Junos NAT
    /// </summary>
    [Serializable]
    public class JOSNAT : BaseNAT
    {
        public string RuleSetName { get; set; }

        public string RuleName { get; set; }

        public string DstAddrType { get; set; }

        public string SrcAddrType { get; set; }

        /// <summary>
        /// Empty strings let the Equals and Split calls in subclasses run without null checks
        /// unless a caller later assigns null.
        /// </summary>
        public JOSNAT()
        {
            RuleName = "";
            RuleSetName = "";
            DstAddrType = "";
            SrcAddrType = "";
        }

        /// <summary>
        /// Returns a new empty list, so callers get a non-null result with nothing to add.
        /// </summary>
        public override List<PolicyOrg> GetNatGenPolicy(string package, string policyName, NATTuningBase natBase)
        {
            return new List<PolicyOrg>();
        }

        /// <summary>
        /// Returns a new empty list, so a merge pass sees no summaries from this rule.
        /// </summary>
        public override List<NATMergeSummary> GetNatMergeSummary(string package, string policyName, NATTuningBase natBase)
        {
            return new List<NATMergeSummary>();
        }


        /// <summary>
        /// Fixed caption text; no rule data goes into it.
        /// </summary>
        public override string GetPanelCaption()
        {
            return "Junos Nat Rule";
        }
    }

    [Serializable]
    public class JunosDestinationNat : JOSNAT
    {
        public string DstAddr { get; set; }

        public string TransDstAddrType { get; set; }

        public string TransDstAddr { get; set; }

        public string DstPort { get; set; }

        public string FromType { get; set; }

        public string LogicalSystem { get; set; }

        public List<string> SrcAddr { get; set; }

        public List<string> Protocol { get; set; }

        public List<string> From { get; set; }

        /// <summary>
        /// JsonIgnore keeps this field out of serialized output.
        /// </summary>
        [JsonIgnore]
        public CentralNAT CentralNatItem;
        
        /// <summary>
        /// Holds the VIP from the last GenerateVIPFromNAT call; while it is non-null,
        /// GenerateCentralNatVIP does nothing, so each rule instance builds its VIP through that
        /// path at most once.
        /// </summary>
        [JsonIgnore]
        public VIP CentralVIPItem;

        /// <summary>
        /// Not stored: each read fetches EnableCentralNATMerge from the current convert job, and
        /// JsonIgnore keeps it out of serialized output.
        /// </summary>
        [JsonIgnore]
        public bool UseCentralNat
        {
            get { return (ConverterManager.Instance.CurrentConvertJob as CiscoConvertJob).EnableCentralNATMerge; }
        }

        /// <summary>
        /// Empty defaults let IsHostNat, IsNetworkNat and GenerateVIPFromNAT call Split, Equals and
        /// Contains directly; the lists start empty rather than null.
        /// </summary>
        public JunosDestinationNat()
        {
            DstAddr = "";
            TransDstAddrType = "";
            TransDstAddr = "";
            DstPort = "";
            FromType = "";
            LogicalSystem = "";
            SrcAddr = new List<string>();
            Protocol = new List<string>();
            From = new List<string>();
        }

        public override List<PolicyOrg> ApplyNatToPolicy(string package, PolicyOrg policy, NATTuningBase natBase)
        {
            try
            {
                // An empty list tells the caller that this rule adds nothing for this policy.
                List<PolicyOrg> NewPolicyList = new List<PolicyOrg>();
                // Skip if diable policy or denyed policy
                if (policy.strAction.Equals("deny") || policy.strStatus.Equals("disable"))
                {
                    return NewPolicyList;
                }

                // Filter out Negate object
                if (policy.bSrcNegate || policy.bDstNegate || policy.bServiceNegate)
                {
                    return NewPolicyList;
                }

                // We will skip IPv6 here
                if (policy.nIPvType != PolicyIPvType.Policy4)
                {
                    return NewPolicyList;
                }

                // Runs as soon as the policy passes the filters, so a VIP can be created and
                // registered even when the firewall-policy or overlap checks below then return an
                // empty list.
                GenerateCentralNatVIP(natBase);

                // Only policies that natBase classifies as firewall policies from strOriginal get
                // translated; any other policy falls through to the empty list.
                if (natBase.IsFirewallPolicy(policy.strOriginal))
                {
                    if (IsHostNat(natBase))
                    {
                        JOSDestinationNatHostHelper hostHelper = new JOSDestinationNatHostHelper(this, policy, natBase);
                        if (hostHelper.CheckOverlap())
                        {
                            return hostHelper.ApplyNatByRuleSet(package);
                        }
                    }
                    else
                        if (IsNetworkNat(natBase))
                        {
                            JOSDestinationNatNetworkHelper networkHelper = new JOSDestinationNatNetworkHelper(this, policy, natBase);
                            if (networkHelper.CheckOverlap())
                            {
                                return networkHelper.ApplyNatByRuleSet(package);
                            }
                        }
                }
                return NewPolicyList;
            }
            catch (Exception e)
            {
                // The failure is logged and then rethrown, so the caller still sees it.
                ConverterManager.Instance.CurrentLogger.Error("Exception: " + e.Message);
                throw e;
            }
        }

        public bool IsHostNat(NATTuningBase natBase)
        {
            if (DstAddrType.Equals("ip"))
            {
                string[] ipMask = DstAddr.Split('/');
                if (ipMask.Length == 2)
                {
                    if (ipMask[1] == "32")
                    {
                        return true;
                    }
                }
            }
            else if (DstAddrType.Equals("address book"))
            {
                if (!string.IsNullOrEmpty(DstAddr))
                {
                    if (!natBase._FWAddressCollections.IC.CheckPKConstrain(DstAddr))
                    {
                        string searchAddr = natBase._FWAddressCollections.IC.GetRange(DstAddr);
                        string[] tmp = searchAddr.Split('-');
                        if (tmp.Length == 1)
                        {
                            return true;
                        }

                        if (tmp.Length == 2 && tmp[0] == tmp[1])
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        public bool IsNetworkNat(NATTuningBase natBase)
        {
            if (DstAddrType.Equals("ip"))
            {
                string[] ipMask = DstAddr.Split('/');
                if (ipMask.Length == 2)
                {
                    int mask = Int32.Parse(ipMask[1]);
                    if (mask < 32)
                    {
                        return true;
                    }
                }
            }
            else if (DstAddrType.Equals("address book"))
            {
                if (!string.IsNullOrEmpty(DstAddr))
                {
                    if (!natBase._FWAddressCollections.IC.CheckPKConstrain(DstAddr))
                    {
                        string searchAddr = natBase._FWAddressCollections.IC.GetRange(DstAddr);
                        string[] tmp = searchAddr.Split('-');
                        if (tmp.Length == 2 && tmp[0] != tmp[1])
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        public string GenerateAddressIP(string strAddr, NATTuningBase natBase)
        {
            string[] tmp = strAddr.Split('/');
            if (tmp.Length == 1)
            {
                if (!string.IsNullOrEmpty(strAddr) && TuningUtil.IsIPAddress(strAddr))
                {
                    Address addrObj = new Address();
                    addrObj.Name = "h-" + strAddr;
                    addrObj.Netmask = "255.255.255.255";
                    addrObj.IP = strAddr;

                    natBase.InsertNatAddressIP(addrObj.Name, addrObj);
                    return addrObj.Name;
                }
            }
            else if (tmp.Length == 2)
            {
                int nMask = Convert.ToInt32(tmp[1]);
                if (TuningUtil.IsIPAddress(tmp[0]) && nMask >= 0 && nMask <= 32)
                {
                    if (nMask == 32)
                    {
                        Address addrObj = new Address();
                        addrObj.Name = "h-" + tmp[0];
                        addrObj.IP = tmp[0];
                        addrObj.Netmask = "255.255.255.255";
                        natBase.InsertNatAddressIP(addrObj.Name, addrObj);
                        return addrObj.Name;
                    }
                    else if (nMask == 0 && tmp[0].Equals("0.0.0.0"))
                    {
                        return "all";
                    }
                    else
                    {
                        Address addrObj = new Address();
                        addrObj.Name = "n-" + tmp[0] + "_" + Convert.ToString(nMask);
                        addrObj.IP = tmp[0];
                        addrObj.Netmask = TuningUtil.LenToMask(nMask);
                        natBase.InsertNatAddressIP(addrObj.Name, addrObj);
                        return addrObj.Name;
                    }
                }
            }

            // The empty result marks input that was not recognized; GenerateAddressIPList drops
            // it.
            return "";
        }

        /// <summary>
        /// Keeps input order, skips unrecognized entries and keeps "all". A null or empty list
        /// gives an empty list.
        /// </summary>
        public List<string> GenerateAddressIPList(List<string> Addr, NATTuningBase natBase)
        {
            List<string> addresses = new List<string>();
            if (Addr != null && Addr.Count > 0)
            {
                string name = "";
                foreach (string addrItem in Addr)
                {
                    name = GenerateAddressIP(addrItem, natBase);
                    if (!string.IsNullOrEmpty(name))
                    {
                        addresses.Add(name);
                    }
                }
            }
            return addresses;
        }

        /// <summary>
        /// Builds a VIP named "vip-&lt;RuleSetName&gt;_&lt;RuleName&gt;". The external range comes
        /// from this rule's DstAddr and the mapped address from the pool. The VIP is stored in
        /// CentralVIPItem and registered with natBase, and its name is returned.
        /// </summary>
        public string GenerateVIPFromNAT(JOSDstNatPool dstNatPool, NATTuningBase natBase)
        {
            string natExtIPRange = "";
            string natMappedIPRange = "";
            string port = "";
            if (DstAddrType == "ip")
            {
                string[] strExtips = DstAddr.Split('/');
                if (strExtips.Length == 2)
                {
                    int nExtMask = Convert.ToInt32(strExtips[1]);
                    string strSubMask = TuningUtil.LenToMask(nExtMask);
                    natExtIPRange = TuningUtil.GetIPRange(strExtips[0], strSubMask);
                }
            }
            else if (DstAddrType == "address book")
            {
                List<string> rangeResult = new List<string>();
                // Only the first range of an address-book entry becomes the external range.
                rangeResult = natBase._FWAddressCollections.GetRangeFormatAddress(DstAddr);
                if (rangeResult.Count > 0)
                {
                    natExtIPRange = rangeResult[0];
                }
            }
            // Pool type "port" takes the address from a FromIP prefix and the port from Port. "to"
            // joins FromIP and ToIP with "-". An empty ToType uses the FromIP prefix only. Any
            // other type leaves the mapped range "".
            if (dstNatPool.ToType == "port")
            {
                if (!string.IsNullOrEmpty(dstNatPool.FromIP))
                {
                    port = dstNatPool.Port;
                    string[] strMappedIps = dstNatPool.FromIP.Split('/');
                    if (strMappedIps.Length == 2)
                    {
                        int nMask = Convert.ToInt32(strMappedIps[1]);
                        string strSubMask = TuningUtil.LenToMask(nMask);
                        natMappedIPRange = TuningUtil.GetIPRange(strMappedIps[0], strSubMask);
                    }
                }
            }
            else
                if (dstNatPool.ToType == "to")
                {
                    if (!string.IsNullOrEmpty(dstNatPool.FromIP) && !string.IsNullOrEmpty(dstNatPool.ToIP))
                    {
                        natMappedIPRange = dstNatPool.FromIP + "-" + dstNatPool.ToIP;
                    }
                }
                else if (string.IsNullOrEmpty(dstNatPool.ToType) && !string.IsNullOrEmpty(dstNatPool.FromIP))
                    {
                        string[] strMappedips = dstNatPool.FromIP.Split('/');
                        if (strMappedips.Length == 2)
                        {
                            int nMask = System.Convert.ToInt32(strMappedips[1]);
                            string strSubMask = TuningUtil.LenToMask(nMask);
                            natMappedIPRange = TuningUtil.GetIPRange(strMappedips[0], strSubMask);
                        }
                    }

            // Each call replaces any earlier cached VIP with a new one.
            CentralVIPItem = new VIP();
            CentralVIPItem.ExtInterface = "any";
            // "a-b" sets start a and end b; anything else, including "", is used for both start
            // and end.
            string[] tmp = natExtIPRange.Split('-');
            CentralVIPItem.Name = "vip-" + RuleSetName + "_" + RuleName;
            if (tmp.Length == 2)
            {
                CentralVIPItem.ExtIPStart = tmp[0];
                CentralVIPItem.ExtIPEnd = tmp[1];
            }
            else
            {
                CentralVIPItem.ExtIPStart = natExtIPRange;
                CentralVIPItem.ExtIPEnd = natExtIPRange;
            }

            tmp = natMappedIPRange.Split('-');
            if (tmp.Length == 2)
            {
                CentralVIPItem.MappedIPStart = tmp[0];
            }
            else
            {
                CentralVIPItem.MappedIPStart = natMappedIPRange;
            }

            // Set Source constraint
            if (SrcAddr != null)
            {
                List<string> srcAddresses = new List<string>();
                if(SrcAddrType.Equals("ip") || SrcAddrType.Equals("source-address")){
                    srcAddresses = GenerateAddressIPList(SrcAddr, natBase);
                }
                else if(SrcAddrType.Equals("address book")){
                    srcAddresses = SrcAddr;
                }

                if (!srcAddresses.Contains("all"))
                {
                    CentralVIPItem.SrcFilter = new List<string>();
                    foreach (string addr in srcAddresses)
                    {
                        // Each name is resolved to range strings; a name that resolves to nothing
                        // adds nothing to the filter.
                        List<string> rangeResult = natBase._FWAddressCollections.GetRangeFormatAddress(addr);
                        if(rangeResult.Count > 0)
                            CentralVIPItem.SrcFilter.AddRange(rangeResult);
                    }
                }
            }

            // Port forwarding takes "tcp" when Protocol is null or lists tcp, and "udp" only when
            // udp is listed without tcp; otherwise the protocol is not assigned here.
            if (dstNatPool.ToType == "port")
            {
                CentralVIPItem.PortForward = "enable";

                if (Protocol == null)
                {
                    CentralVIPItem.Protocol = "tcp";
                }
                else if (Protocol.Contains("tcp"))
                {
                    CentralVIPItem.Protocol = "tcp";
                }
                else if (Protocol.Contains("udp"))
                {
                    CentralVIPItem.Protocol = "udp";
                }

                // The port becomes part of the name, so rule "r1" in set "rs1" with DstPort 8080
                // registers "vip-rs1_r1_8080". Both external and mapped sides are a single port.
                CentralVIPItem.Name += "_" + DstPort;
                CentralVIPItem.ExtPortStart = DstPort;
                CentralVIPItem.ExtPortEnd = DstPort;
                CentralVIPItem.MappedPortStart = port;
                CentralVIPItem.MappedPortEnd = port;

                natBase.InsertNatVIP(CentralVIPItem.Name, CentralVIPItem);
            }
            else
            {
                // Without port forwarding the VIP is registered under the base name with no port
                // fields set.
                natBase.InsertNatVIP(CentralVIPItem.Name, CentralVIPItem);
            }
            return CentralVIPItem.Name;
        }

        /// <summary>
        /// Requires TransDstAddrType "pool" and a non-empty TransDstAddr, and natBase must be a
        /// NATTuningJunOS. The pool is found by LogicalSystem and then by pool name. If either key
        /// is missing, CentralVIPItem stays null and the next call tries again.
        /// </summary>
        public void GenerateCentralNatVIP(NATTuningBase natBase)
        {
            if (CentralVIPItem != null)
            {
                return;
            }

            if (TransDstAddrType == "pool")
            {
                if (!string.IsNullOrEmpty(TransDstAddr))
                {
                    NATTuningJunOS natJunos = natBase as NATTuningJunOS;
                    if (natJunos.JOSDstNatPool.ContainsKey(LogicalSystem))
                    {
                        if (natJunos.JOSDstNatPool[LogicalSystem].ContainsKey(TransDstAddr))
                        {
                            JOSDstNatPool dstPool = natJunos.JOSDstNatPool[LogicalSystem][TransDstAddr];
                            GenerateVIPFromNAT(dstPool, natBase);
                        }
                    }
                }
            }
        }
    }//end jUNOSDestinationNat
}
