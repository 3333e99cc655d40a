/*
 * Converts a Sonicwall source through the VDOM-based job. Constructing it reads
 * SonicwallOptions.txt, a path relative to the process working directory, and sets two flags from
 * it, so a missing or unreadable file makes the constructor throw. The VDOM-phase JSON supplies
 * the VDOM list. Phase 3 receives a flag/value argument array that embeds the semicolon-joined
 * option string and the policy-review flag.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DalneTec.Controls;
using Newtonsoft.Json;

namespace DalneTec.Model
{
    public class SonicwallConvertJob : VdomConvertJob
    {
        public bool SonicwallPolicyReviewMemo { get; set; }

        public bool SonicwallIgnoreMatchAll { get; set; }

        public override Vendors CurrentVendor
        {
            get { return Vendors.Sonicwall; }
        }

        public SonicwallConvertJob()
        {
            SonicwallReadOptions();
        }

        /// <summary>
        /// Each line that is non-empty and does not start with # is searched for two phrases
        /// anywhere in it, and a line holding both sets both flags. For example, # policy review
        /// memo is skipped, while enable policy review memo sets SonicwallPolicyReviewMemo.
        /// </summary>
        public void SonicwallReadOptions()
        {
            String line = "";
            String strPath = "SonicwallOptions.txt";
            using (StreamReader sr = new StreamReader(strPath))
            {
                try
                {
                    while ((line = sr.ReadLine()) != null)
                    {
                        if (!String.IsNullOrEmpty(line) && (line[0] != '#'))
                        {
                            // The flags are only ever set to true here, so reading the file again
                            // never clears one that an earlier read or a caller turned on.
                            if (line.Contains("policy review memo"))
                            {
                                SonicwallPolicyReviewMemo = true;
                            }
                            if (line.Contains("ignore address match for all"))
                            {
                                SonicwallIgnoreMatchAll = true;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }
        protected override void LoadForVDOMParse(String JsonStr)
        {
            try
            {
                ConvertVDOMPhaseOutputObject output = JsonConvert.DeserializeObject<ConvertVDOMPhaseOutputObject>(JsonStr);
                if (output != null)
                {
                    // Names keep the order they have in the JSON, and a missing VDOMs list becomes
                    // an empty list; if the whole JSON deserializes to null, VdomList is left as
                    // it was.
                    VdomList = output.VDOMs;
                    if (VdomList == null)
                    {
                        VdomList = new List<string>();
                    }
                }
            }
            catch (Exception ex)
            {
                // The underlying error text is kept only in the log; callers see the fixed message
                // below.
                ConverterManager.Instance.CurrentLogger.Error(ex.Message);
                throw new Exception("Unsupported configuration file format.\n" +
                    "For assistance please contact\n" +
                    "feedback@converter.example" + ".");
            }

        }

        public override String GetConversionOptionsString()
        {
            // Uses the same fixed order and semicolon joining as PANConvertJob, so it gives an
            // empty string when no option is set.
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

        public override String[] EngineDLLParamPhase3
        {
            get
            {
                List<string> smList = new List<string>();
                smList.Add("ForCompatibility");
                smList.Add("-mode");
                smList.Add(GetVendorStr(this.CurrentVendor));
                smList.Add("-series");
                smList.Add(GetVenderSeriesStr(this.VenderSeries));
                smList.Add("-dstdir");
                smList.Add(this.OutputDir);
                smList.Add("-dstsubpath");
                smList.Add(this.OutputSubDir);
                smList.Add("-options");
                // The joined option string is passed as one value after -options, and the
                // SonicwallPolicyReviewMemo flag read from the options file becomes 1 or 0 after
                // -policyreview.
                smList.Add(this.GetConversionOptionsString());
                smList.Add("-ftmode");
                // Any output model other than FMGR falls back to LORNELIO.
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
                smList.Add("-policyreview");
                smList.Add(this.SonicwallPolicyReviewMemo ? "1" : "0");
                smList.Add("-usetblsize");
                smList.Add(this.GetTargetPlatformTableSize(this.UseTableSizeFor1200DAndAbove));
                return smList.ToArray();
            }
        }
    }
}
