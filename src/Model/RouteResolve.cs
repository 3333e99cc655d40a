/*
 * Holds one route as four settable strings: network, netmask, gateway and interface.
 */
namespace DalneTec.Model
{
    public class RouteResolve
    {
        public string Network { get; set; }
        public string Netmask { get; set; }
        public string Gateway { get; set; }
        public string Interface { get; set; }
        public RouteResolve()
        {

        }
    }
}
