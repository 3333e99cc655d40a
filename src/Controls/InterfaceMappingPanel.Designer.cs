namespace DalneTec.Controls
{
    partial class InterfaceMappingPanel
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            DevComponents.DotNetBar.SuperGrid.Style.Background background1 = new DevComponents.DotNetBar.SuperGrid.Style.Background();
            DevComponents.DotNetBar.SuperGrid.Style.Background background2 = new DevComponents.DotNetBar.SuperGrid.Style.Background();
            DevComponents.DotNetBar.SuperGrid.Style.Background background3 = new DevComponents.DotNetBar.SuperGrid.Style.Background();
            DevComponents.DotNetBar.SuperGrid.Style.BorderColor borderColor1 = new DevComponents.DotNetBar.SuperGrid.Style.BorderColor();
            DevComponents.DotNetBar.SuperGrid.Style.BorderPattern borderPattern1 = new DevComponents.DotNetBar.SuperGrid.Style.BorderPattern();
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn1 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn2 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn3 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn4 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn5 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn6 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn7 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn8 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn9 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn10 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn11 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn12 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.Style.BorderColor borderColor2 = new DevComponents.DotNetBar.SuperGrid.Style.BorderColor();
            DevComponents.DotNetBar.SuperGrid.Style.BorderPattern borderPattern2 = new DevComponents.DotNetBar.SuperGrid.Style.BorderPattern();
            DevComponents.DotNetBar.SuperGrid.Style.Background background4 = new DevComponents.DotNetBar.SuperGrid.Style.Background();
            this.pnlSaveIntfMapping = new System.Windows.Forms.Panel();
            this.btnDelete = new DevComponents.DotNetBar.ButtonX();
            this.btnEdit = new DevComponents.DotNetBar.ButtonX();
            this.btnAdd = new DevComponents.DotNetBar.ButtonX();
            this.btnExportIntfMap = new DevComponents.DotNetBar.ButtonX();
            this.btnImportIntfMap = new DevComponents.DotNetBar.ButtonX();
            this.sgdInterface = new DevComponents.DotNetBar.SuperGrid.SuperGridControl();
            this.pnlSaveIntfMapping.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlSaveIntfMapping
            // 
            this.pnlSaveIntfMapping.BackColor = System.Drawing.Color.Transparent;
            this.pnlSaveIntfMapping.Controls.Add(this.btnDelete);
            this.pnlSaveIntfMapping.Controls.Add(this.btnEdit);
            this.pnlSaveIntfMapping.Controls.Add(this.btnAdd);
            this.pnlSaveIntfMapping.Controls.Add(this.btnExportIntfMap);
            this.pnlSaveIntfMapping.Controls.Add(this.btnImportIntfMap);
            this.pnlSaveIntfMapping.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlSaveIntfMapping.Location = new System.Drawing.Point(0, 443);
            this.pnlSaveIntfMapping.Margin = new System.Windows.Forms.Padding(3, 4, 5, 4);
            this.pnlSaveIntfMapping.Name = "pnlSaveIntfMapping";
            this.pnlSaveIntfMapping.Padding = new System.Windows.Forms.Padding(0, 0, 5, 0);
            this.pnlSaveIntfMapping.Size = new System.Drawing.Size(778, 56);
            this.pnlSaveIntfMapping.TabIndex = 11;
            // 
            // btnDelete
            // 
            this.btnDelete.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnDelete.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnDelete.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnDelete.Location = new System.Drawing.Point(684, 12);
            this.btnDelete.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(86, 28);
            this.btnDelete.Style = DevComponents.DotNetBar.eDotNetBarStyle.Metro;
            this.btnDelete.TabIndex = 14;
            this.btnDelete.Text = "Delete";
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // btnEdit
            // 
            this.btnEdit.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnEdit.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnEdit.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnEdit.Location = new System.Drawing.Point(592, 12);
            this.btnEdit.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnEdit.Name = "btnEdit";
            this.btnEdit.Size = new System.Drawing.Size(86, 28);
            this.btnEdit.Style = DevComponents.DotNetBar.eDotNetBarStyle.Metro;
            this.btnEdit.TabIndex = 13;
            this.btnEdit.Text = "Edit";
            this.btnEdit.Click += new System.EventHandler(this.btnEdit_Click);
            // 
            // btnAdd
            // 
            this.btnAdd.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnAdd.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAdd.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnAdd.Enabled = false;
            this.btnAdd.Location = new System.Drawing.Point(500, 12);
            this.btnAdd.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(86, 28);
            this.btnAdd.Style = DevComponents.DotNetBar.eDotNetBarStyle.Metro;
            this.btnAdd.TabIndex = 12;
            this.btnAdd.Text = "Add";
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // btnExportIntfMap
            // 
            this.btnExportIntfMap.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnExportIntfMap.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.btnExportIntfMap.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnExportIntfMap.Location = new System.Drawing.Point(113, 12);
            this.btnExportIntfMap.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnExportIntfMap.Name = "btnExportIntfMap";
            this.btnExportIntfMap.Size = new System.Drawing.Size(150, 28);
            this.btnExportIntfMap.Style = DevComponents.DotNetBar.eDotNetBarStyle.Metro;
            this.btnExportIntfMap.TabIndex = 11;
            this.btnExportIntfMap.Text = "Export current mappings";
            this.btnExportIntfMap.Click += new System.EventHandler(this.btnExportIntfMap_Click);
            // 
            // btnImportIntfMap
            // 
            this.btnImportIntfMap.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnImportIntfMap.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.btnImportIntfMap.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnImportIntfMap.Location = new System.Drawing.Point(11, 12);
            this.btnImportIntfMap.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnImportIntfMap.Name = "btnImportIntfMap";
            this.btnImportIntfMap.Size = new System.Drawing.Size(96, 28);
            this.btnImportIntfMap.Style = DevComponents.DotNetBar.eDotNetBarStyle.Metro;
            this.btnImportIntfMap.TabIndex = 10;
            this.btnImportIntfMap.Text = "Import from file";
            this.btnImportIntfMap.Click += new System.EventHandler(this.btnImportIntfMap_Click);
            // 
            // sgdInterface
            // 
            this.sgdInterface.BackColor = System.Drawing.Color.White;
            background1.Color1 = System.Drawing.Color.FromArgb(237, 237, 237);
            this.sgdInterface.DefaultVisualStyles.AlternateRowCellStyles.Default.Background = background1;
            background2.Color1 = System.Drawing.Color.FromArgb(249, 249, 249);
            this.sgdInterface.DefaultVisualStyles.CellStyles.Default.Background = background2;
            this.sgdInterface.DefaultVisualStyles.ColumnHeaderStyles.Default.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            background3.Color1 = System.Drawing.Color.White;
            this.sgdInterface.DefaultVisualStyles.GridPanelStyle.Background = background3;
            borderColor1.Bottom = System.Drawing.Color.FromArgb(156, 156, 156);
            borderColor1.Left = System.Drawing.Color.FromArgb(156, 156, 156);
            borderColor1.Right = System.Drawing.Color.FromArgb(156, 156, 156);
            borderColor1.Top = System.Drawing.Color.FromArgb(156, 156, 156);
            this.sgdInterface.DefaultVisualStyles.GridPanelStyle.BorderColor = borderColor1;
            borderPattern1.Bottom = DevComponents.DotNetBar.SuperGrid.Style.LinePattern.None;
            borderPattern1.Left = DevComponents.DotNetBar.SuperGrid.Style.LinePattern.None;
            borderPattern1.Right = DevComponents.DotNetBar.SuperGrid.Style.LinePattern.None;
            borderPattern1.Top = DevComponents.DotNetBar.SuperGrid.Style.LinePattern.None;
            this.sgdInterface.DefaultVisualStyles.GridPanelStyle.BorderPattern = borderPattern1;
            this.sgdInterface.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sgdInterface.FilterExprColors.SysFunction = System.Drawing.Color.DarkRed;
            this.sgdInterface.ForeColor = System.Drawing.Color.Black;
            this.sgdInterface.LicenseKey = "YOUR-SUPERGRID-LICENSE-KEY";
            this.sgdInterface.Location = new System.Drawing.Point(0, 0);
            this.sgdInterface.Margin = new System.Windows.Forms.Padding(5);
            this.sgdInterface.Name = "sgdInterface";
            this.sgdInterface.PrimaryGrid.AllowRowDelete = true;
            this.sgdInterface.PrimaryGrid.AutoExpandSetGroup = true;
            this.sgdInterface.PrimaryGrid.Caption.RowHeight = 46;
            this.sgdInterface.PrimaryGrid.Caption.Text = "<p>  To select a GaldaviaGate interface, click the column and type or select a name. To change the interface type from physical to aggregate, select the entry and then click Edit.</p>";
            this.sgdInterface.PrimaryGrid.ColumnAutoSizeMode = DevComponents.DotNetBar.SuperGrid.ColumnAutoSizeMode.Fill;
            gridColumn1.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
            gridColumn1.EditorType = typeof(DevComponents.DotNetBar.SuperGrid.GridComboBoxExEditControl);
            gridColumn1.FillWeight = 130;
            gridColumn1.HeaderText = "GaldaviaGate Interface";
            gridColumn1.Name = "sColInterfacePort";
            gridColumn1.NullString = "Type or select";
            gridColumn1.Width = 130;
            gridColumn2.AllowEdit = false;
            gridColumn2.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
            gridColumn2.HeaderText = "Source Interface";
            gridColumn2.Name = "sColInterfaceName";
            gridColumn3.AllowEdit = false;
            gridColumn3.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
            gridColumn3.HeaderText = "IP Address";
            gridColumn3.Name = "sColInterfaceIP";
            gridColumn4.AllowEdit = false;
            gridColumn4.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
            gridColumn4.HeaderText = "Netmask";
            gridColumn4.Name = "sColInterfaceNetmask";
            gridColumn5.AllowEdit = false;
            gridColumn5.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
            gridColumn5.HeaderText = "Alias";
            gridColumn5.Name = "sColInterfaceAlias";
            gridColumn6.AllowEdit = false;
            gridColumn6.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
            gridColumn6.HeaderText = "Status";
            gridColumn6.Name = "sColInterfaceStatus";
            gridColumn7.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
            gridColumn7.EditorType = typeof(DevComponents.DotNetBar.SuperGrid.GridSwitchButtonEditControl);
            gridColumn7.HeaderText = "Marked as VLan";
            gridColumn7.Name = "sColInterfaceAsVLan";
            gridColumn7.Visible = false;
            gridColumn8.HeaderText = "Comments";
            gridColumn8.Name = "sColInterfaceComments";
            gridColumn8.Visible = false;
            gridColumn9.HeaderText = "Type";
            gridColumn9.Name = "sColInterfaceType";
            gridColumn9.Visible = false;
            gridColumn10.HeaderText = "Firewall";
            gridColumn10.Name = "sColInterfaceFirewall";
            gridColumn10.Visible = false;
            gridColumn11.Name = "sColAggregateMembers";
            gridColumn11.NullString = "\"\"";
            gridColumn11.Visible = false;
            gridColumn12.EditorType = null;
            gridColumn12.Name = "sColVdom";
            gridColumn12.Visible = false;
            this.sgdInterface.PrimaryGrid.Columns.Add(gridColumn1);
            this.sgdInterface.PrimaryGrid.Columns.Add(gridColumn2);
            this.sgdInterface.PrimaryGrid.Columns.Add(gridColumn3);
            this.sgdInterface.PrimaryGrid.Columns.Add(gridColumn4);
            this.sgdInterface.PrimaryGrid.Columns.Add(gridColumn5);
            this.sgdInterface.PrimaryGrid.Columns.Add(gridColumn6);
            this.sgdInterface.PrimaryGrid.Columns.Add(gridColumn7);
            this.sgdInterface.PrimaryGrid.Columns.Add(gridColumn8);
            this.sgdInterface.PrimaryGrid.Columns.Add(gridColumn9);
            this.sgdInterface.PrimaryGrid.Columns.Add(gridColumn10);
            this.sgdInterface.PrimaryGrid.Columns.Add(gridColumn11);
            this.sgdInterface.PrimaryGrid.Columns.Add(gridColumn12);
            borderColor2.Bottom = System.Drawing.Color.Blue;
            borderColor2.Left = System.Drawing.Color.Blue;
            this.sgdInterface.PrimaryGrid.DefaultVisualStyles.CaptionStyles.Default.BorderColor = borderColor2;
            borderPattern2.Left = DevComponents.DotNetBar.SuperGrid.Style.LinePattern.DashDot;
            this.sgdInterface.PrimaryGrid.DefaultVisualStyles.CaptionStyles.Default.BorderPattern = borderPattern2;
            this.sgdInterface.PrimaryGrid.DefaultVisualStyles.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.TopLeft;
            this.sgdInterface.PrimaryGrid.DefaultVisualStyles.ColumnHeaderStyles.MouseOver.ImageAlignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
            this.sgdInterface.PrimaryGrid.DefaultVisualStyles.ColumnHeaderStyles.MouseOver.TextColor = System.Drawing.Color.Red;
            background4.Color1 = System.Drawing.Color.FromArgb(224, 224, 224);
            this.sgdInterface.PrimaryGrid.DefaultVisualStyles.RowStyles.Empty.Background = background4;
            this.sgdInterface.PrimaryGrid.EnableFiltering = true;
            this.sgdInterface.PrimaryGrid.EnableRowFiltering = true;
            this.sgdInterface.PrimaryGrid.InitialSelection = DevComponents.DotNetBar.SuperGrid.RelativeSelection.None;
            this.sgdInterface.PrimaryGrid.MouseEditMode = DevComponents.DotNetBar.SuperGrid.MouseEditMode.SingleClick;
            this.sgdInterface.PrimaryGrid.MultiSelect = false;
            this.sgdInterface.PrimaryGrid.SelectionGranularity = DevComponents.DotNetBar.SuperGrid.SelectionGranularity.RowWithCellHighlight;
            this.sgdInterface.PrimaryGrid.ShowRowHeaders = false;
            this.sgdInterface.PrimaryGrid.UseAlternateRowStyle = true;
            this.sgdInterface.Size = new System.Drawing.Size(778, 443);
            this.sgdInterface.TabIndex = 17;
            this.sgdInterface.RowAdded += new System.EventHandler<DevComponents.DotNetBar.SuperGrid.GridRowAddedEventArgs>(this.sgdInterface_RowAdded);
            this.sgdInterface.RowDeleted += new System.EventHandler<DevComponents.DotNetBar.SuperGrid.GridRowDeletedEventArgs>(this.sgdInterface_RowDeleted);
            this.sgdInterface.RowDoubleClick += new System.EventHandler<DevComponents.DotNetBar.SuperGrid.GridRowDoubleClickEventArgs>(this.sgdInterface_RowDoubleClick);
            // 
            // InterfaceMappingPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.sgdInterface);
            this.Controls.Add(this.pnlSaveIntfMapping);
            this.Font = new System.Drawing.Font("Arial", 9F);
            this.Name = "InterfaceMappingPanel";
            this.Size = new System.Drawing.Size(778, 499);
            this.pnlSaveIntfMapping.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Panel pnlSaveIntfMapping;
        private DevComponents.DotNetBar.ButtonX btnExportIntfMap;
        private DevComponents.DotNetBar.ButtonX btnImportIntfMap;
        private DevComponents.DotNetBar.SuperGrid.SuperGridControl sgdInterface;
        private DevComponents.DotNetBar.ButtonX btnDelete;
        private DevComponents.DotNetBar.ButtonX btnEdit;
        private DevComponents.DotNetBar.ButtonX btnAdd;
    }
}
