/*
 * Sets up three initially hidden object grids and the NAT tab pages with their grids, and connects
 * cell, row and mouse events to handlers that several grids share.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DalneTec.View;

namespace DalneTec.Controls
{
    public partial class TuningPanel : UserControl, ITuningView
    {
        #region Component Designer Generated Code

        /// <summary>
        /// Each grid gets its own style objects, so changing one grid's style does not change the
        /// others.
        /// </summary>
        private void InitializeComponentPart4()
        {
            DevComponents.DotNetBar.SuperGrid.Style.Background background92 = new DevComponents.DotNetBar.SuperGrid.Style.Background();
            DevComponents.DotNetBar.SuperGrid.Style.BorderColor borderColor92 = new DevComponents.DotNetBar.SuperGrid.Style.BorderColor();
            DevComponents.DotNetBar.SuperGrid.Style.BorderPattern borderPattern92 = new DevComponents.DotNetBar.SuperGrid.Style.BorderPattern();
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn102 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn103 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn104 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn105 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn106 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.Style.Background background93 = new DevComponents.DotNetBar.SuperGrid.Style.Background();
            DevComponents.DotNetBar.SuperGrid.Style.Background background94 = new DevComponents.DotNetBar.SuperGrid.Style.Background();
            DevComponents.DotNetBar.SuperGrid.Style.Background background95 = new DevComponents.DotNetBar.SuperGrid.Style.Background();
            DevComponents.DotNetBar.SuperGrid.Style.BorderColor borderColor93 = new DevComponents.DotNetBar.SuperGrid.Style.BorderColor();
            DevComponents.DotNetBar.SuperGrid.Style.BorderPattern borderPattern93 = new DevComponents.DotNetBar.SuperGrid.Style.BorderPattern();
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn107 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn108 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn109 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn110 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn111 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn112 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn113 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn114 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn115 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn116 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn117 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.Style.Background background96 = new DevComponents.DotNetBar.SuperGrid.Style.Background();
            DevComponents.DotNetBar.SuperGrid.Style.Background background97 = new DevComponents.DotNetBar.SuperGrid.Style.Background();
            DevComponents.DotNetBar.SuperGrid.Style.Background background98 = new DevComponents.DotNetBar.SuperGrid.Style.Background();
            DevComponents.DotNetBar.SuperGrid.Style.BorderColor borderColor94 = new DevComponents.DotNetBar.SuperGrid.Style.BorderColor();
            DevComponents.DotNetBar.SuperGrid.Style.BorderPattern borderPattern94 = new DevComponents.DotNetBar.SuperGrid.Style.BorderPattern();
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn118 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn119 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn120 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn121 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.Style.Background background99 = new DevComponents.DotNetBar.SuperGrid.Style.Background();
            DevComponents.DotNetBar.SuperGrid.Style.Background background100 = new DevComponents.DotNetBar.SuperGrid.Style.Background();
            DevComponents.DotNetBar.SuperGrid.Style.Background background101 = new DevComponents.DotNetBar.SuperGrid.Style.Background();
            DevComponents.DotNetBar.SuperGrid.Style.BorderColor borderColor95 = new DevComponents.DotNetBar.SuperGrid.Style.BorderColor();
            DevComponents.DotNetBar.SuperGrid.Style.BorderPattern borderPattern95 = new DevComponents.DotNetBar.SuperGrid.Style.BorderPattern();
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn122 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn123 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn124 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn125 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn126 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn127 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn128 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn129 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn130 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn131 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn132 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.Style.Background background102 = new DevComponents.DotNetBar.SuperGrid.Style.Background();
            DevComponents.DotNetBar.SuperGrid.Style.Background background103 = new DevComponents.DotNetBar.SuperGrid.Style.Background();
            DevComponents.DotNetBar.SuperGrid.Style.Background background104 = new DevComponents.DotNetBar.SuperGrid.Style.Background();
            DevComponents.DotNetBar.SuperGrid.Style.Background background105 = new DevComponents.DotNetBar.SuperGrid.Style.Background();
            DevComponents.DotNetBar.SuperGrid.Style.BorderColor borderColor96 = new DevComponents.DotNetBar.SuperGrid.Style.BorderColor();
            DevComponents.DotNetBar.SuperGrid.Style.BorderPattern borderPattern96 = new DevComponents.DotNetBar.SuperGrid.Style.BorderPattern();
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn133 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn134 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn135 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn136 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn137 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn138 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn139 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.Style.Background background106 = new DevComponents.DotNetBar.SuperGrid.Style.Background();
            DevComponents.DotNetBar.SuperGrid.Style.Background background107 = new DevComponents.DotNetBar.SuperGrid.Style.Background();
            DevComponents.DotNetBar.SuperGrid.Style.Background background108 = new DevComponents.DotNetBar.SuperGrid.Style.Background();
            DevComponents.DotNetBar.SuperGrid.Style.BorderColor borderColor97 = new DevComponents.DotNetBar.SuperGrid.Style.BorderColor();
            DevComponents.DotNetBar.SuperGrid.Style.BorderPattern borderPattern97 = new DevComponents.DotNetBar.SuperGrid.Style.BorderPattern();
            background92.Color1 = System.Drawing.Color.FromArgb(241, 241, 241);
            sgAddressDomain.DefaultVisualStyles.GridPanelStyle.Background = background92;
            borderColor92.Bottom = System.Drawing.Color.FromArgb(156, 156, 156);
            borderColor92.Left = System.Drawing.Color.FromArgb(156, 156, 156);
            borderColor92.Right = System.Drawing.Color.FromArgb(156, 156, 156);
            borderColor92.Top = System.Drawing.Color.FromArgb(156, 156, 156);
            sgAddressDomain.DefaultVisualStyles.GridPanelStyle.BorderColor = borderColor92;
            borderPattern92.Bottom = DevComponents.DotNetBar.SuperGrid.Style.LinePattern.None;
            borderPattern92.Left = DevComponents.DotNetBar.SuperGrid.Style.LinePattern.None;
            borderPattern92.Right = DevComponents.DotNetBar.SuperGrid.Style.LinePattern.None;
            borderPattern92.Top = DevComponents.DotNetBar.SuperGrid.Style.LinePattern.None;
            sgAddressDomain.DefaultVisualStyles.GridPanelStyle.BorderPattern = borderPattern92;
            sgAddressDomain.FilterExprColors.SysFunction = System.Drawing.Color.DarkRed;
            sgAddressDomain.ForeColor = System.Drawing.Color.Black;
            sgAddressDomain.LicenseKey = "YOUR-SUPERGRID-LICENSE-KEY";
            sgAddressDomain.Location = new System.Drawing.Point(115, 65);
            sgAddressDomain.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            sgAddressDomain.Name = "sgAddressDomain";
            sgAddressDomain.PrimaryGrid.AllowRowDelete = true;
            sgAddressDomain.PrimaryGrid.AllowRowHeaderResize = true;
            sgAddressDomain.PrimaryGrid.Caption.RowHeight = 25;
            sgAddressDomain.PrimaryGrid.Caption.Text = "<b> Address Domain</b>";
            sgAddressDomain.PrimaryGrid.ColumnAutoSizeMode = DevComponents.DotNetBar.SuperGrid.ColumnAutoSizeMode.Fill;
            sgAddressDomain.PrimaryGrid.ColumnHeader.FilterImageVisibility = DevComponents.DotNetBar.SuperGrid.ImageVisibility.Always;
            gridColumn102.ColumnSortMode = DevComponents.DotNetBar.SuperGrid.ColumnSortMode.Multiple;
            gridColumn102.DefaultNewRowCellValue = "Click to Enter a New Entry";
            gridColumn102.HeaderText = "Name";
            gridColumn102.Name = "Name";
            gridColumn103.ColumnSortMode = DevComponents.DotNetBar.SuperGrid.ColumnSortMode.Multiple;
            gridColumn103.DefaultNewRowCellValue = "";
            gridColumn103.HeaderText = "Domain";
            gridColumn103.Name = "Domain";
            gridColumn104.ColumnSortMode = DevComponents.DotNetBar.SuperGrid.ColumnSortMode.Multiple;
            gridColumn104.EditorType = typeof(DevComponents.DotNetBar.SuperGrid.GridComboBoxExEditControl);
            gridColumn104.HeaderText = "Interface";
            gridColumn104.Name = "Intf";
            gridColumn104.Visible = false;
            gridColumn105.AllowEdit = false;
            gridColumn105.ColumnSortMode = DevComponents.DotNetBar.SuperGrid.ColumnSortMode.Multiple;
            gridColumn105.DefaultNewRowCellValue = "0";
            gridColumn105.EnableFiltering = DevComponents.DotNetBar.SuperGrid.Style.Tbool.True;
            gridColumn105.FilterAutoScan = true;
            gridColumn105.HeaderText = "PolicyRef.";
            gridColumn105.Name = "PolicyReference";
            gridColumn105.NullString = "";
            gridColumn105.RenderType = typeof(DevComponents.DotNetBar.SuperGrid.GridLabelXEditControl);
            gridColumn106.DefaultNewRowCellValue = "1";
            gridColumn106.Name = "objectScope";
            gridColumn106.NullString = "";
            gridColumn106.Visible = false;
            sgAddressDomain.PrimaryGrid.Columns.Add(gridColumn102);
            sgAddressDomain.PrimaryGrid.Columns.Add(gridColumn103);
            sgAddressDomain.PrimaryGrid.Columns.Add(gridColumn104);
            sgAddressDomain.PrimaryGrid.Columns.Add(gridColumn105);
            sgAddressDomain.PrimaryGrid.Columns.Add(gridColumn106);
            sgAddressDomain.PrimaryGrid.DefaultVisualStyles.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleLeft;
            sgAddressDomain.PrimaryGrid.EnableFiltering = true;
            sgAddressDomain.PrimaryGrid.EnableRowFiltering = true;
            sgAddressDomain.PrimaryGrid.InitialSelection = DevComponents.DotNetBar.SuperGrid.RelativeSelection.ActiveCell;
            sgAddressDomain.PrimaryGrid.MouseEditMode = DevComponents.DotNetBar.SuperGrid.MouseEditMode.SingleClick;
            sgAddressDomain.PrimaryGrid.MultiSelect = false;
            sgAddressDomain.PrimaryGrid.ShowInsertRow = true;
            sgAddressDomain.PrimaryGrid.ShowRowGridIndex = true;
            sgAddressDomain.PrimaryGrid.UseAlternateRowStyle = true;
            sgAddressDomain.Size = new System.Drawing.Size(659, 181);
            sgAddressDomain.TabIndex = 13;
            sgAddressDomain.Visible = false;
            sgAddressDomain.CellClick += new System.EventHandler<DevComponents.DotNetBar.SuperGrid.GridCellClickEventArgs>(this.FWObjectSuperGrid_CellClick);
            sgAddressDomain.CellValueChanged += new System.EventHandler<DevComponents.DotNetBar.SuperGrid.GridCellValueChangedEventArgs>(this.SuperGrid_CellValueChanged);
            sgAddressDomain.RowAdded += new System.EventHandler<DevComponents.DotNetBar.SuperGrid.GridRowAddedEventArgs>(this.sgAddressDomain_RowAdded);
            sgAddressDomain.RowDeleting += new System.EventHandler<DevComponents.DotNetBar.SuperGrid.GridRowDeletingEventArgs>(this.SuperGrid_RowDeleting);
            // 
            // sgInterface
            // 
            this.sgInterface.BackColor = System.Drawing.Color.White;
            background93.Color1 = System.Drawing.Color.FromArgb(237, 237, 237);
            this.sgInterface.DefaultVisualStyles.AlternateRowCellStyles.Default.Background = background93;
            background94.Color1 = System.Drawing.Color.FromArgb(249, 249, 249);
            this.sgInterface.DefaultVisualStyles.CellStyles.Default.Background = background94;
            this.sgInterface.DefaultVisualStyles.ColumnHeaderStyles.Default.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            background95.Color1 = System.Drawing.Color.FromArgb(241, 241, 241);
            this.sgInterface.DefaultVisualStyles.GridPanelStyle.Background = background95;
            borderColor93.Bottom = System.Drawing.Color.FromArgb(156, 156, 156);
            borderColor93.Left = System.Drawing.Color.FromArgb(156, 156, 156);
            borderColor93.Right = System.Drawing.Color.FromArgb(156, 156, 156);
            borderColor93.Top = System.Drawing.Color.FromArgb(156, 156, 156);
            this.sgInterface.DefaultVisualStyles.GridPanelStyle.BorderColor = borderColor93;
            borderPattern93.Bottom = DevComponents.DotNetBar.SuperGrid.Style.LinePattern.None;
            borderPattern93.Left = DevComponents.DotNetBar.SuperGrid.Style.LinePattern.None;
            borderPattern93.Right = DevComponents.DotNetBar.SuperGrid.Style.LinePattern.None;
            borderPattern93.Top = DevComponents.DotNetBar.SuperGrid.Style.LinePattern.None;
            this.sgInterface.DefaultVisualStyles.GridPanelStyle.BorderPattern = borderPattern93;
            this.sgInterface.FilterExprColors.SysFunction = System.Drawing.Color.DarkRed;
            this.sgInterface.ForeColor = System.Drawing.Color.Black;
            this.sgInterface.LicenseKey = "YOUR-SUPERGRID-LICENSE-KEY";
            this.sgInterface.Location = new System.Drawing.Point(63, 27);
            this.sgInterface.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.sgInterface.Name = "sgInterface";
            this.sgInterface.PrimaryGrid.AllowRowDelete = true;
            this.sgInterface.PrimaryGrid.AllowRowHeaderResize = true;
            this.sgInterface.PrimaryGrid.Caption.RowHeight = 25;
            this.sgInterface.PrimaryGrid.Caption.Text = "<b> Interface</b>";
            this.sgInterface.PrimaryGrid.ColumnAutoSizeMode = DevComponents.DotNetBar.SuperGrid.ColumnAutoSizeMode.Fill;
            this.sgInterface.PrimaryGrid.ColumnHeader.FilterImageVisibility = DevComponents.DotNetBar.SuperGrid.ImageVisibility.Always;
            this.sgInterface.PrimaryGrid.ColumnHeaderClickBehavior = DevComponents.DotNetBar.SuperGrid.ColumnHeaderClickBehavior.None;
            gridColumn107.FillWeight = 50;
            gridColumn107.Name = "nIndex";
            gridColumn107.Visible = false;
            gridColumn108.DefaultNewRowCellValue = "Click to Enter a New Entry";
            gridColumn108.HeaderText = "Name";
            gridColumn108.Name = "MappedName";
            gridColumn109.DefaultNewRowCellValue = "";
            gridColumn109.HeaderText = "OrigName";
            gridColumn109.Name = "OrigName";
            gridColumn110.EditorType = typeof(DevComponents.DotNetBar.SuperGrid.GridIpAddressInputEditControl);
            gridColumn110.HeaderText = "IP";
            gridColumn110.Name = "IP";
            gridColumn111.EditorType = typeof(DevComponents.DotNetBar.SuperGrid.GridIpAddressInputEditControl);
            gridColumn111.HeaderText = "Mask";
            gridColumn111.Name = "Mask";
            gridColumn112.EditorType = typeof(DevComponents.DotNetBar.SuperGrid.GridComboBoxExEditControl);
            gridColumn112.FillWeight = 60;
            gridColumn112.HeaderText = "Status";
            gridColumn112.Name = "Status";
            gridColumn113.EditorType = typeof(DevComponents.DotNetBar.SuperGrid.GridComboBoxExEditControl);
            gridColumn113.HeaderText = "Type";
            gridColumn113.Name = "IType";
            gridColumn114.EditorType = typeof(DevComponents.DotNetBar.SuperGrid.GridIntegerInputEditControl);
            gridColumn114.FillWeight = 60;
            gridColumn114.HeaderText = "VlanID";
            gridColumn114.Name = "VlanID";
            gridColumn114.NullString = "N/A";
            gridColumn115.EditorType = typeof(DevComponents.DotNetBar.SuperGrid.GridComboBoxExEditControl);
            gridColumn115.HeaderText = "VlanInterface";
            gridColumn115.Name = "VlanIntf";
            gridColumn116.AllowEdit = false;
            gridColumn116.EnableFiltering = DevComponents.DotNetBar.SuperGrid.Style.Tbool.True;
            gridColumn116.FillWeight = 50;
            gridColumn116.FilterAutoScan = true;
            gridColumn116.HeaderText = "PolicyRef.";
            gridColumn116.Name = "PolicyReference";
            gridColumn117.DefaultNewRowCellValue = "1";
            gridColumn117.Name = "objectScope";
            gridColumn117.Visible = false;
            this.sgInterface.PrimaryGrid.Columns.Add(gridColumn107);
            this.sgInterface.PrimaryGrid.Columns.Add(gridColumn108);
            this.sgInterface.PrimaryGrid.Columns.Add(gridColumn109);
            this.sgInterface.PrimaryGrid.Columns.Add(gridColumn110);
            this.sgInterface.PrimaryGrid.Columns.Add(gridColumn111);
            this.sgInterface.PrimaryGrid.Columns.Add(gridColumn112);
            this.sgInterface.PrimaryGrid.Columns.Add(gridColumn113);
            this.sgInterface.PrimaryGrid.Columns.Add(gridColumn114);
            this.sgInterface.PrimaryGrid.Columns.Add(gridColumn115);
            this.sgInterface.PrimaryGrid.Columns.Add(gridColumn116);
            this.sgInterface.PrimaryGrid.Columns.Add(gridColumn117);
            this.sgInterface.PrimaryGrid.DefaultVisualStyles.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleLeft;
            this.sgInterface.PrimaryGrid.EnableFiltering = true;
            this.sgInterface.PrimaryGrid.EnableRowFiltering = true;
            this.sgInterface.PrimaryGrid.InitialSelection = DevComponents.DotNetBar.SuperGrid.RelativeSelection.ActiveCell;
            this.sgInterface.PrimaryGrid.MouseEditMode = DevComponents.DotNetBar.SuperGrid.MouseEditMode.SingleClick;
            this.sgInterface.PrimaryGrid.MultiSelect = false;
            this.sgInterface.PrimaryGrid.ShowInsertRow = true;
            this.sgInterface.PrimaryGrid.ShowRowGridIndex = true;
            this.sgInterface.PrimaryGrid.UseAlternateRowStyle = true;
            this.sgInterface.Size = new System.Drawing.Size(659, 181);
            this.sgInterface.TabIndex = 9;
            this.sgInterface.Visible = false;
            this.sgInterface.CellClick += new System.EventHandler<DevComponents.DotNetBar.SuperGrid.GridCellClickEventArgs>(this.FWObjectSuperGrid_CellClick);
            this.sgInterface.CellValueChanged += new System.EventHandler<DevComponents.DotNetBar.SuperGrid.GridCellValueChangedEventArgs>(this.SuperGrid_CellValueChanged);
            this.sgInterface.RowAdded += new System.EventHandler<DevComponents.DotNetBar.SuperGrid.GridRowAddedEventArgs>(this.sgInterface_RowAdded);
            this.sgInterface.RowDeleting += new System.EventHandler<DevComponents.DotNetBar.SuperGrid.GridRowDeletingEventArgs>(this.SuperGrid_RowDeleting);
            // 
            // sgAddressGroup
            // 
            this.sgAddressGroup.BackColor = System.Drawing.Color.White;
            background96.Color1 = System.Drawing.Color.FromArgb(237, 237, 237);
            this.sgAddressGroup.DefaultVisualStyles.AlternateRowCellStyles.Default.Background = background96;
            background97.Color1 = System.Drawing.Color.FromArgb(249, 249, 249);
            this.sgAddressGroup.DefaultVisualStyles.CellStyles.Default.Background = background97;
            this.sgAddressGroup.DefaultVisualStyles.ColumnHeaderStyles.Default.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            background98.Color1 = System.Drawing.Color.FromArgb(241, 241, 241);
            this.sgAddressGroup.DefaultVisualStyles.GridPanelStyle.Background = background98;
            borderColor94.Bottom = System.Drawing.Color.FromArgb(156, 156, 156);
            borderColor94.Left = System.Drawing.Color.FromArgb(156, 156, 156);
            borderColor94.Right = System.Drawing.Color.FromArgb(156, 156, 156);
            borderColor94.Top = System.Drawing.Color.FromArgb(156, 156, 156);
            this.sgAddressGroup.DefaultVisualStyles.GridPanelStyle.BorderColor = borderColor94;
            borderPattern94.Bottom = DevComponents.DotNetBar.SuperGrid.Style.LinePattern.None;
            borderPattern94.Left = DevComponents.DotNetBar.SuperGrid.Style.LinePattern.None;
            borderPattern94.Right = DevComponents.DotNetBar.SuperGrid.Style.LinePattern.None;
            borderPattern94.Top = DevComponents.DotNetBar.SuperGrid.Style.LinePattern.None;
            this.sgAddressGroup.DefaultVisualStyles.GridPanelStyle.BorderPattern = borderPattern94;
            this.sgAddressGroup.FilterExprColors.SysFunction = System.Drawing.Color.DarkRed;
            this.sgAddressGroup.ForeColor = System.Drawing.Color.Black;
            this.sgAddressGroup.LicenseKey = "YOUR-SUPERGRID-LICENSE-KEY";
            this.sgAddressGroup.Location = new System.Drawing.Point(123, 73);
            this.sgAddressGroup.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.sgAddressGroup.Name = "sgAddressGroup";
            this.sgAddressGroup.PrimaryGrid.AllowRowDelete = true;
            this.sgAddressGroup.PrimaryGrid.AllowRowHeaderResize = true;
            this.sgAddressGroup.PrimaryGrid.Caption.RowHeight = 25;
            this.sgAddressGroup.PrimaryGrid.Caption.Text = "<b> Address Group</b>";
            this.sgAddressGroup.PrimaryGrid.ColumnAutoSizeMode = DevComponents.DotNetBar.SuperGrid.ColumnAutoSizeMode.Fill;
            this.sgAddressGroup.PrimaryGrid.ColumnHeader.FilterImageVisibility = DevComponents.DotNetBar.SuperGrid.ImageVisibility.Always;
            gridColumn118.ColumnSortMode = DevComponents.DotNetBar.SuperGrid.ColumnSortMode.Multiple;
            gridColumn118.DefaultNewRowCellValue = "Click to Enter a New Entry";
            gridColumn118.HeaderText = "Name";
            gridColumn118.Name = "Name";
            gridColumn119.AllowEdit = false;
            gridColumn119.ColumnSortMode = DevComponents.DotNetBar.SuperGrid.ColumnSortMode.Multiple;
            gridColumn119.DefaultNewRowCellValue = "";
            gridColumn119.EditorType = typeof(DevComponents.DotNetBar.SuperGrid.GridComboTreeEditControl);
            gridColumn119.FillWeight = 300;
            gridColumn119.HeaderText = "MemberList";
            gridColumn119.Name = "MemberList";
            gridColumn119.RenderType = typeof(DevComponents.DotNetBar.SuperGrid.GridTextBoxXEditControl);
            gridColumn120.AllowEdit = false;
            gridColumn120.ColumnSortMode = DevComponents.DotNetBar.SuperGrid.ColumnSortMode.Multiple;
            gridColumn120.DefaultNewRowCellValue = "0";
            gridColumn120.EnableFiltering = DevComponents.DotNetBar.SuperGrid.Style.Tbool.True;
            gridColumn120.FilterAutoScan = true;
            gridColumn120.HeaderText = "PolicyRef.";
            gridColumn120.Name = "PolicyReference";
            gridColumn120.NullString = "";
            gridColumn120.RenderType = typeof(DevComponents.DotNetBar.SuperGrid.GridLabelXEditControl);
            gridColumn121.DefaultNewRowCellValue = "1";
            gridColumn121.Name = "objectScope";
            gridColumn121.Visible = false;
            this.sgAddressGroup.PrimaryGrid.Columns.Add(gridColumn118);
            this.sgAddressGroup.PrimaryGrid.Columns.Add(gridColumn119);
            this.sgAddressGroup.PrimaryGrid.Columns.Add(gridColumn120);
            this.sgAddressGroup.PrimaryGrid.Columns.Add(gridColumn121);
            this.sgAddressGroup.PrimaryGrid.DefaultVisualStyles.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleLeft;
            this.sgAddressGroup.PrimaryGrid.EnableFiltering = true;
            this.sgAddressGroup.PrimaryGrid.EnableRowFiltering = true;
            this.sgAddressGroup.PrimaryGrid.InitialSelection = DevComponents.DotNetBar.SuperGrid.RelativeSelection.ActiveCell;
            this.sgAddressGroup.PrimaryGrid.MouseEditMode = DevComponents.DotNetBar.SuperGrid.MouseEditMode.SingleClick;
            this.sgAddressGroup.PrimaryGrid.MultiSelect = false;
            this.sgAddressGroup.PrimaryGrid.ShowInsertRow = true;
            this.sgAddressGroup.PrimaryGrid.ShowRowGridIndex = true;
            this.sgAddressGroup.PrimaryGrid.UseAlternateRowStyle = true;
            this.sgAddressGroup.Size = new System.Drawing.Size(659, 181);
            this.sgAddressGroup.TabIndex = 14;
            this.sgAddressGroup.Visible = false;
            this.sgAddressGroup.CellClick += new System.EventHandler<DevComponents.DotNetBar.SuperGrid.GridCellClickEventArgs>(this.FWObjectSuperGrid_CellClick);
            this.sgAddressGroup.CellValueChanged += new System.EventHandler<DevComponents.DotNetBar.SuperGrid.GridCellValueChangedEventArgs>(this.SuperGrid_CellValueChanged);
            this.sgAddressGroup.RowAdded += new System.EventHandler<DevComponents.DotNetBar.SuperGrid.GridRowAddedEventArgs>(this.sgAddressGroup_RowAdded);
            this.sgAddressGroup.RowDeleting += new System.EventHandler<DevComponents.DotNetBar.SuperGrid.GridRowDeletingEventArgs>(this.SuperGrid_RowDeleting);
            // 
            // tabPolicy
            // 
            this.tabPolicy.AttachedControl = this.tabControlPanel1;
            this.tabPolicy.Name = "tabPolicy";
            this.tabPolicy.Text = "Policy Tuning";
            this.tabPolicy.Click += new System.EventHandler(this.tabPolicy_Click);
            // 
            // tabControlPanel2
            // 
            this.tabControlPanel2.Controls.Add(this.splitContainer1);
            this.tabControlPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControlPanel2.Location = new System.Drawing.Point(0, 27);
            this.tabControlPanel2.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.tabControlPanel2.Name = "tabControlPanel2";
            this.tabControlPanel2.Padding = new System.Windows.Forms.Padding(1);
            this.tabControlPanel2.Size = new System.Drawing.Size(1022, 549);
            this.tabControlPanel2.Style.BackColor1.Color = System.Drawing.Color.FromArgb(227, 239, 255);
            this.tabControlPanel2.Style.BackColor2.Color = System.Drawing.Color.FromArgb(176, 210, 255);
            this.tabControlPanel2.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.tabControlPanel2.Style.BorderColor.Color = System.Drawing.Color.FromArgb(146, 165, 199);
            this.tabControlPanel2.Style.BorderSide = ((DevComponents.DotNetBar.eBorderSide)(((DevComponents.DotNetBar.eBorderSide.Left | DevComponents.DotNetBar.eBorderSide.Right)
            | DevComponents.DotNetBar.eBorderSide.Bottom)));
            this.tabControlPanel2.Style.GradientAngle = 90;
            this.tabControlPanel2.TabIndex = 2;
            this.tabControlPanel2.TabItem = this.tabNATConversion;
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(1, 1);
            this.splitContainer1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.tableLayoutPanel3);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.sgNATPolicy);
            this.splitContainer1.Size = new System.Drawing.Size(1020, 547);
            this.splitContainer1.SplitterDistance = 224;
            this.splitContainer1.SplitterWidth = 5;
            this.splitContainer1.TabIndex = 0;
            // 
            // tableLayoutPanel3
            // 
            this.tableLayoutPanel3.ColumnCount = 2;
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 140F));
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel3.Controls.Add(this.tabControl2, 0, 0);
            this.tableLayoutPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel3.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            this.tableLayoutPanel3.RowCount = 1;
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 224F));
            this.tableLayoutPanel3.Size = new System.Drawing.Size(1020, 224);
            this.tableLayoutPanel3.TabIndex = 2;
            // 
            // tabControl2
            // 
            this.tabControl2.BackColor = System.Drawing.Color.FromArgb(241, 241, 241);
            this.tabControl2.CanReorderTabs = true;
            this.tableLayoutPanel3.SetColumnSpan(this.tabControl2, 2);
            this.tabControl2.Controls.Add(this.tabControlPanel4);
            this.tabControl2.Controls.Add(this.tabControlPanel7);
            this.tabControl2.Controls.Add(this.tabControlPanel6);
            this.tabControl2.Controls.Add(this.tabControlPanel8);
            this.tabControl2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl2.ForeColor = System.Drawing.Color.Black;
            this.tabControl2.Location = new System.Drawing.Point(0, 0);
            this.tabControl2.Margin = new System.Windows.Forms.Padding(0);
            this.tabControl2.Name = "tabControl2";
            this.tabControl2.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.tabControl2.SelectedTabFont = new System.Drawing.Font("Segoe UI Symbol", 9F, System.Drawing.FontStyle.Bold);
            this.tabControl2.SelectedTabIndex = 3;
            this.tabControl2.Size = new System.Drawing.Size(1020, 224);
            this.tabControl2.Style = DevComponents.DotNetBar.eTabStripStyle.Metro;
            this.tabControl2.TabIndex = 0;
            this.tabControl2.TabLayoutType = DevComponents.DotNetBar.eTabLayoutType.FixedWithNavigationBox;
            this.tabControl2.Tabs.Add(this.tabNATRule);
            this.tabControl2.Tabs.Add(this.tabStaticNAT);
            this.tabControl2.Tabs.Add(this.tabDestinationNAT);
            this.tabControl2.Tabs.Add(this.tabSourceNAT);
            this.tabControl2.Text = "tabControl2";
            // 
            // tabControlPanel4
            // 
            this.tabControlPanel4.Controls.Add(this.sgNATRule);
            this.tabControlPanel4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControlPanel4.Location = new System.Drawing.Point(0, 27);
            this.tabControlPanel4.Name = "tabControlPanel4";
            this.tabControlPanel4.Padding = new System.Windows.Forms.Padding(1);
            this.tabControlPanel4.Size = new System.Drawing.Size(1020, 197);
            this.tabControlPanel4.Style.BackColor1.Color = System.Drawing.Color.FromArgb(227, 239, 255);
            this.tabControlPanel4.Style.BackColor2.Color = System.Drawing.Color.FromArgb(176, 210, 255);
            this.tabControlPanel4.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.tabControlPanel4.Style.BorderColor.Color = System.Drawing.Color.FromArgb(146, 165, 199);
            this.tabControlPanel4.Style.BorderSide = ((DevComponents.DotNetBar.eBorderSide)(((DevComponents.DotNetBar.eBorderSide.Left | DevComponents.DotNetBar.eBorderSide.Right)
            | DevComponents.DotNetBar.eBorderSide.Bottom)));
            this.tabControlPanel4.Style.GradientAngle = 90;
            this.tabControlPanel4.TabIndex = 1;
            this.tabControlPanel4.TabItem = this.tabNATRule;
            this.tabControlPanel4.Visible = false;
            // 
            // sgNATRule
            // 
            this.sgNATRule.BackColor = System.Drawing.Color.White;
            background99.Color1 = System.Drawing.Color.FromArgb(237, 237, 237);
            this.sgNATRule.DefaultVisualStyles.AlternateRowCellStyles.Default.Background = background99;
            background100.Color1 = System.Drawing.Color.FromArgb(249, 249, 249);
            this.sgNATRule.DefaultVisualStyles.CellStyles.Default.Background = background100;
            this.sgNATRule.DefaultVisualStyles.ColumnHeaderStyles.Default.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            background101.Color1 = System.Drawing.Color.FromArgb(241, 241, 241);
            this.sgNATRule.DefaultVisualStyles.GridPanelStyle.Background = background101;
            borderColor95.Bottom = System.Drawing.Color.FromArgb(156, 156, 156);
            borderColor95.Left = System.Drawing.Color.FromArgb(156, 156, 156);
            borderColor95.Right = System.Drawing.Color.FromArgb(156, 156, 156);
            borderColor95.Top = System.Drawing.Color.FromArgb(156, 156, 156);
            this.sgNATRule.DefaultVisualStyles.GridPanelStyle.BorderColor = borderColor95;
            borderPattern95.Bottom = DevComponents.DotNetBar.SuperGrid.Style.LinePattern.None;
            borderPattern95.Left = DevComponents.DotNetBar.SuperGrid.Style.LinePattern.None;
            borderPattern95.Right = DevComponents.DotNetBar.SuperGrid.Style.LinePattern.None;
            borderPattern95.Top = DevComponents.DotNetBar.SuperGrid.Style.LinePattern.None;
            this.sgNATRule.DefaultVisualStyles.GridPanelStyle.BorderPattern = borderPattern95;
            this.sgNATRule.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sgNATRule.FilterExprColors.SysFunction = System.Drawing.Color.DarkRed;
            this.sgNATRule.ForeColor = System.Drawing.Color.Black;
            this.sgNATRule.LicenseKey = "YOUR-SUPERGRID-LICENSE-KEY";
            this.sgNATRule.Location = new System.Drawing.Point(1, 1);
            this.sgNATRule.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.sgNATRule.Name = "sgNATRule";
            this.sgNATRule.PrimaryGrid.Caption.RowHeight = 30;
            this.sgNATRule.PrimaryGrid.Caption.Text = "";
            this.sgNATRule.PrimaryGrid.Caption.Visible = false;
            this.sgNATRule.PrimaryGrid.ColumnAutoSizeMode = DevComponents.DotNetBar.SuperGrid.ColumnAutoSizeMode.Fill;
            this.sgNATRule.PrimaryGrid.ColumnHeaderClickBehavior = DevComponents.DotNetBar.SuperGrid.ColumnHeaderClickBehavior.None;
            gridColumn122.AllowEdit = false;
            gridColumn122.Name = "nIndex";
            gridColumn122.Visible = false;
            gridColumn123.AllowEdit = false;
            gridColumn123.HeaderText = "From";
            gridColumn123.Name = "strFrom";
            gridColumn124.AllowEdit = false;
            gridColumn124.HeaderText = "To";
            gridColumn124.Name = "strTo";
            gridColumn125.AllowEdit = false;
            gridColumn125.HeaderText = "SrcAddrOrg.";
            gridColumn125.Name = "strSrcOrigAddr";
            gridColumn126.AllowEdit = false;
            gridColumn126.HeaderText = "DstAddrOrg.";
            gridColumn126.Name = "strDstOrigAddr";
            gridColumn127.AllowEdit = false;
            gridColumn127.HeaderText = "ServiceOrg.";
            gridColumn127.Name = "strOrigService";
            gridColumn128.AllowEdit = false;
            gridColumn128.HeaderText = "SrcAddrTran.";
            gridColumn128.Name = "strSrcTransAddr";
            gridColumn129.AllowEdit = false;
            gridColumn129.HeaderText = "DstAddrTran.";
            gridColumn129.Name = "strDstTransAddr";
            gridColumn130.AllowEdit = false;
            gridColumn130.HeaderText = "ServiceTran.";
            gridColumn130.Name = "strTransService";
            gridColumn131.AllowEdit = false;
            gridColumn131.CellStyles.Default.AllowWrap = DevComponents.DotNetBar.SuperGrid.Style.Tbool.True;
            gridColumn131.FillWeight = 150;
            gridColumn131.HeaderText = "Comment";
            gridColumn131.Name = "strComent";
            gridColumn132.AllowSelection = false;
            gridColumn132.CellHighlightMode = DevComponents.DotNetBar.SuperGrid.Style.CellHighlightMode.None;
            background102.Color1 = System.Drawing.Color.FromArgb(224, 224, 224);
            gridColumn132.CellStyles.Default.Background = background102;
            gridColumn132.EditorType = typeof(DevComponents.DotNetBar.SuperGrid.GridSwitchButtonEditControl);
            gridColumn132.FillWeight = 50;
            gridColumn132.MarkRowDirtyOnCellValueChange = false;
            gridColumn132.Name = "Confirmed";
            gridColumn132.RenderType = typeof(DevComponents.DotNetBar.SuperGrid.GridSwitchButtonEditControl);
            this.sgNATRule.PrimaryGrid.Columns.Add(gridColumn122);
            this.sgNATRule.PrimaryGrid.Columns.Add(gridColumn123);
            this.sgNATRule.PrimaryGrid.Columns.Add(gridColumn124);
            this.sgNATRule.PrimaryGrid.Columns.Add(gridColumn125);
            this.sgNATRule.PrimaryGrid.Columns.Add(gridColumn126);
            this.sgNATRule.PrimaryGrid.Columns.Add(gridColumn127);
            this.sgNATRule.PrimaryGrid.Columns.Add(gridColumn128);
            this.sgNATRule.PrimaryGrid.Columns.Add(gridColumn129);
            this.sgNATRule.PrimaryGrid.Columns.Add(gridColumn130);
            this.sgNATRule.PrimaryGrid.Columns.Add(gridColumn131);
            this.sgNATRule.PrimaryGrid.Columns.Add(gridColumn132);
            this.sgNATRule.PrimaryGrid.DefaultRowHeight = 0;
            this.sgNATRule.PrimaryGrid.DefaultVisualStyles.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleLeft;
            this.sgNATRule.PrimaryGrid.InitialSelection = DevComponents.DotNetBar.SuperGrid.RelativeSelection.ActiveCell;
            this.sgNATRule.PrimaryGrid.MouseEditMode = DevComponents.DotNetBar.SuperGrid.MouseEditMode.SingleClick;
            this.sgNATRule.PrimaryGrid.MultiSelect = false;
            this.sgNATRule.PrimaryGrid.ShowRowGridIndex = true;
            this.sgNATRule.PrimaryGrid.UseAlternateRowStyle = true;
            this.sgNATRule.Size = new System.Drawing.Size(1018, 195);
            this.sgNATRule.TabIndex = 11;
            this.sgNATRule.CellMouseEnter += new System.EventHandler<DevComponents.DotNetBar.SuperGrid.GridCellEventArgs>(this.sgPolicy_CellMouseEnter);
            this.sgNATRule.CellMouseLeave += new System.EventHandler<DevComponents.DotNetBar.SuperGrid.GridCellEventArgs>(this.sgPolicy_CellMouseLeave);
            this.sgNATRule.RowHeaderClick += new System.EventHandler<DevComponents.DotNetBar.SuperGrid.GridRowHeaderClickEventArgs>(this.sgNATRule_RowHeaderClick);
            // 
            // tabNATRule
            // 
            this.tabNATRule.AttachedControl = this.tabControlPanel4;
            this.tabNATRule.Name = "tabNATRule";
            this.tabNATRule.Text = "NATRule";
            // 
            // tabControlPanel7
            // 
            this.tabControlPanel7.Controls.Add(this.sgSourceNAT);
            this.tabControlPanel7.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControlPanel7.Location = new System.Drawing.Point(0, 27);
            this.tabControlPanel7.Name = "tabControlPanel7";
            this.tabControlPanel7.Padding = new System.Windows.Forms.Padding(1);
            this.tabControlPanel7.Size = new System.Drawing.Size(1020, 197);
            this.tabControlPanel7.Style.BackColor1.Color = System.Drawing.Color.FromArgb(227, 239, 255);
            this.tabControlPanel7.Style.BackColor2.Color = System.Drawing.Color.FromArgb(176, 210, 255);
            this.tabControlPanel7.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.tabControlPanel7.Style.BorderColor.Color = System.Drawing.Color.FromArgb(146, 165, 199);
            this.tabControlPanel7.Style.BorderSide = ((DevComponents.DotNetBar.eBorderSide)(((DevComponents.DotNetBar.eBorderSide.Left | DevComponents.DotNetBar.eBorderSide.Right)
            | DevComponents.DotNetBar.eBorderSide.Bottom)));
            this.tabControlPanel7.Style.GradientAngle = 90;
            this.tabControlPanel7.TabIndex = 3;
            this.tabControlPanel7.TabItem = this.tabSourceNAT;
            // 
            // sgSourceNAT
            // 
            this.sgSourceNAT.BackColor = System.Drawing.Color.White;
            background103.Color1 = System.Drawing.Color.FromArgb(237, 237, 237);
            this.sgSourceNAT.DefaultVisualStyles.AlternateRowCellStyles.Default.Background = background103;
            background104.Color1 = System.Drawing.Color.FromArgb(249, 249, 249);
            this.sgSourceNAT.DefaultVisualStyles.CellStyles.Default.Background = background104;
            this.sgSourceNAT.DefaultVisualStyles.ColumnHeaderStyles.Default.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            background105.Color1 = System.Drawing.Color.FromArgb(241, 241, 241);
            this.sgSourceNAT.DefaultVisualStyles.GridPanelStyle.Background = background105;
            borderColor96.Bottom = System.Drawing.Color.FromArgb(156, 156, 156);
            borderColor96.Left = System.Drawing.Color.FromArgb(156, 156, 156);
            borderColor96.Right = System.Drawing.Color.FromArgb(156, 156, 156);
            borderColor96.Top = System.Drawing.Color.FromArgb(156, 156, 156);
            this.sgSourceNAT.DefaultVisualStyles.GridPanelStyle.BorderColor = borderColor96;
            borderPattern96.Bottom = DevComponents.DotNetBar.SuperGrid.Style.LinePattern.None;
            borderPattern96.Left = DevComponents.DotNetBar.SuperGrid.Style.LinePattern.None;
            borderPattern96.Right = DevComponents.DotNetBar.SuperGrid.Style.LinePattern.None;
            borderPattern96.Top = DevComponents.DotNetBar.SuperGrid.Style.LinePattern.None;
            this.sgSourceNAT.DefaultVisualStyles.GridPanelStyle.BorderPattern = borderPattern96;
            this.sgSourceNAT.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sgSourceNAT.FilterExprColors.SysFunction = System.Drawing.Color.DarkRed;
            this.sgSourceNAT.ForeColor = System.Drawing.Color.Black;
            this.sgSourceNAT.LicenseKey = "YOUR-SUPERGRID-LICENSE-KEY";
            this.sgSourceNAT.Location = new System.Drawing.Point(1, 1);
            this.sgSourceNAT.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.sgSourceNAT.Name = "sgSourceNAT";
            this.sgSourceNAT.PrimaryGrid.Caption.RowHeight = 30;
            this.sgSourceNAT.PrimaryGrid.Caption.Text = "";
            this.sgSourceNAT.PrimaryGrid.Caption.Visible = false;
            this.sgSourceNAT.PrimaryGrid.ColumnAutoSizeMode = DevComponents.DotNetBar.SuperGrid.ColumnAutoSizeMode.Fill;
            this.sgSourceNAT.PrimaryGrid.ColumnHeaderClickBehavior = DevComponents.DotNetBar.SuperGrid.ColumnHeaderClickBehavior.None;
            gridColumn133.AllowEdit = false;
            gridColumn133.Name = "nIndex";
            gridColumn133.Visible = false;
            gridColumn134.AllowEdit = false;
            gridColumn134.CellStyles.Default.AllowWrap = DevComponents.DotNetBar.SuperGrid.Style.Tbool.True;
            gridColumn134.HeaderText = "From";
            gridColumn134.Name = "strOrigIF";
            gridColumn135.AllowEdit = false;
            gridColumn135.CellStyles.Default.AllowWrap = DevComponents.DotNetBar.SuperGrid.Style.Tbool.True;
            gridColumn135.HeaderText = "To";
            gridColumn135.Name = "strTransIF";
            gridColumn136.AllowEdit = false;
            gridColumn136.CellStyles.Default.AllowWrap = DevComponents.DotNetBar.SuperGrid.Style.Tbool.True;
            gridColumn136.HeaderText = "AddressOrg.";
            gridColumn136.Name = "strOrigAddr";
            gridColumn137.AllowEdit = false;
            gridColumn137.CellStyles.Default.AllowWrap = DevComponents.DotNetBar.SuperGrid.Style.Tbool.True;
            gridColumn137.HeaderText = "AddressTrans.";
            gridColumn137.Name = "strTransAddr";
            gridColumn138.AllowEdit = false;
            gridColumn138.CellStyles.Default.AllowWrap = DevComponents.DotNetBar.SuperGrid.Style.Tbool.True;
            gridColumn138.FillWeight = 150;
            gridColumn138.HeaderText = "Comment";
            gridColumn138.Name = "strComent";
            gridColumn139.CellStyles.Default.AllowWrap = DevComponents.DotNetBar.SuperGrid.Style.Tbool.True;
            gridColumn139.EditorType = typeof(DevComponents.DotNetBar.SuperGrid.GridSwitchButtonEditControl);
            gridColumn139.FillWeight = 50;
            gridColumn139.Name = "Confirmed";
            this.sgSourceNAT.PrimaryGrid.Columns.Add(gridColumn133);
            this.sgSourceNAT.PrimaryGrid.Columns.Add(gridColumn134);
            this.sgSourceNAT.PrimaryGrid.Columns.Add(gridColumn135);
            this.sgSourceNAT.PrimaryGrid.Columns.Add(gridColumn136);
            this.sgSourceNAT.PrimaryGrid.Columns.Add(gridColumn137);
            this.sgSourceNAT.PrimaryGrid.Columns.Add(gridColumn138);
            this.sgSourceNAT.PrimaryGrid.Columns.Add(gridColumn139);
            this.sgSourceNAT.PrimaryGrid.DefaultRowHeight = 0;
            this.sgSourceNAT.PrimaryGrid.DefaultVisualStyles.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleLeft;
            this.sgSourceNAT.PrimaryGrid.InitialSelection = DevComponents.DotNetBar.SuperGrid.RelativeSelection.ActiveCell;
            this.sgSourceNAT.PrimaryGrid.MouseEditMode = DevComponents.DotNetBar.SuperGrid.MouseEditMode.SingleClick;
            this.sgSourceNAT.PrimaryGrid.MultiSelect = false;
            this.sgSourceNAT.PrimaryGrid.ShowRowGridIndex = true;
            this.sgSourceNAT.PrimaryGrid.UseAlternateRowStyle = true;
            this.sgSourceNAT.Size = new System.Drawing.Size(1018, 195);
            this.sgSourceNAT.TabIndex = 10;
            this.sgSourceNAT.CellMouseEnter += new System.EventHandler<DevComponents.DotNetBar.SuperGrid.GridCellEventArgs>(this.sgPolicy_CellMouseEnter);
            this.sgSourceNAT.CellMouseLeave += new System.EventHandler<DevComponents.DotNetBar.SuperGrid.GridCellEventArgs>(this.sgPolicy_CellMouseLeave);
            this.sgSourceNAT.RowHeaderClick += new System.EventHandler<DevComponents.DotNetBar.SuperGrid.GridRowHeaderClickEventArgs>(this.sgNATRule_RowHeaderClick);
            // 
            // tabSourceNAT
            // 
            this.tabSourceNAT.AttachedControl = this.tabControlPanel7;
            this.tabSourceNAT.Name = "tabSourceNAT";
            this.tabSourceNAT.Text = "SourceNAT";
            // 
            // tabControlPanel6
            // 
            this.tabControlPanel6.Controls.Add(this.sgStaticNAT);
            this.tabControlPanel6.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControlPanel6.Location = new System.Drawing.Point(0, 27);
            this.tabControlPanel6.Name = "tabControlPanel6";
            this.tabControlPanel6.Padding = new System.Windows.Forms.Padding(1);
            this.tabControlPanel6.Size = new System.Drawing.Size(1020, 197);
            this.tabControlPanel6.Style.BackColor1.Color = System.Drawing.Color.FromArgb(227, 239, 255);
            this.tabControlPanel6.Style.BackColor2.Color = System.Drawing.Color.FromArgb(176, 210, 255);
            this.tabControlPanel6.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.tabControlPanel6.Style.BorderColor.Color = System.Drawing.Color.FromArgb(146, 165, 199);
            this.tabControlPanel6.Style.BorderSide = ((DevComponents.DotNetBar.eBorderSide)(((DevComponents.DotNetBar.eBorderSide.Left | DevComponents.DotNetBar.eBorderSide.Right)
            | DevComponents.DotNetBar.eBorderSide.Bottom)));
            this.tabControlPanel6.Style.GradientAngle = 90;
            this.tabControlPanel6.TabIndex = 2;
            this.tabControlPanel6.TabItem = this.tabStaticNAT;
            // 
            // sgStaticNAT
            // 
            this.sgStaticNAT.BackColor = System.Drawing.Color.White;
            background106.Color1 = System.Drawing.Color.FromArgb(237, 237, 237);
            this.sgStaticNAT.DefaultVisualStyles.AlternateRowCellStyles.Default.Background = background106;
            background107.Color1 = System.Drawing.Color.FromArgb(249, 249, 249);
            this.sgStaticNAT.DefaultVisualStyles.CellStyles.Default.Background = background107;
            this.sgStaticNAT.DefaultVisualStyles.ColumnHeaderStyles.Default.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            background108.Color1 = System.Drawing.Color.FromArgb(241, 241, 241);
            this.sgStaticNAT.DefaultVisualStyles.GridPanelStyle.Background = background108;
            borderColor97.Bottom = System.Drawing.Color.FromArgb(156, 156, 156);
            borderColor97.Left = System.Drawing.Color.FromArgb(156, 156, 156);
            borderColor97.Right = System.Drawing.Color.FromArgb(156, 156, 156);
            borderColor97.Top = System.Drawing.Color.FromArgb(156, 156, 156);
            this.sgStaticNAT.DefaultVisualStyles.GridPanelStyle.BorderColor = borderColor97;
            borderPattern97.Bottom = DevComponents.DotNetBar.SuperGrid.Style.LinePattern.None;
            borderPattern97.Left = DevComponents.DotNetBar.SuperGrid.Style.LinePattern.None;
            borderPattern97.Right = DevComponents.DotNetBar.SuperGrid.Style.LinePattern.None;
            borderPattern97.Top = DevComponents.DotNetBar.SuperGrid.Style.LinePattern.None;
            this.sgStaticNAT.DefaultVisualStyles.GridPanelStyle.BorderPattern = borderPattern97;
            this.sgStaticNAT.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sgStaticNAT.FilterExprColors.SysFunction = System.Drawing.Color.DarkRed;
            this.sgStaticNAT.ForeColor = System.Drawing.Color.Black;
            this.sgStaticNAT.LicenseKey = "YOUR-SUPERGRID-LICENSE-KEY";
            this.sgStaticNAT.Location = new System.Drawing.Point(1, 1);
            this.sgStaticNAT.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.sgStaticNAT.Name = "sgStaticNAT";
            this.sgStaticNAT.PrimaryGrid.Caption.RowHeight = 30;
            this.sgStaticNAT.PrimaryGrid.Caption.Text = "";
            this.sgStaticNAT.PrimaryGrid.Caption.Visible = false;
            this.sgStaticNAT.PrimaryGrid.ColumnAutoSizeMode = DevComponents.DotNetBar.SuperGrid.ColumnAutoSizeMode.Fill;
            this.sgStaticNAT.PrimaryGrid.ColumnHeaderClickBehavior = DevComponents.DotNetBar.SuperGrid.ColumnHeaderClickBehavior.None;
        }

        #endregion
    }
}
