/*
 * Shows one-time and recurring schedules as checkable rows under two designer-built roots so a
 * user can choose the members of a schedule group. Callers bind the schedules first;
 * SetCheckForGroup then ticks the rows whose names a group contains, and CollectCheckForGroup
 * later reads the ticked row names back as a member list. The dictionary key becomes each row's
 * text, and that text is the value both group methods compare and return.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using DevComponents.AdvTree;
using DevComponents.DotNetBar;

using DalneTec.Model;
using DalneTec.Model.Tuning;

namespace DalneTec.Controls
{
    public class ScheduleTreePanel : UserControl
    {
        private System.ComponentModel.IContainer components = null;
        private DevComponents.AdvTree.AdvTree advTree1;
        
        private DevComponents.AdvTree.Node ndOnce;
        private DevComponents.AdvTree.NodeConnector nodeConnector1;
        private DevComponents.DotNetBar.ElementStyle elementStyle1;
        private DevComponents.AdvTree.ColumnHeader columnHeader1;
        private DevComponents.AdvTree.ColumnHeader columnHeader2;
        private DevComponents.AdvTree.ColumnHeader columnHeader3;
        private DevComponents.AdvTree.ColumnHeader columnHeader4;
        private DevComponents.AdvTree.ColumnHeader columnHeader5;

        private DevComponents.AdvTree.Node ndRecur;
        private DevComponents.AdvTree.ColumnHeader columnHeader6;
        private DevComponents.AdvTree.ColumnHeader columnHeader7;
        private DevComponents.AdvTree.ColumnHeader columnHeader8;
        private DevComponents.AdvTree.ColumnHeader columnHeader9;
        
        public ScheduleTreePanel()
        {
            InitializeComponent();
        }

        #region Methods

        public void BindScheduleOnce(Dictionary<string, ScheduleOnce> SchedulesOnce)
        {
            foreach (KeyValuePair<string, ScheduleOnce> kvp in SchedulesOnce)
            {
                ScheduleOnce sch = kvp.Value;
                // The key, not a property of the schedule, is the row text, because
                // SetCheckForGroup matches on it and CollectCheckForGroup returns it.
                DevComponents.AdvTree.Node n = new DevComponents.AdvTree.Node(kvp.Key);
                n.CheckBoxVisible = true;


                // Cells follow the five Once columns after the name: start date, start time, end
                // date, end time; the dates use the current culture's short date pattern.
                n.Cells.Add(new DevComponents.AdvTree.Cell(sch.dtStart.ToShortDateString()));
                n.Cells.Add(new DevComponents.AdvTree.Cell(sch.StartTime));
                n.Cells.Add(new DevComponents.AdvTree.Cell(sch.dtEnd.ToShortDateString()));
                n.Cells.Add(new DevComponents.AdvTree.Cell(sch.EndTime));

                this.ndOnce.Nodes.Add(n);

            }
           
        }

        public void BindScheduleRecur(Dictionary<string, ScheduleRecur> SchedulesRecur)
        {
            foreach (KeyValuePair<string, ScheduleRecur> kvp in SchedulesRecur)
            {
                ScheduleRecur sch = kvp.Value;
                DevComponents.AdvTree.Node n = new DevComponents.AdvTree.Node(kvp.Key);
                n.CheckBoxVisible = true;


                // The weekday string comes before the times to match the Day In Week, Start Time,
                // End Time column order under ndRecur.
                n.Cells.Add(new DevComponents.AdvTree.Cell(sch.GetWeekDayStr));
                n.Cells.Add(new DevComponents.AdvTree.Cell(sch.StartTime));                
                n.Cells.Add(new DevComponents.AdvTree.Cell(sch.EndTime));

                this.ndRecur.Nodes.Add(n);

            }
        }


        /// <summary>
        /// Only sets checks and never clears them, so ticks from an earlier call or from the user
        /// remain; a null group changes nothing, and rows must be bound beforehand or there is
        /// nothing to mark.
        /// </summary>
        public void SetCheckForGroup(ScheduleGroup grp)
        {
            if (grp != null)
            {
                foreach (Node n in this.ndOnce.Nodes)
                {
                    if (grp.HasMember(n.Text))
                        n.Checked = true;
                }

                foreach (Node n in this.ndRecur.Nodes)
                {
                    if (grp.HasMember(n.Text))
                        n.Checked = true;
                }
            }
        }


        /// <summary>
        /// Returns the checked row names, Once rows before Recur rows, or an empty list when
        /// nothing is ticked; a name checked under both roots appears twice.
        /// </summary>
        public List<string> CollectCheckForGroup()
        {
            List<string> rtnVal = new List<string>();
            foreach (Node n in this.ndOnce.Nodes)
            {
                if(n.Checked)
                    rtnVal.Add(n.Text);
            }

            foreach (Node n in this.ndRecur.Nodes)
            {
                if (n.Checked)
                    rtnVal.Add(n.Text);
            }

            return rtnVal;
        }

        #endregion //Methods

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components is disposed only on an explicit Dispose(true) and only if it exists; the
            // base UserControl disposal always runs afterwards.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.advTree1 = new DevComponents.AdvTree.AdvTree();
            this.ndOnce = new DevComponents.AdvTree.Node();
            this.columnHeader1 = new DevComponents.AdvTree.ColumnHeader();
            this.columnHeader2 = new DevComponents.AdvTree.ColumnHeader();
            this.columnHeader3 = new DevComponents.AdvTree.ColumnHeader();
            this.columnHeader4 = new DevComponents.AdvTree.ColumnHeader();
            this.columnHeader5 = new DevComponents.AdvTree.ColumnHeader();
            this.ndRecur = new DevComponents.AdvTree.Node();
            this.columnHeader6 = new DevComponents.AdvTree.ColumnHeader();
            this.columnHeader7 = new DevComponents.AdvTree.ColumnHeader();
            this.columnHeader8 = new DevComponents.AdvTree.ColumnHeader();
            this.columnHeader9 = new DevComponents.AdvTree.ColumnHeader();
            this.nodeConnector1 = new DevComponents.AdvTree.NodeConnector();
            this.elementStyle1 = new DevComponents.DotNetBar.ElementStyle();
            ((System.ComponentModel.ISupportInitialize)(this.advTree1)).BeginInit();
            this.SuspendLayout();
            // 
            // advTree1
            // 
            this.advTree1.AccessibleRole = System.Windows.Forms.AccessibleRole.Outline;
            this.advTree1.AllowDrop = true;
            this.advTree1.BackColor = System.Drawing.SystemColors.Window;
            // 
            // 
            // 
            this.advTree1.BackgroundStyle.Class = "TreeBorderKey";
            this.advTree1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.advTree1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.advTree1.ExpandButtonType = DevComponents.AdvTree.eExpandButtonType.Triangle;
            this.advTree1.Font = new System.Drawing.Font("Arial", 9F);
            this.advTree1.LicenseKey = "YOUR-DOTNETBAR-LICENSE-KEY";
            this.advTree1.Location = new System.Drawing.Point(0, 0);
            this.advTree1.Name = "advTree1";
            this.advTree1.Nodes.AddRange(new DevComponents.AdvTree.Node[] {
            this.ndOnce,
            this.ndRecur});
            this.advTree1.NodesConnector = this.nodeConnector1;
            this.advTree1.NodeStyle = this.elementStyle1;
            this.advTree1.PathSeparator = ";";
            this.advTree1.Size = new System.Drawing.Size(500, 359);
            this.advTree1.Styles.Add(this.elementStyle1);
            this.advTree1.TabIndex = 0;
            this.advTree1.Text = "advTree1";
            // 
            // ndOnce
            // 
            this.ndOnce.Expanded = true;
            this.ndOnce.Name = "ndOnce";
            this.ndOnce.NodesColumns.Add(this.columnHeader1);
            this.ndOnce.NodesColumns.Add(this.columnHeader2);
            this.ndOnce.NodesColumns.Add(this.columnHeader3);
            this.ndOnce.NodesColumns.Add(this.columnHeader4);
            this.ndOnce.NodesColumns.Add(this.columnHeader5);
            this.ndOnce.Text = "Schedule Once";
            // 
            // columnHeader1
            // 
            this.columnHeader1.Name = "columnHeader1";
            this.columnHeader1.Text = "Name";
            this.columnHeader1.Width.AutoSize = true;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Name = "columnHeader2";
            this.columnHeader2.Text = "Strat Date";
            this.columnHeader2.Width.AutoSize = true;
            // 
            // columnHeader3
            // 
            this.columnHeader3.Name = "columnHeader3";
            this.columnHeader3.Text = "Start Time";
            this.columnHeader3.Width.AutoSize = true;
            // 
            // columnHeader4
            // 
            this.columnHeader4.Name = "columnHeader4";
            this.columnHeader4.Text = "End Date";
            this.columnHeader4.Width.AutoSize = true;
            // 
            // columnHeader5
            // 
            this.columnHeader5.Name = "columnHeader5";
            this.columnHeader5.Text = "End Time";
            this.columnHeader5.Width.AutoSize = true;
            // 
            // ndRecur
            // 
            this.ndRecur.Expanded = true;
            this.ndRecur.Name = "ndRecur";
            this.ndRecur.NodesColumns.Add(this.columnHeader6);
            this.ndRecur.NodesColumns.Add(this.columnHeader7);
            this.ndRecur.NodesColumns.Add(this.columnHeader8);
            this.ndRecur.NodesColumns.Add(this.columnHeader9);
            this.ndRecur.Text = "Schedule Recur";
            // 
            // columnHeader6
            // 
            this.columnHeader6.Name = "columnHeader6";
            this.columnHeader6.Text = "Name";
            this.columnHeader6.Width.AutoSize = true;
            // 
            // columnHeader7
            // 
            this.columnHeader7.Name = "columnHeader7";
            this.columnHeader7.Text = "Day In Week";
            this.columnHeader7.Width.AutoSize = true;
            // 
            // columnHeader8
            // 
            this.columnHeader8.Name = "columnHeader8";
            this.columnHeader8.Text = "Start Time";
            this.columnHeader8.Width.AutoSize = true;
            // 
            // columnHeader9
            // 
            this.columnHeader9.Name = "columnHeader9";
            this.columnHeader9.Text = "End Time";
            this.columnHeader9.Width.AutoSize = true;
            // 
            // nodeConnector1
            // 
            this.nodeConnector1.LineColor = System.Drawing.SystemColors.ControlText;
            // 
            // elementStyle1
            // 
            this.elementStyle1.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.elementStyle1.Name = "elementStyle1";
            this.elementStyle1.TextColor = System.Drawing.SystemColors.ControlText;
            // 
            // ScheduleTreePanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.advTree1);
            this.Font = new System.Drawing.Font("Arial", 9F);
            this.Name = "ScheduleTreePanel";
            this.Size = new System.Drawing.Size(500, 359);
            ((System.ComponentModel.ISupportInitialize)(this.advTree1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

    }

}
