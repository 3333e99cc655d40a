/*
 * Presents one VDOM's NAT rules grouped by category. SetData stores the tuning data, refills the
 * vendor's review set, caches the VDOM's original policies, and adds one button per category,
 * disabled when the category has no rules. A category button opens a modal merge review for that
 * category. ShowMergeForm opens a modeless summary pairing a policy's NAT tag with its source
 * rule. Both read the stored data and VDOM, so SetData must run first.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using DalneTec.Forms;
using DalneTec.Model;
using DalneTec.Model.ModelObject.TuningModel.NatTuning;
using DalneTec.Model.Tuning;
using DalneTec.Utils;

namespace DalneTec.Controls
{
    /// <summary>
    /// NAT review of a vendor whose NAT is merged into policies (PIX, ASA up to 8.2, Junos): one
    /// button per NAT category of the vendor's review set, labelled with its rule count, opens the
    /// merge review of that category.
    /// </summary>
    public class TraceableMergeReviewPanel : UserControl, ITracableNATMerge
    {
        private VendorModels _currentVendor;
        private NATTuningBase NatTuning;
        /// <summary>
        /// Chosen once by vendor model; every model other than the two given their own sets uses
        /// CKPNatReviewSet.
        /// </summary>
        private BaseNATReviewSet _NatSet;
        private List<OriginalPolicy> _Policy = new List<OriginalPolicy>();
        /// <summary>
        /// Used as the VDOM until SetData supplies one.
        /// </summary>
        private string _currentVdom = "root";
        private FlowLayoutPanel flowCategories = new FlowLayoutPanel() { Name = "flowCategories", Dock = DockStyle.Fill, Padding = new Padding(20) };

        public TraceableMergeReviewPanel(VendorModels vendorModel)
        {
            _currentVendor = vendorModel;
            switch (vendorModel)
            {
                case VendorModels.JunOS:
                    _NatSet = new JOSNatReviewSet();
                    break;
                case VendorModels.PIX:
                    _NatSet = new CiscoPIXNatReviewSet();
                    break;
                default:
                    _NatSet = new CKPNatReviewSet();
                    break;
            }
            Controls.Add(flowCategories);
        }

        public string Vdom { set { _currentVdom = value; } }

        public void SetData(string currDomain, NATTuningBase data)
        {
            Vdom = currDomain;
            NatTuning = data;
            // ClearData runs after the new VDOM and data are stored but before GetNat, so the set
            // and the buttons hold only this call's categories.
            ClearData();
            _NatSet.GetNat(_currentVdom, NatTuning);
            _Policy = NatTuning.GetAllOriginalPolicy(_currentVdom);

            foreach (KeyValuePair<string, Dictionary<string, List<BaseNAT>>> category in _NatSet.GetTableContent())
            {
                // A category's count sums all of its lists, so lists of 2 and 3 rules label the
                // button with the category name and "(5)".
                int count = category.Value.Values.Sum(l => l.Count);
                // The Tag carries the category name, so a single click handler serves every
                // button.
                Button button = new Button() { Name = "btn" + category.Key, Size = new Size(140, 64), Tag = category.Key, ForeColor = SystemColors.ControlText };
                button.Text = string.Format("{0}\n ({1})", category.Key, count);
                button.Enabled = count > 0;
                button.Click += Category_Click;
                flowCategories.Controls.Add(button);
            }
        }

        public void ClearData()
        {
            _NatSet.Clear();
            flowCategories.Controls.Clear();
        }

        private void Category_Click(object sender, EventArgs e)
        {
            var dialog = new NATMergeReviewDialog(_currentVendor);
            dialog.SetData(_currentVdom, NatTuning, (string)((Control)sender).Tag);
            dialog.ShowDialog(FindForm());
        }

        /// <summary>
        /// Shows how the NAT rule behind a policy made from one was merged with the source rule
        /// the policy keeps as its original name.
        /// </summary>
        public void ShowMergeForm(PolicyOrg policy)
        {
            // A null policy, a policy without a NAT tag, or a call before SetData only shows a
            // warning.
            if (policy == null || policy.NATTag == null || NatTuning == null)
            {
                WindowManager.ShowNotificationWarning("No NAT merge is recorded for this policy.");
                return;
            }
            SecurityRuleRelation relation = new SecurityRuleRelation();
            relation.NATEntry = policy.NATTag;
            relation.PolicyPackage = _currentVdom;
            relation.PolicyEntry = policy;
            // Matches on the policy's original name; when no cached policy has that
            // DistinguishName, Find leaves SecurityRuleEntry null.
            relation.SecurityRuleEntry = _Policy.Find(p => p.DistinguishName == policy.strOrigName);

            NATMergeSummaryDialog dialog = new NATMergeSummaryDialog();
            dialog.UpdateData(relation, NatTuning);
            // Show rather than ShowDialog, so the summary stays open beside the owning form.
            dialog.Show(FindForm());
        }
    }
}
