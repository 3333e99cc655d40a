using System;
using System.Windows.Forms;
using DalneTec.Model;
using DalneTec.Utils;
using DevComponents.AdvTree;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;


namespace DalneTec.Controls
{
    partial class CheckPointFWSelection
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private DevComponents.DotNetBar.LabelX labelX1;
        private DevComponents.DotNetBar.Controls.GroupPanel groupPanel1;
        private TableLayoutPanel tableLayoutPanel1;
        private TableLayoutPanel tableLayoutPanelFW;
        private LabelX lbRoute;
        private DevComponents.DotNetBar.Controls.GroupPanel gpRoute;
        private DevComponents.DotNetBar.ButtonX btnBrowseRouteFile;
        private CheckBox cbBatchMode;
        private PanelEx panelEx1;
        public TextBoxX txtRouteFile;
        public TextBoxX txtVDOM;
        public CheckBoxX chkVdomMap;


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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelX1 = new DevComponents.DotNetBar.LabelX();
            this.groupPanel1 = new DevComponents.DotNetBar.Controls.GroupPanel();
            this.tableLayoutPanelFW = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.cbBatchMode = new System.Windows.Forms.CheckBox();
            this.gpRoute = new DevComponents.DotNetBar.Controls.GroupPanel();
            this.btnBrowseRouteFile = new DevComponents.DotNetBar.ButtonX();
            this.txtRouteFile = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.lbRoute = new DevComponents.DotNetBar.LabelX();
            this.panelEx1 = new DevComponents.DotNetBar.PanelEx();
            this.txtVDOM = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.chkVdomMap = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.groupPanel1.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.gpRoute.SuspendLayout();
            this.panelEx1.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelX1
            // 
            this.labelX1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelX1.Font = new System.Drawing.Font("Arial", 9F);
            this.labelX1.Location = new System.Drawing.Point(33, 49);
            this.labelX1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.labelX1.Name = "labelX1";
            this.labelX1.Size = new System.Drawing.Size(339, 20);
            this.labelX1.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.labelX1.TabIndex = 0;
            this.labelX1.Text = "Select the firewall to convert:";
            // 
            // groupPanel1
            // 
            this.groupPanel1.BackColor = System.Drawing.Color.White;
            this.groupPanel1.CanvasColor = System.Drawing.Color.Transparent;
            this.groupPanel1.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.tableLayoutPanel1.SetColumnSpan(this.groupPanel1, 2);
            this.groupPanel1.Controls.Add(this.tableLayoutPanelFW);
            this.groupPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupPanel1.Location = new System.Drawing.Point(33, 76);
            this.groupPanel1.Name = "groupPanel1";
            this.groupPanel1.Size = new System.Drawing.Size(684, 291);
            this.groupPanel1.Style.BackColor = System.Drawing.Color.White;
            this.groupPanel1.Style.BackColorGradientAngle = 90;
            this.groupPanel1.Style.BorderBottomWidth = 1;
            this.groupPanel1.Style.BorderColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.groupPanel1.Style.BorderLeftWidth = 1;
            this.groupPanel1.Style.BorderRightWidth = 1;
            this.groupPanel1.Style.BorderTopWidth = 1;
            this.groupPanel1.Style.CornerDiameter = 4;
            this.groupPanel1.Style.CornerType = DevComponents.DotNetBar.eCornerType.Rounded;
            this.groupPanel1.Style.TextAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Center;
            this.groupPanel1.Style.TextColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.groupPanel1.Style.TextLineAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Near;
            this.groupPanel1.StyleMouseDown.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.groupPanel1.StyleMouseOver.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.groupPanel1.TabIndex = 1;
            // 
            // tableLayoutPanelFW
            // 
            this.tableLayoutPanelFW.AutoScroll = true;
            this.tableLayoutPanelFW.BackColor = System.Drawing.Color.Transparent;
            this.tableLayoutPanelFW.ColumnCount = 3;
            this.tableLayoutPanelFW.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanelFW.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanelFW.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanelFW.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanelFW.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanelFW.Name = "tableLayoutPanelFW";
            this.tableLayoutPanelFW.RowCount = 2;
            this.tableLayoutPanelFW.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanelFW.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanelFW.Size = new System.Drawing.Size(684, 291);
            this.tableLayoutPanelFW.TabIndex = 0;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 4;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel1.Controls.Add(this.panelEx1, 2, 1);
            this.tableLayoutPanel1.Controls.Add(this.gpRoute, 1, 6);
            this.tableLayoutPanel1.Controls.Add(this.lbRoute, 1, 5);
            this.tableLayoutPanel1.Controls.Add(this.labelX1, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.groupPanel1, 1, 3);
            this.tableLayoutPanel1.Controls.Add(this.cbBatchMode, 2, 2);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 8;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 16F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 50F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(750, 480);
            this.tableLayoutPanel1.TabIndex = 2;
            // 
            // cbBatchMode
            // 
            this.cbBatchMode.AutoSize = true;
            this.cbBatchMode.Dock = System.Windows.Forms.DockStyle.Right;
            this.cbBatchMode.Font = new System.Drawing.Font("Arial", 9F);
            this.cbBatchMode.Location = new System.Drawing.Point(550, 23);
            this.cbBatchMode.Name = "cbBatchMode";
            this.cbBatchMode.Size = new System.Drawing.Size(167, 19);
            this.cbBatchMode.TabIndex = 21;
            this.cbBatchMode.Text = "Retail Branch Batch Mode";
            this.cbBatchMode.UseVisualStyleBackColor = true;
            this.cbBatchMode.CheckedChanged += new System.EventHandler(this.cbBatchMode_CheckedChanged);
            // 
            // gpRoute
            // 
            this.gpRoute.BackColor = System.Drawing.Color.Transparent;
            this.gpRoute.CanvasColor = System.Drawing.Color.FromArgb(((int)(((byte)(237)))), ((int)(((byte)(237)))), ((int)(((byte)(237)))));
            this.gpRoute.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.tableLayoutPanel1.SetColumnSpan(this.gpRoute, 2);
            this.gpRoute.Controls.Add(this.btnBrowseRouteFile);
            this.gpRoute.Controls.Add(this.txtRouteFile);
            this.gpRoute.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gpRoute.Location = new System.Drawing.Point(33, 413);
            this.gpRoute.Name = "gpRoute";
            this.gpRoute.Size = new System.Drawing.Size(684, 44);
            this.gpRoute.Style.BackColor = System.Drawing.Color.White;
            this.gpRoute.Style.BackColorGradientAngle = 90;
            this.gpRoute.Style.BorderBottom = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.gpRoute.Style.BorderBottomWidth = 1;
            this.gpRoute.Style.BorderColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.gpRoute.Style.BorderLeft = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.gpRoute.Style.BorderLeftWidth = 1;
            this.gpRoute.Style.BorderRight = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.gpRoute.Style.BorderRightWidth = 1;
            this.gpRoute.Style.BorderTop = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.gpRoute.Style.BorderTopWidth = 1;
            this.gpRoute.Style.CornerDiameter = 4;
            this.gpRoute.Style.CornerType = DevComponents.DotNetBar.eCornerType.Rounded;
            this.gpRoute.Style.TextAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Center;
            this.gpRoute.Style.TextColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.gpRoute.Style.TextLineAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Near;
            this.gpRoute.StyleMouseDown.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.gpRoute.StyleMouseOver.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.gpRoute.TabIndex = 20;
            // 
            // btnBrowseRouteFile
            // 
            this.btnBrowseRouteFile.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnBrowseRouteFile.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnBrowseRouteFile.Font = new System.Drawing.Font("Arial", 9F);
            this.btnBrowseRouteFile.Location = new System.Drawing.Point(568, 9);
            this.btnBrowseRouteFile.Margin = new System.Windows.Forms.Padding(4);
            this.btnBrowseRouteFile.Name = "btnBrowseRouteFile";
            this.btnBrowseRouteFile.Size = new System.Drawing.Size(88, 21);
            this.btnBrowseRouteFile.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnBrowseRouteFile.TabIndex = 18;
            this.btnBrowseRouteFile.Text = "Browse...";
            this.btnBrowseRouteFile.Click += new System.EventHandler(this.btnBrowseRouteFile_Click);
            // 
            // txtRouteFile
            // 
            this.txtRouteFile.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.txtRouteFile.Border.Class = "TextBoxBorder";
            this.txtRouteFile.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtRouteFile.ForeColor = System.Drawing.Color.Black;
            this.txtRouteFile.Location = new System.Drawing.Point(14, 8);
            this.txtRouteFile.Margin = new System.Windows.Forms.Padding(4);
            this.txtRouteFile.Name = "txtRouteFile";
            this.txtRouteFile.Size = new System.Drawing.Size(528, 21);
            this.txtRouteFile.TabIndex = 15;
            this.txtRouteFile.TextChanged += new System.EventHandler(this.txtRouteFile_TextChanged);
            // 
            // lbRoute
            // 
            this.lbRoute.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.tableLayoutPanel1.SetColumnSpan(this.lbRoute, 2);
            this.lbRoute.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lbRoute.Font = new System.Drawing.Font("Arial", 9F);
            this.lbRoute.Location = new System.Drawing.Point(30, 390);
            this.lbRoute.Margin = new System.Windows.Forms.Padding(0);
            this.lbRoute.Name = "lbRoute";
            this.lbRoute.Size = new System.Drawing.Size(690, 20);
            this.lbRoute.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.lbRoute.TabIndex = 2;
            this.lbRoute.Text = " (Optional) Upload the route file for the selected firewall (obtained, for exampl" +
    "e, using ‘netstat –nr’):";
            // 
            // panelEx1
            // 
            this.panelEx1.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelEx1.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.tableLayoutPanel1.SetColumnSpan(this.panelEx1, 2);
            this.panelEx1.Controls.Add(this.txtVDOM);
            this.panelEx1.Controls.Add(this.chkVdomMap);
            this.panelEx1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelEx1.Location = new System.Drawing.Point(377, 47);
            this.panelEx1.Margin = new System.Windows.Forms.Padding(2);
            this.panelEx1.Name = "panelEx1";
            this.panelEx1.Size = new System.Drawing.Size(371, 24);
            this.panelEx1.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelEx1.Style.BackColor1.Color = System.Drawing.Color.White;
            this.panelEx1.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelEx1.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelEx1.Style.GradientAngle = 90;
            this.panelEx1.TabIndex = 22;
            // 
            // txtVDOM
            // 
            this.txtVDOM.BackColor = System.Drawing.Color.White;
            this.txtVDOM.Border.Class = "TextBoxBorder";
            this.txtVDOM.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtVDOM.ForeColor = System.Drawing.Color.Black;
            this.txtVDOM.Location = new System.Drawing.Point(178, 3);
            this.txtVDOM.Name = "txtVDOM";
            this.txtVDOM.Size = new System.Drawing.Size(164, 22);
            this.txtVDOM.TabIndex = 1;
            this.txtVDOM.WatermarkText = "non-root VDOM name";
            // 
            // chkVdomMap
            // 
            this.chkVdomMap.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.chkVdomMap.Location = new System.Drawing.Point(0, 0);
            this.chkVdomMap.Name = "chkVdomMap";
            this.chkVdomMap.Size = new System.Drawing.Size(172, 23);
            this.chkVdomMap.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.chkVdomMap.TabIndex = 0;
            this.chkVdomMap.Text = "Output to non-root VDOM";
            this.chkVdomMap.CheckedChanged += new System.EventHandler(this.chkVdomMap_CheckedChanged);
            // 
            // CheckPointFWSelection
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Font = new System.Drawing.Font("Arial", 9F);
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.Name = "CheckPointFWSelection";
            this.Size = new System.Drawing.Size(750, 480);
            this.groupPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.gpRoute.ResumeLayout(false);
            this.panelEx1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
