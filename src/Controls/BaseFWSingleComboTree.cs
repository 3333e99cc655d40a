using System;
using DevComponents.AdvTree;
using DevComponents.DotNetBar.Controls;
using DalneTec.Model;
using DalneTec.Model.Tuning;

namespace DalneTec.Controls
{
    /// <summary>
    /// Drop-down tree for a policy field that holds one object name: the selected node is the
    /// field's value.
    /// </summary>
    public abstract class BaseFWSingleComboTree : ComboTree
    {
        protected string _anyNodeText = "";
        protected Node _Any = new Node();
        /// <summary>
        /// The policy's value when no node shows it; it is handed back unchanged.
        /// </summary>
        private string _unlisted;

        protected BaseFWSingleComboTree()
        {
            this.AdvTree.BeforeNodeSelect += AdvTree_BeforeNodeSelect;
        }

        protected Node CreateRootNode(string text)
        {
            Node root = new Node(text);
            root.Expanded = true;
            return root;
        }

        /// <summary>
        /// The policy's value for the field, or null when the field is not this tree's.
        /// </summary>
        protected abstract string GetSpecificPolicyContentStr(PolicyOrg p, PolicyField pf);

        protected virtual void AdvTree_BeforeNodeSelect(object sender, AdvTreeNodeCancelEventArgs e)
        {
        }

        protected virtual string GetSelectedNodeText(Node node)
        {
            return node.Text;
        }

        /// <summary>
        /// Selects the node named in the policy's field. Call it after the Bind methods.
        /// </summary>
        public void SetPolicyContent(PolicyOrg p, PolicyField pf)
        {
            _unlisted = GetSpecificPolicyContentStr(p, pf);
            Node node = FindNode(Nodes, _unlisted);
            if (node != null)
            {
                SelectedNode = node;
                _unlisted = null;
            }
        }

        /// <summary>
        /// The selected node's name, or the policy's own value while none is selected.
        /// </summary>
        public string GetSelectedContent()
        {
            string text = SelectedNode == null ? null : GetSelectedNodeText(SelectedNode);
            return text ?? _unlisted;
        }

        private Node FindNode(NodeCollection nodes, string name)
        {
            if (name == null)
                return null;
            foreach (Node node in nodes)
            {
                string text = node == _Any ? _anyNodeText : node.Text;
                if (node.Nodes.Count == 0 && string.Equals(text, name, StringComparison.OrdinalIgnoreCase))
                    return node;
                Node found = FindNode(node.Nodes, name);
                if (found != null)
                    return found;
            }
            return null;
        }
    }
}
