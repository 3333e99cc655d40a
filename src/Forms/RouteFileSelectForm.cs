using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace DalneTec.Forms
{
    /// <summary>
    /// Batch mode of the Check Point firewall selection: one route file per selected firewall.
    /// </summary>
    public class RouteFileSelectForm : Form
    {
        private readonly Dictionary<string, TextBox> _routeFiles = new Dictionary<string, TextBox>();

        public RouteFileSelectForm(List<string> firewalls)
        {
            InitializeComponent(firewalls);
        }

        /// <summary>
        /// Each listed firewall with its route file path, empty when none was chosen.
        /// </summary>
        public Dictionary<string, string> FirewallRoutePath
        {
            get { return _routeFiles.ToDictionary(pair => pair.Key, pair => pair.Value.Text.Trim()); }
        }

        public string GetRouteFileDisplayStr()
        {
            return string.Join("; ", FirewallRoutePath.Values.Where(path => path != ""));
        }

        private void InitializeComponent(List<string> firewalls)
        {
            var table = new TableLayoutPanel { ColumnCount = 3, Dock = DockStyle.Fill, AutoScroll = true };
            foreach (string fw in firewalls)
            {
                var txt = new TextBox { Width = 380 };
                var btn = new Button { Text = "Browse...", Width = 90 };
                btn.Click += (s, e) =>
                {
                    var ofd = new OpenFileDialog { Multiselect = false };
                    if (ofd.ShowDialog(this) == DialogResult.OK)
                        txt.Text = ofd.FileName;
                };
                table.Controls.Add(new Label { Text = fw, AutoSize = true, Anchor = AnchorStyles.Left });
                table.Controls.Add(txt);
                table.Controls.Add(btn);
                _routeFiles.Add(fw, txt);
            }

            var btnOK = new Button { Text = "OK", Width = 90, DialogResult = DialogResult.OK };
            var btnCancel = new Button { Text = "Cancel", Width = 90, DialogResult = DialogResult.Cancel };
            var bar = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 40, FlowDirection = FlowDirection.RightToLeft };
            bar.Controls.AddRange(new Control[] { btnCancel, btnOK });

            Controls.Add(table);
            Controls.Add(bar);
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            Font = new Font("Arial", 9F);
            Text = "Route Files";
            StartPosition = FormStartPosition.CenterParent;
            Size = new Size(640, 360);
        }
    }
}
