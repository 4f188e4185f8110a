using System;
using System.Net.Security;

namespace DataHubPlugin
{
    /// <summary>
    /// One named server-certificate check of CertificateHelper, for the URLs its pattern matches.
    /// </summary>
    public class CertificateValidator
    {
        public string Name { get; private set; }

        /// <summary>
        /// The URL itself or a regular expression matched against it, ignoring case.
        /// </summary>
        public string Url { get; private set; }

        public RemoteCertificateValidationCallback Callback { get; private set; }

        public CertificateValidator(string name, string url, RemoteCertificateValidationCallback callback)
        {
            Name = name;
            Url = url;
            Callback = callback;
        }
    }

    /// <summary>
    /// Adds a certificate check for a URL for as long as it lives; disposing removes it.
    /// </summary>
    public class CertificateValidationOverride : IDisposable
    {
        private readonly string name;

        public CertificateValidationOverride(string name, string url, RemoteCertificateValidationCallback callback)
        {
            this.name = name;
            CertificateHelper.AddCertificateValidator(name, url, callback);
        }

        public void Dispose()
        {
            CertificateHelper.RemoveCertificateValidator(name);
        }
    }

    /// <summary>
    /// The parts of a certificate file that CertToPem is asked for.
    /// </summary>
    [Flags]
    public enum CertificateParts
    {
        Certificate = 0x1,
        Key = 0x2,
        CertificateAndKey = Certificate | Key,
        PublicAndPrivateKey = CertificateAndKey,
        AllKeyParts = CertificateAndKey
    }
}
