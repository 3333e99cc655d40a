/*
 * Shows the running version and the last known latest version, asks an update engine whether a
 * newer build exists, and records the outcome in application settings. The settings keys
 * AutoUpdate, LastUpdate, LatestVersion, UpdateDescriptionFile and DownloadPath are the state
 * shared between runs and between the methods here. When auto update is on, construction calls
 * Initialize, which compares today's date with LastUpdate and starts the background check only
 * when LastUpdate is an earlier day. The Update button runs the same check on the UI thread and
 * then walks the user through download and installation dialogs.
 */
using System;
using System.IO;
using System.Configuration;
using System.Windows.Forms;
using System.Security;
using System.Security.Principal;
using System.Security.AccessControl;
using System.Threading;
using System.Threading.Tasks;

using DalneTec.Utils;
using DalneTec.Model;
using DalneTec.MessageProcessor;
using DalneTec.Forms;

namespace DalneTec.Controls
{
    public partial class UpdatePanel : System.Windows.Forms.UserControl 
    {
        /// <summary>
        /// Initialize writes into the controls, so they are built first. When the AutoUpdate
        /// setting is anything but the exact string "true", Initialize is not run here and the
        /// boxes keep the text set in InitializeComponent until a caller invokes it.
        /// </summary>
        public UpdatePanel()
        {
            InitializeComponent();
            if (AppConfigHelper.GetAppSettingValue("AutoUpdate") == "true")
            {
                Initialize();
            }
        }
        /// <summary>
        /// After the version panel loaded, check the version information automatically or manually this flag will be changes. 
        /// </summary>
        public void Initialize()
        {
            // Exceptions from reading settings or from compare_date land in this catch, which both
            // logs them and shows them to the user. One example is a LastUpdate shorter than ten
            // characters.
            try
            {
                txtUpdateUri.Text = AppConfigHelper.GetAppSettingValue("UpdateDescriptionFile"); ;
                // chkAutoupdate_CheckedChanged is wired in InitializeComponent, so whenever this
                // assignment changes Checked, that handler writes the same value straight back to
                // AutoUpdate and the setting ends up unchanged.
                if (AppConfigHelper.GetAppSettingValue("AutoUpdate") == "true")
                {
                    chkAutoupdate.Checked = true;
                }
                else
                {
                    chkAutoupdate.Checked = false;
                }
                // The current version comes from the Version and BuildNumber constants and
                // replaces the designer's text. LatestVersion shows whatever the last saved check
                // stored.
                textBoxCurrentVer.Text = Constants.Version + " Build " + Constants.BuildNumber;
                textBoxLatestVer.Text = AppConfigHelper.GetAppSettingValue("LatestVersion");
                // Both dates use the yyyy-MM-dd layout, which compare_date parses by fixed
                // character positions.
                string current_date = DateTime.Now.ToString("yyyy-MM-dd");
                string last_update = AppConfigHelper.GetAppSettingValue("LastUpdate");
                ConverterManager.Instance.CurrentLogger.Info("Initialize last update date " + last_update + " current date " + current_date + "\r\n");

                // This is true only when today is strictly after LastUpdate, so a check that saved
                // today's date is not repeated until a later day. A LastUpdate in the future also
                // suppresses the check.
                if (compare_date(current_date, last_update)){
                    ConverterManager.Instance.CurrentLogger.Info("Compare date and return true, next step will run the update process.\r\n");
                    // Only the engine's check runs off the calling thread, so the panel appears without
                    // waiting for the network and the controls are read and written on their own thread.
                    UpdateVersionInfo();
                }
                
            }
            catch (Exception e)
            {
                ConverterManager.Instance.CurrentCommonLogger.Error("Update Panel Initialize Exception\r\n" + e.Message);
                WindowManager.ShowNotificationError(e.Message);
            }
        }

        /// <summary>
        /// Parses two yyyy-MM-dd strings by position: year from characters 0-3, month from 5-6 and
        /// day from 8-9. It returns true only when current is a later calendar day than lastupdate.
        /// Inputs shorter than ten characters make Substring throw, and non-digit fields make
        /// Convert.ToInt32 throw; both exceptions propagate to the caller.
        /// </summary>
        private static Boolean compare_date(string current, string lastupdate)
        {
            int c_year = 0;
            int c_month = 0;
            int c_day = 0;

            int l_year = 0;
            int l_month = 0;
            int l_day = 0;

            c_year = System.Convert.ToInt32(current.Substring(0, 4));
            c_month = System.Convert.ToInt32(current.Substring(5, 2));
            c_day = System.Convert.ToInt32(current.Substring(8, 2));

            l_year = System.Convert.ToInt32(lastupdate.Substring(0, 4));
            l_month = System.Convert.ToInt32(lastupdate.Substring(5, 2));
            l_day = System.Convert.ToInt32(lastupdate.Substring(8, 2));

            // Year, then month, then day decide the order. Example: current 2024-03-05 against
            // lastupdate 2024-02-28 gives equal years and 3 > 2, so the result is true. Against
            // 2024-03-05 every field ties and the result is false.
            if (c_year > l_year)
                return true;
            else if (c_year == l_year) {
                if (c_month > l_month)
                {
                    return true;
                }
                else if (c_month == l_month)
                {
                    if (c_day > l_day)
                    {
                        return true;
                    }
                    else if (c_day == l_day){
                        return false;
                    }
                    else if (c_day < l_day) {
                        return false;
                    }
                }
                else if (c_month < l_month) {
                    return false;
                }
            }
            else if (c_year < l_year)
                return false;

            // Every combination of year, month and day is handled above, so this line only gives
            // the method a return value on all paths.
            return false;
        }
        /// <summary>
        /// Validates the hidden update-site box with MiscUtil.IsUri. On failure it warns the user
        /// and selects the text for editing. Both update paths call it first and do nothing further
        /// when it returns false.
        /// </summary>
        public bool UpdateSoftwareupdateURI()
        {
            if (MiscUtil.IsUri(txtUpdateUri.Text))
            {
                return true;
            }
            else
            {
                WindowManager.ShowNotificationWarning("Please enter a valid software update site.");
                txtUpdateUri.SelectAll();
                return false;
            }
        }


        /// <summary>
        /// Reports whether the directory's access rules, explicit and inherited, grant read to some
        /// identity while no rule denies it. A rule counts only if it carries every bit of
        /// FileSystemRights.Read. A single matching Deny outweighs any number of Allow rules. Rules
        /// are not filtered by the current user, so the answer concerns the folder's rules as a
        /// whole.
        /// </summary>
        public bool CanRead(string path)
        {
            bool readAllowed = false;
            bool readDenied = false;
            DirectorySecurity accessControlList;
            try
            {
                // A missing path or a lack of permission to read the ACL throws here. Those
                // exceptions are not caught in this method and reach the caller.
                accessControlList = Directory.GetAccessControl(path);
            }
            catch (PlatformNotSupportedException)
            {
                // No ACLs to inspect (Mono on Linux): the folder that exists counts as readable.
                return true;
            }
            if (accessControlList == null)
                return false;
            AuthorizationRuleCollection accessRules = accessControlList.GetAccessRules(true, true, typeof(System.Security.Principal.SecurityIdentifier));
            if (accessRules == null)
                return false;
            foreach (FileSystemAccessRule rule in accessRules)
            {
                // Example: a rule granting only ReadData lacks the other Read bits and is skipped,
                // while FullControl contains all of them and counts.
                if ((FileSystemRights.Read & rule.FileSystemRights) != FileSystemRights.Read) continue;
                if (rule.AccessControlType == AccessControlType.Allow)
                    readAllowed = true;
                else if (rule.AccessControlType == AccessControlType.Deny)
                    readDenied = true;
            }
            return readAllowed && !readDenied;
        }

        /// <summary>
        /// Background counterpart of btnGo_Click, with the same URI check, directory creation and
        /// result handling. It never saves UpdateDescriptionFile or DownloadPath, shows no dialogs
        /// and never starts a download. Because it is async void, it returns to Initialize at the
        /// first await, so Initialize's catch cannot see later failures; the inner try covers them
        /// instead.
        /// </summary>
        private async void UpdateVersionInfo()
        {
            int result = 0;
            string updatefile = "";
            string cersig = "";
            string filesig = "";
            string pes = "";
            string scr = "";
            string build = "";
            string desc = "";
            string version = "";
            
            ConverterManager.Instance.CurrentLogger.Info("Check new version for BranoRex\r\n");
            //1. update the url information.
            if (UpdateSoftwareupdateURI())
            {
                try
                {
                    ConverterManager.Instance.CurrentLogger.Info("Update url " + txtUpdateUri + "\r\n");
                    //2. If download path is specified that go to download directory.
                    string downloaddir = txtDownloadPath.Text;
                    // The engine receives this folder for both of its directory arguments, so the
                    // folder must exist before the call. CreateDirectory also builds any missing
                    // parent folders.
                    if (!Directory.Exists(downloaddir))
                    {
                        Directory.CreateDirectory(downloaddir);
                    }

                    //3. If there is a new version then display the version in version panel and if not then do nothing.
                    result = await Task.Run(() => EngineInvoker.Instance.InvokeEngineUpdateCheck(downloaddir, downloaddir, out updatefile, out cersig, out filesig,
                        out pes, out build, out scr, out desc, out version));
                    //update last update time.
                    ConverterManager.Instance.CurrentLogger.Info("Update url check new version " + version + " build " + build + "\r\n");
                    // 0 means the engine found a newer build. The listed negative codes still come
                    // with version data and are shown and saved the same way. Any other code
                    // leaves LastUpdate untouched, so the check is tried again the next time
                    // Initialize runs.
                    if (result == 0)
                    {
                        ConverterManager.Instance.CurrentLogger.Info("Got new version, ask for download and installation\r\n");
                        // A five-character build is cut to its last four characters, matching the
                        // four-digit build shown for the current version; for example, 00344
                        // becomes 0344. Other lengths are shown as received.
                        if (build.Length == 5)
                        {
                            build = build.Remove(0, 1);
                        }
                        textBoxLatestVer.Text = version + " Build " + build;

                        string temp_date = System.DateTime.Now.ToString("yyyy-MM-dd");
                        // Saved to the settings file, which every read above goes to, so later reads
                        // in this session see the new value.
                        AppConfigHelper.SaveAppSettingValue("LastUpdate", temp_date);
                        // The formatted box text, not the raw version, is saved, so Initialize can
                        // put it back into the box unchanged.
                        AppConfigHelper.SaveAppSettingValue("LatestVersion", textBoxLatestVer.Text);
                        ConverterManager.Instance.CurrentLogger.Info("Set last update date " + temp_date + ", latest version " + textBoxLatestVer.Text + "\r\n");
                    }
                    else if (result == -1 || result == -5 || result == -6 || result == -7 || result == -101 || result == -102 || result == -103)
                    {
                        ConverterManager.Instance.CurrentLogger.Info("Dispaly the newest version only: " + version + " build " + build + "\r\n");
                        if (build.Length == 5)
                        {
                            build = build.Remove(0, 1);
                        }
                        textBoxLatestVer.Text = version + " Build " + build;

                        string temp_date = System.DateTime.Now.ToString("yyyy-MM-dd");
                        AppConfigHelper.SaveAppSettingValue("LastUpdate", temp_date);
                        AppConfigHelper.SaveAppSettingValue("LatestVersion", textBoxLatestVer.Text);
                    }
                }
                catch (Exception ex)
                {
                    ConverterManager.Instance.CurrentLogger.Error("Check Failed: " + ex.Message + "\r\n");
                }
            }
        }

        /// <summary>
        /// Manual path, run on the UI thread, so the engine call blocks the window until it
        /// returns. Unlike the background check, it persists the update site and, when readable,
        /// the download folder. For a new build it then offers download and installation through
        /// modal dialogs.
        /// </summary>
        private void btnGo_Click(object sender, EventArgs e)
        {
            int result = 0;
            string updatefile = "";
            string cersig = "";
            string filesig = "";
            string pes = "";
            string scr = "";
            string build = "";
            string desc = "";
            string version = "";
            ConverterManager.Instance.CurrentLogger.Info("Check new version for BranoRex\r\n");
            //1. update the url information.
            if (UpdateSoftwareupdateURI())
            {
                try
                {
                    
                    //save the update uri information.
                    AppConfigHelper.SaveAppSettingValue("UpdateDescriptionFile", txtUpdateUri.Text);

                    ConverterManager.Instance.CurrentLogger.Info("Update url " + txtUpdateUri + "\r\n");
                    //2. If download path is specified that go to download directory.
                    string downloaddir = txtDownloadPath.Text;
                    // DownloadPath is saved only for a folder that already existed and passes
                    // CanRead. A folder created on this click is used but not saved until a later
                    // click finds it in place.
                    if (Directory.Exists(downloaddir))
                    {
                        if (CanRead(downloaddir))
                        {
                            //save the downloaded local directory 
                            AppConfigHelper.SaveAppSettingValue("DownloadPath", downloaddir);
                        }
                    }
                    else
                    {
                        Directory.CreateDirectory(downloaddir);
                    }

                    //3. If there is a new version then display the version in version panel and if not then do nothing.
                    result = EngineInvoker.Instance.InvokeEngineUpdateCheck(downloaddir, downloaddir, out updatefile, out cersig, out filesig,
                        out pes, out build, out scr, out desc, out version);
                    //update last update time.
                    ConverterManager.Instance.CurrentLogger.Info("Update url check new version " + version + " build " + build + "\r\n");
                    // Result codes drive three outcomes. Code 0 offers a download. The listed
                    // codes update the display and settings and then explain themselves in a
                    // message box. All other codes are only logged, and nothing is saved.
                    if (result == 0)
                    {
                        ConverterManager.Instance.CurrentLogger.Info("Got new version, ask for download and installation\r\n");
                        if (build.Length == 5)
                        {
                            build = build.Remove(0, 1);
                        }
                        textBoxLatestVer.Text = version + " Build " + build;

                        string temp_date = System.DateTime.Now.ToString("yyyy-MM-dd");
                        AppConfigHelper.SaveAppSettingValue("LastUpdate", temp_date);
                        AppConfigHelper.SaveAppSettingValue("LatestVersion", textBoxLatestVer.Text);
                        ConverterManager.Instance.CurrentLogger.Info("Set last update date " + temp_date + ", latest version " + textBoxLatestVer.Text + "\r\n");
                        //if there is a new version then popup form to prepare download with proper value.
                        DevComponents.DotNetBar.TaskDialogInfo dlg = new DevComponents.DotNetBar.TaskDialogInfo("Download Comfirmation", DevComponents.DotNetBar.eTaskDialogIcon.Application, "Do you want to download the latest version " + textBoxLatestVer.Text + "?", "Click [OK] to continue\r\nClick [Cancel] to return", DevComponents.DotNetBar.eTaskDialogButton.Ok | DevComponents.DotNetBar.eTaskDialogButton.Cancel, DevComponents.DotNetBar.eTaskDialogBackgroundColor.Default, null, null, null, "", null, true);
                        // Only an explicit Cancel stops here; any other dialog result continues to
                        // the download.
                        DevComponents.DotNetBar.eTaskDialogResult r = DevComponents.DotNetBar.TaskDialog.Show(this.FindForm(), dlg);

                        if (r == DevComponents.DotNetBar.eTaskDialogResult.Cancel)
                        {
                            MessageBox.Show("Cancel download the latest version ...");
                            ConverterManager.Instance.CurrentLogger.Info("Cancle download\r\n");
                            return;
                        }
                        // The main window is hidden while the modal UpdateWindow runs and is shown
                        // again when that window closes with OK or Cancel. The engine's out values
                        // are passed to it as received, except build, which may already have lost
                        // its leading character above.
                        WindowManager.MainWindow.Hide();
                        UpdateWindow w = new UpdateWindow(downloaddir, updatefile, cersig, filesig, pes, build, scr, desc, version);
                        DialogResult downloadResult = w.ShowDialog();
                        if (downloadResult == DialogResult.OK)
                        {
                            WindowManager.MainWindow.Visible = true;
                            ConverterManager.Instance.CurrentLogger.Info("Download finished, ask for installation\r\n");
                            dlg = new DevComponents.DotNetBar.TaskDialogInfo("Install Comfirmation", DevComponents.DotNetBar.eTaskDialogIcon.Application, "Do you want to install the latest version " + textBoxLatestVer.Text + "?", "Click [OK] to install\r\nClick [Cancel] to return", DevComponents.DotNetBar.eTaskDialogButton.Ok | DevComponents.DotNetBar.eTaskDialogButton.Cancel, DevComponents.DotNetBar.eTaskDialogBackgroundColor.Default, null, null, null, "", null, true);
                            r = DevComponents.DotNetBar.TaskDialog.Show(this.FindForm(), dlg);

                            if (r == DevComponents.DotNetBar.eTaskDialogResult.Ok)
                            {
                                ConverterManager.Instance.CurrentLogger.Info("Installation process\r\n");
                                // Administrator membership decides how installation starts. An
                                // administrator runs BranoRex.exe from the download folder
                                // directly, with UseShellExecute off. Anyone else only has the
                                // folder path passed to Process.Start.
                                WindowsPrincipal pricipal = new WindowsPrincipal(WindowsIdentity.GetCurrent());
                                bool hasAdministrativeRight = pricipal.IsInRole(WindowsBuiltInRole.Administrator);
                                if (hasAdministrativeRight)
                                {
                                    MessageBox.Show("you are an administrator");
                                    System.Diagnostics.ProcessStartInfo startInfo = new System.Diagnostics.ProcessStartInfo();
                                    startInfo.CreateNoWindow = false;
                                    startInfo.UseShellExecute = false;
                                    startInfo.FileName = downloaddir + @"\BranoRex.exe";
                                    System.Diagnostics.Process.Start(startInfo);
                                }
                                else
                                {
                                    MessageBox.Show("You are not an administrator");
                                    System.Diagnostics.Process.Start(downloaddir);    
                                }
                                return;
                            }
                        }
                        else if(downloadResult == DialogResult.Cancel)
                        {
                            WindowManager.MainWindow.Visible = true;
                        }
                    }
                    else if (result == -1 || result == -5 || result == -6 || result == -7 || result == -101 || result == -102 || result == -103)
                    {
                        ConverterManager.Instance.CurrentLogger.Info("Dispaly the newest version only: " + version + " build " + build + "\r\n");
                        if (build.Length == 5)
                        {
                            build = build.Remove(0, 1);
                        }
                        textBoxLatestVer.Text = version + " Build " + build;

                        // Saving today's date here means the automatic check in Initialize will
                        // not repeat today, even for codes such as -5 or -101 that report a
                        // problem.
                        string temp_date = System.DateTime.Now.ToString("yyyy-MM-dd");
                        AppConfigHelper.SaveAppSettingValue("LastUpdate", temp_date);
                        AppConfigHelper.SaveAppSettingValue("LatestVersion", textBoxLatestVer.Text);

                        if (result == -1)
                        {
                            MessageBox.Show("Already up to date!");
                        }
                        else if (result == -5)
                        {
                            MessageBox.Show("Unauthorized user cannot download the latest version!");
                        }
                        else if (result == -6)
                        {
                            MessageBox.Show("The downloading is cancelled!");
                        }
                        else if (result == -7)
                        {
                            MessageBox.Show("Failed to create log file!");
                        }
                        else if (result == -101)
                        {
                            MessageBox.Show("License date expired, please renewal it with FDN!");
                        }
                        else if (result == -102)
                        {
                            MessageBox.Show("Invalid license date within license file!");
                        }
                        else if (result == -103)
                        {
                            MessageBox.Show("Invalid build date within application!");
                        }
                    }
                    else if (result == -2)
                    {
                        // Timeout, generic, network and missing-entry results are logged only. The
                        // user sees no message and LastUpdate keeps its old value.
                        ConverterManager.Instance.CurrentLogger.Info("Connection timeout\r\n");
                    }
                    else if (result == -3)
                    {
                        ConverterManager.Instance.CurrentLogger.Info("Generic problem\r\n");
                    }
                    else if (result == -4)
                    {
                        ConverterManager.Instance.CurrentLogger.Info("Network connection problem\r\n");
                    }
                    else if (result == -8)
                    {
                        ConverterManager.Instance.CurrentLogger.Info("No entry found on FDS server\r\n");
                    }
                    else
                    {
                        // Any code not named above, including positive values, ends here.
                        ConverterManager.Instance.CurrentLogger.Info("Unknown type error\r\n");
                    }
                }
                catch (Exception ex)
                {
                    // Errors are only logged here, with no message to the user, unlike
                    // Initialize's catch, which also shows a notification.
                    ConverterManager.Instance.CurrentLogger.Error("Check Failed: " + ex.Message + "\r\n");
                }
            }
        }

        /// <summary>
        /// Writes the lowercase strings "true" and "false". The constructor and Initialize test for
        /// exactly "true", so any other stored value counts as off. The new setting takes effect at
        /// the next construction, not on the current panel.
        /// </summary>
        private void chkAutoupdate_CheckedChanged(object sender, EventArgs e)
        {
            if (chkAutoupdate.Checked)
            {
                AppConfigHelper.SaveAppSettingValue("AutoUpdate", "true");
            }
            else
            {
                AppConfigHelper.SaveAppSettingValue("AutoUpdate", "false");
            }
        }
    }
}
