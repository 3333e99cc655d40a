/*
 * Runs the Juniper first phase on a background worker and, before the second phase, moves every
 * resolution choice from the view into the JuniperConvertJob. The first phase parses only when the
 * view has at least one VDOM selected. On success it records a status message and refreshes the
 * view. PrepareForSecondSession copies the interface, route, VPN and policy dictionaries, the VDOM
 * mapping and the option flags onto the job. These values must be on the job before it converts.
 */
using System.Collections.Generic;
using System.ComponentModel;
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

        /// <summary>
        /// Fills the VDOM panel from the list the current job built while parsing.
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
            // The output folder is OutputDir\Output\<source file name>.
            ConverterManager.Instance.CurrentConvertJob.OutputDirBase = _view.OutputDir + @"\Output\" + _view.SourceConfigFilePath.fileName;
            List<string> vdomList = (_view as MainWizardPanel).GetVDOMList();
            // With an empty selection nothing is parsed and e.Result stays unset, so the
            // completion handler receives null.
            if (vdomList.Count > 0)
            {
                // The selected VDOM names are passed as the filter for the first-phase parse.
                IConvertResult result = ConverterManager.Instance.CurrentConvertJob.DoConvertForFirstPhase(vdomList);
                e.Result = result;
				
				if (result.OperationStatus == ConvertOperationStatus.Succeed)
                {
                    ConverterManager.Instance.CurrentConvertJob.SetConvertJobInfo("Display VDOM physical interface, logical interface and static routes");
                    UpdateViewForFirstPhase();
                }
            }
        }

        /// <summary>
        /// Casts with `as`, so a job of another type makes the first assignment throw.
        /// </summary>
        protected override void PrepareForSecondSession()
        {
            JuniperConvertJob job = CurrentConverterJob as JuniperConvertJob;
            // Each Get call reads the user's current choices from the view; the dictionaries are
            // keyed by string.
            Dictionary<string, List<InterfaceResolve>> resolvedInterfaces = _view.GetInterfaceList();
            job.InterfaceResolveList = resolvedInterfaces;
            Dictionary<string, List<RouteResolve>> resolvedRoutes = _view.GetRouteList();
            job.RouteResolveList = resolvedRoutes;
            Dictionary<string, List<VPNResolve>> resolvedVPN = _view.GetVPNList();
            job.VPNResolveList = resolvedVPN;
            Dictionary<string, List<LucentPolicyResolve>> lucentPolicyResolve = _view.GetLucentPartitionPolicy();
            job.LucentPolicyResolve = lucentPolicyResolve;
            
            // Mapping and flags are read from the view at this point, so edits made later in the
            // view do not reach the job.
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
            // These four settings exist only on the concrete MainWizardPanel, hence the cast.
            job.JuniperRouteBased = (_view as MainWizardPanel).JuniperRouteBasedIPSec;
            job.JuniperSourceNatMergeDepth = (_view as MainWizardPanel).JuniperSourceNATMergeDepth;
            job.JuniperDestinationNatMergeDepth = (_view as MainWizardPanel).JuniperDestinationNATMergeDepth;
            job.JuniperStaticNatMergeDepth = (_view as MainWizardPanel).JuniperStaticNATMergeDepth;
        }
    }
}
