/*
 * Parameter names for configuring a DataHub instance. They cover security default data,
 * credentials, directories and log files, session monitoring, startup, update URL, database
 * connection pooling, web server flags and status ping. Most values equal their member names in
 * PascalCase. Because these are const fields, their values are compiled into any code that uses
 * them, so a changed value needs that code rebuilt.
 */
namespace Valrotia.DataHub.ServiceConfiguration.Literals {
	public static class DataHubInstanceParameterNames {
		public const string AddSecurityDatabaseDefaultData = "AddSecurityDatabaseDefaultData";

		public const string AllowCredentialsForAnyOrganization = "AllowCredentialsForAnyOrganization";

		public const string CheckSecurityDatabaseDefaultData = "CheckSecurityDatabaseDefaultData";

		public const string ConfigDir = "ConfigDirn";

		public const string HttpAccessLogFile = "HttpAccessLogFile";

		public const string HttpErrorLogFile = "HttpErrorLogFile";

		public const string HttpRootDirectory = "HttpRootDirectory";

		public const string SessionMonitorType = "SessionMonitorType";

		public const string IsWebContentUsageManager = "IsWebContentUsageManager";

        public const string StartupType = "StartupType";

        public const string UpdateServerUrl = "UpdateServerUrl";

		/// <summary>
		/// Three pooling settings: a flag to use pooling, plus minimum and maximum pool sizes.
		/// </summary>
		public const string DatabaseConnectionUsePooling = "DatabaseConnectionUsePooling";
		
		public const string DatabaseConnectionMinPoolSize = "DatabaseConnectionMinPoolSize";
		
		public const string DatabaseConnectionMaxPoolSize = "DatabaseConnectionMaxPoolSize";
		
		public const string WebServerHasHtml = "WebServerHasHtml";
		
		public const string WebServerIsSsl = "WebServerIsSsl";

		public const string StatusPingIsEnabled = "StatusPingIsEnabled";

		/// <summary>
		/// Identity and principal caching settings. Every name here is built as Prefix plus the
		/// member name, so all of them share the "IPC." namespace.
		/// </summary>
		public static class IdentityAndPrincipalCaching {
            /// <summary>
            /// Changing this string renames all twelve caching keys below at once, because each is
            /// a compile-time concatenation.
            /// </summary>
            public const string Prefix = "IPC.";

            /// <summary>
            /// For example, Prefix + "MonitorParameterRefreshPeriod" gives
            /// "IPC.MonitorParameterRefreshPeriod".
            /// </summary>
            public const string MonitorParameterRefreshPeriod = Prefix + "MonitorParameterRefreshPeriod";

            public const string MonitorPruneCheckPeriod = Prefix + "MonitorPruneCheckPeriod";

            public const string MonitorReportUpdatePeriod = Prefix + "MonitorReportUpdatePeriod";

            /// <summary>
            /// Active and passive refresh timeouts are separate keys, next to a tolerance for
            /// refresh requests.
            /// </summary>
            public const string ActiveRefreshTimeout = Prefix + "ActiveRefreshTimeout";

            public const string PassiveRefreshTimeout = Prefix + "PassiveRefreshTimeout";

            public const string RefreshRequestTolerance = Prefix + "RefreshRequestTolerance";

            public const string MinimumCloneCountToBeConsideredFrequentReuse = Prefix + "MinimumCloneCountToBeConsideredFrequentReuse";

            /// <summary>
            /// Four expiry keys cover each pairing of recognized or unrecognized identity with
            /// frequent or infrequent reuse, and MinimumCloneCountToBeConsideredFrequentReuse names
            /// the dividing count.
            /// </summary>
            public const string Expiry_RecognizedIdentity_FrequentReuse = Prefix + "Expiry_RecognizedIdentity_FrequentReuse";

            public const string Expiry_RecognizedIdentity_InfrequentReuse = Prefix + "Expiry_RecognizedIdentity_InfrequentReuse";

            public const string Expiry_UnrecognizedIdentity_FrequentReuse = Prefix + "Expiry_UnrecognizedIdentity_FrequentReuse";

            public const string Expiry_UnrecognizedIdentity_InfrequentReuse = Prefix + "Expiry_UnrecognizedIdentity_InfrequentReuse";

            /// <summary>
            /// A separate threshold applies only to clone counts of unrecognized identities.
            /// </summary>
            public const string ThresholdBeforeUnrecognizedIdentityCloneCountIsConsideredAnomalous = Prefix + "ThresholdBeforeUnrecognizedIdentityCloneCountIsConsideredAnomalous";
		}
    }
}
