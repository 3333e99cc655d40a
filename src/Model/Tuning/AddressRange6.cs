/*
 * Models an IPv6 address range as start and end strings with no interface mapping. Range and the
 * tooltip join the two with a hyphen. AssociatedIntf returns an empty list, where the other
 * address types shown report "any", so callers looping over it see no interface at all.
 * ReplaceAssociatedIntf does nothing, and LogCleanup logs the removal of an unreferenced range
 * object in the current domain.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using DalneTec.Utils;

namespace DalneTec.Model.Tuning
{
    public class AddressRange6 : BaseAddressObject, IToolTipObject
    {
        public AddressRange6() { /* required by DevComponents grid framework */ }

        public AddressRange6(string start, string end) { IPStart = start; IPEnd = end; }

        public string Name { get; set; }
        public string IPStart { get; set; }
        public string IPEnd { get; set; }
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
            // Each call returns a new empty list, so a caller's loop over it never runs.
            get { return new List<string>(); }
        }

        public override void ReplaceAssociatedIntf(string oldIntf, string newIntf)
        {
            // do nothing
            return;
        }
    }
}
