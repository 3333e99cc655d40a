/*
 * Specializes the VDOM wizard presenter: it refreshes the VDOM panel from the current convert
 * job's VDOM list, and runs the first conversion phase on a background worker that reports
 * progress, sets the job's output folder, converts the VDOMs listed in the view and updates the
 * view on success.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.ComponentModel;
using DalneTec.Controls;
using DalneTec.Model;
using DalneTec.View;

namespace DalneTec.Presenter
{
    public class PANWizardPresenter : VdomWizardPresenter
    {
        public PANWizardPresenter(IMainWizardPanelView view, Vendors vender) : base(view, vender)
        {
        }

        protected override void UpdateVdomPanelContent()
        {
            // The list comes from the job held by ConverterManager's singleton, not from the view.
            this._view.UpdateVDomContent((ConverterManager.Instance.CurrentConvertJob as ConvertJob).VdomList);
        }

        protected override void _firstPhaseCallWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            _view.IsInLongtimeWorkingStatus = true;
            string src_file = _view.SourceConfigFilePath.filePath;
            _firstPhaseCallWorker.ReportProgress(0, "Parsing Configuration: " + src_file);
            // For example, OutputDir "C:\out" and fileName "a.conf" give "C:\out\Output\a.conf".
            ConverterManager.Instance.CurrentConvertJob.OutputDirBase = _view.OutputDir + "\\Output\\" + _view.SourceConfigFilePath.fileName;
            #region configure vdoms
            List<String> vdomNames = (_view as MainWizardPanel).GetVDOMList();
            // With no VDOMs listed, no conversion runs and e.Result stays unset.
            if (vdomNames.Count > 0)
            {
                IConvertResult retObj = ConverterManager.Instance.CurrentConvertJob.DoConvertForFirstPhase(vdomNames);
                e.Result = retObj;

                // e.Result holds the outcome either way; job info and view change only on Succeed.
                if (retObj.OperationStatus == ConvertOperationStatus.Succeed)
                {
                    ConverterManager.Instance.CurrentConvertJob.SetConvertJobInfo("Display VDOM physical interface, logical interface and static routes");
                    UpdateViewForFirstPhase();
                }                
            }
            #endregion

        }

    }
}
