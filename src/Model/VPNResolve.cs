/*
 * Carries a VPN's name, priority and ISAKMP method as three strings.
 */
namespace DalneTec.Model
{
    public class VPNResolve
    {
        public string Name
        {
            get;
            set;
        }
        public string Priority
        {
            get;
            set;
        }
        public string ISAKMPMethod
        {
            get;
            set;
        }
    }
}
