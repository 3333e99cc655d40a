namespace DalneTec.Controls
{
    partial class ServiceTreePanel
    {
        private System.ComponentModel.IContainer components;

        private DevComponents.AdvTree.NodeConnector nodeConnector1;

        private DevComponents.AdvTree.ColumnHeader Name;

        private DevComponents.DotNetBar.ElementStyle elementStyle1;

        private DevComponents.AdvTree.ColumnHeader columnHeader5;

        private DevComponents.AdvTree.ColumnHeader columnHeader4;

        private DevComponents.AdvTree.Node ProtocolNode;

        private DevComponents.AdvTree.ColumnHeader columnHeader3;

        private DevComponents.AdvTree.ColumnHeader columnHeader1;

        private DevComponents.AdvTree.Node ICMPNode;

        private DevComponents.AdvTree.ColumnHeader columnHeader2;

        private DevComponents.AdvTree.ColumnHeader colTTcp;

        private DevComponents.AdvTree.ColumnHeader colTType;

        private DevComponents.AdvTree.ColumnHeader colTName;

        private DevComponents.AdvTree.Node TCPUDPNode;

        private DevComponents.AdvTree.Node GroupNode;

        private DevComponents.AdvTree.ColumnHeader columnHeader6;

        private DevComponents.AdvTree.ColumnHeader columnHeader7;

        private DevComponents.AdvTree.AdvTree serviceAdvTree;

        private DevComponents.AdvTree.ColumnHeader colTUDP;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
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
            this.nodeConnector1 = new DevComponents.AdvTree.NodeConnector();
            this.Name = new DevComponents.AdvTree.ColumnHeader();
            this.elementStyle1 = new DevComponents.DotNetBar.ElementStyle();
            this.columnHeader5 = new DevComponents.AdvTree.ColumnHeader();
            this.columnHeader4 = new DevComponents.AdvTree.ColumnHeader();
            this.ProtocolNode = new DevComponents.AdvTree.Node();
            this.columnHeader3 = new DevComponents.AdvTree.ColumnHeader();
            this.columnHeader1 = new DevComponents.AdvTree.ColumnHeader();
            this.ICMPNode = new DevComponents.AdvTree.Node();
            this.columnHeader2 = new DevComponents.AdvTree.ColumnHeader();
            this.colTTcp = new DevComponents.AdvTree.ColumnHeader();
            this.colTType = new DevComponents.AdvTree.ColumnHeader();
            this.colTName = new DevComponents.AdvTree.ColumnHeader();
            this.TCPUDPNode = new DevComponents.AdvTree.Node();
            this.colTUDP = new DevComponents.AdvTree.ColumnHeader();
            this.serviceAdvTree = new DevComponents.AdvTree.AdvTree();
            this.GroupNode = new DevComponents.AdvTree.Node();
            this.columnHeader6 = new DevComponents.AdvTree.ColumnHeader();
            this.columnHeader7 = new DevComponents.AdvTree.ColumnHeader();
            ((System.ComponentModel.ISupportInitialize)(this.serviceAdvTree)).BeginInit();
            this.SuspendLayout();
            // 
            // nodeConnector1
            // 
            this.nodeConnector1.LineColor = System.Drawing.SystemColors.ControlText;
            // 
            // Name
            // 
            this.Name.Name = "Name";
            this.Name.Text = "Name";
            this.Name.Width.Absolute = 120;
            // 
            // elementStyle1
            // 
            this.elementStyle1.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.elementStyle1.Name = "elementStyle1";
            this.elementStyle1.TextColor = System.Drawing.SystemColors.ControlText;
            // 
            // columnHeader5
            // 
            this.columnHeader5.Name = "columnHeader5";
            this.columnHeader5.Text = "Protocol";
            this.columnHeader5.Width.AutoSize = true;
            // 
            // columnHeader4
            // 
            this.columnHeader4.Name = "columnHeader4";
            this.columnHeader4.Text = "Name";
            this.columnHeader4.Width.AutoSize = true;
            // 
            // ProtocolNode
            // 
            this.ProtocolNode.Expanded = true;
            this.ProtocolNode.ExpandVisibility = DevComponents.AdvTree.eNodeExpandVisibility.Visible;
            this.ProtocolNode.Name = "ProtocolNode";
            this.ProtocolNode.NodesColumns.Add(this.columnHeader4);
            this.ProtocolNode.NodesColumns.Add(this.columnHeader5);
            this.ProtocolNode.Style = this.elementStyle1;
            this.ProtocolNode.Text = "Other Protocol";
            // 
            // columnHeader3
            // 
            this.columnHeader3.Name = "columnHeader3";
            this.columnHeader3.Text = "ICMPCode";
            this.columnHeader3.Width.AutoSize = true;
            // 
            // columnHeader1
            // 
            this.columnHeader1.Name = "columnHeader1";
            this.columnHeader1.Text = "Name";
            this.columnHeader1.Width.AutoSize = true;
            // 
            // ICMPNode
            // 
            this.ICMPNode.Expanded = true;
            this.ICMPNode.ExpandVisibility = DevComponents.AdvTree.eNodeExpandVisibility.Visible;
            this.ICMPNode.Name = "ICMPNode";
            this.ICMPNode.NodesColumns.Add(this.columnHeader1);
            this.ICMPNode.NodesColumns.Add(this.columnHeader2);
            this.ICMPNode.NodesColumns.Add(this.columnHeader3);
            this.ICMPNode.Text = "ICMP";
            // 
            // columnHeader2
            // 
            this.columnHeader2.Name = "columnHeader2";
            this.columnHeader2.Text = "ICMPType";
            this.columnHeader2.Width.AutoSize = true;
            // 
            // colTTcp
            // 
            this.colTTcp.Name = "colTTcp";
            this.colTTcp.Text = "TCPPort";
            this.colTTcp.Width.AutoSize = true;
            // 
            // colTType
            // 
            this.colTType.Name = "colTType";
            this.colTType.Text = "Type";
            this.colTType.Width.AutoSize = true;
            // 
            // colTName
            // 
            this.colTName.Name = "colTName";
            this.colTName.Text = "Name";
            this.colTName.Width.AutoSize = true;
            // 
            // TCPUDPNode
            // 
            this.TCPUDPNode.Expanded = true;
            this.TCPUDPNode.ExpandVisibility = DevComponents.AdvTree.eNodeExpandVisibility.Visible;
            this.TCPUDPNode.Name = "TCPUDPNode";
            this.TCPUDPNode.NodesColumns.Add(this.colTName);
            this.TCPUDPNode.NodesColumns.Add(this.colTType);
            this.TCPUDPNode.NodesColumns.Add(this.colTTcp);
            this.TCPUDPNode.NodesColumns.Add(this.colTUDP);
            this.TCPUDPNode.Text = "TCPUDP";
            // 
            // colTUDP
            // 
            this.colTUDP.Name = "colTUDP";
            this.colTUDP.Text = "UDPPort";
            this.colTUDP.Width.AutoSize = true;
            // 
            // serviceAdvTree
            // 
            this.serviceAdvTree.AccessibleRole = System.Windows.Forms.AccessibleRole.Outline;
            this.serviceAdvTree.AllowDrop = true;
            this.serviceAdvTree.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
            this.serviceAdvTree.BackgroundStyle.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
            this.serviceAdvTree.BackgroundStyle.Class = "MetroTileGroupTitle";
            this.serviceAdvTree.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.serviceAdvTree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.serviceAdvTree.ExpandButtonType = DevComponents.AdvTree.eExpandButtonType.Triangle;
            this.serviceAdvTree.Font = new System.Drawing.Font("Arial", 9F);
            this.serviceAdvTree.LicenseKey = "YOUR-LICENSE-KEY";
            this.serviceAdvTree.Location = new System.Drawing.Point(0, 0);
            this.serviceAdvTree.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.serviceAdvTree.Name = "serviceAdvTree";
            this.serviceAdvTree.Nodes.AddRange(new DevComponents.AdvTree.Node[] {
            this.TCPUDPNode,
            this.ICMPNode,
            this.ProtocolNode,
            this.GroupNode});
            this.serviceAdvTree.NodesConnector = this.nodeConnector1;
            this.serviceAdvTree.NodeStyle = this.elementStyle1;
            this.serviceAdvTree.NodeStyleExpanded = this.elementStyle1;
            this.serviceAdvTree.PathSeparator = ";";
            this.serviceAdvTree.Size = new System.Drawing.Size(400, 400);
            this.serviceAdvTree.Styles.Add(this.elementStyle1);
            this.serviceAdvTree.TabIndex = 1;
            this.serviceAdvTree.Text = "advTree";
            // 
            // GroupNode
            // 
            this.GroupNode.Expanded = true;
            this.GroupNode.ExpandVisibility = DevComponents.AdvTree.eNodeExpandVisibility.Visible;
            this.GroupNode.Name = "GroupNode";
            this.GroupNode.NodesColumns.Add(this.columnHeader6);
            this.GroupNode.NodesColumns.Add(this.columnHeader7);
            this.GroupNode.Text = "Group";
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
            this.columnHeader7.Text = "Members";
            this.columnHeader7.Width.AutoSize = true;
            // 
            // ServiceTreePanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.serviceAdvTree);
            this.Font = new System.Drawing.Font("Arial", 9F);
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.Size = new System.Drawing.Size(400, 400);
            ((System.ComponentModel.ISupportInitialize)(this.serviceAdvTree)).EndInit();
            this.ResumeLayout(false);

        }



        #endregion
    }
}
