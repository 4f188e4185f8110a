using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using Opc.Ua;

namespace Plugin_OPCUA
{
    /// <summary>
    /// The outcome of validating the certificate of one endpoint.
    /// </summary>
    public class EndpointValidationResult
    {
        public string EndpointUrl { get; set; }
        public bool IsAccepted { get; set; }
    }

    /// <summary>
    /// Validates the certificates of the servers a client connects to: a certificate the trusted
    /// stores hold passes; an untrusted one passes when invalid server certificates are accepted,
    /// or when the user accepts it in the accepting dialog over the open configuration window.
    /// </summary>
    public class ClientCertificateValidator : CertificateValidator
    {
        public ClientCertificateValidator()
        {
            OwnerForms = new List<OpcUaForm>();
            EndpointResult = new EndpointValidationResult();
            ValidateCertificateTime = 1;
            IsHttpsValidateSuspended = true;
        }

        /// <summary>
        /// The open windows, the last of which owns the accepting dialog.
        /// </summary>
        public List<OpcUaForm> OwnerForms { get; private set; }

        public bool AcceptInvalidServerCert { get; set; }

        /// <summary>
        /// While true, HTTPS certificates are not validated through this validator.
        /// </summary>
        public bool IsHttpsValidateSuspended { get; set; }

        /// <summary>
        /// True while the configuration is being edited; copied with the validator's settings.
        /// </summary>
        public bool IsConfiguring { get; set; }

        /// <summary>
        /// 0 turns the check of the certificate's validity period off.
        /// </summary>
        public int ValidateCertificateTime { get; set; }

        public CertificateValidationOptions ValidationOptions { get; set; }

        public EndpointValidationResult EndpointResult { get; protected set; }

        /// <summary>
        /// Starts the validation of the endpoint's certificate.
        /// </summary>
        public void Initialize(string endpointUrl)
        {
            EndpointResult = new EndpointValidationResult { EndpointUrl = endpointUrl };
        }

        /// <summary>
        /// True when the store holds a certificate with the thumbprint; a store that cannot be
        /// opened holds none.
        /// </summary>
        public static bool CertificateExists(CertificateStoreIdentifier storeId, string thumbprint)
        {
            try
            {
                using (ICertificateStore store = storeId.OpenStore())
                {
                    return store.FindByThumbprint(thumbprint) != null;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        public override void Validate(X509Certificate2Collection chain)
        {
            X509Certificate2 certificate = chain[0];
            bool expired = DateTime.UtcNow < certificate.NotBefore.ToUniversalTime() || DateTime.UtcNow > certificate.NotAfter.ToUniversalTime();
            if (expired && ValidateCertificateTime != 0 && (ValidationOptions & CertificateValidationOptions.SuppressCertificateExpired) == 0 && !AcceptInvalidServerCert)
            {
                EndpointResult.IsAccepted = false;
                throw new ServiceResultException(StatusCodes.BadCertificateTimeInvalid, "The certificate has expired or is not yet valid: " + certificate.Subject);
            }
            try
            {
                base.Validate(chain);
                EndpointResult.IsAccepted = true;
            }
            catch (ServiceResultException e) when (e.StatusCode == StatusCodes.BadCertificateUntrusted)
            {
                if (AcceptInvalidServerCert || AskUser(certificate))
                {
                    EndpointResult.IsAccepted = true;
                    return;
                }
                EndpointResult.IsAccepted = false;
                throw;
            }
        }

        /// <summary>
        /// Shows the accepting dialog over the last owner window; false without an owner or when
        /// the user refuses.
        /// </summary>
        bool AskUser(X509Certificate2 certificate)
        {
            if (OwnerForms.Count == 0 || MainThread.Current == null || MainThread.Current.PluginConfiguration == null)
                return false;
            CustomSecurityConfiguration security = MainThread.Current.PluginConfiguration.SecurityConfiguration;
            OpcUaForm owner = OwnerForms[OwnerForms.Count - 1];
            return (bool)owner.Invoke(new Func<bool>(() =>
            {
                using (var dialog = new CertificateStoreAcceptingDlg())
                {
                    return dialog.ShowDialog(certificate.Subject, certificate.Issuer,
                        string.Format("{0:yyyy-MM-dd} - {1:yyyy-MM-dd}", certificate.NotBefore, certificate.NotAfter), certificate.Thumbprint, this,
                        security.TrustedPeerCertificates.Primary, security.TrustedPeerCertificates.Secondary, security.RejectedCertificateStore.Primary,
                        certificate.RawData);
                }
            }));
        }

        /// <summary>
        /// Shows the plugin's certificate stores over the owner.
        /// </summary>
        public void ShowCertificateListDlg(Form owner, Action updateCallback)
        {
            var stores = new List<EnhancedCertificateStoreIdentifier>();
            CustomSecurityConfiguration security = MainThread.Current.PluginConfiguration.SecurityConfiguration;
            Action<SecurityStoreType, CertificateStore, string> add = (type, store, description) =>
            {
                if (store != null && !string.IsNullOrEmpty(store.StorePath))
                    stores.Add(new EnhancedCertificateStoreIdentifier { SecurityStoreType = type, StoreType = store.StoreType, StorePath = store.StorePath, Description = description });
            };
            add(SecurityStoreType.TrustedPeerPrimaryCertificates, security.TrustedPeerCertificates.Primary, "Trusted Peer Certificates");
            add(SecurityStoreType.TrustedPeerSecondaryCertificates, security.TrustedPeerCertificates.Secondary, "Trusted Peer Certificates (Secondary)");
            add(SecurityStoreType.TrustedIssuerCertificates, security.TrustedIssuerCertificates.Primary, "Trusted Issuer Certificates");
            add(SecurityStoreType.RejectedCertificateStore, security.RejectedCertificateStore.Primary, "Rejected Certificates");
            using (var dialog = new CertificateListDlg { CertificateValidator = this })
            {
                dialog.ShowDialog((IEnable)owner, stores, true, updateCallback);
            }
        }
    }

    /// <summary>
    /// The validator of the plugin's application: its server checks its clients' certificates and
    /// its client connections their servers' with it.
    /// </summary>
    public class DataHubCertificateValidator : ClientCertificateValidator
    {
    }

    /// <summary>
    /// Validates the certificates of HTTPS connections with the validator registered for the
    /// endpoint the connection goes to.
    /// </summary>
    public class HttpsClientValidator
    {
        readonly Dictionary<string, ClientCertificateValidator> m_validators = new Dictionary<string, ClientCertificateValidator>(StringComparer.OrdinalIgnoreCase);

        static string Key(string url)
        {
            Uri uri = Utils.ParseUri(url);
            return uri == null ? url : uri.Host + ":" + uri.Port;
        }

        public void Add(string endpointUrl, ClientCertificateValidator validator)
        {
            lock (m_validators) m_validators[Key(endpointUrl)] = validator;
        }

        public void Remove(string endpointUrl)
        {
            lock (m_validators) m_validators.Remove(Key(endpointUrl));
        }

        /// <summary>
        /// A certificate without errors passes; otherwise the endpoint's validator decides, and
        /// without one (or while it is suspended) the certificate fails.
        /// </summary>
        public bool ValidateHttps(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            if (sslPolicyErrors == SslPolicyErrors.None)
                return true;
            var request = sender as WebRequest;
            string url = request != null ? request.RequestUri.ToString() : Convert.ToString(sender);
            ClientCertificateValidator validator;
            lock (m_validators)
                if (url == null || !m_validators.TryGetValue(Key(url), out validator)) return false;
            if (validator.IsHttpsValidateSuspended || certificate == null)
                return false;
            try
            {
                validator.Validate(new X509Certificate2(certificate));
                return true;
            }
            catch (ServiceResultException)
            {
                return false;
            }
        }
    }
}
