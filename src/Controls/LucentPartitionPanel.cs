/*
 * Lists partitions as collapsible checked panels, each holding a grid of its zone rule sets, and
 * reports which ones are selected. SetPartitionCollection hands the list to a background worker
 * whose only task is to post the rebuild back to the UI thread, where the panels are cleared and
 * regenerated. The select-all box pushes its state onto every panel, and the getters turn panel
 * check states and first-column grid checkboxes back into new LucentPartition objects.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using DalneTec.Model;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.SuperGrid;

namespace DalneTec.Controls
{
    public partial class LucentPartitionPanel : UserControl
    {
        private System.ComponentModel.BackgroundWorker worker;
        /// <summary>
        /// Counts rebuilds; each rebuild keeps its own value to detect that a newer one has
        /// started.
        /// </summary>
        private int rebuildId;
        public LucentPartitionPanel()
        {
            InitializeComponent();
            worker = new System.ComponentModel.BackgroundWorker();
            worker.DoWork += new System.ComponentModel.DoWorkEventHandler(worker_DoWork);
            worker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(worker_RunWorkerCompleted);
        }
        void worker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
           
        }
        void worker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            UpdateUI(e.Argument as List<LucentPartition>);
        }
        public void SetPartitionCollection(List<LucentPartition> collection)
        {
            // If the box was unchecked, this also checks every panel currently shown, before the
            // rebuild replaces them.
            chkAll.Checked = true;
            worker.RunWorkerAsync(collection);
        }

        private void UpdateUI(List<LucentPartition> collectionx)
        {
            // A null list builds nothing, and so does a call made on the UI thread; only the
            // worker path posts the rebuild.
            if (collectionx != null && this.InvokeRequired)
            {
                BeginInvoke(new Action<List<LucentPartition>>(collection =>
                {
                    this.SuspendLayout();
                    int id = ++rebuildId;

                    ClearGrids();

                    int rowIndex = collection.Count;
                    // Built from last to first because each new top-docked panel sits above
                    // earlier ones, so collection[0] ends up topmost and panel1.Controls holds the
                    // partitions in reverse order.
                    for (int i = rowIndex - 1; i >= 0; i--)
                    {
                        GenerateGrid(collection[i]);
                        // Pending messages may include a newer rebuild that raises rebuildId; this
                        // loop then stops adding stale panels.
                        Application.DoEvents();
                        if (id != rebuildId)
                            break;
                    }

                    this.ResumeLayout();
                }), collectionx);
            }
        }

        public bool CheckSelectedPartition()
        {
            // True at the first checked panel, false when there are no panels.
            foreach (CheckedExpandablePanel panel in this.panel1.Controls)
            {
                if (panel.IsChecked)
                {
                    return true;
                }
            }
            return false;
        }
        public List<LucentPartition> GetSelectedPartition()
        {
            List<LucentPartition> selectList = new List<LucentPartition>();

            // Results follow panel order, the reverse of the list given to SetPartitionCollection.
            foreach (CheckedExpandablePanel panel in this.panel1.Controls)
            {
                if (panel.IsChecked)
                {
                    LucentPartition parition = GetPartitionFromPanel(panel);
                    selectList.Add(parition);
                }
            }
            return selectList;
        }
        public List<string> GetSelectedPartitionName()
        {
            List<string> selectList = new List<string>();

            foreach (CheckedExpandablePanel panel in this.panel1.Controls)
            {
                if (panel.IsChecked)
                {
                   selectList.Add(panel.TitleText);
                }
            }
            return selectList;
        }
        private void GenerateGrid(LucentPartition part)
        {
            CheckedExpandablePanel partitionControl = new CheckedExpandablePanel();
            partitionControl.Dock = DockStyle.Top;
            partitionControl.TitleText = part.Name == "" ? "*Default" : part.Name;
            partitionControl.IsChecked = true;
            partitionControl.Expanded = true;
            partitionControl.ItemCheckBox.Visible = false;

            foreach (LucentZoneRuleSet set in part.ZoneRuleSet)
            {
                // The first cell starts checked and is read back later; the Tag keeps the rule set
                // object for that read.
                GridRow row = new GridRow(new object[] { true, set.Name, set.PhysicalIntf, set.ZoneVLANID, set.HostBehindZone, set.RuleCount });
                row.Tag = set;
                partitionControl.SuperGrid.PrimaryGrid.Rows.Add(row);
            }
            partitionControl.Expanded = false;

            partitionControl.EnableCheckboxCellCorresponding();

            this.panel1.Controls.Add(partitionControl);
        }
        private void ClearGrids()
        {
            this.panel1.Controls.Clear();
        }
        private LucentPartition GetPartitionFromPanel(CheckedExpandablePanel control)
        {
            LucentPartition partition = new LucentPartition();
            // The name is taken from the title, so an unnamed partition returns as "*Default";
            // only rule sets whose first cell is true are added.
            partition.Name = control.TitleText;

            SuperGridControl grid = control.SuperGrid;

            foreach (GridRow row in grid.PrimaryGrid.Rows)
            {
                if ((bool)row.Cells[0].Value == true)
                {
                    partition.AddZoneRuleSet(row.Tag as LucentZoneRuleSet);
                }
            }

            return partition;
        }

        private void chkAll_CheckedChanged(object sender, EventArgs e)
        {
            if (this.panel1.Controls.Count>0)
            {
                foreach (CheckedExpandablePanel panel in this.panel1.Controls)
                {
                    // Each panel takes the box's current state, on user clicks and when
                    // SetPartitionCollection checks it.
                    panel.IsChecked = (sender as CheckBox).Checked;
                }
            }
        }
    }
}
