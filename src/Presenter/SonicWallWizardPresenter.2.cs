/*
 * After the VDOM-phase worker finishes, reports any failure and, when the job found no VDOMs,
 * continues straight into the first conversion operation.
 */
using System.Collections.Generic;
using System.ComponentModel;
using DalneTec.Controls;
using DalneTec.Model;
using DalneTec.View;

namespace DalneTec.Presenter
{
    class SonicWallWizardPresenter : VdomWizardPresenter
    {
        public SonicWallWizardPresenter(IMainWizardPanelView view, Vendors vender)
            : base(view, vender)
        {
        }

        protected override void UpdateVdomPanelContent()
        {
            _view.UpdateVDomContent((ConverterManager.Instance.CurrentConvertJob as ConvertJob).VdomList);
        }

        /// <summary>
        /// e.Error is checked first because reading e.Result after the worker threw raises the
        /// exception again; a non-succeeding result is shown and logged with its own ErrorMessage.
        /// </summary>
        protected override void _vsysPhaseCallWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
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

            // Cleared on every path, including after an error, so the view does not stay busy.
            _view.IsInLongtimeWorkingStatus = false;
            List<string> vdomListInCurrentWorking = (ConverterManager.Instance.CurrentConvertJob as ConvertJob).VdomList;
            // A null list is not treated as empty. For example, a job with VdomList of Count 0
            // runs FirstConvertOperation, while a null list does nothing more.
            if (vdomListInCurrentWorking != null && vdomListInCurrentWorking.Count == 0)
            {
                FirstConvertOperation();
            }
        }
    }
}
