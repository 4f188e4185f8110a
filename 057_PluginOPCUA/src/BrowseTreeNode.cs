/*
 * Keeps a three-state check value (Unchecked, Checked, Indeterminate) on each browse-tree node,
 * separate from the WinForms checkbox, and carries changes up through parent BrowseTreeNodes.
 * CheckStateChanged stores the node's own state and calls the parent's ChildCheckStateChanged,
 * which rebuilds the parent's state from its children and recurses toward the root. Nodes that are
 * selected, or that have a selected child, get a bold font (or a dark-blue colour in the colour
 * variant), and AddNodePath or RemoveNodePath is raised each time the font or colour is set. An
 * instance flag blocks re-entry while a change is being propagated.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Opc.Ua;
using Opc.Ua.Client.Controls;
using System;
using TreeView = System.Windows.Forms.TreeView;
using TreeViewEventArgs = System.Windows.Forms.TreeViewEventArgs;

namespace Plugin_OPCUA
{
    #region BrowseTreeNode Class
    public class BrowseTreeNode : TreeNode
    {
        #region Private Member

        CheckState _nodeCheckState;
        /// <summary>
        /// Set for the length of CheckStateChanged so that a re-entrant call on the same node is
        /// ignored.
        /// </summary>
        private bool IsChecking;

        #endregion

        #region Public Event
        /// <summary>
        /// Raised by SetNodeFont and SetNodeFontAsColor on every call with a Checked or
        /// Indeterminate state, not only when the state changes; RemoveNodePath is raised the same
        /// way for Unchecked.
        /// </summary>
        public event EventHandler AddNodePath;
        public event EventHandler RemoveNodePath;

		#endregion

		#region Private Proerty
		/// <summary>
		/// Static, so every node shares one regular and one bold font; BoldFont is the dialog font
		/// with the bold style applied.
		/// </summary>
		static Font RegularFont = SystemFonts.DialogFont;
		static Font BoldFont = new Font(RegularFont, FontStyle.Bold);

		private CheckState m_nodeCheckState
		{
			get { return _nodeCheckState; }
			set { _nodeCheckState = value; }
		}
		#endregion

		#region Constructor
		public BrowseTreeNode()
		{
			m_nodeCheckState = CheckState.Unchecked;
		}

		public BrowseTreeNode(string text, NodeId nodeId)
			: base(text)
		{
			// The id is kept only as its string form; a null nodeId throws NullReferenceException
			// from ToString.
			NodeId = nodeId.ToString();
			m_nodeCheckState = CheckState.Unchecked;
        }
        #endregion
        
        #region Public Property
        public string NodeId { get; set; }

        /// <summary>
        /// Reads the three-state value, so Indeterminate reads as false; the setter passes
        /// updateBase false, which leaves the visible checkbox as it is.
        /// </summary>
        [Browsable(false)]
        public bool Checked
        {
            get
            {
                bool isChecked = true;
                if (m_nodeCheckState == CheckState.Checked)
                {
                    isChecked = true;
                }
                else
                {
                    isChecked = false;
                }
                return isChecked;
            }
            set
            {
                if (value)
					SetCheckedState(CheckState.Checked, false);
				else
					SetCheckedState(CheckState.Unchecked, false);
			}
        }

        /// <summary>
        /// Reads and writes the WinForms checkbox directly, without touching the three-state value
        /// or propagating.
        /// </summary>
        internal bool CheckedInternal
        {
            get { return base.Checked; }
            set
            {
                base.Checked = value;
            }
        }

        public CheckState CheckState
        {
            get { return m_nodeCheckState; }
        }

        public bool HasChildren
        {
            get { return this.Nodes.Count > 0; }
        }
        #endregion

        #region Internal Method
        internal void SetCheckedState(CheckState value, bool updateBase)
		{
			CheckStateChanged(m_nodeCheckState, value, updateBase);
		}

		internal void SetCheckedState(bool isChecked, bool updateBase)
		{
			SetCheckedState((isChecked ? CheckState.Checked : CheckState.Unchecked), updateBase);
		}
		#endregion

		#region Private Method
		/// <summary>
		/// To update treeview node state on each state change.
		/// </summary>
		private void CheckStateChanged(CheckState oldState, CheckState newState, bool updateBase)
		{
			// An unchanged state returns at once, so no fonts are reset and no events are raised.
			if (newState == oldState)
			{
				return;
			}

			if (IsChecking)
			{
				return;
			}

			IsChecking = true;
			m_nodeCheckState = newState;
			if (updateBase)
			{
				// Syncs the visible checkbox only when the caller asks; Indeterminate clears it.
				base.Checked = _nodeCheckState == CheckState.Checked;
			}

			// The parent is told this node's own state before any child state is looked at.
			if (Parent != null)
			{
				BrowseTreeNode parent = Parent as BrowseTreeNode;
				if (parent != null)
				{
					parent.ChildCheckStateChanged(m_nodeCheckState);
				}
			}

			// Calculate child state	
			CheckState childState = CheckState.Unchecked;

			// Takes the first child that is Checked or Indeterminate; for example, children
			// [Unchecked, Indeterminate, Checked] give Indeterminate, and a node with no such
			// child gives Unchecked.
			foreach (TreeNode node in Nodes)
			{
				BrowseTreeNode childNode = node as BrowseTreeNode;
				if (childNode != null)
				{
					if (childNode.CheckState == CheckState.Checked || childNode.CheckState == CheckState.Indeterminate)
					{
						childState = childNode.CheckState;
						break;
					}
				}
			}

			// A selected child makes this node bold even when the node itself is unchecked, and
			// the parent is told a second time, now with the child's state.
			if (childState == CheckState.Checked || childState == CheckState.Indeterminate)
			{
				this.SetNodeFont(childState);
				BrowseTreeNode parent = Parent as BrowseTreeNode;
				if (parent != null)
				{
					parent.ChildCheckStateChanged(childState);
				}
			}
			else
			{
				this.SetNodeFont(m_nodeCheckState);
			}

			IsChecking = false;
		}


		private void ChildCheckStateChanged(CheckState childNewState)
		{
			bool notifyParent = false;
			CheckState oldCheckState = m_nodeCheckState;
			CheckState newCheckState = m_nodeCheckState;

			switch (childNewState)
			{
				// A child that is Indeterminate makes this node Indeterminate; the parent is told
				// only if that is a change.
				case CheckState.Indeterminate:
					if (HasChildren)
					{
						newCheckState = CheckState.Indeterminate;
						notifyParent = newCheckState != oldCheckState;
					}
					break;
				case CheckState.Checked:
					// With a single child, this node follows that child and always tells its
					// parent.
					if (Nodes.Count == 1)
					{
						newCheckState = CheckState.Checked;
						notifyParent = true;
					}
					else
					{
						newCheckState = CheckState.Checked;

						if (!HasChildren)
						{
							notifyParent = (newCheckState != oldCheckState);
						}
						else
						{
							// Any BrowseTreeNode child that is not Checked lowers the result to
							// Indeterminate; for example, three children Checked, Checked,
							// Unchecked give Indeterminate.
							foreach (var ch in Nodes)
							{
								BrowseTreeNode child = ch as BrowseTreeNode;

								if (child != null)
								{
									if (child.CheckState != CheckState.Checked)
									{
										newCheckState = CheckState.Indeterminate;
										break;
									}
								}
							}

							notifyParent = newCheckState != oldCheckState;
						}
					}
					break;
				case CheckState.Unchecked:
					if (HasChildren)
					{
						if (Nodes.Count == 1)
						{
							newCheckState = CheckState.Unchecked;
							notifyParent = true;
						}
						else
						{
							newCheckState = CheckState.Unchecked;

							// Any child that is not Unchecked gives Indeterminate; the result is
							// Unchecked only when every BrowseTreeNode child is Unchecked.
							foreach (var node in Nodes)
							{
								BrowseTreeNode child = node as BrowseTreeNode;

								if (child != null)
								{
									if (child.CheckState != CheckState.Unchecked)
									{
										newCheckState = CheckState.Indeterminate;
										break;
									}
								}
							}

							notifyParent = newCheckState != oldCheckState;
						}

					}
					break;
			}

			// The computed state is stored only while the visible checkbox is clear; the box is
			// kept clear and the parent is always told. When the box is ticked, newCheckState only
			// decides notifyParent, and the parent receives the state this node already had.
			if (!CheckedInternal)
			{
				notifyParent = true;
				m_nodeCheckState = newCheckState;
				base.Checked = false;
				SetNodeFont(m_nodeCheckState);
			}

			if (notifyParent && Parent != null)
			{
				BrowseTreeNode parent = Parent as BrowseTreeNode;
				if (parent != null)
				{
					parent.ChildCheckStateChanged(m_nodeCheckState);
				}
			}
        }
        
        /// <summary>
        /// Colour variant of SetNodeFont: it clears NodeFont so the tree's font applies, and shows
        /// selection through the foreground colour.
        /// </summary>
        public void SetNodeFontAsColor(CheckState state)
        {
            NodeFont = null;

			if (state == CheckState.Checked || state == CheckState.Indeterminate)
			{
				this.ForeColor = Color.DarkBlue;

                var handler = AddNodePath;
				if (handler != null)
				{
					handler(this, new EventArgs());
				}
			}
			else
			{
				ForeColor = Color.Black;

                var removeHandler = RemoveNodePath;
				if (removeHandler != null)
				{
					removeHandler(this, new EventArgs());
				}
			}
        }

        /// <summary>
        /// The node must be in a MultipleSelectTreeView, because any other TreeView type makes the
        /// cast throw InvalidCastException; the font change and the event both run inside its
        /// UpdateDisabler scope.
        /// </summary>
        public void SetNodeFont(CheckState state)
        {
			if (NodeFont == null)
			{
				NodeFont = RegularFont;
			}

			using (new MultipleSelectTreeView.UpdateDisabler((MultipleSelectTreeView)this.TreeView))
			{   
				if (state == CheckState.Checked || state == CheckState.Indeterminate)
				{
					NodeFont = BoldFont;

					if (AddNodePath != null)
					{
                        AddNodePath(this, new EventArgs());
					}
				}
				else
				{
				    NodeFont = RegularFont;

					if (RemoveNodePath != null)
					{
                        RemoveNodePath(this, new EventArgs());
					}
				}
			}
		}

        /// <summary>
        /// Sets only the visible checkbox: Checked ticks it, while Indeterminate and Unchecked both
        /// clear it.
        /// </summary>
        public void SetChecked(CheckState state)
		{
			if (state == CheckState.Checked)
			{
				CheckedInternal = true;
			}
			else
			{
				CheckedInternal = false;
			}
        }
        #endregion
    }
    #endregion
}
