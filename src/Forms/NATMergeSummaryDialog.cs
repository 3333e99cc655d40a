/*
 * A dialog that shows one NAT rule and one security rule side by side, along with the FortiGate
 * NAT policies generated from merging them. The constructor builds the layout. UpdateData then
 * fills the two input grids, whose columns come from each entry itself, and the output grid, which
 * has fixed columns. It also stores the merge summaries in _summaryMap, keyed by policy name.
 * Releasing the mouse on a "View Summary" cell looks up the summary and opens it in a separate
 * text dialog.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Metro;
using DalneTec.Model.ModelObject.TuningModel.NatTuning;
using DalneTec.Model.Tuning;
using DevComponents.DotNetBar.SuperGrid;
using DevComponents.DotNetBar.Schedule;
using DalneTec.Model;
using DalneTec.Utils;
namespace DalneTec.Forms
{
    public class NATMergeSummaryDialog : MetroForm
    {
        /// <summary>
        /// Filled only by UpdateData and never cleared, so a second call that yields an existing
        /// policy name makes Dictionary.Add throw.
        /// </summary>
        private Dictionary<string, NATMergeSummary> _summaryMap;
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private DevComponents.DotNetBar.Controls.GroupPanel grpInput;
        private System.Windows.Forms.SplitContainer splitContainer2;
        private SuperGridControl sgdCpNAT;
        private SuperGridControl sgdCpRule;
        private DevComponents.DotNetBar.Controls.GroupPanel grpOutput;
        private SuperGridControl sgFgNat;

        public NATMergeSummaryDialog()
        {
            // This must run first, because every grid field used by UpdateData is created there.
            InitializeComponent();
            _summaryMap = new Dictionary<string, NATMergeSummary>();
        }
        private void FillFormCaption(SecurityRuleRelation ruleRel)
        {
            // If there is no NAT entry, the left caption is empty, so the title starts with "
            // Merge To ".
            string leftCaption = ruleRel.NATEntry != null ? ruleRel.NATEntry.GetPanelCaption() : "";
            string rightCaption = ruleRel.SecurityRuleEntry.GetPanelCaption();
            this.Text = leftCaption+" Merge To "+rightCaption+" Rule Summary";
            sgdCpRule.PrimaryGrid.Caption.Text = rightCaption;
            sgdCpNAT.PrimaryGrid.Caption.Text = leftCaption;
            sgFgNat.PrimaryGrid.Caption.Text = "FortiGate Nat Policy From Merging " + leftCaption + " and " + rightCaption;
        }
        /// <summary>
        /// A null ruleRel leaves the dialog untouched. Rows are added to whatever the grids already
        /// hold.
        /// </summary>
        public void UpdateData(SecurityRuleRelation ruleRel,NATTuningBase natBase)
        {
            if(ruleRel!=null)
            {
                FillFormCaption(ruleRel);
                if(ruleRel.NATEntry!=null)
                {
                    // The columns are rebuilt from the entry before its row is added, so the row's
                    // cells line up with those columns by position.
                    InitializeNatRuleBlock(ruleRel.NATEntry);
                    var natRow = ruleRel.NATEntry.GetMergeFormRowContent();
                    GridRow grow = new GridRow(natRow);
                    grow.Tag = ruleRel.NATEntry;
                    sgdCpNAT.PrimaryGrid.Rows.Add(grow);
                }
                if(ruleRel.SecurityRuleEntry!=null)
                {
                    InitializeOriginalPolicyBlock(ruleRel.SecurityRuleEntry);
                    var oriRow = ruleRel.SecurityRuleEntry.GetMergeFormRowContent();
                    GridRow grow = new GridRow(oriRow);
                    grow.Tag = ruleRel.SecurityRuleEntry;
                    sgdCpRule.PrimaryGrid.Rows.Add(grow);
                }
                if (ruleRel.NATEntry != null && ruleRel.PolicyEntry != null)
                {
                    // This block dereferences both NATEntry and PolicyEntry.
                    // Like the summary block below, it checks both for null.
                    var fgNatEntryList = ruleRel.NATEntry.GetNatGenPolicy(ruleRel.PolicyPackage, ruleRel.PolicyEntry.strOrigName,natBase);
                    foreach (var fgEntry in fgNatEntryList)
                    {
                        var fgNatRow = fgEntry.GetMergeFormRowContent();
                        GridRow grow = new GridRow(fgNatRow);
                        // The link cell is placed first so the row matches colFgViewSummary as
                        // column 0; the generated cells shift right by one, which puts the name at
                        // index 1.
                        grow.Cells.Insert(0, new GridCell("<a>View Summary</a>"));
                        grow.Tag = fgEntry;
                        sgFgNat.PrimaryGrid.Rows.Add(grow);
                    }
                }
                if (ruleRel.NATEntry != null && ruleRel.PolicyEntry != null)
                {
                    // The result is also kept on ruleRel, and each entry is indexed by
                    // NatPolicyName so a click in the output grid can find it.
                    ruleRel.Summary = ruleRel.NATEntry.GetNatMergeSummary(ruleRel.PolicyPackage, ruleRel.PolicyEntry.strOrigName, natBase);
                    foreach(var sumrow in ruleRel.Summary)
                    {
                        _summaryMap.Add(sumrow.NatPolicyName, sumrow);
                    }
                }
            }
        }
        private void InitializeOriginalPolicyBlock(OriginalPolicy policy)
        {
            sgdCpRule.PrimaryGrid.Columns.Clear();
            var colNames = policy.GetMergeFormColName();
            foreach(var colname in colNames)
            {
                GridColumn gdColGlobal = new GridColumn();
                gdColGlobal.EditorType = typeof(GridLabelXEditControl);
                // The column name is "col" joined to the header text after
                // MiscUtil.RemoveCharFromStr removes spaces.
                gdColGlobal.Name = "col" + MiscUtil.RemoveCharFromStr(colname, ' ');
                gdColGlobal.HeaderText = colname;
                gdColGlobal.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
                sgdCpRule.PrimaryGrid.Columns.Add(gdColGlobal);
            }
        }
        private void InitializeNatRuleBlock(BaseNAT Nat)
        {
            sgdCpNAT.PrimaryGrid.Columns.Clear();
            var colNames = Nat.GetMergeFormColName();
            foreach (var colname in colNames)
            {
                GridColumn gdColGlobal = new GridColumn();
                gdColGlobal.EditorType = typeof(GridLabelXEditControl);
                gdColGlobal.Name = "col" + MiscUtil.RemoveCharFromStr(colname, ' ');
                gdColGlobal.HeaderText = colname;
                gdColGlobal.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
                sgdCpNAT.PrimaryGrid.Columns.Add(gdColGlobal);
            }
        }

        private void sgFgNat_RowDoubleClick(object sender, GridRowDoubleClickEventArgs e)
        {

        }

        private void sgFgNat_CellClick(object sender, GridCellClickEventArgs e)
        {

        }
        /// <summary>
        /// If the name is not a key, the loop keeps overwriting retsum, so the last summary the map
        /// enumerates is shown instead. If the map is empty, nothing opens.
        /// </summary>
        private void ShowSummaryForm(string natpolicyname)
        {
            NATMergeSummary retsum = null;
            if(_summaryMap.ContainsKey(natpolicyname))
            {
                retsum = _summaryMap[natpolicyname];
            }
            else
            {
                foreach(var kv in _summaryMap)
                {
                    retsum = kv.Value;
                }
            }
            if(retsum!=null)
            {
                NatMergeSummaryTextDialog sumform = new NatMergeSummaryTextDialog();
                sumform.SetData(retsum.GetSummary);
                // Show opens the dialog modeless, so several summary windows can be open at once.
                sumform.Show();
            }
        }

        private void sgFgNat_CellMouseUp(object sender, GridCellMouseEventArgs e)
        {
            // Only the first, fixed column reacts. Index 1 reads the policy name, because
            // UpdateData inserted the link cell at index 0.
            if(e.GridCell.GridColumn.Name=="colFgViewSummary")
            {
                ShowSummaryForm(e.GridCell.GridRow[1].Value as string);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The outer horizontal split puts the Input group above the Output group. Inside Input, a
        /// second split places the NAT grid above the rule grid. The output grid has nine fixed
        /// columns, and the first one's Name must stay "colFgViewSummary" for the click handler to
        /// match it.
        /// </summary>
        private void InitializeComponent()
        {
            DevComponents.DotNetBar.SuperGrid.Style.Background natAltBackground = new DevComponents.DotNetBar.SuperGrid.Style.Background();
            DevComponents.DotNetBar.SuperGrid.Style.Background ruleAltBackground = new DevComponents.DotNetBar.SuperGrid.Style.Background();
            DevComponents.DotNetBar.SuperGrid.Style.Background fgNatAltBackground = new DevComponents.DotNetBar.SuperGrid.Style.Background();
            GridColumn colFgViewSummary = new GridColumn();
            GridColumn colFgRuleName = new GridColumn();
            GridColumn colFgRuleFrom = new GridColumn();
            GridColumn colFgRuleTo = new GridColumn();
            GridColumn colFgRuleSrc = new GridColumn();
            GridColumn colFgRuleDst = new GridColumn();
            GridColumn colFgRuleSrv = new GridColumn();
            GridColumn colFgRuleAct = new GridColumn();
            GridColumn colFgRulePool = new GridColumn();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.grpInput = new DevComponents.DotNetBar.Controls.GroupPanel();
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.sgdCpNAT = new SuperGridControl();
            this.sgdCpRule = new SuperGridControl();
            this.grpOutput = new DevComponents.DotNetBar.Controls.GroupPanel();
            this.sgFgNat = new SuperGridControl();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.grpInput.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).BeginInit();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            this.grpOutput.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.splitContainer1.Panel1.Controls.Add(this.grpInput);
            this.splitContainer1.Panel2.Controls.Add(this.grpOutput);
            this.splitContainer1.Size = new System.Drawing.Size(1096, 599);
            this.splitContainer1.SplitterDistance = 380;
            this.splitContainer1.TabIndex = 0;
            // 
            // grpInput
            // 
            this.grpInput.BackColor = System.Drawing.Color.White;
            this.grpInput.CanvasColor = System.Drawing.SystemColors.Control;
            this.grpInput.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.grpInput.Controls.Add(this.splitContainer2);
            this.grpInput.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grpInput.Location = new System.Drawing.Point(0, 0);
            this.grpInput.Name = "grpInput";
            this.grpInput.Size = new System.Drawing.Size(1096, 380);
            this.grpInput.Style.BackColor2SchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
            this.grpInput.Style.BackColorGradientAngle = 90;
            this.grpInput.Style.BackColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.grpInput.Style.BorderBottom = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.grpInput.Style.BorderBottomWidth = 1;
            this.grpInput.Style.BorderColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.grpInput.Style.BorderLeft = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.grpInput.Style.BorderLeftWidth = 1;
            this.grpInput.Style.BorderRight = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.grpInput.Style.BorderRightWidth = 1;
            this.grpInput.Style.BorderTop = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.grpInput.Style.BorderTopWidth = 1;
            this.grpInput.Style.CornerDiameter = 4;
            this.grpInput.Style.CornerType = DevComponents.DotNetBar.eCornerType.Rounded;
            this.grpInput.Style.TextAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Center;
            this.grpInput.Style.TextColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.grpInput.Style.TextLineAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Near;
            this.grpInput.StyleMouseDown.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.grpInput.StyleMouseOver.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.grpInput.TabIndex = 1;
            this.grpInput.Text = "Input";
            // 
            // splitContainer2
            // 
            this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer2.Location = new System.Drawing.Point(0, 0);
            this.splitContainer2.Name = "splitContainer2";
            this.splitContainer2.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.splitContainer2.Panel1.Controls.Add(this.sgdCpNAT);
            this.splitContainer2.Panel2.Controls.Add(this.sgdCpRule);
            this.splitContainer2.Size = new System.Drawing.Size(1090, 357);
            this.splitContainer2.SplitterDistance = 185;
            this.splitContainer2.TabIndex = 1;
            // 
            // sgdCpNAT
            // 
            this.sgdCpNAT.BackColor = System.Drawing.Color.White;
            natAltBackground.Color1 = System.Drawing.Color.FromArgb(237, 237, 237);
            this.sgdCpNAT.DefaultVisualStyles.AlternateRowCellStyles.Default.Background = natAltBackground;
            this.sgdCpNAT.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sgdCpNAT.FilterExprColors.SysFunction = System.Drawing.Color.DarkRed;
            this.sgdCpNAT.ForeColor = System.Drawing.Color.Black;
            this.sgdCpNAT.LicenseKey = "YOUR-SUPERGRID-LICENSE-KEY";
            this.sgdCpNAT.Location = new System.Drawing.Point(0, 0);
            this.sgdCpNAT.Name = "sgdCpNAT";
            this.sgdCpNAT.PrimaryGrid.AllowEdit = false;
            this.sgdCpNAT.PrimaryGrid.Caption.RowHeight = 30;
            this.sgdCpNAT.PrimaryGrid.Caption.Text = "Checkpoint NAT";
            this.sgdCpNAT.PrimaryGrid.DefaultRowHeight = 28;
            this.sgdCpNAT.PrimaryGrid.SelectionGranularity = SelectionGranularity.Row;
            this.sgdCpNAT.PrimaryGrid.ShowRowHeaders = false;
            this.sgdCpNAT.PrimaryGrid.UseAlternateRowStyle = true;
            this.sgdCpNAT.Size = new System.Drawing.Size(1090, 185);
            this.sgdCpNAT.TabIndex = 0;
            this.sgdCpNAT.Text = "superGridControl1";
            // 
            // sgdCpRule
            // 
            this.sgdCpRule.BackColor = System.Drawing.Color.White;
            ruleAltBackground.Color1 = System.Drawing.Color.FromArgb(237, 237, 237);
            this.sgdCpRule.DefaultVisualStyles.AlternateRowCellStyles.Default.Background = ruleAltBackground;
            this.sgdCpRule.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sgdCpRule.FilterExprColors.SysFunction = System.Drawing.Color.DarkRed;
            this.sgdCpRule.ForeColor = System.Drawing.Color.Black;
            this.sgdCpRule.LicenseKey = "YOUR-SUPERGRID-LICENSE-KEY";
            this.sgdCpRule.Location = new System.Drawing.Point(0, 0);
            this.sgdCpRule.Name = "sgdCpRule";
            this.sgdCpRule.PrimaryGrid.AllowEdit = false;
            this.sgdCpRule.PrimaryGrid.Caption.RowHeight = 30;
            this.sgdCpRule.PrimaryGrid.Caption.Text = "Checkpoint Rule";
            this.sgdCpRule.PrimaryGrid.DefaultRowHeight = 28;
            this.sgdCpRule.PrimaryGrid.SelectionGranularity = SelectionGranularity.Row;
            this.sgdCpRule.PrimaryGrid.ShowRowHeaders = false;
            this.sgdCpRule.PrimaryGrid.UseAlternateRowStyle = true;
            this.sgdCpRule.Size = new System.Drawing.Size(1090, 168);
            this.sgdCpRule.TabIndex = 0;
            this.sgdCpRule.Text = "superGridControl1";
            // 
            // grpOutput
            // 
            this.grpOutput.BackColor = System.Drawing.Color.White;
            this.grpOutput.CanvasColor = System.Drawing.SystemColors.Control;
            this.grpOutput.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.grpOutput.Controls.Add(this.sgFgNat);
            this.grpOutput.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grpOutput.Location = new System.Drawing.Point(0, 0);
            this.grpOutput.Name = "grpOutput";
            this.grpOutput.Size = new System.Drawing.Size(1096, 215);
            this.grpOutput.Style.BackColor2SchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
            this.grpOutput.Style.BackColorGradientAngle = 90;
            this.grpOutput.Style.BackColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.grpOutput.Style.BorderBottom = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.grpOutput.Style.BorderBottomWidth = 1;
            this.grpOutput.Style.BorderColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.grpOutput.Style.BorderLeft = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.grpOutput.Style.BorderLeftWidth = 1;
            this.grpOutput.Style.BorderRight = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.grpOutput.Style.BorderRightWidth = 1;
            this.grpOutput.Style.BorderTop = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.grpOutput.Style.BorderTopWidth = 1;
            this.grpOutput.Style.CornerDiameter = 4;
            this.grpOutput.Style.CornerType = DevComponents.DotNetBar.eCornerType.Rounded;
            this.grpOutput.Style.TextAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Center;
            this.grpOutput.Style.TextColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.grpOutput.Style.TextLineAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Near;
            this.grpOutput.StyleMouseDown.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.grpOutput.StyleMouseOver.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.grpOutput.TabIndex = 2;
            this.grpOutput.Text = "Output";
            // 
            // sgFgNat
            // 
            this.sgFgNat.BackColor = System.Drawing.Color.White;
            fgNatAltBackground.Color1 = System.Drawing.Color.FromArgb(237, 237, 237);
            this.sgFgNat.DefaultVisualStyles.AlternateRowCellStyles.Default.Background = fgNatAltBackground;
            this.sgFgNat.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sgFgNat.FilterExprColors.SysFunction = System.Drawing.Color.DarkRed;
            this.sgFgNat.ForeColor = System.Drawing.Color.Black;
            this.sgFgNat.LicenseKey = "YOUR-SUPERGRID-LICENSE-KEY";
            this.sgFgNat.Location = new System.Drawing.Point(0, 0);
            this.sgFgNat.Name = "sgFgNat";
            this.sgFgNat.PrimaryGrid.AllowEdit = false;
            this.sgFgNat.PrimaryGrid.Caption.Text = "Fortigate NAT Rule";
            colFgViewSummary.EditorType = typeof(GridLabelXEditControl);
            colFgViewSummary.HeaderText = "View";
            colFgViewSummary.Name = "colFgViewSummary";
            colFgRuleName.HeaderText = "Name";
            colFgRuleName.Name = "colFgRuleName";
            colFgRuleFrom.HeaderText = "From";
            colFgRuleFrom.Name = "colFgRuleFrom";
            colFgRuleTo.HeaderText = "To";
            colFgRuleTo.Name = "colFgRuleTo";
            colFgRuleSrc.HeaderText = "Source";
            colFgRuleSrc.Name = "colFgRuleSrc";
            colFgRuleDst.HeaderText = "Destination";
            colFgRuleDst.Name = "colFgRuleDst";
            colFgRuleSrv.HeaderText = "Service";
            colFgRuleSrv.Name = "colFgRuleSrv";
            colFgRuleAct.HeaderText = "Action";
            colFgRuleAct.Name = "colFgRuleAct";
            colFgRulePool.HeaderText = "IPPool";
            colFgRulePool.Name = "colFgRulePool";
            this.sgFgNat.PrimaryGrid.Columns.Add(colFgViewSummary);
            this.sgFgNat.PrimaryGrid.Columns.Add(colFgRuleName);
            this.sgFgNat.PrimaryGrid.Columns.Add(colFgRuleFrom);
            this.sgFgNat.PrimaryGrid.Columns.Add(colFgRuleTo);
            this.sgFgNat.PrimaryGrid.Columns.Add(colFgRuleSrc);
            this.sgFgNat.PrimaryGrid.Columns.Add(colFgRuleDst);
            this.sgFgNat.PrimaryGrid.Columns.Add(colFgRuleSrv);
            this.sgFgNat.PrimaryGrid.Columns.Add(colFgRuleAct);
            this.sgFgNat.PrimaryGrid.Columns.Add(colFgRulePool);
            this.sgFgNat.PrimaryGrid.DefaultRowHeight = 28;
            this.sgFgNat.PrimaryGrid.SelectionGranularity = SelectionGranularity.Row;
            this.sgFgNat.PrimaryGrid.ShowRowHeaders = false;
            this.sgFgNat.PrimaryGrid.UseAlternateRowStyle = true;
            this.sgFgNat.Size = new System.Drawing.Size(1090, 192);
            this.sgFgNat.TabIndex = 0;
            this.sgFgNat.Text = "superGridControl1";
            this.sgFgNat.CellClick += new System.EventHandler<GridCellClickEventArgs>(this.sgFgNat_CellClick);
            this.sgFgNat.CellMouseUp += new System.EventHandler<GridCellMouseEventArgs>(this.sgFgNat_CellMouseUp);
            this.sgFgNat.RowDoubleClick += new System.EventHandler<GridRowDoubleClickEventArgs>(this.sgFgNat_RowDoubleClick);
            // 
            // NATMergeSummaryDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(1096, 599);
            this.Controls.Add(this.splitContainer1);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("Arial", 9F);
            this.Name = "NATMergeSummaryDialog";
            this.ShowIcon = false;
            this.Text = "NAT Merge Summary";
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.grpInput.ResumeLayout(false);
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).EndInit();
            this.splitContainer2.ResumeLayout(false);
            this.grpOutput.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
