using System;
using System.Collections.Generic;


namespace DalneTec.Model.Tuning
{
    #region Source Nat Struct
    /// <summary>
    /// struct for nat interface
    /// </summary>
    public class PANatIntf
    {
        /// <summary>
        /// Plain data holder with no initialisers, so unset properties stay null.
        /// </summary>
        public string OrigName { get; set; }
        public string MappedName { get; set; }
        public string IP { get; set; }     //for ipv4
        public string Netmask { get; set; }//for ipv4
        public string Zone { get; set; }
        public string Type { get; set; }
    }

    /// <summary>
    /// struct for nat zone
    /// </summary>
    public class PANatZone
    {
        public string Name { get; set; }
        /// <summary>
        /// Both lists start null and must be assigned before use.
        /// </summary>
        public List<string> MappedIntf { get; set; }
        public List<string> OrigIntf { get; set; }
    }
    #endregion

}
