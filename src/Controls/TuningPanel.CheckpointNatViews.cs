/*
 * Fills the Checkpoint NAT grids of the tuning panel from model lists and hosts the traceable NAT
 * review control in a tab. The creator method builds a NAT flow control for SmartCenter, or a
 * merge review panel for any other vendor, and makes it the only child of tabControlPanel2, docked
 * to fill. Each UpdateView method clears its grid first and then adds one row per matching item,
 * so a null or empty list leaves the grid empty. A cell click on the network hide NAT grid stores
 * the clicked column name and the row's nIndex in shared fields, which the disable menu handler
 * then logs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevComponents.DotNetBar.SuperGrid;
using DevComponents.DotNetBar.SuperGrid.Style;
using DevComponents.DotNetBar;
using System.Windows.Forms;
using DalneTec.Model.Tuning;
using DalneTec.Model;
using System.Drawing;

namespace DalneTec.Controls
{
    public partial class TuningPanel : UserControl, DalneTec.View.ITuningView
    {
        #region Business methods
        public void CreateTraceableMergeReviewPanel(VendorModels vendorModel)
        {
            // SmartCenter gets CheckpointNATFlow, and every other vendor model gets a
            // TraceableMergeReviewPanel built with that model.
            if ((vendorModel == VendorModels.SmartCenter))
            {
                _traceableNatPan = new CheckpointNATFlow();
            }
            else
            {
                _traceableNatPan = new TraceableMergeReviewPanel(vendorModel);
            }

            (_traceableNatPan as Control).Name = "_traceableNatPan";
            (_traceableNatPan as Control).Location = new Point(0, 0);
            (_traceableNatPan as Control).Size = new Size(100, 100);
            (_traceableNatPan as Control).Dock = DockStyle.Fill;
            // Clearing first means a repeated call replaces the earlier panel instead of stacking
            // a second one in the tab.
            tabControlPanel2.Controls.Clear();
            tabControlPanel2.Controls.Add(_traceableNatPan as Control);
        }

        public void CreateNetScreenNatPanel()
        {

        }

        public void UpdateViewCKPHostHideNat(List<DalneTec.Model.Tuning.CKPHideNat> nList)
        {
            GridPanel panel = sgCKPHostHideNat.PrimaryGrid;
            // Rows are cleared before the null check, so passing null or an empty list wipes the
            // grid.
            panel.Rows.Clear();

            if (nList != null && nList.Count() > 0)
            {
                foreach (DalneTec.Model.Tuning.CKPHideNat n in nList)
                {
                    // Only items whose ObjectType is exactly "host" go here, and the network grid
                    // takes the network and range items.
                    if (n.ObjectType == "host")
                    {
                        string ippool = "";
                        if (n.MappedType.Equals("interface"))
                        {
                            ippool = "interface";
                        }
                        else if (n.MappedType.Equals("ippool"))
                        {
                            ippool = n.MappedAddr;
                        }
                        // The values follow the grid's column order: index, object name, real
                        // address, mapped pool, comment.
                        panel.Rows.Add(new GridRow(n.nIndex, n.ObjectName, n.RealAddr, ippool, n.Comment));
                    }
                }
            }
        }

        public void UpdateViewCKPNetworkHideNat(List<DalneTec.Model.Tuning.CKPHideNat> nList)
        {
            GridPanel panel = sgCKPNetworkHideNat.PrimaryGrid;
            panel.Rows.Clear();

            if (nList != null && nList.Count() > 0)
            {
                foreach (DalneTec.Model.Tuning.CKPHideNat n in nList)
                {
                    // Network and range objects share this grid, and host items are skipped.
                    if (n.ObjectType == "network" || n.ObjectType == "range")
                    {
                        string ippool = "";
                        if (n.MappedType.Equals("interface"))
                        {
                            ippool = "interface";
                        }
                        else if (n.MappedType.Equals("ippool"))
                        {
                            ippool = n.MappedAddr;
                        }
                        panel.Rows.Add(new GridRow(n.nIndex, n.ObjectName, n.RealAddr, ippool, n.Comment));
                    }
                }
            }
        }

        public void UpdateViewCKPHostStaticNat(List<DalneTec.Model.Tuning.CKPStaticNat> nList)
        {
            GridPanel panel = sgCKPHostStaticNat.PrimaryGrid;
            panel.Rows.Clear();

            if (nList != null && nList.Count() > 0)
            {
                foreach (DalneTec.Model.Tuning.CKPStaticNat n in nList)
                {
                    if (n.ObjectType == "host")
                    {
                        // Static NAT shows MappedAddr directly, whatever the mapping type.
                        panel.Rows.Add(new GridRow(n.nIndex, n.ObjectName, n.RealAddr, n.MappedAddr, n.Comment));
                    }
                }
            }
        }

        public void UpdateViewCKPNetworkStaticNat(List<DalneTec.Model.Tuning.CKPStaticNat> nList)
        {
            GridPanel panel = sgCKPNetworkStaticNat.PrimaryGrid;
            panel.Rows.Clear();

            if (nList != null && nList.Count() > 0)
            {
                foreach (DalneTec.Model.Tuning.CKPStaticNat n in nList)
                {
                    if (n.ObjectType == "network" || n.ObjectType == "range")
                    {
                        panel.Rows.Add(new GridRow(n.nIndex, n.ObjectName, n.RealAddr, n.MappedAddr, n.Comment));
                    }
                }
            }
        }

        public void UpdateViewCKPRuleNat(List<DalneTec.Model.Tuning.CKPRuleNat> nList)
        {
            GridPanel panel = sgCKPRuleNat.PrimaryGrid;
            panel.Rows.Clear();

            if (nList != null && nList.Count() > 0)
            {
                foreach (DalneTec.Model.Tuning.CKPRuleNat n in nList)
                {
                    // Every rule is added without filtering, with eight values in column order:
                    // original source, destination and service, translated source, destination and
                    // service, then comment.
                    panel.Rows.Add(new GridRow(n.nIndex, n.SrcOrigAddr, n.DstOrigAddr, n.OrigService, n.SrcTransAddr, n.DstTransAddr, n.TransService, n.Comment));
                }
            }
        }
        #endregion

        #region UI events
        private void CKPNetworkHideNatSuperGrid_CellClick(object sender, GridCellClickEventArgs e)
        {
            NatTabColumnClick = e.GridCell.GridColumn.Name;
            // The clicked row must have a cell named "nIndex" whose value parses as an int, or
            // int.Parse throws.
            NatTabIndex = int.Parse(e.GridCell.GridRow.GetCell("nIndex").Value.ToString());
            ConverterManager.Instance.CurrentLogger.Debug("Column " + NatTabColumnClick + " SeqID " + NatTabIndex);
        }

        private void disableNetworkHideNatItem_Click(object sender, EventArgs e)
        {
            ConverterManager.Instance.CurrentLogger.Debug("Disable Network Hide Nat " + NatTabIndex);
            // NatTabIndex holds the row from the last cell click on the grid, so the value logged
            // here depends on that earlier click.
            DisableCKPNetworkHideNatEvent.Invoke(this, e);
        }

        private void copyNetworkHideNatItem_Click(object sender, EventArgs e)
        {
            // The menu item, not this panel, is passed on as the sender.
            CopyCKPNetworkHideNatEvent(sender, e);
        }

        #endregion
    }
}
