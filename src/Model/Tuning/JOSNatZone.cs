/*
 * Holds a zone name and two lists of interface names, original and mapped; the constructor leaves
 * both lists null.
 */
using System.Collections.Generic;
using DalneTec.Utils;

namespace DalneTec.Model.Tuning
{
    public class JOSNatZone
    {
        public string Name { get; set; }

        public List<string> listMappedIF { get; set; }

        public List<string> listOrigIF { get; set; }

        public JOSNatZone()
        {
        }
    }

}
