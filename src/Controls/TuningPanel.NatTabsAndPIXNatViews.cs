/*
 * Fills this panel's grids from the converter's shared state and moves the user back out of the
 * tuning step. The conversion-log grid is virtual: each row request flattens the log's nested
 * groups and finds the entry by its running position. The back button runs in a fixed order:
 * optionally save the tuning job as JSON, run the third conversion phase, empty the grids, then
 * return to the wizard. A NAT review panel is picked from the tuning job's product string and
 * version. Several update methods rebuild the NAT-policy and PIX NAT grids from model lists,
 * turning model fields into display strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using DalneTec.Model.Tuning;
using DalneTec.Model;
using DevComponents.DotNetBar.SuperGrid;
using DevComponents.DotNetBar.SuperGrid.Style;
using DevComponents.DotNetBar;
using System.Drawing;
using System.IO;
using DalneTec.View;

namespace DalneTec.Controls
{
    public partial class TuningPanel : UserControl, ITuningView
    {
        #region Event handler

        /// <summary>
        /// The body is empty, so deleting a row in the policy grid has no side effect here.
        /// </summary>
        void sgPolicy_RowDeleted(object sender, GridRowDeletedEventArgs e)
        {
        }

        /// <summary>
        /// Fills one virtual row on request. Every call rebuilds the flattened log and walks the
        /// groups, adding up entry counts until the requested index falls inside one group. With
        /// group A holding 3 entries and B holding 2, index 4 fails A (0+3 is not &gt; 4), so the
        /// count becomes 3; it then hits B (3+2 &gt; 4) and shows B[4-3] = B[1]. An index past the
        /// total leaves the row unfilled.
        /// </summary>
        private void sgConversionLog_LoadVirtualRow(object sender, GridVirtualRowEventArgs e)
        {
            int nIndex = e.Index;
            GridRow row = e.GridRow;
            int nRecordCount = 0;
            // Maps each outer key of the converter log to one list that merges all of that key's
            // inner lists, in enumeration order.
            Dictionary<string, List<ConversionLog>> Log = new Dictionary<string, List<ConversionLog>>();

            // Change dictionary grouping before reading the records
            foreach (KeyValuePair<string, Dictionary<string, List<ConversionLog>>> kVal in ConverterManager.Instance.ConversionLogs.Log)
            {
                // The source is a dictionary, so its outer keys are distinct and each key gets one
                // new list here.
                if (!Log.ContainsKey(kVal.Key))
                {
                    Log.Add(kVal.Key, new List<ConversionLog>());
                }
                foreach (KeyValuePair<string, List<ConversionLog>> kValLogs in kVal.Value)
                {
                    Log[kVal.Key].AddRange(kValLogs.Value);
                }
            }

            // Both the running count and the lookup depend on this enumeration order. A given
            // index keeps pointing at the same entry only while the underlying log does not
            // change.
            foreach (KeyValuePair<string, List<ConversionLog>> kVal in Log)
            {
                // nRecordCount is the number of entries in the groups already passed, so nIndex -
                // nRecordCount is the position inside the current group.
                if (nRecordCount + kVal.Value.Count > nIndex)
                {
                    ConversionLog log = kVal.Value[nIndex - nRecordCount];
                    row.Cells[0].Value = log.LevelStr;
                    row.Cells[1].Value = log.Time;
                    row.Cells[2].Value = log.From;
                    row.Cells[3].Value = log.Content;
                    // The last column shows the group key the entry was merged under.
                    row.Cells[4].Value = kVal.Key;
                    break;
                }
                nRecordCount += kVal.Value.Count;
            }
        }

        /// <summary>
        /// Asks for a target file and writes the current tuning job to it as JSON. Cancelling the
        /// dialog writes nothing.
        /// </summary>
        private void SaveTuningChanges()
        {
            Stream filestream;
            SaveFileDialog saveFileDialog1 = new SaveFileDialog();
            saveFileDialog1.Filter = "txt files (*.txt)|*.txt|All files (*.*)|*.*";
            // FilterIndex counts from 1, so 2 preselects the "All files" filter.
            saveFileDialog1.FilterIndex = 2;
            // Puts the process's current directory back after the dialog closes.
            saveFileDialog1.RestoreDirectory = true;

            if (saveFileDialog1.ShowDialog() == DialogResult.OK)
            {
                // OpenFile opens the chosen file for writing; it creates the file or overwrites
                // what was there.
                if ((filestream = saveFileDialog1.OpenFile()) != null)
                {
                    JSONImportExport exportTuningJob = new JSONImportExport();
                    // The current tuning job is serialised to JSON and written as UTF-8 bytes.
                    string jsonString = exportTuningJob.ExportToJSONString(ConverterManager.Instance.CurrentTuningJob);
                    StringBuilder sb = new StringBuilder();
                    sb.Append(jsonString);
                    // GetBytes returns only the encoded text, so the file starts directly with the
                    // JSON and has no byte-order mark.
                    UTF8Encoding utf8Encoding = new UTF8Encoding(false);
                    byte[] byteArray = utf8Encoding.GetBytes(sb.ToString());
                    filestream.Write(byteArray, 0, byteArray.Length);
                    filestream.Close();
                }
            }
        }

        /// <summary>
        /// Using ConvertJob to generate config file
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnBack_Click(object sender, EventArgs e)
        {
            // Offers a backup of the edited conversion before leaving; the last argument passes
            // true to the dialog.
            TaskDialogInfo tdi = new TaskDialogInfo("Recommendation", eTaskDialogIcon.Help, "Have you modified your conversion?",
                "To backup your modified conversion, click <b>OK</b>. To continue without backing up, click <b>Cancel</b>, your changes are already applied to this conversion.",
                eTaskDialogButton.OkCancel, eTaskDialogBackgroundColor.Default, null, null, null, "", null, true);

            // Any result other than Ok, including Cancel, skips the save and goes straight on with
            // the conversion.
            eTaskDialogResult res = TaskDialog.Show(tdi);
            if (res == eTaskDialogResult.Ok)
            {
                SaveTuningChanges();
            }

            // the ConvertJob is ready, use it with the tuning job to finish the conversion
            IConvertJob convertJob = ConverterManager.Instance.CurrentConvertJob;
            // Runs after the optional save, so the saved JSON is the tuning job as it was before
            // this phase ran.
            convertJob.DoConvertForThirdPhase(ConverterManager.Instance.CurrentTuningJob);

            // Clear all
            ClearAllGridContent();

            // The panel must be hosted in a MainWindow; otherwise the cast yields null and the
            // next call fails.
            MainWindow windows = FindForm() as MainWindow;
            windows.BackToWizardForm(this._preWizard);
        }

        #endregion

        #region Clean up UI

        /// <summary>
        /// Maps a grid column header to an object-category string; an empty, null or unmatched
        /// header gives "". Branch order matters: exact NAT header names are checked before the
        /// broad substring tests. For example, "Source Real Address" gives NatAddress, while
        /// "Source Addr" falls through to Address because it contains "Addr".
        /// </summary>
        private string GetObjTypeFromColName(string colName)
        {
            string objType = "";

            if (!string.IsNullOrEmpty(colName))
            {
                if (colName == "Real Address"
                  || colName == "Mapped Address"
                  || colName == "Translate"
                  || colName == "Source Real Address"
                  || colName == "Source Mapped Address"
                  || colName == "Destination Real Address"
                  || colName == "Destination Mapped Address"
                  || colName == "Orig. Source"
                  || colName == "Orig. Destination"
                  || colName == "Trans. Source"
                  || colName == "Trans. Destination"
                  || colName == "Network Object")
                {
                    // The NAT-specific address headers must come first, or their "Addr" substring
                    // would send them to the generic Address category.
                    objType = "NatAddress";
                }
                else if (colName.Contains("ServiceOrg")
                  || colName.Contains("ServiceTran")
                  || colName == "Mapped Service"
                  || colName == "Real Service"
                  || colName == "Orig. Service"
                  || colName == "Trans. Service")
                {
                    // Any header containing "ServiceOrg" or "ServiceTran" also lands here, which
                    // keeps such headers out of the later "Serv" substring test.
                    objType = "NatService";
                }
                else if (colName == "Real Interface"
                  || colName == "Mapped Interface"
                  || colName == "From Interface")
                {
                    objType = "NatInterface";
                }
                else if (colName == "ACL Name")
                {
                    objType = "NatACLName";
                }
                else if (colName == "From"
                  || colName == "To")
                {
                    objType = "Interface";
                }
                else if (colName == "Source"
                  || colName == "Destination"
                  || colName == "IPPool"
                  || colName.Contains("Addr")
                  || colName.Contains("VIP"))
                {
                    objType = "Address";
                }
                else if (colName == "Service" || colName.Contains("Serv"))
                {
                    // This branch is reached only after the NAT and address tests fail, so a
                    // header containing both "Addr" and "Serv" is classed as Address.
                    objType = "Service";
                }
                else if (colName == "Schedule")
                {
                    objType = "Schedule";
                }
                else if (colName == "Name")
                {
                    objType = "Policy";
                }
            }
            return objType;
        }

        /// <summary>
        /// Builds tooltip text from a semicolon-separated list, one item per line, and drops empty
        /// entries. For example, "a;b;;c" gives "a\nb\nc\n". A null or empty input returns "".
        /// </summary>
        private string GetTipBody(string objectList)
        {
            string tipBody = "";
            if (string.IsNullOrEmpty(objectList))
            {
                return tipBody;
            }

            string[] arrObjs = objectList.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            if ((arrObjs != null) && (arrObjs.Length > 0))
            {
                for (int idx = 0; idx < arrObjs.Length; idx++)
                {
                    // Only the first five items are shown. A sixth item adds "\n   ..." after the
                    // fifth item's newline, which leaves a blank line before the ellipsis; exactly
                    // five items get no ellipsis.
                    if (idx == 5)
                    {
                        tipBody += "\n   ...";
                        break;
                    }

                    tipBody += arrObjs[idx] + "\n";
                }
            }
            return tipBody;
        }

        /// <summary>
        /// Removes the rows of each listed grid; the grids' column definitions stay in place.
        /// </summary>
        private void ClearAllGridContent()
        {
            this.sgInterface.PrimaryGrid.Rows.Clear();
            this.sgZone.PrimaryGrid.Rows.Clear();
            this.sgAddressIP.PrimaryGrid.Rows.Clear();
            this.sgAddressRange.PrimaryGrid.Rows.Clear();
            this.sgAddressDomain.PrimaryGrid.Rows.Clear();
            this.sgAddressGroup.PrimaryGrid.Rows.Clear();
            this.sgPolicy.PrimaryGrid.Rows.Clear();
            this.sgStaticNAT.PrimaryGrid.Rows.Clear();
            this.sgSourceNAT.PrimaryGrid.Rows.Clear();
            this.sgDestinationNAT.PrimaryGrid.Rows.Clear();
            this.sgNATRule.PrimaryGrid.Rows.Clear();
            this.sgServiceTCPUDP.PrimaryGrid.Rows.Clear();
            this.sgServiceICMP.PrimaryGrid.Rows.Clear();
            this.sgServiceProtocol.PrimaryGrid.Rows.Clear();
            this.sgServiceGroup.PrimaryGrid.Rows.Clear();
            this.sgScheduleOnce.PrimaryGrid.Rows.Clear();
            this.sgScheduleRecur.PrimaryGrid.Rows.Clear();
            this.sgScheduleGroup.PrimaryGrid.Rows.Clear();
            this.sgIPPool.PrimaryGrid.Rows.Clear();
            this.sgVIP.PrimaryGrid.Rows.Clear();
            this.sgNATPolicy.PrimaryGrid.Rows.Clear();
            this.sgConversionLog.PrimaryGrid.Rows.Clear();
            this.sgLogTest.PrimaryGrid.Rows.Clear();
        }

        /// <summary>
        /// Resets the NAT tab click state, then builds one product-specific NAT review panel. The
        /// product string must match exactly and is case-sensitive. An unmatched product adds no
        /// panel, but layout is still resumed.
        /// </summary>
        private void CreateNatTabs()
        {
            ITuningJob currTuningJob = ConverterManager.Instance.CurrentTuningJob;

            this.NatTabColumnClick = "";
            this.NatTabIndex = -1;

            // Layout is suspended and the tab control put in init mode, so the panel is built
            // without intermediate redraws. The closing EndInit and ResumeLayout calls below must
            // pair with these calls.
            this.tableLayoutPanel3.SuspendLayout();
            this.tabControl2.BeginInit();
            this.tabControl2.SuspendLayout();
            this.SuspendLayout();

            // PIX and FWSM share the PIX-model merge review panel.
            if (currTuningJob.strProduct.Equals("Cisco PIX") || currTuningJob.strProduct.Equals("Cisco FWSM"))
            {
                CreateTraceableMergeReviewPanel(VendorModels.PIX);
            }
            else if (currTuningJob.strProduct.Equals("Cisco IOS"))
            {
                CreateIOSNatPanel();
            }
            else if (currTuningJob.strProduct.Equals("Cisco ASA"))
            {
                // Selects the newer ASA layout for 8.3 and later. Version 9.1 passes on the major
                // number, and 8.3 passes because its minor 3 is greater than 2. Version 8.2 and
                // lower use the PIX panel.
                if ((currTuningJob.nMajorVersion > 8) ||
                    (currTuningJob.nMajorVersion == 8 && currTuningJob.nMinorVersion > 2))
                {
                    // New ASA v8.3, v9.x NAT for policies
                    CreateASANatPanel();
                }
                else
                {
                    // v8.2 NAT for ACL name
                    CreateTraceableMergeReviewPanel(VendorModels.PIX);
                }
            }
            else if (currTuningJob.strProduct.Equals("Juniper Junos"))
            {
                CreateTraceableMergeReviewPanel(VendorModels.JunOS);
            }
            else if (currTuningJob.strProduct.Equals("Juniper SOS"))
            {
                CreateNetScreenNatPanel();
            }
            else if (currTuningJob.strProduct.Equals("Checkpoint"))
            {
                CreateTraceableMergeReviewPanel(VendorModels.SmartCenter);
            }
            else if (currTuningJob.strProduct.Equals("Sonicwall"))
            {
                CreateSonicwallNatPanel();
            }
            else if (currTuningJob.strProduct.Equals("Paloalto"))
            {
                CreatePaloaltoNatPanel();
            }

            this.tableLayoutPanel3.ResumeLayout(false);
            this.tabControl2.EndInit();
            this.tabControl2.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// Clears the NAT-policy grid and adds one row per policy in list order. A null or empty
        /// list leaves the grid empty.
        /// </summary>
        public void UpdateViewNATPolicy(List<PolicyOrg> policyList,
            BaseNAT selectedNAT)
        {
            GridPanel panel = this.sgNATPolicy.PrimaryGrid;
            panel.Rows.Clear();

            // policy is not null and policy size is > 0
            if (policyList != null && policyList.Count() > 0)
            {

                foreach (PolicyOrg org in policyList)
                {
                    string allAddr = "";
                    // Pool names are shown only when source NAT is enabled; otherwise the column
                    // stays empty.
                    if (org.SourceNATEnable)
                    {
                        allAddr = GetListStr(org.listPoolName);
                    }

                    string listSrcIntfStr = "";
                    // Interface lists are null-checked here and become empty strings when missing
                    // or empty.
                    if (org.listSrcIntf != null && org.listSrcIntf.Count > 0)
                    {
                        listSrcIntfStr = GetListStr(org.listSrcIntf);
                    }

                    string listDstIntfStr = "";
                    if (org.listDstIntf != null && org.listDstIntf.Count > 0)
                    {
                        listDstIntfStr = GetListStr(org.listDstIntf);
                    }

                    GridRow row = new GridRow(
                        org.nIndex, org.strName,
                        listSrcIntfStr,
                        listDstIntfStr,
                        GetListStr(org.listSrcAddr),
                        GetListStr(org.listDstAddr),
                        GetListStr(org.listService),
                        org.strAction,
                        org.SourceNATEnable,
                        allAddr,
                        (int)org.gLocation);
                    panel.Rows.Add(row);

                    // Rows whose origin is "nat rule" are tinted and scrolled into view.
                    // strOriginal must be non-null, since Equals is called on it.
                    if (org.strOriginal.Equals("nat rule"))
                    {
                        row.CellStyles.Default.Background.Color1 = Color.MistyRose;
                        row.EnsureVisible(true);
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the PIX source-NAT grid, turning each entry's typed fields into display text.
        /// </summary>
        public void UpdateViewPIXSourceNat(List<CiscoPIXSourceNat> nList)
        {
            GridPanel panel = this.sgCiscoPIXSourceNat.PrimaryGrid;
            panel.Rows.Clear();

            if (nList != null && nList.Count() > 0)
            {
                foreach (CiscoPIXSourceNat nat in nList)
                {
                    string real = "";
                    // The real column shows the ACL name for "acl" entries and the address for
                    // "network" entries; any other type shows "".
                    if (nat.RealType.Equals("acl"))
                    {
                        real = nat.ACLName;
                    }
                    else if (nat.RealType.Equals("network"))
                    {
                        real = nat.RealAddr;
                    }

                    string mask = "-";
                    // A mask is shown only for network entries that have one; all others show "-".
                    if (nat.RealType.Equals("network") && (!string.IsNullOrEmpty(nat.RealMask)))
                    {
                        mask = nat.RealMask;
                    }

                    string mapped = "-";
                    if (nat.MappedType.Equals("interface"))
                    {
                        mapped = "interface";
                    }
                    else if (nat.MappedType.Equals("ippool"))
                    {
                        if (nat.MappedStartIP.Equals(nat.MappedEndIP))
                        {
                            mapped = nat.MappedEndIP;
                        }
                        else
                        {
                            mapped = nat.MappedStartIP + "-" + nat.MappedEndIP;
                        }
                    }

                    string comment = nat.GetAutoGenComment();

                    // The column order is index, real interface, mapped interface, NAT id, real,
                    // mapped, mask, comment, so the mask comes after the mapped value.
                    panel.Rows.Add(new GridRow(
                      nat.nIndex,
                      nat.RealIF,
                      nat.MappedIF,
                      nat.NatID,
                      real,
                      mapped,
                      mask,
                      comment));
                }
            }
        }

        /// <summary>
        /// Copies each destination-NAT entry into a row without reformatting; the mapped interface
        /// comes before the addresses.
        /// </summary>
        public void UpdateViewPIXDestinationNat(List<CiscoPIXDestinationNat> nList)
        {
            GridPanel panel = this.sgCiscoPIXDestinationNat.PrimaryGrid;
            panel.Rows.Clear();

            if (nList != null && nList.Count() > 0)
            {
                foreach (CiscoPIXDestinationNat nat in nList)
                {
                    panel.Rows.Add(new GridRow(
                      nat.nIndex,
                      nat.MappedIF,
                      nat.RealAddr,
                      nat.MappedAddr,
                      nat.Netmask,
                      nat.Comment));
                }
            }
        }

        /// <summary>
        /// Rebuilds the PIX static-NAT grid. Protocol and Netmask must be non-null, since Equals is
        /// called on them.
        /// </summary>
        public void UpdateViewPIXStaticNat(List<CiscoPIXStaticNat> nList)
        {
            GridPanel panel = this.sgCiscoPIXStaticNat.PrimaryGrid;
            panel.Rows.Clear();

            if (nList != null && nList.Count() > 0)
            {
                foreach (CiscoPIXStaticNat nat in nList)
                {
                    string real = "";
                    string mapped = "";
                    string protocol = "";
                    string netmask = "";

                    // TCP, UDP
                    if (nat.Protocol.Equals("tcp") || nat.Protocol.Equals("udp"))
                    {
                        real = nat.RealAddr + ":" + nat.RealPort;
                        mapped = nat.MappedAddr + ":" + nat.MappedPort;
                        protocol = nat.Protocol;
                    }

                    // Network
                    else
                    {
                        // A network entry without a real address is an ACL-based static, so the
                        // ACL name fills the real column.
                        if (String.IsNullOrEmpty(nat.RealAddr))
                        {
                            real = nat.ACLName;
                        }
                        else
                        {
                            real = nat.RealAddr;
                        }
                        mapped = nat.MappedAddr;
                        protocol = "-";
                    }

                    // An empty netmask is shown as "-" to match the other placeholder cells.
                    if (nat.Netmask.Equals(""))
                    {
                        netmask = "-";
                    }
                    else
                    {
                        netmask = nat.Netmask;
                    }

                    panel.Rows.Add(new GridRow(
                      nat.nIndex,
                      nat.RealIF,
                      nat.MappedIF,
                      real,
                      mapped,
                      protocol,
                      netmask,
                      nat.Comment));
                }
            }
        }

    }
}
