namespace DalneTec.Forms
{
    partial class InterfaceMappingItemDialog
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private DevComponents.DotNetBar.Controls.ComboBoxEx cmbOutsideItf;
        private DevComponents.DotNetBar.LabelX lblLornelioPort;
        private DevComponents.Editors.IpAddressInput txtIP;
        private DevComponents.DotNetBar.LabelX lblIP;
        private DevComponents.Editors.IpAddressInput txtNetmask;
        private DevComponents.DotNetBar.LabelX lblMask;
        private DevComponents.DotNetBar.LabelX lblInterface;
        private DevComponents.DotNetBar.ButtonX btnCancel;
        private DevComponents.DotNetBar.ButtonX btnOK;
        private DevComponents.DotNetBar.Controls.ComboBoxEx cmbInterface;
        private DevComponents.DotNetBar.Controls.ComboBoxEx cmbVdom;
        private DevComponents.DotNetBar.LabelX lbVdom;
        private DevComponents.DotNetBar.Controls.TextBoxX txtAlias;
        private DevComponents.DotNetBar.LabelX lblAlias;
        private DevComponents.DotNetBar.LabelX lblStatus;
        private DevComponents.DotNetBar.Controls.ComboBoxEx cmbStatus;
        private DevComponents.DotNetBar.LabelX lblType;
        private DevComponents.DotNetBar.Controls.ComboBoxEx cmbType;
        private DevComponents.DotNetBar.LabelX lblAggMember;
        private DevComponents.DotNetBar.ButtonX btnAddMember;
        private DevComponents.DotNetBar.ButtonX btnDelMember;
        private DevComponents.DotNetBar.Controls.ComboBoxEx cmbMember1;
        private DevComponents.DotNetBar.Controls.ComboBoxEx cmbMember2;
        private DevComponents.DotNetBar.Controls.ComboBoxEx cmbMember3;
        private DevComponents.DotNetBar.Controls.ComboBoxEx cmbMember4;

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
        private void InitializeComponent()
        {
            this.cmbOutsideItf = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.lblLornelioPort = new DevComponents.DotNetBar.LabelX();
            this.txtIP = new DevComponents.Editors.IpAddressInput();
            this.lblIP = new DevComponents.DotNetBar.LabelX();
            this.txtNetmask = new DevComponents.Editors.IpAddressInput();
            this.lblMask = new DevComponents.DotNetBar.LabelX();
            this.lblInterface = new DevComponents.DotNetBar.LabelX();
            this.btnCancel = new DevComponents.DotNetBar.ButtonX();
            this.btnOK = new DevComponents.DotNetBar.ButtonX();
            this.cmbInterface = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.cmbVdom = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.lbVdom = new DevComponents.DotNetBar.LabelX();
            this.txtAlias = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.lblAlias = new DevComponents.DotNetBar.LabelX();
            this.lblStatus = new DevComponents.DotNetBar.LabelX();
            this.cmbStatus = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.lblType = new DevComponents.DotNetBar.LabelX();
            this.cmbType = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.lblAggMember = new DevComponents.DotNetBar.LabelX();
            this.btnAddMember = new DevComponents.DotNetBar.ButtonX();
            this.btnDelMember = new DevComponents.DotNetBar.ButtonX();
            this.cmbMember1 = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.cmbMember2 = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.cmbMember3 = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.cmbMember4 = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            ((System.ComponentModel.ISupportInitialize)(this.txtIP)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtNetmask)).BeginInit();
            this.SuspendLayout();
            // 
            // cmbOutsideItf
            // 
            this.cmbOutsideItf.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.cmbOutsideItf.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.cmbOutsideItf.DisplayMember = "Text";
            this.cmbOutsideItf.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cmbOutsideItf.ForeColor = System.Drawing.Color.Black;
            this.cmbOutsideItf.FormattingEnabled = true;
            this.cmbOutsideItf.ItemHeight = 15;
            this.cmbOutsideItf.Location = new System.Drawing.Point(130, 48);
            this.cmbOutsideItf.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.cmbOutsideItf.Name = "cmbOutsideItf";
            this.cmbOutsideItf.Size = new System.Drawing.Size(206, 21);
            this.cmbOutsideItf.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.cmbOutsideItf.TabIndex = 5;
            // 
            // lblLornelioPort
            // 
            // 
            // 
            // 
            this.lblLornelioPort.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblLornelioPort.ForeColor = System.Drawing.Color.Black;
            this.lblLornelioPort.Location = new System.Drawing.Point(13, 48);
            this.lblLornelioPort.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.lblLornelioPort.Name = "lblLornelioPort";
            this.lblLornelioPort.Size = new System.Drawing.Size(111, 25);
            this.lblLornelioPort.TabIndex = 4;
            this.lblLornelioPort.Text = "GaldaviaGate Interface";
            // 
            // txtIP
            // 
            // 
            // 
            // 
            this.txtIP.AutoOverwrite = true;
            this.txtIP.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
            // 
            // 
            // 
            this.txtIP.BackgroundStyle.Class = "TextBoxBorder";
            this.txtIP.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtIP.ForeColor = System.Drawing.Color.Black;
            this.txtIP.Location = new System.Drawing.Point(130, 118);
            this.txtIP.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.txtIP.Name = "txtIP";
            this.txtIP.Size = new System.Drawing.Size(207, 21);
            this.txtIP.TabIndex = 7;
            // 
            // lblIP
            // 
            // 
            // 
            // 
            this.lblIP.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblIP.ForeColor = System.Drawing.Color.Black;
            this.lblIP.Location = new System.Drawing.Point(13, 118);
            this.lblIP.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.lblIP.Name = "lblIP";
            this.lblIP.Size = new System.Drawing.Size(97, 25);
            this.lblIP.TabIndex = 6;
            this.lblIP.Text = "IP Address";
            // 
            // txtNetmask
            // 
            // 
            // 
            // 
            this.txtNetmask.AutoOverwrite = true;
            this.txtNetmask.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
            // 
            // 
            // 
            this.txtNetmask.BackgroundStyle.Class = "TextBoxBorder";
            this.txtNetmask.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtNetmask.ForeColor = System.Drawing.Color.Black;
            this.txtNetmask.Location = new System.Drawing.Point(130, 153);
            this.txtNetmask.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.txtNetmask.Name = "txtNetmask";
            this.txtNetmask.Size = new System.Drawing.Size(207, 21);
            this.txtNetmask.TabIndex = 9;
            // 
            // lblMask
            // 
            // 
            // 
            // 
            this.lblMask.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblMask.ForeColor = System.Drawing.Color.Black;
            this.lblMask.Location = new System.Drawing.Point(13, 153);
            this.lblMask.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.lblMask.Name = "lblMask";
            this.lblMask.Size = new System.Drawing.Size(97, 25);
            this.lblMask.TabIndex = 8;
            this.lblMask.Text = "Netmask:";
            // 
            // lblInterface
            // 
            // 
            // 
            // 
            this.lblInterface.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblInterface.ForeColor = System.Drawing.Color.Black;
            this.lblInterface.Location = new System.Drawing.Point(11, 83);
            this.lblInterface.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.lblInterface.Name = "lblInterface";
            this.lblInterface.Size = new System.Drawing.Size(97, 25);
            this.lblInterface.TabIndex = 2;
            this.lblInterface.Text = "Source Interface";
            // 
            // btnCancel
            // 
            this.btnCancel.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
            this.btnCancel.CausesValidation = false;
            this.btnCancel.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueWithBackground;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(567, 354);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(89, 28);
            this.btnCancel.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnCancel.TabIndex = 15;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOK
            // 
            this.btnOK.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
            this.btnOK.BackColor = System.Drawing.Color.White;
            this.btnOK.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueWithBackground;
            this.btnOK.Location = new System.Drawing.Point(456, 354);
            this.btnOK.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(94, 28);
            this.btnOK.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnOK.TabIndex = 14;
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // cmbInterface
            // 
            this.cmbInterface.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Append;
            this.cmbInterface.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.cmbInterface.DisplayMember = "Text";
            this.cmbInterface.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cmbInterface.ForeColor = System.Drawing.Color.Black;
            this.cmbInterface.FormattingEnabled = true;
            this.cmbInterface.ItemHeight = 15;
            this.cmbInterface.Location = new System.Drawing.Point(130, 83);
            this.cmbInterface.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.cmbInterface.Name = "cmbInterface";
            this.cmbInterface.Size = new System.Drawing.Size(207, 21);
            this.cmbInterface.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.cmbInterface.TabIndex = 3;
            this.cmbInterface.SelectedIndexChanged += new System.EventHandler(this.cmbInterface_SelectedIndexChanged);
            // 
            // cmbVdom
            // 
            this.cmbVdom.DisplayMember = "Text";
            this.cmbVdom.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cmbVdom.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbVdom.ForeColor = System.Drawing.Color.Black;
            this.cmbVdom.FormattingEnabled = true;
            this.cmbVdom.ItemHeight = 15;
            this.cmbVdom.Location = new System.Drawing.Point(130, 13);
            this.cmbVdom.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.cmbVdom.Name = "cmbVdom";
            this.cmbVdom.Size = new System.Drawing.Size(206, 21);
            this.cmbVdom.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.cmbVdom.TabIndex = 1;
            this.cmbVdom.TabStop = false;
            this.cmbVdom.SelectedIndexChanged += new System.EventHandler(this.cmbVdom_SelectedIndexChanged);
            // 
            // lbVdom
            // 
            // 
            // 
            // 
            this.lbVdom.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lbVdom.ForeColor = System.Drawing.Color.Black;
            this.lbVdom.Location = new System.Drawing.Point(12, 13);
            this.lbVdom.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.lbVdom.Name = "lbVdom";
            this.lbVdom.Size = new System.Drawing.Size(97, 25);
            this.lbVdom.TabIndex = 0;
            this.lbVdom.Text = "VDOM";
            // 
            // txtAlias
            // 
            this.txtAlias.BackColor = System.Drawing.Color.White;
            // 
            // 
            // 
            this.txtAlias.Border.Class = "TextBoxBorder";
            this.txtAlias.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtAlias.ForeColor = System.Drawing.Color.Black;
            this.txtAlias.Location = new System.Drawing.Point(130, 188);
            this.txtAlias.Name = "txtAlias";
            this.txtAlias.Size = new System.Drawing.Size(206, 22);
            this.txtAlias.TabIndex = 11;
            // 
            // lblAlias
            // 
            // 
            // 
            // 
            this.lblAlias.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblAlias.ForeColor = System.Drawing.Color.Black;
            this.lblAlias.Location = new System.Drawing.Point(12, 188);
            this.lblAlias.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.lblAlias.Name = "lblAlias";
            this.lblAlias.Size = new System.Drawing.Size(97, 25);
            this.lblAlias.TabIndex = 10;
            this.lblAlias.Text = "Alias";
            // 
            // lblStatus
            // 
            // 
            // 
            // 
            this.lblStatus.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblStatus.ForeColor = System.Drawing.Color.Black;
            this.lblStatus.Location = new System.Drawing.Point(13, 223);
            this.lblStatus.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(97, 25);
            this.lblStatus.TabIndex = 12;
            this.lblStatus.Text = "Status";
            // 
            // cmbStatus
            // 
            this.cmbStatus.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Append;
            this.cmbStatus.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.cmbStatus.DisplayMember = "Text";
            this.cmbStatus.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cmbStatus.ForeColor = System.Drawing.Color.Black;
            this.cmbStatus.FormattingEnabled = true;
            this.cmbStatus.ItemHeight = 15;
            this.cmbStatus.Location = new System.Drawing.Point(130, 223);
            this.cmbStatus.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.cmbStatus.Name = "cmbStatus";
            this.cmbStatus.Size = new System.Drawing.Size(207, 21);
            this.cmbStatus.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.cmbStatus.TabIndex = 13;
            // 
            // lblType
            // 
            // 
            // 
            // 
            this.lblType.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblType.ForeColor = System.Drawing.Color.Black;
            this.lblType.Location = new System.Drawing.Point(13, 258);
            this.lblType.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.lblType.Name = "lblType";
            this.lblType.Size = new System.Drawing.Size(97, 25);
            this.lblType.TabIndex = 4;
            this.lblType.Text = "Type";
            // 
            // cmbType
            // 
            this.cmbType.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.cmbType.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.cmbType.DisplayMember = "Text";
            this.cmbType.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cmbType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbType.ForeColor = System.Drawing.Color.Black;
            this.cmbType.FormattingEnabled = true;
            this.cmbType.ItemHeight = 15;
            this.cmbType.Location = new System.Drawing.Point(130, 258);
            this.cmbType.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.cmbType.Name = "cmbType";
            this.cmbType.Size = new System.Drawing.Size(206, 21);
            this.cmbType.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.cmbType.TabIndex = 5;
            this.cmbType.SelectedIndexChanged += new System.EventHandler(this.cmbType_SelectedIndexChanged);
            // 
            // lblAggMember
            // 
            // 
            // 
            // 
            this.lblAggMember.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblAggMember.ForeColor = System.Drawing.Color.Black;
            this.lblAggMember.Location = new System.Drawing.Point(385, 13);
            this.lblAggMember.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.lblAggMember.Name = "lblAggMember";
            this.lblAggMember.Size = new System.Drawing.Size(212, 38);
            this.lblAggMember.TabIndex = 4;
            this.lblAggMember.Text = "Aggregate Members: <p>(select at least 2 members)</p>";
            this.lblAggMember.TextAlignment = System.Drawing.StringAlignment.Center;
            // 
            // btnAddMember
            // 
            this.btnAddMember.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnAddMember.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueWithBackground;
            this.btnAddMember.Location = new System.Drawing.Point(541, 15);
            this.btnAddMember.Name = "btnAddMember";
            this.btnAddMember.Size = new System.Drawing.Size(27, 23);
            this.btnAddMember.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnAddMember.TabIndex = 16;
            this.btnAddMember.Text = "+";
            this.btnAddMember.Visible = false;
            // 
            // btnDelMember
            // 
            this.btnDelMember.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnDelMember.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueWithBackground;
            this.btnDelMember.Location = new System.Drawing.Point(573, 15);
            this.btnDelMember.Name = "btnDelMember";
            this.btnDelMember.Size = new System.Drawing.Size(27, 23);
            this.btnDelMember.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnDelMember.TabIndex = 16;
            this.btnDelMember.Text = "-";
            this.btnDelMember.Visible = false;
            // 
            // cmbMember1
            // 
            this.cmbMember1.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.cmbMember1.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.cmbMember1.DisplayMember = "Text";
            this.cmbMember1.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cmbMember1.ForeColor = System.Drawing.Color.Black;
            this.cmbMember1.FormattingEnabled = true;
            this.cmbMember1.ItemHeight = 15;
            this.cmbMember1.Location = new System.Drawing.Point(385, 48);
            this.cmbMember1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.cmbMember1.Name = "cmbMember1";
            this.cmbMember1.Size = new System.Drawing.Size(215, 21);
            this.cmbMember1.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.cmbMember1.TabIndex = 1;
            this.cmbMember1.TabStop = false;
            // 
            // cmbMember2
            // 
            this.cmbMember2.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.cmbMember2.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.cmbMember2.DisplayMember = "Text";
            this.cmbMember2.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cmbMember2.ForeColor = System.Drawing.Color.Black;
            this.cmbMember2.FormattingEnabled = true;
            this.cmbMember2.ItemHeight = 15;
            this.cmbMember2.Location = new System.Drawing.Point(385, 83);
            this.cmbMember2.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.cmbMember2.Name = "cmbMember2";
            this.cmbMember2.Size = new System.Drawing.Size(215, 21);
            this.cmbMember2.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.cmbMember2.TabIndex = 1;
            this.cmbMember2.TabStop = false;
            // 
            // cmbMember3
            // 
            this.cmbMember3.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.cmbMember3.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.cmbMember3.DisplayMember = "Text";
            this.cmbMember3.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cmbMember3.ForeColor = System.Drawing.Color.Black;
            this.cmbMember3.FormattingEnabled = true;
            this.cmbMember3.ItemHeight = 15;
            this.cmbMember3.Location = new System.Drawing.Point(385, 118);
            this.cmbMember3.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.cmbMember3.Name = "cmbMember3";
            this.cmbMember3.Size = new System.Drawing.Size(215, 21);
            this.cmbMember3.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.cmbMember3.TabIndex = 1;
            this.cmbMember3.TabStop = false;
            // 
            // cmbMember4
            // 
            this.cmbMember4.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.cmbMember4.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.cmbMember4.DisplayMember = "Text";
            this.cmbMember4.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cmbMember4.ForeColor = System.Drawing.Color.Black;
            this.cmbMember4.FormattingEnabled = true;
            this.cmbMember4.ItemHeight = 15;
            this.cmbMember4.Location = new System.Drawing.Point(385, 153);
            this.cmbMember4.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.cmbMember4.Name = "cmbMember4";
            this.cmbMember4.Size = new System.Drawing.Size(215, 21);
            this.cmbMember4.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.cmbMember4.TabIndex = 1;
            this.cmbMember4.TabStop = false;
            // 
            // InterfaceMappingItemDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(732, 424);
            this.Controls.Add(this.btnDelMember);
            this.Controls.Add(this.btnAddMember);
            this.Controls.Add(this.txtAlias);
            this.Controls.Add(this.cmbMember4);
            this.Controls.Add(this.cmbMember3);
            this.Controls.Add(this.cmbMember2);
            this.Controls.Add(this.cmbMember1);
            this.Controls.Add(this.cmbVdom);
            this.Controls.Add(this.lbVdom);
            this.Controls.Add(this.cmbStatus);
            this.Controls.Add(this.cmbInterface);
            this.Controls.Add(this.cmbType);
            this.Controls.Add(this.cmbOutsideItf);
            this.Controls.Add(this.lblAggMember);
            this.Controls.Add(this.lblType);
            this.Controls.Add(this.lblLornelioPort);
            this.Controls.Add(this.txtIP);
            this.Controls.Add(this.lblIP);
            this.Controls.Add(this.txtNetmask);
            this.Controls.Add(this.lblAlias);
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.lblMask);
            this.Controls.Add(this.lblInterface);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("Arial", 9F);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "InterfaceMappingItemDialog";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Interface Mapping";
            ((System.ComponentModel.ISupportInitialize)(this.txtIP)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtNetmask)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
