/*
 * Rewrites a parsed configuration tree in place so that settings in the old layout take the new
 * layout. It renames commands, fields and options, drops settings that no longer exist, moves
 * settings into new blocks and splits nested firewall policies into separate policies.
 * ConvertConfig50To52 picks each branch to convert, stores it in CurrVdomRoot and calls
 * ConvertConfig. ConvertConfig runs every per-section step in a fixed order against that branch.
 * Each step looks up its section through the GaldaviaGate helper and returns quietly when the
 * section is absent, treating a node whose nNodeType is Neither as not found. Some steps feed
 * later ones, so the call order in ConvertConfig matters.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DalneTec.Model
{
    /// <summary>
    /// Produces no result object of its own: all output is the mutated tree reachable from the
    /// helper's ConfigRoot. The only state carried between steps is the branch held in
    /// CurrVdomRoot.
    /// </summary>
    public class Convert50_52
    {
        /// <summary>
        /// OutputLORNELIO is the tree helper; every search and edit here goes through it.
        /// </summary>
        private GaldaviaGate OutputLORNELIO { get; set; }
        /// <summary>
        /// Top of the whole parsed tree, taken from the helper at construction. Only
        /// ConvertConfig50To52 reads it, either to find the global and vdom blocks or as the branch
        /// to convert when neither exists.
        /// </summary>
        private FGTOBJECT ConfigRoot { get; set; }
        /// <summary>
        /// The branch every ConvertConfig_* step searches. It must be set before ConvertConfig
        /// runs, which ConvertConfig50To52 does, and it changes between passes, so a step only ever
        /// sees one global or vdom branch at a time.
        /// </summary>
        private FGTOBJECT CurrVdomRoot { get; set; }

        /// <summary>
        /// Takes the tree root from the same helper that performs the edits, so every lookup and
        /// every change works on one tree.
        /// </summary>
        public Convert50_52(GaldaviaGate lornelio)
        {
            ConfigRoot = lornelio.ConfigRoot;
            OutputLORNELIO = lornelio;
        }

        /// <summary>
        /// Chooses the branches to convert. With a config global block and at least one config vdom
        /// block, the global branch is converted first, then each Root edit with a LastLeafIndex
        /// above zero under every vdom block. With neither block present, the whole tree is
        /// converted as one branch. A tree with only one of the two matches neither case and is
        /// left unchanged.
        /// </summary>
        public void ConvertConfig50To52()
        {
            string cmd = "config";
            List<string> path1 = new List<string>() { "config", "global" };
            List<string> path2 = new List<string>() { "config", "vdom" };
            // FindTreeNode yields one node, while StrictMatchTreeNode yields every match, because
            // a tree can carry several config vdom blocks.
            FGTNODE globalNode = OutputLORNELIO.FindTreeNode(ConfigRoot, cmd, path1);
            List<FGTNODE> vdomNodes = OutputLORNELIO.StrictMatchTreeNode(ConfigRoot, cmd, path2);

            // Any nNodeType above Neither counts as found; the vdom list must also be non-empty
            // for the split-branch path.
            if (globalNode.nNodeType > LORNELIOConstants.Neither && vdomNodes.Count > 0)
            {
                // Global settings live under the global block's child branch, so that branch
                // becomes the search root for the first pass.
                CurrVdomRoot = globalNode.ChildBranch;
                ConvertConfig();

                foreach (FGTNODE vdomNode in vdomNodes)
                {
                    foreach (FGTNODE childNode in vdomNode.ChildBranch.listChild)
                    {
                        // Only edit entries of type Root with a LastLeafIndex above zero get their
                        // own pass; other children of the vdom block are skipped.
                        if (childNode.nNodeType == LORNELIOConstants.Root && childNode.LastLeafIndex > 0)
                        {
                            CurrVdomRoot = childNode.ChildBranch;
                            ConvertConfig();
                        }
                    }
                }
            }
            else if (vdomNodes.Count == 0 && globalNode.nNodeType == LORNELIOConstants.Neither)
            {
                // Without a global/vdom split, every step searches from the top of the tree.
                CurrVdomRoot = ConfigRoot;
                ConvertConfig();
            }
        }

        /// <summary>
        /// Runs each section step once on CurrVdomRoot. Order matters.
        /// ConvertConfig_AntiVirus_Service moves service settings into profile-protocol-options
        /// before that section is processed. ConvertConfig_Client_Reputation_Profile renames its
        /// block to config log threat-weight before ConvertConfig_Log_ThreatWeight looks for it.
        /// ConvertConfig_Log_Setting may create or fill config system global before
        /// ConvertConfig_System_Global edits it.
        /// </summary>
        public void ConvertConfig()
        {
            ConvertConfig_Antivirus_Profile();
            ConvertConfig_Antivirus_Quarantine();
            ConvertConfig_AntiVirus_Service();
            ConvertConfig_Application_List();
            ConvertConfig_Client_Reputation_Profile();
            ConvertConfig_Dlp_Sensor();
            ConvertConfig_Firewall_DeepInspectionOptions();
            ConvertConfig_Firewall_Policy();
            ConvertConfig_Firewall_ProfileGroup();
            ConvertConfig_Firewall_ProfileProtocolOptions();
            ConvertConfig_Firewall_SniffInterfacePolicy();
            ConvertConfig_Imp2p();
            ConvertConfig_Ips_Sensor();
            ConvertConfig_Log_Disk_Setting();
            ConvertConfig_Log_EventFilter();
            ConvertConfig_Log_MemoryFilter();
            ConvertConfig_Log_Setting();
            ConvertConfig_Log_ThreatWeight();
            ConvertConfig_Router_Gwdetect();
            ConvertConfig_System_BugReport();
            ConvertConfig_System_CentralManagement();
            ConvertConfig_System_Global();
            ConvertConfig_System_Interface();
            ConvertConfig_System_Replacemsg();
            ConvertConfig_System_ServerProbe();
            ConvertConfig_System_SessionHelper();
            ConvertConfig_System_Settings();
            ConvertConfig_System_Storage();
            ConvertConfig_Vpn_Ipsec_Phase1();
            ConvertConfig_Vpn_Ssl_Settings();
            ConvertConfig_Vpn_Ssl_Web_Portal();
            ConvertConfig_Vpn_Ssl_Web_User();
            ConvertConfig_Wanopt_Storage();
            ConvertConfig_Webfilter_Profile();
            ConvertConfig_Webfilter_Urlfilter();
            ConvertConfig_WebProxy_Global();
            ConvertConfig_WirelessController();
            ConvertConfig_Spamfilter_Profile();
        }

        #region Convert_Config_for_50_to_52

        /// <summary>
        /// For each antivirus profile edit, drops its config im block, converts set
        /// block-botnet-connections and drops set extended-utm-log. Example: set
        /// block-botnet-connections enable becomes set scan-botnet-connections block. With disable,
        /// only the field name changes, giving set scan-botnet-connections disable.
        /// </summary>
        private void ConvertConfig_Antivirus_Profile()
        {
            string cmd = "config";
            string cmd2 = "set";
            List<string> nodePath = new List<string>() { "config", "antivirus", "profile" };
            FGTNODE configNode = OutputLORNELIO.FindTreeNode(CurrVdomRoot, cmd, nodePath);

            // Neither means the section is not in this branch, so there is nothing to convert.
            if(configNode.nNodeType == LORNELIOConstants.Neither)
            {
                return;
            }

            List<string> path1 = new List<string>() { "config", "im" };
            List<string> path2 = new List<string>() { "set", "block-botnet-connections" };
            List<string> path3 = new List<string>() { "set", "extended-utm-log" };

            foreach (FGTNODE node in configNode.ChildBranch.listChild)
            {
                // Only Root children, the edit entries, carry profile settings; children of other
                // types are passed over.
                if (node.nNodeType == LORNELIOConstants.Root)
                {
                    OutputLORNELIO.FindAndRemoveNode(node.ChildBranch, cmd, path1);

                    // Looked up with the set command word, since the path starts with set rather
                    // than config.
                    FGTNODE outNode = OutputLORNELIO.LooseFindTreeNode(node.ChildBranch, cmd2, path2);
                    if(outNode.nNodeType > LORNELIOConstants.Neither)
                    {
                        // The value is read before the rename, so the enable check sees the
                        // original setting.
                        string value = outNode.listValue.Last();
                        OutputLORNELIO.RenameField(outNode, "scan-botnet-connections");
                        if (value == "enable")
                        {
                            OutputLORNELIO.RenameOption(outNode, "block");
                        }
                    }

                    OutputLORNELIO.LooseFindAndRemoveNode(node.ChildBranch, cmd2, path3);
                }
            }
        }

        /// <summary>
        /// Hands the one-item preserve_command list to FindAndRemoveOptions for each of four
        /// drop-/store- set lines in config antivirus quarantine. This is the same call shape
        /// ConvertConfig_Dlp_Sensor uses with its list of protocol names.
        /// </summary>
        public void ConvertConfig_Antivirus_Quarantine()
        {
            string cmd = "config";
            List<string> nodePath = new List<string>() { "config", "antivirus", "quarantine" };

            // This step finds its section with LooseFindTreeNode, where most steps use
            // FindTreeNode.
            FGTNODE configNode = OutputLORNELIO.LooseFindTreeNode(CurrVdomRoot, cmd, nodePath);
            if(configNode.nNodeType == LORNELIOConstants.Neither)
            {
                return;
            }

            List<string> preserve_command = new List<string>() { "im" };
            cmd = "set";
            nodePath = new List<string>() { "set", "drop-heuristic" };
            OutputLORNELIO.FindAndRemoveOptions(configNode.ChildBranch, cmd, nodePath, preserve_command);
            nodePath = new List<string>() { "set", "drop-infected" };
            OutputLORNELIO.FindAndRemoveOptions(configNode.ChildBranch, cmd, nodePath, preserve_command);
            nodePath = new List<string>() { "set", "store-heuristic" };
            OutputLORNELIO.FindAndRemoveOptions(configNode.ChildBranch, cmd, nodePath, preserve_command);
            nodePath = new List<string>() { "set", "store-infected" };
            OutputLORNELIO.FindAndRemoveOptions(configNode.ChildBranch, cmd, nodePath, preserve_command);
        }

        /// <summary>
        /// Moves the settings of each config antivirus service block into the matching config
        /// sub-block of every profile-protocol-options edit. The service blocks are removed before
        /// the target is looked up. So when profile-protocol-options is absent, or a protocol is
        /// not in subProtos, those settings are dropped with their block.
        /// </summary>
        public void ConvertConfig_AntiVirus_Service()
        {
            //retrieve child of FTP/HTTP/IMAP/... node from->config antivirus service
            string cmd = "config";
            List<string> nodePath = new List<string>() { "config", "antivirus", "service" };

            // Every service block is a separate match, one per protocol, so all of them are
            // gathered before any is removed.
            List<FGTNODE> serviceNodes = OutputLORNELIO.LooseMatchTreeNode(CurrVdomRoot, cmd, nodePath);
            if (serviceNodes.Count == 0)
            {
                return;
            }

            // Maps the unquoted protocol name to the child nodes taken from its service block.
            Dictionary<string, List<FGTNODE>> serviceChildDict = new Dictionary<string,List<FGTNODE>>();
            foreach (FGTNODE client in serviceNodes)
            {
                // The protocol is the last word of the block header. Quotes are stripped below so
                // the name can match the bare entries of subProtos.
                string proto = client.listValue.Last();
                List<FGTNODE> childNodes = client.ChildBranch.listChild;
                if (childNodes.Count > 0)
                {
                    // The final child of each service block is discarded; only the remaining
                    // children are carried over.
                    childNodes.RemoveAt(childNodes.Count - 1);
                }
                proto = OutputLORNELIO.RemoveQuotationMarks(proto);
                // Each protocol may appear only once, because Dictionary.Add throws
                // ArgumentException on a repeated key.
                serviceChildDict.Add(proto, childNodes);
                OutputLORNELIO.RemoveTreeNode(client);
            }

            //insert sub1-tree to config firewall profile-protocol-options -> x(HTTP/FTP...) -> editEntry, append original children node
            nodePath = new List<string>() { "config", "firewall", "profile-protocol-options" };
            FGTNODE cfgFPPONode = OutputLORNELIO.FindTreeNode(CurrVdomRoot, cmd, nodePath);
            if (cfgFPPONode.nNodeType == LORNELIOConstants.Neither)
            {
                return;
            }
            // Only these protocol names get a config sub-block in profile-protocol-options.
            List<string> subProtos = new List<string>() { "http", "ftp", "imap", "mapi", "pop3", "smtp", "nntp" };

            foreach (FGTNODE eNode in cfgFPPONode.ChildBranch.listChild)
            {
                if(eNode.nNodeType == LORNELIOConstants.Root)
                {
                    foreach(var pair in serviceChildDict)
                    {
                        if (subProtos.Contains(pair.Key))
                        {
                            nodePath = new List<string>() { "config", pair.Key };
                            // Finds the config block for this protocol inside the edit, or creates
                            // it at the edit's LastLeafIndex.
                            FGTNODE subFPPONode = OutputLORNELIO.FindOrCreateConfigNode(eNode.ChildBranch, cmd, nodePath, eNode.LastLeafIndex);
                            // Insert positions start at the sub-block's LastLeafIndex and rise by
                            // one per node, so moved settings keep their original order. Example:
                            // with LastLeafIndex 2 and three nodes, they go to 2, 3 and 4.
                            int insertIndex = subFPPONode.LastLeafIndex;
                            foreach (FGTNODE serviceNode in pair.Value)
                            {
                                OutputLORNELIO.InsertTreeNode(subFPPONode, serviceNode, insertIndex++);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Strips the nine set lines listed below from every entry of every config application list
        /// edit. These are block-audio, block-encrypt, block-file, block-im, block-long-chat,
        /// block-photo, im-no-content-summary, imoversizechat and log.
        /// </summary>
        public void ConvertConfig_Application_List()
        {
            string cmd = "config";
            string cmd2 = "set";
            //retrieve from->config application list
            List<string> nodePath = new List<string>() { "config", "application", "list" };
            FGTNODE cfgAppListNode = OutputLORNELIO.FindTreeNode(CurrVdomRoot, cmd, nodePath);
            if (cfgAppListNode.nNodeType == LORNELIOConstants.Neither)
            {
                return;
            }

            //retrieve from->set entries node from ->config application list
            nodePath = new List<string>() { "config", "entries" };
            List<string> block_audio = new List<string>() { "set", "block-audio" };
            List<string> block_encrypt = new List<string>() { "set", "block-encrypt" };
            List<string> block_file = new List<string>() { "set", "block-file" };
            List<string> block_im = new List<string>() { "set", "block-im" };
            List<string> block_long_chat = new List<string>() { "set", "block-long-chat" };
            List<string> block_photo = new List<string>() { "set", "block-photo" };
            List<string> im_no_content_summary = new List<string>() { "set", "im-no-content-summary" };
            List<string> imoversizechat = new List<string>() { "set", "imoversizechat" };
            List<string> log = new List<string>() { "set", "log" };

            foreach (FGTNODE eNode in cfgAppListNode.ChildBranch.listChild)
            {
                if (eNode.nNodeType == LORNELIOConstants.Root)
                {
                    // Entries sit one level down, under config entries inside each list edit.
                    FGTNODE cfgEntriesNode = OutputLORNELIO.FindTreeNode(eNode.ChildBranch, cmd, nodePath);
                    if (cfgEntriesNode.nNodeType == LORNELIOConstants.Neither)
                    {
                        return;
                    }

                    //remove set node for each eNode
                    foreach (FGTNODE eNodeEntries in cfgEntriesNode.ChildBranch.listChild)
                    {
                        // Only Root entries are edited; other children of config entries are left
                        // as they are.
                        if (eNodeEntries.nNodeType == LORNELIOConstants.Root)
                        {
                            OutputLORNELIO.LooseFindAndRemoveNode(eNodeEntries.ChildBranch, cmd2, block_audio);
                            OutputLORNELIO.LooseFindAndRemoveNode(eNodeEntries.ChildBranch, cmd2, block_encrypt);
                            OutputLORNELIO.LooseFindAndRemoveNode(eNodeEntries.ChildBranch, cmd2, block_file);
                            OutputLORNELIO.LooseFindAndRemoveNode(eNodeEntries.ChildBranch, cmd2, block_im);
                            OutputLORNELIO.LooseFindAndRemoveNode(eNodeEntries.ChildBranch, cmd2, block_long_chat);
                            OutputLORNELIO.LooseFindAndRemoveNode(eNodeEntries.ChildBranch, cmd2, block_photo);
                            OutputLORNELIO.LooseFindAndRemoveNode(eNodeEntries.ChildBranch, cmd2, im_no_content_summary);
                            OutputLORNELIO.LooseFindAndRemoveNode(eNodeEntries.ChildBranch, cmd2, imoversizechat);
                            OutputLORNELIO.LooseFindAndRemoveNode(eNodeEntries.ChildBranch, cmd2, log);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Renames the config client-reputation profile block to config log threat-weight.
        /// ConvertConfig_Log_ThreatWeight runs later in the same pass and converts this block's
        /// contents.
        /// </summary>
        public void ConvertConfig_Client_Reputation_Profile()
        {
            string cmd = "config";
            List<string> nodePath = new List<string>() { "config", "client-reputation", "profile" };

            FGTNODE configNode = OutputLORNELIO.FindTreeNode(CurrVdomRoot, cmd, nodePath);
            if (configNode.nNodeType == LORNELIOConstants.Neither)
            {
                return;
            }
            nodePath = new List<string>() { "config", "log", "threat-weight" };

            OutputLORNELIO.RenameCommand(configNode, nodePath);
        }

        /// <summary>
        /// Converts each config dlp sensor edit. It drops set extended-utm-log, strips IM protocol
        /// names from full-archive-proto and summary-proto, and renumbers the edits under config
        /// filter, whose own proto lines are stripped the same way.
        /// </summary>
        public void ConvertConfig_Dlp_Sensor()
        {
            string cmd = "config";
            string cmd2 = "set";
            List<string> nodePath = new List<string>() { "config", "dlp", "sensor" };

            FGTNODE configNode = OutputLORNELIO.FindTreeNode(CurrVdomRoot, cmd, nodePath);
            if (configNode.nNodeType == LORNELIOConstants.Neither)
            {
                return;
            }
            nodePath = new List<string>() { "config", "filter" };
            List<string> extend_utm_log = new List<string>() { "set", "extended-utm-log" };
            // Protocol names passed to FindAndRemoveOptions for the archive, summary and
            // per-filter proto lines.
            List<string> proto_lists = new List<string>() { "aim", "icq", "msn", "yahoo" };
            List<string> full_archive_proto = new List<string>() { "set", "full-archive-proto" };
            List<string> summary_proto = new List<string>() { "set", "summary-proto" };
            List<string> proto = new List<string>() { "set", "proto" };

            foreach (FGTNODE editNode in configNode.ChildBranch.listChild)
            {
                if(editNode.nNodeType == LORNELIOConstants.Root)
                {
                    OutputLORNELIO.FindAndRemoveNode(editNode.ChildBranch, cmd2, extend_utm_log);
                    OutputLORNELIO.FindAndRemoveOptions(editNode.ChildBranch, cmd2, full_archive_proto, proto_lists);
                    OutputLORNELIO.FindAndRemoveOptions(editNode.ChildBranch, cmd2, summary_proto, proto_lists);

                    FGTNODE inDetailNode = OutputLORNELIO.FindTreeNode(editNode.ChildBranch, cmd, nodePath);
                    if (inDetailNode.nNodeType > LORNELIOConstants.Neither)
                    {
                        // Filter edits are renamed with numbers from 0 in listing order, and each
                        // old name is kept as a set name line at position 0. Example: edits a and
                        // b become edit 0 with set name a, and edit 1 with set name b.
                        int index = 0;
                        foreach (FGTNODE idNode in inDetailNode.ChildBranch.listChild)
                        {
                            if (idNode.nNodeType == LORNELIOConstants.Root)
                            {
                                // Read before RenameEditName replaces it, so the original name
                                // survives in the new set name line.
                                string name = idNode.listValue.Last();
                                OutputLORNELIO.RenameEditName(idNode, index.ToString());
                                index++;
                                List<string> cmdSet = new List<string>() { "set", "name", name };
                                OutputLORNELIO.CreateLeafNode(idNode, cmd2, cmdSet, 0);

                                OutputLORNELIO.FindAndRemoveOptions(idNode.ChildBranch, cmd2, proto, proto_lists);
                            }   
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Renames config firewall deep-inspection-options to config firewall ssl-ssh-profile,
        /// renames every edit in it to deep-inspection, and drops set ssl-invalid-server-cert-log
        /// from each edit. ConvertConfig_Firewall_Policy and ConvertConfig_Firewall_ProfileGroup
        /// then point their set ssl-ssh-profile lines at that name.
        /// </summary>
        public void ConvertConfig_Firewall_DeepInspectionOptions()
        {
            string cmd = "config";
            //retrieve from->config firewall deep-inspection
            List<string> nodePath = new List<string>() { "config", "firewall", "deep-inspection-options" };

            FGTNODE configNode = OutputLORNELIO.FindTreeNode(CurrVdomRoot, cmd, nodePath);
            if (configNode.nNodeType == LORNELIOConstants.Neither)
            {
                return;
            }
            nodePath = new List<string>() { "config", "firewall", "ssl-ssh-profile" };
            // The rename acts on the found node, so the loop below still iterates the same child
            // branch under its new header.
            OutputLORNELIO.RenameCommand(configNode, nodePath);

            cmd = "set";
            //remove set ssl-invalid-server-cert-log from each edit entry
            List<string> setNodePath = new List<string>() { "set", "ssl-invalid-server-cert-log" };
            foreach (FGTNODE editNode in configNode.ChildBranch.listChild)
            {
                if(editNode.nNodeType == LORNELIOConstants.Root)
                {
                    // The fixed name matches the quoted deep-inspection value that the policy and
                    // profile-group steps write.
                    OutputLORNELIO.RenameEditName(editNode, "deep-inspection");
                    OutputLORNELIO.LooseFindAndRemoveNode(editNode.ChildBranch, cmd, setNodePath);
                }
            }
        }

        /// <summary>
        /// Applies the same policy conversion to config firewall policy and config firewall
        /// policy6; either may be absent.
        /// </summary>
        public void ConvertConfig_Firewall_Policy()
        {
            string cmd = "config";
            List<string> nodePath = new List<string>() { "config", "firewall", "policy" };

            FGTNODE configNode = OutputLORNELIO.FindTreeNode(CurrVdomRoot, cmd, nodePath);
            if (configNode.nNodeType != LORNELIOConstants.Neither)
            {
                ConvertConfig_Firewall_Policy_Content(configNode);
            }

            nodePath = new List<string>() { "config", "firewall", "policy6" };

            configNode = OutputLORNELIO.FindTreeNode(CurrVdomRoot, cmd, nodePath);
            if (configNode.nNodeType != LORNELIOConstants.Neither)
            {
                ConvertConfig_Firewall_Policy_Content(configNode);
            }
        }

        /// <summary>
        /// Converts the edits of one policy table in two passes. The first pass drops settings that
        /// no longer exist, renames deep-inspection-options to ssl-ssh-profile, rewrites service
        /// values and records each edit that holds a config identity-based-policy block. The second
        /// pass replaces each recorded edit with one clone per nested entry.
        /// </summary>
        public void ConvertConfig_Firewall_Policy_Content(FGTNODE Node_Config)
        {
            string cmd = "set";
            string rm_cmd = "config";

            //remove active-auth-method in entry
            List<string> set_rm_path0 = new List<string>() { "set", "active-auth-method" };
            //remove identity-based in entry
            List<string> set_rm_path1 = new List<string>() { "set", "identity-based" };
            //remove identity-from in entry
            List<string> set_rm_path2 = new List<string>() { "set", "identity-from" };

            List<string> rm_path_0 = new List<string>() { "set", "fall-through-unauthenticated" };
            List<string> rm_path_2 = new List<string>() { "set", "log-unmatched-traffic" };
            List<string> rm_path_3 = new List<string>() { "set", "device-detection-portal" };
            List<string> rm_path_4 = new List<string>() { "set", "email-collection-portal" };
            List<string> rm_path_5 = new List<string>() { "set", "forticlient-compliance-enforcement-portal" };
            List<string> rm_path_6 = new List<string>() { "set", "forticlient-compliance-devices" };
            List<string> rm_path_7 = new List<string>() { "set", "deep-inspection-options" };
            List<string> rm_path_8 = new List<string>() { "config", "identity-based-policy" };
            List<string> rm_path_9 = new List<string>() { "set", "sslvpn-auth" };
            List<string> rm_path_10 = new List<string>() { "set", "sslvpn-ccert" };
            List<string> rm_path_11 = new List<string>() { "set", "sslvpn-cipher" };
            List<string> rm_path_12 = new List<string>() { "set", "sso-auth-method" };

            List<string> rm_path_13 = new List<string>() { "set", "service" };

            // Edits to split are collected here and handled after the first loop. Inserting clones
            // into listChild inside that foreach would make the enumerator throw
            // InvalidOperationException.
            List<FGTNODE> nestCfgPolicys = new List<FGTNODE>();

            foreach (FGTNODE editNode in Node_Config.ChildBranch.listChild)
            {
                if(editNode.nNodeType == LORNELIOConstants.Root)
                {
                    // An edit is split only if its child branch holds a config
                    // identity-based-policy block.
                    if(OutputLORNELIO.FindTreeNode(editNode.ChildBranch, rm_cmd, rm_path_8).nNodeType > LORNELIOConstants.Neither)
                    {
                        nestCfgPolicys.Add(editNode);
                    }
                    OutputLORNELIO.LooseFindAndRemoveNode(editNode.ChildBranch, cmd, set_rm_path0);
                    OutputLORNELIO.LooseFindAndRemoveNode(editNode.ChildBranch, cmd, set_rm_path1);
                    OutputLORNELIO.LooseFindAndRemoveNode(editNode.ChildBranch, cmd, set_rm_path2);
                    OutputLORNELIO.LooseFindAndRemoveNode(editNode.ChildBranch, cmd, rm_path_0);
                    OutputLORNELIO.LooseFindAndRemoveNode(editNode.ChildBranch, cmd, rm_path_2);
                    OutputLORNELIO.LooseFindAndRemoveNode(editNode.ChildBranch, cmd, rm_path_3);
                    OutputLORNELIO.LooseFindAndRemoveNode(editNode.ChildBranch, cmd, rm_path_4);
                    OutputLORNELIO.LooseFindAndRemoveNode(editNode.ChildBranch, cmd, rm_path_5);
                    OutputLORNELIO.LooseFindAndRemoveNode(editNode.ChildBranch, cmd, rm_path_6);

                    // Renamed first so that the next call finds the line under its new name.
                    OutputLORNELIO.FindAndRenameField(editNode.ChildBranch, cmd, rm_path_7, "ssl-ssh-profile");

                    List<string> old_cmd_path = new List<string>() { "set", "ssl-ssh-profile" };
                    List<string> new_cmd_path = new List<string>() { "set", "ssl-ssh-profile", "\"deep-inspection\"" };
                    // Rewrites set ssl-ssh-profile to set ssl-ssh-profile with the quoted
                    // deep-inspection name given to every edit by
                    // ConvertConfig_Firewall_DeepInspectionOptions.
                    OutputLORNELIO.FindAndRenameCommand(editNode.ChildBranch, cmd, old_cmd_path, new_cmd_path);

                    OutputLORNELIO.LooseFindAndRemoveNode(editNode.ChildBranch, cmd, rm_path_9);
                    OutputLORNELIO.LooseFindAndRemoveNode(editNode.ChildBranch, cmd, rm_path_10);
                    OutputLORNELIO.LooseFindAndRemoveNode(editNode.ChildBranch, cmd, rm_path_11);
                    OutputLORNELIO.LooseFindAndRemoveNode(editNode.ChildBranch, cmd, rm_path_12);

                    // Service values are handled in two ways. A quoted ANY goes through
                    // RenameOption with a quoted ALL. Otherwise ICMP_ANY is removed and ALL_ICMP
                    // is appended at the end: set service HTTP ICMP_ANY DNS becomes set service
                    // HTTP DNS ALL_ICMP, all quoted. List.Remove drops only the first occurrence.
                    FGTNODE serviceNode = OutputLORNELIO.LooseFindTreeNode(editNode.ChildBranch, "set", rm_path_13);
                    if(serviceNode.nNodeType > LORNELIOConstants.Neither)
                    {
                        if (serviceNode.listValue.Contains("\"ANY\""))
                        {
                            OutputLORNELIO.RenameOption(serviceNode, "\"ALL\"");
                        }
                        else if(serviceNode.listValue.Contains("\"ICMP_ANY\""))
                        {
                            serviceNode.listValue.Remove("\"ICMP_ANY\"");
                            serviceNode.listValue.Add("\"ALL_ICMP\"");
                        }
                    }
                }
            }
            //break down policys with nested config
            List<string> path_1 = new List<string>() { "set", "dstaddr" };
            // Set lines copied from each nested entry into its clone, in this order: dstaddr,
            // devices, endpoint-compliance, groups, users, service, schedule, logtraffic,
            // logtraffic-app, utm-status, av-profile, webfilter-profile, profile-protocol-options.
            // Lines missing from an entry are skipped without leaving a gap.
            List<string> path_2 = new List<string>() { "set", "devices" };
            List<string> path_3 = new List<string>() { "set", "endpoint-compliance" };
            List<string> path_4 = new List<string>() { "set", "groups" };
            List<string> path_5 = new List<string>() { "set", "users" };
            List<string> path_13 = new List<string>() { "set", "schedule" };
            List<string> squence_path_6 = new List<string>() { "set", "logtraffic" };
            List<string> squence_path_7 = new List<string>() { "set", "logtraffic-app" };
            List<string> squence_path_8 = new List<string>() { "set", "utm-status" };
            List<string> squence_path_9 = new List<string>() { "set", "av-profile" };
            List<string> squence_path_10 = new List<string>() { "set", "webfilter-profile" };
            List<string> squence_path_11 = new List<string>() { "set", "profile-protocol-options" };

            foreach (FGTNODE nestCfgPolicy in nestCfgPolicys)
            {
                // The parent's position is read for each recorded edit, because splitting an
                // earlier edit shifts the list.
                int rootNodeIndex = Node_Config.ChildBranch.listChild.IndexOf(nestCfgPolicy);
                FGTNODE cfgIDPolicyNode = OutputLORNELIO.FindTreeNode(nestCfgPolicy.ChildBranch, rm_cmd, rm_path_8);
                // The nested block's own position marks where the copied lines go in each clone.
                int cfgIDPolicyNodeIndex = nestCfgPolicy.ChildBranch.listChild.IndexOf(cfgIDPolicyNode);
                // Removed before any clone is made, so no clone carries the nested block.
                OutputLORNELIO.RemoveTreeNode(cfgIDPolicyNode);
                // Only edit entries of the nested block become policies; its other children are
                // ignored.
                List<FGTNODE> ranged_policys = cfgIDPolicyNode.ChildBranch.listChild.FindAll(x => x.nNodeType == LORNELIOConstants.Root);
                for(int i = 0; i < ranged_policys.Count; i++)
                {
                    // Each clone starts inserting at the nested block's old position, and offset
                    // rises only for lines actually found.
                    int offset = cfgIDPolicyNodeIndex;
                    FGTNODE childNode = ranged_policys[i];
                    // The clone copies the parent edit after the first pass converted it, so every
                    // split policy shares the parent's remaining settings.
                    FGTNODE cloneNode = nestCfgPolicy.Clone(nestCfgPolicy.ParentBranch);
                    FGTNODE outNode = OutputLORNELIO.LooseFindTreeNode(childNode.ChildBranch, cmd, path_1);
                    if (outNode.nNodeType > LORNELIOConstants.Neither)
                    {
                        OutputLORNELIO.InsertTreeNode(cloneNode, outNode, offset++);
                    }
                    
                    outNode = OutputLORNELIO.LooseFindTreeNode(childNode.ChildBranch, cmd, path_2);
                    if (outNode.nNodeType > LORNELIOConstants.Neither)
                    {
                        OutputLORNELIO.InsertTreeNode(cloneNode, outNode, offset++);
                    }
                    
                    outNode = OutputLORNELIO.LooseFindTreeNode(childNode.ChildBranch, cmd, path_3);
                    if (outNode.nNodeType > LORNELIOConstants.Neither)
                    {
                        OutputLORNELIO.InsertTreeNode(cloneNode, outNode, offset++);
                    }
                    
                    outNode = OutputLORNELIO.LooseFindTreeNode(childNode.ChildBranch, cmd, path_4);
                    if (outNode.nNodeType > LORNELIOConstants.Neither)
                    {
                        OutputLORNELIO.InsertTreeNode(cloneNode, outNode, offset++);
                    }
                    
                    outNode = OutputLORNELIO.LooseFindTreeNode(childNode.ChildBranch, cmd, path_5);
                    if (outNode.nNodeType > LORNELIOConstants.Neither)
                    {
                        OutputLORNELIO.InsertTreeNode(cloneNode, outNode, offset++);
                    }

                    outNode = OutputLORNELIO.LooseFindTreeNode(childNode.ChildBranch, cmd, rm_path_13);
                    if (outNode.nNodeType > LORNELIOConstants.Neither)
                    {
                        OutputLORNELIO.InsertTreeNode(cloneNode, outNode, offset++);
                    }

                    outNode = OutputLORNELIO.LooseFindTreeNode(childNode.ChildBranch, cmd, path_13);
                    if (outNode.nNodeType > LORNELIOConstants.Neither)
                    {
                        OutputLORNELIO.InsertTreeNode(cloneNode, outNode, offset++);
                    }

                    outNode = OutputLORNELIO.LooseFindTreeNode(childNode.ChildBranch, cmd, squence_path_6);
                    if (outNode.nNodeType > LORNELIOConstants.Neither)
                    {
                        OutputLORNELIO.InsertTreeNode(cloneNode, outNode, offset++);
                    }

                    outNode = OutputLORNELIO.LooseFindTreeNode(childNode.ChildBranch, cmd, squence_path_7);
                    if (outNode.nNodeType > LORNELIOConstants.Neither)
                    {
                        OutputLORNELIO.InsertTreeNode(cloneNode, outNode, offset++);
                    }

                    outNode = OutputLORNELIO.LooseFindTreeNode(childNode.ChildBranch, cmd, squence_path_8);
                    if (outNode.nNodeType > LORNELIOConstants.Neither)
                    {
                        OutputLORNELIO.InsertTreeNode(cloneNode, outNode, offset++);
                    }

                    outNode = OutputLORNELIO.LooseFindTreeNode(childNode.ChildBranch, cmd, squence_path_9);
                    if (outNode.nNodeType > LORNELIOConstants.Neither)
                    {
                        OutputLORNELIO.InsertTreeNode(cloneNode, outNode, offset++);
                    }

                    outNode = OutputLORNELIO.LooseFindTreeNode(childNode.ChildBranch, cmd, squence_path_10);
                    if (outNode.nNodeType > LORNELIOConstants.Neither)
                    {
                        OutputLORNELIO.InsertTreeNode(cloneNode, outNode, offset++);
                    }

                    outNode = OutputLORNELIO.LooseFindTreeNode(childNode.ChildBranch, cmd, squence_path_11);
                    if (outNode.nNodeType > LORNELIOConstants.Neither)
                    {
                        OutputLORNELIO.InsertTreeNode(cloneNode, outNode, offset++);
                    }

                    // Policy IDs are the last word of the edit header. The first clone keeps the
                    // parent's number, and clone i from 1 up gets 100000 + i + 10 × parent.
                    // Example: parent edit 7 with three nested entries gives 7, 100071 and 100072.
                    int IDoffset = 100000 + i;
                    int property_index = nestCfgPolicy.listValue.Count - 1;
                    int p_IDoffset;
                    if(Int32.TryParse(nestCfgPolicy.listValue[property_index], out p_IDoffset))
                    {
                        IDoffset += p_IDoffset*10;
                    }
                    if(i == 0)
                    {
                        IDoffset = p_IDoffset;
                    }
                    cloneNode.listValue[property_index] = IDoffset.ToString();
                    // Clones go in at the parent's index plus i, so they appear in nested-entry
                    // order ahead of the parent. The parent is removed once all its clones are
                    // placed.
                    Node_Config.ChildBranch.listChild.Insert(rootNodeIndex + i, cloneNode);
                }
                OutputLORNELIO.RemoveTreeNode(nestCfgPolicy);
            }
        }

        /// <summary>
        /// In every non-Field child of config firewall profile-group, renames set
        /// deep-inspection-options to ssl-ssh-profile and points it at the quoted deep-inspection
        /// name, matching the policy conversion.
        /// </summary>
        public void ConvertConfig_Firewall_ProfileGroup()
        {
            string cmd = "config";
            List<string> nodePath = new List<string>() { "config", "firewall", "profile-group" };

            FGTNODE profile_groupNode = OutputLORNELIO.FindTreeNode(CurrVdomRoot, cmd, nodePath);
            if (profile_groupNode.nNodeType == LORNELIOConstants.Neither)
            {
                return;
            }
            cmd = "set";
            List<string> path = new List<string>() { "set", "deep-inspection-options" };

            foreach (FGTNODE eNode in profile_groupNode.ChildBranch.listChild)
            {
                if(eNode.nNodeType != LORNELIOConstants.Field)
                {
                    OutputLORNELIO.FindAndRenameField(eNode.ChildBranch, cmd, path, "ssl-ssh-profile");
                    List<string> old_cmd_path = new List<string>() { "set", "ssl-ssh-profile" };
                    List<string> new_cmd_path = new List<string>() { "set", "ssl-ssh-profile", "\"deep-inspection\"" };
                    OutputLORNELIO.FindAndRenameCommand(eNode.ChildBranch, "set", old_cmd_path, new_cmd_path);
                }
            }
        }

        /// <summary>
        /// In config firewall profile-protocol-options, drops config im blocks, strips the
        /// no-content-summary option from set options lines and renames the uncompressed-size
        /// fields. Runs after ConvertConfig_AntiVirus_Service, so settings moved there are already
        /// in the section when these matches run.
        /// </summary>
        public void ConvertConfig_Firewall_ProfileProtocolOptions()
        {
            string cmd = "config";
            List<string> nodePath = new List<string>() { "config", "firewall", "profile-protocol-options" };

            FGTNODE cfgProfileProtocolOptionsNode = OutputLORNELIO.FindTreeNode(CurrVdomRoot, cmd, nodePath);
            if (cfgProfileProtocolOptionsNode.nNodeType == LORNELIOConstants.Neither)
            {
                return;
            }
            nodePath = new List<string>() { "config", "im" };
            OutputLORNELIO.FindAndRemoveNode(cfgProfileProtocolOptionsNode.ChildBranch, cmd, nodePath);

            cmd = "set";
            nodePath = new List<string>() { "set", "options" };
            //Multiple set->options node for each protocol
            List<FGTNODE> optionsNodes = OutputLORNELIO.LooseMatchTreeNode(cfgProfileProtocolOptionsNode.ChildBranch, cmd, nodePath);
            List<string> rmOptions = new List<string>() { "no-content-summary" };
            foreach (FGTNODE option in optionsNodes)
            {
                OutputLORNELIO.RemoveOptions(option, rmOptions);
            }

            // uncompnestlimit becomes uncompressed-nest-limit, and below, uncompsizelimit becomes
            // uncompressed-oversize-limit, on every match.
            nodePath = new List<string>() { "set", "uncompnestlimit" };
            List<FGTNODE> uncompnestlimit = OutputLORNELIO.LooseMatchTreeNode(cfgProfileProtocolOptionsNode.ChildBranch, cmd, nodePath);
            foreach (FGTNODE idNode in uncompnestlimit)
            {
                OutputLORNELIO.RenameField(idNode, "uncompressed-nest-limit");
            }

            nodePath = new List<string>() { "set", "uncompsizelimit" };
            List<FGTNODE> uncompsizelimit = OutputLORNELIO.LooseMatchTreeNode(cfgProfileProtocolOptionsNode.ChildBranch, cmd, nodePath);
            foreach (FGTNODE idNode in uncompsizelimit)
            {
                OutputLORNELIO.RenameField(idNode, "uncompressed-oversize-limit");
            }
        }

        /// <summary>
        /// Renames both config firewall sniff-interface-policy and its policy6 form to config
        /// firewall sniffer, so both end up under one header.
        /// </summary>
        public void ConvertConfig_Firewall_SniffInterfacePolicy()
        {
            //retrieve node from->config firewall sniff-interface-policy
            List<string> new_path = new List<string>() { "config", "firewall", "sniffer" };
            string command = "config";
            //Multiple sniff-interface-policy nodes 
            List<string> old_path = new List<string>() { "config", "firewall", "sniff-interface-policy" };
            OutputLORNELIO.FindAndRenameCommand(CurrVdomRoot, command, old_path, new_path);

            old_path = new List<string>() { "config", "firewall", "sniff-interface-policy6" };
            OutputLORNELIO.FindAndRenameCommand(CurrVdomRoot, command, old_path, new_path);
        }

        /// <summary>
        /// Deletes every config imp2p block in the branch; the Count check only skips the loop when
        /// there are none.
        /// </summary>
        public void ConvertConfig_Imp2p()
        {
            string cmd = "config";

            List<string> nodePath = new List<string>() { "config", "imp2p" };
            List<FGTNODE> Imp2pNodes = OutputLORNELIO.LooseMatchTreeNode(CurrVdomRoot, cmd, nodePath);
            if (Imp2pNodes.Count == 0)
            {
                return;
            }

            foreach (FGTNODE node in Imp2pNodes)
            {
                OutputLORNELIO.RemoveTreeNode(node);
            }
        }

        /// <summary>
        /// Removes set log from each Root edit of config ips sensor.
        /// </summary>
        public void ConvertConfig_Ips_Sensor()
        {
            string cmd = "config";
            List<string> nodePath = new List<string>() { "config", "ips", "sensor" };

            FGTNODE configNode = OutputLORNELIO.FindTreeNode(CurrVdomRoot, cmd, nodePath);
            if (configNode.nNodeType == LORNELIOConstants.Neither)
            {
                return;
            }
            cmd = "set";
            nodePath = new List<string>() { "set", "log" };

            foreach (FGTNODE editNode in configNode.ChildBranch.listChild)
            {
                if (editNode.nNodeType == LORNELIOConstants.Root)
                {
                    OutputLORNELIO.LooseFindAndRemoveNode(editNode.ChildBranch, cmd, nodePath);
                }
            }
        }

        /// <summary>
        /// Moves set report out of config log disk setting into a config report setting block and
        /// renames it status. Example: set report enable becomes set status enable in that block.
        /// Without a set report line, nothing changes and no block is created.
        /// </summary>
        public void ConvertConfig_Log_Disk_Setting()
        {
            string cmd = "config";
            List<string> nodePath = new List<string>() { "config", "log", "disk", "setting" };

            FGTNODE configNode = OutputLORNELIO.FindTreeNode(CurrVdomRoot, cmd, nodePath);
            if (configNode.nNodeType == LORNELIOConstants.Neither)
            {
                return;
            }
            cmd = "set";
            nodePath = new List<string>() { "set", "report" };
            FGTNODE setReportNode = OutputLORNELIO.LooseFindTreeNode(configNode.ChildBranch, cmd, nodePath);
            if (setReportNode.nNodeType == LORNELIOConstants.Neither)
            {
                return;
            }

            cmd = "config";
            nodePath = new List<string>() { "config", "report", "setting" };
            // The block is found or created in the disk setting's parent branch at LocationIndex +
            // 1, right after the disk setting block.
            FGTNODE cfgReportNode = OutputLORNELIO.FindOrCreateConfigNode(configNode.ParentBranch, cmd, nodePath, configNode.LocationIndex + 1);

            OutputLORNELIO.RenameField(setReportNode, "status");
            // The renamed line goes to position 0 of the report setting block.
            OutputLORNELIO.MoveTreeNode(cfgReportNode, setReportNode, 0);
        }

        /// <summary>
        /// Drops set admin, set dns and set utm from config log eventfilter.
        /// </summary>
        public void ConvertConfig_Log_EventFilter()
        {
            string cmd = "config";
            List<string> nodePath = new List<string>() { "config", "log", "eventfilter" };

            FGTNODE configNode = OutputLORNELIO.FindTreeNode(CurrVdomRoot, cmd, nodePath);
            if (configNode.nNodeType == LORNELIOConstants.Neither)
            {
                return;
            }
            cmd = "set";
            nodePath = new List<string>() { "set", "admin" };
            OutputLORNELIO.LooseFindAndRemoveNode(configNode.ChildBranch, cmd, nodePath);
            nodePath = new List<string>() { "set", "dns" };
            OutputLORNELIO.LooseFindAndRemoveNode(configNode.ChildBranch, cmd, nodePath);
            nodePath = new List<string>() { "set", "utm" };
            OutputLORNELIO.LooseFindAndRemoveNode(configNode.ChildBranch, cmd, nodePath);
        }

        /// <summary>
        /// Drops the email-log-smtp line and the three web-filter-activex, -applet and -cookie
        /// lines from config log memory filter.
        /// </summary>
        public void ConvertConfig_Log_MemoryFilter()
        {
            string cmd = "config";
            List<string> nodePath = new List<string>() { "config", "log", "memory", "filter" };

            FGTNODE configNode = OutputLORNELIO.FindTreeNode(CurrVdomRoot, cmd, nodePath);
            if (configNode.nNodeType == LORNELIOConstants.Neither)
            {
                return;
            }
            cmd = "set";
            nodePath = new List<string>() { "set", "email-log-smtp" };
            OutputLORNELIO.LooseFindAndRemoveNode(configNode.ChildBranch, cmd, nodePath);

            cmd = "set";
            nodePath = new List<string>() { "set", "web-filter-activex" };
            OutputLORNELIO.LooseFindAndRemoveNode(configNode.ChildBranch, cmd, nodePath);

            cmd = "set";
            nodePath = new List<string>() { "set", "web-filter-applet" };
            OutputLORNELIO.LooseFindAndRemoveNode(configNode.ChildBranch, cmd, nodePath);

            cmd = "set";
            nodePath = new List<string>() { "set", "web-filter-cookie" };
            OutputLORNELIO.LooseFindAndRemoveNode(configNode.ChildBranch, cmd, nodePath);
        }

        /// <summary>
        /// Makes two changes in config log setting. set uuid is renamed log-uuid and moved to
        /// config system global, where ConvertConfig_System_Global later sees it. set local-in-deny
        /// becomes two lines with the same value, local-in-deny-unicast and
        /// local-in-deny-broadcast.
        /// </summary>
        public void ConvertConfig_Log_Setting()
        {
            string cmd = "config";
            List<string> nodePath = new List<string>() { "config", "log", "setting" };

            FGTNODE configNode = OutputLORNELIO.FindTreeNode(CurrVdomRoot, cmd, nodePath);
            if (configNode.nNodeType == LORNELIOConstants.Neither)
            {
                return;
            }
            cmd = "set";
            nodePath = new List<string>() { "set", "uuid" };
            FGTNODE setUUIDNode = OutputLORNELIO.LooseFindTreeNode(configNode.ChildBranch, cmd, nodePath);

            FGTOBJECT parentBranch;
            // Both conversions act only on a Field node; any other result, including Neither,
            // leaves the line alone.
            if (setUUIDNode.nNodeType == LORNELIOConstants.Field)
            {
                OutputLORNELIO.RenameField(setUUIDNode, "log-uuid");
                
                parentBranch = configNode.ParentBranch;
                cmd = "config";
                nodePath = new List<string>() { "config", "system", "global" };

                // The global block is found or created in the parent branch at index Count - 1 of
                // its children, and the uuid line goes to its position 0.
                FGTNODE cfgSysGlobalNode = OutputLORNELIO.FindOrCreateConfigNode(parentBranch, cmd, nodePath, parentBranch.listChild.Count - 1);
                OutputLORNELIO.MoveTreeNode(cfgSysGlobalNode, setUUIDNode, 0);
            }

            cmd = "set";
            nodePath = new List<string>() { "set", "local-in-deny" };
            FGTNODE localInDenyNode = OutputLORNELIO.LooseFindTreeNode(configNode.ChildBranch, cmd, nodePath);
            FGTNODE cloneNode;
            int rootNodeIndex;
            if (localInDenyNode.nNodeType == LORNELIOConstants.Field)
            {
                OutputLORNELIO.RenameField(localInDenyNode, "local-in-deny-unicast");
                // The clone is made after the rename and then renamed itself, so the original
                // keeps unicast and the copy holds broadcast.
                cloneNode = localInDenyNode.Clone(localInDenyNode.ParentBranch);
                // Indentation is copied so the new line lines up with its sibling.
                cloneNode.nLeadingSpace = localInDenyNode.nLeadingSpace;
                OutputLORNELIO.RenameField(cloneNode, "local-in-deny-broadcast");
                // The clone is inserted at the index the unicast line holds in the config node's
                // child list.
                rootNodeIndex = configNode.ChildBranch.listChild.IndexOf(localInDenyNode);
                OutputLORNELIO.InsertTreeNode(configNode, cloneNode, rootNodeIndex);
            }
        }

        /// <summary>
        /// Renames set group to set category inside config web of config log threat-weight. This
        /// includes a block renamed to that header earlier in the pass by
        /// ConvertConfig_Client_Reputation_Profile.
        /// </summary>
        public void ConvertConfig_Log_ThreatWeight()
        {
            string cmd = "config";
            List<string> nodePath = new List<string>() { "config", "log", "threat-weight" };

            FGTNODE configNode = OutputLORNELIO.FindTreeNode(CurrVdomRoot, cmd, nodePath);
            if (configNode.nNodeType == LORNELIOConstants.Neither)
            {
                return;
            }
            nodePath = new List<string>() { "config", "web" };
            FGTNODE cfgWebNode = OutputLORNELIO.FindTreeNode(configNode.ChildBranch, cmd, nodePath);
            if (cfgWebNode.nNodeType == LORNELIOConstants.Neither)
            {
                return;
            }

            cmd = "set";
            nodePath = new List<string>() { "set", "group" };
            List<FGTNODE> groupNodes = OutputLORNELIO.LooseMatchTreeNode(cfgWebNode.ChildBranch, cmd, nodePath);
            foreach (FGTNODE node in groupNodes)
            {
                OutputLORNELIO.RenameField(node, "category");
            }
        }

        /// <summary>
        /// Renames config router gwdetect to config system link-monitor by passing the new command
        /// path to RenameCommand.
        /// </summary>
        public void ConvertConfig_Router_Gwdetect()
        {
            string cmd = "config";
            List<string> nodePath = new List<string>() { "config", "router", "gwdetect" };

            FGTNODE configNode = OutputLORNELIO.FindTreeNode(CurrVdomRoot, cmd, nodePath);
            if (configNode.nNodeType == LORNELIOConstants.Neither)
            {
                return;
            }
            nodePath = new List<string>() { "config", "system", "link-monitor" };

            OutputLORNELIO.RenameCommand(configNode, nodePath);
        }

        /// <summary>
        /// Deletes config system bug-report from the branch through FindAndRemoveNode.
        /// </summary>
        public void ConvertConfig_System_BugReport()
        {
            string cmd = "config";
            List<string> nodePath = new List<string>() { "config", "system", "bug-report" };

            OutputLORNELIO.FindAndRemoveNode(CurrVdomRoot, cmd, nodePath);
        }

        /// <summary>
        /// Drops the single set line named below from config system central-management.
        /// </summary>
        public void ConvertConfig_System_CentralManagement()
        {
            string cmd = "config";
            List<string> nodePath = new List<string>() { "config", "system", "central-management" };

            FGTNODE configNode = OutputLORNELIO.FindTreeNode(CurrVdomRoot, cmd, nodePath);
            if (configNode.nNodeType == LORNELIOConstants.Neither)
            {
                return;
            }

            cmd = "set";
            nodePath = new List<string>() { "set", "fortimanager-fds-override" };
            OutputLORNELIO.LooseFindAndRemoveNode(configNode.ChildBranch, cmd, nodePath);
        }

        /// <summary>
        /// Converts config system global. It drops auth-policy-exact-match, renames
        /// gui-client-reputation to gui-threat-weight, splits tos-based-priority, moves the USB WAN
        /// lines into a new config system lte-modem block, and adds six settings with default
        /// values when they are missing.
        /// </summary>
        public void ConvertConfig_System_Global()
        {
            string cmd = "config";
            List<string> nodePath = new List<string>() { "config", "system", "global" };

            FGTNODE configNode = OutputLORNELIO.FindTreeNode(CurrVdomRoot, cmd, nodePath);
            if (configNode.nNodeType == LORNELIOConstants.Neither)
            {
                return;
            }
            cmd = "set";
            nodePath = new List<string>() { "set", "auth-policy-exact-match" };
            OutputLORNELIO.LooseFindAndRemoveNode(configNode.ChildBranch, cmd, nodePath);

            nodePath = new List<string>() { "set", "gui-client-reputation" };
            string newName = "gui-threat-weight";
            OutputLORNELIO.FindAndRenameField(configNode.ChildBranch, cmd, nodePath, newName);

            //tos prior replace
            nodePath = new List<string>() { "set", "tos-based-priority" };
            FGTNODE tosNode = OutputLORNELIO.LooseFindTreeNode(configNode.ChildBranch, cmd, nodePath);
            // Example: set tos-based-priority high gives a new set traffic-priority tos line,
            // created at the old line's LocationIndex, plus set traffic-priority-level high.
            if (tosNode.nNodeType > LORNELIOConstants.Neither)
            {
                nodePath = new List<string>() { "set", "traffic-priority", "tos" };
                OutputLORNELIO.CreateLeafNode(configNode, cmd, nodePath, tosNode.LocationIndex);
                OutputLORNELIO.RenameField(tosNode, "traffic-priority-level");
            }
            
            //convert for config system lte-modem from original set use-usb-wan
            nodePath = new List<string>() { "set", "use-usb-wan" };
            FGTNODE setNode1 = OutputLORNELIO.LooseFindTreeNode(configNode.ChildBranch, cmd, nodePath);
            nodePath = new List<string>() { "set", "usb-wan-auth-type" };
            FGTNODE setNode2 = OutputLORNELIO.LooseFindTreeNode(configNode.ChildBranch, cmd, nodePath);
            nodePath = new List<string>() { "set", "usb-wan-extra-init" };
            FGTNODE setNode3 = OutputLORNELIO.LooseFindTreeNode(configNode.ChildBranch, cmd, nodePath);
            nodePath = new List<string>() { "set", "usb-wan-passwd" };
            FGTNODE setNode4 = OutputLORNELIO.LooseFindTreeNode(configNode.ChildBranch, cmd, nodePath);
            nodePath = new List<string>() { "set", "usb-wan-username" };
            FGTNODE setNode5 = OutputLORNELIO.LooseFindTreeNode(configNode.ChildBranch, cmd, nodePath);
            // The lte-modem block is created only if at least one of the five lines exists.
            if (setNode1.nNodeType > LORNELIOConstants.Neither ||
                setNode2.nNodeType > LORNELIOConstants.Neither ||
                setNode3.nNodeType > LORNELIOConstants.Neither ||
                setNode4.nNodeType > LORNELIOConstants.Neither ||
                setNode5.nNodeType > LORNELIOConstants.Neither)
            {
                cmd = "config";
                nodePath = new List<string>() { "config", "system", "lte-modem" };
                int insertIndex = configNode.LocationIndex;
                // The block is placed in global's parent branch at global's LocationIndex.
                FGTNODE lteModemNode = OutputLORNELIO.CreateBlankConfigNode(configNode.ParentBranch, nodePath, insertIndex);

                // Each found line is renamed and appended at the block's LastLeafIndex, in the
                // order status, authtype, password, extra-init, username.
                if(setNode1.nNodeType > LORNELIOConstants.Neither)
                {
                    OutputLORNELIO.RenameField(setNode1, "status");
                    OutputLORNELIO.MoveTreeNode(lteModemNode, setNode1, lteModemNode.LastLeafIndex);
                }
                if (setNode2.nNodeType > LORNELIOConstants.Neither)
                {
                    OutputLORNELIO.RenameField(setNode2, "authtype");
                    OutputLORNELIO.MoveTreeNode(lteModemNode, setNode2, lteModemNode.LastLeafIndex);
                }
                if (setNode4.nNodeType > LORNELIOConstants.Neither)
                {
                    OutputLORNELIO.RenameField(setNode4, "password");
                    OutputLORNELIO.MoveTreeNode(lteModemNode, setNode4, lteModemNode.LastLeafIndex);
                }
                if (setNode3.nNodeType > LORNELIOConstants.Neither)
                {
                    OutputLORNELIO.RenameField(setNode3, "extra-init");
                    OutputLORNELIO.MoveTreeNode(lteModemNode, setNode3, lteModemNode.LastLeafIndex);
                }
                if (setNode5.nNodeType > LORNELIOConstants.Neither)
                {
                    OutputLORNELIO.RenameField(setNode5, "username");
                    OutputLORNELIO.MoveTreeNode(lteModemNode, setNode5, lteModemNode.LastLeafIndex);
                }
            }

            // This check and the five after it add a line only when it is absent, each at position
            // 0; existing lines keep their values.
            nodePath = new List<string>() { "set", "gui-multiple-utm-profiles" };
            FGTNODE GuiSet1 = OutputLORNELIO.LooseFindTreeNode(configNode.ChildBranch, "set", nodePath);
            if (GuiSet1.nNodeType == LORNELIOConstants.Neither)
            {
                nodePath.Add("enable");
                OutputLORNELIO.CreateLeafNode(configNode, "set", nodePath, 0);
            }

            nodePath = new List<string>() { "set", "gui-dynamic-routing" };
            FGTNODE GuiSet2 = OutputLORNELIO.LooseFindTreeNode(configNode.ChildBranch, "set", nodePath);
            if (GuiSet2.nNodeType == LORNELIOConstants.Neither)
            {
                nodePath.Add("enable");
                OutputLORNELIO.CreateLeafNode(configNode, "set", nodePath, 0);
            }

            nodePath = new List<string>() { "set", "gui-replacement-message-groups" };
            FGTNODE GuiSet3 = OutputLORNELIO.LooseFindTreeNode(configNode.ChildBranch, "set", nodePath);
            if (GuiSet3.nNodeType == LORNELIOConstants.Neither)
            {
                nodePath.Add("enable");
                OutputLORNELIO.CreateLeafNode(configNode, "set", nodePath, 0);
            }

            nodePath = new List<string>() { "set", "gui-wireless-controller" };
            FGTNODE GuiSet4 = OutputLORNELIO.LooseFindTreeNode(configNode.ChildBranch, "set", nodePath);
            if (GuiSet4.nNodeType == LORNELIOConstants.Neither)
            {
                nodePath.Add("enable");
                OutputLORNELIO.CreateLeafNode(configNode, "set", nodePath, 0);
            }

            nodePath = new List<string>() { "set", "gui-wireless-opensecurity" };
            FGTNODE GuiSet5 = OutputLORNELIO.LooseFindTreeNode(configNode.ChildBranch, "set", nodePath);
            if (GuiSet5.nNodeType == LORNELIOConstants.Neither)
            {
                nodePath.Add("enable");
                OutputLORNELIO.CreateLeafNode(configNode, "set", nodePath, 0);
            }

            nodePath = new List<string>() { "set", "admin-server-cert" };
            FGTNODE ASNode = OutputLORNELIO.LooseFindTreeNode(configNode.ChildBranch, "set", nodePath);
            if (ASNode.nNodeType == LORNELIOConstants.Neither)
            {
                // The fixed certificate name is written only when admin-server-cert is absent.
                nodePath.Add("Garleto_Firmware");
                OutputLORNELIO.CreateLeafNode(configNode, "set", nodePath, 0);
            }

            nodePath = new List<string>() { "set", "admin-maintainer" };
            FGTNODE AMNode = OutputLORNELIO.LooseFindTreeNode(configNode.ChildBranch, "set", nodePath);
            if (AMNode.nNodeType == LORNELIOConstants.Neither)
            {
                nodePath.Add("disable");
                OutputLORNELIO.CreateLeafNode(configNode, "set", nodePath, 0);
            }
        }

        /// <summary>
        /// Removes set log from config system interface through LooseFindAndRemoveNode.
        /// </summary>
        public void ConvertConfig_System_Interface()
        {
            string cmd = "config";
            List<string> nodePath = new List<string>() { "config", "system", "interface" };

            FGTNODE configNode = OutputLORNELIO.FindTreeNode(CurrVdomRoot, cmd, nodePath);
            if (configNode.nNodeType == LORNELIOConstants.Neither)
            {
                return;
            }

            cmd = "set";
            nodePath = new List<string>() { "set", "log" };

            OutputLORNELIO.LooseFindAndRemoveNode(configNode.ChildBranch, cmd, nodePath);
        }

        /// <summary>
        /// Removes every matched config system replacemsg captive-portal-dflt node whose type is
        /// Root; matches of other types stay.
        /// </summary>
        public void ConvertConfig_System_Replacemsg()
        {
            string cmd = "config";
            List<string> nodePath = new List<string>() { "config", "system", "replacemsg", "captive-portal-dflt" };

            List<FGTNODE> messageNodes = OutputLORNELIO.LooseMatchTreeNode(CurrVdomRoot, cmd, nodePath);
            if (messageNodes.Count == 0)
            {
                return;
            }

            foreach(FGTNODE editNode in messageNodes)
            {
                if (editNode.nNodeType == LORNELIOConstants.Root)
                {
                    OutputLORNELIO.RemoveTreeNode(editNode);
                }
            }
        }

        /// <summary>
        /// Deletes config system server-probe from the branch through FindAndRemoveNode.
        /// </summary>
        public void ConvertConfig_System_ServerProbe()
        {
            string cmd = "config";
            List<string> nodePath = new List<string>() { "config", "system", "server-probe" };

            OutputLORNELIO.FindAndRemoveNode(CurrVdomRoot, cmd, nodePath);
        }

        /// <summary>
        /// Deletes config system session-helper with every entry in it.
        /// </summary>
        public void ConvertConfig_System_SessionHelper()
        {
            string cmd = "config";
            List<string> nodePath = new List<string>() { "config", "system", "session-helper" };

            FGTNODE configNode = OutputLORNELIO.FindTreeNode(CurrVdomRoot, cmd, nodePath);
            if (configNode.nNodeType == LORNELIOConstants.Neither)
            {
                return;
            }
            OutputLORNELIO.RemoveTreeNode(configNode);
        }

        /// <summary>
        /// Drops set per-ip-bandwidth from config system settings.
        /// </summary>
        public void ConvertConfig_System_Settings()
        {
            string cmd = "config";
            List<string> nodePath = new List<string>() { "config", "system", "settings" };

            FGTNODE configNode = OutputLORNELIO.FindTreeNode(CurrVdomRoot, cmd, nodePath);
            if (configNode.nNodeType == LORNELIOConstants.Neither)
            {
                return;
            }

            cmd = "set";
            nodePath = new List<string>() { "set", "per-ip-bandwidth" };
            OutputLORNELIO.LooseFindAndRemoveNode(configNode.ChildBranch, cmd, nodePath);
        }

        /// <summary>
        /// Deletes config system storage with all its contents.
        /// </summary>
        public void ConvertConfig_System_Storage()
        {
            string cmd = "config";
            List<string> nodePath = new List<string>() { "config", "system", "storage" };

            FGTNODE configNode = OutputLORNELIO.FindTreeNode(CurrVdomRoot, cmd, nodePath);
            if (configNode.nNodeType == LORNELIOConstants.Neither)
            {
                return;
            }
            OutputLORNELIO.RemoveTreeNode(configNode);
        }

        /// <summary>
        /// Converts config vpn ipsec phase1 and phase1-interface with the same per-edit logic;
        /// either may be absent.
        /// </summary>
        public void ConvertConfig_Vpn_Ipsec_Phase1()
        {
            string cmd = "config";
            List<string> nodePath = new List<string>() { "config", "vpn", "ipsec", "phase1" };

            FGTNODE configNode = OutputLORNELIO.FindTreeNode(CurrVdomRoot, cmd, nodePath);
            if (configNode.nNodeType > LORNELIOConstants.Neither)
            {
                ConvertConfig_Vpn_Ipsec_Phase1_Content(configNode);
            }

            nodePath = new List<string>() { "config", "vpn", "ipsec", "phase1-interface" };
            configNode = OutputLORNELIO.FindTreeNode(CurrVdomRoot, cmd, nodePath);
            if (configNode.nNodeType > LORNELIOConstants.Neither)
            {
                ConvertConfig_Vpn_Ipsec_Phase1_Content(configNode);
            }
        }

        /// <summary>
        /// For each edit, changes the option of set authmethod rsa-signature to signature and
        /// renames set rsa-certificate to certificate. The authmethod lookup includes rsa-signature
        /// in its path, so lines with other methods are left alone.
        /// </summary>
        public void ConvertConfig_Vpn_Ipsec_Phase1_Content(FGTNODE Node_Config)
        {
            string cmd = "set";
            List<string> path = new List<string>() { "set", "authmethod", "rsa-signature" };

            List<string> rsa_certificate = new List<string>() { "set", "rsa-certificate" };
            FGTNODE psetNode;
            foreach (FGTNODE node in Node_Config.ChildBranch.listChild)
            {
                if (node.nNodeType == LORNELIOConstants.Root)
                {
                    psetNode = OutputLORNELIO.FindTreeNode(node.ChildBranch, cmd, path);
                    if(psetNode.nNodeType > LORNELIOConstants.Neither)
                    {
                        OutputLORNELIO.RenameOption(psetNode, "signature");
                    }

                    OutputLORNELIO.FindAndRenameField(node.ChildBranch, cmd, rsa_certificate, "certificate");
                }
            }
        }

        /// <summary>
        /// Renames four SSL fields by dropping their allow- prefix, so allow-ssl-big-buffer becomes
        /// ssl-big-buffer, and removes set auto-tunnel-policy.
        /// </summary>
        public void ConvertConfig_Vpn_Ssl_Settings()
        {
            string cmd = "config";
            List<string> nodePath = new List<string>() { "config", "vpn", "ssl", "settings" };

            FGTNODE configNode = OutputLORNELIO.FindTreeNode(CurrVdomRoot, cmd, nodePath);
            if (configNode.nNodeType == LORNELIOConstants.Neither)
            {
                return;
            }
            cmd = "set";
            List<string> key0 = new List<string>() { "set", "allow-ssl-big-buffer" };
            string newName = "ssl-big-buffer";
            OutputLORNELIO.FindAndRenameField(configNode.ChildBranch, cmd, key0, newName);


            List<string> key1 = new List<string>() { "set", "allow-ssl-client-renegotiation" };
            newName = "ssl-client-renegotiation";
            OutputLORNELIO.FindAndRenameField(configNode.ChildBranch, cmd, key1, newName);


            List<string> key2 = new List<string>() { "set", "allow-ssl-insert-empty-fragment" };
            newName = "ssl-insert-empty-fragment";
            OutputLORNELIO.FindAndRenameField(configNode.ChildBranch, cmd, key2, newName);

            List<string> key3 = new List<string>() { "set", "allow-unsafe-legacy-renegotiation" };
            newName = "unsafe-legacy-renegotiation";
            OutputLORNELIO.FindAndRenameField(configNode.ChildBranch, cmd, key3, newName);

            List<string> key4 = new List<string>() { "set", "auto-tunnel-policy" };
            OutputLORNELIO.LooseFindAndRemoveNode(configNode.ChildBranch, cmd, key4);
        }

        /// <summary>
        /// For each portal edit, drops set allow-access and removes its config widget block when
        /// that block is Root type.
        /// </summary>
        public void ConvertConfig_Vpn_Ssl_Web_Portal()
        {
            string cmd = "config";
            List<string> nodePath = new List<string>() { "config", "vpn", "ssl", "web", "portal" };

            FGTNODE configNode = OutputLORNELIO.FindTreeNode(CurrVdomRoot, cmd, nodePath);
            if (configNode.nNodeType == LORNELIOConstants.Neither)
            {
                return;
            }

            List<string> setPath;
            List<string> configPath;
            FGTNODE cfgWidgetNode;

            foreach (FGTNODE node in configNode.ChildBranch.listChild)
            {
                if (node.nNodeType == LORNELIOConstants.Root)
                {
                    setPath = new List<string>() { "set", "allow-access" };
                    OutputLORNELIO.LooseFindAndRemoveNode(node.ChildBranch, "set", setPath);

                    configPath = new List<string>() { "config", "widget" };
                    cfgWidgetNode = OutputLORNELIO.FindTreeNode(node.ChildBranch, cmd, configPath);
                    if (cfgWidgetNode.nNodeType == LORNELIOConstants.Root)
                    {
                        OutputLORNELIO.RemoveTreeNode(cfgWidgetNode);
                    }
                }
            }
        }

        /// <summary>
        /// Turns config vpn ssl web user into config vpn ssl web user-bookmark. For each user edit,
        /// the first config bookmarks block found in an edit of its config widget block is moved to
        /// position 0 of the user edit. The widget block is deleted, and each form-data entry is
        /// renamed to the value of its set name line.
        /// </summary>
        public void ConvertConfig_Vpn_Ssl_Web_User()
        {
            string cmd = "config";
            string cmd2 = "set";
            List<string> nodePath = new List<string>() { "config", "vpn", "ssl", "web", "user" };

            FGTNODE configNode = OutputLORNELIO.FindTreeNode(CurrVdomRoot, cmd, nodePath);
            if (configNode.nNodeType == LORNELIOConstants.Neither)
            {
                return;
            }

            // The header words are replaced wholesale on the node rather than through
            // RenameCommand.
            configNode.listValue = new List<string>() { "config","vpn","ssl","web","user-bookmark"};

            List<string> widgetPath = new List<string>() { "config", "widget" };
            List<string> bookmarkPath = new List<string>() { "config", "bookmarks" };
            List<string> formdataPath = new List<string>() { "config", "form-data" };
            List<string> renamePath = new List<string>() { "set", "name" };

            FGTNODE bookPathNode;
            FGTNODE descentNode1;
            FGTNODE propertyNode2;
            FGTNODE renameNode3;
            string name;

            foreach(FGTNODE node in configNode.ChildBranch.listChild)
            {
                if (node.nNodeType == LORNELIOConstants.Root)
                {
                    // Reset for each user so a bookmarks block found for an earlier user is never
                    // moved into this one.
                    bookPathNode = null;
                    descentNode1 = OutputLORNELIO.FindTreeNode(node.ChildBranch, cmd, widgetPath);

                    if (descentNode1.nNodeType > LORNELIOConstants.Neither)
                    {
                        foreach (FGTNODE enode in descentNode1.ChildBranch.listChild)
                        {
                            if (enode.nNodeType == LORNELIOConstants.Root)
                            {
                                bookPathNode = OutputLORNELIO.FindTreeNode(enode.ChildBranch, cmd, bookmarkPath);
                                if (bookPathNode.nNodeType != LORNELIOConstants.Neither)
                                {
                                    // Only the first widget edit with bookmarks counts; bookmarks
                                    // under later widget edits are deleted with the widget block.
                                    break;
                                }
                            }
                        }
                        // bookPathNode still refers to the bookmarks node after the widget is
                        // removed, and that node is then moved into the user edit.
                        OutputLORNELIO.RemoveTreeNode(descentNode1);
                    }

                    if (bookPathNode != null && bookPathNode.nNodeType != LORNELIOConstants.Neither)
                    {
                        OutputLORNELIO.MoveTreeNode(node, bookPathNode, 0);
                        propertyNode2 = OutputLORNELIO.FindTreeNode(bookPathNode.ChildBranch, cmd, formdataPath);
                        if (propertyNode2.nNodeType != LORNELIOConstants.Neither)
                        {
                            foreach (FGTNODE cnode in propertyNode2.ChildBranch.listChild)
                            {
                                if (cnode.nNodeType == LORNELIOConstants.Root)
                                {
                                    // Example: form-data entry edit 1 holding set name login
                                    // becomes edit login, and its set name line is removed.
                                    renameNode3 = OutputLORNELIO.LooseFindTreeNode(cnode.ChildBranch, cmd2, renamePath);
                                    if (renameNode3.nNodeType > LORNELIOConstants.Neither)
                                    {
                                        name = renameNode3.listValue.Last();
                                        OutputLORNELIO.RemoveTreeNode(renameNode3);
                                        cnode.listValue[cnode.listValue.Count - 1] = name;
                                    }

                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Deletes config wanopt storage with all its contents.
        /// </summary>
        public void ConvertConfig_Wanopt_Storage()
        {
            string cmd = "config";
            List<string> nodePath = new List<string>() { "config", "wanopt", "storage" };

            FGTNODE configNode = OutputLORNELIO.FindTreeNode(CurrVdomRoot, cmd, nodePath);
            if (configNode.nNodeType == LORNELIOConstants.Neither)
            {
                return;
            }
            OutputLORNELIO.RemoveTreeNode(configNode);
        }

        /// <summary>
        /// In each web filter profile edit, drops set safe-search and set extended-utm-log. When
        /// the edit has a config ftgd-wf block, set exempt-ssl inside that block is dropped as
        /// well.
        /// </summary>
        public void ConvertConfig_Webfilter_Profile()
        {
            string cmd = "config";
            string cmd2 = "set";
            List<string> nodePath = new List<string>() { "config", "webfilter", "profile" };

            FGTNODE configNode = OutputLORNELIO.FindTreeNode(CurrVdomRoot, cmd, nodePath);
            if (configNode.nNodeType == LORNELIOConstants.Neither)
            {
                return;
            }

            List<string> key1 = new List<string>() { "set", "safe-search" };
            List<string> key2 = new List<string>() { "set", "extended-utm-log" };
            List<string> key3 = new List<string>() { "config", "ftgd-wf" };
            List<string> key4 = new List<string>() { "set", "exempt-ssl" };
            FGTNODE cfgftgdNode;
            foreach (FGTNODE webProfiles in configNode.ChildBranch.listChild)
            {
                if (webProfiles.nNodeType == LORNELIOConstants.Root)
                {
                    OutputLORNELIO.LooseFindAndRemoveNode(webProfiles.ChildBranch, cmd2, key1);
                    OutputLORNELIO.LooseFindAndRemoveNode(webProfiles.ChildBranch, cmd2, key2);
                    cfgftgdNode = OutputLORNELIO.FindTreeNode(webProfiles.ChildBranch, cmd, key3);
                    if (cfgftgdNode.nNodeType > LORNELIOConstants.Neither)
                    {
                        OutputLORNELIO.LooseFindAndRemoveNode(cfgftgdNode.ChildBranch, cmd2, key4);
                    }
                }
            }
        }

        /// <summary>
        /// Renumbers the entries of each urlfilter table from 1 and keeps each entry's old name as
        /// its URL. Example: entries a.example and b.example become edit 1 with set url a.example
        /// and edit 2 with set url b.example. Numbering restarts at 1 for each table.
        /// </summary>
        public void ConvertConfig_Webfilter_Urlfilter()
        {
            string cmd = "config";
            string cmd2 = "set";
            List<string> nodePath = new List<string>() { "config", "webfilter", "urlfilter" };

            FGTNODE configNode = OutputLORNELIO.FindTreeNode(CurrVdomRoot, cmd, nodePath);
            if (configNode.nNodeType == LORNELIOConstants.Neither)
            {
                return;
            }

            List<string> key = new List<string>() { "config", "entries" };
            int index;
            FGTNODE entriesNode;
            string url;
            List<string> replacePath;
            foreach (FGTNODE urlFiters in configNode.ChildBranch.listChild)
            {
                if (urlFiters.nNodeType == LORNELIOConstants.Root)
                {
                    index = 1;
                    entriesNode = OutputLORNELIO.FindTreeNode(urlFiters.ChildBranch, cmd, key);
                    if (entriesNode.nNodeType != LORNELIOConstants.Neither)
                    {
                        foreach (FGTNODE entry in entriesNode.ChildBranch.listChild)
                        {
                            if (entry.nNodeType == LORNELIOConstants.Root)
                            {
                                // The old edit name is read before RenameEditName replaces it,
                                // then written back as a set url line at position 0.
                                url = entry.listValue.Last();
                                replacePath = new List<string>() { "set", "url", url };
                                OutputLORNELIO.RenameEditName(entry, index.ToString());
                                OutputLORNELIO.CreateLeafNode(entry, cmd2, replacePath, 0);
                                index++;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the four add-header-* lines of config web-proxy global with header-* add lines
        /// in config web-proxy profile. The old lines are removed whatever their value. Only those
        /// set to enable produce new lines, and if none is, the step ends after the removals.
        /// </summary>
        public void ConvertConfig_WebProxy_Global()
        {
            string cmd = "config";
            string cmd2 = "set";
            List<string> branch_key = new List<string>() { "config", "web-proxy", "global" };
            FGTNODE branch = OutputLORNELIO.FindTreeNode(CurrVdomRoot, cmd, branch_key);

            if (branch.nNodeType == LORNELIOConstants.Neither)
            {
                return;
            }
            string add_header_client_ip = "";
            string add_header_via = "";
            string add_header_x_forwarded_for = "";
            string add_header_front_end_https = "";

            List<string> leaf_key = new List<string>() { "set", "add-header-client-ip" };
            FGTNODE add_header_client_ip_Node = OutputLORNELIO.LooseFindTreeNode(branch.ChildBranch, cmd2, leaf_key);
            if (add_header_client_ip_Node.nNodeType > LORNELIOConstants.Neither)
            {
                add_header_client_ip = add_header_client_ip_Node.listValue.Last();
                OutputLORNELIO.RemoveTreeNode(add_header_client_ip_Node);
            }

            leaf_key = new List<string>() { "set", "add-header-via" };
            FGTNODE add_header_via_Node = OutputLORNELIO.LooseFindTreeNode(branch.ChildBranch, cmd2, leaf_key);
            if (add_header_via_Node.nNodeType > LORNELIOConstants.Neither)
            {
                add_header_via = add_header_via_Node.listValue.Last();
                OutputLORNELIO.RemoveTreeNode(add_header_via_Node);
            }

            leaf_key = new List<string>() { "set", "add-header-x-forwarded-for" };
            FGTNODE add_header_x_forwarded_for_Node = OutputLORNELIO.LooseFindTreeNode(branch.ChildBranch, cmd2, leaf_key);
            if (add_header_x_forwarded_for_Node.nNodeType > LORNELIOConstants.Neither)
            {
                add_header_x_forwarded_for = add_header_x_forwarded_for_Node.listValue.Last();
                OutputLORNELIO.RemoveTreeNode(add_header_x_forwarded_for_Node);
            }

            leaf_key = new List<string>() { "set", "add-header-front-end-https" };
            FGTNODE add_header_front_end_https_Node = OutputLORNELIO.LooseFindTreeNode(branch.ChildBranch, cmd2, leaf_key);
            if (add_header_front_end_https_Node.nNodeType > LORNELIOConstants.Neither)
            {
                add_header_front_end_https = add_header_front_end_https_Node.listValue.Last();
                OutputLORNELIO.RemoveTreeNode(add_header_front_end_https_Node);
            }

            // Values are compared against a bare enable. Any other value produces nothing, and so
            // does an absent line, whose variable keeps its initial value.
            if (add_header_client_ip != "enable" && add_header_via != "enable" && add_header_x_forwarded_for != "enable" && add_header_front_end_https != "enable")
            {
                return;
            }

            FGTOBJECT parentNode = branch.ParentBranch;
            int rootindex = parentNode.listChild.IndexOf(branch);
            leaf_key = new List<string>() { "config", "web-proxy", "profile" };
            // The profile block is found or created in global's parent branch at global's index.
            branch = OutputLORNELIO.FindOrCreateConfigNode(parentNode, cmd, leaf_key, rootindex);
            // A block with exactly one child is taken as freshly created, and it gets an edit
            // named global at position 0.
            if(branch.ChildBranch.listChild.Count == 1)//new profile node
            {
                OutputLORNELIO.CreateBlankEditNode(branch, "global", 0);
            }

            List<string> setHeaderClientIp = new List<string>() { "set", "header-client-ip", "add" };
            List<string> setHeaderViaRequest = new List<string>() { "set", "header-via-request", "add" };
            List<string> setHeaderViaResponse = new List<string>() { "set", "header-via-response", "add" };
            List<string> setHeaderXForwardedFor = new List<string>() { "set", "header-x-forwarded-for", "add" };
            List<string> setHeaderFrontEndHttps = new List<string>() { "set", "header-front-end-https", "add" };

            // Lines are added to every Root edit in the profile block, not only the one named
            // global.
            foreach (FGTNODE eNode in branch.ChildBranch.listChild)
            {
                if (eNode.nNodeType == LORNELIOConstants.Root)
                {
                    if (add_header_client_ip == "enable")
                    {
                        OutputLORNELIO.CreateLeafNode(eNode, cmd2, setHeaderClientIp, 0);
                    }
                    // add-header-via expands into two lines, one for requests and one for
                    // responses.
                    if (add_header_via == "enable")
                    {
                        OutputLORNELIO.CreateLeafNode(eNode, cmd2, setHeaderViaRequest, 0);
                        OutputLORNELIO.CreateLeafNode(eNode, cmd2, setHeaderViaResponse, 0);
                    }

                    if (add_header_x_forwarded_for == "enable")
                    {
                        OutputLORNELIO.CreateLeafNode(eNode, cmd2, setHeaderXForwardedFor, 0);
                    }

                    if (add_header_front_end_https == "enable")
                    {
                        OutputLORNELIO.CreateLeafNode(eNode, cmd2, setHeaderFrontEndHttps, 0);
                    }

                }
            }
        }

        /// <summary>
        /// Converts the config radio-1 and radio-2 blocks of each wireless-controller wtp-profile
        /// edit. Mode monitor becomes sniffer, a set station-locate line moves into a new config
        /// lbs block, and the scan lines are collected. The collected lines are then moved into a
        /// config wireless-controller wids-profile edit named after the wtp profile.
        /// </summary>
        public void ConvertConfig_WirelessController()
        {
            string cmd = "config";
            string cmd2 = "set";
            List<string> nodePath = new List<string>() { "config", "wireless-controller", "wtp-profile" };

            FGTNODE configNode = OutputLORNELIO.FindTreeNode(CurrVdomRoot, cmd, nodePath);
            if (configNode.nNodeType == LORNELIOConstants.Neither)
            {
                return;
            }

            List<string> nodePath1 = new List<string>() { "config", "radio-1" };
            List<string> nodePath2 = new List<string>() { "config", "radio-2" };
            List<string> nodePath3 = new List<string>() { "set", "mode", "monitor" };
            List<string> nodePath4 = new List<string>() { "set", "station-locate" };
            List<string> nodePath5 = new List<string>() { "config", "lbs" };
            // Maps each wtp profile name to the scan lines taken from one of its radios.
            Dictionary<string, List<FGTNODE>> Dict_WtpNames_Radio = new Dictionary<string, List<FGTNODE>>();

            bool is_mgd;
            FGTNODE cradio1Node;
            FGTNODE setNode;
            string value;
            FGTNODE lbsNode;
            int index;
            List<FGTNODE> ListRad1Node;
            FGTNODE cradio2Node;
            FGTNODE setNode2;
            FGTNODE setNode22;
            FGTNODE cloneNode22;
            List<FGTNODE> ListRad1Node22;
            foreach (FGTNODE wtpProfile in configNode.ChildBranch.listChild)
            {
                if (wtpProfile.nNodeType == LORNELIOConstants.Root)
                {
                    // is_mgd records that radio-1 already produced the lbs block. radio-2's
                    // station-locate then stays in place, so a profile gets at most one lbs block.
                    is_mgd = false;
                    value = wtpProfile.listValue.Last();
                    cradio1Node = OutputLORNELIO.FindTreeNode(wtpProfile.ChildBranch, cmd, nodePath1);
                    if (cradio1Node.nNodeType > LORNELIOConstants.Neither)
                    {
                        setNode = OutputLORNELIO.LooseFindTreeNode(cradio1Node.ChildBranch, cmd2, nodePath3);
                        if (setNode.nNodeType > LORNELIOConstants.Neither)
                        {
                            if (setNode.listValue.Last() == "monitor")
                            {
                                OutputLORNELIO.RenameOption(setNode, "sniffer");
                            }
                        }

                        setNode = OutputLORNELIO.LooseFindTreeNode(cradio1Node.ChildBranch, cmd2, nodePath4);
                        if (setNode.nNodeType > LORNELIOConstants.Neither)
                        {
                            // The lbs block is created at the profile's LastLeafIndex, then
                            // station-locate moves to its position 0.
                            index = wtpProfile.LastLeafIndex;
                            lbsNode = OutputLORNELIO.CreateBlankConfigNode(wtpProfile.ChildBranch, nodePath5, index);
                            OutputLORNELIO.MoveTreeNode(lbsNode, setNode, 0);
                            is_mgd = true;
                        }

                        ListRad1Node = ConvertConfig_WirelessController_AP_Content(cradio1Node);
                        if (ListRad1Node.Count > 0)
                        {
                            // Profile names are expected to be unique: Dictionary.Add throws
                            // ArgumentException when two edits with the same name both yield
                            // radio-1 scan lines.
                            Dict_WtpNames_Radio.Add(value, ListRad1Node);
                        }
                    }

                    cradio2Node = OutputLORNELIO.FindTreeNode(wtpProfile.ChildBranch, cmd, nodePath2);
                    if (cradio2Node.nNodeType > LORNELIOConstants.Neither)
                    {
                        setNode2 = OutputLORNELIO.LooseFindTreeNode(cradio2Node.ChildBranch, cmd2, nodePath3);
                        if (setNode2.nNodeType > LORNELIOConstants.Neither)
                        {
                            OutputLORNELIO.RenameOption(setNode2, "sniffer");
                        }

                        setNode22 = OutputLORNELIO.LooseFindTreeNode(cradio2Node.ChildBranch, cmd2, nodePath4);
                        if (setNode22.nNodeType > LORNELIOConstants.Neither && !is_mgd)
                        {
                            cloneNode22 = OutputLORNELIO.CreateBlankConfigNode(wtpProfile.ChildBranch, nodePath5, wtpProfile.LastLeafIndex);
                            OutputLORNELIO.MoveTreeNode(cloneNode22, setNode22, 0);
                        }

                        ListRad1Node22 = ConvertConfig_WirelessController_AP_Content(cradio2Node);
                        // radio-2's scan lines are used only when radio-1 gave none, so each
                        // profile's scan settings come from one radio.
                        if (ListRad1Node22.Count > 0 && !Dict_WtpNames_Radio.ContainsKey(value))
                        {
                            Dict_WtpNames_Radio.Add(value, ListRad1Node22);
                        }
                    }
                }
            }

            if (Dict_WtpNames_Radio.Count > 0)
            {
                // wids-profile is found or created in the parent branch at the wtp-profile block's
                // LocationIndex.
                int insIndex = configNode.LocationIndex;
                nodePath = new List<string>() { "config", "wireless-controller", "wids-profile" };
                configNode = OutputLORNELIO.FindOrCreateConfigNode(configNode.ParentBranch, cmd, nodePath, insIndex);
                string cname = "edit";
                foreach (var pair in Dict_WtpNames_Radio)
                {
                    nodePath = new List<string>() { cname, pair.Key };
                    // An existing edit of the same name is reused; otherwise one is created at
                    // position 0.
                    FGTNODE subConfigNode = OutputLORNELIO.FindTreeNode(configNode.ChildBranch, cname, nodePath);
                    if (subConfigNode.nNodeType == LORNELIOConstants.Neither)
                    {
                        subConfigNode = OutputLORNELIO.CreateBlankEditNode(configNode, pair.Key, 0);
                    }

                    // Lines go to positions 0, 1, 2 and so on, keeping the order in which they
                    // were collected.
                    for (int i = 0; i < pair.Value.Count; ++i)
                    {
                        OutputLORNELIO.MoveTreeNode(subConfigNode, pair.Value[i], i);
                    }
                }
            }
        }

        /// <summary>
        /// Looks up nine scan-related set lines in one radio block and returns those found, in a
        /// fixed order. It does not change the tree; the caller moves the lines. An empty list
        /// means the radio has none of them.
        /// </summary>
        public List<FGTNODE> ConvertConfig_WirelessController_AP_Content(FGTNODE Node_Radio)
        {
            string cmd = "set";
            List<string> bg0 = new List<string>() { "set", "ap-bgscan-disable-day" };
            List<string> bg1 = new List<string>() { "set", "ap-bgscan-disable-end" };
            List<string> bg2 = new List<string>() { "set", "ap-bgscan-disable-start" };
            List<string> bg3 = new List<string>() { "set", "ap-bgscan-duration" };
            List<string> bg4 = new List<string>() { "set", "ap-bgscan-intv" };
            List<string> bg5 = new List<string>() { "set", "ap-bgscan-period" };
            List<string> bg6 = new List<string>() { "set", "ap-bgscan-report-intv" };
            List<string> fp = new List<string>() { "set", "ap-fgscan-report-intv" };
            List<string> scan = new List<string>() { "set", "ap-scan" };
            List<FGTNODE> resultNodes = new List<FGTNODE>();

            FGTNODE bgNode0;
            bgNode0 = OutputLORNELIO.LooseFindTreeNode(Node_Radio.ChildBranch, cmd, bg0);
            if (bgNode0.nNodeType > LORNELIOConstants.Neither)
            {
                resultNodes.Add(bgNode0);
            }

            bgNode0 = OutputLORNELIO.LooseFindTreeNode(Node_Radio.ChildBranch, cmd, bg1);
            if (bgNode0.nNodeType > LORNELIOConstants.Neither)
            {
                resultNodes.Add(bgNode0);
            }

            bgNode0 = OutputLORNELIO.LooseFindTreeNode(Node_Radio.ChildBranch, cmd, bg2);
            if (bgNode0.nNodeType > LORNELIOConstants.Neither)
            {
                resultNodes.Add(bgNode0);
            }

            bgNode0 = OutputLORNELIO.LooseFindTreeNode(Node_Radio.ChildBranch, cmd, bg3);
            if (bgNode0.nNodeType > LORNELIOConstants.Neither)
            {
                resultNodes.Add(bgNode0);
            }

            bgNode0 = OutputLORNELIO.LooseFindTreeNode(Node_Radio.ChildBranch, cmd, bg4);
            if (bgNode0.nNodeType > LORNELIOConstants.Neither)
            {
                resultNodes.Add(bgNode0);
            }

            bgNode0 = OutputLORNELIO.LooseFindTreeNode(Node_Radio.ChildBranch, cmd, bg5);
            if (bgNode0.nNodeType > LORNELIOConstants.Neither)
            {
                resultNodes.Add(bgNode0);
            }

            bgNode0 = OutputLORNELIO.LooseFindTreeNode(Node_Radio.ChildBranch, cmd, bg6);
            if (bgNode0.nNodeType > LORNELIOConstants.Neither)
            {
                resultNodes.Add(bgNode0);
            }

            bgNode0 = OutputLORNELIO.LooseFindTreeNode(Node_Radio.ChildBranch, cmd, fp);
            if (bgNode0.nNodeType > LORNELIOConstants.Neither)
            {
                resultNodes.Add(bgNode0);
            }

            bgNode0 = OutputLORNELIO.LooseFindTreeNode(Node_Radio.ChildBranch, cmd, scan);
            if (bgNode0.nNodeType > LORNELIOConstants.Neither)
            {
                resultNodes.Add(bgNode0);
            }
            return resultNodes;
        }

        /// <summary>
        /// In the set options line of each spam filter profile edit, replaces the option
        /// spamemailbwl with spambwl.
        /// </summary>
        public void ConvertConfig_Spamfilter_Profile()
        {
            string cmd = "config";
            List<string> nodePath = new List<string>() { "config", "spamfilter", "profile" };
            FGTNODE configNode = OutputLORNELIO.FindTreeNode(CurrVdomRoot, cmd, nodePath);
            if (configNode.nNodeType == LORNELIOConstants.Neither)
            {
                return;
            }

            //rename command set options spamemailbwl into spambwl
            List<string> path = new List<string>() { "set", "options" };
            foreach (FGTNODE eNode in configNode.ChildBranch.listChild)
            {
                if (eNode.nNodeType == LORNELIOConstants.Root)
                {
                    OutputLORNELIO.FindAndRenameOptions(eNode.ChildBranch, "set", path, "spamemailbwl", "spambwl");
                }
            }

        }
        #endregion
    }
}
