/*
 * Route is a static route entry and RoutePolicy a policy-routing rule, both holding their fields
 * as strings plus a blackhole flag on routes.
 */
namespace DalneTec.Model
{
    public class Route
    {
        public Route()
        {
        }

        /// <summary>
        /// Copies network, netmask, gateway and interface from a RouteResolve and marks the route
        /// as not a blackhole; Distance stays null.
        /// </summary>
        public Route(RouteResolve rr)
        {
            Network = rr.Network;
            NetMask = rr.Netmask;
            Gateway = rr.Gateway;
            Interface = rr.Interface;
            BlackHole = false;
        }

        public string Interface { get; set; }
        public string Network { get; set; }
        public string NetMask { get; set; }
        public string Gateway { get; set; }
        public string Distance { get; set; }
        public bool BlackHole { get; set; }
    }

    public class RoutePolicy
    {
        public string Name { get; set; }
        public string SrcIP { get; set; }
        public string DstIP { get; set; }
        public string SrcPortStart { get; set; }
        public string SrcPortEnd { get; set; }
        public string DstPortStart { get; set; }
        public string DstPortEnd { get; set; }
        public string Protocol { get; set; }
        public string Gateway { get; set; }
        public string InputDevice { get; set; }
        public string OutputDevice { get; set; }
    }
}
