/*
 * Runs the SonicWall path of the VDOM wizard: it fills the VDOM panel from the job's VdomList and
 * handles the end of the VDOM-listing phase.
 */
using System.Collections.Generic;
using System.ComponentModel;

using DevComponents.DotNetBar;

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

        override protected void UpdateVdomPanelContent()
        {
            _view.UpdateVDomContent((ConverterManager.Instance.CurrentConvertJob as ConvertJob).VdomList);
        }

        /// <summary>
        /// Errors and non-successful results are shown and logged. When the parse finds no VDOMs at
        /// all, meaning an empty but non-null list, the first conversion phase starts at once.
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
            if (ls != null && ls.Count == 0)
            {
                FirstConvertOperation();
            }
        }
    }
}
