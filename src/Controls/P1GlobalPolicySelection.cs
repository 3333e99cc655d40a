using DalneTec.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace DalneTec.Controls
{
    public partial class P1GlobalPolicySelection : UserControl
    {
        private CheckBox[] ckbPolicyCollections;

        public P1GlobalPolicySelection()
        {
            InitializeComponent();
        }

        public void UpdateCheckpointFirewallSelection(IEnumerable<CheckPointRuleSetInfo> rowList)
        {
            // Clear all rows
            tableLayoutPanelFW.Controls.Clear();
            tableLayoutPanelFW.SuspendLayout();
            if (rowList != null && rowList.Count() > 0)
            {
                int r = 0; // current row index
                int c = 0; // current column index
                int loopIndex = 0; // loop index
                ckbPolicyCollections = new CheckBox[rowList.Count()];
                foreach (CheckPointRuleSetInfo item in rowList)
                {
                    CheckBox ckb = new CheckBox();
                    ckb.Text = item.Name + " (" + item.NumberOfRules.ToString() + " rules";
                    if (!string.IsNullOrEmpty(item.LastModifiedTime))
                    {
                        ckb.Text += ", last modified at " + item.LastModifiedTime;
                    }
                    ckb.Text += ")";
                    // New boxes start checked, matching the designer's default checked state for
                    // ckbSelectAll.
                    ckb.Checked = true;
                    ckbPolicyCollections[loopIndex] = ckb;
                    ckbPolicyCollections[loopIndex].Dock = DockStyle.Fill;
                    tableLayoutPanelFW.Controls.Add(ckbPolicyCollections[loopIndex], c, r);
                    loopIndex++;
                    // Fills the grid row by row. With ColumnCount 3, the fifth item (loopIndex 4)
                    // goes to column 1, row 1.
                    c = loopIndex % tableLayoutPanelFW.ColumnCount;
                    r = loopIndex / tableLayoutPanelFW.ColumnCount;
                }
            }

            tableLayoutPanelFW.ResumeLayout(false);
        }

        public List<string> GetSelectedPolicyCollections()
        {
            List<string> result = new List<string>();
            // The array is null until the first non-empty list is loaded, so this returns an empty
            // list.
            if (ckbPolicyCollections != null)
            {
                foreach (var item in ckbPolicyCollections)
                {
                    if (item.Checked)
                    {
                        // The name is recovered as the text before the first space, which depends
                        // on the label format built in UpdateCheckpointFirewallSelection. The
                        // label always contains " (", so n is never -1.
                        int n = item.Text.IndexOf(" ");
                        result.Add(item.Text.Substring(0, n));
                    }
                }
            }
            return result;
        }


        /// <summary>
        /// Select/Deselect all checkboxes
        /// </summary>
        private void ckbSelectAll_CheckedChanged(object sender, EventArgs e)
        {
            if (ckbPolicyCollections == null)
            {
                return;
            }
            foreach (var item in ckbPolicyCollections)
            {
                item.Checked = ckbSelectAll.Checked;
            }
        }
    }
}
