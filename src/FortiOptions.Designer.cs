namespace DalneTec
{
    partial class FortiOptions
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
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.rdoFortiOS5 = new System.Windows.Forms.RadioButton();
            this.chkConvertGP = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.chkIgnorePolicy = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.chkOutputPolicy = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.rdoFortiOS4 = new System.Windows.Forms.RadioButton();
            this.chkMpaObj2Itf = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.chkDiscardUnused = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.lblFortiOSVer = new DevComponents.DotNetBar.LabelX();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.BackColor = System.Drawing.Color.Transparent;
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 41F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.Controls.Add(this.rdoFortiOS5, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.chkConvertGP, 0, 7);
            this.tableLayoutPanel1.Controls.Add(this.chkIgnorePolicy, 0, 6);
            this.tableLayoutPanel1.Controls.Add(this.chkOutputPolicy, 0, 4);
            this.tableLayoutPanel1.Controls.Add(this.rdoFortiOS4, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.chkMpaObj2Itf, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.chkDiscardUnused, 1, 5);
            this.tableLayoutPanel1.Controls.Add(this.lblFortiOSVer, 0, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 9;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 35F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 35F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 35F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(699, 375);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // rdoFortiOS5
            // 
            this.rdoFortiOS5.Checked = true;
            this.rdoFortiOS5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rdoFortiOS5.Location = new System.Drawing.Point(44, 74);
            this.rdoFortiOS5.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.rdoFortiOS5.Name = "rdoFortiOS5";
            this.rdoFortiOS5.Size = new System.Drawing.Size(838, 27);
            this.rdoFortiOS5.TabIndex = 9;
            this.rdoFortiOS5.TabStop = true;
            this.rdoFortiOS5.Text = "FortiOS 5.x";
            this.rdoFortiOS5.UseVisualStyleBackColor = true;
            // 
            // chkConvertGP
            // 
            this.chkConvertGP.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.tableLayoutPanel1.SetColumnSpan(this.chkConvertGP, 2);
            this.chkConvertGP.Dock = System.Windows.Forms.DockStyle.Fill;
            this.chkConvertGP.Location = new System.Drawing.Point(3, 269);
            this.chkConvertGP.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.chkConvertGP.Name = "chkConvertGP";
            this.chkConvertGP.Size = new System.Drawing.Size(879, 32);
            this.chkConvertGP.TabIndex = 8;
            this.chkConvertGP.Text = "Convert group policy (header_text for rule):";
            this.chkConvertGP.TextColor = System.Drawing.Color.Black;
            // 
            // chkIgnorePolicy
            // 
            this.chkIgnorePolicy.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.tableLayoutPanel1.SetColumnSpan(this.chkIgnorePolicy, 2);
            this.chkIgnorePolicy.Dock = System.Windows.Forms.DockStyle.Fill;
            this.chkIgnorePolicy.Location = new System.Drawing.Point(3, 229);
            this.chkIgnorePolicy.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.chkIgnorePolicy.Name = "chkIgnorePolicy";
            this.chkIgnorePolicy.Size = new System.Drawing.Size(879, 32);
            this.chkIgnorePolicy.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.chkIgnorePolicy.TabIndex = 6;
            this.chkIgnorePolicy.Text = "Ignore policies with \"from and to\" the same interface";
            this.chkIgnorePolicy.TextColor = System.Drawing.Color.Black;
            // 
            // chkOutputPolicy
            // 
            this.chkOutputPolicy.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.tableLayoutPanel1.SetColumnSpan(this.chkOutputPolicy, 2);
            this.chkOutputPolicy.Dock = System.Windows.Forms.DockStyle.Fill;
            this.chkOutputPolicy.Location = new System.Drawing.Point(3, 149);
            this.chkOutputPolicy.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.chkOutputPolicy.Name = "chkOutputPolicy";
            this.chkOutputPolicy.Size = new System.Drawing.Size(879, 32);
            this.chkOutputPolicy.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.chkOutputPolicy.TabIndex = 4;
            this.chkOutputPolicy.Text = "Output the objects used by a rule grouped with the assosisated CLI \"filewall policy\" stanza.";
            this.chkOutputPolicy.TextColor = System.Drawing.Color.Black;
            this.chkOutputPolicy.Visible = false;
            this.chkOutputPolicy.CheckedChanged += new System.EventHandler(this.chkOutputPolicy_CheckedChanged);
            // 
            // rdoFortiOS4
            // 
            this.rdoFortiOS4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rdoFortiOS4.Location = new System.Drawing.Point(44, 39);
            this.rdoFortiOS4.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.rdoFortiOS4.Name = "rdoFortiOS4";
            this.rdoFortiOS4.Size = new System.Drawing.Size(838, 27);
            this.rdoFortiOS4.TabIndex = 2;
            this.rdoFortiOS4.Text = "FortiOS 4.x";
            this.rdoFortiOS4.UseVisualStyleBackColor = true;
            // 
            // chkMpaObj2Itf
            // 
            this.chkMpaObj2Itf.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.tableLayoutPanel1.SetColumnSpan(this.chkMpaObj2Itf, 2);
            this.chkMpaObj2Itf.Dock = System.Windows.Forms.DockStyle.Fill;
            this.chkMpaObj2Itf.Location = new System.Drawing.Point(3, 109);
            this.chkMpaObj2Itf.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.chkMpaObj2Itf.Name = "chkMpaObj2Itf";
            this.chkMpaObj2Itf.Size = new System.Drawing.Size(879, 32);
            this.chkMpaObj2Itf.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.chkMpaObj2Itf.TabIndex = 3;
            this.chkMpaObj2Itf.Text = "Map the objects to interfaces";
            this.chkMpaObj2Itf.TextColor = System.Drawing.Color.Black;
            this.chkMpaObj2Itf.CheckValueChanged += new System.EventHandler(this.chkMpaObj2Itf_CheckValueChanged);
            // 
            // chkDiscardUnused
            // 
            this.chkDiscardUnused.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.chkDiscardUnused.Dock = System.Windows.Forms.DockStyle.Fill;
            this.chkDiscardUnused.Location = new System.Drawing.Point(44, 189);
            this.chkDiscardUnused.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.chkDiscardUnused.Name = "chkDiscardUnused";
            this.chkDiscardUnused.Size = new System.Drawing.Size(838, 32);
            this.chkDiscardUnused.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.chkDiscardUnused.TabIndex = 5;
            this.chkDiscardUnused.Text = "Discard the unused service address and schedule objects";
            this.chkDiscardUnused.TextColor = System.Drawing.Color.Black;
            this.chkDiscardUnused.Visible = false;
            // 
            // lblFortiOSVer
            // 
            this.lblFortiOSVer.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.tableLayoutPanel1.SetColumnSpan(this.lblFortiOSVer, 2);
            this.lblFortiOSVer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblFortiOSVer.ForeColor = System.Drawing.Color.Black;
            this.lblFortiOSVer.Location = new System.Drawing.Point(3, 4);
            this.lblFortiOSVer.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.lblFortiOSVer.Name = "lblFortiOSVer";
            this.lblFortiOSVer.Size = new System.Drawing.Size(879, 27);
            this.lblFortiOSVer.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.lblFortiOSVer.TabIndex = 7;
            this.lblFortiOSVer.Text = "FortiGate OS Version";
            // 
            // FortiOptions
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Font = new System.Drawing.Font("Arial", 9F);
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.Name = "FortiOptions";
            this.Size = new System.Drawing.Size(699, 375);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private DevComponents.DotNetBar.Controls.CheckBoxX chkMpaObj2Itf;
        private DevComponents.DotNetBar.Controls.CheckBoxX chkIgnorePolicy;
        private DevComponents.DotNetBar.Controls.CheckBoxX chkOutputPolicy;
        private DevComponents.DotNetBar.Controls.CheckBoxX chkDiscardUnused;
        private DevComponents.DotNetBar.LabelX lblFortiOSVer;
        private DevComponents.DotNetBar.Controls.CheckBoxX chkConvertGP;
        private System.Windows.Forms.RadioButton rdoFortiOS4;
        private System.Windows.Forms.RadioButton rdoFortiOS5;
    }
}
