/*
 * Encrypts and decrypts strings, or objects serialized to text, with one shared Rijndael instance
 * set to a 256-bit key size, created by the static constructor. SymmetricTransform turns text into
 * bytes with CharacterEncoding, runs them through an encryptor or decryptor built from the
 * caller's key and IV, and carries the ciphertext as an uppercase hex string or as URL-encoded
 * bytes. Both sides must use the same key, IV, character encoding and hex or URL choice, since
 * Decrypt reverses exactly those steps.
 */
using System;

namespace Valrotia.DataHub.Security
{
    public static partial class EncryptionHelper
    {
        public class SymmetricTransform
        {
            public System.Text.Encoding CharacterEncoding { get; set; }
            
            public bool UseHexStringEncoding { get; private set; }

            public SymmetricTransform(bool useHexStringEncodingInsteadOfUrlEncoding = true)
                : this(System.Text.Encoding.UTF8, useHexStringEncodingInsteadOfUrlEncoding)
            {

            }
            public SymmetricTransform(System.Text.Encoding characterEncoding, bool useHexStringEncodingInsteadOfUrlEncoding = true)
            {
                CharacterEncoding = characterEncoding;
                UseHexStringEncoding = useHexStringEncodingInsteadOfUrlEncoding;
            }

            /// <summary>
            /// String key and iv are Base64 text, decoded to raw bytes before use.
            /// </summary>
            public string Encrypt(object o, string key, string iv)
            {
                return Encrypt(o, Convert.FromBase64String(key), Convert.FromBase64String(iv));
            }
            /// <summary>
            /// The object is serialized to text first, so Decrypt&lt;T&gt; with the same key, IV
            /// and encoding rebuilds it.
            /// </summary>
            public string Encrypt(object o, byte[] key, byte[] iv)
            {
                string text = Valrotia.DataHub.Serialization.SerializationHelper.SerializeObject(o);

                return Encrypt(text, key, iv);
            }
            public string Encrypt(string text, string key, string iv)
            {
                return Encrypt(text, Convert.FromBase64String(key), Convert.FromBase64String(iv));
            }
            public string Encrypt(string text, byte[] key, byte[] iv)
            {
                byte[] input = CharacterEncoding.GetBytes(text);
                // CreateEncryptor uses the given key and IV rather than the shared instance's own,
                // so each call may use a different pair; their lengths must suit the algorithm or
                // the call throws.
                byte[] outputBytes = Transform(input, _cryptoService.CreateEncryptor(key, iv));

                if (UseHexStringEncoding)
                {
                    // Each byte becomes two uppercase hex digits, so the output is twice the
                    // ciphertext length, e.g. 16 bytes give 32 characters.
                    return GetHexStringFromBytes(outputBytes);
                }
                else
                {
                    return System.Web.HttpUtility.UrlEncode(outputBytes);
                }
            }
            
            public T Decrypt<T>(string text, string key, string iv)
            {
                return Decrypt<T>(text, Convert.FromBase64String(key), Convert.FromBase64String(iv));
            }
            public T Decrypt<T>(string text, byte[] key, byte[] iv)
            {
                string decryptedText = Decrypt(text, key, iv);

                return Valrotia.DataHub.Serialization.SerializationHelper.DeserializeObject<T>(decryptedText, false);
            }
            public string Decrypt(string text, string key, string iv)
            {
                return Decrypt(text, Convert.FromBase64String(key), Convert.FromBase64String(iv));
            }
            public string Decrypt(string text, byte[] key, byte[] iv)
            {
                // Must mirror the encoding Encrypt used; hex text is read back through
                // GetBytesFromHexString.
                byte[] input = UseHexStringEncoding ? GetBytesFromHexString(text) : System.Web.HttpUtility.UrlDecodeToBytes(text);
                byte[] outputBytes = Transform(input, _cryptoService.CreateDecryptor(key, iv));

                return CharacterEncoding.GetString(outputBytes);
            }

            private byte[] Transform(byte[] input, System.Security.Cryptography.ICryptoTransform cryptoTransform)
            {
                using (var memoryStream = new System.IO.MemoryStream())
                using (var cryptoStream = new System.Security.Cryptography.CryptoStream(memoryStream, cryptoTransform, System.Security.Cryptography.CryptoStreamMode.Write))
                {
                    cryptoStream.Write(input, 0, input.Length);
                    // FlushFinalBlock writes the padded last block; reading the MemoryStream
                    // before it would leave that block out.
                    cryptoStream.FlushFinalBlock();
                    return memoryStream.ToArray();
                }
            }
        }

        private static System.Security.Cryptography.SymmetricAlgorithm _cryptoService;

        static EncryptionHelper()
        {
            _cryptoService = CreateSymmetricAlgorithm();
        }

        public static System.Security.Cryptography.SymmetricAlgorithm CreateSymmetricAlgorithm()
        {
            // Only KeySize is set, so the algorithm's default CBC mode and PKCS7 padding apply.
            return new System.Security.Cryptography.RijndaelManaged()
            {
                KeySize = 256
            };
        }

        public static byte[] GetBytesFromHexString(string text)
        {
            // Null, empty or whitespace text gives an empty array.
            if (string.IsNullOrWhiteSpace(text))
            {
                return new byte[] { };
            }

            // Length is halved with integer division; an odd length makes the final Substring
            // throw, which is caught, so "0A1" yields one byte, 0x0A.
            byte[] der = new byte[text.Length / 2];
            
            try
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                for (int i = 0; i < text.Length; i += 2)
                {
                    string hexValue = text.Substring(i, 2);
                    // Any parse error is swallowed, leaving the bytes read so far and zeros after
                    // them.
                    der[i / 2] = Convert.ToByte(Convert.ToUInt32(hexValue, 16));
                }
            }
            catch (Exception)
            {
            }

            return der;
        }

        public static string GetHexStringFromBytes(byte[] data)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            try
            {
                // A null array throws here and the catch returns an empty string.
                for (int i = 0; i < data.Length; i++)
                {
                    sb.Append(Convert.ToInt32(data[i]).ToString("X2"));
                }
            }
            catch (Exception)
            {
            }

            return sb.ToString();
        }
    }
}
