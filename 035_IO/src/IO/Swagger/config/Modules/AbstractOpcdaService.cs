/*
 * Serves as a base for OpcdaService implementations. Each public virtual method that takes a
 * NancyContext ignores the context and forwards its other arguments to a protected abstract
 * overload of the same name, returning that result unchanged. A subclass therefore only implements
 * the context-free overloads, and overrides a virtual method only when it needs the request
 * context.
 */
using System.Security.Policy;
using Nancy;
using Nancy.ModelBinding;
using Nancy.Security;
using IO.Swagger.config.Models;

namespace IO.Swagger.config.Modules
{ 
    public abstract class AbstractOpcdaService : OpcdaService
    {
        /// <summary>
        /// Every wrapper below has this shape: there are no checks or conversions here, so null
        /// arguments and failures come straight from the subclass implementation.
        /// </summary>
        public virtual OpcBrowseResult BrowseOpcDa (NancyContext context, string connectionId, string root)
        {
            return BrowseOpcDa(connectionId, root);
        }
        protected abstract OpcBrowseResult BrowseOpcDa (string connectionId, string root);

        public virtual string ConnectOpcDa (NancyContext context, string host, string server)
        {
            return ConnectOpcDa(host, server);
        }
        protected abstract string ConnectOpcDa (string host, string server);

        public virtual bool? DisconnectOpcDa (NancyContext context, string connectionId)
        {
            return DisconnectOpcDa(connectionId);
        }
        protected abstract bool? DisconnectOpcDa (string connectionId);

        public virtual OpcDaConfiguration GetConfiguration (NancyContext context)
        {
            return GetConfiguration();
        }
        protected abstract OpcDaConfiguration GetConfiguration ();

        public virtual OpcDaStatusInformation GetStatusInformation (NancyContext context)
        {
            return GetStatusInformation();
        }
        protected abstract OpcDaStatusInformation GetStatusInformation ();

        public virtual ApiResponse ImportItems (NancyContext context, ImportSpecification body)
        {
            return ImportItems(body);
        }
        protected abstract ApiResponse ImportItems (ImportSpecification body);

        public virtual OpcDaHostList ListOpcDaHosts (NancyContext context)
        {
            return ListOpcDaHosts();
        }
        protected abstract OpcDaHostList ListOpcDaHosts ();

        public virtual OpcDaServerList ListOpcDaServers (NancyContext context, string host)
        {
            return ListOpcDaServers(host);
        }
        protected abstract OpcDaServerList ListOpcDaServers (string host);

        /// <summary>
        /// The only wrapper with no result; it returns once the abstract overload returns, and any
        /// exception thrown there reaches the caller.
        /// </summary>
        public virtual void ReloadServers (NancyContext context, string labelPattern, bool? doDisconnect)
        {
            ReloadServers(labelPattern, doDisconnect);
        }
        protected abstract void ReloadServers (string labelPattern, bool? doDisconnect);

        public virtual ApiResponse SetConfiguration (NancyContext context, OpcDaConfiguration body)
        {
            return SetConfiguration(body);
        }
        protected abstract ApiResponse SetConfiguration (OpcDaConfiguration body);
    }
}
