/*
 * Collects a source configuration path and, for some vendors, a target file, an optional route
 * file or a device login, and reports whether the input is usable. The constructor applies
 * vendor-specific labels and visibility. SetSecondPanel and OnVisibleChanged read _model, so
 * VenderModel must be set before they run. The browsed source path is cached in _ConfigFilePath
 * and reconciled with the text box by ConfigFilePath. ValidateInput checks the fields, and
 * ValidateAPIInput builds a REST job and attaches it to the current convert job.
 */
using System;
using System.IO;
using System.Windows.Forms;
using DevComponents;
using DevComponents.DotNetBar;
using DalneTec.Model;
using DalneTec.Utils;

namespace DalneTec
{
    public partial class CiscoNewPanel : UserControl
    {
        /// <summary>
        /// Fixed at construction; every vendor-specific branch below reads it.
        /// </summary>
        private Vendors _vendor;
        /// <summary>
        /// Holds the enum default until VenderModel is assigned, so model checks made before then
        /// compare against that default.
        /// </summary>
        private VendorModels _model;
        public CiscoNewPanel(Vendors vendor)
        {
            _vendor = vendor;
            InitializeComponent();
            // Must follow InitializeComponent because it changes properties on the controls that
            // call creates.
            InitializeSpecialty();
            cbBatchMode.Checked = false;
            cbBatchMode.Visible = false;
        }

        public VendorModels VenderModel
        {
            set
            {
                _model = value;
            }
        }

        private void InitializeSpecialty()
        {
            // Lucent takes a folder rather than a file, so its heading and note differ and the
            // help link is shown.
            if (_vendor == Vendors.Lucent)
            {
                this.llConfig.Visible = true;
                this.cbBatchMode.Visible = false;
                this.labelX1.Text = "<font color=\"#595959\"><b>Source Configuration Folder</b></font>";
                this.lblLucentNote.Visible = true;
            }
            // Only Garleto and Cisco have a target section; SetSecondPanel can hide it again by
            // model.
            this.grpFtntTarget.Visible = _vendor == Vendors.Garleto || _vendor == Vendors.Cisco;
            this.lblCiscoTarget.Visible = _vendor == Vendors.Garleto || _vendor == Vendors.Cisco; ;

            if (_vendor == Vendors.Cisco)
            {
                this.lblCiscoTarget.Text = "<font color=\"#595959\"><b>Cisco Route File(Optional)</b></font>";
            }
        }

        /// <summary>
        /// For Garleto, API mode shows the IP, user and password inputs and hides the target file
        /// box; otherwise the reverse. For Cisco, the whole target section is hidden for IOSXR and
        /// NEXUS models. Other vendors are left unchanged.
        /// </summary>
        public void SetSecondPanel(bool IsAPIMode)
        {
            if (_vendor == Vendors.Garleto)
            {
                lblCiscoTarget.Text = "<font color=\"#595959\"><b>Target Device</b></font>";
                lblTargetIP.Visible = IsAPIMode;
                lblUserName.Visible = IsAPIMode;
                lblPassword.Visible = IsAPIMode;

                txtTargetIP.Visible = IsAPIMode;
                txtUserName.Visible = IsAPIMode;
                txtPassword.Visible = IsAPIMode;
                txtFtntTargetConfig.Visible = !IsAPIMode;
                btnFtntTargetConfigBrowse.Visible = !IsAPIMode;
            }
            else if (_vendor == Vendors.Cisco)
            {
                grpFtntTarget.Visible = _model != VendorModels.IOSXR && _model != VendorModels.NEXUS;
                lblCiscoTarget.Visible = _model != VendorModels.IOSXR && _model != VendorModels.NEXUS;
            }
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (this.Visible)
            {
                // Recomputed on every showing so the note follows whichever model was set since
                // the last time the control was visible.
                lblCiscoNote.Visible = _model == VendorModels.ASA || _model == VendorModels.FWSM || _model == VendorModels.PIX;
            }
        }

        private void btnBrowseConfig_Click(object sender, EventArgs e)
        {
            if (_vendor == Vendors.Lucent)
            {
                FolderBrowserDialog dialog = new FolderBrowserDialog();
                // Seeds the dialog with the current folder only when the box is not blank.
                if (txtConfigFile.Text.Trim() != "")
                {
                    dialog.SelectedPath = txtConfigFile.Text;
                }
                if (dialog.ShowDialog(this.FindForm()) == DialogResult.OK)
                {
                    this.txtConfigFile.Text = dialog.SelectedPath;
                    // A folder has no file name, so fileName is stored empty, matching what the
                    // getter produces for Lucent.
                    this._ConfigFilePath = new ConfigPath { fileName = "", filePath = dialog.SelectedPath };
                }
            }
            else
            {
                OpenFileDialog openFileDialog = new OpenFileDialog();
                openFileDialog.Multiselect = false;
                if (openFileDialog.ShowDialog(this.FindForm()) == DialogResult.OK)
                {
                    _ConfigFilePath = new ConfigPath();
                    _ConfigFilePath = new ConfigPath { filePath = openFileDialog.FileName, fileName = openFileDialog.SafeFileName };
                    this.txtConfigFile.Text = openFileDialog.FileName;
                }
            }
        }

        private ConfigPath _ConfigFilePath;

        /// <summary>
        /// The cached object is returned only while its filePath still equals the untrimmed box
        /// text. Otherwise a fresh ConfigPath is built from the trimmed text. For example,
        /// "C:\cfg\run.txt" gives fileName "run.txt", and a text with no separator gives
        /// LastIndexOfAny -1 + 1 = 0, so fileName is the whole string.
        /// </summary>
        public ConfigPath ConfigFilePath
        {
            get
            {
                // A path typed into the box, rather than browsed to, is taken as it stands.
                if (_ConfigFilePath == null || _ConfigFilePath.filePath != txtConfigFile.Text)
                {
                    string path = txtConfigFile.Text.Trim();
                    return new ConfigPath { filePath = path, fileName = _vendor == Vendors.Lucent ? "" : path.Substring(path.LastIndexOfAny(new char[] { '\\', '/' }) + 1) };
                }
                return _ConfigFilePath;
            }
            set
            {
                // A null value is ignored and leaves both the cache and the box as they were. A
                // non-null value also fills the box, so the getter's comparison holds and returns
                // this object.
                if (value != null)
                {
                    this._ConfigFilePath = value;
                    this.txtConfigFile.Text = _ConfigFilePath.filePath;
                }
            }
        }

        /// <summary>
        /// On failure, focus and selection move to the offending box so the user sees which input
        /// is wrong. The API-mode branch returns false without moving focus.
        /// </summary>
        public bool ValidateInput(bool IsAPIMode)
        {
            if (_vendor == Vendors.Lucent)
            {
                // Rejects a bare drive root. For example, "C:\" trimmed of backslashes is "C:",
                // which equals its root "C:\" trimmed the same way.
                if (this.txtConfigFile.Text.Trim() == "" ||
                    this.txtConfigFile.Text.Trim(new char[] { '\\' }).ToUpper() == Path.GetPathRoot(this.txtConfigFile.Text).Trim(new char[] { '\\' }).ToUpper()
                    )
                {
                    this.txtConfigFile.Focus();
                    this.txtConfigFile.SelectAll();
                    return false;
                }
            }
            else
            {
                if (txtConfigFile.Text.Trim() == "" || !File.Exists(txtConfigFile.Text))
                {
                    this.txtConfigFile.Focus();
                    this.txtConfigFile.SelectAll();
                    return false;
                }
                // && binds tighter than ||, so this reads (Garleto without API mode) or Cisco.
                if (_vendor == Vendors.Garleto && !IsAPIMode || _vendor == Vendors.Cisco)
                {
                    // For Cisco the route file is optional, so an empty box passes, but a
                    // non-empty one must name an existing file. Garleto without API mode always
                    // requires an existing file.
                    if (_vendor == Vendors.Cisco && string.IsNullOrEmpty(txtFtntTargetConfig.Text.Trim()))
                    {
                        return true;
                    }
                    else if (string.IsNullOrEmpty(txtFtntTargetConfig.Text.Trim()) || !File.Exists(txtFtntTargetConfig.Text))
                    {
                        this.txtFtntTargetConfig.Focus();
                        this.txtFtntTargetConfig.SelectAll();
                        return false;
                    }
                }
                else if (_vendor == Vendors.Garleto)
                {
                    if (IsAPIMode)
                    {
                        // Only checks the IP format and that a user name is present; the password
                        // may be empty here.
                        if (!TuningUtil.IsIPAddress(txtTargetIP.Text) || String.IsNullOrEmpty(txtUserName.Text))
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// The job is attached to the current convert job only after its own ValidateInput
        /// succeeds. Any exception is shown as a warning and reported as false, so callers see a
        /// single boolean.
        /// </summary>
        public bool ValidateAPIInput()
        {
            try
            {
                RESTAPIJob apiJob = new RESTAPIJob(txtTargetIP.Text, txtUserName.Text, txtPassword.Text);
                bool isValid = apiJob.ValidateInput();
                if (!isValid)
                {
                    return false;
                }
                ConverterManager.Instance.CurrentConvertJob.APIJob = apiJob;
                return true;
            }
            catch (Exception ex)
            {
                WindowManager.ShowNotificationWarning(ex.Message);
                return false;
            }
        }


        internal void SetDemoMode(bool demoMode)
        {
            // Demo mode locks the source group and the target file inputs.
            groupPanel1.Enabled = !demoMode;
            txtFtntTargetConfig.Enabled = !demoMode;
            btnFtntTargetConfigBrowse.Enabled = !demoMode;

            if (demoMode == false)
            {
                // Leaving demo mode clears every input. Entering it unchecks batch mode, which
                // through cbBatchMode_CheckedChanged also clears the source path if batch mode had
                // been checked.
                this.txtConfigFile.Text = "";
                this.txtFtntTargetConfig.Text = "";
                this.txtTargetIP.Value = "";
                this.txtUserName.Text = "";
                this.txtPassword.Text = "";
            }
            else
            {
                cbBatchMode.Checked = false;
            }
        }

        private void llConfig_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Resolved against the process working directory, so the result depends on where the
            // program was started from.
            string targetFolder = Environment.CurrentDirectory + @"\about\lucent";
            if (Directory.Exists(targetFolder))
            {
                System.Diagnostics.Process.Start("explorer.exe", targetFolder);
            }
            else
            {
                WindowManager.ShowNotificationWarning("Oops! Files are missing, please update or reinstall the software.");
            }
        }

        private void cbBatchMode_CheckedChanged(object sender, EventArgs e)
        {
            this.txtConfigFile.Text = "";
            // The cache is dropped together with the text, so ConfigFilePath rebuilds from the
            // now-empty box.
            _ConfigFilePath = null;
        }

        /// <summary>
        /// FtntTargetConfigFile and CiscoRouteFile share one text box; which meaning applies
        /// depends on _vendor.
        /// </summary>
        public string FtntTargetConfigFile
        {
            get
            {
                return this.txtFtntTargetConfig.Text;
            }
            set
            {
                this.txtFtntTargetConfig.Text = value;
            }
        }

        public string CiscoRouteFile
        {
            get
            {
                return this.txtFtntTargetConfig.Text;
            }
            set
            {
                this.txtFtntTargetConfig.Text = value;
            }
        }

        private void btnTargetConfigBrowse_Click(object sender, EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                // The picked path is stored as is; whether the file exists is checked only in
                // ValidateInput.
                this.txtFtntTargetConfig.Text = dialog.FileName;
            }
        }
    }

}
