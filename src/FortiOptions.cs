/*
 * Exposes conversion options as boolean properties, each reading and writing one check box or
 * radio button built in the designer partial. Two handlers react to changes: enabling the discard
 * option follows the grouped-output box, and checking the interface-mapping box raises a warning
 * notification.
 */
using System;
using System.Windows.Forms;
using DalneTec.Utils;

namespace DalneTec
{
    public partial class FortiOptions : UserControl
    {
        public FortiOptions()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs on each change of chkOutputPolicy, so chkDiscardUnused's Enabled state follows it
        /// only after the first change; both boxes start hidden.
        /// </summary>
        private void chkOutputPolicy_CheckedChanged(object sender, EventArgs e)
        {
            this.chkDiscardUnused.Enabled = this.chkOutputPolicy.Checked;
        }

        public bool MapObjects2Interface
        {
            get
            {
                return this.chkMpaObj2Itf.Checked;
            }
            set
            {
                this.chkMpaObj2Itf.Checked = value;
            }
        }

        public bool OutputObjUsedbyRule
        {
            get
            {
                return this.chkOutputPolicy.Checked;
            }
            set
            {
                this.chkOutputPolicy.Checked = value;
            }
        }

        public bool DiscardUnused
        {
            get
            {
                return this.chkDiscardUnused.Checked;
            }
            set
            {
                this.chkDiscardUnused.Checked = value;
            }
        }

        public bool IgnorePolicy
        {
            get
            {
                return this.chkIgnorePolicy.Checked;
            }
            set
            {
                this.chkIgnorePolicy.Checked = value;
            }
        }

        /// <summary>
        /// rdoFortiOS4 and rdoFortiOS5 share tableLayoutPanel1, so setting either property true
        /// unchecks the other. Setting one false does not check the other and can leave neither
        /// selected.
        /// </summary>
        public bool IsFortiOS4
        {
            get
            {
                return this.rdoFortiOS4.Checked;
            }
            set
            {
                this.rdoFortiOS4.Checked = value;
            }
        }

        public bool IsFortiOS5
        {
            get
            {
                return this.rdoFortiOS5.Checked;
            }
            set
            {
                this.rdoFortiOS5.Checked = value;
            }
        }

        public bool ConvertGroupPolicy
        {
            get
            {
                return this.chkConvertGP.Checked;
            }
            set
            {
                this.chkConvertGP.Checked = value;
            }
        }

        /// <summary>
        /// Fires on every check-state change, including changes made through MapObjects2Interface,
        /// so assigning true from code also shows the warning; unchecking shows nothing.
        /// </summary>
        private void chkMpaObj2Itf_CheckValueChanged(object sender, EventArgs e)
        {
            if (this.chkMpaObj2Itf.Checked)
            {
                WindowManager.ShowNotificationWarning(this, "When objects are translated, a reverse-look-up will take place and map address objects to relevant interfaces.\n Policies are verified when they are loaded on FortiOS, and FortiOS will reject the policy if there is any inconsistency.\n Some policies may be lost when loading the converted config on FortiGate. Please use this function carefully!");
            }
        }
    }
}
