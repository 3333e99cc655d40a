/*
 * Models an IPv6 subnet address object that holds the address and netmask as strings and has no
 * interface mapping. Range returns the IPv6 string unchanged rather than computing a span, and the
 * tooltip shows it as "Subnet：address/netmask". AssociatedIntf is fixed at "any". LogCleanup logs
 * the removal of an unreferenced object in the current domain, with no self-generated check.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using DalneTec.Utils;

namespace DalneTec.Model.Tuning
{
    public class Address6 : BaseAddressObject
    {
        public Address6() { }

        /// <summary>
        /// Sets the address and netmask only; Name stays null until it is assigned, so the cleanup
        /// log text then ends with an empty name.
        /// </summary>
        public Address6(string i, string n) { IP6 = i; Netmask = n; }

        public string Name { get; set; }
        public string IP6 { get; set; }
        public string Netmask { get; set; }
        public string Comment { get; set; }
        // for backup/undo
        public string OrigName { get; set; }

        [DefaultValue("")]
        public override string GetToolTipString()
        {
            string str = string.Format("{0}：{1}/{2}", "Subnet", IP6, Netmask);
            
            return str;
        }

        public override void LogCleanup()
        {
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
                    // The netmask is not applied: IP6 "2001:db8::1" with netmask "64" gives a
                    // Range of just "2001:db8::1".
                    return IP6;
                }
                catch(Exception ex)
                {
                    ConverterManager.Instance.CurrentLogger.Error("Exception occure when calculate range of subnet:" + this.Name +
                        "__" + this.IP6+"__"+this.Netmask + "\r\ndeal as host\r\n" + ex.Message);
                    return IP6;
                    
                }
            }
        }

        public override List<string> AssociatedIntf
        {
            // Every call returns a new one-element list, so callers always see "any" for IPv6
            // subnets.
            get { return new List<string> { "any" }; }
        }

        public override void ReplaceAssociatedIntf(string oldIntf, string newIntf)
        {
            if (AssociatedIntf != null)
            {
                for (int i = 0; i < AssociatedIntf.Count; i++)
                {
                    if (AssociatedIntf[i] == oldIntf)
                    {
                        this.AssociatedIntf[i] = newIntf;
                    }
                }
            }
        }

    }

}
