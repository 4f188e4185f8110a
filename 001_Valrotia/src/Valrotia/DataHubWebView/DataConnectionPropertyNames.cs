namespace Valrotia.DataHubWebView
{
    /// <summary>
    /// The names of the connection controller's properties, as its change notifications give them.
    /// </summary>
    internal static class DATACONNECTION
    {
        public const string AutoRetryFailedConnectionDelay = "AutoRetryFailedConnectionDelay";
        public const string AutoTryConnection = "AutoTryConnection";
        public const string AutoTryConnectionDelay = "AutoTryConnectionDelay";
        public const string CapsLockWarningImageSource = "CapsLockWarningImageSource";
        public const string CapsLockWarningText = "CapsLockWarningText";
        public const string CapsLockWarningVisibility = "CapsLockWarningVisibility";
        public const string ConnectionSettingsAreOkay = "ConnectionSettingsAreOkay";
        public const string ConnectionSettingsIsExpanded = "ConnectionSettingsIsExpanded";
        public const string ConnectionSettingsResult = "ConnectionSettingsResult";
        public const string ConnectionSettingsResultColor = "ConnectionSettingsResultColor";
        public const string ConnectionSettingsResultDetail = "ConnectionSettingsResultDetail";
        public const string ConnectionSettingsResultImageIsAnimated = "ConnectionSettingsResultImageIsAnimated";
        public const string ConnectionSettingsResultImageSource = "ConnectionSettingsResultImageSource";
        public const string ConnectionSettingsResultIsOkay = "ConnectionSettingsResultIsOkay";
        public const string EnableHeartbeatTimer = "EnableHeartbeatTimer";
        public const string HttpSession = "HttpSession";
        public const string IsAppRunningCloudConfiguration = "IsAppRunningCloudConfiguration";
        public const string IsAppRunningFileManager = "IsAppRunningFileManager";
        public const string IsOrganizationEditable = "IsOrganizationEditable";
        public const string IsSecureHandshakeComplete = "IsSecureHandshakeComplete";
        public const string RecentHosts = "RecentHosts";
        public const string RecentHostsAsDelimited = "RecentHostsAsDelimited";
        public const string SerializedHostConnectionSettings = "SerializedHostConnectionSettings";
        public const string ServerVersion = "ServerVersion";
        public const string SupportsWebSockets = "SupportsWebSockets";
        public const string SupportsWebSocketsReason = "SupportsWebSocketsReason";
    }
}
