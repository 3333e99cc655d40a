/*
 * Turns one parsed ASA static NAT rule into the policies it yields when matched against a single
 * firewall policy. ApplyNatToPolicy drops identity rules, deny or disabled policies and non-IPv4
 * policies. It then takes the central path when the current convert job enables central NAT
 * merging, and the traditional path otherwise. Each path picks a host or network helper by whether
 * RealAddr resolves to one single-address range, and lets that helper build the result only after
 * its CheckOverlap passes. On the central path the rule also creates one VIP on first use.
 * Addresses and ports travel as "start-end" range strings, and the methods with try blocks log an
 * exception before rethrowing it.
 */
using System;
using System.Collections.Generic;
using System.Timers;

using DalneTec.Utils;
using Newtonsoft.Json;

namespace DalneTec.Model.Tuning
{
    [Serializable()]
    public class CiscoASAStaticNat : ASANAT
    {
        /// <summary>
        /// Stays null until the first central-path application of an "ip" rule; JsonIgnore keeps it
        /// out of the serialized rule, so after deserialization it is built again on the next
        /// application.
        /// </summary>
        [JsonIgnore]
        public VIP CentralVIPItem = null;
        public string ObjectName { get; set; }
        public string RealIF { get; set; }
        public string MappedIF { get; set; }
        public string RealAddr { get; set; }
        public string MappedType { get; set; }
        public string MappedAddr { get; set; }
        public string Protocol { get; set; }
        public string RealPort { get; set; }
        public string MappedPort { get; set; }
        /// <summary>
        /// The catch blocks below report nLineNum with Comment[0] and Comment[1] joined by " - ",
        /// so this list is expected to hold at least two entries.
        /// </summary>
        public List<string> Comment { get; set; }
        public string MappedAddrName { get; set; }

        [JsonIgnore]
        public bool UseCentralNat
        {
            // Read from the converter's current job on every access, so the path chosen follows
            // the job setting at the moment ApplyNatToPolicy runs.
            get {                
                return (ConverterManager.Instance.CurrentConvertJob as CiscoConvertJob).EnableCentralNATMerge;
            }
        }

        public override List<PolicyOrg> ApplyNatToPolicy(string package, PolicyOrg policy, NATTuningBase natBase)
        {
            try
            {
                List<PolicyOrg> res = new List<PolicyOrg>();

                // Checked before the policy filters: a rule whose first resolved real range equals
                // its first mapped range changes nothing and yields an empty list for every
                // policy.
                if (IsIdentityNat(natBase) == true) {
                    return res;
                }

                if (policy.strAction == "deny" || policy.strStatus == "disable")
                {
                    return res;
                }

                if (policy.nIPvType != PolicyIPvType.Policy4)
                {
                    return res;
                }
                                
                if (UseCentralNat)
                {
                    // Only one VIP is inserted per rule, however many policies this rule is
                    // applied to, and only for the "ip" type that the central path handles.
                    if (CentralVIPItem == null && this.MappedType == "ip") {
                        CentralVIPItem = GenerateCentralVIP(natBase);
                    }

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

        public List<PolicyOrg> ApplyCentralNat(string package, PolicyOrg policy, NATTuningBase natBase)
        {
            if (this.MappedType == "ip") {
                bool isHost = IsHostType(natBase, this.RealAddr);
                if (isHost) {
                    // Host to Host, Host to Network
                    ASAStaticNatCentralHostHelper helper = new ASAStaticNatCentralHostHelper(this, policy, natBase);
                    bool bRes = helper.CheckOverlap();
                    // A false CheckOverlap means the rule does not touch this policy, and the
                    // method falls through to an empty list.
                    if (bRes == true)
                    {
                        return helper.ApplyCentralNatByRuleSet(package);
                    }
                } else {
                    // Network to Host, Network to Network
                    ASAStaticNatCentralNetworkHelper helper = new ASAStaticNatCentralNetworkHelper(this, policy, natBase);
                    bool bRes = helper.CheckOverlap();
                    if (bRes == true)
                    {
                        return helper.ApplyCentralNatByRuleSet(package);
                    }
                }
            }

            return new List<PolicyOrg>();
        }

        public List<PolicyOrg> ApplyTraditionalNat(string package, PolicyOrg policy, NATTuningBase natBase)
        {
            // Unlike the central path, "ippool" is accepted here too; "interface" and "both" rules
            // still yield an empty list.
            if (this.MappedType == "ip" || this.MappedType == "ippool") {
                bool isHost = IsHostType(natBase, this.RealAddr);
                if (isHost) {
                    // Host to Host, Host to Network
                    ASAStaticNatHostHelper helper = new ASAStaticNatHostHelper(this, policy, natBase);
                    bool bRes = helper.CheckOverlap();
                    if (bRes == true)
                    {
                        return helper.ApplyStaticNatByRuleSet(package);
                    }
                } else {
                    // Network to Host, Network to Network
                    ASAStaticNatNetworkHelper helper = new ASAStaticNatNetworkHelper(this, policy, natBase);
                    bool bRes = helper.CheckOverlap();
                    if (bRes == true)
                    {
                        return helper.ApplyStaticNatByRuleSet(package);
                    }
                }
            }

            return new List<PolicyOrg>();
        }

        public bool IsHostType(NATTuningBase natBase, string RealAddr) {
            List<string> realAddrList = natBase._FWAddressCollections.GetRangeFormatAddress(RealAddr);

            if (realAddrList.Count == 1) {
                string range = realAddrList[0];
                string[] sArray = range.Split('-');
                if (sArray.Length == 2 && sArray[0] == sArray[1]) {
                    return true;
                }
            }

            return false;
        }

        public VIP GenerateCentralVIP(NATTuningBase natBase)
        {
            try
            {
                VIP vip = new VIP();

                List<string> realAddrList = natBase._FWAddressCollections.GetRangeFormatAddress(RealAddr);
                if (realAddrList.Count == 1) {
                    string range = realAddrList[0];
                    string[] sArray = range.Split('-');
                    if (sArray.Length == 2 && sArray[0] == sArray[1]) {
                        vip.MappedIPStart = sArray[0];
                    }
                }
                // ExtIPStart and ExtIPEnd are set, both to MappedAddr, only when MappedAddr is a
                // literal address rather than an object name; MappedIPStart above is set only for
                // a single-host RealAddr.
                if (TuningUtil.IsIPAddress(this.MappedAddr)) {
                    vip.ExtIPStart = this.MappedAddr;
                    vip.ExtIPEnd = this.MappedAddr;
                }
                vip.Name = "vip-" + this.MappedAddr;
                vip.ExtInterface = "any";
                vip.NatSrcVIP = "enable";

                if (natBase._FWAddressCollections.VIPC.CheckPKConstrain(vip.Name) == true)
                {
                    natBase.InsertNatVIP(vip.Name, vip);
                }
                else
                {
                    vip.Name = "vip-" + this.MappedAddr + "_" + this.RealAddr;
                    natBase.InsertNatVIP(vip.Name, vip);
                }

                return vip;
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + ex.Message);
                throw ex;
            }
        }

        public List<string> GetMappedAddrRange(string strMappedAddr, string strMappedType, NATTuningBase natBase)
        {
            try
            {
                List<string> newAddrList = new List<string>();

                if (strMappedType.Equals("ippool"))
                {
                    return natBase._FWAddressCollections.GetRangeFormatAddress(strMappedAddr);
                }

                if (strMappedType.Equals("ip") || TuningUtil.IsIPAddress(strMappedAddr))
                {
                    if (TuningUtil.IsIPAddress(RealAddr))
                    {
                        string newAddrStr = strMappedAddr + "-" + strMappedAddr;
                        newAddrList.Add(newAddrStr);
                    }
                    else
                    {
                        List<string> AddrList = natBase._FWAddressCollections.GetRangeFormatAddress(RealAddr);

                        uint count = TuningUtil.CountIPRange(AddrList[0]);

                        string maxCount = TuningUtil.Int2IP(UInt32.MaxValue - count + 1);

                        string newAddrStr = TuningUtil.GetIPRange(strMappedAddr, maxCount);
                        newAddrList.Add(newAddrStr);
                    }
                }
                else if (strMappedType.Equals("both") || strMappedType.Equals("interface"))
                {
                    // Reads the MappedIF entry from the ASA interface table on natBase; its subnet
                    // range is added only when both IP and mask are non-empty, so an unknown
                    // interface adds nothing. Any other mapped type returns an empty list.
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

                    // "both" appends the resolved ranges of strMappedAddr after the interface
                    // range.
                    if (strMappedType.Equals("both"))
                    {
                        List<string> listIPAddr = natBase._FWAddressCollections.GetRangeFormatAddress(strMappedAddr);
                        newAddrList.AddRange(listIPAddr);
                    }
                }

                return newAddrList;
            }
            catch (Exception ex)
            {
                // Records the rule's source line and first two comment entries for the error
                // report before logging and rethrowing.
                ConverterManager.Instance.SetExceptionInfo(this.nLineNum,
                                                           this.Comment[0] + " - " + this.Comment[1]);
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + ex.Message);
                throw ex;
            }
        }

        public bool CheckServiceOverlap(string strService, NATTuningBase natBase, bool bReverse)
        {
            try
            {
                // A rule without a protocol matches every service, and a policy service of "ANY"
                // or "ALL" matches every rule, so both return true without resolving any ranges.
                if (string.IsNullOrEmpty(this.Protocol) ||
                    strService.Equals("ANY") ||
                    strService.Equals("ALL"))
                {
                    return true;
                }

                List<ServiceValueRange> SourceServiceValueList = new List<ServiceValueRange>();

                // The rule contributes exactly one range, built from its protocol and the one port
                // side chosen by bReverse.
                ServiceValueRange svList = GetNatService(bReverse);
                SourceServiceValueList.Add(svList);

                List<ServiceValueRange> DestinationServiceValueList = natBase._FWServiceCollections.GetRangeFormatService(strService);

                // A service name that resolves to no ranges counts as no overlap; a positive
                // result from CheckListServiceOverlap counts as overlap.
                if (DestinationServiceValueList.Count > 0)
                {
                    int iRes = TuningUtil.CheckListServiceOverlap(SourceServiceValueList, DestinationServiceValueList);
                    if (iRes > 0)
                    {
                        return true;
                    }
                }

                return false;
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.SetExceptionInfo(this.nLineNum,
                                                           this.Comment[0] + " - " + this.Comment[1]);
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + ex.Message);
                throw ex;
            }
        }
        public bool IsIdentityNat(NATTuningBase natBase) {
            try
            {
                List<string> AddrList = natBase._FWAddressCollections.GetRangeFormatAddress(RealAddr);
                List<string> MappedAddrList = this.GetMappedAddrRange(this.MappedAddr, this.MappedType, natBase);

                // Only the first range of each list is compared, so a multi-range address counts
                // as identity when its first range alone matches. Both lists need an entry;
                // otherwise the indexing throws and the catch logs and rethrows.
                return (AddrList[0] == MappedAddrList[0]);
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.SetExceptionInfo(this.nLineNum,
                                                           this.Comment[0] + " - " + this.Comment[1]);

                ConverterManager.Instance.CurrentLogger.Error("Exception : " + ex.Message);
                throw ex;
            }
        }
        public ServiceValueRange GetNatService(bool bReverse)
        {
            try
            {
                ServiceValueRange sv = new ServiceValueRange();
                sv.strType = this.Protocol;
                sv.strSrcPortRange = "0-65535";
                sv.strDstPortRange = "0-65535";
                // Both sides start as the full port range and only one side is narrowed per call:
                // forward narrows the source range to RealPort, reverse narrows the destination
                // range to MappedPort. Example: RealPort "8080" with bReverse false gives source
                // "8080-8080" and destination "0-65535".
                if (bReverse == false && !string.IsNullOrEmpty(this.RealPort))
                {
                    sv.strSrcPortRange = this.RealPort + "-" + this.RealPort;
                }
                else if (bReverse == true && !string.IsNullOrEmpty(this.MappedPort))
                {
                    sv.strDstPortRange = this.MappedPort + "-" + this.MappedPort;
                }

                return sv;
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.SetExceptionInfo(this.nLineNum,
                                                           this.Comment[0] + " - " + this.Comment[1]);
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + ex.Message);
                throw ex;
            }
        }
    }
}
