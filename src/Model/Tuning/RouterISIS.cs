/*
 * Data holders for IS-IS router settings and per-interface entries. Most values are strings, and
 * Net and ISISIntf are lists left null until assigned. SetOverloadBit is the one bool field.
 */
#region

using System.Collections.Generic;
using System.ComponentModel;

#endregion

namespace DalneTec.Model.Tuning
{
    public class RouterISIS
    {
        [DefaultValue("")]
        public bool SetOverloadBit;
        [DefaultValue("")]
        public string LspRefreshIntv;
        [DefaultValue("")]
        public string MaxLspLifetime;
        [DefaultValue("")]
        public string MetricStyle;
        [DefaultValue("")]
        public string IsType;
        public List<string> Net;
        public List<ISISInterface> ISISIntf;
    }

    public class ISISInterface
    {
        [DefaultValue("")]
        public string Name;
        [DefaultValue("")]
        public string MetricL1;
        [DefaultValue("")]
        public string MetricL2;
        [DefaultValue("")]
        public string NetworkType;
    }
}
