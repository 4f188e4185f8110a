// skeleton
namespace Opc.Ua.Client {
public class Session { }
public class Subscription { }
public class MonitoredItem { }
public class NotificationEventArgs { }
}
