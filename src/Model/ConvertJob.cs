/*
 * Runs a source firewall configuration through an external engine in three stages and then writes
 * HTML report pages for the output. DoConvertForFirstPhase asks the engine to parse the file and
 * loads the returned JSON into the interface, route and VPN dictionaries. Callers then edit those
 * dictionaries and fill the resolve maps, and DoConvertForSecondPhase sends the resolved JSON for
 * each selected VDOM, builds a tuning job from the engine's reply and calls DoConvertForThirdPhase
 * to render the reports. CurrentResult carries state between the stages: phase two reads the
 * cached parse data from it, so phase one must run first, and every new result copies that cache
 * forward. OutputDir and OutputSubDir change as the stages run and are read by the
 * EngineDLLParamPhase properties, so both must be set before each engine call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalneTec.Utils;
using Newtonsoft.Json;
using DalneTec.MessageProcessor;
using DalneTec.Model.Tuning;
using System.IO;
using System.Windows.Forms;
using System.Reflection;
using System.IO.Compression;
using ICSharpCode.SharpZipLib.Zip;

namespace DalneTec
{
    namespace Model
    {
        /// <summary>
        /// Vendor-dependent steps go through the virtual members (CurrentVendor, the engine
        /// parameter properties, LoadForFirstConversion, ReadResolvedJson, GetCachedJson), and
        /// GetJob picks the job type for a Vendors value.
        /// </summary>
        public class ConvertJob : IConvertJob
        {
            public String Version { get; set; }
            public int Product { get; set; }
            /// <summary>
            /// Stays null until a caller or LoadForFirstConversion sets it. LoadForFirstConversion
            /// only fills it while it is null, so a list set before parsing survives the parse.
            /// </summary>
            public List<String> VdomList { get; set; }
            /// <summary>
            /// Filled from the parse result's Interface map. The constructor does not create it, so
            /// it is null before the first phase completes.
            /// </summary>
            public Dictionary<String, List<InterfaceMapping>> InterfaceAll { get; set; }
            /// <summary>
            /// Keyed by firewall name. Each list holds the physical interfaces that both
            /// KeepInterfaceMapping overloads edit in place.
            /// </summary>
            public Dictionary<String, List<InterfaceMapping>> InterfaceMappingListDictionary { get; set; }
            public Dictionary<String, List<VLanLoopback>> VLanLoopbackListDictionary { get; set; }
            /// <summary>
            /// Keyed by firewall name like the interface maps. KeepModifiedRouteList rebuilds it
            /// completely from edited RouteResolve entries.
            /// </summary>
            public Dictionary<String, List<Route>> RouteList { get; set; }
            public Dictionary<String, List<VPN>> VPNList { get; set; }
            public Dictionary<String, JuniperVRAssignment> JuniperVRAssign { get; set; }
            /// <summary>
            /// LoadForFirstConversion reads this map together with CiscoContextInterface. A logical
            /// interface takes its VLAN ID and alias from CiscoContextInterface only when its
            /// firewall key is present here.
            /// </summary>
            public Dictionary<String, CiscoSecurityContextInfo> CiscoSecurityContext { get; set; }
            public Dictionary<String, CiscoContextInterface> CiscoContextInterface { get; set; }
            public String CiscoAdminContext { get; set; }
            public Dictionary<String, List<LucentPolicyAssignment>> LucentPolicyAssign { get; set; }

            // use for interface resolving
            protected Dictionary<String, List<InterfaceResolve>> _interfaceResolve = new Dictionary<String, List<InterfaceResolve>>();
            public Dictionary<String, List<InterfaceResolve>> InterfaceResolveList
            {
                get
                {
                    return _interfaceResolve;
                }
                set
                {
                    _interfaceResolve = value;
                }
            }
            public Dictionary<String, String> VDOMMapping { get; set; }
            /// <summary>
            /// Callers assign these resolve maps between the two phases, and ReadResolvedJson sends
            /// them to the engine. Any map left unassigned is sent as JSON null.
            /// </summary>
            public Dictionary<String, List<InterfaceMappingResolve>> PhysicalInterfaceResolveList { get; set; }
            public Dictionary<String, List<InterfaceMappingResolve>> LogicalInterfaceResolveList { get; set; }
            public Dictionary<String, List<RouteResolve>> RouteResolveList { get; set; }
            public Dictionary<String, List<VPNResolve>> VPNResolveList { get; set; }
            public Dictionary<String, List<LucentPolicyResolve>> LucentPolicyResolve { get; set; }

            public bool ShowConversionProgress = false;
            /// <summary>
            /// Plain field read by GetConversionProgress and written by SetConversionProgress, the
            /// only writer among the members shown here.
            /// </summary>
            public int ConversionProgress = 0;

            /// <summary>
            /// Creates the collections that later phases fill or look up, and sets
            /// CiscoAdminContext and CurrentFirewall to empty strings. VdomList, InterfaceAll and
            /// all resolve maps except InterfaceResolveList stay null.
            /// </summary>
            public ConvertJob()
			{
                // A fresh ConvertResult gives CurrentResult a non-null value before any phase
                // runs. Every catch block reads CurrentResult.CacheData and CacheRouteData, so it
                // must not be null.
                this.CurrentResult = new ConvertResult();
                this.InterfaceMappingListDictionary = new Dictionary<String, List<InterfaceMapping>>();
                this.VLanLoopbackListDictionary = new Dictionary<String, List<VLanLoopback>>();
                this.VPNList = new Dictionary<string, List<VPN>>();
                this.RouteList = new Dictionary<string, List<Route>>();
                this.JuniperVRAssign = new Dictionary<string, JuniperVRAssignment>(); // Juniper Specified
                this.CiscoSecurityContext = new Dictionary<string, CiscoSecurityContextInfo>();
                this.CiscoContextInterface = new Dictionary<String, CiscoContextInterface>();
                this.CiscoAdminContext = "";
                this.LucentPolicyAssign = new Dictionary<string, List<LucentPolicyAssignment>>(); // Lucent Feature Using
                // LoadForFirstConversion tests this with IsNullOrEmpty to decide whether the
                // logical interface map should supply the firewall name.
                this.CurrentFirewall = "";
		    }
			
			public String FortiVersionVendor { get; set; }

			// prepare for LORNELIO version
			public GaldaviaOSVersion GaldaviaOSVer { get; set; }

            /// <summary>
            /// The engine arguments treat any value other than FMGR as LORNELIO.
            /// DoConvertForThirdPhase treats any value other than LORNELIO as FMGR, and
            /// CreateOutputDir does nothing for values other than these two.
            /// </summary>
            public GaldaviaModels GaldaviaOutputModel { get; set; }

            /// <summary>
            /// Sent to the engine as -series. Provider1 combined with FMGR output also changes the
            /// cleanup progress text and adds a domain selector to the FMGR navigation pages.
            /// </summary>
            public VendorModels VenderSeries { get; set; }

            /// <summary>
            /// When true, phase two calls the tuning job's CleanupByPolicyReference before names
            /// are trimmed and reports are generated.
            /// </summary>
            public bool DiscardUnreferencedObj { get; set; }

            public bool SetSourceComment { get; set; }

            public bool EnableVPNQuickSelector { get; set; }

            public bool RestrictedAddressMatch { get; set; }

            public bool AutoGenPolicyIntf { get; set; }

            public bool EnableCentralNATMerge { get; set; }

            public bool EnableLucentHostBehindZone { get; set; }

            public bool CiscoPolicyReviewMemo { get; set; }

            public bool CiscoRouteBasedIPSec { get; set; }

            public bool CheckPointRouteBasedIPSec { get; set; }

            public bool EnableLucentZoneRuleSetMerge { get; set; }

            public bool EnableLucentAdministrativeZone { get; set; }

            /// <summary>
            /// Sent to the report engine as -enablevdom, "1" when true and "0" when false.
            /// </summary>
            public bool EnableVDOM { get; set; }

            /// <summary>
            /// When true, GetTargetPlatformTableSize reads a settings file and its joined lines
            /// become the -usetblsize value. When false, the flag carries an empty string.
            /// </summary>
            public bool UseTableSizeFor1200DAndAbove { get; set; }

            public bool CiscoASAAfter83 { get; set; }

            public RESTAPIJob APIJob { get; set; }
            
            /// <summary>
            /// Root folder chosen by the caller. DoConvertForFirstPhase copies it into OutputDir,
            /// and CreateOutputDir derives a per-domain OutputDir from it.
            /// </summary>
            public String OutputDirBase { get; set; }

            /// <summary>
            /// Rewritten by DoConvertForFirstPhase, CreateOutputDir and DoConvertReportPartial. The
            /// engine parameter properties read whatever value it holds when they are evaluated.
            /// </summary>
            public String OutputDir {get; set; }

			/// <summary>
			/// Holds "FMGR", "LORNELIO" or a report sub path such as "FMGR/Policy/name". It is sent
			/// as -dstsubpath, and GenerateReportPageLORNELIO uses it to locate the converted
			/// pages.
			/// </summary>
			public String OutputSubDir { get; set; }

			public string SourceConfigFilePath { get; set; }

			/// <summary>
			/// Appended to the vendor name in report headings. LoadForFirstConversion sets it to
			/// the first firewall key it finds.
			/// </summary>
			public String CurrentFirewall { get; set; }

            /// <summary>
            /// Shared result between phases. Each phase replaces it, and every replacement copies
            /// the cached raw and route data so later domains and phases can still read them.
            /// </summary>
            public IConvertResult CurrentResult { get; set; }
			
			/// <summary>
			/// True only while an engine call is in progress, so IsEngineRunning can be polled from
			/// elsewhere.
			/// </summary>
			public bool EngineRunning { get; set; }
			
			public String RunningInfo { get; set; }
			
			/// <summary>
			/// Used only in the parse log line. Because it is virtual, a job can describe its
			/// source as something other than the file path.
			/// </summary>
			public virtual String SourceInfo
			{
				get { return SourceConfigFilePath; }
			}
			
			public bool IsEngineRunning()
			{
				return EngineRunning;
			}
			
			public String GetConvertJobInfo()
			{
				return RunningInfo;
			}
			
			public int GetConversionProgress()
			{
				return ConversionProgress;
			}
			
			/// <summary>
			/// Progress text returned by GetConvertJobInfo. Each stage overwrites it with its
			/// current step.
			/// </summary>
			public void SetConvertJobInfo(String strDisplayInfo)
			{
				RunningInfo = strDisplayInfo;
			}
			
			public void SetConversionProgress(int progress)
			{
				ConversionProgress = progress;
			}
			
            /// <summary>
            /// Parses the source through the engine for the given VDOMs and loads the output into
            /// this job. Any exception, including a null selectedVDOM or a load failure, becomes a
            /// Failed_HIDE result with a fixed message that is stored in CurrentResult instead of
            /// being thrown.
            /// </summary>
            public virtual IConvertResult DoConvertForFirstPhase(List<String> selectedVDOM)
			{
				IConvertResult result = null;
				string payload = "";

				try 
				{
					ConverterManager.Instance.CurrentLogger.Info("Parse: " + SourceInfo);

					var vdoms = selectedVDOM.ToArray();
					
					// OutputDir must equal OutputDirBase before EngineDLLParamPhase1 is read,
					// because that property sends OutputDir as -dstdir.
					OutputDir = OutputDirBase;
					// An empty base skips folder preparation, and the engine then receives an
					// empty -dstdir value.
					if (!String.IsNullOrEmpty(OutputDir))
					{
						PrepareOutputDir(OutputDir);
					}
					
					EngineRunning = true;
					string outFirstPhaseFilePath, outMessage, outCacheData;
                    int retCd;

                    // The engine returns a status code, the parse output (in
                    // outFirstPhaseFilePath), a message, the raw data to cache for phase two and a
                    // log payload.
                    retCd = EngineInvoker.Instance.InvokeEngineParse(EngineDLLParamPhase1, vdoms, out outFirstPhaseFilePath, out outMessage, out outCacheData, out payload);
                    EngineRunning = false;
					SetConvertJobInfo("Parser running complete");
					
					// ConvertResult is built from the engine's return code, and the parse output
					// is loaded only when the resulting status is Succeed.
					result = new ConvertResult(outMessage, retCd, payload);
					// GetCachedJson later returns this cached raw data, and phase two passes it to
					// the convert call.
					result.SetCachedRawData(outCacheData);
					
					if (result.OperationStatus == ConvertOperationStatus.Succeed)
					{
						SetConvertJobInfo("Loading parse result...");
						// LoadForFirstConversion deserialises this string directly as JSON, so it
						// carries the parse output itself rather than a location.
						LoadForFirstConversion(outFirstPhaseFilePath);
					}
					
					// The engine log is merged under the source name "parser" whether or not
					// parsing succeeded.
					LoadEngineLog("parser", payload);
					
                    CurrentResult = result;

                    return result;
				}
				catch (Exception ex)
				{
					// This handler also catches the exception LoadForFirstConversion throws on
					// unreadable output. The caller sees one fixed message, and the details reach
					// only the logger.
					ConverterManager.Instance.CurrentLogger.Error("Parse Failed: " + ex.Message + "\r\n" + payload);
                    result = new ConvertResult("Unsupported configuration file format.\nFor assistance please contact\nfeedback@converter.example.",
                                                ConvertOperationStatus.Failed_HIDE);
					
					CurrentResult = result;
					
					return result;
				}
			}

            /// <summary>
            /// This prepares the per-domain output folder for the chosen target model. For LORNELIO, the
            /// domain "*Default" maps to a folder named "#Default". A preparation failure is
            /// recorded in CurrentResult rather than thrown.
            /// </summary>
            public void CreateOutputDir(String domain, IConvertResult result)
            {
                if (GaldaviaOutputModel == GaldaviaModels.FMGR)
                {
                    OutputSubDir = "FMGR";
                    try
                    {
                        // Example: OutputDirBase C:\out and domain vsys1 give OutputDir
                        // C:\out\vsys1, and Path.Combine then prepares C:\out\vsys1\vsys1\FMGR.
                        OutputDir = OutputDirBase + "\\" + domain; // domain : vdom
                        string newOutPath = System.IO.Path.Combine(OutputDir, domain, OutputSubDir);
                        PrepareOutputDir(newOutPath);
                    }
                    catch (Exception ex)
                    {
                        // The failure reaches callers only through CurrentResult, which keeps the
                        // cached parse data. Assigning the parameter has no effect outside this
                        // method.
                        result = new ConvertResult("Fail to Prepare the Output Directory: " + ex.Message, ConvertOperationStatus.Failed_SHOW);
                        result.SetCachedRawData(CurrentResult.CacheData);
                        result.SetCachedRouteData(CurrentResult.CacheRouteData);
                        CurrentResult = result;
                    }
                }
                else if (GaldaviaOutputModel == GaldaviaModels.LORNELIO)
                {
                    if (domain.Equals("*Default"))
                    {
                        OutputDir = OutputDirBase + "\\" + "#Default";
                    }
                    else
                    {
                        OutputDir = OutputDirBase + "\\" + domain; // domain : vdom
                    }
                    
                    OutputSubDir = "LORNELIO";
                    try
                    {
                        // Here OutputDir itself is prepared, so an existing domain folder is
                        // cleared as a whole rather than only a sub folder.
                        PrepareOutputDir(OutputDir);
                    }
                    catch (Exception ex)
                    {
                        result = new ConvertResult("Fail to Prepare the Output Directory: " + ex.Message, ConvertOperationStatus.Failed_SHOW);
                        result.SetCachedRawData(CurrentResult.CacheData);
                        result.SetCachedRouteData(CurrentResult.CacheRouteData);
                        CurrentResult = result;
                    }
                }
            }

            /// <summary>
            /// Returns the raw parse data cached by phase one. It is virtual so a job can pass
            /// different data to the convert call.
            /// </summary>
            public virtual String GetCachedJson()
            {
                return CurrentResult.CacheData;
            }

            /// <summary>
            /// Converts each selected VDOM in turn: it builds the resolved request, calls the
            /// engine with it and the cached parse data, then turns a successful reply into a
            /// tuning job and hands that job to DoConvertForThirdPhase. Any exception ends the loop
            /// and becomes a Failed_HIDE result, which still carries the cached data.
            /// </summary>
            public virtual IConvertResult DoConvertForSecondPhase(List<String> selectedVDOM)
			{
				IConvertResult result = null;
				
				string payload = "";
				string outPath = "";
				string outPayload = "";
                string outFilePath = "";

                ConfigurationCollection tuningJob;
				try 
				{
					// Domains are processed in list order, and each iteration replaces
					// CurrentResult, so the returned value is the last domain's result.
					foreach (string vdom in selectedVDOM)
					{
						ConverterManager.Instance.CurrentLogger.Info("Convert " + vdom);
						
						// The current domain must be set first, because ReadResolvedJson and
						// DoConvertReportPartial read it from ConverterManager rather than from
						// the loop variable.
						ConverterManager.Instance.SetCurrentDomain(vdom);
						
						CreateOutputDir(vdom, result);

						string manRes = ReadResolvedJson();

						// An empty request stops all remaining domains and returns the previous
						// domain's result, which is null on the first pass.
						if (String.IsNullOrEmpty(manRes))
						{
							return result;
						}
						var data = GetCachedJson();
                        // Both the route data and the raw data come from CurrentResult, so they
                        // must survive each replacement of CurrentResult further down the loop.
                        string MapRoutes = CurrentResult.CacheRouteData;
						EngineRunning = true;
                        // The engine returns a status code, the tuning collection JSON in outPath,
                        // the NAT collection JSON in outPayload, a message in payload and the log
                        // JSON in outFilePath.
                        int retCd = EngineInvoker.Instance.InvokeEngineConvert(EngineDLLParamPhase2, manRes, data, MapRoutes, out outPath, out outPayload, out payload, out outFilePath);
                        
						EngineRunning = false;
						
						SetConvertJobInfo("Converter running complete");
						
						result = new ConvertResult(payload, retCd, outFilePath);
						// Copying both caches into the new result keeps them available for the
						// next domain once this result becomes CurrentResult.
						result.SetCachedRawData(CurrentResult.CacheData);
						result.SetCachedRouteData(CurrentResult.CacheRouteData);
						
						// Limited is accepted as well as Succeed, so a partial conversion still
						// produces a tuning job and reports.
						if (result.OperationStatus == ConvertOperationStatus.Succeed || result.OperationStatus == ConvertOperationStatus.Limited)
						{
							try
							{
								SetConvertJobInfo("Loading convert result...");
								tuningJob = JsonConvert.DeserializeObject<ConfigurationCollection>(outPath);
                                // The collection is handed to the manager, and the job to work on
                                // is then read back from CurrentTuningJob rather than kept
                                // locally.
                                ConverterManager.Instance.SetTuningJob(tuningJob);
								SetConvertJobInfo("Start tuning job");
								var currentJob = ConverterManager.Instance.CurrentTuningJob;

							 	// Tuning Job Load Configuration Collection
								SetConvertJobInfo("Tuning job loading nat convert result...");
								// Newtonsoft returns null for empty JSON text, so an empty NAT
								// payload skips the NAT merge entirely.
								var saConfigCollection = JsonConvert.DeserializeObject<NATConfigurationCollection>(outPayload);
								if (saConfigCollection != null)
								{
                                    // The vendor is read from the manager's current convert job,
                                    // not from this instance.
                                    currentJob.SetNatTuningJob(ConverterManager.Instance.CurrentConvertJob.CurrentVendor, saConfigCollection);
									currentJob.MergeNatTuningJob();
								}
								
								// Tuning Job Cleanup Unused Obj 
                                if (DiscardUnreferencedObj)
                                {
                                    // Both branches run the same cleanup; only the progress text
                                    // differs for Provider1 with FMGR output.
                                    if ((VenderSeries == VendorModels.Provider1) && (GaldaviaOutputModel == GaldaviaModels.FMGR))
                                    {
                                        SetConvertJobInfo("Avoid tuning job cleanup global objects by global policy reference...");
                                        currentJob.CleanupByPolicyReference();
                                    }
                                    else
                                    {
									    SetConvertJobInfo("Tuning job cleanup objects by policy reference...");
									    currentJob.CleanupByPolicyReference();
                                    }
                                }

                                // Names are trimmed after cleanup and before the third phase, so
                                // the reports show the trimmed names.
                                currentJob.TrimObjectName();
								
								// Generate Configuration Collection In Second Phase
								SetConvertJobInfo("Tuning job generating configuration file...");
								// The third-phase result replaces this one only when it is a
								// non-null failure, so a successful report keeps the convert
								// result, including a Limited status.
								var reportResult = DoConvertForThirdPhase(currentJob);
								if (reportResult != null && reportResult.OperationStatus != ConvertOperationStatus.Succeed && reportResult.OperationStatus != ConvertOperationStatus.Limited)
								{
									result = reportResult;
								}
							}
							catch (Exception ex)
							{
								ConverterManager.Instance.CurrentLogger.Error("Load Tuning Obj Failed: " + ex.Message);
								// Rethrowing passes the error to the outer handler, which ends
								// processing of any remaining domains.
								throw (ex);
							}
						}
						
						// The log JSON is stored under the VDOM name after any tuning and report
						// work for that VDOM.
						LoadEngineLog(vdom, outFilePath);
						
						CurrentResult = result;
					}
					
					return result;
				}
				catch (Exception ex)
				{
					ConverterManager.Instance.CurrentLogger.Error("Convert Failed: " + ex.Message + "\r\n" + outFilePath);
                    // If the manager holds detailed exception information, it is shown in a modal
                    // message box on the calling thread and used as the result text. Otherwise the
                    // exception message is used.
                    var exInfo = ConverterManager.Instance.GetExceptionInfo();
                    if( String.IsNullOrEmpty(exInfo) )
                    {
                        result = new ConvertResult(ex.Message, ConvertOperationStatus.Failed_HIDE);
                    }
                    else
                    { 
                        MessageBox.Show(exInfo);
                        result = new ConvertResult(exInfo, ConvertOperationStatus.Failed_HIDE);
                    }
					
					result.SetCachedRawData(CurrentResult.CacheData);
					result.SetCachedRouteData(CurrentResult.CacheRouteData);
					CurrentResult = result;
					return result;
				}
			}
			
			/// <summary>
			/// Renders reports from the tuning job. LORNELIO output produces one package report
			/// plus its navigation pages; any other model produces FMGR object, other, device and
			/// per-policy-package reports. Exceptions become a Failed_HIDE result plus an error
			/// entry in the domain's conversion log, and CurrentResult receives the outcome even
			/// when it is null.
			/// </summary>
			public virtual IConvertResult DoConvertForThirdPhase(ITuningJob tuningJob)
			{
				IConvertResult result = null;
				
				try
				{
					if (GaldaviaOutputModel == GaldaviaModels.LORNELIO)
					{
                        String domain = "root";
                        
                        // Only Juniper, Checkpoint and Cisco jobs use the current domain. Every
                        // other vendor writes its LORNELIO package as "root".
                        if (CurrentVendor == Vendors.Juniper || CurrentVendor == Vendors.Checkpoint || CurrentVendor == Vendors.Cisco)
                            domain = ConverterManager.Instance.GetCurrentDomain();

                        string CurrentVDOM     = tuningJob.CurrVDOM;
                        // For a single-VDOM Checkpoint conversion, the tuning job's VDOM is
                        // switched to "root" only while the LORNELIO JSON is generated. Nothing should
                        // run between this switch and the restore below that expects the original
                        // value.
                        if ((CurrentVendor == Vendors.Checkpoint) && (tuningJob.VDOMs.Count <= 1))
                        {
                            (tuningJob as TuningJob).CurrVDOM = @"root";
                        }

                        // The collections JSON is built for this domain name, which is "root"
                        // unless the vendor check above chose the current domain.
                        var result_pkg = tuningJob.GetConfigCollectionsJson(domain);

                        if ((CurrentVendor == Vendors.Checkpoint) && (tuningJob.VDOMs.Count <= 1))
                        {
                            (tuningJob as TuningJob).CurrVDOM = CurrentVDOM;
                        }

                        
                        // LORNELIO output is written as a single report into the "LORNELIO" sub path, and
                        // the navigation pages are built afterwards from what the report left on
                        // disk.
                        result = DoConvertReportPartial("LORNELIO", result_pkg);
                        
                        GenerateReportPageLORNELIO();
					}
					else
					{
                        // Each call below overwrites result, so the returned value reflects only
                        // the last part written (the last policy package, if any exist). If that
                        // last part had no content, result is null.
                        var result_FWObject = tuningJob.GetConfigCollectionsJsonFWObject();
                        result = DoConvertReportPartial("FMGR/FWObject", result_FWObject);
						
						var result_Other = tuningJob.GetConfigCollectionsJsonOther();
						result = DoConvertReportPartial("FMGR/Other", result_Other);
						
						var result_dev = tuningJob.GetConfigCollectionsJsonDevicePlaceHolder();
						result = DoConvertReportPartial("FMGR/DeviceList", result_dev);
						
						// Each policy package gets its own sub path under FMGR/Policy, named by
						// the dictionary key.
						foreach (var pair in tuningJob.PolicyPackages)
						{
                            var result_policy = tuningJob.GetConfigCollectionsJsonPolicy(pair.Key);
                            result = DoConvertReportPartial("FMGR/Policy/" + pair.Key, result_policy);
						}
						
						// Navigation pages are built only after all parts are written, because
						// they link only to folders that exist on disk.
						GenerateReportPageFMGR();
					}
				}
				catch (Exception ex)
				{
					ConverterManager.Instance.CurrentLogger.Error("DoConvertForThirdPhase Report Failed: " + ex.Message);
					result = new ConvertResult(ex.Message, ConvertOperationStatus.Failed_HIDE);
					result.SetCachedRawData(CurrentResult.CacheData);
					result.SetCachedRouteData(CurrentResult.CacheRouteData);
					
					// The entry records OutputSubDir as it stood at the failure, which names the
					// last part attempted.
					ConversionLog log = new ConversionLog(5, DateTime.Now.ToShortTimeString(), "Generate Report", OutputSubDir, "");
					ConverterManager.Instance.ConversionLogs.AddLog(ConverterManager.Instance.GetCurrentDomain (), "Error", log);
				}
				
				CurrentResult = result;
				return result;
			}

			/// <summary>
			/// Renders one report part through the engine into OutputDir plus the given sub path.
			/// Empty JSON is not an error: it is logged as having no content and returns null.
			/// Failures are logged, recorded in the conversion log and returned as Failed_HIDE
			/// rather than thrown.
			/// </summary>
			private IConvertResult DoConvertReportPartial(string OutputSubDir, string ConfigJson)
			{
				IConvertResult result = null;
				
				string newOutPath = "";
				string strPayload = "";
				try
				{
					if (!String.IsNullOrEmpty(ConfigJson))
					{
						ConverterManager.Instance.CurrentLogger.Info("Report: " + OutputSubDir);
						
						// The parameter hides the property, so the property is set explicitly;
						// EngineDLLParamPhase3 reads it as -dstsubpath and reads OutputDir, set
						// next, as -dstdir.
						this.OutputSubDir = OutputSubDir;
						// OutputDir is taken from the manager here, so after this call it may
						// differ from the value CreateOutputDir set.
						OutputDir = ConverterManager.Instance.GetCurrentOutputDir();
						newOutPath = System.IO.Path.Combine(OutputDir, this.OutputSubDir);
						// Preparing the sub path clears any earlier output for the same part.
						PrepareOutputDir(newOutPath);
						// The html assets are copied beside the part folders so the relative style
						// and image links in the generated pages resolve.
						CopyHtmlContentToOutDir(OutputDir);
						
                        string strOutPath;
                        int retCd = EngineInvoker.Instance.InvokeEngineReport(EngineDLLParamPhase3, ConfigJson, out strOutPath, out strPayload);
                        
						result = new ConvertResult(strOutPath, retCd, strPayload);
						result.SetCachedRawData(CurrentResult.CacheData);
						result.SetCachedRouteData(CurrentResult.CacheRouteData);
						
						// The report engine's payload is read as log JSON and filed under the
						// current domain.
						LoadEngineLog(ConverterManager.Instance.GetCurrentDomain(), strPayload);
					}
					else
					{
						ConverterManager.Instance.CurrentLogger.Info("Report: " + OutputSubDir + ", No Content");
					}
				}
				catch (Exception ex)
				{
					ConverterManager.Instance.CurrentLogger.Error("Report Failed: " + ex.Message + strPayload);
					result = new ConvertResult(ex.Message, ConvertOperationStatus.Failed_HIDE);
					result.SetCachedRawData(CurrentResult.CacheData);
					result.SetCachedRouteData(CurrentResult.CacheRouteData);
					
					ConversionLog log = new ConversionLog(5, DateTime.Now.ToShortTimeString(), "Generate Report", OutputSubDir, "");
					ConverterManager.Instance.ConversionLogs.AddLog(ConverterManager.Instance.GetCurrentDomain (), "Error", log);
				}
				
				return result;
			}
            // for html report !
			private void CopyHtmlContentToOutDir (String outPath)
            {
                // Copies the top-level files of the application's html folder into outPath\html,
                // but only when that folder does not exist yet; later parts of the same run reuse
                // the first copy, and subfolders are not copied.
                var ReportOutputPath = System.IO.Path.Combine(outPath, "html");
                if (!Directory.Exists(ReportOutputPath))
                {
                    // Because the folder is created before copying, its existence alone decides
                    // whether later calls copy anything.
                    Directory.CreateDirectory(ReportOutputPath);
                    var SrcPath = System.IO.Path.Combine(Application.StartupPath, "html");
                    var SrcFiles = Directory.GetFiles(SrcPath);
                    foreach (var SrcFile in SrcFiles)
                    {
                        var filename = Path.GetFileName(SrcFile);
                        var destFile = Path.Combine(ReportOutputPath, filename);
                        // The overwrite flag replaces any file of the same name in the target
                        // folder.
                        System.IO.File.Copy(SrcFile, destFile, true);
                    }
                }
            }

            /// <summary>
            /// These are the engine arguments for parsing. The leading "ForCompatibility" fills the
            /// first argument slot. The rest are flag/value pairs, and -ftos is always "5". Any
            /// GaldaviaOutputModel other than FMGR is sent as "LORNELIO".
            /// </summary>
            public virtual String[] EngineDLLParamPhase1
			{
				get
				{
					List<String> paramList = new List<string>();
					
					paramList.Add("ForCompatibility");
					
					paramList.Add("-mode");
					paramList.Add(GetVendorStr(CurrentVendor));
					
					paramList.Add("-series");
					paramList.Add(GetVenderSeriesStr(VenderSeries));
					
					paramList.Add("-config");
					paramList.Add(SourceConfigFilePath);
					
					paramList.Add("-dstdir");
					// OutputDir must already equal OutputDirBase here; DoConvertForFirstPhase sets
					// it just before reading this property.
					paramList.Add(OutputDir);
					
					paramList.Add("-ftmode");
					switch (GaldaviaOutputModel)
					{
						case GaldaviaModels.FMGR:
							paramList.Add("FMGR");
							break;
						case GaldaviaModels.LORNELIO:
							paramList.Add("LORNELIO");
							break;
						default:
							paramList.Add("LORNELIO");
							break;
					}
					
					paramList.Add("-ftos");
					paramList.Add("5");
					
					// Example: with VenderSeries ASA and FMGR output the array reads
					// ForCompatibility, -mode, the GetVendorStr value, -series, asa, -config, the
					// path, -dstdir, the folder, -ftmode, FMGR, -ftos, 5.
					return paramList.ToArray();
				}
			}

            /// <summary>
            /// The base returns an empty string, which phase three still sends as the -options
            /// value; overrides can supply vendor-specific options.
            /// </summary>
            public virtual string GetConversionOptionsString()
            {
                return "";
            }
			
			/// <summary>
			/// Uses the same leading pairs as phase one, plus -dstsubpath from OutputSubDir and
			/// -usetblsize. It must be read after CreateOutputDir has run for the current domain,
			/// because both OutputDir and OutputSubDir come from it.
			/// </summary>
			public virtual String[] EngineDLLParamPhase2
			{
				get
				{
					List<String> paramList = new List<string>();
					
					paramList.Add("ForCompatibility");
					paramList.Add("-mode");
					paramList.Add(GetVendorStr(CurrentVendor));
					
					paramList.Add("-series");
					paramList.Add(GetVenderSeriesStr(VenderSeries));
					
					paramList.Add("-config");
					paramList.Add(SourceConfigFilePath);
					
					paramList.Add("-dstdir");
					paramList.Add(OutputDir);
					
					paramList.Add("-dstsubpath");
					paramList.Add(OutputSubDir);
					
					paramList.Add("-ftmode");
					switch (GaldaviaOutputModel)
					{
						case GaldaviaModels.FMGR:
							paramList.Add("FMGR");
							break;
						case GaldaviaModels.LORNELIO:
							paramList.Add("LORNELIO");
							break;
						default:
							paramList.Add("LORNELIO");
							break;
					}
					
					paramList.Add("-ftos");
					paramList.Add("5");

					paramList.Add("-usetblsize");
					// The table-size file is read each time this property is evaluated, and if the
					// flag is set and the file is missing, the StreamReader's exception escapes
					// from the property.
					paramList.Add(GetTargetPlatformTableSize(UseTableSizeFor1200DAndAbove));
					
					return paramList.ToArray();
				}
			}

            /// <summary>
            /// Maps GaldaviaOSVer to one digit: OS52 gives "2", OS54 gives "4", OS56 gives "6", and
            /// any other value gives "4".
            /// </summary>
            private String FOSVersionStr
            {
                get{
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
                    else
                    {
                        // use default or 54
                        return "4";
                    }
                }
            }
			
			/// <summary>
			/// DoConvertReportPartial reads this once per part. Unlike phase two it omits -config
			/// and adds -options, -fosminorversion and -enablevdom. OutputDir and OutputSubDir must
			/// already point at the part being rendered.
			/// </summary>
			public virtual String[] EngineDLLParamPhase3
			{
				get
				{
					List<String> paramList = new List<string>();
					
					paramList.Add("ForCompatibility");
					paramList.Add("-mode");
					paramList.Add(GetVendorStr(CurrentVendor));
					paramList.Add("-series");
					paramList.Add(GetVenderSeriesStr(VenderSeries));
					paramList.Add("-dstdir");
					paramList.Add(OutputDir);
					paramList.Add("-dstsubpath");
					paramList.Add(OutputSubDir);
                    paramList.Add("-options");
					paramList.Add(GetConversionOptionsString());
					paramList.Add("-ftmode");
					switch (GaldaviaOutputModel)
					{
						case GaldaviaModels.FMGR:
							paramList.Add("FMGR");
							break;
						case GaldaviaModels.LORNELIO:
							paramList.Add("LORNELIO");
							break;
						default:
							paramList.Add("LORNELIO");
							break;
					}

					paramList.Add("-ftos");
					paramList.Add("5");
					
                    paramList.Add("-fosminorversion");
                    paramList.Add(FOSVersionStr);

					paramList.Add("-enablevdom");
					paramList.Add(EnableVDOM ? "1" : "0");
					
					paramList.Add("-usetblsize");
					paramList.Add(GetTargetPlatformTableSize(UseTableSizeFor1200DAndAbove));
					
					return paramList.ToArray();
				}
			}
			
			/// <summary>
			/// Creates a missing path, including any missing parent folders as
			/// Directory.CreateDirectory does, or passes an existing path to
			/// FileSystemUtil.ClearFolder. It returns true whenever it returns; IO errors surface
			/// as exceptions for callers to catch.
			/// </summary>
			public bool PrepareOutputDir(String path)
			{
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                else
                {
                    Utils.FileSystemUtil.ClearFolder(path);
                }

				return true;
			}
			
			/// <summary>
			/// Merges engine log JSON, a map from a name to a list of log entries, into the
			/// manager's ConversionLogs under source. Empty text and null or empty maps add
			/// nothing, and because every exception is caught, a bad log never fails a phase.
			/// </summary>
			protected void LoadEngineLog(String source, String JsonStr)
			{
                try
                {
                    if (!String.IsNullOrEmpty(JsonStr))
                    {
                        var logs = JsonConvert.DeserializeObject<Dictionary<String, List<ConversionLog>>>(JsonStr);
                        if (logs != null && logs.Count > 0)
                        {
                            ConverterManager.Instance.ConversionLogs.AppendLogs(source, logs);
                        }
                    }
                }
                catch (Exception ex)
                {
                    String error = ex.Message;
                }
			}
			/// <summary>
			/// Loads the parse output into this job's dictionaries, picks a default CurrentFirewall
			/// and a VDOM list, and for Vendors.Cisco fills logical interfaces from the security
			/// context data. Any error is logged and rethrown as an exception with a fixed message,
			/// which DoConvertForFirstPhase turns into a failed result.
			/// </summary>
			protected virtual void LoadForFirstConversion(String JsonStr)
            {
                try
                {
                    var result = JsonConvert.DeserializeObject<ConvertFirstPhaseOutputObject>(JsonStr);
                    if (result != null)
                    {
                        //load phisical interface list
                        var phisicalInterfaceList = result.GetPhysicalInterface();
                        // A null or empty physical map leaves the constructor's empty dictionary
                        // in place.
                        if (phisicalInterfaceList != null && phisicalInterfaceList.Count > 0)
                        {
                            InterfaceMappingListDictionary = phisicalInterfaceList;

                            // CurrentFirewall defaults to the first physical key; the logical map
                            // supplies it only when no physical key was found.
                            if(InterfaceMappingListDictionary.Count() > 0)
                                CurrentFirewall = InterfaceMappingListDictionary.Keys.First();
                        }

                        var logicalInterfaceList = result.GetLogicalInterface();
                        if (logicalInterfaceList != null && logicalInterfaceList.Count > 0)
                        {
                            VLanLoopbackListDictionary = logicalInterfaceList;

                            if (String.IsNullOrEmpty(CurrentFirewall) && VLanLoopbackListDictionary.Count() > 0)
                                CurrentFirewall = VLanLoopbackListDictionary.Keys.First();
                        }

                        // When the parse output has no VDOM list, a single "root" entry is used,
                        // so later per-VDOM loops always have at least one domain.
                        if (VdomList == null)
                        {
                            if (result.VdomList != null)
                            {
                                VdomList = result.VdomList;
                            }
                            else
                            {
                                VdomList = new List<string>();
                                VdomList.Add("root");
                            }
                        }

                        // Only logical interfaces under a firewall key present in
                        // CiscoSecurityContext and with a name present in CiscoContextInterface
                        // get their VLAN ID and alias overwritten; all others keep the parsed
                        // values.
                        if (CurrentVendor == Vendors.Cisco)
                        {
                            foreach (var sub in logicalInterfaceList)
                            {
                                if (sub.Value != null && sub.Value.Count > 0)
                                {
                                    foreach (var item in sub.Value)
                                    {
                                        if (CiscoSecurityContext.ContainsKey(sub.Key))
                                        {
                                            if (CiscoContextInterface.ContainsKey(item.Name))
                                            {
                                                item.VLanID = CiscoContextInterface[item.Name].VlanID;
                                                item.Alias = CiscoContextInterface[item.Name].Alias;
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // These are assigned without null checks, so whatever the parse object
                        // holds, null included, replaces the constructor's dictionaries.
                        RouteList = result.Route;
                        VPNList = result.VPNPhase2;
                        Version = result.Version;
                        Product = result.Product;
                        InterfaceAll = result.Interface;

                        JuniperVRAssign = result.JuniperVRAssign; // Juniper VR Group Settings
                        LucentPolicyAssign = result.LucentPolicyAssign; // Lucent Policy applied to Real Interface
                    }
                }
                catch (Exception ex)
                {
                    ConverterManager.Instance.CurrentLogger.Error(ex.Message);
                    // The underlying error goes only to the logger; the thrown exception carries a
                    // fixed message for the user.
                    throw( new Exception("Unsupported configuration file format.\nFor assistance please contact\nfeedback@converter.example.") );
                }
            }
            /// <summary>
            /// Builds the phase-two request from the current domain, the parsed Product and
            /// Version, and the resolve maps filled by callers, and returns it as JSON. Serialising
            /// a non-null object never yields an empty string, so the base method never triggers
            /// the early return in DoConvertForSecondPhase.
            /// </summary>
            public virtual String ReadResolvedJson()
            {
				var currDomain = ConverterManager.Instance.GetCurrentDomain();
                ConvertResolveObject nextConvertRequest = new ConvertResolveObject() { 
                          CurrVdom = currDomain, 
						  Product = Product,
						  Version = Version,
						  Route = RouteResolveList,
						  Interface = InterfaceResolveList, 
						  VPNPhase2 = VPNResolveList,
                          LucentPolicyResolve = LucentPolicyResolve 
                };
				
				var json = JsonConvert.SerializeObject(nextConvertRequest);
				return json;
			}


            /// <summary>
            /// Sets the target port on every physical interface of the given firewall whose
            /// OrigName matches, so duplicates are all updated and a name with no match changes
            /// nothing. A firewall key that is not in the dictionary makes the indexer throw
            /// KeyNotFoundException.
            /// </summary>
            public void KeepInterfaceMapping(string orgInterface, string fgInterface, string firewall)
            {
                foreach (var item in InterfaceMappingListDictionary[firewall])
                {
                    if (item.OrigName == orgInterface)
                    {
                        item.FGPort = fgInterface;
                    }
                }
            }

            /// <summary>
            /// Copies the editable fields from NewSetting onto every entry with the same OrigName;
            /// OrigName itself and all other fields keep their values. An unknown firewall key
            /// throws from the indexer.
            /// </summary>
            public void KeepInterfaceMapping(InterfaceMapping NewSetting, String Firewall)
            {
                foreach (var item in InterfaceMappingListDictionary[Firewall])
                {
                    if (item.OrigName == NewSetting.OrigName)
                    {
                        item.FGPort = NewSetting.FGPort;
                        item.IP = NewSetting.IP;
                        item.Netmask = NewSetting.Netmask;
                        item.Alias = NewSetting.Alias;
                        item.Status = NewSetting.Status;
                        item.Type = NewSetting.Type;
                        item.AggregateMember = NewSetting.AggregateMember;
                    }
                }
            }

            /// <summary>
            /// Replaces the route map with new Route objects built from the edited resolve entries,
            /// using the same keys. Because the map is cleared first, any firewall missing from
            /// rList loses its routes.
            /// </summary>
            public void KeepModifiedRouteList(Dictionary<String, List<RouteResolve>> rList)
            {
                RouteList.Clear();

                foreach (var all in rList)
                {
                    RouteList.Add(all.Key, new List<Route>());
                    foreach (var item in all.Value)
                    {
                        var route = new Route(item);
                        RouteList[all.Key].Add(route);
                    }
                }
            }

            /// <summary>
            /// Maps a Vendors value to its job type; Vendors.Garleto gives GaldaviaGateConvertJob,
            /// and any value not listed returns null.
            /// </summary>
            internal static IConvertJob GetJob(Vendors venders)
            {
                switch(venders)
                {
                    case Vendors.Cisco:
                        return new CiscoConvertJob();
                    case Vendors.Juniper:
                        return new JuniperConvertJob();
                    case Vendors.Checkpoint:
                        return new CheckpointConvertJob();
                    case Vendors.Sonicwall:
                        return new SonicwallConvertJob();
                    case Vendors.Lucent:
                        return new LucentConvertJob();
                    case Vendors.Snort:
                        return new SnortConvertJob();
                    case Vendors.PAN:
                        return new PANConvertJob();
                    case Vendors.Garleto:
                        return new GaldaviaGateConvertJob();
                    case Vendors.McAfee:
                        return new McAfeeConvertJob();
                    case Vendors.TippingPoint:
                        return new TippingPointConvertJob();
                    default:
                        return null;
                }
            }

            /// <summary>
            /// The base returns Vendors.Cisco. The engine arguments, report titles and many
            /// branches in this class depend on this value.
            /// </summary>
            public virtual Vendors CurrentVendor
            {
                get
                {
                    return Vendors.Cisco;
                }
            }

            /// <summary>
            /// Maps a vendor to the lowercase name sent as -mode; any unlisted value returns null,
            /// which is then added to the argument array unchanged.
            /// </summary>
            protected String GetVendorStr(Vendors vd)
            {
                switch (vd)
                {
                    case Vendors.Cisco:
                        return "cisco";
                    case Vendors.Juniper:
                        return "juniper";
                    case Vendors.Checkpoint:
                        return "checkpoint";
                    case Vendors.Sonicwall:
                        return "sonicwall";
                    case Vendors.Snort:
                        return "snort";
                    case Vendors.Lucent:
                        return "lucent";
                    case Vendors.Garleto:
                        return "garleto";
                    case Vendors.PAN:
                        return "pan";
                    case Vendors.McAfee:
                        return "mcafee";
                    case Vendors.TippingPoint:
                        return "tippingpoint";
                    default:
                        return null;
                }
            }

            /// <summary>
            /// Maps a model to the -series value. Some values contain a space, for example JunosMX
            /// gives "junos mx", and each is still passed as a single array element. Unlisted
            /// models return null.
            /// </summary>
            protected String GetVenderSeriesStr(VendorModels vd)
            {
                switch (vd)
                {
                    case VendorModels.ScreenOS:
                        return "netscreen";
                    case VendorModels.JunOS:
                        return "junos";
                    case VendorModels.JunosMX:
                        return "junos mx";
                    case VendorModels.IOS:
                        return "ios";
                    case VendorModels.IOSXR:
                        return "ios xr";
                    case VendorModels.ASA:
                        return "asa";
                    case VendorModels.PIX:
                        return "pix";
                    case VendorModels.FWSM:
                        return "fwsm";
                    case VendorModels.NEXUS:
                        return "nexus";
                    case VendorModels.Provider1:
                        return "provider1";
                    case VendorModels.SmartCenter:
                        return "smartcenter";
                    case VendorModels.SonicOS:
                        return "sonicos";
                    case VendorModels.PAN:
                        return "pan";
                    case VendorModels.Sidewinder:
                        return "sidewinder";
                    case VendorModels.SidewinderV8:
                        return "sidewinder v8";
                    case VendorModels.StoneSoft:
                        return "stonesoft";

                    default:
                        return null;
                }
            }

            /// <summary>
            /// Joins every line of TargetPlatformTablesizeSetting.txt that is non-empty and does
            /// not start with '#', each followed by a semicolon. With the flag off it returns an
            /// empty string without opening the file. Example: the lines x, #note, a blank line and
            /// y give "x;y;". The relative file name resolves against the process's current
            /// directory.
            /// </summary>
            protected String GetTargetPlatformTableSize(bool bTblsize)
            {
                string str = "";
                var tblsize = "";
                var TablesizeFileName = "TargetPlatformTablesizeSetting.txt";

                if(!bTblsize)
                    return tblsize;

                using (StreamReader sr = new StreamReader(TablesizeFileName))
                {
                    try
                    {
                        while ((str = sr.ReadLine()) != null)
                        {
                            if (!String.IsNullOrEmpty(str) && str[0] != '#')
                                tblsize += (str + ";");
                        }
                    }
                    catch(Exception ex)
                    {
                        throw (ex);
                    }
                }

                return tblsize;
            }

            #region Generate Report
            /// <summary>
            /// Writes the left-hand navigation page for one report. strReport names the page being
            /// built (FWObject, Other, DeviceList, Unconverted, Converted or a policy package
            /// name); that entry appears as plain text and the others as links. Every relative path
            /// depends on where that page sits under OutputDir, and all settings come from
            /// ConverterManager's current convert job, not from this instance.
            /// </summary>
            public void GenerateReportNaviPage(string strPagePath, string strReport)
            {
                string page = string.Format("<HTML>\n");
                page += string.Format("<HEAD>\n");

                string strTitle = null;
                string strType = null;
                string strVendorModel = null;
                string strDate = null;

                if (ConverterManager.Instance.CurrentConvertJob.GaldaviaOutputModel == GaldaviaModels.FMGR)
                {
                    strType = string.Format("FortiManager");
                }
                else
                {
                    strType = string.Format("FortiGate");
                }

                // Only the listed vendors get a title. For any other vendor, or a Checkpoint
                // series other than Provider1 and SmartCenter, strTitle and strVendorModel stay
                // null and string.Format renders them as empty text.
                if (ConverterManager.Instance.CurrentConvertJob.CurrentVendor == DalneTec.Model.Vendors.Checkpoint)
                {
                    if (ConverterManager.Instance.CurrentConvertJob.VenderSeries == VendorModels.Provider1)
                    {
                        strTitle = string.Format("Checkpoint Provider-1 to {0}", strType);
                        // Provider1 shows no firewall name, unlike the other cases, which append
                        // CurrentFirewall.
                        strVendorModel = string.Format("Checkpoint Provider-1");
                    }
                    else if (ConverterManager.Instance.CurrentConvertJob.VenderSeries == VendorModels.SmartCenter)
                    {
                        strTitle = string.Format("Checkpoint SmartCenter to {0}", strType);
                        strVendorModel = string.Format("Checkpoint {0}", ConverterManager.Instance.CurrentConvertJob.CurrentFirewall);
                    }
                }
                else if (ConverterManager.Instance.CurrentConvertJob.CurrentVendor == DalneTec.Model.Vendors.Cisco)
                {
                    strTitle = string.Format("Cisco to {0}", strType);
                    strVendorModel = string.Format("Cisco {0}", ConverterManager.Instance.CurrentConvertJob.CurrentFirewall);
                }
                else if (ConverterManager.Instance.CurrentConvertJob.CurrentVendor == DalneTec.Model.Vendors.Juniper)
                {
                    strTitle = string.Format("Juniper to {0}", strType);
                    strVendorModel = string.Format("Juniper {0}", ConverterManager.Instance.CurrentConvertJob.CurrentFirewall);
                }
                else if (ConverterManager.Instance.CurrentConvertJob.CurrentVendor == DalneTec.Model.Vendors.Sonicwall)
                {
                    strTitle = string.Format("SonicWall to {0}", strType);
                    strVendorModel = string.Format("SonicWall {0}", ConverterManager.Instance.CurrentConvertJob.CurrentFirewall);
                }
                else if (ConverterManager.Instance.CurrentConvertJob.CurrentVendor == DalneTec.Model.Vendors.Lucent)
                {
                    strTitle = string.Format("Lucent to {0}", strType);
                    strVendorModel = string.Format("Lucent {0}", ConverterManager.Instance.CurrentConvertJob.CurrentFirewall);
                }

                DateTime dt = DateTime.Now;
                // Builds a 12-hour time by hand: 14:05:09 gives "2:05:09 PM", 12:30:00 gives
                // "12:30:00 PM" and 09:07:03 gives "9:07:03 AM".
                strDate = dt.ToShortDateString() + " " + 
                    (dt.Hour <= 12 ? dt.Hour : (dt.Hour - 12)) +
                    (dt.Minute < 10 ? ":0" : ":") + dt.Minute +
                    (dt.Second < 10 ? ":0" : ":") + dt.Second +
                    (dt.Hour < 12 ? " AM" : " PM");

                page += string.Format("<TITLE>{0}</TITLE>\n", strTitle);

                if (ConverterManager.Instance.CurrentConvertJob.GaldaviaOutputModel == GaldaviaModels.FMGR)
                {
                    var strCssPath = "";

                    // FWObject, Other and DeviceList pages sit at OutputDir\FMGR\part, two levels
                    // below the folder that holds html. The unconverted page sits inside html. Any
                    // other name is treated as a policy package at OutputDir\FMGR\Policy\name,
                    // three levels down.
                    if (strReport.Equals("FWObject", StringComparison.CurrentCulture))
                    {
                        strCssPath = string.Format("../../html/style.css");
                    }
                    else if (strReport.Equals("Other", StringComparison.CurrentCulture))
                    {
                        strCssPath = string.Format("../../html/style.css");
                    }
                    else if (strReport.Equals("DeviceList", StringComparison.CurrentCulture))
                    {
                        strCssPath = string.Format("../../html/style.css");
                    }
                    else if (strReport.Equals("Unconverted", StringComparison.CurrentCulture))
                    {
                        strCssPath = string.Format("./style.css");
                    }
                    else
                    {
                        strCssPath = string.Format("../../../html/style.css");
                    }

                    page += string.Format("<link href=\"{0}\" rel=\"stylesheet\" type=\"text/css\">\n", strCssPath);
                }
                else if (ConverterManager.Instance.CurrentConvertJob.GaldaviaOutputModel == GaldaviaModels.LORNELIO)
                {
                    // In LORNELIO mode the converted page is in OutputDir\LORNELIO, one level below html's
                    // parent, and the unconverted page is inside html.
                    if (strReport.Equals("Converted", StringComparison.CurrentCulture))
                    {
                        page += string.Format("<link href=\"../html/style.css\" rel=\"stylesheet\" type=\"text/css\">\n");
                    }
                    else if (strReport.Equals("Unconverted", StringComparison.CurrentCulture))
                    {
                        page += string.Format("<link href=\"./style.css\" rel=\"stylesheet\" type=\"text/css\">\n");
                    }
                }

                // The show function toggles an element between hidden and shown. The getP1Domain
                // function opens the firewall object report of the domain chosen in the select, at
                // dir plus the selected value, and then resets the select to the current domain.
                page += string.Format("<SCRIPT language=\"JavaScript\">\n");
                page += string.Format("function show(d1)\n");
                // Braces are doubled because every line passes through string.Format, which would
                // otherwise read them as placeholders.
                page += string.Format("{{\n");
                page += string.Format("    if(document.getElementById(d1).style.display=='none')\n");
                page += string.Format("    {{\n");
                page += string.Format("        document.getElementById(d1).style.display='block';\n");
                page += string.Format("    }}\n");
                page += string.Format("    else\n");
                page += string.Format("    {{\n");
                page += string.Format("        document.getElementById(d1).style.display='none';\n");
                page += string.Format("    }}\n");
                page += string.Format("}}\n");
                page += string.Format("function getP1Domain(obj, dir, dm)\n");
                page += string.Format("{{\n");
                page += string.Format("    var path = dir + obj.value + \"/FMGR/FWObject/report-fwobject.html\"\n");
                page += string.Format("    obj.value = dm;\n");
                page += string.Format("    \n<!--need to check file exists-->\n");
                page += string.Format("    window.open(path);\n");
                page += string.Format("}}\n");
                page += string.Format("</SCRIPT>\n");
                page += string.Format("</HEAD>\n");
                page += string.Format("<BODY>\n");
                page += string.Format("<DIV><FONT color=\"#CC0000\" size=\"2\"><B><U>{0}</U></B></FONT></DIV><BR>\n", strTitle);
                page += string.Format("<DIV><FONT \" size=\"2\">{0}</FONT></DIV><BR>\n", strDate);

                if (ConverterManager.Instance.CurrentConvertJob.GaldaviaOutputModel == GaldaviaModels.FMGR)
                {
                    string strImagePath = "";

                    if (strReport.Equals("DeviceList", StringComparison.CurrentCulture)  ||
                        strReport.Equals("FWObject", StringComparison.CurrentCulture) ||
                        strReport.Equals("Other", StringComparison.CurrentCulture))
                    {
                        strImagePath = string.Format("../../html/DotLine1.png");
                    }
                    else if (strReport.Equals("Unconverted", StringComparison.CurrentCulture))
                    {
                        strImagePath = string.Format("./DotLine1.png");
                    }
                    else
                    {
                        strImagePath = string.Format("../../../html/DotLine1.png");
                    }
                    var strRelaPath = "";
                    CheckpointConvertJob job;
                    // Only Provider1 pages get a domain selector. strRelaPath climbs from the
                    // page's location to the parent of OutputDir, so each selected domain is
                    // looked up as a folder beside the current one.
                    if (ConverterManager.Instance.CurrentConvertJob.CurrentVendor == Vendors.Checkpoint && ConverterManager.Instance.CurrentConvertJob.VenderSeries == VendorModels.Provider1)
                    {
                        string strDomains = string.Format("<div>\n");
                        strDomains += string.Format("<FONT color=\"#7B7B7B\" size=\"1\"><B><U>Domain :</U></B></FONT>\n");
                        if (strReport.Equals("DeviceList", StringComparison.CurrentCulture) ||
                        strReport.Equals("FWObject", StringComparison.CurrentCulture) ||
                        strReport.Equals("Other", StringComparison.CurrentCulture))
                        {
                            strRelaPath = string.Format("../../../");
                        }
                        else if (strReport.Equals("Unconverted", StringComparison.CurrentCulture))
                        {
                            strRelaPath = string.Format("../../");
                        }
                        else
                        {
                            strRelaPath = string.Format("../../../../");
                        }
                        // The vendor and series test above guards this cast to
                        // CheckpointConvertJob.
                        job = ((CheckpointConvertJob)ConverterManager.Instance.CurrentConvertJob);
                        strDomains += string.Format("<select onchange=\"getP1Domain(this, '{0}', '{1}')\")>\n", strRelaPath, ConverterManager.Instance.GetCurrentDomain());
                        // The current domain's option is marked selected, so the list first shows
                        // the domain being viewed.
                        foreach (var domain in  job.CurrentDomainCol)
			            {
                            if (domain.Equals(ConverterManager.Instance.GetCurrentDomain())) 
                            {
                                strDomains += string.Format("<option selected value=\"{0}\">{1}</option>\n", domain, domain);
                            }
                            else
                            {
                                strDomains += string.Format("<option value=\"{0}\">{1}</option>\n", domain, domain);
                            }
			            }
                        strDomains += string.Format("</select><BR>\n");
                        strDomains += string.Format("</div><BR>\n");

                        page += strDomains;
                    }

                    page += string.Format("<A href=\"javascript:onClick=show('fortimanager')\">{0}</A>\n", strVendorModel);
                    page += string.Format("<DIV id=\"fortimanager\">\n");

                    // Each section is listed only if its folder exists under OutputDir, so parts
                    // skipped for having no content do not appear.
                    string newPath = string.Format("{0}\\FMGR\\FWObject",
                        ConverterManager.Instance.CurrentConvertJob.OutputDir);
                    if (Directory.Exists(newPath))
                    {
                        string strS = "";
                        string strR = "";
                        if (strReport.Equals("FWObject", StringComparison.CurrentCulture))
                        {
                            strS = string.Format("Firewall Objects");
                        }
                        else
                        {
                            // Links from a sibling part go up one level, links from the
                            // unconverted page go through ../FMGR, and links from a policy page go
                            // up two levels.
                            if (strReport.Equals("Other", StringComparison.CurrentCulture) || strReport.Equals("DeviceList", StringComparison.CurrentCulture))
                            {
                                strR = string.Format("../FWObject/report-fwobject.html");
                            }
                            else if (strReport.Equals("Unconverted", StringComparison.CurrentCulture))
                            {
                                strR = string.Format("../FMGR/FWObject/report-fwobject.html");
                            }
                            else
                            {
                                strR = string.Format("../../FWObject/report-fwobject.html");
                            }
                            strS = string.Format("<a href=\"{0}\" target=\"_blank\">Firewall Objects</a>", strR);
                        }

                        page += string.Format("&nbsp&nbsp<img src={0}>&nbsp;{1}<BR>\n", strImagePath, strS);
                    }

                    newPath = string.Format("{0}\\FMGR\\Other",
                        ConverterManager.Instance.CurrentConvertJob.OutputDir);
                    if (Directory.Exists(newPath))
                    {
                        string strS = "";
                        string strR = "";
                        if (strReport.Equals("Other", StringComparison.CurrentCulture))
                        {
                            strS = string.Format("Others");
                        }
                        else
                        {
                            if (strReport.Equals("FWObject", StringComparison.CurrentCulture) || strReport.Equals("DeviceList", StringComparison.CurrentCulture))
                            {
                                strR = string.Format("../Other/report-other.html");
                            }
                            else if (strReport.Equals("Unconverted", StringComparison.CurrentCulture))
                            {
                                strR = string.Format("../FMGR/Other/report-other.html");
                            }
                            else
                            {
                                strR = string.Format("../../Other/report-other.html");
                            }
                            strS = string.Format("<a href=\"{0}\" target=\"_blank\">Others</a>", strR);
                        }

                        page += string.Format("&nbsp&nbsp<img src={0}>&nbsp;{1}<BR>\n", strImagePath, strS);
                    }

                    newPath = string.Format("{0}\\FMGR\\DeviceList",
                        ConverterManager.Instance.CurrentConvertJob.OutputDir);
                    if (Directory.Exists(newPath))
                    {
                        string strS = "";
                        string strR = "";
                        if (strReport.Equals("DeviceList", StringComparison.CurrentCulture))
                        {
                            strS = string.Format("Device List");
                        }
                        else
                        {
                            if (strReport.Equals("FWObject", StringComparison.CurrentCulture) || strReport.Equals("Other", StringComparison.CurrentCulture))
                            {
                                strR = string.Format("../DeviceList/report-devicelist.html");
                            }
                            else if (strReport.Equals("Unconverted", StringComparison.CurrentCulture))
                            {
                                strR = string.Format("../FMGR/DeviceList/report-devicelist.html");
                            }
                            else
                            {
                                strR = string.Format("../../DeviceList/report-devicelist.html");
                            }
                            strS = string.Format("<a href=\"{0}\" target=\"_blank\">Device List</a>", strR);
                        }

                        page += string.Format("&nbsp&nbsp<img src={0}>&nbsp;{1}<BR>\n", strImagePath, strS);
                    }

                    // A table the engine left at the top of OutputDir is moved into html; any
                    // older copy is deleted first because File.Move fails when the destination
                    // exists. The Unconverted entry is offered only if the table is then present
                    // in html.
                    if (ConverterManager.Instance.CurrentConvertJob.CurrentVendor == Vendors.Checkpoint)
                    {
                        newPath = string.Format("{0}\\report-unconverted-table.html",
                            ConverterManager.Instance.CurrentConvertJob.OutputDir);
                        if (File.Exists(newPath))
                        {
                            string tempPath = Path.Combine(ConverterManager.Instance.CurrentConvertJob.OutputDir, "report-unconverted-table.html");
                            string htmlPath = Path.Combine(ConverterManager.Instance.CurrentConvertJob.OutputDir, "html/report-unconverted-table.html");
                            if (File.Exists(htmlPath))
                            {
                                File.Delete(htmlPath);
                            }
                            File.Move(tempPath, htmlPath);
                            
                        }
                        newPath = string.Format("{0}\\html\\report-unconverted-table.html",
                            ConverterManager.Instance.CurrentConvertJob.OutputDir);
                        if (File.Exists(newPath))
                        {
                            string strS = "";
                            string strR = "";
                            if (strReport.Equals("Unconverted", StringComparison.CurrentCulture))
                            {
                                strS = string.Format("Unconverted");
                            }
                            else
                            {
                                if (strReport.Equals("FWObject", StringComparison.CurrentCulture) || 
                                    strReport.Equals("Other", StringComparison.CurrentCulture) ||
                                    strReport.Equals("DeviceList", StringComparison.CurrentCulture))
                                {
                                    // The link points at report-unconverted.html, the frameset
                                    // page, rather than at the table itself.
                                    strR = string.Format("../../html/report-unconverted.html");
                                }
                                else
                                {
                                    strR = string.Format("../../../html/report-unconverted.html");
                                }
                                strS = string.Format("<a href=\"{0}\" target=\"_blank\">Unconverted</a>", strR);
                            }

                            page += string.Format("&nbsp&nbsp<img src={0}>&nbsp;{1}<BR>\n", strImagePath, strS);
                        }
                    }

                    string strPolicy = string.Format("Policy Packages");
                    page += string.Format("&nbsp&nbsp<img src={0}>&nbsp;<a href=\"javascript:onClick=show('policy')\">{1}</a><BR>\n",
                        strImagePath, strPolicy);
                    page += string.Format("<DIV id=\"policy\"><table>\n");

                    var packageList = new List<string>();
                    // Package names come from the manager's current tuning job. A package is
                    // listed only if its folder exists, and the package whose page is being built
                    // appears as plain text.
                    packageList = ConverterManager.Instance.CurrentTuningJob.GetPolicyPackageList();

                    foreach (var package in packageList)
                    {
                        newPath = string.Format("{0}\\FMGR\\Policy\\{1}", ConverterManager.Instance.CurrentConvertJob.OutputDir, package);
                        if (Directory.Exists(newPath))
                        {
                            string strS = "";
                            string strR = "";
                            if (strReport.Equals(package, StringComparison.CurrentCulture))
                            {
                                strS = package;
                            }
                            else
                            {
                                if (strReport.Equals("FWObject", StringComparison.CurrentCulture) || strReport.Equals("Other", StringComparison.CurrentCulture) || strReport.Equals("DeviceList", StringComparison.CurrentCulture))
                                {
                                    strR = string.Format("../Policy/{0}/report-{1}.html", package, package);
                                }
                                else if (strReport.Equals("Unconverted", StringComparison.CurrentCulture))
                                {
                                    strR = string.Format("../FMGR/Policy/{0}/report-{1}.html", package, package);
                                }
                                else
                                {
                                    strR = string.Format("../../Policy/{0}/report-{1}.html", package, package);
                                }
                                strS = string.Format("<a href=\"{0}\" target=\"_blank\">{1}</a>", strR, package);
                            }

                            page += string.Format("<tr><td nowrap='nowrap'>&nbsp&nbsp&nbsp&nbsp<img src={0}>&nbsp;{1}<BR>\n", strImagePath, strS);
                        }
                    }

                    page += string.Format("</table></DIV>\n");
                    page += string.Format("</DIV>\n");
                }
                else if (ConverterManager.Instance.CurrentConvertJob.GaldaviaOutputModel == GaldaviaModels.LORNELIO)
                {
                    // Image and link paths here assume the page is one level below the folder that
                    // holds html; that works for both the LORNELIO folder and the html folder
                    // itself.
                    page += string.Format("<A href=\"javascript:onClick=show('fortigate')\">{0}</A>\n", strVendorModel);
                    page += string.Format("<DIV id=\"fortigate\">\n");

                    string strC = "";
                    string strR = "";
                    if (strReport.Equals("Converted", StringComparison.CurrentCulture))
                    {
                        strC = string.Format("Converted");
                    }
                    else
                    {
                        strR = string.Format("../LORNELIO/report-converted.html");
                        strC = string.Format("<a href=\"{0}\" target=\"_blank\">Converted</a>", strR);
                    }

                    page += string.Format("&nbsp&nbsp<img src=../html/DotLine1.png>&nbsp;{0}<BR>\n", strC);

                    // This is the same table move as in the FMGR branch, but here it runs for both
                    // Checkpoint and Cisco.
                    if (ConverterManager.Instance.CurrentConvertJob.CurrentVendor == Vendors.Checkpoint || ConverterManager.Instance.CurrentConvertJob.CurrentVendor == Vendors.Cisco)
                    {
                        string newPath = string.Format("{0}\\report-unconverted-table.html",
                            ConverterManager.Instance.CurrentConvertJob.OutputDir);
                        if (File.Exists(newPath))
                        {
                            string tempPath = Path.Combine(ConverterManager.Instance.CurrentConvertJob.OutputDir, "report-unconverted-table.html");
                            string htmlPath = Path.Combine(ConverterManager.Instance.CurrentConvertJob.OutputDir, "html/report-unconverted-table.html");
                            if (File.Exists(htmlPath))
                            {
                                File.Delete(htmlPath);
                            }
                            File.Move(tempPath, htmlPath);

                        }
                        newPath = string.Format("{0}\\html\\report-unconverted-table.html",
                            ConverterManager.Instance.CurrentConvertJob.OutputDir);
                        if (File.Exists(newPath))
                        {
                            string strS = "";
                            string strUR = "";
                            if (strReport.Equals("Unconverted", StringComparison.CurrentCulture))
                            {
                                strS = string.Format("Unconverted");
                            }
                            else
                            {
                                strUR = string.Format("../html/report-unconverted.html");
                                strS = string.Format("<a href=\"{0}\" target=\"_blank\">Unconverted</a>", strUR);
                            }

                            page += string.Format("&nbsp&nbsp<img src=../html/DotLine1.png>&nbsp;{0}<BR>\n", strS);
                        }
                    }
                }

                page += string.Format("</BODY>\n");
                page += string.Format("</HTML>\n");

                // WriteAllText replaces any existing page, and the target folder must already
                // exist.
                File.WriteAllText(strPagePath, page);
            }

            /// <summary>
            /// This writes the frameset page that holds the navigation and table frames, plus a
            /// config frame for every page except the unconverted one. An unmatched report name in
            /// LORNELIO mode produces an empty frameset.
            /// </summary>
            public void GenerateReportFramesetPage(string strPagePath, string strReport)
            {
                string page = string.Format("<HTML>\n");
                if (ConverterManager.Instance.CurrentConvertJob.GaldaviaOutputModel == GaldaviaModels.LORNELIO)
                {
                    if (strReport.Equals("Converted", StringComparison.CurrentCulture))
                    {
                        // Three columns: 300 pixels for navigation, the table taking the remaining
                        // width, and 25% for the configuration frame.
                        page += string.Format("<frameset cols=\"300,*,25%\" framespacing=\"false\" border=\"false\">\n");
                        page += string.Format("<frame src=\"report-converted-navi.html\" name=\"navi\"/>\n");
                        page += string.Format("<frame src=\"report-converted-table.html\" name=\"table\"/>\n");
                        page += string.Format("<frame src=\"report-converted-cfg.html\" name=\"cfg\"/>\n");
                    }
                    else if (strReport.Equals("Unconverted", StringComparison.CurrentCulture))
                    {
                        page += string.Format("<frameset cols=\"300,*\" framespacing=\"false\" border=\"false\">\n");
                        page += string.Format("<frame src=\"report-unconverted-navi.html\" name=\"navi\"/>\n");
                        page += string.Format("<frame src=\"report-unconverted-table.html\" name=\"table\"/>\n");
                    }
                }
                else if (ConverterManager.Instance.CurrentConvertJob.GaldaviaOutputModel == GaldaviaModels.FMGR)
                {
                    if (strReport.Equals("FWObject", StringComparison.CurrentCulture))
                    {
                        page += string.Format("<frameset cols=\"300,*,25%\" framespacing=\"false\" border=\"false\">\n");
                        page += string.Format("<frame src=\"report-fwobject-navi.html\" name=\"navi\"/>\n");
                        // The table and cfg frames use fixed names relative to each part's own
                        // folder, so each part folder needs its own copies of those files.
                        page += string.Format("<frame src=\"report-converted-table.html\" name=\"table\"/>\n");
                        page += string.Format("<frame src=\"report-converted-cfg.html\" name=\"cfg\"/>\n");
                    }
                    else if (strReport.Equals("Other", StringComparison.CurrentCulture))
                    {
                        page += string.Format("<frameset cols=\"300,*,25%\" framespacing=\"false\" border=\"false\">\n");
                        page += string.Format("<frame src=\"report-other-navi.html\" name=\"navi\"/>\n");
                        page += string.Format("<frame src=\"report-converted-table.html\" name=\"table\"/>\n");
                        page += string.Format("<frame src=\"report-converted-cfg.html\" name=\"cfg\"/>\n");
                    }
                    else if (strReport.Equals("DeviceList", StringComparison.CurrentCulture))
                    {
                        page += string.Format("<frameset cols=\"300,*,25%\" framespacing=\"false\" border=\"false\">\n");
                        page += string.Format("<frame src=\"report-devicelist-navi.html\" name=\"navi\"/>\n");
                        page += string.Format("<frame src=\"report-converted-table.html\" name=\"table\"/>\n");
                        page += string.Format("<frame src=\"report-converted-cfg.html\" name=\"cfg\"/>\n");
                    }
                    else if (strReport.Equals("Unconverted", StringComparison.CurrentCulture))
                    {
                        page += string.Format("<frameset cols=\"300,*\" framespacing=\"false\" border=\"false\">\n");
                        page += string.Format("<frame src=\"report-unconverted-navi.html\" name=\"navi\"/>\n");
                        page += string.Format("<frame src=\"report-unconverted-table.html\" name=\"table\"/>\n");
                    }
                    else
                    {
                        page += string.Format("<frameset cols=\"300,*,25%\" framespacing=\"false\" border=\"false\">\n");
                        // Policy packages reach this branch, so their navigation file is
                        // report-package-navi.html, the same name GenerateReportPageFMGR writes.
                        page += string.Format("<frame src=\"report-{0}-navi.html\" name=\"navi\"/>\n",strReport);
                        page += string.Format("<frame src=\"report-converted-table.html\" name=\"table\"/>\n");
                        page += string.Format("<frame src=\"report-converted-cfg.html\" name=\"cfg\"/>\n");
                    }
                }

                page += string.Format("</frameset>\n");
                page += string.Format("</HTML>\n");

                File.WriteAllText(strPagePath, page);
            }

            /// <summary>
            /// This writes the LORNELIO navigation and frameset into OutputDir\OutputSubDir. It runs
            /// after DoConvertReportPartial has set OutputSubDir to "LORNELIO".
            /// </summary>
            public void GenerateReportPageLORNELIO()
            {
                string strNaviPath = '\0'.ToString();
                string strPagePath = '\0'.ToString();

                strNaviPath = string.Format("{0}\\{1}\\report-converted-navi.html",
                    ConverterManager.Instance.CurrentConvertJob.OutputDir, ConverterManager.Instance.CurrentConvertJob.OutputSubDir);
                strPagePath = string.Format("{0}\\{1}\\report-converted.html",
                    ConverterManager.Instance.CurrentConvertJob.OutputDir, ConverterManager.Instance.CurrentConvertJob.OutputSubDir);

                // The converted navigation page is written first; for Checkpoint and Cisco it also
                // moves the unconverted table into html, where the unconverted pages below expect
                // it.
                GenerateReportNaviPage(strNaviPath, "Converted");
                GenerateReportFramesetPage(strPagePath, "Converted");

                if (ConverterManager.Instance.CurrentConvertJob.CurrentVendor == Vendors.Checkpoint || ConverterManager.Instance.CurrentConvertJob.CurrentVendor == Vendors.Cisco)
                {
                    string htmlFolderPath = '\0'.ToString();
                    string htmlPagePath = '\0'.ToString();
                    htmlFolderPath = string.Format("{0}\\html\\report-unconverted-navi.html",
                        ConverterManager.Instance.CurrentConvertJob.OutputDir);
                    htmlPagePath = string.Format("{0}\\html\\report-unconverted.html",
                        ConverterManager.Instance.CurrentConvertJob.OutputDir);

                    // These two pages are written whether or not an unconverted table was found.
                    GenerateReportNaviPage(htmlFolderPath, "Unconverted");
                    GenerateReportFramesetPage(htmlPagePath, "Unconverted");
                }
            }

            /// <summary>
            /// Writes a navigation page and a frameset for each FMGR part folder that exists, then
            /// for the unconverted table and each policy package folder. Each part gets its own
            /// navigation page because each page shows its own entry as current.
            /// </summary>
            public void GenerateReportPageFMGR()
            {
                string newPath = string.Format("{0}\\FMGR\\FWObject", ConverterManager.Instance.CurrentConvertJob.OutputDir);
                if (Directory.Exists(newPath))
                {
                    string strFWObjNaviPath = '\0'.ToString();
                    string strFWObjPagePath = '\0'.ToString();
                    strFWObjNaviPath = string.Format("{0}\\FMGR\\FWObject\\report-fwobject-navi.html", ConverterManager.Instance.CurrentConvertJob.OutputDir);
                    strFWObjPagePath = string.Format("{0}\\FMGR\\FWObject\\report-fwobject.html", ConverterManager.Instance.CurrentConvertJob.OutputDir);
                    GenerateReportNaviPage(strFWObjNaviPath, "FWObject");
                    GenerateReportFramesetPage(strFWObjPagePath, "FWObject");
                }

                newPath = string.Format("{0}\\FMGR\\Other", ConverterManager.Instance.CurrentConvertJob.OutputDir);
                if (Directory.Exists(newPath))
                {
                    string strOtherNaviPath = '\0'.ToString();
                    string strOtherPagePath = '\0'.ToString();
                    strOtherNaviPath = string.Format("{0}\\FMGR\\Other\\report-other-navi.html", ConverterManager.Instance.CurrentConvertJob.OutputDir);
                    strOtherPagePath = string.Format("{0}\\FMGR\\Other\\report-other.html", ConverterManager.Instance.CurrentConvertJob.OutputDir);
                    GenerateReportNaviPage(strOtherNaviPath, "Other");
                    GenerateReportFramesetPage(strOtherPagePath, "Other");
                }

                newPath = string.Format("{0}\\FMGR\\DeviceList", ConverterManager.Instance.CurrentConvertJob.OutputDir);
                if (Directory.Exists(newPath))
                {
                    string strDevNaviPath = '\0'.ToString();
                    string strDevPagePath = '\0'.ToString();
                    strDevNaviPath = string.Format("{0}\\FMGR\\DeviceList\\report-devicelist-navi.html", ConverterManager.Instance.CurrentConvertJob.OutputDir);
                    strDevPagePath = string.Format("{0}\\FMGR\\DeviceList\\report-devicelist.html", ConverterManager.Instance.CurrentConvertJob.OutputDir);
                    GenerateReportNaviPage(strDevNaviPath, "DeviceList");
                    GenerateReportFramesetPage(strDevPagePath, "DeviceList");
                }


                // This check finds the table in html only if an earlier navigation page has
                // already moved it there, which happens while writing the FWObject, Other or
                // DeviceList pages. If none of those folders exist, the unconverted pages are
                // skipped.
                if (ConverterManager.Instance.CurrentConvertJob.CurrentVendor == Vendors.Checkpoint)
                {
                    newPath = string.Format("{0}\\html\\report-unconverted-table.html",
                        ConverterManager.Instance.CurrentConvertJob.OutputDir);
                    if (File.Exists(newPath))
                    {
                        string newNaviPath = '\0'.ToString();
                        string newPagePath = '\0'.ToString();
                        newNaviPath = string.Format("{0}\\html\\report-unconverted-navi.html", ConverterManager.Instance.CurrentConvertJob.OutputDir);
                        newPagePath = string.Format("{0}\\html\\report-unconverted.html", ConverterManager.Instance.CurrentConvertJob.OutputDir);
                        GenerateReportNaviPage(newNaviPath, "Unconverted");
                        GenerateReportFramesetPage(newPagePath, "Unconverted");
                    }
                }

                var packageList = new List<string>();
                // The same package list drives the links inside every navigation page, so each
                // package page links to all the others.
                packageList = ConverterManager.Instance.CurrentTuningJob.GetPolicyPackageList();
                foreach (var package in packageList)
                {
                    newPath = string.Format("{0}\\FMGR\\Policy\\{1}", ConverterManager.Instance.CurrentConvertJob.OutputDir, package);
                    if (Directory.Exists(newPath))
                    {
                        string strPolicyNaviPath = '\0'.ToString();
                        string strPolicyPagePath = '\0'.ToString();
                        strPolicyNaviPath = string.Format("{0}\\FMGR\\Policy\\{1}\\report-{2}-navi.html",
                            ConverterManager.Instance.CurrentConvertJob.OutputDir, package, package);
                        strPolicyPagePath = string.Format("{0}\\FMGR\\Policy\\{1}\\report-{2}.html",
                            ConverterManager.Instance.CurrentConvertJob.OutputDir, package, package);
                        GenerateReportNaviPage(strPolicyNaviPath, package);
                        GenerateReportFramesetPage(strPolicyPagePath, package);
                    }
                }
            }
            #endregion
        }

    }
}
