/*
 * Fills the version, build and date labels when the settings panel is built, and routes toolbar
 * and tab clicks to the owning MainWindow, HelpManager and the child panels. License state is read
 * from ConverterManager.Instance by ReloadLicenseInfo, which sets which of the expiry label,
 * Renewal and Buy controls are visible. Callers use SetInitialTab to choose the About or License
 * tab and refresh that license state in one call. Tab changes and resizes re-center the child
 * panels through OnSizeChanged.
 */
using System;
using System.IO;
using System.Windows.Forms;
using DalneTec.Model;
using DalneTec.Utils;

namespace DalneTec.Controls
{
    public partial class SysSettingPanel : UserControl
    {
        /// <summary>
        /// Markup written into lbVersion; {0} receives the version text.
        /// </summary>
        private const string VersionFormat = "<font color=\"#ff0000\" size=\"14\"><b>BranoRex v{0} </b></font>";

        public SysSettingPanel()
        {
            InitializeComponent();

            // Taken only when the version, build number and build date all equal these hard-coded
            // values; any other combination shows the constants as they are.
            if ( Constants.Version == "5.0.0" && Constants.BuildNumber == "0001" && Constants.BuildDate == new DateTime( 2013, 4, 16, 22, 14, 0 ) )
            {
                // Development build: show the executable's creation date instead of the fixed build date
                lbVersion.Text = string.Format( VersionFormat, "5" );
                lblBuild.Text = "private build";
                FileInfo exeInfo = new FileInfo( Application.ExecutablePath );
                if ( exeInfo.Exists )
                {
                    // Falls back to the constant build date if the executable file cannot be
                    // found.
                    lblDate.Text = exeInfo.CreationTime.ToString( "MM/dd/yyyy" );
                }
                else
                {
                    lblDate.Text = Constants.BuildDate.ToShortDateString();
                }
            }
            else
            {
                lbVersion.Text = string.Format( VersionFormat, Constants.Version );
                lblBuild.Text = "Build " + Constants.BuildNumber;
                lblDate.Text = Constants.BuildDate.ToShortDateString();
            }
        }

        /// <summary>
        /// Both branches load the chosen tab's content directly, the About branch by calling its
        /// click handler, and both finish by reloading the license state.
        /// </summary>
        public void SetInitialTab( bool isFromLicense )
        {
            if ( !isFromLicense )
            {
                superTabControl1.SelectedTab = tabAbout;
                tabAbout_Click( this, new EventArgs() );
            }
            else
            {
                superTabControl1.SelectedTab = tabLicense;
                licensePanel1.Initialize();
            }
            ReloadLicenseInfo();
        }

        public void RefreshToobarLicenseInfo()
        {
            ReloadLicenseInfo();
            barToolbar.Refresh();
            barLabel.Refresh();
        }

        /// <summary>
        /// All three controls are hidden first, so each call sets visibility from the current
        /// license alone, whatever earlier calls showed.
        /// </summary>
        public void ReloadLicenseInfo()
        {
            barLabel.Visible = false;
            btnRenewal.Visible = false;
            btnBuy.Visible = false;

            if ( ConverterManager.Instance.IsActivated )
            {
                DateTime expireDate = ConverterManager.Instance.ExpireDate;
                // TimeSpan.Days drops the fraction, so 29.9 days left gives 29 and shows the
                // warning, 30.2 gives 30 and does not; an expired date gives a negative value and
                // also shows it.
                if ( ( expireDate - DateTime.Now ).Days < 30 )
                {
                    barLabel.Visible = true;
                    btnRenewal.Visible = true;
                    lbExpire.Text = "License Expiration Date : " + expireDate.ToShortDateString();
                }
            }
            else
            {
                // Unactivated copies get only the Buy button, never the expiry label.
                btnBuy.Visible = true;
            }
        }

        protected override void OnSizeChanged( EventArgs e )
        {
            base.OnSizeChanged( e );
            // Integer division centers each child in its tab page, e.g. height 579 and panel
            // height 500 give Top = 39.
            updatePanel1.Top = ( tabPanelUpdate.Height - updatePanel1.Height ) / 2;
            updatePanel1.Left = ( tabPanelUpdate.Width - updatePanel1.Width ) / 2;
            licensePanel1.Top = ( tabPanelLicense.Height - licensePanel1.Height ) / 2;
            licensePanel1.Left = ( tabPanelLicense.Width - licensePanel1.Width ) / 2;
            aboutBrowser.Top = ( tabPanelAbout.Height - aboutBrowser.Height ) / 2;
            aboutBrowser.Left = ( tabPanelAbout.Width - aboutBrowser.Width ) / 2;
        }

        private void tbHome_Click( object sender, EventArgs e )
        {
            ( this.FindForm() as MainWindow ).ShowHome();
        }

        private void superTabControl1_SelectedTabChanged( object sender, DevComponents.DotNetBar.SuperTabStripSelectedTabChangedEventArgs e )
        {
            // Re-running the centering means the tab just made visible is laid out for the current
            // size.
            OnSizeChanged( new EventArgs() );
        }

        private void btnExit_Click( object sender, EventArgs e )
        {
            ( this.FindForm() as MainWindow ).Close();
        }

        private void tbHelp_Click( object sender, EventArgs e )
        {
            // About and Proxy have no topic of their own and open the default help.
            if ( tabUpdate.IsSelected )
            {
                HelpManager.Instance.ShowHelp( "update" );
            }
            else if ( tabLicense.IsSelected )
            {
                HelpManager.Instance.ShowHelp( "license" );
            }
            else
            {
                HelpManager.Instance.ShowHelp();
            }
        }

        private void tabLicense_Click( object sender, EventArgs e )
        {
            licensePanel1.Initialize();
        }

        private void btnRenewal_Click( object sender, EventArgs e )
        {
            ( this.FindForm() as MainWindow ).ShowRenewalDlg();
        }

        private void btnBuy_Click( object sender, EventArgs e )
        {
            ( this.FindForm() as MainWindow ).ShowHowToBuyDlg();
        }

        private void tabAbout_Click( object sender, EventArgs e )
        {
            aboutBrowser.Navigate( Path.Combine( Application.StartupPath, "about/index.html" ) );
        }

        private void tabUpdate_Click( object sender, EventArgs e )
        {
            updatePanel1.Initialize();
        }
    }
}
