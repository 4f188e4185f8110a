/*
 * Decides whether a password is weak. IsTrivialPassword creates an instance and runs
 * TrivialPasswordCheck against a small list of common words, a minimum length of 8, mixed case,
 * and a single leading capital followed only by lowercase letters. PasswordRules holds the
 * user-facing wording of these rules.
 */
using System.Collections.Generic;
using System.Linq;

namespace DataHubPlugin.Helpers
{
    public class PasswordHelper
    {
        private HashSet<string> BadPasswords = new HashSet<string>() { "admin", "test", "password" };

        public static string[] PasswordRules =
        {
            "contain 8 or more characters",
            "have mixed case",
            "not be a capitalized word (e.g., Password)"
        };


        public static bool IsTrivialPassword(string password)
        {
            PasswordHelper helper = new PasswordHelper();
            return helper.TrivialPasswordCheck(password);
        }

        /// <summary>
        /// Returns true for an empty string. Digits and symbols count as not lowercase.
        /// </summary>
        private bool IsAllLowerCase(string password)
        {
            for (var i = 0; i < password.Length; i++)
            {
                if (!char.IsLower(password[i]))
                    return false;
            }
            return true;
        }

        private bool IsOneCapital(string password)
        {
            // For example, "Abcdefgh" gives true, while "Abcdefg1" gives false because '1' is not
            // lowercase.
            if (char.IsUpper(password[0]) && IsAllLowerCase(password.Substring(1)))
                return true;
            return false;
        }

        private bool TrivialPasswordCheck(string password)
        {
            // The length test comes before IsOneCapital, so an empty string returns here and never
            // reaches its password[0].
            if (BadPasswords.Contains(password, System.StringComparer.InvariantCultureIgnoreCase) ||
                password.Length < 8 ||
                !password.Any(char.IsUpper) || !password.Any(char.IsLower) ||
                IsOneCapital(password))
                return true;
            return false;
        }
    }
}
