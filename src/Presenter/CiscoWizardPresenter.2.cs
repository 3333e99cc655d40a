/*
 * Runs the Cisco-specific steps of the conversion wizard. It shows parsed VDOM/context names in
 * the view, runs the first conversion phase for the contexts picked in the panel, and copies the
 * GUI choices into the CiscoConvertJob before the second session. When the panel raises
 * RouteUploadedEvent, a separate BackgroundWorker parses the uploaded route file. A zip is
 * extracted under a new folder in the working directory, and each entry is matched to a context by
 * its file name; any other file is parsed as the "root" context. Route results go into the shared
 * _cachedParseResult map, and the extracted files and their folders are removed afterwards.
 */
namespace DalneTec.Presenter
{

    using DalneTec.Controls;
    using DalneTec.Model;
    using DalneTec.View;
    using ICSharpCode.SharpZipLib.Zip;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.IO;
    using System.Windows.Forms;

    /// <summary>
    /// Cisco wizard presenter.
    /// </summary>
    internal class CiscoWizardPresenter : VdomWizardPresenter
    {
        /// <summary>
        /// Worker for the route-file parse. It is started only from _view_CiscoRouteUploadedEvent.
        /// Its DoWork, ProgressChanged and RunWorkerCompleted handlers are wired once in the
        /// constructor.
        /// </summary>
        private BackgroundWorker _RoutePhaseCallWorker;

        /// <summary>
        /// Initializes a new instance of the <see cref="DalneTec.Presenter.CiscoWizardPresenter"/> class.
        /// </summary>
        /// <param name='view'>
        /// View.
        /// </param>
        public CiscoWizardPresenter(IMainWizardPanelView view, Vendors vender)
            : base(view, vender)
        {

            // Progress reporting must be enabled here, because DoWork calls ReportProgress for
            // each route file and BackgroundWorker throws InvalidOperationException when reporting
            // is off.
            _RoutePhaseCallWorker = new BackgroundWorker();
            _RoutePhaseCallWorker.WorkerReportsProgress = true;
            _RoutePhaseCallWorker.DoWork += new DoWorkEventHandler(_RoutePhaseCallWorker_DoWork);
            _RoutePhaseCallWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(_RoutePhaseCallWorker_RunWorkerCompleted);
            _RoutePhaseCallWorker.ProgressChanged += new ProgressChangedEventHandler(_RoutePhaseCallWorker_ProgressChanged);
            (_view as MainWizardPanel).RouteUploadedEvent += new EventHandler(_view_CiscoRouteUploadedEvent);
        }

        /// <summary>
        /// Passes the job's VdomList to the view so the panel can list the contexts found by the
        /// parse.
        /// </summary>
        protected override void UpdateVdomPanelContent()
        {
            _view.UpdateVDomContent((ConverterManager.Instance.CurrentConvertJob as ConvertJob).VdomList);
        }

        /// <summary>
        /// The else-if order matters: RunWorkerCompletedEventArgs.Result throws when Error is set,
        /// so e.Result is read only after Error has been found to be null.
        /// </summary>
        protected override void _vsysPhaseCallWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {

            if (e.Error != null)
            {
                _view.ShowErrorMessaage(e.Error.Message);
                ConverterManager.Instance.CurrentLogger.Error("Parse Failed: " + e.Error.Message);
            }
            else if ((e.Result as IConvertResult).OperationStatus != OperationResultStatus.Success)
            {
                _view.ShowErrorMessaage((e.Result as IConvertResult).ErrorMessage);
                ConverterManager.Instance.CurrentLogger.Error("Parse Failed: " + (e.Result as IConvertResult).ErrorMessage);
            }
            // The busy state is cleared and VdomList is checked even after an error is shown.
            _view.IsInLongtimeWorkingStatus = false;
            List<String> VdomList = (ConverterManager.Instance.CurrentConvertJob as ConvertJob).VdomList;
            // A non-null but empty list means there are no contexts to choose from, so the wizard
            // goes on through FirstConvertOperation. A null list skips this step.
            if (VdomList != null && VdomList.Count == 0)
            {
                FirstConvertOperation();
            }
        }

        /// <summary>
        /// Runs on the worker thread. It sets e.Result only when the panel returns at least one
        /// VDOM. With an empty selection, no conversion runs and the completion handler gets a null
        /// result.
        /// </summary>
        protected override void _firstPhaseCallWorker_DoWork(object sender, DoWorkEventArgs e)
        {

            _view.IsInLongtimeWorkingStatus = true;
            string sourceFilePath = _view.SourceConfigFilePath.filePath;
            _firstPhaseCallWorker.ReportProgress(0, "Parsing Configuration: " + sourceFilePath);
            // The output folder is built by plain string concatenation, e.g. OutputDir "D:\out"
            // and file "asa.cfg" give "D:\out\Output\asa.cfg".
            ConverterManager.Instance.CurrentConvertJob.OutputDirBase = _view.OutputDir + @"\Output\" + _view.SourceConfigFilePath.fileName;
            (CurrentConverterJob as ConvertJob).CiscoASAAfter83 = _view.CiscoASAAfter83;
            List<string> VDOMList = (_view as MainWizardPanel).GetVDOMList();
            if (VDOMList.Count > 0)
            {
                IConvertResult result = ConverterManager.Instance.CurrentConvertJob.DoConvertForFirstPhase(VDOMList);
                e.Result = result;
                // The job info text and the view update for the first phase happen only on
                // success. On failure, the completion handler reports the error from e.Result.
                if (result.OperationStatus == OperationResultStatus.Success)
                {
                    ConverterManager.Instance.CurrentConvertJob.SetConvertJobInfo("Display VDOM physical interface, logical interface and static routes");
                    UpdateViewForFirstPhase();
                }
            }
        }

        /// <summary>
        /// Copies the interface, route, VPN and partition-policy resolutions, the VDOM mapping, and
        /// every option and NAT merge depth from the view into the job. The cast uses "as", so a
        /// job that is not a CiscoConvertJob leaves cjob null, and the first assignment then throws
        /// NullReferenceException.
        /// </summary>
        protected override void PrepareForSecondSession()
        {

            CiscoConvertJob cjob = (CurrentConverterJob as CiscoConvertJob);
            Dictionary<string, List<InterfaceResolve>> guiInterfaceList = _view.GetInterfaceList();
            cjob.InterfaceResolveList = guiInterfaceList;
            Dictionary<string, List<RouteResolve>> guiRouteList = _view.GetRouteList();
            cjob.RouteResolveList = guiRouteList;
            Dictionary<string, List<VPNResolve>> guiVPNList = _view.GetVPNList();
            cjob.VPNResolveList = guiVPNList;
            Dictionary<string, List<LucentPolicyResolve>> guilucentpartitionpolicy = _view.GetLucentPartitionPolicy();
            cjob.LucentPolicyResolve = guilucentpartitionpolicy;
            cjob.VDOMMapping = _view.GetVdomMapping();

            cjob.DiscardUnreferencedObj = _view.DiscardUnreferencedObj;
            cjob.FortiOSVer = _view.FortiOSVer;
            cjob.SetSourceComment = _view.SetSourceComment;
            cjob.EnableVPNQuickSelector = _view.EnableVPNQuickSelector;
            cjob.EnableLucentHostBehindZone = _view.EnableLucentHostBehindZone;
            cjob.CiscoPolicyReviewMemo = _view.EnableCiscoPolicyReviewMemo;
            cjob.EnableLucentZoneRuleSetMerge = _view.EnableLucentZoneRuleSetMerge;
            cjob.EnableLucentAdministrativeZone = _view.EnableLucentAdministrativeZone;
            cjob.RestrictedAddressMatch = _view.RestrictedAddressMatch;
            cjob.EnableVDOM = _view.EnableVDOM;
            cjob.CiscoRouteBased = (_view as MainWizardPanel).CiscoRouteBasedIPSec;
            cjob.CiscoNatExemptionMergeDepth = (_view as MainWizardPanel).CiscoNatExemptionMergeDepth;
            cjob.CiscoDynamicNatMergeDepth = (_view as MainWizardPanel).CiscoDynamicNatMergeDepth;
            cjob.CiscoDynamicACLNatMergeDepth = (_view as MainWizardPanel).CiscoDynamicACLNatMergeDepth;
            cjob.CiscoStaticNatMergeDepth = (_view as MainWizardPanel).CiscoStaticNatMergeDepth;
            cjob.CiscoStaticACLNatMergeDepth = (_view as MainWizardPanel).CiscoStaticACLNatMergeDepth;
            cjob.CiscoTwiceDynamicNatMergeDepth = (_view as MainWizardPanel).CiscoASATwiceDynamicNATMergeDepth;
            cjob.CiscoObjectDynamicNatMergeDepth = (_view as MainWizardPanel).CiscoASAObjDynamicNATMergeDepth;
            cjob.CiscoTwiceStaticNatMergeDepth = (_view as MainWizardPanel).CiscoASATwiceStaticNATMergeDepth;
            cjob.CiscoObjectStaticNatMergeDepth = (_view as MainWizardPanel).CiscoASAObjStaticNATMergeDepth;
            cjob.CiscoIOSDynamicNatMergeDepth = (_view as MainWizardPanel).CiscoIOSDynamicNATMergeDepth;
            cjob.CiscoIOSStaticNatMergeDepth = (_view as MainWizardPanel).CiscoIOSStaticNATMergeDepth;
            cjob.UseTableSizeFor1200DAndAbove = _view.UseTableSizeFor1200DAndAbove;
            cjob.CiscoASAAfter83 = _view.CiscoASAAfter83;

        }

        /// <summary>
        /// Starts the route parse in the background. RunWorkerAsync throws
        /// InvalidOperationException if a previous route parse is still busy.
        /// </summary>
        private void _view_CiscoRouteUploadedEvent(object sender, EventArgs e)
        {

            _RoutePhaseCallWorker.RunWorkerAsync();

        }

        /// <summary>
        /// Shows the text passed as the user state to ReportProgress in the long-task panel label.
        /// </summary>
        void _RoutePhaseCallWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            (_view as MainWizardPanel).getLongTimeTaskPanel().getlabelX1().Text = e.UserState as string;
        }

        /// <summary>
        /// Clears the progress label and the busy state. Only exceptions are reported here; a parse
        /// that returns a failure status has already been logged and shown inside DoWork.
        /// </summary>
        void _RoutePhaseCallWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            (_view as MainWizardPanel).getLongTimeTaskPanel().getlabelX1().Text = "";
            if (e.Error != null)
            {
                ConverterManager.Instance.CurrentLogger.Error("Parse Route File Failed: " + e.Error.Message);
                _view.ShowErrorMessaage(e.Error.Message);
            }
            _view.IsInLongtimeWorkingStatus = false;
        }

        /// <summary>
        /// Extracts the zip and returns a map from context name to extracted file path. Only
        /// non-empty entries whose file name matches a name in VdomList are returned. The admin
        /// context is stored under the key "root".
        /// </summary>
        private Dictionary<string, string> DeCompressionToFiles(string RouteFileName)
        {
            Dictionary<string, string> RouteFiles = new Dictionary<string, string>();
            // Each call uses a new relative folder name: "RouteExtract_" plus a 32-hex-digit GUID
            // with no hyphens. The folder is created under the current working directory.
            string extractRoot = "RouteExtract_" + Guid.NewGuid().ToString("N");

            using (FileStream fileStreamIn = new FileStream(RouteFileName, FileMode.Open, FileAccess.Read))
            {
                using (ZipInputStream zipInputStream = new ZipInputStream(fileStreamIn))
                {
                    ZipEntry zipEntry = zipInputStream.GetNextEntry();

                    while (zipEntry != null)
                    {
                        string entryPath = extractRoot + "/" + zipEntry.Name;
                        // Entries whose resolved path falls outside the extraction folder are
                        // skipped. Every other entry is written under that new folder in the
                        // working directory, not to the route file's folder.
                        if (!IsInsideWorkingDirectory(entryPath) || !Path.GetFullPath(entryPath).StartsWith(Path.GetFullPath(extractRoot) + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase))
                        {
                            zipEntry = zipInputStream.GetNextEntry();
                            continue;
                        }

                        // Directory entries only create their folder. They never add a route file
                        // to the map.
                        if (zipEntry.IsDirectory)
                        {
                            Directory.CreateDirectory(entryPath);
                            zipEntry = zipInputStream.GetNextEntry();
                            continue;
                        }

                        // Parent folders are created first, because zip entries may name nested
                        // paths whose directory entries come later or are absent.
                        Directory.CreateDirectory(Path.GetDirectoryName(entryPath));
                        using (FileStream fileStreamOut = new FileStream(entryPath, FileMode.Create, FileAccess.Write))
                        {
                            byte[] bts = new byte[4096];
                            int size = 0;
                            int total = 0;

                            while (true)
                            {
                                size = zipInputStream.Read(bts, 0, bts.Length);
                                if (size <= 0)
                                {
                                    break;
                                }
                                fileStreamOut.Write(bts, 0, size);
                                total += size;
                            }

                            // Zero-byte entries are still written to disk but never added to the
                            // map, so they are not parsed and not deleted in DoWork.
                            if (total > 0)
                            {
                                string firewall = GetContextName(zipEntry.Name);
                                if ((CurrentConverterJob as ConvertJob).VdomList.Contains(firewall))
                                {
                                    if (firewall == (CurrentConverterJob as CiscoConvertJob).CiscoAdminContext)
                                    {
                                        firewall = "root";
                                    }
                                    // Dictionary.Add throws on a duplicate key. Two entries that
                                    // resolve to the same context name, for example "a/fw1.cfg"
                                    // and "b/fw1.txt", would end the worker with an error.
                                    RouteFiles.Add(firewall, entryPath);
                                }
                            }
                        }

                        zipEntry = zipInputStream.GetNextEntry();
                    }
                }
            }

            return RouteFiles;
        }

        /// <summary>
        /// Resolves the entry against the current directory and checks the prefix including a
        /// trailing separator. With a working directory of C:\work, "RouteExtract_x/../../y"
        /// resolves to C:\y and is rejected. The trailing separator keeps a sibling such as
        /// C:\work2 from passing.
        /// </summary>
        private static bool IsInsideWorkingDirectory(string entryName)
        {
            string baseDir = Path.GetFullPath(Directory.GetCurrentDirectory());
            if (!baseDir.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                baseDir += Path.DirectorySeparatorChar;
            }
            string fullPath = Path.GetFullPath(Path.Combine(baseDir, entryName));
            return fullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Takes the text after the last '/' and drops the last extension: "ctx/admin.cfg" gives
        /// "admin", "a.b.txt" gives "a.b", and "fw1" stays "fw1". A leading dot is kept, so ".cfg"
        /// stays ".cfg" because idx2 must be above 0.
        /// </summary>
        private string GetContextName(string PathName)
        {
            int idx = PathName.LastIndexOf('/');
            string file = (idx >= 0) ? PathName.Substring(idx + 1, PathName.Length - idx - 1) : PathName;
            int idx2 = file.LastIndexOf('.');
            string firewall = (idx2 > 0) ? file.Substring(0, idx2) : file;
            return firewall;
        }

        private void _RoutePhaseCallWorker_DoWork(object sender, DoWorkEventArgs e)
        {

            _view.IsInLongtimeWorkingStatus = true;
            string RouteFileName = (_view as MainWizardPanel).CiscoRouteFilePath;
            Dictionary<string, string> ContextWithRouteFiles = null;
            // The test matches ".zip" anywhere in the path, not only as the extension. Other paths
            // are parsed as a single route file for the "root" context, which matches the key the
            // admin context gets when extracted.
            if (RouteFileName.Contains(".zip"))
            {
                ContextWithRouteFiles = DeCompressionToFiles(RouteFileName);
            }
            else
                ContextWithRouteFiles = new Dictionary<string, string>() { { "root", RouteFileName } };

            List<string> FilesToClear = new List<string>();
            foreach (KeyValuePair<string, string> ContextWithFile in ContextWithRouteFiles)
            {
                if (!string.IsNullOrEmpty(ContextWithFile.Value))
                {
                    // Each context's firewall name and file path are set on the job just before
                    // DoConvertForRouteParsePhase, so every parse uses that context's values.
                    // e.Result ends up holding only the last context's result.
                    _RoutePhaseCallWorker.ReportProgress(0, "Converting Route File " + ContextWithFile.Value + "...");
                    (CurrentConverterJob as CiscoConvertJob).CurrentFirewall = ContextWithFile.Key;
                    (CurrentConverterJob as CiscoConvertJob).CiscoRouteFilePath = ContextWithFile.Value;
                    IConvertResult result = (ConverterManager.Instance.CurrentConvertJob as CiscoConvertJob).DoConvertForRouteParsePhase();
                    e.Result = result;
                    if ((e.Result as IConvertResult).OperationStatus != OperationResultStatus.Success)
                    {
                        ConverterManager.Instance.CurrentLogger.Error("Parse Route File Failed: " + (e.Result as IConvertResult).ErrorMessage);
                        Process.Start("route.pdf");
                        _view.ShowErrorMessaage((e.Result as IConvertResult).ErrorMessage);
                    }
                    else
                    {
                        // A context that already has a cached parse result keeps that result and
                        // only takes the new route data. Otherwise, the route result itself
                        // becomes the cached entry.
                        if (_cachedParseResult.ContainsKey(ContextWithFile.Key))
                        {
                            _cachedParseResult[ContextWithFile.Key].SetCachedRouteData(result.CacheRouteData);
                        }
                        else
                        {
                            _cachedParseResult.Add(ContextWithFile.Key, result);
                        }

                    }

                    // The folder part of each path is gathered once into FilesToClear, so nested
                    // extraction folders are each removed recursively after the loop.
                    int idx = ContextWithFile.Value.LastIndexOf('/');
                    if (idx >= 0)
                    {
                        string pathtoDel = ContextWithFile.Value.Substring(0, idx);
                        if (!FilesToClear.Contains(pathtoDel))
                        {
                            FilesToClear.Add(pathtoDel);
                        }
                    }
                    if (RouteFileName.Contains(".zip"))
                    {
                        // Only extracted copies are deleted, one per context, right after that
                        // context has been parsed.
                        File.Delete(ContextWithFile.Value);
                    }
                }
            }

            foreach (var pathTocleaer in FilesToClear)
            {
                Directory.Delete(pathTocleaer, true);
            }

        }
    }

}
