/*
 * Plain holder for one SOS NAT interface: names, IP and netmask.
 */
namespace DalneTec.Model.Tuning
{
    public class SOSNatIF
    {
        public string Name;
        public string MappedName;
        public string IP;
        public string Netmask;

        public SOSNatIF()
        { }
    }

}
