namespace DalneTec.Controls
{
    partial class HomePanel3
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
            this.itemPanel1 = new DevComponents.DotNetBar.ItemPanel();
            this.itemContainer1 = new DevComponents.DotNetBar.ItemContainer();
            this.metroTileItemCisco = new DevComponents.DotNetBar.Metro.MetroTileItem();
            this.metroTileItemCP = new DevComponents.DotNetBar.Metro.MetroTileItem();
            this.metroTileItemLucent = new DevComponents.DotNetBar.Metro.MetroTileItem();
            this.metroTileItemJuniper = new DevComponents.DotNetBar.Metro.MetroTileItem();
            this.metroTileItemMcAfee = new DevComponents.DotNetBar.Metro.MetroTileItem();
            this.metroTileItemSonicwall = new DevComponents.DotNetBar.Metro.MetroTileItem();
            this.metroTileItemLicense = new DevComponents.DotNetBar.Metro.MetroTileItem();
            this.metroTileItemSys = new DevComponents.DotNetBar.Metro.MetroTileItem();
            this.panelEx1 = new DevComponents.DotNetBar.PanelEx();
            this.metroTileItemTippingPoint = new DevComponents.DotNetBar.Metro.MetroTileItem();
            this.metroTileItemGaldavia = new DevComponents.DotNetBar.Metro.MetroTileItem();
            this.panelEx1.SuspendLayout();
            this.SuspendLayout();
            // 
            // itemPanel1
            // 
            this.itemPanel1.AutoScroll = true;
            this.itemPanel1.BackColor = System.Drawing.Color.White;
            this.itemPanel1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.itemPanel1.ContainerControlProcessDialogKey = true;
            this.itemPanel1.ForeColor = System.Drawing.Color.Black;
            this.itemPanel1.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.itemContainer1});
            this.itemPanel1.LicenseKey = "YOUR-DOTNETBAR-LICENSE-KEY";
            this.itemPanel1.Location = new System.Drawing.Point(19, 80);
            this.itemPanel1.Name = "itemPanel1";
            this.itemPanel1.Size = new System.Drawing.Size(730, 500);
            this.itemPanel1.TabIndex = 3;
            this.itemPanel1.Text = "itemPanel1";
            // 
            // itemContainer1
            // 
            this.itemContainer1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.itemContainer1.ItemSpacing = 9;
            this.itemContainer1.MinimumSize = new System.Drawing.Size(700, 440);
            this.itemContainer1.MultiLine = true;
            this.itemContainer1.Name = "itemContainer1";
            this.itemContainer1.ResizeItemsToFit = false;
            this.itemContainer1.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.metroTileItemCisco,
            this.metroTileItemCP,
            this.metroTileItemLucent,
            this.metroTileItemJuniper,
            this.metroTileItemTippingPoint,
            this.metroTileItemMcAfee,
            this.metroTileItemSonicwall,
            this.metroTileItemLicense,
            this.metroTileItemGaldavia,
            this.metroTileItemSys});
            this.itemContainer1.TitleStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // metroTileItemCisco
            // 
            this.metroTileItemCisco.AutoRotateFramesInterval = 3500;
            this.metroTileItemCisco.Image = global::DalneTec.Properties.Resources.logo_cisco;
            this.metroTileItemCisco.Name = "metroTileItemCisco";
            this.metroTileItemCisco.SymbolColor = System.Drawing.Color.Empty;
            this.metroTileItemCisco.TileColor = DevComponents.DotNetBar.Metro.eMetroTileColor.Yellow;
            this.metroTileItemCisco.TileSize = new System.Drawing.Size(220, 110);
            this.metroTileItemCisco.TileStyle.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(46)))), ((int)(((byte)(36)))));
            this.metroTileItemCisco.TileStyle.BackColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(46)))), ((int)(((byte)(36)))));
            this.metroTileItemCisco.TileStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.metroTileItemCisco.TitleText = "Cisco to GaldaviaGate";
            this.metroTileItemCisco.TitleTextAlignment = System.Drawing.ContentAlignment.BottomRight;
            this.metroTileItemCisco.TitleTextFont = new System.Drawing.Font("Arial", 11.25F);
            this.metroTileItemCisco.Click += new System.EventHandler(this.metroTileItem3_Click);
            // 
            // metroTileItemCP
            // 
            this.metroTileItemCP.AutoRotateFramesInterval = 5000;
            this.metroTileItemCP.Image = global::DalneTec.Properties.Resources.logo_point;
            this.metroTileItemCP.Name = "metroTileItemCP";
            this.metroTileItemCP.SymbolColor = System.Drawing.Color.Empty;
            this.metroTileItemCP.TileColor = DevComponents.DotNetBar.Metro.eMetroTileColor.Blueish;
            this.metroTileItemCP.TileSize = new System.Drawing.Size(220, 110);
            this.metroTileItemCP.TileStyle.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(46)))), ((int)(((byte)(36)))));
            this.metroTileItemCP.TileStyle.BackColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(46)))), ((int)(((byte)(36)))));
            this.metroTileItemCP.TileStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.metroTileItemCP.TitleText = "Check Point to GaldaviaGate";
            this.metroTileItemCP.TitleTextAlignment = System.Drawing.ContentAlignment.BottomRight;
            this.metroTileItemCP.TitleTextFont = new System.Drawing.Font("Arial", 11.25F);
            this.metroTileItemCP.Click += new System.EventHandler(this.metroTileItem4_Click);
            // 
            // metroTileItemLucent
            // 
            this.metroTileItemLucent.Image = global::DalneTec.Properties.Resources.logo_al;
            this.metroTileItemLucent.Name = "metroTileItemLucent";
            this.metroTileItemLucent.SymbolColor = System.Drawing.Color.Empty;
            this.metroTileItemLucent.TileColor = DevComponents.DotNetBar.Metro.eMetroTileColor.Green;
            this.metroTileItemLucent.TileSize = new System.Drawing.Size(220, 110);
            this.metroTileItemLucent.TileStyle.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(46)))), ((int)(((byte)(36)))));
            this.metroTileItemLucent.TileStyle.BackColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(46)))), ((int)(((byte)(36)))));
            this.metroTileItemLucent.TileStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.metroTileItemLucent.TitleText = "Alcatel-Lucent to GaldaviaGate";
            this.metroTileItemLucent.TitleTextAlignment = System.Drawing.ContentAlignment.BottomRight;
            this.metroTileItemLucent.TitleTextFont = new System.Drawing.Font("Arial", 11.25F);
            this.metroTileItemLucent.Click += new System.EventHandler(this.metroTileItemLucent_Click);
            // 
            // metroTileItemJuniper
            // 
            this.metroTileItemJuniper.Image = global::DalneTec.Properties.Resources.logo_juniper1;
            this.metroTileItemJuniper.Name = "metroTileItemJuniper";
            this.metroTileItemJuniper.SymbolColor = System.Drawing.Color.Empty;
            this.metroTileItemJuniper.TileColor = (DevComponents.DotNetBar.Metro.eMetroTileColor)21;
            this.metroTileItemJuniper.TileSize = new System.Drawing.Size(220, 110);
            this.metroTileItemJuniper.TileStyle.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(46)))), ((int)(((byte)(36)))));
            this.metroTileItemJuniper.TileStyle.BackColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(46)))), ((int)(((byte)(36)))));
            this.metroTileItemJuniper.TileStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.metroTileItemJuniper.TitleText = "Juniper to GaldaviaGate";
            this.metroTileItemJuniper.TitleTextAlignment = System.Drawing.ContentAlignment.BottomRight;
            this.metroTileItemJuniper.TitleTextFont = new System.Drawing.Font("Arial", 11.25F);
            this.metroTileItemJuniper.Click += new System.EventHandler(this.metroTileItem2_Click);
            // 
            // metroTileItemMcAfee
            // 
            this.metroTileItemMcAfee.Image = global::DalneTec.Properties.Resources.logo_mcafee;
            this.metroTileItemMcAfee.Name = "metroTileItemMcAfee";
            this.metroTileItemMcAfee.SymbolColor = System.Drawing.Color.Empty;
            this.metroTileItemMcAfee.TileColor = DevComponents.DotNetBar.Metro.eMetroTileColor.Orange;
            this.metroTileItemMcAfee.TileSize = new System.Drawing.Size(220, 110);
            this.metroTileItemMcAfee.TileStyle.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(46)))), ((int)(((byte)(36)))));
            this.metroTileItemMcAfee.TileStyle.BackColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(46)))), ((int)(((byte)(36)))));
            this.metroTileItemMcAfee.TileStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.metroTileItemMcAfee.TileStyle.TextColor = System.Drawing.Color.White;
            this.metroTileItemMcAfee.TitleText = "McAfee to GaldaviaGate";
            this.metroTileItemMcAfee.TitleTextAlignment = System.Drawing.ContentAlignment.BottomRight;
            this.metroTileItemMcAfee.TitleTextFont = new System.Drawing.Font("Arial", 11.25F);
            this.metroTileItemMcAfee.Click += new System.EventHandler(this.metroTileItem5_Click);
            // 
            // metroTileItemSonicwall
            // 
            this.metroTileItemSonicwall.AutoRotateFramesInterval = 6000;
            this.metroTileItemSonicwall.Image = global::DalneTec.Properties.Resources.logo_sonicwall;
            this.metroTileItemSonicwall.Name = "metroTileItemSonicwall";
            this.metroTileItemSonicwall.SymbolColor = System.Drawing.Color.Empty;
            this.metroTileItemSonicwall.TileColor = (DevComponents.DotNetBar.Metro.eMetroTileColor)14;
            this.metroTileItemSonicwall.TileSize = new System.Drawing.Size(220, 110);
            this.metroTileItemSonicwall.TileStyle.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(46)))), ((int)(((byte)(36)))));
            this.metroTileItemSonicwall.TileStyle.BackColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(46)))), ((int)(((byte)(36)))));
            this.metroTileItemSonicwall.TileStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.metroTileItemSonicwall.TitleText = "SonicWall to GaldaviaGate";
            this.metroTileItemSonicwall.TitleTextAlignment = System.Drawing.ContentAlignment.BottomRight;
            this.metroTileItemSonicwall.TitleTextFont = new System.Drawing.Font("Arial", 11.25F);
            this.metroTileItemSonicwall.Click += new System.EventHandler(this.metroTileItem9_Click);
            // 
            // metroTileItemLicense
            // 
            this.metroTileItemLicense.Image = global::DalneTec.Properties.Resources.logo_pan;
            this.metroTileItemLicense.Name = "metroTileItemLicense";
            this.metroTileItemLicense.SymbolColor = System.Drawing.Color.Empty;
            this.metroTileItemLicense.TileColor = DevComponents.DotNetBar.Metro.eMetroTileColor.Default;
            this.metroTileItemLicense.TileSize = new System.Drawing.Size(220, 110);
            this.metroTileItemLicense.TileStyle.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(46)))), ((int)(((byte)(36)))));
            this.metroTileItemLicense.TileStyle.BackColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(46)))), ((int)(((byte)(36)))));
            this.metroTileItemLicense.TileStyle.BackColorGradientAngle = 45;
            this.metroTileItemLicense.TileStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.metroTileItemLicense.TileStyle.PaddingBottom = 4;
            this.metroTileItemLicense.TileStyle.PaddingLeft = 4;
            this.metroTileItemLicense.TileStyle.PaddingRight = 4;
            this.metroTileItemLicense.TileStyle.PaddingTop = 4;
            this.metroTileItemLicense.TileStyle.TextColor = System.Drawing.Color.White;
            this.metroTileItemLicense.TitleText = "PaloAlto To GaldaviaGate";
            this.metroTileItemLicense.TitleTextAlignment = System.Drawing.ContentAlignment.BottomRight;
            this.metroTileItemLicense.TitleTextFont = new System.Drawing.Font("Arial", 11.25F);
            this.metroTileItemLicense.Click += new System.EventHandler(this.metroTileItemLicense_Click);
            // 
            // metroTileItemSys
            // 
            this.metroTileItemSys.Image = global::DalneTec.Properties.Resources.logo_forward;
            this.metroTileItemSys.Name = "metroTileItemSys";
            this.metroTileItemSys.SymbolColor = System.Drawing.Color.Empty;
            this.metroTileItemSys.TileColor = DevComponents.DotNetBar.Metro.eMetroTileColor.Azure;
            this.metroTileItemSys.TileSize = new System.Drawing.Size(220, 110);
            this.metroTileItemSys.TileStyle.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(46)))), ((int)(((byte)(36)))));
            this.metroTileItemSys.TileStyle.BackColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(46)))), ((int)(((byte)(36)))));
            this.metroTileItemSys.TileStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.metroTileItemSys.TitleText = "More";
            this.metroTileItemSys.TitleTextAlignment = System.Drawing.ContentAlignment.BottomRight;
            this.metroTileItemSys.TitleTextFont = new System.Drawing.Font("Arial", 11.25F);
            this.metroTileItemSys.Click += new System.EventHandler(this.metroTileItem7_Click);
            // 
            // panelEx1
            // 
            this.panelEx1.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelEx1.ColorSchemeStyle = (DevComponents.DotNetBar.eDotNetBarStyle)8;
            this.panelEx1.Controls.Add(this.itemPanel1);
            this.panelEx1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelEx1.Location = new System.Drawing.Point(0, 0);
            this.panelEx1.Name = "panelEx1";
            this.panelEx1.Size = new System.Drawing.Size(722, 467);
            this.panelEx1.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelEx1.Style.BackColor1.Color = System.Drawing.Color.Transparent;
            this.panelEx1.Style.BackgroundImagePosition = DevComponents.DotNetBar.eBackgroundImagePosition.Tile;
            this.panelEx1.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelEx1.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelEx1.Style.GradientAngle = 90;
            this.panelEx1.TabIndex = 0;
            this.panelEx1.Text = "panelEx1";
            this.panelEx1.Click += new System.EventHandler(this.panelEx1_Click);
            // 
            // metroTileItemTippingPoint
            // 
            this.metroTileItemTippingPoint.AutoRotateFramesInterval = 5000;
            this.metroTileItemTippingPoint.Image = global::DalneTec.Properties.Resources.logo_tipping;
            this.metroTileItemTippingPoint.Name = "metroTileItemTippingPoint";
            this.metroTileItemTippingPoint.SymbolColor = System.Drawing.Color.Empty;
            this.metroTileItemTippingPoint.TileColor = DevComponents.DotNetBar.Metro.eMetroTileColor.Blueish;
            this.metroTileItemTippingPoint.TileSize = new System.Drawing.Size(220, 110);
            this.metroTileItemTippingPoint.TileStyle.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(46)))), ((int)(((byte)(36)))));
            this.metroTileItemTippingPoint.TileStyle.BackColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(46)))), ((int)(((byte)(36)))));
            this.metroTileItemTippingPoint.TileStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.metroTileItemTippingPoint.TitleText = "TippingPoint to GaldaviaGate";
            this.metroTileItemTippingPoint.TitleTextAlignment = System.Drawing.ContentAlignment.BottomRight;
            this.metroTileItemTippingPoint.TitleTextFont = new System.Drawing.Font("Arial", 11.25F);
            this.metroTileItemTippingPoint.Click += new System.EventHandler(this.metroTileTippingPoint_Click);
            // 
            // metroTileItemGaldavia
            // 
            this.metroTileItemGaldavia.Name = "metroTileItemGaldavia";
            this.metroTileItemGaldavia.SymbolColor = System.Drawing.Color.Empty;
            this.metroTileItemGaldavia.TileColor = DevComponents.DotNetBar.Metro.eMetroTileColor.Green;
            this.metroTileItemGaldavia.TileSize = new System.Drawing.Size(220, 110);
            this.metroTileItemGaldavia.TileStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.metroTileItemGaldavia.TitleText = "GaldaviaGate to GaldaviaGate";
            this.metroTileItemGaldavia.TitleTextAlignment = System.Drawing.ContentAlignment.BottomRight;
            this.metroTileItemGaldavia.TitleTextFont = new System.Drawing.Font("Arial", 11.25F);
            this.metroTileItemGaldavia.Click += new System.EventHandler(this.metroTileItemGaldavia_Click);
            // 
            // HomePanel3
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.panelEx1);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("Arial", 9F);
            this.Name = "HomePanel3";
            this.Size = new System.Drawing.Size(722, 467);
            this.panelEx1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private DevComponents.DotNetBar.ItemPanel itemPanel1;
        private DevComponents.DotNetBar.ItemContainer itemContainer1;
        private DevComponents.DotNetBar.Metro.MetroTileItem metroTileItemCisco;
        private DevComponents.DotNetBar.Metro.MetroTileItem metroTileItemLicense;
        private DevComponents.DotNetBar.Metro.MetroTileItem metroTileItemMcAfee;
        private DevComponents.DotNetBar.Metro.MetroTileItem metroTileItemCP;
        private DevComponents.DotNetBar.Metro.MetroTileItem metroTileItemJuniper;
        private DevComponents.DotNetBar.Metro.MetroTileItem metroTileItemSonicwall;
        private DevComponents.DotNetBar.Metro.MetroTileItem metroTileItemLucent;
        private DevComponents.DotNetBar.PanelEx panelEx1;
        private DevComponents.DotNetBar.Metro.MetroTileItem metroTileItemSys;
        private DevComponents.DotNetBar.Metro.MetroTileItem metroTileItemTippingPoint;
        private DevComponents.DotNetBar.Metro.MetroTileItem metroTileItemGaldavia;
    }
}
