/*
 * Handles TLS server-certificate checks and certificate format conversions for the plugin. The
 * static constructor does three things: it installs GlobalCertificateValidator as the process-wide
 * ServicePointManager callback, registers a catch-all default validator, and limits protocols to
 * TLS 1.0 through 1.2. After that, entries in ValidationCallbacks decide per URL whether a server
 * certificate is accepted. Instance methods move certificates between PEM text, PKCS#12 data and
 * X509Certificate2. They use BouncyCastle for parsing, plus a small DER reader
 * (DecodeRsaPrivateKey with DecodeIntegerSize, AlignBytes and RSAParameterTraits) for PKCS#1 RSA
 * keys. Other methods fetch a server's certificate by making a request, then walk its chain for
 * the issuer or the earliest expiry.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using ICSharpCode.SharpZipLib.Core;
using Org.BouncyCastle.OpenSsl;
using Org.BouncyCastle.Pkcs;

namespace DataHubPlugin
{
    public class CertificateHelper
    {
        // Keep track of the custom certificate validation functions by appname in this object.
        // The key to this concurrent dictionary is the appname that the validation function supports.
        // A regular expression is also maintained to determine the fully qualified URLs that the
        // validation functions should be used for.
        public static ConcurrentDictionary<string, CertificateValidator> ValidationCallbacks;
        /// <summary>
        /// Runs once, on the first use of this type, so certificate checks made before that point
        /// don't pass through ValidationCallbacks.
        /// </summary>
        static CertificateHelper()
        {
            // The dictionary is created before the callback is installed, so the callback never
            // sees it as null.
            ValidationCallbacks = new ConcurrentDictionary<string, CertificateValidator>();
            ServicePointManager.ServerCertificateValidationCallback = GlobalCertificateValidator;
            // Setup default validator
            AddCertificateValidator("validCertificate", ".+", new RemoteCertificateValidationCallback(ValidCertificateValidator));

            // The flags are OR-ed, so any of the three protocol versions may be negotiated.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
        }

        /// <summary>
        /// The url argument is tried both as an exact string and as a case-insensitive regular
        /// expression. Registering an appname that already exists replaces its earlier validator.
        /// </summary>
        public static void AddCertificateValidator(string appname, string url, RemoteCertificateValidationCallback callback)
        {
            ValidationCallbacks[appname] = new CertificateValidator(appname, url, callback);
        }

        /// <summary>
        /// Removing an unknown name does nothing. TryRemove also tolerates the entry vanishing
        /// between the two calls.
        /// </summary>
        public static void RemoveCertificateValidator(string name)
        {
            if (ValidationCallbacks.ContainsKey(name))
            {
                CertificateValidator ignore;
                ValidationCallbacks.TryRemove(name, out ignore);
            }
        }

        /// <summary>
        /// Default rule: accept the certificate only when the platform reported no policy errors at
        /// all.
        /// </summary>
        private static bool ValidCertificateValidator(
            object sender,
            X509Certificate certificate,
            X509Chain chain,
            SslPolicyErrors sslPolicyErrors
        )
        {
            bool result = sslPolicyErrors == SslPolicyErrors.None;
            return result;
        }

        private static bool GlobalCertificateValidator(
            object sender,
            X509Certificate certificate,
            X509Chain chain,
            SslPolicyErrors sslPolicyErrors
        )
        {
            bool result = false;

            // Runs all available validation callbacks until one of them returns true.
            foreach (CertificateValidator validator in ValidationCallbacks.Values)
            {
                // For WebClient senders the address compared is BaseAddress.
                WebClient wc = sender as WebClient;
                if (wc != null)
                {
                    if (((wc.BaseAddress == validator.Url) || Regex.IsMatch(wc.BaseAddress, validator.Url, RegexOptions.IgnoreCase)))
                    {
                        result = validator.Callback(sender, certificate, chain, sslPolicyErrors);
                        if (result)
                        {
                            break;
                        }
                    }
                    continue;
                }

                // For HttpWebRequest senders the address compared is the full absolute URI.
                HttpWebRequest hwr = sender as HttpWebRequest;
                if (hwr != null)
                {
                    if (((hwr.Address.AbsoluteUri == validator.Url) || Regex.IsMatch(hwr.Address.AbsoluteUri, validator.Url, RegexOptions.IgnoreCase)))
                    {
                        result = validator.Callback(sender, certificate, chain, sslPolicyErrors);
                        if (result)
                        {
                            break;
                        }
                    }
                    continue;
                }
                else if (sender is System.Net.Mail.SmtpClient) 
                { 
                    // SMTP connections skip the registered validators and use the no-policy-error
                    // rule directly.
                    return sslPolicyErrors == SslPolicyErrors.None;
                }
                // Any other sender type is rejected by throwing, but only when at least one
                // validator is registered.
                throw new Exception("Unrecognized HTTP client type " + sender.GetType().Name);
            }
            return result;
        }

        /// <summary>
        /// For a single PEM file that holds both the certificate and its key.
        /// </summary>
        public X509Certificate2 LoadFromPemFile(string filename)
        {
            return LoadFromPemFile(filename, filename);
        }
        /// <summary>
        /// Only the first CERTIFICATE block is used, and only a block headed "RSA PRIVATE KEY"
        /// (PKCS#1) is taken as the key. Returns null when either path is null or empty, or when no
        /// certificate block is found. Without a key block, the certificate is returned without a
        /// private key.
        /// </summary>
        public X509Certificate2 LoadFromPemFile(string pemCertificate, string pemKey)
        {
            // https://stackoverflow.com/questions/12808920/how-do-i-create-an-x509certificate2-with-a-private-key-in-net

            X509Certificate2 x509 = null;
            if (!(string.IsNullOrEmpty(pemCertificate) || string.IsNullOrEmpty(pemKey)))
            {
                string pemCert= System.IO.File.ReadAllText(pemCertificate);

                byte[] certBuffer = GetPem("CERTIFICATE", pemCert);
                if (certBuffer != null)
                {
                    // Exportable, so WritePfx can later write the certificate together with its
                    // key.
                    x509 = new X509Certificate2(certBuffer,string.Empty, X509KeyStorageFlags.Exportable);

                    string pemKeyText= System.IO.File.ReadAllText(pemKey);
                    byte[] keyBuffer = GetPem("RSA PRIVATE KEY", pemKeyText);

                    if (keyBuffer != null)
                    {
                        RSACryptoServiceProvider rsa = DecodeRsaPrivateKey(keyBuffer);
                        x509.PrivateKey = rsa;
                    }
                }
            }
                

            return x509;
        }

        /// <summary>
        /// The PFX is written with an empty password. Any failure in export or writing is reported
        /// as false rather than thrown.
        /// </summary>
        public bool WritePfx(X509Certificate2 cert, string filename)
        {
            bool result = true;
            try
            {
                string filenameOnly = filename;

                byte[] output = cert.Export(X509ContentType.Pfx, string.Empty);

                File.WriteAllBytes(filenameOnly, output);
            }
            catch (Exception)
            {
                result = false;
            }
    
            return result;
        }

        /// <summary>
        /// Returns the decoded bytes of the first block of the given type, or null when its header
        /// or footer is absent. For "-----BEGIN CERTIFICATE-----\nMIIB...\n-----END
        /// CERTIFICATE-----", the start moves past the first newline after the header and the end
        /// back to the last newline before the footer. The base64 left between them is "MIIB...".
        /// </summary>
        private byte[] GetPem(string type, string content)
        {
            string header = "-----BEGIN " + type;
            string footer = "-----END " + type;

            int start = content.IndexOf(header);
            int end = content.IndexOf(footer);
            byte[] rc = null;
            if ((start != -1) && (end != -1))
            {
                start = content.IndexOf('\n', start) + 1;
                end = content.LastIndexOf('\n', end);
                string base64 = content.Substring(start, (end - start)).Trim();
                // Convert.FromBase64String ignores the line breaks inside a multi-line body.
                rc = Convert.FromBase64String(base64);
            }
            return rc;
        }	 


        /// <summary>
        /// If the file already contains a PEM marker, its text is returned unchanged and parts is
        /// ignored. Otherwise the file is read as PKCS#12 (a null password becomes empty) and the
        /// chosen parts are written as PEM. Any failure, including a store with no key entry, gives
        /// an empty string.
        /// </summary>
        public string CertToPem(string certFile, string password, CertificateParts parts = CertificateParts.Certificate | CertificateParts.Key)
        {
            string pemCert = "-----BEGIN";
            string text = string.Empty;
            try
            {
                text = File.ReadAllText(certFile, Encoding.ASCII);
                if (!text.Contains(pemCert))
                {
                    Pkcs12StoreBuilder builder = new Pkcs12StoreBuilder();
                    Pkcs12Store store = builder.Build();
                    store.Load(File.OpenRead(certFile), (string.IsNullOrEmpty(password) ? "" : password).ToCharArray());
                    string alias = null;
                    // When several aliases hold keys, the last one enumerated wins.
                    foreach (string tAlias in store.Aliases)
                    {
                        if (store.IsKeyEntry(tAlias))
                        {
                            alias = tAlias;
                        }
                    }

                    if (alias == null)
                    {
                        throw new InvalidDataException("No P12 certificate found in file: " + certFile);
                    }

                    X509CertificateEntry clientCertificate = store.GetCertificate(alias);
                    Org.BouncyCastle.X509.X509Certificate bouncyCert = clientCertificate.Certificate;
                    StringBuilder sb = new StringBuilder();
                    PemWriter pw = new PemWriter(new StringWriter(sb));
                    if (parts.HasFlag(CertificateParts.Certificate))
                    {
                        pw.WriteObject(bouncyCert);
                    }

                    if (parts.HasFlag(CertificateParts.Key))
                    {
                        AsymmetricKeyEntry key = store.GetKey(alias);
                        pw.WriteObject(key.Key);
                    }
                    // Flushes the PemWriter so the StringBuilder holds all written output before
                    // it is read.
                    pw.Writer.Flush();

                    text = sb.ToString();
                }
            }
            catch (Exception)
            {
                text = string.Empty;
            }

            return text;
        }


        /// <summary>
        /// Hands the stored password to PemReader as a character array.
        /// </summary>
        class PasswordStore : IPasswordFinder
        {
            private string Password;

            public PasswordStore(string password)
            {
                Password = password;
            }

            public char[] GetPassword()
            {
                return Password.ToCharArray();
            }
        }

        /// <summary>
        /// Parses every PEM object in the text. It keeps all certificates in order and only the
        /// last private key, whether that key came as a key pair or a bare key. Returns null when
        /// no certificate is found.
        /// </summary>
        public X509Certificate2 PemDataToCertificate(string pemData, string password)
        {
            List<X509CertificateEntry> publicCertificates = new List<X509CertificateEntry>();
            Org.BouncyCastle.Crypto.AsymmetricKeyParameter privateCertificate = null;
            using (var sr = new StringReader(pemData))
            {
                IPasswordFinder passwordFinder = new PasswordStore(password);

                var pemReader = new PemReader(sr, passwordFinder);

                // The loop ends when the reader has no characters left.
                while (sr.Peek() != -1)
                {
                    object pemObject = null;
                    try
                    {
                        pemObject = pemReader.ReadObject();
                    }
                    catch (Org.BouncyCastle.Crypto.InvalidCipherTextException ex)
                    {
                        // A cipher failure is rethrown with a hint about the password. Every other
                        // parse error is swallowed, and the null pemObject then matches none of
                        // the branches below.
                        throw new Org.BouncyCastle.Crypto.InvalidCipherTextException(ex.Message + ": The certificate password is probably incorrect");
                    }
                    catch 
                    {
                    }

                    if (pemObject is Org.BouncyCastle.X509.X509Certificate)
                    {
                        publicCertificates.Add(new X509CertificateEntry((Org.BouncyCastle.X509.X509Certificate)pemObject));
                    }
                    else if (pemObject is Org.BouncyCastle.Crypto.AsymmetricCipherKeyPair)
                    {
                        privateCertificate = ((Org.BouncyCastle.Crypto.AsymmetricCipherKeyPair)pemObject).Private;
                    }
                    else if (pemObject is Org.BouncyCastle.Crypto.AsymmetricKeyParameter)
                    {
                        privateCertificate = (Org.BouncyCastle.Crypto.AsymmetricKeyParameter)pemObject;
                    }
                }
            }


            Pkcs12StoreBuilder builder = new Pkcs12StoreBuilder();
            Pkcs12Store store = builder.Build();

            X509Certificate2 cert = null;
            if (publicCertificates.Count > 0)
            {
                if (privateCertificate != null)
                {
                    // With a key, the key entry carries the whole certificate list as its chain.
                    store.SetKeyEntry("test", new AsymmetricKeyEntry(privateCertificate), publicCertificates.ToArray());
                }
                else
                {
                    // Without a key, only the last certificate read is kept.
                    store.SetCertificateEntry("test", publicCertificates.Last());
                }

                X509CertificateEntry caCert = store.GetCertificate("test");
                if (privateCertificate == null)
                {
                    // Without a key, the DER encoding of the certificate is enough.
                    cert = new X509Certificate2(caCert.Certificate.GetEncoded());
                }
                else
                {
                    // The key comes along only in the store's PFX form.
                    using (MemoryStream pfx = new MemoryStream())
                    {
                        // Saved with an empty password and reloaded as exportable, so the key
                        // stays usable by WritePfx.
                        store.Save(pfx, new char[0], new Org.BouncyCastle.Security.SecureRandom());
                        cert = new X509Certificate2(pfx.ToArray(), string.Empty, X509KeyStorageFlags.Exportable);
                    }
                }
            }

            return cert;
        }

        /// <summary>
        /// Reads a DER-encoded PKCS#1 RSAPrivateKey. The format is a SEQUENCE with a long-form
        /// length, version 0, then eight INTEGERs in this order: modulus, public exponent, private
        /// exponent, prime1, prime2, exponent1, exponent2, coefficient. Returns null on any
        /// unexpected tag or on an exception.
        /// </summary>
        private RSACryptoServiceProvider DecodeRsaPrivateKey(byte[] privateKeyBytes)
        {
            MemoryStream ms = new MemoryStream(privateKeyBytes);
            BinaryReader rd = new BinaryReader(ms);

            try
            {
                byte bt = 0;
                ushort twobytes = 0;
                twobytes = rd.ReadUInt16();
                // Only long-form sequence lengths with one (0x81) or two (0x82) length bytes are
                // accepted. The length value itself is skipped.
                if (twobytes == 0x8130)
                {//data read as little endian order (actual data order for Sequence is 30 81)
                    rd.ReadByte();
                    //advance 1 byte
                }
                else if (twobytes == 0x8230)
                {
                    rd.ReadInt16();
                    //advance 2 bytes
                }
                else
                {
                    return null;
                }

                twobytes = rd.ReadUInt16();
                // The bytes 02 01 read little-endian as 0x0102 mark an INTEGER of length 1. The
                // next byte must be the version value 0.
                if (twobytes != 0x0102)
                {//version number
                    return null;
                }
                bt = rd.ReadByte();
                if (bt != 0x00)
                {
                    return null;
                }

                CspParameters cspParameters = new CspParameters();
                cspParameters.Flags = CspProviderFlags.NoFlags;
                // A fresh random container name per call keeps each imported key in its own CSP
                // container.
                cspParameters.KeyContainerName = Guid.NewGuid().ToString().ToUpperInvariant();
                cspParameters.ProviderType = (Environment.OSVersion.Version.Major > 5
                                              || (Environment.OSVersion.Version.Major == 5 && Environment.OSVersion.Version.Minor >= 1))
                                                 ? 0x18 // PROV_RSA_AES
                                                 : 0x01; // PROV_RSA_FULL

                RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(cspParameters);
                RSAParameters rsap = new RSAParameters();

                rsap.Modulus = rd.ReadBytes(DecodeIntegerSize(rd));
                // The traits are sized from the modulus after leading zeros are stripped. For a
                // 2048-bit key the modulus is 256 bytes, so D is 256, P through InverseQ are 128
                // each, and Exponent is 3.
                RSAParameterTraits traits = new RSAParameterTraits(rsap.Modulus.Length * 8);

                rsap.Modulus = AlignBytes(rsap.Modulus, traits.size_Mod);
                // AlignBytes restores leading zeros that DecodeIntegerSize stripped. A 127-byte
                // prime becomes 128 bytes with one leading zero, matching the lengths in traits.
                rsap.Exponent = AlignBytes(rd.ReadBytes(DecodeIntegerSize(rd)), traits.size_Exp);
                rsap.D = AlignBytes(rd.ReadBytes(DecodeIntegerSize(rd)), traits.size_D);
                rsap.P = AlignBytes(rd.ReadBytes(DecodeIntegerSize(rd)), traits.size_P);
                rsap.Q = AlignBytes(rd.ReadBytes(DecodeIntegerSize(rd)), traits.size_Q);
                rsap.DP = AlignBytes(rd.ReadBytes(DecodeIntegerSize(rd)), traits.size_DP);
                rsap.DQ = AlignBytes(rd.ReadBytes(DecodeIntegerSize(rd)), traits.size_DQ);
                rsap.InverseQ = AlignBytes(rd.ReadBytes(DecodeIntegerSize(rd)), traits.size_InvQ);

                rsa.ImportParameters(rsap);
                return rsa;
            }
            catch (Exception)
            {
                return null;
            }
            finally
            {
                // Closing the reader also closes the MemoryStream beneath it.
                rd.Close();
            }
        }


        /// <summary>
        /// Returns the length of the next INTEGER with its leading zero bytes excluded, leaving the
        /// stream at its first nonzero byte. A tag other than 0x02 returns 0 after consuming one
        /// byte. Example: 02 81 81 00 C3... gives count 129 from the 0x81 length byte. One 0x00 is
        /// skipped, so the result is 128 and the stream is positioned at C3.
        /// </summary>
        public static int DecodeIntegerSize(System.IO.BinaryReader rd)
        {
            int count;

            byte bt = rd.ReadByte();
            if (bt != 0x02)
            {//expect integer
                return 0;
            }
            bt = rd.ReadByte();

            if (bt == 0x81)
            {
                count = rd.ReadByte();
            }
            else if (bt == 0x82)
            {
                byte high = rd.ReadByte();
                byte low = rd.ReadByte();
                // The big-endian length bytes are swapped so BitConverter, on a little-endian
                // machine, yields high*256+low.
                count = BitConverter.ToUInt16(new byte[] { low, high }, 0);
            }
            else
            {
                count = bt;
            }

            while (rd.ReadByte() == 0x00)
            {
                count -= 1;
            }
            // The loop consumed the first nonzero byte, so the stream steps back one to leave it
            // for the caller.
            rd.BaseStream.Seek(-1, System.IO.SeekOrigin.Current);
            return count;
        }

        /// <summary>
        /// Left-pads with zeros to alignSize. For example, {0x03} at size 3 becomes
        /// {0x00,0x00,0x03}. Input that is already at least that long, or an alignSize of -1, is
        /// returned as is and never truncated.
        /// </summary>
        public static byte[] AlignBytes(byte[] inputBytes, int alignSize)
        {
            int inputBytesSize = inputBytes.Length;

            if ((alignSize != -1) && (inputBytesSize < alignSize))
            {
                byte[] buf = new byte[alignSize];
                for (int i = 0; i < inputBytesSize; ++i)
                {
                    buf[i + (alignSize - inputBytesSize)] = inputBytes[i];
                }
                return buf;
            }
            else
            {
                return inputBytes;
            }
        }

        /// <summary>
        /// The first attempt issues a blocking request; only the HttpClient fallback is awaited.
        /// Request errors are ignored, because the goal is the certificate recorded on the service
        /// point during the handshake. Returns null if neither attempt records one.
        /// </summary>
        public async Task<X509Certificate2> GetCertificate(Uri uri)
        {
            X509Certificate2 cert2 = null;
            try
            {
                System.Net.HttpWebRequest req = (System.Net.HttpWebRequest)WebRequest.Create(uri);
                try
                {
                    System.Net.HttpWebResponse response = (System.Net.HttpWebResponse)req.GetResponse();
                    response.Close();
                }
                catch (Exception)
                {
                }
                finally
                {
                    // Read in finally so the certificate is captured even when the response threw.
                    if (req.ServicePoint.Certificate != null)
                    {
                        cert2 = new X509Certificate2(req.ServicePoint.Certificate);
                    }
                }

                if (cert2 == null)
                {
                    using (var client = new HttpClient())
                    {
                        try
                        {
                            using (HttpResponseMessage response = await client.GetAsync(uri))
                            {
                            }
                        }
                        catch
                        {
                        }
                    }
                    // Looked up through ServicePointManager, since HttpClient exposes no service
                    // point of its own.
                    X509Certificate cert = ServicePointManager.FindServicePoint(uri).Certificate;
                    if (cert != null)
                    {
                        cert2 = new X509Certificate2(cert);
                    }
                }

            }
            catch (Exception)
            {
            }
            return cert2;
        }

        /// <summary>
        /// Starts from the leaf's NotAfter and lowers it for any chain element that expires sooner.
        /// For example, a leaf valid for two years under an intermediate valid for one gives the
        /// intermediate's date. The result of Build is not checked, so an untrusted chain is still
        /// scanned.
        /// </summary>
        public DateTime GetEarliestExpirationInChain(X509Certificate2 leafCert)
        {
            X509Chain chain = new X509Chain();
            chain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;   // no revocation checking - just obtain the whole chain
            chain.Build(leafCert);

            DateTime earliest = leafCert.NotAfter;
            foreach (X509ChainElement element in chain.ChainElements)
            {
                if ((element.Certificate != null) && (element.Certificate.NotAfter < earliest))
                {
                    earliest = element.Certificate.NotAfter;
                }
            }

            return earliest;
        }

        /// <summary>
        /// A certificate whose subject equals its issuer is returned as its own issuer. Otherwise
        /// the second element of the built chain is the issuer, or null when the chain contains
        /// only the leaf.
        /// </summary>
        public X509Certificate2 GetIssuer(X509Certificate2 leafCert)
        {
            if (leafCert.Subject == leafCert.Issuer)
            {
                return leafCert; // Root cert
            }

            // Use chaining to find the correct issuer and return it
            X509Chain chain = new X509Chain();
            chain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;   // no revocation checking - just obtain the whole chain
            chain.Build(leafCert);

            X509Certificate2 issuer = null;
            if (chain.ChainElements.Count > 1)
            {
                issuer = chain.ChainElements[1].Certificate;
            }

            chain.Reset();

            return issuer;
        }
    }
    /// <summary>
    /// The byte sizes of the parts of an RSA private key of the given modulus size, as
    /// RSAParameters takes them: the modulus and private exponent fill the key size, the primes
    /// and their exponents and coefficient half of it, the public exponent three bytes.
    /// </summary>
    internal class RSAParameterTraits
    {
        public int size_Mod;
        public int size_Exp;
        public int size_D;
        public int size_P;
        public int size_Q;
        public int size_DP;
        public int size_DQ;
        public int size_InvQ;

        /// <summary>
        /// Example: 1024 bits gives size_Mod and size_D of 128, and 64 for each of P, Q, DP, DQ and
        /// InvQ.
        /// </summary>
        public RSAParameterTraits(int modulusLengthInBits)
        {
            size_Mod = modulusLengthInBits / 8;
            size_Exp = 3;
            size_D = size_Mod;
            size_P = size_Q = size_DP = size_DQ = size_InvQ = size_Mod / 2;
        }
    }
}
