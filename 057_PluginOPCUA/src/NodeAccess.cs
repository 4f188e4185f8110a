/*
 * Holds one session's access settings for a node: the session id, access level, group name, a
 * browse-all flag and a set of domain names.
 */
using System;
using Opc.Ua;
using Opc.Ua.Client;

namespace Plugin_OPCUA
{
    /// <summary>
    /// Session에 node의 접근 정보
    /// </summary>
    public class NodeAccess
    {
        public NodeAccess()
        {
            // DomainNames is created here and has a private setter, so callers fill this one set,
            // and duplicate names collapse.
            DomainNames = new System.Collections.Generic.HashSet<String>();
        }

        public NodeId SessionId
        {
            get;
            set;
        }

        public NodeAccessLevels AccessLevel
        {
            get;
            set;
        }

        public String GroupName
        {
            get;
            set;
        }

        public Boolean AllBrowse
        {
            get;
            set;
        }

        public System.Collections.Generic.HashSet<String> DomainNames
        {
            get;
            private set;
        }
    }
}
