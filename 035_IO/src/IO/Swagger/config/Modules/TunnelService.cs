/*
 * Contract behind the tunnel routes: read the TCP configuration, read its status information and
 * write a new configuration, each call receiving the current request context.
 */
using Nancy; 

namespace IO.Swagger.config.Modules { 

    public interface TunnelService {

         IO.Swagger.config.Models.TcpConfiguration GetConfiguration(NancyContext context);
        
        IO.Swagger.config.Models.TcpStatusInformation GetStatusInformation(NancyContext context);
        
        IO.Swagger.config.Models.ApiResponse SetConfiguration(NancyContext context, IO.Swagger.config.Models.TcpConfiguration body);
    } 
}
