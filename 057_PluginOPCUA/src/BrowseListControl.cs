/*
 * A WinForms user control that shows an OPC UA server's address space as a checkable tree that
 * loads on demand. Building it with a session, or calling the public UpdateBrowseTree, browses
 * forward references from the Objects folder into the root of an inner TreeModel. Expanding a node
 * that has no children browses that node's NodeId and adds its children, with duplicates removed
 * and sorted by name. Each tree node carries an OpcUaClientManuallySelectNode in its Tag, and that
 * node's dot-joined FullPath is the key into PreConfigureNodes, which is how saved data points
 * come up checked. Model NodesChanged notifications are passed on as AfterCheck events, and
 * CheckNode raises ForceCheckState so that a check set in code does not spread to children.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Aga.Controls;
using Aga.Controls.Tree;

using Opc.Ua;
using Opc.Ua.Client;

namespace Plugin_OPCUA
{
    /// <summary>
    /// OPC UA アドレス空間をブラウズするツリーコントロール
    /// </summary>
    public partial class BrowseListControl : UserControl
    {
        #region メンバー変数
        /// <summary>
        /// Session used by every browse. It is null after the default constructor until
        /// UpdateBrowseTree stores one.
        /// </summary>
        private Session m_clientSession;
        /// <summary>
        /// Kept so that BrowseNodesTV_Expanding can pass later browses the same per-message limit
        /// that UpdateBrowseTree was given.
        /// </summary>
        private uint MaxNodesPerRead; //1回のリクエストで処理可能な項目数

        /// <summary>
        /// Model and InnerModel are the same object. The interface is what the tree view gets and
        /// what NodesChanged is hooked on, while InnerModel supplies Root and FindNode.
        /// </summary>
        private ITreeModel Model;
        private TreeModel InnerModel;
        /// <summary>
        /// True only inside CheckNode's try block. Model_NodesChanged reads it to skip copying a
        /// check to children.
        /// </summary>
        private bool ForceCheckState;//trueの場合はチェック状態を強制的に指定し、パスごとにイベントを発行しない
        #endregion メンバー変数

        public event TreeViewEventHandler AfterCheck;
        public event TreeViewCancelEventHandler BeforeExpand;
        public event TreeViewEventHandler AfterSelect;
        /// <summary>
        /// LargeUpdateStarted and LargeUpdateEnded bracket each check change made through the check
        /// box column, and a wait cursor is shown between them.
        /// </summary>
        public event EventHandler LargeUpdateStarted;
        public event EventHandler LargeUpdateEnded;

        // configure済データ(データポイントとして保存されている)ノードをユーザの指示により変えないようにする
        //   DataPoint名 -> ClientManuallySelectNode
        // 保存対象となっているノードはユーザの指示によらずチェックしておく
        public Dictionary<string, OpcUaClientManuallySelectNode> m_preConfigureNodes = new Dictionary<string, OpcUaClientManuallySelectNode>();

        /// <summary>
        /// コンストラクター
        /// </summary>
        public BrowseListControl()
        {
            //セッションによらない標準処理
            //-----------------------------------------------
            InitializeComponent();

            // The model must exist before it is handed to BrowseNodesTV; every later browse adds
            // nodes under InnerModel.Root.
            InnerModel = new TreeModel();
            Model = InnerModel;
            // ここでデータモデルを設定する
            BrowseNodesTV.Model = Model;

            //イベントバインド
            nodeCheckBox1.CheckStatesChanging += new EventHandler<Aga.Controls.Tree.NodeControls.NodeCheckBox.CheckStatesEventArgs>(NodeCheckBox1_CheckStatesChanging);
            // The CheckStatesChanging and CheckStatesChanged pair drives OnLargeUpdateStarted and
            // OnLargeUpdateEnded, so listeners always see a start before its end.
            nodeCheckBox1.CheckStatesChanged += new EventHandler<Aga.Controls.Tree.NodeControls.NodeCheckBox.CheckStatesEventArgs>(NodeCheckBox1_CheckStatesChanged);
        }

        private void NodeCheckBox1_CheckStatesChanging(object sender, Aga.Controls.Tree.NodeControls.NodeCheckBox.CheckStatesEventArgs e)
        {
            OnLargeUpdateStarted();
        }

        private void NodeCheckBox1_CheckStatesChanged(object sender, Aga.Controls.Tree.NodeControls.NodeCheckBox.CheckStatesEventArgs e)
        {
            OnLargeUpdateEnded();
        }

        /// <summary>
        /// The cursor is set before listeners run. Listeners receive null rather than
        /// EventArgs.Empty as the event arguments.
        /// </summary>
        private void OnLargeUpdateStarted()
        {
            this.Cursor = Cursors.WaitCursor;
            if (LargeUpdateStarted != null)
            {
                LargeUpdateStarted(this, null);
            }
        }

        /// <summary>
        /// The default cursor is restored only after listeners return, so the wait cursor covers
        /// their work too.
        /// </summary>
        private void OnLargeUpdateEnded()
        {
            if (LargeUpdateEnded != null)
            {
                LargeUpdateEnded(this, null);
            }

            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// コンストラクター (セッション関連)
        /// </summary>
        public BrowseListControl(Session session, uint maxNodesPerRead) : this()
        {
            // The root level is browsed during construction, so a failed browse can show a message
            // box before the control is displayed.
            this.m_clientSession = session;
            this.MaxNodesPerRead = maxNodesPerRead;
            UpdateBrowseTree(this.m_clientSession, maxNodesPerRead);
        }

        #region プロパティ
        /// <summary>
        /// UIツリーの Drag and Drop の有効/無効を取得、設定
        /// </summary>
        public override bool AllowDrop
        {
            // Drag and drop is forwarded to the inner tree view, not kept on the UserControl
            // itself.
            get { return BrowseNodesTV.AllowDrop; }
            set { BrowseNodesTV.AllowDrop = value; }
        }

        public bool CheckBoxes
        {
            get { return true; } // 現在サポート対象外
            set { ;  }           // Set処理を無効化（チェックボックス表示のON/OFFは不許可）
        }

        /// <summary>
        /// Returns the live dictionary, so callers that add or remove entries change which nodes
        /// later browses show as checked.
        /// </summary>
        public Dictionary<string, OpcUaClientManuallySelectNode> PreConfigureNodes
        {
            get { return m_preConfigureNodes; }
        }

        [Browsable(true)]
        [Category("Behavior")]
        [Description("Gets of sets select variable only data point.")]
        [DefaultValue(false)]
        public bool SelectVariableOnly { get; set; }

        [Browsable(true)]
        [Category("Behavior")]
        [Description("Gets of sets select all children of selected nodes.")]
        [DefaultValue(false)]
        public bool SelectAllChildren { get; set; }
        #endregion プロパティ

        // 登録時の設定ファイルからChangeAddressSpace時の読込み
        public void SetPreConfigureNodes(List<OpcUaClientManuallySelectNode> selectedNodes)
        {
            // A null list throws here. When a node has no FullPath, one is built from its
            // PathElements and written back into that node: elements "Plant", "Line1" and "Temp"
            // give "Plant.Line1.Temp".
            foreach (OpcUaClientManuallySelectNode node in selectedNodes)
            {
                if (String.IsNullOrEmpty(node.FullPath))
                {
                    // PahtElement から設定する Dataplugpointのプロパティ変更時(v2.5以前)
                    foreach (OpcUaClientManuallySelectNode.PathElement elem in node.PathElements)
                    {
                        // The dot goes in only after the first element, so the path has no leading
                        // separator.
                        if (!String.IsNullOrEmpty(node.FullPath))
                        {
                            node.FullPath += ".";
                        }

                        node.FullPath += elem.Name;
                    }
                }

                string key = node.FullPath;
                // The first node with a given path is kept; each later duplicate is only traced
                // and dropped.
                if (! PreConfigureNodes.ContainsKey(node.FullPath))
                {
                    PreConfigureNodes.Add(key, node);
                }
                else
                {
                    Utils.Trace("Error: Duplicate point name '{0}' found in manually selected nodes", key);
                }
            }
        }

        /// <summary>
        /// Left empty. The only removal from PreConfigureNodes in this class is in
        /// UncheckNode(TreeNode).
        /// </summary>
        public void ClearPreConfigureNodes()
        {
            // BrowseList上でチェックされているものも含めすべて解除されてしまうため未サポート
        }

        /// <summary>
        /// Treeの再描画 (BeginUpdate) 
        /// WARNING: 後で処理を再開 (EndUpdate) しないと表示出来なくなるので注意。
        /// </summary>
        public void BeginUpdate()
        {
            this.BrowseNodesTV.BeginUpdate();
        }

        /// <summary>
        /// Treeの再描画 (EndUpdate) 
        /// </summary>
        public void EndUpdate()
        {
            this.BrowseNodesTV.EndUpdate();
        }

        /// <summary>
        /// UIツリー更新（セッション使用）
        /// </summary>
        public void UpdateBrowseTree(Session clientSession, uint maxNodesPerRead)
        {
            this.m_clientSession = clientSession;
            this.MaxNodesPerRead = maxNodesPerRead;
            // NodesChanged is hooked here rather than in the constructor, so a control built with
            // the default constructor passes on no check changes until this method runs.
            Model.NodesChanged += new EventHandler<TreeModelEventArgs>(Model_NodesChanged);
            //親となるノードを生成
            Node parentTreeNode = InnerModel.Root;

            //親ノードを指定し、動的に下位ノード情報をTreeNodeに展開する呼出し
            UpdateBrowseTree(ObjectIds.ObjectsFolder, parentTreeNode, maxNodesPerRead);
        }

        /// <summary>
        /// 下位のノード情報をTreeNode形式に変換し展開 (OPC-UA 縦/階層型)
        /// </summary>
        private void UpdateBrowseTree(NodeId parentNodeId, Node parentTreeNode, uint maxNodesPerRead)
        {
            // Browse already turns browse failures into NotifyMessage. This catch sees only
            // exceptions raised while that report is built or delivered, and answers them with a
            // message box.
            try
            {
                Browse(this.m_clientSession, parentNodeId, parentTreeNode, maxNodesPerRead);
            }
            catch
            {
                MessageBox.Show(_("Failed in the acquisition of the node because UA Server connection disconnected."),
                    _("Error"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }
        }

        /// <summary>
        /// ノードのフルパス文字列を作成
        /// </summary>
        private string BuildFullPath(Node node)
        {
            return node.GetPathString(".");
        }

        /// <summary>
        /// 親ノードのパス要素にリーフ要素を追加したPathElementのリストを生成する
        /// </summary>
        private List<OpcUaClientManuallySelectNode.PathElement> GetPathElements(OpcUaClientManuallySelectNode parentModelNode,
            string leafName, int namespaceIndex)
        {
            // A new list is built, so the parent's PathElements list is never shared or changed. A
            // parent with [Plant, Line1] and leaf "Temp" in namespace 2 gives [Plant, Line1,
            // Temp(2)]. A null parent (the root level) gives just the leaf.
            List<OpcUaClientManuallySelectNode.PathElement> list = new List<OpcUaClientManuallySelectNode.PathElement>();

            if (parentModelNode != null)
                list.AddRange(parentModelNode.PathElements);

            list.Add(new OpcUaClientManuallySelectNode.PathElement { Name = leafName, NamespaceId = namespaceIndex });

            return list;
        }

        /// <summary>
        /// 指定ノードの子ノードのチェック状態をチェックする
        /// </summary>
        public bool CheckChildNodeChecked(OpcUaClientManuallySelectNode node)
        {
            // True when any saved path lies strictly below this node. The added "." keeps "Line1"
            // from matching "Line10.Temp", while "Line1.Temp" does match.
            bool ret = false;
            foreach (string fullPath in PreConfigureNodes.Keys)
            {
                if (node.FullPath == fullPath)
                    continue;
                if (fullPath.StartsWith(node.FullPath + "."))
                {
                    ret = true;
                    break;
                }
            }
            return ret;
        }

        /// <summary>
        /// OPC UAより動的ノードブラウズにより下位ノード情報を得る
        /// </summary>
        private void Browse(Session session, NodeId parentNodeId, Node parentTreeNode, uint maxNodesPerMessage)
        {
            try
            {
                // DisplayName is left out of the result mask, so names shown in the tree come from
                // BrowseName in UpdateBrowseResult.
                var referenceDescriptions = BrowseHelper.Browse(session, parentNodeId,
                    maxNodesPerMessage, BrowseDirection.Forward, BrowseResultMask.All & ~BrowseResultMask.DisplayName);

                UpdateBrowseResult(parentNodeId, parentTreeNode, referenceDescriptions);
            }
            catch (Exception ex)
            {
                // Service errors are mapped through OpcUaUtils using their status code; any other
                // exception reports its own message.
                ServiceResultException e = ex as ServiceResultException;
                string message = _("Browse error");
                if (e != null)
                {
                    // エラーハンドリング対象をシステム定義エラーに拡張
                    message = OpcUaUtils.GetErrorMessage(e.StatusCode, e.Message);
                }
                else
                {
                    message = ex.Message;
                }

                // With no NotifyMessage subscriber the error is not reported, and the parent tree
                // node is left without children.
                if (NotifyMessage != null)
                {
                    NotifyMessage(this, new NotifyMessageEventArgs(message));
                }
            }
        }

        #region イベント
        public event EventHandler<NotifyMessageEventArgs> NotifyMessage;

        public class NotifyMessageEventArgs : EventArgs
        {
            public NotifyMessageEventArgs(string message)
            {
                this.Message = message;
            }

            public string Message { get; set; }
        }
        #endregion イベント

        #region TreeViewイベント

        /// <summary>
        /// リンクを選択したとき
        /// </summary>
        private void BrowseNodesTV_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (e == null || e.Node == null)
            {
                return;
            }

            try
            {
                if (!(e.Node.Tag is OpcUaClientManuallySelectNode))
                    return;

                //親画面へ通知
                if (AfterSelect != null)
                {
                    AfterSelect(sender, e);
                }
            }
            catch
            {
                MessageBox.Show(_("Failed in the acquisition of the node because UA Server connection disconnected."),
                    _("Error"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }
        }

        /// <summary>
        /// チェックボックスのチェックイベント (AfterCheck)
        ///  親画面へ通知する
        /// </summary>
        private void BrowseNodesTV_AfterCheck(object sender, TreeViewEventArgs e)
        {
            // Nodes whose Tag is not a selection node, such as a copy of the Root, are not passed
            // on.
            if (!(e.Node.Tag is OpcUaClientManuallySelectNode))
                return;

            if (AfterCheck != null)
            {
                AfterCheck(sender, e);
            }
        }

        /// <summary>
        /// A node is opened: its children are browsed the first time, and the parent screen hears
        /// of it as BeforeExpand.
        /// </summary>
        private void BrowseNodesTV_Expanding(object sender, TreeViewAdvEventArgs e)
        {
            // Having children is taken to mean already browsed. A node whose browse returned
            // nothing or failed stays empty and is browsed again on every expand.
            Node node = e.Node.Node;
            if (node == null || node.Nodes.Count > 0)
                return;

            OpcUaClientManuallySelectNode selectNode = node.Tag as OpcUaClientManuallySelectNode;
            if (selectNode == null)
                return;

            // The browse finishes before BeforeExpand is raised, and any Cancel set by a listener
            // is not read.
            UpdateBrowseTree(selectNode.NodeId, node, MaxNodesPerRead);

            if (BeforeExpand != null)
                BeforeExpand(this, new TreeViewCancelEventArgs(ToTreeNode(node), false, TreeViewAction.Expand));
        }

        /// <summary>
        /// A check box changed: the parent screen hears of it as AfterCheck (of variables only when
        /// SelectVariableOnly is set). Unless the state was forced, a check also reaches the
        /// children when all children are to be selected.
        /// </summary>
        private void Model_NodesChanged(object sender, TreeModelEventArgs e)
        {
            // With SelectVariableOnly, nodes that have no selection Tag or are not Variables raise
            // no AfterCheck, but their check still spreads below.
            foreach (Node node in e.Children)
            {
                OpcUaClientManuallySelectNode selectNode = node.Tag as OpcUaClientManuallySelectNode;
                if (!SelectVariableOnly || (selectNode != null && selectNode.NodeClass == NodeClass.Variable))
                    BrowseNodesTV_AfterCheck(this, new TreeViewEventArgs(ToTreeNode(node), TreeViewAction.ByMouse));

                if (!ForceCheckState && SelectAllChildren)
                {
                    // Only direct children that are already loaded are set here. Children browsed
                    // later take their check from PreConfigureNodes alone, not from their parent.
                    foreach (Node child in node.Nodes)
                    {
                        if (child.IsChecked != node.IsChecked)
                            child.IsChecked = node.IsChecked;
                    }
                }
            }
        }

        /// <summary>
        /// The tree node the parent screen is given for a model node: its text, its selected node
        /// and its check state.
        /// </summary>
        private static BrowseTreeNode ToTreeNode(Node node)
        {
            // A new copy is made for each event, so changes a listener makes to it do not reach
            // the model.
            BrowseTreeNode treeNode = new BrowseTreeNode { Text = node.Text, Tag = node.Tag };
            treeNode.SetCheckedState(node.IsChecked, false);
            return treeNode;
        }

        /// <summary>
        /// Adds the browsed children under the parent tree node, once each and sorted by name.
        /// Nodes saved as data points are shown checked.
        /// </summary>
        private void UpdateBrowseResult(NodeId parentNodeId, Node parentTreeNode, ClientReferenceDescriptionCollection referenceDescriptions)
        {
            // The Root has no selection Tag, so top-level nodes get an empty ParentFullPath and a
            // FullPath equal to their name.
            OpcUaClientManuallySelectNode parentModelNode = parentTreeNode.Tag as OpcUaClientManuallySelectNode;
            List<Node> children = new List<Node>();

            // Repeated references to the same target NodeId keep only the first.
            foreach (ReferenceDescription reference in referenceDescriptions.Distinct(new ReferenceDescriptionComparer()))
            {
                NodeId nodeId = ExpandedNodeId.ToNodeId(reference.NodeId, m_clientSession.NamespaceUris);
                string name = reference.BrowseName.Name;
                OpcUaClientManuallySelectNode selectNode = new OpcUaClientManuallySelectNode
                {
                    NodeId = nodeId,
                    Name = name,
                    NamespaceId = reference.BrowseName.NamespaceIndex,
                    NamespaceUri = m_clientSession.NamespaceUris.GetString(reference.BrowseName.NamespaceIndex),
                    NodeClass = reference.NodeClass,
                    ElementType = reference.NodeClass == NodeClass.Variable ? OpcUaClientManuallySelectNode.AttributeType : OpcUaClientManuallySelectNode.BranchType,
                    PathElements = GetPathElements(parentModelNode, name, reference.BrowseName.NamespaceIndex),
                    ParentFullPath = parentModelNode == null ? "" : parentModelNode.FullPath,
                };
                // For example, parent path "Plant.Line1" and name "Temp" give "Plant.Line1.Temp",
                // the same form used as keys in PreConfigureNodes.
                selectNode.FullPath = string.IsNullOrEmpty(selectNode.ParentFullPath) ? selectNode.Name : selectNode.ParentFullPath + "." + selectNode.Name;

                Node child = new Node(name) { Tag = selectNode };
                // The check is set before the node joins the model, so showing a saved point as
                // checked does not go through Model_NodesChanged.
                child.IsChecked = PreConfigureNodes.ContainsKey(selectNode.FullPath);
                children.Add(child);
            }

            // Children are sorted by text, ignoring case, under the invariant culture before any
            // of them is added.
            children.Sort(new NodeComparer().Compare);
            // All adds are batched into one update, and the finally block ends it even if an add
            // throws.
            BeginUpdate();
            try
            {
                foreach (Node child in children)
                    parentTreeNode.Nodes.Add(child);
            }
            finally
            {
                EndUpdate();
            }
        }

        #endregion TreeViewイベント

        #region check state 

        /// <summary>
        /// Uncheck treenode 
        /// </summary>
        public bool UncheckNode(Node tn)
        {
            // Unlike the TreeNode overload, this leaves PreConfigureNodes unchanged, so the node
            // comes back checked if it is browsed again.
            return CheckNode(tn, false);
        }

        /// <summary>
        /// Uncheck treenode 
        /// </summary>
        public bool UncheckNode(TreeNode tn)
        {
            TreeModel model = InnerModel;

            // tn.Tag must be a selection node, or node.FullPath throws.
            OpcUaClientManuallySelectNode node = tn.Tag as OpcUaClientManuallySelectNode;
            TreePath tp = new TreePath(new object[] { node.FullPath });
            Node tna = model.FindNode(tp);
            bool retVal = false;
            if (tna != null)
            {
                CheckNode(tna, false);
                retVal = true;
            }

            // The saved entry is removed whether or not a model node was found; the return value
            // reports only whether one was found.
            PreConfigureNodes.Remove(node.FullPath);

            return retVal;
        }

        /// <summary>
        /// TreeNodeの状態をチェックする
        /// </summary>
        public bool CheckNode(Node tn, bool isChecked)
        {
            bool retVal = false;
            if (tn != null)
            {
                try
                {
                    // While the flag is set, any NodesChanged raised by the check change skips the
                    // copy to children. The finally block clears it even if the setter throws.
                    ForceCheckState = true; // 再帰的なチェックを行わないフラグを設定
                    tn.IsChecked = isChecked; 
                    retVal = true;
                }
                finally
                {
                    ForceCheckState = false;
                }
            }
            return retVal;
        }

        #endregion check state 

        #region スレッド処理
        public string _(string original)
        {
            // On the thread whose id matches PluginClass.m_MainThreadId this calls
            // MainThread.Current directly; any other thread goes through its m_logTraceThread.
            // Every message box and error text in this control passes through here.
            if (System.Threading.Thread.CurrentThread.ManagedThreadId == Valrotia.PluginClass.m_MainThreadId)
                return MainThread.Current._(original);

            return MainThread.Current.m_logTraceThread._(original);
        }
        #endregion スレッド処理

        #region クラス(IComparer)
        /// <summary>
        /// This class sorts two Node objects alphabetically by data name or node text. 
        /// </summary>
        private class NodeComparer : System.Collections.IComparer
        {
            /// <summary>
            /// Used as the delegate for List&lt;Node&gt;.Sort. "alpha" sorts before "Beta", and an
            /// argument that is not a Node throws.
            /// </summary>
            public int Compare(Object x, Object y)
            {
                Aga.Controls.Tree.Node nx = x as Aga.Controls.Tree.Node;
                Aga.Controls.Tree.Node ny = y as Aga.Controls.Tree.Node;

                return String.Compare(nx.Text, ny.Text, StringComparison.InvariantCultureIgnoreCase);
            }
        }
        #endregion

        #region クラス(IEqualityComparer)
        /// <summary>
        /// Equality rests on NodeId alone, so references of different types that lead to the same
        /// target count as one. The hash code uses the same key to stay consistent with Equals.
        /// </summary>
        private class ReferenceDescriptionComparer : IEqualityComparer<ReferenceDescription>
        {
            #region IEqualityComparer<ReferenceDescription> Members

            public bool Equals(ReferenceDescription x, ReferenceDescription y)
            {
                //同じならばTrueを返す。
                return (x.NodeId.Equals(y.NodeId));
            }

            public int GetHashCode(ReferenceDescription obj)
            {
                // オブジェクトのハッシュコードを返す。
                return (obj.NodeId.GetHashCode());
            }
            #endregion
        }
        #endregion
    }
}
