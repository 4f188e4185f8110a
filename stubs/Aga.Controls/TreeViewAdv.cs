// Stand-in for Aga.Controls' TreeViewAdv (not served): a tree model of nodes with text, tag and
// check state, and a tree view control that shows the model through a WinForms TreeView, with
// the node controls (check box, text box) the OPC UA plugin's browse dialogs (057) configure.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Aga.Controls.Tree
{
    public enum TreeSelectionMode { Single, Multi, MultiSameParent }

    /// <summary>
    /// The nodes from the root to a node.
    /// </summary>
    public class TreePath
    {
        public TreePath() { FullPath = new object[0]; }
        public TreePath(object[] path) { FullPath = path ?? new object[0]; }

        public object[] FullPath { get; private set; }
        public bool IsEmpty() => FullPath.Length == 0;
        public object LastNode => FullPath.Length == 0 ? null : FullPath[FullPath.Length - 1];
    }

    public class TreeModelEventArgs : EventArgs
    {
        public TreeModelEventArgs(TreePath parent, object[] children) { Path = parent; Children = children; }
        public TreePath Path { get; private set; }
        public object[] Children { get; private set; }
    }

    public interface ITreeModel
    {
        System.Collections.IEnumerable GetChildren(TreePath treePath);
        bool IsLeaf(TreePath treePath);
        event EventHandler<TreeModelEventArgs> NodesChanged;
        event EventHandler<TreeModelEventArgs> NodesInserted;
        event EventHandler<TreeModelEventArgs> NodesRemoved;
        event EventHandler<TreeModelEventArgs> StructureChanged;
    }

    /// <summary>
    /// A node of the tree model.
    /// </summary>
    public class Node
    {
        string m_text;
        CheckState m_checkState;

        public Node() { Nodes = new NodeCollection(this); }
        public Node(string text) : this() { m_text = text; }

        public Node Parent { get; internal set; }
        public NodeCollection Nodes { get; private set; }
        public object Tag { get; set; }
        public TreeModel Model => Parent == null ? m_model : Parent.Model;
        internal TreeModel m_model;

        public string Text
        {
            get { return m_text; }
            set { m_text = value; NotifyModel(); }
        }

        public CheckState CheckState
        {
            get { return m_checkState; }
            set { m_checkState = value; NotifyModel(); }
        }

        public bool IsChecked
        {
            get { return m_checkState != CheckState.Unchecked; }
            set { CheckState = value ? CheckState.Checked : CheckState.Unchecked; }
        }

        public bool IsLeaf => Nodes.Count == 0;

        /// <summary>
        /// The texts of the node and its ancestors below the root, joined by the separator.
        /// </summary>
        public string GetPathString(string separator)
        {
            var names = new List<string>();
            for (Node node = this; node != null && node.Parent != null; node = node.Parent) names.Insert(0, node.Text);
            return string.Join(separator, names);
        }

        void NotifyModel() => Model?.OnNodesChanged(this);

        public override string ToString() => Text;
    }

    public class NodeCollection : Collection<Node>
    {
        readonly Node m_owner;

        public NodeCollection(Node owner) { m_owner = owner; }

        protected override void InsertItem(int index, Node item)
        {
            item.Parent = m_owner;
            base.InsertItem(index, item);
            m_owner.Model?.OnStructureChanged(m_owner);
        }

        protected override void RemoveItem(int index)
        {
            this[index].Parent = null;
            base.RemoveItem(index);
            m_owner.Model?.OnStructureChanged(m_owner);
        }

        protected override void ClearItems()
        {
            foreach (Node node in this) node.Parent = null;
            base.ClearItems();
            m_owner.Model?.OnStructureChanged(m_owner);
        }
    }

    /// <summary>
    /// A tree of nodes below an invisible root.
    /// </summary>
    public class TreeModel : ITreeModel
    {
        public TreeModel()
        {
            Root = new Node { m_model = this };
        }

        public Node Root { get; private set; }
        public NodeCollection Nodes => Root.Nodes;

        public event EventHandler<TreeModelEventArgs> NodesChanged;
        public event EventHandler<TreeModelEventArgs> NodesInserted;
        public event EventHandler<TreeModelEventArgs> NodesRemoved;
        public event EventHandler<TreeModelEventArgs> StructureChanged;

        public TreePath GetPath(Node node)
        {
            var path = new List<object>();
            for (Node n = node; n != null && n != Root; n = n.Parent) path.Insert(0, n);
            return new TreePath(path.ToArray());
        }

        /// <summary>
        /// The node at the path; the path's parts are nodes or node texts.
        /// </summary>
        public Node FindNode(TreePath path)
        {
            Node node = Root;
            foreach (object part in path.FullPath)
            {
                node = part as Node ?? node.Nodes.FirstOrDefault(n => n.Text == Convert.ToString(part) || n.GetPathString(".") == Convert.ToString(part))
                    ?? FindByPath(Root, Convert.ToString(part));
                if (node == null) return null;
            }
            return node;
        }

        static Node FindByPath(Node parent, string path)
        {
            foreach (Node child in parent.Nodes)
            {
                if (child.GetPathString(".") == path) return child;
                Node found = FindByPath(child, path);
                if (found != null) return found;
            }
            return null;
        }

        public System.Collections.IEnumerable GetChildren(TreePath treePath)
        {
            Node node = treePath.IsEmpty() ? Root : FindNode(treePath);
            return node == null ? Enumerable.Empty<Node>() : node.Nodes;
        }

        public bool IsLeaf(TreePath treePath)
        {
            Node node = FindNode(treePath);
            return node == null || node.IsLeaf;
        }

        internal void OnNodesChanged(Node node)
        {
            Node parent = node.Parent ?? Root;
            NodesChanged?.Invoke(this, new TreeModelEventArgs(GetPath(parent), new object[] { node }));
        }

        internal void OnStructureChanged(Node node)
        {
            StructureChanged?.Invoke(this, new TreeModelEventArgs(GetPath(node), new object[0]));
        }
    }

    /// <summary>
    /// A node as the view shows it.
    /// </summary>
    public class TreeNodeAdv
    {
        public TreeNodeAdv(object tag) { Tag = tag; }
        public object Tag { get; private set; }
        public Node Node => Tag as Node;
        public bool IsExpanded { get; set; }
    }

    public class TreeViewAdvEventArgs : EventArgs
    {
        public TreeViewAdvEventArgs(TreeNodeAdv node) { Node = node; }
        public TreeNodeAdv Node { get; private set; }
    }

    public class ToolTipProvider { }

    /// <summary>
    /// A tree view of a model: each model node is a WinForms tree node with its text and check
    /// box; expanding a node raises Expanding first, so the model can load its children on demand.
    /// </summary>
    public class TreeViewAdv : Control
    {
        readonly TreeView m_view = new TreeView { Dock = DockStyle.Fill, CheckBoxes = true };
        ITreeModel m_model;
        int m_updating;

        public TreeViewAdv()
        {
            NodeControls = new Collection<NodeControls.NodeControl>();
            Controls.Add(m_view);
            m_view.BeforeExpand += (s, e) =>
            {
                var node = e.Node.Tag as Node;
                if (node != null) Expanding?.Invoke(this, new TreeViewAdvEventArgs(new TreeNodeAdv(node) { IsExpanded = true }));
            };
            m_view.AfterCheck += (s, e) =>
            {
                var node = e.Node.Tag as Node;
                if (node == null || node.IsChecked == e.Node.Checked) return;
                foreach (NodeControls.NodeCheckBox box in NodeControls.OfType<NodeControls.NodeCheckBox>()) box.OnCheckStatesChanging();
                node.IsChecked = e.Node.Checked;
                foreach (NodeControls.NodeCheckBox box in NodeControls.OfType<NodeControls.NodeCheckBox>()) box.OnCheckStatesChanged();
            };
        }

        public event EventHandler<TreeViewAdvEventArgs> Expanding;

        public Collection<NodeControls.NodeControl> NodeControls { get; private set; }
        public TreeSelectionMode SelectionMode { get; set; }
        public bool LoadOnDemand { get; set; }
        public TreeNodeAdv SelectedNode { get; set; }
        public ToolTipProvider DefaultToolTipProvider { get; set; }
        public Color DragDropMarkColor { get; set; }
        public Color LineColor { get; set; }

        public ITreeModel Model
        {
            get { return m_model; }
            set
            {
                if (m_model != null) { m_model.NodesChanged -= OnModelChanged; m_model.StructureChanged -= OnModelChanged; }
                m_model = value;
                if (m_model != null) { m_model.NodesChanged += OnModelChanged; m_model.StructureChanged += OnModelChanged; }
                Rebuild();
            }
        }

        public void BeginUpdate() { m_updating++; m_view.BeginUpdate(); }

        public void EndUpdate()
        {
            if (m_updating > 0) m_updating--;
            m_view.EndUpdate();
            if (m_updating == 0) Rebuild();
        }

        void OnModelChanged(object sender, TreeModelEventArgs e)
        {
            if (m_updating > 0) return;
            if (InvokeRequired) BeginInvoke(new Action(Rebuild));
            else Rebuild();
        }

        void Rebuild()
        {
            m_view.Nodes.Clear();
            if (m_model == null) return;
            Fill(m_view.Nodes, new TreePath());
        }

        void Fill(TreeNodeCollection target, TreePath path)
        {
            foreach (object child in m_model.GetChildren(path))
            {
                var node = child as Node;
                var item = new TreeNode(node == null ? Convert.ToString(child) : node.Text) { Tag = child, Checked = node != null && node.IsChecked };
                target.Add(item);
                var childPath = new List<object>(path.FullPath) { child };
                if (node != null && node.IsLeaf && LoadOnDemand) item.Nodes.Add(new TreeNode());
                else Fill(item.Nodes, new TreePath(childPath.ToArray()));
            }
        }
    }
}

namespace Aga.Controls.Tree.NodeControls
{
    public abstract class NodeControl
    {
        public int LeftMargin { get; set; }
        public object ParentColumn { get; set; }
    }

    public abstract class BindableControl : NodeControl
    {
        public string DataPropertyName { get; set; }
    }

    public abstract class EditableControl : BindableControl
    {
        public bool EditEnabled { get; set; }
    }

    public class NodeTextBox : EditableControl
    {
        public bool IncrementalSearchEnabled { get; set; }
    }

    /// <summary>
    /// The check box of each node; a user's check change is bracketed by CheckStatesChanging and
    /// CheckStatesChanged.
    /// </summary>
    public class NodeCheckBox : EditableControl
    {
        public class CheckStatesEventArgs : EventArgs { }

        public event EventHandler<CheckStatesEventArgs> CheckStatesChanging;
        public event EventHandler<CheckStatesEventArgs> CheckStatesChanged;

        internal void OnCheckStatesChanging() => CheckStatesChanging?.Invoke(this, new CheckStatesEventArgs());
        internal void OnCheckStatesChanged() => CheckStatesChanged?.Invoke(this, new CheckStatesEventArgs());
    }
}
