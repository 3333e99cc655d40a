/*
 * Runs the McAfee first phase on a background worker: it parses the source only when the view has
 * VDOMs selected, then updates the view on success.
 */
using System.Collections.Generic;
using System.ComponentModel;
using DalneTec.View;
using DalneTec.Controls;
using DalneTec.Model;


namespace DalneTec.Presenter
{
    public class McAfeeWizardPresenter : VdomWizardPresenter
    {
        public McAfeeWizardPresenter(IMainWizardPanelView view, Vendors vender)
            : base(view, vender)
        {
        }

        /// <summary>
        /// Fills the VDOM panel from the VdomList the current job holds.
        /// </summary>
        protected override void UpdateVdomPanelContent()
        {
            _view.UpdateVDomContent((ConverterManager.Instance.CurrentConvertJob as ConvertJob).VdomList);
        }

        protected override void _firstPhaseCallWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            _view.IsInLongtimeWorkingStatus = true;
            string sourceCfgPath = _view.SourceConfigFilePath.filePath;
            _firstPhaseCallWorker.ReportProgress(0, "Parsing Configuration: " + sourceCfgPath);
            // The output goes to OutputDir\Output\<source file name>.
            ConverterManager.Instance.CurrentConvertJob.OutputDirBase = _view.OutputDir + @"\Output\" + _view.SourceConfigFilePath.fileName;
            List<string> vdomList = (_view as MainWizardPanel).GetVDOMList();
            // An empty selection skips the parse entirely and leaves e.Result null for the
            // completion handler.
            if (vdomList.Count > 0)
            {
                IConvertResult result = ConverterManager.Instance.CurrentConvertJob.DoConvertForFirstPhase(vdomList);
                e.Result = result;
                if (result.OperationStatus == ConvertOperationStatus.Succeed)
                {
                    ConverterManager.Instance.CurrentConvertJob.SetConvertJobInfo("Display VDOM physical interface, logical interface and static routes");
                    UpdateViewForFirstPhase();
                }
            }
        }
    }
}
