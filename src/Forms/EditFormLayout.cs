using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace DalneTec.Forms
{
    /// <summary>
    /// The common frame of the tuning edit dialogs: the content fills the form above an OK and a
    /// Cancel button.
    /// </summary>
    internal static class EditFormLayout
    {
        public static void Build(Form form, string title, Control content, Size size)
        {
            form.Text = title;
            form.ClientSize = size;
            form.StartPosition = FormStartPosition.CenterParent;
            form.MinimizeBox = false;
            form.ShowInTaskbar = false;

            Button ok = new Button() { Text = "OK", DialogResult = DialogResult.OK, Name = "btnOK" };
            Button cancel = new Button() { Text = "Cancel", DialogResult = DialogResult.Cancel, Name = "btnCancel" };
            FlowLayoutPanel buttons = new FlowLayoutPanel() { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            form.AcceptButton = ok;
            form.CancelButton = cancel;

            content.Dock = DockStyle.Fill;
            form.Controls.Add(content);
            form.Controls.Add(buttons);
        }

        /// <summary>
        /// Lists the names with the chosen ones checked. A chosen name that is not listed is
        /// added checked, so it is handed back unchanged.
        /// </summary>
        public static void Fill(CheckedListBox box, IEnumerable<string> names, ICollection<string> chosen)
        {
            box.Items.Clear();
            foreach (string name in names)
            {
                if (!box.Items.Contains(name))
                    box.Items.Add(name, chosen != null && chosen.Contains(name));
            }
            if (chosen != null)
            {
                foreach (string name in chosen)
                {
                    if (!box.Items.Contains(name))
                        box.Items.Add(name, true);
                }
            }
        }

        public static List<string> Checked(CheckedListBox box)
        {
            List<string> names = new List<string>();
            foreach (object item in box.CheckedItems)
                names.Add(item.ToString());
            return names;
        }
    }
}
