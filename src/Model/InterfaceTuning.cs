/*
 * Groups InterfaceMapping lists under string keys; the constructor leaves Interface null until it
 * is assigned.
 */
using System.Collections.Generic;

namespace DalneTec.Model
{
    public class InterfaceTuning
    {
        public InterfaceTuning()
        {
        }
        public Dictionary<string, List<InterfaceMapping>> Interface { get; set; }
    }
}
