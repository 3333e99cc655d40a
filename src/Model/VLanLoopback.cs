/*
 * Describes a VLAN or loopback interface as eight string fields and can copy itself.
 */
using System;
using System.ComponentModel;

namespace DalneTec.Model
{
    public class VLanLoopback : ICloneable
    {
        /// <summary>
        /// DefaultValue only records a default for tools; each property starts as null.
        /// </summary>
        [DefaultValue("")]
        public string Name
        {
            get;
            set;
        }
        [DefaultValue("")]
        public string IP
        {
            get;
            set;
        }
        [DefaultValue("")]
        public string NetMask
        {
            get;
            set;
        }
        [DefaultValue("")]
        public string Alias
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
        public string Interface
        {
            get;
            set;
        }
        [DefaultValue("")]
        public string VLanID
        {
            get;
            set;
        }
        [DefaultValue("")]
        public string Firewall
        {
            get;
            set;
        }
      
        /// <summary>
        /// Copies all eight properties into a new instance. Strings are immutable, so the copy
        /// shares nothing that a later change to either object could alter. The result is typed
        /// object, so callers cast it back.
        /// </summary>
        public object Clone()
        {
            VLanLoopback temp = new VLanLoopback()
            {
                Firewall = this.Firewall,
                VLanID = this.VLanID,
                Status = this.Status,
                NetMask = this.NetMask,
                IP = this.IP,
                Name = this.Name,
                Alias = this.Alias,
                Interface = this.Interface
            };

            return temp;
        }
    }
}
