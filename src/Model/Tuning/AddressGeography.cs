/*
 * Models an address object identified by a country code, with no interface mapping and no IP
 * values. Range returns the country code, and the tooltip shows it as "Country Code：code".
 * AssociatedIntf is always "any", and ReplaceAssociatedIntf ignores its arguments. LogCleanup logs
 * the removal of an unreferenced geography object in the current domain.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using DalneTec.Utils;

namespace DalneTec.Model.Tuning
{
    public class AddressGeography : BaseAddressObject, IToolTipObject
    {
        /// <summary>
        /// Only a parameterless constructor exists, so Name and CountryCode are set through their
        /// properties afterward.
        /// </summary>
        public AddressGeography() { /* required by DevComponents grid framework */ }

        public string Name { get; set; }
        public string CountryCode { get; set; }
        public string Comment { get; set; }
        // for backup/undo
        public string OrigName { get; set; }

        [DefaultValue("")]
        public override string GetToolTipString()
        {
            string str = string.Format("{0}：{1}", "Country Code", CountryCode);
            
            return str;
        }

        public override void LogCleanup()
        {
            ConversionLog log = new ConversionLog(
                4,
                DateTime.Now.ToShortTimeString(),
                "Address",
                "Remove unreferenced address geography object " + Name,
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
                return this.CountryCode;
            }
        }

        public override List<string> AssociatedIntf
        {
            get
            {
                // geograhpy object does not map to any interface
                return new List<string>() { "any" };
            }
        }

        /// <summary>
        /// Since the reported interface is always "any", an interface rename leaves geography
        /// objects as they are.
        /// </summary>
        public override void ReplaceAssociatedIntf(string oldIntf, string newIntf)
        {
            // do nothing
            return;
        }
    }
}
