namespace DalneTec.Controls
{
    partial class LucentPartitionPanel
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

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.labelX1 = new DevComponents.DotNetBar.LabelX();
            this.panel1 = new DevComponents.DotNetBar.PanelEx();
            this.checkedExpandablePanel4 = new CheckedExpandablePanel();
            this.checkedExpandablePanel3 = new CheckedExpandablePanel();
            this.checkedExpandablePanel2 = new CheckedExpandablePanel();
            this.checkedExpandablePanel1 = new CheckedExpandablePanel();
            this.chkAll = new System.Windows.Forms.CheckBox();
            this.panel2 = new DevComponents.DotNetBar.PanelEx();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelX1
            // 
            this.labelX1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX1.Dock = System.Windows.Forms.DockStyle.Top;
            this.labelX1.Location = new System.Drawing.Point(3, 3);
            this.labelX1.Name = "labelX1";
            this.labelX1.Size = new System.Drawing.Size(693, 38);
            this.labelX1.TabIndex = 0;
            this.labelX1.Text = "Partitions";
            this.labelX1.TextAlignment = System.Drawing.StringAlignment.Center;
            // 
            // panel1
            // 
            this.panel1.AutoScroll = true;
            this.panel1.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.panel1.Controls.Add(this.checkedExpandablePanel4);
            this.panel1.Controls.Add(this.checkedExpandablePanel3);
            this.panel1.Controls.Add(this.checkedExpandablePanel2);
            this.panel1.Controls.Add(this.checkedExpandablePanel1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(3, 71);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(693, 370);
            this.panel1.TabIndex = 1;
            // 
            // checkedExpandablePanel4
            // 
            this.checkedExpandablePanel4.AutoSize = true;
            this.checkedExpandablePanel4.CanvasColor = System.Drawing.SystemColors.Control;
            this.checkedExpandablePanel4.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.checkedExpandablePanel4.Dock = System.Windows.Forms.DockStyle.Top;
            this.checkedExpandablePanel4.Expanded = false;
            this.checkedExpandablePanel4.ExpandedBounds = new System.Drawing.Rectangle(0, 111, 693, 55);
            this.checkedExpandablePanel4.HideControlsWhenCollapsed = true;
            this.checkedExpandablePanel4.IsChecked = false;
            this.checkedExpandablePanel4.Location = new System.Drawing.Point(0, 111);
            this.checkedExpandablePanel4.Margin = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.checkedExpandablePanel4.Name = "checkedExpandablePanel4";
            this.checkedExpandablePanel4.Size = new System.Drawing.Size(693, 26);
            this.checkedExpandablePanel4.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.checkedExpandablePanel4.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.checkedExpandablePanel4.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.checkedExpandablePanel4.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.ItemText;
            this.checkedExpandablePanel4.Style.GradientAngle = 90;
            this.checkedExpandablePanel4.TabIndex = 3;
            this.checkedExpandablePanel4.TitleStyle.Alignment = System.Drawing.StringAlignment.Center;
            this.checkedExpandablePanel4.TitleStyle.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.checkedExpandablePanel4.TitleStyle.Border = DevComponents.DotNetBar.eBorderType.RaisedInner;
            this.checkedExpandablePanel4.TitleStyle.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.checkedExpandablePanel4.TitleStyle.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.checkedExpandablePanel4.TitleStyle.GradientAngle = 90;
            this.checkedExpandablePanel4.TitleText = "Title Bar";
            // 
            // checkedExpandablePanel3
            // 
            this.checkedExpandablePanel3.CanvasColor = System.Drawing.SystemColors.Control;
            this.checkedExpandablePanel3.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.checkedExpandablePanel3.Dock = System.Windows.Forms.DockStyle.Top;
            this.checkedExpandablePanel3.HideControlsWhenCollapsed = true;
            this.checkedExpandablePanel3.IsChecked = false;
            this.checkedExpandablePanel3.Location = new System.Drawing.Point(0, 52);
            this.checkedExpandablePanel3.Margin = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.checkedExpandablePanel3.Name = "checkedExpandablePanel3";
            this.checkedExpandablePanel3.Size = new System.Drawing.Size(693, 59);
            this.checkedExpandablePanel3.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.checkedExpandablePanel3.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.checkedExpandablePanel3.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.checkedExpandablePanel3.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.ItemText;
            this.checkedExpandablePanel3.Style.GradientAngle = 90;
            this.checkedExpandablePanel3.TabIndex = 2;
            this.checkedExpandablePanel3.TitleStyle.Alignment = System.Drawing.StringAlignment.Center;
            this.checkedExpandablePanel3.TitleStyle.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.checkedExpandablePanel3.TitleStyle.Border = DevComponents.DotNetBar.eBorderType.RaisedInner;
            this.checkedExpandablePanel3.TitleStyle.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.checkedExpandablePanel3.TitleStyle.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.checkedExpandablePanel3.TitleStyle.GradientAngle = 90;
            this.checkedExpandablePanel3.TitleText = "Title Bar";
            // 
            // checkedExpandablePanel2
            // 
            this.checkedExpandablePanel2.CanvasColor = System.Drawing.SystemColors.Control;
            this.checkedExpandablePanel2.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.checkedExpandablePanel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.checkedExpandablePanel2.Expanded = false;
            this.checkedExpandablePanel2.ExpandedBounds = new System.Drawing.Rectangle(0, 26, 693, 59);
            this.checkedExpandablePanel2.HideControlsWhenCollapsed = true;
            this.checkedExpandablePanel2.IsChecked = false;
            this.checkedExpandablePanel2.Location = new System.Drawing.Point(0, 26);
            this.checkedExpandablePanel2.Margin = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.checkedExpandablePanel2.Name = "checkedExpandablePanel2";
            this.checkedExpandablePanel2.Size = new System.Drawing.Size(693, 26);
            this.checkedExpandablePanel2.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.checkedExpandablePanel2.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.checkedExpandablePanel2.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.checkedExpandablePanel2.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.ItemText;
            this.checkedExpandablePanel2.Style.GradientAngle = 90;
            this.checkedExpandablePanel2.TabIndex = 1;
            this.checkedExpandablePanel2.TitleStyle.Alignment = System.Drawing.StringAlignment.Center;
            this.checkedExpandablePanel2.TitleStyle.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.checkedExpandablePanel2.TitleStyle.Border = DevComponents.DotNetBar.eBorderType.RaisedInner;
            this.checkedExpandablePanel2.TitleStyle.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.checkedExpandablePanel2.TitleStyle.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.checkedExpandablePanel2.TitleStyle.GradientAngle = 90;
            this.checkedExpandablePanel2.TitleText = "Title Bar";
            // 
            // checkedExpandablePanel1
            // 
            this.checkedExpandablePanel1.CanvasColor = System.Drawing.SystemColors.Control;
            this.checkedExpandablePanel1.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.checkedExpandablePanel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.checkedExpandablePanel1.Expanded = false;
            this.checkedExpandablePanel1.ExpandedBounds = new System.Drawing.Rectangle(0, 0, 693, 59);
            this.checkedExpandablePanel1.HideControlsWhenCollapsed = true;
            this.checkedExpandablePanel1.IsChecked = false;
            this.checkedExpandablePanel1.Location = new System.Drawing.Point(0, 0);
            this.checkedExpandablePanel1.Margin = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.checkedExpandablePanel1.Name = "checkedExpandablePanel1";
            this.checkedExpandablePanel1.Size = new System.Drawing.Size(693, 26);
            this.checkedExpandablePanel1.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.checkedExpandablePanel1.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.checkedExpandablePanel1.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.checkedExpandablePanel1.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.ItemText;
            this.checkedExpandablePanel1.Style.GradientAngle = 90;
            this.checkedExpandablePanel1.TabIndex = 0;
            this.checkedExpandablePanel1.TitleStyle.Alignment = System.Drawing.StringAlignment.Center;
            this.checkedExpandablePanel1.TitleStyle.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.checkedExpandablePanel1.TitleStyle.Border = DevComponents.DotNetBar.eBorderType.RaisedInner;
            this.checkedExpandablePanel1.TitleStyle.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.checkedExpandablePanel1.TitleStyle.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.checkedExpandablePanel1.TitleStyle.GradientAngle = 90;
            this.checkedExpandablePanel1.TitleText = "Title Bar";
            // 
            // chkAll
            // 
            this.chkAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.chkAll.AutoSize = true;
            this.chkAll.Checked = true;
            this.chkAll.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkAll.Location = new System.Drawing.Point(560, 8);
            this.chkAll.Name = "chkAll";
            this.chkAll.Size = new System.Drawing.Size(130, 19);
            this.chkAll.TabIndex = 4;
            this.chkAll.Text = "Select all partitions";
            this.chkAll.UseVisualStyleBackColor = true;
            this.chkAll.CheckedChanged += new System.EventHandler(this.chkAll_CheckedChanged);
            // 
            // panel2
            // 
            this.panel2.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.panel2.Controls.Add(this.chkAll);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel2.Location = new System.Drawing.Point(3, 41);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(693, 30);
            this.panel2.TabIndex = 5;
            // 
            // LucentPartitionPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.labelX1);
            this.Font = new System.Drawing.Font("Arial", 9F);
            this.Name = "LucentPartitionPanel";
            this.Padding = new System.Windows.Forms.Padding(3);
            this.Size = new System.Drawing.Size(699, 444);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private DevComponents.DotNetBar.LabelX labelX1;
        private DevComponents.DotNetBar.PanelEx panel1;
        private CheckedExpandablePanel checkedExpandablePanel4;
        private CheckedExpandablePanel checkedExpandablePanel3;
        private CheckedExpandablePanel checkedExpandablePanel2;
        private CheckedExpandablePanel checkedExpandablePanel1;
        private System.Windows.Forms.CheckBox chkAll;
        private DevComponents.DotNetBar.PanelEx panel2;
    }
}
