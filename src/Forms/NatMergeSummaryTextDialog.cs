using System.Drawing;
using System.Windows.Forms;

namespace DalneTec.Forms
{
    /// <summary>
    /// Shows the text summary of one NAT merge.
    /// </summary>
    public class NatMergeSummaryTextDialog : DevComponents.DotNetBar.Metro.MetroForm
    {
        private TextBox txtSummary = new TextBox() { Name = "txtSummary", Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, WordWrap = false };

        public NatMergeSummaryTextDialog()
        {
            Text = "NAT Merge Summary";
            ClientSize = new Size(600, 400);
            txtSummary.Dock = DockStyle.Fill;
            Controls.Add(txtSummary);
        }

        public void SetData(string summary)
        {
            txtSummary.Text = (summary ?? "").Replace("\r\n", "\n").Replace("\n", "\r\n");
        }
    }
}
