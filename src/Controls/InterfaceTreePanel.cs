/*
 * A panel that shows network interfaces as checkable rows under one expanded "Interface" root,
 * with name, IP, netmask and type columns, and maps those checks to and from a zone's members.
 * BindInterface fills the rows first. SetCheckForZone then marks the members, and
 * CollectCheckForZone reads the checked names back; both match on each row's mapped name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.AdvTree;
using DevComponents.DotNetBar;
using DalneTec.Model.Tuning;

namespace DalneTec.Controls
{
    public class InterfaceTreePanel : UserControl
    {
        private System.ComponentModel.IContainer components;
        private DevComponents.AdvTree.AdvTree interfaceAdvTree;
        private DevComponents.AdvTree.NodeConnector nodeConnector1;
        private DevComponents.DotNetBar.ElementStyle elementStyle1;
        private DevComponents.AdvTree.Node node1;
        private DevComponents.AdvTree.ColumnHeader columnHeader1;
        private DevComponents.AdvTree.ColumnHeader columnHeader2;
        private DevComponents.AdvTree.ColumnHeader columnHeader3;
        private DevComponents.AdvTree.ColumnHeader columnHeader4;

        public InterfaceTreePanel()
        {
            InitializeComponent();
        }

        public void BindInterface(List<FInterface> Interfaces)
        {
            Node itf;
            foreach (FInterface i in Interfaces)
            {
                itf = new Node(i.MappedName);
                itf.CheckBoxVisible = true;
                itf.Cells.Add(new Cell(i.IP));
                itf.Cells.Add(new Cell(i.Mask));
                itf.Cells.Add(new Cell(i.IType));
                this.node1.Nodes.Add(itf);
            }
        }

        /// <summary>
        /// Only sets checks and never clears them, so rows checked earlier stay checked; a null
        /// zone changes nothing.
        /// </summary>
        public void SetCheckForZone(Zone grp)
        {
            if (grp != null)
            {
                foreach (Node n in this.node1.Nodes)
                {
                    if (grp.HasMember(n.Text))
                    {
                        n.Checked = true;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the checked row texts in row order, or an empty list when no row is checked.
        /// </summary>
        public List<string> CollectCheckForZone()
        {
            List<string> lst = new List<string>();
            foreach (Node n in this.node1.Nodes)
            {
                if (n.Checked)
                {
                    lst.Add(n.Text);
                }
            }
            return lst;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the tree docked to fill the panel, with node1 as its only root and the four
        /// column headers that BindInterface's cells line up under.
        /// </summary>
        private void InitializeComponent()
        {
            this.interfaceAdvTree = new DevComponents.AdvTree.AdvTree();
            this.node1 = new DevComponents.AdvTree.Node();
            this.columnHeader1 = new DevComponents.AdvTree.ColumnHeader();
            this.columnHeader2 = new DevComponents.AdvTree.ColumnHeader();
            this.columnHeader3 = new DevComponents.AdvTree.ColumnHeader();
            this.columnHeader4 = new DevComponents.AdvTree.ColumnHeader();
            this.nodeConnector1 = new DevComponents.AdvTree.NodeConnector();
            this.elementStyle1 = new DevComponents.DotNetBar.ElementStyle();
            ((System.ComponentModel.ISupportInitialize)(this.interfaceAdvTree)).BeginInit();
            this.SuspendLayout();
            // interfaceAdvTree
            this.interfaceAdvTree.AccessibleRole = System.Windows.Forms.AccessibleRole.Outline;
            this.interfaceAdvTree.AllowDrop = true;
            this.interfaceAdvTree.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
            this.interfaceAdvTree.BackgroundStyle.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
            this.interfaceAdvTree.BackgroundStyle.Class = "MetroTileGroupTitle";
            this.interfaceAdvTree.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.interfaceAdvTree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.interfaceAdvTree.ExpandButtonType = DevComponents.AdvTree.eExpandButtonType.Triangle;
            this.interfaceAdvTree.Font = new System.Drawing.Font("Arial", 9F);
            this.interfaceAdvTree.ForeColor = System.Drawing.SystemColors.InfoText;
            this.interfaceAdvTree.LicenseKey = "YOUR-DOTNETBAR-LICENSE-KEY";
            this.interfaceAdvTree.Location = new System.Drawing.Point(0, 0);
            this.interfaceAdvTree.Name = "interfaceAdvTree";
            this.interfaceAdvTree.Nodes.AddRange(new DevComponents.AdvTree.Node[] {
            this.node1});
            this.interfaceAdvTree.NodesConnector = this.nodeConnector1;
            this.interfaceAdvTree.NodeStyle = this.elementStyle1;
            this.interfaceAdvTree.NodeStyleExpanded = this.elementStyle1;
            this.interfaceAdvTree.PathSeparator = ";";
            this.interfaceAdvTree.Size = new System.Drawing.Size(420, 385);
            this.interfaceAdvTree.Styles.Add(this.elementStyle1);
            this.interfaceAdvTree.TabIndex = 0;
            this.interfaceAdvTree.Text = "advTree";
            // node1
            this.node1.Expanded = true;
            this.node1.ExpandVisibility = DevComponents.AdvTree.eNodeExpandVisibility.Visible;
            this.node1.Name = "node1";
            this.node1.NodesColumns.Add(this.columnHeader1);
            this.node1.NodesColumns.Add(this.columnHeader2);
            this.node1.NodesColumns.Add(this.columnHeader3);
            this.node1.NodesColumns.Add(this.columnHeader4);
            this.node1.Text = "Interface";
            // columnHeader1
            this.columnHeader1.Name = "columnHeader1";
            this.columnHeader1.Text = "Name";
            this.columnHeader1.Width.AutoSize = true;
            // columnHeader2
            this.columnHeader2.Name = "columnHeader2";
            this.columnHeader2.Text = "IP";
            this.columnHeader2.Width.AutoSize = true;
            // columnHeader3
            this.columnHeader3.Name = "columnHeader3";
            this.columnHeader3.Text = "Netmask";
            this.columnHeader3.Width.AutoSize = true;
            // columnHeader4
            this.columnHeader4.Name = "columnHeader4";
            this.columnHeader4.Text = "Type";
            this.columnHeader4.Width.AutoSize = true;
            // elementStyle1
            this.elementStyle1.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.elementStyle1.Name = "elementStyle1";
            this.elementStyle1.TextColor = System.Drawing.SystemColors.ControlText;
            // InterfaceTreePanel
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.interfaceAdvTree);
            this.Font = new System.Drawing.Font("Arial", 9F);
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.Name = "InterfaceTreePanel";
            this.Size = new System.Drawing.Size(420, 385);
            ((System.ComponentModel.ISupportInitialize)(this.interfaceAdvTree)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
