/*
 * Drives the Cisco path of the conversion wizard on top of the VDOM wizard flow. The first phase
 * parses the source configuration for the VDOMs chosen in the panel, and before the second phase
 * the panel's options are copied onto the CiscoConvertJob. A separate worker handles a route file
 * uploaded from the panel. A zip is extracted into a fresh folder with one file per context, and
 * each file is parsed in turn with the job's current firewall set to its context. Successful
 * results are cached per context, and the extracted files and folder are deleted afterwards.
 */
using System;
using System.IO;
using System.Linq;
using System.Diagnostics;
using System.Windows.Forms;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.IO.Compression;

using ICSharpCode.SharpZipLib.Zip;

using DevComponents.DotNetBar;

using DalneTec.View;
using DalneTec.Controls;
using DalneTec.Model;

namespace DalneTec.Presenter
{
    class CiscoWizardPresenter : VdomWizardPresenter
    {
        /// <summary>
        /// Parses route files off the UI thread. It is created once per presenter, so a second
        /// upload while it is still busy makes RunWorkerAsync throw InvalidOperationException.
        /// </summary>
        private BackgroundWorker _RoutePhaseCallWorker;
        public CiscoWizardPresenter(IMainWizardPanelView view, Vendors vender)
            : base(view, vender)
        {
            _RoutePhaseCallWorker = new BackgroundWorker();
            _RoutePhaseCallWorker.WorkerReportsProgress = true;
            _RoutePhaseCallWorker.DoWork += new DoWorkEventHandler(_RoutePhaseCallWorker_DoWork);
            _RoutePhaseCallWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(_RoutePhaseCallWorker_RunWorkerCompleted);
            _RoutePhaseCallWorker.ProgressChanged += new ProgressChangedEventHandler(_RoutePhaseCallWorker_ProgressChanged);
            (_view as MainWizardPanel).RouteUploadedEvent += new EventHandler(_view_CiscoRouteUploadedEvent);
        }

        /// <summary>
        /// Refreshes the panel with the job's VdomList. The job must be a ConvertJob, or the cast
        /// yields null.
        /// </summary>
        override protected void UpdateVdomPanelContent()
        {
            _view.UpdateVDomContent((ConverterManager.Instance.CurrentConvertJob as ConvertJob).VdomList);
        }

        /// <summary>
        /// Ends the VDOM-listing phase. A worker exception or a non-successful result is shown to
        /// the user and logged, and the busy state is cleared in every case.
        /// </summary>
        override protected void _vsysPhaseCallWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                _view.ShowErrorMessaage(e.Error.Message);
                ConverterManager.Instance.CurrentLogger.Error("Parse Failed: " + e.Error.Message);
            }
            else if ((e.Result as IConvertResult).OperationStatus != ConvertOperationStatus.Succeed)
            {
                _view.ShowErrorMessaage((e.Result as IConvertResult).ErrorMessage);
                ConverterManager.Instance.CurrentLogger.Error("Parse Failed: " + (e.Result as IConvertResult).ErrorMessage);
            }
            _view.IsInLongtimeWorkingStatus = false;
            List<string> ls = (ConverterManager.Instance.CurrentConvertJob as ConvertJob).VdomList;
            // An empty but non-null list means the source has no VDOMs, so the first conversion
            // phase starts straight away; a null list starts nothing.
            if (ls != null && ls.Count == 0)
            {
                FirstConvertOperation();
            }
        }

        /// <summary>
        /// Sets the output base folder and copies the ASA version flag onto the job. It then parses
        /// only when the panel has at least one VDOM selected; with none, e.Result stays null.
        /// </summary>
        override protected void _firstPhaseCallWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            _view.IsInLongtimeWorkingStatus = true;
            String convertSourcePath = _view.SourceConfigFilePath.filePath;
            _firstPhaseCallWorker.ReportProgress(0, "Parsing Configuration: " + convertSourcePath);

            // Example: OutputDir "D:\out" and file name "fw.cfg" give "D:\out\Output\fw.cfg".
            ConverterManager.Instance.CurrentConvertJob.OutputDirBase = _view.OutputDir + "\\Output\\" + _view.SourceConfigFilePath.fileName;
            (CurrentConverterJob as ConvertJob).CiscoASAAfter83 = _view.CiscoASAAfter83;
            List<string> VList = (_view as MainWizardPanel).GetVDOMList();
            if (VList.Count > 0)
            {
                // The parse receives the selected VDOM names. The view moves to the next step only
                // when the status is Succeed; any other status is left in e.Result.
                IConvertResult retFirstPhase = ConverterManager.Instance.CurrentConvertJob.DoConvertForFirstPhase(VList);
                e.Result = retFirstPhase;
                if (retFirstPhase.OperationStatus == ConvertOperationStatus.Succeed)
                {
                    ConverterManager.Instance.CurrentConvertJob.SetConvertJobInfo("Display VDOM physical interface, logical interface and static routes");
                    UpdateViewForFirstPhase();
                }
            }
        }

        /// <summary>
        /// Copies the panel's options onto the job. The cast to CiscoConvertJob yields null for any
        /// other job type, and the first assignment would then throw NullReferenceException.
        /// </summary>
        override protected void PrepareForSecondSession()
        {
            CiscoConvertJob job = CurrentConverterJob as CiscoConvertJob;

            job.InterfaceResolveList = _view.GetInterfaceList();

            job.RouteResolveList = _view.GetRouteList();

            job.VPNResolveList = _view.GetVPNList();
            job.LucentPolicyResolve = _view.GetLucentPartitionPolicy();
            job.VDOMMapping = _view.GetVdomMapping();
            job.DiscardUnreferencedObj = _view.DiscardUnreferencedObj;
            job.GaldaviaOSVer = _view.GaldaviaOSVer;
            job.SetSourceComment = _view.SetSourceComment;
            job.EnableVPNQuickSelector = _view.EnableVPNQuickSelector;
            job.EnableLucentHostBehindZone = _view.EnableLucentHostBehindZone;
            job.CiscoPolicyReviewMemo = _view.EnableCiscoPolicyReviewMemo;
            job.EnableLucentZoneRuleSetMerge = _view.EnableLucentZoneRuleSetMerge;
            job.EnableLucentAdministrativeZone = _view.EnableLucentAdministrativeZone;
            job.RestrictedAddressMatch = _view.RestrictedAddressMatch;
            job.EnableVDOM = _view.EnableVDOM;
            // The Cisco-specific settings, including the merge depth for each NAT kind, exist only
            // on MainWizardPanel, so the view is cast to it for these lines.
            job.CiscoRouteBased = (_view as MainWizardPanel).CiscoRouteBasedIPSec;
            job.CiscoNatExemptionMergeDepth = (_view as MainWizardPanel).CiscoNatExemptionMergeDepth;
            job.CiscoDynamicNatMergeDepth = (_view as MainWizardPanel).CiscoDynamicNatMergeDepth;
            job.CiscoDynamicACLNatMergeDepth = (_view as MainWizardPanel).CiscoDynamicACLNatMergeDepth;
            job.CiscoStaticNatMergeDepth = (_view as MainWizardPanel).CiscoStaticNatMergeDepth;
            job.CiscoStaticACLNatMergeDepth = (_view as MainWizardPanel).CiscoStaticACLNatMergeDepth;
            job.CiscoTwiceDynamicNatMergeDepth = (_view as MainWizardPanel).CiscoASATwiceDynamicNATMergeDepth;
            job.CiscoObjectDynamicNatMergeDepth = (_view as MainWizardPanel).CiscoASAObjDynamicNATMergeDepth;
            job.CiscoTwiceStaticNatMergeDepth = (_view as MainWizardPanel).CiscoASATwiceStaticNATMergeDepth;
            job.CiscoObjectStaticNatMergeDepth = (_view as MainWizardPanel).CiscoASAObjStaticNATMergeDepth;
            job.CiscoIOSDynamicNatMergeDepth = (_view as MainWizardPanel).CiscoIOSDynamicNATMergeDepth;
            job.CiscoIOSStaticNatMergeDepth = (_view as MainWizardPanel).CiscoIOSStaticNATMergeDepth;
            job.UseTableSizeFor1200DAndAbove = _view.UseTableSizeFor1200DAndAbove;
            // CiscoASAAfter83 is copied here as well as in the first phase, so a change made in
            // the panel between the phases reaches the job.
            job.CiscoASAAfter83 = _view.CiscoASAAfter83;
        }


        //for Cisco Route file
        void _view_CiscoRouteUploadedEvent(object sender, EventArgs e)
        {
            _RoutePhaseCallWorker.RunWorkerAsync();
        }

        void _RoutePhaseCallWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            (_view as MainWizardPanel).getLongTimeTaskPanel().getlabelX1().Text = e.UserState as String;
        }

        /// <summary>
        /// Clears the status label, logs and shows any exception thrown by the route DoWork, and
        /// always ends the busy state. Non-successful parse results are not handled here because
        /// DoWork already reports them file by file.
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
        /// Extracts a route zip into a new folder in the current directory. Returns context name to
        /// extracted path, only for non-empty files whose name is a known context.
        /// </summary>
        private Dictionary<string, string> DeCompressionToFiles(String RouteFileName)
        {
            Dictionary<string, string> result = new Dictionary<string, string>();
            // The folder name is unique per call through a GUID in compact "N" form, so repeated
            // uploads never share a folder. The name is relative, so the folder lands under the
            // process's current directory.
            string extractRoot = "RouteExtract_" + Guid.NewGuid().ToString("N");
            using (FileStream inS = new FileStream(RouteFileName, FileMode.Open, FileAccess.Read))
            using (ZipInputStream zipInput = new ZipInputStream(inS))
            {
                // Every branch of the loop must call GetNextEntry before continuing, or the loop
                // would never end.
                ZipEntry theEntry = zipInput.GetNextEntry();
                while (theEntry != null)
                {
                    string entryPath = extractRoot + "/" + theEntry.Name;
                    // Entries that would resolve outside the extraction folder, such as "../x" or
                    // absolute paths, are skipped without being written.
                    if (!IsInsideFolder(extractRoot, theEntry.Name))
                    {
                        theEntry = zipInput.GetNextEntry();
                        continue;
                    }
                    if (theEntry.IsDirectory)
                    {
                        DirectoryInfo dri = Directory.CreateDirectory(entryPath);
                        theEntry = zipInput.GetNextEntry();
                        continue;
                    }
                    Directory.CreateDirectory(Path.GetDirectoryName(entryPath));
                    using (FileStream outS = new FileStream(entryPath, FileMode.Create, FileAccess.Write))
                    {
                        // Copies the entry in 4096-byte chunks. Read returns 0 at the end of the
                        // current entry, which ends the loop.
                        byte[] btArray = new byte[4096];
                        int n = 0;
                        int readTotalSize = 0;
                        while (true)
                        {
                            n = zipInput.Read(btArray, 0, btArray.Length);
                            if (n <= 0) break;
                            outS.Write(btArray, 0, n);
                            readTotalSize += n;
                        }
                        if (readTotalSize > 0)
                        {
                            // Example: entry "ctx/outside.cfg" gives context "outside", and the
                            // file is returned only if "outside" is in the job's VdomList. Empty
                            // entries are written but never returned.
                            String contextName = GetContextName(theEntry.Name);
                            if ((CurrentConverterJob as ConvertJob).VdomList.Contains(contextName))
                            {
                                // The admin context is stored under "root", the same key a single
                                // non-zip route file gets, so both feed the same cache key.
                                if(contextName == (CurrentConverterJob as CiscoConvertJob).CiscoAdminContext)
                                    contextName = "root";
                                // Dictionary.Add throws ArgumentException when two entries map to
                                // the same context name, which ends the whole extraction.
                                result.Add(contextName, entryPath);
                            }
                                
                        }
                    }
                    theEntry = zipInput.GetNextEntry();
                }
            }

            return result;
        }

        /// <summary>
        /// True only when the entry path, resolved against the folder, stays under it. The trailing
        /// separator stops "C:\work2" from matching "C:\work".
        /// </summary>
        private static bool IsInsideFolder(String folder, String entryPath)
        {
            // Both paths resolve against the process's current directory. Example: under "C:\w",
            // folder "X" with entry "../a.txt" resolves to "C:\w\a.txt", which does not start with
            // "C:\w\X\" and is rejected. A rooted entry replaces the base in Path.Combine and is
            // rejected the same way.
            string baseDir = Path.GetFullPath(folder);
            if (!baseDir.EndsWith(Path.DirectorySeparatorChar.ToString()))
                baseDir += Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(Path.Combine(baseDir, entryPath));
            return fullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Takes the text after the last '/' and drops the last extension. For example,
        /// "a/b/core.cfg" gives "core" and "core" stays "core". ".cfg" stays ".cfg" because a dot
        /// at position 0 is not treated as an extension.
        /// </summary>
        private String GetContextName(String PathName)
        {
            int index = PathName.LastIndexOf('/');
            String name = index >= 0 ? PathName.Substring(index + 1, PathName.Length - index - 1) : PathName;
            int findex = name.LastIndexOf('.');
            String contextName = findex > 0 ? name.Substring(0, findex) : name;
            return contextName;
        }

        /// <summary>
        /// A path containing ".zip" anywhere is handled as an archive with one file per context.
        /// Any other path is parsed as a single file for the "root" context.
        /// </summary>
        void _RoutePhaseCallWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            _view.IsInLongtimeWorkingStatus = true;
            string convertSourcePath = (_view as MainWizardPanel).CiscoRouteFilePath;
            Dictionary<string, string> RouteFiles;
            if (convertSourcePath.Contains(".zip"))
            {
                RouteFiles = DeCompressionToFiles(convertSourcePath);
            }
            else
            {
                RouteFiles = new Dictionary<string,string>();
                RouteFiles.Add("root", convertSourcePath);
            }
            List<string> routeDir=new List<string>(); 
            // All files are parsed on the same job, so CurrentFirewall and CiscoRouteFilePath are
            // set before each parse. e.Result ends up holding only the last file's result.
            foreach(KeyValuePair<string, string> kvp in RouteFiles)
            {
                if(!string.IsNullOrEmpty(kvp.Value))
                {
                    _RoutePhaseCallWorker.ReportProgress(0, "Converting Route File " + kvp.Value + "...");
                    (CurrentConverterJob as CiscoConvertJob).CurrentFirewall = kvp.Key;
                    (CurrentConverterJob as CiscoConvertJob).CiscoRouteFilePath = kvp.Value;
                    IConvertResult retResult = (ConverterManager.Instance.CurrentConvertJob as CiscoConvertJob).DoConvertForRouteParsePhase();
                    e.Result = retResult;
                    if (((IConvertResult)e.Result).OperationStatus != ConvertOperationStatus.Succeed)
                    {
                        ConverterManager.Instance.CurrentLogger.Error("Parse Route File Failed: " + (e.Result as IConvertResult).ErrorMessage);
                        // On a failed parse, route.pdf is opened with Process.Start before the
                        // error is shown, and the loop goes on with the next file.
                        System.Diagnostics.Process.Start("route.pdf");
                        _view.ShowErrorMessaage((e.Result as IConvertResult).ErrorMessage);
                    }
                    else
                    {
                        // A context cached earlier keeps its result and only receives the new
                        // route data. Otherwise the whole route result becomes that context's
                        // cached entry.
                        if (_cachedParseResult.ContainsKey(kvp.Key))
                            _cachedParseResult[kvp.Key].SetCachedRouteData(retResult.CacheRouteData);
                        else
                            _cachedParseResult.Add(kvp.Key, retResult);
                    }
                    // Extracted paths start with the extraction root followed by '/', so the text
                    // before the first '/' is that root folder.
                    int index2 = kvp.Value.IndexOf('/');
                    if(index2 >= 0)
                    {
                        string dirname = kvp.Value.Substring(0, index2);
                        // The folder a zip was extracted into is collected once and removed
                        // recursively after all files are parsed; it must resolve inside the
                        // working directory. A single route file's own folder is never removed.
                        if(!routeDir.Contains(dirname) && convertSourcePath.Contains(".zip") && IsInsideFolder(Directory.GetCurrentDirectory(), dirname))
                            routeDir.Add(dirname);
                    }
                    if (convertSourcePath.Contains(".zip"))
                    {
                        File.Delete(kvp.Value);
                    }
                }
            }
            // Folders are removed only after all files are parsed, since files of several contexts
            // share one folder.
            foreach(String dir in routeDir)
                Directory.Delete(dir, true);
        }
    }
}
