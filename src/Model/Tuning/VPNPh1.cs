/*
 * Defines the abstract VPN base and the phase 1 tunnel record. BaseVPNObject adds no members to
 * BaseFWObject, but gives phase 1, phase 2 and the tunnel entry a shared base type. VPNPh1 holds
 * the phase 1 settings as auto-properties: identity, gateways, authentication, IKE version and
 * proposals, dead peer detection and mode-config address assignment. Apart from two overrides of
 * BaseFWObject members it has no logic, so the code that reads it decides which fields matter.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace DalneTec.Model.Tuning
{
    public abstract class BaseVPNObject : BaseFWObject
    {

        /// <summary>
        /// Protected, so only derived types construct it; the body is empty and all setup comes
        /// from BaseFWObject.
        /// </summary>
        protected BaseVPNObject()
        {
  
        }
    }
    public class VPNPh1 : BaseVPNObject
    {
        // STATIC PROPERTY
       [DefaultValue("")]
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
       public Boolean AddGatewayRoute
       {
           get;
           set;
       }
       /// <summary>
       /// String properties marked DefaultValue("") still start as null; the attribute only records
       /// the default for tools and serializers and does not set it.
       /// </summary>
       [DefaultValue("")]
       public string AuthMethod
       {
           get;
           set;
       }
       [DefaultValue("")]
       public string AuthUserGroup
       {
           get;
           set;
       }
       [DefaultValue("")]
       public string AuthUser
       {
           get;
           set;
       }
       [DefaultValue("")]
       public string AuthPassword
       {
           get;
           set;
       }
        /// <summary>
        /// Boolean flags start as false and int settings as 0 until something sets them.
        /// </summary>
        public Boolean AutoNegotiate
       {
           get;
           set;
       }
       /// <summary>
       /// Holds a list of group numbers, unlike phase 2, which keeps a single int. The list is not
       /// created here and stays null until assigned.
       /// </summary>
       public List<int> DHGroup
       {
           get;
           set;
       }
       public int Distance
       {
           get;
           set;
       }
       public Boolean DPD
       {
           get;
           set;
       }

       /// <summary>
       /// The retry count and interval belong to dead peer detection, but nothing here ties them to
       /// DPD being true.
       /// </summary>
       public int DPDRetryCount
       {
           get;
           set;
       }
       public int DPDRetryInterval
       {
           get;
           set;
       }

       public Boolean GaldaviaClientEnforce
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
       public int Keepalive
       {
           get;
           set;
       }
       public int Keylife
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
       public string LocalID
       {
           get;
           set;
       }
       [DefaultValue("")]
       public string LocalIDType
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
       public Boolean NatTraversal
       {
           get;
           set;
       }
       public int NegotiateTimeout
       {
           get;
           set;
       }

       public string Peer
       {
           get;
           set;
       }
       [DefaultValue("")]
       public string PeerID
       {
           get;
           set;
       }
       [DefaultValue("")]
       public string PeerGroup
       {
           get;
           set;
       }
       [DefaultValue("")]
       public string PeerType
       {
           get;
           set;
       }

       public int Priority
       {
           get;
           set;
       }

       /// <summary>
       /// Like DHGroup, the proposal list is null until assigned, so readers must allow for null
       /// before iterating.
       /// </summary>
       public List<string> Proposal
       {
           get;
           set;
       }
       [DefaultValue("")]
       public string PskSecret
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
       [DefaultValue("")]
       public string RemoteGatewayDomain
       {
           get;
           set;
       }
       [DefaultValue("")]
       public string RSACertificate
       {
           get;
           set;
       }
       [DefaultValue("")]
       public string RemoteGateType
       {
           get;
           set;
       }
       [DefaultValue("")]
       public string UserGroup
       {
           get;
           set;
       }
       [DefaultValue("")]
       public string XAuthType
       {
           get;
           set;
       }
       public Boolean AddRoute
       {
           get;
           set;
       }
       /// <summary>
       /// AssignIP, the address type and source, the start and end addresses, the DNS and WINS
       /// servers and ModeConfig together describe the addresses handed to clients; no check here
       /// keeps them consistent.
       /// </summary>
       public Boolean AssignIP
       {
           get;
           set;
       }
       [DefaultValue("")]
       public string AssignFrom
       {
           get;
           set;
       }
       [DefaultValue("")]
       public string AssignIPType
       {
           get;
           set;
       }
       public int DefaultGatewayPriority
       {
           get;
           set;
       }
       [DefaultValue("")]
       public string DNSMode
       {
           get;
           set;
       }
       [DefaultValue("")]
       public string Domain
       {
           get;
           set;
       }
       public int IKEVersion
       {
           get;
           set;
       }
       /// <summary>
       /// The three DNS servers and two WINS servers are separate string slots rather than a list,
       /// so an unused slot is simply left null or empty.
       /// </summary>
       [DefaultValue("")]
       public string DNSServer1
       {
           get;
           set;
       }
       [DefaultValue("")]
       public string DNSServer2
       {
           get;
           set;
       }
       [DefaultValue("")]
       public string DNSServer3
       {
           get;
           set;
       }
       [DefaultValue("")]
       public string StartIP
       {
           get;
           set;
       }
       [DefaultValue("")]
       public string EndIP
       {
           get;
           set;
       }
       [DefaultValue("")]
       public string WinsServer1
       {
           get;
           set;
       }
       [DefaultValue("")]
       public string WinsServer2
       {
           get;
           set;
       }
       public Boolean ModeConfig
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
