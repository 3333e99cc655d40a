/*
 * Models an IPv4 subnet address object as an IP plus a netmask, with one mapped interface kept as
 * the first entry of a list. Range asks TuningUtil for the subnet's IP range. When that throws, it
 * logs the error and treats the object as a single host. AssociatedIntf reduces the mapped list to
 * one entry, or "any" when nothing is mapped, and ReplaceAssociatedIntf matches against that
 * reduced view before writing back to MappedIntf. LogCleanup records the removal of an
 * unreferenced object in the conversion log under the current domain.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using DalneTec.Utils;

namespace DalneTec.Model.Tuning
{
    public class Address : BaseAddressObject
    {
        public Address() { /* required by DevComponents grid framework */ }

        /// <summary>
        /// Wraps intf in a new one-element list, so MappedIntf[0] is intf right after construction;
        /// Name is left null.
        /// </summary>
        public Address(string i, string n, string intf) { IP = i; Netmask = n; MappedIntf = new List<string> { intf }; }

        public string Name { get; set; }
        public string IP { get; set; }
        public string Netmask { get; set; }
        public List<string> OrigIntf { get; set; }
        public List<string> MappedIntf { get; set; }
        public string Comment { get; set; }
        // for backup/undo
        public string OrigName { get; set; }
        [DefaultValue("")]
        public bool SelfGen { get; set; }

        [DefaultValue(false)]
        public override string GetToolTipString()
        {
            string str = string.Format("{0}：{1}/{2}", "Subnet", IP, Netmask);
            
            return str;
        }

        /// <summary>
        /// Self-generated addresses return before logging, so only user-defined objects show up in
        /// the removed-objects log; each other object adds one entry stamped with the short local
        /// time.
        /// </summary>
        public override void LogCleanup()
        {
            if (SelfGen)
                return;

            ConversionLog log = new ConversionLog(
                4,
                DateTime.Now.ToShortTimeString(),
                "Address",
                "Remove unreferenced address ipmask object " + Name,
                ""
                );
            ConverterManager.Instance.ConversionLogs.AddLog(
                ConverterManager.Instance.GetCurrentDomain(),
                "Removed Unreferenced Objects",
                log);
        }

        public override string Range
        {
            get
            {
                try
                {
                    return TuningUtil.GetIPRange(IP, Netmask);
                }
                catch(Exception ex)
                {
                    ConverterManager.Instance.CurrentLogger.Error("Exception occure when calculate range of subnet:" + this.Name +
                        "__" + this.IP +"__"+this.Netmask + "\r\ndeal as host\r\n" + ex.Message);
                    return string.Format("{0}-{1}", IP, IP);
                }
            }
        }

        /// <summary>
        /// Only the first mapped interface is reported, so MappedIntf ["port1","port2"] gives
        /// ["port1"]. A fresh list is built on each call, so editing the result does not touch
        /// MappedIntf.
        /// </summary>
        public override List<string> AssociatedIntf
        {
            get
            {
                List<string> ret = new List<string>();
                if (this.MappedIntf == null || this.MappedIntf.Count == 0)
                {
                    ret.Add("any");
                }
                else
                {
                    ret.Add(this.MappedIntf[0]);
                }
                return ret; 
            }
        }

        /// <summary>
        /// Writes to MappedIntf[0]; when MappedIntf is null or empty the getter reports "any", and
        /// passing "any" as oldIntf then creates the first slot.
        /// </summary>
        public override void ReplaceAssociatedIntf(string oldIntf, string newIntf)
        {
            // Each read of AssociatedIntf builds a new one-element list, so the loop compares
            // oldIntf against that snapshot and writes MappedIntf at most once per call.
            if (AssociatedIntf != null)
            {
                for (int i = 0; i < AssociatedIntf.Count; i++)
                {
                    if (AssociatedIntf[i] == oldIntf)
                    {
                        if (this.MappedIntf == null)
                            this.MappedIntf = new List<string>();
                        if (this.MappedIntf.Count == 0)
                            this.MappedIntf.Add(newIntf);
                        else
                            this.MappedIntf[0] = newIntf;
                    }
                }
            }
        }

    }
}
