// Stand-in for the application configuration and certificate handling of the OPC UA .NET stack
// (not served): the configuration sections the OPC UA plugin (057) fills in, certificate stores
// (a "Directory" store keeps DER files in a folder, a "Windows" store is the X509 store of that
// name) and the validator that trusts what the trusted stores hold.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Xml.Serialization;

namespace Opc.Ua
{
    public class TransportQuotas
    {
        public int OperationTimeout { get; set; } = 120000;
        public int MaxStringLength { get; set; } = 1048576;
        public int MaxByteStringLength { get; set; } = 1048576;
        public int MaxArrayLength { get; set; } = 65535;
        public int MaxMessageSize { get; set; } = 4194304;
        public int MaxBufferSize { get; set; } = 65535;
        public int ChannelLifetime { get; set; } = 300000;
        public int SecurityTokenLifetime { get; set; } = 3600000;

        public override bool Equals(object obj)
        {
            var other = obj as TransportQuotas;
            return other != null && other.OperationTimeout == OperationTimeout && other.MaxStringLength == MaxStringLength &&
                other.MaxByteStringLength == MaxByteStringLength && other.MaxArrayLength == MaxArrayLength &&
                other.MaxMessageSize == MaxMessageSize && other.MaxBufferSize == MaxBufferSize &&
                other.ChannelLifetime == ChannelLifetime && other.SecurityTokenLifetime == SecurityTokenLifetime;
        }

        public override int GetHashCode() => OperationTimeout ^ MaxMessageSize;
    }

    public class ServerConfiguration
    {
        public StringCollection BaseAddresses { get; set; } = new StringCollection();
        public bool DiagnosticsEnabled { get; set; }
        public int MaxSessionCount { get; set; } = 100;
        public int MaxSubscriptionCount { get; set; } = 100;
        public int MinRequestThreadCount { get; set; } = 10;
        public int MaxRequestThreadCount { get; set; } = 100;
        public int MaxRequestAge { get; set; } = 600000;
        public int MaxBrowseContinuationPoints { get; set; } = 10;
        public int MaxHistoryContinuationPoints { get; set; } = 100;
        public int MinSessionTimeout { get; set; } = 10000;
        public int MaxSessionTimeout { get; set; } = 3600000;
        public int MinPublishingInterval { get; set; } = 100;
    }

    public class ClientConfiguration
    {
        public int DefaultSessionTimeout { get; set; } = 60000;
        public StringCollection WellKnownDiscoveryUrls { get; set; } = new StringCollection();
    }

    public class DiscoveryServerConfiguration : ServerConfiguration { }

    public class SecurityConfiguration
    {
        public CertificateIdentifier ApplicationCertificate { get; set; } = new CertificateIdentifier();
        public CertificateTrustList TrustedIssuerCertificates { get; set; } = new CertificateTrustList();
        public CertificateTrustList TrustedPeerCertificates { get; set; } = new CertificateTrustList();
        public CertificateStoreIdentifier RejectedCertificateStore { get; set; } = new CertificateStoreIdentifier();
    }

    /// <summary>
    /// The settings of an OPC UA application.
    /// </summary>
    public class ApplicationConfiguration
    {
        public string ApplicationName { get; set; }
        public string ApplicationUri { get; set; }
        public string ProductUri { get; set; }
        public ApplicationType ApplicationType { get; set; }
        public SecurityConfiguration SecurityConfiguration { get; set; } = new SecurityConfiguration();
        public TransportQuotas TransportQuotas { get; set; } = new TransportQuotas();
        public ServerConfiguration ServerConfiguration { get; set; } = new ServerConfiguration();
        public ClientConfiguration ClientConfiguration { get; set; } = new ClientConfiguration();
        public DiscoveryServerConfiguration DiscoveryServerConfiguration { get; set; }
        [XmlIgnore] public CertificateValidator CertificateValidator { get; set; } = new CertificateValidator();

        public ServiceMessageContext CreateMessageContext() => new ServiceMessageContext();

        /// <summary>
        /// Fills in what a configuration of the type must have: an application URI, the sections
        /// and a validator loaded from the security settings.
        /// </summary>
        public void Validate(ApplicationType applicationType)
        {
            if (string.IsNullOrEmpty(ApplicationName)) throw new ServiceResultException(StatusCodes.BadConfigurationError, "ApplicationName must be specified.");
            if (string.IsNullOrEmpty(ApplicationUri)) ApplicationUri = "urn:" + System.Net.Dns.GetHostName() + ":" + ApplicationName.Replace(" ", "");
            if (SecurityConfiguration == null) throw new ServiceResultException(StatusCodes.BadConfigurationError, "SecurityConfiguration must be specified.");
            if (TransportQuotas == null) TransportQuotas = new TransportQuotas();
            if ((applicationType == ApplicationType.Server || applicationType == ApplicationType.ClientAndServer) && ServerConfiguration == null) ServerConfiguration = new ServerConfiguration();
            if ((applicationType == ApplicationType.Client || applicationType == ApplicationType.ClientAndServer) && ClientConfiguration == null) ClientConfiguration = new ClientConfiguration();
            if (CertificateValidator == null) CertificateValidator = new CertificateValidator();
            CertificateValidator.Update(SecurityConfiguration);
        }
    }

    /// <summary>
    /// A certificate store: its certificates, looked up by thumbprint.
    /// </summary>
    public interface ICertificateStore : IDisposable
    {
        X509Certificate2Collection Enumerate();
        X509Certificate2 FindByThumbprint(string thumbprint);
        void Add(X509Certificate2 certificate);
        bool Delete(string thumbprint);
        string GetPrivateKeyFilePath(string thumbprint);
        void Close();
    }

    /// <summary>
    /// A store that keeps each certificate as a DER file (and one with its private key as a PFX
    /// file) in a folder.
    /// </summary>
    public class DirectoryCertificateStore : ICertificateStore
    {
        readonly string m_directory;

        public DirectoryCertificateStore(string path)
        {
            m_directory = Path.GetFullPath(path.Replace('\\', Path.DirectorySeparatorChar));
        }

        string CertsDirectory => Path.Combine(m_directory, "certs");
        string PrivateDirectory => Path.Combine(m_directory, "private");

        public X509Certificate2Collection Enumerate()
        {
            var result = new X509Certificate2Collection();
            if (!Directory.Exists(CertsDirectory)) return result;
            foreach (string file in Directory.GetFiles(CertsDirectory, "*.der"))
            {
                string pfx = Path.Combine(PrivateDirectory, Path.GetFileNameWithoutExtension(file) + ".pfx");
                result.Add(File.Exists(pfx) ? new X509Certificate2(pfx, string.Empty, X509KeyStorageFlags.Exportable) : new X509Certificate2(file));
            }
            return result;
        }

        public X509Certificate2 FindByThumbprint(string thumbprint)
        {
            foreach (X509Certificate2 certificate in Enumerate())
                if (string.Equals(certificate.Thumbprint, thumbprint, StringComparison.OrdinalIgnoreCase)) return certificate;
            return null;
        }

        public void Add(X509Certificate2 certificate)
        {
            Directory.CreateDirectory(CertsDirectory);
            File.WriteAllBytes(Path.Combine(CertsDirectory, certificate.Thumbprint + ".der"), certificate.RawData);
            if (certificate.HasPrivateKey)
            {
                Directory.CreateDirectory(PrivateDirectory);
                File.WriteAllBytes(Path.Combine(PrivateDirectory, certificate.Thumbprint + ".pfx"), certificate.Export(X509ContentType.Pfx, string.Empty));
            }
        }

        public bool Delete(string thumbprint)
        {
            bool found = false;
            foreach (string file in new[] { Path.Combine(CertsDirectory, thumbprint + ".der"), Path.Combine(PrivateDirectory, thumbprint + ".pfx") })
                if (File.Exists(file)) { File.Delete(file); found = true; }
            return found;
        }

        /// <summary>
        /// The file that holds the certificate with its private key; null when there is none.
        /// </summary>
        public string GetPrivateKeyFilePath(string thumbprint)
        {
            string file = Path.Combine(PrivateDirectory, thumbprint + ".pfx");
            return File.Exists(file) ? file : null;
        }

        public void Close() { }

        public void Dispose() => Close();
    }

    /// <summary>
    /// A system X509 store named "LocalMachine\Name" or "CurrentUser\Name".
    /// </summary>
    public class X509CertificateStore : ICertificateStore
    {
        readonly X509Store m_store;

        public X509CertificateStore(string path)
        {
            string[] parts = path.Split(new[] { '\\', '/' }, 2);
            StoreLocation location = parts.Length == 2 && parts[0].Equals("CurrentUser", StringComparison.OrdinalIgnoreCase) ? StoreLocation.CurrentUser : StoreLocation.LocalMachine;
            m_store = new X509Store(parts[parts.Length - 1], location);
        }

        public X509Certificate2Collection Enumerate()
        {
            m_store.Open(OpenFlags.ReadOnly);
            try { return new X509Certificate2Collection(m_store.Certificates); }
            finally { m_store.Close(); }
        }

        public X509Certificate2 FindByThumbprint(string thumbprint)
        {
            X509Certificate2Collection found = Enumerate().Find(X509FindType.FindByThumbprint, thumbprint, false);
            return found.Count > 0 ? found[0] : null;
        }

        public void Add(X509Certificate2 certificate)
        {
            m_store.Open(OpenFlags.ReadWrite);
            try { m_store.Add(certificate); }
            finally { m_store.Close(); }
        }

        public bool Delete(string thumbprint)
        {
            X509Certificate2 certificate = FindByThumbprint(thumbprint);
            if (certificate == null) return false;
            m_store.Open(OpenFlags.ReadWrite);
            try { m_store.Remove(certificate); return true; }
            finally { m_store.Close(); }
        }

        /// <summary>
        /// A system store keeps private keys itself, not in files.
        /// </summary>
        public string GetPrivateKeyFilePath(string thumbprint) => null;

        public void Close() => m_store.Close();

        public void Dispose() => m_store.Dispose();
    }

    public static class CertificateStoreType
    {
        public const string Directory = "Directory";
        public const string Windows = "Windows";
    }

    /// <summary>
    /// Names a certificate store by type ("Directory" or "Windows") and path.
    /// </summary>
    public class CertificateStoreIdentifier
    {
        public string StoreType { get; set; }
        public string StorePath { get; set; }

        public ICertificateStore OpenStore()
        {
            if (string.IsNullOrEmpty(StorePath)) throw new ServiceResultException(StatusCodes.BadConfigurationError, "The store path is not set.");
            if (StoreType == CertificateStoreType.Windows) return new X509CertificateStore(StorePath);
            return new DirectoryCertificateStore(StorePath);
        }

        public ICertificateStore OpenStore(bool noPrivateKeys) => OpenStore();

        public override string ToString() => StoreType + ":" + StorePath;
    }

    public class CertificateTrustList : CertificateStoreIdentifier
    {
        public CertificateIdentifierCollection TrustedCertificates { get; set; } = new CertificateIdentifierCollection();
    }

    /// <summary>
    /// Names a certificate by subject or thumbprint in a store, or holds it.
    /// </summary>
    public class CertificateIdentifier : CertificateStoreIdentifier
    {
        public CertificateIdentifier() { }
        public CertificateIdentifier(X509Certificate2 certificate) { Certificate = certificate; }

        public string SubjectName { get; set; }
        public string Thumbprint { get; set; }
        [XmlIgnore] public X509Certificate2 Certificate { get; set; }

        public X509Certificate2 Find() => Find(false);

        /// <summary>
        /// The certificate held, else the one in the store with the thumbprint or subject name;
        /// null when there is none (or, when asked, none with a private key).
        /// </summary>
        public X509Certificate2 Find(bool needPrivateKey)
        {
            if (Certificate != null && (!needPrivateKey || Certificate.HasPrivateKey)) return Certificate;
            if (string.IsNullOrEmpty(StorePath)) return null;
            using (ICertificateStore store = OpenStore())
            {
                foreach (X509Certificate2 certificate in store.Enumerate())
                {
                    if (needPrivateKey && !certificate.HasPrivateKey) continue;
                    bool match = !string.IsNullOrEmpty(Thumbprint)
                        ? string.Equals(certificate.Thumbprint, Thumbprint, StringComparison.OrdinalIgnoreCase)
                        : !string.IsNullOrEmpty(SubjectName) && (Utils.CompareDistinguishedName(certificate.Subject, SubjectName) || certificate.Subject.Contains("CN=" + SubjectName));
                    if (match) { Certificate = certificate; return certificate; }
                }
            }
            return null;
        }
    }

    public class CertificateIdentifierCollection : List<CertificateIdentifier> { }

    [Flags]
    public enum CertificateValidationOptions
    {
        Default = 0,
        SuppressCertificateExpired = 1,
        SuppressHostNameInvalid = 2,
        SuppressRevocationStatusUnknown = 8,
        CheckRevocationStatusOnline = 16,
        CheckRevocationStatusOffine = 32,
        TreatAsInvalid = 64
    }

    public class CertificateValidationEventArgs : EventArgs
    {
        public CertificateValidationEventArgs(ServiceResult error, X509Certificate2 certificate) { Error = error; Certificate = certificate; }
        public ServiceResult Error { get; private set; }
        public X509Certificate2 Certificate { get; private set; }
        public bool Accept { get; set; }
    }

    public delegate void CertificateValidationEventHandler(CertificateValidator sender, CertificateValidationEventArgs e);

    /// <summary>
    /// Trusts the certificates that the trusted peer stores (or the secondary store) hold and
    /// those it was told to accept; keeps the ones it has seen; puts the rejected ones in the
    /// rejected store.
    /// </summary>
    public class CertificateValidator
    {
        readonly Dictionary<string, X509Certificate2> m_validated = new Dictionary<string, X509Certificate2>();
        readonly HashSet<string> m_accepted = new HashSet<string>();
        CertificateStoreIdentifier m_trustedPeers;
        CertificateStoreIdentifier m_trustedIssuers;
        CertificateStoreIdentifier m_secondary;
        CertificateStoreIdentifier m_rejected;

        public event CertificateValidationEventHandler CertificateValidation;

        public bool Initializing { get; set; }
        public bool AutoAcceptUntrustedCertificates { get; set; }

        public void Update(SecurityConfiguration configuration)
        {
            if (configuration == null) return;
            m_trustedPeers = configuration.TrustedPeerCertificates;
            m_trustedIssuers = configuration.TrustedIssuerCertificates;
            m_rejected = configuration.RejectedCertificateStore;
        }

        public void Update(ApplicationConfiguration configuration) => Update(configuration.SecurityConfiguration);

        public void SetTrustedSecondaryCertificateStore(CertificateStoreIdentifier store) => m_secondary = store;

        public bool ContainsKey(string thumbprint)
        {
            lock (m_validated) return thumbprint != null && m_validated.ContainsKey(thumbprint);
        }

        public void Delete(string thumbprint)
        {
            lock (m_validated) if (thumbprint != null) { m_validated.Remove(thumbprint); m_accepted.Remove(thumbprint); }
        }

        public IList<X509Certificate2> GetValidatedCertificates()
        {
            lock (m_validated) return new List<X509Certificate2>(m_validated.Values);
        }

        static bool InStore(CertificateStoreIdentifier id, string thumbprint)
        {
            if (id == null || string.IsNullOrEmpty(id.StorePath)) return false;
            try
            {
                using (ICertificateStore store = id.OpenStore()) return store.FindByThumbprint(thumbprint) != null;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public virtual void Validate(X509Certificate2 certificate) => Validate(new X509Certificate2Collection(certificate));

        /// <summary>
        /// Keeps every certificate it sees. Accepts the first certificate of the chain when a
        /// trusted store holds it, when it was accepted before, when untrusted ones are accepted automatically or when a listener
        /// accepts it; else files it in the rejected store and throws BadCertificateUntrusted.
        /// </summary>
        public virtual void Validate(X509Certificate2Collection chain)
        {
            X509Certificate2 certificate = chain[0];
            lock (m_validated) if (m_accepted.Contains(certificate.Thumbprint)) return;
            bool trusted = InStore(m_trustedPeers, certificate.Thumbprint) || InStore(m_secondary, certificate.Thumbprint) || InStore(m_trustedIssuers, certificate.Thumbprint);
            if (!trusted)
            {
                var e = new CertificateValidationEventArgs(new ServiceResult(StatusCodes.BadCertificateUntrusted), certificate);
                CertificateValidation?.Invoke(this, e);
                if (!e.Accept && !AutoAcceptUntrustedCertificates)
                {
                    lock (m_validated) m_validated[certificate.Thumbprint] = certificate;
                    if (m_rejected != null && !string.IsNullOrEmpty(m_rejected.StorePath) && !InStore(m_rejected, certificate.Thumbprint))
                        using (ICertificateStore store = m_rejected.OpenStore()) store.Add(new X509Certificate2(certificate.RawData));
                    throw new ServiceResultException(StatusCodes.BadCertificateUntrusted, "Certificate is not trusted: " + certificate.Subject);
                }
            }
            lock (m_validated) { m_validated[certificate.Thumbprint] = certificate; m_accepted.Add(certificate.Thumbprint); }
        }
    }
}
