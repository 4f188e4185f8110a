namespace Valrotia.DataHub.Security
{
   using System.Linq;
   using System.Text;
   using System.Text.RegularExpressions;
   using System.Security.Cryptography;
   using Valrotia;

   /// <summary>
   /// Separates the password-storage mechanism from the interface.
   /// In this case, an SQLite database, but could be an XML file or a
   /// unique password storage mechanism employed by the owner of the 
   /// software.
   /// 
   /// All passwords are hashed using the MD5 algorithm.
   /// </summary>
   internal static class SecurityDatabaseManager
   {
      /// <summary>
      /// Update the password metadata for the given user. Hashes the
      /// password with MD5.
      /// </summary>
      /// <param name="identity"></param>
      /// <param name="newEvidence"></param>
      public static bool ChangeUserPassword(IDataHubIdentity identity, string newEvidence)
      {
         if (identity != null)
         {
            // Database availability is checked before the identity flags are looked at.
            if (SecurityDatabase.Instance == null || !SecurityDatabase.Instance.IsReady)
            {
               SecurityManager.LogMessage(LogLevel.Error, "ChangeUserPassword failed. Security database is unavailable.", true);
               return false;
            }

            // Unrecognized identities, and identities flagged PasswordCannotChange, return false
            // without touching the database.
            if (identity.IsRecognized && !identity.PasswordCannotChange)
            {
               string hashedEvidence = null;
               // A null password is stored as an empty string, which IsCredentialEvidenceSet
               // treats as no password set.
               if (newEvidence == null)
               {
                  hashedEvidence = string.Empty;
               }
               else
               {
                  hashedEvidence = EnsureStringIsMD5(newEvidence);
               }

               return SecurityDatabase.Instance.SetUserPassword(identity.UserName, hashedEvidence);
            }
         }
         return false;
      }

      /// <summary>
      /// The factor is always passed explicitly, so SecurityDatabase's "OpenId" default never
      /// applies on this path.
      /// </summary>
      public static bool IsCredentialEvidenceSet(IDataHubIdentity identity, string authenticationFactor = "Password")
      {
         return SecurityDatabase.Instance.IsCredentialEvidenceSet(identity, authenticationFactor);
      }

      public static bool ComparePassword(IDataHubIdentity identity, string evidence)
      {
         if (identity == null || evidence == null)
         {
            return false;
         }
         if (SecurityDatabase.Instance == null || !SecurityDatabase.Instance.IsReady)
         {
            SecurityManager.LogMessage(LogLevel.Error, "ComparePassword failed. Security database is unavailable.", true);
            return false;
         }
         return SecurityDatabase.Instance.ComparePassword(identity, evidence);
      }

      /// <summary>
      /// Validate an input string is of MD5 format before inserting in the database.
      /// 
      /// Constraints imposed on the MD5 string:
      /// Must be 32 characters long.
      /// Allowable characters are the Hex number set.
      /// </summary>
      public static bool IsValidMD5(string hash)
      {
         // Exactly 32 hex characters, in either case. A null hash throws ArgumentNullException
         // from Regex.IsMatch.
         return Regex.IsMatch(hash, "^[0-9a-fA-F]{32}$");
      }

      public static string EnsureStringIsMD5(string value)
      {
         // Verify if it is already in md5 format
         if (IsValidMD5(value))
         {
            return value;
         }

         // else attempt md5 conversion
         byte[] hashBytes = MD5.Create().ComputeHash(System.Text.Encoding.UTF8.GetBytes(value));

         // convert hashBytes to string, regex and return
         StringBuilder sb = new StringBuilder();
         for (int i = 0; i < hashBytes.Length; i++)
         {
            sb.Append(hashBytes[i].ToString("x2"));
         }
         string hash = sb.ToString();
         // An MD5 digest is always 16 bytes, which gives 32 lowercase hex characters, so this
         // check passes for any computed hash.
         if (IsValidMD5(hash))
         {
            return hash;
         }
         throw new SecurityInfrastructureException("Unable to confirm string is a valid hash. Hash failure.");
      }
   }
}
