/*
 * Shows the current job's interface mappings in a grid and lets the user give each source
 * interface a target port. UpdateInterfaceContent fills the grid from a dictionary keyed by vdom.
 * It sorts each vdom's list with SortInterfaceListByName and groups the rows under the hidden
 * sColVdom column, and each row keeps an InterfaceMapping in its Tag beside the visible cells.
 * Add, Edit and Delete change rows through InterfaceMappingItemDialog, and
 * CheckAndSaveInterfaceMappingInputs hands the chosen ports to the presenter, failing while any
 * row is unassigned. Import and export move the job's InterfaceMappingListDictionary to and from a
 * JSON file, and the two Get methods read the grouped grid back into per-vdom lists.
 */
using DevComponents.DotNetBar.Controls;
using DevComponents.DotNetBar.SuperGrid;
using DevComponents.DotNetBar.SuperGrid.Style;
using DalneTec.Forms;
using DalneTec.Model;
using DalneTec.Presenter;
using DalneTec.Utils;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace DalneTec.Controls
{
    public partial class InterfaceMappingPanel : UserControl
    {
        /// <summary>
        /// Set from outside the class. The import handler checks it for null, but
        /// CheckAndSaveInterfaceMappingInputs calls it directly, so it must be assigned before that
        /// method runs.
        /// </summary>
        internal MainWizardPanelPresenter MainWzPresenter { private get; set; }
        /// <summary>
        /// Copy of the dictionary last passed to UpdateInterfaceContent, handed to the item dialog
        /// as its source interface list for both Add and Edit.
        /// </summary>
        private Dictionary<string, List<InterfaceMapping>> _interfaceMappingData;
        /// <summary>
        /// Number of rows UpdateInterfaceContent put in the grid. btnAdd_Click turns Add off when
        /// the row count reaches it again, and every deletion path turns Add back on.
        /// </summary>
        private int _totalItemCount;

        /// <summary>
        /// Placeholder for a mapping with no port. It is the same text as the port column's
        /// NullString, and CheckAndSaveInterfaceMappingInputs treats a cell holding it as
        /// unassigned.
        /// </summary>
        public static string default_lornelio_port = "Type or select";
        /// <summary>
        /// Vdom names to show. When it is null, UpdateInterfaceContent shows every vdom; otherwise
        /// it shows only keys that appear here after TuningUtil.RemoveQuota.
        /// </summary>
        public List<string> selectedVdom;

        public InterfaceMappingPanel()
        {
            InitializeComponent();
        }

        protected override void OnLoad(EventArgs e)
        {
            // The port column's combo gets its item list afterwards, and then suggests and
            // completes from whatever items it holds as the user types. SetLORNELIOPortNameList
            // may supply those items instead.
            base.OnLoad(e);
            // For Garleto sources the port list is not filled here; it is left to
            // SetLORNELIOPortNameList.
            if (ConverterManager.Instance.CurrentConvertJob.CurrentVendor != Vendors.Garleto)
                (sgdInterface.PrimaryGrid.Columns["sColInterfacePort"].EditControl as GridComboBoxExEditControl).Items.AddRange(Constants.InterfaceList);
            (sgdInterface.PrimaryGrid.Columns["sColInterfacePort"].EditControl as GridComboBoxExEditControl).AutoCompleteSource = AutoCompleteSource.ListItems;
            (sgdInterface.PrimaryGrid.Columns["sColInterfacePort"].EditControl as GridComboBoxExEditControl).AutoCompleteMode = AutoCompleteMode.SuggestAppend;
        }

        /// <summary>
        /// Clears the port combo's items before adding the given names, so this list replaces any
        /// list that OnLoad added rather than extending it.
        /// </summary>
        public void SetLORNELIOPortNameList(string[] LORNELIOPortNames)
        {
            IGridCellEditControl uiCell = sgdInterface.PrimaryGrid.Columns["sColInterfacePort"].EditControl;
            (uiCell as GridComboBoxExEditControl).Items.Clear();
            (uiCell as GridComboBoxExEditControl).Items.AddRange(LORNELIOPortNames);
        }

        private bool ValidateInput()
        {
            return true;
        }

        private void btnImportIntfMap_Click(object sender, EventArgs e)
        {
            var fileDialog = new OpenFileDialog();
            if (fileDialog.ShowDialog(FindForm()) == DialogResult.OK)
            {
                var fileInfo = new FileInfo(fileDialog.InitialDirectory + fileDialog.FileName);
                using (var stream = fileInfo.Open(FileMode.Open))
                {
                    var streamReader = new StreamReader(stream);
                    var jsonData = streamReader.ReadToEnd();
                    // The file is read whole and parsed as an InterfaceTuning. Only its Interface
                    // member is used, and it replaces the job's mapping dictionary outright
                    // without merging.
                    var tmpInterfaceTuning = JsonConvert.DeserializeObject<InterfaceTuning>(jsonData);
                    ConverterManager.Instance.CurrentConvertJob.InterfaceMappingListDictionary = tmpInterfaceTuning.Interface;
                    // The grid refresh goes through the presenter, so without one the job data
                    // changes but the rows on screen stay as they were.
                    if (MainWzPresenter != null)
                        MainWzPresenter.UpdateInterfaceContent();
                    stream.Close();
                }
            }
        }

        private void btnExportIntfMap_Click(object sender, EventArgs e)
        {
            // Export first saves every row's port through the presenter. If any row still lacks a
            // port, no file dialog opens and the user gets a warning instead.
            if (!CheckAndSaveInterfaceMappingInputs())
            {
                WindowManager.ShowNotificationWarning("Please assign all interfaces.");
                return;
            }
            var saveFileDialog = new SaveFileDialog();
            saveFileDialog.Filter = "txt files (*.txt)|*.txt|All files (*.*)|*.*";
            // FilterIndex counts from one, so 2 selects the "All files" entry of the filter above.
            saveFileDialog.FilterIndex = 2;
            saveFileDialog.RestoreDirectory = true;
            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                Stream mystream;
                if ((mystream = saveFileDialog.OpenFile()) != null)
                {
                    var stringBuilder = new StringBuilder();
                    var tmpInterfaceTuning = new InterfaceTuning();
                    // Wraps the job's dictionary in a new InterfaceTuning, the same shape that the
                    // import handler parses back.
                    tmpInterfaceTuning.Interface = ConverterManager.Instance.CurrentConvertJob.InterfaceMappingListDictionary;
                    var serializeObject = JsonConvert.SerializeObject(tmpInterfaceTuning);
                    stringBuilder.Append(serializeObject);
                    // UTF-8 may use several bytes per character, so the byte array length is
                    // written rather than stringBuilder.Length.
                    var encoding = new UTF8Encoding(false);
                    // The encoder was created with false, so no byte order mark is written and the
                    // file begins with the JSON text itself.
                    var bytes = encoding.GetBytes(stringBuilder.ToString());
                    mystream.Write(bytes, 0, bytes.Length);

                    mystream.Close();
                }
            }
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            var itemDialog = new InterfaceMappingItemDialog();
            itemDialog.OrigInterfaceList = _interfaceMappingData;
            if (itemDialog.ShowDialog() == DialogResult.OK)
            {
                // The dialog's values become a new model object. Its VDom also fills the last
                // cell, which is the grouping column.
                var interfaceItem = new InterfaceMapping(itemDialog.OrigInterface, itemDialog.IP, itemDialog.Mask, itemDialog.VDom)
                {
                    FGPort = itemDialog.LORNELIOPort,
                    Alias = itemDialog.Alias,
                    Status = itemDialog.Status,
                    Type = itemDialog.InterfaceType
                };

                // Cells follow the designer's column order: port (placeholder if empty), source
                // name, IP, netmask, alias, status, VLAN flag, and the source name again for the
                // hidden Comments column, which the Get methods read as OrigName. Then come type,
                // firewall, aggregate members joined with ";", and vdom.
                var newRow = new GridRow(string.IsNullOrEmpty(interfaceItem.FGPort)
                    ? default_lornelio_port
                    : interfaceItem.FGPort,
                   interfaceItem.OrigName, interfaceItem.IP, interfaceItem.Netmask, interfaceItem.Alias, interfaceItem.Status,
                   interfaceItem.MarkedAsVLan, interfaceItem.OrigName, interfaceItem.Type, interfaceItem.Firewall, 
                   MiscUtil.StringListCat(itemDialog.AggregateMembers, ";"), itemDialog.VDom);
                // Edit and CheckAndSaveInterfaceMappingInputs read and update this Tag, and the
                // Get methods skip any row whose Tag is null.
                newRow.Tag = interfaceItem;

                sgdInterface.PrimaryGrid.Rows.Add(newRow);
                // Add is capped at the loaded row count. With 8 rows loaded and one deleted, the
                // next add brings the count back to 8 and disables the button.
                if (sgdInterface.PrimaryGrid.Rows.Count == _totalItemCount)
                {
                    btnAdd.Enabled = false;
                }
            }
        }

        private void btnEdit_Click(object sender, EventArgs e)
        {
            // MultiSelect is off in the designer, so at most one row is selected and only the
            // first entry of GetSelectedRows is used.
            if (sgdInterface.PrimaryGrid.SelectedRowCount <= 0) return;

            var itemDialog = new InterfaceMappingItemDialog();
            itemDialog.OrigInterfaceList = _interfaceMappingData;

            var newRow = sgdInterface.PrimaryGrid.GetSelectedRows()[0] as GridRow;
            var interfaceItem = newRow.Tag as InterfaceMapping;

            // The port may have been changed in the cell through the combo, so the cell value is
            // copied into the model before the dialog is filled from it.
            interfaceItem.FGPort = newRow.GetCell("sColInterfacePort").Value as string;
            itemDialog.SetInterfaceMapping(interfaceItem, newRow.GetCell("sColVdom").Value as string);
            // Aggregate members come from the row's ";"-joined cell rather than the model, so the
            // dialog shows what the grid holds.
            itemDialog.AggregateMembers = MiscUtil.ConvertToList(newRow.Cells["sColAggregateMembers"].Value as string, ";");

            if (itemDialog.ShowDialog() == DialogResult.OK)
            {
                // Same object as interfaceItem. Each field below goes into both the model and its
                // cell so readers of either see one value; the Vdom goes into the model only.
                var interfaceMap = newRow.Tag as InterfaceMapping;
                interfaceMap.Vdom = itemDialog.VDom;

                interfaceMap.OrigName = itemDialog.OrigInterface;
                newRow.GetCell("sColInterfaceName").Value = itemDialog.OrigInterface;

                interfaceMap.FGPort = itemDialog.LORNELIOPort;
                newRow.GetCell("sColInterfacePort").Value = itemDialog.LORNELIOPort;

                interfaceMap.IP = itemDialog.IP;
                newRow.GetCell("sColInterfaceIP").Value = itemDialog.IP;

                interfaceMap.Netmask = itemDialog.Mask;
                newRow.GetCell("sColInterfaceNetmask").Value = itemDialog.Mask;

                interfaceMap.Alias = itemDialog.Alias;
                newRow.GetCell("sColInterfaceAlias").Value = itemDialog.Alias;

                interfaceMap.Status = itemDialog.Status;
                newRow.GetCell("sColInterfaceStatus").Value = itemDialog.Status;

                interfaceMap.Type = itemDialog.InterfaceType;
                newRow.GetCell("sColInterfaceType").Value = itemDialog.InterfaceType;

                interfaceMap.AggregateMember = itemDialog.AggregateMembers;
                newRow.GetCell("sColAggregateMembers").Value = MiscUtil.StringListCat(itemDialog.AggregateMembers, ";");

                // Focus goes back to the grid once the modal dialog has closed.
                sgdInterface.Focus();
            }
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            // Does nothing when no row is selected.
            if (sgdInterface.PrimaryGrid.SelectedRowCount > 0)
            {
                var selectedRow = sgdInterface.PrimaryGrid.GetSelectedRows()[0] as GridRow;
                // In a grouped grid the top-level rows are groups, so the selected row must be
                // found and removed from its own group's collection.
                if (sgdInterface.PrimaryGrid.IsGrouped)
                {
                    foreach (GridGroup group in sgdInterface.PrimaryGrid.Rows)
                    {
                        foreach (GridRow gridRow in group.Rows)
                        {
                            if (gridRow == selectedRow)
                            {
                                group.Rows.Remove(gridRow);
                                btnAdd.Enabled = true;
                                // Leaves the inner loop right after the removal, so that
                                // collection is not enumerated again after changing. The outer
                                // loop still visits the remaining groups.
                                break;
                            }
                        }
                    }
                }
                else
                {
                    sgdInterface.PrimaryGrid.Rows.Remove(selectedRow);
                    // Any removal drops the count below the loaded total, so Add is enabled again.
                    // sgdInterface_RowDeleted does the same for deletions made in the grid itself.
                    btnAdd.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Walks the rows in order, saving each one. It returns false at the first row whose port
        /// is empty, "?" or the placeholder, and makes that cell active so the user lands on it.
        /// Rows before that one have already been passed to the presenter. It returns true when all
        /// rows pass, including an empty grid.
        /// </summary>
        public bool CheckAndSaveInterfaceMappingInputs()
        {
            // Ungrouped rows have no vdom group, so the job's CurrentFirewall is used as the vdom;
            // grouped rows use their group's value.
            if (!sgdInterface.PrimaryGrid.IsGrouped)
            {
                foreach (GridRow gridRow in sgdInterface.PrimaryGrid.Rows)
                {
                    // Convert.ToString turns a null cell value into an empty string, so a null
                    // port returns false here before the ToString calls below.
                    if (string.IsNullOrEmpty(Convert.ToString(gridRow.Cells["sColInterfacePort"].Value)))
                    {
                        gridRow.Cells["sColInterfacePort"].SetActive(true);
                        return false;
                    }

                    if (gridRow.Cells["sColInterfacePort"].Value.ToString() == "?"
                        || gridRow.Cells["sColInterfacePort"].Value.ToString() == default_lornelio_port
                        || string.IsNullOrEmpty(gridRow.Cells["sColInterfacePort"].Value.ToString()))
                    {
                        gridRow.Cells["sColInterfacePort"].SetActive(true);
                        return false;
                    }

                    var interfaceMapping = gridRow.Tag as InterfaceMapping;
                    // The combo edits only the cell, so the port is copied into the model before
                    // the model is saved.
                    interfaceMapping.FGPort = gridRow.Cells["sColInterfacePort"].Value.ToString();
                    // save
                    var vdom = ConverterManager.Instance.CurrentConvertJob.CurrentFirewall;
                    MainWzPresenter.KeepInterfaceMapping(interfaceMapping, vdom);
                }
            }
            else
            {
                // After UpdateInterfaceContent the grid is grouped by sColVdom, so each top-level
                // row is a GridGroup whose GroupValue is the vdom.
                foreach (GridGroup group in sgdInterface.PrimaryGrid.Rows)
                {
                    foreach (GridRow gridRow in group.Rows)
                    {
                        // Convert.ToString makes a null cell compare as empty instead of throwing.
                        if (Convert.ToString(gridRow.Cells["sColInterfacePort"].Value) == "?"
                            || Convert.ToString(gridRow.Cells["sColInterfacePort"].Value) == default_lornelio_port
                            || string.IsNullOrEmpty(Convert.ToString(gridRow.Cells["sColInterfacePort"].Value)))
                        {
                            gridRow.Cells["sColInterfacePort"].SetActive(true);
                            return false;
                        }

                        var interfaceMapping = gridRow.Tag as InterfaceMapping;
                        interfaceMapping.FGPort = gridRow.Cells["sColInterfacePort"].Value.ToString();
                        // save
                        MainWzPresenter.KeepInterfaceMapping(interfaceMapping, group.GroupValue.ToString());
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Orders mappings by a numeric key built from the source name. Each name is tested against
        /// the families below in turn, and the first that parses wins. Names that give no key, or
        /// whose key is already taken in the checked branches, follow all keyed ones in input
        /// order.
        /// </summary>
        private List<InterfaceMapping> SortInterfaceListByName(List<InterfaceMapping> intfList)
        {
            var dict = new SortedDictionary<int, InterfaceMapping>();
            var unConvertedList = new List<InterfaceMapping>();

            foreach (var interfaceMapping in intfList)
            {
                // IndexOf finds the marker anywhere in the name, but Substring then removes that
                // many characters from the start, so "ge-0/0/3" leaves "0/0/3".
                if (interfaceMapping.OrigName.IndexOf("ge-") != -1)
                {
                    var shortIntfName = interfaceMapping.OrigName.Substring("ge-".Length);
                    var intfNameLevels = shortIntfName.Split('/');
                    if (intfNameLevels.Length == 3)
                    {
                        var first = 0;
                        var second = 0;
                        var third = 0;
                        if (int.TryParse(intfNameLevels[0], out first) &&
                            int.TryParse(intfNameLevels[1], out second) &&
                            int.TryParse(intfNameLevels[2], out third))
                        {
                            // The family tag sits at bit 24 and above, and the three levels at
                            // bits 16, 8 and 0. "ge-0/0/3" gives 16777216 + 3 = 16777219, and
                            // "fe-1/2/3" gives 33554432 + 65536 + 512 + 3 = 33620483. So ge names
                            // sort before fe names, and fe before xe.
                            var val = (1 << 24) + (first << 16) + (second << 8) + third;
                            // A second name with the same key is not dropped; it is moved to the
                            // unsorted tail.
                            if (!dict.ContainsKey(val))
                                dict.Add(val, interfaceMapping);
                            else
                                unConvertedList.Add(interfaceMapping);
                            // Skips the later families, so a name matched here is never tested
                            // again.
                            continue;
                        }
                    }
                }
                if (interfaceMapping.OrigName.IndexOf("fe-") != -1)
                {
                    var shortIntfName = interfaceMapping.OrigName.Substring("fe-".Length);
                    var intfNameLevels = shortIntfName.Split('/');
                    if (intfNameLevels.Length == 3)
                    {
                        var first = 0;
                        var second = 0;
                        var third = 0;
                        if (int.TryParse(intfNameLevels[0], out first) &&
                            int.TryParse(intfNameLevels[1], out second) &&
                            int.TryParse(intfNameLevels[2], out third))
                        {
                            var val = (2 << 24) + (first << 16) + (second << 8) + third;
                            if (!dict.ContainsKey(val))
                                dict.Add(val, interfaceMapping);
                            else
                                unConvertedList.Add(interfaceMapping);
                            continue;
                        }
                    }
                }
                if (interfaceMapping.OrigName.IndexOf("xe-") != -1)
                {
                    var shortIntfName = interfaceMapping.OrigName.Substring("xe-".Length);
                    var intfNameLevels = shortIntfName.Split('/');
                    if (intfNameLevels.Length == 3)
                    {
                        var first = 0;
                        var second = 0;
                        var third = 0;
                        if (int.TryParse(intfNameLevels[0], out first) &&
                            int.TryParse(intfNameLevels[1], out second) &&
                            int.TryParse(intfNameLevels[2], out third))
                        {
                            var val = (3 << 24) + (first << 16) + (second << 8) + third;
                            if (!dict.ContainsKey(val))
                                dict.Add(val, interfaceMapping);
                            else
                                unConvertedList.Add(interfaceMapping);
                            continue;
                        }
                    }
                }
                if (interfaceMapping.OrigName.IndexOf("/") != -1)
                {
                    // firstLevel is the one character just before the first "/", and secondLevel
                    // is everything after it. "port2/7" gives 2 and 7, so the key is (2 << 8) + 7
                    // = 519. "1/2/3" fails because "2/3" is not an integer, so it falls through.
                    var firstLevel = interfaceMapping.OrigName.Substring(interfaceMapping.OrigName.IndexOf("/") - 1, 1);
                    var secondLevel = interfaceMapping.OrigName.Substring(interfaceMapping.OrigName.IndexOf("/") + 1);
                    var first = 0;
                    var second = 0;
                    if (int.TryParse(firstLevel, out first) &&
                        int.TryParse(secondLevel, out second))
                    {
                        // No family tag is added, so these keys stay small and come before the
                        // tagged families.
                        var val = (first << 8) + second;
                        if (!dict.ContainsKey(val))
                            dict.Add(val, interfaceMapping);
                        else
                            unConvertedList.Add(interfaceMapping);
                        continue;
                    }
                }
                // The single-number families use either the bare index or the index plus a tag at
                // bit 24. "ethernet" and "Lan" use the bare index, so "ethernet3" gets key 3.
                if (interfaceMapping.OrigName.IndexOf("ethernet") != -1)
                {
                    var shortIntfName = interfaceMapping.OrigName.Substring("ethernet".Length);
                    var intfIndex = 0;
                    if (int.TryParse(shortIntfName, out intfIndex))
                    {
                        // These branches call Add without a ContainsKey check, and
                        // SortedDictionary.Add throws ArgumentException for a key already present.
                        // For example, "ethernet3" and "Lan3" both give 3.
                        dict.Add(intfIndex, interfaceMapping);
                        continue;
                    }
                }
                if (interfaceMapping.OrigName.IndexOf("reth") != -1)
                {
                    var shortIntfName = interfaceMapping.OrigName.Substring("reth".Length);
                    var intfIndex = 0;
                    if (int.TryParse(shortIntfName, out intfIndex)) {
                        intfIndex = (4 << 24) + intfIndex;
                        dict.Add(intfIndex, interfaceMapping);
                        continue;
                    }
                }
                if (interfaceMapping.OrigName.IndexOf("fxp") != -1)
                {
                    var shortIntfName = interfaceMapping.OrigName.Substring("fxp".Length);
                    var intfIndex = 0;
                    if (int.TryParse(shortIntfName, out intfIndex)) {
                        intfIndex = (5 << 24) + intfIndex;
                        dict.Add(intfIndex, interfaceMapping);
                        continue;
                    }
                }
                if (interfaceMapping.OrigName.IndexOf("fab") != -1)
                {
                    var shortIntfName = interfaceMapping.OrigName.Substring("fab".Length);
                    var intfIndex = 0;
                    if (int.TryParse(shortIntfName, out intfIndex))
                    {
                        intfIndex = (6 << 24) + intfIndex;
                        dict.Add(intfIndex, interfaceMapping);
                        continue;
                    }
                }
                // "st", "lo" and "tl" match anywhere in a name. "test1" matches "st", but the
                // leftover "st1" fails to parse, so it falls through to the later checks.
                if (interfaceMapping.OrigName.IndexOf("st") != -1)
                {
                    var shortIntfName = interfaceMapping.OrigName.Substring("st".Length);
                    var intfIndex = 0;
                    if (int.TryParse(shortIntfName, out intfIndex))
                    {
                        intfIndex = (7 << 24) + intfIndex;
                        dict.Add(intfIndex, interfaceMapping);
                        continue;
                    }
                }

                if (interfaceMapping.OrigName.IndexOf("lo") != -1)
                {
                    var shortIntfName = interfaceMapping.OrigName.Substring("lo".Length);
                    var intfIndex = 0;
                    if (int.TryParse(shortIntfName, out intfIndex)) {
                        intfIndex = (8 << 24) + intfIndex;
                        dict.Add(intfIndex, interfaceMapping);
                        continue;
                    }
                }
                if (interfaceMapping.OrigName.IndexOf("tl") != -1)
                {
                    var shortIntfName = interfaceMapping.OrigName.Substring("tl".Length);
                    var intfIndex = 0;
                    if (int.TryParse(shortIntfName, out intfIndex)) {
                        intfIndex = (9 << 24) + intfIndex;
                        dict.Add(intfIndex, interfaceMapping);
                        continue;
                    }
                }
                // X, U and M reuse tags 1, 2 and 3, the same high bits as ge, fe and xe. "X5" gets
                // 16777221 and lands among the ge keys.
                if (interfaceMapping.OrigName.IndexOf("X") != -1)
                {
                    var shortIntfName = interfaceMapping.OrigName.Substring("X".Length);
                    var intfIndex = 0;
                    if (int.TryParse(shortIntfName, out intfIndex))
                    {
                        intfIndex = (1 << 24) + intfIndex;
                        dict.Add(intfIndex, interfaceMapping);
                        continue;
                    }
                }
                if (interfaceMapping.OrigName.IndexOf("U") != -1)
                {
                    var shortIntfName = interfaceMapping.OrigName.Substring("U".Length);
                    var intfIndex = 0;
                    if (int.TryParse(shortIntfName, out intfIndex))
                    {
                        intfIndex = (2 << 24) + intfIndex;
                        dict.Add(intfIndex, interfaceMapping);
                        continue;
                    }
                }
                if (interfaceMapping.OrigName.IndexOf("M") != -1)
                {
                    var shortIntfName = interfaceMapping.OrigName.Substring("M".Length);
                    var intfIndex = 0;
                    if (int.TryParse(shortIntfName, out intfIndex))
                    {
                        intfIndex = (3 << 24) + intfIndex;
                        dict.Add(intfIndex, interfaceMapping);
                        continue;
                    }
                }
                if (interfaceMapping.OrigName.IndexOf("Lan") != -1)
                {
                    var shortIntfName = interfaceMapping.OrigName.Substring("Lan".Length);
                    var intfIndex = 0;
                    if (int.TryParse(shortIntfName, out intfIndex))
                    {
                        dict.Add(intfIndex, interfaceMapping);
                        continue;
                    }
                }
                if (interfaceMapping.OrigName.IndexOf("bce") != -1)
                {
                    var shortIntfName = interfaceMapping.OrigName.Substring("bce".Length);
                    var intfIndex = 0;
                    if (int.TryParse(shortIntfName, out intfIndex))
                    {
                        intfIndex = (10 << 24) + intfIndex;
                        dict.Add(intfIndex, interfaceMapping);
                        continue;
                    }
                }
                // "em" and "Ethernet" both use tag 11, so "em2" and "Ethernet2" produce the same
                // key.
                if (interfaceMapping.OrigName.IndexOf("em") != -1)
                {
                    var shortIntfName = interfaceMapping.OrigName.Substring("em".Length);
                    var intfIndex = 0;
                    if (int.TryParse(shortIntfName, out intfIndex))
                    {
                        intfIndex = (11 << 24) + intfIndex;
                        dict.Add(intfIndex, interfaceMapping);
                        continue;
                    }
                }
                if (interfaceMapping.OrigName.IndexOf("Ethernet") != -1)
                {
                    var shortIntfName = interfaceMapping.OrigName.Substring("Ethernet".Length);
                    var intfIndex = 0;
                    if (int.TryParse(shortIntfName, out intfIndex))
                    {
                        intfIndex = (11 << 24) + intfIndex;
                        dict.Add(intfIndex, interfaceMapping);
                        continue;
                    }
                }

                // Reached only when no family gave a key.
                unConvertedList.Add(interfaceMapping);
            }
            // SortedDictionary lists its values in ascending key order, so the result is the keyed
            // mappings sorted, then the rest in arrival order.
            var resultList = dict.Values.ToList();
            resultList.AddRange(unConvertedList);
            return resultList;
        }

        public void UpdateInterfaceContent(Dictionary<string, List<InterfaceMapping>> rowList)
        {
            // The count restarts and counts only rows actually shown, so a vdom filter also lowers
            // the cap for Add.
            _totalItemCount = 0;
            // The dictionary itself is copied, but its values are the same list objects that
            // rowList holds.
            _interfaceMappingData = new Dictionary<string, List<InterfaceMapping>>(rowList);
            sgdInterface.PrimaryGrid.Rows.Clear();
            sgdInterface.PrimaryGrid.GroupColumns.Clear();
            // Grouping by the hidden vdom column turns each top-level row into a GridGroup. The
            // Delete handler, CheckAndSaveInterfaceMappingInputs and both Get methods depend on
            // this.
            sgdInterface.PrimaryGrid.GroupColumns.Add(sgdInterface.PrimaryGrid.Columns["sColVdom"]);
            foreach (KeyValuePair<string, List<InterfaceMapping>> vdomInterfaceMap in rowList)
            {
                if (this.selectedVdom == null || selectedVdom.Contains(TuningUtil.RemoveQuota(vdomInterfaceMap.Key)))
                {
                    var newInterfaceList = SortInterfaceListByName(vdomInterfaceMap.Value);

                    foreach (InterfaceMapping interfaceMapping in newInterfaceList)
                    {
                        var interfaceStatus = interfaceMapping.Status;
                        // "enable" is shown as "up" and "disable" as "down"; any other status
                        // appears as it is.
                        if (interfaceMapping.Status == "enable")
                            interfaceStatus = "up";
                        if (interfaceMapping.Status == "disable")
                            interfaceStatus = "down";

                        var members = MiscUtil.StringListCat(interfaceMapping.AggregateMember, ";");
                        var newRow = new GridRow(
                            string.IsNullOrEmpty(interfaceMapping.FGPort)
                                ? default_lornelio_port
                                : interfaceMapping.FGPort,
                            interfaceMapping.OrigName, interfaceMapping.IP, interfaceMapping.Netmask, interfaceMapping.Alias,
                            interfaceStatus, interfaceMapping.MarkedAsVLan, interfaceMapping.OrigName,
                            interfaceMapping.Type, interfaceMapping.Firewall, members, vdomInterfaceMap.Key);
                        newRow.Tag = interfaceMapping.Clone();
                        sgdInterface.PrimaryGrid.Rows.Add(newRow);
                        // Counts every row added here, across all shown vdoms; btnAdd_Click
                        // compares the row count against this total.
                        _totalItemCount++;
                    }
                }
            }
        }

        /// <summary>
        /// Builds one list per vdom group, keyed by the group's PlainText, and leaves out rows
        /// without a Tag. Values come from the cells, not the Tag, so they include ports typed into
        /// the combo. OrigName comes from the hidden Comments column, which holds the source name.
        /// </summary>
        public Dictionary<string, List<InterfaceMappingResolve>> GetInterfaceMappingResoveList()
        {
            var retDict = new Dictionary<string, List<InterfaceMappingResolve>>();
            foreach (GridGroup group in sgdInterface.PrimaryGrid.Rows)
            {
                // Two groups with the same PlainText would make Dictionary.Add throw.
                retDict.Add(group.PlainText, new List<InterfaceMappingResolve>());
                foreach (GridRow gridRow in group.Rows)
                {
                    if (gridRow.Tag != null)
                    {
                        var interfaceMp = new InterfaceMappingResolve()
                        {
                            OrigName = gridRow.Cells["sColInterfaceComments"].Value as string,
                            MapName = gridRow.Cells["sColInterfacePort"].Value as string,
                            Firewall = gridRow.Cells["sColInterfaceFirewall"].Value as string,
                            Alias = gridRow.Cells["sColInterfaceAlias"].Value as string,
                            IP = gridRow.Cells["sColInterfaceIP"].Value as string,
                            Netmask = gridRow.Cells["sColInterfaceNetmask"].Value as string,
                            Status = gridRow.Cells["sColInterfaceStatus"].Value as string,
                            Type = gridRow.Cells["sColInterfaceType"].Value as string
                        };
                        // When the cell is null, AggregateMember keeps InterfaceMappingResolve's
                        // default; GetInterfaceList instead always calls ConvertToList.
                        if (gridRow.Cells["sColAggregateMembers"].Value != null)
                        {
                            interfaceMp.AggregateMember = MiscUtil.ConvertToList(gridRow.Cells["sColAggregateMembers"].Value as string, ";");
                        }
                        retDict[group.PlainText].Add(interfaceMp);
                    }
                }
            }
            return retDict;
        }

        /// <summary>
        /// Same group-by-group walk as GetInterfaceMappingResoveList, reading the same cells into
        /// InterfaceResolve entries, and it also skips rows with no Tag.
        /// </summary>
        public Dictionary<string, List<InterfaceResolve>> GetInterfaceList()
        {
            var retDict = new Dictionary<string, List<InterfaceResolve>>();
            foreach (GridGroup group in sgdInterface.PrimaryGrid.Rows)
            {
                retDict.Add(group.PlainText, new List<InterfaceResolve>());
                foreach (GridRow gridRow in group.Rows)
                {
                    if (gridRow.Tag != null)
                    {
                        var interfaceResolve = new InterfaceResolve()
                        {
                            OrigName = gridRow.Cells["sColInterfaceComments"].Value as string,
                            MapName = gridRow.Cells["sColInterfacePort"].Value as string,
                            Firewall = gridRow.Cells["sColInterfaceFirewall"].Value as string,
                            IP = gridRow.Cells["sColInterfaceIP"].Value as string,
                            Netmask = gridRow.Cells["sColInterfaceNetmask"].Value as string,
                            Status = gridRow.Cells["sColInterfaceStatus"].Value as string,
                            Type = gridRow.Cells["sColInterfaceType"].Value as string,
                            Alias = gridRow.Cells["sColInterfaceAlias"].Value as string,
                            AggregateMember = MiscUtil.ConvertToList(gridRow.Cells["sColAggregateMembers"].Value as string, ";")
                        };
                        retDict[group.PlainText].Add(interfaceResolve);
                    }
                }
            }
            return retDict;
        }

        /// <summary>
        /// Clears the rows only. Grouping, _totalItemCount and _interfaceMappingData keep their
        /// values until the next UpdateInterfaceContent.
        /// </summary>
        public void ResetUI()
        {
            sgdInterface.PrimaryGrid.Rows.Clear();
        }

        /// <summary>
        /// A double-click whose X lies between the left edges of the first and second columns,
        /// inside the port column, is cancelled and opens nothing. A double-click anywhere else
        /// opens the same dialog as the Edit button.
        /// </summary>
        private void sgdInterface_RowDoubleClick(object sender, GridRowDoubleClickEventArgs e)
        {
            var mouseX = e.MouseEventArgs.X;
            var cellOnePos = sgdInterface.PrimaryGrid.Columns[0].Bounds;
            if (mouseX > cellOnePos.X)
            {
                var cellTwoPos = sgdInterface.PrimaryGrid.Columns[1].Bounds;
                if (mouseX < cellTwoPos.X)
                {
                    e.Cancel = true;
                    return;
                }
            }
            btnEdit_Click(btnEdit, new EventArgs());
        }

        private void sgdInterface_RowDeleted(object sender, GridRowDeletedEventArgs e)
        {
            // The designer sets AllowRowDelete, so rows can be deleted in the grid without
            // btnDelete_Click. This handler keeps Add enabled after those deletions too.
            btnAdd.Enabled = true;
        }

        private void sgdInterface_RowAdded(object sender, GridRowAddedEventArgs e)
        {
        }
    }
}
