using System;
using System.Net;
using System.Text.RegularExpressions;

namespace Valrotia.DataHub.Security
{
    /// <summary>
    /// Raised when a principal lacks a permission the call needs.
    /// </summary>
    public class PermissionException : Exception
    {
        public PermissionException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// Raised when a caller may not do what it asks, whatever its permissions.
    /// </summary>
    public class AuthorizationException : Exception
    {
        public AuthorizationException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// Raised when the security configuration does not allow the call.
    /// </summary>
    public class ConfigurationException : Exception
    {
        public ConfigurationException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// Raised when a value the caller passed is not acceptable.
    /// </summary>
    public class DataValidationException : Exception
    {
        public DataValidationException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// The checks of query parameters and serialized object properties the security requests
    /// take: names, organization (DNS) names, user names, e-mail addresses, evidence, free text,
    /// URLs, data domain patterns, IP addresses and patterns.
    /// </summary>
    internal static class RegexValidators
    {
        const string Text = @"\A[^\x00-\x08\x0B\x0C\x0E-\x1F]*\z";

        public static bool IsValidName(string value)
        {
            return Regex.IsMatch(value, @"\A\w[\w .\-]*\z");
        }

        public static bool IsValidNameNoSpacesMin3(string value)
        {
            return Regex.IsMatch(value, @"\A[\w.\-]{3,}\z");
        }

        public static bool IsValidDnsName(string value)
        {
            return Regex.IsMatch(value, @"\A[A-Za-z0-9_\-]+(\.[A-Za-z0-9_\-]+)*\z");
        }

        public static bool IsValidOrganizationShortName(string value)
        {
            return Regex.IsMatch(value, @"\A[A-Za-z0-9_\-]+\z");
        }

        public static bool IsValidUserName(string value)
        {
            return Regex.IsMatch(value, @"\A[\w.\-]+\z");
        }

        public static bool IsValidEmailAddress(string value)
        {
            return Regex.IsMatch(value, @"\A[^@\s]+@[^@\s]+\.[^@\s]+\z");
        }

        public static bool IsValidUserNameOrEmailAddress(string value)
        {
            return IsValidUserName(value) || IsValidEmailAddress(value);
        }

        public static bool IsValidText(string value)
        {
            return Regex.IsMatch(value, Text);
        }

        public static bool IsValidEvidence(string value)
        {
            return value.Length > 0 && Regex.IsMatch(value, Text);
        }

        public static bool IsValidUrl(string value)
        {
            Uri uri;
            return Uri.TryCreate(value, UriKind.Absolute, out uri);
        }

        public static bool IsValidDomainPattern(string value)
        {
            return Regex.IsMatch(value, @"\A[\w*?.\-]+\z");
        }

        public static bool IsValidIpAddress(string value)
        {
            IPAddress address;
            return IPAddress.TryParse(value, out address);
        }

        public static bool IsValidIpPattern(string value)
        {
            return Regex.IsMatch(value, @"\A[0-9A-Fa-f:.*]+(/\d{1,3})?\z");
        }
    }

    /// <summary>
    /// The IP address forms the sessions and principals take: text that may be empty or "null"
    /// (no address), and the loopback address as a local caller.
    /// </summary>
    internal static class IPAddressExtensions
    {
        /// <summary>
        /// The address in the text; null for no text or "null" when allowNull, else an error.
        /// </summary>
        public static IPAddress ValidateAndParseIPAddress(string ipAddress, bool allowNull)
        {
            if (string.IsNullOrEmpty(ipAddress) || ipAddress == "null")
            {
                if (allowNull)
                    return null;
                throw new AuthenticationException("An IP address is required.");
            }
            IPAddress address;
            if (!IPAddress.TryParse(ipAddress, out address))
                throw new AuthenticationException(string.Format("'{0}' is not an IP address.", ipAddress));
            return address;
        }

        public static bool TryParseIpAddress(this string s, out IPAddress address)
        {
            address = null;
            return s != null && IPAddress.TryParse(s, out address);
        }

        public static bool IsNullOrLocalhost(this IPAddress address)
        {
            return address == null || IPAddress.IsLoopback(address);
        }
    }
}
