/*
 * Holds one interface's name, mapped name and IP, with no logic attached.
 */
using DalneTec.Utils;

namespace DalneTec.Model.Tuning
{
    public class JOSNatIF
    {
        public string Name { get; set; }

        public string MappedName { get; set; }

        public string IP { get; set; }

        public JOSNatIF()
        {
        }
    }//end jUNOSNatIF
}
