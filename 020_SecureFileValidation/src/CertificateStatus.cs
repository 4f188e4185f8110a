/*
 * Pairs a signing certificate with whether a chain could be built for it when the object was made.
 * The result is computed once and never rechecked, and DllFile shares one instance among files
 * signed by the same certificate.
 */
using SecureFileValidation;
using System;
using System.Security.Cryptography.X509Certificates;

namespace SecureFileValidation
{
  public class CertificateStatus
  {
    public X509Certificate2 Certificate { get; private set; }
    public bool IsCertificateValid { get; private set; }

    public CertificateStatus(X509Certificate2 certificate)
    {
      Certificate = certificate;

      // Revocation is not checked, so validity depends on building a chain to a trusted root at
      // the current local time.
      var chain = new X509Chain();
      chain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
      chain.ChainPolicy.RevocationFlag = X509RevocationFlag.ExcludeRoot;
      chain.ChainPolicy.VerificationTime = DateTime.Now;
      chain.ChainPolicy.UrlRetrievalTimeout = new TimeSpan(0, 0, 0);

      IsCertificateValid = chain.Build(certificate);
    }

    public override string ToString()
    {
      return String.Format("{0}: {1} [Thumbprint:{2} | {3}]", GetType().Name,
        Certificate?.GetNameInfo(X509NameType.SimpleName, false),
        Certificate?.Thumbprint,
        IsCertificateValid ? "Valid" : "Invalid");
    }

  }
}
