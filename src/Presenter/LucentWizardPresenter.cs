/*
 * Handles a Lucent source given as a directory tree rather than one file.
 * CheckDirComplianceForLucent or HierarchyParseForLucent must run first, because they set
 * LucentCfgPath and devicePath that later steps read. The first phase turns the chosen device into
 * a '|'-separated string of tagged file paths, stores it as the source path and parses it. The
 * second phase converts the partitions selected in the panel and adds a global partition when more
 * than one is chosen.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;

using DevComponents.DotNetBar;

using DalneTec.View;
using DalneTec.Controls;
using DalneTec.Model;

namespace DalneTec.Presenter
{
    public class LucentWizardPresenter : MainWizardPanelPresenter
    {
        public string devicePath;
        public string rulesetPath;
        public string hostPath;
        public string servPath;

        public LucentWizardPresenter(IMainWizardPanelView view, Vendors vender)
            : base(view, vender)
        {

        }
        /// <summary>
        /// Builds "TAG&gt;path|" segments in a fixed order: first the device file whose name equals
        /// device exactly, then every file in the ruleset, host-group and service-group folders.
        /// Example: device "b1" and one ruleset "r1" give
        /// "DEVICES&gt;...\Bricks\b1|POLICIES&gt;...\r1|". A missing or empty folder adds nothing
        /// and leaves its path field unchanged; with nothing found the result is empty.
        /// </summary>
        public string FormatFilePath(string device)
        {
            String result = "";
            String dirPath = LucentCfgPath + "\\Devices\\Bricks";
            if (Directory.Exists(dirPath))
            {
                DirectoryInfo root = new DirectoryInfo(dirPath);
                FileInfo[] Files = root.GetFiles();
                for (int i = 0; i < Files.Length; i++)
                {
                    String fileName = Files[i].Name;
                    if (fileName == device)
                    {
                        String tag = "DEVICES>";
                        result += tag + Files[i].FullName + "|";
                        break;
                    }
                }
            }

            dirPath = LucentCfgPath + "\\Policies\\Brick_Zone_Rulesets";
            if (Directory.Exists(dirPath))
            {
                String[] rulesets = Directory.GetFiles(dirPath);
                if (rulesets.Length > 0)
                {
                    rulesetPath = dirPath;
                    foreach (string filePath in rulesets)
                    {
                        String tag = "POLICIES>";
                        result += tag + filePath + "|";
                    }
                }
            }

            dirPath = LucentCfgPath + "\\Policy_Components\\Host_Groups";
            if (Directory.Exists(dirPath))
            {
                String[] hostGroups = Directory.GetFiles(dirPath);
                if (hostGroups.Length > 0)
                {
                    hostPath = dirPath;
                    foreach (string filePath in hostGroups)
                    {
                        String tag = "HOST_GROUPS>";
                        result += tag + filePath + "|";
                    }
                }
            }

            dirPath = LucentCfgPath + "\\Policy_Components\\Service_Groups";
            if (Directory.Exists(dirPath))
            {
                String[] serviceGroups = Directory.GetFiles(dirPath);
                if (serviceGroups.Length > 0)
                {
                    servPath = dirPath;
                    foreach (string filePath in serviceGroups)
                    {
                        String tag = "SERVICE_GROUPS>";
                        result += tag + filePath + "|";
                    }
                }

            }

            return result;
        }

        /// <summary>
        /// Returns true only when filePath exists and its Devices\Bricks folder holds at least one
        /// file. LucentCfgPath is set whenever filePath exists, even when the result is false.
        /// </summary>
        public bool CheckDirComplianceForLucent(string name, String filePath)
        {
            if (!Directory.Exists(filePath))
            {
                return false;
            }
            LucentCfgPath = filePath;
            String dirPath = filePath + "\\Devices\\Bricks";
            if (Directory.Exists(dirPath))
            {
                String[] devices = Directory.GetFiles(dirPath);
                if (devices.Length > 0)
                {
                    devicePath = dirPath;
                    return true;
                }
            }

            return false;
        }

        public String LucentCfgPath { get; set; }
        /// <summary>
        /// Appends each device file name to the caller's list and returns true. On a failed check
        /// the list is left untouched.
        /// </summary>
        public bool HierarchyParseForLucent(string name, String filePath, List<string> devices)
        {
            if (!CheckDirComplianceForLucent(name, filePath))
            {
                return false;
            }

            DirectoryInfo root = new DirectoryInfo(devicePath);
            FileInfo[] Files = root.GetFiles();
            for (int i = 0; i < Files.Length; i++)
            {
                if (Files[i] != null)
                {
                    String fileName = Files[i].Name;
                    devices.Add(fileName);
                }
            }


            return true;
        }


        /// <summary>
        /// Only the first selected device is used, both to build the tagged source string and to
        /// name the output folder. The string is written back into the view, so later reads of
        /// SourceConfigFilePath see the tagged list.
        /// </summary>
        override protected void _firstPhaseCallWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            _view.IsInLongtimeWorkingStatus = true;
            String convertSourcePath = _view.SourceConfigFilePath.filePath;
            _firstPhaseCallWorker.ReportProgress(0, "Parsing Configuration: " + convertSourcePath);

            List<string> VList = (_view as MainWizardPanel).GetVDOMList();
            if (VList.Count > 0)
            {
                _view.SourceConfigFilePath.filePath = FormatFilePath(VList[0]);
                (CurrentConverterJob as ConvertJob).SourceConfigFilePath = _view.SourceConfigFilePath.filePath;
                ConverterManager.Instance.CurrentConvertJob.OutputDirBase = _view.OutputDir + "\\Output\\" + VList[0];
                IConvertResult retFirstPhase = ConverterManager.Instance.CurrentConvertJob.DoConvertForFirstPhase(VList);
                e.Result = retFirstPhase;
                if (retFirstPhase.OperationStatus == ConvertOperationStatus.Succeed)
                {
                    ConverterManager.Instance.CurrentConvertJob.SetConvertJobInfo("Display VDOM physical interface, logical interface and static routes");
                    UpdateViewForFirstPhase();
                }
            }


        }

        override protected void _secondPhaseCallWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            _view.IsInLongtimeWorkingStatus = true;
            PrepareForSecondSession();
            string convertSourcePath = _view.SourceConfigFilePath.filePath;
            // The source path is now the long tagged string, so the progress message shows at most
            // its first 100 characters.
            if (convertSourcePath.Length > 100)
                convertSourcePath = convertSourcePath.Substring(0, 100);
            _secondPhaseCallWorker.ReportProgress(0, "Converting Configuration: " + convertSourcePath);

            List<string> VList = (_view as MainWizardPanel).GetVDOMList();
            (CurrentConverterJob as LucentConvertJob).KeepSelectedVDOMList(VList);
            // The selected device is what the result summary shows as "Firewall".
            (CurrentConverterJob as LucentConvertJob).KeepSelectedFirewallList(VList);
            List<string> SelectedPartitionNames = (_view as MainWizardPanel).GetSelectedPartitionNames();
            // With no partition selected the worker returns and e.Result stays unset.
            if (SelectedPartitionNames.Count == 0)
                return;
            // Example: ["A", "B"] becomes ["#Global", "A", "B"]; a single partition is passed
            // unchanged.
            if (SelectedPartitionNames.Count > 1)
                SelectedPartitionNames.Insert(0, "#Global");
            IConvertResult retSecondPhase = ConverterManager.Instance.CurrentConvertJob.DoConvertForSecondPhase(SelectedPartitionNames);
            e.Result = retSecondPhase;
            // Limited also counts as a result to show, whereas the first phase moves on only on
            // Succeed.
            if (retSecondPhase.OperationStatus == ConvertOperationStatus.Succeed
                || retSecondPhase.OperationStatus == ConvertOperationStatus.Limited)
            {
                _view.ShowResultStatus();
            }

        }
    }
}
