/*
 * Turns passwords into hex strings and back through TripleDES, always with the same key and IV
 * held in the two static fields.
 */
namespace RemoteConfig.OpcUa
{
  class OpcUaPasswordUtils
  {
    // These keys must match the server values
    static string m_strKey = "KEY-HERE";
    static string m_strIV = "IV__";

    static public string EncyptedPassword(string password)
    {
      return TripleDES.EncryptDataToHexString(m_strKey, m_strIV, password);
    }

    static public string DecryptedPassword(string encrypted)
    {
        return TripleDES.DecryptDataFromHexString(m_strKey, m_strIV, encrypted);
    }

  }
}
