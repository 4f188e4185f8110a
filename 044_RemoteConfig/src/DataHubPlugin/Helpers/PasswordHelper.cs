/*
 * Decides whether a password is weak by applying a fixed sequence of checks; the static entry
 * point builds a fresh instance for each call and returns true as soon as any check matches. The
 * checks are a short built-in word list, a minimum length of 8, the presence of both cases, and a
 * capitalized-word shape. PasswordRules lists the same requirements as text.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DataHubPlugin.Helpers
{
    public class PasswordHelper
    {
        private HashSet<String> BadPasswords = new HashSet<String>{ "admin", "test", "password" };

        public static string[] PasswordRules =
        {
            "contain 8 or more characters",
            "have mixed case",
            "not be a capitalized word (e.g., Password)"
        };

        public static Boolean IsTrivialPassword(string password)
        {
            var helper = new PasswordHelper();
            return helper.TrivialPasswordCheck(password);
        }

        private Boolean IsAllLowerCase(string password)
        {
            for (int i = 0; i < password.Length; i++)
            {
                if (!Char.IsLower(password[i])) return false;
            }

            return true;
        }

        private Boolean IsOneCapital(string password)
        {
            if (Char.IsUpper(password[0]) && IsAllLowerCase(password.Substring(1)))
                return true;

            return false;
        }

        private Boolean TrivialPasswordCheck(string password)
        {
            // The list match ignores case, so "ADMIN" and "Test" are rejected as well.
            if (BadPasswords.Contains(password, StringComparer.InvariantCultureIgnoreCase)) return true;
            // This length test runs before IsOneCapital, so an empty string returns here and
            // password[0] is never read on it.
            if (password.Length < 8) return true;
            if (!password.Any(c => Char.IsUpper(c)) || !password.Any(c => Char.IsLower(c))) return true;
            // A single capital followed only by lowercase letters fails. "Password" fails here,
            // but "Password1" passes because '1' is not lowercase.
            if (IsOneCapital(password)) return true;

            return false;
        }
    }
}
