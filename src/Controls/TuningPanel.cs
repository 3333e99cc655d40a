/*
 * Builds the panel's controls: two toolbars, category trees whose node names match grids such as
 * sgAddressDomain and share one click handler, and tabbed grids.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using DevComponents.AdvTree;
using DalneTec.View;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.SuperGrid;
using DevComponents.DotNetBar.Layout;
using NLog;
using System.Net.Sockets;

namespace DalneTec.Controls
{
    public partial class TuningPanel : UserControl, ITuningView
    {
        /// <summary>
        /// Suspends layout on every container before setting properties, then finishes setup by
        /// calling InitializeComponentPart2 through Part5 in that order.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TuningPanel));
            System.Windows.Forms.TreeNode treeNode1 = new System.Windows.Forms.TreeNode("FQDN", 2, 1);
            System.Windows.Forms.TreeNode treeNode2 = new System.Windows.Forms.TreeNode("Group", 2, 1);
            System.Windows.Forms.TreeNode treeNode3 = new System.Windows.Forms.TreeNode("Range", 2, 1);
            System.Windows.Forms.TreeNode treeNode4 = new System.Windows.Forms.TreeNode("Subnet", 2, 1);
            System.Windows.Forms.TreeNode treeNode5 = new System.Windows.Forms.TreeNode("Address", 3, 3, new System.Windows.Forms.TreeNode[] {
            treeNode1,
            treeNode2,
            treeNode3,
            treeNode4});
            System.Windows.Forms.TreeNode treeNode6 = new System.Windows.Forms.TreeNode("Group", 2, 1);
            System.Windows.Forms.TreeNode treeNode7 = new System.Windows.Forms.TreeNode("One-Time", 2, 1);
            System.Windows.Forms.TreeNode treeNode8 = new System.Windows.Forms.TreeNode("Recurring", 2, 1);
            System.Windows.Forms.TreeNode treeNode9 = new System.Windows.Forms.TreeNode("Schedule", 4, 4, new System.Windows.Forms.TreeNode[] {
            treeNode6,
            treeNode7,
            treeNode8});
            System.Windows.Forms.TreeNode treeNode10 = new System.Windows.Forms.TreeNode("Group", 2, 1);
            System.Windows.Forms.TreeNode treeNode11 = new System.Windows.Forms.TreeNode("ICMP", 2, 1);
            System.Windows.Forms.TreeNode treeNode12 = new System.Windows.Forms.TreeNode("Protocol", 2, 1);
            System.Windows.Forms.TreeNode treeNode13 = new System.Windows.Forms.TreeNode("TCPUDP", 2, 1);
            System.Windows.Forms.TreeNode treeNode14 = new System.Windows.Forms.TreeNode("Service", 5, 5, new System.Windows.Forms.TreeNode[] {
            treeNode10,
            treeNode11,
            treeNode12,
            treeNode13});
            System.Windows.Forms.TreeNode treeNode15 = new System.Windows.Forms.TreeNode("IP Pool", 2, 1);
            System.Windows.Forms.TreeNode treeNode16 = new System.Windows.Forms.TreeNode("VIP", 2, 1);
            System.Windows.Forms.TreeNode treeNode17 = new System.Windows.Forms.TreeNode("Virtual IP", 6, 6, new System.Windows.Forms.TreeNode[] {
            treeNode15,
            treeNode16});
            System.Windows.Forms.TreeNode treeNode18 = new System.Windows.Forms.TreeNode("root", 2, 1);
            System.Windows.Forms.TreeNode treeNode19 = new System.Windows.Forms.TreeNode("Interface", 2, 1);
            System.Windows.Forms.TreeNode treeNode20 = new System.Windows.Forms.TreeNode("Zone", 2, 1);
            System.Windows.Forms.TreeNode treeNode21 = new System.Windows.Forms.TreeNode("Network", 0, 0, new System.Windows.Forms.TreeNode[] {
            treeNode19,
            treeNode20});
            System.Windows.Forms.TreeNode treeNode22 = new System.Windows.Forms.TreeNode("root", 2, 1);
            DevComponents.DotNetBar.SuperGrid.Style.Background background2 = new DevComponents.DotNetBar.SuperGrid.Style.Background();
            DevComponents.DotNetBar.SuperGrid.Style.Background background1 = new DevComponents.DotNetBar.SuperGrid.Style.Background();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.bar1 = new DevComponents.DotNetBar.Bar();
            this.lblVdom = new DevComponents.DotNetBar.LabelItem();
            this.cbADOM = new DevComponents.DotNetBar.ComboBoxItem();
            this.tbGenerate = new DevComponents.DotNetBar.ButtonItem();
            this.btnGotoOutput = new DevComponents.DotNetBar.ButtonItem();
            this.barToolbar = new DevComponents.DotNetBar.Bar();
            this.tbHome = new DevComponents.DotNetBar.ButtonItem();
            this.tbHelp = new DevComponents.DotNetBar.ButtonItem();
            this.btnBack = new DevComponents.DotNetBar.ButtonItem();
            this.btnExport = new DevComponents.DotNetBar.ButtonItem();
            this.btnImport = new DevComponents.DotNetBar.ButtonItem();
            this.btnExportCSV = new DevComponents.DotNetBar.ButtonItem();
            this.btnImportCSV = new DevComponents.DotNetBar.ButtonItem();
            this.btnBuy = new DevComponents.DotNetBar.ButtonItem();
            this.navigationPane1 = new DevComponents.DotNetBar.NavigationPane();
            this.navigationPanePanel2 = new DevComponents.DotNetBar.NavigationPanePanel();
            this.treeView2 = new System.Windows.Forms.TreeView();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.buttonItem2 = new DevComponents.DotNetBar.ButtonItem();
            this.navigationPanePanel3 = new DevComponents.DotNetBar.NavigationPanePanel();
            this.treeViewPolicyPackage1 = new System.Windows.Forms.TreeView();
            this.navigationPanePanel1 = new DevComponents.DotNetBar.NavigationPanePanel();
            this.treeView1 = new System.Windows.Forms.TreeView();
            this.buttonItem1 = new DevComponents.DotNetBar.ButtonItem();
            this.tabControl1 = new DevComponents.DotNetBar.TabControl();
            this.tabControlPanel1 = new DevComponents.DotNetBar.TabControlPanel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.navigationPane2 = new DevComponents.DotNetBar.NavigationPane();
            this.navigationPanePanel4 = new DevComponents.DotNetBar.NavigationPanePanel();
            this.treeViewPolicyPackage = new System.Windows.Forms.TreeView();
            this.buttonPolicyPackage = new DevComponents.DotNetBar.ButtonItem();
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.sgPolicy = new DevComponents.DotNetBar.SuperGrid.SuperGridControl();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.newToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.newHeaderToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.newFooterToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.policyIndexStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.deletePolicyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sgAddressIP = new DevComponents.DotNetBar.SuperGrid.SuperGridControl();
            this.sgServiceTCPUDP = new DevComponents.DotNetBar.SuperGrid.SuperGridControl();
            this.sgZone = new DevComponents.DotNetBar.SuperGrid.SuperGridControl();
            this.sgAddressRange = new DevComponents.DotNetBar.SuperGrid.SuperGridControl();
            this.sgVIP = new DevComponents.DotNetBar.SuperGrid.SuperGridControl();
            this.sgIPPool = new DevComponents.DotNetBar.SuperGrid.SuperGridControl();
            this.sgScheduleGroup = new DevComponents.DotNetBar.SuperGrid.SuperGridControl();
            this.sgScheduleRecur = new DevComponents.DotNetBar.SuperGrid.SuperGridControl();
            this.sgScheduleOnce = new DevComponents.DotNetBar.SuperGrid.SuperGridControl();
            this.sgServiceGroup = new DevComponents.DotNetBar.SuperGrid.SuperGridControl();
            this.sgServiceProtocol = new DevComponents.DotNetBar.SuperGrid.SuperGridControl();
            this.sgServiceICMP = new DevComponents.DotNetBar.SuperGrid.SuperGridControl();
            this.sgAddressDomain = new DevComponents.DotNetBar.SuperGrid.SuperGridControl();
            this.sgInterface = new DevComponents.DotNetBar.SuperGrid.SuperGridControl();
            this.sgAddressGroup = new DevComponents.DotNetBar.SuperGrid.SuperGridControl();
            this.tabPolicy = new DevComponents.DotNetBar.TabItem(this.components);
            this.tabControlPanel2 = new DevComponents.DotNetBar.TabControlPanel();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.tabControl2 = new DevComponents.DotNetBar.TabControl();
            this.tabControlPanel4 = new DevComponents.DotNetBar.TabControlPanel();
            this.sgNATRule = new DevComponents.DotNetBar.SuperGrid.SuperGridControl();
            this.tabNATRule = new DevComponents.DotNetBar.TabItem(this.components);
            this.tabControlPanel7 = new DevComponents.DotNetBar.TabControlPanel();
            this.sgSourceNAT = new DevComponents.DotNetBar.SuperGrid.SuperGridControl();
            this.tabSourceNAT = new DevComponents.DotNetBar.TabItem(this.components);
            this.tabControlPanel6 = new DevComponents.DotNetBar.TabControlPanel();
            this.sgStaticNAT = new DevComponents.DotNetBar.SuperGrid.SuperGridControl();
            this.tabStaticNAT = new DevComponents.DotNetBar.TabItem(this.components);
            this.tabControlPanel8 = new DevComponents.DotNetBar.TabControlPanel();
            this.sgDestinationNAT = new DevComponents.DotNetBar.SuperGrid.SuperGridControl();
            this.tabDestinationNAT = new DevComponents.DotNetBar.TabItem(this.components);
            this.sgNATPolicy = new DevComponents.DotNetBar.SuperGrid.SuperGridControl();
            this.tabNATConversion = new DevComponents.DotNetBar.TabItem(this.components);
            this.tabControlPanel3 = new DevComponents.DotNetBar.TabControlPanel();
            this.circularProgress1 = new DevComponents.DotNetBar.Controls.CircularProgress();
            this.sgConversionLog = new DevComponents.DotNetBar.SuperGrid.SuperGridControl();
            this.tabConversionLog = new DevComponents.DotNetBar.TabItem(this.components);
            this.tabControlPanel5 = new DevComponents.DotNetBar.TabControlPanel();
            this.sgLogTest = new DevComponents.DotNetBar.SuperGrid.SuperGridControl();
            this.tabItem2 = new DevComponents.DotNetBar.TabItem(this.components);
            this.buttonItem3 = new DevComponents.DotNetBar.ButtonItem();
            this.superTooltip1 = new DevComponents.DotNetBar.SuperTooltip();
            this.buttonItem5 = new DevComponents.DotNetBar.ButtonItem();
            this.tableLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bar1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barToolbar)).BeginInit();
            this.navigationPane1.SuspendLayout();
            this.navigationPanePanel2.SuspendLayout();
            this.navigationPanePanel3.SuspendLayout();
            this.navigationPanePanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tabControl1)).BeginInit();
            this.tabControl1.SuspendLayout();
            this.tabControlPanel1.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.navigationPane2.SuspendLayout();
            this.navigationPanePanel4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).BeginInit();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            this.contextMenuStrip1.SuspendLayout();
            this.tabControlPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tabControl2)).BeginInit();
            this.tabControl2.SuspendLayout();
            this.tabControlPanel4.SuspendLayout();
            this.tabControlPanel7.SuspendLayout();
            this.tabControlPanel6.SuspendLayout();
            this.tabControlPanel8.SuspendLayout();
            this.tabControlPanel3.SuspendLayout();
            this.tabControlPanel5.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.BackColor = System.Drawing.Color.Transparent;
            this.tableLayoutPanel2.ColumnCount = 2;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 392F));
            this.tableLayoutPanel2.Controls.Add(this.bar1, 1, 0);
            this.tableLayoutPanel2.Controls.Add(this.barToolbar, 0, 0);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.tableLayoutPanel2.ForeColor = System.Drawing.Color.Black;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel2.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 1;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(1022, 33);
            this.tableLayoutPanel2.TabIndex = 12;
            // 
            // bar1
            // 
            this.bar1.AccessibleDescription = "DotNetBar Bar (bar1)";
            this.bar1.AccessibleName = "DotNetBar Bar";
            this.bar1.AccessibleRole = System.Windows.Forms.AccessibleRole.ToolBar;
            this.bar1.BackColor = System.Drawing.Color.Transparent;
            this.bar1.CanAutoHide = false;
            this.bar1.Dock = System.Windows.Forms.DockStyle.Right;
            this.bar1.DockLine = 1;
            this.bar1.DockSide = DevComponents.DotNetBar.eDockSide.Top;
            this.bar1.Font = new System.Drawing.Font("Arial", 9F);
            this.bar1.ForeColor = System.Drawing.Color.Black;
            this.bar1.GrabHandleStyle = DevComponents.DotNetBar.eGrabHandleStyle.Office2003;
            this.bar1.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.lblVdom,
            this.cbADOM,
            this.tbGenerate,
            this.btnGotoOutput});
            this.bar1.ItemSpacing = 2;
            this.bar1.Location = new System.Drawing.Point(641, 4);
            this.bar1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.bar1.Name = "bar1";
            this.bar1.Size = new System.Drawing.Size(378, 27);
            this.bar1.Stretch = true;
            this.bar1.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.bar1.TabIndex = 4;
            this.bar1.TabStop = false;
            this.bar1.Text = "Standard";
            // 
            // lblVdom
            // 
            this.lblVdom.ForeColor = System.Drawing.Color.Black;
            this.lblVdom.Name = "lblVdom";
            this.lblVdom.Text = "VDOM";
            // 
            // cbADOM
            // 
            this.cbADOM.ComboWidth = 110;
            this.cbADOM.DropDownHeight = 106;
            this.cbADOM.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
            this.cbADOM.DropDownWidth = 180;
            this.cbADOM.Name = "cbADOM";
            this.cbADOM.SelectedIndexChanged += new System.EventHandler(this.cbADOM_SelectedIndexChanged);
            // 
            // tbGenerate
            // 
            this.tbGenerate.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.tbGenerate.Image = ((System.Drawing.Image)(resources.GetObject("tbGenerate.Image")));
            this.tbGenerate.Name = "tbGenerate";
            this.tbGenerate.PressedImage = ((System.Drawing.Image)(resources.GetObject("tbGenerate.PressedImage")));
            this.tbGenerate.Text = "Go to Report";
            this.tbGenerate.Click += new System.EventHandler(this.tbGenerate_Click);
            // 
            // btnGotoOutput
            // 
            this.btnGotoOutput.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.btnGotoOutput.Image = global::DalneTec.Properties.Resources.icon_truck;
            this.btnGotoOutput.ImageFixedSize = new System.Drawing.Size(18, 18);
            this.btnGotoOutput.Name = "btnGotoOutput";
            this.btnGotoOutput.Text = "Go to Output";
            this.btnGotoOutput.Click += new System.EventHandler(this.btnGotoOutput_Click);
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
            this.barToolbar.Font = new System.Drawing.Font("Arial", 9F);
            this.barToolbar.ForeColor = System.Drawing.Color.Black;
            this.barToolbar.GrabHandleStyle = DevComponents.DotNetBar.eGrabHandleStyle.Office2003;
            this.barToolbar.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.tbHome,
            this.tbHelp,
            this.btnBack,
            this.btnExport,
            this.btnImport,
            this.btnExportCSV,
            this.btnImportCSV,
            this.btnBuy});
            this.barToolbar.ItemSpacing = 1;
            this.barToolbar.Location = new System.Drawing.Point(3, 4);
            this.barToolbar.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.barToolbar.Name = "barToolbar";
            this.barToolbar.Size = new System.Drawing.Size(624, 27);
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
            this.tbHome.HoverImage = ((System.Drawing.Image)(resources.GetObject("tbHome.HoverImage")));
            this.tbHome.Image = ((System.Drawing.Image)(resources.GetObject("tbHome.Image")));
            this.tbHome.Name = "tbHome";
            this.tbHome.PressedImage = ((System.Drawing.Image)(resources.GetObject("tbHome.PressedImage")));
            this.tbHome.Text = "Home";
            this.tbHome.Click += new System.EventHandler(this.tbHome_Click);
            // 
            // tbHelp
            // 
            this.tbHelp.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.tbHelp.HoverImage = ((System.Drawing.Image)(resources.GetObject("tbHelp.HoverImage")));
            this.tbHelp.Image = ((System.Drawing.Image)(resources.GetObject("tbHelp.Image")));
            this.tbHelp.Name = "tbHelp";
            this.tbHelp.PressedImage = ((System.Drawing.Image)(resources.GetObject("tbHelp.PressedImage")));
            this.tbHelp.Text = "Help";
            this.tbHelp.Click += new System.EventHandler(this.tbHelp_Click);
            // 
            // btnBack
            // 
            this.btnBack.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.btnBack.Image = ((System.Drawing.Image)(resources.GetObject("btnBack.Image")));
            this.btnBack.Name = "btnBack";
            this.btnBack.PressedImage = ((System.Drawing.Image)(resources.GetObject("btnBack.PressedImage")));
            this.btnBack.Text = "Back";
            this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
            // 
            // btnExport
            // 
            this.btnExport.BeginGroup = true;
            this.btnExport.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.btnExport.Image = global::DalneTec.Properties.Resources.icon_export;
            this.btnExport.Name = "btnExport";
            this.btnExport.PressedImage = global::DalneTec.Properties.Resources.icon_export;
            this.btnExport.Text = "Backup";
            this.btnExport.Tooltip = "Backup your conversion";
            this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
            // 
            // btnImport
            // 
            this.btnImport.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.btnImport.Image = global::DalneTec.Properties.Resources.icon_import;
            this.btnImport.Name = "btnImport";
            this.btnImport.PressedImage = global::DalneTec.Properties.Resources.icon_import;
            this.btnImport.Text = "Restore";
            this.btnImport.Tooltip = "Restore a saved conversion";
            this.btnImport.Click += new System.EventHandler(this.btnImport_Click);
            // 
            // btnExportCSV
            // 
            this.btnExportCSV.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.btnExportCSV.Image = global::DalneTec.Properties.Resources.icon_export;
            this.btnExportCSV.Name = "btnExportCSV";
            this.btnExportCSV.Text = "Export Policies";
            this.btnExportCSV.Tooltip = "Export policies in CSV format";
            this.btnExportCSV.Click += new System.EventHandler(this.btnExportCSV_Click);
            // 
            // btnImportCSV
            // 
            this.btnImportCSV.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.btnImportCSV.Image = global::DalneTec.Properties.Resources.icon_import;
            this.btnImportCSV.Name = "btnImportCSV";
            this.btnImportCSV.Text = "Import Policies";
            this.btnImportCSV.Tooltip = "Import policies in CSV format";
            this.btnImportCSV.Click += new System.EventHandler(this.btnImportCSV_Click);
            // 
            // btnBuy
            // 
            this.btnBuy.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.btnBuy.ForeColor = System.Drawing.Color.Black;
            this.btnBuy.Image = global::DalneTec.Properties.Resources.buy;
            this.btnBuy.Name = "btnBuy";
            this.btnBuy.Text = "Buy License";
            this.btnBuy.Click += new System.EventHandler(this.btnBuy_Click);
            // 
            // navigationPane1
            // 
            this.navigationPane1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
            this.navigationPane1.ConfigureAddRemoveVisible = false;
            this.navigationPane1.ConfigureItemVisible = false;
            this.navigationPane1.ConfigureNavOptionsVisible = false;
            this.navigationPane1.ConfigureShowHideVisible = false;
            this.navigationPane1.Controls.Add(this.navigationPanePanel2);
            this.navigationPane1.Controls.Add(this.navigationPanePanel3);
            this.navigationPane1.Controls.Add(this.navigationPanePanel1);
            this.navigationPane1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.navigationPane1.ForeColor = System.Drawing.Color.Black;
            this.navigationPane1.ItemPaddingBottom = 2;
            this.navigationPane1.ItemPaddingTop = 2;
            this.navigationPane1.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem1,
            this.buttonItem2});
            this.navigationPane1.Location = new System.Drawing.Point(0, 255);
            this.navigationPane1.Margin = new System.Windows.Forms.Padding(0);
            this.navigationPane1.Name = "navigationPane1";
            this.navigationPane1.NavigationBarHeight = 33;
            this.navigationPane1.Padding = new System.Windows.Forms.Padding(1);
            this.navigationPane1.Size = new System.Drawing.Size(160, 292);
            this.navigationPane1.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.navigationPane1.TabIndex = 13;
            this.navigationPane1.TitlePanel.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2016;
            this.navigationPane1.TitlePanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.navigationPane1.TitlePanel.Location = new System.Drawing.Point(1, 1);
            this.navigationPane1.TitlePanel.Name = "panelTitle";
            this.navigationPane1.TitlePanel.Size = new System.Drawing.Size(158, 22);
            this.navigationPane1.TitlePanel.Style.BackColor1.Color = System.Drawing.Color.FromArgb(((int)(((byte)(89)))), ((int)(((byte)(135)))), ((int)(((byte)(214)))));
            this.navigationPane1.TitlePanel.Style.BackColor2.Color = System.Drawing.Color.FromArgb(((int)(((byte)(3)))), ((int)(((byte)(56)))), ((int)(((byte)(148)))));
            this.navigationPane1.TitlePanel.Style.Border = DevComponents.DotNetBar.eBorderType.None;
            this.navigationPane1.TitlePanel.Style.BorderColor.Color = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(45)))), ((int)(((byte)(150)))));
            this.navigationPane1.TitlePanel.Style.Font = new System.Drawing.Font("Microsoft YaHei", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.navigationPane1.TitlePanel.Style.ForeColor.Color = System.Drawing.Color.Black;
            this.navigationPane1.TitlePanel.TabIndex = 0;
            this.navigationPane1.TitlePanel.Text = "Firewall Objects";
            // 
            // navigationPanePanel2
            // 
            this.navigationPanePanel2.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2016;
            this.navigationPanePanel2.Controls.Add(this.treeView2);
            this.navigationPanePanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.navigationPanePanel2.Location = new System.Drawing.Point(1, 23);
            this.navigationPanePanel2.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.navigationPanePanel2.Name = "navigationPanePanel2";
            this.navigationPanePanel2.ParentItem = this.buttonItem2;
            this.navigationPanePanel2.Size = new System.Drawing.Size(158, 235);
            this.navigationPanePanel2.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.navigationPanePanel2.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.navigationPanePanel2.Style.BackgroundImagePosition = DevComponents.DotNetBar.eBackgroundImagePosition.Tile;
            this.navigationPanePanel2.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.navigationPanePanel2.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.ItemText;
            this.navigationPanePanel2.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.navigationPanePanel2.Style.GradientAngle = 90;
            this.navigationPanePanel2.Style.WordWrap = true;
            this.navigationPanePanel2.StyleMouseDown.Alignment = System.Drawing.StringAlignment.Center;
            this.navigationPanePanel2.StyleMouseDown.WordWrap = true;
            this.navigationPanePanel2.StyleMouseOver.Alignment = System.Drawing.StringAlignment.Center;
            this.navigationPanePanel2.StyleMouseOver.WordWrap = true;
            this.navigationPanePanel2.TabIndex = 3;
            // 
            // treeView2
            // 
            this.treeView2.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.treeView2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeView2.ImageIndex = 0;
            this.treeView2.ImageList = this.imageList1;
            this.treeView2.Location = new System.Drawing.Point(0, 0);
            this.treeView2.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.treeView2.Name = "treeView2";
            treeNode1.ImageIndex = 2;
            treeNode1.Name = "AddressDomain";
            treeNode1.SelectedImageIndex = 1;
            treeNode1.Text = "FQDN";
            treeNode2.ImageIndex = 2;
            treeNode2.Name = "AddressGroup";
            treeNode2.SelectedImageIndex = 1;
            treeNode2.Text = "Group";
            treeNode3.ImageIndex = 2;
            treeNode3.Name = "AddressRange";
            treeNode3.SelectedImageIndex = 1;
            treeNode3.Text = "Range";
            treeNode4.ImageIndex = 2;
            treeNode4.Name = "AddressIP";
            treeNode4.SelectedImageIndex = 1;
            treeNode4.Text = "Subnet";
            treeNode5.ImageIndex = 3;
            treeNode5.Name = "";
            treeNode5.SelectedImageIndex = 3;
            treeNode5.Text = "Address";
            treeNode6.ImageIndex = 2;
            treeNode6.Name = "ScheduleGroup";
            treeNode6.SelectedImageIndex = 1;
            treeNode6.Text = "Group";
            treeNode7.ImageIndex = 2;
            treeNode7.Name = "ScheduleOnce";
            treeNode7.SelectedImageIndex = 1;
            treeNode7.Text = "One-Time";
            treeNode8.ImageIndex = 2;
            treeNode8.Name = "ScheduleRecur";
            treeNode8.SelectedImageIndex = 1;
            treeNode8.Text = "Recurring";
            treeNode9.ImageIndex = 4;
            treeNode9.Name = "节点2";
            treeNode9.SelectedImageIndex = 4;
            treeNode9.Text = "Schedule";
            treeNode10.ImageIndex = 2;
            treeNode10.Name = "ServiceGroup";
            treeNode10.SelectedImageIndex = 1;
            treeNode10.Text = "Group";
            treeNode11.ImageIndex = 2;
            treeNode11.Name = "ServiceICMP";
            treeNode11.SelectedImageIndex = 1;
            treeNode11.Text = "ICMP";
            treeNode12.ImageIndex = 2;
            treeNode12.Name = "ServiceProtocol";
            treeNode12.SelectedImageIndex = 1;
            treeNode12.Text = "Protocol";
            treeNode13.ImageIndex = 2;
            treeNode13.Name = "ServiceTCPUDP";
            treeNode13.SelectedImageIndex = 1;
            treeNode13.Text = "TCPUDP";
            treeNode14.ImageIndex = 5;
            treeNode14.Name = "节点1";
            treeNode14.SelectedImageIndex = 5;
            treeNode14.Text = "Service";
            treeNode15.ImageIndex = 2;
            treeNode15.Name = "IPPool";
            treeNode15.SelectedImageIndex = 1;
            treeNode15.Text = "IP Pool";
            treeNode16.ImageIndex = 2;
            treeNode16.Name = "VIP";
            treeNode16.SelectedImageIndex = 1;
            treeNode16.Text = "VIP";
            treeNode17.ImageIndex = 6;
            treeNode17.Name = "节点6";
            treeNode17.SelectedImageIndex = 6;
            treeNode17.Text = "Virtual IP";
            this.treeView2.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            treeNode5,
            treeNode9,
            treeNode14,
            treeNode17});
            this.treeView2.Scrollable = false;
            this.treeView2.SelectedImageIndex = 0;
            this.treeView2.Size = new System.Drawing.Size(158, 235);
            this.treeView2.Sorted = true;
            this.treeView2.TabIndex = 2;
            this.treeView2.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.treeView_NodeMouseClick);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "ico_network.png");
            this.imageList1.Images.SetKeyName(1, "ico_folder_open.png");
            this.imageList1.Images.SetKeyName(2, "ico_folder_close.png");
            this.imageList1.Images.SetKeyName(3, "ico_address.png");
            this.imageList1.Images.SetKeyName(4, "ico_schedule.png");
            this.imageList1.Images.SetKeyName(5, "ico_service.png");
            this.imageList1.Images.SetKeyName(6, "ico_ip.png");
            // 
            // buttonItem2
            // 
            this.buttonItem2.Checked = true;
            this.buttonItem2.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem2.Image")));
            this.buttonItem2.ImageFixedSize = new System.Drawing.Size(16, 16);
            this.buttonItem2.Name = "buttonItem2";
            this.buttonItem2.OptionGroup = "navBar";
            this.buttonItem2.SubItemsExpandWidth = 11;
            this.buttonItem2.Text = "Firewall Objects";
            // 
            // navigationPanePanel3
            // 
            this.navigationPanePanel3.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2016;
            this.navigationPanePanel3.Controls.Add(this.treeViewPolicyPackage1);
            this.navigationPanePanel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.navigationPanePanel3.Location = new System.Drawing.Point(1, 1);
            this.navigationPanePanel3.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.navigationPanePanel3.Name = "navigationPanePanel3";
            this.navigationPanePanel3.ParentItem = null;
            this.navigationPanePanel3.Size = new System.Drawing.Size(158, 257);
            this.navigationPanePanel3.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.navigationPanePanel3.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.navigationPanePanel3.Style.BackgroundImagePosition = DevComponents.DotNetBar.eBackgroundImagePosition.Tile;
            this.navigationPanePanel3.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.navigationPanePanel3.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.ItemText;
            this.navigationPanePanel3.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.navigationPanePanel3.Style.GradientAngle = 90;
            this.navigationPanePanel3.Style.WordWrap = true;
            this.navigationPanePanel3.StyleMouseDown.Alignment = System.Drawing.StringAlignment.Center;
            this.navigationPanePanel3.StyleMouseDown.WordWrap = true;
            this.navigationPanePanel3.StyleMouseOver.Alignment = System.Drawing.StringAlignment.Center;
            this.navigationPanePanel3.StyleMouseOver.WordWrap = true;
            this.navigationPanePanel3.TabIndex = 4;
            this.navigationPanePanel3.Text = "Policy Package";
            // 
            // treeViewPolicyPackage1
            // 
            this.treeViewPolicyPackage1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeViewPolicyPackage1.ImageIndex = 2;
            this.treeViewPolicyPackage1.ImageList = this.imageList1;
            this.treeViewPolicyPackage1.Location = new System.Drawing.Point(0, 0);
            this.treeViewPolicyPackage1.Name = "treeViewPolicyPackage1";
            treeNode18.ImageIndex = 2;
            treeNode18.Name = "root";
            treeNode18.SelectedImageIndex = 1;
            treeNode18.Text = "root";
            this.treeViewPolicyPackage1.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            treeNode18});
            this.treeViewPolicyPackage1.SelectedImageIndex = 1;
            this.treeViewPolicyPackage1.Size = new System.Drawing.Size(158, 257);
            this.treeViewPolicyPackage1.TabIndex = 0;
            this.treeViewPolicyPackage1.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.treeViewPolicyPackage_NodeMouseClick);
            // 
            // navigationPanePanel1
            // 
            this.navigationPanePanel1.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2016;
            this.navigationPanePanel1.Controls.Add(this.treeView1);
            this.navigationPanePanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.navigationPanePanel1.Location = new System.Drawing.Point(1, 1);
            this.navigationPanePanel1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.navigationPanePanel1.Name = "navigationPanePanel1";
            this.navigationPanePanel1.Padding = new System.Windows.Forms.Padding(1, 1, 1, 0);
            this.navigationPanePanel1.ParentItem = this.buttonItem1;
            this.navigationPanePanel1.Size = new System.Drawing.Size(158, 257);
            this.navigationPanePanel1.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.navigationPanePanel1.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.navigationPanePanel1.Style.BackgroundImagePosition = DevComponents.DotNetBar.eBackgroundImagePosition.Tile;
            this.navigationPanePanel1.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.navigationPanePanel1.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.ItemText;
            this.navigationPanePanel1.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.navigationPanePanel1.Style.GradientAngle = 90;
            this.navigationPanePanel1.StyleMouseDown.Alignment = System.Drawing.StringAlignment.Center;
            this.navigationPanePanel1.StyleMouseOver.Alignment = System.Drawing.StringAlignment.Center;
            this.navigationPanePanel1.TabIndex = 2;
            // 
            // treeView1
            // 
            this.treeView1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.treeView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeView1.ImageIndex = 0;
            this.treeView1.ImageList = this.imageList1;
            this.treeView1.Location = new System.Drawing.Point(1, 1);
            this.treeView1.Margin = new System.Windows.Forms.Padding(0);
            this.treeView1.Name = "treeView1";
            treeNode19.ImageIndex = 2;
            treeNode19.Name = "Interface";
            treeNode19.SelectedImageIndex = 1;
            treeNode19.Text = "Interface";
            treeNode20.ImageIndex = 2;
            treeNode20.Name = "Zone";
            treeNode20.SelectedImageIndex = 1;
            treeNode20.Text = "Zone";
            treeNode21.ImageIndex = 0;
            treeNode21.Name = "";
            treeNode21.SelectedImageIndex = 0;
            treeNode21.Text = "Network";
            this.treeView1.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            treeNode21});
            this.treeView1.Scrollable = false;
            this.treeView1.SelectedImageIndex = 0;
            this.treeView1.Size = new System.Drawing.Size(156, 256);
            this.treeView1.Sorted = true;
            this.treeView1.TabIndex = 1;
            this.treeView1.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.treeView_NodeMouseClick);
            // 
            // buttonItem1
            // 
            this.buttonItem1.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem1.Image")));
            this.buttonItem1.ImageFixedSize = new System.Drawing.Size(16, 16);
            this.buttonItem1.Name = "buttonItem1";
            this.buttonItem1.OptionGroup = "navBar";
            this.buttonItem1.SubItemsExpandWidth = 11;
            this.buttonItem1.Text = "Network";
            this.buttonItem1.Tooltip = "Click to manage Interface";
            // 
            // tabControl1
            // 
            this.tabControl1.BackColor = System.Drawing.Color.White;
            this.tabControl1.CanReorderTabs = true;
            this.tabControl1.Controls.Add(this.tabControlPanel1);
            this.tabControl1.Controls.Add(this.tabControlPanel2);
            this.tabControl1.Controls.Add(this.tabControlPanel3);
            this.tabControl1.Controls.Add(this.tabControlPanel5);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.tabControl1.Location = new System.Drawing.Point(0, 33);
            this.tabControl1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedTabFont = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold);
            this.tabControl1.SelectedTabIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(1022, 576);
            this.tabControl1.Style = DevComponents.DotNetBar.eTabStripStyle.VS2005FileTab;
            this.tabControl1.TabIndex = 14;
            this.tabControl1.TabLayoutType = DevComponents.DotNetBar.eTabLayoutType.FixedWithNavigationBox;
            this.tabControl1.Tabs.Add(this.tabPolicy);
            this.tabControl1.Tabs.Add(this.tabNATConversion);
            this.tabControl1.Tabs.Add(this.tabConversionLog);
            this.tabControl1.Tabs.Add(this.tabItem2);
            this.tabControl1.Text = "tabControl1";
            this.tabControl1.ThemeAware = true;
            // 
            // tabControlPanel1
            // 
            this.tabControlPanel1.Controls.Add(this.tableLayoutPanel1);
            this.tabControlPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControlPanel1.Location = new System.Drawing.Point(0, 27);
            this.tabControlPanel1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.tabControlPanel1.Name = "tabControlPanel1";
            this.tabControlPanel1.Padding = new System.Windows.Forms.Padding(1);
            this.tabControlPanel1.Size = new System.Drawing.Size(1022, 549);
            this.tabControlPanel1.Style.BackColor1.Color = System.Drawing.Color.FromArgb(((int)(((byte)(227)))), ((int)(((byte)(239)))), ((int)(((byte)(255)))));
            this.tabControlPanel1.Style.BackColor2.Color = System.Drawing.Color.FromArgb(((int)(((byte)(176)))), ((int)(((byte)(210)))), ((int)(((byte)(255)))));
            this.tabControlPanel1.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.tabControlPanel1.Style.BorderColor.Color = System.Drawing.Color.FromArgb(((int)(((byte)(146)))), ((int)(((byte)(165)))), ((int)(((byte)(199)))));
            this.tabControlPanel1.Style.BorderSide = ((DevComponents.DotNetBar.eBorderSide)(((DevComponents.DotNetBar.eBorderSide.Left | DevComponents.DotNetBar.eBorderSide.Right) 
            | DevComponents.DotNetBar.eBorderSide.Bottom)));
            this.tabControlPanel1.Style.GradientAngle = 90;
            this.tabControlPanel1.TabIndex = 1;
            this.tabControlPanel1.TabItem = this.tabPolicy;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 160F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.navigationPane2, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.splitContainer2, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.navigationPane1, 0, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(1, 1);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 46.61792F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 53.38208F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(1020, 547);
            this.tableLayoutPanel1.TabIndex = 16;
            // 
            // navigationPane2
            // 
            this.navigationPane2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
            this.navigationPane2.ConfigureAddRemoveVisible = false;
            this.navigationPane2.ConfigureItemVisible = false;
            this.navigationPane2.ConfigureNavOptionsVisible = false;
            this.navigationPane2.ConfigureShowHideVisible = false;
            this.navigationPane2.Controls.Add(this.navigationPanePanel4);
            this.navigationPane2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.navigationPane2.ForeColor = System.Drawing.Color.Black;
            this.navigationPane2.ItemPaddingBottom = 2;
            this.navigationPane2.ItemPaddingTop = 2;
            this.navigationPane2.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonPolicyPackage});
            this.navigationPane2.Location = new System.Drawing.Point(0, 0);
            this.navigationPane2.Margin = new System.Windows.Forms.Padding(0);
            this.navigationPane2.Name = "navigationPane2";
            this.navigationPane2.NavigationBarHeight = 33;
            this.navigationPane2.Padding = new System.Windows.Forms.Padding(1);
            this.navigationPane2.Size = new System.Drawing.Size(160, 255);
            this.navigationPane2.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.navigationPane2.TabIndex = 14;
            this.navigationPane2.TitlePanel.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2016;
            this.navigationPane2.TitlePanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.navigationPane2.TitlePanel.Location = new System.Drawing.Point(1, 1);
            this.navigationPane2.TitlePanel.Name = "panelTitle";
            this.navigationPane2.TitlePanel.Size = new System.Drawing.Size(158, 22);
            this.navigationPane2.TitlePanel.Style.BackColor1.Color = System.Drawing.Color.FromArgb(((int)(((byte)(89)))), ((int)(((byte)(135)))), ((int)(((byte)(214)))));
            this.navigationPane2.TitlePanel.Style.BackColor2.Color = System.Drawing.Color.FromArgb(((int)(((byte)(3)))), ((int)(((byte)(56)))), ((int)(((byte)(148)))));
            this.navigationPane2.TitlePanel.Style.Border = DevComponents.DotNetBar.eBorderType.None;
            this.navigationPane2.TitlePanel.Style.BorderColor.Color = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(45)))), ((int)(((byte)(150)))));
            this.navigationPane2.TitlePanel.Style.Font = new System.Drawing.Font("Microsoft YaHei", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.navigationPane2.TitlePanel.Style.ForeColor.Color = System.Drawing.Color.Black;
            this.navigationPane2.TitlePanel.TabIndex = 0;
            this.navigationPane2.TitlePanel.Text = "Policy";
            // 
            // navigationPanePanel4
            // 
            this.navigationPanePanel4.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2016;
            this.navigationPanePanel4.Controls.Add(this.treeViewPolicyPackage);
            this.navigationPanePanel4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.navigationPanePanel4.Location = new System.Drawing.Point(1, 23);
            this.navigationPanePanel4.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.navigationPanePanel4.Name = "navigationPanePanel4";
            this.navigationPanePanel4.Padding = new System.Windows.Forms.Padding(1, 1, 1, 0);
            this.navigationPanePanel4.ParentItem = this.buttonPolicyPackage;
            this.navigationPanePanel4.Size = new System.Drawing.Size(158, 198);
            this.navigationPanePanel4.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.navigationPanePanel4.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.navigationPanePanel4.Style.BackgroundImagePosition = DevComponents.DotNetBar.eBackgroundImagePosition.Tile;
            this.navigationPanePanel4.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.navigationPanePanel4.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.ItemText;
            this.navigationPanePanel4.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.navigationPanePanel4.Style.GradientAngle = 90;
            this.navigationPanePanel4.StyleMouseDown.Alignment = System.Drawing.StringAlignment.Center;
            this.navigationPanePanel4.StyleMouseOver.Alignment = System.Drawing.StringAlignment.Center;
            this.navigationPanePanel4.TabIndex = 2;
            // 
            // treeViewPolicyPackage
            // 
            this.treeViewPolicyPackage.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.treeViewPolicyPackage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeViewPolicyPackage.ImageIndex = 2;
            this.treeViewPolicyPackage.ImageList = this.imageList1;
            this.treeViewPolicyPackage.Location = new System.Drawing.Point(1, 1);
            this.treeViewPolicyPackage.Margin = new System.Windows.Forms.Padding(0);
            this.treeViewPolicyPackage.Name = "treeViewPolicyPackage";
            treeNode22.ImageIndex = 2;
            treeNode22.Name = "root";
            treeNode22.SelectedImageIndex = 1;
            treeNode22.Text = "root";
            this.treeViewPolicyPackage.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            treeNode22});
            this.treeViewPolicyPackage.SelectedImageIndex = 1;
            this.treeViewPolicyPackage.Size = new System.Drawing.Size(156, 197);
            this.treeViewPolicyPackage.TabIndex = 0;
            this.treeViewPolicyPackage.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.treeViewPolicyPackage_NodeMouseClick);
            // 
            // buttonPolicyPackage
            // 
            this.buttonPolicyPackage.Checked = true;
            this.buttonPolicyPackage.Image = ((System.Drawing.Image)(resources.GetObject("buttonPolicyPackage.Image")));
            this.buttonPolicyPackage.ImageFixedSize = new System.Drawing.Size(16, 16);
            this.buttonPolicyPackage.Name = "buttonPolicyPackage";
            this.buttonPolicyPackage.OptionGroup = "navBar";
            this.buttonPolicyPackage.SubItemsExpandWidth = 11;
            this.buttonPolicyPackage.Text = "Policy";
            // 
            // splitContainer2
            // 
            this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer2.Location = new System.Drawing.Point(160, 0);
            this.splitContainer2.Margin = new System.Windows.Forms.Padding(0);
            this.splitContainer2.Name = "splitContainer2";
            this.splitContainer2.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer2.Panel1
            // 
            this.splitContainer2.Panel1.Controls.Add(this.sgPolicy);
            // 
            // splitContainer2.Panel2
            // 
            this.splitContainer2.Panel2.Controls.Add(this.sgAddressIP);
            this.splitContainer2.Panel2.Controls.Add(this.sgServiceTCPUDP);
            this.splitContainer2.Panel2.Controls.Add(this.sgZone);
            this.splitContainer2.Panel2.Controls.Add(this.sgAddressRange);
            this.splitContainer2.Panel2.Controls.Add(this.sgVIP);
            this.splitContainer2.Panel2.Controls.Add(this.sgIPPool);
            this.splitContainer2.Panel2.Controls.Add(this.sgScheduleGroup);
            this.splitContainer2.Panel2.Controls.Add(this.sgScheduleRecur);
            this.splitContainer2.Panel2.Controls.Add(this.sgScheduleOnce);
            this.splitContainer2.Panel2.Controls.Add(this.sgServiceGroup);
            this.splitContainer2.Panel2.Controls.Add(this.sgServiceProtocol);
            this.splitContainer2.Panel2.Controls.Add(this.sgServiceICMP);
            this.splitContainer2.Panel2.Controls.Add(this.sgAddressDomain);
            this.splitContainer2.Panel2.Controls.Add(this.sgInterface);
            this.splitContainer2.Panel2.Controls.Add(this.sgAddressGroup);
            this.tableLayoutPanel1.SetRowSpan(this.splitContainer2, 2);
            this.splitContainer2.Size = new System.Drawing.Size(860, 547);
            this.splitContainer2.SplitterDistance = 244;
            this.splitContainer2.TabIndex = 0;
            // 
            // sgPolicy
            // 
            this.sgPolicy.BackColor = System.Drawing.Color.White;
            this.sgPolicy.ContextMenuStrip = this.contextMenuStrip1;
            background2.Color1 = System.Drawing.Color.FromArgb(((int)(((byte)(237)))), ((int)(((byte)(237)))), ((int)(((byte)(237)))));
            this.sgPolicy.DefaultVisualStyles.AlternateRowCellStyles.Default.Background = background2;
            background1.Color1 = System.Drawing.Color.FromArgb(((int)(((byte)(249)))), ((int)(((byte)(249)))), ((int)(((byte)(249)))));
            this.sgPolicy.DefaultVisualStyles.CellStyles.Default.Background = background1;
            this.sgPolicy.DefaultVisualStyles.CellStyles.Selected.TextColor = System.Drawing.Color.Black;
            InitializeComponentPart2();
            InitializeComponentPart3();
            InitializeComponentPart4();
            InitializeComponentPart5();
        }
    }
}
