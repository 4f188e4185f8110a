using System;
using System.Security.Cryptography;
using System.Text;

namespace RemoteConfig
{
    /// <summary>
    /// Encrypts the passwords that the connection profiles keep in RemoteConfig.xml, for the
    /// current user of this machine (the system's data protection), as Base64 text.
    /// </summary>
    public class SimpleEncryption
    {
        /// <summary>
        /// Null or empty text stays as it is.
        /// </summary>
        public string Encrypt(string plainText)
        {
            if (string.IsNullOrEmpty(plainText))
            {
                return plainText;
            }
            return Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes(plainText), null, DataProtectionScope.CurrentUser));
        }

        /// <summary>
        /// Throws when the text is not one that Encrypt made for this user.
        /// </summary>
        public string Decrypt(string cipherText)
        {
            if (string.IsNullOrEmpty(cipherText))
            {
                return cipherText;
            }
            return Encoding.UTF8.GetString(ProtectedData.Unprotect(Convert.FromBase64String(cipherText), null, DataProtectionScope.CurrentUser));
        }
    }
}
