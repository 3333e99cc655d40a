namespace DalneTec.Forms
{
    partial class NATMergeReviewDialog
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            DevComponents.DotNetBar.SuperGrid.Style.Background background1 = new DevComponents.DotNetBar.SuperGrid.Style.Background();
            DevComponents.DotNetBar.SuperGrid.Style.Background background2 = new DevComponents.DotNetBar.SuperGrid.Style.Background();
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn1 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.sgdNAT = new DevComponents.DotNetBar.SuperGrid.SuperGridControl();
            this.sgdSecurityRule = new DevComponents.DotNetBar.SuperGrid.SuperGridControl();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.sgdNAT);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.sgdSecurityRule);
            this.splitContainer1.Size = new System.Drawing.Size(1051, 524);
            this.splitContainer1.SplitterDistance = 315;
            this.splitContainer1.TabIndex = 0;
            // 
            // sgdNAT
            // 
            this.sgdNAT.BackColor = System.Drawing.Color.White;
            background1.Color1 = System.Drawing.Color.FromArgb(((int)(((byte)(237)))), ((int)(((byte)(237)))), ((int)(((byte)(237)))));
            this.sgdNAT.DefaultVisualStyles.AlternateRowCellStyles.Default.Background = background1;
            this.sgdNAT.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sgdNAT.FilterExprColors.SysFunction = System.Drawing.Color.DarkRed;
            this.sgdNAT.Font = new System.Drawing.Font("Arial", 9F);
            this.sgdNAT.ForeColor = System.Drawing.Color.Black;
            this.sgdNAT.LicenseKey = "F962CEC7-CD8F-4911-A9E9-CAB39962FC1F";
            this.sgdNAT.Location = new System.Drawing.Point(0, 0);
            this.sgdNAT.Name = "sgdNAT";
            // 
            // 
            // 
            this.sgdNAT.PrimaryGrid.AllowEdit = false;
            this.sgdNAT.PrimaryGrid.Caption.RowHeight = 30;
            this.sgdNAT.PrimaryGrid.Caption.Text = "NAT Rule";
            this.sgdNAT.PrimaryGrid.ColumnAutoSizeMode = DevComponents.DotNetBar.SuperGrid.ColumnAutoSizeMode.Fill;
            this.sgdNAT.PrimaryGrid.DefaultRowHeight = 28;
            this.sgdNAT.PrimaryGrid.SelectionGranularity = DevComponents.DotNetBar.SuperGrid.SelectionGranularity.Row;
            this.sgdNAT.PrimaryGrid.ShowRowHeaders = false;
            this.sgdNAT.PrimaryGrid.UseAlternateRowStyle = true;
            this.sgdNAT.Size = new System.Drawing.Size(1051, 315);
            this.sgdNAT.TabIndex = 0;
            this.sgdNAT.Text = "superGridControl1";
            // 
            // sgdSecurityRule
            // 
            this.sgdSecurityRule.BackColor = System.Drawing.Color.White;
            background2.Color1 = System.Drawing.Color.FromArgb(((int)(((byte)(237)))), ((int)(((byte)(237)))), ((int)(((byte)(237)))));
            this.sgdSecurityRule.DefaultVisualStyles.AlternateRowCellStyles.Default.Background = background2;
            this.sgdSecurityRule.DefaultVisualStyles.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
            this.sgdSecurityRule.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sgdSecurityRule.FilterExprColors.SysFunction = System.Drawing.Color.DarkRed;
            this.sgdSecurityRule.Font = new System.Drawing.Font("Arial", 9F);
            this.sgdSecurityRule.ForeColor = System.Drawing.Color.Black;
            this.sgdSecurityRule.LicenseKey = "F962CEC7-CD8F-4911-A9E9-CAB39962FC1F";
            this.sgdSecurityRule.Location = new System.Drawing.Point(0, 0);
            this.sgdSecurityRule.Name = "sgdSecurityRule";
            // 
            // 
            // 
            this.sgdSecurityRule.PrimaryGrid.AllowEdit = false;
            this.sgdSecurityRule.PrimaryGrid.Caption.RowHeight = 30;
            this.sgdSecurityRule.PrimaryGrid.Caption.Text = "Original Policy";
            gridColumn1.Name = "";
            this.sgdSecurityRule.PrimaryGrid.Columns.Add(gridColumn1);
            this.sgdSecurityRule.PrimaryGrid.DefaultRowHeight = 28;
            this.sgdSecurityRule.PrimaryGrid.DefaultVisualStyles.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
            this.sgdSecurityRule.PrimaryGrid.InitialSelection = DevComponents.DotNetBar.SuperGrid.RelativeSelection.Parent;
            this.sgdSecurityRule.PrimaryGrid.SelectionGranularity = DevComponents.DotNetBar.SuperGrid.SelectionGranularity.Row;
            this.sgdSecurityRule.PrimaryGrid.ShowRowHeaders = false;
            this.sgdSecurityRule.PrimaryGrid.UseAlternateRowStyle = true;
            this.sgdSecurityRule.Size = new System.Drawing.Size(1051, 205);
            this.sgdSecurityRule.TabIndex = 1;
            this.sgdSecurityRule.Text = "superGridControl1";
            this.sgdSecurityRule.CellMouseUp += new System.EventHandler<DevComponents.DotNetBar.SuperGrid.GridCellMouseEventArgs>(this.sgdSecurityRule_CellMouseUp);
            this.sgdSecurityRule.RowDoubleClick += new System.EventHandler<DevComponents.DotNetBar.SuperGrid.GridRowDoubleClickEventArgs>(this.sgdSecurityRule_RowDoubleClick);
            // 
            // NATMergeReviewDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(1051, 524);
            this.Controls.Add(this.splitContainer1);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("Arial", 9F);
            this.Name = "NATMergeReviewDialog";
            this.ShowIcon = false;
            this.Text = "NAT Merge Review";
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.SplitContainer splitContainer1;
        private DevComponents.DotNetBar.SuperGrid.SuperGridControl sgdSecurityRule;
        private DevComponents.DotNetBar.SuperGrid.SuperGridControl sgdNAT;
    }
}
