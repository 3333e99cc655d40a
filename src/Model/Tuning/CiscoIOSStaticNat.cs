/*
 * Models one static NAT entry read from an IOS configuration and turns it into firewall objects.
 * ApplyNatToPolicy picks one of four helpers by Type (source or destination) and LocalType (ip or
 * network). It returns that helper's rule set only when the helper reports an overlap with the
 * policy, and an empty list otherwise. GenerateStaticNatVIP builds a VIP whose external side is
 * the global address for source NAT and the local address for destination NAT. GenerateAddressIP
 * builds a host or subnet address object from the local address. Both register their object on the
 * given NATTuningBase and return its name, or an empty string when they create nothing.
 */
using System;
using System.Collections.Generic;
using DalneTec.Model;
using DalneTec.Model.Tuning;
using DalneTec.Utils;

namespace DalneTec.Model.Tuning
{
    /// <summary>
    /// All fields are plain strings that the methods below compare against the literals "source",
    /// "destination", "ip", "network", "tcp" and "udp".
    /// </summary>
    [Serializable]
    public class CiscoIOSStaticNat : IOSNAT
    {
        /// <summary>
        /// zone
        /// </summary>
        public List<string> Zone { get; set; }

        /// <summary>
        /// type: source destination
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// LocalType: ip network
        /// </summary>
        public string LocalType { get; set; }

        /// <summary>
        /// LocalAddr
        /// </summary>
        public string LocalAddr { get; set; }

        /// <summary>
        /// GlobalType: ip network
        /// </summary>
        public string GlobalType { get; set; }
    
        /// <summary>
        /// GlobalAddr
        /// </summary>
        public string GlobalAddr { get; set; }
    
        /// <summary>
        /// protocol
        /// </summary>
        public string Protocol { get; set; }
    
        /// <summary>
        /// LocalPort
        /// </summary>
        public string LocalPort { get; set; }
    
        /// <summary>
        /// GlobalPort
        /// </summary>
        public string GlobalPort { get; set; }

        /// <summary>
        /// Netmask
        /// </summary>
        public string Netmask { get; set; }

        /// <summary>
        /// Comment
        /// </summary>
        public string Comment { get; set; }

        /// <summary>
        /// Apply NAT To Policy
        /// </summary>
        public override List<PolicyOrg> ApplyNatToPolicy(string package, PolicyOrg policy, NATTuningBase natBase)
        {
            try
            {
                List<PolicyOrg> polyIOSStatic = new List<PolicyOrg>();
                // A denied or disabled policy gets no NAT rules, so the result is an empty list
                // and the policy itself is not included.
                if (policy.strAction.Equals("deny") || policy.strStatus.Equals("disable")) //ignore drop DenyPolicy && disable policy
                {
                    return polyIOSStatic;
                }

                // Type or LocalType values other than these literals fall through to the empty
                // list at the end, and GlobalType is not consulted here.
                if (this.Type == "source")
                {
                    if (this.LocalType == "ip")
                    {
                        IOSStaticNatSourceHostHelper srcHelper = new IOSStaticNatSourceHostHelper(this, policy, natBase);
                        // CheckOverlap gates ApplyStaticNatByRuleSet, and when it is false the
                        // branch falls through to the empty result without trying any other
                        // helper.
                        if (srcHelper.CheckOverlap())
                        {
                            return srcHelper.ApplyStaticNatByRuleSet(package);
                        }

                    }
                    else if (this.LocalType == "network")
                    {
                        IOSStaticNatSourceNetworkHelper srcHelper = new IOSStaticNatSourceNetworkHelper(this, policy, natBase);
                        if (srcHelper.CheckOverlap())
                        {
                            return srcHelper.ApplyStaticNatByRuleSet(package);
                        }
                    }
                }
                else if (this.Type == "destination")
                {
                    if (this.LocalType == "ip")
                    {
                        IOSStaticNatDestinationHostHelper dstHelper = new IOSStaticNatDestinationHostHelper(this, policy, natBase);
                        if (dstHelper.CheckOverlap())
                        {
                            return dstHelper.ApplyStaticNatByRuleSet(package);
                        }
                    }
                    else if (this.LocalType == "network")
                    {
                        IOSStaticNatDestinationNetworkHelper dstHelper = new IOSStaticNatDestinationNetworkHelper(this, policy, natBase);
                        if (dstHelper.CheckOverlap())
                        {
                            return dstHelper.ApplyStaticNatByRuleSet(package);
                        }
                    }
                }
                return polyIOSStatic;
            }
            catch (Exception e)
            {
                // Only the message is logged before the exception is passed on to the caller.
                ConverterManager.Instance.CurrentLogger.Error("Exception: " + e.Message);
                throw e;
            }

        }

        /// <summary>
        /// Generate Static Nat VIP
        /// </summary>
        public string GenerateStaticNatVIP(NATTuningBase natBase)
        {
            // An identity mapping, where the local and global addresses are equal, creates no VIP,
            // and the empty name tells the caller so.
            if (this.LocalAddr.Equals(this.GlobalAddr))
            {
                return "";
            }
            string extAddr = "", extPort = "", mappedAddr = "", mappedPort = "", intf = "";

            // Source NAT exposes the global address and port and maps them to the local ones,
            // while destination NAT does the reverse. The external interface is "any" in both
            // cases.
            if (Type.Equals("source"))
            {
                // external(interface: fix any)
                extAddr = this.GlobalAddr;
                extPort = this.GlobalPort;

                // mappedip
                mappedAddr = this.LocalAddr;
                mappedPort = this.LocalPort;

                // extINterface
                intf = "any";
            }
            else if (Type.Equals("destination"))
            {
                // external(interface: fix any)
                extAddr = this.LocalAddr;
                extPort = this.LocalPort;

                // mappedip
                mappedAddr = this.GlobalAddr;
                mappedPort = this.GlobalPort;

                // extINterface
                intf = "any";
            }
            string comp = "";
            if (LocalType.Equals("ip") && GlobalType.Equals("ip"))
            {
                comp = extAddr + "-" + extAddr;
            }
            else if (LocalType.Equals("network") && GlobalType.Equals("network"))
            {
                comp = TuningUtil.GetIPRange(extAddr, Netmask);
            }
            string[] IPRange = comp.Split(new char[] { '-' });
            VIP convertVIP = new VIP();
            if (IPRange[0].Equals(IPRange[1]))
            {
                if (String.IsNullOrEmpty(Protocol))
                {
                    convertVIP.Name = "vip-" + IPRange[0];
                }
                else
                {
                    convertVIP.Name = "vip-" + IPRange[0] + "_" + extPort;
                }
            }
            else
            {
                if (String.IsNullOrEmpty(Protocol))
                {
                    convertVIP.Name = "vip-" + IPRange[0] + "_" + IPRange[1];
                }
                else
                {
                    convertVIP.Name = "vip-" + IPRange[0] + "_" + IPRange[1] + "_" + extPort;
                }
            }
            convertVIP.ExtIPStart = IPRange[0];
            convertVIP.ExtIPEnd = IPRange[1];
            convertVIP.ExtInterface = intf;
            // MappedIPStart is set only when the mapped address parses as an IP address.
            if (TuningUtil.IsIPAddress(mappedAddr))
            {
                convertVIP.MappedIPStart = mappedAddr;
            }
            if (!String.IsNullOrEmpty(Protocol) && (Protocol.Equals("tcp") || Protocol.Equals("udp")))
            {
                convertVIP.PortForward = "enable";
                convertVIP.ExtPortStart = extPort;
                convertVIP.ExtPortEnd = extPort;
                convertVIP.MappedPortStart = mappedPort;
                convertVIP.MappedPortEnd = mappedPort;
            }
            // The VIP is registered on natBase under its generated name, and the same name is
            // returned to the caller.
            natBase.InsertNatVIP(convertVIP.Name, convertVIP);
            return convertVIP.Name;
        }

        /// <summary>
        /// Generate Address IP Address Object
        /// </summary>
        public string GenerateAddressIP(NATTuningBase natBase)
        {
            if (this.LocalType.Equals("ip") && this.GlobalType.Equals("ip"))
            {
                if (!string.IsNullOrEmpty(this.LocalAddr) && TuningUtil.IsIPAddress(this.LocalAddr))
                {
                    Address convertAddress = new Address();
                    convertAddress.Name = "h-" + this.LocalAddr;
                    convertAddress.IP = this.LocalAddr;
                    convertAddress.Netmask = "255.255.255.255";
                    natBase.InsertNatAddressIP(convertAddress.Name, convertAddress);
                    return convertAddress.Name;
                }
            }
            else if (LocalType.Equals("network") && GlobalType.Equals("network"))
            {
                if (!string.IsNullOrEmpty(LocalAddr) && TuningUtil.IsIPAddress(LocalAddr))
                {
                    Address convertAddress = new Address();
                    int maskLen = TuningUtil.MaskToLen(Netmask);
                    convertAddress.Name = "n-" + LocalAddr + "_" + Convert.ToString(maskLen);
                    convertAddress.IP = this.LocalAddr;
                    convertAddress.Netmask = Netmask;
                    natBase.InsertNatAddressIP(convertAddress.Name, convertAddress);
                    return convertAddress.Name;
                }
            }
            return "";
        }
    }
}
