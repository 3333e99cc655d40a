/*
 * Describes a conversion job for Lucent configurations. It builds the phase-two engine arguments
 * and the options summary from shared base settings plus three zone-rule flags. It also stores the
 * partitions and firewalls the user selected.
 */
using System;
using System.Linq;
using System.IO;
using System.Collections.Generic;

namespace DalneTec.Model
{
    class LucentConvertJob : ConvertJob
    {
        public List<string> FirewallList;
        public List<string> PartitionList;

        public override Vendors CurrentVendor
        {
            get { return Vendors.Lucent; }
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

                //8th(GaldaviaModel Version): Required (Primary Version only), v4.00 to 4; v5.00 to 5;
                engineDLLParamList.Add("-ftos");
                engineDLLParamList.Add("5");

                //9th   (ZoneRule setting):
                engineDLLParamList.Add("-hostbehindzone");
                engineDLLParamList.Add(EnableLucentHostBehindZone ? "1" : "0");

                //10th   (ZoneRule setting):
                engineDLLParamList.Add("-zonerulesetmerge");
                engineDLLParamList.Add(EnableLucentZoneRuleSetMerge ? "1" : "0");

                //11th   (ZoneRule setting):
                engineDLLParamList.Add("-administrativezone");
                engineDLLParamList.Add(EnableLucentAdministrativeZone ? "1" : "0");

                // 12th(Table size): Required "1200DAndAbove"
                engineDLLParamList.Add("-usetblsize");
                engineDLLParamList.Add(GetTargetPlatformTableSize(this.UseTableSizeFor1200DAndAbove));

                return engineDLLParamList.ToArray();
            }
        }

        /// <summary>
        /// Adds one fixed option text per enabled flag in a fixed order and joins them with ';'.
        /// With no flag set the result is an empty string.
        /// </summary>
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


            if (EnableLucentHostBehindZone)
            {
                optionStrings.Add(DalneTec.Controls.ConversionOptionLoader.OptStrHostBehindZoneString);
            }

            if (EnableLucentZoneRuleSetMerge)
            {
                optionStrings.Add(DalneTec.Controls.ConversionOptionLoader.OptStrIntraPartitionString);
            }

            if (EnableLucentAdministrativeZone)
            {
                optionStrings.Add(DalneTec.Controls.ConversionOptionLoader.OptStrAdministrativeZoneString);
            }

            if (UseTableSizeFor1200DAndAbove)
            {
                optionStrings.Add(DalneTec.Controls.ConversionOptionLoader.OptStrTableSize1200DAbove);
            }

            return String.Join(";", optionStrings);
        }

        /// <summary>
        /// Appends instead of replacing, so repeated calls build up the list and keep duplicates.
        /// The list is created on first use.
        /// </summary>
        public void KeepSelectedVDOMList(List<string> SelectedPartitions)
        {
            if(PartitionList == null)
            {
                PartitionList = new List<string>();
            }
            
            PartitionList.AddRange(SelectedPartitions);
        }

        /// <summary>
        /// Stores the caller's list itself, so later changes to it show up here.
        /// </summary>
        public void KeepSelectedFirewallList(List<string> SelectedFirewalls)
        {
            FirewallList = SelectedFirewalls;
        }
    }
}
