using System;
using System.Collections.Generic;
using DevComponents.AdvTree;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using DalneTec.Model;
using DalneTec.Model.Tuning;

namespace DalneTec.Controls
{
    /// <summary>
    /// Drop-down tree for a policy field that holds several object names: the leaves under the
    /// category roots carry check boxes, and the checked leaf names are the field's value.
    /// </summary>
    public abstract class BaseFWMultipleComboTree : ComboTree
    {
        protected string _anyNodeText = "";
        protected Node _Any = new Node();
        protected eCheckBoxStyle _ckbStyle = eCheckBoxStyle.CheckBox;
        /// <summary>
        /// Names of the policy that no node shows; they are handed back unchanged.
        /// </summary>
        private List<string> _unlisted = new List<string>();

        protected BaseFWMultipleComboTree()
        {
            _Any.CheckBoxVisible = true;
            AdvTree.AfterCheck += (s, e) => ShowCheckedContent();
        }

        /// <summary>
        /// The box shows the field's value: the checked names.
        /// </summary>
        private void ShowCheckedContent()
        {
            Text = string.Join("; ", GetCheckedContent());
        }

        protected Node CreateRootNode(string text)
        {
            Node root = new Node(text);
            root.Expanded = true;
            return root;
        }

        /// <summary>
        /// The policy's own list for the field, or null when the field is not this tree's.
        /// </summary>
        protected abstract List<string> GetSpecificPolicyContentStrList(PolicyOrg p, PolicyField pf);

        /// <summary>
        /// Checks the nodes named in the policy's field and shows them. Call it after the Bind methods.
        /// </summary>
        public void SetPolicyContent(PolicyOrg p, PolicyField pf)
        {
            _unlisted = new List<string>();
            List<string> names = GetSpecificPolicyContentStrList(p, pf);
            if (names != null)
                foreach (string name in names)
                {
                    Node node = FindLeaf(Nodes, name);
                    if (node != null)
                        node.Checked = true;
                    else
                        _unlisted.Add(name);
                }
            ShowCheckedContent();
        }

        /// <summary>
        /// The checked names in tree order, then the policy's names that no node showed.
        /// </summary>
        public List<string> GetCheckedContent()
        {
            List<string> names = new List<string>();
            CollectChecked(Nodes, names);
            names.AddRange(_unlisted);
            return names;
        }

        private Node FindLeaf(NodeCollection nodes, string name)
        {
            foreach (Node node in nodes)
            {
                if (node.Nodes.Count == 0 && node.CheckBoxVisible
                    && string.Equals(node == _Any ? _anyNodeText : node.Text, name, StringComparison.OrdinalIgnoreCase))
                    return node;
                Node found = FindLeaf(node.Nodes, name);
                if (found != null)
                    return found;
            }
            return null;
        }

        private void CollectChecked(NodeCollection nodes, List<string> names)
        {
            foreach (Node node in nodes)
            {
                if (node.Nodes.Count == 0 && node.CheckBoxVisible && node.Checked)
                    names.Add(node == _Any ? _anyNodeText : node.Text);
                CollectChecked(node.Nodes, names);
            }
        }
    }
}
