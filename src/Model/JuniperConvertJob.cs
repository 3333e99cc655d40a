/*
 * Describes a conversion job for Juniper configurations. The constructor reads feature flags from
 * an options text file. The job builds the argument arrays that the three engine phases receive,
 * each starting with a fixed "ForCompatibility" entry followed by flag/value pairs. It also builds
 * a semicolon-joined summary of the chosen options, and the phase-three array embeds that summary.
 * The VDOM list is loaded from the engine's JSON output after the VDOM parse.
 */
using System;
using System.Linq;
using System.IO;
using System.Collections.Generic;

using Newtonsoft.Json;
using DalneTec.Model.Tuning;

namespace DalneTec.Model
{
    /// <summary>
    /// Most Juniper flags below start false and are switched on only by lines in the options file.
    /// </summary>
    public class JuniperConvertJob : VdomConvertJob
    {
        // Juniper specific options
        public bool JuniperConvIntfComment { get; set; }

        public bool JuniperConvAddrComment { get; set; }

        public bool JuniperConvServComment { get; set; }

        public bool JuniperConvRuleComment { get; set; }

        public bool JuniperPolicyReviewMemo { get; set; }

        public bool JuniperAssociatedIntf { get; set; }

        public bool JuniperDscpMatch { get; set; }

        // Route-based VPN option
        public bool JuniperRouteBased { get; set; }

        public override Vendors CurrentVendor
        {
            get { return Vendors.Juniper; }
        }

        /// <summary>
        /// A JSON null result leaves VdomList unchanged. Any deserialization error is logged and
        /// rethrown as a new exception with a generic message, so the original error is kept only
        /// in the log.
        /// </summary>
        protected override void LoadForVDOMParse(String JsonStr)
        {
            try
            {
                var VDOMObject = JsonConvert.DeserializeObject<ConvertVDOMPhaseOutputObject>(JsonStr);
                if (VDOMObject != null)
                    VdomList = VDOMObject.VDOMs;
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error(ex.Message);
                throw new Exception("Unsupported configuration file format.\nFor assistance please contact\nsupport@vendor.example.");
            }
        }

        /// <summary>
        /// Reading the options file here means a missing JuniperOptions.txt makes construction
        /// throw. The relative path resolves against the process's current directory.
        /// </summary>
        public JuniperConvertJob()
        {
            JuniperReadOptions();
        }

        /// <summary>
        /// Reads the file line by line, skipping empty lines and lines starting with '#'. Matching
        /// is by substring, so any line containing a phrase switches its flag on, and flags are
        /// never switched back off except by "no comment", which clears the four comment flags.
        /// Order matters: "rule comment" then "no comment" leaves rule comments off, while the
        /// reverse order leaves them on.
        /// </summary>
        public void JuniperReadOptions()
        {
            string line = "";

            string OptionFilePath = "JuniperOptions.txt";
            using (System.IO.StreamReader file = new System.IO.StreamReader(OptionFilePath))
            {
                try
                {
                    while ((line = file.ReadLine()) != null)
                    {
                        if (!String.IsNullOrEmpty(line))
                        {
                            if (line[0] != '#')
                            {
                                if (line.Contains("interface comment")) JuniperConvIntfComment = true;
                                if (line.Contains("address comment")) JuniperConvAddrComment = true;
                                if (line.Contains("service comment")) JuniperConvServComment = true;
                                if (line.Contains("rule comment")) JuniperConvRuleComment = true;

                                if (line.Contains("no comment"))
                                {
                                    JuniperConvIntfComment = false;
                                    JuniperConvAddrComment = false;
                                    JuniperConvServComment = false;
                                    JuniperConvRuleComment = false;
                                }

                                if (line.Contains("policy review memo")) JuniperPolicyReviewMemo = true;
                                if (line.Contains("associated-interface")) JuniperAssociatedIntf = true;
                                // This line sets an inherited flag, which phase three uses only
                                // for JunOS.
                                if (line.Contains("central-NAT merge")) EnableCentralNATMerge = true;
                                if (line.Contains("dscp match")) JuniperDscpMatch = true;
                            }
                        }
                    }
                }
                catch (Exception exc)
                {
                    throw exc;
                }
            }
        }
        
        /// <summary>
        /// These are printed in the options summary only for the JunOS series.
        /// </summary>
        public NATMergeDepth JuniperSourceNatMergeDepth;
        public NATMergeDepth JuniperStaticNatMergeDepth;
        public NATMergeDepth JuniperDestinationNatMergeDepth;

        //This is a calling parameter for phase one parser.
        public override string[] EngineDLLParamPhase1
        {
            get
            {
                List<String> engineDLLParamList = new List<String>();

                engineDLLParamList.Add("ForCompatibility");

                //2nd(Vendor): Required (converted in GetVendorStr)
                engineDLLParamList.Add("-mode");
                engineDLLParamList.Add(GetVendorStr(CurrentVendor));

                //3rd(Series): Required (converted in GetVenderSeriesStr)
                engineDLLParamList.Add("-series");
                engineDLLParamList.Add(GetVenderSeriesStr(VenderSeries));

                //4th(Config file path): Required (File path with double quotes)
                engineDLLParamList.Add("-config");
                engineDLLParamList.Add(SourceConfigFilePath);

                //5th(Output Directory): Required (directory)
                engineDLLParamList.Add("-dstdir");
                engineDLLParamList.Add(OutputDir);

                //6th(GaldaviaModel Option): Required (LORNELIO, Others TBD)
                engineDLLParamList.Add("-ftmode");
                switch (GaldaviaOutputModel)
                {
                    case GaldaviaModels.FMGR:
                        engineDLLParamList.Add("FMGR");
                        break;
                    case GaldaviaModels.LORNELIO:
                        engineDLLParamList.Add("LORNELIO");
                        break;
                    default:
                        engineDLLParamList.Add("LORNELIO");
                        break;
                }

                //7th(GaldaviaModel Version): Required (Primary Version only)
                engineDLLParamList.Add("-ftos");
                engineDLLParamList.Add("5");

                // 8th(Associated Interface): Required (1: true, 0: false)
                engineDLLParamList.Add("-associatedintf");
                engineDLLParamList.Add(JuniperAssociatedIntf ? "1" : "0");

                return engineDLLParamList.ToArray();
            }
        }

        /// <summary>
        /// Maps the target OS version to its minor digit: OS52 to "2", OS54 to "4", OS56 to "6",
        /// and any other value also to "4".
        /// </summary>
        private string FOSVersionStr
        {
            get
            {
                if (GaldaviaOSVer == GaldaviaOSVersion.OS52)
                {
                    return "2";
                }
                else if (GaldaviaOSVer == GaldaviaOSVersion.OS54)
                {
                    return "4";
                }
                else if (GaldaviaOSVer == GaldaviaOSVersion.OS56)
                {
                    return "6";
                }

                return "4";
            }
        }

        //This is a calling parameter for phase two parser.
        public override string[] EngineDLLParamPhase2
        {
            get
            {
                List<String> engineDLLParamList = new List<String>();

                engineDLLParamList.Add("ForCompatibility");

                //2nd(Vendor): Required (converted in GetVendorStr)
                engineDLLParamList.Add("-mode");
                engineDLLParamList.Add(GetVendorStr(CurrentVendor));

                //3rd(Series): Required (converted in GetVenderSeriesStr)
                engineDLLParamList.Add("-series");
                engineDLLParamList.Add(GetVenderSeriesStr(VenderSeries));

                //4th(Config file path): Required (File path with double quotes)
                engineDLLParamList.Add("-config");
                engineDLLParamList.Add(SourceConfigFilePath);

                //5th(Output Directory): Required (directory)
                engineDLLParamList.Add("-dstdir");
                engineDLLParamList.Add(OutputDir);

                //6th(Subpath inside output directory): Required
                engineDLLParamList.Add("-dstsubpath");
                engineDLLParamList.Add(OutputSubDir);

                //7th(GaldaviaModel Option): Required (LORNELIO, Others TBD)
                engineDLLParamList.Add("-ftmode");
                switch (GaldaviaOutputModel)
                {
                    case GaldaviaModels.FMGR:
                        engineDLLParamList.Add("FMGR");
                        break;
                    case GaldaviaModels.LORNELIO:
                        engineDLLParamList.Add("LORNELIO");
                        break;
                    default:
                        engineDLLParamList.Add("LORNELIO");
                        break;
                }

                //8th(GaldaviaModel Version): Required (Primary Version only)
                engineDLLParamList.Add("-ftos");
                engineDLLParamList.Add("5");

                //9th(GaldaviaModel Minor Version): Required
                engineDLLParamList.Add("-fosminorversion");
                engineDLLParamList.Add(FOSVersionStr);

                // 10th(Interface Comment): Required (1: true, 0: false)
                engineDLLParamList.Add("-intfcomment");
                engineDLLParamList.Add(JuniperConvIntfComment ? "1" : "0");
                // 11th(Address Comment): Required (1: true, 0: false)
                engineDLLParamList.Add("-addrcomment");
                engineDLLParamList.Add(JuniperConvAddrComment ? "1" : "0");
                // 12th(Service Comment): Required (1: true, 0: false)
                engineDLLParamList.Add("-servcomment");
                engineDLLParamList.Add(JuniperConvServComment ? "1" : "0");
                // 13th(Rule Comment): Required (1: true, 0: false)
                engineDLLParamList.Add("-rulecomment");
                engineDLLParamList.Add(JuniperConvRuleComment ? "1" : "0");

                // 14th(Policy Review Memo): Required (1: true, 0: false)
                engineDLLParamList.Add("-policyreview");
                engineDLLParamList.Add(JuniperPolicyReviewMemo ? "1" : "0");

                // 15th(Associated Interface): Required (1: true, 0: false)
                engineDLLParamList.Add("-associatedintf");
                engineDLLParamList.Add(JuniperAssociatedIntf ? "1" : "0");

                // 16th(DSCP Match): Required (1: true, 0: false)
                engineDLLParamList.Add("-dscpmatch");
                engineDLLParamList.Add(JuniperDscpMatch ? "1" : "0");

                // 17th(Route Based IPsec VPN): Required (1: true, 0: false)
                engineDLLParamList.Add("-routebased");
                engineDLLParamList.Add(JuniperRouteBased ? "1" : "0");

                // 18th(Table size): Required "1200DAndAbove"
                engineDLLParamList.Add("-usetblsize");
                // The table-size value comes from the inherited helper, given the 1200D-and-above
                // flag.
                engineDLLParamList.Add(GetTargetPlatformTableSize(this.UseTableSizeFor1200DAndAbove));

                return engineDLLParamList.ToArray();
            }
        }

        //Get conversion option string by delimiter
        public override string GetConversionOptionsString()
        {
            List<String> optionStrings = new List<String>();

            if (DiscardUnreferencedObj)
            {
                optionStrings.Add(DalneTec.Controls.ConversionOptionLoader.OptStrDiscardUnreferenced);
            }

            if (SetSourceComment)
            {
                optionStrings.Add(DalneTec.Controls.ConversionOptionLoader.OptStrIncludeConfigLines);
            }

            if (UseTableSizeFor1200DAndAbove)
            {
                optionStrings.Add(DalneTec.Controls.ConversionOptionLoader.OptStrTableSize1200DAbove);
            }

            if (this.JuniperRouteBased)
            {
                optionStrings.Add("IPSec options : \"Route-Based\"");
            }
            else
            {
                optionStrings.Add("IPSec options : \"Policy-Based\"");
            }

            optionStrings.Add("NAT Merge:"); // Juniper specific NAT Merge Merge depth selection
            
            if (this.VenderSeries == VendorModels.JunOS)
            {
                optionStrings.Add("  Source NAT merge accuracy: \"" + JuniperSourceNatMergeDepth.ToString() + "\"");
                optionStrings.Add("  Destination NAT merge accuracy: \"" + JuniperDestinationNatMergeDepth.ToString() + "\"");
                optionStrings.Add("  Static merge accuracy: \"" + JuniperStaticNatMergeDepth.ToString() + "\"");
            }

            return String.Join(";", optionStrings);
        }

        // (JunOS Specific)
        public string LastChangedInfo { get; set; }

        //This is a calling parameter for phase three parser.
        public override string[] EngineDLLParamPhase3
        {
            get
            {
                List<String> engineDLLParamList = new List<String>();

                engineDLLParamList.Add("ForCompatibility");

                //2nd(Vendor): Required (converted in GetVendorStr)
                engineDLLParamList.Add("-mode");
                engineDLLParamList.Add(GetVendorStr(CurrentVendor));

                //3rd(Series): Required (converted in GetVenderSeriesStr)
                engineDLLParamList.Add("-series");
                engineDLLParamList.Add(GetVenderSeriesStr(VenderSeries));

                //4th(Output Directory): Required (directory)
                engineDLLParamList.Add("-dstdir");
                engineDLLParamList.Add(OutputDir);

                //5th(Subpath inside output directory): Required
                engineDLLParamList.Add("-dstsubpath");
                engineDLLParamList.Add(OutputSubDir);

                //6th(Conversion Option String): Not Required
                engineDLLParamList.Add("-options");
                engineDLLParamList.Add(GetConversionOptionsString());

                //7th(GaldaviaModel Option): Required (LORNELIO, Others TBD)
                engineDLLParamList.Add("-ftmode");
                switch (GaldaviaOutputModel)
                {
                    case GaldaviaModels.FMGR:
                        engineDLLParamList.Add("FMGR");
                        break;
                    case GaldaviaModels.LORNELIO:
                        engineDLLParamList.Add("LORNELIO");
                        break;
                    default:
                        engineDLLParamList.Add("LORNELIO");
                        break;
                }


                //8th(GaldaviaModel Version): Required (Primary Version only), v4.00 to 4; v5.00 to 5;
                engineDLLParamList.Add("-ftos");
                engineDLLParamList.Add("5");

                //9th(Interface Comment): Required (1: true, 0: false)
                engineDLLParamList.Add("-intfcomment");
                engineDLLParamList.Add(JuniperConvIntfComment ? "1" : "0");

                //10th(Address Comment): Required (1: true, 0: false)
                engineDLLParamList.Add("-addrcomment");
                engineDLLParamList.Add(JuniperConvAddrComment ? "1" : "0");

                //11th(Service Comment): Required (1: true, 0: false)
                engineDLLParamList.Add("-servcomment");
                engineDLLParamList.Add(JuniperConvServComment ? "1" : "0");

                //12th(Rule Comment): Required (1: true, 0: false)
                engineDLLParamList.Add("-rulecomment");
                engineDLLParamList.Add(JuniperConvRuleComment ? "1" : "0");

                //13th(Policy Review Memo): Required (1: true, 0: false)
                engineDLLParamList.Add("-policyreview");
                engineDLLParamList.Add(JuniperPolicyReviewMemo ? "1" : "0");

                //14th(Associated Interface): Required (1: true, 0: false)
                engineDLLParamList.Add("-associatedintf");
                engineDLLParamList.Add(JuniperAssociatedIntf ? "1" : "0");

                // 15th(GaldaviaModel Minor Version): Required
                engineDLLParamList.Add("-fosminorversion");
                engineDLLParamList.Add(FOSVersionStr);

                //16th(Central NAT Option):  
                if (EnableCentralNATMerge && this.VenderSeries == VendorModels.JunOS)
                {
                    engineDLLParamList.Add("-centralnat");
                    engineDLLParamList.Add("1");
                }

                // 17th(Enable VDOM): Required (1: true, 0: false)
                engineDLLParamList.Add("-enablevdom");
                engineDLLParamList.Add(EnableVDOM ? "1" : "0");

                // 18th(Table size): Required "1200DAndAbove"
                engineDLLParamList.Add("-usetblsize");
                engineDLLParamList.Add(GetTargetPlatformTableSize(this.UseTableSizeFor1200DAndAbove));

                return engineDLLParamList.ToArray();
            }
        }
    }
}
