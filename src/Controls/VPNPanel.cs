/*
 * Shows the IPsec VPN entries of each VDOM in one grid, one row per entry, where only the
 * ISAKMPMethod column can be edited. UpdateVpnContent fills the grid from the parser's entries,
 * CheckInputs finds the first row whose method is still unresolved, and GetVPNList reads the rows
 * back grouped by their Vdom cell.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DalneTec.Model;

namespace DalneTec.Controls
{
    /// <summary>
    /// Wizard step listing the IPsec VPN entries per VDOM. The user completes the fields the
    /// parser could not resolve (shown as "?"), the ISAKMP method in particular.
    /// </summary>
    public class VPNPanel : UserControl
    {
        private DataGridView grdVpn;
        /// <summary>
        /// Column order matters: the code reads cells by index, with 0 as Vdom, 1 as Name, 2 as
        /// Priority and 5 as ISAKMPMethod.
        /// </summary>
        private static readonly string[] Columns = { "Vdom", "Name", "Priority", "Peer", "Interface", "ISAKMPMethod" };

        public VPNPanel()
        {
            grdVpn = new DataGridView { Dock = DockStyle.Fill, AllowUserToAddRows = false, AllowUserToDeleteRows = false, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill, RowHeadersVisible = false };
            foreach (string col in Columns)
                grdVpn.Columns.Add(col, col);
            // Columns 0 to 4 are locked, so ISAKMPMethod at index 5 is the only editable one.
            for (int i = 0; i < 5; i++)
                grdVpn.Columns[i].ReadOnly = true;
            Controls.Add(grdVpn);
            Controls.Add(new Label { Text = "IPsec VPN", Dock = DockStyle.Top, Height = 30, Font = new Font("Arial", 10F, FontStyle.Bold) });
            Font = new Font("Arial", 9F);
            Size = new Size(750, 417);
        }

        public void UpdateVpnContent(Dictionary<string, List<VPN>> rowList)
        {
            grdVpn.Rows.Clear();
            // A null list leaves the grid empty, so CheckInputs then returns true and GetVPNList
            // an empty dictionary.
            if (rowList == null)
                return;
            foreach (var vdom in rowList)
                foreach (VPN vpn in vdom.Value)
                    grdVpn.Rows.Add(vdom.Key, vpn.Name, vpn.Priority, vpn.Peer, vpn.Interface, string.IsNullOrEmpty(vpn.ISAKMPMethod) ? "?" : vpn.ISAKMPMethod);
        }

        /// <summary>
        /// Only Name, Priority and ISAKMPMethod go back; Peer and Interface stay display-only. Rows
        /// come back in grid order under their Vdom key.
        /// </summary>
        public Dictionary<string, List<VPNResolve>> GetVPNList()
        {
            var result = new Dictionary<string, List<VPNResolve>>();
            foreach (DataGridViewRow row in grdVpn.Rows)
            {
                string vdom = Cell(row, 0);
                if (!result.ContainsKey(vdom))
                    result.Add(vdom, new List<VPNResolve>());
                result[vdom].Add(new VPNResolve { Name = Cell(row, 1), Priority = Cell(row, 2), ISAKMPMethod = Cell(row, 5) });
            }
            return result;
        }

        /// <summary>
        /// False while a field is still marked "?" or empty.
        /// </summary>
        public bool CheckInputs()
        {
            foreach (DataGridViewRow row in grdVpn.Rows)
                if (Cell(row, 5) == "" || Cell(row, 5) == "?")
                {
                    // Moves the grid's focus to the first unresolved method, so the user sees
                    // which row to complete.
                    grdVpn.CurrentCell = row.Cells[5];
                    return false;
                }
            return true;
        }

        /// <summary>
        /// Gives "" for a null cell and trims the rest, so a method of "  ?  " still counts as
        /// unresolved.
        /// </summary>
        private static string Cell(DataGridViewRow row, int col)
        {
            return row.Cells[col].Value == null ? "" : row.Cells[col].Value.ToString().Trim();
        }
    }
}
