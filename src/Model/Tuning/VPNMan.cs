/*
 * Defines three VPN data holders. The first is a tunnel entry with gateways, algorithms, keys and
 * SPIs, built on BaseVPNObject. The second is an address-pool record that can report whether any
 * of its fields is set, and the third pairs a group name with a phase 2 name. Apart from
 * HasContent, they only hold values.
 */
using System;
using System.ComponentModel;

namespace DalneTec.Model.Tuning
{
    public class VPNMan : BaseVPNObject
    {
        // STATIC PROPERTY
        public string Name
        {
            get;
            set;
        }
        // END OF STATIC PROPERTY     
        // DYNAMIC PROPERTY
        public Boolean RouteBaseP
        {
            get;
            set;
        } 
        
        /// <summary>
        /// DefaultValue is metadata for designers and serializers and assigns nothing, so these
        /// auto-properties start as null.
        /// </summary>
        [DefaultValue("")]
        public string AuthAlgo
        {
            get;
            set;
        }
        [DefaultValue("")]
        public string AuthKey
        {
            get;
            set;
        }
        [DefaultValue("")]
        public string EncryptoAlgo
        {
            get;
            set;
        }
        [DefaultValue("")]
        public string EncryptoKey
        {
            get;
            set;
        }
        [DefaultValue("")]
        public string Interface
        {
            get;
            set;
        }
        [DefaultValue("")]
        public string LocalGateway
        {
            get;
            set;
        }
        [DefaultValue("")]
        public string RemoteGateway
        {
            get;
            set;
        }
        /// <summary>
        /// The SPI numbers are plain ints that start at 0; no range is enforced here.
        /// </summary>
        public int LocalSPI
        {
            get;
            set;
        }
        public int RemoteSPI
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
    public class VPN_VPDN
    {
        public bool HasContent()
        {
            return !String.IsNullOrEmpty(Type) || !String.IsNullOrEmpty(IPStart) || !String.IsNullOrEmpty(IPEnd)
                || !String.IsNullOrEmpty(Status) || !String.IsNullOrEmpty(UserGrp) ;
        }
        [DefaultValue("")]
        public string Type
        {
            get;
            set;
        }
        [DefaultValue("")]
        public string IPStart
        {
            get;
            set;
        }
        [DefaultValue("")]
        public string IPEnd
        {
            get;
            set;
        }
        [DefaultValue("")]
        public string Status
        {
            get;
            set;
        }
        [DefaultValue("")]
        public string UserGrp
        {
            get;
            set;
        }
    }
    public class VPN_FORTICLIENT
    {
        /// <summary>
        /// Both fields are plain strings; no link to the named group or phase 2 entry is kept or
        /// checked here.
        /// </summary>
        [DefaultValue("")]
        public string GroupName
        {
            get;
            set;
        }
        [DefaultValue("")]
        public string Phase2Name
        {
            get;
            set;
        }
    }
}
