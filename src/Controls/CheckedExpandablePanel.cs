/*
 * A collapsible panel with a checkbox in its title bar and a grid whose first column holds a
 * checkbox for each row; the other five columns are read-only labels. Checking the title box or
 * the separate item box writes that value into every row's first cell. Editing a row's check cell
 * recounts the rows and sets the title box to checked, indeterminate or unchecked. Handlers are
 * detached around the bulk writes so the two directions do not feed back into each other.
 * Expanding the panel resizes it to fit the grid's rows.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;
using DevComponents.DotNetBar.SuperGrid;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using DevComponents.Editors;
using DevComponents.DotNetBar.SuperGrid.Style;
using DevComponents.Editors.DateTimeAdv;
namespace DalneTec.Controls
{
    class CheckedExpandablePanel : ExpandablePanel
    {
        /// <summary>
        /// Checkbox in the title bar that mirrors the combined state of all row checkboxes.
        /// </summary>
        private CheckBoxX _chkBox;

        private SuperGridControl _superGrid;

        /// <summary>
        /// Checkbox placed over the grid's check column; toggling it sets every row at once.
        /// </summary>
        private CheckBoxX _itemChkBox;

        /// <summary>
        /// Kept as a field because the item checkbox's paint handler reads its width to position
        /// itself.
        /// </summary>
        private DevComponents.DotNetBar.SuperGrid.GridColumn colChk = new DevComponents.DotNetBar.SuperGrid.GridColumn();

        public CheckedExpandablePanel()
        {
            this.DoubleBuffered = true;
            this.Margin = new System.Windows.Forms.Padding(0, 3, 0, 0);

            DevComponents.DotNetBar.SuperGrid.GridColumn colPri = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.GridColumn colName = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.GridColumn colZone = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.GridColumn colVlanID = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            DevComponents.DotNetBar.SuperGrid.GridColumn colZoneHost = new DevComponents.DotNetBar.SuperGrid.GridColumn();

            // CheckedExpandablePanel
            this.CanvasColor = System.Drawing.SystemColors.Control;
            this.ColorSchemeStyle = eDotNetBarStyle.Office2010;
            // Hides the grid and the item checkbox while the panel is collapsed.
            this.HideControlsWhenCollapsed = true;
            this.Style.Alignment = StringAlignment.Center;
            this.Style.BackColor1.ColorSchemePart = eColorSchemePart.PanelBackground;
            this.Style.Border = eBorderType.SingleLine;
            this.Style.ForeColor.ColorSchemePart = eColorSchemePart.ItemText;
            this.Style.GradientAngle = 90;
            this.TitleStyle.Alignment = System.Drawing.StringAlignment.Center;
            this.TitleStyle.BackColor1.ColorSchemePart = eColorSchemePart.PanelBackground;
            this.TitleStyle.Border = eBorderType.RaisedInner;
            this.TitleStyle.BorderColor.ColorSchemePart = eColorSchemePart.PanelBorder;
            this.TitleStyle.ForeColor.ColorSchemePart = eColorSchemePart.PanelText;

            //
            // checkBoxX1
            // 
            this._chkBox = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this._chkBox.BackgroundStyle.CornerType = eCornerType.Square;
            this._chkBox.Location = new System.Drawing.Point(5, 3);
            this._chkBox.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this._chkBox.Name = "checkBoxX1";
            this._chkBox.ForeColor = Color.Gray;
            this._chkBox.TextVisible = false;
            this._chkBox.Size = new System.Drawing.Size(14, 14);
            this._chkBox.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2010;
            // Added to TitlePanel, so it is drawn in the title bar rather than the panel body.
            this.TitlePanel.Controls.Add(this._chkBox);

            // 
            // superGridControl1
            // 
            _superGrid = new SuperGridControl();
            this._superGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this._superGrid.FilterExprColors.SysFunction = Color.DarkRed;

            this._superGrid.LicenseKey = "YOUR-SUPERGRID-LICENSE-KEY";
            this._superGrid.Location = new System.Drawing.Point(0, 26);
            this._superGrid.Name = "superGridControl1";
            this._superGrid.PrimaryGrid.ColumnAutoSizeMode = DevComponents.DotNetBar.SuperGrid.ColumnAutoSizeMode.Fill;
            this._superGrid.PrimaryGrid.ShowRowHeaders = false;
            this._superGrid.PrimaryGrid.MultiSelect = false;
            this._superGrid.PrimaryGrid.DefaultVisualStyles.AlternateRowCellStyles.Default.Background = new DevComponents.DotNetBar.SuperGrid.Style.Background(Color.FromArgb(237, 237, 237));
            this._superGrid.PrimaryGrid.UseAlternateRowStyle = true;
            this._superGrid.Size = new System.Drawing.Size(449, 121);
            this._superGrid.TabIndex = 1;

            // colChk
            colChk.EditorType = typeof(DevComponents.DotNetBar.SuperGrid.GridCheckBoxXEditControl);
            colChk.Name = "colChk";
            colChk.HeaderText = "";
            // This column is left out of fill sizing, so it keeps its fixed 48-pixel width and the
            // other columns share the remaining width.
            colChk.AutoSizeMode = ColumnAutoSizeMode.None;
            colChk.Width = 48;
            colChk.MinimumWidth = 26;
            colChk.AllowEdit = true;
            colChk.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;

            colPri.EditorType = typeof(DevComponents.DotNetBar.SuperGrid.GridLabelEditControl);
            colPri.Name = "ColZoneRuleSet";
            colPri.HeaderText = "Zone Rule Set";
            colPri.AllowEdit = false;
            colPri.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;

            colName.EditorType = typeof(DevComponents.DotNetBar.SuperGrid.GridLabelEditControl);
            colName.Name = "ColPhyInterface";
            colName.HeaderText = "Physical Interface";
            colName.AllowEdit = false;
            colName.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;

            colVlanID.EditorType = typeof(DevComponents.DotNetBar.SuperGrid.GridLabelEditControl);
            colVlanID.Name = "colVLanID";
            colVlanID.HeaderText = "VLan ID";
            colVlanID.AllowEdit = false;
            // With the grid in Fill mode, this weight scales the column's share of the width
            // relative to the other fill columns.
            colVlanID.FillWeight = 60;
            colVlanID.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;


            colZoneHost.EditorType = typeof(DevComponents.DotNetBar.SuperGrid.GridLabelEditControl);
            colZoneHost.Name = "colHostBehindZone";
            colZoneHost.HeaderText = "Host Behind Zone";
            colZoneHost.AllowEdit = false;
            colZoneHost.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;


            colZone.EditorType = typeof(DevComponents.DotNetBar.SuperGrid.GridLabelEditControl);
            colZone.Name = "ColRuleCount";
            colZone.HeaderText = "Rule Count";
            colZone.AllowEdit = false;
            colZone.FillWeight = 60;
            colZone.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;


            // The order of these Add calls sets the column indexes. colChk must be added first,
            // because every handler reads and writes the check state through Cells[0] and
            // ColumnIndex 0.
            this._superGrid.PrimaryGrid.Columns.Add(colChk);
            this._superGrid.PrimaryGrid.Columns.Add(colPri);
            this._superGrid.PrimaryGrid.Columns.Add(colName);
            this._superGrid.PrimaryGrid.Columns.Add(colVlanID);
            this._superGrid.PrimaryGrid.Columns.Add(colZoneHost);
            this._superGrid.PrimaryGrid.Columns.Add(colZone);


            this.Controls.Add(_superGrid);

            // 
            // _itemChkBox
            // 
            _itemChkBox = new CheckBoxX();
            this._itemChkBox.Name = "_itemChkBox";
            this._itemChkBox.Location = new System.Drawing.Point(3, 38);
            this._itemChkBox.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2010;
            // Starts checked, so the initial state is 'all selected'.
            this._itemChkBox.Checked = true;

            this._itemChkBox.Size = new System.Drawing.Size(16, 16);
            this._itemChkBox.Margin = new System.Windows.Forms.Padding(1, 1, 1, 1);
            this._itemChkBox.BackColor = Color.Transparent;
            // Added to the panel itself and not to the grid. Its location lines it up with the
            // check column's blank header.
            this.Controls.Add(_itemChkBox);

            // CheckedExpandablePanel
            this.ExpandedChanged += new ExpandChangeEventHandler(CheckedExpandablePanel_ExpandedChanged);
            this.TitlePanel.MouseClick += new MouseEventHandler(TitlePanel_MouseClick);

            // The title and item checkbox handlers are attached here. The grid handler is attached
            // later through EnableCheckboxCellCorresponding or by the owner.
            this._chkBox.CheckedChanged += _chkBox_CheckedChanged;
            this._itemChkBox.CheckedChanged += _itemChkBox_CheckedChanged;
            this._itemChkBox.Paint += _itemChkBox_Paint;

        }

        /// <summary>
        /// Recomputes the title checkbox from the row checkboxes. Every row's first cell must hold
        /// a bool for the cast to work. For example, with 5 rows: 5 checked gives Checked, 3
        /// checked gives Indeterminate with Checked true, and 0 checked gives Unchecked. An empty
        /// grid gives count 0 equal to 0 rows, so the box ends up Checked.
        /// </summary>
        private void _superGrid_CellValueChanged(object sender, GridCellValueChangedEventArgs e)
        {
            if (e.GridCell.ColumnIndex == 0)
            {
                int count = 0;
                foreach (GridRow row in SuperGrid.PrimaryGrid.Rows)
                {
                    if ((bool)row.Cells[0].Value)
                    {
                        count++;
                    }
                }

                // The title handler is detached while the box is updated. Otherwise changing it
                // would write a single value back into every row and erase a partial selection.
                this._chkBox.CheckedChanged -= this._chkBox_CheckedChanged;
                if (count == e.GridPanel.Rows.Count)
                {
                    this._chkBox.Checked = true;
                    this._chkBox.CheckState = CheckState.Checked;
                    
                }
                else if (count > 0)
                {
                    this._chkBox.Checked = true;
                    this._chkBox.CheckState = CheckState.Indeterminate;
                }
                else
                {               
                    this._chkBox.Checked = false;
                    this._chkBox.CheckState = CheckState.Unchecked;
                }
                this._chkBox.CheckedChanged += this._chkBox_CheckedChanged;
            }
        }

        /// <summary>
        /// Repositions the item checkbox on each paint so it stays centred in the check column if
        /// colChk.Width changes. With the default width of 48, x is 48 / 2 - 12 = 12.
        /// </summary>
        private void _itemChkBox_Paint(object sender, PaintEventArgs e)
        {
            (sender as Control).Location = new Point(colChk.Width / 2 - 12, 38);
        }

        /// <summary>
        /// Copies the item box's state to the title box and its Checked value to every row. The
        /// grid handler is detached during the loop so the title box is not recounted once per row.
        /// </summary>
        private void _itemChkBox_CheckedChanged(object sender, EventArgs e)
        {
            DisableCheckboxCellCorresponding();
            this._chkBox.CheckState = this._itemChkBox.CheckState;
            foreach (GridRow row in SuperGrid.PrimaryGrid.Rows)
            {
                row.Cells[0].Value = (sender as CheckBoxX).Checked;
            }

            EnableCheckboxCellCorresponding();
        }

      


        /// <summary>
        /// Normalizes the title box state and then writes its Checked value into every row. A box
        /// that reports Checked with an Unchecked state is forced to Checked, and an unchecked box
        /// is forced to Unchecked. An Indeterminate state that is still Checked is left as it is.
        /// </summary>
        private void _chkBox_CheckedChanged(object sender, EventArgs e)
        {
            bool chk = ((CheckBoxX)sender).Checked;
            CheckState check_state = ((CheckBoxX)sender).CheckState;

            if (chk)
            {
                if (check_state == CheckState.Unchecked)
                {
                    ((CheckBoxX)sender).CheckState = CheckState.Checked;
                }

            }
            else
            {
                ((CheckBoxX)sender).CheckState = CheckState.Unchecked;
            }

            // The grid handler is detached while rows are overwritten so each write does not
            // recount and reset this box. It is reattached afterwards, so the handler is attached
            // when this method returns.
            DisableCheckboxCellCorresponding();
            foreach (GridRow row in SuperGrid.PrimaryGrid.Rows)
            {
                row.Cells[0].Value = chk;
                
            }

            EnableCheckboxCellCorresponding();
        }


        /// <summary>
        /// Event-args version of the title handler: it takes the new value from e.NewChecked and
        /// applies it to every row, with the grid handler detached during the loop.
        /// </summary>
        private void _chkBox_CheckedChangedEx(object sender, CheckBoxXChangeEventArgs e)
        {
            if (e.NewChecked.Checked)
            {
                if (_chkBox.CheckState == CheckState.Unchecked)
                {
                    this._chkBox.CheckState = CheckState.Checked;
                }
            }
            
            DisableCheckboxCellCorresponding();
            foreach (GridRow row in SuperGrid.PrimaryGrid.Rows)
            {
                row.Cells[0].Value = e.NewChecked.Checked;
            }

            EnableCheckboxCellCorresponding();
        }



        /// <summary>
        /// Clicks in the title bar to the left of the expand button toggle the panel, so the whole
        /// title area works as the toggle.
        /// </summary>
        private void TitlePanel_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.X < ExpandButtonBounds.Left)
            {
                this.Expanded = !this.Expanded;
            }
        }

        /// <summary>
        /// Only expansion changes the height. It is set to the title height plus one default row
        /// height per row plus 33 pixels, so with a 26-pixel title, 20-pixel rows and 5 rows the
        /// panel becomes 26 + 100 + 33 = 159 pixels tall.
        /// </summary>
        private void CheckedExpandablePanel_ExpandedChanged(object sender, ExpandedChangeEventArgs e)
        {
            if (e.NewExpandedValue)
            {
                this.Height = this.TitlePanel.Height + this._superGrid.PrimaryGrid.DefaultRowHeight * this._superGrid.PrimaryGrid.Rows.Count + 33;
            }
        }

        /// <summary>
        /// Exposes the grid so the owner can fill in rows. Each row must put a bool in its first
        /// cell to match what the check handlers expect.
        /// </summary>
        public SuperGridControl SuperGrid
        {
            get
            {
                return _superGrid;
            }
        }

        public CheckBoxX CheckBox
        {
            get
            {
                return _chkBox;
            }
        }

        /// <summary>
        /// Setting this to a different value changes the title checkbox, which runs its
        /// CheckedChanged handler and writes the value into every row.
        /// </summary>
        public bool IsChecked
        {
            get
            {
                return this._chkBox.Checked;
            }
            set
            {
                this._chkBox.Checked = value;
            }
        }

        /// <summary>
        /// Exposes the item checkbox so the owner can read its state or subscribe to its events.
        /// </summary>
        public CheckBoxX ItemCheckBox
        {
            get
            {
                return _itemChkBox;
            }
        }

        /// <summary>
        /// Adds the grid's CellValueChanged handler. Each call adds another subscription, so it
        /// should be paired with DisableCheckboxCellCorresponding, as the checkbox handlers do.
        /// </summary>
        public void EnableCheckboxCellCorresponding()
        {
            this._superGrid.CellValueChanged += new EventHandler<GridCellValueChangedEventArgs>(this._superGrid_CellValueChanged);
        }

        /// <summary>
        /// Removing the handler through a new delegate works because delegates to the same method
        /// on the same instance compare equal. If no subscription exists, the removal does nothing.
        /// </summary>
        public void DisableCheckboxCellCorresponding()
        {
            this._superGrid.CellValueChanged -= new EventHandler<GridCellValueChangedEventArgs>(this._superGrid_CellValueChanged);
        }

    }
}
