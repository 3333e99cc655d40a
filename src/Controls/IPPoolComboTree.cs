/*
 * A multi-select combo tree that lists IP pools as checkable rows under one "IPPool" root, with
 * name, start and end columns. The constructor builds the root and its headers, and BindIPPool
 * fills it from a dictionary of pools. The GetSpecificPolicyContentStrList override gives the base
 * class a policy's pool names for the IPPool field.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using DevComponents.AdvTree;
using DevComponents.DotNetBar;
using DalneTec.Model;
using DalneTec.Model.Tuning;

namespace DalneTec.Controls
{
    public class IPPoolComboTree : BaseFWMultipleComboTree
    {
        public IPPoolComboTree()
        {
            // Blanks the inherited _anyNodeText and hides the inherited _Any node, so only the
            // pool root is shown.
            _anyNodeText = "";
            _IPPoolNode = CreateRootNode("IPPool");
            _Any.Visible = false;            

            columnHeader1 = new DevComponents.AdvTree.ColumnHeader("Name");
            columnHeader1.Width.AutoSize = true;
            columnHeader2 = new DevComponents.AdvTree.ColumnHeader("Start");
            columnHeader2.Width.AutoSize = true;
            columnHeader3 = new DevComponents.AdvTree.ColumnHeader("End");
            columnHeader3.Width.AutoSize = true;

            // The columns are added to the root node, so they head its child rows; the cell order
            // in BindIPPool (name text, then start, then end) must match this order.
            _IPPoolNode.NodesColumns.Add(this.columnHeader1);
            _IPPoolNode.NodesColumns.Add(this.columnHeader2);
            _IPPoolNode.NodesColumns.Add(this.columnHeader3);

            Nodes.AddRange(new Node[] { _IPPoolNode });
        }

        /// <summary>
        /// Adds one checkable row for each dictionary value, using the pool's Name rather than the
        /// key as the row text; existing rows are not cleared, so binding twice lists each pool
        /// twice.
        /// </summary>
        public void BindIPPool(Dictionary<string, IPPool> IPPools)
        {
            foreach (KeyValuePair<string, IPPool> item in IPPools)
            {
                IPPool ip = item.Value;
                Node addr = new Node(ip.Name);
                addr.CheckBoxVisible = true;
                addr.Cells.Add(new Cell(ip.StartIP));
                addr.Cells.Add(new Cell(ip.EndIP));
                _IPPoolNode.Nodes.Add(addr);
            }
        }

        /// <summary>
        /// Returns the policy's pool-name list for PolicyField.IPPool; a null policy or any other
        /// field yields null.
        /// </summary>
        protected override List<string> GetSpecificPolicyContentStrList(PolicyOrg p, PolicyField pf)
        {
            List<string> listRSS = null;
            
            if (p != null)
            {
                switch (pf)
                {
                    case PolicyField.IPPool:
                        listRSS = p.listPoolName;
                        break;
                    default:
                        break;
                }
            }
            return listRSS;
        }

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
            this.components = new System.ComponentModel.Container();
        }

        #endregion
        private Node _IPPoolNode;
        private DevComponents.AdvTree.ColumnHeader columnHeader1;
        private DevComponents.AdvTree.ColumnHeader columnHeader2;
        private DevComponents.AdvTree.ColumnHeader columnHeader3;
        private System.ComponentModel.IContainer components;
    }
}
