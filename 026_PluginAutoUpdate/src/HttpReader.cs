using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using DataHubPlugin;
using System.Net.Security;
using System.Web;

namespace Plugin_AutoUpdate
{
    public class HttpReader
    {
        public string BaseUrl { get; private set; }

        public HttpReader(string baseUrl)
        {
            BaseUrl = baseUrl;
        }

        public byte[] ReadHttpDocument(RSA rsa, string url, Dictionary<string, string> queryArgs = null)
        {
            url = BaseUrl + url;
            SymmetricAlgorithm symmetricKey;

            // encrypt a message to get an encryption key.
            var enckey = Convert.ToBase64String(Encrypt(rsa, new byte[] { 0x0A }, out symmetricKey));

            var client = new WebClient();
            client.Headers.Add("X-Encryption-Key", enckey);

            string body;

            // handle query arguments
            if (queryArgs != null)
            {
                foreach (var arg in queryArgs)
                {
                    client.QueryString.Add(arg.Key, HttpUtility.UrlEncode(arg.Value));
                }
            }

            // The override lasts only for this download; certificates are accepted only when there
            // are no policy errors.
            using (var disposable = new CertificateValidationOverride(String.Format("AutoUpdate-{0}", Guid.NewGuid()), url, (sender, certificate, chain, errors) => errors == SslPolicyErrors.None))
            {
                body = client.DownloadString(url);

            }
            byte[] service_response = null;

            if (!string.IsNullOrEmpty(body))
            {
                var cipherText = Convert.FromBase64String(body);

                try
                {
                    // If decryption throws, the raw base64-decoded bytes are returned instead, as
                    // for unencrypted documents.
                    service_response = symmetricKey.CreateDecryptor().TransformFinalBlock(cipherText, 0, cipherText.Length);
                }
                catch
                {
                    // ignore this one. Some documents are encrypted and others are not.

                    try
                    {
                        // it isn't encrypted (probably latest.xml)
                        service_response = cipherText;
                    }
                    catch
                    {
                        // not a valid body
                        service_response = null;
                    }
                }
            }
          
            return service_response;
        }

        public byte[] ReadHttpDocument(string url, Dictionary<string, string> queryArgs = null)
        {
            url = BaseUrl + url;
            var client = new WebClient();
            string body;

            // handle query arguments
            if (queryArgs != null)
            {
                foreach (var arg in queryArgs)
                {
                    client.QueryString.Add(arg.Key, HttpUtility.UrlEncode(arg.Value));
                }
            }

            using (var disposable = new CertificateValidationOverride(String.Format("AutoUpdate-{0}", Guid.NewGuid()), url, (sender, certificate, chain, errors) => errors == SslPolicyErrors.None))
            {
                body = client.DownloadString(url);

            }
            byte[] service_response = null;

            if (!string.IsNullOrEmpty(body))
            {
                // The body is returned as UTF-8 bytes without base64 decoding, unlike the
                // encrypted overload.
                var buff = System.Text.Encoding.UTF8.GetBytes(body);

                service_response = buff;
            }

            return service_response;
        }

        public byte[] ReadUpdaterDocument(RSA rsa, string uid, string filename)
        {
            var fullUrl = String.Format("/file?id={0}&file={1}", Uri.EscapeDataString(uid), Uri.EscapeDataString(filename));
            return ReadHttpDocument(rsa, fullUrl);
        }


        // Encrypt(...) & Decrypt(...) functions used straight from .Net documentation:
        // http://msdn.microsoft.com/en-gb/library/system.security.cryptography.rsa.aspx

        /* Inputs: The rsa key we use to encrypt with.
            * Outputs: 
            *         symmetricKey - The session key we used to encrypt with.
            *         All other args - The data returned from encrypting with the rsa Key.
            * Returns - A single byte array encoding the session key, IV, and encryptedData
            */
        byte[] Encrypt(RSA rsa, byte[] input, out SymmetricAlgorithm symmetricKey)
        {
            // Use a symmetric key to encrypt the actual message
            SymmetricAlgorithm symAlgorithm = SymmetricAlgorithm.Create();
            // SymmetricAlgorithm.Create() uses the platform default algorithm with a fresh random
            // key and IV; Decrypt must use the same default.
            byte[] encryptedData = symAlgorithm.CreateEncryptor().TransformFinalBlock(input, 0, input.Length);

            // Encrypt the symmetric key using the RSA key
            RSAPKCS1KeyExchangeFormatter keyFormatter = new RSAPKCS1KeyExchangeFormatter(rsa);
            byte[] encryptedKey = keyFormatter.CreateKeyExchange(symAlgorithm.Key);

            // Need to return encrypted key, encrypted data, and iv. Combine into one byte array.
            // Since we already know lengths of EncKey and IV, no need to record them explicitly.
            byte[] combine = new byte[encryptedKey.Length + symAlgorithm.IV.Length + encryptedData.Length];

            System.Buffer.BlockCopy(encryptedKey, 0, combine, 0, encryptedKey.Length);
            System.Buffer.BlockCopy(symAlgorithm.IV, 0, combine, encryptedKey.Length, symAlgorithm.IV.Length);
            System.Buffer.BlockCopy(encryptedData, 0, combine, encryptedKey.Length + symAlgorithm.IV.Length, encryptedData.Length);

            symmetricKey = symAlgorithm;
            return combine;
        }

        /* Inputs: The rsa key we encrypt with.
         * encryptedKey - the encrypted session key we recovered from the encrypted message. (first rsa.KeySize bits).
         * encryptedData - the second part of the encrypted message.
         * Outputs: output - the decrypted message.
         */
        byte[] Decrypt(RSA rsa, byte[] input)
        {

            // Use a symmetric key to decrypt the actual message
            SymmetricAlgorithm symAlgorithm = SymmetricAlgorithm.Create();

            // WE know the encryptedKeyLen because it should be same for all renders. RSA Encryption works off key size.
            // Read off encryptedKey and IV from combine.
            byte[] encryptedKey = new byte[rsa.KeySize >> 3];     
            System.Buffer.BlockCopy(input, 0, encryptedKey, 0, encryptedKey.Length);

            RSAPKCS1KeyExchangeDeformatter deformatter = new RSAPKCS1KeyExchangeDeformatter(rsa);
            byte[] key = deformatter.DecryptKeyExchange(encryptedKey);

            byte[] IV = new byte[symAlgorithm.IV.Length];
            Buffer.BlockCopy(input, encryptedKey.Length, IV, 0, IV.Length);

            byte[] output = symAlgorithm.CreateDecryptor(key, IV).TransformFinalBlock(input, encryptedKey.Length + IV.Length, input.Length- (encryptedKey.Length + IV.Length));

            return output;
        }


    }
}
