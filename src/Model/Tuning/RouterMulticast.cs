/*
 * Data holders for multicast routing: a global on/off flag and range string, plus per-interface
 * entries kept in a list that stays null until assigned.
 */
#region

using System.Collections.Generic;
using System.ComponentModel;

#endregion

namespace DalneTec.Model.Tuning
{
    public class RouterMulticast
    {
        [DefaultValue(false)]
        public bool MulticastRouting;
        [DefaultValue("")]
        public string SSMRange;
        public List<MulticastInterface> MulticastIntf;
    }

    public class MulticastInterface
    {
        [DefaultValue("")]
        public string Name;
        [DefaultValue("")]
        public string NeighborFilter;
        [DefaultValue("")]
        public string HelloIntv;
        [DefaultValue("")]
        public string AccessGroup;
        [DefaultValue("")]
        public string IGMPVersion;
        /// <summary>
        /// Passive is the only bool of an interface entry and defaults to false; the other fields
        /// default to the empty string.
        /// </summary>
        [DefaultValue(false)]
        public bool Passive;
        [DefaultValue("")]
        public string DrPriority;
        [DefaultValue("")]
        public string Mode;
    }
}
