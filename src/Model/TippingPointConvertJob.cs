/*
 * Configures a TippingPoint conversion job on the VDOM-aware base job. It handles the pre-parse
 * the same way as the McAfee job but builds its own engine arguments. LoadForVDOMParse turns the
 * pre-parse JSON into a VDOM list sorted by vsys number. EngineDLLParamPhase2 and
 * EngineDLLParamPhase3 build the argument arrays for two later engine runs. Both add a
 * service-comment flag set to 1, and phase 3 passes the option string from
 * GetConversionOptionsString in place of the source config path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Newtonsoft.Json;
using DalneTec.MessageProcessor;
using DalneTec.Controls;

namespace DalneTec.Model
{
    public class TippingPointConvertJob : VdomConvertJob
    {
        public override Vendors CurrentVendor
        {
            get { return Vendors.TippingPoint; }
        }

        /// <summary>
        /// A null result from JsonConvert leaves VdomList as it was. Bad JSON, a null VDOMs list or
        /// repeated vsys numbers raise an exception inside the try block, which is logged and
        /// replaced by the generic exception.
        /// </summary>
        protected override void LoadForVDOMParse(string JsonStr)
        {
            try
            {
                ConvertVDOMPhaseOutputObject oVdomPhase = JsonConvert.DeserializeObject<ConvertVDOMPhaseOutputObject>(JsonStr);

                if (oVdomPhase != null)
                {
                    VdomList = SortVsysListByName(oVdomPhase.VDOMs);
                }
            }
            catch (Exception e)
            {
                ConverterManager.Instance.CurrentLogger.Error(e.Message);
                throw new Exception("Unsupported configuration file format.\nFor assistance please contact\nfeedback@vendor.example.");
            }
        }

        /// <summary>  
        /// / sort all vsys by number not by alphabet
        /// eg: [vsys2,vsys3,vsys1] => [vsys1,vsys2,vsys3]
        /// </summary>  
        private List<string> SortVsysListByName(List<string> vdomList)
        {
            // Sorting is by integer key, so vsys12 and vsys3 come out as vsys3, vsys12 rather than
            // in text order.
            SortedDictionary<int, string> tempVdomList = new SortedDictionary<int, string>();
            List<string> unrecognizedVdomName = new List<string>();
            foreach (string sVDOM in vdomList)
            {
                // IndexOf must return exactly 0, so a name like myvsys1, which contains the prefix
                // later on, is treated as unrecognized.
                if (sVDOM.IndexOf("vsys") != 0)
                {
                    // name without vsys prefix
                    unrecognizedVdomName.Add(sVDOM);
                    continue;
                }

                // i.e. vsys2 => 2
                string sVDOMNumber = sVDOM.Substring("vsys".Length);
                int iVDOMNumber;
                // A bare vsys leaves an empty string, which fails to parse and goes to the
                // unrecognized list, while vsys007 parses as 7.
                bool isValid = int.TryParse(sVDOMNumber, out iVDOMNumber);
                // If two names parse to the same number, such as vsys2 and vsys02,
                // SortedDictionary.Add throws and the whole load fails.
                if (isValid)
                    tempVdomList.Add(iVDOMNumber, sVDOM); // could be vsys with number
                else
                    unrecognizedVdomName.Add(sVDOM);  // in case the string after vsys is like "aaa"
            }

            // merge 2 list for return
            List<string> rVdomList = tempVdomList.Values.ToList();
            // Unrecognized names are appended after all numbered ones and keep their input order.
            rVdomList.AddRange(unrecognizedVdomName);
            return rVdomList;
        }
        
        /// <summary>
        /// Uses the same pairs as the McAfee phase-2 set plus -servcomment 1. The table-size value
        /// comes from GetTargetPlatformTableSize, driven by the 1200D flag.
        /// </summary>
        public override string[] EngineDLLParamPhase2
        {
            get
            {
                List<string> param = new List<string>();

                param.Add("ForCompatibility");
                param.Add("-mode");
                param.Add(GetVendorStr(CurrentVendor));
                param.Add("-series");
                param.Add(GetVenderSeriesStr(VenderSeries));
                param.Add("-config");
                param.Add(SourceConfigFilePath);
                param.Add("-dstdir");
                param.Add(OutputDir);
                param.Add("-dstsubpath");
                param.Add(OutputSubDir);
                param.Add("-ftmode"); param.Add(GaldaviaOutputModel == GaldaviaModels.FMGR ? "FMGR" : "LORNELIO");
                param.Add("-ftos"); param.Add("5");
                param.Add("-enablevdom"); param.Add(EnableVDOM ? "1" : "0");
                param.Add("-usetblsize"); param.Add(GetTargetPlatformTableSize(UseTableSizeFor1200DAndAbove));
                param.Add("-servcomment"); param.Add("1");

                return param.ToArray();
            }
        }

        /// <summary>
        /// Unlike phase 2, this array omits -config and carries -options instead, so the user's
        /// option flags reach the engine in this run. The flags appear in a different order, but
        /// each is still directly followed by its value.
        /// </summary>
        public override string[] EngineDLLParamPhase3
        {
            get
            {
                List<string> param = new List<string>();

                param.Add("ForCompatibility");
                param.Add("-mode");
                param.Add(GetVendorStr(CurrentVendor));
                param.Add("-series");
                param.Add(GetVenderSeriesStr(VenderSeries));
                param.Add("-dstdir");
                param.Add(OutputDir);
                param.Add("-dstsubpath");
                param.Add(OutputSubDir);
                param.Add("-options");
                param.Add(GetConversionOptionsString());
                param.Add("-ftmode"); param.Add(GaldaviaOutputModel == GaldaviaModels.FMGR ? "FMGR" : "LORNELIO");
                param.Add("-ftos"); param.Add("5");
                param.Add("-servcomment"); param.Add("1");
                param.Add("-enablevdom"); param.Add(EnableVDOM ? "1" : "0");
                param.Add("-usetblsize"); param.Add(GetTargetPlatformTableSize(UseTableSizeFor1200DAndAbove));
                return param.ToArray();
            }
        }

        /// <summary>
        /// Builds the same semicolon-joined list as the McAfee job but has no restricted-address
        /// entry, so RestrictedAddressMatch has no effect on this job's -options value.
        /// </summary>
        public override string GetConversionOptionsString()
        {
            List<string> confOptionList = new List<string>();
            if (DiscardUnreferencedObj) confOptionList.Add(ConversionOptionLoader.OptStrDiscardUnreferenced);
            if (SetSourceComment) confOptionList.Add(ConversionOptionLoader.OptStrIncludeConfigLines);
            if (UseTableSizeFor1200DAndAbove) confOptionList.Add(ConversionOptionLoader.OptStrTableSize1200DAbove);
            return String.Join(";", confOptionList);
        }

    }
}
