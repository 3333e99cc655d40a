using System.Collections.Generic;
using System.Drawing;
using DalneTec.Controls;
using DalneTec.Model.Tuning;

namespace DalneTec.Forms
{
    /// <summary>
    /// Edits the members of a service group in a ServiceTreePanel.
    /// </summary>
    public class ServiceGroupEditForm : DevComponents.DotNetBar.Metro.MetroForm
    {
        private ServiceTreePanel treeService = new ServiceTreePanel() { Name = "treeService" };

        public ServiceGroupEditForm()
        {
            EditFormLayout.Build(this, "Service Group Members", treeService, new Size(520, 460));
        }

        public void BindServiceData(Dictionary<string, ServiceTCPUDP> ServicesTCPUDP, Dictionary<string, ServiceICMP> ServicesICMP,
            Dictionary<string, ServiceOther> ServicesOther, List<ServiceGroup> ServiceGroups, ServiceGroup group)
        {
            treeService.BindServiceTCPUDP(ServicesTCPUDP);
            treeService.BindServiceICMP(ServicesICMP);
            treeService.BindServiceProtocol(ServicesOther);
            treeService.BindServiceGroup(ServiceGroups, group);
            treeService.SetCheckForGroup(group);
        }

        public List<string> CollectChedckedGroupMemberList()
        {
            return treeService.CollectCheckForGroup();
        }
    }
}
