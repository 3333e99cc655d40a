/*
 * Runs the Juniper path of the VDOM wizard. The first phase parses the source configuration for
 * the VDOMs selected in MainWizardPanel. Before the second phase, the panel's options are copied
 * onto a JuniperConvertJob, including Juniper's policy-review memo, route-based IPSec and source,
 * destination and static NAT merge depths.
 */
using System.Windows.Forms;
using System.Collections.Generic;
using System.ComponentModel;

using DevComponents.DotNetBar;

using DalneTec.View;
using DalneTec.Controls;
using DalneTec.Model;

namespace DalneTec.Presenter
{
    public class JuniperWizardPresenter : VdomWizardPresenter
    {
        public JuniperWizardPresenter(IMainWizardPanelView view, Vendors vender)
            : base(view, vender)
        {
        }

        override protected void UpdateVdomPanelContent()
        {
            _view.UpdateVDomContent((ConverterManager.Instance.CurrentConvertJob as ConvertJob).VdomList);
        }

        /// <summary>
        /// With no VDOM selected nothing is parsed and e.Result stays null. The view moves to the
        /// next step only when the parse status is Succeed.
        /// </summary>
        override protected void _firstPhaseCallWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            _view.IsInLongtimeWorkingStatus = true;
            string convertSourcePath = _view.SourceConfigFilePath.filePath;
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
        /// <summary>
        /// The current job must be a JuniperConvertJob; any other job type makes the cast yield
        /// null and the first assignment throw.
        /// </summary>
        override protected void PrepareForSecondSession()
        {
            JuniperConvertJob job = CurrentConverterJob as JuniperConvertJob;

            job.InterfaceResolveList = _view.GetInterfaceList();

            job.RouteResolveList = _view.GetRouteList();

            job.VPNResolveList = _view.GetVPNList();
            job.LucentPolicyResolve = _view.GetLucentPartitionPolicy();
            job.VDOMMapping = _view.GetVdomMapping();
            job.DiscardUnreferencedObj = _view.DiscardUnreferencedObj;
            job.GaldaviaOSVer = _view.GaldaviaOSVer;
            job.SetSourceComment = _view.SetSourceComment;
            job.EnableVPNQuickSelector = _view.EnableVPNQuickSelector;
            job.EnableLucentHostBehindZone = _view.EnableLucentHostBehindZone;
            job.JuniperPolicyReviewMemo = _view.EnableJuniperPolicyReviewMemo;
            job.EnableLucentZoneRuleSetMerge = _view.EnableLucentZoneRuleSetMerge;
            job.EnableLucentAdministrativeZone = _view.EnableLucentAdministrativeZone;
            job.RestrictedAddressMatch = _view.RestrictedAddressMatch;
            job.EnableVDOM = _view.EnableVDOM;
            job.UseTableSizeFor1200DAndAbove = _view.UseTableSizeFor1200DAndAbove;
            // These Juniper-only settings are read from MainWizardPanel rather than from the view
            // interface.
            job.JuniperRouteBased = (_view as MainWizardPanel).JuniperRouteBasedIPSec;
            job.JuniperSourceNatMergeDepth = (_view as MainWizardPanel).JuniperSourceNATMergeDepth;
            job.JuniperDestinationNatMergeDepth = (_view as MainWizardPanel).JuniperDestinationNATMergeDepth;
            job.JuniperStaticNatMergeDepth = (_view as MainWizardPanel).JuniperStaticNATMergeDepth;
        }
    }
}
