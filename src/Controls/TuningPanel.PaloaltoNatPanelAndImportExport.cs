/*
 * Builds and fills the rule-NAT tab of the tuning panel and handles the panel's import, export,
 * delete and navigation buttons. The NAT grid sits in one tab panel, which goes into tabControl2,
 * which is placed in tableLayoutPanel3. The button handlers work through the
 * ConverterManager.Instance singleton: it supplies the current tuning job, the output directory,
 * the logger and the current domain. The CSV export changes the current domain once for each
 * domain and sets the previous one back at the end. The JSON and CSV imports parse the whole file
 * first. Only then do they raise the load events or give the collected policies to the presenter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;

using DevComponents.AdvTree;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.SuperGrid.Style;
using DevComponents.DotNetBar.SuperGrid;
using ICSharpCode.SharpZipLib.Zip;
using System.IO.Compression;
using DalneTec.Model;
using DalneTec.Model.Tuning;
using DalneTec.Presenter;
using DalneTec.View;

namespace DalneTec.Controls
{
    public partial class TuningPanel : UserControl, ITuningView
    {

        /// <summary>
        /// Creates new instances for tabPARuleNatControlPanel, tabPARuleNat and sgPARuleNat, then
        /// links them: grid into tab panel, tab panel and tab item into tabControl2, and
        /// tabControl2 into tableLayoutPanel3. tabControl2 and tableLayoutPanel3 are only
        /// configured here, never created, so both must already exist before this is called.
        /// </summary>
        public void CreatePaloaltoNatPanel()
        {
            tabPARuleNatControlPanel = new DevComponents.DotNetBar.TabControlPanel();
            this.tabPARuleNat = new DevComponents.DotNetBar.TabItem(components);
            this.sgPARuleNat = new DevComponents.DotNetBar.SuperGrid.SuperGridControl();
            // Three grey shades: background1 for alternate rows, background2 for ordinary cells
            // and background3 for the grid panel behind them. They are assigned a few lines below.
            DevComponents.DotNetBar.SuperGrid.Style.Background background1 = new DevComponents.DotNetBar.SuperGrid.Style.Background();
            DevComponents.DotNetBar.SuperGrid.Style.Background background2 = new DevComponents.DotNetBar.SuperGrid.Style.Background();
            DevComponents.DotNetBar.SuperGrid.Style.Background background3 = new DevComponents.DotNetBar.SuperGrid.Style.Background();
            background1.Color1 = System.Drawing.Color.FromArgb(((int)(((byte)(237)))), ((int)(((byte)(237)))), ((int)(((byte)(237)))));
            background2.Color1 = System.Drawing.Color.FromArgb(((int)(((byte)(249)))), ((int)(((byte)(249)))), ((int)(((byte)(249)))));
            background3.Color1 = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
            // The border colour and border pattern work as a pair: together they give the grid
            // panel a solid mid-grey line on all four sides.
            DevComponents.DotNetBar.SuperGrid.Style.BorderColor borderColor1 = new DevComponents.DotNetBar.SuperGrid.Style.BorderColor();
            DevComponents.DotNetBar.SuperGrid.Style.BorderPattern borderPattern1 = new DevComponents.DotNetBar.SuperGrid.Style.BorderPattern();
            borderColor1.Bottom = System.Drawing.Color.FromArgb(((int)(((byte)(156)))), ((int)(((byte)(156)))), ((int)(((byte)(156)))));
            borderColor1.Left = System.Drawing.Color.FromArgb(((int)(((byte)(156)))), ((int)(((byte)(156)))), ((int)(((byte)(156)))));
            borderColor1.Right = System.Drawing.Color.FromArgb(((int)(((byte)(156)))), ((int)(((byte)(156)))), ((int)(((byte)(156)))));
            borderColor1.Top = System.Drawing.Color.FromArgb(((int)(((byte)(156)))), ((int)(((byte)(156)))), ((int)(((byte)(156)))));
            borderPattern1.Bottom = DevComponents.DotNetBar.SuperGrid.Style.LinePattern.Solid;
            borderPattern1.Left = DevComponents.DotNetBar.SuperGrid.Style.LinePattern.Solid;
            borderPattern1.Right = DevComponents.DotNetBar.SuperGrid.Style.LinePattern.Solid;
            borderPattern1.Top = DevComponents.DotNetBar.SuperGrid.Style.LinePattern.Solid;
            this.sgPARuleNat.BackColor = System.Drawing.Color.White;
            this.sgPARuleNat.DefaultVisualStyles.AlternateRowCellStyles.Default.Background = background1;
            this.sgPARuleNat.DefaultVisualStyles.CellStyles.Default.Background = background2;
            this.sgPARuleNat.DefaultVisualStyles.ColumnHeaderStyles.Default.Font = new System.Drawing.Font("Arial", 9F);
            this.sgPARuleNat.DefaultVisualStyles.GridPanelStyle.Background = background3;
            this.sgPARuleNat.DefaultVisualStyles.GridPanelStyle.BorderColor = borderColor1;
            this.sgPARuleNat.DefaultVisualStyles.GridPanelStyle.BorderPattern = borderPattern1;
            this.sgPARuleNat.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sgPARuleNat.FilterExprColors.SysFunction = System.Drawing.Color.DarkRed;
            this.sgPARuleNat.ForeColor = System.Drawing.Color.Black;
            this.sgPARuleNat.LicenseKey = "YOUR-SUPERGRID-LICENSE-KEY";
            this.sgPARuleNat.Location = new System.Drawing.Point(1, 1);
            this.sgPARuleNat.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.sgPARuleNat.Name = "sgPARuleNat";
            this.sgPARuleNat.PrimaryGrid.Caption.RowHeight = 30;
            this.sgPARuleNat.PrimaryGrid.Caption.Text = "";
            this.sgPARuleNat.PrimaryGrid.Caption.Visible = false;
            // Fill mode stretches the visible columns across the grid's width. With
            // ColumnHeaderClickBehavior.None, clicking a header neither sorts nor selects
            // anything.
            this.sgPARuleNat.PrimaryGrid.ColumnAutoSizeMode = DevComponents.DotNetBar.SuperGrid.ColumnAutoSizeMode.Fill;
            this.sgPARuleNat.PrimaryGrid.ColumnHeaderClickBehavior = DevComponents.DotNetBar.SuperGrid.ColumnHeaderClickBehavior.None;
            {
                // Each column is built in its own block so the local name gridColumn1 can be
                // reused. The Name given to a column is the key its cells are looked up by, for
                // example Cells["strName"]. Every column here is read-only, and nIndex is hidden,
                // so it carries data without being displayed.
                DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn1 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
                gridColumn1.AllowEdit = false;
                gridColumn1.Name = "nIndex";
                gridColumn1.Visible = false;
                this.sgPARuleNat.PrimaryGrid.Columns.Add(gridColumn1);
            }
            {
                DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn1 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
                gridColumn1.AllowEdit = false;
                gridColumn1.HeaderText = "Rule Name";
                gridColumn1.Name = "strName";
                gridColumn1.Visible = true;
                this.sgPARuleNat.PrimaryGrid.Columns.Add(gridColumn1);
            }
            {
                DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn1 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
                gridColumn1.AllowEdit = false;
                gridColumn1.HeaderText = "Source Zone";
                gridColumn1.Name = "strFrom";
                gridColumn1.Visible = true;
                this.sgPARuleNat.PrimaryGrid.Columns.Add(gridColumn1);
            }
            {
                DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn1 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
                gridColumn1.AllowEdit = false;
                gridColumn1.HeaderText = "Destination Zone";
                gridColumn1.Name = "strTo";
                gridColumn1.Visible = true;
                this.sgPARuleNat.PrimaryGrid.Columns.Add(gridColumn1);
            }
            {
                DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn1 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
                gridColumn1.AllowEdit = false;
                gridColumn1.HeaderText = "Orig. Source";
                gridColumn1.Name = "strSrcAddr";
                gridColumn1.Visible = true;
                this.sgPARuleNat.PrimaryGrid.Columns.Add(gridColumn1);
            }
            {
                DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn1 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
                gridColumn1.AllowEdit = false;
                gridColumn1.HeaderText = "Trans. Source";
                gridColumn1.Name = "strSrcTransAddr";
                gridColumn1.Visible = true;
                this.sgPARuleNat.PrimaryGrid.Columns.Add(gridColumn1);
            }
            {
                DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn1 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
                gridColumn1.AllowEdit = false;
                gridColumn1.HeaderText = "Orig. Destination";
                gridColumn1.Name = "strDstAddr";
                gridColumn1.Visible = true;
                this.sgPARuleNat.PrimaryGrid.Columns.Add(gridColumn1);
            }
            {
                DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn1 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
                gridColumn1.AllowEdit = false;
                gridColumn1.HeaderText = "Trans. Destination";
                gridColumn1.Name = "strDstTransAddr";
                gridColumn1.Visible = true;
                this.sgPARuleNat.PrimaryGrid.Columns.Add(gridColumn1);
            }
            {
                DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn1 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
                gridColumn1.AllowEdit = false;
                gridColumn1.HeaderText = "Service";
                gridColumn1.Name = "strService";
                gridColumn1.Visible = true;
                this.sgPARuleNat.PrimaryGrid.Columns.Add(gridColumn1);
            }
            {
                DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn1 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
                gridColumn1.AllowEdit = false;
                gridColumn1.HeaderText = "Comment";
                gridColumn1.Name = "strComment";
                gridColumn1.Visible = true;
                this.sgPARuleNat.PrimaryGrid.Columns.Add(gridColumn1);
            }
            this.sgPARuleNat.PrimaryGrid.DefaultRowHeight = 0;
            this.sgPARuleNat.PrimaryGrid.DefaultVisualStyles.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
            this.sgPARuleNat.PrimaryGrid.InitialSelection = DevComponents.DotNetBar.SuperGrid.RelativeSelection.None;
            this.sgPARuleNat.PrimaryGrid.MouseEditMode = DevComponents.DotNetBar.SuperGrid.MouseEditMode.SingleClick;
            // With MultiSelect off, at most one row is selected at a time. With no initial
            // selection, the grid opens with no active row.
            this.sgPARuleNat.PrimaryGrid.MultiSelect = false;
            this.sgPARuleNat.PrimaryGrid.ShowRowGridIndex = true;
            this.sgPARuleNat.PrimaryGrid.UseAlternateRowStyle = true;
            this.sgPARuleNat.Size = new System.Drawing.Size(1018, 199);
            this.sgPARuleNat.TabIndex = 11;
            // The mouse-enter, mouse-leave and row-header-click handlers attached here are the
            // same methods named for the policy and NAT rule grids, so a change to those handlers
            // also affects this grid.
            this.sgPARuleNat.CellMouseEnter += new System.EventHandler<DevComponents.DotNetBar.SuperGrid.GridCellEventArgs>(this.sgPolicy_CellMouseEnter);
            this.sgPARuleNat.CellMouseLeave += new System.EventHandler<DevComponents.DotNetBar.SuperGrid.GridCellEventArgs>(this.sgPolicy_CellMouseLeave);
            this.sgPARuleNat.RowHeaderClick += new System.EventHandler<DevComponents.DotNetBar.SuperGrid.GridRowHeaderClickEventArgs>(this.sgNATRule_RowHeaderClick);
            // tabPARuleNatControlPanel
            tabPARuleNatControlPanel.Controls.Add(this.sgPARuleNat);
            // The 1-pixel padding on every side explains the sizes: the 1020 x 201 panel leaves
            // exactly 1018 x 199 for the docked grid.
            tabPARuleNatControlPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            // The panel starts at y = 29. Its height of 201 plus those 29 pixels gives 230, the
            // height set for tabControl2 below.
            tabPARuleNatControlPanel.Location = new System.Drawing.Point(0, 29);
            tabPARuleNatControlPanel.Name = "tabPARuleNatControlPanel";
            tabPARuleNatControlPanel.Padding = new System.Windows.Forms.Padding(1);
            tabPARuleNatControlPanel.Size = new System.Drawing.Size(1020, 201);
            tabPARuleNatControlPanel.Style.BackColor1.Color = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
            tabPARuleNatControlPanel.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            tabPARuleNatControlPanel.Style.BorderColor.Color = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            // The border is drawn on the left, right and bottom sides only; the top side is left
            // out of the flags.
            tabPARuleNatControlPanel.Style.BorderSide = ((DevComponents.DotNetBar.eBorderSide)(((DevComponents.DotNetBar.eBorderSide.Left | DevComponents.DotNetBar.eBorderSide.Right) | DevComponents.DotNetBar.eBorderSide.Bottom)));
            tabPARuleNatControlPanel.Style.GradientAngle = 90;
            tabPARuleNatControlPanel.TabIndex = 3;
            // The panel and the tab item must point at each other, the panel through TabItem and
            // the item through AttachedControl, so that selecting the tab shows this panel.
            tabPARuleNatControlPanel.TabItem = this.tabPARuleNat;
            // tabPARuleNat
            this.tabPARuleNat.AttachedControl = tabPARuleNatControlPanel;
            this.tabPARuleNat.Name = "tabPARuleNat";
            this.tabPARuleNat.Text = "Rule NAT";
            // tabControl2
            this.tabControl2.Tabs.Clear();
            this.tabControl2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
            this.tabControl2.CanReorderTabs = true;
            // Spanning two columns lets the tab control cover the 140-pixel fixed column and the
            // percentage column of tableLayoutPanel3, which is the full width.
            this.tableLayoutPanel3.SetColumnSpan(this.tabControl2, 2);
            this.tabControl2.Controls.Add(tabPARuleNatControlPanel);
            this.tabControl2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl2.ForeColor = System.Drawing.Color.Black;
            this.tabControl2.Location = new System.Drawing.Point(0, 0);
            this.tabControl2.Margin = new System.Windows.Forms.Padding(0);
            this.tabControl2.Name = "PANatControl";
            this.tabControl2.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.tabControl2.SelectedTabFont = new System.Drawing.Font("Segoe UI Symbol", 9F, System.Drawing.FontStyle.Bold);
            this.tabControl2.SelectedTabIndex = 3;
            this.tabControl2.Size = new System.Drawing.Size(1020, 230);
            this.tabControl2.Style = DevComponents.DotNetBar.eTabStripStyle.Office2007Document;
            this.tabControl2.TabIndex = 0;
            this.tabControl2.TabLayoutType = DevComponents.DotNetBar.eTabLayoutType.FixedWithNavigationBox;
            this.tabControl2.Tabs.Add(this.tabPARuleNat);
            this.tabControl2.Text = "PANatControl";
            // tableLayoutPanel3
            this.tableLayoutPanel3.ColumnCount = 2;
            // The first column is fixed at 140 pixels and the second takes all the remaining width
            // (100 percent). Because of the span set above, the tab control ends up filling both.
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 140F));
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel3.Controls.Add(this.tabControl2, 0, 0);
            this.tableLayoutPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel3.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel3.Name = "tablePANatLayoutPanel";
            this.tableLayoutPanel3.RowCount = 1;
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 230F));
            this.tableLayoutPanel3.Size = new System.Drawing.Size(1020, 230);
            this.tableLayoutPanel3.TabIndex = 2;
            this.tableLayoutPanel3.SetColumnSpan(this.tabControl2, 2);
        }

        /// <summary>
        /// Passes the domain name and NAT tuning data straight to _traceableNatPan.SetData. If that
        /// throws, the message goes to the current logger and the exception is thrown again, so the
        /// caller still sees the failure.
        /// </summary>
        public void UpdateTraceableNatPanel(String currDomain, Model.Tuning.NATTuningBase NatTuning)
        {
            try
            {
                this._traceableNatPan.SetData(currDomain, NatTuning);
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Nat tuning panel initiation Failed: " + ex.Message);
                throw ex;
            }
        }

        private void btnBuy_Click(object sender, EventArgs e)
        {
            // The `as` cast gives null unless the hosting form is a MainWindow; in that case the
            // next line throws a NullReferenceException instead of showing the dialog.
            MainWindow wnd = this.FindForm() as MainWindow;
            wnd.ShowHowToBuyDlg();
        }
        /// <summary>
        /// Serializes ConverterManager.Instance.CurrentTuningJob to JSON with JSONImportExport and
        /// writes it to the file the user picks. Nothing is written if the dialog is cancelled.
        /// </summary>
        private void btnExport_Click(object sender, EventArgs e)
        {
            System.IO.Stream myStream;
            SaveFileDialog saveFileDialog1 = new SaveFileDialog();

            saveFileDialog1.Filter = "txt files (*.txt)|*.txt|All files (*.*)|*.*";
            // FilterIndex counts from 1, so 2 preselects the "All files (*.*)" entry rather than
            // the txt filter.
            saveFileDialog1.FilterIndex = 2;
            saveFileDialog1.RestoreDirectory = true;

            if (saveFileDialog1.ShowDialog() == DialogResult.OK)
            {
                // SaveFileDialog.OpenFile creates the chosen file, or truncates it if it exists,
                // and opens it for writing.
                if ((myStream = saveFileDialog1.OpenFile()) != null)
                {
                    JSONImportExport exp = new JSONImportExport();
                    String text = exp.ExportToJSONString(ConverterManager.Instance.CurrentTuningJob);
                    StringBuilder outputBuilder = new StringBuilder();
                    outputBuilder.Append(text);
                    // Passing false means no byte order mark is written, so the file begins
                    // directly with the JSON text.
                    UTF8Encoding utf8Enc = new UTF8Encoding(false);
                    // UTF-8 may use several bytes per character, so the byte array length is
                    // written rather than outputBuilder.Length.
                    byte[] byteArray = utf8Enc.GetBytes(outputBuilder.ToString());
                    myStream.Write(byteArray, 0, byteArray.Length);

                    myStream.Close();
                }
            }
        }

        /// <summary>
        /// Reads the whole chosen file as one string and imports it as JSON through
        /// JSONImportExport, then raises the three load events so the views reload. Any failure,
        /// whether opening, reading or parsing, is logged and thrown again.
        /// </summary>
        private void btnImport_Click(object sender, EventArgs e)
        {
            try
            {
                OpenFileDialog openFileDialog1 = new OpenFileDialog();

                if (openFileDialog1.ShowDialog(this.FindForm()) == DialogResult.OK)
                {
                    FileInfo fi = new FileInfo(openFileDialog1.InitialDirectory + openFileDialog1.FileName);

                    // FileMode.Open needs the file to exist already. The StreamReader decodes as
                    // UTF-8 unless the file starts with a byte order mark for another encoding.
                    using (FileStream fs = fi.Open(FileMode.Open))
                    {
                        StreamReader sr = new StreamReader(fs);
                        String buf = sr.ReadToEnd();
                        JSONImportExport parser = new JSONImportExport();
                        // The three events are raised only after the JSON has been imported, in the
                        // order PolicyPackageLoadEvent, FirewallObjectLoadEvent, NatObjectLoadEvent.
                        // An import that throws raises none of them.
                        parser.ImportFromJSONString(buf);
                        PolicyPackageLoadEvent(this, new EventArgs());
                        FirewallObjectLoadEvent(this, new EventArgs());
                        NatObjectLoadEvent(this, new EventArgs());
                        fs.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Load import file failed: " + ex.Message);
                throw ex;
            }      
        }

        private void btnGotoOutput_Click(object sender, EventArgs e)
        {
            // Path.DirectorySeparatorChar is '\\' on Windows, so the Replace changes nothing
            // there. On a platform that uses '/', a path such as "out\\dom1" becomes "out/dom1"
            // before it is started.
            string strOutputDir = ConverterManager.Instance.GetCurrentOutputDir();
            // The output directory is opened with the system's file manager, as on the result page.
            Process.Start(strOutputDir.Replace('\\', Path.DirectorySeparatorChar));
        }
        
        private void deletePolicyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The same menu serves both policy grids; as for the New item, the NAT tab being
            // selected decides that the row is taken from the NAT grid and a NAT policy is deleted.
            SuperGridControl grid = tabControl1.SelectedTab.Name == "tabNATConversion" ? sgNATPolicy : sgPolicy;
            // ActiveRow is null when no row is active and is not a GridRow for other row kinds. In
            // both cases grow is null: no delete event is raised, but the firewall-object refresh
            // below still runs.
            GridRow grow = grid.ActiveRow as GridRow;

            if (grow != null)
            {
                // The strName cell is expected to hold the policy id and cell 10 the
                // GlobalLocationType value, both as integer text. A row with an empty or
                // non-numeric cell throws here before anything is deleted.
                Int32 nPolicyId = Int32.Parse(grow.Cells["strName"].Value.ToString());
                GlobalLocationType glt = (GlobalLocationType)Int32.Parse(grow.Cells[10].Value.ToString());
                // The policy type defaults to Policy and is replaced with NATPolicy only when the
                // NAT grid was chosen. The id and location are the same in both cases.
                PolicyDeleteEventArgs args = new PolicyDeleteEventArgs(nPolicyId, ViewPolicyType.Policy, glt);
                if(grid == sgNATPolicy)
                    args = new PolicyDeleteEventArgs(nPolicyId, ViewPolicyType.NATPolicy, glt);
                // The event handlers delete the policy from the model. The row is removed from the
                // grid only after this call returns, so if a handler throws, the row stays
                // visible.
                PolicyDeleteEvent(sender, args);
            }

            // When a firewall-object grid is active, its content is raised again through
            // FWObjectShowEvent, using the content mapped to that grid by FWObjectAndGridMapping.
            if (_ActiveFWGrid != null)
            {
                FWObjectShowEvent(null, new ContentShowEventArgs(FWObjectAndGridMapping(_ActiveFWGrid)));
            }
            // A top-level row is removed from the primary grid's rows. A nested row is found under
            // its parent GridRow instead, because it does not appear in PrimaryGrid.Rows.
            if (grid.PrimaryGrid.Rows.IndexOf(grow) >= 0)
                grid.PrimaryGrid.Rows.Remove(grow);
            else if (grow != null && grow.Parent is GridRow)
            {
                GridRow parent = grow.Parent as GridRow;
                parent.Rows.Remove(grow);
            }
        }

        /// <summary>
        /// Writes one CSV file covering every domain. The header comes first, then one line per
        /// policy, walking each domain's policy packages, then each location, then each policy in
        /// list order.
        /// </summary>
        private void btnExportCSV_Click(object sender, EventArgs e)
        {
            SaveFileDialog saveFileDialog1 = new SaveFileDialog();

            saveFileDialog1.Filter = "All files (*.*)|*.*|csv files (*.csv)|*.csv";
            // Here the csv entry is second in the filter list, so FilterIndex 2 preselects "csv
            // files (*.csv)".
            saveFileDialog1.FilterIndex = 2;
            saveFileDialog1.RestoreDirectory = true;

            if (saveFileDialog1.ShowDialog() == DialogResult.OK)
            {
                System.IO.Stream myStream;
                if ((myStream = saveFileDialog1.OpenFile()) != null)
                {

                    // The current domain is saved because the loop below changes it. It is set
                    // back after the file is closed, so later code sees the same domain as before
                    // the export.
                    String strOldDomain = ConverterManager.Instance.GetCurrentDomain();
                    IList<String> vdoms = ConverterManager.Instance.GetAllDomains();
                    // Closing this writer also closes myStream. It writes UTF-8 without a byte
                    // order mark.
                    StreamWriter sw = new StreamWriter(myStream);
                    // The header has 33 names, plus Scope for FMGR, which makes 34.
                    // ExportPolicyToCSV adds its fields in exactly this order and makes the same
                    // FMGR test, so any column added, removed or moved must be changed in both
                    // places.
                    string headerLines = "Domain,Package,Location,Name,Original name,Type,Source interface,Destination interface,"
                                         + "Source address,Source negate,Destination address,Destination negate,Service,Service negate,"
                                         + "Schedule,User,Log traffic,Log traffic start,Status,Action,Fixed port,NAT Type,IP pool name,VPN,"
                                         + "VPN tunnel,VPN group,NAT outbound,NAT inbound,NAT IP,NAT IP mask,Label,Comments,Implied Object";
                    if (ConverterManager.Instance.CurrentConvertJob.GaldaviaOutputModel == GaldaviaModels.FMGR)
                        headerLines += ",Scope";
                    sw.WriteLine(headerLines);

                    foreach (string strVdom in vdoms)
                    {
                        // CurrentTuningJob follows the current domain, so the domain must be
                        // switched before the job is read; that way each pass reads that domain's
                        // own policy packages.
                        ConverterManager.Instance.SetCurrentDomain(strVdom);
                        TuningJob tuning = ConverterManager.Instance.CurrentTuningJob as TuningJob;
                        Dictionary<string, Dictionary<GlobalLocationType, List<PolicyOrg>>> policyPackages = tuning.PolicyPackages;

                        foreach (KeyValuePair<string, Dictionary<GlobalLocationType, List<PolicyOrg>>> package in policyPackages)
                        {
                            foreach (KeyValuePair<GlobalLocationType, List<PolicyOrg>> pair in package.Value)
                            {
                                foreach (PolicyOrg policy in pair.Value)
                                {
                                    // The Location field is the GlobalLocationType value written
                                    // through ToString, which is its enum member name.
                                    String line = ExportPolicyToCSV(strVdom, package.Key, pair.Key.ToString(), policy);
                                    sw.WriteLine(line);
                                }
                            }
                        }
                    }

                    sw.Close();
                    ConverterManager.Instance.SetCurrentDomain(strOldDomain);
                }
            }
        }

        /// <summary>
        /// Builds one CSV line for a policy. Name-like values are written as """value""": the outer
        /// quotes make a quoted CSV field and each doubled quote is a literal quote, so a CSV
        /// reader gets "value". Lists are joined with "" "" between items, so the list a, b becomes
        /// """a"" ""b""", which reads as "a" "b". Plain string fields are added unquoted, and a
        /// null one comes out as an empty field.
        /// </summary>
        private String ExportPolicyToCSV(string Vdom, string Package, string Location, PolicyOrg policy)
        {
            List<String> PolicyAttrList = new List<string>();
            PolicyAttrList.Add(Vdom);
            PolicyAttrList.Add(Package);
            PolicyAttrList.Add(Location);
            PolicyAttrList.Add(String.Format("\"\"\"{0}\"\"\"", policy.strName));
            PolicyAttrList.Add(String.Format("\"\"\"{0}\"\"\"", policy.strOrigName));

            PolicyAttrList.Add(String.Format("\"\"\"{0}\"\"\"", policy.strOriginal));
            
            // The interface, address and service lists are joined without a null check, so
            // String.Join throws ArgumentNullException if any of them is null. The user, pool, VPN
            // tunnel, implied-object and install lists are checked first.
            String strSrcIntf = String.Format("\"\"\"{0}\"\"\"", String.Join("\"\" \"\"", policy.listSrcIntf));
            PolicyAttrList.Add(strSrcIntf);
            String strDstIntf = String.Format("\"\"\"{0}\"\"\"", String.Join("\"\" \"\"", policy.listDstIntf));
            PolicyAttrList.Add(strDstIntf);
            String strSrcAddr = String.Format("\"\"\"{0}\"\"\"", String.Join("\"\" \"\"", policy.listSrcAddr));
            PolicyAttrList.Add(strSrcAddr);
            // Each bool is written as "enable" for true and "disable" for false; every flag in
            // this line follows the same rule.
            PolicyAttrList.Add(policy.bSrcNegate? "enable": "disable");
            String strDstAddr = String.Format("\"\"\"{0}\"\"\"", String.Join("\"\" \"\"", policy.listDstAddr));
            PolicyAttrList.Add(strDstAddr);
            PolicyAttrList.Add(policy.bDstNegate ? "enable" : "disable");
            String strService = String.Format("\"\"\"{0}\"\"\"", String.Join("\"\" \"\"", policy.listService));
            PolicyAttrList.Add(strService);
            PolicyAttrList.Add(policy.bServiceNegate ? "enable" : "disable");
            String strSchedule = String.Format("\"\"\"{0}\"\"\"",policy.strSchedule);
            PolicyAttrList.Add(strSchedule);
            // A null or empty user list gives an empty field rather than a pair of quotes, so the
            // column count stays the same.
            if (policy.listUser == null || policy.listUser.Count == 0)
                PolicyAttrList.Add("");
            else
            {
                String strUser = String.Format("\"\"\"{0}\"\"\"", String.Join("\"\" \"\"", policy.listUser));
                PolicyAttrList.Add(strUser);
            }
            PolicyAttrList.Add(policy.strLogTraffic);
            PolicyAttrList.Add(policy.strLogTrafficStart);
            PolicyAttrList.Add(policy.strStatus);
            PolicyAttrList.Add(policy.strAction);
            PolicyAttrList.Add(policy.bFixedPort ? "enable" : "disable");
            // The NAT type is written as whatever nNATType.ToString() returns.
            PolicyAttrList.Add(policy.nNATType.ToString());
            if (policy.listPoolName == null || policy.listPoolName.Count == 0)
                PolicyAttrList.Add("");
            else
            {
                String strPoolName = String.Format("\"\"\"{0}\"\"\"", String.Join("\"\" \"\"", policy.listPoolName));
                PolicyAttrList.Add(strPoolName);
            }

            PolicyAttrList.Add(policy.bVPNEnable ? "enable" : "disable");
            if (policy.listVPNTunnel == null || policy.listVPNTunnel.Count == 0)
                PolicyAttrList.Add("");
            else
            {
                String strVPNTunnel = String.Format("\"\"\"{0}\"\"\"", String.Join("\"\" \"\"", policy.listVPNTunnel));
                PolicyAttrList.Add(strVPNTunnel);
            }
            PolicyAttrList.Add(policy.strVPNGroup);
            // The "NAT outbound" field is enable when the policy is a pair policy or bNATOutbound
            // is set. The "NAT inbound" field is enable when it is a pair policy or bNATInbound is
            // set, so a pair policy has both enabled.
            bool bIn = policy.bPairPolicy || policy.bNATOutbound;
            bool bOut = policy.bPairPolicy || policy.bNATInbound;
            PolicyAttrList.Add(bIn ? "enable" : "disable");
            PolicyAttrList.Add(bOut ? "enable" : "disable");
            PolicyAttrList.Add(policy.strNatIP);
            PolicyAttrList.Add(policy.strNatIPMask);
            PolicyAttrList.Add(policy.strLabel);
            // Newline characters in the comment become spaces, so each policy stays on one line;
            // for example "line1\nline2" is written as "line1 line2". strComment must not be null
            // here.
            string comments = String.Format("\"\"\"{0}\"\"\"", policy.strComment.Replace('\n', ' '));
            PolicyAttrList.Add(comments);

            if (policy.listImpliedObject == null || policy.listImpliedObject.Count == 0)
                PolicyAttrList.Add("");
            else
            {
                String implied = String.Format("\"\"\"{0}\"\"\"", String.Join("\"\" \"\"", policy.listImpliedObject));
                PolicyAttrList.Add(implied);
            }

            // The Scope field comes from listInstall and is added only for the FMGR output model,
            // which keeps the line in step with the header's optional Scope column.
            if (ConverterManager.Instance.CurrentConvertJob.GaldaviaOutputModel == GaldaviaModels.FMGR)
            {
                if (policy.listInstall == null || policy.listInstall.Count == 0)
                    PolicyAttrList.Add("");
                else
                {
                    String install = String.Format("\"\"\"{0}\"\"\"", String.Join("\"\" \"\"", policy.listInstall));
                    PolicyAttrList.Add(install);
                }
            }

            // Joining the fields with commas gives 33 fields, or 34 for FMGR, in the header's
            // order.
            return String.Join(",", PolicyAttrList);
        }

        /// <summary>
        /// Reads a CSV file in the export format and groups its policies by domain and then by
        /// package. The grouped collection goes to the presenter in one call. Because every line is
        /// parsed before RestorePolicyCollection runs, one bad line ends the import with nothing
        /// restored; the error is logged and thrown again.
        /// </summary>
        private void btnImportCSV_Click(object sender, EventArgs e)
        {
            try
            {
                OpenFileDialog openFileDialog1 = new OpenFileDialog();

                if (openFileDialog1.ShowDialog(this.FindForm()) == DialogResult.OK)
                {
                    // The outer key is the domain, the inner key is the package, and each list
                    // holds that package's policies in file order.
                    Dictionary<string, Dictionary<string, List<PolicyOrg>>> PolicyCollection = new Dictionary<string, Dictionary<string, List<PolicyOrg>>>();
                    FileInfo fi = new FileInfo(openFileDialog1.InitialDirectory + openFileDialog1.FileName);

                    using (FileStream fs = fi.Open(FileMode.Open))
                    {
                        StreamReader sr = new StreamReader(fs);
                        // The first line is read and thrown away because it is the header row
                        // written by the CSV export.
                        String line = sr.ReadLine();
                        while ((line = sr.ReadLine()) != null)
                        {
                            try
                            {
                                ParseAndSavePolicyFromCSVLine(line, PolicyCollection);
                            }
                            catch (Exception ex)
                            {
                                // The file is closed before the parse error is thrown again, so
                                // the error reaches the outer handler, which logs it.
                                fs.Close();
                                throw ex;
                            }
                        }
                        fs.Close();
                    }
                    // This runs only after the whole file has been read and closed, so the
                    // presenter always receives the complete collection.
                    _presenter.RestorePolicyCollection(PolicyCollection);
                }
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Load import file failed: " + ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Parses one CSV line into a domain, a package and a policy with ParsePolicyFromCSVLine,
        /// then files the policy in PolicyCollection. A line that yields an empty domain or
        /// package, or a null policy, is skipped without error. Missing dictionary levels are
        /// created the first time they are needed. For example, two lines for domain root and
        /// package p1 end up as one list holding both policies, in the order they were read.
        /// </summary>
        private void ParseAndSavePolicyFromCSVLine(String Line, Dictionary<string, Dictionary<string, List<PolicyOrg>>> PolicyCollection)
        {
            string strVdom;
            string strPackage;
            PolicyOrg policyOrg;
            ParsePolicyFromCSVLine(Line, out strVdom, out strPackage, out policyOrg);

            if (!String.IsNullOrEmpty(strVdom) && !String.IsNullOrEmpty(strPackage) && policyOrg != null)
            {
                if (!PolicyCollection.ContainsKey(strVdom))
                {
                    PolicyCollection.Add(strVdom, new Dictionary<string, List<PolicyOrg>>());
                }

                if (!PolicyCollection[strVdom].ContainsKey(strPackage))
                {
                    PolicyCollection[strVdom].Add(strPackage, new List<PolicyOrg>());
                }

                PolicyCollection[strVdom][strPackage].Add(policyOrg);
            }
        }
    }
}
