using System.Collections.Generic;
using System.Drawing;
using DalneTec.Controls;
using DalneTec.Model.Tuning;

namespace DalneTec.Forms
{
    /// <summary>
    /// Edits the members of a schedule group in a ScheduleTreePanel.
    /// </summary>
    public class ScheduleGroupEditForm : DevComponents.DotNetBar.Metro.MetroForm
    {
        private ScheduleTreePanel treeSchedule = new ScheduleTreePanel() { Name = "treeSchedule" };

        public ScheduleGroupEditForm()
        {
            EditFormLayout.Build(this, "Schedule Group Members", treeSchedule, new Size(520, 420));
        }

        public void BindScheduleData(Dictionary<string, ScheduleOnce> SchedulesOnce, Dictionary<string, ScheduleRecur> SchedulesRecur, ScheduleGroup group)
        {
            treeSchedule.BindScheduleOnce(SchedulesOnce);
            treeSchedule.BindScheduleRecur(SchedulesRecur);
            treeSchedule.SetCheckForGroup(group);
        }

        public List<string> CollectChedckedGroupMemberList()
        {
            return treeSchedule.CollectCheckForGroup();
        }
    }
}
