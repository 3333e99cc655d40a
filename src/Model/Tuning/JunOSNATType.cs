/*
 * Three NAT kinds with explicit values 0, 1 and 2.
 */
namespace DalneTec.Model.Tuning
{
    public enum JunOSNATType
    {
        SourceNat = 0,
        DestinationNat = 1,
        StaticNat = 2
    }
}
