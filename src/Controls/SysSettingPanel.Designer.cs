using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using DevComponents.DotNetBar;

namespace DalneTec.Controls
{
    partial class SysSettingPanel
    {
       
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if ( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code
        
        private void InitializeComponent()
        {
            this.superTabControl1 = new DevComponents.DotNetBar.SuperTabControl();
            this.tabPanelAbout = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.aboutBrowser = new System.Windows.Forms.WebBrowser();
            this.panelEx2 = new DevComponents.DotNetBar.PanelEx();
            this.lblDate = new DevComponents.DotNetBar.LabelX();
            this.lblBuild = new DevComponents.DotNetBar.LabelX();
            this.lbVersion = new DevComponents.DotNetBar.LabelX();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.tabAbout = new DevComponents.DotNetBar.SuperTabItem();
            this.superTabControlPanel1 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.proxySettingPanel1 = new DalneTec.Controls.ProxySettingPanel();
            this.tabProxy = new DevComponents.DotNetBar.SuperTabItem();
            this.tabPanelUpdate = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.updatePanel1 = new DalneTec.Controls.UpdatePanel();
            this.tabUpdate = new DevComponents.DotNetBar.SuperTabItem();
            this.tabPanelLicense = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.licensePanel1 = new DalneTec.Controls.LicensePanel();
            this.tabLicense = new DevComponents.DotNetBar.SuperTabItem();
            this.panelEx1 = new DevComponents.DotNetBar.PanelEx();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.barLabel = new DevComponents.DotNetBar.Bar();
            this.lbExpire = new DevComponents.DotNetBar.LabelItem();
            this.barToolbar = new DevComponents.DotNetBar.Bar();
            this.tbHome = new DevComponents.DotNetBar.ButtonItem();
            this.tbHelp = new DevComponents.DotNetBar.ButtonItem();
            this.btnExit = new DevComponents.DotNetBar.ButtonItem();
            this.btnBuy = new DevComponents.DotNetBar.ButtonItem();
            this.btnRenewal = new DevComponents.DotNetBar.ButtonItem();
            ( (System.ComponentModel.ISupportInitialize)( this.superTabControl1 ) ).BeginInit();
            this.superTabControl1.SuspendLayout();
            this.tabPanelAbout.SuspendLayout();
            this.panelEx2.SuspendLayout();
            ( (System.ComponentModel.ISupportInitialize)( this.pictureBox1 ) ).BeginInit();
            this.superTabControlPanel1.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.tabPanelUpdate.SuspendLayout();
            this.tabPanelLicense.SuspendLayout();
            this.panelEx1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            ( (System.ComponentModel.ISupportInitialize)( this.barLabel ) ).BeginInit();
            ( (System.ComponentModel.ISupportInitialize)( this.barToolbar ) ).BeginInit();
            this.SuspendLayout();
            // 
            // superTabControl1
            // 
            this.superTabControl1.BackColor = System.Drawing.Color.White;
            this.superTabControl1.ControlBox.CloseBox.Name = "";
            this.superTabControl1.ControlBox.MenuBox.Name = "";
            this.superTabControl1.ControlBox.MenuBox.Visible = false;
            this.superTabControl1.ControlBox.Name = "";
            this.superTabControl1.ControlBox.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.superTabControl1.ControlBox.MenuBox,
            this.superTabControl1.ControlBox.CloseBox});
            this.superTabControl1.Controls.Add( this.tabPanelAbout );
            this.superTabControl1.Controls.Add( this.superTabControlPanel1 );
            this.superTabControl1.Controls.Add( this.tabPanelUpdate );
            this.superTabControl1.Controls.Add( this.tabPanelLicense );
            this.superTabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControl1.ForeColor = System.Drawing.Color.Black;
            this.superTabControl1.Location = new System.Drawing.Point( 0, 33 );
            this.superTabControl1.Margin = new System.Windows.Forms.Padding( 3, 4, 3, 4 );
            this.superTabControl1.Name = "superTabControl1";
            this.superTabControl1.ReorderTabsEnabled = true;
            this.superTabControl1.SelectedTabFont = new System.Drawing.Font( "Segoe UI Symbol", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ( (byte)( 0 ) ) );
            this.superTabControl1.SelectedTabIndex = 0;
            this.superTabControl1.Size = new System.Drawing.Size( 934, 579 );
            this.superTabControl1.TabFont = new System.Drawing.Font( "Segoe UI Symbol", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( (byte)( 0 ) ) );
            this.superTabControl1.TabIndex = 0;
            this.superTabControl1.Tabs.AddRange( new DevComponents.DotNetBar.BaseItem[] {
            this.tabAbout,
            this.tabLicense,
            this.tabUpdate,
            this.tabProxy} );
            this.superTabControl1.TabStyle = DevComponents.DotNetBar.eSuperTabStyle.Office2010BackstageBlue;
            this.superTabControl1.Text = "superTabControl1";
            this.superTabControl1.SelectedTabChanged += new System.EventHandler<DevComponents.DotNetBar.SuperTabStripSelectedTabChangedEventArgs>( this.superTabControl1_SelectedTabChanged );
            // 
            // tabPanelAbout
            // 
            this.tabPanelAbout.Controls.Add( this.aboutBrowser );
            this.tabPanelAbout.Controls.Add( this.panelEx2 );
            this.tabPanelAbout.Controls.Add( this.pictureBox1 );
            this.tabPanelAbout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabPanelAbout.Location = new System.Drawing.Point( 0, 28 );
            this.tabPanelAbout.Margin = new System.Windows.Forms.Padding( 3, 4, 3, 4 );
            this.tabPanelAbout.Name = "tabPanelAbout";
            this.tabPanelAbout.Size = new System.Drawing.Size( 934, 551 );
            this.tabPanelAbout.TabIndex = 0;
            this.tabPanelAbout.TabItem = this.tabAbout;
            // 
            // aboutBrowser
            // 
            this.aboutBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
            this.aboutBrowser.IsWebBrowserContextMenuEnabled = false;
            this.aboutBrowser.Location = new System.Drawing.Point( 281, 82 );
            this.aboutBrowser.Margin = new System.Windows.Forms.Padding( 0, 3, 3, 3 );
            this.aboutBrowser.MinimumSize = new System.Drawing.Size( 20, 20 );
            this.aboutBrowser.Name = "aboutBrowser";
            this.aboutBrowser.Size = new System.Drawing.Size( 653, 469 );
            this.aboutBrowser.TabIndex = 14;
            // 
            // panelEx2
            // 
            this.panelEx2.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelEx2.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.panelEx2.Controls.Add( this.lblDate );
            this.panelEx2.Controls.Add( this.lblBuild );
            this.panelEx2.Controls.Add( this.lbVersion );
            this.panelEx2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelEx2.Location = new System.Drawing.Point( 281, 0 );
            this.panelEx2.Name = "panelEx2";
            this.panelEx2.Size = new System.Drawing.Size( 653, 82 );
            this.panelEx2.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelEx2.Style.BackColor1.Color = System.Drawing.Color.White;
            this.panelEx2.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.panelEx2.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelEx2.Style.BorderWidth = 0;
            this.panelEx2.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelEx2.Style.GradientAngle = 90;
            this.panelEx2.TabIndex = 15;
            // 
            // lblDate
            // 
            this.lblDate.BackgroundStyle.BackColor = System.Drawing.Color.White;
            this.lblDate.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblDate.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblDate.Font = new System.Drawing.Font( "Arial", 10F );
            this.lblDate.Location = new System.Drawing.Point( 320, 0 );
            this.lblDate.Name = "lblDate";
            this.lblDate.PaddingTop = 1;
            this.lblDate.Size = new System.Drawing.Size( 114, 82 );
            this.lblDate.TabIndex = 15;
            this.lblDate.Text = "02/28/2016";
            // 
            // lblBuild
            // 
            this.lblBuild.BackgroundStyle.BackColor = System.Drawing.Color.White;
            this.lblBuild.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblBuild.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblBuild.Font = new System.Drawing.Font( "Arial", 10F );
            this.lblBuild.Location = new System.Drawing.Point( 220, 0 );
            this.lblBuild.Name = "lblBuild";
            this.lblBuild.PaddingTop = 1;
            this.lblBuild.Size = new System.Drawing.Size( 100, 82 );
            this.lblBuild.TabIndex = 14;
            this.lblBuild.Text = "Build 0044";
            // 
            // lbVersion
            // 
            this.lbVersion.BackColor = System.Drawing.Color.FromArgb( ( (int)( ( (byte)( 241 ) ) ) ), ( (int)( ( (byte)( 241 ) ) ) ), ( (int)( ( (byte)( 241 ) ) ) ) );
            this.lbVersion.BackgroundStyle.BackColor = System.Drawing.Color.White;
            this.lbVersion.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lbVersion.Dock = System.Windows.Forms.DockStyle.Left;
            this.lbVersion.Font = new System.Drawing.Font( "Arial", 14F );
            this.lbVersion.ForeColor = System.Drawing.Color.Red;
            this.lbVersion.Location = new System.Drawing.Point( 0, 0 );
            this.lbVersion.Name = "lbVersion";
            this.lbVersion.PaddingLeft = 20;
            this.lbVersion.Size = new System.Drawing.Size( 220, 82 );
            this.lbVersion.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.lbVersion.TabIndex = 13;
            this.lbVersion.Tag = "";
            this.lbVersion.Text = "BranoRex v5.0.0";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Dock = System.Windows.Forms.DockStyle.Left;
            this.pictureBox1.Image = global::DalneTec.Properties.Resources.about_img;
            this.pictureBox1.Location = new System.Drawing.Point( 0, 0 );
            this.pictureBox1.Margin = new System.Windows.Forms.Padding( 3, 3, 0, 3 );
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size( 281, 551 );
            this.pictureBox1.TabIndex = 1;
            this.pictureBox1.TabStop = false;
            // 
            // tabAbout
            // 
            this.tabAbout.AttachedControl = this.tabPanelAbout;
            this.tabAbout.FixedTabSize = new System.Drawing.Size( 80, 0 );
            this.tabAbout.GlobalItem = false;
            this.tabAbout.Name = "tabAbout";
            this.tabAbout.Text = "About";
            this.tabAbout.TextAlignment = DevComponents.DotNetBar.eItemAlignment.Center;
            this.tabAbout.Click += new System.EventHandler( this.tabAbout_Click );
            // 
            // superTabControlPanel1
            // 
            this.superTabControlPanel1.Controls.Add( this.tableLayoutPanel1 );
            this.superTabControlPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanel1.Location = new System.Drawing.Point( 0, 0 );
            this.superTabControlPanel1.Name = "superTabControlPanel1";
            this.superTabControlPanel1.Size = new System.Drawing.Size( 934, 579 );
            this.superTabControlPanel1.TabIndex = 0;
            this.superTabControlPanel1.TabItem = this.tabProxy;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.BackColor = System.Drawing.Color.Transparent;
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tableLayoutPanel1.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle( System.Windows.Forms.SizeType.Percent, 50F ) );
            this.tableLayoutPanel1.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle( System.Windows.Forms.SizeType.Absolute, 450F ) );
            this.tableLayoutPanel1.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle( System.Windows.Forms.SizeType.Percent, 50F ) );
            this.tableLayoutPanel1.Controls.Add( this.proxySettingPanel1, 1, 2 );
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point( 0, 0 );
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 4;
            this.tableLayoutPanel1.RowStyles.Add( new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Absolute, 50F ) );
            this.tableLayoutPanel1.RowStyles.Add( new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Absolute, 50F ) );
            this.tableLayoutPanel1.RowStyles.Add( new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Absolute, 114F ) );
            this.tableLayoutPanel1.RowStyles.Add( new System.Windows.Forms.RowStyle() );
            this.tableLayoutPanel1.Size = new System.Drawing.Size( 934, 579 );
            this.tableLayoutPanel1.TabIndex = 1;
            // 
            // proxySettingPanel1
            // 
            this.proxySettingPanel1.BackColor = System.Drawing.Color.Transparent;
            this.proxySettingPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.proxySettingPanel1.Font = new System.Drawing.Font( "Arial", 9F );
            this.proxySettingPanel1.Location = new System.Drawing.Point( 245, 104 );
            this.proxySettingPanel1.Margin = new System.Windows.Forms.Padding( 3, 4, 3, 4 );
            this.proxySettingPanel1.Name = "proxySettingPanel1";
            this.proxySettingPanel1.ProxyAddress = "";
            this.proxySettingPanel1.ProxyPort = "";
            this.proxySettingPanel1.Size = new System.Drawing.Size( 444, 106 );
            this.proxySettingPanel1.TabIndex = 0;
            // 
            // tabProxy
            // 
            this.tabProxy.AttachedControl = this.superTabControlPanel1;
            this.tabProxy.FixedTabSize = new System.Drawing.Size( 80, 0 );
            this.tabProxy.GlobalItem = false;
            this.tabProxy.Name = "tabProxy";
            this.tabProxy.Text = "Proxy";
            this.tabProxy.TextAlignment = DevComponents.DotNetBar.eItemAlignment.Center;
            // 
            // tabPanelUpdate
            // 
            this.tabPanelUpdate.Controls.Add( this.updatePanel1 );
            this.tabPanelUpdate.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabPanelUpdate.Location = new System.Drawing.Point( 0, 0 );
            this.tabPanelUpdate.Margin = new System.Windows.Forms.Padding( 3, 4, 3, 4 );
            this.tabPanelUpdate.Name = "tabPanelUpdate";
            this.tabPanelUpdate.Size = new System.Drawing.Size( 934, 579 );
            this.tabPanelUpdate.TabIndex = 0;
            this.tabPanelUpdate.TabItem = this.tabUpdate;
            // 
            // updatePanel1
            // 
            this.updatePanel1.BackColor = System.Drawing.Color.White;
            this.updatePanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.updatePanel1.Font = new System.Drawing.Font( "Segoe UI Symbol", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( (byte)( 0 ) ) );
            this.updatePanel1.Location = new System.Drawing.Point( 0, 0 );
            this.updatePanel1.Margin = new System.Windows.Forms.Padding( 3, 4, 3, 4 );
            this.updatePanel1.Name = "updatePanel1";
            this.updatePanel1.Size = new System.Drawing.Size( 934, 579 );
            this.updatePanel1.TabIndex = 0;
            // 
            // tabUpdate
            // 
            this.tabUpdate.AttachedControl = this.tabPanelUpdate;
            this.tabUpdate.FixedTabSize = new System.Drawing.Size( 80, 0 );
            this.tabUpdate.GlobalItem = false;
            this.tabUpdate.Name = "tabUpdate";
            this.tabUpdate.Text = "Update";
            this.tabUpdate.TextAlignment = DevComponents.DotNetBar.eItemAlignment.Center;
            this.tabUpdate.Click += new System.EventHandler( this.tabUpdate_Click );
            // 
            // tabPanelLicense
            // 
            this.tabPanelLicense.Controls.Add( this.licensePanel1 );
            this.tabPanelLicense.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabPanelLicense.Location = new System.Drawing.Point( 0, 0 );
            this.tabPanelLicense.Margin = new System.Windows.Forms.Padding( 3, 4, 3, 4 );
            this.tabPanelLicense.Name = "tabPanelLicense";
            this.tabPanelLicense.Size = new System.Drawing.Size( 934, 579 );
            this.tabPanelLicense.TabIndex = 0;
            this.tabPanelLicense.TabItem = this.tabLicense;
            // 
            // licensePanel1
            // 
            this.licensePanel1.BackColor = System.Drawing.Color.White;
            this.licensePanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.licensePanel1.Font = new System.Drawing.Font( "Arial", 9F );
            this.licensePanel1.Location = new System.Drawing.Point( 0, 0 );
            this.licensePanel1.Margin = new System.Windows.Forms.Padding( 3, 4, 3, 4 );
            this.licensePanel1.Name = "licensePanel1";
            this.licensePanel1.Size = new System.Drawing.Size( 934, 579 );
            this.licensePanel1.TabIndex = 0;
            // 
            // tabLicense
            // 
            this.tabLicense.AttachedControl = this.tabPanelLicense;
            this.tabLicense.FixedTabSize = new System.Drawing.Size( 80, 0 );
            this.tabLicense.GlobalItem = false;
            this.tabLicense.Name = "tabLicense";
            this.tabLicense.Text = "License";
            this.tabLicense.TextAlignment = DevComponents.DotNetBar.eItemAlignment.Center;
            this.tabLicense.Click += new System.EventHandler( this.tabLicense_Click );
            // 
            // panelEx1
            // 
            this.panelEx1.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelEx1.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.panelEx1.Controls.Add( this.superTabControl1 );
            this.panelEx1.Controls.Add( this.tableLayoutPanel2 );
            this.panelEx1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelEx1.Location = new System.Drawing.Point( 0, 0 );
            this.panelEx1.Margin = new System.Windows.Forms.Padding( 3, 4, 3, 4 );
            this.panelEx1.Name = "panelEx1";
            this.panelEx1.Size = new System.Drawing.Size( 934, 612 );
            this.panelEx1.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelEx1.Style.BackColor1.Color = System.Drawing.Color.White;
            this.panelEx1.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.panelEx1.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelEx1.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelEx1.Style.GradientAngle = 90;
            this.panelEx1.TabIndex = 1;
            this.panelEx1.Text = "panelEx1";
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.BackColor = System.Drawing.Color.Transparent;
            this.tableLayoutPanel2.ColumnCount = 2;
            this.tableLayoutPanel2.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle( System.Windows.Forms.SizeType.Percent, 100F ) );
            this.tableLayoutPanel2.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle( System.Windows.Forms.SizeType.Absolute, 256F ) );
            this.tableLayoutPanel2.Controls.Add( this.barLabel, 1, 0 );
            this.tableLayoutPanel2.Controls.Add( this.barToolbar, 0, 0 );
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.tableLayoutPanel2.ForeColor = System.Drawing.Color.Black;
            this.tableLayoutPanel2.Location = new System.Drawing.Point( 0, 0 );
            this.tableLayoutPanel2.Margin = new System.Windows.Forms.Padding( 3, 4, 3, 4 );
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.Padding = new System.Windows.Forms.Padding( 0, 0, 8, 0 );
            this.tableLayoutPanel2.RowCount = 1;
            this.tableLayoutPanel2.RowStyles.Add( new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Percent, 100F ) );
            this.tableLayoutPanel2.Size = new System.Drawing.Size( 934, 33 );
            this.tableLayoutPanel2.TabIndex = 12;
            // 
            // barLabel
            // 
            this.barLabel.AccessibleDescription = "DotNetBar Bar (barLabel)";
            this.barLabel.AccessibleName = "DotNetBar Bar";
            this.barLabel.AccessibleRole = System.Windows.Forms.AccessibleRole.ToolBar;
            this.barLabel.BackColor = System.Drawing.Color.Transparent;
            this.barLabel.CanAutoHide = false;
            this.barLabel.CanDockBottom = false;
            this.barLabel.CanDockLeft = false;
            this.barLabel.CanDockRight = false;
            this.barLabel.CanDockTab = false;
            this.barLabel.CanDockTop = false;
            this.barLabel.CanMove = false;
            this.barLabel.CanReorderTabs = false;
            this.barLabel.CanUndock = false;
            this.barLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.barLabel.DockLine = 1;
            this.barLabel.DockSide = DevComponents.DotNetBar.eDockSide.Top;
            this.barLabel.DockTabAlignment = DevComponents.DotNetBar.eTabStripAlignment.Bottom;
            this.barLabel.Font = new System.Drawing.Font( "Arial", 9F );
            this.barLabel.ForeColor = System.Drawing.Color.Black;
            this.barLabel.GrabHandleStyle = DevComponents.DotNetBar.eGrabHandleStyle.VerticalIcon;
            this.barLabel.HideFloatingInactive = false;
            this.barLabel.Items.AddRange( new DevComponents.DotNetBar.BaseItem[] {
            this.lbExpire} );
            this.barLabel.ItemSpacing = 2;
            this.barLabel.Location = new System.Drawing.Point( 673, 4 );
            this.barLabel.Margin = new System.Windows.Forms.Padding( 3, 4, 8, 4 );
            this.barLabel.Name = "barLabel";
            this.barLabel.Size = new System.Drawing.Size( 245, 20 );
            this.barLabel.Stretch = true;
            this.barLabel.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.barLabel.TabIndex = 5;
            this.barLabel.TabStop = false;
            this.barLabel.Text = "Standard";
            // 
            // lbExpire
            // 
            this.lbExpire.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.lbExpire.Font = new System.Drawing.Font( "Arial", 9F );
            this.lbExpire.ForeColor = System.Drawing.Color.Black;
            this.lbExpire.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Far;
            this.lbExpire.Name = "lbExpire";
            this.lbExpire.Text = "License Expiration Date";
            this.lbExpire.TextAlignment = System.Drawing.StringAlignment.Far;
            // 
            // barToolbar
            // 
            this.barToolbar.AccessibleDescription = "DotNetBar Bar (barToolbar)";
            this.barToolbar.AccessibleName = "DotNetBar Bar";
            this.barToolbar.AccessibleRole = System.Windows.Forms.AccessibleRole.ToolBar;
            this.barToolbar.BackColor = System.Drawing.Color.Transparent;
            this.barToolbar.CanAutoHide = false;
            this.barToolbar.Dock = System.Windows.Forms.DockStyle.Top;
            this.barToolbar.DockLine = 1;
            this.barToolbar.DockSide = DevComponents.DotNetBar.eDockSide.Top;
            this.barToolbar.Font = new System.Drawing.Font( "Arial", 9F );
            this.barToolbar.ForeColor = System.Drawing.Color.Black;
            this.barToolbar.GrabHandleStyle = DevComponents.DotNetBar.eGrabHandleStyle.VerticalIcon;
            this.barToolbar.Items.AddRange( new DevComponents.DotNetBar.BaseItem[] {
            this.tbHome,
            this.tbHelp,
            this.btnExit,
            this.btnBuy,
            this.btnRenewal} );
            this.barToolbar.ItemSpacing = 2;
            this.barToolbar.Location = new System.Drawing.Point( 3, 3 );
            this.barToolbar.Name = "barToolbar";
            this.barToolbar.Size = new System.Drawing.Size( 664, 27 );
            this.barToolbar.Stretch = true;
            this.barToolbar.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.barToolbar.TabIndex = 2;
            this.barToolbar.TabStop = false;
            this.barToolbar.Text = "Standard";
            // 
            // tbHome
            // 
            this.tbHome.BeginGroup = true;
            this.tbHome.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.tbHome.HoverImage = global::DalneTec.Properties.Resources.icon_home_c;
            this.tbHome.Image = global::DalneTec.Properties.Resources.icon_home;
            this.tbHome.Name = "tbHome";
            this.tbHome.Text = "Home";
            this.tbHome.Click += new System.EventHandler( this.tbHome_Click );
            // 
            // tbHelp
            // 
            this.tbHelp.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.tbHelp.HoverImage = global::DalneTec.Properties.Resources.icon_help_c;
            this.tbHelp.Image = global::DalneTec.Properties.Resources.icon_help;
            this.tbHelp.Name = "tbHelp";
            this.tbHelp.Text = "Help";
            this.tbHelp.Click += new System.EventHandler( this.tbHelp_Click );
            // 
            // btnExit
            // 
            this.btnExit.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.btnExit.HoverImage = global::DalneTec.Properties.Resources.icon_exit_c;
            this.btnExit.Image = global::DalneTec.Properties.Resources.icon_exit;
            this.btnExit.Name = "btnExit";
            this.btnExit.Text = "Exit";
            this.btnExit.Click += new System.EventHandler( this.btnExit_Click );
            // 
            // btnBuy
            // 
            this.btnBuy.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.btnBuy.Image = global::DalneTec.Properties.Resources.buy;
            this.btnBuy.Name = "btnBuy";
            this.btnBuy.Text = "How to buy";
            this.btnBuy.Click += new System.EventHandler( this.btnBuy_Click );
            // 
            // btnRenewal
            // 
            this.btnRenewal.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.btnRenewal.Image = global::DalneTec.Properties.Resources.renew_ico;
            this.btnRenewal.Name = "btnRenewal";
            this.btnRenewal.Text = "Renewal";
            this.btnRenewal.Click += new System.EventHandler( this.btnRenewal_Click );
            // 
            // SysSettingPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF( 96F, 96F );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add( this.panelEx1 );
            this.Font = new System.Drawing.Font( "Arial", 9F );
            this.Margin = new System.Windows.Forms.Padding( 3, 4, 3, 4 );
            this.Name = "SysSettingPanel";
            this.Size = new System.Drawing.Size( 934, 612 );
            ( (System.ComponentModel.ISupportInitialize)( this.superTabControl1 ) ).EndInit();
            this.superTabControl1.ResumeLayout( false );
            this.tabPanelAbout.ResumeLayout( false );
            this.panelEx2.ResumeLayout( false );
            ( (System.ComponentModel.ISupportInitialize)( this.pictureBox1 ) ).EndInit();
            this.superTabControlPanel1.ResumeLayout( false );
            this.tableLayoutPanel1.ResumeLayout( false );
            this.tabPanelUpdate.ResumeLayout( false );
            this.tabPanelLicense.ResumeLayout( false );
            this.panelEx1.ResumeLayout( false );
            this.tableLayoutPanel2.ResumeLayout( false );
            ( (System.ComponentModel.ISupportInitialize)( this.barLabel ) ).EndInit();
            ( (System.ComponentModel.ISupportInitialize)( this.barToolbar ) ).EndInit();
            this.ResumeLayout( false );
        }

        #endregion

        private DevComponents.DotNetBar.SuperTabControl superTabControl1;
        private DevComponents.DotNetBar.SuperTabControlPanel tabPanelLicense;
        private DevComponents.DotNetBar.SuperTabItem tabLicense;
        private DevComponents.DotNetBar.SuperTabControlPanel tabPanelAbout;
        private DevComponents.DotNetBar.SuperTabItem tabAbout;
        private DevComponents.DotNetBar.PanelEx panelEx1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private DevComponents.DotNetBar.Bar barLabel;
        private DevComponents.DotNetBar.Bar barToolbar;
        private DevComponents.DotNetBar.ButtonItem tbHome;
        private DevComponents.DotNetBar.ButtonItem tbHelp;
        private DevComponents.DotNetBar.ButtonItem btnExit;
        private System.Windows.Forms.PictureBox pictureBox1;
        private DevComponents.DotNetBar.LabelX lbVersion;
        private System.Windows.Forms.WebBrowser aboutBrowser;
        private DevComponents.DotNetBar.ButtonItem btnBuy;
        private DevComponents.DotNetBar.ButtonItem btnRenewal;
        private DevComponents.DotNetBar.LabelItem lbExpire;
        private DevComponents.DotNetBar.SuperTabControlPanel tabPanelUpdate;
        private DevComponents.DotNetBar.SuperTabItem tabUpdate;
        private UpdatePanel updatePanel1;
        private LicensePanel licensePanel1;
        private DevComponents.DotNetBar.SuperTabControlPanel superTabControlPanel1;
        private DevComponents.DotNetBar.SuperTabItem tabProxy;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private ProxySettingPanel proxySettingPanel1;
        private DevComponents.DotNetBar.PanelEx panelEx2;
        private DevComponents.DotNetBar.LabelX lblBuild;
        private DevComponents.DotNetBar.LabelX lblDate;
    }
}
