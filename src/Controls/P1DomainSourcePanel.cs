/*
 * Builds and checks a tree in which the user picks domains and gives each one its configuration
 * file paths. UpdateP1DomainInSelectedMDS rebuilds the tree and resets _domainConfigs,
 * CreateFileUploadNode makes each caption-plus-textbox-plus-Browse row, and the Browse handlers
 * and TextChanged lambdas write chosen paths into _domainConfigs under the domain name.
 * ValidateInput reads the textboxes themselves rather than the dictionary, and
 * DomainInsideMDSFilePaths exposes the dictionary to the caller. SetDemoMode first rebuilds the
 * tree for a single SmartCenter domain, then locks its rows and fills them, so it depends on the
 * node layout that CreateFileUploadNode produces.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using DevComponents.AdvTree;
using DevComponents.DotNetBar;
using DalneTec.Utils;
using DalneTec.View;
using DalneTec.Model;

namespace DalneTec.Controls
{
    public partial class P1DomainSourcePanel : UserControl
    {
        /// <summary>
        /// Keyed by domain name, which is also the text of that domain's root node. A value stays
        /// null until a path is typed or browsed for that domain. The whole dictionary is replaced
        /// each time the tree is rebuilt or SetDemoMode runs.
        /// </summary>
        private Dictionary<string, DomainConfigFilePath> _domainConfigs;

        /// <summary>
        /// Read by UpdateP1DomainInSelectedMDS to choose between the editable tree and the locked,
        /// prefilled one; SetDemoMode assigns it before rebuilding.
        /// </summary>
        public bool bIsDemoMode = false;

        public P1DomainSourcePanel()
        {
            InitializeComponent();
        }

        public void SetUIForSmartCenter()
        {
            // A single fixed domain row, so the size check in UpdateP1DomainInSelectedMDS counts
            // one row and leaves it expanded and checked.
            List<string> cpNames = new List<string>() { "SmartCenter" };

            UpdateP1DomainInSelectedMDS(cpNames, VendorModels.SmartCenter);
        }

        /// <summary>
        /// Returns a caption node whose Tag holds IsMust as a bool, with one child whose two cells
        /// host a TextBox (Tag = domain name) and a Browse ButtonItem (Tag = that TextBox).
        /// ValidateInput and the demo code reach the textbox through Nodes[0].Cells and the Browse
        /// handlers reach it through the button's Tag, so this shape must stay as it is. setPath
        /// chooses which DomainConfigFilePath field the typed text goes into.
        /// </summary>
        private Node CreateFileUploadNode(string dName, string text, EventHandler btnEvt, bool IsMust, Action<DomainConfigFilePath, string> setPath)
        {
            Node nodeHasText = new Node();
            nodeHasText.Expanded = true;
            nodeHasText.Text = text;
            nodeHasText.Tag = IsMust;

            Node nodeFile2 = new Node();
            nodeFile2.Expanded = true;

            Cell txtFile1 = new Cell();
            TextBox txt = new TextBox();
            txt.Tag = dName;
            txt.Width = 550;
            txt.Text = "";
            // A typed path is kept like a browsed one.
            txt.TextChanged += (s, e) =>
            {
                // Domains that are not registered yet are skipped; this is also why filling a
                // textbox before its dictionary entry exists leaves the dictionary untouched.
                if (!_domainConfigs.ContainsKey(dName))
                    return;
                if (_domainConfigs[dName] == null)
                    _domainConfigs[dName] = new DomainConfigFilePath();
                // The text is trimmed before it is stored, so "  a.C " is saved as "a.C".
                setPath(_domainConfigs[dName], txt.Text.Trim());
            };
            txtFile1.HostedControl = txt;

            Cell cell1File2 = new Cell();

            ButtonItem btn = new ButtonItem();
            btn.Text = "Browse...";
            btn.Tag = txt;
            cell1File2.HostedItem = btn;
            btn.Click += btnEvt;

            nodeFile2.Cells.Add(txtFile1);
            nodeFile2.Cells.Add(cell1File2);

            nodeHasText.Nodes.Add(nodeFile2);

            return nodeHasText;
        }

        public void UpdateP1DomainInSelectedMDS(IEnumerable<string> rowList, VendorModels mode)
        {
            // Layout stays suspended until the end of the method, so the tree is not redrawn after
            // each node is added.
            advTree1.SuspendLayout();

            advTree1.Nodes.Clear();
            advTree1.RefreshItems();

            // Starts empty; in the editable branch each domain is added with a null value only
            // after its nodes exist.
            _domainConfigs = new Dictionary<string, DomainConfigFilePath>();

            // The locked demo tree is built only when demo mode is on and mode is not the enum's
            // default value; in every other case the editable tree is built from rowList.
            if (!(bIsDemoMode && (mode != default(VendorModels))))
            {
                bool isExpanded = false;
                int iRow = 0;
                // rowList is enumerated twice: once here to count it and again below to build the
                // nodes.
                foreach (var p1Domain in rowList)
                {
                    iRow = iRow + 1;
                }

                // Small lists start open and selected. With 3 domains every node is expanded and
                // checked; with 12 they all start collapsed and unchecked, and the user must tick
                // each one.
                if (iRow <= 10)
                {
                    isExpanded = true;
                }

                foreach (var p1Domain in rowList)
                {
                    Node nodeDomain = new Node(p1Domain);
                    nodeDomain.CheckBoxVisible = true;
                    nodeDomain.Expanded = isExpanded;
                    nodeDomain.Checked = isExpanded;

                    advTree1.Nodes.Add(nodeDomain);


                    // The first three children are always object, policy and user, in that order;
                    // the demo code and SetDemoMode index them as Nodes[0], Nodes[1] and Nodes[2].
                    Node nodeObject = CreateFileUploadNode(p1Domain, "Object Definition File (objects_5_0.C)", ObjUpload_Click, true, (c, path) => c.ObjectFilePath = path);
                    Node nodePolicy = CreateFileUploadNode(p1Domain, "Policy Information File (Standard.W or rulebases_5_0.fws)", RulebaseUpload_Click, true, (c, path) => c.RulebaseFilePath = path);
                    Node nodeUser = CreateFileUploadNode(p1Domain, "[Optional] User and User Groups File (fwauth.NDB)", UserUpload_Click, false, (c, path) => c.UserFilePath = path);

                    nodeDomain.Nodes.AddRange(new Node[] { nodeObject, nodePolicy, nodeUser });

                    if (mode == VendorModels.Provider1)
                    {
                        // The route row is added only for Provider1 and is hidden, yet
                        // ValidateInput still visits it for a checked domain; because it is
                        // optional, an empty path passes.
                        Node nodeRoute = CreateFileUploadNode(p1Domain, "[Optional] Route File", RouteUpload_Click, false, (c, path) => c.RouteFilePath = path);
                        nodeRoute.Visible = false;
                        nodeDomain.Nodes.Add(nodeRoute);
                    }

                    // Adding a domain name twice throws, because Dictionary.Add rejects duplicate
                    // keys.
                    _domainConfigs.Add(p1Domain, null);

                }
            }
            else
            {
                // Resolved against the application start directory, like the other demo files.
                DomainConfigFilePath configFile = new DomainConfigFilePath();

                configFile.ObjectFilePath = Path.Combine(Application.StartupPath, @"demo\CPProvider-1\mds\opt\CPmds-R76\customers\domain-1_Management_Server\CPsuite-R76\fw1\conf\objects_5_0.C");
                configFile.RulebaseFilePath = Path.Combine(Application.StartupPath, @"demo\CPProvider-1\mds\opt\CPmds-R76\customers\domain-1_Management_Server\CPsuite-R76\fw1\conf\rulebases_5_0.fws");

                Node nodeDomain = new Node("SmartCenter");
                nodeDomain.CheckBoxVisible = true;
                nodeDomain.Expanded = true;
                nodeDomain.Checked = true;

                advTree1.Nodes.Add(nodeDomain);


                Node nodeObject = CreateFileUploadNode("SmartCenter", "Object Definition File (objects_5_0.C)", ObjUpload_Click, true, (c, path) => c.ObjectFilePath = path);
                Node nodePolicy = CreateFileUploadNode("SmartCenter", "Policy Information File (Standard.W or rulebases_5_0.fws)", RulebaseUpload_Click, true, (c, path) => c.RulebaseFilePath = path);
                Node nodeUser = CreateFileUploadNode("SmartCenter", "[Optional] User and User Groups File (fwauth.NDB)", UserUpload_Click, false, (c, path) => c.UserFilePath = path);

                nodeDomain.Nodes.AddRange(new Node[] { nodeObject, nodePolicy, nodeUser });


                // From here on the tree is locked: the domain node and every file row are disabled
                // and the two required paths are filled in.
                advTree1.Nodes[0].Enabled = false;

                Node objectFileNode = advTree1.Nodes[0].Nodes[0];
                objectFileNode.Enabled = false;
                foreach (Cell cell in objectFileNode.Nodes[0].Cells)
                {
                    if (cell.HostedControl != null && cell.HostedControl is TextBox)
                    {
                        TextBox txtFile = cell.HostedControl as TextBox;
                        // The dictionary is still the empty one created above, so the TextChanged
                        // handler returns without changes; configFile is registered afterwards.
                        txtFile.Text = configFile.ObjectFilePath;
                        txtFile.Enabled = false;
                        continue;
                    }


                    if (cell.HostedItem != null && cell.HostedItem is ButtonItem)
                    {
                        ButtonItem btn = cell.HostedItem as ButtonItem;
                        btn.Enabled = false;
                        continue;
                    }

                    if (cell.HostedControl != null && cell.HostedControl is LabelX)
                    {
                        LabelX lblTitle = cell.HostedControl as LabelX;
                        lblTitle.Enabled = false;
                        continue;
                    }
                }


                Node policyFileNode = advTree1.Nodes[0].Nodes[1];
                policyFileNode.Enabled = false;
                foreach (Cell cell in policyFileNode.Nodes[0].Cells)
                {
                    if (cell.HostedControl != null && cell.HostedControl is TextBox)
                    {
                        TextBox txt = cell.HostedControl as TextBox;
                        txt.Text = configFile.RulebaseFilePath;
                        txt.Enabled = false;
                        continue;
                    }


                    if (cell.HostedItem != null && cell.HostedItem is ButtonItem)
                    {
                        ButtonItem btn = cell.HostedItem as ButtonItem;
                        btn.Enabled = false;
                        continue;
                    }

                    if (cell.HostedControl != null && cell.HostedControl is LabelX)
                    {
                        LabelX lbl = cell.HostedControl as LabelX;
                        lbl.Enabled = false;
                        continue;
                    }
                }

                Node userFileNode = advTree1.Nodes[0].Nodes[2];
                userFileNode.Enabled = false;
                foreach (Cell cell in userFileNode.Nodes[0].Cells)
                {
                    if (cell.HostedControl != null && cell.HostedControl is TextBox)
                    {
                        TextBox txt = cell.HostedControl as TextBox;
                        // The optional user file is left empty in the locked tree, which
                        // ValidateInput accepts.
                        txt.Text = "";
                        txt.Enabled = false;
                        continue;
                    }


                    if (cell.HostedItem != null && cell.HostedItem is ButtonItem)
                    {
                        ButtonItem btn = cell.HostedItem as ButtonItem;
                        btn.Enabled = false;
                        continue;
                    }

                    if (cell.HostedControl != null && cell.HostedControl is LabelX)
                    {
                        LabelX lblTitle = cell.HostedControl as LabelX;
                        lblTitle.Enabled = false;
                        continue;
                    }
                }


                // The only entry is the domain node's text, "SmartCenter", mapped to the prefilled
                // configFile object.
                _domainConfigs = new Dictionary<string, DomainConfigFilePath>();
                _domainConfigs.Add(advTree1.Nodes[0].Text, configFile);

            }


            advTree1.ResumeLayout();
            // Repaints the panel after the tree is rebuilt.
            this.Refresh();
        }

        /// <summary>
        /// Shows a file dialog owned by the parent form. If the user confirms, it finds the textbox
        /// through the button's Tag and the domain through the textbox's Tag, then stores the path
        /// as the object file. A cancelled dialog changes nothing.
        /// </summary>
        private void ObjUpload_Click(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Multiselect = false;
            if (openFileDialog.ShowDialog(this.FindForm()) == DialogResult.OK)
            {
                ButtonItem btn = sender as ButtonItem;
                TextBox txt = btn.Tag as TextBox;

                // Creates the entry's object on first use, because entries start out null.
                if (_domainConfigs[txt.Tag.ToString()] == null)
                {
                    _domainConfigs[txt.Tag.ToString()] = new DomainConfigFilePath();
                }

                _domainConfigs[txt.Tag.ToString()].ObjectFilePath = openFileDialog.FileName;
                // Setting the text also fires the TextChanged handler, which stores the trimmed
                // text in the same field again.
                txt.Text = openFileDialog.FileName;
                txt.Refresh();
            }
        }

        /// <summary>
        /// Works like ObjUpload_Click, but the chosen file becomes RulebaseFilePath.
        /// </summary>
        private void RulebaseUpload_Click(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Multiselect = false;
            if (openFileDialog.ShowDialog(this.FindForm()) == DialogResult.OK)
            {
                ButtonItem btn = sender as ButtonItem;
                TextBox txt = btn.Tag as TextBox;

                if (_domainConfigs[txt.Tag.ToString()] == null)
                {
                    _domainConfigs[txt.Tag.ToString()] = new DomainConfigFilePath();
                }

                _domainConfigs[txt.Tag.ToString()].RulebaseFilePath = openFileDialog.FileName;
                txt.Text = openFileDialog.FileName;
            }
        }

        /// <summary>
        /// Works like ObjUpload_Click, but the chosen file becomes UserFilePath.
        /// </summary>
        private void UserUpload_Click(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Multiselect = false;
            if (openFileDialog.ShowDialog(this.FindForm()) == DialogResult.OK)
            {
                ButtonItem btn = sender as ButtonItem;
                TextBox txt = btn.Tag as TextBox;

                if (_domainConfigs[txt.Tag.ToString()] == null)
                {
                    _domainConfigs[txt.Tag.ToString()] = new DomainConfigFilePath();
                }


                _domainConfigs[txt.Tag.ToString()].UserFilePath = openFileDialog.FileName;

                txt.Text = openFileDialog.FileName;
            }
        }

        /// <summary>
        /// Works like ObjUpload_Click, but the chosen file becomes RouteFilePath; its button
        /// belongs to the hidden route row.
        /// </summary>
        private void RouteUpload_Click(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Multiselect = false;
            if (openFileDialog.ShowDialog(this.FindForm()) == DialogResult.OK)
            {
                ButtonItem btn = sender as ButtonItem;
                TextBox txt = btn.Tag as TextBox;

                if (_domainConfigs[txt.Tag.ToString()] == null)
                {
                    _domainConfigs[txt.Tag.ToString()] = new DomainConfigFilePath();
                }


                _domainConfigs[txt.Tag.ToString()].RouteFilePath = openFileDialog.FileName;


                txt.Text = openFileDialog.FileName;
            }
        }

        /// <summary>
        /// Returns the live dictionary itself, not a copy. It has a key for every domain row,
        /// checked or not, and the value is null for any domain where no path has been entered yet.
        /// </summary>
        public Dictionary<string, DomainConfigFilePath> DomainInsideMDSFilePaths
        {
            get
            {
                return _domainConfigs;
            }
        }

        /// <summary>
        /// Passes only when at least one domain is checked and every file row of every checked
        /// domain holds an acceptable path. Stops at the first bad row: it focuses and selects that
        /// textbox, shows a warning and returns false. Unchecked domains are not checked at all.
        /// </summary>
        public bool ValidateInput()
        {
            bool bOneDomainChecked = false;
            foreach (Node mdsNode in advTree1.Nodes)
            {
                if (mdsNode.Checked)
                {
                    foreach (Node cpNode in mdsNode.Nodes)
                    {
                        // The bool that CreateFileUploadNode put in the caption node's Tag; a node
                        // built some other way would make this cast fail.
                        bool IsMust = (bool)cpNode.Tag;
                        TextBox txt = null;
                        string dpFolder = "";
                        // Uses the first TextBox hosted in the row's child node; the Browse cell
                        // is skipped.
                        foreach (Cell cell in cpNode.Nodes[0].Cells)
                        {
                            if (cell.HostedControl != null && cell.HostedControl is TextBox)
                            {
                                txt = cell.HostedControl as TextBox;
                                dpFolder = txt.Text;
                                break;
                            }
                        }
                        if(txt == null)
                        {
                            throw new Exception("null Textbox " + mdsNode.Text);
                        }

                        if (IsMust)
                        {
                            // A required path must be non-empty and name a file that exists. For
                            // example, "C:\\x\\objects_5_0.C" passes only if that file is present.
                            if (!string.IsNullOrEmpty(dpFolder) && System.IO.File.Exists(dpFolder))
                            {
                                continue;
                            }

                            txt.Focus();
                            txt.SelectAll();

                            WindowManager.ShowNotificationWarning("Please provide a valid input file path.");
                            return false;
                        }


                        // optional
                        if ((!string.IsNullOrEmpty(dpFolder)) && (!System.IO.File.Exists(dpFolder)))
                        {
                            txt.Focus();
                            txt.SelectAll();

                            WindowManager.ShowNotificationWarning("Please provide a valid input file path.");
                            return false;
                        }
                    } // for each 

                    // Set only after every child row of this domain has passed, since any failure
                    // above has already returned.
                    bOneDomainChecked = true;
                }
            }


            // Reached only when all checked domains passed, so this fails only when no domain was
            // checked at all.
            if (!bOneDomainChecked)
            {
                WindowManager.ShowNotificationWarning("Please select at least one domain.");
                return false;
            }


            return true;
        }


        /// <summary>
        /// Rebuilds the tree as a single SmartCenter domain. In demo mode it then disables that
        /// domain's rows and fills them from files. In every case the dictionary ends up holding
        /// only the SmartCenter entry, mapped to the given files object.
        /// </summary>
        internal void SetDemoMode(bool demoMode, DomainConfigFilePath files)
        {
            bIsDemoMode = demoMode;

            // Whichever branch of UpdateP1DomainInSelectedMDS runs, it leaves a root node
            // "SmartCenter" with object, policy and user rows at indices 0 to 2, which the
            // indexing below relies on.
            SetUIForSmartCenter();

            if (demoMode)
            {

                advTree1.Nodes[0].Enabled = false;

                Node objectFileNode = advTree1.Nodes[0].Nodes[0];
                objectFileNode.Enabled = false;
                foreach (Cell cell in objectFileNode.Nodes[0].Cells)
                {
                    if (cell.HostedControl != null && cell.HostedControl is TextBox)
                    {
                        TextBox txtFile = cell.HostedControl as TextBox;
                        txtFile.Text = files.ObjectFilePath;
                        txtFile.Enabled = false;
                        continue;
                    }


                    if (cell.HostedItem != null && cell.HostedItem is ButtonItem)
                    {
                        ButtonItem btn = cell.HostedItem as ButtonItem;
                        btn.Enabled = false;
                        continue;
                    }

                    if (cell.HostedControl != null && cell.HostedControl is LabelX)
                    {
                        LabelX lblTitle = cell.HostedControl as LabelX;
                        lblTitle.Enabled = false;
                        continue;
                    }
                }


                Node policyFileNode = advTree1.Nodes[0].Nodes[1];
                policyFileNode.Enabled = false;
                foreach (Cell cell in policyFileNode.Nodes[0].Cells)
                {
                    if (cell.HostedControl != null && cell.HostedControl is TextBox)
                    {
                        TextBox txt = cell.HostedControl as TextBox;
                        txt.Text = files.RulebaseFilePath;
                        txt.Enabled = false;
                        continue;
                    }


                    if (cell.HostedItem != null && cell.HostedItem is ButtonItem)
                    {
                        ButtonItem btn = cell.HostedItem as ButtonItem;
                        btn.Enabled = false;
                        continue;
                    }

                    if (cell.HostedControl != null && cell.HostedControl is LabelX)
                    {
                        LabelX lbl = cell.HostedControl as LabelX;
                        lbl.Enabled = false;
                        continue;
                    }
                }

                Node userFileNode = advTree1.Nodes[0].Nodes[2];
                userFileNode.Enabled = false;
                foreach (Cell cell in userFileNode.Nodes[0].Cells)
                {
                    if (cell.HostedControl != null && cell.HostedControl is TextBox)
                    {
                        TextBox txt = cell.HostedControl as TextBox;
                        // The user file row is cleared and locked, whatever files.UserFilePath
                        // holds.
                        txt.Text = "";
                        txt.Enabled = false;
                        continue;
                    }


                    if (cell.HostedItem != null && cell.HostedItem is ButtonItem)
                    {
                        ButtonItem btn = cell.HostedItem as ButtonItem;
                        btn.Enabled = false;
                        continue;
                    }

                    if (cell.HostedControl != null && cell.HostedControl is LabelX)
                    {
                        LabelX lblTitle = cell.HostedControl as LabelX;
                        lblTitle.Enabled = false;
                        continue;
                    }
                }

            }


            // Runs whether or not demoMode is set, so the caller's files object becomes the stored
            // entry even in the non-demo case.
            _domainConfigs = new Dictionary<string, DomainConfigFilePath>();
            _domainConfigs.Add(advTree1.Nodes[0].Text, files);

        }

        /// <summary>
        /// Handles a markup-link click by treating e.HRef as the domain key. It looks up that
        /// domain's entry and, if the user picks a file, assigns the path as the object file and
        /// appends it underlined to the sender cell's markup text. The lookup throws if HRef is not
        /// a known domain.
        /// </summary>
        private void nodeObject_MarkupLinkClick(object sender, MarkupLinkClickEventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Multiselect = false;
            if (openFileDialog.ShowDialog(this.FindForm()) == DialogResult.OK)
            {
                DomainConfigFilePath configFile = _domainConfigs[e.HRef];
                if (configFile == null)
                {
                    configFile = new DomainConfigFilePath();
                }
                configFile.ObjectFilePath = openFileDialog.FileName;


                Cell linkCell = sender as Cell;
                // Appends rather than replaces, so each pick adds one more underlined line below
                // the link.
                linkCell.Text = linkCell.Text + "<br></br><u>" + openFileDialog.FileName + "</u>";
            }
        }

        /// <summary>
        /// Same as nodeObject_MarkupLinkClick, except that the chosen file becomes
        /// RulebaseFilePath.
        /// </summary>
        private void nodePolicy_MarkupLinkClick(object sender, MarkupLinkClickEventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Multiselect = false;
            if (openFileDialog.ShowDialog(this.FindForm()) == DialogResult.OK)
            {
                DomainConfigFilePath configFile = _domainConfigs[e.HRef];
                if (configFile == null)
                {
                    configFile = new DomainConfigFilePath();
                }
                configFile.RulebaseFilePath = openFileDialog.FileName;

                Cell linkCell = sender as Cell;
                linkCell.Text = linkCell.Text + "<br></br><u>" + openFileDialog.FileName + "</u>";
            }
        }
    }
}
