/*
 * Carries the first-phase conversion result: product number, version, a VDOM list, and per-key
 * maps of interfaces, phase-2 VPNs, routes and vendor-specific assignments. GetPhysicalInterface
 * and GetLogicalInterface walk the same Interface map and split it by the Type string. Entries
 * whose Type is exactly "physical" go to the first; all others go to the second. Neither method
 * changes Interface, and each builds a new dictionary on every call.
 * CPConvertFirstPhaseOutputObject adds Checkpoint CMA, firewall and policy-package lists.
 */
using System;
using System.Collections.Generic;

namespace DalneTec.Model
{
    public class ConvertFirstPhaseOutputObject
    {
        public int Product { get; set; }
        public string Version { get; set; }
        public Dictionary<string, List<InterfaceMapping>> Interface { get; set; }
        public Dictionary<string, List<VPN>> VPNPhase2 { get; set; }
        public List<string> VdomList { get; set; }
        public Dictionary<string, List<Route>> Route { get; set; }
        public Dictionary<string, JuniperVRAssignment> JuniperVRAssign { get; set; }
        public Dictionary<string, List<LucentPolicyAssignment>> LucentPolicyAssign { get; set; }

        /// <summary>
        /// Returns the physical subset of Interface under the same keys, holding the same
        /// InterfaceMapping instances rather than copies. A key appears only if at least one of its
        /// entries is physical. A null or empty Interface gives an empty dictionary, never null.
        /// </summary>
        public Dictionary<string, List<InterfaceMapping>> GetPhysicalInterface()
        {
            Dictionary<string, List<InterfaceMapping>> physIntf = new Dictionary<string, List<InterfaceMapping>>();
            if (Interface != null && Interface.Count > 0)
            {
                foreach (KeyValuePair<string, List<InterfaceMapping>> kvp in Interface)
                {
                    if (kvp.Value != null && kvp.Value.Count > 0)
                    {
                        foreach (InterfaceMapping inst in kvp.Value)
                        {
                            // The comparison is ordinal and case-sensitive, so a Type of
                            // "Physical" or null fails here and is picked up by
                            // GetLogicalInterface instead.
                            if (inst.Type == "physical")
                            {
                                if (physIntf.ContainsKey(kvp.Key) == false)
                                {
                                    physIntf.Add(kvp.Key, new List<InterfaceMapping>());
                                }
                                physIntf[kvp.Key].Add(inst);
                            }
                        }
                    }
                }
            }
            return physIntf;
        }

        /// <summary>
        /// Turns each non-physical InterfaceMapping into a new VLanLoopback, copying name, alias,
        /// IP, netmask, status, parent interface (from VlanIF), VLAN ID and firewall. Keys whose
        /// entries are all physical are left out. For example, a key holding one physical and two
        /// VLAN entries yields a list of two.
        /// </summary>
        public Dictionary<string, List<VLanLoopback>> GetLogicalInterface()
        {
            Dictionary<string, List<VLanLoopback>> logicIntf = new Dictionary<string, List<VLanLoopback>>();
            if (Interface != null && Interface.Count > 0)
            {
                foreach (KeyValuePair<string, List<InterfaceMapping>> kvp in Interface)
                {
                    if (kvp.Value != null && kvp.Value.Count > 0)
                    {
                        foreach (InterfaceMapping inst in kvp.Value)
                        {
                            if (inst.Type != "physical")
                            {
                                if (logicIntf.ContainsKey(kvp.Key) == false)
                                {
                                    logicIntf.Add(kvp.Key, new List<VLanLoopback>());
                                }
                                VLanLoopback vlb = new VLanLoopback
                                {
                                    Name = inst.OrigName,
                                    Alias = inst.Alias,
                                    IP = inst.IP,
                                    NetMask = inst.Netmask,
                                    Status = inst.Status,
                                    Interface = inst.VlanIF,
                                    VLanID = inst.VlanID,
                                    Firewall = inst.Firewall
                                };
                                logicIntf[kvp.Key].Add(vlb);
                            }
                        }
                    }
                }
            }
            return logicIntf;
        }
    }

    public class CPConvertFirstPhaseOutputObject : ConvertFirstPhaseOutputObject
    {
        public string CMA { get; set; }
        public List<string> Firewall { get; set; }
        public List<CheckPointRuleSetInfo> PolicyPackage { get; set; }
    }
}
