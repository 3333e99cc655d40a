/*
 * Runs a two-phase conversion of a firewall configuration file for a wizard view, with each phase
 * on its own background worker. Initialize must run first, because it creates the job that both
 * operations write settings onto. FirstConvertOperation copies the view's settings onto that job
 * and starts the parse worker. On success the parse worker enables the view's mapping buttons from
 * the parsed lists. SecondConvertOperation starts a worker that copies the user's resolved
 * mappings and options onto the job, then converts over the view's VDOM list. Both workers set the
 * view's long-running flag when they start, clear it when they finish, and write progress text to
 * the task panel label.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Configuration;
using System.Windows.Forms;

using DalneTec.Model;
using DalneTec.View;
using DalneTec.Utils;
using DalneTec.Controls;

namespace DalneTec.Presenter  {
  public class MainWizardPanelPresenter {
    #region Attributes
    /// <summary>
    /// Appended to the view's output folder to form the job's OutputDir; for example, "C:\conv"
    /// becomes "C:\conv\Output".
    /// </summary>
    protected const string sndOutputDir = "\\Output";
    protected IMainWizardPanelView _view;

    protected BackgroundWorker _firstPhaseCallWorker;
    protected BackgroundWorker _secondPhaseCallWorker;

    protected bool _isDemoMode;
    protected Dictionary<string, IConvertResult> _cachedParseResult;
    #endregion

    #region Properties
    public Vendors CurrentVender { get; set; }
    public IConvertJob CurrentConverterJob { get; set; }

    /// <summary>
    /// Setting the value to true picks a bundled sample file under "demo" in the startup folder,
    /// chosen by vendor and, for Cisco, Juniper and McAfee, by the view's model. It then pushes
    /// that file to the view as the source. Setting it to false only stores the flag. The vendor
    /// and the view's model must already be set when this runs.
    /// </summary>
    public virtual bool IsDemoMode {
      get { return _isDemoMode; }
      set {
        _isDemoMode = value;   
        if (value) {
          // The fileName chosen here later names the output subfolder in the first phase, for
          // example "Output\cisco-ios".
          ConfigPath path = new ConfigPath();          
          switch (CurrentVender) {
            case Vendors.Cisco:
              if (_view.VenderModel == VendorModels.IOS) {
                path.filePath = Path.Combine(Application.StartupPath, "demo\\cisco-ios.txt");
                path.fileName = "cisco-ios";
              } else if (_view.VenderModel == VendorModels.PIX) {
                path.filePath = Path.Combine(Application.StartupPath, "demo\\cisco-pix.txt");
                path.fileName = "cisco-pix";
              } else if (_view.VenderModel == VendorModels.ASA) {
                path.filePath = Path.Combine(Application.StartupPath, "demo\\cisco-asa.txt");
                path.fileName = "cisco-asa";
              } else if (_view.VenderModel == VendorModels.FWSM) {
                path.filePath = Path.Combine(Application.StartupPath, "demo\\cisco-fwsm.txt");
                path.fileName = "cisco-fwsm";
              } else if (_view.VenderModel == VendorModels.NEXUS) {
                path.filePath = Path.Combine(Application.StartupPath, "demo\\cisco-nexus.txt");
                path.fileName = "cisco-nexus";
              } else if (_view.VenderModel == VendorModels.IOSXR) {
                path.filePath = Path.Combine(Application.StartupPath, "demo\\cisco-iosxr.txt");
                path.fileName = "cisco-iosxr";
              }
              break;
            case Vendors.Juniper:
              if (_view.VenderModel == VendorModels.ScreenOS) {
                path.filePath = Path.Combine(Application.StartupPath, "demo\\juniper-screenos.txt");
                path.fileName = "juniper-screenos";
              } else if (_view.VenderModel == VendorModels.JunOS) {
                path.filePath = Path.Combine(Application.StartupPath, "demo\\juniper-junos.txt");
                path.fileName = "juniper-junos";
              } else if (_view.VenderModel == VendorModels.JunosMX) {
                path.filePath = Path.Combine(Application.StartupPath, "demo\\juniper-junos-mx.txt");
                path.fileName = "juniper-junos-mx";
              }
              break;
            case Vendors.Lucent:
              path.filePath = Path.Combine(Application.StartupPath, "demo\\Lucent");
              path.fileName = "Lucent";
              break;
            case Vendors.Sonicwall:
              path.filePath = Path.Combine(Application.StartupPath, "demo\\sonicwall.exp");
              path.fileName = "sonicwall";
              break;
            case Vendors.PAN:
              path.filePath = Path.Combine(Application.StartupPath, "demo\\PAN\\pan.xml");
              path.fileName = "pan";
              break;
            case Vendors.Garleto:
              path.filePath = Path.Combine(Application.StartupPath, "demo\\Garleto\\FG140T3G_VDOM");
              path.fileName = "Garleto";

              ((MainWizardPanel)_view).FennorenTargetConfigFilePath = Path.Combine(Application.StartupPath, "demo\\Garleto\\FG140T3G_TARGET");
              break;
            case Vendors.McAfee:
              if (_view.VenderModel == VendorModels.Sidewinder) {
                path.filePath = Path.Combine(Application.StartupPath, "demo\\mcafee-sidewinder.txt");
                path.fileName = "mcafee-sidewinder";
              } else if (_view.VenderModel == VendorModels.SidewinderV8) {
                path.filePath = Path.Combine(Application.StartupPath, "demo\\mcafee-sidewinder_v8.txt");
                path.fileName = "mcafee-sidewinder_v8";
              } else if (_view.VenderModel == VendorModels.StoneSoft) {
                path.filePath = Path.Combine(Application.StartupPath, "demo\\mcafee-stonesoft.xml");
                path.fileName = "mcafee-stonesoft";
              }
              break;
            case Vendors.TippingPoint:
              path.filePath = Path.Combine(Application.StartupPath, "demo\\tippingpoint.txt");
              path.fileName = "tippingpoint";
              break;
          }
          // The path is assigned even when no branch matched, so an unlisted vendor or model
          // leaves the new ConfigPath's default fields in place.
          _view.SourceConfigFilePath = path;
        }
      }
    }
    
    /// <summary>
    /// A Limited status counts as success here, the same as Succeed; a missing job or result gives
    /// false.
    /// </summary>
    public bool CurrentResultSucceed {
      get {
        return (CurrentConverterJob != null && CurrentConverterJob.CurrentResult != null
          && (CurrentConverterJob.CurrentResult.OperationStatus == ConvertOperationStatus.Succeed
          || CurrentConverterJob.CurrentResult.OperationStatus == ConvertOperationStatus.Limited));
      }
    }
    #endregion

    #region Constructors
    /// <summary>
    /// Does not create the conversion job; Initialize does that. WorkerReportsProgress must be
    /// true, or the ReportProgress calls in DoWork throw InvalidOperationException.
    /// </summary>
    public MainWizardPanelPresenter(IMainWizardPanelView view, Vendors vender) {
      _view = view;
      CurrentVender = vender;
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

      _cachedParseResult = new Dictionary<string, IConvertResult>();
    }
    /// <summary>
    /// Uses a null view and the Cisco vendor.
    /// </summary>
    public MainWizardPanelPresenter() : this(null, Vendors.Cisco) {}
    #endregion

    /// <summary>
    /// Asks the ConverterManager singleton for a new job for the current vendor and copies the
    /// view's output model onto it. It then loads the output folder and the Checkpoint options from
    /// appSettings. int.Parse and bool.Parse throw if a key is missing or holds text that is not a
    /// number or a boolean.
    /// </summary>
    public void Initialize() {
      CurrentConverterJob = ConverterManager.Instance.MakeANewConversionJob(CurrentVender);
      CurrentConverterJob.GaldaviaOutputModel = _view.FTModel;

      _view.OutputDir = ConfigurationManager.AppSettings["OutputDir"];
      _view.CheckpointFOSYear = int.Parse(ConfigurationManager.AppSettings["CPConvertDayInMonthValue"]);
      _view.CheckpointConvNetworkObj = bool.Parse(ConfigurationManager.AppSettings["CPConvertCommForNO"]);
      _view.CheckpointConvServices = bool.Parse(ConfigurationManager.AppSettings["CPConvertCommForSrv"]);
      _view.CheckpointConvRules = bool.Parse(ConfigurationManager.AppSettings["CPConvertCommForRule"]);
    }

    #region 2nd Phase Async Methods
    /// <summary>
    /// BackgroundWorker raises this through the context captured by RunWorkerAsync, so when started
    /// from the UI thread the label is updated there. A UserState that is not a string sets the
    /// text to null.
    /// </summary>
    protected virtual void _secondPhaseCallWorker_ProgressChanged(object sender, ProgressChangedEventArgs e) {
      (((MainWizardPanel)_view).getLongTimeTaskPanel().getlabelX1()).Text = e.UserState as string;
    }
    /// <summary>
    /// An exception thrown in DoWork arrives here as e.Error. A Limited status shows an info
    /// message and any other non-Succeed status shows an error. Succeed shows nothing here, because
    /// DoWork already called ShowResultStatus. If DoWork returned early, e.Result is null, the type
    /// test fails and no message appears. The busy flag is cleared on every path.
    /// </summary>
    protected void _secondPhaseCallWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
      if (e.Error != null) {
        _view.ShowErrorMessaage(e.Error.Message);
      }
      else if (e.Result is IConvertResult && (e.Result as IConvertResult).OperationStatus != ConvertOperationStatus.Succeed) {
        if ((e.Result as IConvertResult).OperationStatus == ConvertOperationStatus.Limited) {
          _view.ShowInfoMessaage((e.Result as IConvertResult).ErrorMessage);
        }
        else {
          _view.ShowErrorMessaage((e.Result as IConvertResult).ErrorMessage);
        }
      }
              
      _view.IsInLongtimeWorkingStatus = false;
    }
    /// <summary>
    /// Runs on the worker thread. PrepareForSecondSession runs first, so the job converts with the
    /// mappings and options the user set after the first phase.
    /// </summary>
    protected virtual void _secondPhaseCallWorker_DoWork(object sender, DoWorkEventArgs e) {
      _view.IsInLongtimeWorkingStatus = true;

      PrepareForSecondSession();

      string task = _view.SourceConfigFilePath.filePath;
      _secondPhaseCallWorker.ReportProgress(0, "Converting Configuration: " + task);

      // If the view is not a MainWizardPanel, the as-cast gives null and GetVDOMList throws; the
      // worker passes that exception to the completed handler as e.Error.
      List<String> VDOMList = (this._view as DalneTec.Controls.MainWizardPanel).GetVDOMList();
      if (VDOMList.Count == 0) {
        // With no VDOMs, e.Result stays null and nothing is converted.
        return;
      }
      if (VDOMList.Count > 1) { // Multi-VDOM
        // With several VDOMs, a global entry goes first; for example, ["root","dmz"] becomes
        // ["#Global","root","dmz"]. A single VDOM is passed unchanged.
        VDOMList.Insert(0, "#Global");
      }

      IConvertResult Result = ConverterManager.Instance.CurrentConvertJob.DoConvertForSecondPhase(VDOMList);
      e.Result = Result;
      // Uses the same success rule as CurrentResultSucceed: Succeed or Limited.
      if (Result.OperationStatus == ConvertOperationStatus.Succeed || Result.OperationStatus == ConvertOperationStatus.Limited) {
        _view.ShowResultStatus();
      }
    }
    #endregion

    #region 1st Phase Async Methods
    protected void _firstPhaseCallWorker_ProgressChanged(object sender, ProgressChangedEventArgs e) {
      (((MainWizardPanel)_view).getLongTimeTaskPanel().getlabelX1()).Text = e.UserState as string;
    }    
    /// <summary>
    /// Unlike the second phase, any status other than Succeed, including Limited, is shown as an
    /// error and logged.
    /// </summary>
    protected void _firstPhaseCallWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
      if (e.Error != null) {
        _view.ShowErrorMessaage(e.Error.Message);
        ConverterManager.Instance.CurrentLogger.Error("Parse Failed: " + e.Error.Message);
      }
      else if (e.Result is IConvertResult && (e.Result as IConvertResult).OperationStatus != ConvertOperationStatus.Succeed) {
        _view.ShowErrorMessaage((e.Result as IConvertResult).ErrorMessage);
        ConverterManager.Instance.CurrentLogger.Error("Parse Failed: " + (e.Result as IConvertResult).ErrorMessage);
      }

      // Resets the job's OutputDir to the base "\Output" folder whatever the parse outcome was.
      CurrentConverterJob.OutputDir = _view.OutputDir + sndOutputDir;
      _view.IsInLongtimeWorkingStatus = false;
    }

    /// <summary>
    /// Sets the job's OutputDirBase to the output folder plus "\Output\" and the source file name;
    /// for example, "C:\conv" with "cisco-asa" gives "C:\conv\Output\cisco-asa". It then parses
    /// only when the view lists at least one VDOM. Otherwise e.Result stays null and the completed
    /// handler shows no message.
    /// </summary>
    protected virtual void _firstPhaseCallWorker_DoWork(object sender, DoWorkEventArgs e) {
      _view.IsInLongtimeWorkingStatus = true;
      string task = _view.SourceConfigFilePath.filePath;
      _firstPhaseCallWorker.ReportProgress(0, "Parsing Configuration: " + task);

      ConverterManager.Instance.CurrentConvertJob.OutputDirBase = _view.OutputDir + "\\Output\\" + _view.SourceConfigFilePath.fileName;

      List<String> VDOMList = (this._view as DalneTec.Controls.MainWizardPanel).GetVDOMList();
      if (VDOMList.Count > 0) {
        IConvertResult Result = ConverterManager.Instance.CurrentConvertJob.DoConvertForFirstPhase(VDOMList);
        e.Result = Result;
        // Button states are refreshed only after a fully successful parse; a failed parse leaves
        // them as they were.
        if (Result.OperationStatus == ConvertOperationStatus.Succeed) {
          ConverterManager.Instance.CurrentConvertJob.SetConvertJobInfo("Display VDOM physical interface, logical interface and static routes");
          UpdateViewForFirstPhase();
        }
      }     
    }

    /// <summary>
    /// Each mapping button is enabled only when the parsed data is non-empty and the output model
    /// is LORNELIO.
    /// </summary>
    protected virtual void UpdateViewForFirstPhase() {
      //update interface content
      if (ConverterManager.Instance.CurrentConvertJob.InterfaceMappingListDictionary != null
        && ConverterManager.Instance.CurrentConvertJob.InterfaceMappingListDictionary.Count > 0 && ConverterManager.Instance.CurrentConvertJob.GaldaviaOutputModel == GaldaviaModels.LORNELIO) {
        _view.IsPhysicalInterfacebuttonAvailable = true;
      }
      else {
        _view.IsPhysicalInterfacebuttonAvailable = false;
      }

      //update VLAN Content
      if (ConverterManager.Instance.CurrentConvertJob.VLanLoopbackListDictionary != null
        && ConverterManager.Instance.CurrentConvertJob.VLanLoopbackListDictionary.Count > 0 && ConverterManager.Instance.CurrentConvertJob.GaldaviaOutputModel == GaldaviaModels.LORNELIO) {
        _view.IsVInterfaceButtonAvailable = true;
      } else {
        _view.IsVInterfaceButtonAvailable = false;
      }

      // Update VPN List
      if (ConverterManager.Instance.CurrentConvertJob.VPNList != null
        && ConverterManager.Instance.CurrentConvertJob.VPNList.Count > 0 && ConverterManager.Instance.CurrentConvertJob.GaldaviaOutputModel == GaldaviaModels.LORNELIO) {
        _view.isVPNbuttonAvailable = true;
        _view.UpdateVpnContent(ConverterManager.Instance.CurrentConvertJob.VPNList);
      } else {
        _view.isVPNbuttonAvailable = false;
      }

      // Update route content
      if (ConverterManager.Instance.CurrentConvertJob.RouteList != null
        && ConverterManager.Instance.CurrentConvertJob.RouteList.Count > 0 && ConverterManager.Instance.CurrentConvertJob.GaldaviaOutputModel == GaldaviaModels.LORNELIO) {
        // Besides showing the button, this hands the parsed routes to the view.
        _view.IsRouteButtonVisible = true;
        _view.UpdateRouteContent(ConverterManager.Instance.CurrentConvertJob.RouteList);
      }
      else {
        // A Cisco route file path keeps the route button visible even when no routes were parsed.
        // A null path also counts here, since it does not equal the empty string.
        if (CurrentVender == Vendors.Cisco && ((MainWizardPanel)_view).CiscoRouteFilePath != "")
          _view.IsRouteButtonVisible = true;
        else
          _view.IsRouteButtonVisible = false;
      }
    }
    #endregion

    /// <summary>
    /// Passes the job's dictionary as it is, null included, without the availability check the VLAN
    /// methods make.
    /// </summary>
    public void UpdateInterfaceContent() {
      _view.UpdateInterfaceContent(ConverterManager.Instance.CurrentConvertJob.InterfaceMappingListDictionary);
    }

    /// <summary>
    /// Availability depends only on the dictionary being non-empty; unlike UpdateViewForFirstPhase,
    /// the output model is not checked.
    /// </summary>
    public void UpdateVInterfaceContent() {
      if (ConverterManager.Instance.CurrentConvertJob.VLanLoopbackListDictionary != null
        && ConverterManager.Instance.CurrentConvertJob.VLanLoopbackListDictionary.Count > 0) {
        _view.IsVInterfaceButtonAvailable = true;
      } else {
        _view.IsVInterfaceButtonAvailable = false;
      }

      _view.UpdateVInterfaceContent(ConverterManager.Instance.CurrentConvertJob.VLanLoopbackListDictionary);
    }
    /// <summary>
    /// Uses the same VLAN/loopback dictionary as UpdateVInterfaceContent, but sets the VLAN button
    /// instead.
    /// </summary>
    public void UpdateVlanContent() {
      if (ConverterManager.Instance.CurrentConvertJob.VLanLoopbackListDictionary != null
        && ConverterManager.Instance.CurrentConvertJob.VLanLoopbackListDictionary.Count > 0) {
        _view.IsVLanButtonAvailable = true;
      } else {
        _view.IsVLanButtonAvailable = false;
      }   
      _view.UpdateVlanContent(ConverterManager.Instance.CurrentConvertJob.VLanLoopbackListDictionary);      
    }

    public void UpdateRouteContent() {
      _view.UpdateRouteContent(ConverterManager.Instance.CurrentConvertJob.RouteList);
    }

    public void UpdateLucentPartitionPolicyContent() {
      _view.UpdateLucentPartitionPolicyContent(ConverterManager.Instance.CurrentConvertJob.LucentPolicyAssign);
    }

    /// <summary>
    /// Forwards the mapping to the job held by ConverterManager, not to CurrentConverterJob.
    /// </summary>
    public void KeepInterfaceMapping(string orgInterface, string fgInterface, string firewall) {
      ConverterManager.Instance.CurrentConvertJob.KeepInterfaceMapping(orgInterface, fgInterface, firewall);
    }

    public void KeepInterfaceMapping(InterfaceMapping NewSetting, string Firewall) {
      ConverterManager.Instance.CurrentConvertJob.KeepInterfaceMapping(NewSetting, Firewall);
    }

    /// <summary>
    /// Copies the current view settings onto the job before starting, because the worker reads the
    /// job and not the view for these values. RunWorkerAsync throws InvalidOperationException if
    /// the previous run is still busy.
    /// </summary>
    public void FirstConvertOperation() {
      CurrentConverterJob.OutputDir = _view.OutputDir + sndOutputDir;
      CurrentConverterJob.GaldaviaOutputModel = _view.FTModel;
      CurrentConverterJob.GaldaviaOSVer = _view.GaldaviaOSVer;
      CurrentConverterJob.VenderSeries = _view.VenderModel;
      _firstPhaseCallWorker.RunWorkerAsync();
    }

    /// <summary>
    /// Throws InvalidOperationException if a second-phase run is still in progress.
    /// </summary>
    public void SecondConvertOperation() {    
      _secondPhaseCallWorker.RunWorkerAsync();
    }

    /// <summary>
    /// Each as-cast gives null if the job is not a ConvertJob, so the next assignment throws.
    /// Because this runs inside DoWork, that exception reaches the completed handler as e.Error.
    /// </summary>
    protected virtual void PrepareForSecondSession() {
      CurrentConverterJob.InterfaceResolveList = _view.GetInterfaceList();
      CurrentConverterJob.RouteResolveList = _view.GetRouteList();

      CurrentConverterJob.VPNResolveList = _view.GetVPNList();
      CurrentConverterJob.LucentPolicyResolve = _view.GetLucentPartitionPolicy();
      CurrentConverterJob.VDOMMapping = _view.GetVdomMapping();
      (CurrentConverterJob as ConvertJob).DiscardUnreferencedObj = _view.DiscardUnreferencedObj;
      (CurrentConverterJob as ConvertJob).GaldaviaOSVer = _view.GaldaviaOSVer;
      (CurrentConverterJob as ConvertJob).SetSourceComment = _view.SetSourceComment;

      (CurrentConverterJob as ConvertJob).EnableVPNQuickSelector = _view.EnableVPNQuickSelector;
      (CurrentConverterJob as ConvertJob).EnableCentralNATMerge = _view.EnableCentralNATMerge;

      (CurrentConverterJob as ConvertJob).EnableLucentHostBehindZone = _view.EnableLucentHostBehindZone;
      (CurrentConverterJob as ConvertJob).CiscoPolicyReviewMemo = _view.EnableCiscoPolicyReviewMemo;
      (CurrentConverterJob as ConvertJob).EnableLucentZoneRuleSetMerge = _view.EnableLucentZoneRuleSetMerge;
      (CurrentConverterJob as ConvertJob).EnableLucentAdministrativeZone = _view.EnableLucentAdministrativeZone;
      (CurrentConverterJob as ConvertJob).RestrictedAddressMatch = _view.RestrictedAddressMatch;

      (CurrentConverterJob as ConvertJob).EnableVDOM = _view.EnableVDOM;

      (CurrentConverterJob as ConvertJob).UseTableSizeFor1200DAndAbove = _view.UseTableSizeFor1200DAndAbove;
    }

    #region Added for change route interface name
    /// <summary>
    /// Sends the view's edited route list to the job; the job must be a ConvertJob, or the as-cast
    /// leaves null and the call throws.
    /// </summary>
    public void UpdateModifiedRouteList() {
      Dictionary<string, List<RouteResolve>> newRoute = _view.GetRouteList();
      (CurrentConverterJob as ConvertJob).KeepModifiedRouteList(newRoute);
    }
    #endregion
  }
}
