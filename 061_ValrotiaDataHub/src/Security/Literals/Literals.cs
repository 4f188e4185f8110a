using System;
using System.Linq;

namespace Valrotia.DataHub.Security.Literals
{
    /// <summary>
    /// DataHub sql-based storage-provider database type identifiers
    /// </summary>
    public static class DbProviderFactoryType
    {
        /// <summary>
        /// DataHub Cloud Server sql-based storage-provider database type identifier
        /// </summary>
        /// <remarks>
        /// <para><b>Current Value:</b> <c>System.Data.SqlClient</c></para>
        /// </remarks>
        public const string CloudServer = "System.Data.SqlClient";

        /// <summary>
        /// DataHub Local Instance sql-based storage-provider database type identifier
        /// </summary>
        /// <remarks>
        /// <para><b>Current Value:</b> <c>System.Data.SQLite</c></para>
        /// </remarks>
        public const string LocalInstance = "System.Data.SQLite";
    }

    /// <summary>
    /// String literals for DataHub permission categories
    /// </summary>
    public static class PermissionType
    {
        /// <summary>
        /// Attribute for DataHub permissions category in which permissions are lists of URIs
        /// e.g., data://servicemgr/adduser
        /// </summary>
        public const string DataHub = "DataHub";

        /// <summary>
        /// Attribute for DataHub permissions category in which permissions appear in data permission views
        /// (as opposed to being assigned individually)
        /// </summary>
        public const string Data = "Data";

        /// <summary>
        /// Attribute for DataHub permissions category in which permission names are URIs
        /// e.g., data://localhost/default.htm
        /// </summary>
        public const string Web = "Web";
    }

    /// <summary>
    /// Fixes the RSA key size in bits.
    /// </summary>
    public static class RSA
    {
        /// <summary>
        /// A const is copied into each assembly that uses it, so a new value takes effect only
        /// after those assemblies are rebuilt.
        /// </summary>
        public const Int32 CipherStrength = 2048;
    }

    /// <summary>
    /// String literals for DataHub role categories
    /// </summary>
    public static class RoleType
    {
        /// <summary>
        /// Attribute for DataHub role category in which role names are URIs
        /// e.g., data://servicemgr/admurator
        /// </summary>
        public const string DataHub = "DataHub";

        /// <summary>
        /// Attribute for DataHub role category in which roles appear in application role views
        /// (as opposed to being assigned individually)
        /// </summary>
        public const string Application = "Application";

        /// <summary>
        /// Attribute for DataHub role category in which role names are URIs
        /// e.g., data://localhost/default.htm
        /// </summary>
        public const string Web = "Web";
    }

    /// <summary>
    /// Names the security context, DataHub or Web.
    /// </summary>
    public static class SecurityContext
    {
        /// <summary>
        /// The same strings as PermissionType and RoleType, so values of these kinds compare equal
        /// as strings.
        /// </summary>
        public const string DataHub = "DataHub";
        /// <summary>
        /// Matches PermissionType.Web and RoleType.Web.
        /// </summary>
        public const string Web = "Web";
    }

    /// <summary>
    /// Handshake constants for client/server session transition from pre-authenticated sessions 
    /// to authenticated sessions
    /// </summary>
    public static class SessionHandshake
    {
        /// <summary>
        /// Data used to test authentication transition
        /// </summary>
        /// <remarks>
        /// Clients should send this hardcoded string (i.e., "<c>Hello World!</c>") to the server, which then verifies authenticity / 
        /// reacts to an "empty" transition request, sets the response to the server build number (e.g., "<c>#.##.####.####</c>"), and 
        /// transitions the session.
        /// </remarks>
        public const string TestData = "Hello World!";
    }
}
