/*
 * Declares the configuration manager contract: readiness, enablement and state, with events for
 * changes; the web server and configuration root paths; a check of whether a principal may reach a
 * web path; and helpers that read roles, users, permissions, profiles and properties. Most helpers
 * come in pairs. One form takes a web path and the other takes an already opened
 * System.Configuration.Configuration, so a caller that already holds a configuration does not have
 * to locate it again.
 */
using System.Configuration;
using System.Security.Principal;

using Valrotia.DataHub.Security;

namespace Valrotia.DataHub.Configuration {
    public interface IConfigManager {
        bool IsEnabled { get; }

        string State { get; }
        bool IsReady { get; }

        /// <summary>
        /// AvailabilityChanged carries ServiceAvailabilityEventArgs, while StateChanged and
        /// ConfigFilesLoaded raise plain EventHandler events with no extra data.
        /// </summary>
        event System.EventHandler<ServiceAvailabilityEventArgs> AvailabilityChanged;
        event System.EventHandler StateChanged;
        event System.EventHandler ConfigFilesLoaded;

        string WebServerRootPath { get; }
        string ConfigRootPath { get; }

        // Authorization
        bool IsAuthorizedForWebPath( IPrincipal principal, string path, bool allowUnauthenticated );

        void SetStatus( string status );

        string[] GetAllWebPaths();

        // Authorization helpers
        // by role helpers
        string[] GetWebPermissionsByRole(string path, string roleName);
        string[] GetWebPermissionsByRole(System.Configuration.Configuration config, string roleName);
        string[] GetWebUsersByRole(string path, string roleName);
        string[] GetWebUsersByRole(System.Configuration.Configuration config, string roleName);

        // by user helpers
        string[] GetWebRolesByUser(string path, IDataHubIdentity identity);
        string[] GetWebRolesByUser(System.Configuration.Configuration config, IDataHubIdentity identity);
        string[] GetWebPermissionsByUser(string path, IDataHubIdentity identity);
        string[] GetWebPermissionsByUser(System.Configuration.Configuration config, IDataHubIdentity identity);

        // Web Properties helpers
        IWebProfile GetWebProfile( string path );
        IWebProfile GetWebProfile( string path, string username );

        IWebProfile GetWebProfile( System.Configuration.Configuration config );
        IWebProfile GetWebProfile( System.Configuration.Configuration config, string username );

        bool DoesUserHaveAProfile( string path, string username );
        bool DoesUserHaveAProfile( System.Configuration.Configuration config, string username );

        /// <summary>
        /// User and context both default to null, so a caller can ask for properties without naming
        /// either one.
        /// </summary>
        IWebProperties GetWebProperties( string path, string user = null, string context = null );
        IWebProperties GetWebProperties( System.Configuration.Configuration config, string user = null, string context = null );
    }
}
