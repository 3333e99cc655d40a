namespace DalneTec
{
    partial class CiscoNewPanel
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CiscoNewPanel));
            this.labelX1 = new DevComponents.DotNetBar.LabelX();
            this.txtConfigFile = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.btnBrowseConfig = new DevComponents.DotNetBar.ButtonX();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.groupPanel1 = new DevComponents.DotNetBar.Controls.GroupPanel();
            this.llConfig = new System.Windows.Forms.LinkLabel();
            this.cbBatchMode = new System.Windows.Forms.CheckBox();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.lblLucentNote = new DevComponents.DotNetBar.LabelX();
            this.lblCiscoNote = new DevComponents.DotNetBar.LabelX();
            this.lblCiscoTarget = new DevComponents.DotNetBar.LabelX();
            this.grpFtntTarget = new DevComponents.DotNetBar.Controls.GroupPanel();
            this.txtTargetIP = new DevComponents.Editors.IpAddressInput();
            this.lblTargetIP = new DevComponents.DotNetBar.LabelX();
            this.lblPassword = new DevComponents.DotNetBar.LabelX();
            this.lblUserName = new DevComponents.DotNetBar.LabelX();
            this.txtUserName = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.txtPassword = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.txtFtntTargetConfig = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.btnFtntTargetConfigBrowse = new DevComponents.DotNetBar.ButtonX();
            this.tableLayoutPanel1.SuspendLayout();
            this.groupPanel1.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.grpFtntTarget.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtTargetIP)).BeginInit();
            this.SuspendLayout();
            // 
            // labelX1
            // 
            this.labelX1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.tableLayoutPanel1.SetColumnSpan(this.labelX1, 3);
            this.labelX1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelX1.ForeColor = System.Drawing.Color.Black;
            this.labelX1.Location = new System.Drawing.Point(28, 83);
            this.labelX1.Name = "labelX1";
            this.labelX1.Size = new System.Drawing.Size(719, 19);
            this.labelX1.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.labelX1.TabIndex = 0;
            this.labelX1.Text = "<font color=\"#595959\"><b>Source Configuration File</b></font>";
            // 
            // txtConfigFile
            // 
            this.txtConfigFile.BackColor = System.Drawing.Color.White;
            this.txtConfigFile.Border.Class = "TextBoxBorder";
            this.txtConfigFile.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtConfigFile.ForeColor = System.Drawing.Color.Black;
            this.txtConfigFile.Location = new System.Drawing.Point(26, 38);
            this.txtConfigFile.Name = "txtConfigFile";
            this.txtConfigFile.Size = new System.Drawing.Size(486, 22);
            this.txtConfigFile.TabIndex = 1;
            // 
            // btnBrowseConfig
            // 
            this.btnBrowseConfig.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnBrowseConfig.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnBrowseConfig.Location = new System.Drawing.Point(546, 38);
            this.btnBrowseConfig.Name = "btnBrowseConfig";
            this.btnBrowseConfig.Size = new System.Drawing.Size(103, 23);
            this.btnBrowseConfig.TabIndex = 2;
            this.btnBrowseConfig.Text = "Browse...";
            this.btnBrowseConfig.Click += new System.EventHandler(this.btnBrowseConfig_Click);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 4;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 520F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 180F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Controls.Add(this.labelX1, 1, 3);
            this.tableLayoutPanel1.Controls.Add(this.groupPanel1, 1, 4);
            this.tableLayoutPanel1.Controls.Add(this.llConfig, 2, 1);
            this.tableLayoutPanel1.Controls.Add(this.cbBatchMode, 2, 2);
            this.tableLayoutPanel1.Controls.Add(this.flowLayoutPanel1, 1, 5);
            this.tableLayoutPanel1.Controls.Add(this.lblCiscoTarget, 1, 6);
            this.tableLayoutPanel1.Controls.Add(this.grpFtntTarget, 1, 7);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 9;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 85F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(750, 417);
            this.tableLayoutPanel1.TabIndex = 6;
            // 
            // groupPanel1
            // 
            this.groupPanel1.BackColor = System.Drawing.Color.Transparent;
            this.groupPanel1.CanvasColor = System.Drawing.Color.FromArgb(((int)(((byte)(237)))), ((int)(((byte)(237)))), ((int)(((byte)(237)))));
            this.groupPanel1.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.tableLayoutPanel1.SetColumnSpan(this.groupPanel1, 2);
            this.groupPanel1.Controls.Add(this.txtConfigFile);
            this.groupPanel1.Controls.Add(this.btnBrowseConfig);
            this.groupPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupPanel1.Location = new System.Drawing.Point(28, 108);
            this.groupPanel1.Name = "groupPanel1";
            this.groupPanel1.Size = new System.Drawing.Size(694, 94);
            this.groupPanel1.Style.BackColor = System.Drawing.Color.White;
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
            this.groupPanel1.TabIndex = 2;
            // 
            // llConfig
            // 
            this.llConfig.AutoSize = true;
            this.llConfig.Location = new System.Drawing.Point(548, 25);
            this.llConfig.Name = "llConfig";
            this.llConfig.Size = new System.Drawing.Size(139, 15);
            this.llConfig.TabIndex = 3;
            this.llConfig.TabStop = true;
            this.llConfig.Text = "How to get configuration";
            this.llConfig.Visible = false;
            this.llConfig.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llConfig_LinkClicked);
            // 
            // cbBatchMode
            // 
            this.cbBatchMode.AutoSize = true;
            this.cbBatchMode.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cbBatchMode.Location = new System.Drawing.Point(548, 53);
            this.cbBatchMode.Name = "cbBatchMode";
            this.cbBatchMode.Size = new System.Drawing.Size(174, 24);
            this.cbBatchMode.TabIndex = 4;
            this.cbBatchMode.Text = "Retail Branch Batch Mode";
            this.cbBatchMode.UseVisualStyleBackColor = true;
            this.cbBatchMode.CheckedChanged += new System.EventHandler(this.cbBatchMode_CheckedChanged);
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.lblLucentNote);
            this.flowLayoutPanel1.Controls.Add(this.lblCiscoNote);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(28, 208);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(514, 79);
            this.flowLayoutPanel1.TabIndex = 6;
            // 
            // lblLucentNote
            // 
            this.lblLucentNote.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblLucentNote.ForeColor = System.Drawing.Color.Black;
            this.lblLucentNote.Location = new System.Drawing.Point(3, 3);
            this.lblLucentNote.Name = "lblLucentNote";
            this.lblLucentNote.Size = new System.Drawing.Size(514, 46);
            this.lblLucentNote.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.lblLucentNote.TabIndex = 5;
            this.lblLucentNote.Text = "<font color=\"#595959\">The Source Configuration Folder contains the Perl export script output and has 3 subfolders: Device, Policies, and Policy_Components</font>";
            this.lblLucentNote.TextLineAlignment = System.Drawing.StringAlignment.Near;
            this.lblLucentNote.Visible = false;
            // 
            // lblCiscoNote
            // 
            this.lblCiscoNote.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblCiscoNote.ForeColor = System.Drawing.Color.Black;
            this.lblCiscoNote.Location = new System.Drawing.Point(3, 55);
            this.lblCiscoNote.Name = "lblCiscoNote";
            this.lblCiscoNote.Size = new System.Drawing.Size(514, 56);
            this.lblCiscoNote.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.lblCiscoNote.TabIndex = 6;
            this.lblCiscoNote.Text = resources.GetString("lblCiscoNote.Text");
            this.lblCiscoNote.TextLineAlignment = System.Drawing.StringAlignment.Near;
            this.lblCiscoNote.Visible = false;
            // 
            // lblCiscoTarget
            // 
            this.lblCiscoTarget.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.tableLayoutPanel1.SetColumnSpan(this.lblCiscoTarget, 3);
            this.lblCiscoTarget.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblCiscoTarget.ForeColor = System.Drawing.Color.Black;
            this.lblCiscoTarget.Location = new System.Drawing.Point(28, 293);
            this.lblCiscoTarget.Name = "lblCiscoTarget";
            this.lblCiscoTarget.Size = new System.Drawing.Size(719, 19);
            this.lblCiscoTarget.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.lblCiscoTarget.TabIndex = 7;
            this.lblCiscoTarget.Text = "<font color=\"#595959\"><b>Target Configuration File</b></font>";
            // 
            // grpFtntTarget
            // 
            this.grpFtntTarget.BackColor = System.Drawing.Color.Transparent;
            this.grpFtntTarget.CanvasColor = System.Drawing.Color.FromArgb(((int)(((byte)(237)))), ((int)(((byte)(237)))), ((int)(((byte)(237)))));
            this.grpFtntTarget.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.tableLayoutPanel1.SetColumnSpan(this.grpFtntTarget, 2);
            this.grpFtntTarget.Controls.Add(this.txtTargetIP);
            this.grpFtntTarget.Controls.Add(this.lblTargetIP);
            this.grpFtntTarget.Controls.Add(this.lblPassword);
            this.grpFtntTarget.Controls.Add(this.lblUserName);
            this.grpFtntTarget.Controls.Add(this.txtUserName);
            this.grpFtntTarget.Controls.Add(this.txtPassword);
            this.grpFtntTarget.Controls.Add(this.txtFtntTargetConfig);
            this.grpFtntTarget.Controls.Add(this.btnFtntTargetConfigBrowse);
            this.grpFtntTarget.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grpFtntTarget.Location = new System.Drawing.Point(28, 318);
            this.grpFtntTarget.Name = "grpFtntTarget";
            this.grpFtntTarget.Size = new System.Drawing.Size(694, 94);
            this.grpFtntTarget.Style.BackColor = System.Drawing.Color.White;
            this.grpFtntTarget.Style.BackColorGradientAngle = 90;
            this.grpFtntTarget.Style.BorderBottom = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.grpFtntTarget.Style.BorderBottomWidth = 1;
            this.grpFtntTarget.Style.BorderColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.grpFtntTarget.Style.BorderLeft = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.grpFtntTarget.Style.BorderLeftWidth = 1;
            this.grpFtntTarget.Style.BorderRight = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.grpFtntTarget.Style.BorderRightWidth = 1;
            this.grpFtntTarget.Style.BorderTop = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.grpFtntTarget.Style.BorderTopWidth = 1;
            this.grpFtntTarget.Style.CornerDiameter = 4;
            this.grpFtntTarget.Style.CornerType = DevComponents.DotNetBar.eCornerType.Rounded;
            this.grpFtntTarget.Style.TextAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Center;
            this.grpFtntTarget.Style.TextColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.grpFtntTarget.Style.TextLineAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Near;
            this.grpFtntTarget.StyleMouseDown.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.grpFtntTarget.StyleMouseOver.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.grpFtntTarget.TabIndex = 8;
            this.grpFtntTarget.Visible = false;
            // 
            // txtTargetIP
            // 
            this.txtTargetIP.AutoOverwrite = true;
            this.txtTargetIP.BackgroundStyle.BackColor = System.Drawing.Color.White;
            this.txtTargetIP.BackgroundStyle.Class = "TextBoxBorder";
            this.txtTargetIP.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtTargetIP.Location = new System.Drawing.Point(26, 45);
            this.txtTargetIP.Name = "txtTargetIP";
            this.txtTargetIP.Size = new System.Drawing.Size(160, 21);
            this.txtTargetIP.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.txtTargetIP.TabIndex = 9;
            this.txtTargetIP.Visible = false;
            // 
            // lblTargetIP
            // 
            this.lblTargetIP.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblTargetIP.Location = new System.Drawing.Point(26, 20);
            this.lblTargetIP.Name = "lblTargetIP";
            this.lblTargetIP.Size = new System.Drawing.Size(106, 23);
            this.lblTargetIP.TabIndex = 8;
            this.lblTargetIP.Text = "Device IP";
            this.lblTargetIP.Visible = false;
            // 
            // lblPassword
            // 
            this.lblPassword.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblPassword.Location = new System.Drawing.Point(456, 20);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.Size = new System.Drawing.Size(75, 23);
            this.lblPassword.TabIndex = 7;
            this.lblPassword.Text = "Password";
            this.lblPassword.Visible = false;
            // 
            // lblUserName
            // 
            this.lblUserName.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblUserName.Location = new System.Drawing.Point(226, 20);
            this.lblUserName.Name = "lblUserName";
            this.lblUserName.Size = new System.Drawing.Size(75, 23);
            this.lblUserName.TabIndex = 6;
            this.lblUserName.Text = "User Name";
            this.lblUserName.Visible = false;
            // 
            // txtUserName
            // 
            this.txtUserName.BackColor = System.Drawing.Color.White;
            this.txtUserName.Border.Class = "TextBoxBorder";
            this.txtUserName.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtUserName.ForeColor = System.Drawing.Color.Black;
            this.txtUserName.Location = new System.Drawing.Point(226, 45);
            this.txtUserName.Name = "txtUserName";
            this.txtUserName.Size = new System.Drawing.Size(190, 22);
            this.txtUserName.TabIndex = 4;
            this.txtUserName.Visible = false;
            // 
            // txtPassword
            // 
            this.txtPassword.BackColor = System.Drawing.Color.White;
            this.txtPassword.Border.Class = "TextBoxBorder";
            this.txtPassword.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtPassword.ForeColor = System.Drawing.Color.Black;
            this.txtPassword.Location = new System.Drawing.Point(456, 45);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.Size = new System.Drawing.Size(190, 22);
            this.txtPassword.TabIndex = 3;
            this.txtPassword.UseSystemPasswordChar = true;
            this.txtPassword.Visible = false;
            // 
            // txtFtntTargetConfig
            // 
            this.txtFtntTargetConfig.BackColor = System.Drawing.Color.White;
            this.txtFtntTargetConfig.Border.Class = "TextBoxBorder";
            this.txtFtntTargetConfig.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtFtntTargetConfig.ForeColor = System.Drawing.Color.Black;
            this.txtFtntTargetConfig.Location = new System.Drawing.Point(26, 38);
            this.txtFtntTargetConfig.Name = "txtFtntTargetConfig";
            this.txtFtntTargetConfig.Size = new System.Drawing.Size(486, 22);
            this.txtFtntTargetConfig.TabIndex = 1;
            // 
            // btnFtntTargetConfigBrowse
            // 
            this.btnFtntTargetConfigBrowse.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnFtntTargetConfigBrowse.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnFtntTargetConfigBrowse.Location = new System.Drawing.Point(546, 38);
            this.btnFtntTargetConfigBrowse.Name = "btnFtntTargetConfigBrowse";
            this.btnFtntTargetConfigBrowse.Size = new System.Drawing.Size(103, 23);
            this.btnFtntTargetConfigBrowse.TabIndex = 2;
            this.btnFtntTargetConfigBrowse.Text = "Browse...";
            this.btnFtntTargetConfigBrowse.Click += new System.EventHandler(this.btnTargetConfigBrowse_Click);
            // 
            // CiscoNewPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Font = new System.Drawing.Font("Arial", 9F);
            this.Name = "CiscoNewPanel";
            this.Size = new System.Drawing.Size(750, 417);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.groupPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.grpFtntTarget.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.txtTargetIP)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevComponents.DotNetBar.LabelX labelX1;
        private DevComponents.DotNetBar.Controls.TextBoxX txtConfigFile;
        private DevComponents.DotNetBar.ButtonX btnBrowseConfig;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private DevComponents.DotNetBar.Controls.GroupPanel groupPanel1;
        private System.Windows.Forms.LinkLabel llConfig;
        private System.Windows.Forms.CheckBox cbBatchMode;
        private DevComponents.DotNetBar.LabelX lblLucentNote;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private DevComponents.DotNetBar.LabelX lblCiscoNote;
        private DevComponents.DotNetBar.LabelX lblCiscoTarget;
        private DevComponents.DotNetBar.Controls.GroupPanel grpFtntTarget;
        private DevComponents.DotNetBar.ButtonX btnFtntTargetConfigBrowse;
        private DevComponents.DotNetBar.Controls.TextBoxX txtFtntTargetConfig;
        private DevComponents.DotNetBar.LabelX lblTargetIP;
        private DevComponents.DotNetBar.LabelX lblPassword;
        private DevComponents.DotNetBar.LabelX lblUserName;
        private DevComponents.DotNetBar.Controls.TextBoxX txtUserName;
        private DevComponents.DotNetBar.Controls.TextBoxX txtPassword;
        private DevComponents.Editors.IpAddressInput txtTargetIP;
    }
}
