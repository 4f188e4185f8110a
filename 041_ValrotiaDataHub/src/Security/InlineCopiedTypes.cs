namespace Valrotia.DataHub.Security {
    /// <summary>
    /// Numeric values are fixed explicitly from New = 0 to Unknown = 6, so they stay stable if
    /// members are reordered or the values are stored as integers.
    /// </summary>
    public enum AuthenticationRequestState : int {
        New = 0,
        ProcessingFactorRequest = 1,
        PendingFactorResponse = 2,
        ProcessingFactorResponse = 3,
        Complete = 4,
        Failed = 5,
        Unknown = 6
    }
}

namespace Valrotia.DataHub.Security {

    /// <summary>
    /// Combines the principal's identity, source IP address and authentication flag with assertion
    /// methods for authentication and named permissions.
    /// </summary>
    internal interface IDataHubSessionTargetPrincipal {
        IDataHubIdentity Identity { get; }
        System.Net.IPAddress IpAddress { get; }
        bool IsAuthenticated { get; }

        Valrotia.DataHub.Serialization.UserProfile GetSerializableUserProfile();
        void AssertIsAuthenticated();
        void AssertPermission(string permissionName);
        /// <summary>
        /// The params arrays let callers pass any number of permission names directly.
        /// </summary>
        void AssertAnyPermission(params string[] permissionNames);
        void AssertAllPermissions(params string[] permissionNames);
    }

    internal interface IUpdatableUserProfile {
        void UpdateUserProfile(Valrotia.DataHub.Serialization.UserProfile userProfile);
    }
}

namespace Valrotia.DataHub.Security {
    /// <summary>
    /// Base members are distinct bits (1, 2, 4, 8), so they combine with bitwise OR.
    /// </summary>
    public enum SecurityInitializeType : int {
        None = 0,
        ResetUsers = 1,
        ResetGroups = 2,
        ResetAll = 4,
        ResetMissing = 8,
        // The names the plugin and its config window start the worker with.
        ConditionalUser = ResetMissing,
        /// <summary>
        /// Equals 1 | 2 = 3.
        /// </summary>
        ResetDefaultUsersAndGroups = ResetUsers | ResetGroups,
        ResetEntirePermissionDatabase = ResetAll,
        /// <summary>
        /// Evaluates to 1 | 2 | 8 = 11, which does not include the ResetAll bit (4).
        /// </summary>
        All = ResetUsers | ResetGroups | ResetMissing
    }
}

namespace Valrotia.DataHub.Security.Literals {
    /// <summary>
    /// Each constant's string value matches its own member name.
    /// </summary>
    internal static class Settings {
        public const string IsSecurityDatabaseOnServer             = "IsSecurityDatabaseOnServer";
        public const string SecurityDatabaseConnectionString       = "SecurityDatabaseConnectionString";
        public const string CheckSecurityDatabaseDefaultData       = "CheckSecurityDatabaseDefaultData";
        public const string AddSecurityDatabaseDefaultData         = "AddSecurityDatabaseDefaultData";
        public const string InstanceName                           = "InstanceName";
    }
}
