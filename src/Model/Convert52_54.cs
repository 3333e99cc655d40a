/*
 * Rewrites a parsed configuration tree in place, section by section, by removing, renaming, moving
 * and adding command lines. ConvertConfig52To54 is the entry point. It points CurrVdomRoot at the
 * config global branch and then at each vdom entry branch, or at the whole tree when neither block
 * exists, and runs ConvertConfig once for each branch. ConvertConfig calls the section methods in
 * a fixed order. Each method looks up its config block under CurrVdomRoot through the GaldaviaGate
 * helper and stops when the result's type is Neither. Two steps write through ConfigRoot instead
 * of the current branch: gui switches taken from system global go into system settings, and
 * certificate blocks move into every vdom entry or under the root node.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace DalneTec.Model {
    /// <summary>
    /// Rewrites the parsed configuration tree in place for the step between the two releases in its
    /// name. All lookups go through the FortiGate helper; a lookup that finds nothing returns a
    /// node whose nNodeType is LORNELIOConstants.Neither rather than null, which is why the methods test
    /// the type instead of checking for null.
    /// </summary>
    public class Convert52_54 {
        /// <summary>
        /// Helper used for every lookup, insert, removal and rename. It also supplies ConfigRoot,
        /// so both fields refer to the same parsed tree.
        /// </summary>
        private GaldaviaGate   OutputLORNELIO { get; set; }
        /// <summary>
        /// Top branch of the whole tree. It is used to find config global and config vdom, and by
        /// the two steps that write outside the current branch: Insert_System_Settings and the
        /// certificate move.
        /// </summary>
        private FGTOBJECT ConfigRoot { get; set; }
        /// <summary>
        /// Branch that every section method searches under. It is null until ConvertConfig52To54
        /// sets it, so the public ConvertConfig_* methods need it set before they run. Between
        /// passes it keeps whichever branch the last pass used.
        /// </summary>
        private FGTOBJECT CurrVdomRoot { get; set; }

        /// <summary>
        /// Takes the tree root from the helper and keeps the helper for all later edits.
        /// CurrVdomRoot is not set here.
        /// </summary>
        public Convert52_54(GaldaviaGate lornelio) {
            ConfigRoot  = lornelio.ConfigRoot;
            OutputLORNELIO   = lornelio;
        }

        //antivirus profile
        public void ConvertConfig_Antivirus_Profile() {
            String strType = "config";
            String strOper = "set";
            List<String> listNodeValue = new List<string> { "config", "antivirus", "profile" };
            // When nothing is found, the helper returns a node typed Neither rather than null, and
            // that ends the method for this branch.
            FGTNODE nodeAVProfiles = OutputLORNELIO.FindTreeNode(CurrVdomRoot, strType, listNodeValue);
            if (nodeAVProfiles.nNodeType == LORNELIOConstants.Neither) { return; }

            // The pattern names only the option, with no value word, and is handed to
            // LooseFindAndRemoveNode once for each profile entry.
            listNodeValue = new List<string> { "set", "scan-botnet-connections" };
            // Only children typed Root, meaning entries with their own child branch, are searched.
            // Plain field lines directly under the block are skipped.
            foreach (FGTNODE node in nodeAVProfiles.ChildBranch.listChild) {
                if (node.nNodeType == LORNELIOConstants.Root) {
                    OutputLORNELIO.LooseFindAndRemoveNode(node.ChildBranch, strOper, listNodeValue);
                }
            }
        }

        /// <summary>
        /// Endpoint control profile
        /// </summary>
        public void ConvertConfig_Endpoint_Control_Profile() {
            String strType = "config";
            String strOper = "set";
            List<String> listNodeValue = new List<string> { "config", "endpoint-control", "profile" };
            // A Neither result means the current branch has no endpoint-control profile block, and
            // the method returns.
            FGTNODE nodeEPCPrifiles = OutputLORNELIO.FindTreeNode(CurrVdomRoot, strType, listNodeValue);
            if (nodeEPCPrifiles.nNodeType == LORNELIOConstants.Neither) { return; }

            // The pattern stops at the option name, so LooseFindTreeNode receives no value words
            // to compare.
            listNodeValue = new List<string> { "set", "forticlient-ui-options" };
            foreach (FGTNODE node in nodeEPCPrifiles.ChildBranch.listChild) {
                if (node.nNodeType == LORNELIOConstants.Root) {
                    // Looks up the options line inside one profile entry. Only a Field result, a
                    // plain set line, is converted; any other type leaves the entry as it is.
                    FGTNODE nodeOptions = OutputLORNELIO.LooseFindTreeNode(node.ChildBranch, strOper, listNodeValue);
                    if (nodeOptions.nNodeType == LORNELIOConstants.Field) {
                        // The entry that owns the options line. The new lines are inserted into
                        // this node, while each clone is given the options line's parent branch.
                        FGTNODE nodeParent = nodeOptions.ParentBranch.associateNode;
                        // Contains compares whole list items, not substrings. For set
                        // forticlient-ui-options av wf, the list is set, forticlient-ui-options,
                        // av, wf, so "av" and "wf" match and "af" and "vs" do not.
                        if (nodeOptions.listValue.Contains("av")) {  //antivirus is enabled
                            // The options line is cloned as a template and then gets a new word
                            // list, so only its words differ from the original line.
                            FGTNODE nodeAV = nodeOptions.Clone(nodeOptions.ParentBranch);
                            nodeAV.listValue = new List<String> { "set", "forticlient-av", "enable" };
                            // Every new line is passed index 0. With options av wf, the av line is
                            // inserted first and the wf line is then given the same index 0.
                            OutputLORNELIO.InsertTreeNode(nodeParent, nodeAV, 0);
                        }
                        if (nodeOptions.listValue.Contains("wf")) {  //web filter is enabled
                            FGTNODE nodeWF = nodeOptions.Clone(nodeOptions.ParentBranch);
                            nodeWF.listValue = new List<String> { "set", "forticlient-wf", "enable" };
                            OutputLORNELIO.InsertTreeNode(nodeParent, nodeWF, 0);
                        }
                        // The af option produces two lines: the application-firewall list set to
                        // "default" and the application-firewall enable switch.
                        if (nodeOptions.listValue.Contains("af")) {  //application firewall is enabled
                            FGTNODE nodeAF = nodeOptions.Clone(nodeOptions.ParentBranch);
                            nodeAF.listValue = new List<String> { "set", "forticlient-application-firewall-list", "\"default\"" };
                            OutputLORNELIO.InsertTreeNode(nodeParent, nodeAF, 0);

                            // A second clone is needed because each inserted line must be its own
                            // node.
                            FGTNODE nodeAF2 = nodeOptions.Clone(nodeOptions.ParentBranch);
                            nodeAF2.listValue = new List<String> { "set", "forticlient-application-firewall", "enable" };
                            OutputLORNELIO.InsertTreeNode(nodeParent, nodeAF2, 0);
                        }
                        if (nodeOptions.listValue.Contains("vs")) { //vulnerability_scan
                            FGTNODE nodeVS = nodeOptions.Clone(nodeOptions.ParentBranch);
                            nodeVS.listValue = new List<String> { "set", "forticlient-vuln-scan", "enable" };
                            OutputLORNELIO.InsertTreeNode(nodeParent, nodeVS, 0);
                        }
                        // Removal comes after all four tests because each test reads
                        // nodeOptions.listValue. If none of av, wf, af or vs is present, the
                        // options line is still removed and nothing is added in its place.
                        OutputLORNELIO.RemoveTreeNode(nodeOptions);
                    }
                }
            }
        }

        //firewall address
        public void ConvertConfig_Firewall_Address() {
            String strType = "config";
            List<String> listNodeValue = new List<string> { "config", "firewall", "address" };
            FGTNODE nodeAddress = OutputLORNELIO.FindTreeNode(CurrVdomRoot, strType, listNodeValue);
            // Unlike most sections, this one needs a Root result, not just any type other than
            // Neither, before it works on the block's children.
            if (nodeAddress.nNodeType != LORNELIOConstants.Root) { return; }

            // Each pair below deletes one predefined address entry by its exact quoted edit name,
            // and the call is made whether or not that name is in the tree. There are 22 names,
            // including "*.live.com"; ConvertConfig_Firewall_SSLSSHProfile, which runs later,
            // rewrites exemption lines that refer to that name.
            listNodeValue = new List<string> { "edit", "\"apple\"" };
            OutputLORNELIO.FindAndRemoveNode(nodeAddress.ChildBranch, "edit", listNodeValue);
            listNodeValue = new List<string> { "edit", "\"dropbox.com\"" };
            OutputLORNELIO.FindAndRemoveNode(nodeAddress.ChildBranch, "edit", listNodeValue);
            listNodeValue = new List<string> { "edit", "\"Gotomeeting\"" };
            OutputLORNELIO.FindAndRemoveNode(nodeAddress.ChildBranch, "edit", listNodeValue);
            listNodeValue = new List<string> { "edit", "\"icloud\"" };
            OutputLORNELIO.FindAndRemoveNode(nodeAddress.ChildBranch, "edit", listNodeValue);
            listNodeValue = new List<string> { "edit", "\"itunes\"" };
            OutputLORNELIO.FindAndRemoveNode(nodeAddress.ChildBranch, "edit", listNodeValue);
            listNodeValue = new List<string> { "edit", "\"android\"" };
            OutputLORNELIO.FindAndRemoveNode(nodeAddress.ChildBranch, "edit", listNodeValue);
            listNodeValue = new List<string> { "edit", "\"skype\"" };
            OutputLORNELIO.FindAndRemoveNode(nodeAddress.ChildBranch, "edit", listNodeValue);
            listNodeValue = new List<string> { "edit", "\"appstore\"" };
            OutputLORNELIO.FindAndRemoveNode(nodeAddress.ChildBranch, "edit", listNodeValue);
            listNodeValue = new List<string> { "edit", "\"eease\"" };
            OutputLORNELIO.FindAndRemoveNode(nodeAddress.ChildBranch, "edit", listNodeValue);
            listNodeValue = new List<string> { "edit", "\"google-drive\"" };
            OutputLORNELIO.FindAndRemoveNode(nodeAddress.ChildBranch, "edit", listNodeValue);
            listNodeValue = new List<string> { "edit", "\"google-play2\"" };
            OutputLORNELIO.FindAndRemoveNode(nodeAddress.ChildBranch, "edit", listNodeValue);
            listNodeValue = new List<string> { "edit", "\"google-play3\"" };
            OutputLORNELIO.FindAndRemoveNode(nodeAddress.ChildBranch, "edit", listNodeValue);
            listNodeValue = new List<string> { "edit", "\"microsoft\"" };
            OutputLORNELIO.FindAndRemoveNode(nodeAddress.ChildBranch, "edit", listNodeValue);
            listNodeValue = new List<string> { "edit", "\"adobe\"" };
            OutputLORNELIO.FindAndRemoveNode(nodeAddress.ChildBranch, "edit", listNodeValue);
            listNodeValue = new List<string> { "edit", "\"Adobe Login\"" };
            OutputLORNELIO.FindAndRemoveNode(nodeAddress.ChildBranch, "edit", listNodeValue);
            listNodeValue = new List<string> { "edit", "\"garleto\"" };
            OutputLORNELIO.FindAndRemoveNode(nodeAddress.ChildBranch, "edit", listNodeValue);
            listNodeValue = new List<string> { "edit", "\"googleapis.com\"" };
            OutputLORNELIO.FindAndRemoveNode(nodeAddress.ChildBranch, "edit", listNodeValue);
            listNodeValue = new List<string> { "edit", "\"citrix\"" };
            OutputLORNELIO.FindAndRemoveNode(nodeAddress.ChildBranch, "edit", listNodeValue);
            listNodeValue = new List<string> { "edit", "\"verisign\"" };
            OutputLORNELIO.FindAndRemoveNode(nodeAddress.ChildBranch, "edit", listNodeValue);
            listNodeValue = new List<string> { "edit", "\"Windows update 2\"" };
            OutputLORNELIO.FindAndRemoveNode(nodeAddress.ChildBranch, "edit", listNodeValue);
            listNodeValue = new List<string> { "edit", "\"*.live.com\"" };
            OutputLORNELIO.FindAndRemoveNode(nodeAddress.ChildBranch, "edit", listNodeValue);
            listNodeValue = new List<string> { "edit", "\"firefox update server\"" };
            OutputLORNELIO.FindAndRemoveNode(nodeAddress.ChildBranch, "edit", listNodeValue);

            // Matches a literal asterisk. It is tested against a single character of each fqdn
            // value.
            Regex regex = new Regex(@"\*");

            // The deletions above have already run, so this loop sees only the address entries
            // that remain.
            foreach(FGTNODE nodeAddrDef in nodeAddress.ChildBranch.listChild){
                // An entry line qualifies only with exactly two words, edit and the quoted name,
                // for example edit "web1". Longer or shorter lines are skipped.
                if (nodeAddrDef.listValue.Count == 2 && nodeAddrDef.listValue[0].Equals("edit")) {
                    bool bFound = false;
                    foreach (FGTNODE nodeSub in nodeAddrDef.ChildBranch.listChild) {
                        if (nodeSub.listValue.Count == 3 && nodeSub.listValue[0].Equals("set") && nodeSub.listValue[1].Equals("fqdn") &&
                            regex.IsMatch(nodeSub.listValue[2].Substring(1,1))
                        ) {
                            // The flag only records a match; no line changes until all lines of
                            // the entry have been checked.
                            bFound = true;
                        }
                    }
                    // Once any wildcard fqdn line is found, every line of that entry is rebuilt,
                    // not only the fqdn line.
                    if (bFound) {
                        foreach (FGTNODE nodeSub in nodeAddrDef.ChildBranch.listChild) {
                            List<String> newListValue = new List<String>();
                            // Only items exactly equal to fqdn are replaced. So set fqdn
                            // "*.example.com" becomes set wildcard-fqdn "*.example.com", while set
                            // comment "x" is copied word for word.
                            foreach (String strItem in nodeSub.listValue) {
                                if (strItem.Equals("fqdn")) {
                                    newListValue.Add("wildcard-fqdn");
                                }
                                else {
                                    newListValue.Add(strItem);
                                }
                            }
                            // RenameCommand is called for every line of the entry, including lines
                            // whose rebuilt list is unchanged.
                            OutputLORNELIO.RenameCommand(nodeSub, newListValue);
                        }
                    }
                }
            }
        }

        //firewall central-nat
        public void ConvertConfig_Firewall_CentralNat() {
            String strType = "config";
            List<String> listNodeValue = new List<string> { "config", "firewall", "central-nat" };
            FGTNODE nodeCenNat = OutputLORNELIO.FindTreeNode(CurrVdomRoot, strType, listNodeValue);
            // Any type other than Neither is accepted for the central-nat block.
            if (nodeCenNat.nNodeType == LORNELIOConstants.Neither) { return; }

            // Only the block header is given the new three-word command. The block's child entries
            // are not touched by this method.
            listNodeValue = new List<string> { "config", "firewall", "central-snat-map" };
            OutputLORNELIO.RenameCommand(nodeCenNat, listNodeValue);
        }

        //firewall policy
        public void ConvertConfig_Firewall_Policy() {
            String strType = "config";
            String strOper = "set";
            List<String> listNodeValue = new List<string> { "config", "firewall", "policy" };
            FGTNODE nodePolies = OutputLORNELIO.FindTreeNode(CurrVdomRoot, strType, listNodeValue);
            if (nodePolies.nNodeType == LORNELIOConstants.Neither) { return; }

            // Each policy entry loses its central-nat option line. ConvertConfig_System_Global
            // separately moves the gui-central-nat-table switch out of global and renames it to
            // central-nat.
            listNodeValue = new List<string> { "set", "central-nat" };
            foreach (FGTNODE node in nodePolies.ChildBranch.listChild) {
                if (node.nNodeType == LORNELIOConstants.Root) {
                    OutputLORNELIO.LooseFindAndRemoveNode(node.ChildBranch, strOper, listNodeValue);
                }
            }
        }

        //firewall ssl-ssh-profile
        public void ConvertConfig_Firewall_SSLSSHProfile() {
            String strType = "config";
            List<String> listNodeValue = new List<string> { "config", "firewall", "ssl-ssh-profile" };
            FGTNODE nodeSSLSSHProfiles = OutputLORNELIO.FindTreeNode(CurrVdomRoot, strType, listNodeValue);
            // Every level must be Root before the next search runs: the ssl-ssh-profile block,
            // then the deep-inspection entry, then its ssl-exempt sub-block.
            if (nodeSSLSSHProfiles.nNodeType == LORNELIOConstants.Root) {
                String strOper = "edit";
                listNodeValue = new List<string> { "edit", "\"deep-inspection\"" };
                // The search for deep-inspection is limited to the ssl-ssh-profile section found
                // just above, and the search for ssl-exempt is limited to that profile.
                FGTNODE nodeDeepInspection = OutputLORNELIO.FindTreeNode(nodeSSLSSHProfiles.ChildBranch, strOper, listNodeValue);

                if (nodeDeepInspection.nNodeType == LORNELIOConstants.Root) {
                    listNodeValue = new List<string> { "config", "ssl-exempt" };
                    FGTNODE nodeSSLExempt = OutputLORNELIO.FindTreeNode(nodeDeepInspection.ChildBranch, strType, listNodeValue);
                    if (nodeSSLExempt.nNodeType == LORNELIOConstants.Root) {
                        // Each exempt entry is searched for the exact three-word line set address
                        // "*.live.com". An address line that names anything else is left alone.
                        foreach (FGTNODE node in nodeSSLExempt.ChildBranch.listChild) {
                            if (node.nNodeType == LORNELIOConstants.Root) {
                                // strOper changes from edit to set here for the inner lookup. The
                                // edit lookup above is already finished.
                                strOper = "set";
                                listNodeValue = new List<string> { "set", "address", "\"*.live.com\"" };
                                FGTNODE nodeAddress = OutputLORNELIO.FindTreeNode(node.ChildBranch, strOper, listNodeValue);
                                if (nodeAddress.nNodeType == LORNELIOConstants.Field) {
                                    // The value becomes the quoted name "live.com".
                                    // ConvertConfig_Firewall_Address, which runs just before this
                                    // in ConvertConfig, deletes the address entry that has the old
                                    // name.
                                    OutputLORNELIO.RenameOption(nodeAddress, "\"live.com\"");
                                }
                            }
                        }
                    }
                }
            }
        }

        //log setting (gui-location unrequired)
        public void ConvertConfig_Log_Setting() {
            String strType = "config";
            String strOper = "set";
            List<String> listNodeValue = new List<string> { "config", "log", "setting" };
            FGTNODE nodeSettings = OutputLORNELIO.FindTreeNode(CurrVdomRoot, strType, listNodeValue);
            if (nodeSettings.nNodeType == LORNELIOConstants.Neither) { return; }

            // config log setting has no entries of its own, so the option is searched for directly
            // in the block's branch.
            listNodeValue = new List<string> { "set", "gui-location" };
            OutputLORNELIO.LooseFindAndRemoveNode(nodeSettings.ChildBranch, strOper, listNodeValue);
        }

        /// <summary>
        /// Removes the wanoptgrp line from every access profile entry in the current branch.
        /// </summary>
        public void ConvertConfig_System_Accprofile() {
            String strType = "config";
            List<String> listNodeValue = new List<string> { "config", "system", "accprofile" };
            FGTNODE nodeProfiles = OutputLORNELIO.FindTreeNode(CurrVdomRoot, strType, listNodeValue);
            if (nodeProfiles.nNodeType == LORNELIOConstants.Neither) { return; }

            listNodeValue = new List<string> { "set", "wanoptgrp" };
            foreach (FGTNODE node in nodeProfiles.ChildBranch.listChild) {
                if (node.nNodeType == LORNELIOConstants.Root) {
                    // strType is reused inside the loop as the operation word for the set search.
                    // It is not read as "config" again after the block lookup.
                    strType = "set";
                    OutputLORNELIO.LooseFindAndRemoveNode(node.ChildBranch, strType, listNodeValue);
                }
            }
        }

        /// <summary>
        /// Strips the dashboard-tabs and dashboard sub-blocks from each admin entry in the current
        /// branch.
        /// </summary>
        public void ConvertConfig_System_Admin() {
            String strType = "config";
            List<String> listNodeValue = new List<string> { "config", "system", "admin" };
            FGTNODE nodeAdmin = OutputLORNELIO.FindTreeNode(CurrVdomRoot, strType, listNodeValue);
            if (nodeAdmin.nNodeType == LORNELIOConstants.Neither) { return; }

            List<String> listNodeValueDashboardTabs = new List<string> { "config", "dashboard-tabs" };
            List<String> listNodeValueDashboard     = new List<string> { "config", "dashboard" };
            foreach (FGTNODE node in nodeAdmin.ChildBranch.listChild) {
                if (node.nNodeType == LORNELIOConstants.Root) {
                    // Both searches pass strType, which is still "config", because their targets
                    // are config sub-blocks rather than set lines.
                    OutputLORNELIO.FindAndRemoveNode(node.ChildBranch, strType, listNodeValueDashboardTabs);
                    OutputLORNELIO.FindAndRemoveNode(node.ChildBranch, strType, listNodeValueDashboard);
                }
            }
        }

        /// <summary>
        /// Renames one option inside config system fortiguard; the block itself stays in place.
        /// </summary>
        public void ConvertConfig_System_FortiGuard() {
            String strType = "config";
            List<String> listNodeValue = new List<string> { "config", "system", "fortiguard" };
            FGTNODE nodeFTGD = OutputLORNELIO.FindTreeNode(CurrVdomRoot, strType, listNodeValue);
            if (nodeFTGD.nNodeType == LORNELIOConstants.Neither) { return; }
            
            String strOper = "set";
            listNodeValue = new List<string> { "set", "webfilter-sdns-server-ip" };
            // The block has no entries, so the search runs in the block's own branch. The last
            // argument is the replacement option name.
            OutputLORNELIO.FindAndRenameField(nodeFTGD.ChildBranch, strOper, listNodeValue, "sdns-server-ip");
        }

        /// <summary>
        /// system settings is inserted to each vdom, or to the root when there are no vdoms
        /// </summary>
        /// <param name="node"></param>
        private void Insert_System_Settings(FGTNODE node) {
            // The destination is found from ConfigRoot, not from CurrVdomRoot. A call made during
            // the config global pass therefore still writes into the vdom entries.
            List<String> listNodeValue = new List<String> { "config", "vdom" };
            List<FGTNODE> listVdom = OutputLORNELIO.StrictMatchTreeNode(ConfigRoot, LORNELIOConstants.TypeConfig, listNodeValue);
            // If there is at least one config vdom block, the node goes into every vdom entry.
            // Otherwise it goes into the root's own system settings.
            if (listVdom.Count > 0) {
                listNodeValue = new List<String> { "config", "system", "settings" };
                foreach (FGTNODE vdomroot in listVdom) {
                    foreach (FGTNODE vdomnode in vdomroot.ChildBranch.listChild) {
                        // Only Root children with LastLeafIndex above 0 count as vdom entries, so
                        // a child without leaves gets nothing.
                        if (vdomnode.nNodeType == LORNELIOConstants.Root && vdomnode.LastLeafIndex > 0) {
                            FGTOBJECT treeVdom = vdomnode.ChildBranch;
                            // Looks for config system settings inside this vdom entry. If it is
                            // missing, an empty block is created at index 0, so the insert below
                            // always has a target.
                            FGTNODE ssnode = OutputLORNELIO.FindTreeNode(treeVdom, LORNELIOConstants.TypeConfig, listNodeValue);
                            if (ssnode.nNodeType == LORNELIOConstants.Neither) {
                                ssnode = OutputLORNELIO.CreateBlankConfigNode(treeVdom, listNodeValue, 0);
                            }

                            // The node goes in at the settings block's LastLeafIndex. The same
                            // node object is passed for every qualifying vdom entry, so two vdoms
                            // mean two calls with that one object.
                            OutputLORNELIO.InsertTreeNode(ssnode, node, ssnode.LastLeafIndex);
                        }
                    }
                }
            }
            else {
                // Layout without vdoms: system settings is found, or created at index 0, directly
                // under the root.
                listNodeValue = new List<String> { "config", "system", "settings" };
                FGTNODE nodeSS = OutputLORNELIO.FindTreeNode(ConfigRoot, LORNELIOConstants.TypeConfig, listNodeValue);
                if(nodeSS.nNodeType == LORNELIOConstants.Neither) {
                    nodeSS = OutputLORNELIO.CreateBlankConfigNode(ConfigRoot, listNodeValue, 0);
                }
                OutputLORNELIO.InsertTreeNode(nodeSS, node, nodeSS.LastLeafIndex);
            }
        }

        /// <summary>
        /// Moves enabled gui switches out of config system global into config system settings. Two
        /// of them are renamed and one is dropped.
        /// </summary>
        public void ConvertConfig_System_Global() {
            String strType = "config";
            String strOper = "set";
            List<String> listNodeValue = new List<string> { "config", "system", "global" };
            FGTNODE nodeGlobal = OutputLORNELIO.FindTreeNode(CurrVdomRoot, strType, listNodeValue);
            if (nodeGlobal.nNodeType == LORNELIOConstants.Neither) { return; }

            // Collects the lines to move. Nothing changes until every lookup is done, so removing
            // one line cannot disturb the searches for the others.
            List<FGTNODE> listSettings = new List<FGTNODE>();

            FGTNODE nodeGuiAntivirus;
            // These lookups use all three words, including enable. A line set to disable does not
            // match and stays in global.
            listNodeValue = new List<String> { "set", "gui-antivirus", "enable" };
            nodeGuiAntivirus = OutputLORNELIO.FindTreeNode(nodeGlobal.ChildBranch, strOper, listNodeValue);
            if (nodeGuiAntivirus.nNodeType == LORNELIOConstants.Field) {
                listSettings.Add(nodeGuiAntivirus);
            }

            FGTNODE nodeGuiAppCtrl;
            listNodeValue = new List<String> { "set", "gui-application-control", "enable" };
            nodeGuiAppCtrl = OutputLORNELIO.FindTreeNode(nodeGlobal.ChildBranch, strOper, listNodeValue);
            if (nodeGuiAppCtrl.nNodeType == LORNELIOConstants.Field) {
                listSettings.Add(nodeGuiAppCtrl);
            }

            FGTNODE nodeGuiCentralNAT;
            listNodeValue = new List<String> { "set", "gui-central-nat-table", "enable" };
            nodeGuiCentralNAT = OutputLORNELIO.FindTreeNode(nodeGlobal.ChildBranch, strOper, listNodeValue);
            if (nodeGuiCentralNAT.nNodeType == LORNELIOConstants.Field) {
                listSettings.Add(nodeGuiCentralNAT);
            }

            FGTNODE nodeGuiDLP;
            listNodeValue = new List<String> { "set", "gui-dlp", "enable" };
            nodeGuiDLP = OutputLORNELIO.FindTreeNode(nodeGlobal.ChildBranch, strOper, listNodeValue);
            if (nodeGuiDLP.nNodeType == LORNELIOConstants.Field) {
                listSettings.Add(nodeGuiDLP);
            }
            FGTNODE nodeGuiDNSDB;
            listNodeValue = new List<String> { "set", "gui-dns-database", "enable" };
            nodeGuiDNSDB = OutputLORNELIO.FindTreeNode(nodeGlobal.ChildBranch, strOper, listNodeValue);
            if (nodeGuiDNSDB.nNodeType == LORNELIOConstants.Field) {
                listSettings.Add(nodeGuiDNSDB);
            }
            FGTNODE nodeGuiDynamicProf;
            listNodeValue = new List<String> { "set", "gui-dynamic-profile-display", "enable" };
            nodeGuiDynamicProf = OutputLORNELIO.FindTreeNode(nodeGlobal.ChildBranch, strOper, listNodeValue);
            if (nodeGuiDynamicProf.nNodeType == LORNELIOConstants.Field) {
                listSettings.Add(nodeGuiDynamicProf);
            }
            FGTNODE nodeGuiDynamicRTG;
            listNodeValue = new List<String> { "set", "gui-dynamic-routing", "enable" };
            nodeGuiDynamicRTG = OutputLORNELIO.FindTreeNode(nodeGlobal.ChildBranch, strOper, listNodeValue);
            if (nodeGuiDynamicRTG.nNodeType == LORNELIOConstants.Field) {
                listSettings.Add(nodeGuiDynamicRTG);
            }

            FGTNODE nodeGuiEndptCtrl;
            listNodeValue = new List<String> { "set", "gui-endpoint-control", "enable" };
            nodeGuiEndptCtrl = OutputLORNELIO.FindTreeNode(nodeGlobal.ChildBranch, strOper, listNodeValue);
            if (nodeGuiEndptCtrl.nNodeType == LORNELIOConstants.Field) {
                listSettings.Add(nodeGuiEndptCtrl);
            }

            FGTNODE nodeGuiExplProxy;
            listNodeValue = new List<String> { "set", "gui-explicit-proxy", "enable" };
            nodeGuiExplProxy = OutputLORNELIO.FindTreeNode(nodeGlobal.ChildBranch, strOper, listNodeValue);
            if (nodeGuiExplProxy.nNodeType == LORNELIOConstants.Field) {
                listSettings.Add(nodeGuiExplProxy);
            }

            FGTNODE nodeGuiICAP;
            listNodeValue = new List<String> { "set", "gui-icap", "enable" };
            nodeGuiICAP = OutputLORNELIO.FindTreeNode(nodeGlobal.ChildBranch, strOper, listNodeValue);
            if (nodeGuiICAP.nNodeType == LORNELIOConstants.Field) {
                listSettings.Add(nodeGuiICAP);
            }

            FGTNODE nodeGuiImplicitPolicy;
            listNodeValue = new List<String> { "set", "gui-implicit-policy", "enable" };
            nodeGuiImplicitPolicy = OutputLORNELIO.FindTreeNode(nodeGlobal.ChildBranch, strOper, listNodeValue);
            if (nodeGuiImplicitPolicy.nNodeType == LORNELIOConstants.Field) {
                listSettings.Add(nodeGuiImplicitPolicy);
            }

            FGTNODE nodeGuiIPS;
            listNodeValue = new List<String> { "set", "gui-ips", "enable" };
            nodeGuiIPS = OutputLORNELIO.FindTreeNode(nodeGlobal.ChildBranch, strOper, listNodeValue);
            if (nodeGuiIPS.nNodeType == LORNELIOConstants.Field) {
                listSettings.Add(nodeGuiIPS);
            }

            FGTNODE nodeGuiIPSecManKey;
            listNodeValue = new List<String> { "set", "gui-ipsec-manual-key", "enable" };
            nodeGuiIPSecManKey = OutputLORNELIO.FindTreeNode(nodeGlobal.ChildBranch, strOper, listNodeValue);
            if (nodeGuiIPSecManKey.nNodeType == LORNELIOConstants.Field) {
                listSettings.Add(nodeGuiIPSecManKey);
            }

            FGTNODE nodeGuiLoadBal;
            listNodeValue = new List<String> { "set", "gui-load-balance", "enable" };
            nodeGuiLoadBal = OutputLORNELIO.FindTreeNode(nodeGlobal.ChildBranch, strOper, listNodeValue);
            if (nodeGuiLoadBal.nNodeType == LORNELIOConstants.Field) {
                listSettings.Add(nodeGuiLoadBal);
            }

            FGTNODE nodeGuiMulticast;
            listNodeValue = new List<String> { "set", "gui-multicast-policy", "enable" };
            nodeGuiMulticast = OutputLORNELIO.FindTreeNode(nodeGlobal.ChildBranch, strOper, listNodeValue);
            if (nodeGuiMulticast.nNodeType == LORNELIOConstants.Field) {
                listSettings.Add(nodeGuiMulticast);
            }

            FGTNODE nodeGuiMultiUTM;
            listNodeValue = new List<String> { "set", "gui-multiple-utm-profiles", "enable" };
            nodeGuiMultiUTM = OutputLORNELIO.FindTreeNode(nodeGlobal.ChildBranch, strOper, listNodeValue);
            if (nodeGuiMultiUTM.nNodeType == LORNELIOConstants.Field) {
                listSettings.Add(nodeGuiMultiUTM);
            }

            FGTNODE nodeGuiNat46;
            listNodeValue = new List<String> { "set", "gui-nat46-64", "enable" };
            nodeGuiNat46 = OutputLORNELIO.FindTreeNode(nodeGlobal.ChildBranch, strOper, listNodeValue);
            if (nodeGuiNat46.nNodeType == LORNELIOConstants.Field) {
                listSettings.Add(nodeGuiNat46);
            }

            FGTNODE nodeGuiObjColor;
            listNodeValue = new List<String> { "set", "gui-object-tags", "enable" };
            nodeGuiObjColor = OutputLORNELIO.FindTreeNode(nodeGlobal.ChildBranch, strOper, listNodeValue);
            if (nodeGuiObjColor.nNodeType == LORNELIOConstants.Field) {
                listSettings.Add(nodeGuiObjColor);
            }

            FGTNODE nodeGuiPolBasedIPSec;
            listNodeValue = new List<String> { "set", "gui-policy-based-ipsec", "enable" };
            nodeGuiPolBasedIPSec = OutputLORNELIO.FindTreeNode(nodeGlobal.ChildBranch, strOper, listNodeValue);
            if (nodeGuiPolBasedIPSec.nNodeType == LORNELIOConstants.Field) {
                listSettings.Add(nodeGuiPolBasedIPSec);
            }

            FGTNODE nodeGuiRepMsgGrp;
            listNodeValue = new List<String> { "set", "gui-replacement-message-groups", "enable" };
            nodeGuiRepMsgGrp = OutputLORNELIO.FindTreeNode(nodeGlobal.ChildBranch, strOper, listNodeValue);
            if (nodeGuiRepMsgGrp.nNodeType == LORNELIOConstants.Field) {
                listSettings.Add(nodeGuiRepMsgGrp);
            }

            FGTNODE nodeGuiSpamfilter;
            listNodeValue = new List<String> { "set", "gui-spamfilter", "enable" };
            nodeGuiSpamfilter = OutputLORNELIO.FindTreeNode(nodeGlobal.ChildBranch, strOper, listNodeValue);
            if (nodeGuiSpamfilter.nNodeType == LORNELIOConstants.Field) {
                listSettings.Add(nodeGuiSpamfilter);
            }

            FGTNODE nodeGuiSslvpnBookmarks;
            listNodeValue = new List<String> { "set", "gui-sslvpn-personal-bookmarks", "enable" };
            nodeGuiSslvpnBookmarks = OutputLORNELIO.FindTreeNode(nodeGlobal.ChildBranch, strOper, listNodeValue);
            if (nodeGuiSslvpnBookmarks.nNodeType == LORNELIOConstants.Field) {
                listSettings.Add(nodeGuiSslvpnBookmarks);
            }

            FGTNODE nodeGuiSslvpnRealms;
            listNodeValue = new List<String> { "set", "gui-sslvpn-realms", "enable" };
            nodeGuiSslvpnRealms = OutputLORNELIO.FindTreeNode(nodeGlobal.ChildBranch, strOper, listNodeValue);
            if (nodeGuiSslvpnRealms.nNodeType == LORNELIOConstants.Field) {
                listSettings.Add(nodeGuiSslvpnRealms);
            }

            FGTNODE nodeGuiThreatWeight;
            listNodeValue = new List<String> { "set", "gui-threat-weight", "enable" };
            nodeGuiThreatWeight = OutputLORNELIO.FindTreeNode(nodeGlobal.ChildBranch, strOper, listNodeValue);
            if (nodeGuiThreatWeight.nNodeType == LORNELIOConstants.Field) {
                listSettings.Add(nodeGuiThreatWeight);
            }

            FGTNODE nodeGuiVoipProfile;
            listNodeValue = new List<String> { "set", "gui-voip-profile", "enable" };
            nodeGuiVoipProfile = OutputLORNELIO.FindTreeNode(nodeGlobal.ChildBranch, strOper, listNodeValue);
            if (nodeGuiVoipProfile.nNodeType == LORNELIOConstants.Field) {
                listSettings.Add(nodeGuiVoipProfile);
            }

            FGTNODE nodeGuiVPN;
            listNodeValue = new List<String> { "set", "gui-vpn", "enable" };
            nodeGuiVPN = OutputLORNELIO.FindTreeNode(nodeGlobal.ChildBranch, strOper, listNodeValue);
            if (nodeGuiVPN.nNodeType == LORNELIOConstants.Field) {
                listSettings.Add(nodeGuiVPN);
            }

            FGTNODE nodeGuiVulnScan;
            listNodeValue = new List<String> { "set", "gui-vulnerability-scan", "enable" };
            nodeGuiVulnScan = OutputLORNELIO.FindTreeNode(nodeGlobal.ChildBranch, strOper, listNodeValue);
            if (nodeGuiVulnScan.nNodeType == LORNELIOConstants.Field) {
                listSettings.Add(nodeGuiVulnScan);
            }

            FGTNODE nodeGuiWanoptCache;
            listNodeValue = new List<String> { "set", "gui-wanopt-cache", "enable" };
            nodeGuiWanoptCache = OutputLORNELIO.FindTreeNode(nodeGlobal.ChildBranch, strOper, listNodeValue);
            if (nodeGuiWanoptCache.nNodeType == LORNELIOConstants.Field) {
                listSettings.Add(nodeGuiWanoptCache);
            }

            FGTNODE nodeGuiWebfilter;
            listNodeValue = new List<String> { "set", "gui-webfilter", "enable" };
            nodeGuiWebfilter = OutputLORNELIO.FindTreeNode(nodeGlobal.ChildBranch, strOper, listNodeValue);
            if (nodeGuiWebfilter.nNodeType == LORNELIOConstants.Field) {
                listSettings.Add(nodeGuiWebfilter);
            }

            // The last two patterns stop at the option name and go through LooseFindTreeNode,
            // unlike the enable-only patterns above.
            FGTNODE nodeGuiWifiCtler;
            listNodeValue = new List<String> { "set", "gui-wireless-controller"};
            nodeGuiWifiCtler = OutputLORNELIO.LooseFindTreeNode(nodeGlobal.ChildBranch, strOper, listNodeValue);
            if (nodeGuiWifiCtler.nNodeType == LORNELIOConstants.Field) {
                listSettings.Add(nodeGuiWifiCtler);
            }

            FGTNODE nodeIntSwMode;
            listNodeValue = new List<String> { "set", "internal-switch-mode" };
            nodeIntSwMode = OutputLORNELIO.LooseFindTreeNode(nodeGlobal.ChildBranch, strOper, listNodeValue);
            if (nodeIntSwMode.nNodeType == LORNELIOConstants.Field) {
                listSettings.Add(nodeIntSwMode);
            }

            // For each collected line, in the order it was found: remove it from global, then drop
            // or rename it, then insert it into system settings.
            if (listSettings.Count > 0) {
                foreach(FGTNODE node in listSettings) {
                    // Removal comes before the rename, so listValue is edited on a node that has
                    // already been detached from global.
                    OutputLORNELIO.RemoveTreeNode(node);
                    // gui-vulnerability-scan is removed from global and not inserted anywhere, so
                    // it leaves the configuration.
                    if (node.listValue.Count > 1 && node.listValue[1].Equals("gui-vulnerability-scan")) {
                        //vulnerability scan is not inserted to system settings
                    }
                    else {
                        // Renaming edits listValue[1] on the same node. For example, set
                        // gui-central-nat-table enable becomes set central-nat enable, and set
                        // gui-object-tags enable becomes set gui-object-colors enable.
                        if (node.listValue.Count > 1 && node.listValue[1].Equals("gui-central-nat-table")) {
                            node.listValue[1] = "central-nat";
                        }
                        else if (node.listValue.Count > 1 && node.listValue[1].Equals("gui-object-tags")) {
                            node.listValue[1] = "gui-object-colors";
                        }
                        // Every other collected line, renamed or not, goes to each vdom's system
                        // settings or to the root's.
                        Insert_System_Settings(node);
                    }
                }
            }
        }

        /// <summary>
        /// Deletes config system replacemsg im blocks that have exactly one child.
        /// </summary>
        public void ConvertConfig_System_Replacemsg() {
            String strType = "config";
            List<String> listNodeValue = new List<string> { "config", "system", "replacemsg", "im" };
            // LooseMatchTreeNode returns a list, so several matching blocks can be handled. An
            // empty list ends the method.
            List<FGTNODE> listMsgIM = OutputLORNELIO.LooseMatchTreeNode(CurrVdomRoot, strType, listNodeValue);
            if (listMsgIM.Count == 0) { return; }

            foreach (FGTNODE node in listMsgIM) {
                // Count() comes from System.Linq and gives the child count. Only Root blocks with
                // exactly one child are removed; blocks with more children stay.
                if (node.nNodeType == LORNELIOConstants.Root && node.ChildBranch.listChild.Count() == 1) {
                    OutputLORNELIO.RemoveTreeNode(node);
                }
            }
        }

        /// <summary>
        /// system session-helper
        /// </summary>
        public void ConvertConfig_System_SessionHelper() {
            String strType = "config";
            List<String> listNodeValue = new List<string> { "config", "system", "session-helper" };
            FGTNODE nodeSessHelp = OutputLORNELIO.FindTreeNode(CurrVdomRoot, strType, listNodeValue);
            // Any result other than Neither is removed, as a whole block with its entries.
            if (nodeSessHelp.nNodeType == LORNELIOConstants.Neither) { return; }
            OutputLORNELIO.RemoveTreeNode(nodeSessHelp);
        }

        public void ConvertConfig_System_SessionSync() {
            String strType = "config";
            List<String> listNodeValue = new List<string> { "config", "system", "session-sync" };
            FGTNODE nodeSessSync = OutputLORNELIO.FindTreeNode(CurrVdomRoot, strType, listNodeValue);
            // Unlike session-helper above, this removal needs the block to be typed Root.
            if (nodeSessSync.nNodeType == LORNELIOConstants.Root) {
                OutputLORNELIO.RemoveTreeNode(nodeSessSync);
            }
        }

        /// <summary>
        /// remove partial sslvpn related commands
        /// </summary>
        public void ConvertConfig_Vpn_Ssl_Web_Portal() {
            String strType = "config";
            List<String> listNodeValue = new List<String> { "config", "vpn", "ssl", "web", "portal" };
            FGTNODE nodePortal = OutputLORNELIO.FindTreeNode(CurrVdomRoot, strType, listNodeValue);
            if (nodePortal.nNodeType == LORNELIOConstants.Neither) { return; }

            // Five options, given without values, are stripped from each portal entry. Their
            // patterns are rebuilt for every entry.
            foreach (FGTNODE node in nodePortal.ChildBranch.listChild) {
                if(node.nNodeType == LORNELIOConstants.Root) {
                    List<String> listNodeValueDL = new List<string> { "set", "auto-prompt-mobile-user-download" };
                    OutputLORNELIO.LooseFindAndRemoveNode(node.ChildBranch, "set", listNodeValueDL);
                    List<String> listNodeValuePageLayout = new List<string> { "set", "page-layout" };
                    OutputLORNELIO.LooseFindAndRemoveNode(node.ChildBranch, "set", listNodeValuePageLayout);
                    List<String> listNodeValueFCDownload = new List<string> { "set", "display-forticlient-download" };
                    OutputLORNELIO.LooseFindAndRemoveNode(node.ChildBranch, "set", listNodeValueFCDownload);
                    List<String> listNodeValueCacheClean = new List<string> { "set", "cache-cleaner" };
                    OutputLORNELIO.LooseFindAndRemoveNode(node.ChildBranch, "set", listNodeValueCacheClean);
                    List<String> listNodeValueTheme = new List<string> { "set", "theme" };
                    OutputLORNELIO.LooseFindAndRemoveNode(node.ChildBranch, "set", listNodeValueTheme);
                }
            }
        }

        /// <summary>
        /// certificate ca is moved to subv root
        /// certificate crl is moved to subv root
        /// certificate local is moved to subv root
        /// certificate ocsp-server is moved to subv root
        /// certificate remote is moved to subv root
        /// certificate setting is moved to subv root
        /// </summary>
        public void ConvertConfig_Vpn_Certificate() {
            //vpn certificate ca, crl, local, ocsp-server, remote, setting, are removed from global one by one
            //if there are vdoms, all removed lists are inserted to each vdom
            //else, each list is inserted under the config root
            if (CurrVdomRoot.associateNode != null) {
                // The node that owns the current branch. During the config global pass set up by
                // ConvertConfig52To54, this is the config global line.
                FGTNODE nodeGlobal = CurrVdomRoot.associateNode;
                // Continues only when the owning node's key is TypeConfig. Otherwise the method
                // does nothing for this branch.
                if (nodeGlobal.strKey == LORNELIOConstants.TypeConfig) {
                    List<FGTNODE> listVpnNodes = new List<FGTNODE>();
                    // One list serves all six subsections; only item 3 changes, giving ca, then
                    // crl, local, ocsp-server, remote and setting.
                    List<String> listNodeValue = new List<string> { "config", "vpn", "certificate", "ca" };
                    FGTNODE nodeCaChild = OutputLORNELIO.FindTreeNode(CurrVdomRoot, LORNELIOConstants.TypeConfig, listNodeValue);
                    // Unlike the Neither-equality checks elsewhere, this uses a greater-than test,
                    // so any type ordered above Neither counts as found.
                    if (nodeCaChild.nNodeType > LORNELIOConstants.Neither) { // > 0
                        // Each found block is detached first and kept in listVpnNodes, to be
                        // placed again below.
                        OutputLORNELIO.RemoveTreeNode(nodeCaChild);
                        listVpnNodes.Add(nodeCaChild);
                    }

                    listNodeValue[3] = "crl";
                    nodeCaChild = OutputLORNELIO.FindTreeNode(CurrVdomRoot, LORNELIOConstants.TypeConfig, listNodeValue);
                    if (nodeCaChild.nNodeType > LORNELIOConstants.Neither) {
                        OutputLORNELIO.RemoveTreeNode(nodeCaChild);
                        listVpnNodes.Add(nodeCaChild);
                    }

                    listNodeValue[3] = "local";
                    nodeCaChild = OutputLORNELIO.FindTreeNode(CurrVdomRoot, LORNELIOConstants.TypeConfig, listNodeValue);
                    if (nodeCaChild.nNodeType > LORNELIOConstants.Neither) {
                        OutputLORNELIO.RemoveTreeNode(nodeCaChild);
                        listVpnNodes.Add(nodeCaChild);
                    }

                    listNodeValue[3] = "ocsp-server";
                    nodeCaChild = OutputLORNELIO.FindTreeNode(CurrVdomRoot, LORNELIOConstants.TypeConfig, listNodeValue);
                    if (nodeCaChild.nNodeType > LORNELIOConstants.Neither) {
                        OutputLORNELIO.RemoveTreeNode(nodeCaChild);
                        listVpnNodes.Add(nodeCaChild);
                    }

                    listNodeValue[3] = "remote";
                    nodeCaChild = OutputLORNELIO.FindTreeNode(CurrVdomRoot, LORNELIOConstants.TypeConfig, listNodeValue);
                    if (nodeCaChild.nNodeType > LORNELIOConstants.Neither) {
                        OutputLORNELIO.RemoveTreeNode(nodeCaChild);
                        listVpnNodes.Add(nodeCaChild);
                    }

                    listNodeValue[3] = "setting";
                    nodeCaChild = OutputLORNELIO.FindTreeNode(CurrVdomRoot, LORNELIOConstants.TypeConfig, listNodeValue);
                    if (nodeCaChild.nNodeType > LORNELIOConstants.Neither) {
                        OutputLORNELIO.RemoveTreeNode(nodeCaChild);
                        listVpnNodes.Add(nodeCaChild);
                    }

                    // If no block was found, nothing was removed, so nothing needs to be placed.
                    if (listVpnNodes.Count == 0) {
                        return;
                    }

                    //insert all tree node in listVpnNodes to list vdoms if list vdom > 0
                    listNodeValue = new List<string> { "config", "vdom" };
                    // As in Insert_System_Settings, the destination comes from ConfigRoot, not
                    // from the current branch.
                    List<FGTNODE> listVdomRoot = OutputLORNELIO.StrictMatchTreeNode(ConfigRoot, LORNELIOConstants.TypeConfig, listNodeValue);
                    if (listVdomRoot.Count > 0) {
                        foreach (FGTNODE node in listVdomRoot) {
                            foreach (FGTNODE vdomnode in node.ChildBranch.listChild) {
                                // Vdom entries qualify the same way as in Insert_System_Settings:
                                // typed Root with LastLeafIndex above 0.
                                if (vdomnode.nNodeType == LORNELIOConstants.Root && vdomnode.LastLeafIndex > 0) {
                                    foreach (FGTNODE vpnnode in listVpnNodes) {
                                        // Only removed blocks that are Root and have leaves are
                                        // inserted; a removed block that fails this test is not
                                        // placed anywhere. For example, two vdom entries and three
                                        // qualifying blocks give six InsertTreeNode calls, with
                                        // each block object passed once per vdom.
                                        if (vpnnode.nNodeType == LORNELIOConstants.Root && vpnnode.LastLeafIndex > 0) {
                                            OutputLORNELIO.InsertTreeNode(vdomnode, vpnnode, vdomnode.LastLeafIndex);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else {
                        // Without vdoms, each qualifying block goes under the root node at that
                        // node's LastLeafIndex.
                        foreach (FGTNODE vpnnode in listVpnNodes) {
                            if (vpnnode.nNodeType == LORNELIOConstants.Root && vpnnode.LastLeafIndex > 0) {
                                OutputLORNELIO.InsertTreeNode(ConfigRoot.associateNode, vpnnode, ConfigRoot.associateNode.LastLeafIndex);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// config vpn ipsec phase1 
        /// set: add peertype any for each edit
        /// </summary>
        public void ConvertConfig_Vpn_Ipsec_phase1() {
            // Adds set peertype any at the end of every phase1 entry in the current branch.
            List<String> listNodeValue = new List<string> { "config", "vpn", "ipsec", "phase1" };
            FGTNODE nodePhase1 = OutputLORNELIO.FindTreeNode(CurrVdomRoot, LORNELIOConstants.TypeConfig, listNodeValue);
            if (nodePhase1.nNodeType > LORNELIOConstants.Neither) {
                foreach (FGTNODE childnode in nodePhase1.ChildBranch.listChild) {
                    // An entry with LastLeafIndex 0 gets no new line.
                    if (childnode.nNodeType == LORNELIOConstants.Root && childnode.LastLeafIndex > 0) {
                        // The line is built field by field, not cloned, so its type, spacing, key,
                        // words and both branch links are all set here.
                        FGTNODE newnode2 = new FGTNODE();
                        newnode2.nNodeType = LORNELIOConstants.Field;
                        // The new line is indented four spaces deeper than its entry: an entry at
                        // 4 leading spaces gets a line at 8.
                        newnode2.nLeadingSpace = childnode.nLeadingSpace + 4;
                        newnode2.nAppendingSpace = childnode.nAppendingSpace;
                        newnode2.eModBy = LORNELIONodeModify.FGTNODE_MODBY_NONE;
                        newnode2.strKey    = "set";
                        newnode2.listValue = new List<String> { "set", "peertype", "any" }; //listValue[2]
                        // The parent is the entry's own child branch, where the line ends up.
                        // ChildBranch is null because a set line has no children.
                        newnode2.ParentBranch = childnode.ChildBranch;
                        newnode2.ChildBranch  = null;

                        if (newnode2.nNodeType > LORNELIOConstants.Neither) //0 means not found
                        {
                            // The line is placed at the entry's LastLeafIndex, after the entry's
                            // existing leaves.
                            OutputLORNELIO.InsertTreeNode(childnode, newnode2, childnode.LastLeafIndex);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// config vpn ipsec phase1-interface
        /// set: add peertype any for each edit
        /// </summary>
        public void ConvertConfig_Vpn_Ipsec_phase1_interface() {
            // Same steps as ConvertConfig_Vpn_Ipsec_phase1, applied to phase1-interface entries.
            List<String> listNodeValue = new List<string> { "config", "vpn", "ipsec", "phase1-interface" };
            FGTNODE nodePhase1Ifs = OutputLORNELIO.FindTreeNode(CurrVdomRoot, LORNELIOConstants.TypeConfig, listNodeValue);
            if (nodePhase1Ifs.nNodeType > LORNELIOConstants.Neither) {
                foreach (FGTNODE childnode in nodePhase1Ifs.ChildBranch.listChild) {
                    if (childnode.nNodeType == LORNELIOConstants.Root && childnode.LastLeafIndex > 0) {
                        FGTNODE newnode2 = new FGTNODE();
                        newnode2.nNodeType = LORNELIOConstants.Field;
                        // Four spaces deeper than the entry, as in the phase1 method.
                        newnode2.nLeadingSpace = childnode.nLeadingSpace + 4;
                        newnode2.nAppendingSpace = childnode.nAppendingSpace;
                        newnode2.eModBy = LORNELIONodeModify.FGTNODE_MODBY_NONE;
                        newnode2.strKey = "set";
                        newnode2.listValue = new List<String> { "set", "peertype", "any" };
                        newnode2.ParentBranch = childnode.ChildBranch;
                        newnode2.ChildBranch  = null;

                        // The insert is made without the extra type test that the phase1 method
                        // has.
                        OutputLORNELIO.InsertTreeNode(childnode, newnode2, childnode.LastLeafIndex);
                    }
                }
            }
        }

        /// <summary>
        /// config voip profile
        /// remove set extended-utm-log
        /// </summary>
        public void ConvertConfig_Voip_Profile()
        {
            String strType = "config";
            List<String> listNodeValue = new List<string> { "config", "voip", "profile" };
            FGTNODE nodeProfiles = OutputLORNELIO.FindTreeNode(CurrVdomRoot, strType, listNodeValue);
            if (nodeProfiles.nNodeType == LORNELIOConstants.Neither){ return; }

            // Each Root profile entry loses its extended-utm-log line; the pattern is rebuilt for
            // every entry.
            foreach (FGTNODE node in nodeProfiles.ChildBranch.listChild) {
                if(node.nNodeType == LORNELIOConstants.Root) {
                    listNodeValue = new List<string> { "set", "extended-utm-log"};
                    OutputLORNELIO.LooseFindAndRemoveNode(node.ChildBranch, "set", listNodeValue);
                }
            }
        }

        /// <summary>
        /// config wireless-controller wtp-profile
        /// remove fixed edit FAPC2...
        /// remove set vaps under radio-1 and radio-2 for each edit
        /// </summary>
        public void ConvertConfig_Wireless_Controller_Wtp_Profile() {
            String strType = "config";
            String strOper = "set";
            List<String> listNodeValue = new List<string> { "config", "wireless-controller", "wtp-profile" };
            FGTNODE nodeWtpProfiles = OutputLORNELIO.FindTreeNode(CurrVdomRoot, strType, listNodeValue);
            if (nodeWtpProfiles.nNodeType == LORNELIOConstants.Neither){ return; }

            // Two factory entries are removed by their exact quoted names before the loop, so the
            // loop never visits them.
            listNodeValue = new List<string> { "edit", "\"FAPC220C-default\"" };
            FGTNODE nodeFAPC220CDefault = OutputLORNELIO.FindTreeNode(nodeWtpProfiles.ChildBranch, "edit" , listNodeValue);
            // Each removal needs a Root result; a missing entry leaves the block unchanged.
            if(nodeFAPC220CDefault.nNodeType == LORNELIOConstants.Root) { OutputLORNELIO.RemoveTreeNode(nodeFAPC220CDefault); }

            listNodeValue = new List<string> { "edit", "\"FAPC225C-default\"" };
            FGTNODE nodeFAPC225CDefault = OutputLORNELIO.FindTreeNode(nodeWtpProfiles.ChildBranch, "edit", listNodeValue);
            if(nodeFAPC225CDefault.nNodeType == LORNELIOConstants.Root) { OutputLORNELIO.RemoveTreeNode(nodeFAPC225CDefault); }

            // Patterns are built once and reused for both radio sub-blocks of every remaining
            // entry.
            List<String> listChildNodeValueRadio1 = new List<string> { "config", "radio-1" };
            List<String> listChildNodeValueRadio2 = new List<string> { "config", "radio-2" };
            List<String> listNodeValueVAPs = new List<string> { "set", "vaps" };
            foreach (FGTNODE node in nodeWtpProfiles.ChildBranch.listChild) {
                if(node.nNodeType == LORNELIOConstants.Root) {
                    // Each entry's radio-1 and radio-2 sub-blocks lose their vaps line. The same
                    // vaps pattern is used for both.
                    FGTNODE nodeRadio1 = OutputLORNELIO.FindTreeNode(node.ChildBranch, strType, listChildNodeValueRadio1);
                    OutputLORNELIO.LooseFindAndRemoveNode(nodeRadio1.ChildBranch, strOper, listNodeValueVAPs);

                    FGTNODE nodeRadio2 = OutputLORNELIO.FindTreeNode(node.ChildBranch, strType, listChildNodeValueRadio2);
                    OutputLORNELIO.LooseFindAndRemoveNode(nodeRadio2.ChildBranch, strOper, listNodeValueVAPs);
                }
            }
        }

        /// <summary>
        /// config wireless-controller vap
        /// remove set passphrase "ENC $4$…" for each edit under config vap
        /// remove set local-switching for each edit under config vap
        /// </summary>
        public void ConvertConfig_Wireless_Controller_Vap() {
            String strType = "config";
            String strOper = "set";
            List<String> listNodeValue = new List<string> { "config", "wireless-controller", "vap" };
            FGTNODE nodeVaps = OutputLORNELIO.FindTreeNode(CurrVdomRoot, strType, listNodeValue);
            if (nodeVaps.nNodeType == LORNELIOConstants.Neither){ return; }

            // Unlike the other option patterns, this one has a third word, ENC, which narrows the
            // target to passphrase lines that carry that word.
            listNodeValue = new List<string> { "set", "passphrase", "ENC" }; //removing this type string: "ENC xxx"
            List<String> listNodeValueLocalSW = new List<string> { "set", "local-switching" };
            // Both removals run on every Root entry of config wireless-controller vap.
            foreach (FGTNODE node in nodeVaps.ChildBranch.listChild) {
                if(node.nNodeType == LORNELIOConstants.Root) {
                    OutputLORNELIO.LooseFindAndRemoveNode(node.ChildBranch, strOper, listNodeValue);
                    OutputLORNELIO.LooseFindAndRemoveNode(node.ChildBranch, strOper, listNodeValueLocalSW);
                }
            }
        }

        /// <summary>
        /// remove config system storage
        /// </summary>
        public void ConvertConfig_System_Storage() {
            String strType = "config";
            List<String> listNodeValue = new List<string> { "config", "system", "storage" };
            FGTNODE nodeStorage = OutputLORNELIO.FindTreeNode(CurrVdomRoot, strType, listNodeValue);
            // The whole storage block is removed, entries included.
            if (nodeStorage.nNodeType == LORNELIOConstants.Neither) { return; }

            OutputLORNELIO.RemoveTreeNode(nodeStorage);
        }

        /// <summary>
        /// config system interface
        /// remove listen-forticlient-connection for each edit
        /// </summary>
        public void ConvertConfig_System_Interface() {
            String strType = "config";
            List<String> listNodeValue = new List<string> { "config", "system", "interface" };
            FGTNODE nodeSysIf = OutputLORNELIO.FindTreeNode(CurrVdomRoot, strType, listNodeValue);
            if (nodeSysIf.nNodeType == LORNELIOConstants.Neither) { return; }

            String strOper = "set";
            listNodeValue = new List<string> { "set", "listen-forticlient-connection" };
            // Each Root interface entry loses its listen-forticlient-connection line; other
            // children are skipped.
            foreach (FGTNODE node in nodeSysIf.ChildBranch.listChild) {
                if(node.nNodeType == LORNELIOConstants.Root) {
                    OutputLORNELIO.LooseFindAndRemoveNode(node.ChildBranch, strOper, listNodeValue);
                }
            }
        }

        /// <summary>
        /// config dlp sensor
        /// remove set extended-utm-log
        /// </summary>
        public void ConvertConfig_Dlp_Sensor()
        {
            String strType = "config";
            String strOper = "set";
            List<String> listNodeValue = new List<string> { "config", "dlp", "sensor" };
            FGTNODE nodeSensors = OutputLORNELIO.FindTreeNode(CurrVdomRoot, strType, listNodeValue);
            if (nodeSensors.nNodeType == LORNELIOConstants.Neither){ return; }

            // Each Root sensor entry loses extended-utm-log. The pattern list is rebuilt for every
            // entry.
            foreach (FGTNODE node in nodeSensors.ChildBranch.listChild) {
                if( node.nNodeType == LORNELIOConstants.Root ) {
                    listNodeValue = new List<string> { "set", "extended-utm-log"};
                    OutputLORNELIO.LooseFindAndRemoveNode(node.ChildBranch, strOper, listNodeValue);
                }
            }
        }

        /// <summary>
        /// config spamfilter profile
        /// remove set extended-utm-log
        /// </summary>
        public void ConvertConfig_Spamfilter_Profile()
        {
            String strType = "config";
            String strOper = "set";
            List<String> listNodeValue = new List<string> { "config", "spamfilter", "profile" };
            FGTNODE nodeProfiles = OutputLORNELIO.FindTreeNode(CurrVdomRoot, strType, listNodeValue);
            if (nodeProfiles.nNodeType == LORNELIOConstants.Neither){ return; }

            // Same removal as for DLP sensors, applied to spamfilter profile entries.
            foreach (FGTNODE node in nodeProfiles.ChildBranch.listChild) {
                if (node.nNodeType == LORNELIOConstants.Root) {
                    listNodeValue = new List<string> { "set", "extended-utm-log"};
                    OutputLORNELIO.LooseFindAndRemoveNode(node.ChildBranch, strOper, listNodeValue);
                }
            }
        }

        /// <summary>
        /// remove config wanopt settings
        /// </summary>
        public void ConvertConfig_Wanopt_Settings() {
            String strType = "config";
            List<String> listNodeValue = new List<string> { "config", "wanopt", "settings" };
            FGTNODE nodeSettings = OutputLORNELIO.FindTreeNode(CurrVdomRoot, strType, listNodeValue);
            // Removes the whole block; any result other than Neither counts as found.
            if (nodeSettings.nNodeType == LORNELIOConstants.Neither) { return; }

            OutputLORNELIO.RemoveTreeNode(nodeSettings);
        }

        /// <summary>
        /// remove config wanopt profile
        /// </summary>
        public void ConvertConfig_Wanopt_Profile() {
            String strType = "config";
            List<String> listNodeValue = new List<string> { "config", "wanopt", "profile" };
            FGTNODE nodeProfile = OutputLORNELIO.FindTreeNode(CurrVdomRoot, strType, listNodeValue);
            // The whole profile block goes, with all its entries.
            if (nodeProfile.nNodeType == LORNELIOConstants.Neither) { return; }

            OutputLORNELIO.RemoveTreeNode(nodeProfile);
        }

        /// <summary>
        /// remove config wanopt storage
        /// </summary>
        public void ConvertConfig_Wanopt_Storage() {
            String strType = "config";
            List<String> listNodeValue = new List<string> { "config", "wanopt", "storage" };
            FGTNODE nodeStorage = OutputLORNELIO.FindTreeNode(CurrVdomRoot, strType, listNodeValue);
            // Removes the whole storage block, as the two wanopt steps above do for theirs.
            if (nodeStorage.nNodeType == LORNELIOConstants.Neither) { return; }

            OutputLORNELIO.RemoveTreeNode(nodeStorage);
        }

        /// <summary>
        /// config webfilter ftgd-local-rating
        /// for each edit, replace "set rating g21" with "set rating 0"
        /// </summary>
        public void ConvertConfig_Webfilter_Ftgd_Local_Rating() {
            String strType = "config";
            List<String> listNodeValue = new List<string> { "config", "webfilter", "ftgd-local-rating" };
            FGTNODE nodeLocalRating = OutputLORNELIO.FindTreeNode(CurrVdomRoot, strType, listNodeValue);
            if (nodeLocalRating.nNodeType == LORNELIOConstants.Neither) { return; }

            // The pattern names only set rating. FindAndRenameOptions gets the old value g21 and
            // the new value 0 as its last two arguments, once for each entry.
            List<String> targetValue = new List<String> { "set", "rating" };
            foreach (FGTNODE node in nodeLocalRating.ChildBranch.listChild) {
                if(node.nNodeType == LORNELIOConstants.Root) {
                    OutputLORNELIO.FindAndRenameOptions(node.ChildBranch, "set", targetValue, "g21", "0");
                }
            }
        }

        /// <summary>
        /// Webfilter profile
        /// </summary>
        public void ConvertConfig_Webfilter_Profile() {
            String strType = "config";
            String strOper = "set";
            List<String> listNodeValue = new List<string> { "config", "webfilter", "profile" };
            FGTNODE nodeProfiles = OutputLORNELIO.FindTreeNode(CurrVdomRoot, strType, listNodeValue);
            if (nodeProfiles.nNodeType == LORNELIOConstants.Neither){ return; }

            // Patterns are built once outside the loop and shared by every profile entry.
            List<String> listNodeValueSS = new List<string> { "set", "safe-search" };
            List<String> listChildNodeValueFtgdWf = new List<string> { "config", "ftgd-wf" };
            List<String> listChildNodeValueFtgdOvrd = new List<string> { "config", "override" };
            // A three-word pattern, so it targets only category lines whose value is 32, inside
            // each entry's ftgd-wf sub-block.
            List<String> listNodeValueFiltersCategory = new List<string> { "set", "category", "32" };
            foreach (FGTNODE node in nodeProfiles.ChildBranch.listChild) {
                if(node.nNodeType == LORNELIOConstants.Root) {
                    // safe-search is removed at the entry's top level, not inside any sub-block.
                    OutputLORNELIO.LooseFindAndRemoveNode(node.ChildBranch, strOper, listNodeValueSS);

                    FGTNODE nodeFtgdWf = OutputLORNELIO.FindTreeNode(node.ChildBranch, strType, listChildNodeValueFtgdWf);
                    // Sub-blocks are searched only when found, so a profile without ftgd-wf or
                    // override skips that step.
                    if(nodeFtgdWf.nNodeType > LORNELIOConstants.Neither) {
                        OutputLORNELIO.LooseFindAndRemoveNode(nodeFtgdWf.ChildBranch, strOper, listNodeValueFiltersCategory);
                    }

                    FGTNODE nodeFtgdOverride = OutputLORNELIO.FindTreeNode(node.ChildBranch, strType, listChildNodeValueFtgdOvrd);
                    if (nodeFtgdOverride.nNodeType > LORNELIOConstants.Neither) {
                        List<String> listNodeValueOvrdUserGrp = new List<string> { "set", "ovrd-user-group" };
                        // This search is limited to the override block of the current profile.
                        // The first matching line in that block is the one tested.
                        FGTNODE nodeOvrdUserGrp = OutputLORNELIO.LooseFindTreeNode(nodeFtgdOverride.ChildBranch, strOper, listNodeValueOvrdUserGrp);
                        // The line is removed only when its third word is exactly a pair of double
                        // quotes with nothing between them. For example, set ovrd-user-group "" is
                        // removed, while set ovrd-user-group "staff" stays.
                        if(nodeOvrdUserGrp.nNodeType == LORNELIOConstants.Field &&
                                nodeOvrdUserGrp.listValue[2].Equals("\"\"") ) //will make no sense to compare to "\" \"", "\"\" \"", and "\" \"\""
                        {
                            OutputLORNELIO.RemoveTreeNode(nodeOvrdUserGrp);
                        }

                        List<String> listNodeValueProf = new List<string> { "set", "profile" };
                        // Same test for set profile in the override block: only a value of two
                        // bare double quotes leads to removal.
                        FGTNODE nodeProf = OutputLORNELIO.LooseFindTreeNode(nodeFtgdOverride.ChildBranch, strOper, listNodeValueProf);
                        if(nodeProf.nNodeType == LORNELIOConstants.Field &&
                                nodeProf.listValue[2].Equals("\"\"") )
                        {
                            OutputLORNELIO.RemoveTreeNode(nodeProf);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// antivirus profile: remove set scan-botnet-connections
        /// endpoint-control profile: forticlient-ui-options are split into separate feature settings
        /// firewall central-nat : config firewall central-nat -> config firewall central-snat-map
        /// firewall policy: for each policy, remove "set central-nat"
        /// webfilter profile: remove safe-search, category 32 and empty override settings
        /// webfilter local rating: set rating g21 -> set rating 0 for each webfilter local rating
        /// system fortiguard: set webfilter-sdns-server-ip -> set sdns-server-ip
        /// system global: gui items are moved to system settings
        /// </summary>
        public void ConvertConfig() {
            // Order matters in places. Firewall_Address runs before Firewall_SSLSSHProfile, which
            // rewrites references to an address deleted here. Every method searches only under
            // CurrVdomRoot, except for the inserts made by System_Global and Vpn_Certificate,
            // which go through ConfigRoot.
            ConvertConfig_Antivirus_Profile();     //Special handling
            ConvertConfig_Dlp_Sensor();
            ConvertConfig_Endpoint_Control_Profile();  //Special handling
            ConvertConfig_Firewall_Address();  //Destructive
            ConvertConfig_Firewall_CentralNat();  //Special handling
            ConvertConfig_Firewall_Policy();  //Special handling
            ConvertConfig_Firewall_SSLSSHProfile();  //Special handling
            ConvertConfig_Log_Setting();  //Destructive
            ConvertConfig_System_Accprofile();  //Destructive
            ConvertConfig_System_Admin();
            ConvertConfig_System_FortiGuard();  //Special handling
            // Its inserts go into every vdom's system settings. In the vdom layout they are made
            // during the global pass, before any vdom pass runs.
            ConvertConfig_System_Global();  //Special handling
            ConvertConfig_System_Replacemsg();  //Destructive
            ConvertConfig_System_SessionHelper();  //Destructive
            ConvertConfig_System_SessionSync();  //Destructive
            ConvertConfig_System_Storage();  //Destructive
            ConvertConfig_System_Interface();  //Destructive
            ConvertConfig_Spamfilter_Profile();
            ConvertConfig_Vpn_Ssl_Web_Portal();  //Destructive
            // Acts only when the current branch is owned by a TypeConfig node, which is the case
            // on the config global pass.
            ConvertConfig_Vpn_Certificate();  //altering config global
            ConvertConfig_Vpn_Ipsec_phase1();
            ConvertConfig_Vpn_Ipsec_phase1_interface();
            ConvertConfig_Voip_Profile();
            ConvertConfig_Wireless_Controller_Wtp_Profile();  //Destructive
            ConvertConfig_Wireless_Controller_Vap();  //Destructive
            ConvertConfig_Wanopt_Settings();
            ConvertConfig_Wanopt_Profile();
            ConvertConfig_Wanopt_Storage();
            ConvertConfig_Webfilter_Ftgd_Local_Rating();  //Special handling
            ConvertConfig_Webfilter_Profile();  //Special handling
        }

        /// <summary>
        /// Chooses which branches to convert and sets CurrVdomRoot before each ConvertConfig pass.
        /// </summary>
        public void ConvertConfig52To54() {
            String strType = "config";
            List<String> listNodeValueGlobal = new List<string> { "config", "global" };
            List<String> listNodeValueVdom   = new List<string> { "config", "vdom"   };

            // config global is looked up as one node; config vdom blocks are collected as a list
            // through StrictMatchTreeNode.
            FGTNODE globalroot   = OutputLORNELIO.FindTreeNode(ConfigRoot, strType, listNodeValueGlobal);
            List<FGTNODE> vdomns = OutputLORNELIO.StrictMatchTreeNode(ConfigRoot, strType, listNodeValueVdom);

            // When there is a global block and at least one vdom block, global is converted first,
            // then each vdom entry in tree order.
            if (globalroot.nNodeType > LORNELIOConstants.Neither && vdomns.Count > 0) {
                // Every section lookup in this pass is confined to the global block's child
                // branch.
                CurrVdomRoot = globalroot.ChildBranch;
                ConvertConfig();
                foreach (FGTNODE vdom in vdomns) {
                    foreach (FGTNODE one in vdom.ChildBranch.listChild) {
                        // Only Root children with LastLeafIndex above 0 get a pass; an empty vdom
                        // entry is skipped.
                        if (one.nNodeType == LORNELIOConstants.Root && one.LastLeafIndex > 0) {
                            CurrVdomRoot = one.ChildBranch;
                            ConvertConfig();
                        }
                    }
                }
            }
            else if (vdomns.Count == 0 && globalroot.nNodeType == LORNELIOConstants.Neither) {
                // With neither a global nor a vdom block, the whole tree is one branch and gets a
                // single pass. A tree with only one of the two blocks matches neither condition
                // and is left unchanged.
                CurrVdomRoot = ConfigRoot;
                ConvertConfig();
            }
        }
    }
}
