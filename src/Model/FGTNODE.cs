/*
 * Models a tree of keyed nodes, each with a list of string values and spacing counts. A Root-type
 * node owns a branch of child nodes, while a Field-type node is counted as a leaf. Clone copies
 * Root subtrees in full and rebinds each copy's parent link to the new tree. The computed
 * properties count leaves, join values with spaces, and find a node's position in its parent's
 * list.
 */
using System;
using System.Collections.Generic;

namespace DalneTec.Model
{
    public class FGTNODE
    {
        public string strKey { get; set; }
        public List<string> listValue { get; set; }
        public int nNodeType { get; set; }
        public int nLeadingSpace { get; set; }
        public int nAppendingSpace { get; set; }
        public LORNELIONodeModify eModBy { get; set; }
        public FGTOBJECT ChildBranch { get; set; }
        public FGTOBJECT ParentBranch { get; set; }

        public FGTNODE Clone(FGTOBJECT Parent)
        {
            FGTNODE NewInst = new FGTNODE();
            NewInst.strKey = this.strKey;
            NewInst.listValue = new List<string>();

            foreach (string item in this.listValue)
            {
                NewInst.listValue.Add(item);
            }

            NewInst.nNodeType = this.nNodeType;
            NewInst.nLeadingSpace = this.nLeadingSpace;
            NewInst.nAppendingSpace = this.nAppendingSpace;
            NewInst.eModBy = this.eModBy;
            NewInst.ParentBranch = Parent;

            // A cloned Field node shares the same ChildBranch object as its source. Nodes of any
            // type other than Field or Root get no ChildBranch at all.
            if(this.nNodeType == LORNELIOConstants.Field)
            {
                NewInst.ChildBranch = this.ChildBranch;
            }
            else if(this.nNodeType == LORNELIOConstants.Root)
            {
                NewInst.ChildBranch = new FGTOBJECT();
                NewInst.ChildBranch.listChild = new List<FGTNODE>();
                // The new branch points back to the clone, not to the source node.
                NewInst.ChildBranch.associateNode = NewInst;
                NewInst.ChildBranch.height = this.ChildBranch.height;
                if (this.ChildBranch.listChild.Count > 0)
                {
                    foreach(FGTNODE item in this.ChildBranch.listChild)
                    {
                        // Passing the new branch as the parent makes every copied descendant's
                        // ParentBranch refer into the copied tree.
                        FGTNODE node = item.Clone(NewInst.ChildBranch);
                        NewInst.ChildBranch.listChild.Add(node);
                    }
                }
            }
            return NewInst;
        }

        public int nValidLeafCount
        {
            get
            {
                int nCount = 0;

                if (this.nNodeType == LORNELIOConstants.Field)
                {
                    // An "end" or "next" key with exactly one value counts as 0. For example,
                    // "next" with ["a"] gives 0, but with ["a","b"] gives 1.
                    if ((this.strKey == "end") || (this.strKey == "next"))
                    {
                        if (this.listValue.Count == 1)
                        {
                            return 0;
                        }
                    }
                    if (string.IsNullOrEmpty(this.strKey) || (this.strKey == "#"))
                    {
                        return 0;
                    }
                    return 1;
                }
                else if (this.nNodeType == LORNELIOConstants.Root)
                {
                    // Root sums its children recursively; nodes of other types fall through and
                    // return 0.
                    foreach (FGTNODE node in this.ChildBranch.listChild)
                    {
                        nCount += node.nValidLeafCount;
                    }
                }
                return nCount;
            }
        }

        public string DespString
        {
            get
            {
                string strResult = "";

                if ((this.listValue != null) && (this.listValue.Count > 0))
                {
                    foreach (string item in this.listValue)
                    {
                        strResult = strResult + item + " ";
                    }
                    // Drops the trailing space, so ["a","b"] builds "a b " and then returns "a b".
                    strResult = strResult.Substring(0, strResult.Length - 1);
                }
                return strResult;
            }
        }

        public int LocationIndex
        {
            get
            {
                // Returns -1 when the node is absent from its parent's list.
                return this.ParentBranch.listChild.IndexOf(this);
            }
        }

        public int LastLeafIndex
        {
            get
            {
                // An empty branch returns 0, the same as a branch with one child.
                if (this.ChildBranch.listChild.Count == 0)
                {
                    return 0;
                }
                return this.ChildBranch.listChild.Count - 1;
            }
        }
    }
}
