/*
 * Builds a multi-choice drop-down tree of network services with checkbox rows: a fixed ANY entry
 * and four category roots for TCP/UDP services, ICMP services, other IP protocols and service
 * groups. Callers fill it through the Bind methods, each appending one checkable row per entry
 * under the matching root without clearing earlier rows. BindDefaultService sorts built-in
 * definitions into the first three roots by their protocol type string. BindServiceGroup uses the
 * group name as row text, while the other Bind methods use the dictionary key. A policy lookup
 * override supplies the policy's list of service names for the Service field.
 */
using System;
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
    public class ServiceComboTree : BaseFWMultipleComboTree
    {
        private Node _TCPUDPNode;
        private Node _ICMPNode;
        private Node _ProtocolNode;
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

        private ColumnHeader columnHeader10;
        private ColumnHeader columnHeader11;

        private System.ComponentModel.IContainer components = null;

        public ServiceComboTree()
        {
            // Rows use plain check boxes, since more than one service can be chosen at once.
            _ckbStyle = eCheckBoxStyle.CheckBox;
            _anyNodeText = "ANY";
            this._Any.Text = _anyNodeText;

            // The roots are kept in fields so the Bind methods can add rows under the right
            // category.
            this._TCPUDPNode = this.CreateRootNode("TCPUDP");
            this._ICMPNode = this.CreateRootNode("ICMP");
            this._ProtocolNode = this.CreateRootNode("Protocol");
            this._GroupNode = this.CreateRootNode("Group");

            #region Initialize ColumnHeader

            // TCPUDP rows show Name, Type, TCPPort and UDPPort; both BindServiceTCPUDP and
            // BindDefaultService add their cells after the name in this order.
            columnHeader1 = new ColumnHeader("Name");
            columnHeader1.Width.AutoSize = true;
            
            columnHeader2 = new ColumnHeader("Type");
            columnHeader2.Width.AutoSize = true;

            columnHeader3 = new ColumnHeader("TCPPort");
            columnHeader3.Width.AutoSize = true;

            columnHeader4 = new ColumnHeader("UDPPort");
            columnHeader4.Width.AutoSize = true;

            this._TCPUDPNode.NodesColumns.Add(columnHeader1);
            this._TCPUDPNode.NodesColumns.Add(columnHeader2);
            this._TCPUDPNode.NodesColumns.Add(columnHeader3);
            this._TCPUDPNode.NodesColumns.Add(columnHeader4);


            columnHeader5 = new ColumnHeader("Name");
            columnHeader5.Width.AutoSize = true;

            // ICMP rows carry the ICMP type and code after the name.
            columnHeader6 = new ColumnHeader("ICMPType");
            columnHeader6.Width.AutoSize = true;

            columnHeader7 = new ColumnHeader("ICMPCode");
            columnHeader7.Width.AutoSize = true;

            this._ICMPNode.NodesColumns.Add(columnHeader5);
            this._ICMPNode.NodesColumns.Add(columnHeader6);
            this._ICMPNode.NodesColumns.Add(columnHeader7);


            columnHeader8 = new ColumnHeader("Name");
            columnHeader8.Width.AutoSize = true;
            
            // Protocol rows carry a single protocol value after the name.
            columnHeader9 = new ColumnHeader("Protocol");
            columnHeader9.Width.AutoSize = true;

            this._ProtocolNode.NodesColumns.Add(columnHeader8);
            this._ProtocolNode.NodesColumns.Add(columnHeader9);

            columnHeader10 = new ColumnHeader("Name");
            columnHeader10.Width.AutoSize = true;

            // Group rows show a name and the member text.
            columnHeader11 = new ColumnHeader("Member");
            columnHeader11.Width.AutoSize = true;

            this._GroupNode.NodesColumns.Add(columnHeader10);
            this._GroupNode.NodesColumns.Add(columnHeader11);
            
            #endregion //Initialize ColumnHeader

            // The order of this array is the display order, with the ANY entry first.
            this.Nodes.AddRange(new Node[] { this._Any, this._TCPUDPNode, this._ICMPNode, this._ProtocolNode, this._GroupNode});
        }

        #region Overridden Methods


        /// <summary>
        /// Row text is the dictionary key; the three added cells fill the Type, TCPPort and UDPPort
        /// columns.
        /// </summary>
        public void BindServiceTCPUDP(Dictionary<string, ServiceTCPUDP> ServicesTCPUDP)
        {
            foreach (KeyValuePair<string, ServiceTCPUDP> kvp in ServicesTCPUDP)
            {                
                ServiceTCPUDP srvTCPUDP = kvp.Value;
                Node newNode = new Node(kvp.Key);
                newNode.CheckBoxVisible = true;

                Cell type = new Cell(srvTCPUDP.Type);
                Cell tcp = new Cell(srvTCPUDP.TCPPort);
                Cell udp = new Cell(srvTCPUDP.UDPPort);
                
                newNode.Cells.Add(type);
                newNode.Cells.Add(tcp);
                newNode.Cells.Add(udp);
                this._TCPUDPNode.Nodes.Add(newNode);
            }
        }

        public void BindServiceICMP(Dictionary<string, ServiceICMP> ServicesICMP)
        {
            foreach (KeyValuePair<string, ServiceICMP> kvp in ServicesICMP)
            {
                ServiceICMP srvICMP = kvp.Value;
                Node newNode = new Node(kvp.Key);
                newNode.CheckBoxVisible = true;


                newNode.Cells.Add(new Cell(srvICMP.ICMPType));
                newNode.Cells.Add(new Cell(srvICMP.ICMPCode));

                this._ICMPNode.Nodes.Add(newNode);
            }
        }

        public void BindServiceProtocol(Dictionary<string, ServiceOther> ServicesProtocol)
        {
            foreach (KeyValuePair<string, ServiceOther> kvp in ServicesProtocol)
            {
                ServiceOther srvOther = kvp.Value;
                Node newNode = new Node(kvp.Key);
                newNode.CheckBoxVisible = true;


                newNode.Cells.Add(new Cell(srvOther.Protocol));
                
                this._ProtocolNode.Nodes.Add(newNode);
            }
        }

        /// <summary>
        /// Reads only the first range of each list to decide the category and cell values. The ALL
        /// entry is skipped, and so is any empty list, which also keeps tempSVRList[0] from being
        /// read on an empty list.
        /// </summary>
        public void BindDefaultService(Dictionary<string, List<ServiceValueRange>> DefaultService)
        {
            foreach (KeyValuePair<string, List<ServiceValueRange>> kvp in DefaultService)
            {
                List<ServiceValueRange> tempSVRList = kvp.Value;
                if (kvp.Key == "ALL" || kvp.Value.Count == 0)
                    continue;

                ServiceValueRange svr = tempSVRList[0];

                // A type other than tcp, udp, icmp or ip matches none of the branches below, so
                // its row is built but not added to the tree.
                Node newNode = new Node(kvp.Key);
                newNode.CheckBoxVisible = true;

                // tcp and udp both go under the TCPUDP root; only the column for the matching
                // protocol is filled and the other stays an empty string.
                if (svr.strType == "tcp" || svr.strType == "udp")
                {
                    string tcp = "";
                    string udp = "";

                    if (svr.strType == "tcp")
                    {
                        // The cell reads destination range, colon, source range: a destination of
                        // 80 and a source of 1024-65535 give 80:1024-65535.
                        tcp = svr.strDstPortRange + ":" + svr.strSrcPortRange;
                    }
                    else if (svr.strType == "udp")
                    {
                        udp = svr.strDstPortRange + ":" + svr.strSrcPortRange;
                    }

                    newNode.Cells.Add(new Cell(svr.strType));
                    newNode.Cells.Add(new Cell(tcp));
                    newNode.Cells.Add(new Cell(udp));
                    this._TCPUDPNode.Nodes.Add(newNode);

                }
                else if (svr.strType == "icmp")
                {
                    // ICMP rows take the type range and code range as their two columns.
                    newNode.Cells.Add(new Cell(svr.strICMPTypeRange));
                    newNode.Cells.Add(new Cell(svr.strICMPCodeRange));
                    this._ICMPNode.Nodes.Add(newNode);
                }
                else if (svr.strType == "ip")
                {
                    // ip rows go under Protocol with the protocol range as their one extra cell.
                    newNode.Cells.Add(new Cell(svr.strProtoRange));
                    this._ProtocolNode.Nodes.Add(newNode);
                }

            }            
        }

        /// <summary>
        /// Groups arrive as a list, so the row text is the group's Name; the member column shows
        /// the text from GetMemberStr.
        /// </summary>
        public void BindServiceGroup(List<ServiceGroup> ServiceGroups)
        {
            foreach (ServiceGroup grp in ServiceGroups)
            {
                Node newNode = new Node(grp.Name);
                newNode.CheckBoxVisible = true;

                Cell member = new Cell(grp.GetMemberStr());
                newNode.Cells.Add(member);
                this._GroupNode.Nodes.Add(newNode);
            }
        }



        /// <summary>
        /// Yields the policy's service list only when a policy is given and the requested field is
        /// Service; otherwise returns null.
        /// </summary>
        protected override List<string> GetSpecificPolicyContentStrList(PolicyOrg p, PolicyField pf)
        {
            List<string> retVal = null;

            if (p != null && pf == PolicyField.Service)
                retVal = p.listService;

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
