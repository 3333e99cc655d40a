using System;
using System.Drawing;
using System.Windows.Forms;
using DalneTec.Forms;
using DalneTec.Model;
using DalneTec.Presenter;

namespace DalneTec.Controls
{
    /// <summary>
    /// Start-step choices of the target-OS upgrade, shown under the conversion options: the
    /// release to upgrade to, and where the target comes from (its configuration file, or the
    /// device itself over its REST API).
    /// </summary>
    public class GaldaviaModePanel : UserControl
    {
        internal ComboBox cmbUpgrade;
        internal RadioButton rbFile;
        internal RadioButton rbDevice;

        public GaldaviaModePanel()
        {
            cmbUpgrade = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 200 };
            cmbUpgrade.Items.AddRange(new object[] { "4.3 to 5.0", "4.3 or 5.0 to 5.2", "4.3, 5.0 or 5.2 to 5.4" });
            cmbUpgrade.SelectedIndex = 2;
            rbFile = new RadioButton { Text = "Target configuration file", AutoSize = true, Checked = true };
            rbDevice = new RadioButton { Text = "Target device (REST API)", AutoSize = true };

            var table = new TableLayoutPanel { ColumnCount = 2, Dock = DockStyle.Fill };
            table.Controls.Add(new Label { Text = "Upgrade", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 0);
            table.Controls.Add(cmbUpgrade, 1, 0);
            table.Controls.Add(new Label { Text = "Target", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 1);
            table.Controls.Add(rbFile, 1, 1);
            table.Controls.Add(rbDevice, 1, 2);
            Controls.Add(table);
            Font = new Font("Arial", 9F);
            Height = 100;
        }

        /// <summary>
        /// Hands the choices to the wizard, which the presenter copies into the job before parsing.
        /// </summary>
        internal void Apply(MainWizardPanel view)
        {
            view.Do43To50Conversion = cmbUpgrade.SelectedIndex == 0;
            view.Do4350To52Conversion = cmbUpgrade.SelectedIndex == 1;
            view.Do435052To54Conversion = cmbUpgrade.SelectedIndex == 2;
            view.IsAPIMode = rbDevice.Checked;
        }
    }

    /// <summary>
    /// Wizard step of the target-OS upgrade: the additional rules that add, modify or delete lines
    /// of the converted configuration. Each rule's place is picked with AdditionalRuleLocatorForm
    /// (a path of configuration lines ending in a "set" line); its action and value are edited in
    /// the grid.
    /// </summary>
    public class AdditionalRulePanel : UserControl
    {
        internal DataGridView grdRules;
        internal Button btnAdd;
        internal Button btnDelete;

        internal GaldaviaWizardPresenter Presenter { get; set; }

        public AdditionalRulePanel()
        {
            grdRules = new DataGridView
            {
                Dock = DockStyle.Fill, AllowUserToAddRows = false, RowHeadersVisible = false,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill, SelectionMode = DataGridViewSelectionMode.FullRowSelect
            };
            var action = new DataGridViewComboBoxColumn { HeaderText = "Action", Name = "Action", FillWeight = 20 };
            action.Items.AddRange(Enum.GetNames(typeof(RuleActionType)));
            grdRules.Columns.Add(action);
            grdRules.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "Configuration line", Name = "Path", ReadOnly = true, FillWeight = 60 });
            grdRules.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "Option", Name = "Key", ReadOnly = true, FillWeight = 20 });
            grdRules.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "Value", Name = "Value", FillWeight = 30 });

            btnAdd = new Button { Text = "Add...", Width = 90 };
            btnDelete = new Button { Text = "Delete", Width = 90 };
            btnAdd.Click += (s, e) => PickRule();
            btnDelete.Click += (s, e) =>
            {
                foreach (DataGridViewRow row in grdRules.SelectedRows)
                    grdRules.Rows.Remove(row);
            };
            var bar = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 34 };
            bar.Controls.AddRange(new Control[] { btnAdd, btnDelete });

            Controls.Add(grdRules);
            Controls.Add(bar);
            Font = new Font("Arial", 9F);
            Size = new Size(750, 417);
        }

        private void PickRule()
        {
            using (var form = new AdditionalRuleLocatorForm(Presenter.GetGaldaviaObjectHeight(), Presenter))
            {
                if (form.ShowDialog(FindForm()) == DialogResult.OK)
                    AddRule(form.Rule);
            }
        }

        /// <summary>
        /// A new row modifies the picked line until another action is chosen.
        /// </summary>
        internal void AddRule(AdditionalRule rule)
        {
            int index = grdRules.Rows.Add(RuleActionType.Modify.ToString(), string.Join(" -> ", rule.configTrace), rule.setKey, rule.setValue);
            grdRules.Rows[index].Tag = rule;
        }

        /// <summary>
        /// The rules in grid order. An add or modify rule needs a value: the first row without one
        /// gives resultID -1 and the row and column to fix.
        /// </summary>
        public CollectAdditionalRuleResult CollectRules()
        {
            grdRules.EndEdit();
            var result = new CollectAdditionalRuleResult();
            foreach (DataGridViewRow row in grdRules.Rows)
            {
                var rule = (AdditionalRule)row.Tag;
                rule.actionType = (RuleActionType)Enum.Parse(typeof(RuleActionType), (string)row.Cells["Action"].Value);
                rule.setValue = Convert.ToString(row.Cells["Value"].Value).Trim();
                rule.rowIndex = row.Index;
                if (rule.actionType != RuleActionType.Delete && rule.setValue == "")
                {
                    result.errMsg = "Please give a value to the rule in row " + (row.Index + 1) + ".";
                    result.errRow = row.Index;
                    result.errCol = row.Cells["Value"].ColumnIndex;
                    return result;
                }
                result.ruleList.Add(rule);
            }
            result.resultID = 0;
            return result;
        }
    }
}
