/*
 * Routes the diagnostics node manager's domain access check to a data access node manager, which
 * must be assigned through SetDaNodeManager or the property before IsAccessibleDomain is called,
 * because it is used without a null check.
 */
namespace Plugin_OPCUA
{
    #region Using Directives
    using Opc.Ua;
    using Opc.Ua.Server;
    #endregion

    public class DataAccessDiagnosticsNodeManager : DiagnosticsNodeManager
    {
        public DataAccessServerNodeManager DaNodeManager { get; set; }

        public DataAccessDiagnosticsNodeManager(IServerInternal server, ApplicationConfiguration configuration)
            : base(server, configuration) { }

        public void SetDaNodeManager(DataAccessServerNodeManager daNodeManager)
        {
            DaNodeManager = daNodeManager;
        }

        public override bool IsAccessibleDomain(NodeId sessionId, string domainName)
        {
            return DaNodeManager.IsAccessibleDomain(sessionId, domainName);
        }
    }
}
