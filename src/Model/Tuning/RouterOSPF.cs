/*
 * Data holders for OSPF router settings: router-level flags and timer strings, plus lists of
 * passive interfaces, distribute lists, areas, per-interface entries and redistribution entries.
 * The lists stay null until assigned.
 */
#region

using System.Collections.Generic;
using System.ComponentModel;

#endregion

namespace DalneTec.Model.Tuning
{
    public class RouterOSPF
    {
        [DefaultValue(false)]
        public bool BFD;
        [DefaultValue("")]
        public string RouterId;
        [DefaultValue("")]
        public string SpfTimerDelay;
        [DefaultValue("")]
        public string SpfTimerHold;
        [DefaultValue("")]
        public string DefaultMetric;
        [DefaultValue("")]
        public string DefaultInfoOrig;
        [DefaultValue("")]
        public string DefaultInfoMetric;
        [DefaultValue("")]
        public string DefaultInfoMetricType;
        [DefaultValue("")]
        public string DistanceExt;
        /// <summary>
        /// The one integer field, defaulting to 0 rather than the empty string.
        /// </summary>
        [DefaultValue(0)]
        public int AutoCostRefBandwidth;
        [DefaultValue("")]
        public List<string> PassiveIntf;
        public List<string> DistributeList;
        public List<RouterArea> Area;
        public List<OSPFInterface> OSPFIntf;
        /// <summary>
        /// Reuses the BGP_Redistribute entry type defined with RouterBGP.
        /// </summary>
        public List<BGP_Redistribute> Redistribute;


    }

    public class RouterArea
    {
        [DefaultValue("")]
        public string AreaIP;
        [DefaultValue("")]
        public string Auth;
    }

    public class OSPFInterface
    {
        [DefaultValue("")]
        public string IntfName;
        [DefaultValue("")]
        public string Auth;
        [DefaultValue("")]
        public string AuthId;
        [DefaultValue("")]
        public string AuthKey;
        [DefaultValue("")]
        public string NetworkType;
        [DefaultValue("")]
        public string Cost;
        [DefaultValue("")]
        public string HelloIntv;
        /// <summary>
        /// Here BFD is a per-interface string, unlike the router-level bool BFD.
        /// </summary>
        [DefaultValue("")]
        public string BFD;
        /// <summary>
        /// The only bool of an interface entry, defaulting to false.
        /// </summary>
        [DefaultValue(false)]
        public bool KeyEncrypted;
    }
}
