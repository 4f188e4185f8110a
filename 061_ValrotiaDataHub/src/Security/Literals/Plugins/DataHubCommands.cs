/*
 * Groups command name strings by area in nested static classes, so that a command can be named
 * through a compile-time constant rather than a literal. Each value is its member's own name. The
 * nesting only organizes the names; no class holds state or logic.
 */
namespace Valrotia.DataHub.Security.Literals.Plugins {
    public static class DataHubCommands {

        /// <summary>
        /// Holds a single command name whose value begins with "Auth", like most of the security
        /// commands in this file.
        /// </summary>
        public static class DataDomain {
            public const string
                AuthDataDomainAdded = "AuthDataDomainAdded";
        }

        /// <summary>
        /// Holds a paired open and close command for a firewall port.
        /// </summary>
        public static class Network {
            public const string
                OpenFirewallPort  = "OpenFirewallPort",
                CloseFirewallPort = "CloseFirewallPort";
        }

        /// <summary>
        /// AuthGetPermission and AuthGetPermissions are distinct commands whose values differ only
        /// by the trailing "s".
        /// </summary>
        public static class Permission {
            public const string
                AuthSecurityCheck                  = "AuthSecurityCheck",
                AuthGetPermission                  = "AuthGetPermission",
                AuthGetPermissions                 = "AuthGetPermissions",
                AuthGetDomainPermissions           = "AuthGetDomainPermissions",
                AuthPrefetchIdentityAndPrincipal   = "AuthPrefetchIdentityAndPrincipal";
        }

        /// <summary>
        /// The security manager has only a Ready check, while the config and content managers each
        /// have both an Enabled and a Ready check.
        /// </summary>
        public static class Readiness {
            public const string
                IsSecurityManagerReady = "IsSecurityManagerReady",
                IsConfigManagerEnabled = "IsConfigManagerEnabled",
                IsConfigManagerReady   = "IsConfigManagerReady",
                IsContentManagerEnabled = "IsContentManagerEnabled",
                IsContentManagerReady   = "IsContentManagerReady";
        }

        /// <summary>
        /// Holds session command names, all with values starting with "Auth".
        /// </summary>
        public static class Session {
            public const string
                AuthStartSession                        = "AuthStartSession",
                AuthEndSession                          = "AuthEndSession",
                AuthAuthenticateSession                 = "AuthAuthenticateSession",
                AuthAssociateWithSessionPrincipal       = "AuthAssociateWithSessionPrincipal",
                AuthAuthenticateOrgAdminSurrogateSession= "AuthAuthenticateOrgAdminSurrogateSession",
                AuthAssociateAsDataConnection           = "AuthAssociateAsDataConnection",
                AuthSetSessionType                      = "AuthSetSessionType";
        }

        /// <summary>
        /// Holds one statistics command name.
        /// </summary>
        public static class Stats {
            public const string
                StatsCloseClient = "StatsCloseClient";
        }

        /// <summary>
        /// Holds one command name for opening and closing a database.
        /// </summary>
        public static class Testing {
            public const string
                OpenCloseDatabase = "OpenCloseDatabase";
        }

        /// <summary>
        /// Holds two "Auth"-prefixed command names for the web server's basic authentication.
        /// </summary>
        public static class WebServerBasicAuthentication {
            public const string
                AuthUserHasPermission = "AuthUserHasPermission",
                AuthGetUserRealmHash  = "AuthGetUserRealmHash";
        }

        /// <summary>
        /// GetContentItemList has the same letters as the URI method
        /// Security.WebView.GetContentItemList but differs in case, so the two match only under a
        /// case-insensitive comparison.
        /// </summary>
        public static class WebView {
            public const string
                AuthGetDataHubPublicKey = "AuthGetDataHubPublicKey",
                GetOrgNameByDnsName     = "GetOrgNameByDnsName",
                GetWebViewOrgInitParam  = "GetWebViewOrgInitParam",
                GetContentItemList      = "GetContentItemList";
        }

    }
}
