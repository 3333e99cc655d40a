/*
 * Shows the firewall names found in a configuration as a grid of check boxes, where the user picks
 * one firewall (or several in batch mode) and can attach an optional route file and map output to
 * a non-root VDOM. UpdateCheckpointFirewallSelection rebuilds the check boxes and the ckbFirewalls
 * array, which every query method reads, so it must run before selections are read or VDOMMapping
 * is set. Route paths are kept in _RouteFilePath, keyed by firewall name; the browse button writes
 * it and edits to the route text box keep it in step. Outside batch mode the check-box handler
 * leaves at most one firewall checked.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Linq;
using DalneTec.Model;
using DalneTec.Utils;
using DevComponents.AdvTree;
using DevComponents.DotNetBar;
using DalneTec.Forms;


namespace DalneTec.Controls
{
    public partial class CheckPointFWSelection : UserControl
    {
        private Vendors _vendor ;

        /// <summary>
        /// Holds the firewall check boxes in the order the names were supplied, or null when the
        /// last update had no names; array order decides which checked box counts as "first".
        /// </summary>
        CheckBox[] ckbFirewalls;
        /// <summary>
        /// Maps a firewall name to its route file path; a null or empty map means no route file has
        /// been chosen.
        /// </summary>
        Dictionary<string, string> _RouteFilePath;

        public CheckPointFWSelection(Vendors vendor)
        {
            _vendor = vendor;
            InitializeComponent();

            // disable the route file option for Lucent
            if (_vendor == Vendors.Lucent)
            {
                this.gpRoute.Visible = false;
                this.lbRoute.Visible = false;
                this.chkVdomMap.Visible = false;
                this.txtVDOM.Visible = false;
            }

            // Batch mode starts unchecked and hidden, so single-selection behaviour applies unless
            // something later sets it.
            cbBatchMode.Checked = false;
            cbBatchMode.Visible = false;
        }

        public void UpdateCheckpointFirewallSelection(IEnumerable<string> rowList, string selected)
        {
            txtVDOM.Clear();
            chkVdomMap.Checked = false;

            tableLayoutPanelFW.Controls.Clear();
            tableLayoutPanelFW.SuspendLayout();
            bool hasSelected = false;

            // Names are placed row by row across the three columns: the fifth name (index 4) goes
            // to column 1, row 1.
            if (rowList != null && rowList.Count() > 0)
            {
                GenerateGrid(rowList.Count());
                int row = 0, col = 0;
                int index = 0;
                ckbFirewalls = new CheckBox[rowList.Count()];
                foreach (string fw in rowList)
                {
                    CheckBox ckFirewall = new CheckBox();
                    ckFirewall.Text = fw;
                    ckFirewall.Visible = true;
                    ckFirewall.Dock = DockStyle.Fill;
                    ckFirewall.CheckedChanged += new EventHandler(ckb_SingleFW_CheckedChanged);

                    ckbFirewalls[index] = ckFirewall;

                    // Checking the box raises ckb_SingleFW_CheckedChanged, which clears any
                    // earlier checked box, so if several names equal selected, only the last stays
                    // checked.
                    if (fw == selected)
                    {
                        ckFirewall.Checked = true;
                        hasSelected = true;
                    }

                    tableLayoutPanelFW.Controls.Add(ckbFirewalls[index], col, row);

                    index++;
                    col = index % tableLayoutPanelFW.ColumnCount;
                    row = index / tableLayoutPanelFW.ColumnCount;
                }

                // select the first firewall if there is none selected
                if (!hasSelected && index > 0)
                {
                    ckbFirewalls[0].Checked = true;
                }
            }
            else
            {
                // With no names the grid shows a single message spanning all three columns, and
                // every getter then reports no selection.
                ckbFirewalls = null;
                Label lbRoute = new Label();
                lbRoute.Text = "Can't recognize any firewall from the configuration file.";
                tableLayoutPanelFW.Controls.Add(lbRoute, 0, 0);
                tableLayoutPanelFW.SetColumnSpan(lbRoute, 3);
                lbRoute.Dock = DockStyle.Fill;
            }

            tableLayoutPanelFW.ResumeLayout(false);
        }

        /// <summary>
        /// Acts only when a box becomes checked outside batch mode and clears every other box.
        /// Unchecking is not blocked, so zero firewalls can end up selected.
        /// </summary>
        private void ckb_SingleFW_CheckedChanged(object sender, EventArgs e)
        {
            if (cbBatchMode.Checked == false && ckbFirewalls != null)
            {
                CheckBox cbLast = (CheckBox)sender;
                if (cbLast.Checked)
                {
                    foreach (CheckBox ckb in ckbFirewalls)
                    {
                        if (ckb != null && ckb.Checked && ckb != cbLast)
                        {
                            ckb.Checked = false;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Returns the first checked firewall in array order, or an empty string when none is
        /// checked or no grid exists.
        /// </summary>
        public string GetTemplateFW()
        {
            if (ckbFirewalls != null)
            {
                foreach (CheckBox rb in ckbFirewalls)
                {
                    if (rb.Checked)
                    {
                        return rb.Text;
                    }
                }
            }

            return string.Empty;
        }

        public List<string> GetSelectedFirewall()
        {
            List<string> fw = new List<string>();
            if (ckbFirewalls != null)
            {
                foreach (CheckBox ck in ckbFirewalls)
                {
                    if (ck.Checked)
                    {
                        fw.Add(ck.Text);
                    }
                }
            }

            return fw;
        }

        public bool ValidateRouteFile()
        {
            return true;
        }

        /// <summary>
        /// Prefers the stored route map when it has entries. Otherwise each checked firewall is
        /// listed with an empty path, so callers always get the selected names as keys.
        /// </summary>
        public Dictionary<string, string> SelectedFirewallRoutePath
        {
            get
            {
                if (_RouteFilePath != null && _RouteFilePath.Count > 0)
                    return _RouteFilePath;

                Dictionary<string, string> path = new Dictionary<string, string>();
                if (ckbFirewalls != null)
                {
                    foreach (CheckBox ck in ckbFirewalls)
                    {
                        if (ck.Checked)
                        {
                            path.Add(ck.Text, string.Empty);
                        }
                    }
                }
                return path;
            }
        }

        private void btnBrowseRouteFile_Click(object sender, EventArgs e)
        {
            // A route file is tied to a firewall name, so browsing is refused until one is
            // checked.
            if (!HasSelectedFirewall())
            {
                WindowManager.ShowNotificationWarning("Please select at least one firewall.");
                return;
            }

            if (cbBatchMode.Checked == false)
            {
                // Display OpenFileDialog by calling
                // the ShowDialog method.

                OpenFileDialog ofd = new OpenFileDialog();
                ofd.Multiselect = false;


                DialogResult result = ofd.ShowDialog(this.FindForm());
                if (result == DialogResult.OK)
                {
                    // Setting the text fires txtRouteFile_TextChanged, which updates the old map
                    // first; the new dictionary created next then replaces it with the single
                    // template firewall entry.
                    txtRouteFile.Text = ofd.FileName;
                    _RouteFilePath = new Dictionary<string, string>();
                    _RouteFilePath.Add(GetTemplateFW(), ofd.FileName);
                }
            }
            else
            {
                // In batch mode a separate form collects one route file per checked firewall.
                RouteFileSelectForm routeForm = new RouteFileSelectForm(GetSelectedFirewall());
                DialogResult result = routeForm.ShowDialog(this.FindForm());

                if (result == DialogResult.OK)
                {
                    txtRouteFile.Text = routeForm.GetRouteFileDisplayStr();
                    // Assigned after the text is set, so the form's map overwrites the entry that
                    // txtRouteFile_TextChanged adds for the display string.
                    _RouteFilePath = routeForm.FirewallRoutePath;
                }

            }

        }

        private void cbBatchMode_CheckedChanged(object sender, EventArgs e)
        {
            // On leaving batch mode the first checked firewall in array order is kept and later
            // ones are unchecked, which restores the single-selection rule.
            if(cbBatchMode.Checked == false)
            {
                // select first firewall only
                bool selectFirst = false;
                if (ckbFirewalls != null)
                {
                    foreach (CheckBox rb in ckbFirewalls)
                    {
                        if (rb.Checked)
                        {
                            if (selectFirst == false)
                            {
                                selectFirst = true;
                            }
                            else
                            {
                                rb.Checked = false;
                            }
                        }
                    }
                }
            }

            // Clearing the text also clears the stored paths through txtRouteFile_TextChanged, so
            // paths chosen in one mode do not carry over to the other.
            txtRouteFile.Text = "";
        }

        /// <summary>
        /// True only when at least one stored entry has a non-empty path; entries with empty paths
        /// count as no upload.
        /// </summary>
        public bool HasUploadRouteFile()
        {
            bool hasRoute = false;
            if (_RouteFilePath != null)
            {
                foreach (KeyValuePair<string, string> path in _RouteFilePath)
                {
                    if (!String.IsNullOrEmpty(path.Value))
                    {
                        hasRoute = true;
                        break;
                    }
                }
            }
            return hasRoute;
        }

        public bool HasSelectedFirewall()
        {
            bool hasSelected = false;
            if (ckbFirewalls != null)
            {
                foreach (CheckBox ck in ckbFirewalls)
                {
                    if (ck.Checked)
                    {
                        hasSelected = true;
                        break;
                    }
                }
            }
            return hasSelected;
        }

        #region VDOM Mapping controls

        public bool IsMapToVDOM
        {
            get { return chkVdomMap.Checked; }
            set { chkVdomMap.Checked = value; }
        }

        public string VDOMName
        {
            get { return txtVDOM.Text; }
            set { txtVDOM.Text = value; }
        }

        public Dictionary<string, string> VDOMMapping
        {
            get
            {
                // Returns an empty map when mapping is off; otherwise one entry with key "root"
                // and the typed VDOM name as value, which may be empty.
                Dictionary<string, string> vdomMap = new Dictionary<string, string>();
                if (chkVdomMap.Checked)
                {
                    string vdomName = txtVDOM.Text;
                    vdomMap.Add("root", vdomName);
                }
                return vdomMap;
            }
            set
            {
                // Only the first key is used; other entries are ignored.
                if (value != null && value.Count > 0)
                {
                    //the key is the vdom name, value is the fw name

                    string vdom = value.Keys.First();

                    txtVDOM.Text = vdom;
                    // Setting the box also enables txtVDOM through chkVdomMap_CheckedChanged.
                    chkVdomMap.Checked = true;

                    foreach (CheckBox ck in ckbFirewalls)
                    {
                        if (ck.Text.Equals(value[vdom]))
                        {
                            // Checking the matching firewall makes the single-selection handler
                            // clear any other checked box.
                            ck.Checked = true;
                            break;
                        }
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Adds one 30-pixel row per row needed plus one extra row: for 7 names and 3 columns,
        /// ceil(7/3) = 3, so 4 rows.
        /// </summary>
        private void GenerateGrid(int count)
        {
            if (count < 1)
                return;

            int cols = tableLayoutPanelFW.ColumnCount;
            int rows = (int)Math.Ceiling((double)count / cols) + 1;

            tableLayoutPanelFW.RowCount = rows;

            for (int i = 0; i < rows; i++)
            {
                tableLayoutPanelFW.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
            }
        }

        /// <summary>
        /// Keeps a typed or pasted path in step with the map. Empty text clears all stored paths;
        /// otherwise the entry for the current template firewall is added or replaced, and that key
        /// is the empty string when no firewall is checked.
        /// </summary>
        private void txtRouteFile_TextChanged(object sender, EventArgs e)
        {
            if (this.txtRouteFile.Text == "")
            {
                if (_RouteFilePath != null && _RouteFilePath.Count > 0)
                {
                    _RouteFilePath.Clear();
                }
            }
            else
            {
                if (_RouteFilePath == null)
                {
                    _RouteFilePath = new Dictionary<string, string>();
                }

                if (_RouteFilePath.ContainsKey(GetTemplateFW()))
                {
                    _RouteFilePath[GetTemplateFW()] = this.txtRouteFile.Text;
                }
                else
                {
                    _RouteFilePath.Add(GetTemplateFW(), this.txtRouteFile.Text);
                }
            }
        }

        /// <summary>
        /// The VDOM name can only be edited while mapping to a non-root VDOM is turned on.
        /// </summary>
        private void chkVdomMap_CheckedChanged(object sender, EventArgs e)
        {
            txtVDOM.Enabled = chkVdomMap.Checked;
        }
    }
}
