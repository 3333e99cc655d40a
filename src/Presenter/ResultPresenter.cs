/*
 * Fills a result view with report tabs for the current conversion job, reading the output
 * directory, output model and vendor from ConverterManager's current convert job. ShowResult first
 * clears all tabs, then adds the tabs for the output model, then the Checkpoint-only Unconverted
 * tab, and calls UpdateView only after all tabs are created.
 */
using DalneTec.Model;
using DalneTec.Utils;
using DalneTec.View;
using System.Collections.Generic;
using System.IO;
namespace DalneTec.Presenter
{
    public class ResultPresenter
    {
        private IResultView _view;
        public ResultPresenter(IResultView view)
        {
            _view = view;
        }

        internal void ShowResult()
        {
            _view.ClearAllReportTabs();
            if (ConverterManager.Instance.CurrentConvertJob.GaldaviaOutputModel == GaldaviaModels.FMGR)
            {
                string key = "Firewall Objects";
                string val = string.Format("{0}\\FMGR\\FWObject\\report-fwobject.html", ConverterManager.Instance.CurrentConvertJob.OutputDir);
                // Unlike the Other tab below, this tab is added without checking that its report
                // file exists.
                _view.CreateFMGRObjects(key, val);

                string key1 = "Other";
                string val1 = string.Format("{0}\\FMGR\\Other\\report-other.html", ConverterManager.Instance.CurrentConvertJob.OutputDir);
                if (File.Exists(val1))
                    _view.CreateFMGRObjects(key1, val1);

                List<string> pkgs = new List<string>();
                // The package names come from the current tuning job, not the convert job, and
                // each name yields one report path in the same order, so the view gets two
                // parallel lists.
                pkgs = ConverterManager.Instance.CurrentTuningJob.GetPolicyPackageList();

                List<string> paths = new List<string>();
                foreach (string pkg in pkgs)
                {
                    // For a package named "default" the path becomes
                    // {OutputDir}\FMGR\Policy\default\report-default.html; the {1} placeholder
                    // fills both the folder and the file name.
                    string temp = string.Format("{0}\\FMGR\\Policy\\{1}\\report-{1}.html", ConverterManager.Instance.CurrentConvertJob.OutputDir, pkg);
                    paths.Add(temp);
                }

                _view.CreateFMGRPolicyPackage(pkgs, paths);
            }
            else if (ConverterManager.Instance.CurrentConvertJob.GaldaviaOutputModel == GaldaviaModels.LORNELIO)
            {
                string key = "Report";
                // The report file name is read from the ResultReportFile app setting and joined
                // after the job's OutputSubDir.
                string val = string.Format("{0}\\{1}\\{2}", ConverterManager.Instance.CurrentConvertJob.OutputDir, ConverterManager.Instance.CurrentConvertJob.OutputSubDir, System.Configuration.ConfigurationManager.AppSettings["ResultReportFile"]);
                _view.CreateLORNELIOReport(key, val);
            }
            {
                string key = "Unconverted";
                // Only Checkpoint conversions get an Unconverted tab. ConvertJob writes its page
                // into the domain's html folder for both output models.
                if (ConverterManager.Instance.CurrentConvertJob.CurrentVendor == Vendors.Checkpoint)
                {
                    string val = string.Format("{0}\\html\\report-unconverted.html", ConverterManager.Instance.CurrentConvertJob.OutputDir);
                    _view.CreateUnconverted(key, val);
                }
                _view.UpdateView();
            }
        }
    }
}
