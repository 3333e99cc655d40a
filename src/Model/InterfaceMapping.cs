/*
 * Interface descriptions. InterfaceMapping holds an interface's original and mapped names plus its
 * addressing and settings, and can copy itself. InterfaceResolve and its VLAN subclass hold a
 * smaller set of fields in which the mapped name falls back to the original name.
 */
using System;
using System.Collections.Generic;

namespace DalneTec.Model
{
    public class InterfaceMapping : ICloneable
    {
        public InterfaceMapping()
        {
        }

        /// <summary>
        /// Sets only the original name, IP, netmask and Vdom; MapName and every other property stay
        /// null.
        /// </summary>
        public InterfaceMapping(string name, string IP, string NetMask, string Vdom)
        {
            OrigName = name;
            this.IP = IP;
            Netmask = NetMask;
            this.Vdom = Vdom;
        }

        public string OrigName { get; set; }
        public string MapName { get; set; }
        public string Alias { get; set; }
        public string Mode { get; set; }
        public string IP { get; set; }
        public string Netmask { get; set; }
        public string Status { get; set; }
        public string Type { get; set; }
        public string Firewall { get; set; }
        public string VlanIF { get; set; }
        public string VlanID { get; set; }
        public string AllowAccess { get; set; }
        public string Mtu { get; set; }
        public string Vdom { get; set; }
        public string Description { get; set; }
        public string FGPort { get; set; }
        public bool MarkedAsVLan { get; set; }
        public List<string> AggregateMember { get; set; }

        /// <summary>
        /// Copies every property by assignment, so AggregateMember ends up as the same List object
        /// in both instances, and adding a member through one copy shows up in the other.
        /// </summary>
        public object Clone()
        {
            InterfaceMapping copy = new InterfaceMapping
            {
                Alias = Alias,
                Mode = Mode,
                AllowAccess = AllowAccess,
                AggregateMember = AggregateMember,
                Netmask = Netmask,
                IP = IP,
                FGPort = FGPort,
                OrigName = OrigName,
                MapName = MapName,
                Vdom = Vdom,
                Description = Description,
                Firewall = Firewall,
                MarkedAsVLan = MarkedAsVLan,
                Mtu = Mtu,
                Status = Status,
                Type = Type,
                VlanID = VlanID,
                VlanIF = VlanIF
            };
            return copy;
        }
    }

    public class InterfaceResolve
    {
        protected string _mapName;

        /// <summary>
        /// Reads OrigName while no mapped name is set or the mapped name is empty. For example,
        /// OrigName "port1" with MapName "" reads "port1"; setting the mapped name to null or empty
        /// brings the fallback back.
        /// </summary>
        public string MapName
        {
            get
            {
                if (string.IsNullOrEmpty(_mapName))
                {
                    return OrigName;
                }
                return _mapName;
            }
            set
            {
                _mapName = value;
            }
        }

        public string OrigName { get; set; }
        public string Firewall { get; set; }
        public string IP { get; set; }
        public string Netmask { get; set; }
        public string Status { get; set; }
        public string Type { get; set; }
        public List<string> AggregateMember { get; set; }
        public string Alias { get; set; }
    }

    public class InterfaceMappingResolve : InterfaceResolve
    {
        public string VLanID { get; set; }
    }
}
