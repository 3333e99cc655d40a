/*
 * Shows policy collections as checkboxes in a three-column grid and reports the names left
 * checked. UpdateCheckpointFirewallSelection rebuilds both the grid and the ckbPolicyCollections
 * array from the rows it is given. GetSelectedPolicyCollections and the Select/Deselect All
 * handler both read that array, so they see only the boxes from the latest load.
 */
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
            // Resetting the array here means a later null or empty list leaves no boxes, so the
            // select-all handler returns early.
            ckbPolicyCollections = null;
            tableLayoutPanelFW.SuspendLayout();
            if (rowList != null && rowList.Count() > 0)
            {
                int r = 0; // current row index
                int c = 0; // current column index
                int loopIndex = 0; // loop index
                // Count() and the foreach each enumerate rowList, so a lazy sequence runs more
                // than once.
                ckbPolicyCollections = new CheckBox[rowList.Count()];
                foreach (CheckPointRuleSetInfo item in rowList)
                {
                    CheckBox ckb = new CheckBox();
                    ckb.Tag = item.Name;
                    // For a name "A" with 12 rules and no time, the text reads "A (12 rules)".
                    ckb.Text = item.Name + " (" + item.NumberOfRules.ToString() + " rules";
                    if (!string.IsNullOrEmpty(item.LastModifiedTime))
                    {
                        ckb.Text += ", last modified at " + item.LastModifiedTime;
                    }
                    ckb.Text += ")";
                    // New boxes start checked even if Select/Deselect All is currently cleared.
                    ckb.Checked = true;
                    ckbPolicyCollections[loopIndex] = ckb;
                    ckbPolicyCollections[loopIndex].Dock = DockStyle.Fill;
                    tableLayoutPanelFW.Controls.Add(ckbPolicyCollections[loopIndex], c, r);
                    loopIndex++;
                    // Fills row by row: with three columns, the fifth item (loopIndex 4 before the
                    // increment) goes to column 1, row 1.
                    c = loopIndex % tableLayoutPanelFW.ColumnCount;
                    r = loopIndex / tableLayoutPanelFW.ColumnCount;
                }
            }

            tableLayoutPanelFW.ResumeLayout(false);
        }

        public List<string> GetSelectedPolicyCollections()
        {
            List<string> result = new List<string>();
            // The array is null while no non-empty list is loaded, so this returns an empty
            // list.
            if (ckbPolicyCollections != null)
            {
                foreach (var item in ckbPolicyCollections)
                {
                    if (item.Checked)
                    {
                        // The name is read from the Tag set in UpdateCheckpointFirewallSelection.
                        result.Add(Convert.ToString(item.Tag));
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
                // Every loaded box takes the state of the select-all box.
                item.Checked = ckbSelectAll.Checked;
            }
        }
    }
}
