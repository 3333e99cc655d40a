/*
 * Runs a Cisco configuration conversion as a series of engine calls. Each call gets an argument
 * array built from this job's settings, and each result is loaded back into the job's shared
 * collections. The constructor reads feature flags from a text options file. DoConvertForGetVDOM
 * then pre-parses the source to find security contexts, DoConvertForFirstPhase parses each
 * selected context in turn, and DoConvertForRouteParsePhase merges routes from a separate route
 * file. The converter's current domain is shared state: the first-phase arguments, the context
 * file path and the cached-JSON lookup all read it, so it must be set before any of them is
 * evaluated.
 */
using DalneTec.Forms;
using DalneTec.MessageProcessor;
using DalneTec.Utils;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace DalneTec.Model
{
    public class CiscoConvertJob : VdomConvertJob
    {
        /// <summary>
        /// The interface, address, service and rule comment flags start false and are turned on
        /// only by matching lines in the options file. Each one is sent to the engine as "1" or "0"
        /// in phases two and three.
        /// </summary>
        public bool CiscoConvIntfComment { get; set; }
        public bool CiscoConvAddrComment { get; set; }
        public bool CiscoConvServComment { get; set; }
        public bool CiscoConvRuleComment { get; set; }
        /// <summary>
        /// Set only by the options file and passed to the engine as -dscpmatch in phase two.
        /// </summary>
        public bool CiscoDscpMatch { get; set; }
        /// <summary>
        /// The options file does not touch this flag. It selects the -routebased engine value in
        /// phase two and whether the options summary reports route-based or policy-based IPSec.
        /// </summary>
        public bool CiscoRouteBased { get; set; }
        /// <summary>
        /// These depths are plain fields, so one that is never assigned keeps the enum's default
        /// value, and GetConversionOptionsString prints that value.
        /// </summary>
        public NATMergeDepth CiscoNatExemptionMergeDepth;   //PIX and FWSM, ASA before 8.3 only
        public NATMergeDepth CiscoDynamicNatMergeDepth;     //PIX and FWSM ASA before 8.3 only
        public NATMergeDepth CiscoDynamicACLNatMergeDepth;  //PIX and FWSM, ASA before 8.3 only
        public NATMergeDepth CiscoStaticNatMergeDepth;      //PIX and FWSM, ASA before 8.3 only
        public NATMergeDepth CiscoStaticACLNatMergeDepth;   //PIX and FWSM, ASA before 8.3 only

        public NATMergeDepth CiscoTwiceDynamicNatMergeDepth;    //ASA after 8.3 only
        public NATMergeDepth CiscoTwiceStaticNatMergeDepth;     //ASA after 8.3 only
        public NATMergeDepth CiscoObjectDynamicNatMergeDepth;   //ASA after 8.3 only
        public NATMergeDepth CiscoObjectStaticNatMergeDepth;    //ASA after 8.3 only

        public NATMergeDepth CiscoIOSDynamicNatMergeDepth;    //IOS only
        public NATMergeDepth CiscoIOSStaticNatMergeDepth;     //IOS only
        /// <summary>
        /// Raw engine JSON keyed by context name, with the pre-parse result stored under "#Global".
        /// Entries are added with Add, so storing the same key twice on one job throws.
        /// </summary>
        private Dictionary<string, string> CiscoFirstPhaseCached { get; set; }

        /// <summary>
        /// Route file path, passed to the engine as -route and written to the route-parse log line.
        /// </summary>
        public string CiscoRouteFilePath;

        public override Vendors CurrentVendor => Vendors.Cisco;

        /// <summary>
        /// Options are read before the cache exists. An exception from the file read escapes the
        /// constructor, so no job is created when the options file cannot be opened.
        /// </summary>
        public CiscoConvertJob()
        {
            CiscoReadOptions();
            CiscoFirstPhaseCached = new Dictionary<string, string>();
        }

        public void CiscoReadOptions()
        {
            string Line;
            // The path is relative, so it is resolved against the process's current working
            // directory.
            string OptionFileLocation = "CiscoOptions.txt";
 
             // The reader is created outside the try, so a missing or unreadable file throws
             // straight to the caller. The using block closes the file however the loop ends.
             using (StreamReader reader = new StreamReader(OptionFileLocation))
            {
                 try
                 {
                     while ((Line = reader.ReadLine()) != null)
                     {
                         // Blank lines and lines whose first character is '#' are skipped. A '#'
                         // after leading spaces does not make the line a comment.
                         if (!string.IsNullOrEmpty(Line) && Line[0] != '#')
                         {
                             // Matching is by substring, so each line is checked against every
                             // keyword and can turn on several flags at once. Surrounding text is
                             // ignored, e.g. "no interface comment" still sets
                             // CiscoConvIntfComment.
                             if (Line.Contains("interface comment"))
                             {
                                 CiscoConvIntfComment = true;
                             }
                             if (Line.Contains("address comment"))
                             {
                                 CiscoConvAddrComment = true;
                             }
                             if (Line.Contains("service comment"))
                             {
                                 CiscoConvServComment = true;
                             }
                             if (Line.Contains("rule comment"))
                             {
                                 CiscoConvRuleComment = true;
                             }
                             // This check runs after the four comment checks and lines are read in
                             // file order. So "no comment" clears flags set earlier in the file or
                             // on the same line, while a comment keyword on a later line turns its
                             // flag back on.
                             if (Line.Contains("no comment"))
                             {
                                 CiscoConvIntfComment = false;
                                 CiscoConvAddrComment = false;
                                 CiscoConvServComment = false;
                                 CiscoConvRuleComment = false;
                             }
                             // These flags are not declared in this class. The file can only
                             // switch them on; if a keyword is absent, the flag keeps whatever
                             // value it already had.
                             if (Line.Contains("policy review memo"))
                             {
                                 CiscoPolicyReviewMemo = true;
                             }
                             if (Line.Contains("central-NAT merge"))
                             {
                                 EnableCentralNATMerge = true;
                             }
                             if (Line.Contains("autogen policy interface"))
                             {
                                 AutoGenPolicyIntf = true;
                             }
                             if (Line.Contains("dscp match"))
                             {
                                 CiscoDscpMatch = true;
                             }
                         }
                     }
                 }
                 catch (Exception e)
                 {
                     throw e;
                 }
             }

        }

        /// <summary>
        /// Pre-parse pass that lists the contexts in the source configuration. It returns
        /// Failed_SHOW with the exception text if the output directory cannot be prepared.
        /// Otherwise it returns the engine's status, or a generic Failed_HIDE result if anything
        /// later throws. Every path stores the result in CurrentResult.
        /// </summary>
        public override IConvertResult DoConvertForGetVDOM()
        {
            IConvertResult result = null;
            // Declared outside the try so the catch can log whatever vendor log the engine
            // produced before a failure.
            string VendorLog="";
            try
            {
                ConverterManager.Instance.CurrentLogger.Info("Parse VDOM: " + this.SourceInfo);
                String jsonStr;
                string engineLog;
                string cachedJson;

                int rt;

                try
                {
                    PrepareOutputDir(OutputDir);
                }
                catch (Exception e)
                {
                    result = new ConvertResult("Unable to create the output directory: " + e.Message, ConvertOperationStatus.Failed_SHOW);
                    this.CurrentResult = result;
                    return result;
                }
                // EngineRunning is raised only for the duration of the engine call.
                EngineRunning = true;
                rt = EngineInvoker.Instance.InvokeEnginePreParse(this.EngineDLLParamVDOM, out jsonStr, out engineLog, out cachedJson, out VendorLog);
                EngineRunning = false;
                this.SetConvertJobInfo("PreParser running complete");
                result = new ConvertResult(engineLog, rt, VendorLog);
                // The cached JSON is stored even when the engine reports failure. Add throws if
                // "#Global" is already present, and the catch below turns that into the generic
                // failure.
                this.CiscoFirstPhaseCached.Add("#Global", cachedJson);
                // Only a successful run is deserialized; a failed run returns the engine's own log
                // and status.
                if (result.OperationStatus == ConvertOperationStatus.Succeed)
                {
                    this.SetConvertJobInfo("Loading preparse result...");
                    // LoadForVDOMParse rethrows deserialization errors as a generic exception.
                    // That exception lands in the catch below, which replaces the engine result
                    // with Failed_HIDE.
                    LoadForVDOMParse(jsonStr);
                }
                this.CurrentResult = result;
                return result;
            }
            catch (Exception e)
            {
                ConverterManager.Instance.CurrentLogger.Error("Parse Failed: " + e.Message + "\r\n" + VendorLog);
                result = new ConvertResult("Unsupported configuration file format.\nFor assistance please contact\nsupport@converter.example.", ConvertOperationStatus.Failed_HIDE);
                this.CurrentResult = result;
                return result;
            }
        }

        /// <summary>
        /// Copies the context list and the context lookup tables out of the pre-parse JSON. A null
        /// VDOMs array becomes an empty list so later code can count and index it. The three
        /// context tables are replaced only when the JSON carries them; otherwise their previous
        /// values stay. If deserialization yields null, nothing changes.
        /// </summary>
        protected override void LoadForVDOMParse(String JsonStr)
        {
            try
            {
                CiscoConvertVDOMPhaseOutputObject rt = JsonConvert.DeserializeObject<CiscoConvertVDOMPhaseOutputObject>(JsonStr);
                if (rt != null)
                {
                    VdomList = rt.VDOMs;
                    if (VdomList == null)
                    {
                        VdomList = new List<string>();
                    }

                    if(rt.SecurityContext != null)
                    {
                        CiscoSecurityContext = rt.SecurityContext;
                    }

                    if (rt.ContextInterface != null)
                    {
                        CiscoContextInterface = rt.ContextInterface;
                    }

                    if (rt.AdminContext != null)
                    {
                        CiscoAdminContext = rt.AdminContext;
                    }

                    PutAdminContextToHeadOfList();
                }
            }
            catch (Exception e)
            {
                ConverterManager.Instance.CurrentLogger.Error(e.Message);
                throw new Exception("Unsupported configuration file format.\nFor assistance please contact\nsupport@converter.example.");
            }
        }

        /// <summary>
        /// Moves the admin context to index 0 by swapping it with the element there, leaving other
        /// positions unchanged. Example: ["ctxA","ctxB","admin"] becomes ["admin","ctxB","ctxA"].
        /// Nothing happens when the list is empty, when the admin context is already first, or when
        /// IndexOf returns -1 because it is absent.
        /// </summary>
        private void PutAdminContextToHeadOfList() {
            if (this.VdomList.Count > 0) {
                int adminContextIndex = this.VdomList.IndexOf(CiscoAdminContext);
                if (adminContextIndex > 0) {
                    string oldFirstElement = VdomList[0];
                    this.VdomList[0] = CiscoAdminContext;
                    this.VdomList[adminContextIndex] = oldFirstElement;
                }
            }
        }

        /// <summary>
        /// Merges one context's parse JSON into the job's interface, route, VPN and interface-list
        /// collections. It is called once per selected context, so the dictionaries accumulate
        /// across contexts, while Version and Product reflect the last context loaded. Errors are
        /// logged and rethrown as a generic exception.
        /// </summary>
        protected override void LoadForFirstConversion(String JsonStr)
        {
            try
            {
                ConvertFirstPhaseOutputObject rt = JsonConvert.DeserializeObject<ConvertFirstPhaseOutputObject>(JsonStr);
                if (rt != null)
                {
                    var pint = rt.GetPhysicalInterface();
                    MiscUtil.DictionaryAddRange(InterfaceMappingListDictionary, pint);
                    // On each call, CurrentFirewall is reset to the first key the
                    // physical-interface dictionary enumerates, whenever that dictionary has any
                    // entry.
                    if (InterfaceMappingListDictionary.Count() > 0)
                    {
                        CurrentFirewall = InterfaceMappingListDictionary.Keys.First();
                    }

                    var lint = rt.GetLogicalInterface();

                    // For a logical interface whose owning key is a known security context, the
                    // VLAN ID and alias from the pre-parse context interface table override the
                    // parsed values. A name missing from that table keeps its own values.
                    foreach (var item in lint) {
                        if (item.Value != null && item.Value.Count > 0) {
                            foreach(VLanLoopback vlan in item.Value) {
                                if (CiscoSecurityContext.ContainsKey(item.Key) && CiscoContextInterface.ContainsKey(vlan.Name)) {
                                    vlan.VLanID = CiscoContextInterface[vlan.Name].VlanID;
                                    vlan.Alias = CiscoContextInterface[vlan.Name].Alias;
                                }
                            }
                        }
                    }

                    MiscUtil.DictionaryAddRange(VLanLoopbackListDictionary, lint);
                    // Logical-interface keys are used only when no physical interface set
                    // CurrentFirewall.
                    if (String.IsNullOrEmpty(CurrentFirewall) == true && VLanLoopbackListDictionary.Count() > 0)
                    {
                        CurrentFirewall = VLanLoopbackListDictionary.Keys.First();
                    }

                    MiscUtil.DictionaryAddRange(RouteList, rt.Route);
                    MiscUtil.DictionaryAddRange(VPNList, rt.VPNPhase2);
                    MiscUtil.DictionaryAddRange(InterfaceAll, rt.Interface);
                    this.Version = rt.Version;
                    this.Product = rt.Product;
                }
            }
            catch (Exception e)
            {
                ConverterManager.Instance.CurrentLogger.Error(e.Message);
                throw new Exception("Unsupported configuration file format.\nFor assistance please contact\nsupport@converter.example.");
            }
        }

        /// <summary>
        /// Runs the parser once per selected context. The current domain is set before each engine
        /// call because EngineDLLParamPhase1 reads it for -selectedvdom and for the context file
        /// path. Each context's cached JSON and vendor log are kept, but only the last context's
        /// result is returned. An empty selection returns null and stores null in CurrentResult.
        /// </summary>
        public override IConvertResult DoConvertForFirstPhase(List<string> selectedVDOM)
        {
            IConvertResult result = null;
            String VendorLog="";
            try
            {
                ConverterManager.Instance.CurrentLogger.Info("Parse: " + this.SourceInfo);

                var selectedarr = selectedVDOM.ToArray();

                // OutputDir is reset to its base before the loop, so every context in this call
                // gets the same -dstdir.
                this.OutputDir = this.OutputDirBase;
                foreach (string Context in selectedarr)
                {
                    ConverterManager.Instance.SetCurrentDomain(Context);
                    String jsonStr;
                    string engineLog;
                    string cachedJson;

                    EngineRunning = true;
                    // The whole selection array is passed alongside the argument array built for
                    // the current context.
                    int rt = EngineInvoker.Instance.InvokeEngineParse(this.EngineDLLParamPhase1, selectedarr, out jsonStr, out engineLog, out cachedJson, out VendorLog);
                    EngineRunning = false;
                    this.SetConvertJobInfo("Parser running complete");
                    result = new ConvertResult(engineLog, rt, VendorLog);
                    result.SetCachedRawData(cachedJson);
                    // A repeated context name makes Add throw, which aborts the loop and returns
                    // the generic Failed_HIDE result.
                    this.CiscoFirstPhaseCached.Add(Context, cachedJson);
                    if (result.OperationStatus == ConvertOperationStatus.Succeed)
                    {
                        this.SetConvertJobInfo("Loading parse result...");
                        // A failed context is not loaded, but the loop still moves on to the next
                        // context.
                        LoadForFirstConversion(jsonStr);
                    }
                    LoadEngineLog("parser", VendorLog);
                }
                this.CurrentResult = result;
                return result;
            }
            catch (Exception e)
            {
                ConverterManager.Instance.CurrentLogger.Error("Parse Failed: " + e.Message + "\r\n" + VendorLog);
                result = new ConvertResult("Unsupported configuration file format.\nFor assistance please contact\nsupport@converter.example.", ConvertOperationStatus.Failed_HIDE);
                this.CurrentResult = result;
                return result;
            }
        }

        /// <summary>
        /// Flags are added as name/value pairs after a fixed first entry. -asanat appears only for
        /// the ASA series. Any output model other than FMGR is sent as LORNELIO, so an unlisted
        /// model produces the same list as LORNELIO.
        /// </summary>
        public override String[] EngineDLLParamPhase1
        {
            get
            {
                List<String> lst = new List<string>();
                lst.Add("ForCompatibility");

                lst.Add("-mode");
                lst.Add(GetVendorStr(CurrentVendor));

                lst.Add("-series");
                lst.Add(GetVenderSeriesStr(VenderSeries));

                if (VenderSeries == VendorModels.ASA)
                {
                    lst.Add("-asanat");
                    lst.Add(CiscoASAAfter83 ? "1" : "0");
                }

                lst.Add("-selectedvdom");
                lst.Add(ConverterManager.Instance.GetCurrentDomain());

                lst.Add("-config");
                // The config path is per context: when the current domain is a known security
                // context, GetContextFilePath swaps in that context's own file name.
                lst.Add(GetContextFilePath(SourceConfigFilePath));

                lst.Add("-dstdir");
                lst.Add(OutputDir);

                lst.Add("-ftmode");
                switch (this.GaldaviaOutputModel)
                {
                    case GaldaviaModels.FMGR:
                        lst.Add("FMGR");
                        break;
                    case GaldaviaModels.LORNELIO:
                        lst.Add("LORNELIO");
                        break;
                    default:
                        lst.Add("LORNELIO");
                        break;
                }
                lst.Add("-ftos");
                lst.Add("5");

                
               
                return lst.ToArray();
            }
        }

        /// <summary>
        /// Keeps the directory part of SourceContext up to and including the last backslash and
        /// appends the current context's FileName. Example: "C:\cfg\system.cfg" with FileName
        /// "ctxA.cfg" gives "C:\cfg\ctxA.cfg". A path with no backslash gives LastIndexOf -1, an
        /// empty head, and just the file name. An unknown context or a null context table returns
        /// SourceContext unchanged.
        /// </summary>
        public string GetContextFilePath(string SourceContext) {
            var ctx = ConverterManager.Instance.GetCurrentDomain();
            if (this.CiscoSecurityContext != null && this.CiscoSecurityContext.ContainsKey(ctx)) {
                int lastBackSlash = SourceContext.LastIndexOf('\\');
                String headPart = SourceContext.Substring(0, lastBackSlash + 1);
                String fileName = this.CiscoSecurityContext[ctx].FileName;
                String contextFilePath = headPart + fileName;
                return contextFilePath;
            }
            else {
                return SourceContext;
            }
        }

        /// <summary>
        /// Returns the cached engine JSON for the current domain, or an empty string when none was
        /// stored. The pre-parse entry is returned only when the current domain is "#Global".
        /// </summary>
        public override String GetCachedJson()
        {
            var ctx = ConverterManager.Instance.GetCurrentDomain();
            if (this.CiscoFirstPhaseCached.ContainsKey(ctx))
            {
                return this.CiscoFirstPhaseCached[ctx];
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Phase-two arguments use SourceConfigFilePath directly rather than the per-context file
        /// and omit -selectedvdom. They add -dstsubpath plus the option flags, each encoded as "1"
        /// or "0".
        /// </summary>
        public override String[] EngineDLLParamPhase2
        {
            get
            {
                List<String> lst = new List<string>();
                lst.Add("ForCompatibility");

                lst.Add("-mode");
                lst.Add(GetVendorStr(CurrentVendor));

                lst.Add("-series");
                lst.Add(GetVenderSeriesStr(VenderSeries));

                if (VenderSeries == VendorModels.ASA)
                {
                    lst.Add("-asanat");
                    lst.Add(CiscoASAAfter83 ? "1" : "0");
                }

                lst.Add("-config");
                lst.Add(SourceConfigFilePath);

                lst.Add("-dstdir");
                lst.Add(OutputDir);

                lst.Add("-dstsubpath");
                lst.Add(OutputSubDir);

                lst.Add("-ftmode");
                switch (this.GaldaviaOutputModel)
                {
                    case GaldaviaModels.FMGR:
                        lst.Add("FMGR");
                        break;
                    case GaldaviaModels.LORNELIO:
                        lst.Add("LORNELIO");
                        break;
                    default:
                        lst.Add("LORNELIO");
                        break;
                }
                lst.Add("-ftos");
                lst.Add("5");

                lst.Add("-autocalculate");
                lst.Add(this.AutoGenPolicyIntf ? "1" : "0");

                lst.Add("-intfcomment");
                lst.Add(this.CiscoConvIntfComment ? "1" : "0");

                lst.Add("-addrcomment");
                lst.Add(this.CiscoConvAddrComment ? "1" : "0");

                lst.Add("-servcomment");
                lst.Add(this.CiscoConvServComment ? "1" : "0");

                lst.Add("-rulecomment");
                lst.Add(this.CiscoConvRuleComment ? "1" : "0");

                lst.Add("-policyreview");
                lst.Add(this.CiscoPolicyReviewMemo ? "1" : "0");

                lst.Add("-vpnselector");
                lst.Add(this.EnableVPNQuickSelector ? "1" : "0");

                lst.Add("-dscpmatch");
                lst.Add(this.CiscoDscpMatch ? "1" : "0");

                lst.Add("-routebased");
                lst.Add(this.CiscoRouteBased ? "1" : "0");

                lst.Add("-usetblsize");
                // The table-size value comes from GetTargetPlatformTableSize, driven by the
                // 1200D-and-above flag.
                lst.Add(GetTargetPlatformTableSize(this.UseTableSizeFor1200DAndAbove));

                return lst.ToArray();
            }
        }

        /// <summary>
        /// Builds a readable summary of the chosen options, joined with ";" and sent to the engine
        /// as -options in phase three. The IPSec line and the "NAT Merge:" heading are always
        /// present; the depth lines under the heading depend on the series.
        /// </summary>
        public override string GetConversionOptionsString()
        {
            List<String> lst = new List<String>();

            if (this.DiscardUnreferencedObj)
            {
                lst.Add(DalneTec.Controls.ConversionOptionLoader.OptStrDiscardUnreferenced);
            }

            if (this.SetSourceComment) {
                lst.Add(DalneTec.Controls.ConversionOptionLoader.OptStrIncludeConfigLines);
            }

            if (this.CiscoPolicyReviewMemo)
            {
                lst.Add(DalneTec.Controls.ConversionOptionLoader.OptStrCopyNATMergePolicy);
            }
            
            if (this.RestrictedAddressMatch)
            {
                lst.Add(DalneTec.Controls.ConversionOptionLoader.OptStrIgnoreAllString);
            }

            if (this.UseTableSizeFor1200DAndAbove)
            {
                lst.Add(DalneTec.Controls.ConversionOptionLoader.OptStrTableSize1200DAbove);
            }

            if (this.CiscoRouteBased)
            {
                lst.Add("IPSec options : \"Route-Based\"");
            }
            else
            {
                lst.Add("IPSec options : \"Policy-Based\"");
            }
            lst.Add("NAT Merge:");
            // PIX, FWSM and pre-8.3 ASA yield five depth lines, post-8.3 ASA four, and IOS two.
            // Any other series leaves the "NAT Merge:" heading with nothing after it.
            if (this.VenderSeries == VendorModels.PIX || this.VenderSeries == VendorModels.FWSM 
                || (this.VenderSeries == VendorModels.ASA && !this.CiscoASAAfter83)) {
                lst.Add("  Static NAT merge accuracy: \"" + CiscoStaticNatMergeDepth.ToString() + "\"");
                lst.Add("  Static ACL NAT merge accuracy: \"" + CiscoStaticACLNatMergeDepth.ToString() + "\"");
                lst.Add("  Dynamic NAT merge accuracy: \"" + CiscoDynamicNatMergeDepth.ToString() + "\"");
                lst.Add("  Dynamic ACL NAT merge accuracy: \"" + this.CiscoDynamicACLNatMergeDepth.ToString() + "\"");
                lst.Add("  NAT Exemption merge accuracy: \"" + CiscoNatExemptionMergeDepth.ToString() + "\"");
            } else if (this.VenderSeries == VendorModels.ASA && this.CiscoASAAfter83) {
                lst.Add("  Twice Static NAT merge accuracy: \"" + CiscoTwiceStaticNatMergeDepth.ToString() + "\"");
                lst.Add("  Twice Dynamic NAT merge accuracy: \"" + CiscoTwiceDynamicNatMergeDepth.ToString() + "\"");
                lst.Add("  Object Static ACL NAT merge accuracy: \"" + CiscoObjectStaticNatMergeDepth.ToString() + "\"");
                lst.Add("  Object Dynamic NAT merge accuracy: \"" + CiscoObjectDynamicNatMergeDepth.ToString() + "\"");
            } else if (this.VenderSeries == VendorModels.IOS) {
                lst.Add("  Static NAT merge accuracy: \"" + CiscoIOSStaticNatMergeDepth.ToString() + "\"");
                lst.Add("  Dynamic NAT merge accuracy: \"" + CiscoIOSDynamicNatMergeDepth.ToString() + "\"");
            }

            return String.Join(";", lst);
        }

        /// <summary>
        /// Maps the target OS version to the digit sent as -fosminorversion: OS52 gives "2", OS54
        /// gives "4", OS56 gives "6", and anything else falls back to "4".
        /// </summary>
        private String FOSVersionStr
        {
            get
            {
                if (this.GaldaviaOSVer == GaldaviaOSVersion.OS52)
                {
                    return "2";
                }
                else if (this.GaldaviaOSVer == GaldaviaOSVersion.OS54)
                {
                    return "4";
                }
                else if (this.GaldaviaOSVer == GaldaviaOSVersion.OS56)
                {
                    return "6";
                }
                else
                {
                    //this should not happen
                    return "4";
                }
            }
        }

        /// <summary>
        /// Phase-three arguments carry no source config path. They add the options summary, the
        /// minor OS version and the VDOM flag to the phase-two style flags.
        /// </summary>
        public override String[] EngineDLLParamPhase3
        {
            get
            {
                List<String> lst = new List<string>();
                lst.Add("ForCompatibility");

                lst.Add("-mode");
                lst.Add(GetVendorStr(CurrentVendor));

                lst.Add("-series");
                lst.Add(GetVenderSeriesStr(VenderSeries));

                if (VenderSeries == VendorModels.ASA)
                {
                    lst.Add("-asanat");
                    lst.Add(CiscoASAAfter83 ? "1" : "0");
                }

                lst.Add("-dstdir");
                lst.Add(OutputDir);

                lst.Add("-dstsubpath");
                lst.Add(OutputSubDir);

                lst.Add("-options");
                lst.Add(this.GetConversionOptionsString());

                lst.Add("-ftmode");
                switch (this.GaldaviaOutputModel)
                {
                    case GaldaviaModels.FMGR:
                        lst.Add("FMGR");
                        break;
                    case GaldaviaModels.LORNELIO:
                        lst.Add("LORNELIO");
                        break;
                    default:
                        lst.Add("LORNELIO");
                        break;
                }
                lst.Add("-ftos");
                lst.Add("5");

                lst.Add("-autocalculate");
                lst.Add(this.AutoGenPolicyIntf ? "1" : "0");

                lst.Add("-fosminorversion");
                lst.Add(this.FOSVersionStr);
                // -centralnat is emitted only when enabled; when disabled, the pair is left out
                // rather than sent as "0".
                if (this.EnableCentralNATMerge) {
                    lst.Add("-centralnat");
                    lst.Add("1");
                }

                lst.Add("-intfcomment");
                lst.Add(this.CiscoConvIntfComment ? "1" : "0");

                lst.Add("-addrcomment");
                lst.Add(this.CiscoConvAddrComment ? "1" : "0");

                lst.Add("-servcomment");
                lst.Add(this.CiscoConvServComment ? "1" : "0");

                lst.Add("-rulecomment");
                lst.Add(this.CiscoConvRuleComment ? "1" : "0");

                lst.Add("-policyreview");
                lst.Add(this.CiscoPolicyReviewMemo ? "1" : "0");

                lst.Add("-enablevdom");
                lst.Add(this.EnableVDOM ? "1" : "0");

                lst.Add("-usetblsize");
                lst.Add(GetTargetPlatformTableSize(this.UseTableSizeFor1200DAndAbove));

                return lst.ToArray();
            }
        }

        /// <summary>
        /// Parses the separate route file and merges its routes into RouteList. It reads
        /// CurrentResult.CacheData on both the success and failure paths, so an earlier phase must
        /// have set CurrentResult. The new result carries that cached data forward with the route
        /// JSON, and the engine's first output string becomes the result's log text.
        /// </summary>
        public IConvertResult DoConvertForRouteParsePhase() {
            IConvertResult result = null;
            String VendorLog = "";
            try {
                ConverterManager.Instance.CurrentLogger.Info("ParseRoute: " + this.CiscoRouteFilePath);
                String jsonStr;
                String jsonRoute;

                int rt = EngineInvoker.Instance.InvokeEngineRouteParse(EngineDLLParamPhaseRouteParse, out jsonStr, out jsonRoute, out VendorLog);
                result = new ConvertResult(jsonStr, rt, VendorLog);
                result.SetCachedRawData(this.CurrentResult.CacheData);
                result.SetCachedRouteData(jsonRoute);

                if (result.OperationStatus == ConvertOperationStatus.Succeed) {
                    LoadForRouteParse(jsonRoute);
                }
                // The vendor log is loaded even when the engine reports failure.
                LoadEngineLog("Route", VendorLog);
                this.CurrentResult = result;
                return result;
            }
            catch (Exception e) {
                ConverterManager.Instance.CurrentLogger.Error("Cisco Parse Route Failed: " + e.Message + "\r\n" + VendorLog);

                result = new ConvertResult("Unsupported configuration file format.\nFor assistance please contact\nsupport@converter.example.", ConvertOperationStatus.Failed_HIDE);
                result.SetCachedRawData(this.CurrentResult.CacheData);
                this.CurrentResult = result;
                return result;
            }
        }

        /// <summary>
        /// Merges routes from the route-parse JSON into RouteList, replacing any existing entry
        /// with the same key. Errors are logged and swallowed rather than rethrown, so bad route
        /// JSON leaves RouteList unchanged or partly updated while the caller's result still
        /// reports success.
        /// </summary>
        protected void LoadForRouteParse(String JsonRoute) {
            try {
                ConvertFirstPhaseOutputObject rt = JsonConvert.DeserializeObject<ConvertFirstPhaseOutputObject>(JsonRoute);
                String key;
                foreach (var item in rt.Route) {
                    // With CiscoAdminContext "admin", routes under "root" are filed under "admin",
                    // beside that context's first-phase routes. With it null or empty, they stay
                    // under "root".
                    key = item.Key == "root" && !String.IsNullOrEmpty(this.CiscoAdminContext) ? this.CiscoAdminContext : item.Key;
                    if (this.RouteList.ContainsKey(key)) {
                        this.RouteList[key] = item.Value;
                    }
                    else {
                        this.RouteList.Add(key, item.Value);
                    }
                }
            }
            catch (Exception e) {
                ConverterManager.Instance.CurrentLogger.Error(e.Message);
            }
        }

       /// <summary>
       /// Route-parse arguments: mode, route file, output dir and a selected domain. The selected
       /// domain here is CurrentFirewall, as set by the first-phase load, rather than the
       /// converter's current domain.
       /// </summary>
       public String[] EngineDLLParamPhaseRouteParse {
            get {
                List<String> lst = new List<string>();
                lst.Add("ForCompatibility");
                lst.Add("-mode");
                lst.Add(GetVendorStr(CurrentVendor));
                lst.Add("-route");
                lst.Add(this.CiscoRouteFilePath);
                lst.Add("-dstdir");
                lst.Add(this.OutputDir);
                lst.Add("-selectedvdom");
                lst.Add(this.CurrentFirewall);

                return lst.ToArray();
            }
        }
    }
}
