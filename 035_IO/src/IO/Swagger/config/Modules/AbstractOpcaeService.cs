/*
 * Adapts the service contract to a context-free one: each public virtual method takes the Nancy
 * request context, drops it and forwards its other arguments to a protected abstract overload of
 * the same name. A subclass implements the six abstract methods, and overrides a virtual one only
 * where it needs the request context.
 */
using IO.Swagger.config.Models;
using Nancy;

namespace IO.Swagger.config.Modules
{
  public abstract class AbstractOpcaeService : OpcaeService {
    public virtual OpcAeConfiguration GetConfiguration(NancyContext context) { return GetConfiguration(); }
    public virtual OpcAeHierarchy GetHierarchy(NancyContext context, string host, string server) { return GetHierarchy(host, server); }
    public virtual OpcDaStatusInformation GetStatusInformation(NancyContext context) { return GetStatusInformation(); }
    public virtual OpcDaServerList ListOpcAeServers(NancyContext context, string host) { return ListOpcAeServers(host); }
    public virtual void ReloadServers(NancyContext context, string labelPattern, bool? doDisconnect) { ReloadServers(labelPattern, doDisconnect); }
    public virtual ApiResponse SetConfiguration(NancyContext context, OpcAeConfiguration body) { return SetConfiguration(body); }
    /// <summary>
    /// The abstract overloads never see request data, and whatever they return is passed back
    /// unchanged to the caller.
    /// </summary>
    protected abstract OpcAeConfiguration GetConfiguration();
    protected abstract OpcAeHierarchy GetHierarchy(string host, string server);
    protected abstract OpcDaStatusInformation GetStatusInformation();
    protected abstract OpcDaServerList ListOpcAeServers(string host);
    protected abstract void ReloadServers(string labelPattern, bool? doDisconnect);
    protected abstract ApiResponse SetConfiguration(OpcAeConfiguration body);
  }
}
