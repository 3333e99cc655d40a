/*
 * Drives a multi-step conversion wizard. StepsOf gives each vendor an ordered list of EditSteps,
 * NextStepAfter skips steps whose availability flags are off, and GoNext validates the current
 * panel before moving on. Every forward move pushes the step being left onto _history, and GoBack
 * pops it. After a successful parse, the history is reset so that Back leads to the start. Engine
 * phases finish later: the leaving step records the phase in _pending and calls the presenter, and
 * OnOperationDone reads the job's CurrentResult and picks the next step by that phase. The view
 * members reach the panels through OnUi.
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
    /// The conversion wizard page for every vendor but Check Point. It steps through the panels of
    /// EditSteps (options, source, VDOM/context or Lucent device and partition selection, interface
    /// mapping, VLAN/loopback, routes, VPN, result) and starts the presenter's engine phases:
    /// leaving the source runs the pre-parse (VSYS), leaving the selection runs the parse, and the
    /// last mapping step runs the conversion. LongTimeTaskPanel is shown while a phase runs. The
    /// presenters call the view from their worker threads, so the view marshals to the UI thread.
    /// </summary>
    public class MainWizardPanel : WizardPanelBase, IMainWizardPanelView
    {
        /// <summary>
        /// OnOperationDone switches on this value to decide what follows a phase. None means
        /// nothing is outstanding, so a completion that arrives with None matches no case and does
        /// nothing.
        /// </summary>
        private enum Operation { None, VSYS, Parse, RouteParse, Convert }

        private readonly Vendors _vendor;
        private readonly MainWizardPanelPresenter _presenter;
        private readonly ResultStatusPresenter _statusPresenter;
        private readonly List<EditSteps> _steps;
        /// <summary>
        /// GoForward pushes the step being left and GoBack pops it. ShowStep alone never records
        /// anything here.
        /// </summary>
        private readonly Stack<EditSteps> _history = new Stack<EditSteps>();
        private EditSteps _currentStep;
        private Operation _pending;
        /// <summary>
        /// Set once a source has been taken. A later LeaveSource then re-initialises the presenter
        /// so the new run starts on a fresh job.
        /// </summary>
        private bool _jobUsed;
        /// <summary>
        /// True only after a successful parse. It turns the Next button into "Convert" on the last
        /// available mapping step, and each LeaveSource clears it.
        /// </summary>
        private bool _parsed;
        /// <summary>
        /// Chooses which panel the Lucent Partition step shows: the device list before the device
        /// is parsed, the partition list after.
        /// </summary>
        private bool _lucentParsed;
        /// <summary>
        /// The demo setting last passed to the source panel and presenter. They are updated only
        /// when the start page's setting differs from it.
        /// </summary>
        private bool _demoApplied;
        private ConfigPath _sourceConfigFilePath;

        internal CiscoNewPanel pnlSource;
        internal VdomSelectionPanel pnlVdom;
        internal CheckPointFWSelection pnlLucentDevice;
        internal LucentPartitionPanel pnlLucentPartition;
        internal GaldaviaModePanel pnlGaldaviaMode;
        internal AdditionalRulePanel pnlRules;

        /// <summary>
        /// Raised when the parsed Cisco configuration has a route file to import.
        /// </summary>
        public event EventHandler RouteUploadedEvent;

        public MainWizardPanel(Vendors vendor)
        {
            _vendor = vendor;
            InitializeComponent();
            _steps = StepsOf(vendor);
            _presenter = CreatePresenter(vendor);
            // Called before any panel gets the presenter. LeaveSource calls it again when the
            // source is left a second time.
            _presenter.Initialize();
            pnlInterface.MainWzPresenter = _presenter;
            // pnlRules exists only for Vendors.Garleto, whose presenter CreatePresenter makes a
            // GaldaviaWizardPresenter, so this cast holds.
            if (pnlRules != null)
                pnlRules.Presenter = (GaldaviaWizardPresenter)_presenter;
            _statusPresenter = new ResultStatusPresenter(pnlStatus);
            ShowStep(EditSteps.Start);
        }

        /// <summary>
        /// The steps of a vendor in EditSteps order. A vendor with steps of its own (such as the
        /// Galdavia additional rules) gets them added here and handled in GoForward/GoNext.
        /// </summary>
        internal static List<EditSteps> StepsOf(Vendors vendor)
        {
            // For Vendors.Garleto, AdditionalRule replaces the VLAN, route and VPN steps.
            // EditSteps.Option is in neither list: it is reached only through the More button and
            // left through GoBack.
            if (vendor == Vendors.Garleto)
                return new List<EditSteps> { EditSteps.Start, EditSteps.Source, EditSteps.Partition, EditSteps.InterfaceMapping,
                    EditSteps.AdditionalRule, EditSteps.Status };
            return new List<EditSteps> { EditSteps.Start, EditSteps.Source, EditSteps.Partition, EditSteps.InterfaceMapping,
                EditSteps.VInterfaceMapping, EditSteps.Route, EditSteps.VPN, EditSteps.Status };
        }

        private MainWizardPanelPresenter CreatePresenter(Vendors vendor)
        {
            switch (vendor)
            {
                case Vendors.Cisco: return new CiscoWizardPresenter(this, vendor);
                case Vendors.Juniper: return new JuniperWizardPresenter(this, vendor);
                case Vendors.PAN: return new PANWizardPresenter(this, vendor);
                case Vendors.Sonicwall: return new SonicWallWizardPresenter(this, vendor);
                case Vendors.Lucent: return new LucentWizardPresenter(this, vendor);
                case Vendors.Garleto: return new GaldaviaWizardPresenter(this, vendor);
                // McAfee and TippingPoint: the shared VDOM flow that passes the vsys list to the view.
                default: return new McAfeeWizardPresenter(this, vendor);
            }
        }

        #region Steps
        private Control PanelOf(EditSteps step)
        {
            switch (step)
            {
                case EditSteps.Start: return pnlStart;
                case EditSteps.Option: return pnlFullOption;
                case EditSteps.Source: return pnlSource;
                case EditSteps.Partition:
                    // The step keeps the name Partition while its panel changes. Titles, history
                    // and NextStepAfter therefore work the same before and after the Lucent device
                    // parse.
                    if (_vendor == Vendors.Lucent)
                        return _lucentParsed ? (Control)pnlLucentPartition : pnlLucentDevice;
                    return pnlVdom;
                case EditSteps.InterfaceMapping: return pnlInterface;
                case EditSteps.VInterfaceMapping: return pnlVInterface;
                case EditSteps.Route: return pnlRoute;
                case EditSteps.VPN: return pnlVPN;
                case EditSteps.AdditionalRule: return pnlRules;
                // Status and any step not listed show the result panel.
                default: return pnlStatus;
            }
        }

        private static string TitleOf(EditSteps step)
        {
            switch (step)
            {
                case EditSteps.Start: return "Conversion Options";
                case EditSteps.Option: return "More Options";
                case EditSteps.Source: return "Source Configuration";
                case EditSteps.Partition: return "Selection";
                case EditSteps.InterfaceMapping: return "Interface Mapping";
                case EditSteps.VInterfaceMapping: return "VLAN and Loopback Interfaces";
                case EditSteps.Route: return "Static Routes";
                case EditSteps.VPN: return "IPsec VPN";
                case EditSteps.AdditionalRule: return "Additional Rules";
                default: return "Conversion Result";
            }
        }

        private void ShowStep(EditSteps step)
        {
            _currentStep = step;
            ShowPanel(PanelOf(step), TitleOf(step));
        }

        protected override void UpdateButtons()
        {
            // Back is off on Start, which has nothing before it, and on Status. It is also off
            // whenever the base class reports busy. Next stays visible everywhere except on the
            // result.
            btnBack.Enabled = !_isBusy && _currentStep != EditSteps.Start && _currentStep != EditSteps.Status;
            btnNext.Enabled = !_isBusy;
            btnNext.Visible = _currentStep != EditSteps.Status;
            // Example: Vendors.Cisco, parsed, with VPN available. On Route, NextStepAfter gives
            // VPN, so the text is "Next"; on VPN it gives Status, so it is "Convert". Option is
            // left out because its Next returns to Start.
            btnNext.Text = _parsed && _currentStep != EditSteps.Option && NextStepAfter(_currentStep) == EditSteps.Status ? "Convert" : "Next";
        }

        private bool IsStepAvailable(EditSteps step)
        {
            // Steps not listed here, including Partition and AdditionalRule, are always available.
            // The flags come from the base class, and OnOperationDone sets the route flag.
            switch (step)
            {
                case EditSteps.InterfaceMapping: return IsPhysicalInterfacebuttonAvailable;
                case EditSteps.VInterfaceMapping: return IsVInterfaceButtonAvailable;
                case EditSteps.Route: return IsRouteButtonVisible;
                case EditSteps.VPN: return isVPNbuttonAvailable;
                default: return true;
            }
        }

        private EditSteps NextStepAfter(EditSteps step)
        {
            // Scans forward from the step's place in the list. For Vendors.Garleto on
            // InterfaceMapping, this yields AdditionalRule. If no later step is available, the
            // result is Status, which starts the conversion.
            for (int i = _steps.IndexOf(step) + 1; i < _steps.Count; i++)
                if (IsStepAvailable(_steps[i]))
                    return _steps[i];
            return EditSteps.Status;
        }

        /// <summary>
        /// Fills a step's panel from the job before it is shown. Reaching the result starts the
        /// conversion instead; the presenter shows the result when it is done.
        /// </summary>
        private void GoForward(EditSteps step)
        {
            // Status is not shown here. The conversion timer is restarted, the phase is recorded,
            // and the presenter runs the conversion. ShowResultStatus later shows the page and
            // pushes the history.
            if (step == EditSteps.Status)
            {
                ConverterManager.Instance.ConversionTimerReset();
                ConverterManager.Instance.ConversionTimerStart();
                _pending = Operation.Convert;
                _presenter.SecondConvertOperation();
                return;
            }
            if (step == EditSteps.InterfaceMapping)
                _presenter.UpdateInterfaceContent();
            if (step == EditSteps.InterfaceMapping && _vendor == Vendors.Garleto)
            {
                // The target's own ports: from its configuration file, or asked from the device.
                var job = (GaldaviaGateConvertJob)ConverterManager.Instance.CurrentConvertJob;
                pnlInterface.SetLORNELIOPortNameList(IsAPIMode ? job.GetInterfaceListByAPI() : job.listTargetDevIntfName.ToArray());
            }
            if (step == EditSteps.VInterfaceMapping)
            {
                // The VLAN and loopback panel gets the physical mapping that was just confirmed,
                // before its own content is refreshed from the job.
                pnlVInterface.SetPhysicalInterfaceMapping(pnlInterface.GetInterfaceMappingResoveList());
                _presenter.UpdateVInterfaceContent();
            }
            // Only the step being left is recorded, so GoBack pops the steps in the reverse order
            // of the forward moves.
            _history.Push(_currentStep);
            ShowStep(step);
        }

        internal override void GoNext()
        {
            switch (_currentStep)
            {
                case EditSteps.Option:
                    // Next on the More page works as Back, so BackFromMore copies its choices to
                    // the start page.
                    GoBack();
                    return;
                case EditSteps.Start:
                    // The start page's options are applied before the source panel is set up for
                    // the chosen model and API mode.
                    pnlStart.Loader.SetValueOfOptions(pnlStart);
                    if (pnlGaldaviaMode != null)
                        pnlGaldaviaMode.Apply(this);
                    pnlSource.VenderModel = pnlStart.VendorModel;
                    pnlSource.SetSecondPanel(IsAPIMode);
                    // Demo mode is passed on only when it changed since the last time this step
                    // was left.
                    if (pnlStart.IsDemoMode != _demoApplied)
                    {
                        _demoApplied = pnlStart.IsDemoMode;
                        pnlSource.SetDemoMode(_demoApplied);
                        _presenter.IsDemoMode = _demoApplied;
                    }
                    GoForward(EditSteps.Source);
                    return;
                case EditSteps.Source:
                    LeaveSource();
                    return;
                case EditSteps.Partition:
                    LeaveSelection();
                    return;
                case EditSteps.InterfaceMapping:
                    // Each review step checks and saves its input on Next. An invalid step shows a
                    // warning and stays where it is.
                    if (!pnlInterface.CheckAndSaveInterfaceMappingInputs())
                    {
                        ShowErrorMessaage(Constants.MESSAGE_WARNING_MISSING_INTERFACE);
                        return;
                    }
                    break;
                case EditSteps.Route:
                    if (!pnlRoute.CheckInputs())
                    {
                        ShowErrorMessaage(Constants.MESSAGE_WARNING_MISSING_ROUTE);
                        return;
                    }
                    // The edited route list is handed to the presenter only once the inputs have
                    // passed the check.
                    _presenter.UpdateModifiedRouteList();
                    break;
                case EditSteps.VPN:
                    if (!pnlVPN.CheckInputs())
                    {
                        ShowErrorMessaage(Constants.MESSAGE_WARNING_MISSING_VPN);
                        return;
                    }
                    break;
                case EditSteps.AdditionalRule:
                    CollectAdditionalRuleResult rules = pnlRules.CollectRules();
                    // A negative resultID means the rules could not be collected. The panel's
                    // errMsg is shown and the step stays.
                    if (rules.resultID < 0)
                    {
                        ShowErrorMessaage(rules.errMsg);
                        return;
                    }
                    // The upgrade runs afresh on the mapped interfaces, then the rules change its output.
                    var galdavia = (GaldaviaWizardPresenter)_presenter;
                    galdavia.UpdateInterface();
                    galdavia.DoLORNELIOConversion();
                    galdavia.ApplyRuleSet(rules.ruleList);
                    break;
            }
            // Steps that break out of the switch move to the next available step. If that is
            // Status, GoForward starts the conversion.
            GoForward(NextStepAfter(_currentStep));
        }

        internal override void GoBack()
        {
            // Option was entered through ShowStep and is not on the history. Back from it
            // therefore goes straight to Start, after BackFromMore. With an empty history, Back
            // does nothing.
            if (_currentStep == EditSteps.Option)
            {
                pnlStart.Loader.BackFromMore(pnlFullOption);
                ShowStep(EditSteps.Start);
            }
            else if (_history.Count > 0)
            {
                ShowStep(_history.Pop());
            }
        }

        private void GoToMore()
        {
            pnlStart.Loader.GoToMore(pnlFullOption, pnlStart);
            ShowStep(EditSteps.Option);
        }

        /// <summary>
        /// Takes the source, then lists the Lucent devices or runs the pre-parse (VSYS). A second
        /// run from here starts on a new job.
        /// </summary>
        private void LeaveSource()
        {
            // An invalid source keeps the wizard on this step and changes no job state.
            if (!pnlSource.ValidateInput(IsAPIMode))
            {
                ShowErrorMessaage(Constants.MESSAGE_WARNING_INVALID_FILE);
                return;
            }
            ConfigPath source = pnlSource.ConfigFilePath;
            _sourceConfigFilePath = new ConfigPath { filePath = source.filePath, fileName = source.fileName };
            // A second pass through this step re-initialises the presenter and forgets the Lucent
            // parse, so no data from the earlier job remains.
            if (_jobUsed)
            {
                _presenter.Initialize();
                _lucentParsed = false;
            }
            _jobUsed = true;
            // Cleared so the button reads "Next" until the new parse succeeds.
            _parsed = false;

            if (_vendor == Vendors.Lucent)
            {
                var devices = new List<string>();
                // The Lucent device listing finishes inside this call, with no pending phase. On
                // failure it returns false and the wizard stays on the source.
                if (!(_presenter as LucentWizardPresenter).HierarchyParseForLucent(_sourceConfigFilePath.fileName, _sourceConfigFilePath.filePath, devices))
                {
                    ShowErrorMessaage(Constants.MESSAGE_WARNING_INVALID_FILE);
                    return;
                }
                // The first listed device is preselected before the selection step is shown.
                pnlLucentDevice.UpdateCheckpointFirewallSelection(devices, devices[0]);
                GoForward(EditSteps.Partition);
            }
            else if (_presenter is VdomWizardPresenter)
            {
                // The old list is emptied before the pre-parse, so entries from a previous source
                // cannot be selected. OnOperationDone continues through the VSYS case.
                pnlVdom.UpdateVdomList(new List<string>());
                _pending = Operation.VSYS;
                (_presenter as VdomWizardPresenter).GetVSYSOperation();
            }
            else
            {
                // In API mode the device's login is checked, and the job keeps it for the backup.
                if (_vendor == Vendors.Garleto && IsAPIMode && !pnlSource.ValidateAPIInput())
                    return;
                // Other vendors parse right away. The selection step is then reached only for
                // Vendors.Garleto with more than one VDOM.
                _pending = Operation.Parse;
                _presenter.FirstConvertOperation();
            }
        }

        /// <summary>
        /// Keeps the chosen VDOMs and parses them; for Lucent, parses the chosen device and then
        /// checks the partition choice.
        /// </summary>
        private void LeaveSelection()
        {
            // The Lucent Partition step is left twice: first with a device chosen, which starts
            // the parse, then with partitions chosen, which moves on.
            if (_vendor == Vendors.Lucent)
            {
                if (!_lucentParsed)
                {
                    if (!pnlLucentDevice.HasSelectedFirewall())
                    {
                        ShowErrorMessaage(Constants.MESSAGE_ERROR_NO_FW);
                        return;
                    }
                    // OnOperationDone turns _lucentParsed on and swaps in the partition panel once
                    // this parse succeeds.
                    _pending = Operation.Parse;
                    _presenter.FirstConvertOperation();
                    return;
                }
                if (!pnlLucentPartition.CheckSelectedPartition())
                {
                    ShowErrorMessaage(Constants.MESSAGE_ERROR_LUCENT_PARTITION);
                    return;
                }
                // Only the interfaces of the chosen partitions are mapped and reviewed.
                pnlInterface.selectedVdom = pnlVInterface.selectedVdom = pnlLucentPartition.GetSelectedPartitionName();
                GoForward(NextStepAfter(EditSteps.Partition));
                return;
            }
            // At least one VDOM must be ticked before leaving.
            if (pnlVdom.SelectedVdoms.Count == 0)
            {
                ShowErrorMessaage(Constants.MESSAGE_WARNING_MISSING_SELECTION);
                return;
            }
            // The target-OS upgrade parses first, so the chosen VDOMs only narrow the parsed job.
            if (_vendor == Vendors.Garleto)
            {
                (_presenter as GaldaviaWizardPresenter).UpdateCurrentSelectedVDOM(pnlVdom.SelectedVdoms);
                GoForward(NextStepAfter(EditSteps.Partition));
                return;
            }
            (_presenter as VdomWizardPresenter).UpdateCurrentSelectedVDOM(pnlVdom.SelectedVdoms);
            // All other vendors parse only the VDOMs chosen here. OnOperationDone then moves past
            // the selection.
            _pending = Operation.Parse;
            _presenter.FirstConvertOperation();
        }

        /// <summary>
        /// Runs on the UI thread after an engine phase has ended; a failed phase leaves the wizard
        /// where it is, since the presenter has shown the error.
        /// </summary>
        protected override void OnOperationDone()
        {
            // _pending is cleared before the switch, so a phase started inside it, such as the
            // parse after VSYS, can record itself again.
            Operation op = _pending;
            _pending = Operation.None;
            IConvertResult result = ConverterManager.Instance.CurrentConvertJob.CurrentResult;
            // A missing result counts as a failure, the same as a failed status.
            bool ok = result != null && result.OperationStatus == ConvertOperationStatus.Succeed;
            switch (op)
            {
                case Operation.VSYS:
                    if (!ok)
                        return;
                    // If the pre-parse found virtual systems, the selection step opens. If it
                    // found none, the selection is skipped and the parse runs at once, with
                    // GetVDOMList giving "root".
                    if (pnlVdom.Count > 0)
                    {
                        GoForward(EditSteps.Partition);
                        return;
                    }
                    // Parse is recorded even for the two vendors whose presenters start the parse
                    // themselves, so their completion lands in the Parse case.
                    _pending = Operation.Parse;
                    // These two presenters start the parse themselves when there is nothing to select.
                    if (_vendor != Vendors.Cisco && _vendor != Vendors.Sonicwall)
                        _presenter.FirstConvertOperation();
                    break;
                case Operation.Parse:
                    if (!ok)
                        return;
                    _parsed = true;
                    // Going back from here restarts at the source, on a new job.
                    _history.Clear();
                    _history.Push(EditSteps.Start);
                    // After the first Lucent parse, Source is pushed on top of Start, so Back from
                    // the partition list returns to the source.
                    if (_vendor == Vendors.Lucent && !_lucentParsed)
                    {
                        _lucentParsed = true;
                        _history.Push(EditSteps.Source);
                        // Shown first: the partition panel fills itself only once it has a handle.
                        ShowStep(EditSteps.Partition);
                        // Needs the partition panel already shown, which is why ShowStep runs
                        // before this call.
                        _presenter.UpdateLucentPartitionPolicyContent();
                        return;
                    }
                    // For Vendors.Garleto, the parse comes before the selection. If there is more
                    // than one VDOM, the selection step opens now, and LeaveSelection only narrows
                    // the job.
                    if (_vendor == Vendors.Garleto && pnlVdom.Count > 1)
                    {
                        GoForward(EditSteps.Partition);
                        return;
                    }
                    // CiscoRouteFilePath is trimmed, so a path of spaces counts as none. With a
                    // route file, the event's handler takes over, and the next completion goes to
                    // the RouteParse case.
                    if (_vendor == Vendors.Cisco && !string.IsNullOrEmpty(CiscoRouteFilePath))
                    {
                        _pending = Operation.RouteParse;
                        if (RouteUploadedEvent != null)
                            RouteUploadedEvent(this, EventArgs.Empty);
                        return;
                    }
                    ContinueAfterParse();
                    break;
                case Operation.RouteParse:
                    // The Route step is offered only when routes were read. With an empty or null
                    // RouteList, IsRouteButtonVisible is false and NextStepAfter skips Route.
                    _presenter.UpdateRouteContent();
                    var routes = ConverterManager.Instance.CurrentConvertJob.RouteList;
                    IsRouteButtonVisible = routes != null && routes.Count > 0;
                    ContinueAfterParse();
                    break;
            }
        }

        private void ContinueAfterParse()
        {
            // The search starts after Partition, so this skips the selection step whether or not
            // it was shown.
            EditSteps next = NextStepAfter(EditSteps.Partition);
            // Setting Source as the current step makes GoForward push Source onto the history. If
            // next is Status, nothing is pushed and the conversion starts.
            if (next != EditSteps.Status)
                _currentStep = EditSteps.Source;
            GoForward(next);
        }

        internal EditSteps CurrentStep
        {
            get { return _currentStep; }
        }
        #endregion

        #region IMainWizardPanelView
        public void UpdateVDomContent(List<string> VList)
        {
            OnUi(() => pnlVdom.UpdateVdomList(VList ?? new List<string>()));
        }

        /// <summary>
        /// Groups the parsed zone rule set assignments by partition for LucentPartitionPanel.
        /// </summary>
        public void UpdateLucentPartitionPolicyContent(Dictionary<string, List<LucentPolicyAssignment>> rowList)
        {
            var partitions = new List<LucentPartition>();
            if (rowList != null)
            {
                // All assignment lists are flattened and grouped by partition name, with a null
                // name becoming the empty string. Partitions keep the order of their first
                // appearance. Example: assignments in partitions A, B, A give partition A with two
                // zone rule sets and B with one.
                foreach (LucentPolicyAssignment assign in rowList.Values.SelectMany(x => x))
                {
                    string name = assign.Partition ?? "";
                    LucentPartition partition = partitions.Find(p => p.Name == name);
                    if (partition == null)
                    {
                        partition = new LucentPartition { Name = name };
                        partitions.Add(partition);
                    }
                    partition.AddZoneRuleSet(new LucentZoneRuleSet
                    {
                        Index = assign.Index,
                        Name = assign.ZoneRuleSet,
                        PhysicalIntf = assign.PhysicalIntf,
                        ZoneVLANID = assign.ZoneVLANID,
                        HostBehindZone = assign.ZoneIPHost,
                        RuleCount = assign.RuleCount
                    });
                }
            }
            OnUi(() => pnlLucentPartition.SetPartitionCollection(partitions));
        }

        public Dictionary<string, string> GetVdomMapping()
        {
            // Returns a new empty mapping on every call.
            return new Dictionary<string, string>();
        }

        /// <summary>
        /// The physical interfaces, then the reviewed VLAN and loopback interfaces of each VDOM.
        /// </summary>
        public Dictionary<string, List<InterfaceResolve>> GetInterfaceList()
        {
            return OnUi(() =>
            {
                Dictionary<string, List<InterfaceResolve>> list = pnlInterface.GetInterfaceList();
                // Each VDOM's VLAN and loopback interfaces are added after its physical ones. A
                // VDOM that appears only in the virtual list gets a new entry.
                foreach (var vdom in pnlVInterface.GetInterfaceMappingResoveList())
                {
                    if (!list.ContainsKey(vdom.Key))
                        list.Add(vdom.Key, new List<InterfaceResolve>());
                    list[vdom.Key].AddRange(vdom.Value);
                }
                return list;
            });
        }

        /// <summary>
        /// The ticked zone rule sets of each selected partition, keyed by partition name.
        /// </summary>
        public Dictionary<string, List<LucentPolicyResolve>> GetLucentPartitionPolicy()
        {
            var result = new Dictionary<string, List<LucentPolicyResolve>>();
            if (_vendor != Vendors.Lucent)
                return result;
            // Every zone rule set of each selected partition becomes one LucentPolicyResolve. A
            // repeated partition name overwrites the earlier entry.
            foreach (LucentPartition partition in OnUi(() => pnlLucentPartition.GetSelectedPartition()))
            {
                result[partition.Name] = partition.ZoneRuleSet.Select(set => new LucentPolicyResolve
                {
                    Index = set.Index,
                    Partition = partition.Name,
                    ZoneRuleSet = set.Name
                }).ToList();
            }
            return result;
        }

        /// <summary>
        /// Called by the presenter once the conversion has succeeded.
        /// </summary>
        public void ShowResultStatus()
        {
            OnUi(() =>
            {
                // The result panel is prepared before it is shown. The step left is pushed so the
                // history stays in order, although Back is disabled on Status.
                _statusPresenter.PrepareForResultStatus();
                _history.Push(_currentStep);
                ShowStep(EditSteps.Status);
            });
        }

        /// <summary>
        /// No page sets it: the job keeps what its options file says.
        /// </summary>
        public bool EnableCentralNATMerge { get { return (ConverterManager.Instance.CurrentConvertJob as ConvertJob).EnableCentralNATMerge; } }
        public bool EnableLucentHostBehindZone { get { return pnlStart.EnableLucentHostBehindZone; } }
        public bool EnableCiscoPolicyReviewMemo { get { return pnlStart.EnableCiscoPolicyReviewMemo; } }
        public bool EnableJuniperPolicyReviewMemo { get { return pnlStart.EnableJuniperPolicyReviewMemo; } }
        public bool EnableLucentZoneRuleSetMerge { get { return pnlStart.EnableLucentZoneRuleSetMerge; } }
        public bool EnableLucentAdministrativeZone { get { return pnlStart.EnableLucentAdministrativeZone; } }
        /// <summary>
        /// More than one selected virtual system converts into VDOMs.
        /// </summary>
        public bool EnableVDOM { get { return OnUi(() => pnlVdom.SelectedVdoms.Count > 1); } }
        public bool CiscoASAAfter83 { get { return OnUi(() => pnlFullOption.rbAfter83.Checked); } }

        public ConfigPath SourceConfigFilePath
        {
            get { return _sourceConfigFilePath; }
            set
            {
                _sourceConfigFilePath = value;
                OnUi(() => pnlSource.ConfigFilePath = value);
            }
        }

        public bool CheckpointConvIntfComment { get; set; }
        public bool CheckpointConvAddrComment { get; set; }
        public bool CheckpointConvServComment { get; set; }
        #endregion

        #region Members the vendor presenters use
        /// <summary>
        /// The virtual systems to parse and convert: the ticked ones, "root" when the source has
        /// none, or the chosen Lucent device. A new list each call, since presenters insert into it.
        /// </summary>
        public List<string> GetVDOMList()
        {
            // Lucent returns the selected device. When the pre-parse found no virtual systems, the
            // single name "root" is returned.
            return OnUi(() =>
            {
                if (_vendor == Vendors.Lucent)
                    return pnlLucentDevice.GetSelectedFirewall();
                if (pnlVdom.Count == 0)
                    return new List<string> { "root" };
                return pnlVdom.SelectedVdoms;
            });
        }

        public List<string> GetSelectedPartitionNames()
        {
            return OnUi(() => pnlLucentPartition.GetSelectedPartitionName());
        }

        public string CiscoRouteFilePath { get { return OnUi(() => pnlSource.CiscoRouteFile.Trim()); } }
        public bool CiscoRouteBasedIPSec { get { return OnUi(() => pnlFullOption.RouteBasedIPSec); } }
        /// <summary>
        /// Each property reads the combo of one NAT kind. These names must match the arrays in
        /// ConversionFullOptionPanel, or GetDepth throws.
        /// </summary>
        public NATMergeDepth CiscoNatExemptionMergeDepth { get { return Depth("NAT Exemption"); } }
        public NATMergeDepth CiscoDynamicNatMergeDepth { get { return Depth("Dynamic NAT"); } }
        public NATMergeDepth CiscoDynamicACLNatMergeDepth { get { return Depth("Dynamic ACL NAT"); } }
        public NATMergeDepth CiscoStaticNatMergeDepth { get { return Depth("Static NAT"); } }
        public NATMergeDepth CiscoStaticACLNatMergeDepth { get { return Depth("Static ACL NAT"); } }
        public NATMergeDepth CiscoASATwiceDynamicNATMergeDepth { get { return Depth("Twice Dynamic NAT"); } }
        public NATMergeDepth CiscoASAObjDynamicNATMergeDepth { get { return Depth("Object Dynamic NAT"); } }
        public NATMergeDepth CiscoASATwiceStaticNATMergeDepth { get { return Depth("Twice Static NAT"); } }
        public NATMergeDepth CiscoASAObjStaticNATMergeDepth { get { return Depth("Object Static NAT"); } }
        public NATMergeDepth CiscoIOSDynamicNATMergeDepth { get { return Depth("IOS Dynamic NAT"); } }
        public NATMergeDepth CiscoIOSStaticNATMergeDepth { get { return Depth("IOS Static NAT"); } }
        public bool JuniperRouteBasedIPSec { get { return OnUi(() => pnlFullOption.RouteBasedIPSec); } }
        public NATMergeDepth JuniperSourceNATMergeDepth { get { return Depth("Source NAT"); } }
        public NATMergeDepth JuniperDestinationNATMergeDepth { get { return Depth("Destination NAT"); } }
        public NATMergeDepth JuniperStaticNATMergeDepth { get { return Depth("Static"); } }

        /// <summary>
        /// Every depth read goes through OnUi, so presenters can call these properties from any
        /// thread.
        /// </summary>
        private NATMergeDepth Depth(string name)
        {
            return OnUi(() => pnlFullOption.GetDepth(name));
        }

        public string FennorenTargetConfigFilePath
        {
            get { return OnUi(() => pnlSource.FtntTargetConfigFile); }
            set { OnUi(() => pnlSource.FtntTargetConfigFile = value); }
        }
        public bool Do43To50Conversion { get; set; }
        public bool Do4350To52Conversion { get; set; }
        public bool Do435052To54Conversion { get; set; }
        public bool LORNELIOSplitVdoms { get { return pnlStart.LORNELIOSplitVdoms; } }
        public bool LORNELIORestorableConfig { get { return pnlStart.LORNELIORestorableConfig; } }
        public bool IsAPIMode { get; set; }
        #endregion

        /// <summary>
        /// Creates every panel before the constructor builds the step list and presenter. The
        /// Lucent panels, pnlGaldaviaMode and pnlRules are created only for their vendors and stay
        /// null otherwise. That is why the code checks pnlRules and pnlGaldaviaMode for null.
        /// </summary>
        private void InitializeComponent()
        {
            pnlStart = new StartOptionPanel(_vendor);
            pnlStart.btnMore.Click += (s, e) => GoToMore();
            pnlFullOption = new ConversionFullOptionPanel(_vendor);
            pnlSource = new CiscoNewPanel(_vendor);
            pnlVdom = new VdomSelectionPanel("Select the virtual systems to convert");
            if (_vendor == Vendors.Lucent)
            {
                pnlLucentDevice = new CheckPointFWSelection(_vendor);
                pnlLucentPartition = new LucentPartitionPanel();
            }
            pnlInterface = new InterfaceMappingPanel();
            pnlVInterface = new VInterfaceMappingPanel();
            pnlRoute = new RoutePanel();
            pnlVPN = new VPNPanel();
            pnlStatus = new ResultStatusPanel(SlidePanels.MainWizard);
            if (_vendor == Vendors.Garleto)
            {
                pnlGaldaviaMode = new GaldaviaModePanel { Dock = DockStyle.Bottom };
                pnlStart.Controls.Add(pnlGaldaviaMode);
                pnlRules = new AdditionalRulePanel();
            }
            AddFrame();
            Name = "MainWizardPanel";
            Size = new Size(800, 520);
        }
    }
}
