/*
 * A WinForms control that shows NAT counts for one domain as a flow diagram of buttons and arrows,
 * with one review dialog per NAT category. SetData must run first: it stores the domain and tuning
 * data, rebuilds the review set from that data, then writes each category's count into its button
 * caption. The click handlers read those captions back, skip categories showing "(0)", and pass
 * the domain and tuning data to the dialog. The review set and the tuning data are shared between
 * SetData and the handlers.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using DalneTec.Forms;
using DalneTec.Model;
using DalneTec.Model.Tuning;

namespace DalneTec.Controls
{
    public class CheckpointNATFlow : UserControl, ITracableNATMerge
    {
        /// <summary>
        /// Set to SmartCenter by SetData, then passed to every review dialog and checked in
        /// UpdateUIElements.
        /// </summary>
        private VendorModels _currentVendor;
        private NATTuningBase NatTuning;
        private List<OriginalPolicy> _Policy = new List<OriginalPolicy>();
        /// <summary>
        /// Domain key for GetNat, GetAllOriginalPolicy and the dialogs; it stays "root" until
        /// SetData or the Vdom setter replaces it.
        /// </summary>
        private string _currentVdom = "root";

        private List<PolicyOrg> _PolicyListinPackage = new List<PolicyOrg>();
        /// <summary>
        /// Created once in the constructor and reused, being cleared on each SetData call.
        /// </summary>
        private BaseNATReviewSet _NatSet;

        /// <summary>
        /// Caption prefixes; UpdateUIElements appends a newline and the count in parentheses.
        /// </summary>
        private static readonly string NAT_RULE = "NAT Rule";
        private static readonly string STATIC_NAT_HOST = "Static NAT (Host)";
        private static readonly string HIDE_NAT_HOST = "Hide NAT (Host)";
        private static readonly string STATIC_NAT_NETWORK = "Static NAT (Network)";
        private static readonly string HIDE_NAT_NETWORK = "Hide NAT (Network)";

        private System.ComponentModel.IContainer components;
        private DevComponents.DotNetBar.ButtonX btnFirewallRule;
        private DevComponents.DotNetBar.ButtonX btnNatRule;
        private DevComponents.DotNetBar.ButtonX btnStaticNatHost;
        private DevComponents.DotNetBar.ButtonX btnHidenatHost;
        private TableLayoutPanel tableLayoutPanel1;
        private DevComponents.DotNetBar.ButtonX btnHidenatNetwork;
        private DevComponents.DotNetBar.ButtonX btnStaticNatNetwork;
        private DevComponents.DotNetBar.LabelX lblInput;
        private DevComponents.DotNetBar.LabelX lblOutput;
        private PictureBox pictureBox1;
        private PictureBox pictureBox2;
        private PictureBox pictureBox3;
        private PictureBox pictureBox4;
        private PictureBox pictureBox5;
        private PictureBox pictureBox6;
        private PictureBox pictureBox7;
        private TableLayoutPanel tableLayoutPanel2;

        public CheckpointNATFlow()
        {
            InitializeComponent();

            _NatSet = new CKPNatReviewSet();
        }

        public string Vdom { set { _currentVdom = value; } }

        /// <summary>
        /// ClearData runs before ExtractData so counts from a previously shown domain do not carry
        /// over into the captions.
        /// </summary>
        public void SetData( string currDomain, NATTuningBase data)
        {
            _currentVendor = VendorModels.SmartCenter;
            Vdom = currDomain;
            NatTuning = data;

            // Only the Middle location list is taken; if the domain has no package entry, the
            // previous list (initially empty) is kept.
            if (ConverterManager.Instance.CurrentTuningJob.PolicyPackages.ContainsKey(currDomain))
            {
                _PolicyListinPackage = ConverterManager.Instance.CurrentTuningJob.PolicyPackages[currDomain][GlobalLocationType.Middle];
            }
            ClearData();
            ExtractData();
            UpdateUIElements();
        }

        public void ClearData()
        {
            _NatSet.Clear();
        }
        private void ExtractData()
        {
             _NatSet.GetNat(_currentVdom, NatTuning);
            _Policy= NatTuning.GetAllOriginalPolicy(_currentVdom);
        }

        private void UpdateUIElements()
        {
            if (_NatSet != null)
            {
                // Keys must match the category strings the click handlers pass to the dialog. Only
                // the first inner entry's count is used, so each value needs at least one entry. A
                // category missing from the contents keeps a count of 0.
                var contents = _NatSet.GetTableContent();
                int ruleNatCnt = 0, HostNatCnt=0, HideHostNatCnt = 0, NetworkNatCnt=0, HideNetworkNatCnt = 0;
                foreach(var pair in contents)
                {
                    if (pair.Key.Equals("Rule Nat"))
                        ruleNatCnt = pair.Value.Values.First().Count;
                    else if (pair.Key.Equals("Static Host Nat"))
                        HostNatCnt = pair.Value.Values.First().Count;
                    else if (pair.Key.Equals("Static Network Nat"))
                        NetworkNatCnt = pair.Value.Values.First().Count;
                    else if (pair.Key.Equals("Hide Host Nat"))
                        HideHostNatCnt = pair.Value.Values.First().Count;
                    else if (pair.Key.Equals("Hide Network Nat"))
                        HideNetworkNatCnt = pair.Value.Values.First().Count;

                    if (_currentVendor == VendorModels.JunOS)
                    {
                        (_NatSet as JOSNatReviewSet).GetRuleSetNames(pair.Key);
                    }
                }

                // Example: a "Rule Nat" entry whose first inner list holds 3 items gives the
                // caption "NAT Rule\n (3)".
                this.btnNatRule.Text = string.Format("{0}\n ({1})", NAT_RULE, ruleNatCnt);
                this.btnStaticNatHost.Text = string.Format("{0}\n ({1})", STATIC_NAT_HOST, HostNatCnt);
                this.btnHidenatHost.Text = string.Format("{0}\n ({1})", HIDE_NAT_HOST, HideHostNatCnt);
                this.btnStaticNatNetwork.Text = string.Format("{0}\n ({1})", STATIC_NAT_NETWORK, NetworkNatCnt);
                this.btnHidenatNetwork.Text = string.Format("{0}\n ({1})", HIDE_NAT_NETWORK, HideNetworkNatCnt);
            }          
        }

        private void btnFirewallRule_Click(object sender, EventArgs e)
        {
        }

        private void btnNatRule_Click(object sender, EventArgs e)
        {
            // The caption written by UpdateUIElements serves as the empty check: "NAT Rule\n (0)"
            // ends with "(0)", so no dialog opens. Before SetData the caption is the plain
            // designer text, which does not match.
            if (this.btnNatRule.Text.EndsWith("(0)"))
                return;

            // The dialog is modal, and the category string chooses which NAT group it reviews for
            // this domain.
            var flowNPB = new NATMergeReviewDialog(_currentVendor);
            flowNPB.SetData(_currentVdom, NatTuning, "Rule Nat");
            flowNPB.ShowDialog();
        }

        private void btnStaticNatHost_Click(object sender, EventArgs e)
        {
            if (this.btnStaticNatHost.Text.EndsWith("(0)"))
                return;

            var flowNPB = new NATMergeReviewDialog(_currentVendor);
            flowNPB.SetData(_currentVdom, NatTuning, "Static Host Nat");
            flowNPB.ShowDialog();
        }

        private void btnHidenatHost_Click(object sender, EventArgs e)
        {
            if (this.btnHidenatHost.Text.EndsWith("(0)"))
                return;

            var flowNPB = new NATMergeReviewDialog(_currentVendor);
            flowNPB.SetData(_currentVdom, NatTuning, "Hide Host Nat");
            flowNPB.ShowDialog();
        }

        private void btnStaticNatNetwork_Click(object sender, EventArgs e)
        {
            if (this.btnStaticNatNetwork.Text.EndsWith("(0)"))
                return;

            var flowNPB = new NATMergeReviewDialog(_currentVendor);
            flowNPB.SetData(_currentVdom, NatTuning, "Static Network Nat");
            flowNPB.ShowDialog();
        }

        private void btnHidenatNetwork_Click(object sender, EventArgs e)
        {
            if (this.btnHidenatNetwork.Text.EndsWith("(0)"))
                return;

            var flowNPB = new NATMergeReviewDialog(_currentVendor);
            flowNPB.SetData(_currentVdom, NatTuning, "Hide Network Nat");
            flowNPB.ShowDialog();
        }

        public void ShowMergeForm(PolicyOrg policy)
        {
        }

        /// <summary>
        /// Disposes designer components before the base control releases its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds a 7-column by 9-row grid. Its two fixed-width centre lanes hold the Traffic In
        /// column (column 2) with down arrows and the Traffic Out column (column 4) with up arrows.
        /// A small nested table places a horizontal arrow between the two bottom buttons.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnFirewallRule = new DevComponents.DotNetBar.ButtonX();
            this.btnNatRule = new DevComponents.DotNetBar.ButtonX();
            this.btnStaticNatHost = new DevComponents.DotNetBar.ButtonX();
            this.btnHidenatHost = new DevComponents.DotNetBar.ButtonX();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.btnHidenatNetwork = new DevComponents.DotNetBar.ButtonX();
            this.btnStaticNatNetwork = new DevComponents.DotNetBar.ButtonX();
            this.lblInput = new DevComponents.DotNetBar.LabelX();
            this.lblOutput = new DevComponents.DotNetBar.LabelX();
            this.pictureBox1 = new PictureBox();
            this.pictureBox2 = new PictureBox();
            this.pictureBox3 = new PictureBox();
            this.pictureBox4 = new PictureBox();
            this.pictureBox6 = new PictureBox();
            this.pictureBox7 = new PictureBox();
            this.tableLayoutPanel2 = new TableLayoutPanel();
            this.pictureBox5 = new PictureBox();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox7)).BeginInit();
            this.tableLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox5)).BeginInit();
            this.SuspendLayout();
            // 
            // btnFirewallRule
            // 
            this.btnFirewallRule.AccessibleRole = AccessibleRole.PushButton;
            this.btnFirewallRule.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnFirewallRule.Dock = DockStyle.Fill;
            this.btnFirewallRule.Location = new Point(309, 133);
            this.btnFirewallRule.Name = "btnFirewallRule";
            this.btnFirewallRule.Size = new Size(124, 64);
            this.btnFirewallRule.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnFirewallRule.TabIndex = 0;
            this.btnFirewallRule.Text = "Firewall Rule";
            this.btnFirewallRule.Click += new EventHandler(this.btnFirewallRule_Click);
            // 
            // btnNatRule
            // 
            this.btnNatRule.AccessibleRole = AccessibleRole.PushButton;
            this.btnNatRule.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnNatRule.Dock = DockStyle.Fill;
            this.btnNatRule.Location = new Point(309, 273);
            this.btnNatRule.Name = "btnNatRule";
            this.btnNatRule.Size = new Size(124, 64);
            this.btnNatRule.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnNatRule.TabIndex = 0;
            this.btnNatRule.Text = "NAT Rule";
            this.btnNatRule.Click += new EventHandler(this.btnNatRule_Click);
            // 
            // btnStaticNatHost
            // 
            this.btnStaticNatHost.AccessibleRole = AccessibleRole.PushButton;
            this.btnStaticNatHost.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnStaticNatHost.Dock = DockStyle.Fill;
            this.btnStaticNatHost.Location = new Point(309, 413);
            this.btnStaticNatHost.Name = "btnStaticNatHost";
            this.btnStaticNatHost.Size = new Size(124, 64);
            this.btnStaticNatHost.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnStaticNatHost.TabIndex = 0;
            this.btnStaticNatHost.Text = "Static NAT (Host)";
            this.btnStaticNatHost.Click += new EventHandler(this.btnStaticNatHost_Click);
            // 
            // btnHidenatHost
            // 
            this.btnHidenatHost.AccessibleRole = AccessibleRole.PushButton;
            this.btnHidenatHost.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnHidenatHost.Dock = DockStyle.Fill;
            this.btnHidenatHost.Location = new Point(589, 413);
            this.btnHidenatHost.Name = "btnHidenatHost";
            this.btnHidenatHost.Size = new Size(124, 64);
            this.btnHidenatHost.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnHidenatHost.TabIndex = 0;
            this.btnHidenatHost.Text = "Hide NAT (Host)";
            this.btnHidenatHost.Click += new EventHandler(this.btnHidenatHost_Click);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 7;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 110F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 130F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 150F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 130F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 110F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.tableLayoutPanel1.Controls.Add(this.btnHidenatNetwork, 4, 3);
            this.tableLayoutPanel1.Controls.Add(this.btnStaticNatNetwork, 4, 5);
            this.tableLayoutPanel1.Controls.Add(this.btnHidenatHost, 4, 7);
            this.tableLayoutPanel1.Controls.Add(this.btnFirewallRule, 2, 3);
            this.tableLayoutPanel1.Controls.Add(this.btnNatRule, 2, 5);
            this.tableLayoutPanel1.Controls.Add(this.btnStaticNatHost, 2, 7);
            this.tableLayoutPanel1.Controls.Add(this.lblInput, 2, 1);
            this.tableLayoutPanel1.Controls.Add(this.lblOutput, 4, 1);
            this.tableLayoutPanel1.Controls.Add(this.pictureBox1, 4, 2);
            this.tableLayoutPanel1.Controls.Add(this.pictureBox2, 2, 2);
            this.tableLayoutPanel1.Controls.Add(this.pictureBox3, 2, 4);
            this.tableLayoutPanel1.Controls.Add(this.pictureBox4, 2, 6);
            this.tableLayoutPanel1.Controls.Add(this.pictureBox6, 4, 6);
            this.tableLayoutPanel1.Controls.Add(this.pictureBox7, 4, 4);
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 3, 7);
            this.tableLayoutPanel1.Dock = DockStyle.Fill;
            this.tableLayoutPanel1.Location = new Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 9;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 40F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 70F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 70F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 70F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 70F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 70F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 70F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.Size = new Size(1022, 499);
            this.tableLayoutPanel1.TabIndex = 1;
            // 
            // btnHidenatNetwork
            // 
            this.btnHidenatNetwork.AccessibleRole = AccessibleRole.PushButton;
            this.btnHidenatNetwork.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnHidenatNetwork.Dock = DockStyle.Fill;
            this.btnHidenatNetwork.Location = new Point(589, 133);
            this.btnHidenatNetwork.Name = "btnHidenatNetwork";
            this.btnHidenatNetwork.Size = new Size(124, 64);
            this.btnHidenatNetwork.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnHidenatNetwork.TabIndex = 0;
            this.btnHidenatNetwork.Text = "Hide NAT (Network)";
            this.btnHidenatNetwork.Click += new EventHandler(this.btnHidenatNetwork_Click);
            // 
            // btnStaticNatNetwork
            // 
            this.btnStaticNatNetwork.AccessibleRole = AccessibleRole.PushButton;
            this.btnStaticNatNetwork.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnStaticNatNetwork.Dock = DockStyle.Fill;
            this.btnStaticNatNetwork.Location = new Point(589, 273);
            this.btnStaticNatNetwork.Name = "btnStaticNatNetwork";
            this.btnStaticNatNetwork.Size = new Size(124, 64);
            this.btnStaticNatNetwork.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnStaticNatNetwork.TabIndex = 0;
            this.btnStaticNatNetwork.Text = "Static NAT (Network)";
            this.btnStaticNatNetwork.Click += new EventHandler(this.btnStaticNatNetwork_Click);
            // 
            // lblInput
            // 
            this.lblInput.BackColor = Color.Transparent;
            this.lblInput.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblInput.Dock = DockStyle.Fill;
            this.lblInput.Location = new Point(309, 23);
            this.lblInput.Name = "lblInput";
            this.lblInput.Size = new Size(124, 34);
            this.lblInput.TabIndex = 1;
            this.lblInput.Text = "Traffic In";
            this.lblInput.TextAlignment = StringAlignment.Center;
            // 
            // lblOutput
            // 
            this.lblOutput.BackColor = Color.Transparent;
            this.lblOutput.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblOutput.Dock = DockStyle.Fill;
            this.lblOutput.Location = new Point(589, 23);
            this.lblOutput.Name = "lblOutput";
            this.lblOutput.Size = new Size(124, 34);
            this.lblOutput.TabIndex = 1;
            this.lblOutput.Text = "Traffic Out";
            this.lblOutput.TextAlignment = StringAlignment.Center;
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = Color.Transparent;
            this.pictureBox1.Dock = DockStyle.Fill;
            this.pictureBox1.Image = global::DalneTec.Properties.Resources.arrow_up;
            this.pictureBox1.Location = new Point(589, 63);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Size(124, 64);
            this.pictureBox1.SizeMode = PictureBoxSizeMode.Zoom;
            this.pictureBox1.TabIndex = 2;
            this.pictureBox1.TabStop = false;
            // 
            // pictureBox2
            // 
            this.pictureBox2.BackColor = Color.Transparent;
            this.pictureBox2.Dock = DockStyle.Fill;
            this.pictureBox2.Image = global::DalneTec.Properties.Resources.arrow_down;
            this.pictureBox2.Location = new Point(309, 63);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new Size(124, 64);
            this.pictureBox2.SizeMode = PictureBoxSizeMode.Zoom;
            this.pictureBox2.TabIndex = 2;
            this.pictureBox2.TabStop = false;
            // 
            // pictureBox3
            // 
            this.pictureBox3.BackColor = Color.Transparent;
            this.pictureBox3.Dock = DockStyle.Fill;
            this.pictureBox3.Image = global::DalneTec.Properties.Resources.arrow_down;
            this.pictureBox3.Location = new Point(309, 203);
            this.pictureBox3.Name = "pictureBox3";
            this.pictureBox3.Size = new Size(124, 64);
            this.pictureBox3.SizeMode = PictureBoxSizeMode.Zoom;
            this.pictureBox3.TabIndex = 2;
            this.pictureBox3.TabStop = false;
            // 
            // pictureBox4
            // 
            this.pictureBox4.BackColor = Color.Transparent;
            this.pictureBox4.Dock = DockStyle.Fill;
            this.pictureBox4.Image = global::DalneTec.Properties.Resources.arrow_down;
            this.pictureBox4.Location = new Point(309, 343);
            this.pictureBox4.Name = "pictureBox4";
            this.pictureBox4.Size = new Size(124, 64);
            this.pictureBox4.SizeMode = PictureBoxSizeMode.Zoom;
            this.pictureBox4.TabIndex = 2;
            this.pictureBox4.TabStop = false;
            // 
            // pictureBox6
            // 
            this.pictureBox6.BackColor = Color.Transparent;
            this.pictureBox6.Dock = DockStyle.Fill;
            this.pictureBox6.Image = global::DalneTec.Properties.Resources.arrow_up;
            this.pictureBox6.Location = new Point(589, 343);
            this.pictureBox6.Name = "pictureBox6";
            this.pictureBox6.Size = new Size(124, 64);
            this.pictureBox6.SizeMode = PictureBoxSizeMode.Zoom;
            this.pictureBox6.TabIndex = 2;
            this.pictureBox6.TabStop = false;
            // 
            // pictureBox7
            // 
            this.pictureBox7.BackColor = Color.Transparent;
            this.pictureBox7.Dock = DockStyle.Fill;
            this.pictureBox7.Image = global::DalneTec.Properties.Resources.arrow_up;
            this.pictureBox7.Location = new Point(589, 203);
            this.pictureBox7.Name = "pictureBox7";
            this.pictureBox7.Size = new Size(124, 64);
            this.pictureBox7.SizeMode = PictureBoxSizeMode.Zoom;
            this.pictureBox7.TabIndex = 2;
            this.pictureBox7.TabStop = false;
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.BackColor = Color.Transparent;
            this.tableLayoutPanel2.ColumnCount = 3;
            this.tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 120F));
            this.tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.tableLayoutPanel2.Controls.Add(this.pictureBox5, 1, 1);
            this.tableLayoutPanel2.Dock = DockStyle.Fill;
            this.tableLayoutPanel2.Location = new Point(439, 413);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 3;
            this.tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            this.tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
            this.tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            this.tableLayoutPanel2.Size = new Size(144, 64);
            this.tableLayoutPanel2.TabIndex = 3;
            // 
            // pictureBox5
            // 
            this.pictureBox5.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.pictureBox5.BackColor = Color.Transparent;
            this.pictureBox5.Image = global::DalneTec.Properties.Resources.arrow;
            this.pictureBox5.Location = new Point(15, 20);
            this.pictureBox5.Name = "pictureBox5";
            this.pictureBox5.Size = new Size(114, 24);
            this.pictureBox5.SizeMode = PictureBoxSizeMode.Zoom;
            this.pictureBox5.TabIndex = 2;
            this.pictureBox5.TabStop = false;
            // 
            // CheckpointNATFlow
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Font = new Font("Arial", 9F);
            this.Name = "CheckpointNATFlow";
            this.Size = new Size(1022, 499);
            this.tableLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox7)).EndInit();
            this.tableLayoutPanel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox5)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
