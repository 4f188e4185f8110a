using System;
using System.Text;
using System.Security.Cryptography;
using System.Text.RegularExpressions;

namespace Valrotia.DataHub.Security
{
    public static partial class EncryptionHelper
    {
        public static bool IsValidMD5(string hash)
        {
            // Exactly 32 hex digits of either case. A null hash makes Regex.IsMatch throw
            // ArgumentNullException.
            return Regex.IsMatch(hash, @"^[0-9a-fA-F]{32}$");
        }

        public static string EnsureStringIsMD5(string value)
        {
            // Validate whether provided value is already in MD5 format.
            if (IsValidMD5(value))
            {
                // Any 32-hex-digit input is returned unchanged, whether or not it came from
                // hashing.
                return value;
            }

            // It's not a valid MD5 value, so encrypt it and provide MD5 value.
            byte[] data = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(value));
            StringBuilder builder = new StringBuilder();

            for (int i = 0; i < data.Length; i++)
            {
                // Two lowercase hex digits per byte, so the 16-byte digest becomes 32 characters
                // and the check below holds.
                builder.Append(data[i].ToString("x2"));
            }

            if (IsValidMD5(builder.ToString()))
            {
                return builder.ToString();
            }

            throw new Exception("Unable to confirm string is a valid hash. Hash failure.");
        }
    }
}
