/*
 * Turns an ASN.1-encoded RSA private key byte array into an RSACryptoServiceProvider, or returns
 * null when the bytes don't match the expected layout or can't be imported. A BinaryReader reads
 * the bytes strictly forward, first through the header checks and then through the eight key
 * integers, each sized by Helpers.DecodeIntegerSize and passed through Helpers.AlignBytes.
 */
using System;
using System.IO;
using System.Security.Cryptography;

namespace RemoteConfig.Extras
{
    public class Crypto
    {
        public static RSACryptoServiceProvider DecodeRsaPrivateKey(byte[] privateKeyBytes)
        {
            // ---------  Set up stream to decode the asn.1 encoded RSA private key  ------
            BinaryReader binr = new BinaryReader(new MemoryStream(privateKeyBytes));

            try
            {
                ushort twobytes = binr.ReadUInt16();
                // The header value decides how many length bytes to skip, and any other header
                // returns null.
                switch (twobytes)
                {
                case 0x8130:
                    binr.ReadByte();    //advance 1 byte
                    break;

                case 0x8230:
                    binr.ReadInt16();    //advance 2 bytes
                    break;

                default:
                    return null;
                }

                // A fixed prefix and then a zero byte must follow, or the method returns null
                // before any key container is created.
                twobytes = binr.ReadUInt16();
                if (twobytes != 0x0102)
                {
                    return null;
                }

                var bt = binr.ReadByte();
                if (bt != 0x00)
                {
                    return null;
                }


                //------  all private key components are Integer sequences ----
                var sPrm = new CspParameters();
                sPrm.Flags = CspProviderFlags.NoFlags;
                // A new GUID gives each call its own key container name.
                sPrm.KeyContainerName = Guid.NewGuid().ToString().ToUpperInvariant();
                // Windows version 5.1 or later selects provider type 24, and anything older
                // selects type 1.
                sPrm.ProviderType = ((Environment.OSVersion.Version.Major > 5) || ((Environment.OSVersion.Version.Major == 5) && (Environment.OSVersion.Version.Minor >= 1))) ? 24 : 1;
                var RSA = new RSACryptoServiceProvider(sPrm);
                // ------- start defining key parameters ---------
                RSAParameters RSAparams;
                RSAparams = new RSAParameters();
                RSAparams.Modulus = binr.ReadBytes(Helpers.DecodeIntegerSize(binr));
                // The traits depend on the modulus bit length, so the modulus must be read first;
                // for example, a 256-byte modulus gives 2048 bits.
                RSAParameterTraits traits = new RSAParameterTraits(RSAparams.Modulus.Length * 8);

                RSAparams.Modulus = Helpers.AlignBytes(RSAparams.Modulus, traits.size_Mod);

                // The remaining integers must be read in exactly this order because the reader
                // only moves forward.
                RSAparams.Exponent = Helpers.AlignBytes(binr.ReadBytes(Helpers.DecodeIntegerSize(binr)), traits.size_Exp);
                RSAparams.D = Helpers.AlignBytes(binr.ReadBytes(Helpers.DecodeIntegerSize(binr)), traits.size_D);
                RSAparams.P = Helpers.AlignBytes(binr.ReadBytes(Helpers.DecodeIntegerSize(binr)), traits.size_P);
                RSAparams.Q = Helpers.AlignBytes(binr.ReadBytes(Helpers.DecodeIntegerSize(binr)), traits.size_Q);
                RSAparams.DP = Helpers.AlignBytes(binr.ReadBytes(Helpers.DecodeIntegerSize(binr)), traits.size_DP);
                RSAparams.DQ = Helpers.AlignBytes(binr.ReadBytes(Helpers.DecodeIntegerSize(binr)), traits.size_DQ);
                RSAparams.InverseQ = Helpers.AlignBytes(binr.ReadBytes(Helpers.DecodeIntegerSize(binr)), traits.size_InvQ);

                RSA.ImportParameters(RSAparams);
                return RSA;
            }
            catch (Exception)
            {
                // A truncated array makes the reader throw, and that case, like a failed import,
                // ends here as null.
                return null;
            }
            finally { binr.Close(); }
        }
    }
}
