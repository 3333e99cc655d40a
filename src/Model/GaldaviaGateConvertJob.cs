/*
 * Converts a parsed source firewall configuration into a configuration for a target device. The
 * target is described either by a second config file or by a backup and interface list fetched
 * through APIJob. DoConvertForFirstPhase parses both configs and collects the VDOM and interface
 * lists. DoLORNELIOConversion then builds converted clones of the source, either one per VDOM or a
 * single combined one. ApplyRuleSet and DoConvertForSecondPhase work on those outputs, and the
 * second phase writes the files through DoConvertForThirdPhase, so the calls must follow that
 * order. The version-step properties decide which conversion steps run, based on version numbers
 * read from both configs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing.Drawing2D;
using System.IO;
using Newtonsoft.Json;

namespace DalneTec.Model
{
    //
    // Represent Fortigate Convert Job
    //
    public class GaldaviaGateConvertJob : ConvertJob
    {
        /// <summary>
        /// Parsed source configuration. Unit conversions work on clones of it, so it stays as
        /// parsed and can be converted once per VDOM.
        /// </summary>
        public GaldaviaGate lornelio;
        /// <summary>
        /// Parsed target configuration. It comes from TargetConfigFilePath in file mode, or from
        /// the API backup in API mode.
        /// </summary>
        public GaldaviaGate targetdev;
        public GaldaviaGate outputGaldaviaGate;
        /// <summary>
        /// Keyed by VDOM name and filled only when LORNELIOSplitVdoms is set; otherwise
        /// outputGaldaviaGate holds the single result.
        /// </summary>
        public Dictionary<string, GaldaviaGate> outputGaldaviaVdom;
        /// <summary>
        /// Original names of every interface in the target config, flattened across all map keys;
        /// only filled in file mode.
        /// </summary>
        public List<string> listTargetDevIntfName;
        public string TargetConfigFilePath;
        public bool Do43To50ConversionOpt;
        public bool Do4350To52Conversion;
        public bool Do435052To54Conversion;
        /// <summary>
        /// Version numbers set by GetInputAndOutputFOSVersion; each is left at 0 when its version
        /// string cannot be split into the expected parts.
        /// </summary>
        private int nInputMajor;
        private int nInputMinor;
        private int nOutputMajor;
        private int nOutputMinor;
        public string strFullConfigFilePath;

        public bool LORNELIOSplitVdoms;
        public bool LORNELIORestorableConfig;
        public bool IsAPIMode;

        /// <summary>
        /// True when the explicit option is set, or when a later-step flag is set and the major
        /// version goes from 4 to 5. Example: source 4.3, target 5.2 with Do4350To52Conversion
        /// gives true; source 5.0, target 5.2 gives false.
        /// </summary>
        public bool Do43To50Conversion
        {
            get
            {
                if (Do43To50ConversionOpt)
                {
                    return true;
                }

                if (Do4350To52Conversion || Do435052To54Conversion)
                {
                    if (nInputMajor == 4 && nOutputMajor == 5)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Needs a 5.2 or 5.4 target and a 4.x or 5.0 source. Example: source 5.0, target 5.4 with
        /// either flag gives true; source 5.2 gives false, since that step is already done.
        /// </summary>
        public bool Do50To52Conversion
        {
            get
            {
                if (Do4350To52Conversion || Do435052To54Conversion)
                {
                    if (nOutputMajor == 5 && (nOutputMinor == 2 || nOutputMinor == 4))
                    {
                        if (nInputMajor == 4 || (nInputMajor == 5 && nInputMinor == 0))
                        {
                            return true;
                        }
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Only Do435052To54Conversion enables this step, for a 5.4 target and a source of 4.x or
        /// 5.0–5.3. For 4.3 to 5.4 with that flag, all three step properties are true, so the full
        /// chain runs.
        /// </summary>
        public bool Do52To54Conversion
        {
            get
            {
                if (Do435052To54Conversion && nOutputMajor == 5 && nOutputMinor == 4)
                {
                    if (nInputMajor == 4 || (nInputMajor == 5 && nInputMinor < 4))
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Recomputes all four version numbers from scratch on every call. Only a source or target
        /// string with exactly two dot-separated parts is accepted: "5.2" gives 5 and 2, while
        /// "5.2.1" leaves 0 and 0. int.Parse throws on non-numeric parts.
        /// </summary>
        private void GetInputAndOutputFOSVersion()
        {
            nInputMajor = 0;
            nInputMinor = 0;

            lornelio.ExtractVersionInfo();
            if (!string.IsNullOrEmpty(lornelio.strFOSVersion))
            {
                var sVersion = lornelio.strFOSVersion.Split(new char[] { '.' });
                if (sVersion.Length == 2)
                {
                    nInputMajor = int.Parse(sVersion[0]);
                    nInputMinor = int.Parse(sVersion[1]);
                }
            }

            nOutputMajor = 0;
            nOutputMinor = 0;

            // The API version string loses its first character before splitting, and two or more
            // parts are accepted. For example, "v5.4.1" becomes "5.4.1", giving 5 and 4.
            if (IsAPIMode)
            {
                var sVersion = APIJob.OSVersion;
                sVersion = sVersion.Remove(0, 1);
                var sVersionArray = sVersion.Split(new char[] { '.' });

                if (sVersionArray.Length >= 2)
                {
                    nOutputMajor = int.Parse(sVersionArray[0]);
                    nOutputMinor = int.Parse(sVersionArray[1]);
                }
            }
            else
            {
                targetdev.ExtractVersionInfo();
                if (!string.IsNullOrEmpty(targetdev.strFOSVersion))
                {
                    var sVersion = targetdev.strFOSVersion.Split(new char[] { '.' });
                    if (sVersion.Length == 2)
                    {
                        nOutputMajor = int.Parse(sVersion[0]);
                        nOutputMinor = int.Parse(sVersion[1]);
                    }
                }
            }
        }

        public override Vendors CurrentVendor
        {
            get { return Vendors.Garleto; }
        }

        /// <summary>
        /// Any exception while parsing is logged and turned into Failed_HIDE with a generic message
        /// in engineLog. engineErr always comes back empty.
        /// </summary>
        private ConvertOperationStatus ParseConfigFile(string configFile, string targetDevFile, out string engineErr, out string engineLog)
        {
            engineErr = "";
            engineLog = "";

            try
            {
                // Parse the source configuration
                lornelio = new GaldaviaGate(configFile, this);
                // VdomList comes from the source config and drives the per-VDOM loops in later
                // phases.
                VdomList = lornelio.CollectVdomList();

                // Parse the target device information
                if (!IsAPIMode)
                {
                    targetdev = new GaldaviaGate(targetDevFile, this);
                    var mapListTargetDev = targetdev.CollectInterfaceList();
                    listTargetDevIntfName = new List<string>();
                    // Interfaces from every map key are merged into one flat list, so the key they
                    // came from is lost.
                    foreach (var item in mapListTargetDev)
                    {
                        foreach (var innerItem in item.Value)
                        {
                            listTargetDevIntfName.Add(innerItem.OrigName);
                        }
                    }
                }
                else
                {
                    // The GaldaviaGate constructor reads from a path, so the backup text is written
                    // to a temp file and deleted once parsed. If parsing throws, the temp file is
                    // left behind.
                    var sTempFile = System.IO.Path.GetTempFileName();
                    string sBackupFile = APIJob.BackUpConfig();

                    StreamWriter sw = new StreamWriter(sTempFile);
                    sw.Write(sBackupFile);
                    sw.Close();

                    targetdev = new GaldaviaGate(sTempFile, this);
                    System.IO.File.Delete(sTempFile);
                }

                // These are taken from the source lornelio. In API mode listTargetDevIntfName is not
                // filled; GetInterfaceListByAPI supplies target interfaces instead.
                InterfaceMappingListDictionary = lornelio.CollectInterfaceList();
                // Both dictionaries describe the source config and are what the user's interface
                // mapping is built on.
                VLanLoopbackListDictionary = lornelio.CollectVLanList();
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Parse Failed: " + ex.Message);
                engineLog = "Unsupported configuration file format.\nFor assistance please contact\nsupport@vendor.example.";
                return ConvertOperationStatus.Failed_HIDE;
            }

            return ConvertOperationStatus.Succeed;
        }

        /// <summary>
        /// Asks the API job for the target device's interfaces and returns them as an array.
        /// </summary>
        public string[] GetInterfaceListByAPI()
        {
            string[] interfaceList = null;
            List<string> listInterface = APIJob.GetTargetDeviceInterface();
            interfaceList = listInterface.ToArray();

            return interfaceList;
        }

        // This is called the first time after parsing the configuration file
        public override IConvertResult DoConvertForFirstPhase(List<string> selectedVDOM)
        {
            IConvertResult convResult = null;

            try
            {
                ConverterManager.Instance.CurrentLogger.Info("Parse: " + SourceInfo);

                String engineErr;
                String engineLog;

                // Prepare the output directory
                try
                {
                    OutputDir = OutputDirBase;
                    PrepareOutputDir(OutputDir);
                }
                catch (Exception e)
                {
                    convResult = new ConvertResult("Fail to Prepare the Output Directory: " + e.Message, ConvertOperationStatus.Failed_SHOW);
                    this.CurrentResult = convResult;                    
                    return convResult;
                }

                SetConvertJobInfo("Parser running ...");

                var convertStatus = ParseConfigFile(SourceConfigFilePath, TargetConfigFilePath, out engineErr, out engineLog);
                SetConvertJobInfo("Parser running complete ...");

                convResult = new ConvertResult(engineErr, (int)convertStatus, engineLog);
                this.CurrentResult = convResult;
                return convResult;
            }
            catch (Exception ex)
            {
                // The parsing may fail drastically due to unknown config file format
                ConverterManager.Instance.CurrentLogger.Error("Parse Failed: " + ex.Message);

                convResult = new ConvertResult("Unsupported configuration file format.\nFor assistance please contact\nsupport@vendor.example.", ConvertOperationStatus.Failed_HIDE);
                this.CurrentResult = convResult;
                return convResult;
            }
        }

        /// <summary>
        /// Rebuilds the output on each call, discarding earlier results. In split mode each VDOM
        /// gets its own converted clone; a repeated name in VdomList would make Dictionary.Add
        /// throw. Always returns Succeed, so failures surface only as exceptions.
        /// </summary>
        public ConvertOperationStatus DoLORNELIOConversion()
        {
            if (LORNELIOSplitVdoms)
            {
                // split vdom
                outputGaldaviaVdom = new Dictionary<string, GaldaviaGate>();

                foreach (var vdom in VdomList)
                {
                    var listSpecificVdom = new List<string>() { vdom };
                    var tempLORNELIO = DoLORNELIOUnitConversion(listSpecificVdom);
                    // CurrentVdom is set on the returned object after conversion, so in restorable
                    // mode it lands on the merged target clone.
                    tempLORNELIO.CurrentVdom = vdom;

                    outputGaldaviaVdom.Add(vdom, tempLORNELIO);
                }
            }
            else
            {
                // single config
                outputGaldaviaGate = DoLORNELIOUnitConversion(VdomList);
            }

            return ConvertOperationStatus.Succeed;
        }

        /// <summary>
        /// Works on a clone, so lornelio stays untouched across repeated per-VDOM calls.
        /// </summary>
        public GaldaviaGate DoLORNELIOUnitConversion(List<string> listVdom)
        {
            var lornelioConvert = lornelio.Clone();

            // Order matters: target info is copied first, then VDOMs outside listVdom are removed,
            // then the user's interface mapping is applied. The version numbers are re-read before
            // the step properties below are checked.
            lornelioConvert.CopyConfigInfo(targetdev);
            lornelioConvert.CleanupVdomConfig(listVdom);
            lornelioConvert.ConfigInterfaceUserInput(this.InterfaceMappingListDictionary, this.InterfaceResolveList);
            GetInputAndOutputFOSVersion();

            // Steps run in ascending order on the same clone, so each one sees the previous step's
            // output.
            if (this.Do43To50Conversion)
            {
                Convert43_50 convert43_50 = new Convert43_50(lornelioConvert);
                convert43_50.ConvertConfig43To50();
            }

            if (this.Do50To52Conversion)
            {
                Convert50_52 convert50_52 = new Convert50_52(lornelioConvert);
                convert50_52.ConvertConfig50To52();
            }

            if (this.Do52To54Conversion)
            {
                Convert52_54 convert52_54 = new Convert52_54(lornelioConvert);
                convert52_54.ConvertConfig52To54();
            }

            lornelioConvert.RemovePhyscalIntfTypeSetting();
            lornelioConvert.RemoveUUIDSetting();

            if (LORNELIOSplitVdoms)
            {
                // In split mode listVdom always holds exactly one VDOM, which DoLORNELIOConversion sets
                // up.
                string sCurrentVdom = listVdom[0];

                // In split mode the hostname is replaced by the VDOM name. A non-root VDOM is
                // renamed to root, so each split config uses root as its VDOM name.
                lornelioConvert.ReplaceHostName(sCurrentVdom);

                if (sCurrentVdom != "root")
                {
                    lornelioConvert.ReplaceVdomNameByRoot(sCurrentVdom);
                }
            }

            // Runs in both modes, before the optional merge into the target config.
            lornelioConvert.ResetAdminPassword();

            // Restorable output drops admin and wireless WTP settings, appends the converted
            // config onto a clone of the target config, and returns that combined object in place
            // of the converted clone.
            if (LORNELIORestorableConfig)
            {
                lornelioConvert.RemoveAdminSettings();
                lornelioConvert.RemoveWirelessControllerWtp();

                var temp = targetdev.Clone();
                temp.AppendOutputFile(lornelioConvert);

                lornelioConvert = temp;
            }

            return lornelioConvert;
        }

        // This is called the second time by users changing the additional rule sets
        public ConvertOperationStatus ApplyRuleSet(List<AdditionalRule> ruleList)
        {            
            // Split mode applies rules per VDOM and skips VDOMs without converted output. Either
            // mode expects DoLORNELIOConversion to have run first, or the output is null.
            if (LORNELIOSplitVdoms)
            {                
                foreach (var vdom in VdomList)
                {
                    if (outputGaldaviaVdom.ContainsKey(vdom))
                    {
                        // This local hides the lornelio field; the field still holds the parsed
                        // source.
                        GaldaviaGate lornelio = outputGaldaviaVdom[vdom];
                        lornelio.ApplyRuleSet(ruleList);                      
                    }
                }                        
            }else
            {   
                 outputGaldaviaGate.ApplyRuleSet(ruleList);  
            }

            return ConvertOperationStatus.Succeed;
        }

        // This is the second-step conversion called when the user click the Generate button
        // When the function returns, the output directory (and the file) of the conversion is complete
        public override IConvertResult DoConvertForSecondPhase(List<string> selectedVDOM)
        {
            IConvertResult convResult = null;

            try
            {
                ConverterManager.Instance.CurrentLogger.Info("Convert: " + SourceInfo);

                string engineErr = "";
                string engineLog = "";
                // Placeholder only; it is replaced by the third-phase result.
                convResult = new ConvertResult(engineErr, 0, engineLog);

                // Prepare the output directory
                OutputSubDir = this.LORNELIOSplitVdoms ? "GaldaviaVdom" : "GaldaviaGate";
                var outputDir = System.IO.Path.Combine(this.OutputDirBase, OutputSubDir);
                PrepareOutputDir(outputDir);

                // Tuning in Fortigate may not be necessary. As of 10/22/2013, no tuning job for Fortigate so far. Create the junk variable for now.
                var configCollection = new Tuning.ConfigurationCollection();
                Tuning.ITuningJob tuningJob = new Tuning.TuningJob(configCollection);

                convResult = DoConvertForThirdPhase(tuningJob); // Call DoConvertForThirdPhase to generate the configuration file and report

                this.CurrentResult = convResult;
                return convResult;
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Convert exception: " + ex.Message);

                convResult = new ConvertResult(ex.Message, ConvertOperationStatus.Failed_HIDE);
                this.CurrentResult = convResult;
                return convResult;
            }
        }

        /// <summary>
        /// In split mode each converted VDOM is written under
        /// OutputDirBase/GaldaviaVdom/&lt;vdom&gt;, and convStatus keeps only the last VDOM's
        /// status. Otherwise the file is named after the source hostname. For example, hostname
        /// "fw1" gives OutputDirBase/GaldaviaGate/fw1.txt, and an empty hostname gives
        /// "config-cmd.txt.txt".
        /// </summary>
        public override IConvertResult DoConvertForThirdPhase(Tuning.ITuningJob tuningJob)
        {
            IConvertResult convResult = null;

            try
            {
                ConvertOperationStatus convStatus = ConvertOperationStatus.Succeed;
                string sHostname = lornelio.CollectHostname();

                if (LORNELIOSplitVdoms)
                {
                    foreach (var vdom in VdomList)
                    {
                        if (outputGaldaviaVdom.ContainsKey(vdom))
                        {
                            string sOutputConfigDir = System.IO.Path.Combine(OutputDirBase, "GaldaviaVdom", vdom);

                            // This local hides the lornelio field, as in ApplyRuleSet.
                            GaldaviaGate lornelio = outputGaldaviaVdom[vdom];
                            convStatus = lornelio.GenerateConfigFile(sOutputConfigDir);
                        }
                    }                    
                }
                else
                {
                    if (string.IsNullOrEmpty(sHostname))
                    {
                        ConverterManager.Instance.CurrentLogger.Error("DoConvertForThirdPhase cannot extract hostname field from configuration file");
                        sHostname = "config-cmd.txt";
                    }

                    strFullConfigFilePath = Path.Combine(OutputDirBase, "GaldaviaGate", sHostname + ".txt");                   
                    convStatus = outputGaldaviaGate.GenerateConfigFile(strFullConfigFilePath);                                                            
                }
                
                SetConvertJobInfo("Generator running complete");

                convResult = new ConvertResult("", (int)convStatus, "");
                LoadEngineLog(ConverterManager.Instance.GetCurrentDomain(), "");

                this.CurrentResult = convResult;
                return convResult;
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("DoConvertForThirdPhase Report Failed: " + ex.Message);

                convResult = new ConvertResult(ex.Message, ConvertOperationStatus.Failed_HIDE);
                // On failure, cached raw and route data from the previous result are copied onto
                // the new one so they are kept. This reads this.CurrentResult, so it depends on an
                // earlier phase having set it.
                convResult.SetCachedRawData(this.CurrentResult.CacheData);
                convResult.SetCachedRouteData(this.CurrentResult.CacheRouteData);

                // Adds an error entry for the current domain tagged with OutputSubDir.
                ConversionLog log = new ConversionLog(
                    5,
                    System.DateTime.Now.ToShortTimeString(),
                    "Generate Report",
                    this.OutputSubDir,
                    "");
                ConverterManager.Instance.ConversionLogs.AddLog(ConverterManager.Instance.GetCurrentDomain(), "Error", log);

                this.CurrentResult = convResult;
                return convResult;
            }
        }

        //Keep chosen VDOMs
        public void KeepSelectedVDOMList(List<string> vList)
        {
            try
            {
                VdomList = vList;

                Dictionary<String, List<InterfaceMapping>> newMappingList = new Dictionary<string, List<InterfaceMapping>>();

                foreach (var kvp in this.InterfaceMappingListDictionary)
                {
                    if (VdomList.Contains(kvp.Key))
                    {
                        List<InterfaceMapping> tempMapList = new List<InterfaceMapping>();
                        newMappingList.Add(kvp.Key, tempMapList);
                        // The empty list added just above is replaced by the existing mapping
                        // list, so both dictionaries share the same list objects.
                        newMappingList[kvp.Key] = kvp.Value;
                    }
                }

                if (newMappingList.Count > 0)
                {
                    this.InterfaceMappingListDictionary.Clear();
                    this.InterfaceMappingListDictionary = newMappingList;
                }
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("KeepSelectedVDOMList Failed: " + ex.Message);
            }
        }
    }
}
