/*
 * Rewrites a parsed configuration tree in place so that commands in the 4.3 layout take their 5.0
 * form, by removing, renaming, moving and creating nodes. ConvertConfig43To50 picks one or more
 * roots, stores each in CurrVdomRoot and calls ConvertConfig, which runs every ConvertConfig_*
 * step in a fixed order against that root. Each step looks up its section through the GaldaviaGate
 * held in OutputLORNELIO, returns when the result's nNodeType is Neither, and otherwise edits the
 * children of the section's Root entries. Several steps rely on earlier ones having run, and some
 * dropped commands add a warning to ConverterManager's conversion log.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DalneTec.Utils;

namespace DalneTec.Model
{
    /// <summary>
    /// Holds no data of its own beyond the three private properties at the end: the GaldaviaGate
    /// that performs every tree lookup and edit, the top-level object being converted, and the root
    /// that the current conversion pass works on. Each public ConvertConfig_* method handles one
    /// command path and can be called alone, but only after CurrVdomRoot has been set, because
    /// every one of them starts its search from that root.
    /// </summary>
    public class Convert43_50
    {
        /// <summary>
        /// The GaldaviaGate passed in serves two roles: its ConfigRoot becomes the top of the tree
        /// to convert, and the same instance is kept as OutputLORNELIO so that every later lookup,
        /// removal, rename and insert goes through it. CurrVdomRoot is left unset here;
        /// ConvertConfig43To50 assigns it before any step runs, so calling a ConvertConfig_* method
        /// straight after construction searches from an unset root.
        /// </summary>
        public Convert43_50(GaldaviaGate lornelio)
        {
            this.ConfigRoot = lornelio.ConfigRoot;
            this.OutputLORNELIO = lornelio;
        }
        // config antivirus profile
        public void ConvertConfig_Antivirus_Profile50()
        {
            // Within every entry of the antivirus profile section, deletes the "set avdb" command
            // and the nested subsections for the five secure protocols in listProtocol. The
            // section is found once from CurrVdomRoot; if it is missing the method returns at once
            // and changes nothing.
            string strService = "config";
            string strCmdSet = "set";
            List<string> listCmd_1 = new[] { "config", "antivirus", "profile" }.ToList();
            FGTNODE tnode_1 = this.OutputLORNELIO.FindTreeNode(this.CurrVdomRoot, strService, listCmd_1);
            // Every lookup result in this class is judged by its nNodeType field. Neither is the
            // value taken to mean the command is absent, so each step returns or skips on it
            // instead of testing the result for null.
            if (tnode_1.nNodeType == LORNELIOConstants.Neither)
            {
                return;
            }
            // config antivirus profile, remove "set avdb"
            listCmd_1 = new[] { "set", "avdb" }.ToList();
            // The five protocol names are joined one at a time with "config" to form a two-word
            // key such as config imaps, and each key is removed from the current profile entry
            // only.
            List<string> listProtocol = new[] { "https", "ftps", "imaps", "smtps", "pop3s" }.ToList();
            foreach (FGTNODE vnode in tnode_1.ChildBranch.listChild)
            {
                // Only children whose type is Root are treated as profile entries and have their
                // ChildBranch searched; any other child type in the section's list is passed over
                // by the continue.
                if (vnode.nNodeType != LORNELIOConstants.Root)
                {
                    continue;
                }
                // remove "set avdb"
                this.OutputLORNELIO.LooseFindAndRemoveNode(vnode.ChildBranch, strCmdSet, listCmd_1);
                // remove "config XXXX" $listProtocol
                foreach (string strProtocol in listProtocol)
                {
                    // The key is scoped to vnode.ChildBranch, so a protocol subsection with the
                    // same name under another section of the tree is not touched by this loop.
                    List<string> listCmd_2 = new[] { "config", strProtocol }.ToList();
                    this.OutputLORNELIO.FindAndRemoveNode(vnode.ChildBranch, strService, listCmd_2);
                }
            }

        }
        // config antivirus quarantine
        public void ConvertConfig_Antivirus_Quarantine50()
        {
            // Removes four set commands directly from the single antivirus quarantine section.
            // Unlike the profile step there are no entries to walk, so every removal targets the
            // section's own ChildBranch, and a missing section ends the method before any removal.
            string strService = "config";
            List<string> listCmd_1 = new[] { "config", "antivirus", "quarantine" }.ToList();
            FGTNODE tnode_1 = this.OutputLORNELIO.FindTreeNode(this.CurrVdomRoot, strService, listCmd_1);
            if (tnode_1.nNodeType == LORNELIOConstants.Neither)
            {
                return;
            }
            // config antivirus quarantine, remove set
            strService = "set";
            // remove "set enable-auto-submit"
            listCmd_1 = new[] { "set", "enable-auto-submit" }.ToList();
            // strService now holds "set" and is the key for all four removals. Each key holds just
            // the two leading words of the command, so no value is part of what is given to
            // LooseFindAndRemoveNode.
            this.OutputLORNELIO.LooseFindAndRemoveNode(tnode_1.ChildBranch, strService, listCmd_1);
            // remove "set sel-status"
            listCmd_1 = new[] { "set", "sel-status" }.ToList();
            this.OutputLORNELIO.LooseFindAndRemoveNode(tnode_1.ChildBranch, strService, listCmd_1);
            // remove "set use-fpat"
            listCmd_1 = new[] { "set", "use-fpat" }.ToList();
            this.OutputLORNELIO.LooseFindAndRemoveNode(tnode_1.ChildBranch, strService, listCmd_1);
            // remove "set use-status"
            listCmd_1 = new[] { "set", "use-status" }.ToList();
            this.OutputLORNELIO.LooseFindAndRemoveNode(tnode_1.ChildBranch, strService, listCmd_1);
        }
        // config antivirus quarfilepattern / remove it
        public void ConvertConfig_Antivirus_Quarfilepattern()
        {
            // The whole section is dropped in one FindAndRemoveNode call from CurrVdomRoot; no
            // separate existence test precedes it, so the lookup and the deletion are both left to
            // that single call.
            string strService = "config";
            List<string> listCmd_1 = new[] { "config", "antivirus", "quarfilepattern" }.ToList();
            // currently, we just get rid of config antivirus quarfilepattern
            this.OutputLORNELIO.FindAndRemoveNode(this.CurrVdomRoot, strService, listCmd_1);
        }
        // config antivirus settings
        public void ConvertConfig_Antivirus_Settings()
        {
            // Moves a flow-based default from the global antivirus settings onto every antivirus
            // profile. When "set default-db" ends in flow-based, that command is deleted and each
            // profile entry gets "set inspection-mode flow-based" as its first command; any other
            // default-db value, or none at all, leaves both sections exactly as they were.
            string strService = "config";
            string strCmdSet = "set";
            List<string> listCmd_1 = new[] { "config", "antivirus", "settings" }.ToList();
            FGTNODE tnode_1 = this.OutputLORNELIO.FindTreeNode(this.CurrVdomRoot, strService, listCmd_1);
            if (tnode_1.nNodeType == LORNELIOConstants.Neither)
            {
                return;
            }
            // config antivirus settings, find "set default-db flow-based", remove it
            listCmd_1 = new[] { "set", "default-db" }.ToList();
            FGTNODE tnode_2 = this.OutputLORNELIO.LooseFindTreeNode(tnode_1.ChildBranch, strCmdSet, listCmd_1);
            // listValue.Last() is the last word of the command, so for "set default-db flow-based"
            // it is "flow-based". The Neither test comes first and || stops there, so Last() is
            // never read from a node that was not found.
            if (tnode_2.nNodeType == LORNELIOConstants.Neither
                || tnode_2.listValue.Last() != "flow-based")
            { // no such option, nothing needs to do
                return;
            }
            // it is "flow-based", remove it
            this.OutputLORNELIO.RemoveTreeNode(tnode_2);
            // find "config antivirus profile", the protocol, set "set inspection-mode flow-based"
            listCmd_1 = new[] { "config", "antivirus", "profile" }.ToList();
            // The profile section is only looked up after default-db has been removed, so when no
            // profile section exists the flow-based default is gone and nothing replaces it.
            FGTNODE tnode_3 = this.OutputLORNELIO.FindTreeNode(this.CurrVdomRoot, strService, listCmd_1);
            if (tnode_3.nNodeType == LORNELIOConstants.Neither)
            {
                return;
            }
            // set each protocol
            listCmd_1 = new[] { "set", "inspection-mode", "flow-based" }.ToList();

            // The same three-word listCmd_1 is passed to CreateLeafNode for every Root entry, and
            // position 0 puts the new inspection-mode command ahead of the entry's existing
            // commands.
            foreach (FGTNODE vnode in tnode_3.ChildBranch.listChild)
            {
                if (vnode.nNodeType != LORNELIOConstants.Root)
                {
                    continue;
                }
                // set "set inspection-mode flow-based"
                this.OutputLORNELIO.CreateLeafNode(vnode, strCmdSet, listCmd_1, 0);
            }

        }

        // config application list
        public void ConvertConfig_Application_List50()
        {
            // Deletes "set log" from each entry of the application list section. A missing section
            // returns before any entry is visited.
            string strService = "config";
            List<string> listCmd_1 = new []{ "config", "application", "list" }.ToList();
            FGTNODE tnode_1 = this.OutputLORNELIO.FindTreeNode(this.CurrVdomRoot, strService, listCmd_1);
            if (tnode_1.nNodeType == LORNELIOConstants.Neither)
            {
                return;
            }
            // strService changes from "config" to "set" once the section is found, so the same
            // variable serves first as the key for the section lookup and then as the key for the
            // per-entry removals.
            strService = "set";
            // remove "set log"
            listCmd_1 = new[]{ "set", "log"}.ToList();
            foreach (FGTNODE vnode in tnode_1.ChildBranch.listChild)
            {
                if (vnode.nNodeType != LORNELIOConstants.Root)
                {
                    continue;
                }
                this.OutputLORNELIO.LooseFindAndRemoveNode(vnode.ChildBranch, strService, listCmd_1);
            }
        }
        // config dlp compound, remove it
        public void ConvertConfig_Dlp_Compound()
        {
            // Drops the whole dlp compound section from CurrVdomRoot in one call; there is no
            // per-entry handling because nothing inside it is carried over.
            string strService = "config";
            List<string> listCmd_1 = new[] { "config", "dlp", "compound" }.ToList();
            // remove config dlp compound
            this.OutputLORNELIO.FindAndRemoveNode(this.CurrVdomRoot, strService, listCmd_1);
        }
        // config dlp filepattern
        public void ConvertConfig_Dlp_Filepattern()
        {
            // Walks two levels: each filepattern entry, then the entries inside its own "config
            // entries" subsection. From every inner entry the "set action" and "set active"
            // commands are removed; nothing is added in their place.
            string strService = "config";
            string strCmdSet = "set";
            List<string> listCmd_1 = new[] { "config", "dlp", "filepattern" }.ToList();
            FGTNODE tnode_1 = this.OutputLORNELIO.FindTreeNode(this.CurrVdomRoot, strService, listCmd_1);
            if (tnode_1.nNodeType == LORNELIOConstants.Neither)
            {
                return;
            }
            // remove
            List<string> listCmd_2 = new[] { "config", "entries" }.ToList();
            List<string> listCmd_3 = new[] { "set", "action" }.ToList();
            List<string> listCmd_4 = new[] { "set", "active" }.ToList();
            // Outer loop over filepattern entries. An entry with no "config entries" subsection is
            // skipped by the continue below, so only the entries that have one are descended into.
            foreach (FGTNODE vnode in tnode_1.ChildBranch.listChild)
            {
                if (vnode.nNodeType != LORNELIOConstants.Root)
                {
                    continue;
                }
                // The lookup is limited to vnode.ChildBranch, so each pattern's own "config
                // entries" is found and not the first one in the tree.
                FGTNODE tnode_2 = this.OutputLORNELIO.FindTreeNode(vnode.ChildBranch, strService, listCmd_2);
                if (tnode_2.nNodeType == LORNELIOConstants.Neither)
                {
                    continue;
                }
                foreach (FGTNODE wnode in tnode_2.ChildBranch.listChild)
                {
                    if (wnode.nNodeType != LORNELIOConstants.Root)
                    {
                        continue;
                    }
                    // Both removals run on every inner Root entry. Each key holds only the command
                    // name, so the commands are located by name rather than by a particular value.
                    this.OutputLORNELIO.LooseFindAndRemoveNode(wnode.ChildBranch, strCmdSet, listCmd_3);
                    this.OutputLORNELIO.LooseFindAndRemoveNode(wnode.ChildBranch, strCmdSet, listCmd_4);
                } // wnode
            } // vnode
        }
        // config dlp rule
        public void ConvertConfig_Dlp_Rule()
        {
            // Two parts run in order. First the whole dlp rule section is deleted and a warning is
            // logged; then every dlp sensor entry is stripped down to its "set comment" line, and
            // a second warning is logged. If the rule section is missing, the early return also
            // skips the sensor part entirely.
            string strService = "config";
            string strCmdSet = "set";
            List<string> listCmd_1 = new[] { "config", "dlp", "rule" }.ToList();
            FGTNODE tnode_1 = this.OutputLORNELIO.FindTreeNode(this.CurrVdomRoot, strService, listCmd_1);
            if (tnode_1.nNodeType == LORNELIOConstants.Neither)
            {
                return;
            }
            // remove the rule section
            // there is no relative section in v5.0
            this.OutputLORNELIO.RemoveTreeNode(tnode_1);
            // The entry records an "Unsupported" reason and the message text, stamped with the
            // current short time; it is added under the domain from
            // ConverterManager.GetCurrentDomain() at level "Warning". The same five-argument
            // pattern is used for every warning in this class.
            ConversionLog cl_1 = new ConversionLog(4, DateTime.Now.ToShortTimeString(), "Unsupported", "Conversion of \"config dlp rule\" is not supported.", "");
            ConverterManager.Instance.ConversionLogs.AddLog(ConverterManager.Instance.GetCurrentDomain(), "Warning", cl_1);

            // config dlp sensor
            listCmd_1 = new[] { "config", "dlp", "sensor" }.ToList();
            // The sensor section is looked up only now, after the rule section is gone; a missing
            // sensor section returns before the second warning is written.
            FGTNODE tnode_4 = this.OutputLORNELIO.FindTreeNode(this.CurrVdomRoot, strService, listCmd_1);
            if (tnode_4.nNodeType == LORNELIOConstants.Neither)
            {
                return;
            }

            // remove some commands of each protocol
            // keep only "set comment" among the set commands, remove the config sections
            foreach (FGTNODE vnode in tnode_4.ChildBranch.listChild)
            {
                if (vnode.nNodeType != LORNELIOConstants.Root)
                {
                    continue;
                }
                // Nodes to delete are gathered first and removed only after the scan of
                // vnode.ChildBranch.listChild finishes, so that list is not changed while the
                // foreach is still walking it.
                List<FGTNODE> listToRemove = new List<FGTNODE>();
                foreach (FGTNODE tnode_5 in vnode.ChildBranch.listChild)
                {
                    if (tnode_5.strKey == strCmdSet)
                    { // keep "set comment" only
                        // A set node survives only when it has more than two words and the second
                        // word is "comment". Example: set comment "x" has three words and [1] is
                        // comment, so it stays; a bare set comment has two words and is removed;
                        // set status enable fails the name test and is removed. The Count test
                        // comes first, so [1] is only read when the list is long enough.
                        if (tnode_5.listValue.Count <= 2
                            || tnode_5.listValue[1] != "comment")
                        {
                            listToRemove.Add(tnode_5);
                            continue;
                        }
                    }
                    else if (tnode_5.strKey == strService)
                    { // find the other method
                        listToRemove.Add(tnode_5);
                        continue;
                    }
                } // tnode_5
                // The Count test only skips an empty loop; removals then proceed one by one
                // through RemoveTreeNode.
                if (listToRemove.Count > 0)
                {
                    foreach (FGTNODE wnode in listToRemove)
                    {
                        this.OutputLORNELIO.RemoveTreeNode(wnode);
                    }
                }
            } // vnode

            // Reached only when the sensor section exists, because the return at the sensor lookup
            // ends the method otherwise; so this second warning appears only if sensor entries
            // were actually trimmed.
            cl_1 = new ConversionLog(4, DateTime.Now.ToShortTimeString(), "Unsupported", "Conversion of \"config dlp sensor\" is not supported.", "");
            ConverterManager.Instance.ConversionLogs.AddLog(ConverterManager.Instance.GetCurrentDomain(), "Warning", cl_1);

        }


        // config endpoint-control app-detect rule-list
        // remove it
        public void ConvertConfig_EndpointControl_AppDetect_RuleList()
        {
            // The four-word key drops the whole app-detect rule-list section from CurrVdomRoot in
            // one call, with no per-entry handling.
            string strService = "config";
            List<string> listCmd_1 = new[] { "config", "endpoint-control", "app-detect", "rule-list" }.ToList();
            // remove config endpoint-control app-detect rule-list
            this.OutputLORNELIO.FindAndRemoveNode(this.CurrVdomRoot, strService, listCmd_1);
        }

        // config endpoint-control profile
        public void ConvertConfig_EndpointControl_Profile()
        {
            // Rearranges each profile entry and then deletes the whole endpoint-control profile
            // section, logging a warning. The net output is that the section is removed and the
            // warning recorded.
            string strService = "config";
            List<string> listCmd_1 = new[] { "config", "endpoint-control", "profile" }.ToList();
            FGTNODE tnode_1 = this.OutputLORNELIO.FindTreeNode(this.CurrVdomRoot, strService, listCmd_1);
            if (tnode_1.nNodeType == LORNELIOConstants.Neither)
            {
                return;
            }
            // "set replacemsg-override-group" should be put on the top of its edit section
            strService = "set";
            List<string> listRMegso = new[] { "set", "replacemsg-override-group" }.ToList();
            foreach (FGTNODE vnode in tnode_1.ChildBranch.listChild)
            {
                if (vnode.nNodeType != LORNELIOConstants.Root)
                {
                    continue;
                }
                // The replacemsg-override-group node is found before the RemoveRange below, so the
                // reference is kept and can be put back after the entry's leading children are
                // cleared.
                FGTNODE tnode_2 = this.OutputLORNELIO.LooseFindTreeNode(vnode.ChildBranch, strService, listRMegso);
                // RemoveRange(0, LastLeafIndex) drops every child in front of index LastLeafIndex
                // and keeps the ones from that index on. Example: an entry with five children and
                // a LastLeafIndex of 4 loses the first four and keeps the last one.
                vnode.ChildBranch.listChild.RemoveRange(0, vnode.LastLeafIndex);
                // A type at or below Neither means the entry had no replacemsg-override-group
                // command; the entry is then left with only the children the RemoveRange kept.
                if (tnode_2.nNodeType <= LORNELIOConstants.Neither)
                {
                    continue;
                }
                // The found command goes back in at position 0, ahead of whatever children were
                // kept.
                this.OutputLORNELIO.InsertTreeNode(vnode, tnode_2, 0);
            }// vnode

            // remove "config endpoint-control profile"
            this.OutputLORNELIO.RemoveTreeNode(tnode_1);
            // Logged after the section is removed; the message names the endpoint-control profile
            // path so the output can be checked by hand.
            ConversionLog cl_1 = new ConversionLog(4, DateTime.Now.ToShortTimeString(), "Unsupported", "Conversion of \"config endpoint-control profile\" is not supported.", "");
            ConverterManager.Instance.ConversionLogs.AddLog(ConverterManager.Instance.GetCurrentDomain(), "Warning", cl_1);
        }

        // config firewall interface-policy
        // DoS - SKIP
        public void ConvertConfig_Firewall_InterfacePolicy()
        {
            // Runs the same per-entry conversion on the IPv4 interface policy section and then on
            // the IPv6 one. Each is looked up independently from CurrVdomRoot, so either may be
            // missing without affecting the other.
            string strService = "config";
            List<string> listCmd_1 = new[] { "config", "firewall", "interface-policy" }.ToList();
            FGTNODE tnode_1 = this.OutputLORNELIO.FindTreeNode(this.CurrVdomRoot, strService, listCmd_1);
            // config firewall interface-policy for ip
            if (tnode_1.nNodeType != LORNELIOConstants.Neither)
            {
                this.ConvertConfig_Firewall_InterfacePolicy_Content(tnode_1);
            }

            // config firewall interface-policy6 for ipv6
            listCmd_1 = new[] { "config", "firewall", "interface-policy6" }.ToList();
            // tnode_1 is reused for the IPv6 section; the IPv4 pass above has already finished
            // with it.
            tnode_1 = this.OutputLORNELIO.FindTreeNode(this.CurrVdomRoot, strService, listCmd_1);
            if (tnode_1.nNodeType != LORNELIOConstants.Neither)
            {
                this.ConvertConfig_Firewall_InterfacePolicy_Content(tnode_1);
            }

        }

        public void ConvertConfig_Firewall_InterfacePolicy_Content(FGTNODE Node_Config)
        {
            // For each Root policy entry of Node_Config: an ips-DoS-status command is removed and
            // the entry is remembered; the service value is then rewritten. After the loop every
            // remembered entry is handed to Convert_Ips_DoS together with a DoS-policy section
            // found or created beside Node_Config, and that call removes the policy entry itself.
            string strCmdSet = "set";
            List<string> listServ = new []{ "set", "service" }.ToList();
            List<string> listDos = new[] { "set", "ips-DoS-status" }.ToList();
            List<FGTNODE> listNeedDos = new List<FGTNODE>();
            FGTNODE tnode_dos, tnode_serv;
            foreach (FGTNODE vnode in Node_Config.ChildBranch.listChild)
            {
                if (vnode.nNodeType != LORNELIOConstants.Root)
                {
                    continue;
                }
                // The key holds only the two words set ips-DoS-status, so the command is found
                // whatever value follows it.
                tnode_dos = this.OutputLORNELIO.LooseFindTreeNode(vnode.ChildBranch, strCmdSet, listDos);
                // Entries are only collected here. Convert_Ips_DoS ends by removing the policy
                // node, so calling it inside this foreach would alter the very list the loop is
                // walking.
                if (tnode_dos.nNodeType > LORNELIOConstants.Neither)
                {
                    this.OutputLORNELIO.RemoveTreeNode(tnode_dos);
                    listNeedDos.Add(vnode);
                }
                //service
                tnode_serv = this.OutputLORNELIO.LooseFindTreeNode(vnode.ChildBranch, strCmdSet, listServ);
                // A missing service command ends this entry's work; the service rewrite is the
                // last step of the loop body, so nothing else is skipped.
                if (tnode_serv.nNodeType <= LORNELIOConstants.Neither)
                { 
                    continue;
                }
                // "ANY" is matched with its quote characters included. When it is present
                // RenameOption is given "\"ALL\"". The else-if means that when both ANY and
                // ICMP_ANY are present only the ANY branch runs.
                if (tnode_serv.listValue.Contains("\"ANY\""))
                {
                    this.OutputLORNELIO.RenameOption(tnode_serv, "\"ALL\"");
                }
                else if (tnode_serv.listValue.Contains("\"ICMP_ANY\""))
                {
                    // List.Remove drops only the first occurrence, and the replacement is appended
                    // at the end, so the word's position changes. Example: set service "HTTP"
                    // "ICMP_ANY" "DNS" becomes set service "HTTP" "DNS" "ALL_ICMP".
                    tnode_serv.listValue.Remove("\"ICMP_ANY\"");
                    // Appending after removal keeps the word count the same; only the order of
                    // words differs from the original command.
                    tnode_serv.listValue.Add("\"ALL_ICMP\"");
                }

            }// vnode
            // The DoS-policy section is only found or created when at least one entry carried
            // ips-DoS-status, so configs without it gain no empty section.
            if (listNeedDos.Count > 0)
            {
                strCmdSet = "config";
                List<string> listDos_1 = new[] { "config", "firewall", "DoS-policy" }.ToList();
                // strCmdSet now holds "config" and acts as the key. The section is placed in
                // Node_Config's ParentBranch at Node_Config.LocationIndex, that is, at the policy
                // section's own position in the same parent.
                FGTNODE tnode_chk1 = this.OutputLORNELIO.FindOrCreateConfigNode(Node_Config.ParentBranch, strCmdSet, listDos_1, Node_Config.LocationIndex);
                foreach (FGTNODE vnode in listNeedDos)
                {
                    // Each call reads the policy entry, builds the DoS-policy edit from it and
                    // then deletes the entry; the loop walks listNeedDos, not the section's child
                    // list, so the deletions do not disturb it.
                    this.Convert_Ips_DoS(tnode_chk1, vnode);
                }

            }

        }

        // config firewall mms-profile
        public void ConvertConfig_Firewall_MmsProfile()
        {
            // Removes the single option word strict-file from the value lists of "set mm1" and
            // "set mm7" in every MMS profile entry, leaving any other words of those commands in
            // place.
            string strService = "config";
            List<string> listCmd_1 = new[] { "config", "firewall", "mms-profile" }.ToList();
            FGTNODE tnode_1 = this.OutputLORNELIO.FindTreeNode(this.CurrVdomRoot, strService, listCmd_1);
            if (tnode_1.nNodeType == LORNELIOConstants.Neither)
            {
                return;
            }
            strService = "set";
            List<string> listMMS1 = new[] { "set", "mm1" }.ToList();
            List<string> listMMS7 = new[] { "set", "mm7" }.ToList();
            // listOpts holds option words to strip, not a command; FindAndRemoveOptions is given
            // the command key and this list separately.
            List<string> listOpts = new[] { "strict-file" }.ToList();
            foreach (FGTNODE vnode in tnode_1.ChildBranch.listChild)
            {
                if (vnode.nNodeType != LORNELIOConstants.Root)
                {
                    continue;
                }
                // Both commands are handled per entry with the same option list, so each entry's
                // mm1 and mm7 lose strict-file independently.
                this.OutputLORNELIO.FindAndRemoveOptions(vnode.ChildBranch, strService, listMMS1, listOpts);
                this.OutputLORNELIO.FindAndRemoveOptions(vnode.ChildBranch, strService, listMMS7, listOpts);
            }
        }
        // config firewall multicast-policy
        // rename set nat to set snat
        public void ConvertConfig_Firewall_MulticastPolicy()
        {
            // Renames the field of "set nat" to snat in every multicast policy entry; values are
            // not touched and entries without the command are unchanged.
            string strService = "config";
            List<string> listCmd_1 = new[] { "config", "firewall", "multicast-policy" }.ToList();
            FGTNODE tnode_1 = this.OutputLORNELIO.FindTreeNode(this.CurrVdomRoot, strService, listCmd_1);
            if (tnode_1.nNodeType == LORNELIOConstants.Neither)
            {
                return;
            }
            strService = "set";
            List<string> listName = new[] { "set", "nat" }.ToList();
            foreach (FGTNODE vnode in tnode_1.ChildBranch.listChild)
            {
                if (vnode.nNodeType != LORNELIOConstants.Root)
                {
                    continue;
                }
                // The call is scoped to the entry's own ChildBranch, so each entry is renamed
                // independently and a miss in one entry does not affect the others.
                this.OutputLORNELIO.FindAndRenameField(vnode.ChildBranch, strService, listName, "snat");
            }
        } // end function
        // config firewall policy
        // DoS, Tested
        // authentication method
        // log setting
        // others
        public void ConvertConfig_Firewall_Policy50()
        {
            // Same dispatch as the interface-policy step: the shared _Content conversion runs on
            // the IPv4 policy section and then on the IPv6 one, each only if found.
            string strService = "config";
            List<string> listCmd_1 = new[] { "config", "firewall", "policy" }.ToList();
            FGTNODE tnode_1 = this.OutputLORNELIO.FindTreeNode(this.CurrVdomRoot, strService, listCmd_1);

            // config firewall policy for ip
            if (tnode_1.nNodeType != LORNELIOConstants.Neither)
            {
                this.ConvertConfig_Firewall_Policy50_Content(tnode_1);
            }

            // config firewall policy6 for ipv6
            listCmd_1 = new[] { "config", "firewall", "policy6" }.ToList();
            tnode_1 = this.OutputLORNELIO.FindTreeNode(this.CurrVdomRoot, strService, listCmd_1);
            if (tnode_1.nNodeType != LORNELIOConstants.Neither)
            {
                this.ConvertConfig_Firewall_Policy50_Content(tnode_1);
            }

        }
        public void ConvertConfig_Firewall_Policy50_Content(FGTNODE Node_Config)
        { 
            // For each Root policy entry, runs these rewrites in order: auth-method renamed by its
            // value, three dynamic-profile commands dropped, ips-DoS-status removed with the entry
            // remembered, logtraffic enable changed, tcp-reset renamed, service value rewritten.
            // Remembered entries then go through Convert_Ips_DoS, which builds DoS-policy edits
            // and deletes those entries.
            string strCmdSet = "set";
            List<string> listAuth = new []{ "set", "auth-method" }.ToList();
            List<string> listDPro = new []{ "set", "dynamic-profile" }.ToList();
            List<string> listDPrG = new[] { "set", "dynamic-profile-group" }.ToList();
            List<string> listDPrA = new[] { "set", "dynamic-profile-access" }.ToList();
            List<string> listDos = new[] { "set", "ips-DoS-status" }.ToList();
            List<string> listLog = new[] { "set", "logtraffic", "enable" }.ToList();
            List<string> listTcpReset = new[] { "set", "tcp-reset" }.ToList();
            List<string> listServ = new[] { "set", "service" }.ToList();
            List<FGTNODE> listNeedDos = new List<FGTNODE>();
            FGTNODE tnode_auth, tnode_dos, tnode_log, tnode_serv;
            foreach (FGTNODE vnode in Node_Config.ChildBranch.listChild)
            {
                if (vnode.nNodeType != LORNELIOConstants.Root)
                {
                    continue;
                }

                // The key holds only set auth-method, so the command is found with any value; the
                // value then decides the new field name.
                tnode_auth = this.OutputLORNELIO.LooseFindTreeNode(vnode.ChildBranch, strCmdSet, listAuth);
                if (tnode_auth.nNodeType > LORNELIOConstants.Neither)
                {
                    // Only the field name changes and the value stays. Example: set auth-method
                    // fsso becomes set sso-auth-method fsso; any other value, for example basic,
                    // gives set active-auth-method basic.
                    string strAuth = tnode_auth.listValue.Last();
                    if (strAuth == "fsso")
                    { 
                        this.OutputLORNELIO.RenameField(tnode_auth, "sso-auth-method");
                    }
                    else
                    { 
                        this.OutputLORNELIO.RenameField(tnode_auth, "active-auth-method");
                    }
                }

                // The three dynamic-profile variants are removed independently, each by its
                // two-word key, so an entry may lose any subset of them.
                this.OutputLORNELIO.LooseFindAndRemoveNode(vnode.ChildBranch, strCmdSet, listDPro);
                this.OutputLORNELIO.LooseFindAndRemoveNode(vnode.ChildBranch, strCmdSet, listDPrG);
                this.OutputLORNELIO.LooseFindAndRemoveNode(vnode.ChildBranch, strCmdSet, listDPrA);

                // As in the interface-policy step, the entry is only remembered here; its removal
                // happens later inside Convert_Ips_DoS, after this loop has finished walking the
                // list.
                tnode_dos = this.OutputLORNELIO.LooseFindTreeNode(vnode.ChildBranch, strCmdSet, listDos);
                if (tnode_dos.nNodeType > LORNELIOConstants.Neither)
                {
                    this.OutputLORNELIO.RemoveTreeNode(tnode_dos);
                    listNeedDos.Add(vnode);
                }
                // FindTreeNode is given the full three words set logtraffic enable, and
                // RenameOption is then given "all" for that node; logtraffic commands with another
                // value are not passed to RenameOption here.
                tnode_log = this.OutputLORNELIO.FindTreeNode(vnode.ChildBranch, strCmdSet, listLog);
                if (tnode_log.nNodeType > LORNELIOConstants.Neither)
                { 
                    this.OutputLORNELIO.RenameOption(tnode_log, "all");
                }
                // tcp-reset
                this.OutputLORNELIO.FindAndRenameField(vnode.ChildBranch, strCmdSet, listTcpReset, "send-deny-packet");
                //service
                tnode_serv = this.OutputLORNELIO.LooseFindTreeNode(vnode.ChildBranch, strCmdSet, listServ);
                // Missing service ends this entry's work; the service rewrite is the last step, so
                // no other rewrite is skipped for the entry.
                if (tnode_serv.nNodeType <= LORNELIOConstants.Neither)
                { 
                    continue;
                }
                // Same rule as the interface variant: quoted ANY is passed to RenameOption as
                // quoted ALL, otherwise quoted ICMP_ANY is removed and quoted ALL_ICMP appended at
                // the end of the value list.
                if (tnode_serv.listValue.Contains("\"ANY\""))
                {
                    this.OutputLORNELIO.RenameOption(tnode_serv, "\"ALL\"");
                }
                else if (tnode_serv.listValue.Contains("\"ICMP_ANY\""))
                {
                    tnode_serv.listValue.Remove("\"ICMP_ANY\"");
                    tnode_serv.listValue.Add("\"ALL_ICMP\"");
                }

            }// vnode
            if (listNeedDos.Count > 0)
            {
                strCmdSet = "config";
                List<string> listDos_1 = new[] { "config", "firewall", "DoS-policy" }.ToList();
                // Found or created in the policy section's parent at the policy section's
                // LocationIndex, so the IPv4 and IPv6 passes both use the same config firewall
                // DoS-policy section when they share a parent.
                FGTNODE tnode_chk1 = this.OutputLORNELIO.FindOrCreateConfigNode(Node_Config.ParentBranch, strCmdSet, listDos_1, Node_Config.LocationIndex);
                foreach (FGTNODE vnode in listNeedDos)
                { 
                    this.Convert_Ips_DoS(tnode_chk1, vnode);
                }
                
            }

        }
        // config firewall profile-protocol-options
        // ftps, https, imaps, pop3s, smtps, ssl-server
        // one vdom can have several profile protocols
        // so I have to convert it at once
        public void ConvertConfig_Firewall_ProfileProtocolOptions50()
        {
            // Pulls the six per-protocol subsections (ftps, https, imaps, pop3s, smtps,
            // ssl-server) out of every protocol-options profile, groups them by profile name, and
            // builds a new deep-inspection-options section right after the profile section with
            // one edit per profile. Policies carrying a protocol-options profile then get a
            // deep-inspection-options line. "set ssl-invalid-server-cert-log" is dropped with a
            // warning.
            string strService = "config";
            List<string> listCmd_1 = new[] { "config", "firewall", "profile-protocol-options" }.ToList();
            FGTNODE tnode_1 = this.OutputLORNELIO.FindTreeNode(this.CurrVdomRoot, strService, listCmd_1);
            if (tnode_1.nNodeType == LORNELIOConstants.Neither)
            {
                return;
            }
            List<string> listCmd_2 = new[] { "set", "ssl-invalid-server-cert-log" }.ToList();
            List<string> listCmd_3 = new[] { "config", "ftps" }.ToList();
            List<string> listCmd_4 = new[] { "config", "https" }.ToList();
            List<string> listCmd_5 = new[] { "config", "imaps" }.ToList();
            List<string> listCmd_6 = new[] { "config", "pop3s" }.ToList();
            List<string> listCmd_7 = new[] { "config", "smtps" }.ToList();
            List<string> listCmd_8 = new[] { "config", "ssl-server" }.ToList();
            // key: profile-protocol-options name, for insert after
            // value: the collection of removed command
            Dictionary<string, List<FGTNODE>> dicRemovedCmd = new Dictionary<string, List<FGTNODE>>();
            // dicRemovedCmd maps the last word of a profile's edit line to the subsections taken
            // from it. Dictionary.Add throws ArgumentException on a repeated key, so profile names
            // must be unique within the section.
            FGTNODE tnode_3;
            List<FGTNODE> listRemoved;
            // current vdom edit.Value.Last() is its profile name
            // remove commands and record it
            foreach (FGTNODE vnode in tnode_1.ChildBranch.listChild)
            {
                if (vnode.nNodeType != LORNELIOConstants.Root)
                {
                    continue;
                }
                // A fresh list per profile; it is stored only if something was removed, so
                // profiles with none of the six subsections get no deep-inspection edit.
                listRemoved = new List<FGTNODE>();
                
                // ssl-invalid-server-cert-log
                strService = "set";
                // strService was switched to "set" for this lookup and is switched back to
                // "config" for the six subsection lookups that follow.
                tnode_3 = this.OutputLORNELIO.LooseFindTreeNode(vnode.ChildBranch, strService, listCmd_2);
                if (tnode_3.nNodeType > LORNELIOConstants.Neither)
                { // remove
                    this.OutputLORNELIO.RemoveTreeNode(tnode_3);
                    ConversionLog cl_1 = new ConversionLog(4, DateTime.Now.ToShortTimeString(), "Unsupported", "Conversion of \"set ssl-invalid-server-cert-log\" in \"config firewall profile-protocol-options\" is not supported.", "");
                    ConverterManager.Instance.ConversionLogs.AddLog(ConverterManager.Instance.GetCurrentDomain(), "Warning", cl_1);
                } // ssl-invalid-server-cert-log

                // ftps
                strService = "config";
                // Each found subsection is removed from the profile but the node is kept in
                // listRemoved; the same node objects are later converted and inserted under the
                // new section.
                tnode_3 = this.OutputLORNELIO.FindTreeNode(vnode.ChildBranch, strService, listCmd_3);
                if (tnode_3.nNodeType > LORNELIOConstants.Neither)
                {
                    this.OutputLORNELIO.RemoveTreeNode(tnode_3);
                    listRemoved.Add(tnode_3);
                } // ftps
                // https
                tnode_3 = this.OutputLORNELIO.FindTreeNode(vnode.ChildBranch, strService, listCmd_4);
                if (tnode_3.nNodeType > LORNELIOConstants.Neither)
                {
                    this.OutputLORNELIO.RemoveTreeNode(tnode_3);
                    listRemoved.Add(tnode_3);
                } // https
                // imaps
                tnode_3 = this.OutputLORNELIO.FindTreeNode(vnode.ChildBranch, strService, listCmd_5);
                if (tnode_3.nNodeType > LORNELIOConstants.Neither)
                {
                    this.OutputLORNELIO.RemoveTreeNode(tnode_3);
                    listRemoved.Add(tnode_3);
                } // imaps
                // pop3s
                tnode_3 = this.OutputLORNELIO.FindTreeNode(vnode.ChildBranch, strService, listCmd_6);
                if (tnode_3.nNodeType > LORNELIOConstants.Neither)
                {
                    this.OutputLORNELIO.RemoveTreeNode(tnode_3);
                    listRemoved.Add(tnode_3);
                } // pop3s
                // smtps
                tnode_3 = this.OutputLORNELIO.FindTreeNode(vnode.ChildBranch, strService, listCmd_7);
                if (tnode_3.nNodeType > LORNELIOConstants.Neither)
                {
                    this.OutputLORNELIO.RemoveTreeNode(tnode_3);
                    listRemoved.Add(tnode_3);
                } // smtps
                // ssl-server
                tnode_3 = this.OutputLORNELIO.FindTreeNode(vnode.ChildBranch, strService, listCmd_8);
                if (tnode_3.nNodeType > LORNELIOConstants.Neither)
                {
                    this.OutputLORNELIO.RemoveTreeNode(tnode_3);
                    listRemoved.Add(tnode_3);
                } // ssl-server
                // Order inside listRemoved follows the lookup order above: ftps, https, imaps,
                // pop3s, smtps, ssl-server, whichever are present.
                if (listRemoved.Count > 0)
                {
                    // The key is the profile's edit name as its last word, e.g. edit "default"
                    // gives the key "default" with its quote characters as stored.
                    string strProfileName = vnode.listValue.Last();
                    dicRemovedCmd.Add(strProfileName, listRemoved);
                }
            }// vnode
                

            // insert the gotten information into 
            // config firewall deep-inspection-options
            List<string> listCmd_9 = new[] { "config", "firewall", "deep-inspection-options" }.ToList();
            // Nothing is created when no profile had any of the six subsections, and then no
            // policy gets a deep-inspection-options line either.
            if (dicRemovedCmd.Count > 0)
            {
                // create
                int n = tnode_1.LocationIndex + 1;
                // The new section is created in the profile section's parent at LocationIndex + 1,
                // directly after it. Example: a profile section at index 7 gives a
                // deep-inspection-options section at index 8.
                FGTNODE obj = this.OutputLORNELIO.CreateBlankConfigNode(tnode_1.ParentBranch, listCmd_9, n);
                n = 0;
                foreach (KeyValuePair<string, List<FGTNODE>> prot in dicRemovedCmd)
                {
                    // One edit per profile, named with the same key; n places them at 0, 1, 2 and
                    // so on in dictionary enumeration order.
                    FGTNODE tnode_4 = this.OutputLORNELIO.CreateBlankEditNode(obj, prot.Key, n);
                    int m = 0;
                    foreach (FGTNODE wnode in prot.Value)
                    {
                        // Each subsection is rewritten in place first, then inserted into the
                        // profile's edit at position m, which counts 0, 1, 2 in the order the
                        // subsections were collected.
                        this.ConvertConfig_Firewall_DeepInspectionOptions50(wnode);
                        this.OutputLORNELIO.InsertTreeNode(tnode_4, wnode, m++);
                    }
                    n += 1;
                }

                // insert "deep-inspection-options" to config firewall policy
                listCmd_9 = new[] { "config", "firewall", "policy" }.ToList();
                // strService still holds "config" here: the loop body last set it to "config"
                // before the subsection lookups, and at least one profile must have been visited
                // for the dictionary to be non-empty.
                tnode_1 = this.OutputLORNELIO.FindTreeNode(this.CurrVdomRoot, strService, listCmd_9);
                if (tnode_1.nNodeType != LORNELIOConstants.Neither)
                {
                    this.Insert_DeepInspectionOptions_ToPolicy(tnode_1);
                }
                listCmd_9 = new[] { "config", "firewall", "policy6" }.ToList();
                tnode_1 = this.OutputLORNELIO.FindTreeNode(this.CurrVdomRoot, strService, listCmd_9);
                if (tnode_1.nNodeType != LORNELIOConstants.Neither)
                {
                    this.Insert_DeepInspectionOptions_ToPolicy(tnode_1);
                }
            }// create
            
           

        }
        // convert each "profile-protocol-option" content 
        // to 5.0 version command
        // Node_Opts is its Node Object
        public void ConvertConfig_Firewall_DeepInspectionOptions50(FGTNODE Node_Opts)
        {
            // Rebuilds one protocol subsection in place. A Clone is taken first, the children
            // before LastLeafIndex are then removed from Node_Opts, and selected commands are read
            // back from the clone and inserted in a fixed order, with n as the next position:
            // ports, the option enable line, client-cert-request, unsupported-ssl. For ssl-server
            // the remaining commands are also inserted.
            FGTNODE tnode_chk = Node_Opts.Clone(Node_Opts.ParentBranch);
            // From here on every lookup reads tnode_chk, the Clone made just before this removal,
            // because Node_Opts itself has lost its leading children.
            Node_Opts.ChildBranch.listChild.RemoveRange(0, Node_Opts.LastLeafIndex);

            // set port
            string strCmdSet = "set";
            List<string> listPort = new[] { "set", "port" }.ToList();
            List<string> listOption = new[] { "set", "options" }.ToList();
            List<string> listCltCert = new[] { "set", "client-cert-request" }.ToList();
            List<string> listUnSup = new[] { "set", "unsupported-ssl" }.ToList();
            int n = 0;
            // set port is found by its two-word key, so any port list that follows is kept when
            // the field is renamed.
            FGTNODE tnode_1 = this.OutputLORNELIO.LooseFindTreeNode(tnode_chk.ChildBranch, strCmdSet, listPort);
            if (tnode_1.nNodeType > LORNELIOConstants.Neither)
            {
                // The field is renamed from port to ports and the node is inserted at position 0,
                // with n then advancing to 1.
                this.OutputLORNELIO.RenameField(tnode_1, "ports");
                this.OutputLORNELIO.InsertTreeNode(Node_Opts, tnode_1, n++);
            }

            // set options
            List<string> listCmd_1 = new List<string>();
            listCmd_1.Add("edit");
            // allow-invalid-server-cert
            FGTNODE tnode_2 = this.OutputLORNELIO.LooseFindTreeNode(tnode_chk.ChildBranch, strCmdSet, listOption);
            if (tnode_2.nNodeType > LORNELIOConstants.Neither)
            {
                // Only the last word of set options is tested. Example: set options
                // allow-invalid-server-cert ssl-ca-list yields only set ssl-ca-list enable; a last
                // word that is neither of the two names adds nothing.
                string strOpt = tnode_2.listValue.Last();
                if (strOpt == "allow-invalid-server-cert")
                {
                    List<string> listCmd_2 = new[] { "set", "allow-invalid-server-cert", "enable" }.ToList();
                    this.OutputLORNELIO.CreateLeafNode(Node_Opts, strCmdSet, listCmd_2, n++);
                }
                else if (strOpt == "ssl-ca-list")
                {
                    List<string> listCmd_2 = new[] { "set", "ssl-ca-list", "enable" }.ToList();
                    this.OutputLORNELIO.CreateLeafNode(Node_Opts, strCmdSet, listCmd_2, n++);
                }
            }
            
            
            // set client-cert-request
            tnode_2 = this.OutputLORNELIO.LooseFindTreeNode(tnode_chk.ChildBranch, strCmdSet, listCltCert);
            if (tnode_2.nNodeType > LORNELIOConstants.Neither)
            {
                // client-cert-request and unsupported-ssl are inserted unchanged, each at the next
                // position n, in that order.
                this.OutputLORNELIO.InsertTreeNode(Node_Opts, tnode_2, n++);
            }

            // set unsupported-ssl
            tnode_2 = this.OutputLORNELIO.LooseFindTreeNode(tnode_chk.ChildBranch, strCmdSet, listUnSup);
            if (tnode_2.nNodeType > LORNELIOConstants.Neither)
            {
                this.OutputLORNELIO.InsertTreeNode(Node_Opts, tnode_2, n++);
            }
            
            // set others
            if (tnode_chk.listValue.Last().Equals("ssl-server")
                && tnode_chk.ChildBranch != null)
            {
                // so far, the content type of the 5.0 and 4.3 ssl-server are same
                // just copy it
                int i = 0;
                // Only for the ssl-server subsection, every remaining child is inserted again
                // using its own counter i from 0, so these copies are placed from the top, ahead
                // of the commands placed above with n.
                foreach (FGTNODE wnode in tnode_chk.ChildBranch.listChild)
                {
                    // A child is copied when its type is above Neither and its first word is not
                    // "end"; the closing end line is left out of the copy.
                    if (wnode.nNodeType > LORNELIOConstants.Neither
                        && !wnode.listValue.First().Equals("end"))
                    {
                        this.OutputLORNELIO.InsertTreeNode(Node_Opts, wnode, i++);
                    }
                }
            }
        }
        // insert "set deep-inspection-options" to each "config firewall policy"
        public void Insert_DeepInspectionOptions_ToPolicy(FGTNODE Node_Config)
        {
            // Adds set deep-inspection-options "deep-inspection" to every Root policy entry that
            // has a set profile-protocol-options command. The value is the same fixed name for
            // every policy, not the name of the entry's profile.
            string strCmdSet = "set";
            List<string> lisProt = new []{ "set", "profile-protocol-options" }.ToList();
            foreach (FGTNODE vnode in Node_Config.ChildBranch.listChild)
            {
                if (vnode.nNodeType != LORNELIOConstants.Root)
                {
                    continue;
                }
                // if there is no profile-protocol-options, no need to insert
                FGTNODE tnode_1 = this.OutputLORNELIO.LooseFindTreeNode(vnode.ChildBranch, strCmdSet, lisProt);
                // Entries without a profile-protocol-options command are left as they are.
                if (tnode_1.nNodeType <= LORNELIOConstants.Neither)
                {
                    continue;
                }
                string strChkOpt = "set deep-inspection-options \"deep-inspection\"";
                // The command words are made by splitting the literal on single spaces into set,
                // deep-inspection-options and the quoted name; a value containing a space would be
                // split into several words.
                List<string> listChkOpt = strChkOpt.Split(' ').ToList();
                // Inserted at the entry's LastLeafIndex, so it follows the entry's existing
                // commands.
                this.OutputLORNELIO.CreateLeafNode(vnode, strCmdSet, listChkOpt, vnode.LastLeafIndex);
            }
        }
        // config firewall service explicit-web 
        // it only exists in v4.3
        // move it to "config firewall service custom"
        public void ConvertConfig_Firewall_Service_ExplicitWeb()
        {
            // Moves every entry of the explicit-web service section into the custom service
            // section, which is found or created at explicit-web's position, marking each entry
            // with explicit-proxy enable on the way; the explicit-web section is then deleted.
            string strService = "config";
            List<string> listCmd_1 = new[] { "config", "firewall", "service", "explicit-web" }.ToList();
            FGTNODE tnode_1 = this.OutputLORNELIO.FindTreeNode(this.CurrVdomRoot, strService, listCmd_1);
            if (tnode_1.nNodeType == LORNELIOConstants.Neither)
            {
                return;
            }

            // find config firewall service custom
            listCmd_1 = new[] { "config", "firewall", "service", "custom" }.ToList();
            // FindOrCreateConfigNode is given explicit-web's parent and LocationIndex, so a newly
            // created custom section takes the place where explicit-web stood.
            FGTNODE tnode_2 = this.OutputLORNELIO.FindOrCreateConfigNode(tnode_1.ParentBranch, strService, listCmd_1, tnode_1.LocationIndex);

            // set each edit section to tnode_2
            strService = "set";
            // strService now holds "set"; listCmd_2 is the fixed first command added to every
            // moved entry.
            List<string> listCmd_2 = new[] { "set", "explicit-proxy", "enable" }.ToList();
            List<string> listCmd_3, listCmd_4, listCmd_5, listCmd_6;
            FGTNODE tnode_3;
            foreach (FGTNODE vnode in tnode_1.ChildBranch.listChild)
            {
                if (vnode.nNodeType != LORNELIOConstants.Root)
                {
                    continue;
                }
                // set "set explicit-proxy enable"
                this.OutputLORNELIO.CreateLeafNode(vnode, strService, listCmd_2, 0);

                // set "set category XXX", "set protocol ALL", "set tcp-portrange 0-65535"
                if (vnode.listValue.Contains("\"webproxy\""))
                {
                    // The entry named "webproxy" (with quotes) gets three commands at positions 1,
                    // 2 and 3, right after explicit-proxy enable at 0: category "Web Proxy",
                    // protocol ALL and tcp-portrange 0-65535.
                    listCmd_3 = new[] { "set", "category", "\"Web Proxy\"" }.ToList();
                    this.OutputLORNELIO.CreateLeafNode(vnode, strService, listCmd_3, 1);
                    listCmd_4 = new[] { "set", "protocol", "ALL"}.ToList();
                    this.OutputLORNELIO.CreateLeafNode(vnode, strService, listCmd_4, 2);
                    listCmd_5 = new[] { "set", "tcp-portrange", "0-65535"}.ToList();
                    this.OutputLORNELIO.CreateLeafNode(vnode, strService, listCmd_5, 3);
                }
                else
                { // rename "set protocol" option
                    // Any other entry keeps its commands; only the value of its set protocol is
                    // passed to RenameOption as TCP/UDP/SCTP.
                    listCmd_6 = new[] { "set", "protocol" }.ToList();
                    tnode_3 = this.OutputLORNELIO.LooseFindTreeNode(vnode.ChildBranch, strService, listCmd_6);
                    if (tnode_3.nNodeType != LORNELIOConstants.Neither)
                    { 
                        // A missing protocol command leaves the entry with no protocol line; it is
                        // still moved below.
                        this.OutputLORNELIO.RenameOption(tnode_3, "TCP/UDP/SCTP");
                    }
                }

                // copy to tnode_2
                this.OutputLORNELIO.InsertTreeNode(tnode_2, vnode, tnode_2.LastLeafIndex);
            }
            // remove config firewall service explicit-web 
            this.OutputLORNELIO.RemoveTreeNode(tnode_1);
        }
        // config firewall service group-explicit-web
        // move it to config firewall service group
        public void ConvertConfig_Firewall_Service_GroupExplicitWeb()
        {
            // Moves every entry of the explicit-web service group section into the service group
            // section, found or created at the same position, each with explicit-proxy enable at
            // its top, then deletes the old section.
            string strService = "config";
            List<string> listCmd_1 = new[] { "config", "firewall", "service", "group-explicit-web" }.ToList();
            FGTNODE tnode_1 = this.OutputLORNELIO.FindTreeNode(this.CurrVdomRoot, strService, listCmd_1);
            if (tnode_1.nNodeType == LORNELIOConstants.Neither)
            {
                return;
            }

            // find config firewall service group
            listCmd_1 = new[] { "config", "firewall", "service", "group" }.ToList();
            // Placement works as in the explicit-web step: the old section's parent and
            // LocationIndex decide where a new group section goes.
            FGTNODE tnode_2 = this.OutputLORNELIO.FindOrCreateConfigNode(tnode_1.ParentBranch, strService, listCmd_1, tnode_1.LocationIndex);

            // set each edit section to tnode_2
            List<string> listCmd_2 = new[] { "set", "explicit-proxy", "enable" }.ToList();
            strService = "set";
            // Each entry is marked first and then inserted at the target's LastLeafIndex, which
            // appends after the entries already there.
            foreach (FGTNODE vnode in tnode_1.ChildBranch.listChild)
            {
                if (vnode.nNodeType != LORNELIOConstants.Root)
                {
                    continue;
                }
                // set "set explicit-proxy enable"
                this.OutputLORNELIO.CreateLeafNode(vnode, strService, listCmd_2, 0);

                // copy to tnode_2
                this.OutputLORNELIO.InsertTreeNode(tnode_2, vnode, tnode_2.LastLeafIndex);
            }
            // remove config firewall service group-explicit-web 
            this.OutputLORNELIO.RemoveTreeNode(tnode_1);
        }
        // config firewall service category
        public void ConvertConfig_Firewall_Service_Category()
        {
            // 這個 tab_category 是自訂的，我必須先判斷這個位置是不是global
            if (this.CurrVdomRoot.associateNode != null)
            {
                // CurrVdomRoot's associateNode is the node owning that root. When it is a config
                // node whose last word is global, the step returns, so the category table is only
                // added in vdom roots or in configs with no global section.
                FGTNODE tnode_assoc = this.CurrVdomRoot.associateNode;
                if (tnode_assoc.strKey == "config"
                    && tnode_assoc.listValue.Last() == "global")
                {
                    return; // skip
                }
            }
            #region code
            // tab_category holds the whole category section as configuration text, indented as it
            // would appear in a file; it is parsed below instead of being built node by node.
            string[] tab_category =
            {
                "config firewall service category",
                "    edit \"General\"",
                "        set comment \"General services.\"",
                "    next",
                "    edit \"Web Access\"",
                "        set comment \"Web access.\"",
                "    next",
                "    edit \"File Access\"",
                "        set comment \"File access.\"",
                "    next",
                "    edit \"Email\"",
                "        set comment \"Email services.\"",
                "    next",
                "    edit \"Network Services\"",
                "        set comment \"Network services.\"",
                "    next",
                "    edit \"Authentication\"",
                "        set comment \"Authentication service.\"",
                "    next",
                "    edit \"Remote Access\"",
                "        set comment \"Remote access.\"",
                "    next",
                "    edit \"Tunneling\"",
                "        set comment \"Tunneling service.\"",
                "    next",
                "    edit \"VoIP, Messaging & Other Applications\"",
                "        set comment \"VoIP, messaging, and other applications.\"",
                "    next",
                "    edit \"Web Proxy\"",
                "        set comment \"Explicit web proxy.\"",
                "    next",
                "end"
            };
            #endregion
            string strService = "config";
            // The insert position is chosen from the firewall policy section: when it exists, n is
            // its LocationIndex; otherwise n is one less than the root's child count.
            List<string> listCmd = new[] { "config", "firewall", "policy" }.ToList();
            FGTNODE tnode_1 = this.OutputLORNELIO.FindTreeNode(this.CurrVdomRoot, strService, listCmd);
            int n;
            // Any type above Neither counts as found here.
            if (tnode_1.nNodeType > LORNELIOConstants.Neither)
            {
                n = tnode_1.LocationIndex;
            }
            else
            {
                // With no policy section, Count - 1 targets the slot before the root's last child.
                n = this.CurrVdomRoot.listChild.Count - 1;
            }
            listCmd = new[] { "config", "firewall", "service", "category" }.ToList();
            // An existing category section is reused; only when none exists is one created at n.
            FGTNODE tnode_chk_1 = this.OutputLORNELIO.FindOrCreateConfigNode(this.CurrVdomRoot, strService, listCmd, n);
            //////////////////
            // Read tab_category to FGTOBJECT
            FGTOBJECT obj = new FGTOBJECT();
            // obj is a standalone FGTOBJECT, not attached to the tree, which receives the parsed
            // table.
            obj.height = 0;
            obj.listChild = new List<FGTNODE>();
            // Lines are joined with "\n", encoded as UTF-8 into a MemoryStream and read back
            // through a StreamReader so that ReadConfigFile can parse them like a file.
            string strTmp = string.Join("\n", tab_category);
            byte[] temp = System.Text.Encoding.UTF8.GetBytes(strTmp);
            System.IO.MemoryStream stream = new System.IO.MemoryStream(temp);
            System.IO.StreamReader reader = new System.IO.StreamReader(stream);
            this.OutputLORNELIO.ReadConfigFile(reader, obj);
            // 確定全部插入

            FGTNODE tnode_chk_2 = this.OutputLORNELIO.FindTreeNode(obj, strService, listCmd);
            // If parsing did not produce the category section, nothing is inserted.
            if (tnode_chk_2.nNodeType == LORNELIOConstants.Neither)
            {
                return;
            }
           

            // insert
            strService = "edit";
            foreach (FGTNODE vnode in tnode_chk_2.ChildBranch.listChild)
            {
                if (vnode.nNodeType != LORNELIOConstants.Root)
                {
                    continue;
                }
                // check whether this list is created
                FGTNODE createCateVal = this.OutputLORNELIO.FindTreeNode(tnode_chk_1.ChildBranch, strService, vnode.listValue);
                if (createCateVal.nNodeType != LORNELIOConstants.Neither)
                { // created
                    continue;
                }
                // New categories are appended at the section's LastLeafIndex, after the existing
                // entries.
                this.OutputLORNELIO.InsertTreeNode(tnode_chk_1, vnode, tnode_chk_1.LastLeafIndex);
            }
        }
    
        // config firewall service custom
        public void ConvertConfig_Firewall_Service_Predefined()
        {
            // 這個 tab_category 是自訂的，我必須先判斷這個位置是不是global
            if (this.CurrVdomRoot.associateNode != null)
            {
                // Same global-root check as the category step: nothing is added when CurrVdomRoot
                // belongs to config global.
                FGTNODE tnode_assoc = this.CurrVdomRoot.associateNode;
                if (tnode_assoc.strKey == "config"
                    && tnode_assoc.listValue.Last() == "global")
                {
                    return; // skip
                }
            }
            #region code
            // tab_custom holds the predefined custom services as configuration text, parsed the
            // same way as the category table. It includes the entries named "ALL" and "ALL_ICMP"
            // that the policy steps earlier in ConvertConfig write into service values, and uses
            // the category names from tab_category.
            string[] tab_custom =
            {
                "config firewall service custom",
                "    edit \"ALL\"",
                "        set category \"General\"",
                "        set protocol IP",
                "    next",
                "    edit \"ALL_TCP\"",
                "        set category \"General\"",
                "        set tcp-portrange 1-65535",
                "    next",
                "    edit \"ALL_UDP\"",
                "        set category \"General\"",
                "        set udp-portrange 1-65535",
                "    next",
                "    edit \"ALL_ICMP\"",
                "        set category \"General\"",
                "        set protocol ICMP",
                "        unset icmptype",
                "    next",
                "    edit \"ALL_ICMP6\"",
                "        set category \"General\"",
                "        set protocol ICMP6",
                "        unset icmptype",
                "    next",
                "    edit \"GRE\"",
                "        set category \"Tunneling\"",
                "        set protocol IP",
                "        set protocol-number 47",
                "    next",
                "    edit \"AH\"",
                "        set category \"Tunneling\"",
                "        set protocol IP",
                "        set protocol-number 51",
                "    next",
                "    edit \"ESP\"",
                "        set category \"Tunneling\"",
                "        set protocol IP",
                "        set protocol-number 50",
                "    next",
                "    edit \"AOL\"",
                "        set visibility disable",
                "        set tcp-portrange 5190-5194",
                "    next",
                "    edit \"BGP\"",
                "        set category \"Network Services\"",
                "        set tcp-portrange 179",
                "    next",
                "    edit \"DHCP\"",
                "        set category \"Network Services\"",
                "        set udp-portrange 67-68",
                "    next",
                "    edit \"DNS\"",
                "        set category \"Network Services\"",
                "        set tcp-portrange 53",
                "        set udp-portrange 53",
                "    next",
                "    edit \"FINGER\"",
                "        set visibility disable",
                "        set tcp-portrange 79",
                "    next",
                "    edit \"FTP\"",
                "        set category \"File Access\"",
                "        set tcp-portrange 21",
                "    next",
                "    edit \"FTP_GET\"",
                "        set category \"File Access\"",
                "        set tcp-portrange 21",
                "    next",
                "    edit \"FTP_PUT\"",
                "        set category \"File Access\"",
                "        set tcp-portrange 21",
                "    next",
                "    edit \"GOPHER\"",
                "        set visibility disable",
                "        set tcp-portrange 70",
                "    next",
                "    edit \"H323\"",
                "        set category \"VoIP, Messaging & Other Applications\"",
                "        set tcp-portrange 1720 1503",
                "        set udp-portrange 1719",
                "    next",
                "    edit \"HTTP\"",
                "        set category \"Web Access\"",
                "        set tcp-portrange 80",
                "    next",
                "    edit \"HTTPS\"",
                "        set category \"Web Access\"",
                "        set tcp-portrange 443",
                "    next",
                "    edit \"IKE\"",
                "        set category \"Tunneling\"",
                "        set udp-portrange 500 4500",
                "    next",
                "    edit \"IMAP\"",
                "        set category \"Email\"",
                "        set tcp-portrange 143",
                "    next",
                "    edit \"IMAPS\"",
                "        set category \"Email\"",
                "        set tcp-portrange 993",
                "    next",
                "    edit \"Internet-Locator-Service\"",
                "        set visibility disable",
                "        set tcp-portrange 389",
                "    next",
                "    edit \"IRC\"",
                "        set category \"VoIP, Messaging & Other Applications\"",
                "        set tcp-portrange 6660-6669",
                "    next",
                "    edit \"L2TP\"",
                "        set category \"Tunneling\"",
                "        set tcp-portrange 1701",
                "        set udp-portrange 1701",
                "    next",
                "    edit \"LDAP\"",
                "        set category \"Authentication\"",
                "        set tcp-portrange 389",
                "    next",
                "    edit \"NetMeeting\"",
                "        set visibility disable",
                "        set tcp-portrange 1720",
                "    next",
                "    edit \"NFS\"",
                "        set category \"File Access\"",
                "        set tcp-portrange 111 2049",
                "        set udp-portrange 111 2049",
                "    next",
                "    edit \"NNTP\"",
                "        set visibility disable",
                "        set tcp-portrange 119",
                "    next",
                "    edit \"NTP\"",
                "        set category \"Network Services\"",
                "        set tcp-portrange 123",
                "        set udp-portrange 123",
                "    next"              , 
                "    edit \"OSPF\"",
                "        set category \"Network Services\"",
                "        set protocol IP",
                "        set protocol-number 89",
                "    next",
                "    edit \"PC-Anywhere\"",
                "        set category \"Remote Access\"",
                "        set tcp-portrange 5631",
                "        set udp-portrange 5632",
                "    next",
                "    edit \"PING\"",
                "        set category \"Network Services\"",
                "        set protocol ICMP",
                "        set icmptype 8",
                "        unset icmpcode",
                "    next",
                "    edit \"TIMESTAMP\"",
                "        set protocol ICMP",
                "        set visibility disable",
                "        set icmptype 13",
                "        unset icmpcode",
                "    next",
                "    edit \"INFO_REQUEST\"",
                "        set protocol ICMP",
                "        set visibility disable",
                "        set icmptype 15",
                "        unset icmpcode",
                "    next",
                "    edit \"INFO_ADDRESS\"",
                "        set protocol ICMP",
                "        set visibility disable",
                "        set icmptype 17",
                "        unset icmpcode",
                "    next",
                "    edit \"ONC-RPC\"",
                "        set category \"Remote Access\"",
                "        set tcp-portrange 111",
                "        set udp-portrange 111",
                "    next",
                "    edit \"DCE-RPC\"",
                "        set category \"Remote Access\"",
                "        set tcp-portrange 135",
                "        set udp-portrange 135",
                "    next",
                "    edit \"POP3\"",
                "        set category \"Email\"",
                "        set tcp-portrange 110",
                "    next",
                "    edit \"POP3S\"",
                "        set category \"Email\"",
                "        set tcp-portrange 995",
                "    next",
                "    edit \"PPTP\"",
                "        set category \"Tunneling\"",
                "        set tcp-portrange 1723",
                "    next",
                "    edit \"QUAKE\"",
                "        set visibility disable",
                "        set udp-portrange 26000 27000 27910 27960",
                "    next",
                "    edit \"RAUDIO\"",
                "        set visibility disable",
                "        set udp-portrange 7070",
                "    next",
                "    edit \"REXEC\"",
                "        set visibility disable",
                "        set tcp-portrange 512",
                "    next",
                "    edit \"RIP\"",
                "        set category \"Network Services\"",
                "        set udp-portrange 520",
                "    next",
                "    edit \"RLOGIN\"",
                "        set visibility disable",
                "        set tcp-portrange 513:512-1023",
                "    next",
                "    edit \"RSH\"",
                "        set visibility disable",
                "        set tcp-portrange 514:512-1023",
                "    next",
                "    edit \"SCCP\"",
                "        set category \"VoIP, Messaging & Other Applications\"",
                "        set tcp-portrange 2000",
                "    next",
                "    edit \"SIP\"",
                "        set category \"VoIP, Messaging & Other Applications\"",
                "        set tcp-portrange 5060",
                "        set udp-portrange 5060",
                "    next",
                "    edit \"SIP-MSNmessenger\"",
                "        set category \"VoIP, Messaging & Other Applications\"",
                "        set tcp-portrange 1863",
                "    next",
                "    edit \"SAMBA\"",
                "        set category \"File Access\"",
                "        set tcp-portrange 139",
                "    next",
                "    edit \"SMTP\"",
                "        set category \"Email\"",
                "        set tcp-portrange 25",
                "    next",
                "    edit \"SMTPS\"",
                "        set category \"Email\"",
                "        set tcp-portrange 465",
                "    next",
                "    edit \"SNMP\"",
                "        set category \"Network Services\"",
                "        set tcp-portrange 161-162",
                "        set udp-portrange 161-162",
                "    next",
                "    edit \"SSH\"",
                "        set category \"Remote Access\"",
                "        set tcp-portrange 22",
                "    next",
                "    edit \"SYSLOG\"",
                "        set category \"Network Services\"",
                "        set udp-portrange 514",
                "    next",
                "    edit \"TALK\"",
                "        set visibility disable",
                "        set udp-portrange 517-518",
                "    next",
                "    edit \"TELNET\"",
                "        set category \"Remote Access\"",
                "        set tcp-portrange 23",
                "    next",
                "    edit \"TFTP\"",
                "        set category \"File Access\"",
                "        set udp-portrange 69",
                "    next",
                "    edit \"MGCP\"",
                "        set visibility disable",
                "        set udp-portrange 2427 2727",
                "    next",
                "    edit \"UUCP\"",
                "        set visibility disable",
                "        set tcp-portrange 540",
                "    next",
                "    edit \"VDOLIVE\"",
                "        set visibility disable",
                "        set tcp-portrange 7000-7010",
                "    next",
                "    edit \"WAIS\"",
                "        set visibility disable",
                "        set tcp-portrange 210",
                "    next",
                "    edit \"WINFRAME\"",
                "        set visibility disable",
                "        set tcp-portrange 1494 2598",
                "    next",
                "    edit \"X-WINDOWS\"",
                "        set category \"Remote Access\"",
                "        set tcp-portrange 6000-6063",
                "    next",
                "    edit \"PING6\"",
                "        set protocol ICMP6",
                "        set visibility disable",
                "        set icmptype 128",
                "        unset icmpcode",
                "    next",
                "    edit \"MS-SQL\"",
                "        set category \"VoIP, Messaging & Other Applications\"",
                "        set tcp-portrange 1433 1434",
                "    next",
                "    edit \"MYSQL\"",
                "        set category \"VoIP, Messaging & Other Applications\"",
                "        set tcp-portrange 3306",
                "    next",
                "    edit \"RDP\"",
                "        set category \"Remote Access\"",
                "        set tcp-portrange 3389",
                "    next",
                "    edit \"VNC\"",
                "        set category \"Remote Access\"",
                "        set tcp-portrange 5900",
                "    next",
                "    edit \"DHCP6\"",
                "        set category \"Network Services\"",
                "        set udp-portrange 546 547",
                "    next",
                "    edit \"SQUID\"",
                "        set category \"Tunneling\"",
                "        set tcp-portrange 3128",
                "    next",
                "    edit \"SOCKS\"",
                "        set category \"Tunneling\"",
                "        set tcp-portrange 1080",
                "        set udp-portrange 1080",
                "    next",
                "    edit \"WINS\"",
                "        set category \"Remote Access\"",
                "        set tcp-portrange 1512",
                "        set udp-portrange 1512",
                "    next",
                "    edit \"RADIUS\"",
                "        set category \"Authentication\"",
                "        set udp-portrange 1812 1813",
                "    next",
                "    edit \"RADIUS-OLD\"",
                "        set visibility disable",
                "        set udp-portrange 1645 1646",
                "    next",
                "    edit \"CVSPSERVER\"",
                "        set visibility disable",
                "        set tcp-portrange 2401",
                "        set udp-portrange 2401",
                "    next",
                "    edit \"AFS3\"",
                "        set category \"File Access\"",
                "        set tcp-portrange 7000-7009",
                "        set udp-portrange 7000-7009",
                "    next",
                "    edit \"TRACEROUTE\"",
                "        set category \"Network Services\"",
                "        set udp-portrange 33434-33535",
                "    next",
                "    edit \"RTSP\"",
                "        set category \"VoIP, Messaging & Other Applications\"",
                "        set tcp-portrange 554 7070 8554",
                "        set udp-portrange 554",
                "    next",
                "    edit \"MMS\"",
                "        set visibility disable",
                "        set tcp-portrange 1755",
                "        set udp-portrange 1024-5000",
                "    next",
                "    edit \"KERBEROS\"",
                "        set category \"Authentication\"",
                "        set tcp-portrange 88",
                "        set udp-portrange 88",
                "    next",
                "    edit \"LDAP_UDP\"",
                "        set category \"Authentication\"",
                "        set udp-portrange 389",
                "    next",
                "    edit \"SMB\"",
                "        set category \"File Access\"",
                "        set tcp-portrange 445",
                "    next",
                "    edit \"webproxy\"",
                "        set explicit-proxy enable",
                "        set category \"Web Proxy\"",
                "        set protocol ALL",
                "        set tcp-portrange 0-65535:0-65535",
                "    next",
                "end"
            };
            #endregion
            // The custom section is placed right after the category section when one exists, at
            // LocationIndex + 1. ConvertConfig runs the category step first, so in a non-global
            // root the two sections end up adjacent.
            string strService = "config";
            List<string> listCmd = new[] { "config", "firewall", "service", "category" }.ToList();
            FGTNODE tnode_1 = this.OutputLORNELIO.FindTreeNode(this.CurrVdomRoot, strService, listCmd);
            // 確定要插在哪裡
            int n;
            // Any type above Neither counts as found.
            if (tnode_1.nNodeType > LORNELIOConstants.Neither)
            {
                n = tnode_1.LocationIndex + 1;
            }
            else
            {
                // Without a category section, Count - 1 targets the slot before the root's last
                // child, as in the category step.
                n = this.CurrVdomRoot.listChild.Count - 1;
            }
            listCmd = new[] { "config", "firewall", "service", "custom" }.ToList();
            // tnode_1 is reused for the custom section; an existing custom section is reused and
            // receives only the missing entries.
            tnode_1 = this.OutputLORNELIO.FindOrCreateConfigNode(this.CurrVdomRoot, strService, listCmd, n);
            // Only a result of type Root is filled; any other result ends the step before the
            // table is parsed.
            if (tnode_1.nNodeType != LORNELIOConstants.Root)
            {
                return;
            }
            //////////////////
            // Read tab_custom to FGTOBJECT
            FGTOBJECT obj = new FGTOBJECT();
            obj.height = 0;
            obj.listChild = new List<FGTNODE>();
            // The table is turned into a stream in the same way as in the category step and parsed
            // into the detached obj.
            string strTmp = string.Join("\n", tab_custom);
            byte[] temp = System.Text.Encoding.UTF8.GetBytes(strTmp);
            System.IO.MemoryStream stream = new System.IO.MemoryStream(temp);
            System.IO.StreamReader reader = new System.IO.StreamReader(stream);
            this.OutputLORNELIO.ReadConfigFile(reader, obj);

            // 確定全部插入
            FGTNODE tnode_chk_2 = this.OutputLORNELIO.FindTreeNode(obj, strService, listCmd);
            if (tnode_chk_2.nNodeType == LORNELIOConstants.Neither)
            {
                return;
            }

            // insert
            strService = "edit";
            foreach (FGTNODE vnode in tnode_chk_2.ChildBranch.listChild)
            {
                if (vnode.nNodeType != LORNELIOConstants.Root)
                {
                    continue;
                }
                // check whether this list is created
                FGTNODE createCateVal = this.OutputLORNELIO.FindTreeNode(tnode_1.ChildBranch, strService, vnode.listValue);
                if (createCateVal.nNodeType != LORNELIOConstants.Neither)
                { // created
                    continue;
                }
                // Missing entries are appended at the section's LastLeafIndex, after the existing
                // ones.
                this.OutputLORNELIO.InsertTreeNode(tnode_1, vnode, tnode_1.LastLeafIndex);
            }
        }
        // config firewall sniff-interface-policy
        public void ConvertConfig_Firewall_SniffInterfacePolicy50()
        {
            // For each sniff interface policy entry: removes ips-DoS-status and remembers the
            // entry, and passes "set logtraffic enable" to RenameOption with "all". Remembered
            // entries are then converted by Convert_Ips_DoS, which also deletes them.
            string strService = "config";
            string strCmdSet = "set";
            List<string> listCmd_1 = new[] { "config", "firewall", "sniff-interface-policy" }.ToList();
            FGTNODE tnode_1 = this.OutputLORNELIO.FindTreeNode(this.CurrVdomRoot, strService, listCmd_1);
            if (tnode_1.nNodeType == LORNELIOConstants.Neither)
            {
                return;
            }

            // remove "set ips-DoS-status enable"
            List<string> listCmd_2 = new[] { "set", "ips-DoS-status" }.ToList();
            List<string> listCmd_3 = new[] { "set", "logtraffic", "enable" }.ToList();
            // As in the other policy steps, DoS entries are collected during the loop and
            // converted only afterwards, because the conversion deletes the entry.
            List<FGTNODE> listNeedDos = new List<FGTNODE>();
            FGTNODE tnode_2, tnode_3;
            foreach (FGTNODE vnode in tnode_1.ChildBranch.listChild)
            {
                if (vnode.nNodeType != LORNELIOConstants.Root)
                {
                    continue;
                }
                // remove "set ips-DoS-status enable"
                tnode_2 = this.OutputLORNELIO.LooseFindTreeNode(vnode.ChildBranch, strCmdSet, listCmd_2);
                // Any type above Neither counts as found; the removal happens first and the entry
                // is then recorded.
                if (tnode_2.nNodeType > LORNELIOConstants.Neither)
                {
                    this.OutputLORNELIO.RemoveTreeNode(tnode_2);
                    listNeedDos.Add(vnode);
                }

                // "set logtraffic enable"
                tnode_3 = this.OutputLORNELIO.LooseFindTreeNode(vnode.ChildBranch, strCmdSet, listCmd_3);
                // Only nodes found for the three-word set logtraffic enable key are passed to
                // RenameOption.
                if (tnode_3.nNodeType > LORNELIOConstants.Neither)
                {
                    this.OutputLORNELIO.RenameOption(tnode_3, "all");
                }

            }// vnode

            // The DoS-policy section is found or created in the sniff section's parent at the
            // sniff section's own LocationIndex.
            if (listNeedDos.Count > 0)
            {
                strService = "config";
                List<string> listDos = new[] { "config", "firewall", "DoS-policy" }.ToList();
                // strService was set back to "config" just above and is the key for this lookup.
                FGTNODE tnode_chk = this.OutputLORNELIO.FindOrCreateConfigNode(tnode_1.ParentBranch, strService, listDos, tnode_1.LocationIndex);
                foreach (FGTNODE vnode in listNeedDos)
                {
                    this.Convert_Ips_DoS(tnode_chk, vnode);
                }

            }
        }
        // config firewall sniff-interface-policy6
        public void ConvertConfig_Firewall_SniffInterfacePolicy6()
        {
            // IPv6 counterpart of the sniff step with only the logtraffic rewrite; no DoS handling
            // is done for these entries.
            string strService = "config";
            string strCmdSet = "set";
            List<string> listCmd_1 = new[] { "config", "firewall", "sniff-interface-policy6" }.ToList();
            FGTNODE tnode_1 = this.OutputLORNELIO.FindTreeNode(this.CurrVdomRoot, strService, listCmd_1);
            if (tnode_1.nNodeType == LORNELIOConstants.Neither)
            {
                return;
            }

            // The full three-word command is the lookup key, and matches get RenameOption with
            // "all".
            List<string> listCmd_3 = new[] { "set", "logtraffic", "enable" }.ToList();
            List<FGTNODE> listNeedDos = new List<FGTNODE>();
            FGTNODE tnode_3;
            foreach (FGTNODE vnode in tnode_1.ChildBranch.listChild)
            {
                if (vnode.nNodeType != LORNELIOConstants.Root)
                {
                    continue;
                }

                // "set logtraffic enable"
                tnode_3 = this.OutputLORNELIO.FindTreeNode(vnode.ChildBranch, strCmdSet, listCmd_3);
                if (tnode_3.nNodeType > LORNELIOConstants.Neither)
                {
                    this.OutputLORNELIO.RenameOption(tnode_3, "all");
                }

            }// vnode
        }
        // config firewall ssl setting
        public void ConvertConfig_Firewall_Ssl_Setting()
        {
            // Removes the SSL maximum and minimum version commands from the SSL setting section,
            // then moves "set caname" into every deep-inspection-options entry. Those entries
            // exist only if the protocol-options step ran earlier in ConvertConfig and created the
            // section.
            string strService = "config";
            string strCmdSet = "set";
            List<string> listCmd_1 = new[] { "config", "firewall", "ssl", "setting" }.ToList();
            FGTNODE tnode_1 = this.OutputLORNELIO.FindTreeNode(this.CurrVdomRoot, strService, listCmd_1);
            if (tnode_1.nNodeType == LORNELIOConstants.Neither)
            {
                return;
            }
            // remove
            List<string> listCmd_2 = new[] { "set", "caname" }.ToList();
            List<string> listCmd_3 = new[] { "set", "ssl-max-version" }.ToList();
            List<string> listCmd_4 = new[] { "set", "ssl-min-version" }.ToList();
            // The version commands are removed before the caname lookup, so they are dropped even
            // when no caname exists.
            this.OutputLORNELIO.LooseFindAndRemoveNode(tnode_1.ChildBranch, strCmdSet, listCmd_3);
            this.OutputLORNELIO.LooseFindAndRemoveNode(tnode_1.ChildBranch, strCmdSet, listCmd_4);

            // The caname lookup starts from CurrVdomRoot rather than from the SSL setting
            // section's ChildBranch.
            FGTNODE tnode_2 = this.OutputLORNELIO.LooseFindTreeNode(this.CurrVdomRoot, strCmdSet, listCmd_2);
            if (tnode_2.nNodeType == LORNELIOConstants.Neither)
            {
                return;
            }
            // caname is removed before the target section is looked up; if no
            // deep-inspection-options section exists, the removal stands and nothing is added
            // anywhere.
            this.OutputLORNELIO.RemoveTreeNode(tnode_2);

            // add     
            strService = "config";
            List<string> listCmd_5 = new[] { "config", "firewall", "deep-inspection-options" }.ToList();
            // strService holds "config" again for this section lookup.
            FGTNODE tnode_3 = this.OutputLORNELIO.FindTreeNode(this.CurrVdomRoot, strService, listCmd_5);
            if (tnode_3.nNodeType == LORNELIOConstants.Neither)
            {
                return;
            }
            FGTNODE tnode_chk;
            foreach (FGTNODE vnode in tnode_3.ChildBranch.listChild)
            {
                if (vnode.nNodeType != LORNELIOConstants.Root)
                {
                    continue;
                }
                // A Clone is made for each deep-inspection entry, so each receives its own node
                // instead of sharing one.
                tnode_chk = tnode_2.Clone(null);
                // Position 0 puts caname first in every entry.
                this.OutputLORNELIO.InsertTreeNode(vnode, tnode_chk, 0);
            }// vnode

            
        }
        // config icap profile
        public void ConvertConfig_Icap_Profile()
        {
            // Removes six request/response commands from every ICAP profile entry. Each command
            // has its own pass over all entries, so the section's children are walked six times.
            string strService = "config";
            List<string> listCmd_1 = new[] { "config", "icap", "profile" }.ToList();
            FGTNODE tnode_1 = this.OutputLORNELIO.FindTreeNode(this.CurrVdomRoot, strService, listCmd_1);
            if (tnode_1.nNodeType == LORNELIOConstants.Neither)
            {
                return;
            }
            strService = "set";
            // remove "set request-failure NONE"
            List<string> listCmd_2 = new[] { "set", "request-failure" }.ToList();
            // The first of six identical loops; each differs only in the two-word key passed to
            // LooseFindAndRemoveNode.
            foreach (FGTNODE vnode in tnode_1.ChildBranch.listChild)
            {
                if (vnode.nNodeType != LORNELIOConstants.Root)
                {
                    continue;
                }
                this.OutputLORNELIO.LooseFindAndRemoveNode(vnode.ChildBranch, strService, listCmd_2);
            }// vnode


            // remove "set request-path"
            List<string> listCmd_3 = new[] { "set", "request-path" }.ToList();
            foreach (FGTNODE vnode in tnode_1.ChildBranch.listChild)
            {
                if (vnode.nNodeType != LORNELIOConstants.Root)
                {
                    continue;
                }
                this.OutputLORNELIO.LooseFindAndRemoveNode(vnode.ChildBranch, strService, listCmd_3);
            }// vnode

            // remove "set request-server"
            List<string> listCmd_4 = new[] { "set", "request-server" }.ToList();
            foreach (FGTNODE vnode in tnode_1.ChildBranch.listChild)
            {
                if (vnode.nNodeType != LORNELIOConstants.Root)
                {
                    continue;
                }
                this.OutputLORNELIO.LooseFindAndRemoveNode(vnode.ChildBranch, strService, listCmd_4);
            }// vnode

            // remove "set response-failure NONE"
            List<string> listCmd_5 = new[] { "set", "response-failure" }.ToList();
            foreach (FGTNODE vnode in tnode_1.ChildBranch.listChild)
            {
                if (vnode.nNodeType != LORNELIOConstants.Root)
                {
                    continue;
                }
                this.OutputLORNELIO.LooseFindAndRemoveNode(vnode.ChildBranch, strService, listCmd_5);
            }// vnode

            // remove "set response-path"
            List<string> listCmd_6 = new[] { "set", "response-path" }.ToList();
            foreach (FGTNODE vnode in tnode_1.ChildBranch.listChild)
            {
                if (vnode.nNodeType != LORNELIOConstants.Root)
                {
                    continue;
                }
                this.OutputLORNELIO.LooseFindAndRemoveNode(vnode.ChildBranch, strService, listCmd_6);
            }// vnode

            // remove "set response-server"
            List<string> listCmd_7 = new[] { "set", "response-server" }.ToList();
            foreach (FGTNODE vnode in tnode_1.ChildBranch.listChild)
            {
                if (vnode.nNodeType != LORNELIOConstants.Root)
                {
                    continue;
                }
                this.OutputLORNELIO.LooseFindAndRemoveNode(vnode.ChildBranch, strService, listCmd_7);
            }// vnode
        }
        // conversion IPS's DoS in 4.3 to firewall policy's DoS in 5.0
        // for each policy id that has found in listPolicy
        // NODE_POLICY for finding the policy's node
        public void Convert_Ips_DoS(FGTNODE Node_DoSPolicy, FGTNODE Node_Policy)
        { 
            // Builds one DoS-policy edit from a firewall policy. It reads the policy's "set
            // ips-DoS X", finds edit X in the ips DoS section, moves the policy's status,
            // interface, srcaddr, dstaddr and service into a new edit named after the policy, adds
            // the sensor's comment and its anomaly block, then deletes the policy. The ips DoS
            // section must still exist, which is why ConvertConfig deletes it only after every
            // caller has run.
            string strService = "config";
            List<string> listCmd_1 = new[] { "config", "ips", "DoS" }.ToList();
            FGTNODE tnode_1 = this.OutputLORNELIO.FindTreeNode(this.CurrVdomRoot, strService, listCmd_1);
            // With no ips DoS section the method returns before touching the policy, so the policy
            // stays in place, already without the ips-DoS-status its caller removed.
            if (tnode_1.nNodeType == LORNELIOConstants.Neither)
            {
                return;
            }
            strService = "set";
            List<string> listCmd_2 = new[] { "set", "ips-DoS" }.ToList();
            // The two-word key finds the command whatever sensor name follows it.
            FGTNODE tnode_2 = this.OutputLORNELIO.LooseFindTreeNode(Node_Policy.ChildBranch, strService, listCmd_2);
            // A policy with no sensor reference returns unchanged and is not deleted.
            if (tnode_2.nNodeType == LORNELIOConstants.Neither)
            { // 沒有ips_DoS
                return;
            }
            // remove "set ips-DoS X"
            this.OutputLORNELIO.RemoveTreeNode(tnode_2);

            // The value is read after RemoveTreeNode; the removed node object still holds its
            // words. Example: set ips-DoS 3 gives "3", which is then looked up as an edit name in
            // the ips DoS section.
            string strDosID = tnode_2.listValue.Last();
            // FindBranchNodeEdit searches the ips DoS section's children for the edit with that
            // name.
            FGTNODE tnode_3 = this.OutputLORNELIO.FindBranchNodeEdit(tnode_1.ChildBranch, strDosID);
            // A reference to a sensor that no longer exists leaves the policy in place, now
            // without its ips-DoS line, and builds nothing.
            if (tnode_3.nNodeType == LORNELIOConstants.Neither)
            { // 已經是失效的了，所以不用轉
                return;
            }
            // The new edit takes the policy's own ID, its last word. Example: policy edit 12
            // becomes DoS-policy edit 12. From here on the policy is deleted at the end whether or
            // not the edit is built.
            string strPolicyID = Node_Policy.listValue.Last();
            // The edit is only built when Node_DoSPolicy is of type Root; otherwise the method
            // goes straight to deleting the policy.
            if (Node_DoSPolicy.nNodeType == LORNELIOConstants.Root)
            {
                // create a blank edit node
                //config firewall DoS-policy
                //    edit 1

                FGTNODE tnode_edit = this.OutputLORNELIO.CreateBlankEditNode(Node_DoSPolicy, strPolicyID, Node_DoSPolicy.LastLeafIndex);
                // copy
                // set "status enable" and connect dos action profile to it
                FGTNODE tnode_1stLevel = Node_Policy.Clone(null);
                List<string> listCmd_3 = new[] { "set", "status" }.ToList();
                List<string> listCmd_4 = new[] { "set", "interface" }.ToList();
                List<string> listCmd_5 = new[] {"set", "srcaddr"}.ToList();
                List<string> listCmd_6 = new[] { "set", "dstaddr" }.ToList();
                List<string> listCmd_7 = new[] { "set", "service" }.ToList();
                List<string> listCmd_8 = new[] { "set", "comment" }.ToList();
                List<string> listCmd_9 = new[] { "config", "anomaly" }.ToList();
                List<string> listList1 = new[] { "set", "quarantine-log" }.ToList();
                // n is the next position inside the new edit. The five policy commands are taken
                // from tnode_1stLevel, the Clone made just above, and moved in the order status,
                // interface, srcaddr, dstaddr, service; any that are missing are skipped without
                // leaving a gap.
                int n = 0;
                // Each of these lookups reads the clone, so the moves do not depend on the
                // original policy node, which is deleted at the end.
                tnode_2 = this.OutputLORNELIO.LooseFindTreeNode(tnode_1stLevel.ChildBranch, strService, listCmd_3);
                if (tnode_2.nNodeType > LORNELIOConstants.Neither)
                {
                    this.OutputLORNELIO.MoveTreeNode(tnode_edit, tnode_2, n++);
                }
                tnode_2 = this.OutputLORNELIO.LooseFindTreeNode(tnode_1stLevel.ChildBranch, strService, listCmd_4);
                if (tnode_2.nNodeType > LORNELIOConstants.Neither)
                {
                    this.OutputLORNELIO.MoveTreeNode(tnode_edit, tnode_2, n++);
                }
                tnode_2 = this.OutputLORNELIO.LooseFindTreeNode(tnode_1stLevel.ChildBranch, strService, listCmd_5);
                if (tnode_2.nNodeType > LORNELIOConstants.Neither)
                {
                    this.OutputLORNELIO.MoveTreeNode(tnode_edit, tnode_2, n++);
                }
                tnode_2 = this.OutputLORNELIO.LooseFindTreeNode(tnode_1stLevel.ChildBranch, strService, listCmd_6);
                if (tnode_2.nNodeType > LORNELIOConstants.Neither)
                {
                    this.OutputLORNELIO.MoveTreeNode(tnode_edit, tnode_2, n++);
                }
                tnode_2 = this.OutputLORNELIO.LooseFindTreeNode(tnode_1stLevel.ChildBranch, strService, listCmd_7);
                if (tnode_2.nNodeType > LORNELIOConstants.Neither)
                {
                    this.OutputLORNELIO.MoveTreeNode(tnode_edit, tnode_2, n++);
                }
                // The comment comes from the DoS sensor entry tnode_3, not from the policy, and a
                // Clone of it is inserted instead of the node itself.
                tnode_2 = this.OutputLORNELIO.LooseFindTreeNode(tnode_3.ChildBranch, strService, listCmd_8);
                if (tnode_2.nNodeType > LORNELIOConstants.Neither)
                {
                    // Position n keeps the comment after whichever policy commands were moved.
                    FGTNODE tnode_4 = tnode_2.Clone(null);
                    this.OutputLORNELIO.InsertTreeNode(tnode_edit, tnode_4, n++);
                }

                //config anomaly
                //    edit "ip_frag_flood"
                //        set threshold 3
                //    next

                // copy the whole "config anomaly" of tnode_3 and insert to DoS-policy
                strService = "config";
                // strService is back to "config" to find the sensor's anomaly subsection.
                tnode_2 = this.OutputLORNELIO.FindTreeNode(tnode_3.ChildBranch, strService, listCmd_9);
                if (tnode_2.nNodeType > LORNELIOConstants.Neither)
                {
                    // 刪除quarantine-log
                    strService = "set";
                    // Every quarantine-log command matched under the sensor's anomaly block is
                    // removed before that block is cloned, so the copy placed into the DoS-policy
                    // edit carries none of them.
                    List<FGTNODE> listQlog = this.OutputLORNELIO.LooseMatchTreeNode(tnode_2.ChildBranch, strService, listList1);
                    foreach (FGTNODE xnode in listQlog)
                    {
                        this.OutputLORNELIO.RemoveTreeNode(xnode);
                    }
                    // A Clone of the anomaly block is inserted; the sensor section itself is
                    // deleted later by ConvertConfig_Ips_DoS.
                    FGTNODE tnode_4 = tnode_2.Clone(null);
                    this.OutputLORNELIO.InsertTreeNode(tnode_edit, tnode_4, n++);
                }
            }// tnode_edit.nNodeType

            // remove the policy
            this.OutputLORNELIO.RemoveTreeNode(Node_Policy);

        }
        // config ips DoS
        public void ConvertConfig_Ips_DoS()
        {
            // Deletes the whole ips DoS section. ConvertConfig calls this after the interface
            // policy, policy and sniff steps, because Convert_Ips_DoS reads sensor data from this
            // section and would find nothing once it is gone.
            string strService = "config";
            List<string> listCmd_1 = new[] { "config", "ips", "DoS" }.ToList();
            this.OutputLORNELIO.FindAndRemoveNode(this.CurrVdomRoot, strService, listCmd_1);
        }
        // config log filter
        // remove extended-traffic-log and upload-format
        public void ConvertConfig_Log_Filter()
        {
            // LooseMatchTreeNode collects every config log section, and only those whose last word
            // is "filter" are kept. From each kept section upload-format and extended-traffic-log
            // are removed; if any of them had extended-traffic-log enable, "set log-invalid-packet
            // enable" is added to config log setting.
            string strService = "config";
            List<string> listCmd_1 = new[] { "config", "log" }.ToList();
            // Example matches: config log filter and config log disk filter both end in filter and
            // are kept; config log disk setting is not.
            List<FGTNODE> listFilter = this.OutputLORNELIO.LooseMatchTreeNode(this.CurrVdomRoot, strService, listCmd_1);
            List<FGTNODE> listNeedChk = new List<FGTNODE>();
            foreach (FGTNODE vnode in listFilter)
            {
                // Only the last word decides, so a filter section at any depth of the log path is
                // included.
                if (vnode.listValue.Last() == "filter")
                {
                    listNeedChk.Add(vnode);
                }
            }
            if (listNeedChk.Count == 0)
            {
                return;
            }
            strService = "set";
            
            List<string> listCmd_2 = new[] { "set", "extended-traffic-log" }.ToList();
            List<string> listCmd_3 = new[] { "set", "upload-format" }.ToList();
            // blUpload becomes true once any filter had extended-traffic-log enable and stays true
            // for the rest of the loop.
            bool blUpload = false;
            FGTNODE tnode_2;
            string strUpload;
            foreach (FGTNODE vnode in listNeedChk)
            {
                // upload-format is removed whatever its value.
                this.OutputLORNELIO.LooseFindAndRemoveNode(vnode.ChildBranch, strService, listCmd_3);
                tnode_2 = this.OutputLORNELIO.LooseFindTreeNode(vnode.ChildBranch, strService, listCmd_2);
                if (tnode_2.nNodeType > LORNELIOConstants.Neither)
                {
                    this.OutputLORNELIO.RemoveTreeNode(tnode_2);
                    // The value is read from the node after its removal; the removed node still
                    // holds its words.
                    strUpload = tnode_2.listValue.Last();
                    if (strUpload == "enable")
                    {
                        blUpload = true;
                    }
                }
            }
            
            // insert
            if (blUpload)
            {
                strService = "config";
                List<string> listChk = new[] { "config", "log", "setting" }.ToList();
                // The log setting section is found or created in the parent of the first matched
                // filter, at that filter's own LocationIndex.
                FGTOBJECT obj = listNeedChk[0].ParentBranch;
                // listNeedChk is known to be non-empty here, because an empty list returned
                // earlier.
                int n = listNeedChk[0].LocationIndex;
                FGTNODE tnode_chk = this.OutputLORNELIO.FindOrCreateConfigNode(obj, strService, listChk, n);
                strService = "set";
                List<string> listChk2 = new[] { "set", "log-invalid-packet", "enable" }.ToList();
                // The new command goes at position 0 of the log setting section.
                this.OutputLORNELIO.CreateLeafNode(tnode_chk, strService, listChk2, 0);
            }
        }
        // config log disk setting
        public void ConvertConfig_Log_Disk_Setting50()
        {
            // Removes five transaction and SQL size commands from the single log disk setting
            // section; a missing section ends the step before any removal.
            string strService = "config";
            List<string> listCmd_1 = new[] { "config", "log", "disk", "setting" }.ToList();
            FGTNODE tnode_1 = this.OutputLORNELIO.FindTreeNode(this.CurrVdomRoot, strService, listCmd_1);
            if (tnode_1.nNodeType == LORNELIOConstants.Neither)
            {
                return;
            }
            // remove
            strService = "set";
            List<string> listCmd_2 = new[] { "set", "ms-per-transaction" }.ToList();
            List<string> listCmd_3 = new[] { "set", "rows-per-transaction" }.ToList();
            List<string> listCmd_4 = new[] { "set", "sql-max-size" }.ToList();
            List<string> listCmd_5 = new[] { "set", "sql-max-size-action" }.ToList();
            List<string> listCmd_6 = new[] { "set", "sql-oldest-entry" }.ToList();
            // Each key holds only the command name, so each command is removed whatever its value.
            this.OutputLORNELIO.LooseFindAndRemoveNode(tnode_1.ChildBranch, strService, listCmd_2);
            this.OutputLORNELIO.LooseFindAndRemoveNode(tnode_1.ChildBranch, strService, listCmd_3);
            this.OutputLORNELIO.LooseFindAndRemoveNode(tnode_1.ChildBranch, strService, listCmd_4);
            this.OutputLORNELIO.LooseFindAndRemoveNode(tnode_1.ChildBranch, strService, listCmd_5);
            this.OutputLORNELIO.LooseFindAndRemoveNode(tnode_1.ChildBranch, strService, listCmd_6);
        }
        // config log eventfilter
        public void ConvertConfig_Log_Eventfilter50()
        {
            // Folds groups of fine-grained event switches into one switch per group. Every listed
            // command is removed; when every member of a group was present and set to disable,
            // "set <group> disable" is added. Groups and sizes: system 5, user 2, vpn 4, network
            // 5, utm 3. "set config" and "set admin" are removed without counting. nac-quarantine
            // and voip set to disable add lines to every log filter section instead.
            string strService = "config";
            List<string> listCmd_1 = new[] { "config", "log", "eventfilter" }.ToList();
            FGTNODE tnode_1 = this.OutputLORNELIO.FindTreeNode(this.CurrVdomRoot, strService, listCmd_1);
            if (tnode_1.nNodeType == LORNELIOConstants.Neither)
            {
                return;
            }

            strService = "set";
            // get the options in one edit
            List<string> listCmd_2 = new[] { "set", "amc-intf-bypass" }.ToList();
            List<string> listCmd_3 = new[] { "set", "chassis-loadbalance-ha" }.ToList();
            List<string> listCmd_4 = new[] { "set", "cpu-memory-usage" }.ToList();
            List<string> listCmd_5 = new[] { "set", "ha" }.ToList();
            List<string> listCmd_6 = new[] { "set", "ldb-monitor" }.ToList();
            // check and remove branch system
            List<string> listCmd_7 = new[] { "set", "auth" }.ToList();
            List<string> listCmd_8 = new[] { "set", "radius" }.ToList();
            // check and remove user
            List<string> listCmd_9 = new[] { "set", "config" }.ToList();
            List<string> listCmd_10 = new[] { "set", "admin" }.ToList();
            // check and remove vpn
            List<string> listCmd_11 = new[] { "set", "ipsec" }.ToList();
            List<string> listCmd_12 = new[] { "set", "sslvpn-log-auth" }.ToList();
            List<string> listCmd_13 = new[] { "set", "sslvpn-log-adm" }.ToList();
            List<string> listCmd_14 = new[] { "set", "sslvpn-log-session" }.ToList();
            // check and remove network
            List<string> listCmd_15 = new[] { "set", "dhcp" }.ToList();
            List<string> listCmd_16 = new[] { "set", "ppp" }.ToList();
            List<string> listCmd_17 = new[] { "set", "vip-ssl" }.ToList();
            List<string> listCmd_18 = new[] { "set", "gtp" }.ToList();
            List<string> listCmd_19 = new[] { "set", "notification" }.ToList();
            // check and remove utm
            List<string> listCmd_20 = new[] { "set", "pattern" }.ToList();
            List<string> listCmd_21 = new[] { "set", "forticlient" }.ToList();
            List<string> listCmd_22 = new[] { "set", "mms-stats" }.ToList();
            // check and remove endpoint, remove log/filter's endpoint and nac-quarantine
            List<string> listCmd_23 = new[] { "set", "nac-quarantine" }.ToList();
            List<string> listCmd_24 = new[] { "set", "voip" }.ToList();


            // nChk counts members found with the value disable; a missing member adds nothing.
            // Example: four system switches set to disable and ha absent gives 4, so no set system
            // disable is written, yet all four are still removed.
            int nChk = 0;
            FGTNODE tnode_chk = this.OutputLORNELIO.LooseFindTreeNode(tnode_1.ChildBranch, strService, listCmd_2);
            if (tnode_chk.nNodeType > LORNELIOConstants.Neither)
            {
                this.OutputLORNELIO.RemoveTreeNode(tnode_chk);
                // The value is read after the node was removed; the removed node still holds its
                // words.
                if (tnode_chk.listValue.Last() == "disable")
                {
                    nChk += 1;
                }
            }
            tnode_chk = this.OutputLORNELIO.LooseFindTreeNode(tnode_1.ChildBranch, strService, listCmd_3);
            if (tnode_chk.nNodeType > LORNELIOConstants.Neither)
            {
                this.OutputLORNELIO.RemoveTreeNode(tnode_chk);
                if (tnode_chk.listValue.Last() == "disable")
                {
                    nChk += 1;
                }
            }
            tnode_chk = this.OutputLORNELIO.LooseFindTreeNode(tnode_1.ChildBranch, strService, listCmd_4);
            if (tnode_chk.nNodeType > LORNELIOConstants.Neither)
            {
                this.OutputLORNELIO.RemoveTreeNode(tnode_chk);
                if (tnode_chk.listValue.Last() == "disable")
                {
                    nChk += 1;
                }
            }
            tnode_chk = this.OutputLORNELIO.LooseFindTreeNode(tnode_1.ChildBranch, strService, listCmd_5);
            if (tnode_chk.nNodeType > LORNELIOConstants.Neither)
            {
                this.OutputLORNELIO.RemoveTreeNode(tnode_chk);
                if (tnode_chk.listValue.Last() == "disable")
                {
                    nChk += 1;
                }
            }
            tnode_chk = this.OutputLORNELIO.LooseFindTreeNode(tnode_1.ChildBranch, strService, listCmd_6);
            if (tnode_chk.nNodeType > LORNELIOConstants.Neither)
            {
                this.OutputLORNELIO.RemoveTreeNode(tnode_chk);
                if (tnode_chk.listValue.Last() == "disable")
                {
                    nChk += 1;
                }
            }
            // 5 is the number of system members above, so the group line appears only when all
            // five were present and disabled.
            if (nChk == 5)
            {
                List<string> listChk = new[] { "set", "system", "disable" }.ToList();
                this.OutputLORNELIO.CreateLeafNode(tnode_1, strService, listChk, 0);
            }

            // nChk restarts for the user group, which has two members.
            nChk = 0;
            tnode_chk = this.OutputLORNELIO.LooseFindTreeNode(tnode_1.ChildBranch, strService, listCmd_7);
            if (tnode_chk.nNodeType > LORNELIOConstants.Neither)
            {
                this.OutputLORNELIO.RemoveTreeNode(tnode_chk);
                if (tnode_chk.listValue.Last() == "disable")
                {
                    nChk += 1;
                }
            }
            tnode_chk = this.OutputLORNELIO.LooseFindTreeNode(tnode_1.ChildBranch, strService, listCmd_8);
            if (tnode_chk.nNodeType > LORNELIOConstants.Neither)
            {
                this.OutputLORNELIO.RemoveTreeNode(tnode_chk);
                if (tnode_chk.listValue.Last() == "disable")
                {
                    nChk += 1;
                }
            }
            // Each group line is inserted at position 0, so a later group ends above an earlier
            // one: with every group disabled the final order is utm, network, vpn, user, system.
            if (nChk == 2)
            {
                List<string> listChk = new[] { "set", "user", "disable" }.ToList();
                this.OutputLORNELIO.CreateLeafNode(tnode_1, strService, listChk, 0);
            }
            // set config and set admin are removed with no group line added, whatever their
            // values.
            this.OutputLORNELIO.LooseFindAndRemoveNode(tnode_1.ChildBranch, strService, listCmd_9);
            this.OutputLORNELIO.LooseFindAndRemoveNode(tnode_1.ChildBranch, strService, listCmd_10);
            nChk = 0;
            tnode_chk = this.OutputLORNELIO.LooseFindTreeNode(tnode_1.ChildBranch, strService, listCmd_11);
            if (tnode_chk.nNodeType > LORNELIOConstants.Neither)
            {
                this.OutputLORNELIO.RemoveTreeNode(tnode_chk);
                if (tnode_chk.listValue.Last() == "disable")
                {
                    nChk += 1;
                }
            }
            tnode_chk = this.OutputLORNELIO.LooseFindTreeNode(tnode_1.ChildBranch, strService, listCmd_12);
            if (tnode_chk.nNodeType > LORNELIOConstants.Neither)
            {
                this.OutputLORNELIO.RemoveTreeNode(tnode_chk);
                if (tnode_chk.listValue.Last() == "disable")
                {
                    nChk += 1;
                }
            }
            tnode_chk = this.OutputLORNELIO.LooseFindTreeNode(tnode_1.ChildBranch, strService, listCmd_13);
            if (tnode_chk.nNodeType > LORNELIOConstants.Neither)
            {
                this.OutputLORNELIO.RemoveTreeNode(tnode_chk);
                if (tnode_chk.listValue.Last() == "disable")
                {
                    nChk += 1;
                }
            }
            tnode_chk = this.OutputLORNELIO.LooseFindTreeNode(tnode_1.ChildBranch, strService, listCmd_14);
            if (tnode_chk.nNodeType > LORNELIOConstants.Neither)
            {
                this.OutputLORNELIO.RemoveTreeNode(tnode_chk);
                if (tnode_chk.listValue.Last() == "disable")
                {
                    nChk += 1;
                }
            }
            // 4 matches the four vpn members ipsec and the three sslvpn log switches.
            if (nChk == 4)
            {
                List<string> listChk = new[] { "set", "vpn", "disable" }.ToList();
                this.OutputLORNELIO.CreateLeafNode(tnode_1, strService, listChk, 0);
            }

            nChk = 0;
            tnode_chk = this.OutputLORNELIO.LooseFindTreeNode(tnode_1.ChildBranch, strService, listCmd_15);
            if (tnode_chk.nNodeType > LORNELIOConstants.Neither)
            {
                this.OutputLORNELIO.RemoveTreeNode(tnode_chk);
                if (tnode_chk.listValue.Last() == "disable")
                {
                    nChk += 1;
                }
            }
            tnode_chk = this.OutputLORNELIO.LooseFindTreeNode(tnode_1.ChildBranch, strService, listCmd_16);
            if (tnode_chk.nNodeType > LORNELIOConstants.Neither)
            {
                this.OutputLORNELIO.RemoveTreeNode(tnode_chk);
                if (tnode_chk.listValue.Last() == "disable")
                {
                    nChk += 1;
                }
            }
            tnode_chk = this.OutputLORNELIO.LooseFindTreeNode(tnode_1.ChildBranch, strService, listCmd_17);
            if (tnode_chk.nNodeType > LORNELIOConstants.Neither)
            {
                this.OutputLORNELIO.RemoveTreeNode(tnode_chk);
                if (tnode_chk.listValue.Last() == "disable")
                {
                    nChk += 1;
                }
            }
            tnode_chk = this.OutputLORNELIO.LooseFindTreeNode(tnode_1.ChildBranch, strService, listCmd_18);
            if (tnode_chk.nNodeType > LORNELIOConstants.Neither)
            {
                this.OutputLORNELIO.RemoveTreeNode(tnode_chk);
                if (tnode_chk.listValue.Last() == "disable")
                {
                    nChk += 1;
                }
            }
            tnode_chk = this.OutputLORNELIO.LooseFindTreeNode(tnode_1.ChildBranch, strService, listCmd_19);
            if (tnode_chk.nNodeType > LORNELIOConstants.Neither)
            {
                this.OutputLORNELIO.RemoveTreeNode(tnode_chk);
                if (tnode_chk.listValue.Last() == "disable")
                {
                    nChk += 1;
                }
            }
            // 5 matches the network members dhcp, ppp, vip-ssl, gtp and notification.
            if (nChk == 5)
            {
                List<string> listChk = new[] { "set", "network", "disable" }.ToList();
                this.OutputLORNELIO.CreateLeafNode(tnode_1, strService, listChk, 0);
            }

            nChk = 0;
            tnode_chk = this.OutputLORNELIO.LooseFindTreeNode(tnode_1.ChildBranch, strService, listCmd_20);
            if (tnode_chk.nNodeType > LORNELIOConstants.Neither)
            {
                this.OutputLORNELIO.RemoveTreeNode(tnode_chk);
                if (tnode_chk.listValue.Last() == "disable")
                {
                    nChk += 1;
                }
            }
            tnode_chk = this.OutputLORNELIO.LooseFindTreeNode(tnode_1.ChildBranch, strService, listCmd_21);
            if (tnode_chk.nNodeType > LORNELIOConstants.Neither)
            {
                this.OutputLORNELIO.RemoveTreeNode(tnode_chk);
                if (tnode_chk.listValue.Last() == "disable")
                {
                    nChk += 1;
                }
            }
            tnode_chk = this.OutputLORNELIO.LooseFindTreeNode(tnode_1.ChildBranch, strService, listCmd_22);
            if (tnode_chk.nNodeType > LORNELIOConstants.Neither)
            {
                this.OutputLORNELIO.RemoveTreeNode(tnode_chk);
                if (tnode_chk.listValue.Last() == "disable")
                {
                    nChk += 1;
                }
            }
            // 3 matches the utm members pattern, forticlient and mms-stats.
            if (nChk == 3)
            {
                List<string> listChk = new[] { "set", "utm", "disable" }.ToList();
                this.OutputLORNELIO.CreateLeafNode(tnode_1, strService, listChk, 0);
            }



            // chk1 records nac-quarantine disable and chk2 records voip disable; either one alone
            // is enough to touch the log filter sections.
            bool chk1 = false;
            bool chk2 = false;
            tnode_chk = this.OutputLORNELIO.LooseFindTreeNode(tnode_1.ChildBranch, strService, listCmd_23);
            if (tnode_chk.nNodeType > LORNELIOConstants.Neither)
            {
                this.OutputLORNELIO.RemoveTreeNode(tnode_chk);
                if (tnode_chk.listValue.Last() == "disable")
                {
                    chk1 = true;
                }
            }
            tnode_chk = this.OutputLORNELIO.LooseFindTreeNode(tnode_1.ChildBranch, strService, listCmd_24);
            if (tnode_chk.nNodeType > LORNELIOConstants.Neither)
            {
                this.OutputLORNELIO.RemoveTreeNode(tnode_chk);
                if (tnode_chk.listValue.Last() == "disable")
                {
                    chk2 = true;
                }
            }

            // change its section "config log filter set endpoint disable"
            if (chk1 || chk2)
            {
                strService = "config";
                List<string> listChk2 = new[] { "config", "log" }.ToList();
                // Log filter sections are gathered the same way as in the log filter step: every
                // config log section whose last word is filter.
                List<FGTNODE> listGotLog = this.OutputLORNELIO.LooseMatchTreeNode(this.CurrVdomRoot, strService, listChk2);
                List<FGTNODE> listLogNeedChk = new List<FGTNODE>();
                foreach (FGTNODE vnode in listGotLog)
                {
                    if (vnode.listValue.Last() == "filter")
                    {
                        listLogNeedChk.Add(vnode);
                    }
                }
                // With no filter section the method returns; the eventfilter changes above are
                // already applied.
                if (listLogNeedChk.Count == 0)
                {
                    return;
                }
                // create command
                List<string> listChk3 = new[] { "set", "endpoint", "disable" }.ToList();
                // listCmd_24 gains a third word and becomes set voip disable, reused as the
                // command inserted for chk2.
                listCmd_24.Add("disable");
                int nLimit;
                foreach (FGTNODE vnode in listLogNeedChk)
                {
                    if (vnode.nNodeType != LORNELIOConstants.Root)
                    {
                        continue;
                    }

                    // nLimit is read from LastLeafIndex again before each insert, so the second
                    // insert uses the index as it stands after the first. An entry with both flags
                    // gets set endpoint disable and then set voip disable.
                    nLimit = 0;
                    if (chk1)
                    {
                        // Only non-Root filter sections were skipped above; each Root one gets the
                        // new commands at its LastLeafIndex.
                        nLimit = vnode.LastLeafIndex;
                        this.OutputLORNELIO.CreateLeafNode(vnode, strService, listChk3, nLimit);
                    }

                    if (chk2)
                    {
                        // Re-reading LastLeafIndex here places the voip line after the endpoint
                        // line inserted just before it.
                        nLimit = vnode.LastLeafIndex;
                        this.OutputLORNELIO.CreateLeafNode(vnode, strService, listCmd_24, nLimit);
                    }


                }// listLogNeedChk

            }
        }
        // config log fortianalyzer filter
        public void ConvertConfig_Log_FortiAnalyzer()
        {
            // Deletes the four-word log filter section named in listCmd_1 when it exists; nothing
            // inside it is carried over.
            string strService = "config";
            List<string> listCmd_1 = new[] { "config", "log", "fortianalyzer", "filter" }.ToList();
            FGTNODE tnode_1 = this.OutputLORNELIO.FindTreeNode(this.CurrVdomRoot, strService, listCmd_1);
            if (tnode_1.nNodeType == LORNELIOConstants.Neither)
            {
                return;
            }
            // remove
            this.OutputLORNELIO.RemoveTreeNode(tnode_1);
        }

        // config log xxx setting
        // remove unsupported settings
        public void ConvertConfig_Log_Settings()
        {
            // Collects config log sections whose path has exactly four words and ends in setting,
            // then removes five buffer and address commands from each. Example: config log disk
            // setting has four words and is processed; config log setting has three and is
            // skipped.
            string strService = "config";
            List<string> listCmd_1 = new[] { "config", "log" }.ToList();
            List<FGTNODE> listFilter = this.OutputLORNELIO.LooseMatchTreeNode(this.CurrVdomRoot, strService, listCmd_1);
            List<FGTNODE> listNeedChk = new List<FGTNODE>();
            foreach (FGTNODE vnode in listFilter)
            {
                if (vnode.listValue.Last() != "setting")
                {
                    continue;
                }
                // only "config log xxx setting"
                if (vnode.listValue.Count != 4)
                {
                    // The four-word rule excludes the top-level log setting section, which other
                    // steps in this class edit.
                    continue;
                }
                listNeedChk.Add(vnode);
            }
            if (listNeedChk.Count == 0)
            {
                return;
            }
            // strService holds "set" for the removals below.
            strService = "set";
            List<string> listCmd_2 = new[] { "set", "buffer-max-send" }.ToList();
            List<string> listCmd_3 = new[] { "set", "max-buffer-size" }.ToList();
            List<string> listCmd_4 = new[] { "set", "address-mode" }.ToList();
            List<string> listCmd_5 = new[] { "set", "fdp-device" }.ToList();
            List<string> listCmd_6 = new[] { "set", "fdp-interface" }.ToList();
            // The five removals run on each qualifying section in turn; each key holds only the
            // command name.
            foreach (FGTNODE vnode in listNeedChk)
            {

                this.OutputLORNELIO.LooseFindAndRemoveNode(vnode.ChildBranch, strService, listCmd_2);
                this.OutputLORNELIO.LooseFindAndRemoveNode(vnode.ChildBranch, strService, listCmd_3);
                this.OutputLORNELIO.LooseFindAndRemoveNode(vnode.ChildBranch, strService, listCmd_4);
                this.OutputLORNELIO.LooseFindAndRemoveNode(vnode.ChildBranch, strService, listCmd_5);
                this.OutputLORNELIO.LooseFindAndRemoveNode(vnode.ChildBranch, strService, listCmd_6);
            }

        }

        // config log syslogd filter
        // remove attack setting
        public void ConvertConfig_Log_Syslogd_Filter()
        {
            // Removes five set commands from the syslogd filter section. The section must be of
            // type Root; any other result, found or not, ends the step.
            string strService = "config";
            List<string> listCmd_1 = new[] { "config", "log", "syslogd", "filter" }.ToList();
            FGTNODE tnode_1 = this.OutputLORNELIO.FindTreeNode(this.CurrVdomRoot, strService, listCmd_1);
            // Here the test is != Root, stricter than the Neither test used by most steps.
            if (tnode_1.nNodeType != LORNELIOConstants.Root)
            {
                return;
            }
            strService = "set";
            // set
            List<string> listCmd_2 = new[] { "set", "attack" }.ToList();
            List<string> listCmd_3 = new[] { "set", "email" }.ToList();
            List<string> listCmd_4 = new[] { "set", "traffic" }.ToList();
            List<string> listCmd_5 = new[] { "set", "virus" }.ToList();
            List<string> listCmd_6 = new[] { "set", "web" }.ToList();
            this.OutputLORNELIO.LooseFindAndRemoveNode(tnode_1.ChildBranch, strService, listCmd_2);
            this.OutputLORNELIO.LooseFindAndRemoveNode(tnode_1.ChildBranch, strService, listCmd_3);
            this.OutputLORNELIO.LooseFindAndRemoveNode(tnode_1.ChildBranch, strService, listCmd_4);
            this.OutputLORNELIO.LooseFindAndRemoveNode(tnode_1.ChildBranch, strService, listCmd_5);
            this.OutputLORNELIO.LooseFindAndRemoveNode(tnode_1.ChildBranch, strService, listCmd_6);
        }

        // config log webtrends filter
        // remove attack setting
        public void ConvertConfig_Log_WebTrends_Filter()
        {
            // Same five removals as the syslogd step, applied to the webtrends filter section,
            // with the same Root requirement.
            string strService = "config";
            List<string> listCmd_1 = new[] { "config", "log", "webtrends", "filter" }.ToList();
            FGTNODE tnode_1 = this.OutputLORNELIO.FindTreeNode(this.CurrVdomRoot, strService, listCmd_1);
            if (tnode_1.nNodeType != LORNELIOConstants.Root)
            {
                return;
            }
            strService = "set";
            // set
            List<string> listCmd_2 = new[] { "set", "attack" }.ToList();
            List<string> listCmd_3 = new[] { "set", "email" }.ToList();
            List<string> listCmd_4 = new[] { "set", "traffic" }.ToList();
            List<string> listCmd_5 = new[] { "set", "virus" }.ToList();
            List<string> listCmd_6 = new[] { "set", "web" }.ToList();
            this.OutputLORNELIO.LooseFindAndRemoveNode(tnode_1.ChildBranch, strService, listCmd_2);
            this.OutputLORNELIO.LooseFindAndRemoveNode(tnode_1.ChildBranch, strService, listCmd_3);
            this.OutputLORNELIO.LooseFindAndRemoveNode(tnode_1.ChildBranch, strService, listCmd_4);
            this.OutputLORNELIO.LooseFindAndRemoveNode(tnode_1.ChildBranch, strService, listCmd_5);
            this.OutputLORNELIO.LooseFindAndRemoveNode(tnode_1.ChildBranch, strService, listCmd_6);
        }

        // config log gui
        // remove it
        public void ConvertConfig_Log_Gui()
        {
            // Deletes the whole config log gui section when present; nothing inside it is carried
            // over.
            string strService = "config";
            List<string> listCmd_1 = new[] { "config", "log", "gui" }.ToList();
            FGTNODE tnode_1 = this.OutputLORNELIO.FindTreeNode(this.CurrVdomRoot, strService, listCmd_1);
            if (tnode_1.nNodeType == LORNELIOConstants.Neither)
            {
                return;
            }
            // remove
            this.OutputLORNELIO.RemoveTreeNode(tnode_1);
        }
        // config log memory setting
        // removed set ips-archive
        public void ConvertConfig_Log_Memory_Setting()
        {
            // Removes only set ips-archive from the log memory setting section; every other
            // command there stays.
            string strService = "config";
            List<string> listCmd_1 = new[] { "config", "log", "memory", "setting" }.ToList();
            FGTNODE tnode_1 = this.OutputLORNELIO.FindTreeNode(this.CurrVdomRoot, strService, listCmd_1);
            if (tnode_1.nNodeType == LORNELIOConstants.Neither)
            {
                return;
            }
            strService = "set";
            // remove
            List<string> listCmd_2 = new[] { "set", "ips-archive" }.ToList();
            this.OutputLORNELIO.LooseFindAndRemoveNode(tnode_1.ChildBranch, strService, listCmd_2);

        }
        // config log setting
        // need to move set resolve-apps, set resolve-hosts
        // to config log gui-display
        public void ConvertConfig_Log_Setting50()
        {
            // Moves set resolve-apps and set resolve-hosts out of config log setting into config
            // log gui-display, which is found or created at log setting's position in the same
            // parent. When neither command exists, nothing is created.
            string strService = "config";
            List<string> listCmd_1 = new[] { "config", "log", "setting" }.ToList();
            FGTNODE tnode_1 = this.OutputLORNELIO.FindTreeNode(this.CurrVdomRoot, strService, listCmd_1);
            if (tnode_1.nNodeType == LORNELIOConstants.Neither)
            {
                return;
            }
            strService = "set";
            List<string> listCmd_2 = new[] { "set", "resolve-apps" }.ToList();
            List<string> listCmd_3 = new[] { "set", "resolve-hosts" }.ToList();
            FGTNODE tnode_2 = this.OutputLORNELIO.LooseFindTreeNode(tnode_1.ChildBranch, strService, listCmd_2);
            FGTNODE tnode_3 = this.OutputLORNELIO.LooseFindTreeNode(tnode_1.ChildBranch, strService, listCmd_3);
            // Both lookups must report Neither for the early return; one found command is enough
            // to continue.
            if (tnode_2.nNodeType == LORNELIOConstants.Neither
                && tnode_3.nNodeType == LORNELIOConstants.Neither)
            {
                return;
            }
            // 把這兩個移動到 config log gui-display
            strService = "config";
            List<string> listCmd_4 = new[] { "config", "log", "gui-display" }.ToList();
            // tnode_1 now refers to the gui-display section, found or created at the log setting
            // section's LocationIndex in its parent.
            tnode_1 = this.OutputLORNELIO.FindOrCreateConfigNode(tnode_1.ParentBranch, strService, listCmd_4, tnode_1.LocationIndex);
            if (tnode_1.nNodeType != LORNELIOConstants.Root)
            {
                return;
            }
            // nLimit starts at the target's LastLeafIndex; the post-increment below gives the two
            // moved commands consecutive positions.
            int nLimit = tnode_1.LastLeafIndex;
            if (tnode_2.nNodeType > LORNELIOConstants.Neither)
            {
                // resolve-apps goes to nLimit and nLimit then grows by one. Example: LastLeafIndex
                // 0 puts resolve-apps at 0 and resolve-hosts at 1.
                this.OutputLORNELIO.MoveTreeNode(tnode_1, tnode_2, nLimit++);
            }
            if (tnode_3.nNodeType > LORNELIOConstants.Neither)
            {
                // resolve-hosts uses the increased nLimit; if resolve-apps was absent, nLimit was
                // not increased and resolve-hosts takes the first slot.
                this.OutputLORNELIO.MoveTreeNode(tnode_1, tnode_3, nLimit);
            }


        }
        // config netscan settings
        // default => auto
        public void ConvertConfig_Netscan_Settings()
        {
            // Passes each of the four scan commands written with the value default to RenameOption
            // with "auto". The full three-word command is the lookup key, so commands with other
            // values are not renamed.
            string strService = "config";
            List<string> listCmd_1 = new[] { "config", "netscan", "settings" }.ToList();
            FGTNODE tnode_1 = this.OutputLORNELIO.FindTreeNode(this.CurrVdomRoot, strService, listCmd_1);
            if (tnode_1.nNodeType == LORNELIOConstants.Neither)
            {
                return;
            }
            strService = "set";
            List<string> listCmd_2 = new[] { "set", "os-detection", "default" }.ToList();
            List<string> listCmd_3 = new[] { "set", "service-detection", "default" }.ToList();
            List<string> listCmd_4 = new[] { "set", "tcp-scan", "default" }.ToList();
            List<string> listCmd_5 = new[] { "set", "udp-scan", "default" }.ToList();
            // Each command is looked up and renamed independently; a missing one does not stop the
            // others.
            FGTNODE tnode_2 = this.OutputLORNELIO.FindTreeNode(tnode_1.ChildBranch, strService, listCmd_2);
            if (tnode_2.nNodeType > LORNELIOConstants.Neither)
            {
                this.OutputLORNELIO.RenameOption(tnode_2, "auto");
            }
            tnode_2 = this.OutputLORNELIO.FindTreeNode(tnode_1.ChildBranch, strService, listCmd_3);
            if (tnode_2.nNodeType > LORNELIOConstants.Neither)
            {
                this.OutputLORNELIO.RenameOption(tnode_2, "auto");
            }
            tnode_2 = this.OutputLORNELIO.FindTreeNode(tnode_1.ChildBranch, strService, listCmd_4);
            if (tnode_2.nNodeType > LORNELIOConstants.Neither)
            {
                this.OutputLORNELIO.RenameOption(tnode_2, "auto");
            }
            tnode_2 = this.OutputLORNELIO.FindTreeNode(tnode_1.ChildBranch, strService, listCmd_5);
            if (tnode_2.nNodeType > LORNELIOConstants.Neither)
            {
                this.OutputLORNELIO.RenameOption(tnode_2, "auto");
            }
        }
        // config report chart
        // remove it
        public void ConvertConfig_Report_Chart()
        {
            // Deletes the whole config report chart section from CurrVdomRoot in one call.
            string strService = "config";
            List<string> listCmd_1 = new[] { "config", "report", "chart" }.ToList();
            this.OutputLORNELIO.FindAndRemoveNode(this.CurrVdomRoot, strService, listCmd_1);
        }

        // config report layout
        // change "set schedule-type once" to "set schedule-type demand"
        public void ConvertConfig_Report_Layout()
        {
            // In every report layout entry, passes "set schedule-type once" to RenameOption with
            // "demand". Entries with any other schedule type are left as they are.
            string strService = "config";
            List<string> listCmd_1 = new[] { "config", "report", "layout" }.ToList();
            FGTNODE tnode_1 = this.OutputLORNELIO.FindTreeNode(this.CurrVdomRoot, strService, listCmd_1);
            if (tnode_1.nNodeType == LORNELIOConstants.Neither)
            {
                return;
            }
            strService = "set";
            // The key includes the value once, so only layouts scheduled that way are found.
            List<string> listCmd_2 = new[] { "set", "schedule-type", "once" }.ToList();
            foreach (FGTNODE vnode in tnode_1.ChildBranch.listChild)
            {
                if (vnode.nNodeType != LORNELIOConstants.Root)
                {
                    continue;
                }

                FGTNODE tnode_2 = this.OutputLORNELIO.FindTreeNode(vnode.ChildBranch, strService, listCmd_2);
                if (tnode_2.nNodeType > LORNELIOConstants.Neither)
                {
                    this.OutputLORNELIO.RenameOption(tnode_2, "demand");
                }
            }

        }
        // config report summary
        // remove it
        public void ConvertConfig_Report_Summary()
        {
            // Deletes the whole config report summary section from CurrVdomRoot in one call.
            string strService = "config";
            List<string> listCmd_1 = new[] { "config", "report", "summary" }.ToList();
            this.OutputLORNELIO.FindAndRemoveNode(this.CurrVdomRoot, strService, listCmd_1);
        }
        // config router gwdetect
        // "edit $interface" renamed to "edit X"
        // add "set interface $interface"
        public void ConvertConfig_Router_Gwdetect50()
        {
            // Renames each gateway-detect entry to a counter and records its old name as a set
            // interface line. Example: edit "port1" and edit "port2" become edit 0 with set
            // interface "port1" and edit 1 with set interface "port2".
            string strService = "config";
            List<string> listCmd_1 = new[] { "config", "router", "gwdetect" }.ToList();
            FGTNODE tnode_1 = this.OutputLORNELIO.FindTreeNode(this.CurrVdomRoot, strService, listCmd_1);
            if (tnode_1.nNodeType == LORNELIOConstants.Neither)
            {
                return;
            }
            strService = "set";
            // n starts at 0 and advances only for Root entries, so the new names are consecutive.
            int n = 0;
            foreach (FGTNODE vnode in tnode_1.ChildBranch.listChild)
            {
                if (vnode.nNodeType != LORNELIOConstants.Root)
                {
                    continue;
                }
                // The old edit name is read before RenameEditName replaces it; it is the value of
                // the new interface command.
                string strInt = vnode.listValue.Last();
                // The counter is turned into the new edit name with ToString, giving 0, 1, 2 and
                // so on.
                this.OutputLORNELIO.RenameEditName(vnode, n.ToString());
                listCmd_1 = new[] { "set", "interface", strInt }.ToList();
                // Position 0 puts set interface ahead of the entry's other commands.
                this.OutputLORNELIO.CreateLeafNode(vnode, strService, listCmd_1, 0);
                n += 1;
            }// vnode
        }
        // merge config spamfilter emailbwl
        // and config spamfilter ipbwl
        // into config spamfilter bwl
        public void ConvertConfig_Spamfilter_Bwl()
        {
            // Merges the email and IP block/allow lists into one config spamfilter bwl section.
            // Each list's inner entries are tagged with set type email or ip, the lists are
            // indexed by name and their sections removed. Each spamfilter profile's two table
            // references are replaced by one set spam-bwl-table N, where N names a merged entry
            // built by MergeBwlNodes for that email/ip pair; profiles with the same pair share N.
            // The bwl section is then created holding entries 1 to N.
            string strService = "config";
            string strCmdSet = "set";
            List<string> listCmd_1 = new[] { "config", "spamfilter", "emailbwl" }.ToList();
            FGTNODE tnode_email = this.OutputLORNELIO.FindTreeNode(this.CurrVdomRoot, strService, listCmd_1);
            listCmd_1 = new[] { "config", "spamfilter", "ipbwl" }.ToList();
            FGTNODE tnode_ipbwl = this.OutputLORNELIO.FindTreeNode(this.CurrVdomRoot, strService, listCmd_1);
            if (tnode_email.nNodeType == LORNELIOConstants.Neither
                && tnode_ipbwl.nNodeType == LORNELIOConstants.Neither)
            {
                return;
            }
            // remember the location index for inserting the merged config spamfilter bwl
            // since it will be deleted, I must remember it now
            FGTOBJECT listInsertObj = tnode_email.ParentBranch;
            // Both the parent object and the index come from the email list section.
            int n = tnode_email.LocationIndex;

            // merge email
            // each "edit" section, first check "config entries" exist or not
            // if exist, set its type "edit" on the bottom of the section
            // type email -> email, type ip -> ip
            Dictionary<string, FGTNODE> dicNodeEmail     = new Dictionary<string, FGTNODE>();
            // dicNodeEmail and dicNodeIp map a list's edit name to its edit node, so profile
            // references can be resolved after the sections are removed from the tree.
            Dictionary<string, FGTNODE> dicNodeIp        = new Dictionary<string, FGTNODE>();
            // merge the tnode_email and tnode_ipbwl into dicNodeEmail and dicNodeIp
            // Key string: edit value
            string strEmailVal, strIPVal;
            List<string> listCmd_entries = new[] { "config", "entries" }.ToList();
            // The email list is handled only when found; a config with just the IP list skips this
            // block.
            if (tnode_email.nNodeType > LORNELIOConstants.Neither)
            {
                FGTNODE tnode_chk;
                List<string> Cmd_email;
                foreach (FGTNODE vnode in tnode_email.ChildBranch.listChild)
                {
                    if (vnode.nNodeType != LORNELIOConstants.Root)
                    {
                        continue;
                    }
                    tnode_chk = this.OutputLORNELIO.FindTreeNode(vnode.ChildBranch, strService, listCmd_entries);
                    if (tnode_chk.nNodeType > LORNELIOConstants.Neither)
                    {
                        // Every inner entry under config entries gets set type email at position
                        // 0, so the merged section can tell the two kinds apart.
                        Cmd_email = new[] { "set", "type", "email" }.ToList();
                        foreach (FGTNODE wnode in tnode_chk.ChildBranch.listChild)
                        {
                            if (wnode.nNodeType != LORNELIOConstants.Root)
                            {
                                continue;
                            }
                            // Only Root inner entries are tagged; other children of config entries
                            // are left as they are.
                            this.OutputLORNELIO.CreateLeafNode(wnode, strCmdSet, Cmd_email, 0);
                        }
                    }
                    // The key is the last word of the edit line, e.g. edit 1 gives "1".
                    // Dictionary.Add throws ArgumentException on a repeated name.
                    strEmailVal = vnode.listValue.Last();
                    dicNodeEmail.Add(strEmailVal, vnode);
                }// vnode
                // The section is removed after its entries are indexed; the entry nodes stay
                // reachable through dicNodeEmail.
                this.OutputLORNELIO.RemoveTreeNode(tnode_email);
            }// nNodeType
            #region ipbwl
            // Same handling for the IP list, with set type ip as the tag and dicNodeIp as the
            // index.
            if (tnode_ipbwl.nNodeType > LORNELIOConstants.Neither)
            {
                FGTNODE tnode_chk;
                List<string> Cmd_ip;
                foreach (FGTNODE vnode in tnode_ipbwl.ChildBranch.listChild)
                {
                    if (vnode.nNodeType != LORNELIOConstants.Root)
                    {
                        continue;
                    }
                    tnode_chk = this.OutputLORNELIO.FindTreeNode(vnode.ChildBranch, strService, listCmd_entries);
                    if (tnode_chk.nNodeType > LORNELIOConstants.Neither)
                    {
                        Cmd_ip = new[] { "set", "type", "ip" }.ToList();
                        foreach (FGTNODE wnode in tnode_chk.ChildBranch.listChild)
                        {
                            if (wnode.nNodeType != LORNELIOConstants.Root)
                            {
                                continue;
                            }
                            this.OutputLORNELIO.CreateLeafNode(wnode, strCmdSet, Cmd_ip, 0);
                        }
                    }
                    strIPVal = vnode.listValue.Last();
                    // IP list names go into their own dictionary, so an IP list and an email list
                    // may share a name.
                    dicNodeIp.Add(strIPVal, vnode);
                }// vnode
                this.OutputLORNELIO.RemoveTreeNode(tnode_ipbwl);
            }// nNodeType
            #endregion


            // "config spamfilter profile"
            // "set spam-" set spam-emaddr-table email-X, set spam-ipbwl-table ip-X
            // 要記住其值是否已經建立過
            // key:    id  value: email-X and ip-X for judgement
            //            email ip
            Dictionary<int, KeyValuePair<string, string>> dicPair = new Dictionary<int, KeyValuePair<string, string>>();
            strService = "config";
            List<string> listCmd_2 = new[] { "config", "spamfilter", "profile" }.ToList();
            // The profile section is read after both lists were removed; its references are the
            // bridge between the old lists and the merged IDs.
            FGTNODE tnode_chk1 = this.OutputLORNELIO.FindTreeNode(this.CurrVdomRoot, strService, listCmd_2);
            strService = "set";
            List<string> listCmd_3 = new[] { "set", "spam-emaddr-table" }.ToList();
            List<string> listCmd_4 = new[] { "set", "spam-ipbwl-table" }.ToList();
            FGTNODE tnode_chk2, tnode_chk3;
            string strMailVal, strIPInt;
            Dictionary<int, FGTNODE> dicCms_Bwls = new Dictionary<int, FGTNODE>();
            int nFindID, nMergeID;
            FGTNODE mergedBwl;
            List<string> listCmd_6;
            foreach (FGTNODE vnode in tnode_chk1.ChildBranch.listChild)
            {
                if (vnode.nNodeType != LORNELIOConstants.Root)
                {
                    continue;
                }
                
                // 兩個都沒有就不用改了
                strMailVal = "";
                // Both values are reset for each profile, so a side that the profile does not
                // reference never carries a value over from the previous profile.
                strIPInt = "";
                tnode_chk2 = this.OutputLORNELIO.LooseFindTreeNode(vnode.ChildBranch, strCmdSet, listCmd_3);
                tnode_chk3 = this.OutputLORNELIO.LooseFindTreeNode(vnode.ChildBranch, strCmdSet, listCmd_4);
                FGTNODE emailNode = null;
                FGTNODE ipNode = null;
                // A profile with neither reference is left untouched and gets no spam-bwl-table
                // line.
                if (tnode_chk2.nNodeType == LORNELIOConstants.Neither
                    && tnode_chk3.nNodeType == LORNELIOConstants.Neither)
                {
                    continue;
                }
                // remove these two first
                if (tnode_chk2.nNodeType > LORNELIOConstants.Neither)
                {
                    strMailVal = tnode_chk2.listValue.Last();
                    // A reference to a list name that was not indexed leaves emailNode null; the
                    // reference itself is still removed and still counts in the pair below.
                    if (dicNodeEmail.ContainsKey(strMailVal))
                    {
                        emailNode = dicNodeEmail[strMailVal];
                    }
                    this.OutputLORNELIO.RemoveTreeNode(tnode_chk2);
                }
                if (tnode_chk3.nNodeType > LORNELIOConstants.Neither)
                {
                    strIPInt = tnode_chk3.listValue.Last();
                    if (dicNodeIp.ContainsKey(strIPInt))
                    {
                        ipNode = dicNodeIp[strIPInt];
                    }
                    this.OutputLORNELIO.RemoveTreeNode(tnode_chk3);
                }


                // FindCreatedBwlID scans for an earlier profile with the same email and IP values
                // and returns that merged entry's ID.
                nFindID = this.FindCreatedBwlID(dicPair, strMailVal, strIPInt);
                if (nFindID >= 0)
                { // 已經被建立過 
                    listCmd_6 = new[] { "set", "spam-bwl-table", nFindID.ToString() }.ToList();
                    // A repeat pair only gets the table line, placed at the profile's
                    // LastLeafIndex; no new merged entry is built.
                    this.OutputLORNELIO.CreateLeafNode(vnode, strCmdSet, listCmd_6, vnode.LastLeafIndex);
                }
                else
                {
                    // IDs are Count + 1, so they run 1, 2, 3 without gaps. Example: profile A with
                    // email 1 and ip 2 gets ID 1; profile B with the same pair reuses 1; profile C
                    // with only email 3 gets ID 2.
                    nMergeID = dicCms_Bwls.Count + 1;
                    // MergeBwlNodes builds the merged edit as a detached node; it is stored and
                    // inserted only at the end.
                    mergedBwl = this.MergeBwlNodes(emailNode, ipNode, nMergeID);
                    listCmd_6 = new[] { "set", "spam-bwl-table", nMergeID.ToString() }.ToList();
                    this.OutputLORNELIO.CreateLeafNode(vnode, strCmdSet, listCmd_6, vnode.LastLeafIndex);
                    dicCms_Bwls.Add(nMergeID, mergedBwl);
                    // The pair is recorded under the new ID, so a later profile with the same pair
                    // finds it.
                    dicPair.Add(nMergeID, new KeyValuePair<string, string>(strMailVal, strIPInt));
                }


            }// vnode

            // 最後插入 config spamfilter bwl
            strService = "config";
            List<string> listCmd_5 = new[] { "config", "spamfilter", "bwl" }.ToList();
            // The bwl section is created at the email list's former position even when no profile
            // produced a merged entry; the loop below then inserts nothing.
            FGTNODE mergeBwlNode = this.OutputLORNELIO.CreateBlankConfigNode(listInsertObj, listCmd_5, n);
            // 開始插入ID 1 ~ X
            for (int i = 1; i < dicCms_Bwls.Count + 1; i++)
            {
                // dicCms_Bwls[i] goes to position i - 1, so IDs 1 to Count occupy positions 0 to
                // Count - 1 in ID order.
                this.OutputLORNELIO.InsertTreeNode(mergeBwlNode, dicCms_Bwls[i], i - 1);
            }
        }// end of this function

        // bwl had created, return its id
        // if not, return -1
        private int FindCreatedBwlID(Dictionary<int, KeyValuePair<string, string>> dicPair, string strEmailTableId, string strIPTableId)
        {
            // Linear scan of dicPair: returns the first ID whose stored email and IP values both
            // equal the given ones by ordinal string comparison, otherwise -1.
            foreach (KeyValuePair<int, KeyValuePair<string, string>> vpair in dicPair)
            { 
                KeyValuePair<string, string> pair = vpair.Value;
                // Both halves must match; the same email table with a different IP table does not
                // count as a match.
                if (pair.Key == strEmailTableId
                    && pair.Value == strIPTableId)
                {
                    return vpair.Key;
                }            
            }
            // -1 cannot clash with a real ID, because the caller numbers merged entries from 1 and
            // tests for >= 0.
            return -1;
        }

        // merge order Email then IP
        // make a new edit node that ref to the spambwl
        // for final action to link the edit node
        public FGTNODE MergeBwlNodes(FGTNODE Node_Email, FGTNODE Node_IP, int nId)
        {
            // create an edit node
            //     edit 1
            //        set name "Email_AAA_IP_BBB"
            //        set comment "Email - AAA - IP - BBB"
            //        config entries
            //           edit 1                     
            //              set type email
            //              set pattern "AAA"
            //              set action spam
            //           next
            //           edit 2                     
            //              set type ip
            //              set status enable
            //              set addr-type ipv4
            //              set ip4-subnet 10.5.1.250/32
            //           next

            string strService = "config";
            // Builds a detached edit node named nId with its own ChildBranch and returns it; the
            // caller inserts it into the bwl section. With one side null the other list's children
            // are moved over as they are; with both present a name, a comment and a combined
            // config entries subsection are built, and the inner entries are renumbered from 1.
            string strCmdSet = "set";
            int i = 0;
            // create a blank edit node
            FGTNODE tnode_bwl = new FGTNODE();
            tnode_bwl.strKey = "edit";
            tnode_bwl.listValue = new[] { "edit", nId.ToString() }.ToList();
            // Type Root marks the new node the same way as the parsed edit entries that other
            // steps walk.
            tnode_bwl.nNodeType = LORNELIOConstants.Root;
            tnode_bwl.ChildBranch = new FGTOBJECT();
            // The child branch's associateNode points back at the new edit node.
            tnode_bwl.ChildBranch.associateNode = tnode_bwl;
            tnode_bwl.ChildBranch.listChild = new List<FGTNODE>();
            // check whether one of them is null
            FGTNODE tnode_1 = null;
            // When one side is null a Clone of the other is taken and its children are moved into
            // the new edit in order, so the result is that list renamed to nId with its own name,
            // comment and entries.
            if (Node_Email == null)
            {
                tnode_1 = Node_IP.Clone(null);
            }
            else if (Node_IP == null)
            {
                tnode_1 = Node_Email.Clone(null);
            }
            if (tnode_1 != null)
            { // one of them is null
                // i gives each moved child the next position from 0, keeping the source order.
                foreach (FGTNODE vnode in tnode_1.ChildBranch.listChild)
                { 
                    this.OutputLORNELIO.InsertTreeNode(tnode_bwl, vnode, i++);
                }

                // return
                return tnode_bwl;
            }


            // create commands
            string strCmdNext = "next";
            // A next leaf is created first at position 0; the set lines that follow are inserted
            // at positions counted from 0, ahead of it.
            List<string> listCmdNext = new[] { "next" }.ToList();
            // strCmdNext is both the key and the only word of that leaf.
            this.OutputLORNELIO.CreateLeafNode(tnode_bwl, strCmdNext, listCmdNext, 0);
            List<string> listCmd_name = new[] { "set", "name" }.ToList();
            List<string> listCmd_comm = new[] { "set", "comment" }.ToList();
            FGTNODE tnode_email = this.OutputLORNELIO.LooseFindTreeNode(Node_Email.ChildBranch, strCmdSet, listCmd_name);
            FGTNODE tnode_ip = this.OutputLORNELIO.LooseFindTreeNode(Node_IP.ChildBranch, strCmdSet, listCmd_name);

            // get emailNode and ipNode's name's value
            string str_email_val = null;
            string str_ip_val = null;
            if (tnode_email.nNodeType > LORNELIOConstants.Neither)
            {
                // RemoveQuota is given the last word of the name line, e.g. "AAA" in quotes,
                // before it is joined into the merged name.
                str_email_val = TuningUtil.RemoveQuota(tnode_email.listValue.Last());
            }
            if (tnode_ip.nNodeType > LORNELIOConstants.Neither)
            {
                str_ip_val = TuningUtil.RemoveQuota(tnode_ip.listValue.Last());
            }
            string str_resolve = "";
            // Example: email list named AAA and IP list named BBB gives Email_AAA_IP_BBB; no email
            // name gives IP_BBB; no IP name gives Email_AAA. With neither name, "IP_" + null
            // concatenates to IP_.
            if (str_email_val == null)
            { // email is null
                str_resolve = "IP_" + str_ip_val;
            }
            else if(str_ip_val == null)
            {
                str_resolve = "Email_" + str_email_val;
            }
            else
            {
                str_resolve = "Email_" + str_email_val + "_IP_" + str_ip_val;
            }
            // Every branch above sets a non-empty string, so this test always passes and the name
            // line is always written.
            if (str_resolve != "")
            {
                listCmd_name = new[] { "set", "name", str_resolve }.ToList();
                this.OutputLORNELIO.CreateLeafNode(tnode_bwl, strCmdSet, listCmd_name, i++);
            }
            

            // get emailNode and ipNode's comment's value
            FGTNODE tnode_email2 = this.OutputLORNELIO.LooseFindTreeNode(Node_Email.ChildBranch, strCmdSet, listCmd_comm);
            FGTNODE tnode_ip2 = this.OutputLORNELIO.LooseFindTreeNode(Node_IP.ChildBranch, strCmdSet, listCmd_comm);

            // Both values are reset so the comment lookups below do not reuse the name values.
            str_email_val = null;
            str_ip_val = null;
            if (tnode_email2.nNodeType > LORNELIOConstants.Neither)
            {
                str_email_val = TuningUtil.RemoveQuota(tnode_email2.listValue.Last());
            }
            if (tnode_ip2.nNodeType > LORNELIOConstants.Neither)
            {
                str_ip_val = TuningUtil.RemoveQuota(tnode_ip2.listValue.Last());
            }
            
            str_resolve = "";
            // Only one comment gives that text alone; both give "Email - x - IP - y"; neither
            // leaves str_resolve empty and no comment line is written.
            if (str_ip_val == null && str_email_val != null)
            { // ip is null
                str_resolve = str_email_val;
            }
            else if (str_email_val == null && str_ip_val != null)
            {
                str_resolve = str_ip_val;
            }
            else if (str_email_val != null && str_ip_val != null)
            {
                // Example: comments "blocked senders" and "lab hosts" give Email - blocked senders
                // - IP - lab hosts.
                str_resolve = "Email - " + str_email_val + " - IP - " + str_ip_val;
            }
            // create comment command
            if (str_resolve != "")
            {
                listCmd_comm = new[] { "set", "comment", str_resolve }.ToList();
                this.OutputLORNELIO.CreateLeafNode(tnode_bwl, strCmdSet, listCmd_comm, i++);
            }

            

            // start processing "config entries"
            strService = "config";
            // strService goes back to "config" for the entries subsection lookups below.
            List<string> listCmd_ent = new[] {"config", "entries"}.ToList();
            // make "config entries" first
            this.OutputLORNELIO.CreateBlankConfigNode(tnode_bwl.ChildBranch, listCmd_ent, tnode_bwl.LastLeafIndex);
            // The config entries node is created at LastLeafIndex and then found again by key, and
            // the found node is the one filled below.
            FGTNODE tnode_entries = this.OutputLORNELIO.FindTreeNode(tnode_bwl.ChildBranch, strService, listCmd_ent);
            // email跟ip
            int n = 0;
            // get "config entries" in "edit email"
            FGTNODE tnode_chk_email = this.OutputLORNELIO.FindTreeNode(Node_Email.ChildBranch, strService, listCmd_ent);
            // n counts the inner entries copied; email entries are placed first, from position 0.
            if (tnode_chk_email.nNodeType > LORNELIOConstants.Neither)
            {
                // The entries come from a Clone of the email list's entries subsection, and only
                // Root children are copied across.
                FGTNODE tnode_chk_email2 = tnode_chk_email.Clone(null);
                foreach (FGTNODE vnode in tnode_chk_email2.ChildBranch.listChild)
                {
                    if (vnode.nNodeType != LORNELIOConstants.Root)
                    {
                        continue;
                    }
                    this.OutputLORNELIO.InsertTreeNode(tnode_entries, vnode, n++);
                }
            }
            // IP entries continue at the current n, so they follow the email entries.
            FGTNODE tnode_chk_ip = this.OutputLORNELIO.FindTreeNode(Node_IP.ChildBranch, strService, listCmd_ent);
            if (tnode_chk_ip.nNodeType > LORNELIOConstants.Neither)
            {
                FGTNODE tnode_chk_ip2 = tnode_chk_ip.Clone(null);
                foreach (FGTNODE vnode in tnode_chk_ip2.ChildBranch.listChild)
                {
                    if (vnode.nNodeType != LORNELIOConstants.Root)
                    {
                        continue;
                    }
                    this.OutputLORNELIO.InsertTreeNode(tnode_entries, vnode, n++);
                }
            }
            // renumber the entries
            for (int j = 0; j < n; j++)
            {
                // The first n children are renamed 1 to n. Example: email edits 1 and 2 followed
                // by IP edit 1 become edits 1, 2 and 3.
                FGTNODE tnode_chk = tnode_entries.ChildBranch.listChild[j];
                this.OutputLORNELIO.RenameEditName(tnode_chk, (j + 1).ToString());
            }

            // The returned node still needs to be inserted by the caller; nothing here attaches it
            // to the tree.
            return tnode_bwl;
        }


        // config spamfilter profile
        // need to remove several unused settings
        // and rename some variables
        public void ConvertConfig_Spamfilter_Profile()
        {
            // For every spamfilter profile entry, removes the imaps, pop3s and smtps subsections,
            // then renames the option word spamemailbwl to spambwl inside set options.
            // ConvertConfig runs this before the list merge, which adds spam-bwl-table lines to
            // the same entries.
            string strService = "config";
            List<string> listCmd_1 = new[] { "config", "spamfilter", "profile" }.ToList();
            FGTNODE tnode_1 = this.OutputLORNELIO.FindTreeNode(this.CurrVdomRoot, strService, listCmd_1);
            if (tnode_1.nNodeType == LORNELIOConstants.Neither)
            {
                return;
            }
            // remove "config imaps|pop3s|smtps"            
            List<string> listCmd_2 = new[] { "config", "imaps" }.ToList();
            List<string> listCmd_3 = new[] { "config", "pop3s" }.ToList();
            List<string> listCmd_4 = new[] { "config", "smtps" }.ToList();
            foreach (FGTNODE vnode in tnode_1.ChildBranch.listChild)
            {
                if (vnode.nNodeType != LORNELIOConstants.Root)
                {
                    continue;
                }
                this.OutputLORNELIO.FindAndRemoveNode(vnode.ChildBranch, strService, listCmd_2);
                this.OutputLORNELIO.FindAndRemoveNode(vnode.ChildBranch, strService, listCmd_3);
                this.OutputLORNELIO.FindAndRemoveNode(vnode.ChildBranch, strService, listCmd_4);
            }// vnode

            // rename "set options" value
            // "spamemailbwl" to "spambwl"
            List<string> listCmd_5 = new[] { "set", "options" }.ToList();
            // A second pass over the entries; the removals and the option rename are independent.
            foreach (FGTNODE vnode in tnode_1.ChildBranch.listChild)
            {
                if (vnode.nNodeType != LORNELIOConstants.Root)
                {
                    continue;
                }
                // FindAndRenameOptions is given the old and new option words; other option words
                // in the same command are not named in the call.
                this.OutputLORNELIO.FindAndRenameOptions(vnode.ChildBranch, "set", listCmd_5, "spamemailbwl", "spambwl");
            }

        }
        // config system accprofile
        // remove "set menu-file X" and "unset menu-file"
        public void ConvertConfig_System_Accprofile()
        {
            // Removes menu-file lines from every access profile entry: set menu-file by its
            // two-word key with any value, and unset menu-file by its exact words with key
            // "unset".
            string strService = "config";
            List<string> listCmd_1 = new[] { "config", "system", "accprofile" }.ToList();
            FGTNODE tnode_1 = this.OutputLORNELIO.FindTreeNode(this.CurrVdomRoot, strService, listCmd_1);
            if (tnode_1.nNodeType == LORNELIOConstants.Neither)
            {
                return;
            }
            List<string> listCmd_2 = new[] { "set", "menu-file" }.ToList();
            List<string> listCmd_3 = new[] { "unset", "menu-file" }.ToList();
            foreach (FGTNODE vnode in tnode_1.ChildBranch.listChild)
            {
                if (vnode.nNodeType != LORNELIOConstants.Root)
                {
                    continue;
                }
                strService = "set";
                // strService switches between set and unset inside the loop, because the two
                // removals use different keys.
                this.OutputLORNELIO.LooseFindAndRemoveNode(vnode.ChildBranch, strService, listCmd_2);
                strService = "unset";
                // FindAndRemoveNode is given the exact two words unset menu-file.
                this.OutputLORNELIO.FindAndRemoveNode(vnode.ChildBranch, strService, listCmd_3);
            }
        }
        // config system admin
        // move set gui-log-location to config log setting
        // remove gui-detail-panel-location
        // clean up config dashboard
        public void ConvertConfig_System_Admin()
        {
            // Moves set gui-log-location into config log setting as gui-location, removes set
            // gui-detail-panel-location, then cleans the admin section's config dashboard: per
            // widget, "set widget-type per-ip-usage" is removed and two option words are stripped
            // from set report-by.
            string strService = "config";
            string strCmdSet = "set";
            List<string> listCmd_1 = new[] { "config", "system", "admin" }.ToList();
            FGTNODE tnode_1 = this.OutputLORNELIO.FindTreeNode(this.CurrVdomRoot, strService, listCmd_1);
            if (tnode_1.nNodeType == LORNELIOConstants.Neither)
            {
                return;
            }
            // obj1 is the admin section's parent; the log setting section is found or created
            // there.
            FGTOBJECT obj1 = tnode_1.ParentBranch;

            // remove set gui-detail-panel-location
            // move set gui-log-location to config log setting
            List<string> listCmd_2 = new[] { "set", "gui-log-location" }.ToList();
            List<string> listCmd_3 = new[] { "set", "gui-detail-panel-location" }.ToList();
            List<string> listCmd_4 = new[] { "config", "log", "setting" }.ToList();
            // The move only happens when the command exists, so a log setting section is not
            // created for nothing.
            FGTNODE tnode_2 = this.OutputLORNELIO.LooseFindTreeNode(tnode_1.ChildBranch, strCmdSet, listCmd_2);
            FGTNODE tnode_3;
            if (tnode_2.nNodeType > LORNELIOConstants.Neither)
            {
                // The target is placed at the admin section's LocationIndex in the same parent.
                tnode_3 = this.OutputLORNELIO.FindOrCreateConfigNode(obj1, strService, listCmd_4, tnode_1.LocationIndex);
                if (tnode_3.nNodeType == LORNELIOConstants.Root)
                {
                    // The rename happens only after the target section is confirmed as Root;
                    // otherwise the command stays in place under its old name.
                    this.OutputLORNELIO.RenameField(tnode_2, "gui-location");
                    this.OutputLORNELIO.MoveTreeNode(tnode_3, tnode_2, tnode_3.LastLeafIndex);
                }
            }
            // gui-detail-panel-location is removed whatever its value.
            this.OutputLORNELIO.LooseFindAndRemoveNode(tnode_1.ChildBranch, strCmdSet, listCmd_3);

            List<string> listCmd_5 = new[] { "config", "dashboard" }.ToList();
            // The dashboard lookup is scoped to the admin section's ChildBranch; a missing
            // dashboard ends the method after the two changes above.
            FGTNODE tnode_4 = this.OutputLORNELIO.FindTreeNode(tnode_1.ChildBranch, strService, listCmd_5);
            if(tnode_4.nNodeType <= LORNELIOConstants.Neither)
            {
                return;
            }

            // remove "set report-by destination-location destination-port"
            List<string> listCmd_6 = new[] { "set", "report-by" }.ToList();
            // listCmd_7 holds the two option words to strip from set report-by, not a command.
            List<string> listCmd_7 = new[] { "destination-location", "destination-port" }.ToList();
            List<string> listCmd_8 = new[] { "set", "widget-type", "per-ip-usage" }.ToList();
            foreach (FGTNODE vnode in tnode_4.ChildBranch.listChild)
            {
                if (vnode.nNodeType != LORNELIOConstants.Root)
                {
                    continue;
                }
                // The full three words are the key, so widgets of any other type keep their
                // widget-type line.
                this.OutputLORNELIO.FindAndRemoveNode(vnode.ChildBranch, strCmdSet, listCmd_8);
                // Only destination-location and destination-port are named for removal; other
                // report-by words are not named in the call.
                this.OutputLORNELIO.FindAndRemoveOptions(vnode.ChildBranch, strCmdSet, listCmd_6, listCmd_7);
            }
        }
        // config system alertemail
        // move to "config system email-server"
        public void ConvertConfig_System_Alertemail()
        {
            // Turns config system alertemail into config system email-server by changing the
            // section's command words with RenameCommand; the contents are not touched.
            string strService = "config";
            List<string> listCmd_1 = new[] { "config", "system", "alertemail" }.ToList();
            FGTNODE tnode_1 = this.OutputLORNELIO.FindTreeNode(this.CurrVdomRoot, strService, listCmd_1);
            if (tnode_1.nNodeType == LORNELIOConstants.Neither)
            {
                return;
            }
            List<string> listCmd_2 = new[] { "config", "system", "email-server" }.ToList();

            // RenameCommand is given the full new three-word path.
            this.OutputLORNELIO.RenameCommand(tnode_1, listCmd_2);
        }
        // config autoupdate clientoverride
        //        autoupdate override
        // move to   central-management fortimanager-fds-override enable
        public void ConvertConfig_System_Autoupdate()
        {
            // If either of the two autoupdate override sections has set status enable, an override
            // enable line is added to config system central-management; both old sections are then
            // removed.
            string strService = "config";
            string strCmdSet = "set";
            List<string> listCmd_1 = new[] { "config", "system", "autoupdate", "clientoverride" }.ToList();
            FGTNODE tnode_1 = this.OutputLORNELIO.FindTreeNode(this.CurrVdomRoot, strService, listCmd_1);
            listCmd_1 = new[] { "config", "system", "autoupdate", "override" }.ToList();
            FGTNODE tnode_2 = this.OutputLORNELIO.FindTreeNode(this.CurrVdomRoot, strService, listCmd_1);
            if (tnode_1.nNodeType == LORNELIOConstants.Neither
                && tnode_2.nNodeType == LORNELIOConstants.Neither)
            {
                return;
            }

            // bl_central_mgr becomes true as soon as one section reports enable.
            bool bl_central_mgr = false;
            List<string> listCmd_2 = new[] { "set", "status" }.ToList();
            FGTNODE tnode_3;
            string strVal;
            // 兩個值只是相差server而已, 所以只要檢查任一項有被設定enable就可以
            if (tnode_1.nNodeType > LORNELIOConstants.Neither)
            {
                tnode_3 = this.OutputLORNELIO.LooseFindTreeNode(tnode_1.ChildBranch, strCmdSet, listCmd_2);
                if (tnode_3.nNodeType > LORNELIOConstants.Neither)
                {
                    strVal = tnode_3.listValue.Last();
                    if (strVal == "enable")
                    {
                        bl_central_mgr = true;
                    }
                }
            }
            // The second section is only inspected when the first did not already set the flag.
            if (tnode_2.nNodeType > LORNELIOConstants.Neither && !bl_central_mgr)
            {
                tnode_3 = this.OutputLORNELIO.LooseFindTreeNode(tnode_2.ChildBranch, strCmdSet, listCmd_2);
                if (tnode_3.nNodeType > LORNELIOConstants.Neither)
                {
                    strVal = tnode_3.listValue.Last();
                    if (strVal == "enable")
                    {
                        bl_central_mgr = true;
                    }
                }
            }
            // need to change
            if (bl_central_mgr)
            {
                // tnode_4 is whichever section exists, with clientoverride preferred; its
                // LocationIndex places the central-management section.
                FGTNODE tnode_4 = tnode_1.nNodeType > LORNELIOConstants.Neither ? tnode_1 : tnode_2;
                // When tnode_4 has no ParentBranch, the override section's parent is used.
                FGTOBJECT obj = tnode_4.ParentBranch == null ? tnode_2.ParentBranch : tnode_4.ParentBranch;
                
                listCmd_1 = new[] { "config", "system", "central-management" }.ToList();
                // Found or created in that parent at tnode_4's LocationIndex.
                FGTNODE tnode_5 = this.OutputLORNELIO.FindOrCreateConfigNode(obj, strService, listCmd_1, tnode_4.LocationIndex);
                if (tnode_5.nNodeType == LORNELIOConstants.Root)
                {
                    listCmd_2 = new[] { "set", "fortimanager-fds-override", "enable" }.ToList();
                    // The enable line is appended at LastLeafIndex, after any existing
                    // central-management commands.
                    this.OutputLORNELIO.CreateLeafNode(tnode_5, strCmdSet, listCmd_2, tnode_5.LastLeafIndex);
                }

            }
            // remove "config system autoupdate clientoverride"
            // remove "config system autoupdate override"
            this.OutputLORNELIO.RemoveTreeNode(tnode_1);
            // Both sections are removed after the flag is worked out, whether or not either was
            // enabled.
            this.OutputLORNELIO.RemoveTreeNode(tnode_2);
        }
        // config system dhcp server
        // rename set enable to set status
        public void ConvertConfig_System_Dhcp_Server()
        {
            // Renames the field of set enable to status in every DHCP server entry; the value is
            // kept.
            string strService = "config";
            List<string> listCmd_1 = new[] { "config", "system", "dhcp", "server" }.ToList();
            FGTNODE tnode_1 = this.OutputLORNELIO.FindTreeNode(this.CurrVdomRoot, strService, listCmd_1);
            if (tnode_1.nNodeType == LORNELIOConstants.Neither)
            {
                return;
            }

            List<string> listCmd_2;
            foreach (FGTNODE vnode in tnode_1.ChildBranch.listChild)
            {
                if (vnode.nNodeType != LORNELIOConstants.Root)
                {
                    continue;
                }

                strService = "set";
                listCmd_2 = new[] { "set", "enable" }.ToList();
                // strService and listCmd_2 are rebuilt each iteration with the same contents; the
                // rename is scoped to the entry's ChildBranch.
                this.OutputLORNELIO.FindAndRenameField(vnode.ChildBranch, strService, listCmd_2, "status");
            }
        }
        // config system fortiguard
        // we can NOT find commands in 5.0 that is relative to 4.3
        // remove it
        public void ConvertConfig_System_Fortiguard()
        {
            // Deletes the whole config system section named in listCmd_1 and logs an "Unsupported"
            // warning; nothing inside it is carried over.
            string strService = "config";
            List<string> listCmd_1 = new[] { "config", "system", "fortiguard" }.ToList();
            FGTNODE tnode_1 = this.OutputLORNELIO.FindTreeNode(this.CurrVdomRoot, strService, listCmd_1);
            if (tnode_1.nNodeType == LORNELIOConstants.Neither)
            {
                return;
            }
            // remove
            this.OutputLORNELIO.RemoveTreeNode(tnode_1);
            // Written only after the removal, so the warning appears only when the section
            // existed.
            ConversionLog cl_1 = new ConversionLog(4, DateTime.Now.ToShortTimeString(), "Unsupported", "Conversion of \"config system fortiguard\" is not supported.", "");
            ConverterManager.Instance.ConversionLogs.AddLog(ConverterManager.Instance.GetCurrentDomain(), "Warning", cl_1);
        }
        // config system fortiguard-log
        // remove it and move its config to config log fortiguard setting
        public void ConvertConfig_System_FortiGuardLog()
        {
            // Deletes the log-related system section named in listCmd_1. Only when it holds set
            // source-ip is a four-word log setting section found or created in its place, holding
            // set status enable first and the moved source-ip second.
            string strService = "config";
            string strCmdSet = "set";
            List<string> listCmd_1 = new[] { "config", "system", "fortiguard-log" }.ToList();
            FGTNODE tnode_1 = this.OutputLORNELIO.FindTreeNode(this.CurrVdomRoot, strService, listCmd_1);
            if (tnode_1.nNodeType == LORNELIOConstants.Neither)
            {
                return;
            }
            List<string> listCmd_2 = new[] { "set", "status", "enable" }.ToList();
            List<string> listCmd_3 = new[] { "set", "source-ip" }.ToList();

            // if command don't exist, not create config fortiguard setting
            FGTNODE tnode_2 = this.OutputLORNELIO.LooseFindTreeNode(tnode_1.ChildBranch, strCmdSet, listCmd_3);
            // Without source-ip nothing is created, even when the old section had status enable;
            // the section is then removed on its own.
            if (tnode_2.nNodeType > LORNELIOConstants.Neither)
            {
                // create "config log fortiguard setting"
                listCmd_1 = new[] { "config", "log", "fortiguard", "setting" }.ToList();
                // The new section is found or created at the old section's LocationIndex in the
                // same parent.
                FGTNODE tnode_3 = this.OutputLORNELIO.FindOrCreateConfigNode(tnode_1.ParentBranch, strService, listCmd_1, tnode_1.LocationIndex);
                // move "set source-ip" to first
                this.OutputLORNELIO.MoveTreeNode(tnode_3, tnode_2, 0);
                // insert "set status enable"
                this.OutputLORNELIO.CreateLeafNode(tnode_3, strCmdSet, listCmd_2, 0);
            }

            // remove
            this.OutputLORNELIO.RemoveTreeNode(tnode_1);
        }
        // config system global
        // remove "set detection-summary x"
        // set access-banner to set pre-login-banner
        // remove set gui-implicit-id-based-policy
        // remove set gui-implicit-policy
        // remove set gui-policy-interface-pairs-view
        // remove set usb-lte
        // Check config system global and config user setting
        // If command "set auth-lockout-duration x" is included, create config user setting and
        // move set auth-lockout-duration/threshold to config user setting.
        // set max-sql-log-size X  ==> remove it
        // set wireless-mode  ==> remove its wtp option
        public void ConvertConfig_System_Global50()
        {
            // Applies several independent edits to config system global: renames access-banner,
            // moves the auth-lockout pair to config user setting, folds
            // gui-implicit-id-based-policy into gui-implicit-policy, removes several commands,
            // strips wtp from wireless-mode, moves three log commands to config log setting, drops
            // loglocaldeny with a warning, and maps policy-auth-concurrent enable/disable to 1/0.
            string strService = "config";
            string strCmdSet = "set";
            List<string> listCmd_1 = new[] { "config", "system", "global" }.ToList();
            FGTNODE tnode_1 = this.OutputLORNELIO.FindTreeNode(this.CurrVdomRoot, strService, listCmd_1);
            if (tnode_1.nNodeType == LORNELIOConstants.Neither)
            {
                return;
            }
            // set access-banner to set pre-login-banner
            // replaced by "set pre-login-banner enable"
            List<string> listCmd_2 = new[] { "set", "access-banner" }.ToList();
            // Only the field name changes; the value stays.
            this.OutputLORNELIO.FindAndRenameField(tnode_1.ChildBranch, strCmdSet, listCmd_2, "pre-login-banner");

            // The detection-summary removal is applied further down, after the lockout move.
            List<string> listCmd_3 = new[] { "set", "detection-summary" }.ToList();

            // Check config system global and config user setting
            // If command "set auth-lockout-duration x" is included, create config user setting and
            // move set auth-lockout-duration/threshold to config user setting.
            List<string> listCmd_4 = new[] { "set", "auth-lockout-duration" }.ToList();
            List<string> listCmd_5 = new[] { "set", "auth-lockout-threshold" }.ToList();
            // check auth-lockout-duration
            List<FGTNODE> listAccLock = new List<FGTNODE>();
            // Each lockout command is collected only when present, so listAccLock holds zero, one
            // or two nodes.
            FGTNODE tnode_2 = this.OutputLORNELIO.LooseFindTreeNode(tnode_1.ChildBranch, strCmdSet, listCmd_4);
            if (tnode_2.nNodeType > LORNELIOConstants.Neither)
            {
                listAccLock.Add(tnode_2);
            }
            FGTNODE tnode_3 = this.OutputLORNELIO.LooseFindTreeNode(tnode_1.ChildBranch, strCmdSet, listCmd_5);
            if (tnode_3.nNodeType > LORNELIOConstants.Neither)
            {
                listAccLock.Add(tnode_3);
            }
            // The user setting section is touched only when at least one lockout command exists.
            if (listAccLock.Count > 0)
            {
                // insert it to "config user setting"
                // find/create config user setting
                List<string> listCmd_6 = new[] { "config", "user", "setting" }.ToList();
                FGTOBJECT lc_obj = tnode_1.ParentBranch;
                // Found or created in global's parent at global's LocationIndex + 1, that is,
                // directly after the global section.
                FGTNODE tnode_4 = this.OutputLORNELIO.FindOrCreateConfigNode(lc_obj, strService, listCmd_6, tnode_1.LocationIndex + 1);
                if (tnode_4.nNodeType == LORNELIOConstants.Root)
                {
                    foreach (FGTNODE vnode in listAccLock)
                    { 
                        // Each node is appended at the target's LastLeafIndex, keeping duration
                        // before threshold.
                        this.OutputLORNELIO.MoveTreeNode(tnode_4, vnode, tnode_4.LastLeafIndex);
                    }
                }
            }

            // remove set detection-summary X
            // "set detection-summary enable" is the default in v5.0.8
            this.OutputLORNELIO.LooseFindAndRemoveNode(tnode_1.ChildBranch, strCmdSet, listCmd_3);

            // remove set gui-implicit-id-based-policy
            List<string> listCmd_7 = new[] { "set", "gui-implicit-id-based-policy" }.ToList();
            // remove set gui-implicit-policy
            List<string> listCmd_8 = new[] { "set", "gui-implicit-policy" }.ToList();
            // The id-based command decides whether gui-implicit-policy must be enabled; it is
            // removed in every case once found.
            tnode_2 = this.OutputLORNELIO.LooseFindTreeNode(tnode_1.ChildBranch, strCmdSet, listCmd_7);
            if (tnode_2.nNodeType > LORNELIOConstants.Neither)
            {
                // Only the value enable triggers the change; any other value just leads to
                // removal.
                bool bl = tnode_2.listValue.Last() == "enable";
                if (bl)
                {
                    tnode_3 = this.OutputLORNELIO.LooseFindTreeNode(tnode_1.ChildBranch, strCmdSet, listCmd_8);
                    if (tnode_3.nNodeType > LORNELIOConstants.Neither)
                    {
                        // An existing gui-implicit-policy line is passed to RenameOption with
                        // "enable".
                        this.OutputLORNELIO.RenameOption(tnode_3, "enable");
                    }
                    else
                    {
                        // listCmd_8 gains a third word to become set gui-implicit-policy enable.
                        listCmd_8.Add("enable");
                        // The new line is created at the id-based command's LocationIndex, in its
                        // place, before that command is removed below.
                        this.OutputLORNELIO.CreateLeafNode(tnode_1, strCmdSet, listCmd_8, tnode_2.LocationIndex);
                    }
                }
                // Removed after the optional insert, so its LocationIndex was still valid when
                // read above.
                this.OutputLORNELIO.RemoveTreeNode(tnode_2);
            }

            // remove set gui-policy-interface-pairs-view
            List<string> listCmd_9 = new[] { "set", "gui-policy-interface-pairs-view" }.ToList();
            // Both GUI view and USB commands are removed whatever their values.
            this.OutputLORNELIO.LooseFindAndRemoveNode(tnode_1.ChildBranch, strCmdSet, listCmd_9);

            // remove set usb-lte
            List<string> listCmd_10 = new[] { "set", "usb-lte" }.ToList();
            this.OutputLORNELIO.LooseFindAndRemoveNode(tnode_1.ChildBranch, strCmdSet, listCmd_10);

            // remove set max-sql-log-size X
            List<string> listCmd_11 = new[] { "set", "max-sql-log-size" }.ToList();
            this.OutputLORNELIO.LooseFindAndRemoveNode(tnode_1.ChildBranch, strCmdSet, listCmd_11);

            // config system global set wireless-mode ==> remove its wtp option
            List<string> listCmd_12 = new[] { "set", "wireless-mode" }.ToList();
            List<string> listCmd_13 = new[] { "wtp" }.ToList();
            // Only the wtp word is named for removal from the wireless-mode value list.
            this.OutputLORNELIO.FindAndRemoveOptions(tnode_1.ChildBranch, strCmdSet, listCmd_12, listCmd_13);

            // move fwpolicy-implicit-log, fwpolicy6-implicit-log, log-user-in-upper to log setting
            // and remove loglocaldeny
            List<string> listCmd_14 = new[] { "set", "fwpolicy-implicit-log" }.ToList();
            List<string> listCmd_15 = new[] { "set", "fwpolicy6-implicit-log" }.ToList();
            List<string> listCmd_16 = new[] { "set", "log-user-in-upper" }.ToList();
            List<string> listCmd_17 = new[] { "set", "loglocaldeny" }.ToList();
            List<string> listCmd_18 = new[] { "config", "log", "setting" }.ToList();
            // The log setting section is found or created in CurrVdomRoot at global's
            // LocationIndex + 1; the call is made whether or not any of the three log commands
            // exists.
            FGTNODE tnode_5 = this.OutputLORNELIO.FindOrCreateConfigNode(this.CurrVdomRoot, strService, listCmd_18, tnode_1.LocationIndex + 1);
            if (tnode_5.nNodeType == LORNELIOConstants.Root)
            {
                // Each of the three commands is moved independently and appended at LastLeafIndex,
                // in the order fwpolicy, fwpolicy6, log-user-in-upper.
                FGTNODE tnode_6 = this.OutputLORNELIO.LooseFindTreeNode(tnode_1.ChildBranch, strCmdSet, listCmd_14);
                if (tnode_6.nNodeType > LORNELIOConstants.Neither)
                {
                    this.OutputLORNELIO.MoveTreeNode(tnode_5, tnode_6, tnode_5.LastLeafIndex);
                }
                FGTNODE tnode_7 = this.OutputLORNELIO.LooseFindTreeNode(tnode_1.ChildBranch, strCmdSet, listCmd_15);
                if (tnode_7.nNodeType > LORNELIOConstants.Neither)
                {
                    this.OutputLORNELIO.MoveTreeNode(tnode_5, tnode_7, tnode_5.LastLeafIndex);
                }
                FGTNODE tnode_8 = this.OutputLORNELIO.LooseFindTreeNode(tnode_1.ChildBranch, strCmdSet, listCmd_16);
                if (tnode_8.nNodeType > LORNELIOConstants.Neither)
                {
                    this.OutputLORNELIO.MoveTreeNode(tnode_5, tnode_8, tnode_5.LastLeafIndex);
                }
            }
            // remove loglocaldeny
            FGTNODE tnode_9 = this.OutputLORNELIO.LooseFindTreeNode(tnode_1.ChildBranch, strCmdSet, listCmd_17);
            // loglocaldeny is removed and logged as unsupported only when present.
            if (tnode_9.nNodeType > LORNELIOConstants.Neither)
            {
                this.OutputLORNELIO.RemoveTreeNode(tnode_9);
                ConversionLog cl_1 = new ConversionLog(4, DateTime.Now.ToShortTimeString(), "Unsupported", "Conversion of \"set loglocaldeny\" in \"config system global\" is not supported.", "");
                ConverterManager.Instance.ConversionLogs.AddLog(ConverterManager.Instance.GetCurrentDomain(), "Warning", cl_1);
            }

            // set policy-auth-concurrent value changed
            // disable ==> 0
            // enable ==> 1
            List<string> listCmd_19 = new[] { "set", "policy-auth-concurrent" }.ToList();
            // The value is mapped from words to numbers: enable gives 1 and disable gives 0; any
            // other value is left unchanged.
            FGTNODE tnode_chk = this.OutputLORNELIO.LooseFindTreeNode(tnode_1.ChildBranch, strCmdSet, listCmd_19);
            if (tnode_chk.nNodeType > LORNELIOConstants.Neither)
            {
                string strValue = tnode_chk.listValue.Last();
                if (strValue == "enable")
                {
                    // The return only skips the disable branch; this is the last edit in the
                    // method.
                    this.OutputLORNELIO.RenameOption(tnode_chk, "1");
                    return;
                }
                if (strValue == "disable")
                {
                    this.OutputLORNELIO.RenameOption(tnode_chk, "0");
                }
            }

        }
        // config system ha
        // set uninterruptable-upgrade change to uninterruptible-upgrade
        public void ConvertConfig_System_Ha()
        {
            // Renames the field uninterruptable-upgrade to uninterruptible-upgrade in config
            // system ha; the value is kept.
            string strService = "config";
            List<string> listCmd_1 = new[] { "config", "system", "ha" }.ToList();
            FGTNODE tnode_1 = this.OutputLORNELIO.FindTreeNode(this.CurrVdomRoot, strService, listCmd_1);
            if (tnode_1.nNodeType == LORNELIOConstants.Neither)
            {
                return;
            }
            strService = "set";
            List<string> listCmd_2 = new[] { "set", "uninterruptable-upgrade" }.ToList();
            this.OutputLORNELIO.FindAndRenameField(tnode_1.ChildBranch, strService, listCmd_2, "uninterruptible-upgrade");
            
        }

        // config system interface
        // remove "dynamin-profile-radius-server"
        // add "radius-acct"
        public void ConvertConfig_System_Interface50()
        {
            // For every interface entry, replaces the allowaccess word
            // dynamin-profile-radius-server with radius-acct and removes set log. Example: set
            // allowaccess ping dynamin-profile-radius-server https becomes set allowaccess ping
            // https radius-acct.
            string strService = "config";
            List<string> listCmd_1 = new[] { "config", "system", "interface" }.ToList();
            FGTNODE tnode_1 = this.OutputLORNELIO.FindTreeNode(this.CurrVdomRoot, strService, listCmd_1);
            if (tnode_1.nNodeType == LORNELIOConstants.Neither)
            {
                return;
            }
            strService = "set";
            List<string> listCmd_2 = new[] { "set", "allowaccess" }.ToList();
            List<string> listCmd_3 = new[] { "set", "log" }.ToList();
            FGTNODE tnode_chk;
            string strRadiusDyn, strRadiusAcct;
            foreach (FGTNODE vnode in tnode_1.ChildBranch.listChild)
            {
                if (vnode.nNodeType != LORNELIOConstants.Root)
                {
                    continue;
                }
                // The allowaccess command is found with any value list; the words are edited
                // directly in listValue.
                tnode_chk = this.OutputLORNELIO.LooseFindTreeNode(vnode.ChildBranch, strService, listCmd_2);
                if (tnode_chk.nNodeType > LORNELIOConstants.Neither)
                {
                    // remove "dynamin-profile-radius-server"
                    // add "radius-acct"
                    strRadiusDyn = "dynamin-profile-radius-server";
                    strRadiusAcct = "radius-acct";
                    // Nothing changes when the word is absent.
                    if (tnode_chk.listValue.Contains(strRadiusDyn))
                    { 
                        tnode_chk.listValue.Remove(strRadiusDyn);
                        // The replacement is appended at the end, so the word's position changes
                        // as in the example above.
                        tnode_chk.listValue.Add(strRadiusAcct);
                    }
                }

                // remove "set log xxx"
                this.OutputLORNELIO.LooseFindAndRemoveNode(vnode.ChildBranch, strService, listCmd_3);
            }
        }

        // config system npu
        // remove "set elbc-mode"
        public void ConvertConfig_System_Npu()
        {
            // Removes set elbc-mode from config system npu, whatever its value.
            string strService = "config";
            List<string> listCmd_1 = new[] { "config", "system", "npu" }.ToList();
            FGTNODE tnode_1 = this.OutputLORNELIO.FindTreeNode(this.CurrVdomRoot, strService, listCmd_1);
            if (tnode_1.nNodeType == LORNELIOConstants.Neither)
            {
                return;
            }
            // remove "set elbc-mode"
            strService = "set";
            List<string> listCmd_2 = new[] { "set", "elbc-mode" }.ToList();
            this.OutputLORNELIO.LooseFindAndRemoveNode(tnode_1.ChildBranch, strService, listCmd_2);
        }
        // config system replacemsg 
        // set ftp-dl-dlp ==> utm dlp-text
        // set ftp-dl-infected ==> utm virus-text
        // set http-clientvirus ==> utm virus-text
        // set http-dlp ==> utm dlp-html
        // set http-virus ==> utm virus-html
        // set http-client-virus ==> utm virus-html
        // set email-dlp-ban-sender ==> utm dlp-text
        // set email-dlp ==> utm dlp-text
        // set email-virus ==> utm virus-text
        // set smtp-virus ==> utm virus-text
        // set nntp-dl-infected ==> utm virus-text
        // set nntp-dlp ==> nntp-dl-blocked
        // set admin-disclaimer-text ==> pre_admin-disclaimer-text
        // then, remove the other items in group ec
        public void ConvertConfig_System_Replacemsg50()
        {
            // Renames a fixed set of replacement-message sections by replacing each found node's
            // whole listValue with the new five-word path; contents stay. Several old names map to
            // the same new one: ftp-dl-infected, http-clientvirus, email-virus, smtp-virus and
            // nntp-dl-infected all become utm "virus-text". Afterwards ec group sections are
            // removed except endpt-download-portal.
            string strService = "config";
            List<string> listCmd_1 = new[] { "config", "system", "replacemsg", "ftp", "\"ftp-dl-dlp\"" }.ToList();
            // Each lookup uses the five-word path including the quoted message name.
            FGTNODE tnode_1 = this.OutputLORNELIO.FindTreeNode(this.CurrVdomRoot, strService, listCmd_1);
            List<string> listCmd_2 = new[] { "config", "system", "replacemsg", "utm", "\"dlp-text\"" }.ToList();
            if (tnode_1.nNodeType > LORNELIOConstants.Neither)
            {
                // listValue is replaced outright, which changes both the group word and the
                // message name.
                tnode_1.listValue = listCmd_2;
            }
            listCmd_1 = new[] { "config", "system", "replacemsg", "ftp", "\"ftp-dl-infected\"" }.ToList();
            tnode_1 = this.OutputLORNELIO.FindTreeNode(this.CurrVdomRoot, strService, listCmd_1);
            // The new path list is rebuilt for each mapping, so every renamed node gets its own
            // list.
            listCmd_2 = new[] { "config", "system", "replacemsg", "utm", "\"virus-text\"" }.ToList();
            if (tnode_1.nNodeType > LORNELIOConstants.Neither)
            {
                tnode_1.listValue = listCmd_2;
            }
            listCmd_1 = new[] { "config", "system", "replacemsg", "http", "http-clientvirus" }.ToList();
            tnode_1 = this.OutputLORNELIO.FindTreeNode(this.CurrVdomRoot, strService, listCmd_1);
            listCmd_2 = new[] { "config", "system", "replacemsg", "utm", "\"virus-text\"" }.ToList();
            if (tnode_1.nNodeType > LORNELIOConstants.Neither)
            {
                tnode_1.listValue = listCmd_2;
            }
            // Both http-dlp and the email DLP messages move to the utm group, under dlp-html and
            // dlp-text respectively.
            listCmd_1 = new[] { "config", "system", "replacemsg", "http", "\"http-dlp\"" }.ToList();
            tnode_1 = this.OutputLORNELIO.FindTreeNode(this.CurrVdomRoot, strService, listCmd_1);
            listCmd_2 = new[] { "config", "system", "replacemsg", "utm", "\"dlp-html\"" }.ToList();
            if (tnode_1.nNodeType > LORNELIOConstants.Neither)
            {
                tnode_1.listValue = listCmd_2;
            }
            listCmd_1 = new[] { "config", "system", "replacemsg", "http", "\"http-virus\"" }.ToList();
            tnode_1 = this.OutputLORNELIO.FindTreeNode(this.CurrVdomRoot, strService, listCmd_1);
            listCmd_2 = new[] { "config", "system", "replacemsg", "utm", "\"virus-html\"" }.ToList();
            if (tnode_1.nNodeType > LORNELIOConstants.Neither)
            {
                tnode_1.listValue = listCmd_2;
            }
            listCmd_1 = new[] { "config", "system", "replacemsg", "http", "\"http-client-virus\"" }.ToList();
            tnode_1 = this.OutputLORNELIO.FindTreeNode(this.CurrVdomRoot, strService, listCmd_1);
            listCmd_2 = new[] { "config", "system", "replacemsg", "utm", "\"virus-html\"" }.ToList();
            if (tnode_1.nNodeType > LORNELIOConstants.Neither)
            {
                tnode_1.listValue = listCmd_2;
            }
            // email-dlp-ban-sender and email-dlp both become utm "dlp-text".
            listCmd_1 = new[] { "config", "system", "replacemsg", "mail", "\"email-dlp-ban-sender\"" }.ToList();
            tnode_1 = this.OutputLORNELIO.FindTreeNode(this.CurrVdomRoot, strService, listCmd_1);
            listCmd_2 = new[] { "config", "system", "replacemsg", "utm", "\"dlp-text\"" }.ToList();
            if (tnode_1.nNodeType > LORNELIOConstants.Neither)
            {
                tnode_1.listValue = listCmd_2;
            }
            listCmd_1 = new[] { "config", "system", "replacemsg", "mail", "\"email-dlp\"" }.ToList();
            tnode_1 = this.OutputLORNELIO.FindTreeNode(this.CurrVdomRoot, strService, listCmd_1);
            listCmd_2 = new[] { "config", "system", "replacemsg", "utm", "\"dlp-text\"" }.ToList();
            if (tnode_1.nNodeType > LORNELIOConstants.Neither)
            {
                tnode_1.listValue = listCmd_2;
            }
            listCmd_1 = new[] { "config", "system", "replacemsg", "mail", "\"email-virus\"" }.ToList();
            tnode_1 = this.OutputLORNELIO.FindTreeNode(this.CurrVdomRoot, strService, listCmd_1);
            listCmd_2 = new[] { "config", "system", "replacemsg", "utm", "\"virus-text\"" }.ToList();
            if (tnode_1.nNodeType > LORNELIOConstants.Neither)
            {
                tnode_1.listValue = listCmd_2;
            }
            listCmd_1 = new[] { "config", "system", "replacemsg", "mail", "\"smtp-virus\"" }.ToList();
            tnode_1 = this.OutputLORNELIO.FindTreeNode(this.CurrVdomRoot, strService, listCmd_1);
            listCmd_2 = new[] { "config", "system", "replacemsg", "utm", "\"virus-text\"" }.ToList();
            if (tnode_1.nNodeType > LORNELIOConstants.Neither)
            {
                tnode_1.listValue = listCmd_2;
            }
            listCmd_1 = new[] { "config", "system", "replacemsg", "nntp", "\"nntp-dl-infected\"" }.ToList();
            tnode_1 = this.OutputLORNELIO.FindTreeNode(this.CurrVdomRoot, strService, listCmd_1);
            listCmd_2 = new[] { "config", "system", "replacemsg", "utm", "\"virus-text\"" }.ToList();
            if (tnode_1.nNodeType > LORNELIOConstants.Neither)
            {
                tnode_1.listValue = listCmd_2;
            }
            // nntp-dlp stays in the nntp group and is renamed to nntp-dl-blocked.
            listCmd_1 = new[] { "config", "system", "replacemsg", "nntp", "\"nntp-dlp\"" }.ToList();
            tnode_1 = this.OutputLORNELIO.FindTreeNode(this.CurrVdomRoot, strService, listCmd_1);
            listCmd_2 = new[] { "config", "system", "replacemsg", "nntp", "\"nntp-dl-blocked\"" }.ToList();
            if (tnode_1.nNodeType > LORNELIOConstants.Neither)
            {
                tnode_1.listValue = listCmd_2;
            }
            // The admin disclaimer keeps its group and gets the pre_ prefix in its name.
            listCmd_1 = new[] { "config", "system", "replacemsg", "admin", "\"admin-disclaimer-text\"" }.ToList();
            tnode_1 = this.OutputLORNELIO.FindTreeNode(this.CurrVdomRoot, strService, listCmd_1);
            listCmd_2 = new[] { "config", "system", "replacemsg", "admin", "\"pre_admin-disclaimer-text\"" }.ToList();
            if (tnode_1.nNodeType > LORNELIOConstants.Neither)
            {
                tnode_1.listValue = listCmd_2;
            }
            // remove the other items in group ec
            listCmd_1 = new[] { "config", "system", "replacemsg", "ec" }.ToList();
            // LooseMatchTreeNode collects replacemsg sections in the ec group.
            List<FGTNODE> listVal = this.OutputLORNELIO.LooseMatchTreeNode(this.CurrVdomRoot, strService, listCmd_1);
            if (tnode_1.nNodeType > LORNELIOConstants.Neither)
            {
                string strVal;
                foreach (FGTNODE vnode in listVal)
                {
                    if (vnode.nNodeType != LORNELIOConstants.Root)
                    {
                        continue;
                    }
                    strVal = vnode.listValue.Last();
                    // Every collected Root section whose last word is not the quoted
                    // "endpt-download-portal" is removed.
                    if (strVal != "\"endpt-download-portal\"")
                    {
                        this.OutputLORNELIO.RemoveTreeNode(vnode);
                    }
                }
            }
        }
        // config system session-helper
        // remove it
        public void ConvertConfig_System_SessionHelper()
        {
            // Deletes the whole config system session-helper section when present.
            string strService = "config";
            List<string> listCmd_1 = new[] { "config", "system", "session-helper" }.ToList();
            FGTNODE tnode_1 = this.OutputLORNELIO.FindTreeNode(this.CurrVdomRoot, strService, listCmd_1);
            if (tnode_1.nNodeType == LORNELIOConstants.Neither)
            {
                return;
            }
            // remove
            this.OutputLORNELIO.RemoveTreeNode(tnode_1);
        }
        // config system session-sync
        // replace "set service" in its config filter by a config custom-service
        // built from the port range of the service in config firewall service custom
        public void ConvertConfig_System_SessionSync()
        {
            // For each session-sync entry with a config filter: removes the filter's set service,
            // looks that service name up as an edit in the custom service section, reads its
            // tcp-portrange, and adds a config custom-service subsection whose edit carries
            // dst-port-range and, if present, src-port-range.
            string strService = "config";
            string strCmdSet = "set";
            List<string> listCmd_1 = new[] { "config", "system", "session-sync" }.ToList();
            FGTNODE tnode_1 = this.OutputLORNELIO.FindTreeNode(this.CurrVdomRoot, strService, listCmd_1);
            if (tnode_1.nNodeType == LORNELIOConstants.Neither)
            {
                return;
            }
            List<string> listCmd_2 = new[] { "config", "firewall", "service", "custom" }.ToList();
            // The custom service section is looked up once, in the session-sync section's parent,
            // before the loop.
            FGTNODE tnode_chk_3 = this.OutputLORNELIO.FindTreeNode(tnode_1.ParentBranch, strService, listCmd_2);

            // these two commands to dig the port number
            List<string> listCmd_3 = new[] { "config", "filter" }.ToList();
            List<string> listCmd_4 = new[] { "set", "service" }.ToList();
            List<string> listCmd_5 = new[] { "set", "tcp-portrange" }.ToList();
            List<string> listCmd_6 = new[] { "config", "custom-service" }.ToList();
            foreach (FGTNODE vnode in tnode_1.ChildBranch.listChild)
            {
                if (vnode.nNodeType != LORNELIOConstants.Root)
                {
                    continue;
                }
                // config filter section
                FGTNODE tnode_2 = this.OutputLORNELIO.FindTreeNode(vnode.ChildBranch, strService, listCmd_3);
                // Entries without a filter subsection of type Root are skipped.
                if (tnode_2.nNodeType != LORNELIOConstants.Root)
                {
                    continue;
                }
                // set service service-uid, remove it but record it.
                // set service service-name, replace tcp port uid below
                FGTNODE tnode_3 = this.OutputLORNELIO.LooseFindTreeNode(tnode_2.ChildBranch, strCmdSet, listCmd_4);
                // Filters without set service are left unchanged.
                if (tnode_3.nNodeType == LORNELIOConstants.Neither)
                {
                    continue;
                }
                // remove set service
                this.OutputLORNELIO.RemoveTreeNode(tnode_3);
                // set tcp-portrange x, port number
                if (tnode_chk_3.nNodeType == LORNELIOConstants.Neither)
                { // this check must be here
                    // This test follows the removal, so set service is dropped even when no custom
                    // service section exists to supply ports.
                    continue;
                }
                // The service name is the last word of the removed command, with its quotes as
                // stored.
                string strService_Txt = tnode_3.listValue.Last();
                // FindBranchNodeEdit looks for an edit with that exact name among the custom
                // services.
                FGTNODE tnode_4 = this.OutputLORNELIO.FindBranchNodeEdit(tnode_chk_3.ChildBranch, strService_Txt);
                if (tnode_4.nNodeType == LORNELIOConstants.Neither)
                {
                    continue;
                }
                FGTNODE tnode_5 = this.OutputLORNELIO.LooseFindTreeNode(tnode_4.ChildBranch, strCmdSet, listCmd_5);
                if (tnode_5.nNodeType == LORNELIOConstants.Neither)
                {
                    continue;
                }
                // Only the last word of tcp-portrange is used, so set tcp-portrange 80 443 yields
                // 443 alone.
                string strPortDig = tnode_5.listValue.Last();
                // 把strPortDig拆分: dst:src
                string strPortVal = null;    // 固定取左邊
                string strPortSrc = null;    // 若有右邊將其賦值
                // Example: 8000:1024-2000 gives dst 8000 and src 1024-2000; 443 gives dst 443 and
                // no src. Only the first two parts of the split are read.
                if (strPortDig.Contains(':'))
                {
                    // get left
                    string[] tmp1 = strPortDig.Split(':');
                    strPortVal = tmp1[0];
                    // get right
                    strPortSrc = tmp1[1];
                }
                else
                { // no :, use whole value
                    // Without a colon the whole value is the destination range.
                    strPortVal = strPortDig;
                }
                // A new config custom-service subsection is created at the filter's LastLeafIndex
                // for each filter.
                FGTNODE tnode = this.OutputLORNELIO.CreateBlankConfigNode(tnode_2.ChildBranch, listCmd_6, tnode_2.LastLeafIndex);
                // Its single edit is named after the service.
                FGTNODE tnode_chk_1 = this.OutputLORNELIO.CreateBlankEditNode(tnode, strService_Txt, 0);
                listCmd_1 = new[] { "set", "dst-port-range", strPortVal }.ToList();
                // dst-port-range goes to position 0.
                this.OutputLORNELIO.CreateLeafNode(tnode_chk_1, strCmdSet, listCmd_1, 0);
                if (strPortSrc != null)
                {
                    List<string> listCmd_1_1 = new[] { "set", "src-port-range", strPortSrc }.ToList();
                    // src-port-range is also inserted at 0, so it ends above dst-port-range.
                    this.OutputLORNELIO.CreateLeafNode(tnode_chk_1, strCmdSet, listCmd_1_1, 0);
                }

            }// vnode

        }
        // config system storage
        // remove it completely
        public void ConvertConfig_System_Storage()
        {
            // Deletes the whole config system storage section when present.
            string strService = "config";
            List<string> listCmd_1 = new[] { "config", "system", "storage" }.ToList();
            FGTNODE tnode_1 = this.OutputLORNELIO.FindTreeNode(this.CurrVdomRoot, strService, listCmd_1);
            if (tnode_1.nNodeType == LORNELIOConstants.Neither)
            {
                return;
            }
            // remove
            this.OutputLORNELIO.RemoveTreeNode(tnode_1);
        }
        // config user group
        // set group-type to fsso-service
        // remove sslvpn-portal
        public void ConvertConfig_User_Group()
        {
            // For every user group: passes "set group-type directory-service" to RenameOption with
            // fsso-service, and removes set sslvpn-portal whatever its value.
            string strService = "config";
            List<string> listCmd_1 = new[] { "config", "user", "group" }.ToList();
            FGTNODE tnode_1 = this.OutputLORNELIO.FindTreeNode(this.CurrVdomRoot, strService, listCmd_1);
            if (tnode_1.nNodeType == LORNELIOConstants.Neither)
            {
                return;
            }
            strService = "set";
            // The group-type key includes the value, so groups of other types keep theirs.
            List<string> listCmd_2 = new[] { "set", "group-type", "directory-service" }.ToList();
            List<string> listCmd_3 = new[] { "set", "sslvpn-portal" }.ToList();
            FGTNODE tnode_chk;
            foreach (FGTNODE vnode in tnode_1.ChildBranch.listChild)
            {
                if (vnode.nNodeType != LORNELIOConstants.Root)
                {
                    continue;
                }
                // Only nodes found for the three-word key are renamed.
                tnode_chk = this.OutputLORNELIO.FindTreeNode(vnode.ChildBranch, strService, listCmd_2);
                if (tnode_chk.nNodeType > LORNELIOConstants.Neither)
                { 
                    this.OutputLORNELIO.RenameOption(tnode_chk, "fsso-service");
                }
                // remove "set sslvpn-portal"
                this.OutputLORNELIO.LooseFindAndRemoveNode(vnode.ChildBranch, strService, listCmd_3);
            }
        }

        // config user radius
        // rename "set dp-*" commands
        // rename "dynamic-profile"
        public void ConvertConfig_User_Radius()
        {
            // For every RADIUS entry, removes dp-mem-percent and dp-hold-time, then renames twelve
            // dp-* fields and set dynamic-profile to their rsso or sso names; values are kept.
            string strService = "config";
            List<string> listCmd_1 = new[] { "config", "user", "radius" }.ToList();
            FGTNODE tnode_1 = this.OutputLORNELIO.FindTreeNode(this.CurrVdomRoot, strService, listCmd_1);
            if (tnode_1.nNodeType == LORNELIOConstants.Neither)
            {
                return;
            }
            strService = "set";
            List<string> listCmd_2 = new[] { "set", "dynamic-profile" }.ToList();
            List<string> listCmd_3 = new[] { "set", "dp-context-timeout" }.ToList();
            List<string> listCmd_4 = new[] { "set", "dp-carrier-endpoint-attribute" }.ToList();
            List<string> listCmd_5 = new[] { "set", "dp-flush-ip-session" }.ToList();
            List<string> listCmd_6 = new[] { "set", "dp-log-dyn-flags" }.ToList();
            List<string> listCmd_7 = new[] { "set", "dp-log-period" }.ToList();
            List<string> listCmd_8 = new[] { "set", "dp-profile-attribute" }.ToList();
            List<string> listCmd_9 = new[] { "set", "dp-profile-attribute-key" }.ToList();
            List<string> listCmd_10 = new[] { "set", "dp-radius-response" }.ToList();
            List<string> listCmd_11 = new[] { "set", "dp-radius-server-port" }.ToList();
            List<string> listCmd_12 = new[] { "set", "dp-secret" }.ToList();
            List<string> listCmd_13 = new[] { "set", "dp-validate-request-secret" }.ToList();
            List<string> listCmd_14 = new[] { "set", "dp-mem-percent" }.ToList();
            List<string> listCmd_15 = new[] { "set", "dp-hold-time" }.ToList();
            foreach (FGTNODE vnode in tnode_1.ChildBranch.listChild)
            {
                if (vnode.nNodeType != LORNELIOConstants.Root)
                {
                    continue;
                }
                // remove dp-mem-percent X and dp-hold-time X
                this.OutputLORNELIO.LooseFindAndRemoveNode(vnode.ChildBranch, strService, listCmd_14);
                // Both removals run before the renames.
                this.OutputLORNELIO.LooseFindAndRemoveNode(vnode.ChildBranch, strService, listCmd_15);

                // Each rename is independent; an entry lacking a field is simply not changed for
                // it.
                this.OutputLORNELIO.FindAndRenameField   (vnode.ChildBranch, strService, listCmd_2,  "rsso");
                this.OutputLORNELIO.FindAndRenameField   (vnode.ChildBranch, strService, listCmd_3,  "rsso-context-timeout");
                this.OutputLORNELIO.FindAndRenameField   (vnode.ChildBranch, strService, listCmd_4,  "rsso-carrier-endpoint-attribute");
                this.OutputLORNELIO.FindAndRenameField   (vnode.ChildBranch, strService, listCmd_5,  "rsso-flush-ip-session");
                this.OutputLORNELIO.FindAndRenameField   (vnode.ChildBranch, strService, listCmd_6,  "rsso-log-flags");
                this.OutputLORNELIO.FindAndRenameField   (vnode.ChildBranch, strService, listCmd_7,  "rsso-log-period");
                this.OutputLORNELIO.FindAndRenameField   (vnode.ChildBranch, strService, listCmd_8,  "sso-attribute");
                this.OutputLORNELIO.FindAndRenameField   (vnode.ChildBranch, strService, listCmd_9,  "sso-attribute-key");
                this.OutputLORNELIO.FindAndRenameField   (vnode.ChildBranch, strService, listCmd_10, "rsso-radius-response");
                this.OutputLORNELIO.FindAndRenameField   (vnode.ChildBranch, strService, listCmd_11, "rsso-radius-server-port");
                this.OutputLORNELIO.FindAndRenameField   (vnode.ChildBranch, strService, listCmd_12, "rsso-secret");
                this.OutputLORNELIO.FindAndRenameField   (vnode.ChildBranch, strService, listCmd_13, "rsso-validate-request-secret");
            }
        }

        // config user sms-provider
        // move user sms-provider to system sms-server
        public void ConvertConfig_User_SmsProvider()
        {
            // Turns config user sms-provider into config system sms-server with RenameCommand; the
            // contents are not touched.
            string strService = "config";
            List<string> listCmd_1 = new[] { "config", "user", "sms-provider" }.ToList();
            FGTNODE tnode_1 = this.OutputLORNELIO.FindTreeNode(this.CurrVdomRoot, strService, listCmd_1);
            if (tnode_1.nNodeType == LORNELIOConstants.Neither)
            {
                return;
            }
            List<string> listCmd_2 = new[] { "config", "system", "sms-server" }.ToList();

            // RenameCommand is given the full new path.
            this.OutputLORNELIO.RenameCommand(tnode_1, listCmd_2);
        }
        // config vpn certificate ocsp
        // move config vpn certificate ocsp to config vpn certificate ocsp-server
        // add set cert
        public void ConvertConfig_Vpn_Certificate_Ocsp()
        {
            // Renames the section to ocsp-server and, in every entry, prefixes the edit name with
            // ocsp_ and adds set cert with the old name. Example: edit srv1 becomes edit ocsp_srv1
            // with set cert srv1 at the top.
            string strService = "config";
            List<string> listCmd_1 = new[] { "config", "vpn", "certificate", "ocsp" }.ToList();
            FGTNODE tnode_1 = this.OutputLORNELIO.FindTreeNode(this.CurrVdomRoot, strService, listCmd_1);
            if (tnode_1.nNodeType == LORNELIOConstants.Neither)
            {
                return;
            }
            listCmd_1 = new[] { "config", "vpn", "certificate", "ocsp-server" }.ToList();
            // The rename happens first; the entries are then walked under the renamed section.
            this.OutputLORNELIO.RenameCommand(tnode_1, listCmd_1);
            strService = "set";
            string strOcspVal;
            List<string> listCmd_2;
            foreach (FGTNODE vnode in tnode_1.ChildBranch.listChild)
            {
                if (vnode.nNodeType != LORNELIOConstants.Root)
                {
                    continue;
                }

                // The old name is read before listValue is replaced with the new two-word edit
                // line.
                strOcspVal = vnode.listValue.Last();
                // edit "XXX" to "ocsp_XXX"
                vnode.listValue = new[] { "edit", "ocsp_" + strOcspVal }.ToList();
                // set cert "XXX"
                listCmd_2 = new[] { "set", "cert", strOcspVal }.ToList();
                // Position 0 puts set cert first.
                this.OutputLORNELIO.CreateLeafNode(vnode, strService, listCmd_2, 0);
            }// vnode
        }
        // config vpn ipsec phase1-interface
        // set monitor-phase1 -> monitor
        public void ConvertConfig_Vpn_Ipsec_Phase1Interface()
        {
            // Renames monitor-phase1 to monitor in every phase1-interface entry; the value is
            // kept.
            string strService = "config";
            List<string> listCmd_1 = new[] { "config", "vpn", "ipsec", "phase1-interface" }.ToList();
            FGTNODE tnode_1 = this.OutputLORNELIO.FindTreeNode(this.CurrVdomRoot, strService, listCmd_1);
            if (tnode_1.nNodeType == LORNELIOConstants.Neither)
            {
                return;
            }
            strService = "set";
            List<string> listCmd_2 = new[] { "set", "monitor-phase1" }.ToList();
            foreach (FGTNODE vnode in tnode_1.ChildBranch.listChild)
            {
                if (vnode.nNodeType != LORNELIOConstants.Root)
                {
                    continue;
                }
                // The rename is scoped to the entry's own ChildBranch.
                this.OutputLORNELIO.FindAndRenameField(vnode.ChildBranch, strService, listCmd_2, "monitor");
            }// vnode
        }

        // config vpn ssl web portal
        // remove config widget
        public void ConvertConfig_Vpn_Ssl_Web_Portal()
        {
            // Removes config widget from every SSL web portal entry, logging one warning per
            // removed widget block.
            string strService = "config";
            List<string> listCmd_1 = new[] { "config", "vpn", "ssl", "web", "portal" }.ToList();
            FGTNODE tnode_1 = this.OutputLORNELIO.FindTreeNode(this.CurrVdomRoot, strService, listCmd_1);
            if (tnode_1.nNodeType == LORNELIOConstants.Neither)
            {
                return;
            }
            List<string> listCmd_2 = new []{ "config", "widget" }.ToList();
            List<string> listCmd_3 = new[] { "set", "tunnel-status" }.ToList();
            List<string> listCmd_4 = new[] { "config", "bookmarks" }.ToList();
            List<string> listCmd_5 = new[] { "set", "sso", "static" }.ToList();
            List<string> listCmd_6 = new[] { "set", "sso-credential", "alternative" }.ToList();
            FGTNODE tnode_chk;
            ConversionLog cl_1;
            foreach (FGTNODE vnode in tnode_1.ChildBranch.listChild)
            {
                if (vnode.nNodeType != LORNELIOConstants.Root)
                {
                    continue;
                }
                // Any result other than Neither counts as found here.
                tnode_chk = this.OutputLORNELIO.FindTreeNode(vnode.ChildBranch, strService, listCmd_2);
                if (tnode_chk.nNodeType != LORNELIOConstants.Neither)
                { 
                    this.OutputLORNELIO.RemoveTreeNode(tnode_chk);
                    cl_1 = new ConversionLog(4, DateTime.Now.ToShortTimeString(), "Unsupported", "Conversion of \"config widget\" in \"config vpn ssl web portal\" is not supported.", "");
                    ConverterManager.Instance.ConversionLogs.AddLog(ConverterManager.Instance.GetCurrentDomain(), "Warning", cl_1);
                }
            }// vnode

        }

        // config wanopt rule
        // change name to profile
        // group the protocol settings under "config <proto>"
        public void ConvertConfig_Wanopt_Rule()
        {
            // Renames the section to config wanopt profile and rebuilds each entry from a Clone.
            // auth-group and transparent are moved back at entry level; when set proto X exists, a
            // config X subsection is created and eight protocol commands are moved into it. Other
            // commands, proto included, are not moved back; without proto the eight are dropped
            // too.
            string strService = "config";
            string strCmdSet = "set";
            List<string> listCmd_1 = new[] { "config", "wanopt", "rule" }.ToList();
            FGTNODE tnode_1 = this.OutputLORNELIO.FindTreeNode(this.CurrVdomRoot, strService, listCmd_1);
            if (tnode_1.nNodeType == LORNELIOConstants.Neither)
            {
                return;
            }
            // change name "config wanopt profile"
            listCmd_1 = new[] { "config", "wanopt", "profile" }.ToList();
            // The rename comes first; every entry is then rebuilt under the renamed section.
            this.OutputLORNELIO.RenameCommand(tnode_1, listCmd_1);


            // listCmd_2 and listCmd_3 stay at entry level; listCmd_4 names the protocol; listCmd_5
            // to listCmd_12 go into the protocol subsection.
            List<string> listCmd_2 = new[] { "set", "auth-group" }.ToList();
            List<string> listCmd_3 = new[] { "set", "transparent" }.ToList();
            List<string> listCmd_4 = new[] { "set", "proto" }.ToList();
            List<string> listCmd_5 = new[] { "set", "byte-caching" }.ToList();
            List<string> listCmd_6 = new[] { "set", "port" }.ToList();
            List<string> listCmd_7 = new[] { "set", "secure-tunnel" }.ToList();
            List<string> listCmd_8 = new[] { "set", "ssl" }.ToList();
            List<string> listCmd_9 = new[] { "set", "status" }.ToList();
            List<string> listCmd_10 = new[] { "set", "tunnel-non-http" }.ToList();
            List<string> listCmd_11 = new[] { "set", "tunnel-sharing" }.ToList();
            List<string> listCmd_12 = new[] { "set", "unknown-http-version" }.ToList();

            FGTNODE tnode_chk;
            FGTNODE tnode_cp;
            FGTNODE tnode_2;
            // Each Root entry is cloned, its children before LastLeafIndex are removed, and the
            // lookups that follow read the clone tnode_cp.
            foreach (FGTNODE vnode in tnode_1.ChildBranch.listChild)
            {
                if (vnode.nNodeType != LORNELIOConstants.Root)
                {
                    continue;
                }
                // profile's name
                tnode_cp = vnode.Clone(null);
                // remove all previous contents, they are rebuilt from the copy
                vnode.ChildBranch.listChild.RemoveRange(0, vnode.LastLeafIndex);
                // which is an isolated option now
                tnode_chk = this.OutputLORNELIO.LooseFindTreeNode(tnode_cp.ChildBranch, strCmdSet, listCmd_2);
                // auth-group is moved to the entry's LastLeafIndex, so it comes first among the
                // rebuilt commands.
                if (tnode_chk.nNodeType > LORNELIOConstants.Neither)
                {
                    // move it to vnode
                    this.OutputLORNELIO.MoveTreeNode(vnode, tnode_chk, vnode.LastLeafIndex);
                }

                // which is an isolated option now
                tnode_chk = this.OutputLORNELIO.LooseFindTreeNode(tnode_cp.ChildBranch, strCmdSet, listCmd_3);
                // transparent follows auth-group.
                if (tnode_chk.nNodeType > LORNELIOConstants.Neither)
                {
                    // move it to vnode
                    this.OutputLORNELIO.MoveTreeNode(vnode, tnode_chk, vnode.LastLeafIndex);

                }

                // config http, ftp, tcp, cifs, mapi
                tnode_chk = this.OutputLORNELIO.LooseFindTreeNode(tnode_cp.ChildBranch, strCmdSet, listCmd_4);
                // Any result other than Neither counts as found; without proto, none of the eight
                // commands below are moved.
                if (tnode_chk.nNodeType != LORNELIOConstants.Neither)
                {
                    // The protocol word becomes the subsection name. Example: set proto http gives
                    // config http.
                    string strProto = tnode_chk.listValue.Last();
                    List<string> listCmd_13 = new[] { "config", strProto }.ToList();
                    // The subsection is created at the entry's LastLeafIndex, after auth-group and
                    // transparent.
                    tnode_2 = this.OutputLORNELIO.CreateBlankConfigNode(vnode.ChildBranch, listCmd_13, vnode.LastLeafIndex);

                    // byte-caching
                    tnode_chk = this.OutputLORNELIO.LooseFindTreeNode(tnode_cp.ChildBranch, strCmdSet, listCmd_5);
                    // Each of the eight commands is moved into the subsection at its
                    // LastLeafIndex, keeping this order: byte-caching, port, secure-tunnel, ssl,
                    // status, tunnel-non-http, tunnel-sharing, unknown-http-version.
                    if (tnode_chk.nNodeType > LORNELIOConstants.Neither)
                    {
                        this.OutputLORNELIO.MoveTreeNode(tnode_2, tnode_chk, tnode_2.LastLeafIndex);
                    }

                    // port
                    tnode_chk = this.OutputLORNELIO.LooseFindTreeNode(tnode_cp.ChildBranch, strCmdSet, listCmd_6);
                    if (tnode_chk.nNodeType > LORNELIOConstants.Neither)
                    {
                        this.OutputLORNELIO.MoveTreeNode(tnode_2, tnode_chk, tnode_2.LastLeafIndex);
                    }

                    // secure-tunnel
                    tnode_chk = this.OutputLORNELIO.LooseFindTreeNode(tnode_cp.ChildBranch, strCmdSet, listCmd_7);
                    if (tnode_chk.nNodeType > LORNELIOConstants.Neither)
                    {
                        this.OutputLORNELIO.MoveTreeNode(tnode_2, tnode_chk, tnode_2.LastLeafIndex);
                    }

                    // ssl
                    tnode_chk = this.OutputLORNELIO.LooseFindTreeNode(tnode_cp.ChildBranch, strCmdSet, listCmd_8);
                    if (tnode_chk.nNodeType > LORNELIOConstants.Neither)
                    {
                        this.OutputLORNELIO.MoveTreeNode(tnode_2, tnode_chk, tnode_2.LastLeafIndex);
                    }

                    // status
                    tnode_chk = this.OutputLORNELIO.LooseFindTreeNode(tnode_cp.ChildBranch, strCmdSet, listCmd_9);
                    if (tnode_chk.nNodeType > LORNELIOConstants.Neither)
                    {
                        this.OutputLORNELIO.MoveTreeNode(tnode_2, tnode_chk, tnode_2.LastLeafIndex);
                    }

                    // tunnel-non-http
                    tnode_chk = this.OutputLORNELIO.LooseFindTreeNode(tnode_cp.ChildBranch, strCmdSet, listCmd_10);
                    if (tnode_chk.nNodeType > LORNELIOConstants.Neither)
                    {
                        this.OutputLORNELIO.MoveTreeNode(tnode_2, tnode_chk, tnode_2.LastLeafIndex);
                    }

                    // tunnel-sharing
                    tnode_chk = this.OutputLORNELIO.LooseFindTreeNode(tnode_cp.ChildBranch, strCmdSet, listCmd_11);
                    if (tnode_chk.nNodeType > LORNELIOConstants.Neither)
                    {
                        this.OutputLORNELIO.MoveTreeNode(tnode_2, tnode_chk, tnode_2.LastLeafIndex);
                    }

                    // unknown-http-version
                    tnode_chk = this.OutputLORNELIO.LooseFindTreeNode(tnode_cp.ChildBranch, strCmdSet, listCmd_12);
                    if (tnode_chk.nNodeType > LORNELIOConstants.Neither)
                    {
                        // The last of the eight moves; any command not named in this method stays
                        // only in the clone.
                        this.OutputLORNELIO.MoveTreeNode(tnode_2, tnode_chk, tnode_2.LastLeafIndex);
                    }
                } // config proto
            }// vnode
        }

        // config wanopt storage
        // remove it completely
        public void ConvertConfig_Wanopt_Storage()
        {
            // Deletes the whole config wanopt storage section when present.
            string strService = "config";
            List<string> listCmd_1 = new[] { "config", "wanopt", "storage" }.ToList();
            FGTNODE tnode_1 = this.OutputLORNELIO.FindTreeNode(this.CurrVdomRoot, strService, listCmd_1);
            if (tnode_1.nNodeType == LORNELIOConstants.Neither)
            {
                return;
            }
            // remove
            this.OutputLORNELIO.RemoveTreeNode(tnode_1);

        }

        // config wanopt webcache
        // remove "set cache-exemption" (not support)
        // move "config cache-exemption-list" to  "config web-proxy url-match"
        // "config web-proxy url-match" is after its edit position
        public void ConvertConfig_Wanopt_Webcache()
        {
            // Removes set cache-exemption from the webcache section and, when a
            // cache-exemption-list subsection exists, moves its entries into a new config
            // web-proxy url-match section placed right after webcache; each moved entry gets a
            // Clone of the removed cache-exemption line at its top when there was one.
            string strService = "config";
            string strCmdSet = "set";
            List<string> listCmd_1 = new[] { "config", "wanopt", "webcache" }.ToList();
            FGTNODE tnode_1 = this.OutputLORNELIO.FindTreeNode(this.CurrVdomRoot, strService, listCmd_1);
            if (tnode_1.nNodeType == LORNELIOConstants.Neither)
            {
                return;
            }
            // The command and the subsection are both looked up inside the webcache section only.
            List<string> listCmd_2 = new[] { "set", "cache-exemption" }.ToList();
            List<string> listCmd_3 = new[] { "config", "cache-exemption-list" }.ToList();
            
            // The command is removed as soon as it is found; the removed node is kept in tnode_2
            // for cloning below.
            FGTNODE tnode_2 = this.OutputLORNELIO.LooseFindTreeNode(tnode_1.ChildBranch, strCmdSet, listCmd_2);
            if (tnode_2.nNodeType > LORNELIOConstants.Neither)
            {
                // Removed before the list lookup, so it is dropped even when no list exists.
                this.OutputLORNELIO.RemoveTreeNode(tnode_2);
            }
            // Without the list subsection there is nothing to move, and the step ends.
            FGTNODE tnode_chk = this.OutputLORNELIO.FindTreeNode(tnode_1.ChildBranch, strService, listCmd_3);
            if (tnode_chk.nNodeType == LORNELIOConstants.Neither)
            {
                return;
            }
            // remove tnode_chk
            this.OutputLORNELIO.RemoveTreeNode(tnode_chk);
            // create config web-proxy url-match after tnode_1
            List<string> listNewUrlM = new[] { "config", "web-proxy", "url-match" }.ToList();
            // Created in webcache's parent at LocationIndex + 1, directly after it.
            FGTNODE tnode_3 = this.OutputLORNELIO.CreateBlankConfigNode(tnode_1.ParentBranch, listNewUrlM, tnode_1.LocationIndex + 1);
            
            FGTNODE tnode_4;
            // Entries are moved only when the new section is of type Root.
            if (tnode_3.nNodeType == LORNELIOConstants.Root)
            { 
                // moving
                foreach (FGTNODE vnode in tnode_chk.ChildBranch.listChild)
                {
                    // Only Root entries of the list are moved.
                    if (vnode.nNodeType != LORNELIOConstants.Root)
                    {
                        continue;
                    }
                    // insert "set cache-exemption enable" to vnode
                    if (tnode_2.nNodeType > LORNELIOConstants.Neither)
                    { 
                        // A Clone per entry, so each moved entry receives its own cache-exemption
                        // line.
                        tnode_4 = tnode_2.Clone(null);
                        // Position 0 puts the cache-exemption line first in the entry.
                        this.OutputLORNELIO.InsertTreeNode(vnode, tnode_4, 0);
                    }
                    // Entries are appended to the url-match section at its LastLeafIndex, keeping
                    // list order.
                    this.OutputLORNELIO.InsertTreeNode(tnode_3, vnode, tnode_3.LastLeafIndex);
                }
            }// moving
        }
        // config webfilter profile
        // web-filter-activex
        public void ConvertConfig_Webfilter_Profile50()
        {
            // For every web filter profile: renames web-filter-activex to web-filter-activex-log;
            // in its config ftgd-wf renames set enable to category-override and removes set
            // disable; passes "set options https-scan" to RenameOption with https-url-scan.
            string strService = "config";
            string strCmdSet = "set";
            List<string> listCmd_1 = new[] { "config", "webfilter", "profile" }.ToList();
            FGTNODE tnode_1 = this.OutputLORNELIO.FindTreeNode(this.CurrVdomRoot, strService, listCmd_1);
            if (tnode_1.nNodeType == LORNELIOConstants.Neither)
            {
                return;
            }
            // listCmd_4 and listCmd_5 are the two-word set enable and set disable commands inside
            // ftgd-wf, not the entry's own status.
            List<string> listCmd_2 = new[] { "set", "web-filter-activex" }.ToList();
            List<string> listCmd_3 = new[] { "config", "ftgd-wf" }.ToList();
            List<string> listCmd_4 = new[] { "set", "enable" }.ToList();
            List<string> listCmd_5 = new[] { "set", "disable" }.ToList();
            List<string> listCmd_6 = new[] { "set", "options", "https-scan" }.ToList();
            FGTNODE tnode_2;
            foreach (FGTNODE vnode in tnode_1.ChildBranch.listChild)
            {
                if (vnode.nNodeType != LORNELIOConstants.Root)
                {
                    continue;
                }
                // 1. set web-filter-activex enable==> set web-filter-activex-log enable
                this.OutputLORNELIO.FindAndRenameField(vnode.ChildBranch, strCmdSet, listCmd_2, "web-filter-activex-log");

                // 2.1 rename "set enable" to "set category-override"
                // 2.2 remove "set disable", which is the default action
                tnode_2 = this.OutputLORNELIO.FindTreeNode(vnode.ChildBranch, strService, listCmd_3);
                // The ftgd-wf changes are skipped for profiles without that subsection.
                if (tnode_2.nNodeType > LORNELIOConstants.Neither)
                {
                    // Only the field name changes to category-override; the value is kept.
                    this.OutputLORNELIO.FindAndRenameField(tnode_2.ChildBranch, strCmdSet, listCmd_4, "category-override");
                    // set disable is removed whatever follows it.
                    this.OutputLORNELIO.LooseFindAndRemoveNode(tnode_2.ChildBranch, strCmdSet, listCmd_5);
                }

                // 3. rename option https-scan to https-url-scan
                tnode_2 = this.OutputLORNELIO.FindTreeNode(vnode.ChildBranch, strCmdSet, listCmd_6);
                // The full three-word key is used, so only an options command written with that
                // exact word list is found.
                if (tnode_2.nNodeType > LORNELIOConstants.Neither)
                {
                    this.OutputLORNELIO.RenameOption(tnode_2, "https-url-scan");
                }

            }


        }
        // config wireless-controller global
        // remove max-discoveries
        // remove ac-discovery-type 
        // remove ac-list 
        // remove ac-port 
        // remove discovery-mc-ttl 
        // remove image-update 
        // remove max-failed-dtls 
        public void ConvertConfig_WirelessController_Global()
        {
            // Removes seven discovery and update commands from the wireless-controller global
            // section, each by its two-word key with any value.
            string strService = "config";
            List<string> listCmd_1 = new[] { "config", "wireless-controller", "global" }.ToList();
            FGTNODE tnode_1 = this.OutputLORNELIO.FindTreeNode(this.CurrVdomRoot, strService, listCmd_1);
            if (tnode_1.nNodeType == LORNELIOConstants.Neither)
            {
                return;
            }
            strService = "set";
            List<string> listCmd_2 = new[] { "set", "max-discoveries" }.ToList();
            List<string> listCmd_3 = new[] { "set", "ac-discovery-type" }.ToList();
            List<string> listCmd_4 = new[] { "set", "ac-list" }.ToList();
            List<string> listCmd_5 = new[] { "set", "ac-port" }.ToList();
            List<string> listCmd_6 = new[] { "set", "discovery-mc-ttl" }.ToList();
            List<string> listCmd_7 = new[] { "set", "image-update" }.ToList();
            List<string> listCmd_8 = new[] { "set", "max-failed-dtls" }.ToList();


            // The seven removals are independent; a missing command does not stop the rest.
            this.OutputLORNELIO.LooseFindAndRemoveNode(tnode_1.ChildBranch, strService, listCmd_2);
            this.OutputLORNELIO.LooseFindAndRemoveNode(tnode_1.ChildBranch, strService, listCmd_3);
            this.OutputLORNELIO.LooseFindAndRemoveNode(tnode_1.ChildBranch, strService, listCmd_4);
            this.OutputLORNELIO.LooseFindAndRemoveNode(tnode_1.ChildBranch, strService, listCmd_5);
            this.OutputLORNELIO.LooseFindAndRemoveNode(tnode_1.ChildBranch, strService, listCmd_6);
            this.OutputLORNELIO.LooseFindAndRemoveNode(tnode_1.ChildBranch, strService, listCmd_7);
            this.OutputLORNELIO.LooseFindAndRemoveNode(tnode_1.ChildBranch, strService, listCmd_8);
        }

        // config wireless-controller vap
        // remove mac
        // remove mac-filter
        // remove mac-filter-policy
        // remove mac-filter-policy-other
        // remove passphrase
        // remove config mac-filter-list
        public void ConvertConfig_WirelessController_Vap()
        {
            // For every wireless-controller vap entry, removes five MAC and passphrase commands
            // and the config mac-filter-list subsection.
            string strService = "config";
            string strCmdSet = "set";
            List<string> listCmd_1 = new[] { "config", "wireless-controller", "vap" }.ToList();
            FGTNODE tnode_1 = this.OutputLORNELIO.FindTreeNode(this.CurrVdomRoot, strService, listCmd_1);
            if (tnode_1.nNodeType == LORNELIOConstants.Neither)
            {
                return;
            }
            List<string> listCmd_2 = new[] { "set", "mac" }.ToList();
            List<string> listCmd_3 = new[] { "set", "mac-filter" }.ToList();
            List<string> listCmd_4 = new[] { "set", "mac-filter-policy" }.ToList();
            List<string> listCmd_5 = new[] { "set", "mac-filter-policy-other" }.ToList();
            List<string> listCmd_6 = new[] { "set", "passphrase" }.ToList();
            List<string> listCmd_7 = new[] { "config", "mac-filter-list" }.ToList();
            // Removals run per Root entry.
            foreach (FGTNODE vnode in tnode_1.ChildBranch.listChild)
            {
                if (vnode.nNodeType != LORNELIOConstants.Root)
                {
                    continue;
                }
                this.OutputLORNELIO.LooseFindAndRemoveNode(vnode.ChildBranch, strCmdSet, listCmd_2);
                this.OutputLORNELIO.LooseFindAndRemoveNode(vnode.ChildBranch, strCmdSet, listCmd_3);
                this.OutputLORNELIO.LooseFindAndRemoveNode(vnode.ChildBranch, strCmdSet, listCmd_4);
                this.OutputLORNELIO.LooseFindAndRemoveNode(vnode.ChildBranch, strCmdSet, listCmd_5);
                this.OutputLORNELIO.LooseFindAndRemoveNode(vnode.ChildBranch, strCmdSet, listCmd_6);
                // The subsection is removed by its two-word key with strService "config".
                this.OutputLORNELIO.FindAndRemoveNode(vnode.ChildBranch, strService, listCmd_7);
            }
        }


        // config wireless-controller vap-group
        // remove it
        public void ConvertConfig_WirelessController_VapGroup()
        {
            // Deletes the whole wireless-controller vap-group section from CurrVdomRoot in one
            // call.
            string strService = "config";
            List<string> listCmd_1 = new[] { "config", "wireless-controller", "vap-group" }.ToList();
            this.OutputLORNELIO.FindAndRemoveNode(this.CurrVdomRoot, strService, listCmd_1); 
        }

        // convert 4.3 config to 5.0
        // modify all the config in this function
        public void ConvertConfig()
        {
            // config antivirus
            this.ConvertConfig_Antivirus_Profile50();
            // ConvertConfig runs every step against the same CurrVdomRoot in this order, and some
            // steps depend on it: antivirus profiles are edited before settings add
            // inspection-mode to them.
            this.ConvertConfig_Antivirus_Quarantine50();
            this.ConvertConfig_Antivirus_Quarfilepattern();     // tested
            // The antivirus settings step must follow the profile step, so that the
            // inspection-mode line it adds is not among the commands the profile step removes.
            this.ConvertConfig_Antivirus_Settings();

            // config application list, remove "set log"
            this.ConvertConfig_Application_List50();            // tested

            // config dlp
            this.ConvertConfig_Dlp_Compound();                  // tested
            // The filepattern step runs after compound removal; the dlp rule step may also change
            // sensors.
            this.ConvertConfig_Dlp_Filepattern();
            // When the rule section is absent this step also skips the sensor cleanup.
            this.ConvertConfig_Dlp_Rule();                      // tested -  rule section is removed

            // config endpoint-control
            this.ConvertConfig_EndpointControl_AppDetect_RuleList();   // tested
            // This step removes the endpoint-control profile section entirely.
            this.ConvertConfig_EndpointControl_Profile();       // tested - remove "config endpoint-control profile"

            // config firewall
            this.ConvertConfig_Firewall_InterfacePolicy();
            this.ConvertConfig_Firewall_MmsProfile();            // tested not contain IPv6 commands
            this.ConvertConfig_Firewall_MulticastPolicy();
            this.ConvertConfig_Firewall_Policy50();             // set auth-method changed - tested not contain IPv6 commands
            // Builds deep-inspection-options; the SSL setting step below copies caname into its
            // entries, so it must run after this.
            this.ConvertConfig_Firewall_ProfileProtocolOptions50();  // tested
            this.ConvertConfig_Firewall_Service_ExplicitWeb();  // tested
            this.ConvertConfig_Firewall_Service_GroupExplicitWeb(); // tested
            // Category runs before Predefined so that the custom section can be placed after the
            // category section.
            this.ConvertConfig_Firewall_Service_Category(); // tested add these categories if not created in 5.0
            // Adds the services named ALL and ALL_ICMP that the policy steps above write into
            // service values.
            this.ConvertConfig_Firewall_Service_Predefined(); // tested add these predefined if not created in 5.0
            this.ConvertConfig_Firewall_SniffInterfacePolicy50();
            this.ConvertConfig_Firewall_SniffInterfacePolicy6();
            // Depends on the deep-inspection-options section made by the protocol-options step.
            this.ConvertConfig_Firewall_Ssl_Setting();
            this.ConvertConfig_Icap_Profile();                  // tested

            // config ips
            this.ConvertConfig_Ips_DoS();

            // config log
            this.ConvertConfig_Log_Filter();
            // Only the five listed transaction and SQL commands are removed here; every other disk
            // setting remains.
            this.ConvertConfig_Log_Disk_Setting50(); // remove sql-max-size according to detailed module's descriptions, retains other settings
            // Eventfilter runs after log filter, and may add endpoint and voip lines to the same
            // filter sections.
            this.ConvertConfig_Log_Eventfilter50();
            this.ConvertConfig_Log_FortiAnalyzer();
            this.ConvertConfig_Log_Settings();
            this.ConvertConfig_Log_Syslogd_Filter();
            this.ConvertConfig_Log_WebTrends_Filter();
            this.ConvertConfig_Log_Gui();        // tested
            this.ConvertConfig_Log_Memory_Setting();    // tested not contain IPv6 commands
            // Creates config log gui-display from log setting's position; the gui section was
            // already removed by the gui step.
            this.ConvertConfig_Log_Setting50();

            // config netscan
            this.ConvertConfig_Netscan_Settings();

            // config report
            this.ConvertConfig_Report_Chart();
            // Layout is edited between the chart and summary removals; none of the three depends
            // on another.
            this.ConvertConfig_Report_Layout();
            this.ConvertConfig_Report_Summary();

            // config router
            this.ConvertConfig_Router_Gwdetect50();

            // config spamfilter
            this.ConvertConfig_Spamfilter_Profile();             // tested
            // The merge must follow the profile step, which renames the options that the merged
            // tables serve.
            this.ConvertConfig_Spamfilter_Bwl();                // tested

            // config system
            this.ConvertConfig_System_Accprofile();             // tested not contain IPv6 commands
            // May create config log setting; later steps find and reuse it instead of adding a
            // second one.
            this.ConvertConfig_System_Admin();
            this.ConvertConfig_System_Alertemail();
            // Both autoupdate override sections are removed here even when no central-management
            // line is added.
            this.ConvertConfig_System_Autoupdate();
            this.ConvertConfig_System_Dhcp_Server();                    // tested
            this.ConvertConfig_System_Fortiguard();
            // Removes the section after copying source-ip into a log setting section when present.
            this.ConvertConfig_System_FortiGuardLog();           // remove it
            // Moves lockout commands to config user setting and log commands to config log
            // setting.
            this.ConvertConfig_System_Global50();               // remove "config global auth-lockout-duration" but insert it to user setting
            this.ConvertConfig_System_Ha();
            this.ConvertConfig_System_Interface50();
            this.ConvertConfig_System_Npu();                    // tested
            this.ConvertConfig_System_Replacemsg50();
            this.ConvertConfig_System_SessionHelper();
            // Reads config firewall service custom, which the predefined step above may have
            // filled.
            this.ConvertConfig_System_SessionSync();
            this.ConvertConfig_System_Storage();
            this.ConvertConfig_User_Group();
            this.ConvertConfig_User_Radius();
            this.ConvertConfig_User_SmsProvider();
            this.ConvertConfig_Vpn_Certificate_Ocsp();
            this.ConvertConfig_Vpn_Ipsec_Phase1Interface();         // tested
            this.ConvertConfig_Vpn_Ssl_Web_Portal();
            // Renames the rule section to profile and regroups its commands.
            this.ConvertConfig_Wanopt_Rule();
            this.ConvertConfig_Wanopt_Storage();
            // Creates web-proxy url-match after webcache only when a cache-exemption-list exists.
            this.ConvertConfig_Wanopt_Webcache();
            this.ConvertConfig_Webfilter_Profile50();
            this.ConvertConfig_WirelessController_Global();
            this.ConvertConfig_WirelessController_Vap();
            // Last step; nothing after it depends on the vap-group section.
            this.ConvertConfig_WirelessController_VapGroup();
        }

        /// <summary>
        /// Decides which roots to convert and runs ConvertConfig on each, setting CurrVdomRoot
        /// before every pass. With both config global and at least one config vdom present, global
        /// is converted first, then each qualifying vdom entry. With neither present the whole
        /// ConfigRoot is converted as one root. When only one of the two exists, nothing is
        /// converted.
        /// </summary>
        public void ConvertConfig43To50()
        {
            // Both paths are two-word config commands looked up from ConfigRoot.
            string strService = "config";
            List<string> listCmd_1 = new[] { "config", "global"}.ToList();
            List<string> listCmd_2 = new[] { "config", "vdom" }.ToList();
            // Global is found with FindTreeNode, a single node.
            FGTNODE tnode_chk = this.OutputLORNELIO.FindTreeNode(this.ConfigRoot, strService, listCmd_1);
            // StrictMatchTreeNode returns a list, so every config vdom section is collected, not
            // just the first.
            List<FGTNODE> listVdom = this.OutputLORNELIO.StrictMatchTreeNode(this.ConfigRoot, strService, listCmd_2);
            // Both conditions are needed for the multi-root branch; Count > 0 means at least one
            // vdom section.
            if (tnode_chk.nNodeType > LORNELIOConstants.Neither && listVdom.Count > 0)
            { // 有判斷 "config global" 主要用來分辨 LORNELIO/FWF 的型號    

                // set current vdom root is global
                this.CurrVdomRoot = tnode_chk.ChildBranch;
                // First pass over the global root; the service category and predefined steps check
                // this root's associateNode and add nothing here.
                this.ConvertConfig();
                // 有判斷 "config vdom"
                foreach (FGTNODE vnode in listVdom)
                {
                    // Each vdom section's children are the vdom edits to convert.
                    foreach (FGTNODE wnode in vnode.ChildBranch.listChild)
                    { 
                         // Only Root edits with LastLeafIndex > 0 are converted; an edit with
                         // nothing before its last leaf is skipped.
                         if (wnode.nNodeType == LORNELIOConstants.Root && wnode.LastLeafIndex > 0)
                        {
                            // CurrVdomRoot is switched to the vdom's ChildBranch before each pass,
                            // so every step searches only inside that vdom.
                            CurrVdomRoot = wnode.ChildBranch;
                            ConvertConfig();
                            continue;
                        }
                    }// wnode
                    
                }// vnode

            }

            else if (listVdom.Count == 0 && tnode_chk.nNodeType == LORNELIOConstants.Neither)
            { // LORNELIO/FWF 4.x "config global" and "config vdom" are not existed
                // A flat config with neither section is converted once, with the whole ConfigRoot
                // as its root.
                this.CurrVdomRoot = this.ConfigRoot;
                // The same step order runs here as in each vdom pass.
                this.ConvertConfig();
            }
            
        }


        /// <summary>
        /// The GaldaviaGate set in the constructor; every lookup, removal, rename, move and insert
        /// in this class goes through it.
        /// </summary>
        private GaldaviaGate OutputLORNELIO
        {
            get;
            set;
        }

        // config global and every vdom root need to CreateBlankConfigNode
        private FGTOBJECT ConfigRoot
        {
            // ConfigRoot is set once in the constructor from the GaldaviaGate's ConfigRoot; only
            // ConvertConfig43To50 reads it, to find global and vdom sections or to convert the
            // whole tree.
            get;
            set;
        }

        /// <summary>
        /// CurrVdomRoot is the object every ConvertConfig_* step searches from; ConvertConfig43To50
        /// reassigns it before each pass, so its value during a step is whichever root that pass is
        /// converting.
        /// </summary>
        private FGTOBJECT CurrVdomRoot
        {
            get;
            set;
        }
    } // end of Convert43_50
} // end of namespace
