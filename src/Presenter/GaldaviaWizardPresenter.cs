/*
 * Handles a GaldaviaGate job. The first-phase worker copies the source and target paths and the
 * version-conversion, LORNELIO and API-mode options from MainWizardPanel onto the job. It then
 * parses with no VDOM list and fills the VDOM panel from what the parse found. The public methods
 * forward to the same job: they run the LORNELIO conversion, apply extra rules, keep the selected
 * VDOMs, refresh the interface resolves and read the lornelio node tree.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.ComponentModel;

using DevComponents.DotNetBar;

using DalneTec.Model;
using DalneTec.View;
using DalneTec.Controls;

namespace DalneTec.Presenter
{
    /// <summary>
    /// Presenter for converting between versions of the target format. The job must be a
    /// GaldaviaGateConvertJob.
    /// </summary>
    public class GaldaviaWizardPresenter : MainWizardPanelPresenter
    {
        public GaldaviaWizardPresenter(IMainWizardPanelView view,Vendors vender)
            : base(view, vender)
        {
    
        }

        /// <summary>
        /// Options are copied onto the job before the parse call. Null is passed instead of a VDOM
        /// list, and the VDOM panel and the next step are updated only on Succeed.
        /// </summary>
        override protected void _firstPhaseCallWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            String convertSourcePath = _view.SourceConfigFilePath.filePath;
            (CurrentConverterJob as GaldaviaGateConvertJob).SourceConfigFilePath = convertSourcePath;
            (CurrentConverterJob as GaldaviaGateConvertJob).TargetConfigFilePath = (_view as MainWizardPanel).FennorenTargetConfigFilePath;
            (CurrentConverterJob as GaldaviaGateConvertJob).Do43To50ConversionOpt = (_view as MainWizardPanel).Do43To50Conversion;
            (CurrentConverterJob as GaldaviaGateConvertJob).Do4350To52Conversion = (_view as MainWizardPanel).Do4350To52Conversion;
            (CurrentConverterJob as GaldaviaGateConvertJob).Do435052To54Conversion = (_view as MainWizardPanel).Do435052To54Conversion;
            (CurrentConverterJob as GaldaviaGateConvertJob).LORNELIOSplitVdoms = (_view as MainWizardPanel).LORNELIOSplitVdoms;
            (CurrentConverterJob as GaldaviaGateConvertJob).LORNELIORestorableConfig = (_view as MainWizardPanel).LORNELIORestorableConfig;
            (CurrentConverterJob as GaldaviaGateConvertJob).IsAPIMode = (_view as MainWizardPanel).IsAPIMode;
            _view.IsInLongtimeWorkingStatus = true;
            _firstPhaseCallWorker.ReportProgress(0, "Parsing Configuration: " + convertSourcePath);

            ConverterManager.Instance.CurrentConvertJob.OutputDirBase = _view.OutputDir + "\\Output\\" + _view.SourceConfigFilePath.fileName;
            IConvertResult retFirstPhase = ConverterManager.Instance.CurrentConvertJob.DoConvertForFirstPhase(null);
            e.Result = retFirstPhase;
            if (retFirstPhase.OperationStatus == ConvertOperationStatus.Succeed)
            {
                ConverterManager.Instance.CurrentConvertJob.SetConvertJobInfo("Display VDOM physical interface, logical interface and static routes");
                _view.UpdateVDomContent((ConverterManager.Instance.CurrentConvertJob as GaldaviaGateConvertJob).VdomList);
                UpdateViewForFirstPhase();
            }
        }

        public void DoLORNELIOConversion()
        {
            (ConverterManager.Instance.CurrentConvertJob as GaldaviaGateConvertJob).DoLORNELIOConversion();
        }

        public void ApplyRuleSet(List<AdditionalRule> ruleList)
        {
            (ConverterManager.Instance.CurrentConvertJob as GaldaviaGateConvertJob).ApplyRuleSet(ruleList);
        }

        /// <summary>
        /// Narrows the job to the VDOM names given, with no check on their number.
        /// </summary>
        public void UpdateCurrentSelectedVDOM(List<string> VList)
        {
            (CurrentConverterJob as GaldaviaGateConvertJob).KeepSelectedVDOMList(VList);
        }

        /// <summary>
        /// Rereads the interface resolve list from the view as it stands now.
        /// </summary>
        public void UpdateInterface()
        {
            CurrentConverterJob.InterfaceResolveList = _view.GetInterfaceList();
        }

        public int GetGaldaviaObjectHeight()
        {
            return (CurrentConverterJob as GaldaviaGateConvertJob).lornelio.GetHeight();
        }

        /// <summary>
        /// Returns the display strings of the direct children under the given key path, keeping
        /// only nodes whose key, trimmed and lowercased, is config, edit, set or unset. Example:
        /// children keyed " Set", "next" and "edit" give two strings. A null or empty child list
        /// gives an empty list.
        /// </summary>
        public List<String> GetGaldaviaDirectChildNodes(String[] prefix)
        {
            GaldaviaGateConvertJob galdaviaJob = CurrentConverterJob as GaldaviaGateConvertJob;
            List<FGTNODE> childNodes = galdaviaJob.lornelio.GetDirectChildNodes(prefix);
            List<String> results = new List<string>();
            if (childNodes != null && childNodes.Count > 0)
            {
                String key;
                foreach (FGTNODE fn in childNodes)
                {
                    key = fn.strKey.Trim().ToLower() ;
                    if (key == "config" || key == "edit" || key == "set" || key == "unset")
                        results.Add(fn.DespString);
                }
            }
            return results;
        }
  
    }
}
