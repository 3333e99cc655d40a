/*
 * Models a virtual IP mapping from an external address range, and an optional port range, to a
 * mapped range. It acts as an address object that takes part in tooltips, cleanup logging and
 * range reporting. The end of the mapped address range is not stored. It is derived on each read
 * from the external range and the mapped start, and the tooltip reads that derived value whenever
 * the external range spans more than one address.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using DalneTec.Utils;
namespace DalneTec.Model.Tuning
{
    [Serializable]
    public class VIP : BaseAddressObject,IToolTipObject
    {
        public VIP()
        {}
        /// <summary>
        /// Only this constructor gives SrcFilter an empty list; the parameterless one leaves
        /// SrcFilter, Service and every string null.
        /// </summary>
        public VIP(string intf, string extS, string extE, string mpS,string mpE)
        {
            ExtInterface = intf;
            ExtIPStart = extS;
            ExtIPEnd = extE;
            MappedIPStart = mpS;
            MappedPortEnd = mpE;
            SrcFilter = new List<string>();
        }
        public string Name { get; set; }
        public string ExtInterface { get; set; }
        public string OrigInterface { get; set; }
        public string ExtIPStart { get; set; }
        public string ExtIPEnd { get; set; }
        public string MappedIPStart { get; set; }
        /// <summary>
        /// Computed on every get so that the mapped range is as wide as the external range. For
        /// example, if ExtIPStart, ExtIPEnd and MappedIPStart convert to 100, 104 and 500, the end
        /// is 500 + (104 - 100) = 504, turned back into an address string. A load-balance VIP
        /// returns MappedIPStart unchanged, and any conversion failure is logged and yields an
        /// empty string instead of throwing.
        /// </summary>
        public string MappedIPEnd
        {
            get
            {
                string mappedIPEnd = "";
                if (Type == "load-balance")
                {
                    return MappedIPStart;
                }

                try
                {
                    uint extIPStartInUInt = IPManipulateUtil.GetUIntFromIP(ExtIPStart);
                    uint extIPEndInUInt = IPManipulateUtil.GetUIntFromIP(ExtIPEnd);
                    uint mappedIPStartInUInt = IPManipulateUtil.GetUIntFromIP(MappedIPStart);
                    uint mappedIPEndInUInt = mappedIPStartInUInt + (extIPEndInUInt - extIPStartInUInt);
                    mappedIPEnd = IPManipulateUtil.GetIPStrFromUint(mappedIPEndInUInt);
                }
                catch (Exception e)
                {
                    ConverterManager.Instance.CurrentLogger.Error("Get MappedIPEnd Failed: "
                        + Name + "_" + ExtIPStart + "_" + ExtIPEnd + "_" + MappedIPStart + "\r\n" + e.Message);
                }
                return mappedIPEnd;

            }
        }
        public List<string> SrcFilter{ get; set; }
        public List<string> Service { get; set; }
        public string NatSrcVIP { get; set; }

        public string Type { get; set; }
        public string PortForward
        {
            get;
            set;
        }

        public string Protocol { get; set; }
        public string ExtPortStart { get; set; }
        public string ExtPortEnd { get; set; }
        public string MappedPortStart { get; set; }
        public string MappedPortEnd { get; set; }
        [DefaultValue("")]
        public string Comment { get; set; }
        public string OrigName { get; set; }

        /// <summary>
        /// Builds two or four lines joined by CRLF. The IP part shows a single address when start
        /// and end are equal and a start-end pair otherwise. The port part is appended only when
        /// PortForward is non-empty, with the same single-or-range choice.
        /// </summary>
        [DefaultValue("")]
        public override string GetToolTipString()
        {
            string mappingStr = "";
            if (ExtIPStart.Equals(ExtIPEnd))
            {
                mappingStr = "ExtIP : " + ExtIPStart + "\r\nMappedIP : " + MappedIPStart;
            }
            else
            {
                mappingStr = "ExtIP : " + ExtIPStart + "-" + ExtIPEnd + "\r\nMappedIP : " + MappedIPStart + "-" + MappedIPEnd;
            }
            string portStr = "";
            if (!string.IsNullOrEmpty(PortForward))
            {
                if (ExtPortStart.Equals(ExtPortEnd))
                {
                    portStr = "ExtPort : " + ExtPortStart + "\r\nMappedPort : " + MappedPortStart;
                }
                else
                {
                    portStr = "ExtPort : " + ExtPortStart + "-" + ExtPortEnd + "\r\nMappedPort : " + MappedPortStart + "-" + MappedPortEnd;
                }
            }

            string retStr = "";
            if (!string.IsNullOrEmpty(portStr))
            {
                retStr = string.Format ("{0}\r\n{1}", mappingStr, portStr);
            }
            else
            {
                retStr = string.Format ("{0}", mappingStr);
            }
            return retStr;
        }

        /// <summary>
        /// Adds an entry naming this VIP to the current domain's log under the Removed Unreferenced
        /// Objects heading, stamped with the short local time.
        /// </summary>
        public override void LogCleanup()
        {
            ConversionLog log = new ConversionLog(4, DateTime.Now.ToShortTimeString(),
                     "VIP", "Remove unreferenced VIP object " + Name, "");

            ConverterManager.Instance.ConversionLogs.AddLog(ConverterManager.Instance.GetCurrentDomain(),
              "Removed Unreferenced Objects", log);

        }

        /// <summary>
        /// Always gives start-end, so a single-address VIP reports the same address twice.
        /// </summary>
        public override string Range
        {
            get
            {
                return string.Format("{0}-{1}", ExtIPStart, ExtIPEnd);
            }
        }

        /// <summary>
        /// Returns a new empty list on each read, so nothing added to it is kept.
        /// </summary>
        public override List<string> AssociatedIntf
        {
        	get
        	{
        	   return new List<string>();
           }
        }

        public override void ReplaceAssociatedIntf(string oldIntf, string newIntf)
        {
        }
    }

}
