/*
 * Models an address object defined by a domain name and mapped to at most one interface, which is
 * held as a plain string. Range returns the domain name itself, so consumers that compare ranges
 * compare names. AssociatedIntf turns a null or empty MappedIntf into "any". ReplaceAssociatedIntf
 * matches against that view, so replacing "any" on an unmapped object sets its mapping. LogCleanup
 * logs the removal of an unreferenced domain object in the current domain.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using DalneTec.Utils;

namespace DalneTec.Model.Tuning
{
    public class AddressDomain : BaseAddressObject, IToolTipObject
    {
        public AddressDomain() { /* required by DevComponents grid framework */ }

        /// <summary>
        /// Stores the interface string directly; passing null or "" leaves the object reported as
        /// "any".
        /// </summary>
        public AddressDomain(string dom, string intf) { Domain = dom; MappedIntf = intf; }

        public string Name { get; set; }
        public string Domain { get; set; }
        public string OrigIntf { get; set; }
        [DefaultValue("")]
        public string MappedIntf { get; set; }
        [DefaultValue("")]
        public string Comment { get; set; }
        // for backup/undo
        public string OrigName { get; set; }

        [DefaultValue("")]
        public override string GetToolTipString()
        {
            string str = string.Format("{0}：{1}", "Domain", Domain);
            
            return str;
        }

        public override void LogCleanup()
        {
            ConversionLog log = new ConversionLog(
                4,
                DateTime.Now.ToShortTimeString(),
                "Address",
                "Remove unreferenced address domain object " + Name,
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
                return this.Domain;
            }
        }

        public override List<string> AssociatedIntf
        {
            get
            {
                List<string> ret = new List<string>();
                // Null and empty are both treated as unmapped.
                if (string.IsNullOrEmpty(this.MappedIntf))
                {
                    ret.Add("any");
                }
                else
                {
                    ret.Add(this.MappedIntf);
                }
                return ret;
            }
        }

        public override void ReplaceAssociatedIntf(string oldIntf, string newIntf)
        {
            if (AssociatedIntf != null)
            {
                // The list has one entry, so the assignment happens at most once, and a
                // non-matching oldIntf leaves MappedIntf unchanged.
                for (int i = 0; i < AssociatedIntf.Count; i++)
                {
                    if (AssociatedIntf[i] == oldIntf)
                    {
                        this.MappedIntf = newIntf;
                    }
                }
            }
        }

    }
}
