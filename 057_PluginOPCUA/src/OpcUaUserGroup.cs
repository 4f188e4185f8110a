using System;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;
using System.Xml.Serialization;
using Opc.Ua;

namespace Plugin_OPCUA
{
    /// <summary>
    /// A helper class to store user group information
    /// </summary>
    [DebuggerDisplay("GroupName = {GroupName}, AccessLevels = {AccessLevels}")]
    [Serializable]
    public class OpcUaUserGroup : IComparable<OpcUaUserGroup>, IEquatable<OpcUaUserGroup>
    {
        /// <summary>
        /// Initialize a new instance of OpcUaUserGroup
        /// </summary>
        public OpcUaUserGroup()
        {
            this.GroupName = string.Empty;
            this.AccessLevels = 0;
            // Starts with an empty list so Equals and Clone can read Count without a null check.
            this.CustomBrowseNodes = new List<OpcUaServerBrowseNode>();
        }

        /// <summary>
        /// Gets or sets Id
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Gets or sets group name
        /// </summary>
        public string GroupName { get; set; }

        /// <summary>
        /// Gets or sets group's access level
        /// </summary>
        public byte AccessLevels { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to have the permissions to browse all nodes
        /// </summary>
        public bool AllBrowse { get; set; }

        /// <summary>
        /// Gets or sets custom browse nodes
        /// </summary>
        [XmlArrayItem("browsenode", typeof(OpcUaServerBrowseNode))]
        public List<OpcUaServerBrowseNode> CustomBrowseNodes { get; set; }

        /// <summary>
        /// Clone this instance to new instance
        /// </summary>
        /// <returns></returns>
        public OpcUaUserGroup Clone()
        {
            // The list is new, but the browse node objects in it are shared with the source group.
            return new OpcUaUserGroup()
            {
                GroupName = this.GroupName,
                AccessLevels = this.AccessLevels,
                AllBrowse = this.AllBrowse,
                CustomBrowseNodes = new List<OpcUaServerBrowseNode>(this.CustomBrowseNodes),
                Id = this.Id
            };
        }

        /// <summary>
        /// Comparison of two objects
        /// </summary>
        /// <param name="other"></param>
        /// <returns>0 when the group names are equal, otherwise the ordinal order of the group names</returns>
        public int CompareTo(OpcUaUserGroup other)
        {
            if (this.GroupName == other.GroupName)
                return 0;
            return string.Compare(this.GroupName, other.GroupName, StringComparison.Ordinal);
        }

        /// <summary>
        /// Validate the equality of two OpcUaUserGroup objects
        /// </summary>
        /// <param name="other">another OpcUaUserGroup object</param>
        /// <returns>true when two OpcUaUserGroup objects are equal</returns>
        public bool Equals(OpcUaUserGroup other)
        {
            bool isTheSame = true;
            // The counts are compared before the loop so the loop can index
            // other.CustomBrowseNodes without going out of range.
            if (other.GroupName != this.GroupName ||
                other.Id != this.Id ||
                other.AccessLevels != this.AccessLevels ||
                other.AllBrowse != this.AllBrowse ||
                other.CustomBrowseNodes.Count != this.CustomBrowseNodes.Count)
            {
                isTheSame = false;
                return isTheSame;
            }
            // Browse nodes are compared by position, so the same nodes in a different order make
            // the groups unequal.
            for (int index = 0; index < this.CustomBrowseNodes.Count; index++)
            {
                if (!this.CustomBrowseNodes[index].Equals(other.CustomBrowseNodes[index]))
                {
                    isTheSame = false;
                    return isTheSame;
                }
            }
            return isTheSame;
        }
    }

    /// <summary>
    /// TripleDES algorithm Helper for TCP and HTTPS password encrypting and decrypting
    /// </summary>
    public class TripleDES
    {
        /// <summary>
        /// Algorithm Name
        /// </summary>
        public static string AlgorithmName = "Triple DES";
        /// <summary>
        /// Encrypt byte array 
        /// </summary>
        /// <param name="strKey"></param>
        /// <param name="strIV"></param>
        /// <param name="srcData"></param>
        /// <returns></returns>
        public static byte[] EncryptData(string strKey, string strIV, byte[] srcData)
        {
            byte[] outByte;
            System.Security.Cryptography.TripleDESCryptoServiceProvider des = null;
            System.IO.MemoryStream ms = null;
            System.Security.Cryptography.CryptoStream cs = null;
            string ivString = string.Empty;
            des = new System.Security.Cryptography.TripleDESCryptoServiceProvider();
            byte[] bKey = System.Text.Encoding.Unicode.GetBytes(strKey);
            byte[] bIV = System.Text.Encoding.Unicode.GetBytes(strIV);
            using (ms = new System.IO.MemoryStream())
            {
                using (cs = new System.Security.Cryptography.CryptoStream(ms, des.CreateEncryptor(bKey, bIV), System.Security.Cryptography.CryptoStreamMode.Write))
                {
                    cs.Write(srcData, 0, srcData.Length);
                    // The CryptoStream must be closed before ToArray so the last padded block is
                    // flushed. Without it the output would be missing its final block.
                    cs.Close();
                    outByte = ms.ToArray();
                }
            }
            return outByte;
        }
        /// <summary>
        /// Decrypt byte array
        /// </summary>
        /// <param name="strKey"></param>
        /// <param name="strIV"></param>
        /// <param name="srcData"></param>
        /// <returns></returns>
        public static byte[] DecryptData(string strKey, string strIV, byte[] srcData)
        {
            byte[] outByte;
            System.Security.Cryptography.TripleDESCryptoServiceProvider des = null;
            System.IO.MemoryStream ms = null;
            System.Security.Cryptography.CryptoStream cs = null;
            string ivString = string.Empty;
            des = new System.Security.Cryptography.TripleDESCryptoServiceProvider();
            byte[] bKey = System.Text.Encoding.Unicode.GetBytes(strKey);
            byte[] bIV = System.Text.Encoding.Unicode.GetBytes(strIV);
            using (ms = new System.IO.MemoryStream())
            {
                // Decryption also runs through a write-mode stream. Close checks the padding, so a
                // wrong key or damaged data usually throws CryptographicException here.
                using (cs = new System.Security.Cryptography.CryptoStream(ms, des.CreateDecryptor(bKey, bIV), System.Security.Cryptography.CryptoStreamMode.Write))
                {
                    cs.Write(srcData, 0, srcData.Length);
                    cs.Close();
                    outByte = ms.ToArray();
                }
            }
            return outByte;
        }
        /// <summary>
        /// Encrypt input string data and then output hex string
        /// </summary>
        /// <param name="strKey"></param>
        /// <param name="strIV"></param>
        /// <param name="srcData"></param>
        /// <returns></returns>
        public static string EncryptDataToHexString(string strKey, string strIV, string srcData)
        {
            // Plain text is UTF-8 while key and IV are UTF-16; DecryptDataFromHexString must keep
            // the same pairing.
            byte[] bSrcData = System.Text.Encoding.UTF8.GetBytes(srcData);
            return ToHexString(EncryptData(strKey, strIV, bSrcData));
        }
        /// <summary>
        /// Decrypt a hex string data and then output a string
        /// </summary>
        /// <param name="strKey"></param>
        /// <param name="strIV"></param>
        /// <param name="srcData"></param>
        /// <returns></returns>
        public static string DecryptDataFromHexString(string strKey, string strIV, string srcData)
        {
            byte[] bSrcData = FromHexString(srcData);
            return System.Text.Encoding.UTF8.GetString(DecryptData(strKey, strIV, bSrcData));
        }
        /// <summary>
        /// Convert byte data to hex string
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public static string ToHexString(byte[] bytes)
        {
            StringBuilder hexString = new StringBuilder(bytes.Length * 2);

            byte[] arrayOfBytes = bytes;
            int j = bytes.Length;
            for (int i = 0; i < j; i++)
            {
                byte b = arrayOfBytes[i];
                // Convert.ToString(b, 16) drops leading zeros, so a leading '0' keeps every byte
                // two characters long. Example: 0x0A becomes "0a", and 255 becomes "ff".
                if (b < 16)
                {
                    hexString.Append('0');
                }

                hexString.Append(Convert.ToString(b, 16));
            }

            return hexString.ToString();
        }
        /// <summary>
        /// Convert hex string to bye array
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static byte[] FromHexString(string str)
        {
            // An odd trailing character is ignored. Example: "abc" gives one byte, 0xAB. A non-hex
            // pair throws FormatException.
            int nCount = str.Length / 2;
            byte[] bytes = new byte[nCount];
            int offset = 0;
            for (int i = 0; i < nCount; i++)
            {
                bytes[i] = Convert.ToByte(str.Substring(offset, 2), 16);
                offset += 2;
            }
            return bytes;
        }
    }
}
