using System;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DalneTec.Controls;
using DalneTec.Model;
using DalneTec.Presenter;
using DalneTec.Utils;

namespace DalneTec
{
    /// <summary>
    /// The shell: one page at a time fills the window. The home page stays for the life of the
    /// window and the current wizard is kept while tuning and the report are shown, so Back can
    /// return to it; every other page is disposed when it is left.
    /// </summary>
    public class MainWindow : Form
    {
        private readonly HomePanel3 _home;
        private Control _wizard;
        private Control _page;

        /// <summary>
        /// The wizard page that the report page's Back returns to.
        /// </summary>
        public SlidePanels _previousPanel;

        public MainWindow()
        {
            // Toasts anchor on this window, and a page's constructor may already raise one.
            WindowManager.MainWindow = this;
            Text = "BranoRex";
            Font = new Font("Arial", 9F);
            BackColor = Color.White;
            ClientSize = new Size(1024, 700);
            MinimumSize = new Size(800, 600);
            StartPosition = FormStartPosition.CenterScreen;
            _home = new HomePanel3();
            ShowHome();
        }

        internal void ShowPage(Control page)
        {
            if (_page == page)
                return;
            Control old = _page;
            _page = page;
            page.Dock = DockStyle.Fill;
            if (!Controls.Contains(page))
                Controls.Add(page);
            page.Visible = true;
            page.BringToFront();
            if (old == null)
                return;
            old.Visible = false;
            if (old != _home && old != _wizard)
                DropPage(old);
        }

        private void DropPage(Control page)
        {
            Controls.Remove(page);
            // The page may be leaving from inside one of its own handlers.
            if (IsHandleCreated)
                BeginInvoke((MethodInvoker)page.Dispose);
            else
                page.Dispose();
        }

        private void StartWizard(Control wizard)
        {
            ShowPage(wizard);
            if (_wizard != null && _wizard != wizard)
                DropPage(_wizard);
            _wizard = wizard;
        }

        public void ShowHome()
        {
            _home.SetLicenseButton(ConverterManager.Instance.IsActivated);
            _home.SetMetroAnimation(true);
            ShowPage(_home);
            if (_wizard != null)
            {
                DropPage(_wizard);
                _wizard = null;
            }
        }

        public void StartMore()
        {
            ShowSettings(false);
        }

        private void ShowSettings(bool isFromLicense)
        {
            SysSettingPanel settings = new SysSettingPanel();
            ShowPage(settings);
            settings.SetInitialTab(isFromLicense);
        }

        public void StartCiscoConversion()
        {
            StartWizard(new MainWizardPanel(Vendors.Cisco));
        }

        public void StartCheckPointConversion()
        {
            StartWizard(new P1WizardPanel());
        }

        public void StartJuniperConversion()
        {
            StartWizard(new MainWizardPanel(Vendors.Juniper));
        }

        public void StartMcAfeeConversion()
        {
            StartWizard(new MainWizardPanel(Vendors.McAfee));
        }

        public void StartSonicwallConversion()
        {
            StartWizard(new MainWizardPanel(Vendors.Sonicwall));
        }

        /// <summary>
        /// Unlicensed, this tile reads "License Activation" and opens the License page instead.
        /// </summary>
        public void StartPANtoConversion()
        {
            if (!ConverterManager.Instance.IsActivated)
            {
                ShowSettings(true);
                return;
            }
            StartWizard(new MainWizardPanel(Vendors.PAN));
        }

        public void StartLucentConversion()
        {
            StartWizard(new MainWizardPanel(Vendors.Lucent));
        }

        public void StartTippingPointConversion()
        {
            StartWizard(new MainWizardPanel(Vendors.TippingPoint));
        }

        public void StartGaldaviaGateConversion()
        {
            StartWizard(new MainWizardPanel(Vendors.Garleto));
        }

        public void FinishToTuningForm(SlidePanels from)
        {
            ShowPage(new TuningPanel(from));
        }

        public void NavigateToReport(SlidePanels from)
        {
            ResultPanel page = new ResultPanel(from);
            ShowPage(page);
            new ResultPresenter(page).ShowResult();
        }

        public void BackToWizardForm(SlidePanels preWizard)
        {
            if (_wizard != null)
                ShowPage(_wizard);
            else
                ShowHome();
        }

        public void ShowRenewalDlg()
        {
            TaskDialog.Show(this, new TaskDialogInfo("License Renewal", eTaskDialogIcon.Lock,
                "Your license expires on " + ConverterManager.Instance.ExpireDate.ToShortDateString() + ".",
                "To renew it, send your machine code to feedback@converter.example:\r\n" + MachineCode() +
                "\r\nThen load the new license file on the License page.",
                eTaskDialogButton.Ok, eTaskDialogBackgroundColor.Default));
        }

        public void ShowHowToBuyDlg()
        {
            TaskDialog.Show(this, new TaskDialogInfo("How to Buy", eTaskDialogIcon.Help,
                "This copy runs as a trial version.",
                "To buy a license, send your machine code to feedback@converter.example:\r\n" + MachineCode() +
                "\r\nThen load the license file you receive on the License page.",
                eTaskDialogButton.Ok, eTaskDialogBackgroundColor.Default));
        }

        private static string MachineCode()
        {
            try
            {
                return ConverterManager.Instance.HWID;
            }
            catch (Exception)
            {
                return Constants.MESSAGE_ERROR_LICENSE_HWID;
            }
        }
    }
}
