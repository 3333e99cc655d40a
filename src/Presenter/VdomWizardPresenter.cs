/*
 * Adds a step before the two phases that reads VSYS/VDOM data from the source file on a third
 * background worker. GetVSYSOperation copies the view's settings onto the job and starts that
 * worker. The worker calls DoConvertForGetVDOM on ConverterManager's current job, which must be a
 * VdomConvertJob. On success it calls the UpdateVdomPanelContent hook so a subclass can fill the
 * panel. UpdateCurrentSelectedVDOM then passes the user's chosen VDOMs back to the job.
 */
using System.Collections.Generic;
using System.ComponentModel;
using DalneTec.View;
using DalneTec.Model;
using DalneTec.Utils;
using DalneTec.Controls;

// presenter for VDOM view to handle:
// 
// 1. split the Netsreen multiple VSYS into multiple VDOM cfg
// 

namespace DalneTec.Presenter  {
  public class VdomWizardPresenter : MainWizardPanelPresenter {    
    #region Attributes
    /// <summary>
    /// Wired in the constructor like the base workers, with progress reporting enabled so DoWork
    /// can update the label.
    /// </summary>
    protected BackgroundWorker _vsysPhaseCallWorker;
    #endregion
    
    #region Constructors
    public VdomWizardPresenter(IMainWizardPanelView view, Vendors vender)
      : base(view, vender) {
        _vsysPhaseCallWorker = new BackgroundWorker();
        _vsysPhaseCallWorker.WorkerReportsProgress = true;
        _vsysPhaseCallWorker.DoWork += new DoWorkEventHandler(_vsysPhaseCallWorker_DoWork);
        _vsysPhaseCallWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(_vsysPhaseCallWorker_RunWorkerCompleted);
        _vsysPhaseCallWorker.ProgressChanged += new ProgressChangedEventHandler(_vsysPhaseCallWorker_ProgressChanged);      
    }
    #endregion

    /// <summary>
    /// RunWorkerAsync throws InvalidOperationException if a VSYS run is still busy.
    /// </summary>
    public void GetVSYSOperation() {      
      CurrentConverterJob.OutputDir = _view.OutputDir + sndOutputDir;
      (CurrentConverterJob as ConvertJob).SourceConfigFilePath = _view.SourceConfigFilePath.filePath;
      CurrentConverterJob.GaldaviaOutputModel = _view.FTModel;
      CurrentConverterJob.GaldaviaOSVer = _view.GaldaviaOSVer;
      CurrentConverterJob.VenderSeries = _view.VenderModel;
      _vsysPhaseCallWorker.RunWorkerAsync();
    }

    #region VSYS Async Methods
    /// <summary>
    /// Runs on the worker thread. OutputDir here includes the source file name; for example,
    /// "C:\conv" with "juniper-screenos" gives "C:\conv\Output\juniper-screenos".
    /// </summary>
    protected void _vsysPhaseCallWorker_DoWork(object sender, DoWorkEventArgs e) {
      _view.IsInLongtimeWorkingStatus = true;
      (CurrentConverterJob as ConvertJob).SourceConfigFilePath = _view.SourceConfigFilePath.filePath;
      string sourceFileName = _view.SourceConfigFilePath.fileName;
      string venderName = MiscUtil.GetVendorStr(CurrentConverterJob.CurrentVendor);
      _vsysPhaseCallWorker.ReportProgress(0, "Getting VSYS information for " + venderName);

      CurrentConverterJob.OutputDir = _view.OutputDir + "\\Output\\" + sourceFileName;

      // If the current job is not a VdomConvertJob, the as-cast gives null and this throws; the
      // exception reaches the completed handler as e.Error.
      IConvertResult Result = (ConverterManager.Instance.CurrentConvertJob as VdomConvertJob).DoConvertForGetVDOM();
      e.Result = Result;

      if (Result.OperationStatus == ConvertOperationStatus.Succeed) {
        ConverterManager.Instance.CurrentConvertJob.SetConvertJobInfo("Displaying VSYS ...");
        UpdateVdomPanelContent();      
      }
    }
    virtual protected IConvertResult DoConvertForGetVDOM() {
      return (new ConvertResult());
    }
    /// <summary>
    /// Empty hook that runs on the worker thread after a successful VSYS read; subclasses override
    /// it to fill the panel.
    /// </summary>
    virtual protected void UpdateVdomPanelContent() {
    }
    protected void _vsysPhaseCallWorker_ProgressChanged(object sender, ProgressChangedEventArgs e) {
      (((MainWizardPanel)_view).getLongTimeTaskPanel().getlabelX1()).Text = e.UserState as string;
    }
    /// <summary>
    /// No type test is needed before reading OperationStatus, because DoWork assigns e.Result on
    /// every path that does not throw, and a thrown exception takes the e.Error branch.
    /// </summary>
    virtual protected void _vsysPhaseCallWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
      if (e.Error != null) {
        _view.ShowErrorMessaage(e.Error.Message);
        ConverterManager.Instance.CurrentLogger.Error("Parse Failed: " + e.Error.Message);
      }
      else if ((e.Result as IConvertResult).OperationStatus != ConvertOperationStatus.Succeed) {
        _view.ShowErrorMessaage((e.Result as IConvertResult).ErrorMessage);
        ConverterManager.Instance.CurrentLogger.Error("Parse Failed: " + (e.Result as IConvertResult).ErrorMessage);
      }

      _view.IsInLongtimeWorkingStatus = false;
    }
    #endregion
    #region Added for VDOM generation
    /// <summary>
    /// The job must be a VdomConvertJob, or the as-cast leaves null and the call throws.
    /// </summary>
    public void UpdateCurrentSelectedVDOM(List<string> VList) {
      (CurrentConverterJob as VdomConvertJob).KeepSelectedVDOMList(VList);
    }
    #endregion
  }
}
