/*
 * Runs the McAfee path of the VDOM wizard. The VDOM panel is filled from the job's VdomList, and
 * the first-phase worker sets the output folder and parses the source for the VDOMs selected in
 * MainWizardPanel.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.ComponentModel;

using DevComponents.DotNetBar;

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

        override protected void UpdateVdomPanelContent()
        {
            _view.UpdateVDomContent((ConverterManager.Instance.CurrentConvertJob as ConvertJob).VdomList);
        }

        /// <summary>
        /// Nothing is parsed when no VDOM is selected, which leaves e.Result null. The view moves
        /// to the next step only on Succeed.
        /// </summary>
        override protected void _firstPhaseCallWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            _view.IsInLongtimeWorkingStatus = true;
            String convertSourcePath = _view.SourceConfigFilePath.filePath;
            _firstPhaseCallWorker.ReportProgress(0, "Parsing Configuration: " + convertSourcePath);

            ConverterManager.Instance.CurrentConvertJob.OutputDirBase = _view.OutputDir + "\\Output\\" + _view.SourceConfigFilePath.fileName;
            List<string> VList = (_view as MainWizardPanel).GetVDOMList();
            if (VList.Count > 0)
            {
                IConvertResult retFirstPhase = ConverterManager.Instance.CurrentConvertJob.DoConvertForFirstPhase(VList);
                e.Result = retFirstPhase;
                if (retFirstPhase.OperationStatus == ConvertOperationStatus.Succeed)
                {
                    ConverterManager.Instance.CurrentConvertJob.SetConvertJobInfo("Display VDOM physical interface, logical interface and static routes");
                    UpdateViewForFirstPhase();
                }
            }
        }

    }
}
