/*
 * Shows the NAT rules of one NAT type in the upper grid and the original security policies in the
 * lower grid, and lets the user open a merge summary for a NAT rule and a policy. The vendor
 * constructor picks the review set, then SetData loads the data and fills both grids in a fixed
 * order. Selecting or double-clicking a NAT row refills the lower grid with only the policies
 * related to that rule. Clicking the View column or double-clicking a policy row opens
 * NATMergeSummaryDialog with the selected NAT rule, the policy and the generated policy found in
 * the domain's package.
 */
namespace DalneTec.Forms
{
    public partial class NATMergeReviewDialog : DevComponents.DotNetBar.Metro.MetroForm
    {
        private DalneTec.Model.VendorModels _currentVendor;
        private DalneTec.Model.Tuning.NATTuningBase NatTuning;
        private DalneTec.Model.Tuning.BaseNATReviewSet _NatSet;

        /// <summary>
        /// Chains to the parameterless constructor so InitializeComponent builds the grids first.
        /// SmartCenter and Provider1 share one review set; any other vendor leaves _NatSet null.
        /// </summary>
        public NATMergeReviewDialog(DalneTec.Model.VendorModels vendorModel) : this()
        {
            this._currentVendor = vendorModel;
            switch (vendorModel)
            {
                case DalneTec.Model.VendorModels.JunOS:
                    this._NatSet = new DalneTec.Model.Tuning.JOSNatReviewSet();
                    break;
                case DalneTec.Model.VendorModels.PIX:
                    this._NatSet = new DalneTec.Model.Tuning.CiscoPIXNatReviewSet();
                    break;
                case DalneTec.Model.VendorModels.SmartCenter:
                case DalneTec.Model.VendorModels.Provider1:
                    this._NatSet = new DalneTec.Model.Tuning.CKPNatReviewSet();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Key into the review set's table content that picks which NAT type is shown; it also
        /// becomes the NAT grid caption and appears in the no-selection warning.
        /// </summary>
        private string _cpNATType = "";
        private System.Collections.Generic.List<DalneTec.Model.Tuning.OriginalPolicy> _Policy = new System.Collections.Generic.List<DalneTec.Model.Tuning.OriginalPolicy>();
        /// <summary>
        /// Stays "root" until SetData assigns the Vdom property.
        /// </summary>
        private string _currentVdom = "root";
        /// <summary>
        /// Generated policies from the Middle location of the current domain's package;
        /// GetGaldaviaGatePolicy searches this list.
        /// </summary>
        private System.Collections.Generic.List<DalneTec.Model.Tuning.PolicyOrg> _PolicyListinPackage = new System.Collections.Generic.List<DalneTec.Model.Tuning.PolicyOrg>();
        public NATMergeReviewDialog()
        {
            InitializeComponent();
        }

        public string Vdom
        {
            set { this._currentVdom = value; }
        }

        /// <summary>
        /// The calls keep an order: ExtractData fills the review set and _Policy, FillNATRules
        /// reads the review set, and InitializePolicyPanel builds the policy columns before
        /// FillSecurityRules adds the first, unfiltered rows.
        /// </summary>
        public void SetData(string currDomain, DalneTec.Model.Tuning.NATTuningBase data, string natType)
        {
            this.Vdom = currDomain;
            this._cpNATType = natType;
            this.NatTuning = data;
            // When the domain has no policy package, the list stays empty, so GetGaldaviaGatePolicy
            // returns null for every policy.
            if (ConverterManager.Instance.CurrentTuningJob.PolicyPackages.ContainsKey(currDomain))
            {
                // This assigns the package's own list rather than a copy.
                this._PolicyListinPackage = ConverterManager.Instance.CurrentTuningJob.PolicyPackages[currDomain][DalneTec.Model.GlobalLocationType.Middle];
            }

            this.ExtractData();
            this.FillNATRules();
            this.InitializePolicyPanel();
            this.FillSecurityRules(_Policy);
        }

        private void ExtractData()
        {
            // GetNat must run before GetTableContent in FillNATRules, which reads what it loaded.
            this._NatSet.GetNat(this._currentVdom, NatTuning);
            this._Policy = NatTuning.GetAllOriginalPolicy(this._currentVdom);
        }


        private void FillNATRules()
        {
            // The outer key is the NAT type and the inner key a group name; FillNat adds each
            // group name as the last cell of its rows.
            System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<DalneTec.Model.Tuning.BaseNAT>>> container = _NatSet.GetTableContent();
            foreach (System.Collections.Generic.KeyValuePair<string, System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<DalneTec.Model.Tuning.BaseNAT>>> kv in container)
            {
                // Only the first key equal to _cpNATType is shown. If none matches, the NAT grid
                // gets no columns and no handlers, so selecting in it never refilters the policy
                // grid.
                if (kv.Key.Equals(this._cpNATType))
                {
                    System.Collections.Generic.List<string> ColNames = _NatSet.GetColName(kv.Key);
                    if (this._currentVendor == DalneTec.Model.VendorModels.JunOS)
                    {
                        (this._NatSet as DalneTec.Model.Tuning.JOSNatReviewSet).GetRuleSetNames(kv.Key);
                    }

                    this.InitializeNATColumns(ColNames);
                    this.FillNat(kv.Value);
                    this.sgdNAT.PrimaryGrid.Caption.Text = _cpNATType;

                    // These handlers are attached only once a matching NAT type is found, which is
                    // why they are wired here and not in the designer.
                    this.sgdNAT.RowDoubleClick += new System.EventHandler<DevComponents.DotNetBar.SuperGrid.GridRowDoubleClickEventArgs>(this.sgdNAT_RowDoubleClick);
                    this.sgdNAT.SelectionChanged += sgdNAT_SelectionChanged;
                    break;
                }
            }
        }

        void sgdNAT_SelectionChanged(object sender, DevComponents.DotNetBar.SuperGrid.GridEventArgs e)
        {
            // SelectionChanged also fires when the selection is cleared; returning early leaves
            // the policy grid as it was.
            if (e.GridPanel.SelectedRowCount == 0)
            {
                return;
            }

            DevComponents.DotNetBar.SuperGrid.GridRow row = e.GridPanel.GetSelectedRows()[0] as DevComponents.DotNetBar.SuperGrid.GridRow;
            DalneTec.Model.Tuning.BaseNAT n = row.Tag as DalneTec.Model.Tuning.BaseNAT;
            if (n != null)
            {
                // The grid is cleared first because FillSecurityRules only appends;
                // GetRelatedOriginalPolicy picks the related policies from the full _Policy list.
                this.sgdSecurityRule.PrimaryGrid.Rows.Clear();
                System.Collections.Generic.List<DalneTec.Model.Tuning.OriginalPolicy> matchedPolicy = n.GetRelatedOriginalPolicy(this._Policy, this.NatTuning);
                FillSecurityRules(matchedPolicy);
            }
        }

        void sgdNAT_RowDoubleClick(object sender, DevComponents.DotNetBar.SuperGrid.GridRowDoubleClickEventArgs e)
        {
            DalneTec.Model.Tuning.BaseNAT n = e.GridRow.Tag as DalneTec.Model.Tuning.BaseNAT;
            if (n != null)
            {
                this.sgdSecurityRule.PrimaryGrid.Rows.Clear();
                System.Collections.Generic.List<DalneTec.Model.Tuning.OriginalPolicy> matchedPolicy = n.GetRelatedOriginalPolicy(this._Policy, this.NatTuning);
                FillSecurityRules(matchedPolicy);
            }
        }

        public void InitializeNATColumns(System.Collections.Generic.List<string> ColNames)
        {
            foreach (string cn in ColNames)
            {
                DevComponents.DotNetBar.SuperGrid.GridColumn column = new DevComponents.DotNetBar.SuperGrid.GridColumn();

                column.EditorType = typeof(DevComponents.DotNetBar.SuperGrid.GridLabelEditControl);
                // Spaces are removed to form the name, so the header "Nat Rule Index" gives
                // "colNatRuleIndex".
                column.Name = "col" + DalneTec.Utils.MiscUtil.RemoveCharFromStr(cn, ' ');
                column.HeaderText = cn;
                column.AllowEdit = false;
                column.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
                if (cn == "Nat Rule Index")
                {
                    // The column is hidden, but its value is still stored in each row's cells.
                    column.Visible = false;
                }
                this.sgdNAT.PrimaryGrid.Columns.Add(column);
            }
        }

        private void FillNat(System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<DalneTec.Model.Tuning.BaseNAT>> NatRuleList)
        {
            foreach (System.Collections.Generic.KeyValuePair<string, System.Collections.Generic.List<DalneTec.Model.Tuning.BaseNAT>> kv in NatRuleList)
            {
                foreach (DalneTec.Model.Tuning.BaseNAT n in kv.Value)
                {
                    System.Collections.Generic.List<string> rowContent = n.GetNatReviewRowContent();
                    // Cells are matched to columns by position: the NAT's own values come first,
                    // then the group name.
                    rowContent.Add(kv.Key);
                    DevComponents.DotNetBar.SuperGrid.GridRow row = new DevComponents.DotNetBar.SuperGrid.GridRow(rowContent.ToArray());
                    // The NAT object is kept in Tag so the selection handlers and ShowMergeForm
                    // can get it back from the row.
                    row.Tag = n;
                    this.sgdNAT.PrimaryGrid.Rows.Add(row);
                }
            }
        }

        private void InitializePolicyPanel()
        {
            // Caption and columns come from the first policy alone, so all policies are expected
            // to share its layout. With no policies, the designer's single unnamed column stays.
            if (this._Policy != null && this._Policy.Count > 0)
            {
                this.sgdSecurityRule.PrimaryGrid.Columns.Clear();
                this.sgdSecurityRule.PrimaryGrid.Caption.Text = this._Policy[0].GetPanelCaption();
                System.Collections.Generic.List<string> colNames = _Policy[0].GetNatReviewColName();
                foreach (string cn in colNames)
                {
                    DevComponents.DotNetBar.SuperGrid.GridColumn column = new DevComponents.DotNetBar.SuperGrid.GridColumn();

                    column.EditorType = typeof(DevComponents.DotNetBar.SuperGrid.GridLabelXEditControl);
                    column.Name = "col" + DalneTec.Utils.MiscUtil.RemoveCharFromStr(cn, ' ');
                    column.HeaderText = cn;

                    column.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;

                    this.sgdSecurityRule.PrimaryGrid.Columns.Add(column);
                }
            }
        }

        private void FillSecurityRules(System.Collections.Generic.List<DalneTec.Model.Tuning.OriginalPolicy> policyList)
        {
            // Rows are only appended; callers that refill the grid clear it first.
            if (policyList.Count > 0)
            {
                foreach (DalneTec.Model.Tuning.OriginalPolicy policy in policyList)
                {
                    System.Collections.Generic.List<string> rowContent = policy.GetNatReviewRowContent();
                    DevComponents.DotNetBar.SuperGrid.GridRow row = new DevComponents.DotNetBar.SuperGrid.GridRow(rowContent);
                    // ShowMergeForm reads the policy back from this Tag.
                    row.Tag = policy;
                    this.sgdSecurityRule.PrimaryGrid.Rows.Add(row);
                }
            }
        }

        private void sgdSecurityRule_CellMouseUp(object sender, DevComponents.DotNetBar.SuperGrid.GridCellMouseEventArgs e)
        {
            // Column names are built as in InitializeNATColumns, so only a column whose header is
            // "View" passes this test.
            if (e.GridCell.GridColumn.Name != "colView") return;
            this.ShowMergeForm(e.GridCell.GridRow.Tag as DalneTec.Model.Tuning.OriginalPolicy);
        }

        private void sgdSecurityRule_RowDoubleClick(object sender, DevComponents.DotNetBar.SuperGrid.GridRowDoubleClickEventArgs e)
        {
            this.ShowMergeForm(e.GridRow.Tag as DalneTec.Model.Tuning.OriginalPolicy);
        }


        /// <summary>
        /// A null policy ends the method before anything else runs. A NAT row must also be selected
        /// in the upper grid, or a warning is shown and no dialog opens.
        /// </summary>
        private void ShowMergeForm(DalneTec.Model.Tuning.OriginalPolicy policy)
        {
            if (policy == null)
            {
                return;
            }


            NATMergeSummaryDialog dlg = new NATMergeSummaryDialog();
            DalneTec.Model.ModelObject.TuningModel.NatTuning.SecurityRuleRelation p = new DalneTec.Model.ModelObject.TuningModel.NatTuning.SecurityRuleRelation();


            // The NAT rule is taken from the upper grid's current selection, not from the policy
            // row that was clicked.
            if (this.sgdNAT.GetSelectedRows().Count > 0)
            {
                p.NATEntry = this.sgdNAT.GetSelectedRows()[0].Tag as DalneTec.Model.Tuning.BaseNAT;
            }
            else
            {
                string warningInfo = "No " + this._cpNATType + " is selected, please select one.";
                DalneTec.Utils.WindowManager.ShowNotificationWarning(warningInfo);
                return;
            }

            // The package name comes from ConverterManager's current domain, not from the Vdom
            // given to SetData.
            p.PolicyPackage = ConverterManager.Instance.GetCurrentDomain();

            p.SecurityRuleEntry = policy;
            // This can be null when no generated policy matches the original one.
            p.PolicyEntry = GetGaldaviaGatePolicy(policy);

            dlg.UpdateData(p, this.NatTuning);
            // Show opens the summary without blocking this dialog, so several summaries can be
            // open at once.
            dlg.Show();
        }

        /// <summary>
        /// Get the generated fortigate policy that came from the given original policy.
        /// </summary>
        /// <param name="origPolicy">Original policy from the source configuration</param>
        /// <returns>Generated fortigate Policy. if not found return null.</returns>
        DalneTec.Model.Tuning.PolicyOrg GetGaldaviaGatePolicy(DalneTec.Model.Tuning.OriginalPolicy origPolicy)
        {
            if (origPolicy == null)
            {
                return null;
            }

            // A generated policy matches only when both its name equals the original's
            // LORNELIOPolicyName and its strOrigName equals the DistinguishName; the first match
            // in list order wins.
            foreach (DalneTec.Model.Tuning.PolicyOrg p in _PolicyListinPackage)
            {
                if (p.strName == origPolicy.LORNELIOPolicyName && p.strOrigName == origPolicy.DistinguishName)
                {
                    return p;
                }
            }

            return null;
        }

        /// <summary>
        /// Get Generated fortigate policy from NAT policy.
        /// </summary>
        DalneTec.Model.Tuning.PolicyOrg GetGaldaviaGatePolicy(DalneTec.Model.Tuning.PolicyOrg natPolicy)
        {
            if (natPolicy == null)
            {
                return null;
            }

            foreach (DalneTec.Model.Tuning.PolicyOrg p in _PolicyListinPackage)
            {
                // Only entries whose strOriginal is exactly "firewall rule" are considered,
                // matched on strOrigName alone; the first match in list order is returned.
                if (p.strOriginal == "firewall rule" && p.strOrigName == natPolicy.strOrigName)
                {
                    return p;
                }
            }

            return null;
        }
    }
}
