using System;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace Historian.ZENVIVIO
{
    public static class DigitalSignature
    {
        /// <summary>
        /// NoInlining keeps each entry point as its own call, never folded into callers.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string Sign(string thumbprint, string data)
        {
            // The signing certificate is looked up by thumbprint in the personal store of the
            // current user, then of the machine.
            foreach (StoreLocation location in new[] { StoreLocation.CurrentUser, StoreLocation.LocalMachine })
            {
                X509Store store = new X509Store(StoreName.My, location);
                try
                {
                    store.Open(OpenFlags.ReadOnly);
                    X509Certificate2Collection found = store.Certificates.Find(X509FindType.FindByThumbprint, thumbprint, false);
                    if (found.Count > 0)
                        return Sign(found, data);
                }
                finally
                {
                    store.Close();
                }
            }
            throw new CryptographicException("No certificate with thumbprint " + thumbprint + " to sign with");
        }

        /// <summary>
        /// Returns a base64 detached CMS signature over the UTF-8 bytes of data, made with the
        /// first certificate of the collection that holds a private key.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string Sign(X509Certificate2Collection certCollection, string data)
        {
            foreach (X509Certificate2 cert in certCollection)
            {
                if (!cert.HasPrivateKey)
                    continue;
                SignedCms cms = new SignedCms(new ContentInfo(Encoding.UTF8.GetBytes(data)), true);
                cms.ComputeSignature(new CmsSigner(cert));
                return Convert.ToBase64String(cms.Encode());
            }
            throw new CryptographicException("No certificate with a private key to sign with");
        }

        /// <summary>
        /// Throws CryptographicException unless signature is a valid detached signature over data.
        /// With a thumbprint, the signer must be the certificate of that thumbprint; without one,
        /// the signer's certificate chain must be trusted.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void VerifySignature(string data, string signature, string signingCertThumbprint = "")
        {
            if (string.IsNullOrEmpty(signature))
                throw new CryptographicException("The data is not signed");
            SignedCms cms = new SignedCms(new ContentInfo(Encoding.UTF8.GetBytes(data)), true);
            cms.Decode(Convert.FromBase64String(signature));
            bool pinned = !string.IsNullOrEmpty(signingCertThumbprint);
            cms.CheckSignature(pinned);
            if (!pinned)
                return;
            foreach (SignerInfo signer in cms.SignerInfos)
                if (string.Equals(signer.Certificate?.Thumbprint, signingCertThumbprint, StringComparison.OrdinalIgnoreCase))
                    return;
            throw new CryptographicException("The data is not signed by the certificate " + signingCertThumbprint);
        }
    }
}
