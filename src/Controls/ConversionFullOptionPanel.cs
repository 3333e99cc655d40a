/*
 * Builds the extra-options step. It has a radio pair for the NAT syntax, check boxes for
 * route-based IPsec and the Vendors.Checkpoint options, and one label and combo box per NAT kind
 * in tblDepth. The constructor adds a row for every name in all four depth arrays exactly once,
 * then shows only the rows that fit the vendor. SetCiscoASAOptions, SetCiscoIOSOptions and
 * SetCiscoPIXOptions later change which rows are visible. GetDepth and the check box properties
 * are read by the wizard. A hidden combo keeps its selection, so reading it still gives a value,
 * Off unless someone changed it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DalneTec.Model;

namespace DalneTec.Controls
{
    /// <summary>
    /// The "More" options step: ASA NAT syntax (before/after 8.3), route-based IPsec and the NAT
    /// merge accuracy of each NAT kind the source vendor and model have. The vendor's
    /// ConversionOptionLoader picks the Cisco rows by model (GoToMore) and copies the Check Point
    /// options back to the start step (BackFromMore).
    /// </summary>
    public class ConversionFullOptionPanel : UserControl
    {
        internal Label labelX5;
        internal RadioButton rbBefore83;
        internal RadioButton rbAfter83;
        internal CheckBox ckbAutoCal;
        private CheckBox ckbRouteBased;
        private CheckBox ckbDiscard;
        private CheckBox ckbAutoGen;
        private CheckBox ckbIgnoreAll;
        private TableLayoutPanel tblDepth;
        /// <summary>
        /// Both dictionaries are keyed by the NAT kind name shared with the depth arrays. Because
        /// AddDepth uses Dictionary.Add, a name listed in two arrays would throw on its second row.
        /// </summary>
        private readonly Dictionary<string, ComboBox> _depths = new Dictionary<string, ComboBox>();
        private readonly Dictionary<string, Label> _depthLabels = new Dictionary<string, Label>();

        private static readonly string[] CiscoPIXDepths = { "NAT Exemption", "Dynamic NAT", "Dynamic ACL NAT", "Static NAT", "Static ACL NAT" };
        private static readonly string[] CiscoASA83Depths = { "Twice Dynamic NAT", "Object Dynamic NAT", "Twice Static NAT", "Object Static NAT" };
        private static readonly string[] CiscoIOSDepths = { "IOS Dynamic NAT", "IOS Static NAT" };
        private static readonly string[] JuniperDepths = { "Source NAT", "Destination NAT", "Static" };

        public ConversionFullOptionPanel(Vendors vendor)
        {
            InitializeComponent();
            foreach (string name in CiscoPIXDepths) AddDepth(name);
            foreach (string name in CiscoASA83Depths) AddDepth(name);
            foreach (string name in CiscoIOSDepths) AddDepth(name);
            foreach (string name in JuniperDepths) AddDepth(name);
            // Vendors.Juniper sees its three rows at once. Every other vendor starts with all rows
            // hidden, because the empty array gives an empty set in ShowDepths. Cisco rows appear
            // only when a Set...Options call picks a model.
            ShowDepths(vendor == Vendors.Juniper ? JuniperDepths : new string[0]);
            // The syntax choice starts hidden and this class never shows it. While it is hidden,
            // rbAfter83_CheckedChanged ignores changes.
            labelX5.Visible = rbBefore83.Visible = rbAfter83.Visible = false;
            ckbRouteBased.Visible = vendor == Vendors.Cisco || vendor == Vendors.Juniper;
            ckbDiscard.Visible = ckbAutoGen.Visible = ckbIgnoreAll.Visible = ckbAutoCal.Visible = vendor == Vendors.Checkpoint;
        }

        private void AddDepth(string name)
        {
            var cmb = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 120 };
            // The items are the NATMergeDepth values themselves, so GetDepth can cast SelectedItem
            // straight back. Index 0 makes Off the starting choice.
            cmb.Items.AddRange(new object[] { NATMergeDepth.Off, NATMergeDepth.Name, NATMergeDepth.Content });
            cmb.SelectedIndex = 0;
            var lbl = new Label { Text = name + " merge accuracy", AutoSize = true, Anchor = AnchorStyles.Left };
            // tblDepth has two columns, so adding the label and then the combo puts each pair on
            // one row.
            tblDepth.Controls.Add(lbl);
            tblDepth.Controls.Add(cmb);
            _depths.Add(name, cmb);
            _depthLabels.Add(name, lbl);
        }

        private void ShowDepths(IEnumerable<string> names)
        {
            // Every row not named in names is hidden. Each call therefore replaces the visible set
            // instead of adding to it.
            var shown = new HashSet<string>(names);
            foreach (var pair in _depths)
            {
                pair.Value.Visible = shown.Contains(pair.Key);
                _depthLabels[pair.Key].Visible = pair.Value.Visible;
            }
        }

        /// <summary>
        /// ASA uses the PIX NAT kinds before 8.3 and the twice/object kinds from 8.3 on.
        /// </summary>
        public void SetCiscoASAOptions(bool after83)
        {
            // Setting rbAfter83 raises its CheckedChanged event. If the radios are visible, that
            // calls this method again with the same value. The inner call changes nothing further,
            // so the recursion stops after one level.
            rbAfter83.Checked = after83;
            rbBefore83.Checked = !after83;
            ShowDepths(after83 ? CiscoASA83Depths : CiscoPIXDepths);
        }
        public void SetCiscoIOSOptions()
        {
            ShowDepths(CiscoIOSDepths);
        }
        public void SetCiscoPIXOptions()
        {
            ShowDepths(CiscoPIXDepths);
        }

        /// <summary>
        /// Throws KeyNotFoundException for a name that is in none of the four arrays. A hidden row
        /// still returns its current selection.
        /// </summary>
        public NATMergeDepth GetDepth(string name)
        {
            return (NATMergeDepth)_depths[name].SelectedItem;
        }

        public bool RouteBasedIPSec
        {
            get { return ckbRouteBased.Checked; }
        }
        public bool DiscardUnrefFwObj
        {
            get { return ckbDiscard.Checked; }
            set { ckbDiscard.Checked = value; }
        }
        public bool AutoGenPolicyInterface
        {
            get { return ckbAutoGen.Checked; }
            set { ckbAutoGen.Checked = value; }
        }
        public bool IgnoreAllAddr4NAT
        {
            get { return ckbIgnoreAll.Checked; }
            set { ckbIgnoreAll.Checked = value; }
        }

        /// <summary>
        /// The two radios share one FlowLayoutPanel, so they exclude each other. Checking
        /// rbBefore83 unchecks rbAfter83 and fires this handler too, so one handler covers both
        /// choices.
        /// </summary>
        private void rbAfter83_CheckedChanged(object sender, EventArgs e)
        {
            if (rbAfter83.Visible)
                SetCiscoASAOptions(rbAfter83.Checked);
        }

        private void InitializeComponent()
        {
            labelX5 = new Label { Text = "ASA NAT syntax", AutoSize = true };
            rbBefore83 = new RadioButton { Text = "Before 8.3", AutoSize = true, Checked = true };
            rbAfter83 = new RadioButton { Text = "8.3 and later", AutoSize = true };
            rbAfter83.CheckedChanged += rbAfter83_CheckedChanged;
            ckbRouteBased = new CheckBox { Text = "Convert to route-based IPsec VPN", AutoSize = true };
            ckbDiscard = new CheckBox { Text = ConversionOptionLoader.OptStrDiscardUnreferenced, AutoSize = true, Checked = true };
            ckbAutoGen = new CheckBox { Text = ConversionOptionLoader.OptStrAutoGenerateIntf, AutoSize = true, Checked = true };
            ckbAutoCal = new CheckBox { Text = "Auto calculate policy interfaces", AutoSize = true, Checked = true };
            ckbIgnoreAll = new CheckBox { Text = ConversionOptionLoader.OptStrIgnoreAllString, AutoSize = true };
            tblDepth = new TableLayoutPanel { ColumnCount = 2, AutoSize = true };

            var flow = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoScroll = true };
            var asa = new FlowLayoutPanel { AutoSize = true };
            asa.Controls.AddRange(new Control[] { labelX5, rbBefore83, rbAfter83 });
            flow.Controls.AddRange(new Control[] { asa, ckbRouteBased, ckbDiscard, ckbAutoGen, ckbAutoCal, ckbIgnoreAll, tblDepth });
            Controls.Add(flow);
            Font = new Font("Arial", 9F);
            Name = "ConversionFullOptionPanel";
            Size = new Size(750, 417);
        }
    }
}
