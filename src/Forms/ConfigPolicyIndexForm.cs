/*
 * Small dialog in the shared OK and Cancel frame; the caller sets and reads SelectedIndex around
 * showing it.
 */
using System.Drawing;
using System.Windows.Forms;

namespace DalneTec.Forms
{
    /// <summary>
    /// Asks for the index the first policy of the package gets.
    /// </summary>
    public class ConfigPolicyIndexForm : DevComponents.DotNetBar.Metro.MetroForm
    {
        /// <summary>
        /// The range 1 to int.MaxValue keeps the int cast in SelectedIndex from overflowing.
        /// </summary>
        private NumericUpDown numIndex = new NumericUpDown() { Name = "numIndex", Minimum = 1, Maximum = int.MaxValue, Value = 1 };

        public ConfigPolicyIndexForm()
        {
            Panel panel = new Panel();
            Label label = new Label() { Text = "Start index of the policies:", AutoSize = true, Location = new Point(12, 14) };
            numIndex.Location = new Point(12, 38);
            numIndex.Width = 200;
            panel.Controls.Add(label);
            panel.Controls.Add(numIndex);
            EditFormLayout.Build(this, "Policy Start Index", panel, new Size(260, 120));
        }

        public int SelectedIndex
        {
            get { return (int)numIndex.Value; }
            // A value below 1 makes NumericUpDown throw ArgumentOutOfRangeException.
            set { numIndex.Value = value; }
        }
    }
}
