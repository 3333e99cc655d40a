using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace DalneTec.Controls
{
    /// <summary>
    /// Wizard step that lists the virtual systems the pre-parse found (VDOMs, security contexts,
    /// vsys, logical systems) and lets the user pick the ones to convert. All start ticked.
    /// </summary>
    public class VdomSelectionPanel : UserControl
    {
        private CheckedListBox lstVdom;
        private Label lblTitle;

        public VdomSelectionPanel(string title)
        {
            lblTitle = new Label { Text = title, Dock = DockStyle.Top, Height = 30, Font = new Font("Arial", 10F, FontStyle.Bold) };
            lstVdom = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };
            Controls.Add(lstVdom);
            Controls.Add(lblTitle);
            Font = new Font("Arial", 9F);
            Size = new Size(750, 417);
        }

        public void UpdateVdomList(List<string> vdoms)
        {
            lstVdom.Items.Clear();
            foreach (string vdom in vdoms)
                lstVdom.Items.Add(vdom, true);
        }

        public int Count
        {
            get { return lstVdom.Items.Count; }
        }

        public List<string> SelectedVdoms
        {
            get { return lstVdom.CheckedItems.Cast<string>().ToList(); }
        }
    }
}
