/*
 * Holds one Junos destination NAT pool as plain strings; JunosDestinationNat.GenerateVIPFromNAT
 * reads its FromIP, ToIP, ToType and Port to build a VIP's mapped address and port.
 */
using DalneTec.Utils;

namespace DalneTec.Model.Tuning
{
    /// <summary>
    /// Junos Dst Nat pool
    /// </summary>
    public class JOSDstNatPool
    {
        public string Name { get; set; }

        public string FromIP { get; set; }

        public string ToIP { get; set; }

        public string ToType { get; set; }

        public string Port { get; set; }

        public string Description { get; set; }

        public string RoutingInstance { get; set; }

    }//end jUNOSDstNatPool
}
