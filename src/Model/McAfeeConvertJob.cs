/*
 * Configures a McAfee conversion job on top of the VDOM-aware base job. After the engine's
 * pre-parse step, LoadForVDOMParse deserializes the JSON it receives and stores the VDOM names in
 * numeric vsys order. Any parse or sort failure becomes a logged error and a generic format
 * exception. EngineDLLParamPhase2 builds the engine's argument array from the job's settings.
 * GetConversionOptionsString encodes the chosen conversion options as a semicolon-separated list.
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
    public class McAfeeConvertJob : VdomConvertJob
    {
        public override Vendors CurrentVendor
        {
            get { return Vendors.McAfee; }
        }

        /// <summary>
        /// Runs after a successful pre-parse. A null deserialization result leaves VdomList
        /// unchanged. Malformed JSON, a null VDOMs list or repeated vsys numbers all throw inside
        /// the try block and land in the catch.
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
                // The original exception text goes only to the log; the caller sees only this
                // fixed message.
                throw new Exception("Unsupported configuration file format.\nFor assistance please contact\nfeedback@vendor.example.");
            }
        }

        /// <summary>  
        /// / sort all vsys by number not by alphabet
        /// eg: [vsys2,vsys3,vsys1] => [vsys1,vsys2,vsys3]
        /// </summary>  
        private List<string> SortVsysListByName(List<string> vdomList)
        {
            // Keys are the parsed numbers, so reading the values yields ascending numeric order:
            // vsys10, vsys2, vsys1 become vsys1, vsys2, vsys10.
            SortedDictionary<int, string> tempVdomList = new SortedDictionary<int, string>();
            List<string> unrecognizedVdomName = new List<string>();
            foreach (string sVDOM in vdomList)
            {
                // Only names that start with vsys are sorted. Any other name, such as root, keeps
                // its input position relative to the other unrecognized names.
                if (sVDOM.IndexOf("vsys") != 0)
                {
                    // name without vsys prefix
                    unrecognizedVdomName.Add(sVDOM);
                    continue;
                }

                // i.e. vsys2 => 2
                string sVDOMNumber = sVDOM.Substring("vsys".Length);
                int iVDOMNumber;
                // int.TryParse accepts a sign and surrounding whitespace, so vsys-1 sorts as -1,
                // ahead of vsys0. A bare vsys or a name like vsysA fails to parse and goes to the
                // unrecognized list.
                bool isValid = int.TryParse(sVDOMNumber, out iVDOMNumber);
                // Two names that parse to the same number, such as vsys1 and vsys01, make
                // SortedDictionary.Add throw ArgumentException, which fails the whole load.
                if (isValid)
                    tempVdomList.Add(iVDOMNumber, sVDOM); // could be vsys with number
                else
                    unrecognizedVdomName.Add(sVDOM);  // in case the string after vsys is like "aaa"
            }

            // merge 2 list for return
            List<string> rVdomList = tempVdomList.Values.ToList();
            // Numbered names come first in ascending order, followed by unrecognized names in
            // their input order; for example, [dmz, vsys3, vsys1] returns [vsys1, vsys3, dmz].
            rVdomList.AddRange(unrecognizedVdomName);
            return rVdomList;
        }


        /// <summary>
        /// The array is a fixed first token followed by flag/value pairs. Any output model other
        /// than FMGR is sent as LORNELIO, and EnableVDOM is sent as 1 or 0.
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

                return param.ToArray();
            }
        }
        
        /// <summary>
        /// Options are appended in a fixed order and joined with semicolons. Discard plus table
        /// size gives two codes joined by one semicolon, and no selected options gives an empty
        /// string.
        /// </summary>
        public override string GetConversionOptionsString()
        {
            List<string> confOptionList = new List<string>();
            if (DiscardUnreferencedObj) confOptionList.Add(ConversionOptionLoader.OptStrDiscardUnreferenced);
            if (SetSourceComment) confOptionList.Add(ConversionOptionLoader.OptStrIncludeConfigLines);
            if (RestrictedAddressMatch) confOptionList.Add(ConversionOptionLoader.OptStrIgnoreAllString);
            if (UseTableSizeFor1200DAndAbove) confOptionList.Add(ConversionOptionLoader.OptStrTableSize1200DAbove);
            return String.Join(";", confOptionList);
        }

    }
}
