/*
 * Builds and runs the conversion job for Checkpoint configurations, where each phase calls the
 * external engine through EngineInvoker with a flag/value argument array and turns its JSON output
 * into job state. The constructor reads CheckpointOptions.txt to set the comment and review flags.
 * The first conversion, plus optional MDS and route parse phases, fill firewalls, interfaces,
 * policy packages, routes and the MDS map. DoConvertForSecondPhase then converts each selected
 * domain, feeds the result into a tuning job and writes output through DoConvertForThirdPhase. For
 * the Provider1 series, the "Global" domain is held back and finished by FinishGlobalSecondPhase
 * after the other domains. Every phase copies cached data forward from CurrentResult and then
 * replaces it, so CurrentResult must already be set before any phase runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalneTec.Utils;
using System.IO;
using Newtonsoft.Json;
using DalneTec.Controls;
using System.Windows.Forms;
using DalneTec.Model.Tuning;
using DalneTec.MessageProcessor;

namespace DalneTec.Model
{
    class CheckpointConvertJob : ConvertJob
    {
        #region Checkpoint Specific
        /// <summary>
        /// NAT merge accuracy levels for rule, hide and static NAT. In this class they are only
        /// read by GetConversionOptionsString, which prints them under the "NAT Merge:" heading.
        /// </summary>
        public NATMergeDepth CheckPointRuleNatMergeDepth;
        public NATMergeDepth CheckPointHideNatMergeDepth;
        public NATMergeDepth CheckPointStaticNatMergeDepth;

        public string CheckpointDefFilePath { get; set; }
        public string CheckpointPolicyFilePath { get; set; }
        public string CheckpointRouteFilePath { get; set; }
        public string CheckpointUserFilePath { get; set; }
        public string CheckpointMDSFilePath { get; set; }
        public string CheckpointMDSObjFilePath { get; set; }
        public string CheckpointGlobalPolicyAssignFile { get; set; }
        /// <summary>
        /// Decides whether EngineDLLParamPhase2 passes "-year". FOS sends CheckpointFOSYear, Donot
        /// sends "0", and any other value leaves the flag out.
        /// </summary>
        public CheckpointWorkaroundDayMonth CheckpointDayMonthWrokaround { get; set; }
        /// <summary>
        /// Year count sent with "-year" when the workaround is FOS. It is also printed in the
        /// options string whatever the workaround is.
        /// </summary>
        public int CheckpointFOSYear { get; set; }
        public bool CheckpointConvIntfComment { get; set; }
        public bool CheckpointConvAddrComment { get; set; }
        public bool CheckpointConvServComment { get; set; }
        public bool CheckpointConvRuleComment { get; set; }
        public bool CheckpointPolicyReviewMemo { get; set; }
        public bool CheckpointPolicyIgnoreInstallOn { get; set; }
        /// <summary>
        /// This flag and the two below it appear only in GetConversionOptionsString. They are not
        /// passed as separate engine flags in any argument builder here.
        /// </summary>
        public bool CheckpointPolicyPkgNameAndRuleNum { get; set; }
        public bool CheckpointOrigFwRuleComment { get; set; }
        public bool CheckpointPolicyPkgNameAndRuleNumAndOrigFwRule { get; set; }
        public bool CheckpointEnableIdentityMatch { get; set; }

        public override string SourceInfo
        {
            // Joins the four main input paths with "_". The MDS paths are not included. Null paths
            // become empty, so "a", "b", null, null gives "a_b__".
            get { return CheckpointDefFilePath + "_" + CheckpointPolicyFilePath + "_" + CheckpointRouteFilePath + "_" + CheckpointUserFilePath; }
        }

        /// <summary>
        /// The two collections are created before the options file is read, so
        /// LoadForFirstConversion can add to PolicyPackageInfo. ResolvedPolicyPackages,
        /// ResolvedFirewalls and MDS stay null until they are assigned.
        /// </summary>
        public CheckpointConvertJob()
        {
            Firewalls = new List<string>();
            PolicyPackageInfo = new Dictionary<string, List<CheckPointRuleSetInfo>>();
            // Runs inside the constructor, so a missing or unreadable options file makes
            // construction itself throw.
            CheckpointReadOptions();
        }
        /// <summary>
        /// Reads CheckpointOptions.txt from the current working directory and switches on flags
        /// when a line contains a keyword as a substring. Lines are skipped only when they are
        /// empty or their very first character is '#', so an indented "#" line is still read. No
        /// flag is ever set false except through "no comment", and the file does not need to list
        /// every option.
        /// </summary>
        public void CheckpointReadOptions()
        {
            string line = "";
            string fileName = "CheckpointOptions.txt";
            using (StreamReader sw = new StreamReader(fileName))
            {
                try
                {
                    while ((line = sw.ReadLine()) != null)
                    {
                        if (!string.IsNullOrEmpty(line) && (line[0] != '#'))
                        {
                            // These checks run in order on the same line, so a line holding both
                            // "rule comment" and "no comment" ends with every comment flag
                            // cleared. A later line can turn a flag back on.
                            if (line.Contains("interface comment"))
                                CheckpointConvIntfComment = true;
                            if (line.Contains("address comment"))
                                CheckpointConvAddrComment = true;
                            if (line.Contains("service comment"))
                                CheckpointConvServComment = true;
                            if (line.Contains("rule comment"))
                                CheckpointConvRuleComment = true;
                            // Clears only the four comment flags. The policy review and install-on
                            // flags are left as they are.
                            if (line.Contains("no comment"))
                            {
                                CheckpointConvIntfComment = false;
                                CheckpointConvAddrComment = false;
                                CheckpointConvServComment = false;
                                CheckpointConvRuleComment = false;
                            }
                            if (line.Contains("policy review memo"))
                                CheckpointPolicyReviewMemo = true;
                            if (line.Contains("ignore install on"))
                                CheckpointPolicyIgnoreInstallOn = true;
                        }
                    }
                }
                catch (Exception e)
                {
                    // Any read error is passed on to the caller, which is the constructor.
                    throw e;
                }
            }
        }
        /// <summary>
        /// Returns the live key collection of InterfaceMappingListDictionary. Firewalls that only
        /// have entries in VLanLoopbackListDictionary are not listed.
        /// </summary>
        public IEnumerable<string> GetAllFirewalls()
        {
            return InterfaceMappingListDictionary.Keys;
        }
        #endregion

        #region Checkpoint Specific Convert

        public List<string> Firewalls { get; set; }
        /// <summary>
        /// Maps a CMA name to its rule-set list. Each first conversion adds one entry keyed by
        /// firstPhaseOut.CMA.
        /// </summary>
        public Dictionary<string, List<CheckPointRuleSetInfo>> PolicyPackageInfo { get; set; }
        public List<string> ResolvedPolicyPackages { get; set; }
        public List<string> ResolvedFirewalls { get; set; }
        public Dictionary<string, Dictionary<string, string>> MDS { get; set; }
        public string SelectedMDS { get; set; }
        public List<string> CurrentDomainCol { get; set; }

        public override Vendors CurrentVendor { get { return Vendors.Checkpoint; } }
        /// <summary>
        /// Runs the route parse engine call with EngineDLLParamPhaseRouteParse. It keeps the raw
        /// cache from the previous CurrentResult and stores the engine's route JSON as the new
        /// route cache. DoConvertForSecondPhase later reads that cache through
        /// CurrentResult.CacheRouteData. The route list is only loaded when the engine reports
        /// success, but the engine log is always loaded.
        /// </summary>
        public IConvertResult DoConvertForCPRouteParsePhase()
        {
            IConvertResult result = null;
            string EngineMsg = "";
            try
            {
                ConverterManager.Instance.CurrentLogger.Info("ParseCPRoute: " + CheckpointRouteFilePath);
                string JsonStr;
                string JsonCachedStr;
                int opStatus = EngineInvoker.Instance.InvokeEngineRouteParse(EngineDLLParamPhaseRouteParse, out JsonStr, out JsonCachedStr, out EngineMsg);
                result = new ConvertResult(JsonStr, opStatus, EngineMsg);
                // CurrentResult must be non-null here and in the catch block, because its
                // CacheData is dereferenced.
                result.SetCachedRawData(CurrentResult.CacheData);
                result.SetCachedRouteData(JsonCachedStr);
                if (result.OperationStatus == ConvertOperationStatus.Succeed)
                {
                    LoadForRouteParse(JsonCachedStr);
                }
                LoadEngineLog("Route", EngineMsg);
                CurrentResult = result;
                return result;
            }
            catch (Exception ex)
            {
                // Any exception, including one from the engine call, is turned into a Failed_HIDE
                // result with a fixed message. That result replaces CurrentResult, so the raw
                // cache is kept but the route cache is dropped.
                ConverterManager.Instance.CurrentLogger.Error("CP Parse Route Failed: " + ex.Message + "\r\n" + EngineMsg);
                result = new ConvertResult("Unsupported configuration file format.\nFor assistance please contact\nconverter_feedback@vendor.example.",
                    ConvertOperationStatus.Failed_HIDE);
                result.SetCachedRawData(CurrentResult.CacheData);
                CurrentResult = result;
                return result;
            }
        }

        /// <summary>
        /// Runs the MDS parse. It prepares the output directory first and returns a Failed_SHOW
        /// result without calling the engine if that step fails. On success, the engine's cached
        /// JSON is read into MDS as a map from a name to a string-to-string map.
        /// </summary>
        public IConvertResult DoConvertFortCPMDSParsePhase()
        {
            IConvertResult result = null;
            string EngineMsg = "";
            try
            {
                ConverterManager.Instance.CurrentLogger.Info("ParseCPMDS: " + CheckpointMDSFilePath + "__" + CheckpointMDSObjFilePath
                    + "__" + CheckpointGlobalPolicyAssignFile);
                try
                {
                    PrepareOutputDir(base.OutputDir);
                }
                catch (Exception ex)
                {
                    result = new ConvertResult("Fail to Prepare the Output Directory: " + ex.Message,
                        ConvertOperationStatus.Failed_SHOW);
                    CurrentResult = result;
                    return result;
                }
                string JsonStr;
                string JsonCachedStr;
                int opStatus = EngineInvoker.Instance.InvokeEngineCPMDSParse(EngineDLLParamPhaseMDSParse, out JsonStr, out JsonCachedStr, out EngineMsg);
                result = new ConvertResult(JsonStr, opStatus, EngineMsg);
                result.SetCachedRawData(CurrentResult.CacheData);
                result.SetCachedRouteData(JsonCachedStr);
                // The log and CurrentResult are updated before deserialization. If deserialization
                // throws, the catch block below replaces CurrentResult with a failed result.
                LoadEngineLog("MDS", EngineMsg);
                CurrentResult = result;
                if (result.OperationStatus == ConvertOperationStatus.Succeed)
                {
                    MDS = JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, string>>>(JsonCachedStr);
                }
                return result;
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("CP Parse Route Failed: " + ex.Message + "\r\n" + EngineMsg);
                result = new ConvertResult("Unsupported configuration file format.\nFor assistance please contact\nconverter_feedback@vendor.example.",
                    ConvertOperationStatus.Failed_HIDE);
                result.SetCachedRawData(CurrentResult.CacheData);
                CurrentResult = result;
                return result;
            }
        }

        /// <summary>
        /// MDS parse arguments: vendor mode, the three MDS input files and the output directory.
        /// They follow the leading "ForCompatibility" token that every argument builder here starts
        /// with.
        /// </summary>
        public string[] EngineDLLParamPhaseMDSParse
        {
            get
            {
                List<string> args = new List<string>();
                args.Add("ForCompatibility");
                args.Add("-mode");
                args.Add(GetVendorStr(CurrentVendor));
                args.Add("-ckpmds");
                args.Add(CheckpointMDSFilePath);
                args.Add("-ckpmdsobj");
                args.Add(CheckpointMDSObjFilePath);
                args.Add("-ckpgpassign");
                args.Add(CheckpointGlobalPolicyAssignFile);
                args.Add("-dstdir");
                args.Add(base.OutputDir);
                return args.ToArray();
            }
        }

        /// <summary>
        /// "-selectedvdom" takes CurrentFirewall, which LoadForFirstConversion sets. That means the
        /// first conversion has to run before the route parse for a firewall to be selected.
        /// </summary>
        public string[] EngineDLLParamPhaseRouteParse
        {
            get
            {
                List<string> args = new List<string>();
                args.Add("ForCompatibility");
                args.Add("-mode");
                args.Add(GetVendorStr(CurrentVendor));
                args.Add("-route");
                args.Add(CheckpointRouteFilePath);
                args.Add("-dstdir");
                args.Add(base.OutputDir);
                args.Add("-selectedvdom");
                args.Add(CurrentFirewall);
                return args.ToArray();
            }
        }

        /// <summary>
        /// First-conversion arguments. "-ckpauth" is added only when a user file path is set, and
        /// "-ftos" is always "5".
        /// </summary>
        public override string[] EngineDLLParamPhase1
        {
            get
            {
                List<string> args = new List<string>();
                args.Add("ForCompatibility");
                args.Add("-mode");
                args.Add(GetVendorStr(CurrentVendor));
                args.Add("-series");
                args.Add(GetVenderSeriesStr(VenderSeries));
                args.Add("-config");
                args.Add(CheckpointDefFilePath);
                args.Add("-ckprule");
                args.Add(CheckpointPolicyFilePath);
                if (!String.IsNullOrEmpty(CheckpointUserFilePath))
                {
                    args.Add("-ckpauth");
                    args.Add(CheckpointUserFilePath);
                }
                args.Add("-dstdir");
                args.Add(base.OutputDir);
                args.Add("-ftmode");
                switch (GaldaviaOutputModel)
                {
                    case GaldaviaModels.FMGR:
                        args.Add("FMGR");
                        break;
                    case GaldaviaModels.LORNELIO:
                        args.Add("LORNELIO");
                        break;
                    // Any output model other than FMGR is sent as "LORNELIO".
                    default:
                        args.Add("LORNELIO");
                        break;
                }
                args.Add("-ftos");
                args.Add("5");
                return args.ToArray();
            }
        }

        /// <summary>
        /// Converts each selected domain in order and returns the result of the last one. An empty
        /// list returns null and leaves CurrentResult untouched. For each domain the engine result
        /// is loaded into a tuning job, NAT results are merged, and output is generated through the
        /// third phase. For Provider1 the "Global" domain only has its tuning job built; its output
        /// is produced later by FinishGlobalSecondPhase.
        /// </summary>
        public override IConvertResult DoConvertForSecondPhase(List<string> selectedVDOM)
        {
            IConvertResult result = null;
            string specificMsg = "", jsonStr = "", jsonNatStr = "", EngineMsg = "";
            try
            {
                foreach (string vdom in selectedVDOM)
                {
                    ConverterManager.Instance.CurrentLogger.Info("Convert " + vdom);
                    // Setting the current domain has to come first, because EngineDLLParamPhase2
                    // reads it for "-selectedvdom".
                    ConverterManager.Instance.SetCurrentDomain(vdom);
                    CreateOutputDir(vdom, result);
                    string resolveJson = ReadResolvedJson();
                    // An empty resolve JSON stops the whole loop. It returns the previous domain's
                    // result, or null on the first domain.
                    if (String.IsNullOrEmpty(resolveJson))
                        return result;
                    string cachedJson = GetCachedJson();
                    string routeCachedJson = CurrentResult.CacheRouteData;
                    // EngineRunning is true only while the engine call is in progress. If the call
                    // throws, it is not set back to false.
                    EngineRunning = true;
                    int errorcode = EngineInvoker.Instance.InvokeEngineConvert(EngineDLLParamPhase2, resolveJson, cachedJson,
                        routeCachedJson, out specificMsg, out jsonNatStr, out jsonStr, out EngineMsg);
                    EngineRunning = false;
                    SetConvertJobInfo("Converter running complete");
                    result = new ConvertResult(jsonStr, errorcode, EngineMsg);
                    result.SetCachedRawData(CurrentResult.CacheData);
                    result.SetCachedRouteData(CurrentResult.CacheRouteData);
                    // Limited results are treated like success, so a partially converted domain
                    // still goes through tuning.
                    if (result.OperationStatus == ConvertOperationStatus.Succeed ||
                        result.OperationStatus == ConvertOperationStatus.Limited)
                    {
                        try
                        {
                            SetConvertJobInfo("Loading convert result...");
                            ConfigurationCollection collection = JsonConvert.DeserializeObject<ConfigurationCollection>(specificMsg);
                            // The tuning job created here becomes ConverterManager's current
                            // tuning job, and the NAT results below are attached to it.
                            ConverterManager.Instance.SetTuningJob(collection);
                            SetConvertJobInfo("Start tuning job");
                            ITuningJob tuningJob = ConverterManager.Instance.CurrentTuningJob;
                            SetConvertJobInfo("Tuning job loading nat convert result...");
                            NATConfigurationCollection natCollection = JsonConvert.DeserializeObject<NATConfigurationCollection>(jsonNatStr);
                            // A null NAT result, such as one from an empty NAT JSON, skips NAT
                            // tuning and merging.
                            if (natCollection != null)
                            {
                                tuningJob.SetNatTuningJob(ConverterManager.Instance.CurrentConvertJob.CurrentVendor, natCollection);
                                tuningJob.MergeNatTuningJob();
                            }
                            // This means any domain except "Global" when the series is Provider1.
                            // For other series, every domain, "Global" included, is finished here.
                            if ((VenderSeries == VendorModels.Provider1 && vdom != "Global") || (VenderSeries != VendorModels.Provider1))
                            {
                                if (DiscardUnreferencedObj)
                                {
                                    SetConvertJobInfo("Tuning job cleanup objects by policy reference...");
                                    tuningJob.CleanupByPolicyReference();
                                }
                                tuningJob.TrimObjectName();
                                SetConvertJobInfo("Tuning job generating configuration file...");
                                IConvertResult reportResult = DoConvertForThirdPhase(tuningJob);
                                // A failed third phase replaces the engine result. A null,
                                // succeeded or limited third-phase result keeps the engine's own
                                // status.
                                if (reportResult != null && reportResult.OperationStatus != ConvertOperationStatus.Succeed && reportResult.OperationStatus != ConvertOperationStatus.Limited)
                                {
                                    result = reportResult;
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            ConverterManager.Instance.CurrentLogger.Error("Load Tuning Obj Failed: " + e.Message);
                            // The exception is logged here and rethrown to the outer catch, which
                            // turns it into a failed result for the whole call.
                            throw e;
                        }
                    }
                    LoadEngineLog(vdom, EngineMsg);
                    CurrentResult = result;
                }//foreach
                return result;
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Convert Failed: " + ex.Message + "\r\n" + EngineMsg);
                // When ConverterManager holds custom exception text, that text is shown in a
                // message box and used as the failure message instead of the exception's own.
                string customizeEx = ConverterManager.Instance.GetExceptionInfo();
                if (String.IsNullOrEmpty(customizeEx))
                {
                    result = new ConvertResult(ex.Message, ConvertOperationStatus.Failed_HIDE);
                }
                else
                {
                    MessageBox.Show(customizeEx);
                    result = new ConvertResult(customizeEx, ConvertOperationStatus.Failed_HIDE);
                }
                result.SetCachedRawData(CurrentResult.CacheData);
                result.SetCachedRouteData(CurrentResult.CacheRouteData);
                CurrentResult = result;
                return result;
            }
        }
        /// <summary>
        /// Completes the Provider1 "Global" domain after the other domains have run. For every
        /// policy package of every non-global tuning job, it updates policy references against the
        /// global job's full collection. This happens before the global cleanup, so references from
        /// domain policies to global objects are in place when the cleanup runs. The step does
        /// nothing when there is no global tuning job.
        /// </summary>
        public void FinishGlobalSecondPhase()
        {
            ConverterManager.Instance.SetCurrentDomain("Global");
            // The current domain is set to "Global" first, so the third phase's
            // "-selectedvdom"-based output paths and later lookups refer to the global domain.
            TuningJob globalTuningJob = ConverterManager.Instance.GetAllTuningGlobalJob();
            if (globalTuningJob != null)
            {
                foreach (TuningJob tuningJob in ConverterManager.Instance.GetAllTuningNonGlobalJob())
                {
                    List<string> policyPkgCol = tuningJob.GetPolicyPackageList();
                    foreach (string policyPkg in policyPkgCol)
                    {
                        PolicyCollection singlePolicyCol = tuningJob.GetPolicyCollection(policyPkg);
                        singlePolicyCol.UpdateFWObjectPolicyReference(policyPkg, globalTuningJob.GetCollectionAll());
                    }
                }
                if (DiscardUnreferencedObj)
                {
                    SetConvertJobInfo("Tuning job cleanup objects by policy reference...");
                    globalTuningJob.CleanupByPolicyReference();
                }
            }
            if (globalTuningJob == null)
                return;
            globalTuningJob.TrimObjectName();
            SetConvertJobInfo("Tuning job generating configuration file...");
            DoConvertForThirdPhase(globalTuningJob);
        }

        /// <summary>
        /// Second-phase arguments. Unlike phase 3, this carries the current domain, the year
        /// workaround, "-usetblsize" and "-routebased".
        /// </summary>
        public override string[] EngineDLLParamPhase2
        {
            get
            {
                List<string> args = new List<string>();
                args.Add("ForCompatibility");
                args.Add("-mode");
                args.Add(GetVendorStr(CurrentVendor));
                args.Add("-series");
                args.Add(GetVenderSeriesStr(VenderSeries));
                args.Add("-dstdir");
                args.Add(base.OutputDir);
                args.Add("-dstsubpath");
                args.Add(base.OutputSubDir);
                args.Add("-selectedvdom");
                args.Add(ConverterManager.Instance.GetCurrentDomain());
                args.Add("-ftmode");
                switch (GaldaviaOutputModel)
                {
                    case GaldaviaModels.FMGR:
                        args.Add("FMGR");
                        break;
                    case GaldaviaModels.LORNELIO:
                        args.Add("LORNELIO");
                        break;
                    default:
                        args.Add("LORNELIO");
                        break;
                }
                args.Add("-ftos");
                args.Add("5");
                args.Add("-autocalculate");
                // Flag values are sent as "1" or "0".
                args.Add(AutoGenPolicyIntf ? "1" : "0");

                // Workaround values other than FOS and Donot add no "-year" pair at all.
                switch (CheckpointDayMonthWrokaround)
                {
                    case CheckpointWorkaroundDayMonth.FOS:
                        args.Add("-year");
                        args.Add(string.Format("{0}", CheckpointFOSYear));
                        break;
                    case CheckpointWorkaroundDayMonth.Donot:
                        args.Add("-year");
                        args.Add("0");
                        break;
                }

                args.Add("-intfcomment");
                args.Add(CheckpointConvIntfComment ? "1" : "0");
                args.Add("-addrcomment");
                args.Add(CheckpointConvAddrComment ? "1" : "0");
                args.Add("-servcomment");
                args.Add(CheckpointConvServComment ? "1" : "0");
                args.Add("-rulecomment");
                args.Add(CheckpointConvRuleComment ? "1" : "0");
                args.Add("-policyreview");
                args.Add(CheckpointPolicyReviewMemo ? "1" : "0");
                args.Add("-usetblsize");
                args.Add(GetTargetPlatformTableSize(this.UseTableSizeFor1200DAndAbove));
                args.Add("-routebased");
                args.Add(CheckPointRouteBasedIPSec ? "1" : "0");
                return args.ToArray();
            }
        }

        /// <summary>
        /// Builds a readable summary of the chosen options under the headings "Policy and Objects
        /// Conversion:", "Comments:" and "NAT Merge:". A single-space entry separates the sections,
        /// and all entries are joined with ";". For example, with only DiscardUnreferencedObj set,
        /// the result starts "Policy and Objects Conversion:;    " followed by the discard option
        /// text. EngineDLLParamPhase3 passes this whole string as "-options".
        /// </summary>
        public override string GetConversionOptionsString()
        {
            List<string> optString = new List<string>();
            optString.Add("Policy and Objects Conversion:");
            if (DiscardUnreferencedObj)
            {
                optString.Add("    " + ConversionOptionLoader.OptStrDiscardUnreferenced);
            }
            if (AutoGenPolicyIntf)
            {
                optString.Add("    " + ConversionOptionLoader.OptStrAutoGenerateIntf);
            }
            if (UseTableSizeFor1200DAndAbove == true)
            {
                optString.Add("    " + ConversionOptionLoader.OptStrTableSize1200DAbove);
            }
            if (CheckPointRouteBasedIPSec == false)
            {
                optString.Add("    IPSec options : \"Policy-Based\"");
            }
            else if (CheckPointRouteBasedIPSec == true)
            {
                optString.Add("    IPSec options : \"Route-Based\"");
            }
            // The year count is printed whether or not the FOS workaround is selected.
            optString.Add("    \"Number of year-long schedules from \"day in month\" schedules : " + CheckpointFOSYear.ToString() + "\"");
            optString.Add(" ");
            optString.Add("Comments:");
            if (CheckpointConvIntfComment)
            {
                optString.Add("    \"interface comment\"");
            }
            if (CheckpointConvAddrComment)
            {
                optString.Add("    \"address comment\"");
            }
            if (CheckpointConvServComment)
            {
                optString.Add("    \"service comment\"");
            }
            // Only the interface, address and service comment flags are listed here. The rule
            // comment flag is shown through the three policy-package flags instead.
            if (CheckpointPolicyPkgNameAndRuleNum)
            {
                optString.Add("    \"Policy package name, rule number\"");
            }
            if (CheckpointOrigFwRuleComment)
            {
                optString.Add("    \"Original Check Point firewall rule comment\"");
            }
            if (CheckpointPolicyPkgNameAndRuleNumAndOrigFwRule)
            {
                optString.Add("    \"Policy package name, rule number, and original Check Point firewall rule comment\"");
            }
            optString.Add(" ");
            optString.Add("NAT Merge:");
            if (RestrictedAddressMatch)
            {
                optString.Add("    " + ConversionOptionLoader.OptStrIgnoreAllString);
            }
            // The policy review memo flag is listed under the NAT merge heading as the
            // copy-NAT-merge-policy option.
            if (CheckpointPolicyReviewMemo)
            {
                optString.Add("    " + ConversionOptionLoader.OptStrCopyNATMergePolicy);
            }
            if (EnableCentralNATMerge)
            {
                optString.Add("    " + ConversionOptionLoader.OptStrCentralNATMerge);
            }
            if (CheckpointEnableIdentityMatch)
            {
                optString.Add("    Enable identity match of NAT policy");
            }
            optString.Add("    Rule NAT merge accuracy: \"" + CheckPointRuleNatMergeDepth.ToString() + "\"");
            optString.Add("    Static NAT merge accuracy: \"" + CheckPointStaticNatMergeDepth.ToString() + "\"");
            optString.Add("    Hide NAT merge accuracy: \"" + CheckPointHideNatMergeDepth.ToString() + "\"");
            return String.Join(";", optString);
        }

        /// <summary>
        /// Maps the target OS version to a minor-version digit: OS52 gives "2", OS54 "4", OS56
        /// "6", and every other version also "4".
        /// </summary>
        private string FOSVersionStr
        {
            get
            {
                if (GaldaviaOSVer == GaldaviaOSVersion.OS52) return "2";
                else if (GaldaviaOSVer == GaldaviaOSVersion.OS54) return "4";
                else if (GaldaviaOSVer == GaldaviaOSVersion.OS56) return "6";
                else return "4";
            }
        }

        /// <summary>
        /// Third-phase arguments used for output generation. "-ftmode" is "FMGR" only for the FMGR
        /// model and "LORNELIO" otherwise. "-centralnat" is added only when central NAT merge is
        /// enabled.
        /// </summary>
        public override string[] EngineDLLParamPhase3
        {
            get
            {
                List<string> args = new List<string>();
                args.Add("ForCompatibility");
                args.Add("-mode");
                args.Add(GetVendorStr(CurrentVendor));
                args.Add("-series");
                args.Add(GetVenderSeriesStr(VenderSeries));
                args.Add("-dstdir");
                args.Add(base.OutputDir);
                args.Add("-dstsubpath");
                args.Add(base.OutputSubDir);
                args.Add("-options");
                args.Add(GetConversionOptionsString());
                args.Add("-ftmode");
                if (GaldaviaOutputModel == GaldaviaModels.FMGR)
                {
                    args.Add("FMGR");
                }
                else
                {
                    args.Add("LORNELIO");
                }
                args.Add("-ftos");
                args.Add("5");
                args.Add("-autocalculate");
                args.Add(AutoGenPolicyIntf ? "1" : "0");
                args.Add("-intfcomment");
                args.Add(CheckpointConvIntfComment ? "1" : "0");
                args.Add("-addrcomment");
                args.Add(CheckpointConvAddrComment ? "1" : "0");
                args.Add("-servcomment");
                args.Add(CheckpointConvServComment ? "1" : "0");
                args.Add("-rulecomment");
                args.Add(CheckpointConvRuleComment ? "1" : "0");
                args.Add("-policyreview");
                args.Add(CheckpointPolicyReviewMemo ? "1" : "0");
                args.Add("-fosminorversion");
                // Minor version digit from FOSVersionStr. For example, OS56 gives "6".
                args.Add(this.FOSVersionStr);

                if (EnableCentralNATMerge)
                {
                    args.Add("-centralnat");
                    args.Add("1");
                }
                args.Add("-enablevdom");
                args.Add(EnableVDOM ? "1" : "0");
                args.Add("-ignoreinstallon");
                args.Add(CheckpointPolicyIgnoreInstallOn ? "1" : "0");
                args.Add("-usetblsize");
                args.Add(GetTargetPlatformTableSize(this.UseTableSizeFor1200DAndAbove));
                return args.ToArray();
            }
        }

        protected void LoadForMDSParse(string JsonMDS)
        {
        }

        /// <summary>
        /// Loads the route list from the route parse JSON. Errors, including a null object from the
        /// JSON, are only logged, and RouteList keeps its earlier value.
        /// </summary>
        protected void LoadForRouteParse(string JsonRoute)
        {
            try
            {
                CPConvertFirstPhaseOutputObject routeObj = JsonConvert.DeserializeObject<CPConvertFirstPhaseOutputObject>(JsonRoute);
                RouteList = routeObj.Route;
            }
            catch (Exception e)
            {
                ConverterManager.Instance.CurrentLogger.Error(e.Message);
            }
        }

        /// <summary>
        /// Loads the first-phase engine output into job state. A null object loads nothing. Any
        /// failure, such as PolicyPackageInfo already holding the same CMA key, is logged and
        /// rethrown as a generic format error.
        /// </summary>
        protected override void LoadForFirstConversion(string JsonStr)
        {
            try
            {
                CPConvertFirstPhaseOutputObject firstPhaseOut = JsonConvert.DeserializeObject<CPConvertFirstPhaseOutputObject>(JsonStr);
                if (firstPhaseOut != null)
                {
                    #region Load Interface
                    // Firewalls is replaced, not merged. The interface, VPN and interface-all
                    // dictionaries below are added to, so their entries build up across calls.
                    this.Firewalls = firstPhaseOut.Firewall;
                    PolicyPackageInfo.Add(firstPhaseOut.CMA, firstPhaseOut.PolicyPackage);

                    Dictionary<string, List<InterfaceMapping>> dic = firstPhaseOut.GetPhysicalInterface();
                    MiscUtil.DictionaryAddRange(InterfaceMappingListDictionary, dic);
                    if (InterfaceMappingListDictionary.Count() > 0)
                    {
                        // A non-empty interface mapping always overwrites CurrentFirewall with its
                        // first key.
                        CurrentFirewall = InterfaceMappingListDictionary.Keys.First();
                    }

                    Dictionary<string, List<VLanLoopback>> dic2 = firstPhaseOut.GetLogicalInterface();
                    MiscUtil.DictionaryAddRange(this.VLanLoopbackListDictionary, dic2);
                    // The VLAN/loopback dictionary supplies CurrentFirewall only when no firewall
                    // was chosen from the interface mappings.
                    if (String.IsNullOrEmpty(CurrentFirewall) && VLanLoopbackListDictionary.Count() > 0)
                    {
                        CurrentFirewall = VLanLoopbackListDictionary.Keys.First();
                    }
                    #endregion
                    MiscUtil.DictionaryAddRange(VPNList, firstPhaseOut.VPNPhase2);
                    MiscUtil.DictionaryAddRange(InterfaceAll, firstPhaseOut.Interface);
                    Version = firstPhaseOut.Version;
                    Product = firstPhaseOut.Product;
                }
            }
            catch (Exception exp)
            {
                ConverterManager.Instance.CurrentLogger.Error(exp.Message);
                throw new Exception("Unsupported configuration file format.\nFor assistance please contact\nconverter_feedback@vendor.example.");
            }
        }

        /// <summary>
        /// Serializes the user's resolution choices for routes, interfaces, VPN phase 2, policy,
        /// selected firewalls and selected policy packages into the JSON that
        /// DoConvertForSecondPhase passes to the engine for each domain. Lists that were never
        /// assigned are serialized as null.
        /// </summary>
        public override string ReadResolvedJson()
        {
            CPConvertResolveObject resolveObj = new CPConvertResolveObject
            {
                Route = RouteResolveList,
                Interface = InterfaceResolveList,
                VPNPhase2 = VPNResolveList,
                LucentPolicyResolve = this.LucentPolicyResolve,
                SelectedFirewall = this.ResolvedFirewalls,
                SelectedPolicyPackage = this.ResolvedPolicyPackages
            };
            string jsonStr = JsonConvert.SerializeObject(resolveObj);
            return jsonStr;
        }
        #endregion
    }
}
