/*
 * Lets the user review static routes. UpdateRouteContent loads a VDOM-to-routes dictionary into a
 * five-column grid and remembers the VDOM names. The user then edits, adds or deletes rows,
 * CheckInputs checks every row, and GetRouteList reads the grid back into RouteResolve lists keyed
 * by VDOM. Every cell is read through Cell, which trims the text and turns an empty cell into "".
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DalneTec.Model;
using DalneTec.Utils;

namespace DalneTec.Controls
{
    /// <summary>
    /// Wizard step listing the static routes per VDOM. Routes can be edited, added and deleted;
    /// the default route cannot be deleted.
    /// </summary>
    public class RoutePanel : UserControl
    {
        private DataGridView grdRoute;
        /// <summary>
        /// The order here fixes the column indexes used throughout: 0 VDOM, 1 network, 2 netmask, 3
        /// gateway, 4 interface.
        /// </summary>
        private static readonly string[] Columns = { "Vdom", "Network", "Netmask", "Gateway", "Interface" };
        // The VDOMs loaded, so that one whose routes were all deleted is still sent, with none.
        private readonly List<string> _vdoms = new List<string>();

        public RoutePanel()
        {
            // AllowUserToAddRows is off, so every entry in Rows is a real route, and rows are
            // added only by the Add button.
            grdRoute = new DataGridView { Dock = DockStyle.Fill, AllowUserToAddRows = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect, MultiSelect = false, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill, RowHeadersVisible = false };
            foreach (string col in Columns)
                grdRoute.Columns.Add(col, col);
            var btnAdd = new Button { Text = "Add", Width = 86 };
            var btnDelete = new Button { Text = "Delete", Width = 86 };
            btnAdd.Click += (s, e) => AddRoute();
            btnDelete.Click += (s, e) => DeleteSelectedRoute();
            var bar = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
            bar.Controls.Add(btnDelete);
            bar.Controls.Add(btnAdd);
            Controls.Add(grdRoute);
            Controls.Add(bar);
            Controls.Add(new Label { Text = "Static Routes", Dock = DockStyle.Top, Height = 30, Font = new Font("Arial", 10F, FontStyle.Bold) });
            Font = new Font("Arial", 9F);
            Size = new Size(750, 417);
        }

        public void UpdateRouteContent(Dictionary<string, List<Route>> rowList)
        {
            grdRoute.Rows.Clear();
            _vdoms.Clear();
            // A null dictionary leaves both the grid and the VDOM list empty.
            if (rowList == null)
                return;
            _vdoms.AddRange(rowList.Keys);
            foreach (var vdom in rowList)
                foreach (Route route in vdom.Value)
                    grdRoute.Rows.Add(vdom.Key, route.Network, route.NetMask, route.Gateway, route.Interface);
        }

        public Dictionary<string, List<RouteResolve>> GetRouteList()
        {
            var result = new Dictionary<string, List<RouteResolve>>();
            // An empty list is seeded for every loaded VDOM before the rows are added. A row whose
            // VDOM was typed anew gets its own key, so rows for root and a new "dmz" give two
            // keys.
            foreach (string vdom in _vdoms)
                result[vdom] = new List<RouteResolve>();
            foreach (DataGridViewRow row in grdRoute.Rows)
            {
                string vdom = Cell(row, 0);
                if (!result.ContainsKey(vdom))
                    result.Add(vdom, new List<RouteResolve>());
                result[vdom].Add(new RouteResolve { Network = Cell(row, 1), Netmask = Cell(row, 2), Gateway = Cell(row, 3), Interface = Cell(row, 4) });
            }
            return result;
        }

        /// <summary>
        /// Every route needs its VDOM, network, netmask, and a gateway or an interface.
        /// </summary>
        public bool CheckInputs()
        {
            foreach (DataGridViewRow row in grdRoute.Rows)
            {
                // The required cells are checked left to right, and the first empty one receives
                // the focus, so the user lands on what is missing.
                foreach (int col in new[] { 0, 1, 2 })
                    if (Cell(row, col) == "")
                    {
                        grdRoute.CurrentCell = row.Cells[col];
                        return false;
                    }
                // A gateway or an interface is enough; when both are blank the gateway cell is
                // focused.
                if (Cell(row, 3) == "" && Cell(row, 4) == "")
                {
                    grdRoute.CurrentCell = row.Cells[3];
                    return false;
                }
            }
            return true;
        }

        private void AddRoute()
        {
            // A new row copies the VDOM of the first row, or uses root when the grid is empty, and
            // the focus moves to its Network cell.
            string vdom = grdRoute.Rows.Count > 0 ? Cell(grdRoute.Rows[0], 0) : "root";
            int index = grdRoute.Rows.Add(vdom, "", "", "", "");
            grdRoute.CurrentCell = grdRoute.Rows[index].Cells[1];
        }

        private void DeleteSelectedRoute()
        {
            if (grdRoute.SelectedRows.Count == 0)
                return;
            DataGridViewRow row = grdRoute.SelectedRows[0];
            if (Cell(row, 1) == "0.0.0.0" && Cell(row, 2) == "0.0.0.0")
            {
                WindowManager.ShowNotificationWarning(this, Constants.MESSAGE_WARNING_DEFAULTROUTE);
                return;
            }
            grdRoute.Rows.Remove(row);
        }

        private static string Cell(DataGridViewRow row, int col)
        {
            return row.Cells[col].Value == null ? "" : row.Cells[col].Value.ToString().Trim();
        }
    }
}
