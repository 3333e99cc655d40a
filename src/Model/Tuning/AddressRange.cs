/*
 * Models an IPv4 address range as start and end strings, with interfaces stored in a list of which
 * only the first counts. Range joins start and end with a hyphen, so unlike the subnet object it
 * needs no calculation and cannot fail. AssociatedIntf reduces MappedIntf to its first entry or
 * "any". ReplaceAssociatedIntf compares oldIntf with that view and writes back the first slot.
 * LogCleanup logs the removal of an unreferenced range object in the current domain.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using DalneTec.Utils;

namespace DalneTec.Model.Tuning
{
    public class AddressRange : BaseAddressObject, IToolTipObject
    {
        public AddressRange() { /* required by DevComponents grid framework */ }

        /// <summary>
        /// Seeds MappedIntf with the single given interface, so AssociatedIntf reports intf right
        /// after construction.
        /// </summary>
        public AddressRange(string start, string end, string intf) { IPStart = start; IPEnd = end; MappedIntf = new List<string> { intf }; }

        public string Name { get; set; }
        public string IPStart { get; set; }
        public string IPEnd { get; set; }
        public List<string> OrigIntf { get; set; }
        public List<string> MappedIntf { get; set; }
        public string Comment { get; set; }
        // for backup/undo
        public string OrigName { get; set; }

        [DefaultValue("")]
        public override string GetToolTipString()
        {
            string str = string.Format("{0}：{1}-{2}", "Range", IPStart, IPEnd);
            
            return str;
        }

        public override void LogCleanup()
        {
            ConversionLog log = new ConversionLog(
                4,
                DateTime.Now.ToShortTimeString(),
                "Address",
                "Remove unreferenced address range object " + Name,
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
                return string.Format("{0}-{1}", IPStart, IPEnd);
            }
        }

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
                    // Later entries of MappedIntf are ignored here and by ReplaceAssociatedIntf.
                    ret.Add(MappedIntf[0]);
                }
                return ret;
            }
        }

        /// <summary>
        /// Replacing "any" on an unmapped range creates the mapping instead of indexing MappedIntf[0].
        /// </summary>
        public override void ReplaceAssociatedIntf(string oldIntf, string newIntf)
        {
            if (AssociatedIntf != null)
            {
                for (int i = 0; i < AssociatedIntf.Count; i++)
                {
                    if (AssociatedIntf[i] == oldIntf)
                    {
                        // A null or empty list is replaced by a new one-element list rather than
                        // extended.
                        if (this.MappedIntf == null || this.MappedIntf.Count == 0)
                            this.MappedIntf = new List<string> { newIntf };
                        else
                            this.MappedIntf[0] = newIntf;
                    }
                }
            }
        }
    }
}
