/*
 * Static object NAT handling for central NAT mode, split into a host helper and a network helper
 * that share their setup through ASAStaticNatHelper. Both constructors read the merge depth
 * configured for object static NAT. CheckOverlap returns false for every depth, and
 * ApplyCentralNatByRuleSet hands back the inherited listNatPolicy unchanged. The host helper also
 * has GenerateVIP, which pairs the NAT's mapped range (external side) with its real range
 * (internal side). It can add port forwarding from the rule's first service, registers the VIP in
 * natBase and returns its name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalneTec.Utils;

namespace DalneTec.Model.Tuning
{
    public class ASAStaticNatCentralHostHelper : ASAStaticNatHelper
    {
        public ASAStaticNatCentralHostHelper(CiscoASAStaticNat nat, PolicyOrg policy, NATTuningBase Base)
           : base(nat, policy, Base)
        {
            // CheckOverlap branches on this per-type depth, so it must be set before any check
            // runs.
            this.natMergeDepth = natBase.ASANatMergeDepth[CiscoASANATType.ObjectStaticNat];
        }

        /// <summary>
        /// Returns false on every path: Off returns early, and Name and Content fall through to the
        /// same final false.
        /// </summary>
        public override bool CheckOverlap()
        {
            try
            {
                if (natMergeDepth == NATMergeDepth.Off)
                {
                    return false;
                }
                else if (natMergeDepth == NATMergeDepth.Name || natMergeDepth == NATMergeDepth.Content)
                {
                    //do nothing
                }
                return false;
            }
            catch (Exception ex)
            {
                // Logs only the message text, then rethrows so the caller still sees the failure.
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + ex.Message);
                throw ex;
            }
        }

        public string GenerateVIP()
        {
            try
            {
                string nvip = "";

                // These ranges become the VIP's external addresses, each in "start-end" form.
                List<string> listExtRange = this.natStatic.GetMappedAddrRange(natStatic.MappedAddr,  natStatic.MappedType, this.natBase);
                // The real address's ranges supply the internal (mapped) IP of the VIP.
                List<string> listMapRange = natBase._FWAddressCollections.GetRangeFormatAddress(natStatic.RealAddr);
                // If either side resolves to nothing, no VIP is built or registered and the caller
                // gets an empty name.
                if (listMapRange.Count == 0 || listExtRange.Count == 0)
                {
                    return "";
                }
                // Only the first real range is used, and only its start becomes MappedIPStart.
                string[] twms = listMapRange[0].Split('-');
                // A range that does not split into two parts is only logged; execution continues
                // with the parts that exist.
                if (twms.Length != 2)
                {
                    ConverterManager.Instance.CurrentLogger.Error("Illegal translated destination address " + natStatic.RealAddr + "\r\n");
                }
                // A VIP is built only when the mapped side is a single range; several ranges fall
                // through to nvip, which is still empty.
                if (listExtRange.Count == 1)
                {
                    string strExt = listExtRange[0];
                    string[] twes = strExt.Split('-');
                    if (twes.Length != 2)
                    {
                        ConverterManager.Instance.CurrentLogger.Error("Illegal original destination address " + natStatic.MappedAddr + "\r\n");
                    }
                    VIP vip = new VIP();
                    // The name starts from the external start address, e.g. "vip-A" for a range
                    // "A-B"; port suffixes may be added below.
                    vip.Name = "vip-" + twes[0];
                    vip.ExtIPStart = twes[0];
                    vip.ExtIPEnd = twes[1];
                    // The ASA interface is translated to its mapped name through ASANatIF; an
                    // unknown interface leaves the VIP on "any".
                    if (natBase.ASANatIF.ContainsKey(this.natStatic.MappedIF))
                    {
                        vip.ExtInterface = natBase.ASANatIF[natStatic.MappedIF].MappedName;
                    }
                    else
                    {
                        vip.ExtInterface = "any";
                    }
                    vip.MappedIPStart = twms[0];
                    // Port forwarding is considered only when the rule names specific services
                    // (not "ALL"), and only its first service is examined.
                    if (fwRule.listService.Count > 0 && !fwRule.listService.Contains("ALL"))
                    {
                        List<ServiceValueRange> listSVR = natBase._FWServiceCollections.GetRangeFormatService(fwRule.listService[0]);
                        if (listSVR.Count > 0)
                        {
                            ServiceValueRange svr = listSVR[0];
                            if (svr.strType == "tcp" || svr.strType == "udp")
                            {
                                // A dst port range "443-443" gives external and mapped ports 443
                                // and the name suffix "_443"; "8000-8010" gives "_8000_8010".
                                string[] arrayPort = svr.strDstPortRange.Split('-');
                                if (arrayPort.Length == 2)
                                {
                                    vip.PortForward = "enable";
                                    vip.Protocol = svr.strType;
                                    vip.ExtPortStart = arrayPort[0];
                                    vip.ExtPortEnd = arrayPort[1];
                                    // Mapped ports copy the external ports, so the VIP forwards
                                    // without changing the port.
                                    vip.MappedPortStart = arrayPort[0];
                                    vip.MappedPortEnd = arrayPort[1];
                                    if (arrayPort[0] == arrayPort[1])
                                    {
                                        vip.Name = vip.Name + "_" + vip.ExtPortStart;
                                    }
                                    else
                                    {
                                        vip.Name = vip.Name + "_" + vip.ExtPortStart + "_" + vip.ExtPortEnd;
                                    }
                                }
                            }
                        }
                    }
                    // The VIP is stored in natBase under its name before the name is returned to
                    // the caller.
                    natBase.InsertNatVIP(vip.Name, vip);
                    return vip.Name;
                }
                return nvip;
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + ex.Message);
                throw ex;
            }
        }


        


        /// <summary>
        /// Returns listNatPolicy as it stands; the package argument is not read.
        /// </summary>
        public List<PolicyOrg> ApplyCentralNatByRuleSet(string package)
        {
            try
            {
                return listNatPolicy;
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + ex.Message);
                throw ex;
            }
        }
    }

    /// <summary>
    /// Network-range counterpart of the host helper; it has no GenerateVIP.
    /// </summary>
    public class ASAStaticNatCentralNetworkHelper : ASAStaticNatHelper
    {
        public ASAStaticNatCentralNetworkHelper(CiscoASAStaticNat nat, PolicyOrg policy, NATTuningBase Base)
           : base(nat, policy, Base)
        {
            this.natMergeDepth = natBase.ASANatMergeDepth[CiscoASANATType.ObjectStaticNat];
        }
        /// <summary>
        /// Same behaviour as the host variant: false for Off, Name and Content alike.
        /// </summary>
        public override bool CheckOverlap()
        {
            try
            {
                if (natMergeDepth == NATMergeDepth.Off)
                {
                    return false;
                }
                else if (natMergeDepth == NATMergeDepth.Name || natMergeDepth == NATMergeDepth.Content)
                {
                    //do nothing
                }
                return false;
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Returns the inherited policy list untouched, ignoring package.
        /// </summary>
        public List<PolicyOrg> ApplyCentralNatByRuleSet(string package)
        {
            try
            {
                return listNatPolicy;
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + ex.Message);
                throw ex;
            }
        }
    }
}
