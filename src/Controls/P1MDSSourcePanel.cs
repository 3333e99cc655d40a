/*
 * Collects the five file paths for the MDS and global policy step, with one text box and Browse
 * button per row, and lets the wizard read or set each path as text. ValidateInput gates moving
 * on: it checks the boxes in screen order and stops at the first one that is blank or names no
 * existing file. SetDemoMode locks the rows so their paths cannot be edited.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace DalneTec.Controls
{
    /// <summary>
    /// Provider-1 source step: the MDS files (mdss.C, the MDS objects_5_0.C, the global policy
    /// assignment customers.C) and the global policy files (objects_5_0.C, rulebases_5_0.fws).
    /// </summary>
    public class P1MDSSourcePanel : UserControl
    {
        private TextBox txtMDS;
        private TextBox txtMDSObject;
        private TextBox txtGlobalObject;
        private TextBox txtGlobalRulebase;
        private TextBox txtGlobalAssign;

        public P1MDSSourcePanel()
        {
            InitializeComponent();
        }

        public string MDSFilePath
        {
            // Getters trim the text, so a path typed with stray spaces still passes File.Exists in
            // ValidateInput; setters store the value unchanged.
            get { return txtMDS.Text.Trim(); }
            set { txtMDS.Text = value; }
        }
        public string MDSObjectFilePath
        {
            get { return txtMDSObject.Text.Trim(); }
            set { txtMDSObject.Text = value; }
        }
        public string GlobalPolicyObjectFilePath
        {
            get { return txtGlobalObject.Text.Trim(); }
            set { txtGlobalObject.Text = value; }
        }
        public string GlobalPolicyRulebaseFilePath
        {
            get { return txtGlobalRulebase.Text.Trim(); }
            set { txtGlobalRulebase.Text = value; }
        }
        public string GlobalPolicyAssignFilePath
        {
            get { return txtGlobalAssign.Text.Trim(); }
            set { txtGlobalAssign.Text = value; }
        }

        /// <summary>
        /// Every file must be given and exist; the first one that does not is focused.
        /// </summary>
        public bool ValidateInput()
        {
            // The order matches the rows built in InitializeComponent, so the focused box is the
            // topmost bad one. For example, a blank customers.C row is focused even when the
            // rulebase path is bad too.
            foreach (TextBox txt in new[] { txtMDS, txtMDSObject, txtGlobalAssign, txtGlobalObject, txtGlobalRulebase })
            {
                if (string.IsNullOrEmpty(txt.Text.Trim()) || !File.Exists(txt.Text.Trim()))
                {
                    txt.Focus();
                    txt.SelectAll();
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Demo mode fills fixed paths that cannot be changed.
        /// </summary>
        public void SetDemoMode(bool demoMode)
        {
            // Parent is the FlowLayoutPanel row built by AddFileRow, so disabling it greys out
            // both the text box and its Browse button. The paths themselves are not changed here.
            foreach (TextBox txt in new[] { txtMDS, txtMDSObject, txtGlobalAssign, txtGlobalObject, txtGlobalRulebase })
                txt.Parent.Enabled = !demoMode;
        }

        /// <summary>
        /// Adds a caption label and then a row to the one-column table, so each file takes two
        /// table rows. Browse opens a single-file dialog owned by the containing form and writes
        /// the pick into the returned box only on OK.
        /// </summary>
        private TextBox AddFileRow(TableLayoutPanel table, string caption, string name)
        {
            var txt = new TextBox { Name = name, Width = 520 };
            var btn = new Button { Text = "Browse...", Width = 90 };
            btn.Click += (s, e) =>
            {
                var ofd = new OpenFileDialog { Multiselect = false };
                if (ofd.ShowDialog(FindForm()) == DialogResult.OK)
                    txt.Text = ofd.FileName;
            };
            var row = new FlowLayoutPanel { AutoSize = true, WrapContents = false };
            row.Controls.AddRange(new Control[] { txt, btn });
            table.Controls.Add(new Label { Text = caption, AutoSize = true });
            table.Controls.Add(row);
            return txt;
        }

        private void InitializeComponent()
        {
            var table = new TableLayoutPanel { ColumnCount = 1, Dock = DockStyle.Fill, AutoScroll = true };
            table.Controls.Add(new Label { Text = "Select the MDS files and the global policy files:", AutoSize = true, Font = new Font("Arial", 9F, FontStyle.Bold) });
            txtMDS = AddFileRow(table, "MDS File (mdss.C)", "txtMDS");
            txtMDSObject = AddFileRow(table, "MDS Object Definition File (objects_5_0.C)", "txtMDSObject");
            txtGlobalAssign = AddFileRow(table, "Global Policy Assignment File (customers.C)", "txtGlobalAssign");
            txtGlobalObject = AddFileRow(table, "Global Object Definition File (objects_5_0.C)", "txtGlobalObject");
            txtGlobalRulebase = AddFileRow(table, "Global Policy Information File (rulebases_5_0.fws)", "txtGlobalRulebase");
            Controls.Add(table);
            Font = new Font("Arial", 9F);
            Name = "P1MDSSourcePanel";
            Size = new Size(750, 417);
        }
    }
}
