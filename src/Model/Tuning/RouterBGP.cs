/*
 * Plain data holders for BGP router settings: global timers and router id, redistribution entries
 * and per-neighbor options. Most values are strings, and [DefaultValue] records the empty string
 * or false as each field's default for components that read that attribute. The list fields have
 * no default and stay null until assigned. BGP_Redistribute is also reused by RouterOSPF.
 */
#region

using System.Collections.Generic;
using System.ComponentModel;

#endregion

namespace DalneTec.Model.Tuning
{
    public class RouterBGP
    {
        [DefaultValue("")]
        public string GracefulRestartTime;
        [DefaultValue("")]
        public string GracefulStalePathTime;
        [DefaultValue("")]
        public string RouteId;
        public List<BGP_Redistribute> Redistribute;
        public List<BGP_Redistribute> Redistribute6;
        public List<BGP_Neighbor> Neighbor;

    }

    /// <summary>
    /// One redistribution entry: a type, its status string and an optional route-map name.
    /// </summary>
    public class BGP_Redistribute
    {
        [DefaultValue("")]
        public string Type;
        [DefaultValue("")]
        public string Status;
        [DefaultValue("")]
        public string RouteMap;
    }

    public class BGP_Neighbor
    {
        [DefaultValue("")]
        public string IP;
        [DefaultValue("")]
        public string RemoteAs;
        [DefaultValue("")]
        public string AdbInterval;
        [DefaultValue("")]
        public string Password;
        [DefaultValue("")]
        public string UpdateSrc;
        [DefaultValue("")]
        public string DefaultOrigRoutePolicy;
        [DefaultValue("")]
        public string DefaultOrigRoutePolicy6;
        [DefaultValue("")]
        public string RouteMapOut;
        [DefaultValue("")]
        public string RouteMapIn;
        [DefaultValue("")]
        public string RouteMap6Out;
        [DefaultValue("")]
        public string RouteMap6In;
        [DefaultValue("")]
        public string SoftReconfig;
        [DefaultValue("")]
        public string Description;
        /// <summary>
        /// BFD, Shutdown and PasswordEncrypted are the only bool fields of a neighbor and default
        /// to false.
        /// </summary>
        [DefaultValue(false)]
        public bool BFD;
        [DefaultValue(false)]
        public bool Shutdown;
        [DefaultValue(false)]
        public bool PasswordEncrypted;
    }
}
