/*
 * Declares the OPC UA calls: configuration and status reads, endpoint listing and server browsing,
 * application and peer certificate management across certificate stores, and session handling.
 * Every method takes the NancyContext first; most answer with an ApiResponse, while certificate
 * queries return an OpcUaCertificateResponse and the session calls after CreateSession name their
 * target through an ApiRequestData.
 */
using Nancy; 

namespace IO.Swagger.config.Modules { 

    public interface OpcuaService {

         /// <summary>
         /// Acts on a whole store chosen by OpcUaCertificateStoreType (Rejected, Temporary,
         /// PrivateUa or GlobalUa) rather than on a single certificate.
         /// </summary>
         IO.Swagger.config.Models.ApiResponse AcceptAllCertificates(NancyContext context, IO.Swagger.config.Models.OpcUaCertificateStoreType certificateStore);
        
        /// <summary>
        /// Accept, Delete, Reject and Import all take the certificate as an
        /// OpcUaCertificateResponse, the same type the certificate queries return.
        /// </summary>
        IO.Swagger.config.Models.ApiResponse AcceptCertificate(NancyContext context, IO.Swagger.config.Models.OpcUaCertificateResponse certificate);
        
        IO.Swagger.config.Models.OpcUaBrowseResponse BrowseServer(NancyContext context, IO.Swagger.config.Models.OpcUaBrowseRequest request);
        
        /// <summary>
        /// The only call taking a full OpcUaConnection; OpenSession, ValidateSession,
        /// ReleaseSession and KillSession take an ApiRequestData instead.
        /// </summary>
        IO.Swagger.config.Models.ApiResponse CreateSession(NancyContext context, IO.Swagger.config.Models.OpcUaConnection configuration);
        
        IO.Swagger.config.Models.ApiResponse DeleteCertificate(NancyContext context, IO.Swagger.config.Models.OpcUaCertificateResponse certificate);
        
        IO.Swagger.config.Models.OpcUaCertificateResponse GetApplicationCertificate(NancyContext context, IO.Swagger.config.Models.ApiRequestData request);
        
        IO.Swagger.config.Models.OpcUaCertificateStoreResponse GetCertificateStores(NancyContext context);
        
        IO.Swagger.config.Models.OpcUaConfiguration GetConfiguration(NancyContext context);
        
        IO.Swagger.config.Models.OpcUaServerStatus GetServerStatus(NancyContext context);
        
        IO.Swagger.config.Models.OpcUaStatusInformation GetStatusInformation(NancyContext context);
        
        IO.Swagger.config.Models.ApiResponse ImportCertificate(NancyContext context, IO.Swagger.config.Models.OpcUaCertificateResponse request);
        
        IO.Swagger.config.Models.ApiResponse KillSession(NancyContext context, IO.Swagger.config.Models.ApiRequestData request);
        
        /// <summary>
        /// The host is a plain string and the result is a StringList.
        /// </summary>
        IO.Swagger.config.Models.StringList ListOpcUaEndpoints(NancyContext context, string host);
        
        /// <summary>
        /// Like GetApplicationCertificate and RegenerateApplicationCertificate, it returns an
        /// OpcUaCertificateResponse rather than an ApiResponse.
        /// </summary>
        IO.Swagger.config.Models.OpcUaCertificateResponse OpenChannel(NancyContext context, IO.Swagger.config.Models.ApiRequestData id);
        
        IO.Swagger.config.Models.ApiResponse OpenSession(NancyContext context, IO.Swagger.config.Models.ApiRequestData id);
        
        IO.Swagger.config.Models.OpcUaCertificateResponse RegenerateApplicationCertificate(NancyContext context, IO.Swagger.config.Models.ApiRequestData request);
        
        IO.Swagger.config.Models.ApiResponse RejectCertificate(NancyContext context, IO.Swagger.config.Models.OpcUaCertificateResponse certificate);
        
        IO.Swagger.config.Models.ApiResponse ReleaseSession(NancyContext context, IO.Swagger.config.Models.ApiRequestData id);
        
        IO.Swagger.config.Models.ApiResponse SetApplicationCertificate(NancyContext context, IO.Swagger.config.Models.OpcUaCertificateResponse request);
        
        IO.Swagger.config.Models.ApiResponse SetConfiguration(NancyContext context, IO.Swagger.config.Models.OpcUaConfiguration body);
        
        IO.Swagger.config.Models.ApiResponse ValidateSession(NancyContext context, IO.Swagger.config.Models.ApiRequestData id);
    } 
}
