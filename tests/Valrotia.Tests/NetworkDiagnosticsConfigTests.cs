using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using aahNetworkDiagnostics.Config;
using Historian.ZENVIVIO;
using Xunit;

namespace Valrotia.Tests
{
    /// <summary>
    /// 063's URL list signed with 043's detached signatures by a self-signed certificate the test
    /// makes and puts in the user's certificate store.
    /// </summary>
    public class NetworkDiagnosticsConfigTests : IDisposable
    {
        readonly string folder = Path.Combine(Path.GetTempPath(), "signing-" + Guid.NewGuid().ToString("N"));
        readonly string keypairs = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), ".mono", "keypairs");
        readonly string[] keypairsBefore;
        readonly X509Certificate2 certificate;

        public NetworkDiagnosticsConfigTests()
        {
            Directory.CreateDirectory(folder);
            keypairsBefore = Directory.Exists(keypairs) ? Directory.GetFiles(keypairs) : new string[0];
            string key = Path.Combine(folder, "key.pem"), cert = Path.Combine(folder, "cert.pem"), pfx = Path.Combine(folder, "cert.pfx");
            // Mono's store gives back no private key for some stored keys (about one in ten); such a
            // certificate is taken out again and another one made.
            for (int attempt = 0; ; attempt++)
            {
                Command.Run("openssl", "req -x509 -newkey rsa:2048 -nodes -days 2 -subj /CN=Valrotia.Tests -keyout " + key + " -out " + cert);
                // Mono reads only the older PKCS#12 ciphers.
                Command.Run("openssl", "pkcs12 -export -certpbe PBE-SHA1-3DES -keypbe PBE-SHA1-3DES -macalg sha1 -passout pass:test -inkey " + key + " -in " + cert + " -out " + pfx);
                certificate = new X509Certificate2(pfx, "test");
                // Mono's X509Store.Add keeps no private key; its certmgr stores the key with the certificate.
                Command.Run("certmgr", "-add -c -p test My " + pfx);
                using (var store = new X509Store(StoreName.My, StoreLocation.CurrentUser))
                {
                    store.Open(OpenFlags.ReadWrite);
                    if (attempt == 9 || store.Certificates.Find(X509FindType.FindByThumbprint, certificate.Thumbprint, false).Cast<X509Certificate2>().Any(c => c.HasPrivateKey))
                        break;
                    store.Remove(certificate);
                }
            }
        }

        [Fact]
        public void SignedListRoundTripsAndTamperedCopyIsRefused()
        {
            var urls = new AccessibleURLs();
            urls.AddURLs(InternalItems.AllowedURLs.ToArray());

            string signed = FuncConfig.Serialize(urls, certificate.Thumbprint);

            FuncConfig config = FuncConfig.DeSerialize(signed, false);
            DigitalSignature.VerifySignature(config.Data, config.DetachedSignature, certificate.Thumbprint);
            Assert.Equal(InternalItems.AllowedURLs, FuncConfig.DeserializeAllowedHosts(config).URLs);

            // Reading with verification wants the product's own signing certificate.
            Assert.ThrowsAny<CryptographicException>(() => FuncConfig.DeSerialize(signed, true));

            FuncConfig tampered = FuncConfig.DeSerialize(signed.Replace("https://www.google.com", "https://www.example.com"), false);
            Assert.ThrowsAny<CryptographicException>(() => DigitalSignature.VerifySignature(tampered.Data, tampered.DetachedSignature, certificate.Thumbprint));
            Assert.ThrowsAny<CryptographicException>(() => DigitalSignature.VerifySignature(config.Data, null, certificate.Thumbprint));
        }

        public void Dispose()
        {
            var store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadWrite);
            store.Remove(certificate);
            store.Close();
            if (Directory.Exists(keypairs))
                foreach (string file in Directory.GetFiles(keypairs).Except(keypairsBefore))
                    File.Delete(file);
            Directory.Delete(folder, true);
        }
    }
}
