using System;
using System.Windows.Forms;

namespace Plugin_OPCUA
{
    /// <summary>
    /// The tree of the server's domains, whose check boxes choose the nodes a user may reach. A
    /// click changes a node's check; a change made by code reaches the node's own three-state check
    /// (BrowseTreeNode) only while ForceCheckNode is set.
    /// </summary>
    public class MultipleSelectTreeView : TreeView
    {
        public MultipleSelectTreeView()
        {
            CheckBoxes = true;
        }

        /// <summary>
        /// A checked node also checks its children.
        /// </summary>
        public bool AutoCheckNode { get; set; }

        /// <summary>
        /// Check changes made by code are applied to the nodes' own check state.
        /// </summary>
        public bool ForceCheckNode { get; set; }

        /// <summary>
        /// An unchecked node also unchecks its children.
        /// </summary>
        public bool DeleteCheckNode { get; set; }

        protected override void OnAfterCheck(TreeViewEventArgs e)
        {
            BrowseTreeNode node = e.Node as BrowseTreeNode;
            if (node != null && (e.Action != TreeViewAction.Unknown || ForceCheckNode))
            {
                node.SetCheckedState(node.CheckedInternal, false);
                if ((node.CheckedInternal && AutoCheckNode) || (!node.CheckedInternal && DeleteCheckNode))
                {
                    foreach (TreeNode child in node.Nodes)
                        child.Checked = node.CheckedInternal;
                }
            }
            base.OnAfterCheck(e);
        }

        /// <summary>
        /// Clears the node's check (and its children's when asked); false when it was not checked.
        /// </summary>
        public bool UncheckNode(TreeNode node, bool withChildren)
        {
            bool wasChecked = node.Checked;
            node.Checked = false;
            if (withChildren)
            {
                foreach (TreeNode child in node.Nodes)
                    UncheckNode(child, true);
            }
            return wasChecked;
        }

        /// <summary>
        /// Holds the drawing of the tree while a node changes its look.
        /// </summary>
        public sealed class UpdateDisabler : IDisposable
        {
            readonly MultipleSelectTreeView m_tree;

            public UpdateDisabler(MultipleSelectTreeView tree)
            {
                m_tree = tree;
                if (m_tree != null)
                    m_tree.BeginUpdate();
            }

            public void Dispose()
            {
                if (m_tree != null)
                    m_tree.EndUpdate();
            }
        }
    }
}
