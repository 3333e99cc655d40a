using System;
using System.Collections.Generic;
using System.ComponentModel;
using DalneTec.Utils;

namespace DalneTec.Model.Tuning
{
    public class AddressMulticast : BaseAddressObject, IToolTipObject
    {
        public AddressMulticast() { }

        public string Name { get; set; }
        public string StartIP { get; set; }
        public string EndIP { get; set; }
        public string Comment { get; set; }
        // for backup/undo
        public string OrigName { get; set; }

        [DefaultValue("")]
        public override string GetToolTipString()
        {
            string str = string.Format("{0}：{1}-{2}", "Range", StartIP, EndIP);
            
            return str;
        }

        public override void LogCleanup()
        {
            ConversionLog log = new ConversionLog(
                4,
                DateTime.Now.ToShortTimeString(),
                "Address",
                "Remove unreferenced multicast address object " + Name,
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
                // The strings are joined as stored, with no validation or ordering check; null
                // parts show as empty, giving "-" when both are unset.
                return string.Format("{0}-{1}", StartIP, EndIP);
            }
        }

        public override List<string> AssociatedIntf
        {
            get
            {
                // multicast object does not map to any interface
                return new List<string>() { "any" };
            }
        }

        public override void ReplaceAssociatedIntf(string oldIntf, string newIntf)
        {
            // do nothing
            return;
        }
    }
}
