/*
 * Turns one parsed ASA twice NAT rule, which can translate both source and destination, into the
 * policies it yields against a single firewall policy. ApplyNatToPolicy drops deny, disabled and
 * non-IPv4 policies and picks the central or traditional path from the current convert job. Both
 * paths repeat those checks, skip inactive rules, classify the rule and hand it to a matching
 * helper that builds the result only after CheckOverlap passes. The classification properties
 * compare real and mapped addresses as strings, and for a non-null SrcRealAddr at least one of
 * source, destination or identity NAT holds. GenerateCentralNat builds a CentralNAT entry and
 * appends it to the shared table on natBase.
 */
using System;
using System.Collections.Generic;
using System.Timers;

using DalneTec.Utils;
using Newtonsoft.Json;

namespace DalneTec.Model.Tuning
{
    [Serializable()]
    public class CiscoASATwiceNat : ASANAT
    {
        /// <summary>
        /// Interface names looked up in the ASANatIF table of natBase; GenerateCentralNat skips the
        /// lookup for "any".
        /// </summary>
        public string RealIF;
        public string MappedIF;   

        // Source NAT
        public string SrcNatType;
        public string SrcRealAddr;
        public string SrcMappedType;
        public string SrcMappedAddr;     

        // Destination NAT
        public string DstRealAddr;
        public string DstMappedType;
        public string DstMappedAddr;  
        /// <summary>
        /// Protocol and ports are set on the central entry only when both service names are
        /// present.
        /// </summary>
        public string DstRealServ;
        public string DstMappedServ;

        // Inactive
        public bool bInactive;

        public string Description;
        public string Comment;
        public string AutoGenComment;

        [JsonIgnore]
        public CentralNAT CentralNatItem = null;
        [JsonIgnore]
        public VIP CentralVIPItem = null;

        [JsonIgnore]
        public bool UseCentralNat
        {
            // Read from the current convert job on every access.
            get {                
                return (ConverterManager.Instance.CurrentConvertJob as CiscoConvertJob).EnableCentralNATMerge;
            }
        }

        public override List<PolicyOrg> ApplyNatToPolicy(string package, PolicyOrg policy, NATTuningBase natBase)
        {
            try
            {
                List<PolicyOrg> res = new List<PolicyOrg>();

                // Filtering happens here and again inside each path, so calling either path
                // directly gives the same empty result for deny, disabled or non-IPv4 policies.
                if (policy.strAction == "deny" || policy.strStatus == "disable")
                {
                    return res;
                }

                if (policy.nIPvType != PolicyIPvType.Policy4) {
                    return res;
                }

                if (UseCentralNat)
                {
                    return ApplyCentralNat(package, policy, natBase);
                }
                else
                {
                    return ApplyTraditionalNat(package, policy, natBase);
                }
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Source NAT is tested before destination NAT, so a rule that changes both is handled by
        /// the source helpers only. Destination NAT here uses one helper for hosts and networks
        /// alike, and identity rules reach no branch and yield an empty list.
        /// </summary>
        public List<PolicyOrg> ApplyCentralNat(string package, PolicyOrg policy, NATTuningBase natBase)
        {
            List<PolicyOrg> res = new List<PolicyOrg>();

            if (policy.strAction == "deny" || policy.strStatus == "disable")
            {
                return res;
            }

            if (this.bInactive)
            {
                return res;
            }

            if (policy.nIPvType != PolicyIPvType.Policy4)
            {
                return res;
            }

            if (IsSourceNat) {

                // Static and dynamic source NAT each split into host and network helpers by
                // IsHostType, which tests SrcRealAddr here.
                if (SrcNatType == "static")
                {
                    // Twice source static NAT
                    bool isHost = IsHostType(natBase);
                    if (isHost) {
                        // Static NAT host to host, Twice source NAT host to host
                        ASATwiceNatCentralSourceStaticHostHelper helper = new ASATwiceNatCentralSourceStaticHostHelper(this, policy, natBase);
                        bool bRes = helper.CheckOverlap();
                        if (bRes == true) {
                            return helper.ApplyTwiceNatByRuleSet(package);
                        }
                    } else {
                        ASATwiceNatCentralSourceStaticNetworkHelper helper = new ASATwiceNatCentralSourceStaticNetworkHelper(this, policy, natBase);
                        bool bRes = helper.CheckOverlap();
                        if (bRes == true) {
                            return helper.ApplyTwiceNatByRuleSet(package);
                        }
                    }
                } else if (SrcNatType == "dynamic")
                {
                    // Twice source dynamic NAT
                    bool isHost = IsHostType(natBase);
                    if (isHost) {
                        // Dynamic NAT host
                        ASATwiceNatCentralSourceDynamicHostHelper helper = new ASATwiceNatCentralSourceDynamicHostHelper(this, policy, natBase);
                        bool bRes = helper.CheckOverlap();
                        if (bRes == true) {
                            return helper.ApplyTwiceNatByRuleSet(package);
                        }
                    } else {
                        // Dynamic NAT network
                        ASATwiceNatCentralSourceDynamicNetworkHelper helper = new ASATwiceNatCentralSourceDynamicNetworkHelper(this, policy, natBase);
                        bool bRes = helper.CheckOverlap();
                        if (bRes == true) {
                            return helper.ApplyTwiceNatByRuleSet(package);
                        }
                    }
                }            
            } else if (IsDestinationNat)
            {
                // Twice destination static NAT
                ASATwiceNatCentralDestinationStaticHelper helper = new ASATwiceNatCentralDestinationStaticHelper(this, policy, natBase);
                bool bRes = helper.CheckOverlap();
                if (bRes == true)
                {
                    return helper.ApplyTwiceNatByRuleSet(package);
                }
            }

            // Reached when no branch matched or the chosen helper found no overlap.
            return res;
        }

        /// <summary>
        /// Uses the same classification order as the central path, but destination NAT also splits
        /// into host and network helpers and identity rules get their own helpers.
        /// </summary>
        public List<PolicyOrg> ApplyTraditionalNat(string package, PolicyOrg policy, NATTuningBase natBase)
        {
            List<PolicyOrg> res = new List<PolicyOrg>();

            if (policy.strAction == "deny" || policy.strStatus == "disable")
            {
                return res;
            }

            if (this.bInactive)
            {
                return res;
            }

            if (policy.nIPvType != PolicyIPvType.Policy4)
            {
                return res;
            }
                   
            if (IsSourceNat) {

                if (SrcNatType == "static")
                {
                    // Twice source static NAT
                    bool isHost = IsHostType(natBase);
                    if (isHost) {
                        // Static NAT host to host, Twice source NAT host to host
                        ASATwiceNatSourceStaticHostHelper helper = new ASATwiceNatSourceStaticHostHelper(this, policy, natBase);
                        bool bRes = helper.CheckOverlap();
                        if (bRes == true) {
                            return helper.ApplyTwiceNatByRuleSet(package);
                        }
                    } else {
                        ASATwiceNatSourceStaticNetworkHelper helper = new ASATwiceNatSourceStaticNetworkHelper(this, policy, natBase);
                        bool bRes = helper.CheckOverlap();
                        if (bRes == true) {
                            return helper.ApplyTwiceNatByRuleSet(package);
                        }
                    }
                } else if (SrcNatType == "dynamic")
                {
                    // Twice source dynamic NAT
                    bool isHost = IsHostType(natBase);
                    if (isHost) {
                        // Dynamic NAT host
                        ASATwiceNatSourceDynamicHostHelper helper = new ASATwiceNatSourceDynamicHostHelper(this, policy, natBase);
                        bool bRes = helper.CheckOverlap();
                        if (bRes == true) {
                            return helper.ApplyTwiceNatByRuleSet(package);
                        }
                    } else {
                        // Dynamic NAT network
                        ASATwiceNatSourceDynamicNetworkHelper helper = new ASATwiceNatSourceDynamicNetworkHelper(this, policy, natBase);
                        bool bRes = helper.CheckOverlap();
                        if (bRes == true) {
                            return helper.ApplyTwiceNatByRuleSet(package);
                        }
                    }
                }            
            } else if (IsDestinationNat)
            {
                // IsSourceNat is false here, so IsHostType tests DstRealAddr.
                bool isHost = IsHostType(natBase);
                if (isHost) {
                    // Twice destination static host to host
                    ASATwiceNatDestinationStaticHostHelper helper = new ASATwiceNatDestinationStaticHostHelper(this, policy, natBase);
                    bool bRes = helper.CheckOverlap();
                    if (bRes == true)
                    {
                        return helper.ApplyTwiceNatByRuleSet(package);
                    }
                } else {
                    // Twice destination static network
                    ASATwiceNatDestinationStaticNetworkHelper helper = new ASATwiceNatDestinationStaticNetworkHelper(this, policy, natBase);
                    bool bRes = helper.CheckOverlap();
                    if (bRes == true)
                    {
                        return helper.ApplyTwiceNatByRuleSet(package);
                    }
                }
            } else if (IsIdentityNat)
            {
                // Without a destination part the rule is a source-only identity NAT; otherwise
                // both source and destination map to themselves.
                if (string.IsNullOrEmpty(DstRealAddr)) {
                    // Twice source identity static NAT
                    ASATwiceNatSourceStaticIdentityHelper helper = new ASATwiceNatSourceStaticIdentityHelper(this, policy, natBase);
                    bool bRes = helper.CheckOverlap();
                    if (bRes == true)
                    {
                        return helper.ApplyTwiceNatByRuleSet(package);
                    }
                } else {
                    // Twice identity destination static NAT
                    ASATwiceNatDestinationStaticIdentityHelper helper = new ASATwiceNatDestinationStaticIdentityHelper(this, policy, natBase);
                    bool bRes = helper.CheckOverlap();
                    if (bRes == true)
                    {
                        return helper.ApplyTwiceNatByRuleSet(package);
                    }
                }
            }

            // Since at least one classification always holds, this is reached only when the helper
            // reports no overlap or SrcNatType is neither "static" nor "dynamic".
            return res;
        }

        public bool IsSourceNat {
            get {
                // Compares the object names or literal values as written, not resolved ranges:
                // "obj-a" mapped to "obj-b" counts as source NAT even if both resolve to the same
                // addresses.
                return (!this.SrcRealAddr.Equals(this.SrcMappedAddr));
            }
        }
        public bool IsDestinationNat {
            get {
                // Needs a non-empty DstRealAddr that differs from DstMappedAddr.
                return (!string.IsNullOrEmpty(this.DstRealAddr) && !this.DstRealAddr.Equals(this.DstMappedAddr));
            }
        }
        public bool IsIdentityNat {
            get {
                // Holds when nothing changes: the source maps to itself and, if a destination is
                // given, it maps to itself too.
                if (string.IsNullOrEmpty(this.DstRealAddr))
                {
                    return this.SrcRealAddr.Equals(this.SrcMappedAddr);
                } else {
                    return this.SrcRealAddr.Equals(this.SrcMappedAddr) && 
                        this.DstRealAddr.Equals(this.DstMappedAddr);
                }
            }
        }

        public bool IsHostType(NATTuningBase natBase) {
            string addr = "";
            if (IsSourceNat) {
                addr = SrcRealAddr;
            } else if (IsDestinationNat){
                addr = DstRealAddr;
            }

            if (!string.IsNullOrEmpty(addr)) {
                List<string> realAddrList = natBase._FWAddressCollections.GetRangeFormatAddress(addr);

                if (realAddrList.Count == 1) {
                    string range = realAddrList[0];
                    string[] sArray = range.Split('-');
                    if (sArray.Length == 2 && sArray[0] == sArray[1]) {
                        return true;
                    }
                }
            }

            return false;
        }

        public List<string> GetMappedAddrRange(string strMappedAddr, string strMappedType, NATTuningBase natBase)
        {
            List<string> newAddrList = new List<string>();
            try
            {
                if (strMappedType.Equals("ippool"))
                {
                    return natBase._FWAddressCollections.GetRangeFormatAddress(strMappedAddr);
                }

                if (strMappedType.Equals("ip") || TuningUtil.IsIPAddress(strMappedAddr))
                {
                    string newAddrStr = strMappedAddr + "-" + strMappedAddr;
                    newAddrList.Add(newAddrStr);
                }
                else if (strMappedType.Equals("both") || strMappedType.Equals("interface"))
                {
                    // The MappedIF subnet range is added only when its IP and mask are known, and
                    // "both" then appends the resolved ranges of strMappedAddr. Other types return
                    // an empty list.
                    Dictionary<string, ASANatIF> ASANatIF = (natBase as NATTuningCiscoASA).ASANatIF;
                    string strMappedIP = "";
                    string strMappedIPMask = "";
                    if (ASANatIF != null && ASANatIF.ContainsKey(MappedIF)) {
                        strMappedIP = ASANatIF[MappedIF].IP;
                        strMappedIPMask = ASANatIF[MappedIF].Mask;
                    }
                    if (!string.IsNullOrEmpty(strMappedIP) && !string.IsNullOrEmpty(strMappedIPMask)) {
                        string strMappedIPWord = TuningUtil.GetIPRange(strMappedIP, strMappedIPMask);
                        newAddrList.Add(strMappedIPWord);
                    }

                    if (strMappedType.Equals("both"))
                    {
                        List<string> listIPAddr = natBase._FWAddressCollections.GetRangeFormatAddress(strMappedAddr);
                        newAddrList.AddRange(listIPAddr);
                    }
                }
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + ex.Message);
                throw ex;
            }

            return newAddrList;
        }

        /// <summary>
        /// Each call appends a new entry to natBase._CentralNATTable, so calling it twice for the
        /// same rule stores two entries.
        /// </summary>
        public CentralNAT GenerateCentralNat(NATTuningBase natBase) {
            CentralNAT centralNat = new CentralNAT();

            Dictionary<string, ASANatIF> ASANatIF = (natBase as NATTuningCiscoASA).ASANatIF;
            // An interface named "any" or missing from the table keeps whatever SrcIntf or DstIntf
            // the new CentralNAT starts with; a known one replaces that list with the interface's
            // MappedName.
            if (ASANatIF != null && RealIF != "any") {
                if (ASANatIF.ContainsKey(RealIF)) {
                    centralNat.SrcIntf.Clear();
                    centralNat.SrcIntf.Add(ASANatIF[RealIF].MappedName);
                }
            }
            if (ASANatIF != null && MappedIF != "any") {
                if (ASANatIF.ContainsKey(MappedIF)) {
                    centralNat.DstIntf.Clear();
                    centralNat.DstIntf.Add(ASANatIF[MappedIF].MappedName);
                }
            }

            // Original Address
            string nonEmptySrcRealAddr = SrcRealAddr == "any" ? "all" : SrcRealAddr;
            // The ASA keyword "any" is stored as "all".
            centralNat.OrigAddr.Add(nonEmptySrcRealAddr);

            // Destination Address
            string orig_destAddr = "";
            if (TuningUtil.IsIPAddress(DstRealAddr))
            {
                //DstRealAddr is host, A.B.C.D, Convert it to A.B.C.D-A.B.C.D.
                // Convert into host name
                orig_destAddr = GenerateAddressFromRange((DstRealAddr + "-" + DstRealAddr), natBase);
            }
            else
            {
                // An empty DstRealAddr, meaning no destination part, and "any" both become "all";
                // other object names pass through unchanged.
                orig_destAddr = DstRealAddr == "any" || string.IsNullOrEmpty(DstRealAddr) ? "all" : DstRealAddr;
            }
            centralNat.DstAddr.Add(orig_destAddr);

            List<string> newAddrList = null;
            // An interface-mapped source takes the MappedIF subnet range as the pool, or an empty
            // list when MappedIF is not in the table; other types use the resolved ranges of
            // SrcMappedAddr.
            if (SrcMappedType == "interface")
            {
                newAddrList = new List<string>();

                ASANatIF = (natBase as NATTuningCiscoASA).ASANatIF;
                if (ASANatIF != null && ASANatIF.ContainsKey(MappedIF)) {
                    string strMappedIPWord = TuningUtil.GetIPRange(ASANatIF[MappedIF].IP, ASANatIF[MappedIF].Mask);
                    newAddrList.Add(strMappedIPWord);
                }
            }
            else
            {
                newAddrList = natBase._FWAddressCollections.GetRangeFormatAddress(SrcMappedAddr);
            }
            centralNat.NATIPPool = GenerateIPPool(newAddrList, natBase);

            if (string.IsNullOrEmpty(DstRealServ)==false && string.IsNullOrEmpty(DstMappedServ)==false)
            {
                List<ServiceValueRange> DestRealServList = natBase._FWServiceCollections.GetRangeFormatService(DstRealServ);
                List<ServiceValueRange> DestMappedServList = natBase._FWServiceCollections.GetRangeFormatService(DstMappedServ);

                // Only the first resolved range of each service is used, and protocol and ports
                // are set only when both share a type. The numbers are the IANA protocol numbers
                // for TCP, UDP and ICMP, and any other type leaves Protocol as the new CentralNAT
                // holds it.
                if (DestRealServList[0].strType == DestMappedServList[0].strType)
                {
                    if (DestRealServList[0].strType == "tcp")
                    {                        
                        centralNat.Protocol = 6;
                    }
                    else if (DestRealServList[0].strType == "udp")
                    {
                        centralNat.Protocol = 17;
                    }
                    else if (DestRealServList[0].strType == "icmp")
                    {
                        centralNat.Protocol = 1;
                    }

                    // OrigPort keeps only the start of the real destination port range, while
                    // NATPort keeps the whole mapped range string. Example: real "80-80" and
                    // mapped "8080-8080" give OrigPort "80" and NATPort "8080-8080".
                    string[] sArray = DestRealServList[0].strDstPortRange.Split('-');
                    if (sArray.Length == 2)
                    {
                        centralNat.OrigPort = sArray[0];
                    }
                    else
                    {
                        centralNat.OrigPort = DestRealServList[0].strDstPortRange;
                    }
                    centralNat.NATPort = DestMappedServList[0].strDstPortRange;
                }
            }
            // The shared table is created on first use.
            if (natBase._CentralNATTable == null)
            {
                natBase._CentralNATTable = new List<CentralNAT>();
            }
            natBase._CentralNATTable.Add(centralNat);

            return centralNat;
        }
    }
}
