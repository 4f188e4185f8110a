using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Security;
using System.Security.Cryptography;

namespace RemoteConfig.OpcUa
{
  /// <summary>
  /// Triple DES with the provider defaults, CBC and PKCS7 padding. Key and IV strings are taken as
  /// UTF-16, two bytes per character. The IV therefore needs 4 characters for the 8-byte block, and
  /// the key 8 or 12 characters for 16 or 24 bytes. Other lengths are rejected.
  /// </summary>
  public class TripleDES
  {
    public static string AlgorithmName = "Triple DES";

    public static byte[] EncryptData(string strKey, string strIV, byte[] srcData)
    {
      byte[] encryptedData;

      TripleDESCryptoServiceProvider tdp = new TripleDESCryptoServiceProvider();

      // Generate key/iv (unicode -> 16-bit)
      byte[] key = Encoding.Unicode.GetBytes(strKey);
      byte[] iv = Encoding.Unicode.GetBytes(strIV);

      // Encrypt the data into the MemoryStream
      using (MemoryStream mStream = new MemoryStream())
      {
        using (CryptoStream encStream = new CryptoStream(mStream,
                        tdp.CreateEncryptor(key, iv),
                        CryptoStreamMode.Write))
        {
          // Write the srcData (in 'bytes') to 'encStream' (and so
          // MemoryStream because 'encStream' is just a 'wrapper' of
          // 'mStream')
          encStream.Write(srcData, 0, srcData.Length);
          encStream.Close();  // Need to close/release CryptoStream object!
          // Closing writes the final padded block, and ToArray still works on the closed
          // MemoryStream. Output is the input rounded up to the next multiple of 8, so 5 bytes
          // give 8 and 8 bytes give 16.
          encryptedData = mStream.ToArray();
        }
      }

      return encryptedData;
    }

    public static byte[] DecryptData(string strKey, string strIV, byte[] srcData)
    {
      byte[] decryptedData;

      TripleDESCryptoServiceProvider tdp = new TripleDESCryptoServiceProvider();

      // Generate key/iv (unicode -> 16-bit)
      byte[] key = Encoding.Unicode.GetBytes(strKey);
      byte[] iv = Encoding.Unicode.GetBytes(strIV);

      // Decrypt the data into the MemoryStream
      using (MemoryStream mStream = new MemoryStream())
      {
        using (CryptoStream encStream = new CryptoStream(mStream,
                        tdp.CreateDecryptor(key, iv),
                        CryptoStreamMode.Write))
        {
          // Write the srcData (in 'bytes') to 'encStream' (and so
          // MemoryStream because 'encStream' is just a 'wrapper' of
          // 'mStream')
          encStream.Write(srcData, 0, srcData.Length);
          encStream.Close();  // Need to close/release CryptoStream object!
          // With a wrong key or IV, the padding check usually fails on Close with a
          // CryptographicException.
          decryptedData = mStream.ToArray();
        }
      }

      return decryptedData;
    }


    /// <summary>
    /// The text is UTF-8 encoded before encryption, and the result is returned as hex, two
    /// characters per byte.
    /// </summary>
    public static string EncryptDataToHexString(string strKey, string strIV, string srcData)
    {
      Encoding encoding = Encoding.UTF8;
      byte[] srcBytes = encoding.GetBytes(srcData);
      byte[] encryptedBytesToCopy = EncryptData(strKey, strIV, srcBytes);
      return ToHexString(encryptedBytesToCopy);
    }

    public static string DecryptDataFromHexString(string strKey, string strIV, string srcData)
    {
        Encoding encoding = Encoding.UTF8;
        byte[] srcBytes = FromHexString(srcData);
        byte[] text = DecryptData(strKey, strIV, srcBytes);
        return encoding.GetString(text);
    }

    static public string ToHexString(byte[] bytes)
    {
      StringBuilder hexBuilder = new StringBuilder(bytes.Length * 2);

      foreach (byte curByte in bytes)
      {
        // Convert.ToString adds no leading zero, so 10 would become "a". The pad makes it "0a" and
        // keeps every byte two characters wide.
        if (curByte < 16)
          hexBuilder.Append('0');
        hexBuilder.Append(Convert.ToString(curByte, 16));
      }

      return hexBuilder.ToString();
    }

    /// <summary>
    /// Reads pairs of hex digits. An odd trailing character is ignored, and a non-hex pair throws
    /// FormatException.
    /// </summary>
    static public byte[] FromHexString(string str)
    {
      int byteLength = (str.Length / 2);
      byte[] bytes = new byte[byteLength];

      for (int strPos = 0, arrayPos = 0; arrayPos < byteLength; arrayPos++, strPos += 2)
      {
        bytes[arrayPos] = Convert.ToByte(str.Substring(strPos, 2), 16);
      }
      return bytes;
    }
  }
}
