/*
 * Lets the user choose OPC UA nodes by checking them in a browse tree or by typing a NodeId and
 * point name, and collects the choices in a list view. ShowDialog either reuses the session it is
 * given or opens one with Connect. It then fills the tree, seeds the list from
 * connectionConfig.ManuallySelectNodes and shows the modal form. Two dictionaries keyed by the
 * same dotted path, ListViewItems for rows and m_selectedNodes for nodes, are kept in step by
 * AddToSelectedNodes and RemoveFromSelectedNodes. OK copies m_selectedNodes into m_configureNodes
 * for the callback; closing closes only a session the dialog opened and saves layout to the
 * registry, which Load reads back.
 */
namespace Plugin_OPCUA
{
  using Opc.Ua;
  using Opc.Ua.Client;
  using Opc.Ua.Configuration;
  using System;
  using System.Collections.Generic;
  using System.Diagnostics;
  using System.Drawing;
  using System.Linq;
  using System.Security.Cryptography.X509Certificates;
  using System.ServiceModel.Description;
  using System.Threading;
  using System.Windows.Forms;

  public partial class ConfigureNodesDlg : OpcUaForm
  {
    /// <summary>
    /// Registry key under which FormClosing saves, and Load restores, the window's bounds.
    /// </summary>
    private const string windowRegistryName = "opcua_client_datadomain_window";
    /// <summary>
    /// Despite the name, this key holds eight ints in fixed order: splitter distance, two column
    /// widths, four checkbox or combo states and the delimiter index.
    /// </summary>
    private const string widthsRegistryName = "opcua_client_datadomain_widths";

    /// <summary>
    /// Passed to Session.Close by Disconnect, both on close and when the secure channel closes.
    /// </summary>
    private int m_sessionTimeout = 1000;
    private OpcUaClientConnection m_connectionConfig;
    private Session m_clientSession;
    /// <summary>
    /// Set only when ShowDialog had to call Connect. Disconnect acts only when it is true, so a
    /// session passed in by the caller is never closed here.
    /// </summary>
    private bool m_isConnectedDialog = false;
    /// <summary>
    /// Filled only by OkBT_Click; FormClosing clears it for any other DialogResult, so a cancelled
    /// dialog leaves it empty.
    /// </summary>
    public IList<OpcUaClientManuallySelectNode> m_configureNodes;
    /// <summary>
    /// Maps a node's dotted path, such as "Objects.Plant.Temp", to its row, so one path never gets
    /// two rows.
    /// </summary>
    private Dictionary<string, ListViewItem> ListViewItems = new Dictionary<string, ListViewItem>();
    private ListViewItemComparer m_selectedNodesLVItemSorter;
    private ApplicationInstance m_appInstance;
    private Action<IList<OpcUaClientManuallySelectNode>> m_completedCallback;
    /// <summary>
    /// Same keys as ListViewItems, mapped to the node each row stands for; its non-null values
    /// become the result on OK.
    /// </summary>
    private Dictionary<string, OpcUaClientManuallySelectNode> m_selectedNodes = new Dictionary<string, OpcUaClientManuallySelectNode>();

    /// <summary>
    /// Incremented once for each row that RemoveFromSelectedNodes(BrowseTreeNode) takes out of the
    /// list.
    /// </summary>
    private int RemoveCount;
    /// <summary>
    /// True while DeleteSelectedItems clears the list selection, so the SelectedIndexChanged
    /// handler ignores the events that clearing raises.
    /// </summary>
    private bool IsClearingSelectedItems;
    public ConfigureNodesDlg()
    {
      InitializeComponent();
      OpcUaUtils.EnableDoubleBuffering(this.SelectedNodesLV);
      this.m_configureNodes = new List<OpcUaClientManuallySelectNode>();
      this.StatusSL.Text = string.Empty;
      // These three handlers are wired here in code; AfterSelect is wired in InitializeComponent.
      this.BrowseNodesTV.AfterCheck += this.BrowseNodesTV_AfterCheck;
      this.BrowseNodesTV.BeforeExpand += this.BrowseNodesTV_BeforeExpand;
      this.BrowseNodesTV.NotifyMessage += this.BrowseNodesTV_NotifyMessage;
      this.SelectedNodesLV.ColumnClick += new ColumnClickEventHandler(this.SelectedNodesLV_ColumnClick);
      m_selectedNodesLVItemSorter = new ListViewItemComparer();
      // The comparer gets one ComparerMode slot.
      m_selectedNodesLVItemSorter.ColumnModes = new ListViewItemComparer.ComparerMode[1];
    }

    private void BrowseNodesTV_NotifyMessage(object sender, BrowseListControl.NotifyMessageEventArgs e)
    {
      UpdateStatus(e.Message);
    }

    private void SelectedNodesLV_ColumnClick(object sender, ColumnClickEventArgs e)
    {
      try
      {
        // The first click sorts descending; later clicks keep the Order the comparer holds at that
        // time.
        if (m_selectedNodesLVItemSorter.Order == SortOrder.None)
        {
          m_selectedNodesLVItemSorter.Order = SortOrder.Descending;
        }
        m_selectedNodesLVItemSorter.Column = e.Column;
        // The sorter is attached only for this Sort call and then detached, so rows added later
        // keep their insertion position. Any exception from sorting or from the icon is swallowed.
        this.SelectedNodesLV.ListViewItemSorter = m_selectedNodesLVItemSorter;
        this.SelectedNodesLV.Sort();
        this.SelectedNodesLV.SetSortIcon(e.Column, m_selectedNodesLVItemSorter.Order);
        this.SelectedNodesLV.ListViewItemSorter = null;
      }
      catch { }
    }

    /// <summary>
    /// The preconfigured nodes are handed to the tree before it is built and cleared once it and
    /// the list are filled. If Connect fails, the form is never shown and the callback is never
    /// called.
    /// </summary>
    public void ShowDialog(IWin32Window owner,
            OpcUaClientConnection connectionConfig,
            ApplicationInstance appInstance,
            Action<IList<OpcUaClientManuallySelectNode>> callback,
            Session connecetedSession)
    {
      this.m_connectionConfig = connectionConfig;
      this.m_appInstance = appInstance;
      this.m_completedCallback = callback;
      this.EndpointUriTB.Text = connectionConfig.EndpointURI;
      this.m_clientSession = connecetedSession;
      this.BrowseNodesTV.SetPreConfigureNodes(connectionConfig.ManuallySelectNodes);
      this.BrowseNodesTV.LargeUpdateStarted += BrowseNodesTV_LargeUpdateStarted;
      this.BrowseNodesTV.LargeUpdateEnded += BrowseNodesTV_LargeUpdateEnded;

      // A live session from the caller is reused as is, and m_isConnectedDialog stays false.
      if (m_clientSession != null && !m_clientSession.Disposed)
      {
        // Losing the channel triggers Disconnect.
        m_clientSession.SecureChannelClosed += ClientSession_SecureChannelClosed;
        OpcUaUtils.UpdateNamespaceUris(m_clientSession, connectionConfig);
        UpdateBrowseTree();
        UpdateSelectedNodes(connectionConfig.ManuallySelectNodes);
        BrowseNodesTV.ClearPreConfigureNodes();
        InitializeStatus();
        this.ShowDialog(owner);
      }
      else
      {
        m_isConnectedDialog = true;
        if (Connect())
        {
          m_clientSession.SecureChannelClosed += ClientSession_SecureChannelClosed;
          OpcUaUtils.UpdateNamespaceUris(m_clientSession, connectionConfig);
          UpdateBrowseTree();
          UpdateSelectedNodes(connectionConfig.ManuallySelectNodes);
          BrowseNodesTV.ClearPreConfigureNodes();
          InitializeStatus();
          this.ShowDialog(owner);
        }
      }
      // Runs whether or not the dialog was shown, handing focus back to the owning form.
      if (owner is Form)
      {
        (owner as Form).Activate();
      }
    }

    private void ClientSession_SecureChannelClosed(object sender, EventArgs e)
    {
      Disconnect(m_sessionTimeout);
    }

    /// <summary>
    /// Rebuilds the list from saved configuration. The key joins the path element names with ".",
    /// so names Objects, Plant and Temp give "Objects.Plant.Temp". Each node needs at least one
    /// path element, because the last one names the temporary tree node.
    /// </summary>
    private void UpdateSelectedNodes(List<OpcUaClientManuallySelectNode> manuallySelectNodes)
    {
      foreach (OpcUaClientManuallySelectNode node in manuallySelectNodes)
      {
        string path = "";
        foreach (OpcUaClientManuallySelectNode.PathElement element in node.PathElements)
        {
          if (!string.IsNullOrEmpty(path))
          {
            path += ".";
          }
          path += element.Name;
        }
        BrowseTreeNode browseNode = new BrowseTreeNode(node.PathElements[node.PathElements.Count - 1].Name, path);
        browseNode.Tag = node;
        AddToSelectedNodes(browseNode);
      }
    }

    private void InitializeStatus()
    {
      UpdateStatus(_("Command"));
    }

    private void BrowseNodesTV_LargeUpdateStarted(object sender, EventArgs e)
    {
      BeginUpdate();
    }

    private void BrowseNodesTV_LargeUpdateEnded(object sender, EventArgs e)
    {
      EndUpdate();
    }

    /// <summary>
    /// Returns false after showing a message box when OpcUaUtils.Connect reports failure or throws.
    /// For a ServiceResultException the text comes from its status code, and the error is also
    /// traced.
    /// </summary>
    private bool Connect()
    {
      bool result = false;
      try
      {
        UpdateStatus(_("Create Session"));
        string statusMessage;
        result = OpcUaUtils.Connect(m_connectionConfig, m_appInstance, out this.m_clientSession, out statusMessage);
        if (!result)
        {
          MessageBox.Show(string.Format(_("{0} Endpoint='{1}'"), statusMessage, this.m_connectionConfig.EndpointURI), _("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
      }
      catch (Exception ex)
      {
        result = false;
        ServiceResultException sre = ex as ServiceResultException;
        string errorMessage = _("UA Client: error during attach: ");
        if (sre != null)
        {
          errorMessage += OpcUaUtils.GetErrorMessage(sre.StatusCode, sre.Message);
        }
        else
        {
          errorMessage += ex.Message;
        }
        Utils.Trace(Utils.TraceMasks.Error, _("{0} Endpoint='{1}'"), errorMessage, m_connectionConfig.EndpointURI);
        MessageBox.Show(string.Format(_("{0} Endpoint='{1}'"), errorMessage, m_connectionConfig.EndpointURI), _("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
      return result;
    }

    /// <summary>
    /// Returns early only for a session that exists and is disposed; a null session is still passed
    /// to the tree.
    /// </summary>
    private void UpdateBrowseTree()
    {
      if (m_clientSession != null && m_clientSession.Disposed)
      {
        return;
      }
      BrowseNodesTV.UpdateBrowseTree(m_clientSession, m_connectionConfig.MaxRequestItemCount);
    }

    /// <summary>
    /// After closing, the field is nulled so a second call does nothing. Errors from Close are
    /// swallowed.
    /// </summary>
    private void Disconnect(int timeout)
    {
      try
      {
        if (m_isConnectedDialog && m_clientSession != null)
        {
          m_clientSession.Close(timeout);
          m_clientSession = null;
          UpdateStatus(_("Closed Session"));
        }
      }
      catch
      { }
    }

    private void OkBT_Click(object sender, EventArgs e)
    {
      // Null entries are skipped. The callback runs before Close, so FormClosing sees
      // DialogResult.OK and keeps the list.
      this.m_configureNodes.Clear();
      foreach (var node in m_selectedNodes.Values)
      {
        if (node != null)
        {
          this.m_configureNodes.Add(node);
        }
      }
      this.DialogResult = DialogResult.OK;
      if (m_completedCallback != null)
      {
        m_completedCallback(m_configureNodes);
      }
      this.Close();
    }

    private void CancelBT_Click(object sender, EventArgs e)
    {
      this.DialogResult = DialogResult.Cancel;
      this.Close();
    }

    /// <summary>
    /// Callable from any thread: off the UI thread it re-posts itself with BeginInvoke, whose
    /// argument shape matches WaitCallback. Null is ignored.
    /// </summary>
    public void UpdateStatus(object status)
    {
      if (this.InvokeRequired)
      {
        this.BeginInvoke(new WaitCallback(UpdateStatus), new object[] { status });
        return;
      }
      if (status == null)
      {
        return;
      }
      try
      {
        this.StatusSL.Text = status.ToString();
      }
      catch { }
    }

    private void ConfigureNodesDlg_Load(object sender, EventArgs e)
    {
      var positionSize = RegistryAccesser.LoadPositionSize(windowRegistryName);
      // Each saved dimension is used only if it is not below MinimumSize; the saved location is
      // always applied.
      if (this.MinimumSize.Height <= positionSize.Height)
      {
        this.Size = new Size(this.Size.Width, positionSize.Height);
      }
      if (this.MinimumSize.Width <= positionSize.Width)
      {
        this.Size = new Size(positionSize.Width, this.Size.Height);
      }
      this.Location = new Point(positionSize.X, positionSize.Y);

      var widths = RegistryAccesser.LoadWidths(widthsRegistryName);
      // A saved list with any count other than eight is ignored, leaving the designer defaults. A
      // stored 1 means checked, anything else unchecked.
      if (widths != null && widths.Count == 8)
      {
        this.splitContainer1.SplitterDistance = widths[0];
        this.SelectNodes_DisplayNameCH.Width = widths[1];
        this.SelectNodes_NodeIdCH.Width = widths[2];
        if (widths[3] == 1)
        {
          this.SelectVariableOnlyCB.Checked = true;
          this.BrowseNodesTV.SelectVariableOnly = this.SelectVariableOnlyCB.Checked;
        }
        else
        {
          this.SelectVariableOnlyCB.Checked = false;
          this.BrowseNodesTV.SelectVariableOnly = this.SelectVariableOnlyCB.Checked;
        }
        if (widths[4] == 1)
        {
          this.SelectAllChildrenCB.Checked = true;
          this.BrowseNodesTV.SelectAllChildren = this.SelectAllChildrenCB.Checked;
        }
        else
        {
          this.SelectAllChildrenCB.Checked = false;
          this.BrowseNodesTV.SelectAllChildren = this.SelectAllChildrenCB.Checked;
        }
        this.CopyItemCB.Checked = widths[5] == 1 ? true : false;
        this.RecongizeDelimiterCB.Checked = widths[6] == 1 ? true : false;
        // Index into the five delimiter items added in InitializeComponent.
        this.DelimiterCB.SelectedIndex = widths[7];
      }
    }

    private void ConfigureNodesDlg_FormClosing(object sender, FormClosingEventArgs e)
    {
      // Disconnect comes first so the session is closed even if saving to the registry fails,
      // since those failures are swallowed.
      Disconnect(m_sessionTimeout);
      if (this.DialogResult != DialogResult.OK)
      {
        this.m_configureNodes.Clear();
      }
      try
      {
        RegistryAccesser.SavePositionSize(windowRegistryName, this.Bounds.X, this.Bounds.Y, this.Bounds.Height, this.Bounds.Width);
        List<int> widths = new List<int>();
        widths.Add(this.splitContainer1.SplitterDistance);
        widths.Add(this.SelectNodes_DisplayNameCH.Width);
        widths.Add(this.SelectNodes_NodeIdCH.Width);
        widths.Add(this.SelectVariableOnlyCB.Checked ? 1 : 0);
        widths.Add(this.SelectAllChildrenCB.Checked ? 1 : 0);
        widths.Add(this.CopyItemCB.Checked ? 1 : 0);
        widths.Add(this.RecongizeDelimiterCB.Checked ? 1 : 0);
        widths.Add(this.DelimiterCB.SelectedIndex);
        RegistryAccesser.SaveWidths(widthsRegistryName, widths);
      }
      catch { }
    }

    /// <summary>
    /// A newly checked node is added unless its FullPath already has a row; unchecking removes its
    /// row and entry.
    /// </summary>
    private void BrowseNodesTV_AfterCheck(object sender, TreeViewEventArgs e)
    {
      OpcUaClientManuallySelectNode node = e.Node.Tag as OpcUaClientManuallySelectNode;
      BrowseTreeNode nodeCast = e.Node as BrowseTreeNode;
      if (nodeCast == null)
      {
        return;
      }
      if (nodeCast.Checked)
      {
        if (ListViewItems.ContainsKey(node.FullPath.ToString()))
        {
          return;
        }
        AddToSelectedNodes(nodeCast);
      }
      else
      {
        RemoveFromSelectedNodes(nodeCast);
      }
    }

    /// <summary>
    /// For Checked the node is added and its subtree walked, for Indeterminate it is removed and
    /// its subtree walked, and for Unchecked it is only removed. The call then repeats on each
    /// parent up to the root.
    /// </summary>
    private void ChangeParentState(BrowseTreeNode node)
    {
      if (node == null)
      {
        return;
      }
      switch (node.CheckState)
      {
        case CheckState.Checked:
          AddToSelectedNodes(node);
          ChangeChildState(node.Nodes);
          break;
        case CheckState.Indeterminate:
          RemoveFromSelectedNodes(node);
          ChangeChildState(node.Nodes);
          break;
        case CheckState.Unchecked:
          RemoveFromSelectedNodes(node);
          break;
      }
      ChangeParentState(node.Parent as BrowseTreeNode);
    }

    /// <summary>
    /// When the parent is fully checked, each child's row is removed and its subtree walked, so
    /// only the parent stays listed. Otherwise each child is handled by its own check state.
    /// </summary>
    private void ChangeChildState(TreeNodeCollection nodes)
    {
      foreach (BrowseTreeNode childNode in nodes)
      {
        if (childNode == null)
        {
          continue;
        }
        if ((childNode.Parent as BrowseTreeNode).CheckState == CheckState.Checked)
        {
          RemoveFromSelectedNodes(childNode);
          ChangeChildState(childNode.Nodes);
          continue;
        }
        switch (childNode.CheckState)
        {
          case CheckState.Checked:
            AddToSelectedNodes(childNode);
            ChangeChildState(childNode.Nodes);
            break;
          case CheckState.Indeterminate:
            ChangeChildState(childNode.Nodes);
            break;
          case CheckState.Unchecked:
            RemoveFromSelectedNodes(childNode);
            break;
        }
      }
    }

    /// <summary>
    /// The key comes from GetFullPathKey, so it may differ from the joined-names key
    /// AddToSelectedNodes uses when a node's FullPath is set. The dictionary entry is removed even
    /// if no row was found.
    /// </summary>
    private void RemoveFromSelectedNodes(BrowseTreeNode node)
    {
      if (node == null)
      {
        return;
      }
      OpcUaClientManuallySelectNode selectNode = node.Tag as
          OpcUaClientManuallySelectNode;
      if (selectNode == null)
      {
        return;
      }
      var key = GetFullPathKey(selectNode);
      if (ListViewItems.ContainsKey(key))
      {
        ListViewItem lvItem = ListViewItems[key];
        ListViewItems.Remove(key);
        this.SelectedNodesLV.Items.Remove(lvItem);
        RemoveCount++;
      }
      RemoveFromSelectedNodes(key);
    }

    /// <summary>
    /// Returns FullPath when set; otherwise it joins the element names with ".", so A and B give
    /// "A.B". A null node gives "".
    /// </summary>
    private static string GetFullPathKey(OpcUaClientManuallySelectNode selectNode)
    {
      var key = "";
      if (selectNode != null)
      {
        if (!string.IsNullOrEmpty(selectNode.FullPath))
        {
          key = selectNode.FullPath;
        }
        else
        {
          foreach (var element in selectNode.PathElements)
          {
            if (!string.IsNullOrEmpty(key))
            {
              key += ".";
            }
            key += element.Name;
          }
        }
      }
      return key;
    }

    private void RemoveFromSelectedNodes(string key)
    {
      // An empty key is ignored, and a missing key is not an error.
      if (!string.IsNullOrEmpty(key) && m_selectedNodes.ContainsKey(key))
      {
        m_selectedNodes.Remove(key);
      }
    }

    /// <summary>
    /// A zero NamespaceId is resolved from the namespace URI, and missing path elements are rebuilt
    /// from the tree ancestry. An empty key or one already listed makes the call a no-op. The row's
    /// Tag is the tree node, so deletion can later uncheck it in the tree.
    /// </summary>
    private void AddToSelectedNodes(TreeNode node)
    {
      OpcUaClientManuallySelectNode selectNode = node.Tag as
          OpcUaClientManuallySelectNode;
      if (selectNode == null)
      {
        return;
      }
      if (selectNode.NamespaceId == 0)
      {
        selectNode.NamespaceId = m_connectionConfig.GetNamespaceIndex(selectNode.NamespaceUri);
      }
      if (selectNode.PathElements.Count == 0)
      {
        UpdatePathElements(selectNode, node);
      }
      string key = "";
      foreach (var element in selectNode.PathElements)
      {
        if (!string.IsNullOrEmpty(key))
        {
          key += ".";
        }
        key += element.Name;
      }
      if (string.IsNullOrEmpty(key) || ListViewItems.ContainsKey(key))
      {
        return;
      }
      ListViewItem lvItem = this.SelectedNodesLV.Items.Add(key, key, 0);
      var id = "";
      if (string.IsNullOrEmpty(selectNode.Id))
      {
        id = "";
        // The row is still added, with an empty NodeId column; the empty id is only traced.
        Utils.Trace(Utils.TraceMasks.StackTrace, _("NodeId is an empty. Url='{0}', Name='{1}'"), this.m_connectionConfig.EndpointURI, key);
      }
      else
      {
        id = selectNode.Id;
      }
      lvItem.SubItems.Add(id);
      lvItem.Tag = node;
      ListViewItems.Add(key, lvItem);
      m_selectedNodes[key] = selectNode;
    }

    /// <summary>
    /// Recurses to the root before appending, so elements come out root first. Objects, Plant and
    /// Temp give three elements in that order. Ancestors whose Tag is not a select node add
    /// nothing.
    /// </summary>
    private void UpdatePathElements(OpcUaClientManuallySelectNode
        addSelectNode, TreeNode node)
    {
      if (node == null)
      {
        return;
      }
      UpdatePathElements(addSelectNode, node.Parent);
      OpcUaClientManuallySelectNode selectNode = node.Tag as
          OpcUaClientManuallySelectNode;
      if (selectNode == null)
      {
        return;
      }
      addSelectNode.AddPathElement(m_connectionConfig.GetNamespaceIndex(selectNode.NamespaceUri), selectNode.Name, selectNode.FullPath);
    }

    /// <summary>
    /// Suspends painting of both controls; EndUpdate resumes them in reverse order, and calls must
    /// be paired.
    /// </summary>
    public void BeginUpdate()
    {
      this.SelectedNodesLV.BeginUpdate();
      this.BrowseNodesTV.BeginUpdate();
    }

    public void EndUpdate()
    {
      this.BrowseNodesTV.EndUpdate();
      this.SelectedNodesLV.EndUpdate();
    }

    /// <summary>
    /// When a checked node is expanded, each child is checked; each check raises AfterCheck, which
    /// adds that child to the list.
    /// </summary>
    private void BrowseNodesTV_BeforeExpand(object sender,
        TreeViewCancelEventArgs e)
    {
      BrowseTreeNode browseNode = e.Node as BrowseTreeNode;
      if (browseNode == null)
      {
        return;
      }
      if (browseNode.CheckState == CheckState.Checked)
      {
        for (int i = 0; i < browseNode.Nodes.Count; i++)
        {
          browseNode.Nodes[i].Checked = true;
        }
      }
    }

    private void DeleteSelectedItems()
    {
      // The selection is copied first because removing rows and clearing the selection both change
      // SelectedItems.
      var selectedItems = new List<ListViewItem>();
      foreach (ListViewItem item in this.SelectedNodesLV.SelectedItems)
      {
        selectedItems.Add(item);
      }
      int beforeCount = selectedItems.Count;
      int BeginUpdateThreshold = 10;
      // Only deletions of more than 10 rows show the wait cursor and suspend painting; 11 rows do,
      // 10 do not.
      if (beforeCount > BeginUpdateThreshold)
      {
        this.Cursor = Cursors.WaitCursor;
        BeginUpdate();
      }
      try
      {
        IsClearingSelectedItems = true;
        // Clearing the selection raises SelectedIndexChanged; the flag makes that handler return
        // without touching the dynamic-item fields.
        this.SelectedNodesLV.SelectedItems.Clear();
      }
      catch
      {
        IsClearingSelectedItems = false;
      }
      IsClearingSelectedItems = false;
      foreach (ListViewItem item in selectedItems)
      {
        TreeNode node = item.Tag as TreeNode;
        // A row is removed here, with both dictionary entries, only when UncheckNode returns
        // false. Rows whose Tag is not a TreeNode stay.
        if (node != null && !BrowseNodesTV.UncheckNode(node))
        {
          this.SelectedNodesLV.Items.Remove(item);
          ListViewItems.Remove(item.Name);
          RemoveFromSelectedNodes(GetFullPathKey(node.Tag as OpcUaClientManuallySelectNode));
        }
      }
      if (selectedItems.Count > 0)
      {
        UpdateStatus(_("Deselected the item"));
      }
      if (beforeCount > BeginUpdateThreshold)
      {
        this.Cursor = Cursors.Default;
        EndUpdate();
      }
    }

    private void SelectedNodesLV_KeyDown(object sender, KeyEventArgs e)
    {
      if (e.KeyCode == Keys.Delete)
      {
        DeleteSelectedItems();
        return;
      }
      // Ctrl+A selects every row with painting suspended; the finally restores painting and the
      // cursor even if selecting throws.
      if (e.KeyCode == Keys.A && e.Control)
      {
        try
        {
          this.Cursor = Cursors.WaitCursor;
          BeginUpdate();
          foreach (var item in SelectedNodesLV.Items)
          {
            ((ListViewItem)item).Selected = true;
          }
        }
        finally
        {
          EndUpdate();
          this.Cursor = Cursors.Default;
        }
      }
    }

    private void SelectVariableOnlyCB_CheckedChanged(object sender, EventArgs e)
    {
      this.BrowseNodesTV.SelectVariableOnly = this.SelectVariableOnlyCB.Checked;
    }

    private void SelectAllChildrenCB_CheckedChanged(object sender, EventArgs e)
    {
      this.BrowseNodesTV.SelectAllChildren = this.SelectAllChildrenCB.Checked;
    }

    /// <summary>
    /// Wraps the sender's node in a new parentless tree node. If that node has no path elements,
    /// UpdatePathElements finds only the node itself, so its key is just its own name.
    /// </summary>
    private void BrowseNodesTV_AddNodePath(object sender, EventArgs e)
    {
      var treeNode = sender as BrowseTreeNode;
      if (treeNode == null)
      {
        return;
      }
      var selectNode = treeNode.Tag as OpcUaClientManuallySelectNode;
      if (selectNode == null)
      {
        return;
      }
      var key = selectNode.FullPath;
      var node = new BrowseTreeNode(selectNode.Name, key);
      node.Tag = selectNode;
      AddToSelectedNodes(node);
    }

    /// <summary>
    /// The key is found through GetFullPathKey, which prefers the node's FullPath.
    /// </summary>
    private void BrowseNodesTV_RemoveNodePath(object sender, EventArgs e)
    {
      var treeNode = sender as BrowseTreeNode;
      if (treeNode == null)
      {
        return;
      }
      var selectNode = treeNode.Tag as OpcUaClientManuallySelectNode;
      if (selectNode == null)
      {
        return;
      }
      var key = selectNode.FullPath;
      var node = new BrowseTreeNode(selectNode.Name, key);
      node.Tag = selectNode;
      RemoveFromSelectedNodes(node);
    }

    private void DynamicItemsApplyBT_Click(object sender, EventArgs e)
    {
      // Both fields must be non-empty; otherwise the click does nothing.
      if (!string.IsNullOrEmpty(this.TargetNodeIdTB.Text) &&
          !string.IsNullOrEmpty(this.LocalPointNameTB.Text))
      {
        AddToSelectedNodes(this.TargetNodeIdTB.Text, this.LocalPointNameTB.Text);
      }
    }

    /// <summary>
    /// Adds or replaces a typed node. NodeId.Parse accepts text such as "ns=2;s=Pump.Speed", and
    /// its namespace index is turned into a URI through the session's table. Colons in the point
    /// name become underscores, so "a:b" becomes "a_b". Any exception is caught and shown in the
    /// status bar.
    /// </summary>
    private void AddToSelectedNodes(string nodeId, string localPointName)
    {
      try
      {
        this.UpdateStatus("");
        OpcUaClientManuallySelectNode selectNode = new OpcUaClientManuallySelectNode();
        var delimiter = this.DelimiterCB.Text;
        selectNode.NodeId = NodeId.Parse(nodeId);
        selectNode.Id = nodeId;
        selectNode.ElementType = OpcUaClientManuallySelectNode.StatusElementType.Variable;
        selectNode.NodeClass = NodeClass.Variable;
        selectNode.NamespaceUri = this.m_clientSession.NamespaceUris.GetString(selectNode.NodeId.NamespaceIndex);
        selectNode.NamespaceId = m_connectionConfig.
            GetNamespaceIndex(selectNode.NamespaceUri);
        if (localPointName.Contains(":"))
        {
          localPointName = localPointName.Replace(":", "_");
        }
        var parentPath = "";
        var addKey = "";
        if (this.RecongizeDelimiterCB.Checked)
        {
          // With delimiter "/", "Line1/Pump/Speed" gives elements Line1, Pump and Speed and the
          // name Speed. An empty delimiter adds no elements, and the later empty-key check then
          // returns silently.
          UpdatePathElements(selectNode, localPointName, delimiter, out parentPath);
        }
        else
        {
          selectNode.AddPathElement(m_connectionConfig.GetNamespaceIndex(selectNode.NamespaceUri), localPointName, null);
        }
        // The key always joins with ".", whatever delimiter split the name, so "Line1/Pump/Speed"
        // is keyed as "Line1.Pump.Speed".
        selectNode.FullPath = string.Join(".", selectNode.PathElements.Select(x => x.Name));
        addKey = selectNode.FullPath;
        if (string.IsNullOrEmpty(addKey))
        {
          return;
        }
        // Unlike the tree path, an existing row with the same key is replaced rather than kept.
        if (ListViewItems.ContainsKey(addKey))
        {
          if (ListViewItems[addKey] != null)
          {
            this.SelectedNodesLV.Items.Remove(ListViewItems[addKey]);
          }
          ListViewItems.Remove(addKey);
        }
        var lvItem = this.SelectedNodesLV.Items.Add(addKey, selectNode.FullPath, 0);
        lvItem.SubItems.Add(string.IsNullOrEmpty(selectNode.Id) ? "" :
            selectNode.Id);
        // The row's Tag is a parentless tree node, so selecting the row can still feed its node
        // back to the dynamic-item fields.
        var browseTreeNode = new BrowseTreeNode(addKey, selectNode.NodeId);
        browseTreeNode.Tag = selectNode;
        lvItem.Tag = browseTreeNode;
        ListViewItems.Add(addKey, lvItem);
        m_selectedNodes[addKey] = selectNode;
        UpdateStatus(_("Manually selected node added"));
      }
      catch (Exception ex)
      {
        var errorMessage = string.Format(_("Could not add manually selected node {0} as point {1}: {2}"),
            nodeId, localPointName, ex.Message);
        UpdateStatus(errorMessage);
        Utils.Trace(Utils.TraceMasks.Error, "{0}", errorMessage);
      }
    }

    /// <summary>
    /// Every segment but the last gets the running dotted path; the last gets parentPath + "." +
    /// segment. "A.B.C" yields (A, "A"), (B, "A.B") and (C, "A.B.C"). A single segment "X" yields
    /// (X, ".X").
    /// </summary>
    private void UpdatePathElements(OpcUaClientManuallySelectNode addSelectNode, string localPointName, string delimiter, out string parentPath)
    {
      parentPath = "";
      if (string.IsNullOrEmpty(localPointName) || string.IsNullOrEmpty(delimiter))
      {
        return;
      }
      string[] pathNodes = localPointName.Split(new string[] { delimiter }, StringSplitOptions.None);
      for (int i = 0; i < pathNodes.Length; i++)
      {
        if (i == pathNodes.Length - 1)
        {
          addSelectNode.Name = pathNodes[i];
          addSelectNode.AddPathElement(m_connectionConfig.GetNamespaceIndex(addSelectNode.NamespaceUri), pathNodes[i], parentPath + "." + pathNodes[i]);
        }
        else
        {
          if (!string.IsNullOrEmpty(parentPath))
          {
            parentPath += ".";
          }
          parentPath += pathNodes[i];
          addSelectNode.AddPathElement(m_connectionConfig.GetNamespaceIndex(addSelectNode.NamespaceUri), pathNodes[i], parentPath);
        }
      }
    }

    /// <summary>
    /// A click on a row already selected shows its node again.
    /// </summary>
    private void SelectedNodesLV_Click(object sender, EventArgs e)
    {
      SelectedNodesLV_SelectedIndexChanged(sender, e);
    }

    private void SelectedNodesLV_SelectedIndexChanged(object sender,
        EventArgs e)
    {
      // Only the first selected row is used, and nothing happens while DeleteSelectedItems is
      // clearing the selection.
      if (IsClearingSelectedItems || this.SelectedNodesLV.SelectedItems.Count == 0)
      {
        return;
      }
      var listViewItem = this.SelectedNodesLV.SelectedItems[0];
      if (listViewItem != null)
      {
        var treeNode = listViewItem.Tag as BrowseTreeNode;
        if (treeNode != null)
        {
          SetNodeToDynamicItems(treeNode.Tag as OpcUaClientManuallySelectNode);
        }
      }
    }
    /// <summary>
    /// Fills the fields only while CopyItemCB is checked, so Apply can re-add an edited copy of an
    /// existing node.
    /// </summary>
    private void SetNodeToDynamicItems(OpcUaClientManuallySelectNode node)
    {
      if (node == null)
      {
        return;
      }
      if (this.CopyItemCB.Checked)
      {
        this.TargetNodeIdTB.Text = node.Id ?? "";
        this.LocalPointNameTB.Text = node.FullPath;
      }
    }

    private void BrowseNodesTV_AfterSelect(object sender,
        TreeViewEventArgs e)
    {
      if (e == null || e.Node == null)
      {
        return;
      }
      // Selecting a tree node also fills the dynamic-item fields, or does nothing when its Tag is
      // not a select node.
      var node = e.Node.Tag as OpcUaClientManuallySelectNode;
      SetNodeToDynamicItems(node);
    }

    private void RemoveSelectedBT_Click(object sender, EventArgs e)
    {
      // Does the same as pressing Delete in the list.
      DeleteSelectedItems();
    }
  }
}
