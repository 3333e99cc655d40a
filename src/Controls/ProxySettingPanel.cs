/*
 * Edits the proxy used for licence validation. The constructor lays out a check box, address and
 * port boxes and a Save button at fixed coordinates. OnLoad fills them from the two settings, and
 * Save checks them and writes them back through AppConfigHelper. The properties read and write the
 * controls directly, so the controls are the only state, and values set before load are
 * overwritten when OnLoad calls LoadSettings.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DalneTec.Utils;

namespace DalneTec.Controls
{
    /// <summary>
    /// The Proxy tab: the HTTP proxy that licence validation uses, saved as UseProxy ("true" or
    /// "false") and Proxy ("host:port") in the application settings.
    /// </summary>
    public class ProxySettingPanel : UserControl
    {
        private readonly CheckBox chkUseProxy = new CheckBox();
        private readonly TextBox txtAddress = new TextBox();
        private readonly TextBox txtPort = new TextBox();
        private readonly Button btnSave = new Button();

        public ProxySettingPanel()
        {
            chkUseProxy.Text = "Use HTTP proxy for license validation";
            chkUseProxy.AutoSize = true;
            chkUseProxy.Location = new Point(10, 8);
            Label lblAddress = new Label { Text = "Proxy address:", AutoSize = true, Location = new Point(10, 42) };
            txtAddress.Location = new Point(110, 39);
            txtAddress.Width = 180;
            Label lblPort = new Label { Text = "Port:", AutoSize = true, Location = new Point(300, 42) };
            txtPort.Location = new Point(340, 39);
            txtPort.Width = 60;
            btnSave.Text = "Save";
            btnSave.Location = new Point(10, 72);
            // The click discards SaveSettings' result, so the user learns the outcome only from
            // the notifications it shows.
            btnSave.Click += (sender, e) => SaveSettings();
            Controls.AddRange(new Control[] { chkUseProxy, lblAddress, txtAddress, lblPort, txtPort, btnSave });
        }

        public string ProxyAddress
        {
            get { return txtAddress.Text; }
            set { txtAddress.Text = value; }
        }

        public string ProxyPort
        {
            get { return txtPort.Text; }
            set { txtPort.Text = value; }
        }

        internal bool UseProxy
        {
            get { return chkUseProxy.Checked; }
            set { chkUseProxy.Checked = value; }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            LoadSettings();
        }

        internal void LoadSettings()
        {
            // Only the exact lowercase "true" checks the box; any other text, including "True",
            // leaves it unchecked.
            chkUseProxy.Checked = AppConfigHelper.GetAppSettingValue("UseProxy") == "true";
            // Splits on every colon: "host:8080" gives address "host" and port "8080", a value
            // with no colon leaves the port blank, and parts after a second colon are dropped.
            string[] proxy = AppConfigHelper.GetAppSettingValue("Proxy").Split(':');
            ProxyAddress = proxy[0];
            ProxyPort = proxy.Length > 1 ? proxy[1] : "";
        }

        /// <summary>
        /// A proxy in use needs an address and a port from 1 to 65535; otherwise nothing is saved.
        /// </summary>
        internal bool SaveSettings()
        {
            int port;
            // The port is parsed even when the proxy is off, but it blocks saving only when the
            // box is checked; "0" and "70000" fail the range, and "80x" fails parsing.
            bool portValid = int.TryParse(ProxyPort, out port) && port > 0 && port <= 65535;
            if (chkUseProxy.Checked && (ProxyAddress.Trim().Length == 0 || !portValid))
            {
                WindowManager.ShowNotificationWarning("Please enter a valid proxy address and port.");
                return false;
            }
            // With a blank address the Proxy setting is written blank whatever the port holds;
            // otherwise it is trimmed host, colon and trimmed port, the form LoadSettings splits.
            string proxy = ProxyAddress.Trim().Length == 0 ? "" : ProxyAddress.Trim() + ":" + ProxyPort.Trim();
            // The && short-circuits: if UseProxy is not saved, Proxy is not written and no success
            // message appears.
            bool saved = AppConfigHelper.SaveAppSettingValue("UseProxy", chkUseProxy.Checked ? "true" : "false")
                && AppConfigHelper.SaveAppSettingValue("Proxy", proxy);
            if (saved)
            {
                WindowManager.ShowNotificationInfo("Proxy settings saved.");
            }
            return saved;
        }
    }
}
