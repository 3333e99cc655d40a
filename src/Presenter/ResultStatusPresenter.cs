/*
 * Builds the summary screen shown after a conversion: general job details, warnings taken from the
 * conversion logs, and statistics, all read from ConverterManager's current job and pushed into an
 * IResultStatusView. PrepareForResultStatus fills the three parts in a fixed order, and filling
 * the general details also stops the conversion timer. The constructor subscribes to the view's
 * three navigation events; two of them hand control to the main window, and the third opens the
 * output directory.
 */
using DalneTec.Model;
using DalneTec.Utils;
using DalneTec.View;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
namespace DalneTec.Presenter
{
    internal class ResultStatusPresenter
    {
        private IResultStatusView _view;
        public ResultStatusPresenter(IResultStatusView view)
        {
            _view = view;
            // Handlers are attached once here, so each presenter instance reacts to the events of
            // the view it was given.
            _view.GotoOutputEvent += new System.EventHandler<SlideEventArgs>(_view_GotoOutputEvent);
            _view.GotoResultEvent += new System.EventHandler<SlideEventArgs>(_view_GotoResultEvent);
            _view.GotoTuningEvent += new System.EventHandler<SlideEventArgs>(_view_GotoTuningEvent);
        }

        private void _view_GotoTuningEvent(object sender, SlideEventArgs e)
        {
            // The panel the user came from is stored before navigating so the main window can
            // return to it.
            WindowManager.MainWindow._previousPanel = e.From;
            WindowManager.MainWindow.FinishToTuningForm(e.From);
        }

        private void _view_GotoResultEvent(object sender, SlideEventArgs e)
        {
            WindowManager.MainWindow._previousPanel = e.From;
            WindowManager.MainWindow.NavigateToReport(e.From);
        }

        void _view_GotoOutputEvent(object sender, SlideEventArgs e)
        {
            // Opens the output folder in the system's file manager.
            Process.Start(ConverterManager.Instance.CurrentConvertJob.OutputDir.Replace('\\', System.IO.Path.DirectorySeparatorChar));
        }

        /// <summary>
        /// General info runs first because it stops the conversion timer, so the reported time
        /// consumption ends at this point rather than after the log and statistics work.
        /// </summary>
        public void PrepareForResultStatus()
        {
            PrepareForGeneralInfo();
            PrepareForAttention();
            PrepareForStatistic();
        }

        private void PrepareForAttention()
        {
            ConversionalLogCollection conversionalLog = ConverterManager.Instance.ConversionLogs;
            if (conversionalLog != null)
            {
                // Nested as top-level log key, then inner log key, then the log's From value,
                // ending in the list of message contents.
                Dictionary<string, Dictionary<string, Dictionary<string, List<string>>>> _attentions = new Dictionary<string, Dictionary<string, Dictionary<string, List<string>>>>();
                foreach (var item in conversionalLog.Log)
                {
                    Dictionary<string, Dictionary<string, List<string>>> attention = new Dictionary<string, Dictionary<string, List<string>>>();
                    foreach (var innerItem in item.Value)
                    {
                        foreach (var log in innerItem.Value)
                        {
                            // Only entries with a level above 3 count as attention items; levels 0
                            // to 3 are skipped.
                            if (log.Level <= 3)
                                continue;
                            if (!attention.ContainsKey(innerItem.Key))
                                attention.Add(innerItem.Key, new Dictionary<string, List<string>>());
                            if (!attention[innerItem.Key].ContainsKey(log.From))
                                attention[innerItem.Key].Add(log.From, new List<string>());
                            attention[innerItem.Key][log.From].Add(log.Content);
                        }
                    }
                    // A top-level key is added only when at least one of its entries passed the
                    // level filter, so keys with no kept entries are left out. The view receives
                    // the dictionary even when it is empty, but a null log collection leaves the
                    // view unchanged.
                    if (attention != null && attention.Count > 0)
                        _attentions.Add(item.Key, attention);
                }
                _view.AttentionList = _attentions;
            }
        }

        /// <summary>
        /// Maps the job's OS version to its display text; any version other than the three checked
        /// falls back to "5.4".
        /// </summary>
        string FOSVersionStr
        {
            get
            {
                if(ConverterManager.Instance.CurrentConvertJob.GaldaviaOSVer == GaldaviaOSVersion.OS52) // 5.2
                    return "5.2";
                else if(ConverterManager.Instance.CurrentConvertJob.GaldaviaOSVer == GaldaviaOSVersion.OS54) // 5.4
                    return "5.4";
                else if(ConverterManager.Instance.CurrentConvertJob.GaldaviaOSVer == GaldaviaOSVersion.OS56) // 5.6
                    return "5.6";
                return "5.4";
            }
        }

        private void PrepareForGeneralInfo()
        {
            try
            {

                // Snort jobs get no general info at all, so the view's GeneralInfo is left as it
                // was.
                if (ConverterManager.Instance.CurrentConvertJob.CurrentVendor != Vendors.Snort)
                {
                Dictionary<string, string> generalInfo = new Dictionary<string, string>();
                generalInfo.Add("Vendor", ConverterManager.Instance.CurrentConvertJob.CurrentVendor.ToString());
                if (ConverterManager.Instance.CurrentConvertJob.CurrentVendor == Vendors.Checkpoint)
                {
                    CheckpointConvertJob checkpointConverterJob = ConverterManager.Instance.CurrentConvertJob as CheckpointConvertJob;
                    string firewalls = MiscUtil.StringListCat(checkpointConverterJob.ResolvedFirewalls, "; ");
                    generalInfo.Add("Firewall", firewalls);
                    string packages = MiscUtil.StringListCat(checkpointConverterJob.ResolvedPolicyPackages, "; ");
                    generalInfo.Add("Policy Name", packages);
                }
                else if (ConverterManager.Instance.CurrentConvertJob.CurrentVendor == Vendors.Juniper)
                {
                    JuniperConvertJob juniperConvertJob = ConverterManager.Instance.CurrentConvertJob as JuniperConvertJob;
                    string vdoms = MiscUtil.StringListCat(juniperConvertJob.VdomList, "; ");
                    generalInfo.Add("Logical System", vdoms);
                }
                else if (ConverterManager.Instance.CurrentConvertJob.CurrentVendor == Vendors.Cisco)
                {
                    CiscoConvertJob ciscoConvertJob = ConverterManager.Instance.CurrentConvertJob as CiscoConvertJob;
                    // The Security Context row appears only when the Cisco job lists at least one
                    // context.
                    if (ciscoConvertJob.VdomList.Count > 0)
                    {
                        string ctxs = MiscUtil.StringListCat(ciscoConvertJob.VdomList, "; ");
                        generalInfo.Add("Security Context", ctxs);
                    }

                }
                else if (ConverterManager.Instance.CurrentConvertJob.CurrentVendor == Vendors.Lucent)
                {
                    LucentConvertJob lucentConverJob = ConverterManager.Instance.CurrentConvertJob as LucentConvertJob;
                    string fw = MiscUtil.StringListCat(lucentConverJob.FirewallList, "; ");
                    generalInfo.Add("Firewall", fw);
                    // Partition names are the keys of the Lucent policy resolution map, joined
                    // with "; ".
                    string partition = MiscUtil.StringListCat(lucentConverJob.LucentPolicyResolve.Keys.ToList<string>(), "; ");
                    generalInfo.Add("Partition", partition);

                }
                var ts = System.DateTime.Now;
                // Converts the 24-hour clock to 12-hour form: 14:05 gives "2 ... :05 PM", 0:07
                // gives 12 and AM, and 12:30 stays 12 with PM because the AM check uses Hour < 12.
                // Minutes below 10 get a leading zero, so 9:03 shows as "9:03 AM".
                int hour12 = (ts.Hour > 12) ? (ts.Hour - 12) : ts.Hour;
                if (hour12 == 0)
                    hour12 = 12;
                string date = ts.ToString("dd/MM/yyyy") + " @ " + hour12 + ((ts.Minute < 10) ? ":0" : ":") + ts.Minute + ((ts.Hour < 12) ? " AM" : " PM");
                generalInfo.Add("Conversion Executed", date);

                // The timer is stopped before its total is read so the reported time matches the
                // moment this summary was built.
                ConverterManager.Instance.ConversionTimerStop();
                generalInfo.Add("Time Consumption", ConverterManager.Instance.GetTotalConversionTime());

                if (ConverterManager.Instance.CurrentConvertJob.CurrentVendor == Vendors.Checkpoint)
                {
                    CheckpointConvertJob checkpointConvertJob = ConverterManager.Instance.CurrentConvertJob as CheckpointConvertJob;
                    if (checkpointConvertJob.CheckpointDefFilePath.Length > 0 && checkpointConvertJob.CheckpointPolicyFilePath.Length > 0)
                    {
                        generalInfo.Add("Source Files", checkpointConvertJob.CheckpointDefFilePath);
                        // The policy file is stored under a single-space key and the user file
                        // under a two-space key, because the dictionary needs unique keys; in a
                        // key/value display these rows appear with blank labels under "Source
                        // Files".
                        generalInfo.Add(" ", checkpointConvertJob.CheckpointPolicyFilePath);
                    }
                    if (!string.IsNullOrEmpty(checkpointConvertJob.CheckpointUserFilePath))
                        generalInfo.Add("  ", checkpointConvertJob.CheckpointUserFilePath);
                }
                else if (ConverterManager.Instance.CurrentConvertJob.CurrentVendor == Vendors.Juniper)
                {
                    JuniperConvertJob juniperConvertJob = ConverterManager.Instance.CurrentConvertJob as JuniperConvertJob;
                    if (juniperConvertJob.SourceConfigFilePath.Length > 0)
                        generalInfo.Add("Source File", juniperConvertJob.SourceConfigFilePath);
                }
                else if (ConverterManager.Instance.CurrentConvertJob.CurrentVendor == Vendors.Cisco)
                {
                    CiscoConvertJob ciscoConvertJob = ConverterManager.Instance.CurrentConvertJob as CiscoConvertJob;
                    if (ciscoConvertJob.SourceConfigFilePath.Length > 0)
                        generalInfo.Add("Source File", ciscoConvertJob.SourceConfigFilePath);
                }

                // Every model other than LORNELIO is labelled GaldaviaManager; with OS56 this
                // produces "GaldaviaManager 5.6".
                string outputModel = ConverterManager.Instance.CurrentConvertJob.GaldaviaOutputModel == GaldaviaModels.LORNELIO ? "GaldaviaGate" : "GaldaviaManager";

                generalInfo.Add("Output Format", outputModel + " " + FOSVersionStr);

                _view.GeneralInfo = generalInfo;
                }
            }
            catch (System.Exception ex)
            {
                // Any exception in this method is logged with only its stack trace, and
                // GeneralInfo is not assigned, so the view keeps its earlier contents.
                ConverterManager.Instance.CurrentLogger.Error(ex.StackTrace);
            }
        }
        private void PrepareForStatistic()
        {
            try
            {
                // The statistics depend on the output model, so LORNELIO and FMG jobs get different
                // lists. A failure leaves the previous list in place.
                _view.SummaryStatisticList = ConverterManager.Instance.GetConversionStatistics(ConverterManager.Instance.CurrentConvertJob.GaldaviaOutputModel);
            }
            catch (System.Exception ex)
            {
                // Only the exception message is logged here, unlike the stack trace logged for
                // general info.
                ConverterManager.Instance.CurrentLogger.Error("Static Chart Show Failed: " + ex.Message);
            }
        }
    }
}
