/*
 * Holds the phase 2 settings of a VPN tunnel as auto-properties: the phase 1 entry it uses, source
 * and destination selectors, key life, PFS and replay options, and proposals. It has no logic
 * beyond two overrides of BaseFWObject members. VPNPhase2Collection updates its Phase1 link and
 * its policy references.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace DalneTec.Model.Tuning
{
    public class VPNPh2 : BaseVPNObject
    {
        // STATIC PROPERTY
        public string Name
        {
            get;
            set;
        }
        // END OF STATIC PROPERTY     
        // DYNAMIC PROPERTY
        [DefaultValue("")]
        public string OrigName
        {
            get;

            set;
        }
        public Boolean RouteBase
        {
            get;
            set;
        }
        public Boolean AddRoute
        {
            get;
            set;
        }
        public Boolean AutoNegotiate
        {
            get;
            set;
        }
        public Boolean DHCP
        {
            get;
            set;
        }
        /// <summary>
        /// A single group number here, while VPNPh1.DHGroup is a list.
        /// </summary>
        public int DHGroup
        {
            get;
            set;
        }
        /// <summary>
        /// Each selector side is spread over separate fields: an address type, a name, a start and
        /// end address, a subnet and a port. This class does not check that these fields agree with
        /// each other.
        /// </summary>
        [DefaultValue("")]
        public string DstAddrType
        {
            get;
            set;
        }
        [DefaultValue("")]
        public string DstEndIP
        {
            get;
            set;
        }
        [DefaultValue("")]
        public string DstName
        {
            get;
            set;
        }
        public int DstPort
        {
            get;
            set;
        }
        [DefaultValue("")]
        public string DstStartIP
        {
            get;
            set;
        }
        [DefaultValue("")]
        public string DstSubnet
        {
            get;
            set;
        }
        [DefaultValue("")]
        public string Mode
        {
            get;
            set;
        }
        public Boolean Keepalive
        {
            get;
            set;
        }
        /// <summary>
        /// Key life is kept as a type string plus separate kilobyte and second counts, both
        /// starting at 0.
        /// </summary>
        [DefaultValue("")]
        public string KeylifeType
        {
            get;
            set;
        }
        public int KeylifeKbs
        {
            get;
            set;
        }
        public int KeylifeSeconds
        {
            get;
            set;
        }
        public Boolean PFS
        {
            get;
            set;
        }
        /// <summary>
        /// Holds the key of the phase 1 entry; VPNPhase2Collection.UpdateForMemberPKEdit rewrites
        /// it when that key is renamed, matching it exactly.
        /// </summary>
        [DefaultValue("")]
        public string Phase1
        {
            get;
            set;
        }
        /// <summary>
        /// Null until assigned, like the phase 1 proposal list.
        /// </summary>
        public List<string> Proposal
        {
            get;
            set;
        }
        /// <summary>
        /// Protocol and the port fields are ints whose value is 0 when unset.
        /// </summary>
        public int Protocol
        {
            get;
            set;
        }

        public Boolean Replay
        {
            get;
            set;
        }

        [DefaultValue("")]
        public string RouteOverlap
        {
            get;
            set;
        }
        [DefaultValue("")]
        public string MatchType
        {
            get;
            set;
        }
        public Boolean SingleSource
        {
            get;
            set;
        }
        [DefaultValue("")]
        public string SrcAddrType
        {
            get;
            set;
        }
        [DefaultValue("")]
        public string SrcEndIP
        {
            get;
            set;
        }
        [DefaultValue("")]
        public string SrcName
        {
            get;
            set;
        }
        public int SrcPort
        {
            get;
            set;
        }
        public string SrcStartIP
        {
            get;
            set;
        }
        [DefaultValue("")]
        public string SrcSubnet
        {
            get;
            set;
        }
        // END OF DYNAMIC PROPERTY
        public override string GetToolTipString()
        {
            string content = "";
            return content;
        }
        public override void LogCleanup()
        {

        }
    }
}
