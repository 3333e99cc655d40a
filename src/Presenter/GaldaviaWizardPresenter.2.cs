/*
 * Runs the first conversion phase for GaldaviaGate configurations and relays later wizard actions
 * to the current GaldaviaGateConvertJob. The first-phase worker copies the source path and
 * conversion options from the view onto the job. It then parses with no VDOM filter and, on
 * success, pushes the job's VdomList back to the view. The remaining methods are thin
 * pass-throughs to the job, plus a query that filters the job's configuration tree into display
 * strings. Each of them assumes the current job is a GaldaviaGateConvertJob, because the casts are
 * used without a null check.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using NLog;

using DalneTec.Model;
using DalneTec.View;
using DalneTec.Controls;

namespace DalneTec.Presenter
{
    public class GaldaviaWizardPresenter : MainWizardPanelPresenter
    {
        public GaldaviaWizardPresenter(IMainWizardPanelView view, Vendors vender)
            : base(view, vender)
        {
        }

        /// <summary>
        /// As a BackgroundWorker DoWork handler, whatever it stores in e.Result is what the
        /// RunWorkerCompleted handler receives; the view updates below happen from inside this
        /// handler.
        /// </summary>
        protected override void _firstPhaseCallWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Every option must be on the job before DoConvertForFirstPhase runs. Each `as` cast
            // gives null if the job or view has another type, so the first assignment would then
            // throw.
            string sourceCfgPath = _view.SourceConfigFilePath.filePath;
            (CurrentConverterJob as GaldaviaGateConvertJob).SourceConfigFilePath = sourceCfgPath;
            (CurrentConverterJob as GaldaviaGateConvertJob).TargetConfigFilePath = (_view as MainWizardPanel).FennorenTargetConfigFilePath;
            (CurrentConverterJob as GaldaviaGateConvertJob).Do43To50ConversionOpt = (_view as MainWizardPanel).Do43To50Conversion;
            (CurrentConverterJob as GaldaviaGateConvertJob).Do4350To52Conversion = (_view as MainWizardPanel).Do4350To52Conversion;
            (CurrentConverterJob as GaldaviaGateConvertJob).Do435052To54Conversion = (_view as MainWizardPanel).Do435052To54Conversion;
            (CurrentConverterJob as GaldaviaGateConvertJob).LORNELIOSplitVdoms = (_view as MainWizardPanel).LORNELIOSplitVdoms;
            (CurrentConverterJob as GaldaviaGateConvertJob).LORNELIORestorableConfig = (_view as MainWizardPanel).LORNELIORestorableConfig;
            (CurrentConverterJob as GaldaviaGateConvertJob).IsAPIMode = (_view as MainWizardPanel).IsAPIMode;
            // Marks the view busy before the long parse; this method never clears the flag.
            _view.IsInLongtimeWorkingStatus = true;
            _firstPhaseCallWorker.ReportProgress(0, "Parsing Configuration: " + sourceCfgPath);
            // For example, OutputDir "C:\out" with file name "fw.conf" gives
            // "C:\out\Output\fw.conf".
            ConverterManager.Instance.CurrentConvertJob.OutputDirBase = _view.OutputDir + @"\Output\" + _view.SourceConfigFilePath.fileName;

			// Null means no VDOM list is passed for this vendor, unlike the presenters that first
			// read a VDOM selection from the view.
			IConvertResult result = ConverterManager.Instance.CurrentConvertJob.DoConvertForFirstPhase(null);
            // Stored before the status check so a failed result still reaches the completion
            // handler.
            e.Result = result;
            if (result.OperationStatus == ConvertOperationStatus.Succeed)
            {
                ConverterManager.Instance.CurrentConvertJob.SetConvertJobInfo("Display VDOM physical interface, logical interface and static routes");
                // The view shows the VDOMs that the parse just filled into the job.
                _view.UpdateVDomContent((ConverterManager.Instance.CurrentConvertJob  as GaldaviaGateConvertJob).VdomList);
                UpdateViewForFirstPhase();
            }
        }

        /// <summary>
        /// Delegates straight to the job that the first phase prepared.
        /// </summary>
        public void DoLORNELIOConversion()
        {
            (ConverterManager.Instance.CurrentConvertJob as GaldaviaGateConvertJob).DoLORNELIOConversion();
        }

        public void ApplyRuleSet(List<AdditionalRule> ruleList)
        {
            (ConverterManager.Instance.CurrentConvertJob as GaldaviaGateConvertJob).ApplyRuleSet(ruleList);
        }

        /// <summary>
        /// Narrows the job to the VDOM names the user kept selected.
        /// </summary>
        public void UpdateCurrentSelectedVDOM(List<string> VList)
        {
            (CurrentConverterJob as GaldaviaGateConvertJob).KeepSelectedVDOMList(VList);
        }

        /// <summary>
        /// Replaces the job's interface mapping with whatever the view currently holds.
        /// </summary>
        public void UpdateInterface()
        {
            CurrentConverterJob.InterfaceResolveList = _view.GetInterfaceList();
        }

        public int GetGaldaviaObjectHeight()
        {
            GaldaviaGateConvertJob job = CurrentConverterJob as GaldaviaGateConvertJob;
            // Requires the current job to be a GaldaviaGateConvertJob; otherwise job is null and
            // this call throws.
            return job.lornelio.GetHeight();
        }

        /// <summary>
        /// Returns the descriptions of the direct children under the given path prefix, but only
        /// for nodes keyed config, edit, set or unset. A null or empty child list yields an empty
        /// list.
        /// </summary>
        public List<string> GetGaldaviaDirectChildNodes(string[] prefix)
        {
            GaldaviaGateConvertJob job = CurrentConverterJob as GaldaviaGateConvertJob;
            List<FGTNODE> DirectChildNodes = job.lornelio.GetDirectChildNodes(prefix);
            List<string> list = new List<string>();

            if (DirectChildNodes != null && DirectChildNodes.Count > 0)
            {
                string strKey;
                foreach (FGTNODE node in DirectChildNodes)
                {
                    // Trimmed and lower-cased, so " SET " matches "set"; any other key, such as
                    // "next", is dropped.
                    strKey = node.strKey.Trim().ToLower();
                    if (strKey == "config" || strKey == "edit" || strKey == "set" || strKey == "unset")
                    {
                        list.Add(node.DespString);
                    }
                }
            }

            return list;
        }
    }
}
