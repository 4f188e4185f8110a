using System;
using System.IO;

namespace RemoteConfig.Extras
{
    /// <summary>
    /// The ASN.1 reading that Crypto.DecodeRsaPrivateKey does on a PKCS#1 RSA private key.
    /// </summary>
    public static class Helpers
    {
        /// <summary>
        /// Reads the header of an ASN.1 INTEGER (tag 0x02, then a short or long length) and returns
        /// the size of its value, leaving the reader at the value (past a leading zero byte).
        /// </summary>
        public static int DecodeIntegerSize(BinaryReader reader)
        {
            if (reader.ReadByte() != 0x02)
            {
                throw new InvalidDataException("ASN.1 INTEGER expected");
            }
            int count = reader.ReadByte();
            if (count == 0x81)
            {
                count = reader.ReadByte();
            }
            else if (count == 0x82)
            {
                int high = reader.ReadByte();
                int low = reader.ReadByte();
                count = (high << 8) | low;
            }
            while (count > 1 && reader.PeekChar() == 0x00)
            {
                reader.ReadByte();
                count--;
            }
            return count;
        }

        /// <summary>
        /// The value as exactly size bytes (big-endian): zeros added in front, or leading zeros
        /// dropped. A size of 0 or less keeps the value as it is.
        /// </summary>
        public static byte[] AlignBytes(byte[] value, int size)
        {
            if (size <= 0 || value.Length == size)
            {
                return value;
            }
            var result = new byte[size];
            if (value.Length < size)
            {
                Buffer.BlockCopy(value, 0, result, size - value.Length, value.Length);
            }
            else
            {
                Buffer.BlockCopy(value, value.Length - size, result, 0, size);
            }
            return result;
        }
    }

    /// <summary>
    /// The byte sizes of the parts of an RSA private key with a modulus of the given bits, as
    /// RSAParameters wants them: D as long as the modulus, the primes and their exponents and
    /// coefficient half as long; the public exponent as it is encoded.
    /// </summary>
    public class RSAParameterTraits
    {
        public readonly int size_Mod;
        public readonly int size_Exp;
        public readonly int size_D;
        public readonly int size_P;
        public readonly int size_Q;
        public readonly int size_DP;
        public readonly int size_DQ;
        public readonly int size_InvQ;

        public RSAParameterTraits(int modulusLengthInBits)
        {
            size_Mod = modulusLengthInBits / 8;
            size_Exp = -1;
            size_D = size_Mod;
            size_P = size_Q = size_DP = size_DQ = size_InvQ = size_Mod / 2;
        }
    }
}
