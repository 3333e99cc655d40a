/*
 * Shows the machine code and the licence state, and activates a licence file picked in a file
 * dialog. Initialize must be called after construction to fill the machine code and state fields.
 * btnLoad_Click passes the chosen path to Activate. Activate puts the new key into the shared
 * ConverterManager.Instance and validates it. If the key is refused, it restores the manager's
 * previous key, expiry and activation flag. If it is accepted, it saves the key to the manager's
 * licence file and asks the nearest SysSettingPanel ancestor to refresh its toolbar licence info.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DalneTec.Model;
using DalneTec.Utils;

namespace DalneTec.Controls
{
    /// <summary>
    /// The License tab: shows the machine code and the licence state, and activates a licence
    /// file. A file is kept only when the licence check accepts it.
    /// </summary>
    public class LicensePanel : UserControl
    {
        private readonly TextBox txtMachineCode = new TextBox();
        private readonly Label lblState = new Label();
        private readonly Button btnLoad = new Button();

        /// <summary>
        /// Controls are placed at fixed positions. The machine-code caption is a local, since it
        /// never changes after this.
        /// </summary>
        public LicensePanel()
        {
            Label lblMachineCode = new Label { Text = "Machine Code:", AutoSize = true, Location = new Point(40, 40) };
            txtMachineCode.ReadOnly = true;
            txtMachineCode.Location = new Point(150, 37);
            txtMachineCode.Width = 360;
            lblState.AutoSize = true;
            lblState.Location = new Point(40, 80);
            btnLoad.Text = "Load License File...";
            btnLoad.AutoSize = true;
            btnLoad.Location = new Point(40, 115);
            btnLoad.Click += btnLoad_Click;
            Controls.AddRange(new Control[] { lblMachineCode, txtMachineCode, lblState, btnLoad });
        }

        public void Initialize()
        {
            try
            {
                // Reading HWID may throw. If it does, the field is blanked, the error is logged
                // and shown, and the state label below is still filled.
                txtMachineCode.Text = ConverterManager.Instance.HWID;
            }
            catch (Exception ex)
            {
                txtMachineCode.Text = "";
                ConverterManager.Instance.CurrentCommonLogger.Error("Get machine code failed: " + ex.Message);
                WindowManager.ShowNotificationError(Constants.MESSAGE_ERROR_LICENSE_HWID);
            }
            ShowLicenseState();
        }

        private void ShowLicenseState()
        {
            // The text is built from the manager's current flags. That is why it is rebuilt after
            // every activation attempt, to show either the new licence or the restored one.
            lblState.Text = ConverterManager.Instance.IsActivated
                ? "Licensed. Expiration date: " + ConverterManager.Instance.ExpireDate.ToShortDateString()
                : "Trial version. Load a license file to activate.";
        }

        private void btnLoad_Click(object sender, EventArgs e)
        {
            // The using block disposes the dialog on every outcome. A cancelled dialog leaves the
            // licence untouched.
            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                dlg.Filter = "License files (*.lic)|*.lic|All files (*.*)|*.*";
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    Activate(dlg.FileName);
                }
            }
        }

        /// <summary>
        /// Loads the key, runs the licence check on it and, if it passes, stores it as the
        /// program's licence file. A refused key leaves the previous licence in place.
        /// </summary>
        internal bool Activate(string fileName)
        {
            LicenseKey key;
            try
            {
                // A file that cannot be read as a LicenseKey stops here, before the manager is
                // changed at all.
                key = new LicenseKey(fileName);
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentCommonLogger.Error("Load license file failed: " + fileName + "\r\n" + ex.Message);
                WindowManager.ShowNotificationError(Constants.MESSAGE_ERROR_LICENSE_FORMAT);
                return false;
            }

            ConverterManager manager = ConverterManager.Instance;
            // A snapshot of the manager's licence state, restored below if validation does not
            // activate the new key.
            LicenseKey oldKey = manager.CurrentLicenseKey;
            DateTime oldExpireDate = manager.ExpireDate;
            bool wasActivated = manager.IsActivated;
            manager.CurrentLicenseKey = key;
            // The flag is cleared first, so only ValidateLicense setting it back to true counts as
            // success. An activation left over from the previous key cannot make a bad file look
            // accepted.
            manager.IsActivated = false;
            try
            {
                // If ValidateLicense throws, the error is logged and handled like a refusal,
                // because IsActivated is still false after it.
                manager.ValidateLicense();
            }
            catch (Exception ex)
            {
                // No machine code (no engine): nothing can verify the key.
                manager.CurrentCommonLogger.Error("License validation failed: " + ex.Message);
            }
            if (!manager.IsActivated)
            {
                // The expiry is restored along with the key and flag, so a refused file leaves
                // none of the three as ValidateLicense may have left them.
                manager.CurrentLicenseKey = oldKey;
                manager.ExpireDate = oldExpireDate;
                manager.IsActivated = wasActivated;
                manager.CurrentCommonLogger.Error("License activation refused: " + fileName);
                WindowManager.ShowNotificationError(Constants.MESSAGE_ERROR_LICENSE_ACTIVATE);
                ShowLicenseState();
                return false;
            }

            try
            {
                // A failed save is only logged. The key stays active in the manager for this run
                // and the method still returns true.
                key.Save(manager.LicenseFile);
            }
            catch (Exception ex)
            {
                manager.CurrentCommonLogger.Error("Save license file failed: " + ex.Message);
            }
            ShowLicenseState();
            // Walks up the parent chain to the first SysSettingPanel. If the panel is not hosted
            // inside one, no toolbar refresh happens.
            Control c = Parent;
            while (c != null && !(c is SysSettingPanel))
            {
                c = c.Parent;
            }
            if (c != null)
            {
                ((SysSettingPanel)c).RefreshToobarLicenseInfo();
            }
            return true;
        }
    }
}
