/*
 * Converts a PAN source through the VDOM-based job. The VDOM-phase JSON is parsed into a list of
 * vsys names, which is reordered numerically. The job settings are turned into the flag/value
 * argument array for phase 2 and into a semicolon-joined option string. A parse failure is logged
 * and replaced by a generic unsupported-format exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DalneTec.Controls;
using Newtonsoft.Json;

namespace DalneTec.Model
{
    public class PANConvertJob : VdomConvertJob
    {

        public override Vendors CurrentVendor
        {
            get { return Vendors.PAN; }
        }

        protected override void LoadForVDOMParse(String JsonStr)
        {
            try
            {
                ConvertVDOMPhaseOutputObject output = JsonConvert.DeserializeObject<ConvertVDOMPhaseOutputObject>(JsonStr);
                // When the JSON deserializes to null, VdomList keeps whatever value it had before.
                if (output != null)
                {
                    VdomList = SortVsysListByName(output.VDOMs);
                }
            }
            catch (Exception ex)
            {
                // The original error text only reaches the log, because the exception thrown next
                // replaces it with fixed wording.
                ConverterManager.Instance.CurrentLogger.Error(ex.Message);
                throw new Exception("Unsupported configuration file format.\n" +
                    "For assistance please contact\n" +
                    "feedback@converter.example" + ".");
            }

        }
        // Sort the Vsys order back to its original order, so we can have it display from vsys1, vsys2... instead of vsys1, vsys11, vsys12...
        private List<string> SortVsysListByName(List<string> vdomList)
        {
            // Numbered names go into a dictionary keyed by their number, so they come out in
            // numeric order; for input vsys11, shared, vsys2, vsys1 the result is vsys1, vsys2,
            // vsys11, shared. Two names with the same number, such as vsys1 and vsys01, make Add
            // throw.
            SortedDictionary<int, string> sortedVsyses = new SortedDictionary<int, string>();
            List<string> othervsyses = new List<string>();
            foreach (String vdom in vdomList)
            {
                // If vsys has number sequence
                if (vdom.IndexOf("vsys") == 0)
                {
                    // A bare vsys gives an empty number part, and a name like vsysA gives text
                    // that fails TryParse; both are kept in the unnumbered list in input order.
                    string numberPart = vdom.Substring("vsys".Length);
                    int num = 0;
                    if (Int32.TryParse(numberPart, out num))
                    {
                        sortedVsyses.Add(num, vdom);
                    }
                    else
                    {
                        othervsyses.Add(vdom);
                    }
                }
                else
                {
                    othervsyses.Add(vdom);
                }
            }

            var vsyslist = sortedVsyses.Values.ToList();
            vsyslist.AddRange(othervsyses);
            return vsyslist;
        }

        public override String[] EngineDLLParamPhase2
        {
            get
            {
                // After the leading fixed string the entries come as flag/value pairs, and each
                // value must stay directly after its flag.
                List<string> smList = new List<string>();
                smList.Add("ForCompatibility");
                smList.Add("-mode");
                smList.Add(GetVendorStr(this.CurrentVendor));
                smList.Add("-series");
                smList.Add(GetVenderSeriesStr(this.VenderSeries));
                smList.Add("-config");
                smList.Add(this.SourceConfigFilePath);
                smList.Add("-dstdir");
                smList.Add(this.OutputDir);
                smList.Add("-dstsubpath");
                smList.Add(this.OutputSubDir);
                smList.Add("-ftmode");
                // Any output model other than FMGR is sent as LORNELIO.
                switch (this.GaldaviaOutputModel)
                {
                    case GaldaviaModels.FMGR:
                        smList.Add("FMGR");
                        break;
                    case GaldaviaModels.LORNELIO:
                        smList.Add("LORNELIO");
                        break;
                    default:
                        smList.Add("LORNELIO");
                        break;
                }
                smList.Add("-ftos");
                smList.Add("5");
                smList.Add("-enablevdom");
                // Booleans are passed as the text 1 or 0.
                smList.Add(this.EnableVDOM ? "1" : "0");
                smList.Add("-usetblsize");
                // The table-size value comes from the base job helper and is chosen by
                // UseTableSizeFor1200DAndAbove.
                smList.Add(this.GetTargetPlatformTableSize(this.UseTableSizeFor1200DAndAbove));
                return smList.ToArray();
            }
        }

        public override String GetConversionOptionsString()
        {
            // Options are appended in a fixed order and joined with semicolons. With
            // DiscardUnreferencedObj and UseTableSizeFor1200DAndAbove set, the result is those two
            // option strings joined by one semicolon; with no flag set, it is an empty string.
            List<string> smOptions = new List<string>();
            if (this.DiscardUnreferencedObj)
            {
                smOptions.Add(ConversionOptionLoader.OptStrDiscardUnreferenced);
            }
            if (this.SetSourceComment)
            {
                smOptions.Add(ConversionOptionLoader.OptStrIncludeConfigLines);
            }
            if (this.RestrictedAddressMatch)
            {
                smOptions.Add(ConversionOptionLoader.OptStrIgnoreAllString);
            }
            if (this.UseTableSizeFor1200DAndAbove)
            {
                smOptions.Add(ConversionOptionLoader.OptStrTableSize1200DAbove);
            }

            return String.Join(";", smOptions);
        }
    }
}
