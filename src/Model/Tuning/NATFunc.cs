/*
 * SOSMIP holds one mapped-IP NAT entry, tests whether a policy overlaps it, and rewrites that
 * policy into source NAT form. CheckSrcNatOverlap requires both an interface match and a source
 * address match. The interface match expands zones recursively into member interfaces and
 * translates names through the per-virtual-system interface map. MergeInterface and MergeSrcAddr
 * then rewrite the policy and register address objects and IP pools in the NATTuningBase. Every
 * method that reads the maps needs natBase to be a NATTuningSOS with an entry for VirtualSystem,
 * or the lookup throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DalneTec.Model.Tuning
{
    /// <summary>
    /// ExtIP and MappedIP are used as "start-end" range strings: GenerateIPPool splits ExtIP on
    /// '-', and MappedIP is compared against range-format address entries.
    /// </summary>
    public class SOSMIP : BaseNAT
    {
        public String Name;
        public String VirtualSystem;
        public String ExtInterface;
        public String MappedInterface;
        public String ExtIP;
        public String MappedIP;

        public String PortForwarding;
        public String ExtPort;
        public String MappedPort;

        /// <summary>
        /// Chooses the source NAT form in MergeSrcAddr: when true the policy is marked as
        /// interface-based; when false an IP pool built from ExtIP is created and attached.
        /// </summary>
        public bool Referenced;

        /// <summary>
        /// Returns true only when both checks pass; the source address check is skipped when the
        /// destination interfaces do not overlap. Exceptions are logged and rethrown.
        /// </summary>
        public bool CheckSrcNatOverlap( PolicyOrg policy, NATTuningBase natBase)
        {
            try
            {
                bool bRet = CheckIntfOverlap(policy.listDstIntf, natBase);
                if (bRet)
                {
                    bool bRet2 = CheckSrcAddrOverlap(policy.listSrcAddr, natBase);
                    if (bRet2)
                    {
                        return true;
                    }
                }
                return false;
            }
            catch (Exception exc)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception: " + exc.Message);
                throw exc;
            }
        }

        /// <summary>
        /// Returns true when the translated ExtInterface appears among the policy's interfaces
        /// after zones are flattened and names are mapped.
        /// </summary>
        public bool CheckIntfOverlap(List<string> listIntf, NATTuningBase natBase)
        {
            List<string> listIntfMap = FlatAndMapInterface(listIntf, natBase);
            // An empty or fully empty zone expansion cannot overlap, so no map lookup is done.
            if (listIntfMap.Count == 0)
                return false;

            // The cast yields null for any other NATTuningBase subtype, and a missing
            // VirtualSystem key throws KeyNotFoundException.
            Dictionary<string, SOSNatIF> SOSNatIF = (natBase as NATTuningSOS).SOSNatIF[this.VirtualSystem];
            string strIntf = SOSNatIF.ContainsKey(this.ExtInterface) ? SOSNatIF[this.ExtInterface].MappedName 
                         : this.ExtInterface;
            bool bRet = listIntfMap.Contains(strIntf);
            return bRet;
        }

        /// <summary>
        /// Recursively replaces zone names with their member interfaces and maps each interface
        /// through SOSNatIF, keeping unmapped names as they are. Example: zone z1 with members
        /// port1 and z2, z2 with member port2, port1 mapped to wan1, gives [wan1, port2].
        /// Duplicates are kept.
        /// </summary>
        public List<string> FlatAndMapInterface(List<string> listIntf, NATTuningBase natBase)
        {
            Dictionary<String, SOSNatZone> SOSNatZone = (natBase as NATTuningSOS).SOSNatZone[this.VirtualSystem];
            Dictionary<String, SOSNatIF> SOSNatIF = (natBase as NATTuningSOS).SOSNatIF[this.VirtualSystem];
            List<string> listIntfNew = new List<string>();

            foreach (string strIntf in listIntf)
            {
                // Zones are checked before interfaces; a zone whose MemberList is null is treated
                // as a plain interface name.
                if (SOSNatZone.ContainsKey(strIntf) && SOSNatZone[strIntf].MemberList != null)
                {
                    List<string> listIntfRet = FlatAndMapInterface(SOSNatZone[strIntf].MemberList, natBase);
                    listIntfNew.AddRange(listIntfRet);
                }
                else
                {
                    string strIntf2 = SOSNatIF.ContainsKey(strIntf) ? SOSNatIF[strIntf].MappedName
                        : strIntf;
                    listIntfNew.Add(strIntf2);
                }
            }

            return listIntfNew;
        }

        public bool CheckSrcAddrOverlap(List<string> listSrcAddr, NATTuningBase natBase)
        {
            try
            {
                List<string> listMappedIP = new List<string>();
                listMappedIP.Add(this.MappedIP);
                // An "all" source covers every address, so it is reported as overlapping here;
                // MergeSrcAddr handles "all" separately.
                if (listSrcAddr.Contains("all"))
                    return true;

                foreach (string strAddrName in listSrcAddr)
                {
                    // Each name resolves to a list of range strings in the same start-end form
                    // that GenerateAddressFromRange splits.
                    List<string> curDst = natBase._FWAddressCollections.GetRangeFormatAddress(strAddrName);

                    // The final argument is passed through unchanged; any positive overlap count
                    // for one address is enough to report overlap.
                    bool bRet = Utils.TuningUtil.CheckListRangeOverlap(curDst, listMappedIP, true) > 0;
                    if (bRet)
                    {
                        return true;
                    }
                }

                return false;
            }
            catch (Exception exc)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception: " + exc.Message);
                throw exc;
            }
        }

        /// <summary>
        /// Drops all existing destination interfaces and leaves exactly one: ExtInterface
        /// translated through SOSNatIF, or unchanged when it has no mapping.
        /// </summary>
        public void MergeInterface(PolicyOrg natpolicy, NATTuningBase natBase)
        {
            natpolicy.listDstIntf.Clear();

            Dictionary<string, SOSNatIF> SOSNatIF = (natBase as NATTuningSOS).SOSNatIF[this.VirtualSystem];
            string strIntfNew = SOSNatIF.ContainsKey(this.ExtInterface) ? SOSNatIF[this.ExtInterface].MappedName
                 : this.ExtInterface;

            natpolicy.listDstIntf.Add(strIntfNew);
        }

        /// <summary>
        /// Rewrites the policy's source addresses so only the parts covered by MappedIP remain, and
        /// sets the NAT type for each match. When the source is "all", it is replaced by one
        /// address generated from MappedIP. Otherwise each address is either kept by name, replaced
        /// by generated addresses for its overlapping pieces, or dropped when nothing overlaps.
        /// </summary>
        public void MergeSrcAddr(PolicyOrg natpolicy, NATTuningBase natBase)
        {
            if (natpolicy.listSrcAddr.Contains("all"))
            {
                String strAddrName = this.GenerateAddressFromRange(this.MappedIP, natBase);
                natpolicy.listSrcAddr.Clear();
                natpolicy.listSrcAddr.Add(strAddrName);

                if (this.Referenced)
                {
                    natpolicy.UpdateNATType(true, false, SNATType.Interface);
                }
                else
                {
                    natpolicy.UpdateNATType(true, false, SNATType.IPPool);
                    String strPoolName = this.GenerateIPPool(natBase, true);
                    if (natpolicy.listPoolName == null)
                        natpolicy.listPoolName = new List<string>();
                    natpolicy.listPoolName.Add(strPoolName);
                }
                return;
            }

            List<string> newList = new List<string>();
            List<string> listMappedIP = new List<string>();
            listMappedIP.Add(this.MappedIP);
            foreach (String strAddrName in natpolicy.listSrcAddr)
            {
                List<string> requiredList = natBase._FWAddressCollections.GetRangeFormatAddress(strAddrName);

                if (requiredList.Count == 1 && requiredList[0] == this.MappedIP)
                {
                    newList.Add(strAddrName);
                    if (this.Referenced)
                    {
                        natpolicy.UpdateNATType(true, false, SNATType.Interface);
                    }
                    else
                    {
                        natpolicy.UpdateNATType(true, false, SNATType.IPPool);
                        String strPoolName = this.GenerateIPPool(natBase, true);
                        if (natpolicy.listPoolName == null)
                            natpolicy.listPoolName = new List<string>();
                        natpolicy.listPoolName.Add(strPoolName);
                    }
                }
                else
                {
                    var listOverlap = Utils.TuningUtil.GetListRangeOverlap(requiredList, listMappedIP, true);
                    if (listOverlap.Count > 0)
                    {
                        // With Referenced set, the original address name is kept even when it only
                        // partly overlaps MappedIP.
                        if (this.Referenced)
                        {
                            natpolicy.UpdateNATType(true, false, SNATType.Interface);
                            newList.Add(strAddrName);
                        }
                        else
                        {
                            foreach (String strOverAddr in listOverlap)
                            {
                                String strNewAddrName = this.GenerateAddressFromRange(strOverAddr, natBase);
                                newList.Add(strNewAddrName);
                            }
                            natpolicy.UpdateNATType(true, false, SNATType.IPPool);
                            // One-to-one only when the first overlap piece is exactly MappedIP;
                            // any other first piece makes the pool overload.
                            bool bOneToOne = listOverlap[0] == MappedIP;
                            String strPoolName = this.GenerateIPPool(natBase, bOneToOne);
                            if (natpolicy.listPoolName == null)
                                natpolicy.listPoolName = new List<string>();
                            natpolicy.listPoolName.Add(strPoolName);
                        }
                    }
                }

                // foreach still walks the list it started with, because only the field is
                // reassigned. newList is the same object on every pass, so the field ends up
                // holding every kept or generated name. An empty source list leaves the field
                // untouched.
                natpolicy.listSrcAddr = newList;
            }
        }

        /// <summary>
        /// Only renames and resets the policy. Each call takes the next value of natBase.nSeq, so
        /// policies get increasing numeric names in call order.
        /// </summary>
        public void InsertNatPolicy(string package, string strPolicyID, PolicyOrg natpolicy, NATTuningBase natBase)
        {
            try
            {
                int ruleOffset = natBase.nSeq++;
                natpolicy.strName = Convert.ToString(ruleOffset); //preserve the name order
                natpolicy.strOriginal = "nat rule";
                natpolicy.nIndex = 0;
            }
            catch (Exception exc)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception: " + exc.Message);
                throw exc;
            }
        }

        public string GenerateAddressFromRange(string strRange, NATTuningBase natBase)
        {
            string[] ipList = strRange.Split('-');
            if (ipList.Count() != 2)
                return null;

            if (ipList[0] == "0.0.0.0" && ipList[1] == "255.255.255.255")
                return "all";

            if (ipList[0] == ipList[1])
            {
                Address addrIP = new Address();
                addrIP.Name = "h-" + ipList[0];
                addrIP.IP = ipList[0];
                addrIP.Netmask = "255.255.255.255";
                natBase.InsertNatAddressIP(addrIP.Name, addrIP);
                return addrIP.Name;
            }
            else
            {
                AddressRange addrRange = new AddressRange();
                addrRange.Name = "r-" + strRange;
                addrRange.IPStart = ipList[0];
                addrRange.IPEnd = ipList[1];
                natBase.InsertNatAddressRange(addrRange.Name, addrRange);
                return addrRange.Name;
            }
        }

        public string GenerateIPPool(NATTuningBase natBase, bool bOneToOne)
        {
            try
            {
                IPPool ippool = new IPPool();
                string[] ipList = this.ExtIP.Split('-');
                if (ipList[0] == ipList[1])
                {
                    ippool.Name = "ippool-" + ipList[0];
                }
                else
                {
                    ippool.Name = "ippool-" + this.ExtIP;
                }
                ippool.StartIP = ipList[0];
                ippool.EndIP = ipList[1];
                if (bOneToOne)
                {
                    ippool.Type = "one-to-one";
                }
                else
                {
                    ippool.Type = "overload";
                }
                natBase.InsertNatIPPool(ippool.Name, ippool);
                return ippool.Name;
            }
            catch (Exception exc)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception: " + exc.Message);
                throw exc;
            }
        }

        /// <summary>
        /// Returns a new empty list; no extra policies are produced for this entry type.
        /// </summary>
        public override List<PolicyOrg> GetNatGenPolicy(string package, string policyName, NATTuningBase natBase)
        {
            List<PolicyOrg> listNatPolicy = new List<PolicyOrg>();
            return listNatPolicy;
        }

        /// <summary>
        /// Returns a new empty list, so this entry contributes no merge summary rows.
        /// </summary>
        public override List<NATMergeSummary> GetNatMergeSummary(string package, string policyName, NATTuningBase natBase)
        {
            List<NATMergeSummary> listMergeSummary = new List<NATMergeSummary>();
            return listMergeSummary;
        }
    }


    /// <summary>
    /// SWNAT overrides both BaseNAT members with empty results and holds no state of its own.
    /// </summary>
    [Serializable]
    public class SWNAT : BaseNAT
    {
        public override List<PolicyOrg> GetNatGenPolicy(string package, string policyName, NATTuningBase natBase)
        {
            List<PolicyOrg> listNatPolicy = new List<PolicyOrg>();
            return listNatPolicy;
        }

        public override List<NATMergeSummary> GetNatMergeSummary(string package, string policyName, NATTuningBase natBase)
        {
            List<NATMergeSummary> listMergeSummary = new List<NATMergeSummary>();
            return listMergeSummary;
        }
    }
}
