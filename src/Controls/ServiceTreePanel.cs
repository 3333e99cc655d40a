/*
 * Fills a tree of services under four fixed category nodes built by InitializeComponent (TCPUDP,
 * ICMP, Other Protocol, Group), each child getting a checkbox, and reads those checkboxes back as
 * a list of member names for a service group. The Bind methods should run first to fill the
 * categories, then SetCheckForGroup to pre-check an existing group's members, and
 * CollectCheckForGroup once the user has edited the checks. All three later steps match or return
 * child nodes by their Text, which is the service key or group name.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DalneTec.Model;
using DalneTec.Model.Tuning;
using DevComponents.AdvTree;
using DevComponents.DotNetBar;


namespace DalneTec.Controls
{
    public partial class ServiceTreePanel : UserControl
    {
        public ServiceTreePanel()
        {
            // Creates the category nodes and their column headers that every Bind and check method
            // below relies on, so it must run before any of them.
            InitializeComponent();
        }

        /// <summary>
        /// Appends one checkable child under TCPUDPNode per dictionary entry without clearing
        /// earlier children, so binding twice lists each service twice.
        /// </summary>
        public void BindServiceTCPUDP(Dictionary<string, ServiceTCPUDP> ServicesTCPUDP)
        {
            foreach (KeyValuePair<string, DalneTec.Model.Tuning.ServiceTCPUDP> memberEntry in ServicesTCPUDP)
            {
                ServiceTCPUDP service = memberEntry.Value;
                // The dictionary key becomes the node text, which is the name SetCheckForGroup
                // matches and CollectCheckForGroup returns.
                Node node = new Node(memberEntry.Key);
                node.CheckBoxVisible = true;
                // The node text fills the first column (Name), so the added cells line up with the
                // Type, TCPPort and UDPPort columns in that order.
                Cell cellType = new Cell(service.Type);
                Cell cellTCP = new Cell(service.TCPPort);
                Cell cellUDP = new Cell(service.UDPPort);
                node.Cells.Add(cellType);
                node.Cells.Add(cellTCP);
                node.Cells.Add(cellUDP);

                this.TCPUDPNode.Nodes.Add(node);
            }
        }
        public void BindServiceICMP(Dictionary<string, ServiceICMP> ServicesICMP)
        {
            foreach (KeyValuePair<string, DalneTec.Model.Tuning.ServiceICMP> memberEntry in ServicesICMP)
            {
                ServiceICMP service = memberEntry.Value;
                Node node = new Node(memberEntry.Key);
                node.CheckBoxVisible = true;
                // The two cells fall under the ICMPType and ICMPCode columns that follow Name.
                Cell cellType = new Cell(service.ICMPType);
                Cell cellName = new Cell(service.ICMPCode);
                node.Cells.Add(cellType);
                node.Cells.Add(cellName);

                this.ICMPNode.Nodes.Add(node);
            }
        }
        public void BindServiceProtocol(Dictionary<string,ServiceOther> ServicesProtocol)
        {
            foreach (KeyValuePair<string, DalneTec.Model.Tuning.ServiceOther> memberEntry in ServicesProtocol)
            {
                ServiceOther service = memberEntry.Value;
                Node node = new Node(memberEntry.Key);
                node.CheckBoxVisible = true;
                // The one cell falls under the Protocol column after Name.
                Cell cellType = new Cell(service.Protocol);              
                node.Cells.Add(cellType);

                this.ProtocolNode.Nodes.Add(node);
            }
        }
        public void BindServiceGroup(List<ServiceGroup> ServiceGroups, ServiceGroup selectedGroup)
        {
            foreach (ServiceGroup grp in ServiceGroups)
            {
                // Leaves the group being edited out of the list by name, so it cannot be checked
                // as a member of itself.
                if (selectedGroup != null)
                    if (grp.Name == selectedGroup.Name)
                        continue;
                Node node = new Node(grp.Name);
                node.CheckBoxVisible = true;
                Cell cellMembers = new Cell(grp.GetMemberStr());
                node.Cells.Add(cellMembers);
                this.GroupNode.Nodes.Add(node);
            }
        }

        /// <summary>
        /// Only sets checks to true and never clears them, so checks from earlier calls or from the
        /// user remain; a null group changes nothing.
        /// </summary>
        public void SetCheckForGroup(ServiceGroup grp)
        {
            if (grp != null)
            {
                foreach (Node node in TCPUDPNode.Nodes)
                {
                    if (grp.HasMember(node.Text))
                    {
                        node.Checked = true;                        
                    }
                }
                foreach (Node node in ICMPNode.Nodes)
                {
                    if (grp.HasMember(node.Text))
                    {
                        node.Checked = true;
                    }
                }
                foreach (Node node in ProtocolNode.Nodes)
                {
                    if (grp.HasMember(node.Text))
                    {
                        node.Checked = true;
                    }
                }
                foreach (Node node in GroupNode.Nodes)
                {
                    if (grp.HasMember(node.Text))
                    {
                        node.Checked = true;
                    }
                }
            }
        }

        /// <summary>
        /// Walks only the direct children of the four categories, in the order TCPUDP, ICMP, Other
        /// Protocol, Group; with nothing checked it returns an empty list.
        /// </summary>
        public List<string> CollectCheckForGroup()
        {
            List<string> memberNames = new List<string>();
            foreach (Node node in TCPUDPNode.Nodes)
            {
                if (node.Checked)
                {
                    memberNames.Add(node.Text);
                }
            }
            foreach (Node node in ICMPNode.Nodes)
            {
                if (node.Checked)
                {
                    memberNames.Add(node.Text);
                }
            }
            foreach (Node node in ProtocolNode.Nodes)
            {
                if (node.Checked)
                {
                    memberNames.Add(node.Text);
                }
            }
            foreach (Node node in GroupNode.Nodes)
            {
                if (node.Checked)
                {
                    memberNames.Add(node.Text);
                }
            }
            return memberNames;
        }
    }
}
