/*
 * Locates a directory-based source configuration, builds the tagged file list that serves as its
 * source path, and runs both conversion phases on background workers. CheckDirComplianceForLucent
 * must succeed first, because it sets LucentCfgPath and devicePath, which HierarchyParseForLucent
 * and FormatFilePath read. The first phase treats the first selected VDOM entry as a device name.
 * It writes FormatFilePath's result into both the view and the job as the source path. The second
 * phase narrows the job to the selected VDOMs and converts the selected partitions.
 */
using System;
using System.Collections.Generic;
using System.IO;

using DalneTec.View;
using DalneTec.Model;
using System.ComponentModel;
using DalneTec.Controls;

namespace DalneTec.Presenter
{
    public class LucentWizardPresenter : MainWizardPanelPresenter
    {
        /// <summary>
        /// Set only by CheckDirComplianceForLucent when Devices\Bricks holds at least one file.
        /// </summary>
        public String devicePath;
        /// <summary>
        /// rulesetPath, hostPath and servPath are set by FormatFilePath only when their folder
        /// holds files; otherwise they keep any earlier value.
        /// </summary>
        public String rulesetPath;
        public String hostPath;
        public String servPath;

        public LucentWizardPresenter(IMainWizardPanelView view, Vendors vender)
            : base(view, vender)
        {
        }

        /// <summary>
        /// Builds one string of "TAG&gt;fullpath|" entries: the matching device file, then every
        /// file under the policy, host-group and service-group folders. For example, device "b1"
        /// plus one ruleset file r.txt gives
        /// "DEVICES&gt;...\Devices\Bricks\b1|POLICIES&gt;...\Brick_Zone_Rulesets\r.txt|". Missing
        /// folders are skipped, and the result is "" if nothing is found.
        /// </summary>
        public String FormatFilePath(String device)
        {
            String filePath = "";
            String dir = LucentCfgPath + @"\Devices\Bricks";
            if (Directory.Exists(dir))
            {
                DirectoryInfo dirInfo = new DirectoryInfo(dir);
                FileInfo[] files = dirInfo.GetFiles();
                for (int i = 0; i < files.Length; i++)
                {
                    // The name must match exactly, and the search stops at the first match.
                    if (files[i].Name == device)
                    {
                        String str = "DEVICES>";
                        filePath = filePath + str + files[i].FullName + "|";
                        break;
                    }
                }
            }

            dir = LucentCfgPath + @"\Policies\Brick_Zone_Rulesets";
            if (Directory.Exists(dir))
            {
                String[] files = Directory.GetFiles(dir);
                if (files.Length > 0)
                {
                    rulesetPath = dir;
                    // Unlike the device folder, every file here is included with no filtering.
                    foreach (String file in files)
                    {
                        String str = "POLICIES>";
                        filePath = filePath + str + file + "|";
                    }
                }
            }

            dir = LucentCfgPath + @"\Policy_Components\Host_Groups";
            if (Directory.Exists(dir))
            {
                String[] files = Directory.GetFiles(dir);
                if (files.Length > 0)
                {
                    hostPath = dir;
                    foreach (String file in files)
                    {
                        String str = "HOST_GROUPS>";
                        filePath = filePath + str + file + "|";
                    }
                }
            }
            dir = LucentCfgPath + @"\Policy_Components\Service_Groups";
            if (Directory.Exists(dir))
            {
                String[] files = Directory.GetFiles(dir);
                if (files.Length > 0)
                {
                    servPath = dir;
                    foreach (String file in files)
                    {
                        String str = "SERVICE_GROUPS>";
                        filePath = filePath + str + file + "|";
                    }
                }
            }
            return filePath;
        }

        /// <summary>
        /// Returns true only when filePath is an existing directory whose Devices\Bricks subfolder
        /// contains at least one file. LucentCfgPath is assigned before the subfolder check, so it
        /// changes even when the method returns false.
        /// </summary>
        public Boolean CheckDirComplianceForLucent(string name, string filePath)
        {
            if (!Directory.Exists(filePath))
            {
                return false;
            }

            LucentCfgPath = filePath;
            String tmpPath = filePath + @"\Devices\Bricks";

            if (Directory.Exists(tmpPath))
            {
                String[] files = Directory.GetFiles(tmpPath);
                if (files.Length > 0)
                {
                    devicePath = tmpPath;
                    return true;
                }
            }

            return false;
        }

        public String LucentCfgPath { get; set; }

        /// <summary>
        /// Appends the file names in Devices\Bricks to the caller's list without clearing it, so
        /// calling twice with the same list adds duplicates. Returns false, adding nothing, when
        /// the directory check fails.
        /// </summary>
        public Boolean HierarchyParseForLucent(string name, string filePath, List<String> devices)
        {
            if (!CheckDirComplianceForLucent(name, filePath))
            {
                return false;
            }
            // Safe to read here because a true result from the check has just set devicePath.
            DirectoryInfo dirInfo = new DirectoryInfo(devicePath);
            FileInfo[] files = dirInfo.GetFiles();
            for (int i = 0; i < files.Length; i++)
            {
                if (files[i] != null)
                {
                    devices.Add(files[i].Name);
                }
            }
            return true;
        }

        /// <summary>
        /// Only the first entry of the VDOM selection is used, as the device name for both the file
        /// list and the output folder name.
        /// </summary>
        protected override void _firstPhaseCallWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            _view.IsInLongtimeWorkingStatus = true;
            string sourceCfgPath = _view.SourceConfigFilePath.filePath;
            _firstPhaseCallWorker.ReportProgress(0, "Parsing Configuration: " + sourceCfgPath);
            List<string> vdomList = (_view as MainWizardPanel).GetVDOMList();

            if (vdomList.Count > 0)
            {
                // The view's source path is overwritten with the tagged list, so later reads of
                // filePath, such as the second-phase progress message, get that string rather than
                // a folder path.
                _view.SourceConfigFilePath.filePath = FormatFilePath(vdomList[0]);
                (CurrentConverterJob as ConvertJob).SourceConfigFilePath = _view.SourceConfigFilePath.filePath;
                ConverterManager.Instance.CurrentConvertJob.OutputDirBase = _view.OutputDir + @"\Output\" + vdomList[0];
                // The full VDOM selection is still passed to the parse, not just the first entry.
                IConvertResult result = ConverterManager.Instance.CurrentConvertJob.DoConvertForFirstPhase(vdomList);
                e.Result = result;
                if (result.OperationStatus == ConvertOperationStatus.Succeed)
                {
                    ConverterManager.Instance.CurrentConvertJob.SetConvertJobInfo("Display VDOM physical interface, logical interface and static routes");
                    UpdateViewForFirstPhase();
                }
            }
        }

        protected override void _secondPhaseCallWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            _view.IsInLongtimeWorkingStatus = true;
            // Moves the view's choices onto the job before anything else reads or converts.
            PrepareForSecondSession();
            string sourceCfgPath = _view.SourceConfigFilePath.filePath;
            // Only the progress text is truncated to 100 characters; the tagged path list can grow
            // long because it names every file. The job keeps the full string.
            if (sourceCfgPath.Length > 100)
            {
                sourceCfgPath = sourceCfgPath.Substring(0, 100);
            }
            _secondPhaseCallWorker.ReportProgress(0, "Converting Configuration: " + sourceCfgPath);
            List<string> vdomList = (_view as MainWizardPanel).GetVDOMList();
            (CurrentConverterJob as LucentConvertJob).KeepSelectedVDOMList(vdomList);
            List<string> local_selectedPartitionNames = (_view as MainWizardPanel).GetSelectedPartitionNames();

            // Returns with no selected partition, leaving e.Result unset.
            if (local_selectedPartitionNames.Count == 0)
            {
                return;
            }

            // With several partitions, "#Global" is put first: ["p1","p2"] becomes
            // ["#Global","p1","p2"], while a single ["p1"] is passed unchanged.
            if (local_selectedPartitionNames.Count > 1)
            {
                local_selectedPartitionNames.Insert(0, "#Global");
            }
			
            IConvertResult result = ConverterManager.Instance.CurrentConvertJob.DoConvertForSecondPhase(local_selectedPartitionNames);
            e.Result = result;
            // A Limited result also counts as finished, so the result status is shown for it as
            // well.
            if (result.OperationStatus == ConvertOperationStatus.Succeed || result.OperationStatus == ConvertOperationStatus.Limited)
            {
                _view.ShowResultStatus();
            }
        }
    }
}
