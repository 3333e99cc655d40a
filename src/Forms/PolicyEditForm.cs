using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DalneTec.Controls;
using DalneTec.Model;
using DalneTec.Model.Tuning;

namespace DalneTec.Forms
{
    /// <summary>
    /// Edits one policy. The Bind methods fill the choices and show the policy's values; only
    /// GetEditedPolicy changes a policy, and it works on a copy.
    /// </summary>
    public class PolicyEditForm : DevComponents.DotNetBar.Metro.MetroForm
    {
        internal TextBox txtName = new TextBox() { Name = "txtName" };
        private CheckedListBox lstSrcIntf = new CheckedListBox() { Name = "lstSrcIntf", CheckOnClick = true };
        private CheckedListBox lstDstIntf = new CheckedListBox() { Name = "lstDstIntf", CheckOnClick = true };
        private CheckedListBox lstSrcAddr = new CheckedListBox() { Name = "lstSrcAddr", CheckOnClick = true };
        private CheckedListBox lstDstAddr = new CheckedListBox() { Name = "lstDstAddr", CheckOnClick = true };
        private ServiceComboTree cbtService = new ServiceComboTree() { Name = "cbtService" };
        private ScheduleComboTree cbtSchedule = new ScheduleComboTree() { Name = "cbtSchedule" };
        private ComboBox cbAction = new ComboBox() { Name = "cbAction" };
        private ComboBox cbStatus = new ComboBox() { Name = "cbStatus" };
        private IPPoolComboTree cbtIPPool = new IPPoolComboTree() { Name = "cbtIPPool" };
        private TextBox txtComment = new TextBox() { Name = "txtComment", Multiline = true };
        private TableLayoutPanel table = new TableLayoutPanel() { ColumnCount = 2, AutoScroll = true };

        public PolicyEditForm()
        {
            cbAction.Items.AddRange(new object[] { "accept", "deny", "ipsec" });
            cbStatus.Items.AddRange(new object[] { "enable", "disable" });
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 130F));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            AddRow("Name", txtName, 26);
            AddRow("From", lstSrcIntf, 80);
            AddRow("To", lstDstIntf, 80);
            AddRow("Source", lstSrcAddr, 100);
            AddRow("Destination", lstDstAddr, 100);
            AddRow("Service", cbtService, 26);
            AddRow("Schedule", cbtSchedule, 26);
            AddRow("Action", cbAction, 26);
            AddRow("Status", cbStatus, 26);
            AddRow("IPPool", cbtIPPool, 26);
            AddRow("Comment", txtComment, 60);
            EditFormLayout.Build(this, "Policy", table, new Size(560, 680));
        }

        private void AddRow(string label, Control input, int height)
        {
            table.RowStyles.Add(new RowStyle(SizeType.Absolute, height + 6));
            input.Dock = DockStyle.Fill;
            table.Controls.Add(new Label() { Text = label, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleLeft }, 0, table.RowStyles.Count - 1);
            table.Controls.Add(input, 1, table.RowStyles.Count - 1);
        }

        public void BindInterfaceData(List<FInterface> Interfaces, Dictionary<string, Zone> Zones, PolicyOrg policy)
        {
            List<string> names = Interfaces.Select(i => i.MappedName).Concat(Zones.Keys).ToList();
            EditFormLayout.Fill(lstSrcIntf, names, policy.listSrcIntf);
            EditFormLayout.Fill(lstDstIntf, names, policy.listDstIntf);
            txtName.Text = policy.strName;
            cbAction.Text = policy.strAction;
            cbStatus.Text = policy.strStatus;
            txtComment.Text = policy.strComment;
        }

        public void BindAddressData(Dictionary<string, Address> AddressesIP, Dictionary<string, AddressDomain> AddressesDomain,
            Dictionary<string, AddressRange> AddressesRange, List<AddressGroup> AddressGroups, Dictionary<string, VIP> VIPs, PolicyOrg policy)
        {
            List<string> names = new List<string>() { "all" };
            names.AddRange(AddressesIP.Keys.Concat(AddressesRange.Keys).Concat(AddressesDomain.Keys)
                .Concat(AddressGroups.Select(g => g.Name)).Concat(VIPs.Keys));
            EditFormLayout.Fill(lstSrcAddr, names, policy.listSrcAddr);
            EditFormLayout.Fill(lstDstAddr, names, policy.listDstAddr);
        }

        public void BindServiceData(Dictionary<string, ServiceTCPUDP> ServicesTCPUDP, Dictionary<string, ServiceICMP> ServicesICMP,
            Dictionary<string, ServiceOther> ServicesOther, List<ServiceGroup> ServiceGroups,
            Dictionary<string, List<ServiceValueRange>> defaultService, PolicyOrg policy)
        {
            cbtService.BindServiceTCPUDP(ServicesTCPUDP);
            cbtService.BindServiceICMP(ServicesICMP);
            cbtService.BindServiceProtocol(ServicesOther);
            cbtService.BindDefaultService(defaultService);
            cbtService.BindServiceGroup(ServiceGroups);
            cbtService.SetPolicyContent(policy, PolicyField.Service);
        }

        public void BindScheduleData(Dictionary<string, ScheduleOnce> SchedulesOnce, Dictionary<string, ScheduleRecur> SchedulesRecur,
            Dictionary<string, ScheduleGroup> ScheduleGroups, PolicyOrg policy)
        {
            cbtSchedule.BindScheduleOnce(SchedulesOnce);
            cbtSchedule.BindScheduleRecur(SchedulesRecur);
            cbtSchedule.BindGroup(ScheduleGroups);
            cbtSchedule.SetPolicyContent(policy, PolicyField.Schedule);
        }

        public void BindOthers(Dictionary<string, IPPool> IPPools, PolicyOrg policy)
        {
            cbtIPPool.BindIPPool(IPPools);
            cbtIPPool.SetPolicyContent(policy, PolicyField.IPPool);
        }

        /// <summary>
        /// A copy of pre with the form's values; pre itself is left as it is.
        /// </summary>
        public PolicyOrg GetEditedPolicy(PolicyOrg pre)
        {
            PolicyOrg policy = pre.Clone() ?? pre;
            policy.strName = txtName.Text;
            policy.listSrcIntf = EditFormLayout.Checked(lstSrcIntf);
            policy.listDstIntf = EditFormLayout.Checked(lstDstIntf);
            policy.listSrcAddr = EditFormLayout.Checked(lstSrcAddr);
            policy.listDstAddr = EditFormLayout.Checked(lstDstAddr);
            policy.listService = cbtService.GetCheckedContent();
            policy.strSchedule = cbtSchedule.GetSelectedContent();
            policy.strAction = cbAction.Text;
            policy.strStatus = cbStatus.Text;
            policy.listPoolName = cbtIPPool.GetCheckedContent();
            policy.strComment = txtComment.Text;
            return policy;
        }

        /// <summary>
        /// A policy whose scope cannot be changed here is shown read-only and cannot be saved.
        /// </summary>
        public void SetEditable(bool editable)
        {
            table.Enabled = editable;
            ((Button)AcceptButton).Enabled = editable;
        }
    }
}
