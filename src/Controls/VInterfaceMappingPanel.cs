/*
 * A WinForms panel that lists VLAN and loopback interfaces in a SuperGrid, grouped by VDOM through
 * the hidden sColVdom column. SetPhysicalInterfaceMapping must be called before
 * UpdateVirtualInterfaceContent. The update then fills the rows from a dictionary keyed by VDOM
 * and rewrites each interface name with its mapped physical port. The Add, Edit and Delete buttons
 * change rows through a modal dialog that is built in code. GetInterfaceMappingResoveList and
 * GetInterfaceList read the grid back into dictionaries keyed by each group's text, using only
 * rows whose Tag is set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using DalneTec.Model;
using DalneTec.Utils;
using DevComponents.DotNetBar.SuperGrid;

namespace DalneTec.Controls
{
    public class VInterfaceMappingPanel : UserControl
    {
        /// <summary>
        /// Shallow copy of the dictionary last passed to UpdateVirtualInterfaceContent; the lists
        /// inside it are the caller's own instances.
        /// </summary>
        private Dictionary<String, List<VLanLoopback>> _vinterfaceMppingData;

        /// <summary>
        /// Set by SetPhysicalInterfaceMapping and searched on every update for an entry whose
        /// OrigName equals an interface's Interface value.
        /// </summary>
        private Dictionary<String, List<InterfaceMappingResolve>> _physicalInterfaceMapping;

        /// <summary>
        /// When null, every VDOM is shown; otherwise only dictionary keys whose RemoveQuota form is
        /// in this list get rows.
        /// </summary>
        public List<String> selectedVdom;

        private IContainer components = null;

        private SuperGridControl sgdVInterface;
        private Panel pnlSaveIntfMapping;
        private DevComponents.DotNetBar.ButtonX btnDelete;
        private DevComponents.DotNetBar.ButtonX btnEdit;
        private DevComponents.DotNetBar.ButtonX btnAdd;

        public VInterfaceMappingPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The interface-port column's combo editor gets its suggest-and-append autocomplete from
        /// its own items, which are loaded from Constants.InterfaceList.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            ((ComboBox)(sgdVInterface.PrimaryGrid.Columns["sColInterfacePort"].EditControl as DevComponents.DotNetBar.SuperGrid.GridComboBoxExEditControl)).AutoCompleteSource = AutoCompleteSource.ListItems;
            ((ComboBox)(sgdVInterface.PrimaryGrid.Columns["sColInterfacePort"].EditControl as DevComponents.DotNetBar.SuperGrid.GridComboBoxExEditControl)).AutoCompleteMode = AutoCompleteMode.SuggestAppend;
            ((ComboBox)(sgdVInterface.PrimaryGrid.Columns["sColInterfacePort"].EditControl as DevComponents.DotNetBar.SuperGrid.GridComboBoxExEditControl)).Items.AddRange(Constants.InterfaceList);
        }

        public Boolean CheckInputs()
        {
            return true;
        }

        /// <summary>
        /// Rebuilds the grid from rowList, where each key is a VDOM. Each key becomes a group,
        /// because sColVdom is made the only group column before any rows are added. Requires
        /// _physicalInterfaceMapping to be set, since it is looped over without a null check.
        /// </summary>
        public void UpdateVirtualInterfaceContent(Dictionary<string, List<VLanLoopback>> rowList)
        {
            this._vinterfaceMppingData = new Dictionary<string, List<VLanLoopback>>(rowList);

            this.sgdVInterface.PrimaryGrid.Rows.Clear();
            this.sgdVInterface.PrimaryGrid.GroupColumns.Clear();
            this.sgdVInterface.PrimaryGrid.GroupColumns.Add(this.sgdVInterface.PrimaryGrid.Columns["sColVdom"]);

            foreach (KeyValuePair<String, List<VLanLoopback>> pairs in rowList)
            {
                if (selectedVdom == null || selectedVdom.Contains(TuningUtil.RemoveQuota(pairs.Key)))
                {
                    foreach (VLanLoopback vi in pairs.Value)
                    {

                        Boolean flag = true;
                        String phyIntfac = "";
                        // Scans every mapping list without stopping early, so if several entries
                        // match, the last one found sets phyIntfac.
                        foreach (KeyValuePair<String, List<InterfaceMappingResolve>> pp in _physicalInterfaceMapping)
                        {
                            foreach (InterfaceMappingResolve rs in pp.Value)
                            {
                                if (rs.OrigName == vi.Interface)
                                {
                                    phyIntfac = TuningUtil.RemoveQuota(rs.MapName);
                                }
                            }
                        }
                        string nameWithVlan = vi.Name;

                        // With a mapped port "port5", VLAN ID "100" gives the name "port5.100".
                        // Without a VLAN ID, the original interface text inside the name is
                        // replaced by "port5".
                        if (!string.IsNullOrEmpty(phyIntfac))
                        {
                            if (!String.IsNullOrEmpty(vi.VLanID)) {
                                nameWithVlan =  string.Format("{0}.{1}", phyIntfac, vi.VLanID);
                            } else {
                                nameWithVlan = vi.Name.Replace(vi.Interface, phyIntfac);
                            }
                        }
                        else if (!TuningUtil.RemoveQuota(pairs.Key).Equals("root") && string.IsNullOrEmpty(vi.Interface))
                        {
                            if (vi.Name.Contains("aggregate") ||
                                vi.Name.Contains("redundant"))
                            {
                                flag = false;
                            }
                        }

                        if (flag)
                        {
                            // Cell values follow the first eight designer columns in order: the
                            // displayed name goes into sColInterfacePort, and the raw dictionary
                            // key goes into sColVdom.
                            DevComponents.DotNetBar.SuperGrid.GridRow row = new DevComponents.DotNetBar.SuperGrid.GridRow(new object[] {
                        nameWithVlan,
                        vi.Name,
                        vi.VLanID,
                        vi.IP,
                        vi.NetMask,
                        vi.Alias,
                        vi.Status,
                        pairs.Key
                    });
                            // A non-null Tag is what the two Get methods use to decide which rows
                            // to export.
                            row.Tag = vi.Clone();
                            sgdVInterface.PrimaryGrid.Rows.Add(row);
                        }

                    }
                }
            }
        }


        /// <summary>
        /// Treats every top-level row as a VDOM group and returns one list per group text.
        /// Dictionary.Add throws if two groups share the same text. Cells are read with "as
        /// String", so any cell that does not hold a string comes back as null.
        /// </summary>
        public Dictionary<String, List<InterfaceMappingResolve>> GetInterfaceMappingResoveList()
        {

            Dictionary<String, List<InterfaceMappingResolve>> lsIfceMapping = new Dictionary<string, List<InterfaceMappingResolve>>();
            foreach (DevComponents.DotNetBar.SuperGrid.GridGroup group in sgdVInterface.PrimaryGrid.Rows)
            {
                lsIfceMapping.Add(group.PlainText, new List<InterfaceMappingResolve>());
                foreach (DevComponents.DotNetBar.SuperGrid.GridRow vRow in group.Rows)
                {
                    if (vRow.Tag != null)
                    {
                        InterfaceMappingResolve mp = new InterfaceMappingResolve
                        {
                            OrigName = vRow.Cells["sColVlanName"].Value as String,
                            MapName = vRow.Cells["sColInterfacePort"].Value as String,
                            Firewall = vRow.Cells["sColVdom"].Value as String,
                            Alias = vRow.Cells["sColInterfaceAlias"].Value as String,
                            IP = vRow.Cells["sColInterfaceIP"].Value as String,
                            Netmask = vRow.Cells["sColInterfaceNetmask"].Value as String,
                            Status = vRow.Cells["sColInterfaceStatus"].Value as String,
                            VLanID = vRow.Cells["sColVlanID"].Value as String
                        };


                        lsIfceMapping[group.PlainText].Add(mp);
                    }
                }
            }
            return lsIfceMapping;
        }

        /// <summary>
        /// Walks the grid in the same way as GetInterfaceMappingResoveList but keeps only the name,
        /// mapped port and VDOM of each row.
        /// </summary>
        public Dictionary<String, List<InterfaceResolve>> GetInterfaceList()
        {
            Dictionary<String, List<InterfaceResolve>> ifceMapping = new Dictionary<string, List<InterfaceResolve>>();
            foreach (DevComponents.DotNetBar.SuperGrid.GridGroup group in sgdVInterface.PrimaryGrid.Rows)
            {
                ifceMapping.Add(group.PlainText, new List<InterfaceResolve>());
                foreach (DevComponents.DotNetBar.SuperGrid.GridRow vRow in group.Rows)
                {
                    if (vRow.Tag != null)
                    {
                        InterfaceResolve mp = new InterfaceResolve
                        {
                            OrigName = vRow.Cells["sColVlanName"].Value as String,
                            MapName = vRow.Cells["sColInterfacePort"].Value as String,
                            Firewall = vRow.Cells["sColVdom"].Value as String
                        };

                        ifceMapping[group.PlainText].Add(mp);
                    }
                }
            }
            return ifceMapping;
        }

        public void ResetUI()
        {
            // Only the rows are removed; the group column and the stored dictionaries stay as they
            // are.
            this.sgdVInterface.PrimaryGrid.Rows.Clear();
        }

        /// <summary>
        /// The dialog's field order, and the order of every values array. It matches the first
        /// eight grid columns, so a values array can be passed straight to a GridRow. The VDOM
        /// comes last, so the edit loop can skip it.
        /// </summary>
        private static readonly string[] ItemColumns = { "sColInterfacePort", "sColVlanName", "sColVlanID", "sColInterfaceIP", "sColInterfaceNetmask", "sColInterfaceAlias", "sColInterfaceStatus", "sColVdom" };
        /// <summary>
        /// Labels paired with ItemColumns by index; ShowItemDialog needs at least as many labels as
        /// values.
        /// </summary>
        private static readonly string[] ItemLabels = { "GaldaviaGate Interface", "Name", "VLAN ID", "IP", "Netmask", "Alias", "Status", "VDOM" };

        /// <summary>
        /// Adds a VLAN or loopback interface to the VDOM given in the dialog (the first listed
        /// VDOM by default).
        /// </summary>
        private void btnAdd_Click(object sender, EventArgs e)
        {
            // With an empty grid the new entry defaults to root; otherwise it defaults to the text
            // of the first top-level row, cast to a group. Status starts as "up".
            string vdom = "root";
            if (sgdVInterface.PrimaryGrid.Rows.Count > 0)
                vdom = (sgdVInterface.PrimaryGrid.Rows[0] as DevComponents.DotNetBar.SuperGrid.GridGroup).PlainText;
            string[] values = ShowItemDialog(new string[] { "", "", "", "", "", "", "up", vdom }, true);
            if (values == null)
                return;
            DevComponents.DotNetBar.SuperGrid.GridRow row = new DevComponents.DotNetBar.SuperGrid.GridRow(values);
            row.Tag = ToVLanLoopback(values);
            sgdVInterface.PrimaryGrid.Rows.Add(row);
        }

        private void btnEdit_Click(object sender, EventArgs e)
        {
            if (sgdVInterface.PrimaryGrid.SelectedRowCount <= 0)
                return;
            // MultiSelect is off, so taking the first selected row is enough.
            DevComponents.DotNetBar.SuperGrid.GridRow row = sgdVInterface.PrimaryGrid.GetSelectedRows()[0] as DevComponents.DotNetBar.SuperGrid.GridRow;
            string[] values = ShowItemDialog(ItemColumns.Select(col => row.Cells[col].Value as String).ToArray(), false);
            if (values == null)
                return;
            // The VDOM stays as it is: the row belongs to its VDOM group.
            for (int i = 0; i < ItemColumns.Length - 1; i++)
                row.Cells[ItemColumns[i]].Value = values[i];
            // The new Tag is built only from the dialog's fields, so fields of the old Tag that
            // the dialog does not show, such as Interface, are not kept. values[7] still holds the
            // unchanged VDOM, because its disabled box keeps the text it was given.
            row.Tag = ToVLanLoopback(values);
        }

        private static VLanLoopback ToVLanLoopback(string[] values)
        {
            // values[0], the interface port, has no field here; the other indexes follow
            // ItemColumns.
            return new VLanLoopback { Name = values[1], VLanID = values[2], IP = values[3], NetMask = values[4], Alias = values[5], Status = values[6], Firewall = values[7] };
        }

        /// <summary>
        /// Asks for the fields of one entry, in ItemColumns order; null when cancelled. The VDOM
        /// can only be chosen for a new entry.
        /// </summary>
        private string[] ShowItemDialog(string[] values, bool newItem)
        {
            // The using block disposes the dialog and the controls it contains once a result has
            // been read.
            using (Form form = new Form { Text = "VLAN and Loopback Interface", FormBorderStyle = FormBorderStyle.FixedDialog, StartPosition = FormStartPosition.CenterParent, MinimizeBox = false, MaximizeBox = false, ClientSize = new Size(360, 300) })
            {
                TableLayoutPanel table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2 };
                TextBox[] boxes = new TextBox[values.Length];
                for (int i = 0; i < values.Length; i++)
                {
                    table.Controls.Add(new Label { Text = ItemLabels[i], AutoSize = true, Anchor = AnchorStyles.Left }, 0, i);
                    // A null cell value is shown as an empty box and is therefore returned as an
                    // empty string.
                    boxes[i] = new TextBox { Text = values[i] ?? "", Width = 200, Name = ItemColumns[i] };
                    table.Controls.Add(boxes[i], 1, i);
                }
                // The last box is the VDOM, so it can only be edited when the entry is new.
                boxes[values.Length - 1].Enabled = newItem;
                Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
                Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
                FlowLayoutPanel bar = new FlowLayoutPanel { AutoSize = true };
                bar.Controls.AddRange(new Control[] { ok, cancel });
                table.Controls.Add(bar, 1, values.Length);
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                form.Controls.Add(table);
                // FindForm() makes the hosting form the owner, which CenterParent uses to position
                // the dialog. Closing it any way other than OK, including Escape through
                // CancelButton, returns null.
                if (form.ShowDialog(FindForm()) != DialogResult.OK)
                    return null;
                return boxes.Select(box => box.Text.Trim()).ToArray();
            }
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            // MultiSelect is off, so only the first selected row is removed, from its VDOM group.
            if (sgdVInterface.PrimaryGrid.SelectedRowCount > 0)
            {
                DevComponents.DotNetBar.SuperGrid.GridRow r = sgdVInterface.PrimaryGrid.GetSelectedRows()[0] as DevComponents.DotNetBar.SuperGrid.GridRow;
                // A row sits inside its group container rather than directly in PrimaryGrid.Rows,
                // so it is removed through its parent's collection.
                if (r != null)
                    ((DevComponents.DotNetBar.SuperGrid.GridContainer)r.Parent).Rows.Remove(r);
            }
        }

        internal void SetPhysicalInterfaceMapping(Dictionary<String, List<InterfaceMappingResolve>> phyItfMap)
        {
            // Stores the caller's dictionary itself, not a copy, so later changes the caller makes
            // show up in the next update.
            _physicalInterfaceMapping = phyItfMap;
        }

        protected override void Dispose(bool disposing)
        {

            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);

        }

        /// <summary>
        /// The order in which columns are added below fixes the cell positions used by the object
        /// arrays in UpdateVirtualInterfaceContent and btnAdd_Click. Only the first eight columns
        /// are filled; sColVdom is hidden and serves only for grouping and export.
        /// </summary>
        private void InitializeComponent()
        {
            DevComponents.DotNetBar.SuperGrid.Style.Background background1 = new DevComponents.DotNetBar.SuperGrid.Style.Background();
            DevComponents.DotNetBar.SuperGrid.Style.Background background2 = new DevComponents.DotNetBar.SuperGrid.Style.Background();
            DevComponents.DotNetBar.SuperGrid.Style.Background background3 = new DevComponents.DotNetBar.SuperGrid.Style.Background();
            DevComponents.DotNetBar.SuperGrid.Style.BorderColor borderColor1 = new DevComponents.DotNetBar.SuperGrid.Style.BorderColor();
            DevComponents.DotNetBar.SuperGrid.Style.BorderPattern borderPattern1 = new DevComponents.DotNetBar.SuperGrid.Style.BorderPattern();
            DevComponents.DotNetBar.SuperGrid.GridColumn sPhyIfce = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.GridColumn sVlanName = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.GridColumn sVlanId = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.GridColumn sIp = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.GridColumn sNetmask = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.GridColumn sAlias = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.GridColumn sStatus = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.GridColumn sVdom = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.GridColumn sCotherName = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.GridColumn sVlanInform = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.GridColumn sCotherName2 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.GridColumn sCotherName3 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.GridColumn sFirewall = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.Style.BorderColor borderColor2 = new DevComponents.DotNetBar.SuperGrid.Style.BorderColor();
            DevComponents.DotNetBar.SuperGrid.Style.BorderPattern borderPattern2 = new DevComponents.DotNetBar.SuperGrid.Style.BorderPattern();
            DevComponents.DotNetBar.SuperGrid.Style.Background background4 = new DevComponents.DotNetBar.SuperGrid.Style.Background();
            this.sgdVInterface = new DevComponents.DotNetBar.SuperGrid.SuperGridControl();
            this.pnlSaveIntfMapping = new System.Windows.Forms.Panel();
            this.btnDelete = new DevComponents.DotNetBar.ButtonX();
            this.btnEdit = new DevComponents.DotNetBar.ButtonX();
            this.btnAdd = new DevComponents.DotNetBar.ButtonX();
            this.pnlSaveIntfMapping.SuspendLayout();
            this.SuspendLayout();
            // 
            // sgdVInterface
            // 
            this.sgdVInterface.BackColor = System.Drawing.Color.White;
            background1.Color1 = System.Drawing.Color.FromArgb(((int)(((byte)(237)))), ((int)(((byte)(237)))), ((int)(((byte)(237)))));
            this.sgdVInterface.DefaultVisualStyles.AlternateRowCellStyles.Default.Background = background1;
            this.sgdVInterface.DefaultVisualStyles.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
            background2.Color1 = System.Drawing.Color.FromArgb(((int)(((byte)(249)))), ((int)(((byte)(249)))), ((int)(((byte)(249)))));
            this.sgdVInterface.DefaultVisualStyles.CellStyles.Default.Background = background2;
            this.sgdVInterface.DefaultVisualStyles.ColumnHeaderStyles.Default.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            background3.Color1 = System.Drawing.Color.White;
            this.sgdVInterface.DefaultVisualStyles.GridPanelStyle.Background = background3;
            borderColor1.Bottom = System.Drawing.Color.FromArgb(((int)(((byte)(156)))), ((int)(((byte)(156)))), ((int)(((byte)(156)))));
            borderColor1.Left = System.Drawing.Color.FromArgb(((int)(((byte)(156)))), ((int)(((byte)(156)))), ((int)(((byte)(156)))));
            borderColor1.Right = System.Drawing.Color.FromArgb(((int)(((byte)(156)))), ((int)(((byte)(156)))), ((int)(((byte)(156)))));
            borderColor1.Top = System.Drawing.Color.FromArgb(((int)(((byte)(156)))), ((int)(((byte)(156)))), ((int)(((byte)(156)))));
            this.sgdVInterface.DefaultVisualStyles.GridPanelStyle.BorderColor = borderColor1;
            borderPattern1.Bottom = DevComponents.DotNetBar.SuperGrid.Style.LinePattern.Solid;
            borderPattern1.Left = DevComponents.DotNetBar.SuperGrid.Style.LinePattern.Solid;
            borderPattern1.Right = DevComponents.DotNetBar.SuperGrid.Style.LinePattern.Solid;
            borderPattern1.Top = DevComponents.DotNetBar.SuperGrid.Style.LinePattern.Solid;
            this.sgdVInterface.DefaultVisualStyles.GridPanelStyle.BorderPattern = borderPattern1;
            this.sgdVInterface.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sgdVInterface.FilterExprColors.SysFunction = System.Drawing.Color.DarkRed;
            this.sgdVInterface.ForeColor = System.Drawing.Color.Black;
            this.sgdVInterface.LicenseKey = "YOUR-SUPERGRID-LICENSE-KEY";
            this.sgdVInterface.Location = new System.Drawing.Point(0, 0);
            this.sgdVInterface.Margin = new System.Windows.Forms.Padding(6);
            this.sgdVInterface.Name = "sgdVInterface";
            this.sgdVInterface.PrimaryGrid.AutoExpandSetGroup = true;
            this.sgdVInterface.PrimaryGrid.Caption.RowHeight = 40;
            this.sgdVInterface.PrimaryGrid.Caption.Text = "<b>VLAN and Loopback Interface</b> ";
            this.sgdVInterface.PrimaryGrid.ColumnAutoSizeMode = DevComponents.DotNetBar.SuperGrid.ColumnAutoSizeMode.DisplayedCellsAndFill;
            sPhyIfce.AllowEdit = false;
            sPhyIfce.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
            sPhyIfce.EditorType = typeof(DevComponents.DotNetBar.SuperGrid.GridComboBoxExEditControl);
            sPhyIfce.FillWeight = 130;
            sPhyIfce.HeaderText = "GaldaviaGate Interface";
            sPhyIfce.Name = "sColInterfacePort";
            sPhyIfce.NullString = "Type or select";
            sPhyIfce.Width = 130;
            sVlanName.AllowEdit = false;
            sVlanName.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
            sVlanName.HeaderText = "Name";
            sVlanName.Name = "sColVlanName";
            sVlanId.AllowEdit = false;
            sVlanId.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
            sVlanId.HeaderText = "VLAN ID";
            sVlanId.Name = "sColVlanID";
            sIp.AllowEdit = false;
            sIp.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
            sIp.HeaderText = "IP";
            sIp.Name = "sColInterfaceIP";
            sNetmask.AllowEdit = false;
            sNetmask.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
            sNetmask.HeaderText = "Netmask";
            sNetmask.Name = "sColInterfaceNetmask";
            sAlias.AllowEdit = false;
            sAlias.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
            sAlias.HeaderText = "Alias";
            sAlias.Name = "sColInterfaceAlias";
            sAlias.NullString = " ";
            sStatus.AllowEdit = false;
            sStatus.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
            sStatus.HeaderText = "Status";
            sStatus.Name = "sColInterfaceStatus";
            sStatus.Visible = false;
            sVdom.EditorType = null;
            sVdom.Name = "sColVdom";
            sVdom.Visible = false;
            sCotherName.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
            sCotherName.HeaderText = "Name";
            sCotherName.Name = "sColInterfaceName";
            sCotherName.Visible = false;
            sVlanInform.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
            sVlanInform.EditorType = typeof(DevComponents.DotNetBar.SuperGrid.GridSwitchButtonEditControl);
            sVlanInform.HeaderText = "Marked as VLan";
            sVlanInform.Name = "sColInterfaceAsVLan";
            sVlanInform.Visible = false;
            sCotherName2.HeaderText = "Comments";
            sCotherName2.Name = "sColInterfaceComments";
            sCotherName2.Visible = false;
            sCotherName3.HeaderText = "Type";
            sCotherName3.Name = "sColInterfaceType";
            sCotherName3.Visible = false;
            sFirewall.HeaderText = "Firewall";
            sFirewall.Name = "sColInterfaceFirewall";
            sFirewall.Visible = false;
            this.sgdVInterface.PrimaryGrid.Columns.Add(sPhyIfce);
            this.sgdVInterface.PrimaryGrid.Columns.Add(sVlanName);
            this.sgdVInterface.PrimaryGrid.Columns.Add(sVlanId);
            this.sgdVInterface.PrimaryGrid.Columns.Add(sIp);
            this.sgdVInterface.PrimaryGrid.Columns.Add(sNetmask);
            this.sgdVInterface.PrimaryGrid.Columns.Add(sAlias);
            this.sgdVInterface.PrimaryGrid.Columns.Add(sStatus);
            this.sgdVInterface.PrimaryGrid.Columns.Add(sVdom);
            this.sgdVInterface.PrimaryGrid.Columns.Add(sCotherName);
            this.sgdVInterface.PrimaryGrid.Columns.Add(sVlanInform);
            this.sgdVInterface.PrimaryGrid.Columns.Add(sCotherName2);
            this.sgdVInterface.PrimaryGrid.Columns.Add(sCotherName3);
            this.sgdVInterface.PrimaryGrid.Columns.Add(sFirewall);
            borderColor2.Bottom = System.Drawing.Color.Blue;
            borderColor2.Left = System.Drawing.Color.Blue;
            this.sgdVInterface.PrimaryGrid.DefaultVisualStyles.CaptionStyles.Default.BorderColor = borderColor2;
            borderPattern2.Left = DevComponents.DotNetBar.SuperGrid.Style.LinePattern.DashDotDot;
            this.sgdVInterface.PrimaryGrid.DefaultVisualStyles.CaptionStyles.Default.BorderPattern = borderPattern2;
            this.sgdVInterface.PrimaryGrid.DefaultVisualStyles.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
            this.sgdVInterface.PrimaryGrid.DefaultVisualStyles.ColumnHeaderStyles.MouseOver.ImageAlignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
            this.sgdVInterface.PrimaryGrid.DefaultVisualStyles.ColumnHeaderStyles.MouseOver.TextColor = System.Drawing.Color.Red;
            background4.Color1 = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.sgdVInterface.PrimaryGrid.DefaultVisualStyles.RowStyles.Empty.Background = background4;
            this.sgdVInterface.PrimaryGrid.EnableFiltering = true;
            this.sgdVInterface.PrimaryGrid.EnableRowFiltering = true;
            this.sgdVInterface.PrimaryGrid.InitialSelection = DevComponents.DotNetBar.SuperGrid.RelativeSelection.FirstCell;
            this.sgdVInterface.PrimaryGrid.MouseEditMode = DevComponents.DotNetBar.SuperGrid.MouseEditMode.Standard;
            this.sgdVInterface.PrimaryGrid.MultiSelect = false;
            this.sgdVInterface.PrimaryGrid.ShowRowHeaders = false;
            this.sgdVInterface.PrimaryGrid.UseAlternateRowStyle = true;
            this.sgdVInterface.Size = new System.Drawing.Size(782, 333);
            this.sgdVInterface.TabIndex = 19;
            // 
            // pnlSaveIntfMapping
            // 
            this.pnlSaveIntfMapping.BackColor = System.Drawing.Color.Transparent;
            this.pnlSaveIntfMapping.Controls.Add(this.btnDelete);
            this.pnlSaveIntfMapping.Controls.Add(this.btnEdit);
            this.pnlSaveIntfMapping.Controls.Add(this.btnAdd);
            this.pnlSaveIntfMapping.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlSaveIntfMapping.Location = new System.Drawing.Point(0, 333);
            this.pnlSaveIntfMapping.Margin = new System.Windows.Forms.Padding(3, 5, 6, 5);
            this.pnlSaveIntfMapping.Name = "pnlSaveIntfMapping";
            this.pnlSaveIntfMapping.Padding = new System.Windows.Forms.Padding(0, 0, 6, 0);
            this.pnlSaveIntfMapping.Size = new System.Drawing.Size(782, 56);
            this.pnlSaveIntfMapping.TabIndex = 18;
            // 
            // btnDelete
            // 
            this.btnDelete.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnDelete.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnDelete.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueWithBackground;
            this.btnDelete.Location = new System.Drawing.Point(672, 15);
            this.btnDelete.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(86, 28);
            this.btnDelete.Style = DevComponents.DotNetBar.eDotNetBarStyle.Metro;
            this.btnDelete.TabIndex = 14;
            this.btnDelete.Text = "Delete";
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // btnEdit
            // 
            this.btnEdit.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnEdit.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnEdit.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueWithBackground;
            this.btnEdit.Location = new System.Drawing.Point(565, 15);
            this.btnEdit.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.btnEdit.Name = "btnEdit";
            this.btnEdit.Size = new System.Drawing.Size(86, 28);
            this.btnEdit.Style = DevComponents.DotNetBar.eDotNetBarStyle.Metro;
            this.btnEdit.TabIndex = 13;
            this.btnEdit.Text = "Edit";
            this.btnEdit.Click += new System.EventHandler(this.btnEdit_Click);
            // 
            // btnAdd
            // 
            this.btnAdd.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnAdd.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAdd.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueWithBackground;
            this.btnAdd.Location = new System.Drawing.Point(457, 15);
            this.btnAdd.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(86, 28);
            this.btnAdd.Style = DevComponents.DotNetBar.eDotNetBarStyle.Metro;
            this.btnAdd.TabIndex = 12;
            this.btnAdd.Text = "Add";
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // VInterfaceMappingPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.sgdVInterface);
            this.Controls.Add(this.pnlSaveIntfMapping);
            this.Font = new System.Drawing.Font("Arial", 9F);
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.Name = "VInterfaceMappingPanel";
            this.Size = new System.Drawing.Size(782, 389);
            this.pnlSaveIntfMapping.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
