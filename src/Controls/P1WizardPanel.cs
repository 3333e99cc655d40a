/*
 * Drives the wizard from _currentStep. GoNext validates the visible panel and then either moves
 * forward directly or raises a view event and records the pending Operation. OnOperationDone
 * decides what to show once that worker has ended. Worker callbacks such as UpdateMDSSelection
 * fill a panel and set _filledStep, which OnOperationDone turns into the step shown next. _history
 * holds the steps Back returns to and is reset to just Start after every parse that fills a step,
 * while conversions end through ShowResultStatus.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DalneTec.Model;
using DalneTec.Presenter;
using DalneTec.Utils;
using DalneTec.View;

namespace DalneTec.Controls
{
    /// <summary>
    /// The Check Point conversion wizard page. It steps through the panels of P1EditSteps and
    /// raises the IP1WizardPanelView events that start the presenter's workers: SmartCenter goes
    /// options, domain source, policy packages, firewall (with an optional route file), mapping
    /// steps, result; Provider-1 goes options, MDS files, MDS, global policy, domain sources,
    /// domain policies, result. The presenter calls the view from its worker threads, so the view
    /// marshals to the UI thread, and the step a worker fills is shown once the worker has ended.
    /// </summary>
    public class P1WizardPanel : WizardPanelBase, IP1WizardPanelView
    {
        /// <summary>
        /// Records which worker a raised event started. OnOperationDone reads it once and resets it
        /// to None, so a later completion with nothing pending does nothing.
        /// </summary>
        private enum Operation { None, MDSParse, GlobalParse, DomainHierarchy, DomainParse, RouteParse, Convert }

        /// <summary>
        /// Wizard order that NextMappingStepAfter scans forward from a given step. The scan only
        /// picks entries whose enum value is above FirewallSelection.
        /// </summary>
        private static readonly P1EditSteps[] Steps =
        {
            P1EditSteps.Start, P1EditSteps.MDSSource, P1EditSteps.MDSSelection, P1EditSteps.GlobalPolicySelection,
            P1EditSteps.DomainSource, P1EditSteps.DomainPolicySelection, P1EditSteps.FirewallSelection,
            P1EditSteps.InterfaceMapping, P1EditSteps.VInterfaceMapping, P1EditSteps.Route, P1EditSteps.VPN, P1EditSteps.Status
        };

        private readonly P1WizardPanelPresenter _presenter;
        private readonly ResultStatusPresenter _statusPresenter;
        /// <summary>
        /// Holds the steps Back returns to, most recent on top. GoForward and ShowResultStatus push
        /// the step being left, and OnOperationDone resets it to just Start.
        /// </summary>
        private readonly Stack<P1EditSteps> _history = new Stack<P1EditSteps>();
        private P1EditSteps _currentStep;
        /// <summary>
        /// Holds the step a worker callback filled during the current operation, or null. Start
        /// clears it before raising an event, and OnOperationDone takes it.
        /// </summary>
        private P1EditSteps? _filledStep;
        private Operation _pending;
        /// <summary>
        /// True while the full options panel stands in for the Start step; PanelOf, TitleOf and
        /// UpdateButtons all branch on it.
        /// </summary>
        private bool _inMore;
        /// <summary>
        /// Set by the first LeaveStart, so every later pass through the options calls the
        /// presenter's Initialize again.
        /// </summary>
        private bool _jobUsed;
        /// <summary>
        /// Set by RouteParseFailed during a RouteParse, so that OnOperationDone keeps the wizard on
        /// the firewall step.
        /// </summary>
        private bool _routeFailed;

        internal P1MDSSourcePanel pnlMDSSource;
        internal P1MDSSelectionPanel pnlMDSSelection;
        internal P1GlobalPolicySelection pnlGlobalPolicy;
        internal P1DomainSourcePanel pnlDomainSource;
        internal P1DomainPolicySelection pnlDomainPolicy;
        internal CheckPointFWSelection pnlFirewall;

        public event EventHandler MDSSourceUploadedEvent;
        public event EventHandler GlobalPolicySelectedEvent;
        public event EventHandler MDSSelectedEvent;
        public event EventHandler DomainConfigUploadedEvent;
        public event EventHandler DomainPolicySelectedEvent;
        public event EventHandler SingleFirewallRouteUploadedEvent;
        public event EventHandler SingleFirewallMappedEvent;

        public P1WizardPanel()
        {
            InitializeComponent();
            // The panels must exist before the presenter is built, because pnlInterface receives
            // the presenter right after and pnlStatus feeds the status presenter.
            _presenter = new P1WizardPanelPresenter(this);
            _presenter.Initialize();
            pnlInterface.MainWzPresenter = _presenter;
            _statusPresenter = new ResultStatusPresenter(pnlStatus);
            ShowStep(P1EditSteps.Start);
        }

        #region Steps
        private Control PanelOf(P1EditSteps step)
        {
            switch (step)
            {
                // The Start step has two panels: the full option panel while More is open, and the
                // basic start panel otherwise.
                case P1EditSteps.Start: return _inMore ? (Control)pnlFullOption : pnlStart;
                case P1EditSteps.MDSSource: return pnlMDSSource;
                case P1EditSteps.MDSSelection: return pnlMDSSelection;
                case P1EditSteps.GlobalPolicySelection: return pnlGlobalPolicy;
                case P1EditSteps.DomainSource: return pnlDomainSource;
                case P1EditSteps.DomainPolicySelection: return pnlDomainPolicy;
                case P1EditSteps.FirewallSelection: return pnlFirewall;
                case P1EditSteps.InterfaceMapping: return pnlInterface;
                case P1EditSteps.VInterfaceMapping: return pnlVInterface;
                case P1EditSteps.Route: return pnlRoute;
                case P1EditSteps.VPN: return pnlVPN;
                // Any step not listed, Status included, maps to the result panel.
                default: return pnlStatus;
            }
        }

        private string TitleOf(P1EditSteps step)
        {
            switch (step)
            {
                case P1EditSteps.Start: return _inMore ? "More Options" : "Conversion Options";
                case P1EditSteps.MDSSource: return "MDS and Global Policy Files";
                case P1EditSteps.MDSSelection: return "MDS Selection";
                case P1EditSteps.GlobalPolicySelection: return "Global Policy Selection";
                case P1EditSteps.DomainSource: return "Source Configuration";
                case P1EditSteps.DomainPolicySelection: return "Policy Package Selection";
                case P1EditSteps.FirewallSelection: return "Firewall Selection";
                case P1EditSteps.InterfaceMapping: return "Interface Mapping";
                case P1EditSteps.VInterfaceMapping: return "VLAN and Loopback Interfaces";
                case P1EditSteps.Route: return "Static Routes";
                case P1EditSteps.VPN: return "IPsec VPN";
                default: return "Conversion Result";
            }
        }

        private void ShowStep(P1EditSteps step)
        {
            // The step is recorded here, so later GoNext and UpdateButtons calls act on the step
            // now shown.
            _currentStep = step;
            ShowPanel(PanelOf(step), TitleOf(step));
        }

        protected override void UpdateButtons()
        {
            // Back is disabled while busy. It is also disabled on Start and Status, unless the
            // More panel is open, where Back returns to the basic options. Next is hidden only on
            // Status.
            btnBack.Enabled = !_isBusy && (_inMore || (_currentStep != P1EditSteps.Start && _currentStep != P1EditSteps.Status));
            btnNext.Enabled = !_isBusy;
            btnNext.Visible = _currentStep != P1EditSteps.Status;
        }

        /// <summary>
        /// Only the four mapping steps can be skipped, each by its own flag; every other step
        /// counts as available.
        /// </summary>
        private bool IsStepAvailable(P1EditSteps step)
        {
            switch (step)
            {
                case P1EditSteps.InterfaceMapping: return IsPhysicalInterfacebuttonAvailable;
                case P1EditSteps.VInterfaceMapping: return IsVInterfaceButtonAvailable;
                case P1EditSteps.Route: return IsRouteButtonVisible;
                case P1EditSteps.VPN: return isVPNbuttonAvailable;
                default: return true;
            }
        }

        /// <summary>
        /// The next mapping step with content after a step of the firewall path; Status at the end.
        /// </summary>
        private P1EditSteps NextMappingStepAfter(P1EditSteps step)
        {
            // Array.IndexOf gives -1 for a step not in Steps, so the scan would then start at the
            // first entry. Example: from FirewallSelection, with
            // IsPhysicalInterfacebuttonAvailable false and IsVInterfaceButtonAvailable true,
            // InterfaceMapping is skipped and VInterfaceMapping is returned. If none of the four
            // flags is set, Status is returned.
            for (int i = Array.IndexOf(Steps, step) + 1; i < Steps.Length; i++)
                if (Steps[i] > P1EditSteps.FirewallSelection && IsStepAvailable(Steps[i]))
                    return Steps[i];
            return P1EditSteps.Status;
        }

        /// <summary>
        /// Fills a mapping step from the job before it is shown. Reaching the result starts the
        /// conversion of the selected firewalls instead; the presenter shows the result.
        /// </summary>
        private void GoForward(P1EditSteps step)
        {
            // Status is never pushed or shown here; ShowResultStatus does both once the presenter
            // reports that the conversion has ended.
            if (step == P1EditSteps.Status)
            {
                StartConversion(SingleFirewallMappedEvent);
                return;
            }
            // The presenter reloads the interface content every time this step is reached going
            // forward, just before the panel is shown.
            if (step == P1EditSteps.InterfaceMapping)
                _presenter.UpdateInterfaceContent();
            if (step == P1EditSteps.VInterfaceMapping)
            {
                // The VLAN step receives the physical mapping resolved on the previous panel
                // before its own content is loaded, so this order matters.
                pnlVInterface.SetPhysicalInterfaceMapping(pnlInterface.GetInterfaceMappingResoveList());
                _presenter.UpdateVInterfaceContent();
            }
            _history.Push(_currentStep);
            ShowStep(step);
        }

        private void StartConversion(EventHandler handler)
        {
            // The conversion timer is reset and restarted, so it times only this run.
            ConverterManager.Instance.ConversionTimerReset();
            ConverterManager.Instance.ConversionTimerStart();
            _pending = Operation.Convert;
            Raise(handler);
        }

        private void Start(Operation op, EventHandler handler)
        {
            _pending = op;
            // Clearing these keeps a filled step or a route failure left over from an earlier
            // operation from steering OnOperationDone for this one.
            _filledStep = null;
            _routeFailed = false;
            Raise(handler);
        }

        private void Raise(EventHandler handler)
        {
            // With no subscriber, nothing is raised.
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        internal override void GoNext()
        {
            // Steps that start a worker, or that leave the firewall path, return inside the
            // switch. Steps that break, and steps not listed such as VInterfaceMapping, move on to
            // the next available mapping step.
            switch (_currentStep)
            {
                case P1EditSteps.Start:
                    // In More mode, Next confirms the full options and returns to the basic panel,
                    // the same as Back.
                    if (_inMore)
                    {
                        GoBack();
                        return;
                    }
                    LeaveStart();
                    return;
                case P1EditSteps.MDSSource:
                    if (!pnlMDSSource.ValidateInput())
                    {
                        ShowErrorMessaage(Constants.MESSAGE_WARNING_INVALID_FILE);
                        return;
                    }
                    Start(Operation.MDSParse, MDSSourceUploadedEvent);
                    return;
                case P1EditSteps.MDSSelection:
                    // With no MDS chosen, Next does nothing.
                    if (string.IsNullOrEmpty(SelectedMDS))
                        return;
                    Start(Operation.GlobalParse, MDSSelectedEvent);
                    return;
                case P1EditSteps.GlobalPolicySelection:
                    Start(Operation.DomainHierarchy, GlobalPolicySelectedEvent);
                    return;
                case P1EditSteps.DomainSource:
                    // An invalid domain source stops here without a message from this method.
                    if (!pnlDomainSource.ValidateInput())
                        return;
                    Start(Operation.DomainParse, DomainConfigUploadedEvent);
                    return;
                case P1EditSteps.DomainPolicySelection:
                    // FMGR output and Provider-1 convert whole domains; a SmartCenter LORNELIO
                    // conversion goes on to the firewall.
                    if (FTModel == GaldaviaModels.FMGR || VenderModel == VendorModels.Provider1)
                        StartConversion(DomainPolicySelectedEvent);
                    else
                        GoForward(P1EditSteps.FirewallSelection);
                    return;
                case P1EditSteps.FirewallSelection:
                    if (!pnlFirewall.HasSelectedFirewall())
                    {
                        ShowErrorMessaage(Constants.MESSAGE_ERROR_NO_FW);
                        return;
                    }
                    // The presenter gets the selected firewall map, and its keys become the VDOM
                    // list that both interface panels work on.
                    _presenter.UpdateCurrentSelectedFirewall(pnlFirewall.SelectedFirewallRoutePath);
                    pnlInterface.selectedVdom = pnlFirewall.SelectedFirewallRoutePath.Keys.ToList();
                    pnlVInterface.selectedVdom = pnlInterface.selectedVdom;
                    // With a route file, moving on waits for the RouteParse worker. Without one,
                    // the route step is switched off before the next step is chosen, so
                    // NextMappingStepAfter skips it.
                    if (pnlFirewall.HasUploadRouteFile())
                    {
                        Start(Operation.RouteParse, SingleFirewallRouteUploadedEvent);
                        return;
                    }
                    IsRouteButtonVisible = false;
                    break;
                case P1EditSteps.InterfaceMapping:
                    if (!pnlInterface.CheckAndSaveInterfaceMappingInputs())
                    {
                        ShowErrorMessaage(Constants.MESSAGE_WARNING_MISSING_INTERFACE);
                        return;
                    }
                    break;
                case P1EditSteps.Route:
                    if (!pnlRoute.CheckInputs())
                    {
                        ShowErrorMessaage(Constants.MESSAGE_WARNING_MISSING_ROUTE);
                        return;
                    }
                    // Route edits are passed to the presenter only after the inputs pass the
                    // check.
                    _presenter.UpdateModifiedRouteList();
                    break;
                case P1EditSteps.VPN:
                    if (!pnlVPN.CheckInputs())
                    {
                        ShowErrorMessaage(Constants.MESSAGE_WARNING_MISSING_VPN);
                        return;
                    }
                    break;
            }
            GoForward(NextMappingStepAfter(_currentStep));
        }

        /// <summary>
        /// Takes the options and demo mode, then goes to the MDS files (Provider-1) or to the
        /// SmartCenter source. A second run from here starts on a new job.
        /// </summary>
        private void LeaveStart()
        {
            // The option values are taken from the start panel before the presenter is
            // re-initialised or the next step is chosen.
            pnlStart.Loader.SetValueOfOptions(pnlStart);
            // The first pass uses what the constructor's Initialize set up; every later pass calls
            // Initialize again.
            if (_jobUsed)
                _presenter.Initialize();
            _jobUsed = true;

            bool demo = pnlStart.IsDemoMode;
            _presenter.IsDemoMode = demo;
            // VendorModels.SmartCenter skips the MDS steps and goes straight to the domain source,
            // which receives the presenter's demo file in demo mode and null otherwise. Any other
            // vendor model goes through the MDS files first.
            if (VenderModel == VendorModels.SmartCenter)
            {
                pnlDomainSource.SetDemoMode(demo, demo ? _presenter.GetDemoDomainSourceFile() : null);
                GoForward(P1EditSteps.DomainSource);
            }
            else
            {
                pnlDomainSource.bIsDemoMode = demo;
                pnlMDSSource.SetDemoMode(demo);
                GoForward(P1EditSteps.MDSSource);
            }
        }

        internal override void GoBack()
        {
            // Closing More restores the basic panel from the full one and shows Start again,
            // leaving the history untouched.
            if (_inMore)
            {
                pnlStart.Loader.BackFromMore(pnlFullOption);
                _inMore = false;
                ShowStep(P1EditSteps.Start);
            }
            else if (_history.Count > 0)
            {
                // An empty history leaves the wizard where it is.
                ShowStep(_history.Pop());
            }
        }

        private void GoToMore()
        {
            // More pushes nothing onto _history; it only swaps the panel shown for the Start step.
            pnlStart.Loader.GoToMore(pnlFullOption, pnlStart);
            _inMore = true;
            ShowStep(P1EditSteps.Start);
        }

        /// <summary>
        /// Runs on the UI thread after a worker has ended. The step the worker filled is shown;
        /// a worker that filled none leaves the wizard where it is. Going back from a parsed step
        /// restarts at the options, on a new job, since the job keeps each domain's parse.
        /// </summary>
        protected override void OnOperationDone()
        {
            // The pending operation and the filled step are taken and cleared first, so whichever
            // branch follows, the next completion starts clean.
            Operation op = _pending;
            _pending = Operation.None;
            P1EditSteps? filled = _filledStep;
            _filledStep = null;
            // A route parse that succeeded advances to the first available mapping step after the
            // firewall step. A failed one leaves the firewall step showing.
            if (op == Operation.RouteParse)
            {
                if (!_routeFailed)
                    GoForward(NextMappingStepAfter(P1EditSteps.FirewallSelection));
                return;
            }
            // Convert is finished by ShowResultStatus instead, and None means no worker was
            // pending.
            if (op == Operation.None || op == Operation.Convert)
                return;
            // Resetting the history to just Start makes Back from a filled step go to the options.
            // For example, after DomainParse fills DomainPolicySelection, Back lands on Start
            // rather than on the domain source.
            if (filled.HasValue)
            {
                _history.Clear();
                _history.Push(P1EditSteps.Start);
                ShowStep(filled.Value);
                return;
            }
            // When no step was filled, the job's current result error is shown, except after
            // MDSParse or when there is no result, and the wizard stays on the step that raised
            // the event.
            IConvertResult result = ConverterManager.Instance.CurrentConvertJob.CurrentResult;
            if (op != Operation.MDSParse && result != null && result.OperationStatus != ConvertOperationStatus.Succeed)
                ShowErrorMessaage(result.ErrorMessage);
        }

        internal P1EditSteps CurrentStep
        {
            get { return _currentStep; }
        }
        #endregion

        #region IP1WizardPanelView
        public string MDSFilePath
        {
            // Each accessor goes through OnUi because the presenter reads and writes these values
            // from its worker threads.
            get { return OnUi(() => pnlMDSSource.MDSFilePath); }
            set { OnUi(() => pnlMDSSource.MDSFilePath = value); }
        }
        public string MDSObjectFilePath
        {
            get { return OnUi(() => pnlMDSSource.MDSObjectFilePath); }
            set { OnUi(() => pnlMDSSource.MDSObjectFilePath = value); }
        }
        public string GlobalPolicyObjectFilePath
        {
            get { return OnUi(() => pnlMDSSource.GlobalPolicyObjectFilePath); }
            set { OnUi(() => pnlMDSSource.GlobalPolicyObjectFilePath = value); }
        }
        public string GlobalPolicyRulebaseFilePath
        {
            get { return OnUi(() => pnlMDSSource.GlobalPolicyRulebaseFilePath); }
            set { OnUi(() => pnlMDSSource.GlobalPolicyRulebaseFilePath = value); }
        }
        public string GlobalPolicyAssignFilePath
        {
            get { return OnUi(() => pnlMDSSource.GlobalPolicyAssignFilePath); }
            set { OnUi(() => pnlMDSSource.GlobalPolicyAssignFilePath = value); }
        }
        public string SelectedMDS
        {
            get { return OnUi(() => pnlMDSSelection.SelectedMDS); }
        }
        public Dictionary<string, DomainConfigFilePath> DomainInsideMDSFilePaths
        {
            get { return OnUi(() => pnlDomainSource.DomainInsideMDSFilePaths); }
        }

        public void UpdateMDSSelection(IEnumerable<string> mdsNames)
        {
            OnUi(() =>
            {
                pnlMDSSelection.UpdateMDSSelection(mdsNames);
                // Each fill callback marks its step inside the UI-thread delegate, so _filledStep
                // is set on the same thread that reads it in OnOperationDone.
                _filledStep = P1EditSteps.MDSSelection;
            });
        }

        public void UpdateGolobalPolicySelection(IEnumerable<CheckPointRuleSetInfo> gpCollections)
        {
            OnUi(() =>
            {
                pnlGlobalPolicy.UpdateCheckpointFirewallSelection(gpCollections);
                _filledStep = P1EditSteps.GlobalPolicySelection;
            });
        }

        public void UpdateDomainsInSelectedMDS(IEnumerable<string> domainNames)
        {
            OnUi(() =>
            {
                pnlDomainSource.UpdateP1DomainInSelectedMDS(domainNames.ToList(), VendorModels.Provider1);
                _filledStep = P1EditSteps.DomainSource;
            });
        }

        /// <summary>
        /// An empty collection (no domain parsed) fills no step.
        /// </summary>
        public void UpdateDomainPolicyCollectionSelection(Dictionary<string, List<CheckPointRuleSetInfo>> domainPolicyCollections)
        {
            OnUi(() =>
            {
                pnlDomainPolicy.UpdateDomainPolicyCollectionSelection(domainPolicyCollections);
                // With no domain, OnOperationDone finds no filled step and shows the job's error,
                // if there is one, instead of moving on.
                if (domainPolicyCollections.Count > 0)
                    _filledStep = P1EditSteps.DomainPolicySelection;
            });
        }

        public void UpdateCheckpointFirewallSelection(IEnumerable<string> rowList, string selected)
        {
            // Fills the firewall list without marking a step, so this call alone does not move the
            // wizard.
            OnUi(() => pnlFirewall.UpdateCheckpointFirewallSelection(rowList, selected));
        }

        /// <summary>
        /// The wizard stays on the firewall step, so another route file can be chosen.
        /// </summary>
        public void RouteParseFailed(string message)
        {
            // OnOperationDone reads this flag for the RouteParse operation, and Start clears it
            // for the next operation.
            _routeFailed = true;
            ShowErrorMessaage(message);
        }

        public List<string> GetGlobalSelectedPolicyPackage()
        {
            return OnUi(() => pnlGlobalPolicy.GetSelectedPolicyCollections());
        }

        public Dictionary<string, List<string>> GetDomainSelectedPolicyPackage()
        {
            return OnUi(() => pnlDomainPolicy.GetDomainSelectedPolicyPackage());
        }

        public void UpdateVDomContent(List<string> VList)
        {
        }

        public void UpdateLucentPartitionPolicyContent(Dictionary<string, List<LucentPolicyAssignment>> rowList)
        {
        }

        public Dictionary<string, string> GetVdomMapping()
        {
            return OnUi(() => pnlFirewall.VDOMMapping);
        }

        public Dictionary<string, List<InterfaceResolve>> GetInterfaceList()
        {
            return OnUi(() => pnlInterface.GetInterfaceList());
        }

        public Dictionary<string, List<LucentPolicyResolve>> GetLucentPartitionPolicy()
        {
            return new Dictionary<string, List<LucentPolicyResolve>>();
        }

        /// <summary>
        /// Called by the presenter once a conversion has ended.
        /// </summary>
        public void ShowResultStatus()
        {
            OnUi(() =>
            {
                // The result panel is prepared before it is shown, and the step being left is
                // pushed, although UpdateButtons keeps Back disabled on Status.
                _statusPresenter.PrepareForResultStatus();
                _history.Push(_currentStep);
                ShowStep(P1EditSteps.Status);
            });
        }

        /// <summary>
        /// Central NAT merge follows the job's EnableCentralNATMerge option; the other vendors'
        /// switches below are always false here.
        /// </summary>
        public bool EnableCentralNATMerge { get { return CheckpointEnableCentralNAT; } }
        public bool EnableLucentHostBehindZone { get { return false; } }
        public bool EnableCiscoPolicyReviewMemo { get { return false; } }
        public bool EnableJuniperPolicyReviewMemo { get { return false; } }
        public bool EnableLucentZoneRuleSetMerge { get { return false; } }
        public bool EnableLucentAdministrativeZone { get { return false; } }
        /// <summary>
        /// Converting into a non-root VDOM, as chosen on the firewall step.
        /// </summary>
        public bool EnableVDOM { get { return OnUi(() => pnlFirewall.IsMapToVDOM); } }
        public bool CiscoASAAfter83 { get { return false; } }

        public ConfigPath SourceConfigFilePath { get; set; }

        public bool CheckpointConvIntfComment
        {
            // These three pass straight through to the current job, so a value set here is held by
            // the job rather than by this page.
            get { return Job.CheckpointConvIntfComment; }
            set { Job.CheckpointConvIntfComment = value; }
        }
        public bool CheckpointConvAddrComment
        {
            get { return Job.CheckpointConvAddrComment; }
            set { Job.CheckpointConvAddrComment = value; }
        }
        public bool CheckpointConvServComment
        {
            get { return Job.CheckpointConvServComment; }
            set { Job.CheckpointConvServComment = value; }
        }
        #endregion

        #region Members the Check Point presenter uses
        /// <summary>
        /// The Check Point options no page sets keep what the job read from CheckpointOptions.txt.
        /// </summary>
        private CheckpointConvertJob Job
        {
            // Read on every access rather than stored, so the members below follow whatever job
            // ConverterManager holds now. The as cast gives null for any other job type.
            get { return ConverterManager.Instance.CurrentConvertJob as CheckpointConvertJob; }
        }
        public bool CheckpointPolicyPkgNameAndRuleNum { get { return Job.CheckpointPolicyPkgNameAndRuleNum; } }
        public bool CheckpointOrigFwRuleComment { get { return Job.CheckpointOrigFwRuleComment; } }
        public bool CheckpointPkgNameAndRuleNumAndOrigFwRule { get { return Job.CheckpointPolicyPkgNameAndRuleNumAndOrigFwRule; } }
        public bool CheckpointEnableIdentityMatch { get { return Job.CheckpointEnableIdentityMatch; } }
        public bool CheckpointEnableCentralNAT { get { return Job.EnableCentralNATMerge; } }
        public bool CheckpointPolicyReviewMemo { get { return Job.CheckpointPolicyReviewMemo; } }
        public NATMergeDepth CheckPointRuleNatMergeDepth { get { return Job.CheckPointRuleNatMergeDepth; } }
        public NATMergeDepth CheckPointHideNatMergeDepth { get { return Job.CheckPointHideNatMergeDepth; } }
        public NATMergeDepth CheckPointStaticNatMergeDepth { get { return Job.CheckPointStaticNatMergeDepth; } }
        public bool CKPRouteBasedIPSec { get { return Job.CheckPointRouteBasedIPSec; } }
        #endregion

        private void InitializeComponent()
        {
            pnlStart = new StartOptionPanel(Vendors.Checkpoint);
            pnlStart.btnMore.Click += (s, e) => GoToMore();
            pnlFullOption = new ConversionFullOptionPanel(Vendors.Checkpoint);
            pnlMDSSource = new P1MDSSourcePanel();
            pnlMDSSelection = new P1MDSSelectionPanel();
            pnlGlobalPolicy = new P1GlobalPolicySelection();
            pnlDomainSource = new P1DomainSourcePanel();
            pnlDomainPolicy = new P1DomainPolicySelection();
            pnlFirewall = new CheckPointFWSelection(Vendors.Checkpoint);
            pnlInterface = new InterfaceMappingPanel();
            pnlVInterface = new VInterfaceMappingPanel();
            pnlRoute = new RoutePanel();
            pnlVPN = new VPNPanel();
            pnlStatus = new ResultStatusPanel(SlidePanels.CPWizard);
            AddFrame();
            Name = "P1WizardPanel";
            Size = new Size(800, 520);
        }
    }
}
