/*
 * Builds a single-choice drop-down tree of schedules: a fixed "always" entry followed by three
 * category roots for one-time schedules, recurring schedules and schedule groups, each with its
 * own column layout. Callers fill the categories through the three Bind methods, which append one
 * row per dictionary entry under the matching root. Two overrides steer selection: category roots
 * cannot be selected, and the text reported for a selection is the "always" label for the fixed
 * entry, null for a root, or the row's name. A third override answers the base class's per-field
 * policy query with the policy's schedule string.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using DevComponents.AdvTree;
using DevComponents.DotNetBar;

using DalneTec.Model;
using DalneTec.Model.Tuning;

using ColumnHeader = DevComponents.AdvTree.ColumnHeader;

namespace DalneTec.Controls
{
    public class ScheduleComboTree : BaseFWSingleComboTree
    {
        private Node _OnceNode;
        private Node _RecurNode;
        private Node _GroupNode;

        private ColumnHeader columnHeader1;
        private ColumnHeader columnHeader2;
        private ColumnHeader columnHeader3;

        private ColumnHeader columnHeader4;
        private ColumnHeader columnHeader5;
        private ColumnHeader columnHeader6;
        private ColumnHeader columnHeader7;


        private ColumnHeader columnHeader8;
        private ColumnHeader columnHeader9;

        private System.ComponentModel.IContainer components = null;
        public ScheduleComboTree()
        {
            // The label is stored and also copied onto the _Any node, so the text shown for that
            // entry and the string GetSelectedNodeText returns for it are the same.
            _anyNodeText = "always";
            this._Any.Text = _anyNodeText;

            // The roots are kept in fields so the selection overrides can recognise them by
            // reference rather than by text.
            this._OnceNode = this.CreateRootNode("Once");
            this._RecurNode = this.CreateRootNode("Recur");
            this._GroupNode = this.CreateRootNode("ScheduleGroup");

            #region Initialize ColumnHeader

            // Each root carries its own column set; rows under Once show Name, Start and End, so
            // BindScheduleOnce must add its cells after the name in this same order.
            columnHeader1 = new ColumnHeader("Name");
            columnHeader1.Width.AutoSize = true;
            
            columnHeader2 = new ColumnHeader("Start");
            columnHeader2.Width.AutoSize = true;

            columnHeader3 = new ColumnHeader("End");
            columnHeader3.Width.AutoSize = true;

            this._OnceNode.NodesColumns.Add(columnHeader1);
            this._OnceNode.NodesColumns.Add(columnHeader2);
            this._OnceNode.NodesColumns.Add(columnHeader3);


            // Recurring rows get a fourth column, which BindScheduleRecur fills with the weekday
            // string after the start and end values.
            columnHeader4 = new ColumnHeader("Name");
            columnHeader4.Width.AutoSize = true;

            columnHeader5 = new ColumnHeader("Start");
            columnHeader5.Width.AutoSize = true;

            columnHeader6 = new ColumnHeader("End");
            columnHeader6.Width.AutoSize = true;

            columnHeader7 = new ColumnHeader("Day of Week");
            columnHeader7.Width.AutoSize = true;

            this._RecurNode.NodesColumns.Add(columnHeader4);
            this._RecurNode.NodesColumns.Add(columnHeader5);
            this._RecurNode.NodesColumns.Add(columnHeader6);
            this._RecurNode.NodesColumns.Add(columnHeader7);


            // Group rows have only two columns, a name and the member text.
            columnHeader8 = new ColumnHeader("Name");
            columnHeader8.Width.AutoSize = true;
            
            columnHeader9 = new ColumnHeader("Member");
            columnHeader9.Width.AutoSize = true;

            this._GroupNode.NodesColumns.Add(columnHeader8);
            this._GroupNode.NodesColumns.Add(columnHeader9);
            
            #endregion //Initialize ColumnHeader

            // The order of this array is the display order, with the always entry listed first.
            this.Nodes.AddRange(new Node[] { this._Any, this._OnceNode, this._RecurNode, this._GroupNode});
        }

        #region Overridden Methods

        /// <summary>
        /// Cancelling selection for the three category roots means only the always entry and bound
        /// rows can become the chosen value.
        /// </summary>
        protected override void AdvTree_BeforeNodeSelect(object sender, AdvTreeNodeCancelEventArgs e)
        {
            if (e.Node == this._OnceNode || e.Node == this._RecurNode || e.Node == this._GroupNode)
                e.Cancel = true;
        }

        /// <summary>
        /// The first cell of a row holds the text the row was created with, which is the schedule
        /// or group name; roots map to null because they are not a valid value.
        /// </summary>
        protected override string GetSelectedNodeText(Node node)
        {
            if (node == this._Any)
                return this._anyNodeText;
            else if (node == this._OnceNode || node == this._RecurNode || node == this._GroupNode)
                return null;
            else
                return node.Cells[0].Text;
        }

        /// <summary>
        /// Appends one row per one-time schedule, using the schedule's Name rather than the
        /// dictionary key as row text; nothing is cleared first, so a second call lists the entries
        /// again.
        /// </summary>
        public void BindScheduleOnce(Dictionary<string, ScheduleOnce> SchedulesOnce)
        {
            foreach (KeyValuePair<string, ScheduleOnce> kvp in SchedulesOnce)
            {                
                ScheduleOnce sch = kvp.Value;
                Node newNode = new Node(sch.Name);

                // HH gives a 24-hour, zero-padded hour, so a start at 3:05 pm shows its time part
                // as 15:05.
                newNode.Cells.Add(new Cell(sch.dtStart.ToString("yyyy-MM-dd HH:mm")));
                newNode.Cells.Add(new Cell(sch.dtEnd.ToString("yyyy-MM-dd HH:mm")));
              
                this._OnceNode.Nodes.Add(newNode);
            }
        }

        /// <summary>
        /// Same append pattern for recurring schedules; the start and end values are placed as they
        /// are, followed by the weekday text for the fourth column.
        /// </summary>
        public void BindScheduleRecur(Dictionary<string, ScheduleRecur> SchedulesRecur)
        {
            foreach (KeyValuePair<string, ScheduleRecur> kvp in SchedulesRecur)
            {
                ScheduleRecur sch = kvp.Value;
                Node newNode = new Node(sch.Name);

                newNode.Cells.Add(new Cell(sch.StartTime));
                newNode.Cells.Add(new Cell(sch.EndTime));
                newNode.Cells.Add(new Cell(sch.GetWeekDayStr));

                this._RecurNode.Nodes.Add(newNode);
            }
        }

        /// <summary>
        /// Adds one row per group, with the group's members rendered as a single string by
        /// GetMemberStr for the Member column.
        /// </summary>
        public void BindGroup(Dictionary<string, ScheduleGroup> Groups)
        {
            foreach (KeyValuePair<string, ScheduleGroup> kvp in Groups)
            {
                ScheduleGroup grp = kvp.Value;
                Node newNode = new Node(grp.Name);                
                
                newNode.Cells.Add(new Cell(grp.GetMemberStr()));

                this._GroupNode.Nodes.Add(newNode);
            }
        }


        /// <summary>
        /// Yields the schedule string only when a policy is given and the requested field is
        /// Schedule; any other field, or a null policy, returns null.
        /// </summary>
        protected override string GetSpecificPolicyContentStr(PolicyOrg p, PolicyField pf)
        {
            string retVal = null;

            if (p != null && pf == PolicyField.Schedule)
                retVal = p.strSchedule;

            return retVal;
        }

        #endregion //Overridden Methods

        #region Component Designer generated code
        
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // components is disposed only on an explicit Dispose(true) and only if it was created;
            // base disposal runs in every case.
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
            this.components = new System.ComponentModel.Container();
        }

        #endregion
        #endregion

    }
}
