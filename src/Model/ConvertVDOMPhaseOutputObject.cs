/*
 * Defines small result holders: the VDOM list from the VDOM phase, a Juniper variant adding
 * version and last-change text, IPS conversion statistics, and Snort IP and port variable maps
 * keyed by name.
 */
using System;
using System.Collections.Generic;

namespace DalneTec.Model
{
    public class ConvertVDOMPhaseOutputObject
    {
        public List<string> VDOMs { get; set; }
    }

    public class JuniperConvertVDOMPhaseOutputObject : ConvertVDOMPhaseOutputObject
    {
        public string Version { get; set; }
        public string LastChangedInfo { get; set; }
    }

    public class ConvertIPSResult
    {
        public List<IPSConvStat> ConvStat { get; set; }
    }

    public class SnortVarDefinition
    {
        public Dictionary<string, string> IPVar { get; set; }
        public Dictionary<string, string> PortVar { get; set; }
    }
}
