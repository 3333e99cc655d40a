/*
 * Lets the user pick one line of a hierarchical configuration as an AdditionalRule by walking down
 * it one level per row. Each row is a drop-down named by its row index, with items from the
 * presenter's GetGaldaviaDirectChildNodes for the selections above it. Choosing a non-"set" entry
 * drops deeper rows and adds the next level. Choosing a "set key value" entry stores key and value
 * in Rule and enables OK, and OK copies the row texts into Rule.configTrace. One constructor
 * starts empty, and the other rebuilds rows from a stored trace.
 */
namespace DalneTec.Forms
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;

    using DevComponents.DotNetBar.Controls;
    using DevComponents.DotNetBar.Metro;

    using Model;
    using Presenter;

    public partial class AdditionalRuleLocatorForm : MetroForm
    {
        GaldaviaWizardPresenter _presenter;
        TableLayoutPanel tbLayoutRule;
        public AdditionalRule Rule { get; private set; }
        /// <summary>
        /// Row count of the inner table; it also bounds row removal on a new selection.
        /// </summary>
        private int _prefixLengh;

        /// <summary>
        /// Must run after InitializeComponent because it places the inner table in cell (1,1) of
        /// tableLayoutPanel1, spanning the three middle columns. It gives each row a fixed height
        /// of 30 px, disables OK and starts a new Rule.
        /// </summary>
        private void InitilizeTBRule(int prefixLengh, GaldaviaWizardPresenter presenter)
        {
            _presenter = presenter;

            _prefixLengh = prefixLengh;
            tbLayoutRule = new TableLayoutPanel();
            this.tableLayoutPanel1.Controls.Add(tbLayoutRule, 1, 1);
            this.tableLayoutPanel1.SetColumnSpan(tbLayoutRule, 3);

            tbLayoutRule.Dock = DockStyle.Fill;
            tbLayoutRule.AutoScroll = true;
            tbLayoutRule.RowCount = _prefixLengh;
            for (int i = 0; i < tbLayoutRule.RowCount; i++)
            {
                RowStyle newStyle = new System.Windows.Forms.RowStyle
                    (System.Windows.Forms.SizeType.Absolute, 30F);
                tbLayoutRule.RowStyles.Add(newStyle);
            }

            this.btnOK.Enabled = false;
            Rule = new AdditionalRule();
        }

        /// <summary>
        /// Row i lists the children of the first i trace entries, with null for row 0 as in the
        /// other constructor. For the trace ["a","b"], row 0 gets children(null) and shows "a", and
        /// row 1 gets children(["a"]) and shows "b". OK is enabled only when a set key is passed.
        /// </summary>
        public AdditionalRuleLocatorForm(int prefixLengh, GaldaviaWizardPresenter presenter, List<string> cfgTrace, string setKey, string setVal)
        {
            InitializeComponent();
            InitilizeTBRule(prefixLengh, presenter);

            for (int i = 0; i < cfgTrace.Count; i++)
            {
                //get/add new node
                ComboBoxEx cb = GetNewComboBox();
                string[] cfgTraceSnap = null;
                if (i > 0)
                {
                    cfgTraceSnap = new string[i];
                }
                for (int j = 0; j < i; j++)
                {
                    cfgTraceSnap[j] = cfgTrace[j];
                }

                List<string> childNodes = _presenter.GetGaldaviaDirectChildNodes(cfgTraceSnap);

                for (int j = 0; j < childNodes.Count; j++)
                {
                    cb.Items.Add(childNodes[j]);
                }
                cb.Text = cfgTrace[i];
                // The name is set after Text, so any selection change raised by setting Text hits
                // the empty-name guard in cb_SelectedIndexChanged instead of rebuilding rows.
                cb.Name = i.ToString();
                this.tbLayoutRule.Controls.Add(cb, 0, i);
            }
            this.Rule.setKey = setKey;
            this.Rule.setValue = setVal;
            this.btnOK.Enabled = !string.IsNullOrEmpty(setKey);
        }

        public AdditionalRuleLocatorForm(int prefixLengh, GaldaviaWizardPresenter presenter)
        {
            InitializeComponent();
            InitilizeTBRule(prefixLengh, presenter);

            List<string> childNodes = _presenter.GetGaldaviaDirectChildNodes(null);
            ComboBoxEx cb = GetNewComboBox();
            foreach (string child in childNodes)
            {
                cb.Items.Add(child);
            }
            this.tbLayoutRule.Controls.Add(cb, 0, 0);
            cb.Name = "0";
        }

        void cb_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBoxEx cbx = sender as ComboBoxEx;
            if (string.IsNullOrEmpty(cbx.Name))
            {
                return;
            }
            // The row index is read back from the control's name.
            int height = Convert.ToInt32(cbx.Name.ToString());

            string selectedStr = cbx.Text;

            // Removes deeper rows in order and stops at the first missing one; rows are added only
            // directly below the row that changed.
            for (int i = height + 1; i < _prefixLengh; i++)
            {
                string key = i.ToString();
                if (!this.tbLayoutRule.Controls.ContainsKey(key))
                {
                    break;
                }
                this.tbLayoutRule.Controls.RemoveByKey(key);
            }


            if (!string.IsNullOrEmpty(selectedStr))
            {
                string preword = "";
                // A selection of 3 characters or fewer never counts as "set". The prefix must be
                // followed by a space, so for example "settings" is not a set command.
                if (selectedStr.Trim().Length > 3 && selectedStr.Trim()[3] == ' ')
                {
                    preword = cbx.Text.Trim().Substring(0, 3).ToLower();
                }
                if (preword != "set")
                {
                    // A non-set choice disables OK until a set line is chosen again. The trace
                    // passed to the presenter is the text of rows 0 through this one.
                    this.btnOK.Enabled = false;
                    string[] selectedNodeTrace = new string[height + 1];
                    for (int i = 0; i <= height; i++)
                    {
                        ComboBoxEx cb_i = this.tbLayoutRule.Controls[i.ToString()] as ComboBoxEx;
                        selectedNodeTrace[i] = cb_i.Text;
                    }
                    List<string> childNodes = _presenter.GetGaldaviaDirectChildNodes(selectedNodeTrace);
                    // When there are no children, no row is added and OK stays disabled.
                    if (childNodes != null && childNodes.Count > 0)
                    {
                        ComboBoxEx cb = GetNewComboBox();
                        int row = height + 1;
                        this.tbLayoutRule.Controls.Add(cb, 0, row);
                        cb.Name = row.ToString();
                        foreach (string child in childNodes)
                        {
                            cb.Items.Add(child);
                        }
                    }
                }
                else
                {
                    string[] keyvalPair = GetSetCmdKeyValuePair(selectedStr.Trim());
                    this.Rule.setKey = keyvalPair[0];
                    this.Rule.setValue = keyvalPair[1];
                    this.btnOK.Enabled = true;
                }
            }
        }

        private ComboBoxEx GetNewComboBox()
        {
            ComboBoxEx cb = new ComboBoxEx();
            cb.SelectedIndexChanged += new EventHandler(cb_SelectedIndexChanged);
            cb.Dock = DockStyle.Fill;
            cb.DropDownStyle = ComboBoxStyle.DropDownList;
            cb.FlatStyle = FlatStyle.Flat;
            return cb;
        }

        /// <summary>
        /// The key is the second space-separated word, and the value is the trimmed rest after the
        /// key's first occurrence. "set name port1" finds "name" at index 4, and the value starts
        /// at 8, giving "port1". It requires a second word.
        /// </summary>
        private string[] GetSetCmdKeyValuePair(string cmd)
        {
            string[] keyvalPair = new string[2];
            string[] strWords = cmd.Split(new char[] { ' ' });
            keyvalPair[0] = strWords[1].Trim();

            int end = cmd.IndexOf(keyvalPair[0]);
            keyvalPair[1] = cmd.Substring(end + keyvalPair[0].Length, cmd.Length - end - keyvalPair[0].Length).Trim();
            return keyvalPair;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Collects row texts from row 0 up to the first missing row. The button's DialogResult
            // closes the dialog after this handler, so Rule is complete when the dialog returns
            // OK.
            this.Rule.configTrace = new List<string>();

            for (int i = 0; i < this.tbLayoutRule.RowCount; i++)
            {
                if (this.tbLayoutRule.Controls.ContainsKey(i.ToString()))
                {
                    ComboBoxEx cb = this.tbLayoutRule.Controls[i.ToString()] as ComboBoxEx;
                    this.Rule.configTrace.Add(cb.Text);
                }
                else
                {
                    break;
                }
            }
        }
    }
}
