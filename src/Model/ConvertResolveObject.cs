/*
 * Gathers the choices made for the resolve step: per-key route, interface, phase-2 VPN and Lucent
 * policy resolutions, the Cisco context data, the selected VDOMs and the current one. Both classes
 * are internal to the assembly. CPConvertResolveObject adds the selected Checkpoint policy
 * packages and firewalls.
 */
using System;
using System.Collections.Generic;

namespace DalneTec.Model
{
    class ConvertResolveObject
    {
        public ConvertResolveObject()
        {
        }
        public int Product { get; set; }
        public string Version { get; set; }
        public Dictionary<string, List<RouteResolve>> Route { get; set; }
        public Dictionary<string, List<InterfaceResolve>> Interface { get; set; }
        public Dictionary<string, List<VPNResolve>> VPNPhase2 { get; set; }
        public Dictionary<string, List<LucentPolicyResolve>> LucentPolicyResolve { get; set; }
        public string AdminContext { get; set; }
        public Dictionary<string, CiscoSecurityContextInfo> SecurityContext { get; set; }
        public Dictionary<string, CiscoContextInterface> ContextInterface { get; set; }
        public List<string> SelectedVdom { get; set; }
        public string CurrVdom { get; set; }

    }
    class CPConvertResolveObject : ConvertResolveObject
    {
        public List<string> SelectedPolicyPackage { get; set; }
        public List<string> SelectedFirewall { get; set; }
    }
}
