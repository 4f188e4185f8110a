// skeleton
namespace Opc.Ua.Server {
public interface IServerInternal { }
public class StandardServer { }
public class ServerSystemContext : Opc.Ua.SystemContext { }
public class OperationContext { }
public class NodeHandle { }
public interface INodeManager { }
public class CustomNodeManager2 : INodeManager { }
public class DiagnosticsNodeManager : CustomNodeManager2 { }
public class CoreNodeManager { }
public class MasterNodeManager { }
public interface IMonitoredItem { }
public interface IEventMonitoredItem : IMonitoredItem { }
public class MonitoredItem : IEventMonitoredItem { }
public class MonitoredNode2 { }
public class Subscription { }
public class SubscriptionManager { }
public class SessionManager { }
public class Session { }
public enum SessionEventReason { }
public enum RequestType { }
public class ContinuationPoint { }
public class ServerAggregateFilter { }
public class AggregateManager { }
public interface IAggregateCalculator { }
public class AggregateCalculator : IAggregateCalculator { }
public class TimeSlice { }
}
