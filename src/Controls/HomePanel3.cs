/*
 * A home screen that shows a grid of tiles, each of which starts a conversion through the
 * MainWindow form hosting this control. The tiles sit in itemContainer1 inside itemPanel1, and
 * OnSizeChanged keeps that panel centered. Most tile handlers first call SetMetroAnimation(false)
 * to stop tile frame rotation, then call one MainWindow method. SetLicenseButton lets the form
 * switch the license tile between two looks.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DalneTec.Controls
{
    public partial class HomePanel3 : UserControl
    {
        public HomePanel3()
        {
            InitializeComponent();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Centers itemPanel1 using integer division. With this control at 722 wide and the
            // panel at 730, Left = (722 - 730) / 2 = -4, so the panel hangs 4 pixels past each
            // side.
            itemPanel1.Left = (Width - itemPanel1.Width) / 2;
            itemPanel1.Top = (Height - itemPanel1.Height) / 2;
        }

        private void metroTileItem4_Click(object sender, EventArgs e)
        {
            // Rotation is halted before the main window takes over. The Cisco, Sonicwall, license,
            // Lucent, TippingPoint, Galdavia, Juniper and McAfee tile handlers all follow the same
            // pattern.
            SetMetroAnimation(false);
            (FindForm() as MainWindow).StartCheckPointConversion();
        }

        private void metroTileItem2_Click(object sender, EventArgs e)
        {
            SetMetroAnimation(false);
            (FindForm() as MainWindow).StartJuniperConversion();
        }

        private void metroTileItem3_Click(object sender, EventArgs e)
        {
            SetMetroAnimation(false);
            (FindForm() as MainWindow).StartCiscoConversion();
        }

        private void metroTileItem5_Click(object sender, EventArgs e)
        {
            SetMetroAnimation(false);
            (FindForm() as MainWindow).StartMcAfeeConversion();
        }

        private void tbHome_Click(object sender, EventArgs e)
        {
            (FindForm() as MainWindow).ShowHome();
        }

        private void tbClose_Click(object sender, EventArgs e)
        {
            (FindForm() as MainWindow).Close();
        }

        /// <summary>
        /// Unlike the other tile handlers, this one leaves tile rotation as it is.
        /// </summary>
        private void metroTileItem7_Click(object sender, EventArgs e)
        {
            (FindForm() as MainWindow).StartMore();
        }

        private void panelEx1_Click(object sender, EventArgs e)
        {

        }

        private void metroTileItem9_Click(object sender, EventArgs e)
        {
            SetMetroAnimation(false);
            (FindForm() as MainWindow).StartSonicwallConversion();
        }

        /// <summary>
        /// When false, the license tile becomes an activation entry; when true, it gets back its
        /// PaloAlto title and image. Only the title and image change, and the Click handler stays
        /// the same in both states.
        /// </summary>
        public void SetLicenseButton(bool isActivate)
        {
            if(!isActivate)
            {
                this.metroTileItemLicense.TitleText = "License Activation";
                this.metroTileItemLicense.Image = global::DalneTec.Properties.Resources.logo_activate;
                return;
            }
            this.metroTileItemLicense.TitleText = "PaloAlto to GaldaviaGate";
            this.metroTileItemLicense.Image = global::DalneTec.Properties.Resources.logo_pan;
        }

        /// <summary>
        /// Only four tiles are touched. Enabling sets fixed intervals that can differ from the
        /// starting ones: Cisco gets 6000 here but starts at 3500.
        /// </summary>
        public void SetMetroAnimation(bool enable)
        {
            metroTileItemCisco.AutoRotateFramesInterval = enable ? 6000 : 0;
            metroTileItemCP.AutoRotateFramesInterval = enable ? 5000 : 0;
            metroTileItemLucent.AutoRotateFramesInterval = enable ? 4000 : 0;
            metroTileItemSonicwall.AutoRotateFramesInterval = enable ? 3500 : 0;
        }

        private void metroTileItemLicense_Click(object sender, EventArgs e)
        {
            SetMetroAnimation(false);
            (FindForm() as MainWindow).StartPANtoConversion();
        }

        private void metroTileItemLucent_Click(object sender, EventArgs e)
        {
            SetMetroAnimation(false);
            (FindForm() as MainWindow).StartLucentConversion();
        }

        private void metroTileTippingPoint_Click(object sender, EventArgs e)
        {
            SetMetroAnimation(false);
            (FindForm() as MainWindow).StartTippingPointConversion();
        }

        private void metroTileItemGaldavia_Click(object sender, EventArgs e)
        {
            SetMetroAnimation(false);
            (FindForm() as MainWindow).StartGaldaviaGateConversion();
        }
    }
}
