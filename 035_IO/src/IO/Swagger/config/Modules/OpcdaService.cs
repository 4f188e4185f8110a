/*
 * Declares OPC DA calls: configuration and status, host and server listing, item import, server
 * reload, and a connect, browse and disconnect group in which ConnectOpcDa returns a string while
 * BrowseOpcDa and DisconnectOpcDa take a string connectionId.
 */
using Nancy; 

namespace IO.Swagger.config.Modules { 

    public interface OpcdaService {

         IO.Swagger.config.Models.OpcBrowseResult BrowseOpcDa(NancyContext context, string connectionId, string root);
        
        string ConnectOpcDa(NancyContext context, string host, string server);
        
        bool? DisconnectOpcDa(NancyContext context, string connectionId);
        
        IO.Swagger.config.Models.OpcDaConfiguration GetConfiguration(NancyContext context);
        
        IO.Swagger.config.Models.OpcDaStatusInformation GetStatusInformation(NancyContext context);
        
        IO.Swagger.config.Models.ApiResponse ImportItems(NancyContext context, IO.Swagger.config.Models.ImportSpecification body);
        
        IO.Swagger.config.Models.OpcDaHostList ListOpcDaHosts(NancyContext context);
        
        IO.Swagger.config.Models.OpcDaServerList ListOpcDaServers(NancyContext context, string host);
        
        /// <summary>
        /// Same signature as the OPC A&amp;E ReloadServers: a labelPattern and a nullable
        /// doDisconnect, with no return value.
        /// </summary>
        void ReloadServers(NancyContext context, string labelPattern, bool? doDisconnect);
        
        IO.Swagger.config.Models.ApiResponse SetConfiguration(NancyContext context, IO.Swagger.config.Models.OpcDaConfiguration body);
    } 
}
