namespace DalneTec.Controls
{
    partial class LongTimeTaskPanel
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
            this.labelX2 = new DevComponents.DotNetBar.LabelX();
            this.circularProgress1 = new DevComponents.DotNetBar.Controls.CircularProgress();
            this.SuspendLayout();
            // 
            // labelX1
            // 
            this.labelX1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX1.Location = new System.Drawing.Point(138, 202);
            this.labelX1.Name = "labelX1";
            this.labelX1.Size = new System.Drawing.Size(375, 13);
            this.labelX1.TabIndex = 1;
            this.labelX1.Text = "Please wait";
            this.labelX1.TextAlignment = System.Drawing.StringAlignment.Center;
            this.labelX1.UseWaitCursor = true;
            // 
            // labelX2
            // 
            this.labelX2.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX2.Location = new System.Drawing.Point(138, 218);
            this.labelX2.Name = "labelX2";
            this.labelX2.Size = new System.Drawing.Size(375, 13);
            this.labelX2.TabIndex = 2;
            this.labelX2.Text = "Please wait";
            this.labelX2.TextAlignment = System.Drawing.StringAlignment.Center;
            this.labelX2.UseWaitCursor = true;
            // 
            // circularProgress1
            // 
            this.circularProgress1.BackColor = System.Drawing.Color.Transparent;
            this.circularProgress1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.circularProgress1.Location = new System.Drawing.Point(276, 125);
            this.circularProgress1.Name = "circularProgress1";
            this.circularProgress1.ProgressColor = System.Drawing.Color.Gray;
            this.circularProgress1.ProgressText = "Please wait";
            this.circularProgress1.Size = new System.Drawing.Size(100, 72);
            this.circularProgress1.Style = DevComponents.DotNetBar.eDotNetBarStyle.OfficeXP;
            this.circularProgress1.TabIndex = 0;
            this.circularProgress1.UseWaitCursor = true;
            // 
            // LongTimeTaskPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.labelX2);
            this.Controls.Add(this.labelX1);
            this.Controls.Add(this.circularProgress1);
            this.Name = "LongTimeTaskPanel";
            this.Size = new System.Drawing.Size(651, 388);
            this.UseWaitCursor = true;
            this.ResumeLayout(false);
        }

        #endregion

        private DevComponents.DotNetBar.LabelX labelX1;
        private DevComponents.DotNetBar.LabelX labelX2;
        private DevComponents.DotNetBar.Controls.CircularProgress circularProgress1;
    }
}
