namespace DalneTec.Controls
{
    partial class TuningPanel
    {
        private void InitializeComponentPart5()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TuningPanel));
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn81 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn82 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn83 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn84 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn85 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn86 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.GridColumn colStaticNATConfirm = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.Style.Background background87 = new DevComponents.DotNetBar.SuperGrid.Style.Background();
            DevComponents.DotNetBar.SuperGrid.Style.Background background88 = new DevComponents.DotNetBar.SuperGrid.Style.Background();
            DevComponents.DotNetBar.SuperGrid.Style.Background background89 = new DevComponents.DotNetBar.SuperGrid.Style.Background();
            DevComponents.DotNetBar.SuperGrid.Style.BorderColor borderColor67 = new DevComponents.DotNetBar.SuperGrid.Style.BorderColor();
            DevComponents.DotNetBar.SuperGrid.Style.BorderPattern borderPattern67 = new DevComponents.DotNetBar.SuperGrid.Style.BorderPattern();
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn87 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn88 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn89 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn90 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn91 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.GridColumn colVipConfirm = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.Style.Background background90 = new DevComponents.DotNetBar.SuperGrid.Style.Background();
            DevComponents.DotNetBar.SuperGrid.Style.Background background91 = new DevComponents.DotNetBar.SuperGrid.Style.Background();
            DevComponents.DotNetBar.SuperGrid.Style.Background background92 = new DevComponents.DotNetBar.SuperGrid.Style.Background();
            DevComponents.DotNetBar.SuperGrid.Style.BorderColor borderColor68 = new DevComponents.DotNetBar.SuperGrid.Style.BorderColor();
            DevComponents.DotNetBar.SuperGrid.Style.BorderPattern borderPattern68 = new DevComponents.DotNetBar.SuperGrid.Style.BorderPattern();
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumnId = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.GridColumn colName = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.GridColumn colFrom = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.GridColumn colTo = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.GridColumn colSource = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.GridColumn colDestination = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.GridColumn colService = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.GridColumn colAction = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.GridColumn colSourceNAT = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.GridColumn colPoolName = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn77 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.Style.Background background93 = new DevComponents.DotNetBar.SuperGrid.Style.Background();
            DevComponents.DotNetBar.SuperGrid.Style.Background background94 = new DevComponents.DotNetBar.SuperGrid.Style.Background();
            DevComponents.DotNetBar.SuperGrid.Style.Background background95 = new DevComponents.DotNetBar.SuperGrid.Style.Background();
            DevComponents.DotNetBar.SuperGrid.Style.BorderColor borderColor69 = new DevComponents.DotNetBar.SuperGrid.Style.BorderColor();
            DevComponents.DotNetBar.SuperGrid.Style.BorderPattern borderPattern69 = new DevComponents.DotNetBar.SuperGrid.Style.BorderPattern();
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn78 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn79 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn80 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.Style.Background background96 = new DevComponents.DotNetBar.SuperGrid.Style.Background();
            DevComponents.DotNetBar.SuperGrid.Style.Background background97 = new DevComponents.DotNetBar.SuperGrid.Style.Background();
            DevComponents.DotNetBar.SuperGrid.Style.Background background98 = new DevComponents.DotNetBar.SuperGrid.Style.Background();
            DevComponents.DotNetBar.SuperGrid.Style.BorderColor borderColor70 = new DevComponents.DotNetBar.SuperGrid.Style.BorderColor();
            DevComponents.DotNetBar.SuperGrid.Style.BorderPattern borderPattern70 = new DevComponents.DotNetBar.SuperGrid.Style.BorderPattern();
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn92 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn93 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn94 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn95 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn96 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn97 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn98 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            //
            // sgStaticNAT.PrimaryGrid
            // 
            gridColumn81.AllowEdit = false;
            gridColumn81.Name = "nIndex";
            gridColumn81.Visible = false;
            gridColumn82.AllowEdit = false;
            gridColumn82.HeaderText = "From";
            gridColumn82.Name = "strOrigIF";
            gridColumn83.AllowEdit = false;
            gridColumn83.HeaderText = "To";
            gridColumn83.Name = "strTransIF";
            gridColumn84.AllowEdit = false;
            gridColumn84.HeaderText = "AddressOrg.";
            gridColumn84.Name = "strOrigAddr";
            gridColumn85.AllowEdit = false;
            gridColumn85.HeaderText = "AddressTrans.";
            gridColumn85.Name = "strTransAddr";
            gridColumn86.AllowEdit = false;
            gridColumn86.CellStyles.Default.AllowWrap = DevComponents.DotNetBar.SuperGrid.Style.Tbool.True;
            gridColumn86.FillWeight = 150;
            gridColumn86.HeaderText = "Comment";
            gridColumn86.Name = "strComent";
            colStaticNATConfirm.EditorType = typeof(DevComponents.DotNetBar.SuperGrid.GridSwitchButtonEditControl);
            colStaticNATConfirm.FillWeight = 50;
            colStaticNATConfirm.Name = "Confirmed";
            colStaticNATConfirm.RenderType = typeof(DevComponents.DotNetBar.SuperGrid.GridSwitchButtonEditControl);
            sgStaticNAT.PrimaryGrid.Columns.Add(gridColumn81);
            sgStaticNAT.PrimaryGrid.Columns.Add(gridColumn82);
            sgStaticNAT.PrimaryGrid.Columns.Add(gridColumn83);
            sgStaticNAT.PrimaryGrid.Columns.Add(gridColumn84);
            sgStaticNAT.PrimaryGrid.Columns.Add(gridColumn85);
            sgStaticNAT.PrimaryGrid.Columns.Add(gridColumn86);
            sgStaticNAT.PrimaryGrid.Columns.Add(colStaticNATConfirm);
            sgStaticNAT.PrimaryGrid.DefaultRowHeight = 0;
            sgStaticNAT.PrimaryGrid.DefaultVisualStyles.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
            sgStaticNAT.PrimaryGrid.InitialSelection = DevComponents.DotNetBar.SuperGrid.RelativeSelection.NoSelection;
            sgStaticNAT.PrimaryGrid.MouseEditMode = DevComponents.DotNetBar.SuperGrid.MouseEditMode.SingleClick;
            sgStaticNAT.PrimaryGrid.MultiSelect = false;
            sgStaticNAT.PrimaryGrid.ShowRowGridIndex = true;
            sgStaticNAT.PrimaryGrid.UseAlternateRowStyle = true;
            sgStaticNAT.Size = new System.Drawing.Size(1018, 195);
            sgStaticNAT.TabIndex = 11;
            sgStaticNAT.CellMouseEnter += new System.EventHandler<DevComponents.DotNetBar.SuperGrid.GridCellEventArgs>(this.sgPolicy_CellMouseEnter);
            sgStaticNAT.CellMouseLeave += new System.EventHandler<DevComponents.DotNetBar.SuperGrid.GridCellEventArgs>(this.sgPolicy_CellMouseLeave);
            sgStaticNAT.RowHeaderClick += new System.EventHandler<DevComponents.DotNetBar.SuperGrid.GridRowHeaderClickEventArgs>(this.sgNATRule_RowHeaderClick);
            // 
            // tabStaticNAT
            // 
            this.tabStaticNAT.AttachedControl = this.tabControlPanel6;
            this.tabStaticNAT.Name = "tabStaticNAT";
            this.tabStaticNAT.Text = "StaticNAT";
            // 
            // tabControlPanel8
            // 
            this.tabControlPanel8.Controls.Add(this.sgDestinationNAT);
            this.tabControlPanel8.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControlPanel8.Location = new System.Drawing.Point(0, 27);
            this.tabControlPanel8.Name = "tabControlPanel8";
            this.tabControlPanel8.Padding = new System.Windows.Forms.Padding(1);
            this.tabControlPanel8.Size = new System.Drawing.Size(1020, 197);
            this.tabControlPanel8.Style.BackColor1.Color = System.Drawing.Color.FromArgb(((int)(((byte)(227)))), ((int)(((byte)(239)))), ((int)(((byte)(255)))));
            this.tabControlPanel8.Style.BackColor2.Color = System.Drawing.Color.FromArgb(((int)(((byte)(176)))), ((int)(((byte)(210)))), ((int)(((byte)(255)))));
            this.tabControlPanel8.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.tabControlPanel8.Style.BorderColor.Color = System.Drawing.Color.FromArgb(((int)(((byte)(146)))), ((int)(((byte)(165)))), ((int)(((byte)(199)))));
            this.tabControlPanel8.Style.BorderSide = ((DevComponents.DotNetBar.eBorderSide)(((DevComponents.DotNetBar.eBorderSide.Left | DevComponents.DotNetBar.eBorderSide.Right) | DevComponents.DotNetBar.eBorderSide.Bottom)));
            this.tabControlPanel8.Style.GradientAngle = 90;
            this.tabControlPanel8.TabIndex = 4;
            this.tabControlPanel8.TabItem = this.tabDestinationNAT;
            // 
            // sgDestinationNAT
            // 
            this.sgDestinationNAT.BackColor = System.Drawing.Color.White;
            background87.Color1 = System.Drawing.Color.FromArgb(((int)(((byte)(237)))), ((int)(((byte)(237)))), ((int)(((byte)(237)))));
            this.sgDestinationNAT.DefaultVisualStyles.AlternateRowCellStyles.Default.Background = background87;
            background88.Color1 = System.Drawing.Color.FromArgb(((int)(((byte)(249)))), ((int)(((byte)(249)))), ((int)(((byte)(249)))));
            this.sgDestinationNAT.DefaultVisualStyles.CellStyles.Default.Background = background88;
            this.sgDestinationNAT.DefaultVisualStyles.ColumnHeaderStyles.Default.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            background89.Color1 = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
            this.sgDestinationNAT.DefaultVisualStyles.GridPanelStyle.Background = background89;
            borderColor67.Bottom = System.Drawing.Color.FromArgb(((int)(((byte)(156)))), ((int)(((byte)(156)))), ((int)(((byte)(156)))));
            borderColor67.Left = System.Drawing.Color.FromArgb(((int)(((byte)(156)))), ((int)(((byte)(156)))), ((int)(((byte)(156)))));
            borderColor67.Right = System.Drawing.Color.FromArgb(((int)(((byte)(156)))), ((int)(((byte)(156)))), ((int)(((byte)(156)))));
            borderColor67.Top = System.Drawing.Color.FromArgb(((int)(((byte)(156)))), ((int)(((byte)(156)))), ((int)(((byte)(156)))));
            this.sgDestinationNAT.DefaultVisualStyles.GridPanelStyle.BorderColor = borderColor67;
            borderPattern67.Bottom = DevComponents.DotNetBar.SuperGrid.Style.LinePattern.Solid;
            borderPattern67.Left = DevComponents.DotNetBar.SuperGrid.Style.LinePattern.Solid;
            borderPattern67.Right = DevComponents.DotNetBar.SuperGrid.Style.LinePattern.Solid;
            borderPattern67.Top = DevComponents.DotNetBar.SuperGrid.Style.LinePattern.Solid;
            this.sgDestinationNAT.DefaultVisualStyles.GridPanelStyle.BorderPattern = borderPattern67;
            this.sgDestinationNAT.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sgDestinationNAT.FilterExprColors.SysFunction = System.Drawing.Color.DarkRed;
            this.sgDestinationNAT.ForeColor = System.Drawing.Color.Black;
            this.sgDestinationNAT.LicenseKey = "F962CEC7-CD8F-4911-A9E9-CAB39962FC1F";
            this.sgDestinationNAT.Location = new System.Drawing.Point(1, 1);
            this.sgDestinationNAT.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.sgDestinationNAT.Name = "sgDestinationNAT";
            // 
            // sgDestinationNAT.PrimaryGrid
            // 
            this.sgDestinationNAT.PrimaryGrid.Caption.RowHeight = 30;
            this.sgDestinationNAT.PrimaryGrid.Caption.Text = "";
            this.sgDestinationNAT.PrimaryGrid.Caption.Visible = false;
            this.sgDestinationNAT.PrimaryGrid.ColumnAutoSizeMode = DevComponents.DotNetBar.SuperGrid.ColumnAutoSizeMode.Fill;
            this.sgDestinationNAT.PrimaryGrid.ColumnHeaderClickBehavior = DevComponents.DotNetBar.SuperGrid.ColumnHeaderClickBehavior.NoSelect;
            gridColumn87.AllowEdit = false;
            gridColumn87.Name = "nIndex";
            gridColumn87.Visible = false;
            gridColumn88.AllowEdit = false;
            gridColumn88.HeaderText = "From";
            gridColumn88.Name = "strOrigIF";
            gridColumn89.AllowEdit = false;
            gridColumn89.HeaderText = "To";
            gridColumn89.Name = "strTransIF";
            gridColumn90.AllowEdit = false;
            gridColumn90.HeaderText = "VIP";
            gridColumn90.Name = "strVIPName";
            gridColumn91.AllowEdit = false;
            gridColumn91.CellStyles.Default.AllowWrap = DevComponents.DotNetBar.SuperGrid.Style.Tbool.True;
            gridColumn91.FillWeight = 150;
            gridColumn91.HeaderText = "Comment";
            gridColumn91.Name = "strComent";
            colVipConfirm.EditorType = typeof(DevComponents.DotNetBar.SuperGrid.GridSwitchButtonEditControl);
            colVipConfirm.FillWeight = 50;
            colVipConfirm.Name = "Confirmed";
            colVipConfirm.RenderType = typeof(DevComponents.DotNetBar.SuperGrid.GridSwitchButtonEditControl);
            this.sgDestinationNAT.PrimaryGrid.Columns.Add(gridColumn87);
            this.sgDestinationNAT.PrimaryGrid.Columns.Add(gridColumn88);
            this.sgDestinationNAT.PrimaryGrid.Columns.Add(gridColumn89);
            this.sgDestinationNAT.PrimaryGrid.Columns.Add(gridColumn90);
            this.sgDestinationNAT.PrimaryGrid.Columns.Add(gridColumn91);
            this.sgDestinationNAT.PrimaryGrid.Columns.Add(colVipConfirm);
            this.sgDestinationNAT.PrimaryGrid.DefaultRowHeight = 0;
            this.sgDestinationNAT.PrimaryGrid.DefaultVisualStyles.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
            this.sgDestinationNAT.PrimaryGrid.InitialSelection = DevComponents.DotNetBar.SuperGrid.RelativeSelection.NoSelection;
            this.sgDestinationNAT.PrimaryGrid.MouseEditMode = DevComponents.DotNetBar.SuperGrid.MouseEditMode.SingleClick;
            this.sgDestinationNAT.PrimaryGrid.MultiSelect = false;
            this.sgDestinationNAT.PrimaryGrid.ShowRowGridIndex = true;
            this.sgDestinationNAT.PrimaryGrid.UseAlternateRowStyle = true;
            this.sgDestinationNAT.Size = new System.Drawing.Size(1018, 195);
            this.sgDestinationNAT.TabIndex = 12;
            this.sgDestinationNAT.CellMouseEnter += new System.EventHandler<DevComponents.DotNetBar.SuperGrid.GridCellEventArgs>(this.sgPolicy_CellMouseEnter);
            this.sgDestinationNAT.CellMouseLeave += new System.EventHandler<DevComponents.DotNetBar.SuperGrid.GridCellEventArgs>(this.sgPolicy_CellMouseLeave);
            this.sgDestinationNAT.RowHeaderClick += new System.EventHandler<DevComponents.DotNetBar.SuperGrid.GridRowHeaderClickEventArgs>(this.sgNATRule_RowHeaderClick);
            // 
            // tabDestinationNAT
            // 
            this.tabDestinationNAT.AttachedControl = this.tabControlPanel8;
            this.tabDestinationNAT.Name = "tabDestinationNAT";
            this.tabDestinationNAT.Text = "DestinationNAT";
            // 
            // sgNATPolicy
            // 
            this.sgNATPolicy.BackColor = System.Drawing.Color.White;
            this.sgNATPolicy.ContextMenuStrip = this.contextMenuStrip1;
            background90.Color1 = System.Drawing.Color.FromArgb(((int)(((byte)(237)))), ((int)(((byte)(237)))), ((int)(((byte)(237)))));
            this.sgNATPolicy.DefaultVisualStyles.AlternateRowCellStyles.Default.Background = background90;
            background91.Color1 = System.Drawing.Color.FromArgb(((int)(((byte)(249)))), ((int)(((byte)(249)))), ((int)(((byte)(249)))));
            this.sgNATPolicy.DefaultVisualStyles.CellStyles.Default.Background = background91;
            this.sgNATPolicy.DefaultVisualStyles.ColumnHeaderStyles.Default.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            background92.Color1 = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
            this.sgNATPolicy.DefaultVisualStyles.GridPanelStyle.Background = background92;
            borderColor68.Bottom = System.Drawing.Color.FromArgb(((int)(((byte)(156)))), ((int)(((byte)(156)))), ((int)(((byte)(156)))));
            borderColor68.Left = System.Drawing.Color.FromArgb(((int)(((byte)(156)))), ((int)(((byte)(156)))), ((int)(((byte)(156)))));
            borderColor68.Right = System.Drawing.Color.FromArgb(((int)(((byte)(156)))), ((int)(((byte)(156)))), ((int)(((byte)(156)))));
            borderColor68.Top = System.Drawing.Color.FromArgb(((int)(((byte)(156)))), ((int)(((byte)(156)))), ((int)(((byte)(156)))));
            this.sgNATPolicy.DefaultVisualStyles.GridPanelStyle.BorderColor = borderColor68;
            borderPattern68.Bottom = DevComponents.DotNetBar.SuperGrid.Style.LinePattern.Solid;
            borderPattern68.Left = DevComponents.DotNetBar.SuperGrid.Style.LinePattern.Solid;
            borderPattern68.Right = DevComponents.DotNetBar.SuperGrid.Style.LinePattern.Solid;
            borderPattern68.Top = DevComponents.DotNetBar.SuperGrid.Style.LinePattern.Solid;
            this.sgNATPolicy.DefaultVisualStyles.GridPanelStyle.BorderPattern = borderPattern68;
            this.sgNATPolicy.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sgNATPolicy.FilterExprColors.SysFunction = System.Drawing.Color.DarkRed;
            this.sgNATPolicy.FilterUseExtendedCustomDialog = true;
            this.sgNATPolicy.ForeColor = System.Drawing.Color.Black;
            this.sgNATPolicy.LicenseKey = "F962CEC7-CD8F-4911-A9E9-CAB39962FC1F";
            this.sgNATPolicy.Location = new System.Drawing.Point(0, 0);
            this.sgNATPolicy.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.sgNATPolicy.Name = "sgNATPolicy";
            // 
            // sgNATPolicy.PrimaryGrid
            // 
            this.sgNATPolicy.PrimaryGrid.AllowEdit = false;
            this.sgNATPolicy.PrimaryGrid.AllowRowDelete = true;
            this.sgNATPolicy.PrimaryGrid.Caption.RowHeight = 30;
            this.sgNATPolicy.PrimaryGrid.Caption.Text = "<b> Policy</b>";
            this.sgNATPolicy.PrimaryGrid.ColumnAutoSizeMode = DevComponents.DotNetBar.SuperGrid.ColumnAutoSizeMode.Fill;
            this.sgNATPolicy.PrimaryGrid.ColumnHeaderClickBehavior = DevComponents.DotNetBar.SuperGrid.ColumnHeaderClickBehavior.NoSelect;
            gridColumnId.FillWeight = 60;
            gridColumnId.Name = "nIndex";
            gridColumnId.Visible = false;
            colName.DefaultNewRowCellValue = "";
            colName.EnableFiltering = DevComponents.DotNetBar.SuperGrid.Style.Tbool.False;
            colName.FillWeight = 60;
            colName.HeaderText = "Name";
            colName.Name = "strName";
            colFrom.EditorType = typeof(DevComponents.DotNetBar.SuperGrid.GridComboBoxExEditControl);
            colFrom.FilterAutoScan = true;
            colFrom.HeaderText = "From";
            colFrom.Name = "strSrcIntf";
            colTo.FilterAutoScan = true;
            colTo.HeaderText = "To";
            colTo.Name = "strDstIntf";
            colTo.NullString = "";
            colSource.FillWeight = 150;
            colSource.HeaderText = "Source";
            colSource.Name = "listSrcAddr";
            colDestination.FillWeight = 150;
            colDestination.HeaderText = "Destination";
            colDestination.Name = "listDstAddr";
            colService.HeaderText = "Service";
            colService.Name = "listService";
            colAction.FillWeight = 80;
            colAction.FilterAutoScan = true;
            colAction.HeaderText = "Action";
            colAction.Name = "strAction";
            colSourceNAT.EditorType = typeof(DevComponents.DotNetBar.SuperGrid.GridCheckBoxXEditControl);
            colSourceNAT.FillWeight = 60;
            colSourceNAT.HeaderText = "SrcNAT";
            colSourceNAT.Name = "SourceNATEnable";
            colPoolName.HeaderText = "IPPool";
            colPoolName.Name = "listPoolName";
            gridColumn77.Name = "gLocation";
            gridColumn77.Visible = false;
            this.sgNATPolicy.PrimaryGrid.Columns.Add(gridColumnId);
            this.sgNATPolicy.PrimaryGrid.Columns.Add(colName);
            this.sgNATPolicy.PrimaryGrid.Columns.Add(colFrom);
            this.sgNATPolicy.PrimaryGrid.Columns.Add(colTo);
            this.sgNATPolicy.PrimaryGrid.Columns.Add(colSource);
            this.sgNATPolicy.PrimaryGrid.Columns.Add(colDestination);
            this.sgNATPolicy.PrimaryGrid.Columns.Add(colService);
            this.sgNATPolicy.PrimaryGrid.Columns.Add(colAction);
            this.sgNATPolicy.PrimaryGrid.Columns.Add(colSourceNAT);
            this.sgNATPolicy.PrimaryGrid.Columns.Add(colPoolName);
            this.sgNATPolicy.PrimaryGrid.Columns.Add(gridColumn77);
            this.sgNATPolicy.PrimaryGrid.DefaultVisualStyles.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
            this.sgNATPolicy.PrimaryGrid.EnableColumnFiltering = true;
            this.sgNATPolicy.PrimaryGrid.EnableFiltering = true;
            this.sgNATPolicy.PrimaryGrid.EnableRowFiltering = true;
            this.sgNATPolicy.PrimaryGrid.InitialSelection = DevComponents.DotNetBar.SuperGrid.RelativeSelection.NoSelection;
            this.sgNATPolicy.PrimaryGrid.MouseEditMode = DevComponents.DotNetBar.SuperGrid.MouseEditMode.None;
            this.sgNATPolicy.PrimaryGrid.MultiSelect = false;
            this.sgNATPolicy.PrimaryGrid.NullString = "<<null>>";
            this.sgNATPolicy.PrimaryGrid.RowDragBehavior = DevComponents.DotNetBar.SuperGrid.RowDragBehavior.ConditionalRow;
            this.sgNATPolicy.PrimaryGrid.ShowRowGridIndex = true;
            this.sgNATPolicy.PrimaryGrid.UseAlternateRowStyle = true;
            this.sgNATPolicy.Size = new System.Drawing.Size(1020, 318);
            this.sgNATPolicy.TabIndex = 16;
            this.sgNATPolicy.CellDoubleClick += new System.EventHandler<DevComponents.DotNetBar.SuperGrid.GridCellDoubleClickEventArgs>(this.sgPolicy_CellDoubleClick);
            this.sgNATPolicy.CellMouseEnter += new System.EventHandler<DevComponents.DotNetBar.SuperGrid.GridCellEventArgs>(this.sgPolicy_CellMouseEnter);
            this.sgNATPolicy.CellMouseLeave += new System.EventHandler<DevComponents.DotNetBar.SuperGrid.GridCellEventArgs>(this.sgPolicy_CellMouseLeave);
            this.sgNATPolicy.FilterPopupLoaded += new System.EventHandler<DevComponents.DotNetBar.SuperGrid.GridFilterPopupLoadedEventArgs>(this.sgPolicy_FilterPopupLoaded);
            this.sgNATPolicy.RowDeleting += new System.EventHandler<DevComponents.DotNetBar.SuperGrid.GridRowDeletingEventArgs>(this.sgPolicy_RowDeleting);
            this.sgNATPolicy.RowMoved += new System.EventHandler<DevComponents.DotNetBar.SuperGrid.GridRowMovedEventArgs>(this.sgPolicy_RowMoved);
            // 
            // tabNATConversion
            // 
            this.tabNATConversion.AttachedControl = this.tabControlPanel2;
            this.tabNATConversion.Name = "tabNATConversion";
            this.tabNATConversion.Text = "NAT Merge Review";
            this.tabNATConversion.Click += new System.EventHandler(this.tabNATConversion_Click);
            // 
            // tabControlPanel3
            // 
            this.tabControlPanel3.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.VS2010;
            this.tabControlPanel3.Controls.Add(this.circularProgress1);
            this.tabControlPanel3.Controls.Add(this.sgConversionLog);
            this.tabControlPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControlPanel3.Location = new System.Drawing.Point(0, 27);
            this.tabControlPanel3.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.tabControlPanel3.Name = "tabControlPanel3";
            this.tabControlPanel3.Padding = new System.Windows.Forms.Padding(1);
            this.tabControlPanel3.Size = new System.Drawing.Size(1022, 549);
            this.tabControlPanel3.Style.BackColor1.Color = System.Drawing.Color.FromArgb(((int)(((byte)(227)))), ((int)(((byte)(239)))), ((int)(((byte)(255)))));
            this.tabControlPanel3.Style.BackColor2.Color = System.Drawing.Color.FromArgb(((int)(((byte)(176)))), ((int)(((byte)(210)))), ((int)(((byte)(255)))));
            this.tabControlPanel3.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.tabControlPanel3.Style.BorderColor.Color = System.Drawing.Color.FromArgb(((int)(((byte)(146)))), ((int)(((byte)(165)))), ((int)(((byte)(199)))));
            this.tabControlPanel3.Style.BorderSide = ((DevComponents.DotNetBar.eBorderSide)(((DevComponents.DotNetBar.eBorderSide.Left | DevComponents.DotNetBar.eBorderSide.Right) | DevComponents.DotNetBar.eBorderSide.Bottom)));
            this.tabControlPanel3.Style.GradientAngle = 90;
            this.tabControlPanel3.TabIndex = 3;
            this.tabControlPanel3.TabItem = this.tabConversionLog;
            // 
            // circularProgress1
            // 
            this.circularProgress1.BackColor = System.Drawing.Color.Transparent;
            // 
            // 
            // 
            this.circularProgress1.BackgroundStyle.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
            this.circularProgress1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.circularProgress1.Location = new System.Drawing.Point(331, 67);
            this.circularProgress1.Name = "circularProgress1";
            this.circularProgress1.ProgressColor = System.Drawing.Color.Gray;
            this.circularProgress1.ProgressText = "Please wait";
            this.circularProgress1.ProgressTextFormat = "Please wait";
            this.circularProgress1.Size = new System.Drawing.Size(132, 83);
            this.circularProgress1.Style = DevComponents.DotNetBar.eDotNetBarStyle.OfficeXP;
            this.circularProgress1.TabIndex = 17;
            // 
            // sgConversionLog
            // 
            this.sgConversionLog.BackColor = System.Drawing.Color.White;
            background93.Color1 = System.Drawing.Color.FromArgb(((int)(((byte)(237)))), ((int)(((byte)(237)))), ((int)(((byte)(237)))));
            this.sgConversionLog.DefaultVisualStyles.AlternateRowCellStyles.Default.Background = background93;
            background94.Color1 = System.Drawing.Color.FromArgb(((int)(((byte)(249)))), ((int)(((byte)(249)))), ((int)(((byte)(249)))));
            this.sgConversionLog.DefaultVisualStyles.CellStyles.Default.Background = background94;
            this.sgConversionLog.DefaultVisualStyles.ColumnHeaderStyles.Default.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            background95.Color1 = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
            this.sgConversionLog.DefaultVisualStyles.GridPanelStyle.Background = background95;
            borderColor69.Bottom = System.Drawing.Color.FromArgb(((int)(((byte)(156)))), ((int)(((byte)(156)))), ((int)(((byte)(156)))));
            borderColor69.Left = System.Drawing.Color.FromArgb(((int)(((byte)(156)))), ((int)(((byte)(156)))), ((int)(((byte)(156)))));
            borderColor69.Right = System.Drawing.Color.FromArgb(((int)(((byte)(156)))), ((int)(((byte)(156)))), ((int)(((byte)(156)))));
            borderColor69.Top = System.Drawing.Color.FromArgb(((int)(((byte)(156)))), ((int)(((byte)(156)))), ((int)(((byte)(156)))));
            this.sgConversionLog.DefaultVisualStyles.GridPanelStyle.BorderColor = borderColor69;
            borderPattern69.Bottom = DevComponents.DotNetBar.SuperGrid.Style.LinePattern.Solid;
            borderPattern69.Left = DevComponents.DotNetBar.SuperGrid.Style.LinePattern.Solid;
            borderPattern69.Right = DevComponents.DotNetBar.SuperGrid.Style.LinePattern.Solid;
            borderPattern69.Top = DevComponents.DotNetBar.SuperGrid.Style.LinePattern.Solid;
            this.sgConversionLog.DefaultVisualStyles.GridPanelStyle.BorderPattern = borderPattern69;
            this.sgConversionLog.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sgConversionLog.FilterExprColors.SysFunction = System.Drawing.Color.DarkRed;
            this.sgConversionLog.FilterUseExtendedCustomDialog = true;
            this.sgConversionLog.ForeColor = System.Drawing.Color.Black;
            this.sgConversionLog.LicenseKey = "F962CEC7-CD8F-4911-A9E9-CAB39962FC1F";
            this.sgConversionLog.Location = new System.Drawing.Point(1, 1);
            this.sgConversionLog.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.sgConversionLog.Name = "sgConversionLog";
            // 
            // sgConversionLog.PrimaryGrid
            // 
            this.sgConversionLog.PrimaryGrid.AllowEdit = false;
            this.sgConversionLog.PrimaryGrid.AllowRowHeaderResize = true;
            this.sgConversionLog.PrimaryGrid.Caption.RowHeight = 30;
            this.sgConversionLog.PrimaryGrid.Caption.Text = "";
            this.sgConversionLog.PrimaryGrid.ColumnAutoSizeMode = DevComponents.DotNetBar.SuperGrid.ColumnAutoSizeMode.Fill;
            this.sgConversionLog.PrimaryGrid.ColumnHeader.FilterImageVisibility = DevComponents.DotNetBar.SuperGrid.ImageVisibility.Visible;
            this.sgConversionLog.PrimaryGrid.ColumnHeaderClickBehavior = DevComponents.DotNetBar.SuperGrid.ColumnHeaderClickBehavior.NoSelect;
            gridColumn92.EnableFiltering = DevComponents.DotNetBar.SuperGrid.Style.Tbool.True;
            gridColumn92.FillWeight = 80;
            gridColumn92.FilterAutoScan = true;
            gridColumn92.HeaderText = "Level";
            gridColumn92.Name = "Level";
            gridColumn93.DefaultNewRowCellValue = "";
            gridColumn93.EnableFiltering = DevComponents.DotNetBar.SuperGrid.Style.Tbool.False;
            gridColumn93.FillWeight = 150;
            gridColumn93.HeaderText = "Time";
            gridColumn93.Name = "Time";
            gridColumn94.EnableFiltering = DevComponents.DotNetBar.SuperGrid.Style.Tbool.True;
            gridColumn94.FilterAutoScan = true;
            gridColumn94.HeaderText = "From";
            gridColumn94.Name = "From";
            gridColumn95.CellStyles.Default.AllowWrap = DevComponents.DotNetBar.SuperGrid.Style.Tbool.True;
            gridColumn95.FillWeight = 500;
            gridColumn95.HeaderText = "Content";
            gridColumn95.Name = "Content";
            gridColumn95.NullString = "";
            gridColumn96.HeaderText = "Comment";
            gridColumn96.Name = "Comment";
            this.sgConversionLog.PrimaryGrid.Columns.Add(gridColumn92);
            this.sgConversionLog.PrimaryGrid.Columns.Add(gridColumn93);
            this.sgConversionLog.PrimaryGrid.Columns.Add(gridColumn94);
            this.sgConversionLog.PrimaryGrid.Columns.Add(gridColumn95);
            this.sgConversionLog.PrimaryGrid.Columns.Add(gridColumn96);
            this.sgConversionLog.PrimaryGrid.DefaultRowHeight = 0;
            this.sgConversionLog.PrimaryGrid.DefaultVisualStyles.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
            this.sgConversionLog.PrimaryGrid.EnableColumnFiltering = true;
            this.sgConversionLog.PrimaryGrid.EnableFiltering = true;
            this.sgConversionLog.PrimaryGrid.EnableRowFiltering = true;
            this.sgConversionLog.PrimaryGrid.InitialSelection = DevComponents.DotNetBar.SuperGrid.RelativeSelection.NoSelection;
            this.sgConversionLog.PrimaryGrid.MultiSelect = false;
            this.sgConversionLog.PrimaryGrid.NullString = "<<null>>";
            this.sgConversionLog.PrimaryGrid.ShowRowGridIndex = true;
            this.sgConversionLog.PrimaryGrid.UseAlternateRowStyle = true;
            this.sgConversionLog.PrimaryGrid.VirtualMode = true;
            this.sgConversionLog.Size = new System.Drawing.Size(1020, 547);
            this.sgConversionLog.TabIndex = 16;
            this.sgConversionLog.LoadVirtualRow += new System.EventHandler<DevComponents.DotNetBar.SuperGrid.GridVirtualRowEventArgs>(this.sgConversionLog_LoadVirtualRow);
            // 
            // tabConversionLog
            // 
            this.tabConversionLog.AttachedControl = this.tabControlPanel3;
            this.tabConversionLog.Name = "tabConversionLog";
            this.tabConversionLog.Text = "Conversion Log";
            this.tabConversionLog.Click += new System.EventHandler(this.tabConversionLog_Click);
            // 
            // tabControlPanel5
            // 
            this.tabControlPanel5.Controls.Add(this.sgLogTest);
            this.tabControlPanel5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControlPanel5.Location = new System.Drawing.Point(0, 27);
            this.tabControlPanel5.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.tabControlPanel5.Name = "tabControlPanel5";
            this.tabControlPanel5.Padding = new System.Windows.Forms.Padding(1);
            this.tabControlPanel5.Size = new System.Drawing.Size(1022, 549);
            this.tabControlPanel5.Style.BackColor1.Color = System.Drawing.Color.FromArgb(((int)(((byte)(227)))), ((int)(((byte)(239)))), ((int)(((byte)(255)))));
            this.tabControlPanel5.Style.BackColor2.Color = System.Drawing.Color.FromArgb(((int)(((byte)(176)))), ((int)(((byte)(210)))), ((int)(((byte)(255)))));
            this.tabControlPanel5.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.tabControlPanel5.Style.BorderColor.Color = System.Drawing.Color.FromArgb(((int)(((byte)(146)))), ((int)(((byte)(165)))), ((int)(((byte)(199)))));
            this.tabControlPanel5.Style.BorderSide = ((DevComponents.DotNetBar.eBorderSide)(((DevComponents.DotNetBar.eBorderSide.Left | DevComponents.DotNetBar.eBorderSide.Right) | DevComponents.DotNetBar.eBorderSide.Bottom)));
            this.tabControlPanel5.Style.GradientAngle = 90;
            this.tabControlPanel5.TabIndex = 5;
            this.tabControlPanel5.TabItem = this.tabItem2;
            // 
            // sgLogTest
            // 
            this.sgLogTest.BackColor = System.Drawing.Color.White;
            background96.Color1 = System.Drawing.Color.FromArgb(((int)(((byte)(237)))), ((int)(((byte)(237)))), ((int)(((byte)(237)))));
            this.sgLogTest.DefaultVisualStyles.AlternateRowCellStyles.Default.Background = background96;
            background97.Color1 = System.Drawing.Color.FromArgb(((int)(((byte)(249)))), ((int)(((byte)(249)))), ((int)(((byte)(249)))));
            this.sgLogTest.DefaultVisualStyles.CellStyles.Default.Background = background97;
            this.sgLogTest.DefaultVisualStyles.ColumnHeaderStyles.Default.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            background98.Color1 = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
            this.sgLogTest.DefaultVisualStyles.GridPanelStyle.Background = background98;
            borderColor70.Bottom = System.Drawing.Color.FromArgb(((int)(((byte)(156)))), ((int)(((byte)(156)))), ((int)(((byte)(156)))));
            borderColor70.Left = System.Drawing.Color.FromArgb(((int)(((byte)(156)))), ((int)(((byte)(156)))), ((int)(((byte)(156)))));
            borderColor70.Right = System.Drawing.Color.FromArgb(((int)(((byte)(156)))), ((int)(((byte)(156)))), ((int)(((byte)(156)))));
            borderColor70.Top = System.Drawing.Color.FromArgb(((int)(((byte)(156)))), ((int)(((byte)(156)))), ((int)(((byte)(156)))));
            this.sgLogTest.DefaultVisualStyles.GridPanelStyle.BorderColor = borderColor70;
            borderPattern70.Bottom = DevComponents.DotNetBar.SuperGrid.Style.LinePattern.Solid;
            borderPattern70.Left = DevComponents.DotNetBar.SuperGrid.Style.LinePattern.Solid;
            borderPattern70.Right = DevComponents.DotNetBar.SuperGrid.Style.LinePattern.Solid;
            borderPattern70.Top = DevComponents.DotNetBar.SuperGrid.Style.LinePattern.Solid;
            this.sgLogTest.DefaultVisualStyles.GridPanelStyle.BorderPattern = borderPattern70;
            this.sgLogTest.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sgLogTest.FilterExprColors.SysFunction = System.Drawing.Color.DarkRed;
            this.sgLogTest.FilterUseExtendedCustomDialog = true;
            this.sgLogTest.ForeColor = System.Drawing.Color.Black;
            this.sgLogTest.LicenseKey = "F962CEC7-CD8F-4911-A9E9-CAB39962FC1F";
            this.sgLogTest.Location = new System.Drawing.Point(1, 1);
            this.sgLogTest.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.sgLogTest.Name = "sgLogTest";
            // 
            // sgLogTest.PrimaryGrid
            // 
            this.sgLogTest.PrimaryGrid.AllowEdit = false;
            this.sgLogTest.PrimaryGrid.AllowRowHeaderResize = true;
            this.sgLogTest.PrimaryGrid.Caption.RowHeight = 30;
            this.sgLogTest.PrimaryGrid.Caption.Text = "";
            this.sgLogTest.PrimaryGrid.ColumnAutoSizeMode = DevComponents.DotNetBar.SuperGrid.ColumnAutoSizeMode.Fill;
            this.sgLogTest.PrimaryGrid.ColumnHeader.FilterImageVisibility = DevComponents.DotNetBar.SuperGrid.ImageVisibility.Visible;
            this.sgLogTest.PrimaryGrid.ColumnHeaderClickBehavior = DevComponents.DotNetBar.SuperGrid.ColumnHeaderClickBehavior.NoSelect;
            gridColumn78.EnableFiltering = DevComponents.DotNetBar.SuperGrid.Style.Tbool.True;
            gridColumn78.FillWeight = 80;
            gridColumn78.FilterAutoScan = true;
            gridColumn78.HeaderText = "Level";
            gridColumn78.Name = "Level";
            gridColumn79.DefaultNewRowCellValue = "";
            gridColumn79.EnableFiltering = DevComponents.DotNetBar.SuperGrid.Style.Tbool.False;
            gridColumn79.FillWeight = 150;
            gridColumn79.HeaderText = "Time";
            gridColumn79.Name = "Time";
            gridColumn80.EnableFiltering = DevComponents.DotNetBar.SuperGrid.Style.Tbool.True;
            gridColumn80.FilterAutoScan = true;
            gridColumn80.HeaderText = "From";
            gridColumn80.Name = "From";
            gridColumn97.CellStyles.Default.AllowWrap = DevComponents.DotNetBar.SuperGrid.Style.Tbool.True;
            gridColumn97.FillWeight = 500;
            gridColumn97.HeaderText = "Content";
            gridColumn97.Name = "Content";
            gridColumn97.NullString = "";
            gridColumn98.HeaderText = "Comment";
            gridColumn98.Name = "Comment";
            this.sgLogTest.PrimaryGrid.Columns.Add(gridColumn78);
            this.sgLogTest.PrimaryGrid.Columns.Add(gridColumn79);
            this.sgLogTest.PrimaryGrid.Columns.Add(gridColumn80);
            this.sgLogTest.PrimaryGrid.Columns.Add(gridColumn97);
            this.sgLogTest.PrimaryGrid.Columns.Add(gridColumn98);
            this.sgLogTest.PrimaryGrid.DefaultRowHeight = 0;
            this.sgLogTest.PrimaryGrid.DefaultVisualStyles.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
            this.sgLogTest.PrimaryGrid.EnableColumnFiltering = true;
            this.sgLogTest.PrimaryGrid.EnableFiltering = true;
            this.sgLogTest.PrimaryGrid.EnableRowFiltering = true;
            this.sgLogTest.PrimaryGrid.InitialSelection = DevComponents.DotNetBar.SuperGrid.RelativeSelection.NoSelection;
            this.sgLogTest.PrimaryGrid.MultiSelect = false;
            this.sgLogTest.PrimaryGrid.NullString = "<<null>>";
            this.sgLogTest.PrimaryGrid.ShowRowGridIndex = true;
            this.sgLogTest.PrimaryGrid.UseAlternateRowStyle = true;
            this.sgLogTest.Size = new System.Drawing.Size(1020, 547);
            this.sgLogTest.TabIndex = 17;
            // 
            // tabItem2
            // 
            this.tabItem2.AttachedControl = this.tabControlPanel5;
            this.tabItem2.Name = "tabItem2";
            this.tabItem2.Text = "...";
            this.tabItem2.Visible = false;
            // 
            // buttonItem3
            // 
            this.buttonItem3.Checked = true;
            this.buttonItem3.ColorTable = DevComponents.DotNetBar.eButtonColor.Office2003;
            this.buttonItem3.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem3.Image")));
            this.buttonItem3.ImageFixedSize = new System.Drawing.Size(16, 16);
            this.buttonItem3.Name = "buttonItem3";
            this.buttonItem3.OptionGroup = "navBar";
            this.buttonItem3.SubItemsExpandWidth = 11;
            this.buttonItem3.Text = "Policy";
            // 
            // superTooltip1
            // 
            this.superTooltip1.DelayTooltipHideDuration = 1000;
            this.superTooltip1.LicenseKey = "F962CEC7-CD8F-4911-A9E9-CAB39962FC1F";
            this.superTooltip1.PositionBelowControl = false;
            this.superTooltip1.TooltipDuration = 1;
            this.superTooltip1.MarkupLinkClick += new DevComponents.DotNetBar.MarkupLinkClickEventHandler(this.superTooltip1_MarkupLinkClick);
            // 
            // buttonItem5
            // 
            this.buttonItem5.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem5.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem5.Image")));
            this.buttonItem5.Name = "buttonItem5";
            this.buttonItem5.PressedImage = ((System.Drawing.Image)(resources.GetObject("buttonItem5.PressedImage")));
            this.buttonItem5.Text = "Back";
            // 
            // TuningPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.tableLayoutPanel2);
            this.Font = new System.Drawing.Font("Arial", 9F);
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.Name = "TuningPanel";
            this.Size = new System.Drawing.Size(1022, 609);
            this.tableLayoutPanel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.bar1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barToolbar)).EndInit();
            this.navigationPane1.ResumeLayout(false);
            this.navigationPanePanel2.ResumeLayout(false);
            this.navigationPanePanel3.ResumeLayout(false);
            this.navigationPanePanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tabControl1)).EndInit();
            this.tabControl1.ResumeLayout(false);
            this.tabControlPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.navigationPane2.ResumeLayout(false);
            this.navigationPanePanel4.ResumeLayout(false);
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).EndInit();
            this.splitContainer2.ResumeLayout(false);
            this.contextMenuStrip1.ResumeLayout(false);
            this.tabControlPanel2.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.tableLayoutPanel3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tabControl2)).EndInit();
            this.tabControl2.ResumeLayout(false);
            this.tabControlPanel4.ResumeLayout(false);
            this.tabControlPanel7.ResumeLayout(false);
            this.tabControlPanel6.ResumeLayout(false);
            this.tabControlPanel8.ResumeLayout(false);
            this.tabControlPanel3.ResumeLayout(false);
            this.tabControlPanel5.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
