/*
 * Keeps a set of group names for a folder node so callers can grant, revoke and test access per
 * group; adding a name already present or removing an absent one does nothing.
 */
using System;
using System.Collections.Generic;

using Opc.Ua;
using Opc.Ua.Server;

using Valrotia;
using static Valrotia.ThreadClass;


namespace Plugin_OPCUA
{
	public class DataPointFolderState : FolderState, IAccessibleNodeState
	{
		private HashSet<string> m_GroupRoles = new HashSet<string>();

		public DataPointFolderState(NodeState parent)
			: base(parent)
		{
		}

		public void AddAccessibleGroup(string groupname)
		{
			if (!m_GroupRoles.Contains(groupname))
			{
				m_GroupRoles.Add(groupname);
			}
		}

		public void RemoveAccessibleGroup(string groupname)
		{
			if (m_GroupRoles.Contains(groupname))
			{
				m_GroupRoles.Remove(groupname);
			}
		}

		public bool IsAccessible(string groupname)
		{
			return m_GroupRoles.Contains(groupname);
		}
	}
}
