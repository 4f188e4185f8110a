// Stand-in for the configuration assembly of the OPC UA .NET stack (not served), with the
// certificate-command additions its vendor made: the application instance that loads the
// configuration, checks and makes the application certificate and starts a server; certificate
// store commands (add or remove a certificate in a store) and the executor that carries them out
// (in this process; there is no separate elevated tool here).
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Xml.Serialization;
using Opc.Ua.Server;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;

namespace Opc.Ua.Configuration
{
    public enum CertificateCommandAction
    {
        Add = 0,
        Remove = 1,
        Delete = Remove
    }

    /// <summary>
    /// Names a certificate store by type and path.
    /// </summary>
    [Serializable]
    public class CertificateStoreId
    {
        public CertificateStoreId() { }
        public CertificateStoreId(string storeType, string storePath) { StoreType = storeType; StorePath = storePath; }

        public string StoreType { get; set; }
        public string StorePath { get; set; }
    }

    /// <summary>
    /// Adds a certificate to a store or removes it from one.
    /// </summary>
    [Serializable]
    public class CertificateCommand
    {
        public CertificateCommandAction CommandAction { get; set; }
        public byte[] CertificateRawData { get; set; }
        public CertificateStoreId StoreId { get; set; }

        public void SetCertificateStore(CertificateStoreIdentifier store) => StoreId = new CertificateStoreId(store.StoreType, store.StorePath);
    }

    /// <summary>
    /// Carries out certificate commands.
    /// </summary>
    public static class ConfigurationExecutor
    {
        /// <summary>
        /// The program that carries out command lists with administrator rights.
        /// </summary>
        public const string ProcessName = "OpcUaConfigurationTool.exe";

        /// <summary>
        /// Applies each command to its store; 0 when all succeed, else -1 after the rest have
        /// been tried.
        /// </summary>
        public static int ExecuteExternal(IList<CertificateCommand> commands)
        {
            int exitCode = 0;
            foreach (CertificateCommand command in commands)
            {
                try
                {
                    var storeId = new CertificateStoreIdentifier { StoreType = command.StoreId.StoreType, StorePath = command.StoreId.StorePath };
                    var certificate = new X509Certificate2(command.CertificateRawData);
                    using (ICertificateStore store = storeId.OpenStore())
                    {
                        if (command.CommandAction == CertificateCommandAction.Add && store.FindByThumbprint(certificate.Thumbprint) == null) store.Add(certificate);
                        else if (command.CommandAction == CertificateCommandAction.Remove) store.Delete(certificate.Thumbprint);
                    }
                }
                catch (Exception e)
                {
                    Utils.Trace(Utils.TraceMasks.Error, "Certificate command {0} on {1} failed: {2}", command.CommandAction, command.StoreId.StorePath, e.Message);
                    exitCode = -1;
                }
            }
            return exitCode;
        }
    }

    public class HostEnumeratorEventArgs : EventArgs
    {
        public HostEnumeratorEventArgs(IList<string> hostnames) { Hostnames = hostnames; }
        public IList<string> Hostnames { get; private set; }
    }

    /// <summary>
    /// An OPC UA application: its configuration, its certificate and, once started, its server.
    /// </summary>
    public class ApplicationInstance
    {
        StandardServer m_server;

        public string ApplicationName { get; set; }
        public ApplicationType ApplicationType { get; set; }
        public string ConfigSectionName { get; set; }
        public ApplicationConfiguration ApplicationConfiguration { get; set; }
        public CertificateStoreIdentifier TrustedSecondaryPeerCertificates { get; set; }

        public ApplicationInstance Clone() => (ApplicationInstance)MemberwiseClone();

        /// <summary>
        /// Loads "&lt;section&gt;.Config.xml" from the folder; an application without that file
        /// starts from the default configuration.
        /// </summary>
        public ApplicationConfiguration LoadApplicationConfiguration(bool silent, string configDir)
        {
            string file = Path.Combine(configDir ?? ".", (ConfigSectionName ?? "Opc.Ua") + ".Config.xml");
            ApplicationConfiguration configuration = null;
            if (File.Exists(file))
            {
                try
                {
                    using (var reader = new StreamReader(file)) configuration = (ApplicationConfiguration)new XmlSerializer(typeof(ApplicationConfiguration)).Deserialize(reader);
                }
                catch (InvalidOperationException e)
                {
                    if (!silent) throw new ServiceResultException(StatusCodes.BadConfigurationError, "Could not load " + file + ": " + e.Message, e);
                }
            }
            ApplicationConfiguration = configuration ?? new ApplicationConfiguration();
            return ApplicationConfiguration;
        }

        /// <summary>
        /// Makes sure the application has a certificate with its private key: one is made when the
        /// store has none. The commands that put it in the trusted peer store are queued.
        /// </summary>
        public bool CheckApplicationInstanceCertificate(bool silent, ushort minimumKeySize, string name, ref IList<CertificateCommand> commands)
        {
            CertificateIdentifier id = ApplicationConfiguration.SecurityConfiguration.ApplicationCertificate;
            X509Certificate2 certificate = id == null ? null : id.Find(true);
            if (certificate != null && certificate.PublicKey.Key.KeySize >= minimumKeySize)
            {
                Utils.Trace(Utils.TraceMasks.Information, "Application certificate of {0}: {1}", name, certificate.Subject);
                return true;
            }
            CreateApplicationInstanceCertificate(ApplicationConfiguration, 2048, 600, ref commands);
            return true;
        }

        /// <summary>
        /// Makes a self-signed certificate for the application (its name as common name, its URI
        /// as alternative name), puts it with its key in the application store, and queues its
        /// addition to the trusted peer store.
        /// </summary>
        public static X509Certificate2 CreateApplicationInstanceCertificate(ApplicationConfiguration configuration, ushort keySize, ushort lifeTimeInMonths, ref IList<CertificateCommand> commands)
        {
            CertificateIdentifier id = configuration.SecurityConfiguration.ApplicationCertificate;
            string subject = string.IsNullOrEmpty(id.SubjectName) ? "CN=" + configuration.ApplicationName : (id.SubjectName.Contains("=") ? id.SubjectName : "CN=" + id.SubjectName);
            var random = new SecureRandom();
            var keyGenerator = new RsaKeyPairGenerator();
            keyGenerator.Init(new KeyGenerationParameters(random, keySize));
            AsymmetricCipherKeyPair keys = keyGenerator.GenerateKeyPair();
            var generator = new Org.BouncyCastle.X509.X509V3CertificateGenerator();
            var name = new X509Name(subject);
            generator.SetSerialNumber(BigInteger.ProbablePrime(120, random));
            generator.SetIssuerDN(name);
            generator.SetSubjectDN(name);
            generator.SetNotBefore(DateTime.UtcNow.Date.AddDays(-1));
            generator.SetNotAfter(DateTime.UtcNow.Date.AddMonths(lifeTimeInMonths));
            generator.SetPublicKey(keys.Public);
            if (!string.IsNullOrEmpty(configuration.ApplicationUri))
                generator.AddExtension(X509Extensions.SubjectAlternativeName, false,
                    new GeneralNames(new[] { new GeneralName(GeneralName.UniformResourceIdentifier, configuration.ApplicationUri), new GeneralName(GeneralName.DnsName, System.Net.Dns.GetHostName()) }));
            Org.BouncyCastle.X509.X509Certificate bcCertificate = generator.Generate(new Asn1SignatureFactory("SHA256WITHRSA", keys.Private, random));

            var pkcs12 = new Pkcs12StoreBuilder().Build();
            var entry = new X509CertificateEntry(bcCertificate);
            pkcs12.SetKeyEntry("key", new AsymmetricKeyEntry(keys.Private), new[] { entry });
            byte[] pfx;
            using (var stream = new MemoryStream())
            {
                pkcs12.Save(stream, new char[0], random);
                pfx = stream.ToArray();
            }
            var certificate = new X509Certificate2(pfx, string.Empty, X509KeyStorageFlags.Exportable | X509KeyStorageFlags.PersistKeySet);

            if (!string.IsNullOrEmpty(id.StorePath))
                using (ICertificateStore store = id.OpenStore()) store.Add(certificate);
            id.Certificate = certificate;
            id.Thumbprint = certificate.Thumbprint;
            id.SubjectName = certificate.Subject;

            CertificateTrustList trusted = configuration.SecurityConfiguration.TrustedPeerCertificates;
            if (trusted != null && !string.IsNullOrEmpty(trusted.StorePath))
                commands.Add(new CertificateCommand
                {
                    CommandAction = CertificateCommandAction.Add,
                    CertificateRawData = certificate.RawData,
                    StoreId = new CertificateStoreId(trusted.StoreType, trusted.StorePath)
                });
            return certificate;
        }

        /// <summary>
        /// Queues the addition of the certificate to the trust lists: the given trust list and
        /// each of the other stores.
        /// </summary>
        public void AddToDiscoveryServerTrustList(X509Certificate2 certificate, string oldThumbprint, IList<string> serverDomainNames,
            CertificateStoreIdentifier trustList, IList<CertificateStoreIdentifier> otherStores, ref IList<CertificateCommand> commands)
        {
            var stores = new List<CertificateStoreIdentifier>();
            if (trustList != null) stores.Add(trustList);
            if (otherStores != null) stores.AddRange(otherStores);
            var seen = new HashSet<string>();
            foreach (CertificateStoreIdentifier store in stores)
            {
                if (store == null || string.IsNullOrEmpty(store.StorePath) || !seen.Add(store.StoreType + "|" + store.StorePath)) continue;
                commands.Add(new CertificateCommand { CommandAction = CertificateCommandAction.Add, CertificateRawData = certificate.RawData, StoreId = new CertificateStoreId(store.StoreType, store.StorePath) });
            }
        }

        /// <summary>
        /// Queues the removal of the certificate from the trusted peer stores (primary and
        /// secondary).
        /// </summary>
        public void DeletFromoDiscoveryServerTrustList(X509Certificate2 certificate, ref IList<CertificateCommand> commands)
        {
            foreach (CertificateStoreIdentifier store in new[] { (CertificateStoreIdentifier)ApplicationConfiguration.SecurityConfiguration.TrustedPeerCertificates, TrustedSecondaryPeerCertificates })
            {
                if (store == null || string.IsNullOrEmpty(store.StorePath)) continue;
                commands.Add(new CertificateCommand { CommandAction = CertificateCommandAction.Delete, CertificateRawData = certificate.RawData, StoreId = new CertificateStoreId(store.StoreType, store.StorePath) });
            }
        }

        /// <summary>
        /// Starts the server with the application's configuration.
        /// </summary>
        public void Start(StandardServer server)
        {
            server.Start(ApplicationConfiguration);
            m_server = server;
        }

        public void Stop()
        {
            StandardServer server = m_server;
            m_server = null;
            server?.Stop();
        }
    }
}
