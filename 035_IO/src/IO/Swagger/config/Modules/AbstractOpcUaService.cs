/*
 * Exposes the OPC UA operations in two layers: public virtual methods that take the current
 * NancyContext plus the request payload, and protected abstract overloads of the same name that
 * take only the payload. Each public method ignores the context and forwards its remaining
 * arguments unchanged to its protected twin, returning that result as is. A concrete service
 * therefore implements only the protected overloads and stays free of Nancy types. A subclass that
 * needs request details such as headers or the user can override the public method and read the
 * context there.
 */
using System;

using IO.Swagger.config.Models;
using IO.Swagger.config.Utils;

using Nancy;
using NodaTime.Text;

namespace IO.Swagger.config.Modules {
    /// <summary>
    /// Base for OPC UA service implementations; because it is abstract, the route module needs a
    /// concrete subclass to be supplied as its OpcuaService.
    /// </summary>
    public abstract class AbstractOpcuaService : OpcuaService
    {
        /// <summary>
        /// The context parameter is dropped here, so whatever the protected overload returns goes
        /// straight back to the route handler.
        /// </summary>
        public virtual ApiResponse AcceptAllCertificates(NancyContext context, OpcUaCertificateStoreType certificateStore) { return AcceptAllCertificates(certificateStore); }
        /// <summary>
        /// Implementations receive the certificate store type bound from the request body; the
        /// route guards against a null binding before this runs.
        /// </summary>
        protected abstract ApiResponse AcceptAllCertificates(OpcUaCertificateStoreType certificateStore);
        public virtual ApiResponse AcceptCertificate(NancyContext context, OpcUaCertificateResponse certificate) { return AcceptCertificate(certificate); }
        protected abstract ApiResponse AcceptCertificate(OpcUaCertificateResponse certificate);
        public virtual OpcUaBrowseResponse BrowseServer(NancyContext context, OpcUaBrowseRequest request) { return BrowseServer(request); }
        protected abstract OpcUaBrowseResponse BrowseServer(OpcUaBrowseRequest request);
        public virtual ApiResponse CreateSession(NancyContext context, OpcUaConnection configuration) { return CreateSession(configuration); }
        protected abstract ApiResponse CreateSession(OpcUaConnection configuration);
        public virtual ApiResponse DeleteCertificate(NancyContext context, OpcUaCertificateResponse certificate) { return DeleteCertificate(certificate); }
        protected abstract ApiResponse DeleteCertificate(OpcUaCertificateResponse certificate);
        /// <summary>
        /// Several operations (this one, KillSession, OpenChannel, OpenSession,
        /// RegenerateApplicationCertificate, ReleaseSession, ValidateSession) share ApiRequestData
        /// as their only input, so any difference between them lies in the implementation.
        /// </summary>
        public virtual OpcUaCertificateResponse GetApplicationCertificate(NancyContext context, ApiRequestData request) { return GetApplicationCertificate(request); }
        protected abstract OpcUaCertificateResponse GetApplicationCertificate(ApiRequestData request);
        /// <summary>
        /// Parameterless reads: the route supplies no payload, so the protected overload gets no
        /// arguments at all.
        /// </summary>
        public virtual OpcUaCertificateStoreResponse GetCertificateStores(NancyContext context) { return GetCertificateStores(); }
        protected abstract OpcUaCertificateStoreResponse GetCertificateStores();
        public virtual OpcUaConfiguration GetConfiguration(NancyContext context) { return GetConfiguration(); }
        protected abstract OpcUaConfiguration GetConfiguration();
        public virtual OpcUaServerStatus GetServerStatus(NancyContext context) { return GetServerStatus(); }
        protected abstract OpcUaServerStatus GetServerStatus();
        public virtual OpcUaStatusInformation GetStatusInformation(NancyContext context) { return GetStatusInformation(); }
        protected abstract OpcUaStatusInformation GetStatusInformation();
        public virtual ApiResponse ImportCertificate(NancyContext context, OpcUaCertificateResponse request) { return ImportCertificate(request); }
        protected abstract ApiResponse ImportCertificate(OpcUaCertificateResponse request);
        public virtual ApiResponse KillSession(NancyContext context, ApiRequestData request) { return KillSession(request); }
        protected abstract ApiResponse KillSession(ApiRequestData request);
        /// <summary>
        /// Unlike the body-bound operations, host arrives as a plain string taken from the query
        /// string by the route.
        /// </summary>
        public virtual StringList ListOpcUaEndpoints(NancyContext context, String host) { return ListOpcUaEndpoints(host); }
        protected abstract StringList ListOpcUaEndpoints(String host);
        /// <summary>
        /// OpenChannel returns a certificate response rather than an ApiResponse, so callers get
        /// certificate data back from opening a channel.
        /// </summary>
        public virtual OpcUaCertificateResponse OpenChannel(NancyContext context, ApiRequestData id) { return OpenChannel(id); }
        protected abstract OpcUaCertificateResponse OpenChannel(ApiRequestData id);
        public virtual ApiResponse OpenSession(NancyContext context, ApiRequestData id) { return OpenSession(id); }
        protected abstract ApiResponse OpenSession(ApiRequestData id);
        public virtual OpcUaCertificateResponse RegenerateApplicationCertificate(NancyContext context, ApiRequestData request) { return RegenerateApplicationCertificate(request); }
        protected abstract OpcUaCertificateResponse RegenerateApplicationCertificate(ApiRequestData request);
        public virtual ApiResponse RejectCertificate(NancyContext context, OpcUaCertificateResponse certificate) { return RejectCertificate(certificate); }
        protected abstract ApiResponse RejectCertificate(OpcUaCertificateResponse certificate);
        public virtual ApiResponse ReleaseSession(NancyContext context, ApiRequestData id) { return ReleaseSession(id); }
        protected abstract ApiResponse ReleaseSession(ApiRequestData id);
        public virtual ApiResponse SetApplicationCertificate(NancyContext context, OpcUaCertificateResponse request) { return SetApplicationCertificate(request); }
        protected abstract ApiResponse SetApplicationCertificate(OpcUaCertificateResponse request);
        /// <summary>
        /// Configuration replacement takes the whole OpcUaConfiguration body; GetConfiguration
        /// returns the same type, so a read-modify-write round trip uses one model.
        /// </summary>
        public virtual ApiResponse SetConfiguration(NancyContext context, OpcUaConfiguration body) { return SetConfiguration(body); }
        protected abstract ApiResponse SetConfiguration(OpcUaConfiguration body);
        public virtual ApiResponse ValidateSession(NancyContext context, ApiRequestData id) { return ValidateSession(id); }
        protected abstract ApiResponse ValidateSession(ApiRequestData id);
    }
}
