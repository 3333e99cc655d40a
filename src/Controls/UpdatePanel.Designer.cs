namespace DalneTec.Controls
{
    partial class UpdatePanel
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
            this.panelEx1 = new DevComponents.DotNetBar.PanelEx();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.groupPanel1 = new DevComponents.DotNetBar.Controls.GroupPanel();
            this.labelX7 = new DevComponents.DotNetBar.LabelX();
            this.labelX5 = new DevComponents.DotNetBar.LabelX();
            this.labelX6 = new DevComponents.DotNetBar.LabelX();
            this.textBoxLatestVer = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.textBoxCurrentVer = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.btnGo = new DevComponents.DotNetBar.ButtonX();
            this.chkAutoupdate = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.labelX4 = new DevComponents.DotNetBar.LabelX();
            this.lbExpDate = new DevComponents.DotNetBar.LabelX();
            this.txtUpdateUri = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.txtDownloadPath = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.labelX3 = new DevComponents.DotNetBar.LabelX();
            this.panelEx1.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.groupPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelEx1
            // 
            this.panelEx1.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelEx1.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.panelEx1.Controls.Add(this.tableLayoutPanel1);
            this.panelEx1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelEx1.Font = new System.Drawing.Font("Arial", 9F);
            this.panelEx1.Location = new System.Drawing.Point(0, 0);
            this.panelEx1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.panelEx1.Name = "panelEx1";
            this.panelEx1.Size = new System.Drawing.Size(903, 520);
            this.panelEx1.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelEx1.Style.BackColor1.Color = System.Drawing.Color.White;
            this.panelEx1.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.panelEx1.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelEx1.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelEx1.Style.GradientAngle = 90;
            this.panelEx1.TabIndex = 0;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 4;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 154F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100F));
            this.tableLayoutPanel1.Controls.Add(this.groupPanel1, 1, 5);
            this.tableLayoutPanel1.Controls.Add(this.labelX4, 1, 3);
            this.tableLayoutPanel1.Controls.Add(this.lbExpDate, 2, 2);
            this.tableLayoutPanel1.Controls.Add(this.txtUpdateUri, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.txtDownloadPath, 1, 4);
            this.tableLayoutPanel1.Controls.Add(this.labelX3, 1, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Font = new System.Drawing.Font("Arial", 9F);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 8;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 80F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 32F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 50F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 70F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(903, 520);
            this.tableLayoutPanel1.TabIndex = 9;
            // 
            // groupPanel1
            // 
            this.groupPanel1.BackColor = System.Drawing.Color.White;
            this.groupPanel1.CanvasColor = System.Drawing.SystemColors.Control;
            this.groupPanel1.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.tableLayoutPanel1.SetColumnSpan(this.groupPanel1, 2);
            this.groupPanel1.Controls.Add(this.labelX7);
            this.groupPanel1.Controls.Add(this.labelX5);
            this.groupPanel1.Controls.Add(this.labelX6);
            this.groupPanel1.Controls.Add(this.textBoxLatestVer);
            this.groupPanel1.Controls.Add(this.textBoxCurrentVer);
            this.groupPanel1.Controls.Add(this.btnGo);
            this.groupPanel1.Controls.Add(this.chkAutoupdate);
            this.groupPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupPanel1.Font = new System.Drawing.Font("Arial", 9F);
            this.groupPanel1.Location = new System.Drawing.Point(103, 204);
            this.groupPanel1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.groupPanel1.Name = "groupPanel1";
            this.groupPanel1.Size = new System.Drawing.Size(697, 212);
            this.groupPanel1.Style.BackColor = System.Drawing.Color.White;
            this.groupPanel1.Style.BackColor2SchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
            this.groupPanel1.Style.BackColorGradientAngle = 90;
            this.groupPanel1.Style.BorderBottom = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.groupPanel1.Style.BorderBottomWidth = 1;
            this.groupPanel1.Style.BorderColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.groupPanel1.Style.BorderLeft = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.groupPanel1.Style.BorderLeftWidth = 1;
            this.groupPanel1.Style.BorderRight = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.groupPanel1.Style.BorderRightWidth = 1;
            this.groupPanel1.Style.BorderTop = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.groupPanel1.Style.BorderTopWidth = 1;
            this.groupPanel1.Style.CornerDiameter = 4;
            this.groupPanel1.Style.CornerType = DevComponents.DotNetBar.eCornerType.Rounded;
            this.groupPanel1.Style.TextAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Center;
            this.groupPanel1.Style.TextColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.groupPanel1.Style.TextLineAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Near;
            this.groupPanel1.StyleMouseDown.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.groupPanel1.StyleMouseOver.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.groupPanel1.TabIndex = 13;
            // 
            // labelX7
            // 
            this.labelX7.BackColor = System.Drawing.Color.White;
            this.labelX7.BackgroundStyle.BackColor = System.Drawing.Color.White;
            this.labelX7.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX7.Font = new System.Drawing.Font("Arial", 9F);
            this.labelX7.Location = new System.Drawing.Point(21, 142);
            this.labelX7.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.labelX7.Name = "labelX7";
            this.labelX7.Size = new System.Drawing.Size(127, 27);
            this.labelX7.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.labelX7.TabIndex = 24;
            this.labelX7.Text = "    Latest Version:";
            // 
            // labelX5
            // 
            this.labelX5.BackColor = System.Drawing.Color.White;
            this.labelX5.BackgroundStyle.BackColor = System.Drawing.Color.White;
            this.labelX5.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX5.Font = new System.Drawing.Font("Arial", 9F);
            this.labelX5.Location = new System.Drawing.Point(21, 89);
            this.labelX5.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.labelX5.Name = "labelX5";
            this.labelX5.Size = new System.Drawing.Size(127, 27);
            this.labelX5.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.labelX5.TabIndex = 23;
            this.labelX5.Text = "    Current Version:";
            // 
            // labelX6
            // 
            this.labelX6.BackColor = System.Drawing.Color.White;
            this.labelX6.BackgroundStyle.BackColor = System.Drawing.Color.White;
            this.labelX6.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX6.Font = new System.Drawing.Font("Arial", 9F);
            this.labelX6.Location = new System.Drawing.Point(4, 52);
            this.labelX6.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.labelX6.Name = "labelX6";
            this.labelX6.Size = new System.Drawing.Size(144, 23);
            this.labelX6.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.labelX6.TabIndex = 22;
            this.labelX6.Text = "Check for update:";
            // 
            // textBoxLatestVer
            // 
            this.textBoxLatestVer.BackColor = System.Drawing.Color.White;
            this.textBoxLatestVer.Border.Class = "TextBoxBorder";
            this.textBoxLatestVer.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.textBoxLatestVer.Font = new System.Drawing.Font("Arial", 9F);
            this.textBoxLatestVer.ForeColor = System.Drawing.SystemColors.ControlText;
            this.textBoxLatestVer.Location = new System.Drawing.Point(196, 142);
            this.textBoxLatestVer.Margin = new System.Windows.Forms.Padding(4);
            this.textBoxLatestVer.Name = "textBoxLatestVer";
            this.textBoxLatestVer.Size = new System.Drawing.Size(162, 21);
            this.textBoxLatestVer.TabIndex = 20;
            // 
            // textBoxCurrentVer
            // 
            this.textBoxCurrentVer.BackColor = System.Drawing.Color.White;
            this.textBoxCurrentVer.Border.Class = "TextBoxBorder";
            this.textBoxCurrentVer.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.textBoxCurrentVer.Font = new System.Drawing.Font("Arial", 9F);
            this.textBoxCurrentVer.ForeColor = System.Drawing.SystemColors.ControlText;
            this.textBoxCurrentVer.Location = new System.Drawing.Point(196, 89);
            this.textBoxCurrentVer.Margin = new System.Windows.Forms.Padding(4);
            this.textBoxCurrentVer.Name = "textBoxCurrentVer";
            this.textBoxCurrentVer.Size = new System.Drawing.Size(162, 21);
            this.textBoxCurrentVer.TabIndex = 18;
            this.textBoxCurrentVer.Text = "4.3.0 Build 0343";
            // 
            // btnGo
            // 
            this.btnGo.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnGo.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueWithBackground;
            this.btnGo.Font = new System.Drawing.Font("Arial", 9F);
            this.btnGo.Location = new System.Drawing.Point(432, 142);
            this.btnGo.Margin = new System.Windows.Forms.Padding(4);
            this.btnGo.Name = "btnGo";
            this.btnGo.Size = new System.Drawing.Size(100, 25);
            this.btnGo.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnGo.TabIndex = 17;
            this.btnGo.Text = "Update";
            this.btnGo.Click += new System.EventHandler(this.btnGo_Click);
            // 
            // chkAutoupdate
            // 
            this.chkAutoupdate.BackColor = System.Drawing.Color.Transparent;
            this.chkAutoupdate.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.chkAutoupdate.Checked = true;
            this.chkAutoupdate.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkAutoupdate.CheckValue = "Y";
            this.chkAutoupdate.Font = new System.Drawing.Font("Arial", 9F);
            this.chkAutoupdate.Location = new System.Drawing.Point(4, 13);
            this.chkAutoupdate.Margin = new System.Windows.Forms.Padding(4);
            this.chkAutoupdate.Name = "chkAutoupdate";
            this.chkAutoupdate.Size = new System.Drawing.Size(185, 31);
            this.chkAutoupdate.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.chkAutoupdate.TabIndex = 5;
            this.chkAutoupdate.Text = "Auto check and update";
            this.chkAutoupdate.CheckedChanged += new System.EventHandler(this.chkAutoupdate_CheckedChanged);
            // 
            // labelX4
            // 
            this.labelX4.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.tableLayoutPanel1.SetColumnSpan(this.labelX4, 2);
            this.labelX4.Font = new System.Drawing.Font("Arial", 9F);
            this.labelX4.Location = new System.Drawing.Point(103, 122);
            this.labelX4.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.labelX4.Name = "labelX4";
            this.labelX4.Size = new System.Drawing.Size(146, 22);
            this.labelX4.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.labelX4.TabIndex = 8;
            this.labelX4.Text = "Download path:";
            // 
            // lbExpDate
            // 
            this.lbExpDate.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lbExpDate.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lbExpDate.Font = new System.Drawing.Font("Arial", 9F);
            this.lbExpDate.Location = new System.Drawing.Point(257, 114);
            this.lbExpDate.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.lbExpDate.Name = "lbExpDate";
            this.lbExpDate.Size = new System.Drawing.Size(543, 1);
            this.lbExpDate.TabIndex = 9;
            this.lbExpDate.Visible = false;
            // 
            // txtUpdateUri
            // 
            this.txtUpdateUri.BackColor = System.Drawing.Color.White;
            this.txtUpdateUri.Border.Class = "TextBoxBorder";
            this.txtUpdateUri.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.tableLayoutPanel1.SetColumnSpan(this.txtUpdateUri, 2);
            this.txtUpdateUri.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtUpdateUri.Font = new System.Drawing.Font("Arial", 9F);
            this.txtUpdateUri.ForeColor = System.Drawing.SystemColors.ControlText;
            this.txtUpdateUri.Location = new System.Drawing.Point(124, 84);
            this.txtUpdateUri.Margin = new System.Windows.Forms.Padding(24, 4, 4, 4);
            this.txtUpdateUri.Name = "txtUpdateUri";
            this.txtUpdateUri.Size = new System.Drawing.Size(675, 21);
            this.txtUpdateUri.TabIndex = 11;
            this.txtUpdateUri.Text = "update.example";
            this.txtUpdateUri.Visible = false;
            // 
            // txtDownloadPath
            // 
            this.txtDownloadPath.BackColor = System.Drawing.Color.White;
            this.txtDownloadPath.Border.Class = "TextBoxBorder";
            this.txtDownloadPath.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.tableLayoutPanel1.SetColumnSpan(this.txtDownloadPath, 2);
            this.txtDownloadPath.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtDownloadPath.Font = new System.Drawing.Font("Arial", 9F);
            this.txtDownloadPath.ForeColor = System.Drawing.SystemColors.ControlText;
            this.txtDownloadPath.Location = new System.Drawing.Point(124, 154);
            this.txtDownloadPath.Margin = new System.Windows.Forms.Padding(24, 4, 4, 4);
            this.txtDownloadPath.Name = "txtDownloadPath";
            this.txtDownloadPath.Size = new System.Drawing.Size(675, 21);
            this.txtDownloadPath.TabIndex = 14;
            this.txtDownloadPath.Text = "C:\\ProgramData\\Garleto\\BranoRex\\Download";
            // 
            // labelX3
            // 
            this.labelX3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labelX3.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX3.Font = new System.Drawing.Font("Arial", 9F);
            this.labelX3.Location = new System.Drawing.Point(103, 54);
            this.labelX3.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.labelX3.Name = "labelX3";
            this.labelX3.Size = new System.Drawing.Size(148, 22);
            this.labelX3.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.labelX3.TabIndex = 5;
            this.labelX3.Text = "Check for update site:";
            this.labelX3.Visible = false;
            // 
            // UpdatePanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.panelEx1);
            this.Font = new System.Drawing.Font("Arial", 9F);
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.Name = "UpdatePanel";
            this.Size = new System.Drawing.Size(903, 520);
            this.panelEx1.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.groupPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private DevComponents.DotNetBar.PanelEx panelEx1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private DevComponents.DotNetBar.Controls.GroupPanel groupPanel1;
        private DevComponents.DotNetBar.LabelX labelX7;
        private DevComponents.DotNetBar.LabelX labelX5;
        private DevComponents.DotNetBar.LabelX labelX6;
        private DevComponents.DotNetBar.Controls.TextBoxX textBoxLatestVer;
        private DevComponents.DotNetBar.Controls.TextBoxX textBoxCurrentVer;
        private DevComponents.DotNetBar.ButtonX btnGo;
        private DevComponents.DotNetBar.Controls.CheckBoxX chkAutoupdate;
        private DevComponents.DotNetBar.LabelX labelX4;
        private DevComponents.DotNetBar.LabelX lbExpDate;
        private DevComponents.DotNetBar.Controls.TextBoxX txtUpdateUri;
        private DevComponents.DotNetBar.Controls.TextBoxX txtDownloadPath;
        private DevComponents.DotNetBar.LabelX labelX3;
    }
}
