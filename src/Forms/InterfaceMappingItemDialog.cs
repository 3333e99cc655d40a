/*
 * Edits one interface mapping in a modal dialog. The caller first assigns OrigInterfaceList, which
 * fills the VDOM list. It may then call SetInterfaceMapping to prefill the fields, and reads the
 * public properties once the dialog returns OK. Choosing a VDOM refills the source-interface list
 * from that VDOM's mappings, and choosing a source interface copies its IP and netmask into the
 * form. The type selection enables or disables the alias and source-interface fields, and widens
 * the form to show the four aggregate member boxes. OrigInterfaceList must be set before any VDOM
 * is selected, because the handlers look the chosen VDOM up in it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevComponents.DotNetBar.Metro;
using DalneTec.Model;
using DalneTec.Utils;
using DalneTec.Controls;

namespace DalneTec.Forms
{
    public partial class InterfaceMappingItemDialog : MetroForm
    {
        /// <summary>
        /// Maps each VDOM name to its mappings; its keys become the VDOM choices.
        /// </summary>
        private Dictionary<string, List<InterfaceMapping>> _origItfMap;
        /// <summary>
        /// Member combo boxes in order, so the AggregateMembers setter can put value[pos] into the
        /// pos-th box.
        /// </summary>
        private Control[] _aggregateMembers;
        /// <summary>
        /// Shared by all instances and built once, on first read of DefaultAggregateMembers.
        /// </summary>
        private static string[] _defaultAggregateMembers;

        /// <summary>
        /// The member column starts at x 385, so the narrow width hides it and the wide width shows
        /// it.
        /// </summary>
        private int _expWidth = 620;
        private int _normWidth = 355;
        /// <summary>
        /// Overwritten by cmbType_SelectedIndexChanged; the constructor's selection of index 0 runs
        /// it, which leaves isAggregate false before the form is shown.
        /// </summary>
        private bool isPhysical = true;
        private bool isAggregate = true;

        public string VDom
        {
            get { return (cmbVdom.SelectedItem) as string;            }
        }

        public string OrigInterface
        {
            get { return cmbInterface.Text; }
        }

        public string LORNELIOPort
        {
            get { return cmbOutsideItf.Text; }
        }

        public string IP
        {
            get { return txtIP.Value; }
        }

        public string Mask
        {
            get { return txtNetmask.Value; }
        }

        public string Alias
        {
            get { return txtAlias.Text; }
        }

        /// <summary>
        /// Maps "enable" to "up" and "disable" to "down", and passes any other text through
        /// unchanged.
        /// </summary>
        public string Status
        {
            get
            {
                string s = cmbStatus.Text;
                if (s == "enable")
                {
                    s = "up";
                }
                else if (s == "disable")
                {
                    s = "down";
                }
                return s;
            }
        }

        /// <summary>
        /// Yields "port1" through "port40". Each call returns a new array, so callers cannot alter
        /// the cached one.
        /// </summary>
        public static string[] DefaultAggregateMembers
        {
            get
            {
                if (null == _defaultAggregateMembers)
                {
                    List<string> ports = new List<string>();
                    for (int i = 1; i <= 40; i++)
                    {
                        ports.Add("port" + i.ToString());
                    }
                    _defaultAggregateMembers = ports.ToArray();
                }
                return _defaultAggregateMembers.ToArray();
            }
        }

        /// <summary>
        /// Returns an empty list unless the type is aggregate. Otherwise it returns the non-empty
        /// box texts in box order, e.g. "port3", empty, "port5", empty gives ["port3", "port5"].
        /// </summary>
        public List<string> AggregateMembers
        {
            get {
                if (!isAggregate)
                {
                    return new List<string>();
                }
                List<string> members = new List<string>();

                if (!String.IsNullOrEmpty(cmbMember1.Text) )
                {
                    members.Add(cmbMember1.Text);
                }
                if (!String.IsNullOrEmpty(cmbMember2.Text))
                {
                    members.Add(cmbMember2.Text);
                }
                if (!String.IsNullOrEmpty(cmbMember3.Text))
                {
                    members.Add(cmbMember3.Text);
                }
                if (!String.IsNullOrEmpty(cmbMember4.Text))
                {
                    members.Add(cmbMember4.Text);
                }
                return members;
            }
            // A null value is ignored, and entries after the fourth are dropped. Each entry is
            // matched exactly against its own box's items, and a box whose entry is not found
            // keeps its current selection.
            set {
                if (value == null)
                {
                    return;
                }
                if (value.Count > 0)
                {
                    for (int pos = 0; pos < value.Count && pos < _aggregateMembers.Length; pos ++)
                    {
                        ComboBox cb = _aggregateMembers[pos] as ComboBox;
                        foreach (string member in cb.Items)
                        {
                            if (member.Equals(value[pos]))
                            {
                                cb.SelectedItem = member;
                                break;
                            }
                        }
                    }
                }
            }
        }

        public string InterfaceType
        {
            get
            {
                return cmbType.SelectedItem as string;
            }
        }

        /// <summary>
        /// InitializeComponent must run first so the controls exist. Selecting type index 0 fires
        /// the type handler, which sets the alias and interface fields up for a physical interface.
        /// </summary>
        public InterfaceMappingItemDialog()
        {
            InitializeComponent();
            _aggregateMembers = new Control[] { cmbMember1, cmbMember2, cmbMember3, cmbMember4 };
            cmbOutsideItf.Items.AddRange(DalneTec.Model.Constants.InterfaceList);
            cmbMember1.Items.AddRange(InterfaceMappingItemDialog.DefaultAggregateMembers);
            cmbMember2.Items.AddRange(InterfaceMappingItemDialog.DefaultAggregateMembers);
            cmbMember3.Items.AddRange(InterfaceMappingItemDialog.DefaultAggregateMembers);
            cmbMember4.Items.AddRange(InterfaceMappingItemDialog.DefaultAggregateMembers);

            cmbStatus.Items.AddRange(new string[] { "up", "down" });
            cmbType.Items.AddRange(new string[] { "physical", "aggregate", "unspecified" });
            cmbType.SelectedIndex = 0;
            
            Width = _normWidth;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Runs the type layout again at load, with a placeholder sender, so width and enabled
            // states match the type chosen before showing.
            cmbType_SelectedIndexChanged(new object(), new EventArgs());
        }

        /// <summary>
        /// Checks run in order, and the first failure shows a warning and returns false. A
        /// GaldaviaGate interface equal to InterfaceMappingPanel.default_lornelio_port, ignoring
        /// case, counts as not chosen. The aggregate type needs just one non-empty member box.
        /// </summary>
        private bool ValidateInput()
        {
            if (cmbVdom.SelectedItem == null)
            {
                WindowManager.ShowNotificationWarning("Please select a VDOM");
                return false;
            }
            if (cmbInterface.Text.Trim().Equals(""))
            {
                WindowManager.ShowNotificationWarning("Please Select an interface");
                return false;
            }
            if (cmbOutsideItf.Text.Trim().Equals("") || cmbOutsideItf.Text.Trim().ToLower().Equals(InterfaceMappingPanel.default_lornelio_port.ToLower()))
            {
                WindowManager.ShowNotificationWarning("Please Select a GaldaviaGate interface");
                return false;
            }
            if (cmbType.SelectedItem.ToString().Equals("aggregate"))
            {
                if (String.IsNullOrEmpty(cmbMember1.Text) &&
                    String.IsNullOrEmpty(cmbMember2.Text) &&
                    String.IsNullOrEmpty(cmbMember3.Text) &&
                    String.IsNullOrEmpty(cmbMember4.Text))
                {
                    WindowManager.ShowNotificationWarning("Please select at lease one aggregate member.");
                    return false;
                }
            }
            return true;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // On failed validation DialogResult stays unset, so the dialog remains open for
            // correction.
            if (ValidateInput())
            {
                this.DialogResult = System.Windows.Forms.DialogResult.OK;
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        }

        /// <summary>
        /// Offers the source interfaces of the chosen VDOM.
        /// </summary>
        private void cmbVdom_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Cleared first so interfaces of a previously chosen VDOM don't remain.
            cmbInterface.Items.Clear();
            if (cmbVdom.SelectedItem != null)
            {
                cmbInterface.Items.AddRange(OrigInterfaceList[cmbVdom.SelectedItem.ToString()].Select(x => x.OrigName).ToArray());
            }
        }

        private void cmbInterface_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cmbVdom.SelectedItem == null || cmbInterface.SelectedItem == null)
            {
                return;
            }
            // Uses the first mapping whose OrigName matches; if there is none, IP and netmask keep
            // their values.
            InterfaceMapping item = OrigInterfaceList[cmbVdom.SelectedItem.ToString()].Find(x => x.OrigName.Equals(cmbInterface.SelectedItem.ToString()));
            if (item != null)
            {
                txtIP.Value = item.IP;
                txtNetmask.Value = item.Netmask;
            }
        }

        /// <summary>
        /// Selecting the VDOM fires its handler, which fills the interface list before the
        /// interface text is written. The VDOM box is then disabled so the VDOM cannot change.
        /// Setting the type last can clear the alias just written, because the type handler empties
        /// it for any non-physical type.
        /// </summary>
        public void SetInterfaceMapping(InterfaceMapping mapping, string vdom)
        {
            foreach (string v in cmbVdom.Items)
            {
                if (v.Equals(vdom))
                {
                    cmbVdom.SelectedItem = v;
                    break;
                }
            }
            cmbInterface.SelectedText = mapping.OrigName;
            cmbOutsideItf.SelectedText = mapping.FGPort;
            txtIP.Value = mapping.IP;
            txtNetmask.Value = mapping.Netmask;
            txtAlias.Text = mapping.Alias;
            if (mapping.Status == "enable")
            {
                cmbStatus.SelectedText = "up";
            }
            else if (mapping.Status == "disable")
            {
                cmbStatus.SelectedText = "down";
            }
            else
            {
                cmbStatus.SelectedText = mapping.Status;
            }
            cmbVdom.Enabled = false;

            if (mapping.Type.Equals("physical", StringComparison.OrdinalIgnoreCase))
            {
                cmbType.SelectedIndex = 0;
            }
            else
                if (mapping.Type.Equals("aggregate", StringComparison.OrdinalIgnoreCase))
            {
                cmbType.SelectedIndex = 1;
            }
            else
            {
                cmbType.SelectedIndex = 2;
            }
        }

        /// <summary>
        /// The setter replaces the dictionary and rebuilds the VDOM list from its keys. Reading is
        /// private to the dialog.
        /// </summary>
        internal Dictionary<string, List<InterfaceMapping>> OrigInterfaceList
        {
            private get { return _origItfMap; }
            set
            {
                _origItfMap = value;
                cmbVdom.Items.Clear();
                cmbVdom.Items.AddRange(value.Keys.ToArray());
            }
        }

        /// <summary>
        /// The "unspecified" type makes both flags false, which disables alias and source interface
        /// and keeps the narrow width.
        /// </summary>
        private void cmbType_SelectedIndexChanged(object sender, EventArgs e)
        {
            isPhysical = cmbType.SelectedItem.ToString().Equals("physical");
            isAggregate = cmbType.SelectedItem.ToString().Equals("aggregate");
            txtAlias.Enabled = isPhysical;
            if (!isPhysical)
            {
                txtAlias.Text = "";
            }
            cmbInterface.Enabled = isPhysical;

            Width = (isAggregate) ? _expWidth : _normWidth;
        }
    }
}
