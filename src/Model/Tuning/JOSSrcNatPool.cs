/*
 * Holds one Junos source NAT pool's settings as plain properties, with no logic attached;
 * NATTuningJunOS keeps pools in a dictionary of dictionaries. Ports are kept as strings, and
 * OverloadingFactor is the only numeric field, starting at zero.
 */
using System.Collections.Generic;
using DalneTec.Utils;

namespace DalneTec.Model.Tuning
{
    /// <summary>
    /// Junos Src Nat pool
    /// </summary>
    public class JOSSrcNatPool
    {
        public string Name { get; set; }
        
        public string AddrType { get; set; }
        
        public List<string> Network { get; set; }
        
        public string FromIP { get; set; }

        public string ToIP { get; set; }

        public string Description { get; set; }

        public string HostAddressBase { get; set; }

        public string OverflowPool { get; set; }

        public string PortTranslation { get; set; }

        public int OverloadingFactor { get; set; }

        public string LowerPort { get; set; }

        public string UpperPort { get; set; }

        public string RoutingInstance { get; set; }
    }//end jUNOSSrcNatPool
}
