using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace DalneTec.Controls
{
    /// <summary>
    /// Provider-1 step: the MDS whose domains are converted, one of those the MDS parse found.
    /// </summary>
    public class P1MDSSelectionPanel : UserControl
    {
        private ListBox lstMDS;

        public P1MDSSelectionPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Lists the MDS names and selects the first.
        /// </summary>
        public void UpdateMDSSelection(IEnumerable<string> mdsNames)
        {
            lstMDS.Items.Clear();
            lstMDS.Items.AddRange(mdsNames.Cast<object>().ToArray());
            if (lstMDS.Items.Count > 0)
                lstMDS.SelectedIndex = 0;
        }

        public string SelectedMDS
        {
            get { return lstMDS.SelectedItem as string; }
            set { lstMDS.SelectedItem = value; }
        }

        private void InitializeComponent()
        {
            lstMDS = new ListBox { Name = "lstMDS", Dock = DockStyle.Fill };
            Controls.Add(lstMDS);
            Controls.Add(new Label { Text = "Select the MDS to convert:", Dock = DockStyle.Top, Height = 24 });
            Font = new Font("Arial", 9F);
            Name = "P1MDSSelectionPanel";
            Size = new Size(750, 417);
        }
    }
}
