/*
 * Runs the multi-step conversion wizard for VendorModels.Provider1 and SmartCenter sources by
 * wiring view events to background workers that call the CheckpointConvertJob held by the
 * ConverterManager singleton. On the Provider-1 path, each step needs the one before it: uploading
 * the MDS files parses the hierarchy, choosing an MDS parses the Global policy, choosing the
 * Global policy lists that MDS's domains, uploading domain files parses each domain, and choosing
 * domain policies converts Global and then each domain. The workers share _currentDomain,
 * _selectedFirewall and the per-name _cachedParseResult map, so a step only works once the steps
 * before it have filled them. A SmartCenter source stops parsing at its first successfully parsed
 * domain and converts through firewall selection, route upload and SingleFirewallMappedEvent.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.ComponentModel;
using System.Linq;
using System.IO;
using System.Windows.Forms;

using DalneTec.Controls;
using DalneTec.Model;
using DalneTec.View;

using DevComponents.AdvTree;
using System.Diagnostics;

namespace DalneTec.Presenter
{
    /// <summary>
    /// The base constructor receives Model.Vendors.Checkpoint. _view is cast to IP1WizardPanelView
    /// for the wizard members and to P1WizardPanel for the progress label and option values, so
    /// these calls need the view passed in to be a P1WizardPanel.
    /// </summary>
    public class P1WizardPanelPresenter : MainWizardPanelPresenter
    {

        /// <summary>
        /// There is one worker per wizard step, and the constructor creates and wires each of them.
        /// BackgroundWorker throws InvalidOperationException if RunWorkerAsync is called again
        /// while it is still busy, so a step's event must not fire twice before its worker
        /// completes.
        /// </summary>
        private BackgroundWorker _mdsHierarchyParseCallWorker = null;
        private BackgroundWorker _globalPolicyParseCallWorker = null;
        private BackgroundWorker _domainHierarchyParseCallWorker = null;
        private BackgroundWorker _domainParseCallWorker = null;
        private BackgroundWorker _domainConvertCallWorker = null;
        private BackgroundWorker _cpRoutePhaseCallWorker = null;

        /// <summary>
        /// The singleton is read once, but every method reaches the job through CurrentConvertJob
        /// at call time, so a job swapped in later is the one used.
        /// </summary>
        private ConverterManager _converterManager = ConverterManager.Instance;
        /// <summary>
        /// This names the domain whose parse result and policy packages are being handled. It
        /// starts as SmartCenter, the Global parse and convert steps set it to Global, and the
        /// domain loops set it to each domain key. UpdateViewForFirstPhase and
        /// SingleFirewallMappedEvent read it.
        /// </summary>
        private string _currentDomain = "SmartCenter";

        /// <summary>
        /// Maps each firewall name to its route file path. It stays null until
        /// UpdateCurrentSelectedFirewall is called, and the route and second-phase workers iterate
        /// it.
        /// </summary>
        private Dictionary<string, string> _selectedFirewall = null;

        /// <summary>
        /// Each worker gets WorkerReportsProgress set, without which its ReportProgress calls would
        /// throw, and its three handlers attached; the view's events are then bound to the handlers
        /// that start those workers.
        /// </summary>
        public P1WizardPanelPresenter(IP1WizardPanelView view)
            : base(view, Model.Vendors.Checkpoint)
        {
            _view = view;

            // ConfigurationManager.AppSettings returns null for an absent key. Every later output
            // path is built by concatenating onto this value.
            _view.OutputDir = System.Configuration.ConfigurationManager.AppSettings["OutputDir"];

            // The first- and second-phase workers are base fields; the second-phase DoWork and
            // ProgressChanged handlers attached here are the overrides below.
            _firstPhaseCallWorker = new BackgroundWorker();
            _firstPhaseCallWorker.WorkerReportsProgress = true;
            _firstPhaseCallWorker.DoWork += new DoWorkEventHandler(_firstPhaseCallWorker_DoWork);
            _firstPhaseCallWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(_firstPhaseCallWorker_RunWorkerCompleted);
            _firstPhaseCallWorker.ProgressChanged += new ProgressChangedEventHandler(_firstPhaseCallWorker_ProgressChanged);

            _secondPhaseCallWorker = new BackgroundWorker();
            _secondPhaseCallWorker.WorkerReportsProgress = true;
            _secondPhaseCallWorker.DoWork += new DoWorkEventHandler(_secondPhaseCallWorker_DoWork);
            _secondPhaseCallWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(_secondPhaseCallWorker_RunWorkerCompleted);
            _secondPhaseCallWorker.ProgressChanged += new ProgressChangedEventHandler(_secondPhaseCallWorker_ProgressChanged);

            _mdsHierarchyParseCallWorker = new BackgroundWorker();
            _mdsHierarchyParseCallWorker.WorkerReportsProgress = true;
            _mdsHierarchyParseCallWorker.DoWork += new DoWorkEventHandler(_mdsHierarchyParseCallWorker_DoWork);
            _mdsHierarchyParseCallWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(_mdsHierarchyParseCallWorker_RunWorkerCompleted);
            _mdsHierarchyParseCallWorker.ProgressChanged += new ProgressChangedEventHandler(_mdsHierarchyParseCallWorker_ProgressChanged);

            _globalPolicyParseCallWorker = new BackgroundWorker();
            _globalPolicyParseCallWorker.WorkerReportsProgress = true;
            _globalPolicyParseCallWorker.DoWork += new DoWorkEventHandler(_globalPolicyParseCallWorker_DoWork);
            _globalPolicyParseCallWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(_globalPolicyParseCallWorker_RunWorkerCompleted);
            _globalPolicyParseCallWorker.ProgressChanged += new ProgressChangedEventHandler(_globalPolicyParseCallWorker_ProgressChanged);

            _domainHierarchyParseCallWorker = new BackgroundWorker();
            _domainHierarchyParseCallWorker.WorkerReportsProgress = true;
            _domainHierarchyParseCallWorker.DoWork += new DoWorkEventHandler(_domainHierarchyParseCallWorker_DoWork);
            _domainHierarchyParseCallWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(_domainHierarchyParseCallWorker_RunWorkerCompleted);
            _domainHierarchyParseCallWorker.ProgressChanged += new ProgressChangedEventHandler(_domainHierarchyParseCallWorker_ProgressChanged);

            _cpRoutePhaseCallWorker = new BackgroundWorker();
            _cpRoutePhaseCallWorker.WorkerReportsProgress = true;
            _cpRoutePhaseCallWorker.DoWork += new DoWorkEventHandler(_cpRoutePhaseCallWorker_DoWork);
            _cpRoutePhaseCallWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(_cpRoutePhaseCallWorker_RunWorkerCompleted);
            _cpRoutePhaseCallWorker.ProgressChanged += new ProgressChangedEventHandler(_cpRoutePhaseCallWorker_ProgressChanged);

            _domainParseCallWorker = new BackgroundWorker();
            _domainParseCallWorker.WorkerReportsProgress = true;
            _domainParseCallWorker.DoWork += new DoWorkEventHandler(_domainParseCallWorker_DoWork);
            _domainParseCallWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(_domainParseCallWorker_RunWorkerCompleted);
            _domainParseCallWorker.ProgressChanged += new ProgressChangedEventHandler(_domainParseCallWorker_ProgressChanged);

            _domainConvertCallWorker = new BackgroundWorker();
            _domainConvertCallWorker.WorkerReportsProgress = true;
            _domainConvertCallWorker.DoWork += new DoWorkEventHandler(_domainConvertCallWorker_DoWork);
            _domainConvertCallWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(_domainConvertCallWorker_RunWorkerCompleted);
            _domainConvertCallWorker.ProgressChanged += new ProgressChangedEventHandler(_domainConvertCallWorker_ProgressChanged);

            (_view as IP1WizardPanelView).MDSSourceUploadedEvent += new EventHandler(_view_MDSSourceUploadedEvent);
            (_view as IP1WizardPanelView).MDSSelectedEvent += new EventHandler(_view_MDSSelectedEvent);
            (_view as IP1WizardPanelView).GlobalPolicySelectedEvent += new EventHandler(_view_GlobalPolicySelectedEvent);
            (_view as IP1WizardPanelView).DomainConfigUploadedEvent += new EventHandler(_view_DomainConfigUploadedEvent);
            (_view as IP1WizardPanelView).DomainPolicySelectedEvent += new EventHandler(_view_DomainPolicySelectedEvent);
            (_view as IP1WizardPanelView).SingleFirewallRouteUploadedEvent += new EventHandler(_view_SingleFirewallRouteUploadedEvent);
            (_view as IP1WizardPanelView).SingleFirewallMappedEvent += new EventHandler(_view_SingleFirewallMappedEvent);
        }

        /// <summary>
        /// Copies the three MDS-level paths into the job and sets OutputDir before the hierarchy
        /// parse, which reads them from the job on the worker thread. For example, an OutputDir of
        /// C:\out gives C:\out\Output\ followed by VendorModels.Provider1's string form and a
        /// trailing backslash.
        /// </summary>
        private void _view_MDSSourceUploadedEvent(object sender, EventArgs e)
        {
            (_converterManager.CurrentConvertJob as CheckpointConvertJob).CheckpointMDSFilePath = (_view as IP1WizardPanelView).MDSFilePath;
            (_converterManager.CurrentConvertJob as CheckpointConvertJob).CheckpointMDSObjFilePath = (_view as IP1WizardPanelView).MDSObjectFilePath;

            (_converterManager.CurrentConvertJob as CheckpointConvertJob).CheckpointGlobalPolicyAssignFile = (_view as IP1WizardPanelView).GlobalPolicyAssignFilePath;

            (_converterManager.CurrentConvertJob as CheckpointConvertJob).OutputDir = _view.OutputDir + @"\Output\" + VendorModels.Provider1 + @"\";

            // The parse runs off the UI thread; DoWork refreshes the MDS selection list only on
            // success.
            _mdsHierarchyParseCallWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Stores the chosen MDS name on the job. The domain hierarchy step later indexes j.MDS
        /// with this name, so this event must come before GlobalPolicySelectedEvent.
        /// </summary>
        private void _view_MDSSelectedEvent(object sender, EventArgs e)
        {
            (_converterManager.CurrentConvertJob as CheckpointConvertJob).SelectedMDS = (this._view as IP1WizardPanelView).SelectedMDS;
            // Parses the Global policy next, using the Global object and rulebase paths the view
            // holds when the worker runs.
            _globalPolicyParseCallWorker.RunWorkerAsync();
        }

        private void _view_GlobalPolicySelectedEvent(object sender, EventArgs e)
        {
            // No job state is set here; the worker lists the domains of the MDS that
            // MDSSelectedEvent stored.
            _domainHierarchyParseCallWorker.RunWorkerAsync();
        }

        private void _view_DomainConfigUploadedEvent(object sender, EventArgs e)
        {
            // Parses each domain file set the view reports; the results reach the convert step
            // through _cachedParseResult.
            _domainParseCallWorker.RunWorkerAsync();
        }

        private void _view_DomainPolicySelectedEvent(object sender, EventArgs e)
        {
            // Domain conversion starts for FMGR output and for every Provider-1 set. A SmartCenter
            // LORNELIO source converts through the firewall selection (filled by
            // UpdateViewForFirstPhase) and SingleFirewallMappedEvent instead.
            if (this._view.FTModel == GaldaviaModels.FMGR || this._view.VenderModel == VendorModels.Provider1)
            {
                // Converts Global (for Provider-1) and every domain with a selected package. Those
                // domains must be parsed first, because the worker indexes _cachedParseResult by
                // each name.
                _domainConvertCallWorker.RunWorkerAsync();
            }
        }

        private void _view_SingleFirewallRouteUploadedEvent(object sender, EventArgs e)
        {
            // Parses the route files listed in _selectedFirewall, so UpdateCurrentSelectedFirewall
            // must have been called before this event.
            _cpRoutePhaseCallWorker.RunWorkerAsync();
        }

        private void _view_SingleFirewallMappedEvent(object sender, EventArgs e)
        {
            // The options are copied into the job before the packages are set. The packages are
            // the view's selection for _currentDomain, which after a SmartCenter parse is the
            // domain that parsed successfully. A missing key throws KeyNotFoundException on the UI
            // thread.
            PrepareForSecondSession();

            (_converterManager.CurrentConvertJob as CheckpointConvertJob).ResolvedPolicyPackages = (_view as IP1WizardPanelView).GetDomainSelectedPolicyPackage()[_currentDomain];
            // The worker calls PrepareForSecondSession again when it starts, then converts the
            // selected firewalls.
            _secondPhaseCallWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Shows the UserState string passed to ReportProgress in the long-task panel's label; the
        /// other workers' ProgressChanged handlers do the same.
        /// </summary>
        protected override void _secondPhaseCallWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            (_view as P1WizardPanel).getLongTimeTaskPanel().getlabelX1().Text = e.UserState as string;
        }

        protected override void _secondPhaseCallWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            _view.IsInLongtimeWorkingStatus = true;

            this.PrepareForSecondSession();

            // OutputDirBase is the view's directory with the base class's sndOutputDir appended.
            _converterManager.CurrentConvertJob.OutputDirBase = _view.OutputDir + sndOutputDir;

            // Only the firewall names are passed on; the route file paths in the values were used
            // by the route phase.
            List<string> fwList = new List<string>();

            foreach (var item in _selectedFirewall)
            {
                fwList.Add(item.Key);
            }
            // The progress text names only the first firewall in the selection.
            _secondPhaseCallWorker.ReportProgress(0, "Converting Configuration: " + fwList[0]);

            // The whole firewall list goes to the job in one DoConvertForSecondPhase call.
            IConvertResult result = _converterManager.CurrentConvertJob.DoConvertForSecondPhase(fwList);

            e.Result = result;

            // Limited counts alongside Succeed as a result worth showing; any other status is left
            // only in e.Result for the completed handler.
            if (result.OperationStatus == ConvertOperationStatus.Succeed || result.OperationStatus == ConvertOperationStatus.Limited)
            {
                _view.ShowResultStatus();
            }
        }

        private void _mdsHierarchyParseCallWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            (_view as P1WizardPanel).getLongTimeTaskPanel().getlabelX1().Text = e.UserState as string;
        }

        private void _mdsHierarchyParseCallWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // RunWorkerCompleted runs on the thread that started the worker. e.Result is the
            // IConvertResult set in DoWork. If DoWork threw, e.Error holds the exception instead.
            if (e.Error != null)
            {
                _view.ShowErrorMessaage(e.Error.Message);
                _converterManager.CurrentLogger.Error("Parse Failed: " + e.Error.Message);
            }
            else if ((e.Result as IConvertResult).OperationStatus != ConvertOperationStatus.Succeed)
            {
                _view.ShowErrorMessaage((e.Result as IConvertResult).ErrorMessage);
                _converterManager.CurrentLogger.Error("Parse Failed: " + (e.Result as IConvertResult).ErrorMessage);
            }

            // Cleared on every path, error or not, so the panel leaves its busy state even after a
            // failed parse.
            _view.IsInLongtimeWorkingStatus = false;
            (_view as P1WizardPanel).getLongTimeTaskPanel().getlabelX1().Text = "";
        }

        private void _mdsHierarchyParseCallWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            _view.IsInLongtimeWorkingStatus = true;

            _mdsHierarchyParseCallWorker.ReportProgress(0, "Parsing MDS Hierarchy...");
            CheckpointConvertJob j = _converterManager.CurrentConvertJob as CheckpointConvertJob;

            // Parses the MDS files whose paths MDSSourceUploadedEvent put on the job. On success,
            // j.MDS maps each MDS name to a map whose keys are its domains, which the domain
            // hierarchy step reads.
            IConvertResult result = j.DoConvertFortCPMDSParsePhase();

            e.Result = result;

            // The selection list is refreshed only on success with a non-null map; a failed status
            // is shown by the completed handler.
            if (result.OperationStatus == ConvertOperationStatus.Succeed && j.MDS != null)
            {
                (_view as IP1WizardPanelView).UpdateMDSSelection(j.MDS.Keys);
            }
        }

        private void _globalPolicyParseCallWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            (_view as P1WizardPanel).getLongTimeTaskPanel().getlabelX1().Text = e.UserState as string;

        }

        /// <summary>
        /// This handler reports only an exception from DoWork; it does not inspect the result
        /// status.
        /// </summary>
        private void _globalPolicyParseCallWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            (_view as P1WizardPanel).getLongTimeTaskPanel().getlabelX1().Text = "";
            if (e.Error != null)
            {
                _converterManager.CurrentLogger.Error("Parse Failed: " + e.Error.Message);
                _view.ShowErrorMessaage(e.Error.Message);
            }
            _view.IsInLongtimeWorkingStatus = false;
        }

        private void _globalPolicyParseCallWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            _view.IsInLongtimeWorkingStatus = true;

            // Switching to Global also sets the key for the cache entry and the policy package
            // lookup below.
            _currentDomain = "Global";
            CheckpointConvertJob j = _converterManager.CurrentConvertJob as CheckpointConvertJob;

            // Target model, OS version and vendor series are copied from the view on every parse,
            // so a change made in the view between steps applies to the next parse.
            j.GaldaviaOutputModel = _view.FTModel;
            j.GaldaviaOSVer = _view.GaldaviaOSVer;
            j.VenderSeries = _view.VenderModel;
            j.CheckpointDefFilePath = (_view as IP1WizardPanelView).GlobalPolicyObjectFilePath;
            j.CheckpointPolicyFilePath = (_view as IP1WizardPanelView).GlobalPolicyRulebaseFilePath;

            this._globalPolicyParseCallWorker.ReportProgress(0, "Parsing Global Policy...");

            List<string> domainList = new List<string>();
            domainList.Add(_currentDomain);
            // DoConvertForFirstPhase receives a one-element list naming the domain to parse.
            IConvertResult result = j.DoConvertForFirstPhase(domainList);

            // The result is cached whatever its status, so a later conversion of Global uses
            // whatever this parse produced, replacing any earlier Global parse.
            if (_cachedParseResult.ContainsKey(_currentDomain))
            {
                _cachedParseResult[_currentDomain] = result;
            }
            else
            {
                _cachedParseResult.Add(_currentDomain, result);
            }

            if (result.OperationStatus == ConvertOperationStatus.Succeed)
            {
                // PolicyPackageInfo is indexed by the parsed domain's name; the Global selection
                // list is not updated when Global has no packages.
                List<CheckPointRuleSetInfo> ruleSetInfos = j.PolicyPackageInfo[_currentDomain];

                if (ruleSetInfos.Count > 0)
                {
                    (_view as IP1WizardPanelView).UpdateGolobalPolicySelection(ruleSetInfos);
                }
            }
        }

        private void _domainHierarchyParseCallWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            (_view as P1WizardPanel).getLongTimeTaskPanel().getlabelX1().Text = e.UserState as string;
        }

        /// <summary>
        /// Clears the label and busy state only; it inspects no result or error.
        /// </summary>
        private void _domainHierarchyParseCallWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            (_view as P1WizardPanel).getLongTimeTaskPanel().getlabelX1().Text = "";
            _view.IsInLongtimeWorkingStatus = false;
        }

        private void _domainHierarchyParseCallWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            _view.IsInLongtimeWorkingStatus = true;

            CheckpointConvertJob j = _converterManager.CurrentConvertJob as CheckpointConvertJob;
            // No parsing happens here: the domain names come from the map built by the MDS parse,
            // indexed by the MDS chosen in MDSSelectedEvent, and a name missing from it throws
            // KeyNotFoundException.
            _domainHierarchyParseCallWorker.ReportProgress(0, "Parsing Domain Hierarchy...");
            (_view as IP1WizardPanelView).UpdateDomainsInSelectedMDS(j.MDS[j.SelectedMDS].Keys);
        }

        private void _domainParseCallWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            (_view as P1WizardPanel).getLongTimeTaskPanel().getlabelX1().Text = e.UserState as string;
        }

        /// <summary>
        /// Only an exception from DoWork is shown. A domain whose parse returned a failed status is
        /// simply missing from the policy selection.
        /// </summary>
        private void _domainParseCallWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            (_view as P1WizardPanel).getLongTimeTaskPanel().getlabelX1().Text = "";
            if (e.Error != null)
            {
                _converterManager.CurrentLogger.Error("Parse Failed: " + e.Error.Message);
                _view.ShowErrorMessaage(e.Error.Message);
            }
            _view.IsInLongtimeWorkingStatus = false;
          
        }

        private void _domainParseCallWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            _view.IsInLongtimeWorkingStatus = true;
            
            CheckpointConvertJob j = _converterManager.CurrentConvertJob as CheckpointConvertJob;

            j.GaldaviaOutputModel = _view.FTModel;
            j.GaldaviaOSVer = _view.GaldaviaOSVer;
            j.VenderSeries = _view.VenderModel;

            // di maps each domain name to its file set. Entries with a null value are skipped, so
            // only domains the user supplied files for are parsed.
            Dictionary<string, DomainConfigFilePath> di = (_view as IP1WizardPanelView).DomainInsideMDSFilePaths;
            // dps collects, for each parsed Provider-1 domain, the policy packages offered for
            // selection.
            Dictionary<string, List<CheckPointRuleSetInfo>> dps = new Dictionary<string, List<CheckPointRuleSetInfo>>();

            // For SmartCenter the cache is emptied first, so it holds only what this run parses.
            if (_view.VenderModel == VendorModels.SmartCenter)
            {
                _cachedParseResult.Clear();
            }

            foreach (KeyValuePair<string, DomainConfigFilePath> dc in di)
            {
                if (dc.Value != null)
                {
                    _domainParseCallWorker.ReportProgress(0, "Parsing Domain " + dc.Key + "...");

                    // OutputDirBase is rebuilt for each domain: the view's directory, then
                    // sndOutputDir, a backslash, the vendor series name and a trailing backslash.
                    j.OutputDirBase = _view.OutputDir + sndOutputDir;

                    if (_view.VenderModel == VendorModels.SmartCenter)
                        j.OutputDirBase += @"\" + VendorModels.SmartCenter + @"\";
                    else
                        j.OutputDirBase += @"\" + VendorModels.Provider1 + @"\";

                    // All four paths come from the entry; a null or empty route path skips the
                    // Provider-1 route parse below.
                    j.CheckpointDefFilePath = dc.Value.ObjectFilePath;
                    j.CheckpointPolicyFilePath = dc.Value.RulebaseFilePath;
                    j.CheckpointUserFilePath = dc.Value.UserFilePath;
                    j.CheckpointRouteFilePath = dc.Value.RouteFilePath;

                    // _currentDomain follows the loop, so UpdateViewForFirstPhase and later steps
                    // see the last domain parsed.
                    _currentDomain = dc.Key;

                    List<string> domainList = new List<string>();
                    domainList.Add(_currentDomain);

                    IConvertResult result = j.DoConvertForFirstPhase(domainList);

                    // Cached under the domain name whatever the status, overwriting any earlier
                    // parse of that domain.
                    _cachedParseResult[dc.Key] = result;

                    if (result.OperationStatus == ConvertOperationStatus.Succeed)
                    {
                        // SmartCenter returns at the first domain that parses successfully. Later
                        // entries are not parsed, and the policy selection is filled through
                        // UpdateViewForFirstPhase rather than by the call after the loop.
                        if (_view.VenderModel == VendorModels.SmartCenter)
                        {
                            this.UpdateViewForFirstPhase();

                            return;
                        }
                        else
                        {
                            // Provider-1 domains without packages are left out of dps, so they
                            // cannot be chosen for conversion.
                            List<CheckPointRuleSetInfo> availPolicyPackages = j.PolicyPackageInfo[dc.Key];

                            if (availPolicyPackages.Count > 0)
                            {
                                dps.Add(dc.Key, availPolicyPackages);
                            }
                        }
                    }

                    // The route parse runs for any Provider-1 domain with a route path, even after
                    // a failed first-phase parse. The domain name serves as the firewall name for
                    // that parse.
                    if (_view.VenderModel == VendorModels.Provider1 && !String.IsNullOrEmpty(j.CheckpointRouteFilePath))
                    {
                        j.CurrentFirewall = dc.Key;

                        IConvertResult routeResult = j.DoConvertForCPRouteParsePhase();

                        // A failed route parse logs the error, opens route.pdf and shows the
                        // message, and the loop then continues with the next domain.
                        if (routeResult.OperationStatus != ConvertOperationStatus.Succeed)
                        {
                            _converterManager.CurrentLogger.Error("Parse Route File Failed: " + routeResult.ErrorMessage);
                            Process.Start("route.pdf");
                            _view.ShowErrorMessaage(routeResult.ErrorMessage);
                        }
                        else if(_cachedParseResult.ContainsKey(dc.Key))
                        {
                            // The route data is attached to the domain's cached parse result,
                            // which the convert step later restores onto the job.
                            _cachedParseResult[dc.Key].SetCachedRouteData(routeResult.CacheRouteData);
                        }
                        else
                        {
                            _cachedParseResult.Add(dc.Key, result);
                        }
                    }
                }
            }

            (_view as IP1WizardPanelView).UpdateDomainPolicyCollectionSelection(dps);
        }

        private void _domainConvertCallWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            (_view as P1WizardPanel).getLongTimeTaskPanel().getlabelX1().Text = e.UserState as string;
        }

        /// <summary>
        /// The job's output directory stays where the worker left it: on Global for Provider-1,
        /// else on the last converted domain. The report tabs read their pages there.
        /// </summary>
        private void _domainConvertCallWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            (_view as P1WizardPanel).getLongTimeTaskPanel().getlabelX1().Text = "";
            _view.IsInLongtimeWorkingStatus = false;
        }

        private void _domainConvertCallWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            _view.IsInLongtimeWorkingStatus = true;

            CheckpointConvertJob j = _converterManager.CurrentConvertJob as CheckpointConvertJob;
            // This OutputDir is replaced for each converted domain below; it remains only when dps
            // is empty and the vendor is not Provider-1.
            j.OutputDir = _view.OutputDir + sndOutputDir;

            // dps maps each domain to the package names selected for it, and its keys decide which
            // domains are converted.
            Dictionary<string, List<string>> dps = (_view as IP1WizardPanelView).GetDomainSelectedPolicyPackage();

            // Provider-1 converts Global first, with CurrentDomainCol holding Global followed by
            // every selected domain.
            if (_view.VenderModel == VendorModels.Provider1)
            {
                List<string> pkgs = (_view as IP1WizardPanelView).GetGlobalSelectedPolicyPackage();
                _domainConvertCallWorker.ReportProgress(0, "Converting Global Policy " + pkgs.ToString() + "...");

                _currentDomain = "Global";

                // SetCurrentDomain is called before the cached Global parse result is restored
                // onto the job.
                _converterManager.SetCurrentDomain(_currentDomain);

                // Global's parse result comes from the cache, so the Global parse step must have
                // run before this conversion.
                _converterManager.CurrentConvertJob.CurrentResult = _cachedParseResult[_currentDomain];
                // For example, an OutputDir of C:\out gives C:\out\Output\, then the Provider1
                // name, a backslash and Global.
                j.OutputDir = _view.OutputDir + @"\Output\" + VendorModels.Provider1 + @"\" + _currentDomain;
                j.CurrentDomainCol = dps.Keys.ToList();
                j.CurrentDomainCol.Insert(0, _currentDomain);
                // The options are copied into the job before the packages are set, here and for
                // every domain in the loop.
                this.PrepareForSecondSession();
                (_converterManager.CurrentConvertJob as CheckpointConvertJob).ResolvedPolicyPackages = pkgs;

                List<String> domainList = new List<string>(new string[]{_currentDomain});

                // DoConvertForSecondPhase is given a one-element list holding only Global.
                _converterManager.CurrentConvertJob.DoConvertForSecondPhase(domainList);
            }

            foreach (KeyValuePair<string, List<string>> pp in dps)
            {
                _domainConvertCallWorker.ReportProgress(0, "Converting Domain " + pp.Key + "...");

                _currentDomain = pp.Key;
                // Each domain's first-phase result is restored onto the job before its conversion;
                // a domain missing from the cache throws KeyNotFoundException.
                _converterManager.CurrentConvertJob.CurrentResult = _cachedParseResult[_currentDomain];

                _converterManager.SetCurrentDomain(_currentDomain);

                // Provider-1 output goes under Output, then the Provider1 name, then the domain;
                // other series write directly under Output and the domain.
                if (j.VenderSeries == VendorModels.Provider1)
                {
                    j.OutputDir = _view.OutputDir + @"\Output\" + VendorModels.Provider1 + @"\" + pp.Key;
                }
                else
                {
                    j.OutputDir = _view.OutputDir + @"\Output\" + pp.Key;
                }

                this.PrepareForSecondSession();
                (_converterManager.CurrentConvertJob as CheckpointConvertJob).ResolvedPolicyPackages = dps[_currentDomain];

                List<String> domainList = new List<string>(new string[]{_currentDomain});

                _converterManager.CurrentConvertJob.DoConvertForSecondPhase(domainList);
            }
 
            // CurrentResult is saved before the Global finish step and put back after it, so the
            // result shown is the one the domain loop left.
            IConvertResult result = j.CurrentResult;

            if (j.VenderSeries == VendorModels.Provider1)
            {
                // Once every domain has been converted, Provider-1 points the job back at the
                // Global output directory and runs FinishGlobalSecondPhase.
                _currentDomain = "Global";
                j.OutputDir = _view.OutputDir + @"\Output\" + VendorModels.Provider1 + @"\" + _currentDomain;
                j.FinishGlobalSecondPhase();
            }

            j.CurrentResult = result;

            // Results are shown unconditionally here, unlike the firewall path, which checks the
            // status first.
            _view.ShowResultStatus();
        }

        private void _cpRoutePhaseCallWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            (_view as P1WizardPanel).getLongTimeTaskPanel().getlabelX1().Text = e.UserState as string;
        }

        /// <summary>
        /// Clears the label and busy state only; route failures were already reported per firewall
        /// inside DoWork.
        /// </summary>
        private void _cpRoutePhaseCallWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            (_view as P1WizardPanel).getLongTimeTaskPanel().getlabelX1().Text = "";
            _view.IsInLongtimeWorkingStatus = false;
        }

        private void _cpRoutePhaseCallWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            _view.IsInLongtimeWorkingStatus = true;

            // Firewalls with a null or empty route path are skipped.
            foreach (var item in _selectedFirewall)
            {
                if (!String.IsNullOrEmpty(item.Value))
                {
                    _cpRoutePhaseCallWorker.ReportProgress(0, "Converting Route File " + item.Value + "...");
                    (_converterManager.CurrentConvertJob as CheckpointConvertJob).CurrentFirewall = item.Key;
                    (_converterManager.CurrentConvertJob as CheckpointConvertJob).CheckpointRouteFilePath = item.Value;
                    // CurrentFirewall and CheckpointRouteFilePath are set for each firewall before
                    // its parse, so after the loop they hold the last firewall that had a route
                    // file.
                    IConvertResult result = (_converterManager.CurrentConvertJob as CheckpointConvertJob).DoConvertForCPRouteParsePhase();

                    // e.Result keeps only the last parsed firewall's result; failures are reported
                    // per firewall inside the loop.
                    e.Result = result;

                    if ((e.Result as IConvertResult).OperationStatus != ConvertOperationStatus.Succeed)
                    {
                        _converterManager.CurrentLogger.Error("Parse Route File Failed: " + (e.Result as IConvertResult).ErrorMessage);
                        (_view as IP1WizardPanelView).RouteParseFailed((e.Result as IConvertResult).ErrorMessage);
                        // After logging and notifying the view, opens route.pdf and carries on
                        // with the next firewall.
                        Process.Start("route.pdf");
                    }
                    else if(_cachedParseResult.ContainsKey(item.Key))
                    {
                        // Route data joins the firewall's cached parse result, or the route result
                        // itself is cached when no parse result exists under that name.
                        _cachedParseResult[item.Key].SetCachedRouteData(result.CacheRouteData);
                    }
                    else
                    {
                        _cachedParseResult.Add(item.Key, result);
                    }
                }
            }
            // The route button and list are refreshed once, after every route file has been
            // processed, from the job's RouteList.
            UpdateViewForCPRouteParsePhase();
        }

        public override bool IsDemoMode
        {
            get
            {
                return _isDemoMode;
            }

            set
            {
                _isDemoMode = value;

                // Setting true fills the five MDS and Global paths with demo files under the
                // application start directory; setting false leaves the current paths unchanged.
                if (value)
                {
                    (_view as IP1WizardPanelView).MDSFilePath = Path.Combine(Application.StartupPath, "demo\\CPProvider-1\\mds\\opt\\CPmds-R76\\conf\\mdsdb\\mdss.c");
                    (_view as IP1WizardPanelView).MDSObjectFilePath = Path.Combine(Application.StartupPath, "demo\\CPProvider-1\\mds\\opt\\CPmds-R76\\conf\\mdsdb\\objects_5_0.C");
                    (_view as IP1WizardPanelView).GlobalPolicyObjectFilePath = Path.Combine(Application.StartupPath, "demo\\CPProvider-1\\mds\\opt\\CPmds-R76\\conf\\objects_5_0.C");
                    (_view as IP1WizardPanelView).GlobalPolicyRulebaseFilePath = Path.Combine(Application.StartupPath, "demo\\CPProvider-1\\mds\\opt\\CPmds-R76\\conf\\rulebases_5_0.fws");
                    (_view as IP1WizardPanelView).GlobalPolicyAssignFilePath = Path.Combine(Application.StartupPath, "demo\\CPProvider-1\\mds\\opt\\CPmds-R76\\conf\\mdsdb\\customers.C");
                }
            }
        }

        public DomainConfigFilePath GetDemoDomainSourceFile()
        {
            // Like the MDS demo files, these are resolved against the application start directory.
            DomainConfigFilePath p = new DomainConfigFilePath()
            {
                ObjectFilePath = Path.Combine(Application.StartupPath, "demo\\CPProvider-1\\mds\\opt\\CPmds-R76\\customers\\domain-1_Management_Server\\CPsuite-R76\\fw1\\conf\\objects_5_0.C"),
                RulebaseFilePath = Path.Combine(Application.StartupPath, "demo\\CPProvider-1\\mds\\opt\\CPmds-R76\\customers\\domain-1_Management_Server\\CPsuite-R76\\fw1\\conf\\rulebases_5_0.fws")
            };

            return p;
        }

        /// <summary>
        /// Stores the mapping for the route and second-phase workers and publishes its keys as the
        /// job's resolved firewalls.
        /// </summary>
        public void UpdateCurrentSelectedFirewall(Dictionary<string, string> fw)
        {
            _selectedFirewall = fw;
            (_converterManager.CurrentConvertJob as CheckpointConvertJob).ResolvedFirewalls = fw.Keys.ToList();

            foreach (var item in fw)
            {
                (_converterManager.CurrentConvertJob as CheckpointConvertJob).CurrentFirewall = item.Key;
                // CurrentFirewall becomes the first key in the dictionary's enumeration order; an
                // empty map leaves it unchanged.
                break;
            }
        }

        /// <summary>
        /// Runs the base preparation, then copies the panel's option values onto the job. Every
        /// conversion path in this class calls it before DoConvertForSecondPhase.
        /// </summary>
        protected override void PrepareForSecondSession()
        {
            base.PrepareForSecondSession();

            CheckpointConvertJob j = _converterManager.CurrentConvertJob as CheckpointConvertJob;
            P1WizardPanel p = _view as P1WizardPanel;

            j.DiscardUnreferencedObj = p.DiscardUnrefFwObj;
            j.CheckpointConvIntfComment = p.CheckpointConvIntfComment;
            j.CheckpointConvAddrComment = p.CheckpointConvAddrComment;
            j.CheckpointConvServComment = p.CheckpointConvServComment;
            j.CheckpointPolicyPkgNameAndRuleNum = p.CheckpointPolicyPkgNameAndRuleNum;
            j.CheckpointOrigFwRuleComment = p.CheckpointOrigFwRuleComment;
            j.CheckpointPolicyPkgNameAndRuleNumAndOrigFwRule = p.CheckpointPkgNameAndRuleNumAndOrigFwRule;
            j.CheckpointEnableIdentityMatch = p.CheckpointEnableIdentityMatch;
            j.EnableCentralNATMerge = p.CheckpointEnableCentralNAT;
            j.CheckpointConvRuleComment = p.CheckpointConvRules;
            // The day/month workaround is set to FOS whatever the panel's state.
            j.CheckpointDayMonthWrokaround = CheckpointWorkaroundDayMonth.FOS;
            j.CheckpointFOSYear = p.CheckpointFOSYear;
            j.AutoGenPolicyIntf = p.AutoGenPolicyIntf;
            j.CheckpointPolicyReviewMemo = p.CheckpointPolicyReviewMemo;
            j.EnableVDOM = p.EnableVDOM;
            j.CheckPointRuleNatMergeDepth = p.CheckPointRuleNatMergeDepth;
            j.CheckPointHideNatMergeDepth = p.CheckPointHideNatMergeDepth;
            j.CheckPointStaticNatMergeDepth = p.CheckPointStaticNatMergeDepth;
            j.UseTableSizeFor1200DAndAbove = p.UseTableSizeFor1200DAndAbove;
            j.CheckPointRouteBasedIPSec = p.CKPRouteBasedIPSec;
            // The VDOM mapping is read from the panel each time this runs, so edits made between
            // conversions apply.
            j.VDOMMapping = p.GetVdomMapping();

        }

        /// <summary>
        /// The route button is shown only when RouteList is non-null with at least one entry, and
        /// the route content is pushed only in that case.
        /// </summary>
        protected void UpdateViewForCPRouteParsePhase()
        {
            Dictionary<string, List<Route>> routes = _converterManager.CurrentConvertJob.RouteList;
            this._view.IsRouteButtonVisible = routes != null && routes.Count > 0;
            if (this._view.IsRouteButtonVisible)
            {
                this._view.UpdateRouteContent(routes);
            }
        }

        protected  override void UpdateViewForFirstPhase()
        {
            CheckpointConvertJob j = _converterManager.CurrentConvertJob as CheckpointConvertJob;
            Dictionary<string, List<CheckPointRuleSetInfo>> availPolicyPackages = new Dictionary<string, List<CheckPointRuleSetInfo>>();

            // Only _currentDomain's packages are offered; when it has none, the selection is
            // updated with an empty map.
            List<CheckPointRuleSetInfo> ruleSetInfos = j.PolicyPackageInfo[_currentDomain];

            if (ruleSetInfos.Count > 0)
            {
                availPolicyPackages.Add(_currentDomain, ruleSetInfos);
            }

            (_view as IP1WizardPanelView).UpdateDomainPolicyCollectionSelection(availPolicyPackages);

            // Firewall selection and the interface, VLAN/loopback and VPN buttons are updated only
            // for LORNELIO output. A button is enabled only when its list is non-null and non-empty.
            if (this.CurrentConverterJob.GaldaviaOutputModel == GaldaviaModels.LORNELIO)
            {
                (_view as IP1WizardPanelView).UpdateCheckpointFirewallSelection(j.Firewalls, _converterManager.CurrentConvertJob.CurrentFirewall);

                if (_converterManager.CurrentConvertJob.InterfaceMappingListDictionary != null && _converterManager.CurrentConvertJob.InterfaceMappingListDictionary.Count > 0)
                {
                    this._view.IsPhysicalInterfacebuttonAvailable = true;
                }
                else
                {
                    this._view.IsPhysicalInterfacebuttonAvailable = false;
                }

                if (_converterManager.CurrentConvertJob.VLanLoopbackListDictionary != null && _converterManager.CurrentConvertJob.VLanLoopbackListDictionary.Count > 0)
                {
                    this._view.IsVInterfaceButtonAvailable = true;
                }
                else
                {
                    this._view.IsVInterfaceButtonAvailable = false;
                }

                // The VPN content is pushed only when the VPN button is enabled.
                if (_converterManager.CurrentConvertJob.VPNList != null && _converterManager.CurrentConvertJob.VPNList.Count > 0)
                {
                    this._view.isVPNbuttonAvailable = true;
                    this._view.UpdateVpnContent(_converterManager.CurrentConvertJob.VPNList);
                }
                else
                {
                    this._view.isVPNbuttonAvailable = false;
                }
            }
        }

    }
}
