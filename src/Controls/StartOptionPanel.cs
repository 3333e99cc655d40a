/*
 * Builds the opening step for one vendor. The constructor fills the model list from ModelsOf and
 * the output and version lists with fixed choices. It then hands the panel to the loader chosen by
 * LoaderOf, which must come after InitializeComponent because the loader adds controls to
 * tableLayoutPanel4. The typed properties cast the combo boxes' selected items, and the plain bool
 * properties are tied to no control here.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DalneTec.Model;

namespace DalneTec.Controls
{
    /// <summary>
    /// First wizard step: source model, output format and version, and the vendor's conversion
    /// options. The option check boxes are put into tableLayoutPanel4 by the vendor's
    /// ConversionOptionLoader, which also copies their values back into the properties below.
    /// </summary>
    public class StartOptionPanel : UserControl
    {
        /// <summary>
        /// Internal so that code outside the panel, such as the loader, can reach these controls.
        /// </summary>
        internal TableLayoutPanel tableLayoutPanel4;
        internal Button btnMore;
        private ComboBox cmbModel;
        private ComboBox cmbOutput;
        private ComboBox cmbVersion;
        private CheckBox chkDemo;

        /// <summary>
        /// Set once in the constructor for the panel's vendor.
        /// </summary>
        internal ConversionOptionLoader Loader { get; private set; }

        public StartOptionPanel(Vendors vendor)
        {
            InitializeComponent();
            cmbModel.Items.AddRange(ModelsOf(vendor).Cast<object>().ToArray());
            // Every array from ModelsOf has at least one entry, so selecting index 0 succeeds for
            // each vendor.
            cmbModel.SelectedIndex = 0;
            cmbOutput.Items.AddRange(new object[] { GaldaviaModels.LORNELIO, GaldaviaModels.FMGR });
            cmbOutput.SelectedIndex = 0;
            cmbVersion.Items.AddRange(new object[] { GaldaviaOSVersion.OS52, GaldaviaOSVersion.OS54, GaldaviaOSVersion.OS56 });
            // Index 1 makes the middle entry, OS54, the default version.
            cmbVersion.SelectedIndex = 1;
            Loader = LoaderOf(vendor);
            Loader.FillOptionsToPanel(this);
        }

        private static VendorModels[] ModelsOf(Vendors vendor)
        {
            switch (vendor)
            {
                case Vendors.Cisco: return new[] { VendorModels.ASA, VendorModels.PIX, VendorModels.FWSM, VendorModels.IOS, VendorModels.IOSXR, VendorModels.NEXUS };
                case Vendors.Juniper: return new[] { VendorModels.ScreenOS, VendorModels.JunOS, VendorModels.JunosMX };
                case Vendors.Checkpoint: return new[] { VendorModels.SmartCenter, VendorModels.Provider1 };
                case Vendors.Sonicwall: return new[] { VendorModels.SonicOS };
                case Vendors.Lucent: return new[] { VendorModels.LucentBrick };
                case Vendors.PAN: return new[] { VendorModels.PAN };
                case Vendors.McAfee: return new[] { VendorModels.Sidewinder, VendorModels.SidewinderV8, VendorModels.StoneSoft };
                case Vendors.TippingPoint: return new[] { VendorModels.TPS };
                // A vendor with no case of its own gets the single LORNELIOConvert model, paired
                // with the GarletoOptionLoader that LoaderOf returns for it.
                default: return new[] { VendorModels.LORNELIOConvert };
            }
        }

        private static ConversionOptionLoader LoaderOf(Vendors vendor)
        {
            switch (vendor)
            {
                case Vendors.Cisco: return new CiscoOptionLoader();
                case Vendors.Juniper: return new JuniperOptionLoader();
                case Vendors.Checkpoint: return new CheckPointOptionLoader();
                case Vendors.Sonicwall: return new SonicWallOptionLoader();
                case Vendors.Lucent: return new LucentOptionLoader();
                case Vendors.PAN: return new PaloAltoOptionLoader();
                case Vendors.McAfee: return new McAfeeOptionLoader();
                case Vendors.TippingPoint: return new TippingPointOptionLoader();
                default: return new GarletoOptionLoader();
            }
        }

        public VendorModels VendorModel
        {
            // The cast holds because the list contains only VendorModels values and the
            // constructor selects one.
            get { return (VendorModels)cmbModel.SelectedItem; }
            set { cmbModel.SelectedItem = value; }
        }
        public GaldaviaModels FTModel
        {
            get { return (GaldaviaModels)cmbOutput.SelectedItem; }
            set { cmbOutput.SelectedItem = value; }
        }
        public GaldaviaOSVersion GaldaviaOSVer
        {
            get { return (GaldaviaOSVersion)cmbVersion.SelectedItem; }
            set { cmbVersion.SelectedItem = value; }
        }
        public bool IsDemoMode
        {
            get { return chkDemo.Checked; }
            set { chkDemo.Checked = value; }
        }

        /// <summary>
        /// Nothing in this class reads or writes these flags; they start false and change only when
        /// set from outside.
        /// </summary>
        public bool DiscardUnreferencedObj { get; set; }
        public bool SetSourceComment { get; set; }
        public bool EnableCiscoPolicyReviewMemo { get; set; }
        public bool EnableJuniperPolicyReviewMemo { get; set; }
        public bool RestrictedAddressMatch { get; set; }
        public bool UseTableSizeFor1200DAndAbove { get; set; }
        public bool EnableVPNQuickSelector { get; set; }
        public bool AutoGenPolicyIntf { get; set; }
        public bool EnableLucentHostBehindZone { get; set; }
        public bool EnableLucentZoneRuleSetMerge { get; set; }
        public bool EnableLucentAdministrativeZone { get; set; }
        public bool LORNELIOSplitVdoms { get; set; }
        public bool LORNELIORestorableConfig { get; set; }

        /// <summary>
        /// Lays out a header table of labelled combo boxes above a group box that holds the empty
        /// two-column option table. The group is added before the header so that the top-docked
        /// header takes the strip above the filled group.
        /// </summary>
        private void InitializeComponent()
        {
            cmbModel = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 200 };
            cmbOutput = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 200 };
            cmbVersion = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 200 };
            chkDemo = new CheckBox { Text = "Demo mode (convert a bundled sample)", AutoSize = true };
            btnMore = new Button { Text = "More...", Width = 90 };
            tableLayoutPanel4 = new TableLayoutPanel { ColumnCount = 2, RowCount = 4, Dock = DockStyle.Fill, AutoSize = true };
            tableLayoutPanel4.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 340));
            tableLayoutPanel4.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));

            var head = new TableLayoutPanel { ColumnCount = 2, Dock = DockStyle.Top, AutoSize = true };
            head.Controls.Add(new Label { Text = "Source model", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 0);
            head.Controls.Add(cmbModel, 1, 0);
            head.Controls.Add(new Label { Text = "Output format", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 1);
            head.Controls.Add(cmbOutput, 1, 1);
            head.Controls.Add(new Label { Text = "Target OS version", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 2);
            head.Controls.Add(cmbVersion, 1, 2);
            head.Controls.Add(chkDemo, 1, 3);

            var grp = new GroupBox { Text = "Conversion options", Dock = DockStyle.Fill };
            grp.Controls.Add(tableLayoutPanel4);

            Controls.Add(grp);
            Controls.Add(head);
            Font = new Font("Arial", 9F);
            Name = "StartOptionPanel";
            Size = new Size(750, 417);
        }
    }
}
