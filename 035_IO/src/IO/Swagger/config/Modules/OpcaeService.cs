/*
 * Declares OPC A&E calls: configuration get and set, server listing per host, hierarchy lookup per
 * host and server, and server reload.
 */
using Nancy; 

namespace IO.Swagger.config.Modules { 

    public interface OpcaeService {

         IO.Swagger.config.Models.OpcAeConfiguration GetConfiguration(NancyContext context);
        
        IO.Swagger.config.Models.OpcAeHierarchy GetHierarchy(NancyContext context, string host, string server);
        
        /// <summary>
        /// Status comes back as OpcDaStatusInformation, the same type the OPC DA service returns.
        /// </summary>
        IO.Swagger.config.Models.OpcDaStatusInformation GetStatusInformation(NancyContext context);
        
        IO.Swagger.config.Models.OpcDaServerList ListOpcAeServers(NancyContext context, string host);
        
        void ReloadServers(NancyContext context, string labelPattern, bool? doDisconnect);
        
        IO.Swagger.config.Models.ApiResponse SetConfiguration(NancyContext context, IO.Swagger.config.Models.OpcAeConfiguration body);
    } 
}
