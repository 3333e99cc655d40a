/*
 * Parses a line-based configuration of nested config and edit blocks, each closed by an end or
 * next line, into a tree of FGTNODE entries under ConfigRoot, edits that tree, and writes it back
 * out. The file constructor first rewrites the raw text with RemedyVdomFormat, then ReadConfigFile
 * builds the tree recursively and CollectCongifInfo records the header comment nodes. Editing
 * methods find blocks with FindTreeNode, LooseFindTreeNode or StrictMatchTreeNode. They then
 * change a node's listValue words, detach nodes with RemoveTreeNode, or add nodes with the Create
 * and Insert helpers. GenerateConfigFile serializes the tree and restores each line's recorded
 * indentation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Text.RegularExpressions;

using DalneTec.Utils;

namespace DalneTec.Model
{

    /// <summary>
    /// One parsed configuration. Every line is an FGTNODE whose listValue holds all of its words,
    /// keyword included, so "config system interface" is stored with key config and words config,
    /// system, interface. Config and edit lines are Root nodes that own a ChildBranch, and the
    /// block's closing end or next line is the last child of that branch.
    /// </summary>
    public class GaldaviaGate
    {
        /// <summary>
        /// Backing field of CurrentVdom. ApplyRuleSet compares it with the empty string to decide
        /// whether its failure messages name a vdom.
        /// </summary>
        private string strVdom;
        /// <summary>
        /// Model text that ExtractVersionInfo captures from the first group of the config-version
        /// comment.
        /// </summary>
        public string strModel;
        /// <summary>
        /// Version text captured by ExtractVersionInfo. Once it is non-empty, later
        /// ExtractVersionInfo calls do nothing.
        /// </summary>
        public string strFOSVersion;

        /// <summary>
        /// Receives every trimmed input line through SetConvertJobInfo while ReadConfigFile parses,
        /// so it must be assigned before any parsing starts.
        /// </summary>
        private GaldaviaGateConvertJob GaldaviaConvertJob;

        /// <summary>
        /// Header comment nodes found by CollectCongifInfo. Each one is set to the first matching
        /// comment and stays null when there is none. CopyConfigInfo pins them to root positions 0
        /// to 3, and AppendOutputFile detaches them from the tree being appended.
        /// </summary>
        public FGTNODE NodeConfigVersion = null;
        public FGTNODE NodeFileVersion = null;
        public FGTNODE NodeBuildNo = null;
        public FGTNODE NodeVdomNo = null;

        /// <summary>
        /// Builds the tree from a file path. The using block disposes the reader whether parsing
        /// succeeds or throws.
        /// </summary>
        public GaldaviaGate(string configFile, GaldaviaGateConvertJob fJob)
        {

            using (StreamReader file = new StreamReader(configFile))
            {

                try
                {

                    // The root branch has height 0. ReadConfigFile gives each nested branch its
                    // parent's height plus one.
                    this.ConfigRoot = new FGTOBJECT();
                    this.ConfigRoot.height = 0;
                    this.ConfigRoot.listChild = new List<FGTNODE>();

                    // Assigned before ReadConfigFile runs, because ReadConfigFile calls
                    // SetConvertJobInfo on this job for every line it reads.
                    this.GaldaviaConvertJob = fJob;

                    // RemedyVdomFormat reads the whole file into memory and returns a new reader
                    // over the rewritten text. Parsing therefore works on the repaired copy, not
                    // on the file itself.
                    StreamReader inStream = RemedyVdomFormat(file);
                    this.ReadConfigFile(inStream, this.ConfigRoot);

                    // An unbalanced file only produces a logged warning. The partly built tree is
                    // kept and construction still succeeds.
                    if (!IsProperlyEnded(this.ConfigRoot))
                    {
                        ConversionLog fileWarn = new ConversionLog(
                            5, DateTime.Now.ToShortTimeString(),
                            "File Incomplete", "The number of \"config\" does not match the number of \"end\". The file may be incomplete.", "");

                        ConverterManager.Instance.ConversionLogs.AddLog(
                            ConverterManager.Instance.GetCurrentDomain(),
                            "Error", fileWarn);
                    }
                }
                catch (Exception ex)
                {
                    // On any parse failure the tree is dropped before the exception is rethrown,
                    // so no half-built ConfigRoot is left on the object.
                    this.ConfigRoot.listChild = null;
                    this.ConfigRoot = null;
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Creates an empty tree with no header nodes. Clone starts from one of these.
        /// </summary>
        public GaldaviaGate(GaldaviaGateConvertJob fJob)
        {
            this.ConfigRoot = new FGTOBJECT();
            this.ConfigRoot.height = 0;
            this.ConfigRoot.listChild = new List<FGTNODE>();

            this.GaldaviaConvertJob = fJob;
        }

        /// <summary>
        /// Clones every top-level node into a fresh instance that shares the same convert job.
        /// strModel, strFOSVersion and CurrentVdom are not carried over.
        /// </summary>
        public GaldaviaGate Clone()
        {
            GaldaviaGate cloneLORNELIO = new GaldaviaGate(this.GaldaviaConvertJob);
            if (this.ConfigRoot.listChild.Count > 0)
            {
                foreach (FGTNODE node in this.ConfigRoot.listChild)
                {
                    // Each clone is parented to the new root. CollectCongifInfo then runs on it,
                    // so the copy's header fields point to its own comment nodes instead of this
                    // instance's.
                    FGTNODE cloneNode = node.Clone(cloneLORNELIO.ConfigRoot);
                    cloneLORNELIO.ConfigRoot.listChild.Add(cloneNode);
                    cloneLORNELIO.CollectCongifInfo(cloneNode);
                }
            }
            return cloneLORNELIO;
        }

        /// <summary>
        /// Fills strModel and strFOSVersion from the first comment node near the top of the file.
        /// Top-level nodes are walked from index 0 until one keyed "#" is found.
        /// </summary>
        public void ExtractVersionInfo()
        {
            if (String.IsNullOrEmpty(this.strFOSVersion))
            {
                int nTopOfFile = 0;
                int nLine = 0;
                const int iMaxCommentLine = 20;

                FGTNODE nodeComment = this.ConfigRoot.listChild[nTopOfFile];
                while (!nodeComment.strKey.Equals("#"))
                {
                    // nLine counts every node examined, blank ones included, but the limit is only
                    // tested on non-blank nodes. Blank lines therefore never stop the search. It
                    // stops at the first non-blank, non-comment node met once the count has
                    // reached 20.
                    nLine++;

                    if (String.IsNullOrEmpty(nodeComment.strKey) || String.IsNullOrWhiteSpace(nodeComment.strKey))
                    {
                        nTopOfFile++;
                        nodeComment = this.ConfigRoot.listChild[nTopOfFile];
                        continue;
                    }

                    if (nLine >= iMaxCommentLine)
                    {
                        break;
                    }

                    nTopOfFile++;
                    nodeComment = this.ConfigRoot.listChild[nTopOfFile];
                }

                // The loop can also stop on a non-comment node, so the key is checked again before
                // anything is parsed.
                if (nodeComment.strKey.Equals("#"))
                {
                    // listValue[0] is the first whitespace-separated word of the comment as split
                    // by ReadLineWord. The version text is only found if it contains no spaces.
                    string strCommentLine = nodeComment.listValue[0];

                    if (strCommentLine.Contains("config-version="))
                    {
                        // The longer prefixes are tried first. "LORNELIO" must come before "FG" so that
                        // the model capture does not include the "T". The first prefix that
                        // matches ends the loop.
                        List<string> listFgList = new List<string> { "LORNELIO", "FG", "FWF", "FW" };
                        foreach (string strFgPattern in listFgList)
                        {
                            // Example: for prefix FWF and the comment
                            // "#config-version=FWFA1-v7-FW-build12", group 1 is A1, group 2 is v7
                            // and group 3 is 12. Group 3 is not used.
                            string pattern = "#config-version=" + strFgPattern + "(.+)-(.+)-FW-build(.+)";

                            if (Regex.IsMatch(strCommentLine, pattern))
                            {
                                Regex rgx = new Regex(pattern, RegexOptions.IgnoreCase);
                                // Values are assigned in the order the captures are read, so if
                                // several matches or captures exist, the last one wins.
                                for (Match match = rgx.Match(strCommentLine); match.Success; match = match.NextMatch())
                                {
                                    Group groupModel = match.Groups[1];
                                    CaptureCollection ccModel = groupModel.Captures;

                                    for (int i = 0; i < ccModel.Count; i++)
                                    {
                                        this.strModel = ccModel[i].Value;
                                    }

                                    Group groupVersion = match.Groups[2];
                                    CaptureCollection ccVersion = groupVersion.Captures;

                                    for (int i = 0; i < ccVersion.Count; i++)
                                    {
                                        this.strFOSVersion = ccVersion[i].Value;
                                    }

                                }

                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Makes this tree's header comments mirror those of newdev and places them at root
        /// positions 0, 1, 2 and 3, in that order. A header missing here is cloned from newdev and
        /// inserted. An existing header takes newdev's words and is moved only when its
        /// LocationIndex is not already the target position.
        /// </summary>
        public void CopyConfigInfo(GaldaviaGate newdev)
        {
            if (this.NodeConfigVersion == null)
            {
                // Headers are handled in ascending position order. Each insertion therefore lands
                // below the headers already placed and does not shift them.
                this.NodeConfigVersion = newdev.NodeConfigVersion.Clone(this.ConfigRoot);
                this.ConfigRoot.listChild.Insert(0, this.NodeConfigVersion);
            }
            else
            {
                this.NodeConfigVersion.listValue = newdev.NodeConfigVersion.listValue;
                if (this.NodeConfigVersion.LocationIndex != 0)
                {
                    // The node is detached first so it is not listed twice once it is reinserted
                    // at the target position.
                    this.RemoveTreeNode(this.NodeConfigVersion);
                    this.ConfigRoot.listChild.Insert(0, this.NodeConfigVersion);
                }
            }

            if (this.NodeFileVersion == null)
            {
                this.NodeFileVersion = newdev.NodeFileVersion.Clone(this.ConfigRoot);
                this.ConfigRoot.listChild.Insert(1, this.NodeFileVersion);
            }
            else
            {
                this.NodeFileVersion.listValue = newdev.NodeFileVersion.listValue;
                if (this.NodeFileVersion.LocationIndex != 1)
                {
                    this.RemoveTreeNode(this.NodeFileVersion);
                    this.ConfigRoot.listChild.Insert(1, this.NodeFileVersion);
                }
            }

            if (this.NodeBuildNo == null)
            {
                this.NodeBuildNo = newdev.NodeBuildNo.Clone(this.ConfigRoot);
                this.ConfigRoot.listChild.Insert(2, this.NodeBuildNo);
            }
            else
            {
                this.NodeBuildNo.listValue = newdev.NodeBuildNo.listValue;
                if (this.NodeBuildNo.LocationIndex != 2)
                {
                    this.RemoveTreeNode(this.NodeBuildNo);
                    this.ConfigRoot.listChild.Insert(2, this.NodeBuildNo);
                }
            }

            // The vdom-count header is optional. When newdev has none, this tree's own header, if
            // any, is left as it is.
            if (this.NodeVdomNo == null)
            {
                if (newdev.NodeVdomNo != null)
                {
                    this.NodeVdomNo = newdev.NodeVdomNo.Clone(this.ConfigRoot);
                    this.ConfigRoot.listChild.Insert(3, this.NodeVdomNo);
                }
            }
            else
            {
                if (newdev.NodeVdomNo != null)
                {
                    this.NodeVdomNo.listValue = newdev.NodeVdomNo.listValue;
                    if (this.NodeVdomNo.LocationIndex != 3)
                    {
                        this.RemoveTreeNode(this.NodeVdomNo);
                        this.ConfigRoot.listChild.Insert(3, this.NodeVdomNo);
                    }
                }
            }
        }

        /// <summary>
        /// Returns false when any top-level block does not end with a plain line keyed end.
        /// ReadConfigFile closes a block at its next or end line. A block cut short by the end of
        /// the file therefore has whatever line came last as its final child, and fails this test.
        /// </summary>
        private bool IsProperlyEnded(FGTOBJECT Root)
        {
            foreach (FGTNODE node in Root.listChild)
            {
                if (node.nNodeType == LORNELIOConstants.Root)
                {
                    FGTNODE lastNode = node.ChildBranch.listChild.Last();
                    if (lastNode.strKey != "end" || lastNode.nNodeType != LORNELIOConstants.Field)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Reads all lines and repairs vdom sections in which a vdom's edit entry is closed by end
        /// lines with no next, so that ReadConfigFile nests them correctly. The first pass tracks
        /// block depth from each "config vdom" line. The second pass inserts the missing next
        /// lines. The third pass blanks the end and "config vdom" pair between consecutive vdom
        /// sections, so the following edit joins the same config vdom block.
        /// </summary>
        private StreamReader RemedyVdomFormat(StreamReader input)
        {
            List<string> bufferList = new List<string>();

            string line = "";

            while ((line = input.ReadLine()) != null)
            {
                bufferList.Add(line);
            }

            int counter = 0;
            int lineCount = 0;
            // status moves from OTHER to CONFIG on a "config vdom" line, from CONFIG to EDIT on
            // the first edit line after it, and back to OTHER when counter drops to 1 or 0 after
            // an end line.
            LORNELIOVdomStatus status = LORNELIOVdomStatus.FGTVDOM_STATUS_OTHER;

            List<int> indexes = new List<int>();

            foreach (string buffer in bufferList)
            {
                string str = buffer.Trim();
                // The comparison uses the trimmed line, so an indented "config vdom" also starts
                // tracking. It is tested before the status checks, so it restarts the count even
                // inside a section.
                if (str == "config vdom")
                {
                    counter = counter + 1;
                    status = LORNELIOVdomStatus.FGTVDOM_STATUS_CONFIG;
                }
                else if (status == LORNELIOVdomStatus.FGTVDOM_STATUS_CONFIG)
		        {
                    string config_pattern = "^[\\s]*edit\\s(.+)";
                    if (Regex.IsMatch(str, config_pattern))
			        {
                        counter = counter + 1;
                        status = LORNELIOVdomStatus.FGTVDOM_STATUS_EDIT;
			        }
		        }
                else if (status == LORNELIOVdomStatus.FGTVDOM_STATUS_EDIT)
		        {
			        // Inside an edit entry, every nested config or edit line raises counter, and
			        // every next or end line lowers it.
			        string edit_pattern = "^[\\s]*(config|edit)\\s(.+)";
			        if (Regex.IsMatch(buffer, edit_pattern))
			        {
				        counter = counter + 1;
			        }
			        else if (str == "next")
			        {
				        counter = counter - 1;
			        }
			        else if (str == "end")
			        {
				        counter = counter - 1;
				        if (counter == 1)
				        {
					        status = LORNELIOVdomStatus.FGTVDOM_STATUS_OTHER;
					        counter = 0;
					        // lineCount is the index in bufferList of the end line just read.
					        indexes.Add(lineCount);
				        }
				        else if (counter == 0)
				        {
					        status = LORNELIOVdomStatus.FGTVDOM_STATUS_OTHER;
				        }
			        }
		        }

                ++lineCount;
            }


            // nTotalOpOffset counts the next lines inserted so far, so original line i lands at i
            // plus this offset in bufferList_2.
            int nTotalOpOffset = 0;
            List<int> listCounterEndMin = new List<int>();
            List<string> bufferList_2 = new List<string>();

            for (int i = 0; i < bufferList.Count; ++i)
	        {
		        if(indexes.Contains(i))
                {
			        // The next line goes directly before the recorded end. listCounterEndMin keeps
			        // the new index of that end line. In the trace, next takes index 4, the end
			        // moves to 5, and 5 is stored.
			        bufferList_2.Add("next");
			        nTotalOpOffset++;
			        listCounterEndMin.Add(i + nTotalOpOffset);
		        }

                bufferList_2.Add(bufferList[i]);
	        }

            // From each recorded end, scans forward for the first line exactly equal to "end" and
            // the first exactly equal to "config vdom", stopping at "config global". These
            // comparisons use untrimmed lines, so indented lines never qualify.
            for (int count = 0; count < listCounterEndMin.Count; ++count)
            {
                bool isMeetEnd = false;

                bool isMeetVdom = false;
                int indexEnd = 0;
                int indexVdom = 0;
                for (int index = listCounterEndMin[count]; index < bufferList_2.Count; ++index)
                {
                    if (bufferList_2[index] == "end" && isMeetEnd == false)
                    {
                        isMeetEnd = true;
                        indexEnd = index;
                    }
                    else if (bufferList_2[index] == "config vdom" && isMeetVdom == false)
                    {
                        isMeetVdom = true;
                        indexVdom = index;
                    }
                    else if (bufferList_2[index] == "config global")
                    {
                        break;
                    }

                    if (isMeetEnd)
                    {
                        if (isMeetVdom)
                        {
                            bufferList_2[indexEnd] = "";
                            bufferList_2[indexVdom] = "";
                            break;
                        }
                    }
                }
            }

            // Lines are rejoined with \n and exposed through a fresh in-memory reader, which
            // ReadConfigFile then reads from the start.
            string joindStr = String.Join("\n", bufferList_2);

            byte[] byteArray = Encoding.UTF8.GetBytes(joindStr);
            MemoryStream stream = new MemoryStream(byteArray);
            StreamReader outStream = new StreamReader(stream);

            return outStream;
        }

        /// <summary>
        /// Rewrites a line in place as its own keyword, then strKey, then the words of strValue.
        /// For a node "set mode dhcp", strKey mode and strValue static give set mode static.
        /// </summary>
        private void ModifyTreeNode(FGTNODE currentNode, string strKey, string strValue)
        {
            List<string> listValue = this.ReadLineWord(strValue);

            currentNode.listValue.Clear();
            currentNode.listValue.Add(currentNode.strKey);
            currentNode.listValue.Add(strKey);
            currentNode.listValue.AddRange(listValue);
        }

        /// <summary>
        /// Clones currentNode into the same parent, builds its words the same way ModifyTreeNode
        /// does, and places it directly after currentNode.
        /// </summary>
        private FGTNODE InsertTreeNode(FGTNODE currentNode, string strKey, string strValue)
        {
            FGTNODE newNode = currentNode.Clone(currentNode.ParentBranch);

            List<string> listValue = this.ReadLineWord(strValue);

            newNode.listValue.Clear();
            newNode.listValue.Add(newNode.strKey);
            newNode.listValue.Add(strKey);
            newNode.listValue.AddRange(listValue);

            FGTOBJECT parentBranch = currentNode.ParentBranch;

            int curr_index = parentBranch.listChild.IndexOf(currentNode);
            // If currentNode is not in its parent's list, the clone is returned without being
            // inserted anywhere.
            if (curr_index != -1)
            {
                parentBranch.listChild.Insert(curr_index + 1, newNode);
            }


            return newNode;
        }

        /// <summary>
        /// Detaches a node from its parent branch. Nodes of type Neither are ignored; these are
        /// what the Find methods return when nothing matches, so Find results can be passed in
        /// without a check.
        /// </summary>
        public void RemoveTreeNode(FGTNODE removeNode)
        {
            try
            {
                if (removeNode.nNodeType == LORNELIOConstants.Neither)
                {
                    return;
                }

                FGTOBJECT parentBranch = removeNode.ParentBranch;

                // While the target is the only child of a branch owned by a node, that owner
                // becomes the target instead. Removing the sole line of a block therefore removes
                // the block, and the climb repeats upward. The constructors do not assign an
                // associateNode to the root branch, so the climb stops below it.
                while (parentBranch.listChild.Count == 1 && parentBranch.associateNode != null)
                {
                    removeNode = parentBranch.associateNode;
                    if (removeNode != null)
                    {
                        parentBranch = removeNode.ParentBranch;
                    }
                }

                parentBranch.listChild.Remove(removeNode);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /**********************************************
                 Cleanup VDOM from Universal System
        ***********************************************/
        public void CleanupVdom_ConfigVdom(List<string> listSelectedVdom)
        {
            // Removes every vdom edit entry whose name is not in listSelectedVdom, from every
            // config vdom block. The name is the entry's last word, compared as written, without
            // stripping quotes.
            string strActionKeyWord = "config";
            List<string> listValue = new List<string>() { "config", "vdom" };

            List<FGTNODE> listNode = StrictMatchTreeNode(this.ConfigRoot, strActionKeyWord, listValue);

            if (listNode.Count == 0)
            {
                return;
            }

            // Removals are collected first because removing from listChild while a foreach runs
            // over it makes the enumerator throw.
            List<FGTNODE> listAux = new List<FGTNODE>();
            foreach (FGTNODE node in listNode)
            {
                if (node.nNodeType == LORNELIOConstants.Root)
                {
                    foreach (FGTNODE branch in node.ChildBranch.listChild)
                    {
                        if (branch.nNodeType == LORNELIOConstants.Root)
                        {

                            string strVDomName = branch.listValue.Last<string>();
                            if (!listSelectedVdom.Contains(strVDomName))
                            {
                                listAux.Add(branch);
                            }
                        }
                    }

                    foreach (FGTNODE n in listAux)
                    {
                        RemoveTreeNode(n);
                    }
                    // Cleared for each block so entries of one block are not removed a second
                    // time.
                    listAux.Clear();
                }
            }
        }

        /// <summary>
        /// Removes interface entries that belong to unselected vdoms, handling each config system
        /// interface block separately. Physical interfaces of unselected vdoms are held in
        /// dicVlanCandidate and removed at the end, unless a kept interface names them through set
        /// interface. Other unselected interfaces are removed directly.
        /// </summary>
        public void CleanupVdom_ConfigSysIntf(List<string> listSelectedVdom)
        {
            string strActionKeyWord = "config";
            List<string> listValue = new List<string>() { "config", "system", "interface" };

            List<FGTNODE> listNode = StrictMatchTreeNode(this.ConfigRoot, strActionKeyWord, listValue);

            if (listNode.Count == 0)
            {
                return;
            }

            strActionKeyWord = "set";
            List<string> listValue_vdom = new List<string>() { "set", "vdom" };
            List<string> listValue_type_physical = new List<string>() { "set", "type", "physical" };
            List<string> listValue_interface = new List<string>() { "set", "interface" };
            List<FGTNODE> listAux = new List<FGTNODE>();
            List<string> listIntfName_Type_Physical = new List<string>();
            Dictionary<string, FGTNODE> dicVlanCandidate = new Dictionary<string, FGTNODE>();
            Dictionary<string, string> dicVlanParent = new Dictionary<string, string>();

            foreach (FGTNODE node in listNode)
            {
                if (node.nNodeType == LORNELIOConstants.Root)
                {
                    // The bookkeeping restarts for each block, so a parent and its child
                    // interfaces are only linked when they sit in the same block.
                    listAux.Clear();
                    listIntfName_Type_Physical.Clear();
                    dicVlanCandidate.Clear();
                    dicVlanParent.Clear();

                    foreach (FGTNODE branch in node.ChildBranch.listChild)
                    {
                        if (branch.nNodeType == LORNELIOConstants.Root)
                        {
                            string strVDomName = "";

                            string strIntefaceName = branch.listValue.Last<string>();
                            bool isVdomIntf = false;

                            // 1. set type physical
                            FGTNODE node_type_physical = FindTreeNode(branch.ChildBranch, strActionKeyWord, listValue_type_physical);
                            // Only an exact "set type physical" line counts. FindTreeNode also
                            // searches nested blocks inside the entry.
                            if (node_type_physical.nNodeType > LORNELIOConstants.Neither)
                            {
                                listIntfName_Type_Physical.Add(strIntefaceName);
                            }


                            // 2. set vdom
                            FGTNODE node_vdom = LooseFindTreeNode(branch.ChildBranch, strActionKeyWord, listValue_vdom);
                            if (node_vdom.nNodeType > LORNELIOConstants.Neither)
                            {
                                strVDomName = node_vdom.listValue.Last<string>();
                                strVDomName = MiscUtil.RemoveCharFromStr(strVDomName, '"');

                                // The vdom value has its double quotes removed before the lookup,
                                // so a quoted or bare vdom value both match the same selected
                                // name.
                                if (!listSelectedVdom.Contains(strVDomName))
                                {
                                    if (listIntfName_Type_Physical.Contains(strIntefaceName))
                                    {
                                        // Dictionary.Add throws ArgumentException if the same
                                        // interface name appears twice in one block.
                                        dicVlanCandidate.Add(strIntefaceName, branch);
                                    }
                                    else
                                    {
                                        // Physical Interface Not in list, then add to delete if no association by VLAN
                                        listAux.Add(branch);
                                    }

                                    // Entries of unselected vdoms skip step 3, so they never clear
                                    // a candidate.
                                    continue;
                                }
                                else
                                {
                                    isVdomIntf = true;
                                }
                            }

                            // 3. set interface; 
                            FGTNODE node_intf = LooseFindTreeNode(branch.ChildBranch, strActionKeyWord, listValue_interface);
                            if (node_intf.nNodeType > LORNELIOConstants.Neither)
                            {
                                // Parent links are resolved in file order, so a parent must appear
                                // before its children for them to be connected. Example: if port1
                                // is physical, vlan10 with set interface port1 maps to port1, and
                                // vlan20 with set interface vlan10 maps through vlan10 to port1 as
                                // well.
                                string strIntefaceName_Ref = node_intf.listValue.Last<string>();

                                string strCurIntfName = strIntefaceName_Ref;

                                // The parent interface is saved before. 
                                if (listIntfName_Type_Physical.Contains(strIntefaceName_Ref))
                                {
                                    dicVlanParent.Add(strIntefaceName, strIntefaceName_Ref);
                                }
                                // The parent interface in this VDOM, but not save before. 
                                else if (dicVlanParent.ContainsKey(strIntefaceName_Ref))
                                {
                                    strCurIntfName = dicVlanParent[strIntefaceName_Ref];
                                    dicVlanParent.Add(strIntefaceName, strCurIntfName);
                                }
                                
                                // The parent interface is in the VDOM, then keep VLAN interfaces. 
                                if (dicVlanCandidate.ContainsKey(strCurIntfName))
                                {
                                    // Reached only by entries in a selected vdom or entries with
                                    // no set vdom line, because unselected entries already
                                    // continued at step 2.
                                    if (isVdomIntf)
                                    {
                                        // Keep them.
                                        dicVlanCandidate.Remove(strCurIntfName);
                                    }
                                    else
                                    {
                                        // No Vdom.  Add port to list to delete. 
                                        listAux.Add(branch);
                                    }
                                }
                            }
                        }
                    }

                    // Add the VLAN that is not in Vdom List.
                    listAux.AddRange(dicVlanCandidate.Values.ToList<FGTNODE>());

                    // Candidates still in dicVlanCandidate were referenced by no kept interface,
                    // and are removed along with the rest.
                    foreach (FGTNODE n in listAux)
                    {
                        RemoveTreeNode(n);
                    }
                }
            }
        }


        /// <summary>
        /// Removes admin entries in the first config system admin block whose set vdom value, with
        /// quotes removed, is not selected. Entries with no set vdom line are kept.
        /// </summary>
        public void CleanupVdom_ConfigSysAdmin(List<string> listSelectedVdom)
        {
            string strActionKeyWord = "config";
            List<string> listValue = new List<string>() { "config", "system", "admin" };

            FGTNODE currentNode = FindTreeNode(this.ConfigRoot, strActionKeyWord, listValue);

            if (currentNode.nNodeType == LORNELIOConstants.Neither)
            {
                return;
            }

            strActionKeyWord = "set";
            List<string> listValue_vdom = new List<string>() { "set", "vdom" };

            List<FGTNODE> listAux = new List<FGTNODE>();

            FGTNODE found;
            string strVDomName;

            foreach (FGTNODE node in currentNode.ChildBranch.listChild)
            {
                if (node.nNodeType == LORNELIOConstants.Root)
                {
                    // 1. set vdom
                    found = LooseFindTreeNode(node.ChildBranch, strActionKeyWord, listValue_vdom);
                    // LooseFindTreeNode takes the first set vdom line anywhere in the entry,
                    // nested blocks included.
                    if (found.nNodeType > LORNELIOConstants.Neither)
                    {
                        strVDomName = found.listValue.Last<string>();
                        strVDomName = MiscUtil.RemoveCharFromStr(strVDomName, '"');

                        if (!listSelectedVdom.Contains(strVDomName))
                        {
                            listAux.Add(node);
                        }
                    }
                }
            }

            foreach (FGTNODE n in listAux)
            {
                RemoveTreeNode(n);
            }

        }

        
        /// <summary>
        /// The vdom cleanup runs first, so interface and admin blocks inside removed vdom entries
        /// are already gone when the later passes search the tree.
        /// </summary>
        public void CleanupVdom(List<string> listSelectedVdom)
        {
            CleanupVdom_ConfigVdom(listSelectedVdom);
            CleanupVdom_ConfigSysIntf(listSelectedVdom);
            CleanupVdom_ConfigSysAdmin(listSelectedVdom);
        }


        /// <summary>
        /// Rewrites the first set hostname line inside the first config system global block,
        /// replacing all of its words. ReplaceHostName("fw1") yields set hostname "fw1". When there
        /// is no hostname line, nothing is added.
        /// </summary>
        public void ReplaceHostName(string strNewHostName)
        {
            string strActionKeyWord = "config";
            List<string> listValue = new List<string>() { "config", "system", "global" };

            FGTNODE currentNode = FindTreeNode(this.ConfigRoot, strActionKeyWord, listValue);

            if (currentNode.nNodeType == LORNELIOConstants.Neither)
            {
                return;
            }

            strActionKeyWord = "set";
            List<string> listKeyValue = new List<string>() { "set", "hostname" };

            FGTNODE found = LooseFindTreeNode(currentNode.ChildBranch, strActionKeyWord, listKeyValue);

            if (found.nNodeType > LORNELIOConstants.Neither)
            {
                // listKeyValue becomes the node's new word list itself, which is why it is built
                // fresh on each call.
                listKeyValue.Add("\"" + strNewHostName + "\"");
                found.listValue = listKeyValue;
            }
        }





        /// <summary>
        /// Runs CleanupVdom only when some existing vdom is not selected. The early return is taken
        /// whenever the two lists hold the same number of names.
        /// </summary>
        public void CleanupVdomConfig(List<string> listSelectedVdom)
        {
            List<string> listVdom = this.CollectVdomList();
            if (listVdom.Count == listSelectedVdom.Count)
            {
                return;
            }

            List<string> listRemoveVdom = TuningUtil.ListSubtract(listVdom, listSelectedVdom);
            if (listRemoveVdom.Count > 0)
            {
                this.CleanupVdom(listSelectedVdom);
            }
        }







        /****************************************************
                 Replace all VDOMs to use name "root"
        ****************************************************/
        public void ReplaceVdomNameByRoot_ConfigVdom(string strOriginalVdom)
        {
            // In each config vdom block, renames the first edit entry exactly matching
            // strOriginalVdom to root. FindTreeNode stops at the first match, so at most one entry
            // per block changes.
            string strActionKeyWord = "config";
            List<string> listValue = new List<string>() { "config", "vdom" };

            List<FGTNODE> listNode = StrictMatchTreeNode(this.ConfigRoot, strActionKeyWord, listValue);

            if (listNode.Count == 0)
            {
                return;
            }

            strActionKeyWord = "edit";
            List<string> listValue_vdom = new List<string>() { "edit", strOriginalVdom };

            foreach (FGTNODE node in listNode)
            {
                if (node.nNodeType == LORNELIOConstants.Root)
                {
                    FGTNODE found = FindTreeNode(node.ChildBranch, strActionKeyWord, listValue_vdom);

                    if (found.nNodeType > LORNELIOConstants.Neither)
                    {
                        found.listValue = new List<string>() { "edit", "root" };
                    }
                }
            }
        }

        public void ReplaceVdomNameByRoot_ConfigSysIntf(string strOriginalVdom)
        {
            string strActionKeyWord = "config";
            List<string> listValue = new List<string>() { "config", "system", "interface" };

            List<FGTNODE> listNode = StrictMatchTreeNode(this.ConfigRoot, strActionKeyWord, listValue);

            if (listNode.Count == 0)
            {
                return;
            }

            strActionKeyWord = "set";
            // The vdom value is matched with its quotes, so only the exact form set vdom "name" is
            // rewritten.
            List<string> listValue_vdom = new List<string>() { "set", "vdom", "\"" + strOriginalVdom + "\"" };

            // Interface names ending in the vdom suffix get that suffix renamed. With
            // strOriginalVdom dmz, "port1.dmz" becomes "port1.root". The closing quote is part of
            // the suffix, so only quoted names match.
            string strIntfNameExtension = "." + strOriginalVdom + "\"";
            string strNewIntfNameExtension = ".root\"";

            // dysnchronize Vlan interface with vdom setting
            foreach (FGTNODE node in listNode)
            {
                if (node.nNodeType == LORNELIOConstants.Root)
                {
                    foreach (FGTNODE branch in node.ChildBranch.listChild)
                    {
                        if (branch.nNodeType == LORNELIOConstants.Root)
                        {
                            string strIntfName = branch.listValue.Last<string>();

                            // change vdom setting  : set vdom
                            FGTNODE found = FindTreeNode(branch.ChildBranch, strActionKeyWord, listValue_vdom);

                            if (found.nNodeType > LORNELIOConstants.Neither)
                            {
                                found.listValue = new List<string>() { "set", "vdom", "\"root\"" };
                            }

                            int nIndex = strIntfName.IndexOf(strIntfNameExtension);

                            // nIndex must be above 0, so a name that begins with the suffix is
                            // left alone. Any text after the suffix is dropped.
                            if (nIndex > 0)
                            {
                                // change vdom setting 
                                strIntfName = strIntfName.Substring(0, nIndex) + strNewIntfNameExtension;
                                branch.listValue = new List<string>() { "edit", strIntfName };
                            }
                        }
                    }
                }
            }
        }
    
        /// <summary>
        /// Points every admin entry that has a set vdom line at root, whatever its current value.
        /// RenameOption changes only the third word, and only when the line has one.
        /// </summary>
        public void ReplaceVdomNameByRoot_ConfigSysAdmin(string strOriginalVdom)
        {
            string strActionKeyWord = "config";
            List<string> listValue = new List<string>() { "config", "system", "admin" };

            FGTNODE currentNode = FindTreeNode(this.ConfigRoot, strActionKeyWord, listValue);

            if (currentNode.nNodeType == LORNELIOConstants.Neither)
            {
                return;
            }

            strActionKeyWord = "set";
            List<string> listValue_vdom = new List<string>() { "set", "vdom"};

            List<FGTNODE> listAux = new List<FGTNODE>();

            FGTNODE found;

            foreach (FGTNODE node in currentNode.ChildBranch.listChild)
            {
                if (node.nNodeType == LORNELIOConstants.Root)
                {
                    // 1. set vdom
                    found = LooseFindTreeNode(node.ChildBranch, strActionKeyWord, listValue_vdom);
                    if (found.nNodeType > LORNELIOConstants.Neither)
                    {
                        this.RenameOption(found, "\"root\"");
                    }
                }
            }
        }


        /// <summary>
        /// Applies the rename to vdom entries, interface entries and admin entries in turn. Each
        /// pass works on its own kind of block.
        /// </summary>
        public void ReplaceVdomNameByRoot(string strOriginalVdom)
        {
            ReplaceVdomNameByRoot_ConfigVdom(strOriginalVdom);
            ReplaceVdomNameByRoot_ConfigSysIntf(strOriginalVdom);
            ReplaceVdomNameByRoot_ConfigSysAdmin(strOriginalVdom);
        }

        
        /************************************************/

        // Replace all interface name in all configuration
        public int ReplaceInterfaceName(FGTOBJECT RootObj, string strKeyword, string strReplace)
        {
            // Replaces strKeyword with strReplace in every line of the subtree that contains it as
            // a whole word, and returns how many lines changed. strReplace must be non-empty,
            // because its first and last characters are read.
            int nTotalCount = 0;
            foreach (FGTNODE node in RootObj.listChild)
            {
                // prevent the Keyword already Mapping; 
                if (node.eModBy == LORNELIONodeModify.FGTNODE_MODBY_MAPPING)
                {
                    // Skipping a marked block also skips all of its children. A name produced by
                    // an earlier call is therefore never mapped again by a later call.
                    continue;
                }

                if (node.listValue.Contains(strKeyword))
                {
                    node.eModBy = LORNELIONodeModify.FGTNODE_MODBY_MAPPING;

                    // Only the first occurrence in a line is replaced, even if the word appears
                    // more than once.
                    int nIndex = node.listValue.IndexOf(strKeyword);
                    if (nIndex != -1)
                    {
                        // The replacement is quoted unless it already starts and ends with a
                        // quote, so port2 becomes "port2".
                        if ((strReplace[0] == '"') && (strReplace[strReplace.Length - 1] == '"'))
                        {
                            node.listValue[nIndex] = strReplace;
                        }
                        else
                        {
                            node.listValue[nIndex] = "\"" + strReplace + "\"";
                        }
                    }
                    ++nTotalCount;
                }

                if (node.nNodeType == LORNELIOConstants.Root)
                {
                    nTotalCount += this.ReplaceInterfaceName(node.ChildBranch, strKeyword, strReplace);
                }
            }

            return nTotalCount;
        }

        /***********************************************/
        

        public void ConfigInterfaceUserInput(Dictionary<string, List<InterfaceMapping>> dicIntfMap, Dictionary<string, List<InterfaceResolve>> dicIntfResolve)
        {
            // Renaming runs first, so ConfigUserInput, which looks up each interface by
            // intf.FGPort in edit lines, sees the names after they have been replaced.
            InterfaceMappingConfig(dicIntfResolve);
            ConfigUserInput(dicIntfMap);
        }

        public void ConfigUserInput(Dictionary<string, List<InterfaceMapping>> dicIntfMap)
        {

            // Applies per-interface user settings from dicIntfMap, keyed by vdom name, inside the
            // first config system interface block.
            string keyword = "config";
            string subkeyword = "edit";
            List<string> listValue = new List<string>() { "config", "system", "interface" };

            FGTNODE Node_Intf = FindTreeNode(this.ConfigRoot, keyword, listValue);
            if (Node_Intf.nNodeType == LORNELIOConstants.Neither)
            {
                return;
            }

            foreach (KeyValuePair<string, List<InterfaceMapping>> iter in dicIntfMap)
            {

                foreach (InterfaceMapping intf in iter.Value)
                {

                    // Mappings without an FGPort, or whose edit entry is not found, are skipped.
                    if (intf.FGPort == null)
                    {
                        continue;
                    }

                    listValue = new List<string>() { "edit", intf.FGPort };
                    FGTNODE Node_Each_Intf = FindTreeNode(Node_Intf.ChildBranch, subkeyword, listValue);
                    if (Node_Each_Intf.nNodeType == LORNELIOConstants.Neither)
                    {
                        continue;
                    }

                    // An interface bound to another vdom is skipped. One with no set vdom line is
                    // updated under any key.
                    string vdom = this.GetInterfaceVdom(Node_Each_Intf);
                    vdom = TuningUtil.RemoveQuota(vdom);
                    if ((vdom.Length > 0) && (vdom != iter.Key))
                    {
                        continue;
                    }

                    // SetInterfaceIP returns the index that SetInterfaceMode uses as the insert
                    // position for a new mode line. An empty IP or Netmask removes the ip line
                    // instead.
                    int ipIndex = this.SetInterfaceIP(Node_Each_Intf, intf.IP, intf.Netmask);

                    this.SetInterfaceAlias(Node_Each_Intf, intf.Alias);

                    if (!String.IsNullOrEmpty(intf.IP) && !String.IsNullOrEmpty(intf.Netmask))
                    {
                        // Mode is forced to static on the caller's mapping object whenever both IP
                        // and Netmask are given.
                        intf.Mode = "static";
                        this.SetInterfaceMode(Node_Each_Intf, intf.Mode, ipIndex);
                    }

                    if (!String.IsNullOrEmpty(intf.Status))
                    {
                        this.SetInterfaceStatus(Node_Each_Intf, intf.Status);
                    }

                    // A type of physical is never written. Any other non-null type is set or
                    // replaced.
                    if (intf.Type != null && intf.Type != "physical")
                    {
                        this.SetInterfaceType(Node_Each_Intf, intf.Type);
                    }

                    // Members are added as a new set member line on each call, without looking for
                    // an existing one.
                    if (intf.AggregateMember != null && intf.AggregateMember.Count > 0)
                    {
                        this.SetInterfaceAggregateMember(Node_Each_Intf, intf.AggregateMember);
                    }

                }

            }
        }

        /// <summary>
        /// Returns the last word of the first set vdom line in the entry, quotes kept, or an empty
        /// string when there is none.
        /// </summary>
        private string GetInterfaceVdom(FGTNODE Node_Intf)
        {
            List<string> listValue = new List<string>() { "set", "vdom" };
            FGTNODE found = LooseFindTreeNode(Node_Intf.ChildBranch, "set", listValue);
            if (found.nNodeType != LORNELIOConstants.Neither)
            {
                return found.listValue.Last<string>();
            }
            return "";
        }

        /// <summary>
        /// Sets or removes an entry's ip line. When both values are given, an existing line with
        /// more than three words has words 2 and 3 replaced and its LocationIndex is returned. A
        /// missing line is created at LastLeafIndex. In every other case -1 is returned.
        /// </summary>
        private int SetInterfaceIP(FGTNODE Node_Intf, string IP, string Netmask)
        {
            int IPIndex = -1;

            List<string> listValue = new List<string>() { "set", "ip" };
            if (!String.IsNullOrEmpty(IP) && !String.IsNullOrEmpty(Netmask))
            {
                FGTNODE found = LooseFindTreeNode(Node_Intf.ChildBranch, "set", listValue);
                if (found.nNodeType == LORNELIOConstants.Neither)
                {
                    listValue.Add(IP);
                    listValue.Add(Netmask);
                    this.CreateLeafNode(Node_Intf, "set", listValue, Node_Intf.LastLeafIndex);
                    IPIndex = Node_Intf.LastLeafIndex;
                }
                else
                {
                    if (found.listValue.Count > 3)
                    {
                        found.listValue[2] = IP;
                        found.listValue[3] = Netmask;
                        IPIndex = found.LocationIndex;
                    }
                }

            }
            else
            {
                this.LooseFindAndRemoveNode(Node_Intf.ChildBranch, "set", listValue);
            }

            return IPIndex;
        }


        /// <summary>
        /// Adds, updates or removes the mode line. A new line is inserted at IPIndex, an existing
        /// line has its third word replaced, and an empty Mode removes the line.
        /// </summary>
        private void SetInterfaceMode(FGTNODE Node_Intf, string Mode, int IPIndex)
        {

            List<string> listValue = new List<string>() { "set", "mode" };

            if (!String.IsNullOrEmpty(Mode))
            {
                FGTNODE found = LooseFindTreeNode(Node_Intf.ChildBranch, "set", listValue);
                if (found.nNodeType == LORNELIOConstants.Neither)
                {
                    listValue.Add(Mode);
                    this.CreateLeafNode(Node_Intf, "set", listValue, IPIndex);
                }
                else
                {
                    if (found.listValue.Count > 2)
                    {
                        found.listValue[2] = Mode;
                    }

                }
            }
            else
            {
                this.LooseFindAndRemoveNode(Node_Intf.ChildBranch, "set", listValue);
            }
        }

        /// <summary>
        /// Adds, updates or removes the alias line. The value is wrapped in quotes unless it
        /// already starts with one, so lan becomes "lan".
        /// </summary>
        private void SetInterfaceAlias(FGTNODE Node_Intf, string Alias)
        {

            List<string> listValue = new List<string>() { "set", "alias" };

            if (!String.IsNullOrEmpty(Alias))
            {
                FGTNODE found = LooseFindTreeNode(Node_Intf.ChildBranch, "set", listValue);

                String strAlias = (Alias[0] == '"' ? Alias : '\"' + Alias + '\"');

                if (found.nNodeType == LORNELIOConstants.Neither)
                {
                    listValue.Add(strAlias);
                    this.CreateLeafNode(Node_Intf, "set", listValue, Node_Intf.LastLeafIndex);
                }
                else
                {
                    if (found.listValue.Count > 2)
                    {
                        found.listValue[2] = strAlias;
                    }

                }
            }
            else
            {
                this.LooseFindAndRemoveNode(Node_Intf.ChildBranch, "set", listValue);
            }
        }

        /// <summary>
        /// Adds a type line at LastLeafIndex, or replaces the third word of the existing one.
        /// </summary>
        private void SetInterfaceType(FGTNODE Node_Intf, string Type)
        {

            List<string> listValue = new List<string>() { "set", "type" };

            FGTNODE found = LooseFindTreeNode(Node_Intf.ChildBranch, "set", listValue);
            if (found.nNodeType == LORNELIOConstants.Neither)
            {
                listValue.Add(Type);
                this.CreateLeafNode(Node_Intf, "set", listValue, Node_Intf.LastLeafIndex);
            }
            else
            {
                if (found.listValue.Count > 2)
                {
                    found.listValue[2] = Type;
                }

            }
        }

        /// <summary>
        /// An existing status line is always overwritten, but a new one is created only for down.
        /// An up status on an entry with no status line therefore adds nothing.
        /// </summary>
        private void SetInterfaceStatus(FGTNODE Node_Intf, string Status)
        {

            List<string> listValue = new List<string>() { "set", "status" };

            FGTNODE found = LooseFindTreeNode(Node_Intf.ChildBranch, "set", listValue);
            if (found.nNodeType == LORNELIOConstants.Neither)
            {
                if (Status == "down")
                {
                    listValue.Add(Status);
                    this.CreateLeafNode(Node_Intf, "set", listValue, Node_Intf.LastLeafIndex);
                }
            }
            else
            {
                if (found.listValue.Count > 2)
                {
                    found.listValue[2] = Status;
                }

            }
        }

        /// <summary>
        /// Writes one set member line listing every member in order, for example set member port3
        /// port4, at LastLeafIndex.
        /// </summary>
        private void SetInterfaceAggregateMember(FGTNODE Node_Intf, List<string> AggregateMember)
        {

            List<string> listValue = new List<string>() { "set", "member" };

            foreach (string member in AggregateMember)
            {
                listValue.Add(member);
            }

            this.CreateLeafNode(Node_Intf, "set", listValue, Node_Intf.LastLeafIndex);
        }



        public void InterfaceMappingConfig(Dictionary<string, List<InterfaceResolve>> dicIntfResolve) {
            // Builds the rename map, prunes unmapped physical interfaces, extends the map to
            // dotted child names, then applies it to the whole tree. Each name replaced at least
            // once is logged.
            Dictionary<string, string> dicFullMapping = GetFullIntfMapping(dicIntfResolve);

            // Handle special naming, remove the invalid names. 
            string strKeyword = "config";
            List<string> listKeyword = new List<string>() { "config", "system", "interface" };

            FGTNODE currentNode = FindTreeNode(this.ConfigRoot, strKeyword, listKeyword);

            // Pruning and extending happen only when the block is found. The final replacement
            // still runs when it is missing.
            if (currentNode.nNodeType == LORNELIOConstants.Root)
            {
                List<FGTNODE> listTodelete = new List<FGTNODE>();

                foreach (FGTNODE branch in currentNode.ChildBranch.listChild)
                {
                    if (branch.nNodeType != LORNELIOConstants.Root)
                    {
                        continue;
                    }

                    String strIntfName = branch.listValue.Last<String>();

                    // An entry without a mapping is removed when it carries an exact set type
                    // physical line. Otherwise, if its name contains a dot after the first
                    // character, it gets a mapping derived from its parent part.
                    if (!dicFullMapping.ContainsKey(strIntfName))
                    {
                        strKeyword = "set";
                        listKeyword = new List<string>() { "set", "type", "physical" };
                        // Exact match anywhere inside the entry, so the line must be exactly set
                        // type physical with no further words.
                        FGTNODE found = FindTreeNode(branch.ChildBranch, strKeyword, listKeyword);
                        if (found.nNodeType == LORNELIOConstants.Field)
                        {
                            listTodelete.Add(branch);
                        } else {
                            // Trace with port1 mapped to "wan1": entry "port1.100" is not a key
                            // and not physical, and the dot is found. The unquoted name splits
                            // into port1 and 100, port1 is found in the map, and "port1.100" is
                            // mapped to "wan1.100".
                            int nIndex = strIntfName.IndexOf('.');
                            if (nIndex > 0) {
                                String strPureIntfName = TuningUtil.RemoveQuota(strIntfName);                        
                                String[] listStr = strPureIntfName.Split('.');

                                String strTranslated;

                                // The parent part is looked up quoted first, then bare, since map
                                // keys are OrigName values exactly as written.
                                String strParent = "\"" + listStr[0] + "\"";
                                if (dicFullMapping.ContainsKey(strParent) || dicFullMapping.ContainsKey(listStr[0]))
                                {
                                    if (dicFullMapping.ContainsKey(strParent))
                                    {
                                        strTranslated = TuningUtil.RemoveQuota(dicFullMapping[strParent]);
                                    }
                                    else
                                    {
                                        strTranslated = TuningUtil.RemoveQuota(dicFullMapping[listStr[0]]);
                                    }

                                    // Replace swaps every occurrence of the parent text in the
                                    // name, not only the leading part.
                                    String strTransPortName = strPureIntfName.Replace(listStr[0], strTranslated);


                                    // Adding to dicFullMapping here does not disturb the
                                    // enumeration, which runs over listChild, not over the
                                    // dictionary.
                                    dicFullMapping.Add(strIntfName, "\"" + strTransPortName + "\"");
                                }
                            }
                        }
                    }
                }

                // Removal waits until the loop ends, so listChild is not changed while it is being
                // enumerated.
                if (listTodelete.Count > 0)
                {
                    foreach (FGTNODE node in listTodelete)
                    {
                        RemoveTreeNode(node);
                    }
                }
            }

            // Every map key starts at 0. The replacement pass increments these counters and needs
            // every key to be present.
            Dictionary<string, int> dicCount = new Dictionary<string, int>();
            foreach (string strName in dicFullMapping.Keys)
            {
                dicCount.Add(strName, 0);
            }

            ReplaceInterfaceName(this.ConfigRoot, dicFullMapping, dicCount);

            foreach (KeyValuePair<string, int> iter in dicCount)
            {
                if (iter.Value > 0) {
                    // Only names that were actually replaced are logged, together with their
                    // count.
                    ConverterManager.Instance.CurrentLogger.Info("Replace interface name \"" + iter.Key + "\" to \"" + dicFullMapping[iter.Key] + "\" : " + Convert.ToString(iter.Value));
                }
            }
        }

        /// <summary>
        /// Applies the map to edit names (word 1 of edit blocks) and to every word from index 2
        /// onward of set lines, recursing into all blocks. Config, unset and comment lines are left
        /// unchanged. Each replacement increments the counter of the key that matched.
        /// </summary>
        public void ReplaceInterfaceName(FGTOBJECT Root, Dictionary<string, string> dicMapping, Dictionary<string, int> dicCount)
        {
            if ((Root.listChild == null) || (Root.listChild.Count == 0))
            {
                return;
            }

            foreach (FGTNODE node in Root.listChild)
            {
                // edit <interface_name>
                if (node.nNodeType == LORNELIOConstants.Root && node.strKey == "edit")
                {
                    // An edit line with only one word has no name to map.
                    if (node.listValue.Count > 1)
                    {
                        string strIntfName = GetIntfNameIfMatched(dicMapping, dicCount, node.listValue[1]);
                        if (!String.IsNullOrEmpty(strIntfName))
                        {
                            node.listValue[1] = strIntfName;
                        }
                    }
                }
                else if ((node.nNodeType == LORNELIOConstants.Field) && (node.strKey == "set") && (node.listValue.Count > 2))
                {
                    for (int i = 2; i < node.listValue.Count; ++i)
                    {
                        string strIntfName = GetIntfNameIfMatched(dicMapping, dicCount, node.listValue[i]);
                        if (!String.IsNullOrEmpty(strIntfName))
                        {
                            node.listValue[i] = strIntfName;
                        }
                    }
                }

                if (node.nNodeType == LORNELIOConstants.Root)
                {
                    ReplaceInterfaceName(node.ChildBranch, dicMapping, dicCount);
                }
            }

            return;
        }

        /// <summary>
        /// Flattens every vdom's resolutions into one OrigName-to-MapName map. An empty MapName
        /// falls back to OrigName, and the mapped value, also written back to intf.MapName, always
        /// ends up wrapped in quotes. The same OrigName in two vdoms makes Dictionary.Add throw
        /// ArgumentException.
        /// </summary>
        private Dictionary<string, string> GetFullIntfMapping(Dictionary<string, List<InterfaceResolve>> dicIntfResolve)
        {
            Dictionary<string, string> dicFullMapping = new Dictionary<string, string>();

            foreach (KeyValuePair<string, List<InterfaceResolve>> iterVisitor in dicIntfResolve)
            {
                if (iterVisitor.Value.Count > 0)
                {
                    foreach (InterfaceResolve intf in iterVisitor.Value)
                    {
                        if (String.IsNullOrEmpty(intf.MapName))
                        {
                            intf.MapName = intf.OrigName;
                        }

                        if (intf.MapName[0] != '\"' || intf.MapName[intf.MapName.Length - 1] != '\"')
                        {
                            intf.MapName = '\"' + intf.MapName + '\"';
                        }

                        dicFullMapping.Add(intf.OrigName, intf.MapName);
                    }
                }
            }

            return dicFullMapping;
        }


        /// <summary>
        /// Looks up OrigStr as written, then again after TuningUtil.RemoveQuota. Returns the mapped
        /// value, or an empty string when neither form is a key. The counter of the key that
        /// matched goes up by one.
        /// </summary>
        public string GetIntfNameIfMatched(Dictionary<string, string> dicMapping, Dictionary<string, int> dicCount, string OrigStr)
        {
            String strPureIntfName = "";
            if (dicMapping.ContainsKey(OrigStr))
            {
                // dicCount must already hold the matched key, or the indexer throws
                // KeyNotFoundException.
                dicCount[OrigStr] = dicCount[OrigStr] + 1;
                return dicMapping[OrigStr];
            }

            strPureIntfName = TuningUtil.RemoveQuota(OrigStr);
            if (dicMapping.ContainsKey(strPureIntfName))
            {
                dicCount[strPureIntfName] = dicCount[strPureIntfName] + 1;
                return dicMapping[strPureIntfName];
            }

            return "";
        }

        /// <summary>
        /// In every interface block, drops each entry's exact set type physical line. Entries typed
        /// unspecified lose that line, plus their first mtu, mtu-override, alias, auth-type and
        /// macaddr lines.
        /// </summary>
        public void RemovePhyscalIntfTypeSetting()
        {
            string strActionKeyWord = "config";
            List<string> listValue = new List<string>() { "config", "system", "interface" };

            List<FGTNODE> listNode = StrictMatchTreeNode(this.ConfigRoot, strActionKeyWord, listValue);

            if (listNode.Count == 0)
            {
                return;
            }

            strActionKeyWord = "set";
            List<string> listValue_type_physical = new List<string>() { "set", "type", "physical" };
            List<string> listValue_type_unspecified = new List<string>() { "set", "type", "unspecified" };
            List<string> listValue_mtu = new List<string> { "set", "mtu" };
            List<string> listValue_mtu_override = new List<string> { "set", "mtu-override" };
            List<string> listValue_alias = new List<string> { "set", "alias" };
            List<string> listValue_auth_type = new List<string> { "set", "auth-type" };
            List<string> listValue_macaddr = new List<string> { "set", "macaddr" };

            foreach (FGTNODE node in listNode)
            {
                foreach (FGTNODE branch in node.ChildBranch.listChild)
                {
                    if (branch.nNodeType == LORNELIOConstants.Root)
                    {
                        // 2. set type
                        FindAndRemoveNode(branch.ChildBranch, strActionKeyWord, listValue_type_physical);

                        FGTNODE nodeType_Unspecified = FindTreeNode(branch.ChildBranch, strActionKeyWord, listValue_type_unspecified);
                        if (nodeType_Unspecified.nNodeType > LORNELIOConstants.Neither)
                        {
                            RemoveTreeNode(nodeType_Unspecified);
                            LooseFindAndRemoveNode(branch.ChildBranch, strActionKeyWord, listValue_mtu);
                            LooseFindAndRemoveNode(branch.ChildBranch, strActionKeyWord, listValue_mtu_override);
                            LooseFindAndRemoveNode(branch.ChildBranch, strActionKeyWord, listValue_alias);
                            LooseFindAndRemoveNode(branch.ChildBranch, strActionKeyWord, listValue_auth_type);
                            LooseFindAndRemoveNode(branch.ChildBranch, strActionKeyWord, listValue_macaddr);
                        }


                    }
                }
            }

        }

        /// <summary>
        /// Removes the first set uuid line of every entry in address, address6, vip, ippool and
        /// policy blocks, wherever those blocks occur. LooseFindAndRemoveNode matches any uuid
        /// value.
        /// </summary>
        public void RemoveUUIDSetting()
        {
            string strActionKeyWord = "config";
            List<string> listValue = new List<string>() { "config", "firewall", "address" };

            List<FGTNODE> listNode = StrictMatchTreeNode(this.ConfigRoot, strActionKeyWord, listValue);

            if (listNode.Count > 0)
            {
                strActionKeyWord = "set";
                List<string> listKeyValue = new List<string> { "set", "uuid" };

                foreach (FGTNODE node in listNode)
                {
                    foreach (FGTNODE branch in node.ChildBranch.listChild)
                    {
                        if (branch.nNodeType == LORNELIOConstants.Root)
                        {
                            LooseFindAndRemoveNode(branch.ChildBranch, strActionKeyWord, listKeyValue);
                        }
                    }
                }
            }

            
            // IPv6
            strActionKeyWord = "config";
            listValue = new List<string>() { "config", "firewall", "address6" };

            listNode = StrictMatchTreeNode(this.ConfigRoot, strActionKeyWord, listValue);

            if (listNode.Count > 0)
            {
                strActionKeyWord = "set";
                List<string> listKeyValue = new List<string> { "set", "uuid" };

                foreach (FGTNODE node in listNode)
                {
                    foreach (FGTNODE branch in node.ChildBranch.listChild)
                    {
                        if (branch.nNodeType == LORNELIOConstants.Root)
                        {
                            LooseFindAndRemoveNode(branch.ChildBranch, strActionKeyWord, listKeyValue);
                        }
                    }
                }
            }


            // VIP
            strActionKeyWord = "config"; 
            listValue = new List<string>() { "config", "firewall", "vip" };

            listNode = StrictMatchTreeNode(this.ConfigRoot, strActionKeyWord, listValue);

            if (listNode.Count > 0)
            {
                strActionKeyWord = "set";
                List<string> listKeyValue = new List<string> { "set", "uuid" };

                foreach (FGTNODE node in listNode)
                {
                    foreach (FGTNODE branch in node.ChildBranch.listChild)
                    {
                        if (branch.nNodeType == LORNELIOConstants.Root)
                        {
                            LooseFindAndRemoveNode(branch.ChildBranch, strActionKeyWord, listKeyValue);
                        }
                    }
                }
            }

            
            // IPPool
            strActionKeyWord = "config";
            listValue = new List<string>() { "config", "firewall", "ippool" };

            listNode = StrictMatchTreeNode(this.ConfigRoot, strActionKeyWord, listValue);

            if (listNode.Count > 0)
            {
                strActionKeyWord = "set";
                List<string> listKeyValue = new List<string> { "set", "uuid" };

                foreach (FGTNODE node in listNode)
                {
                    foreach (FGTNODE branch in node.ChildBranch.listChild)
                    {
                        if (branch.nNodeType == LORNELIOConstants.Root)
                        {
                            LooseFindAndRemoveNode(branch.ChildBranch, strActionKeyWord, listKeyValue);
                        }
                    }
                }
            }

            
            // Policy
            strActionKeyWord = "config";
            listValue = new List<string>() { "config", "firewall", "policy" };

            listNode = StrictMatchTreeNode(this.ConfigRoot, strActionKeyWord, listValue);

            if (listNode.Count > 0)
            {
                strActionKeyWord = "set";
                List<string> listKeyValue = new List<string> { "set", "uuid" };

                foreach (FGTNODE node in listNode)
                {
                    foreach (FGTNODE branch in node.ChildBranch.listChild)
                    {
                        if (branch.nNodeType == LORNELIOConstants.Root)
                        {
                            LooseFindAndRemoveNode(branch.ChildBranch, strActionKeyWord, listKeyValue);
                        }
                    }
                }
            }

            
        }

        /// <summary>
        /// Removes the first set password line from the edit "admin" entry of each config system
        /// admin block.
        /// </summary>
        public void ResetAdminPassword()
        {
            string strActionKeyWord = "config";
            List<string> listValue = new List<string>() { "config", "system", "admin" };
            List<FGTNODE> listNode = StrictMatchTreeNode(this.ConfigRoot, strActionKeyWord, listValue);
            if (listNode.Count > 0)
            {
                foreach (FGTNODE node in listNode)
                {
                    // find admin node
                    strActionKeyWord = "config";
                    listValue = new List<string>() { "set", "password" };
                    // The name is matched with its quotes, so an admin written without quotes is
                    // not found.
                    FGTNODE node_admin = FindBranchNodeEdit(node.ChildBranch, "\"admin\"");
                    if (node_admin.nNodeType == LORNELIOConstants.Root)
                    {
                        LooseFindAndRemoveNode(node_admin.ChildBranch, "set", listValue);
                    }
                }
            }
        }

        /// <summary>
        /// From the first config system global block, removes the first admin-maintainer line and
        /// the first admin-server-cert line. From the first config system admin block, removes the
        /// whole edit "admin" entry together with its contents.
        /// </summary>
        public void RemoveAdminSettings()
        {
            // remove admin profile interface list  : set admin-maintainer enable
            string strActionKeyWord = "config";
            string strSubActionKeyWord = "set";
            string strSubActionKeyWord_edit = "edit";

            // config system global 
            //    	set admin-maintainer enable
            //        set admin-server-cert "Garleto_Factory"
            //	end
            List<string> listValue = new List<string>() { "config", "system", "global" };
            FGTNODE Node_Global = FindTreeNode(this.ConfigRoot, strActionKeyWord, listValue);
            if (Node_Global.nNodeType == LORNELIOConstants.Root && Node_Global.ChildBranch.listChild.Count > 0)
            {
                listValue = new List<string> { "set", "admin-maintainer" };
                this.LooseFindAndRemoveNode(Node_Global.ChildBranch, strSubActionKeyWord, listValue);

                listValue = new List<string> { "set", "admin-server-cert" };
                this.LooseFindAndRemoveNode(Node_Global.ChildBranch, strSubActionKeyWord, listValue);
            }


            // config system admin 
            //    	edit "admin"
            //	end
            //
            List<string> listValue_ = new List<string>() { "config", "system", "admin" };
            FGTNODE Node_Admin = FindTreeNode(this.ConfigRoot, strActionKeyWord, listValue_);
            if (Node_Admin.nNodeType == LORNELIOConstants.Root && Node_Admin.ChildBranch.listChild.Count > 0)
            {
                listValue_ = new List<string> { "edit", "\"admin\"" };
                // A loose match on the edit keyword and name, so the entry is found whatever
                // follows the name on its line.
                this.LooseFindAndRemoveNode(Node_Admin.ChildBranch, strSubActionKeyWord_edit, listValue_);
            }
        }

        /// <summary>
        /// Removes the first config wireless-controller wtp block along with all of its entries.
        /// </summary>
        public void RemoveWirelessControllerWtp()
        {
            string strActionKeyWord = "config";
            List<string> listValue = new List<string>() { "config", "wireless-controller", "wtp" };

            FGTNODE found = FindTreeNode(this.ConfigRoot, strActionKeyWord, listValue);

            if (found.nNodeType == LORNELIOConstants.Neither)
            {
                return;
            }

            RemoveTreeNode(found);

        }


        /// <summary>
        /// Appends outputFile's top-level lines to this tree after a marker comment. outputFile's
        /// own header comments are removed first, so only this tree's headers remain.
        /// </summary>
        public void AppendOutputFile(GaldaviaGate outputFile)
        {
            if (outputFile.NodeConfigVersion != null)
            {
                outputFile.RemoveTreeNode(outputFile.NodeConfigVersion);
            }

            if (outputFile.NodeFileVersion != null)
            {
                outputFile.RemoveTreeNode(outputFile.NodeFileVersion);
            }

            if (outputFile.NodeBuildNo != null)
            {
                outputFile.RemoveTreeNode(outputFile.NodeBuildNo);
            }

            if (outputFile.NodeVdomNo != null)
            {
                outputFile.RemoveTreeNode(outputFile.NodeVdomNo);
            }

            // Joined with \n, this text is "\n#migrated config starts\n\n". ReadConfigFile reads
            // it as three lines: blank, the comment, blank.
            string[] source = { "", 
                                "#migrated config starts", 
                                "",
                                ""
                              };

            FGTOBJECT LORNELIOObj = new FGTOBJECT();
            LORNELIOObj.height = 0;
            LORNELIOObj.listChild = new List<FGTNODE>();

            string joinedByLines = string.Join("\n", source);

            byte[] byteArray = Encoding.UTF8.GetBytes(joinedByLines);
            MemoryStream stream = new MemoryStream(byteArray);
            StreamReader inStream = new StreamReader(stream);

            // Parsing the literal through ReadConfigFile also reports each line to the convert
            // job. The comment is passed to CollectCongifInfo, which ignores it because it matches
            // no header pattern.
            this.ReadConfigFile(inStream, LORNELIOObj);

            foreach (FGTNODE node in LORNELIOObj.listChild)
            {
                this.ConfigRoot.listChild.Add(node);
                node.ParentBranch = this.ConfigRoot;
            }

            // Nodes are moved by reference, not cloned. Their ParentBranch now points here, while
            // outputFile's root list still lists them.
            foreach (FGTNODE node in outputFile.ConfigRoot.listChild)
            {
                this.ConfigRoot.listChild.Add(node);
                node.ParentBranch = this.ConfigRoot;
            }
        }


        /// <summary>
        /// Applies each rule at the plain line reached by following its configTrace from the top
        /// level. Add inserts a sibling line after it, Delete removes it, and Modify rewrites it. A
        /// trace that reaches no line is written to the error log and the conversion log instead.
        /// </summary>
        public void ApplyRuleSet(List<AdditionalRule> ruleList)
        {
            foreach (AdditionalRule iter in ruleList)
            {
                string[] expression = iter.configTrace.ToArray();
                // GetLeafNode returns null when the trace matches nothing, which selects the error
                // branches below.
                FGTNODE node = GetLeafNode(expression);

                if (iter.actionType == RuleActionType.Add)
                {
                    if (node != null)
                    {
                        InsertTreeNode(node, iter.setKey, iter.setValue);
                    }
                    else 
                    {
                        // Used only for the message: the last trace step is rebuilt from its first
                        // word plus setKey and setValue. For example, "set admintimeout 5" with
                        // key timezone and value 12 is shown as "set timezone 12".
                        String strCommand = expression[expression.Length - 1];
                        List<String> listWord = ReadLineWord(strCommand);
                        // "set OPTION VALUE"
                        String strNewCommand = listWord[0] + " " + iter.setKey + " " + iter.setValue;

                        expression[expression.Length - 1] = strNewCommand;

                        String strWholeGot = "";
                        if (this.CurrentVdom != "")
                        {
                            strWholeGot = "Splited vdom \"" + this.CurrentVdom + "\": cannot apply insert rule \"" + string.Join(" -> ", expression) + "\"";
                        }
                        else
                        {
                            strWholeGot = "Cannot apply insert rule \"" + string.Join(" -> ", expression) + "\"";
                        }

                        ConverterManager.Instance.CurrentLogger.Error(strWholeGot);

                        ConversionLog extra = new ConversionLog(
                            5, DateTime.Now.ToShortTimeString(), "Policy", strWholeGot, "");

                        ConverterManager.Instance.ConversionLogs.AddLog(
                            ConverterManager.Instance.GetCurrentDomain(), "Other", extra);
                    }

                }
                else if (iter.actionType == RuleActionType.Delete)
                {
                    if (node != null)
                    {
                        RemoveTreeNode(node);
                    }
                    else
                    {
                        string strWholeGot = "";
                        if (this.CurrentVdom != "")
                        {
                            strWholeGot = "Splited vdom \"" + this.CurrentVdom + "\": cannot apply delete rule \"" + string.Join(" -> ", expression) + "\"";
                        }
                        else
                        {
                            strWholeGot = "Cannot apply delete rule \"" + string.Join(" -> ", expression) + "\"";
                        }

                        ConverterManager.Instance.CurrentLogger.Error(strWholeGot);

                        ConversionLog extra = new ConversionLog(
                            5, DateTime.Now.ToShortTimeString(), "Policy", strWholeGot, "");

                        ConverterManager.Instance.ConversionLogs.AddLog(
                            ConverterManager.Instance.GetCurrentDomain(), "Other", extra);
                    }
                }
                else if (iter.actionType == RuleActionType.Modify)
                {
                    if (node != null)
                    {
                        ModifyTreeNode(node, iter.setKey, iter.setValue);
                    }
                    else
                    {
                        string strWholeGot = "";
                        if (this.CurrentVdom != "")
                        {
                            strWholeGot = "Splited vdom \"" + this.CurrentVdom + "\": cannot apply modify rule \"" + string.Join(" -> ", expression) + "\"";
                        }
                        else
                        {
                            strWholeGot = "Cannot apply modify rule \"" + string.Join(" -> ", expression) + "\"";
                        }

                        ConverterManager.Instance.CurrentLogger.Error(strWholeGot);

                        ConversionLog extra = new ConversionLog(
                            5, DateTime.Now.ToShortTimeString(), "Policy", strWholeGot, "");

                        ConverterManager.Instance.ConversionLogs.AddLog(
                            ConverterManager.Instance.GetCurrentDomain(), "Other", extra);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the unquoted hostname from the direct children of the first config system global
        /// block, or an empty string. GetListWord joins words from every matching line, so the name
        /// is used only when exactly one word follows set hostname across all of them.
        /// </summary>
        public string CollectHostname()
        {
            string hostname = "";
            string keyword = "config";
            List<string> config_system_global = new List<string>() { "config", "system", "global" };

            FGTNODE foundNode = FindTreeNode(this.ConfigRoot, keyword, config_system_global);

            if ((foundNode.nNodeType == LORNELIOConstants.Root) && (foundNode.ChildBranch.listChild.Count > 0))
            {
                List<string> listWord = new List<string>();
                listWord.Add("set");
                listWord.Add("hostname");

                List<string> HostnameWord = new List<string>();
                HostnameWord = GetListWord(foundNode.ChildBranch, listWord);
                if (HostnameWord.Count == 1)
                {
                    hostname = TuningUtil.RemoveQuota(HostnameWord[0]);
                }
            }

            return hostname;
        }

        // List all Vdom
        public List<string> CollectVdomList()
        {
            // Vdom names come from the two-word edit entries of the first config vdom block, in
            // file order, with duplicates dropped and quotes kept. A null ConfigRoot gives an
            // empty list.
            List<string> listVdom = new List<string>();
            if (this.ConfigRoot != null)
            {
                string strKeyWord = "config";
                List<string> listValue = new List<string>() { "config", "vdom" };
                FGTNODE foundNode = FindTreeNode(this.ConfigRoot, strKeyWord, listValue);

                if (foundNode.nNodeType == LORNELIOConstants.Root)
                {
                    if (foundNode.ChildBranch.listChild.Count > 0)
                    {
                        // edit <vdom_name>
                        // XXXXXXX
                        // next
                        foreach (FGTNODE node in foundNode.ChildBranch.listChild)
                        {
                            if (node.strKey.Equals("edit"))
                            {

                                // An edit line with more or fewer than two words is logged with
                                // its indentation rebuilt, and is skipped.
                                if (node.listValue.Count == 2)
                                {
                                    string vdomName = node.listValue[1];

                                    if (!listVdom.Contains(vdomName))
                                    {
                                        listVdom.Add(vdomName);
                                    }
                                }
                                else
                                {
                                    string strLine = new string(' ', node.nLeadingSpace);
                                    strLine += String.Join(" ", node.listValue.ToArray());
                                    strLine += new string(' ', node.nAppendingSpace);

                                    ConverterManager.Instance.CurrentLogger.Error("Parse vdom line error: " + strLine);
                                }
                            }


                        }
                    }
                }
                else
                {
                    // root is added only when there is no config vdom block at all. A block that
                    // exists but is empty gives an empty list.
                    if (!listVdom.Contains("root"))
                    {
                        listVdom.Add("root");
                    }
                }
            }

            return listVdom;
        }

        /// <summary>
        /// Copies one interface's settings into intf, reading only the direct children of its edit
        /// branch; nested blocks are not read. Always returns 0.
        /// </summary>
        public int CollectInterfaceAttribute(FGTOBJECT intf_node, InterfaceMapping intf)
        {
            // 1. collect IP address information
            List<string> listValue = new List<string> { "set", "ip" };

            List<string> strIPAddress = GetListWord(intf_node, listValue);
            // Exactly two words are required, and each is kept only if TuningUtil.IsIPAddress
            // accepts it. Two set ip lines would give four words and leave both fields unset.
            if (strIPAddress.Count == 2)
            {
                string strIP = strIPAddress[0];
                string strNetmask = strIPAddress[1];

                if (TuningUtil.IsIPAddress(strIP))
                {
                    intf.IP = strIP;
                }

                if (TuningUtil.IsIPAddress(strNetmask))
                {
                    intf.Netmask = strNetmask;
                }
            }


            // 2. collect vdom information
            listValue = new List<string> { "set", "vdom" };

            List<string> strVdom = GetListWord(intf_node, listValue);
            // The vdom name goes through TuningUtil.RemoveQuota here, unlike in the VLAN overload,
            // which keeps it as written.
            if (strVdom.Count == 1)
            {
                intf.Vdom = TuningUtil.RemoveQuota(strVdom[0]);
            }
            else
            {
                // Entries without a vdom line are counted under root.
                intf.Vdom = "root";
            }


            // 3. collect status information, in match with inpoirt feature of GaldaviaManager
            listValue = new List<string> { "set", "status" };

            List<string> listInterfaceStatus = GetListWord(intf_node, listValue);
            if (listInterfaceStatus.Count == 1)
            {
                intf.Status = listInterfaceStatus[0];
            }
            else
            {
                intf.Status = "up"; // As default, GaldaviaManager use up 
            }


            // 4. collect type, 10g introduce aggregate          
            listValue = new List<string> { "set", "type" };

            List<string> listInterfaceType = GetListWord(intf_node, listValue);
            if (listInterfaceType.Count == 1)
            {
                intf.Type = listInterfaceType[0];
            }


            // 5. alias information. (aka.  Description. ) 
            listValue = new List<string> { "set", "alias" };

            List<string> listAlias = GetListWord(intf_node, listValue);
            if (listAlias.Count == 1)
            {
                intf.Alias = listAlias[0];
            }


            // 6. Vlan interface parent
            listValue = new List<string> { "set", "interface" };

            List<string> listParent = GetListWord(intf_node, listValue);
            if (listParent.Count == 1)
            {
                intf.VlanIF = listParent[0];
            }


            // 7. Vlan tag
            listValue = new List<string> { "set", "vlanid" };

            List<string> listTag = GetListWord(intf_node, listValue);
            if (listTag.Count == 1)
            {
                intf.VlanID = listTag[0];
            }


            // 8. allowaccess. (current protocol, http, https, ping, telnet) 
            listValue = new List<string> { "set", "allowaccess" };

            List<string> listAllowAccess = GetListWord(intf_node, listValue);
            // All allowaccess words are joined with single spaces, for example ping https ssh.
            if (listAllowAccess.Count > 0)
            {
                intf.AllowAccess = string.Join(" ", listAllowAccess.ToArray());
            }

            return 0;
        }

        /// <summary>
        /// VLAN variant of the same reads, filling a VLanLoopback. The vdom is returned through the
        /// out parameter with its quotes kept and defaults to root. Status has no default here, and
        /// type and allowaccess are not read.
        /// </summary>
        public int CollectInterfaceAttribute(FGTOBJECT intf_node, VLanLoopback intf, out string vdom)
        {
            // 1. collect IP address information
            List<string> listValue = new List<string> { "set", "ip" };

            List<string> strIPAddress = GetListWord(intf_node, listValue);
            if (strIPAddress.Count == 2)
            {
                string strIP = strIPAddress[0];
                string strNetmask = strIPAddress[1];

                if (TuningUtil.IsIPAddress(strIP))
                {
                    intf.IP = strIP;
                }

                if (TuningUtil.IsIPAddress(strNetmask))
                {
                    intf.NetMask = strNetmask;
                }
            }

            // 2. collect vdom information
            listValue = new List<string> { "set", "vdom" };

            List<string> strVdom = GetListWord(intf_node, listValue);
            if (strVdom.Count == 1)
            {
                vdom = strVdom[0];
            }
            else
            {
                vdom = "root";
            }


            // 3. collect status information, in match with inpoirt feature of GaldaviaManager
            listValue = new List<string> { "set", "status" };

            List<string> listInterfaceStatus = GetListWord(intf_node, listValue);
            if (listInterfaceStatus.Count == 1)
            {
                intf.Status = listInterfaceStatus[0];
            }


            // 5. alias information. (aka.  Description. ) 
            listValue = new List<string> { "set", "alias" };

            List<string> listAlias = GetListWord(intf_node, listValue);
            if (listAlias.Count == 1)
            {
                intf.Alias = listAlias[0];
            }


            // 6. Vlan interface parent
            listValue = new List<string> { "set", "interface" };

            List<string> listParent = GetListWord(intf_node, listValue);
            if (listParent.Count == 1)
            {
                intf.Interface = listParent[0];
            }


            // 7. Vlan tag
            listValue = new List<string> { "set", "vlanid" };

            List<string> listTag = GetListWord(intf_node, listValue);
            if (listTag.Count == 1)
            {
                intf.VLanID = listTag[0];
            }

            return 0;
        }


        /// <summary>
        /// Gathers physical and switch-type interfaces from every config system interface block,
        /// grouped by vdom. An interface name seen again updates the stored entry through
        /// UpdateIntfaceAttribute instead of adding a second one.
        /// </summary>
        public Dictionary<string, List<InterfaceMapping>> CollectInterfaceList()
        {
            Dictionary<string, List<InterfaceMapping>> dicIntf = new Dictionary<string, List<InterfaceMapping>>();

            string strKeyWord = "config";
            List<string> listValue = new List<string>() { "config", "system", "interface" };
            List<FGTNODE> listNode = StrictMatchTreeNode(this.ConfigRoot, strKeyWord, listValue);

            if (listNode.Count == 0)
            {
                return dicIntf;
            }



            foreach (FGTNODE node in listNode)
            {
                if (node.nNodeType == LORNELIOConstants.Root)
                {
                    foreach (FGTNODE branch in node.ChildBranch.listChild)
                    {
                        // edit <interface_name>
                        // XXXXXXX
                        // next
                        if (!branch.strKey.Equals("edit"))
                        {
                            continue;
                        }

                        if (branch.listValue.Count == 2 && branch.nNodeType == LORNELIOConstants.Root)
                        {
                            if (IsPhysicalOrSwitch(branch))
                            {
                                InterfaceMapping intf = new InterfaceMapping();
                                intf.OrigName = branch.listValue[1];
                                // MapName starts out equal to OrigName, the edit name as written.
                                intf.MapName = branch.listValue[1];

                                this.CollectInterfaceAttribute(branch.ChildBranch, intf);

                                // The update only searches the list for intf.Vdom. A repeat under
                                // a different vdom therefore changes nothing and is not added
                                // either.
                                if (!IsFirstAppearance(intf.OrigName, dicIntf))
                                {
                                    // Update the informattion
                                    UpdateIntfaceAttribute(intf, dicIntf);
                                }
                                else
                                {
                                    if (!dicIntf.ContainsKey(intf.Vdom))
                                    {
                                        dicIntf.Add(intf.Vdom, new List<InterfaceMapping>());
                                    }

                                    dicIntf[intf.Vdom].Add(intf);
                                }
                            }
                        }
                        else
                        {
                            // Non-edit children, such as the closing end, were skipped above. An
                            // edit line that is not a two-word block is logged here.
                            string strLine = new string(' ', branch.nLeadingSpace);
                            strLine += String.Join(" ", branch.listValue.ToArray());
                            strLine += new string(' ', branch.nAppendingSpace);

                            ConverterManager.Instance.CurrentLogger.Error("Parse interface line error: " + strLine);
                        }
                    }
                }
            }

            return dicIntf;
        }

        /// <summary>
        /// Gathers VLAN interfaces from the first config system interface block only, grouped by
        /// vdom as written. A repeated name is skipped, whereas CollectInterfaceList merges
        /// repeats.
        /// </summary>
        public Dictionary<string, List<VLanLoopback>> CollectVLanList()
        {
            Dictionary<string, List<VLanLoopback>> dicVLan = new Dictionary<string, List<VLanLoopback>>();

            string strKeyWord = "config";
            List<string> listValue = new List<string>() { "config", "system", "interface" };

            FGTNODE foundNode = FindTreeNode(this.ConfigRoot, strKeyWord, listValue);

            if (foundNode.nNodeType != LORNELIOConstants.Root)
            {
                return dicVLan;
            }

            foreach (FGTNODE branch in foundNode.ChildBranch.listChild)
            {
                // edit <interface_name>
                // XXXXXXX
                // next
                if (!branch.strKey.Equals("edit"))
                {
                    continue;
                }

                if (branch.listValue.Count == 2 && branch.nNodeType == LORNELIOConstants.Root)
                {
                    // filter out interfaces that is not Vlan
                    if (!this.IsVLan(branch))
                    {
                        continue;
                    }

                    VLanLoopback intf = new VLanLoopback();
                    intf.Name = branch.listValue[1];

                    if (!IsFirstAppearance(intf.Name, dicVLan))
                    {
                        continue;
                    }

                    string strVdomName;
                    // Attributes are read only on a name's first appearance, so the first
                    // definition of a name wins.
                    this.CollectInterfaceAttribute(branch.ChildBranch, intf, out strVdomName);

                    if (!dicVLan.ContainsKey(strVdomName))
                    {
                        dicVLan.Add(strVdomName, new List<VLanLoopback>());
                    }

                    dicVLan[strVdomName].Add(intf);
                }
                else
                {
                    string strLine = new string(' ', branch.nLeadingSpace);
                    strLine += String.Join(" ", branch.listValue.ToArray());
                    strLine += new string(' ', branch.nAppendingSpace);

                    ConverterManager.Instance.CurrentLogger.Error("Parse interface line error: " + strLine);
                }
            }


            return dicVLan;
        }

        /// <summary>
        /// With a set type line, returns true only for physical, hard-switch, vap-switch or switch.
        /// Without one, returns true unless the entry has a set vlanid line. Both searches take the
        /// first match anywhere in the entry.
        /// </summary>
        public bool IsPhysicalOrSwitch(FGTNODE Node_Intf)
        {
            string str = "set";
            List<string> listValue = new List<string>() { "set", "type" };
            FGTNODE found = LooseFindTreeNode(Node_Intf.ChildBranch, str, listValue);
            if (found.nNodeType > LORNELIOConstants.Neither)
            {
                string strType = found.listValue.Last<string>();
                if (strType == "physical" || strType == "hard-switch" || strType == "vap-switch" || strType == "switch")
                {
                    return true;
                }

                return false;
            }

            listValue = new List<string>() { "set", "vlanid" };
            found = LooseFindTreeNode(Node_Intf.ChildBranch, str, listValue);
            if (found.nNodeType <= LORNELIOConstants.Neither)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Counterpart of IsPhysicalOrSwitch for VLANs: true for type vlan, or for no type line but
        /// a vlanid line. For an entry with no type line, exactly one of the two methods returns
        /// true.
        /// </summary>
        public bool IsVLan(FGTNODE Node_Intf)
        {
            string str = "set";
            List<string> listValue = new List<string>() { "set", "type" };
            FGTNODE found = LooseFindTreeNode(Node_Intf.ChildBranch, str, listValue);
            if (found.nNodeType > LORNELIOConstants.Neither)
            {
                string strType = found.listValue.Last<string>();
                if (strType == "vlan")
                {
                    return true;
                }

                return false;
            }

            listValue = new List<string>() { "set", "vlanid" };
            found = LooseFindTreeNode(Node_Intf.ChildBranch, str, listValue);
            if (found.nNodeType > LORNELIOConstants.Neither)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Linear scan over every vdom list. Returns false as soon as any stored entry has the same
        /// OrigName.
        /// </summary>
        public bool IsFirstAppearance(string IntfName, Dictionary<string, List<InterfaceMapping>> dicIntf)
        {
            foreach (KeyValuePair<string, List<InterfaceMapping>> iter in dicIntf)
            {
                foreach (InterfaceMapping intf in iter.Value)
                {
                    if (intf.OrigName == IntfName)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        public bool IsFirstAppearance(string IntfName, Dictionary<string, List<VLanLoopback>> dicIntf)
        {
            foreach (KeyValuePair<string, List<VLanLoopback>> iter in dicIntf)
            {
                foreach (VLanLoopback intf in iter.Value)
                {
                    if (intf.Name == IntfName)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Copies each non-empty field of Intf onto the stored entry with the same OrigName,
        /// searching only the list for Intf.Vdom. Type and Alias are not copied.
        /// </summary>
        public void UpdateIntfaceAttribute(InterfaceMapping Intf, Dictionary<string, List<InterfaceMapping>> dicIntf)
        {
            if (!dicIntf.ContainsKey(Intf.Vdom))
            {
                return;
            }

            foreach (InterfaceMapping intf in dicIntf[Intf.Vdom])
            {
                if (intf.OrigName != Intf.OrigName)
                {
                    continue;
                }


                if (!String.IsNullOrEmpty(Intf.IP))
                {
                    if (Intf.IP != intf.IP)
                    {
                        intf.IP = Intf.IP;
                    }
                }

                if (!String.IsNullOrEmpty(Intf.Netmask))
                {
                    if (Intf.Netmask != intf.Netmask)
                    {
                        intf.Netmask = Intf.Netmask;
                    }
                }

                if (!String.IsNullOrEmpty(Intf.Vdom))
                {
                    if (Intf.Vdom != intf.Vdom)
                    {
                        intf.Vdom = Intf.Vdom;
                    }
                }

                if (!String.IsNullOrEmpty(Intf.Status))
                {
                    if (Intf.Status != intf.Status)
                    {
                        intf.Status = Intf.Status;
                    }
                }


                if (!String.IsNullOrEmpty(Intf.VlanIF))
                {
                    if (Intf.VlanIF != intf.VlanIF)
                    {
                        intf.VlanIF = Intf.VlanIF;
                    }
                }

                if (!String.IsNullOrEmpty(Intf.VlanID))
                {
                    if (Intf.VlanID != intf.VlanID)
                    {
                        intf.VlanID = Intf.VlanID;
                    }
                }


                if (!String.IsNullOrEmpty(Intf.AllowAccess))
                {
                    if (Intf.AllowAccess != intf.AllowAccess)
                    {
                        intf.AllowAccess = Intf.AllowAccess;
                    }
                }
            }
        }

        /// <summary>
        /// Creates or truncates strOutputFile and writes the tree into it. Errors are logged and
        /// rethrown, and the using block closes the stream either way. Succeed is returned on
        /// success.
        /// </summary>
        public ConvertOperationStatus GenerateConfigFile(string strOutputFile)
        {

            using (FileStream fileStream = new FileStream(strOutputFile, FileMode.Create))
            {
                try
                {
                    this.DoGenerateConfigFile(this.ConfigRoot, fileStream);
                }
                catch (Exception ex)
                {
                    ConverterManager.Instance.CurrentLogger.Error("GenerateConfigFile exception: " + ex.Message);
                    throw ex;
                }
            }
            return ConvertOperationStatus.Succeed;
        }

        /// <summary>
        /// Returns the depth of the deepest line: a plain line counts 1, and a block counts 1 plus
        /// its branch's height. Example: a config holding set, an edit with set and next, and end
        /// gives the edit 2, the config branch 2, and the root 3. Every branch visited needs at
        /// least one Field or Root child, because Last on an empty list throws
        /// InvalidOperationException.
        /// </summary>
        private int GetNodeHeight(FGTOBJECT branch_node)
        {
            int nHeight = 0;
            List<int> listHeight = new List<int>();

            foreach (FGTNODE node in branch_node.listChild)
            {
                if (node.nNodeType == LORNELIOConstants.Field)
                {
                    listHeight.Add(1);
                }
                else if (node.nNodeType == LORNELIOConstants.Root)
                {
                    nHeight = GetNodeHeight(node.ChildBranch);
                    listHeight.Add(nHeight + 1);
                }
            }

            listHeight.Sort();
            nHeight = listHeight.Last();

            return nHeight;
        }

        public int GetHeight()
        {
            int nHeight = GetNodeHeight(this.ConfigRoot);
            return nHeight;
        }

        /// <summary>
        /// Returns the direct children of the block reached by following PrefixWord from the top
        /// level, keeping only those with nValidLeafCount above 0. A null or empty prefix returns
        /// the filtered top-level nodes. A path that matches nothing returns null.
        /// </summary>
        public List<FGTNODE> GetDirectChildNodes(string[] PrefixWord)
        {
            List<FGTNODE> childNodes = new List<FGTNODE>();

            if ((PrefixWord == null) || (PrefixWord.Length == 0))
            {
                foreach (FGTNODE node in this.ConfigRoot.listChild)
                {
                    if (node.nValidLeafCount > 0)
                    {
                        childNodes.Add(node);
                    }
                }

                return childNodes;
            }

            foreach (FGTNODE node in this.ConfigRoot.listChild)
            {
                List<FGTNODE> nodes = GetChild(PrefixWord, 0, node);
                if (nodes != null)
                {
                    foreach (FGTNODE newNode in nodes)
                    {
                        if (newNode.nValidLeafCount > 0)
                        {
                            childNodes.Add(newNode);
                        }
                    }

                    // The first top-level node whose path matches ends the search, even if all of
                    // its children are filtered out.
                    return childNodes;
                }
            }

            return null;
        }

        /// <summary>
        /// Matches PrefixWord[start] against the node's DespString and descends depth-first; the
        /// first complete path wins. A path that ends on a plain line yields null.
        /// </summary>
        private List<FGTNODE> GetChild(string[] PrefixWord, int start, FGTNODE node)
        {
            if ((node.nValidLeafCount > 0) && (node.DespString == PrefixWord[start]))
            {
                if (start == PrefixWord.Length - 1)
                {
                    if (node.nNodeType == LORNELIOConstants.Root)
                    {
                        return node.ChildBranch.listChild;
                    }
                }
                else
                {
                    if (node.nNodeType == LORNELIOConstants.Root)
                    {
                        foreach (FGTNODE child in node.ChildBranch.listChild)
                        {
                            List<FGTNODE> childNodes = GetChild(PrefixWord, start + 1, child);
                            if (childNodes != null)
                            {
                                return childNodes;
                            }
                        }
                    }
                }
            }

            return null;
        }


        /// <summary>
        /// Same path walk as GetDirectChildNodes, but the final step must land on a plain line,
        /// which is returned itself. Returns null when no path matches.
        /// </summary>
        private FGTNODE GetLeafNode(string[] PrefixWord)
        {
            foreach (FGTNODE node in this.ConfigRoot.listChild)
            {
                FGTNODE newNode = FindLeafNode(PrefixWord, 0, node);
                if (newNode != null)
                {
                    return newNode;
                }
            }

            return null;
        }

        /// <summary>
        /// Nodes whose nValidLeafCount is 0 are never matched and never descended into.
        /// </summary>
        private FGTNODE FindLeafNode(string[] PrefixWord, int start, FGTNODE node)
        {
            if (node.nValidLeafCount > 0 && node.DespString == PrefixWord[start])
            {
                if (start == PrefixWord.Length - 1)
                {
                    if (node.nNodeType == LORNELIOConstants.Field)
                    {
                        return node;
                    }
                }
                else
                {
                    if (node.nNodeType == LORNELIOConstants.Root)
                    {
                        foreach (FGTNODE child in node.ChildBranch.listChild)
                        {
                            FGTNODE found = FindLeafNode(PrefixWord, start + 1, child);
                            if (found != null)
                            {
                                return found;
                            }
                        }
                    }
                }
            }

            return null;
        }


        //这个函数完成清除连续空行数大于3行的函数
        private List<FGTNODE> RemoveBlankLine(List<FGTNODE> listNode)
        {
            // A blank is a plain line with no words and an empty key. The first blank of a run
            // goes straight to the output and the following ones are held. When a non-blank line
            // arrives, the held blanks are kept only if there are at most three. A run of four
            // blanks therefore survives whole, while a run of six collapses to one.
            bool isMeetBlankLine = false;
            bool isBlankLine = false;

            List<FGTNODE> listNewNode = new List<FGTNODE>();
            List<FGTNODE> listBlankNode = new List<FGTNODE>();

            foreach (FGTNODE node in listNode)
            {
                if (node.nNodeType == LORNELIOConstants.Field)
                {
                    if (node.listValue.Count == 0 && node.strKey == "")
                    {
                        isBlankLine = true;
                    }
                    else
                    {
                        isBlankLine = false;
                    }

                    // isMeetBlankLine is true when the previous line kept was blank, so only the
                    // second and later blanks of a run are held.
                    if (isMeetBlankLine == true && isBlankLine != false)
                    {
                        listBlankNode.Add(node);
                    }
                    else
                    {
                        if (listBlankNode.Count <= 3)
                        {
                            listNewNode.AddRange(listBlankNode);
                        }
                        listBlankNode.Clear();
                        isMeetBlankLine = isBlankLine;
                        listNewNode.Add(node);
                    }
                }
                else if (node.nNodeType == LORNELIOConstants.Root)
                {
                    // A block line also ends a run and flushes the held blanks by the same rule.
                    // Blanks still held when the list ends are dropped, and nodes that are neither
                    // Field nor Root are not copied.
                    isMeetBlankLine = false;
                    isBlankLine = false;

                    if (listBlankNode.Count <= 3)
                    {
                        listNewNode.AddRange(listBlankNode);
                    }
                    listBlankNode.Clear();
                    listNewNode.Add(node);
                }
            }

            return listNewNode;
        }

        /// <summary>
        /// True when any character is above 127. Such strings are written as UTF-8, and the rest go
        /// through ASCIIEncoding.
        /// </summary>
        private bool ContainsUnicodeCharacter(string input)
        {
            // Every word written by DoGenerateConfigFile passes through here, so a null word
            // raises this exception during output.
            if (input == null)
            {
                throw new System.Exception();

            }

            const Int32 MaxAnsiCode = 127;

            return input.Any(c => c > MaxAnsiCode);
        }

        /// <summary>
        /// Writes one branch, recursing into each block right after writing the block's own line. A
        /// block's closing end or next line, being its last child, therefore follows its contents.
        /// Each line is written as its leading spaces, its words joined by single spaces, its
        /// trailing spaces and \n.
        /// </summary>
        private void DoGenerateConfigFile(FGTOBJECT branch, System.IO.FileStream fileStream)
        {
            try
            {
                ASCIIEncoding ascii = new ASCIIEncoding();
                UTF8Encoding utf8 = new UTF8Encoding();

                if (branch.listChild.Count > 0)
                {
                    // Runs of blank lines are thinned first by RemoveBlankLine.
                    List<FGTNODE> listNode = this.RemoveBlankLine(branch.listChild);

                    foreach (FGTNODE node in listNode)
                    {
                        if (node.nNodeType == LORNELIOConstants.Field)
                        {
                            int nValuecount = node.listValue.Count;
                            if (nValuecount > 0)
                            {
                                if (node.nLeadingSpace > 0)
                                {
                                    string spaces = new string(' ', node.nLeadingSpace);
                                    byte[] LeadingSpace = ascii.GetBytes(spaces);
                                    fileStream.Write(LeadingSpace, 0, LeadingSpace.Length);
                                }

                                int j = 0;
                                foreach (string str in node.listValue)
                                {
                                    // Words containing characters above 127 are written as UTF-8.
                                    // For pure ASCII words both encodings give the same bytes, so
                                    // the output is UTF-8 throughout.
                                    bool unicode = ContainsUnicodeCharacter(str);

                                    if (unicode)
                                    {
                                        byte[] utf8String = utf8.GetBytes(str);
                                        fileStream.Write(utf8String, 0, utf8String.Length);
                                    }
                                    else
                                    {
                                        byte[] asciiString = ascii.GetBytes(str);
                                        fileStream.Write(asciiString, 0, asciiString.Length);
                                    }

                                    // j counts the separators written, so no space follows the
                                    // last word.
                                    if (j < nValuecount - 1)
                                    {
                                        string spaces = " ";
                                        byte[] VarSpace = ascii.GetBytes(spaces);
                                        fileStream.Write(VarSpace, 0, VarSpace.Length);
                                        ++j;
                                    }
                                }

                                if (node.nAppendingSpace > 0)
                                {
                                    string spaces = new string(' ', node.nAppendingSpace);
                                    byte[] AppendingSpace = ascii.GetBytes(spaces);
                                    fileStream.Write(AppendingSpace, 0, AppendingSpace.Length);
                                }

                                string endline = "\n";
                                byte[] EndOfLine = ascii.GetBytes(endline);
                                fileStream.Write(EndOfLine, 0, EndOfLine.Length);
                            }
                            else if (node.listValue.Count == 0 && node.strKey == "")
                            {
                                // Blank lines keep their recorded spaces. A wordless line with a
                                // non-empty key is not written at all.
                                if (node.nLeadingSpace > 0)
                                {
                                    string spaces = new string(' ', node.nLeadingSpace);
                                    byte[] LeadingSpace = ascii.GetBytes(spaces);
                                    fileStream.Write(LeadingSpace, 0, LeadingSpace.Length);
                                }

                                if (node.nAppendingSpace > 0)
                                {
                                    string spaces = new string(' ', node.nAppendingSpace);
                                    byte[] AppendingSpace = ascii.GetBytes(spaces);
                                    fileStream.Write(AppendingSpace, 0, AppendingSpace.Length);
                                }

                                string endline = "\n";
                                byte[] EndOfLine = ascii.GetBytes(endline);
                                fileStream.Write(EndOfLine, 0, EndOfLine.Length);
                            }
                        }
                        else if (node.nNodeType == LORNELIOConstants.Root)
                        {
                            int nValuecount = node.listValue.Count;
                            if (nValuecount > 0)
                            {
                                if (node.nLeadingSpace > 0)
                                {
                                    string spaces = new string(' ', node.nLeadingSpace);
                                    byte[] LeadingSpace = ascii.GetBytes(spaces);
                                    fileStream.Write(LeadingSpace, 0, LeadingSpace.Length);
                                }

                                int j = 0;
                                foreach (string str in node.listValue)
                                {
                                    bool unicode = ContainsUnicodeCharacter(str);

                                    if (unicode)
                                    {
                                        byte[] utf8String = utf8.GetBytes(str);
                                        fileStream.Write(utf8String, 0, utf8String.Length);
                                    }
                                    else
                                    {
                                        byte[] asciiString = ascii.GetBytes(str);
                                        fileStream.Write(asciiString, 0, asciiString.Length);
                                    }

                                    if (j < nValuecount - 1)
                                    {
                                        string spaces = " ";
                                        byte[] VarSpace = ascii.GetBytes(spaces);
                                        fileStream.Write(VarSpace, 0, VarSpace.Length);
                                        ++j;
                                    }

                                }

                                if (node.nAppendingSpace > 0)
                                {
                                    string spaces = new string(' ', node.nAppendingSpace);
                                    byte[] AppendingSpace = ascii.GetBytes(spaces);
                                    fileStream.Write(AppendingSpace, 0, AppendingSpace.Length);
                                }

                                string endline = "\n";
                                byte[] EndOfLine = ascii.GetBytes(endline);
                                fileStream.Write(EndOfLine, 0, EndOfLine.Length);
                            }

                            // The children are written after the block line whether or not that
                            // line had any words.
                            DoGenerateConfigFile(node.ChildBranch, fileStream);
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("DoGenerateConfigFile exception: " + ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Returns true when the line has an even number of double quotes once each backslash-quote
        /// pair is removed. For set alias "a b the count is one and the result is false, so
        /// ReadConfigFile does not accept the line as a complete set command.
        /// </summary>
        private bool DoubleQuoteMatch(string strLine)
        {
            string strLineWithoutBackslashQuote = strLine.Replace("\\\"", "");
            int count = strLineWithoutBackslashQuote.Split(new char[] { '"' }).Length - 1;

            if ((count & 1) == 1)
            {
                return false;
            }

            return true;

        }
        /// <summary>
        /// Reads lines into pCurrentObj until a next or end line, which is stored as the branch's
        /// last child, or until the input runs out. A config or edit line starts a recursive call
        /// on the same reader that consumes that block's lines, so the reader's position carries
        /// the nesting. At the top level, a next or end line stops the read, and any later lines
        /// are left unread.
        /// </summary>
        public int ReadConfigFile(StreamReader file, FGTOBJECT pCurrentObj)
        {
            bool end = false;

            int nLeadingSpace = 0;
            int nAppendingSpace = 0;

            int nType = 0;

            string line = "";
            string sKey = "";
            List<string> listValue = new List<string>();

            // Set while a multi-line set value is running, so its continuation lines are not
            // flagged as incomplete. It is local to this call and starts false in each nested
            // block.
            bool isMultipleLineSet = false;

            while ((!end) && ((line = file.ReadLine()) != null))
            {
                // A fresh list is made for each line, because the list object becomes the new
                // node's listValue.
                sKey = "";
                listValue = new List<string>();

                // Only space characters are counted, not tabs.
                nLeadingSpace = GetLeadingSpaceCount(line);
                nAppendingSpace = GetAppendingSpaceCount(line);

                // Every line is reported, including those of nested blocks and of the literal text
                // parsed by AppendOutputFile.
                GaldaviaConvertJob.SetConvertJobInfo(line.Trim());

                // 4.0 or below version. 
                // All Node lost depth information. So Get type and manually modify depth
                try
                {
                    nType = 0;

                    // nType 1 : log
                    string pattern = "^([\\s]*#).+";
                    // The patterns are tried in order and the first hit wins. A comment needs at
                    // least one character after #, so a lone # falls through to the unknown-line
                    // case.
                    if (Regex.IsMatch(line, pattern))
                    {
                        nType = 1;
                        sKey = "#";
                        listValue = ReadLineWord(line);
                        goto MakeANode;
                    }

                    // nType 2 : config
                    pattern = "^[\\s]*config\\s(.+)";
                    if (Regex.IsMatch(line, pattern))
                    {
                        nType = 2;
                        sKey = "config";
                        listValue = ReadLineWord(line);

                        goto MakeANode;
                    }

                    // nType 3 : edit
                    pattern = "^[\\s]*edit\\s(.+)";
                    if (Regex.IsMatch(line, pattern))
                    {
                        nType = 3;
                        sKey = "edit";
                        listValue = ReadLineWord(line);

                        goto MakeANode;
                    }

                    // nType 4 : set
                    pattern = @"^[\s]*set\s(.+)";
                    // A set line with an odd number of quotes is not accepted here and becomes an
                    // unknown line. This is how a value running over several lines is detected.
                    if (Regex.IsMatch(line, pattern) && DoubleQuoteMatch(line))
                    {
                        nType = 4;
                        sKey = "set";
                        listValue = ReadLineWord(line);

                        isMultipleLineSet = false;

                        goto MakeANode;
                    }

                    // nType 5 : unset
                    pattern = "^[\\s]*unset\\s(.+)";
                    if (Regex.IsMatch(line, pattern))
                    {
                        nType = 5;
                        sKey = "unset";
                        listValue = ReadLineWord(line);

                        goto MakeANode;
                    }

                    // nType 6 : next
                    pattern = "^[\\s]*next$";
                    // Both terminator patterns end at $, so only whitespace before the word is
                    // allowed. A next or end followed by spaces becomes an unknown line.
                    if (Regex.IsMatch(line, pattern))
                    {
                        // end makes the while loop stop once this node is stored, returning
                        // control to the caller that opened the block.
                        end = true;
                        nType = 6;
                        sKey = "next";
                        listValue = ReadLineWord(line);

                        isMultipleLineSet = false;

                        goto MakeANode;
                    }

                    // nType 7 : end
                    pattern = "^[\\s]*end$";
                    if (Regex.IsMatch(line, pattern))
                    {
                        end = true;
                        nType = 7;
                        sKey = "end";
                        listValue = ReadLineWord(line);

                        isMultipleLineSet = false;

                        goto MakeANode;
                    }

                    // nType 8 : blank
                    if (String.IsNullOrEmpty(line))
                    {
                        // Only a truly empty line is blank. A line of spaces becomes an unknown
                        // line.
                        nType = 8;
                        sKey = "";

                        goto MakeANode;
                    }

                    // An unknown line is kept whole and trimmed, as a single word with an empty
                    // key, so it is written back unchanged apart from spacing.
                    nType = 9;
                    sKey = "";
                    listValue.Add(line.Trim());

                    // set command may have more than one line
                    if (IsMultipleLineSet(line))
                    {
                        // The marker must follow at least one character, such as leading spaces,
                        // because IndexOf must return more than 0. Once set, the flag stays on for
                        // later unknown lines until the next set, next or end line.
                        isMultipleLineSet = true;
                    }

                    // Outside a multi-line value, each unknown line is added to the conversion log
                    // as a warning.
                    if (isMultipleLineSet == false)
                    {
                        ConversionLog fileWarn = new ConversionLog(
                            4, DateTime.Now.ToShortTimeString(),
                                "Line Incomplete", "\"" + line + "\" may be an incomplete line.", "");

                        try
                        {
                            // Log Error
                            ConverterManager.Instance.ConversionLogs.AddLog(
                                ConverterManager.Instance.GetCurrentDomain(),
                                "Warning", fileWarn);
                        }
                        catch (Exception)
                        {
                            goto MakeANode;
                        }
                    }

                }
                catch (Exception ex)
                {
                    throw ex;
                }

            // Make A Node                        
            MakeANode:
                if ((nType == 1) || (nType == 4) || (nType == 5) || (nType == 6) || (nType == 7) || (nType == 8) || (nType == 9))
                {
                    // Every line type except config and edit becomes a plain line. Comment lines
                    // are also passed to CollectCongifInfo, so header nodes are found at any
                    // depth.
                    FGTNODE singleNode = new FGTNODE();
                    singleNode.nNodeType = LORNELIOConstants.Field;
                    singleNode.nLeadingSpace = nLeadingSpace;
                    singleNode.nAppendingSpace = nAppendingSpace;
                    singleNode.eModBy = LORNELIONodeModify.FGTNODE_MODBY_NONE;
                    singleNode.strKey = sKey;
                    singleNode.listValue = listValue;
                    singleNode.ParentBranch = pCurrentObj;
                    singleNode.ChildBranch = null;

                    pCurrentObj.listChild.Add(singleNode);

                    if (nType == 1)
                    {
                        this.CollectCongifInfo(singleNode);
                    }
                }
                else if ((nType == 2) || (nType == 3))
                {
                    FGTOBJECT newPtr = new FGTOBJECT();
                    newPtr.listChild = new List<FGTNODE>();
                    newPtr.height = pCurrentObj.height + 1;

                    // The block's contents are read before its own node is created, so the node is
                    // appended only after its subtree is complete.
                    this.ReadConfigFile(file, newPtr);

                    FGTNODE branchNode = new FGTNODE();
                    branchNode.nNodeType = LORNELIOConstants.Root;
                    branchNode.nLeadingSpace = nLeadingSpace;
                    branchNode.nAppendingSpace = nAppendingSpace;
                    branchNode.eModBy = LORNELIONodeModify.FGTNODE_MODBY_NONE;
                    branchNode.strKey = sKey;
                    branchNode.listValue = listValue;
                    branchNode.ParentBranch = pCurrentObj;
                    branchNode.ChildBranch = newPtr;

                    // associateNode links the branch back to its owner. RemoveTreeNode follows
                    // this link when it climbs.
                    newPtr.associateNode = branchNode;

                    pCurrentObj.listChild.Add(branchNode);

                }
            }

            return 0;
        }

        /// <summary>
        /// Flags lines carrying a set buffer, private-key, menu-file or content command that does
        /// not start at column 0.
        /// </summary>
        private bool IsMultipleLineSet(String line)
        {
            return line.IndexOf("set buffer") > 0 || line.IndexOf("set private-key") > 0 || line.IndexOf("set menu-file") > 0 || line.IndexOf("set content") > 0;
        }

        /// <summary>
        /// Stores the comment as a header node when its text matches a header form and that slot is
        /// still empty, so the first match of each kind wins. The forms are "#config-version=" with
        /// any text; "#conf_file_ver=" or "#version=" followed by digits for the file version;
        /// "#buildno=" or "#build=" followed by digits for the build; and "#global_vdom=" followed
        /// by digits.
        /// </summary>
        private void CollectCongifInfo(FGTNODE NodeComment)
        {
            string pattern_1 = "^([\\s]*#config-version=).+";
            string strComment = NodeComment.DespString;

            if (this.NodeConfigVersion == null && Regex.IsMatch(strComment, pattern_1))
            {
                this.NodeConfigVersion = NodeComment;
                return;
            }

            pattern_1 = "^([\\s]*#conf_file_ver=)[\\d]+";
            if (this.NodeFileVersion == null && Regex.IsMatch(strComment, pattern_1))
            {
                this.NodeFileVersion = NodeComment;
                return;
            }

            // Setting from connecter v2.25
            pattern_1 = "^([\\s]*#version=)[\\d]+";
            if (this.NodeFileVersion == null && Regex.IsMatch(strComment, pattern_1))
            {
                this.NodeFileVersion = NodeComment;
                return;
            }


            pattern_1 = "^([\\s]*#buildno=)[\\d]+";
            if (this.NodeBuildNo == null && Regex.IsMatch(strComment, pattern_1))
            {
                this.NodeBuildNo = NodeComment;
                return;
            }


            // Setting from connecter v2.25
            pattern_1 = "^([\\s]*#build=)[\\d]+";
            if (this.NodeBuildNo == null && Regex.IsMatch(strComment, pattern_1))
            {
                this.NodeBuildNo = NodeComment;
                return;
            }


            pattern_1 = "^([\\s]*#global_vdom=)[\\d]+";
            if (this.NodeVdomNo == null && Regex.IsMatch(strComment, pattern_1))
            {
                this.NodeVdomNo = NodeComment;

            }

        }

        /// <summary>
        /// True when listOne is a prefix of listTwo. [set, ip] against [set, ip, A, M] is true, an
        /// empty listOne is always true, and a longer listOne is false.
        /// </summary>
        public bool CompareStringList(List<string> listOne, List<string> listTwo)
        {
            if (listOne.Count > listTwo.Count)
            {
                return false;
            }

            int i;
            for (i = 0; i < listOne.Count; ++i)
            {
                if (listOne[i] != listTwo[i])
                {
                    break;
                }
            }

            return i == listOne.Count;
        }

        /// <summary>
        /// Collects, in order, the words after listKeyWord from every direct child line that starts
        /// with it. For set allowaccess ping https, the key [set, allowaccess] yields [ping,
        /// https]. A line that is only the key contributes nothing, and nested blocks are not
        /// searched.
        /// </summary>
        public List<string> GetListWord(FGTOBJECT intf_node, List<string> listKeyWord)
        {
            List<string> listWord = new List<string>();
            if (intf_node.listChild.Count > 0)
            {
                foreach (FGTNODE node in intf_node.listChild)
                {
                    if (node.nNodeType == LORNELIOConstants.Field && node.listValue.Count > listKeyWord.Count)
                    {
                        bool same = CompareStringList(listKeyWord, node.listValue);
                        if (same == true)
                        {
                            for (int i = listKeyWord.Count; i < node.listValue.Count; ++i)
                            {
                                listWord.Add(node.listValue[i]);
                            }
                        }
                    }
                }
            }

            return listWord;
        }

        /// <summary>
        /// Exact match: the same key and the same words in the same order.
        /// </summary>
        private bool StrictCompareNodeValue(FGTNODE node, string strKey, List<string> listValue)
        {
            bool isMatch = false;

            if (node.strKey.Equals(strKey) && node.listValue.Count == listValue.Count)
            {
                isMatch = CompareStringList(listValue, node.listValue);
            }

            return isMatch;
        }

        /// <summary>
        /// Depth-first, pre-order search: each node is tested before its children, and the first
        /// exact match anywhere in the subtree is returned. With no match a new FGTNODE is returned
        /// instead of null, and callers check its nNodeType against Neither.
        /// </summary>
        public FGTNODE FindTreeNode(FGTOBJECT RootObj, string strKey, List<string> listValue)
        {
            FGTNODE foundNode = new FGTNODE();

            foreach (FGTNODE node in RootObj.listChild)
            {
                // it's not blank line
                if ((node.nNodeType > LORNELIOConstants.Neither) && this.StrictCompareNodeValue(node, strKey, listValue))
                {
                    foundNode = node;
                    break;
                }

                if (node.nNodeType == LORNELIOConstants.Root)
                {
                    foundNode = this.FindTreeNode(node.ChildBranch, strKey, listValue);
                    if (foundNode.nNodeType > LORNELIOConstants.Neither)
                    {
                        break;
                    }
                }

            }

            return foundNode;
        }

        /// <summary>
        /// Same walk as FindTreeNode, but listValue only has to be a prefix of the node's words, so
        /// [set, vdom] finds set vdom "dmz".
        /// </summary>
        public FGTNODE LooseFindTreeNode(FGTOBJECT RootObj, string strKey, List<string> listValue)
        {
            FGTNODE foundNode = new FGTNODE();

            foreach (FGTNODE node in RootObj.listChild)
            {
                // it's not blank line
                if ((node.nNodeType > LORNELIOConstants.Neither) && this.LooseCompareNodeValue(node, strKey, listValue))
                {
                    foundNode = node;
                    break;
                }

                if (node.nNodeType == LORNELIOConstants.Root)
                {
                    foundNode = this.LooseFindTreeNode(node.ChildBranch, strKey, listValue);
                    if (foundNode.nNodeType > LORNELIOConstants.Neither)
                    {
                        break;
                    }
                }

            }

            return foundNode;
        }

        /// <summary>
        /// Returns every exact match in pre-order, including matches nested inside other matches.
        /// </summary>
        public List<FGTNODE> StrictMatchTreeNode(FGTOBJECT RootObj, string strKey, List<string> listValue)
        {
            List<FGTNODE> listFoundNode = new List<FGTNODE>();

            foreach (FGTNODE node in RootObj.listChild)
            {
                // it's not blank line
                if ((node.nNodeType > LORNELIOConstants.Neither) && this.StrictCompareNodeValue(node, strKey, listValue))
                {
                    listFoundNode.Add(node);
                }

                if (node.nNodeType == LORNELIOConstants.Root)
                {
                    List<FGTNODE> foundNode = this.StrictMatchTreeNode(node.ChildBranch, strKey, listValue);
                    if (foundNode.Count > 0)
                    {
                        listFoundNode.AddRange(foundNode);
                    }
                }

            }

            return listFoundNode;
        }

        /// <summary>
        /// Prefix match: the key is equal and listValue forms the leading words of the node.
        /// </summary>
        private bool LooseCompareNodeValue(FGTNODE node, string strKey, List<string> listValue)
        {
            bool isMatch = false;

            if (node.strKey.Equals(strKey))
            {
                isMatch = CompareStringList(listValue, node.listValue);
            }

            return isMatch;
        }

        /// <summary>
        /// Prefix-matching counterpart of StrictMatchTreeNode, collecting every match in pre-order.
        /// </summary>
        public List<FGTNODE> LooseMatchTreeNode(FGTOBJECT RootObj, string strKey, List<string> listValue)
        {
            List<FGTNODE> listFoundNode = new List<FGTNODE>();

            foreach (FGTNODE node in RootObj.listChild)
            {
                // it's not blank line
                if ((node.nNodeType > LORNELIOConstants.Neither) && this.LooseCompareNodeValue(node, strKey, listValue))
                {
                    listFoundNode.Add(node);
                }

                if (node.nNodeType == LORNELIOConstants.Root)
                {
                    List<FGTNODE> foundNode = this.LooseMatchTreeNode(node.ChildBranch, strKey, listValue);
                    if (foundNode.Count > 0)
                    {
                        listFoundNode.AddRange(foundNode);
                    }
                }
            }

            return listFoundNode;
        }

        /// <summary>
        /// Splits a line into words, keeping a double-quoted value that contains spaces as one
        /// word. When the line has whitespace followed by a quoted part, it splits on each
        /// whitespace character and rejoins the words from an opening quote to a closing one. set
        /// alias "my port" gives set, alias, "my port".
        /// </summary>
        private List<string> ReadLineWord(string strLine)
        {
            List<string> listWord = new List<string>();

            try
            {
                string pattern_1 = "(.+)\\s\"(.+)\"";
                if (Regex.IsMatch(strLine, pattern_1))
                {

                    // Split with no arguments breaks on every whitespace character, so runs of
                    // spaces produce empty words. Outside quotes these are kept as words; inside
                    // quotes they rejoin to the original spacing.
                    string[] words = strLine.Trim().Split();

                    var startQuote = false;
                    var accum = new List<string>();

                    foreach (var w in words)
                    {
                        if (startQuote)
                        {
                            accum.Add(w);
                            if (w.Length > 0 && w.Last() == '"')
                            {
                                string quotedWord = String.Join(" ", accum);
                                listWord.Add(quotedWord);
                                accum.Clear();
                                startQuote = false;
                            }
                        }
                        else
                        {
                            if (w.Length > 0 && w[0] == '"')
                            {
                                if (w.Length > 1 && w.Last() == '"')
                                {
                                    listWord.Add(w);
                                }
                                else
                                {
                                    // Words are held in accum until one ends with a quote. If none
                                    // does, the held words are never added.
                                    accum.Add(w);
                                    startQuote = true;
                                }
                            }
                            else
                            {
                                listWord.Add(w);
                            }
                        }
                    }


                }
                else
                {
                    // Without a quoted part, every run of non-space characters becomes a word.
                    pattern_1 = "([\\s]*[^\\s]+)";

                    MatchCollection mc = Regex.Matches(strLine, pattern_1);

                    if (mc.Count > 0)
                    {
                        for (int i = 0; i < mc.Count; ++i)
                        {
                            string matchedString = mc[i].Value;
                            matchedString = matchedString.Trim();
                            listWord.Add(matchedString);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure is logged, and the words gathered so far are returned.
                ConverterManager.Instance.CurrentLogger.Error("Parse Failed: " + ex.Message);
            }

            return listWord;
        }

        private int GetLeadingSpaceCount(string line)
        {
            int sp = line.Length - line.TrimStart(' ').Length;
            return sp;
        }

        private int GetAppendingSpaceCount(string line)
        {
            int sp = line.Length - line.TrimEnd(' ').Length;
            return sp;
        }

        /// <summary>
        /// Single-node form of GetListWord: returns the words after listValue when it is a proper
        /// prefix of the node's words, otherwise an empty list.
        /// </summary>
        private List<string> GetNodeListWord(FGTNODE Node, List<string> listValue)
        {
            List<string> listWord = new List<string>();
            if (Node.listValue.Count > listValue.Count)
            {
                bool same = CompareStringList(listValue, Node.listValue);
                if (same == true)
                {
                    for (int i = listValue.Count; i < Node.listValue.Count; ++i)
                    {
                        listWord.Add(Node.listValue[i]);
                    }
                }
            }

            return listWord;
        }

        /// <summary>
        /// Shifts a node and its whole subtree by the same number of spaces, which keeps their
        /// relative indentation.
        /// </summary>
        private void SetLeadingSpace(FGTNODE Node, int nLeadingSpaceShift)
        {
            Node.nLeadingSpace += nLeadingSpaceShift;
            if (Node.nNodeType == LORNELIOConstants.Root)
            {
                foreach (FGTNODE childNode in Node.ChildBranch.listChild)
                {
                    this.SetLeadingSpace(childNode, nLeadingSpaceShift);
                }
            }
        }

        /// <summary>
        /// Returns the first exact match in the subtree, creating an empty block at nInsertIndex
        /// when there is none.
        /// </summary>
        public FGTNODE FindOrCreateConfigNode(FGTOBJECT Obj_Parent, string strKey, List<string> listValue, int nInsertIndex)
        {
            FGTNODE Node_Config = this.FindTreeNode(Obj_Parent, strKey, listValue);
            if (Node_Config.nNodeType == LORNELIOConstants.Neither)
            {
                Node_Config = CreateBlankConfigNode(Obj_Parent, listValue, nInsertIndex);
            }
            return Node_Config;
        }

        /// <summary>
        /// Builds a config block holding only its end line and inserts it at nInsertIndex. The key
        /// is always config, and listValue is copied.
        /// </summary>
        public FGTNODE CreateBlankConfigNode(FGTOBJECT Obj_Parent, List<string> listValue, int nInsertIndex)
        {
            // The indent is one space deeper than the owning block, or 0 at the top level, whereas
            // InsertTreeNode indents by four.
            int nLeadingSpace = (Obj_Parent.associateNode == null ? 0 : Obj_Parent.associateNode.nLeadingSpace + 1);

            FGTNODE Node_EndLeaf = new FGTNODE();
            Node_EndLeaf.nNodeType = LORNELIOConstants.Field;
            Node_EndLeaf.listValue = new List<string> { "end" };
            Node_EndLeaf.strKey = "end";
            Node_EndLeaf.nLeadingSpace = nLeadingSpace;

            FGTNODE Node_Config = new FGTNODE();
            Node_Config.nNodeType = LORNELIOConstants.Root;
            Node_Config.listValue = new List<string>(listValue);
            Node_Config.strKey = "config";
            Node_Config.ChildBranch = new FGTOBJECT();
            Node_Config.ChildBranch.listChild = new List<FGTNODE>();
            Node_Config.ChildBranch.listChild.Add(Node_EndLeaf);

            Node_Config.ChildBranch.associateNode = Node_Config;
            Node_Config.nLeadingSpace = nLeadingSpace;
            Node_Config.ParentBranch = Obj_Parent;
            Node_EndLeaf.ParentBranch = Node_Config.ChildBranch;
            Obj_Parent.listChild.Insert(nInsertIndex, Node_Config);

            return Node_Config;
        }

        /// <summary>
        /// Builds an edit entry holding only its next line, one space deeper than Node_Root, and
        /// inserts it into Node_Root's branch.
        /// </summary>
        public FGTNODE CreateBlankEditNode(FGTNODE Node_Root, string strName, int nInsertIndex)
        {
            FGTNODE Node_NextLeaf = new FGTNODE();
            Node_NextLeaf.nNodeType = LORNELIOConstants.Field;
            Node_NextLeaf.listValue = new List<string> { "next" };
            Node_NextLeaf.strKey = "next";
            Node_NextLeaf.nLeadingSpace = Node_Root.nLeadingSpace + 1;

            FGTNODE Node_Edit = new FGTNODE();
            Node_Edit.nNodeType = LORNELIOConstants.Root;
            Node_Edit.listValue = new List<string> { "edit", strName };
            Node_Edit.strKey = "edit";
            Node_Edit.ChildBranch = new FGTOBJECT();
            Node_Edit.ChildBranch.listChild = new List<FGTNODE>();
            Node_Edit.ChildBranch.listChild.Add(Node_NextLeaf);

            Node_Edit.ChildBranch.associateNode = Node_Edit;
            Node_Edit.nLeadingSpace = Node_Root.nLeadingSpace + 1;
            Node_NextLeaf.ParentBranch = Node_Edit.ChildBranch;
            Node_Root.ChildBranch.listChild.Insert(nInsertIndex, Node_Edit);

            return Node_Edit;
        }

        /// <summary>
        /// Adds a plain line one space deeper than Node_Parent. nInsertIndex must lie between 0 and
        /// the branch's child count, or Insert throws ArgumentOutOfRangeException.
        /// </summary>
        public void CreateLeafNode(FGTNODE Node_Parent, string strKey, List<string> listValue, int nInsertIndex)
        {
            FGTNODE Node_Leaf = new FGTNODE();

            Node_Leaf.strKey = strKey;
            Node_Leaf.listValue = new List<string>();
            Node_Leaf.listValue.AddRange(listValue);
            Node_Leaf.nNodeType = LORNELIOConstants.Field;
            Node_Leaf.nLeadingSpace = Node_Parent.nLeadingSpace + 1;

            Node_Leaf.ParentBranch = Node_Parent.ChildBranch;
            Node_Parent.ChildBranch.listChild.Insert(nInsertIndex, Node_Leaf);
        }

        /// <summary>
        /// Attaches an existing subtree under a block and ignores non-block parents. A child
        /// indented up to four spaces past the parent is moved to exactly four past it, and deeper
        /// children stay where they are. With the parent at 4, a child at 0 shifts by 8 to 8, and
        /// one at 10 stays at 10. Descendants move by the same shift.
        /// </summary>
        public void InsertTreeNode(FGTNODE Node_Parent, FGTNODE Node_Child, int nInsertIndex)
        {
            if (Node_Parent.nNodeType == LORNELIOConstants.Root)
            {
                int nLeadingSpaceShift = 0;
                Node_Child.ParentBranch = Node_Parent.ChildBranch;

                if (Node_Parent.nLeadingSpace + 4 >= Node_Child.nLeadingSpace)
                {
                    nLeadingSpaceShift = Node_Parent.nLeadingSpace + 4 - Node_Child.nLeadingSpace;
                }
                SetLeadingSpace(Node_Child, nLeadingSpaceShift);
                Node_Parent.ChildBranch.listChild.Insert(nInsertIndex, Node_Child);
            }
        }

        /// <summary>
        /// Detaches Node and inserts it under the new parent. If Node is the only child of its
        /// block, RemoveTreeNode removes the enclosing block instead, and Node is still inserted.
        /// </summary>
        public void MoveTreeNode(FGTNODE Node_NewParant, FGTNODE Node, int nInsertIndex)
        {
            this.RemoveTreeNode(Node);
            this.InsertTreeNode(Node_NewParant, Node, nInsertIndex);
        }

        /// <summary>
        /// Replaces word 2, for example the value in set vdom "dmz". Lines with fewer than three
        /// words are left unchanged.
        /// </summary>
        public void RenameOption(FGTNODE Node, string strNewName)
        {
            if (Node.listValue.Count > 2)
            {
                Node.listValue[2] = strNewName;
            }
        }

        /// <summary>
        /// Replaces word 1, which is the option name of a set line or the name of an edit entry.
        /// Single-word lines are left unchanged.
        /// </summary>
        public void RenameField(FGTNODE Node, string strNewName)
        {
            if (Node.listValue.Count > 1)
            {
                Node.listValue[1] = strNewName;
            }
        }

        public void RenameEditName(FGTNODE Node, string strNewName)
        {
            this.RenameField(Node, strNewName);
        }

        public void RenameCommand(FGTNODE Node, List<string> listNewName)
        {
            Node.listValue = new List<string>(listNewName);
        }

        /// <summary>
        /// Removes words using TuningUtil.ListSubtract. A plain line left with exactly two words is
        /// removed from the tree.
        /// </summary>
        public void RemoveOptions(FGTNODE Node, List<string> listToBeRemoved)
        {
            if (Node.listValue != null)
            {
                Node.listValue = TuningUtil.ListSubtract(Node.listValue, listToBeRemoved);

                // Single NODE  if no change => None.
                if (Node.listValue.Count == 2 && Node.nNodeType == LORNELIOConstants.Field)
                {
                    RemoveTreeNode(Node);
                }
            }

        }



        public void FindAndRemoveNode(FGTOBJECT Object, string strKey, List<string> listValue)
        {
            FGTNODE Node = FindTreeNode(Object, strKey, listValue);

            if (Node.nNodeType > LORNELIOConstants.Neither)
            {
                RemoveTreeNode(Node);
            }
        }

        public void LooseFindAndRemoveNode(FGTOBJECT Object, string strKey, List<string> listValue)
        {
            FGTNODE Node = LooseFindTreeNode(Object, strKey, listValue);

            if (Node.nNodeType > LORNELIOConstants.Neither)
            {
                RemoveTreeNode(Node);
            }
        }

        public void FindAndRemoveOptions(FGTOBJECT Object, string strKey, List<string> listValue, List<string> listToBeRemoved)
        {
            FGTNODE Node = LooseFindTreeNode(Object, strKey, listValue);

            if (Node.nNodeType > LORNELIOConstants.Neither)
            {
                RemoveOptions(Node, listToBeRemoved);
            }
        }

        /// <summary>
        /// Drops the first occurrence of oldName and appends newName at the end. Renaming a to x in
        /// set member a b c gives set member b c x.
        /// </summary>
        public void FindAndRenameOptions(FGTOBJECT Object, string strKey, List<string> listValue, string oldName, string newName)
        {
            FGTNODE Node = LooseFindTreeNode(Object, strKey, listValue);

            if (Node.nNodeType > LORNELIOConstants.Neither && Node.listValue.Contains(oldName))
            {
                Node.listValue.Remove(oldName);
                Node.listValue.Add(newName);
            }
        }

        public void FindAndRenameField(FGTOBJECT Object, string strKey, List<string> listValue, string strNewName)
        {
            FGTNODE Node = LooseFindTreeNode(Object, strKey, listValue);

            if (Node.nNodeType > LORNELIOConstants.Neither)
            {
                this.RenameField(Node, strNewName);
            }
        }

        public void FindAndRenameCommand(FGTOBJECT Object, string strKey, List<string> listValue, List<string> listNewName)
        {
            FGTNODE Node = LooseFindTreeNode(Object, strKey, listValue);

            if (Node.nNodeType > LORNELIOConstants.Neither)
            {
                RenameCommand(Node, listNewName);
            }
        }

        /// <summary>
        /// Finds the first edit entry in the subtree whose name is exactly strName, quotes
        /// included.
        /// </summary>
        public FGTNODE FindBranchNodeEdit(FGTOBJECT Object, string strName)
        {
            string strKey = "edit";
            List<string> listValue = new List<string> { "edit", strName };
            FGTNODE foundNode = this.FindTreeNode(Object, strKey, listValue);
            return foundNode;
        }

        /// <summary>
        /// Strips every double quote, so "a"b becomes ab.
        /// </summary>
        public string RemoveQuotationMarks(string strInput)
        {
            int nIndex = strInput.IndexOf('\"');

            while (nIndex != -1)
            {
                strInput = strInput.Remove(nIndex, 1);
                nIndex = strInput.IndexOf('\"');
            }

            return strInput;
        }


        /// <summary>
        /// Counts objects per area. "#Global" comes from the first config global block, there is
        /// one entry per vdom from every config vdom block, and "root" covers the whole tree when
        /// neither kind of block exists.
        /// </summary>
        public Dictionary<string, Dictionary<string, int>> GetConversionStatistics()
        {
            Dictionary<string, Dictionary<string, int>> results = new Dictionary<string, Dictionary<string, int>>();

            // Step 1 : scan all global session object

            string keyword = "config";
            List<string> listConfigGroupKeyword = new List<string>() { "config", "global" };
            List<string> listConfigGroupKeyword2 = new List<string>() { "config", "vdom" };


            // If No VDOM, just Caculate Global
            // If VDOM, Caculate Global and each VDOM

            FGTNODE config_global = FindTreeNode(this.ConfigRoot, keyword, listConfigGroupKeyword);
            if (config_global.nNodeType > LORNELIOConstants.Neither)
            {
                results.Add("#Global", GetVdomStatistics(config_global.ChildBranch));
            }

            List<FGTNODE> listVdomName = StrictMatchTreeNode(this.ConfigRoot, keyword, listConfigGroupKeyword2);

            if (listVdomName.Count > 0)
            {
                foreach (FGTNODE subconfig in listVdomName)
                {
                    foreach (FGTNODE node in subconfig.ChildBranch.listChild)
                    {
                        if (node.nNodeType == LORNELIOConstants.Root)
                        {
                            // The vdom name is the entry's last word, as written.
                            string strVdom = node.listValue.Last<string>();
                            Dictionary<string, int> nV = GetVdomStatistics(node.ChildBranch);

                            // A vdom name found in more than one config vdom block has its counts
                            // added together. Every dictionary from GetVdomStatistics has the same
                            // twelve keys, so the sums line up.
                            if (results.ContainsKey(strVdom))
                            {
                                foreach (KeyValuePair<string, int> item in nV)
                                {
                                    results[strVdom][item.Key] += item.Value;
                                }
                            }
                            else
                            {
                                results.Add(strVdom, nV);
                            }
                        }
                    }
                }
            }

            // The whole-tree fallback is used only when the tree has neither a global block nor
            // any vdom blocks.
            if (listVdomName.Count == 0 && config_global.nNodeType == LORNELIOConstants.Neither)
            {
                results.Add("root", GetVdomStatistics(ConfigRoot));
            }

            return results;

        }

        /// <summary>
        /// Each count is the child count of the first matching block in Root, minus one.
        /// ReadConfigFile stores a block's closing end line among its children, so three edit
        /// entries plus the end give 4 - 1 = 3. A missing or empty block counts 0.
        /// </summary>
        private Dictionary<string, int> GetVdomStatistics(FGTOBJECT Root)
        {
            // name is case sensitive
            Dictionary<string, int> counter = new Dictionary<string, int>();

            int nnodeCounter = 0;
            string keyword = "config";

            // Interface
            List<string> listKeyword = new List<string>() { "config", "system", "interface" };
            FGTNODE found = this.FindTreeNode(Root, keyword, listKeyword);
            // The same expression is repeated for each area. The Count > 0 test keeps an empty
            // branch from producing -1.
            nnodeCounter = (found.nNodeType > LORNELIOConstants.Neither && found.ChildBranch.listChild.Count > 0 ? found.ChildBranch.listChild.Count - 1 : 0);  // minus default PORT1
            counter.Add("Interface", nnodeCounter);

            // Zone
            listKeyword = new List<string>() { "config", "system", "zone" };
            found = this.FindTreeNode(Root, keyword, listKeyword);
            nnodeCounter = (found.nNodeType > LORNELIOConstants.Neither && found.ChildBranch.listChild.Count > 0 ? found.ChildBranch.listChild.Count - 1 : 0); // minus .root
            counter.Add("Zone", nnodeCounter);

            // Address
            listKeyword = new List<string>() { "config", "firewall", "address" };
            found = this.FindTreeNode(Root, keyword, listKeyword);
            nnodeCounter = (found.nNodeType > LORNELIOConstants.Neither && found.ChildBranch.listChild.Count > 0 ? found.ChildBranch.listChild.Count - 1 : 0); // minus .all
            counter.Add("Address", nnodeCounter);

            // Address Group
            listKeyword = new List<string>() { "config", "firewall", "addrgrp" };
            found = this.FindTreeNode(Root, keyword, listKeyword);
            nnodeCounter = (found.nNodeType > LORNELIOConstants.Neither && found.ChildBranch.listChild.Count > 0 ? found.ChildBranch.listChild.Count - 1 : 0); // minus .none
            counter.Add("Address Group", nnodeCounter);

            // VIP
            listKeyword = new List<string>() { "config", "firewall", "vip" };
            found = this.FindTreeNode(Root, keyword, listKeyword);
            nnodeCounter = (found.nNodeType > LORNELIOConstants.Neither && found.ChildBranch.listChild.Count > 0 ? found.ChildBranch.listChild.Count - 1 : 0);
            counter.Add("VIP", nnodeCounter);

            // IPPool
            listKeyword = new List<string>() { "config", "firewall", "ippool" };
            found = this.FindTreeNode(Root, keyword, listKeyword);
            nnodeCounter = (found.nNodeType > LORNELIOConstants.Neither && found.ChildBranch.listChild.Count > 0 ? found.ChildBranch.listChild.Count - 1 : 0);
            counter.Add("IP Pool", nnodeCounter);

            // Service
            listKeyword = new List<string>() { "config", "firewall", "service", "custom" };
            found = this.FindTreeNode(Root, keyword, listKeyword);
            nnodeCounter = (found.nNodeType > LORNELIOConstants.Neither && found.ChildBranch.listChild.Count > 0 ? found.ChildBranch.listChild.Count - 1 : 0);
            counter.Add("Service", nnodeCounter);

            // Service
            listKeyword = new List<string>() { "config", "firewall", "service", "group" };
            found = this.FindTreeNode(Root, keyword, listKeyword);
            nnodeCounter = (found.nNodeType > LORNELIOConstants.Neither && found.ChildBranch.listChild.Count > 0 ? found.ChildBranch.listChild.Count - 1 : 0);
            counter.Add("Service Group", nnodeCounter);

            // Schedule
            listKeyword = new List<string>() { "config", "firewall", "schedule", "onetime" };
            found = this.FindTreeNode(Root, keyword, listKeyword);
            nnodeCounter = (found.nNodeType > LORNELIOConstants.Neither && found.ChildBranch.listChild.Count > 0 ? found.ChildBranch.listChild.Count - 1 : 0);

            // Onetime and recurring schedules are added into a single Schedule count.
            listKeyword = new List<string>() { "config", "firewall", "schedule", "recurring" };
            found = this.FindTreeNode(Root, keyword, listKeyword);
            nnodeCounter += (found.nNodeType > LORNELIOConstants.Neither && found.ChildBranch.listChild.Count > 0 ? found.ChildBranch.listChild.Count - 1 : 0);
            counter.Add("Schedule", nnodeCounter);

            // ScheduleGroup
            listKeyword = new List<string>() { "config", "firewall", "schedule", "group" };
            found = this.FindTreeNode(Root, keyword, listKeyword);
            nnodeCounter = (found.nNodeType > LORNELIOConstants.Neither && found.ChildBranch.listChild.Count > 0 ? found.ChildBranch.listChild.Count - 1 : 0);

            counter.Add("Schedule Group", nnodeCounter);

            // Static Route
            listKeyword = new List<string>() { "config", "router", "static" };
            found = this.FindTreeNode(Root, keyword, listKeyword);
            nnodeCounter = (found.nNodeType > LORNELIOConstants.Neither && found.ChildBranch.listChild.Count > 0 ? found.ChildBranch.listChild.Count - 1 : 0);
            counter.Add("Static Route", nnodeCounter);

            // Policy
            listKeyword = new List<string>() { "config", "firewall", "policy" };
            found = this.FindTreeNode(Root, keyword, listKeyword);
            nnodeCounter = (found.nNodeType > LORNELIOConstants.Neither && found.ChildBranch.listChild.Count > 0 ? found.ChildBranch.listChild.Count - 1 : 0);
            counter.Add("Policy", nnodeCounter);

            return counter;
        }

        /// <summary>
        /// Vdom name used in ApplyRuleSet failure messages. An empty string selects the messages
        /// that name no vdom.
        /// </summary>
        public string CurrentVdom
        {
            set
            {
                strVdom = value;
            }
            get
            {
                return strVdom;
            }
        }

        private FGTOBJECT CurrVdomRoot { get; set; }
        /// <summary>
        /// Top of the tree. It is null after the file constructor fails.
        /// </summary>
        public FGTOBJECT ConfigRoot { get; set; }

    }

}
