/*
 * Shows a dialog that lets the user pick which data-domain nodes belong to a named user group.
 * ShowDialog looks up the group in the configuration, collects its saved browse nodes into
 * m_checkedNodes, then builds the tree so that matching nodes start checked and in bold. Checking
 * or unchecking a tree node adds or removes a row in SelectedNodesLV, and the Delete key unchecks
 * the tree node behind each removed row. On OK the states tagged on the remaining rows go to
 * ConfigureNodes and to the completion callback. Window bounds, splitter position and column width
 * are restored on Load and saved on FormClosing.
 */
using Opc.Ua;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace Plugin_OPCUA
{
    public partial class BrowseNodesDlg : OpcUaForm
    {
        /// <summary>
        /// Registry keys for the saved window bounds and for the splitter and column widths; Load
        /// and FormClosing must use the same names.
        /// </summary>
        const string windowRegistryName = "opcua_server_datadomain_window";
        const string widthsRegistryName = "opcua_server_datadomain_widths";

        #region Private Fields
        /// <summary>
        /// Set by ShowDialog and read by UpdateBrowseTree, so it must be assigned before the tree
        /// is built.
        /// </summary>
        private IList<BaseInstanceState> m_domainNodeStates;
        /// <summary>
        /// Called only from OkBT_Click, with the group name and the chosen states; Cancel never
        /// calls it.
        /// </summary>
        private Action<string, IList<BaseInstanceState>> m_completedCallback;
        private ListViewItemComparer m_selectedNodesLVItemSorter;
        /// <summary>
        /// Saved browse nodes of the group, matched against each new tree node by FullPath in
        /// AddDomainNode; it persists across ShowDialog calls on the same instance, with Contains
        /// skipping repeats.
        /// </summary>
        private List<OpcUaServerBrowseNode> m_checkedNodes = new List<OpcUaServerBrowseNode>();
        #endregion

        #region Public Constructor
        /// <summary>
        /// Create the instance.
        /// </summary>
        public BrowseNodesDlg()
        {
            InitializeComponent();

            OpcUaUtils.EnableDoubleBuffering(SelectedNodesLV);

            // Starts empty; OK appends to it and Cancel clears it.
            ConfigureNodes = new List<BaseInstanceState>();
            StatusSL.Text = string.Empty;

            BrowseList.AllowDrop = false;
            BrowseList.AfterCheck += BrowseList_AfterCheck;
            SelectedNodesLV.ColumnClick += SelectedNodesLV_ColumnClick;

            m_selectedNodesLVItemSorter = new ListViewItemComparer();
            // One comparer mode per column, and the list view has exactly one column.
            m_selectedNodesLVItemSorter.ColumnModes = new ListViewItemComparer.ComparerMode[1];
            SelectedNodesLV.ListViewItemSorter = m_selectedNodesLVItemSorter;
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// The nodes selected in the dialog.
        /// </summary>
        public IList<BaseInstanceState> ConfigureNodes { get; private set; }
        public string GroupName { get; private set; }

        /// <summary>
        /// Displays the dialog.
        /// </summary>
        public void ShowDialog(IWin32Window owner, string groupName, IList<BaseInstanceState> domainNodeStates,
            OpcUaConfiguration plubingConfig, Action<string, IList<BaseInstanceState>> completedCallback)
        {
            m_domainNodeStates = domainNodeStates;

            GroupNameTB.Text = groupName;
            GroupNameTB.SelectionStart = 0;
            // The text box is read-only, so OK passes the same name that was set here.
            GroupName = groupName;

            OpcUaUserGroup opcuaUsergroup = null;
            foreach (var usergroup in plubingConfig.OpcUaServer.UserGroups)
            {
                if (usergroup.GroupName == groupName)
                {
                    opcuaUsergroup = usergroup;
                    break;
                }
            }

            // The group must be found above; the loop only reads its saved nodes.
            foreach (var checkedNode in opcuaUsergroup.CustomBrowseNodes)
            {
                if (!m_checkedNodes.Contains(checkedNode)) m_checkedNodes.Add(checkedNode);
            }

            // Must run after m_checkedNodes is filled, because AddDomainNode decides from it which
            // nodes start checked.
            UpdateBrowseTree();
            m_completedCallback = completedCallback;

            UpdateStatus(_("Command"));
            ShowDialog(owner);
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Handles the Click event of the OK button.
        /// </summary>
        private void OkBT_Click(object sender, EventArgs e)
        {
            // Each row's Tag holds the tree node, and that node's Tag holds the state; rows that
            // fail either cast are skipped.
            foreach (ListViewItem listItem in SelectedNodesLV.Items)
            {
                if (listItem.Tag is TreeNode treeNode && treeNode.Tag is BaseInstanceState state)
                {
                    ConfigureNodes.Add(state);
                }
            }

            DialogResult = DialogResult.OK;
            // The callback runs before Close, so it sees the dialog still open with DialogResult
            // already OK.
            m_completedCallback?.Invoke(GroupNameTB.Text, ConfigureNodes);
            Close();
        }

        /// <summary>
        /// Handles the Click event of the Cancel button.
        /// </summary>
        private void CancelBT_Click(object sender, EventArgs e)
        {
            ConfigureNodes.Clear();
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void UpdateStatus(object status)
        {
            // Calls from a worker thread are re-queued onto the UI thread with BeginInvoke and
            // return at once; the label is only written on the UI thread.
            if (InvokeRequired)
            {
                BeginInvoke(new WaitCallback(UpdateStatus), status);
                return;
            }

            StatusSL.Text = status.ToString();
        }

        /// <summary>
        /// Nodes without a BaseInstanceState tag are ignored. Checking adds a row keyed and
        /// labelled by the display name, tagged with the tree node so OK and Delete can reach it;
        /// unchecking removes the row with that display-name key.
        /// </summary>
        private void BrowseList_AfterCheck(object sender, TreeViewEventArgs e)
        {
            BaseInstanceState tag = e.Node.Tag as BaseInstanceState;
            if (tag == null) return;

            if (e.Node.Checked)
            {
                if (SelectedNodesLV.Items.ContainsKey(tag.NodeId.ToString())) return;

                ListViewItem listItem = SelectedNodesLV.Items.Add(tag.DisplayName.ToString(),
                    tag.DisplayName.ToString(), 0);
                listItem.Tag = e.Node;
            }
            else
            {
                if (!SelectedNodesLV.Items.ContainsKey(tag.DisplayName.ToString())) return;

                SelectedNodesLV.Items.RemoveByKey(tag.DisplayName.ToString());
            }
        }

        /// <summary>
        /// Restores the dialog state.
        /// </summary>
        private void BrowseNodesDlg_Load(object sender, EventArgs e)
        {
            Rectangle position = RegistryAccesser.LoadPositionSize(windowRegistryName);
            // A stored dimension is applied only when it reaches the minimum size; for example a
            // stored height of 200 is below 297, so the designer height of 420 stays.
            if (MinimumSize.Height <= position.Height) Size = new Size(Size.Width, position.Height);
            if (MinimumSize.Width <= position.Width) Size = new Size(position.Width, Size.Height);
            Location = new Point(position.X, position.Y);

            IList<int> splitterDistances = RegistryAccesser.LoadWidths(widthsRegistryName);
            // Exactly two values are expected, in the order FormClosing writes them: splitter
            // distance, then column width.
            if (splitterDistances != null && splitterDistances.Count == 2)
            {
                // A stored distance below 10 is raised to 10 so the left panel stays visible.
                if (splitterDistances[0] < 10) splitContainer1.SplitterDistance = 10;
                else splitContainer1.SplitterDistance = splitterDistances[0];
                DisplayNameCH.Width = splitterDistances[1];
            }
        }
        private void BrowseNodesDlg_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Errors while saving are swallowed so closing the form always goes ahead.
            try
            {
                // save the position.
                RegistryAccesser.SavePositionSize(windowRegistryName, Bounds.X, Bounds.Y, Bounds.Height, Bounds.Width);
                List<int> splitterDistances = new List<int>();
                splitterDistances.Add(splitContainer1.SplitterDistance);
                splitterDistances.Add(DisplayNameCH.Width);
                RegistryAccesser.SaveWidths(widthsRegistryName, splitterDistances);
            }
            catch { }
        }
        #endregion

        private void SelectedNodesLV_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete)
            {
                // The selection is copied first because removing rows changes SelectedItems while
                // it would be enumerated.
                List<ListViewItem> delListItems = new List<ListViewItem>();
                foreach (ListViewItem listItem in SelectedNodesLV.SelectedItems)
                {
                    delListItems.Add(listItem);
                }

                foreach (ListViewItem delListItem in delListItems)
                {
                    var treeNode = delListItem.Tag as TreeNode;
                    if (treeNode != null)
                    {
                        SelectedNodesLV.Items.Remove(delListItem);
                        // Unchecks the matching tree node too, so the tree and the list stay in
                        // step.
                        UncheckNode(treeNode);
                    }
                }

                if (delListItems.Count > 0) UpdateStatus(_("Deselected the item"));
            }
            else if (e.KeyCode == Keys.A && e.Control)
            {
                try
                {
                    // BeginUpdate and EndUpdate batch the repaint, and finally ensures EndUpdate
                    // runs even if selection throws.
                    SelectedNodesLV.BeginUpdate();
                    foreach (ListViewItem listItem in SelectedNodesLV.Items)
                    {
                        listItem.Selected = true;
                    }
                }
                finally
                {
                    SelectedNodesLV.EndUpdate();
                }
            }
        }

        private void SelectedNodesLV_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            try
            {
                // Default to descending order when no order is set yet.
                if (m_selectedNodesLVItemSorter.Order == SortOrder.None)
                {
                    m_selectedNodesLVItemSorter.Order = SortOrder.Descending;
                }
                // Only the column is changed here; once set, the order is kept as it is across
                // clicks.
                m_selectedNodesLVItemSorter.Column = e.Column;

                // Perform the sort with these new sort options.
                SelectedNodesLV.Sort();
                SelectedNodesLV.SetSortIcon(e.Column, m_selectedNodesLVItemSorter.Order);
            }
            catch { }
        }

        public void UpdateBrowseTree()
        {
            try
            {
                BrowseList.BeginUpdate();

                // A synthetic root named Server in namespace index 2 is added before the domain
                // states, so it is always the first top-level node.
                DataPointObjectState serverNodeState = new DataPointObjectState(null);
                var rootNodeName = "Server";
                serverNodeState.NodeId = new NodeId(rootNodeName, 2);
                serverNodeState.DisplayName = rootNodeName;
                AddDomainNode(serverNodeState);

                // Each domain state becomes another top-level node, not a child of Server.
                foreach (var nodeState in m_domainNodeStates)
                {
                    AddDomainNode(nodeState);
                }
            }
            finally
            {
                BrowseList.EndUpdate();
            }
        }

        private void AddDomainNode(BaseInstanceState nodeState)
        {
            // The node's Tag keeps the state so later handlers can read it back.
            BrowseTreeNode treeNode = new BrowseTreeNode($"{nodeState.DisplayName}", $"{nodeState.NodeId}");
            treeNode.Tag = nodeState;
            BrowseList.Nodes.AddRange(new TreeNode[] { treeNode });
            treeNode.NodeFont = System.Drawing.SystemFonts.DialogFont;

            // FullPath is read only after the node is added, because TreeNode.FullPath throws for
            // a node not yet in a TreeView.
            var nodeCheck = new OpcUaServerBrowseNode { NodeId = nodeState.NodeId.ToString() };
            nodeCheck.FullPath = treeNode.FullPath;
            foreach (var customNode in m_checkedNodes)
            {
                if (customNode.FullPath != nodeCheck.FullPath) continue;

                // The tree's check flags are raised only around setting the check state and reset
                // right after, so user clicks see them false again.
                BrowseList.ForceCheckNode = BrowseList.AutoCheckNode = true;
                treeNode.Checked = treeNode.CheckedInternal = true;
                BrowseList.ForceCheckNode = BrowseList.AutoCheckNode = false;
                // Bold marks nodes that were saved for the group; the loop stops at the first
                // FullPath match.
                treeNode.NodeFont = new Font(treeNode.NodeFont, FontStyle.Bold);
                break;
            }
        }

        /// <summary>
        /// Raises both flags for the tree's own UncheckNode call, resets them afterwards, and
        /// returns that call's result.
        /// </summary>
        public bool UncheckNode(TreeNode tn)
        {
            BrowseList.ForceCheckNode = true;
            BrowseList.DeleteCheckNode = true;
            var uncheck = BrowseList.UncheckNode(tn, true);
            BrowseList.ForceCheckNode = false;
            BrowseList.DeleteCheckNode = false;
            return uncheck;
        }
    }
}
