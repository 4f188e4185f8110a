using System.Security.Cryptography;

namespace Valrotia.DataHubWebView
{
    /// <summary>
    /// The RSA key of one side of the key exchange: the hub's public key read from XML, or the
    /// client's own key pair. Encryption uses OAEP padding, as the hub's side of the handshake does.
    /// </summary>
    public class RSACrypto
    {
        readonly RSACryptoServiceProvider m_Rsa;

        public RSACrypto() : this(new RSACryptoServiceProvider())
        {
        }

        RSACrypto(RSACryptoServiceProvider rsa)
        {
            m_Rsa = rsa;
        }

        /// <summary>
        /// A new key pair (2048 bits, enough to carry an AES 256-bit key).
        /// </summary>
        public static RSACrypto CreateNewInstance()
        {
            return new RSACrypto(new RSACryptoServiceProvider(2048));
        }

        public void FromXmlString(string xml)
        {
            m_Rsa.FromXmlString(xml);
        }

        public string ToXmlString(bool includePrivateParameters)
        {
            return m_Rsa.ToXmlString(includePrivateParameters);
        }

        public byte[] Encrypt(byte[] data)
        {
            return m_Rsa.Encrypt(data, true);
        }

        public byte[] Decrypt(byte[] data)
        {
            return m_Rsa.Decrypt(data, true);
        }
    }
}
